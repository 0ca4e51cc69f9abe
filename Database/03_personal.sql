-- Tables and procedures of the personnel repositories (BLL.Personal, 003); the shared dbo tables
-- they read (employees, the organisation, ...) are in 01_common.sql.

-- Lookups
CREATE TABLE Currencies (CurrencyCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE Nationality (NationalityCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL, NationalityType int NULL,
    CountryName nvarchar(200) NULL, CountryArabic_Name nvarchar(200) NULL);
CREATE TABLE Foundations (FoundationCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE EmployeeLaborOffice (EmployeeCode int NOT NULL PRIMARY KEY, EstablishmentCode int NULL);
CREATE TABLE PositionsGroup (PositionGroupCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL,
    Closed bit NULL);
CREATE TABLE CostCenter (CostCenter nvarchar(50) NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE PrefixTypes (PrefixTypeCode int NOT NULL PRIMARY KEY, ShortName nvarchar(50) NULL, ShortArabicName nvarchar(50) NULL);
CREATE TABLE TimeScheduleTypes (TimeScheduleTypeCode int NOT NULL PRIMARY KEY, DayoffNumber1 int NULL, DayoffNumber2 int NULL);
CREATE TABLE EmployeeMobileAppData (EmployeeCode int NOT NULL PRIMARY KEY, WhatsappNumberKey nvarchar(10) NULL, WhatsappNumber nvarchar(50) NULL);
CREATE TABLE Tasks (TaskCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, EmployeeCode int NULL, Date datetime NULL);
CREATE TABLE AC_Authority (AuthorityCode int NOT NULL PRIMARY KEY, LocationCode tinyint NULL);

-- Budgets, machines, web punches, employee groups and delegations
CREATE TABLE Budget (SectionCode nvarchar(20) NOT NULL, PositionCode nvarchar(20) NOT NULL, Budget int NULL, Actual int NULL,
    PRIMARY KEY (SectionCode, PositionCode));
CREATE TABLE Machine (MachineCode int IDENTITY(1,1) NOT NULL PRIMARY KEY);
CREATE TABLE WebCheckInOut (EmployeeCode int NOT NULL, CHECKTIMEText nvarchar(50) NULL, MyDate datetime NULL, MyDateHijri nvarchar(50) NULL,
    MyTime nvarchar(20) NULL, InOut tinyint NULL, MachineNumber nvarchar(50) NULL, AddBy int NULL, AddDate datetime NULL, MDT datetime NULL);
CREATE TABLE EmployeeGroup (EmployeeGroupCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL,
    IsDefault bit NOT NULL, ModificationDate datetime NULL, ModifiedBy int NULL);
CREATE TABLE Employee_EmployeeGroup (Employee_EmployeeGroupCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, EmployeeGroupCode int NOT NULL,
    EmployeeCode int NULL);
CREATE TABLE Emp_Delegation (DelegationId int IDENTITY(1,1) NOT NULL PRIMARY KEY, EmployeeId int NOT NULL, DelegatorId int NOT NULL,
    FromDate datetime NOT NULL, ToDate datetime NOT NULL, CreationDate datetime NOT NULL, IsAddRequest bit NOT NULL, RowStatusCode tinyint NOT NULL);
CREATE TABLE Emp_DelegationDetail (DelegationDetailId int IDENTITY(1,1) NOT NULL PRIMARY KEY, DelegationId int NOT NULL, DelegationTypeId int NULL);
CREATE TABLE Emp_DelegationSection (DelegationId int NOT NULL, SectionCode nvarchar(20) NOT NULL, PRIMARY KEY (DelegationId, SectionCode));

-- The employee profile (EmployeeRepository.GetEmployeeProfile) and its lookups
CREATE TABLE Org4 (Org4Code int NOT NULL PRIMARY KEY, FatherCode int NULL, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE Org5 (Org5Code int NOT NULL PRIMARY KEY, FatherCode int NULL, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE MaritalStatus (MaritalCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE Insurer (InsurerCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE InsuranceTypes (InsuranceCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE SocialInsurance (EmployeeCode int NOT NULL PRIMARY KEY, InsurerCode int NULL, BasicEmployeeShare float NULL,
    BasicCompanyShare float NULL, VariableEmployeeShare float NULL, VariableCompanyShare float NULL, InsuranceDate datetime NULL,
    InsuranceDateHijri nvarchar(20) NULL, MaxBasic float NULL);
CREATE TABLE EmployeeEducationData (EmployeeCode int NOT NULL PRIMARY KEY, EducationDescription nvarchar(400) NULL, UniversityCode int NULL,
    FacultyCode int NULL, QualificationCode int NULL, SpecializationCode int NULL, FineSpecializationCode int NULL, GradeCode int NULL, gradeYear int NULL);
CREATE TABLE EmployeesData (EmployeeCode int NOT NULL PRIMARY KEY, PrefixTypeCode int NULL);
CREATE TABLE HealthInsuranceCard (EmployeeCode int NOT NULL PRIMARY KEY, HealthInsuranceTypeCode int NULL, CardNumber nvarchar(50) NULL,
    IssuePlace nvarchar(200) NULL, IssueDate datetime NULL, IssueDateHijri nvarchar(20) NULL, ExpireDate datetime NULL, ExpireDateHijri nvarchar(20) NULL);

-- Relatives and their medical cards (Emp_GetEmployeeMedicalIssue)
CREATE TABLE RelativeTypes (RelativeTypeCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE Relatives (RelativeCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, EmployeeCode int NOT NULL, RelativeTypeCode int NULL,
    Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL, MedicalCardNumber nvarchar(50) NULL, MedicalIssuePlace nvarchar(200) NULL,
    MedicalIssueDate datetime NULL, MedicalIssueDateHijri nvarchar(20) NULL, MedicalExpireDate datetime NULL, MedicalExpireDateHijri nvarchar(20) NULL);

-- Attendance. The database holds one attendance table per month, TimeAttend{yyyyMM}, and one net-pay
-- table per year, ResultNet{yyyy}; TimeAttend and ResultNet below give their columns, and a month's
-- or year's table is made from them when needed: CREATE TABLE TimeAttend204603 AS SELECT * FROM TimeAttend WHERE 1 = 0.
CREATE TABLE TimeAttend (EmployeeCode int NOT NULL, Date datetime NOT NULL, DateHijri nvarchar(20) NULL,
    AcTimeIn nvarchar(10) NULL, AcTimeOut nvarchar(10) NULL, TimeIn2 nvarchar(10) NULL, TimeOut2 nvarchar(10) NULL,
    ComeLateMinutes int NULL, LeaveEarlyMinutes int NULL, ShortMinutes int NULL, OverMinutes int NULL, WorkMinutes int NULL,
    VacationCode int NULL, DVacationCode int NULL, ShiftCode int NULL, TimePermissionsMySerialIn int NULL, TimePermissionsMySerialOut int NULL,
    Department nvarchar(20) NULL);
CREATE TABLE ResultNet (EmployeeCode int NOT NULL, PYear int NOT NULL, Period int NOT NULL, Net float NULL);
CREATE TABLE ResultNetExtension (EmployeeCode int NOT NULL, PYear int NOT NULL, Period int NOT NULL, Net2 float NULL,
    Net3 float NULL, Net4 float NULL, Net5 float NULL);
CREATE TABLE TimePermissions (MySerial int NOT NULL PRIMARY KEY, EmployeeCode int NULL, TimePermissionCode int NULL, ComeLateOrOutEarly int NULL,
    PermissionsDate datetime NULL, TimeFrom nvarchar(10) NULL, TimeTo nvarchar(10) NULL, TotalMinutes int NULL, Reason nvarchar(400) NULL, PYear int NULL);
CREATE TABLE ShiftsTypes (ShiftCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL,
    ShiftTimeFrom nvarchar(10) NULL, ShiftTimeTo nvarchar(10) NULL, ShiftTimeTypeCode tinyint NULL, WorkingHours float NULL,
    IgnoreMinutesBeforeTimeIn bit NULL);
CREATE TABLE LeaveTransaction (Serial int IDENTITY(1,1) NOT NULL PRIMARY KEY, EmployeeCode int NOT NULL, VacationCode int NOT NULL,
    FromDate datetime NOT NULL, ToDate datetime NULL, DaysCount float NOT NULL DEFAULT 0, Comment nvarchar(400) NULL);
CREATE TABLE TimeCheckInOutPureData (EmployeeCode int NOT NULL, MyDate datetime NULL, MyDateHijri nvarchar(20) NULL, MyTime nvarchar(20) NULL,
    CHECKTIMEText nvarchar(50) NULL, InOut tinyint NULL, MachineNumber nvarchar(50) NULL, AddBy int NULL, AddDate datetime NULL);

-- Career, contracts, health and qualifications (self-service history views)
CREATE TABLE SubContractGroups (SubContractGroupCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE EmployeesSubContracts (EmployeeCode int NOT NULL, SubContractCode tinyint NOT NULL, SubContractGroupCode int NULL,
    SubContractDate datetime NULL, SubContractExpireDate datetime NULL, Amount float NULL, SectionCode nvarchar(20) NULL,
    SubContractPositionCode nvarchar(20) NULL, CurrencyCode int NULL, ManagerCode int NULL, CostCenter nvarchar(50) NULL);
CREATE TABLE Promotions (EmployeeCode int NOT NULL, PromotionDate datetime NULL, OldLevel tinyint NULL, NewLevel tinyint NULL,
    OldSalary float NULL, NewSalary float NULL, OldSection nvarchar(20) NULL, NewSection nvarchar(20) NULL, OldPosition nvarchar(20) NULL,
    NewPosition nvarchar(20) NULL, OldLocation tinyint NULL, NewLocation tinyint NULL);
CREATE TABLE HealthCard (EmployeeCode int NOT NULL PRIMARY KEY, CardNumber nvarchar(50) NULL, IssueDate datetime NULL,
    ExpireDate datetime NULL, IssuePlace nvarchar(200) NULL);
CREATE TABLE ComprehensiveHealthInsuranceTypes (ComprehensiveHealthInsuranceTypeCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL,
    Arabic_Name nvarchar(200) NULL);
CREATE TABLE EmployeeComprehensiveHealthInsurance (EmployeeCode int NOT NULL PRIMARY KEY, ComprehensiveHealthInsuranceTypeCode int NULL,
    ComprehensiveHealthInsuranceSalary float NULL, ComprehensiveHealthInsuranceCompanyShare float NULL, ComprehensiveHealthInsuranceEmployeeShare float NULL,
    ComprehensiveHealthInsuranceWifeShare float NULL, ComprehensiveHealthInsuranceDependentsShare float NULL, ComprehensiveHealthInsuranceIssueDate datetime NULL,
    ComprehensiveHealthInsuranceIDNumber nvarchar(50) NULL, ComprehensiveHealthInsuranceIssuePlace nvarchar(200) NULL);
CREATE TABLE EmployeeEducationFullData (EmployeeCode int NOT NULL, UniversityCode int NULL, FacultyCode int NULL, QualificationCode int NULL,
    SpecializationCode int NULL, GradeCode int NULL, gradeYear int NULL);
CREATE TABLE Universities (UniversityCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE Faculties (FacultyCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE Qualifications (QualificationCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE Specializations (SpecializationCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE FineSpecializations (FineSpecializationCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE Grades (GradeCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);

-- Payslip e-mails and medical care (payroll database tables, here in the same database)
CREATE TABLE EmailPaySlipLog (EmailPaySlipLogCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, ToUser nvarchar(200) NULL, EmployeeCode int NOT NULL,
    Status bit NOT NULL DEFAULT 0, ErrorMessage nvarchar(max) NULL, Month int NOT NULL, Year int NOT NULL, CreationDate datetime NULL, CreatedBy int NULL, Net float NULL);
CREATE TABLE MedicalTypes (MedicalTypeCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE MedicalInvoices (Serial int IDENTITY(1,1) NOT NULL PRIMARY KEY, EmployeeCode int NOT NULL, MedicalTypeCode int NOT NULL,
    InvoiceNumber nvarchar(50) NULL, Date datetime NULL, Amount float NULL, Comment nvarchar(400) NULL);
CREATE TABLE MedicalCareBalances (EmployeeCode int NOT NULL, MedicalTypeCode int NOT NULL, CalculatedBalanceValue float NULL,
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
