/*
 * Entity classes that WorkFlowEntities maps onto the workflow tables: request types and statuses,
 * vacation, loan and clearance requests with their signatures, attendance areas with their
 * corners, members and projects, lookup types, and approval tracks with their steps and filters.
 * Attributes fix each key and whether the database generates it. ForeignKey attributes and
 * properties named like a parent's key tie dependents to their parents, and the virtual
 * navigations can be lazy-loaded. WF_RequestStatus, WF_EmployeeTrack and WF_UserTrackNotification
 * have no DbSet and enter the model only through navigations that point to them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DAL.WorkFlow
{
    // Entities of WorkFlowEntities; employees, users, levels and delegations are the DAL.Personal
    // and DAL.Common classes of the same tables.

    public class WF_RequestType
    {
        /// <summary>
        /// With None the caller supplies RequestTypeId on insert, and a value already in the table
        /// makes SaveChanges fail with a key violation.
        /// </summary>
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int RequestTypeId { get; set; }
        public string RequestTypeName { get; set; }
        public string RequestTypeNameEn { get; set; }
        public byte DisplayUserName { get; set; }
        public bool IsUsed { get; set; }
    }

    /// <summary>
    /// Vacation DepartmentApproval and signature Approved values point here, so each of those bytes
    /// must be an existing RequestStatusId.
    /// </summary>
    public class WF_RequestStatus
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public byte RequestStatusId { get; set; }
        public string RequestStatusName { get; set; }
        public string RequestStatusNameEn { get; set; }
    }

    /// <summary>
    /// One vacation of a (combined) vacation request; the vacations of one request share UnitNumber.
    /// </summary>
    public class WF_VacationRequest
    {
        /// <summary>
        /// With None, VacationRequestId is set by the caller before Add, not by the database.
        /// </summary>
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public long VacationRequestId { get; set; }
        public double UnitNumber { get; set; }
        public int EmployeeId { get; set; }
        public int? ReplacementEmployeeCode { get; set; }
        /// <summary>
        /// TrackCode and DisclaimerTrackCode carry track ids without a navigation, so reading the
        /// WF_Track takes a separate query or join.
        /// </summary>
        public int TrackCode { get; set; }
        public bool IsBridge { get; set; }
        public int DaysCount { get; set; }
        public DateTime AddDate { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        /// <summary>
        /// This is the foreign key of DepartmentApprovalStatus below. HRApproval has the same byte
        /// type but no navigation, so nothing ties it to WF_RequestStatus.
        /// </summary>
        public byte DepartmentApproval { get; set; }
        public byte HRApproval { get; set; }
        public bool IsHaveDisclaimer { get; set; }
        public int? DisclaimerTrackCode { get; set; }
        public byte? DisclaimerDepartmentApproval { get; set; }
        public byte MainType { get; set; }
        public long? CancelRequestNumber { get; set; }
        public bool Canceled { get; set; }

        /// <summary>
        /// EmployeeId is non-nullable, so the relationship is required and every vacation row must
        /// point to an existing Personal.Employee.
        /// </summary>
        [ForeignKey("EmployeeId")]
        public virtual Personal.Employee Employee { get; set; }
        [ForeignKey("DepartmentApproval")]
        public virtual WF_RequestStatus DepartmentApprovalStatus { get; set; }
        /// <summary>
        /// The set starts empty, so signatures can be added to a new request without a null check.
        /// EF pairs it with WF_VacationRequestSignature.WF_VacationRequest, the only navigation
        /// back, and fills VacationRequestId from this request on SaveChanges.
        /// </summary>
        public virtual ICollection<WF_VacationRequestSignature> WF_VacationRequestSignature { get; set; } = new HashSet<WF_VacationRequestSignature>();
    }

    public class WF_VacationRequestSignature
    {
        /// <summary>
        /// With Identity the database numbers signatures, and SaveChanges writes the new value back
        /// into the entity.
        /// </summary>
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long VacationRequestSignatureId { get; set; }
        public long VacationRequestId { get; set; }
        public int UserId { get; set; }
        public int? UserTypeCode { get; set; }
        public int StepNumber { get; set; }
        public byte Turn { get; set; }
        /// <summary>
        /// Approved is the foreign key of the WF_RequestStatus navigation below, so it must hold an
        /// existing RequestStatusId.
        /// </summary>
        public byte Approved { get; set; }
        public DateTime? SignatureDate { get; set; }
        public string SignatureDateHijri { get; set; }
        public string SignatureTime { get; set; }
        public string SignatureComment { get; set; }
        public string SignatureCommentInverse { get; set; }

        [ForeignKey("VacationRequestId")]
        public virtual WF_VacationRequest WF_VacationRequest { get; set; }
        /// <summary>
        /// UserId is non-nullable, so every signature row names a SecurityUser, and that class's
        /// key must be an int for this mapping to build.
        /// </summary>
        [ForeignKey("UserId")]
        public virtual Personal.SecurityUser SecurityUser { get; set; }
        [ForeignKey("Approved")]
        public virtual WF_RequestStatus WF_RequestStatus { get; set; }
    }

    /// <summary>
    /// A clearance (disclaimer) signature; RequestCode is the request's unit number.
    /// </summary>
    public class WF_DisclaimerRequestSignature
    {
        /// <summary>
        /// There are no navigation properties: the link to a request lives only in the RequestCode
        /// and RequestTypeId values, and UserCode is not mapped to SecurityUser.
        /// </summary>
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int DisclaimerRequestSignatureId { get; set; }
        public int RequestCode { get; set; }
        public int RequestTypeId { get; set; }
        public int UserCode { get; set; }
        public int? UserTypeCode { get; set; }
        public int StepNumber { get; set; }
        public byte Turn { get; set; }
        public byte Approved { get; set; }
        public DateTime? SignatureDate { get; set; }
        public string SignatureDateHijri { get; set; }
        public string SignatureTime { get; set; }
        public string SignatureComment { get; set; }
        public string SignatureCommentInverse { get; set; }
    }

    public class WF_LoanRequest
    {
        /// <summary>
        /// Unlike WF_VacationRequest, the loan's id comes from the database and is known only after
        /// SaveChanges.
        /// </summary>
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long LoanRequestId { get; set; }
        /// <summary>
        /// TrackCode is nullable, so the WF_Track relationship is optional and a loan can be saved
        /// with no track.
        /// </summary>
        public int? TrackCode { get; set; }
        public int EmployeeId { get; set; }
        public DateTime RequestDate { get; set; }
        public int? NumberOfInstallments { get; set; }
        public double LoanAmount { get; set; }
        /// <summary>
        /// This is int? here, not byte as on WF_VacationRequest, and it has no navigation to
        /// WF_RequestStatus.
        /// </summary>
        public int? DepartmentApproval { get; set; }
        /// <summary>
        /// Closed is bool?, so it has three states. A query testing Closed == false does not match
        /// rows where it is null.
        /// </summary>
        public bool? Closed { get; set; }
        public int? GuarantorCode { get; set; }
        public int? LoanTypeCode { get; set; }
        public byte MainType { get; set; }
        public long? CancelRequestNumber { get; set; }

        [ForeignKey("TrackCode")]
        public virtual WF_Track WF_Track { get; set; }
        /// <summary>
        /// Both sets start empty. Their dependents declare LoanRequestId, the same name as this
        /// key, and that is how EF finds the foreign key without a navigation back.
        /// </summary>
        public virtual ICollection<WF_LoanRequestSignature> WF_LoanRequestSignature { get; set; } = new HashSet<WF_LoanRequestSignature>();
        public virtual ICollection<WF_LoanRequestSplitDetail> WF_LoanRequestSplitDetail { get; set; } = new HashSet<WF_LoanRequestSplitDetail>();
    }

    public class WF_LoanRequestSignature
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int LoanRequestSignatureId { get; set; }
        public long LoanRequestId { get; set; }
        public int UserId { get; set; }
        /// <summary>
        /// This is int?, unlike the byte Approved of vacation signatures, and it has no navigation.
        /// </summary>
        public int? Approved { get; set; }
    }

    /// <summary>
    /// One installment of a loan: its month and amount.
    /// </summary>
    public class WF_LoanRequestSplitDetail
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int LoanRequestSplitDetailId { get; set; }
        /// <summary>
        /// It matches WF_LoanRequest's key name, which makes it the foreign key of that loan's
        /// WF_LoanRequestSplitDetail collection.
        /// </summary>
        public long LoanRequestId { get; set; }
        public DateTime? InstallmentDate { get; set; }
        public double? Amount { get; set; }
    }

    public class WF_RequestsFile
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int RequestFileCode { get; set; }
        /// <summary>
        /// RequestId points into whichever request table RequestTypeCode names. Vacation and loan
        /// ids come from separate tables and can repeat, so it takes the pair to identify a file's
        /// request.
        /// </summary>
        public long RequestId { get; set; }
        public int RequestTypeCode { get; set; }
        public string FileName { get; set; }
    }

    public class FingerArea
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int FingerAreaCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public string ShortName { get; set; }
        public string AreaCode { get; set; }
        public bool IsVisible { get; set; }
        public int SerialNo { get; set; }
        public string AreaConditions { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? CreationDate { get; set; }

        /// <summary>
        /// Corners, members and projects find their area through FingerAreaCode, named like this
        /// key. A HashSet keeps no order, so any order of corners must come from a query's
        /// ordering.
        /// </summary>
        public virtual ICollection<FingerAreaPoint> FingerAreaPoints { get; set; } = new HashSet<FingerAreaPoint>();
        public virtual ICollection<FingerAreaEmployee> FingerAreaEmployees { get; set; } = new HashSet<FingerAreaEmployee>();
        public virtual ICollection<FingerAreaProjectDetail> FingerAreaProjectDetails { get; set; } = new HashSet<FingerAreaProjectDetail>();
    }

    /// <summary>
    /// A corner of an area's polygon.
    /// </summary>
    public class FingerAreaPoint
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int FingerAreaPointCode { get; set; }
        public int FingerAreaCode { get; set; }
        /// <summary>
        /// These are plain doubles, and the class sets no range on them.
        /// </summary>
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class FingerAreaEmployee
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int FingerAreaEmployeeCode { get; set; }
        public int FingerAreaCode { get; set; }
        /// <summary>
        /// EmployeeCode has no navigation, so the employee is not loaded with the row.
        /// </summary>
        public int EmployeeCode { get; set; }
    }

    /// <summary>
    /// A project contract whose staff may register attendance in the area.
    /// </summary>
    public class FingerAreaProjectDetail
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int FingerAreaProjectDetailCode { get; set; }
        public int FingerAreaCode { get; set; }
        /// <summary>
        /// It shares the name of ProjectContract's key, but neither side has a navigation, so EF
        /// sets up no relationship.
        /// </summary>
        public int ProjectContractCode { get; set; }
    }

    public class WF_OvertimeType
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int OvertimeTypeCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        /// <summary>
        /// TimeSpan? maps to time columns, and either bound may be null.
        /// </summary>
        public TimeSpan? FromTime { get; set; }
        public TimeSpan? ToTime { get; set; }
        public double? Factor { get; set; }
        public double? BalanceFactor { get; set; }
    }

    /// <summary>
    /// A closed payroll period (month) of a year.
    /// </summary>
    public class Closing
    {
        /// <summary>
        /// For a composite key, Column Order fixes the key order, so Find takes the year first and
        /// then the period, as in Find(year, (byte)month).
        /// </summary>
        [Key, Column(Order = 0), DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int PYear { get; set; }
        /// <summary>
        /// Column maps the lower-case period property to the Period column, and the byte holds only
        /// 0 to 255.
        /// </summary>
        [Key, Column("Period", Order = 1), DatabaseGenerated(DatabaseGeneratedOption.None)]
        public byte period { get; set; }
    }

    /// <summary>
    /// The attribute is needed because pluralizing is switched off: the class name is singular
    /// while the table is TimePermissionsTypes. Codes are supplied by the caller.
    /// </summary>
    [Table("TimePermissionsTypes")]
    public class TimePermissionsType
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int TimePermissionCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public bool? DepartmentInterfaceAvailable { get; set; }
        public bool? Closed { get; set; }
        public bool? ReasonRequired { get; set; }
        public bool? EffectInAppraisal { get; set; }
        public bool? HaveOverTime { get; set; }
        public bool? HaveDifferentTrack { get; set; }
        /// <summary>
        /// This is the only non-nullable flag of the class; the other flags are bool? and may be
        /// null.
        /// </summary>
        public bool ShowInVacationsRequest { get; set; }
        public bool? IncludeWorkingHour { get; set; }
        public int? HiringFromMonths { get; set; }
    }

    public class WF_letterTypes
    {
        /// <summary>
        /// Identity keys like this one, and those of WF_LetterAuthority and WF_TaskForceDirection,
        /// stay 0 until SaveChanges fills them.
        /// </summary>
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int letterTypeCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
    }

    public class WF_LetterAuthority
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int LetterAuthorityCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
    }

    public class WF_TaskForceDirection
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int TaskForceDirectionCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
    }

    /// <summary>
    /// A project under a contract (ContractCode).
    /// </summary>
    public class ProjectContract
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int ProjectContractCode { get; set; }
        /// <summary>
        /// ContractCode has no navigation, so the contract itself is not part of this model.
        /// </summary>
        public int ContractCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
    }

    public class WF_Track
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int TrackId { get; set; }
        public string TrackName { get; set; }
        public string TrackNameEn { get; set; }
        /// <summary>
        /// This is the required foreign key of the WF_RequestType navigation.
        /// GeneralRequestTypeCode, VacationCode and TimePermissionCode below are plain nullable
        /// codes with no navigation.
        /// </summary>
        public int RequestTypeId { get; set; }
        public int? GeneralRequestTypeCode { get; set; }
        public int? VacationCode { get; set; }
        public int? TimePermissionCode { get; set; }
        public bool IsOrdered { get; set; }
        public bool IsDefault { get; set; }
        public bool IsBridge { get; set; }
        public bool IsClosed { get; set; }
        public bool IsMaxDays { get; set; }
        public int? MaxDaysCount { get; set; }
        public bool IgnoreDuplicateUser { get; set; }
        public bool AllowSkipMainTrack { get; set; }
        public bool IsOverloadBudget { get; set; }
        public bool RelatedBonusAppraisal { get; set; }
        public bool RelatedPromotionIncrease { get; set; }

        [ForeignKey("RequestTypeId")]
        public virtual WF_RequestType WF_RequestType { get; set; }
        /// <summary>
        /// Each set starts empty. Every child class declares TrackId, matching this key, and EF
        /// uses it as that child's foreign key.
        /// </summary>
        public virtual ICollection<WF_TrackDetail> WF_TrackDetail { get; set; } = new HashSet<WF_TrackDetail>();
        public virtual ICollection<WF_TrackLevels> WF_TrackLevels { get; set; } = new HashSet<WF_TrackLevels>();
        public virtual ICollection<WF_TrackGeneralTypes> WF_TrackGeneralTypes { get; set; } = new HashSet<WF_TrackGeneralTypes>();
        public virtual ICollection<WF_TrackNationalities> WF_TrackNationalities { get; set; } = new HashSet<WF_TrackNationalities>();
        public virtual ICollection<WF_TrackMaxDays> WF_TrackMaxDays { get; set; } = new HashSet<WF_TrackMaxDays>();
        public virtual ICollection<WF_EmployeeTrack> WF_EmployeeTrack { get; set; } = new HashSet<WF_EmployeeTrack>();
        public virtual ICollection<WF_UserTrackNotification> WF_UserTrackNotification { get; set; } = new HashSet<WF_UserTrackNotification>();
    }

    public class WF_TrackDetail
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int TrackDetailId { get; set; }
        public int TrackId { get; set; }
        public int StepNumber { get; set; }
        /// <summary>
        /// This is the required foreign key of UserType, the DAL.Common class.
        /// </summary>
        public int UserTypeId { get; set; }
        /// <summary>
        /// UserId is nullable, so the SecurityUser relationship is optional and a step can name
        /// only a user type.
        /// </summary>
        public int? UserId { get; set; }
        public bool Skippable { get; set; }
        public bool IsRecommandOnly { get; set; }

        [ForeignKey("UserTypeId")]
        public virtual Common.UserType UserType { get; set; }
        [ForeignKey("UserId")]
        public virtual Personal.SecurityUser SecurityUser { get; set; }
    }

    public class WF_TrackLevels
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int TrackLevelId { get; set; }
        public int TrackId { get; set; }
        /// <summary>
        /// This is a byte code with no navigation to Level.
        /// </summary>
        public byte LevelCode { get; set; }
    }

    public class WF_TrackGeneralTypes
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int TrackGeneralTypeId { get; set; }
        public int TrackId { get; set; }
        public byte GeneralTypeCode { get; set; }
    }

    public class WF_TrackNationalities
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int TrackNationalityId { get; set; }
        public int TrackId { get; set; }
        public int NationalityCode { get; set; }
    }

    public class WF_TrackMaxDays
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int TrackMaxDaysId { get; set; }
        public int TrackId { get; set; }
        /// <summary>
        /// Either bound may be null, and the class holds no rule that MinDaysCount stays below
        /// MaxDaysCount.
        /// </summary>
        public int? MinDaysCount { get; set; }
        public int? MaxDaysCount { get; set; }

        /// <summary>
        /// Details find their parent through TrackMaxDaysId, named like this key.
        /// </summary>
        public virtual ICollection<WF_TrackMaxDaysDetail> WF_TrackMaxDaysDetail { get; set; } = new HashSet<WF_TrackMaxDaysDetail>();
    }

    public class WF_TrackMaxDaysDetail
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int TrackMaxDaysDetailId { get; set; }
        public int TrackMaxDaysId { get; set; }
        /// <summary>
        /// It has the same step fields as WF_TrackDetail, but no navigations to UserType or
        /// SecurityUser.
        /// </summary>
        public int StepNumber { get; set; }
        public int UserTypeId { get; set; }
        public int? UserId { get; set; }
        public bool Skippable { get; set; }
    }

    /// <summary>
    /// The track an employee's requests follow (no key of its own in the table).
    /// </summary>
    public class WF_EmployeeTrack
    {
        /// <summary>
        /// The key is EmployeeCode and TrackId together, in that order for Find. A pair can be
        /// stored only once, while one employee may appear with several tracks.
        /// </summary>
        [Key, Column(Order = 0), DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int EmployeeCode { get; set; }
        [Key, Column(Order = 1), DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int TrackId { get; set; }
    }

    public class WF_UserTrackNotification
    {
        /// <summary>
        /// TrackId links the row to WF_Track's WF_UserTrackNotification set, while RequestTypeId
        /// and UserId have no navigation.
        /// </summary>
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int UserTrackNotificationId { get; set; }
        public int TrackId { get; set; }
        public int RequestTypeId { get; set; }
        public int UserId { get; set; }
        public bool RecieveEmailNotifications { get; set; }
        public bool RecieveMobileNotifications { get; set; }
    }
}
