-- Tables and functions of the appraisal jobs (NotificationService: AppraisalRepositry,
-- EvaluationRepositry) in the appraisal and PMS schemas; the shared dbo tables they read are in
-- 01_common.sql.

-- dbo.f_split(list, sep): one row per non-empty item, column val.
CREATE ALIAS IF NOT EXISTS dbo.f_split AS $$
java.sql.ResultSet split(java.sql.Connection conn, String list, String sep) throws java.sql.SQLException
{
    org.h2.tools.SimpleResultSet rs = new org.h2.tools.SimpleResultSet();
    rs.addColumn("val", java.sql.Types.VARCHAR, 4000, 0);
    if (list == null || conn.getMetaData().getURL().equals("jdbc:columnlist:connection"))
        return rs;
    for (String s : list.split(java.util.regex.Pattern.quote(sep == null ? "," : sep)))
        if (!s.trim().isEmpty())
            rs.addRow(s.trim());
    return rs;
}
$$;

-- Yearly attendance deduction points per employee and month (Period).
CREATE TABLE TimeAttendanceEvaluationYealy (
    EmployeeCode int NOT NULL, PYear int NOT NULL, Period int NOT NULL, Points float NULL, Exemption bit NOT NULL DEFAULT 0);

-- PMS: KPI appraisal settings and the employees' review periods
CREATE TABLE PMS.Evaluations (EvaluationCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE PMS.AppraisalSettings (AppraisalSettingCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, EvaluationCode int NOT NULL,
    PYear int NOT NULL, ResponsibleKPIUserId int NULL);
CREATE TABLE PMS.AppraisalSettingDetails (AppraisalSettingDetailCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, EmployeeFilter nvarchar(max) NULL);
CREATE TABLE PMS.AppraisalSettingPeriods (AppraisalSettingPeriodCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, AppraisalSettingCode int NULL,
    Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
CREATE TABLE PMS.AppraisalSettingPeriodDetails (AppraisalSettingPeriodDetailCode int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    AppraisalSettingPeriodCode int NOT NULL, KPIFromDate datetime NULL, KPIToDate datetime NULL);
CREATE TABLE PMS.AppraisalEmployeeperiods (AppraisalEmployeeperiodCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, AppraisalperiodCode int NOT NULL,
    AppraisalSettingCode int NOT NULL, IsSentToEmployee bit NOT NULL DEFAULT 0, Status int NULL);
CREATE TABLE PMS.AppraisalEmployeeSubEvaluations (AppraisalEmployeeSubEvaluationCode int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    AppraisalEmployeeperiodCode int NOT NULL, EmployeeCode int NOT NULL, SubEvaluationCode int NULL);
CREATE TABLE PMS.AppraisalEmployeeKPIs (AppraisalEmployeeKPICode int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    AppraisalEmployeeSubEvaluationCode int NOT NULL, KPIElementCode int NOT NULL);
CREATE TABLE PMS.KPIElementUserType (KPIElementCode int NOT NULL, UserTypeCode int NOT NULL, PRIMARY KEY (KPIElementCode, UserTypeCode));

-- appraisal: evaluation types, their periods and the employees' evaluations
CREATE TABLE appraisal.EvaluationType (
    EvaluationTypeCode int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Name nvarchar(200) NULL,
    Arabic_Name nvarchar(200) NULL,
    IsSpecificEmployees bit NOT NULL DEFAULT 0,
    IsAllEmployees bit NOT NULL DEFAULT 0,
    IsRepeated bit NOT NULL DEFAULT 0,
    IsActiveOnly bit NOT NULL DEFAULT 0,
    FromLocationCode tinyint NULL, ToLocationCode tinyint NULL,
    FromDivisionCode nvarchar(20) NULL, ToDivisionCode nvarchar(20) NULL,
    FromDepartmentCode nvarchar(20) NULL, ToDepartmentCode nvarchar(20) NULL,
    FromSectionCode nvarchar(20) NULL, ToSectionCode nvarchar(20) NULL,
    FromPositionCode nvarchar(20) NULL, ToPositionCode nvarchar(20) NULL,
    FromLevelCode tinyint NULL, ToLevelCode tinyint NULL,
    FromHiringDate datetime NULL, ToHiringDate datetime NULL,
    FromContractDate datetime NULL, ToContractDate datetime NULL,
    FromProbationDate datetime NULL, ToProbationDate datetime NULL,
    LocationCodes nvarchar(max) NULL, DivisionCodes nvarchar(max) NULL, DepartmentCodes nvarchar(max) NULL,
    SectionCodes nvarchar(max) NULL, PositionCodes nvarchar(max) NULL, LevelCodes nvarchar(max) NULL);
CREATE TABLE appraisal.EvaluationTypeEmployee (EvaluationTypeCode int NOT NULL, EmployeeCode int NOT NULL, DivisionCode nvarchar(20) NULL,
    DepartmentCode nvarchar(20) NULL, SectionCode nvarchar(20) NULL, PRIMARY KEY (EvaluationTypeCode, EmployeeCode));
CREATE TABLE appraisal.EvaluationRepeatDates (EvaluationTypeCode int NOT NULL, StepNumber int NOT NULL, DateType int NOT NULL,
    FromDate datetime NULL, ToDate datetime NULL, PRIMARY KEY (EvaluationTypeCode, StepNumber, DateType));
-- Status: 0 not started, 1 opened, 2 and 3 further stages (3 = attendance scored).
CREATE TABLE appraisal.EvaluationPeriod (EvaluationPeriodCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, EvaluationTypeCode int NOT NULL,
    StepNumber int NOT NULL DEFAULT 1, Status tinyint NOT NULL DEFAULT 0, PeriodFromDate datetime NULL, PeriodToDate datetime NULL,
    StartNotificationDate datetime NULL, RepetitionRate int NULL);
CREATE TABLE appraisal.EvaluationPeriodMonth (EvaluationPeriodCode int NOT NULL, Year int NOT NULL, Month int NOT NULL,
    PRIMARY KEY (EvaluationPeriodCode, Year, Month));
CREATE TABLE appraisal.AppraisalCategory (AppraisalCategoryCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Name nvarchar(200) NULL,
    Arabic_Name nvarchar(200) NULL, IsCalculated bit NOT NULL DEFAULT 0, CalculationMethodCode smallint NULL, AppraisalGrade float NULL);
CREATE TABLE appraisal.AppraisalCategoryType (AppraisalCategoryCode int NOT NULL, CategoryTypeCode smallint NOT NULL,
    PRIMARY KEY (AppraisalCategoryCode, CategoryTypeCode));
CREATE TABLE appraisal.AttendancePointSetup (AttendancePointSetupCode int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    PointVacationPercentage float NOT NULL DEFAULT 0, PointLatePercentage float NOT NULL DEFAULT 0, PointShortPercentage float NOT NULL DEFAULT 0,
    PointMissingFingerprintPercentage float NOT NULL DEFAULT 0, PointTimePermissionPercentage float NOT NULL DEFAULT 0,
    PointPenaltyPercentage float NOT NULL DEFAULT 0);
CREATE TABLE appraisal.EvaluationTypeCategory (EvaluationTypeCode int NOT NULL, AppraisalCategoryCode int NOT NULL, Percentage float NOT NULL DEFAULT 0,
    WeightCompetency float NULL, WeightKpi float NULL, AttendancePointSetupCode int NULL, PRIMARY KEY (EvaluationTypeCode, AppraisalCategoryCode));
CREATE TABLE appraisal.EvaluationTypeElementCategory (EvaluationTypeCode int NOT NULL, EvaluationPeriodCode int NOT NULL,
    IsSentToEmployees bit NOT NULL DEFAULT 0, PRIMARY KEY (EvaluationTypeCode, EvaluationPeriodCode));
CREATE TABLE appraisal.EvaluationTypeSetup (EvaluationTypeCode int NOT NULL PRIMARY KEY,
    SubordinatesPercentage float NOT NULL DEFAULT 0, ColleaguesOfSameDepartmentPercentage float NOT NULL DEFAULT 0,
    ColleaguesOfOtherDepartmentPercentage float NOT NULL DEFAULT 0,
    MinStaffEvalBySameDepartmentType tinyint NOT NULL DEFAULT 0, MinPercentageStaffEvalBySameDepartment float NOT NULL DEFAULT 0,
    PlacementGradesMinStaffEvalInSameDepartment bit NOT NULL DEFAULT 0,
    MinStaffEvalByOtherDepartmentType tinyint NOT NULL DEFAULT 0, MinPercentageStaffEvalByOtherDepartment float NOT NULL DEFAULT 0,
    PlacementGradesMinStaffEvalByOtherDepartment bit NOT NULL DEFAULT 0);
CREATE TABLE appraisal.NotifEvaluationStage (NotifEvaluationStageCode int NOT NULL PRIMARY KEY, Name nvarchar(200) NULL, IsSendToHr bit NOT NULL DEFAULT 0);
CREATE TABLE appraisal.DepartmentRelationship (DepartmentCode nvarchar(20) NOT NULL, RelatedDepartmentCode nvarchar(20) NOT NULL,
    PRIMARY KEY (DepartmentCode, RelatedDepartmentCode));
CREATE TABLE appraisal.EmployeeEvaluation (EmployeeEvaluationCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, EmployeeCode int NOT NULL,
    EvaluationTypeCode int NOT NULL, EvaluationPeriodCode int NOT NULL, DivisionCode nvarchar(20) NULL, DepartmentCode nvarchar(20) NULL,
    SectionCode nvarchar(20) NULL, Status tinyint NOT NULL DEFAULT 0, Percentage float NOT NULL DEFAULT 0, NotEvaluated bit NOT NULL DEFAULT 0,
    CreatedBy int NULL, CreationDate datetime NULL, CreationDateHijri nvarchar(20) NULL);
CREATE TABLE appraisal.EmployeeEvaluationCategory (EmployeeEvaluationCategoryCode int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    EmployeeEvaluationCode int NOT NULL, AppraisalCategoryCode int NOT NULL, TargetPercentage float NOT NULL DEFAULT 0,
    ActualPercentage float NOT NULL DEFAULT 0, CategoryWeightCompetency float NULL, CategoryWeightKpi float NULL);
CREATE TABLE appraisal.EmployeeEvaluationItem (EmployeeEvaluationItemCode int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    EmployeeEvaluationCategoryCode int NOT NULL, EvaluatedByEmpCode int NOT NULL);
-- Attendance events of an employee in an evaluation period (CategoryId: AttendanceCategoryCodes).
CREATE TABLE appraisal.TimeAttendanceEvaluation (TimeAttendanceEvaluationCode int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    EvaluationTypeCode int NOT NULL, EvaluationPeriodCode int NOT NULL, EmployeeCode int NOT NULL, Year int NOT NULL, Month int NOT NULL,
    CategoryId int NOT NULL, Points float NOT NULL DEFAULT 0, Exemption bit NOT NULL DEFAULT 0);
