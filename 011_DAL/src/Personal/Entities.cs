/*
 * Declares the personnel entities that PersonalEntities maps onto existing tables, plus plain row
 * types for the Emp_* stored procedures. Organisation units chain by string codes, from Section to
 * Department to Division, through ForeignKey navigations, while Employee keeps its own copy of
 * each code. A class without [Table] maps to a table named exactly like the class, because
 * PersonalEntities removes table pluralizing. Keys marked None must be set by the caller, and
 * Identity keys are filled by SQL Server on insert. The *_Result classes and
 * TimeCheckInOutPureData declare no key and are read only as plain rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DAL.Personal
{
    /// <summary>
    /// The table is named explicitly; without the attribute, the class name Employee would be used.
    /// </summary>
    [Table("Employees")]
    public class Employee
    {
        /// <summary>
        /// Employee codes come from the caller, not from SQL Server, so a new employee needs a code
        /// that no other row already holds.
        /// </summary>
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int EmployeeCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public string ShortName { get; set; }
        public string ShortNameAr { get; set; }
        public string EMail { get; set; }
        public string Mobile { get; set; }
        public string EmployeeGuide { get; set; }
        public byte? Active { get; set; }
        public byte? HRStatusCode { get; set; }
        public bool? Sex { get; set; }
        public bool? OutofattendanceMachine { get; set; }
        public DateTime? BirthDate { get; set; }
        public DateTime? HiringDate { get; set; }
        /// <summary>
        /// The Hijri date is kept as text beside the DateTime, and nothing here converts one to the
        /// other or keeps the two in step.
        /// </summary>
        public string HiringDateHijri { get; set; }
        public DateTime? ContractDate { get; set; }
        public DateTime? ContractExpireDate { get; set; }
        public DateTime? ResignationDate { get; set; }
        public byte? LocationCode { get; set; }
        /// <summary>
        /// Division, department and section codes are stored separately, even though Section
        /// already points to its Department and that to its Division; nothing in these classes
        /// checks that the three agree.
        /// </summary>
        public string DivisionCode { get; set; }
        public string DepartmentCode { get; set; }
        public string SectionCode { get; set; }
        public string PositionCode { get; set; }
        public byte? LevelCode { get; set; }
        public byte? GeneralTypeCode { get; set; }
        public byte? ContractCode { get; set; }
        public int? NationalityCode { get; set; }
        public int? BankCode { get; set; }
        public int? CurrencyCode { get; set; }
        public string CostCenter { get; set; }
        public double? TotalSalary { get; set; }
        public double? AttendWorkingHours { get; set; }
        public int? Org4Code { get; set; }
        public int? Org5Code { get; set; }
        public int? Org6Code { get; set; }
        public int? Org7Code { get; set; }
        public int? Org8Code { get; set; }
        public int? Org9Code { get; set; }

        /// <summary>
        /// Section is loaded through SectionCode, so a null code leaves it null.
        /// </summary>
        [ForeignKey("SectionCode")]
        public virtual Section Section { get; set; }
        [ForeignKey("LocationCode")]
        public virtual Common.Location Location { get; set; }
        /// <summary>
        /// PersonalEntities configures this as an optional one-to-one that shares the primary key:
        /// the extension row of employee 1050 has EmployeeExtendCode 1050, and an employee may have
        /// no extension row.
        /// </summary>
        public virtual EmployeesExtend EmployeesExtend { get; set; }
        /// <summary>
        /// This is the inverse of SecurityUser.Employee, so it holds the users whose EmployeeCode
        /// equals this employee's; one employee may have several users.
        /// </summary>
        public virtual ICollection<SecurityUser> SecurityUsers { get; set; } = new HashSet<SecurityUser>();
    }

    public class EmployeesExtend
    {
        /// <summary>
        /// Not generated, because it must equal the EmployeeCode of the owning employee; saving one
        /// without a matching employee breaks the required side of that relationship.
        /// </summary>
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int EmployeeExtendCode { get; set; }
        public int? ManagerCode { get; set; }
        public string ResidenceNumber { get; set; }
        public double? StandardNet { get; set; }
        public int? TimeScheduleTypeCode { get; set; }
    }

    public class SecurityUser
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int SecurityUserCode { get; set; }
        public string UserName { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public string Email { get; set; }
        public bool IsActive { get; set; }
        public bool IsGeneral { get; set; }
        public int? ClientUserCode { get; set; }
        /// <summary>
        /// Nullable, so the link to Employee is optional: a user with no EmployeeCode is valid, and
        /// its Employee is null.
        /// </summary>
        public int? EmployeeCode { get; set; }
        public int? UserTypeCode { get; set; }

        [ForeignKey("EmployeeCode")]
        public virtual Employee Employee { get; set; }
    }

    [Table("Divisions")]
    public class Division
    {
        /// <summary>
        /// String keys are never generated, so division codes are always chosen by the caller.
        /// </summary>
        [Key]
        public string DivisionCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public int? ManagerCode { get; set; }
        public int? PersonalManagerCode { get; set; }
        public int? HRManagerCode { get; set; }
        public int? ChiefAccountantCode { get; set; }
        public int? FinancialControlerCode { get; set; }
        public int? GeneralManagerCode { get; set; }
        public int? GovernmentRelationsOfficer { get; set; }
        public int? DirectorOfHumanResourcesCode { get; set; }
        public int? AccountantCode { get; set; }
        public byte? MandatoryLocation { get; set; }
    }

    [Table("Departments")]
    public class Department
    {
        [Key]
        public string DepartmentCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public int? ManagerCode { get; set; }
        public string DivisionCode { get; set; }

        /// <summary>
        /// Department sits in the middle of the Section, Department, Division chain; a null
        /// DivisionCode leaves the department without a division.
        /// </summary>
        [ForeignKey("DivisionCode")]
        public virtual Division Division { get; set; }
    }

    [Table("Sections")]
    public class Section
    {
        [Key]
        public string SectionCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public int? ManagerCode { get; set; }
        public int? ManagerCode2 { get; set; }
        public string DepartmentCode { get; set; }

        [ForeignKey("DepartmentCode")]
        public virtual Department Department { get; set; }
    }

    [Table("Positions")]
    public class Position
    {
        [Key]
        public string PositionCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public string CentralCode { get; set; }
        public byte? LevelCode { get; set; }
        public int? PositionGroupCode { get; set; }
        public double? MinimumSalary { get; set; }
        public double? MaximumSalary { get; set; }
    }

    [Table("Levels")]
    public class Level
    {
        /// <summary>
        /// A byte code supplied by the caller, so there can be at most 256 levels, numbered 0 to
        /// 255.
        /// </summary>
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public byte LevelCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
    }

    public class Nationality
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int NationalityCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public int? NationalityType { get; set; }
    }

    [Table("GeneralTypes")]
    public class GeneralType
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public byte GeneralTypeCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
    }

    [Table("Currencies")]
    public class Currency
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int CurrencyCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
    }

    public class EmployeeLaborOffice
    {
        /// <summary>
        /// EmployeeCode is the whole key, so an employee has at most one labour office row. No
        /// navigation is declared, so this row is linked to Employee, and through EstablishmentCode
        /// to Establishment and its Foundation, only by matching values in queries.
        /// </summary>
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int EmployeeCode { get; set; }
        public int? EstablishmentCode { get; set; }
    }

    [Table("Establishments")]
    public class Establishment
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int EstablishmentCode { get; set; }
        public int? FoundationCode { get; set; }
    }

    [Table("Foundations")]
    public class Foundation
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int FoundationCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
    }

    /// <summary>
    /// Planned (Budget) and actual head count of one position in one section.
    /// </summary>
    public class Budget
    {
        /// <summary>
        /// SectionCode and PositionCode together form the key, so each position has exactly one
        /// budget row per section.
        /// </summary>
        [Key, Column(Order = 0)]
        public string SectionCode { get; set; }
        [Key, Column(Order = 1)]
        public string PositionCode { get; set; }
        /// <summary>
        /// A C# member cannot have the same name as its enclosing class, so the property is called
        /// Budget1 and Column maps it back to the Budget column.
        /// </summary>
        [Column("Budget")]
        public int? Budget1 { get; set; }
        public int? Actual { get; set; }
    }

    public class Machine
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int MachineCode { get; set; }
    }

    public class EmployeeGroup
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int EmployeeGroupCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        /// <summary>
        /// Nothing in these classes limits IsDefault to a single group.
        /// </summary>
        public bool IsDefault { get; set; }
        public DateTime? ModificationDate { get; set; }
        public int? ModifiedBy { get; set; }

        /// <summary>
        /// The inverse of Employee_EmployeeGroup.EmployeeGroup; it lists the membership rows of
        /// this group.
        /// </summary>
        public virtual ICollection<Employee_EmployeeGroup> Employee_EmployeeGroup { get; set; } = new HashSet<Employee_EmployeeGroup>();
    }

    public class Employee_EmployeeGroup
    {
        /// <summary>
        /// The membership row has its own identity key instead of a composite of group and
        /// employee, so that key alone does not stop an employee being added to the same group
        /// twice.
        /// </summary>
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Employee_EmployeeGroupCode { get; set; }
        public int EmployeeGroupCode { get; set; }
        public int? EmployeeCode { get; set; }

        [ForeignKey("EmployeeCode")]
        public virtual Employee Employee { get; set; }
        [ForeignKey("EmployeeGroupCode")]
        public virtual EmployeeGroup EmployeeGroup { get; set; }
    }

    /// <summary>
    /// A delegation of an employee's approvals (EmployeeId) to another employee (DelegatorId) for a
    /// period, for the request types in its details and, optionally, only for some sections.
    /// </summary>
    public class Emp_Delegation
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int DelegationId { get; set; }
        public int EmployeeId { get; set; }
        /// <summary>
        /// Both ids point to Employee. Because Employee declares no inverse collections, EF maps
        /// Employee and DelegatorEmployee as two separate relationships instead of trying to pair
        /// them.
        /// </summary>
        public int DelegatorId { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public DateTime CreationDate { get; set; }
        public bool IsAddRequest { get; set; }
        public byte RowStatusCode { get; set; }

        [ForeignKey("EmployeeId")]
        public virtual Employee Employee { get; set; }
        [ForeignKey("DelegatorId")]
        public virtual Employee DelegatorEmployee { get; set; }
        /// <summary>
        /// Each detail row carries one delegated request type in DelegationTypeId, and the column
        /// allows that type to be null.
        /// </summary>
        public virtual ICollection<Emp_DelegationDetail> Emp_DelegationDetail { get; set; } = new HashSet<Emp_DelegationDetail>();
        public virtual ICollection<Emp_DelegationSection> Emp_DelegationSection { get; set; } = new HashSet<Emp_DelegationSection>();
    }

    public class Emp_DelegationDetail
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int DelegationDetailId { get; set; }
        public int DelegationId { get; set; }
        public int? DelegationTypeId { get; set; }

        [ForeignKey("DelegationId")]
        public virtual Emp_Delegation Emp_Delegation { get; set; }
    }

    public class Emp_DelegationSection
    {
        /// <summary>
        /// DelegationId and SectionCode together form the key, so a section is listed at most once
        /// per delegation.
        /// </summary>
        [Key, Column(Order = 0)]
        public int DelegationId { get; set; }
        [Key, Column(Order = 1)]
        public string SectionCode { get; set; }

        [ForeignKey("DelegationId")]
        public virtual Emp_Delegation Emp_Delegation { get; set; }
        [ForeignKey("SectionCode")]
        public virtual Section Section { get; set; }
    }

    /// <summary>
    /// A punch of the attendance machines (TimeCheckInOutPureData table).
    /// </summary>
    public class TimeCheckInOutPureData
    {
        /// <summary>
        /// No property is marked as a key or named like one, so EF cannot track this class as an
        /// entity and can only fill it as a plain row.
        /// </summary>
        public int EmployeeCode { get; set; }
        public DateTime? MyDate { get; set; }
        public string MyDateHijri { get; set; }
        public string MyTime { get; set; }
        public string CHECKTIMEText { get; set; }
        public byte? InOut { get; set; }
        public string MachineNumber { get; set; }
        public int? AddBy { get; set; }
        public DateTime? AddDate { get; set; }
    }

    // Rows of the Emp_* procedures.

    public class Emp_GetEmployeeProfile_Result
    {
        /// <summary>
        /// The Emp_*_Result classes are filled by Translate&lt;T&gt;, which matches each property
        /// to a returned column of the same name; a property with no such column makes the read
        /// throw.
        /// </summary>
        public int EmployeeCode { get; set; }
        public string InsuranceTypesNameAr { get; set; }
        public string InsuranceTypesNameEn { get; set; }
        public string InsurerNameAr { get; set; }
        public string InsurerNameEn { get; set; }
        public double? BasicEmployeeShare { get; set; }
        public double? BasicCompanyShare { get; set; }
        public DateTime? InsuranceDate { get; set; }
        public string InsuranceDateHijri { get; set; }
        public string InsuranceNumber { get; set; }
        public double? MaxBasic { get; set; }
        public string MedicalInsuranceTypeNameAr { get; set; }
        public string MedicalInsuranceTypeNameEn { get; set; }
        public string EmpExtendIssuePlace { get; set; }
        public DateTime? EmpExtendIssueDate { get; set; }
        public string EmpExtendIssueDateHijri { get; set; }
        public DateTime? EmpExtendExpireDate { get; set; }
        public string EmpExtendExpireDateHijri { get; set; }
        public string EmpExtendCardNumber { get; set; }
        public string CurrenciesNameAr { get; set; }
        public string CurrenciesNameEn { get; set; }
        public string ContractNameAr { get; set; }
        public string ContractNameEn { get; set; }
        public DateTime? HiringDate { get; set; }
        public string HiringDateHijri { get; set; }
        public DateTime? ProbationDate { get; set; }
        public string ProbationDateHijri { get; set; }
        public DateTime? ContractDate { get; set; }
        public string ContractDateHijri { get; set; }
        public DateTime? ContractExpireDate { get; set; }
        public string ContractExpireDateHijri { get; set; }
    }

    public class Emp_GetEmployeeMedicalIssue_Result
    {
        public string MedicalIssuePlace { get; set; }
        public string MedicalCardNumber { get; set; }
        public DateTime? MedicalIssueDate { get; set; }
        public string MedicalIssueDateHijri { get; set; }
        public DateTime? MedicalExpireDate { get; set; }
        public string MedicalExpireDateHijri { get; set; }
        public string RelativeTypeNameAr { get; set; }
        public string RelativeTypeNameEn { get; set; }
        public string RelativesNameAr { get; set; }
        public string RelativesNameEn { get; set; }
    }

    public class Emp_GetEmployeeSalaryDetails_Result
    {
        /// <summary>
        /// Unlike the other columns here, this one is not nullable, so a row with NULL in BandCode
        /// cannot be materialised and the read fails.
        /// </summary>
        public int BandCode { get; set; }
        public double? Amount { get; set; }
        public string BasisNameAr { get; set; }
        public string BasisNameEn { get; set; }
    }
}
