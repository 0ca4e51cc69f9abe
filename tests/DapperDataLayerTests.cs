/*
 * Tests the static DapperDataLayer helpers against the shared SQL Server replacement. Each test
 * creates a table with its own name through CreatePeople, so the tests can't collide and never
 * drop anything. The same two people (Ann active, Bob inactive) back every expected number, and
 * the identity column makes their Ids 1 and 2.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using DAL.Base45;
using Tests.Database;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Joins the "db" collection so every test class shares one SqlServerFixture and its connection
    /// string.
    /// </summary>
    [Collection("db")]
    public class DapperDataLayerTests
    {
        readonly string cs;

        public DapperDataLayerTests(SqlServerFixture db)
        {
            cs = db.ConnectionString;
        }

        /// <summary>
        /// Property names match the column names, which is how Query&lt;Person&gt; maps each
        /// column.
        /// </summary>
        public class Person
        {
            public int Id { get; set; }
            public string Name { get; set; }
            public decimal Salary { get; set; }
            public DateTime Hired { get; set; }
            public bool Active { get; set; }
            public int? Grade { get; set; }
        }

        /// <summary>Creates the table (a name of its own per test) with two people, Ann active and Bob not.</summary>
        void CreatePeople(string table)
        {
            // IDENTITY(1,1) gives Ann Id 1 and Bob Id 2; ExecuteScalar_GivesFirstColumnOfFirstRow
            // expects the next insert to get 3.
            DapperDataLayer.Execute(cs, $"CREATE TABLE {table} (Id int IDENTITY(1,1) PRIMARY KEY, Name nvarchar(50) NOT NULL, "
                + "Salary decimal(18,2) NOT NULL, Hired datetime NOT NULL, Active bit NOT NULL, Grade int NULL)");
            var sql = $"INSERT INTO {table} (Name, Salary, Hired, Active, Grade) VALUES (@Name, @Salary, @Hired, @Active, @Grade)";
            // Dictionary keys carry no @ prefix. A leap-day time checks that datetime round-trips
            // with its time of day.
            DapperDataLayer.Execute(cs, sql, new Dictionary<string, object> { ["Name"] = "Ann", ["Salary"] = 1500.25m, ["Hired"] = new DateTime(2020, 2, 29, 8, 30, 0), ["Active"] = true, ["Grade"] = 3 });
            // The null Grade checks that DBNull comes back as a null int?. The salaries sum to
            // 1500.25 + 900 = 2400.25.
            DapperDataLayer.Execute(cs, sql, new Dictionary<string, object> { ["Name"] = "Bob", ["Salary"] = 900m, ["Hired"] = new DateTime(2021, 1, 1), ["Active"] = false, ["Grade"] = null });
        }

        [Fact]
        public void QueryT_MapsColumnsToPropertiesWithParameters()
        {
            CreatePeople("DdlQueryT");
            var active = DapperDataLayer.Query<Person>(cs, "SELECT * FROM DdlQueryT WHERE Active = @active ORDER BY Id",
                new Dictionary<string, object> { ["active"] = true });
            var ann = Assert.Single(active);
            // Compares every mapped field at once as a tuple.
            Assert.Equal((1, "Ann", 1500.25m, new DateTime(2020, 2, 29, 8, 30, 0), true, (int?)3), (ann.Id, ann.Name, ann.Salary, ann.Hired, ann.Active, ann.Grade));
            // A single-column query maps straight to the scalar type.
            Assert.Equal(new[] { "Ann", "Bob" }, DapperDataLayer.Query<string>(cs, "select Name from DdlQueryT order by Name"));
            Assert.Null(DapperDataLayer.Query<Person>(cs, "SELECT * FROM DdlQueryT WHERE Name = 'Bob'").Single().Grade);
        }

        [Fact]
        public void QueryDynamic_GivesRowsByColumnName()
        {
            CreatePeople("DdlQueryDynamic");
            // With min 100 both rows pass. Doubled is 1500.25 × 2 = 3000.50 for Ann, who is
            // rows[0] by ORDER BY Id.
            var rows = DapperDataLayer.Query(cs, "SELECT Name, Salary * 2 AS Doubled FROM DdlQueryDynamic WHERE Salary > @min ORDER BY Id",
                new Dictionary<string, object> { ["min"] = 100 }).ToList();
            Assert.Equal(2, rows.Count);
            Assert.Equal("Bob", (string)rows[1].Name);
            Assert.Equal(3000.50m, (decimal)rows[0].Doubled);
        }

        [Fact]
        public void ExecuteScalar_GivesFirstColumnOfFirstRow()
        {
            CreatePeople("DdlScalar");
            Assert.Equal(2, DapperDataLayer.ExecuteScalar<int>(cs, "SELECT COUNT(*) FROM DdlScalar"));
            Assert.Equal(2400.25m, DapperDataLayer.ExecuteScalar<decimal>(cs, "SELECT SUM(Salary) FROM DdlScalar"));
            // Grade is left out, so it is null. SCOPE_IDENTITY gives the third identity value, 3.
            int id = DapperDataLayer.ExecuteScalar<int>(cs, "INSERT INTO DdlScalar (Name, Salary, Hired, Active) VALUES (@n, 1, GETDATE(), 1); SELECT CAST(SCOPE_IDENTITY() AS int)",
                new Dictionary<string, object> { ["n"] = "Cid" });
            Assert.Equal(3, id);
            // No row gives null for a reference type rather than an exception.
            Assert.Null(DapperDataLayer.ExecuteScalar<string>(cs, "SELECT Name FROM DdlScalar WHERE Id = 99"));
        }

        [Fact]
        public void Execute_WithoutParameters_RunsEveryStatementAndCountsRows()
        {
            CreatePeople("DdlExecute");
            // Statements on separate lines without semicolons, as T-SQL allows.
            int affected = DapperDataLayer.Execute(cs, "UPDATE DdlExecute SET Grade = 1\n DELETE FROM DdlExecute WHERE Name = 'Bob'");
            // Counts are summed over statements: the UPDATE touches 2 rows, the DELETE 1, so the
            // total is 3.
            Assert.Equal(3, affected);
            // Only Ann is left, carrying the updated grade.
            Assert.Equal(1, DapperDataLayer.ExecuteScalar<int>(cs, "SELECT Grade FROM DdlExecute"));
        }

        [Fact]
        public void Execute_WithParameters_GivesAffectedRows()
        {
            CreatePeople("DdlExecuteParams");
            Assert.Equal(1, DapperDataLayer.Execute(cs, "UPDATE DdlExecuteParams SET Salary = @salary WHERE Name = @name",
                new Dictionary<string, object> { ["salary"] = 2000m, ["name"] = "Bob" }));
            // Matching nothing returns 0 without throwing.
            Assert.Equal(0, DapperDataLayer.Execute(cs, "DELETE FROM DdlExecuteParams WHERE Name = @name",
                new Dictionary<string, object> { ["name"] = "Nobody" }));
            Assert.Equal(2000m, DapperDataLayer.ExecuteScalar<decimal>(cs, "SELECT Salary FROM DdlExecuteParams WHERE Name = 'Bob'"));
        }

        [Fact]
        public void ExecuteWithCommandTimeout_RunsWithAndWithoutTimeout()
        {
            CreatePeople("DdlTimeout");
            Assert.Equal(2, DapperDataLayer.ExecuteWithCommandTimeout(cs, "UPDATE DdlTimeout SET Active = 1"));
            // The optional timeout argument is 30 seconds here; without it the call still runs.
            Assert.Equal(1, DapperDataLayer.ExecuteWithCommandTimeout(cs, "DELETE FROM DdlTimeout WHERE Name = 'Ann'", 30));
        }

        [Fact]
        public void QueryDataTable_FillsTypedColumnsWithAndWithoutParameters()
        {
            CreatePeople("DdlTable");
            var table = DapperDataLayer.QueryDataTable(cs, "SELECT Name, Salary, Hired, Grade FROM DdlTable WHERE Active = @active",
                new Dictionary<string, object> { ["active"] = false });
            // Column types come from the result schema, so Grade is typed int even though Bob's
            // value is null.
            Assert.Equal(new[] { typeof(string), typeof(decimal), typeof(DateTime), typeof(int) }, table.Columns.Cast<DataColumn>().Select(c => c.DataType));
            var bob = Assert.Single(table.Rows.Cast<DataRow>());
            // A null value shows up as DBNull.Value in a DataRow.
            Assert.Equal(("Bob", 900m, DBNull.Value), (bob["Name"], bob["Salary"], bob["Grade"]));
            Assert.Equal(2, DapperDataLayer.QueryDataTable(cs, "SELECT * FROM DdlTable").Rows.Count);
        }

        [Fact]
        public void BadSql_ThrowsSqlExceptionWithTheDatabaseMessage()
        {
            var e = Assert.Throws<SqlException>(() => DapperDataLayer.Query<int>(cs, "SELECT Id FROM DdlNoSuchTable"));
            Assert.Contains("DdlNoSuchTable", e.Message);
            // The database's own wording surfaces in the exception message.
            Assert.Contains("not found", e.Message);
        }
    }
}
