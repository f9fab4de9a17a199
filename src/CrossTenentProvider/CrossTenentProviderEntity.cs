/*
 * Represents, for the current tenant, a link to a provider in another tenant identified by
 * CrossTenantId. It carries Arabic and English names and an active flag, and is built only through
 * Create from an args object.
 */
using Melteria.Masterdata.Args.CrossTenentProvider;
using System;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;


namespace Melteria.Masterdata.CrossTenentProvider;

public class CrossTenentProviderEntity : FullAuditedAggregateRoot<Guid>, IMultiTenant
{
    public Guid? TenantId { get; internal set; }
    public Guid CrossTenantId { get; internal set; }
    public string NameArabic { get; internal set; }
    public string NameEnglish { get; internal set; }
    public bool IsActive { get; internal set; }

    private CrossTenentProviderEntity(Guid id) : base(id)
    {
    }
    public static CrossTenentProviderEntity Create(CreateCrossTenentProviderArgs args)
    {
        // The args are copied straight in without checks, and TenantId is not assigned here.
        return new CrossTenentProviderEntity(args.Id)
        {
            IsActive = args.IsActive, 
            CrossTenantId = args.CrossTenantId, 
            NameArabic = args.NameArabic, 
            NameEnglish = args.NameEnglish
        };
    }
}
