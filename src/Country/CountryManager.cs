/*
 * Manages countries through a repository, returning FluentResults results with localized messages
 * instead of throwing for rule failures. Creation and update reject a name already used by another
 * country. Only update publishes a local event, carrying the tenant, country id, name and current
 * user. Deletion checks existence first and returns a 411 failure for an unknown id.
 */
using FluentResults;
using Melteria.Masterdata.Extensions;
using Melteria.Masterdata.Localization;
using Melteria.Masterdata.LocalEventArgs;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;
using Volo.Abp.EventBus.Local;
using Volo.Abp.Users;

namespace Melteria.Masterdata.Country;

public class CountryManager(
    IRepository<CountryEntity, Guid> countryRepository,
    ILocalEventBus localEventBus,
    ICurrentUser currentUser,
    IStringLocalizer<MasterdataResource> localizer) : DomainService, ICountryManager
{
    private readonly IRepository<CountryEntity, Guid> CountryRepository = countryRepository;
    private readonly ILocalEventBus LocalEventBus = localEventBus;
    private readonly ICurrentUser CurrentUser = currentUser;
    private IStringLocalizer<MasterdataResource> Localizer = localizer;

    public async Task<Result<CountryEntity>> GetAsync(Guid id)
    {
        var response = Result.Ok(await CountryRepository.GetAsync(id, true));
        return response;
    }

    /// <summary>
    /// A null name returns the unfiltered query; otherwise names match as trimmed, lower-cased
    /// substrings, so 'ger' matches 'Germany'.
    /// </summary>
    public async Task<Result<IQueryable<CountryEntity>>> CreateFilteredQuery(
        string? name = null)
    {
        return Result.Ok((await CountryRepository.GetQueryableAsync())
            .WhereIf(name != null, r => r.CountryName.Trim().ToLower().Contains(name!.Trim().ToLower())));
    }

    public async Task<Result<IQueryable<CountryEntity>>> GetQueryableAsync()
    {
        return Result.Ok(await CountryRepository.GetQueryableAsync());
    }

    /// <summary>
    /// The name check is exact equality, unlike the substring match in CreateFilteredQuery, and no
    /// event is published here.
    /// </summary>
    public async Task<Result<CountryEntity>> CreateAsync(CountryEntity entity)
    {
        if (await IsCountryNameExists(entity.CountryName))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "Country", $"name '{entity.CountryName}'"]);
        }

        await CountryRepository.InsertAsync(entity);

        return Result.Ok(entity);
    }

    /// <summary>
    /// A null countryName keeps the current name, and the duplicate check runs only when the new
    /// name differs, so renaming 'France' to 'France' succeeds without a lookup.
    /// </summary>
    public async Task<Result<CountryEntity>> UpdateAsync(CountryEntity entity, string? countryName = null)
    {
        if (await NotValidCountryNameForUpdate(entity.CountryName, countryName))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "Country", $"name '{countryName}'"]);
        }

        entity.CountryName = countryName ?? entity.CountryName;

        var updatedEntity = await CountryRepository.UpdateAsync(entity);

        await PublishCountryUpdatedLocalEventAsync(updatedEntity);

        return Result.Ok(updatedEntity);
    }

    /// <summary>
    /// Deleting raises no local event.
    /// </summary>
    public async Task<Result> DeleteAsync(Guid id)
    {
        if (!await CountryRepository.AnyAsync(a => a.Id == id))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:411", "Country", id]);
        }

        await CountryRepository.DeleteAsync(id);

        return Result.Ok();
    }

    private async Task<bool> IsCountryNameExists(string name)
    {
        return await CountryRepository.AnyAsync(x => x.CountryName == name);
    }

    /// <summary>
    /// True only when a non-null name differs from the current one and is already taken; the
    /// null-forgiving argument is reached only after the null check.
    /// </summary>
    private async Task<bool> NotValidCountryNameForUpdate(string entityName, string? name)
    {
        var shouldCheck = name != null && entityName != name;
        if (shouldCheck)
        {
            shouldCheck = await IsCountryNameExists(name!);
        }

        return shouldCheck;
    }

    /// <summary>
    /// TenantId comes from the current tenant context, not from the entity.
    /// </summary>
    private async Task PublishCountryUpdatedLocalEventAsync(CountryEntity entity)
    {
        await LocalEventBus.PublishAsync(
            new CountryUpdatedLocalEto
            {
                TenantId = CurrentTenant.Id,
                CountryId = entity.Id,
                CountryName = entity.CountryName,
                CurrentUser = CurrentUser.ToCustomCurrentUser()
            }
        );

        Logger.LogInformation("Country Updated Local Event In Masterdata Module Published");
    }
}
