using Melteria.Masterdata.CoveragePlan;
using Melteria.Masterdata.CoveragePlanService;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Melteria.Masterdata.EntityFrameworkCore;

/// <summary>
/// A plan's copies are owned columns, its linked price lists JSON columns (each with its service
/// groups), and its logs, branches and documents owned tables.
/// </summary>
public class CoveragePlanConfiguration : IEntityTypeConfiguration<CoveragePlanEntity>, IEntityTypeConfiguration<CoveragePlanServiceEntity>
{
    public void Configure(EntityTypeBuilder<CoveragePlanEntity> builder)
    {
        builder.OwnsOne(x => x.ProviderCategory);
        builder.OwnsOne(x => x.ParentCoveragePlan, b => { b.ToJson(); b.OwnsMany(p => p.ServiceGroups); });
        builder.OwnsOne(x => x.ComplementaryCoveragePlan, b => { b.ToJson(); b.OwnsMany(p => p.ServiceGroups); });
        builder.OwnsOne(x => x.LastComplementaryCoveragePlan, b => { b.ToJson(); b.OwnsMany(p => p.ServiceGroups); });
        builder.OwnsOne(x => x.Currency);
        builder.OwnsOne(x => x.InsuranceProvider);
        // The owned rows get a shadow key of their own, generated on insert.
        builder.OwnsMany(x => x.CoveragePlanLogs, b => b.HasKey("Id"));
        builder.OwnsMany(x => x.Branches, b => b.HasKey("Id"));
        builder.OwnsMany(x => x.Documents, b => b.HasKey("Id"));
    }

    public void Configure(EntityTypeBuilder<CoveragePlanServiceEntity> builder)
    {
        builder.OwnsOne(x => x.CoveragePlan);
        builder.OwnsOne(x => x.Service);
        builder.OwnsOne(x => x.MainPriceList);
    }
}
