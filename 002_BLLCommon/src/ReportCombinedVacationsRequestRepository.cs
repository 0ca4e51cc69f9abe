/*
 * Builds the rows for a combined vacation-request report. Given one request id, it reads that
 * request's unit number and loads every request sharing it. It then fills each row with display
 * dates, lookup names, leave balances, disclaimer approver names and signature slots.
 * GetVacationRequest supplies the base rows. GetVacationCollectCode,
 * GetDisclaimerRequestSignatures and GetVacationSignature are called per row from
 * GetVacationRequestReportDetails. ReportHelperRepository, ConfigParameterRepository and
 * SecurityUserRepository supply balances, configuration flags, signature images and user-type
 * names, and every query runs against the connection string held by BaseRepository.
 */
using BLL.Base;
using DAL.Base45;
using Dapper;
using Models.Common;
using Models.WorkFlow;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;

namespace BLL.Common
{
    /// <summary>
    /// Read-only repository: each method opens its own connection or goes through DapperDataLayer,
    /// and no fields beyond what BaseRepository holds are kept between calls.
    /// </summary>
    public class ReportCombinedVacationsRequestRepository : BaseRepository
    {
        public ReportCombinedVacationsRequestRepository(string connectionString, Models.Base.Languages languageId) : base(connectionString, languageId)
        {
        }

        /// <summary>
        /// Returns one enriched model per request that shares the given request's unit number, so a
        /// single id yields several report rows. An empty list comes back when no request matches.
        /// </summary>
        public List<VacationRequestReportModel> GetVacationRequestReportDetails(long id)
        {
            // Despite its name, requestId holds the unit number of the request, read as a double.
            // If no request has this id, FirstOrDefault yields 0 and the next call searches for
            // unit number 0.
            var requestId = DapperDataLayer.Query<double>(this.ConnectionString, "select unitNumber from WF_VacationRequest where VacationRequestId = @Id", new Dictionary<string, object> { { "Id", id } }).FirstOrDefault();
            // Every request with this unit number is loaded, not just the one whose id was passed.
            // All enrichment below runs once per returned row.
            List<VacationRequestReportModel> vacations = GetVacationRequest(requestId);
            foreach (var item in vacations)
            {
                if (item != null)
                {
                    // EmployeeName is chosen in C# by LanguageId, while the SQL in
                    // GetVacationRequest selects both name columns.
                    item.EmployeeName = (this.LanguageId == Models.Base.Languages.AR) ? item.EmployeeNameAR : item.EmployeeNameEN;
                    item.PostingDate = item.VacationFromDate.Date.ToString("dd/MM/yyyy");
                    // The return date is the day after the last vacation day. For example, leave
                    // ending on the 10th returns on the 11th. The Arabic variants below use
                    // year-first order.
                    item.ReturnDate = item.VacationToDate.Date.AddDays(1).ToString("dd/MM/yyyy");
                    item.FromDate = item.VacationFromDate.Date.ToString("dd/MM/yyyy");
                    item.ToDate = item.VacationToDate.Date.ToString("dd/MM/yyyy");
                    item.AddDateEn = item.AddDate.Date.ToString("dd/MM/yyyy");
                    item.ReturnDateAR = item.VacationToDate.Date.AddDays(1).ToString("yyyy/MM/dd");
                    item.FromDateAR = item.VacationFromDate.Date.ToString("yyyy/MM/dd");
                    item.ToDateAR = item.VacationToDate.Date.ToString("yyyy/MM/dd");
                    item.AddDateAR = item.AddDate.Date.ToString("yyyy/MM/dd");

                    // HiringDate and ContractExpireDate are nullable, so their display strings
                    // stay unset when the employee row has no value.
                    if (item.HiringDate != null)
                    {
                        item.HiringDateStr = item.HiringDate.Value.Date.ToString("dd/MM/yyyy");
                        item.HiringDateStrAR = item.HiringDate.Value.Date.ToString("yyyy/MM/dd");
                    }

                    if (item.ContractExpireDate != null)
                    {
                        item.ContractExpireDateEn = item.ContractExpireDate.Value.Date.ToString("dd/MM/yyyy");
                        item.ContractExpireDateAR = item.ContractExpireDate.Value.Date.ToString("yyyy/MM/dd");
                    }

                    // The first row of the company table is read again for every item, and its
                    // names are copied only when a row exists.
                    var company = DapperDataLayer.Query<DAL.WorkFlow.Company>(this.ConnectionString, $"select * from company").FirstOrDefault();
                    if (company != null)
                    {
                        item.CompanyEn = company.CompanyName;
                        item.CompanyAr = company.CompanyArabicName;
                    }

                    // item.Position comes from the SQL as a position code and is overwritten here
                    // with the English name. It becomes null when no Positions row matches.
                    var position = DapperDataLayer.Query<dynamic>(this.ConnectionString, "select Arabic_Name,Name from Positions where PositionCode = @PositionCode", new Dictionary<string, object> { { "PositionCode", item.Position } }).FirstOrDefault();
                    item.Position = position?.Name;
                    item.PositionAR = position?.Arabic_Name;

                    var location = DapperDataLayer.Query<dynamic>(this.ConnectionString, "select Arabic_Name,Name from Location where LocationCode = @LocationCode", new Dictionary<string, object> { { "LocationCode", item.LocationCode } }).FirstOrDefault();
                    item.locationEn = location?.Name;
                    item.locationAr = location?.Arabic_Name;

                    // Both the general-type lookup and the city lookup below are skipped when the
                    // employee has no code, or has a city code of zero or less. The related name
                    // fields then keep their defaults.
                    if (item.GeneralTypeCode != null)
                    {
                        var generalType = DapperDataLayer.Query<dynamic>(this.ConnectionString, "select Arabic_Name, Name from GeneralTypes  where GeneralTypeCode = @GeneralTypeCode", new Dictionary<string, object> { { "GeneralTypeCode", item.GeneralTypeCode } }).FirstOrDefault();
                        item.GeneralTypeEn = generalType?.Name;
                        item.GeneralTypeAr = generalType?.Arabic_Name;
                    }
                    if (item.CityCode > 0)
                    {
                        var CityName = DapperDataLayer.Query<dynamic>(this.ConnectionString, "select Arabic_Name,  Name from Cities  where CityCode = @CityCode", new Dictionary<string, object> { { "CityCode", item.CityCode } }).FirstOrDefault();
                        item.Citiy = CityName?.Name;
                        item.CitiyAR = CityName?.Arabic_Name;
                    }

                    // As with Position, item.Department arrives as a code and is replaced by the
                    // English name. The department object is kept because its ManagerCode is used
                    // again in the disclaimer block.
                    var department = DapperDataLayer.Query<dynamic>(this.ConnectionString, "select Arabic_Name,Name, ManagerCode from Departments  where DepartmentCode  = @DepartmentCode", new Dictionary<string, object> { { "DepartmentCode", item.Department } }).FirstOrDefault();
                    item.Department = department?.Name;
                    item.DepartmentAR = department?.Arabic_Name;
                    item.DepartmentName = (this.LanguageId == Models.Base.Languages.AR) ? item.DepartmentAR : item.Department;

                    var section = DapperDataLayer.Query<dynamic>(this.ConnectionString, "select Arabic_Name, Name from Sections  where SectionCode = @SectionCode", new Dictionary<string, object> { { "SectionCode", item.SectionCode } }).FirstOrDefault();
                    // As with the lookups above, a missing section row leaves the section names
                    // null.
                    item.SectionEN = section?.Name;
                    item.SectionAR = section?.Arabic_Name;
                    item.SectionName = (this.LanguageId == Models.Base.Languages.AR) ? item.SectionAR : item.SectionEN;

                    // The replacement employee is looked up only when a positive code is stored on
                    // the request.
                    if (item.ReplacementEmployeeCode > 0)
                    {
                        var replacementEmployee = DapperDataLayer.Query<DAL.WorkFlow.Employee>(this.ConnectionString,
                        "select * from Employees where employeeCode = @EmployeeCode ", new Dictionary<string, object> { { "EmployeeCode", item.ReplacementEmployeeCode } }).FirstOrDefault();
                        item.ReplacementEmployeeAR = replacementEmployee.Arabic_Name;
                        item.ReplacementEmployeeEN = replacementEmployee.Name;
                    }
                    // Both helper repositories are created with the Arabic language fixed,
                    // regardless of this repository's LanguageId.
                    var configRepo = new ConfigParameterRepository(ConnectionString, Models.Base.Languages.AR);
                    var reportHelperRepository = new ReportHelperRepository(ConnectionString, Models.Base.Languages.AR);

                    // VacationCollectCode of the request's vacation type, or 0 when the type row
                    // is missing. The checks at the balance deduction and the validity flag below
                    // compare it against 1, 2 and 3.
                    var VacationCollectCodeOption = GetVacationCollectCode(item.VacationTypeId);

                    // The four balance calls differ only in the period argument (1, 2, 3 and 8).
                    // Their results are summed into the balance shown before the request.
                    var vacationPrevious = reportHelperRepository.GetEmployeeVacationDueSeperated
                    (item.EmployeeId, item.AddDate, item.AddDateHijri, 1, item.VacationFromDate, item.FromDateHijri, item.VacationToDate, item.ToDateHijri);

                    var vacationCurrent = reportHelperRepository.GetEmployeeVacationDueSeperated
                        (item.EmployeeId, item.AddDate, item.AddDateHijri, 2, item.VacationFromDate, item.FromDateHijri, item.VacationToDate, item.ToDateHijri);

                    var vacationNext = reportHelperRepository.GetEmployeeVacationDueSeperated
                        (item.EmployeeId, item.AddDate, item.AddDateHijri, 3, item.VacationFromDate, item.FromDateHijri, item.VacationToDate, item.ToDateHijri);

                    var vacationCustom = reportHelperRepository.GetEmployeeVacationDueSeperated
                        (item.EmployeeId, item.AddDate, item.AddDateHijri, 8, item.VacationFromDate, item.FromDateHijri, item.VacationToDate, item.ToDateHijri);

                    // The flag string goes through Convert.ToBoolean, so a value other than True
                    // or False throws here, outside any try block.
                    var RemoveDecimalPointVacation = Convert.ToBoolean(configRepo.GetById("RemoveDecimalPointVacation").ConfigValue);

                    // Each part is truncated or rounded separately before summing. For example,
                    // 12.6789 becomes 12 when the flag is on and 12.679 when it is off, using
                    // Math.Round's default midpoint-to-even rule.
                    if (RemoveDecimalPointVacation)
                    {
                        vacationPrevious = Math.Floor(vacationPrevious);
                        vacationCurrent = Math.Floor(vacationCurrent);
                        vacationNext = Math.Floor(vacationNext);
                        vacationCustom = Math.Floor(vacationCustom);
                    }
                    else
                    {

                        vacationPrevious = Math.Round(vacationPrevious, 3);
                        vacationCurrent = Math.Round(vacationCurrent, 3);
                        vacationNext = Math.Round(vacationNext, 3);
                        vacationCustom = Math.Round(vacationCustom, 3);
                    }

                    var VacationBalance = vacationPrevious + vacationCurrent + vacationNext + vacationCustom;
                    var Requestdays = item.DaysCount;

                    // Days off and holidays are subtracted only when this setting is on and the
                    // vacation type's collect code is 1. A null count is treated as 0, so a 10-day
                    // request spanning 2 holidays becomes 8 days.
                    var configModel = configRepo.GetById("WFDiscountDayOffAndHolidayFromAnuual");
                    if (Convert.ToBoolean(configModel.ConfigValue))
                    {
                        VacationCollectCodeOption = GetVacationCollectCode(item.VacationTypeId);
                        if (VacationCollectCodeOption == 1)
                        {
                            item.DaysCount = Requestdays - (reportHelperRepository.GetDayOffandHolidayCount(item.VacationFromDate, item.VacationToDate, item.EmployeeId) ?? 0);

                        }
                    }
                    // BalanceBefore is the unadjusted sum, while BalanceAfter uses DaysCount after
                    // any holiday deduction. For example, a balance of 30 with 8 counted days
                    // gives 22.
                    item.BalanceBefore = VacationBalance;
                    item.BalanceAfter = VacationBalance - item.DaysCount;

                    // A code cannot equal 1 and 2 at once, so the first clause is always true. The
                    // flag is therefore set to false for every code except 3; for 3 it keeps
                    // whatever value the model already had.
                    if (!((VacationCollectCodeOption == 1) && (VacationCollectCodeOption == 2)) && VacationCollectCodeOption != 3)
                    {
                        item.isVacationCollectCodeValid = false;
                    }
                    // Any exception in the disclaimer block is discarded. Fields assigned before
                    // the failure keep their values, later ones stay unset, and processing
                    // continues with the signature step.
                    try
                    {
                        // Only a true value enters the block. Each of the seven pairs of queries
                        // reads the ManagerCode of a fixed department, location or section, then
                        // reads that employee's Arabic name into a named report field.
                        if (item.IsHaveDisclaimer == true)
                        {
                            #region Disclaimer Signature
                            // The manager code read here is kept because slot 2 of the disclaimer
                            // signatures matches against its security user.
                            int? BIUserCode = DapperDataLayer.Query<int?>(this.ConnectionString,
                                 $"select ManagerCode from Departments  where DepartmentCode = '0510'")
                                     .FirstOrDefault();

                            item.TechnicalAffairsManager = DapperDataLayer.Query<string>(this.ConnectionString,
                                "select Arabic_Name from Employees  where EmployeeCode = @EmployeeCode", new Dictionary<string, object> { { "EmployeeCode", BIUserCode } })
                                    .FirstOrDefault();

                            int? financialUserCode = DapperDataLayer.Query<int?>(this.ConnectionString,
                                 $"select ManagerCode from Departments  where DepartmentCode = '0310'")
                                     .FirstOrDefault();

                            item.FinancialManager = DapperDataLayer.Query<string>(this.ConnectionString,
                                "select Arabic_Name from Employees  where EmployeeCode = @EmployeeCode", new Dictionary<string, object> { { "EmployeeCode", financialUserCode } })
                                    .FirstOrDefault();

                            int? location30UserCode = DapperDataLayer.Query<int?>(this.ConnectionString,
                                  $"select ManagerCode from Location  where LocationCode = {30}")
                                      .FirstOrDefault();

                            item.LocationManager30 = DapperDataLayer.Query<string>(this.ConnectionString,
                                "select Arabic_Name from Employees  where EmployeeCode = @EmployeeCode", new Dictionary<string, object> { { "EmployeeCode", location30UserCode } })
                                    .FirstOrDefault();
                            int? section011215UserCode = DapperDataLayer.Query<int?>(this.ConnectionString,
                                  $"select ManagerCode from Sections  where SectionCode = '011215'")
                                      .FirstOrDefault();

                            item.SectionManagerAc = DapperDataLayer.Query<string>(this.ConnectionString,
                                "select Arabic_Name from Employees  where EmployeeCode = @EmployeeCode", new Dictionary<string, object> { { "EmployeeCode", section011215UserCode } })
                                    .FirstOrDefault();
                            int? location50UserCode = DapperDataLayer.Query<int?>(this.ConnectionString,
                                  $"select ManagerCode from Location  where LocationCode = {50}")
                                      .FirstOrDefault();

                            item.LocationManager50 = DapperDataLayer.Query<string>(this.ConnectionString,
                                "select Arabic_Name from Employees  where EmployeeCode = @EmployeeCode", new Dictionary<string, object> { { "EmployeeCode", location50UserCode } })
                                    .FirstOrDefault();


                            int? admniUserCode = DapperDataLayer.Query<int?>(this.ConnectionString,
                                  $"select ManagerCode from Departments  where DepartmentCode = '0210'")
                                      .FirstOrDefault();

                            item.AdministrativeAffairsManager = DapperDataLayer.Query<string>(this.ConnectionString,
                                "select Arabic_Name from Employees  where EmployeeCode = @EmployeeCode", new Dictionary<string, object> { { "EmployeeCode", admniUserCode } })
                                    .FirstOrDefault();


                            int? servicesSectionCode = DapperDataLayer.Query<int?>(this.ConnectionString,
                                  $"select ManagerCode from Sections  where SectionCode = '022510'")
                                      .FirstOrDefault();
                            item.SectionServicesManger = DapperDataLayer.Query<string>(this.ConnectionString,
                                "select Arabic_Name from Employees  where EmployeeCode = @EmployeeCode", new Dictionary<string, object> { { "EmployeeCode", servicesSectionCode } })
                                    .FirstOrDefault();
                            // The resignation reason is always blank for this report.
                            item.ResignationReason = string.Empty;

                            // The requesting employee's department manager, taken from the
                            // department row read above, fills DepartmentManager and is matched to
                            // disclaimer slot 1 below.
                            item.DepartmentManager = DapperDataLayer.Query<string>(this.ConnectionString,
                                "select Arabic_Name from Employees where EmployeeCode = @EmployeeCode", new Dictionary<string, object> { { "EmployeeCode", (object)department.ManagerCode } })
                                    .FirstOrDefault();


                            // Disclaimer signatures are keyed by the request's unit number,
                            // converted to int by truncation.
                            var disclaimerSignatures = GetDisclaimerRequestSignatures((int)item.UnitNumber);
                            if (disclaimerSignatures.Count > 0)
                            {
                                // For each manager, the employee code is mapped to a security user
                                // code (0 when none exists). The first matching signature's
                                // approval name, date and comment then fill one numbered slot. The
                                // order is department manager, 0510, 0310, location 30, section
                                // 011215, location 50, 0210 and section 022510, in slots 1 to 8.
                                int departmentManagerCode = DapperDataLayer.Query<int>(this.ConnectionString, "select SecurityUserCode from SecurityUser  where EmployeeCode = @EmployeeCode", new Dictionary<string, object> { { "EmployeeCode", (object)department.ManagerCode } }).FirstOrDefault();
                                if (disclaimerSignatures.Any(p => p.UserCode == departmentManagerCode))
                                {
                                    item.DeptManagerSig1 = disclaimerSignatures.FirstOrDefault(p => p.UserCode == departmentManagerCode).ApprovalName;
                                    item.DeptManagerSigDate1 = disclaimerSignatures.FirstOrDefault(p => p.UserCode == departmentManagerCode).SignatureDate;
                                    item.DeptManagerSigNote1 = disclaimerSignatures.FirstOrDefault(p => p.UserCode == departmentManagerCode).SignatureComment;
                                }

                                // Slot 2 uses the manager code read for department 0510 at the
                                // start of this block.
                                int managerTechnicalUserCode = DapperDataLayer.Query<int>(this.ConnectionString, "select SecurityUserCode from SecurityUser  where EmployeeCode = @EmployeeCode", new Dictionary<string, object> { { "EmployeeCode", BIUserCode } }).FirstOrDefault();
                                if (disclaimerSignatures.Any(p => p.UserCode == managerTechnicalUserCode))
                                {
                                    item.DeptManagerSig2 = disclaimerSignatures.FirstOrDefault(p => p.UserCode == managerTechnicalUserCode).ApprovalName;
                                    item.DeptManagerSigDate2 = disclaimerSignatures.FirstOrDefault(p => p.UserCode == managerTechnicalUserCode).SignatureDate;
                                    item.DeptManagerSigNote2 = disclaimerSignatures.FirstOrDefault(p => p.UserCode == managerTechnicalUserCode).SignatureComment;
                                }

                                // Slot 3 uses the manager code read for department 0310.
                                int financialUserCodeFromSinture = DapperDataLayer.Query<int>(this.ConnectionString, "select SecurityUserCode from SecurityUser  where EmployeeCode = @EmployeeCode", new Dictionary<string, object> { { "EmployeeCode", financialUserCode } }).FirstOrDefault();
                                if (disclaimerSignatures.Any(p => p.UserCode == financialUserCodeFromSinture))
                                {
                                    item.DeptManagerSig3 = disclaimerSignatures.FirstOrDefault(p => p.UserCode == financialUserCodeFromSinture).ApprovalName;
                                    item.DeptManagerSigDate3 = disclaimerSignatures.FirstOrDefault(p => p.UserCode == financialUserCodeFromSinture).SignatureDate;
                                    item.DeptManagerSigNote3 = disclaimerSignatures.FirstOrDefault(p => p.UserCode == financialUserCodeFromSinture).SignatureComment;
                                }

                                // Slot 4 uses the location 30 manager. Slot 6 below uses the
                                // location 50 manager, so the two location slots are not adjacent.
                                int managerLocationUserCode = DapperDataLayer.Query<int>(this.ConnectionString, "select SecurityUserCode from SecurityUser  where EmployeeCode = @EmployeeCode", new Dictionary<string, object> { { "EmployeeCode", location30UserCode } }).FirstOrDefault();
                                if (disclaimerSignatures.Any(p => p.UserCode == managerLocationUserCode))
                                {
                                    item.DeptManagerSig4 = disclaimerSignatures.FirstOrDefault(p => p.UserCode == managerLocationUserCode).ApprovalName;
                                    item.DeptManagerSigDate4 = disclaimerSignatures.FirstOrDefault(p => p.UserCode == managerLocationUserCode).SignatureDate;
                                    item.DeptManagerSigNote4 = disclaimerSignatures.FirstOrDefault(p => p.UserCode == managerLocationUserCode).SignatureComment;
                                }

                                // Slot 5 uses the manager of section 011215.
                                int managerSectionUserCode = DapperDataLayer.Query<int>(this.ConnectionString, "select SecurityUserCode from SecurityUser  where EmployeeCode = @EmployeeCode", new Dictionary<string, object> { { "EmployeeCode", section011215UserCode } }).FirstOrDefault();
                                if (disclaimerSignatures.Any(p => p.UserCode == managerSectionUserCode))
                                {
                                    item.DeptManagerSig5 = disclaimerSignatures.FirstOrDefault(p => p.UserCode == managerSectionUserCode).ApprovalName;
                                    item.DeptManagerSigDate5 = disclaimerSignatures.FirstOrDefault(p => p.UserCode == managerSectionUserCode).SignatureDate;
                                    item.DeptManagerSigNote5 = disclaimerSignatures.FirstOrDefault(p => p.UserCode == managerSectionUserCode).SignatureComment;
                                }


                                int managerLocation50UserCode = DapperDataLayer.Query<int>(this.ConnectionString, "select SecurityUserCode from SecurityUser  where EmployeeCode = @EmployeeCode", new Dictionary<string, object> { { "EmployeeCode", location50UserCode } }).FirstOrDefault();
                                if (disclaimerSignatures.Any(p => p.UserCode == managerLocation50UserCode))
                                {
                                    item.DeptManagerSig6 = disclaimerSignatures.FirstOrDefault(p => p.UserCode == managerLocation50UserCode).ApprovalName;
                                    item.DeptManagerSigDate6 = disclaimerSignatures.FirstOrDefault(p => p.UserCode == managerLocation50UserCode).SignatureDate;
                                    item.DeptManagerSigNote6 = disclaimerSignatures.FirstOrDefault(p => p.UserCode == managerLocation50UserCode).SignatureComment;
                                }


                                // Slot 7 uses the manager of department 0210, and slot 8 below
                                // uses the manager of section 022510.
                                int managerAdministrativeUserCode = DapperDataLayer.Query<int>(this.ConnectionString, "select SecurityUserCode from SecurityUser  where EmployeeCode = @EmployeeCode", new Dictionary<string, object> { { "EmployeeCode", admniUserCode } }).FirstOrDefault();
                                if (disclaimerSignatures.Any(p => p.UserCode == managerAdministrativeUserCode))
                                {
                                    item.DeptManagerSig7 = disclaimerSignatures.FirstOrDefault(p => p.UserCode == managerAdministrativeUserCode).ApprovalName;
                                    item.DeptManagerSigDate7 = disclaimerSignatures.FirstOrDefault(p => p.UserCode == managerAdministrativeUserCode).SignatureDate;
                                    item.DeptManagerSigNote7 = disclaimerSignatures.FirstOrDefault(p => p.UserCode == managerAdministrativeUserCode).SignatureComment;
                                }

                                int managerServicesSectionUserCode = DapperDataLayer.Query<int>(this.ConnectionString, "select SecurityUserCode from SecurityUser  where EmployeeCode = @EmployeeCode", new Dictionary<string, object> { { "EmployeeCode", servicesSectionCode } }).FirstOrDefault();
                                if (disclaimerSignatures.Any(p => p.UserCode == managerServicesSectionUserCode))
                                {
                                    item.DeptManagerSig8 = disclaimerSignatures.FirstOrDefault(p => p.UserCode == managerServicesSectionUserCode).ApprovalName;
                                    item.DeptManagerSigDate8 = disclaimerSignatures.FirstOrDefault(p => p.UserCode == managerServicesSectionUserCode).SignatureDate;
                                    item.DeptManagerSigNote8 = disclaimerSignatures.FirstOrDefault(p => p.UserCode == managerServicesSectionUserCode).SignatureComment;
                                }
                            }

                            #endregion
                        }
                    }
                    catch (Exception)
                    {

                    }

                    // This setting is read straight from ConfigParameter instead of through
                    // configRepo. A null result converts to false, which skips the signature
                    // slots.
                    var useConfigSign = DapperDataLayer.Query<string>(this.ConnectionString, $"select ConfigValue from ConfigParameter where ConfigKey='WFUseSignatureReports'").FirstOrDefault();
                    if (Convert.ToBoolean(useConfigSign))
                    {
                        // Signatures are read by the request id passed in, not per item, so every
                        // row of the unit receives the same signature slots.
                        var vacationRequestSignature = GetVacationSignature(id);
                        var _regRepo = new SecurityUserRepository(ConnectionString, LanguageId);
                        for (var i = 0; i < vacationRequestSignature.Count; i++)
                        {
                            // The image buffer is reset on each pass so that a signer without an
                            // image never reuses the previous signer's bytes.
                            byte[] imageBinary = null;
                            var userId = vacationRequestSignature[i].UserId;
                            // Despite its name, userName holds the stored signature image string,
                            // while userNameSign holds the signer's display name.
                            var userName = _regRepo.GetSignatureImageById((int)userId);
                            var userNameSign = _regRepo.GetSignatureUserNameById((int)userId);
                            // When the signature row carries no user type, the user's own type is
                            // used for the type names.
                            var userTypeCode = vacationRequestSignature[i].UserTypeCode;
                            if (userTypeCode == null)
                                userTypeCode = _regRepo.GetUserTypeId((int)userId);

                            string userTypeName;
                            string userTypeNameAr;
                            // A failing type-name lookup leaves both names empty instead of
                            // stopping the report.
                            try
                            {
                                userTypeName = _regRepo.GetSignatureUserTypeNameById(userTypeCode);
                                userTypeNameAr = _regRepo.GetSignatureUserTypeNameArById(userTypeCode);
                            }
                            catch (Exception)
                            {
                                userTypeName = string.Empty;
                                userTypeNameAr = string.Empty;
                            }

                            if (!string.IsNullOrEmpty(userName))
                            {
                                // Everything after the first comma is kept, stripping a data-URI
                                // style prefix. When there is no comma, IndexOf returns -1, the
                                // start index becomes 0 and the whole string is decoded.
                                var imgString = userName.Substring(userName.IndexOf(',') + 1);
                                var imageBytes = Convert.FromBase64String(imgString);
                                var ms = new MemoryStream(imageBytes);
                                var img = System.Drawing.Image.FromStream(ms);
                                // Every signature is scaled to exactly 130 by 100 pixels, whatever
                                // its original aspect ratio.
                                var resized = new Bitmap(img, new Size(130, 100));
                                ImageConverter converter = new ImageConverter();
                                // The bytes given to the report come from ImageConverter.
                                imageBinary = (byte[])converter.ConvertTo(resized, typeof(byte[]));
                                resized.Dispose();
                                ms.Close();
                            }

                            // Index 0 to 6 fills Sig1 to Sig7. A later signature still has its
                            // image decoded but is stored nowhere. The date, type names and signer
                            // name are set even when there is no image.
                            if (i == 0)
                            {
                                if (!string.IsNullOrEmpty(userName))
                                    item.Sig1 = imageBinary;
                                item.SigDate1 = vacationRequestSignature[0].SignatureDate;
                                item.UserTypeNameSig1 = userTypeName;
                                item.UserTypeNameArSig1 = userTypeNameAr;
                                item.UserNameSig1 = userNameSign;
                            }

                            if (i == 1)
                            {
                                if (!string.IsNullOrEmpty(userName))
                                    item.Sig2 = imageBinary;
                                item.SigDate2 = vacationRequestSignature[1].SignatureDate;
                                item.UserTypeNameSig2 = userTypeName;
                                item.UserTypeNameArSig2 = userTypeNameAr;
                                item.UserNameSig2 = userNameSign;
                            }

                            if (i == 2)
                            {
                                if (!string.IsNullOrEmpty(userName))
                                    item.Sig3 = imageBinary;
                                item.SigDate3 = vacationRequestSignature[2].SignatureDate;
                                item.UserTypeNameSig3 = userTypeName;
                                item.UserTypeNameArSig3 = userTypeNameAr;
                                item.UserNameSig3 = userNameSign;
                            }

                            if (i == 3)
                            {
                                if (!string.IsNullOrEmpty(userName))
                                    item.Sig4 = imageBinary;
                                item.SigDate4 = vacationRequestSignature[3].SignatureDate;
                                item.UserTypeNameSig4 = userTypeName;
                                item.UserTypeNameArSig4 = userTypeNameAr;
                                item.UserNameSig4 = userNameSign;
                            }

                            if (i == 4)
                            {
                                if (!string.IsNullOrEmpty(userName))
                                    item.Sig5 = imageBinary;
                                item.SigDate5 = vacationRequestSignature[4].SignatureDate;
                                item.UserTypeNameSig5 = userTypeName;
                                item.UserTypeNameArSig5 = userTypeNameAr;
                                item.UserNameSig5 = userNameSign;
                            }

                            if (i == 5)
                            {
                                if (!string.IsNullOrEmpty(userName))
                                    item.Sig6 = imageBinary;
                                item.SigDate6 = vacationRequestSignature[5].SignatureDate;
                                item.UserTypeNameSig6 = userTypeName;
                                item.UserTypeNameArSig6 = userTypeNameAr;
                                item.UserNameSig6 = userNameSign;
                            }

                            if (i == 6)
                            {
                                if (!string.IsNullOrEmpty(userName))
                                    item.Sig7 = imageBinary;
                                item.SigDate7 = vacationRequestSignature[6].SignatureDate;
                                item.UserTypeNameSig7 = userTypeName;
                                item.UserTypeNameArSig7 = userTypeNameAr;
                                item.UserNameSig7 = userNameSign;
                            }
                        }
                    }
                }
            }
            // The same list returned by GetVacationRequest is returned, with each item modified in
            // place.
            return vacations;
        }
        /// <summary>
        /// Loads one row per vacation request with the given unit number, joined to its employee,
        /// adding user, vacation type and optional mission place.
        /// </summary>
        private List<VacationRequestReportModel> GetVacationRequest(double unitNumber)
        {
            // The connection is opened and disposed inside this method, separately from the
            // DapperDataLayer calls in the caller.
            using (IDbConnection connection = new SqlConnection(ConnectionString))
            {
                var sb = new StringBuilder();

                sb.AppendLine("SELECT ");
                sb.AppendLine("vacReq.EmployeeId,");
                sb.AppendLine("emp.Name AS EmployeeNameEN,");
                sb.AppendLine("emp.Arabic_Name AS EmployeeNameAR,");
                sb.AppendLine("emp.LocationCode,");
                sb.AppendLine("emp.GeneralTypeCode,");
                sb.AppendLine("vacReq.Comment,");
                sb.AppendLine("CASE ");
                // An integer language value of 1 selects the Arabic user and mission-place names.
                // Any other value selects the English names.
                sb.AppendLine("WHEN @LanguageId = 1 THEN secUser.Arabic_Name ");
                sb.AppendLine("ELSE secUser.Name ");
                sb.AppendLine("END AS AddedByUserName,");
                sb.AppendLine("vacReq.AddDate,");
                sb.AppendLine("vacReq.AddDateHijri,");
                sb.AppendLine("emp.HiringDate,");
                sb.AppendLine("emp.ContractExpireDate,");
                // Department and Position are aliased onto model properties that hold codes at
                // this point. The caller later replaces them with names.
                sb.AppendLine("emp.DepartmentCode as Department,");
                sb.AppendLine("emp.SectionCode,");
                sb.AppendLine("emp.PositionCode as Position,");
                sb.AppendLine("emp.CityCode,");
                sb.AppendLine("vacType.Arabic_Name AS VacationTypeName,");
                sb.AppendLine("vacType.Abbreviation AS VacationTypeCode,");
                sb.AppendLine("vacReq.DaysCount,");
                sb.AppendLine("vacReq.FromDate as VacationFromDate,");
                sb.AppendLine("vacReq.FromDateHijri,");
                sb.AppendLine("vacReq.ToDate as VacationToDate,");
                sb.AppendLine("vacReq.ToDateHijri,");
                sb.AppendLine("vacReq.ReplacementEmployeeCode,");
                sb.AppendLine("vacReq.VacationTypeId,");
                sb.AppendLine("emp.Mobile,");
                sb.AppendLine("emp.ArabicFullAddress as Address,");
                sb.AppendLine("vacReq.TrackCode,");
                sb.AppendLine("vacReq.Canceled,");
                sb.AppendLine("vacReq.IsHaveDisclaimer,");
                sb.AppendLine("emp.IdNumber,");
                sb.AppendLine("vacReq.UnitNumber,");
                sb.AppendLine("vacType.Name AS VacationTypeNameEN,");
                sb.AppendLine("vacReq.MainType,");
                sb.AppendLine("emp.SpecialID,");
                sb.AppendLine("CASE  WHEN @LanguageId = 1 THEN mp.Arabic_Name ELSE mp.Name END AS MissionPlace");
                // The three inner joins drop any request whose employee, adding user or vacation
                // type row is missing. The left join leaves MissionPlace null when no place is
                // set.
                sb.AppendLine("FROM dbo.WF_VacationRequest vacReq");
                sb.AppendLine("INNER JOIN dbo.Employees emp ON vacReq.EmployeeId = emp.EmployeeCode");
                sb.AppendLine("INNER JOIN dbo.SecurityUser secUser ON vacReq.AddBy = secUser.SecurityUserCode");
                sb.AppendLine("INNER JOIN dbo.VacationType vacType ON vacReq.VacationTypeId = vacType.VacationCode");
                sb.AppendLine("left outer Join dbo.WF_MissionPlace mp on vacReq.MissionPlaceCode = mp.MissionPlaceCode");
                sb.AppendLine("WHERE vacReq.UnitNumber = @UnitNumber;");

                // Dapper maps the columns to VacationRequestReportModel properties by name, so
                // renaming an alias changes which property is filled.
                List<VacationRequestReportModel> vacation = connection.Query<VacationRequestReportModel>(sb.ToString(), new
                {
                    UnitNumber = unitNumber,
                    LanguageId = (int)LanguageId
                }).ToList();
                return vacation;
            }
        }
        /// <summary>
        /// Returns the completed signatures of one request, only when the request has
        /// DepartmentApproval = 1, and only for signatures that have both a date and a time.
        /// </summary>
        private List<VacationRequestSignatureModel> GetVacationSignature(long id)
        {
            using (IDbConnection connection = new SqlConnection(ConnectionString))
            {
                // There is no ORDER BY, so the slot each signature lands in within the caller
                // follows the order SQL Server returns the rows.
                var sb = @"select * from WF_VacationRequestSignature s
                join WF_VacationRequest r on s.VacationRequestId = r.VacationRequestId
                where r.DepartmentApproval =1
                and s.SignatureDate is not null
                and  s.SignatureTime is not null
                and s.VacationRequestId = @Id";

                List<VacationRequestSignatureModel> requestsignature = connection.Query<VacationRequestSignatureModel>(sb.ToString(), new
                {
                    Id = id
                }).ToList();
                return requestsignature;

            }
        }
        /// <summary>
        /// Returns the disclaimer signatures whose RequestCode equals the given id, each with a
        /// display name, an approval status name and the signature details.
        /// </summary>
        private List<DisclaimerRequestSignatureModel> GetDisclaimerRequestSignatures(int id)
        {
            using (var connection = new SqlConnection(ConnectionString))
            {


                StringBuilder sb = new StringBuilder();

                // DisplayUserName of request type 1 decides whether the employee's name or the
                // security user's own name follows the login name. If no such row exists, the
                // variable stays NULL and the security user's name is used.
                sb.AppendLine("DECLARE @displayUserName TINYINT;");
                sb.AppendLine("SELECT @displayUserName = DisplayUserName");
                sb.AppendLine("FROM WF_RequestType");
                sb.AppendLine("WHERE RequestTypeId = CAST(1 AS INT);");
                sb.AppendLine("SELECT ");
                // UserName is built as the login, a dash, then a name in the chosen language. With
                // default SQL Server settings, a NULL name makes the whole value NULL.
                sb.AppendLine("su.UserName + N' - ' + ");
                sb.AppendLine("CASE ");
                sb.AppendLine("WHEN @Language = 1 ");
                sb.AppendLine("THEN CASE ");
                sb.AppendLine("WHEN @displayUserName = 1 ");
                sb.AppendLine("THEN e.Arabic_Name ");
                sb.AppendLine("ELSE su.Arabic_Name ");
                sb.AppendLine("END ");
                sb.AppendLine("ELSE CASE ");
                sb.AppendLine("WHEN @displayUserName = 1 ");
                sb.AppendLine("THEN e.Name ");
                sb.AppendLine("ELSE su.Name ");
                sb.AppendLine("END ");
                sb.AppendLine("END AS UserName, ");
                sb.AppendLine("CASE ");
                sb.AppendLine("WHEN @Language = 1 ");
                sb.AppendLine("THEN rs.RequestStatusName ");
                sb.AppendLine("ELSE rs.RequestStatusNameEn ");
                sb.AppendLine("END AS ApprovalName, ");
                sb.AppendLine("drs.SignatureDate,");
                sb.AppendLine("drs.SignatureDateHijri,");
                sb.AppendLine("drs.SignatureTime,");
                sb.AppendLine("drs.SignatureComment,");
                sb.AppendLine("drs.UserCode,");
                sb.AppendLine("drs.SignatureCommentInverse ");
                sb.AppendLine("FROM WF_DisclaimerRequestSignature drs ");
                sb.AppendLine("INNER JOIN SecurityUser su ON drs.UserCode = su.SecurityUserCode ");
                // The left join keeps security users without an employee row, but their employee
                // name columns are then NULL.
                sb.AppendLine("LEFT JOIN Employees e ON su.EmployeeCode = e.EmployeeCode ");
                // The inner join to WF_RequestStatus drops any signature whose Approved value has
                // no status row.
                sb.AppendLine("INNER JOIN WF_RequestStatus rs ON drs.Approved = rs.RequestStatusId ");
                sb.AppendLine("WHERE drs.RequestCode = @Id;");


                List<DisclaimerRequestSignatureModel> requestDefination = connection.Query<DisclaimerRequestSignatureModel>(sb.ToString(), new
                {
                    Id = id,
                    Language = (int)LanguageId
                }).ToList();

                return requestDefination;
            }
        }
        /// <summary>
        /// Returns the VacationCollectCode of a vacation type, or 0 when the type is not found,
        /// since FirstOrDefault on a byte yields 0.
        /// </summary>
        private byte GetVacationCollectCode(byte vacationCode)
        {
            using (IDbConnection connection = new SqlConnection(ConnectionString))
            {
                var sb = "select VacationCollectCode from VacationType where VacationCode = @VacationCode";

                var VacationCollectCode = connection.Query<byte>(sb.ToString(), new
                {
                    VacationCode = vacationCode
                }).FirstOrDefault();

                return VacationCollectCode;
            }
        }
    }
}
