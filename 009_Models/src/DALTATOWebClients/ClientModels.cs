namespace Models.DALTATOWebClients
{
    /// <summary>
    /// A client's branch database as listed in the web clients' Branches table.
    /// </summary>
    public class BranchModel
    {
        public int BranchId { get; set; }
        public string ServerName { get; set; }
        public string DatabaseName { get; set; }
        public string _password { get; set; }
    }

    public class ClientBranchModel
    {
        public int BranchId { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
    }
}
