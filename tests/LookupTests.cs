/*
 * Checks how repository lookups treat tenant filtering. Client lookup by device number ignores the
 * current tenant, recipe lookup by name keeps to it, and a client's recipe list spans every
 * tenant. Each test stores rows under two different tenants, switches the current tenant to
 * _tenantA and then queries.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.MultiTenancy;
using Xunit;
using Zalvotia.Ics.AsphaltMixingStation.Clients;
using Zalvotia.Ics.AsphaltMixingStation.EntityFrameworkCore;

namespace Zalvotia.Ics.AsphaltMixingStation.Tests;

public class LookupTests : AsphaltMixingStationTestBase
{
    /// <summary>
    /// New GUIDs for each test instance, so the two tenants always differ.
    /// </summary>
    private readonly Guid _tenantA = Guid.NewGuid(), _tenantB = Guid.NewGuid(), _clientId = Guid.NewGuid();

    /// <summary>
    /// Passing true saves at once, so later queries in the same scope see the row.
    /// </summary>
    private Task<AsphaltMixingStationClientRecipe> AddRecipeAsync(Guid clientId, string recipe, Guid tenantId) =>
        Get<IAsphaltMixingStationClientRecipeRepository>().InsertAsync(new AsphaltMixingStationClientRecipe { ClientId = clientId, Recipe = recipe, TenantId = tenantId }, true);

    [Fact]
    public async Task Client_is_found_by_device_number_in_any_tenant()
    {
        var clients = Get<IAsphaltMixingStationClientRepository>();
        var client = await clients.InsertAsync(new AsphaltMixingStationClient { DeviceNo = "D1", TenantId = _tenantB }, true);
        using (Get<ICurrentTenant>().Change(_tenantA))
        {
            // The client belongs to _tenantB, yet it is found while _tenantA is current.
            Assert.Equal(client.Id, (await clients.GetAsync("D1")).Id);
            // An unknown device number yields null rather than throwing.
            Assert.Null(await clients.GetAsync("D2"));
            // The tenant filter is back once the lookup is done.
            Assert.Empty(await Get<AsphaltMixingStationDbContext>().AsphaltMixingStationClients.ToListAsync());
        }
    }

    [Fact]
    public async Task Recipe_is_found_by_exact_name_under_the_current_tenant()
    {
        var own = await AddRecipeAsync(_clientId, "AC-13", _tenantA);
        await AddRecipeAsync(_clientId, "AC-20", _tenantB);
        var recipes = Get<IAsphaltMixingStationClientRecipeRepository>();
        using (Get<ICurrentTenant>().Change(_tenantA))
        {
            Assert.Equal(own.Id, (await recipes.GetAsync(_clientId, "AC-13")).Id);
            // AC-20 exists for the same client but under _tenantB, so the tenant filter hides it.
            Assert.Null(await recipes.GetAsync(_clientId, "AC-20"));
            // AC-1 is a prefix of AC-13, so a null result shows the name match is exact.
            Assert.Null(await recipes.GetAsync(_clientId, "AC-1"));
        }
    }

    [Fact]
    public async Task Recipe_list_holds_the_clients_recipes_of_every_tenant()
    {
        await AddRecipeAsync(_clientId, "AC-13", _tenantA);
        await AddRecipeAsync(_clientId, "AC-20", _tenantB);
        await AddRecipeAsync(Guid.NewGuid(), "AC-25", _tenantA);
        var recipes = Get<IAsphaltMixingStationClientRecipeRepository>();
        using (Get<ICurrentTenant>().Change(_tenantA))
        {
            // Order() makes the check independent of row order; AC-20 from the other tenant is
            // included and AC-25 of another client is not.
            Assert.Equal(["AC-13", "AC-20"], (await recipes.GetListAsync(_clientId)).Select(r => r.Recipe).Order());
            // An unknown client gives an empty list, not null.
            Assert.Empty(await recipes.GetListAsync(Guid.NewGuid()));
        }
    }
}
