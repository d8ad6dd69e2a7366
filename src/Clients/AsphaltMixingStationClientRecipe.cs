using System;
using Volo.Abp.Domain.Entities;
using Volo.Abp.MultiTenancy;

namespace Zalvotia.Ics.AsphaltMixingStation.Clients;

/// <summary>
/// A plant's recipe with its design asphalt ratio (YouShiBi) and the alarm limits of the asphalt
/// ratio, aggregate (GuLiao) and mineral powder (KuangFen) deviations: C, Z and G are the high
/// general, severe and fatal limits, FC, FZ and FG the low ones.
/// </summary>
public class AsphaltMixingStationClientRecipe : Entity<Guid>, IMultiTenant
{
    public virtual Guid? TenantId { get; set; }
    public virtual Guid ClientId { get; set; }
    public virtual string Recipe { get; set; }
    public virtual decimal YouShiBi { get; set; }
    public virtual decimal YouShiBiC { get; set; }
    public virtual decimal YouShiBiZ { get; set; }
    public virtual decimal YouShiBiG { get; set; }
    public virtual decimal YouShiBiFC { get; set; }
    public virtual decimal YouShiBiFZ { get; set; }
    public virtual decimal YouShiBiFG { get; set; }
    public virtual decimal GuLiaoC { get; set; }
    public virtual decimal GuLiaoZ { get; set; }
    public virtual decimal GuLiaoG { get; set; }
    public virtual decimal GuLiaoFC { get; set; }
    public virtual decimal GuLiaoFZ { get; set; }
    public virtual decimal GuLiaoFG { get; set; }
    public virtual decimal KuangFenC { get; set; }
    public virtual decimal KuangFenZ { get; set; }
    public virtual decimal KuangFenG { get; set; }
    public virtual decimal KuangFenFC { get; set; }
    public virtual decimal KuangFenFZ { get; set; }
    public virtual decimal KuangFenFG { get; set; }
}
