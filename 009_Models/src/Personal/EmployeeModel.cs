/*
 * Plain property bags with no behaviour of their own, moving employee data between queries and
 * screens. EmployeeModel holds one employee's codes, dates and display names. EmployeeSearch,
 * built on QuickSearchModel, carries the scope and filters a list query applies.
 * EmployeeUpdateModel carries a code and the two short names. Nothing here validates fields or
 * keeps related fields in step, so whoever fills an object sets each code, its name and each
 * Gregorian/Hijri date pair separately.
 */
using System;
using System.Collections.Generic;
using Models.Base;

namespace Models.Personal
{
    /// <summary>
    /// An employee as the lists, profile and workflow lookups return it. Names in lists are often
    /// prefixed with the code ("code - name"); the *Name fields follow the current language.
    /// </summary>
    public class EmployeeModel
    {
        /// <summary>
        /// EmployeeCode is a non-nullable int, so an object built without it reads 0, never null; a
        /// test for "no employee" has to compare with 0.
        /// </summary>
        public int EmployeeCode { get; set; }
        public string Name { get; set; }
        public string English_Name { get; set; }
        public string Arabic_Name { get; set; }
        public string UserFullName { get; set; }
        public string ShortName { get; set; }
        public string ShortNameAr { get; set; }
        public string EMail { get; set; }
        public string Mobile { get; set; }
        public string EmployeeGuide { get; set; }
        public int UserId { get; set; }
        public int DelegationId { get; set; }
        /// <summary>
        /// Active is a nullable byte (0 to 255) and Sex a nullable bool, so each has three states:
        /// a value, or null when left unset.
        /// </summary>
        public byte? Active { get; set; }
        public bool? Sex { get; set; }
        public bool IsSelected { get; set; }
        public bool OutofattendanceMachine { get; set; }
        /// <summary>
        /// Each DateTime? here and its *Hijri string are separate properties; setting one never
        /// changes the other, so an edit must set both or they disagree.
        /// </summary>
        public DateTime? BirthDate { get; set; }
        public DateTime? HiringDate { get; set; }
        public string HiringDateHijri { get; set; }
        public DateTime? ContractDate { get; set; }
        public DateTime? ContractExpireDate { get; set; }
        public string ContractExpireDateHijri { get; set; }
        public DateTime? ResidenceExpireDate { get; set; }
        public string ResidenceExpireDateHijri { get; set; }
        public DateTime? LastStartDate { get; set; }
        public string LastStartDateHijri { get; set; }
        public string ResidenceNumber { get; set; }
        /// <summary>
        /// The codes are not all one type: LocationCode, LevelCode and GeneralTypeCode are byte?;
        /// ContractCode, BankCode, CurrencyCode and ManagerCode are int?; the division, department,
        /// section and position codes are strings. A comparison or lookup must use the matching
        /// type.
        /// </summary>
        public byte? LocationCode { get; set; }
        public string DivisionCode { get; set; }
        public string DepartmentCode { get; set; }
        public string SectionCode { get; set; }
        public string PositionCode { get; set; }
        public byte? LevelCode { get; set; }
        public byte? GeneralTypeCode { get; set; }
        public int? ContractCode { get; set; }
        public int? BankCode { get; set; }
        public int? CurrencyCode { get; set; }
        public string CostCenter { get; set; }
        public int? ManagerCode { get; set; }
        /// <summary>
        /// TotalSalary, StandardNet and AttendWorkingHours are binary floating-point doubles, so
        /// sums can carry small rounding errors; 0.1 + 0.2 gives 0.30000000000000004.
        /// </summary>
        public double? TotalSalary { get; set; }
        public double? StandardNet { get; set; }
        public double? AttendWorkingHours { get; set; }
        public string LocationName { get; set; }
        public string DivisionName { get; set; }
        public string DepartmentName { get; set; }
        public string DepartmentNameEn { get; set; }
        public string DepartmentNameAr { get; set; }
        public string SectionName { get; set; }
        public string SectionNameEn { get; set; }
        public string SectionNameAr { get; set; }
        public string PositionName { get; set; }
        public string PositionNameAr { get; set; }
        public string LevelName { get; set; }
        public string GeneralTypeName { get; set; }
        public string CostCenterName { get; set; }
        public string NationalityName { get; set; }
        public string ContractName { get; set; }
        public string FoundationName { get; set; }
        public string ManagerSectionName { get; set; }
        public string DirectManagerName { get; set; }
        public string DirectManagerNameAr { get; set; }
        public string StatusEmp { get; set; }
    }

    /// <summary>
    /// Scope of the employee lists: the sections, employees and locations the searching user may
    /// see (EmpCode is the user's own employee) and the optional Srch* filters.
    /// </summary>
    public class EmployeeSearch : QuickSearchModel
    {
        public int? EmpCode { get; set; }
        public byte? LocationCode { get; set; }
        /// <summary>
        /// SectionCode, DepartmentCode and DivisionCode are lists here, unlike the single string
        /// codes on EmployeeModel. No list in this class has an initializer, so each is null until
        /// set, and a Contains test on it needs a null check first.
        /// </summary>
        public List<string> SectionCode { get; set; }
        public List<string> DepartmentCode { get; set; }
        public List<string> DivisionCode { get; set; }
        public List<int> UserEmployees { get; set; }
        public List<int> UserEmployeesFullOption { get; set; }
        public List<byte?> SrchUserLocations { get; set; }
        public string SrchDivisionCode { get; set; }
        public string SrchDepartmentCode { get; set; }
        public string SrchSectionCode { get; set; }
        public byte? SrchGeneralTypeCode { get; set; }
        public List<int?> Org4 { get; set; }
        public List<int?> Org5 { get; set; }
        public List<int?> Org6 { get; set; }
        public List<int?> Org7 { get; set; }
        public List<int?> Org8 { get; set; }
        public List<int?> Org9 { get; set; }
    }

    /// <summary>
    /// Holds only the employee code and the two short names; none of the other EmployeeModel fields
    /// travel with it.
    /// </summary>
    public class EmployeeUpdateModel
    {
        public int EmployeeCode { get; set; }
        public string ShortName { get; set; }
        public string ShortNameAr { get; set; }
    }
}
