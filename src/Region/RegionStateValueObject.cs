using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.Region;

/// <summary>
/// Represents Value Object <see cref="RegionStateValueObject"/> corresponding to <see cref="RegionEntity"/> entity
/// </summary>
public sealed class RegionStateValueObject : ValueObject
{
    /// <summary>
    /// Represents Object Id corresponding to <see cref="RegionStateValueObject"/> 
    /// </summary>
    public Guid StateId
    {
        get;
        internal set;
    }

    /// <summary>
    /// Represents object name corresponding to record with <see cref="RegionStateValueObject.StateId"/>
    /// </summary>
    public string StateName
    {
        get;
        internal set;
    }

    /// <summary>
    /// Private constructor leaves materialization to the persistence layer and forces callers
    /// through Create.
    /// </summary>
    private RegionStateValueObject() { }

    /// <summary>
    /// Creates new instance of Value Object <see cref="RegionStateValueObject"/>
    /// </summary>
    /// <param name="stateId">Id of <see cref="RegionStateValueObject"/></param>
    /// <param name="stateName">Value of <see cref="RegionStateValueObject.StateName"/></param>
    /// <returns>New instance of <see cref="RegionStateValueObject"/></returns>
    public static RegionStateValueObject Create(Guid stateId, string stateName)
    {
        var valueobject = new RegionStateValueObject
        {
            StateId = stateId,
            StateName = stateName,
        };
        return valueobject;
    }

    /// <summary>
    /// Equality covers id and name together, so two states with one id but different names are
    /// unequal.
    /// </summary>
    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return StateId;
        yield return StateName;
    }
}
