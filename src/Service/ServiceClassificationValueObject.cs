/*
 * Value object copying a classification's id, code and name onto a service. Construction goes
 * through Create, and ABP value-object equality compares the three yielded values rather than
 * references.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.Service;

public class ServiceClassificationValueObject : ValueObject
{
    public Guid ClassificationId { get; internal set; }
    public string ClassificationCode { get; internal set; }
    public string ClassificationName { get; internal set; }

    /// <summary>
    /// Private so that code outside the class can only obtain instances through Create.
    /// </summary>
    private ServiceClassificationValueObject()
    {
    }

    public static ServiceClassificationValueObject Create(Guid classificationId,
        string classificationCode, string classificationName)
    {
        return new ServiceClassificationValueObject()
        {
            ClassificationId = classificationId,
            ClassificationCode = classificationCode,
            ClassificationName = classificationName
        };
    }

    /// <summary>
    /// Equality checks id, code and name together, so a renamed classification with the same id
    /// counts as a different value.
    /// </summary>
    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return ClassificationId;
        yield return ClassificationCode;
        yield return ClassificationName;
    }
}
