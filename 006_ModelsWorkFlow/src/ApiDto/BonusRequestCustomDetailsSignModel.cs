/*
 * Bundles what a signer of a bonus request sees: the employee, the request details, flags for
 * whether a comment is mandatory on refusal or approval, and files from earlier signatures.
 */
using Models.Personal;
using System.Collections.Generic;

namespace Models.WorkFlow.ApiDto
{
    public class BonusRequestCustomDetailsSignModel
    {
        public EmployeeModel EmployeeInfo { get; set; }
        public ApiMasterRequestsModel RequestDetails { get; set; }
        public bool SignatureRefusedCommentMandatory { get; set; }
        public bool SignatureApprovedCommentMandatory { get; set; }
        public List<MasterRequestsSignatureFileModel> PreviousMasterRequestsSignatureFiles { get; set; }
    }
}
