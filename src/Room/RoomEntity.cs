/*
 * Models a tenant-scoped, fully audited room aggregate. It holds booking targets, capacity and
 * overbooking settings, a copy of its branch, and two owned lists of working times and performing
 * physicians. Create fills the scalar settings and the branch from the arguments, while both lists
 * start empty and change only through the replace and clear methods. Setters are internal, and
 * RoomManager writes them directly during updates.
 */
using System;
using System.Collections.Generic;
using Melteria.Masterdata.Args.Room;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace Melteria.Masterdata.Room;

public class RoomEntity :
    FullAuditedAggregateRoot<Guid>,
    IMultiTenant
{
    public Guid? TenantId { get; internal set; }
    public string Code { get; internal set; }
    public string Name { get; internal set; }
    public string SecondaryLanguageName { get; internal set; }
    public string Description { get; internal set; }
    public bool IsActive { get; internal set; }
    public float TargetCash { get; internal set; }
    public float TargetInsurance { get; internal set; }
    public float TargetCopayment { get; internal set; }
    public int TargetContracts { get; internal set; }
    public int MaxCapcityPerHour { get; internal set; }
    public bool AllowOverBooking { get; internal set; }
    public int? OverBookingNumber { get; internal set; }
    public bool SplitRoomByPerformingPhysician { get; internal set; }
    public bool RequireModality { get; internal set; }
    public bool AllowServicesQueue { get; internal set; }
    public RoomBranchValueObject Branch { get; internal set; }
    /// <summary>
    /// These are read-only views over the private lists, so callers cannot add or remove items
    /// through them.
    /// </summary>
    public IReadOnlyCollection<RoomWorkingTimeValueObject> WorkingTimes => this.workingTimes;
    public IReadOnlyCollection<RoomPerformingPhysicianValueObject> PerformingPhysicians => this.performingPhysicians;
    private readonly List<RoomWorkingTimeValueObject> workingTimes = [];
    private readonly List<RoomPerformingPhysicianValueObject> performingPhysicians = [];
    private RoomEntity(Guid id) : base(id)
    {
    }
    /// <summary>
    /// args.Branch must not be null, because its Id, Code and Name are read unconditionally.
    /// TenantId is not set here.
    /// </summary>
    public static RoomEntity Create(CreateRoomArgs args)
    {
        return new RoomEntity(args.Id)
        {
            Code = args.Code,
            Name = args.Name,
            SecondaryLanguageName = args.SecondaryLanguageName,
            Description = args.Description,
            IsActive = args.IsActive,
            TargetCash = args.TargetCash,
            TargetInsurance = args.TargetInsurance,
            TargetCopayment = args.TargetCopayment,
            TargetContracts = args.TargetContracts,
            MaxCapcityPerHour = args.MaxCapcityPerHour,
            AllowOverBooking = args.AllowOverBooking,
            OverBookingNumber = args.OverBookingNumber,
            SplitRoomByPerformingPhysician = args.SplitRoomByPerformingPhysician,
            RequireModality = args.RequireModality,
            AllowServicesQueue = args.AllowServicesQueue,
            Branch = RoomBranchValueObject.Create(args.Branch.Id, args.Branch.Code, args.Branch.Name),

        };
    }
    /// <summary>
    /// This replaces the working times rather than appending to them: old entries are cleared
    /// first, so an empty collection leaves none. A null collection makes AddRange throw after the
    /// list has already been cleared.
    /// </summary>
    public void AddRoomWorkingTimes(IReadOnlyCollection<RoomWorkingTimeValueObject> workingTimeslist)
    {
        this.workingTimes.Clear();
        this.workingTimes.AddRange(workingTimeslist);
    }

    public void RemoveRoomWorkingTimes()
    {
        this.workingTimes.Clear();
    }
    /// <summary>
    /// Works the same way as the working times: existing physicians are dropped before the new ones
    /// are added, so the argument becomes the complete list.
    /// </summary>
    public void AddRoomPerformingPhysicians(IReadOnlyCollection<RoomPerformingPhysicianValueObject> performingPhysicianslist)
    {
        this.performingPhysicians.Clear();
        this.performingPhysicians.AddRange(performingPhysicianslist);
    }

    public void RemoveRoomPerformingPhysicians()
    {
        this.performingPhysicians.Clear();
    }
}
