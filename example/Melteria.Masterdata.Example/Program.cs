using Melteria.Masterdata.EntityFrameworkCore;
using Melteria.Masterdata.Title;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;

// Starts the Masterdata modules on a SQLite file, creates the schema and uses a manager.
var database = Path.Combine(AppContext.BaseDirectory, "masterdata-example.db");
File.Delete(database);

using var application = await AbpApplicationFactory.CreateAsync<MasterdataEntityFrameworkCoreModule>(options =>
    options.Configuration.CommandLineArgs =
        ["--Abp:Telemetry:IsEnabled=false", $"--ConnectionStrings:Masterdata=Data Source={database}"]);
await application.InitializeAsync();
using var scope = application.ServiceProvider.CreateScope();
var services = scope.ServiceProvider;
await services.GetRequiredService<MasterdataDbContext>().Database.EnsureCreatedAsync();

var titles = services.GetRequiredService<ITitleManager>();
foreach (var name in new[] { "Dr.", "Mr.", "Ms.", "Dr." })
{
    var result = await titles.CreateAsync(TitleEntity.Create(Guid.NewGuid(), name));
    Console.WriteLine(result.IsSuccess ? $"Created title {name}" : $"Not created: {result.Errors[0].Message}");
}
foreach (var title in (await titles.GetQueryableAsync()).Value.OrderBy(t => t.Name))
{
    Console.WriteLine($"Title: {title.Name} ({title.Id})");
}
await application.ShutdownAsync();
