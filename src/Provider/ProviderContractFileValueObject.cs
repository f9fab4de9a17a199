using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.Provider;

/// <summary>
/// This entity used to store provider contract file data
/// </summary>
public class ProviderContractFileValueObject : ValueObject
{
    /// <summary>
    /// reference to file ID
    /// </summary>
    public Guid FileId { get; internal set; }
    /// <summary>
    /// File name
    /// </summary>
    public string FileName { get; internal set; }
    /// <summary>
    /// The file id and name are stored as given.
    /// </summary>
    public static ProviderContractFileValueObject Create(Guid fileId, string fileName)
    {        
        return new ProviderContractFileValueObject
        {
            FileId = fileId,
            FileName = fileName,
        };
    }
    /// <summary>
    /// Equality needs both the same file id and the same file name.
    /// </summary>
    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return FileId;
        yield return FileName;        
    }
}
