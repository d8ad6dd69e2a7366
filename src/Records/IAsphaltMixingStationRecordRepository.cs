/*
 * Grades a record against the client's recipe, setting its level, limit and flag fields and typing
 * its detail lines on the passed objects.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;
using Zalvotia.Ics.AsphaltMixingStation.Clients;

namespace Zalvotia.Ics.AsphaltMixingStation.Records;

public interface IAsphaltMixingStationRecordRepository : IRepository<AsphaltMixingStationRecord, Guid>
{
    Task CheckAlarmAsync(AsphaltMixingStationClient client, AsphaltMixingStationRecord entity, List<AsphaltMixingStationDetail> details);
}
