/*
 * Maps modalities, modality groups, modality-service links, the two schedule types and rooms.
 * Copies of a group, branch, room, modality or service are owned types stored as columns of the
 * owner's row. The modality, modality-service and room repositories rewrite these copies when the
 * source changes. A room's working times and performing physicians go to tables of their own.
 */
using Melteria.Masterdata.Modality;
using Melteria.Masterdata.ModalityGroup;
using Melteria.Masterdata.ModalityPerformerSchedule;
using Melteria.Masterdata.ModalityProcedureSchedule;
using Melteria.Masterdata.ModalityService;
using Melteria.Masterdata.Room;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Melteria.Masterdata.EntityFrameworkCore;

/// <summary>Modalities, their groups, service links and schedules, and rooms.</summary>
public class ModalityConfiguration :
    IEntityTypeConfiguration<ModalityEntity>, IEntityTypeConfiguration<ModalityGroupEntity>,
    IEntityTypeConfiguration<ModalityServiceEntity>, IEntityTypeConfiguration<ModalityPerformerScheduleEntity>,
    IEntityTypeConfiguration<ModalityProcedureScheduleEntity>, IEntityTypeConfiguration<RoomEntity>
{
    public void Configure(EntityTypeBuilder<ModalityEntity> builder)
    {
        // Each copy becomes columns of the modality row. EfCoreModalityRepository checks Room for
        // null before reading it.
        builder.OwnsOne(x => x.Group);
        builder.OwnsOne(x => x.Branch);
        builder.OwnsOne(x => x.Room);
        builder.OwnsOne(x => x.modalityQuestionerValueObject);
    }

    /// <summary>
    /// Groups and both schedule types use the default mapping.
    /// </summary>
    public void Configure(EntityTypeBuilder<ModalityGroupEntity> builder) { }

    /// <summary>The copies' own Id is an ordinary column; their key is the owner's.</summary>
    public void Configure(EntityTypeBuilder<ModalityServiceEntity> builder)
    {
        // The modality and service copies sit in the link row, so links are found by either copy's
        // Id without a join.
        builder.OwnsOne(x => x.Modality);
        builder.OwnsOne(x => x.Service);
    }

    public void Configure(EntityTypeBuilder<ModalityPerformerScheduleEntity> builder) { }

    public void Configure(EntityTypeBuilder<ModalityProcedureScheduleEntity> builder) { }

    /// <summary>Working times and physicians are rows of their own tables, keyed by a shadow Id.</summary>
    public void Configure(EntityTypeBuilder<RoomEntity> builder)
    {
        builder.OwnsOne(x => x.Branch);
        // OwnsMany puts each working time in a separate row of its own table, linked to its room.
        builder.OwnsMany(x => x.WorkingTimes, b =>
        {
            b.ToTable(MasterdataDbProperties.DbTablePrefix + "RoomWorkingTime", MasterdataDbProperties.DbSchema);
            // The Id is a shadow int that is not on the class, so two equal working times still
            // get distinct keys.
            b.Property<int>("Id");
            b.HasKey("Id");
        });
        builder.OwnsMany(x => x.PerformingPhysicians, b =>
        {
            b.ToTable(MasterdataDbProperties.DbTablePrefix + "RoomPerformingPhysician", MasterdataDbProperties.DbSchema);
            b.Property<int>("Id");
            b.HasKey("Id");
        });
    }
}
