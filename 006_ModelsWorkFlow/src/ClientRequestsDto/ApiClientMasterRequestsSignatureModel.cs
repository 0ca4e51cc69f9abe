/*
 * One signer's entry in a master request's approval chain: who signs, at which step, whether and
 * when they acted, and display helpers. CreateFactory ties a new signature code to its request,
 * and SetFactorBeforeSaveSig stamps the current user and time before saving. The name and date
 * properties read through UserCodeNavigation and MasterRequestCodeNavigation. They fall back to
 * empty text or the current time when those are not loaded.
 */
using System;
using Models.WorkFlow.ApiDto;

namespace Models.WorkFlow.ClientRequestsDto
{
    public class ApiClientMasterRequestsSignatureModel
    {

        /// <summary>
        /// Sets only the two keys; every other field keeps its default, so Approved starts at 0 and
        /// Turn at null.
        /// </summary>
        public static ApiClientMasterRequestsSignatureModel CreateFactory(int id, int requestId)
        {
            return new ApiClientMasterRequestsSignatureModel
            {
                MasterRequestSignatureCode = id,
                MasterRequestCode = requestId
            };
        }

        /// <summary>
        /// Turn is set to 1, which keeps this signature out of the master request's pending lookup,
        /// since that lookup looks for Turn 0. SignatureTime is the 24-hour clock text of the same
        /// instant, for example 14:05:09 for 2:05:09 PM. Approved is not touched.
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
        /// English name of the signing user; CreatedByUserAr reads Arabic_Name instead. Both are
        /// empty when the user is not loaded.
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
        /// <summary>
        /// The master request's HaveAnyApproval counts values 1 and 2 as acted on. A value of 0
        /// together with Turn 0 marks the pending signer.
        /// </summary>
        public byte Approved { get; set; }
        public DateTime? SignatureDate { get; set; }
        public string SignatureDateHijri { get; set; }
        public string SignatureTime { get; set; }
        public string SignatureComment { get; set; }
        public string SignatureCommentInverse { get; set; }
        public int? Turn { get; set; }
        public int? OldUserCode { get; set; }
        public int? ChangedBy { get; set; }
        public DateTime? ChangeDate { get; set; }
        public int? UserTypeCode { get; set; }
        public int BranchCode { get; set; }
        public virtual ApiClientMasterRequestsModel MasterRequestCodeNavigation { get; set; }

        public virtual ApiSecurityUserModel UserCodeNavigation { get; set; }

        public virtual ApiRequestStatusModel WfRequestStatus { get; set; }

        public virtual ApiBranchModel BranchCodeNavigation { get; set; }

        public string ApprovalName { get; set; }

        public int RequestTypeCode { get; set; }
        /// <summary>
        /// Request date of the parent request, or DateTime.Now when the parent is not loaded or has
        /// no request date. The fallback changes on every read.
        /// </summary>
        public DateTime MasterRequestDate => MasterRequestCodeNavigation != null && MasterRequestCodeNavigation.RequestDate != null
       ? MasterRequestCodeNavigation.RequestDate.Value
       : DateTime.Now;
        /// <summary>
        /// Parent's creation date, with DateTime.Now as the fallback when no parent is loaded.
        /// </summary>
        public DateTime MasterCreationDate => MasterRequestCodeNavigation != null && MasterRequestCodeNavigation.CreationDate != null
       ? MasterRequestCodeNavigation.CreationDate
       : DateTime.Now;
        /// <summary>
        /// Format is "account - name", for example "jdoe - John Doe". When the master request's
        /// type has DisplayUserName 0, the name comes from the linked employee when one is loaded.
        /// </summary>
        public string UserName
        {
            get
            {
                if (UserCodeNavigation != null)
                {
                    if (MasterRequestCodeNavigation != null && MasterRequestCodeNavigation.RequestTypeCodeNavigation != null &&
                        MasterRequestCodeNavigation.RequestTypeCodeNavigation.DisplayUserName == 0 &&
                        UserCodeNavigation.EmployeeCodeNavigation != null)
                    {
                        return UserCodeNavigation.UserName + " - " + UserCodeNavigation.EmployeeCodeNavigation.Name;
                    }
                    else
                    {
                        return UserCodeNavigation.UserName + " - " + UserCodeNavigation.Name;
                    }

                }

                return string.Empty;
            }
        }
        /// <summary>
        /// Arabic form of UserName: the account name before the dash is unchanged, and only the
        /// name after it switches to Arabic_Name.
        /// </summary>
        public string UserNameAr
        {
            get
            {
                if (UserCodeNavigation != null)
                {
                    if (MasterRequestCodeNavigation != null && MasterRequestCodeNavigation.RequestTypeCodeNavigation != null &&
                        MasterRequestCodeNavigation.RequestTypeCodeNavigation.DisplayUserName == 0 &&
                        UserCodeNavigation.EmployeeCodeNavigation != null)
                    {
                        return UserCodeNavigation.UserName + " - " + UserCodeNavigation.EmployeeCodeNavigation.Arabic_Name;
                    }
                    else
                    {
                        return UserCodeNavigation.UserName + " - " + UserCodeNavigation.Arabic_Name;
                    }

                }

                return string.Empty;
            }
        }
    }
}
