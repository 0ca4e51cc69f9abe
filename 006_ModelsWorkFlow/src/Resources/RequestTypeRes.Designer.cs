namespace Models.WorkFlow.Resources
{
    /// <summary>
    /// Strongly-typed access to the strings of RequestTypeRes.resx.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class RequestTypeRes
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal RequestTypeRes()
        {
        }

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("Models.WorkFlow.Resources.RequestTypeRes", typeof(RequestTypeRes).Assembly);
                }
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string RequestTypeNameEnExceededMaxLength => ResourceManager.GetString("RequestTypeNameEnExceededMaxLength", resourceCulture);
        public static string RequestTypeNameEnLabel => ResourceManager.GetString("RequestTypeNameEnLabel", resourceCulture);
        public static string RequestTypeNameEnRequired => ResourceManager.GetString("RequestTypeNameEnRequired", resourceCulture);
        public static string RequestTypeNameExceededMaxLength => ResourceManager.GetString("RequestTypeNameExceededMaxLength", resourceCulture);
        public static string RequestTypeNameLabel => ResourceManager.GetString("RequestTypeNameLabel", resourceCulture);
        public static string RequestTypeNameRequired => ResourceManager.GetString("RequestTypeNameRequired", resourceCulture);
        public static string SubmitAfterRequestDateLabel => ResourceManager.GetString("SubmitAfterRequestDateLabel", resourceCulture);
        public static string SubmitBeforRequestDateLabel => ResourceManager.GetString("SubmitBeforRequestDateLabel", resourceCulture);
    }
}
