using System.Data.Entity;
using System.Data.Entity.SqlServer;

namespace DAL
{
    /// <summary>
    /// Registers the SQL Server provider in code, so the contexts need no entityFramework section
    /// in the host's config file.
    /// </summary>
    public class DalDbConfiguration : DbConfiguration
    {
        public DalDbConfiguration()
        {
            SetProviderServices(SqlProviderServices.ProviderInvariantName, SqlProviderServices.Instance);
        }
    }
}
