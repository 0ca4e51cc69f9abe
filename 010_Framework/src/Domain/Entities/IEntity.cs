namespace DALTATOArchitectureBase.Domain.Entities
{
    /// <summary>
    /// Marks a domain entity, the kind of class a repository serves.
    /// </summary>
    public interface IEntity
    {
    }
}
