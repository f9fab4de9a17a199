/*
 * A snapshot of a service's identifying details, held inside a modality–service link and compared
 * by value rather than by reference.
 */
using Melteria.Masterdata.Args.ModalityService;
using Melteria.Masterdata.Enums;
using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.ModalityService;

#region

 

#endregion

public class ModalityServiceValueObject : ValueObject
{
    #region Properties

    public Guid Id { get; internal set; }
    public string Code { get; internal set; }
    public string Name { get; internal set; }
    public string? SecondaryLanguageName { get; internal set; }
    public GenderEnum ExamGender { get; internal set; }

    #endregion

    #region Methods

    private ModalityServiceValueObject()
    {
    }

    /// <summary>
    /// Copies each field from args unchanged; SecondaryLanguageName may be null.
    /// </summary>
    public static ModalityServiceValueObject Create(ModalityServiceValueObjectArgs args)
    {
        return new ModalityServiceValueObject()
        {
            Id = args.Id,
            Code = args.Code,
            Name = args.Name,
            ExamGender = args.ExamGender,
            SecondaryLanguageName = args.SecondaryLanguageName,
        };
    }

    /// <summary>
    /// Equality uses Id, Code, Name and ExamGender only, so two snapshots that differ only in
    /// SecondaryLanguageName compare equal.
    /// </summary>
    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return Id;
        yield return Code;
        yield return Name;
        yield return ExamGender;
    }

    #endregion
}
