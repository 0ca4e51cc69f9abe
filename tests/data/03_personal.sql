-- Shared rows of the BLL.Personal tests (tests/Personal): a location, division, department, two
-- sections, three positions, employees 30001-30003 and 30801 (30001 manages the division, the
-- department, section 3000 and directly 30002 and 30003; 30003 is inactive), the users of 30001
-- and 30002, and the settings the jobs read. Tests add their own rows with codes of their own range.
INSERT INTO Location (LocationCode, Name, Arabic_Name) VALUES (30, 'Giza', 'الجيزة');
INSERT INTO Divisions (DivisionCode, Name, Arabic_Name, ManagerCode) VALUES ('30', 'Ops', 'العمليات', 30001);
INSERT INTO Departments (DepartmentCode, DivisionCode, Name, Arabic_Name, ManagerCode) VALUES ('300', '30', 'Plant', 'المصنع', 30001);
INSERT INTO Sections (SectionCode, DepartmentCode, Name, Arabic_Name, ManagerCode) VALUES ('3000', '300', 'Line A', 'خط أ', 30001), ('3001', '300', 'Line B', 'خط ب', NULL);
INSERT INTO Positions (PositionCode, Name, Arabic_Name, LevelCode, MinimumSalary, MaximumSalary) VALUES ('30', 'Foreman', 'ملاحظ', 30, 3000, 6000), ('31', 'Worker', 'عامل', 31, 1000, 3000), ('32', 'Guard', 'حارس', NULL, NULL, NULL);
INSERT INTO HRStatus (HRStatusCode, HRActive) VALUES (30, 1), (31, 0);
INSERT INTO Employees (EmployeeCode, Name, Arabic_Name, ShortName, EMail, Sex, HiringDate, Active, HRStatusCode, LocationCode, DivisionCode,
    DepartmentCode, SectionCode, PositionCode, LevelCode, TotalSalary) VALUES
    (30001, 'Omar Adel', 'عمر عادل', 'Omar', 'omar@example.com', 1, '2010-01-01', 1, 30, 30, '30', '300', '3000', '30', 30, 5000),
    (30002, 'Nour Ali', 'نور علي', 'Nour', 'nour@example.com', 0, '2019-05-01', 1, 30, 30, '30', '300', '3000', '31', 31, 2000),
    (30003, 'Sami Zaki', 'سامي زكي', NULL, NULL, 1, '2012-02-01', 0, 31, 30, '30', '300', '3001', '31', 31, 1500),
    (30801, 'Hala Badr', 'هالة بدر', NULL, NULL, 0, '2021-01-01', 1, 30, 30, '30', '300', '3000', '31', 32, 2200);
INSERT INTO EmployeesExtend (EmployeeExtendCode, ManagerCode) VALUES (30001, NULL), (30002, 30001), (30003, 30001);
SET IDENTITY_INSERT SecurityUser ON;
INSERT INTO SecurityUser (SecurityUserCode, SecurityGroupCode, UserName, Name, Arabic_Name, IsAdmin, IsActive, IsEditable, EmployeeCode, UserTypeCode) VALUES
    (30001, 2, 'omar', 'Omar Adel', 'عمر عادل', 0, 1, 1, 30001, 1), (30002, 2, 'nour', 'Nour Ali', 'نور علي', 0, 1, 1, 30002, 2);
SET IDENTITY_INSERT SecurityUser OFF;
UPDATE ConfigParameter SET ConfigValue = '7' WHERE ConfigKey = 'MachineNumber';
