/*
 * Builds the modality aggregate in one step from CreateModalityArgs, turning nested argument
 * objects into value objects (group, branch, optional room and questioner file). Every property
 * has an internal setter, so only code in the same assembly can change a modality after Create.
 * The entity is tenant-scoped through IMultiTenant and carries full audit fields from its base
 * class.
 */
using Melteria.Masterdata.Args.Modality;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace Melteria.Masterdata.Modality
{
    public class ModalityEntity : FullAuditedAggregateRoot<Guid>, IMultiTenant
    {
        /// <summary>
        /// Create does not assign this, so it stays null unless set later by code in the same
        /// assembly.
        /// </summary>
        public Guid? TenantId { get; internal set; }
        public string Code { get; internal set; }
        public string Name { get; internal set; }
        public string? CommonName { get; internal set; }
        /// <summary>
        /// Always built from args.Group, so a CreateModalityArgs without Group fails in Create with
        /// a null reference.
        /// </summary>
        public ModalityGroupValueObject Group { get; internal set; }
        public int RoomNumber { get; internal set; }
        public decimal PatientMaxWeight { get; internal set; }
        public decimal PatientMaxWaistSize { get; internal set; }
        public string? AEtitle { get; internal set; }
        public string? PORT { get; internal set; }
        public string? IP { get; internal set; }
        public string? Location { get; internal set; }
        public bool IsActive { get; internal set; }
        public bool AllowDicomStore { get; internal set; }
        public bool AllowWorklist { get; internal set; }
        public bool ExculdeForReporting { get; internal set; }
        public string? NotesAndRestrictions { get; internal set; }
        public bool IsScheduleActive { get; internal set; }
        public bool AllowMixedScheduleReservation { get; internal set; }
        public ModalityRoomValueObject? Room { get; internal set; }
        /// <summary>
        /// Always built from args.Branch, whose Id, Code and Name are read directly, so args.Branch
        /// must not be null.
        /// </summary>
        public ModalityBranchValueObject Branch { get; internal set; }
        public ModalityQuestionerValueObject? modalityQuestionerValueObject { get; internal set;}

        


        /// <summary>
        /// Passing id to the base sets the aggregate Id; making it private routes all construction
        /// through Create.
        /// </summary>
        private ModalityEntity(Guid id) : base(id) { }

        /// <summary>
        /// Room and the questioner file become null when their args are null; otherwise each nested
        /// value is copied, for example the questioner keeps FileId, FileName and FilePath as
        /// given. No field is validated here.
        /// </summary>
        public static ModalityEntity Create(CreateModalityArgs args)
           => new ModalityEntity(args.Id)
           {
               Code = args.Code,
               Name = args.Name,
               IsActive = args.IsActive,
               CommonName = args.CommonName,
               Group = ModalityGroupValueObject.Create(args.Group.Id, args.Group.Name),
               RoomNumber = args.RoomNumber,
               PatientMaxWeight = args.PatientMaxWeight,
               PatientMaxWaistSize = args.PatientMaxWaistSize,
               AEtitle = args.AEtitle,
               PORT = args.PORT,
               IP = args.IP,
               Location = args.Location,
               AllowDicomStore = args.AllowDicomStore,
               AllowWorklist = args.AllowWorklist,
               ExculdeForReporting = args.ExculdeForReporting,
               NotesAndRestrictions = args.NotesAndRestrictions,
               IsScheduleActive = args.IsScheduleActive,
               AllowMixedScheduleReservation = args.AllowMixedScheduleReservation,
               modalityQuestionerValueObject = args.modalityQuestionerValueObject != null ? ModalityQuestionerValueObject.Create(args.modalityQuestionerValueObject.FileId, args.modalityQuestionerValueObject.FileName, args.modalityQuestionerValueObject.FilePath) : null,
               // ── value objects ─────────────────────────────────────────────────────
               Room = args.Room == null ? null : ModalityRoomValueObject.Create(args.Room),
               Branch = ModalityBranchValueObject.Create(args.Branch)
           };
    }
}
