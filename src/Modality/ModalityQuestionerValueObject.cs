/*
 * Value object holding a modality's questioner file reference as id, name and path. It is built
 * through Create and compared by those three values in order.
 */
using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.Modality;

public class ModalityQuestionerValueObject : ValueObject
{
    public Guid FileId { get; internal set; }

    public string FileName { get; internal set; }

    public string FilePath { get; internal set; }

    /// <summary>
    /// The right-hand FilePath is the method parameter, which shadows the property inside the
    /// initializer.
    /// </summary>
    public static ModalityQuestionerValueObject
        Create(Guid fileId, string fileName,string FilePath) =>
        new()
        {
            FileId = fileId,
            FileName = fileName,
            FilePath = FilePath
        };

    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return FileId;
        yield return FileName;
        yield return FilePath;
    }
}
