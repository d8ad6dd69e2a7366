// A short ABP host: starts the module on SQLite, grades one batch record against its recipe and
// stores it. Usage: <deviceNo> <recipe> <asphaltContent> [<materialTitle>=<overproof> ...]
using System;
using System.Globalization;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;
using Volo.Abp.EntityFrameworkCore;
using Volo.Abp.Modularity;
using Zalvotia.Ics.AsphaltMixingStation.Clients;
using Zalvotia.Ics.AsphaltMixingStation.EntityFrameworkCore;
using Zalvotia.Ics.AsphaltMixingStation.Records;

// Three arguments are required; each further one is a detail line written as title=overproof. Exit
// code 2 marks a usage error and 1 an unknown device number.
if (args.Length < 3)
{
    Console.Error.WriteLine("usage: <deviceNo> <recipe> <asphaltContent> [<materialTitle>=<overproof> ...]");
    return 2;
}

// Configuration, including the connection string the context opens, is read relative to the
// executable's folder.
using var application = await AbpApplicationFactory.CreateAsync<ExampleModule>(o => o.Configuration.BasePath = AppContext.BaseDirectory);
await application.InitializeAsync();
// A single scope keeps one DbContext, so the repositories below and dbContext share tracked
// changes.
using var scope = application.ServiceProvider.CreateScope();
var services = scope.ServiceProvider;
var dbContext = services.GetRequiredService<AsphaltMixingStationDbContext>();
var clients = services.GetRequiredService<IAsphaltMixingStationClientRepository>();
var recipes = services.GetRequiredService<IAsphaltMixingStationClientRecipeRepository>();
var records = services.GetRequiredService<IAsphaltMixingStationRecordRepository>();
var detailLines = services.GetRequiredService<IAsphaltMixingStationDetailRepository>();

// Builds the schema from the model if the database is missing; no migrations are applied.
await dbContext.Database.EnsureCreatedAsync();
// Seeds plant AMS-001 with recipe AC-13 (design ratio 5) only while no client exists; autoSave
// writes both at once.
if (!await dbContext.AsphaltMixingStationClients.AnyAsync())
{
    var plant = await clients.InsertAsync(new AsphaltMixingStationClient { DeviceNo = "AMS-001" }, autoSave: true);
    await recipes.InsertAsync(new AsphaltMixingStationClientRecipe
    {
        ClientId = plant.Id, Recipe = "AC-13", YouShiBi = 5.0m,
        YouShiBiC = 0.3m, YouShiBiZ = 0.5m, YouShiBiG = 0.8m, YouShiBiFC = -0.3m, YouShiBiFZ = -0.5m, YouShiBiFG = -0.8m,
        GuLiaoC = 2, GuLiaoZ = 4, GuLiaoG = 6, GuLiaoFC = -2, GuLiaoFZ = -4, GuLiaoFG = -6,
        KuangFenC = 1, KuangFenZ = 2, KuangFenG = 3, KuangFenFC = -1, KuangFenFZ = -2, KuangFenFG = -3
    }, autoSave: true);
}

var client = await clients.GetAsync(args[0]);
if (client == null)
{
    Console.Error.WriteLine($"No client has the device number {args[0]}.");
    return 1;
}

// Lists every recipe name of the plant only for information; the recipe graded is args[1].
Console.WriteLine("Recipes: " + string.Join(", ", (await recipes.GetListAsync(client.Id)).Select(r => r.Recipe)));

// Invariant culture makes "4.6" parse the same on any machine; a malformed number throws
// FormatException.
var record = new AsphaltMixingStationRecord { Recipe = args[1], AsphaltContent = decimal.Parse(args[2], CultureInfo.InvariantCulture) };
// For example "X=-4" gives title X and overproof -4; an argument without '=' throws on p[1], and
// parts after a second '=' are dropped.
var details = args.Skip(3).Select(a => a.Split('=')).Select(p => new AsphaltMixingStationDetail
{
    MaterialTitle = p[0], Overproof = decimal.Parse(p[1], CultureInfo.InvariantCulture)
}).ToList();
// Grading comes before insertion so the computed fields and line types are stored with the rows.
await records.CheckAlarmAsync(client, record, details);
// Inserted without autoSave; the single SaveChangesAsync below writes the record and all lines
// together.
await records.InsertAsync(record);
foreach (var detail in details)
{
    await detailLines.InsertAsync(detail);
}
await dbContext.SaveChangesAsync();

Console.WriteLine($"Alarm type: {record.AlarmType}");
// The setting is the JSON limit array, low limits first, e.g. "[-0.3,-0.5,-0.8,0.3,0.5,0.8]" for
// the seeded AC-13.
Console.WriteLine($"Asphalt ratio: {record.AlarmLevelYSB} {record.AlarmSettingYSB} (design {record.DesignAsphaltContent})");
Console.WriteLine($"Aggregate: {record.AlarmLevelGL} {record.AlarmSettingGL}");
Console.WriteLine($"Mineral powder: {record.AlarmLevelKF} {record.AlarmSettingKF}");
Console.WriteLine($"Highest level: {record.MaxAlarmLevel}; qualified: {record.IsQualified}");
await application.ShutdownAsync();
return 0;

[DependsOn(typeof(AsphaltMixingStationEntityFrameworkCoreModule))]
public class ExampleModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        // The host picks SQLite here; the context is opened with the connection string from
        // configuration.
        Configure<AbpDbContextOptions>(options => options.Configure(c => c.DbContextOptions.UseSqlite(c.ConnectionString)));
    }
}
