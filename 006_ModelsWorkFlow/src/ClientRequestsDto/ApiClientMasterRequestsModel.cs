/*
 * Client-side view of a workflow master request: the data sent and shown for one request, plus
 * values derived from its loaded signatures, status, request type and employee. CreateFactory
 * builds a new request, SetFactoryBeforeEdit stamps modification details and decides CantEdit
 * before an edit, and CreateFactoryForCancelRequest fills a request that cancels another. Most
 * derived properties look at WfMasterRequestsSignatures. A signature with Turn 0 and Approved 0 is
 * treated as the one waiting, and one with Approved 1 or 2 as already acted on. Navigations must
 * be loaded for the derived names to be non-empty; when one is null these give an empty string or
 * null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Models.Base;
using Models.Base.Resources;
using Models.WorkFlow.Resources;
using Models.WorkFlow.RecruitRequests.Resources;
using System.ComponentModel.DataAnnotations;

namespace Models.WorkFlow.ClientRequestsDto
{
    /// <summary>
    /// Name pairs follow one pattern: the plain property reads the English-side name, and the Ar
    /// variant reads Arabic_Name or the Arabic status name from the same navigation.
    /// </summary>
    public class ApiClientMasterRequestsModel
    {
        /// <summary>
        /// Factory used to insert a new MasterRequest
        /// </summary>
        public static ApiClientMasterRequestsModel CreateFactory(int currentUserCode, int? currentEmployeeCode, DateTime clientDateTime, string dateHijri)
        {
            // New requests start with MainType 0 and DepartmentApproval 0, and MainType 0 is
            // needed for SetFactoryBeforeEdit to leave the request editable. The same client time
            // and Hijri string fill both the creation and request dates, and a missing employee
            // code becomes 0.
            return new ApiClientMasterRequestsModel
            {
                MainType = 0,
                DepartmentApproval = 0,
                CreatedBy = currentUserCode,
                CreationDate = clientDateTime,
                CreationDateHijri = dateHijri,
                RequestDate = clientDateTime,
                RequestDateHijri = dateHijri,
                EmployeeCode = currentEmployeeCode ?? 0
            };
        }
        /// <summary>
        /// A Factory used before edit a MasterRequest to make columns have fixed value that don't change
        /// </summary>
        public void SetFactoryBeforeEdit(int currentUserCode, DateTime clientDateTime, string dateHijri, Base.Languages language)
        {
            // Replaces a null employee code with 0, as CreateFactory does, so edited and new
            // requests agree.
            EmployeeCode = EmployeeCode ?? 0;
            ModifiedBy = currentUserCode;
            ModificationDate = clientDateTime;
            ModificationDateHijri = dateHijri;
            // TrackCodeNavigation is read without a null check, so it has to be loaded before this
            // call. Arabic picks TrackName; any other language picks TrackNameEn.
            TrackName = language == Base.Languages.Arabic ? TrackCodeNavigation.TrackName : TrackCodeNavigation.TrackNameEn;

            // CantEdit is only set to true here, never cleared. The request is locked if any
            // signature has Approved 1 or 2, if MainType is nonzero, or if it was created by
            // someone other than the current user. For example, CreatedBy 7 with currentUserCode 9
            // locks it even with no signatures.
            if (HaveAnyApproval || MainType != 0 || CreatedBy != currentUserCode)
                CantEdit = true;

        }
        /// <summary>
        /// A Factory used to fill the columns of a request that cancels a MasterRequest
        /// </summary>
        public void CreateFactoryForCancelRequest(int id, int currentUserCode, DateTime clientDateTime, string dateHijri, string sectionCode)
        {
            // The given id becomes this request's MasterRequestCode. The creator and creation
            // dates are overwritten with the cancelling user and time, and other fields are left
            // as they are.
            MasterRequestCode = id;
            CreatedBy = currentUserCode;
            CreationDate = clientDateTime;
            CreationDateHijri = dateHijri;
            SectionCode = sectionCode;
        }

        public string SectionCode { get; set; }
        public int? MasterRequestCode { get; set; }
        public int? MasterRequestNo { get; set; }
        public int RequestTypeCode { get; set; }
        public int FromBranchCode { get; set; }
        [Required(ErrorMessageResourceType = typeof(CommonRes), ErrorMessageResourceName = "BranchLabel")]
        [Display(ResourceType = typeof(CommonRes), Name = "BranchLabel")]
        public int ToBranchCode { get; set; }
        public int FromTrackCode { get; set; }
        public int ToTrackCode { get; set; }
        public bool IsFromMobile { get; set; }
        public bool IsSynced { get; set; }

        [Required(ErrorMessageResourceType = typeof(WFCommonRes), ErrorMessageResourceName = "RequestDateLabel")]
        [Display(ResourceType = typeof(WFCommonRes), Name = "RequestDateLabel")]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:yyyy-MM-dd}")]
        public DateTime? RequestDate { get; set; }

        [Required(ErrorMessageResourceType = typeof(WFCommonRes), ErrorMessageResourceName = "HijriDate")]
        [HijriDate(ErrorMessageResourceType = typeof(Base.Resources.ValidationMessageRes),
          ErrorMessageResourceName = "MsgInvalidHijriDateFormat")]
        public string RequestDateHijri { get; set; }
        [Display(ResourceType = typeof(WFCommonRes), Name = "Type")]

        public byte MainType { get; set; }
        [Display(ResourceType = typeof(WFCommonRes), Name = "DepartmentApprovalLabel")]
        public byte DepartmentApproval { get; set; }

        [Display(ResourceType = typeof(WFCommonRes), Name = "CommentLabel")]
        public string Notes { get; set; }
        public bool? Canceled { get; set; }
        public int? CancelRequestNumber { get; set; }

        [Display(ResourceType = typeof(WFCommonRes), Name = "CreatedByLabel")]
        public int CreatedBy { get; set; }

        [Display(ResourceType = typeof(WFCommonRes), Name = "EmployeeCodeLabel")]
        public int? EmployeeCode { get; set; }

        [Display(ResourceType = typeof(WFCommonRes), Name = "CreationDateLabel")]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:yyyy-MM-dd}")]
        public DateTime CreationDate { get; set; }
        public bool TrackCanceledExist { get; set; }
        public string CreationDateHijri { get; set; }

        public int? ModifiedBy { get; set; }

        public DateTime? ModificationDate { get; set; }

        public string ModificationDateHijri { get; set; }
        public string FileName { get; set; }
        public bool CantEdit { get; set; }

        public string TrackName { get; set; }
        /// <summary>
        /// True when at least one loaded signature has Approved 1 or 2. A null or empty list gives
        /// false, so unloaded signatures look the same as no approval.
        /// </summary>
        public bool HaveAnyApproval => WfMasterRequestsSignatures?.Any(s => s.Approved == 1 || s.Approved == 2) == true;
        public bool IsApplyDuplicate { get; set; }

        public string CostCenter { get; set; }
        public string DepartmentName { get; set; }
        /// <summary>
        /// Name of whoever the request waits on, taken from the first signature with Turn 0 and
        /// Approved 0. It is empty once DepartmentApproval is nonzero.
        /// </summary>
        public string UserPendingName
        {
            get
            {
                if (DepartmentApproval != 0)
                {
                    return string.Empty;
                }

                // When the request type has DisplayUserName 0, the name comes from the signer's
                // employee record; otherwise it comes from the security user's own Name. If the
                // request type is not loaded, the second branch runs. When there is no pending
                // signature, either branch yields null rather than an empty string.
                if (WfMasterRequestsSignatures != null && RequestTypeCodeNavigation != null &&
                    RequestTypeCodeNavigation.DisplayUserName == 0)
                {
                    return WfMasterRequestsSignatures.FirstOrDefault(w => w.Turn == 0 && w.Approved == 0)?.UserCodeNavigation?.EmployeeCodeNavigation?.Name;
                }
                else if (WfMasterRequestsSignatures != null && WfMasterRequestsSignatures.Count > 0)
                {
                    return WfMasterRequestsSignatures.FirstOrDefault(w => w.Turn == 0 && w.Approved == 0)?.UserCodeNavigation?.Name;
                }

                return string.Empty;
            }
        }
        /// <summary>
        /// Arabic counterpart of UserPendingName, choosing the source the same way but reading
        /// Arabic_Name.
        /// </summary>
        public string UserPendingNameAr
        {
            get
            {
                if (DepartmentApproval != 0)
                {
                    return string.Empty;
                }

                if (WfMasterRequestsSignatures != null && RequestTypeCodeNavigation != null &&
                    RequestTypeCodeNavigation.DisplayUserName == 0)
                {
                    return WfMasterRequestsSignatures.FirstOrDefault(w => w.Turn == 0 && w.Approved == 0)?.UserCodeNavigation?.EmployeeCodeNavigation?.Arabic_Name;
                }
                else if (WfMasterRequestsSignatures != null && WfMasterRequestsSignatures.Count > 0)
                {
                    return WfMasterRequestsSignatures.FirstOrDefault(w => w.Turn == 0 && w.Approved == 0)?.UserCodeNavigation?.Arabic_Name;
                }

                return string.Empty;
            }

            // The setter discards any assigned value, so the getter always recomputes from the
            // signatures and the request type.
            set { }
        }

        public int? UserPendingCode
        {
            get
            {
                if (DepartmentApproval != 0)
                {
                    return null;
                }

                // Returns the UserCode of the first signature with Turn 0 and Approved 0. For
                // signatures [Turn 1, Approved 1, user 5] and [Turn 0, Approved 0, user 42] the
                // result is 42. With no such signature, no list, or a nonzero DepartmentApproval,
                // it is null.
                if (WfMasterRequestsSignatures != null &&
                    WfMasterRequestsSignatures.Any(w => w.Turn == 0 && w.Approved == 0))
                {
                    var result = WfMasterRequestsSignatures.FirstOrDefault(w => w.Turn == 0 && w.Approved == 0)
                        .UserCode;

                    return result;
                }

                return null;
            }
        }

        /// <summary>
        /// Plain settable value, not derived from the signatures the way UserPendingName is.
        /// </summary>
        public string UserNamePendingOn { get; set; }

        /// <summary>
        /// Both status name properties share the DepartmentApprovalLabel display name. The English
        /// one reads RequestStatusNameEn and the Arabic one reads RequestStatusName; each is empty
        /// when WfRequestStatus is not loaded.
        /// </summary>
        [Display(ResourceType = typeof(WFCommonRes), Name = "DepartmentApprovalLabel")]
        public string DepartmentApprovalName

        {
            get
            {
                if (WfRequestStatus != null)
                {
                    return WfRequestStatus.RequestStatusNameEn;
                }

                return string.Empty;
            }
        }

        [Display(ResourceType = typeof(WFCommonRes), Name = "DepartmentApprovalLabel")]
        public string DepartmentApprovalNameAr

        {
            get
            {
                if (WfRequestStatus != null)
                {
                    return WfRequestStatus.RequestStatusName;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Name of the request's employee from EmployeeCodeNavigation, empty when that is not
        /// loaded; EmployeeNameAr gives Arabic_Name instead.
        /// </summary>
        [Display(ResourceType = typeof(WFCommonRes), Name = "EmployeeNameLabel")]
        public string EmployeeName

        {
            get
            {
                if (EmployeeCodeNavigation != null)
                {
                    return EmployeeCodeNavigation.Name;
                }

                return string.Empty;
            }
        }

        [Display(ResourceType = typeof(WFCommonRes), Name = "EmployeeNameLabel")]
        public string EmployeeNameAr

        {
            get
            {
                if (EmployeeCodeNavigation != null)
                {
                    return EmployeeCodeNavigation.Arabic_Name;
                }

                return string.Empty;
            }
        }
        /// <summary>
        /// File content as base64 text, kept on the request itself alongside FileName, in addition
        /// to the WfMasterRequestsFiles list.
        /// </summary>
        public string Filebase64 { get; set; }
        public bool IsEdit { get; set; }

        /// <summary>
        /// True only when the request is marked as being edited and no signature has Approved 1 or
        /// 2 yet.
        /// </summary>
        public bool CanTakeAction => IsEdit && !HaveAnyApproval;
        public string AddByName { get; set; }
        public string PositionName { get; set; }
        public string SectionName { get; set; }
        public string CreatedByUser { get; set; }
        public virtual Models.WorkFlow.ApiDto.ApiRequestStatusModel WfRequestStatus { get; set; }

        public virtual Models.WorkFlow.ApiDto.ApiRequestTypeModel RequestTypeCodeNavigation { get; set; }
        public virtual WFCostCenterModel CostCenterNavigation { get; set; }
        public virtual Models.WorkFlow.ApiDto.ApiSecurityUserModel CreatedByNavigation { get; set; }

        public virtual Models.WorkFlow.ApiDto.ApiEmployeeModel EmployeeCodeNavigation { get; set; }

        public virtual Models.WorkFlow.ApiDto.ApiSecurityUserModel ModifiedByNavigation { get; set; }

        public virtual Models.WorkFlow.ApiDto.ApiTrackModel TrackCodeNavigation { get; set; }

        /// <summary>
        /// Source for HaveAnyApproval, UserPendingName, UserPendingNameAr and UserPendingCode;
        /// unlike the navigations around it, it is not virtual.
        /// </summary>
        public List<ApiClientMasterRequestsSignatureModel> WfMasterRequestsSignatures { get; set; }

        public virtual List<ApiClientMasterRequestsFileModel> WfMasterRequestsFiles { get; set; }

        /// <summary>
        /// Type-specific detail for a transfer or task-force request travels with the master
        /// request through these two navigations.
        /// </summary>
        public virtual ClientTransferRequestModel TransferRequestNavigations { get; set; }
        public virtual ClientTaskForceRequestModel TaskForceRequestNavigations { get; set; }

        public virtual ApiBranchModel ToBranchCodeNavigation { get; set; }
        public virtual ApiBranchModel FromBranchCodeNavigation { get; set; }
    }
}
