/*
 * Defines a multi-tenant, fully audited title aggregate holding just a name, constructed only
 * through Create with a caller-supplied id.
 */
using System;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace Melteria.Masterdata.Title;

public class TitleEntity : FullAuditedAggregateRoot<Guid>, IMultiTenant
{
    public Guid? TenantId { get; internal set; }
    public string Name { get; internal set; }

    private TitleEntity(Guid id) : base(id)
    {
    }

    public static TitleEntity Create(Guid id, string name)
    {
        return new TitleEntity(id)
        {
            Name = name
        };
    }
}
