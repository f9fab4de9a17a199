using Melteria.Masterdata.EntityFrameworkCore;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;
using Volo.Abp.EventBus;
using Volo.Abp.Modularity;

namespace Melteria.Masterdata.Tests;

/// <summary>Keeps every event published while a test runs.</summary>
public class EventRecorder
{
    public List<object> Events { get; } = new();

    public IEnumerable<T> Of<T>() => Events.OfType<T>();
}

public class RecordingHandler<TEvent>(EventRecorder recorder) : ILocalEventHandler<TEvent>
{
    public Task HandleEventAsync(TEvent eventData)
    {
        recorder.Events.Add(eventData!);
        return Task.CompletedTask;
    }
}

[DependsOn(typeof(MasterdataEntityFrameworkCoreModule))]
public class MasterdataTestModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        context.Services.AddSingleton<EventRecorder>();
        context.Services.AddTransient(typeof(ILocalEventHandler<>), typeof(RecordingHandler<>));
    }
}

/// <summary>
/// Starts the modules as a host would, on an in-memory SQLite database kept open for the test,
/// and resolves services from one scope.
/// </summary>
public abstract class MasterdataTestBase : IDisposable
{
    private readonly SqliteConnection keepAlive;
    private readonly IAbpApplicationWithInternalServiceProvider application;
    private readonly IServiceScope scope;

    protected MasterdataTestBase()
    {
        var connectionString = $"Data Source=test-{Guid.NewGuid():N};Mode=Memory;Cache=Shared";
        keepAlive = new SqliteConnection(connectionString);
        keepAlive.Open();
        // An in-memory configuration: ABP's default one watches files, one watcher per application.
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["Abp:Telemetry:IsEnabled"] = "false",
            ["ConnectionStrings:Masterdata"] = connectionString
        }).Build();
        application = AbpApplicationFactory.Create<MasterdataTestModule>(options => options.Services.ReplaceConfiguration(configuration));
        application.Initialize();
        scope = application.ServiceProvider.CreateScope();
        GetRequiredService<MasterdataDbContext>().Database.EnsureCreated();
    }

    protected T GetRequiredService<T>() where T : notnull => scope.ServiceProvider.GetRequiredService<T>();

    /// <summary>A fresh scope, as a second request of the host would get.</summary>
    protected T GetInNewScope<T>() where T : notnull => application.ServiceProvider.CreateScope().ServiceProvider.GetRequiredService<T>();

    protected EventRecorder Events => GetRequiredService<EventRecorder>();

    public void Dispose()
    {
        scope.Dispose();
        application.Shutdown();
        application.Dispose();
        keepAlive.Dispose();
    }
}
