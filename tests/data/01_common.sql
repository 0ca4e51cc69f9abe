-- Shared rows of the BLL.Common tests (tests/Common): two locations, a division with two
-- departments and sections, three employees, the admin (1) and two users, the settings the
-- jobs read. Tests add their own rows with codes of their own class's range.
INSERT INTO Location (LocationCode, Name, Arabic_Name) VALUES (1, 'Cairo', 'القاهرة'), (2, 'Alex', 'الإسكندرية');
INSERT INTO Divisions (DivisionCode, Name, Arabic_Name, MandatoryLocation) VALUES ('1', 'Sales', 'المبيعات', 1);
INSERT INTO Departments (DepartmentCode, DivisionCode, Name, Arabic_Name) VALUES ('10', '1', 'Retail', 'التجزئة'), ('20', '1', 'Export', 'التصدير');
INSERT INTO Sections (SectionCode, DepartmentCode, Name, Arabic_Name) VALUES ('100', '10', 'Shops', 'المحلات'), ('200', '20', 'Ports', 'الموانئ');
INSERT INTO Positions (PositionCode, Name, Arabic_Name) VALUES ('5', 'Clerk', 'كاتب');
INSERT INTO Cities (CityCode, Name, Arabic_Name) VALUES (1, 'Giza', 'الجيزة');
INSERT INTO Employees (EmployeeCode, Name, Arabic_Name, EMail, Sex, EmployeeGuide, HiringDate, Active, LocationCode, DivisionCode,
    DepartmentCode, SectionCode, PositionCode, LevelCode, CityCode, TotalSalary) VALUES
    (6001, 'Ann Lee', 'آن لي', 'ann@example.com', 0, 'G-6001', '2015-03-01', 1, 1, '1', '10', '100', '5', 2, 1, 9000),
    (6002, 'Bob Ray', 'بوب راي', 'bob@example.com', 1, 'G-6002', '2018-07-15', 1, 2, '1', '20', '200', '5', 3, 1, 7000),
    (6003, 'Cid Moe', 'سيد مو', NULL, 1, 'G-6003', '2020-01-10', 0, 1, '1', '10', '100', '5', 3, 1, 5000);
INSERT INTO Salary_Details (EmployeeCode, BandCode, Amount) VALUES (6001, 1, 6000);
INSERT INTO SecurityGroup (SecurityGroupCode, Name, Arabic_Name) VALUES (1, 'Admins', 'المديرون'), (2, 'Staff', 'الموظفون');
INSERT INTO UserType (UserTypeCode, Name, Arabic_Name) VALUES (1, 'Manager', 'مدير'), (2, 'HR', 'الموارد البشرية');
SET IDENTITY_INSERT SecurityUser ON;
INSERT INTO SecurityUser (SecurityUserCode, SecurityGroupCode, UserName, Name, Arabic_Name, IsAdmin, IsActive, IsEditable, EmployeeCode, UserTypeCode, Email, IsHr) VALUES
    (1, 1, 'admin', 'Administrator', 'المدير', 1, 1, 0, NULL, NULL, 'admin@example.com', 0),
    (2, 1, 'support', 'Support', 'الدعم', 1, 1, 0, NULL, NULL, NULL, 0),
    (6001, 2, 'ann', 'Ann Lee', 'آن لي', 0, 1, 1, 6001, 1, NULL, 1),
    (6002, 2, 'bob', 'Bob Ray', 'بوب راي', 0, 1, 1, 6002, 2, 'bob.user@example.com', 0);
SET IDENTITY_INSERT SecurityUser OFF;
INSERT INTO SecurityUserLocation (SecurityUserCode, LocationCode) VALUES (6001, 1), (6002, 2);
INSERT INTO WF_RequestStatus (RequestStatusId, RequestStatusName, RequestStatusNameEn) VALUES (1, 'موافق', 'Approved'), (2, 'مرفوض', 'Rejected');
INSERT INTO WF_RequestType (RequestTypeId, RequestTypeName, RequestTypeNameEn) VALUES (1, 'إجازة', 'Vacation'), (9, 'سلفة', 'Loan'), (13, 'جزاء', 'Penalty');
INSERT INTO ConfigParameter (ConfigKey, ConfigValue, ConfigCategoryCode) VALUES ('WFUseSignatureReports', 'true', 0), ('ReadTimeAttandancePayRoll', 'false', 0);
UPDATE ConfigParameter SET ConfigValue = 'true' WHERE ConfigKey = 'LocationManadatory';
