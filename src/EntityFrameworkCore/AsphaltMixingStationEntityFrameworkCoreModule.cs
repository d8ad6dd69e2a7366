/*
 * Registers the module's DbContext and binds five entity types to their custom repositories, after
 * the domain and ABP EF Core modules have been configured.
 */
using Zalvotia.Ics.AsphaltMixingStation.Alarms;
using Zalvotia.Ics.AsphaltMixingStation.Clients;
using Zalvotia.Ics.AsphaltMixingStation.Records;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.EntityFrameworkCore;
using Volo.Abp.Modularity;

namespace Zalvotia.Ics.AsphaltMixingStation.EntityFrameworkCore;

/// <summary>
/// These modules are configured before this one, so the domain types and ABP's EF Core services are
/// already in place here.
/// </summary>
[DependsOn(
    typeof(AsphaltMixingStationDomainModule),
    typeof(AbpEntityFrameworkCoreModule)
)]
public class AsphaltMixingStationEntityFrameworkCoreModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        // Every AddRepository call below maps an entity to its repository class, so injecting the
        // repository for that entity yields the custom implementation with its extra queries.
        context.Services.AddAbpDbContext<AsphaltMixingStationDbContext>(options =>
        {
            options.AddRepository<AsphaltMixingStationRecord, AsphaltMixingStationRecordRepository>();
            options.AddRepository<AsphaltMixingStationDetail, AsphaltMixingStationDetailRepository>();
            options.AddRepository<AsphaltMixingStationClient, AsphaltMixingStationClientRepository>();
            options.AddRepository<AsphaltMixingStationAlarmSetting, AsphaltMixingStationAlarmSettingRepository>();
            options.AddRepository<AsphaltMixingStationClientRecipe, AsphaltMixingStationClientRecipeRepository>();
        });
    }
}
