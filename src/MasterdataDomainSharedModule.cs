using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Modularity;

namespace Melteria.Masterdata;

/// <summary>
/// Registers the module's localization: IStringLocalizer&lt;MasterdataResource&gt; reads Localization/MasterdataResource.resx.
/// </summary>
public class MasterdataDomainSharedModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        context.Services.AddLocalization();
    }
}
