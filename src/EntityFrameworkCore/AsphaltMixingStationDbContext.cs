/*
 * Entity Framework Core context for the asphalt mixing station module. It exposes sets for
 * records, details, clients, alarm settings and client recipes, and gets its connection through
 * the named connection string.
 */
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Data;
using Volo.Abp.EntityFrameworkCore;
using Zalvotia.Ics.AsphaltMixingStation.Records;
using Zalvotia.Ics.AsphaltMixingStation.Clients;
using Zalvotia.Ics.AsphaltMixingStation.Alarms;

namespace Zalvotia.Ics.AsphaltMixingStation.EntityFrameworkCore;


[ConnectionStringName("AsphaltMixingStation")]
public class AsphaltMixingStationDbContext : AbpDbContext<AsphaltMixingStationDbContext>, IAsphaltMixingStationDbContext
{
    public DbSet<AsphaltMixingStationRecord> AsphaltMixingStationRecords { get; set; }
    public DbSet<AsphaltMixingStationDetail> AsphaltMixingStationDetails { get; set; }
    public DbSet<AsphaltMixingStationClient> AsphaltMixingStationClients { get; set; }
    public DbSet<AsphaltMixingStationAlarmSetting> AsphaltMixingStationAlarmSettings { get; set; }
    public DbSet<AsphaltMixingStationClientRecipe> AsphaltMixingStationClientRecipes { get; set; }
    
    public AsphaltMixingStationDbContext(DbContextOptions<AsphaltMixingStationDbContext> options)
        : base(options)
    {
    }


    protected override void OnModelCreating(ModelBuilder builder)
    {
        // The base call runs first so ABP's own model setup is in place, then the module's
        // mappings are applied by the ConfigureAsphaltMixingStation extension.
        base.OnModelCreating(builder);
        builder.ConfigureAsphaltMixingStation();

    }
}
