namespace Models.Base
{
    /// <summary>
    /// Free-text search of a list: when IsQuickSearch is set, SrchQuickSearch is matched against
    /// the names instead of the detailed filters.
    /// </summary>
    public class QuickSearchModel
    {
        public bool IsQuickSearch { get; set; }
        public string SrchQuickSearch { get; set; }
    }

    /// <summary>
    /// Result codes a repository stores in OperationResult.
    /// </summary>
    public enum ResultTypes
    {
        SuccessMessage = 1
    }

    /// <summary>
    /// How drop-down texts are built: plain names, or "code - name".
    /// </summary>
    public enum DropDownTextKinds
    {
        Name = 0,
        Code_Arabic = 1,
        WithName = 2
    }
}
