/*
 * Argument shapes for account settings: creating one with four optional account ids and an active
 * flag, updating it, and filtering a query. IsActive is a plain bool on create but nullable on
 * update and filter, so both of those can leave it unset.
 */
using System;

namespace Melteria.Masterdata.Args.AccSetting;

public class CreateAccSettingArgs
{
    public Guid Id { get; set; }
    public long? CashAccId { get; set; }
    public long? RevenueAccId { get; set; }
    public long? InPatientServiceAccId { get; set; }
    public long? OutPatientServiceAccId { get; set; }
    public bool IsActive { get; set; }
}

/// <summary>A null field keeps the stored value.</summary>
public class UpdateAccSettingArgs
{
    public bool? IsActive { get; set; }
    public long? CashAccId { get; set; }
    public long? RevenueAccId { get; set; }
    public long? InPatientServiceAccId { get; set; }
    public long? OutPatientServiceAccId { get; set; }
}

public class AccSettingCreateFilteredQueryArgs
{
    public bool? IsActive { get; set; }
}
