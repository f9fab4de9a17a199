/*
 * Names a branch by both id and code, with the additional-info values given for it; the list
 * defaults to empty rather than null.
 */
using System;
using System.Collections.Generic;
using Melteria.Masterdata.Args.AdditionalInfo;

namespace Melteria.Masterdata.Args.Branch;

public class AddAdditionalInfoToBranchArgs
{
    public Guid BranchId { get; set; }
    public string BranchCode { get; set; }
    public List<AdditionalInfoValueObjectArgs> AdditionalInfo { get; set; } = [];
}
