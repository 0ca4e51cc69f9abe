/*
 * Reads job positions from the personal data context and position groups from the common context,
 * turning entity rows into PositionModel and PositionsGroupModel objects for lookups, lists and a
 * salary-range check. Several queries limit positions to those named by Budgets rows for given
 * section codes: they first collect the position codes, then filter Positions with Contains. Both
 * contexts are built in the constructor from the same connection string and released together by
 * Dispose. Some list methods show each name as "code - name" for display, while others return the
 * plain name.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;

using BLL.Base;
using BLL.Common;
using Models.Base;
using Models.Personal;
using Models.Common;
using DAL.Personal;
using DALTATO.Utilities;
using DAL.Common;
using DALTATOWeb.Helper;
using Models.Attendance;
using DALTATOArchitectureBase.ExtensionMethods;

namespace BLL.Personal
{
    public class PositionRepository : BaseRepository, IRepository<PositionModel, string>, IDisposable
    {
        /// <summary>
        /// Set after the first Dispose call, so a later call does not dispose the contexts a second
        /// time.
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// Personal context, used for positions, budgets and employees.
        /// </summary>
        private readonly PersonalEntities _dbContext;
        /// <summary>
        /// Common context, used for position groups and for the positions returned by
        /// GetAllPositionsByGroupCode.
        /// </summary>
        private readonly CommonEntities dbContext;

        public PositionRepository(string connectionString, Languages language)
            : base(connectionString, language)
        {
            _dbContext = new PersonalEntities(connectionString);
            dbContext = new CommonEntities(connectionString);
        }

        /// <summary>
        /// When disposing is true (the call from Dispose), both contexts are released; when it is
        /// false, nothing is released.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                if (disposing)
                {
                    _dbContext.Dispose();
                    dbContext.Dispose();
                }
            }
            this._disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            // Tells the runtime that no finalization is needed once the object has been disposed
            // explicitly.
            GC.SuppressFinalize(this);
        }

        /// <param name="model">PositionModel</param>
        public string Add(PositionModel model)
        {


            throw new NotImplementedException();
        }


        /// <param name="id">string</param>
        public void Delete(string id)
        {
            throw new NotImplementedException();

        }

        /// <param name="model">PositionModel</param>
        public void Edit(PositionModel model)
        {
            throw new NotImplementedException();
        }
        public PositionModel GetById(string id)
        {
            // Single throws InvalidOperationException when no position, or more than one, has this
            // code. LevelCode and CentralCode are not filled here.
            PositionModel PositionModel = _dbContext.Positions.Select(s => new PositionModel
            {
                PositionCode = s.PositionCode,
                Name = s.Name,
                Arabic_Name = s.Arabic_Name,
                MinimumSalary = s.MinimumSalary,
                MaximumSalary = s.MaximumSalary

            }).Single(p => p.PositionCode == id);

            return PositionModel;
        }

        /// <returns>List of PositionModel</returns>
        public List<PositionModel> GetAll()
        {
            List<PositionModel> list;
            // Only the code and both names are projected, so the salary bounds keep their default
            // values.
            list = _dbContext.Positions.Select(s => new PositionModel
            {
                PositionCode = s.PositionCode,
                Name = s.Name,
                Arabic_Name = s.Arabic_Name

            }).ToList();

            return list;
        }
        public List<string> GePositionCodes(string sectionCode)
        {
            // The budget codes for the section are loaded into memory first, then used to filter
            // Positions. Each matching position appears once, even if several budget rows name it.
            List<string> positionIds = _dbContext.Budgets.Where(p => p.SectionCode == sectionCode).Select(p => p.PositionCode).ToList();

            return _dbContext.Positions.Where(p => positionIds.Contains(p.PositionCode)).Select(s => s.PositionCode).ToList();
        }
        public List<PositionModel> GetPositionsBySection(string sectionCode)
        {
            // A null or empty section means no section filter, giving every position named in any
            // budget.
            if (string.IsNullOrEmpty(sectionCode))
            {
                return GetPositionsBySections(null);
            }
            else
                return GetPositionsBySections(new List<string> { sectionCode });
        }
        public List<PositionModel> GetPositionsBySections(List<string> sectionCodes)
        {
            IQueryable<string> positionIds;
            // positionIds stays a deferred query, so it is folded into the single Positions query
            // below. A null or empty list means every budget row counts.
            if (sectionCodes != null && sectionCodes.Any())
            {
                positionIds = _dbContext.Budgets.Where(p => sectionCodes.Contains(p.SectionCode)).Select(p => p.PositionCode).AsQueryable();
            }
            else
            {
                positionIds = _dbContext.Budgets.Select(p => p.PositionCode).AsQueryable();
            }
            // Names are prefixed with the code, so code "P1" with name "Clerk" gives "P1 - Clerk".
            // This method also fills LevelCode.
            List<PositionModel> result = _dbContext.Positions.Where(p => positionIds.Contains(p.PositionCode)).Select(s => new PositionModel
             {
                 PositionCode = s.PositionCode,
                 Name = s.PositionCode + " - " + s.Name,
                 Arabic_Name = s.PositionCode + " - " + s.Arabic_Name,
                 LevelCode = s.LevelCode
                ,
                 MinimumSalary = s.MinimumSalary,
                 MaximumSalary = s.MaximumSalary
             }).ToList();

            return result;

        }

        public List<PositionModel> GetAllPositions(DropDownTextKinds textKind)
        {
            // DropDownTextKinds.Name gives plain names; any other kind gives code-prefixed names.
            switch (textKind)
            {
                case DropDownTextKinds.Name:
                    return _dbContext.Positions.Select(s => new PositionModel
                   {
                       PositionCode = s.PositionCode,
                       Name = s.Name,
                       Arabic_Name = s.Arabic_Name
                   ,
                       MinimumSalary = s.MinimumSalary,
                       MaximumSalary = s.MaximumSalary
                   }).ToList();
                default:
                    return _dbContext.Positions.Select(s => new PositionModel
                    {
                        PositionCode = s.PositionCode,
                        Name = s.PositionCode + " - " + s.Name,
                        Arabic_Name = s.PositionCode + " - " + s.Arabic_Name
                    ,
                        MinimumSalary = s.MinimumSalary,
                        MaximumSalary = s.MaximumSalary
                    }).ToList();
            }
        }

        public bool CheckIsOverloadBudget(string positionCode, double totalSalary, out int status)
        {
            // FirstOrDefault gives null for an unknown position code, which is treated like a
            // position with no bounds.
            Position pos = _dbContext.Positions.FirstOrDefault(p => p.PositionCode == positionCode);

            // Status 0 means no violation or no check. Status 1 means below the minimum, and
            // status 2 means above the maximum. The method returns true only when the status is
            // non-zero.
            status = 0;
            if (pos == null || (pos.MinimumSalary == null && pos.MaximumSalary == null))
            {
                return false;
            }

            // If only one bound is set, comparing against the null bound yields false, so only the
            // set bound is checked. With minimum 1000 and maximum 5000: 800 gives status 1 and
            // true, 6000 gives status 2 and true, and 3000 gives status 0 and false. The minimum
            // is checked first.
            if (pos.MinimumSalary > totalSalary)
            {
                status = 1;
                return true;
            }
            if (pos.MaximumSalary < totalSalary)
            {
                status = 2;
                return true;
            }
            return false;
        }

        public PositionModel GetPositionsByEmpCode(int employeeCode)
        {
            // An unknown employee, or one without a position, gives a null position code, and no
            // position then matches: the result is null.
            string positionCode = _dbContext.Employees.Where(p => p.EmployeeCode == employeeCode).Select(p => p.PositionCode).FirstOrDefault();

            // SingleOrDefault throws if more than one position has the same code.
            PositionModel PositionModel = _dbContext.Positions.Select(s => new PositionModel
            {
                PositionCode = s.PositionCode,
                Name = s.Name,
                Arabic_Name = s.Arabic_Name
            }).SingleOrDefault(p => p.PositionCode == positionCode);
            return PositionModel;
        }

        public List<PositionModel> GetAllPositionsBySectionCode(string sectionCode)
        {
            // Unlike GetPositionsBySection, an empty section code is not widened to all sections.
            // The filter runs after the projection, which also includes CentralCode.
            List<string> positionIds = _dbContext.Budgets.Where(p => p.SectionCode == sectionCode).Select(p => p.PositionCode).ToList();
            List<PositionModel> result = _dbContext.Positions.Select(s => new PositionModel
            {
                PositionCode = s.PositionCode,
                Name = s.Name,
                Arabic_Name = s.Arabic_Name,
                CentralCode = s.CentralCode,
                MinimumSalary = s.MinimumSalary,
                MaximumSalary = s.MaximumSalary
            }).Where(p => positionIds.Contains(p.PositionCode)).ToList();
            return result;
        }

        public List<PositionModel> GetAllPositionsBySectionsCode(List<string> sectionsCode)
        {
            // An empty list matches no budget rows, so the result is empty rather than all
            // positions.
            List<string> positionIds = _dbContext.Budgets.Where(p => sectionsCode.Contains(p.SectionCode)).Select(p => p.PositionCode).ToList();
            List<PositionModel> result = _dbContext.Positions.Select(s => new PositionModel
            {
                PositionCode = s.PositionCode,
                Name = s.PositionCode + " - " + s.Name,
                Arabic_Name = s.PositionCode + " - " + s.Arabic_Name,
                MinimumSalary = s.MinimumSalary,
                MaximumSalary = s.MaximumSalary
            }).Where(p => positionIds.Contains(p.PositionCode)).ToList();
            return result;
        }

        public List<PositionsGroupModel> GetPositionsGroupList()
        {
            List<PositionsGroupModel> list;
            // Keeps only groups whose Closed value is not false, and projects their code and both
            // names.
            list = dbContext.PositionsGroups.Where(p => p.Closed != false).Select(s => new PositionsGroupModel
            {
                PositionGroupCode = s.PositionGroupCode,
                Name = s.Name,
                Arabic_Name = s.Arabic_Name

            }).ToList();

            return list;
        }

        public List<PositionModel> GetAllPositionsByGroupCode(List<int?> positionGroupCodes)
        {
            // The condition given to WhereIf is true only for a non-empty list. These positions
            // come from the common context, not the personal one, and their names are
            // code-prefixed.
            List<PositionModel> result = dbContext.Positions.WhereIf(positionGroupCodes != null && positionGroupCodes.Count > 0, p => positionGroupCodes.Contains(p.PositionGroupCode)).Select(s => new PositionModel
            {
                PositionCode = s.PositionCode,
                Name = s.PositionCode + " - " + s.Name,
                Arabic_Name = s.PositionCode + " - " + s.Arabic_Name,
                MinimumSalary = s.MinimumSalary,
                MaximumSalary = s.MaximumSalary
            }).ToList();
            return result;
        }

        public List<PositionModel> GetAllPositionsByLevelCode(List<byte?> levelCodes)
        {
            // Filters by level codes in the same way as the group filter above. Names are not
            // prefixed, and the salary bounds are not filled.
            List<PositionModel> result = _dbContext.Positions.WhereIf(levelCodes != null && levelCodes.Count > 0, p => levelCodes.Contains(p.LevelCode)).Select(s => new PositionModel
            {
                PositionCode = s.PositionCode,
                Name = s.Name,
                Arabic_Name = s.Arabic_Name
            }).ToList();
            return result;
        }
    }
}
