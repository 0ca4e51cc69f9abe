/*
 * Reads and writes project-contract rows through an Entity Framework context that the repository
 * creates and owns until Dispose. ProjectContract entities are converted with AutoMapper to
 * ProjectsContractModel for the generic CRUD methods. Per-contract lookups convert them to the
 * separate Models.Common.ProjectContractModel instead. Writes save immediately and leave the
 * affected-row count in the inherited OperationResult.
 */
using DAL.WorkFlow;
using Models.WorkFlow;
using System;
using System.Collections.Generic;
using BLL.Base;
using AutoMapper;
using Models.Base;
using System.Linq;
using Models.Common;

namespace BLL.WorkFlow
{
    public class ProjectContractRepository : BaseRepository, IRepository<ProjectsContractModel, int>, IDisposable
    {
        private bool _disposed;
        private readonly WorkFlowEntities _dbContext;

        public ProjectContractRepository(string connectionString, Languages language)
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


        public List<ProjectsContractModel> GetAll()
        {

            List<ProjectContract> launchedList = _dbContext.ProjectContracts.ToList();
            List<ProjectsContractModel> mappedLaunchedList = Mapper.Map<List<ProjectContract>, List<ProjectsContractModel>>(launchedList);

            return mappedLaunchedList;
        }
        public ProjectsContractModel GetById(int id)
        {
            // Single throws if no row, or several rows, carry this code.
            var result = _dbContext.ProjectContracts.Single(p => p.ProjectContractCode == id);

            return Mapper.Map<ProjectContract, ProjectsContractModel>(result);
        }


        public List<Models.Common.ProjectContractModel> GetAllByContractId(int id)
        {
            // Returns an empty list when the contract has no project rows.
            var result = _dbContext.ProjectContracts.Where(p => p.ContractCode == id).ToList();

            return Mapper.Map<List<ProjectContract>, List<Models.Common.ProjectContractModel>>(result); 
        }

        public int Add(ProjectsContractModel model)
        {
            ProjectContract mappedLaunch = Mapper.Map<ProjectsContractModel, ProjectContract>(model);
            _dbContext.ProjectContracts.Add(mappedLaunch);
            OperationResult = _dbContext.SaveChanges();
            // The key is read back from the entity, which Entity Framework refreshes after
            // SaveChanges if the store generates it.
            return mappedLaunch.ProjectContractCode;
        }

        public void Edit(ProjectsContractModel model)
        {
            ProjectContract result = _dbContext.ProjectContracts.Single(p => p.ProjectContractCode == model.ProjectContractCode);
            // SetValues copies same-named properties from the model; forcing Modified then makes
            // every column part of the update.
            _dbContext.Entry(result).CurrentValues.SetValues(model);
            _dbContext.Entry(result).State = System.Data.Entity.EntityState.Modified;
            OperationResult = _dbContext.SaveChanges();
            // A zero count is reported as 1 so the edit reads as successful.
            if (OperationResult == 0) OperationResult = 1;
        }
        public void Delete(int id)
        {
            var result = _dbContext.ProjectContracts.Single(p => p.ProjectContractCode == id);
            _dbContext.ProjectContracts.Remove(result);
            // Unlike Edit, this keeps the raw count.
            OperationResult = _dbContext.SaveChanges();
        }

    }
}
