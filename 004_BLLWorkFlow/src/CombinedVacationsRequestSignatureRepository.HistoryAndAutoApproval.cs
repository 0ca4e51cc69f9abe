/*
 * Reads a filtered vacation-request history for one employee and records auto-approval signatures
 * on vacation request signatures. The history is one query over WF_VacationRequest, and each row's
 * date range is widened to the earliest start and latest end among requests sharing its unit
 * number. Auto-approval gives each signature id its own transaction scope. It copies the incoming
 * signature fields, maps the entity to a combined model carrying the parent request's unit number,
 * and saves it. When the request has a disclaimer and department approval 1, it also saves
 * disclaimer signatures, committing only if that step succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using AutoMapper;
using BLL.Base;
using BLL.Common;
using BLL.Personal;
using DAL.WorkFlow;
using Models.Common;
using Models.Personal;
using Models.WorkFlow;
using SSTWeb.Helper;
using System.Data.SqlClient;
using System.Data;
using System.Linq;
using System.Transactions;

namespace BLL.WorkFlow
{
    public partial class CombinedVacationsRequestSignatureRepository : BaseRepository, IWorkFlowSignatureRepository
    {
        #region Action Methods

        public List<EmployeeRequestHistoryModel> GetVacationRequestHistory(HistorySearch searchHistoryModel, int id)
        {
            var empCode = _dbContext.SecurityUsers.Where(p => p.SecurityUserCode == searchHistoryModel.SrchUserId)
                .Select(p => p.EmployeeCode).AsQueryable();
            var selectedEmployeesQuery = _dbContext.SecurityUserEmployees
                .Where(p => p.SecurityUserCode == searchHistoryModel.SrchUserId)
                .Select(p => p.EmployeeCode).AsQueryable();

            // A null from or to date drops that bound. A null status keeps every
            // DepartmentApproval except 0; for example, rows with 1 and 2 stay and rows with 0 are
            // excluded. A given status keeps only exact matches.
            var result = _dbContext.WF_VacationRequest
                .Where(p =>
                    (searchHistoryModel.SrchHistoryFromDate == null || p.AddDate >= searchHistoryModel.SrchHistoryFromDate)
                    && (searchHistoryModel.SrchHistoryToDate == null || p.AddDate <= searchHistoryModel.SrchHistoryToDate)
                    && (p.EmployeeId == searchHistoryModel.HistoryEmployeeId)
                    && (searchHistoryModel.SrchHistoryResultStatus == null
                        ? p.DepartmentApproval != 0
                        : p.DepartmentApproval == searchHistoryModel.SrchHistoryResultStatus)).Select(p =>
                    new EmployeeRequestHistoryModel()
                    {
                        EmployeeCode = p.EmployeeId,
                        RequestDate = p.AddDate,
                        DepartmentApproval = p.DepartmentApproval,
                        DepartmentApprovalName = (int)LanguageId == 1
                            ? p.DepartmentApprovalStatus.RequestStatusName
                            : p.DepartmentApprovalStatus.RequestStatusNameEn,
                        FromDate = _dbContext.WF_VacationRequest.Where(w => w.UnitNumber == p.UnitNumber)
                            .Select(e => e.FromDate).Min(),
                        ToDate = _dbContext.WF_VacationRequest.Where(w => w.UnitNumber == p.UnitNumber)
                            .Select(e => e.ToDate).Max()
                    });
            // ToList runs the query with its Min and Max subqueries, so the per-unit date spans
            // come back in the same result set.
            return result.ToList();
        }
        #endregion


        #region SaveActionMethods

        public void AutoApprovedSignature(List<long> signatureIdz, RequestSignature signature)
        {
            foreach (var signatureId in signatureIdz)
            {
                // Each id gets a separate scope, so a failure rolls back only that signature and
                // the loop moves on to the next id.
                using (var scope = new TransactionScope(TransactionScopeOption.Required))
                {
                    try
                    {
                        // Stays true unless the disclaimer step reports failure, which leaves the
                        // scope uncompleted.
                        var result = true;
                        // If no row matches, this is null and the next assignment throws; the
                        // catch logs it and the scope rolls back.
                        var requestSignature =
                            _dbContext.WF_VacationRequestSignature.Where(p =>
                                p.VacationRequestSignatureId == signatureId).FirstOrDefault();

                        requestSignature.SignatureDate = signature.SignatureDate;
                        requestSignature.SignatureTime = signature.SignatureTime;
                        requestSignature.SignatureDateHijri = signature.SignatureDateHijri;
                        requestSignature.Turn = signature.Turn;
                        requestSignature.Approved = signature.Approved;
                        requestSignature.SignatureComment = signature.SignatureComment;

                        var otherSignaveRequestIds = new List<int>();

                        // Mapping happens after the copy so the model carries the new signature
                        // values.
                        var combimedVacationSignatureModel = Mapper.Map<WF_VacationRequestSignature, CombinedVacationsRequestSignatureModel>(requestSignature);

                        var vacationRequestModel = GetVacationRequestById(combimedVacationSignatureModel.VacationRequestId);
                        // The unit number comes from the parent request, not from the signature
                        // entity.
                        combimedVacationSignatureModel.UnitNumber = vacationRequestModel.UnitNumber;

                        long combimedVacationSignatureId = 0;
                        SaveSignature(combimedVacationSignatureModel, out combimedVacationSignatureId);

                        string subject = string.Empty;
                        var usersEmpModel = new List<EmployeeModel>();
                        // The disclaimer step fills subject, the employee list and the other
                        // request ids through ref.
                        if (vacationRequestModel.IsHaveDisclaimer && vacationRequestModel.DepartmentApproval == 1)
                        {
                            result = SaveDisclaimerRequestSignatures(vacationRequestModel, true, ref subject,
                                ref usersEmpModel,
                                ref otherSignaveRequestIds);
                        }

                        // Disposing the scope without Complete rolls back the saved signature and
                        // any disclaimer signatures.
                        if (result)
                            scope.Complete();
                    }
                    catch (Exception ex)
                    {
                        // The exception is logged and swallowed, so callers get no failure signal
                        // and the remaining ids are still processed.
                        LogInterface.WriteLog(ex.ToString(), LogInterface.LogCategory.Error,
                            "Save Auto Approved Signature Vacation Request Signature Error", false);
                    }
                }
            }
        }

        private string GetUserName(int userId)
        {
            // An unknown userId makes FirstOrDefault return null, so reading UserName throws.
            return _dbContext.SecurityUsers.FirstOrDefault(x => x.SecurityUserCode == userId).UserName;
        }
        #endregion
    }

}
