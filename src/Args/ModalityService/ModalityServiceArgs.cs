/*
 * Create and update shapes for a link between a modality and a service, each side held as a copy.
 * Updates cover only the active flag, suspension notes and time consumed.
 */
using System;
using Melteria.Masterdata.Enums;

namespace Melteria.Masterdata.Args.ModalityService;

public class CreateModalityServiceArgs
{
    public Guid Id { get; set; }
    public ModalityServiceModalityValueObjectArgs Modality { get; set; }
    public ModalityServiceValueObjectArgs Service { get; set; }
    public bool Active { get; set; }
    public string? SuspensionNotes { get; set; }
    public decimal TimeConsumed { get; set; }
}

public class UpdateModalityServiceArgs
{
    /// <summary>
    /// All three are non-nullable and the copies are absent. An update therefore always supplies
    /// all three and has no way to name another modality or service.
    /// </summary>
    public bool Active { get; set; }
    public string? SuspensionNotes { get; set; }
    public decimal TimeConsumed { get; set; }
}

/// <summary>The service data copied onto modality service links.</summary>
public class ModalityServiceValueObjectArgs
{
    public Guid Id { get; set; }
    public string Code { get; set; }
    public string Name { get; set; }
    public GenderEnum ExamGender { get; set; }
    public string? SecondaryLanguageName { get; set; }
}

/// <summary>The modality data copied onto modality service links.</summary>
public class ModalityServiceModalityValueObjectArgs
{
    public Guid Id { get; set; }
    public string Code { get; set; }
    public string Name { get; set; }
    public decimal PatientMaxWeight { get; set; }
}
