/*
 * Seeds one request of each workflow kind under code 6901 together with its signature rows, calls
 * the matching report repository and checks the printed names, formatted dates, amount in words,
 * balances and signatures. Setup SQL first deletes earlier rows with the same codes so the cases
 * can rerun on the shared database. The constructor stores a PNG data URL as user 6002's signature
 * before every test, and AssertSigner checks the resized image and the signer fields that each
 * report derives for that user. Tests that set manager codes on shared department and section rows
 * clear them straight after the repository call.
 */
using System;
using System.Drawing;
using System.Linq;
using BLL.Common;
using Models.Base;
using Tests.Database;
using Xunit;

namespace Tests.Common
{
    /// <summary>
    /// Print data of requests with their signatures (codes 69xx): employee 6001 (Cairo, Retail)
    /// asks, user 6002 (type HR) signs with a stored PNG that comes back resized to 130 x 100.
    /// </summary>
    public class PrintDataTests : CommonDb
    {
        public PrintDataTests(SqlServerFixture db) : base(db)
        {
            // Runs before each test because xUnit builds a new instance per test; PngDataUrl with
            // no arguments comes from CommonDb.
            Sql("UPDATE SecurityUser SET SignaturePhoto = @png WHERE SecurityUserCode = 6002", new { png = PngDataUrl() });
        }

        /// <summary>
        /// Serves as request, creation and signature date alike; reports print it day first, as the
        /// StrRequestDate and RequestDate expectations show.
        /// </summary>
        static readonly DateTime Day = new DateTime(2031, 5, 6); // a Tuesday

        /// <summary>
        /// Takes the four signature values from any report so one helper fits all of them; the date
        /// must equal Day exactly and the name and type are those of user 6002.
        /// </summary>
        void AssertSigner(byte[] sig, DateTime? date, string name, string type)
        {
            Assert.Equal(new Size(130, 100), ImageSize(sig));
            Assert.Equal((Day, "Bob Ray", "HR"), (date, name, type));
        }

        [Fact]
        public void LoanRequest_WithItsSignatures_AndTheDetailsVersion()
        {
            // Two signatures, from requester 6001 with type 1 and from 6002 with type 2, which the
            // report turns into two rows.
            Sql("DELETE FROM WF_LoanRequestSignature WHERE LoanRequestId = 6901; DELETE FROM WF_LoanRequest WHERE LoanRequestId = 6901;"
                + "INSERT INTO WF_LoanRequest (LoanRequestId, TrackCode, EmployeeId, RequestDate, NumberOfInstallments, LoanAmount, RecordAddBy, DepartmentApproval, HRApproval, GuarantorCode, LoanTypeCode)"
                + " VALUES (6901, 7, 6001, @Day, 10, 1500.5, 6001, 1, 1, 6002, 69);"
                + "INSERT INTO WF_LoanTypeDetials (LoanTypeCode, GuarantorApprovalRequired) VALUES (69, 1);"
                + "INSERT INTO WF_LoanRequestSignature (LoanRequestId, UserId, UserTypeCode, Approved, SignatureDate, SignatureTime) VALUES (6901, 6001, 1, 1, @Day, '10:00'), (6901, 6002, 2, 1, @Day, '11:00')", new { Day });
            var repo = new ReportLoanRequestRepository(Cs, Languages.English);
            // The amount 1500.5 is spelled out as 1500 whole units plus 50 sub-units in the
            // expected text.
            var rows = repo.GetLoanRequestReportWithSignature(6901, "EG");
            Assert.Equal(2, rows.Count);
            var loan = rows[0];
            Assert.Equal(("Ann Lee", "Cairo", "التجزئة", "06/05/2031", "One Thousand Five Hundred Egyptian Pounds and Fifty Piasters Only"),
                (loan.EmployeeName, loan.LocationName, loan.DepartmentName, loan.StrRequestDate, loan.AmountTafkeet));
            Assert.Equal((9000d, (double?)6000), (loan.TotalSalary, loan.BasicSalary));
            // No image is set for 6001 here, so Sig1 is null while that signer's name and type
            // still print.
            Assert.Null(loan.Sig1);
            Assert.Equal(("Ann Lee", "Manager"), (loan.UserNameSig1, loan.UserTypeNameSig1));
            AssertSigner(loan.Sig2, loan.SigDate2, loan.UserNameSig2, loan.UserTypeNameSig2);
            var details = repo.GetLoanRequestReportDetails(6901, "EG");
            Assert.Equal("Bob Ray", details.GuaranteeName);
            Assert.Null(details.UserNameSig1); // the guarantor's own approval (first signature) is left out
            AssertSigner(details.Sig2, details.SigDate2, details.UserNameSig2, details.UserTypeNameSig2);
            // An unknown request gives an empty list, not null.
            Assert.Empty(repo.GetLoanRequestReportWithSignature(6999, "EG"));
        }

        [Theory]
        [InlineData(null, 2, 3.0, null)]    // no discount on the request: the list's amount for the second repeat
        [InlineData(250.0, 2, null, 250.0)] // the list's fixed value wins
        public void PenaltyRequest_TakesTheDiscountFromTheRequestOrThePenaltyList(double? fixedValue, int repeat, double? byDay, double? byValue)
        {
            Sql("DELETE FROM WF_PenaltyRequest WHERE PenaltyRequestCode = 6901; DELETE FROM WF_PenaltyRequestSignature WHERE PenaltyRequestCode = 6901; DELETE FROM PenaltiesList WHERE PenaltyCode = 69;"
                + "INSERT INTO PenaltiesList (PenaltyCode, Name, AmountValue, Amount1, Amount2) VALUES (69, 'Late', @fixedValue, 1, 3);"
                + "INSERT INTO WF_PenaltyRequest (PenaltyRequestCode, EmployeeCode, PenaltyDate, PenaltyCode, PenaltyRepeat, CreatedBy, CreationDate, DepartmentApproval, HRApproval)"
                + " VALUES (6901, 6001, @Day, 69, @repeat, 6002, @Day, 1, 1);"
                + "INSERT INTO WF_PenaltyRequestSignature (PenaltyRequestCode, UserCode, SignatureDate) VALUES (6901, 6002, @Day)", new { fixedValue, repeat, Day });
            // In these two cases exactly one discount field is set: the by-day amount Amount2 for
            // repeat 2 when the list has no fixed value, otherwise the fixed value by value.
            var penalty = new ReportPenaltyRequestRepository(Cs, Languages.English).GetReportDetails(6901);
            Assert.Equal(("Ann Lee", "Late", "Bob Ray", "كاتب", "Clerk", "Cairo", "Giza"), (penalty.EmployeeName, penalty.PenaltyName, penalty.CreatorName, penalty.PositionAR, penalty.Position, penalty.locationEn, penalty.Citiy));
            Assert.Equal(((decimal?)byDay, (decimal?)byValue), (penalty.DiscountByDay, penalty.DiscountByValue));
            AssertSigner(penalty.Sig1, penalty.SigDate1, penalty.UserNameSig1, penalty.UserTypeNameSig1);
            Assert.Equal("بوب راي", penalty.UserNameArSig1);
        }

        [Fact]
        public void PermissionRequest_WithItsDayNameAndSignatures()
        {
            // The second signature row has no date or time, and the report leaves the second
            // signer empty.
            Sql("DELETE FROM WF_PermissionRequest WHERE PermissionRequestId = 6901; DELETE FROM WF_PermissionRequestSignature WHERE PermissionRequestId = 6901;"
                + "MERGE INTO TimePermissionsTypes (TimePermissionCode, Name, Arabic_Name) KEY (TimePermissionCode) VALUES (69, 'Mission', 'مأمورية');"
                + "INSERT INTO WF_PermissionRequest (PermissionRequestId, EmployeeId, TimePermissionCode, PermissionsDate, TimeFrom, TimeTo, TotalMinutes, DepartmentApproval)"
                + " VALUES (6901, 6001, 69, @Day, '09:00', '11:00', 120, 1);"
                + "INSERT INTO WF_PermissionRequestSignature (PermissionRequestId, UserId, SignatureDate, SignatureTime) VALUES (6901, 6002, @Day, '12:00'), (6901, 6001, NULL, NULL)", new { Day });
            var permission = new ReportPermissionRequestRepository(Cs, Languages.English).GetPermissionReportDetails(6901);
            Assert.Equal(("Ann Lee", "Mission", "06/05/2031", "الثلاثاء", "كاتب", "التجزئة", 120),
                (permission.EmployeeName, permission.PermissionType, permission.RequestDate, permission.RequestDay, permission.PositionName, permission.DepartmentAR, permission.TotalMinutes.Value));
            AssertSigner(permission.Sig1, permission.SigDate1, permission.UserNameSig1, permission.UserTypeNameSig1);
            Assert.Null(permission.UserNameSig2);
            // An unknown id gives null here, unlike the loan report's empty list.
            Assert.Null(new ReportPermissionRequestRepository(Cs, Languages.English).GetPermissionReportDetails(6999));
        }

        [Fact]
        public void NewHireRequest_WithTheCompanyAndSignatures_AndItsPhoto()
        {
            // A 40 x 50 image stored as a data URL; the photo report is expected to return this
            // exact string, while signatures come back resized.
            string photo = PngDataUrl(40, 50);
            // Company is emptied first so the report reads only the row inserted here;
            // MaximumSalary 9000 comes from position 5.
            Sql("DELETE FROM Company; INSERT INTO Company (CompanyName, CompanyArabicName) VALUES ('Acme', 'أكمي');"
                + "UPDATE Positions SET MinimumSalary = 4000, MaximumSalary = 9000 WHERE PositionCode = '5';"
                + "SET IDENTITY_INSERT WF_NewHireRequest ON; DELETE FROM WF_NewHireRequest WHERE NewHireRequestCode = 6901;"
                + "INSERT INTO WF_NewHireRequest (NewHireRequestCode, Name, Arabic_Name, CreationDate, TotalSalary, DepartmentCode, DivisionCode, SectionCode, PositionCode, EmployeeImage, DepartmentApproval)"
                + " VALUES (6901, 'Dan New', 'دان', @Day, 5000, '10', '1', '100', '5', @photo, 1);"
                + "INSERT INTO WF_NewHireRequestSignature (NewHireRequestCode, UserCode, SignatureDate, SignatureTime) VALUES (6901, 6002, @Day, '10:00'), (6901, 6001, @Day, '')", new { Day, photo });
            var repo = new ReportNewHireRequestRepository(Cs, Languages.English);
            var hire = repo.GetNewHireReportDetails(6901);
            Assert.Equal(("Dan New", "Retail", "Sales", "Shops", "Clerk", "Acme", 9000d), (hire.EmployeeName, hire.Department, hire.Division, hire.Section, hire.PositionName, hire.CompanyName, hire.MaximumSalary.Value));
            AssertSigner(hire.Sig1, hire.SigDate1, hire.UserNameSig1, hire.UserTypeNameSig1);
            Assert.Null(hire.UserNameSig2); // a signature without its time is not printed
            Assert.Equal(photo, repo.GetNewHireImageReport(6901).EmployeeImage);
            // An unknown request gives null.
            Assert.Null(repo.GetNewHireImageReport(6999));
        }

        [Fact]
        public void PromotionRequest_SalaryLinesAndTotalsWithSignatures()
        {
            // Levels and bands are merged in so the old and new level names and the band names
            // resolve.
            Sql("MERGE INTO Levels (LevelCode, Name) KEY (LevelCode) VALUES (2, 'Junior'), (3, 'Senior');"
                + "MERGE INTO Basis (BandCode, Name) KEY (BandCode) VALUES (1, 'Basic'), (2, 'Housing');"
                + "SET IDENTITY_INSERT WF_PromotionRequest ON; DELETE FROM WF_PromotionRequest WHERE PromotionRequestCode = 6901;"
                + "DELETE FROM WF_PromotionRequestDetail WHERE PromotionRequestCode = 6901; DELETE FROM WF_PromotionRequestSignature WHERE PromotionRequestCode = 6901;"
                + "INSERT INTO WF_PromotionRequest (PromotionRequestCode, EmployeeCode, DepartmentCode, SectionCode, PositionCode, CurrentPositionCode, LevelCode, OldLevelCode, CreationDate, DepartmentApproval)"
                + " VALUES (6901, 6001, '10', '100', '5', '4', 3, 2, @Day, 1);"
                + "INSERT INTO WF_PromotionRequestDetail (PromotionRequestCode, BandCode, OldAmount, NewAmount) VALUES (6901, 1, 1000, 1200), (6901, 2, 500, 550);"
                + "INSERT INTO WF_PromotionRequestSignature (PromotionRequestCode, UserCode, UserTypeCode, SignatureDate) VALUES (6901, 6002, 2, @Day)", new { Day });
            var repo = new ReportPromotionRequestRepository(Cs, Languages.English);
            // Lines are ordered by BandCode before comparing, so the order the repository returns
            // is not asserted.
            var lines = repo.GetPromotionReportSalaryDetails(6901);
            Assert.Equal(new[] { ("Basic", 1200d, "Ann Lee", "Senior", "Junior", "100", "4"), ("Housing", 550d, "Ann Lee", "Senior", "Junior", "100", "4") },
                lines.OrderBy(l => l.BandCode).Select(l => (l.BandName, l.NewAmount, l.EmployeeName, l.LevelName, l.OldLevelName, l.SectionCode, l.CurrentPositionCode)));
            AssertSigner(lines[0].Sig1, lines[0].SigDate1, lines[0].UserNameSig1, lines[0].UserTypeNameSig1);
            // Totals over the two bands: old 1000 + 500 = 1500, new 1200 + 550 = 1750, increase
            // 250 / 1500 gives 16.667 percent, rounded to three places.
            var total = repo.GetPromotionReportDetails(6901).Single();
            Assert.Equal((1500d, 1750d, 16.667, "Senior", "Junior", "Retail"), (total.OldAmount, total.NewAmount, total.IncPercent, total.NewLevel, total.OldLevel, total.DepartmentName));
            AssertSigner(total.Sig1, total.SigDate1, total.UserNameSig1, total.UserTypeNameSig1);
        }

        [Fact]
        public void ResignationRequest_WithTheManagersAndSignatures()
        {
            // Manager 6002 on section 100 and department 10 supplies the section and department
            // manager names, and the disclaimer signature with Approved 2 supplies the department
            // manager's verdict.
            Sql("UPDATE Sections SET ManagerCode = 6002 WHERE SectionCode = '100'; UPDATE Departments SET ManagerCode = 6002 WHERE DepartmentCode = '10';"
                + "DELETE FROM WF_DisclaimerRequestSignature WHERE RequestCode = 6901; INSERT INTO WF_DisclaimerRequestSignature (RequestCode, UserCode, Approved, SignatureDate) VALUES (6901, 6002, 2, @Day);"
                + "MERGE INTO Departments (DepartmentCode, ManagerCode) KEY (DepartmentCode) VALUES ('0510', 6003), ('0310', 6003), ('0210', 6003);" // the clearance managers
                + "MERGE INTO Sections (SectionCode, ManagerCode) KEY (SectionCode) VALUES ('011215', 6003), ('022510', 6003); MERGE INTO Location (LocationCode, ManagerCode) KEY (LocationCode) VALUES (30, 6003), (50, 6003);"
                + "MERGE INTO WF_Track (TrackId, TrackName, TrackNameEn) KEY (TrackId) VALUES (6901, 'مسار', 'Exit track');"
                + "MERGE INTO ResignationReasons (ResignationCode, Name, Arabic_Name) KEY (ResignationCode) VALUES (69, 'Travel', 'سفر');"
                + "SET IDENTITY_INSERT WF_ResignationRequest ON; DELETE FROM WF_ResignationRequest WHERE ResignationRequestCode = 6901; DELETE FROM WF_ResignationRequestSignature WHERE ResignationRequestCode = 6901;"
                + "INSERT INTO WF_ResignationRequest (ResignationRequestCode, EmployeeCode, PostingDate, ResignationDate, ResignationCode, TrackCode, DepartmentApproval) VALUES (6901, 6001, @Day, @Day, 69, 6901, 1);"
                + "INSERT INTO WF_ResignationRequestSignature (ResignationRequestCode, UserCode, Approved, SignatureDate, SignatureComment) VALUES (6901, 6002, 1, @Day, 'ok')", new { Day });
            var rows = new ReportResignationRequestRepository(Cs, Languages.English).GetResignationRequestReportDetails(6901, 1);
            // Managers are cleared right after the call, before any assertion can fail, so other
            // tests reading these rows see no manager.
            Sql("UPDATE Sections SET ManagerCode = NULL WHERE SectionCode = '100'; UPDATE Departments SET ManagerCode = NULL WHERE DepartmentCode = '10'");
            var report = Assert.Single(rows);
            Assert.Equal(("Ann Lee", "Travel", "Exit track", "التجزئة", "بوب راي", "01/03/2015", (DateTime?)Day), (report.EmployeeName, report.ResignationReason, report.TrackName, report.DepartmentName, report.SectionManager, report.HiringDateStr, report.SignatureDate));
            Assert.Equal(("ok", "Bob Ray", "مسار", (byte)1), (report.SignatureComment, report.SignatureName, report.TrackTypeNameAr, report.Approved));
            // The disclaimer signature's Approved value 2 prints as Rejected.
            Assert.Equal(("بوب راي", "Rejected", "سيد مو"), (report.DepartmentManager, report.DeptManagerSig1, report.FinancialManager)); // the managers' clearance
            AssertSigner(report.Sig1, report.SigDate1, report.UserNameSig1, report.UserTypeNameSig1);
            // A request nobody has signed yet prints its header alone; an unknown one prints nothing.
            Sql("DELETE FROM WF_ResignationRequestSignature WHERE ResignationRequestCode = 6901");
            Assert.Equal("Ann Lee", Assert.Single(new ReportResignationRequestRepository(Cs, Languages.English).GetResignationRequestReportDetails(6901, 1)).EmployeeName);
            Assert.Empty(new ReportResignationRequestRepository(Cs, Languages.English).GetResignationRequestReportDetails(-1, 1));
        }

        [Fact]
        public void LeaveRequest_WithBalancesReplacementAndSignatures()
        {
            DateTime from = new DateTime(2032, 2, 10);
            // Keeps decimal places in leave days and subtracts holidays from annual leave; the
            // expected DaysCount depends on both settings.
            Config("RemoveDecimalPointVacation", "false");
            Config("WFDiscountDayOffAndHolidayFromAnuual", "true");
            Sql("MERGE INTO VacationType (VacationCode, Name, Arabic_Name, Abbreviation, VacationCollectCode) KEY (VacationCode) VALUES (69, 'Annual', 'اعتيادية', 'AN', 1);"
                + "DELETE FROM WF_VacationRequest WHERE VacationRequestId = 6901; DELETE FROM WF_VacationRequestSignature WHERE VacationRequestId = 6901; DELETE FROM HolidaysMap WHERE DayDate = '2032-02-11';"
                + "INSERT INTO HolidaysMap (DayDate) VALUES ('2032-02-11');"
                + "INSERT INTO WF_VacationRequest (VacationRequestId, UnitNumber, EmployeeId, VacationTypeId, DaysCount, FromDate, ToDate, ReplacementEmployeeCode, AddBy, AddDate, DepartmentApproval, IsHaveDisclaimer)"
                + " VALUES (6901, 6901, 6001, 69, 3, @from, @to, 6002, 6001, @from, 1, 1);"
                + "UPDATE Departments SET ManagerCode = 6002 WHERE DepartmentCode = '10'; DELETE FROM WF_DisclaimerRequestSignature WHERE RequestCode = 6901;"
                + "INSERT INTO WF_DisclaimerRequestSignature (RequestCode, UserCode, Approved, SignatureDate, SignatureComment) VALUES (6901, 6002, 1, @Day, 'cleared');"
                + "INSERT INTO WF_VacationRequestSignature (VacationRequestId, UserId, Approved, SignatureDate, SignatureTime) VALUES (6901, 6002, 1, @Day, '09:00')", new { from, to = from.AddDays(2), Day });
            var leave = Assert.Single(new ReportCombinedVacationsRequestRepository(Cs, Languages.English).GetVacationRequestReportDetails(6901));
            // Clears the department manager straight away, as the resignation test does.
            Sql("UPDATE Departments SET ManagerCode = NULL WHERE DepartmentCode = '10'");
            Assert.Equal(("بوب راي", "Approved", "cleared", (DateTime?)Day), (leave.DepartmentManager, leave.DeptManagerSig1, leave.DeptManagerSigNote1, leave.DeptManagerSigDate1));
            // ReturnDate is the day after ToDate, and ToDate is FromDate plus two days.
            Assert.Equal(("Ann Lee", "اعتيادية", "بوب راي", "10/02/2032", "13/02/2032"), (leave.EmployeeName, leave.VacationTypeName, leave.ReplacementEmployeeAR, leave.FromDate, leave.ReturnDate));
            // The stored DaysCount of 3 minus one holiday gives 2; with no balance seeded, the
            // balance before is 0 and after is 0 - 2 = -2.
            Assert.Equal((2d, 0d, -2d), (leave.DaysCount, leave.BalanceBefore, leave.BalanceAfter)); // one of the three days is a holiday
            AssertSigner(leave.Sig1, leave.SigDate1, leave.UserNameSig1, leave.UserTypeNameSig1);
        }
    }
}
