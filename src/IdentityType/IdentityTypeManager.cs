/*
 * Runs queries, creation, update and deletion of identity types against a repository.
 * Business-rule failures come back as FluentResults failures with localized messages rather than
 * as exceptions. Create and update keep code and name unique among stored identity types. Delete
 * refuses ids that do not exist. After each successful write, a private helper queues a local
 * event carrying the tenant id, the identity type and the converted current user.
 */
using FluentResults;
using Melteria.Masterdata.LocalEventArgs;
using Melteria.Masterdata.Localization;
using Melteria.Masterdata.Extensions;
using Melteria.Masterdata.Args.IdentityType;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Volo.Abp.Domain.Services;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.EventBus.Local;
using Volo.Abp.Users;

namespace Melteria.Masterdata.IdentityType;

public class IdentityTypeManager : DomainService, IIdentityTypeManager
{
    private readonly IRepository<IdentityTypeEntity, Guid> IdentityTypeRepository;
    private readonly ILocalEventBus LocalEventBus;
    private readonly ICurrentUser CurrentUser;
    /// <summary>
    /// Supplies the localized failure texts; its key takes the entity label and the offending value
    /// as format arguments.
    /// </summary>
    private IStringLocalizer<MasterdataResource> Localizer;
    public IdentityTypeManager(
        IRepository<IdentityTypeEntity, Guid> identityTypeRepository,
        IStringLocalizer<MasterdataResource> localizer,
        ILocalEventBus localEventBus,
        ICurrentUser currentUser)
    {
        this.IdentityTypeRepository = identityTypeRepository;
        Localizer = localizer;
        LocalEventBus = localEventBus;
        CurrentUser = currentUser;
    }

    public async Task<Result<IdentityTypeEntity>> GetAsync(Guid id)
    {
        // A missing id surfaces from the repository as an exception, not as a failed Result.
        var result = await IdentityTypeRepository.GetAsync(id, includeDetails: true);
        return Result.Ok(result);
    }

    /// <summary>
    /// Returns a deferred query that callers can extend before it runs. A null SearchKey applies no
    /// name filter, while an empty string matches every name. A null IsActive includes both active
    /// and inactive rows.
    /// </summary>
    public async Task<Result<IQueryable<IdentityTypeEntity>>> CreateFilteredQuery(IdentityTypeCreateFilteredQueryArgs args)
    {
        var queryable = await IdentityTypeRepository.GetQueryableAsync();
        if (args.SearchKey != null)
        {
            queryable = queryable.Where(x => x.Name.Contains(args.SearchKey));
        }

        if (args.IsActive.HasValue)
        {
            queryable = queryable.Where(x => x.IsActive == args.IsActive);
        }
        return Result.Ok(queryable);
    }

    /// <summary>
    /// Unlike CreateFilteredQuery, this always drops inactive identity types.
    /// </summary>
    public async Task<Result<IQueryable<IdentityTypeEntity>>> GetQueryableAsync()
    {
        return Result.Ok((await IdentityTypeRepository.GetQueryableAsync()).Where(x => x.IsActive == true));
    }

    public async Task<Result<IdentityTypeEntity>> CreateAsync(IdentityTypeEntity entity)
    {
        // Code is checked before name, so an entity that clashes on both reports only the code.
        if (await IsIdentityTypeCodeExists(entity.Code))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "IdentityType", "code '" + entity.Code + "'"]);
        }

        if (await IsIdentityTypeNameExists(entity.Name))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "IdentityType", "name '" + entity.Name + "'"]);
        }

        await IdentityTypeRepository.InsertAsync(entity);
        await PublishIdentityTypeCreatedLocalEventAsync(entity);
        return Result.Ok(entity);
    }

    /// <summary>
    /// Args act as a partial patch: a null field keeps the entity's current value.
    /// </summary>
    public async Task<Result<IdentityTypeEntity>> UpdateAsync(IdentityTypeEntity entity, UpdateIdentityTypeArgs args)
    {
        if (await NotValidIdentityTypeCodeForUpdate(entity.Code, args.Code))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "IdentityType", "code '" + args.Code + "'"]);
        }

        if (await NotValidIdentityTypeNameForUpdate(entity.Name, args.Name))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "IdentityType", "name '" + args.Name + "'"]);
        }

        // Because of the null-coalescing, a field can never be cleared to null through this
        // method.
        entity.Code = args.Code ?? entity.Code;
        entity.Name = args.Name ?? entity.Name;
        entity.SecondaryLanguageName = args.SecondaryLanguageName ?? entity.SecondaryLanguageName;
        entity.Description = args.Description ?? entity.Description;
        entity.IsActive = args.IsActive ?? entity.IsActive;

        var updatedEntity = await IdentityTypeRepository.UpdateAsync(entity);
        await PublishIdentityTypeUpdatedLocalEventAsync(updatedEntity);
        return Result.Ok(updatedEntity);
    }

    /// <summary>
    /// The existence check gives a localized failure instead of letting the repository decide what
    /// happens with an unknown id.
    /// </summary>
    public async Task<Result> DeleteAsync(Guid id)
    {
        if (!await IdentityTypeRepository.AnyAsync(a => a.Id == id))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:411", "IdentityType", id]);
        }
        await IdentityTypeRepository.DeleteAsync(id);
        await PublishIdentityTypeDeletedLocalEventAsync(id);
        return Result.Ok();
    }
    private async Task<bool> IsIdentityTypeCodeExists(string code) => await IdentityTypeRepository.AnyAsync(x => x.Code == code);
    /// <summary>
    /// Fails only when a new, different code is supplied that another row already uses. For
    /// example, an entity whose code is "A" with args.Code "A" or null passes without a query,
    /// while args.Code "B" fails if any row has code "B".
    /// </summary>
    private async Task<bool> NotValidIdentityTypeCodeForUpdate(string entityCode, string code) => code != null && entityCode != code && await IsIdentityTypeCodeExists(code);

    private async Task<bool> IsIdentityTypeNameExists(string name) => await IdentityTypeRepository.AnyAsync(x => x.Name == name);
    private async Task<bool> NotValidIdentityTypeNameForUpdate(string entityName, string name) => name != null && entityName != name && await IsIdentityTypeNameExists(name);



    private async Task PublishIdentityTypeCreatedLocalEventAsync(IdentityTypeEntity entity)
    {
        // With onUnitOfWorkComplete set, handlers receive the event only once the surrounding unit
        // of work completes, so a rolled-back save publishes nothing. CurrentTenant comes from the
        // DomainService base.
        await LocalEventBus.PublishAsync(
                new IdentityTypeCreatedLocalEto
                {
                    TenantId = CurrentTenant.Id,
                    IdentityTypeId = entity.Id,
                    IdentityTypeCode = entity.Code,
                    IdentityTypeName = entity.Name,
                    CurrentUser = CurrentUser.ToCustomCurrentUser()
                }
            , onUnitOfWorkComplete: true);
        // Logged when the event is queued, which can be before any handler has run.
        Logger.LogInformation("IdentityType Created Local Event In Masterdata Module Published");
    }
    private async Task PublishIdentityTypeUpdatedLocalEventAsync(IdentityTypeEntity entity)
    {
        await LocalEventBus.PublishAsync(
                new IdentityTypeUpdatedLocalEto
                {
                    TenantId = CurrentTenant.Id,
                    IdentityTypeId = entity.Id,
                    IdentityTypeCode = entity.Code,
                    IdentityTypeName = entity.Name,
                    CurrentUser = CurrentUser.ToCustomCurrentUser()
                }
            , onUnitOfWorkComplete: true);
        Logger.LogInformation("IdentityType Updated Local Event In Masterdata Module Published");
    }
    /// <summary>
    /// Only the id is available after deletion, so this event carries no code or name.
    /// </summary>
    private async Task PublishIdentityTypeDeletedLocalEventAsync(Guid id)
    {
        await LocalEventBus.PublishAsync(
                new IdentityTypeDeletedLocalEto
                {
                    TenantId = CurrentTenant.Id,
                    IdentityTypeId = id,
                    CurrentUser = CurrentUser.ToCustomCurrentUser()
                }
            , onUnitOfWorkComplete: true);
        Logger.LogInformation("IdentityType Deleted Local Event In Masterdata Module Published");
    }
}
