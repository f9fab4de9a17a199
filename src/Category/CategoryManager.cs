/*
 * Coordinates category persistence. Reads pass straight to the repository. Create, update and
 * delete first check preconditions; on success they write through the repository and then publish
 * a matching local event carrying the tenant, the category and the current user. Expected failures
 * come back as FluentResults failures with localized messages rather than exceptions, though
 * repository calls such as GetAsync can still throw. Code and name uniqueness is checked by
 * querying the repository before each write.
 */
using FluentResults;
using Melteria.Masterdata.Args.Category;
using Melteria.Masterdata.Extensions;
using Melteria.Masterdata.Localization;
using Melteria.Masterdata.LocalEventArgs;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;
using Volo.Abp.EventBus.Local;
using Volo.Abp.Users;

namespace Melteria.Masterdata.Category
{
    public class CategoryManager : DomainService, ICategoryManager
    {
        private readonly IRepository<CategoryEntity, Guid> CategoryRepository;
        private IStringLocalizer<MasterdataResource> Localizer;
        private readonly ILocalEventBus LocalEventBus;
        private readonly ICurrentUser CurrentUser;

        public CategoryManager(IRepository<CategoryEntity, Guid> categoryRepository, IStringLocalizer<MasterdataResource> localizer, ILocalEventBus localEventBus, ICurrentUser currentUser)
        {
            this.CategoryRepository = categoryRepository;
            this.Localizer = localizer;
            this.LocalEventBus = localEventBus;
            this.CurrentUser = currentUser;
        }

        /// <summary>
        /// ABP's repository GetAsync throws EntityNotFoundException for an unknown id, so this
        /// method never returns a failed Result.
        /// </summary>
        public async Task<Result<CategoryEntity>> GetAsync(Guid id)
        {
            return Result.Ok(await CategoryRepository.GetAsync(id));
        }

        /// <summary>
        /// Unlike GetQueryableAsync, this keeps inactive categories and only drops the ids in
        /// NotIncludedIds; the query stays deferred until enumerated.
        /// </summary>
        public async Task<Result<IQueryable<CategoryEntity>>> CreateFilteredQuery(CategoryCreateFilteredQueryArgs args)
        {
            var query = await CategoryRepository.GetQueryableAsync();
            return Result.Ok(query.Where(x => !args.NotIncludedIds.Contains(x.Id)));
        }

        public async Task<Result<IQueryable<CategoryEntity>>> GetQueryableAsync()
        {
            return Result.Ok((await CategoryRepository.GetQueryableAsync()).Where(x => x.IsActive == true));
        }

        /// <summary>
        /// Code is checked before name, so a category that clashes on both reports only the code.
        /// The event is published only after the insert call returns.
        /// </summary>
        public async Task<Result<CategoryEntity>> CreateAsync(CategoryEntity entity)
        {
            if (await IsCategoryCodeExists(entity.Code!))
            {
                return Result.Fail(Localizer["ErrorCode:Masterdata:410", "Category", $"code '{entity.Code}'"]);
            }

            if (await IsCategoryNameExists(entity.Name!))
            {
                return Result.Fail(Localizer["ErrorCode:Masterdata:410", "Category", $"name '{entity.Name}'"]);
            }

            await CategoryRepository.InsertAsync(entity);

            await PublishCategoryCreatedLocalEventAsync(entity);

            return Result.Ok(entity);
        }


        /// <summary>
        /// Partial update: a null field in args keeps the current value. Both checks run before any
        /// assignment, so a failed Result leaves the entity untouched. Example: with entity Code
        /// "A", args.Code "A" skips the lookup, while args.Code "B" fails only if another category
        /// already has "B".
        /// </summary>
        public async Task<Result<CategoryEntity>> UpdateAsync(CategoryEntity entity, UpdateCategoryArgs args)
        {
            if (await NotValidCategoryCodeForUpdate(entity.Code!, args.Code))
            {
                return Result.Fail(Localizer["ErrorCode:Masterdata:410", "Category", $"code '{args.Code}'"]);
            }

            if (await NotValidCategoryNameForUpdate(entity.Name!, args.Name))
            {
                return Result.Fail(Localizer["ErrorCode:Masterdata:410", "Category", $"name '{args.Name}'"]);
            }

            entity.Code = args.Code ?? entity.Code;
            entity.Name = args.Name ?? entity.Name;
            entity.SecondaryLanguageName = args.SecondaryLanguageName ?? entity.SecondaryLanguageName;
            entity.Description = args.Description ?? entity.Description;
            // IsActive is nullable in args, so an explicit false is applied but null is not.
            entity.IsActive = args.IsActive ?? entity.IsActive;

            var updatedEntity = await CategoryRepository.UpdateAsync(entity);

            await PublishCategoryUpdatedLocalEventAsync(updatedEntity);

            return Result.Ok(updatedEntity);
        }

        /// <summary>
        /// An unknown id yields the ErrorCode:Masterdata:411 failure instead of an exception.
        /// Because the entity is full-audited, ABP's repository delete marks it soft-deleted rather
        /// than removing the row.
        /// </summary>
        public async Task<Result> DeleteAsync(Guid id)
        {
            if (!await this.CategoryRepository.AnyAsync(a => a.Id == id))
            {
                return Result.Fail(Localizer["ErrorCode:Masterdata:411", "Category", id]);
            }

            await this.CategoryRepository.DeleteAsync(id);

            await PublishCategoryDeletedLocalEventAsync(id);

            return Result.Ok();
        }

        private async Task<bool> IsCategoryCodeExists(string code)
        {
            return await this.CategoryRepository.AnyAsync(x => x.Code == code);
        }

        /// <summary>
        /// True only when a new code is given, differs from the current one and is already in use;
        /// comparing with the current code first avoids flagging the category's own unchanged
        /// value.
        /// </summary>
        private async Task<bool> NotValidCategoryCodeForUpdate(string entityCode, string? code)
        {
            return code != null && entityCode != code && await this.IsCategoryCodeExists(code);
        }

        private async Task<bool> IsCategoryNameExists(string name)
        {
            return await this.CategoryRepository.AnyAsync(x => x.Name == name);
        }

        private async Task<bool> NotValidCategoryNameForUpdate(string entityName, string? name)
        {
            return name != null && entityName != name && await this.IsCategoryNameExists(name);
        }

        /// <summary>
        /// The tenant comes from the ambient CurrentTenant, not from the entity's TenantId.
        /// </summary>
        private async Task PublishCategoryCreatedLocalEventAsync(CategoryEntity entity)
        {
            await this.LocalEventBus.PublishAsync(new CategoryCreatedLocalEto
            {
                TenantId = CurrentTenant.Id,
                CategoryId = entity.Id,
                CategoryCode = entity.Code,
                CategoryName = entity.Name,
                CurrentUser = CurrentUser.ToCustomCurrentUser()
            });
            // Logged after the publish call completes, so an exception from the bus skips this
            // line.
            this.Logger.LogInformation("Category Created Local Event In Masterdata Module Published");
        }

        private async Task PublishCategoryUpdatedLocalEventAsync(CategoryEntity entity)
        {
            await this.LocalEventBus.PublishAsync(new CategoryUpdatedLocalEto
            {
                TenantId = CurrentTenant.Id,
                CategoryId = entity.Id,
                CategoryCode = entity.Code,
                CategoryName = entity.Name,
                CurrentUser = CurrentUser.ToCustomCurrentUser()
            });
            this.Logger.LogInformation("Category Updated Local Event In Masterdata Module Published");
        }

        /// <summary>
        /// Only the id is sent, since delete never loads the entity.
        /// </summary>
        private async Task PublishCategoryDeletedLocalEventAsync(Guid id)
        {
            await this.LocalEventBus.PublishAsync(new CategoryDeletedLocalEto
            {
                TenantId = CurrentTenant.Id,
                CategoryId = id,
                CurrentUser = CurrentUser.ToCustomCurrentUser()
            });
            this.Logger.LogInformation("Category Deleted Local Event In Masterdata Module Published");
        }
    }
}
