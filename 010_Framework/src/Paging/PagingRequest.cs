namespace DALTATOArchitectureBase.Paging
{
    /// <summary>
    /// One page of a grid: PageIndex is zero-based; a PageSize of 0 or less returns every row.
    /// Sort lists the columns to order by, first one first.
    /// </summary>
    public class PagingRequest
    {
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
        public SortObject[] Sort { get; set; }
    }

    public class SortObject
    {
        public string ColumnName { get; set; }
        public SortDirection SortDirection { get; set; }
    }

    public enum SortDirection
    {
        Ascending,
        Descending
    }
}
