/*
 * Manages the provider lifecycle. It creates, updates, deletes, activates and deactivates provider
 * entities through the repository, and it adds and removes their additional info. Each change
 * appends an audit log entry to the entity, built from the current user, the UTC time and a
 * localized action description, before the repository writes it. Create, update and delete then
 * publish a local event carrying the tenant id. Most rule checks return failed FluentResults
 * instead of throwing, but the additional-info regex check and the address name checks throw.
 * During an update, change logs compare the entity's current values against the incoming args, so
 * they must run before those values are overwritten.
 */
using System.Text.RegularExpressions;
using FluentResults;
using Melteria.Masterdata.Args.AdditionalInfo;
using Melteria.Masterdata.Args.Provider;
using Melteria.Masterdata.Enums;
using Melteria.Masterdata.Localization;
using Melteria.Masterdata.LocalEventArgs;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Volo.Abp;
using Volo.Abp.Data;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;
using Volo.Abp.EventBus.Local;
using Volo.Abp.Users;

namespace Melteria.Masterdata.Provider;

/// <summary>
/// Builds on the ABP DomainService base, which supplies the CurrentTenant and Logger used by the
/// event publishers.
/// </summary>
public class ProviderManager : DomainService
{
    /// <summary>
    /// These four dependencies are set only in the constructor and read by every operation below.
    /// </summary>
    private IProviderRepository ProviderRepository;
    private IStringLocalizer<MasterdataResource> Localizer;
    private ILocalEventBus LocalEventBus;
    private ICurrentUser CurrentUser;

    public ProviderManager(IProviderRepository repository, IStringLocalizer<MasterdataResource> localizer, ILocalEventBus localEventBus, ICurrentUser currentUser)
    {
        ProviderRepository = repository;
        LocalEventBus = localEventBus;
        Localizer = localizer;
        CurrentUser = currentUser;
    }

    /// <summary>
    /// Turns any exception from the repository lookup, such as an unknown id, into a failed Result
    /// carrying the exception message instead of letting it propagate.
    /// </summary>
    public async Task<Result<ProviderEntity>> GetAsync(Guid id)
    {
        try
        {
            var result = await ProviderRepository.GetAsync(id);

            return Result.Ok(result);
        }
        catch (Exception ex)
        {
            return Result.Fail(ex.Message);
        }
    }

    /// <summary>
    /// Builds a deferred query that the caller must enumerate. Each WhereIf adds its predicate only
    /// when its condition holds, so an empty or null Ids list adds no id filter. Name and Code
    /// match as trimmed, lower-cased substrings: Code " ab " matches a stored "XABC". An
    /// empty-string Name is not null, so it is applied, and since every name contains "", it
    /// matches everything.
    /// </summary>
    public async Task<Result<IQueryable<ProviderEntity>>> CreateFilteredQuery(ProviderCreateFilteredQueryArgs args)
    {
        var query = (await ProviderRepository.GetQueryableAsync())
            .WhereIf(args.Ids is not null && args.Ids.Count > 0, r => args.Ids!.Contains(r.Id))
            .WhereIf(args.Name is not null, r => r.Name.Trim().ToLower().Contains(args.Name!.Trim().ToLower()))
            .WhereIf(args.Code is not null, r => r.Code.Trim().ToLower().Contains(args.Code!.Trim().ToLower()));

        return Result.Ok(query);
    }

    /// <summary>
    /// Returns the repository queryable with no filter and no tracking change; the caller composes
    /// and runs it.
    /// </summary>
    public async Task<Result<IQueryable<ProviderEntity>>> GetQueryableAsync()
    {
        return Result.Ok(await ProviderRepository.GetQueryableAsync());
    }


    /// <summary>
    /// Runs its steps in a fixed order: reject a duplicate code, validate portal and notice fields,
    /// attach the creation log, insert, then publish the event. Any exception along the way becomes
    /// a failed Result.
    /// </summary>
    public async Task<Result<ProviderEntity>> CreateAsync(ProviderEntity entity)
    {
        try
        {
            // Duplicate check uses exact equality on Code; the failure message fills error key 410
            // with the entity label and the offending code.
            if (await IsProviderExists(entity.Code))
            {
                return Result.Fail(Localizer["ErrorCode:Masterdata:410", " Provider", $"code '{entity.Code}'"]);
            }

            // Validation reads the entity's own fields, because no separate args object exists on
            // create.
            var ForCreate = ValidateForCreate(entity);
            if (ForCreate.IsFailed)
            {
                return Result.Fail<ProviderEntity>(ForCreate.Errors);
            }

            // The log captures entity.Id, Code and Name as they stand before InsertAsync, so the
            // entity must already carry its id when passed in.
            var createLogArgs = new CreateProviderLogArgs
            {
                CreatorId = CurrentUser.Id ?? Guid.Empty,
                CreatorName = CurrentUser.UserName ?? string.Empty,
                LogType = LogTypeEnum.Add,
                LogAction = ProviderLogActionEnum.ProviderCreated,
                ActionDescription = Localizer[$"{nameof(ProviderLogActionEnum)}:{(byte)ProviderLogActionEnum.ProviderCreated}"],
                CreationTime = DateTime.UtcNow,
                ProviderId = entity.Id,
                ProviderCode = entity.Code,
                ProviderName = entity.Name
            };
            var createLog = ProviderLogValueObject.Create(createLogArgs);
            entity.AddProviderLog(createLog);

            // The log is attached before insertion so it is written together with the entity.
            await ProviderRepository.InsertAsync(entity);


            // The event is published only after InsertAsync returns, so handlers never see an id
            // the repository has not accepted.
            await PublishProviderCreatedLocalEvent(entity.Id, entity.Code);

            return Result.Ok(entity);
        }
        catch (Exception ex)
        {
            return Result.Fail(ex.Message);
        }
    }

    /// <summary>
    /// Unlike CreateAsync, this method has no try/catch, so repository or Check exceptions reach
    /// the caller. Change logs are built first because they compare the entity's old values with
    /// the args. The property copy follows, and the address step runs last, so its log sees the new
    /// Code and Name.
    /// </summary>
    public async Task<Result<ProviderEntity>> UpdateAsync(ProviderEntity entity, UpdateProviderArgs args)
    {
        // check that the new code is not used by another provider
        if (await NotValidProviderForUpdate(entity.Code, args.Code))
        {
            // The message names args.Code, the code that is already taken, not the provider's
            // current code.
            return Result.Fail(Localizer["ErrorCode:Masterdata:410", " Provider", $"code '{args.Code}'"]);
        }

        // Checks the incoming args values, not the entity, since those are what will be stored.
        var ForUpdate = ValidateForUpdate(entity, args);
        if (ForUpdate.IsFailed)
        {
            return Result.Fail<ProviderEntity>(ForUpdate.Errors);
        }

        // Create Logs For Changed Properties
        CreateProviderLogs(entity, args);

        // Create Logs For Bool Changed
        CreateProviderBooleanPropertiesLogs(entity, args);

        // Update Code, Name
        entity = UpdateEntityProperties(entity, args);

        // Update Address
        entity = UpdateEntityAdress(entity, args);

        // Update into Database
        await ProviderRepository.UpdateAsync(entity);

        // Publish Event
        await PublishProviderUpdatedLocalEvent(entity.Id, entity.Code, entity.Name);

        return Result.Ok(entity);
    }

    /// <summary>
    /// Attaches a delete log before calling DeleteAsync, then publishes a delete event carrying
    /// only the id. It returns no Result, so failures surface as exceptions.
    /// </summary>
    public async Task DeleteAsync(ProviderEntity entity)
    {
        // The log takes Code and Name from the entity being removed, so the record keeps what was
        // deleted.
        CreateProviderLogArgs args = new CreateProviderLogArgs
        {
            CreatorId = CurrentUser.Id ?? Guid.Empty,
            CreatorName = CurrentUser.UserName ?? string.Empty,
            LogType = LogTypeEnum.Delete,
            CreationTime = DateTime.UtcNow,
            ProviderId = entity.Id,
            ProviderCode = entity.Code,
            ProviderName = entity.Name,
            LogAction = ProviderLogActionEnum.ProviderDeleted,
            ActionDescription = Localizer[$"{nameof(ProviderLogActionEnum)}:{(byte)ProviderLogActionEnum.ProviderDeleted}"],
        };
        var createLog = ProviderLogValueObject.Create(args);
        entity.AddProviderLog(createLog);

        await ProviderRepository.DeleteAsync(entity);

        await PublishProviderDeletedLocalEvent(entity.Id);
    }

    /// <summary>
    /// Delegates entirely to the repository: no log entry and no event are produced, and any
    /// exception becomes a failed Result.
    /// </summary>
    public async Task<Result> UpdateProviderAddressAsync(UpdateProviderAdressArgs args)
    {
        try
        {
            await ProviderRepository.UpdateProviderAddressAsync(args);
            return Result.Ok();
        }
        catch (Exception exc)
        {
            return Result.Fail(exc.Message);
        }
    }

    /// <summary>
    /// Does nothing for an already active provider: no log and no update are written, and the same
    /// instance is returned. Otherwise it flips the flag, logs, and returns whatever the
    /// repository's UpdateAsync yields. No local event is published here.
    /// </summary>
    public async Task<Result<ProviderEntity>> ActivateProvider(ProviderEntity entity)
    {
        if (entity.IsActive)
        {
            return Result.Ok(entity);
        }

        entity.IsActive = true;

        var providerLogArgs = new CreateProviderLogArgs
        {
            CreatorId = CurrentUser.Id ?? Guid.Empty,
            CreatorName = CurrentUser.UserName ?? string.Empty,
            LogType = LogTypeEnum.Activate,
            CreationTime = DateTime.UtcNow,
            ProviderId = entity.Id,
            ProviderCode = entity.Code,
            ProviderName = entity.Name,
            LogAction = ProviderLogActionEnum.ProviderActivated,
            ActionDescription = Localizer[$"{nameof(ProviderLogActionEnum)}:{(byte)ProviderLogActionEnum.ProviderActivated}"]
        };

        var providerLog = ProviderLogValueObject.Create(providerLogArgs);
        entity.AddProviderLog(providerLog);

        return Result.Ok(await ProviderRepository.UpdateAsync(entity));
    }

    /// <summary>
    /// Mirrors ActivateProvider: an inactive provider is returned untouched, and otherwise the flag
    /// is cleared, a deactivation log is attached and the entity is persisted.
    /// </summary>
    public async Task<Result<ProviderEntity>> DeactivateProvider(ProviderEntity entity)
    {
        if (!entity.IsActive)
        {
            return Result.Ok(entity);
        }

        entity.IsActive = false;

        var providerLogArgs = new CreateProviderLogArgs
        {
            CreatorId = CurrentUser.Id ?? Guid.Empty,
            CreatorName = CurrentUser.UserName ?? string.Empty,
            LogType = LogTypeEnum.Activate,
            CreationTime = DateTime.UtcNow,
            ProviderId = entity.Id,
            ProviderCode = entity.Code,
            ProviderName = entity.Name,
            LogAction = ProviderLogActionEnum.ProviderDeactivated,
            ActionDescription = Localizer[$"{nameof(ProviderLogActionEnum)}:{(byte)ProviderLogActionEnum.ProviderDeactivated}"],
        };

        var providerLog = ProviderLogValueObject.Create(providerLogArgs);
        entity.AddProviderLog(providerLog);

        return Result.Ok(await ProviderRepository.UpdateAsync(entity));
    }


    /// <summary>
    /// Flattens the log collection of the matching provider without change tracking. An unknown id
    /// yields an empty query rather than a failure, and nothing runs until the caller enumerates.
    /// </summary>
    public async Task<Result<IQueryable<ProviderLogValueObject>>> GetLogsListByProviderIdAsync(Guid id)
    {
        return Result.Ok((await ProviderRepository.GetQueryableAsync())
        .AsNoTracking()
        .Where(x => x.Id == id)
        .SelectMany(x => x.ProviderLogsList));
    }

    /// <summary>
    /// Not wrapped in try/catch, so an unknown id throws from the repository. Maps each stored
    /// document to DocumentArgs and adds the three suspend flags from the provider.
    /// </summary>
    public async Task<Result<ProviderDocumentsArgs>> GetDocumentByProviderIdAsync(Guid id)
    {
        var provider = await ProviderRepository.GetAsync(id);

        var documents = new ProviderDocumentsArgs
        {
            Documents = provider.Documents.Select(doc =>
            {
                return new DocumentArgs
                {
                    Text = doc.Text,
                    Description = doc.Description,
                    Required = doc.Required,
                    Document = doc.Document
                };
            }).ToList(),
            SuspendJobOrder = provider.SuspendJobOrder,
            SuspendReportingProcess = provider.SuspendReportingProcess,
            SuspendDeliveryProcess = provider.SuspendDeliveryProcess
        };

        // Returns the mapped documents and flags as a success Result.
        return Result.Ok(documents);
    }

    /// <summary>
    /// Loads one provider in memory and returns only its visible extra inputs, each with only its
    /// visible dropdown options. A provider with no inputs gives an empty list.
    /// </summary>
    public async Task<List<ProviderExtraInputArgs>> GetExtraInputsByProviderIdAsync(Guid id)
    {
        var provider = await ProviderRepository.GetAsync(id);
        var extraInputs = new List<ProviderExtraInputArgs>();
        if (provider.ExtraInputs.Any())
        {
            extraInputs = provider.ExtraInputs.Where(x => !x.IsHidden).Select(input => new ProviderExtraInputArgs
            {
                Id = input.Id,
                ProviderId = input.ProviderId,
                ProviderName = input.ProviderName,
                FieldName = input.FieldName,
                FieldType = input.FieldType,
                IsHidden = input.IsHidden,
                DDLOptions = input.DDLOptions
                .Where(opt => !opt.IsHidden)
                .Select(opt => new DDLOptionArgs
                {
                    Id = opt.Id,
                    ProviderExtraInputId = opt.ProviderExtraInputId,
                    OptionId = opt.OptionId,
                    OptionValue = opt.OptionValue,
                    IsHidden = opt.IsHidden
                }).ToList()
            }).ToList();
        }
        return extraInputs;
    }
    /// <summary>
    /// Unlike the single-id version, this variant runs as one database query across all listed
    /// providers. The inputs are flattened into one list, where ProviderId tells them apart.
    /// </summary>
    public async Task<List<ProviderExtraInputArgs>> GetExtraInputsByProviderIdsAsync(List<Guid> ids)
    {
        var extraInputs = new List<ProviderExtraInputArgs>();

        // An empty id list returns at once without querying.
        if (ids.Any())
        {
            extraInputs = (await ProviderRepository.GetQueryableAsync())
                .Where(x => ids.Contains(x.Id))
                .SelectMany(x => x.ExtraInputs)
                .Where(x => !x.IsHidden)
            .Select(input => new ProviderExtraInputArgs
            {
                Id = input.Id,
                ProviderId = input.ProviderId,
                ProviderName = input.ProviderName,
                FieldName = input.FieldName,
                FieldType = input.FieldType,
                IsHidden = input.IsHidden,
                DDLOptions = input.DDLOptions
                .Where(opt => !opt.IsHidden)
                .Select(opt => new DDLOptionArgs
                {
                    Id = opt.Id,
                    ProviderExtraInputId = opt.ProviderExtraInputId,
                    OptionId = opt.OptionId,
                    OptionValue = opt.OptionValue,
                    IsHidden = opt.IsHidden
                }).ToList()
            }).ToList();
        }

        return extraInputs;

    }

    /// <summary>
    /// Validates and attaches additional info to the entity without persisting it, so the caller
    /// must save. The values carry args.ProviderId and args.ProviderCode rather than the entity's
    /// own, so the two must agree.
    /// </summary>
    public Result<ProviderEntity> AddAdditionalInfo(ProviderEntity entity, ProviderAdditionalInfoArgs args)
    {
        // Populate
        var addAdditionalInfo = args.AdditionalInfo.Select(x =>
        {
            // A null ValidationRegex skips the check. Regex.IsMatch succeeds on a match anywhere
            // in the value unless the pattern is anchored, so "\d{3}" accepts "ab123cd".
            if (x.ValidationRegex != null && Regex.IsMatch(x.AdditionalInfoValue, x.ValidationRegex, RegexOptions.IgnoreCase) == false)
            {
                // Throws a UserFriendlyException with error code 413, naming the info type,
                // instead of returning a failed Result, so callers must catch it.
                throw new UserFriendlyException(
                    Localizer["ErrorCode:Masterdata:413", x.AdditionalInfoTypeName],
                    "ErrorCode:Masterdata:413"
                );
            }
            return ProviderAdditionalInfoValueObject.Create(
            args.ProviderId,
            args.ProviderCode,
            x.AdditionalInfoTypeId,
            x.AdditionalInfoTypeName,
            x.AdditionalInfoValue,
            x.ValidationRegex,
            x.Obligatoriness
            );
        }).ToList();

        entity.AddProviderAdditionalInfoList(addAdditionalInfo);

        // One log entry covers the whole batch, however many items were added.
        var createLogArgs = new CreateProviderLogArgs
        {
            CreatorId = CurrentUser.Id ?? Guid.Empty,
            CreatorName = CurrentUser.UserName ?? string.Empty,
            LogType = LogTypeEnum.Add,
            ProviderId = entity.Id,
            ProviderCode = entity.Code,
            ProviderName = entity.Name,
            LogAction = ProviderLogActionEnum.ProviderAdditionalInfoAdded,
            ActionDescription = Localizer[$"{nameof(ProviderLogActionEnum)}:{(byte)ProviderLogActionEnum.ProviderAdditionalInfoAdded}"],
            CreationTime = DateTime.UtcNow
        };
        var createLog = ProviderLogValueObject.Create(createLogArgs);
        entity.AddProviderLog(createLog);

        return Result.Ok(entity);
    }


    /// <summary>
    /// Clears all additional info on the entity in memory; the caller must persist it.
    /// </summary>
    public void RemoveAdditionalInfo(ProviderEntity entity)
    {
        // Create Log for Remove Action
        if (entity.AdditionalInfo.Count > 0)
        {
            var createLogArgs = new CreateProviderLogArgs
            {
                CreatorId = CurrentUser.Id ?? Guid.Empty,
                CreatorName = CurrentUser.UserName ?? string.Empty,
                LogType = LogTypeEnum.Delete,
                ProviderId = entity.Id,
                ProviderCode = entity.Code,
                ProviderName = entity.Name,
                LogAction = ProviderLogActionEnum.ProviderAdditionalInfoAdded,
                ActionDescription = " Provider Additional Info Deleted",
                CreationTime = DateTime.UtcNow
            };
            var createLog = ProviderLogValueObject.Create(createLogArgs);
            entity.AddProviderLog(createLog);
        }

        // Remove in Domain
        entity.RemoveProviderAdditionalInfo();
    }
    /// <summary>
    /// Exact Code equality via the repository's AnyAsync; shared by the create and update duplicate
    /// checks.
    /// </summary>
    private async Task<bool> IsProviderExists(string code)
    {
        return await ProviderRepository.AnyAsync(x => x.Code == code);
    }

    /// <summary>
    /// Returns true only when a non-null new code differs from the current one and is already used.
    /// For example, current "A1" and new "A1" returns false without a query; new "B2" returns true
    /// when another provider holds "B2". A null new code returns false.
    /// </summary>
    private async Task<bool> NotValidProviderForUpdate(string entityCode, string code)
    {
        var isAny = false;
        if (code != null && entityCode != code)
        {
            isAny = await IsProviderExists(code);
        }

        return isAny;
    }

    /// <summary>
    /// A host-level context with no tenant sends Guid.Empty as TenantId. The debug log follows the
    /// awaited publish, so it is written only if publishing did not throw.
    /// </summary>
    private async Task PublishProviderCreatedLocalEvent(Guid id, string code)
    {
        await LocalEventBus.PublishAsync(new ProviderCreatedLocalEto
        {
            TenantId = CurrentTenant.Id ?? Guid.Empty,
            ProviderId = id,
            ProviderCode = code
        });

        Logger.LogDebug(" Provider Created Local Event Published");
    }

    private async Task PublishProviderUpdatedLocalEvent(Guid id, string code, string name)
    {
        await LocalEventBus.PublishAsync(new ProviderUpdatedLocalEto
        {
            TenantId = CurrentTenant.Id ?? Guid.Empty,
            ProviderId = id,
            ProviderCode = code,
            ProviderName = name
        });

        Logger.LogDebug(" Provider Updated Local Event Published");
    }

    /// <summary>
    /// Carries only the id, since the entity is gone once handlers run.
    /// </summary>
    private async Task PublishProviderDeletedLocalEvent(Guid id)
    {
        await LocalEventBus.PublishAsync(new ProviderDeletedLocalEto
        {
            TenantId = CurrentTenant.Id ?? Guid.Empty,
            ProviderId = id
        });

        Logger.LogDebug(" Provider Deleted Local Event Published");
    }

    /// <summary>
    /// Fails when the amount is enabled and the value is zero or negative. A null value with
    /// enabled true passes, because the lifted comparison null &lt;= 0 is false: enabled with 0
    /// fails, enabled with null succeeds.
    /// </summary>
    private Result ValidateAmounts(bool enabled, decimal? value, string name)
    {
        if (enabled && value <= 0)
        {
            return Result.Fail(Localizer["Provider:ValueNotProviderErrorMessage", name]);
        }

        return Result.Ok();
    }

    /// <summary>
    /// Credentials are required only when portal access is on; whitespace-only strings count as
    /// missing.
    /// </summary>
    private Result ValidatePortalLoginInfo(bool access, string username, string password)
    {
        if (access)
        {
            if (string.IsNullOrWhiteSpace(username) || string.IsNullOrWhiteSpace(password))
            {
                return Result.Fail(Localizer["Provider:InvalidPortalUserInfo"]);
            }
        }

        return Result.Ok();
    }

    /// <summary>
    /// An inactive-notice text is required only when the provider is shown in lists while inactive.
    /// </summary>
    private Result ValidateInactiveNotice(bool ShowInListIfNotActive, string inactiveNotice)
    {
        if (ShowInListIfNotActive && string.IsNullOrWhiteSpace(inactiveNotice))
        {
            return Result.Fail(Localizer["Provider:InvalidInactiveNotice"]);
        }

        return Result.Ok();
    }

    /// <summary>
    /// Compares the entity and the args by property name through reflection and adds one Update log
    /// per differing property. Each name must exist on both types; a name missing on one side reads
    /// as null. Values are compared as strings, so both null counts as unchanged, while null
    /// against a value counts as a change. Properties not listed here, such as TaxId, are updated
    /// without a log.
    /// </summary>
    private void CreateProviderLogs(ProviderEntity entity, UpdateProviderArgs args)
    {
        // Update the entityDictionary to match ProviderLogEnum
        Dictionary<string, ProviderLogActionEnum> entityDictionary = new Dictionary<string, ProviderLogActionEnum>
            {
                { "Name", ProviderLogActionEnum.NameChanged },
                { "Code", ProviderLogActionEnum.CodeChanged },
                { "PhoneNumber", ProviderLogActionEnum.DefaultPhoneNumberChanged },
                { "AutoRenewal", ProviderLogActionEnum.AutoRenewalContractChanged },
                { "ContractStartDate", ProviderLogActionEnum.ContractStartDateChanged },
                { "ContractExpireDate", ProviderLogActionEnum.ContractExpireDateChanged },
                { "PaymentType", ProviderLogActionEnum.PaymentTypeChanged },
                { "AddressLine", ProviderLogActionEnum.AddressLineChanged },
                { "VisitMinimumPaidPercentage", ProviderLogActionEnum.VisitMinimumPaidPercentageChanged },
                { "MaximumServicesNumber", ProviderLogActionEnum.DefaultMaxServiceNumberChanged },
                { "NotificationSkipped", ProviderLogActionEnum.NotificationSkipedThresholdChanged },
                { "PortalLoginAccess", ProviderLogActionEnum.PortalLoginAccessChanged },
                { "PortalLoginUserName", ProviderLogActionEnum.PortalLoginUserNameChanged },
                { "PortalLoginPassword", ProviderLogActionEnum.PortalLoginPasswordChanged },
                { "MaximumCoverageLimitPerRequest", ProviderLogActionEnum.MaximumCoverageLimitPerRequestChanged },
                { "MaximumCoverageLimitPatientPerMonth", ProviderLogActionEnum.MaximumCoverageLimitPatientPerMonthChanged },
                { "MaximumCoverageLimitPatientPerYear", ProviderLogActionEnum.MaximumCoverageLimitPatientPerYearChanged },
                { "MaximumRequestLimitPerPatient", ProviderLogActionEnum.MaximumRequestLimitPerPatientChanged },
                { "MaximumAnnualLimitActive", ProviderLogActionEnum.MaximumAnnualLimitActiveChanged },
                { "MaximumAnnualLimit", ProviderLogActionEnum.MaximumAnnualLimitChanged },
                { "DeductionTaxPercentage", ProviderLogActionEnum.DeductionTaxPercentageChanged }
            };

        List<ProviderLogValueObject> Logs = new List<ProviderLogValueObject>();

        foreach (var key in entityDictionary.Keys)
        {
            // Get values using reflection
            object? valueEntity = entity.GetType().GetProperty(key)?.GetValue(entity);
            string? Old = valueEntity?.ToString();

            object? valueArgs = args.GetType().GetProperty(key)?.GetValue(args);
            string? Actual = valueArgs?.ToString();

            if (Old != Actual)
            {
                var actionEnum = entityDictionary[key];

                // The log carries the new code and name from args, since the entity still holds
                // the old ones at this point.
                var createLogArgs = new CreateProviderLogArgs
                {
                    CreatorId = CurrentUser.Id ?? Guid.Empty,
                    CreatorName = CurrentUser.UserName ?? string.Empty,
                    LogType = LogTypeEnum.Update,
                    ProviderId = entity.Id,
                    ProviderCode = args.Code,
                    ProviderName = args.Name,
                    LogAction = actionEnum,
                    ActionDescription = Localizer[$"{nameof(ProviderLogActionEnum)}:{(byte)actionEnum}"],
                    CreationTime = DateTime.UtcNow
                };

                Logs.Add(ProviderLogValueObject.Create(createLogArgs));
            }
        }
        // All change logs are appended in one call, even when the list is empty.
        entity.AddProviderLogs(Logs);
    }

    /// <summary>
    /// Logs a change in IsActive, choosing the action from the new value. For example, false
    /// becoming true matches "True", parses to true, and logs ProviderActivated.
    /// </summary>
    private void CreateProviderBooleanPropertiesLogs(ProviderEntity entity, UpdateProviderArgs args)
    {
        // Update the entityDictionary to match ProviderLogEnum with boolean values
        var entityDictionary = new Dictionary<string, Dictionary<bool, ProviderLogActionEnum>>
        {
            { "IsActive", new Dictionary<bool, ProviderLogActionEnum>
                {
                    { true, ProviderLogActionEnum.ProviderActivated },
                    { false, ProviderLogActionEnum.ProviderDeactivated },
                }
            }
        };

        var Logs = new List<ProviderLogValueObject>();

        foreach (var key in entityDictionary.Keys)
        {
            object? valueEntity = entity.GetType().GetProperty(key)?.GetValue(entity);
            string? Old = valueEntity?.ToString();
            object? valueArgs = args.GetType().GetProperty(key)?.GetValue(args);
            string? Actual = valueArgs?.ToString();

            if (Old != Actual)
            {
                var actionDictionary = entityDictionary[key];
                // bool.TryParse accepts the "True"/"False" text from bool.ToString. A value that
                // does not parse, or a missing property, silently produces no log.
                if (bool.TryParse(Actual, out var actualBool) && actionDictionary.TryGetValue(actualBool, out var actionEnum))
                {
                    var createLogArgs = new CreateProviderLogArgs
                    {
                        CreatorId = CurrentUser.Id ?? Guid.Empty,
                        CreatorName = CurrentUser.UserName ?? string.Empty,
                        LogType = LogTypeEnum.Update,
                        CreationTime = DateTime.UtcNow,
                        ProviderId = entity.Id,
                        ProviderCode = args.Code,
                        ProviderName = args.Name,
                        LogAction = actionEnum,
                        ActionDescription = Localizer[$"{nameof(ProviderLogActionEnum)}:{(byte)actionEnum}"],
                    };

                    Logs.Add(ProviderLogValueObject.Create(createLogArgs));
                }
            }
        }

        entity.AddProviderLogs(Logs);
    }

    /// <summary>
    /// Stops at the first failure: portal credentials are checked before the inactive notice, so at
    /// most one error is reported.
    /// </summary>
    private Result<ProviderEntity> ValidateForCreate(ProviderEntity entity)
    {
        var ForPortalInfo = ValidatePortalLoginInfo(entity.PortalLoginAccess, entity.PortalLoginUserName, entity.PortalLoginPassword);
        if (ForPortalInfo.IsFailed)
        {
            return Result.Fail<ProviderEntity>(ForPortalInfo.Errors);
        }

        var forNoticeInfo = ValidateInactiveNotice(entity.ShowInListIfNotActive, entity.InactiveNotice);
        if (forNoticeInfo.IsFailed)
        {
            return Result.Fail<ProviderEntity>(forNoticeInfo.Errors);
        }

        return Result.Ok(entity);
    }

    /// <summary>
    /// Same order and rules as ValidateForCreate, applied to the args values; the entity is only
    /// passed through.
    /// </summary>
    private Result<ProviderEntity> ValidateForUpdate(ProviderEntity entity, UpdateProviderArgs updateArgs)
    {
        var ForPortalInfo = ValidatePortalLoginInfo(updateArgs.PortalLoginAccess, updateArgs.PortalLoginUserName, updateArgs.PortalLoginPassword);
        if (ForPortalInfo.IsFailed)
        {
            return Result.Fail<ProviderEntity>(ForPortalInfo.Errors);
        }

        var forNoticeInfo = ValidateInactiveNotice(updateArgs.ShowInListIfNotActive, updateArgs.InactiveNotice);
        if (forNoticeInfo.IsFailed)
        {
            return Result.Fail<ProviderEntity>(forNoticeInfo.Errors);
        }
        return Result.Ok(entity);
    }

    /// <summary>
    /// Copies args onto the entity field by field. Each numeric limit below zero is stored as 0, so
    /// -5 becomes 0. The contract file is set only when both its id and name are given; otherwise
    /// it is cleared to null, which removes any existing file.
    /// </summary>
    private ProviderEntity UpdateEntityProperties(ProviderEntity entity, UpdateProviderArgs args)
    {
        entity.Name = args.Name;
        entity.SecondaryLanguageName = args.SecondaryLanguageName;
        entity.PhoneNumber = args.PhoneNumber;
        entity.Code = args.Code;
        entity.ContractStartDate = args.ContractStartDate;
        entity.ContractExpireDate = args.ContractExpireDate;
        entity.IsActive = args.IsActive;
        entity.AutoRenewal = args.AutoRenewal;
        entity.PaymentType = args.PaymentType;
        entity.AddressLine = args.AddressLine;
        entity.MaximumServicesNumber = args.MaximumServicesNumber < 0 ? 0 : args.MaximumServicesNumber;
        entity.NotificationSkipped = args.NotificationSkipped;
        entity.PaymentNotificationAllowed = args.PaymentNotificationAllowed;
        entity.PortalLoginAccess = args.PortalLoginAccess;
        entity.PortalLoginUserName = args.PortalLoginUserName;
        entity.PortalLoginPassword = args.PortalLoginPassword;
        entity.VisitMinimumPaidPercentage = args.VisitMinimumPaidPercentage;
        entity.MaximumCoverageLimitPatientPerYear = args.MaximumCoverageLimitPatientPerYear < 0 ? 0 : args.MaximumCoverageLimitPatientPerYear;
        entity.MaximumCoverageLimitPatientPerMonth = args.MaximumCoverageLimitPatientPerMonth < 0 ? 0 : args.MaximumCoverageLimitPatientPerMonth;
        entity.MaximumCoverageLimitPerRequest = args.MaximumCoverageLimitPerRequest < 0 ? 0 : args.MaximumCoverageLimitPerRequest;
        entity.MaximumRequestLimitPerPatient = args.MaximumRequestLimitPerPatient < 0 ? 0 : args.MaximumRequestLimitPerPatient;
        entity.MaximumAnnualLimitActive = args.MaximumAnnualLimitActive;
        entity.MaximumAnnualLimit = args.MaximumAnnualLimit < 0 ? 0 : args.MaximumAnnualLimit;
        entity.DeductionTaxPercentage = args.DeductionTaxPercentage < 0 ? 0 : args.DeductionTaxPercentage;
        entity.EinvoiceIntegrationCode = args.EinvoiceIntegrationCode;
        entity.ERPIntegrationCode = args.ERPIntegrationCode;
        entity.TaxId = args.TaxId;
        entity.ShowInListIfNotActive = args.ShowInListIfNotActive;
        entity.InactiveNotice = args.InactiveNotice;
        entity.SuspendJobOrder = args.SuspendJobOrder;
        entity.SuspendReportingProcess = args.SuspendReportingProcess;
        entity.SuspendDeliveryProcess = args.SuspendDeliveryProcess;
        entity.ContractFile = args.ContractFileId != null && args.ContractFileName != null ? ProviderContractFileValueObject.Create((Guid)args.ContractFileId, args.ContractFileName) : null;
        entity.AutoGeneratedClaim = args.AutoGeneratedClaim;
        return entity;
    }

    /// <summary>
    /// Rebuilds the address only when RegionId differs. A different name with the same region
    /// leaves the old address in place. Each Check call throws an ArgumentException for a blank
    /// name, aborting the update before the repository write.
    /// </summary>
    private ProviderEntity UpdateEntityAdress(ProviderEntity entity, UpdateProviderArgs args)
    {
        // Update Address
        if (entity.Address.RegionId != args.RegionId)
        {
            Check.NotNullOrWhiteSpace(args.RegionName, nameof(args.RegionName));
            Check.NotNullOrWhiteSpace(args.CityName, nameof(args.CityName));
            Check.NotNullOrWhiteSpace(args.StateName, nameof(args.StateName));
            Check.NotNullOrWhiteSpace(args.CountryName, nameof(args.CountryName));

            entity.Address = ProviderAddressValueObject.Create(
                    args.RegionId,
                    args.RegionName,
                    args.CityName,
                    args.StateName,
                    args.CountryName
                );

            // Runs after UpdateEntityProperties, so entity.Code and entity.Name already hold the
            // new values in this log.
            var createLogArgs = new CreateProviderLogArgs
            {
                CreatorId = CurrentUser.Id ?? Guid.Empty,
                CreatorName = CurrentUser.UserName ?? string.Empty,
                LogType = LogTypeEnum.Update,
                LogAction = ProviderLogActionEnum.ProviderAddressChanged,
                ActionDescription = Localizer[$"{nameof(ProviderLogActionEnum)}:{(byte)ProviderLogActionEnum.ProviderAddressChanged}"],
                CreationTime = DateTime.UtcNow,
                ProviderId = entity.Id,
                ProviderCode = entity.Code,
                ProviderName = entity.Name
            };
            var createLog = ProviderLogValueObject.Create(createLogArgs);
            entity.AddProviderLog(createLog);
        }
        return entity;
    }

}
