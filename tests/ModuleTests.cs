/*
 * Checks the module wiring after host start and a round trip through each of the five
 * repositories. The first test asserts the concrete type behind each repository interface, that
 * the context interface is the same scoped instance as the context, and that the context uses this
 * test's connection string. The second test writes one entity through each repository in the
 * shared scope and reads each one back through a new scope, so values come from the database and
 * not from the change tracker. It ends with checks on the record table mapping and on
 * IncludeDetails.
 */
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using Zalvotia.Ics.AsphaltMixingStation.Alarms;
using Zalvotia.Ics.AsphaltMixingStation.Clients;
using Zalvotia.Ics.AsphaltMixingStation.EntityFrameworkCore;
using Zalvotia.Ics.AsphaltMixingStation.Enums;
using Zalvotia.Ics.AsphaltMixingStation.Records;

namespace Zalvotia.Ics.AsphaltMixingStation.Tests;

public class ModuleTests : AsphaltMixingStationTestBase
{
    [Fact]
    public void Host_start_registers_the_context_and_the_repositories()
    {
        // IsType checks the exact type, so a subclass or wrapper would fail.
        Assert.IsType<AsphaltMixingStationClientRepository>(Get<IAsphaltMixingStationClientRepository>());
        Assert.IsType<AsphaltMixingStationClientRecipeRepository>(Get<IAsphaltMixingStationClientRecipeRepository>());
        Assert.IsType<AsphaltMixingStationAlarmSettingRepository>(Get<IAsphaltMixingStationAlarmSettingRepository>());
        Assert.IsType<AsphaltMixingStationRecordRepository>(Get<IAsphaltMixingStationRecordRepository>());
        Assert.IsType<AsphaltMixingStationDetailRepository>(Get<IAsphaltMixingStationDetailRepository>());
        var dbContext = Get<AsphaltMixingStationDbContext>();
        // The interface resolves to the very same instance within the scope, not a second context.
        Assert.Same(dbContext, Get<IAsphaltMixingStationDbContext>());
        // Shows the in-memory configuration reached the context.
        Assert.Equal(ConnectionString, dbContext.Database.GetConnectionString());
    }

    [Fact]
    public async Task Repositories_store_and_read_back_the_five_entities()
    {
        var client = await Get<IAsphaltMixingStationClientRepository>().InsertAsync(new AsphaltMixingStationClient { DeviceNo = "D1" }, true);
        // The negative value checks that the sign survives storage.
        var recipe = await Get<IAsphaltMixingStationClientRecipeRepository>().InsertAsync(new AsphaltMixingStationClientRecipe { ClientId = client.Id, Recipe = "AC-13", KuangFenFG = -3 }, true);
        var setting = await Get<IAsphaltMixingStationAlarmSettingRepository>().InsertAsync(new AsphaltMixingStationAlarmSetting(), true);
        var record = await Get<IAsphaltMixingStationRecordRepository>().InsertAsync(new AsphaltMixingStationRecord { Recipe = "AC-13", AlarmLevelKF = AsphaltMixingStationAlarmLevel.Severe }, true);
        // Checks that a negative decimal and a non-ASCII title are stored as given.
        var detail = await Get<IAsphaltMixingStationDetailRepository>().InsertAsync(new AsphaltMixingStationDetail { MaterialTitle = "矿粉", Overproof = -1.5m }, true);

        // A new scope brings a new DbContext, so FindAsync must load from the file instead of
        // returning the instance tracked by the shared scope.
        using var scope = NewScope();
        var services = scope.ServiceProvider;
        Assert.Equal("D1", (await services.GetRequiredService<IAsphaltMixingStationClientRepository>().FindAsync(client.Id)).DeviceNo);
        var storedRecipe = await services.GetRequiredService<IAsphaltMixingStationClientRecipeRepository>().FindAsync(recipe.Id);
        // Comparing tuples checks the client link, name and value in one assertion.
        Assert.Equal((client.Id, "AC-13", -3m), (storedRecipe.ClientId, storedRecipe.Recipe, storedRecipe.KuangFenFG));
        Assert.NotNull(await services.GetRequiredService<IAsphaltMixingStationAlarmSettingRepository>().FindAsync(setting.Id));
        Assert.Equal(AsphaltMixingStationAlarmLevel.Severe, (await services.GetRequiredService<IAsphaltMixingStationRecordRepository>().FindAsync(record.Id)).AlarmLevelKF);
        Assert.Equal(-1.5m, (await services.GetRequiredService<IAsphaltMixingStationDetailRepository>().FindAsync(detail.Id)).Overproof);

        var recordType = Get<AsphaltMixingStationDbContext>().Model.FindEntityType(typeof(AsphaltMixingStationRecord));
        // A null schema means the table sits in the default schema under this name.
        Assert.Equal(("AsphaltMixingStationRecords", null), (recordType.GetTableName(), recordType.GetSchema()));
        var records = Get<AsphaltMixingStationDbContext>().AsphaltMixingStationRecords;
        // Same shows IncludeDetails hands back the query unchanged, so it adds no eager loading
        // for records.
        Assert.Same(records, records.IncludeDetails());
    }
}
