/*
 * Checks that each recipe change made through the repository removes the cached recipe list stored
 * under that recipe's client id, while another client's entry stays.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Volo.Abp.Caching;
using Xunit;
using Zalvotia.Ics.AsphaltMixingStation.Clients;

namespace Zalvotia.Ics.AsphaltMixingStation.Tests;

public class RecipeCacheTests : AsphaltMixingStationTestBase
{
    [Fact]
    public async Task Inserting_updating_or_deleting_a_recipe_drops_its_clients_cached_list()
    {
        var cache = Get<IDistributedCache<List<AsphaltMixingStationClientRecipe>, Guid>>();
        var recipes = Get<IAsphaltMixingStationClientRecipeRepository>();
        var recipe = new AsphaltMixingStationClientRecipe { ClientId = Guid.NewGuid(), Recipe = "AC-13" };
        var otherClientId = Guid.NewGuid();
        // This entry for another client is a control that must survive all three changes.
        await cache.SetAsync(otherClientId, []);

        // The order matters: update and delete act on the row that the insert created.
        foreach (var change in new Func<Task>[] { () => recipes.InsertAsync(recipe, true), () => recipes.UpdateAsync(recipe, true), () => recipes.DeleteAsync(recipe, true) })
        {
            // The entry is filled again before each change, so each step shows its own removal.
            await cache.SetAsync(recipe.ClientId, [recipe]);
            await change();
            Assert.Null(await cache.GetAsync(recipe.ClientId));
        }
        Assert.NotNull(await cache.GetAsync(otherClientId));
    }
}
