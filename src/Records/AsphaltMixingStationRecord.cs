using System;
using Volo.Abp.Domain.Entities;
using Zalvotia.Ics.AsphaltMixingStation.Enums;

namespace Zalvotia.Ics.AsphaltMixingStation.Records;

/// <summary>
/// A batch record, graded against its recipe: YSB is the asphalt ratio, GL the aggregate and KF
/// the mineral powder; each AlarmSetting holds the limits used as a JSON array.
/// </summary>
public class AsphaltMixingStationRecord : Entity<Guid>
{
    public virtual string Recipe { get; set; }
    public virtual decimal AsphaltContent { get; set; }
    public virtual decimal DesignAsphaltContent { get; set; }
    public virtual AsphaltMixingStationAlarmType AlarmType { get; set; }
    public virtual AsphaltMixingStationAlarmLevel MaxAlarmLevel { get; set; }
    public virtual bool IsQualified { get; set; }
    public virtual AsphaltMixingStationAlarmLevel AlarmLevelYSB { get; set; }
    public virtual string? AlarmSettingYSB { get; set; }
    public virtual AsphaltMixingStationAlarmLevel AlarmLevelGL { get; set; }
    public virtual string? AlarmSettingGL { get; set; }
    public virtual AsphaltMixingStationAlarmLevel AlarmLevelKF { get; set; }
    public virtual string? AlarmSettingKF { get; set; }
}
