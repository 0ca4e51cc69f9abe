/*
 * Handles letter-type rows in the workflow database. The CRUD methods convert WF_letterTypes
 * entities to letterTypeModel with AutoMapper, while GetLetterTypes projects the code and both
 * names. All methods share one Entity Framework context created in the constructor and freed by
 * Dispose. Every write calls SaveChanges right away and records its row count in the inherited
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
    public class letterTypesRepository : BaseRepository, IRepository<letterTypeModel, int>, IDisposable
    {
        private bool _disposed;
        private readonly WorkFlowEntities _dbContext;

        public letterTypesRepository(string connectionString, Languages language)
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

        public List<letterTypeModel> GetAll()
        {

            List<WF_letterTypes> launchedList = _dbContext.WF_letterTypes.ToList();
            List<letterTypeModel> mappedLaunchedList = Mapper.Map<List<WF_letterTypes>, List<letterTypeModel>>(launchedList);

            return mappedLaunchedList;
        }
        public letterTypeModel GetById(int id)
        {
            // Single throws when no row matches or codes are duplicated.
            var result = _dbContext.WF_letterTypes.Single(p => p.letterTypeCode == id);

            return Mapper.Map<WF_letterTypes, letterTypeModel>(result);
        }

        public int Add(letterTypeModel model)
        {
            WF_letterTypes mappedLaunch = Mapper.Map<letterTypeModel, WF_letterTypes>(model);
            _dbContext.WF_letterTypes.Add(mappedLaunch);
            OperationResult = _dbContext.SaveChanges();
            // The code returned is whatever the entity holds once SaveChanges has run.
            return mappedLaunch.letterTypeCode;
        }

        public void Edit(letterTypeModel model)
        {
            WF_letterTypes result = _dbContext.WF_letterTypes.Single(p => p.letterTypeCode == model.letterTypeCode);
            // Property values are copied by name onto the tracked row, and then the whole row is
            // marked Modified.
            _dbContext.Entry(result).CurrentValues.SetValues(model);
            _dbContext.Entry(result).State = System.Data.Entity.EntityState.Modified;
            OperationResult = _dbContext.SaveChanges();
            // OperationResult is raised from 0 to 1 so a no-op edit counts as success.
            if (OperationResult == 0) OperationResult = 1;

        }
        public void Delete(int id)
        {
            // Delete also relies on Single, so a missing code throws and nothing is removed.
            var result = _dbContext.WF_letterTypes.Single(p => p.letterTypeCode == id);
            _dbContext.WF_letterTypes.Remove(result);
            OperationResult = _dbContext.SaveChanges();
        }


        public List<letterTypeModel>GetLetterTypes()
        {
         
            // The models are built in the query, reading only the code and both names.
            var result = _dbContext.WF_letterTypes.Select(s => new letterTypeModel
            {
                letterTypeCode = s.letterTypeCode,
                Name = s.Name,
                Arabic_Name = s.Arabic_Name,
            }).ToList();

            return result;
        }
    }
}
