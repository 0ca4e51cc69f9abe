/*
 * Maps settings and lookup tables for Entity Framework through data annotations alone. [Key] picks
 * the primary key, DatabaseGenerated says whether SQL Server or the caller supplies it, and
 * Column(Order) fixes the order of the parts of a composite key. PersonalEntities exposes Basis,
 * Contract and ConfigParameter as sets. The child collection on CandidacySetup and the
 * Notification navigation on NotificationUser are virtual, so EF can load them lazily.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DAL.Common
{
    public class ConfigParameter
    {
        /// <summary>
        /// The key is text the caller chooses, so saving a second row with the same ConfigKey fails
        /// as a primary key violation instead of overwriting the first.
        /// </summary>
        [Key]
        public string ConfigKey { get; set; }
        public string ConfigValue { get; set; }
        public int ConfigCategoryCode { get; set; }
    }

    /// <summary>
    /// A salary band.
    /// </summary>
    public class Basis
    {
        /// <summary>
        /// By EF convention a single int key with no DatabaseGenerated option is an identity key,
        /// so a BandCode set before insert is ignored and the value from the store is read back;
        /// Contract below opts out explicitly.
        /// </summary>
        [Key]
        public int BandCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public int? SystemEffect { get; set; }
        public bool? ShowInAssignmentRequest { get; set; }
        public bool? Basic { get; set; }
    }

    public class Contract
    {
        /// <summary>
        /// With None the caller must assign the code before saving, and as a byte it can only hold
        /// 0 to 255.
        /// </summary>
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public byte ContractCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public bool ShowInAssignmentRequest { get; set; }
        public bool ShowHomeInstitutionInNewHire { get; set; }
        public bool ShowFacultyInNewHire { get; set; }
        public bool ShowDeanNameInNewHire { get; set; }
        public bool ShowNumberOfMandateDayInNewHire { get; set; }
    }

    public class CandidacySetup
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int CandidacySetupCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public int CandidacyTypeCode { get; set; }
        public byte AnnualMonthly { get; set; }
        public int? Year { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }

        /// <summary>
        /// Starts as an empty HashSet so months can be added to a new setup without a null check;
        /// because it is virtual, the months of an existing setup load on first access.
        /// </summary>
        public virtual ICollection<CandidacySetupMonth> CandidacySetupMonths { get; set; } = new HashSet<CandidacySetupMonth>();
    }

    public class CandidacySetupMonth
    {
        /// <summary>
        /// The pair of CandidacySetupCode and Month is the key, so a setup lists each month at most
        /// once; EF needs Column(Order) to know which part comes first.
        /// </summary>
        [Key, Column(Order = 0)]
        public int CandidacySetupCode { get; set; }
        [Key, Column(Order = 1)]
        public int Month { get; set; }
    }

    /// <summary>
    /// The saved employee filter of one row (ReferenceId) of a filter owner kind (TypeCode).
    /// </summary>
    public class EmployeeFiltering
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int EmployeeFiltersId { get; set; }
        public byte TypeCode { get; set; }
        public int ReferenceId { get; set; }
        /// <summary>
        /// Each filter criterion comes as a From/To pair of bounds plus a Codes text, and every one
        /// is nullable, so a criterion left unset is stored as NULL.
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

    public class MobileNotificationTemplate
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int MobileNotificationTemplateCode { get; set; }
        public int MobileNotificationTypeCode { get; set; }
        public int? RequestTypeCode { get; set; }
    }

    public class MobileNotificationType
    {
        [Key]
        public int MobileNotificationTypeCode { get; set; }
    }

    public class EmailTemplateType
    {
        [Key]
        public int EmailTemplateTypeCode { get; set; }
        public int AppModuleCode { get; set; }
    }

    public class Notification
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int NotificationCode { get; set; }
        public int NotificationTypeCode { get; set; }
    }

    public class NotificationUser
    {
        /// <summary>
        /// The composite key allows one row per user and notification, so giving the same
        /// notification to the same user twice is rejected.
        /// </summary>
        [Key, Column(Order = 0)]
        public int NotificationCode { get; set; }
        [Key, Column(Order = 1)]
        public int UserCode { get; set; }

        /// <summary>
        /// NotificationCode has the same name as Notification's key, so EF's naming convention
        /// takes it as the foreign key of this navigation.
        /// </summary>
        public virtual Notification Notification { get; set; }
    }
}
