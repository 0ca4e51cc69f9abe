/*
 * Bundles residency fee types, the request details and files from earlier signatures for a
 * residence request.
 */
using System.Collections.Generic;

namespace Models.WorkFlow.ApiDto
{
    public class ResidenceReqtCustomDetailsModel
    {
        public List<TypeResidencyFeesModel> ResidencyFees { get; set; }
        public ApiMasterRequestsModel RequestDetails { get; set; }
        public List<ApiMasterRequestsSignatureFilesModel> PreviousMasterRequestsSignatureFiles { get; set; }
    }
}
