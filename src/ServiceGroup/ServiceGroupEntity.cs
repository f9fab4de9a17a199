/*
 * Defines a tenant-scoped, fully audited service group record whose fields are filled once through
 * Create and can afterwards be changed only by code in the same assembly, since every setter is
 * internal.
 */
using Melteria.Masterdata.Args.ServiceGroup;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace Melteria.Masterdata.ServiceGroup;

public class ServiceGroupEntity : FullAuditedAggregateRoot<Guid>, IMultiTenant
{
    public Guid? TenantId { get; internal set; }
    public string Code { get; internal set; }
    public string Name { get; internal set; }
    public string SecondaryLanguageName { get; internal set; }
    public string Description { get; internal set; }
    public bool IsActive { get; internal set; }

    /// <summary>
    /// Private, so Create is the only way to build one from outside the class.
    /// </summary>
    private ServiceGroupEntity(Guid id) : base(id)
    {
    }

    public static ServiceGroupEntity Create(CreateServiceGroupArgs args)
    {
        return new ServiceGroupEntity
        (
            args.Id
        )
        {
            Code = args.Code,
            Name = args.Name,
            SecondaryLanguageName = args.SecondaryLanguageName,
            Description = args.Description,
            IsActive = args.IsActive,
        };
    }
}
