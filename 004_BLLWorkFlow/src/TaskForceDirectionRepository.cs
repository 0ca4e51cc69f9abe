/*
 * Manages task-force direction rows through an Entity Framework context opened from the connection
 * string in the constructor and released by Dispose. Get, add, edit and delete convert between
 * WF_TaskForceDirection and TaskForceDirectionModel with AutoMapper. GetTaskForceDirection builds
 * a light list of the code and both names inside the query. Writes persist at once, storing the
 * SaveChanges count in the inherited OperationResult.
 */
using DAL.WorkFlow;
using Models.WorkFlow;
using System;
using System.Collections.Generic;
using BLL.Base;
using BLL.Common;
using AutoMapper;
using Models.Base;
using System.Linq;

namespace BLL.WorkFlow
{
    public class TaskForceDirectionRepository : BaseRepository, IRepository<TaskForceDirectionModel, int>, IDisposable
    {
        private bool _disposed;
        private readonly WorkFlowEntities _dbContext;

        public TaskForceDirectionRepository(string connectionString, Languages language)
            : base(connectionString, language)
        {
            _dbContext = new WorkFlowEntities(connectionString);
        }

        /// <summary>
        /// This is the standard dispose pattern: the context is released only on an explicit
        /// Dispose call, and the flag keeps a second call from disposing it again.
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
            this._disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public List<TaskForceDirectionModel> GetAll()
        {
            List<WF_TaskForceDirection> launchedList = _dbContext.WF_TaskForceDirection.ToList();
            List<TaskForceDirectionModel> mappedLaunchedList = Mapper.Map<List<WF_TaskForceDirection>, List<TaskForceDirectionModel>>(launchedList);

            return mappedLaunchedList;
        }

        public TaskForceDirectionModel GetById(int id)
        {
            // Single throws when the code matches no row or more than one.
            var result = _dbContext.WF_TaskForceDirection.Single(p => p.TaskForceDirectionCode == id);

            return Mapper.Map<WF_TaskForceDirection, TaskForceDirectionModel>(result);
        }

        public int Add(TaskForceDirectionModel model)
        {
            WF_TaskForceDirection mappedLaunch = Mapper.Map<TaskForceDirectionModel, WF_TaskForceDirection>(model);
            _dbContext.WF_TaskForceDirection.Add(mappedLaunch);
            OperationResult = _dbContext.SaveChanges();
            return mappedLaunch.TaskForceDirectionCode;
        }

        public void Edit(TaskForceDirectionModel model)
        {
            WF_TaskForceDirection result = _dbContext.WF_TaskForceDirection.Single(p => p.TaskForceDirectionCode == model.TaskForceDirectionCode);
            _dbContext.Entry(result).CurrentValues.SetValues(model);
            // Forcing Modified after SetValues sends every mapped column in the UPDATE, not only
            // those that differ.
            _dbContext.Entry(result).State = System.Data.Entity.EntityState.Modified;
            OperationResult = _dbContext.SaveChanges();
            // Even when no rows change, OperationResult is left at 1.
            if (OperationResult == 0) OperationResult = 1;
        }

        public void Delete(int id)
        {
            var result = _dbContext.WF_TaskForceDirection.Single(p => p.TaskForceDirectionCode == id);
            _dbContext.WF_TaskForceDirection.Remove(result);
            OperationResult = _dbContext.SaveChanges();
        }

        public List<TaskForceDirectionModel> GetTaskForceDirection()
        {
            // The projection runs in the database, so only three columns are read and AutoMapper
            // is not involved.
            var result = _dbContext.WF_TaskForceDirection.Select(s => new TaskForceDirectionModel
            {
                TaskForceDirectionCode = s.TaskForceDirectionCode,
                Name = s.Name,
                Arabic_Name = s.Arabic_Name,
            }).ToList();

            return result;
        }
    }
}
