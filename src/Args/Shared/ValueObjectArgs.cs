using System;

namespace Melteria.Masterdata.Args.Shared;

/// <summary>
/// The id, code and name of a record whose copy another entity keeps.
/// </summary>
public class ValueObjectArgs
{
    public Guid Id { get; set; }
    public string Code { get; set; }
    public string Name { get; set; }
}
