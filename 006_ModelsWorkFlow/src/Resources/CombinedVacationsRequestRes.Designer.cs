namespace Models.WorkFlow.Resources
{
    /// <summary>
    /// Strongly-typed access to the strings of CombinedVacationsRequestRes.resx.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class CombinedVacationsRequestRes
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal CombinedVacationsRequestRes()
        {
        }

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("Models.WorkFlow.Resources.CombinedVacationsRequestRes", typeof(CombinedVacationsRequestRes).Assembly);
                }
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string VacationDaysCountNotHaveTrack => ResourceManager.GetString("VacationDaysCountNotHaveTrack", resourceCulture);
    }
}
