-- Tables, columns and procedures of BLL.Common (002): the common dbo tables (employees, the
-- organisation, security users, reports, settings, attendance closing), what the print-data,
-- lookup and wipe jobs read, and the client and payroll databases' tables, which live here too.

-- Organisation and employees
CREATE TABLE Employees (EmployeeCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL,
    EMail nvarchar(200) NULL, Sex bit NULL, EmployeeGuide nvarchar(100) NULL, HiringDate datetime NULL, Active tinyint NULL,
    HRStatusCode tinyint NULL, LocationCode tinyint NULL, DivisionCode nvarchar(20) NULL, DepartmentCode nvarchar(20) NULL,
    SectionCode nvarchar(20) NULL, PositionCode nvarchar(20) NULL, LevelCode tinyint NULL, CityCode int NULL,
    TotalSalary float NULL, ProbationDate datetime NULL, ContractDate datetime NULL, ContractExpireDate datetime NULL,
    ContractCode tinyint NULL, NationalityCode int NULL, ResignationDate datetime NULL, GeneralTypeCode tinyint NULL,
    IdNumber nvarchar(50) NULL, IDpolice_station nvarchar(200) NULL, Mobile nvarchar(50) NULL, ArabicFullAddress nvarchar(500) NULL,
    SpecialID nvarchar(50) NULL);
CREATE TABLE EmployeesExtend (EmployeeExtendCode int NOT NULL PRIMARY KEY, SalaryPayWayCode tinyint NULL, ResidenceJob nvarchar(200) NULL);
CREATE TABLE GeneralTypes (GeneralTypeCode tinyint NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE Location (LocationCode tinyint NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL, ManagerCode int NULL);
CREATE TABLE Divisions (DivisionCode nvarchar(20) NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL,
    MandatoryLocation tinyint NULL);
CREATE TABLE Departments (DepartmentCode nvarchar(20) NOT NULL PRIMARY KEY, DivisionCode nvarchar(20) NULL,
    Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL, ManagerCode int NULL);
CREATE TABLE Sections (SectionCode nvarchar(20) NOT NULL PRIMARY KEY, DepartmentCode nvarchar(20) NULL,
    Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL, ManagerCode int NULL);
CREATE TABLE Positions (PositionCode nvarchar(20) NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL,
    MinimumSalary float NULL, MaximumSalary float NULL, Budget int NULL, Actual int NULL);
CREATE TABLE Levels (LevelCode tinyint NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE Cities (CityCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE HRStatus (HRStatusCode tinyint NOT NULL PRIMARY KEY, HRActive tinyint NOT NULL DEFAULT 1);
CREATE TABLE Salary_Details (EmployeeCode int NOT NULL, BandCode int NOT NULL, Amount float NULL, PRIMARY KEY (EmployeeCode, BandCode));
CREATE TABLE Basis (BandCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL,
    SystemEffect int NULL, ShowInAssignmentRequest bit NULL);
CREATE TABLE Contract (ContractCode tinyint NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL,
    ShowInAssignmentRequest bit NOT NULL DEFAULT 0, ShowHomeInstitutionInNewHire bit NOT NULL DEFAULT 0,
    ShowFacultyInNewHire bit NOT NULL DEFAULT 0, ShowDeanNameInNewHire bit NOT NULL DEFAULT 0,
    ShowNumberOfMandateDayInNewHire bit NOT NULL DEFAULT 0);
CREATE TABLE Establishments (EstablishmentCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE HealthInsuranceTypes (HealthInsuranceTypeCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE ResidenceTypes (ResidenceTypeCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE Company (CompanyName nvarchar(200) NULL, CompanyArabicName nvarchar(200) NULL);

-- Settings
CREATE TABLE ConfigParameter (ConfigKey nvarchar(100) NOT NULL PRIMARY KEY, ConfigValue nvarchar(max) NULL,
    ConfigCategoryCode int NOT NULL DEFAULT 0, ModifiedBy int NULL);

-- Security
CREATE TABLE SecurityUser (SecurityUserCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, SecurityGroupCode int NOT NULL DEFAULT 0,
    UserName nvarchar(100) NULL, Password nvarchar(200) NULL, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL,
    IsAdmin bit NOT NULL DEFAULT 0, IsActive bit NOT NULL DEFAULT 1, IsEditable bit NOT NULL DEFAULT 1,
    IsGeneral bit NOT NULL DEFAULT 0, IsHr bit NOT NULL DEFAULT 0, IsFirstLogin bit NOT NULL DEFAULT 0,
    RecruitResponsibleInterview bit NOT NULL DEFAULT 0, EmployeeCode int NULL, UserTypeCode int NULL, Email nvarchar(200) NULL,
    RecieveEmailNotifications bit NOT NULL DEFAULT 0, RecieveWhatsAppNotifications bit NOT NULL DEFAULT 0,
    Mobile nvarchar(50) NULL, Lang nvarchar(10) NULL, MobileLang nvarchar(10) NULL, Skin nvarchar(50) NULL,
    SecurityLevel int NOT NULL DEFAULT 0, UserImage nvarchar(max) NULL, SignaturePhoto nvarchar(max) NULL,
    RandomPasswordStatus int NOT NULL DEFAULT 0, ClientUserCode int NULL);
CREATE TABLE SecurityGroup (SecurityGroupCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE SecurityGroupDetail (SecurityGroupID int NOT NULL, PrivilegeID int NOT NULL, PRIMARY KEY (SecurityGroupID, PrivilegeID));
CREATE TABLE SecurityUserDetail (SecurityUserID int NOT NULL, PrivilegeID int NOT NULL, PRIMARY KEY (SecurityUserID, PrivilegeID));
CREATE TABLE SecurityUserLocation (SecurityUserCode int NOT NULL, LocationCode tinyint NOT NULL, PRIMARY KEY (SecurityUserCode, LocationCode));
CREATE TABLE SecurityUserEmployee (SecurityUserCode int NOT NULL, EmployeeCode int NOT NULL, LocationCode tinyint NOT NULL,
    FullOption bit NULL, PRIMARY KEY (SecurityUserCode, EmployeeCode, LocationCode));
CREATE TABLE SecurityUserSection (SecurityUserCode int NOT NULL, SectionCode nvarchar(20) NOT NULL, LocationCode tinyint NULL,
    FullOption bit NULL, Salaries bit NULL);
CREATE TABLE SecurityUserBranch (SecurityUserCode int NOT NULL, BranchCode int NOT NULL, IsConsolidated bit NOT NULL DEFAULT 0,
    PRIMARY KEY (SecurityUserCode, BranchCode));
CREATE TABLE SecUserGeneralType (SecurityUserCode int NOT NULL, GeneralTypeCode tinyint NOT NULL, PRIMARY KEY (SecurityUserCode, GeneralTypeCode));
CREATE TABLE SecurityUserEmailNotification (SecurityUserCode int NOT NULL, EmailTemplateTypeCode int NOT NULL,
    PRIMARY KEY (SecurityUserCode, EmailTemplateTypeCode));
CREATE TABLE SecurityUserFavoriteMenu (SecurityUserCode int NOT NULL, MenuCode int NOT NULL, PRIMARY KEY (SecurityUserCode, MenuCode));
CREATE TABLE DefaultPagesForParentMenu (SecurityUserCode int NOT NULL, ParentMenuCode int NOT NULL, MenuCode int NOT NULL,
    PRIMARY KEY (SecurityUserCode, ParentMenuCode));
CREATE TABLE UserType (UserTypeCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE MobileDevice (MobileDeviceCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, SecurityUserCode int NOT NULL);
CREATE TABLE SecurityUserAuthority (SecurityUserCode int NOT NULL);
CREATE TABLE SecurityLoginLog (SecurityUserCode int NOT NULL);
CREATE TABLE AuditAction (UserCode int NOT NULL);
CREATE TABLE AC_SecurityUserExportAuthority (SecurityUserCode int NOT NULL);
CREATE TABLE AC_SecurityUserTemplate (SecurityUserCode int NOT NULL);
CREATE TABLE AC_SecurityUserLevel (SecurityUserCode int NOT NULL);
CREATE TABLE AC_SecurityUserTransType (SecurityUserCode int NOT NULL);
-- Branches of the client database: the central login accounts and the branch list.
CREATE TABLE ClientSecurityUser (ClientUserCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, UserName nvarchar(100) NULL,
    Password nvarchar(200) NULL, IsActive bit NOT NULL DEFAULT 1, DefaultBranchId int NULL);
CREATE TABLE Branches (BranchId int NOT NULL PRIMARY KEY, ClientCode int NULL, Name nvarchar(200) NULL, NameAr nvarchar(200) NULL,
    ServerName nvarchar(200) NULL, DatabaseName nvarchar(200) NULL, _password nvarchar(100) NULL, IsVisible bit NOT NULL DEFAULT 1);
CREATE TABLE Branch (BranchCode int NOT NULL PRIMARY KEY, ServerName nvarchar(200) NULL, DataBaseName nvarchar(200) NULL);

-- Attendance and payroll
CREATE TABLE TimeSheet (EmployeeCode int NOT NULL, PYear smallint NOT NULL, Period tinyint NOT NULL, PRIMARY KEY (EmployeeCode, PYear, Period));
CREATE TABLE CloseAttendance (CloseAttendanceCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, SectionCode nvarchar(20) NULL,
    Period tinyint NOT NULL, PYear smallint NOT NULL, CreatedBy int NOT NULL, CreationDate datetime NOT NULL);
CREATE TABLE CloseAttendanceDetail (CloseAttendanceCode int NOT NULL, EmployeeCode int NOT NULL, PRIMARY KEY (CloseAttendanceCode, EmployeeCode));
CREATE TABLE UserModifyAttendance (UserModifyAttendanceCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, SecurityUserCode int NOT NULL,
    CreatedBy int NOT NULL, CreationDate datetime NOT NULL, ModifiedBy int NULL, ModificationDate datetime NULL);
CREATE TABLE PaySlipNotification (PYear smallint NOT NULL, Period tinyint NOT NULL, PRIMARY KEY (PYear, Period));
CREATE TABLE Closing (PYear int NOT NULL, Period tinyint NOT NULL, PRIMARY KEY (PYear, Period));
CREATE TABLE MultiClose (PYear int NOT NULL, Period tinyint NOT NULL);
CREATE TABLE HolidaysMap (DayDate datetime NOT NULL);
CREATE TABLE DayOffMap (EmployeeCode int NOT NULL, DayDate datetime NOT NULL);

-- Vacation balances per employee and year, by month (01..12): balance, allowance, consumed, discounted.
CREATE TABLE VacationDue (EmployeeCode int NOT NULL, PYear int NOT NULL, Open_Balanc float NULL, PYB2 float NULL, PYB3 float NULL, PYB4 float NULL,
    PRIMARY KEY (EmployeeCode, PYear));
CREATE ALIAS VacationDueMonthColumns AS $$
void add(java.sql.Connection c) throws java.sql.SQLException
{
    String[] kinds = {"AnnualBalance", "Annual", "ConsumeAnnual", "DiscountAnnual", "DayoffBalance", "Dayoff", "ConsumeDayoff",
        "DiscountDayoff", "HolidayBalance", "FourthBalance", "ConsumeFourth", "DiscountFourth"};
    try (java.sql.Statement s = c.createStatement())
    {
        for (String k : kinds)
            for (int m = 1; m <= 12; m++)
                s.execute("ALTER TABLE VacationDue ADD COLUMN IF NOT EXISTS " + k + (m < 10 ? "0" : "") + m + " float NULL");
    }
}
$$;
CALL VacationDueMonthColumns();
DROP ALIAS VacationDueMonthColumns;
-- One row per employee and month: opening (P), total (T) and monthly due of each kind.
CREATE TABLE VacationsBalances (EmployeeCode int NOT NULL, PYear int NOT NULL, Period int NOT NULL,
    PAnnual float NULL, TAnnual float NULL, DueAnnual float NULL, PDayOff float NULL, TDayOff float NULL, DueDayOff float NULL,
    PHolidays float NULL, THolidays float NULL, DueHolidays float NULL, POther float NULL, TOther float NULL, DueOther float NULL,
    PRIMARY KEY (EmployeeCode, PYear, Period));

-- Emp_GetDayOffAndHoliday(start, end, employee): the days in the range that are holidays or the
-- employee's days off (a day counted once).
CREATE ALIAS Emp_GetDayOffAndHoliday AS $$
java.sql.ResultSet count(java.sql.Connection c, String start, String end, String employeeCode) throws java.sql.SQLException
{
    java.sql.PreparedStatement p = c.prepareStatement("SELECT CAST(COUNT(DISTINCT d) AS int) AS AffectedDayCount FROM (SELECT CAST(DayDate AS date) d FROM HolidaysMap"
        + " UNION SELECT CAST(DayDate AS date) FROM DayOffMap WHERE EmployeeCode = ?) x WHERE d BETWEEN ? AND ?");
    p.setObject(1, employeeCode == null ? null : Integer.valueOf(employeeCode.trim()));
    p.setObject(2, start == null ? null : java.time.LocalDate.parse(start.trim().replace('/', '-').substring(0, 10)));
    p.setObject(3, end == null ? null : java.time.LocalDate.parse(end.trim().replace('/', '-').substring(0, 10)));
    return p.executeQuery();
}
$$;

-- Setups
CREATE TABLE CandidacySetup (CandidacySetupCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL,
    CandidacyTypeCode int NOT NULL, AnnualMonthly tinyint NOT NULL, Year int NULL, FromDate datetime NOT NULL, ToDate datetime NOT NULL);
CREATE TABLE CandidacySetupMonth (CandidacySetupCode int NOT NULL, Month int NOT NULL, PRIMARY KEY (CandidacySetupCode, Month));
CREATE TABLE EmployeeFiltering (EmployeeFiltersId int IDENTITY(1,1) NOT NULL PRIMARY KEY, TypeCode tinyint NOT NULL, ReferenceId int NOT NULL,
    FromLocationCode tinyint NULL, ToLocationCode tinyint NULL, LocationCodes nvarchar(max) NULL,
    FromDivisionCode nvarchar(20) NULL, ToDivisionCode nvarchar(20) NULL, DivisionCodes nvarchar(max) NULL,
    FromDepartmentCode nvarchar(20) NULL, ToDepartmentCode nvarchar(20) NULL, DepartmentCodes nvarchar(max) NULL,
    FromSectionCode nvarchar(20) NULL, ToSectionCode nvarchar(20) NULL, SectionCodes nvarchar(max) NULL,
    FromPositionCode nvarchar(20) NULL, ToPositionCode nvarchar(20) NULL, PositionCodes nvarchar(max) NULL,
    FromLevelCode tinyint NULL, ToLevelCode tinyint NULL, LevelCodes nvarchar(max) NULL, SalaryPayWayCode tinyint NULL,
    FromHiringDate datetime NULL, ToHiringDate datetime NULL, FromProbationDate datetime NULL, ToProbationDate datetime NULL,
    FromContractDate datetime NULL, ToContractDate datetime NULL, FromContractExpireDate datetime NULL, ToContractExpireDate datetime NULL,
    IsActive bit NOT NULL DEFAULT 0);
-- The owners of saved filters (EmployeeFilteringRepository.UpdateEmployeeConditions).
CREATE TABLE NotificationTemplateType (NotificationTemplateTypeCode int NOT NULL PRIMARY KEY, NotificationTypeCondition nvarchar(max) NULL);
CREATE TABLE FingerArea (FingerAreaCode int NOT NULL PRIMARY KEY, AreaConditions nvarchar(max) NULL);
CREATE TABLE CircularsDecision (CircularsDecisionCode int NOT NULL PRIMARY KEY, EmployeeFilter nvarchar(max) NULL);
CREATE TABLE CircularsDecisionEmployee (CircularsDecisionCode int NOT NULL, EmployeeCode int NOT NULL, IsRead bit NULL,
    IsActive bit NULL, IsSent bit NULL);

-- Notifications
CREATE TABLE MobileNotificationType (MobileNotificationTypeCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL);
CREATE TABLE MobileNotificationTemplate (MobileNotificationTemplateCode int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    MobileNotificationTypeCode int NOT NULL, RequestTypeCode int NULL);
CREATE TABLE EmailTemplateType (EmailTemplateTypeCode int NOT NULL PRIMARY KEY, AppModuleCode int NOT NULL);
CREATE TABLE Notification (NotificationCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, NotificationTypeCode int NOT NULL,
    EntityCode int NULL, Subject nvarchar(500) NULL, Body nvarchar(max) NULL, NotificationUrl nvarchar(500) NULL,
    CreatedBy int NULL, CreationDate datetime NULL);
CREATE TABLE NotificationUser (NotificationCode int NOT NULL, UserCode int NOT NULL, IsReaded bit NOT NULL DEFAULT 0,
    PRIMARY KEY (NotificationCode, UserCode));
CREATE TABLE EmailNotificationLog (EmailNotificationLogCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, TransactionCode nvarchar(100) NULL,
    ToUsers nvarchar(max) NULL, CCUsers nvarchar(max) NULL, Status bit NOT NULL, ErrorMessage nvarchar(max) NULL,
    AppModuleCode int NULL, RequestTypeId int NULL, CreationDate datetime NOT NULL, CreatedBy int NULL);

-- Background images of the client database
CREATE TABLE BackgroundEvent (Code int IDENTITY(1,1) NOT NULL PRIMARY KEY, DateFtom datetime NOT NULL, DateTo datetime NOT NULL,
    FileName nvarchar(500) NULL, ClientCode int NOT NULL);

-- Reports
CREATE TABLE Reports (ReportCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, ReportName nvarchar(200) NULL, ReportNameEn nvarchar(200) NULL,
    Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL, SecurityPrivilegeCode int NULL);
CREATE TABLE ReportsAppModule (ReportCode int NOT NULL, AppModuleCode int NOT NULL, PRIMARY KEY (ReportCode, AppModuleCode));
CREATE TABLE ReportsClient (ReportCode int NOT NULL, ClientCode int NOT NULL, PRIMARY KEY (ReportCode, ClientCode));
CREATE TABLE ReportsExceptCountry (ReportCode int NOT NULL, ReportCountryCode int NOT NULL, PRIMARY KEY (ReportCode, ReportCountryCode));
CREATE TABLE ReportsFormula (ReportCode int NOT NULL, ReportVariableFormulaCode int NOT NULL, PRIMARY KEY (ReportCode, ReportVariableFormulaCode));
CREATE TABLE ReportsGroup (ReportGroupCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE ReportCountry (ReportCountryCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE Parameter (ParameterCode int NOT NULL PRIMARY KEY, ParameterName nvarchar(200) NULL, DescriptionAr nvarchar(200) NULL,
    DescriptionEn nvarchar(200) NULL, DataType nvarchar(50) NULL, IsString bit NOT NULL DEFAULT 0, LookupTableId int NULL);
CREATE TABLE ParameterReport (ReportCode int NOT NULL, ParameterCode int NOT NULL, IsRequired bit NOT NULL DEFAULT 0,
    DisplayMultiSelect bit NOT NULL DEFAULT 0, DefaultValueFrom nvarchar(200) NULL, DefaultValueTo nvarchar(200) NULL,
    SelectionTable int NULL, PRIMARY KEY (ReportCode, ParameterCode));
CREATE TABLE LookupTable (LookupTableId int NOT NULL PRIMARY KEY, TableName nvarchar(200) NULL, ControllerName nvarchar(200) NULL,
    ActionName nvarchar(200) NULL, DataValueField nvarchar(200) NULL, DataTextFieldEn nvarchar(200) NULL,
    DataTextFieldAr nvarchar(200) NULL, CategoryCode int NULL);
CREATE TABLE ReportVariableFormula (ReportVariableFormulaCode int NOT NULL PRIMARY KEY);
CREATE TABLE ReportSortTable (ReportSortTableCode int NOT NULL PRIMARY KEY);
CREATE TABLE ReportGroupTable (ReportGroupTableCode int NOT NULL PRIMARY KEY);
CREATE TABLE ReportGroupColumn (ReportGroupColumnCode int NOT NULL PRIMARY KEY);

-- Inventory, vendors and customers
CREATE TABLE INV_Stores (StoreCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL);
CREATE TABLE INV_ItemUnits (UnitCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL);
CREATE TABLE INV_Items (ItemCode int NOT NULL PRIMARY KEY, UnitCode int NULL, Name nvarchar(200) NULL);
CREATE TABLE INV_StoreItemsData (StoreCode int NOT NULL, ItemCode int NOT NULL, ActualBalance float NULL, PRIMARY KEY (StoreCode, ItemCode));
CREATE TABLE WF_Vendor (VendorCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL);
CREATE TABLE WF_Customer (CustomerCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL);

-- Workflow: request types, statuses, tracks and the request tables the print-data and wipe jobs use
CREATE TABLE WF_RequestType (RequestTypeId int NOT NULL PRIMARY KEY, RequestTypeName nvarchar(200) NULL, RequestTypeNameEn nvarchar(200) NULL,
    EmployeeFilter nvarchar(max) NULL, DisplayUserName tinyint NULL);
CREATE TABLE WF_RequestStatus (RequestStatusId int NOT NULL PRIMARY KEY, RequestStatusName nvarchar(200) NULL, RequestStatusNameEn nvarchar(200) NULL);
CREATE TABLE WF_Track (TrackId int NOT NULL PRIMARY KEY, TrackName nvarchar(200) NULL, TrackNameEn nvarchar(200) NULL, EmployeeFilter nvarchar(max) NULL);
CREATE TABLE WF_TrackDetail (TrackDetailId int IDENTITY(1,1) NOT NULL PRIMARY KEY, TrackId int NULL, UserId int NULL);
CREATE TABLE WF_EmployeeTrack (EmployeeCode int NOT NULL, TrackId int NULL);
CREATE TABLE WF_OtherEmployeeTrack (EmployeeCode int NOT NULL, TrackId int NULL);
CREATE TABLE WF_MasterRequests (MasterRequestCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, RequestTypeId int NULL);
CREATE TABLE WF_MasterRequestsSignature (MasterRequestCode int NOT NULL, UserId int NULL);
CREATE TABLE WF_TargetRequest (TargetRequestCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, MasterRequestCode int NOT NULL,
    MeasureSettingAssignationCode int NULL);
CREATE TABLE WF_LoanRequest (LoanRequestId bigint NOT NULL PRIMARY KEY, TrackCode int NULL, EmployeeId int NOT NULL,
    RequestDate datetime NOT NULL, RequestDateHijri nvarchar(20) NULL, NumberOfInstallments int NOT NULL DEFAULT 0,
    LoanAmount float NOT NULL DEFAULT 0, RequestReason nvarchar(max) NULL, RecordAddBy int NULL, RecordAddDate datetime NULL,
    HRApprovalComment nvarchar(max) NULL, DepartmentApproval int NULL, HRApproval int NULL, Closed bit NULL,
    GuarantorCode int NULL, LoanTypeCode int NULL);
CREATE TABLE WF_LoanRequestSignature (LoanRequestSignatureId int IDENTITY(1,1) NOT NULL PRIMARY KEY, LoanRequestId bigint NOT NULL,
    UserId int NOT NULL, UserTypeCode int NULL, Approved int NULL, SignatureDate datetime NULL, SignatureDateHijri nvarchar(20) NULL,
    SignatureTime nvarchar(20) NULL, SignatureComment nvarchar(max) NULL);
CREATE TABLE WF_LoanTypeDetials (LoanTypeCode int NOT NULL, GuarantorApprovalRequired bit NOT NULL DEFAULT 0);
CREATE TABLE PenaltiesList (PenaltyCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL,
    AmountValue float NULL, Amount1 float NULL, Amount2 float NULL, Amount3 float NULL, Amount4 float NULL);
CREATE TABLE WF_PenaltyRequest (PenaltyRequestCode int NOT NULL PRIMARY KEY, EmployeeCode int NOT NULL, PenaltyDate datetime NULL,
    PenaltyDateHijri nvarchar(20) NULL, PenaltyCode int NOT NULL, Comment nvarchar(max) NULL, Closed bit NULL, TrackCode int NULL,
    CreatedBy int NULL, CreationDate datetime NULL, CreationDateHijri nvarchar(20) NULL, DepartmentApproval int NULL, HRApproval int NULL,
    HRApprovalUserCode int NULL, HRApprovalDate datetime NULL, HRApprovalDateHijri nvarchar(20) NULL, HRApprovalComment nvarchar(max) NULL,
    PenaltyRepeat int NULL, DiscountByDay decimal(18,3) NULL, DiscountByValue decimal(18,3) NULL, MovePenaltyToNextMonth bit NULL,
    DiscountByDayNextMonth decimal(18,3) NULL, DiscountByValueNextMonth decimal(18,3) NULL);
CREATE TABLE WF_PenaltyRequestSignature (PenaltyRequestSignatureCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, PenaltyRequestCode int NOT NULL,
    UserCode int NOT NULL, UserTypeCode int NULL, SignatureDate datetime NULL, SignatureTime nvarchar(20) NULL);
CREATE TABLE TimePermissionsTypes (TimePermissionCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE TimePermissionsKinds (ComeLateOrOutEarly int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE WF_MissionPlace (MissionPlaceCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE WF_MissionPlaceLevel (MissionPlaceCode int NOT NULL, LevelCode tinyint NOT NULL, Amount float NULL);
CREATE TABLE WF_PermissionRequest (PermissionRequestId bigint NOT NULL PRIMARY KEY, EmployeeId int NOT NULL, TimePermissionCode int NULL,
    ComeLateOrOutEarly int NULL, MissionPlaceCode int NULL, PermissionsDate datetime NULL, PermissionsDateHijri nvarchar(20) NULL,
    TimeFrom nvarchar(20) NULL, TimeTo nvarchar(20) NULL, TotalMinutes int NULL, Reason nvarchar(max) NULL, AddDate datetime NULL,
    TrackCode int NULL, Closed bit NULL, DepartmentApproval int NULL);
CREATE TABLE WF_PermissionRequestSignature (PermissionRequestSignatureId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    PermissionRequestId bigint NOT NULL, UserId int NOT NULL, UserTypeCode int NULL, SignatureDate datetime NULL, SignatureTime nvarchar(20) NULL);

CREATE TABLE WF_NewHireRequest (NewHireRequestCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, EmployeeCode int NULL, Name nvarchar(200) NULL,
    Arabic_Name nvarchar(200) NULL, CreationDate datetime NOT NULL, ContractDate datetime NULL, TrackCode int NULL, Closed bit NULL,
    TotalSalary float NULL, LocationCode tinyint NULL, DivisionCode nvarchar(20) NULL, DepartmentCode nvarchar(20) NULL,
    SectionCode nvarchar(20) NULL, PositionCode nvarchar(20) NULL, EmployeeImage nvarchar(max) NULL, DepartmentApproval int NULL);
CREATE TABLE WF_NewHireRequestSignature (NewHireRequestSignatureCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, NewHireRequestCode int NOT NULL,
    UserCode int NOT NULL, UserTypeCode int NULL, SignatureDate datetime NULL, SignatureTime nvarchar(20) NULL);
CREATE TABLE PromotionReasons (PromotionReasonCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE WF_PromotionRequest (PromotionRequestCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, EmployeeCode int NOT NULL,
    PromotionReasonCode int NULL, DepartmentCode nvarchar(20) NULL, SectionCode nvarchar(20) NULL, PositionCode nvarchar(20) NULL,
    CurrentPositionCode nvarchar(20) NULL, LevelCode tinyint NULL, OldLevelCode tinyint NULL, Comment nvarchar(max) NULL,
    CreationDate datetime NOT NULL, EffectDate datetime NULL, TrackCode int NULL, Closed bit NULL, DepartmentApproval int NULL);
CREATE TABLE WF_PromotionRequestDetail (PromotionRequestCode int NOT NULL, BandCode int NOT NULL, OldAmount float NOT NULL DEFAULT 0,
    NewAmount float NOT NULL DEFAULT 0);
CREATE TABLE WF_PromotionRequestSignature (PromotionRequestSignatureCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, PromotionRequestCode int NOT NULL,
    UserCode int NOT NULL, UserTypeCode int NULL, SignatureDate datetime NULL);

CREATE TABLE ResignationReasons (ResignationCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE WF_ResignationRequest (ResignationRequestCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, EmployeeCode int NOT NULL,
    PostingDate datetime NULL, ResignationDate datetime NULL, ResignationCode int NULL, Comment nvarchar(max) NULL, Closed bit NULL,
    TrackCode int NULL, DisclaimerTrackCode int NULL, DepartmentApproval int NULL);
CREATE TABLE WF_ResignationRequestSignature (ResignationRequestSignatureCode int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ResignationRequestCode int NOT NULL, UserCode int NOT NULL, UserTypeCode int NULL, Approved tinyint NULL, SignatureDate datetime NULL,
    SignatureComment nvarchar(max) NULL);

CREATE TABLE VacationType (VacationCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL,
    Abbreviation nvarchar(20) NULL, VacationCollectCode tinyint NULL, MYColor int NULL, DisplayInMovementVacations bit NULL,
    IncludeWorkingHour bit NULL);
CREATE TABLE WF_VacationRequest (VacationRequestId bigint NULL, UnitNumber float NOT NULL DEFAULT 0, EmployeeId int NOT NULL DEFAULT 0,
    VacationTypeId tinyint NULL, MainType tinyint NOT NULL DEFAULT 0, DaysCount int NOT NULL DEFAULT 0, FromDate datetime NULL,
    FromDateHijri nvarchar(20) NULL, ToDate datetime NULL, ToDateHijri nvarchar(20) NULL, ReplacementEmployeeCode int NULL,
    MissionPlaceCode int NULL, Comment nvarchar(max) NULL, AddBy int NULL, AddDate datetime NULL, AddDateHijri nvarchar(20) NULL,
    TrackCode int NOT NULL DEFAULT 0, DepartmentApproval tinyint NOT NULL DEFAULT 0, Canceled bit NOT NULL DEFAULT 0,
    IsHaveDisclaimer bit NOT NULL DEFAULT 0);
CREATE TABLE WF_VacationRequestSignature (VacationRequestSignatureId bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    VacationRequestId bigint NOT NULL DEFAULT 0, UserId int NOT NULL DEFAULT 0, UserTypeCode int NULL, Approved tinyint NOT NULL DEFAULT 0,
    SignatureDate datetime NULL, SignatureTime nvarchar(20) NULL);

CREATE TABLE WF_DisclaimerRequestSignature (DisclaimerRequestSignatureId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    RequestCode int NOT NULL DEFAULT 0, RequestTypeId int NOT NULL DEFAULT 0, UserCode int NOT NULL DEFAULT 0, UserTypeCode int NULL,
    StepNumber int NOT NULL DEFAULT 0, Turn tinyint NOT NULL DEFAULT 0, Approved tinyint NOT NULL DEFAULT 0, SignatureDate datetime NULL,
    SignatureDateHijri nvarchar(20) NULL, SignatureTime nvarchar(20) NULL, SignatureComment nvarchar(max) NULL,
    SignatureCommentInverse nvarchar(max) NULL, AmountRemaining float NULL);

-- The other request tables the workflow wipe clears (without an existence check)
CREATE TABLE WF_PromotionRequestCondition (Id int NULL);
CREATE TABLE WF_VacationRequestDetail (Id int NULL);
CREATE TABLE WF_CasualRequestSignature (Id int NULL);
CREATE TABLE WF_CasualRequest (Id int NULL);
CREATE TABLE WF_CasualRequestSection (Id int NULL);
CREATE TABLE WF_ChangeDayoffRequestSignature (Id int NULL);
CREATE TABLE WF_ChangeDayoffRequest (Id int NULL);
CREATE TABLE WF_Keeping (Id int NULL);
CREATE TABLE WF_EmployeesExperiences (Id int NULL);
CREATE TABLE WF_SalaryDetail (Id int NULL);
CREATE TABLE WF_NewHireRequestFiles (Id int NULL);
CREATE TABLE WF_NewHireRequestCondition (Id int NULL);
CREATE TABLE WF_OverTimeRequestSignature (Id int NULL);
CREATE TABLE WF_OverTimeRequestFinalSignature (Id int NULL);
CREATE TABLE WF_OverTimeRequestDetails (Id int NULL);
CREATE TABLE WF_OverTimeRequest (Id int NULL);
CREATE TABLE WF_AirTicketOfferFile (Id int NULL);
CREATE TABLE WF_AirTicketOffer (Id int NULL);
CREATE TABLE WF_AirTicketRequestSignature (Id int NULL);
CREATE TABLE WF_AirTicketRequest (Id int NULL);
CREATE TABLE WF_FingerPrintRequestSignature (Id int NULL);
CREATE TABLE WF_FingerPrintRequest (Id int NULL);
CREATE TABLE WF_StaffReplacement (Id int NULL);
CREATE TABLE WF_NewEmployeesRequestSignature (Id int NULL);
CREATE TABLE WF_NewEmployeesRequest (Id int NULL);
CREATE TABLE WF_OverTimeSymphonyRequestSignature (Id int NULL);
CREATE TABLE WF_OverTimeSymphonyRequest (Id int NULL);
CREATE TABLE WF_CompensationRequestForADayOfRestSignature (Id int NULL);
CREATE TABLE WF_CompensationRequestFinalDayRestSignature (Id int NULL);
CREATE TABLE WF_CompensationRequestForADayOfRest (Id int NULL);
