using Melteria.Masterdata.MainPriceList;
using Melteria.Masterdata.MainPriceListService;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Melteria.Masterdata.EntityFrameworkCore;

/// <summary>
/// The log of a price list is kept in its own table, behind the entity's private list. The strings
/// the code leaves null (a new list's secondary name, a list-level log's service code) are optional.
/// </summary>
public class MainPriceListConfiguration : IEntityTypeConfiguration<MainPriceListEntity>
{
    public void Configure(EntityTypeBuilder<MainPriceListEntity> builder)
    {
        builder.Property(x => x.SecondaryLanguageName).IsRequired(false);
        builder.Property(x => x.Note).IsRequired(false);
        builder.OwnsMany(x => x.MainPriceListLogs, log =>
        {
            log.ToTable(MasterdataDbProperties.DbTablePrefix + "MainPriceListLog", MasterdataDbProperties.DbSchema);
            log.Property<int>("Id");
            log.HasKey("Id");
            log.Property(x => x.ServiceCode).IsRequired(false);
        });
        builder.Navigation(x => x.MainPriceListLogs).HasField("mainPriceListLogs");
    }
}

/// <summary>The copies of the price list and the service are columns of the row.</summary>
public class MainPriceListServiceConfiguration : IEntityTypeConfiguration<MainPriceListServiceEntity>
{
    public void Configure(EntityTypeBuilder<MainPriceListServiceEntity> builder)
    {
        builder.OwnsOne(x => x.MainPriceList);
        builder.OwnsOne(x => x.Service);
    }
}
