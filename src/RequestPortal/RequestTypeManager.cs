/*
 * Domain service for request type handler entities, each with a handler type and a list of handler
 * value objects. It inserts and updates entities, builds queries filtered by handler type and
 * handler id, deletes after an existence check, and turns lookup exceptions into failed Results. A
 * failure carries either localized code 411 or the raw exception message.
 */
using Melteria.Masterdata.Args.RequestHandlers;
using FluentResults;
using Melteria.Masterdata.Localization;
using Microsoft.Extensions.Localization;
using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;

namespace Melteria.Masterdata.RequestPortal;
public class RequestTypeManager : DomainService, IRequestTypeManager
{
    private readonly IRepository<RequestTypeHandlerEntity, Guid> Repository;
    private IStringLocalizer<MasterdataResource> Localizer;
    public RequestTypeManager(IStringLocalizer<MasterdataResource> localizer, IRepository<RequestTypeHandlerEntity, Guid> repository)
    {
        Repository = repository;
        Localizer = localizer;
    }

    public async Task<Result<RequestTypeHandlerEntity>> CreateAsync(RequestTypeHandlerEntity entity)
    {
        // Passing true as autoSave saves changes right away, so the returned entity has already
        // been written when the call returns.
        return Result.Ok(await Repository.InsertAsync(entity, true));
    }

    /// <summary>
    /// Wraps CreateFilteredQueryAsync in Ok; the query has not run yet, so no database error can
    /// surface at this point.
    /// </summary>
    public async Task<Result<IQueryable<RequestTypeHandlerEntity>>> CreateFilteredQuery(RequestTypeCreateFilteredQueryArgs args)
    {
        return Result.Ok(await CreateFilteredQueryAsync(args));
    }
    public async Task<IQueryable<RequestTypeHandlerEntity>> CreateFilteredQueryAsync(RequestTypeCreateFilteredQueryArgs args)
    {
        // The handler type filter is always applied; handler id narrows the query only when
        // supplied, so null means "any".
        return (await Repository.GetQueryableAsync()).Where(a => a.RequestHandlerType == args.RequestHandlerType)
            .WhereIf(args.HandlerId != null, a => a.requestHandlerValueObject.Any(y => y.HandlerId == args.HandlerId));

    }

    public async Task<Result> DeleteAsync(Guid id)
    {
        if (!await Repository.AnyAsync(a => a.Id == id))
        {
            // Looks up the id first, so a missing entity gives localized failure 411 instead of a
            // silent delete.
            return Result.Fail(Localizer["ErrorCode:Masterdata:411", "Request ", id]);
        }
        await Repository.DeleteAsync(id);
        return Result.Ok();
    }

    public async Task<Result<RequestTypeHandlerEntity>> GetAsync(Guid id)
    {
        // Any exception from the lookup, including a missing id, is returned as a failed Result
        // holding only the exception message.
        try
        {
            return Result.Ok(await Repository.GetAsync(id));
        }
        catch (Exception ex)
        {
            return Result.Fail(ex.Message);
        }
    }

    public async Task<Result<RequestTypeHandlerEntity>> Update(RequestTypeHandlerEntity entity, CreateUpdateRequestTypeHandlerArgs input)
    {
        entity.Name = input.Name;
        entity.RequestHandlerType = input.RequestHandlerType;
        // Replaces the whole handler list rather than merging with it, and each new value object
        // gets the entity's id. If the input list is null, the collection is set to null.
        entity.requestHandlerValueObject = input.RequestHandlerValueObjectArgs?.Select(x => RequestHandlerValueObject.Create(entity.Id, x.HandlerId, x.HandlerName)).ToList();
        return Result.Ok(await Repository.UpdateAsync(entity));
    }
}
