/*
 * A snapshot of a modality's identity and patient weight limit, held inside a modality–service
 * link and compared by value.
 */
using Melteria.Masterdata.Args.ModalityService;
using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.ModalityService;

#region

 

#endregion

public class ModalityValueObject : ValueObject
{
    #region Properties

    public Guid Id { get; internal set; }
    public string Code { get; internal set; }
    public string Name { get; internal set; }
    public decimal PatientMaxWeight { get; internal set; }

    #endregion

    #region Methods

    private ModalityValueObject()
    {
    }

    /// <summary>
    /// Copies args field by field with no checks.
    /// </summary>
    public static ModalityValueObject Create(ModalityServiceModalityValueObjectArgs args)
    {
        return new ModalityValueObject()
        {
            Id = args.Id,
            Code = args.Code,
            Name = args.Name,
            PatientMaxWeight = args.PatientMaxWeight,
        };
    }

    /// <summary>
    /// PatientMaxWeight is left out, so snapshots that differ only in weight limit, e.g. 150 and
    /// 200, compare equal.
    /// </summary>
    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return Id;
        yield return Code;
        yield return Name;
    }

    #endregion
}
