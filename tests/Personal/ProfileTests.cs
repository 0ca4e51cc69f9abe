/*
 * Checks EmployeeRepository's self-service reads: profile and contract, social and medical
 * insurance, salary bands, holiday and day-off counts, and whether a payslip may be shown. Each
 * test inserts the lookup rows it needs with raw SQL under codes 304xx, then asserts on the joined
 * results. The payslip theory changes two configuration settings and resets them in a finally
 * block, so the reads after it see both settings off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Models.Base;
using Tests.Database;
using Xunit;

namespace Tests.Personal
{
    /// <summary>Self-service profile, contract, insurance, medical cards, salary bands and day counts (codes 304xx).</summary>
    public class ProfileTests : PersonalDb
    {
        public ProfileTests(SqlServerFixture db) : base(db) { }

        [Fact]
        public void Profile_ContractAndSocialInsurance()
        {
            // Adds currency, insurer and social insurance rows for 30002, plus the employee fields
            // that the profile and insurance reads join to.
            Sql("INSERT INTO Currencies (CurrencyCode, Name, Arabic_Name) VALUES (30401, 'Pound', 'جنيه'); INSERT INTO Insurer (InsurerCode, Name) VALUES (30401, 'State');"
                + "INSERT INTO SocialInsurance (EmployeeCode, InsurerCode, BasicEmployeeShare, MaxBasic) VALUES (30002, 30401, 11, 9000);"
                + "UPDATE Employees SET CurrencyCode = 30401, Telephone = '555', ArabicFullAddress = 'الجيزة', InsuranceNumber = 'I-1' WHERE EmployeeCode = 30002");
            var repo = Employees();
            var my = repo.GetMyProfile(30002);
            Assert.Equal(("Nour Ali", "الجيزة", "555", "Line A", "Worker", "Omar Adel", "Pound"), (my.Name, my.Address, my.Phone, my.SectionName, my.Position, my.Manager, my.Currency));
            Assert.Equal("nour", repo.GetEmployeeProfile(30002).UserName);
            // GetEmployeeProfile returns null for 30003, while GetMyProfile returns a record whose
            // Name is null.
            Assert.Null(repo.GetEmployeeProfile(30003));
            Assert.Null(repo.GetMyProfile(30003).Name);
            Assert.Equal(("Pound", new DateTime(2019, 5, 1)), (repo.GetMyContract(30002).Currency, repo.GetMyContract(30002).HiringDate));
            var social = repo.GetSocialInsurance(30002);
            Assert.Equal(("State", 11.0, "I-1"), (social.Insurer, social.BasicEmployeeShare.Value, social.InsuranceNumber));
        }

        [Fact]
        public void MedicalInsurance_FromTheHealthCard_AndRelativesCards()
        {
            // Adds two relatives of 30001, only one of whom has a medical card number.
            Sql("INSERT INTO HealthInsuranceTypes (HealthInsuranceTypeCode, Name) VALUES (30401, 'Gold');"
                + "INSERT INTO HealthInsuranceCard (EmployeeCode, HealthInsuranceTypeCode, CardNumber, IssuePlace) VALUES (30001, 30401, 'C-1', 'Giza');"
                + "INSERT INTO RelativeTypes (RelativeTypeCode, Name) VALUES (30401, 'Son');"
                + "INSERT INTO Relatives (EmployeeCode, RelativeTypeCode, Name, MedicalCardNumber) VALUES (30001, 30401, 'Adam', 'M-7'), (30001, 30401, 'Noah', NULL)");
            var card = Employees().GetMedicalInsurance(30001);
            Assert.Equal(("Gold", "C-1", "Giza"), (card.MedicalInsuranceType, card.EmpExtendCardNumber, card.EmpExtendIssuePlace));
            Assert.Equal("C-1", Employees().GetMedicalInsuranceFromHealthInsuranceCard(30001).EmpExtendCardNumber);
            // Single shows that the relative without a card number is left out.
            var relative = Employees().GetIssueRelative(30001).Single();
            Assert.Equal(("Adam", "Son", "M-7"), (relative.RelativeName, relative.RelativeType, relative.MedicalInsuranceNumber));
        }

        [Fact]
        public void SalaryBands_AndTheEmployeesAmounts()
        {
            // Band 3041 has SystemEffect 1 and Basic 1, 3042 has -1 and 0, and 3043 has 0 and 1.
            // 30002 holds amounts in 3041 and 3042.
            Sql("INSERT INTO Basis (BandCode, Name, Arabic_Name, SystemEffect, Basic) VALUES (3041, 'Basic', 'أساسي', 1, 1), (3042, 'Loan', 'سلفة', -1, 0), (3043, 'Meal', 'وجبة', 0, 1);"
                + "INSERT INTO Salary_Details (EmployeeCode, BandCode, Amount) VALUES (30002, 3041, 1800), (30002, 3042, 200)");
            var repo = Employees(Languages.Arabic);
            Assert.Equal(new[] { ("أساسي", 1800.0), ("سلفة", 200.0) }, repo.GetEmployeeSalaryDetails(30002).Select(s => (s.ItemName, s.ItemValue.Value)));
            Assert.Contains(repo.GetAllSalaryDetails(), b => b.BandCode == 3041 && b.IsEffect);
            // 3042, the band with a negative effect, is missing from GetAllBandSalary. It appears
            // in the unfiltered list as "code - Arabic name" and among the deductions.
            Assert.DoesNotContain(repo.GetAllBandSalary(), b => b.LookupCode == 3042);
            Assert.Contains(repo.GetAllBandSalaryWithoutFilter(), b => b.LookupName == "3042 - سلفة");
            Assert.Contains(repo.GetAllDeductionsBandSalary(), b => b.LookupCode == 3042);
            // 3041 is passed in the list and is absent from the budget bands, while 3043 is
            // present.
            var budget = repo.GetBandSalaryForBudget(new List<int> { 3041 }).Select(b => b.LookupCode).ToList();
            Assert.Contains(3043, budget);
            Assert.DoesNotContain(3041, budget);
        }

        [Fact]
        public void HolidayAndDayOffCounts_InARange()
        {
            Sql("INSERT INTO HolidaysMap (DayDate) VALUES ('2044-01-01'), ('2044-01-07'), ('2044-02-01'); INSERT INTO DayOffMap (EmployeeCode, DayDate) VALUES (30002, '2044-01-05'), (30002, '2044-01-07'), (30001, '2044-01-06')");
            var repo = Employees();
            DateTime from = new DateTime(2044, 1, 1), to = new DateTime(2044, 1, 31);
            // January holds holidays on the 1st and 7th and 30002's day-offs on the 5th and 7th,
            // so each count is 2. The combined count is 3 because 7 January is both and counts
            // once. The 2044-02-01 holiday and 30001's day-off are not counted for 30002 in
            // January.
            Assert.Equal((2, 2), (repo.GetEmpHolidayCount(from, to, 30002), repo.GetEmpDayOffCount(from, to, 30002)));
            Assert.Equal(3, repo.GetDayOffandHolidayCount(from, to, 30002));
        }

        [Theory]
        [InlineData("true", "false", true)]   // after the payslip notice: one was sent for 2045/1
        [InlineData("false", "true", false)]  // after closing: 2045/1 is not closed
        public void PayslipRelease_FollowsTheSetting(string afterNotice, string afterClosing, bool released)
        {
            // Inserts the 2045/1 notification only if none exists for 2045, so reruns don't
            // duplicate it.
            Sql("INSERT INTO PaySlipNotification (PYear, Period) SELECT 2045, 1 WHERE NOT EXISTS (SELECT 1 FROM PaySlipNotification WHERE PYear = 2045)");
            Config("DisplayPaySlipAfterSendNotif", afterNotice);
            Config("DisplayPaySlipAfterClosingMonth", afterClosing);
            try
            {
                // With the notice setting on, the existing 2045/1 notice releases the payslip.
                // With the closing setting on, the unclosed period holds it back.
                Assert.Equal(released, Employees().CheckSendedNotificationForSalary(2045, 1));
            }
            finally
            {
                Config("DisplayPaySlipAfterSendNotif", "false");
                Config("DisplayPaySlipAfterClosingMonth", "false");
            }
            // With both settings back to false, the payslip is released without either condition.
            Assert.True(Employees().CheckSendedNotificationForSalary(2045, 1));
        }
    }
}
