/*
 * Manages cities, each carrying nullable State and Country references that expose ids and names.
 * Lookups filter a repository query by state or country id. Create and update reject a name
 * already used by a city in the same country, and UpdateAsync is the only method here that
 * publishes a local event. Two methods pass state or country renames on to repository operations.
 */
using FluentResults;
using Melteria.Masterdata.Extensions;
using Melteria.Masterdata.Localization;
using Melteria.Masterdata.LocalEventArgs;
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

namespace Melteria.Masterdata.City;

public class CityManager : DomainService, ICityManager
{
    private readonly ICityRepository CityRepository;
    private readonly ILocalEventBus LocalEventBus;
    private readonly ICurrentUser CurrentUser;
    private IStringLocalizer<MasterdataResource> Localizer;

    public CityManager(ICityRepository cityRepository, ILocalEventBus localEventBus, ICurrentUser currentUser, IStringLocalizer<MasterdataResource> localizer)
    {
        CityRepository = cityRepository;
        LocalEventBus = localEventBus;
        CurrentUser = currentUser;
        Localizer = localizer;
    }

    public async Task<Result<CityEntity>> GetAsync(Guid id)
    {
        return Result.Ok(await CityRepository.GetAsync(id));
    }

    /// <summary>
    /// Runs the query immediately via ToList, unlike GetQueryableByStateIdAsync, which returns a
    /// deferred query.
    /// </summary>
    public async Task<Result<List<CityEntity>>> GetAllByStateIdAsync(Guid id)
    {
        return Result.Ok((await CityRepository.GetQueryableAsync()).Where(x => x.State!.StateId == id).ToList());
    }

    public async Task<Result<List<CityEntity>>> GetAllByCountryIdAsync(Guid id)
    {
        return Result.Ok((await CityRepository.GetQueryableAsync()).Where(x => x.Country!.CountryId == id).ToList());
    }

    /// <summary>
    /// The name filter applies only when cityName is not null and matches a trimmed, lower-cased
    /// substring. Example: " spring " becomes "spring" and matches "Springfield"; an empty string
    /// matches every city in the state.
    /// </summary>
    public async Task<Result<IQueryable<CityEntity>>> GetQueryableByStateIdAsync(Guid stateId, string? cityName = null)
    {
        return Result.Ok((await CityRepository.GetQueryableAsync()).Where(x => x.State!.StateId == stateId)
            .WhereIf(cityName != null, r => r.CityName.Trim().ToLower().Contains(cityName!.Trim().ToLower())));
    }

    /// <summary>
    /// Uniqueness is per country, so the same name may exist in two countries; Country must be set
    /// because its id is read before the check.
    /// </summary>
    public async Task<Result<CityEntity>> CreateAsync(CityEntity entity)
    {
        if (await this.IsCityNameExists(entity.CityName, entity.Country!.CountryId))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "City", $"name '{entity.CityName}'"]);
        }

        await CityRepository.InsertAsync(entity);
        return Result.Ok(entity);
    }

    /// <summary>
    /// Only the name can change. A null cityName keeps the current name, and the duplicate check is
    /// skipped when the name is null or unchanged. The event is raised after the repository update
    /// returns.
    /// </summary>
    public async Task<Result<CityEntity>> UpdateAsync(CityEntity entity, string? cityName = null)
    {
        if (await this.NotValidCityNameForUpdate(entity.CityName, entity.Country!.CountryId, cityName))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "City", $"name '{cityName}'"]);
        }

        entity.CityName = cityName ?? entity.CityName;

        CityEntity updatedEntity = await CityRepository.UpdateAsync(entity);

        await PublishCityUpdatedEvent(updatedEntity);

        return Result.Ok(updatedEntity);
    }

    /// <summary>
    /// Passes the id and the new name to the repository and reports success unless that call
    /// throws.
    /// </summary>
    public async Task<Result> UpdateCitiesStateNameAsync(Guid id, string name)
    {
        await CityRepository.UpdateCityStateAsync(id, name);
        return Result.Ok();
    }

    public async Task<Result> UpdateCitiesCountryNameAsync(Guid id, string name)
    {
        await CityRepository.UpdateCityCountryAsync(id, name);
        return Result.Ok();
    }

    /// <summary>
    /// Checks existence first, so an unknown id returns the localized 411-key failure; no event is
    /// published.
    /// </summary>
    public async Task<Result> DeleteAsync(Guid id)
    {
        if (!await CityRepository.AnyAsync(a => a.Id == id))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:411", "City", id]);
        }

        await this.CityRepository.DeleteAsync(id);

        return Result.Ok();
    }


    private async Task<bool> IsCityNameExists(string name, Guid countryId)
    {
        return await this.CityRepository.AnyAsync(x => x.CityName == name && x.Country!.CountryId == countryId);
    }

    private async Task<bool> NotValidCityNameForUpdate(string entityName, Guid countryId, string? name)
    {
        return name != null && entityName != name && await this.IsCityNameExists(name, countryId);
    }

    private async Task PublishCityUpdatedEvent(CityEntity entity)
    {
        // A null TenantId is sent as Guid.Empty. State and country details come from the entity
        // itself, so both must be present.
        await this.LocalEventBus.PublishAsync(new CityUpdatedLocalEto
        {
            TenantId = entity.TenantId ?? Guid.Empty,
            CityId = entity.Id,
            CityName = entity.CityName,
            StateId = entity.State!.StateId,
            StateName = entity.State!.StateName,
            CountryId = entity.Country!.CountryId,
            CountryName = entity.Country.CountryName,
            CurrentUser = CurrentUser.ToCustomCurrentUser()
        });
        this.Logger.LogInformation("City Updated Event In Masterdata Module Published");
    }

}
