-- Tables, columns and procedures of the personnel repositories (BLL.Personal, 003). Tables that
-- 01_common.sql creates get the further columns BLL.Personal reads here.

-- Columns of tables that 01_common.sql creates
ALTER TABLE Location ADD COLUMN IF NOT EXISTS IsMain bit NULL;
ALTER TABLE Location ADD COLUMN IF NOT EXISTS ManagerCode int NULL;
ALTER TABLE UserType ADD COLUMN IF NOT EXISTS HaveEmployee bit NULL;
ALTER TABLE Basis ADD COLUMN IF NOT EXISTS Basic bit NULL;
ALTER TABLE SecurityUserAuthority ADD COLUMN IF NOT EXISTS AuthorityCode int NULL;
ALTER TABLE AC_SecurityUserExportAuthority ADD COLUMN IF NOT EXISTS AuthorityCode int NULL;
ALTER TABLE Divisions ADD COLUMN IF NOT EXISTS PersonalManagerCode int NULL;
ALTER TABLE Divisions ADD COLUMN IF NOT EXISTS HRManagerCode int NULL;
ALTER TABLE Divisions ADD COLUMN IF NOT EXISTS ChiefAccountantCode int NULL;
ALTER TABLE Divisions ADD COLUMN IF NOT EXISTS FinancialControlerCode int NULL;
ALTER TABLE Divisions ADD COLUMN IF NOT EXISTS GeneralManagerCode int NULL;
ALTER TABLE Divisions ADD COLUMN IF NOT EXISTS GovernmentRelationsOfficer int NULL;
ALTER TABLE Divisions ADD COLUMN IF NOT EXISTS DirectorOfHumanResourcesCode int NULL;
ALTER TABLE Divisions ADD COLUMN IF NOT EXISTS AccountantCode int NULL;
ALTER TABLE Sections ADD COLUMN IF NOT EXISTS ManagerCode2 int NULL;
ALTER TABLE Positions ADD COLUMN IF NOT EXISTS CentralCode nvarchar(20) NULL;
ALTER TABLE Positions ADD COLUMN IF NOT EXISTS LevelCode tinyint NULL;
ALTER TABLE Positions ADD COLUMN IF NOT EXISTS PositionGroupCode int NULL;
ALTER TABLE Positions ADD COLUMN IF NOT EXISTS MinimumSalary float NULL;
ALTER TABLE Positions ADD COLUMN IF NOT EXISTS MaximumSalary float NULL;
ALTER TABLE Establishments ADD COLUMN IF NOT EXISTS FoundationCode int NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS ShortName nvarchar(200) NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS ShortNameAr nvarchar(200) NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS Mobile nvarchar(50) NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS OutofattendanceMachine bit NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS BirthDate datetime NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS HiringDateHijri nvarchar(20) NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS ContractExpireDateHijri nvarchar(20) NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS GeneralTypeCode tinyint NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS BankCode int NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS CurrencyCode int NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS CostCenter nvarchar(50) NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS AttendWorkingHours float NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS Org4Code int NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS Org5Code int NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS Org6Code int NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS Org7Code int NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS Org8Code int NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS Org9Code int NULL;
ALTER TABLE EmployeesExtend ADD COLUMN IF NOT EXISTS ManagerCode int NULL;
ALTER TABLE EmployeesExtend ADD COLUMN IF NOT EXISTS ResidenceNumber nvarchar(50) NULL;
ALTER TABLE EmployeesExtend ADD COLUMN IF NOT EXISTS ResidenceExpireDate datetime NULL;
ALTER TABLE EmployeesExtend ADD COLUMN IF NOT EXISTS ResidenceExpireDateHijri nvarchar(20) NULL;
ALTER TABLE EmployeesExtend ADD COLUMN IF NOT EXISTS LastStartDate datetime NULL;
ALTER TABLE EmployeesExtend ADD COLUMN IF NOT EXISTS LastStartDateHijri nvarchar(20) NULL;
ALTER TABLE EmployeesExtend ADD COLUMN IF NOT EXISTS StandardNet float NULL;
ALTER TABLE EmployeesExtend ADD COLUMN IF NOT EXISTS TimeScheduleTypeCode int NULL;
ALTER TABLE HRStatus ADD COLUMN IF NOT EXISTS Name nvarchar(200) NULL;
ALTER TABLE HRStatus ADD COLUMN IF NOT EXISTS Arabic_Name nvarchar(200) NULL;
ALTER TABLE Contract ADD COLUMN IF NOT EXISTS ContractGroupCode int NULL;
ALTER TABLE Closing ADD COLUMN IF NOT EXISTS CloseDate datetime NULL;
ALTER TABLE HolidaysMap ADD COLUMN IF NOT EXISTS Name nvarchar(200) NULL;
ALTER TABLE HolidaysMap ADD COLUMN IF NOT EXISTS Arabic_Name nvarchar(200) NULL;
ALTER TABLE TimePermissionsTypes ADD COLUMN IF NOT EXISTS TimePermissionsSystemTypeCode int NULL;
ALTER TABLE WF_PermissionRequest ADD COLUMN IF NOT EXISTS HRApproval int NULL;
ALTER TABLE WF_RequestType ADD COLUMN IF NOT EXISTS EmployeeFilter nvarchar(max) NULL;

-- Lookups
CREATE TABLE IF NOT EXISTS Levels (LevelCode tinyint NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE IF NOT EXISTS Currencies (CurrencyCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE IF NOT EXISTS GeneralTypes (GeneralTypeCode tinyint NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE IF NOT EXISTS Nationality (NationalityCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL,
    NationalityType int NULL);
CREATE TABLE IF NOT EXISTS Foundations (FoundationCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE IF NOT EXISTS EmployeeLaborOffice (EmployeeCode int NOT NULL PRIMARY KEY, EstablishmentCode int NULL);
CREATE TABLE IF NOT EXISTS PositionsGroup (PositionGroupCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL,
    Closed bit NULL);
CREATE TABLE IF NOT EXISTS CostCenter (CostCenter nvarchar(50) NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE IF NOT EXISTS PrefixTypes (PrefixTypeCode int NOT NULL PRIMARY KEY, ShortName nvarchar(50) NULL, ShortArabicName nvarchar(50) NULL);
CREATE TABLE IF NOT EXISTS TimeScheduleTypes (TimeScheduleTypeCode int NOT NULL PRIMARY KEY, DayoffNumber1 int NULL, DayoffNumber2 int NULL);
CREATE TABLE IF NOT EXISTS EmployeeMobileAppData (EmployeeCode int NOT NULL PRIMARY KEY, WhatsappNumberKey nvarchar(10) NULL, WhatsappNumber nvarchar(50) NULL);
CREATE TABLE IF NOT EXISTS Tasks (TaskCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, EmployeeCode int NULL, Date datetime NULL);
CREATE TABLE IF NOT EXISTS AC_Authority (AuthorityCode int NOT NULL PRIMARY KEY, LocationCode tinyint NULL);

-- Budgets, machines, web punches, employee groups and delegations
CREATE TABLE IF NOT EXISTS Budget (SectionCode nvarchar(20) NOT NULL, PositionCode nvarchar(20) NOT NULL, Budget int NULL, Actual int NULL,
    PRIMARY KEY (SectionCode, PositionCode));
CREATE TABLE IF NOT EXISTS Machine (MachineCode int IDENTITY(1,1) NOT NULL PRIMARY KEY);
CREATE TABLE IF NOT EXISTS WebCheckInOut (EmployeeCode int NOT NULL, CHECKTIMEText nvarchar(50) NULL, MyDate datetime NULL, MyDateHijri nvarchar(50) NULL,
    MyTime nvarchar(20) NULL, InOut tinyint NULL, MachineNumber nvarchar(50) NULL, AddBy int NULL, AddDate datetime NULL, MDT datetime NULL);
CREATE TABLE IF NOT EXISTS EmployeeGroup (EmployeeGroupCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL,
    IsDefault bit NOT NULL, ModificationDate datetime NULL, ModifiedBy int NULL);
CREATE TABLE IF NOT EXISTS Employee_EmployeeGroup (Employee_EmployeeGroupCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, EmployeeGroupCode int NOT NULL,
    EmployeeCode int NULL);
CREATE TABLE IF NOT EXISTS Emp_Delegation (DelegationId int IDENTITY(1,1) NOT NULL PRIMARY KEY, EmployeeId int NOT NULL, DelegatorId int NOT NULL,
    FromDate datetime NOT NULL, ToDate datetime NOT NULL, CreationDate datetime NOT NULL, IsAddRequest bit NOT NULL, RowStatusCode tinyint NOT NULL);
CREATE TABLE IF NOT EXISTS Emp_DelegationDetail (DelegationDetailId int IDENTITY(1,1) NOT NULL PRIMARY KEY, DelegationId int NOT NULL, DelegationTypeId int NULL);
CREATE TABLE IF NOT EXISTS Emp_DelegationSection (DelegationId int NOT NULL, SectionCode nvarchar(20) NOT NULL, PRIMARY KEY (DelegationId, SectionCode));

-- The employee profile (EmployeeRepository.GetEmployeeProfile) and its lookups
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS ExperienceDate datetime NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS ExperienceDateHijri nvarchar(20) NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS BirthDateHijri nvarchar(20) NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS BirthCityCode int NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS BirthDestination nvarchar(200) NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS BirthDestinationArabic nvarchar(200) NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS LokerNumber nvarchar(50) NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS IDTypeCode int NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS IdIssueFrom nvarchar(200) NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS IdIssueFromArabic nvarchar(200) NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS IdNumber nvarchar(50) NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS IDpolice_station nvarchar(200) NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS IdCityCode int NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS IdIssueDate datetime NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS IdExpireDate datetime NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS SpecialID nvarchar(50) NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS Children_Number int NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS InsuranceNumber nvarchar(50) NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS InsuranceCode int NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS ReligionCode int NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS ResignationCode int NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS ResignationDateHijri nvarchar(20) NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS ResignationPostingDate datetime NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS ResignationPostingDateHijri nvarchar(20) NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS EngFullAddress nvarchar(400) NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS ArabicFullAddress nvarchar(400) NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS OldFullAddress nvarchar(400) NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS Police_Station nvarchar(200) NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS EngArea nvarchar(200) NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS EngPolice_Station nvarchar(200) NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS MotherName nvarchar(200) NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS Telephone nvarchar(50) NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS CurrPercent float NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS Hidden bit NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS Transfer bit NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS VacationCalcCode int NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS DayRate float NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS WorkHoures float NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS RoomNumber nvarchar(50) NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS BasicSalary float NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS StopSalaryReason nvarchar(200) NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS NotApplicableToTransportationAllowance bit NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS StopSalary bit NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS EmployeeType int NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS ContractDateHijri nvarchar(20) NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS ProbationDateHijri nvarchar(20) NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS LastWageHijri nvarchar(20) NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS InsureDateHijri nvarchar(20) NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS MaritalCode int NULL;
ALTER TABLE EmployeesExtend ADD COLUMN IF NOT EXISTS ExtensionNumber nvarchar(20) NULL;
ALTER TABLE Divisions ADD COLUMN IF NOT EXISTS FatherCode int NULL;
ALTER TABLE Positions ADD COLUMN IF NOT EXISTS JobDescriptionFileName nvarchar(200) NULL;
ALTER TABLE SecurityUser ADD COLUMN IF NOT EXISTS UserImage nvarchar(max) NULL;
ALTER TABLE Nationality ADD COLUMN IF NOT EXISTS CountryName nvarchar(200) NULL;
ALTER TABLE Nationality ADD COLUMN IF NOT EXISTS CountryArabic_Name nvarchar(200) NULL;
CREATE TABLE IF NOT EXISTS Org4 (Org4Code int NOT NULL PRIMARY KEY, FatherCode int NULL, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE IF NOT EXISTS Org5 (Org5Code int NOT NULL PRIMARY KEY, FatherCode int NULL, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE IF NOT EXISTS MaritalStatus (MaritalCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE IF NOT EXISTS Insurer (InsurerCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE IF NOT EXISTS InsuranceTypes (InsuranceCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE IF NOT EXISTS SocialInsurance (EmployeeCode int NOT NULL PRIMARY KEY, InsurerCode int NULL, BasicEmployeeShare float NULL,
    BasicCompanyShare float NULL, VariableEmployeeShare float NULL, VariableCompanyShare float NULL, InsuranceDate datetime NULL,
    InsuranceDateHijri nvarchar(20) NULL, MaxBasic float NULL);
CREATE TABLE IF NOT EXISTS EmployeeEducationData (EmployeeCode int NOT NULL PRIMARY KEY, EducationDescription nvarchar(400) NULL, UniversityCode int NULL,
    FacultyCode int NULL, QualificationCode int NULL, SpecializationCode int NULL, FineSpecializationCode int NULL, GradeCode int NULL, gradeYear int NULL);
CREATE TABLE IF NOT EXISTS EmployeesData (EmployeeCode int NOT NULL PRIMARY KEY, PrefixTypeCode int NULL);
CREATE TABLE IF NOT EXISTS HealthInsuranceCard (EmployeeCode int NOT NULL PRIMARY KEY, HealthInsuranceTypeCode int NULL, CardNumber nvarchar(50) NULL,
    IssuePlace nvarchar(200) NULL, IssueDate datetime NULL, IssueDateHijri nvarchar(20) NULL, ExpireDate datetime NULL, ExpireDateHijri nvarchar(20) NULL);

-- Relatives and their medical cards (Emp_GetEmployeeMedicalIssue)
CREATE TABLE IF NOT EXISTS RelativeTypes (RelativeTypeCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE IF NOT EXISTS Relatives (RelativeCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, EmployeeCode int NOT NULL, RelativeTypeCode int NULL,
    Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL, MedicalCardNumber nvarchar(50) NULL, MedicalIssuePlace nvarchar(200) NULL,
    MedicalIssueDate datetime NULL, MedicalIssueDateHijri nvarchar(20) NULL, MedicalExpireDate datetime NULL, MedicalExpireDateHijri nvarchar(20) NULL);

-- Attendance. The database holds one attendance table per month, TimeAttend{yyyyMM}, and one net-pay
-- table per year, ResultNet{yyyy}; TimeAttend and ResultNet below give their columns, and a month's
-- or year's table is made from them when needed: CREATE TABLE TimeAttend204603 AS SELECT * FROM TimeAttend WHERE 1 = 0.
CREATE TABLE IF NOT EXISTS TimeAttend (EmployeeCode int NOT NULL, Date datetime NOT NULL, DateHijri nvarchar(20) NULL,
    AcTimeIn nvarchar(10) NULL, AcTimeOut nvarchar(10) NULL, TimeIn2 nvarchar(10) NULL, TimeOut2 nvarchar(10) NULL,
    ComeLateMinutes int NULL, LeaveEarlyMinutes int NULL, ShortMinutes int NULL, OverMinutes int NULL, WorkMinutes int NULL,
    VacationCode int NULL, DVacationCode int NULL, ShiftCode int NULL, TimePermissionsMySerialIn int NULL, TimePermissionsMySerialOut int NULL,
    Department nvarchar(20) NULL);
CREATE TABLE IF NOT EXISTS ResultNet (EmployeeCode int NOT NULL, PYear int NOT NULL, Period int NOT NULL, Net float NULL);
CREATE TABLE IF NOT EXISTS ResultNetExtension (EmployeeCode int NOT NULL, PYear int NOT NULL, Period int NOT NULL, Net2 float NULL,
    Net3 float NULL, Net4 float NULL, Net5 float NULL);
CREATE TABLE IF NOT EXISTS VacationType (VacationCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL,
    Abbreviation nvarchar(20) NULL, MYColor int NULL, DisplayInMovementVacations bit NULL, IncludeWorkingHour bit NULL);
CREATE TABLE IF NOT EXISTS TimePermissions (MySerial int NOT NULL PRIMARY KEY, EmployeeCode int NULL, TimePermissionCode int NULL, ComeLateOrOutEarly int NULL,
    PermissionsDate datetime NULL, TimeFrom nvarchar(10) NULL, TimeTo nvarchar(10) NULL, TotalMinutes int NULL, Reason nvarchar(400) NULL, PYear int NULL);
CREATE TABLE IF NOT EXISTS ShiftsTypes (ShiftCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL,
    ShiftTimeFrom nvarchar(10) NULL, ShiftTimeTo nvarchar(10) NULL, ShiftTimeTypeCode tinyint NULL, WorkingHours float NULL,
    IgnoreMinutesBeforeTimeIn bit NULL);
CREATE TABLE IF NOT EXISTS LeaveTransaction (Serial int IDENTITY(1,1) NOT NULL PRIMARY KEY, EmployeeCode int NOT NULL, VacationCode int NOT NULL,
    FromDate datetime NOT NULL, ToDate datetime NULL, DaysCount float NOT NULL DEFAULT 0, Comment nvarchar(400) NULL);
CREATE TABLE IF NOT EXISTS TimeCheckInOutPureData (EmployeeCode int NOT NULL, MyDate datetime NULL, MyDateHijri nvarchar(20) NULL, MyTime nvarchar(20) NULL,
    CHECKTIMEText nvarchar(50) NULL, InOut tinyint NULL, MachineNumber nvarchar(50) NULL, AddBy int NULL, AddDate datetime NULL);

-- VacationDue's monthly columns that 01_common.sql doesn't add (the balance check sums all twelve)
CREATE ALIAS VacationDueHolidayColumns AS $$
void add(java.sql.Connection c) throws java.sql.SQLException
{
    try (java.sql.Statement s = c.createStatement())
    {
        for (String k : new String[] {"Holiday", "ConsumeHoliday", "DiscountHoliday", "Fourth"})
            for (int m = 1; m <= 12; m++)
                s.execute("ALTER TABLE VacationDue ADD COLUMN IF NOT EXISTS " + k + (m < 10 ? "0" : "") + m + " float NULL");
    }
}
$$;
CALL VacationDueHolidayColumns();
DROP ALIAS VacationDueHolidayColumns;

-- Career, contracts, health and qualifications (self-service history views)
CREATE TABLE IF NOT EXISTS SubContractGroups (SubContractGroupCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE IF NOT EXISTS EmployeesSubContracts (EmployeeCode int NOT NULL, SubContractCode tinyint NOT NULL, SubContractGroupCode int NULL,
    SubContractDate datetime NULL, SubContractExpireDate datetime NULL, Amount float NULL, SectionCode nvarchar(20) NULL,
    SubContractPositionCode nvarchar(20) NULL, CurrencyCode int NULL, ManagerCode int NULL, CostCenter nvarchar(50) NULL);
CREATE TABLE IF NOT EXISTS Promotions (EmployeeCode int NOT NULL, PromotionDate datetime NULL, OldLevel tinyint NULL, NewLevel tinyint NULL,
    OldSalary float NULL, NewSalary float NULL, OldSection nvarchar(20) NULL, NewSection nvarchar(20) NULL, OldPosition nvarchar(20) NULL,
    NewPosition nvarchar(20) NULL, OldLocation tinyint NULL, NewLocation tinyint NULL);
CREATE TABLE IF NOT EXISTS HealthCard (EmployeeCode int NOT NULL PRIMARY KEY, CardNumber nvarchar(50) NULL, IssueDate datetime NULL,
    ExpireDate datetime NULL, IssuePlace nvarchar(200) NULL);
CREATE TABLE IF NOT EXISTS ComprehensiveHealthInsuranceTypes (ComprehensiveHealthInsuranceTypeCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL,
    Arabic_Name nvarchar(200) NULL);
CREATE TABLE IF NOT EXISTS EmployeeComprehensiveHealthInsurance (EmployeeCode int NOT NULL PRIMARY KEY, ComprehensiveHealthInsuranceTypeCode int NULL,
    ComprehensiveHealthInsuranceSalary float NULL, ComprehensiveHealthInsuranceCompanyShare float NULL, ComprehensiveHealthInsuranceEmployeeShare float NULL,
    ComprehensiveHealthInsuranceWifeShare float NULL, ComprehensiveHealthInsuranceDependentsShare float NULL, ComprehensiveHealthInsuranceIssueDate datetime NULL,
    ComprehensiveHealthInsuranceIDNumber nvarchar(50) NULL, ComprehensiveHealthInsuranceIssuePlace nvarchar(200) NULL);
CREATE TABLE IF NOT EXISTS EmployeeEducationFullData (EmployeeCode int NOT NULL, UniversityCode int NULL, FacultyCode int NULL, QualificationCode int NULL,
    SpecializationCode int NULL, GradeCode int NULL, gradeYear int NULL);
CREATE TABLE IF NOT EXISTS Universities (UniversityCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE IF NOT EXISTS Faculties (FacultyCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE IF NOT EXISTS Qualifications (QualificationCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE IF NOT EXISTS Specializations (SpecializationCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE IF NOT EXISTS FineSpecializations (FineSpecializationCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE IF NOT EXISTS Grades (GradeCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);

-- Payslip e-mails and medical care (payroll database tables, here in the same database)
CREATE TABLE IF NOT EXISTS EmailPaySlipLog (EmailPaySlipLogCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, ToUser nvarchar(200) NULL, EmployeeCode int NOT NULL,
    Status bit NOT NULL DEFAULT 0, ErrorMessage nvarchar(max) NULL, Month int NOT NULL, Year int NOT NULL, CreationDate datetime NULL, CreatedBy int NULL, Net float NULL);
CREATE TABLE IF NOT EXISTS MedicalTypes (MedicalTypeCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE IF NOT EXISTS MedicalInvoices (Serial int IDENTITY(1,1) NOT NULL PRIMARY KEY, EmployeeCode int NOT NULL, MedicalTypeCode int NOT NULL,
    InvoiceNumber nvarchar(50) NULL, Date datetime NULL, Amount float NULL, Comment nvarchar(400) NULL);
CREATE TABLE IF NOT EXISTS MedicalCareBalances (EmployeeCode int NOT NULL, MedicalTypeCode int NOT NULL, CalculatedBalanceValue float NULL,
    ConsumptionValue float NULL, PRIMARY KEY (EmployeeCode, MedicalTypeCode));

-- Procedures of BLL.Personal (PersonalEntities.Emp_*), called as CALL name(parameters in order)
CREATE ALIAS Emp_GetHolidayCount AS $$
java.sql.ResultSet count(java.sql.Connection c, java.sql.Timestamp start, java.sql.Timestamp end, Integer employeeCode) throws java.sql.SQLException
{
    java.sql.PreparedStatement p = c.prepareStatement("SELECT CAST(COUNT(DISTINCT CAST(DayDate AS date)) AS int) AS HolidayCount FROM HolidaysMap"
        + " WHERE CAST(DayDate AS date) BETWEEN CAST(? AS date) AND CAST(? AS date)");
    p.setTimestamp(1, start);
    p.setTimestamp(2, end);
    return p.executeQuery();
}
$$;
CREATE ALIAS Emp_GetDayOffCount AS $$
java.sql.ResultSet count(java.sql.Connection c, java.sql.Timestamp start, java.sql.Timestamp end, Integer employeeCode) throws java.sql.SQLException
{
    java.sql.PreparedStatement p = c.prepareStatement("SELECT CAST(COUNT(DISTINCT CAST(DayDate AS date)) AS int) AS DayOffCount FROM DayOffMap"
        + " WHERE EmployeeCode = ? AND CAST(DayDate AS date) BETWEEN CAST(? AS date) AND CAST(? AS date)");
    p.setObject(1, employeeCode);
    p.setTimestamp(2, start);
    p.setTimestamp(3, end);
    return p.executeQuery();
}
$$;
CREATE ALIAS Emp_GetEmployeeSalaryDetails AS $$
java.sql.ResultSet rows(java.sql.Connection c, Integer employeeCode) throws java.sql.SQLException
{
    java.sql.PreparedStatement p = c.prepareStatement("SELECT s.BandCode, s.Amount, b.Arabic_Name AS BasisNameAr, b.Name AS BasisNameEn"
        + " FROM Salary_Details s LEFT JOIN Basis b ON b.BandCode = s.BandCode WHERE s.EmployeeCode = ? ORDER BY s.BandCode");
    p.setObject(1, employeeCode);
    return p.executeQuery();
}
$$;
CREATE ALIAS Emp_GetEmployeeMedicalIssue AS $$
java.sql.ResultSet rows(java.sql.Connection c, Integer employeeCode) throws java.sql.SQLException
{
    java.sql.PreparedStatement p = c.prepareStatement("SELECT r.MedicalIssuePlace, r.MedicalCardNumber, r.MedicalIssueDate, r.MedicalIssueDateHijri,"
        + " r.MedicalExpireDate, r.MedicalExpireDateHijri, t.Arabic_Name AS RelativeTypeNameAr, t.Name AS RelativeTypeNameEn,"
        + " r.Arabic_Name AS RelativesNameAr, r.Name AS RelativesNameEn FROM Relatives r LEFT JOIN RelativeTypes t ON t.RelativeTypeCode = r.RelativeTypeCode"
        + " WHERE r.EmployeeCode = ? AND r.MedicalCardNumber IS NOT NULL ORDER BY r.RelativeCode");
    p.setObject(1, employeeCode);
    return p.executeQuery();
}
$$;
CREATE ALIAS Emp_GetEmployeeProfile AS $$
java.sql.ResultSet rows(java.sql.Connection c, Integer employeeCode) throws java.sql.SQLException
{
    java.sql.PreparedStatement p = c.prepareStatement("SELECT e.EmployeeCode, it.Arabic_Name AS InsuranceTypesNameAr, it.Name AS InsuranceTypesNameEn,"
        + " ins.Arabic_Name AS InsurerNameAr, ins.Name AS InsurerNameEn, si.BasicEmployeeShare, si.BasicCompanyShare, si.InsuranceDate,"
        + " si.InsuranceDateHijri, e.InsuranceNumber, si.MaxBasic, ht.Arabic_Name AS MedicalInsuranceTypeNameAr, ht.Name AS MedicalInsuranceTypeNameEn,"
        + " hc.IssuePlace AS EmpExtendIssuePlace, hc.IssueDate AS EmpExtendIssueDate, hc.IssueDateHijri AS EmpExtendIssueDateHijri,"
        + " hc.ExpireDate AS EmpExtendExpireDate, hc.ExpireDateHijri AS EmpExtendExpireDateHijri, hc.CardNumber AS EmpExtendCardNumber,"
        + " cur.Arabic_Name AS CurrenciesNameAr, cur.Name AS CurrenciesNameEn, con.Arabic_Name AS ContractNameAr, con.Name AS ContractNameEn,"
        + " e.HiringDate, e.HiringDateHijri, e.ProbationDate, e.ProbationDateHijri, e.ContractDate, e.ContractDateHijri, e.ContractExpireDate,"
        + " e.ContractExpireDateHijri FROM Employees e LEFT JOIN SocialInsurance si ON si.EmployeeCode = e.EmployeeCode"
        + " LEFT JOIN Insurer ins ON ins.InsurerCode = si.InsurerCode LEFT JOIN InsuranceTypes it ON it.InsuranceCode = e.InsuranceCode"
        + " LEFT JOIN HealthInsuranceCard hc ON hc.EmployeeCode = e.EmployeeCode"
        + " LEFT JOIN HealthInsuranceTypes ht ON ht.HealthInsuranceTypeCode = hc.HealthInsuranceTypeCode"
        + " LEFT JOIN Currencies cur ON cur.CurrencyCode = e.CurrencyCode LEFT JOIN Contract con ON con.ContractCode = e.ContractCode"
        + " WHERE e.EmployeeCode = ?");
    p.setObject(1, employeeCode);
    return p.executeQuery();
}
$$;
