using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using BLL.Base;
using Dapper;
using Models.Base;
using Models.Common;

namespace BLL.Common
{
    /// <summary>
    /// In-app notifications: a Notification row and one NotificationUser row per recipient.
    /// </summary>
    public class NotificationRepository : BaseRepository
    {
        public NotificationRepository(string connectionString, Languages language)
            : base(connectionString, language)
        {
        }

        /// <summary>
        /// Saves the notification and its users (each once) in one transaction; OperationResult is
        /// the number of rows written.
        /// </summary>
        public void Add(NotificationModel model)
        {
            using (var db = new SqlConnection(ConnectionString))
            {
                db.Open();
                using (var tran = db.BeginTransaction())
                {
                    int code = db.ExecuteScalar<int>(
                        "INSERT INTO Notification (NotificationTypeCode, EntityCode, Subject, Body, NotificationUrl, CreatedBy, CreationDate) "
                        + "VALUES (@NotificationTypeCode, @EntityCode, @Subject, @Body, @NotificationUrl, @CreatedBy, @CreationDate); SELECT CAST(SCOPE_IDENTITY() AS int)",
                        model, tran);
                    int rows = 1 + db.Execute("INSERT INTO NotificationUser (NotificationCode, UserCode, IsReaded) VALUES (@code, @UserCode, @IsReaded)",
                        model.NotificationUsers.GroupBy(u => u.UserCode).Select(g => new { code, g.First().UserCode, g.First().IsReaded }), tran);
                    tran.Commit();
                    OperationResult = rows;
                }
            }
        }

        /// <summary>
        /// The latest notification of this type about this entity sent to any of the users, or null.
        /// </summary>
        public NotificationModel GetNotificationUsers(int entityCode, int notificationTypeCode, List<int?> userCodes)
        {
            using (var db = new SqlConnection(ConnectionString))
            {
                return db.Query<NotificationModel>(
                    "SELECT TOP 1 n.NotificationTypeCode, n.EntityCode, n.Subject, n.Body, n.NotificationUrl, n.CreatedBy, n.CreationDate FROM Notification n "
                    + "WHERE n.EntityCode = @entityCode AND n.NotificationTypeCode = @notificationTypeCode "
                    + "AND EXISTS (SELECT 1 FROM NotificationUser u WHERE u.NotificationCode = n.NotificationCode AND u.UserCode IN @userCodes) "
                    + "ORDER BY n.CreationDate DESC",
                    new { entityCode, notificationTypeCode, userCodes }).FirstOrDefault();
            }
        }
    }
}
