/*
 * Extends the generic city repository with two async update operations, each taking an id and a
 * name string.
 */
using Melteria.Masterdata.Args.AdditionalInfo;
using System;
using Volo.Abp.Domain.Repositories;

namespace Melteria.Masterdata.City;
public interface ICityRepository : IRepository<CityEntity, Guid>
{
    System.Threading.Tasks.Task UpdateCityCountryAsync(Guid id, string name);

    System.Threading.Tasks.Task UpdateCityStateAsync(Guid id, string name);
}
