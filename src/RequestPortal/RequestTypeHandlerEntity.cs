/*
 * Defines a tenant-scoped, fully audited aggregate that ties a named handler setup to one branch
 * and one request type, and builds its list of handler values from the creation arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melteria.Masterdata.Args.RequestHandlers;
using Melteria.Masterdata.Enums;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace Melteria.Masterdata.RequestPortal;

public class RequestTypeHandlerEntity :
    FullAuditedAggregateRoot<Guid>,
    IMultiTenant
{
    public Guid? TenantId { get; internal set; }
    public string Name { get; internal set; }
    public RequestHandlerTypeEnum RequestHandlerType { get; internal set; }
    public Guid BranchId { get; internal set; }
    public RequestTypeEnum RequestType { get; internal set; }
    public ICollection<RequestHandlerValueObject> requestHandlerValueObject { get; internal set; }
    private RequestTypeHandlerEntity(Guid id) : base(id)
    {
    }
    /// <summary>
    /// Each handler value is stamped with args.Id as its request type id, so every entry points
    /// back at this entity. When the handler argument list is null, the collection stays null
    /// rather than empty. TenantId is not assigned here.
    /// </summary>
    public static RequestTypeHandlerEntity Create(CreateUpdateRequestTypeHandlerArgs args)
    {
        return new RequestTypeHandlerEntity(args.Id)
        {
            Id = args.Id,
            Name = args.Name,
            RequestHandlerType = args.RequestHandlerType,
            requestHandlerValueObject = args.RequestHandlerValueObjectArgs?.Select(x => RequestHandlerValueObject.Create(args.Id, x.HandlerId, x.HandlerName)).ToList(),
            BranchId = args.BranchId,
            RequestType = args.RequestType
        };
    }
}
