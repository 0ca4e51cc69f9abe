/*
 * Data-only print models with no methods or computed properties, so every value, including each
 * text or Hijri form of a date, is set by whatever fills them. Two abstract bases stack the signer
 * slots: ReportSignaturesModel holds seven numbered approver slots, and DisclaimerReportModel adds
 * employee fields and eight disclaimer sign-off slots. The vacation and resignation printouts
 * therefore carry both sets, while the loan, new-hire, penalty, permission and promotion printouts
 * carry only the seven. The remaining classes stand alone: employee data for a report and small
 * signature records for the request types.
 */
using System;

namespace Models.WorkFlow
{
    /// <summary>
    /// Print model of a workflow request report with up to seven approver slots: the signature image,
    /// date, signer name and user-type names of the signers in approval order.
    /// </summary>
    public abstract class ReportSignaturesModel
    {
        /// <summary>
        /// The seven slots are separate numbered properties, not a collection, so a printout has
        /// room for at most seven signers and a slot left unfilled keeps null in every one of its
        /// fields.
        /// </summary>
        public byte[] Sig1 { get; set; }
        public byte[] Sig2 { get; set; }
        public byte[] Sig3 { get; set; }
        public byte[] Sig4 { get; set; }
        public byte[] Sig5 { get; set; }
        public byte[] Sig6 { get; set; }
        public byte[] Sig7 { get; set; }
        /// <summary>
        /// Nullable, so a slot with no signature has no date at all rather than DateTime.MinValue.
        /// </summary>
        public DateTime? SigDate1 { get; set; }
        public DateTime? SigDate2 { get; set; }
        public DateTime? SigDate3 { get; set; }
        public DateTime? SigDate4 { get; set; }
        public DateTime? SigDate5 { get; set; }
        public DateTime? SigDate6 { get; set; }
        public DateTime? SigDate7 { get; set; }
        /// <summary>
        /// The type does not tie a slot's properties together; code filling slot N must write the
        /// image, date, name and both user-type names under the same number, or the printout pairs
        /// one signer's picture with another's name.
        /// </summary>
        public string UserNameSig1 { get; set; }
        public string UserNameSig2 { get; set; }
        public string UserNameSig3 { get; set; }
        public string UserNameSig4 { get; set; }
        public string UserNameSig5 { get; set; }
        public string UserNameSig6 { get; set; }
        public string UserNameSig7 { get; set; }
        public string UserTypeNameSig1 { get; set; }
        public string UserTypeNameSig2 { get; set; }
        public string UserTypeNameSig3 { get; set; }
        public string UserTypeNameSig4 { get; set; }
        public string UserTypeNameSig5 { get; set; }
        public string UserTypeNameSig6 { get; set; }
        public string UserTypeNameSig7 { get; set; }
        public string UserTypeNameArSig1 { get; set; }
        public string UserTypeNameArSig2 { get; set; }
        public string UserTypeNameArSig3 { get; set; }
        public string UserTypeNameArSig4 { get; set; }
        public string UserTypeNameArSig5 { get; set; }
        public string UserTypeNameArSig6 { get; set; }
        public string UserTypeNameArSig7 { get; set; }
    }

    /// <summary>
    /// Vacation and resignation printouts: the employee's data, the managers who sign the disclaimer
    /// and the eight disclaimer sign-off slots (approval, date and note).
    /// </summary>
    public abstract class DisclaimerReportModel : ReportSignaturesModel
    {
        /// <summary>
        /// Each manager is a single name string with no image or date, independent of both sets of
        /// numbered slots.
        /// </summary>
        public string TechnicalAffairsManager { get; set; }
        public string FinancialManager { get; set; }
        public string LocationManager30 { get; set; }
        public string SectionManagerAc { get; set; }
        public string LocationManager50 { get; set; }
        public string AdministrativeAffairsManager { get; set; }
        public string SectionServicesManger { get; set; }
        public string DepartmentManager { get; set; }
        public string ResignationReason { get; set; }
        /// <summary>
        /// These slots hold strings where the base holds images, and there are eight against the
        /// base's seven; nothing links DeptManagerSigN to SigN, and DeptManagerSig8 has no base
        /// counterpart.
        /// </summary>
        public string DeptManagerSig1 { get; set; }
        public string DeptManagerSig2 { get; set; }
        public string DeptManagerSig3 { get; set; }
        public string DeptManagerSig4 { get; set; }
        public string DeptManagerSig5 { get; set; }
        public string DeptManagerSig6 { get; set; }
        public string DeptManagerSig7 { get; set; }
        public string DeptManagerSig8 { get; set; }
        /// <summary>
        /// Nullable, so an unsigned disclaimer slot carries no date.
        /// </summary>
        public DateTime? DeptManagerSigDate1 { get; set; }
        public DateTime? DeptManagerSigDate2 { get; set; }
        public DateTime? DeptManagerSigDate3 { get; set; }
        public DateTime? DeptManagerSigDate4 { get; set; }
        public DateTime? DeptManagerSigDate5 { get; set; }
        public DateTime? DeptManagerSigDate6 { get; set; }
        public DateTime? DeptManagerSigDate7 { get; set; }
        public DateTime? DeptManagerSigDate8 { get; set; }
        public string DeptManagerSigNote1 { get; set; }
        public string DeptManagerSigNote2 { get; set; }
        public string DeptManagerSigNote3 { get; set; }
        public string DeptManagerSigNote4 { get; set; }
        public string DeptManagerSigNote5 { get; set; }
        public string DeptManagerSigNote6 { get; set; }
        public string DeptManagerSigNote7 { get; set; }
        public string DeptManagerSigNote8 { get; set; }
        public string EmployeeName { get; set; }
        public string EmployeeNameAR { get; set; }
        public string IdNumber { get; set; }
        public string Comment { get; set; }
        public string Position { get; set; }
        public string SectionCode { get; set; }
        public string SectionName { get; set; }
        public string DepartmentName { get; set; }
        /// <summary>
        /// LocationCode is a non-nullable byte, limited to 0 through 255 and reading 0 when never
        /// set, while GeneralTypeCode, CityCode and TrackCode stay null until filled.
        /// </summary>
        public byte LocationCode { get; set; }
        public byte? GeneralTypeCode { get; set; }
        public int? CityCode { get; set; }
        public int? TrackCode { get; set; }
        /// <summary>
        /// HiringDateStr and HiringDateStrAR are not computed from HiringDate; if the date changes,
        /// both strings must be reset as well or the printout shows stale text.
        /// </summary>
        public DateTime? HiringDate { get; set; }
        public string HiringDateStr { get; set; }
        public string HiringDateStrAR { get; set; }
        public string locationEn { get; set; }
        public string locationAr { get; set; }
        public string GeneralTypeEn { get; set; }
        public string GeneralTypeAr { get; set; }
        public string Citiy { get; set; }
        public string CitiyAR { get; set; }
        public string CompanyEn { get; set; }
        public string CompanyAr { get; set; }
    }

    /// <summary>
    /// Alongside the inherited EmployeeName, EmployeeNameAR and DepartmentName it declares
    /// EmployeeNameEN, Department and DepartmentAR, which are separate properties that must each be
    /// filled.
    /// </summary>
    public class VacationRequestReportModel : DisclaimerReportModel
    {
        public int EmployeeId { get; set; }
        public int? ReplacementEmployeeCode { get; set; }
        public byte VacationTypeId { get; set; }
        public byte MainType { get; set; }
        /// <summary>
        /// DaysCount, UnitNumber, BalanceBefore and BalanceAfter are independent doubles; nothing
        /// here derives one from another, so the filler must keep them consistent.
        /// </summary>
        public double DaysCount { get; set; }
        public double UnitNumber { get; set; }
        public double BalanceBefore { get; set; }
        public double BalanceAfter { get; set; }
        /// <summary>
        /// isVacationCollectCodeValid reads false when unset, while Canceled and IsHaveDisclaimer
        /// are nullable and can hold null, distinct from false.
        /// </summary>
        public bool isVacationCollectCodeValid { get; set; }
        public bool? Canceled { get; set; }
        public bool? IsHaveDisclaimer { get; set; }
        /// <summary>
        /// These three dates are non-nullable and read DateTime.MinValue if never assigned; only
        /// ContractExpireDate can be null.
        /// </summary>
        public DateTime AddDate { get; set; }
        public DateTime VacationFromDate { get; set; }
        public DateTime VacationToDate { get; set; }
        public DateTime? ContractExpireDate { get; set; }
        public string EmployeeNameEN { get; set; }
        public string AddedByUserName { get; set; }
        public string AddDateHijri { get; set; }
        public string FromDateHijri { get; set; }
        public string ToDateHijri { get; set; }
        public string Department { get; set; }
        public string DepartmentAR { get; set; }
        public string SectionEN { get; set; }
        public string SectionAR { get; set; }
        public string PositionAR { get; set; }
        public string VacationTypeName { get; set; }
        public string VacationTypeNameEN { get; set; }
        public string VacationTypeCode { get; set; }
        public string Mobile { get; set; }
        public string Address { get; set; }
        public string SpecialID { get; set; }
        public string MissionPlace { get; set; }
        public string ReplacementEmployeeAR { get; set; }
        public string ReplacementEmployeeEN { get; set; }
        /// <summary>
        /// PostingDate is a string here but a DateTime in ResignationRequestReportModel, so code
        /// handling both printouts cannot treat the property alike.
        /// </summary>
        public string PostingDate { get; set; }
        public string ReturnDate { get; set; }
        public string ReturnDateAR { get; set; }
        /// <summary>
        /// FromDate, ToDate and their AR forms are text, not computed from VacationFromDate and
        /// VacationToDate, so they are filled separately.
        /// </summary>
        public string FromDate { get; set; }
        public string FromDateAR { get; set; }
        public string ToDate { get; set; }
        public string ToDateAR { get; set; }
        public string AddDateEn { get; set; }
        public string AddDateAR { get; set; }
        public string ContractExpireDateEn { get; set; }
        public string ContractExpireDateAR { get; set; }
    }

    /// <summary>
    /// A resignation printout; the signature queries fill the Signature*, TrackType* and Approved
    /// fields of one row per signer.
    /// </summary>
    public class ResignationRequestReportModel : DisclaimerReportModel
    {
        /// <summary>
        /// Approved is a non-nullable byte reading 0 until set; ResignationSigModel and
        /// DisclaimerRequestSignatureModel use the same byte type for Approved, so the value copies
        /// across without conversion.
        /// </summary>
        public int ResignationRequestCode { get; set; }
        public int EmployeeCode { get; set; }
        public byte Approved { get; set; }
        public bool? Closed { get; set; }
        public double? AmountRemaining { get; set; }
        public DateTime PostingDate { get; set; }
        public DateTime? LastWorkingDay { get; set; }
        public DateTime? SignatureDate { get; set; }
        public string PositionCode { get; set; }
        public string DepartmentCode { get; set; }
        public string IDpolice_station { get; set; }
        public string TrackName { get; set; }
        public string SectionManager { get; set; }
        public string SignatureComment { get; set; }
        public string SignatureName { get; set; }
        public string SignatureNameAr { get; set; }
        /// <summary>
        /// SignaturePhoto is a string and ImageSignature a byte array; the two are separate and
        /// neither is filled from the other.
        /// </summary>
        public string SignaturePhoto { get; set; }
        public string TrackTypeNameAr { get; set; }
        public string TrackTypeNameEn { get; set; }
        public byte[] ImageSignature { get; set; }
    }

    /// <summary>
    /// Derives only from ReportSignaturesModel, so a loan printout has the seven approver slots but
    /// no disclaimer slots; its employee name sits in EmployeeName, EmployeeNameAr and Arabic_Name,
    /// each set on its own.
    /// </summary>
    public class LoanRequestReportModel : ReportSignaturesModel
    {
        public int EmployeeId { get; set; }
        /// <summary>
        /// NumberOfInstallments and LoanAmount are non-nullable and unchecked here, so zero or
        /// negative values pass through to the printout.
        /// </summary>
        public int NumberOfInstallments { get; set; }
        public int? TrackCode { get; set; }
        public int? GuarantorCode { get; set; }
        public int? LoanTypeCode { get; set; }
        public byte LocationCode { get; set; }
        public bool? Closed { get; set; }
        public double LoanAmount { get; set; }
        public double? TotalSalary { get; set; }
        public double? BasicSalary { get; set; }
        /// <summary>
        /// RequestDate is non-nullable and reads DateTime.MinValue if unset, while RecordAddDate,
        /// SignatureDate and HiringDate can be null.
        /// </summary>
        public DateTime RequestDate { get; set; }
        public DateTime? RecordAddDate { get; set; }
        public DateTime? SignatureDate { get; set; }
        public DateTime? HiringDate { get; set; }
        public string EmployeeName { get; set; }
        public string EmployeeNameAr { get; set; }
        public string Arabic_Name { get; set; }
        public string RequestDateHijri { get; set; }
        public string RequestReason { get; set; }
        public string AddByName { get; set; }
        public string HRApprovalComment { get; set; }
        public string DepartmentApprovalName { get; set; }
        public string HRApprovalName { get; set; }
        public string UserTypeName { get; set; }
        public string UserName { get; set; }
        public string ApprovalName { get; set; }
        /// <summary>
        /// SignatureDateHijri and SignatureTime are text kept apart from SignatureDate, and
        /// StrHiringDate and StrRequestDate below likewise do not follow their DateTime fields.
        /// </summary>
        public string SignatureDateHijri { get; set; }
        public string SignatureTime { get; set; }
        public string SignatureComment { get; set; }
        public string Email { get; set; }
        public string Department { get; set; }
        public string PositionCode { get; set; }
        public string DepartmentCode { get; set; }
        public string LocationName { get; set; }
        public string AmountTafkeet { get; set; }
        public string PositionName { get; set; }
        public string PositionNameEn { get; set; }
        public string DepartmentName { get; set; }
        public string StrHiringDate { get; set; }
        public string StrRequestDate { get; set; }
        public string GuaranteeName { get; set; }
    }

    /// <summary>
    /// Apart from NewHireRequestCode and CreationDate, every value-type property here is nullable,
    /// so unset ones read null rather than 0 or DateTime.MinValue.
    /// </summary>
    public class ReportNewHireRequestModel : ReportSignaturesModel
    {
        public int NewHireRequestCode { get; set; }
        public int? EmployeeCode { get; set; }
        public int? TrackCode { get; set; }
        public int? Budjet { get; set; }
        public int? Actual { get; set; }
        public byte? LocationCode { get; set; }
        public bool? Closed { get; set; }
        /// <summary>
        /// Three separate nullable doubles; nothing checks that TotalSalary lies between
        /// MinimumSalary and MaximumSalary or that the minimum is below the maximum.
        /// </summary>
        public double? TotalSalary { get; set; }
        public double? MinimumSalary { get; set; }
        public double? MaximumSalary { get; set; }
        public DateTime CreationDate { get; set; }
        public DateTime? ContractDate { get; set; }
        public DateTime? HiringDate { get; set; }
        public string EmployeeName { get; set; }
        public string Department { get; set; }
        public string Division { get; set; }
        public string Section { get; set; }
        public string PositionName { get; set; }
        /// <summary>
        /// EmployeeImage is a string, unlike the byte-array signature images inherited from the
        /// base.
        /// </summary>
        public string EmployeeImage { get; set; }
        public string CompanyName { get; set; }
    }

    /// <summary>
    /// PenaltyCode, PenaltyRepeat, EmployeeCode, PenaltyDate and CreationDate are non-nullable and
    /// read 0 or DateTime.MinValue when unset.
    /// </summary>
    public class PenaltyRequestReportModel : ReportSignaturesModel
    {
        public int EmployeeCode { get; set; }
        public int PenaltyCode { get; set; }
        public int PenaltyRepeat { get; set; }
        public int? TrackCode { get; set; }
        public byte LocationCode { get; set; }
        public bool? Closed { get; set; }
        public bool? MovePenaltyToNextMonth { get; set; }
        /// <summary>
        /// These amounts are decimal where the other printouts use double, so moving a value
        /// between them needs an explicit cast; nothing here ties the next-month pair to
        /// MovePenaltyToNextMonth.
        /// </summary>
        public decimal? DiscountByDay { get; set; }
        public decimal? DiscountByValue { get; set; }
        public decimal? DiscountByDayNextMonth { get; set; }
        public decimal? DiscountByValueNextMonth { get; set; }
        public DateTime PenaltyDate { get; set; }
        public DateTime CreationDate { get; set; }
        public DateTime? HRApprovalDate { get; set; }
        public string EmployeeName { get; set; }
        public string EmployeeDepartment { get; set; }
        public string PenaltyDateHijri { get; set; }
        public string PenaltyName { get; set; }
        public string Comment { get; set; }
        public string CreatorName { get; set; }
        public string CreationDateHijri { get; set; }
        public string DepartmentApprovalName { get; set; }
        public string HRApprovalName { get; set; }
        public string HRApprovalUserName { get; set; }
        public string HRApprovalDateHijri { get; set; }
        public string HRApprovalComment { get; set; }
        public string Position { get; set; }
        public string PositionAR { get; set; }
        public string locationEn { get; set; }
        public string locationAr { get; set; }
        public string Citiy { get; set; }
        public string CitiyAR { get; set; }
        /// <summary>
        /// With the inherited UserNameSig each slot has three name strings, all filled separately;
        /// keeping slot N of the three sets on one signer is up to the code that fills them.
        /// </summary>
        public string UserNameArSig1 { get; set; }
        public string UserNameArSig2 { get; set; }
        public string UserNameArSig3 { get; set; }
        public string UserNameArSig4 { get; set; }
        public string UserNameArSig5 { get; set; }
        public string UserNameArSig6 { get; set; }
        public string UserNameArSig7 { get; set; }
        public string UserNameEnSig1 { get; set; }
        public string UserNameEnSig2 { get; set; }
        public string UserNameEnSig3 { get; set; }
        public string UserNameEnSig4 { get; set; }
        public string UserNameEnSig5 { get; set; }
        public string UserNameEnSig6 { get; set; }
        public string UserNameEnSig7 { get; set; }
    }

    /// <summary>
    /// TotalMinutes is a nullable int kept apart from the string fields TimeFrom and TimeTo, so
    /// nothing derives the minutes from the two times.
    /// </summary>
    public class PermissionRequestReportMode : ReportSignaturesModel
    {
        public int EmployeeId { get; set; }
        public int PermissionRequestId { get; set; }
        public int? TrackCode { get; set; }
        public int? TotalMinutes { get; set; }
        public byte LocationCode { get; set; }
        public bool? Closed { get; set; }
        public double? MissionPlaceLevel_Amount { get; set; }
        public DateTime PermissionsDate { get; set; }
        public DateTime? AddDate { get; set; }
        public string EmployeeName { get; set; }
        public string PermissionType { get; set; }
        public string PermissionStatus { get; set; }
        public string MissionPlace { get; set; }
        public string MissionPlaceAr { get; set; }
        public string DepartmentCode { get; set; }
        public string PositionCode { get; set; }
        public string PermissionsDateHijri { get; set; }
        public string TimeFrom { get; set; }
        public string TimeTo { get; set; }
        public string Reason { get; set; }
        public string PositionName { get; set; }
        public string DepartmentAR { get; set; }
        public string RequestDate { get; set; }
        public string RequestDay { get; set; }
        /// <summary>
        /// Only four Arabic name slots exist against the seven inherited ones, so signers 5 to 7
        /// have only UserNameSig5 to UserNameSig7.
        /// </summary>
        public string UserNameSigAr1 { get; set; }
        public string UserNameSigAr2 { get; set; }
        public string UserNameSigAr3 { get; set; }
        public string UserNameSigAr4 { get; set; }
    }

    /// <summary>
    /// A promotion printout; the salary-detail query gives one row per band with its old and new
    /// amount.
    /// </summary>
    public class ReportPromotionRequestModel : ReportSignaturesModel
    {
        /// <summary>
        /// OldAmount, NewAmount and IncPercent are non-nullable doubles set independently;
        /// IncPercent is not computed from the two amounts, so changing either amount leaves it as
        /// it was.
        /// </summary>
        public int PromotionRequestCode { get; set; }
        public int EmployeeCode { get; set; }
        public int? TrackCode { get; set; }
        public int? BandCode { get; set; }
        public byte LocationCode { get; set; }
        public bool? Closed { get; set; }
        public double OldAmount { get; set; }
        public double NewAmount { get; set; }
        public double IncPercent { get; set; }
        public double? MinimumSalary { get; set; }
        public double? MaximumSalary { get; set; }
        public DateTime CreationDate { get; set; }
        public DateTime? EffectDate { get; set; }
        public DateTime? HiringDate { get; set; }
        public string EmployeeName { get; set; }
        public string CompanyName { get; set; }
        public string PromotionName { get; set; }
        public string PromotionReason { get; set; }
        public string Comment { get; set; }
        public string BandName { get; set; }
        public string DepartmentName { get; set; }
        public string SectionName { get; set; }
        /// <summary>
        /// Old and new values come in pairs, each half set on its own: NewPosition and OldPosition,
        /// NewLevel and OldLevel, LevelName and OldLevelName, DepartmentCode and OldDepartmentCode,
        /// SectionCode and OldSectionCode, and PositionCode and CurrentPositionCode.
        /// </summary>
        public string NewPosition { get; set; }
        public string OldPosition { get; set; }
        public string NewLevel { get; set; }
        public string OldLevel { get; set; }
        public string LevelName { get; set; }
        public string OldLevelName { get; set; }
        public string DepartmentCode { get; set; }
        public string OldDepartmentCode { get; set; }
        public string SectionCode { get; set; }
        public string OldSectionCode { get; set; }
        public string PositionCode { get; set; }
        public string CurrentPositionCode { get; set; }
    }

    /// <summary>
    /// Employee data printed on request reports.
    /// </summary>
    public class RequestEmployeeDataReportModel
    {
        /// <summary>
        /// Derives from no report model, but LocationCode, TotalSalary, BasicSalary, HiringDate,
        /// Arabic_Name, LocationName, PositionCode, PositionNameEn, DepartmentCode and
        /// DepartmentName share name and type with LoanRequestReportModel, so a name-based copy
        /// fills those; Name has no counterpart there.
        /// </summary>
        public byte LocationCode { get; set; }
        public double? TotalSalary { get; set; }
        public double? BasicSalary { get; set; }
        public DateTime? HiringDate { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public string LocationName { get; set; }
        public string LocationNameAr { get; set; }
        public string PositionCode { get; set; }
        public string PositionNameAr { get; set; }
        public string PositionNameEn { get; set; }
        public string DepartmentCode { get; set; }
        public string DepartmentName { get; set; }
        public string CityName { get; set; }
        public string CityNameAr { get; set; }
    }

    /// <summary>
    /// The signature records share no base: the user id is UserId in the vacation, loan and
    /// permission records and UserCode in the others, so code reading several types cannot rely on
    /// one property name.
    /// </summary>
    public class VacationRequestSignatureModel
    {
        public int UserId { get; set; }
        /// <summary>
        /// UserTypeCode is nullable in every signature record while the user id is not, so a signer
        /// can be recorded with no user type.
        /// </summary>
        public int? UserTypeCode { get; set; }
        public DateTime? SignatureDate { get; set; }
    }

    public class LoanRequestSignatureApiModel
    {
        /// <summary>
        /// Adds its own signature id; the new-hire and penalty records do the same under their own
        /// names, while the vacation, permission, promotion and resignation records have none.
        /// </summary>
        public int LoanRequestSignatureId { get; set; }
        public int UserId { get; set; }
        public int? UserTypeCode { get; set; }
        public DateTime? SignatureDate { get; set; }
    }

    public class NewHireRequestSignatureModel
    {
        public int NewHireRequestSignatureCode { get; set; }
        public int UserCode { get; set; }
        public int? UserTypeCode { get; set; }
        public DateTime? SignatureDate { get; set; }
        public string SignatureTime { get; set; }
    }

    public class PenaltyRequestSignatureModel
    {
        public int PenaltyRequestSignatureCode { get; set; }
        public int UserCode { get; set; }
        public int? UserTypeCode { get; set; }
        public DateTime? SignatureDate { get; set; }
    }

    public class PermissionRequestSignatureModel
    {
        public int UserId { get; set; }
        public int? UserTypeCode { get; set; }
        public DateTime? SignatureDate { get; set; }
    }

    public class PromotionRequestSignatureModel
    {
        public int UserCode { get; set; }
        public int? UserTypeCode { get; set; }
        public DateTime? SignatureDate { get; set; }
    }

    public class ResignationSigModel
    {
        public int UserCode { get; set; }
        public int? UserTypeCode { get; set; }
        /// <summary>
        /// A byte, not a bool, reading 0 when unset.
        /// </summary>
        public byte Approved { get; set; }
        public DateTime? SignatureDate { get; set; }
    }

    /// <summary>
    /// A disclaimer sign-off: UserName is "login - name" and ApprovalName the status name.
    /// </summary>
    public class DisclaimerRequestSignatureModel
    {
        /// <summary>
        /// The AutoMapper configuration maps this type one way, to WF_DisclaimerRequestSignature,
        /// with no map back from the entity.
        /// </summary>
        public int UserCode { get; set; }
        public int? UserTypeCode { get; set; }
        public int RequestCode { get; set; }
        public int RequestTypeId { get; set; }
        public int StepNumber { get; set; }
        /// <summary>
        /// Turn and Approved are non-nullable bytes and read 0 until set.
        /// </summary>
        public byte Turn { get; set; }
        public byte Approved { get; set; }
        public DateTime? SignatureDate { get; set; }
        public string UserName { get; set; }
        public string ApprovalName { get; set; }
        /// <summary>
        /// SignatureDateHijri and SignatureTime are strings kept apart from SignatureDate; nothing
        /// here keeps them in step.
        /// </summary>
        public string SignatureDateHijri { get; set; }
        public string SignatureTime { get; set; }
        public string SignatureComment { get; set; }
        public string SignatureCommentInverse { get; set; }
    }
}
