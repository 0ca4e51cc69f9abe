/*
 * Bundles what is needed before saving a signature on a finger-area request: earlier signature
 * files, the request, employee data, and the flags for whether a comment is mandatory on refusal
 * or approval. WfFingerAreaEmployeeRequestOutPutModel extends the master request grid row with the
 * finger-area request values.
 */
using Models.Personal;
using System.Collections.Generic;

namespace Models.WorkFlow.ApiDto
{
    public class PrepareForFingerAreaEmployeeSignatureSaveModel
    {
        public List<MasterRequestsSignatureFileModel> PreviousMasterRequestsSignatureFiles { get; set; }
        public ApiMasterRequestsModel MasterRequest { get; set; }
        public EmployeeModel EmployeeInfoNavigations { get; set; }
        public bool SignatureRefusedCommentMandatory { get; set; }
        public bool SignatureApprovedCommentMandatory { get; set; }
    }
    public class WfFingerAreaEmployeeRequestOutPutModel : WfMasterRequestOutPutGridModel
    {
        public virtual FingerAreaEmployeeRequestOutPutModel FingerAreaEmployeeRequestNavigations { get; set; }
    }
}
