/*
 * Extends queries over alarm settings with an IncludeDetails step that returns the query
 * unchanged, whatever the include flag says.
 */
using Microsoft.EntityFrameworkCore;
using System.Linq;

namespace Zalvotia.Ics.AsphaltMixingStation.Alarms;

public static class AsphaltMixingStationAlarmSettingEfCoreQueryableExtensions
{
    public static IQueryable<AsphaltMixingStationAlarmSetting> IncludeDetails(this IQueryable<AsphaltMixingStationAlarmSetting> queryable, bool include = true)
    {
        return queryable;
    }
}
