/*
 * Gives each workflow request type a repository that tells whether a track still has pending
 * requests, mostly by delegating to PendingRequests.Exist, which counts matching rows in one
 * Dapper scalar query. The final-approval checks use FinalTrackCode and FinalApproval instead of
 * the default columns, and the generic request table also filters by request type. The disclaimer
 * and combined-vacation repositories instead hold an Entity Framework context from construction
 * until Dispose. The change-of-day-off repository adds a check of approved day-off changes, and
 * the combined-vacation repository folds several vacation rows into one model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using BLL.Base;
using DAL.Base45;
using DAL.WorkFlow;
using Models.Base;
using Models.WorkFlow;

namespace BLL.WorkFlow
{
    // The request repositories whose pending-request checks TrackRepository runs before a track
    // is changed: a request is pending while its approval column is still 0 (Waiting).

    internal static class PendingRequests
    {
        public static bool Exist(string connectionString, string table, int trackId, string trackColumn = "TrackCode",
            string approvalColumn = "DepartmentApproval", int? requestTypeId = null)
        {
            // The request type clause is appended only when a type is given, so a null
            // requestTypeId counts rows of every type.
            var sql = $"SELECT COUNT(*) FROM {table} WHERE {trackColumn} = @TrackId AND {approvalColumn} = 0"
                      + (requestTypeId.HasValue ? " AND RequestTypeId = @RequestTypeId" : "");
            // RequestTypeId is always added to the parameters, even as null, but the SQL refers to
            // it only when the clause was appended. Any count above zero means at least one
            // pending request.
            return DapperDataLayer.ExecuteScalar<int>(connectionString, sql,
                new Dictionary<string, object> { { "TrackId", trackId }, { "RequestTypeId", requestTypeId } }) > 0;
        }
    }

    /// <summary>
    /// This repository and the similar ones below keep no state of their own: the connection string
    /// and language go to BaseRepository, and each check is one query.
    /// </summary>
    public class PermissionRequestRepository : BaseRepository
    {
        public PermissionRequestRepository(string connectionString, Languages language) : base(connectionString, language) { }

        /// <summary>
        /// Uses the default columns, TrackCode and DepartmentApproval, of WF_PermissionRequest.
        /// </summary>
        public bool CheckHavePermissionRequestByTrackId(int trackId) => PendingRequests.Exist(ConnectionString, "WF_PermissionRequest", trackId);
    }

    public class OverTimeRequestRepository : BaseRepository
    {
        public OverTimeRequestRepository(string connectionString, Languages language) : base(connectionString, language) { }

        public bool CheckHaveOverTimeRequestByTrackId(int trackId) => PendingRequests.Exist(ConnectionString, "WF_OverTimeRequest", trackId);
    }

    /// <summary>
    /// The final approval of overtime requests follows its own track (FinalTrackCode).
    /// </summary>
    public class OverTimeRequestFinalSignatureRepository : BaseRepository
    {
        public OverTimeRequestFinalSignatureRepository(string connectionString, Languages language) : base(connectionString, language) { }

        public bool CheckHaveFinalApprovalForOvertimeRequestByTrackId(int trackId) =>
            PendingRequests.Exist(ConnectionString, "WF_OverTimeRequest", trackId, "FinalTrackCode", "FinalApproval");
    }

    public class AirTicketRequestRepository : BaseRepository
    {
        public AirTicketRequestRepository(string connectionString, Languages language) : base(connectionString, language) { }

        public bool CheckHaveAirTicketRequestByTrackId(int trackId) => PendingRequests.Exist(ConnectionString, "WF_AirTicketRequest", trackId);
    }

    public class FingerPrintRequestRepository : BaseRepository
    {
        public FingerPrintRequestRepository(string connectionString, Languages language) : base(connectionString, language) { }

        public bool CheckHaveFingerPrintRequestByTrackId(int trackId) => PendingRequests.Exist(ConnectionString, "WF_FingerPrintRequest", trackId);
    }

    public class NewHireRequestRepository : BaseRepository
    {
        public NewHireRequestRepository(string connectionString, Languages language) : base(connectionString, language) { }

        public bool CheckHaveNewHireRequestByTrackId(int trackId) => PendingRequests.Exist(ConnectionString, "WF_NewHireRequest", trackId);
    }

    public class ResignationRequestRepository : BaseRepository
    {
        public ResignationRequestRepository(string connectionString, Languages language) : base(connectionString, language) { }

        public bool CheckHaveResignationRequestByTrackId(int trackId) => PendingRequests.Exist(ConnectionString, "WF_ResignationRequest", trackId);
    }

    public class CasualRequestRepository : BaseRepository
    {
        public CasualRequestRepository(string connectionString, Languages language) : base(connectionString, language) { }

        public bool CheckHaveCasualRequestByTrackId(int trackId) => PendingRequests.Exist(ConnectionString, "WF_CasualRequest", trackId);
    }

    public class PromotionRequestRepository : BaseRepository
    {
        public PromotionRequestRepository(string connectionString, Languages language) : base(connectionString, language) { }

        public bool CheckHavePromotionRequestByTrackId(int trackId) => PendingRequests.Exist(ConnectionString, "WF_PromotionRequest", trackId);
    }

    public class VacationRequestRepository : BaseRepository
    {
        public VacationRequestRepository(string connectionString, Languages language) : base(connectionString, language) { }

        public bool CheckHaveVacationRequestByTrackId(int trackId) => PendingRequests.Exist(ConnectionString, "WF_VacationRequest", trackId);
    }

    public class PenaltyRequestRepository : BaseRepository
    {
        public PenaltyRequestRepository(string connectionString, Languages language) : base(connectionString, language) { }

        public bool CheckHavePenaltyRequestByTrackId(int trackId) => PendingRequests.Exist(ConnectionString, "WF_PenaltyRequest", trackId);
    }

    public class NewEmployeesRequestRepository : BaseRepository
    {
        public NewEmployeesRequestRepository(string connectionString, Languages language) : base(connectionString, language) { }

        public bool CheckHaveNewEmployeesRequestByTrackId(int trackId) => PendingRequests.Exist(ConnectionString, "WF_NewEmployeesRequest", trackId);
    }

    public class CompensationRequestForADayOfRestRepository : BaseRepository
    {
        public CompensationRequestForADayOfRestRepository(string connectionString, Languages language) : base(connectionString, language) { }

        public bool CheckHaveCompensationRequestForADayOfRestByTrackId(int trackId) =>
            PendingRequests.Exist(ConnectionString, "WF_CompensationRequestForADayOfRest", trackId);
    }

    /// <summary>
    /// The final approval of rest-day compensation requests follows its own track (FinalTrackCode).
    /// </summary>
    public class CompensationRequestFinalDayRestSignatureRepository : BaseRepository
    {
        public CompensationRequestFinalDayRestSignatureRepository(string connectionString, Languages language) : base(connectionString, language) { }

        /// <summary>
        /// Mirrors the overtime final check, but on the rest-day compensation table.
        /// </summary>
        public bool CheckHaveFinalApprovalForCompensationRequestByTrackId(int trackId) =>
            PendingRequests.Exist(ConnectionString, "WF_CompensationRequestForADayOfRest", trackId, "FinalTrackCode", "FinalApproval");
    }

    /// <summary>
    /// The requests of the generic request types (WF_MasterRequests).
    /// </summary>
    public class MasterRequestsSignatureRepository : BaseRepository
    {
        public MasterRequestsSignatureRepository(string connectionString, Languages language) : base(connectionString, language) { }

        public bool CheckHavePendingRequestByTrackId(int trackId, int requestTypeId) =>
            PendingRequests.Exist(ConnectionString, "WF_MasterRequests", trackId, requestTypeId: requestTypeId);
    }

    public class ChangeDayoffRequestRepository : BaseRepository
    {
        public ChangeDayoffRequestRepository(string connectionString, Languages language) : base(connectionString, language) { }

        public bool CheckHaveChangeDayoffRequestByTrackId(int trackId) => PendingRequests.Exist(ConnectionString, "WF_ChangeDayoffRequest", trackId);

        /// <summary>
        /// True when an approved change of day off makes the date the employee's day off.
        /// </summary>
        public bool CheckEmployeeChangeDayOff(int employeeCode, DateTime date)
        {
            // Only approved rows (DepartmentApproval = 1) count, and date.Date drops the time of
            // day, so the parameter sent is midnight of that day.
            return DapperDataLayer.ExecuteScalar<int>(ConnectionString,
                "SELECT COUNT(*) FROM WF_ChangeDayoffRequest WHERE EmployeeId = @EmployeeId AND NewDayOffDate = @Date AND DepartmentApproval = 1",
                new Dictionary<string, object> { { "EmployeeId", employeeCode }, { "Date", date.Date } }) > 0;
        }
    }

    /// <summary>
    /// The clearance (disclaimer) signatures of vacation requests, whose clearance track is the
    /// request's DisclaimerTrackCode.
    /// </summary>
    public class DisclaimerRequestSignatureRepository : BaseRepository, IDisposable
    {
        /// <summary>
        /// Created in the constructor and shared by every method until Dispose, so an instance
        /// holds its context for its whole life.
        /// </summary>
        private readonly WorkFlowEntities _dbContext;

        public DisclaimerRequestSignatureRepository(string connectionString, Languages language) : base(connectionString, language)
        {
            _dbContext = new WorkFlowEntities(connectionString);
        }

        public void AddRange(List<DisclaimerRequestSignatureModel> signatures)
        {
            // Each model is mapped to a WF_DisclaimerRequestSignature entity, and all of them are
            // added before a single SaveChanges writes them together.
            _dbContext.WF_DisclaimerRequestSignature.AddRange(Mapper.Map<List<DisclaimerRequestSignatureModel>, List<WF_DisclaimerRequestSignature>>(signatures));
            // OperationResult takes the count SaveChanges returns, which also includes any other
            // change already tracked by this shared context.
            OperationResult = _dbContext.SaveChanges();
        }

        /// <summary>
        /// Unlike the other checks, this one queries vacation requests through the context. Only a
        /// request that has a clearance, is on this clearance track and still has
        /// DisclaimerDepartmentApproval at 0 counts.
        /// </summary>
        public bool CheckHaveDisclaimerRequestByTrackId(int trackId) =>
            _dbContext.WF_VacationRequest.Any(p => p.DisclaimerTrackCode == trackId && p.IsHaveDisclaimer && p.DisclaimerDepartmentApproval == 0);

        /// <summary>
        /// Disposing ends the shared context, so any later call would use a disposed context.
        /// </summary>
        public void Dispose() => _dbContext.Dispose();
    }

    /// <summary>
    /// Combined vacation requests: the vacations sharing one unit number.
    /// </summary>
    public class CombinedVacationsRequestRepository : BaseRepository, IDisposable
    {
        private readonly WorkFlowEntities _dbContext;

        public CombinedVacationsRequestRepository(string connectionString, Languages language) : base(connectionString, language)
        {
            _dbContext = new WorkFlowEntities(connectionString);
        }

        /// <summary>
        /// The request of a unit number: its first vacation, with the days of all of them; null
        /// when the unit has none.
        /// </summary>
        public CombinedVacationsRequestModel GetBylongId(long unitNumber)
        {
            // Ordering by VacationRequestId makes the vacation with the lowest id the first one,
            // and its fields fill the model.
            var vacations = _dbContext.WF_VacationRequest.Where(p => p.UnitNumber == unitNumber).OrderBy(p => p.VacationRequestId).ToList();
            if (vacations.Count == 0)
                return null;
            var model = Mapper.Map<WF_VacationRequest, CombinedVacationsRequestModel>(vacations[0]);
            // DaysCount is replaced by the total for the unit: vacations of 2, 3 and 5 days give
            // 10, while every other field comes from the first vacation.
            model.DaysCount = vacations.Sum(p => p.DaysCount);
            return model;
        }

        public void Dispose() => _dbContext.Dispose();
    }
}
