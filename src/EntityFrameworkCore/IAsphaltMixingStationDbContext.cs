/*
 * Declares the context contract for the record and detail tables, reached through the
 * "AsphaltMixingStation" connection string.
 */
using Zalvotia.Ics.AsphaltMixingStation.Records;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Data;
using Volo.Abp.EntityFrameworkCore;

namespace Zalvotia.Ics.AsphaltMixingStation.EntityFrameworkCore;

/// <summary>
/// The attribute chooses the connection string used for this context.
/// </summary>
[ConnectionStringName("AsphaltMixingStation")]
public interface IAsphaltMixingStationDbContext : IEfCoreDbContext
{
    DbSet<AsphaltMixingStationRecord> AsphaltMixingStationRecords { get; set; }
    DbSet<AsphaltMixingStationDetail> AsphaltMixingStationDetails { get; set; }
}
