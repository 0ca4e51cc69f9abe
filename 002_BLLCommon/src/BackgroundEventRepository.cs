/*
 * Stores background events, which are date ranges with a file name and a client code, in the
 * BackgroundEvent table through Dapper, building the SQL as text. Add and Edit format both dates
 * as "yyyy/MM/dd HH:mm:ss" and first call CheckedDepictedDate to find any other stored range that
 * overlaps. An overlap sets OperationResult to -2 and skips the write. A successful write leaves
 * the event code in OperationResult. GetBackgroundImage returns an event whose range covers the
 * current day, using a connection string from the caller.
 */
using BLL.Base;
using Dapper;
using DAL.Base45;
using Models.Base;
using Models.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace BLL.Common
{
    public class BackgroundEventRepository : BaseRepository, IRepository<BackgroundEventModel, int>, IDisposable
    {
        /// <summary>
        /// Every query except GetBackgroundImage uses this connection string.
        /// </summary>
        private readonly string _appConnectionString;

        public BackgroundEventRepository(string connectionString, Languages language) : base(connectionString, language)
        {
            _appConnectionString = connectionString;
        }

        public int Add(BackgroundEventModel model)
        {
            var fromDate = model.DateFtom.ToString("yyyy/MM/dd HH:mm:ss");
            var toDate = model.DateTo.ToString("yyyy/MM/dd HH:mm:ss");
            // With code 0, only a row whose Code is 0 is left out of the overlap check.
            var checkedDepictedDate = CheckedDepictedDate(fromDate, toDate, 0);

            if (checkedDepictedDate == 1)
            {
                var q = new StringBuilder();
                q.AppendLine("insert into [DALTATO.ERP_Client].dbo.BackgroundEvent");
                q.AppendLine("([DateFtom],[DateTo],[FileName],[ClientCode])  values");
                q.AppendLine(string.Format("('{0}','{1}',@FileName,{2})", fromDate, toDate, model.ClientCode));
                // SCOPE_IDENTITY returns the identity created by the insert in the same batch,
                // which Single reads as the new code.
                q.AppendLine("SELECT CAST(SCOPE_IDENTITY() as int)");
                var parameters = new Dictionary<string, object> { { "FileName", model.FileName } };
                var s = DapperDataLayer.Query<int>(_appConnectionString, q.ToString(), parameters).Single();
                // A non-positive code falls through to the -1 result below.
                if (s > 0)
                {
                    return OperationResult = s;
                }
            }
            else
            {
                return OperationResult = -2;
            }

            return OperationResult = -1;
        }

        public void Delete(int id)
        {
            var q = new StringBuilder();
            // OperationResult receives the affected-row count, which is 0 when no row has that
            // code.
            q.AppendLine(string.Format("DELETE FROM  [DALTATO.ERP_Client].dbo.BackgroundEvent WHERE Code={0}", id));
            using (IDbConnection conn = new SqlConnection(_appConnectionString))
            {
                var result = conn.Execute(q.ToString());
                OperationResult = result;
            }
        }

        /// <summary>
        /// Nothing is held between calls, since each query opens its own connection.
        /// </summary>
        public void Dispose()
        {
        }

        public void Edit(BackgroundEventModel model)
        {
            var fromDate = model.DateFtom.ToString("yyyy/MM/dd HH:mm:ss");
            var toDate = model.DateTo.ToString("yyyy/MM/dd HH:mm:ss");
            // The event's own code is excluded, so its stored range does not clash with itself; a
            // null Code becomes 0.
            var checkedDepictedDate = CheckedDepictedDate(fromDate, toDate,model.Code.GetValueOrDefault());

            if (checkedDepictedDate == 1)
            {
                var q = new StringBuilder();
                q.AppendLine("update [DALTATO.ERP_Client].dbo.BackgroundEvent set");
                q.AppendLine(string.Format("[DateFtom]='{0}',[DateTo]='{1}',[FileName]=@FileName,[ClientCode]={2}", fromDate, toDate, model.ClientCode));
                q.AppendLine(string.Format("where  [Code]={0}", model.Code));
                var parameters = new Dictionary<string, object> { { "FileName", model.FileName } };
                DapperDataLayer.Query(_appConnectionString, q.ToString(), parameters);
                // OperationResult is set only for a positive Code; otherwise it keeps its previous
                // value.
                if (model.Code > 0)
                {
                    OperationResult = model.Code.GetValueOrDefault();
                }
            }
            else
            {
                OperationResult = -2;
            }
        }

        public List<BackgroundEventModel> GetAll()
        {
            var bc = DapperDataLayer.Query<BackgroundEventModel>(_appConnectionString, "SELECT * FROM [DALTATO.ERP_Client].dbo.BackgroundEvent", null).ToList();
            return bc;
        }

        public BackgroundEventModel GetById(int id)
        {
            var bc = DapperDataLayer.Query<BackgroundEventModel>(_appConnectionString, string.Format("SELECT * FROM [DALTATO.ERP_Client].dbo.BackgroundEvent where Code ={0}", id), null).FirstOrDefault();
            return bc;
        }

        public BackgroundEventModel GetBackgroundImage(String ConnectionString)
        {
            // DATEADD(dd, 0, DATEDIFF(dd, 0, GETDATE())) truncates now to midnight, so at 15:30
            // the test uses today at 00:00. Without ORDER BY, FirstOrDefault takes whichever
            // matching row comes back first.
            var bEvent = DapperDataLayer.Query<BackgroundEventModel>(ConnectionString, "declare @Existingdate datetime Set @Existingdate =  DATEADD(dd, 0, DATEDIFF(dd, 0, GETDATE()))select *  from [DALTATO.ERP_Client].dbo.BackgroundEvent where ( @Existingdate)  BETWEEN DateFtom AND DateTo", null).FirstOrDefault();

            return bEvent;
        }

       

        /// <summary>
        /// Returns 1 when no other range overlaps; otherwise sets OperationResult and returns -2.
        /// </summary>
        public int CheckedDepictedDate(string fromDate, string toDate, int code = 0)
        {
            var q = new StringBuilder();
            q.AppendLine("DECLARE @from datetime=@FromDate, @to datetime=@ToDate ;");
            q.AppendLine("SELECT  *   FROM  [DALTATO.ERP_Client].dbo.BackgroundEvent");
            // Two ranges overlap when each starts before the other ends, so a stored range that
            // contains the new one clashes too.
            q.AppendLine(string.Format("WHERE ([DateFtom] <= @to and [DateTo] >= @from) and  Code!={0}",code));

            // The date strings are bound as parameters and converted to datetime by the DECLARE in
            // the query.
            var parameters = new Dictionary<string, object> { { "FromDate", fromDate }, { "ToDate", toDate } };
            var result = DapperDataLayer.Query(_appConnectionString, q.ToString(), parameters).Count();
            if (result > 0)
            {
                // For example, a stored range from day 2 to day 5 and a new one from day 4 to day
                // 8 give 2 <= 8 and 5 >= 4, so they overlap.
                return OperationResult = -2; ;
            }
            return 1;
        }
    }
}
