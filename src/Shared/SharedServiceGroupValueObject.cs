/*
 * Abstract value-object base with a service group's id, code and name.
 */
using System;
using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.Shared;
public abstract class SharedServiceGroupValueObject : ValueObject
{
    public Guid Id { get; internal set; }

    public string? Code { get; internal set; }

    public string? Name { get; internal set; }
}
