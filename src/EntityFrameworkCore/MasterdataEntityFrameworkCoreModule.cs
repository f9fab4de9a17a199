using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.EntityFrameworkCore;
using Volo.Abp.Modularity;

namespace Melteria.Masterdata.EntityFrameworkCore;

/// <summary>
/// Stores the module on SQLite, with the connection string named MasterdataDbProperties.ConnectionStringName.
/// The custom repositories (EfCore*Repository) are registered by convention.
/// </summary>
[DependsOn(typeof(MasterdataDomainModule))]
public class MasterdataEntityFrameworkCoreModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        context.Services.AddAbpDbContext<MasterdataDbContext>((provider, options) =>
            options.UseSqlite(provider.GetRequiredService<IConfiguration>()
                .GetConnectionString(MasterdataDbProperties.ConnectionStringName)));
    }
}
