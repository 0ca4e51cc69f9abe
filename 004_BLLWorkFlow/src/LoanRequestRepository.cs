/*
 * Reads and writes loan requests through an Entity Framework context, mapping between entities and
 * models with AutoMapper, and answers the limit checks on new requests. Add, Edit and Delete end
 * with SaveChanges and store its return in OperationResult, so that field reflects the last write.
 * Attached files live in a separate table keyed by RequestId with request type code 9, and every
 * read, replace and delete of them filters on that pair. In the counting checks,
 * department-rejected requests never count, and most also skip closed requests and main types
 * other than Add.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using AutoMapper;
using BLL.Base;
using DAL.WorkFlow;
using Models.Base;
using Models.WorkFlow;
using SSTArchitectureBase.ExtensionMethods;

namespace BLL.WorkFlow
{
    public partial class LoanRequestRepository : BaseRepository, IRepository<LoanRequestModel, long>, IDisposable
    {
        /// <summary>
        /// Loads the request with its track, signatures and split details in one query; Single
        /// throws when no request has this id. The files come from a second query on RequestId and
        /// type code 9. After mapping, the track name is set by language: Arabic selects TrackName,
        /// any other language TrackNameEn.
        /// </summary>
        public LoanRequestModel GetById(long id)
        {
            var loanRequest = _dbContext.WF_LoanRequest
                .Include(p => p.WF_Track)
                .Include(p => p.WF_LoanRequestSignature)
                .Include(p => p.WF_LoanRequestSplitDetail)
                .Single(p => p.LoanRequestId == id);
            var loanRequestModel = Mapper.Map<WF_LoanRequest, LoanRequestModel>(loanRequest);
            
            //get files of this request
            loanRequestModel.RequestsFiles = _dbContext.WF_RequestsFile
                .Where(w => w.RequestId == loanRequestModel.LoanRequestId && w.RequestTypeCode == 9)
                .Select(s => new RequestsFileModel
                {
                    RequestFileCode = s.RequestFileCode,
                    RequestId = s.RequestId,
                    FileName = s.FileName,
                    RequestTypeCode = s.RequestTypeCode
                }).ToList();
            loanRequestModel.TrackName = LanguageId == Languages.Arabic
                ? loanRequest.WF_Track.TrackName
                : loanRequest.WF_Track.TrackNameEn;
            return loanRequestModel;
        }

        #region get LoanRequestSplitDetail
        /// <summary>
        /// An unknown id gives an empty list, not an error.
        /// </summary>
        public List<LoanRequestSplitDetailModel> GetLoanRequestSplitDetail(long id)
        {
            var loanRequestSplitDetail = _dbContext.WF_LoanRequestSplitDetail.Where(p => p.LoanRequestId == id).ToList();
            var loanRequestSplitDetailModel =
                Mapper.Map<List<WF_LoanRequestSplitDetail>, List<LoanRequestSplitDetailModel>>(loanRequestSplitDetail);
            return loanRequestSplitDetailModel;
        }
        #endregion

        #region get loan for log
        /// <summary>
        /// Includes only signatures, so the returned model gets no track name or files.
        /// </summary>
        public LoanRequestModel GetByIdForlogData(long id)
        {
            var loanRequest = _dbContext.WF_LoanRequest.Include(p => p.WF_LoanRequestSignature).Single(p => p.LoanRequestId == id);
            var loanRequestModel = Mapper.Map<WF_LoanRequest, LoanRequestModel>(loanRequest);
            return loanRequestModel;
        }
        #endregion

        #region Actions
        /// <summary>
        /// The request is saved before the files because the first SaveChanges is what puts a
        /// database-generated LoanRequestId on the entity, and each file row then takes that id.
        /// With files, OperationResult keeps only the second save's count.
        /// </summary>
        public long Add(LoanRequestModel model)
        {
            WF_LoanRequest loanRequest = Mapper.Map<LoanRequestModel, WF_LoanRequest>(model);
            _dbContext.WF_LoanRequest.Add(loanRequest);
            OperationResult = _dbContext.SaveChanges();
            //اضافة المرفقات
            if (model.RequestsFiles != null && model.RequestsFiles.Count > 0)
            {
                //تحويل الصور
                List<WF_RequestsFile> requestsFiles = Mapper.Map<List<RequestsFileModel>, List<WF_RequestsFile>>(model.RequestsFiles);
                requestsFiles.ForEach(p => p.RequestId = loanRequest.LoanRequestId);
                _dbContext.WF_RequestsFile.AddRange(requestsFiles);
                OperationResult = _dbContext.SaveChanges();
            }
            return loanRequest.LoanRequestId;
        }

        /// <summary>
        /// SetValues copies the model properties whose names match the tracked entity onto it.
        /// Split details and files are not matched row by row: all old ones are removed and the
        /// model's are added, and everything is committed by one SaveChanges.
        /// </summary>
        public void Edit(LoanRequestModel model)
        {
            var loanRequest = _dbContext.WF_LoanRequest.Include(x => x.WF_LoanRequestSplitDetail).Single(p => p.LoanRequestId == model.LoanRequestId);
            _dbContext.Entry(loanRequest).CurrentValues.SetValues(model);

            //delete loanRequestSplitDetail from database
            _dbContext.WF_LoanRequestSplitDetail.RemoveRange(loanRequest.WF_LoanRequestSplitDetail);
            //add loanRequestSplitDetail
            var loanRequestSplitDetailTemp = Mapper.Map<ICollection<LoanRequestSplitDetailModel>, ICollection<WF_LoanRequestSplitDetail>>(model.LoanRequestSplitDetail);
            // Adding through the navigation collection lets the new details take this request's
            // key on save without setting LoanRequestId by hand.
            foreach (var item in loanRequestSplitDetailTemp)
                loanRequest.WF_LoanRequestSplitDetail.Add(item);

            //حذف المرقفات القديمة ثم اعادة ادخالها من جديد
            var files = _dbContext.WF_RequestsFile.Where(p => p.RequestId == model.LoanRequestId && p.RequestTypeCode == 9).ToList();
            if (files != null && files.Count > 0)
            {
                _dbContext.WF_RequestsFile.RemoveRange(files);
            }
            //اضافة المرفقات
            if (model.RequestsFiles != null && model.RequestsFiles.Count > 0)
            {
                //تحويل الصور
                List<WF_RequestsFile> requestsFiles = Mapper.Map<List<RequestsFileModel>, List<WF_RequestsFile>>(model.RequestsFiles);
                requestsFiles.ForEach(p => p.RequestId = loanRequest.LoanRequestId);
                _dbContext.WF_RequestsFile.AddRange(requestsFiles);
            }
            _dbContext.ChangeTracker.DetectChanges();
            OperationResult = _dbContext.SaveChanges();
            // SaveChanges returns zero when nothing differed; forcing 1 makes an unchanged edit
            // report like a changed one.
            if (OperationResult == 0) OperationResult = 1;
        }

        /// <summary>
        /// Deleting a cancel request reopens the request it cancelled, found through
        /// CancelRequestNumber, when that row still exists. Split details, signatures and type-9
        /// files are removed before the request itself, all in one SaveChanges.
        /// </summary>
        public void Delete(long id)
        {
            //get loan that will be deleted
            var loanRequestModel = _dbContext.WF_LoanRequest
                .Include(p => p.WF_LoanRequestSignature)
                .Include(p => p.WF_LoanRequestSplitDetail)
                .Single(p => p.LoanRequestId == id);

            if (loanRequestModel.MainType == (int)LoanMainTypeEnum.Cancel)
            {
                var loan = _dbContext.WF_LoanRequest.SingleOrDefault(p => p.LoanRequestId == loanRequestModel.CancelRequestNumber);
                if (loan != null)
                {
                    loan.Closed = false;
                    _dbContext.Entry(loan).State = EntityState.Modified;
                }
            }
            _dbContext.WF_LoanRequestSplitDetail.RemoveRange(loanRequestModel.WF_LoanRequestSplitDetail);
            _dbContext.WF_LoanRequestSignature.RemoveRange(loanRequestModel.WF_LoanRequestSignature);

            var files = _dbContext.WF_RequestsFile.Where(p => p.RequestId == id && p.RequestTypeCode == 9).ToList();
            if (files != null && files.Count > 0)
                _dbContext.WF_RequestsFile.RemoveRange(files);

            _dbContext.WF_LoanRequest.Remove(loanRequestModel);
            OperationResult = _dbContext.SaveChanges();
        }

        /// <summary>
        /// Unlike Add, saves no attachments; the returned id is the one filled in on save.
        /// </summary>
        public long CancelLoan(LoanRequestModel model)
        {
            WF_LoanRequest loanRequest = Mapper.Map<LoanRequestModel, WF_LoanRequest>(model);
            _dbContext.WF_LoanRequest.Add(loanRequest);
            OperationResult = _dbContext.SaveChanges();
            return loanRequest.LoanRequestId;
        }

        #endregion

        /// <summary>
        /// Works only on the list passed in, not the database. A duplicate is another open,
        /// non-rejected Add request of the same employee with exactly the same RequestDate;
        /// DateTime equality includes the time, so two requests on one day at different times do
        /// not match. A model with a LoanRequestId leaves that request out, so an edit does not
        /// clash with itself.
        /// </summary>
        public bool CheckDuplicateLoanRequest(LoanRequestModel model, List<LoanRequestModel> employeeRequests)
        {
            int result = employeeRequests.Count(p =>
                p.EmployeeId == model.EmployeeId &&
                (!model.LoanRequestId.HasValue || p.LoanRequestId != model.LoanRequestId) &&
                p.RequestDate == model.RequestDate &&
                p.DepartmentApproval != (int)DepartmentApprovalEnum.Reject &&
                p.Closed != true &&
                p.MainType == (int)LoanMainTypeEnum.Add);
            return result > 0;
        }

        /// <summary>
        /// Disposes the context only on the Dispose path and only once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _dbContext.Dispose();
                }
            }
            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #region client side methods

        public List<LoanRequestModel> GetEmployeeLoanRequests(int employeeId)
        {
            var loanRequests = _dbContext.WF_LoanRequest.Where(p => p.EmployeeId == employeeId).ToList();
            return Mapper.Map<List<WF_LoanRequest>, List<LoanRequestModel>>(loanRequests);
        }

        /// <summary>
        /// التحقق من عدد المرات المسموحة بالاقتراض خلال شهر
        /// </summary>
        /// <param name="employeeId"></param>
        /// <param name="requestDate"></param>
        /// <returns></returns>
        public int GetEmployeeLoanMonthlyRequestPerMonth(int employeeId, DateTime requestDate, long? loanRequestId)
        {
            // Builds a half-open window over the calendar month of requestDate: a request on the
            // 15th of December gives from the 1st of December up to, not including, the 1st of
            // January of the next year, since AddMonths rolls the year over.
            var dtFromDate = new DateTime(requestDate.Year, requestDate.Month, 1);
            requestDate = requestDate.AddMonths(1);
            var dtToDate = new DateTime(requestDate.Year, requestDate.Month, 1);
            // Counts open, non-rejected monthly Add loans in the window, leaving out loanRequestId
            // when given. TruncateTime drops the time in SQL, so a request late on the last day
            // still falls inside.
            var result = _dbContext.WF_LoanRequest
                .Where(p => p.DepartmentApproval != (int)DepartmentApprovalEnum.Reject)
                .Where(p => p.EmployeeId == employeeId)
                .Where(p => p.LoanTypeCode == (int)LoanTypeEnum.Monthly)
                .Where(p => !loanRequestId.HasValue || p.LoanRequestId != loanRequestId)
                .Where(p => p.Closed != true)
                .Where(p => p.MainType == (int)LoanMainTypeEnum.Add)
                .Where(p => DbFunctions.TruncateTime(p.RequestDate) >= dtFromDate)
                .Where(p => DbFunctions.TruncateTime(p.RequestDate) < dtToDate).Count();
            return result;
        }

        /// <summary>
        /// Same count over the calendar year of requestDate; with no request id, a request being
        /// edited counts itself.
        /// </summary>
        public int GetEmployeeLoanMonthlyRequestPerYear(int employeeId, DateTime requestDate)
        {

            var dtFromDate = new DateTime(requestDate.Year, 1, 1);
            requestDate = requestDate.AddYears(1);
            var dtToDate = new DateTime(requestDate.Year, 1, 1);
            var result = _dbContext.WF_LoanRequest
                .Where(p => p.DepartmentApproval != (int)DepartmentApprovalEnum.Reject)
                .Where(p => p.EmployeeId == employeeId)
                .Where(p => p.LoanTypeCode == (int)LoanTypeEnum.Monthly)
                .Where(p => p.Closed != true)
                .Where(p => p.MainType == (int)LoanMainTypeEnum.Add)
                .Where(p => DbFunctions.TruncateTime(p.RequestDate) >= dtFromDate)
                .Where(p => DbFunctions.TruncateTime(p.RequestDate) < dtToDate).Count();
            return result;
        }

        /// <summary>
        /// التحقق من توفر دور او مدة راحة بين طلب اقتراض و اخر
        /// </summary>
        /// <param name="repeatLoanType"></param>
        /// <param name="numberRepeat"></param>
        /// <param name="loanRequest"></param>
        /// <param name="validRequestDate"></param>
        /// <returns></returns>
        public bool CheckEmployeeHaveRepeatLoan(int repeatLoanType, int? numberRepeat, LoanRequestModel loanRequest,
            out DateTime? validRequestDate)
        {
            //get employee  approved requests
            validRequestDate = null;
            // Reads the employee's open, non-rejected cumulative requests with main type 0, newest
            // first, without the request being edited. True means the rule blocks the new request;
            // for rest periods validRequestDate then holds the earliest allowed date.
            var loanRequests = _dbContext.WF_LoanRequest
                .Where(p => p.LoanTypeCode == (int)LoanTypeEnum.Cumulative)
                .Where(p => p.DepartmentApproval != (int)DepartmentApprovalEnum.Reject)
                .Where(p => p.EmployeeId == loanRequest.EmployeeId)
                .Where(p => p.Closed != true)
                .Where(p => p.MainType == 0)
                .WhereIf(loanRequest.LoanRequestId.HasValue, p => p.LoanRequestId != loanRequest.LoanRequestId)
                .OrderByDescending(x => x.RequestDate)
                .ToList();
            if (loanRequests.Count == 0) return false;

            //check if employee have exactly one request and repeat type is take role
            if (repeatLoanType == (int)RepeatLoanTypeEnums.TakeRole && loanRequests.Count == 1)
                return true;
            // Under TakeRole, reaching here means two or more requests; no rest date is set for
            // that type, so it ends in false.
            var lastLoan = loanRequests.FirstOrDefault();
            var lastRequestDate = lastLoan.RequestDate;
            if (repeatLoanType == (int)RepeatLoanTypeEnums.YearlyRest)  //check rest per years
                validRequestDate = lastRequestDate.AddYears(numberRepeat ?? 0);

            // Example: last request on the 1st of March, MonthlyRest, numberRepeat 6 gives the 1st
            // of September; a request on the 1st of August returns true, one on the 1st of October
            // false. A null numberRepeat adds nothing.
            if (repeatLoanType == (int)RepeatLoanTypeEnums.MonthlyRest)   //check rest per months
                validRequestDate = lastRequestDate.AddMonths(numberRepeat ?? 0);
            //check range for request date work or not with available date
            if (validRequestDate != null && validRequestDate > loanRequest.RequestDate)
                return true;
            // Repeat types other than the two rest types leave validRequestDate null and end here.
            return false;
        }
        /// <summary>
        /// التحقق من عدد المرات المسموحة بالاقتراض خلال سنة
        /// </summary>
        /// <param name="loanRequest"></param>
        /// <returns></returns>
        public int GetEmployeeLoanAnnualRequestPerYear(LoanRequestModel loanRequest)
        {
            // The window runs from the 1st of January of the request's year up to the 1st of
            // January of the next.
            var dtFromDate = new DateTime(loanRequest.RequestDate.Year, 1, 1);
            // Like the other limit checks, this count skips closed requests and non-Add
            // main types. Comparing with a null LoanRequestId turns into an SQL comparison that
            // may match no rows, depending on null handling.
            var dtToDate = new DateTime(loanRequest.RequestDate.AddYears(1).Year, 1, 1);
            var result = _dbContext.WF_LoanRequest
                .Where(p => p.DepartmentApproval != (int)DepartmentApprovalEnum.Reject)
                .Where(p => p.EmployeeId == loanRequest.EmployeeId)
                .Where(p => p.LoanRequestId != loanRequest.LoanRequestId)
                .Where(p => p.LoanTypeCode == (int)LoanTypeEnum.Cumulative)
                .Where(p => p.Closed != true)
                .Where(p => p.MainType == (int)LoanMainTypeEnum.Add)
                .Where(p => DbFunctions.TruncateTime(p.RequestDate) >= dtFromDate)
                .Where(p => DbFunctions.TruncateTime(p.RequestDate) < dtToDate).Count();
            return result;
        }


        /// <summary>
        /// التحقق من عدد المرات التي كان فيها الموظف كفيل خلال سنة
        /// </summary>
        /// <param name="guaranteeId"></param>
        /// <returns></returns>
        public int GetGuaranteeLoanAnnualCountPerYear(int guaranteeId)
        {
            // The window is the current year from the clock, not a request date, and closed
            // requests and non-Add main types still count.
            var dtFromDate = new DateTime(DateTime.Now.Year, 1, 1);
            var dtToDate = new DateTime(DateTime.Now.Year + 1, 1, 1);
            var result = _dbContext.WF_LoanRequest
                .Where(p => p.DepartmentApproval != (int)DepartmentApprovalEnum.Reject)
                .Where(p => p.GuarantorCode == guaranteeId)
                .Where(p => p.LoanTypeCode == (int)LoanTypeEnum.Cumulative)
                .Where(p => DbFunctions.TruncateTime(p.RequestDate) >= dtFromDate)
                .Where(p => DbFunctions.TruncateTime(p.RequestDate) < dtToDate).Count();
            return result;
        }

        /// <summary>
        /// التحقق من وجود موظف بصفة كفيل في اي طلب  حالي
        /// </summary>
        /// <param name="loanRequestId"></param>
        /// <param name="employeeId"></param>
        /// <param name="requestDate"></param>
        /// <returns></returns>
        public bool EmployeeIsGuarantee(long? loanRequestId, int employeeId, DateTime requestDate)
        {
            // A guarantee counts as current while the guaranteed loan runs: its end is RequestDate
            // plus NumberOfInstallments months. Example: dated the 1st of January with 12
            // installments, it ends on the 1st of January of the next year, and any requestDate up
            // to that returns true. Closed state and main type are not filtered.
            var loanRequests = _dbContext.WF_LoanRequest
                .Where(p => p.DepartmentApproval !=(int) DepartmentApprovalEnum.Reject)
                .Where(p => p.GuarantorCode == employeeId)
                .Where(p => p.LoanTypeCode == (int)LoanTypeEnum.Cumulative)
                .Where(p => loanRequestId == null || p.LoanRequestId != loanRequestId).ToList();

            foreach (var item in loanRequests)
            {
                var numberOfInstallments = (int)item.NumberOfInstallments;
                var requestDateEnd = item.RequestDate.AddMonths(numberOfInstallments);
                if (requestDateEnd >= requestDate)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Removes only the request's signatures; the request row stays.
        /// </summary>
        public void DeleteRequestSig(long id)
        {
            var loanRequestModel = _dbContext.WF_LoanRequest.Include(p => p.WF_LoanRequestSignature).Single(p => p.LoanRequestId == id);
            _dbContext.WF_LoanRequestSignature.RemoveRange(loanRequestModel.WF_LoanRequestSignature);
            OperationResult = _dbContext.SaveChanges();
        }
        #endregion
    }
}
