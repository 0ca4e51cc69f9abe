/*
 * Finds employee appraisal periods that were sent to employees but not yet marked processed. For
 * each one whose KPI window is still open, it notifies the employees' managers, the setting's
 * responsible KPI user and users of KPI-linked user types. The public method reads rows with
 * Dapper over one open connection and builds the message from a stored template rendered with
 * Razor. It then records an in-app notification and, if that succeeds, mails the recipients over
 * SMTP. A period's Status becomes 1 only after that, so skipped periods come up again on the next
 * call.
 */
namespace NotificationService.Appraisal.BLL
{
    using global::BLL.Base;

    using NotificationService.Appraisal.Models;

    using global::BLL.Common;
    using global::Models.Common;
    using global::Models.PMS;
    using System.Text;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.Data;
    using Dapper;
    using System.Linq;
    using System;
    using System.Net.Mail;
    using global::Models.Base;
    using RazorEngine;

    public class AppraisalRepositry : BaseRepository
    {
        /// <summary>
        /// Every SqlConnection opened here and every repository created here (users, templates,
        /// notifications, configuration) uses this same database.
        /// </summary>
        private string ConnectionString { get; set; }

        private readonly TimeZoneInfo _timeZoneInfo;

        private readonly string _domainName;

        /// <summary>
        /// languageId goes to the base and to each repository built here, except the mail-settings
        /// repository, which always reads in English.
        /// </summary>
        public AppraisalRepositry(string connectionString, Languages languageId, TimeZoneInfo timeZoneInfo, string domainName)
            : base(connectionString, languageId)
        {
            ConnectionString = connectionString;
            _timeZoneInfo = timeZoneInfo;
            _domainName = domainName;
        }

        /// <summary>
        /// Handles all pending periods in one pass. An exception anywhere ends the pass and is
        /// written to the console, leaving later periods for the next call. Periods already updated
        /// keep Status 1, because each update runs as its own statement.
        /// </summary>
        public void SendNotificationToEmployeesBeforKPIPeriodStarted()
        {
            // Server local time: its date part bounds the period query, and the full value becomes
            // the notification's creation date.
            var currDate = DateTime.Now;
            var reminderDate = currDate.AddDays(-1);

            try
            {
                using (IDbConnection conn = new SqlConnection(ConnectionString))
                {
                    var employeeSettingListSql = new StringBuilder();
                    employeeSettingListSql.AppendLine(" select  [AppraisalEmployeeperiodCode],AppraisalperiodCode,AppraisalSettingCode  ");
					// Status null marks a period not yet notified; the update at the end of the
					// loop sets it to 1, which removes it from this list.
					employeeSettingListSql.AppendLine(" from [PMS].[AppraisalEmployeeperiods] where IsSentToEmployee=1 and Status is null");

                    var employeeList = conn.Query<AppraisalEmployeeperiodModel>(employeeSettingListSql.ToString()).ToList();
                    AppraisalSettingPeriodModel periodModel;
                    var user = new SecurityUserRepository(ConnectionString, LanguageId);
                    foreach (var employeeSetting in employeeList)
                    {
                        // Send notification to the employee and his manager
                        var periodSql = new StringBuilder();
						// Joins a period detail to its period header to get both names and the KPI
						// date window that the mail shows.
						periodSql.AppendLine("SELECT p.Arabic_Name,p.Name,periodDetail.KPIFromDate,periodDetail.KPIToDate  ");
						periodSql.AppendLine("from [PMS].AppraisalSettingPeriodDetails periodDetail");
						periodSql.AppendLine("INNER JOIN  [PMS].AppraisalSettingPeriods p on p.AppraisalSettingPeriodCode=periodDetail.AppraisalSettingPeriodCode");
						periodSql.AppendLine(" where periodDetail.AppraisalSettingPeriodCode=@periodCode");
						// Compared with currDate.Date (midnight), so a window ending today still
						// qualifies: on day D a KPIToDate of D 00:00 passes, and one of D-1 does
						// not.
						periodSql.AppendLine(" and periodDetail.[KPIToDate]>=@currDate");
                        periodModel = conn.Query<AppraisalSettingPeriodModel>(periodSql.ToString(), new { currDate = currDate.Date, periodCode = employeeSetting.AppraisalperiodCode }).FirstOrDefault();

                        // No open detail means the window has ended or the code matches nothing;
                        // Status stays null and the row is checked again on every later run.
                        if (periodModel is null)
                            continue;

                        var employeeSubEvaluationSql = new StringBuilder();
                        employeeSubEvaluationSql.AppendLine("select EmployeeCode from [PMS].AppraisalEmployeeSubEvaluations ");
                        employeeSubEvaluationSql.AppendLine(" where AppraisalEmployeeperiodCode=@employeePeriodCode");
                        // Distinct collapses an employee holding several sub-evaluations in this
                        // period to one code before the IN query.
                        var employeeIdList = conn.Query<int>(employeeSubEvaluationSql.ToString(), new { employeePeriodCode = employeeSetting.AppraisalEmployeeperiodCode }).Distinct().ToList();

                        var employeeManagerSql = new StringBuilder();
                        employeeManagerSql.AppendLine("Select empEx.ManagerCode");
                        employeeManagerSql.AppendLine("from Employees as emp inner join EmployeesExtend empEx ");
                        employeeManagerSql.AppendLine("on emp.EmployeeCode=empEx.EmployeeExtendCode");
                        // Dapper expands @employeeCodes into an IN list. Employees without a
                        // manager drop out, and a manager shared by several employees appears more
                        // than once.
                        employeeManagerSql.AppendLine("where emp.EmployeeCode in @employeeCodes and empEx.ManagerCode is not null");
                        var employeeManagerList = conn.Query<int>(employeeManagerSql.ToString(), new { employeeCodes = employeeIdList }).ToList();

                        // Recipients start from the user accounts of these managers; the later
                        // steps only add to this list.
                        var userList = user.GetUserListByEmpCodeForNewAppraisalService(employeeManagerList);


                        var appraisalSettingSql = new StringBuilder();
                        // The evaluation's names fill EvaluationNameAR and EvaluationName of the mail.
                        appraisalSettingSql.AppendLine(" select e.Arabic_Name ,e.Name ,a.PYear,a.AppraisalSettingCode,a.ResponsibleKPIUserId ");
                        appraisalSettingSql.AppendLine(" from [PMS].AppraisalSettings  a");
                        appraisalSettingSql.AppendLine(" INNER JOIN [PMS].Evaluations e on e.EvaluationCode =a.EvaluationCode");
                        appraisalSettingSql.AppendLine(" where a.AppraisalSettingCode = @settingCode");
                        // Null when the setting code has no row or its evaluation is missing,
                        // because of the inner join; the names, year and responsible user come
                        // from here.
                        var appraisalSetting = conn.Query<AppraisalSettingModel>(appraisalSettingSql.ToString(), new { settingCode = employeeSetting.AppraisalSettingCode }).FirstOrDefault();

                        // A ResponsibleKPIUserId of 0 or less means no responsible user is set, so
                        // nobody is looked up.
                        if (appraisalSetting != null && appraisalSetting.ResponsibleKPIUserId > 0)
                        {
                            var reponsibleKpiUser = user.GetByIdForNewAppraisalService(appraisalSetting.ResponsibleKPIUserId);
                            userList.Add(reponsibleKpiUser);

                        }
                        // With nobody to notify, or no setting or evaluation to name in the mail,
                        // the period keeps Status null and is retried on the next run.
                        if (userList.Count == 0 || appraisalSetting == null)
                            continue;


                        // Adds users whose user type is linked to a KPI element of any employee
                        // period in the same setting that already has Status 1 and was sent. The
                        // current period is not yet updated, so it matches only through such other
                        // periods.
                        var userTpesToRreceiveEmailSql = new StringBuilder();
                        userTpesToRreceiveEmailSql.AppendLine("  SELECT DISTINCT securityUser.SecurityUserCode ");
                        userTpesToRreceiveEmailSql.AppendLine(" from  SecurityUser securityUser ");
                        userTpesToRreceiveEmailSql.AppendLine(" inner join  [PMS].KPIElementUserType KPIElementUserType on KPIElementUserType.UserTypeCode=securityUser.UserTypeCode ");
                        userTpesToRreceiveEmailSql.AppendLine(" inner join [PMS].AppraisalEmployeeKPIs employeeKPI on employeeKPI.KPIElementCode =KPIElementUserType.KPIElementCode ");
                        userTpesToRreceiveEmailSql.AppendLine(" inner join [PMS].AppraisalEmployeeSubEvaluations empSubEvaluation on empSubEvaluation.AppraisalEmployeeSubEvaluationCode=employeeKPI.AppraisalEmployeeSubEvaluationCode  ");
                        userTpesToRreceiveEmailSql.AppendLine(" inner join [PMS].AppraisalEmployeeperiods employeeperiod on employeeperiod.AppraisalEmployeeperiodCode=empSubEvaluation.AppraisalEmployeeperiodCode  ");
                        userTpesToRreceiveEmailSql.AppendLine(" where  ");
                        userTpesToRreceiveEmailSql.AppendLine("  employeeperiod.AppraisalSettingCode = @settingCode");
                        userTpesToRreceiveEmailSql.AppendLine(" and employeeperiod.Status=1 and employeeperiod.IsSentToEmployee=1 ");

                        var userTpesToRreceiveEmailList = conn.Query<int>(userTpesToRreceiveEmailSql.ToString(), new { settingCode = employeeSetting.AppraisalSettingCode }).ToList();

                        if (userTpesToRreceiveEmailList != null && userTpesToRreceiveEmailList.Count > 0)
                        {
                            var usersToReceiveEmail = user.GetUsersByIds(userTpesToRreceiveEmailList);
                            userList.AddRange(usersToReceiveEmail);

                        }

                        // Rendered once per period from that period's names and dates; every
                        // recipient gets the same subject and body.
                        var emailTemplateSendToEmployee = GetEmailTemplate(appraisalSetting, periodModel, EmailTemplateCodes.KPIServicePeriodStarting);
                        // Send by email
                        SendEmailAndNotification(employeeSetting, currDate, userList, emailTemplateSendToEmployee, "");

                        var updateSql = new StringBuilder();
						updateSql.AppendLine("update [PMS].[AppraisalEmployeeperiods] set Status=1");
						updateSql.AppendLine(" where [AppraisalEmployeeperiodCode]=@employeePeriodCode ");
						// Runs once SendEmailAndNotification returns, which reports nothing back;
						// from here on the Status-null filter excludes this period.
						conn.Execute(updateSql.ToString(), new { employeePeriodCode = employeeSetting.AppraisalEmployeeperiodCode });
                    }
                }
            }
            catch (Exception e)
            {
                // The console line is the only trace of a failed pass.
                Console.WriteLine(e);
            }
        }

        /// <summary>
        /// Loads the template by its numeric code and replaces Body with the Razor output, keeping
        /// Subject as stored. The notification and the mail both use the returned object.
        /// </summary>
        private EmailTemplateModel GetEmailTemplate(AppraisalSettingModel appraisalSettingModel, AppraisalSettingPeriodModel periodModel, EmailTemplateCodes emailTemplateCode)
        {
            var emailTemplateRepo = new EmailTemplateRepository(ConnectionString, LanguageId);
            var emailTemplate = emailTemplateRepo.GetEmailTemplate((int) emailTemplateCode);

            var serviceAppraisalStartingFields = new ServiceAppraisalStartingFields();
            serviceAppraisalStartingFields.EvaluationName = appraisalSettingModel.Name;
            serviceAppraisalStartingFields.EvaluationNameAR = appraisalSettingModel.Arabic_Name;
            serviceAppraisalStartingFields.PYear = appraisalSettingModel.PYear.ToString();
            serviceAppraisalStartingFields.PeriodName = periodModel.Name;
            serviceAppraisalStartingFields.PeriodNameAR = periodModel.Arabic_Name;
            // A null date falls back to DateTime.MinValue and renders as 0001-01-01.
            serviceAppraisalStartingFields.KPIFromDate = periodModel.KPIFromDate.GetValueOrDefault().ToString("yyyy-MM-dd");
            serviceAppraisalStartingFields.KPIToDate = periodModel.KPIToDate.GetValueOrDefault().ToString("yyyy-MM-dd");
            emailTemplate.Body = RazorParse(emailTemplate.Body, serviceAppraisalStartingFields);

            return emailTemplate;
        }

        private string RazorParse(string body, object model)
        {
            // The prepended @model line names the model's full type, so the template body can use
            // Model typed as ServiceAppraisalStartingFields.
            var fullCode = "@model " + model.GetType().FullName + Environment.NewLine + body;
            return Razor.Parse(fullCode, model);
        }

        /// <summary>
        /// Stores the in-app notification first and sends mail only if the store reports success.
        /// dtReminderDate is the run time, and notificationUrl is passed through unchanged.
        /// </summary>
        private void SendEmailAndNotification(AppraisalEmployeeperiodModel appraisalEmployeeperiodModel, DateTime dtReminderDate, List<SecurityUserModel> users, EmailTemplateModel emailTemplate, string notificationUrl)
        {
            var isSuccess = SendNotificationToUsers(dtReminderDate, appraisalEmployeeperiodModel.AppraisalEmployeeperiodCode, emailTemplate, users, notificationUrl);
            if (isSuccess)
            {
                var toMailingList =
                GetToMailingList(users);

                if (toMailingList != null && toMailingList.Any())
                {
                    // cc and attachments are null here, so the message goes to the To recipients
                    // alone.
                    SendMailWithEmbeddedImagesAsync(toMailingList, null, null, emailTemplate.Subject, emailTemplate.Body);
                }
            }
        }

        private List<MailAddress> GetToMailingList(List<SecurityUserModel> users)
        {
            // Keeps only users who opted in and have an address. MailAddress throws
            // FormatException on a malformed address, which reaches the caller's catch and ends
            // the whole pass.
            return users.Where(p => p.RecieveEmailNotifications && !string.IsNullOrEmpty(p.Email)).Select(user => new MailAddress(user.Email, user.Name)).ToList();
        }

        private bool SendNotificationToUsers(DateTime clientDateTime, int entityCode, EmailTemplateModel emailTemplate, List<SecurityUserModel> users, string notificationUrl)
        {
            // An empty list counts as success, so the caller goes on to the mail step with nobody
            // to mail.
            if (users is null || users.Count == 0) return true;

            // One notification carries the shared subject and body; CreatedBy is fixed at 1.
            var model = new NotificationModel
            {
                NotificationTypeCode = emailTemplate.EmailTemplateTypeCode,
                EntityCode = entityCode,
                Subject = emailTemplate.Subject,
                Body = emailTemplate.Body,
                CreatedBy = 1,
                CreationDate = clientDateTime,
                NotificationUrl = notificationUrl
            };

            foreach (var item in users)
            {
                // One unread entry per user. A user without SecurityUserCode is entered as 0, and
                // a user listed twice gets two entries.
                model.NotificationUsers.Add(new NotificationUserModel
                {
                    UserCode = item.SecurityUserCode.GetValueOrDefault(),
                    IsReaded = false
                });
            }
            
            var repository = new NotificationRepository(ConnectionString, LanguageId);
            repository.Add(model);
            // An OperationResult above 0 is read as a successful insert.
            return repository.OperationResult > 0;
        }

        private void SendMailWithEmbeddedImagesAsync(List<MailAddress> to, List<MailAddress> cc, List<Attachment> attachments, string subject, string mailBody)
        {
            SendMailWithEmbeddedImages(ConnectionString, to, cc, attachments, subject, mailBody);
        }

        /// <summary>
        /// Reads the mail-server parameters, builds an HTML message and sends it over SMTP with
        /// SSL. Failures while building or sending are caught below and not reported.
        /// </summary>
        private static void SendMailWithEmbeddedImages(string connectionString, List<MailAddress> to, List<MailAddress> cc, List<Attachment> attachments, string subject, string mailBody)
        {
            var configParameterRepo = new ConfigParameterRepository(connectionString, Languages.English);
            List<ConfigParameterModel> configParameters = configParameterRepo.GetByCategory((int)ConfigParameterCategories.EmailServerParameters);
            // Single throws if a key is absent or appears twice. These reads sit outside the try,
            // so that exception reaches the caller and ends its pass.
            var host = configParameters.Single(p => p.ConfigKey == "MailHost").ConfigValue;
            var senderEmail = configParameters.Single(p => p.ConfigKey == "MailUserName").ConfigValue;
            var password = configParameters.Single(p => p.ConfigKey == "MailPassword").ConfigValue;
            var port = configParameters.Single(p => p.ConfigKey == "MailPort").ConfigValue;
            var senderName = configParameters.Single(p => p.ConfigKey == "MailSenderName").ConfigValue;


            try
            {
                // Convert.ToInt32 throws on a non-numeric port, and the catch below absorbs it.
                using (var client = new SmtpClient(host, Convert.ToInt32(port)))
                {

                    var mail = new MailMessage();
                    mail.From = new MailAddress(senderEmail, senderName);


                    if (to != null)
                    {
                        foreach (var mailAddress in to)
                        {
                            mail.To.Add(mailAddress);
                        }
                    }

                    if (cc != null)
                    {
                        foreach (var mailAddress in cc)
                        {
                            mail.Bcc.Add(mailAddress);
                        }
                    }

                    if (attachments != null)
                    {
                        foreach (Attachment attachment in attachments)
                        {
                            mail.Attachments.Add(attachment);
                        }
                    }

                    mail.Body = mailBody;
                    mail.Subject = subject;
                    mail.IsBodyHtml = true;



                    // For this host a fixed API-key credential replaces the configured user and
                    // password. Otherwise credentials are set only when both the user name and the
                    // password are present; if not, none are set.
                    if (host == "smtp.sendgrid.net")
                    {
                        client.UseDefaultCredentials = false;
                        client.Credentials = new System.Net.NetworkCredential("apikey", "<SENDGRID_API_KEY>");
                    }
                    else if (!(string.IsNullOrEmpty(senderEmail)) && !(string.IsNullOrEmpty(password)))
                    {
                        client.UseDefaultCredentials = false;
                        client.Credentials = new System.Net.NetworkCredential(senderEmail, password);
                    }

                    client.DeliveryMethod = SmtpDeliveryMethod.Network;
                    client.EnableSsl = true;
                    // Timeout is in milliseconds; int.MaxValue is about 24.8 days, so a stalled
                    // send can hold the pass that long.
                    client.Timeout = int.MaxValue;
                    client.Send(mail);
                }
            }
            catch (Exception)
            {
            }

        }

    }
}
