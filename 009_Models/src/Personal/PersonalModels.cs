using System;
using System.Collections.Generic;

namespace Models.Personal
{
    /// <summary>
    /// A delegation of one employee's approvals (EmployeeId) to another (DelegatorId) for a date
    /// range, limited to the checked request types and, when listed, to some sections.
    /// </summary>
    public class EmpDelegationModel
    {
        public int? DelegationId { get; set; }
        public int EmployeeId { get; set; }
        public int DelegatorId { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public DateTime CreationDate { get; set; }
        public bool IsAddRequest { get; set; }
        public string EmployeeName { get; set; }
        public string DelegationName { get; set; }
        public List<EmpDelegationDetailModel> Emp_DelegationDetail { get; set; } = new List<EmpDelegationDetailModel>();
        public List<EmpDelegationSectionModel> Emp_DelegationSection { get; set; } = new List<EmpDelegationSectionModel>();
    }

    /// <summary>
    /// One request type (DelegationTypeId) of a delegation; only checked rows are saved.
    /// </summary>
    public class EmpDelegationDetailModel
    {
        public int DelegationDetailId { get; set; }
        public int DelegationId { get; set; }
        public int? DelegationTypeId { get; set; }
        public string RequestTypeName { get; set; }
        public bool Ischecked { get; set; }
    }

    public class EmpDelegationSectionModel
    {
        public string SectionCode { get; set; }
        public string SectionName { get; set; }
    }

    public class EmployeeGroupModel
    {
        public int EmployeeGroupCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public bool IsDefault { get; set; }
    }

    public class Employee_EmployeeGroupModel
    {
        public int EmployeeGroupCode { get; set; }
        public int? EmployeeCode { get; set; }
    }

    /// <summary>
    /// Budgeted (Budget1) and actual head count of a position in a section.
    /// </summary>
    public class BudgetModel
    {
        public string SectionCode { get; set; }
        public string PositionCode { get; set; }
        public int? Budget1 { get; set; }
        public int? Actual { get; set; }
    }

    public class PositionModel
    {
        public string PositionCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public string CentralCode { get; set; }
        public byte? LevelCode { get; set; }
        public double? MinimumSalary { get; set; }
        public double? MaximumSalary { get; set; }
    }

    public class PositionsGroupModel
    {
        public int PositionGroupCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
    }

    public class LevelModel
    {
        public byte LevelCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public string LevelName { get; set; }
    }

    public class GeneralTypeModel
    {
        public byte GeneralTypeCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
    }

    public class LookupModel
    {
        public int LookupCode { get; set; }
        public string LookupName { get; set; }
        public string LookupNameAr { get; set; }
    }

    /// <summary>
    /// A work schedule and its two weekly days off (1 = Saturday ... 7 = Friday, 0 = none).
    /// </summary>
    public class TimeScheduleTypesModel
    {
        public int TimeScheduleTypeCode { get; set; }
        public int DayoffNumber1 { get; set; }
        public int DayoffNumber2 { get; set; }
    }

    public class SalaryItemModel
    {
        public int BandCode { get; set; }
        public string ItemName { get; set; }
        public double? ItemValue { get; set; }
        public double? NewItemValue { get; set; }
    }

    /// <summary>
    /// A salary band (Basis row) on the pay slip: its totals in the payroll currency
    /// (BandValue) and in local currency (BandLocalValue); IsEffect marks earning bands.
    /// </summary>
    public class SalaryItemDetailModel
    {
        public int BandCode { get; set; }
        public string BandNameAr { get; set; }
        public string BandNameEn { get; set; }
        public bool IsEffect { get; set; }
        public double BandValue { get; set; }
        public double BandLocalValue { get; set; }
        public string CurrencyName { get; set; }
    }

    /// <summary>
    /// One payroll result line; CollectIn is the band the line is added to on the pay slip.
    /// </summary>
    public class PaySlipResultModel
    {
        public int EmployeeCode { get; set; }
        public int BandCode { get; set; }
        public double? LineValue { get; set; }
        public double? LE_Share { get; set; }
        public int CurrencyCode { get; set; }
        public bool Hide { get; set; }
        public int? CollectIn { get; set; }
        public int? CollectInEx { get; set; }
    }

    /// <summary>
    /// An employee's net salary for a period, or his pay-slip mail log state (Status).
    /// </summary>
    public class ResultNetModel
    {
        public int EmployeeCode { get; set; }
        public string EMail { get; set; }
        public double Net { get; set; }
        public string ShortNameEnglish { get; set; }
        public string ShortNameArabic { get; set; }
        public bool Status { get; set; }
    }

    /// <summary>
    /// One row of EmailPaySlipLog; Status true means the pay slip was mailed.
    /// </summary>
    public class EmailPaySlipLogModel
    {
        public long Srial { get; set; }
        public int EmployeeCode { get; set; }
        public string EmployeesName { get; set; }
        public string ToUser { get; set; }
        public string Email { get; set; }
        public bool Status { get; set; }
        public string StatusName { get; set; }
        public string ErrorMessage { get; set; }
        public int Month { get; set; }
        public int Year { get; set; }
        public double Net { get; set; }
        public int CreatedBy { get; set; }
        public string SendByName { get; set; }
        public DateTime CreationDate { get; set; }
    }

    /// <summary>
    /// Option lists of the employee screens.
    /// </summary>
    public static class Enums
    {
        /// <summary>
        /// Which part of the organisation a vacation replacement or a loan guarantor is taken from.
        /// </summary>
        public enum HRRequestDetails
        {
            EmployeeDivision = 1,
            EmployeeDepartment = 2,
            EmployeeSection = 3,
            EmployeeLocationVacReplacement = 4,
            EmployeeOrg4VacReplacement = 5,
            EmployeeOrg5VacReplacement = 6,
            EmployeeOrg6VacReplacement = 7,
            EmployeeOrg7VacReplacement = 8,
            EmployeeOrg8VacReplacement = 9,
            EmployeeOrg9VacReplacement = 10,
            EmployeeDivisionGuarantor = 11,
            EmployeeDepartmentGuarantor = 12,
            EmployeeSectionGuarantor = 13
        }

        /// <summary>
        /// Evaluator roles by the unit they manage, with the user-type codes of the appraisal
        /// service (18 location, 17 division, 16 department, 1 section, 2 direct manager).
        /// </summary>
        public enum UserTypesEvaluationTypes
        {
            SectionHead = 1,
            SupervisorLevel = 2,
            DepartmentHead = 16,
            NetworkManager = 17,
            President_EG = 18
        }
    }

    /// <summary>
    /// Appraisal category types: who evaluates whom.
    /// </summary>
    public enum ECategoryType
    {
        BySubordinates = 1,
        ByPresidents = 2,
        BySameDepartment = 3,
        ByRelatedDepartment = 4
    }

    /// <summary>
    /// Evaluator levels; the codes are those the appraisal service gives the same levels
    /// (VP sees only the location manager above him, Director the whole chain).
    /// </summary>
    public enum EUserTypes
    {
        Director = 0,
        PresidentAdmin = 1,
        ManagerAdmin = 2,
        GM = 16,
        VP = 17
    }
}
