/*
 * Reads the Basis bands and switches their ShowInAssignmentRequest flag in bulk. GetAll projects
 * rows through the Entity Framework context created in the constructor. Edit does not use that
 * context: it runs raw SQL through Dapper on a new connection built from the inherited
 * ConnectionString. Dispose releases only the context.
 */
using AutoMapper;
using BLL.Base;
using Dapper;
using DAL.Common;
using Models.Base;
using Models.Common;
using DALTATOArchitectureBase.ExtensionMethods;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace BLL.Common
{
    public class BandSalaryConfigurationRepository : BaseRepository
    {
        private bool disposed;
        private readonly CommonEntities dbContext;

        public BandSalaryConfigurationRepository(string connectionString, Languages language) : base(connectionString, language)
        {
            dbContext = new CommonEntities(connectionString);
        }

        /// <summary>
        /// The context is disposed only on the first call made with disposing true. The flag is set
        /// either way, so later calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    dbContext.Dispose();
                }
            }
            disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Returns all bands, filtered by system effect when one is given
        /// </summary>
        public List<BasisModel> GetAll(int? systemEffect)
        {
            // The projection reads only the four mapped columns into BasisModel instead of loading
            // whole entities.
            var list = dbContext.Basis
                .WhereIf(systemEffect.HasValue, p => p.SystemEffect == systemEffect)
                .Select(p => new BasisModel
                {
                    BandCode = p.BandCode
                    ,
                    Name = p.Name
                    ,
                    Arabic_Name = p.Arabic_Name
                    ,
                    ShowInAssignmentRequest = p.ShowInAssignmentRequest
                }).ToList();
            return list;
        }

        public bool Edit(List<BasisModel> basisModels)
        {
            // Bands are split by their flag into two comma-joined code lists. For example, codes 3
            // and 7 marked true and 5 marked false give "3,7" and "5".
            var SelectedList = basisModels.Where(p => p.ShowInAssignmentRequest == true).Select(p => p.BandCode);
            var UnSelectedList = basisModels.Where(p => p.ShowInAssignmentRequest == false).Select(p => p.BandCode);
            string SelectedIds = string.Join(",", SelectedList);
            string UnSelectedIds = string.Join(",", UnSelectedList);
            try
            {
                using (IDbConnection dbConnection = new SqlConnection(ConnectionString))
                {
                    StringBuilder script = new StringBuilder();
                    // Each UPDATE is appended only when its list is non-empty, so no statement
                    // gets an empty IN () list. Both statements go to the database in a single
                    // Execute call.
                    if (!string.IsNullOrEmpty(SelectedIds))
                        script.AppendLine("update [Basis] set ShowInAssignmentRequest=1 where BandCode in(" + SelectedIds + ")");
                    if (!string.IsNullOrEmpty(UnSelectedIds))
                        script.AppendLine("update [Basis] set ShowInAssignmentRequest=0 where BandCode in(" + UnSelectedIds + ")");
                    dbConnection.Execute(script.ToString());
                }
                return true;
            }
            catch (Exception)
            {
                // Any exception, from the connection or the SQL, is swallowed and reported only as
                // false.
                return false;
            }
        }
    }
}
