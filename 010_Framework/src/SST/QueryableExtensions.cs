using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using SSTArchitectureBase.Paging;
using Base = DALTATOArchitectureBase.ExtensionMethods.QueryableExtensions;

namespace SSTArchitectureBase.ExtensionMethods
{
    /// <summary>
    /// The older framework's query helpers; they work as those of
    /// DALTATOArchitectureBase.ExtensionMethods.
    /// </summary>
    public static class QueryableExtensions
    {
        public static IQueryable<T> WhereIf<T>(this IQueryable<T> query, bool condition, Expression<Func<T, bool>> predicate)
        {
            return Base.WhereIf(query, condition, predicate);
        }

        public static IEnumerable<T> WhereIf<T>(this IEnumerable<T> source, bool condition, Func<T, bool> predicate)
        {
            return Base.WhereIf(source, condition, predicate);
        }

        /// <summary>
        /// One sorted page of the query; totalCount is the caller's count of the whole query.
        /// </summary>
        public static PagingResult<T> ToPagingResult<T>(this IQueryable<T> query, PagingRequest pagingRequest, int totalCount)
        {
            var page = Base.ToPagingResult(query, pagingRequest?.ToPagingRequest(), totalCount);
            return new PagingResult<T> { Items = page.Items, TotalCount = page.TotalCount };
        }
    }
}
