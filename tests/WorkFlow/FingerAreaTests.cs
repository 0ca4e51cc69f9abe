/*
 * Tests the finger-area repository on the shared workflow database. Area inserts a bare area row
 * whose code doubles as its serial number, and Points builds polygon vertices. Each test goes
 * through Repo() for add, edit, delete, pick-list, search and employee-assignment calls, and
 * checks the tables directly where a call returns nothing. A polygon of fewer than three points is
 * refused: Add returns 0, and Add and Edit set OperationResult to -1.
 */
using System.Collections.Generic;
using System.Linq;
using BLL.WorkFlow;
using Models.Base;
using Models.WorkFlow;
using Tests.Database;
using Xunit;

namespace Tests.WorkFlow
{
    /// <summary>Finger areas: polygons, pick-lists and employee assignments (codes 43xxx).</summary>
    public class FingerAreaTests : WorkFlowDb
    {
        public FingerAreaTests(SqlServerFixture db) : base(db) { }

        /// <summary>
        /// Builds a fresh English repository for each call; where OperationResult is read, the same
        /// instance is kept.
        /// </summary>
        FingerAreaRepository Repo() => new FingerAreaRepository(Cs, Languages.English);

        /// <summary>
        /// The name is Area followed by the code in both languages, and SerialNo equals the code,
        /// which the serial-number check relies on.
        /// </summary>
        void Area(int code, string areaCode, bool visible) =>
            Sql("INSERT INTO FingerArea (FingerAreaCode, Name, Arabic_Name, ShortName, AreaCode, IsVisible, SerialNo) VALUES (@code, @n, @n, 'S', @areaCode, @visible, @code)",
                new { code, n = "Area" + code, areaCode, visible });

        /// <summary>
        /// Latitudes step by one from 31 on a fixed longitude, so n sets the vertex count directly.
        /// </summary>
        static List<FingerAreaPointModel> Points(int n) =>
            Enumerable.Range(1, n).Select(i => new FingerAreaPointModel { Latitude = 30 + i, Longitude = 31 }).ToList();

        [Fact]
        public void AddGetEditDelete_ReplaceThePointsWithTheArea()
        {
            // Add returns the code of the new area.
            int code = Repo().Add(new FingerAreaModel { Name = "Plant43", Arabic_Name = "مصنع", AreaCode = "P43", IsVisible = true, CreatedBy = 40001, FingerAreaPoints = Points(3) });
            var area = Repo().GetById(code);
            Assert.Equal(("Plant43", 3), (area.Name, area.FingerAreaPoints.Count));
            Sql("INSERT INTO FingerAreaEmployee (FingerAreaCode, EmployeeCode) VALUES (@code, 40003)", new { code });
            area.Name = "Plant43b";
            // CreatedBy is cleared before the edit, yet the re-read shows the original creator, so
            // Edit keeps the stored value.
            area.CreatedBy = null;
            // Edit replaces the three stored points with these four; the count after the edit is
            // 4, not 7.
            area.FingerAreaPoints = Points(4);
            // Employees in this list are removed from the area during Edit.
            area.ListRemovedEmployeesFromArea = new List<int> { 40003 };
            area.FingerAreaProjectDetails = new List<FingerAreaProjectDetailModel> { new FingerAreaProjectDetailModel { FingerAreaCode = code, ProjectContractCode = 43 } };
            var editor = Repo();
            editor.Edit(area);
            Assert.True(editor.OperationResult > 0);
            var edited = Repo().GetById(code);
            Assert.Equal(("Plant43b", 40001, 4, 1), (edited.Name, edited.CreatedBy.Value, edited.FingerAreaPoints.Count, edited.FingerAreaProjectDetails.Count));
            Assert.Empty(Repo().GetEmployeesIdZInAreaByFingerAreaId(code));
            // Delete removes the points along with the area, so both counts must be zero.
            Repo().Delete(code);
            Assert.Equal(0, Sql<int>("SELECT COUNT(*) FROM FingerArea WHERE FingerAreaCode = @code", new { code })
                + Sql<int>("SELECT COUNT(*) FROM FingerAreaPoint WHERE FingerAreaCode = @code", new { code }));
        }

        [Fact]
        public void PolygonsOfFewerThanThreePoints_AreRefused()
        {
            var repo = Repo();
            Assert.Equal((0, -1), (repo.Add(new FingerAreaModel { Name = "Line43", FingerAreaPoints = Points(2) }), repo.OperationResult));
            // One refused area makes AddList return 0, and the valid area in the same batch is not
            // saved either, as the name count below shows.
            Assert.Equal(0, repo.AddList(new List<FingerAreaModel> { new FingerAreaModel { Name = "Ok43", FingerAreaPoints = Points(3) }, new FingerAreaModel { Name = "Line43" } }));
            Area(43001, "E43", true);
            // A single point makes Edit refuse the change, so the stored name stays unchanged.
            repo.Edit(new FingerAreaModel { FingerAreaCode = 43001, Name = "Changed", FingerAreaPoints = Points(1) });
            Assert.Equal(-1, repo.OperationResult);
            Assert.Equal(0, Sql<int>("SELECT COUNT(*) FROM FingerArea WHERE Name IN ('Line43', 'Ok43', 'Changed')"));
            // A batch holding one valid area, sent to a fresh repository, returns a non-zero
            // result.
            Assert.Equal(4, new FingerAreaRepository(Cs, Languages.English).AddList(new List<FingerAreaModel> { new FingerAreaModel { Name = "List43", FingerAreaPoints = Points(3) } }));
        }

        [Fact]
        public void Delete_IsRefusedForAnAreaWithCheckIns()
        {
            Area(43010, "L43", true);
            // A check-in log row refers to the area.
            Sql("INSERT INTO FingerAreaCheckPointLogs (FingerAreaCode, EmployeeCode) VALUES (43010, 40001)");
            // With a check-in present, Delete throws and the area row stays.
            Assert.Throws<System.Reflection.CustomAttributeFormatException>(() => Repo().Delete(43010));
            Assert.Equal(1, Sql<int>("SELECT COUNT(*) FROM FingerArea WHERE FingerAreaCode = 43010"));
        }

        [Fact]
        public void PickListsAndSearch_ShowVisibleAreasByCodeAndName()
        {
            Area(43020, "V43", true);
            Area(43021, "H43", false);
            var repo = Repo();
            // The pick-list name is AreaCode and ShortName joined by a space; the coded variant
            // joins AreaCode and Name with a dash.
            Assert.Contains(repo.GetAllActiveAreaForLists(), a => a.FingerAreaCode == 43020 && a.Name == "V43 S");
            Assert.Contains(repo.GetAllActiveAreaWithCode(), a => a.FingerAreaCode == 43020 && a.Name == "V43-Area43020");
            Assert.DoesNotContain(repo.GetAllActiveArea(), a => a.FingerAreaCode == 43021);
            // Searching by area code H43 with Status 2 finds the hidden area.
            Assert.Equal(43021, Assert.Single(repo.GetAll(new FingerAreaProjectsSerchModel { SrchAreaCode = "H43", Status = 2 })).FingerAreaCode);
            // Quick search matches part of the name, here without its first letter.
            Assert.Equal(43020, Assert.Single(repo.GetAll(new FingerAreaProjectsSerchModel { IsQuickSearch = true, SrchQuickSearch = "rea43020" })).FingerAreaCode);
            Assert.Contains(repo.GetAll(), a => a.FingerAreaCode == 43021);
            // The selection takes quoted, comma-separated codes inside a single string.
            Assert.Equal(new[] { 43020, 43021 }, repo.GetAllActiveAreaSelected(new List<string> { "\"43020,43021\"" }).Select(a => a.FingerAreaCode.Value).OrderBy(c => c));
            // SerialNo equals the code in Area, so the last serial is at least 43021.
            Assert.True(repo.GetLastSerialNo() >= 43021);
            Assert.Equal("Area43021", repo.GetFingerArea(43021).Name);
            repo.UpdateAreaConditions(43020, "<x/>");
            Assert.Equal("<x/>", Sql<string>("SELECT AreaConditions FROM FingerArea WHERE FingerAreaCode = 43020"));
        }

        [Fact]
        public void EmployeeAssignments_SaveReplaceAndFilter()
        {
            Area(43030, "A43", true);
            Area(43031, "B43", true);
            var repo = Repo();
            repo.SaveFingerAreaForEmployeeLst(new List<FingerAreaEmployeeModel> { new FingerAreaEmployeeModel { FingerAreaCode = 43030, EmployeeCode = 40001 },
                new FingerAreaEmployeeModel { FingerAreaCode = 43030, EmployeeCode = 40002 } });
            Assert.Equal(new[] { 40001, 40002 }, repo.GetEmployeesFiltere(43030).Select(e => e.EmployeeCode).OrderBy(c => c));
            Assert.Contains(repo.GetAllActiveAreabyEmployeecode(40001), a => a.FingerAreaCode == 43030);
            // Nobody is in area 43031 yet, so this search is empty.
            Assert.Empty(repo.GetEmployeesFilteresForEdit(new EmployeeSearchModel { SrchFingerAreaStatus = 1, SchFingerArea = 43031 }));
            // The posted list replaces the employee's areas: 40001 moves from 43030 to 43031 and
            // leaves 40002 alone there.
            repo.EditFingerAreaForEmployeeLst(new List<FingerAreaEmployeesPostModel> { new FingerAreaEmployeesPostModel { EmployeeCode = 40001, FingerAreaCodes = new List<int> { 43031 } } });
            Assert.Equal(40002, Assert.Single(Repo().GetEmployeesIdZInAreaByFingerAreaId(43030)).EmployeeCode);
            var forEdit = Assert.Single(Repo().GetEmployeesFilteresForEdit(new EmployeeSearchModel { EmpCode = 40001 }));
            // The edit view shows the employee as code, dash and name, with the single area left.
            Assert.Equal(("40001 - Wafa Requester", 43031), (forEdit.Name, Assert.Single(forEdit.FingerAreaCodes)));
            Assert.Empty(Repo().GetEmployeesFilteresForEdit(new EmployeeSearchModel { EmpCode = 40004, SrchFingerAreaStatus = 1, SchFingerArea = 43030 }));
            // Status 2 lists employees with no area, filtered by location and section for country
            // EG; 40002 is left out because it is assigned.
            var unassigned = Repo().GetEmployeesFilteres(new EmployeeSearchModel { SrchFingerAreaStatus = 2, SrchLocationCode = 1, SrchSectionCodeLst = new List<string> { "100" } }, "EG");
            Assert.Contains(unassigned, e => e.EmployeeCode == 40004);
            Assert.DoesNotContain(unassigned, e => e.EmployeeCode == 40002);
            // Posting employees with no area codes clears their assignments, leaving the shared
            // rows empty for other tests.
            Repo().EditFingerAreaForEmployeeLst(new List<FingerAreaEmployeesPostModel> { new FingerAreaEmployeesPostModel { EmployeeCode = 40001 }, new FingerAreaEmployeesPostModel { EmployeeCode = 40002 } });
        }
    }
}
