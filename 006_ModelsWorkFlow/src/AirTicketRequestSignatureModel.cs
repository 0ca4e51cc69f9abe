/*
 * Holds one signature step on an air ticket request, mapped to the
 * dbo.WF_AirTicketRequestSignature table, plus a separate flat row type for listing and editing
 * requests. The signature class links back to its request through AirTicketRequestCode and
 * AirTicketRequestCodeNavigation. It also exposes that request's ticket and creation dates as
 * read-only pass-through properties. The grid class has no navigation properties and instead
 * carries names and dates as plain values. Its labels and validation messages come from the
 * AirTicketRequestRes resources.
 */
using Models.Base;
using Models.Common;
using Models.WorkFlow.ApiDto;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Models.WorkFlow {
    [Table("WF_AirTicketRequestSignature", Schema = "dbo")]
    [PrimaryKey("AirTicketRequestSignatureCode")]
    [MasterTable("WF_AirTicketRequest", "dbo")]
    [MasterTableForeignKey("AirTicketRequestCode")]
    public class AirTicketRequestSignatureModel : IAuditModel {

        public int AirTicketRequestSignatureCode { get; set; }
        public int AirTicketRequestCode { get; set; }

        public int UserCode { get; set; }

        public int StepNumber { get; set; }
        /// <summary>
        /// Approved is a byte rather than a bool, so it can hold more than two states, and callers
        /// compare against numeric values.
        /// </summary>
        public byte Approved { get; set; }

        /// <summary>
        /// The date is shown and edited as year-month-day only, and the time of signing is kept
        /// apart as text in SignatureTime.
        /// </summary>
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:yyyy-MM-dd}")]
        public DateTime? SignatureDate { get; set; }

        public string SignatureTime { get; set; }
        public string SignatureComment { get; set; }
        public int? Turn { get; set; }

        public string SignatureDateHijri { get; set; }

        public string UserName { get; set; }
        public string ApprovalName { get; set; }
        public int AirTicketConditionCode { get; set; }

        public SaveAirTicketModel ConsumedAirTicket { get; set; }

        public decimal? AmountBalance { get; set; }

        public decimal? AmountAgreement { get; set; }

        public byte? PaymentPeriod { get; set; }

        public short? PaymentYear { get; set; }
        public int? OldUserCode { get; set; }

        public int? ChangedBy { get; set; }
        public DateTime? ChangeDate { get; set; }
        public int? UserTypeCode { get; set; }
        public string SignatureCommentInverse { get; set; }
        public string EmployeeName { get; set; }
        /// <summary>
        /// These three getters read through AirTicketRequestCodeNavigation. When it is null, for
        /// example because it was not loaded, each one returns DateTime.Now instead. That fallback
        /// is the current clock time, so it changes from one read to the next.
        /// </summary>
        public DateTime TicketToDate => AirTicketRequestCodeNavigation?.TicketToDate != null ? AirTicketRequestCodeNavigation.TicketToDate : DateTime.Now;
        public DateTime TicketFromDate => AirTicketRequestCodeNavigation?.TicketFromDate != null ? AirTicketRequestCodeNavigation.TicketFromDate : DateTime.Now;
        public DateTime CreationDate => AirTicketRequestCodeNavigation?.CreationDate != null ? AirTicketRequestCodeNavigation.CreationDate : DateTime.Now;

        public virtual AirTicketRequestModel AirTicketRequestCodeNavigation { get; set; }

        public virtual SecurityUserModel UserCodeNavigation { get; set; }

        public virtual ApiRequestStatusModel WfRequestStatus { get; set; }
    }

    public class AirTicketRequestSignatureGridModel {
        public int? AirTicketRequestCode { get; set; }

        /// <summary>
        /// An int is never null, so the Range check is what rejects an unset value. The default 0
        /// fails with the EmployeeCodeRequired message, while any value of 1 or more passes.
        /// </summary>
        [Display(ResourceType = typeof(Resources.AirTicketRequestRes),
                Name = "EmployeeCodeLabel")]
        [Required(ErrorMessageResourceType = typeof(Resources.AirTicketRequestRes), ErrorMessageResourceName = "EmployeeCodeRequired")]
        [Range(1, int.MaxValue, ErrorMessageResourceType = typeof(Resources.AirTicketRequestRes),
               ErrorMessageResourceName = "EmployeeCodeRequired")]
        public int EmployeeCode { get; set; }

        /// <summary>
        /// Every date in this row uses the same year-month-day format in both display and edit
        /// mode.
        /// </summary>
        [Display(ResourceType = typeof(Resources.AirTicketRequestRes),
                Name = "AirTicketFromDateLabel")]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:yyyy-MM-dd}")]
        [Required(ErrorMessageResourceType = typeof(Resources.AirTicketRequestRes), ErrorMessageResourceName = "AirTicketFromDateRequired")]
        public DateTime TicketFromDate { get; set; }

        public int AirTicketRequestSignatureCode { get; set; }

        /// <summary>
        /// This follows the same pattern as EmployeeCode. A condition code of 0 fails the Range
        /// check and reports AirTicketConditionRequired.
        /// </summary>
        [Display(ResourceType = typeof(Resources.AirTicketRequestRes),
                Name = "AirTicketConditionLabel")]
        [Required(ErrorMessageResourceType = typeof(Resources.AirTicketRequestRes), ErrorMessageResourceName = "AirTicketConditionRequired")]
        [Range(1, int.MaxValue, ErrorMessageResourceType = typeof(Resources.AirTicketRequestRes),
               ErrorMessageResourceName = "AirTicketConditionRequired")]
        public int AirTicketConditionCode { get; set; }

        public int SignatureApprove { get; set; }

        [Display(ResourceType = typeof(Resources.AirTicketRequestRes),
                Name = "EmployeeNameLabel")]
        public string EmployeeName { get; set; }

        [Display(ResourceType = typeof(Resources.AirTicketRequestRes),
                Name = "AirTicketToDateLabel")]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:yyyy-MM-dd}")]
        [Required(ErrorMessageResourceType = typeof(Resources.AirTicketRequestRes), ErrorMessageResourceName = "AirTicketToDateRequired")]
        public DateTime TicketToDate { get; set; }

        [Display(ResourceType = typeof(Resources.AirTicketRequestRes),
                Name = "CreationDateLabel")]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:yyyy-MM-dd}")]
        public DateTime CreationDate { get; set; }

        public string AirTicketConditionName { get; set; }
        public string GoingAirlineName { get; set; }
        public string BackAirlineName { get; set; }
        public string DepartmentApprovalName { get; set; }
        public string SignatureComment { get; set; }
        public int AirTicketOfferCode { get; set; }
        public byte MainType { get; set; }

        [Display(ResourceType = typeof(Resources.AirTicketRequestRes), Name = "DepartmentApprovalLabel")]
        public byte DepartmentApproval { get; set; }
    }
}
