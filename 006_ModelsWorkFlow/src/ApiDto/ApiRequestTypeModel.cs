/*
 * Describes one workflow request type as exchanged with the API: names in two languages validated
 * for presence and length, behaviour flags, sender settings, allowed submission bounds and monthly
 * close state. It holds data only and performs no checks beyond its attributes.
 * ApiMasterRequestsModel reads DisplayUserName to choose which pending signer name to show, and
 * reads no other field of this type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Models.Personal;
using Models.WorkFlow.Resources;

namespace Models.WorkFlow.ApiDto
{

    public class ApiRequestTypeModel
    {

        #region ==== Properties =====
        public int? RequestTypeId { get; set; }
        /// <summary>
        /// Both names are required and capped at 100 characters, with labels and messages from
        /// RequestTypeRes.
        /// </summary>
        [Display(ResourceType = typeof(RequestTypeRes), Name = "RequestTypeNameLabel")]
        [Required(ErrorMessageResourceType = typeof(RequestTypeRes), ErrorMessageResourceName = "RequestTypeNameRequired")]
        [MaxLength(100, ErrorMessageResourceType = typeof(RequestTypeRes), ErrorMessageResourceName = "RequestTypeNameExceededMaxLength")]
        public string RequestTypeName { get; set; }

        [Display(ResourceType = typeof(RequestTypeRes), Name = "RequestTypeNameEnLabel")]
        [Required(ErrorMessageResourceType = typeof(RequestTypeRes), ErrorMessageResourceName = "RequestTypeNameEnRequired")]
        [MaxLength(100, ErrorMessageResourceType = typeof(RequestTypeRes), ErrorMessageResourceName = "RequestTypeNameEnExceededMaxLength")]
        public string RequestTypeNameEn { get; set; }
        public bool IsEditable { get; set; }
        public bool IsUsed { get; set; }
        public bool IsApi { get; set; }
        public bool CanDelegation { get; set; }
        public bool FromEmployees { get; set; }
        public bool FromUsers { get; set; }
        public bool WorkedByDefaultContract { get; set; }
        /// <summary>
        /// The sender account, host, port and, further down, the SSL flag are kept as plain values;
        /// this type sends nothing itself.
        /// </summary>
        public string SenderUserName { get; set; }
        public string SenderFrom { get; set; }
        public string SenderPassword { get; set; }
        public string SenderHostName { get; set; }
        public string SenderName { get; set; }
        public string EmployeeFilter { get; set; }
        public int SenderPort { get; set; }

        /// <summary>
        /// Nullable, so a request type may leave either submission bound unset.
        /// </summary>
        [Display(ResourceType = typeof(RequestTypeRes), Name = "SubmitBeforRequestDateLabel")]
        public int? SubmitBeforRequestDate { get; set; }

        [Display(ResourceType = typeof(RequestTypeRes), Name = "SubmitAfterRequestDateLabel")]
        public int? SubmitAfterRequestDate { get; set; }
        /// <summary>
        /// 0 makes ApiMasterRequestsModel show the pending signer's linked employee name; any other
        /// value shows the signer's own user name.
        /// </summary>
        public byte DisplayUserName { get; set; }
        public bool HaveAttachment { get; set; }
        #endregion

        #region
        public virtual List<RequestTypeSubContractGroupModel> WFRequestTypeSubContractGroupNavigations { get; set; }
        #endregion

        #region
        public int? CategoryCode { get; set; }
        #endregion

        public int? RequestTypeGroupCode { get; set; }
        public bool SendEmailNotification { get; set; }
        public bool AsyncWhatsAppMessage { get; set; }
        public int RequsetPrint { get; set; }
        public bool SignatureRefusedComentMandatory { get; set; }
        public bool SignatureApprovedCommentMandatory { get; set; }
        public bool? IsMasterRequest { get; set; }
        public string NotifSignCountAction { get; set; }
        public string NotifSignCountController { get; set; }
        public string NotifSignCountArea { get; set; }
        public string TestSendEmailTo { get; set; }
        public bool IsEnableSSL { get; set; }
        public bool WorkedByAssignmentContract { get; set; }
        public bool IsMobile { get; set; }
        public bool SendNotifToEmployee { get; set; }
        public bool IsAffectOnHR { get; set; }
        /// <summary>
        /// Monthly close state: the close date, whether requests and signatures are closed, and who
        /// performed the close and when. Nothing in this type enforces the closure.
        /// </summary>
        public DateTime? MonthlyCloseDate { get; set; }
        public bool IsRequestClosed { get; set; }
        public bool IsSignatureClosed { get; set; }
        public int? MonthlyCloseActionBy { get; set; }
        public DateTime? MonthlyCloseActionDate { get; set; }
        public string Hint { get; set; }
        public string HintEn { get; set; }

    }
}
