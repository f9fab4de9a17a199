using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Linq.Expressions;

namespace Melteria.Masterdata.Extensions;

public static class QueryableExtensions
{
    /// <summary>Applies every filter, then the sorting.</summary>
    public static IQueryable<T> InvokeFilters<T>(this IQueryable<T> query,
        IEnumerable<Expression<Func<T, bool>>> filters, string? sorting)
        => filters.Aggregate(query, (current, filter) => current.Where(filter)).InvokeSorting(sorting);

    /// <summary>Orders by a dynamic expression such as "Name desc"; blank leaves the order as is.</summary>
    public static IQueryable<T> InvokeSorting<T>(this IQueryable<T> query, string? sorting)
        => string.IsNullOrWhiteSpace(sorting) ? query : query.OrderBy(sorting);
}
