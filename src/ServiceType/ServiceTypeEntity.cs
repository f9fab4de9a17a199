/*
 * Defines a multi-tenant, fully audited service-type aggregate that can only be built through
 * Create, which copies each field from a CreateServiceTypeArgs onto a new instance with the args'
 * id.
 */
using Melteria.Masterdata.Args.ServiceType;
using System;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace Melteria.Masterdata.ServiceType;
public class ServiceTypeEntity : FullAuditedAggregateRoot<Guid>, IMultiTenant
{
    public Guid? TenantId { get; internal set; }
    public string? Code { get; internal set; }
    public string? Name { get; internal set; }
    public string? SecondaryLanguageName { get; internal set; }
    public string? Description { get; internal set; }
    public bool IsActive { get; internal set; }

    private ServiceTypeEntity(Guid id) : base(id) { }

    /// <summary>
    /// TenantId is not set here, so it stays null unless code in this assembly assigns it.
    /// </summary>
    public static ServiceTypeEntity Create(CreateServiceTypeArgs args)
    {
        return new ServiceTypeEntity(args.Id)
        {
            Code = args.Code,
            Name = args.Name,
            SecondaryLanguageName = args.SecondaryLanguageName,
            Description = args.Description,
            IsActive = args.IsActive
        };
    }
}
