namespace BLL.Base
{
    /// <summary>
    /// Read, add, edit and delete of one kind of record; Add returns the new key.
    /// </summary>
    public interface IRepository<TModel, TKey>
    {
        TModel GetById(TKey id);
        int Add(TModel model);
        void Edit(TModel model);
        void Delete(TKey id);
    }
}
