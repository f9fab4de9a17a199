/*
 * Declares country domain operations; filtering and updating take only an optional name instead of
 * an args object.
 */
namespace Melteria.Masterdata.Country;

public interface ICountryManager : IDomainService, ITransientDependency
{
    Task<Result<CountryEntity>> GetAsync(Guid id);
    Task<Result<IQueryable<CountryEntity>>> CreateFilteredQuery(string? name = null);
    Task<Result<IQueryable<CountryEntity>>> GetQueryableAsync();
    Task<Result<CountryEntity>> CreateAsync(CountryEntity entity);
    Task<Result<CountryEntity>> UpdateAsync(CountryEntity entity, string? countryName = null);
    Task<Result> DeleteAsync(Guid id);
}
