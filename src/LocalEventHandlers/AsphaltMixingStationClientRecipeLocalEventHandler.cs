/*
 * Removes a client's cached recipe list whenever one of that client's recipes is created, updated
 * or deleted, so the old list is no longer returned from the cache.
 */
using Zalvotia.Ics.AsphaltMixingStation.Clients;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Volo.Abp.Caching;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Entities.Events;
using Volo.Abp.EventBus;

namespace Zalvotia.Ics.AsphaltMixingStation.LocalEventHandlers;
public class AsphaltMixingStationClientRecipeLocalEventHandler : ILocalEventHandler<EntityChangedEventData<AsphaltMixingStationClientRecipe>>, ITransientDependency
{
    /// <summary>
    /// Keyed by client id; each entry holds that client's whole recipe list.
    /// </summary>
    private readonly IDistributedCache<List<AsphaltMixingStationClientRecipe>, Guid> _listCache;

    public AsphaltMixingStationClientRecipeLocalEventHandler(IDistributedCache<List<AsphaltMixingStationClientRecipe>, Guid> listCache)
    {
        _listCache = listCache;
    }
    public virtual async Task HandleEventAsync(EntityChangedEventData<AsphaltMixingStationClientRecipe> eventData)
    {
        // Only the changed recipe's client entry is evicted; other clients' lists stay cached.
        await _listCache.RemoveAsync(eventData.Entity.ClientId);
    }
}
