/*
 * Holds one currency record for a tenant. The record can only be built through the static factory,
 * which copies an args object onto a new instance whose id comes from those args. Its properties
 * can be changed only from code in the same assembly.
 */
using Melteria.Masterdata.Args.Currency;
using Melteria.Masterdata.Args.Shared;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;
namespace Melteria.Masterdata.Currency;
public class CurrencyEntity : FullAuditedAggregateRoot<Guid>, IMultiTenant
{
    public Guid? TenantId { get; internal set; }
    public string Code { get; internal set; }
    public string Name { get; internal set; }
    public string? SecondaryLanguageName { get; internal set; }
    public string? Description { get; internal set; }
    public bool IsActive { get; internal set; }
    /// <summary>
    /// Private, so code outside this class must go through Create to get an instance.
    /// </summary>
    private CurrencyEntity(Guid id) : base(id)
    {
    }
    public static CurrencyEntity Create(CreateCurrencyArgs args)
    {
        // The id is passed to the base constructor; the other values are set by the object
        // initializer.
        return new CurrencyEntity(args.Id)
        {
            Code = args.Code,
            Name = args.Name,
            SecondaryLanguageName = args.SecondaryLanguageName,
            Description = args.Description,
            IsActive = args.IsActive
        };
    }
}
