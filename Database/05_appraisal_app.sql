-- Tables and columns of the appraisal application services (BLL.Appraisal: promotion statuses,
-- evaluation data). Tables that 02_appraisal.sql creates are created here only if it hasn't, with
-- the columns these services use; missing columns are added.

CREATE TABLE IF NOT EXISTS PromotionStatus (PromotionStatusCode int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);

-- Organisation tables: names of positions, levels, departments and divisions; what an employee
-- record holds for choosing whom to evaluate.
CREATE TABLE IF NOT EXISTS Positions (PositionCode nvarchar(20) NOT NULL PRIMARY KEY);
ALTER TABLE Positions ADD COLUMN IF NOT EXISTS Name nvarchar(200) NULL;
ALTER TABLE Positions ADD COLUMN IF NOT EXISTS Arabic_Name nvarchar(200) NULL;
CREATE TABLE IF NOT EXISTS Levels (LevelCode tinyint NOT NULL PRIMARY KEY);
ALTER TABLE Levels ADD COLUMN IF NOT EXISTS Name nvarchar(200) NULL;
ALTER TABLE Levels ADD COLUMN IF NOT EXISTS Arabic_Name nvarchar(200) NULL;
CREATE TABLE IF NOT EXISTS Departments (DepartmentCode nvarchar(20) NOT NULL PRIMARY KEY);
ALTER TABLE Departments ADD COLUMN IF NOT EXISTS Name nvarchar(200) NULL;
ALTER TABLE Departments ADD COLUMN IF NOT EXISTS Arabic_Name nvarchar(200) NULL;
CREATE TABLE IF NOT EXISTS Divisions (DivisionCode nvarchar(20) NOT NULL PRIMARY KEY);
ALTER TABLE Divisions ADD COLUMN IF NOT EXISTS Name nvarchar(200) NULL;
ALTER TABLE Divisions ADD COLUMN IF NOT EXISTS Arabic_Name nvarchar(200) NULL;
CREATE TABLE IF NOT EXISTS Employees (EmployeeCode int NOT NULL PRIMARY KEY);
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS Active tinyint NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS LocationCode tinyint NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS DivisionCode nvarchar(20) NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS DepartmentCode nvarchar(20) NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS SectionCode nvarchar(20) NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS PositionCode nvarchar(20) NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS LevelCode tinyint NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS HiringDate datetime NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS ContractDate datetime NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS ProbationDate datetime NULL;
ALTER TABLE Employees ADD COLUMN IF NOT EXISTS ResignationDate datetime NULL;

-- Evaluation types, periods and the employees' evaluations (as in 02_appraisal.sql).
CREATE TABLE IF NOT EXISTS appraisal.EvaluationType (EvaluationTypeCode int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL, IsSpecificEmployees bit NOT NULL DEFAULT 0,
    IsAllEmployees bit NOT NULL DEFAULT 0, IsRepeated bit NOT NULL DEFAULT 0, IsActiveOnly bit NOT NULL DEFAULT 0,
    FromLocationCode tinyint NULL, ToLocationCode tinyint NULL, FromDivisionCode nvarchar(20) NULL, ToDivisionCode nvarchar(20) NULL,
    FromDepartmentCode nvarchar(20) NULL, ToDepartmentCode nvarchar(20) NULL, FromSectionCode nvarchar(20) NULL, ToSectionCode nvarchar(20) NULL,
    FromPositionCode nvarchar(20) NULL, ToPositionCode nvarchar(20) NULL, FromLevelCode tinyint NULL, ToLevelCode tinyint NULL,
    FromHiringDate datetime NULL, ToHiringDate datetime NULL, FromContractDate datetime NULL, ToContractDate datetime NULL,
    FromProbationDate datetime NULL, ToProbationDate datetime NULL, LocationCodes nvarchar(max) NULL, DivisionCodes nvarchar(max) NULL,
    DepartmentCodes nvarchar(max) NULL, SectionCodes nvarchar(max) NULL, PositionCodes nvarchar(max) NULL, LevelCodes nvarchar(max) NULL);
CREATE TABLE IF NOT EXISTS appraisal.EvaluationTypeEmployee (EvaluationTypeCode int NOT NULL, EmployeeCode int NOT NULL,
    DivisionCode nvarchar(20) NULL, DepartmentCode nvarchar(20) NULL, SectionCode nvarchar(20) NULL, PRIMARY KEY (EvaluationTypeCode, EmployeeCode));
CREATE TABLE IF NOT EXISTS appraisal.EvaluationRepeatDates (EvaluationTypeCode int NOT NULL, StepNumber int NOT NULL, DateType int NOT NULL,
    FromDate datetime NULL, ToDate datetime NULL, PRIMARY KEY (EvaluationTypeCode, StepNumber, DateType));
CREATE TABLE IF NOT EXISTS appraisal.EvaluationPeriod (EvaluationPeriodCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, EvaluationTypeCode int NOT NULL,
    StepNumber int NOT NULL DEFAULT 1, Status tinyint NOT NULL DEFAULT 0, PeriodFromDate datetime NULL, PeriodToDate datetime NULL,
    StartNotificationDate datetime NULL, RepetitionRate int NULL);
CREATE TABLE IF NOT EXISTS appraisal.EvaluationTypeCategory (EvaluationTypeCode int NOT NULL, AppraisalCategoryCode int NOT NULL,
    Percentage float NOT NULL DEFAULT 0, WeightCompetency float NULL, WeightKpi float NULL, AttendancePointSetupCode int NULL,
    PRIMARY KEY (EvaluationTypeCode, AppraisalCategoryCode));
CREATE TABLE IF NOT EXISTS appraisal.EmployeeEvaluation (EmployeeEvaluationCode int IDENTITY(1,1) NOT NULL PRIMARY KEY, EmployeeCode int NOT NULL,
    EvaluationTypeCode int NOT NULL, EvaluationPeriodCode int NOT NULL, DivisionCode nvarchar(20) NULL, DepartmentCode nvarchar(20) NULL,
    SectionCode nvarchar(20) NULL, Status tinyint NOT NULL DEFAULT 0, Percentage float NOT NULL DEFAULT 0, NotEvaluated bit NOT NULL DEFAULT 0,
    CreatedBy int NULL, CreationDate datetime NULL, CreationDateHijri nvarchar(20) NULL);
CREATE TABLE IF NOT EXISTS appraisal.EmployeeEvaluationCategory (EmployeeEvaluationCategoryCode int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    EmployeeEvaluationCode int NOT NULL, AppraisalCategoryCode int NOT NULL, TargetPercentage float NOT NULL DEFAULT 0,
    ActualPercentage float NOT NULL DEFAULT 0, CategoryWeightCompetency float NULL, CategoryWeightKpi float NULL);
CREATE TABLE IF NOT EXISTS appraisal.EmployeeEvaluationItem (EmployeeEvaluationItemCode int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    EmployeeEvaluationCategoryCode int NOT NULL, EvaluatedByEmpCode int NOT NULL);
