using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Dapper;
using DALTATOWeb.Helper;
using Tests.Database;
using Xunit;

namespace Tests.WorkFlow
{
    /// <summary>
    /// Base of the BLL.WorkFlow tests: the replacement's connection string (also the branch
    /// connection) and helpers to run SQL and add tracks and vacation requests. Seed rows:
    /// tests/data/04_workflow.sql (employees and users 40001-40004, user type 3 = specific user).
    /// </summary>
    [Collection("db")]
    public abstract class WorkFlowDb
    {
        protected readonly string Cs;

        protected WorkFlowDb(SqlServerFixture db)
        {
            Cs = db.ConnectionString;
            AppBranchProperties.BranchAppConnection = Cs;
        }

        protected T Sql<T>(string sql, object args = null)
        {
            using (var db = new SqlConnection(Cs))
                return db.ExecuteScalar<T>(sql, args);
        }

        protected void Sql(string sql, object args = null) => Sql<object>(sql, args);

        protected List<T> Rows<T>(string sql, object args = null)
        {
            using (var db = new SqlConnection(Cs))
                return db.Query<T>(sql, args).ToList();
        }

        /// <summary>A track of the request type whose steps are the given users (user type 3), in order.</summary>
        protected void Track(int id, int requestType, bool ordered, params int[] users)
        {
            Sql("INSERT INTO WF_Track (TrackId, TrackName, TrackNameEn, RequestTypeId, IsOrdered) VALUES (@id, @n, @n, @requestType, @ordered)",
                new { id, n = "T" + id, requestType, ordered });
            for (int i = 0; i < users.Length; i++)
                Sql("INSERT INTO WF_TrackDetail (TrackId, StepNumber, UserTypeId, UserId) VALUES (@id, @step, 3, @user)", new { id, step = i + 1, user = users[i] });
        }

        /// <summary>A vacation of employee 40001 in the unit (combined request), from the date for the days.</summary>
        protected void Vacation(long id, double unit, int track, DateTime from, int days = 2, int approval = 0)
        {
            Sql("INSERT INTO WF_VacationRequest (VacationRequestId, UnitNumber, EmployeeId, TrackCode, DaysCount, AddDate, FromDate, ToDate, DepartmentApproval)"
                + " VALUES (@id, @unit, 40001, @track, @days, @from, @from, @to, @approval)", new { id, unit, track, days, from, to = from.AddDays(days - 1), approval });
        }

        /// <summary>A signature of the vacation: its user, step, turn and decision.</summary>
        protected long Signature(long vacation, int user, int step, int turn, int approved = 0)
        {
            Sql("INSERT INTO WF_VacationRequestSignature (VacationRequestId, UserId, StepNumber, Turn, Approved) VALUES (@vacation, @user, @step, @turn, @approved)",
                new { vacation, user, step, turn, approved });
            return Sql<long>("SELECT MAX(VacationRequestSignatureId) FROM WF_VacationRequestSignature WHERE VacationRequestId = @vacation", new { vacation });
        }
    }
}
