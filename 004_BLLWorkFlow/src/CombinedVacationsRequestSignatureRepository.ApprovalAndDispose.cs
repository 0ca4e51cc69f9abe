/*
 * Applies one signer's decision on a combined vacation request to every vacation request sharing
 * its unit number, and releases the shared _dbContext when disposed. The update method loads the
 * combined request and its track, collects the matching request ids, then branches on the approval
 * value. On approval it may also mark the request named by CancelRequestNumber as canceled. All
 * edits are written together by one SaveChanges, whose count is added to OperationResult.
 */
using BLL.Base;
using DAL.WorkFlow;
using Models.Base;
using Models.WorkFlow;
using System;
using System.Data.SqlClient;
using System.Linq;

namespace BLL.WorkFlow
{
    public partial class CombinedVacationsRequestSignatureRepository : BaseRepository, IWorkFlowSignatureRepository
    {
        #region IDisposable Support

        public void UdatetApprovalRequest(CombinedVacationsRequestSignatureModel model)
        {
            CombinedVacationsRequestRepository combinedVacationsRequestRepository = new CombinedVacationsRequestRepository(ConnectionString, Languages.Ar);
            // Loaded before branching because the approve path reads its TrackCode and
            // IsHaveDisclaimer.
            CombinedVacationsRequestModel combinedVacationsRequestModel =combinedVacationsRequestRepository.GetBylongId(model.UnitNumber);

            // Only ids are collected here; each loop below fetches its entity again with Single.
            var requestList = _dbContext.WF_VacationRequest.Where(w => w.UnitNumber == model.UnitNumber).Select(p => p.VacationRequestId).ToList();
            

            // A rejection marks every request in the unit as rejected and cancels nothing.
            if (model.Approved == (byte)ApprovalTypeEnum.Reject)
            {
                foreach (var item in requestList)
                {
                    var entity = _dbContext.WF_VacationRequest.Single(p => p.VacationRequestId == item);
                    entity.DepartmentApproval = (byte)ApprovalTypeEnum.Reject;
                    _dbContext.Entry(entity).State = System.Data.Entity.EntityState.Modified;
                }
            }
            else if (model.Approved == (byte)ApprovalTypeEnum.Approve)
            {
                TrackRepository trackRepository = new TrackRepository(ConnectionString, Languages.Ar);
                Models.WorkFlow.TrackModel track = trackRepository.GetById(combinedVacationsRequestModel.TrackCode);
                // True when a signature row exists for this request with a Turn other than 1; when
                // none exists, approval completes at once for the whole unit.
                bool isHaveTrack = _dbContext.WF_VacationRequestSignature.Any(x =>
                    x.VacationRequestId == model.VacationRequestId && x.Turn != 1);
                if (!isHaveTrack)
                {
                    foreach (var item in requestList)
                    {
                        var entity = _dbContext.WF_VacationRequest.Single(p => p.VacationRequestId == item);
                        entity.DepartmentApproval = (byte)ApprovalTypeEnum.Approve;
                        // The signer's disclaimer choice is copied only when the combined request
                        // has no disclaimer yet.
                        if (!combinedVacationsRequestModel.IsHaveDisclaimer)
                             entity.IsHaveDisclaimer = model.AddTrackDisclaimer;
                        _dbContext.Entry(entity).State = System.Data.Entity.EntityState.Modified;
                        CancelVacationRequest(entity);
                    }
                    
                }
                else if (!track.IsOrdered && model.StepNumber > 0)
                {
                   var AllUserMustApprov = _dbContext.ConfigParameters.Where(w => w.ConfigKey == "WFAllUserMustApprove").Select(a => a.ConfigValue).FirstOrDefault();
                    if (!string.IsNullOrEmpty(AllUserMustApprov) && !Convert.ToBoolean(AllUserMustApprov))
                    {
                        foreach (var item in requestList)
                        {
                            var entity = _dbContext.WF_VacationRequest.Single(p => p.VacationRequestId == item);
                            entity.DepartmentApproval = (byte)ApprovalTypeEnum.Approve;
                            _dbContext.Entry(entity).State = System.Data.Entity.EntityState.Modified;
                            CancelVacationRequest(entity);
                        }
                    }
                }
            }

            // Runs for every approval value, so a value that is neither reject nor approve still
            // saves, with nothing modified.
            _dbContext.ChangeTracker.DetectChanges();
            OperationResult += _dbContext.SaveChanges();
        }

        /// <summary>
        /// For a request with MainType 1 that names a CancelRequestNumber, flags that referenced
        /// request as canceled; the change is written by the caller's SaveChanges.
        /// </summary>
        private void CancelVacationRequest(WF_VacationRequest vacationRequest)
        {
            if (vacationRequest.MainType == 1 && vacationRequest.CancelRequestNumber.HasValue)
            {
                var entity = _dbContext.WF_VacationRequest.Single(p => p.VacationRequestId == vacationRequest.CancelRequestNumber);
                entity.Canceled = true;
                _dbContext.Entry(entity).State = System.Data.Entity.EntityState.Modified;
            }
        }

        // This code added to correctly implement the disposable pattern.
        // Protected implementation of Dispose pattern.
        protected virtual void Dispose(bool disposing)
        {
            // The _disposed flag makes repeated Dispose calls do nothing.
            if (!_disposed)
            {
                // Only a disposing call releases the context.
                if (disposing)
                {
                    _dbContext.Dispose();
                }

                _disposed = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
