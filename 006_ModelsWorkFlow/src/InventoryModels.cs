/*
 * Plain inventory lookup models for stores, items, units, vendors and customers, each pairing an
 * int code with a name, plus one line of a store transaction request. Nothing here links a
 * detail's ItemCode to an InvItemsModel.
 */
namespace Models.WorkFlow
{
    public class InvStoresModel
    {
        public int StoreCode { get; set; }
        public string Name { get; set; }
    }

    public class InvItemsModel
    {
        public int ItemCode { get; set; }
        public string Name { get; set; }
    }

    public class InvItemUnitsModel
    {
        public int UnitCode { get; set; }
        public string Name { get; set; }
    }

    public class VendorModel
    {
        public int VendorCode { get; set; }
        public string Name { get; set; }
    }

    public class CustomerModel
    {
        public int CustomerCode { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// One requested item of a store transaction request.
    /// </summary>
    public class StoreTransactionRequestsDetailsModel
    {
        public int ItemCode { get; set; }
        public string ItemName { get; set; }
        /// <summary>
        /// A double, so fractional quantities fit; no check here rejects zero or negative values.
        /// </summary>
        public double Quantity { get; set; }
    }
}
