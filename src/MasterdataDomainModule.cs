/*
 * Declares an ABP module that depends on the DDD domain module and the shared module.
 */
using Volo.Abp.Modularity;
using Volo.Abp.Domain;

namespace Melteria.Masterdata;

[DependsOn(
    typeof(AbpDddDomainModule),
    typeof(MasterdataDomainSharedModule)
)]
public class MasterdataDomainModule : AbpModule
{
}
