/*
 * Carries the table prefix and schema into ABP's model builder options; by default the prefix is
 * empty and the schema is null.
 */
using Volo.Abp.EntityFrameworkCore.Modeling;

namespace Zalvotia.Ics.AsphaltMixingStation.EntityFrameworkCore;

public class AsphaltMixingStationModelBuilderConfigurationOptions : AbpModelBuilderConfigurationOptions
{
    public AsphaltMixingStationModelBuilderConfigurationOptions(
        string tablePrefix = "",
        string? schema = null)
        : base(
            tablePrefix,
            schema)
    {

    }
}
