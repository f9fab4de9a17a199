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
        // Amounts are kept as the exact text of the decimal, as for providers.
        foreach (var name in new[] { "MaximumCoverageLimitPerRequest", "MaximumCoverageLimitPatientPerMonth", "MaximumCoverageLimitPatientPerYear" })
        {
            builder.Property<decimal>(name).HasConversion(MasterdataDbContext.ExactDecimalText);
        }
        builder.OwnsOne(x => x.ParentCoveragePlan, PriceList);
        builder.OwnsOne(x => x.ComplementaryCoveragePlan, PriceList);
        builder.OwnsOne(x => x.LastComplementaryCoveragePlan, PriceList);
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
        builder.Navigation(x => x.MainPriceList).IsRequired(false);
        builder.Property(x => x.ProviderServiceCode).IsRequired(false);
    }

    private static void PriceList(OwnedNavigationBuilder<CoveragePlanEntity, CoveragePlanPriceListValueObject> builder)
    {
        builder.ToJson();
        builder.Property(x => x.Percentage).HasConversion(MasterdataDbContext.ExactDecimalText);
        builder.Property(x => x.CoveragePercentage).HasConversion(MasterdataDbContext.ExactDecimalText);
        builder.OwnsMany(p => p.ServiceGroups);
    }
}
