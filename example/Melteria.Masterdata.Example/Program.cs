/*
 * Runs the Masterdata stack end to end against a throwaway SQLite file. It boots the EF Core
 * module, then, inside one service scope, creates the schema and seeds it. It then reads the
 * seeded branch, provider and modality groups, and creates titles through the title manager. The
 * steps depend on this order: the reads need seeded rows, and the scope needs an initialized
 * application.
 */
using Melteria.Masterdata.Branch;
using Melteria.Masterdata.EntityFrameworkCore;
using Melteria.Masterdata.ModalityGroup;
using Melteria.Masterdata.Provider;
using Melteria.Masterdata.Title;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;
using Volo.Abp.Data;

// Starts the Masterdata modules on a SQLite file, creates the schema, seeds it and uses the managers.
var database = Path.Combine(AppContext.BaseDirectory, "masterdata-example.db");
// Removing the last run's file lets EnsureCreatedAsync build a fresh schema every time;
// File.Delete does nothing when the file is absent.
File.Delete(database);

using var application = await AbpApplicationFactory.CreateAsync<MasterdataEntityFrameworkCoreModule>(options =>
    options.Configuration.CommandLineArgs =
        ["--Abp:Telemetry:IsEnabled=false", $"--ConnectionStrings:Masterdata=Data Source={database}"]);
await application.InitializeAsync();
using var scope = application.ServiceProvider.CreateScope();
var services = scope.ServiceProvider;
await services.GetRequiredService<MasterdataDbContext>().Database.EnsureCreatedAsync();
// Each Single below throws unless seeding leaves exactly one branch, one provider, and one local
// PACS router IP on that branch.
await services.GetRequiredService<IDataSeeder>().SeedAsync(new DataSeedContext());

var branch = (await services.GetRequiredService<BranchManager>().GetQueryableAsync()).Value.Single();
Console.WriteLine($"Branch: {branch.Code} {branch.Name}, PACS router {branch.PacsRouterLocalIPs.Single().PacsRouterLocalIP}");
var provider = (await services.GetRequiredService<ProviderManager>().GetQueryableAsync()).Value.Single();
Console.WriteLine($"Provider: {provider.Name}, referring physician: {provider.GetProperty("ReferringPhysician")}");
var groups = (await services.GetRequiredService<IModalityGroupManager>().GetQueryableAsync()).Value.Select(g => g.Name).OrderBy(n => n);
Console.WriteLine($"Modality groups: {string.Join(", ", groups)}");

var titles = services.GetRequiredService<ITitleManager>();
// "Dr." appears twice, so the last attempt repeats a name under a new id; the message reads
// Errors[0] only when IsSuccess is false.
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
