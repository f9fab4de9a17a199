/*
 * Create and update shapes for a performing physician's slot on a modality: a day, a start and end
 * time of day, and a daily capacity. The update has no ModalityId, so a slot cannot move to
 * another modality through it.
 */
using System;

namespace Melteria.Masterdata.Args.ModalityPerformerSchedule;

public class CreateModalityPerformerScheduleArgs
{
    public Guid Id { get; set; }
    public Guid ModalityId { get; set; }
    public Guid PerformingPhysicianId { get; set; }
    public string PerformerName { get; set; }
    public byte Day { get; set; }
    public TimeSpan Start { get; set; }
    public TimeSpan End { get; set; }
    public int MaxCapacityPerDay { get; set; }
}

public class UpdateModalityPerformerScheduleArgs
{
    public Guid? PerformingPhysicianId { get; set; }
    public string? PerformerName { get; set; }
    public byte? Day { get; set; }
    public TimeSpan? Start { get; set; }
    public TimeSpan? End { get; set; }
    public int? MaxCapacityPerDay { get; set; }
}
