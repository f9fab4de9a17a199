/*
 * Manages body part master data, offering reads, an active-only query and an unfiltered query.
 * Writes enforce a unique code and a unique name and then announce each change on the local event
 * bus. Each write runs its checks first and returns a localized failure (410 for a duplicate, 411
 * for a missing id) without touching the repository. Only after the repository call completes does
 * it publish a created, updated or deleted event carrying the tenant id, the body part identity
 * and the current user. If the repository call throws, no event is published.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Localization;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;
using FluentResults;
using Melteria.Masterdata.LocalEventArgs;
using Melteria.Masterdata.Localization;
using Melteria.Masterdata.Args.Shared;
using Volo.Abp.EventBus.Local;
using Volo.Abp.MultiTenancy;
using Volo.Abp.Users;
using Melteria.Masterdata.Args.BodyPart;
using Melteria.Masterdata.Extensions;
using Microsoft.Extensions.Logging;

namespace Melteria.Masterdata.BodyPart
{
    public class BodyPartManager : DomainService, IBodyPartManager
    {
        private readonly IRepository<BodyPartEntity, Guid> BodyPartRepository;
        private IStringLocalizer<MasterdataResource> Localizer;
        private readonly ILocalEventBus LocalEventBus;
        private readonly ICurrentUser CurrentUser;

        public BodyPartManager(
            IRepository<BodyPartEntity, Guid> bodyPartRepository,
            IStringLocalizer<MasterdataResource> localizer,
            ICurrentUser currentUser,
            ILocalEventBus localEventBus
            )
        {
            BodyPartRepository = bodyPartRepository;
            Localizer = localizer;
            CurrentUser = currentUser;
            LocalEventBus = localEventBus;
        }

        /// <summary>
        /// Always returns Ok; ABP's repository GetAsync throws for an unknown id instead of
        /// producing a failed Result.
        /// </summary>
        public async Task<Result<BodyPartEntity>> GetAsync(Guid id)
        {
            var entity = await BodyPartRepository.GetAsync(id); ;
            return Result.Ok(entity);
        }

        /// <summary>
        /// Returns the same active-only query that GetQueryableAsync builds.
        /// </summary>
        public async Task<Result<IQueryable<BodyPartEntity>>> CreateFilteredQuery(
            BodyPartCreateFilteredQueryArgs args)
        {
            var queryable = await GetQueryableAsync();

            if (queryable.IsFailed)
            {
                return queryable;
            }

            return Result.Ok(queryable.Value);
        }

        public async Task<Result<IQueryable<BodyPartEntity>>> GetQueryableAsync()
        {
            var queryable = await BodyPartRepository.GetQueryableAsync();

            // Inactive body parts are filtered out here; GetAllQueryableAsync is the variant that
            // includes them.
            return Result.Ok(queryable.Where(x => x.IsActive == true));
        }  
        
        public async Task<Result<IQueryable<BodyPartEntity>>> GetAllQueryableAsync()
        {
            var queryable = await BodyPartRepository.GetQueryableAsync();

            return Result.Ok(queryable);
        }

        public async Task<Result<BodyPartEntity>> CreateAsync(BodyPartEntity entity)
        {
            // Code is checked before name, so when both clash the failure message names only the
            // code.
            if (await IsBodyPartCodeExists(entity.Code))
            {
                return Result.Fail(Localizer["ErrorCode:Masterdata:410", "Body Part", "code '" + entity.Code + "'"]);
            }

            if (await IsBodyPartNameExists(entity.Name))
            {
                return Result.Fail(Localizer["ErrorCode:Masterdata:410", "Body Part", "name '" + entity.Name + "'"]);
            }

            // The insert comes before the event, so subscribers are told only about a body part
            // the repository has accepted.
            await BodyPartRepository.InsertAsync(entity);

            await PublishBodyPartCreatedLocalEventAsync(entity);
            return Result.Ok(entity);
        }

        public async Task<Result<BodyPartEntity>> UpdateAsync(
            BodyPartEntity entity,
            UpdateBodyPartArgs args)
        {
            // The same order is used as in create: the code check runs first, and each check runs
            // only for a value that is actually changing.
            if (await NotValidBodyPartCodeForUpdate(entity.Code, args.Code))
            {
                return Result.Fail(Localizer["ErrorCode:Masterdata:410", "Body Part", "code '" + args.Code + "'"]);
            }

            if (await NotValidBodyPartNameForUpdate(entity.Name, args.Name))
            {
                return Result.Fail(Localizer["ErrorCode:Masterdata:410", "Body Part", "name '" + args.Name + "'"]);
            }

            // A null field in args keeps the current value; the code and name checks above have
            // already cleared any non-null replacements.
            entity.Code = args.Code ?? entity.Code;
            entity.Name = args.Name ?? entity.Name;
            entity.SecondaryLanguageName = args.SecondaryLanguageName ?? entity.SecondaryLanguageName;
            entity.Description = args.Description ?? entity.Description;
            entity.IsActive = args.IsActive ?? entity.IsActive;
            var updatedEntity = await BodyPartRepository.UpdateAsync(entity);

            // The event is built from the entity that UpdateAsync returned, so it carries the code
            // and name as saved.
            await PublishBodyPartUpdatedLocalEventAsync(updatedEntity);
            return Result.Ok(updatedEntity);
        }

        public async Task<Result> DeleteAsync(Guid id)
        {
            // The existence check runs first so that an unknown id returns failure 411 containing
            // that id, and no delete or delete event happens.
            if(await BodyPartRepository.AnyAsync(a => a.Id == id) == false)
            {
                return Result.Fail(Localizer["ErrorCode:Masterdata:411", "Body Part", id]);
            }

            await BodyPartRepository.DeleteAsync(id);
            
            await PublishBodyPartDeletedLocalEventAsync(id);
            return Result.Ok();
        }

        #region Private Methods

        private async Task<bool> IsBodyPartCodeExists(string code) => await BodyPartRepository
            .AnyAsync(x => x.Code == code);

        private async Task<bool> NotValidBodyPartCodeForUpdate(string entityCode, string code)
        {
            // For example, with a current code "ARM", args.Code "ARM" or null gives false with no
            // query, while "LEG" gives true and then asks whether "LEG" is already used.
            bool result = code != null && entityCode != code;

            if (result)
            {
                result = await IsBodyPartCodeExists(code);
            }

            return result;
        }



        private async Task<bool> IsBodyPartNameExists(string name) => await BodyPartRepository
            .AnyAsync(x => x.Name == name);

        private async Task<bool> NotValidBodyPartNameForUpdate(string entityName, string name)
        {
            // Same rule as the code check: a null or unchanged name is never reported as a clash.
            bool result = name != null && entityName != name;

            if (result)
            {
                result = await IsBodyPartNameExists(name);
            }

            return result;
        }


        #region LocalEvents


        /// <summary>
        /// CurrentTenant and Logger come from the DomainService base class; the user is converted
        /// by ToCustomCurrentUser before it is placed on the event.
        /// </summary>
        private async Task PublishBodyPartCreatedLocalEventAsync(BodyPartEntity entity)
        {
            var bodyPartCreatedLocalEto = new BodyPartCreatedLocalEto
            {
                TenantId = CurrentTenant.Id,
                BodyPartId = entity.Id,
                BodyPartCode = entity.Code,
                BodyPartName = entity.Name,
                CurrentUser = CurrentUser.ToCustomCurrentUser()
            };
            await LocalEventBus.PublishAsync(bodyPartCreatedLocalEto);
            Logger.LogInformation("Body Part Created Local Event In Masterdata Module Published");
        }

        private async Task PublishBodyPartUpdatedLocalEventAsync(BodyPartEntity entity)
        {
            var bodyPartUpdatedLocalEto = new BodyPartUpdatedLocalEto()
            {
                TenantId = CurrentTenant.Id,
                BodyPartId = entity.Id,
                BodyPartCode = entity.Code,
                BodyPartName = entity.Name,
                CurrentUser = CurrentUser.ToCustomCurrentUser()
            };

            await LocalEventBus.PublishAsync(bodyPartUpdatedLocalEto);
            Logger.LogInformation("Body Part Updated Local Event In Masterdata Module Published");
        }

        /// <summary>
        /// Only the id is sent, because the record has already been deleted when this runs.
        /// </summary>
        private async Task PublishBodyPartDeletedLocalEventAsync(Guid id)
        {
            var bodyPartDeletedLocalEto = new BodyPartDeletedLocalEto
            {
                TenantId = CurrentTenant.Id,
                BodyPartId = id,
                CurrentUser = CurrentUser.ToCustomCurrentUser()
            };
            await LocalEventBus.PublishAsync(bodyPartDeletedLocalEto);
            Logger.LogInformation("Body Part Deleted Local Event In Masterdata Module Published");
        }

        #endregion LocalEvents

        #endregion
    }
}
