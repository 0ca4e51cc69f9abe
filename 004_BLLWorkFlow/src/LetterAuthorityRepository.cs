/*
 * Reads and writes letter-authority rows through one Entity Framework context that the repository
 * creates from the connection string and owns until Dispose. The get, add, edit and delete methods
 * convert between WF_LetterAuthority entities and LetterAuthorityModel with AutoMapper.
 * GetLetterAuthority instead builds its models inside the query, reading only the code and both
 * names. Each write calls SaveChanges at once and stores the affected-row count in the inherited
 * OperationResult.
 */
using DAL.WorkFlow;
using Models.WorkFlow;
using System;
using System.Collections.Generic;
using BLL.Base;
using AutoMapper;
using Models.Base;
using System.Linq;

namespace BLL.WorkFlow
{
    public class LetterAuthorityRepository : BaseRepository, IRepository<LetterAuthorityModel, int>, IDisposable
    {
        private bool _disposed;
        /// <summary>
        /// Every method uses this one context, so an entity loaded by one call stays tracked for
        /// later calls on the same instance.
        /// </summary>
        private readonly WorkFlowEntities _dbContext;

        public LetterAuthorityRepository(string connectionString, Languages language)
            : base(connectionString, language)
        {
            _dbContext = new WorkFlowEntities(connectionString);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _dbContext.Dispose();
                }
            }
            this._disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public List<LetterAuthorityModel> GetAll()
        {

            List<WF_LetterAuthority> launchedList = _dbContext.WF_LetterAuthority.ToList();
            List<LetterAuthorityModel> mappedLaunchedList = Mapper.Map<List<WF_LetterAuthority>, List<LetterAuthorityModel>>(launchedList);

            return mappedLaunchedList;
        }

        public LetterAuthorityModel GetById(int letterAuthorityCode)
        {
            // Single throws when no row, or more than one row, has this code, so a missing id
            // surfaces as an exception rather than null.
            var result = _dbContext.WF_LetterAuthority.Single(p => p.LetterAuthorityCode == letterAuthorityCode);

            return Mapper.Map<WF_LetterAuthority, LetterAuthorityModel>(result);
        }

        public int Add(LetterAuthorityModel model)
        {
            WF_LetterAuthority mappedLaunch = Mapper.Map<LetterAuthorityModel, WF_LetterAuthority>(model);
            _dbContext.WF_LetterAuthority.Add(mappedLaunch);
            OperationResult = _dbContext.SaveChanges();
            return mappedLaunch.LetterAuthorityCode;
        }

        public void Edit(LetterAuthorityModel model)
        {
            WF_LetterAuthority result = _dbContext.WF_LetterAuthority.Single(p => p.LetterAuthorityCode == model.LetterAuthorityCode);
            // SetValues copies model properties onto the tracked entity by matching name. Marking
            // the entity Modified afterwards makes SaveChanges write every column, not just the
            // changed ones.
            _dbContext.Entry(result).CurrentValues.SetValues(model);
            _dbContext.Entry(result).State = System.Data.Entity.EntityState.Modified;
            OperationResult = _dbContext.SaveChanges();
            // A zero count is reported as 1, so OperationResult reads as success even when nothing
            // was written.
            if (OperationResult == 0) OperationResult = 1;

        }
        public void Delete(int id)
        {
            var result = _dbContext.WF_LetterAuthority.Single(p => p.LetterAuthorityCode == id);
            _dbContext.WF_LetterAuthority.Remove(result);
            OperationResult = _dbContext.SaveChanges();
        }
        public List<LetterAuthorityModel> GetLetterAuthority()
        {
            var result = _dbContext.WF_LetterAuthority.Select(s => new LetterAuthorityModel
            {
                LetterAuthorityCode = s.LetterAuthorityCode,
                Name = s.Name,
                Arabic_Name = s.Arabic_Name,
            }).ToList();

            return result;
        }
    }
}
