using System;
using Models.Base;

namespace BLL.Base
{
    /// <summary>
    /// Base of every repository: the database it works on, the language of the names it returns
    /// and the result of its last write (rows saved, or a negative validation code).
    /// </summary>
    public abstract class BaseRepository
    {
        protected BaseRepository(string connectionString, Languages language)
        {
            ConnectionString = connectionString;
            LanguageId = language;
        }

        public string ConnectionString { get; protected set; }

        public Languages LanguageId { get; protected set; }

        public int OperationResult { get; set; }
    }
}
