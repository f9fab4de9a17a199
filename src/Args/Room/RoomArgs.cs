/*
 * Create and update shapes for rooms: identity fields, cash, insurance and copayment targets as
 * floats, and a contract target as an int. They also hold hourly capacity, overbooking and queue
 * settings, and a copy of the owning branch. Update makes every member nullable, the branch copy
 * included.
 */
using System;
using Melteria.Masterdata.Args.Shared;

namespace Melteria.Masterdata.Args.Room;

public class CreateRoomArgs
{
    public Guid Id { get; set; }
    public string Code { get; set; }
    public string Name { get; set; }
    public string SecondaryLanguageName { get; set; }
    public string Description { get; set; }
    public bool IsActive { get; set; }
    public float TargetCash { get; set; }
    public float TargetInsurance { get; set; }
    public float TargetCopayment { get; set; }
    public int TargetContracts { get; set; }
    public int MaxCapcityPerHour { get; set; }
    public bool AllowOverBooking { get; set; }
    /// <summary>
    /// Nullable even on create, so a room with AllowOverBooking false can leave the count unset.
    /// </summary>
    public int? OverBookingNumber { get; set; }
    public bool SplitRoomByPerformingPhysician { get; set; }
    public bool RequireModality { get; set; }
    public bool AllowServicesQueue { get; set; }
    /// <summary>
    /// Declared non-nullable on create, unlike its nullable counterpart in UpdateRoomArgs.
    /// </summary>
    public ValueObjectArgs Branch { get; set; }
}

/// <summary>A null member keeps the current value.</summary>
public class UpdateRoomArgs
{
    public string? Code { get; set; }
    public string? Name { get; set; }
    public string? SecondaryLanguageName { get; set; }
    public string? Description { get; set; }
    public bool? IsActive { get; set; }
    public float? TargetCash { get; set; }
    public float? TargetInsurance { get; set; }
    public float? TargetCopayment { get; set; }
    public int? TargetContracts { get; set; }
    public int? MaxCapcityPerHour { get; set; }
    public bool? AllowOverBooking { get; set; }
    public int? OverBookingNumber { get; set; }
    public bool? SplitRoomByPerformingPhysician { get; set; }
    public bool? RequireModality { get; set; }
    public bool? AllowServicesQueue { get; set; }
    public ValueObjectArgs? Branch { get; set; }
}
