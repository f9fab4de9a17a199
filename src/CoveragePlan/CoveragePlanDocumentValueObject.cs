/*
 * Ties one document requirement, with the text, description, required flag and optional document
 * id of the base document type, to both the provider it comes from and the coverage plan that
 * inherits it.
 */
using Melteria.Masterdata.Shared;

namespace Melteria.Masterdata.CoveragePlan;

/// <summary>
/// A provider's required document as inherited by one of its plans.
/// </summary>
public class CoveragePlanDocumentValueObject : DocumentValueObject
{
    public Guid ProviderId { get; internal set; }
    public Guid CoveragePlanId { get; internal set; }

    private CoveragePlanDocumentValueObject()
    {
    }

    public static CoveragePlanDocumentValueObject Create(Guid providerId, Guid coveragePlanId, string? text, string? description, bool required, Guid? document)
    {
        return new CoveragePlanDocumentValueObject
        {
            ProviderId = providerId,
            CoveragePlanId = coveragePlanId,
            Text = text,
            Description = description,
            Required = required,
            Document = document
        };
    }

    /// <summary>
    /// Both ids take part in equality, so the same requirement copied under two plans gives two
    /// distinct values.
    /// </summary>
    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return ProviderId;
        yield return CoveragePlanId;
        yield return Text;
        yield return Description;
        yield return Required;
        yield return Document;
    }
}
