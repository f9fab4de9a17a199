/*
 * Maps the catalogue lookup entities: category, provider category, classification, body part,
 * service group, service type and service price. Only the service group has explicit settings.
 */
using Melteria.Masterdata.BodyPart;
using Melteria.Masterdata.Category;
using Melteria.Masterdata.Classification;
using Melteria.Masterdata.ProviderCategory;
using Melteria.Masterdata.ServiceGroup;
using Melteria.Masterdata.ServicePrice;
using Melteria.Masterdata.ServiceType;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Melteria.Masterdata.EntityFrameworkCore;

/// <summary>The catalogue lookups hold scalar columns only.</summary>
public class CatalogueConfiguration :
    IEntityTypeConfiguration<CategoryEntity>, IEntityTypeConfiguration<ProviderCategoryEntity>,
    IEntityTypeConfiguration<ClassificationEntity>, IEntityTypeConfiguration<BodyPartEntity>,
    IEntityTypeConfiguration<ServiceGroupEntity>, IEntityTypeConfiguration<ServiceTypeEntity>,
    IEntityTypeConfiguration<ServicePriceEntity>
{
    /// <summary>
    /// These empty bodies add no settings, so these entities are mapped by EF Core's conventions
    /// alone.
    /// </summary>
    public void Configure(EntityTypeBuilder<CategoryEntity> builder) { }
    public void Configure(EntityTypeBuilder<ProviderCategoryEntity> builder) { }
    public void Configure(EntityTypeBuilder<ClassificationEntity> builder) { }
    public void Configure(EntityTypeBuilder<BodyPartEntity> builder) { }
    public void Configure(EntityTypeBuilder<ServiceTypeEntity> builder) { }
    public void Configure(EntityTypeBuilder<ServicePriceEntity> builder) { }

    /// <summary>The secondary name and description are optional, as for the other lookups.</summary>
    public void Configure(EntityTypeBuilder<ServiceGroupEntity> builder)
    {
        // Marks both columns as not required, so a service group with no secondary language name
        // or description can still be saved.
        builder.Property(x => x.SecondaryLanguageName).IsRequired(false);
        builder.Property(x => x.Description).IsRequired(false);
    }
}
