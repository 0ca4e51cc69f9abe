namespace Models.Common.Resources
{
    /// <summary>
    /// Strongly-typed access to the strings of SecurityUserRes.resx.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class SecurityUserRes
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal SecurityUserRes()
        {
        }

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("Models.Common.Resources.SecurityUserRes", typeof(SecurityUserRes).Assembly);
                }
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string FailedToSendResetEmail => ResourceManager.GetString("FailedToSendResetEmail", resourceCulture);
        public static string LoggedInPasswordChanged => ResourceManager.GetString("LoggedInPasswordChanged", resourceCulture);
        public static string PasswordNotPreviouslySet => ResourceManager.GetString("PasswordNotPreviouslySet", resourceCulture);
        public static string PasswordSetForAdmin => ResourceManager.GetString("PasswordSetForAdmin", resourceCulture);
        public static string RandomPasswordHasNotBeenSentPreviously => ResourceManager.GetString("RandomPasswordHasNotBeenSentPreviously", resourceCulture);
    }
}
