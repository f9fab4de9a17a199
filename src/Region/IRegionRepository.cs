/*
 * Extends the generic region repository with three updates, each taking an id and a name, that
 * return a query of region entities instead of a bare Task.
 */
using System;
using System.Linq;
using Volo.Abp.Domain.Repositories;

namespace Melteria.Masterdata.Region;

public interface IRegionRepository : IRepository<RegionEntity, Guid>
{
    System.Threading.Tasks.Task<IQueryable<RegionEntity>> UpdateRegionCountryAsync(Guid id, string name);

    System.Threading.Tasks.Task<IQueryable<RegionEntity>> UpdateRegionStateAsync(Guid id, string name);

    System.Threading.Tasks.Task<IQueryable<RegionEntity>> UpdateRegionCityAsync(Guid id, string name);
}
