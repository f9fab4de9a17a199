/*
 * A domain service over the additional-info repository that wraps every result in a FluentResults
 * Result. Read methods return composable IQueryable objects, optionally filtered by entity type id
 * or by the id inside the embedded type object; the queries run only when the caller enumerates
 * them. Creating one entity first checks that its AdditionalInfoValue is unused. Both update paths
 * overwrite fields of the embedded AdditionalInfoTypeValueObject from the args, choosing the
 * obligatoriness argument by the entity's one-letter type code. Only the single-entity update
 * publishes a local event afterward.
 */
using FluentResults;
using Melteria.Masterdata.Args.AdditionalInfo;
using Melteria.Masterdata.Extensions;
using Melteria.Masterdata.LocalEventArgs.AdditionalInfo;
using Melteria.Masterdata.Localization;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;
using Volo.Abp.EventBus.Local;
using Volo.Abp.Users;
namespace Melteria.Masterdata.AdditionalInfo;

public class AdditionalInfoManager : DomainService, IAdditionalInfoManager
{
    private readonly IRepository<AdditionalInfoEntity, Guid> AdditionalInfoRepository;
    private IStringLocalizer<MasterdataResource> Localizer;
    private readonly ILocalEventBus LocalEventBus;
    private readonly ICurrentUser CurrentUser;

    public AdditionalInfoManager(IRepository<AdditionalInfoEntity, Guid> additionalInfoRepository,
        IStringLocalizer<MasterdataResource> localizer, ILocalEventBus localEventBus,  ICurrentUser currentUser)
    {
        AdditionalInfoRepository = additionalInfoRepository;
        Localizer = localizer;
        LocalEventBus = localEventBus;
        CurrentUser = currentUser;
    }

    /// <summary>
    /// Passing true asks the repository to load details with the entity. A missing id comes back as
    /// the repository's not-found exception rather than a failed Result, so a returned Result is
    /// always Ok.
    /// </summary>
    public async Task<Result<AdditionalInfoEntity>> GetAsync(Guid id)
    {
        return Result.Ok(await AdditionalInfoRepository.GetAsync(id,true));
    }

    /// <summary>
    /// WhereIf adds the EntityTypeId filter only when entityTypeId has a value; with null, the
    /// whole unfiltered query is returned.
    /// </summary>
    public async Task<Result<IQueryable<AdditionalInfoEntity>>> CreateFilteredQueryAsync(Guid? entityTypeId)
    {
        return Result.Ok((await AdditionalInfoRepository.GetQueryableAsync())
            .WhereIf(entityTypeId.HasValue, x => x.EntityTypeId == entityTypeId));
    }

    public async Task<Result<IQueryable<AdditionalInfoEntity>>> GetQueryableAsync()
    {
        return Result.Ok(await AdditionalInfoRepository.GetQueryableAsync());
    }

    /// <summary>
    /// Fails with localized error 410, which names the value, when any stored row already has the
    /// same AdditionalInfoValue. Otherwise it inserts the entity and returns the same instance.
    /// </summary>
    public async Task<Result<AdditionalInfoEntity>> CreateAsync(AdditionalInfoEntity entity)
    {
        if (await IsAdditionalInfoValueExists(entity.AdditionalInfoValue))
        {
            return Result.Fail(Localizer["ErrorCode:Masterdata:410","AdditionalInfo", $"value '{entity.AdditionalInfoValue}'"]);
        }

        await AdditionalInfoRepository.InsertAsync(entity);
        
        return Result.Ok(entity);
    }
    /// <summary>
    /// Inserts the list as given, without the AdditionalInfoValue check that CreateAsync performs.
    /// </summary>
    public async Task<Result<List<AdditionalInfoEntity>>> CreateManyAsync(List<AdditionalInfoEntity> entities)
    {
        await AdditionalInfoRepository.InsertManyAsync(entities);

        return Result.Ok(entities);
    }

    public async Task<Result<IQueryable<AdditionalInfoEntity>>> GetListByAdditionalInfoTypeIdAsync(Guid? additionalInfoTypeId)
    {
        return Result.Ok((await AdditionalInfoRepository.GetQueryableAsync())
            .WhereIf(additionalInfoTypeId.HasValue, x => x.AdditionalInfoType.AdditionalInfoTypeId == additionalInfoTypeId));
    }

    /// <summary>
    /// Loads all matching rows into memory, where a null additionalInfoTypeId matches every row. It
    /// then rewrites each row's embedded type object and saves the whole list with one
    /// UpdateManyAsync call. No update event is published here, unlike UpdateAsync.
    /// </summary>
    public async Task<Result> UpdateManyAsync(Guid? additionalInfoTypeId, UpdateAdditionalInfoArgs args)
    {
        var toUpdateList = (await AdditionalInfoRepository.GetQueryableAsync())
            .WhereIf(additionalInfoTypeId.HasValue, x => x.AdditionalInfoType.AdditionalInfoTypeId == additionalInfoTypeId)
            .ToList();

        toUpdateList.ForEach(entity =>
        {
            // A null name or regex in args keeps the current value.
            entity.AdditionalInfoType.AdditionalInfoTypeName = args.AdditionalInfoTypeName ?? entity.AdditionalInfoType.AdditionalInfoTypeName;
            entity.AdditionalInfoType.ValidationRegex = args.ValidationRegex ?? entity.AdditionalInfoType.ValidationRegex;
            // The obligatoriness source is chosen by type code. For example, an entity with
            // EntityType "P" takes args.PatientObligatoriness, while any code outside the five
            // listed keeps its current value.
            entity.AdditionalInfoType.Obligatoriness = entity.EntityType switch
            {
                "U" => args.UserObligatoriness,
                "P" => args.PatientObligatoriness,
                "B" => args.BranchObligatoriness,
                "R" => args.RegisterationObligatoriness,
                "I" => args.ProviderObligatoriness,
                _ => entity.AdditionalInfoType.Obligatoriness
            };
        });

        await AdditionalInfoRepository.UpdateManyAsync(toUpdateList);

        return Result.Ok();
    }

    /// <summary>
    /// Applies the same field rules as UpdateManyAsync to one entity and saves it. The event is
    /// then built from the saved entity, so listeners receive the stored values.
    /// </summary>
    public async Task<Result<AdditionalInfoEntity>> UpdateAsync(AdditionalInfoEntity entity, UpdateAdditionalInfoArgs args)
    {
        entity.AdditionalInfoType.AdditionalInfoTypeName = args.AdditionalInfoTypeName ?? entity.AdditionalInfoType.AdditionalInfoTypeName;
        entity.AdditionalInfoType.ValidationRegex = args.ValidationRegex ?? entity.AdditionalInfoType.ValidationRegex;
        entity.AdditionalInfoType.Obligatoriness = entity.EntityType switch
        {
            "U" => args.UserObligatoriness,
            "P" => args.PatientObligatoriness,
            "B" => args.BranchObligatoriness,
            "R" => args.RegisterationObligatoriness,
            "I" => args.ProviderObligatoriness,
            _ => entity.AdditionalInfoType.Obligatoriness
        };

        var updatedEntity = await AdditionalInfoRepository.UpdateAsync(entity);

        // A null TenantId is sent as Guid.Empty, and EntityId carries the entity's EntityTypeId,
        // not its row id.
        await LocalEventBus.PublishAsync(new AdditionalInfoUpdatedLocalEto()
        {
            TenantId = updatedEntity.TenantId ?? Guid.Empty,
            CurrentUser = CurrentUser.ToCustomCurrentUser(),
            EntityId = updatedEntity.EntityTypeId,
            AdditionalInfoTypeId = updatedEntity.AdditionalInfoType.AdditionalInfoTypeId,
            EntityType = updatedEntity.EntityType,
            Name = updatedEntity.AdditionalInfoType.AdditionalInfoTypeName,
            ValidationRegex = updatedEntity.AdditionalInfoType.ValidationRegex,
            Obligatoriness = updatedEntity.AdditionalInfoType.Obligatoriness,
        });   
        Logger.LogDebug("AdditionalInfoValueObjectAddedLocalEto Event Published");

        return Result.Ok(updatedEntity);
    }

    public async Task DeleteManyAsync(List<AdditionalInfoEntity> entities)
    {
        await AdditionalInfoRepository.DeleteManyAsync(entities);
    }

    /// <summary>
    /// True when any row has exactly this AdditionalInfoValue. Because the method is private,
    /// CreateAsync is its only caller.
    /// </summary>
    private async Task<bool> IsAdditionalInfoValueExists(string value)
    {
        return await AdditionalInfoRepository.AnyAsync(x => x.AdditionalInfoValue == value);
    }
}
