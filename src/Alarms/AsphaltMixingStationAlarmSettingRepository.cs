/*
 * Gives alarm settings a repository that adds no members of its own, so every read and write is
 * the generic EF Core repository behaviour over AsphaltMixingStationDbContext. The constructor
 * only hands the context provider to that base.
 */
using Zalvotia.Ics.AsphaltMixingStation.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq.Dynamic.Core;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Zalvotia.Ics.AsphaltMixingStation.Alarms;

public class AsphaltMixingStationAlarmSettingRepository : EfCoreRepository<AsphaltMixingStationDbContext, AsphaltMixingStationAlarmSetting, Guid>, IAsphaltMixingStationAlarmSettingRepository
{
    public AsphaltMixingStationAlarmSettingRepository(IDbContextProvider<AsphaltMixingStationDbContext> dbContextProvider) : base(dbContextProvider)
    {
    }
}
