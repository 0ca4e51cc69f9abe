namespace Models.WorkFlow.Resources
{
    /// <summary>
    /// Strongly-typed access to the strings of EmployeeTrackRes.resx.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class EmployeeTrackRes
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal EmployeeTrackRes()
        {
        }

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("Models.WorkFlow.Resources.EmployeeTrackRes", typeof(EmployeeTrackRes).Assembly);
                }
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string EmployeeNameLabel => ResourceManager.GetString("EmployeeNameLabel", resourceCulture);
        public static string RequestType => ResourceManager.GetString("RequestType", resourceCulture);
        public static string RequestTypeRequired => ResourceManager.GetString("RequestTypeRequired", resourceCulture);
        public static string TrackName => ResourceManager.GetString("TrackName", resourceCulture);
        public static string TrackRequired => ResourceManager.GetString("TrackRequired", resourceCulture);
    }
}
