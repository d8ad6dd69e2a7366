/*
 * Looks up client recipes by the owning client's id, either one recipe by name or all of a
 * client's recipes. The two lookups differ in tenant scope: the single lookup keeps the
 * multi-tenant filter on, while the list lookup turns it off.
 */
using Zalvotia.Ics.AsphaltMixingStation.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;
using Volo.Abp.MultiTenancy;

namespace Zalvotia.Ics.AsphaltMixingStation.Clients;

public class AsphaltMixingStationClientRecipeRepository : EfCoreRepository<AsphaltMixingStationDbContext, AsphaltMixingStationClientRecipe, Guid>, IAsphaltMixingStationClientRecipeRepository
{
    public AsphaltMixingStationClientRecipeRepository(IDbContextProvider<AsphaltMixingStationDbContext> dbContextProvider) : base(dbContextProvider)
    {
    }

    /// <summary>
    /// Yields null rather than throwing when no recipe matches, and only searches the current
    /// tenant's rows because the data filter stays active.
    /// </summary>
    public virtual async Task<AsphaltMixingStationClientRecipe> GetAsync(Guid clientId, string recipe)
    {
        var queryable = await GetQueryableAsync();
        return await AsyncExecuter.FirstOrDefaultAsync(queryable.Where(x=>x.ClientId == clientId && x.Recipe == recipe));
    }

    public virtual async Task<List<AsphaltMixingStationClientRecipe>> GetListAsync(Guid clientId)
    {
        // The filter is off only inside this block, so the list must be loaded here; a query built
        // here and run after disposal would be tenant-filtered again.
        using (DataFilter.Disable<IMultiTenant>())
        {
            var queryable = await GetQueryableAsync();
            return await AsyncExecuter.ToListAsync(queryable.Where(x => x.ClientId == clientId));
        }
    }
}
