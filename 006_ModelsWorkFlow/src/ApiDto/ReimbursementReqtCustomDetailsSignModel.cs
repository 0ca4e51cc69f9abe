/*
 * Bundles what a signer of a reimbursement request sees: the employee, the request details, the
 * comment-mandatory flags and the residency fee types.
 */
using Models.Personal;
using System.Collections.Generic;

namespace Models.WorkFlow.ApiDto
{
    public class ReimbursementReqtCustomDetailsSignModel
    {
        public EmployeeModel EmployeeInfo { get; set; }
        public ApiMasterRequestsModel RequestDetails { get; set; }
        public bool SignatureRefusedComentMandatory { get; set; }
        public bool SignatureApprovedCommentMandatory { get; set; }
        public List<TypeResidencyFeesModel> TypeResidencyFees { get; set; }
    }
}
