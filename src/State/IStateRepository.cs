/*
 * Extends the ABP generic state repository with one method taking an id and a country name.
 */
using Melteria.Masterdata.State;
using Volo.Abp.Domain.Repositories;

namespace Melteria.Masterdata.State;

public interface IStateRepository : IRepository<StateEntity, Guid>
{
    Task UpdateStateCountryAsync(Guid id, string name);
}
