/*
 * Reads and writes the signature rows of combined vacation requests through one Entity Framework
 * context per repository instance, with AutoMapper converting between models and entities. Several
 * methods take a unit number that can cover more than one vacation request and look up the request
 * ids under it first. The pending-count overload for general users adds up Dapper counts taken
 * from the client's other branch databases. SaveSignature records a decision on one step, reopens
 * the previous step on a return, or hands the turn onward after an approval, redirecting to a
 * delegate when one applies. It then recurses while consecutive ordered steps belong to the same
 * signer.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Text;
using Dapper;
using DAL.Base45;
using DAL.WorkFlow;
using Models.Base;
using Models.WorkFlow;
using AutoMapper;
using SSTWeb.Helper;
using BLL.Base;

namespace BLL.WorkFlow
{
    public partial class CombinedVacationsRequestSignatureRepository : BaseRepository, IWorkFlowSignatureRepository
    {
        private bool _disposed;

        /// <summary>
        /// Shared by every method of the instance, so entities tracked or modified by one call stay
        /// tracked for later calls until SaveChanges.
        /// </summary>
        private readonly WorkFlowEntities _dbContext;

        public CombinedVacationsRequestSignatureRepository(string connectionString, Languages languageId)
            : base(connectionString, languageId)
        {
            // The context is built from the same connection string passed to the base class, which
            // later feeds the nested repositories created in SaveSignature.
            _dbContext = new WorkFlowEntities(connectionString);
        }

        public void AddRange(List<CombinedVacationsRequestSignatureModel> lstRequestSignatures)
        {
            var Signatures = Mapper.Map<List<CombinedVacationsRequestSignatureModel>, List<WF_VacationRequestSignature>>(lstRequestSignatures);
            _dbContext.WF_VacationRequestSignature.AddRange(Signatures);
            // Assigns rather than adds, so OperationResult holds only this save's affected row
            // count, unlike the other methods, which accumulate with +=.
            OperationResult = _dbContext.SaveChanges();

        }

        /// <summary>
        /// The id is matched against UnitNumber, not VacationRequestId. Only the first request in
        /// the unit that has any signature rows is returned, sorted by StepNumber; null comes back
        /// when the unit has no requests or none of them has signatures.
        /// </summary>
        public List<CombinedVacationsRequestSignatureModel> GetAllByVacationRequest(long id)
        {
            List<long> lstVacationRequestIds = _dbContext.WF_VacationRequest.Where(p => p.UnitNumber == id).Select(p => p.VacationRequestId).ToList();
            // FirstOrDefault yields 0 when the request type row is missing, which selects the
            // employee's names in the projection below.
            byte DisplayUserName = _dbContext.WF_RequestType.Where(p => p.RequestTypeId== (int)RequestType.CombinedVacationRequest).Select(p => p.DisplayUserName).FirstOrDefault();

            foreach (var item in lstVacationRequestIds)
            {
                // One query per request id. The user part is the login name plus a name chosen by
                // language (1 gives Arabic) and by the DisplayUserName flag (0 takes the linked
                // employee's name, anything else the security user's own). For example, English
                // with flag 0 gives the user name, " - ", and then Employee.Name.
                var lstVacationRequests = _dbContext.WF_VacationRequestSignature
                                         .Where(p => p.VacationRequestId == item)
                                         .Select(p => new CombinedVacationsRequestSignatureModel()
                                         {
                                             UserName = (p.SecurityUser.UserName + " - " + ((int)LanguageId == 1 ? (DisplayUserName == (byte)0 ? p.SecurityUser.Employee.Arabic_Name : p.SecurityUser.Arabic_Name) : (DisplayUserName == (byte)0 ? p.SecurityUser.Employee.Name : p.SecurityUser.Name))),
                                             ApprovalName = (int)LanguageId == 1 ? p.WF_RequestStatus.RequestStatusName : p.WF_RequestStatus.RequestStatusNameEn,
                                             EmployeeName = (p.WF_VacationRequest.EmployeeId + " - " + ((int)LanguageId == 1 ? p.WF_VacationRequest.Employee.Arabic_Name : p.WF_VacationRequest.Employee.Name)),
                                             StepNumber = p.StepNumber,
                                             SignatureDate = p.SignatureDate,
                                             SignatureDateHijri = p.SignatureDateHijri,
                                             SignatureTime = p.SignatureTime,
                                             SignatureComment = p.SignatureComment,
                                             SignatureCommentInverse = p.SignatureCommentInverse
                                         }).ToList();
                // An empty list is treated like no match, so the loop moves on to the next request
                // in the unit.
                if (lstVacationRequests.Count > 0)
                {
                    return lstVacationRequests.OrderBy(p => p.StepNumber).ToList();
                }
            }
            return null;
        }

        /// <summary>
        /// Get Ready Combined Vacation Count to Signuture.
        /// </summary>
        public int GetCountByUser(int userId, int requestType = 0)
        {
            // Counts this user's rows that currently hold the turn (Turn 0) on requests whose
            // department and HR approvals are both still waiting.
            var NodeVacationRequestCount = _dbContext.WF_VacationRequestSignature
                                        .Where(p => p.Turn == 0)
                                        .Where(p => p.UserId == userId)
                                        .Where(p => p.WF_VacationRequest.DepartmentApproval == (byte)DepartmentApproval.Waiting)
                                        .Where(p => p.WF_VacationRequest.HRApproval == (byte)HRApproval.Waiting)
                                   .Count();
            return NodeVacationRequestCount;
        }

        /// <summary>
        /// Get Ready Combined Vacation Count to Signuture.
        /// </summary>
        public int GetCountByUser(int userId, string clientCode, int currentBranchId, string appConnectionString)
        {

            #region Node
            var RequestCount = 0;
            // The user code must exist, because FirstOrDefault returns null and the next line
            // reads its properties.
            var user = _dbContext.SecurityUsers.FirstOrDefault(x => x.SecurityUserCode == userId);
            // Only general users linked to a client user code are counted across branches;
            // everyone else gets 0 from this overload.
            if (user.IsGeneral && user.ClientUserCode != null)
            {
                // The SQL is built once and run against each branch database with the same filters
                // as the single-database overload.
                var sbsql = new StringBuilder();
                sbsql.AppendLine("  SELECT COUNT(*) ");
                sbsql.AppendLine("  FROM WF_VacationRequestSignature vrs ");
                sbsql.AppendLine("  INNER JOIN WF_VacationRequest vr ON vrs.VacationRequestId = vr.VacationRequestId ");
                sbsql.AppendLine("  WHERE vrs.Turn =  @Turn ");
                sbsql.AppendLine("  AND vrs.UserId = @UserId ");
                sbsql.AppendLine("  AND vr.DepartmentApproval = @DeptApprovalStatus ");
                sbsql.AppendLine("  AND vr.HRApproval = @HRApprovalStatus ");
                // Picks the client's visible branches other than the current one, so the current
                // database is not included in this sum.
                var BranchesViewModel = DapperDataLayer.Query<BranchViewModel>(appConnectionString, $"SELECT * FROM Branches WHERE IsVisible=1 and [BranchId]!={currentBranchId} and [ClientCode]=@ClientCode", new Dictionary<string, object> { { "ClientCode", clientCode } });

                foreach (var branch in BranchesViewModel)
                {
                    // Each branch is queried independently; any failure in one branch is swallowed
                    // and that branch simply adds nothing to the total.
                    try
                    {

                        // The connection string for the branch database is assembled from the
                        // branch row's server, database name and stored credentials.
                        var subClientConnectionString = "data source=" + branch.ServerName + ";initial catalog=" +
                                                        branch.DatabaseName +
                                                        ";persist security info=True;user id=sst;password=" + branch._password +
                                                        "; MultipleActiveResultSets=True;App=EntityFramework;";
                        // Maps the general user to that branch's own user through the shared
                        // ClientUserCode. If no user matches, FirstOrDefault gives 0 and the
                        // branch is skipped.
                        var subUserId = DapperDataLayer.Query<int>(subClientConnectionString, $"Select SecurityUserCode from SecurityUser where ClientUserCode={user.ClientUserCode} ", null).FirstOrDefault();
                        if (subUserId != 0)
                        {
                            var QueryVariables = new
                            {
                                Turn = 0,
                                UserId = subUserId,
                                DeptApprovalStatus = (int)DepartmentApproval.Waiting,
                                HRApprovalStatus = (int)HRApproval.Waiting
                            };
                            using (var con = new System.Data.SqlClient.SqlConnection(subClientConnectionString))
                            {
                                // QuerySingle expects exactly one row, which COUNT(*) always
                                // returns, so each reachable branch adds its count to the running
                                // total.
                                RequestCount += con.QuerySingle<int>(sbsql.ToString(), QueryVariables);
                            }


                        }
                    }
                    catch (Exception)
                    {
                        //ignore
                    }
                }
            }

            // The total covers only the other branches, not the current database.
            return RequestCount;
            #endregion

        }

        /// <summary>
        /// Update DecimilarTrack Code.
        /// </summary>
        public void UpdateDecimilarTrack(CombinedVacationsRequestSignatureModel model, int empDisclaimerTrack)
        {
            // A nonzero UnitNumber selects every request in that unit; otherwise only the single
            // request given by VacationRequestId is used.
            var id = model.UnitNumber != 0 ? _dbContext.WF_VacationRequest.Where(w => w.UnitNumber == model.UnitNumber).Select(p => p.VacationRequestId).ToList() : _dbContext.WF_VacationRequest.Where(w => w.VacationRequestId == model.VacationRequestId).Select(p => p.VacationRequestId).ToList();
            foreach (var item in id)
            {
                var request = _dbContext.WF_VacationRequest.Single(p => p.VacationRequestId == item);
                request.DisclaimerTrackCode = empDisclaimerTrack;
                request.DisclaimerDepartmentApproval = (byte)DepartmentApproval.Waiting;
                request.IsHaveDisclaimer = true;
                // Each request in the unit gets the same disclaimer track and restarts disclaimer
                // department approval at Waiting.
                _dbContext.Entry(request).State = System.Data.Entity.EntityState.Modified;
            }
            _dbContext.ChangeTracker.DetectChanges();
            // One save covers all requests, and the affected count is added to any earlier result
            // from this instance.
            OperationResult += _dbContext.SaveChanges();
        }

        public List<int> SaveSignature(CombinedVacationsRequestSignatureModel model, out long nextSignId)
        {
            // Convert.ToBoolean returns false for a null value, so a missing config row turns
            // multi-signature off.
            bool isMultiSignatureEnabled = Convert.ToBoolean(_dbContext.ConfigParameters.Where(w => w.ConfigKey == "WFAllowDoMultiSignatureForSameRequest")
                                                                                         .Select(a => a.ConfigValue).FirstOrDefault());
            // Same unit-or-single selection as in UpdateDecimilarTrack.
            var id = model.UnitNumber != 0 ? _dbContext.WF_VacationRequest.Where(w => w.UnitNumber == model.UnitNumber).Select(p => p.VacationRequestId).ToList() : _dbContext.WF_VacationRequest.Where(w => w.VacationRequestId == model.VacationRequestId).Select(p => p.VacationRequestId).ToList();
            foreach (var item in id)
            {
                // Overwrites model.VacationRequestId with a request in the unit that has signature
                // rows. When several do, the last one iterated wins, and the rest of the method
                // works on that request.
                if (_dbContext.WF_VacationRequestSignature.Any(w => w.VacationRequestId == item))
                {
                    model.VacationRequestId = _dbContext.WF_VacationRequestSignature.Where(w => w.VacationRequestId == item).Select(p => p.VacationRequestId).FirstOrDefault();
                }
            }
            nextSignId = 0;
            var notificationViewModel = new List<int>();
            int userId = 0;
            var nextNodeSignature = new WF_VacationRequestSignature();
            var repository = new CombinedVacationsRequestRepository(ConnectionString, Languages.English);
            // The vacation request is fetched by UnitNumber; its TrackCode decides whether steps
            // are ordered, and its AddDate is used for delegation in the unordered branch.
            var vacationRequest = repository.GetBylongId((long)model.UnitNumber);
            var TrackRepository = new TrackRepository(ConnectionString, Languages.English);
            var Tracks = TrackRepository.GetById(vacationRequest.TrackCode);
            #region Node
            // Single throws unless the signature id belongs to the given user, which ties the
            // decision to the signer.
            var vacationRequestSignature = _dbContext.WF_VacationRequestSignature.Single(p => p.VacationRequestSignatureId == model.VacationRequestSignatureId
                                                                                       && p.UserId == model.UserId);
            // The step directly before the current one; it is null at the first step.
            var prvNodeSignature = _dbContext.WF_VacationRequestSignature.SingleOrDefault(p => p.VacationRequestId == model.VacationRequestId && p.StepNumber == (vacationRequestSignature.StepNumber - 1));
            #region return to previous Node
            // A return needs a previous step. Without one it falls to the else branch and is
            // stored as an ordinary decision on the current row.
            if (model.Approved == (byte)ApprovalStatus.Returned && prvNodeSignature != null)
            {
                prvNodeSignature.SignatureCommentInverse = model.SignatureComment;
                // The previous signer gets the turn back (Turn 0 is what GetCountByUser counts as
                // waiting), and their earlier approval is reset to NA; the return comment lands in
                // SignatureCommentInverse.
                prvNodeSignature.Turn = 0;
                prvNodeSignature.Approved = (byte)ApprovalStatus.NA;
                prvNodeSignature.SignatureDate = model.SignatureDate;
                prvNodeSignature.SignatureDateHijri = model.SignatureDateHijri;
                prvNodeSignature.SignatureTime = model.SignatureTime;
                // Turn 2 parks the returning signer's row; the same-level branch below later
                // reopens rows in this state.
                vacationRequestSignature.Turn = 2;
                _dbContext.Entry(prvNodeSignature).State = System.Data.Entity.EntityState.Modified;
                nextSignId = prvNodeSignature.VacationRequestSignatureId;
            }
            #endregion
            else
            {
                // Approved is reset here but overwritten with model.Approved right after the
                // if/else, so both branches end with the submitted decision.
                vacationRequestSignature.SignatureComment = model.SignatureComment;
                vacationRequestSignature.Turn = model.Turn;
                vacationRequestSignature.Approved = (byte)ApprovalStatus.NA;
            }
            vacationRequestSignature.Approved = model.Approved;
            vacationRequestSignature.SignatureDate = model.SignatureDate;
            vacationRequestSignature.SignatureDateHijri = model.SignatureDateHijri;
            vacationRequestSignature.SignatureTime = model.SignatureTime;
            _dbContext.Entry(vacationRequestSignature).State = System.Data.Entity.EntityState.Modified;

            // This count is a database query, so it does not see the unsaved changes above. Rows
            // marked read-only (Turn 1) are excluded; for example, a request with a single
            // signature row gives 1, and no routing happens.
            int signedCount = _dbContext.WF_VacationRequestSignature.Count(b => b.VacationRequestId == model.VacationRequestId && b.Turn != 1);
            if (((model.Approved == (byte)ApprovalStatus.Approved))
                && signedCount > 1)
            {
                // in case user approved the request
                // send Notification To next one

                #region order to new adding 

                if (Tracks.IsOrdered)
                {
                    #region Send Notification To Next Approvals routed through EmployeeDelegation

                    // Ordered tracks hand the turn only to the step numbered one higher on the
                    // same request.
                    nextNodeSignature =
                        _dbContext.WF_VacationRequestSignature.FirstOrDefault(
                            p => p.StepNumber == (vacationRequestSignature.StepNumber + 1)
                                 && p.VacationRequestId == vacationRequestSignature.VacationRequestId);

                    // FirstOrDefault returns null when this is the last step, and nothing further
                    // is routed then.
                    if (nextNodeSignature != null)
                    {
                        // This userId is also compared with the signer further down to decide
                        // whether to recurse.
                        userId = nextNodeSignature.UserId;

                        int? employeeId =
                            _dbContext.SecurityUsers.First(p => p.SecurityUserCode == userId).EmployeeCode;

                        // The delegation type the lookup requires in Emp_DelegationDetail.
                        int requestType = 11;
                        // Looks for an active delegation (RowStatusCode nonzero) of the next
                        // employee covering the signature date, with the time of day dropped.
                        // SingleOrDefault throws if more than one delegation matches.
                        var delegator = _dbContext.Emp_Delegation.Where(p => p.RowStatusCode != 0).SingleOrDefault(w => w.EmployeeId == employeeId
                                && DbFunctions.TruncateTime(model.SignatureDate) >= w.FromDate && DbFunctions.TruncateTime(model.SignatureDate) <= w.ToDate
                                && w.Emp_DelegationDetail.Any(p => p.DelegationTypeId == requestType));

                        if (delegator != null)
                        {
                            // The turn goes to the user whose EmployeeCode equals the delegation's
                            // DelegatorId; if no such user exists, the original next user keeps
                            // it.
                            var user = _dbContext.SecurityUsers.SingleOrDefault(p => p.EmployeeCode ==
                                                                                     delegator.DelegatorId);
                            if (user != null)
                            {
                                userId = user.SecurityUserCode;
                            }
                        }

                        // Gives the next step the turn with a fresh NA decision and the routed
                        // user.
                        nextNodeSignature.Turn = 0;
                        nextNodeSignature.Approved = (byte)ApprovalStatus.NA;
                        nextNodeSignature.UserId = userId;

                        _dbContext.Entry(nextNodeSignature).State = System.Data.Entity.EntityState.Modified;

                        // The out parameter reports the row that now holds the turn, so the caller
                        // can act on it.
                        nextSignId = nextNodeSignature.VacationRequestSignatureId;
                        if (userId > 0)
                            notificationViewModel.Add(userId);
                    }

                    #endregion
                }
                #endregion
                #region unordered
                else if (!Tracks.IsOrdered && vacationRequestSignature.StepNumber == 0)
                {
                    // Unordered tracks open every step 1 row at once when step 0 approves, so all
                    // of them can sign in parallel; nextSignId stays as set earlier.
                    var pendingSignatures = _dbContext.WF_VacationRequestSignature.Where(p => p.StepNumber == (vacationRequestSignature.StepNumber + 1)
                                             && p.VacationRequestId == vacationRequestSignature.VacationRequestId).ToList();
                    int requestType = 11;
                    foreach (var pendingSign in pendingSignatures)
                    {

                        #region Send Notification To Next Approvals routed through EmployeeDelegation

                        userId = pendingSign.UserId;

                        int? employeeId =
                            _dbContext.SecurityUsers.First(p => p.SecurityUserCode == userId).EmployeeCode;

                        // Unlike the ordered branch, the match here uses the request's AddDate.
                        // Only delegations whose RowStatusCode is nonzero count.
                        var delegator = _dbContext.Emp_Delegation.Where(p => p.RowStatusCode != 0)
                            .SingleOrDefault(w => w.EmployeeId == employeeId
                            && vacationRequest.AddDate >= w.FromDate && vacationRequest.AddDate <= w.ToDate
                            && w.Emp_DelegationDetail.Any(p => p.DelegationTypeId == requestType));

                        if (delegator != null)
                        {
                            var user = _dbContext.SecurityUsers.SingleOrDefault(p => p.EmployeeCode ==
                                                                                     delegator.DelegatorId);
                            if (user != null)
                            {
                                userId = user.SecurityUserCode;
                            }
                        }

                        // Each step 1 row gets the turn and its routed user, and every positive
                        // user id is added to the notification list.
                        pendingSign.Turn = 0;
                        pendingSign.Approved = (byte)ApprovalStatus.NA;
                        pendingSign.UserId = userId;

                        _dbContext.Entry(pendingSign).State = System.Data.Entity.EntityState.Modified;
                        if (userId > 0)
                            notificationViewModel.Add(userId);

                        #endregion
                    }

                }
                #endregion
                #region next node from the same level
                else if (!Tracks.IsOrdered && vacationRequestSignature.StepNumber > 0)
                {
                    // in case role has more than one user
                    // one approval required if others didnt take any decision
                    if (!isMultiSignatureEnabled)
                    {
                        // Without multi-signature, the approver's other rows on this request (same
                        // UserId) take the same decision and become read-only, so they are not
                        // counted as pending again.
                        var otherSignatures = _dbContext.WF_VacationRequestSignature.Where(p => p.VacationRequestSignatureId != model.VacationRequestSignatureId
                                           && p.VacationRequestId == model.VacationRequestId &&p.UserId==model.UserId).ToList();
                        foreach (var otherSignature in otherSignatures)
                        {
                            otherSignature.SignatureComment = vacationRequestSignature.SignatureComment;
                            otherSignature.Approved = vacationRequestSignature.Approved;
                            otherSignature.SignatureDate = vacationRequestSignature.SignatureDate;
                            otherSignature.SignatureTime = vacationRequestSignature.SignatureTime;
                            otherSignature.SignatureDateHijri = vacationRequestSignature.SignatureDateHijri;
                            otherSignature.Turn = 1; // read only in the same node
                            _dbContext.Entry(otherSignature).State = System.Data.Entity.EntityState.Modified;
                        }

                        _dbContext.ChangeTracker.DetectChanges();
                        // Saved before the Turn 2 query below, which runs against the database.
                        OperationResult += _dbContext.SaveChanges();
                    }
                    // Rows parked with Turn 2 on this request, for example by an earlier return,
                    // get the turn back once a same-level approval comes in.
                    var pendingSignatures = _dbContext.WF_VacationRequestSignature.Where(p => p.VacationRequestSignatureId != model.VacationRequestSignatureId &&
                                                                                              p.VacationRequestId == model.VacationRequestId &&
                                                                                              p.Turn == 2).ToList();

                    foreach (var pendingSign in pendingSignatures)
                    {
                        pendingSign.Turn = 0;
                        _dbContext.Entry(pendingSign).State = System.Data.Entity.EntityState.Modified;
                    }

                    _dbContext.ChangeTracker.DetectChanges();
                    OperationResult += _dbContext.SaveChanges();
                }
                    #endregion
            }

            #endregion

            // Recursion happens only for ordered tracks without multi-signature. userId stays 0
            // when there was no next step or on a return, so a real signer never matches it then.
            if (Tracks.IsOrdered &&
               (userId == vacationRequestSignature.UserId) &&
               !isMultiSignatureEnabled)
            {
                _dbContext.ChangeTracker.DetectChanges();
                // Saves this step before the next one is signed in the nested call.
                OperationResult += _dbContext.SaveChanges();
                nextNodeSignature.SignatureComment = vacationRequestSignature.SignatureComment;
                nextNodeSignature.Approved = vacationRequestSignature.Approved;
                nextNodeSignature.SignatureDate = vacationRequestSignature.SignatureDate;
                nextNodeSignature.SignatureTime = vacationRequestSignature.SignatureTime;
                nextNodeSignature.SignatureDateHijri = vacationRequestSignature.SignatureDateHijri;
                // The copied row is marked Turn 1 and carries the signer's decision into the
                // recursive call, where it becomes that call's model.Turn.
                nextNodeSignature.Turn = 1;
                nextNodeSignature.UserId = userId;
                var nodeViewModel = Mapper.Map<WF_VacationRequestSignature, CombinedVacationsRequestSignatureModel>(nextNodeSignature);
                nodeViewModel.UnitNumber = model.UnitNumber;
                // Re-enters SaveSignature for the next step when it went back to the same signer,
                // so consecutive steps held by one user are signed in one action. Each call moves
                // one step further; the chain stops once the next step's user differs or
                // multi-signature is enabled. The last call's list names the next signer.
                notificationViewModel = this.SaveSignature(nodeViewModel, out nextSignId);
            }
            // Final save for this call; a nested call has already saved its own changes.
            _dbContext.ChangeTracker.DetectChanges();
            OperationResult += _dbContext.SaveChanges();
            // Runs after the signatures are saved, with the same model, so it sees this call's
            // changes; after recursion the outer call runs it again.
            UdatetApprovalRequest(model);
            return notificationViewModel;
        }
    }
}
