-- Seed of the notification service's tests (tests/Notification, codes 5100-5999): e-mail templates
-- (EmailTemplateCodes 1-4), the manager-reminder stage, employees, users and evaluation setups.
INSERT INTO EmailTemplate (EmailTemplateTypeCode, Subject, Body) VALUES
    (1, 'KPI', '@Model.EvaluationName @Model.PeriodName @Model.PYear: @Model.KPIFromDate to @Model.KPIToDate'),
    (2, 'Elements', 'Elements of @Model.EvaluationTypeEn from @Model.PeriodFromDate'),
    (3, 'Pending', 'Pending: @Model.EvaluationTypeEn until @Model.PeriodToDate'),
    (4, 'Closing', 'Closing: @Model.EvaluationTypeEn on @Model.PeriodToDate');
INSERT INTO appraisal.NotifEvaluationStage (NotifEvaluationStageCode, Name, IsSendToHr) VALUES (1, 'Push elements', 0);
INSERT INTO Employees (EmployeeCode, Active, DepartmentCode) VALUES
    (5101, 1, '1'), (5102, 1, '1'), (5201, 1, '7'), (5202, 1, '7'), (5251, 1, '7'), (5252, 1, '7'), (5301, 1, '1'),
    (5401, 1, '1'), (5501, 1, '1'), (5601, 1, '1'), (5602, 1, '1');
INSERT INTO EmployeesExtend (EmployeeExtendCode, ManagerCode) VALUES (5101, 5102);
INSERT INTO SecurityUser (SecurityUserCode, UserName, EmployeeCode, Email, RecieveEmailNotifications) VALUES
    (5101, 'boss', 5102, 'boss@example.com', 1), (5103, 'kpi', NULL, 'kpi@example.com', 1),
    (5301, 'hr', NULL, 'hr@example.com', 1), (5401, 'emp', 5401, 'emp@example.com', 1);
INSERT INTO SecurityUserDetail (SecurityUserID, PrivilegeID) VALUES (5301, 10077);
INSERT INTO SecurityUserEmployee (SecurityUserCode, EmployeeCode, LocationCode) VALUES (5301, 5301, 1);
INSERT INTO PMS.Evaluations (EvaluationCode, Name) VALUES (5100, 'Yearly');
INSERT INTO PMS.AppraisalSettings (AppraisalSettingCode, EvaluationCode, PYear, ResponsibleKPIUserId) VALUES (5100, 5100, 2026, 5103);
INSERT INTO PMS.AppraisalSettingPeriods (AppraisalSettingPeriodCode, Name) VALUES (5100, 'Q1');
INSERT INTO PMS.AppraisalSettingPeriodDetails (AppraisalSettingPeriodCode, KPIFromDate, KPIToDate) VALUES (5100, '2026-01-01', '2099-12-31');
INSERT INTO appraisal.EvaluationType (EvaluationTypeCode, Name, IsSpecificEmployees, LocationCodes) VALUES
    (5200, 'Listed', 1, NULL), (5250, 'Listed', 1, NULL), (5253, 'Broken', 0, 'x'), (5300, 'Listed', 1, NULL),
    (5400, 'Listed', 1, NULL), (5500, 'Listed', 1, NULL), (5600, 'Listed', 1, NULL);
INSERT INTO appraisal.EvaluationTypeEmployee (EvaluationTypeCode, EmployeeCode, DepartmentCode) VALUES
    (5200, 5201, '7'), (5200, 5202, '7'), (5250, 5251, '7'), (5250, 5252, '7'), (5300, 5301, '1');
INSERT INTO appraisal.AppraisalCategory (AppraisalCategoryCode, Name, IsCalculated, CalculationMethodCode, AppraisalGrade) VALUES
    (5500, 'Attendance', 1, 1, 20), (5600, 'Incentive', 1, 3, NULL), (5601, 'Subordinates', 0, NULL, NULL);
INSERT INTO appraisal.AppraisalCategoryType (AppraisalCategoryCode, CategoryTypeCode) VALUES (5601, 2);
INSERT INTO appraisal.EvaluationTypeCategory (EvaluationTypeCode, AppraisalCategoryCode, Percentage, WeightCompetency, WeightKpi) VALUES
    (5200, 1, 60, 0.4, 0.6), (5200, 2, 0, 1, 0), (5250, 1, 60, 0.4, 0.6), (5500, 5500, 30, NULL, NULL),
    (5600, 5600, 40, NULL, NULL), (5600, 5601, 60, NULL, NULL);
INSERT INTO appraisal.EvaluationTypeSetup (EvaluationTypeCode, SubordinatesPercentage) VALUES (5600, 50);
INSERT INTO appraisal.EvaluationPeriodMonth (EvaluationPeriodCode, Year, Month) VALUES (5500, 1999, 1);
INSERT INTO TimeAttendanceEvaluationYealy (EmployeeCode, PYear, Period, Points) VALUES (5501, 1999, 1, 3), (5501, 1999, 1, 2), (5501, 1999, 2, 9);
