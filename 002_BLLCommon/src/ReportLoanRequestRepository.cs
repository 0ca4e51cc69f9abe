/*
 * Builds the data for a loan request report by loading the request and its signature rows with SQL
 * through Dapper, then filling the first row with employee details, the loan amount in words and,
 * when a config flag is on, up to seven signer slots holding resized signature images, names, user
 * type names and dates. The two report methods differ: the details variant keeps only signatures
 * that have both a date and a time, can skip the first signature when guarantor approval applies,
 * and returns one model instead of the list. GetLoanRequestReportBaseModel runs first, and
 * everything after it writes into model[0]. Signer images, names and types come from
 * SecurityUserRepository.
 */
using BLL.Base;
using Dapper;
using DAL.Base45;
using Models.Base;
using Models.WorkFlow;
using DALTATO.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Data;

namespace BLL.Common
{
    public class ReportLoanRequestRepository : BaseRepository
    {
        private bool _disposed;
        /// <summary>
        /// The connection string and language go to BaseRepository; LanguageId from there chooses
        /// Arabic or English names in the queries and the language code passed to
        /// CurrencyNumbering.
        /// </summary>
        public ReportLoanRequestRepository(string connectionString, Languages language) : base(connectionString, language)
        {

        }
        /// <summary>
        /// Returns the base rows for request id with only model[0] enriched; the other rows, one
        /// per signature row, are left as the query produced them, and an empty list comes back
        /// unchanged. country must not be null, because it is lower-cased before use.
        /// </summary>
        public List<LoanRequestReportModel> GetLoanRequestReportWithSignature(long id, string country)
        {
            // Every row belongs to the same request, so employee and loan fields are the same on
            // each; model[0] is used as the one carrier for the report.
            List<LoanRequestReportModel> model = GetLoanRequestReportBaseModel(id);
            if (model != null && model.Count > 0)
            {
                // GetRequestEmployeeInfo returns null when no employee matches the code, and the
                // lines below read its members directly.
                RequestEmployeeDataReportModel employee = GetRequestEmployeeInfo(model[0].EmployeeId);
                int empCode = model[0].EmployeeId;
                model[0].LocationCode = employee.LocationCode;
                model[0].LocationName = employee.LocationName;
                // The amount goes to CurrencyNumbering with language code 1 when LanguageId is
                // English and 2 otherwise, and with the country lower-cased, so "SA" is passed as
                // "sa".
                model[0].AmountTafkeet = CurrencyNumbering.Convert((decimal)model[0].LoanAmount, LanguageId == Languages.English ? 1 : 2, country.ToLower());
                // PositionName gets the Arabic position name and PositionNameEn the English one;
                // DepartmentName from the lookup is always the Arabic name.
                model[0].PositionName = employee.PositionNameAr;
                model[0].PositionNameEn = employee.PositionNameEn;
                model[0].DepartmentName = employee.DepartmentName;
                // A null hiring date leaves StrHiringDate unset rather than holding an empty
                // string.
                if (employee.HiringDate != null)
                model[0].StrHiringDate = employee.HiringDate.Value.ToString("dd/MM/yyyy");
                // In the "dd/MM/yyyy" custom format, each "/" is replaced by the current culture's
                // date separator, so the text depends on the thread culture.
                model[0].StrRequestDate = model[0].RequestDate.ToString("dd/MM/yyyy");
                model[0].TotalSalary = employee.TotalSalary;
                model[0].BasicSalary = employee.BasicSalary;
                string sqlConfig = "select ConfigValue from ConfigParameter where ConfigKey='WFUseSignatureReports'";
                // FirstOrDefault gives null when the key has no row.
                string ConfigValue = DapperDataLayer.Query<string>(ConnectionString, sqlConfig).FirstOrDefault();
                // Convert.ToBoolean turns a null value into false, so a missing key switches
                // signatures off; "True" or "true" switch them on, and any other text throws
                // FormatException.
                bool UseSignReports = Convert.ToBoolean(ConfigValue);
                if (UseSignReports)
                {
                    SecurityUserRepository securityUserRepository = new SecurityUserRepository(ConnectionString, LanguageId);
                   
                    // Passing false keeps signature rows that have no date or time yet, so pending
                    // signers still take a slot.
                    List<LoanRequestSignatureApiModel> loanRequestSignList = GetLoanReqSignatureById(id, false);

                    // Each list entry fills the slot with the same number as its position, from
                    // slot 1 to slot 7; entries past the seventh are read and converted but stored
                    // nowhere.
                    for (int i = 0; i < loanRequestSignList.Count; i++)
                    {
                        // Resetting data on every pass keeps one signer's image from carrying over
                        // to the next signer who has none.
                        byte[] data = null;
                        int userId = loanRequestSignList[i].UserId;
                        string ImageSignature = securityUserRepository.GetSignatureImageById(userId);
                        string UserName = securityUserRepository.GetSignatureUserNameById(userId);
                        // A UserTypeCode stored on the signature row comes first; only when it is
                        // null is the user's own type looked up.
                        int? UserTypeId = loanRequestSignList[i].UserTypeCode;
                        if (UserTypeId == null)
                        {
                            UserTypeId = securityUserRepository.GetUserTypeId(userId);
                        }
                        string UserTypeName, UserTypeNameAr;
                        // Failures in the two type-name lookups become empty names, so the report
                        // still renders; failures in the image or user name lookups above are not
                        // caught and propagate.
                        try
                        {
                            UserTypeName = securityUserRepository.GetSignatureUserTypeNameById(UserTypeId);
                            UserTypeNameAr = securityUserRepository.GetSignatureUserTypeNameArById(UserTypeId);
                        }
                        catch (Exception ex)
                        {
                            UserTypeName = string.Empty;
                            UserTypeNameAr = string.Empty;
                        }
                        if (!string.IsNullOrEmpty(ImageSignature))
                        {
                            // Everything up to and including the first comma is dropped, such as a
                            // data URI header ending in "base64,". With no comma, IndexOf returns
                            // -1, so the start is 0 and the whole string is decoded.
                            string CropImageSignature = ImageSignature.Substring(ImageSignature.IndexOf(',') + 1);
                            // A string that is not valid Base64 throws FormatException here, which
                            // ends the whole report call.
                            Byte[] bytes = Convert.FromBase64String(CropImageSignature);
                            MemoryStream ms = new MemoryStream(bytes);
                            Image img = Image.FromStream(ms);
                            // Every signature is stretched to exactly 130 by 100 pixels, whatever
                            // its aspect ratio, so all slots are the same size on the report.
                            Bitmap resized = new Bitmap(img, new Size(130, 100));
                            ImageConverter imageConverter = new ImageConverter();
                            // The bytes put on the model come from the resized bitmap through
                            // ImageConverter.
                            data = (byte[])imageConverter.ConvertTo(resized, typeof(byte[]));
                            resized.Dispose();
                            ms.Close();
                        }

                        // The slot checks compare i with a fixed index, so at most one block below
                        // runs for each pass.
                        if (i == 0)
                        {
                            // When the signer has no stored image, Sig1 is left untouched, while
                            // the date, name and type fields are still written.
                            if (!string.IsNullOrEmpty(ImageSignature))
                            {
                                model[0].Sig1 = data;
                            }
                            // Indexing the list with the constant 0 is the same as using i inside
                            // this block; each later block does the same with its own index.
                            model[0].SigDate1 = loanRequestSignList[0].SignatureDate;

                            model[0].UserNameSig1 = UserName;

                            model[0].UserTypeNameArSig1 = UserTypeNameAr;
                            model[0].UserTypeNameSig1 = UserTypeName;
                        }

                        // Slots 2 to 7 repeat the slot 1 pattern, writing the image only when one
                        // exists and always writing the date, type names and user name.
                        if (i == 1)
                        {
                            if (!string.IsNullOrEmpty(ImageSignature))
                            {
                                model[0].Sig2 = data;
                            }
                            model[0].SigDate2 = loanRequestSignList[1].SignatureDate;
                            model[0].UserTypeNameSig2 = UserTypeName;
                            model[0].UserTypeNameArSig2 = UserTypeNameAr;
                            model[0].UserNameSig2 = UserName;
                        }
                        if (i == 2)
                        {
                            if (!string.IsNullOrEmpty(ImageSignature))
                            {
                                model[0].Sig3 = data;
                            }
                            model[0].SigDate3 = loanRequestSignList[2].SignatureDate;
                            model[0].UserTypeNameSig3 = UserTypeName;
                            model[0].UserTypeNameArSig3 = UserTypeNameAr;
                            model[0].UserNameSig3 = UserName;
                        }
                        if (i == 3)
                        {
                            if (!string.IsNullOrEmpty(ImageSignature))
                            {
                                model[0].Sig4 = data;
                            }
                            model[0].SigDate4 = loanRequestSignList[3].SignatureDate;
                            model[0].UserTypeNameSig4 = UserTypeName;
                            model[0].UserTypeNameArSig4 = UserTypeNameAr;
                            model[0].UserNameSig4 = UserName;
                        }
                        if (i == 4)
                        {
                            if (!string.IsNullOrEmpty(ImageSignature))
                            {
                                model[0].Sig5 = data;
                            }
                            model[0].SigDate5 = loanRequestSignList[4].SignatureDate;
                            model[0].UserTypeNameSig5 = UserTypeName;
                            model[0].UserTypeNameArSig5 = UserTypeNameAr;
                            model[0].UserNameSig5 = UserName;
                        }

                        if (i == 5)
                        {
                            if (!string.IsNullOrEmpty(ImageSignature))
                            {
                                model[0].Sig6 = data;
                            }
                            model[0].SigDate6 = loanRequestSignList[5].SignatureDate;
                            model[0].UserTypeNameSig6 = UserTypeName;
                            model[0].UserTypeNameArSig6 = UserTypeNameAr;
                            model[0].UserNameSig6 = UserName;
                        }

                        if (i == 6)
                        {
                            if (!string.IsNullOrEmpty(ImageSignature))
                            {
                                model[0].Sig7 = data;
                            }
                            model[0].SigDate7 = loanRequestSignList[6].SignatureDate;
                            model[0].UserTypeNameSig7 = UserTypeName;
                            model[0].UserTypeNameArSig7 = UserTypeNameAr;
                            model[0].UserNameSig7 = UserName;
                        }

                    }
                }
            }
            return model;
        }
        /// <summary>
        /// Returns a single model, or null when no signature row has both a date and a time,
        /// because the base query runs with the details filter. Apart from the guarantor handling,
        /// the enrichment matches GetLoanRequestReportWithSignature.
        /// </summary>
        public LoanRequestReportModel GetLoanRequestReportDetails(long id, string country)
        {
            List<LoanRequestReportModel> model = GetLoanRequestReportBaseModel(id, isForDetails: true);
            if (model.Count > 0)
            {
                // The guarantor's name is looked up in the current language only when the request
                // names a guarantor; GuaranteeName stays unset otherwise.
                if (model[0].GuarantorCode != null)
                {
                    if (model[0].GuarantorCode !=null) model[0].GuaranteeName = GetEmployeeName((int)model[0].GuarantorCode);
                }

                int empCode = model[0].EmployeeId;
                RequestEmployeeDataReportModel employee = GetRequestEmployeeInfo(model[0].EmployeeId);
                model[0].LocationCode = employee.LocationCode;
                model[0].LocationName = employee.LocationName;
                model[0].AmountTafkeet = CurrencyNumbering.Convert((decimal)model[0].LoanAmount, LanguageId == Languages.English ? 1 : 2, country.ToLower());
                model[0].PositionName = employee.PositionNameAr;
                model[0].PositionNameEn = employee.PositionNameEn;
                model[0].DepartmentName = employee.DepartmentName;

                if (employee.HiringDate != null)
                    model[0].StrHiringDate = employee.HiringDate.Value.ToString("dd/MM/yyyy");

                model[0].StrRequestDate = model[0].RequestDate.ToString("dd/MM/yyyy");
                model[0].TotalSalary = employee.TotalSalary;
                model[0].BasicSalary = employee.BasicSalary;
                string sqlConfig = "select ConfigValue from ConfigParameter where ConfigKey='WFUseSignatureReports'";
                string ConfigValue = DapperDataLayer.Query<string>(ConnectionString, sqlConfig).FirstOrDefault();
                bool UseSignReports = Convert.ToBoolean(ConfigValue);
                if (UseSignReports)
                {
                    SecurityUserRepository securityUserRepository = new SecurityUserRepository(ConnectionString, LanguageId);
                    // The details filter keeps only signatures that have a date and a non-empty
                    // time, so pending signers are left out and the slots hold completed
                    // signatures only.
                    List<LoanRequestSignatureApiModel> loanRequestSignList = GetLoanReqSignatureById(id, isForDetails: true);
                    var LoanTypeCode = model[0].LoanTypeCode;
                    StringBuilder sqlIfWithGuaranando = new StringBuilder();
                    sqlIfWithGuaranando.AppendLine(" select GuarantorApprovalRequired from WF_LoanTypeDetials ");
                    sqlIfWithGuaranando.AppendLine(" where LoanTypeCode = @LoanTypeCode and GuarantorApprovalRequired = 1 ");
                    
                    // The query returns a row only when the loan type requires guarantor approval,
                    // so FirstOrDefault yields true in that case and false when no row matches.
                    bool isWithGuarant = DapperDataLayer.Query<bool>(ConnectionString, sqlIfWithGuaranando.ToString(), new Dictionary<string, object> { { "LoanTypeCode", LoanTypeCode } }).FirstOrDefault();
                   
                    int counter = 0; 
                    // Both conditions must hold: the request names a guarantor and its loan type
                    // requires guarantor approval. Then the first signature entry is skipped.
                    if (model[0].GuarantorCode != null && isWithGuarant) 
                    { 
                        counter = 1; 
                    }
                    // When counter is 1, the loop starts at index 1, so slot 1 is never filled
                    // here and filling starts at slot 2. For example, with three signatures,
                    // entries 1 and 2 fill slots 2 and 3.
                    for (int i = counter; i < loanRequestSignList.Count; i++)
                    {
                        byte[] data = null;
                        int userId = loanRequestSignList[i].UserId;
                        string ImageSignature = securityUserRepository.GetSignatureImageById(userId);
                        string UserName = securityUserRepository.GetSignatureUserNameById(userId);
                        int? UserTypeId = loanRequestSignList[i].UserTypeCode;
                        if (UserTypeId == null)
                        {
                            UserTypeId = securityUserRepository.GetUserTypeId(userId);
                        }
                        string UserTypeName, UserTypeNameAr;
                        try
                        {
                            UserTypeName = securityUserRepository.GetSignatureUserTypeNameById(UserTypeId);
                            UserTypeNameAr = securityUserRepository.GetSignatureUserTypeNameArById(UserTypeId);
                        }
                        catch (Exception ex)
                        {
                            UserTypeName = string.Empty;
                            UserTypeNameAr = string.Empty;
                        }
                        // The image handling matches the list method: strip up to the first comma,
                        // decode Base64, resize to 130 by 100 and convert to bytes with
                        // ImageConverter.
                        if (!string.IsNullOrEmpty(ImageSignature))
                        {
                            string CropImageSignature = ImageSignature.Substring(ImageSignature.IndexOf(',') + 1);
                            Byte[] bytes = Convert.FromBase64String(CropImageSignature);
                            MemoryStream ms = new MemoryStream(bytes);
                            Image img = Image.FromStream(ms);
                            Bitmap resized = new Bitmap(img, new Size(130, 100));
                            ImageConverter imageConverter = new ImageConverter();
                            data = (byte[])imageConverter.ConvertTo(resized, typeof(byte[]));
                            resized.Dispose();
                            ms.Close();
                        }
                        // The slot blocks repeat the pattern of the list method, writing the image
                        // only when one exists and always writing the date and names.
                        if (i == 0)
                        {
                            if (!string.IsNullOrEmpty(ImageSignature))
                            {
                                model[0].Sig1 = data;
                            }
                            model[0].SigDate1 = loanRequestSignList[0].SignatureDate;
                            model[0].UserNameSig1 = UserName;
                            model[0].UserTypeNameArSig1 = UserTypeNameAr;
                            model[0].UserTypeNameSig1 = UserTypeName;
                        }

                        if (i == 1)
                        {
                            if (!string.IsNullOrEmpty(ImageSignature))
                            {
                                model[0].Sig2 = data;
                            }
                            model[0].SigDate2 = loanRequestSignList[1].SignatureDate;
                            model[0].UserTypeNameSig2 = UserTypeName;
                            model[0].UserTypeNameArSig2 = UserTypeNameAr;
                            model[0].UserNameSig2 = UserName;

                        }
                        if (i == 2)
                        {
                            if (!string.IsNullOrEmpty(ImageSignature))
                            {
                                model[0].Sig3 = data;
                            }
                            model[0].SigDate3 = loanRequestSignList[2].SignatureDate;
                            model[0].UserTypeNameSig3 = UserTypeName;
                            model[0].UserTypeNameArSig3 = UserTypeNameAr;
                            model[0].UserNameSig3 = UserName;
                        }
                        if (i == 3)
                        {
                            if (!string.IsNullOrEmpty(ImageSignature))
                            {
                                model[0].Sig4 = data;
                            }
                            model[0].SigDate4 = loanRequestSignList[3].SignatureDate;
                            model[0].UserTypeNameSig4 = UserTypeName;
                            model[0].UserTypeNameArSig4 = UserTypeNameAr;
                            model[0].UserNameSig4 = UserName;
                        }
                        if (i == 4)
                        {
                            if (!string.IsNullOrEmpty(ImageSignature))
                            {
                                model[0].Sig5 = data;
                            }
                            model[0].SigDate5 = loanRequestSignList[4].SignatureDate;
                            model[0].UserTypeNameSig5 = UserTypeName;
                            model[0].UserTypeNameArSig5 = UserTypeNameAr;
                            model[0].UserNameSig5 = UserName;
                        }

                        if (i == 5)
                        {
                            if (!string.IsNullOrEmpty(ImageSignature))
                            {
                                model[0].Sig6 = data;
                            }
                            model[0].SigDate6 = loanRequestSignList[5].SignatureDate;
                            model[0].UserTypeNameSig6 = UserTypeName;
                            model[0].UserTypeNameArSig6 = UserTypeNameAr;
                            model[0].UserNameSig6 = UserName;
                        }

                        if (i == 6)
                        {
                            if (!string.IsNullOrEmpty(ImageSignature))
                            {
                                model[0].Sig7 = data;
                            }
                            model[0].SigDate7 = loanRequestSignList[6].SignatureDate;
                            model[0].UserTypeNameSig7 = UserTypeName;
                            model[0].UserTypeNameArSig7 = UserTypeNameAr;
                            model[0].UserNameSig7 = UserName;
                        }

                    }
                }
            }
            return model.Count > 0 ? model[0] : null;
        }
        /// <summary>
        /// Returns one row per signature row of the request, because the query starts from
        /// WF_LoanRequestSignature. All joins are inner joins, so a signature whose user type,
        /// status, user, department or location has no matching row is dropped, and a request with
        /// no signatures gives an empty list.
        /// </summary>
        public List<LoanRequestReportModel> GetLoanRequestReportBaseModel(long id,bool isForDetails=false)
        {
            using (IDbConnection conn = new SqlConnection(ConnectionString))
            {
                StringBuilder sql = new StringBuilder();
                sql.AppendLine(" SELECT  loanRequest.TrackCode,loanRequest.EmployeeId, ");
                // When LanguageId is 1, the CASE expressions return the Arabic_Name or Arabic
                // status column; any other value returns the English column.
                sql.AppendLine(" CASE WHEN @LanguageId = 1 THEN employee.Arabic_Name ELSE employee.Name END AS EmployeeName, ");
                sql.AppendLine(" employee.Arabic_Name AS EmployeeNameAr, loanRequest.RequestDate,loanRequest.RequestDateHijri, ");
                sql.AppendLine(" loanRequest.NumberOfInstallments, loanRequest.LoanAmount, loanRequest.RequestReason, ");
                sql.AppendLine(" CASE WHEN @LanguageId = 1 THEN su.Arabic_Name ELSE su.Name END AS AddByName, ");
                sql.AppendLine(" loanRequest.RecordAddDate, loanRequest.HRApprovalComment, ");
                sql.AppendLine(" CASE WHEN @LanguageId = 1 THEN departmentApprovalStatus.RequestStatusName ELSE departmentApprovalStatus.RequestStatusNameEn END AS DepartmentApprovalName, ");
                sql.AppendLine(" CASE WHEN @LanguageId = 1 THEN HRApprovalStatus.RequestStatusName ELSE HRApprovalStatus.RequestStatusNameEn END AS HRApprovalName,");
                sql.AppendLine(" CASE WHEN @LanguageId = 1 THEN userType.Arabic_Name ELSE userType.Name END AS UserTypeName,");
                sql.AppendLine(" CASE WHEN @LanguageId = 1 THEN SecurityUserSign.Arabic_Name ELSE SecurityUserSign.Name END AS UserName,");
                sql.AppendLine(" CASE WHEN @LanguageId = 1 THEN requestStatus.RequestStatusName ELSE requestStatus.RequestStatusNameEn END AS ApprovalName,");
                sql.AppendLine(" loanReqSignature.SignatureDate, loanReqSignature.SignatureDateHijri,loanReqSignature.SignatureTime, ");
                sql.AppendLine("  loanReqSignature.SignatureComment,SecurityUserSign.EMail AS Email,");
                sql.AppendLine(" CASE WHEN @LanguageId = 1 THEN department.Arabic_Name ELSE department.Name END AS Department, ");
                sql.AppendLine(" employee.PositionCode,employee.DepartmentCode,employee.HiringDate,empLocation.LocationCode,empLocation.Arabic_Name, ");
               sql.AppendLine(" loanRequest.Closed,loanRequest.GuarantorCode,loanRequest.LoanTypeCode ");                
                sql.AppendLine(" FROM WF_LoanRequestSignature loanReqSignature ");
                sql.AppendLine(" JOIN WF_LoanRequest loanRequest ON loanRequest.LoanRequestId = loanReqSignature.LoanRequestId ");
                sql.AppendLine(" JOIN Employees employee ON employee.EmployeeCode = loanRequest.EmployeeId ");
                sql.AppendLine(" JOIN SecurityUser su ON su.SecurityUserCode = loanRequest.RecordAddBy ");                
                sql.AppendLine(" JOIN WF_RequestStatus departmentApprovalStatus ON departmentApprovalStatus.RequestStatusId = loanRequest.DepartmentApproval\r\n");
                sql.AppendLine(" JOIN WF_RequestStatus HRApprovalStatus ON HRApprovalStatus.RequestStatusId = loanRequest.HRApproval ");
                sql.AppendLine(" JOIN UserType userType ON userType.UserTypeCode = loanReqSignature.UserTypeCode ");
                sql.AppendLine(" JOIN SecurityUser SecurityUserSign ON SecurityUserSign.SecurityUserCode = loanReqSignature.UserId ");
                sql.AppendLine(" JOIN WF_RequestStatus requestStatus ON requestStatus.RequestStatusId = loanReqSignature.Approved");
                sql.AppendLine(" JOIN Departments department ON department.DepartmentCode = employee.DepartmentCode");
                sql.AppendLine(" JOIN Location empLocation ON empLocation.LocationCode = employee.LocationCode");
                // The base rows are always restricted to the one request id, so every row shares
                // the same request and employee values.
                sql.AppendLine(" WHERE loanReqSignature.LoanRequestId = @Id" );
                // The details variant adds the same date and non-empty time filter as
                // GetLoanReqSignatureById, so the base rows and the signer list cover the same
                // signatures.
                if (isForDetails)
                {
                    sql.AppendLine(" AND loanReqSignature.SignatureDate IS NOT NULL");
                    sql.AppendLine("  AND ISNULL(loanReqSignature.SignatureTime, '') <> ''");



                }

                // Dapper maps columns to LoanRequestReportModel members by name; the signature
                // slot fields have no matching column and stay at their defaults until the report
                // methods fill them.
                var query = conn.Query<LoanRequestReportModel>(sql.ToString(), new { id = id, LanguageId = (int)LanguageId }).ToList();
                return query.ToList();

            }
        }
        /// <summary>
        /// Returns the signer list that decides which user fills each slot. Rows come back only
        /// when the request's DepartmentApproval equals 1; otherwise the list is empty and no slot
        /// is filled.
        /// </summary>
        private List<LoanRequestSignatureApiModel> GetLoanReqSignatureById(long id, bool isForDetails)
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendLine(" select LoanRequestSignatureId, SignatureDate, UserId, UserTypeCode ");
            sql.AppendLine(" from WF_LoanRequestSignature loanReqSignature ");
            sql.AppendLine(" JOIN WF_LoanRequest loanRequest ON loanRequest.LoanRequestId = loanReqSignature.LoanRequestId");
            // No ORDER BY is given, so the slot a signer lands in follows the order in which the
            // server returns the rows.
            sql.AppendLine(" where loanRequest.DepartmentApproval = 1  and loanReqSignature.LoanRequestId =@Id ");

            if (isForDetails)
            {
                sql.AppendLine(" AND loanReqSignature.SignatureDate IS NOT NULL");
                sql.AppendLine("  AND ISNULL(loanReqSignature.SignatureTime, '') <> ''");
            }
            // The query goes through DapperDataLayer with a parameter dictionary, not an open
            // connection like the methods around it; both use the same ConnectionString.
            var query = DapperDataLayer.Query<LoanRequestSignatureApiModel>(ConnectionString, sql.ToString(), new Dictionary<string, object> { { "Id", id } }).ToList();
            return query.ToList();
        }
        /// <summary>
        /// Returns null when no employee has the code. LEFT JOINs keep the employee row when
        /// location, position, department or salary data is missing, leaving those fields null.
        /// </summary>
        public RequestEmployeeDataReportModel GetRequestEmployeeInfo(int empCode)
        {
            using (IDbConnection conn = new SqlConnection(ConnectionString))
            {
                StringBuilder sql = new StringBuilder();
                sql.AppendLine(" SELECT");
                sql.AppendLine(" employee.LocationCode,employee.Arabic_Name ,employee.Name,loc.Name AS LocationName, ");
                sql.AppendLine(" employee.PositionCode,pos.Arabic_Name AS PositionNameAr,");
                sql.AppendLine(" pos.Name AS PositionNameEn, employee.DepartmentCode,");
                // DepartmentName is always taken from the Arabic name column, whatever the current
                // language.
                sql.AppendLine(" dep.Arabic_Name AS DepartmentName,employee.HiringDate,");
                sql.AppendLine(" employee.TotalSalary,salaryDetail.Amount AS BasicSalary");



                sql.AppendLine(" FROM Employees employee");
                sql.AppendLine(" LEFT JOIN Location loc ON loc.LocationCode = employee.LocationCode");
                sql.AppendLine(" LEFT JOIN Positions pos ON pos.PositionCode = employee.PositionCode");
                sql.AppendLine(" LEFT JOIN Departments dep ON dep.DepartmentCode = employee.DepartmentCode ");
                // BasicSalary comes from the salary detail row whose BandCode equals 1. If several
                // rows match, the employee appears more than once and FirstOrDefault keeps only
                // the first.
                sql.AppendLine(" LEFT JOIN Salary_Details salaryDetail ON salaryDetail.BandCode = 1 AND salaryDetail.EmployeeCode = employee.EmployeeCode ");

                sql.AppendLine(" WHERE employee.EmployeeCode = @empCode");


                var query = conn.Query<RequestEmployeeDataReportModel>(sql.ToString(), new { empCode = empCode }).FirstOrDefault();
                return query;
            }
        }
        /// <summary>
        /// Returns the employee's name in the current language, Arabic when LanguageId is 1, or
        /// null when no employee has the code.
        /// </summary>
        public string GetEmployeeName(int empCode)
        {
            using (IDbConnection conn = new SqlConnection(ConnectionString))
            {
                StringBuilder sql = new StringBuilder();
                sql.AppendLine(" SELECT");
                sql.AppendLine(" CASE WHEN @LanguageId = 1 THEN Arabic_Name ELSE Name END ");
                sql.AppendLine(" FROM Employees ");
                sql.AppendLine(" WHERE EmployeeCode = @EmpCode");


                // The language is passed as its integer value because the SQL compares @LanguageId
                // with the number 1.
                var query = conn.Query<string>(sql.ToString(), new { EmpCode = empCode , LanguageId = (int)LanguageId }).FirstOrDefault();
                return query;
            }
        }

        
    }
}
