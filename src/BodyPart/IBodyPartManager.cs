/*
 * Declares body part domain operations: single get, filtered query, create, update and delete.
 * Both GetQueryableAsync and GetAllQueryableAsync are exposed, so callers pick between two base
 * queries.
 */
using Melteria.Masterdata.Args.BodyPart;

namespace Melteria.Masterdata.BodyPart;
public interface IBodyPartManager : IDomainService, ITransientDependency
{
    Task<Result<BodyPartEntity>> GetAsync(Guid id);
    Task<Result<IQueryable<BodyPartEntity>>> CreateFilteredQuery(BodyPartCreateFilteredQueryArgs args);
    Task<Result<IQueryable<BodyPartEntity>>> GetQueryableAsync();
    Task<Result<IQueryable<BodyPartEntity>>> GetAllQueryableAsync();
    Task<Result<BodyPartEntity>> CreateAsync(BodyPartEntity entity);
    Task<Result<BodyPartEntity>> UpdateAsync(BodyPartEntity entity, UpdateBodyPartArgs args);
    Task<Result> DeleteAsync(Guid id);
}
