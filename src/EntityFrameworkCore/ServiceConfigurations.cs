using Melteria.Masterdata.Service;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Melteria.Masterdata.EntityFrameworkCore;

/// <summary>
/// A service keeps its classification and group copies as owned columns and its body parts and
/// required services as JSON collections. The classification and the descriptive texts are optional.
/// </summary>
public class ServiceConfiguration : IEntityTypeConfiguration<ServiceEntity>
{
    public void Configure(EntityTypeBuilder<ServiceEntity> builder)
    {
        foreach (var text in new[] { "SecondaryLanguageName", "Description", "Preparation", "Warning", "ERPCode", "TAXCode" })
        {
            builder.Property(text).IsRequired(false);
        }
        builder.OwnsOne(x => x.Classification);
        builder.Navigation(x => x.Classification).IsRequired(false);
        builder.OwnsOne(x => x.ServiceGroup);
        builder.OwnsMany(x => x.BodyParts, b => b.ToJson());
        builder.OwnsMany(x => x.AdditionalRequiredServices, b => b.ToJson());
    }
}
