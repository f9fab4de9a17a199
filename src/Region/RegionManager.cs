/*
 * Region domain service that reads regions by id or by the city, state or country held in their
 * value objects, keeps region names unique within a city, and deletes regions by id. Results come
 * back as FluentResults: a duplicate name fails with localized code 410 and a missing id with 411.
 * A single-region update and the bulk renames of a city, state or country all go through
 * PublishRegionUpdatedEvent, which sends the region's whole current snapshot on the local event
 * bus. Creating and deleting publish no event.
 */
using Melteria.Masterdata.Extensions;
using Melteria.Masterdata.LocalEventArgs;
using Melteria.Masterdata.Localization;
using FluentResults;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;
using Volo.Abp.EventBus.Local;
using Volo.Abp.Users;
using System.Linq.Expressions;

namespace Melteria.Masterdata.Region;
public class RegionManager : DomainService, IRegionManager
{
    private readonly IRegionRepository RegionRepository;
    private readonly ILocalEventBus LocalEventBus;
    private IStringLocalizer<MasterdataResource> Localizer;
    private readonly ICurrentUser CurrentUser;
    public RegionManager(IRegionRepository regionRepository, ILocalEventBus localEventBus,
        ICurrentUser currentUser, IStringLocalizer<MasterdataResource> localizer)
    {
        RegionRepository = regionRepository;
        LocalEventBus = localEventBus;
        CurrentUser = currentUser;
        Localizer = localizer;
    }
    /// <summary>
    /// Wraps the repository result in Ok with no try/catch, so any exception from the repository
    /// reaches the caller instead of becoming a failed Result.
    /// </summary>
    public async Task<Result<RegionEntity>> GetAsync(Guid id)
    {
        return Result.Ok(await RegionRepository.GetAsync(id));
    }

    /// <summary>
    /// Filters on the city value object's id and loads every match into a list; an id with no
    /// regions gives a successful empty list.
    /// </summary>
    public async Task<Result<List<RegionEntity>>> GetAllByCityIdAsync(Guid id)
    {
        return Result.Ok((await RegionRepository.GetQueryableAsync()).Where(x => x.City.CityId == id).ToList());
    }
    public async Task<Result<List<RegionEntity>>> GetAllByStateIdAsync(Guid id)
    {
        return Result.Ok((await RegionRepository.GetQueryableAsync()).Where(x => x.State.StateId == id).ToList());
    }
    public async Task<Result<List<RegionEntity>>> GetAllByCountryIdAsync(Guid id)
    {
        return Result.Ok((await RegionRepository.GetQueryableAsync()).Where(x => x.Country.CountryId == id).ToList());
    }

    /// <summary>
    /// Returns a query that is not yet run. When regionName is given, both sides are trimmed and
    /// lower-cased and matched as a substring; for example " North " becomes "north", which is
    /// found in "Northgate".
    /// </summary>
    public async Task<Result<IQueryable<RegionEntity>>> GetQueryableByCityIdAsync(Guid cityId, string regionName = null)
    {
        return Result.Ok((await RegionRepository.GetQueryableAsync()).Where(x => x.City.CityId == cityId)
        .WhereIf(regionName != null, r => r.RegionName.Trim().ToLower().Contains(regionName.Trim().ToLower())));
    }

    public async Task<Result<RegionEntity>> CreateAsync(RegionEntity entity)
    {
        // Names only need to be unique within the same city, so the same name can be used under
        // another city.
        if (await IsRegionNameExists(entity.RegionName, entity.City.CityId))
        {

            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "Region", $"name '{entity.RegionName}'"]);
        }
        await RegionRepository.InsertAsync(entity);
        return Result.Ok(entity);
    }
    public async Task<Result<RegionEntity>> UpdateAsync(RegionEntity entity, string regionName = null)
    {
        if (await NotValidRegionNameForUpdate(entity.RegionName, entity.City.CityId, regionName))
        {

            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "Region", $"name '{regionName}'"]);
        }
        // A null regionName keeps the current name; the validity check above returns false in that
        // case without querying.
        entity.RegionName = regionName ?? entity.RegionName;

        // The name is assigned first, so the published event carries the new name; the event goes
        // out before the repository update call.
        await PublishRegionUpdatedEvent(entity);

        return Result.Ok(await RegionRepository.UpdateAsync(entity));
    }
    public async Task<Result> UpdateRegionsCityNameAsync(Guid id, string name)
    {
        // The repository applies the new city name to the matching regions and returns them.
        // ToList loads them before one event is published per region; if no region matches,
        // nothing is published and the result is still Ok.
        var updatedEntities = (await RegionRepository.UpdateRegionCityAsync(id, name)).ToList();
        foreach (var entity in updatedEntities)
        {
            await PublishRegionUpdatedEvent(entity);
        }
        return Result.Ok();
    }
    public async Task<Result> UpdateRegionsStateNameAsync(Guid id, string name)
    {
        var updatedEntities = (await RegionRepository.UpdateRegionStateAsync(id, name)).ToList();
        foreach (var entity in updatedEntities)
        {
            await PublishRegionUpdatedEvent(entity);
        }
        return Result.Ok();
    }
    public async Task<Result> UpdateRegionsCountryNameAsync(Guid id, string name)
    {
        var updatedEntities = (await RegionRepository.UpdateRegionCountryAsync(id, name)).ToList();
        foreach (var entity in updatedEntities)
        {
            await PublishRegionUpdatedEvent(entity);
        }
        return Result.Ok();
    }
    public async Task<Result> DeleteAsync(Guid id)
    {
        // Checks for existence first, so an unknown id gives failure 411 instead of a silent
        // delete.
        if (!await RegionRepository.AnyAsync(a => a.Id == id))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:411", "Region", id]);
        }
        await RegionRepository.DeleteAsync(id);
        return Result.Ok();
    }
    private async Task<bool> IsRegionNameExists(string name, Guid cityId)
    {
        // Compares by exact equality with no trimming or case folding, unlike the substring filter
        // in GetQueryableByCityIdAsync.
        return await RegionRepository.AnyAsync(x => x.RegionName == name && x.City.CityId == cityId);
    }

    /// <summary>
    /// Example: with current name "North", passing "North" or null returns false with no query,
    /// while passing "South" looks for an existing "South" in the same city.
    /// </summary>
    private async Task<bool> NotValidRegionNameForUpdate(string entityName, Guid cityId, string name)
    {
        var isnameExist = name != null && entityName != name;
        if (isnameExist) isnameExist = await IsRegionNameExists(name, cityId);
        return isnameExist;
    }

    private async Task PublishRegionUpdatedEvent(RegionEntity entity)
    {
        await LocalEventBus.PublishAsync(new RegionUpdatedLocalEto
        {
            TenantId = entity.TenantId ?? Guid.Empty,
            CurrentUser = CurrentUser.ToCustomCurrentUser(),
            RegionId = entity.Id,
            RegionName = entity.RegionName,
            CityId = entity.City.CityId,
            CityName = entity.City.CityName,
            StateId = entity.State.StateId,
            StateName = entity.State.StateName,
            CountryId = entity.Country.CountryId,
            CountryName = entity.Country.CountryName
        });


        Logger.LogInformation("Region Updated Event In Admin Panel Module Published");
    }
}
