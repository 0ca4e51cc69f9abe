/*
 * Covers report definitions and report groups. Report builds a definition model and Catalogues
 * resets the lookup-table and parameter rows coded above 6500. The tests then drive
 * ReportsRepository through add, duplicate-name validation, edit and delete, and check that child
 * rows follow. They also check listing per app module, parameter selection, runtime filters and
 * the designer's lookup lists. Fresh repository instances are created where a read must not be
 * served from what an earlier instance already loaded. ReportsGroupRepository gets its own add,
 * edit, list and delete round trip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BLL.Common;
using Models.Base;
using Models.Common;
using Tests.Database;
using Xunit;

namespace Tests.Common
{
    /// <summary>Report definitions, their parameters and catalogues, report groups (codes 65xx).</summary>
    public class ReportsTests : CommonDb
    {
        public ReportsTests(SqlServerFixture db) : base(db) { }

        /// <summary>
        /// Each parameter code becomes a required ParameterReportModel with SelectionTable 6501,
        /// and every report is tied to app module 65. The client, excluded-country and formula
        /// lists start empty but not null, so callers can add to them.
        /// </summary>
        static ReportsModel Report(string name, params int[] parameters) => new ReportsModel
        {
            ReportName = name, ReportNameEn = name + " en", Name = name, Arabic_Name = name + " ar",
            ParameterReports = parameters.Select(p => new ParameterReportModel { ParameterCode = p, IsRequired = true, SelectionTable = 6501 }).ToList(),
            ReportsAppModules = new List<ReportsAppModuleModel> { new ReportsAppModuleModel { AppModuleCode = 65 } },
            ReportsClients = new List<ReportsClientModel>(), ReportsExceptCountries = new List<ReportsExceptCountryModel>(), ReportsFormulas = new List<ReportsFormulaModel>()
        };

        /// <summary>
        /// Deleting codes above 6500 first lets the inserts run again on every test. Parameter 6501
        /// is an int that points at lookup 6502 ('Sections'); parameter 6502 is a string with no
        /// lookup. Lookup 6501 is in category 1 and lookup 6502 in category 65.
        /// </summary>
        void Catalogues() => Sql("DELETE FROM Parameter WHERE ParameterCode > 6500; DELETE FROM LookupTable WHERE LookupTableId > 6500;"
            + "INSERT INTO LookupTable (LookupTableId, TableName, CategoryCode) VALUES (6501, 'Location', 1), (6502, 'Sections', 65);"
            + "INSERT INTO Parameter (ParameterCode, ParameterName, DescriptionEn, DataType, IsString, LookupTableId) VALUES (6501, 'Loc', 'Location', 'int', 0, 6502), (6502, 'Name', 'Name', 'string', 1, NULL)");

        [Fact]
        public void ReportDefinitions_AddEditDelete_WithTheNameCheck()
        {
            Catalogues();
            {
                var repo = new ReportsRepository(Cs, Languages.English);
                var first = Report("Staff list 65", 6501);
                first.ReportsClients.AddRange(new[] { new ReportsClientModel { ClientCode = 1 }, new ReportsClientModel { ClientCode = 2 } });
                first.ReportsExceptCountries.Add(new ReportsExceptCountryModel { ReportCountryCode = 6501 });
                first.ReportsFormulas.Add(new ReportsFormulaModel { ReportVariableFormulaCode = 6501 });
                int id = repo.Add(first);
                var added = new ReportsRepository(Cs, Languages.English).GetById(id);
                // Client codes 1 and 2 sum to 3, which shows both client rows were stored along
                // with the single country row and the single formula row.
                Assert.Equal((3, 6501, 6501), (added.ReportsClients.Sum(c => c.ClientCode), added.ReportsExceptCountries.Single().ReportCountryCode, added.ReportsFormulas.Single().ReportVariableFormulaCode));
                // A new model (ReportCode unset) that reuses a stored name gets -1.
                Assert.Equal(-1, repo.CheckValidate(Report("Staff list 65")));
                var same = Report("Staff list 65");
                same.ReportCode = id;
                // The same name under its own ReportCode passes with 1, so the name check ignores
                // the report being edited.
                Assert.Equal(1, repo.CheckValidate(same));
                // The edit swaps parameter 6501 for 6502 and adds formula 6502. The test later
                // expects exactly one formula, 6502, so the edit replaces the stored child rows
                // instead of appending to them.
                var edit = Report("Staff list 65b", 6502);
                edit.ReportCode = id;
                edit.ParameterReports.ForEach(p => p.ReportCode = id);
                edit.ReportsAppModules.ForEach(p => p.ReportCode = id);
                edit.ReportsFormulas.Add(new ReportsFormulaModel { ReportCode = id, ReportVariableFormulaCode = 6502 });
                repo.Edit(edit);
            }
            // The edited report is found again by its new name, because id is scoped to the block
            // above.
            int code = Sql<int>("SELECT ReportCode FROM Reports WHERE ReportName = 'Staff list 65b'");
            {
                var repo = new ReportsRepository(Cs, Languages.English);
                var saved = repo.GetById(code);
                Assert.Equal((6502, 6502), (saved.ParameterReports.Single().ParameterCode, saved.ReportsFormulas.Single().ReportVariableFormulaCode));
                Assert.Contains(repo.GetAll(), r => r.ReportCode == code);
                new ReportsRepository(Cs, Languages.English).Delete(code); // a context that has not loaded the children
                // repo had loaded this report before the delete, yet its lookup still returns null
                // afterwards.
                Assert.Null(repo.GetReportById(code));
                // The delete also removes the report's formula rows.
                Assert.Equal(0, Sql<int>("SELECT COUNT(*) FROM ReportsFormula WHERE ReportCode = @code", new { code }));
            }
        }

        [Fact]
        public void ReportsPerModule_Header_ParameterSetup_AndRunTimeFilters()
        {
            Catalogues();
            int id;
            id = new ReportsRepository(Cs, Languages.English).Add(Report("Leave list 65", 6501));
            {
                var repo = new ReportsRepository(Cs, Languages.English);
                // GetReports takes an app module code; Report always attaches module 65, so module
                // 66 lists nothing.
                Assert.Equal("Leave list 65", repo.GetReports(65).Single(r => r.ReportCode == id).ReportName);
                Assert.Empty(repo.GetReports(66));
                Assert.Equal("Leave list 65 ar", repo.GetReportById(id).Arabic_Name);
                var setup = repo.GetAllReportParameters(id).Where(p => p.ParameterCode > 6500).OrderBy(p => p.ParameterCode).ToList();
                // GetAllReportParameters lists every catalogue parameter and marks the attached
                // ones. 6501 is selected and required, with SelectionTable 6501. 6502 is not
                // attached and comes back false, false, 0.
                Assert.Equal(new[] { (true, true, 6501), (false, false, 0) }, setup.Select(p => (p.IsSelected, p.IsRequired, p.SelectionTable)));
                Assert.Equal(6501, repo.GetReportParameters(id).Single().ParameterCode);
                var filter = repo.GetReportFilters(id).ReportFilterList.Single();
                // The filter carries the parameter name 'Loc' and the table name 'Location', which
                // is the name of lookup 6501. Its LookupTable is lookup 6502 'Sections', the one
                // parameter 6501 points at.
                Assert.Equal(("Loc", "Location", "Sections"), (filter.ParameterName, filter.FilterTableName, filter.LookupTable.TableName));
                // Report 0 still yields a filter object, with a null ReportCode, rather than null.
                Assert.Null(repo.GetReportFilters(0).ReportCode);
                Assert.Contains(repo.GetAllParameters(), p => p.ParameterCode == 6502);
            }
        }

        [Fact]
        public void DesignerLookupsAndCatalogues()
        {
            Catalogues();
            // Each designer catalogue table takes a single code column, so the inserts give no
            // column list.
            Sql("INSERT INTO ReportCountry (ReportCountryCode, Name) VALUES (6501, 'Egypt'); INSERT INTO ReportVariableFormula VALUES (6501), (6502);"
                + "INSERT INTO ReportSortTable VALUES (6501); INSERT INTO ReportGroupTable VALUES (6501); INSERT INTO ReportGroupColumn VALUES (6501)");
            {
                var repo = new ReportsRepository(Cs, Languages.English);
                Assert.Contains(repo.GetReportCountry(), c => c.Name == "Egypt");
                Assert.Contains(repo.GetAllLookupTable(), l => l.LookupTableId == 6502);
                // Both 6501 (category 1) and 6502 (category 65) come back for category 65, so the
                // result is not only rows whose CategoryCode equals the argument.
                Assert.Equal(new[] { 6501, 6502 }, repo.GetLookupTableByCategory(65).Where(l => l.LookupTableId > 6500).Select(l => l.LookupTableId).OrderBy(l => l));
                Assert.Equal(6502, Assert.Single(repo.GetReportVariableFormulaByCodes(new List<int> { 6502 })).ReportVariableFormulaCode);
                Assert.Equal(6501, repo.GetReportVariableFormulaByCode(6501).ReportVariableFormulaCode);
                // At least two, because earlier runs or seeds may have left other formula rows.
                Assert.True(repo.GetReportVariableFormula().Count >= 2);
                Assert.Equal((6501, 6501, 6501), (repo.GetReportSortTableById(6501).ReportSortTableCode, repo.GetGroupTableById(6501).ReportGroupTableCode, repo.GetGroupColumnById(6501).ReportGroupColumnCode));
                Assert.NotEmpty(repo.GetReportSortTable());
                Assert.NotEmpty(repo.GetLookupGroupTable());
                Assert.NotEmpty(repo.GetLookupGroupColumn());
            }
        }

        [Fact]
        public void ReportGroups_AddEditDeleteList()
        {
            // One repository instance is kept, and disposed, across the whole round trip.
            using (var repo = new ReportsGroupRepository(Cs, Languages.English))
            {
                int id = repo.Add(new ReportsGroupModel { Name = "HR 65", Arabic_Name = "ع" });
                repo.Edit(new ReportsGroupModel { ReportGroupCode = id, Name = "HR 65b", Arabic_Name = "ع" });
                Assert.Equal("HR 65b", repo.GetById(id).Name);
                Assert.Contains(repo.GetAll(), g => g.ReportGroupCode == id);
                Assert.Contains(repo.GetReportsGroup(), g => g.Name == "HR 65b");
                repo.Delete(id);
                Assert.Equal(1, repo.OperationResult);
                // A deleted group is read with a throw, not a null.
                Assert.Throws<InvalidOperationException>(() => repo.GetById(id));
            }
        }
    }
}
