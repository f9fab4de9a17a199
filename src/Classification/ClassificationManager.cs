/*
 * Implements classification reads, filtered queries, creation, update and deletion over a
 * repository, returning FluentResults results instead of throwing for business rule failures.
 * Create and update first check that the code and name are not already used, then write through
 * the repository and publish a matching local event carrying the tenant id and current user.
 * Delete checks existence, deletes and publishes a deleted event. Failures carry localized
 * messages keyed ErrorCode:Masterdata:410 for duplicates and 411 for a missing id, and no event is
 * raised for rejected input.
 */
using FluentResults;
using Melteria.Masterdata.Args.Classification;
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

namespace Melteria.Masterdata.Classification;

public class ClassificationManager(
    IRepository<ClassificationEntity, Guid> classificationRepository,
    IStringLocalizer<MasterdataResource> localizer,
    ILocalEventBus localEventBus,
    ICurrentUser currentUser) : DomainService, IClassificationManager
{
    private readonly IRepository<ClassificationEntity, Guid> ClassificationRepository = classificationRepository;
    private IStringLocalizer<MasterdataResource> Localizer = localizer;
    private readonly ILocalEventBus LocalEventBus = localEventBus;
    private readonly ICurrentUser CurrentUser = currentUser;

    /// <summary>
    /// Loads with details included; an unknown id does not become a failed result here, so the
    /// repository's not-found exception reaches the caller.
    /// </summary>
    public async Task<Result<ClassificationEntity>> GetAsync(Guid id)
    {
        var response = Result.Ok(await ClassificationRepository.GetAsync(id, true));
        return response;
    }

    /// <summary>
    /// Each filter applies only when its argument is not null; name and code match as trimmed,
    /// lower-cased substrings, so a Name of ' Gold ' matches 'Premium GOLD'. The query is returned
    /// unexecuted.
    /// </summary>
    public async Task<Result<IQueryable<ClassificationEntity>>> CreateFilteredQuery(ClassificationCreateFilteredQueryArgs args)
    {
        var query =
            (await ClassificationRepository.GetQueryableAsync())
                .WhereIf(args.Name != null, r => r.Name!.Trim().ToLower().Contains(args.Name!.Trim().ToLower()))
                .WhereIf(args.Code != null, r => r.Code!.Trim().ToLower().Contains(args.Code!.Trim().ToLower()))
                .WhereIf(args.IsActive != null, r => r.IsActive == args.IsActive);

        return Result.Ok(query);
    }

    /// <summary>
    /// Only active classifications are returned; GetAllQueryableAsync includes inactive ones as
    /// well.
    /// </summary>
    public async Task<Result<IQueryable<ClassificationEntity>>> GetQueryableAsync()
    {
        var queryable = (await ClassificationRepository.GetQueryableAsync()).Where(x => x.IsActive == true);

        return Result.Ok(queryable);
    }

    public async Task<Result<IQueryable<ClassificationEntity>>> GetAllQueryableAsync()
    {
        var queryable = (await ClassificationRepository.GetQueryableAsync());

        return Result.Ok(queryable);
    }

    /// <summary>
    /// Code is checked before name, so when both collide only the code error is reported. These
    /// checks use exact equality, unlike the substring match in CreateFilteredQuery.
    /// </summary>
    public async Task<Result<ClassificationEntity>> CreateAsync(ClassificationEntity entity)
    {
        if (await IsClassificationCodeExists(entity.Code))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "Classification", $"code '{entity.Code}'"]);
        }

        if (await IsClassificationNameExists(entity.Name))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "Classification", $"name '{entity.Name}'"]);
        }

        await ClassificationRepository.InsertAsync(entity);

        await PublishClassificationCreatedLocalEventAsync(entity);

        return Result.Ok(entity);
    }

    /// <summary>
    /// Args fields left null keep their current values, so an update can change a field but cannot
    /// set it back to null; with Code 'A1' and args Code null, the check is skipped and Code stays
    /// 'A1'.
    /// </summary>
    public async Task<Result<ClassificationEntity>> UpdateAsync(ClassificationEntity entity, UpdateClassificationArgs args)
    {
        // Both checks run before any field is assigned, so a rejected update leaves the entity
        // unchanged.
        if (await NotValidClassificationCodeForUpdate(entity.Code, args.Code))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "Classification", $"code '{args.Code}'"]);
        }

        if (await NotValidClassificationNameForUpdate(entity.Name, args.Name))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "Classification", $"name '{args.Name}'"]);
        }

        // IsActive is nullable in args, so an explicit false is still applied.
        entity.Code = args.Code ?? entity.Code;
        entity.Name = args.Name ?? entity.Name;
        entity.SecondaryLanguageName = args.SecondaryLanguageName ?? entity.SecondaryLanguageName;
        entity.Description = args.Description ?? entity.Description;
        entity.IsActive = args.IsActive ?? entity.IsActive;

        var updatedEntity = await ClassificationRepository.UpdateAsync(entity);

        await PublishClassificationUpdatedLocalEventAsync(updatedEntity);

        return Result.Ok(updatedEntity);
    }

    /// <summary>
    /// The existence check turns an unknown id into a 411 failed result before DeleteAsync is
    /// reached.
    /// </summary>
    public async Task<Result> DeleteAsync(Guid id)
    {
        if (!await ClassificationRepository.AnyAsync(a => a.Id == id))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:411", "Classification", id]);
        }

        await ClassificationRepository.DeleteAsync(id);

        // The deleted event carries only the id, tenant and user, because the entity is never
        // loaded here.
        await PublishClassificationDeletedLocalEventAsync(id);

        return Result.Ok();
    }

    private async Task<bool> IsClassificationCodeExists(string? code)
    {
        return await ClassificationRepository.AnyAsync(x => x.Code == code);
    }

    /// <summary>
    /// Returns true only when a new code is given, differs from the current one and is already
    /// used; keeping 'A1' as 'A1' skips the lookup, so an entity never collides with itself.
    /// </summary>
    private async Task<bool> NotValidClassificationCodeForUpdate(string? entityCode, string? code)
    {
        var shouldCheck = code != null && entityCode != code;
        if (shouldCheck)
        {
            shouldCheck = await IsClassificationCodeExists(code);
        }

        return shouldCheck;
    }

    private async Task<bool> IsClassificationNameExists(string? name)
    {
        return await ClassificationRepository.AnyAsync(x => x.Name == name);
    }

    /// <summary>
    /// Applies the same rule as the code check, to names.
    /// </summary>
    private async Task<bool> NotValidClassificationNameForUpdate(string? entityName, string? name)
    {
        var shouldCheck = name != null && entityName != name;
        if (shouldCheck)
        {
            shouldCheck = await IsClassificationNameExists(name);
        }

        return shouldCheck;
    }

    /// <summary>
    /// TenantId comes from the current tenant context rather than the entity, and the log line is
    /// written only after PublishAsync completes.
    /// </summary>
    private async Task PublishClassificationCreatedLocalEventAsync(ClassificationEntity entity)
    {
        await LocalEventBus.PublishAsync(
            new ClassificationCreatedLocalEto
            {
                TenantId = CurrentTenant.Id,
                ClassificationId = entity.Id,
                ClassificationCode = entity.Code,
                ClassificationName = entity.Name,
                CurrentUser = CurrentUser.ToCustomCurrentUser()
            }
        );

        Logger.LogInformation("Classification Created Local Event In Masterdata Module Published");
    }

    private async Task PublishClassificationUpdatedLocalEventAsync(ClassificationEntity entity)
    {
        await LocalEventBus.PublishAsync(
            new ClassificationUpdatedLocalEto
            {
                TenantId = CurrentTenant.Id,
                ClassificationId = entity.Id,
                ClassificationCode = entity.Code,
                ClassificationName = entity.Name,
                CurrentUser = CurrentUser.ToCustomCurrentUser()
            }
        );

        Logger.LogInformation("Classification Updated Local Event In Masterdata Module Published");
    }

    private async Task PublishClassificationDeletedLocalEventAsync(Guid id)
    {
        await LocalEventBus.PublishAsync(
            new ClassificationDeletedLocalEto
            {
                TenantId = CurrentTenant.Id,
                ClassificationId = id,
                CurrentUser = CurrentUser.ToCustomCurrentUser()
            }
        );

        Logger.LogInformation("Classification Deleted Local Event In Masterdata Module Published");
    }
}
