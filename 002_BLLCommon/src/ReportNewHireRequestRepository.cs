/*
 * Builds the data model behind a new-hire request report. GetNewHireReportDetails first loads the
 * request row through GetNewHireRequestReportBaseModel, then adds the company name. When the
 * WFUseSignatureReports configuration value is true, it fills up to seven signature slots from
 * GetNewHireReqSignatureById. Each signer's image, name and user-type names are resolved through
 * SecurityUserRepository. Text columns come back in Arabic or English depending on the LanguageId
 * held by BaseRepository. GetNewHireImageReport is a separate lookup that reads only the request
 * code and the stored employee image.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using BLL.Base;
using Dapper;
using DAL.Base45;
using Models.Base;
using Models.WorkFlow;
using System.Security.Principal;
using Models.DALTATOWebClients;
using DALTATO.Utilities;
using System.Net.Mail;
using Models.BasicData;

namespace BLL.Common
{
    /// <summary>
    /// ConnectionString and LanguageId used throughout come from BaseRepository through the
    /// constructor below.
    /// </summary>
    public class ReportNewHireRequestRepository : BaseRepository
    {
        public ReportNewHireRequestRepository(string connectionString, Languages language) : base(connectionString, language)
        {
        }

        /// <summary>
        /// The base model must be loaded first, because every later step writes its results into
        /// that same object.
        /// </summary>
        public ReportNewHireRequestModel GetNewHireReportDetails(int id)
        {
            ReportNewHireRequestModel reportNewHire= GetNewHireRequestReportBaseModel(id);
            StringBuilder CompanyParameter = new StringBuilder();
            // LanguageId is cast to int and written straight into the SQL. A value of 1 selects
            // CompanyArabicName and any other value selects CompanyName. There is no WHERE clause,
            // so only the first row of Company is used.
            CompanyParameter.AppendLine(string.Format(" SELECT CASE WHEN {0} = 1 THEN CompanyArabicName ELSE CompanyName END  ", (int)LanguageId));
            CompanyParameter.AppendLine("from Company ");
            var CompanyName = DapperDataLayer.Query<string>(ConnectionString, CompanyParameter.ToString(), null).FirstOrDefault();
            reportNewHire.CompanyName = CompanyName;
            //Signature
            string IsUseSignatureReport = DapperDataLayer.Query<string>(ConnectionString, "select ConfigValue from ConfigParameter where ConfigKey='WFUseSignatureReports'", null).FirstOrDefault();

            // Convert.ToBoolean on a string gives false for null, accepts "true" or "false" in any
            // letter case, and throws FormatException for other text such as "1". A missing config
            // row therefore just skips all signatures.
            if (Convert.ToBoolean(IsUseSignatureReport))
            {

                // Rows are used in the order the query returns them. The row at index i fills slot
                // i+1.
                var reportNewHireSig = GetNewHireReqSignatureById(id);
                // This lookup repository is built with Languages.English, not with this
                // repository's LanguageId.
                SecurityUserRepository rpSecurityUser = new SecurityUserRepository(ConnectionString, Languages.English);

                for (var i = 0; i < reportNewHireSig.Count; i++)
                {
                    byte[] Sign = null;
                    var userCode = reportNewHireSig[i].UserCode;
                    var imageurl = rpSecurityUser.GetSignatureImageById(userCode);
                    var userName = rpSecurityUser.GetSignatureUserNameById(userCode);
                    // The user type stored on the signature row takes precedence. Only when it is
                    // null does the code fall back to the user's type from SecurityUserRepository.
                    var userType =
                        reportNewHireSig[i].UserTypeCode ?? rpSecurityUser.GetUserTypeId(userCode);
                    string userNameType;
                    string userNameArType;

                    // If either type-name lookup throws, both names become empty. The slot is
                    // still written with its date and user name.
                    try
                    {
                        userNameType = rpSecurityUser.GetSignatureUserTypeNameById(userType);
                        userNameArType = rpSecurityUser.GetSignatureUserTypeNameArById(userType);

                    }
                    catch (Exception)
                    {

                        userNameType = string.Empty;
                        userNameArType = string.Empty;

                    }

                    // Sign stays null when the user has no stored image. The slot assignments
                    // below then leave the SigN field untouched instead of writing null into it.
                    if (!string.IsNullOrEmpty(imageurl))
                    {
                        // remove first characters such 
                        //data:image/png;base64,
                        var buffer = imageurl.Substring(imageurl.IndexOf(',') + 1);
                        // The text after the first comma is decoded, which strips a data-URL
                        // prefix. If there is no comma, IndexOf returns -1, the offset becomes 0,
                        // and the whole string is decoded.
                        var bytBLOB = Convert.FromBase64String(buffer);
                        var stream = new MemoryStream(bytBLOB);
                        System.Drawing.Image img = System.Drawing.Image.FromStream(stream);
                        // The image is scaled to a fixed 130 by 100 pixels whatever its original
                        // size or aspect ratio, so every slot has the same dimensions.
                        Bitmap bmp = new Bitmap(img, new Size(130, 100));
                        ImageConverter converter = new ImageConverter();
                        // These are the bytes placed on the report.
                        Sign = (byte[])converter.ConvertTo(bmp, typeof(byte[]));
                        bmp.Dispose();
                        stream.Close();
                    }
                    // Indexes 0 to 6 map to Sig1 through Sig7. Each slot takes its date from the
                    // signature row and its names from the lookups above.
                    if (i == 0)
                    {
                        if (!string.IsNullOrEmpty(imageurl))
                        {
                            reportNewHire.Sig1 = Sign;
                        }
                        reportNewHire.SigDate1 = reportNewHireSig[0].SignatureDate;
                        reportNewHire.UserTypeNameSig1 = userNameType;
                        reportNewHire.UserTypeNameArSig1 = userNameArType;
                        reportNewHire.UserNameSig1 = userName;

                    }
                    if (i == 1)
                    {
                        if (!string.IsNullOrEmpty(imageurl))
                        {
                            reportNewHire.Sig2 = Sign;
                        }
                        reportNewHire.SigDate2 = reportNewHireSig[1].SignatureDate;
                        reportNewHire.UserTypeNameSig2 = userNameType;
                        reportNewHire.UserTypeNameArSig2 = userNameArType;
                        reportNewHire.UserNameSig2 = userName;

                    }

                    if (i == 2)
                    {
                        if (!string.IsNullOrEmpty(imageurl))
                        {
                            reportNewHire.Sig3 = Sign;
                        }
                        reportNewHire.SigDate3 = reportNewHireSig[2].SignatureDate;
                        reportNewHire.UserTypeNameSig3 = userNameType;
                        reportNewHire.UserTypeNameArSig3 = userNameArType;
                        reportNewHire.UserNameSig3 = userName;

                    }
                    if (i == 3)
                    {
                        if (!string.IsNullOrEmpty(imageurl))
                        {
                            reportNewHire.Sig4 = Sign;
                        }
                        reportNewHire.SigDate4 = reportNewHireSig[3].SignatureDate;
                        reportNewHire.UserTypeNameSig4 = userNameType;
                        reportNewHire.UserTypeNameArSig4 = userNameArType;
                        reportNewHire.UserNameSig4 = userName;

                    }
                    if (i == 4)
                    {
                        if (!string.IsNullOrEmpty(imageurl))
                        {
                            reportNewHire.Sig5 = Sign;
                        }
                        reportNewHire.SigDate5 = reportNewHireSig[4].SignatureDate;
                        reportNewHire.UserTypeNameSig5 = userNameType;
                        reportNewHire.UserTypeNameArSig5 = userNameArType;
                        reportNewHire.UserNameSig5 = userName;

                    }
                    if (i == 5)
                    {
                        if (!string.IsNullOrEmpty(imageurl))
                        {
                            reportNewHire.Sig6 = Sign;
                        }
                        reportNewHire.SigDate6 = reportNewHireSig[5].SignatureDate;
                        reportNewHire.UserTypeNameSig6 = userNameType;
                        reportNewHire.UserTypeNameArSig6 = userNameArType;
                        reportNewHire.UserNameSig6 = userName;

                    }
                    // Seven is the last slot, so any eighth or later signature row is read but
                    // never placed on the report.
                    if (i == 6)
                    {
                        if (!string.IsNullOrEmpty(imageurl))
                        {
                            reportNewHire.Sig7 = Sign;
                        }
                        reportNewHire.SigDate7 = reportNewHireSig[6].SignatureDate;
                        reportNewHire.UserTypeNameSig7 = userNameType;
                        reportNewHire.UserTypeNameArSig7 = userNameArType;
                        reportNewHire.UserNameSig7 = userName;

                    }
                }
            }
            // When the flag is off or no signature rows match, all signature fields keep their
            // default values.
            return reportNewHire;
        }



        /// <summary>
        /// Both values are passed as Dapper parameters. The LEFT JOINs keep the request row even
        /// when its department, division, section, position or employee is missing; those columns
        /// then come back null. The method returns null when no request has that code.
        /// </summary>
        public ReportNewHireRequestModel GetNewHireRequestReportBaseModel(int id)
        {
            using (var Connection = new SqlConnection(ConnectionString))
            {
                StringBuilder parameter = new StringBuilder();
                parameter.AppendLine("SELECT newHireRequest.NewHireRequestCode,newHireRequest.EmployeeCode, ");
                parameter.AppendLine("CASE WHEN @LanguageId = 1 THEN newHireRequest.Arabic_Name ELSE newHireRequest.Name END AS EmployeeName, ");
                parameter.AppendLine("newHireRequest.CreationDate, newHireRequest.ContractDate,newHireRequest.TrackCode,");
                parameter.AppendLine("newHireRequest.Closed,newHireRequest.TotalSalary, newHireRequest.LocationCode, ");
                parameter.AppendLine("CASE WHEN @LanguageId = 1 THEN department.Arabic_Name ELSE department.Name END AS Department, ");
                parameter.AppendLine("CASE WHEN @LanguageId = 1 THEN division.Arabic_Name ELSE division.Name END AS Division, ");
                parameter.AppendLine("CASE WHEN @LanguageId = 1 THEN section.Arabic_Name ELSE section.Name END AS Section, ");
                parameter.AppendLine("CASE WHEN @LanguageId = 1 THEN position.Arabic_Name ELSE position.Name END AS PositionName, ");
                // The Budget column is aliased to Budjet so that Dapper maps it onto the model
                // property of that name.
                parameter.AppendLine("position.MinimumSalary, position.MaximumSalary, position.Budget AS Budjet, ");
                parameter.AppendLine("position.Actual,employee.HiringDate, newHireRequest.EmployeeImage ");
                parameter.AppendLine("FROM WF_NewHireRequest newHireRequest ");
                parameter.AppendLine("LEFT JOIN Departments department ON department.DepartmentCode = newHireRequest.DepartmentCode ");
                parameter.AppendLine("LEFT JOIN Divisions division ON division.DivisionCode = newHireRequest.DivisionCode ");
                parameter.AppendLine("LEFT JOIN Sections section ON section.SectionCode = newHireRequest.SectionCode ");
                parameter.AppendLine("LEFT JOIN Positions position ON position.PositionCode = newHireRequest.PositionCode ");
                parameter.AppendLine("LEFT JOIN Employees employee ON employee.EmployeeCode = newHireRequest.EmployeeCode ");
                parameter.AppendLine("WHERE newHireRequest.NewHireRequestCode = @Id ");
               
                var detail = Connection.Query<ReportNewHireRequestModel>(parameter.ToString(), new { Id = id, LanguageId = (int)LanguageId }).FirstOrDefault();
                return detail;
            }
        }

        /// <summary>
        /// Only signatures on requests with DepartmentApproval = 1 are returned, and only when both
        /// SignatureDate and SignatureTime are set. ISNULL turns a null time into an empty string,
        /// so null and empty times are both excluded. With no ORDER BY, the slot order follows the
        /// database's row order.
        /// </summary>
        private List<NewHireRequestSignatureModel> GetNewHireReqSignatureById(int id)
        {
            StringBuilder parameter = new StringBuilder();
            parameter.AppendLine("SELECT ");
            parameter.AppendLine("NewHireRequestSignatureCode,SignatureDate, ");
            parameter.AppendLine("UserCode,UserTypeCode,SignatureTime ");
            parameter.AppendLine("FROM WF_NewHireRequestSignature newHireSig ");
            parameter.AppendLine("JOIN WF_NewHireRequest newHireReq ON newHireReq.NewHireRequestCode = newHireSig.NewHireRequestCode ");
            parameter.AppendLine("WHERE newHireReq.DepartmentApproval = 1 ");
            parameter.AppendLine(string.Format("AND newHireSig.NewHireRequestCode = {0} ", id));
            parameter.AppendLine("AND newHireSig.SignatureDate IS NOT NULL ");
            parameter.AppendLine("AND ISNULL(newHireSig.SignatureTime, '') <> '' ");
            var reportNewHireSig = DapperDataLayer.Query<NewHireRequestSignatureModel>(ConnectionString, parameter.ToString(), null).ToList();
            return reportNewHireSig;
        }

        /// <summary>
        /// Only NewHireRequestCode and EmployeeImage are filled on the returned model. The result
        /// is null when the code matches no request.
        /// </summary>
        public ReportNewHireRequestModel GetNewHireImageReport(int id)
        {
            StringBuilder parameter = new StringBuilder();
            parameter.AppendLine("SELECT ");
            parameter.AppendLine("NewHireRequestCode,EmployeeImage ");
            parameter.AppendLine("FROM WF_NewHireRequest ");
            parameter.AppendLine(string.Format("Where NewHireRequestCode = {0} ", id));
            var reportNewHire = DapperDataLayer.Query<ReportNewHireRequestModel>(ConnectionString, parameter.ToString(), null).FirstOrDefault();
            return reportNewHire;
        }
    }
}
