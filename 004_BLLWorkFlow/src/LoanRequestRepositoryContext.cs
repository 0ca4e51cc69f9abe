using BLL.Base;
using DAL.WorkFlow;
using Models.Base;
using Models.WorkFlow;
using System;

namespace BLL.WorkFlow
{
    /// <summary>
    /// The loan request repository's context and constructor, which its other parts use.
    /// </summary>
    public partial class LoanRequestRepository : BaseRepository, IRepository<LoanRequestModel, long>, IDisposable
    {
        private bool _disposed;
        private readonly WorkFlowEntities _dbContext;

        public LoanRequestRepository(string connectionString, Languages languageId)
            : base(connectionString, languageId)
        {
            _dbContext = new WorkFlowEntities(connectionString);
        }
    }
}
