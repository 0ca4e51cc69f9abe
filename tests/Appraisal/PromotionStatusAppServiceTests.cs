/*
 * Tests PromotionStatusAppService against a real SQL Server database from the shared fixture. Each
 * test builds a fresh AppraisalServices, drives the app service, and checks either the returned
 * model or the PromotionStatus table, read directly on a connection of its own. Rows a test edits
 * or removes are inserted first with plain SQL, so their codes are known. The search tests rely on
 * seed rows whose names contain A5.
 */
using System.Data.Entity.Infrastructure;
using System.Linq;
using DALTATOArchitectureBase.Paging;
using Models.Appraisal;
using Models.Base;
using Tests.Database;
using Xunit;

namespace Tests.Appraisal
{
    /// <summary>
    /// Being in the db collection makes xUnit run these tests one after another with the other
    /// members, rather than in parallel on the same database.
    /// </summary>
    [Collection("db")]
    public class PromotionStatusAppServiceTests
    {
        readonly string cs;

        public PromotionStatusAppServiceTests(SqlServerFixture db)
        {
            cs = db.ConnectionString;
        }

        /// <summary>
        /// Puts the same text in both name columns and returns the new identity; the cast to int
        /// lets ExecuteScalar&lt;int&gt; read it.
        /// </summary>
        int Insert(string name) => AppraisalServices.Sql<int>(cs,
            "INSERT INTO PromotionStatus (Name, Arabic_Name) VALUES (@name, @name); SELECT CAST(SCOPE_IDENTITY() AS int)", new { name });

        /// <summary>
        /// Gives null when no row has the code, which is how the remove test checks that the row is
        /// gone.
        /// </summary>
        string NameOf(int code) => AppraisalServices.Sql<string>(cs, "SELECT Name FROM PromotionStatus WHERE PromotionStatusCode = @code", new { code });

        /// <summary>
        /// Sorting by Name fixes the order of rows within a page. Page(1, 2) is expected to hold
        /// the third match, so the index counts from zero.
        /// </summary>
        static PagingRequest Page(int index, int size) =>
            new PagingRequest { PageIndex = index, PageSize = size, Sort = new[] { new SortObject { ColumnName = "Name" } } };

        [Fact]
        public void GetAll_QuickSearchMatchesEitherNameBeforeThePageIsCut()
        {
            using (var s = new AppraisalServices(cs))
            {
                // Three rows match A5 in either name. Index 1 with size 2 skips two of them and
                // leaves one, while TotalCount still reports all 3, so the count is taken before
                // the page is cut.
                var page = s.PromotionStatus.GetAll(new QuickSearchModel { IsQuickSearch = true, SrchQuickSearch = "A5" }, Languages.English, Page(1, 2));
                Assert.Equal(3, page.TotalCount);
                Assert.Equal("Promoted A5", Assert.Single(page.Items).Name);
            }
        }

        [Theory]
        [InlineData(false, "A5")]
        [InlineData(true, "")]
        [InlineData(true, null)]
        public void GetAll_WithoutQuickSearchOnAndText_PagesEveryStatus(bool on, string text)
        {
            using (var s = new AppraisalServices(cs))
            {
                // Quick search is expected to apply only when it is on and its text is non-empty.
                // A page size of 0 is expected to return every row unpaged.
                var page = s.PromotionStatus.GetAll(new QuickSearchModel { IsQuickSearch = on, SrchQuickSearch = text }, Languages.English, Page(0, 0));
                Assert.Equal(AppraisalServices.Sql<int>(cs, "SELECT COUNT(*) FROM PromotionStatus"), page.TotalCount);
                Assert.Equal(page.TotalCount, page.Items.Count);
            }
        }

        [Fact]
        public void GetAllPromotionStatus_ListsEveryStatus()
        {
            using (var s = new AppraisalServices(cs))
            {
                var all = s.PromotionStatus.GetAllPromotionStatus();
                Assert.Equal(AppraisalServices.Sql<int>(cs, "SELECT COUNT(*) FROM PromotionStatus"), all.Count);
                // Deferred carries A5 only in its Arabic name, which is one of the matches the
                // search test counts.
                Assert.Contains(all, p => p.Name == "Deferred" && p.Arabic_Name == "تأجيل A5" && p.PromotionStatusCode > 0);
            }
        }

        [Fact]
        public void GetById_GivesTheStatusOrNullForAnUnknownCode()
        {
            int code = Insert("ById");
            using (var s = new AppraisalServices(cs))
            {
                var model = s.PromotionStatus.GetById(code);
                Assert.Equal((code, "ById", "ById"), (model.PromotionStatusCode.Value, model.Name, model.Arabic_Name));
                // No row has code -1, so GetById is expected to give null rather than throw.
                Assert.Null(s.PromotionStatus.GetById(-1));
            }
        }

        [Fact]
        public void Save_WithoutCode_AddsAndReturnsTheNewKey()
        {
            var model = new PromotionStatusModel { Name = "Added", Arabic_Name = "مضاف" };
            using (var s = new AppraisalServices(cs))
                Assert.Equal(1, s.PromotionStatus.Save(model));
            // The generated key is expected to be written back into the model that was passed in.
            Assert.True(model.PromotionStatusCode > 0);
            Assert.Equal("Added", NameOf(model.PromotionStatusCode.Value));
        }

        [Fact]
        public void Save_WithCode_EditsThatStatus()
        {
            int code = Insert("Before");
            var model = new PromotionStatusModel { PromotionStatusCode = code, Name = "After", Arabic_Name = "بعد" };
            using (var s = new AppraisalServices(cs))
                Assert.Equal(1, s.PromotionStatus.Save(model));
            Assert.Equal(code, model.PromotionStatusCode);
            Assert.Equal("After", NameOf(code));
        }

        [Fact]
        public void Save_EditOfAStatusReadEarlierInTheSameService_Writes()
        {
            int code = Insert("Read");
            using (var s = new AppraisalServices(cs))
            {
                // This read leaves a tracked entity with this code in the shared context. The Save
                // below must still write rather than fail on a second instance with the same key.
                s.PromotionStatus.GetById(code);
                // Arabic_Name is left null in this edit.
                Assert.Equal(1, s.PromotionStatus.Save(new PromotionStatusModel { PromotionStatusCode = code, Name = "Read again" }));
            }
            Assert.Equal("Read again", NameOf(code));
        }

        [Fact]
        public void Save_EditOfAnUnknownCode_Throws()
        {
            using (var s = new AppraisalServices(cs))
                Assert.Throws<DbUpdateConcurrencyException>(() => s.PromotionStatus.Save(new PromotionStatusModel { PromotionStatusCode = -1, Name = "None" }));
        }

        [Fact]
        public void Remove_DeletesTheStatusAndAnUnknownCodeNothing()
        {
            int code = Insert("Removed");
            using (var s = new AppraisalServices(cs))
            {
                Assert.Equal(1, s.PromotionStatus.Remove(code));
                // The row is already gone, so the second Remove finds nothing and returns 0
                // instead of throwing.
                Assert.Equal(0, s.PromotionStatus.Remove(code));
            }
            Assert.Null(NameOf(code));
        }
    }
}
