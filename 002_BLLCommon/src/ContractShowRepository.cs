/*
 * Reads and updates the contract rows of CommonEntities as ContractModel objects, through one
 * Entity Framework context that the constructor creates and Dispose releases. GetAll and GetById
 * build the same eight-field projection. Edit writes back only the five Show flags, matched by
 * ContractCode, and saves them in a single SaveChanges call.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using AutoMapper;
using BLL.Base;
using Models.Common;
using DAL.Common;

using Models.Base;

namespace BLL.Common
{
    public class ContractShowRepository : BaseRepository
    {
        #region Properties
        #region Properties

        private bool disposed;
        /// <summary>
        /// Built from the same connection string the base class receives and owned by this
        /// instance; Dispose(true) is where it is released.
        /// </summary>
        private readonly CommonEntities dbContext;

        #endregion Properties
        #endregion Properties
        #region Constructors

        public ContractShowRepository(String connectionString, Languages language)
            : base(connectionString, language)
        {
            dbContext = new CommonEntities(connectionString);
        }
        #endregion Constructors
        #region Override

        /// <summary>
        /// The flag is set even when disposing is false, so after such a call a later Dispose(true)
        /// skips the context.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.dbContext.Dispose();
                }
            }
            this.disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion override
        #region Methods
        #region Methods

        public List<ContractModel> GetAll()
        {
            // The projection runs in the database, so only these columns are read; an empty table
            // gives an empty list, not null.
            List<ContractModel> contractCollection =
            dbContext.Contracts.Select(p => new ContractModel
            {
                ContractCode = p.ContractCode,
                Name = p.Name,
                ArabicName = p.Arabic_Name,
                ShowInAssignmentRequest = p.ShowInAssignmentRequest,
                ShowHomeInstitutionInNewHire = p.ShowHomeInstitutionInNewHire,
                ShowFacultyInNewHire = p.ShowFacultyInNewHire,
                ShowDeanNameInNewHire = p.ShowDeanNameInNewHire,
                ShowNumberOfMandateDayInNewHire = p.ShowNumberOfMandateDayInNewHire
            }).ToList();
            return contractCollection;
        }

        /// <summary>
        /// Returns null when no contract has the given code; the filter runs in the database and
        /// FirstOrDefault takes at most one row.
        /// </summary>
        public ContractModel GetById(byte contractCode)
        {
            ContractModel model =
                dbContext.Contracts.Where(x => x.ContractCode == contractCode).Select(p => new ContractModel
                {
                    ContractCode = p.ContractCode,
                    Name = p.Name,
                    ArabicName = p.Arabic_Name,
                    ShowInAssignmentRequest = p.ShowInAssignmentRequest,
                    ShowHomeInstitutionInNewHire = p.ShowHomeInstitutionInNewHire,
                    ShowFacultyInNewHire = p.ShowFacultyInNewHire,
                    ShowDeanNameInNewHire = p.ShowDeanNameInNewHire,
                    ShowNumberOfMandateDayInNewHire = p.ShowNumberOfMandateDayInNewHire
                }).FirstOrDefault();

            return model;
        }

        public bool Edit(List<ContractModel> contractModels)
        {
            bool result;
            try
            {
                // Loads every contract, so each stored row needs a model in the list: a missing
                // one leaves model null, the next line throws, the catch returns false and nothing
                // is saved. With duplicate codes the first model wins; models matching no row are
                // ignored.
                var entities = dbContext.Contracts.ToList();
                foreach (var entity in entities)
                {
                    var model = contractModels.Where(p => p.ContractCode == entity.ContractCode).FirstOrDefault();
                    entity.ShowInAssignmentRequest = model.ShowInAssignmentRequest;
                    entity.ShowHomeInstitutionInNewHire = model.ShowHomeInstitutionInNewHire;
                    entity.ShowFacultyInNewHire = model.ShowFacultyInNewHire;
                    entity.ShowDeanNameInNewHire = model.ShowDeanNameInNewHire;
                    entity.ShowNumberOfMandateDayInNewHire = model.ShowNumberOfMandateDayInNewHire;

                    // Setting the state to Modified marks every column as changed, so the UPDATE
                    // writes the whole row, not only the five flags set above.
                    dbContext.Entry(entity).State = EntityState.Modified;
                }
                OperationResult = dbContext.SaveChanges();
                // One saved row or more counts as success.
                result = OperationResult >= 1;
            }
            catch (Exception)
            {
                // Loading, matching and saving all end here on failure; OperationResult keeps its
                // earlier value when SaveChanges did not return.
                result = false;
            }
           
            return result;
        }
        #endregion
    }
        #endregion
}
