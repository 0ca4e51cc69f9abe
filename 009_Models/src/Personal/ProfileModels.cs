/*
 * Plain property bags with no behaviour, for an employee's profile pages. MyProfileModel holds one
 * name per item in a single language, and EmployeeProfileResult holds the same kind of items with
 * English and Arabic variants side by side. Each remaining class carries one related record: a
 * relative's insurance card, a health card, comprehensive health insurance, a medical invoice with
 * its balance, a contract, a promotion, a qualification or a permission. Nothing in this file maps
 * one class to another or checks that paired fields agree.
 */
using System;

namespace Models.Personal
{
    /// <summary>
    /// The "my profile" pages: personal data, contract, social and medical insurance of one
    /// employee, with names already in the current language.
    /// </summary>
    public class MyProfileModel
    {
        /// <summary>
        /// EmpCode here and EmployeeCode in EmployeeProfileResult have different names, so a copy
        /// that matches properties by name leaves EmpCode at 0.
        /// </summary>
        public int EmpCode { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Address and Phone hold one value each. EmployeeProfileResult splits the address into
        /// EngFullAddress and ArabicFullAddress and calls the phone Telephone, so name-based
        /// copying fills none of these.
        /// </summary>
        public string Address { get; set; }
        public string Phone { get; set; }
        public string Mobile { get; set; }
        /// <summary>
        /// Email and EMail2 differ in case, and C# member names are case-sensitive, so Email does
        /// not match EMail in EmployeeProfileResult by name.
        /// </summary>
        public string Email { get; set; }
        public string EMail2 { get; set; }
        public DateTime? BirthDate { get; set; }
        public string BirthDateHijri { get; set; }
        /// <summary>
        /// Sex (a nullable bool) and Gender (a string) are set independently; neither is derived
        /// from the other.
        /// </summary>
        public bool? Sex { get; set; }
        public string Gender { get; set; }
        public string Nationality { get; set; }
        public string MaritalStatus { get; set; }
        public string Education { get; set; }
        public string EmployeeGuide { get; set; }
        public string SpecialID { get; set; }
        public string UserImage { get; set; }
        public string UserName { get; set; }
        /// <summary>
        /// Org5Name and Org4Name are single strings, while EmployeeProfileResult keeps an En and an
        /// Ar field for each; whoever fills this object decides which one lands here.
        /// </summary>
        public string Org5Name { get; set; }
        public string Org4Name { get; set; }
        public string DivisionName { get; set; }
        public string DepartmentName { get; set; }
        public string SectionName { get; set; }
        public string PositionCode { get; set; }
        public string Position { get; set; }
        public string JobDescriptionFileName { get; set; }
        public string LevelName { get; set; }
        public string Location { get; set; }
        public string GeneralTypeName { get; set; }
        public string Manager { get; set; }
        public string EmpExtendExtensionNumber { get; set; }
        /// <summary>
        /// Every DateTime? field stays null when unknown, and each *Hijri string beside a date is a
        /// separate value that must be set along with it.
        /// </summary>
        public DateTime? ExperienceDate { get; set; }
        public string Currency { get; set; }
        public string Contract { get; set; }
        public DateTime? HiringDate { get; set; }
        public string HiringDateHijri { get; set; }
        public DateTime? ProbationDate { get; set; }
        public string ProbationDateHijri { get; set; }
        public DateTime? ContractDate { get; set; }
        public string ContractDateHijri { get; set; }
        public DateTime? ContractExpireDate { get; set; }
        public string ContractExpireDateHijri { get; set; }
        public string InsuranceType { get; set; }
        public string Insurer { get; set; }
        public string InsuranceNumber { get; set; }
        public DateTime? InsuranceDate { get; set; }
        public string InsuranceDateHijri { get; set; }
        /// <summary>
        /// BasicEmployeeShare, BasicCompanyShare and MaxBasic are double?, and lifted arithmetic on
        /// them yields null if either side is null: 300 + 450 is 750, but 300 + null is null.
        /// </summary>
        public double? BasicEmployeeShare { get; set; }
        public double? BasicCompanyShare { get; set; }
        public double? MaxBasic { get; set; }
        public string MedicalInsuranceType { get; set; }
        public string EmpExtendIssuePlace { get; set; }
        public DateTime? EmpExtendIssueDate { get; set; }
        public string EmpExtendIssueDateHijri { get; set; }
        public DateTime? EmpExtendExpireDate { get; set; }
        public string EmpExtendExpireDateHijri { get; set; }
        public string EmpExtendCardNumber { get; set; }
    }

    /// <summary>
    /// Row of the employee profile query, with both language variants of every name.
    /// </summary>
    public class EmployeeProfileResult
    {
        /// <summary>
        /// Every name comes as an En and an Ar field (or as Name and Arabic_Name), so whoever reads
        /// this row chooses the language.
        /// </summary>
        public int EmployeeCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public string EngFullAddress { get; set; }
        public string ArabicFullAddress { get; set; }
        public string Telephone { get; set; }
        public string Mobile { get; set; }
        public string EMail { get; set; }
        public string EMail2 { get; set; }
        public DateTime? BirthDate { get; set; }
        public string BirthDateHijri { get; set; }
        public DateTime? ExperienceDate { get; set; }
        public bool? Sex { get; set; }
        public string SpecialID { get; set; }
        public string EmployeeGuide { get; set; }
        public string PositionCode { get; set; }
        public string JobDescriptionFileName { get; set; }
        public string UserImage { get; set; }
        public string UserName { get; set; }
        public string ExtensionNumber { get; set; }
        public string EducationDescription { get; set; }
        public string LocationNameEn { get; set; }
        public string LocationNameAr { get; set; }
        public string Org4NameEn { get; set; }
        public string Org4NameAr { get; set; }
        public string Org5NameEn { get; set; }
        public string Org5NameAr { get; set; }
        public string DivisionsNameEn { get; set; }
        public string DivisionsNameAr { get; set; }
        public string DepartmentsNameEn { get; set; }
        public string DepartmentsNameAr { get; set; }
        public string SectionsNameEn { get; set; }
        public string SectionsNameAr { get; set; }
        public string PositionsNameEn { get; set; }
        public string PositionsNameAr { get; set; }
        public string LevelsNameEn { get; set; }
        public string LevelsNameAr { get; set; }
        public string GeneralTypesNameEn { get; set; }
        public string GeneralTypesNameAr { get; set; }
        public string NationalityNameEn { get; set; }
        public string NationalityNameAr { get; set; }
        public string MaritalStatusNameEn { get; set; }
        public string MaritalStatusNameAr { get; set; }
        public string CurrenciesNameEn { get; set; }
        public string CurrenciesNameAr { get; set; }
        /// <summary>
        /// ManagerName and ManagerArabic_Name follow the Name/Arabic_Name pattern, not the En/Ar
        /// suffixes the other names here use.
        /// </summary>
        public string ManagerName { get; set; }
        public string ManagerArabic_Name { get; set; }
    }

    /// <summary>
    /// Medical insurance card of one of the employee's relatives.
    /// </summary>
    public class IssueRelativeModel
    {
        /// <summary>
        /// Unlike HealthCardModel, each date here has a Hijri string beside it, and the two are
        /// kept separately.
        /// </summary>
        public string RelativeName { get; set; }
        public string RelativeType { get; set; }
        public string MedicalInsuranceNumber { get; set; }
        public string IssuePlace { get; set; }
        public DateTime? IssueDate { get; set; }
        public string IssueDateHijri { get; set; }
        public DateTime? IssueExpireDate { get; set; }
        public string IssueExpireDateHijri { get; set; }
    }

    public class HealthCardModel
    {
        /// <summary>
        /// IssueDate and ExpireDate are both nullable, and nothing here checks that the expiry
        /// comes after the issue.
        /// </summary>
        public int EmployeeCode { get; set; }
        public string CardNumber { get; set; }
        public DateTime? IssueDate { get; set; }
        public DateTime? ExpireDate { get; set; }
        public string IssuePlace { get; set; }
    }

    /// <summary>
    /// The employee's comprehensive health insurance: salary basis and the company, employee,
    /// wife and dependents shares.
    /// </summary>
    public class ComprehensiveHealthInsuranceModel
    {
        public int EmployeeCode { get; set; }
        public int? ComprehensiveHealthInsuranceTypeCode { get; set; }
        /// <summary>
        /// The four shares are separate double? values. A plain sum such as CompanyShare +
        /// EmployeeShare + WifeShare + DependentsShare is null if any one is null; summing with
        /// GetValueOrDefault() turns 200 + 100 + null + 50 into 350.
        /// </summary>
        public double? ComprehensiveHealthInsuranceSalary { get; set; }
        public double? ComprehensiveHealthInsuranceCompanyShare { get; set; }
        public double? ComprehensiveHealthInsuranceEmployeeShare { get; set; }
        public double? ComprehensiveHealthInsuranceWifeShare { get; set; }
        public double? ComprehensiveHealthInsuranceDependentsShare { get; set; }
        public DateTime? ComprehensiveHealthInsuranceIssueDate { get; set; }
        public string ComprehensiveHealthInsuranceIDNumber { get; set; }
        public string ComprehensiveHealthInsuranceIssuePlace { get; set; }
        public string InsuranceTypeName { get; set; }
        public string InsuranceTypeArabic_Name { get; set; }
    }

    /// <summary>
    /// A medical invoice with the employee's balance of its medical type (Remaining is the whole
    /// part of balance minus consumption).
    /// </summary>
    public class MedicalCareModel
    {
        public int Serial { get; set; }
        public int EmployeeCode { get; set; }
        public string InvoiceNumber { get; set; }
        public DateTime? Date { get; set; }
        public double? Amount { get; set; }
        public string Comment { get; set; }
        public string MedicalTypeName { get; set; }
        /// <summary>
        /// CalculatedBalanceValue and ConsumptionValue are double?, but Remaining is int?, so
        /// Remaining cannot hold a fraction. A balance of 1000.75 less a consumption of 200.5 is
        /// 800.25, and a C# cast to int truncates that toward zero to 800.
        /// </summary>
        public double? CalculatedBalanceValue { get; set; }
        public double? ConsumptionValue { get; set; }
        public int? Remaining { get; set; }
    }

    /// <summary>
    /// The main contract or one sub-contract of an employee; Amount is left out without financial
    /// authority.
    /// </summary>
    public class EmployeesSubContractsView
    {
        public string Employee_NameEN { get; set; }
        public string Employee_NameAR { get; set; }
        public DateTime? ContractDate { get; set; }
        public DateTime? ContractExpireDate { get; set; }
        /// <summary>
        /// Amount is double? and can stay null, so code that adds amounts needs GetValueOrDefault()
        /// or a null check.
        /// </summary>
        public double? Amount { get; set; }
        /// <summary>
        /// ContractCode is int?, the same type as EmployeeModel.ContractCode.
        /// </summary>
        public int? ContractCode { get; set; }
        public string Contract_NameEN { get; set; }
        public string Contract_NameAR { get; set; }
        public string ConGr_NameEN { get; set; }
        public string ConGr_NameAR { get; set; }
        public string CostCenterNameEN { get; set; }
        public string CostCenterNameAR { get; set; }
        public string Section_NameEN { get; set; }
        public string Section_NameAR { get; set; }
        public string Position_NameEN { get; set; }
        public string Position_NameAR { get; set; }
        public string Currencie_NameEN { get; set; }
        public string Currencie_NameAR { get; set; }
        /// <summary>
        /// Names come as *_NameEN / *_NameAR pairs spelled as they stand (Mangar, Currencie), so
        /// code that binds by name must use these exact spellings.
        /// </summary>
        public string Mangar_NameEN { get; set; }
        public string Mangar_NameAR { get; set; }
    }

    public class EmployeesPromotionsView
    {
        public DateTime? PromotionDate { get; set; }
        /// <summary>
        /// OldLevel and NewLevel are byte?, the same type as EmployeeModel.LevelCode.
        /// </summary>
        public byte? OldLevel { get; set; }
        public byte? NewLevel { get; set; }
        /// <summary>
        /// Subtracting the salaries is null when either one is null: NewSalary 5000 minus OldSalary
        /// 4500 gives 500, but with OldSalary null the result is null.
        /// </summary>
        public double? OldSalary { get; set; }
        public double? NewSalary { get; set; }
        public string OldSection_NameEN { get; set; }
        public string OldSection_NameAR { get; set; }
        public string NewSection_NameEN { get; set; }
        public string NewSection_NameAR { get; set; }
        public string OldPosition_NameEN { get; set; }
        public string OldPosition_NameAR { get; set; }
        public string NewPosition_NameEN { get; set; }
        public string NewPosition_NameAR { get; set; }
        public string OldLocation_NameEN { get; set; }
        public string OldLocation_NameAR { get; set; }
        public string NewLocation_NameEN { get; set; }
        public string NewLocation_NameAR { get; set; }
    }

    public class EmployeesQualificationsView
    {
        public string University_NameEN { get; set; }
        public string University_NameAR { get; set; }
        public string Faculty_NameEN { get; set; }
        public string Faculty_NameAR { get; set; }
        public string Qualification_NameEN { get; set; }
        public string Qualification_NameAR { get; set; }
        public string Specialization_NameEN { get; set; }
        public string Specialization_NameAR { get; set; }
        public string FineSpecialization_NameEN { get; set; }
        public string FineSpecialization_NameAR { get; set; }
        public string Grade_NameEN { get; set; }
        public string Grade_NameAR { get; set; }
        /// <summary>
        /// GradeYear is int? and stays null when no year is recorded.
        /// </summary>
        public int? GradeYear { get; set; }
    }

    public class EmployeesPermissionsView
    {
        public DateTime? PermissionsDate { get; set; }
        /// <summary>
        /// TimeFrom and TimeTo are strings and TotalMinutes is a separate int?; nothing here parses
        /// the times or checks that the minutes agree with them.
        /// </summary>
        public string TimeFrom { get; set; }
        public string TimeTo { get; set; }
        public int? TotalMinutes { get; set; }
        public string PermissionType_NameEN { get; set; }
        public string PermissionType_NameAR { get; set; }
        public string PermissionsKind_NameEN { get; set; }
        public string PermissionsKind_NameAR { get; set; }
        public string Reason { get; set; }
    }
}
