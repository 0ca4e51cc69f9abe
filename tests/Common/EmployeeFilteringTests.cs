/*
 * Drives EmployeeFilteringRepository against the common test database: saving and reading a filter
 * keyed by type and reference id, turning a filter model into a WHERE fragment appended after an
 * existing condition, and storing that fragment on the request type, circular or appraisal setting
 * that owns it. A fresh repository is built for almost every call, so OperationResult is read from
 * the instance that did the save. Expected employee sets depend on the seeded locations,
 * departments, sections and levels of employees 6001-6003.
 */
using System;
using System.Linq;
using BLL.Common;
using Models.Base;
using Models.Common;
using Tests.Database;
using Xunit;

namespace Tests.Common
{
    /// <summary>Saved employee filters, their SQL fragment and its use by the filter's owner (codes 64xx; seed employees 6001-6003).</summary>
    public class EmployeeFilteringTests : CommonDb
    {
        public EmployeeFilteringTests(SqlServerFixture db) : base(db) { }

        EmployeeFilteringRepository Repo() => new EmployeeFilteringRepository(Cs, Languages.English);

        [Fact]
        public void SaveEmployeesFilters_AddsThenUpdatesTheOwnersFilter_AndViewReadsIt()
        {
            var repo = Repo();
            repo.SaveEmployeesFilters(new EmployeeFilteringModel { TypeCode = 1, ReferenceId = 6401, LocationCodes = "1,2", IsActive = true });
            Assert.Equal(1, repo.OperationResult);
            // A second save for the same type and reference replaces the whole row: fields left
            // unset in this model read back as null or false, and the row count stays 1.
            repo.SaveEmployeesFilters(new EmployeeFilteringModel { TypeCode = 1, ReferenceId = 6401, SectionCodes = "100" });
            var saved = Repo().ViewEmployeesFiltering(1, 6401);
            Assert.Equal((null, "100", false), (saved.LocationCodes, saved.SectionCodes, saved.IsActive));
            // The same reference id under another type code finds nothing, so the type is part of
            // the lookup key.
            Assert.Null(Repo().ViewEmployeesFiltering(2, 6401));
            Assert.Equal(1, Sql<int>("SELECT COUNT(*) FROM EmployeeFiltering WHERE ReferenceId = 6401"));
        }

        [Theory]
        [InlineData("loc 1-1", "6001,6003")]
        [InlineData("locs 2", "6002")]
        [InlineData("loc 1-1 or locs 2", "6001,6002,6003")]
        [InlineData("dep 20-20", "6002")]
        [InlineData("secs 100", "6001,6003")]
        [InlineData("level 2-2 or levels 3", "6001,6002,6003")]
        [InlineData("vuexy hired from 2016, active", "6002")]
        [InlineData("vuexy inactive", "6003")]
        public void EmployeesSearch_IsAFragmentThatSelectsTheFilteredEmployees(string filter, string expected)
        {
            var m = new EmployeeFilteringModel();
            // The label chooses which model fields are set; "loc 1-1 or locs 2" sets both the
            // range and the list, and the expected union shows the two are joined with OR.
            if (filter.StartsWith("loc 1-1")) { m.FromLocationCode = 1; m.ToLocationCode = 1; }
            if (filter.Contains("locs 2")) m.LocationCodes = "2";
            if (filter == "dep 20-20") { m.FromDepartmentCode = "20"; m.ToDepartmentCode = "20"; }
            if (filter == "secs 100") m.SectionCodes = "100";
            // Both "level" labels set the range 2-2 and the list 3 together.
            if (filter.StartsWith("level")) { m.FromLevelCode = 2; m.ToLevelCode = 2; m.LevelCodes = "3"; }
            // IsActive is true only when the label ends with " active".
            if (filter.StartsWith("vuexy")) { m.IsFromVuexy = true; m.IsActive = filter.EndsWith(" active"); }
            if (filter.Contains("hired")) m.FromHiringDate = new DateTime(2016, 1, 1);
            var where = Repo().GetEmployeesSearch(m);
            // The fragment is concatenated after an existing condition, so it has to start with
            // its own connective or be empty.
            var codes = Rows<int>("SELECT EmployeeCode FROM Employees WHERE EmployeeCode BETWEEN 6001 AND 6003 " + where + " ORDER BY 1");
            Assert.Equal(expected, string.Join(",", codes));
        }

        [Fact]
        public void UpdateEmployeeConditions_StoresTheFilterOnItsOwner_AndCircularsGetTheirEmployees()
        {
            // Owner rows carry only their keys; the appraisal setting row needs IDENTITY_INSERT to
            // take the fixed code 6403.
            Sql("INSERT INTO WF_RequestType (RequestTypeId) VALUES (6401); INSERT INTO CircularsDecision (CircularsDecisionCode) VALUES (6402);"
                + "SET IDENTITY_INSERT PMS.AppraisalSettingDetails ON; INSERT INTO PMS.AppraisalSettingDetails (AppraisalSettingDetailCode) VALUES (6403)");
            var filter = Repo().GetEmployeesSearch(new EmployeeFilteringModel { LocationCodes = "2" }) + " and EmployeeCode BETWEEN 6001 AND 6003";
            // The third argument chooses the owner: 1 a request type, 5 a circular decision, 4 an
            // appraisal setting detail, as the assertions below read them back.
            Repo().UpdateEmployeeConditions(6401, filter, 1);
            Repo().UpdateEmployeeConditions(6402, filter, 5);
            Repo().UpdateEmployeeConditions(6402, filter, 5); // saved again: no second row
            Repo().UpdateEmployeeConditions(6403, filter, 4);
            Assert.Equal(filter, Sql<string>("SELECT EmployeeFilter FROM WF_RequestType WHERE RequestTypeId = 6401"));
            Assert.Equal(filter, Sql<string>("SELECT EmployeeFilter FROM CircularsDecision WHERE CircularsDecisionCode = 6402"));
            Assert.Equal(filter, Sql<string>("SELECT EmployeeFilter FROM PMS.AppraisalSettingDetails WHERE AppraisalSettingDetailCode = 6403"));
            // For a circular the filter is also run, leaving one CircularsDecisionEmployee row per
            // matching employee; only 6002 is at location 2.
            Assert.Equal(new[] { 6002 }, Rows<int>("SELECT EmployeeCode FROM CircularsDecisionEmployee WHERE CircularsDecisionCode = 6402"));
        }
    }
}
