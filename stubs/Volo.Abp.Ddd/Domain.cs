// Stands in for the unserved ABP package Volo.Abp.Ddd.Domain (domain services and its module).
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Volo.Abp.Data;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Services;
using Volo.Abp.Guids;
using Volo.Abp.Modularity;
using Volo.Abp.MultiTenancy;

namespace Volo.Abp.Domain.Services
{
    public interface IDomainService : ITransientDependency { }

    /// <summary>
    /// Its services come from the container that made it: <see cref="AbpDddDomainModule"/> registers
    /// every domain service through a factory that hands the provider on (MS DI injects no properties).
    /// </summary>
    public abstract class DomainService : IDomainService
    {
        public IServiceProvider ServiceProvider { get; set; } = default!;

        protected ICurrentTenant CurrentTenant => ServiceProvider.GetRequiredService<ICurrentTenant>();

        protected IGuidGenerator GuidGenerator => ServiceProvider.GetRequiredService<IGuidGenerator>();

        protected ILogger Logger =>
            ServiceProvider.GetService<ILoggerFactory>()?.CreateLogger(GetType().FullName!) ?? NullLogger.Instance;
    }
}

namespace Volo.Abp.Domain
{
    /// <summary>
    /// Registers the data seed contributors as such, and hands domain services their container.
    /// </summary>
    public class AbpDddDomainModule : AbpModule
    {
        public override void PostConfigureServices(ServiceConfigurationContext context)
        {
            var services = context.Services;
            for (var i = 0; i < services.Count; i++)
            {
                var descriptor = services[i];
                var type = descriptor.IsKeyedService ? null : descriptor.ImplementationType;
                if (type != null && typeof(IDataSeedContributor).IsAssignableFrom(type) && descriptor.ServiceType == type)
                {
                    services.AddTransient(typeof(IDataSeedContributor), type);
                }
                if (type == null || type.IsAbstract || !typeof(DomainService).IsAssignableFrom(type))
                {
                    continue;
                }
                services[i] = new ServiceDescriptor(descriptor.ServiceType, provider =>
                {
                    var service = (DomainService)ActivatorUtilities.CreateInstance(provider, type);
                    service.ServiceProvider = provider;
                    return service;
                }, descriptor.Lifetime);
            }
        }
    }
}
