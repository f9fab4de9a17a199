using Melteria.Masterdata.Provider;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Melteria.Masterdata.EntityFrameworkCore;

/// <summary>
/// A provider keeps its address and contract file in its own row, its logs in a table of their own,
/// its other value-object lists as JSON columns, and its branch portal data and extra inputs (with
/// their drop-down options) as child tables that load with it.
/// </summary>
public class ProviderConfiguration :
    IEntityTypeConfiguration<ProviderEntity>, IEntityTypeConfiguration<ProviderBranchPortalDataEntity>,
    IEntityTypeConfiguration<ProviderExtraInputEntity>
{
    public void Configure(EntityTypeBuilder<ProviderEntity> builder)
    {
        // Only Name and Code must be given; the other texts are optional (e.g. portal login without access).
        foreach (var name in new[] { "SecondaryLanguageName", "PhoneNumber", "AddressLine", "PortalLoginUserName", "PortalLoginPassword",
                     "TaxId", "InactiveNotice", "ERPIntegrationCode", "EinvoiceIntegrationCode", "ProviderClaimsPortalURL" })
        {
            builder.Property(name).IsRequired(false);
        }
        // Amounts are kept as the exact text of the decimal, so an unchanged one is not logged as changed.
        foreach (var name in new[] { "VisitMinimumPaidPercentage", "MaximumCoverageLimitPerRequest", "MaximumCoverageLimitPatientPerMonth",
                     "MaximumCoverageLimitPatientPerYear", "MaximumAnnualLimit", "DeductionTaxPercentage" })
        {
            builder.Property<decimal>(name).HasConversion(MasterdataDbContext.ExactDecimalText);
        }
        builder.OwnsOne(x => x.Address);
        builder.Navigation(x => x.Address).IsRequired();
        builder.OwnsOne(x => x.ContractFile);
        builder.Navigation(x => x.ContractFile).IsRequired(false);
        builder.OwnsMany(x => x.AdditionalInfo, b => b.ToJson());
        // The logs get a table of their own, so that GetLogsListByProviderIdAsync can query them.
        builder.OwnsMany(x => x.ProviderLogsList, b =>
        {
            b.ToTable(MasterdataDbProperties.DbTablePrefix + "ProviderLog", MasterdataDbProperties.DbSchema);
            b.Property<long>("Id");
            b.HasKey("Id");
        });
        builder.OwnsMany(x => x.ResponsibleSales, b => b.ToJson());
        builder.OwnsMany(x => x.Documents, b => b.ToJson());
        builder.HasMany(x => x.BranchPortalData).WithOne().HasForeignKey(x => x.ProviderId);
        builder.HasMany(x => x.ExtraInputs).WithOne().HasForeignKey(x => x.ProviderId);
        builder.Navigation(x => x.BranchPortalData).AutoInclude();
        builder.Navigation(x => x.ExtraInputs).AutoInclude();
    }

    public void Configure(EntityTypeBuilder<ProviderBranchPortalDataEntity> builder)
    {
        builder.OwnsMany(x => x.PortalData, b => b.ToJson());
    }

    public void Configure(EntityTypeBuilder<ProviderExtraInputEntity> builder)
    {
        builder.HasMany(x => x.DDLOptions).WithOne().HasForeignKey(x => x.ProviderExtraInputId);
        builder.Navigation(x => x.DDLOptions).HasField("ddlOptions").AutoInclude();
    }
}
