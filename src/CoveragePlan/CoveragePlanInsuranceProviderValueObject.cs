/*
 * Holds a plan's copy of its insurance provider's id, code and name. When the provider changes,
 * the coverage plan repository replaces this copy on each plan whose copy carries the provider's
 * id, building a new one with Create instead of editing the old one.
 */
using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.CoveragePlan;

/// <summary>
/// Copy of the insurance provider the plan belongs to.
/// </summary>
public class CoveragePlanInsuranceProviderValueObject : ValueObject
{
    public Guid InsuranceProviderId { get; internal set; }
    public string? InsuranceProviderCode { get; internal set; }
    public string? InsuranceProviderName { get; internal set; }

    private CoveragePlanInsuranceProviderValueObject()
    {
    }

    public static CoveragePlanInsuranceProviderValueObject Create(Guid insuranceProviderId, string insuranceProviderCode, string insuranceProviderName)
    {
        return new CoveragePlanInsuranceProviderValueObject
        {
            InsuranceProviderId = insuranceProviderId,
            InsuranceProviderCode = insuranceProviderCode,
            InsuranceProviderName = insuranceProviderName
        };
    }

    /// <summary>
    /// Equality uses the id, code and name, so a renamed copy does not equal the old one.
    /// </summary>
    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return InsuranceProviderId;
        yield return InsuranceProviderCode;
        yield return InsuranceProviderName;
    }
}
