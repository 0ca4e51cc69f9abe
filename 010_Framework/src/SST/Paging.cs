/*
 * Older grid paging types: PagingRequest and its sort entries are converted into the
 * DALTATOArchitectureBase request by ToPagingRequest, and PagingResult carries one page back;
 * QueryableExtensions.ToPagingResult does both steps around the newer implementation.
 */
using System.Collections.Generic;
using System.Linq;

namespace SSTArchitectureBase.Paging
{
    /// <summary>
    /// The older framework's grid page, read as DALTATOArchitectureBase.Paging.PagingRequest:
    /// PageIndex is zero-based; a PageSize of 0 or less returns every row.
    /// </summary>
    public class PagingRequest
    {
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
        public SortObject[] Sort { get; set; }

        /// <summary>
        /// Copies index and size unchanged; a null Sort stays null, and each sort entry maps DESC
        /// to Descending and ASC to Ascending.
        /// </summary>
        internal DALTATOArchitectureBase.Paging.PagingRequest ToPagingRequest()
        {
            return new DALTATOArchitectureBase.Paging.PagingRequest
            {
                PageIndex = PageIndex,
                PageSize = PageSize,
                Sort = Sort?.Select(s => new DALTATOArchitectureBase.Paging.SortObject
                {
                    ColumnName = s.ColumnName,
                    SortDirection = s.SortDirection == SortDirection.DESC
                        ? DALTATOArchitectureBase.Paging.SortDirection.Descending
                        : DALTATOArchitectureBase.Paging.SortDirection.Ascending
                }).ToArray()
            };
        }
    }

    public class SortObject
    {
        public string ColumnName { get; set; }
        public SortDirection SortDirection { get; set; }
    }

    public enum SortDirection
    {
        ASC,
        DESC
    }

    /// <summary>
    /// Filled by copying Items and TotalCount from the newer framework's result.
    /// </summary>
    public class PagingResult<T>
    {
        public List<T> Items { get; set; } = new List<T>();
        public int TotalCount { get; set; }
    }
}
