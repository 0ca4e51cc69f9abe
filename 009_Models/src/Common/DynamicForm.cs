namespace Models.Common.DynamicForm
{
    /// <summary>
    /// Row state kept in RowStatusCode; deleted rows stay in the table for their history.
    /// </summary>
    public enum Status
    {
        Active = 1,
        Deleted = 2
    }
}
