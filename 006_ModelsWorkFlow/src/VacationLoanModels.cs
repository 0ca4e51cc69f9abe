/*
 * Data models for vacation and loan requests in the approval workflow. They cover the request
 * rows, the per-step signatures that record each signer's decision, history search filters and
 * rows, and loan requests with installments and attached files. A vacation request and its
 * signatures both carry VacationRequestId and UnitNumber. A signature can therefore be matched
 * either to one request row or to the combined unit. RequestSignature holds only the decision
 * fields meant to be applied to many signatures.
 */
using System;
using System.Collections.Generic;

namespace Models.WorkFlow
{
    /// <summary>
    /// A combined vacation request; its rows share UnitNumber. The disclaimer fields describe the
    /// clearance track that follows an approved vacation.
    /// </summary>
    public class CombinedVacationsRequestModel
    {
        /// <summary>
        /// Nullable, so a request can exist before it has an id. UnitNumber is not nullable and
        /// defaults to 0.
        /// </summary>
        public long? VacationRequestId { get; set; }
        public long UnitNumber { get; set; }
        public int EmployeeId { get; set; }
        public int? ReplacementEmployeeCode { get; set; }
        public int TrackCode { get; set; }
        public bool IsBridge { get; set; }
        public int DaysCount { get; set; }
        public DateTime AddDate { get; set; }
        /// <summary>
        /// A byte status code. LoanRequestModel keeps its DepartmentApproval as int? instead.
        /// </summary>
        public byte DepartmentApproval { get; set; }
        public bool IsHaveDisclaimer { get; set; }
        public int? DisclaimerTrackCode { get; set; }
    }

    /// <summary>
    /// A signature of a vacation request. Turn 0 is waiting for the signer, 1 done (read only),
    /// 2 not yet reached; Approved holds the signer's decision.
    /// </summary>
    public class CombinedVacationsRequestSignatureModel
    {
        public long VacationRequestSignatureId { get; set; }
        public long VacationRequestId { get; set; }
        public long UnitNumber { get; set; }
        public int UserId { get; set; }
        public int UserTypeCode { get; set; }
        /// <summary>
        /// Orders the signatures of one request, the same way StepNumber orders the steps of
        /// TrackDetailModel.
        /// </summary>
        public int StepNumber { get; set; }
        public byte Turn { get; set; }
        public byte Approved { get; set; }
        public bool AddTrackDisclaimer { get; set; }
        public DateTime? SignatureDate { get; set; }
        public string SignatureDateHijri { get; set; }
        public string SignatureTime { get; set; }
        public string SignatureComment { get; set; }
        public string SignatureCommentInverse { get; set; }
        public string UserName { get; set; }
        public string ApprovalName { get; set; }
        public string EmployeeName { get; set; }
    }

    /// <summary>
    /// The decision applied to a list of signatures at once.
    /// </summary>
    public class RequestSignature
    {
        /// <summary>
        /// Has no id, user or step fields. It holds only the decision, its date and time, and the
        /// comment.
        /// </summary>
        public byte Turn { get; set; }
        public byte Approved { get; set; }
        public DateTime? SignatureDate { get; set; }
        public string SignatureDateHijri { get; set; }
        public string SignatureTime { get; set; }
        public string SignatureComment { get; set; }
    }

    public class HistorySearch
    {
        public int SrchUserId { get; set; }
        public int HistoryEmployeeId { get; set; }
        public DateTime? SrchHistoryFromDate { get; set; }
        public DateTime? SrchHistoryToDate { get; set; }
        /// <summary>
        /// Nullable, so an unset filter is distinct from every status value. It has the same byte
        /// type as DepartmentApproval on the history rows.
        /// </summary>
        public byte? SrchHistoryResultStatus { get; set; }
    }

    public class EmployeeRequestHistoryModel
    {
        public int EmployeeCode { get; set; }
        public DateTime RequestDate { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public byte DepartmentApproval { get; set; }
        public string DepartmentApprovalName { get; set; }
    }

    /// <summary>
    /// A loan request (MainType 0 add, 1 cancel) with its installment split and attached files.
    /// </summary>
    public class LoanRequestModel
    {
        public long? LoanRequestId { get; set; }
        public int EmployeeId { get; set; }
        public DateTime RequestDate { get; set; }
        public int? TrackCode { get; set; }
        public int? LoanTypeCode { get; set; }
        public double LoanAmount { get; set; }
        public int? NumberOfInstallments { get; set; }
        public int? GuarantorCode { get; set; }
        public byte MainType { get; set; }
        /// <summary>
        /// A nullable long, the same type as LoanRequestId.
        /// </summary>
        public long? CancelRequestNumber { get; set; }
        public int? DepartmentApproval { get; set; }
        public bool? Closed { get; set; }
        public string TrackName { get; set; }
        public List<LoanRequestSplitDetailModel> LoanRequestSplitDetail { get; set; }
        public List<RequestsFileModel> RequestsFiles { get; set; }
    }

    public class LoanRequestSplitDetailModel
    {
        /// <summary>
        /// Both fields are nullable, so a split row may lack its date or its amount.
        /// </summary>
        public DateTime? InstallmentDate { get; set; }
        public double? Amount { get; set; }
    }

    public class RequestsFileModel
    {
        public int RequestFileCode { get; set; }
        /// <summary>
        /// Together with RequestTypeCode, this lets one file list serve requests of more than one
        /// type.
        /// </summary>
        public long RequestId { get; set; }
        public int RequestTypeCode { get; set; }
        public string FileName { get; set; }
    }
}
