/*
 * Adds an IncludeDetails extension for detail queries; whether include is true or false, the query
 * is returned as given, with nothing related added to it.
 */
using System.Linq;
using Zalvotia.Ics.AsphaltMixingStation.Records;
using Microsoft.EntityFrameworkCore;
using Volo.Abp;
using Volo.Abp.EntityFrameworkCore;

namespace Zalvotia.Ics.AsphaltMixingStation.Records;

public static class AsphaltMixingStationDetailEfCoreQueryableExtensions
{
    public static IQueryable<AsphaltMixingStationDetail> IncludeDetails(this IQueryable<AsphaltMixingStationDetail> queryable, bool include = true)
    {
        if (!include)
        {
            return queryable;
        }

        return queryable;
    }
}
