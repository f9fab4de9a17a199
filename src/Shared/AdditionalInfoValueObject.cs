/*
 * Abstract value-object base carrying an additional-info type's id and name, its value, a
 * validation regex and an obligatoriness setting, writable only by derived classes.
 */
using Melteria.Masterdata.Enums;
using System;
using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.Shared;
public abstract class AdditionalInfoValueObject : ValueObject
{
    public Guid AdditionalInfoTypeId { get; protected set; }

    public string? AdditionalInfoTypeName { get; protected set; }

    public string? AdditionalInfoValue { get; protected set; }

    public string? ValidationRegex { get; protected set; }

    public ObligatorinessEnum Obligatoriness { get; protected set; }
}
