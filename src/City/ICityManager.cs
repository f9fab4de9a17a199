/*
 * Declares city domain operations: list lookups by state or country, a state-scoped queryable with
 * an optional name filter, and batch name refreshes keyed by a state or country id.
 */
namespace Melteria.Masterdata.City;
public interface ICityManager : IDomainService, ITransientDependency
{
    Task<Result<CityEntity>> GetAsync(Guid id);
    Task<Result<List<CityEntity>>> GetAllByStateIdAsync(Guid id);
    Task<Result<List<CityEntity>>> GetAllByCountryIdAsync(Guid id);
    Task<Result<IQueryable<CityEntity>>> GetQueryableByStateIdAsync(Guid stateId, string? cityName = null);
    Task<Result<CityEntity>> CreateAsync(CityEntity entity);
    Task<Result<CityEntity>> UpdateAsync(CityEntity entity, string? cityName = null);
    Task<Result> UpdateCitiesStateNameAsync(Guid id, string name);
    Task<Result> UpdateCitiesCountryNameAsync(Guid id, string name);
    Task<Result> DeleteAsync(Guid id);
}
