using FluentResults;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Services;

namespace Melteria.Masterdata.Region;

/// <summary>
/// Domain service contract for regions within the city, state and country hierarchy. The rename
/// calls take the parent id and its new name and rewrite the parent name stored on every region
/// under it, so these stored copies match the parent again. A null regionName means no name filter
/// or no name change.
/// </summary>
public interface IRegionManager : IDomainService
{
    /// <summary>
    /// Get a region
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    Task<Result<RegionEntity>> GetAsync(Guid id);
    /// <summary>
    /// Get all regions by city id
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    Task<Result<List<RegionEntity>>> GetAllByCityIdAsync(Guid id);
    /// <summary>
    /// Get all regions by state id
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    Task<Result<List<RegionEntity>>> GetAllByStateIdAsync(Guid id);
    /// <summary>
    /// Get all regions by country id
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    Task<Result<List<RegionEntity>>> GetAllByCountryIdAsync(Guid id);
    /// <summary>
    /// Create a IQueryable region object
    /// </summary>
    /// <param name="cityId"></param>
    /// <param name="regionName"></param>
    /// <returns></returns>
    Task<Result<IQueryable<RegionEntity>>> GetQueryableByCityIdAsync(Guid cityId, string regionName = null);
    /// <summary>
    /// Create a new region
    /// </summary>
    /// <param name="entity"></param>
    /// <returns></returns>
    Task<Result<RegionEntity>> CreateAsync(RegionEntity entity);
    /// <summary>
    /// Update a region 
    /// </summary>
    /// <param name="entity"></param>
    /// <param name="regionName"></param>
    /// <returns></returns>
    Task<Result<RegionEntity>> UpdateAsync(RegionEntity entity, string regionName = null);
    /// <summary>
    /// Update regions cityId and cityName
    /// </summary>
    /// <param name="id"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    Task<Result> UpdateRegionsCityNameAsync(Guid id, string name);
    /// <summary>
    /// Update regions stateId and stateName
    /// </summary>
    /// <param name="id"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    Task<Result> UpdateRegionsStateNameAsync(Guid id, string name);
    /// <summary>
    /// Update regions countryId and countyName
    /// </summary>
    /// <param name="id"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    Task<Result> UpdateRegionsCountryNameAsync(Guid id, string name);
    /// <summary>
    /// Delete region by id
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    Task<Result> DeleteAsync(Guid id);
}
