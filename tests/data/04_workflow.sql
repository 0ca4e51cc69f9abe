-- Shared rows of the BLL.WorkFlow tests (tests/WorkFlow): a requester (40001), two signers
-- (40002, 40003), a delegate (40004) and an inactive employee (40005) with their user accounts, the "specific user" user type,
-- the waiting and returned statuses, the overtime types and the settings the jobs read. Tests add
-- their own rows with codes of their class's range (4xxxx).
INSERT INTO Employees (EmployeeCode, Name, Arabic_Name, Active, LocationCode, DivisionCode, DepartmentCode, SectionCode, PositionCode) VALUES
    (40001, 'Wafa Requester', 'وفاء', 1, 1, '1', '10', '100', '5'), (40002, 'Sami Signer', 'سامي', 1, 1, '1', '10', '100', '5'),
    (40003, 'Hala Second', 'هالة', 1, 2, '1', '20', '200', '5'), (40004, 'Dina Delegate', 'دينا', 1, 1, '1', '10', '100', '5'),
    (40005, 'Ina Inactive', 'إنا', 0, 1, '1', '10', '100', '5');
INSERT INTO SecurityUser (SecurityUserCode, UserName, Name, Arabic_Name, IsActive, EmployeeCode) VALUES
    (40001, 'wafa', 'Wafa', 'وفاء', 1, 40001), (40002, 'sami', 'Sami', 'سامي', 1, 40002),
    (40003, 'hala', 'Hala', 'هالة', 1, 40003), (40004, 'dina', 'Dina', 'دينا', 1, 40004), (40005, 'ina', 'Ina', 'إنا', 1, 40005);
INSERT INTO UserType (UserTypeCode, Name, Arabic_Name) VALUES (3, 'Specific user', 'مستخدم محدد');
INSERT INTO WF_RequestStatus (RequestStatusId, RequestStatusName, RequestStatusNameEn) VALUES (0, 'انتظار', 'Waiting'), (3, 'معاد', 'Returned');
UPDATE WF_RequestType SET DisplayUserName = 0, IsUsed = 1 WHERE RequestTypeId IN (1, 9);
INSERT INTO WF_OvertimeType (OvertimeTypeCode, Name, Arabic_Name, FromTime, ToTime, Factor, BalanceFactor) VALUES
    (1, 'Working day', 'يوم عمل', NULL, NULL, 1.5, 0), (2, 'Day off', 'عطلة', NULL, NULL, 2, 0), (3, 'Holiday', 'عيد', NULL, NULL, 2.5, 0),
    (4, 'Morning', 'صباحي', '00:00', '07:59', 1.5, 1), (5, 'Evening', 'مسائي', '16:00', '19:59', 1.25, 0),
    (6, 'Night', 'ليلي', '20:00', '23:59', 2, 0), (7, 'Composite', 'مركب', NULL, NULL, NULL, NULL);
