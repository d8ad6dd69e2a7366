/*
 * Entity Framework Core repository for detail entities keyed by Guid; it gets the module's context
 * through the injected provider and inherits its query and persistence operations from the ABP
 * base repository.
 */
using System;
using Zalvotia.Ics.AsphaltMixingStation.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;


namespace Zalvotia.Ics.AsphaltMixingStation.Records;

public class AsphaltMixingStationDetailRepository : EfCoreRepository<IAsphaltMixingStationDbContext, AsphaltMixingStationDetail, Guid>, IAsphaltMixingStationDetailRepository
{
    public AsphaltMixingStationDetailRepository(IDbContextProvider<IAsphaltMixingStationDbContext> dbContextProvider)
        : base(dbContextProvider)
    {
    }
}
