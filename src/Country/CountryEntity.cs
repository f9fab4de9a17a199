/*
 * Defines a tenant-scoped, fully audited country with a caller-supplied id and a required name;
 * name uniqueness is enforced by the manager, not here.
 */
using System;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace Melteria.Masterdata.Country;

public class CountryEntity : FullAuditedEntity<Guid>, IMultiTenant
{
    public Guid? TenantId { get; internal set; }
    public string CountryName { get; internal set; }

    private CountryEntity(Guid id) : base(id)
    { }

    public static CountryEntity Create(Guid id, string countryName)
    {
        return new CountryEntity(id)
        {
            CountryName = countryName,
        };
    }
}
