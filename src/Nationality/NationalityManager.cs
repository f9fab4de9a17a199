/*
 * Creates nationality records and updates them only while their code and name stay unique, deletes
 * existing records, and publishes a local event after each successful change. GetAsync returns any
 * record by id, while GetQueryableAsync exposes only active ones. Validation failures come back as
 * failed Results with localized 410 or 411 messages, but repository exceptions are not caught.
 * Events carry the current tenant and acting user; create and update events also carry the stored
 * code and name.
 */
using System.Linq.Expressions;
using FluentResults;
using Melteria.Masterdata.Args.Nationality;
using Melteria.Masterdata.Extensions;
using Melteria.Masterdata.LocalEventArgs;
using Melteria.Masterdata.Localization;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;
using Volo.Abp.EventBus.Local;
using Volo.Abp.Users;

namespace Melteria.Masterdata.Nationality;

#region

 

#endregion

public class NationalityManager : DomainService
{
    #region Ctor

    public NationalityManager(IRepository<NationalityEntity, Guid> nationalityRepository,
        IStringLocalizer<MasterdataResource> localizer, ILocalEventBus localEventBus, ICurrentUser currentUser)
    {
        NationalityRepository = nationalityRepository;
        Localizer = localizer;
        LocalEventBus = localEventBus;
        this.CurrentUser = currentUser;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Uses ABP's repository GetAsync, which throws EntityNotFoundException for a missing id
    /// instead of returning a failed Result; inactive records are returned too.
    /// </summary>
    public async Task<Result<NationalityEntity>> GetAsync(Guid id)
    {
        return Result.Ok(await NationalityRepository.GetAsync(id));
    }

    public async Task<Result<IQueryable<NationalityEntity>>> GetQueryableAsync()
    {
        // Only records with IsActive set are exposed, so every query built on this hides inactive
        // nationalities, though GetAsync still finds them by id.
        return Result.Ok((await NationalityRepository.GetQueryableAsync()).Where(x => x.IsActive == true));
    }

    /// <summary>
    /// The code is checked before the name, so an entity that duplicates both reports only the code
    /// in the 410 message; on failure nothing is inserted or published.
    /// </summary>
    public async Task<Result<NationalityEntity>> CreateAsync(NationalityEntity entity)
    {
        // Check if code already exists
        if (await IsNationalityCodeExists(entity.Code))
        {
            var validationErrorMessage = Localizer["ErrorCode:Masterdata:410", "Nationality", $"code '{entity.Code}'"];
            return Result.Fail(validationErrorMessage);
        }

        // Check if name already exists
        if (await IsNationalityNameExists(entity.Name))
        {
            var validationErrorMessage = Localizer["ErrorCode:Masterdata:410", "Nationality", $"name '{entity.Name}'"];
            return Result.Fail(validationErrorMessage);
        }

        await NationalityRepository.InsertAsync(entity);

        await PublishNationalityCreatedLocalEventAsync(entity);

        return Result.Ok(entity);
    }


    /// <summary>
    /// Validates the requested code and name against other records before applying anything, so a
    /// failed check leaves the entity unchanged.
    /// </summary>
    public async Task<Result<NationalityEntity>> UpdateAsync(NationalityEntity entity, UpdateNationalityArgs args)
    {
        // Check if code already exists and is being changed
        if (await NotValidNationalityCodeForUpdate(entity.Code, args.Code))
        {
            var validationErrorMessage = Localizer["ErrorCode:Masterdata:410", "Nationality", $"code '{args.Code}'"];
            return Result.Fail(validationErrorMessage);
        }

        // Check if name already exists and is being changed
        if (await NotValidNationalityNameForUpdate(entity.Name, args.Name))
        {
            var validationErrorMessage = Localizer["ErrorCode:Masterdata:410", "Nationality", $"name '{args.Name}'"];
            return Result.Fail(validationErrorMessage);
        }

        // Null args fields keep the current value, which makes this a partial update; e.g. args
        // with only Name set change the name and leave code, description and IsActive as they
        // were.
        entity.Code = args.Code ?? entity.Code;
        entity.Name = args.Name ?? entity.Name;
        entity.SecondaryLanguageName = args.SecondaryLanguageName ?? entity.SecondaryLanguageName;
        entity.Description = args.Description ?? entity.Description;
        entity.IsActive = args.IsActive ?? entity.IsActive;

        var updatedEntity = await NationalityRepository.UpdateAsync(entity);

        await PublishNationalityUpdatedLocalEventAsync(updatedEntity);

        return Result.Ok(updatedEntity);
    }

    /// <summary>
    /// Checks existence first, so a missing id yields a localized 411 failure and no event.
    /// </summary>
    public async Task<Result> DeleteAsync(Guid id)
    {
        var exists = await NationalityRepository.AnyAsync(a => a.Id == id);
        if (!exists)
        {
            var validationErrorMessage = Localizer["ErrorCode:Masterdata:411", "Nationality", id];
            return Result.Fail(validationErrorMessage);
        }

        await NationalityRepository.DeleteAsync(id);

        await PublishNationalityDeletedLocalEventAsync(id);

        return Result.Ok();
    }

    /// <summary>
    /// Searches all records the repository returns without excluding any current entity, so on
    /// update the caller must skip the unchanged-code case itself.
    /// </summary>
    private async Task<bool> IsNationalityCodeExists(string code)
    {
        return await NationalityRepository.AnyAsync(x => x.Code == code);
    }

    /// <summary>
    /// True only when a new code is given, differs from the current one and is already used; e.g.
    /// current 'EG' with args 'EG' or null gives false without a query, while 'SA' held by another
    /// record gives true.
    /// </summary>
    private async Task<bool> NotValidNationalityCodeForUpdate(string entityCode, string code)
    {
        return code != null && entityCode != code && await IsNationalityCodeExists(code);
    }


    // Helper method to check if a nationality name already exists
    private async Task<bool> IsNationalityNameExists(string name)
    {
        return await NationalityRepository.AnyAsync(x => x.Name == name);
    }

    /// <summary>
    /// Same rule as the code check, applied to Name.
    /// </summary>
    private async Task<bool> NotValidNationalityNameForUpdate(string entityName, string name)
    {
        return name != null && entityName != name && await IsNationalityNameExists(name);
    }

    #region  Local Event Publish

    /// <summary>
    /// Create and update events include the code and name as stored, while the delete event carries
    /// only the id.
    /// </summary>
    private async Task PublishNationalityCreatedLocalEventAsync(NationalityEntity entity)
    {
        await LocalEventBus.PublishAsync(new NationalityCreatedLocalEto()
        {
            TenantId = CurrentTenant.Id,
            NationalityId = entity.Id,
            NationalityCode = entity.Code,
            NationalityName = entity.Name,
            CurrentUser = CurrentUser.ToCustomCurrentUser()
        });

        Logger.LogInformation("Nationality Created Local Event In Masterdata Module Published");
    }

    private async Task PublishNationalityUpdatedLocalEventAsync(NationalityEntity entity)
    {
        await LocalEventBus.PublishAsync(new NationalityUpdatedLocalEto()
        {
            TenantId = CurrentTenant.Id,
            NationalityId = entity.Id,
            NationalityCode = entity.Code,
            NationalityName = entity.Name,
            CurrentUser = CurrentUser.ToCustomCurrentUser()
        });

        Logger.LogInformation("Nationality Updated Local Event In Masterdata Module Published");
    }

    private async Task PublishNationalityDeletedLocalEventAsync(Guid id)
    {
        await LocalEventBus.PublishAsync(new NationalityDeletedLocalEto()
        {
            TenantId = CurrentTenant.Id,
            NationalityId = id,
            CurrentUser = CurrentUser.ToCustomCurrentUser()
        });

        Logger.LogInformation("Nationality Deleted Local Event In Masterdata Module Published");
    }

    #endregion

    #endregion


    #region Privates

    private readonly IRepository<NationalityEntity, Guid> NationalityRepository;
    private IStringLocalizer<MasterdataResource> Localizer;
    private readonly ILocalEventBus LocalEventBus;
    private readonly ICurrentUser CurrentUser;

    #endregion
}
