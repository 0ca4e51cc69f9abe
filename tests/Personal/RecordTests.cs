/*
 * Checks the personal employee repository against the shared SQL Server test database. Each test
 * seeds or alters rows with raw SQL, calls repository methods obtained through Employees(), and
 * checks the returned objects or reads the tables back with Sql and Rows. Employees 30001 to 30003
 * are assumed to exist. Seed rows are written with MERGE or with delete-then-insert so that a
 * rerun does not collide with earlier data.
 */
using System.Collections.Generic;
using System.Linq;
using Models.Base;
using Models.Personal;
using Tests.Database;
using Xunit;

namespace Tests.Personal
{
    /// <summary>EmployeeRepository: record updates, bulk lookups by code lists, request eligibility, medical care (codes 310xx).</summary>
    public class RecordTests : PersonalDb
    {
        /// <summary>
        /// The fixture goes to the base class, which supplies Employees(), Sql and Rows over its
        /// connection.
        /// </summary>
        public RecordTests(SqlServerFixture db) : base(db) { }

        [Fact]
        public void Updates_ShortNamesAndWorkingHours()
        {
            var repo = Employees();
            // The update writes both short names, and reading the two columns back shows that each
            // one is stored in its own column.
            repo.UpdateEmployee(new EmployeeUpdateModel { EmployeeCode = 30003, ShortName = "Sami", ShortNameAr = "سامي" });
            Assert.Equal(("Sami", "سامي"), Rows<(string, string)>("SELECT ShortName, ShortNameAr FROM Employees WHERE EmployeeCode = 30003").Single());
            // The return value is the number of employees updated: one list entry with an existing
            // code gives 1.
            Assert.Equal(1, Employees().UpdateAttendWorkingHours(new List<EmployeeModel> { new EmployeeModel { EmployeeCode = 30003, AttendWorkingHours = 7.5 } }));
            Assert.Equal(7.5, Sql<double>("SELECT AttendWorkingHours FROM Employees WHERE EmployeeCode = 30003"));
            // Code 31099 matches no employee, so the update is expected to throw rather than
            // change nothing.
            Assert.Throws<System.InvalidOperationException>(() => Employees().UpdateEmployee(new EmployeeUpdateModel { EmployeeCode = 31099 }));
        }

        [Fact]
        public void CodeLists_NamesMalesGuidesAndTypes()
        {
            // The MERGE statements make the seed repeatable; only employee 30001 gets a guide and
            // a nationality of type 2, and 30002 is left without either.
            Sql("MERGE INTO GeneralTypes (GeneralTypeCode, Name) KEY (GeneralTypeCode) VALUES (101, 'Staff'); MERGE INTO Nationality (NationalityCode, Name, NationalityType) KEY (NationalityCode) VALUES (31001, 'Egyptian', 2);"
                + "UPDATE Employees SET EmployeeGuide = 'G-30001', NationalityCode = 31001 WHERE EmployeeCode = 30001");
            var repo = Employees();
            var codes = new List<int> { 30001, 30002, 30003 };
            Assert.Equal(new[] { "Nour Ali", "Omar Adel", "Sami Zaki" }, repo.GetEmployeeNameByIdz(codes).Select(e => e.Name).OrderBy(n => n));
            // Of the three codes, only 30001 and 30003 come back as male.
            Assert.Equal(new[] { 30001, 30003 }, repo.GetMalesEmployeesCode(codes).OrderBy(c => c));
            Assert.Equal(new[] { 30002, 30003 }, repo.GetEmployeesCode(codes).OrderBy(c => c));
            // Employee 30002 has no guide set, so the lookup falls back to its own code as text.
            Assert.Equal(("G-30001", "30002"), (repo.GetEmployeeGuideByEmpCode(30001), repo.GetEmployeeGuideByEmpCode(30002)));
            Assert.Equal("Staff", repo.GetGeneralTypeByCode(new List<byte> { 101 }).Single().Name);
            // The nationality type comes through the employee's nationality row: 2 for 30001 after
            // the seed, and null for 30002.
            Assert.Equal((2, (int?)null), (repo.GetNationalityTypeForEmp(30001), repo.GetNationalityTypeForEmp(30002)));
            // Each list narrows the employees by a different code column, and with all of them set
            // only 30002 matches; the next call passes only the first list and keeps all three.
            Assert.Equal(new[] { 30002 }, repo.GetEmployeesForMeasureSetting(30, "SA", null, new List<string> { "300" }, new List<string> { "3000" }, new List<string> { "31" }, new List<byte> { 31 }).Select(e => e.EmployeeCode));
            Assert.Equal(3, repo.GetEmployeesForMeasureSetting(30, "SA", new List<string> { "30" }, null, null, null, null).Count);
        }

        [Fact]
        public void RequestTypes_FilterTheirEmployees()
        {
            // The doubled quotes escape a quoted section code inside the stored SQL fragment,
            // which begins with AND; only employee 30003, in section 3001, comes back.
            Sql("MERGE INTO WF_RequestType (RequestTypeId, RequestTypeName, EmployeeFilter) KEY (RequestTypeId) VALUES (31001, 'x', 'AND Employees.SectionCode = ''3001''')");
            Assert.Equal(new[] { 30003 }, Employees().GetEmployeesByRequestType(31001));
            // A request type with no row gives an empty result rather than an exception.
            Assert.Empty(Employees().GetEmployeesByRequestType(31002));
        }

        [Theory]
        [InlineData(new[] { 30001 }, "SA", true, true)]          // only himself: always allowed
        [InlineData(new[] { 30002 }, "SA", true, true)]          // an active employee of the user's
        [InlineData(new[] { 30003 }, "SA", true, false)]         // inactive
        [InlineData(new[] { 30003 }, "EG", false, true)]         // inactive, resigned before today
        [InlineData(new[] { 30801 }, "SA", true, false)]         // not one of the user's employees
        public void RequestEligibility_ForTheUsersEmployees(int[] requested, string country, bool active, bool allowed)
        {
            // Employee 30003 is marked as resigned, and user 31001's employee list is rebuilt as
            // 30002 and 30003 on every run, so each row of the theory starts from the same state.
            Sql("UPDATE Employees SET ResignationDate = '2020-01-01' WHERE EmployeeCode = 30003;"
                + "DELETE FROM SecurityUserEmployee WHERE SecurityUserCode = 31001; INSERT INTO SecurityUserEmployee (SecurityUserCode, EmployeeCode, LocationCode) VALUES (31001, 30002, 30), (31001, 30003, 30)");
            // The second argument, 30001, is the requesting employee; the requested codes are
            // checked against the user's list and, when the active flag is true, against
            // resignation.
            Assert.Equal(allowed, Employees().CheckEmployeePrivilageRequest(31001, 30001, requested.ToList(), country, active));
        }

        [Fact]
        public void MedicalCare_InvoicesWithTheirBalance()
        {
            // Seeds one 120 invoice against a calculated balance of 1000 with 120 consumed.
            Sql("MERGE INTO MedicalTypes (MedicalTypeCode, Name, Arabic_Name) KEY (MedicalTypeCode) VALUES (31001, 'Dental', 'أسنان');"
                + "DELETE FROM MedicalInvoices WHERE EmployeeCode = 30002; INSERT INTO MedicalInvoices (EmployeeCode, MedicalTypeCode, InvoiceNumber, Amount) VALUES (30002, 31001, 'INV-1', 120);"
                + "MERGE INTO MedicalCareBalances (EmployeeCode, MedicalTypeCode, CalculatedBalanceValue, ConsumptionValue) KEY (EmployeeCode, MedicalTypeCode) VALUES (30002, 31001, 1000, 120)");
            var care = Employees().GetMedicalCareData(30002, 31001).Single();
            // Remaining is the balance less the consumption: 1000 - 120 = 880.
            Assert.Equal(("INV-1", "Dental", 880), (care.InvoiceNumber, care.MedicalTypeName, care.Remaining.Value));
            // With the Arabic language, the medical type lookup carries the Arabic name in
            // LookupNameAr.
            Assert.Contains(Employees(Languages.Arabic).GetMedicalTypes(), t => t.LookupCode == 31001 && t.LookupNameAr == "أسنان");
        }

        [Theory]
        [InlineData(Languages.English, "Line A")]
        [InlineData(Languages.Arabic, "خط أ")]
        public void DetailRecord_WithItsUnitNamesAndSectionManager(Languages language, string section)
        {
            // GetById fills the section name in the repository's language, together with the
            // section's manager.
            var e = Employees(language).GetById(30002);
            // Only the first six characters of ManagerSectionName are compared, which are the
            // manager code followed by a dash.
            Assert.Equal((section, 30001, "30001-"), (e.SectionName, e.ManagerCode, e.ManagerSectionName.Substring(0, 6)));
            // An unknown code gives null here, unlike UpdateEmployee, which throws.
            Assert.Null(Employees().GetById(31099));
        }
    }
}
