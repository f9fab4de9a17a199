/*
 * Declares the account-setting domain operations as an ABP domain service registered with
 * transient lifetime; DeleteAsync returns a bare Result, while the other operations wrap an entity
 * or queryable.
 */
using FluentResults;
using Melteria.Masterdata.Args.AccSetting;

namespace Melteria.Masterdata.AccSetting;

public interface IAccSettingManager : IDomainService, ITransientDependency
{
    Task<Result<AccSettingEntity>> GetAsync(Guid id);
    Task<Result<IQueryable<AccSettingEntity>>> CreateFilteredQuery(
        AccSettingCreateFilteredQueryArgs args);
    Task<Result<IQueryable<AccSettingEntity>>> GetQueryableAsync();
    Task<Result<AccSettingEntity>> CreateAsync(AccSettingEntity entity);
    Task<Result<AccSettingEntity>> UpdateAsync(AccSettingEntity entity, UpdateAccSettingArgs input);
    Task<Result> DeleteAsync(Guid id);
}
