/*
 * Plain property bags for shared lookups, settings and logs, with no logic of their own. Every
 * rule they follow lives in the values callers put in them. CandidacySetupModel owns a list of
 * CandidacySetupMonthModel rows that point back through their own CandidacySetupCode.
 * EmployeeFilteringModel points at its owner through TypeCode together with ReferenceId. Lists
 * here have no initializers, so they start as null rather than empty.
 */
using System;
using System.Collections.Generic;

namespace Models.Common
{
    /// <summary>
    /// A background image shown between DateFtom and DateTo (the column keeps its spelling).
    /// </summary>
    public class BackgroundEventModel
    {
        /// <summary>
        /// Nullable, unlike most keys here, so an event can be built with no code. DateFtom and
        /// DateTo are plain DateTime and hold DateTime.MinValue until set.
        /// </summary>
        public int? Code { get; set; }
        public DateTime DateFtom { get; set; }
        public DateTime DateTo { get; set; }
        public string FileName { get; set; }
        public int ClientCode { get; set; }
    }

    public class BasisModel
    {
        public int BandCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        /// <summary>
        /// A nullable bool holds true, false or null. ContractModel's flag of the same name is a
        /// plain bool and cannot hold null.
        /// </summary>
        public bool? ShowInAssignmentRequest { get; set; }
    }

    /// <summary>
    /// A candidacy window: AnnualMonthly 2 is one per year, otherwise it covers the listed months.
    /// </summary>
    public class CandidacySetupModel
    {
        public int? CandidacySetupCode { get; set; }
        public string CandidacySetupName { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public int CandidacyTypeCode { get; set; }
        /// <summary>
        /// A byte, so 0 to 255. Only 2 is singled out; any other value, for example 1, leaves the
        /// window to the months in CandidacySetupMonths.
        /// </summary>
        public byte AnnualMonthly { get; set; }
        public int? Year { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        /// <summary>
        /// Null, not empty, until a caller assigns it. Each month row carries its own
        /// CandidacySetupCode.
        /// </summary>
        public List<CandidacySetupMonthModel> CandidacySetupMonths { get; set; }
    }

    public class CandidacySetupMonthModel
    {
        public int CandidacySetupCode { get; set; }
        public int Month { get; set; }
    }

    /// <summary>
    /// A contract type and which optional fields it shows on assignment and new-hire forms.
    /// </summary>
    public class ContractModel
    {
        /// <summary>
        /// A byte key, so contract codes run from 0 to 255, unlike the int codes of the other
        /// lookups here.
        /// </summary>
        public byte ContractCode { get; set; }
        public string Name { get; set; }
        public string ArabicName { get; set; }
        public bool ShowInAssignmentRequest { get; set; }
        public bool ShowHomeInstitutionInNewHire { get; set; }
        public bool ShowFacultyInNewHire { get; set; }
        public bool ShowDeanNameInNewHire { get; set; }
        public bool ShowNumberOfMandateDayInNewHire { get; set; }
    }

    /// <summary>
    /// Saved employee filter of a request type, finger area, template, appraisal or circular
    /// (TypeCode) row (ReferenceId). Ranges use From/To; the *Codes fields are comma lists.
    /// </summary>
    public class EmployeeFilteringModel
    {
        public int EmployeeFiltersId { get; set; }
        /// <summary>
        /// The owner is identified by TypeCode and ReferenceId together, not by ReferenceId alone,
        /// because the same id can occur under different type codes.
        /// </summary>
        public byte TypeCode { get; set; }
        public int ReferenceId { get; set; }
        /// <summary>
        /// Location and level bounds are byte? values (0 to 255, or null). Division, department,
        /// section and position codes are strings. Each dimension comes as a From bound, a To bound
        /// and a comma list.
        /// </summary>
        public byte? FromLocationCode { get; set; }
        public byte? ToLocationCode { get; set; }
        public string LocationCodes { get; set; }
        public string FromDivisionCode { get; set; }
        public string ToDivisionCode { get; set; }
        public string DivisionCodes { get; set; }
        public string FromDepartmentCode { get; set; }
        public string ToDepartmentCode { get; set; }
        public string DepartmentCodes { get; set; }
        public string FromSectionCode { get; set; }
        public string ToSectionCode { get; set; }
        public string SectionCodes { get; set; }
        public string FromPositionCode { get; set; }
        public string ToPositionCode { get; set; }
        public string PositionCodes { get; set; }
        public byte? FromLevelCode { get; set; }
        public byte? ToLevelCode { get; set; }
        public string LevelCodes { get; set; }
        public byte? SalaryPayWayCode { get; set; }
        public bool IsFromVuexy { get; set; }
        /// <summary>
        /// Every date range is a pair of DateTime? values, so either end can be left null.
        /// </summary>
        public DateTime? FromHiringDate { get; set; }
        public DateTime? ToHiringDate { get; set; }
        public DateTime? FromProbationDate { get; set; }
        public DateTime? ToProbationDate { get; set; }
        public DateTime? FromContractDate { get; set; }
        public DateTime? ToContractDate { get; set; }
        public DateTime? FromContractExpireDate { get; set; }
        public DateTime? ToContractExpireDate { get; set; }
        public bool IsActive { get; set; }
    }

    public class MobileNotificationTemplateModel
    {
        public int MobileNotificationTemplateCode { get; set; }
        public int MobileNotificationTypeCode { get; set; }
        public int? RequestTypeCode { get; set; }
    }

    public class MobileNotificationTypeModel
    {
        public int MobileNotificationTypeCode { get; set; }
    }

    /// <summary>
    /// One row of dbo.EmailNotificationLog; Status true is stored as 1.
    /// </summary>
    public class EmailNotificationLogDto
    {
        public string TransactionCode { get; set; }
        public string ToUsers { get; set; }
        public string CCUsers { get; set; }
        /// <summary>
        /// Nullable, so a log row can carry no status at all. AppModuleCode, RequestTypeId and
        /// CreatedBy beside it can likewise be left empty.
        /// </summary>
        public bool? Status { get; set; }
        public string ErrorMessage { get; set; }
        public int? AppModuleCode { get; set; }
        public int? RequestTypeId { get; set; }
        public int? CreatedBy { get; set; }
    }

    public class ResidenceTypeFromPayrollModel
    {
        public int ResidenceTypeCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
    }

    public class HealthInsuranceTypeModel
    {
        public int HealthInsuranceTypeCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
    }

    public class NationalityModel
    {
    }

    public class EstablishmentModel
    {
    }

    public class AppModuleModel
    {
        public int AppModuleCode { get; set; }
    }

    public class ConfigParameterModel
    {
        /// <summary>
        /// Both key and value are strings, so any number or flag is carried as text. ConfigKeys
        /// holds key names such as AppCalculationAttendancePoints.
        /// </summary>
        public string ConfigKey { get; set; }
        public string ConfigValue { get; set; }
    }
}
