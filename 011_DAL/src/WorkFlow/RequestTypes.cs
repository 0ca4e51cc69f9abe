/*
 * Names the request type ids as an enum, so code can compare a stored RequestTypeId with a named
 * member instead of a bare number. Casting an int to RequestTypes never fails, even for an id that
 * has no member.
 */
namespace DAL.WorkFlow
{
    /// <summary>
    /// Request types by their WF_RequestType.RequestTypeId; the ids are those of
    /// Models.WorkFlow.WFRequestType.
    /// </summary>
    public enum RequestTypes
    {
        VacationRequest = 1,
        PermissionRequest = 2,
        OvertimeRequest = 3,
        AirTicketRequest = 4,
        FingerPrintRequest = 5,
        NewHireRequest = 6,
        ResignationRequest = 7,
        CasualRequest = 8,
        LoanRequest = 9,
        PromotionRequest = 10,
        DisclaimerRequest = 11,
        MaintenancesRequest = 12,
        PenaltyRequest = 13,
        NewEmployee = 14,
        BonusesRequest = 15,
        VehiclesRequest = 16,
        GeneralRequest = 17,
        OvertimeForRestDayRequest = 18,
        PurchasesRequest = 19,
        FinancialPaymentRequest = 20,
        FinancialPaymentHrRequest = 21,
        NewSectionDepartRequest = 22,
        ScholarshipRequest = 23,
        PrintBusinessCardRequest = 24,
        BackToWorkRequest = 25,
        IntroductionletterRequest = 26,
        MedicalInquiryRequest = 27,
        ReimbursementRequest = 28,
        HireCandidateRequest = 29,
        TaskForceRequest = 30,
        TimeSheetRequest = 31,
        TargetRequest = 32,
        ChangeDayoffRequest = 33,
        /// <summary>
        /// The ids jump from 33 to 37 and later skip 45, so (RequestTypes)35 is a valid value with
        /// no name: Enum.IsDefined returns false for it, and ToString gives "35".
        /// </summary>
        TransferRequest = 37,
        NewJobRequest = 38,
        MonthlyEffectsRequest = 39,
        StoreTransactionRequest = 40,
        ResidenceRequest = 41,
        ChangeEmployeeDataRequest = 42,
        ChangeSectionDepartRequest = 43,
        MedicalInsuranceRequest = 44,
        ConslidatedPurchasesRequest = 46
    }
}
