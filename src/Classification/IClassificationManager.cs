/*
 * Declares classification domain operations, exposing both GetQueryableAsync and
 * GetAllQueryableAsync beside filtered query, get, create, update and delete, all returning
 * FluentResults results.
 */
using Melteria.Masterdata.Args.Classification;

namespace Melteria.Masterdata.Classification;
public interface IClassificationManager : IDomainService, ITransientDependency
{
    Task<Result<ClassificationEntity>> GetAsync(Guid id);
    Task<Result<IQueryable<ClassificationEntity>>> CreateFilteredQuery(ClassificationCreateFilteredQueryArgs args);
    Task<Result<IQueryable<ClassificationEntity>>> GetQueryableAsync();
    Task<Result<IQueryable<ClassificationEntity>>> GetAllQueryableAsync();
    Task<Result<ClassificationEntity>> CreateAsync(ClassificationEntity entity);
    Task<Result<ClassificationEntity>> UpdateAsync(ClassificationEntity entity, UpdateClassificationArgs args);
    Task<Result> DeleteAsync(Guid id);
}
