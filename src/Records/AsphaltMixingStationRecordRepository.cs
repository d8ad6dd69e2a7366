/*
 * Checks a mixing record against its client's recipe thresholds and stores the resulting alarm
 * state on the record. CheckAlarmAsync first classifies unclassified detail lines by material
 * title. It then looks up the recipe for the client and the record's recipe, and grades three
 * categories in turn: asphalt content deviation, the worst aggregate overproof and the worst
 * mineral powder overproof. Each category writes its own level and a JSON snapshot of its
 * thresholds, while flags accumulate in AlarmType. The highest of the three levels decides
 * MaxAlarmLevel and IsQualified.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Zalvotia.Ics.AsphaltMixingStation.Alarms;
using Zalvotia.Ics.AsphaltMixingStation.Clients;
using Zalvotia.Ics.AsphaltMixingStation.EntityFrameworkCore;
using Zalvotia.Ics.AsphaltMixingStation.Enums;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;
using Volo.Abp.Json;


namespace Zalvotia.Ics.AsphaltMixingStation.Records;

public class AsphaltMixingStationRecordRepository : EfCoreRepository<IAsphaltMixingStationDbContext, AsphaltMixingStationRecord, Guid>, IAsphaltMixingStationRecordRepository
{
    public AsphaltMixingStationRecordRepository(IDbContextProvider<IAsphaltMixingStationDbContext> dbContextProvider)
        : base(dbContextProvider)
    {
    }

    /// <summary>
    /// Mutates entity and the given details in place and saves nothing itself; classification must
    /// run before grading because the aggregate and powder checks select details by MaterialType.
    /// </summary>
    public virtual async Task CheckAlarmAsync(AsphaltMixingStationClient client, AsphaltMixingStationRecord entity, List<AsphaltMixingStationDetail> details)
    {
        #region 详情种类

        foreach (var detail in details)
        {
            // Only lines still marked Uncheck are classified, so a type set earlier is kept.
            if (detail.MaterialType != AsphaltMixingStationMaterialType.Uncheck)
            {
                continue;
            }

            // The marker tests run in order and the first match wins, so a title holding both the
            // asphalt and an aggregate marker becomes Asphalt; a title with no marker stays
            // Uncheck and is left out of every category below.
            if (detail.MaterialTitle.Contains("沥"))
            {
                detail.MaterialType = AsphaltMixingStationMaterialType.Asphalt;
            }
            else if (detail.MaterialTitle.Contains("骨") || detail.MaterialTitle.Contains("石"))
            {
                detail.MaterialType = AsphaltMixingStationMaterialType.Ordinary;
            }
            else if (detail.MaterialTitle.Contains("矿") || detail.MaterialTitle.Contains("粉"))
            {
                detail.MaterialType = AsphaltMixingStationMaterialType.MineralPowder;
            }
        }

        #endregion

        // Services are resolved from LazyServiceProvider when the method runs, not through the
        // constructor.
        var jsonSerializer = LazyServiceProvider.GetRequiredService<IJsonSerializer>();
        var clientRepository = LazyServiceProvider.GetRequiredService<IAsphaltMixingStationClientRepository>();
        var clientRecipeRepository = LazyServiceProvider.GetRequiredService<IAsphaltMixingStationClientRecipeRepository>();

        #region 报警计算

        //报警值默认正常
        entity.AlarmType = AsphaltMixingStationAlarmType.Normal;
        // AlarmType was just reset because the checks below only OR flags into it; without the
        // reset, flags from an earlier run on the same record would remain.
        entity.MaxAlarmLevel = AsphaltMixingStationAlarmLevel.Normal;

        // When no recipe is found, the per-category levels are not touched here, so MaxAlarmLevel
        // is computed from whatever levels the entity already holds.
        var clientRecipe = await clientRecipeRepository.GetAsync(client.Id, entity.Recipe);
        if (clientRecipe != null)
        {
            #region 油石比报警阶层

            // A non-positive recipe value keeps the entity's existing design content; if that is
            // not positive either, the asphalt check is skipped and its level stays Normal.
            if (clientRecipe.YouShiBi > 0)
            {
                entity.DesignAsphaltContent = clientRecipe.YouShiBi;
            }

            entity.AlarmLevelYSB = AsphaltMixingStationAlarmLevel.Normal;
            // Snapshot of the thresholds in the order lower entry, lower severe, lower fatal, then
            // upper entry, upper severe, upper fatal.
            entity.AlarmSettingYSB = jsonSerializer.Serialize(new [] { clientRecipe.YouShiBiFC, clientRecipe.YouShiBiFZ, clientRecipe.YouShiBiFG, clientRecipe.YouShiBiC, clientRecipe.YouShiBiZ, clientRecipe.YouShiBiG });

            if (entity.DesignAsphaltContent > 0)
            {
                // Actual minus design, so a negative value means less asphalt than designed.
                var deviation = entity.AsphaltContent - entity.DesignAsphaltContent;

                if (deviation < 0)
                {
                    // Example with design 4.5, actual 4.2, YouShiBiFC -0.2, YouShiBiFZ -0.3,
                    // YouShiBiFG -0.5: deviation -0.3 passes -0.2, misses -0.5, meets -0.3 and
                    // gives Severe; these comparisons include the boundary value.
                    if (deviation <= clientRecipe.YouShiBiFC)
                    {
                        entity.AlarmType |= AsphaltMixingStationAlarmType.OverProofLess;
                        entity.IsQualified = false;

                        if (deviation <= clientRecipe.YouShiBiFG)
                        {
                            entity.AlarmLevelYSB = AsphaltMixingStationAlarmLevel.Fatal;
                        }
                        else if (deviation <= clientRecipe.YouShiBiFZ)
                        {
                            entity.AlarmLevelYSB = AsphaltMixingStationAlarmLevel.Severe;

                        }
                        else
                        {
                            entity.AlarmLevelYSB = AsphaltMixingStationAlarmLevel.General;
                        }

                    }

                }
                else
                {
                    // A zero deviation lands here and raises an alarm only if YouShiBiC is zero or
                    // below.
                    if (deviation >= clientRecipe.YouShiBiC)
                    {
                        entity.AlarmType |= AsphaltMixingStationAlarmType.OverProofHigher;
                        entity.IsQualified = false;

                        if (deviation >= clientRecipe.YouShiBiG)
                        {
                            entity.AlarmLevelYSB = AsphaltMixingStationAlarmLevel.Fatal;
                        }
                        else if (deviation >= clientRecipe.YouShiBiZ)
                        {
                            entity.AlarmLevelYSB = AsphaltMixingStationAlarmLevel.Severe;
                        }
                        else
                        {
                            entity.AlarmLevelYSB = AsphaltMixingStationAlarmLevel.General;
                        }
                    }

                }
            }
            #endregion

            #region 骨料超标报警阶层

            entity.AlarmLevelGL = AsphaltMixingStationAlarmLevel.Normal;
            entity.AlarmSettingGL = jsonSerializer.Serialize(new [] { clientRecipe.GuLiaoFC, clientRecipe.GuLiaoFZ, clientRecipe.GuLiaoFG, clientRecipe.GuLiaoC, clientRecipe.GuLiaoZ, clientRecipe.GuLiaoG });
            // The Any guard is needed because Max and Min throw on an empty sequence when no
            // Ordinary detail exists.
            if (details.Any(b => b.MaterialType == AsphaltMixingStationMaterialType.Ordinary))
            {
                var maxDeviation = details.Where(b => b.MaterialType == AsphaltMixingStationMaterialType.Ordinary).Max(x => x.Overproof);
                var minDeviation = details.Where(b => b.MaterialType == AsphaltMixingStationMaterialType.Ordinary).Min(x => x.Overproof);

                // Only the side with the larger magnitude is graded; ties go to the upper side.
                // With overproofs -3, 1 and 2, min -3 outweighs max 2, so only the lower
                // thresholds apply.
                if (-minDeviation > maxDeviation)
                {
                    // Comparisons here are strict, unlike the asphalt checks, so a value equal to
                    // a threshold does not reach that level.
                    if (minDeviation < clientRecipe.GuLiaoFC)
                    {
                        entity.AlarmType |= AsphaltMixingStationAlarmType.OverProofHigher;
                        entity.IsQualified = false;

                        if (minDeviation < clientRecipe.GuLiaoFG)
                        {
                            entity.AlarmLevelGL = AsphaltMixingStationAlarmLevel.Fatal;
                        }
                        else if (minDeviation < clientRecipe.GuLiaoFZ)
                        {
                            entity.AlarmLevelGL = AsphaltMixingStationAlarmLevel.Severe;
                        }
                        else
                        {
                            entity.AlarmLevelGL = AsphaltMixingStationAlarmLevel.General;
                        }
                    }

                }
                else
                {
                    // Example with overproofs 1 and 4 and GuLiaoC 2, GuLiaoZ 3, GuLiaoG 5: 4
                    // exceeds 2 and 3 but not 5, giving Severe.
                    if (maxDeviation > clientRecipe.GuLiaoC)
                    {
                        entity.AlarmType |= AsphaltMixingStationAlarmType.OverProofHigher;
                        entity.IsQualified = false;

                        if (maxDeviation > clientRecipe.GuLiaoG)
                        {
                            entity.AlarmLevelGL = AsphaltMixingStationAlarmLevel.Fatal;
                        }
                        else if (maxDeviation > clientRecipe.GuLiaoZ)
                        {
                            entity.AlarmLevelGL = AsphaltMixingStationAlarmLevel.Severe;
                        }
                        else
                        {
                            entity.AlarmLevelGL = AsphaltMixingStationAlarmLevel.General;
                        }
                    }

                }

            }

            #endregion

            #region 矿粉超标报警阶层

            entity.AlarmLevelKF = AsphaltMixingStationAlarmLevel.Normal;
            // Mineral powder uses the same scheme as aggregate with its own thresholds, and both
            // sides set the MineralPowderOverProof flag.
            entity.AlarmSettingKF = jsonSerializer.Serialize(new [] { clientRecipe.KuangFenFC, clientRecipe.KuangFenFZ, clientRecipe.KuangFenFG, clientRecipe.KuangFenC, clientRecipe.KuangFenZ, clientRecipe.KuangFenG });
            // Guards Max and Min from an empty sequence when no MineralPowder detail exists.
            if (details.Any(b => b.MaterialType == AsphaltMixingStationMaterialType.MineralPowder))
            {
                var maxDeviation = details.Where(b => b.MaterialType == AsphaltMixingStationMaterialType.MineralPowder).Max(x => x.Overproof);
                var minDeviation = details.Where(b => b.MaterialType == AsphaltMixingStationMaterialType.MineralPowder).Min(x => x.Overproof);

                if (-minDeviation > maxDeviation)
                {
                    if (minDeviation < clientRecipe.KuangFenFC)
                    {
                        entity.AlarmType |= AsphaltMixingStationAlarmType.MineralPowderOverProof;
                        entity.IsQualified = false;

                        if (minDeviation < clientRecipe.KuangFenFG)
                        {
                            entity.AlarmLevelKF = AsphaltMixingStationAlarmLevel.Fatal;
                        }
                        else if (minDeviation < clientRecipe.KuangFenFZ)
                        {
                            entity.AlarmLevelKF = AsphaltMixingStationAlarmLevel.Severe;
                        }
                        else
                        {
                            entity.AlarmLevelKF = AsphaltMixingStationAlarmLevel.General;
                        }
                    }

                }
                else
                {
                    if (maxDeviation > clientRecipe.KuangFenC)
                    {
                        entity.AlarmType |= AsphaltMixingStationAlarmType.MineralPowderOverProof;
                        entity.IsQualified = false;

                        if (maxDeviation > clientRecipe.KuangFenG)
                        {
                            entity.AlarmLevelKF = AsphaltMixingStationAlarmLevel.Fatal;
                        }
                        else if (maxDeviation > clientRecipe.KuangFenZ)
                        {
                            entity.AlarmLevelKF = AsphaltMixingStationAlarmLevel.Severe;
                        }
                        else
                        {
                            entity.AlarmLevelKF = AsphaltMixingStationAlarmLevel.General;
                        }
                    }

                }

            }

            #endregion
        }

        // Levels are ranked by their underlying byte values, so the overall level is the most
        // severe of the three categories.
        entity.MaxAlarmLevel = (AsphaltMixingStationAlarmLevel) Math.Max(Math.Max((byte) entity.AlarmLevelYSB, (byte) entity.AlarmLevelGL), (byte) entity.AlarmLevelKF);
        // IsQualified is recomputed from the overall level, which replaces the false values set in
        // the branches; a record qualifies only when all three levels are Normal.
        entity.IsQualified = entity.MaxAlarmLevel == AsphaltMixingStationAlarmLevel.Normal;

        #endregion
    }
}
