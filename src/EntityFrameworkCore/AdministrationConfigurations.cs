using Melteria.Masterdata.AccSetting;
using Melteria.Masterdata.AdditionalInfo;
using Melteria.Masterdata.AdditionalInfoType;
using Melteria.Masterdata.CrossTenentProvider;
using Melteria.Masterdata.Files;
using Melteria.Masterdata.RequestPortal;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Melteria.Masterdata.EntityFrameworkCore;

/// <summary>Cross-tenant providers, files, account settings and additional-info types are scalar columns; request types and additional-info values keep value objects.</summary>
public class AdministrationConfiguration :
    IEntityTypeConfiguration<CrossTenentProviderEntity>, IEntityTypeConfiguration<FileEntity>,
    IEntityTypeConfiguration<AccSettingEntity>, IEntityTypeConfiguration<AdditionalInfoTypeEntity>,
    IEntityTypeConfiguration<RequestTypeHandlerEntity>, IEntityTypeConfiguration<AdditionalInfoEntity>
{
    public void Configure(EntityTypeBuilder<CrossTenentProviderEntity> builder) { }
    public void Configure(EntityTypeBuilder<FileEntity> builder) { }
    public void Configure(EntityTypeBuilder<AccSettingEntity> builder) { }
    public void Configure(EntityTypeBuilder<AdditionalInfoTypeEntity> builder) { }

    /// <summary>The handler list is a JSON column of the request type's row; null when no list was given.</summary>
    public void Configure(EntityTypeBuilder<RequestTypeHandlerEntity> builder)
    {
        builder.OwnsMany(x => x.requestHandlerValueObject, b => b.ToJson());
    }

    /// <summary>
    /// The copy of the type is an owned type in the value's row, tracked like an entity, so the
    /// changes the manager makes to it in place are saved. A type may have no regex.
    /// </summary>
    public void Configure(EntityTypeBuilder<AdditionalInfoEntity> builder)
    {
        builder.OwnsOne(x => x.AdditionalInfoType, b => b.Property(x => x.ValidationRegex).IsRequired(false));
        builder.Navigation(x => x.AdditionalInfoType).IsRequired();
    }
}
