/*
 * Provides domain operations on titles: lookups, a name-filtered query, and create, update and
 * delete commands that return FluentResults values. Each successful command publishes a matching
 * created, updated or deleted local event after the repository call, tagged with the current
 * tenant and user. Create and update refuse a name another title already has, answering with the
 * localized 410 error, and delete answers a missing id with 411.
 */
using FluentResults;
using Melteria.Masterdata.Extensions;
using Melteria.Masterdata.LocalEventArgs;
using Melteria.Masterdata.Localization;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;
using Volo.Abp.EventBus.Local;
using Volo.Abp.Users;

namespace Melteria.Masterdata.Title;

public class TitleManager : DomainService, ITitleManager
{
    private readonly IRepository<TitleEntity, Guid> TitleRepository;
    private IStringLocalizer<MasterdataResource> Localizer;
    private readonly ILocalEventBus LocalEventBus;
    private readonly ICurrentUser CurrentUser;

    public TitleManager(
            IRepository<TitleEntity, Guid> titleRepository,
            IStringLocalizer<MasterdataResource> localizer,
            ICurrentUser currentUser,
            ILocalEventBus localEventBus
        )
    {
        TitleRepository = titleRepository;
        Localizer = localizer;
        CurrentUser = currentUser;
        LocalEventBus = localEventBus;

    }
    #region Queries

    public async Task<Result<TitleEntity>> GetAsync(Guid id)
    {
        // IRepository.GetAsync throws when no title has this id, so a missing id surfaces as an
        // exception rather than a failed Result.
        return Result.Ok(await TitleRepository.GetAsync(id));
    }

    public async Task<Result<IQueryable<TitleEntity>>> CreateFilteredQuery(string name)
    {
        // Null, empty or whitespace-only names skip the filter. Otherwise both sides are trimmed
        // and lowercased and matched as a substring, so " Dr " matches "Dr.".
        return Result.Ok((await TitleRepository.GetQueryableAsync())
            .WhereIf(!string.IsNullOrWhiteSpace(name), x => x.Name.Trim().ToLower().Contains(name.Trim().ToLower())));
    }

    public async Task<Result<IQueryable<TitleEntity>>> GetQueryableAsync()
    {
        return Result.Ok(await TitleRepository.GetQueryableAsync());
    }
    #endregion

    #region Commands
    public async Task<Result<TitleEntity>> CreateAsync(TitleEntity entity)
    {
        // Uniqueness is checked by exact name across titles, with no other field narrowing the
        // match.
        if (await IsTitleNameExists(entity.Name))
        {
            return Result.Fail<TitleEntity>(Localizer["ErrorCode:Masterdata:410", "Title", $"name '{entity.Name}'"]);
        }

        await TitleRepository.InsertAsync(entity);

        // The event follows the insert, so subscribers only hear about titles that passed the
        // duplicate check.
        await PublishTitleCreatedLocalEventAsync(entity);

        return Result.Ok(entity);
    }

    public async Task<Result<TitleEntity>> UpdateAsync(TitleEntity entity, string name)
    {
        // Runs before the name changes, while entity.Name is still the old value, and a null or
        // identical name always passes.
        if (await NotValidTitleNameForUpdate(entity.Name, name))
        {
            return Result.Fail<TitleEntity>(Localizer["ErrorCode:Masterdata:410", "Title", $"name '{name}'"]);
        }

        // A null name keeps the current one, and the entity is still updated and the event still
        // published.
        entity.Name = name ?? entity.Name;

        var updatedEntity = await TitleRepository.UpdateAsync(entity);

        await PublishTitleUpdatedLocalEventAsync(updatedEntity);

        return Result.Ok(updatedEntity);
    }

    public async Task<Result> DeleteAsync(Guid id)
    {
        if (!await TitleRepository.AnyAsync(a => a.Id == id))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:411", "Title", id]);
        }

        await TitleRepository.DeleteAsync(id);

        // The deleted event carries only the id, since the entity is not loaded here.
        await PublishTitleDeletedLocalEventAsync(id);
        return Result.Ok();
    }
    #endregion

    #region Private Methods 
    private async Task<bool> IsTitleNameExists(string name)
    {
        return await TitleRepository.AnyAsync(x => x.Name == name);
    }

    private async Task<bool> NotValidTitleNameForUpdate(string entityName, string name)
    {
        // Queries the database only when a new, different name is supplied.
        return name != null && entityName != name && await IsTitleNameExists(name);
    }


    private async Task PublishTitleCreatedLocalEventAsync(TitleEntity entity)
    {
        await LocalEventBus.PublishAsync(new TitleCreatedLocalEto()
        {
            TenantId = CurrentTenant.Id,
            TitleId = entity.Id,
            TitleName = entity.Name,
            CurrentUser = CurrentUser.ToCustomCurrentUser()
        });
        Logger.LogInformation("Title Created Local Event In Masterdata Module Published");
    }

    private async Task PublishTitleUpdatedLocalEventAsync(TitleEntity entity)
    {
        await LocalEventBus.PublishAsync(new TitleUpdatedLocalEto()
        {
            TenantId = CurrentTenant.Id,
            TitleId = entity.Id,
            TitleName = entity.Name,
            CurrentUser = CurrentUser.ToCustomCurrentUser()
        });
        Logger.LogInformation("Title Updated Local Event In Masterdata Module Published");
    }

    private async Task PublishTitleDeletedLocalEventAsync(Guid id)
    {
        await LocalEventBus.PublishAsync(new TitleDeletedLocalEto()
        {
            TenantId = CurrentTenant.Id,
            TitleId = id,
            CurrentUser = CurrentUser.ToCustomCurrentUser()
        });
        Logger.LogInformation("Title Deleted Local Event In Masterdata Module Published");
    }

    #endregion
}
