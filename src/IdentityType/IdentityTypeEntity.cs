/*
 * Multi-tenant, fully audited identity type record that outside code can only build through
 * Create, which copies code, names, description and active flag from the args.
 */
using Melteria.Masterdata.Args.IdentityType;
using System;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace Melteria.Masterdata.IdentityType;

public class IdentityTypeEntity : FullAuditedAggregateRoot<Guid>, IMultiTenant
{
    public Guid? TenantId { get; internal set; }
    public string Code { get; internal set; }
    public string Name { get; internal set; }
    public string SecondaryLanguageName { get; internal set; }
    public string Description { get; internal set; }
    public bool IsActive { get; internal set; }

    /// <summary>
    /// This is the only constructor and it is private, so code outside the class must build
    /// instances through Create, which reuses the id from the args.
    /// </summary>
    private IdentityTypeEntity(Guid id) : base(id)
    {
    }

    public static IdentityTypeEntity Create(CreateIdentityTypeArgs args)
    {
        return new IdentityTypeEntity(args.Id)
        {
            Code = args.Code,
            Name = args.Name,
            SecondaryLanguageName = args.SecondaryLanguageName,
            Description = args.Description,
            IsActive = args.IsActive,
        };
    }
}
