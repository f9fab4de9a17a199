/*
 * Extends the generic provider repository with an additional-info update keyed by id and an
 * args-based address update.
 */
using Melteria.Masterdata.Args.AdditionalInfo;
using Melteria.Masterdata.Args.Provider;
using System;
using Volo.Abp.Domain.Repositories;

namespace Melteria.Masterdata.Provider;

public interface IProviderRepository : IRepository<ProviderEntity, Guid>
{
    System.Threading.Tasks.Task UpdateProviderAdditionalInfoAsync(Guid id, UpdateAdditionalInfoValueObjectArgs args);

    System.Threading.Tasks.Task UpdateProviderAddressAsync(UpdateProviderAdressArgs args);
}
