using System.Data.SqlClient;
using System.Linq;
using BLL.Base;
using Dapper;
using Models.Base;
using Models.Common;

namespace BLL.Common
{
    /// <summary>
    /// Reads the e-mail templates (EmailTemplate table), one per EmailTemplateTypeCode.
    /// </summary>
    public class EmailTemplateRepository : BaseRepository
    {
        public EmailTemplateRepository(string connectionString, Languages language)
            : base(connectionString, language)
        {
        }

        /// <summary>
        /// Returns null when no template has that type code.
        /// </summary>
        public EmailTemplateModel GetEmailTemplate(int emailTemplateTypeCode)
        {
            using (var db = new SqlConnection(ConnectionString))
            {
                return db.Query<EmailTemplateModel>("SELECT EmailTemplateTypeCode, Subject, Body FROM EmailTemplate WHERE EmailTemplateTypeCode = @emailTemplateTypeCode",
                    new { emailTemplateTypeCode }).FirstOrDefault();
            }
        }
    }
}
