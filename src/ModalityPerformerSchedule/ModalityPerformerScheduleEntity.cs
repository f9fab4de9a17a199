/*
 * Describes one weekly slot in which a performing physician works on a modality, with start and
 * end times and a daily capacity. Create only copies the arguments; duplicate checks live in
 * ModalityPerformerScheduleManager. Setters are internal, so changes come from that manager or
 * other code in the same assembly.
 */
namespace Melteria.Masterdata.ModalityPerformerSchedule;

using Melteria.Masterdata.Args.ModalityPerformerSchedule;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

public class ModalityPerformerScheduleEntity : FullAuditedAggregateRoot<Guid>, IMultiTenant
{
    public Guid? TenantId { get; internal set; }
    public Guid ModalityId { get; internal set; }
    public Guid PerformingPhysicianId { get; internal set; }
    /// <summary>
    /// Stored alongside the physician id and not derived from it, so the two can differ if callers
    /// pass mismatched values.
    /// </summary>
    public string PerformerName { get; internal set; } = null!;
    public byte Day { get; internal set; }
    public TimeSpan Start { get; internal set; }
    public TimeSpan End { get; internal set; }
    public int MaxCapacityPerDay { get; internal set; }

    private ModalityPerformerScheduleEntity(Guid id) : base(id) { }

    /// <summary>
    /// Does not set TenantId and does not check that Start is before End.
    /// </summary>
    public static ModalityPerformerScheduleEntity Create(CreateModalityPerformerScheduleArgs args)
        => new ModalityPerformerScheduleEntity(args.Id)
        {
            ModalityId = args.ModalityId,
            PerformingPhysicianId = args.PerformingPhysicianId,
            PerformerName = args.PerformerName,
            Day = args.Day,
            Start = args.Start,
            End = args.End,
            MaxCapacityPerDay = args.MaxCapacityPerDay
        };
}
