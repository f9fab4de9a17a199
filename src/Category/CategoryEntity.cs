/*
 * Represents a tenant-scoped category with a code, a name, an optional secondary-language name, a
 * description and an active flag. Create copies the args as given; uniqueness of code and name is
 * checked in CategoryManager, not here.
 */
using Melteria.Masterdata.Args.Category;
using System;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace Melteria.Masterdata.Category
{
    public class CategoryEntity : FullAuditedAggregateRoot<Guid>, IMultiTenant
    {
        public Guid? TenantId { get; internal set; }
        public string Code { get; internal set; }
        public string Name { get; internal set; }
        public string? SecondaryLanguageName { get; internal set; }
        public string? Description { get; internal set; }

        /// <summary>
        /// GetQueryableAsync in CategoryManager returns only categories where this is true.
        /// </summary>
        public bool IsActive { get; internal set; }

        private CategoryEntity(Guid id) : base(id)
        {

        }
        
        /// <summary>
        /// TenantId is not set here and starts as null.
        /// </summary>
        public static CategoryEntity Create(CreateCategoryArgs args)
        {
            return new(args.Id)
            {
                Code = args.Code,
                Name = args.Name,
                SecondaryLanguageName = args.SecondaryLanguageName,
                Description = args.Description,
                IsActive = args.IsActive
            };
        }
    }
}
