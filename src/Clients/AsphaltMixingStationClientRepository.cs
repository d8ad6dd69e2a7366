/*
 * Finds a client by its device number across all tenants by switching off the multi-tenant data
 * filter for the duration of the query.
 */
using Zalvotia.Ics.AsphaltMixingStation.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;
using Volo.Abp.MultiTenancy;

namespace Zalvotia.Ics.AsphaltMixingStation.Clients;

public class AsphaltMixingStationClientRepository : EfCoreRepository<AsphaltMixingStationDbContext, AsphaltMixingStationClient, Guid>, IAsphaltMixingStationClientRepository
{
    public AsphaltMixingStationClientRepository(IDbContextProvider<AsphaltMixingStationDbContext> dbContextProvider) : base(dbContextProvider)
    {
    }

    /// <summary>
    /// Returns the first client whose DeviceNo equals the argument, or null if none does; with
    /// duplicate device numbers the pick is whichever row the database returns first.
    /// </summary>
    public async Task<AsphaltMixingStationClient> GetAsync(string deviceNo)
    {
        // Disabling the tenant filter lets a device be resolved before any tenant is known; the
        // query runs inside the using, while the filter is still off.
        using (DataFilter.Disable<IMultiTenant>())
        {
            var queryable = await GetQueryableAsync();
            return await AsyncExecuter.FirstOrDefaultAsync(queryable.Where(x => x.DeviceNo == deviceNo));
        }
    }
}
