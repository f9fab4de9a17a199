/*
 * Defines the account setting aggregate. It is a tenant-scoped, full-audited record holding four
 * optional account ids and an active flag, and it can only be built through the Create factory
 * from CreateAccSettingArgs.
 */
using Melteria.Masterdata.Args.AccSetting;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace Melteria.Masterdata.AccSetting;

/// <summary>
/// Represents the AR Setting entity
/// </summary>
public class AccSettingEntity : FullAuditedAggregateRoot<Guid>, IMultiTenant
{
    public Guid? TenantId { get; set; }
    public bool IsActive { get; set; }

    public long? CashAccId { get; set; }
    public long? RevenueAccId { get; set; }
    public long? InPatientServiceAccId { get; set; }
    public long? OutPatientServiceAccId { get; set; }

    /// <summary>
    /// Private so that callers must go through Create; the id is passed straight to the audited
    /// base.
    /// </summary>
    private AccSettingEntity(Guid id)
        : base(id)
    {
    }
    /// <summary>
    /// Copies every field from args, including the caller-chosen Id; TenantId is not set here.
    /// </summary>
    public static AccSettingEntity Create(CreateAccSettingArgs args)
    {
        var accSetting = new AccSettingEntity(args.Id)
        {
            CashAccId = args.CashAccId,
            RevenueAccId = args.RevenueAccId,
            InPatientServiceAccId = args.InPatientServiceAccId,
            OutPatientServiceAccId = args.OutPatientServiceAccId,
            IsActive = args.IsActive
        };
        return accSetting;
    }
}
