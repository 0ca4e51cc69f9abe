namespace Models.Base
{
    /// <summary>
    /// Marks a model whose table changes are recorded in the audit log.
    /// </summary>
    public interface IAuditModel
    {
    }
}
