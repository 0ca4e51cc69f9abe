namespace SSTWeb.Helper
{
    /// <summary>
    /// The older web helper's name for the branch settings; it reads and sets those of
    /// DALTATOWeb.Helper.AppBranchProperties.
    /// </summary>
    public static class AppBranchProperties
    {
        public static string BranchAppConnection
        {
            get { return DALTATOWeb.Helper.AppBranchProperties.BranchAppConnection; }
            set { DALTATOWeb.Helper.AppBranchProperties.BranchAppConnection = value; }
        }

        public static string PayrollAppConnection
        {
            get { return DALTATOWeb.Helper.AppBranchProperties.PayrollAppConnection; }
            set { DALTATOWeb.Helper.AppBranchProperties.PayrollAppConnection = value; }
        }

        public static DALTATOWeb.Helper.BranchConfigParameter GetConfigParameter(string configKey)
        {
            return DALTATOWeb.Helper.AppBranchProperties.GetConfigParameter(configKey);
        }
    }
}
