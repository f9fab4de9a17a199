/*
 * Declares category domain operations behind a transiently registered domain service, with
 * filtering driven by CategoryCreateFilteredQueryArgs and every call returning a FluentResults
 * result.
 */
using Melteria.Masterdata.Args.Category;

namespace Melteria.Masterdata.Category;
public interface ICategoryManager : IDomainService, ITransientDependency
{
    Task<Result<CategoryEntity>> GetAsync(Guid id);
    Task<Result<IQueryable<CategoryEntity>>> CreateFilteredQuery(CategoryCreateFilteredQueryArgs args);
    Task<Result<IQueryable<CategoryEntity>>> GetQueryableAsync();
    Task<Result<CategoryEntity>> CreateAsync(CategoryEntity entity);
    Task<Result<CategoryEntity>> UpdateAsync(CategoryEntity entity, UpdateCategoryArgs args);
    Task<Result> DeleteAsync(Guid id);
}
