/*
 * Exercises EmployeeDelegationRepositry on the seeded database, with employee 30001 delegating to
 * 30002. Each test builds a delegation with Delegation, saves it through a fresh repository from
 * Repo, then reads it back through the repository's other queries or through raw SQL. Each test
 * uses its own year, so one test's January delegation never overlaps another's in the overlap and
 * active-delegate checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BLL.Personal;
using Models.Base;
using Models.Personal;
using Models.WorkFlow;
using SSTArchitectureBase.Paging;
using Tests.Database;
using Xunit;

namespace Tests.Personal
{
    /// <summary>Delegations of employee 30001's approvals to 30002 (dates in 2041-2042, request types 1 and 9).</summary>
    public class DelegationTests : PersonalDb
    {
        public DelegationTests(SqlServerFixture db) : base(db) { }

        EmployeeDelegationRepositry Repo(Languages language = Languages.English) => new EmployeeDelegationRepositry(Cs, language);

        /// <summary>
        /// Covers all of January of the given year and section 3000, with a checked detail for each
        /// type passed plus one unchecked detail of type 13. The params array follows the optional
        /// arguments, so callers pass those positionally: Delegation(2041, true, id, 1, 9) gives
        /// checked types 1 and 9 plus unchecked 13.
        /// </summary>
        static EmpDelegationModel Delegation(int year, bool addRequest = true, int? id = null, params int[] types) => new EmpDelegationModel
        {
            DelegationId = id, EmployeeId = 30001, DelegatorId = 30002, FromDate = new DateTime(year, 1, 1), ToDate = new DateTime(year, 1, 31),
            CreationDate = new DateTime(2030, 1, 1), IsAddRequest = addRequest,
            Emp_DelegationDetail = types.Select(t => new EmpDelegationDetailModel { DelegationTypeId = t, Ischecked = true })
                .Append(new EmpDelegationDetailModel { DelegationTypeId = 13 }).ToList(),
            Emp_DelegationSection = new List<EmpDelegationSectionModel> { new EmpDelegationSectionModel { SectionCode = "3000" } }
        };

        [Fact]
        public void AddEditGetDelete_KeepsTheCheckedTypesAndSections()
        {
            var repo = Repo();
            int id = repo.Add(Delegation(2041, true, null, 1));
            Assert.True(repo.CheckIsAddRequest(id));
            // After this edit only the checked types are kept: the request types read back are 1
            // and 9, and the log copy has two details rather than the three that were sent.
            repo.Edit(Delegation(2041, true, id, 1, 9));
            var saved = Repo().GetById(id);
            Assert.Equal((new DateTime(2041, 1, 31), "3000"), (saved.ToDate, saved.Emp_DelegationSection.Single().SectionCode));
            Assert.Equal(new int?[] { 1, 9 }, Repo().GetDelegationRequestTypes(id).Select(t => t.DelegationTypeId).OrderBy(t => t));
            Assert.Equal(2, Repo().GetDelegationForLog(id).Emp_DelegationDetail.Count);
            var detail = Repo().GetDetialById(id);
            Assert.Equal(("Omar Adel", "Nour Ali"), (detail.EmployeeName, detail.DelegationName));
            // The type name comes from the RequestTypeModel list passed in, matched on type 9. The
            // section name comes back in Arabic because this instance uses Languages.Arabic.
            var sign = Repo(Languages.Arabic).GetDelegationDetalsForReqSignById(id, new List<RequestTypeModel> { new RequestTypeModel { RequestTypeId = 9, RequestTypeName = "سلفة" } });
            Assert.Equal(("خط أ", "سلفة"), (sign.Emp_DelegationSection.Single().SectionName, sign.Emp_DelegationDetail.Single(d => d.DelegationTypeId == 9).RequestTypeName));
            // The delegation was added as an add request, so the row is removed and the count
            // drops to 0.
            repo.Delete(id);
            Assert.Equal(0, Sql<int>("SELECT COUNT(*) FROM Emp_Delegation WHERE DelegationId = @id", new { id }));
        }

        [Fact]
        public void Delete_OfANonAddRequest_OnlyMarksItDeleted()
        {
            int id = Repo().Add(Delegation(2042, false, null, 1));
            Repo().Delete(id);
            // This one is not an add request, so the row stays and only its RowStatusCode becomes
            // 2.
            Assert.Equal(2, Sql<int>("SELECT RowStatusCode FROM Emp_Delegation WHERE DelegationId = @id", new { id }));
        }

        [Fact]
        public void Search_Overlap_ActiveDelegate_AndCandidates()
        {
            int id = Repo().Add(Delegation(2043, true, null, 1));
            var search = new SerchEmpTrackModel { SchEmployeeCode = 30001, SchDelegationDateFrom = new DateTime(2043, 1, 1), CurrentEmpSectionCode = new List<string> { "3000" } };
            var page = Repo().GetAll(search, new PagingRequest { PageIndex = 0, PageSize = 10 });
            Assert.Equal(id, page.Items.Single(d => d.FromDate.Year == 2043).DelegationId);
            Assert.Equal("Nour Ali", Repo().GetAll(new SerchEmpTrackModel { IsQuickSearch = true, SrchQuickSearch = "Nour", CurrentEmpSectionCode = new List<string>(), CurrentEmployeeCode = 30001 },
                new PagingRequest { PageIndex = 0, PageSize = 50 }).Items.First(d => d.DelegationId == id).DelegationName);

            Assert.Equal("Omar Adel", Repo().GetAllQueryable(search).Single(d => d.DelegationId == id).EmployeeName);
            // A new delegation (null id) for the same month and type 1 collides with the saved
            // one. Passing the saved id leaves that row out of the check, and type 9 alone shares
            // no type with it, so both of those give false.
            Assert.True(Repo().CheckDelegationFound(Delegation(2043, true, null, 1)));
            Assert.False(Repo().CheckDelegationFound(Delegation(2043, true, id, 1)));
            Assert.False(Repo().CheckDelegationFound(Delegation(2043, true, null, 9)));

            var at = new DateTime(2043, 1, 15);
            Sql("UPDATE Employees SET Mobile = '0100' WHERE EmployeeCode = 30002");
            // 2043-01-15 falls within 1-31 January, so 30002 comes back with the mobile set just
            // above.
            var @delegate = Repo().GetDelegatorId(at, 30001, RequestType.Request, 30002);
            Assert.Equal((30002, 30002, "0100"), (@delegate.EmployeeCode, @delegate.UserId, @delegate.Mobile));
            // A different candidate gives null, and so does a date a month later, past ToDate.
            Assert.Null(Repo().GetDelegatorId(at, 30001, RequestType.Request, 30003));
            Assert.Null(Repo().GetDelegatorId(at.AddMonths(1), 30001, RequestType.Request, null));
        }

        [Fact]
        public void Candidates_AreActiveUsersWithAnEmployee()
        {
            Sql("INSERT INTO SecurityUserLocation (SecurityUserCode, LocationCode) VALUES (30001, 30), (30002, 30)");
            // The lower-case text 'nour' finds only 30002, shown as "code - name"; location 30
            // comes from the rows inserted above.
            var list = Repo().GetEmployeesDelegation(30, "nour", "30");
            Assert.Equal("30002 - Nour Ali", list.Single().Name);
            Assert.Equal(30001, Repo().GetEmployeeDelegation(30, 30001).Single().EmployeeCode);
            Assert.Empty(Repo().GetEmployeeDelegation(30, 30003));
        }
    }
}
