namespace Models.WorkFlow.Resources
{
    /// <summary>
    /// Strongly-typed access to the strings of AirTicketRequestRes.resx.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class AirTicketRequestRes
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal AirTicketRequestRes()
        {
        }

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("Models.WorkFlow.Resources.AirTicketRequestRes", typeof(AirTicketRequestRes).Assembly);
                }
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string AirTicketConditionLabel => ResourceManager.GetString("AirTicketConditionLabel", resourceCulture);
        public static string AirTicketConditionRequired => ResourceManager.GetString("AirTicketConditionRequired", resourceCulture);
        public static string AirTicketFromDateLabel => ResourceManager.GetString("AirTicketFromDateLabel", resourceCulture);
        public static string AirTicketFromDateRequired => ResourceManager.GetString("AirTicketFromDateRequired", resourceCulture);
        public static string AirTicketToDateLabel => ResourceManager.GetString("AirTicketToDateLabel", resourceCulture);
        public static string AirTicketToDateRequired => ResourceManager.GetString("AirTicketToDateRequired", resourceCulture);
        public static string CreationDateLabel => ResourceManager.GetString("CreationDateLabel", resourceCulture);
        public static string DepartmentApprovalLabel => ResourceManager.GetString("DepartmentApprovalLabel", resourceCulture);
        public static string EmployeeCodeLabel => ResourceManager.GetString("EmployeeCodeLabel", resourceCulture);
        public static string EmployeeCodeRequired => ResourceManager.GetString("EmployeeCodeRequired", resourceCulture);
        public static string EmployeeNameLabel => ResourceManager.GetString("EmployeeNameLabel", resourceCulture);
    }
}
