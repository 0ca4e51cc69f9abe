/*
 * Represents one signature on a master request: the signer, step, approval value, date, Hijri
 * date, time, comments and turn. It links to the request, user, status, recommendation type and
 * attached files. CreateFactory builds a bare record from the two keys, and SetFactorBeforeSaveSig
 * then stamps the signer, client time and request type before saving. The read-only properties
 * build display text from the linked objects. When a link is absent they fall back to empty
 * strings or the current time, so those objects must be loaded for real values to show.
 */
using System;
using System.Collections.Generic;

namespace Models.WorkFlow.ApiDto
{
    public class ApiMasterRequestsSignatureModel
    {
        /// <summary>
        /// Sets only the signature and request keys; every other field keeps its default (0, null
        /// or false) until SetFactorBeforeSaveSig or the caller fills it.
        /// </summary>
        public static ApiMasterRequestsSignatureModel CreateFactory(int id, int requestId)
        {
            return new ApiMasterRequestsSignatureModel()
            {
                MasterRequestSignatureCode = id,
                MasterRequestCode = requestId
            };
        }

        /// <summary>
        /// Overwrites the signing fields with the caller's values and always resets Turn to 1.
        /// SignatureDate keeps the full DateTime, and SignatureTime stores the time with a 24-hour
        /// hour, so 2:05:09 PM is written with hour 14.
        /// </summary>
        public void SetFactorBeforeSaveSig(DateTime clientDateTime, string dateHijri, int currentUserCode, int requestType)
        {
            SignatureDate = clientDateTime;
            SignatureTime = clientDateTime.ToString("HH:mm:ss");
            SignatureDateHijri = dateHijri;
            UserCode = currentUserCode;
            Turn = 1;
            RequestTypeCode = requestType;
        }
        /// <summary>
        /// Returns the linked user's English name, or an empty string when the user object is not
        /// loaded.
        /// </summary>
        public string CreatedByUser
        {
            get
            {
                if (UserCodeNavigation != null)
                {
                    return UserCodeNavigation.Name;
                }
                return string.Empty;
            }
        }

        public string CreatedByUserAr
        {
            get
            {
                if (UserCodeNavigation != null)
                {
                    return UserCodeNavigation.Arabic_Name;
                }
                return string.Empty;
            }
        }
        public int MasterRequestSignatureCode { get; set; }
        public int MasterRequestCode { get; set; }
        public int UserCode { get; set; }
        public int StepNumber { get; set; }
        public byte Approved { get; set; }
        public DateTime? SignatureDate { get; set; }
        public string SignatureDateHijri { get; set; }
        public string SignatureTime { get; set; }
        public string SignatureComment { get; set; }
        public string SignatureCommentInverse { get; set; }
        /// <summary>
        /// SetFactorBeforeSaveSig sets this to 1.
        /// </summary>
        public int? Turn { get; set; }
        public int? OldUserCode { get; set; }
        public int? ChangedBy { get; set; }
        public DateTime? ChangeDate { get; set; }
        public int? UserTypeCode { get; set; }
        public int? RecommendationTypeCode { get; set; }
        public bool IsRecommandOnly { get; set; }
        public string UserTypeName { get; set; }
        public virtual ApiMasterRequestsModel MasterRequestCodeNavigation { get; set; }
        public virtual ApiSecurityUserModel UserCodeNavigation { get; set; }
        public virtual ApiRequestStatusModel WfRequestStatus { get; set; }
        public virtual RecommendationTypeModel RecommendationType { get; set; }
        public virtual MasterRequestsModel MasterRequestNavigation { get; set; }
        public virtual ApiUpdateRequestExtraPropertyModel UpdateRequestExtraProperty { get; set; }
        public virtual List<ApiMasterRequestsSignatureFilesModel> MasterRequestsSignatureFiles { get; set; }
        public string ApprovalName { get; set; }
        public int RequestTypeCode { get; set; }
        public int BranchId { get; set; }
        public string BranchName { get; set; }
        public string BranchNameAr { get; set; }

        /// <summary>
        /// A signature that has a recommendation type shows no status. Otherwise the name comes
        /// from the linked status; a missing status yields null, not an empty string. The catch
        /// turns any exception raised while reading into an empty string.
        /// </summary>
        public string StatusName
        {
            get
            {
                try
                {
                    if (RecommendationTypeCode.HasValue)
                        return "";
                    return WfRequestStatus?.RequestStatusName;
                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Follows the same rule as StatusName, using the English status name.
        /// </summary>
        public string StatusNameEn
        {
            get
            {
                try
                {
                    if (RecommendationTypeCode.HasValue)
                        return "";
                    return WfRequestStatus?.RequestStatusNameEn;
                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Returns the request's date when the request and its date are present. Otherwise it falls
        /// back to DateTime.Now, so the value changes on each read.
        /// </summary>
        public DateTime MasterRequestDate
        {
            get
            {
                if (MasterRequestCodeNavigation != null && MasterRequestCodeNavigation.RequestDate != null)
                {
                    return MasterRequestCodeNavigation.RequestDate.GetValueOrDefault();
                }
                return DateTime.Now;
            }
        }

        /// <summary>
        /// Returns the request's creation date, or DateTime.Now when no request is linked.
        /// </summary>
        public DateTime MasterCreationDate
        {
            get
            {
                if (MasterRequestCodeNavigation != null)
                {
                    return MasterRequestCodeNavigation.CreationDate;
                }
                return DateTime.Now;
            }
        }

        /// <summary>
        /// Builds "login - name". The employee's name is used when the request type's
        /// DisplayUserName is 0 and the user has a linked employee. In every other case, including
        /// a missing request, request type or employee, the user's own Name follows the login.
        /// Returns an empty string when no user is linked.
        /// </summary>
        public string UserName
        {
            get
            {
                if (UserCodeNavigation != null)
                {
                    if (MasterRequestCodeNavigation != null && MasterRequestCodeNavigation.RequestTypeCodeNavigation != null && MasterRequestCodeNavigation.RequestTypeCodeNavigation.DisplayUserName == 0)
                    {
                        if (UserCodeNavigation.EmployeeCodeNavigation != null)
                        {
                            return UserCodeNavigation.UserName + " - " + UserCodeNavigation.EmployeeCodeNavigation.Name;
                        }
                    }
                    return UserCodeNavigation.UserName + " - " + UserCodeNavigation.Name;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Makes the same choice as UserName, using the Arabic names.
        /// </summary>
        public string UserNameAr
        {
            get
            {
                if (UserCodeNavigation != null)
                {
                    if (MasterRequestCodeNavigation != null && MasterRequestCodeNavigation.RequestTypeCodeNavigation != null && MasterRequestCodeNavigation.RequestTypeCodeNavigation.DisplayUserName == 0)
                    {
                        if (UserCodeNavigation.EmployeeCodeNavigation != null)
                        {
                            return UserCodeNavigation.UserName + " - " + UserCodeNavigation.EmployeeCodeNavigation.Arabic_Name;
                        }
                    }
                    return UserCodeNavigation.UserName + " - " + UserCodeNavigation.Arabic_Name;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// True when SignatureCommentInverse holds any text, even whitespace only; null or empty
        /// gives false.
        /// </summary>
        public bool IsInverse
        {
            get
            {
                if (string.IsNullOrEmpty(SignatureCommentInverse)) return false;
                return true;
            }
        }
    }
}
