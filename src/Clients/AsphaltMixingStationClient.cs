using System;
using Volo.Abp.Domain.Entities;
using Volo.Abp.MultiTenancy;

namespace Zalvotia.Ics.AsphaltMixingStation.Clients;

/// <summary>
/// A mixing plant, found by its device number.
/// </summary>
public class AsphaltMixingStationClient : Entity<Guid>, IMultiTenant
{
    public virtual Guid? TenantId { get; set; }
    public virtual string DeviceNo { get; set; }
}
