/*
 * Extends the generic modality repository with two updates, each taking a ModalityValueObjectArgs
 * instance.
 */
using Melteria.Masterdata.Args.Modality;
using System;
using Volo.Abp.Domain.Repositories;

namespace Melteria.Masterdata.Modality;

public interface IModalityRepository  : IRepository<ModalityEntity, Guid>
{
    System.Threading.Tasks.Task UpdateBranchValueObjectAsync(ModalityValueObjectArgs branch);

    System.Threading.Tasks.Task UpdateRoomValueObjectAsync(ModalityValueObjectArgs room);
}
