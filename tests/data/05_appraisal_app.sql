-- Seed of the appraisal app service tests (tests/Appraisal; codes 95xx, employees 950xx): promotion
-- statuses (token A5 in the English or Arabic name), organisation names, employees and two
-- evaluations of type 9501.
INSERT INTO PromotionStatus (Name, Arabic_Name) VALUES ('Promoted A5', N'ترقية'), ('Held A5', N'تثبيت'), ('Deferred', N'تأجيل A5');
INSERT INTO Positions (PositionCode, Name, Arabic_Name) VALUES ('9501', 'Analyst', N'محلل');
INSERT INTO Departments (DepartmentCode, Name, Arabic_Name) VALUES ('9501', 'Finance', N'المالية'), ('9502', 'Sales', N'المبيعات');
INSERT INTO Divisions (DivisionCode, Name, Arabic_Name) VALUES ('9501', 'Support', N'الدعم');
INSERT INTO Employees (EmployeeCode, Active, PositionCode, LevelCode, HiringDate, ResignationDate) VALUES
    (95001, 1, '9501', NULL, NULL, NULL), (95002, 1, NULL, NULL, NULL, NULL),
    (95021, 1, NULL, 121, '1931-06-01', NULL), (95022, 0, NULL, 122, '1931-07-01', NULL), (95023, 1, NULL, 121, '1931-06-01', '2000-01-01');
INSERT INTO appraisal.EmployeeEvaluation (EmployeeCode, EvaluationTypeCode, EvaluationPeriodCode, DepartmentCode, DivisionCode,
    Status, Percentage, NotEvaluated, CreatedBy, CreationDate) VALUES
    (95001, 9501, 1, '9501', '9501', 0, 0, 0, 1, '2020-01-01'), (95002, 9501, 2, '9502', NULL, 0, 0, 0, 1, '2020-01-01');
