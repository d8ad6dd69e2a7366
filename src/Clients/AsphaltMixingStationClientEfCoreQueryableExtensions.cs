/*
 * Adds IncludeDetails to client queries; it returns the same query, so the include flag changes
 * nothing.
 */
using Microsoft.EntityFrameworkCore;
using System.Linq;

namespace Zalvotia.Ics.AsphaltMixingStation.Clients;

public static class AsphaltMixingStationClientEfCoreQueryableExtensions
{
    public static IQueryable<AsphaltMixingStationClient> IncludeDetails(this IQueryable<AsphaltMixingStationClient> queryable, bool include = true)
    {
        return queryable;
    }
}
