/*
 * Manages service master data through the service repository, returning FluentResults Result
 * values, so rule failures come back as failed results. Create and update check that the code, HIS
 * code and name are unique and that an Exam service has a report level; only after those checks do
 * they persist and publish a local event carrying the tenant and current user. Delete and bulk
 * replacement also publish events after their repository calls. The body part, classification and
 * service group methods hand changes to the repository and publish nothing.
 */
using FluentResults;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Volo.Abp.Users;
using Volo.Abp.EventBus.Local;
using Melteria.Masterdata.Args;
using Melteria.Masterdata.Args.Service;
using Melteria.Masterdata.LocalEventArgs;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;
using Melteria.Masterdata.Extensions;
using Melteria.Masterdata.Localization;
using Volo.Abp.Guids;

namespace Melteria.Masterdata.Service;

public class ServiceManager : DomainService, IServiceManager
{
    private readonly IServiceRepository ServiceRepository;
    private IStringLocalizer<MasterdataResource> Localizer;
    private readonly ILocalEventBus LocalEventBus;
    private readonly ICurrentUser CurrentUser;

    public ServiceManager(IServiceRepository serviceRepository, IStringLocalizer<MasterdataResource> localizer, ILocalEventBus localEventBus, ICurrentUser currentUser)
    {
        ServiceRepository = serviceRepository;
        Localizer = localizer;
        LocalEventBus = localEventBus;
        CurrentUser = currentUser;
    }
    #region Queries
    /// <summary>
    /// Any exception from the repository lookup, including a missing id, becomes a failed result
    /// carrying the exception message.
    /// </summary>
    public async Task<Result<ServiceEntity>> GetAsync(Guid id)
    {
        try
        {
            var result = await ServiceRepository.GetAsync(id);
            return Result.Ok(result);
        }
        catch (Exception e)
        {
            return Result.Fail<ServiceEntity>(e.Message);
        }
    }
    /// <summary>
    /// Get Service By Name
    /// </summary>
    public async Task<Result<ServiceEntity>> GetServiceByNameAsync(string? name)
    {
        // Both sides are lower-cased, so the match ignores case. The first match wins, and no
        // match gives error 411 with "Service" and the searched name.
        var service = await (await ServiceRepository.GetQueryableAsync()).Where(x => x.Name.ToLower() == name.ToLower()).FirstOrDefaultAsync();
        if (service is null)
            return Result.Fail(Localizer["ErrorCode:Masterdata:411", "Service", name]);
        else
            return Result.Ok(service);
    }
    /// <summary>
    /// Returns an unexecuted query: the filters built from the args are applied, then the sorting.
    /// Unlike GetQueryableAsync, it adds no IsActive filter. The result is always Ok.
    /// </summary>
    public async Task<Result<IQueryable<ServiceEntity>>> CreateFilteredQuery(ServiceCreateFilteredQueryArgs args)
    {
        var expressions = args.PrepareCreateServiceFilterExpressions();

        var query = (await ServiceRepository.GetQueryableAsync())
                        .InvokeFilters(expressions, args.Sorting);

        query = query.InvokeSorting(args.Sorting);

        return Result.Ok(query);

    }
    public async Task<Result<IQueryable<ServiceEntity>>> GetQueryableAsync()
    {
        // Deferred query over active services only; the caller decides when it runs.
        var query = (await ServiceRepository.GetQueryableAsync()).Where(x => x.IsActive == true);
        return Result.Ok(query);
    }
    #endregion
    #region  Commands
    /// <summary>
    /// Checks run in order: code, HIS code, name, then report level. The first failure is returned
    /// and nothing is inserted. For example, an Exam with ReportLevel null but a unique code, HIS
    /// code and name fails with error 425 and "ReportLevel".
    /// </summary>
    public async Task<Result<ServiceEntity>> CreateAsync(ServiceEntity entity)
    {
        if (await IsServiceCodeExists(entity.Code))
        {
            return Result.Fail<ServiceEntity>(Localizer["ErrorCode:Masterdata:410", "Service", $"code '{entity.Code}'"]);
        }
        if (await IsServiceHISCodeExists(entity.HISCode))
        {
            return Result.Fail<ServiceEntity>(Localizer["ErrorCode:Masterdata:410", "Service", $"HIS code '{entity.HISCode}'"]);
        }
        if (await IsServiceNameExists(entity.Name))
        {
            return Result.Fail<ServiceEntity>(Localizer["ErrorCode:Masterdata:410", "Service", $"name '{entity.Name}'"]);
        }
        if (entity.ServiceType == Enums.ServiceTypeEnum.Exam && entity.ReportLevel == null)
        {
            return Result.Fail<ServiceEntity>(Localizer["ErrorCode:Masterdata:425", "ReportLevel"]);
        }
        // The created event is published only after the insert call returns.
        await ServiceRepository.InsertAsync(entity);
        await PublishServiceCreatedLocalEventAsync(entity);
        return Result.Ok(entity);
    }
    /// <summary>
    /// A uniqueness check fires only when the argument is supplied and differs from the stored
    /// value. With a stored code "A", passing "A" is never queried, while passing "B" fails if
    /// another service already has code "B".
    /// </summary>
    public async Task<Result<ServiceEntity>> UpdateAsync(ServiceEntity entity, UpdateServiceArgs args)
    {
        if (await NotValidServiceCodeForUpdate(entity.Code, args.Code))
        {
            return Result.Fail<ServiceEntity>(Localizer["ErrorCode:Masterdata:410", "Service", $"code '{args.Code}'"]);
        }
        if (await NotValidServiceHISCodeForUpdate(entity.HISCode, args.HISCode))
        {
            return Result.Fail<ServiceEntity>(Localizer["ErrorCode:Masterdata:410", "Service", $"HIS code '{args.HISCode}'"]);
        }
        if (await NotValidServiceNameForUpdate(entity.Name, args.Name))
        {
            return Result.Fail<ServiceEntity>(Localizer["ErrorCode:Masterdata:410", "Service", $"name '{args.Name}'"]);
        }
        // Checked on the merged values before any change, so a rejected update leaves the entity as
        // it was. A supplied report level always wins. Otherwise an exam keeps its level and any
        // other type loses it. An exam with no level supplied and none stored is refused.
        var serviceType = args.ServiceType ?? entity.ServiceType;
        var reportLevel = args.ReportLevel ?? (serviceType == Enums.ServiceTypeEnum.Exam ? entity.ReportLevel : null);
        if (serviceType == Enums.ServiceTypeEnum.Exam && reportLevel == null)
        {
            return Result.Fail<ServiceEntity>(Localizer["ErrorCode:Masterdata:425", "ReportLevel"]);
        }
        // A null argument keeps the stored value, so apart from ReportLevel no field can be
        // cleared through this method.
        entity.Code = args.Code ?? entity.Code;
        entity.HISCode = args.HISCode ?? entity.HISCode;
        entity.Name = args.Name ?? entity.Name;
        entity.SecondaryLanguageName = args.SecondaryLanguageName ?? entity.SecondaryLanguageName;
        entity.Description = args.Description ?? entity.Description;
        entity.IsActive = args.IsActive ?? entity.IsActive;
        entity.CheckAfter = args.CheckAfter ?? entity.CheckAfter;
        entity.RequiredPerformaingPhyscian = args.RequiredPerformaingPhyscian ?? entity.RequiredPerformaingPhyscian;
        entity.DefaultProcudureTime = args.DefaultProcudureTime ?? entity.DefaultProcudureTime;
        entity.ReportCount = args.ReportCount ?? entity.ReportCount;
        entity.ServiceType = args.ServiceType ?? entity.ServiceType;
        entity.Taxable = args.Taxable ?? entity.Taxable;
        entity.Discountable = args.Discountable ?? entity.Discountable;
        entity.PreAuthorization = args.PreAuthorization ?? entity.PreAuthorization;
        entity.Refundable = args.Refundable ?? entity.Refundable;
        entity.ERPCode = args.ERPCode ?? entity.ERPCode;
        entity.TAXCode = args.TAXCode ?? entity.TAXCode;
        entity.SplitToRTAndLTWorkList = args.SplitToRTAndLTWorkList ?? entity.SplitToRTAndLTWorkList;
        entity.PortalService = args.PortalService ?? entity.PortalService;
        entity.ExamGender = args.ExamGender ?? entity.ExamGender;
        entity.RequireReportedReport = args.RequireReportedReport ?? entity.RequireReportedReport;
        entity.RequireVerifiedReport = args.RequireVerifiedReport ?? entity.RequireVerifiedReport;
        entity.IsExtra = args.IsExtra ?? entity.IsExtra;
        entity.Preparation = args.Preparation ?? entity.Preparation;
        entity.Warning = args.Warning ?? entity.Warning;
        entity.ShowOnWorklist = args.ShowOnWorklist ?? entity.ShowOnWorklist;
        entity.RequireLTRT = args.RequireLTRT ?? entity.RequireLTRT;
        entity.DefaultReportingTime = args.DefaultReportingTime ?? entity.DefaultReportingTime;
        // A supplied group or classification is rebuilt as a new value object from its Id, Code
        // and Name; otherwise the stored one stays.
        entity.ServiceGroup = args.ServiceGroup != null ? ServiceServiceGroupValueObject.Create(args.ServiceGroup.Id, args.ServiceGroup.Code, args.ServiceGroup.Name) : entity.ServiceGroup;
        entity.Classification = args.Classification != null ? ServiceClassificationValueObject.Create(args.Classification.Id, args.Classification.Code, args.Classification.Name) : entity.Classification;
        // For example, switching an exam to a non-exam type without a report level sets it to null.
        entity.ReportLevel = reportLevel;
        // The body part value objects take entity.Code after the merge above, so a code changed in
        // this call is the one recorded.
        if (args.BodyParts != null)
        {
            entity.AddServiceBodyPartsList(
            args.BodyParts.Select(b => ServiceBodyPartValueObject.Create(entity.Id, entity.Code, b.Id, b.Code, b.Name)).ToList());
        }
        if (args.Services != null)
        {
            // Required services are linked by entity.Id only, with each service's own id, code and
            // name.
            entity.AddServiceList(
            args.Services.Select(b => AdditionalRequiredServicesValueObject.Create(entity.Id, b.Id, b.Code, b.Name)).ToList());
        }
        // The updated event carries only a subset of fields, read after the merge.
        await ServiceRepository.UpdateAsync(entity);
        await PublishServiceUpdatedLocalEventAsync(entity);
        return Result.Ok(entity);
    }
    public async Task<Result> DeleteAsync(Guid id)
    {
        // The existence check turns a missing id into error 411 instead of letting GetAsync throw.
        if (!await ServiceRepository.AnyAsync(a => a.Id == id))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:411", "Service", id]);
        }
        // The service is loaded before deletion because the deleted event needs its name.
        var service = await ServiceRepository.GetAsync(id);
        await ServiceRepository.DeleteAsync(id);
        await PublishServiceDeletedLocalEventAsync(id, service.Name);
        return Result.Ok();
    }
    /// <summary>
    /// Makes the same repository call as UpdateServiceBodyPartsAsync with the same arguments.
    /// </summary>
    public async Task<Result> UpdateServiceBodyPartAsync(Guid bodyPartId, string bodyPartCode, string bodyPartName)
    {
        await ServiceRepository.UpdateServiceBodyPartsAsync(bodyPartId, bodyPartCode, bodyPartName);
        return Result.Ok();
    }
    public async Task<Result<ServiceEntity>> AddBodyPartsAsync(ServiceEntity entity, AddBodyPartsToServiceArgs args)
    {
        // The value objects take the service id and code from args, not from entity. No event is
        // published for this change.
        var valueObjects = args.BodyParts.Select(x => ServiceBodyPartValueObject.Create(args.ServiceId, args.ServiceCode, x.BodyPartId, x.BodyPartCode, x.BodyPartName)).ToList();
        entity.AddServiceBodyPartsList(valueObjects);
        var result = await ServiceRepository.UpdateAsync(entity);
        return Result.Ok(result);
    }
    public async Task<Result> UpdateServiceBodyPartsAsync(Guid bodyPartId, string bodyPartCode, string bodyPartName)
    {
        await ServiceRepository.UpdateServiceBodyPartsAsync(bodyPartId, bodyPartCode, bodyPartName);
        return Result.Ok();
    }
    public async Task<Result> RemoveServiceBodyPartsAsync(ServiceEntity entity)
    {
        // Changes only the in-memory entity; no repository call is made here.
        entity.RemoveServiceBodyParts();
        return await Task.FromResult(Result.Ok());
    }
    public async Task<Result> DeleteServiceBodyPartAsync(Guid bodyPartId)
    {
        await ServiceRepository.DeleteServiceBodyPartAsync(bodyPartId);
        return Result.Ok();
    }
    public async Task<Result> UpdateServiceClassificationAsync(Guid classificationId, string classificationCode, string classificationName)
    {
        await ServiceRepository.UpdateServiceClassificationAsync(classificationId, classificationCode, classificationName);
        return Result.Ok();
    }
    public async Task<Result> DeleteServiceClassificationAsync(Guid classificationId)
    {
        await ServiceRepository.DeleteServiceClassificationAsync(classificationId);
        return Result.Ok();
    }
    public async Task<Result> UpdateServiceServiceGroupAsync(Guid serviceGroupId, string serviceGroupCode, string serviceGroupName)
    {
        await ServiceRepository.UpdateServiceServiceGroupAsync(serviceGroupId, serviceGroupCode, serviceGroupName);
        return Result.Ok();
    }
    public async Task<Result> UpdateManyServicesAsync(List<ServiceEntity> entities)
    {
        // An empty list returns Ok before any repository call, so it never clears the stored
        // services.
        if (!entities.Any())
        {
            return Result.Ok();
        }
        try
        {
            // Replaces the whole set: every entity the repository queryable returns is loaded
            // untracked and bulk-deleted, then the given list is bulk-inserted. The event lists
            // the inserted ids. Any exception becomes a failed result with its message.
            var currentEntities = await (await ServiceRepository.GetQueryableAsync()).AsNoTracking().ToListAsync();
            await ServiceRepository.BulkDeleteAsync(currentEntities);
            await ServiceRepository.BulkInsertAsync(entities);
            await PublishServiceUploadedLocalEventAsync(entities.Select(x => x.Id).ToList());
            return Result.Ok();
        }
        catch (Exception e)
        {
            return Result.Fail(e.Message);
        }
    }
    #endregion
    /// <summary>
    /// This code is checking if a service code exists in the database.
    /// </summary>
    private async Task<bool> IsServiceCodeExists(string? code) => await ServiceRepository.AnyAsync(x => x.Code == code);
    /// <summary>
    /// True only when a new code is supplied, differs from the current one and already exists. The
    /// short-circuit skips the query in every other case. The HIS code and name helpers below
    /// follow the same pattern.
    /// </summary>
    private async Task<bool> NotValidServiceCodeForUpdate(string entityCode, string? code) => code != null && entityCode != code && await IsServiceCodeExists(code);
    private async Task<bool> IsServiceHISCodeExists(string? hisCode) => await ServiceRepository.AnyAsync(x => x.HISCode == hisCode);
    private async Task<bool> NotValidServiceHISCodeForUpdate(string entityHISCode, string? hisCode) => hisCode != null && entityHISCode != hisCode && await IsServiceHISCodeExists(hisCode);
    private async Task<bool> IsServiceNameExists(string? name) => await ServiceRepository.AnyAsync(x => x.Name == name);
    private async Task<bool> NotValidServiceNameForUpdate(string entityName, string? name) => name != null && entityName != name && await IsServiceNameExists(name);
    private async Task PublishServiceCreatedLocalEventAsync(ServiceEntity entity)
    {
        // TenantId comes from the DomainService's CurrentTenant, and the user is mapped with
        // ToCustomCurrentUser; the other publishers below do the same.
        await LocalEventBus.PublishAsync(new ServiceCreatedLocalEto
        {
            TenantId = CurrentTenant.Id,
            ServiceId = entity.Id,
            ServiceCode = entity.Code,
            ServiceName = entity.Name,
            CurrentUser = CurrentUser.ToCustomCurrentUser(),
        });
        Logger.LogInformation("Service Created Local Event In Masterdata Module Published");
    }
    private async Task PublishServiceUpdatedLocalEventAsync(ServiceEntity entity)
    {
        await LocalEventBus.PublishAsync(new ServiceUpdatedLocalEto
        {
            TenantId = CurrentTenant.Id,
            ServiceId = entity.Id,
            ServiceCode = entity.Code,
            ServiceHISCode = entity.HISCode,
            ServiceName = entity.Name,
            SecondaryLanguageName = entity.SecondaryLanguageName,
            Taxable = entity.Taxable,
            Discountable = entity.Discountable,
            PreAuthorization = entity.PreAuthorization,
            Refundable = entity.Refundable,
            DefaultReportingTime = entity.DefaultReportingTime,
            RequireLTRT = entity.RequireLTRT,
            CurrentUser = CurrentUser.ToCustomCurrentUser(),
        });
        Logger.LogInformation("Service Updated Local Event In Masterdata Module Published");
    }
    private async Task PublishServiceUploadedLocalEventAsync(List<Guid> ids)
    {
        await LocalEventBus.PublishAsync(new ServiceUploadedLocalEto
        {
            TenantId = CurrentTenant.Id,
            ServiceIds = ids,
            CurrentUser = CurrentUser.ToCustomCurrentUser(),
        });
        Logger.LogInformation("Service Updated Local Event In Masterdata Module Published");
    }
    private async Task PublishServiceDeletedLocalEventAsync(Guid id, string name)
    {
        await LocalEventBus.PublishAsync(new ServiceDeletedLocalEto
        {
            TenantId = CurrentTenant.Id,
            ServiceId = id,
            ServiceName = name,
            CurrentUser = CurrentUser.ToCustomCurrentUser(),
        });
        Logger.LogInformation("Service Deleted Local Event In Masterdata Module Published");
    }
}
