namespace Models.Base.Resources
{
    /// <summary>
    /// Strongly-typed access to the strings of ValidationMessageRes.resx.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class ValidationMessageRes
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal ValidationMessageRes()
        {
        }

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("Models.Base.Resources.ValidationMessageRes", typeof(ValidationMessageRes).Assembly);
                }
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string MsgCantDeleteEmployeeTrack => ResourceManager.GetString("MsgCantDeleteEmployeeTrack", resourceCulture);
        public static string MsgCantDeleteMasterReqTableData => ResourceManager.GetString("MsgCantDeleteMasterReqTableData", resourceCulture);
        public static string MsgInvalidHijriDateFormat => ResourceManager.GetString("MsgInvalidHijriDateFormat", resourceCulture);
        public static string RebootSystemSavedSuccessWithErrorInSomeRows => ResourceManager.GetString("RebootSystemSavedSuccessWithErrorInSomeRows", resourceCulture);
        public static string EmployeeInTrackNotFound => ResourceManager.GetString("EmployeeInTrackNotFound", resourceCulture);
        public static string GeneralError => ResourceManager.GetString("GeneralError", resourceCulture);
        public static string MsgUserDelegatorNotActive => ResourceManager.GetString("MsgUserDelegatorNotActive", resourceCulture);
        public static string MsgUserNotActive => ResourceManager.GetString("MsgUserNotActive", resourceCulture);
    }
}
