/*
 * Abstract value-object base with a price list's id, code, name and active flag, set within this
 * assembly.
 */
using System;
using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.Shared;
public abstract class SharedMainPriceListValueObject : ValueObject
{
    public Guid Id { get; internal set; }

    public string? Code { get; internal set; }

    public string? Name { get; internal set; }

    public bool ActiveStatus { get; internal set; }
}
