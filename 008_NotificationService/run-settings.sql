-- Extra rows for running the service by hand (README, "Starting the service"): the mail server
-- settings the jobs read from ConfigParameter, pointing at the SMTP stand-in that run.sh starts
-- (stubs/Smtp, 127.0.0.1:2525), and the attendance-points switch.
INSERT INTO ConfigParameter (ConfigKey, ConfigValue, ConfigCategoryCode) VALUES
    ('MailHost', '127.0.0.1', 1),
    ('MailPort', '2525', 1),
    ('MailUserName', 'hr@example.com', 1),
    ('MailPassword', '', 1),
    ('MailSenderName', 'HR Notifications', 1),
    ('AppCalculationAttendancePoints', 'false', 2);
