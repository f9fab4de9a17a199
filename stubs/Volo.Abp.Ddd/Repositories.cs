// Stands in for the unserved ABP package Volo.Abp.Ddd.Domain (repository contracts).
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Entities;

namespace Volo.Abp.Domain.Repositories;

/// <summary>
/// ABP's repositories also offer members that this contract lacks, among them FindAsync,
/// GetListAsync and GetPagedListAsync, so code calling those builds against ABP but not against
/// this stub.
/// </summary>
public interface IRepository<TEntity> where TEntity : class, IEntity
{
    Task<IQueryable<TEntity>> GetQueryableAsync();
    Task<long> GetCountAsync(CancellationToken cancellationToken = default);
    Task<TEntity> InsertAsync(TEntity entity, bool autoSave = false, CancellationToken cancellationToken = default);
    Task InsertManyAsync(IEnumerable<TEntity> entities, bool autoSave = false, CancellationToken cancellationToken = default);
    Task<TEntity> UpdateAsync(TEntity entity, bool autoSave = false, CancellationToken cancellationToken = default);
    Task UpdateManyAsync(IEnumerable<TEntity> entities, bool autoSave = false, CancellationToken cancellationToken = default);
    Task DeleteAsync(TEntity entity, bool autoSave = false, CancellationToken cancellationToken = default);
    Task DeleteAsync(Expression<Func<TEntity, bool>> predicate, bool autoSave = false, CancellationToken cancellationToken = default);
    Task DeleteManyAsync(IEnumerable<TEntity> entities, bool autoSave = false, CancellationToken cancellationToken = default);
}

public interface IRepository<TEntity, TKey> : IRepository<TEntity> where TEntity : class, IEntity<TKey>
{
    Task<TEntity> GetAsync(TKey id, bool includeDetails = true, CancellationToken cancellationToken = default);
    Task DeleteAsync(TKey id, bool autoSave = false, CancellationToken cancellationToken = default);
    Task DeleteManyAsync(IEnumerable<TKey> ids, bool autoSave = false, CancellationToken cancellationToken = default);
}

/// <summary>Queries run on the repository itself, through its queryable.</summary>
public static class RepositoryAsyncExtensions
{
    public static async Task<bool> AnyAsync<T>(this IRepository<T> repository, Expression<Func<T, bool>> predicate,
        CancellationToken cancellationToken = default) where T : class, IEntity
        => await (await repository.GetQueryableAsync()).AnyAsync(predicate, cancellationToken);

    public static async Task<int> CountAsync<T>(this IRepository<T> repository,
        CancellationToken cancellationToken = default) where T : class, IEntity
        => await (await repository.GetQueryableAsync()).CountAsync(cancellationToken);

    public static async Task<T?> FirstOrDefaultAsync<T>(this IRepository<T> repository, Expression<Func<T, bool>> predicate,
        CancellationToken cancellationToken = default) where T : class, IEntity
        => await (await repository.GetQueryableAsync()).FirstOrDefaultAsync(predicate, cancellationToken);
}
