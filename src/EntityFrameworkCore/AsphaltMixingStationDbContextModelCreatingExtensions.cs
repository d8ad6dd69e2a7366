/*
 * Maps the five module entities onto a ModelBuilder, each to a table named by the options prefix
 * plus a fixed name, all in the options schema.
 */
using Microsoft.EntityFrameworkCore;
using Zalvotia.Ics.AsphaltMixingStation.Alarms;
using Zalvotia.Ics.AsphaltMixingStation.Clients;
using Zalvotia.Ics.AsphaltMixingStation.Records;

namespace Zalvotia.Ics.AsphaltMixingStation.EntityFrameworkCore;

public static class AsphaltMixingStationDbContextModelCreatingExtensions
{
    /// <summary>
    /// Maps the module's entities to their tables, named with the prefix and schema of
    /// AsphaltMixingStationModelBuilderConfigurationOptions.
    /// </summary>
    public static void ConfigureAsphaltMixingStation(this ModelBuilder builder)
    {
        // A fresh instance rather than one from dependency injection, so the prefix and schema are
        // whatever its constructor sets and configured options cannot change them.
        var options = new AsphaltMixingStationModelBuilderConfigurationOptions();

        builder.Entity<AsphaltMixingStationRecord>(b => b.ToTable(options.TablePrefix + "AsphaltMixingStationRecords", options.Schema));
        builder.Entity<AsphaltMixingStationDetail>(b => b.ToTable(options.TablePrefix + "AsphaltMixingStationDetails", options.Schema));
        // Clients and recipes are IMultiTenant, and AbpDbContext.OnModelCreating adds its tenant
        // filter only to entity types already in this model when it runs.
        builder.Entity<AsphaltMixingStationClient>(b => b.ToTable(options.TablePrefix + "AsphaltMixingStationClients", options.Schema));
        builder.Entity<AsphaltMixingStationAlarmSetting>(b => b.ToTable(options.TablePrefix + "AsphaltMixingStationAlarmSettings", options.Schema));
        builder.Entity<AsphaltMixingStationClientRecipe>(b => b.ToTable(options.TablePrefix + "AsphaltMixingStationClientRecipes", options.Schema));
    }
}
