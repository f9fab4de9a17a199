/*
 * Domain service that reads, filters, creates, updates and deletes service groups and reports
 * outcomes as FluentResults values. Create and update first check that code and name stay unique
 * across the repository and return a localized 410 failure on a clash; delete returns a 411
 * failure when the id is absent. Each successful write persists through the repository and then
 * publishes a matching local event carrying the tenant, the group identity and the current user.
 * CurrentTenant and Logger come from the ABP DomainService base class.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using FluentResults;
using Melteria.Masterdata.Args.ServiceGroup;
using Melteria.Masterdata.Args.Shared;
using Melteria.Masterdata.Localization;
using Melteria.Masterdata.LocalEventArgs;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;
using Volo.Abp.EventBus.Local;
using Volo.Abp.Users;
using System.Text.RegularExpressions;
using Melteria.Masterdata.Extensions;

namespace Melteria.Masterdata.ServiceGroup;

public class ServiceGroupManager : DomainService, IServiceGroupManager
{
    private readonly IRepository<ServiceGroupEntity, Guid> ServiceGroupRepository;
    private IStringLocalizer<MasterdataResource> Localizer;
    private readonly ILocalEventBus LocalEventBus;
    private readonly ICurrentUser CurrentUser;
    
    public ServiceGroupManager(IRepository<ServiceGroupEntity, Guid> serviceGroupRepository,
        IStringLocalizer<MasterdataResource> localizer, ILocalEventBus localEventBus, ICurrentUser currentUser)
    {
        this.ServiceGroupRepository = serviceGroupRepository;
        Localizer = localizer;
        LocalEventBus = localEventBus;
        CurrentUser = currentUser;
    }

    /// <summary>
    /// Always wraps in Ok. A missing id surfaces as the repository's not-found exception, not as a
    /// failed Result.
    /// </summary>
    public async Task<Result<ServiceGroupEntity>> GetAsync(Guid id)
    {
        return Result.Ok(await ServiceGroupRepository.GetAsync(id));
    }

    /// <summary>
    /// Each filter applies when SearchBy contains the word anywhere, case-insensitively. For
    /// example, "Code,Name" with Q "ab" keeps only rows whose Code and Name both contain "ab". A
    /// null SearchBy becomes "" and applies no filter.
    /// </summary>
    public async Task<Result<IQueryable<ServiceGroupEntity>>> CreateFilteredQuery(ServiceGroupCreateFilteredQueryArgs args)
    {
        var queryable =
            await ServiceGroupRepository.GetQueryableAsync();
        queryable = queryable.WhereIf(Regex.IsMatch(args.SearchBy ?? "", "code", RegexOptions.IgnoreCase),
            x => x.Code.Contains(args.Q));
        queryable = queryable.WhereIf(Regex.IsMatch(args.SearchBy ?? "", "name", RegexOptions.IgnoreCase),
            x => x.Name.Contains(args.Q));

        return Result.Ok(queryable);
    }

    /// <summary>
    /// Only active groups are returned; GetAllQueryableAsync below includes inactive ones.
    /// </summary>
    public async Task<Result<IQueryable<ServiceGroupEntity>>> GetQueryableAsync()
    {
        return Result.Ok((await ServiceGroupRepository.GetQueryableAsync()).Where(x => x.IsActive == true));
    }

    public async Task<Result<IQueryable<ServiceGroupEntity>>> GetAllQueryableAsync()
    {
        return Result.Ok(await ServiceGroupRepository.GetQueryableAsync());
    }

    /// <summary>
    /// Code is checked before name, so when both clash only the code failure is reported. Nothing
    /// is inserted or published on failure.
    /// </summary>
    public async Task<Result<ServiceGroupEntity>> CreateAsync(ServiceGroupEntity entity)
    {
        if (await IsServiceGroupCodeExists(entity.Code))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "Service Group", $"code '{entity.Code}'"]);
        }

        if (await IsServiceGroupNameExists(entity.Name))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "Service Group", $"name '{entity.Name}'"]);
        }


        await ServiceGroupRepository.InsertAsync(entity);
        // Runs only after InsertAsync. The true flag defers delivery until the surrounding unit of
        // work completes.
        await PublishServiceGroupCreatedLocalEventAsync(entity);
        return Result.Ok(entity);
    }

    /// <summary>
    /// Partial update: a null arg keeps the current value. Uniqueness is checked only when a new
    /// value is given and differs. For example, with Code "A", args.Code "A" skips the check, while
    /// "B" fails if another group already uses "B".
    /// </summary>
    public async Task<Result<ServiceGroupEntity>> UpdateAsync(ServiceGroupEntity entity, UpdateServiceGroupArgs args)
    {
        if (await NotValidServiceGroupCodeForUpdate(entity.Code, args.Code))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "Service Group", $"code '{args.Code}'"]);
        }

        if (await NotValidServiceGroupNameForUpdate(entity.Name, args.Name))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "Service Group", $"name '{args.Name}'"]);
        }

        // The fields are mutated only after both checks pass, so a rejected update leaves the
        // entity untouched.
        entity.Code = args.Code ?? entity.Code;
        entity.Name = args.Name ?? entity.Name;
        entity.SecondaryLanguageName = args.SecondaryLanguageName ?? entity.SecondaryLanguageName;
        entity.Description = args.Description ?? entity.Description;
        entity.IsActive = args.IsActive ?? entity.IsActive;

        var updatedEntity = await ServiceGroupRepository.UpdateAsync(entity);
        await PublishServiceGroupUpdatedLocalEventAsync(updatedEntity);
        return Result.Ok(updatedEntity);
    }

    /// <summary>
    /// The existence check turns a missing id into a 411 failure instead of a repository exception.
    /// </summary>
    public async Task<Result> DeleteAsync(Guid id)
    {
        if (!await ServiceGroupRepository.AnyAsync(a => a.Id == id))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:411", "Service Group", id]);
        }

        await ServiceGroupRepository.DeleteAsync(id);
        // The deleted event carries only the id, since the entity is not loaded here.
        await PublishServiceGroupDeletedLocalEventAsync(id);
        return Result.Ok();
    }

    private async Task<bool> IsServiceGroupCodeExists(string code)
    {
        return await ServiceGroupRepository.AnyAsync(x => x.Code == code);
    }

    /// <summary>
    /// True only when a new code is supplied, differs from the current one and is already used, so
    /// keeping the same code never conflicts with the entity itself.
    /// </summary>
    private async Task<bool> NotValidServiceGroupCodeForUpdate(string entityCode, string? code)
    {
        return code != null && entityCode != code && await IsServiceGroupCodeExists(code);
    }

    private async Task<bool> IsServiceGroupNameExists(string name)
    {
        return await ServiceGroupRepository.AnyAsync(x => x.Name == name);
    }

    /// <summary>
    /// Same rule as the code check, applied to the name.
    /// </summary>
    private async Task<bool> NotValidServiceGroupNameForUpdate(string entityName, string? name)
    {
        return name != null && entityName != name && await IsServiceGroupNameExists(name);
    }

    /// <summary>
    /// The created and updated events carry the same fields; only the event type differs.
    /// </summary>
    private async Task PublishServiceGroupCreatedLocalEventAsync(ServiceGroupEntity entity)
    {
        await LocalEventBus.PublishAsync(new ServiceGroupCreatedLocalEto()
        {
            TenantId = CurrentTenant.Id,
            ServiceGroupId = entity.Id,
            ServiceGroupCode = entity.Code,
            ServiceGroupName = entity.Name,
            CurrentUser = CurrentUser.ToCustomCurrentUser(),
        }, true);
        Logger.LogInformation("Service Group Created Local Event In Masterdata Module Published");
    }

    private async Task PublishServiceGroupUpdatedLocalEventAsync(ServiceGroupEntity entity)
    {
        await LocalEventBus.PublishAsync(new ServiceGroupUpdatedLocalEto()
        {
            TenantId = CurrentTenant.Id,
            ServiceGroupId = entity.Id,
            ServiceGroupCode = entity.Code,
            ServiceGroupName = entity.Name,
            CurrentUser = CurrentUser.ToCustomCurrentUser(),
        }, true);
        Logger.LogInformation("Service Group Updated Local Event In Masterdata Module Published");
    }

    /// <summary>
    /// Has no code or name to send, so consumers receive just the tenant, the id and the user.
    /// </summary>
    private async Task PublishServiceGroupDeletedLocalEventAsync(Guid id)
    {
        await LocalEventBus.PublishAsync(new ServiceGroupDeletedLocalEto()
        {
            TenantId = CurrentTenant.Id,
            ServiceGroupId = id,
            CurrentUser = CurrentUser.ToCustomCurrentUser(),
        }, true);
        Logger.LogInformation("Service Group Deleted Local Event In Masterdata Module Published");
    }
}
