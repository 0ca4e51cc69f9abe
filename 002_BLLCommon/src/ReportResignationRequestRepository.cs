/*
 * Builds the data for a resignation request report from SQL Server through Dapper. The public
 * GetResignationRequestReportDetails first loads one row per signer. It then asks the two-argument
 * GetResignationRequestReport for a single header row. That method starts from the header query
 * and adds looked-up names, the names of managers at fixed codes, disclaimer approvals and, when a
 * config flag is on, up to seven signature slots with resized images. The status argument chooses
 * the source table at each step: approved requests read resignation-request signatures, and every
 * other status reads disclaimer-request signatures. The header is merged over the first signer
 * row, so callers get the header first and the later signers after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BLL.Base;
using Dapper;
using DAL.Base45;
using DAL.Common;
using Models.Base;
using Models.WorkFlow;
using System.IO;
using System.Data.SqlClient;
using System.Drawing;
using Convert = System.Convert;
using DAL.WorkFlow;
using System.Text;
using System.Data;

namespace BLL.Common
{
    /// <summary>
    /// Report query class. Each private query opens and disposes its own SqlConnection from the
    /// base ConnectionString. LanguageId from the base decides whether the language-switched SQL
    /// columns return Arabic (value 1) or English text.
    /// </summary>
    public class ReportResignationRequestRepository : BaseRepository
    {
        /// <summary>
        /// Holds nothing itself. The connection string and language go to BaseRepository and are
        /// read back through ConnectionString and LanguageId.
        /// </summary>
        public ReportResignationRequestRepository(string connectionString, Languages languageId)
            : base(connectionString, languageId)
        {
        }

        /// <summary>
        /// Returns the rows a report binds to. Index 0 is the enriched header carrying the first
        /// signer's fields, followed by the second and later signers in the order the signature
        /// query returned them. Example: three signature rows give a list of three, namely the
        /// header plus signers two and three.
        /// </summary>
        public List<ResignationRequestReportModel> GetResignationRequestReportDetails(long id, int status)
        {
            // status chooses the signature source. Only the non-approved query selects
            // SignaturePhoto, so in the approved case every ImageSignature stays null.
            var resignationRequestReportDetailsSignatures = GetResignationRequestSignature(id, status);
            // Each photo string is decoded and resized before the list is copied. The header copy
            // below therefore reuses the first signer's already converted byte array.
            resignationRequestReportDetailsSignatures.ForEach(x => x.ImageSignature = GetImageSig(x.SignaturePhoto));
            // The second list holds the same model references as the first. Only slot 0 is later
            // swapped, so the signer list still keeps the original first row for the field copies
            // below.
            var resignationRequestReportDetails = new List<ResignationRequestReportModel>();
            resignationRequestReportDetails.AddRange(resignationRequestReportDetailsSignatures);

            // The header is built after the signatures are read, and it runs its own separate
            // queries, including its own signature-slot lookups.
            var report = GetResignationRequestReport(id, status);
            // A request with no signature rows yet gives the header alone, and an unknown request
            // gives no rows.
            if (report == null)
                return new List<ResignationRequestReportModel>();
            if (resignationRequestReportDetailsSignatures.Count == 0)
                return new List<ResignationRequestReportModel> { report };
            // The header row replaces the first signature row.
            resignationRequestReportDetails[0] = report;
            // These eight fields overwrite whatever the header already held for them. That
            // includes Approved, which may have been set from the signature-slot data in
            // GetResignationRequestReport. The header's other fields, such as Sig1 to Sig7 and
            // DeptManagerSig1 to DeptManagerSig8, are kept as built.
            resignationRequestReportDetails[0].SignatureComment = resignationRequestReportDetailsSignatures[0].SignatureComment;
            resignationRequestReportDetails[0].SignatureNameAr = resignationRequestReportDetailsSignatures[0].SignatureNameAr;
            resignationRequestReportDetails[0].SignatureName = resignationRequestReportDetailsSignatures[0].SignatureName;
            resignationRequestReportDetails[0].TrackTypeNameAr = resignationRequestReportDetailsSignatures[0].TrackTypeNameAr;
            resignationRequestReportDetails[0].TrackTypeNameEn = resignationRequestReportDetailsSignatures[0].TrackTypeNameEn;
            resignationRequestReportDetails[0].ImageSignature = resignationRequestReportDetailsSignatures[0].ImageSignature;
            resignationRequestReportDetails[0].Approved = resignationRequestReportDetailsSignatures[0].Approved;
            resignationRequestReportDetails[0].AmountRemaining = resignationRequestReportDetailsSignatures[0].AmountRemaining;
            return resignationRequestReportDetails;
        }

        /// <summary>
        /// Turns a signature photo string, with or without a data URL prefix, into the bytes of a
        /// 130 by 100 pixel bitmap. Null or empty input gives null.
        /// </summary>
        private byte[] GetImageSig(string signaturePhoto)
        {
            if (!string.IsNullOrEmpty(signaturePhoto))
            {
                byte[] imageData = null;
                // Everything up to and including the first comma is dropped, which removes a
                // header such as "data:image/png;base64,". When there is no comma, IndexOf gives
                // -1, the start becomes 0 and the whole string is decoded.
                var stringWithoutContentType = signaturePhoto.Substring(signaturePhoto.IndexOf(',') + 1);
                // FromBase64String throws FormatException when the rest is not valid Base64, and
                // Image.FromStream throws when the bytes are not an image. Neither is caught here,
                // so the exception travels out of GetResignationRequestReportDetails.
                var decodedstring = Convert.FromBase64String(stringWithoutContentType);
                var stream = new MemoryStream(decodedstring);
                var image = Image.FromStream(stream);
                // The Bitmap constructor that takes a Size scales the image to exactly 130x100,
                // whatever its original proportions.
                var pic = new Bitmap(image, new Size(130, 100));
                var ic = new ImageConverter();
                // ImageConverter serializes the resized bitmap into the byte array the report
                // embeds. The bitmap is disposed and the stream closed only after the bytes are
                // taken.
                imageData = (byte[])ic.ConvertTo(pic, typeof(byte[]));
                pic.Dispose();
                stream.Close();
                return imageData;
            }

            return null;
        }

        /// <summary>
        /// Reads one row per signer. For approved status the rows come from
        /// WF_ResignationRequestSignature by ResignationRequestCode; otherwise they come from
        /// WF_DisclaimerRequestSignature by RequestCode. Columns are aliased to
        /// ResignationRequestReportModel property names so Dapper maps them by name. Properties
        /// that are not selected keep their defaults.
        /// </summary>
        private List<ResignationRequestReportModel> GetResignationRequestSignature(long id, int status)
        {
            using (IDbConnection db = new SqlConnection(ConnectionString))
            {
                var query = new StringBuilder();
                // Approved branch: the track names come from the request's TrackCode, so every
                // signer row of one request carries the same track names. SignaturePhoto and
                // AmountRemaining are not selected here.
                if (status == (int)WorkFlowStatus.Approved)
                {
                    query.AppendLine("SELECT");
                    query.AppendLine("ResignationRequestSignature.SignatureComment AS SignatureComment,");
                    query.AppendLine("SecurityUser.Arabic_Name AS SignatureNameAr,");
                    query.AppendLine("SecurityUser.Name AS SignatureName,");
                    query.AppendLine("Track.TrackName AS TrackTypeNameAr,");
                    query.AppendLine("Track.TrackNameEn AS TrackTypeNameEn,");
                    query.AppendLine("ResignationRequestSignature.Approved AS Approved");
                    query.AppendLine("FROM WF_ResignationRequestSignature AS ResignationRequestSignature");
                    query.AppendLine("INNER JOIN SecurityUser AS SecurityUser");
                    query.AppendLine("    ON ResignationRequestSignature.UserCode = SecurityUser.SecurityUserCode");
                    query.AppendLine("INNER JOIN WF_ResignationRequest AS ResignationRequest");
                    query.AppendLine("    ON ResignationRequestSignature.ResignationRequestCode = ResignationRequest.ResignationRequestCode");
                    query.AppendLine("INNER JOIN WF_Track AS Track");
                    query.AppendLine("    ON ResignationRequest.TrackCode = Track.TrackId");
                    query.AppendLine("WHERE ResignationRequestSignature.ResignationRequestCode = @Id;");
                }
                else
                {
                    // Other statuses: the two OUTER APPLY blocks find the user type tied to the
                    // signature's StepNumber in the request's DisclaimerTrackCode track, one
                    // giving the Arabic name and one the English. TOP (1) keeps at most one match
                    // per signature. OUTER APPLY keeps the signature row, with null track-type
                    // names, when no step matches.
                    query.AppendLine("SELECT");
                    query.AppendLine("Signature.SignatureComment AS SignatureComment,");
                    query.AppendLine("U.Arabic_Name AS SignatureNameAr,");
                    query.AppendLine("U.Name AS SignatureName,");
                    query.AppendLine("U.SignaturePhoto AS SignaturePhoto,");
                    query.AppendLine("UT.Arabic_Name AS TrackTypeNameAr,");
                    query.AppendLine("Signature.Approved AS Approved,");
                    query.AppendLine("Signature.AmountRemaining AS AmountRemaining,");
                    query.AppendLine("UT2.Name AS TrackTypeNameEn");
                    query.AppendLine("FROM WF_DisclaimerRequestSignature AS Signature");
                    query.AppendLine("INNER JOIN SecurityUser AS U");
                    query.AppendLine("ON Signature.UserCode = U.SecurityUserCode");
                    query.AppendLine("OUTER APPLY (");
                    query.AppendLine("SELECT TOP (1) UT.Arabic_Name");
                    query.AppendLine("    FROM UserType AS UT");
                    query.AppendLine("    INNER JOIN WF_TrackDetail AS TD ON UT.UserTypeCode = TD.UserTypeId");
                    query.AppendLine("    INNER JOIN WF_Track AS T ON TD.TrackId = T.TrackId");
                    query.AppendLine("    INNER JOIN WF_ResignationRequest AS R ON T.TrackId = R.DisclaimerTrackCode");
                    query.AppendLine("    WHERE R.ResignationRequestCode = Signature.RequestCode");
                    query.AppendLine("      AND TD.StepNumber = Signature.StepNumber");
                    query.AppendLine(") AS UT");
                    query.AppendLine("OUTER APPLY (");
                    query.AppendLine("    SELECT TOP (1) UT2.Name");
                    query.AppendLine("    FROM UserType AS UT2");
                    query.AppendLine("    INNER JOIN WF_TrackDetail AS TD2 ON UT2.UserTypeCode = TD2.UserTypeId");
                    query.AppendLine("    INNER JOIN WF_Track AS T2 ON TD2.TrackId = T2.TrackId");
                    query.AppendLine("    INNER JOIN WF_ResignationRequest AS R2 ON T2.TrackId = R2.DisclaimerTrackCode");
                    query.AppendLine("    WHERE R2.ResignationRequestCode = Signature.RequestCode");
                    query.AppendLine("      AND TD2.StepNumber = Signature.StepNumber");
                    query.AppendLine(") AS UT2");
                    query.AppendLine("WHERE Signature.RequestCode = @Id;");
                }

                // @Id goes in as a parameter. The query has no ORDER BY, so the row order, and
                // with it which signer is merged into the header, is whatever the server returns.
                var result = db.Query<ResignationRequestReportModel>(
                    query.ToString(),
                    new { Id = id }
                ).ToList();

                return result;
            }
        }

        private ResignationRequestReportModel GetResignationRequestReport(long id)
        {
            using (IDbConnection db = new SqlConnection(ConnectionString))
            {
                var query = new StringBuilder();
                query.AppendLine("SELECT ");
                query.AppendLine("R.ResignationRequestCode, ");
                // A request with no PostingDate shows the current server time instead of null.
                query.AppendLine("ISNULL(R.PostingDate, SYSDATETIME()) AS PostingDate, ");
                query.AppendLine("R.ResignationDate as LastWorkingDay, ");
                query.AppendLine("R.Closed, ");
                query.AppendLine("S.SignatureDate, ");
                query.AppendLine("E.Name as EmployeeName, ");
                query.AppendLine("E.Arabic_Name as EmployeeNameAR, ");
                query.AppendLine("E.LocationCode, ");
                query.AppendLine("E.IDpolice_station as IDpolice_station, ");
                query.AppendLine("E.GeneralTypeCode, ");
                query.AppendLine("E.SectionCode, ");
                query.AppendLine("E.PositionCode, ");
                query.AppendLine("E.DepartmentCode, ");
                query.AppendLine("E.HiringDate, ");
                query.AppendLine("E.CityCode, ");
                query.AppendLine("R.TrackCode, ");
                query.AppendLine("E.IdNumber, ");
                // When LanguageId is 1 the reason and track names are returned in Arabic; any
                // other value gives English.
                query.AppendLine("CASE WHEN @Language = 1 THEN RR.Arabic_Name ELSE RR.Name END AS ResignationReason, ");
                query.AppendLine("R.EmployeeCode, ");
                query.AppendLine("R.Comment, ");
                query.AppendLine("E.IDpolice_station, ");
                query.AppendLine("CASE WHEN @Language = 1 THEN T.TrackName ELSE T.TrackNameEn END AS TrackName ");
                query.AppendLine("FROM dbo.WF_ResignationRequest R ");
                // OUTER APPLY picks the dated signature with the highest
                // ResignationRequestSignatureCode. A request with no dated signature is still
                // returned, with SignatureDate null.
                query.AppendLine("OUTER APPLY ( ");
                query.AppendLine(" SELECT TOP 1 S.SignatureDate ");
                query.AppendLine("FROM dbo.WF_ResignationRequestSignature S ");
                query.AppendLine("WHERE S.ResignationRequestCode = R.ResignationRequestCode ");
                query.AppendLine("AND S.SignatureDate IS NOT NULL ");
                query.AppendLine("ORDER BY S.ResignationRequestSignatureCode DESC ");
                query.AppendLine(") S ");
                // The LEFT JOINs keep the request row even when its employee, reason or track is
                // missing; those columns then come back null.
                query.AppendLine("LEFT JOIN dbo.Employees E ON R.EmployeeCode = E.EmployeeCode ");
                query.AppendLine("LEFT JOIN dbo.ResignationReasons RR ON R.ResignationCode = RR.ResignationCode ");
                query.AppendLine("LEFT JOIN dbo.WF_Track T ON R.TrackCode = T.TrackId ");
                // The key is cast to bigint so it compares with the long @Id.
                query.AppendLine("WHERE CAST(R.ResignationRequestCode AS bigint) = @Id; ");

                // Language is passed as the enum's int value so the CASE tests above can compare
                // it with 1.
                var result = db.QueryFirstOrDefault<ResignationRequestReportModel>(
                    query.ToString(),
                    new { Id = id, Language = (int)LanguageId }
                );
                return result;
            }
        }

        /// <summary>
        /// Lists the disclaimer signatures of a request, each with a display name, a localized
        /// status name, the signature date and time, and the comments. The int id comes from
        /// report.ResignationRequestCode.
        /// </summary>
        private List<DisclaimerRequestSignatureModel> GetDisclaimerRequestSignatures(int id)
        {
            using (IDbConnection db = new SqlConnection(ConnectionString))
            {
                var query = new StringBuilder();
                // Reads the DisplayUserName flag of request type 1. If that row is missing, the
                // variable stays NULL, every "= 1" test fails and the security user's own name is
                // used.
                query.AppendLine("DECLARE @displayUserName TINYINT;");
                query.AppendLine("SELECT @displayUserName = DisplayUserName");
                query.AppendLine("FROM WF_RequestType");
                query.AppendLine("WHERE RequestTypeId = CAST(1 AS INT);");
                query.AppendLine("SELECT ");
                // Example: with the flag at 1 and Arabic chosen, UserName is "login - employee
                // Arabic name"; with the flag at 0 and English chosen, it is "login - security
                // user Name". The employee join is LEFT, so the e columns can be null.
                query.AppendLine("su.UserName + N' - ' + ");
                query.AppendLine("CASE ");
                query.AppendLine("WHEN @Language = 1 ");
                query.AppendLine("THEN CASE ");
                query.AppendLine("WHEN @displayUserName = 1 ");
                query.AppendLine("THEN e.Arabic_Name ");
                query.AppendLine("ELSE su.Arabic_Name ");
                query.AppendLine("END ");
                query.AppendLine("ELSE CASE ");
                query.AppendLine("WHEN @displayUserName = 1 ");
                query.AppendLine("THEN e.Name ");
                query.AppendLine("ELSE su.Name ");
                query.AppendLine("END ");
                query.AppendLine("END AS UserName, ");
                query.AppendLine("CASE ");
                query.AppendLine("WHEN @Language = 1 ");
                query.AppendLine("THEN rs.RequestStatusName ");
                query.AppendLine("ELSE rs.RequestStatusNameEn ");
                query.AppendLine("END AS ApprovalName, ");
                query.AppendLine("drs.SignatureDate,");
                query.AppendLine("drs.SignatureDateHijri,");
                query.AppendLine("drs.SignatureTime,");
                query.AppendLine("drs.SignatureComment,");
                query.AppendLine("drs.UserCode,");
                query.AppendLine("drs.SignatureCommentInverse ");
                query.AppendLine("FROM WF_DisclaimerRequestSignature drs ");
                query.AppendLine("INNER JOIN SecurityUser su ON drs.UserCode = su.SecurityUserCode ");
                query.AppendLine("LEFT JOIN Employees e ON su.EmployeeCode = e.EmployeeCode ");
                // The INNER JOIN on WF_RequestStatus drops any signature whose Approved value has
                // no status row. ApprovalName is that status's name in the chosen language.
                query.AppendLine("INNER JOIN WF_RequestStatus rs ON drs.Approved = rs.RequestStatusId ");
                query.AppendLine("WHERE drs.RequestCode = @Id;");

                var result = db.Query<DisclaimerRequestSignatureModel>(
                    query.ToString(),
                    new { Id = id, Language = (int)LanguageId }
                ).ToList();

                return result;
            }
        }
        /// <summary>
        /// Lighter signature list used for the signature slots. Approved: request signatures with
        /// UserTypeCode, returned only while the request's DepartmentApproval is 1. Otherwise:
        /// disclaimer signatures with Approved but without UserTypeCode, so the caller must look
        /// the type up. There is no ORDER BY, and the caller assigns slots by list position.
        /// </summary>
        private List<ResignationSigModel> GetResignationRequestSignatureForReport(long id, int status)
        {
            using (IDbConnection db = new SqlConnection(ConnectionString))
            {
                string query = "";
                if (status == (int)WorkFlowStatus.Approved)
                {
                    // The join to WF_ResignationRequest exists only to apply the
                    // DepartmentApproval = 1 filter. A request without that approval yields an
                    // empty list, and no slot gets filled.
                    query = @"
                select s.SignatureDate , s.UserCode , s.UserTypeCode from WF_ResignationRequestSignature s
                join WF_ResignationRequest r on s.ResignationRequestCode = r.ResignationRequestCode
                where r.DepartmentApproval =1
                and s.ResignationRequestCode = @Id";
                }
                else
                {
                    // UserTypeCode is not selected, so it maps as null on every row of this
                    // branch.
                    query = @"SELECT 
                drs.SignatureDate,
                drs.UserCode,
                drs.Approved
                FROM WF_DisclaimerRequestSignature drs
                WHERE drs.RequestCode = @Id;";
                }


                var result = db.Query<ResignationSigModel>(
                    query.ToString(),
                    new { Id = id }
                ).ToList();

                return result;
            }
        }
        /// <summary>
        /// Header builder. It loads the base row, then fills it through many single-value lookups
        /// in a fixed order: names from codes, managers at fixed codes, disclaimer approvals, then
        /// signature slots. It returns null only when the base row is null, because every step sits
        /// inside that check.
        /// </summary>
        private ResignationRequestReportModel GetResignationRequestReport(long id, int status)
        {
            var report = GetResignationRequestReport(id);
            if (report != null)
            {
                // Position receives the Arabic position name, looked up through a parameter. The
                // residence-job check further down may replace it.
                report.Position = DapperDataLayer.Query<string>(ConnectionString, "select Arabic_Name from Positions p " +
                    " where p.PositionCode = @PositionCode", new Dictionary<string, object> { { "PositionCode", report.PositionCode } }).FirstOrDefault();
                // Sections are read as dynamic so Arabic_Name and ManagerCode can be used without
                // a model. The ?. leaves SectionName null when no section matches.
                var section = DapperDataLayer.Query<dynamic>(ConnectionString, "select Arabic_Name, ManagerCode from Sections " +
                    " where SectionCode = @SectionCode", new Dictionary<string, object> { { "SectionCode", report.SectionCode } }).FirstOrDefault();
                report.SectionName = section?.Arabic_Name;
                // The manager lookup runs only when the section and its ManagerCode both exist.
                // The code is cast to int? and joined into the SQL text.
                if (section != null && section.ManagerCode != null)
                    report.SectionManager = DapperDataLayer.Query<string>(ConnectionString, "select Arabic_Name from employees where employeeCode = "+ (int?)section.ManagerCode, null)
                        .FirstOrDefault();

                // Same pattern for the department. Its ManagerCode is used again later to find the
                // user behind disclaimer approval slot 1.
                var department = DapperDataLayer.Query<dynamic>(ConnectionString, "select Arabic_Name, ManagerCode from Departments " +
                    " where DepartmentCode  = @DepartmentCode", new Dictionary<string, object> { { "DepartmentCode", report.DepartmentCode } }).FirstOrDefault();
                report.DepartmentName = department?.Arabic_Name;
                if (department != null && department.ManagerCode != null)
                    report.DepartmentManager = DapperDataLayer.Query<string>(ConnectionString, "select Arabic_Name from employees where employeeCode = " + (int?)department.ManagerCode, null)
                        .FirstOrDefault();

                // Two formats are produced: day/month/year for English and year/month/day for
                // Arabic. The "/" in a custom format string is replaced by the current culture's
                // date separator.
                if (report.HiringDate != null)
                {
                    report.HiringDateStr = report.HiringDate.Value.Date.ToString("dd/MM/yyyy");
                    report.HiringDateStrAR = report.HiringDate.Value.Date.ToString("yyyy/MM/dd");
                }

                // Location names in both languages. The ?. leaves both null when no row matches.
                var location = DapperDataLayer.Query<dynamic>(ConnectionString, $"select Arabic_Name, Name from Location " +
                    $" where LocationCode  = {report.LocationCode}", null).FirstOrDefault();
                report.locationEn = location?.Name;
                report.locationAr = location?.Arabic_Name;

                // GeneralTypeCode is written straight into the SQL text, so the lookup runs only
                // when it has a value.
                if (report.GeneralTypeCode != null)
                {
                    var generalTypes = DapperDataLayer.Query<dynamic>(ConnectionString, $"select Arabic_Name, Name from GeneralTypes " +
                        $" where GeneralTypeCode = {report.GeneralTypeCode}"  , null).FirstOrDefault();
                    report.GeneralTypeEn = generalTypes?.Name;
                    report.GeneralTypeAr = generalTypes?.Arabic_Name;
                }

                // The company names come from the first row of the company table; the query has no
                // filter.
                var company = DapperDataLayer.Query<Company>(ConnectionString, "select * from company", null).FirstOrDefault();
                if (company != null)
                {
                    report.CompanyEn = company.CompanyName;
                    report.CompanyAr = company.CompanyArabicName;
                }

                // Citiy and CitiyAR are left untouched when no city matches.
                var city = DapperDataLayer.Query<dynamic>(ConnectionString, "select Arabic_Name,  Name from Cities " +
                    $" where CityCode = {report.CityCode}", null).FirstOrDefault();
                if (city != null)
                {
                    report.Citiy = city.Name;
                    report.CitiyAR = city.Arabic_Name;
                }
                // Convert.ToBoolean turns a missing value (null) into false and accepts "True" or
                // "False" in any letter case. Any other text, such as "1", throws FormatException,
                // which is not caught here.
                var nationalityRaw = DapperDataLayer.Query<string>(ConnectionString, $"select ConfigValue from ConfigParameter where ConfigKey='WF_NonSaudiPositionInResidence'", null).FirstOrDefault();
                // This is a byte? compared with 0, so a null NationalityCode counts as not equal
                // to 0 and also passes the test below.
                var nationality = DapperDataLayer.Query<byte?>(ConnectionString, $"select NationalityCode from Employees " +
                    $" where EmployeeCode = {report.EmployeeCode}", null).FirstOrDefault();
                // When the flag is on and the nationality code is not 0, a non-null ResidenceJob
                // from EmployeesExtend replaces the position. A missing one leaves the Arabic
                // position name set earlier.
                if (Convert.ToBoolean(nationalityRaw) && nationality != 0)
                {
                    var jobPosition = DapperDataLayer.Query<string>(ConnectionString, $"select ResidenceJob from EmployeesExtend " +
                        $" where EmployeeExtendCode = {report.EmployeeCode}", null).FirstOrDefault();

                    if (jobPosition != null)
                    {
                        report.Position = jobPosition;

                    }
                }
                // Any exception thrown anywhere in this block is caught and dropped. Fields
                // already set keep their values, later fields stay unset, and the method goes on
                // to the signature-slot part.
                try
                {
                    // Each pair of queries reads the ManagerCode of a fixed department, section or
                    // location code, then that employee's Arabic name. The manager codes are kept
                    // to match disclaimer signatures below.
                    var TechnicalAffairsCode = DapperDataLayer.Query<int?>(ConnectionString, "select ManagerCode from Departments " +
                     " where DepartmentCode = '0510'", null).FirstOrDefault();
                    report.TechnicalAffairsManager = DapperDataLayer.Query<string>(ConnectionString, $"select Arabic_Name from Employees " +
                         $" where EmployeeCode = {TechnicalAffairsCode}", null).FirstOrDefault();

                    var FinancialAffairsCode = DapperDataLayer.Query<int?>(ConnectionString, "select ManagerCode from Departments " +
                      " where DepartmentCode = '0310'", null).FirstOrDefault();
                    report.FinancialManager = DapperDataLayer.Query<string>(ConnectionString, $"select Arabic_Name from Employees " +
                         $" where EmployeeCode = {FinancialAffairsCode}", null).FirstOrDefault();

                    var locationCode30 = DapperDataLayer.Query<int?>(ConnectionString, $"select ManagerCode from Location " +
                               $" where LocationCode = {30}", null).FirstOrDefault();
                    report.LocationManager30 = DapperDataLayer.Query<string>(ConnectionString, $"select Arabic_Name from Employees " +
                         $" where EmployeeCode = {locationCode30}", null).FirstOrDefault();

                    var SectionCode = DapperDataLayer.Query<int?>(ConnectionString, "select ManagerCode from Sections " +
                      " where SectionCode = '011215'", null).FirstOrDefault();
                    report.SectionManagerAc = DapperDataLayer.Query<string>(ConnectionString, $"select Arabic_Name from Employees " +
                         $" where EmployeeCode = {SectionCode}", null).FirstOrDefault();

                    var locationCode50 = DapperDataLayer.Query<int?>(ConnectionString, $"select ManagerCode from Location " +
                               $" where LocationCode = {50}", null).FirstOrDefault();
                    report.LocationManager50 = DapperDataLayer.Query<string>(ConnectionString, $"select Arabic_Name from Employees " +
                         $" where EmployeeCode = {locationCode50}", null).FirstOrDefault();

                    var AdministrativesCode = DapperDataLayer.Query<int?>(ConnectionString, "select ManagerCode from Departments " +
                      " where DepartmentCode = '0210'", null).FirstOrDefault();
                    report.AdministrativeAffairsManager = DapperDataLayer.Query<string>(ConnectionString, $"select Arabic_Name from Employees " +
                         $" where EmployeeCode = {AdministrativesCode}", null).FirstOrDefault();

                    var AdministrativesServices = DapperDataLayer.Query<int?>(ConnectionString, "select ManagerCode from Sections " +
                     " where SectionCode = '022510'", null).FirstOrDefault();
                    report.SectionServicesManger = DapperDataLayer.Query<string>(ConnectionString, $"select Arabic_Name from Employees " +
                         $" where EmployeeCode = {AdministrativesServices}", null).FirstOrDefault();
                    
                    // Fills up to eight DeptManagerSig slots. Slot 1 is the employee's own
                    // department manager. Slots 2 to 8 follow the fixed managers in the order read
                    // above: TechnicalAffairsCode, FinancialAffairsCode, locationCode30,
                    // SectionCode, locationCode50, AdministrativesCode, AdministrativesServices.
                    var disclaimerRequestSignatures = GetDisclaimerRequestSignatures(report.ResignationRequestCode);
                    if (disclaimerRequestSignatures.Count > 0)
                    {
                        // Maps the manager's employee code to a SecurityUserCode.
                        // Query<int>.FirstOrDefault gives 0 when no user has that employee code.
                        var departmentUserCode = DapperDataLayer.Query<int>(ConnectionString,
                            $"select SecurityUserCode from SecurityUser " +
                            $" where EmployeeCode = {department?.ManagerCode}", null).FirstOrDefault();
                        // A slot is written only when that user has signed. When the user signed
                        // more than once, the first matching row in the list supplies the status
                        // name, date and comment. Example: rows by users 7, 42 and 42 give slot
                        // values from the first row by user 42.
                        if (disclaimerRequestSignatures.Any(p => p.UserCode == departmentUserCode))
                        {
                            report.DeptManagerSig1 = disclaimerRequestSignatures.FirstOrDefault(p => p.UserCode == departmentUserCode)?.ApprovalName;
                            report.DeptManagerSigDate1 = disclaimerRequestSignatures.FirstOrDefault(p => p.UserCode == departmentUserCode)?.SignatureDate;
                            report.DeptManagerSigNote1 = disclaimerRequestSignatures.FirstOrDefault(p => p.UserCode == departmentUserCode)?.SignatureComment;

                        }
                        var managerTechnicalUserCode = DapperDataLayer.Query<int>(ConnectionString,
                          $"select SecurityUserCode from SecurityUser " +
                          $" where EmployeeCode = {TechnicalAffairsCode}", null).FirstOrDefault();
                        if (disclaimerRequestSignatures.Any(p => p.UserCode == managerTechnicalUserCode))
                        {
                            report.DeptManagerSig2 = disclaimerRequestSignatures.FirstOrDefault(p => p.UserCode == managerTechnicalUserCode)?.ApprovalName;
                            report.DeptManagerSigDate2 = disclaimerRequestSignatures.FirstOrDefault(p => p.UserCode == managerTechnicalUserCode)?.SignatureDate;
                            report.DeptManagerSigNote2 = disclaimerRequestSignatures.FirstOrDefault(p => p.UserCode == managerTechnicalUserCode)?.SignatureComment;
                        }
                        var financialUserCode = DapperDataLayer.Query<int>(ConnectionString,
                         $"select SecurityUserCode from SecurityUser " +
                         $" where EmployeeCode = {FinancialAffairsCode}", null).FirstOrDefault();
                        if (disclaimerRequestSignatures.Any(p => p.UserCode == financialUserCode))
                        {
                            report.DeptManagerSig3 = disclaimerRequestSignatures.FirstOrDefault(p => p.UserCode == financialUserCode)?.ApprovalName;
                            report.DeptManagerSigDate3 = disclaimerRequestSignatures.FirstOrDefault(p => p.UserCode == financialUserCode)?.SignatureDate;
                            report.DeptManagerSigNote3 = disclaimerRequestSignatures.FirstOrDefault(p => p.UserCode == financialUserCode)?.SignatureComment;
                        }
                        var managerLocationUserCode = DapperDataLayer.Query<int>(ConnectionString,
                         $"select SecurityUserCode from SecurityUser " +
                         $" where EmployeeCode = {locationCode30}", null).FirstOrDefault();
                        if (disclaimerRequestSignatures.Any(p => p.UserCode == managerLocationUserCode))
                        {
                            report.DeptManagerSig4 = disclaimerRequestSignatures.FirstOrDefault(p => p.UserCode == managerLocationUserCode)?.ApprovalName;
                            report.DeptManagerSigDate4 = disclaimerRequestSignatures.FirstOrDefault(p => p.UserCode == managerLocationUserCode)?.SignatureDate;
                            report.DeptManagerSigNote4 = disclaimerRequestSignatures.FirstOrDefault(p => p.UserCode == managerLocationUserCode)?.SignatureComment;
                        }
                        var managerSectionUserCode = DapperDataLayer.Query<int>(ConnectionString,
                       $"select SecurityUserCode from SecurityUser " +
                       $" where EmployeeCode = {SectionCode}", null).FirstOrDefault();
                        if (disclaimerRequestSignatures.Any(p => p.UserCode == managerSectionUserCode))
                        {
                            report.DeptManagerSig5 = disclaimerRequestSignatures.FirstOrDefault(p => p.UserCode == managerSectionUserCode)?.ApprovalName;
                            report.DeptManagerSigDate5 = disclaimerRequestSignatures.FirstOrDefault(p => p.UserCode == managerSectionUserCode)?.SignatureDate;
                            report.DeptManagerSigNote5 = disclaimerRequestSignatures.FirstOrDefault(p => p.UserCode == managerSectionUserCode)?.SignatureComment;
                        }
                        var managerLocation50UserCode = DapperDataLayer.Query<int>(ConnectionString,
                         $"select SecurityUserCode from SecurityUser " +
                         $" where EmployeeCode = {locationCode50}", null).FirstOrDefault();
                        if (disclaimerRequestSignatures.Any(p => p.UserCode == managerLocation50UserCode))
                        {
                            report.DeptManagerSig6 = disclaimerRequestSignatures.FirstOrDefault(p => p.UserCode == managerLocation50UserCode)?.ApprovalName;
                            report.DeptManagerSigDate6 = disclaimerRequestSignatures.FirstOrDefault(p => p.UserCode == managerLocation50UserCode)?.SignatureDate;
                            report.DeptManagerSigNote6 = disclaimerRequestSignatures.FirstOrDefault(p => p.UserCode == managerLocation50UserCode)?.SignatureComment;
                        }
                        var managerAdministrativeUserCode = DapperDataLayer.Query<int>(ConnectionString,
                        $"select SecurityUserCode from SecurityUser " +
                        $" where EmployeeCode = {AdministrativesCode}", null).FirstOrDefault();
                        if (disclaimerRequestSignatures.Any(p => p.UserCode == managerAdministrativeUserCode))
                        {
                            report.DeptManagerSig7 = disclaimerRequestSignatures.FirstOrDefault(p => p.UserCode == managerAdministrativeUserCode)?.ApprovalName;
                            report.DeptManagerSigDate7 = disclaimerRequestSignatures.FirstOrDefault(p => p.UserCode == managerAdministrativeUserCode)?.SignatureDate;
                            report.DeptManagerSigNote7 = disclaimerRequestSignatures.FirstOrDefault(p => p.UserCode == managerAdministrativeUserCode)?.SignatureComment;
                        }
                        var managerServicesSectionUserCode = DapperDataLayer.Query<int>(ConnectionString,
                        $"select SecurityUserCode from SecurityUser " +
                        $" where EmployeeCode = {AdministrativesServices}", null).FirstOrDefault();
                        if (disclaimerRequestSignatures.Any(p => p.UserCode == managerServicesSectionUserCode))
                        {
                            report.DeptManagerSig8 = disclaimerRequestSignatures.FirstOrDefault(p => p.UserCode == managerServicesSectionUserCode)?.ApprovalName;
                            report.DeptManagerSigDate8 = disclaimerRequestSignatures.FirstOrDefault(p => p.UserCode == managerServicesSectionUserCode)?.SignatureDate;
                            report.DeptManagerSigNote8 = disclaimerRequestSignatures.FirstOrDefault(p => p.UserCode == managerServicesSectionUserCode)?.SignatureComment;
                        }

                    }
                }
                catch (Exception)
                {

                }
                // This second flag follows the same Convert.ToBoolean rules. When it is off, Sig1
                // to Sig7 and their names and dates are never set.
                var useSignatureReport = DapperDataLayer.Query<string>(ConnectionString, $"select ConfigValue from ConfigParameter where ConfigKey='WFUseSignatureReports'", null).FirstOrDefault();
                if (Convert.ToBoolean(useSignatureReport))
                {
                    var ResignationSigModel = new List<ResignationSigModel>();
                    // Approved status reads request signatures, and only while DepartmentApproval
                    // is 1. Other statuses read disclaimer signatures only after the EXISTS check
                    // below.
                    if (status == (int)WorkFlowStatus.Approved)
                    {
    
                        ResignationSigModel = GetResignationRequestSignatureForReport(id, (int)WorkFlowStatus.Approved);
                    }
                    else
                    {
                        // Returns true only when a WF_ResignationRequest row with this code
                        // exists. If it is false, the list stays empty and no slot is filled.
                        var hasLeaveRequests = DapperDataLayer.Query<bool>(ConnectionString,
                        $"SELECT CASE WHEN EXISTS " +
                       $"(SELECT 1 " +
                       $"FROM WF_ResignationRequest " +
                       $"WHERE ResignationRequestCode = {id}) " +
                       $"THEN CAST(1 AS bit) ELSE CAST(0 AS bit) END", null).FirstOrDefault();

                        if (hasLeaveRequests)
                            ResignationSigModel = GetResignationRequestSignatureForReport(id, status);
                    }
                        
                    // The user repository is created with English whatever LanguageId is. The
                    // English and Arabic type names are fetched separately anyway.
                    var securityUserRepository = new SecurityUserRepository(ConnectionString, Languages.English);
                    for (int i = 0; i < ResignationSigModel.Count; i++)
                    {
                         byte[] imageData = null;
                        int UserCode = ResignationSigModel[i].UserCode;
                        // Each signer costs several lookups here: signature image, user name,
                        // possibly user type, and both type names.
                        var imageSigUrl = securityUserRepository.GetSignatureImageById(UserCode);
                        var UserName = securityUserRepository.GetSignatureUserNameById(UserCode);
                        var UserTypeCode = ResignationSigModel[i].UserTypeCode;
                        // Disclaimer rows never carry UserTypeCode, so for them the type always
                        // comes from the user's own record.
                        if (!UserTypeCode.HasValue)
                            UserTypeCode = securityUserRepository.GetUserTypeId(UserCode);

                        string UserTypeName;
                        string UserTypeNameAr;
                        // A failure in either type-name lookup leaves both names empty instead of
                        // stopping the report.
                        try
                        {
                            UserTypeName = securityUserRepository.GetSignatureUserTypeNameById(UserTypeCode);
                            UserTypeNameAr = securityUserRepository.GetSignatureUserTypeNameArById(UserTypeCode);
                        }
                        catch (Exception)
                        {
                            UserTypeName = string.Empty;
                            UserTypeNameAr = string.Empty;
                        }

                        // Same decode-and-resize steps as GetImageSig, applied to the user's
                        // stored signature. imageData stays null when there is none.
                        if (!string.IsNullOrEmpty(imageSigUrl))
                        {
                            var stringWithoutContentType = imageSigUrl.Substring(imageSigUrl.IndexOf(',') + 1);
                            var decodedstring = Convert.FromBase64String(stringWithoutContentType);
                            var stream = new MemoryStream(decodedstring);
                            var image = Image.FromStream(stream);
                            var pic = new Bitmap(image, new Size(130, 100));
                            var ic = new ImageConverter();
                            imageData = (byte[])ic.ConvertTo(pic, typeof(byte[]));
                            pic.Dispose();
                            stream.Close();
                        }
                        // Row i fills slot i+1. Only the first seven rows are stored, but later
                        // rows still go through the lookups above. A Sig field is assigned only
                        // when an image exists, so without one it keeps its earlier value.
                        // Example: four rows fill slots 1 to 4, and slots 5 to 7 stay unset.
                        if (i == 0)
                        {
                            if (!string.IsNullOrEmpty(imageSigUrl))
                            {
                                report.Sig1 = imageData;
                            }
                            report.SigDate1 = ResignationSigModel[0].SignatureDate;
                            report.UserTypeNameSig1 = UserTypeName;
                            report.UserTypeNameArSig1 = UserTypeNameAr;
                            report.UserNameSig1 = UserName;
                            // Only the first row sets report.Approved. In the approved branch the
                            // query does not select Approved, so this copies the model's default.
                            // GetResignationRequestReportDetails later overwrites it whenever
                            // signer rows exist.
                            report.Approved = ResignationSigModel[i].Approved;
                            continue;
                        }
                        if (i == 1)
                        {
                            if (!string.IsNullOrEmpty(imageSigUrl))
                            {
                                report.Sig2 = imageData;
                            }
                            report.SigDate2 = ResignationSigModel[1].SignatureDate;
                            report.UserTypeNameSig2 = UserTypeName;
                            report.UserTypeNameArSig2 = UserTypeNameAr;
                            report.UserNameSig2 = UserName;
                            continue;
                        }
                        if (i == 2)
                        {
                            if (!string.IsNullOrEmpty(imageSigUrl))
                            {
                                report.Sig3 = imageData;
                            }
                            report.SigDate3 = ResignationSigModel[2].SignatureDate;
                            report.UserTypeNameSig3 = UserTypeName;
                            report.UserTypeNameArSig3 = UserTypeNameAr;
                            report.UserNameSig3 = UserName;
                            continue;
                        }
                        if (i == 3)
                        {
                            if (!string.IsNullOrEmpty(imageSigUrl))
                            {
                                report.Sig4 = imageData;
                            }
                            report.SigDate4 = ResignationSigModel[3].SignatureDate;
                            report.UserTypeNameSig4 = UserTypeName;
                            report.UserTypeNameArSig4 = UserTypeNameAr;
                            report.UserNameSig4 = UserName;
                            continue;
                        }
                        if (i == 4)
                        {
                            if (!string.IsNullOrEmpty(imageSigUrl))
                            {
                                report.Sig5 = imageData;
                            }
                            report.SigDate5 = ResignationSigModel[4].SignatureDate;
                            report.UserTypeNameSig5 = UserTypeName;
                            report.UserTypeNameArSig5 = UserTypeNameAr;
                            report.UserNameSig5 = UserName;
                            continue;
                        }
                        if (i == 5)
                        {
                            if (!string.IsNullOrEmpty(imageSigUrl))
                            {
                                report.Sig6 = imageData;
                            }
                            report.SigDate6 = ResignationSigModel[5].SignatureDate;
                            report.UserTypeNameSig6 = UserTypeName;
                            report.UserTypeNameArSig6 = UserTypeNameAr;
                            report.UserNameSig6 = UserName;
                            continue;
                        }
                        if (i == 6)
                        {
                            if (!string.IsNullOrEmpty(imageSigUrl))
                            {
                                report.Sig7 = imageData;
                            }
                            report.SigDate7 = ResignationSigModel[6].SignatureDate;
                            report.UserTypeNameSig7 = UserTypeName;
                            report.UserTypeNameArSig7 = UserTypeNameAr;
                            report.UserNameSig7 = UserName;
                        }

                    }
                }

            }
            // Null when no request matched; otherwise the header with every field the steps above
            // managed to fill.
            return report;
        }

    }
}
