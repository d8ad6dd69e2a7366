using System;
using Volo.Abp.Domain.Entities;
using Zalvotia.Ics.AsphaltMixingStation.Enums;

namespace Zalvotia.Ics.AsphaltMixingStation.Records;

/// <summary>
/// A material line of a batch record; Overproof is its deviation from the recipe.
/// </summary>
public class AsphaltMixingStationDetail : Entity<Guid>
{
    public virtual string MaterialTitle { get; set; }
    public virtual AsphaltMixingStationMaterialType MaterialType { get; set; }
    public virtual decimal Overproof { get; set; }
}
