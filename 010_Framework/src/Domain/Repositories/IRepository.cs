using System;
using System.Linq;
using System.Linq.Expressions;
using DALTATOArchitectureBase.Domain.Entities;
using DALTATOArchitectureBase.Paging;

namespace DALTATOArchitectureBase.Domain.Repositories
{
    /// <summary>
    /// The entities of one kind in a unit of work: queries compose on GetAll; Add, Update and
    /// Delete are written when the unit of work commits.
    /// </summary>
    public interface IRepository<T> where T : class, IEntity
    {
        IQueryable<T> GetAll();
        T GetById(object id);
        void Add(T entity);
        void Update(T entity);
        void Delete(Expression<Func<T, bool>> predicate);
    }

    public static class RepositoryQueryExtensions
    {
        /// <summary>
        /// One page of a repository query (see ExtensionMethods.QueryableExtensions.ToPagingResult).
        /// </summary>
        public static PagingResult<T> ToPagingResult<T>(this IQueryable<T> query, PagingRequest pagingRequest) where T : class, IEntity
        {
            return ExtensionMethods.QueryableExtensions.ToPagingResult(query, pagingRequest);
        }
    }
}
