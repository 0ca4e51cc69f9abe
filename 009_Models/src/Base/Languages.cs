namespace Models.Base
{
    /// <summary>
    /// UI language. Arabic is 1 and English 2, the ids the SQL queries compare with; the other
    /// names are spellings callers use for the same two values.
    /// </summary>
    public enum Languages
    {
        Arabic = 1,
        English = 2,
        arabic = Arabic,
        AR = Arabic,
        Ar = Arabic,
        ar = Arabic,
        english = English
    }

    /// <summary>
    /// Outcome codes stored in a repository's OperationResult.
    /// </summary>
    public enum OperationResults
    {
        Success = 1
    }
}
