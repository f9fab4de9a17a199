/*
 * Records a city's state as an id-and-name pair that is created through Create and compared by
 * value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.City;

public sealed class CityStateValueObject : ValueObject
{
    public Guid StateId { get; internal set; }
    public string StateName { get; internal set; }

    private CityStateValueObject()
    {

    }

    public static CityStateValueObject Create(Guid stateId, string stateName)
    {
        return new CityStateValueObject
        {
            StateId = stateId,
            StateName = stateName
        };
    }

    /// <summary>
    /// Both parts count, so the same StateId with a different StateName compares unequal.
    /// </summary>
    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return StateId;
        yield return StateName;
    }
}
