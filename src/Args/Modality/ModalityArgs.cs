/*
 * Argument shapes for modalities. Create takes the modality's settings with copies of its group
 * and branch, and optionally a room and a questionnaire file. Update makes every member nullable.
 * The filter narrows by room, and the last shape names a branch or room to refresh.
 */
using System;
using Melteria.Masterdata.Args.Shared;
using Melteria.Masterdata.Modality;

namespace Melteria.Masterdata.Args.Modality;

public class CreateModalityArgs
{
    public Guid Id { get; set; }
    public string Code { get; set; }
    public string Name { get; set; }
    public bool IsActive { get; set; }
    public string? CommonName { get; set; }
    /// <summary>Only Id and Name are copied.</summary>
    public ValueObjectArgs Group { get; set; }
    /// <summary>
    /// A plain room number, kept apart from the optional Room copy below; nothing here ties the two
    /// together.
    /// </summary>
    public int RoomNumber { get; set; }
    public decimal PatientMaxWeight { get; set; }
    public decimal PatientMaxWaistSize { get; set; }
    /// <summary>
    /// AE title, port and IP form the device's DICOM network address. All three are strings, so
    /// this type does not check the port as a number.
    /// </summary>
    public string? AEtitle { get; set; }
    public string? PORT { get; set; }
    public string? IP { get; set; }
    public string? Location { get; set; }
    public bool AllowDicomStore { get; set; }
    public bool AllowWorklist { get; set; }
    public bool ExculdeForReporting { get; set; }
    public string? NotesAndRestrictions { get; set; }
    public bool IsScheduleActive { get; set; }
    public bool AllowMixedScheduleReservation { get; set; }
    public ModalityQuestionerArgs? modalityQuestionerValueObject { get; set; }
    public ValueObjectArgs? Room { get; set; }
    /// <summary>
    /// Declared non-nullable on create, whereas the update shape makes it nullable.
    /// </summary>
    public ValueObjectArgs Branch { get; set; }
}

/// <summary>A null member keeps the current value, except Room and the questionnaire, which a null clears.</summary>
public class UpdateModalityArgs
{
    public string? Code { get; set; }
    public string? Name { get; set; }
    public bool? IsActive { get; set; }
    public string? CommonName { get; set; }
    public ValueObjectArgs? Group { get; set; }
    public int? RoomNumber { get; set; }
    public decimal? PatientMaxWeight { get; set; }
    public decimal? PatientMaxWaistSize { get; set; }
    public string? AEtitle { get; set; }
    public string? PORT { get; set; }
    public string? IP { get; set; }
    public string? Location { get; set; }
    public bool? AllowDicomStore { get; set; }
    public bool? AllowWorklist { get; set; }
    public bool? ExculdeForReporting { get; set; }
    public string? NotesAndRestrictions { get; set; }
    public bool? IsScheduleActive { get; set; }
    public bool? AllowMixedScheduleReservation { get; set; }
    public ModalityQuestionerArgs? modalityQuestionerValueObject { get; set; }
    public ValueObjectArgs? Room { get; set; }
    public ValueObjectArgs? Branch { get; set; }
}

/// <summary>
/// The questionnaire file as copied onto a modality: its FileId together with the file's name and
/// path.
/// </summary>
public class ModalityQuestionerArgs
{
    public Guid FileId { get; set; }
    public string FileName { get; set; }
    public string FilePath { get; set; }
}

public class ModalityCreateFilteredQueryArgs
{
    /// <summary>Null, or a room with Guid.Empty id, means no room filter.</summary>
    public ModalityRoomValueObject? modalityRoom { get; set; }
}

/// <summary>The branch or room whose copy on modalities is refreshed.</summary>
public class ModalityValueObjectArgs : ValueObjectArgs;
