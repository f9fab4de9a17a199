/*
 * Maps the branch entity so that its map location, default coverage and each of its copied lists
 * are stored as JSON inside the branch's own row rather than in separate tables.
 */
using Melteria.Masterdata.Branch;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Melteria.Masterdata.EntityFrameworkCore;

/// <summary>A branch keeps its location, coverage and copied lists as JSON columns of its row.</summary>
public class BranchConfiguration : IEntityTypeConfiguration<BranchEntity>
{
    public void Configure(EntityTypeBuilder<BranchEntity> builder)
    {
        builder.OwnsOne(x => x.MapsLocation, b => b.ToJson());
        builder.OwnsOne(x => x.DefaultCoverage, b => b.ToJson());
        builder.OwnsMany(x => x.ResponsiblePersonals, b => b.ToJson());
        // EF reads and writes the responsible-personal list through the field responsiblePersonal
        // instead of the ResponsiblePersonals property.
        builder.Navigation(x => x.ResponsiblePersonals).HasField("responsiblePersonal");
        builder.OwnsMany(x => x.AdditionalInfo, b => b.ToJson());
        builder.OwnsMany(x => x.PacsRouterRealIPs, b => b.ToJson());
        builder.OwnsMany(x => x.PacsRouterLocalIPs, b => b.ToJson());
        builder.OwnsMany(x => x.WorkingTimes, b => b.ToJson());
    }
}
