/*
 * Carries a division's string code, its English and Arabic names and an optional closed flag. It
 * also holds nullable integer codes for the people in each manager, finance, HR and payables role
 * in the division.
 */
namespace Models.WorkFlow.ApiDto
{
    public class ApiDivisionModel
    {
        public string DivisionCode { get; set; }
        public string Name { get; set; }
        public string ArabicName { get; set; }
        public bool? Closed { get; set; }
        public int? MandatoryLocation { get; set; }
        public int? ManagerCode { get; set; }
        public int? PersonalManagerCode { get; set; }
        public int? HrmanagerCode { get; set; }
        public int? ChiefAccountantCode { get; set; }
        public int? FinancialControlerCode { get; set; }
        public int? GeneralManagerCode { get; set; }
        /// <summary>
        /// This is the only role field without a Code suffix, but it holds a nullable int like the
        /// other role fields.
        /// </summary>
        public int? GovernmentRelationsOfficer { get; set; }
        public int? DirectorOfHumanResourcesCode { get; set; }
        public int? AccountsPayable1Code { get; set; }
        public int? AccountsPayable2Code { get; set; }
    }
}
