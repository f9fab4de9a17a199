/*
 * Wraps the AdditionalInfoType repository and returns FluentResults values instead of throwing on
 * rule violations. Reads go through GetQueryableAsync, which turns a one-letter entity kind into a
 * filter on the matching obligatoriness field. Create and update first check that the name is not
 * already in use, and on a clash they return the localized error 410 without writing. Delete
 * passes straight to the repository.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using FluentResults;
using Melteria.Masterdata.Args.AdditionalInfoType;
using Melteria.Masterdata.Localization;
using Microsoft.Extensions.Localization;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;

namespace Melteria.Masterdata.AdditionalInfoType
{
    public class AdditionalInfoTypeManager : DomainService, IAdditionalInfoTypeManager
    {
        private readonly IRepository<AdditionalInfoTypeEntity, Guid>
            AdditionalInfoTypeRepository;
        private IStringLocalizer<MasterdataResource> Localizer;

        public AdditionalInfoTypeManager(
            IRepository<AdditionalInfoTypeEntity, Guid> additionalInfoTypeRepository,
            IStringLocalizer<MasterdataResource> localizer)
        {
            AdditionalInfoTypeRepository = additionalInfoTypeRepository;
            Localizer = localizer;
        }

        /// <summary>
        /// Always returns Ok; ABP's repository GetAsync throws for an unknown id, so a missing
        /// record surfaces as that exception rather than as a failed Result.
        /// </summary>
        public async Task<Result<AdditionalInfoTypeEntity>> GetAsync(Guid id)
        {
            var entity = await AdditionalInfoTypeRepository.GetAsync(id);
            return Result.Ok(entity);
        }

        /// <summary>
        /// Forwards args.EntityType to GetQueryableAsync and passes that result on unchanged.
        /// </summary>
        public async Task<Result<IQueryable<AdditionalInfoTypeEntity>>> CreateFilteredQuery(
            AdditionalInfoTypeCreateFilteredQueryArgs args)
        {
            var queryable = await GetQueryableAsync(args.EntityType);

            if (queryable.IsFailed)
            {
                return queryable;
            }

            return Result.Ok(queryable.Value);
        }

        public async Task<Result<IQueryable<AdditionalInfoTypeEntity>>> GetQueryableAsync(string entityType)
        {
            // The letter picks which column must be nonzero; for example, "P" keeps types whose
            // PatientObligatoriness casts to something other than 0. Any other string, including
            // null, falls to the last arm, which keeps only types whose UserObligatoriness equals
            // 3.
            Expression<Func<AdditionalInfoTypeEntity, bool>> condition = entityType switch
            {
                "U" => x => (int)x.UserObligatoriness != 0,
                "P" => x => (int)x.PatientObligatoriness != 0,
                "B" => x => (int)x.BranchObligatoriness != 0,
                "R" => x => (int)x.RegisterationObligatoriness != 0,
                "I" => x => (int)x.ProviderObligatoriness != 0,
                _ => x => (int)x.UserObligatoriness == 3
            };

            // WhereIf applies the condition only when entityType has non-whitespace text, so null,
            // "" or "  " return every type unfiltered even though the switch still picked its last
            // arm.
            var queryable = (await AdditionalInfoTypeRepository
            .GetQueryableAsync())
            .WhereIf(
                !string.IsNullOrWhiteSpace(entityType),
                condition
            );

            return Result.Ok(queryable);
        }

        public async Task<Result<AdditionalInfoTypeEntity>> CreateAsync(AdditionalInfoTypeEntity entity)
        {
            // The name match is exact string equality across the repository; on a duplicate,
            // nothing is inserted.
            if(await IsAdditionalInfoTypeNameExists(entity.Name))
            {
                return Result.Fail(Localizer["ErrorCode:Masterdata:410", "AdditionalInfoType", "name '" + entity.Name + "'"]);
            }
            await AdditionalInfoTypeRepository.InsertAsync(entity);
            return Result.Ok(entity);
        }

        public async Task<Result<AdditionalInfoTypeEntity>> UpdateAsync(
            AdditionalInfoTypeEntity entity, UpdateAdditionalInfoTypeArgs args)
        {
            // The name check runs only when a new, different name is supplied, so resending the
            // current name or leaving it null passes.
            if (await NotValidAdditionalInfoTypeNameForUpdate(entity.Name, args.Name))
            {
                return Result.Fail(Localizer["ErrorCode:Masterdata:410", "AdditionalInfoType", "name '" + args.Name + "'"]);
            }

            // A null field in args leaves the stored value unchanged, so args acts as a partial
            // patch applied after the name check.
            entity.Name = args.Name ?? entity.Name;
            entity.ValidationRegex = args.ValidationRegex ?? entity.ValidationRegex;
            entity.UserObligatoriness = args.UserObligatoriness ?? entity.UserObligatoriness;
            entity.PatientObligatoriness = args.PatientObligatoriness ?? entity.PatientObligatoriness;
            entity.BranchObligatoriness = args.BranchObligatoriness ?? entity.BranchObligatoriness;
            entity.RegisterationObligatoriness = args.RegisterationObligatoriness ?? entity.RegisterationObligatoriness;
            entity.ProviderObligatoriness = args.ProviderObligatoriness ?? entity.ProviderObligatoriness;
            var updatedEntity = await AdditionalInfoTypeRepository.UpdateAsync(entity);
            return Result.Ok(updatedEntity);
        }

        public async Task DeleteAsync(Guid id)
        {
            await AdditionalInfoTypeRepository.DeleteAsync(id);
        }

        #region Private Methods

        private async Task<bool> IsAdditionalInfoTypeNameExists(string name) => await AdditionalInfoTypeRepository
            .AnyAsync(x => x.Name == name);

        private async Task<bool> NotValidAdditionalInfoTypeNameForUpdate(string entityName, string name)
        {
            // For example, with a current name "Height", args.Name "Height" or null gives false
            // with no query, while "Weight" gives true and then asks the repository whether
            // "Weight" exists.
            bool result = name != null && entityName != name;

            if (result)
            {
                result = await IsAdditionalInfoTypeNameExists(name);
            }

            return result;
        }

        #endregion
    }
}
