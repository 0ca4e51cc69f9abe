-- Tables of the workflow (WF_*): request types, tracks, the requests and their signatures, as the
-- workflow repositories (BLL.WorkFlow, 004) and the print-data and wipe jobs of BLL.Common read
-- them; finger areas and the workflow settings. Keys that Entity Framework lets the database
-- generate are identities.

-- Request types and statuses
CREATE TABLE WF_RequestType (RequestTypeId int NOT NULL PRIMARY KEY, RequestTypeName nvarchar(200) NULL, RequestTypeNameEn nvarchar(200) NULL,
    EmployeeFilter nvarchar(max) NULL, DisplayUserName tinyint NULL, IsUsed bit NOT NULL DEFAULT 0);
CREATE TABLE WF_RequestStatus (RequestStatusId tinyint NOT NULL PRIMARY KEY, RequestStatusName nvarchar(200) NULL,
    RequestStatusNameEn nvarchar(200) NULL);

-- Tracks: steps (by user type or one user), levels, general types and nationalities they apply
-- to, step ranges by days count, and who is notified; the employees' tracks.
CREATE TABLE WF_Track (TrackId int IDENTITY(1,1) NOT NULL PRIMARY KEY, TrackName nvarchar(200) NULL, TrackNameEn nvarchar(200) NULL,
    EmployeeFilter nvarchar(max) NULL, RequestTypeId int NOT NULL DEFAULT 0, GeneralRequestTypeCode int NULL, VacationCode int NULL,
    TimePermissionCode int NULL, MaxDaysCount int NULL, IsOrdered bit NOT NULL DEFAULT 0, IsDefault bit NOT NULL DEFAULT 0,
    IsBridge bit NOT NULL DEFAULT 0, IsClosed bit NOT NULL DEFAULT 0, IsMaxDays bit NOT NULL DEFAULT 0, IgnoreDuplicateUser bit NOT NULL DEFAULT 0,
    AllowSkipMainTrack bit NOT NULL DEFAULT 0, IsOverloadBudget bit NOT NULL DEFAULT 0, RelatedBonusAppraisal bit NOT NULL DEFAULT 0,
    RelatedPromotionIncrease bit NOT NULL DEFAULT 0);
CREATE TABLE WF_TrackDetail (TrackDetailId int IDENTITY(1,1) NOT NULL PRIMARY KEY, TrackId int NULL, UserId int NULL,
    StepNumber int NOT NULL DEFAULT 0, UserTypeId int NOT NULL DEFAULT 0, Skippable bit NOT NULL DEFAULT 0, IsRecommandOnly bit NOT NULL DEFAULT 0);
CREATE TABLE WF_TrackLevels (TrackLevelId int IDENTITY(1,1) NOT NULL PRIMARY KEY, TrackId int NOT NULL, LevelCode tinyint NOT NULL);
CREATE TABLE WF_TrackGeneralTypes (TrackGeneralTypeId int IDENTITY(1,1) NOT NULL PRIMARY KEY, TrackId int NOT NULL, GeneralTypeCode tinyint NOT NULL);
CREATE TABLE WF_TrackNationalities (TrackNationalityId int IDENTITY(1,1) NOT NULL PRIMARY KEY, TrackId int NOT NULL, NationalityCode int NOT NULL);
CREATE TABLE WF_TrackMaxDays (TrackMaxDaysId int IDENTITY(1,1) NOT NULL PRIMARY KEY, TrackId int NOT NULL, MinDaysCount int NULL, MaxDaysCount int NULL);
CREATE TABLE WF_TrackMaxDaysDetail (TrackMaxDaysDetailId int IDENTITY(1,1) NOT NULL PRIMARY KEY, TrackMaxDaysId int NOT NULL,
    StepNumber int NOT NULL, UserTypeId int NOT NULL, UserId int NULL, Skippable bit NOT NULL DEFAULT 0);
CREATE TABLE WF_UserTrackNotification (UserTrackNotificationId int IDENTITY(1,1) NOT NULL PRIMARY KEY, TrackId int NOT NULL,
    RequestTypeId int NOT NULL, UserId int NOT NULL, RecieveEmailNotifications bit NOT NULL DEFAULT 0, RecieveMobileNotifications bit NOT NULL DEFAULT 0);
CREATE TABLE WF_EmployeeTrack (EmployeeCode int NOT NULL, TrackId int NULL);
CREATE TABLE WF_OtherEmployeeTrack (EmployeeCode int NOT NULL, TrackId int NULL);

-- Vacation requests (a combined request's vacations share UnitNumber), their signatures and the
-- clearance (disclaimer) signatures that follow an approved vacation.
CREATE TABLE WF_VacationRequest (VacationRequestId bigint NULL, UnitNumber float NOT NULL DEFAULT 0, EmployeeId int NOT NULL DEFAULT 0,
    VacationTypeId tinyint NULL, MainType tinyint NOT NULL DEFAULT 0, DaysCount int NOT NULL DEFAULT 0, FromDate datetime NULL,
    FromDateHijri nvarchar(20) NULL, ToDate datetime NULL, ToDateHijri nvarchar(20) NULL, ReplacementEmployeeCode int NULL, MissionPlaceCode int NULL,
    Comment nvarchar(max) NULL, AddBy int NULL, AddDate datetime NULL, AddDateHijri nvarchar(20) NULL, TrackCode int NOT NULL DEFAULT 0,
    DepartmentApproval tinyint NOT NULL DEFAULT 0, Canceled bit NOT NULL DEFAULT 0, IsHaveDisclaimer bit NOT NULL DEFAULT 0,
    IsBridge bit NOT NULL DEFAULT 0, HRApproval tinyint NOT NULL DEFAULT 0, DisclaimerTrackCode int NULL, DisclaimerDepartmentApproval tinyint NULL,
    CancelRequestNumber bigint NULL);
CREATE TABLE WF_VacationRequestSignature (VacationRequestSignatureId bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    VacationRequestId bigint NOT NULL DEFAULT 0, UserId int NOT NULL DEFAULT 0, UserTypeCode int NULL, Approved tinyint NOT NULL DEFAULT 0,
    SignatureDate datetime NULL, SignatureTime nvarchar(20) NULL, StepNumber int NOT NULL DEFAULT 0, Turn tinyint NOT NULL DEFAULT 0,
    SignatureDateHijri nvarchar(20) NULL, SignatureComment nvarchar(max) NULL, SignatureCommentInverse nvarchar(max) NULL);
CREATE TABLE WF_DisclaimerRequestSignature (DisclaimerRequestSignatureId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    RequestCode int NOT NULL DEFAULT 0, RequestTypeId int NOT NULL DEFAULT 0, UserCode int NOT NULL DEFAULT 0, UserTypeCode int NULL,
    StepNumber int NOT NULL DEFAULT 0, Turn tinyint NOT NULL DEFAULT 0, Approved tinyint NOT NULL DEFAULT 0, SignatureDate datetime NULL,
    SignatureDateHijri nvarchar(20) NULL, SignatureTime nvarchar(20) NULL, SignatureComment nvarchar(max) NULL,
    SignatureCommentInverse nvarchar(max) NULL, AmountRemaining float NULL);

-- Loan requests (MainType 0 a loan, 1 the cancellation of one), installments and attachments
CREATE TABLE WF_LoanRequest (LoanRequestId bigint IDENTITY(1,1) NOT NULL PRIMARY KEY, TrackCode int NULL, EmployeeId int NOT NULL,
    RequestDate datetime NOT NULL, RequestDateHijri nvarchar(20) NULL, NumberOfInstallments int NULL DEFAULT 0, LoanAmount float NOT NULL DEFAULT 0,
    RequestReason nvarchar(max) NULL, RecordAddBy int NULL, RecordAddDate datetime NULL, HRApprovalComment nvarchar(max) NULL,
    DepartmentApproval int NULL, HRApproval int NULL, Closed bit NULL, GuarantorCode int NULL, LoanTypeCode int NULL,
    MainType tinyint NOT NULL DEFAULT 0, CancelRequestNumber bigint NULL);
CREATE TABLE WF_LoanRequestSignature (LoanRequestSignatureId int IDENTITY(1,1) NOT NULL PRIMARY KEY, LoanRequestId bigint NOT NULL,
    UserId int NOT NULL, UserTypeCode int NULL, Approved int NULL, SignatureDate datetime NULL, SignatureDateHijri nvarchar(20) NULL,
    SignatureTime nvarchar(20) NULL, SignatureComment nvarchar(max) NULL);
CREATE TABLE WF_LoanTypeDetials (LoanTypeCode int NOT NULL, GuarantorApprovalRequired bit NOT NULL DEFAULT 0);
CREATE TABLE WF_LoanRequestSplitDetail (LoanRequestSplitDetailId int IDENTITY(1,1) NOT NULL PRIMARY KEY, LoanRequestId bigint NOT NULL,
    InstallmentDate datetime NULL, Amount float NULL);
CREATE TABLE WF_RequestsFile (RequestFileCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, RequestId bigint NOT NULL, RequestTypeCode int NOT NULL,
    FileName nvarchar(500) NULL);

-- Penalty, permission, new-hire, promotion and resignation requests
CREATE TABLE WF_PenaltyRequest (PenaltyRequestCode int NOT NULL PRIMARY KEY, EmployeeCode int NOT NULL, PenaltyDate datetime NULL,
    PenaltyDateHijri nvarchar(20) NULL, PenaltyCode int NOT NULL, Comment nvarchar(max) NULL, Closed bit NULL, TrackCode int NULL,
    CreatedBy int NULL, CreationDate datetime NULL, CreationDateHijri nvarchar(20) NULL, DepartmentApproval int NULL, HRApproval int NULL,
    HRApprovalUserCode int NULL, HRApprovalDate datetime NULL, HRApprovalDateHijri nvarchar(20) NULL, HRApprovalComment nvarchar(max) NULL,
    PenaltyRepeat int NULL, DiscountByDay decimal(18,3) NULL, DiscountByValue decimal(18,3) NULL, MovePenaltyToNextMonth bit NULL,
    DiscountByDayNextMonth decimal(18,3) NULL, DiscountByValueNextMonth decimal(18,3) NULL);
CREATE TABLE WF_PenaltyRequestSignature (PenaltyRequestSignatureCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, PenaltyRequestCode int NOT NULL,
    UserCode int NOT NULL, UserTypeCode int NULL, SignatureDate datetime NULL, SignatureTime nvarchar(20) NULL);
CREATE TABLE WF_MissionPlace (MissionPlaceCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE WF_MissionPlaceLevel (MissionPlaceCode int NOT NULL, LevelCode tinyint NOT NULL, Amount float NULL);
CREATE TABLE WF_PermissionRequest (PermissionRequestId bigint NOT NULL PRIMARY KEY, EmployeeId int NOT NULL, TimePermissionCode int NULL,
    ComeLateOrOutEarly int NULL, MissionPlaceCode int NULL, PermissionsDate datetime NULL, PermissionsDateHijri nvarchar(20) NULL,
    TimeFrom nvarchar(20) NULL, TimeTo nvarchar(20) NULL, TotalMinutes int NULL, Reason nvarchar(max) NULL, AddDate datetime NULL, TrackCode int NULL,
    Closed bit NULL, DepartmentApproval int NULL, HRApproval int NULL);
CREATE TABLE WF_PermissionRequestSignature (PermissionRequestSignatureId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    PermissionRequestId bigint NOT NULL, UserId int NOT NULL, UserTypeCode int NULL, SignatureDate datetime NULL, SignatureTime nvarchar(20) NULL);
CREATE TABLE WF_NewHireRequest (NewHireRequestCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, EmployeeCode int NULL, Name nvarchar(200) NULL,
    Arabic_Name nvarchar(200) NULL, CreationDate datetime NOT NULL, ContractDate datetime NULL, TrackCode int NULL, Closed bit NULL,
    TotalSalary float NULL, LocationCode tinyint NULL, DivisionCode nvarchar(20) NULL, DepartmentCode nvarchar(20) NULL,
    SectionCode nvarchar(20) NULL, PositionCode nvarchar(20) NULL, EmployeeImage nvarchar(max) NULL, DepartmentApproval int NULL);
CREATE TABLE WF_NewHireRequestSignature (NewHireRequestSignatureCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, NewHireRequestCode int NOT NULL,
    UserCode int NOT NULL, UserTypeCode int NULL, SignatureDate datetime NULL, SignatureTime nvarchar(20) NULL);
CREATE TABLE WF_PromotionRequest (PromotionRequestCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, EmployeeCode int NOT NULL,
    PromotionReasonCode int NULL, DepartmentCode nvarchar(20) NULL, SectionCode nvarchar(20) NULL, PositionCode nvarchar(20) NULL,
    CurrentPositionCode nvarchar(20) NULL, LevelCode tinyint NULL, OldLevelCode tinyint NULL, Comment nvarchar(max) NULL,
    CreationDate datetime NOT NULL, EffectDate datetime NULL, TrackCode int NULL, Closed bit NULL, DepartmentApproval int NULL);
CREATE TABLE WF_PromotionRequestDetail (PromotionRequestCode int NOT NULL, BandCode int NOT NULL, OldAmount float NOT NULL DEFAULT 0,
    NewAmount float NOT NULL DEFAULT 0);
CREATE TABLE WF_PromotionRequestSignature (PromotionRequestSignatureCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, PromotionRequestCode int NOT NULL,
    UserCode int NOT NULL, UserTypeCode int NULL, SignatureDate datetime NULL);
CREATE TABLE WF_ResignationRequest (ResignationRequestCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, EmployeeCode int NOT NULL,
    PostingDate datetime NULL, ResignationDate datetime NULL, ResignationCode int NULL, Comment nvarchar(max) NULL, Closed bit NULL,
    TrackCode int NULL, DisclaimerTrackCode int NULL, DepartmentApproval int NULL);
CREATE TABLE WF_ResignationRequestSignature (ResignationRequestSignatureCode int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ResignationRequestCode int NOT NULL, UserCode int NOT NULL, UserTypeCode int NULL, Approved tinyint NULL, SignatureDate datetime NULL,
    SignatureComment nvarchar(max) NULL);

-- The other request tables, as far as the pending-request checks of a track read them (the
-- track, the department approval (0 waiting) and, for overtime and rest-day compensation, the
-- final approval's track and state), and those the workflow wipe clears (without an existence check).
CREATE TABLE WF_MasterRequests (MasterRequestCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, RequestTypeId int NULL, TrackCode int NULL,
    DepartmentApproval int NULL);
CREATE TABLE WF_MasterRequestsSignature (MasterRequestCode int NOT NULL, UserId int NULL);
CREATE TABLE WF_TargetRequest (TargetRequestCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, MasterRequestCode int NOT NULL,
    MeasureSettingAssignationCode int NULL);
CREATE TABLE WF_PromotionRequestCondition (Id int NULL);
CREATE TABLE WF_VacationRequestDetail (Id int NULL);
CREATE TABLE WF_CasualRequestSignature (Id int NULL);
CREATE TABLE WF_CasualRequest (Id int NULL, TrackCode int NULL, DepartmentApproval int NULL);
CREATE TABLE WF_CasualRequestSection (Id int NULL);
CREATE TABLE WF_ChangeDayoffRequestSignature (Id int NULL);
CREATE TABLE WF_ChangeDayoffRequest (Id int NULL, TrackCode int NULL, DepartmentApproval int NULL, EmployeeId int NULL, NewDayOffDate datetime NULL);
CREATE TABLE WF_Keeping (Id int NULL);
CREATE TABLE WF_EmployeesExperiences (Id int NULL);
CREATE TABLE WF_SalaryDetail (Id int NULL);
CREATE TABLE WF_NewHireRequestFiles (Id int NULL);
CREATE TABLE WF_NewHireRequestCondition (Id int NULL);
CREATE TABLE WF_OverTimeRequestSignature (Id int NULL);
CREATE TABLE WF_OverTimeRequestFinalSignature (Id int NULL);
CREATE TABLE WF_OverTimeRequestDetails (Id int NULL);
CREATE TABLE WF_OverTimeRequest (Id int NULL, TrackCode int NULL, DepartmentApproval int NULL, FinalTrackCode int NULL, FinalApproval int NULL);
CREATE TABLE WF_AirTicketOfferFile (Id int NULL);
CREATE TABLE WF_AirTicketOffer (Id int NULL);
CREATE TABLE WF_AirTicketRequestSignature (Id int NULL);
CREATE TABLE WF_AirTicketRequest (Id int NULL, TrackCode int NULL, DepartmentApproval int NULL);
CREATE TABLE WF_FingerPrintRequestSignature (Id int NULL);
CREATE TABLE WF_FingerPrintRequest (Id int NULL, TrackCode int NULL, DepartmentApproval int NULL);
CREATE TABLE WF_StaffReplacement (Id int NULL);
CREATE TABLE WF_NewEmployeesRequestSignature (Id int NULL);
CREATE TABLE WF_NewEmployeesRequest (Id int NULL, TrackCode int NULL, DepartmentApproval int NULL);
CREATE TABLE WF_OverTimeSymphonyRequestSignature (Id int NULL);
CREATE TABLE WF_OverTimeSymphonyRequest (Id int NULL);
CREATE TABLE WF_CompensationRequestForADayOfRestSignature (Id int NULL);
CREATE TABLE WF_CompensationRequestFinalDayRestSignature (Id int NULL);
CREATE TABLE WF_CompensationRequestForADayOfRest (Id int NULL, TrackCode int NULL, DepartmentApproval int NULL, FinalTrackCode int NULL,
    FinalApproval int NULL);

-- Vendors and customers
CREATE TABLE WF_Vendor (VendorCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL);
CREATE TABLE WF_Customer (CustomerCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL);

-- Finger areas (FingerArea itself is in 01_common.sql): the polygons' points where employees may
-- register attendance, the employees and projects of each, and the check-in log that keeps a used
-- area from being deleted.
CREATE TABLE FingerAreaPoint (FingerAreaPointCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, FingerAreaCode int NOT NULL,
    Latitude float NOT NULL, Longitude float NOT NULL);
CREATE TABLE FingerAreaEmployee (FingerAreaEmployeeCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, FingerAreaCode int NOT NULL, EmployeeCode int NOT NULL);
CREATE TABLE FingerAreaProjectDetail (FingerAreaProjectDetailCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, FingerAreaCode int NOT NULL,
    ProjectContractCode int NOT NULL);
CREATE TABLE FingerAreaCheckPointLogs (FingerAreaCheckPointLogCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, FingerAreaCode int NOT NULL,
    EmployeeCode int NOT NULL, CheckDate datetime NULL);

-- Settings: overtime types (time band, pay and balance factors), letter types and authorities,
-- task-force directions and the projects of contracts.
CREATE TABLE WF_OvertimeType (OvertimeTypeCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL,
    FromTime time NULL, ToTime time NULL, Factor float NULL, BalanceFactor float NULL);
CREATE TABLE WF_letterTypes (letterTypeCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE WF_LetterAuthority (LetterAuthorityCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE WF_TaskForceDirection (TaskForceDirectionCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE ProjectContract (ProjectContractCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, ContractCode int NOT NULL,
    Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
