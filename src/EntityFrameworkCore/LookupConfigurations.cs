/*
 * Maps the title, enum, call-center and reason lookup entities. Only the enum lookups change
 * anything: their keys are set by the code. The other bodies are empty and leave the mapping to
 * the conventions and to the table naming in MasterdataDbContext.
 */
using Melteria.Masterdata.CallCenter;
using Melteria.Masterdata.CancelReason;
using Melteria.Masterdata.DiscountReason;
using Melteria.Masterdata.EnumEntity;
using Melteria.Masterdata.RefundReason;
using Melteria.Masterdata.Title;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Melteria.Masterdata.EntityFrameworkCore;

/// <summary>
/// Titles use the default mapping.
/// </summary>
public class TitleConfiguration : IEntityTypeConfiguration<TitleEntity>
{
    public void Configure(EntityTypeBuilder<TitleEntity> builder) { }
}

/// <summary>The enum lookups are keyed by the enum's own byte value.</summary>
public class EnumLookupConfiguration :
    IEntityTypeConfiguration<GenderEnumEntity>, IEntityTypeConfiguration<MainPriceListLogActionEnumEntity>,
    IEntityTypeConfiguration<ObligatorinessEnumEntity>, IEntityTypeConfiguration<PriorityEnumEntity>,
    IEntityTypeConfiguration<ReportStatusEnumEntity>, IEntityTypeConfiguration<ServicePriceTypeEnumEntity>,
    IEntityTypeConfiguration<ServiceTypeEnumEntity>
{
    /// <summary>
    /// By convention, EF Core treats a single integer key as generated on insert and does not send
    /// a key left at its default. ValueGeneratedNever makes EF Core write the Id the code sets. So
    /// an enum member whose byte value is 0 is stored with Id 0, and every row's key equals its
    /// enum value. Each enum lookup below repeats this setting.
    /// </summary>
    public void Configure(EntityTypeBuilder<GenderEnumEntity> builder) => builder.Property(x => x.Id).ValueGeneratedNever();
    public void Configure(EntityTypeBuilder<MainPriceListLogActionEnumEntity> builder) => builder.Property(x => x.Id).ValueGeneratedNever();
    public void Configure(EntityTypeBuilder<ObligatorinessEnumEntity> builder) => builder.Property(x => x.Id).ValueGeneratedNever();
    public void Configure(EntityTypeBuilder<PriorityEnumEntity> builder) => builder.Property(x => x.Id).ValueGeneratedNever();
    public void Configure(EntityTypeBuilder<ReportStatusEnumEntity> builder) => builder.Property(x => x.Id).ValueGeneratedNever();
    public void Configure(EntityTypeBuilder<ServicePriceTypeEnumEntity> builder) => builder.Property(x => x.Id).ValueGeneratedNever();
    public void Configure(EntityTypeBuilder<ServiceTypeEnumEntity> builder) => builder.Property(x => x.Id).ValueGeneratedNever();
}

/// <summary>
/// The call reason and call type lookups, main and sub, use the default mapping.
/// </summary>
public class CallCenterConfiguration :
    IEntityTypeConfiguration<CallReason>, IEntityTypeConfiguration<CallSubReason>,
    IEntityTypeConfiguration<CallType>, IEntityTypeConfiguration<CallSubType>
{
    public void Configure(EntityTypeBuilder<CallReason> builder) { }
    public void Configure(EntityTypeBuilder<CallSubReason> builder) { }
    public void Configure(EntityTypeBuilder<CallType> builder) { }
    public void Configure(EntityTypeBuilder<CallSubType> builder) { }
}

/// <summary>
/// Cancel, discount and refund reasons use the default mapping too.
/// </summary>
public class ReasonConfiguration :
    IEntityTypeConfiguration<CancelReasonEntity>, IEntityTypeConfiguration<DiscountReasonEntity>,
    IEntityTypeConfiguration<RefundReasonEntity>
{
    public void Configure(EntityTypeBuilder<CancelReasonEntity> builder) { }
    public void Configure(EntityTypeBuilder<DiscountReasonEntity> builder) { }
    public void Configure(EntityTypeBuilder<RefundReasonEntity> builder) { }
}
