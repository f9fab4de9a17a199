/*
 * Abstract value-object base with text, a description, a required flag and an optional document
 * id, set within this assembly.
 */
using System;
using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.Shared;
public abstract class DocumentValueObject : ValueObject
{
    public string? Text { get; internal set; }

    public string? Description { get; internal set; }

    public bool Required { get; internal set; }

    public Guid? Document { get; internal set; }
}
