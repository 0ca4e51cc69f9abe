using BLL.Personal;
using Models.Base;
using Tests.Common;
using Tests.Database;

namespace Tests.Personal
{
    /// <summary>
    /// Base of the BLL.Personal tests: the helpers of the BLL.Common tests and the repositories on
    /// the replacement. Seed rows: tests/data/03_personal.sql (employees 30001-30003, sections 3000, 3001).
    /// </summary>
    public abstract class PersonalDb : CommonDb
    {
        protected PersonalDb(SqlServerFixture db) : base(db) { }

        protected EmployeeRepository Employees(Languages language = Languages.English) => new EmployeeRepository(Cs, language);

        /// <summary>Adds an employee of section 3000 with the given code (and extra column values).</summary>
        protected void Employee(int code, string more = "", string values = "")
        {
            Sql($"INSERT INTO Employees (EmployeeCode, Name, Arabic_Name, Active, HRStatusCode, LocationCode, DivisionCode, DepartmentCode, SectionCode, PositionCode{more})"
                + $" VALUES (@code, 'E' + CAST(@code AS varchar(10)), 'ع', 1, 30, 30, '30', '300', '3000', '31'{values})", new { code });
        }
    }
}
