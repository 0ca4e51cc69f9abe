/*
 * Holds one integer count per request type, forty in all, and adds them into a single total. Each
 * count is a plain settable property with no validation, so zero, negative or unset values pass
 * straight into the sum. The total is computed on every read and never stored.
 */
namespace Models.Dashboard
{
    public class RequestCountFields
    {
        /// <summary>
        /// Every count declared here must also appear in the totalCount expression below; a new
        /// property left out of it is silently excluded from the total.
        /// </summary>
        public int vacationRequestCount { get; set; }
        public int promotionRequestCount { get; set; }
        public int loanRequestCount { get; set; }
        public int casualRequestCount { get; set; }
        public int resignationRequestCount { get; set; }
        public int fingerPrintRequestCount { get; set; }
        public int newHireRequestCount { get; set; }
        public int airTicketRequestCount { get; set; }
        public int overTimeRequestCount { get; set; }
        public int permissionRequestCount { get; set; }
        public int maintenanceRequestCount { get; set; }
        public int penaltyRequestCount { get; set; }
        public int newEmployeesRequestCount { get; set; }
        public int bonusRequestCount { get; set; }
        public int vehicleRequestCount { get; set; }
        public int changeDayoffRequestCount { get; set; }
        public int compensationRequestForADayOfRestCount { get; set; }
        public int generalRequestCount { get; set; }
        public int transferEmployeeRequestCount { get; set; }
        public int requisitionFormRequestCount { get; set; }
        public int monthlyEffectsRequestCount { get; set; }
        public int newJobRequestCount { get; set; }
        public int residenceRequestCount { get; set; }
        public int financialPaymentRequestCount { get; set; }
        public int financialPaymentHrRequestCount { get; set; }
        public int changeEmployeeDataRequestCount { get; set; }
        public int newSectionDepartmentRequestCount { get; set; }
        public int editAffiliationDepartmentOrSectionRequestCount { get; set; }
        public int medicalInsuranceRegisterRequestCount { get; set; }
        public int scholarshipRequestCount { get; set; }
        public int medicalInsuranceCancelRequestCount { get; set; }
        public int printBusinessCardRequestCount { get; set; }
        public int introductionLetterRequestCount { get; set; }
        public int backToWorkRequestCount { get; set; }
        public int medicalInquiryRequestCount { get; set; }
        public int reimbursementRequestCount { get; set; }
        public int hireCandidateRequestCount { get; set; }
        public int taskForceRequestCount { get; set; }
        public int timeSheetRequestCount { get; set; }
        public int conslidatedPurchasesRequestCount { get; set; }


        /// <summary>
        /// Adds all forty counts on each read, in an order that differs from the declarations,
        /// which does not change the sum. For example, vacationRequestCount 3 and loanRequestCount
        /// 2 with every other count 0 give 5. A negative count lowers the total. The addition is
        /// plain int arithmetic, so in the default unchecked context a sum past int.MaxValue wraps
        /// to a negative number instead of throwing.
        /// </summary>
        public int totalCount { get => vacationRequestCount + promotionRequestCount + loanRequestCount + casualRequestCount + resignationRequestCount + fingerPrintRequestCount + newHireRequestCount + airTicketRequestCount + overTimeRequestCount + permissionRequestCount + maintenanceRequestCount + penaltyRequestCount + newEmployeesRequestCount + bonusRequestCount + vehicleRequestCount + changeDayoffRequestCount + compensationRequestForADayOfRestCount + generalRequestCount + requisitionFormRequestCount + transferEmployeeRequestCount + newJobRequestCount + monthlyEffectsRequestCount + residenceRequestCount + financialPaymentRequestCount + financialPaymentHrRequestCount + changeEmployeeDataRequestCount + newSectionDepartmentRequestCount + editAffiliationDepartmentOrSectionRequestCount + medicalInsuranceRegisterRequestCount + scholarshipRequestCount + medicalInsuranceCancelRequestCount + printBusinessCardRequestCount + backToWorkRequestCount + introductionLetterRequestCount + medicalInquiryRequestCount + reimbursementRequestCount + hireCandidateRequestCount + taskForceRequestCount + timeSheetRequestCount + conslidatedPurchasesRequestCount; }
    }
}
