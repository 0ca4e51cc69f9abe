namespace Models.Personal
{
    public class EmployeeModel
    {
        public int EmployeeCode { get; set; }
        public string EMail { get; set; }
    }
}
