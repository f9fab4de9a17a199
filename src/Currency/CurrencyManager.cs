/*
 * Manages currency records. It keeps Code and Name unique in the repository on create and update,
 * applies partial updates, and publishes a local event after each successful write. Create and
 * Update run their uniqueness checks before touching the entity or the repository, so a failed
 * Result leaves both unchanged. Validation failures use localized error 410, and deleting a
 * missing id uses 411. Events carry the current tenant, the currency id and the current user, plus
 * the code and name for create and update. The queryable it returns covers active currencies only.
 */
using FluentResults;
using Melteria.Masterdata.Args.Currency;
using Melteria.Masterdata.Extensions;
using Melteria.Masterdata.Localization;
using Melteria.Masterdata.LocalEventArgs;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Services;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.EventBus.Local;
using Volo.Abp.Users;

namespace Melteria.Masterdata.Currency;

public class CurrencyManager : DomainService
{
    private readonly IRepository<CurrencyEntity, Guid> CurrencyRepository;
    private IStringLocalizer<MasterdataResource> Localizer;
    private readonly ILocalEventBus LocalEventBus;
    private readonly ICurrentUser CurrentUser;
    public CurrencyManager
    (
        IRepository<CurrencyEntity, Guid> currencyRepository,
        IStringLocalizer<MasterdataResource> localizer,
        ILocalEventBus localEventBus,
        ICurrentUser currentUser
    )
    {
        CurrencyRepository = currencyRepository;
        Localizer = localizer;
        LocalEventBus = localEventBus;
        CurrentUser = currentUser;
    }
    public async Task<Result<CurrencyEntity>> GetAsync(Guid id)
    {
        var result = await CurrencyRepository.GetAsync(id);
        return Result.Ok(result);
    }
    public async Task<Result<IQueryable<CurrencyEntity>>> GetQueryableAsync()
    {
        var queryable = await CurrencyRepository.GetQueryableAsync();

        queryable = queryable.Where(x => x.IsActive == true);

        return Result.Ok(queryable);
    }
    public async Task<Result<CurrencyEntity>> CreateAsync(CurrencyEntity entity)
    {
        // Code is checked before Name, so when both clash only the code error is reported.
        if (await IsCurrencyCodeExists(entity.Code))
        {
            // Both uniqueness failures share error 410 and differ only in the formatted detail,
            // such as code 'EUR' or name 'Euro'.
            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "Currency", $"code '{entity.Code}'"]);
        }

        if (await IsCurrencyNameExists(entity.Name))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "Currency", $"name '{entity.Name}'"]);
        }

        await CurrencyRepository.InsertAsync(entity);

        await PublishCurrencyCreatedLocalEventAsync(entity);

        return Result.Ok(entity);
    }
    public async Task<Result<CurrencyEntity>> UpdateAsync(CurrencyEntity entity, UpdateCurrencyArgs args)
    {
        // Validation compares against the entity's current Code and Name before they are
        // overwritten below, which is why it must run first.
        if (await NotValidCurrencyCodeForUpdate(entity.Code, args.Code))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "Currency", $"code '{args.Code}'"]);
        }

        if (await NotValidCurrencyNameForUpdate(entity.Name, args.Name))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "Currency", $"name '{args.Name}'"]);
        }

        // A null args field keeps the existing value. For example, args with only IsActive = false
        // deactivates the currency and leaves the code, names and description alone.
        entity.Code = args.Code ?? entity.Code;
        entity.Name = args.Name ?? entity.Name;
        entity.SecondaryLanguageName = args.SecondaryLanguageName ?? entity.SecondaryLanguageName;
        entity.Description = args.Description ?? entity.Description;
        entity.IsActive = args.IsActive ?? entity.IsActive;

        // The event is built from the entity the repository returned, so it reflects the saved
        // state.
        var updatedEntity = await CurrencyRepository.UpdateAsync(entity);

        await PublishCurrencyUpdatedLocalEventAsync(updatedEntity);

        return Result.Ok(updatedEntity);
    }

    public async Task<Result> DeleteAsync(Guid id)
    {
        // Checking existence first lets a missing id return a failed Result instead of reaching
        // the repository delete.
        var existed = await CurrencyRepository.AnyAsync(a => a.Id == id);

        if (!existed)
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:411", "Currency", id]);
        }

        await CurrencyRepository.DeleteAsync(id);

        await PublishCurrencyDeletedLocalEventAsync(id);

        return Result.Ok();
    }
    private async Task<bool> IsCurrencyCodeExists(string code)
    {
        // This check does not apply the IsActive filter that GetQueryableAsync uses, so an
        // inactive currency still blocks reuse of its code.
        var existed = await CurrencyRepository.AnyAsync(x => x.Code == code);

        return existed;
    }
    private async Task<bool> NotValidCurrencyCodeForUpdate(string entityCode, string code)
    {
        // A clash is possible only when a new code is supplied and it differs from the current
        // one. Passing null, or 'EUR' again for a currency already coded 'EUR', skips the lookup.
        // Changing 'EUR' to 'GBP' fails if any currency already uses 'GBP'.
        var result = code != null && entityCode != code;
        if (result)
        {
            result = await IsCurrencyCodeExists(code);
        }

        return result;
    }
    private async Task<bool> IsCurrencyNameExists(string name)
    {
        var existed = await CurrencyRepository.AnyAsync(x => x.Name == name);

        return existed;
    }
    private async Task<bool> NotValidCurrencyNameForUpdate(string entityName, string name)
    {
        // Because a currency keeping its own name skips the lookup, it never counts as a duplicate
        // of itself.
        var result = name != null && entityName != name;
        if (result)
        {
            result = await IsCurrencyNameExists(name);
        }

        return result;
    }
    private async Task PublishCurrencyCreatedLocalEventAsync(CurrencyEntity entity)
    {
        await LocalEventBus.PublishAsync(
                new CurrencyCreatedLocalEto
                {
                    TenantId = CurrentTenant.Id,
                    CurrencyId = entity.Id,
                    CurrencyCode = entity.Code,
                    CurrencyName = entity.Name,
                    CurrentUser = CurrentUser.ToCustomCurrentUser()
                }
            );

        Logger.LogInformation("Currency Created Local Event In Masterdata Module Published");
    }
    private async Task PublishCurrencyUpdatedLocalEventAsync(CurrencyEntity entity)
    {
        await LocalEventBus.PublishAsync(
                new CurrencyUpdatedLocalEto
                {
                    TenantId = CurrentTenant.Id,
                    CurrencyId = entity.Id,
                    CurrencyCode = entity.Code,
                    CurrencyName = entity.Name,
                    CurrentUser = CurrentUser.ToCustomCurrentUser(),
                }
            );

        Logger.LogInformation("Currency Updated Local Event In Masterdata Module Published");
    }
    private async Task PublishCurrencyDeletedLocalEventAsync(Guid id)
    {
        // The deleted event carries no code or name, only the id of the removed currency.
        await LocalEventBus.PublishAsync(
                new CurrencyDeletedLocalEto
                {
                    TenantId = CurrentTenant.Id,
                    CurrencyId = id,
                    CurrentUser = CurrentUser.ToCustomCurrentUser()
                }
            );

        Logger.LogInformation("Currency Deleted Local Event In Masterdata Module Published");
    }
}
