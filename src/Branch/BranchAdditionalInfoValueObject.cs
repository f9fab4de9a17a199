/*
 * Holds one additional-info entry for a branch, pairing the branch's id and code with an info
 * type, its value, a validation pattern and an obligatoriness setting. Code outside the class
 * builds instances only through Create, and GetAtomicValues lists the components used when two
 * instances are compared by value.
 */
using Melteria.Masterdata.Enums;
using Melteria.Masterdata.Shared;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Melteria.Masterdata.Branch;


public sealed class BranchAdditionalInfoValueObject : AdditionalInfoValueObject
{
    public Guid BranchId { get; internal set; }
    public string BranchCode { get; internal set; }

    private BranchAdditionalInfoValueObject() : base()
    {

    }


    /// <summary>
    /// No argument is checked: nulls and empty strings are stored as given, and the nullable value
    /// and regex may stay null.
    /// </summary>
    public static BranchAdditionalInfoValueObject Create(Guid branchId, string branchCode, Guid additionalInfoTypeId, 
        string additionalInfoTypeName, string? additionalInfoValue, string? validationRegex,
         ObligatorinessEnum obligatoriness)
    {
        return new()
        {
            BranchId = branchId,
            BranchCode = branchCode,
            AdditionalInfoTypeId = additionalInfoTypeId,
            AdditionalInfoTypeName = additionalInfoTypeName,
            AdditionalInfoValue = additionalInfoValue,
            ValidationRegex = validationRegex,
            Obligatoriness = obligatoriness
        };

    }

    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return BranchId;
        yield return BranchCode;
        yield return AdditionalInfoTypeId;
        yield return AdditionalInfoTypeName;
        yield return AdditionalInfoValue;
        yield return Obligatoriness;
    }
}
