/*
 * Holds one workflow master request as exchanged with the API: its own fields, validation and
 * display attributes, and navigation objects for the specific request kinds it can carry. The
 * static CreateFactory fills a new request with creation metadata. SetFactoryBeforeEdit stamps
 * modification metadata and decides CantEdit, and CreateFactoryForCancelRequest reuses an instance
 * to describe a cancel request for an existing code. Read-only properties derive display values
 * from the loaded navigations and the signature list, so they return empty, null or zero until
 * those are filled. WfMasterRequestOutPutGridModel is a flat grid row whose names and approval
 * flag are set from outside rather than derived.
 */
using Models.WorkFlow.AcademicDto;
using Models.WorkFlow.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using Models.Personal;
using Models.BasicData;
using System.ComponentModel.DataAnnotations;
using Models.Base;

namespace Models.WorkFlow.ApiDto
{

    public class ApiMasterRequestsModel : AcademicTrackModel
    {
        /// <summary>
        /// Builds a new, unsaved request for the current user. The creation date and the request
        /// date both take the same client time and Hijri string. MainType and DepartmentApproval
        /// start at 0, a missing employee code is stored as 0 rather than null, and
        /// MasterRequestCode stays null.
        /// </summary>
        public static ApiMasterRequestsModel CreateFactory(int currentUserCode, int? currentEmployeeCode, DateTime clientDateTime, string dateHijri)
        {
            return new ApiMasterRequestsModel()
            {
                MainType = 0,
                DepartmentApproval = 0,
                CreatedBy = currentUserCode,
                CreationDate = clientDateTime,
                CreationDateHijri = dateHijri,
                RequestDate = clientDateTime,
                RequestDateHijri = dateHijri,
                EmployeeCode = currentEmployeeCode ?? 0,
            };
        }

        /// <summary>
        /// TrackCodeNavigation must be loaded before this call, since its names are read without a
        /// null check.
        /// </summary>
        public void SetFactoryBeforeEdit(int currentUserCode, DateTime clientDateTime, string dateHijri, Languages language)
        {
            // Keeps an existing employee code and turns null into 0, matching what CreateFactory
            // stores.
            EmployeeCode = EmployeeCode.HasValue ? EmployeeCode : 0;
            ModifiedBy = currentUserCode;
            ModificationDate = clientDateTime;
            ModificationDateHijri = dateHijri;
            // Arabic picks TrackName; every other language gets the English TrackNameEn.
            TrackName = language == Languages.ar ? TrackCodeNavigation.TrackName : TrackCodeNavigation.TrackNameEn;
            // Editing stays allowed only when no signature has Approved 1 or 2, MainType is 0 and
            // the current user created the request; otherwise CantEdit becomes true. The flag is
            // never set back to false here, so a true value already on the instance survives.
            // Example: creator 5, current user 5, MainType 0 and one signature with Approved 1
            // gives CantEdit true.
            if (!(!HaveAnyApproval && MainType == 0 && CreatedBy == currentUserCode))
                CantEdit = true;
        }

        /// <summary>
        /// Turns this instance into a cancel request pointing at request id and overwrites the
        /// creation metadata with the cancelling user and time. Every other field keeps whatever it
        /// already held.
        /// </summary>
        public void CreateFactoryForCancelRequest(int id, int currentUserCode, DateTime clientDateTime, string dateHijri)
        {
            MasterRequestCode = id;

            CreatedBy = currentUserCode;
            CreationDate = clientDateTime;
            CreationDateHijri = dateHijri;
        }

        #region - Properties -

        public int? MasterRequestCode { get; set; }
        public int? MasterRequestNo { get; set; }
        public int RequestTypeCode { get; set; }

        /// <summary>
        /// TrackCode selects the track whose names SetFactoryBeforeEdit copies into TrackName
        /// through TrackCodeNavigation.
        /// </summary>
        [Display(ResourceType = typeof(WFCommonRes), Name = "TrackName")]
        [Required(ErrorMessageResourceType = typeof(WFCommonRes), ErrorMessageResourceName = "TrackCodeRequired")]
        public int TrackCode { get; set; }

        /// <summary>
        /// Shown and edited as yyyy-MM-dd. It is nullable, so a missing date reaches the Required
        /// check instead of defaulting to DateTime.MinValue.
        /// </summary>
        [Display(ResourceType = typeof(WFCommonRes), Name = "RequestDateLabel")]
        [Required(ErrorMessageResourceType = typeof(WFCommonRes), ErrorMessageResourceName = "RequestDateLabel")]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:yyyy-MM-dd}")]
        public DateTime? RequestDate { get; set; }

        /// <summary>
        /// The Hijri text is checked by HijriDateAttribute, with its message from
        /// ValidationMessageRes, in addition to the Required check.
        /// </summary>
        [Required(ErrorMessageResourceType = typeof(WFCommonRes), ErrorMessageResourceName = "HijriDate")]
        [HijriDateAttribute(ErrorMessageResourceName = "MsgInvalidHijriDateFormat", ErrorMessageResourceType = typeof(Base.Resources.ValidationMessageRes))]

        public string RequestDateHijri { get; set; }

        /// <summary>
        /// 0 is the value CreateFactory sets and the only MainType that SetFactoryBeforeEdit leaves
        /// editable.
        /// </summary>
        [Display(ResourceType = typeof(WFCommonRes), Name = "Type")]
        public byte MainType { get; set; }

        /// <summary>
        /// Any non-zero DepartmentApproval makes UserPendingName and UserPendingNameAr return empty
        /// and UserPendingCode return null.
        /// </summary>
        [Display(ResourceType = typeof(WFCommonRes), Name = "DepartmentApprovalLabel")]
        public byte DepartmentApproval { get; set; }

        [Display(ResourceType = typeof(WFCommonRes), Name = "CommentLabel")]
        public string Notes { get; set; }
        public bool? Canceled { get; set; }
        public int? CancelRequestNumber { get; set; }
               
        [Display(ResourceType = typeof(WFCommonRes), Name = "CreatedByLabel")]
        public int CreatedBy { get; set; }
        public string CreatedByUser { get; set; }

        [Display(ResourceType = typeof(WFCommonRes), Name = "EmployeeCodeLabel")]
        public int? EmployeeCode { get; set; }

        [Display(ResourceType = typeof(WFCommonRes), Name = "CreationDateLabel")]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:yyyy-MM-dd}")]
        public DateTime CreationDate { get; set; }
        public bool TrackCanceledExist { get; set; }
        public string CreationDateHijri { get; set; }
        public bool DisplayFromSig { get; set; }
        public byte LocationCode { get; set; }
        public int? ModifiedBy { get; set; }
        public DateTime? ModificationDate { get; set; }
        public string ModificationDateHijri { get; set; }
        public string FileName { get; set; }
        public string Filebase64 { get; set; }

        public bool CantEdit { get; set; }

        public string TrackName { get; set; }
        /// <summary>
        /// True when at least one loaded signature has Approved 1 or 2; Approved 0 does not count.
        /// A null or empty list gives false, because the null-propagated Any is compared against
        /// true.
        /// </summary>
        public bool HaveAnyApproval
        {
            get
            {
                return WfMasterRequestsSignatures?.Any(s => s.Approved == 1 || s.Approved == 2) == true;

            }
        }
        public bool ProvideWorkflowAtAnyTime { get; set; }
        public bool IsApplyDuplicate { get; set; }
        public string EmployeeCodes { get; set; }

        [Display(ResourceType = typeof(MonthlyEffectRequestRes), Name = "CostCenterLabel")]
        public string CostCenter { get; set; }
        public string DepartmentName { get; set; }
        /// <summary>
        /// Both cost center names read CostCenterNavigation and fall back to an empty string when
        /// it is not loaded. The CostCenter string itself is not consulted.
        /// </summary>
        public string CostCenterNameEn
        {
            get
            {
                if (CostCenterNavigation != null)
                {
                    return CostCenterNavigation.Name;
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        public string CostCenterNameAr
        {
            get
            {
                if (CostCenterNavigation != null)
                {
                    return CostCenterNavigation.Arabic_Name;
                }
                else

                {
                    return string.Empty;
                }
            }
        }

        public virtual WFCostCenterModel CostCenterNavigation { get; set; }
        /// <summary>
        /// Name of the user whose signature is waiting, taken from the first signature with Turn 0
        /// and Approved 0. A non-zero DepartmentApproval or no signatures yields empty. When the
        /// request type's DisplayUserName is 0, the user's linked employee Name is shown;
        /// otherwise, or when RequestTypeCodeNavigation is missing, the user's own Name is shown.
        /// No match or a missing navigation on the path gives null, not empty. Example:
        /// DisplayUserName 0 with signatures (Turn 1, Approved 0) and (Turn 0, Approved 0, user U)
        /// gives U's employee Name.
        /// </summary>
        public string UserPendingName
        {
            get
            {
                if (DepartmentApproval != 0)
                {
                    return string.Empty;
                }
                else if (WfMasterRequestsSignatures != null && RequestTypeCodeNavigation != null && RequestTypeCodeNavigation.DisplayUserName == 0)
                {
                    return WfMasterRequestsSignatures.FirstOrDefault(w => w.Turn == 0 && w.Approved == 0)?.UserCodeNavigation?.EmployeeCodeNavigation?.Name;
                }
                else if (WfMasterRequestsSignatures != null && WfMasterRequestsSignatures.Count > 0)
                {
                    return WfMasterRequestsSignatures.FirstOrDefault(w => w.Turn == 0 && w.Approved == 0)?.UserCodeNavigation?.Name;
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        /// <summary>
        /// Arabic counterpart of UserPendingName with the same branches, reading Arabic_Name. The
        /// empty setter discards any assigned value, so the property stays derived.
        /// </summary>
        public string UserPendingNameAr
        {
            get
            {
                if (DepartmentApproval != 0)
                {
                    return string.Empty;
                }
                else if (WfMasterRequestsSignatures != null && RequestTypeCodeNavigation != null && RequestTypeCodeNavigation.DisplayUserName == 0)
                {
                    return WfMasterRequestsSignatures.FirstOrDefault(w => w.Turn == 0 && w.Approved == 0)?.UserCodeNavigation?.EmployeeCodeNavigation?.Arabic_Name;
                }
                else if (WfMasterRequestsSignatures != null && WfMasterRequestsSignatures.Count > 0)
                {
                    return WfMasterRequestsSignatures.FirstOrDefault(w => w.Turn == 0 && w.Approved == 0)?.UserCodeNavigation?.Arabic_Name;
                }
                else
                {
                    return string.Empty;
                }
            }
            set { }
        }
        /// <summary>
        /// User code of the first signature with Turn 0 and Approved 0, or null when
        /// DepartmentApproval is non-zero or no signature matches. Any runs first with the same
        /// test, so FirstOrDefault here always finds a match before UserCode is read.
        /// </summary>
        public int? UserPendingCode
        {
            get
            {
                if (DepartmentApproval != 0)
                {
                    return null;
                }
                else if (WfMasterRequestsSignatures != null && WfMasterRequestsSignatures.Any(w => w.Turn == 0 && w.Approved == 0))
                {
                    int uid = WfMasterRequestsSignatures.FirstOrDefault(w => w.Turn == 0 && w.Approved == 0).UserCode;
                    return uid;

                }
                else
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// Plain settable name, independent of the derived UserPendingName.
        /// </summary>
        public string UserNamePendingOn { get; set; }

        /// <summary>
        /// Both approval names come from the loaded WfRequestStatus, not from the
        /// DepartmentApproval byte, and are empty when it is null. The English one reads
        /// RequestStatusNameEn and the Arabic one reads RequestStatusName.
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
                else
                {
                    return string.Empty;

                }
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
                else
                {
                    return string.Empty;
                }
            }

        }

        /// <summary>
        /// Employee names read the BasicData EmployeeCodeNavigation and are empty when it is not
        /// loaded. EmployeeInfo is a separate Personal employee object.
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
                else
                {
                    return string.Empty;
                }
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
                else
                {
                    return string.Empty;
                }
            }
        }
        public string GeneralTypeName { get; set; }

        #endregion;


        #region - Relational Properties -
        public virtual ApiSecurityUserModel CreatedByNavigation { get; set; }
        /// <summary>
        /// Fully qualified because Models.BasicData and Models.Personal are both imported and each
        /// holds an EmployeeModel, as EmployeeInfo below shows.
        /// </summary>
        public virtual Models.BasicData.EmployeeModel EmployeeCodeNavigation { get; set; }
        public virtual ApiSecurityUserModel ModificationSecurityUser { get; set; }
        public virtual ApiTrackModel TrackCodeNavigation { get; set; }
        public virtual ApiRequestStatusModel WfRequestStatus { get; set; }
        public virtual ApiRequestTypeModel RequestTypeCodeNavigation { get; set; }
        /// <summary>
        /// Source for HaveAnyApproval and the UserPending members. Unlike most navigations here, it
        /// is not virtual.
        /// </summary>
        public List<ApiMasterRequestsSignatureModel> WfMasterRequestsSignatures { get; set; }
        public virtual List<ApiMasterRequestsFileModel> WfMasterRequestsFiles { get; set; }
        public virtual List<TimeSheetRequestDetailModel> TimeSheetRequestDetail { get; set; }
        public virtual AcademicAwardModel AcademicAward { get; set; }
        public virtual AcademicResearchProfileModel AcademicResearchProfile { get; set; }
        public virtual AcademicPublicationModel AcademicPublication { get; set; }
        public virtual AcademicScientificActivityModel AcademicScientificActivity { get; set; }
        public virtual AcademicCommitteeModel AcademicCommittee { get; set; }
        public virtual AcademicProfDevCommunityServiceModel AcademicProfessionalDevelopmentCommunityService { get; set; }
        public virtual AcademicSponserModel AcademicSponser { get; set; }
        public virtual AcademicCoExtraCurricularActivityModel AcademicCoExtraCurricularActivity { get; set; }
        public virtual AcademicPgSupervisionModel AcademicPgsupervision { get; set; }
        public virtual AcademicStructInstCapBuildExpansionModel AcademicStructInstCapBuildExpansion { get; set; }

        public virtual NewSectionDepartRequestModel NewSectionDepartRequest { get; set; }
        public virtual ChangeSectionDepartRequestModel ChangeSectionDepartRequest { get; set; }
        public virtual MedicalInsuranceRegisterRequestModel MedicalInsuranceRequest { get; set; }

        public virtual ScholarshipRequestModel ScholarshipRequest { get; set; }
        public virtual PrintBusinessCardRequestModel PrintBusinessCardRequest { get; set; }
        public virtual BackToWorkRequestModel BackToWorkRequest { get; set; }
        public virtual JobOfferRequestModel JobOfferRequest { get; set; }
        public virtual BonusRequestModel BonusesRequestNavigations { get; set; }
        public virtual IntroductionLetterRequestModel IntroductionLetterRequest { get; set; }
        public virtual MedicalInquiryRequestModel MedicalInquiryRequest { get; set; }

        public virtual ApiReimbursementRequestModel ReimbursementRequest { get; set; }
        public virtual List<ChangeEmployeeDataRequestModel> ChangeEmployeeDataRequest { get; set; }
        public virtual PurchasesRequestModel PurchasesRequest { get; set; }
        public virtual PurchasesRequestDetailsModel PurchasesRequestDetails { get; set; }
        public virtual ConslidatedPurchasesRequestModel ConslidatedPurchasesRequest { get; set; }

        /// <summary>
        /// Self-reference to another request of this same type.
        /// </summary>
        public virtual ApiMasterRequestsModel ParentRequestNavigation { get; set; }

        public virtual List<TargetRequestModel> TargetRequestNavigations { get; set; }
        public virtual AssignmentRequestModel AssignmentRequestNavigations { get; set; }
        public virtual RenewContractRequestModel RenewContractRequestNavigations { get; set; }

        public virtual ManpowerBudgetRequestModel WF_ManpowerBudgetRequestNavigations { get; set; }
        public virtual VehiclesRequestModel VehiclesRequestNavigations { get; set; }
        public virtual MaintenancesRequestModel MaintenancesRequestNavigations { get; set; }
        public virtual GeneralsRequestModel GeneralsRequestNavigations { get; set; }
        public virtual NewJobRequestModel NewJobRequestNavigations { get; set; }
        public virtual FinancialPaymentRequestModel FinancialPaymentRequestNavigations { get; set; }
        public virtual FinancialPaymentHrRequestModel FinancialPaymentHrRequestNavigations { get; set; }
        public virtual TransferRequestModel TransferRequestNavigations { get; set; }
        public virtual HousingEmployeeRequestModel HousingEmployeeRequestNavigations { get; set; }

        public virtual EmployeeDelegationRequestModel EmployeeDelegationRequestNavigations { get; set; }
        public virtual SocialCareRequestModel SocialCareRequestNavigations { get; set; }
        public virtual ApiResidenceRequestViewModel ResidenceRequestNavigations { get; set; }
        public virtual TaskForceRequestModel TaskForceRequestNavigations { get; set; }
        public virtual MonthlyEffectsRequestModel MonthlyEffectsRequestNavigations { get; set; }
        public virtual HireCandidateRequestModel WF_HireCandidateRequest { get; set; }
        public virtual FingerAreaEmployeeRequestModel FingerAreaEmployeeRequestNavigations { get; set; }
        public virtual SalaryAdvanceRequestModel SalaryAdvanceRequestNavigations { get; set; }
        public List<MasterRequestsSignatureFileModel> MasterRequestsSignatureFiles { get; set; }
        public Models.Personal.EmployeeModel EmployeeInfo { get; set; }
        public List<TypeResidencyFeesModel> ResidencyFees { get; set; }
        #endregion;

        #region Adenda
        public virtual List<MasterRequestsConditionModel> WfMasterRequestsConditionNaviagtions { get; set; }
        #endregion


        #region StoreTransactionsRequests
        public virtual ApiStoreTransactionRequestsModel StoreTransactionRequestNavigations { get; set; }
        #endregion



        #region Time Sheet Request

        /// <summary>
        /// CalculatedByCode of the first detail row in list order, or 0 when the detail list is
        /// null or empty. Later rows are not looked at.
        /// </summary>
        public int TimeSheetCalculatedByCode
        {
            get
            {
                if (TimeSheetRequestDetail != null && TimeSheetRequestDetail.Count > 0)
                {
                    
                    return TimeSheetRequestDetail.Select(x => x.CalculatedByCode).FirstOrDefault();
                }
                else
                {
                    return 0;
                }
            }

        }
        /// <summary>
        /// Sum of Amount over all detail rows, or 0 for a null or empty list; for example, rows of
        /// 10.5 and 4.5 give 15. TimeSheetTotalAmount below is set separately and is not computed
        /// from this.
        /// </summary>
        public double TimeSheetAmount
        {
            get
            {
                if (TimeSheetRequestDetail != null && TimeSheetRequestDetail.Count > 0)
                {
                    return TimeSheetRequestDetail.Sum(x => x.Amount);
                }
                else
                {
                    return 0;
                }
            }
        }

        public double TimeSheetTotalAmount { get; set; }
        #endregion
    }

    /// <summary>
    /// Flat row for request grids. Names arrive as plain strings, and HaveAnyApproval is set by the
    /// caller rather than derived from signatures.
    /// </summary>
    public class WfMasterRequestOutPutGridModel
    {
        #region ==== Properties =====
        public int? MasterRequestCode { get; set; }
        public int? MasterRequestNo { get; set; }
        public int RequestTypeCode { get; set; }
        public int TrackCode { get; set; }
        public string TrackName { get; set; }
        public DateTime? RequestDate { get; set; }
        public string RequestDateHijri { get; set; }
        public byte MainType { get; set; }
        public byte DepartmentApproval { get; set; }
        public string Notes { get; set; }
        public bool? Canceled { get; set; }
        public int? CancelRequestNumber { get; set; }
        public int CreatedBy { get; set; }
        public DateTime CreationDate { get; set; }
        public string CreationDateHijri { get; set; }
        public int? ModifiedBy { get; set; }
        public DateTime? ModificationDate { get; set; }
        public string ModificationDateHijri { get; set; }
        public int? EmployeeCode { get; set; }
        public string FileName { get; set; }
        public string Filebase64 { get; set; }
        public bool IsFromMobile { get; set; }
        public bool IsApplyDuplicate { get; set; }
        public bool IsEdit { get; set; }
        public bool HaveAnyApproval { get; set; }
        /// <summary>
        /// True only when IsEdit is true and HaveAnyApproval is false; every other combination
        /// gives false.
        /// </summary>
        public bool CanTakeAction => IsEdit && !HaveAnyApproval;
        public string CostCenter { get; set; }
        public string AddByName { get; set; }
        public string EmployeeName { get; set; }
        public string DepartmentApprovalName { get; set; }
        public string PositionName { get; set; }
        public string SectionName { get; set; }
        public string DepartmentName { get; set; }
        public string UserPendingName { get; set; }
        public string CreatedByUser { get; set; }
        public bool TrackCanceledExist { get; set; }
        public int? HrstatusCode { get; set; }
        public Models.Personal.EmployeeModel EmployeeInfo { get; set; }
        #endregion
    }
}
