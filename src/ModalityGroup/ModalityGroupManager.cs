/*
 * Reads modality groups through the repository and wraps results in FluentResults. GetAsync loads
 * with details and turns any exception, including a missing id, into a failed Result holding the
 * exception message; GetQueryableAsync does not catch.
 */
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;
using FluentResults;

namespace Melteria.Masterdata.ModalityGroup
{
    public class ModalityGroupManager : DomainService, IModalityGroupManager
    {


        private readonly IRepository<ModalityGroupEntity, Guid> ModalityGroupRepository;
        public ModalityGroupManager(
            IRepository<ModalityGroupEntity, Guid> modalityGroupRepository )
        {
            ModalityGroupRepository = modalityGroupRepository;
        }



        public async Task<Result<ModalityGroupEntity>> GetAsync(Guid id)
        {
            try
            {
                // The true argument asks the repository to include details; a missing id throws
                // and is caught below.
                return Result.Ok(await ModalityGroupRepository.GetAsync(id, true));
            }
            catch (Exception ex)
            {
                return Result.Fail(ex.Message);
            }
        }
        public async Task<Result<IQueryable<ModalityGroupEntity>>> GetQueryableAsync()
       => Result.Ok(await ModalityGroupRepository.GetQueryableAsync());
    }
}
