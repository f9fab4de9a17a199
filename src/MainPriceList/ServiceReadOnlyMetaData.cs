/*
 * Set of four service flags (taxable, discountable, pre-authorization, refundable) fixed at
 * creation through Create. The internal setters leave them changeable only from code in the same
 * assembly.
 */
namespace Melteria.Masterdata.MainPriceList;

public sealed class ServiceReadOnlyMetaData
{
    public bool Taxable { get; internal set; }

    public bool Discountable { get; internal set; }

    public bool PreAuthorization { get; internal set; }

    public bool Refundable { get; internal set; }

    private ServiceReadOnlyMetaData()
    {
    }

    public static ServiceReadOnlyMetaData Create(
        bool taxable,
        bool discountable,
        bool preAuthorization,
        bool refundable)
    {
        return new ServiceReadOnlyMetaData
        {
            Taxable = taxable,
            Discountable = discountable,
            PreAuthorization = preAuthorization,
            Refundable = refundable
        };
    }
}
