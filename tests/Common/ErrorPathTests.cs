/*
 * Checks how the common repositories answer bad data: a missing row, a duplicate row, or a lookup
 * code that has no matching row. The theory routes each text case to its own branch, seeding rows
 * first where the case needs them. Each branch then asserts the answer: false, null or an
 * exception. The fact seeds a penalty request signed under a user type that has no type row, then
 * reads the printed report details for it.
 */
using System;
using System.Collections.Generic;
using BLL.Common;
using Models.Base;
using Models.Common;
using Tests.Database;
using Xunit;

namespace Tests.Common
{
    /// <summary>How BLL.Common's jobs answer missing, duplicate or unusable rows (codes 70xx).</summary>
    public class ErrorPathTests : CommonDb
    {
        public ErrorPathTests(SqlServerFixture db) : base(db) { }

        /// <summary>
        /// Each case is picked by the first six characters of its text, so each new InlineData row
        /// needs a distinct prefix and a matching case label; a row that matches no label asserts
        /// nothing.
        /// </summary>
        [Theory]
        [InlineData("band edit with no ticked or unticked band: false, nothing saved")]
        [InlineData("a filter owner with two saved filters: the view throws")]
        [InlineData("no payroll period closed yet: no latest period")]
        [InlineData("an unknown report group or candidacy setup: Single throws")]
        [InlineData("signer with an unknown user type: the lookup throws")]
        [InlineData("a security user that is not there: delete throws")]
        public void MissingOrDuplicateRows(string rule)
        {
            switch (rule.Substring(0, 6))
            {
                case "band e":
                    // The only band sent carries no ShowInAssignmentRequest value, so Edit has
                    // nothing to save and must return false.
                    Assert.False(new BandSalaryConfigurationRepository(Cs, Languages.English).Edit(new List<BasisModel> { new BasisModel { BandCode = 7001 } }));
                    break;
                case "a filt":
                    // Two identical rows for owner type 7 and reference 7001.
                    // Assert.Throws<Exception> passes only when the thrown type is exactly
                    // Exception, not a subclass of it.
                    Sql("INSERT INTO EmployeeFiltering (TypeCode, ReferenceId) VALUES (7, 7001), (7, 7001)");
                    Assert.Throws<Exception>(() => new EmployeeFilteringRepository(Cs, Languages.English).ViewEmployeesFiltering(7, 7001));
                    break;
                case "no pay":
                    // Empties Closing completely, so the latest closed year and month has nothing
                    // to come from.
                    Sql("DELETE FROM Closing");
                    Assert.Null(new CommonFunctionRepository(Cs, Languages.English).GetMaxClosingYearMonth());
                    break;
                case "an unk":
                    // Code -7001 never exists; the InvalidOperationException is the one a Single
                    // over an empty result raises.
                    Assert.Throws<InvalidOperationException>(() => new ReportsGroupRepository(Cs, Languages.English).GetById(-7001));
                    Assert.Throws<InvalidOperationException>(() => new CandidacySetupRepository(Cs, Languages.English).GetById(-7001));
                    break;
                case "signer":
                    Assert.Throws<InvalidOperationException>(() => new SecurityUserRepository(Cs, Languages.English).GetSignatureUserTypeNameById(-7001));
                    break;
                case "a secu":
                    // Delete of an absent user is expected to throw rather than report zero
                    // affected rows.
                    Assert.Throws<InvalidOperationException>(() => new SecurityUserRepository(Cs, Languages.English).Delete(-7001));
                    break;
            }
        }

        [Fact]
        public void ASignerOfAnUnknownUserType_IsPrintedWithoutTypeNames()
        {
            // The two DELETEs clear any earlier run's rows for request 7001 before they are
            // inserted again. The signature row uses user type code 99, for which no type row is
            // seeded.
            Sql("DELETE FROM WF_PenaltyRequest WHERE PenaltyRequestCode = 7001; DELETE FROM WF_PenaltyRequestSignature WHERE PenaltyRequestCode = 7001;"
                + "MERGE INTO PenaltiesList (PenaltyCode, Name, Amount1) KEY (PenaltyCode) VALUES (70, 'Absence', 1);"
                + "INSERT INTO WF_PenaltyRequest (PenaltyRequestCode, EmployeeCode, PenaltyDate, PenaltyCode, PenaltyRepeat, CreationDate, DepartmentApproval, DiscountByDay) VALUES (7001, 6002, '2031-01-05', 70, 1, '2031-01-05', 1, 2);"
                + "INSERT INTO WF_PenaltyRequestSignature (PenaltyRequestCode, UserCode, UserTypeCode, SignatureDate) VALUES (7001, 6001, 99, '2031-01-06')");
            var penalty = new ReportPenaltyRequestRepository(Cs, Languages.English).GetReportDetails(7001);
            // DiscountByDay is nullable, hence .Value; the seeded value 2 is compared as 2m. The
            // type name and English user name come back empty, but the signer's name (user 6001)
            // is still filled in.
            Assert.Equal((2m, "", "", "Ann Lee"), (penalty.DiscountByDay.Value, penalty.UserTypeNameSig1, penalty.UserNameEnSig1, penalty.UserNameSig1));
        }
    }
}
