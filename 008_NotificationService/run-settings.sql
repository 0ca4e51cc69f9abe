-- Settings for running the service by hand (README, "Starting the service"): the mail server
-- settings the jobs read from ConfigParameter, pointing at the SMTP stand-in that run.sh starts
-- (stubs/Smtp, 127.0.0.1:2525).
UPDATE ConfigParameter SET ConfigValue = '127.0.0.1' WHERE ConfigKey = 'MailHost';
UPDATE ConfigParameter SET ConfigValue = '2525' WHERE ConfigKey = 'MailPort';
UPDATE ConfigParameter SET ConfigValue = 'hr@example.com' WHERE ConfigKey = 'MailUserName';
UPDATE ConfigParameter SET ConfigValue = 'HR Notifications' WHERE ConfigKey = 'MailSenderName';
