namespace Models.BasicData
{
    public class EmployeeModel
    {
        public int EmployeeCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public bool? Sex { get; set; }
        public string EmployeeGuide { get; set; }
    }

    public class UserTypeModel
    {
    }

    /// <summary>
    /// A penalty with its fixed amount (AmountValue) or the amounts of its first to fourth
    /// repetition (Amount1 to Amount4).
    /// </summary>
    public class PenaltiesListModel
    {
        public int PenaltyCode { get; set; }
        public double? AmountValue { get; set; }
        public double? Amount1 { get; set; }
        public double? Amount2 { get; set; }
        public double? Amount3 { get; set; }
        public double? Amount4 { get; set; }
    }
}
