/*
 * Base class for notification tests. The constructor starts a loopback SMTP listener on a
 * background thread, writes mail settings into ConfigParameter that point at it, and then builds
 * the appraisal and evaluation repositories. Tests check results through small Dapper queries and
 * read the SMTP verbs the service sent from SmtpCommands.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Dapper;
using Models.Base;
using NotificationService.Appraisal.BLL;
using Tests.Database;

namespace Tests.Notification
{
    /// <summary>The repositories as the service builds them, and an SMTP listener (no STARTTLS) the mail settings point at.</summary>
    public abstract class NotificationDb : IDisposable
    {
        protected readonly string Cs;
        protected readonly AppraisalRepositry Appraisal;
        protected readonly EvaluationRepositry Evaluation;
        /// <summary>
        /// Port 0 lets the OS choose; the chosen port is written into MailPort.
        /// </summary>
        readonly TcpListener smtp = new TcpListener(IPAddress.Loopback, 0);
        /// <summary>
        /// Written by the listener thread and read by tests, so each access locks it.
        /// </summary>
        protected readonly List<string> SmtpCommands = new List<string>();

        protected NotificationDb(SqlServerFixture db)
        {
            Cs = db.ConnectionString;
            smtp.Start();
            // A background thread, so it can't keep the test process alive.
            new Thread(Serve) { IsBackground = true }.Start();
            // Deletes the keys before inserting them so a rerun leaves exactly one row per key.
            Exec("DELETE FROM ConfigParameter WHERE ConfigKey IN ('MailHost','MailPort','MailUserName','MailPassword','MailSenderName','AppCalculationAttendancePoints');"
                + "INSERT INTO ConfigParameter (ConfigKey, ConfigValue, ConfigCategoryCode) VALUES ('MailHost','127.0.0.1',1),('MailPort',@port,1),"
                + "('MailUserName','hr@example.com',1),('MailPassword','',1),('MailSenderName','HR',1),('AppCalculationAttendancePoints','false',2)",
                new { port = ((IPEndPoint)smtp.LocalEndpoint).Port.ToString() });
            Appraisal = new AppraisalRepositry(Cs, Languages.English, TimeZoneInfo.Utc, "http://hr/AdminComm/");
            Evaluation = new EvaluationRepositry(Cs, Languages.English, TimeZoneInfo.Utc, "http://hr/AdminComm/");
        }

        /// <summary>
        /// Stopping the listener makes AcceptTcpClient throw, which ends Serve through its catch.
        /// </summary>
        public void Dispose() => smtp.Stop();

        /// <summary>
        /// Opens a new connection per call and closes it once the statement has run.
        /// </summary>
        protected void Exec(string sql, object args = null)
        {
            using (var c = new SqlConnection(Cs))
                c.Execute(sql, args);
        }

        protected List<T> Query<T>(string sql, object args = null)
        {
            // The list is filled before the connection is disposed.
            using (var c = new SqlConnection(Cs))
                return c.Query<T>(sql, args).ToList();
        }

        /// <summary>Type, body and user of each notification about an entity.</summary>
        protected List<(int, string, int)> Notifications(int entityCode) => Query<(int, string, int)>(
            "SELECT n.NotificationTypeCode, n.Body, u.UserCode FROM Notification n JOIN NotificationUser u ON u.NotificationCode = n.NotificationCode "
            + "WHERE n.EntityCode = @entityCode ORDER BY n.NotificationCode, u.UserCode", new { entityCode });

        /// <summary>Category result and evaluation total of an employee evaluation.</summary>
        protected (double, double) Scores(int evaluation) => Query<(double, double)>("SELECT c.ActualPercentage, e.Percentage FROM appraisal.EmployeeEvaluationCategory c "
            + "JOIN appraisal.EmployeeEvaluation e ON e.EmployeeEvaluationCode = c.EmployeeEvaluationCode WHERE e.EmployeeEvaluationCode = @evaluation", new { evaluation }).Single();

        /// <summary>
        /// Serves one client at a time. It greets with 220 and records the first word of each line
        /// received. STARTTLS gets 454 so the client stays on plain text, and every other line gets
        /// 250.
        /// </summary>
        void Serve()
        {
            try
            {
                while (true)
                    using (var client = smtp.AcceptTcpClient())
                    using (var reader = new StreamReader(client.GetStream()))
                    using (var writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" })
                    {
                        writer.WriteLine("220 test");
                        // Reads until the client closes the connection.
                        for (string line; (line = reader.ReadLine()) != null;)
                        {
                            lock (SmtpCommands)
                                SmtpCommands.Add(line.Split(' ')[0]);
                            writer.WriteLine(line.StartsWith("STARTTLS") ? "454 no TLS" : "250 ok");
                        }
                    }
            }
            catch (Exception)
            {
            }
        }
    }
}
