/*
 * Exercises the setup repositories. Dated background events may not overlap, and the current image
 * is the one whose range holds today. Bands save their assignment-request flag in bulk. Candidacy
 * setups may not clash by month or by year. Contract display flags save in bulk, and a payslip
 * notice is recorded once per period. Mobile notification templates are checked for upkeep and for
 * lookup by type, while a theory maps each request type to its placeholder fields class. Event and
 * Setup build the models, and the other tests seed rows with plain SQL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BLL.Common;
using DALTATOArchitectureBase.Paging;
using Models.Base;
using Models.Common;
using Models.WorkFlow;
using Tests.Database;
using Xunit;

namespace Tests.Common
{
    /// <summary>Background images, bands, candidacy setups, contracts, payslip notices, mobile templates (codes 62xx).</summary>
    public class SetupTests : CommonDb
    {
        public SetupTests(SqlServerFixture db) : base(db) { }

        /// <summary>
        /// Days are taken within one fixed January; from and to are day numbers.
        /// </summary>
        static BackgroundEventModel Event(int from, int to, int? code = null) => new BackgroundEventModel
        { Code = code, DateFtom = new DateTime(2040, 1, from), DateTo = new DateTime(2040, 1, to), FileName = "bg.jpg", ClientCode = 62 };

        [Fact]
        public void BackgroundEvents_AddEditDelete_RefuseAnOverlappingRange()
        {
            var repo = new BackgroundEventRepository(Cs, Languages.English);
            int id = repo.Add(Event(1, 10));
            Assert.True(id > 0);
            Assert.Equal((-2, -2), (repo.Add(Event(5, 15)), repo.Add(Event(3, 4)))); // a range inside the stored one clashes too
            // Narrowing the event inside its own stored range is accepted, so the overlap check
            // skips the event being edited; on success OperationResult holds its code.
            repo.Edit(Event(2, 9, id));
            Assert.Equal(id, repo.OperationResult);
            var saved = repo.GetById(id);
            Assert.Equal((new DateTime(2040, 1, 2), "bg.jpg"), (saved.DateFtom, saved.FileName));
            Assert.Contains(repo.GetAll(), e => e.Code == id);
            repo.Delete(id);
            Assert.Equal(1, repo.OperationResult);
            // A deleted event reads back as null here, not as an exception.
            Assert.Null(repo.GetById(id));
        }

        [Fact]
        public void BackgroundImage_IsTheEventWhoseRangeHoldsToday()
        {
            // The range runs from yesterday to today, so it holds today whenever the test runs.
            Sql("INSERT INTO BackgroundEvent (DateFtom, DateTo, FileName, ClientCode) VALUES (@f, @t, 'today.jpg', 62)",
                new { f = DateTime.Today.AddDays(-1), t = DateTime.Today });
            var today = new BackgroundEventRepository(Cs, Languages.English).GetBackgroundImage(Cs);
            Assert.Equal("today.jpg", today.FileName);
            Sql("DELETE FROM BackgroundEvent WHERE FileName = 'today.jpg'");
        }

        [Fact]
        public void Bands_ListAndSaveWhichShowInAssignmentRequests()
        {
            Sql("INSERT INTO Basis (BandCode, Name, SystemEffect, ShowInAssignmentRequest) VALUES (6201, 'Basic', 62, 0), (6202, 'Housing', 62, 1), (6203, 'Other', 63, NULL)");
            var repo = new BandSalaryConfigurationRepository(Cs, Languages.English);
            {
                // GetAll filters by SystemEffect, so band 6203, with effect 63, is left out.
                Assert.Equal(new[] { 6201, 6202 }, repo.GetAll(62).Select(b => b.BandCode).OrderBy(b => b));
                // Band 6203 carries no flag; the batch still returns true because the other two
                // have one.
                Assert.True(repo.Edit(new List<BasisModel> { new BasisModel { BandCode = 6201, ShowInAssignmentRequest = true },
                    new BasisModel { BandCode = 6202, ShowInAssignmentRequest = false }, new BasisModel { BandCode = 6203 } }));
            }
            // The unflagged band keeps NULL, so bands without a value are skipped rather than
            // saved as false.
            Assert.Equal(new bool?[] { true, false, null }, Rows<bool?>("SELECT ShowInAssignmentRequest FROM Basis WHERE BandCode > 6200 ORDER BY BandCode"));
        }

        /// <summary>
        /// The tests use AnnualMonthly 1 together with months and 2 together with a year; the date
        /// range always runs from yesterday to today.
        /// </summary>
        static CandidacySetupModel Setup(byte annualMonthly, int? year, params int[] months) => new CandidacySetupModel
        {
            Name = "Round", Arabic_Name = "دورة", CandidacyTypeCode = 62, AnnualMonthly = annualMonthly, Year = year,
            FromDate = DateTime.Today.AddDays(-1), ToDate = DateTime.Today,
            CandidacySetupMonths = months.Select(m => new CandidacySetupMonthModel { Month = m }).ToList()
        };

        [Fact]
        public void CandidacySetups_MaintainedWithMonths_AndOverlapsRefused()
        {
            var repo = new CandidacySetupRepository(Cs, Languages.English);
            {
                var monthly = Setup(1, null, 3, 4);
                // ValidateSave answers 1 when the setup may be saved and -1 when it clashes.
                Assert.Equal(1, repo.ValidateSave(monthly));
                int id = repo.Add(monthly);
                // Month 4 is already taken by the stored setup, so 4 and 5 clash together.
                Assert.Equal(-1, repo.ValidateSave(Setup(1, null, 4, 5)));
                Assert.Equal(1, repo.ValidateSave(Setup(1, null, 6)));
                var edit = Setup(1, null, 5);
                edit.CandidacySetupCode = id;
                edit.CandidacySetupMonths[0].CandidacySetupCode = id;
                Assert.Equal(1, repo.ValidateSave(edit));
                repo.Edit(edit);
                // The edit replaces the stored months 3 and 4 with month 5 alone.
                Assert.Equal(new[] { 5 }, repo.GetById(id).CandidacySetupMonths.Select(m => m.Month));
                repo.Delete(id);
                Assert.DoesNotContain(repo.GetAll(), s => s.CandidacySetupCode == id);
                repo.Add(Setup(2, 2031));
                // An annual setup clashes with another setup for the same year; 2032 is free.
                Assert.Equal(-1, repo.ValidateSave(Setup(2, 2031)));
                Assert.Equal(1, repo.ValidateSave(Setup(2, 2032)));
            }
        }

        [Fact]
        public void CandidacySetupLookups_OpenToday_ByYear_Type_EndDate()
        {
            // IDENTITY_INSERT lets the fixed codes 6211 and 6212 be inserted. Only 6211 covers
            // today.
            Sql("SET IDENTITY_INSERT CandidacySetup ON; INSERT INTO CandidacySetup (CandidacySetupCode, Name, Arabic_Name, CandidacyTypeCode, AnnualMonthly, Year, FromDate, ToDate) VALUES "
                + "(6211, 'Now', 'الآن', 621, 2, 2033, @today, @today), (6212, 'Later', 'لاحقا', 621, 2, 2034, '2099-01-01', '2099-02-01')", new { today = DateTime.Today });
            var repo = new CandidacySetupRepository(Cs, Languages.Arabic);
            {
                // The Arabic repository gives the Arabic name, and only the setup open today is
                // available.
                Assert.Equal("الآن", Assert.Single(repo.GetAvailableCandidacySetup(621)).CandidacySetupName);
                Assert.Equal(2, repo.GetCandidacySetup(621).Count);
                Assert.Equal(6212, Assert.Single(repo.GetCandidacySetupSortByYear(2034, 621)).CandidacySetupCode);
                Assert.Equal(new DateTime(2099, 2, 1), repo.GetToDateFromCandidacySetup(6212));
                // An unknown code gives DateTime.MinValue and type 0 rather than throwing.
                Assert.Equal(DateTime.MinValue, repo.GetToDateFromCandidacySetup(-1));
                Assert.Equal((621, 0), (repo.GetTypeForCandidacySetup(6211), repo.GetTypeForCandidacySetup(-1)));
            }
        }

        [Fact]
        public void ContractDisplaySettings_ListGetSave()
        {
            // Replaces every contract, so exactly two exist.
            Sql("DELETE FROM Contract; INSERT INTO Contract (ContractCode, Name, Arabic_Name) VALUES (1, 'Permanent', 'دائم'), (2, 'Temporary', 'مؤقت')");
            var repo = new ContractShowRepository(Cs, Languages.English);
            {
                var all = repo.GetAll();
                Assert.Equal(2, all.Count);
                all.ForEach(c => c.ShowFacultyInNewHire = c.ContractCode == 2);
                Assert.True(repo.Edit(all));
                // A list that leaves out one of the two contracts returns false, while a full list
                // returns true.
                Assert.False(repo.Edit(all.Take(1).ToList()));
            }
            var again = new ContractShowRepository(Cs, Languages.English);
            {
                Assert.True(again.GetById(2).ShowFacultyInNewHire);
                Assert.Equal("دائم", again.GetById(1).ArabicName);
                Assert.Null(again.GetById(9));
            }
            Sql("DELETE FROM Contract WHERE ContractCode = 2");
            Assert.True(new ContractShowRepository(Cs, Languages.English).Edit(again.GetAll())); // one contract, one saved row
        }

        [Fact]
        public void PayslipNotification_AddedOncePerPeriod()
        {
            var repo = new PaySlipNotificationRepository(Cs, Languages.English);
            {
                // No notice exists for the period before Add; OperationResult 1 follows the save.
                Assert.False(repo.CheckIsSendNotification(2031, 6));
                repo.Add(new PaySlipNotificationModel { PYear = 2031, Period = 6 });
                Assert.Equal(1, repo.OperationResult);
                Assert.True(repo.CheckIsSendNotification(2031, 6));
            }
        }

        [Fact]
        public void MobileTemplates_Maintenance_LookupForSending_AndTypes()
        {
            Sql("INSERT INTO MobileNotificationType (MobileNotificationTypeCode, Name) VALUES (6201, 'Approved')");
            using (var repo = new MobileNotificationTemplateRepository(Cs, Languages.English))
            {
                int id = repo.Add(new MobileNotificationTemplateModel { MobileNotificationTypeCode = 6201, RequestTypeCode = 9 });
                Assert.Equal(id, repo.GetTemplateByNotificationTypeForRequest(6201, 9).MobileNotificationTemplateCode);
                // Lookup is by notification type together with request type; request type 13 has
                // no template yet.
                Assert.Null(repo.GetTemplateByNotificationTypeForRequest(6201, 13));
                repo.Edit(new MobileNotificationTemplateModel { MobileNotificationTemplateCode = id, MobileNotificationTypeCode = 6201, RequestTypeCode = 13 });
                Assert.Equal(13, repo.GetById(id).RequestTypeCode);
                // The paged list is filtered by request type 13, where only the edited template is
                // expected.
                var page = repo.GetAll(new PagingRequest { PageSize = 10, Sort = new[] { new SortObject { ColumnName = "MobileNotificationTemplateCode" } } }, 13);
                Assert.Equal((1, id), (page.TotalCount, page.Items.Single().MobileNotificationTemplateCode));
                Assert.Contains(repo.GetAll(), t => t.MobileNotificationTemplateCode == id);
                Assert.Contains(repo.GetMobileNotificationTypes(), t => t.MobileNotificationTypeCode == 6201);
                repo.Delete(id);
                Assert.Throws<InvalidOperationException>(() => repo.GetById(id));
            }
        }

        [Theory]
        [InlineData(9, typeof(LoanRequestFields))]
        [InlineData(34, typeof(CompensationRequestDayFields))]
        [InlineData(-5, typeof(object))]
        public void MobileTemplatePlaceholders_ArePerRequestType(int requestType, Type fields)
        {
            using (var repo = new MobileNotificationTemplateRepository(Cs, Languages.English))
                Assert.IsType(fields, repo.GetDynamicFieldsByRequestType(requestType));
        }
    }
}
