using Volo.Abp.Caching;
using Volo.Abp.Modularity;

namespace Zalvotia.Ics.AsphaltMixingStation;

/// <summary>
/// The domain layer: entities, repository interfaces and the recipe cache handler.
/// </summary>
[DependsOn(typeof(AbpCachingModule))]
public class AsphaltMixingStationDomainModule : AbpModule
{
}
