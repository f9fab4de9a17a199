using FluentResults;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Services;

namespace Melteria.Masterdata.State;

/// <summary>
/// Domain service contract for states within a country. UpdateStatesCountryNameAsync rewrites the
/// country name stored on every state of that country. The parameter named cityName in the query
/// and update calls holds the state name filter or new value; null means no filter or no change.
/// </summary>
public interface IStateManager : IDomainService
{
    /// <summary>
    /// Get a state
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    Task<Result<StateEntity>> GetAsync(Guid id);
    /// <summary>
    /// Get a list of states by country id
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    Task<Result<List<StateEntity>>> GetAllByCountryIdAsync(Guid id);
    /// <summary>
    /// Create a Iqueryable of states
    /// </summary>
    /// <param name="countryId"></param>
    /// <param name="cityName"></param>
    /// <returns></returns>
    Task<Result<IQueryable<StateEntity>>> GetQueryableByCountryIdAsync(Guid countryId, string cityName = null);
    /// <summary>
    /// Create a new state
    /// </summary>
    /// <param name="entity"></param>
    /// <returns></returns>
    Task<Result<StateEntity>> CreateAsync(StateEntity entity);
    /// <summary>
    /// Update state 
    /// </summary>
    /// <param name="entity"></param>
    /// <param name="cityName"></param>
    /// <returns></returns>
    Task<Result<StateEntity>> UpdateAsync(StateEntity entity, string cityName = null);
    /// <summary>
    /// Update States countryId and countryName
    /// </summary>
    /// <param name="id"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    Task<Result> UpdateStatesCountryNameAsync(Guid id, string name);
    /// <summary>
    /// Delete state by id
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    Task<Result> DeleteAsync(Guid id);
}
