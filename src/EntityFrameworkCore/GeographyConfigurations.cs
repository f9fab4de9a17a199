/*
 * Maps the geography and people-lookup entities; ApplyConfigurationsFromAssembly in
 * MasterdataDbContext picks them up, and the same context names their tables. Each lower geography
 * level stores its parents' copies as owned columns of its own row, so a rename must be pushed
 * down by the repositories.
 */
using Melteria.Masterdata.City;
using Melteria.Masterdata.Country;
using Melteria.Masterdata.Currency;
using Melteria.Masterdata.IdentityType;
using Melteria.Masterdata.Nationality;
using Melteria.Masterdata.Region;
using Melteria.Masterdata.State;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Melteria.Masterdata.EntityFrameworkCore;

/// <summary>
/// The address chain: each level keeps copies of its parents' ids and names as owned columns.
/// </summary>
public class GeographyConfiguration :
    IEntityTypeConfiguration<CountryEntity>, IEntityTypeConfiguration<StateEntity>,
    IEntityTypeConfiguration<CityEntity>, IEntityTypeConfiguration<RegionEntity>
{
    /// <summary>
    /// Country is the top of the chain and owns nothing, so the conventions suffice.
    /// </summary>
    public void Configure(EntityTypeBuilder<CountryEntity> builder) { }

    public void Configure(EntityTypeBuilder<StateEntity> builder) => builder.OwnsOne(x => x.Country);

    public void Configure(EntityTypeBuilder<CityEntity> builder)
    {
        builder.OwnsOne(x => x.Country);
        builder.OwnsOne(x => x.State);
    }

    /// <summary>
    /// Region keeps all three parents, so EfCoreRegionRepository rewrites a rename at each of these
    /// levels.
    /// </summary>
    public void Configure(EntityTypeBuilder<RegionEntity> builder)
    {
        builder.OwnsOne(x => x.City);
        builder.OwnsOne(x => x.State);
        builder.OwnsOne(x => x.Country);
    }
}

/// <summary>
/// These lookups own nothing and are mapped by convention alone.
/// </summary>
public class PeopleLookupConfiguration :
    IEntityTypeConfiguration<NationalityEntity>, IEntityTypeConfiguration<IdentityTypeEntity>,
    IEntityTypeConfiguration<CurrencyEntity>
{
    public void Configure(EntityTypeBuilder<NationalityEntity> builder) { }
    public void Configure(EntityTypeBuilder<IdentityTypeEntity> builder) { }
    public void Configure(EntityTypeBuilder<CurrencyEntity> builder) { }
}
