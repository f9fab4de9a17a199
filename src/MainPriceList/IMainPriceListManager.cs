using FluentResults;
using Melteria.Masterdata.Args.MainPriceList;
using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Services;

namespace Melteria.Masterdata.MainPriceList;

/// <summary>
/// Domain service contract for main price lists and their logs. Activation and deactivation are
/// separate calls taking the loaded entity. AddMainPriceListLog is synchronous and only changes the
/// entity it returns, so the caller still has to persist that entity for the log to be saved.
/// CreateFilteredQuery treats each null filter as not applied, so calling it with no arguments
/// gives an unfiltered query.
/// </summary>
public interface IMainPriceListManager : IDomainService
{
    /// <summary>
    /// Get a main price list
    /// </summary>
    /// <returns></returns>
    Task<Result<MainPriceListEntity>> GetAsync(Guid id);
    /// <summary>
    /// Get a main price list by name
    /// </summary>
    /// <returns></returns>
    Task<Result<MainPriceListEntity>> GetMainPriceListByNameAsync(string name);
    /// <summary>
    /// Create IQueryable main price list objects
    /// </summary>
    /// <param name="code"></param>
    /// <param name="name"></param>
    /// <param name="activeStatus"></param>
    /// <returns></returns>
    Task<Result<IQueryable<MainPriceListEntity>>> CreateFilteredQuery(string? code = null,
                                                                        string? name = null,
                                                                        bool? activeStatus = null);
    /// <summary>
    /// Get queryable of main price list object
    /// </summary>
    /// <returns></returns>
    Task<Result<IQueryable<MainPriceListEntity>>> GetQueryableAsync();
    /// <summary>
    /// Create a new main price list
    /// </summary>
    /// <param name="entity"></param>
    /// <returns></returns>
    Task<Result<MainPriceListEntity>> CreateAsync(MainPriceListEntity entity);
    /// <summary>
    /// Get IQueryable MainPriceListLogValueObject objects for a specific main price list id.
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    Task <Result< IQueryable<MainPriceListLogValueObject>>> GetMainPriceListLogListByMainPriceListIdAsync(Guid id);
    /// <summary>
    /// Update main price list
    /// </summary>
    /// <param name="entity"></param>
    /// <param name="args"></param>
    /// <returns></returns>
    Task<Result<MainPriceListEntity>> UpdateAsync(MainPriceListEntity entity, UpdateMainPriceListArgs args);
    /// <summary>
    /// Deactivate main price list
    /// </summary>
    /// <param name="entity"></param>
    /// <returns></returns>
    Task<Result> DeactivateMainPriceListAsync(MainPriceListEntity entity);
    /// <summary>
    /// Activate main price list
    /// </summary>
    /// <param name="entity"></param>
    /// <returns></returns>
    Task<Result> ActivateMainPriceListAsync(MainPriceListEntity entity);
    /// <summary>
    /// Delete mainPriceList by id
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    Task<Result> DeleteAsync(Guid id);
    /// <summary>
    /// Add main price list log
    /// </summary>
    /// <param name="entity"></param>
    /// <param name="mainPriceListLog"></param>
    /// <returns></returns>
    Result<MainPriceListEntity> AddMainPriceListLog(MainPriceListEntity entity,  MainPriceListLogValueObject mainPriceListLog);
}
