/*
 * Answers settings queries with a fresh Entity Framework context on each call and reads only each
 * row's key and value into models; both lookups share one private filter method.
 */
using System.Collections.Generic;
using System.Linq;
using BLL.Base;
using DAL.Common;
using Models.Base;
using Models.Common;

namespace BLL.Common
{
    /// <summary>
    /// Reads the application settings of the ConfigParameter table, by key or by category.
    /// </summary>
    public class ConfigParameterRepository : BaseRepository
    {
        /// <summary>
        /// Chains to the two-argument constructor with English as the language.
        /// </summary>
        public ConfigParameterRepository(string connectionString)
            : this(connectionString, Languages.English)
        {
        }

        public ConfigParameterRepository(string connectionString, Languages language)
            : base(connectionString, language)
        {
        }

        /// <summary>
        /// Returns null when no setting has that key.
        /// </summary>
        public ConfigParameterModel GetById(string configKey)
        {
            // SingleOrDefault throws when more than one row has the key.
            return Get(p => p.ConfigKey == configKey).SingleOrDefault();
        }

        public List<ConfigParameterModel> GetByCategory(int configCategoryCode)
        {
            return Get(p => p.ConfigCategoryCode == configCategoryCode);
        }

        private List<ConfigParameterModel> Get(System.Linq.Expressions.Expression<System.Func<ConfigParameter, bool>> predicate)
        {
            // The context is disposed on return, and ToList runs the query first, so the list is
            // complete before the connection closes.
            using (var dbContext = new CommonEntities(ConnectionString))
            {
                return dbContext.ConfigParameters.Where(predicate).Select(p => new ConfigParameterModel
                {
                    ConfigKey = p.ConfigKey,
                    ConfigValue = p.ConfigValue
                }).ToList();
            }
        }
    }
}
