using BLL.Personal;
using Models.Base;
using Tests.Common;
using Tests.Database;

namespace Tests.Personal
{
    /// <summary>
    /// Base of the BLL.Personal tests: the helpers of the BLL.Common tests and the repositories on
    /// the replacement. Seed rows: tests/data/03_personal.sql (employees 30001-30003 and 30801, sections 3000 and 3001).
    /// </summary>
    public abstract class PersonalDb : CommonDb
    {
        protected PersonalDb(SqlServerFixture db) : base(db) { }

        protected EmployeeRepository Employees(Languages language = Languages.English) => new EmployeeRepository(Cs, language);

        /// <summary>Makes a month's (TimeAttend{yyyyMM}) or year's (ResultNet{yyyy}) table from its template in Database/03_personal.sql.</summary>
        protected void Dated(string template, string suffix) =>
            Sql($"CREATE TABLE IF NOT EXISTS {template}{suffix} AS SELECT * FROM {template} WHERE 1 = 0");
    }
}
