/*
 * Grades records of one seeded plant through the registered record repository and asserts the
 * levels, limits, flags and line types that CheckAlarmAsync writes. InitializeAsync seeds plant D1
 * with two recipes sharing all limits, with design ratio 5 for AC-13 and 0 for R0. CheckAsync
 * returns the record it was given, so asserts read fields set in place. Asphalt-ratio bounds count
 * as exceeded, while aggregate and powder values on a bound stay below it.
 */
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using Zalvotia.Ics.AsphaltMixingStation.Clients;
using Zalvotia.Ics.AsphaltMixingStation.Enums;
using Zalvotia.Ics.AsphaltMixingStation.Records;
using static Zalvotia.Ics.AsphaltMixingStation.Enums.AsphaltMixingStationAlarmLevel;
using Alarm = Zalvotia.Ics.AsphaltMixingStation.Enums.AsphaltMixingStationAlarmType;

namespace Zalvotia.Ics.AsphaltMixingStation.Tests;

public class AlarmCheckTests : AsphaltMixingStationTestBase
{
    private AsphaltMixingStationClient _client;

    public override async Task InitializeAsync()
    {
        await base.InitializeAsync();
        // autoSave stores the plant and recipes at once, so the recipe lookup during each check
        // can find them.
        _client = await Get<IAsphaltMixingStationClientRepository>().InsertAsync(new AsphaltMixingStationClient { DeviceNo = "D1" }, true);
        var recipes = Get<IAsphaltMixingStationClientRecipeRepository>();
        foreach (var (name, ratio) in new[] { ("AC-13", 5m), ("R0", 0m) })
        {
            await recipes.InsertAsync(new AsphaltMixingStationClientRecipe
            {
                ClientId = _client.Id, Recipe = name, YouShiBi = ratio,
                YouShiBiC = 0.3m, YouShiBiZ = 0.5m, YouShiBiG = 0.8m, YouShiBiFC = -0.3m, YouShiBiFZ = -0.5m, YouShiBiFG = -0.8m,
                GuLiaoC = 2, GuLiaoZ = 4, GuLiaoG = 6, GuLiaoFC = -1, GuLiaoFZ = -3, GuLiaoFG = -5,
                KuangFenC = 1, KuangFenZ = 2, KuangFenG = 3, KuangFenFC = -1, KuangFenFZ = -2, KuangFenFG = -3
            }, true);
        }
    }

    /// <summary>
    /// ToList copies only references, so the types set on the lines are visible in the caller's
    /// array.
    /// </summary>
    private async Task<AsphaltMixingStationRecord> CheckAsync(AsphaltMixingStationRecord record, params AsphaltMixingStationDetail[] details)
    {
        await Get<IAsphaltMixingStationRecordRepository>().CheckAlarmAsync(_client, record, details.ToList());
        return record;
    }

    private static AsphaltMixingStationDetail Line(string title, decimal overproof) => new() { MaterialTitle = title, Overproof = overproof };

    [Fact]
    public async Task Check_types_the_lines_and_grades_the_record_against_its_recipe()
    {
        // Already typed Ordinary; the last expected type shows a line with a type keeps it.
        var typed = new AsphaltMixingStationDetail { MaterialTitle = "矿粉", MaterialType = AsphaltMixingStationMaterialType.Ordinary };
        var details = new[] { Line("沥青", 0.1m), Line("骨料1", -5), Line("石屑", 2), Line("沥青石", 0), Line("填料粉", 3.5m), Line("水", 9), typed };

        var record = await CheckAsync(new AsphaltMixingStationRecord { Recipe = "AC-13", AsphaltContent = 4.6m }, details);

        // In line order; the sixth title gets no type and stays Uncheck.
        Assert.Equal(new[] { "Asphalt", "Ordinary", "Ordinary", "Asphalt", "MineralPowder", "Uncheck", "Ordinary" }, details.Select(d => d.MaterialType.ToString()));
        Assert.Equal(5m, record.DesignAsphaltContent);
        // Limits are stored low general, severe and fatal first, then the high ones.
        Assert.Equal("[-0.3,-0.5,-0.8,0.3,0.5,0.8]", record.AlarmSettingYSB);
        Assert.Equal("[-1,-3,-5,2,4,6]", record.AlarmSettingGL);
        Assert.Equal("[-1,-2,-3,1,2,3]", record.AlarmSettingKF);
        // 4.6 against design 5 is -0.4, past -0.3 but not -0.5: General; aggregate -5 sits on the
        // fatal bound, which does not count: Severe; powder 3.5 is past 3: Fatal.
        Assert.Equal((General, Severe, Fatal), (record.AlarmLevelYSB, record.AlarmLevelGL, record.AlarmLevelKF));
        Assert.Equal(Alarm.OverProofLess | Alarm.OverProofHigher | Alarm.MineralPowderOverProof, record.AlarmType);
        // Fatal is the largest of the three levels, and the record is not qualified.
        Assert.Equal((Fatal, false), (record.MaxAlarmLevel, record.IsQualified));
    }

    [Fact]
    public async Task Asphalt_ratio_bounds_count_as_exceeded_aggregate_and_powder_bounds_do_not()
    {
        // A tie between the aggregate sides grades the high side: +4 is General, -4 would be Severe.
        var high = await CheckAsync(new AsphaltMixingStationRecord { Recipe = "AC-13", AsphaltContent = 5.3m }, Line("骨料", -4), Line("骨料", 4), Line("矿粉", 1));
        // Ratio +0.3 on its bound is General; aggregate +4 on the severe bound stays General;
        // powder 1 on its general bound stays Normal.
        Assert.Equal((General, General, Normal, Alarm.OverProofHigher), (high.AlarmLevelYSB, high.AlarmLevelGL, high.AlarmLevelKF, high.AlarmType));

        var low = await CheckAsync(new AsphaltMixingStationRecord { Recipe = "AC-13", AsphaltContent = 4.7m }, Line("骨料", -1), Line("矿粉", -2.5m));
        // Ratio -0.3 on the bound is General; aggregate -1 on its bound stays Normal; powder -2.5
        // is past -2: Severe.
        Assert.Equal((General, Normal, Severe, Alarm.OverProofLess | Alarm.MineralPowderOverProof), (low.AlarmLevelYSB, low.AlarmLevelGL, low.AlarmLevelKF, low.AlarmType));
    }

    [Fact]
    public async Task Recipe_ratio_of_zero_keeps_the_records_design_ratio()
    {
        // R0's ratio is 0, so the record's design 4 stays; 4.6 - 4 = 0.6 passes 0.5 but not 0.8:
        // Severe.
        var designed = await CheckAsync(new AsphaltMixingStationRecord { Recipe = "R0", DesignAsphaltContent = 4m, AsphaltContent = 4.6m });
        Assert.Equal((4m, Severe), (designed.DesignAsphaltContent, designed.AlarmLevelYSB));

        // With both design ratios 0 the ratio grades Normal even at 9.
        var undesigned = await CheckAsync(new AsphaltMixingStationRecord { Recipe = "R0", AsphaltContent = 9m });
        Assert.Equal((Normal, true), (undesigned.AlarmLevelYSB, undesigned.IsQualified));
    }

    [Fact]
    public async Task Check_without_a_recipe_keeps_the_levels_and_a_second_run_drops_earlier_alarms()
    {
        // No recipe is named "none": the preset aggregate level Severe stays and becomes the
        // maximum, the record turns unqualified and its alarm type resets to Normal.
        var unmatched = await CheckAsync(new AsphaltMixingStationRecord { Recipe = "none", AlarmLevelGL = Severe, AlarmType = Alarm.OverProofLess, IsQualified = true });
        Assert.Equal((Severe, Severe, false, Alarm.Normal), (unmatched.AlarmLevelGL, unmatched.MaxAlarmLevel, unmatched.IsQualified, unmatched.AlarmType));

        var record = await CheckAsync(new AsphaltMixingStationRecord { Recipe = "AC-13", AsphaltContent = 4.6m });
        // A second check on the same object, now with deviation 0, clears the General ratio alarm
        // of the first run.
        record.AsphaltContent = 5m;
        await CheckAsync(record);
        Assert.Equal((Alarm.Normal, Normal, Normal, true), (record.AlarmType, record.AlarmLevelYSB, record.MaxAlarmLevel, record.IsQualified));
    }
}
