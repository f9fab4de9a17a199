/*
 * Defines a multi-tenant, fully audited state that embeds its country as a StateCountryValueObject
 * and is built publicly only through Create.
 */
using System;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace Melteria.Masterdata.State;

public class StateEntity : FullAuditedEntity<Guid>, IMultiTenant
{
    public Guid? TenantId { get; internal set; }
    public string? StateName { get; internal set; }
    public StateCountryValueObject? Country { get; internal set; }

    private StateEntity() { }
    private StateEntity(Guid id) : base(id)
    {
    }

    public static StateEntity Create(Guid id, string? StateName, Guid countryId, string? countryName)
    {
        return new StateEntity(id)
        {
            StateName = StateName,
            Country = StateCountryValueObject.Create(countryId, countryName)
        };
    }
}
