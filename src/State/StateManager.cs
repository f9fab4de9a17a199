/*
 * Provides domain operations on states scoped by country: lookups, a filterable query, and create,
 * update and delete commands that return FluentResults values. Create and update reject a name
 * that another state in the same country already uses, answering with the localized 410 error, and
 * delete answers a missing id with 411. Only a successful update publishes a StateUpdatedLocalEto,
 * which carries the state's country and the current user.
 */
using FluentResults;
using Melteria.Masterdata.Extensions;
using Melteria.Masterdata.Localization;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;
using Volo.Abp.EventBus.Local;
using Volo.Abp.Users;

namespace Melteria.Masterdata.State;

public class StateManager : DomainService, IStateManager
{
    private readonly IStateRepository StateRepository;
    private readonly ILocalEventBus LocalEventBus;
    private readonly ICurrentUser CurrentUser;
    private IStringLocalizer<MasterdataResource> Localizer;

    public StateManager(
        IStateRepository stateRepository,
        ILocalEventBus localEventBus,
        ICurrentUser currentUser,
        IStringLocalizer<MasterdataResource> localizer
        )
    {
        StateRepository = stateRepository;
        LocalEventBus = localEventBus;
        CurrentUser = currentUser;
        Localizer = localizer;
    }

    #region Queries

    public async Task<Result<StateEntity>> GetAsync(Guid id)
    {
        return Result.Ok(await StateRepository.GetAsync(id));
    }

    /// <summary>
    ///Will be used To get All State By Country Id
    /// </summary>
    public async Task<Result<List<StateEntity>>> GetAllByCountryIdAsync(Guid id)
    {
        var queryable = await StateRepository.GetQueryableAsync();

        queryable = queryable.Where(x => x.Country!.CountryId == id);

        return Result.Ok(queryable.ToList());
    }

    public async Task<Result<IQueryable<StateEntity>>> GetQueryableByCountryIdAsync(Guid countryId, string? stateName = null)
    {
        var queryable = (await StateRepository.GetQueryableAsync()).Where(x => x.Country!.CountryId == countryId);

        // A null stateName skips the name filter. Any other value, even an empty one, is trimmed
        // and lowercased on both sides and matched as a substring: for example " Ker " becomes
        // "ker" and matches "Kerala".
        queryable = queryable.WhereIf(stateName != null, r => r.StateName!.Trim().ToLower().Contains(stateName!.Trim().ToLower()));

        // The query is returned unexecuted, so callers can add paging or further filters before it
        // runs.
        return Result.Ok(queryable);
    }
    #endregion

    #region Commands

    /// <summary>
    ///Will be used To Add State
    /// </summary>
    public async Task<Result<StateEntity>> CreateAsync(StateEntity entity)
    {
        // The duplicate check uses exact name equality within the entity's own country, so the
        // same name under another country is allowed.
        if (await IsStateNameExists(entity.StateName!, entity.Country!.CountryId))
        {
            return Result.Fail<StateEntity>(Localizer["ErrorCode:Masterdata:410", "State", $"name '{entity.StateName}'"]);
        }

        await StateRepository.InsertAsync(entity);
        return Result.Ok(entity);
    }

    /// <summary>
    /// Will be used to edit State
    /// </summary>
    public async Task<Result<StateEntity>> UpdateAsync(StateEntity entity, string? stateName = null)
    {
        // The check runs before the name is assigned, while entity.StateName still holds the old
        // name. A null or unchanged stateName always passes: renaming "Goa" to "Goa" skips the
        // lookup.
        if (await NotValidStateNameForUpdate(entity.StateName!, entity!.Country!.CountryId, stateName))
        {
            return Result.Fail<StateEntity>(Localizer["ErrorCode:Masterdata:410", "State", $"name '{stateName}'"]);
        }
        // A null stateName keeps the current name, yet the entity is still written and the event
        // still published.
        entity.StateName = stateName ?? entity.StateName;
        var updatedEntity = await StateRepository.UpdateAsync(entity);

        await PublishStateUpdatedEvent(updatedEntity);

        return Result.Ok(updatedEntity);
    }
    /// <summary>
    /// Will be used to edit State after Country name change
    /// </summary>
    public async Task<Result> UpdateStatesCountryNameAsync(Guid id, string name)
    {
        // The repository does the bulk change, and any failure surfaces as an exception, since
        // this method only ever returns Ok.
        await StateRepository.UpdateStateCountryAsync(id, name);

        return Result.Ok();
    }
    public async Task<Result> DeleteAsync(Guid id)
    {
        // The existence check turns a missing id into a 411 failure instead of letting the delete
        // run.
        if (!await StateRepository.AnyAsync(a => a.Id == id))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:411", "State", id]);
        }

        await StateRepository.DeleteAsync(id);
        return Result.Ok();
    }
    #endregion

    #region Private Methods 
    private async Task<bool> IsStateNameExists(string name, Guid countryId)
    {
        return await StateRepository.AnyAsync(x => x.StateName == name && x.Country!.CountryId == countryId);
    }

    private async Task<bool> NotValidStateNameForUpdate(string entityName, Guid countryId, string? name)
    {
        // Short-circuits, so the database is queried only when a new, different name is supplied.
        return name != null && entityName != name && await IsStateNameExists(name, countryId);
    }


    /// <summary>
    /// TenantId is read from the entity; a state with no tenant publishes Guid.Empty.
    /// </summary>
    private async Task PublishStateUpdatedEvent(StateEntity entity)
    {
        await LocalEventBus.PublishAsync(new LocalEventArgs.StateUpdatedLocalEto()
        {
            TenantId = entity.TenantId ?? Guid.Empty,
            StateId = entity.Id,
            StateName = entity.StateName!,
            CountryId = entity.Country!.CountryId,
            CountryName = entity.Country.CountryName!,
            CurrentUser = CurrentUser.ToCustomCurrentUser()
        });

        Logger.LogInformation("State Updated Event In Masterdata Module Published");
    }
    #endregion
}
