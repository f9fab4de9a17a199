/*
 * Creates, updates, deletes and reads coverage plans on top of the coverage plan repository, and
 * returns FluentResults results instead of throwing when a check fails. Create and update first
 * make sure the code and name are not already taken. Update then diffs the stored entity against
 * the arguments into audit log entries before it copies the new values onto the entity. Create,
 * update, delete, bulk delete and the activation toggle publish a local event and log a line once
 * the work is done. The remaining methods pass renamed branch, currency, provider and price list
 * data to the repository, or copy a provider's required documents onto the plans that inherit
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using FluentResults;
using JetBrains.Annotations;
using Melteria.Masterdata.Args.CoveragePlan;
using Melteria.Masterdata.Enums;
using Melteria.Masterdata.Localization;
using Melteria.Masterdata.LocalEventArgs.CoveragePlan;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;
using Volo.Abp.EventBus.Local;
using Volo.Abp.Users;

namespace Melteria.Masterdata.CoveragePlan;

public class CoveragePlanManager : DomainService, ICoveragePlanManager
{
    private readonly ICoveragePlanRepository Repository;
    private readonly ILocalEventBus LocalEventBus;
    /// <summary>
    /// Used both for error messages and for log action descriptions, which are looked up by the
    /// byte value of the log action. Key 410 is returned for a duplicate code or name, and key 411
    /// for ids that match no plan.
    /// </summary>
    private IStringLocalizer<MasterdataResource> Localizer;
    private readonly ICurrentUser CurrentUser;

    public CoveragePlanManager(ICoveragePlanRepository repository, ILocalEventBus localEventBus, IStringLocalizer<MasterdataResource> localizer, ICurrentUser currentUser)
    {
        Repository = repository;
        LocalEventBus = localEventBus;
        Localizer = localizer;
        CurrentUser = currentUser;
    }

    /// <summary>
    /// The code is checked before the name, so a plan that clashes on both reports only the code.
    /// Each check is a separate repository query.
    /// </summary>
    public async Task<Result<CoveragePlanEntity>> CreateAsync([NotNull] CoveragePlanEntity entity)
    {
        if (await IsCoveragePlanCodeExists(entity.Code))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "Coverage Plan", "code '" + entity.Code + "'"]);
        }
        if (await IsCoveragePlanNameExistsAsync(entity.Name))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "Coverage Plan", "name '" + entity.Name + "'"]);
        }
        await Repository.InsertAsync(entity);


        // The Create log entry is added after InsertAsync, once the entity's Id is available to
        // the log. Every log built in this class uses the same LogType and tells entries apart by
        // Action.
        entity.AddCoveragePlanLog(CoveragePlanLogValueObject.Create(new CreateCoveragePlanLogArgs
        {
            LogType = LogTypeEnum.lock_synchronization,
            CreationTime = DateTime.UtcNow,
            CreatorId = CurrentUser.Id ?? Guid.Empty,
            CreatorName = CurrentUser.UserName ?? string.Empty,
            CoveragePlanId = entity.Id,
            CoveragePlanCode = entity.Code,
            CoveragePlanName = entity.Name,
            Action = CoveragePlanLogActionEnum.Create,
            ActionDescription = Localizer[$"CoveragePlanLogActionEnum:{(byte)CoveragePlanLogActionEnum.Create}"]
        }));


        // The true argument asks ABP to deliver the event when the current unit of work completes,
        // not at once.
        await LocalEventBus.PublishAsync(new CoveragePlanCreatedEto
        {
            CoveragePlanId = entity.Id,
            TenantId = CurrentTenant.Id ?? Guid.Empty,
        }, true);

        Logger.LogInformation("CoveragePlanCreated Local Event Published Service: {service}, Method: {method}",
            nameof(CoveragePlanManager), nameof(CreateAsync));
        return Result.Ok(entity);
    }

    public async Task<Result<IQueryable<CoveragePlanEntity>>> CreateFilteredQuery(CoveragePlanCreateFilteredQueryArgs args)
    {
        // The query is returned unexecuted, so filtering happens when the caller enumerates it.
        // The result is always Ok.
        return Result.Ok(await Repository.CreateFilteredQueryAsync(args));
    }

    public async Task<Result<IQueryable<CoveragePlanLogValueObject>>> GetCoveragePlanLogListByCoveragePlanIdAsync(
        Guid id)
    {
        // AsNoTracking keeps the log rows out of the change tracker. An id that matches no plan
        // gives an empty query, not a failed result.
        var result = (await Repository.GetQueryableAsync()).AsNoTracking().Where(x => x.Id == id)
            .SelectMany(x => x.CoveragePlanLogs);
        return Result.Ok(result);
    }

    public async Task<Result<CoveragePlanEntity>> GetAsync(Guid id)
    {
        // Any exception from the repository becomes a failed result carrying its message,
        // including the not-found exception that ABP's GetAsync throws for an unknown id.
        // ToggleCoveragePlanActivationAsync relies on this.
        try
        {
            return Result.Ok(await Repository.GetAsync(id));
        }
        catch (Exception ex)
        {
            return Result.Fail(ex.Message);
        }
    }

    public async Task<Result<IQueryable<CoveragePlanEntity>>> GetQueryableAsync()
    {
        return Result.Ok(await Repository.GetQueryableAsync());
    }

    public async Task<Result<List<Guid>>> GetProviderIdsByCoveragePlanIdAsync(List<Guid> coveragePlanIds)
    {
        // Gives one provider id per matching plan, so two plans under the same provider give that
        // id twice. Ids that match no plan are left out, and the order does not follow the input
        // list.
        return Result.Ok(await (await Repository.GetQueryableAsync()).Where(x => coveragePlanIds.Contains(x.Id)).Select(x => x.InsuranceProvider.InsuranceProviderId).ToListAsync());
    }

    public async Task<Result<CoveragePlanEntity>> UpdateAsync(CoveragePlanEntity entity, UpdateCoveragePlanArgs args)
    {
        // This step is true only when a different, non-null code is supplied and another plan
        // already has it. For example, stored "A" with argument "A" or null skips the query and
        // passes, while argument "B" fails if some plan has code "B".
        if (await NotValidCoveragePlanCodeForUpdate(entity.Code, args.Code))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "Coverage Plan", "code '" + args.Code + "'"]);
        }
        if (await NotValidCoveragePlanNameForUpdateAsync(entity.Name, args.Name))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:410", "Coverage Plan", "name '" + args.Name + "'"]);
        }

        var allChangesLog = new List<CoveragePlanLogValueObject>();

        // The logs must be built here, before the assignments below. Built afterwards, they would
        // compare the entity with itself and record nothing.
        var baseChangesLog = CreateCoveragePlanLogs(entity, args);
        if (baseChangesLog != null && baseChangesLog.Count > 0)
        {
            allChangesLog.AddRange(baseChangesLog);
        }

        var booleanLogs = CreateCoveragePlanBooleanPropertiesLogs(entity, args);
        if (booleanLogs != null && booleanLogs.Count > 0)
        {
            allChangesLog.AddRange(booleanLogs);
        }


        // A null argument keeps the stored value for each of these nullable fields.
        entity.Code = args.Code ?? entity.Code;
        entity.Name = args.Name ?? entity.Name;
        // Assigned directly, so a null argument clears the secondary name.
        entity.SecondaryLanguageName = args.SecondaryLanguageName;
        entity.Active = args.Active ?? entity.Active;
        entity.IsDefault = args.IsDefault ?? entity.IsDefault;
        entity.LockSynchronization = args.LockSynchronization ?? entity.LockSynchronization;
        entity.NotificationSkipped = args.NotificationSkipped ?? entity.NotificationSkipped;
        entity.PaymentNotificationAllowed = args.PaymentNotificationAllowed ?? entity.PaymentNotificationAllowed;
        entity.MarkPatientsAsVIP = args.MarkPatientsAsVIP ?? entity.MarkPatientsAsVIP;
        entity.Priority = args.Priority ?? entity.Priority;
        entity.ShowInMenuIfNotActive = args.ShowInMenuIfNotActive ?? entity.ShowInMenuIfNotActive;
        entity.SuspensionReason = args.SuspensionReason ?? entity.SuspensionReason;
        entity.MaximumRequestLimitPerPatient = args.MaximumRequestLimitPerPatient ?? entity.MaximumRequestLimitPerPatient;
        entity.MaximumCoverageLimitPerRequest = args.MaximumCoverageLimitPerRequest ?? entity.MaximumCoverageLimitPerRequest;
        entity.MaximumCoverageLimitPatientPerMonth = args.MaximumCoverageLimitPatientPerMonth ?? entity.MaximumCoverageLimitPatientPerMonth;
        entity.MaximumCoverageLimitPatientPerYear = args.MaximumCoverageLimitPatientPerYear ?? entity.MaximumCoverageLimitPatientPerYear;
        entity.MaximumServicesNumber = args.MaximumServicesNumber ?? entity.MaximumServicesNumber;
        entity.InheritProviderRequiredDocument = args.InheritProviderRequiredDocument ?? entity.InheritProviderRequiredDocument;
        entity.SuspendJobOrder = args.SuspendJobOrder ?? entity.SuspendJobOrder;
        entity.SuspendReportingProcess = args.SuspendReportingProcess ?? entity.SuspendReportingProcess;
        entity.SuspendDeliveryProcess = args.SuspendDeliveryProcess ?? entity.SuspendDeliveryProcess;
        entity.AllowOverridePatientPercentage = args.AllowOverridePatientPercentage ?? entity.AllowOverridePatientPercentage;
        entity.AllowOverrideServicePrice = args.AllowOverrideServicePrice ?? entity.AllowOverrideServicePrice;
        entity.ForceUseOfProviderServiceCode = args.ForceUseOfProviderServiceCode ?? entity.ForceUseOfProviderServiceCode;
        entity.AutoGeneratedClaim = args.AutoGeneratedClaim ?? entity.AutoGeneratedClaim;
        entity.AutoGeneratedSeparateClaim = args.AutoGeneratedSeparateClaim ?? entity.AutoGeneratedSeparateClaim;
        entity.SendDicom = args.SendDicom ?? entity.SendDicom;

        // The category is replaced only when both id and name are given. Otherwise it stays as it
        // is.
        if (args.ProviderCategoryId.HasValue && args.ProviderCategoryName != null)
        {
            entity.ProviderCategory = CoveragePlanProviderCategoryValueObject.Create(args.ProviderCategoryId.Value, args.ProviderCategoryName);
        }
        // Unlike the fields above, a null linked plan clears it. This matches how
        // CreateCoveragePlanLogs logs a null linked plan as removed.
        entity.ParentCoveragePlan = args.ParentCoveragePlan == null ? null : CoveragePlanPriceListValueObject.Create(args.ParentCoveragePlan);
        entity.ComplementaryCoveragePlan = args.ComplementaryCoveragePlan == null ? null : CoveragePlanPriceListValueObject.Create(args.ComplementaryCoveragePlan);
        entity.LastComplementaryCoveragePlan = args.LastComplementaryCoveragePlan == null ? null : CoveragePlanPriceListValueObject.Create(args.LastComplementaryCoveragePlan);



        // A null currency or provider in the arguments keeps the stored value object.
        entity.Currency = args.Currency == null ? entity.Currency! : CoveragePlanCurrencyValueObject.Create(args.Currency.Id, args.Currency.Code, args.Currency.Name);
        entity.InsuranceProvider = args.Provider == null ? entity.InsuranceProvider : CoveragePlanInsuranceProviderValueObject.Create(args.Provider.Id, args.Provider.Code, args.Provider.Name);


        // Logs are appended only when something changed. An update with no changes is still saved
        // and still publishes the updated event.
        if (allChangesLog != null && allChangesLog.Count > 0)
        {
            entity.AddCoveragePlanLogs(allChangesLog);
        }

        var updatedEntity = await Repository.UpdateAsync(entity);

        await LocalEventBus.PublishAsync(new CoveragePlanUpdatedEto
        {
            CoveragePlanId = entity.Id,
            TenantId = CurrentTenant.Id ?? Guid.Empty,
        }, true);

        Logger.LogInformation("CoveragePlanUpdated Local Event Published Service: {service}, Method: {method}",
            nameof(CoveragePlanManager), nameof(UpdateAsync));
        return Result.Ok(updatedEntity);
    }

    /// <summary>
    /// Passes the branch's new code, name and active flag to the repository. The result is always
    /// Ok, and a repository exception propagates instead of becoming a failed result. The three
    /// methods below behave the same way for currency, provider and price list.
    /// </summary>
    public async Task<Result> UpdateCoveragePlanBranchValueObject(Guid branchId, string branchCode, string branchName, bool? active)
    {
        await Repository.UpdateCoveragePlanBranchValueObject(branchId, branchCode, branchName, active);
        return Result.Ok();
    }

    public async Task<Result> UpdateCoveragePlanCurrencyAsync(Guid currencyId, string currencyCode, string currencyName)
    {
        await Repository.UpdateCoveragePlanCurrencyAsync(currencyId, currencyCode, currencyName);
        return Result.Ok();
    }
    public async Task<Result> UpdateCoveragePlanInsuranceProviderAsync(Guid providerId, string providerCode, string providerName)
    {
        await Repository.UpdateCoveragePlanInsuranceProviderAsync(providerId, providerCode, providerName);
        return Result.Ok();
    }

    public async Task<Result> UpdateCoveragePlanPriceListsAsync(Guid priceListId, string priceListCode, string priceListName)
    {
        await Repository.UpdateCoveragePlanPriceListAsync(priceListId, priceListCode, priceListName);
        return Result.Ok();
    }

    public async Task<Result> DeleteAsync(Guid id)
    {
        // Checks existence first, so an unknown id returns the 411 error before anything is
        // deleted or published.
        if (!await Repository.AnyAsync(a => a.Id == id))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:411", "Coverage Plan", id]);
        }

        await Repository.DeleteAsync(id);

        // No explicit unit-of-work flag is passed here, unlike create and update.
        await LocalEventBus.PublishAsync(new CoveragePlanDeletedEto
        {
            CoveragePlanId = id,
            TenantId = CurrentTenant.Id ?? Guid.Empty,
        });

        Logger.LogInformation("CoveragePlanDeleted Local Event Published Service: {service}, Method: {method}",
            nameof(CoveragePlanManager), nameof(DeleteAsync));
        return Result.Ok();
    }
    public async Task<Result> DeleteManyAsync(List<Guid> ids)
    {
        // Fails only when none of the ids exists. For [a, b] with only a stored, the check passes,
        // both ids go to DeleteManyAsync, and the event lists both. An empty list always fails,
        // with an empty id string in the message.
        if (!await Repository.AnyAsync(a => ids.Contains(a.Id)))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:411", "Coverage Plan", string.Join(",", ids.Select(guid => guid.ToString()))]);
        }

        await Repository.DeleteManyAsync(ids);

        await LocalEventBus.PublishAsync(new CoveragePlanManyDeletedEto()
        {
            CoveragePlanIds = ids,
            TenantId = CurrentTenant.Id ?? Guid.Empty,
        });

        Logger.LogInformation("CoveragePlanManyDeleted Local Event Published Service: {service}, Method: {method}",
            nameof(CoveragePlanManager), nameof(DeleteManyAsync));
        return Result.Ok();
    }

    public async Task<Result<CoveragePlanEntity>> ToggleCoveragePlanActivationAsync(Guid id, bool isActive)
    {
        // A missing plan comes back as a failed result from GetAsync, and its errors are passed on
        // unchanged.
        var result = await GetAsync(id);
        if (result.IsFailed)
        {
            return Result.Fail(result.Errors);
        }

        var entity = result.Value;

        // The log is built while entity.Active still holds the old value, because the builder
        // compares the entity with the requested value.
        var changesLog = CreateCoveragePlanBooleanPropertiesLogs(entity, new UpdateCoveragePlanArgs { Active = isActive });
        // Asking for the current state returns the entity as it is, with no log and no event.
        if (entity.Active == isActive)
        {
            return Result.Ok(entity);
        }

        entity.Active = isActive;
        if (changesLog != null && changesLog.Count > 0)
        {
            entity.AddCoveragePlanLogs(changesLog);
        }

        await LocalEventBus.PublishAsync(new CoveragePlanActivationUpdatedEto
        {
            CoveragePlanId = entity.Id,
            TenantId = CurrentTenant.Id ?? Guid.Empty,
            Active = entity.Active
        }, true);

        Logger.LogInformation("CoveragePlanActivationUpdated Local Event Published Service: {service}, Method: {method}",
            nameof(CoveragePlanManager), nameof(ToggleCoveragePlanActivationAsync));

        return Result.Ok(entity);
    }

    /// <summary>
    /// Adds the branches and a TransferControl log entry to the entity in memory. It neither saves
    /// the entity nor publishes an event.
    /// </summary>
    public Result<CoveragePlanEntity> AddCoveragePlanBranchesList(CoveragePlanEntity entity, IReadOnlyCollection<CoveragePlanBranchValueObject> branches)
    {
        entity.AddCoveragePlanBranchesList(branches);

        entity.AddCoveragePlanLog(CoveragePlanLogValueObject.Create(new CreateCoveragePlanLogArgs
        {
            LogType = LogTypeEnum.lock_synchronization,
            CreationTime = DateTime.UtcNow,
            CreatorId = CurrentUser.Id ?? Guid.Empty,
            CreatorName = CurrentUser.UserName ?? string.Empty,
            CoveragePlanId = entity.Id,
            CoveragePlanCode = entity.Code,
            CoveragePlanName = entity.Name,
            Action = CoveragePlanLogActionEnum.TransferControl,
            ActionDescription = Localizer[$"CoveragePlanLogActionEnum:{(byte)CoveragePlanLogActionEnum.TransferControl}"]
        }));

        return Result.Ok(entity);
    }

    /// <summary>
    /// Appends the given log to the entity in memory, without saving.
    /// </summary>
    public Result<CoveragePlanEntity> AddCoveragePlanLog(CoveragePlanEntity entity, CoveragePlanLogValueObject coveragePlanLog)
    {
        entity.AddCoveragePlanLog(coveragePlanLog);
        return Result.Ok(entity);
    }
    public async Task<Result> UpdateCoveragePlanDocumentsAsync(Guid providerId, CoveragePlanDocumentsArgs requiredDocuments)
    {
        // Selects only plans under the given provider that inherit the provider's required
        // documents. ToList runs the query, so the list is never null and may be empty.
        var coveragePlans = (await Repository.GetQueryableAsync())
            .Where(x => x.InsuranceProvider.InsuranceProviderId == providerId && x.InheritProviderRequiredDocument == true).ToList();
        if (coveragePlans != null)
        {
            foreach (var entity in coveragePlans)
            {
                // A fresh document list is built for each plan, because every document carries
                // that plan's id.
                var documents = requiredDocuments.Documents.Select(x => CoveragePlanDocumentValueObject.Create(providerId, entity.Id, x.Text, x.Description, x.Required, x.Document)).ToList();
                entity.UpdateSuspendedProperties(requiredDocuments.SuspendJobOrder,
                    requiredDocuments.SuspendReportingProcess, requiredDocuments.SuspendDeliveryProcess);
                // The old documents are removed before the new ones are added, so the provider's
                // list replaces the plan's list rather than merging with it.
                entity.RemoveCoveragePlanDocuments();
                entity.AddCoveragePlanDocuments(documents);
            }
            // All changed plans are saved in one call. The result is Ok even when no plan matched.
            await Repository.UpdateManyAsync(coveragePlans);
        }

        return Result.Ok();
    }

    private async Task<bool> IsCoveragePlanNameExistsAsync(string name) => await Repository.AnyAsync(x => x.Name == name);

    /// <summary>
    /// Returns true when the update would clash. That needs a non-null name that differs from the
    /// stored one and already belongs to some plan. An unchanged or null name returns false without
    /// querying.
    /// </summary>
    private async Task<bool> NotValidCoveragePlanNameForUpdateAsync(string entityName, string? name)
    {
        var isValid = name != null && entityName != name;

        if (isValid)
        {
            isValid = await IsCoveragePlanNameExistsAsync(name);
        }
        return isValid;
    }

    private async Task<bool> IsCoveragePlanCodeExists(string code) => await Repository.AnyAsync(x => x.Code == code);

    /// <summary>
    /// Same rule as the name check, applied to the code.
    /// </summary>
    private async Task<bool> NotValidCoveragePlanCodeForUpdate(string entityCode, string? code)
    {
        var isValid = code != null && entityCode != code;

        if (isValid)
        {
            isValid = await IsCoveragePlanCodeExists(code);
        }

        return isValid;
    }

    /// <summary>
    /// Builds one log entry per tracked property whose string form differs between the entity and
    /// the arguments. Properties are looked up by name through reflection. A null argument keeps
    /// the stored value, so it logs nothing, except for a linked plan, which it removes; otherwise
    /// a missing property or a null counts as an empty string. For example, MaximumServicesNumber
    /// 5 on the entity and 7 in the arguments gives a log with OldValue "5", UpdatedValue "7" and
    /// ChangedValue "MaximumServicesNumber".
    /// </summary>
    private List<CoveragePlanLogValueObject> CreateCoveragePlanLogs(CoveragePlanEntity entity, UpdateCoveragePlanArgs args)
    {
        // Each entry pairs a property with an optional nested property and the log action to
        // record. Each linked plan has three entries, so changing one plan can add up to three
        // logs.
        var propertyLogsList = new List<(string prop, string? nestedProp, CoveragePlanLogActionEnum action)>
        {
            new ("Name", null, CoveragePlanLogActionEnum.SetNameInReceipt),
            new ("Code", null, CoveragePlanLogActionEnum.ChangeCode),
            new ("Currency", "Id", CoveragePlanLogActionEnum.ChangeDefaultCurrency),
            new ("MaximumServicesNumber", null, CoveragePlanLogActionEnum.SetMaximumNumberOfSelectedServices),
            new ("MaximumRequestLimitPerPatient", null, CoveragePlanLogActionEnum.SetMaximumPatientRequestPerCoveragePlan),
            new ("MaximumCoverageLimitPerRequest", null, CoveragePlanLogActionEnum.SetMaximumCoveragePlanForEachRequest),
            new ("MaximumCoverageLimitPatientPerMonth", null, CoveragePlanLogActionEnum.SetMonthlyMaximumCoveragePlan),
            new ("MaximumCoverageLimitPatientPerYear", null, CoveragePlanLogActionEnum.SetYearlyMaximumCoveragePlan),
            new ("ParentCoveragePlan", "PriceListName", CoveragePlanLogActionEnum.AssignMainCoveragePlan),
            new ("ParentCoveragePlan", "CoveragePercentage", CoveragePlanLogActionEnum.SelectCoveragePlanCoveragePercentage),
            new ("ParentCoveragePlan", "Percentage", CoveragePlanLogActionEnum.SelectCoveragePlanPatientPercentage),
            new ("ComplementaryCoveragePlan", "PriceListName", CoveragePlanLogActionEnum.AssignComplementaryCoveragePlan),
            new ("ComplementaryCoveragePlan", "CoveragePercentage", CoveragePlanLogActionEnum.SelectComplementaryCoveragePlanCoveragePercentage),
            new ("ComplementaryCoveragePlan", "Percentage", CoveragePlanLogActionEnum.SelectComplementaryCoveragePlanPatientPercentage),
            new ("LastComplementaryCoveragePlan", "PriceListName", CoveragePlanLogActionEnum.AssignFinalComplementaryCoveragePlan),
            new ("LastComplementaryCoveragePlan", "CoveragePercentage", CoveragePlanLogActionEnum.SelectFinalComplementaryCoveragePlanCoveragePercentage),
            new ("LastComplementaryCoveragePlan", "Percentage", CoveragePlanLogActionEnum.SelectFinalComplementaryCoveragePlanPatientPercentage),
            new ("IsDefault", null, CoveragePlanLogActionEnum.MakeCoveragePlanAsDefault),
            new ("NotificationSkipped", null, CoveragePlanLogActionEnum.SkipNotificationwhenConfirmationOrCancellationRequested),
            new ("LockSynchronization", null, CoveragePlanLogActionEnum.LockCoveragePlanSynchronization),
        };

        var coveragePlanLogs = new List<CoveragePlanLogValueObject>();

        // Entries are visited in list order, so the logs keep that order.
        foreach (var (prop, nestedProp, action) in propertyLogsList)
        {
            string entityValue, argValue;

            if (nestedProp == null)
            {
                // Renaming a property on the entity or the arguments makes GetProperty return null
                // here. The comparison then sees an empty string or the stored value instead of
                // failing, so keep these names in step with the string entries above.
                entityValue = entity.GetType().GetProperty(prop)?.GetValue(entity)?.ToString() ?? string.Empty;
                // A null or missing argument property falls back to the entity's value, so it
                // compares equal and logs nothing.
                argValue = args.GetType().GetProperty(prop)?.GetValue(args)?.ToString() ?? entityValue;
            }
            else
            {
                // For nested entries, the outer value object is read first on both sides, and then
                // the nested property is read from it.
                var entityNested = entity.GetType().GetProperty(prop)?.GetValue(entity);
                var argNested = args.GetType().GetProperty(prop)?.GetValue(args);

                entityValue = entityNested?.GetType().GetProperty(nestedProp)?.GetValue(entityNested)?.ToString() ?? string.Empty;
                // A null currency keeps the stored one; a null linked plan removes it.
                argValue = argNested == null && prop == "Currency" ? entityValue : argNested?.GetType().GetProperty(nestedProp)?.GetValue(argNested)?.ToString() ?? string.Empty;
            }

            // Values are compared by their string form, so two values that format alike count as
            // unchanged.
            if (entityValue != argValue)
            {
                // ChangedValue holds the nested name when there is one. The three linked plans
                // therefore all log "PriceListName" or "Percentage", and only Action tells them
                // apart.
                var coveragePlanLog = CoveragePlanLogValueObject.Create(new CreateCoveragePlanLogArgs
                {
                    LogType = LogTypeEnum.lock_synchronization,
                    CreationTime = DateTime.UtcNow,
                    CreatorId = CurrentUser.Id ?? Guid.Empty,
                    CreatorName = CurrentUser.UserName ?? string.Empty,
                    CoveragePlanId = entity.Id,
                    CoveragePlanCode = entity.Code,
                    CoveragePlanName = entity.Name,
                    ChangedValue = nestedProp ?? prop,
                    OldValue = entityValue,
                    UpdatedValue = argValue,
                    Action = action,
                    ActionDescription = Localizer[$"CoveragePlanLogActionEnum:{(byte)action}"]
                });
                coveragePlanLogs.Add(coveragePlanLog);
            }
        }

        return coveragePlanLogs;
    }

    /// <summary>
    /// Logs switches of tracked boolean properties, choosing the action from the new value rather
    /// than recording the old and new text. For example, Active stored as true with an argument of
    /// false compares "True" with "False", parses to false, and logs InActiveCoveragePlan.
    /// </summary>
    private List<CoveragePlanLogValueObject> CreateCoveragePlanBooleanPropertiesLogs(CoveragePlanEntity entity, UpdateCoveragePlanArgs args)
    {
        // Only Active is tracked. Any property added here needs an entry for each value that
        // should produce a log.
        var propertyLogDictionary =
            new Dictionary<string, Dictionary<bool, CoveragePlanLogActionEnum>>
            {
                { "Active", new Dictionary<bool, CoveragePlanLogActionEnum>
                    {
                        { true, CoveragePlanLogActionEnum.ActivateCoveragePlan },
                        { false, CoveragePlanLogActionEnum.InActiveCoveragePlan }
                    }
                },
            };

        var coveragePlanLogs = new List<CoveragePlanLogValueObject>();

        foreach (var prop in propertyLogDictionary.Keys)
        {
            var entityValueString = entity.GetType().GetProperty(prop)?.GetValue(entity)?.ToString();
            var argValueString = args.GetType().GetProperty(prop)?.GetValue(args)?.ToString();

            // A null argument keeps the stored value, so it logs nothing.
            if (argValueString != null && entityValueString != argValueString)
            {
                // An argument string that does not parse as a bool counts as false.
                var argValue = bool.TryParse(argValueString, out var parsedBool) && parsedBool;

                // Active maps both true and false, so any change of Active produces exactly one
                // log.
                if (propertyLogDictionary[prop].TryGetValue(argValue, out var action))
                {
                    var log = CoveragePlanLogValueObject.Create(new CreateCoveragePlanLogArgs
                    {
                        LogType = LogTypeEnum.lock_synchronization,
                        CreationTime = DateTime.UtcNow,
                        CreatorId = CurrentUser.Id ?? Guid.Empty,
                        CreatorName = CurrentUser.UserName ?? string.Empty,
                        CoveragePlanId = entity.Id,
                        CoveragePlanCode = entity.Code,
                        CoveragePlanName = entity.Name,
                        Action = action,
                        ActionDescription = Localizer[$"CoveragePlanLogActionEnum:{(byte)action}"]
                    });
                    coveragePlanLogs.Add(log);
                }
            }
        }

        return coveragePlanLogs;
    }
}
