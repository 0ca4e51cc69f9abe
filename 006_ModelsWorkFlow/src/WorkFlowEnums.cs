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

    /// <summary>
    /// Request types a delegation can cover (WF_RequestType ids); Request is the vacation request.
    /// </summary>
    public enum RequestType
    {
        Request = 1,
        CombinedVacationRequest = 1,
        Disclaimer = 11
    }

    /// <summary>
    /// Request types by WF_RequestType id, with the final-approval tracks of overtime and
    /// rest-day compensation.
    /// </summary>
    public enum RequestTypesEnum
    {
        VacationRequest = 1,
        PermissionRequest = 2,
        OverTimeRequest = 3,
        AirTicketRequest = 4,
        FingerPrintRequest = 5,
        NewHireRequest = 6,
        ResignationRequest = 7,
        CasualRequest = 8,
        LoanRequest = 9,
        PromotionRequest = 10,
        DisclaimerRequest = 11,
        PenaltyRequest = 13,
        NewEmployeesRequest = 14,
        CompensationRequestForADayOfRest = 18,
        ChangeDayoffRequest = 33,
        CompensationRequestFinalDayRestApp = 34,
        OverTimeRequestFinalSignature = 35
    }

    /// <summary>
    /// A signature's decision (its Approved column).
    /// </summary>
    public enum ApprovalStatus
    {
        NA = 0,
        Approved = 1,
        Returned = 3
    }

    public enum ApprovalTypeEnum
    {
        Approve = 1,
        Reject = 2
    }

    public enum DepartmentApproval
    {
        Waiting = 0
    }

    public enum HRApproval
    {
        Waiting = 0
    }

    public enum DepartmentApprovalEnum
    {
        Reject = 2
    }

    public enum LoanMainTypeEnum
    {
        Add = 0,
        Cancel = 1
    }

    public enum LoanTypeEnum
    {
        Monthly = 1,
        Cumulative = 2
    }

    /// <summary>
    /// When a new cumulative loan may follow the last one: after it is repaid (TakeRole) or a
    /// number of years or months after it.
    /// </summary>
    public enum RepeatLoanTypeEnums
    {
        TakeRole = 1,
        YearlyRest = 2,
        MonthlyRest = 3
    }

    public enum UserTypeEnum
    {
        Specific_User = 3
    }

    /// <summary>
    /// Result of checking a track's default and bridge settings against the other tracks.
    /// </summary>
    public enum ValidationResult
    {
        Success = 0,
        Another_Track_Has_Default_Settings = 1,
        Another_Track_Has_Bridge_Settings = 2,
        Another_Track_Has_Default_And_Bridge_Settings = 3
    }

    /// <summary>
    /// Overtime types by OvertimeTypeCode, and the WFMethodOFCalculateOvertime setting values
    /// (by day type, per hour, open law).
    /// </summary>
    public enum EnumOvertimeType
    {
        WorkingDay = 1,
        DayOff = 2,
        Holiday = 3,
        MorningTime = 4,
        EveningTime = 5,
        EveningTime2 = 6,
        Composite = 7,
        OverTimePerHour = 2,
        OpenLaw = 3
    }
}
