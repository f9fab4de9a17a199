/*
 * Holds one handler assigned to a request type as a value that is compared on all three fields.
 * The constructor is private, so code outside the class builds instances through Create.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Values;

namespace Melteria.Masterdata.RequestPortal;

public class RequestHandlerValueObject : ValueObject

{
    public Guid RequestTypeId { get; internal set; }
    public Guid HandlerId { get; internal set; }
    public string HandlerName { get; internal set; }

    private RequestHandlerValueObject()
    {
    }
    public static RequestHandlerValueObject Create(Guid RequestTypeId, Guid HandlerId, string HandlerName)
    {
        return new RequestHandlerValueObject
        {
            RequestTypeId = RequestTypeId,
            HandlerId = HandlerId,
            HandlerName = HandlerName
        };
    }

    /// <summary>
    /// Equality and hash code come from these values in this order. Two handlers match only when
    /// the type id, the handler id and the name all match.
    /// </summary>
    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return RequestTypeId;
        yield return HandlerId;
        yield return HandlerName;
    }
}
