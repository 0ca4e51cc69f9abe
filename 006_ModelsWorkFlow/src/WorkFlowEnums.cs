namespace Models.WorkFlow
{
    /// <summary>
    /// Request types by their WF_RequestType id.
    /// </summary>
    public enum WFRequestType
    {
        CombinedVacation = 1,
        Permission = 2,
        OvertimeRequest = 3,
        AirTickets = 4,
        FingerPrintRequest = 5,
        NewHireRequest = 6,
        Resignation = 7,
        CasualRequest = 8,
        LoanRequest = 9,
        Promotion = 10,
        DisclaimerRequest = 11,
        Maintenance = 12,
        PenaltyRequest = 13,
        NewEmployees = 14,
        Bonus = 15,
        Vehicle = 16,
        GeneralRequest = 17,
        CompensationRequest = 18,
        Purchases = 19,
        FinancialPayment = 20,
        FinancialPaymentHr = 21,
        NewSectionDepart = 22,
        Scholarship = 23,
        PrintBusinessCard = 24,
        BackToWork = 25,
        IntroductionLetter = 26,
        MedicalInquiry = 27,
        Reimbursement = 28,
        HireCandidate = 29,
        TaskForce = 30,
        TimeSheet = 31,
        IndividualDevelopment = 32,
        ChangeDayOff = 33,
        CompDayRequest = 34,
        OvertimeCompensation = 35,
        RequisitionForm = 36,
        Transfer = 37,
        NewJob = 38,
        MonthlyEffects = 39,
        Inventory = 40,
        EmployeeHousing = 41,
        ChangeEmployeeData = 42,
        ChangeSectionDepart = 43,
        MedicalInsuranceRegisterEmployee = 44,
        MedicalInsuranceUpdateRegisterEmployeeData = 45,
        ConslidatedPurchases = 46,
        SocialCareInfo = 47,
        OverTimeRequestByEmployee = 48
    }

    /// <summary>
    /// Application modules by their AppModuleCode.
    /// </summary>
    public enum Modules
    {
        WorkFlow = 1,
        Academic = 2
    }

    /// <summary>
    /// Approval state of a request or signature, as stored in WF_RequestStatus.
    /// </summary>
    public enum WorkFlowStatus
    {
        Pending = 0,
        Approved = 1,
        Refused = 2
    }
}
