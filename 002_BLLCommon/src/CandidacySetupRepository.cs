/*
 * Manages candidacy setups, each with a child collection of months, through an Entity Framework
 * context owned by the instance. Full reads load the months and map the entities with AutoMapper.
 * Lookup reads project just the code and a name picked by the inherited LanguageId. ValidateSave
 * looks for overlapping setups and returns -1 or Success without writing anything. Add, Edit and
 * Delete store the SaveChanges result in the inherited OperationResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DAL.Common;
using Models.Common;
using Models.Base;
using BLL.Base;
using System.Data.Entity;
using System.Data;
using AutoMapper;
using Dapper;

namespace BLL.Common
{
    public class CandidacySetupRepository : BaseRepository, IRepository<CandidacySetupModel, int>
    {
        private bool _disposed;
        private readonly CommonEntities _dbContext;

        public CandidacySetupRepository(string connectionString, Languages languageId) : base(connectionString, languageId)
        {
            _dbContext = new CommonEntities(connectionString);
        }

        /// <summary>
        /// The context is disposed only on the first call made with disposing true. The flag is set
        /// afterwards either way, so repeated calls do nothing.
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
            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public List<CandidacySetupModel> GetAll()
        {
            // Include loads each setup's months in the same query, so the mapped models carry
            // them.
            var candidacySetups = _dbContext.CandidacySetups.Include(p => p.CandidacySetupMonths).ToList();
            var candidacySetupModels = Mapper.Map<List<CandidacySetup>, List<CandidacySetupModel>>(candidacySetups);
            return candidacySetupModels;
        }

        public CandidacySetupModel GetById(int id)
        {
            // Single throws when no setup has this code, or when more than one does.
            var candidacySetup = _dbContext.CandidacySetups.Include(p => p.CandidacySetupMonths).Single(p => p.CandidacySetupCode == id);
            var candidacySetupModel = Mapper.Map< CandidacySetup, CandidacySetupModel > (candidacySetup);
            return candidacySetupModel;
        }

        public int ValidateSave(CandidacySetupModel model)
        {
            bool hasValidationError;

            // When AnnualMonthly is 2, a conflict is another row with AnnualMonthly 2 and the same
            // type and Year. Otherwise, a conflict is a row with AnnualMonthly 1 and the same type
            // that shares at least one month. A model with a null code is compared against every
            // row, while an existing one skips itself. Example: a model for months 1 and 2 clashes
            // with a stored setup of the same type holding month 2.
            if (model.AnnualMonthly == 2)
            {
                hasValidationError = _dbContext.CandidacySetups.Any(p => p.Year == model.Year && p.CandidacyTypeCode == model.CandidacyTypeCode && p.AnnualMonthly == 2 && (model.CandidacySetupCode == null || p.CandidacySetupCode != model.CandidacySetupCode));
            }
            else
            {
                // The months are materialized into a list so that Contains can be translated into
                // the SQL query.
                var monthLst = model.CandidacySetupMonths.Select(p => p.Month).ToList();
                hasValidationError = _dbContext.CandidacySetups.Any(p => p.CandidacyTypeCode == model.CandidacyTypeCode && p.AnnualMonthly == 1 && p.CandidacySetupMonths.Any(x => monthLst.Contains(x.Month)) && (model.CandidacySetupCode == null || p.CandidacySetupCode != model.CandidacySetupCode));
            }

            // -1 marks a conflict; otherwise the Success value is returned.
            return hasValidationError ? -1 : (int)OperationResults.Success;
        }

        public int Add(CandidacySetupModel model)
        {
            var candidacySetup = Mapper.Map<CandidacySetupModel, CandidacySetup>(model);
            _dbContext.CandidacySetups.Add(candidacySetup);
            // SaveChanges returns the number of rows written, which becomes OperationResult. The
            // generated key is read back from the entity after saving.
            OperationResult = _dbContext.SaveChanges();
            return candidacySetup.CandidacySetupCode;
        }


        public void Edit(CandidacySetupModel model)
        {
            var dbCandidacySetup = _dbContext.CandidacySetups.Include(p => p.CandidacySetupMonths).Single(p => p.CandidacySetupCode == model.CandidacySetupCode);
            // SetValues copies the model's matching scalar properties onto the tracked entity. The
            // months are not merged: the stored ones are deleted and newly mapped ones are
            // inserted.
            _dbContext.Entry(dbCandidacySetup).CurrentValues.SetValues(model);
            _dbContext.CandidacySetupMonths.RemoveRange(dbCandidacySetup.CandidacySetupMonths);
            var candidacySetupMonths =
                Mapper.Map<IEnumerable<CandidacySetupMonthModel>, IEnumerable<CandidacySetupMonth>>(model.CandidacySetupMonths);
            _dbContext.CandidacySetupMonths.AddRange(candidacySetupMonths);
            _dbContext.ChangeTracker.DetectChanges();
            OperationResult = _dbContext.SaveChanges();
            // A save that writes no rows returns 0, and that is rewritten to Success so an
            // unchanged edit gets the same result code.
            if (OperationResult == 0) OperationResult = (int)OperationResults.Success;
        }

        public void Delete(int id)
        {
            var candidacySetup = _dbContext.CandidacySetups.Include(p => p.CandidacySetupMonths).Single(p => p.CandidacySetupCode == id);
            // The months are removed together with the parent, so deleting a setup leaves no child
            // rows behind.
            _dbContext.CandidacySetupMonths.RemoveRange(candidacySetup.CandidacySetupMonths);
            _dbContext.CandidacySetupMonths.RemoveRange(candidacySetup.CandidacySetupMonths);
            _dbContext.CandidacySetups.Remove(candidacySetup);
            OperationResult = _dbContext.SaveChanges();
        }

        public List<CandidacySetupModel> GetAvailableCandidacySetup(int candidacyTypeCode)
        {
            // TruncateTime compares dates only. A setup therefore counts as available from the
            // whole FromDate day through the whole ToDate day, both inclusive.
            var avilCandidacy = _dbContext.CandidacySetups.Where(p => p.CandidacyTypeCode == candidacyTypeCode)
                                             .Where(p => DbFunctions.TruncateTime(p.FromDate) <= DbFunctions.TruncateTime(DateTime.Now) && DbFunctions.TruncateTime(p.ToDate) >= DbFunctions.TruncateTime(DateTime.Now))
                                             .Select(p => new CandidacySetupModel
                                             {
                                                 CandidacySetupCode = p.CandidacySetupCode,
                                                 CandidacySetupName = (int)LanguageId == (int)Languages.Arabic ? p.Arabic_Name : p.Name
                                             }).ToList();
            return avilCandidacy;
        }
        public List<CandidacySetupModel> GetCandidacySetup(int candidacyTypeCode)
        {
            // Unlike GetAvailableCandidacySetup, no date window is applied here, and FromDate is
            // also returned.
            var avilCandidacy = _dbContext.CandidacySetups.Where(p => p.CandidacyTypeCode == candidacyTypeCode)
                                 .Select(p => new CandidacySetupModel
                                 {
                                     CandidacySetupCode = p.CandidacySetupCode,
                                     CandidacySetupName = (int)LanguageId == (int)Languages.Arabic ? p.Arabic_Name : p.Name ,
                                     FromDate=p.FromDate,
                                 }).ToList();
            return avilCandidacy;
        }

        public DateTime GetToDateFromCandidacySetup(int candidacySetupCode)
        {
            // When no setup has this code, FirstOrDefault yields default(DateTime), which is
            // DateTime.MinValue, instead of throwing.
            var avilCandidacy = _dbContext.CandidacySetups.Where(p => p.CandidacySetupCode==candidacySetupCode)
                                 .Select(p => p.ToDate).FirstOrDefault();
            return avilCandidacy;
        }
        public List<CandidacySetupModel> GetCandidacySetupSortByYear(int? year, int candidacyTypeCode)
        {
            // Filters by type and Year only. No ordering is applied, so rows come back in whatever
            // order the query returns them.
            var avilCandidacy = _dbContext.CandidacySetups.Where(p => p.CandidacyTypeCode == candidacyTypeCode)
                                 .Where(p => p.Year == year)

                                 .Select(p => new CandidacySetupModel
                                 {
                                     CandidacySetupCode = p.CandidacySetupCode,
                                     CandidacySetupName = (int)LanguageId == (int)Languages.Arabic ? p.Arabic_Name : p.Name
                                 }).ToList();         
            return avilCandidacy;
        }
        public int GetTypeForCandidacySetup(int CandidacySetupCode)
        {
            // Returns 0 when no setup has this code.
            var result = _dbContext.CandidacySetups.Where(p => p.CandidacySetupCode == CandidacySetupCode).Select(p => p.CandidacyTypeCode).FirstOrDefault();
            return result;
        }
    }
}
