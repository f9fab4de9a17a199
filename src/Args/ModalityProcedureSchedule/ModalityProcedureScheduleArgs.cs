/*
 * Create and update shapes for a service's slot on a modality: a day, a start and end time of day,
 * and an hourly capacity. The update can change the service but has no ModalityId.
 */
using System;

namespace Melteria.Masterdata.Args.ModalityProcedureSchedule;

public class CreateModalityProcedureScheduleArgs
{
    public Guid Id { get; set; }
    public Guid ModalityId { get; set; }
    public Guid ServiceId { get; set; }
    public string ServiceName { get; set; }
    public byte Day { get; set; }
    public TimeSpan Start { get; set; }
    public TimeSpan End { get; set; }
    public int MaxCapacityPerHour { get; set; }
}

public class UpdateModalityProcedureScheduleArgs
{
    public Guid? ServiceId { get; set; }
    public string? ServiceName { get; set; }
    public byte? Day { get; set; }
    public TimeSpan? Start { get; set; }
    public TimeSpan? End { get; set; }
    public int? MaxCapacityPerHour { get; set; }
}
