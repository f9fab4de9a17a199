/*
 * Argument shapes for a provider's details: required documents and suspend flags, extra input
 * fields with drop-down options, per-branch portal data with credentials, and additional-info
 * values. The read shapes carry long ids, which the create shapes leave out. Created options and
 * credentials point at their parent by its long id.
 */
using System;
using System.Collections.Generic;
using Melteria.Masterdata.Args.AdditionalInfo;
using Melteria.Masterdata.Enums;

namespace Melteria.Masterdata.Args.Provider;

/// <summary>A provider's documents with its three suspend flags.</summary>
public class ProviderDocumentsArgs
{
    public List<DocumentArgs> Documents { get; set; } = [];
    /// <summary>
    /// Each suspend flag is set independently of the others and of the document list.
    /// </summary>
    public bool SuspendJobOrder { get; set; }
    public bool SuspendReportingProcess { get; set; }
    public bool SuspendDeliveryProcess { get; set; }
}

public class DocumentArgs
{
    public string? Text { get; set; }
    public string? Description { get; set; }
    public bool Required { get; set; }
    public Guid? Document { get; set; }
}

public class ProviderExtraInputArgs
{
    public long Id { get; set; }
    public Guid ProviderId { get; set; }
    public string ProviderName { get; set; }
    public string FieldName { get; set; }
    public InputTypeEnum FieldType { get; set; }
    public bool IsHidden { get; set; }
    /// <summary>
    /// Defaults to empty rather than null.
    /// </summary>
    public List<DDLOptionArgs> DDLOptions { get; set; } = [];
}

public class DDLOptionArgs
{
    public long Id { get; set; }
    public long ProviderExtraInputId { get; set; }
    /// <summary>
    /// OptionId is an int separate from the option's long Id; ProviderExtraInputId links the option
    /// to its field.
    /// </summary>
    public int OptionId { get; set; }
    public string OptionValue { get; set; }
    public bool IsHidden { get; set; }
}

public class CreateProviderExtraInputArgs
{
    public Guid ProviderId { get; set; }
    public string ProviderName { get; set; }
    public string FieldName { get; set; }
    public InputTypeEnum FieldType { get; set; }
}

public class CreateDDLOptionArgs
{
    public long ProviderExtraInputId { get; set; }
    public int OptionId { get; set; }
    public string OptionValue { get; set; }
}

public class CreateProviderBranchPortaLDataArgs
{
    public Guid ProviderId { get; set; }
    public Guid BranchId { get; set; }
    public string BranchName { get; set; }
}

public class CreateBranchPortaLDataArgs
{
    /// <summary>
    /// Links the credentials to a provider-branch portal entry by that entry's long id.
    /// </summary>
    public long ProviderBranchPortalDataId { get; set; }
    public string UserName { get; set; }
    public string Password { get; set; }
}

/// <summary>The additional-info values to set on a provider; they replace its list.</summary>
public class ProviderAdditionalInfoArgs
{
    public Guid ProviderId { get; set; }
    public string ProviderCode { get; set; }
    public List<AdditionalInfoValueObjectArgs> AdditionalInfo { get; set; } = [];
}
