using System;
using System.Collections.Generic;
using Melteria.Masterdata.Enums;

namespace Melteria.Masterdata.Args.RequestHandlers;

public class CreateUpdateRequestTypeHandlerArgs
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public RequestHandlerTypeEnum RequestHandlerType { get; set; }
    public Guid BranchId { get; set; }
    public RequestTypeEnum RequestType { get; set; }
    /// <summary>The handlers; null leaves the request type with no handler list.</summary>
    public List<RequestHandlerValueObjectArgs>? RequestHandlerValueObjectArgs { get; set; }
}

/// <summary>One handler given for a request type.</summary>
public class RequestHandlerValueObjectArgs
{
    public Guid HandlerId { get; set; }
    public string HandlerName { get; set; }
}

/// <summary>The handler type always filters; a null HandlerId means any handler.</summary>
public class RequestTypeCreateFilteredQueryArgs
{
    public RequestHandlerTypeEnum RequestHandlerType { get; set; }
    public Guid? HandlerId { get; set; }
}
