/*
 * Immutable-from-outside value pairing one service with one body part, storing the ids, codes and
 * body-part name side by side. Instances come only from Create, and equality between two instances
 * is decided by the atomic values listed at the end rather than by reference.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.Service;

public class ServiceBodyPartValueObject : ValueObject
{
    public Guid ServiceId { get; internal set; }
    public string ServiceCode { get; internal set; }
    public Guid BodyPartId { get; internal set; }
    public string BodyPartCode { get; internal set; }
    public string BodyPartName { get; internal set; }

    /// <summary>
    /// Private so that code outside the class can only build instances through Create.
    /// </summary>
    private ServiceBodyPartValueObject()
    {
    }

    public static ServiceBodyPartValueObject Create(Guid serviceId, string serviceCode, Guid bodyPartId,
        string bodyPartCode, string bodyPartName)
    {
        return new ServiceBodyPartValueObject
        {
            ServiceId = serviceId,
            ServiceCode = serviceCode,
            BodyPartId = bodyPartId,
            BodyPartCode = bodyPartCode,
            BodyPartName = bodyPartName
        };
    }

    /// <summary>
    /// The ABP ValueObject base compares these values in sequence, so two objects are equal only
    /// when all five match in this order.
    /// </summary>
    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return ServiceId;
        yield return ServiceCode;
        yield return BodyPartId;
        yield return BodyPartCode;
        yield return BodyPartName;
    }
}
