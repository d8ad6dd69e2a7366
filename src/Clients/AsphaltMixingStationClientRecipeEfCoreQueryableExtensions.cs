/*
 * Adds IncludeDetails to client recipe queries, returning the query untouched so callers can chain
 * it regardless of the flag.
 */
using Microsoft.EntityFrameworkCore;
using System.Linq;

namespace Zalvotia.Ics.AsphaltMixingStation.Clients;

public static class AsphaltMixingStationClientRecipeEfCoreQueryableExtensions
{
    public static IQueryable<AsphaltMixingStationClientRecipe> IncludeDetails(this IQueryable<AsphaltMixingStationClientRecipe> queryable, bool include = true)
    {
        return queryable;
    }
}
