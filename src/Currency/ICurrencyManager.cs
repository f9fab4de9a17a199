using FluentResults;
using Melteria.Masterdata.Args.Currency;
using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Services;

namespace Melteria.Masterdata.Currency;

/// <summary>
/// Domain service contract for currency records. Failures come back as failed results, so callers
/// check IsFailed before using Value. UpdateAsync takes the already loaded entity plus the changes,
/// so the caller fetches it first, typically with GetAsync. The queryables returned here are
/// deferred and run only when enumerated.
/// </summary>
public interface ICurrencyManager : IDomainService
{
    /// <summary>
    /// Get a currency
    /// </summary>
    Task<Result<CurrencyEntity>> GetAsync(Guid id);
    /// <summary>
    /// Create a IQueryable currency object
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    Task<Result<IQueryable<CurrencyEntity>>> CreateFilteredQuery(CurrencyCreateFilteredQueryArgs args);
    /// <summary>
    /// Get queryable of currency object
    /// </summary>
    /// <returns></returns>
    Task<Result<IQueryable<CurrencyEntity>>> GetQueryableAsync();
    /// <summary>
    /// Create a new currency
    /// </summary>
    /// <param name="entity"></param>
    /// <returns></returns>
    Task<Result<CurrencyEntity>> CreateAsync(CurrencyEntity entity);
    /// <summary>
    /// Update currency
    /// </summary>
    /// <param name="entity"></param>
    /// <param name="args"></param>
    /// <returns></returns>
    Task<Result<CurrencyEntity>> UpdateAsync(CurrencyEntity entity, UpdateCurrencyArgs args);
    /// <summary>
    /// Delete currency by id
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    Task<Result> DeleteAsync(Guid id);
}
