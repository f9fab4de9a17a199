/*
 * Holds a service modality's id, code and name as a value object built through Create. Its setters
 * are internal, so code outside this assembly cannot change the values after creation.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.Service;

public class ServiceModalityValueObject : ValueObject
{
    public Guid Id { get; internal set; }
    public string Code { get; internal set; }
    public string Name { get; internal set; }

    private ServiceModalityValueObject()
    {
        
    }
    public static ServiceModalityValueObject Create(Guid id,string code,string name)
    {
        return new ServiceModalityValueObject()
        {
            Id = id,
            Code = code,
            Name = name
        };
    }

    /// <summary>
    /// Equality compares these three values position by position, so two objects with the same Id
    /// but different Name are not equal.
    /// </summary>
    protected override IEnumerable<object?> GetAtomicValues()
    {
        yield return Id;
        yield return Code;
        yield return Name;
    }


}
