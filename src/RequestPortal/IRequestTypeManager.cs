/*
 * A domain-service contract for request type handlers, registered as transient through ABP's
 * ITransientDependency marker. It declares create, get, delete, a filtered query and an update,
 * each returning a FluentResults Result.
 */
using FluentResults;
using Melteria.Masterdata.Args.RequestHandlers;
using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Services;

namespace Melteria.Masterdata.RequestPortal;

public interface IRequestTypeManager : IDomainService, ITransientDependency
{
    Task<Result<RequestTypeHandlerEntity>> CreateAsync(RequestTypeHandlerEntity entity);

    Task<Result> DeleteAsync(Guid id);
    Task<Result<RequestTypeHandlerEntity>> GetAsync(Guid id);

    Task<Result<IQueryable<RequestTypeHandlerEntity>>> CreateFilteredQuery(RequestTypeCreateFilteredQueryArgs args);

    Task<Result<RequestTypeHandlerEntity>> Update(RequestTypeHandlerEntity entity, CreateUpdateRequestTypeHandlerArgs input);
}
