namespace Models.ConsolidatedDashboard
{
    /// <summary>
    /// A branch database of the consolidated dashboard.
    /// </summary>
    public class BranchModel
    {
        public string ServerName { get; set; }
        public string DataBaseName { get; set; }
    }
}
