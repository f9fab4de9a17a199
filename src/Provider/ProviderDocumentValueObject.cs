/*
 * Describes one document entry for a provider: its text, description, a required flag and an
 * optional document id, tied to the provider by ProviderId. Instances come from the static
 * factory, and equality compares all five values.
 */
using System;
using System.Collections.Generic;
using Melteria.Masterdata.Shared;
using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.Provider;

/// <summary>
/// This entity used to store provider document data
/// </summary>
public class ProviderDocumentValueObject : DocumentValueObject
{
    /// <summary>
    /// reference to provider id
    /// </summary>
    public Guid ProviderId { get; internal set; }

    /// <summary>
    /// No validation, and a null document id is kept as null.
    /// </summary>
    public static ProviderDocumentValueObject Create(Guid providerId,
                                                     string text,
                                                     string description,
                                                     bool required,
                                                     Guid? document)
    {

        return new ProviderDocumentValueObject
        {
            ProviderId = providerId,
            Text = text,
            Description = description,
            Required = required,
            Document = document
        };
    }
    /// <summary>
    /// Document is a nullable Guid, so two entries that both lack a document id compare equal when
    /// their other values match.
    /// </summary>
    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return ProviderId;
        yield return Text;
        yield return Description;
        yield return Required;
        yield return Document;
    }
}
