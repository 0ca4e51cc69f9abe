using System.Collections.Generic;

namespace DALTATOArchitectureBase.Paging
{
    /// <summary>
    /// The rows of one page and the number of rows the whole query has.
    /// </summary>
    public class PagingResult<T>
    {
        public List<T> Items { get; set; } = new List<T>();
        public int TotalCount { get; set; }
    }
}
