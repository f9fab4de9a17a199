/*
 * Holds one additional-info value attached to a provider, adding the owning provider's id and code
 * to the fields it inherits from AdditionalInfoValueObject. Instances are built only through the
 * static factory, and equality comes from the atomic values below. ProviderEntity keeps these in a
 * list that AddProviderAdditionalInfo appends to and AddProviderAdditionalInfoList replaces.
 */
using System;
using System.Collections.Generic;
using Melteria.Masterdata.Enums;
using Melteria.Masterdata.Shared;
using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.Provider;

/// <summary>
/// this entity will be used to store each AdditionalInfo related to each provider contains AdditionalInfoType
/// </summary>
public class ProviderAdditionalInfoValueObject : AdditionalInfoValueObject
{
    /// <summary>
    /// reference to provider id 
    /// </summary>
    public Guid ProviderId { get; internal set; }

    /// <summary>
    /// Provider code
    /// </summary>
    public string ProviderCode { get; internal set; }

    /// <summary>
    /// Copies every argument onto the new object as given, with no checks, so null or empty strings
    /// are stored unchanged.
    /// </summary>
    public static ProviderAdditionalInfoValueObject Create(Guid providerId,
                                                           string providerCode,
                                                           Guid additionalInfoTypeId,
                                                           string additionalInfoTypeName,
                                                           string additionalInfoValue,
                                                           string validationRegex,
                                                           ObligatorinessEnum obligatoriness)
    {
        return new ProviderAdditionalInfoValueObject
        {
            ProviderId = providerId,
            ProviderCode = providerCode,
            AdditionalInfoTypeId = additionalInfoTypeId,
            AdditionalInfoTypeName = additionalInfoTypeName,
            AdditionalInfoValue = additionalInfoValue,
            ValidationRegex = validationRegex,
            Obligatoriness = obligatoriness
        };
    }
    /// <summary>
    /// ValidationRegex is set by Create but is not yielded here, so two instances that differ only
    /// in their regex compare equal.
    /// </summary>
    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return ProviderId;
        yield return ProviderCode;
        yield return AdditionalInfoTypeId;
        yield return AdditionalInfoTypeName;
        yield return AdditionalInfoValue;
        yield return Obligatoriness;
    }
}
