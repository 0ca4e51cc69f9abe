/*
 * Lists and updates time-permission types through one Entity Framework context owned by the
 * repository. The list queries share one filter, keeping only rows open to the department
 * interface and not closed, and build TimePermissionsTypeModel objects inside the query. The two
 * update paths load the stored entity, map it to a model, overwrite only chosen settings on that
 * copy and push it back with SetValues. Every column that is not overwritten therefore keeps its
 * stored value. Each update ends in one SaveChanges whose count goes to the inherited
 * OperationResult.
 */
using AutoMapper;
using BLL.Base;
using BLL.Common;
using DAL.WorkFlow;
using Models.WorkFlow;
using System;
using System.Collections.Generic;
using System.Linq;
using Models.Base;

namespace BLL.WorkFlow
{
    public class PermissionsTypeConfigRepository : BaseRepository
    {
        private bool _disposed;
        /// <summary>
        /// There is one context per repository instance, created in the constructor and released by
        /// Dispose(true).
        /// </summary>
        private readonly WorkFlowEntities _dbContext;

        public PermissionsTypeConfigRepository(string connectionString, Languages language)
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

        public List<TimePermissionsTypeModel> GetAll()
        {
            var permissionsTypeLst = _dbContext.TimePermissionsTypes.Where(p => p.DepartmentInterfaceAvailable == true).Where(p => p.Closed == false).Select(s => new TimePermissionsTypeModel
            {
                TimePermissionCode = s.TimePermissionCode,
                PermissionTypeName = (int)LanguageId == 2 ? s.Name : s.Arabic_Name,
                ReasonRequired = s.ReasonRequired,
                EffectInAppraisal = s.EffectInAppraisal,
                HaveOverTime=s.HaveOverTime
            }).ToList();
            return permissionsTypeLst;
        }

        public TimePermissionsTypeModel GetPermissionsTypeDetials(int id)
        {
            // FirstOrDefault gives null when the code is absent, unlike the Single lookups used by
            // the update methods.
            TimePermissionsType result = _dbContext.TimePermissionsTypes.FirstOrDefault(p => p.TimePermissionCode == id);
            TimePermissionsTypeModel resultMap = Mapper.Map<TimePermissionsType, TimePermissionsTypeModel>(result);
            return resultMap;
        }

        public void SaveTimePermissionsType(List<TimePermissionsTypeModel> permissionsTypeLst)
        {

            // All items are applied to tracked entities before a single SaveChanges, so they are
            // saved together. A code with no row makes Single throw before anything is saved.
            foreach (var permissionsType in permissionsTypeLst)
            {
                TimePermissionsType result = _dbContext.TimePermissionsTypes.Single(p => p.TimePermissionCode == permissionsType.TimePermissionCode);
                // Because the entity round-trips through the model, SetValues below writes back
                // the current value of every field except the four overwritten ones.
                TimePermissionsTypeModel resultMap = Mapper.Map<TimePermissionsType, TimePermissionsTypeModel>(result);

                resultMap.ReasonRequired = permissionsType.ReasonRequired;
                resultMap.EffectInAppraisal = permissionsType.EffectInAppraisal;
                resultMap.HaveOverTime = permissionsType.HaveOverTime;
                resultMap.HaveDifferentTrack = permissionsType.HaveDifferentTrack;
                _dbContext.Entry(result).CurrentValues.SetValues(resultMap);
            }
            OperationResult = _dbContext.SaveChanges();
            // An empty list or unchanged values give a count of 0, which is reported as 1.
            if (OperationResult == 0) OperationResult = 1;
        }

        public List<TimePermissionsTypeModel> GetTimePermissionsTypeList()
        {
            var result = _dbContext.TimePermissionsTypes.Where(p => p.DepartmentInterfaceAvailable == true).Where(p => p.Closed == false).Select(s => new TimePermissionsTypeModel
            {
                TimePermissionCode = s.TimePermissionCode,
                Name = s.Name,
                Arabic_Name = s.Arabic_Name,
            }).ToList();

            return result;
        }

        public TimePermissionsTypeModel GetById(int timePermissionCode)
        {
            // Only the seven settings are projected; the code and both names are not filled in. A
            // missing code yields null.
            var result = _dbContext.TimePermissionsTypes.Where(s => s.TimePermissionCode == timePermissionCode).Select
                (s => new TimePermissionsTypeModel
                {
                    ReasonRequired = s.ReasonRequired,
                    EffectInAppraisal = s.EffectInAppraisal,
                    HaveOverTime = s.HaveOverTime,
                    ShowInVacationsRequest = s.ShowInVacationsRequest,
                    IncludeWorkingHour = s.IncludeWorkingHour,
                    HiringFromMonths = s.HiringFromMonths,
                    HaveDifferentTrack = s.HaveDifferentTrack,
                }).FirstOrDefault();

            return result;
        }


        public void EditTimePermissionsType(TimePermissionsTypeModel permissionsType)
        {
            // This is the same load, map, overwrite and SetValues sequence as
            // SaveTimePermissionsType, but for one item and seven settings. The state is not
            // forced to Modified, so only values that differ are written.
            TimePermissionsType result = _dbContext.TimePermissionsTypes.Single(p => p.TimePermissionCode == permissionsType.TimePermissionCode);
            TimePermissionsTypeModel resultMap = Mapper.Map<TimePermissionsType, TimePermissionsTypeModel>(result);

            resultMap.ReasonRequired = permissionsType.ReasonRequired;
            resultMap.EffectInAppraisal = permissionsType.EffectInAppraisal;
            resultMap.HaveOverTime = permissionsType.HaveOverTime;
            resultMap.ShowInVacationsRequest = permissionsType.ShowInVacationsRequest;
            resultMap.IncludeWorkingHour = permissionsType.IncludeWorkingHour;
            resultMap.HiringFromMonths = permissionsType.HiringFromMonths;
            resultMap.HaveDifferentTrack = permissionsType.HaveDifferentTrack;
            _dbContext.Entry(result).CurrentValues.SetValues(resultMap);
            OperationResult = _dbContext.SaveChanges();
            if (OperationResult == 0) OperationResult = 1;
        }

        public List<TimePermissionsTypeModel> GetPermissionsTypesIsShowInVacationsReq()
        {
            // A third filter is added to the shared one, keeping only types flagged
            // ShowInVacationsRequest.
            var result = _dbContext.TimePermissionsTypes.Where(p => p.DepartmentInterfaceAvailable == true)
                               .Where(p => p.Closed == false).Where(p => p.ShowInVacationsRequest).Select(s => new TimePermissionsTypeModel
                {
                    TimePermissionCode = s.TimePermissionCode,
                    Name = s.Name,
                    Arabic_Name = s.Arabic_Name,
                }).ToList();

            return result;
        }

    }
}
