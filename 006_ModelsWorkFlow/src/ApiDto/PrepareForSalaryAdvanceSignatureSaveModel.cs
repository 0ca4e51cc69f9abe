/*
 * Bundles what is needed before saving a signature on a salary advance request. It holds the
 * request, employee data, the refusal and approval comment-mandatory flags and the follow-up
 * salary advance grid rows. It also keeps two separate lists of signature files, one named for
 * earlier signatures.
 */
using Models.Personal;
using System.Collections.Generic;

namespace Models.WorkFlow.ApiDto
{
    public class PrepareForSalaryAdvanceSignatureSaveModel
    {
        public List<MasterRequestsSignatureFileModel> PreviousMasterRequestsSignatureFiles { get; set; }
        public ApiMasterRequestsModel MasterRequest { get; set; }
        public EmployeeModel EmployeeInfoNavigations { get; set; }
        public bool SignatureRefusedCommentMandatory { get; set; }
        public bool SignatureApprovedCommentMandatory { get; set; }
        public List<FollowRequestSalaryAdvanceOutPutGridModel> FollowRequestSalaryAdvance { get; set; }
        public List<MasterRequestsSignatureFileModel> MasterRequestsSignatureFiles { get; set; }
    }
}
