/*
 * Links one modality to one service for a tenant. It stores snapshots of both as value objects,
 * plus whether the link is active, why it was suspended and the time the service consumes. Outside
 * this assembly, TimeConsumed is the only value with a public way to change.
 */
using Melteria.Masterdata.Args.ModalityService;
using Melteria.Masterdata.Enums;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace Melteria.Masterdata.ModalityService;

#region

 

#endregion

public class ModalityServiceEntity : FullAuditedAggregateRoot<Guid>, IMultiTenant
{
    #region Properties

    public Guid? TenantId { get; internal set; }
    public ModalityValueObject Modality { get; internal set; }
    public ModalityServiceValueObject Service { get; internal set; }
    public bool Active { get; internal set; }
    public string? SuspensionNotes { get; internal set; }
    public decimal TimeConsumed { get; internal set; }

    #endregion

    #region Factory

    private ModalityServiceEntity(Guid id) : base(id)
    {
    }

    public static ModalityServiceEntity Create(CreateModalityServiceArgs args)
    {
        // Builds new value-object instances from their own args, so the entity does not hold the
        // args objects themselves.
        return new ModalityServiceEntity(args.Id)
        {
            Modality = ModalityValueObject.Create(args.Modality),
            Service = ModalityServiceValueObject.Create(args.Service),
            Active = args.Active,
            SuspensionNotes = args.SuspensionNotes,
            TimeConsumed = args.TimeConsumed,
        };
    }

    #endregion

    #region Methods

    /// <summary>
    /// Rounds to five decimal places before storing, e.g. 1.234567 becomes 1.23457;
    /// ModalityServiceManager.UpdateAsync assigns TimeConsumed directly and so skips this rounding.
    /// </summary>
    public void UpdateTimeConsumed(decimal newTimeConsumed)
    {
        TimeConsumed = Math.Round(newTimeConsumed, 5);
    }

    #endregion
}
