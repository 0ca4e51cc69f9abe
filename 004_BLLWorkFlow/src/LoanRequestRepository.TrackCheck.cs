/*
 * Reports whether a track code has a loan request whose department approval is still zero, queried
 * through the shared database context.
 */
using AutoMapper;
using BLL.Base;
using DAL.WorkFlow;
using System;
using System.Linq;
using System.Data.Entity;
using System.Data.SqlClient;
using Models.WorkFlow;
using SSTWeb.Helper;
namespace BLL.WorkFlow
{
    public partial class LoanRequestRepository : BaseRepository, 
        IRepository<LoanRequestModel, long>, IDisposable
    {
        public bool CheckHaveLoanRequestByTrackId(int trackId)
        {
            // Any() runs as an existence query, so no rows are loaded, and requests with a nonzero
            // DepartmentApproval never count.
            return _dbContext.WF_LoanRequest.Where(w => w.TrackCode == trackId && w.DepartmentApproval == 0).Any();
        }
    }
}
