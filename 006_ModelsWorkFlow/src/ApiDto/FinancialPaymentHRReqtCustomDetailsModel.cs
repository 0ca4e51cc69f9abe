/*
 * Bundles the financial payment types, the request details and files from earlier signatures for
 * showing a financial payment request.
 */
using System.Collections.Generic;

namespace Models.WorkFlow.ApiDto
{
    public class FinancialPaymentHRReqtCustomDetailsModel
    {
        public List<FinancialPaymentTypeModel> FinancialPaymentTypes { get; set; }
        public ApiMasterRequestsModel RequestDetails { get; set; }
        public List<MasterRequestsSignatureFileModel> PreviousMasterRequestsSignatureFiles { get; set; }
    }
}
