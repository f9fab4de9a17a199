using Melteria.Masterdata.Args.ProviderCategory;
using System;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace Melteria.Masterdata.ProviderCategory;

/// <summary>
/// Represents Provider category entity.
/// </summary>
public class ProviderCategoryEntity : FullAuditedAggregateRoot<Guid>, IMultiTenant
{

    /// <summary>
    /// Represents tenant entity in Saas application
    /// </summary>
    public Guid? TenantId
    {
        get;
        internal set;
    }

    /// <summary>
    /// Represents Code of the <see cref="ProviderCategoryEntity"/>
    /// </summary>
    public string Code
    {
        get;
        internal set;
    }

    /// <summary>
    /// Represents Name of the <see cref="ProviderCategoryEntity"/>
    /// </summary>
    public string Name
    {
        get;
        internal set;
    }

    /// <summary>
    /// Represents SecondaryLanguageName of the <see cref="ProviderCategoryEntity"/>
    /// </summary>
    public string? SecondaryLanguageName
    {
        get;
        internal set;
    }

    /// <summary>
    /// Represents Description of the <see cref="ProviderCategoryEntity"/>
    /// </summary>
    public string? Description
    {
        get;
        internal set;
    }

    /// <summary>
    /// Represents IsActive of the <see cref="ProviderCategoryEntity"/>
    /// </summary>
    public bool IsActive
    {
        get;
        internal set;
    }

    /// <summary>
    /// Private constructor forces creation through Create, which normalizes the optional fields.
    /// </summary>
    private ProviderCategoryEntity(Guid id) : base(id)
    {
        
    }

    /// <summary>
    /// Creates new instance of <see cref="ProviderCategoryEntity"/>
    /// </summary>
    /// <param name="args"><see cref="CreateProviderCategoryArgs"/></param>
    /// <returns>New instance of <see cref="ProviderCategoryEntity"/></returns>
    public static ProviderCategoryEntity Create(CreateProviderCategoryArgs args)
    {

        // Missing secondary name and description are stored as empty strings, so after creation
        // these nullable properties are never null.
        var entity = new ProviderCategoryEntity(args.Id)
        {
            Code = args.Code,
            Name = args.Name,
            SecondaryLanguageName = args.SecondaryLanguageName ?? string.Empty,
            Description = args.Description ?? string.Empty,
            IsActive = args.IsActive
        };
        return entity;
    }

}
