namespace Models.WorkFlow.Resources
{
    /// <summary>
    /// Strongly-typed access to the strings of WFCommonRes.resx.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class WFCommonRes
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal WFCommonRes()
        {
        }

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("Models.WorkFlow.Resources.WFCommonRes", typeof(WFCommonRes).Assembly);
                }
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string CommentLabel => ResourceManager.GetString("CommentLabel", resourceCulture);
        public static string CreatedByLabel => ResourceManager.GetString("CreatedByLabel", resourceCulture);
        public static string CreationDateLabel => ResourceManager.GetString("CreationDateLabel", resourceCulture);
        public static string DepartmentApprovalLabel => ResourceManager.GetString("DepartmentApprovalLabel", resourceCulture);
        public static string EmployeeCodeLabel => ResourceManager.GetString("EmployeeCodeLabel", resourceCulture);
        public static string EmployeeNameLabel => ResourceManager.GetString("EmployeeNameLabel", resourceCulture);
        public static string HijriDate => ResourceManager.GetString("HijriDate", resourceCulture);
        public static string PositionNameArLabel => ResourceManager.GetString("PositionNameArLabel", resourceCulture);
        public static string PositionNameLabel => ResourceManager.GetString("PositionNameLabel", resourceCulture);
        public static string RequestDateLabel => ResourceManager.GetString("RequestDateLabel", resourceCulture);
        public static string TrackCodeRequired => ResourceManager.GetString("TrackCodeRequired", resourceCulture);
        public static string TrackName => ResourceManager.GetString("TrackName", resourceCulture);
        public static string Type => ResourceManager.GetString("Type", resourceCulture);
    }
}
