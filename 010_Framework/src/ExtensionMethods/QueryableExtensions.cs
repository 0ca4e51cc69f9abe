using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using DALTATOArchitectureBase.Paging;

namespace DALTATOArchitectureBase.ExtensionMethods
{
    public static class QueryableExtensions
    {
        /// <summary>
        /// Adds the filter only when the condition holds, so optional search fields chain.
        /// </summary>
        public static IQueryable<T> WhereIf<T>(this IQueryable<T> query, bool condition, Expression<Func<T, bool>> predicate)
        {
            return condition ? query.Where(predicate) : query;
        }

        /// <summary>
        /// The same for lists and other in-memory sequences.
        /// </summary>
        public static IEnumerable<T> WhereIf<T>(this IEnumerable<T> source, bool condition, Func<T, bool> predicate)
        {
            return condition ? source.Where(predicate) : source;
        }

        /// <summary>
        /// Counts the whole query, orders it by the requested sort columns and takes one page.
        /// Entity Framework pages only ordered queries, so a request on an entity set needs a sort.
        /// </summary>
        public static PagingResult<T> ToPagingResult<T>(this IQueryable<T> query, PagingRequest pagingRequest)
        {
            return ToPagingResult(query, pagingRequest, query.Count());
        }

        /// <summary>
        /// As above, with the count of the whole query already known to the caller.
        /// </summary>
        public static PagingResult<T> ToPagingResult<T>(this IQueryable<T> query, PagingRequest pagingRequest, int totalCount)
        {
            var result = new PagingResult<T> { TotalCount = totalCount };
            var sort = pagingRequest?.Sort ?? new SortObject[0];
            for (int i = 0; i < sort.Length; i++)
            {
                query = OrderBy(query, sort[i].ColumnName, sort[i].SortDirection == SortDirection.Descending, i > 0);
            }
            if (pagingRequest != null && pagingRequest.PageSize > 0)
            {
                query = query.Skip(Math.Max(pagingRequest.PageIndex, 0) * pagingRequest.PageSize).Take(pagingRequest.PageSize);
            }
            result.Items = query.ToList();
            return result;
        }

        private static IQueryable<T> OrderBy<T>(IQueryable<T> query, string columnName, bool descending, bool thenBy)
        {
            var parameter = Expression.Parameter(typeof(T), "p");
            var property = Expression.PropertyOrField(parameter, columnName);
            var methodName = (thenBy ? "ThenBy" : "OrderBy") + (descending ? "Descending" : "");
            var call = Expression.Call(typeof(Queryable), methodName, new[] { typeof(T), property.Type },
                query.Expression, Expression.Quote(Expression.Lambda(property, parameter)));
            return query.Provider.CreateQuery<T>(call);
        }
    }
}
