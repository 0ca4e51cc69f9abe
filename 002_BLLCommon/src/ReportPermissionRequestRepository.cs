/*
 * Builds the data for a permission request report from several SQL Server queries run through
 * Dapper. It loads one request row with employee, type, kind and mission place text joined in,
 * then adds the Arabic position and department names, the formatted date and the Arabic weekday.
 * When a configuration flag is on, it reads the request's completed signature rows and fills up to
 * seven numbered slots with a resized signature image, the signing date, user names and user type
 * names, all fetched through SecurityUserRepository. Each query opens its own connection from the
 * inherited ConnectionString.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using Dapper;
using System.Collections.Generic;
using System.Linq;
using Models.Base;
using Models.WorkFlow;
using System.Text;
using BLL.Base;
using System.IO;
using DAL.Base45;
using System.Drawing;
using System.Drawing.Imaging;

namespace BLL.Common
{
    public class ReportPermissionRequestRepository : BaseRepository
    {
        /// <summary>
        /// Only forwards both arguments to the base class; the queries below read ConnectionString
        /// and LanguageId from it.
        /// </summary>
        public ReportPermissionRequestRepository(string connectionString, Languages language)
            : base(connectionString, language)
        { }

        /// <summary>
        /// Returns null when no request has this id, because every step after the first query runs
        /// only for a found row.
        /// </summary>
        public PermissionRequestReportMode GetPermissionReportDetails(long id)
        {
            var data = GetPermissionRequestReportBaseModel(id);

            if (data != null)
            {
                // Expects an Employees row for the request's EmployeeId; if none matches, this
                // returns null and the next line throws NullReferenceException.
                var employeeData = GetRequestEmployeeInfo(data.EmployeeId);
                // Position and department always take their Arabic names here, whatever the
                // LanguageId used by the main query.
                data.PositionName = employeeData.PositionNameAr;
                data.DepartmentAR = employeeData.DepartmentName;
                // Gives a two-digit day and month and a four-digit year; the '/' in a .NET custom
                // format becomes the current culture's date separator.
                data.RequestDate = data.PermissionsDate.ToString("dd/MM/yyyy");
                data.RequestDay = DayNameAr(data.PermissionsDate);
                //Get signatures
                var useSignatureStr = DapperDataLayer
                    .Query<string>(ConnectionString, "select ConfigValue from ConfigParameter where ConfigKey='WFUseSignatureReports'", null)
                    .FirstOrDefault();
                var useSignature = Convert.ToBoolean(useSignatureStr);
                if (useSignature)
                {
                    // Holds only signatures that have both a date and a time, and only for a
                    // department-approved request; an empty list leaves all signature slots unset.
                    var signatures = GetPermissionRequestSig(id);
                    // Created with English whatever this repository's language; it is used for
                    // every signer's image, name and type lookup.
                    var userBLL = new SecurityUserRepository(ConnectionString, Languages.English);

                    // The list index picks the report slot, and only indices 0 to 6 have slots.
                    // Rows after the seventh are still looked up and their images decoded, but
                    // nothing is stored.
                    for (int i = 0; i < signatures.Count; i++)
                    {
                        // Stays null when the user has no signature image; the slot's image is
                        // then left unassigned rather than set to null.
                        byte[] bImage = null;
                        var userId = signatures[i].UserId;
                        var signatureImagePath = userBLL.GetSignatureImageById(userId);
                        var userNameSig = userBLL.GetSignatureUserNameById(userId);
                        var userNameArSig = userBLL.GetSignatureUserNameArById(userId);
                        // A type code on the signature row takes precedence; the user's own type
                        // id is used only when that code is null.
                        var userTypeId = signatures[i].UserTypeCode ?? userBLL.GetUserTypeId(userId);
                        string userTypeNameSig, userTypeNameArSig;
                        // Any failure in the two type-name lookups leaves both names empty so the
                        // report is still built; the user name lookups above have no such guard.
                        try
                        {
                            userTypeNameSig = userBLL.GetSignatureUserTypeNameById(userTypeId);
                            userTypeNameArSig = userBLL.GetSignatureUserTypeNameArById(userTypeId);
                        }
                        catch (Exception)
                        {
                            userTypeNameSig = string.Empty;
                            userTypeNameArSig = string.Empty;
                        }
                        if (!string.IsNullOrEmpty(signatureImagePath))
                        {
                            // Keeps the text after the first comma, dropping a "prefix," header
                            // such as a data-URI header. With no comma, IndexOf returns -1, so
                            // Substring(0) keeps the whole string. Invalid Base64 makes
                            // FromBase64String throw FormatException.
                            string base64 = signatureImagePath.Substring(signatureImagePath.IndexOf(',') + 1);
                            byte[] btImage = Convert.FromBase64String(base64);
                            // GDI+ needs the source stream to stay open while an Image made from
                            // it is in use, so the stream is closed only after the resized copy
                            // has been drawn and encoded.
                            MemoryStream mem = new MemoryStream(btImage);
                            Image newImage = Image.FromStream(mem);

                            // Redraws the image at exactly 130 by 100 pixels, stretching or
                            // squeezing it whatever its aspect ratio.
                            Bitmap scaledImg = new Bitmap(newImage, 130, 100);

                            ImageConverter converter = new ImageConverter();
                            // ImageConverter turns the resized bitmap into the byte array that the
                            // report's image fields expect.
                            bImage = (byte[])converter.ConvertTo(scaledImg, typeof(byte[]));

                            scaledImg.Dispose();
                            mem.Close();
                        }
                        // Slots 1 to 4 also get the Arabic user name; slots 5 to 7 below do not.
                        // The date and name fields are set even when there is no image.
                        if (i == 0)
                        {
                            if (!string.IsNullOrEmpty(signatureImagePath))
                            {
                                data.Sig1 = bImage;
                            }
                            data.SigDate1 = signatures[0].SignatureDate;
                            data.UserTypeNameSig1 = userTypeNameSig;
                            data.UserTypeNameArSig1 = userTypeNameArSig;
                            data.UserNameSig1 = userNameSig;
                            data.UserNameSigAr1 = userNameArSig;
                        }
                        if (i == 1)
                        {
                            if (!string.IsNullOrEmpty(signatureImagePath))
                                data.Sig2 = bImage;
                            data.SigDate2 = signatures[1].SignatureDate;
                            data.UserTypeNameSig2 = userTypeNameSig;
                            data.UserTypeNameArSig2 = userTypeNameArSig;
                            data.UserNameSig2 = userNameSig;
                            data.UserNameSigAr2 = userNameArSig;
                        }
                        if (i == 2)
                        {
                            if (!string.IsNullOrEmpty(signatureImagePath))
                                data.Sig3 = bImage;
                            data.SigDate3 = signatures[2].SignatureDate;
                            data.UserTypeNameSig3 = userTypeNameSig;
                            data.UserTypeNameArSig3 = userTypeNameArSig;
                            data.UserNameSig3 = userNameSig;
                            data.UserNameSigAr3 = userNameArSig;
                        }
                        if (i == 3)
                        {
                            if (!string.IsNullOrEmpty(signatureImagePath))
                                data.Sig4 = bImage;
                            data.SigDate4 = signatures[3].SignatureDate;
                            data.UserTypeNameSig4 = userTypeNameSig;
                            data.UserTypeNameArSig4 = userTypeNameArSig;
                            data.UserNameSig4 = userNameSig;
                            data.UserNameSigAr4 = userNameArSig;
                        }
                        // Slots 5 to 7 follow the same pattern but fill only the English user
                        // name.
                        if (i == 4)
                        {
                            if (!string.IsNullOrEmpty(signatureImagePath))
                                data.Sig5 = bImage;
                            data.SigDate5 = signatures[4].SignatureDate;
                            data.UserTypeNameSig5 = userTypeNameSig;
                            data.UserTypeNameArSig5 = userTypeNameArSig;
                            data.UserNameSig5 = userNameSig;
                        }
                        if (i == 5)
                        {
                            if (!string.IsNullOrEmpty(signatureImagePath))
                                data.Sig6 = bImage;
                            data.SigDate6 = signatures[5].SignatureDate;
                            data.UserTypeNameSig6 = userTypeNameSig;
                            data.UserTypeNameArSig6 = userTypeNameArSig;
                            data.UserNameSig6 = userNameSig;
                        }
                        if (i == 6)
                        {
                            if (!string.IsNullOrEmpty(signatureImagePath))
                                data.Sig7 = bImage;
                            data.SigDate7 = signatures[6].SignatureDate;
                            data.UserTypeNameSig7 = userTypeNameSig;
                            data.UserTypeNameArSig7 = userTypeNameArSig;
                            data.UserNameSig7 = userNameSig;
                        }
                    }
                }

            }
            return data;
        }

        /// <summary>
        /// Left joins keep the request row when a lookup table has no match; those columns then
        /// come back null. Dapper maps each column alias to the report model property of the same
        /// name.
        /// </summary>
        private PermissionRequestReportMode GetPermissionRequestReportBaseModel(long id)
        {
            using (IDbConnection connection = new SqlConnection(ConnectionString))
            {
                StringBuilder query = new StringBuilder();

                query.AppendLine("select");
                query.AppendLine("PermissionRequest.EmployeeId,");
                query.AppendLine("PermissionRequest.PermissionRequestId,");
                // LanguageId is passed as an int, and 1 selects the Arabic name; every other value
                // selects the English Name column.
                query.AppendLine("CASE WHEN @LanguageId = 1 THEN employee.Arabic_Name ELSE employee.Name END AS EmployeeName,");
                query.AppendLine("employee.LocationCode as LocationCode,");
                query.AppendLine("Case WHEN @LanguageId = 1 Then TimePermissionsTypes.Arabic_Name else TimePermissionsTypes.Name end as PermissionType,");
                // Mission place names are returned in both languages, unlike the type and kind,
                // which follow LanguageId.
                query.AppendLine("MissionPlace.Name as MissionPlace,");
                query.AppendLine("MissionPlace.Arabic_Name as MissionPlaceAr,");
                query.AppendLine("MissionPlaceLevel.Amount as MissionPlaceLevel_Amount,");
                query.AppendLine("employee.DepartmentCode as DepartmentCode,");
                query.AppendLine("Case when @LanguageId = 1 then TimePermissionsKinds.Arabic_Name else TimePermissionsKinds.Name end as PermissionStatus,");
                query.AppendLine("PermissionRequest.PermissionsDate as PermissionsDate,");
                query.AppendLine("PermissionRequest.PermissionsDateHijri as PermissionsDateHijri,");
                query.AppendLine("PermissionRequest.TimeFrom as TimeFrom,");
                query.AppendLine("PermissionRequest.TimeTo as TimeTo,");
                query.AppendLine("PermissionRequest.TotalMinutes as TotalMinutes,");
                query.AppendLine("PermissionRequest.Reason as Reason,");
                query.AppendLine("employee.PositionCode as PositionCode,");
                query.AppendLine("PermissionRequest.AddDate as AddDate,");
                query.AppendLine("PermissionRequest.TrackCode as TrackCode,");
                query.AppendLine("PermissionRequest.Closed as Closed");
                query.AppendLine("from WF_PermissionRequest PermissionRequest");
                query.AppendLine("left join Employees employee on PermissionRequest.EmployeeId = employee.EmployeeCode");
                query.AppendLine("left join TimePermissionsTypes TimePermissionsTypes on PermissionRequest.TimePermissionCode = TimePermissionsTypes.TimePermissionCode");
                query.AppendLine("left join TimePermissionsKinds TimePermissionsKinds on PermissionRequest.ComeLateOrOutEarly = TimePermissionsKinds.ComeLateOrOutEarly");
                query.AppendLine("left join WF_MissionPlace MissionPlace on PermissionRequest.MissionPlaceCode = MissionPlace.MissionPlaceCode");
                // The level amount must match both the mission place and the employee's LevelCode,
                // so a missing employee also makes this amount null.
                query.AppendLine("left join WF_MissionPlaceLevel MissionPlaceLevel on MissionPlace.MissionPlaceCode = MissionPlaceLevel.MissionPlaceCode and MissionPlaceLevel.LevelCode = employee.LevelCode");
                query.AppendLine("where PermissionRequest.PermissionRequestId = @Id");

                // Returns the first matching row, or null when no request has this id.
                var results = connection.Query<PermissionRequestReportMode>(query.ToString(), new { Id = id, LanguageId = (int)LanguageId }).FirstOrDefault();

                return results;
            }
        }

        /// <summary>
        /// Returns null when no employee has this code. The location, position, city and department
        /// names come from left joins and are null when those codes find no match.
        /// </summary>
        private RequestEmployeeDataReportModel GetRequestEmployeeInfo(int empCode)
        {
            using (IDbConnection connection = new SqlConnection(ConnectionString))
            {
                StringBuilder subQuery = new StringBuilder();

                subQuery.AppendLine(" SELECT");
                subQuery.AppendLine(" employee.DepartmentCode,employee.LocationCode,employee.Arabic_Name ,employee.Name,loc.Name AS LocationName, loc.Arabic_Name  As LocationNameAr ,");
                subQuery.AppendLine(" employee.PositionCode, pos.Arabic_Name AS PositionNameAr,");
                subQuery.AppendLine(" City.Name AS CityName,City.Arabic_Name AS CityNameAr ,Departments.Arabic_Name As DepartmentName");
                subQuery.AppendLine(" FROM Employees employee");
                subQuery.AppendLine(" LEFT JOIN Location loc ON loc.LocationCode = employee.LocationCode");
                subQuery.AppendLine(" LEFT JOIN Positions pos ON pos.PositionCode = employee.PositionCode");
                subQuery.AppendLine(" LEFT JOIN Cities City ON City.CityCode = employee.CityCode");
                subQuery.AppendLine(" LEFT JOIN Departments  ON Departments.DepartmentCode = employee.DepartmentCode");
                subQuery.AppendLine(" WHERE employee.EmployeeCode = @empCode");

                var results = connection.Query<RequestEmployeeDataReportModel>(subQuery.ToString(), new { empCode = empCode }).FirstOrDefault();

                return results;
            }
        }

        /// <summary>
        /// Returns the department's Arabic name, or null when no department has this code.
        /// </summary>
        private string GetDepartmentNameAr(string departmentCode)
        {
            using (IDbConnection connection = new SqlConnection(ConnectionString))
            {
                StringBuilder query = new StringBuilder();

                query.AppendLine("select");
                query.AppendLine("Arabic_Name from");
                query.AppendLine("Departments");
                query.AppendLine("where DepartmentCode =@DepartmentCode");

                var results = connection.QueryFirstOrDefault<string>(query.ToString(), new { DepartmentCode = departmentCode });

                return results;
            }
        }

        /// <summary>
        /// Returns the position's Arabic name, or null when no position has this code.
        /// </summary>
        private string GetPositionName(string positionCode)
        {
            using (IDbConnection connection = new SqlConnection(ConnectionString))
            {
                StringBuilder query = new StringBuilder();

                query.AppendLine("select");
                query.AppendLine("Arabic_Name From");
                query.AppendLine("Positions where PositionCode = @PositionCode");

                var results = connection.QueryFirstOrDefault<string>(query.ToString(), new { PositionCode = positionCode });

                return results;
            }
        }

        /// <summary>
        /// Joins the request so that signatures are returned only after DepartmentApproval equals
        /// 1. There is no ORDER BY, so the order in which the database returns rows decides which
        /// slot each signature fills.
        /// </summary>
        private List<PermissionRequestSignatureModel> GetPermissionRequestSig(long id)
        {
            using (IDbConnection connection = new SqlConnection(ConnectionString))
            {
                StringBuilder query = new StringBuilder();

                query.AppendLine("select * from WF_PermissionRequestSignature s");
                query.AppendLine("join WF_PermissionRequest r on s.PermissionRequestId = r.PermissionRequestId");
                query.AppendLine("where s.PermissionRequestId = @Id");
                // An unapproved request gives an empty list even if signature rows already hold
                // dates and times.
                query.AppendLine("and r.DepartmentApproval =1");
                query.AppendLine("and s.SignatureDate is not null");
                query.AppendLine("and s.SignatureTime is not null");
                // select * returns the columns of both tables; Dapper fills the model's properties
                // whose names match those columns.
                var results = connection.Query<PermissionRequestSignatureModel>(query.ToString(), new { Id = id }).ToList();

                return results;
            }
        }

        /// <summary>
        /// Maps each of the seven DayOfWeek values to its Arabic day name, so the empty starting
        /// value is never returned.
        /// </summary>
        private string DayNameAr(DateTime date)
        {
            string DayName = string.Empty;
            switch (date.DayOfWeek)
            {
                case DayOfWeek.Saturday:
                    DayName = "السبت";
                    break;
                case DayOfWeek.Sunday:
                    DayName = "الأحد";
                    break;
                case DayOfWeek.Monday:
                    DayName = "الاثنين";
                    break;
                case DayOfWeek.Tuesday:
                    DayName = "الثلاثاء";
                    break;
                case DayOfWeek.Wednesday:
                    DayName = "الاربعاء";
                    break;
                case DayOfWeek.Thursday:
                    DayName = "الخميس";
                    break;
                case DayOfWeek.Friday:
                    DayName = "الجمعة";
                    break;
            }
            return DayName;
        }
    }
}
