/*
 * Records that one service requires another, together with a code and a name, as a value compared
 * on all four fields. The constructor is private, so instances come from Create.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.Service;

public class AdditionalRequiredServicesValueObject : ValueObject
{
    public Guid ServiceId { get; internal set; }
    public Guid AdditionalRequiredServiceId { get; internal set; }
    public string Code { get; internal set; }
    public string Name { get; internal set; }
    private AdditionalRequiredServicesValueObject()
    { }
    /// <summary>
    /// The arguments map one to one onto the properties in the same order. Both ids are plain
    /// Guids, so passing them swapped still compiles and builds a different, unequal value.
    /// </summary>
    public static AdditionalRequiredServicesValueObject Create(
        Guid seviceId,
        Guid additionalRequiredServiceId,
        string code,
        string name)

    {
        return new AdditionalRequiredServicesValueObject
        {
            ServiceId = seviceId,
            AdditionalRequiredServiceId = additionalRequiredServiceId,
            Code = code,
            Name = name,
        };
    }
    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return ServiceId;
        yield return AdditionalRequiredServiceId;
        yield return Code;
        yield return Name;
    }

}
