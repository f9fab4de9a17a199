/*
 * A value object describing an additional-info type by id, name, validation regex and
 * obligatoriness, with equality defined over those four values.
 */
using Melteria.Masterdata.Enums;
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.AdditionalInfo;
public class AdditionalInfoTypeValueObject : ValueObject
{
    public Guid AdditionalInfoTypeId { get; internal set; }

    public string AdditionalInfoTypeName { get; internal set; }

    public string ValidationRegex { get; internal set; }

    private ObligatorinessEnum isRequired;
    public ObligatorinessEnum Obligatoriness
    {
        get
        {
            return isRequired;
        }
        internal set
        {
            isRequired = value;
        }
    }

    /// <summary>
    /// The private constructor forces creation through Create. Setters are internal, so only code
    /// in this assembly, such as AdditionalInfoManager, can change fields afterward.
    /// </summary>
    private AdditionalInfoTypeValueObject() { }
    public static AdditionalInfoTypeValueObject Create(Guid additionalInfoTypeId, string additionalInfoTypeName, string validationRegex,ObligatorinessEnum isRequired)
    {
        return new AdditionalInfoTypeValueObject
        {
            AdditionalInfoTypeId = additionalInfoTypeId,
            AdditionalInfoTypeName = additionalInfoTypeName,
            ValidationRegex = validationRegex,
            Obligatoriness = isRequired
        };
    }

    /// <summary>
    /// Equality compares these values in this order, so two instances are equal only when id, name,
    /// regex and obligatoriness all match.
    /// </summary>
    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return AdditionalInfoTypeId;
        yield return AdditionalInfoTypeName;
        yield return ValidationRegex;
        yield return Obligatoriness;
    }
}
