/*
 * Builds the data rows for promotion request reports. It reads a request's header, its salary
 * detail lines, the company name and its workflow signatures from SQL Server through Dapper. Both
 * public methods load the salary lines and the header model for the same id. When the
 * WFUseSignatureReports configuration value reads as true, they fill up to seven signature slots
 * on the header with a resized image, a date, a user name and user type names.
 * GetPromotionReportSalaryDetails copies the header and signature fields onto every salary line
 * and returns those lines, while GetPromotionReportDetails totals the lines into the header and
 * returns the header alone.
 */
using BLL.Base;
using Models.Base;
using Models.WorkFlow;
using DAL.Base45;
using DAL.WorkFlow;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using Dapper;
using System.Data;

namespace BLL.Common
{
    /// <summary>
    /// Repository whose private queries each open their own SqlConnection from the inherited
    /// connection string, and which passes the inherited language to SQL as an integer where names
    /// depend on it.
    /// </summary>
    public class ReportPromotionRequestRepository : BaseRepository
    {
        /// <summary>
        /// Hands both arguments to the base repository; the ConnectionString and LanguageId read by
        /// every query below come from there.
        /// </summary>
        public ReportPromotionRequestRepository(string connectionString, Languages languageId) : base(connectionString, languageId)
        {
        }

        /// <summary>
        /// Returns one row per salary detail line of request id, each row carrying the full header
        /// and signature fields next to its own amounts and band. The request must exist: with no
        /// header row, the lookup below returns null and the company name assignment throws
        /// NullReferenceException. An id with no detail lines returns an empty list even though the
        /// header and signatures were loaded.
        /// </summary>
        public List<ReportPromotionRequestModel> GetPromotionReportSalaryDetails(int id)
        {
            // At this point the salary lines hold only amounts and band data; every other field is
            // filled from the header further down.
            var details = GetSalaryItemModels(id);
            // Null when no request row matches or when its employee or department join finds
            // nothing.
            var promotionRequest = GetPromotionRequestReportBaseModel(id);
            promotionRequest.CompanyName = GetCompanyName();

            #region Signatures Details

            // Reads the switch as text; FirstOrDefault gives null when the key is missing.
            var valueOfSig = DapperDataLayer.Query<string>(this.ConnectionString,
                "select ConfigValue from ConfigParameter where ConfigKey='WFUseSignatureReports'").FirstOrDefault();

            // Convert.ToBoolean treats a null string as false, so a missing key skips all
            // signature work. Any text other than "true" or "false" (case-insensitive, surrounding
            // whitespace allowed) throws FormatException.
            if (Convert.ToBoolean(valueOfSig))
            {
                // Rows come back only when the request has department approval, and their order
                // decides which slot each signer fills.
                var permissionSignature = GetPermissionRequestSig(id);
                // The helper is built with English as its language whatever this repository's
                // language is; English and Arabic user type names are requested separately below.
                var userHelper = new SecurityUserRepository(this.ConnectionString, Languages.english);
                // Every signature row is processed, but only indexes 0 to 6 match a slot below. An
                // eighth or later row is still decoded and looked up, then dropped.
                for (int i = 0; i < permissionSignature.Count; i++)
                {
                    // Stays null unless this signer has a stored image; it is copied into a slot
                    // only in that case.
                    byte[] byteArray = null;
                    var userCode = permissionSignature[i].UserCode;
                    var signatureimage = userHelper.GetSignatureImageById(userCode);
                    var userName = userHelper.GetSignatureUserNameById(userCode);
                    var userTypeCode = permissionSignature[i].UserTypeCode;
                    // A signature row without its own user type falls back to the user's type from
                    // the security tables.
                    if (userTypeCode == null)
                    {
                        userTypeCode = userHelper.GetUserTypeId(userCode);
                    }
                    string signatureuserTypeName;
                    string signatureuserTypeNameAr;
                    // An exception from either name lookup blanks both names, so an unknown user
                    // type still lets the report build.
                    try
                    {
                        signatureuserTypeName = userHelper.GetSignatureUserTypeNameById(userTypeCode);
                        signatureuserTypeNameAr = userHelper.GetSignatureUserTypeNameArById(userTypeCode);
                    }
                    catch (Exception)
                    {
                        signatureuserTypeName = string.Empty;
                        signatureuserTypeNameAr = string.Empty;
                    }
                    // A null or empty image string skips decoding entirely, and this signer's SigN
                    // picture slot is left untouched.
                    if (!string.IsNullOrEmpty(signatureimage))
                    {
                        // Drops everything up to and including the first comma, so a data URL such
                        // as "data:image/png;base64,..." keeps only the part after the comma. With
                        // no comma, IndexOf gives -1, the start index becomes 0, and the whole
                        // string is decoded. Text that is not valid Base64 throws FormatException,
                        // which nothing here catches.
                        var imagepart = signatureimage.Substring(signatureimage.IndexOf(',') + 1);
                        var bytes = Convert.FromBase64String(imagepart);
                        var stream = new System.IO.MemoryStream(bytes);
                        // Image.FromStream throws ArgumentException when the bytes are not an
                        // image format GDI+ can read.
                        var imageE = System.Drawing.Image.FromStream(stream);
                        // Scales to a fixed 130 by 100 pixels whatever the source proportions, so
                        // every slot has the same size in the report.
                        var imageReports = new System.Drawing.Bitmap(imageE, new System.Drawing.Size(130, 100));
                        var converterD = new System.Drawing.ImageConverter();
                        // ImageConverter encodes the resized bitmap back into a byte array, which
                        // is the form the SigN properties hold.
                        byteArray = (byte[])converterD.ConvertTo(imageReports, typeof(byte[]));
                        imageReports.Dispose();
                        stream.Close();
                    }
                    // Slots are fixed by position: entry i goes to slot i + 1, so the first row
                    // fills Sig1, SigDate1 and its names, and so on up to Sig7.
                    if (i == 0)
                    {
                        if (!string.IsNullOrEmpty(signatureimage))
                        {
                            promotionRequest.Sig1 = byteArray;
                        }
                        // The date and names are set even when there is no image, so a slot can
                        // show a signer and date without a picture.
                        promotionRequest.SigDate1 = permissionSignature[0].SignatureDate;
                        promotionRequest.UserTypeNameSig1 = signatureuserTypeName;
                        promotionRequest.UserTypeNameArSig1 = signatureuserTypeNameAr;
                        promotionRequest.UserNameSig1 = userName;
                    }
                    if (i == 1)
                    {
                        if (!String.IsNullOrEmpty(signatureimage))
                        {
                            promotionRequest.Sig2 = byteArray;
                        }
                        promotionRequest.SigDate2 = permissionSignature[1].SignatureDate;
                        promotionRequest.UserTypeNameSig2 = signatureuserTypeName;
                        promotionRequest.UserTypeNameArSig2 = signatureuserTypeNameAr;
                        promotionRequest.UserNameSig2 = userName;
                    }
                    if (i == 2)
                    {
                        if (!String.IsNullOrEmpty(signatureimage))
                        {
                            promotionRequest.Sig3 = byteArray;
                        }
                        promotionRequest.SigDate3 = permissionSignature[2].SignatureDate;
                        promotionRequest.UserTypeNameSig3 = signatureuserTypeName;
                        promotionRequest.UserTypeNameArSig3 = signatureuserTypeNameAr;
                        promotionRequest.UserNameSig3 = userName;
                    }
                    if (i == 3)
                    {
                        if (!String.IsNullOrEmpty(signatureimage))
                        {
                            promotionRequest.Sig4 = byteArray;
                        }
                        promotionRequest.SigDate4 = permissionSignature[3].SignatureDate;
                        promotionRequest.UserTypeNameSig4 = signatureuserTypeName;
                        promotionRequest.UserTypeNameArSig4 = signatureuserTypeNameAr;
                        promotionRequest.UserNameSig4 = userName;
                    }
                    if (i == 4)
                    {
                        if (!String.IsNullOrEmpty(signatureimage))
                        {
                            promotionRequest.Sig5 = byteArray;
                        }
                        promotionRequest.SigDate5 = permissionSignature[4].SignatureDate;
                        promotionRequest.UserTypeNameSig5 = signatureuserTypeName;
                        promotionRequest.UserTypeNameArSig5 = signatureuserTypeNameAr;
                        promotionRequest.UserNameSig5 = userName;
                    }
                    if (i == 5)
                    {
                        if (!String.IsNullOrEmpty(signatureimage))
                        {
                            promotionRequest.Sig6 = byteArray;
                        }
                        promotionRequest.SigDate6 = permissionSignature[5].SignatureDate;
                        promotionRequest.UserTypeNameSig6 = signatureuserTypeName;
                        promotionRequest.UserTypeNameArSig6 = signatureuserTypeNameAr;
                        promotionRequest.UserNameSig6 = userName;
                    }
                    if (i == 6)
                    {
                        if (!String.IsNullOrEmpty(signatureimage))
                        {
                            promotionRequest.Sig7 = byteArray;
                        }
                        promotionRequest.SigDate7 = permissionSignature[6].SignatureDate;
                        promotionRequest.UserTypeNameSig7 = signatureuserTypeName;
                        promotionRequest.UserTypeNameArSig7 = signatureuserTypeNameAr;
                        promotionRequest.UserNameSig7 = userName;
                    }
                }
            }
            #endregion
            /*Main Details*/
            details.ForEach(x => x.Sig1 = promotionRequest.Sig1);
            // These assignments copy each signature slot from the header onto every salary line.
            // All lines receive the same byte array object for a given slot, not separate copies,
            // so changing one line's array changes them all.
            details.ForEach(x => x.UserNameSig1 = promotionRequest.UserNameSig1);
            details.ForEach(x => x.UserTypeNameSig1 = promotionRequest.UserTypeNameSig1);
            details.ForEach(x => x.UserTypeNameArSig1 = promotionRequest.UserTypeNameArSig1);
            details.ForEach(x => x.SigDate1 = promotionRequest.SigDate1);

            details.ForEach(x => x.Sig2 = promotionRequest.Sig2);
            details.ForEach(x => x.UserNameSig2 = promotionRequest.UserNameSig2);
            details.ForEach(x => x.UserTypeNameSig2 = promotionRequest.UserTypeNameSig2);
            details.ForEach(x => x.UserTypeNameArSig2 = promotionRequest.UserTypeNameArSig2);
            details.ForEach(x => x.SigDate2 = promotionRequest.SigDate2);

            details.ForEach(x => x.Sig3 = promotionRequest.Sig3);
            details.ForEach(x => x.UserNameSig3 = promotionRequest.UserNameSig3);
            details.ForEach(x => x.UserTypeNameSig3 = promotionRequest.UserTypeNameSig3);
            details.ForEach(x => x.UserTypeNameArSig3 = promotionRequest.UserTypeNameArSig3);
            details.ForEach(x => x.SigDate3 = promotionRequest.SigDate3);

            details.ForEach(x => x.Sig4 = promotionRequest.Sig4);
            details.ForEach(x => x.UserNameSig4 = promotionRequest.UserNameSig4);
            details.ForEach(x => x.UserTypeNameSig4 = promotionRequest.UserTypeNameSig4);
            details.ForEach(x => x.UserTypeNameArSig4 = promotionRequest.UserTypeNameArSig4);
            details.ForEach(x => x.SigDate4 = promotionRequest.SigDate4);

            details.ForEach(x => x.Sig5 = promotionRequest.Sig5);
            details.ForEach(x => x.UserNameSig5 = promotionRequest.UserNameSig5);
            details.ForEach(x => x.UserTypeNameSig5 = promotionRequest.UserTypeNameSig5);
            details.ForEach(x => x.UserTypeNameArSig5 = promotionRequest.UserTypeNameArSig5);
            details.ForEach(x => x.SigDate5 = promotionRequest.SigDate5);

            details.ForEach(x => x.Sig6 = promotionRequest.Sig6);
            details.ForEach(x => x.UserNameSig6 = promotionRequest.UserNameSig6);
            details.ForEach(x => x.UserTypeNameSig6 = promotionRequest.UserTypeNameSig6);
            details.ForEach(x => x.UserTypeNameArSig6 = promotionRequest.UserTypeNameArSig6);
            details.ForEach(x => x.SigDate6 = promotionRequest.SigDate6);

            details.ForEach(x => x.Sig7 = promotionRequest.Sig7);
            details.ForEach(x => x.UserNameSig7 = promotionRequest.UserNameSig7);
            details.ForEach(x => x.UserTypeNameSig7 = promotionRequest.UserTypeNameSig7);
            details.ForEach(x => x.UserTypeNameArSig7 = promotionRequest.UserTypeNameArSig7);
            details.ForEach(x => x.SigDate7 = promotionRequest.SigDate7);

            // Copies the header fields onto each line so the report can print them beside every
            // salary row.
            details.ForEach(x => x.CompanyName = promotionRequest.CompanyName);
            details.ForEach(x => x.EmployeeCode = promotionRequest.EmployeeCode);
            details.ForEach(x => x.EmployeeName = promotionRequest.EmployeeName);
            details.ForEach(x => x.PromotionName = promotionRequest.PromotionName);
            details.ForEach(x => x.EmployeeCode = promotionRequest.EmployeeCode);
            details.ForEach(x => x.Comment = promotionRequest.Comment);
            details.ForEach(x => x.CreationDate = promotionRequest.CreationDate);
            details.ForEach(x => x.EffectDate = promotionRequest.EffectDate);
            details.ForEach(x => x.DepartmentCode = promotionRequest.DepartmentCode);
            details.ForEach(x => x.OldDepartmentCode = promotionRequest.OldDepartmentCode);
            details.ForEach(x => x.SectionCode = promotionRequest.SectionCode);
            details.ForEach(x => x.OldSectionCode = promotionRequest.OldSectionCode);
            details.ForEach(x => x.PositionCode = promotionRequest.PositionCode);
            details.ForEach(x => x.CurrentPositionCode = promotionRequest.CurrentPositionCode);
            // The salary range belongs to the new position, joined on the request's PositionCode
            // in the header query.
            details.ForEach(x => x.MinimumSalary = promotionRequest.MinimumSalary);
            details.ForEach(x => x.MaximumSalary = promotionRequest.MaximumSalary);
            // The header's NewLevel and OldLevel land in differently named properties, LevelName
            // and OldLevelName.
            details.ForEach(x => x.LevelName = promotionRequest.NewLevel);
            details.ForEach(x => x.OldLevelName = promotionRequest.OldLevel);
            details.ForEach(x => x.HiringDate = promotionRequest.HiringDate);
            details.ForEach(x => x.Closed = promotionRequest.Closed);

            // The row count equals the number of detail lines; the header itself is not added as a
            // separate row.
            return details;
        }

        /// <summary>
        /// Returns a single header row for request id, with the salary lines reduced to totals and
        /// a percentage increase, plus the same signature slots as GetPromotionReportSalaryDetails.
        /// The same precondition applies: with no header row, the company name assignment throws.
        /// </summary>
        public List<ReportPromotionRequestModel> GetPromotionReportDetails(int id)
        {
            var salaryDetails = GetSalaryItemModels(id);
            var promotionRequest = GetPromotionRequestReportBaseModel(id);
            promotionRequest.CompanyName = GetCompanyName();
            // Totals across all detail lines; with no lines, both sums are 0 and IncPercent
            // becomes 0 below.
            promotionRequest.OldAmount = salaryDetails.Select(p => p.OldAmount).Sum();
            promotionRequest.NewAmount = salaryDetails.Select(p => p.NewAmount).Sum();

            // Percentage change of the totals, rounded to three decimals. For example, an old
            // total of 1000 and a new total of 2000 give (1000 / 1000) * 100 = 100. A zero old
            // total gives 0 instead of dividing by zero.
            promotionRequest.IncPercent = promotionRequest.OldAmount == 0
                ? 0
                : Math.Round(((promotionRequest.NewAmount - promotionRequest.OldAmount) / promotionRequest.OldAmount) * 100, 3);

            #region Signatures Details

            // Same configuration switch and the same null and parsing rules as in
            // GetPromotionReportSalaryDetails.
            var valueOfSig = DapperDataLayer.Query<string>(this.ConnectionString,
                "select ConfigValue from ConfigParameter where ConfigKey='WFUseSignatureReports'").FirstOrDefault();

            if (Convert.ToBoolean(valueOfSig))
            {
                var permissionSignature = GetPermissionRequestSig(id);
                var userHelper = new SecurityUserRepository(this.ConnectionString, Languages.english);
                // Same slot filling as the other method: up to seven signers, entry i into slot i
                // + 1, later entries looked up and then ignored.
                for (int i = 0; i < permissionSignature.Count; i++)
                {
                    byte[] byteArray = null;
                    var userCode = permissionSignature[i].UserCode;
                    var signatureimage = userHelper.GetSignatureImageById(userCode);
                    var userName = userHelper.GetSignatureUserNameById(userCode);
                    var userTypeCode = permissionSignature[i].UserTypeCode;
                    if (userTypeCode == null)
                    {
                        userTypeCode = userHelper.GetUserTypeId(userCode);
                    }
                    string signatureuserTypeName;
                    string signatureuserTypeNameAr;
                    try
                    {
                        signatureuserTypeName = userHelper.GetSignatureUserTypeNameById(userTypeCode);
                        signatureuserTypeNameAr = userHelper.GetSignatureUserTypeNameArById(userTypeCode);
                    }
                    catch (Exception)
                    {
                        signatureuserTypeName = string.Empty;
                        signatureuserTypeNameAr = string.Empty;
                    }
                    // Decoding and resizing match the salary report exactly, so both reports show
                    // identical signature images.
                    if (!string.IsNullOrEmpty(signatureimage))
                    {
                        var imagepart = signatureimage.Substring(signatureimage.IndexOf(',') + 1);
                        var bytes = Convert.FromBase64String(imagepart);
                        var stream = new System.IO.MemoryStream(bytes);
                        var imageE = System.Drawing.Image.FromStream(stream);
                        var imageReports = new System.Drawing.Bitmap(imageE, new System.Drawing.Size(130, 100));
                        var converterD = new System.Drawing.ImageConverter();
                        byteArray = (byte[])converterD.ConvertTo(imageReports, typeof(byte[]));
                        imageReports.Dispose();
                        stream.Close();
                    }
                    if (i == 0)
                    {
                        if (!string.IsNullOrEmpty(signatureimage))
                        {
                            promotionRequest.Sig1 = byteArray;
                        }
                        promotionRequest.SigDate1 = permissionSignature[0].SignatureDate;
                        promotionRequest.UserTypeNameSig1 = signatureuserTypeName;
                        promotionRequest.UserTypeNameArSig1 = signatureuserTypeNameAr;
                        promotionRequest.UserNameSig1 = userName;
                    }
                    if (i == 1)
                    {
                        if (!String.IsNullOrEmpty(signatureimage))
                        {
                            promotionRequest.Sig2 = byteArray;
                        }
                        promotionRequest.SigDate2 = permissionSignature[1].SignatureDate;
                        promotionRequest.UserTypeNameSig2 = signatureuserTypeName;
                        promotionRequest.UserTypeNameArSig2 = signatureuserTypeNameAr;
                        promotionRequest.UserNameSig2 = userName;
                    }
                    if (i == 2)
                    {
                        if (!String.IsNullOrEmpty(signatureimage))
                        {
                            promotionRequest.Sig3 = byteArray;
                        }
                        promotionRequest.SigDate3 = permissionSignature[2].SignatureDate;
                        promotionRequest.UserTypeNameSig3 = signatureuserTypeName;
                        promotionRequest.UserTypeNameArSig3 = signatureuserTypeNameAr;
                        promotionRequest.UserNameSig3 = userName;
                    }
                    if (i == 3)
                    {
                        if (!String.IsNullOrEmpty(signatureimage))
                        {
                            promotionRequest.Sig4 = byteArray;
                        }
                        promotionRequest.SigDate4 = permissionSignature[3].SignatureDate;
                        promotionRequest.UserTypeNameSig4 = signatureuserTypeName;
                        promotionRequest.UserTypeNameArSig4 = signatureuserTypeNameAr;
                        promotionRequest.UserNameSig4 = userName;
                    }
                    if (i == 4)
                    {
                        if (!String.IsNullOrEmpty(signatureimage))
                        {
                            promotionRequest.Sig5 = byteArray;
                        }
                        promotionRequest.SigDate5 = permissionSignature[4].SignatureDate;
                        promotionRequest.UserTypeNameSig5 = signatureuserTypeName;
                        promotionRequest.UserTypeNameArSig5 = signatureuserTypeNameAr;
                        promotionRequest.UserNameSig5 = userName;
                    }
                    if (i == 5)
                    {
                        if (!String.IsNullOrEmpty(signatureimage))
                        {
                            promotionRequest.Sig6 = byteArray;
                        }
                        promotionRequest.SigDate6 = permissionSignature[5].SignatureDate;
                        promotionRequest.UserTypeNameSig6 = signatureuserTypeName;
                        promotionRequest.UserTypeNameArSig6 = signatureuserTypeNameAr;
                        promotionRequest.UserNameSig6 = userName;
                    }
                    if (i == 6)
                    {
                        if (!String.IsNullOrEmpty(signatureimage))
                        {
                            promotionRequest.Sig7 = byteArray;
                        }
                        promotionRequest.SigDate7 = permissionSignature[6].SignatureDate;
                        promotionRequest.UserTypeNameSig7 = signatureuserTypeName;
                        promotionRequest.UserTypeNameArSig7 = signatureuserTypeNameAr;
                        promotionRequest.UserNameSig7 = userName;
                    }
                }
            }
            #endregion
            // Only the header is returned; the salary lines served here only to compute OldAmount,
            // NewAmount and IncPercent.
            var finalResult = new List<ReportPromotionRequestModel>();
            finalResult.Add(promotionRequest);
            return finalResult;
        }

        /// <summary>
        /// Loads the detail lines of a request: old and new amount per band, plus the band name in
        /// the current language.
        /// </summary>
        private List<ReportPromotionRequestModel> GetSalaryItemModels(int id)
        {
            // The using block disposes the connection when the method returns; Dapper opens the
            // closed connection for the query and closes it again.
            using (IDbConnection dbConnection = new SqlConnection(ConnectionString))
            {
                var sql = new StringBuilder();
                sql.AppendLine("select PromotionRequestDetail.OldAmount as OldAmount,");
                sql.AppendLine(" PromotionRequestDetail.NewAmount as NewAmount,");
                sql.AppendLine(" PromotionRequestDetail.BandCode as BandCode,");
                // A LanguageId of 1 picks basis.Arabic_Name; any other value picks basis.Name.
                sql.AppendLine("case when @LanguageId = 1  then basis.Arabic_Name else basis.Name end as BandName");
                sql.AppendLine("from WF_PromotionRequestDetail PromotionRequestDetail");
                // The left join keeps a detail line whose band has no basis row, leaving BandName
                // null.
                sql.AppendLine("left join basis basis on basis.BandCode = PromotionRequestDetail.BandCode");
                sql.AppendLine("where PromotionRequestDetail.PromotionRequestCode = @Id");
                // Dapper maps columns to properties by name, so each alias must match a
                // ReportPromotionRequestModel property.
                var details = dbConnection.Query<ReportPromotionRequestModel>(sql.ToString(),
                    new
                    {
                        Id = id,
                        LanguageId = (int)LanguageId
                    }).ToList();

                return details;
            }
        }

        /// <summary>
        /// Loads the header of a promotion request: employee, department, section, old and new
        /// position and level, salary range, dates and status, with names in the current language.
        /// Returns null when no row matches.
        /// </summary>
        private ReportPromotionRequestModel GetPromotionRequestReportBaseModel(long id)
        {
            using (IDbConnection dbConnection = new SqlConnection(ConnectionString))
            {
                var sql = new StringBuilder();
                sql.AppendLine("select pr.PromotionRequestCode,");
                sql.AppendLine("pr.EmployeeCode,");
                // Each name column switches to its Arabic_Name counterpart when LanguageId is 1.
                sql.AppendLine("case when @LanguageId = 1 then e.Arabic_Name else e.Name end as EmployeeName,");
                sql.AppendLine("e.LocationCode,");
                sql.AppendLine("case when @LanguageId = 1 then d.Arabic_Name else d.Name end as DepartmentName,");
                sql.AppendLine("case when @LanguageId = 1 then r.Arabic_Name else r.Name end as PromotionReason,");
                sql.AppendLine("case when @LanguageId = 1 then sec.Arabic_Name else sec.Name end as SectionName,");
                sql.AppendLine("case when @LanguageId = 1 then pos.Arabic_Name else pos.Name end as NewPosition,");
                sql.AppendLine("case when @LanguageId = 1 then posOld.Arabic_Name else posOld.Name end as OldPosition,");
                sql.AppendLine("case when @LanguageId = 1 then lvl.Arabic_Name else lvl.Name end as NewLevel,");
                sql.AppendLine("case when @LanguageId = 1 then lvlOld.Arabic_Name else lvlOld.Name end as OldLevel,");
                // Null when the request's PositionCode has no matching row in Positions.
                sql.AppendLine("pos.MinimumSalary,");
                sql.AppendLine("pos.MaximumSalary,");
                sql.AppendLine("pr.Comment,");
                sql.AppendLine("pr.CreationDate,");
                sql.AppendLine("pr.EffectDate,");
                sql.AppendLine("pr.TrackCode,");
                sql.AppendLine("pr.Closed,");
                // DepartmentCode and PositionCode are read from the employee row, whereas
                // DepartmentName and NewPosition are resolved from the request's own codes through
                // the joins below.
                sql.AppendLine("e.DepartmentCode,");
                sql.AppendLine("e.PositionCode,");
                // The section and the current (old) position are the request's own codes.
                sql.AppendLine("pr.SectionCode,");
                sql.AppendLine("pr.CurrentPositionCode,");
                sql.AppendLine("e.HiringDate");
                sql.AppendLine("from WF_PromotionRequest pr");
                // The inner joins on Employees and Departments drop the request entirely when
                // either match is missing, so the method returns null. The other joins are left
                // joins and only null out their names.
                sql.AppendLine("inner join Employees e on pr.EmployeeCode = e.EmployeeCode");
                sql.AppendLine("left join PromotionReasons r on pr.PromotionReasonCode = r.PromotionReasonCode");
                sql.AppendLine("inner join Departments d on pr.DepartmentCode = d.DepartmentCode");
                sql.AppendLine("left join Sections sec on pr.SectionCode = sec.SectionCode");
                sql.AppendLine("left join Positions pos on pr.PositionCode = pos.PositionCode");
                // Positions and Levels are each joined twice under different aliases, once for the
                // new value and once for the current or old value.
                sql.AppendLine("left join Positions posOld on pr.CurrentPositionCode = posOld.PositionCode");
                sql.AppendLine("left join Levels lvl on pr.LevelCode = lvl.LevelCode");
                sql.AppendLine("left join Levels lvlOld on pr.OldLevelCode = lvlOld.LevelCode");
                sql.AppendLine("where pr.PromotionRequestCode = @id;");
                // The anonymous object's property names must match the @id and @LanguageId
                // parameters in the SQL.
                var details = dbConnection.Query<ReportPromotionRequestModel>(sql.ToString(),
                    new
                    {
                        id = id,
                        LanguageId = (int)LanguageId
                    }).FirstOrDefault();

                return details;
            }
        }

        /// <summary>
        /// Returns the company name in the current language (Arabic when LanguageId is 1) from the
        /// first row the server returns from the company table, or null when the table is empty.
        /// </summary>
        private string GetCompanyName()
        {
            using (IDbConnection dbConnection = new SqlConnection(ConnectionString))
            {
                var sql = @"select top(1) 
                case when @LanguageId = 1 then company.CompanyArabicName else company.CompanyName end as CompanyName
                from company company";
                var details = dbConnection.QueryFirstOrDefault<string>(sql.ToString(),
                    new
                    {
                        LanguageId = (int)LanguageId
                    });

                return details;
            }
        }

        /// <summary>
        /// Returns the signature rows of request id, but only when the request's DepartmentApproval
        /// is 1. Otherwise the list is empty and no signature slot gets filled.
        /// </summary>
        private List<PromotionRequestSignatureModel> GetPermissionRequestSig(long id)
        {
            using (IDbConnection dbConnection = new SqlConnection(this.ConnectionString))
            {
                // The query has no ORDER BY, so the row order, and with it the slot numbering in
                // the callers, is whatever the server returns. Select * maps the columns of both
                // joined tables by name onto PromotionRequestSignatureModel; columns with no
                // matching property are ignored by Dapper.
                var sql = @"select * from  WF_PromotionRequestSignature PromotionRequestSignature 
                join WF_PromotionRequest PromotionRequest on PromotionRequestSignature.PromotionRequestCode = PromotionRequest.PromotionRequestCode
                where PromotionRequestSignature.PromotionRequestCode = @Id  and PromotionRequest.DepartmentApproval = 1";

                // Callers read UserCode, UserTypeCode and SignatureDate from the mapped rows.
                var details = dbConnection.Query<PromotionRequestSignatureModel>(sql.ToString(),
                    new
                    {
                        Id = id,
                    }).ToList();

                return details;
            }
        }
    }
}
