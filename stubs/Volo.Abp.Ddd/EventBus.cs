// Stands in for the unserved ABP packages Volo.Abp.EventBus (local and distributed event buses).
// There is no unit of work here: every event reaches its handlers at once.
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.DependencyInjection;

namespace Volo.Abp.EventBus
{
    public interface IEventHandler { }

    public interface ILocalEventHandler<in TEvent> : IEventHandler
    {
        Task HandleEventAsync(TEvent eventData);
    }

    /// <summary>Calls every <see cref="ILocalEventHandler{TEvent}"/> registered in the container.</summary>
    public abstract class EventBusBase(IServiceProvider serviceProvider)
    {
        protected async Task TriggerHandlersAsync<TEvent>(TEvent eventData)
        {
            foreach (var handler in serviceProvider.GetServices<ILocalEventHandler<TEvent>>())
            {
                await handler.HandleEventAsync(eventData);
            }
        }
    }
}

namespace Volo.Abp.EventBus.Local
{
    public interface ILocalEventBus
    {
        Task PublishAsync<TEvent>(TEvent eventData, bool onUnitOfWorkComplete = true) where TEvent : class;
    }

    public class LocalEventBus(IServiceProvider serviceProvider) : EventBusBase(serviceProvider), ILocalEventBus, ITransientDependency
    {
        public Task PublishAsync<TEvent>(TEvent eventData, bool onUnitOfWorkComplete = true) where TEvent : class
            => TriggerHandlersAsync(eventData);
    }
}

namespace Volo.Abp.EventBus.Distributed
{
    public interface IDistributedEventBus
    {
        Task PublishAsync<TEvent>(TEvent eventData, bool onUnitOfWorkComplete = true, bool useOutbox = true) where TEvent : class;
    }

    /// <summary>With no broker, a distributed event reaches the handlers of this process.</summary>
    public class LocalDistributedEventBus(IServiceProvider serviceProvider) : EventBusBase(serviceProvider), IDistributedEventBus, ITransientDependency
    {
        public Task PublishAsync<TEvent>(TEvent eventData, bool onUnitOfWorkComplete = true, bool useOutbox = true) where TEvent : class
            => TriggerHandlersAsync(eventData);
    }
}
