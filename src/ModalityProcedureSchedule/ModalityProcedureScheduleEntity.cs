/*
 * Holds one weekly time window in which a modality offers a service, with the capacity per hour
 * for that window. It is a tenant-scoped aggregate that gets full audit fields and soft deletion
 * from its ABP base class.
 */
using Melteria.Masterdata.Args.ModalityProcedureSchedule;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace Melteria.Masterdata.ModalityProcedureSchedule;

#region

 

#endregion

public class ModalityProcedureScheduleEntity : FullAuditedAggregateRoot<Guid>, IMultiTenant
{
    #region Properties

    public Guid? TenantId { get; internal set; }
    public Guid ModalityId { get; internal set; }
    public Guid ServiceId { get; internal set; }
    public string ServiceName { get; internal set; }
    public byte Day { get; internal set; }
    public TimeSpan Start { get; internal set; }
    public TimeSpan End { get; internal set; }
    public int MaxCapacityPerHour { get; internal set; }

    #endregion

    #region Factory

    /// <summary>
    /// Private, so instances come only from Create; the id is passed to the base class and is never
    /// generated here.
    /// </summary>
    private ModalityProcedureScheduleEntity(Guid id) : base(id)
    {
    }

    /// <summary>
    /// Copies every argument as given and checks no ranges, so a Start after End or a zero capacity
    /// is stored unchanged; TenantId is not assigned here.
    /// </summary>
    public static ModalityProcedureScheduleEntity Create(CreateModalityProcedureScheduleArgs args)
    {
        return new ModalityProcedureScheduleEntity(args.Id)
        {
            ModalityId = args.ModalityId,
            ServiceId = args.ServiceId,
            ServiceName = args.ServiceName,
            Day = args.Day,
            Start = args.Start,
            End = args.End,
            MaxCapacityPerHour = args.MaxCapacityPerHour,
        };
    }

    #endregion
}
