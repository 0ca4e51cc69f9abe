namespace Models.WorkFlow.Resources
{
    /// <summary>
    /// Strongly-typed access to the strings of TransferRequestRes.resx.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class TransferRequestRes
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal TransferRequestRes()
        {
        }

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("Models.WorkFlow.Resources.TransferRequestRes", typeof(TransferRequestRes).Assembly);
                }
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string TaskForceFromDateLabel => ResourceManager.GetString("TaskForceFromDateLabel", resourceCulture);
        public static string TaskForceToDateLabel => ResourceManager.GetString("TaskForceToDateLabel", resourceCulture);
        public static string ToDepartmentArLabel => ResourceManager.GetString("ToDepartmentArLabel", resourceCulture);
        public static string ToDepartmentEnLabel => ResourceManager.GetString("ToDepartmentEnLabel", resourceCulture);
        public static string ToSectionArLabel => ResourceManager.GetString("ToSectionArLabel", resourceCulture);
        public static string ToSectionEnLabel => ResourceManager.GetString("ToSectionEnLabel", resourceCulture);
        public static string TransferBranchArLabel => ResourceManager.GetString("TransferBranchArLabel", resourceCulture);
        public static string TransferBranchEnLabel => ResourceManager.GetString("TransferBranchEnLabel", resourceCulture);
        public static string TransferToBranchArLabel => ResourceManager.GetString("TransferToBranchArLabel", resourceCulture);
        public static string TransferToBranchEnLabel => ResourceManager.GetString("TransferToBranchEnLabel", resourceCulture);
    }
}
