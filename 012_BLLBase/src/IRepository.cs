namespace BLL.Base
{
    /// <summary>
    /// The read by key that every repository offers. Each repository adds its own add, edit and
    /// delete, whose shapes differ (most return the new int key, PositionRepository's Add the new
    /// position code, EmployeeRepository has none).
    /// </summary>
    public interface IRepository<TModel, TKey>
    {
        TModel GetById(TKey id);
    }
}
