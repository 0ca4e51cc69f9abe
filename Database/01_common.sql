-- Tables and procedures of BLL.Common (002) and the dbo tables the parts share: employees, the
-- organisation, security users, reports, settings, attendance closing, notifications, what the
-- print-data and lookup jobs read, and the client and payroll databases' tables, which live here too.

-- Organisation and employees
CREATE TABLE Employees (EmployeeCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL, EMail nvarchar(200) NULL,
    Sex bit NULL, EmployeeGuide nvarchar(100) NULL, HiringDate datetime NULL, Active tinyint NULL, HRStatusCode tinyint NULL,
    LocationCode tinyint NULL, DivisionCode nvarchar(20) NULL, DepartmentCode nvarchar(20) NULL, SectionCode nvarchar(20) NULL,
    PositionCode nvarchar(20) NULL, LevelCode tinyint NULL, CityCode int NULL, TotalSalary float NULL, ProbationDate datetime NULL,
    ContractDate datetime NULL, ContractExpireDate datetime NULL, ContractCode tinyint NULL, NationalityCode int NULL, ResignationDate datetime NULL,
    GeneralTypeCode tinyint NULL, IdNumber nvarchar(50) NULL, IDpolice_station nvarchar(200) NULL, Mobile nvarchar(50) NULL,
    ArabicFullAddress nvarchar(500) NULL, SpecialID nvarchar(50) NULL, ShortName nvarchar(200) NULL, ShortNameAr nvarchar(200) NULL,
    OutofattendanceMachine bit NULL, BirthDate datetime NULL, HiringDateHijri nvarchar(20) NULL, ContractExpireDateHijri nvarchar(20) NULL,
    BankCode int NULL, CurrencyCode int NULL, CostCenter nvarchar(50) NULL, AttendWorkingHours float NULL, Org4Code int NULL, Org5Code int NULL,
    Org6Code int NULL, Org7Code int NULL, Org8Code int NULL, Org9Code int NULL, ExperienceDate datetime NULL, ExperienceDateHijri nvarchar(20) NULL,
    BirthDateHijri nvarchar(20) NULL, BirthCityCode int NULL, BirthDestination nvarchar(200) NULL, BirthDestinationArabic nvarchar(200) NULL,
    LokerNumber nvarchar(50) NULL, IDTypeCode int NULL, IdIssueFrom nvarchar(200) NULL, IdIssueFromArabic nvarchar(200) NULL, IdCityCode int NULL,
    IdIssueDate datetime NULL, IdExpireDate datetime NULL, Children_Number int NULL, InsuranceNumber nvarchar(50) NULL, InsuranceCode int NULL,
    ReligionCode int NULL, ResignationCode int NULL, ResignationDateHijri nvarchar(20) NULL, ResignationPostingDate datetime NULL,
    ResignationPostingDateHijri nvarchar(20) NULL, EngFullAddress nvarchar(400) NULL, OldFullAddress nvarchar(400) NULL,
    Police_Station nvarchar(200) NULL, EngArea nvarchar(200) NULL, EngPolice_Station nvarchar(200) NULL, MotherName nvarchar(200) NULL,
    Telephone nvarchar(50) NULL, CurrPercent float NULL, Hidden bit NULL, Transfer bit NULL, VacationCalcCode int NULL, DayRate float NULL,
    WorkHoures float NULL, RoomNumber nvarchar(50) NULL, BasicSalary float NULL, StopSalaryReason nvarchar(200) NULL,
    NotApplicableToTransportationAllowance bit NULL, StopSalary bit NULL, EmployeeType int NULL, ContractDateHijri nvarchar(20) NULL,
    ProbationDateHijri nvarchar(20) NULL, LastWageHijri nvarchar(20) NULL, InsureDateHijri nvarchar(20) NULL, MaritalCode int NULL);
CREATE TABLE EmployeesExtend (EmployeeExtendCode int NOT NULL PRIMARY KEY, SalaryPayWayCode tinyint NULL, ResidenceJob nvarchar(200) NULL,
    ManagerCode int NULL, ResidenceNumber nvarchar(50) NULL, ResidenceExpireDate datetime NULL, ResidenceExpireDateHijri nvarchar(20) NULL,
    LastStartDate datetime NULL, LastStartDateHijri nvarchar(20) NULL, StandardNet float NULL, TimeScheduleTypeCode int NULL,
    ExtensionNumber nvarchar(20) NULL);
CREATE TABLE GeneralTypes (GeneralTypeCode tinyint NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE Location (LocationCode tinyint NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL, ManagerCode int NULL,
    IsMain bit NULL);
CREATE TABLE Divisions (DivisionCode nvarchar(20) NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL,
    MandatoryLocation tinyint NULL, ManagerCode int NULL, PersonalManagerCode int NULL, HRManagerCode int NULL, ChiefAccountantCode int NULL,
    FinancialControlerCode int NULL, GeneralManagerCode int NULL, GovernmentRelationsOfficer int NULL, DirectorOfHumanResourcesCode int NULL,
    AccountantCode int NULL, FatherCode int NULL);
CREATE TABLE Departments (DepartmentCode nvarchar(20) NOT NULL PRIMARY KEY, DivisionCode nvarchar(20) NULL,
    Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL, ManagerCode int NULL);
CREATE TABLE Sections (SectionCode nvarchar(20) NOT NULL PRIMARY KEY, DepartmentCode nvarchar(20) NULL, Name nvarchar(200) NULL,
    Arabic_Name nvarchar(200) NULL, ManagerCode int NULL, ManagerCode2 int NULL);
CREATE TABLE Positions (PositionCode nvarchar(20) NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL,
    MinimumSalary float NULL, MaximumSalary float NULL, Budget int NULL, Actual int NULL, CentralCode nvarchar(20) NULL, LevelCode tinyint NULL,
    PositionGroupCode int NULL, JobDescriptionFileName nvarchar(200) NULL);
CREATE TABLE Levels (LevelCode tinyint NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE Cities (CityCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE HRStatus (HRStatusCode tinyint NOT NULL PRIMARY KEY, HRActive tinyint NOT NULL DEFAULT 1, Name nvarchar(200) NULL,
    Arabic_Name nvarchar(200) NULL);
CREATE TABLE Salary_Details (EmployeeCode int NOT NULL, BandCode int NOT NULL, Amount float NULL, PRIMARY KEY (EmployeeCode, BandCode));
CREATE TABLE Basis (BandCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL, SystemEffect int NULL,
    ShowInAssignmentRequest bit NULL, Basic bit NULL);
CREATE TABLE Contract (ContractCode tinyint NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL,
    ShowInAssignmentRequest bit NOT NULL DEFAULT 0, ShowHomeInstitutionInNewHire bit NOT NULL DEFAULT 0, ShowFacultyInNewHire bit NOT NULL DEFAULT 0,
    ShowDeanNameInNewHire bit NOT NULL DEFAULT 0, ShowNumberOfMandateDayInNewHire bit NOT NULL DEFAULT 0, ContractGroupCode int NULL);
CREATE TABLE Establishments (EstablishmentCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL,
    FoundationCode int NULL);
CREATE TABLE HealthInsuranceTypes (HealthInsuranceTypeCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE ResidenceTypes (ResidenceTypeCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE Company (CompanyName nvarchar(200) NULL, CompanyArabicName nvarchar(200) NULL);

-- Settings
CREATE TABLE ConfigParameter (ConfigKey nvarchar(100) NOT NULL PRIMARY KEY, ConfigValue nvarchar(max) NULL,
    ConfigCategoryCode int NOT NULL DEFAULT 0, ModifiedBy int NULL);
-- A default for each setting that a job reads with Single, or whose value it reads unchecked; the
-- mail server (category 1, as BalanceCalcPeriod) is set per installation.
INSERT INTO ConfigParameter (ConfigKey, ConfigValue, ConfigCategoryCode) VALUES ('LocationManadatory', 'false', 0),
    ('Rec_WorkByCentralRecruitment', 'false', 0), ('WFStartPeriodTransaction', '1', 0), ('WFMonthOfEndYear', '12', 0),
    ('Wf_DisplayVacationsBalanceDependsOnStartEndPeriod', 'false', 0), ('VacIgnorePlacementVacationBalance', 'false', 0),
    ('VacBalanceCalcPeriod', '0', 0), ('VacDayoffBalanceCalcPeriod', '0', 0), ('VacHolidayBalanceCalcPeriod', '0', 0),
    ('VacOtherBalanceCalcPeriod', '0', 0), ('BalanceCalcPeriod', '0', 1), ('WFDiscountDayOffAndHolidayFromAnuual', 'false', 0),
    ('RemoveDecimalPointVacation', 'false', 0), ('MachineNumber', '0', 0), ('AttendDisplayResignationEmployee', 'false', 0),
    ('QualificationsRead', '0', 0), ('DisplayEmployeeTitle', 'false', 0), ('DisplayPaySlipAfterSendNotif', 'false', 0),
    ('DisplayPaySlipAfterClosingMonth', 'false', 0), ('DisplayPaySlipFromDayInMonth', '0', 0), ('WFShowAnnualBalance', 'true', 0),
    ('WFShowDayoffBalance', 'true', 0), ('WFShowHolidayBalance', 'true', 0), ('WFVacShowOtherBalance', 'true', 0),
    ('WorkBySeason', 'false', 0), ('IsAddEmployeeToMoreThanOneGroup', 'false', 0), ('HolidayIncludedInWorkingDays', 'false', 0),
    ('DayOffIncludedInWorkingDays', 'false', 0), ('WFDailyWorkingHours', '8', 0), ('WFDeleteSignatureAndAddInRequestModified', 'false', 0),
    ('WFAllowDoMultiSignatureForSameRequest', 'false', 0), ('WFAllUserMustApprove', 'true', 0), ('WFMethodOFCalculateOvertime', '1', 0),
    ('AppCalculationAttendancePoints', 'false', 0), ('MailHost', 'localhost', 1), ('MailPort', '25', 1),
    ('MailUserName', 'noreply@localhost', 1), ('MailPassword', '', 1), ('MailSenderName', 'HR', 1);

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
CREATE TABLE UserType (UserTypeCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL, HaveEmployee bit NULL);
CREATE TABLE MobileDevice (MobileDeviceCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, SecurityUserCode int NOT NULL);
CREATE TABLE SecurityUserAuthority (SecurityUserCode int NOT NULL, AuthorityCode int NULL);
CREATE TABLE SecurityLoginLog (SecurityUserCode int NOT NULL);
CREATE TABLE AuditAction (UserCode int NOT NULL);
CREATE TABLE AC_SecurityUserExportAuthority (SecurityUserCode int NOT NULL, AuthorityCode int NULL);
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
CREATE TABLE Closing (PYear int NOT NULL, Period tinyint NOT NULL, CloseDate datetime NULL, PRIMARY KEY (PYear, Period));
CREATE TABLE MultiClose (PYear int NOT NULL, Period tinyint NOT NULL);
CREATE TABLE HolidaysMap (DayDate datetime NOT NULL, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE DayOffMap (EmployeeCode int NOT NULL, DayDate datetime NOT NULL);

-- Vacation balances per employee and year, by month (01..12): balance, allowance, consumed, discounted.
CREATE TABLE VacationDue (EmployeeCode int NOT NULL, PYear int NOT NULL, Open_Balanc float NULL, PYB2 float NULL, PYB3 float NULL, PYB4 float NULL,
    AnnualBalance01 float NULL, AnnualBalance02 float NULL, AnnualBalance03 float NULL, AnnualBalance04 float NULL, AnnualBalance05 float NULL, AnnualBalance06 float NULL, AnnualBalance07 float NULL, AnnualBalance08 float NULL, AnnualBalance09 float NULL, AnnualBalance10 float NULL, AnnualBalance11 float NULL, AnnualBalance12 float NULL,
    Annual01 float NULL, Annual02 float NULL, Annual03 float NULL, Annual04 float NULL, Annual05 float NULL, Annual06 float NULL, Annual07 float NULL, Annual08 float NULL, Annual09 float NULL, Annual10 float NULL, Annual11 float NULL, Annual12 float NULL,
    ConsumeAnnual01 float NULL, ConsumeAnnual02 float NULL, ConsumeAnnual03 float NULL, ConsumeAnnual04 float NULL, ConsumeAnnual05 float NULL, ConsumeAnnual06 float NULL, ConsumeAnnual07 float NULL, ConsumeAnnual08 float NULL, ConsumeAnnual09 float NULL, ConsumeAnnual10 float NULL, ConsumeAnnual11 float NULL, ConsumeAnnual12 float NULL,
    DiscountAnnual01 float NULL, DiscountAnnual02 float NULL, DiscountAnnual03 float NULL, DiscountAnnual04 float NULL, DiscountAnnual05 float NULL, DiscountAnnual06 float NULL, DiscountAnnual07 float NULL, DiscountAnnual08 float NULL, DiscountAnnual09 float NULL, DiscountAnnual10 float NULL, DiscountAnnual11 float NULL, DiscountAnnual12 float NULL,
    DayoffBalance01 float NULL, DayoffBalance02 float NULL, DayoffBalance03 float NULL, DayoffBalance04 float NULL, DayoffBalance05 float NULL, DayoffBalance06 float NULL, DayoffBalance07 float NULL, DayoffBalance08 float NULL, DayoffBalance09 float NULL, DayoffBalance10 float NULL, DayoffBalance11 float NULL, DayoffBalance12 float NULL,
    Dayoff01 float NULL, Dayoff02 float NULL, Dayoff03 float NULL, Dayoff04 float NULL, Dayoff05 float NULL, Dayoff06 float NULL, Dayoff07 float NULL, Dayoff08 float NULL, Dayoff09 float NULL, Dayoff10 float NULL, Dayoff11 float NULL, Dayoff12 float NULL,
    ConsumeDayoff01 float NULL, ConsumeDayoff02 float NULL, ConsumeDayoff03 float NULL, ConsumeDayoff04 float NULL, ConsumeDayoff05 float NULL, ConsumeDayoff06 float NULL, ConsumeDayoff07 float NULL, ConsumeDayoff08 float NULL, ConsumeDayoff09 float NULL, ConsumeDayoff10 float NULL, ConsumeDayoff11 float NULL, ConsumeDayoff12 float NULL,
    DiscountDayoff01 float NULL, DiscountDayoff02 float NULL, DiscountDayoff03 float NULL, DiscountDayoff04 float NULL, DiscountDayoff05 float NULL, DiscountDayoff06 float NULL, DiscountDayoff07 float NULL, DiscountDayoff08 float NULL, DiscountDayoff09 float NULL, DiscountDayoff10 float NULL, DiscountDayoff11 float NULL, DiscountDayoff12 float NULL,
    HolidayBalance01 float NULL, HolidayBalance02 float NULL, HolidayBalance03 float NULL, HolidayBalance04 float NULL, HolidayBalance05 float NULL, HolidayBalance06 float NULL, HolidayBalance07 float NULL, HolidayBalance08 float NULL, HolidayBalance09 float NULL, HolidayBalance10 float NULL, HolidayBalance11 float NULL, HolidayBalance12 float NULL,
    FourthBalance01 float NULL, FourthBalance02 float NULL, FourthBalance03 float NULL, FourthBalance04 float NULL, FourthBalance05 float NULL, FourthBalance06 float NULL, FourthBalance07 float NULL, FourthBalance08 float NULL, FourthBalance09 float NULL, FourthBalance10 float NULL, FourthBalance11 float NULL, FourthBalance12 float NULL,
    ConsumeFourth01 float NULL, ConsumeFourth02 float NULL, ConsumeFourth03 float NULL, ConsumeFourth04 float NULL, ConsumeFourth05 float NULL, ConsumeFourth06 float NULL, ConsumeFourth07 float NULL, ConsumeFourth08 float NULL, ConsumeFourth09 float NULL, ConsumeFourth10 float NULL, ConsumeFourth11 float NULL, ConsumeFourth12 float NULL,
    DiscountFourth01 float NULL, DiscountFourth02 float NULL, DiscountFourth03 float NULL, DiscountFourth04 float NULL, DiscountFourth05 float NULL, DiscountFourth06 float NULL, DiscountFourth07 float NULL, DiscountFourth08 float NULL, DiscountFourth09 float NULL, DiscountFourth10 float NULL, DiscountFourth11 float NULL, DiscountFourth12 float NULL,
    Holiday01 float NULL, Holiday02 float NULL, Holiday03 float NULL, Holiday04 float NULL, Holiday05 float NULL, Holiday06 float NULL, Holiday07 float NULL, Holiday08 float NULL, Holiday09 float NULL, Holiday10 float NULL, Holiday11 float NULL, Holiday12 float NULL,
    ConsumeHoliday01 float NULL, ConsumeHoliday02 float NULL, ConsumeHoliday03 float NULL, ConsumeHoliday04 float NULL, ConsumeHoliday05 float NULL, ConsumeHoliday06 float NULL, ConsumeHoliday07 float NULL, ConsumeHoliday08 float NULL, ConsumeHoliday09 float NULL, ConsumeHoliday10 float NULL, ConsumeHoliday11 float NULL, ConsumeHoliday12 float NULL,
    DiscountHoliday01 float NULL, DiscountHoliday02 float NULL, DiscountHoliday03 float NULL, DiscountHoliday04 float NULL, DiscountHoliday05 float NULL, DiscountHoliday06 float NULL, DiscountHoliday07 float NULL, DiscountHoliday08 float NULL, DiscountHoliday09 float NULL, DiscountHoliday10 float NULL, DiscountHoliday11 float NULL, DiscountHoliday12 float NULL,
    Fourth01 float NULL, Fourth02 float NULL, Fourth03 float NULL, Fourth04 float NULL, Fourth05 float NULL, Fourth06 float NULL, Fourth07 float NULL, Fourth08 float NULL, Fourth09 float NULL, Fourth10 float NULL, Fourth11 float NULL, Fourth12 float NULL,
    PRIMARY KEY (EmployeeCode, PYear));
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
CREATE TABLE FingerArea (FingerAreaCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, AreaConditions nvarchar(max) NULL, Name nvarchar(200) NULL,
    Arabic_Name nvarchar(200) NULL, ShortName nvarchar(100) NULL, AreaCode nvarchar(50) NULL, IsVisible bit NOT NULL DEFAULT 0,
    SerialNo int NOT NULL DEFAULT 0, CreatedBy int NULL, CreationDate datetime NULL);
CREATE TABLE CircularsDecision (CircularsDecisionCode int NOT NULL PRIMARY KEY, EmployeeFilter nvarchar(max) NULL);
CREATE TABLE CircularsDecisionEmployee (CircularsDecisionCode int NOT NULL, EmployeeCode int NOT NULL, IsRead bit NULL,
    IsActive bit NULL, IsSent bit NULL);

-- Notifications
CREATE TABLE MobileNotificationType (MobileNotificationTypeCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL);
CREATE TABLE MobileNotificationTemplate (MobileNotificationTemplateCode int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    MobileNotificationTypeCode int NOT NULL, RequestTypeCode int NULL);
CREATE TABLE EmailTemplateType (EmailTemplateTypeCode int NOT NULL PRIMARY KEY, AppModuleCode int NOT NULL);
CREATE TABLE EmailTemplate (EmailTemplateCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, EmailTemplateTypeCode int NOT NULL, Subject nvarchar(500) NULL,
    Body nvarchar(max) NULL);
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

-- Inventory
CREATE TABLE INV_Stores (StoreCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL);
CREATE TABLE INV_ItemUnits (UnitCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL);
CREATE TABLE INV_Items (ItemCode int NOT NULL PRIMARY KEY, UnitCode int NULL, Name nvarchar(200) NULL);
CREATE TABLE INV_StoreItemsData (StoreCode int NOT NULL, ItemCode int NOT NULL, ActualBalance float NULL, PRIMARY KEY (StoreCode, ItemCode));

-- Lookups of the requests: penalties, time permissions, promotion and resignation reasons, vacation types
CREATE TABLE PenaltiesList (PenaltyCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL,
    AmountValue float NULL, Amount1 float NULL, Amount2 float NULL, Amount3 float NULL, Amount4 float NULL);
CREATE TABLE TimePermissionsTypes (TimePermissionCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL,
    TimePermissionsSystemTypeCode int NULL, DepartmentInterfaceAvailable bit NULL, Closed bit NULL, ReasonRequired bit NULL,
    EffectInAppraisal bit NULL, HaveOverTime bit NULL, HaveDifferentTrack bit NULL, ShowInVacationsRequest bit NOT NULL DEFAULT 0,
    IncludeWorkingHour bit NULL, HiringFromMonths int NULL);
CREATE TABLE TimePermissionsKinds (ComeLateOrOutEarly int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE PromotionReasons (PromotionReasonCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE ResignationReasons (ResignationCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE VacationType (VacationCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL,
    Abbreviation nvarchar(20) NULL, VacationCollectCode tinyint NULL, MYColor int NULL, DisplayInMovementVacations bit NULL,
    IncludeWorkingHour bit NULL);
