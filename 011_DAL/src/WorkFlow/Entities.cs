namespace DAL.WorkFlow
{
    // Rows of workflow and inventory tables that the repositories read with Dapper
    // ("select * from <table>"); each class is named after its table.

    public class Company
    {
        public string CompanyName { get; set; }
        public string CompanyArabicName { get; set; }
    }

    /// <summary>
    /// A row of the Employees table.
    /// </summary>
    public class Employee
    {
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
    }

    public class INV_Stores
    {
        public int StoreCode { get; set; }
        public string Name { get; set; }
    }

    public class INV_StoreItemsData
    {
        public int? ItemCode { get; set; }
        public double? ActualBalance { get; set; }
    }

    public class INV_Items
    {
        public int ItemCode { get; set; }
        public string Name { get; set; }
    }

    public class INV_ItemUnits
    {
        public int UnitCode { get; set; }
        public string Name { get; set; }
    }

    public class WF_Vendor
    {
        public int VendorCode { get; set; }
        public string Name { get; set; }
    }

    public class WF_Customer
    {
        public int CustomerCode { get; set; }
        public string Name { get; set; }
    }
}
