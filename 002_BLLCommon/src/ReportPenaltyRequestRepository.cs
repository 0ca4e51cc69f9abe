/*
 * Builds the data model behind a penalty request report. GetReportDetails loads the request
 * through GetPenaltyRequestReportBaseModel, then copies the employee's position, location and city
 * in both languages from GetRequestEmployeeInfo. When the request stores no discount, it derives
 * one from the PenaltiesList row. When the WFUseSignatureReports configuration value is true, it
 * fills up to seven signature slots. Those slots come from GetPenaltyReqSignatureById rows
 * resolved through SecurityUserRepository. GetDepartmentName is a standalone lookup that returns a
 * department's Arabic name.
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
using Models.DALTATOWebClients;
using DALTATO.Utilities;
using System.Net.Mail;
using Models.BasicData;

namespace BLL.Common
{
    public class ReportPenaltyRequestRepository : BaseRepository
    {
        public ReportPenaltyRequestRepository(string connectionString, Languages language) : base(connectionString, language)
        {
        }

        /// <summary>
        /// The base model is loaded first because its EmployeeCode and PenaltyCode drive the
        /// employee and penalty-type queries that follow.
        /// </summary>
        public PenaltyRequestReportModel GetReportDetails(int id)
        {
            PenaltyRequestReportModel reportpenalty = GetPenaltyRequestReportBaseModel(id);
            RequestEmployeeDataReportModel rr = GetRequestEmployeeInfo(reportpenalty.EmployeeCode);
            
           
            // Both the English and Arabic variants are copied whatever LanguageId is, so the
            // report can print either.
            reportpenalty.Position = rr.PositionNameEn;
            reportpenalty.PositionAR = rr.PositionNameAr;
            reportpenalty.locationEn = rr.LocationName;
            reportpenalty.locationAr = rr.LocationNameAr;
            reportpenalty.Citiy = rr.CityName;
            reportpenalty.CitiyAR = rr.CityNameAr;

            // A fallback is only computed when the request stores neither discount. If either
            // column has a value, both stored values are kept as they are.
            if (reportpenalty.DiscountByDay == null && reportpenalty.DiscountByValue == null)
            {

                StringBuilder para = new StringBuilder();
                para.AppendLine(" select PenaltyCode,AmountValue,Amount1,Amount2,Amount3,Amount4  ");
                para.AppendLine(string.Format(" from PenaltiesList where PenaltyCode= {0}", reportpenalty.PenaltyCode));

                var penaltyType = DapperDataLayer.Query<PenaltiesListModel>(ConnectionString, para.ToString(), null).FirstOrDefault();
                // A positive fixed amount wins and clears the day discount; for example,
                // AmountValue 200 gives DiscountByValue 200 and DiscountByDay null. An AmountValue
                // of null or 0 falls through to the per-day amount chosen by repeat count.
                if (penaltyType.AmountValue != null && penaltyType.AmountValue > 0)
                {
                    reportpenalty.DiscountByValue = (decimal?)penaltyType.AmountValue;
                    reportpenalty.DiscountByDay = null;
                }
                else
                {
                    reportpenalty.DiscountByValue = null;
                    // PenaltyRepeat 1, 2 or 3 picks Amount1, Amount2 or Amount3. Any other value,
                    // such as 4 or 7, picks Amount4. For example, a second repeat gives
                    // DiscountByDay = Amount2.
                    switch (reportpenalty.PenaltyRepeat)
                    {
                        case 1:
                            reportpenalty.DiscountByDay = (decimal?)penaltyType.Amount1;
                            break;
                        case 2:
                            reportpenalty.DiscountByDay = (decimal?)penaltyType.Amount2;
                            break;
                        case 3:
                            reportpenalty.DiscountByDay = (decimal?)penaltyType.Amount3;
                            break;
                        default:
                            reportpenalty.DiscountByDay = (decimal?)penaltyType.Amount4;
                            break;
                    }
                }
            }
             
            //Signature
            string IsUseSignatureReport = DapperDataLayer.Query<string>(ConnectionString, "select ConfigValue from ConfigParameter where ConfigKey='WFUseSignatureReports'", null).FirstOrDefault();

            // Convert.ToBoolean on a string gives false for null and true or false for
            // "true"/"false" in any case. It throws FormatException for other text.
            if (Convert.ToBoolean(IsUseSignatureReport))
            {

                var reportpenaltySig = GetPenaltyReqSignatureById(id);
                // This lookup repository uses the same LanguageId as the report.
                SecurityUserRepository rpSecurityUser = new SecurityUserRepository(ConnectionString, LanguageId);

                for (var i = 0; i < reportpenaltySig.Count; i++)
                {
                    byte[] Sign = null;
                    var userCode = reportpenaltySig[i].UserCode;
                    var imageurl = rpSecurityUser.GetSignatureImageById(userCode);
                    var userName = rpSecurityUser.GetSignatureUserNameById(userCode);
                    // The user type on the signature row is used when present. Only when it is
                    // null does the code fall back to the user's own type.
                    var userType =
                        reportpenaltySig[i].UserTypeCode ?? rpSecurityUser.GetUserTypeId(userCode);
                    string userNameType;
                    string userNameArType;
                    string userNameEn;
                    string userNameAr;

                    // If any of the four lookups throws, all four names become empty. Values
                    // fetched before the failure are overwritten too.
                    try
                    {
                        userNameType = rpSecurityUser.GetSignatureUserTypeNameById(userType);
                        userNameArType = rpSecurityUser.GetSignatureUserTypeNameArById(userType);
                        userNameEn = rpSecurityUser.GetSignatureUserNameEnById(userCode);
                        userNameAr = rpSecurityUser.GetSignatureUserNameArById(userCode);

                    }
                    catch (Exception)
                    {

                        userNameType = string.Empty;
                        userNameArType = string.Empty;
                        userNameEn = string.Empty;
                        userNameAr = string.Empty;
  
                    }

                    // The text after the first comma is decoded as base64, which drops a data-URL
                    // prefix. The image is then scaled to 130 by 100 pixels and serialized to
                    // bytes.
                    if (!string.IsNullOrEmpty(imageurl))
                    {
                        // remove first characters such 
                        //data:image/png;base64,
                        var buffer = imageurl.Substring(imageurl.IndexOf(',') + 1);
                        var bytBLOB = Convert.FromBase64String(buffer);
                        var stream = new MemoryStream(bytBLOB);
                        System.Drawing.Image img = System.Drawing.Image.FromStream(stream);
                        Bitmap bmp = new Bitmap(img, new Size(130, 100));
                        ImageConverter converter = new ImageConverter();
                        Sign = (byte[])converter.ConvertTo(bmp, typeof(byte[]));
                        bmp.Dispose();
                        stream.Close();
                    }
                    // Indexes 0 to 6 fill slots 1 to 7. Each slot gets the date, the type names in
                    // both languages, the general user name, and the separate English and Arabic
                    // user names. Sig is only written when an image string existed.
                    if (i == 0)
                    {
                        if (!string.IsNullOrEmpty(imageurl))
                        {
                            reportpenalty.Sig1 = Sign;
                        }
                        reportpenalty.SigDate1 = reportpenaltySig[0].SignatureDate;
                        reportpenalty.UserTypeNameSig1 = userNameType;
                        reportpenalty.UserTypeNameArSig1 = userNameArType;
                        reportpenalty.UserNameSig1 = userName;
                        reportpenalty.UserNameArSig1 = userNameAr;
                        reportpenalty.UserNameEnSig1 = userNameEn;

                    }
                    if (i == 1)
                    {
                        if (!string.IsNullOrEmpty(imageurl))
                        {
                            reportpenalty.Sig2 = Sign;
                        }
                        reportpenalty.SigDate2 = reportpenaltySig[1].SignatureDate;
                        reportpenalty.UserTypeNameSig2 = userNameType;
                        reportpenalty.UserTypeNameArSig2 = userNameArType;
                        reportpenalty.UserNameSig2 = userName;
                        reportpenalty.UserNameArSig2 = userNameAr;
                        reportpenalty.UserNameEnSig2 = userNameEn;

                    }
                    
                    if (i == 2)
                    {
                        if (!string.IsNullOrEmpty(imageurl))
                        {
                            reportpenalty.Sig3 = Sign;
                        }
                        reportpenalty.SigDate3 = reportpenaltySig[2].SignatureDate;
                        reportpenalty.UserTypeNameSig3 = userNameType;
                        reportpenalty.UserTypeNameArSig3 = userNameArType;
                        reportpenalty.UserNameSig3 = userName;
                        reportpenalty.UserNameArSig3 = userNameAr;
                        reportpenalty.UserNameEnSig3 = userNameEn;

                    }
                    if (i == 3)
                    {
                        if (!string.IsNullOrEmpty(imageurl))
                        {
                            reportpenalty.Sig4 = Sign;
                        }
                        reportpenalty.SigDate4 = reportpenaltySig[3].SignatureDate;
                        reportpenalty.UserTypeNameSig4 = userNameType;
                        reportpenalty.UserTypeNameArSig4 = userNameArType;
                        reportpenalty.UserNameSig4 = userName;
                        reportpenalty.UserNameArSig4 = userNameAr;
                        reportpenalty.UserNameEnSig4 = userNameEn;

                    }
                    if (i == 4)
                    {
                        if (!string.IsNullOrEmpty(imageurl))
                        {
                            reportpenalty.Sig5 = Sign;
                        }
                        reportpenalty.SigDate5 = reportpenaltySig[4].SignatureDate;
                        reportpenalty.UserTypeNameSig5 = userNameType;
                        reportpenalty.UserTypeNameArSig5 = userNameArType;
                        reportpenalty.UserNameSig5 = userName;
                        reportpenalty.UserNameArSig5 = userNameAr;
                        reportpenalty.UserNameEnSig5 = userNameEn;

                    }
                    if (i == 5)
                    {
                        if (!string.IsNullOrEmpty(imageurl))
                        {
                            reportpenalty.Sig6 = Sign;
                        }
                        reportpenalty.SigDate6 = reportpenaltySig[5].SignatureDate;
                        reportpenalty.UserTypeNameSig6 = userNameType;
                        reportpenalty.UserTypeNameArSig6 = userNameArType;
                        reportpenalty.UserNameSig6 = userName;
                        reportpenalty.UserNameArSig6 = userNameAr;
                        reportpenalty.UserNameEnSig6 = userNameEn;

                    }
                    // Slot 7 is the last one; any further signature rows are read but not placed
                    // on the report.
                    if (i == 6)
                    {
                        if (!string.IsNullOrEmpty(imageurl))
                        {
                            reportpenalty.Sig7 = Sign;
                        }
                        reportpenalty.SigDate7 = reportpenaltySig[6].SignatureDate;
                        reportpenalty.UserTypeNameSig7 = userNameType;
                        reportpenalty.UserTypeNameArSig7 = userNameArType;
                        reportpenalty.UserNameSig7 = userName;
                        reportpenalty.UserNameArSig7 = userNameAr;
                        reportpenalty.UserNameEnSig7 = userNameEn;

                    }
                 
                }
            }



            // Signature fields keep their defaults when the flag is off or no signature rows
            // match.
            return reportpenalty;
        }

        /// <summary>
        /// The INNER JOINs mean a request whose employee or penalty type is missing produces no
        /// row, so the method returns null. WF_RequestStatus is joined twice under separate
        /// aliases, once for the department approval and once for the HR approval. A LanguageId of
        /// 1 selects RequestStatusName, otherwise RequestStatusNameEn.
        /// </summary>
        public PenaltyRequestReportModel GetPenaltyRequestReportBaseModel(int id)
        {
            using (var Connection = new SqlConnection(ConnectionString))
            {
                StringBuilder parameter = new StringBuilder();
                parameter.AppendLine("SELECT penaltyRequest.EmployeeCode, ");
                parameter.AppendLine("CASE WHEN @LanguageId = 1 THEN employee.Arabic_Name ELSE employee.Name END AS EmployeeName, ");
                parameter.AppendLine("employee.LocationCode , employee.DepartmentCode AS EmployeeDepartment, ");
                parameter.AppendLine("penaltyRequest.PenaltyDate,penaltyRequest.PenaltyDateHijri, ");
                parameter.AppendLine("CASE WHEN @LanguageId = 1 THEN penaltiesList.Arabic_Name ELSE penaltiesList.Name END AS PenaltyName, ");
                parameter.AppendLine("penaltyRequest.Comment,penaltyRequest.Closed,penaltyRequest.TrackCode, ");
                parameter.AppendLine("CASE WHEN @LanguageId = 1 THEN securityUser.Arabic_Name ELSE securityUser.Name END AS CreatorName, ");
                parameter.AppendLine("penaltyRequest.CreationDate, penaltyRequest.CreationDateHijri, ");
                parameter.AppendLine("CASE WHEN @LanguageId = 1 THEN departmentStatus.RequestStatusName ELSE departmentStatus.RequestStatusNameEn END AS DepartmentApprovalName, ");
                parameter.AppendLine("CASE WHEN @LanguageId = 1 THEN HRStatus.RequestStatusName ELSE HRStatus.RequestStatusNameEn END AS HRApprovalName, ");
                parameter.AppendLine("CASE WHEN @LanguageId = 1 THEN HRApprovalUser.Arabic_Name ELSE HRApprovalUser.Name END AS HRApprovalUserName, ");
                parameter.AppendLine("penaltyRequest.HRApprovalDate, penaltyRequest.HRApprovalDateHijri,penaltyRequest.HRApprovalComment, ");
                // The raw discount columns are read so that GetReportDetails can tell whether the
                // fallback from PenaltiesList is needed.
                parameter.AppendLine("penaltyRequest.PenaltyCode, penaltyRequest.PenaltyRepeat, penaltyRequest.DiscountByDay, penaltyRequest.DiscountByValue, ");
                parameter.AppendLine("penaltyRequest.MovePenaltyToNextMonth,penaltyRequest.DiscountByDayNextMonth,penaltyRequest.DiscountByValueNextMonth ");
                parameter.AppendLine("FROM WF_PenaltyRequest penaltyRequest ");
                parameter.AppendLine("INNER JOIN Employees employee ON penaltyRequest.EmployeeCode = employee.EmployeeCode ");
                parameter.AppendLine("INNER JOIN PenaltiesList penaltiesList ON penaltyRequest.PenaltyCode = penaltiesList.PenaltyCode ");
                parameter.AppendLine("LEFT JOIN SecurityUser securityUser ON penaltyRequest.CreatedBy = securityUser.SecurityUserCode ");
                parameter.AppendLine("LEFT JOIN WF_RequestStatus departmentStatus ON penaltyRequest.DepartmentApproval = departmentStatus.RequestStatusId ");
                parameter.AppendLine("LEFT JOIN WF_RequestStatus HRStatus ON penaltyRequest.HRApproval = HRStatus.RequestStatusId ");
                parameter.AppendLine("LEFT JOIN SecurityUser HRApprovalUser ON penaltyRequest.HRApprovalUserCode =HRApprovalUser.SecurityUserCode ");
                parameter.AppendLine("WHERE penaltyRequest.PenaltyRequestCode = @Id ");

                var detail = Connection.Query<PenaltyRequestReportModel>(parameter.ToString(), new { Id = id, LanguageId = (int)LanguageId }).FirstOrDefault();
                return detail;
            }
        }
        /// <summary>
        /// Returns every signature row of the request, but only when the request's
        /// DepartmentApproval is 1; otherwise the list is empty. Unlike the penalty data, there is
        /// no filter on signature date, and there is no ORDER BY, so slot order follows the
        /// database's row order.
        /// </summary>
        private List<PenaltyRequestSignatureModel> GetPenaltyReqSignatureById(int id)
        {
            StringBuilder parameter = new StringBuilder();
            parameter.AppendLine(" select PenaltyRequestSignatureCode , SignatureDate,UserCode,UserTypeCode ");
            parameter.AppendLine(" from WF_PenaltyRequestSignature penaltyReqSignature ");
            parameter.AppendLine("JOIN WF_PenaltyRequest penaltyRequest ON penaltyRequest.PenaltyRequestCode = penaltyReqSignature.PenaltyRequestCode");
            parameter.AppendLine(string.Format(" where penaltyRequest.DepartmentApproval = 1  and penaltyReqSignature.PenaltyRequestCode={0} ",id));
            var reportPunaltySig = DapperDataLayer.Query<PenaltyRequestSignatureModel>(ConnectionString, parameter.ToString(), null).ToList();
            return reportPunaltySig;
        }

        /// <summary>
        /// Position, location and city names are returned in both languages regardless of
        /// LanguageId. The LEFT JOINs keep the employee row when a lookup table has no match,
        /// leaving those names null. The result is null when no employee has that code.
        /// </summary>
        public RequestEmployeeDataReportModel GetRequestEmployeeInfo(int empCode)
        {
            using (var Connection = new SqlConnection(ConnectionString))
            {
                StringBuilder parameter = new StringBuilder();
                parameter.AppendLine(" SELECT");
                parameter.AppendLine(" employee.LocationCode,employee.Arabic_Name ,employee.Name,loc.Name AS LocationName, loc.Arabic_Name  As LocationNameAr ,");
                parameter.AppendLine(" employee.PositionCode, pos.Arabic_Name AS PositionNameAr, pos.Name AS PositionNameEn,");
                parameter.AppendLine(" City.Name AS CityName,City.Arabic_Name AS CityNameAr ");
                parameter.AppendLine(" FROM Employees employee");
                parameter.AppendLine(" LEFT JOIN Location loc ON loc.LocationCode = employee.LocationCode");
                parameter.AppendLine(" LEFT JOIN Positions pos ON pos.PositionCode = employee.PositionCode");
                parameter.AppendLine(" LEFT JOIN Cities City ON City.CityCode = employee.CityCode ");
                parameter.AppendLine(" WHERE employee.EmployeeCode = @empCode");

                var detail = Connection.Query<RequestEmployeeDataReportModel>(parameter.ToString(), new { empCode = empCode }).FirstOrDefault();
                return detail;
            }
        }

        /// <summary>
        /// Always returns the Arabic_Name column, whatever LanguageId is. It returns null when no
        /// department has the given code.
        /// </summary>
        public string GetDepartmentName(string departmentCode)
        {
            using (var Connection = new SqlConnection(ConnectionString))
            {
                StringBuilder parameter = new StringBuilder();
                parameter.AppendLine(" SELECT  Arabic_Name");
                parameter.AppendLine("  from Departments ");
                parameter.AppendLine(" where DepartmentCode = @DepartmentCode");

                var name = Connection.Query<string>(parameter.ToString(), new { DepartmentCode = departmentCode }).FirstOrDefault();
                return name;
            }
        }
    }
}
