namespace Zalvotia.Ics.AsphaltMixingStation.Enums;

/// <summary>
/// Ordered by severity, so the highest level is the largest value.
/// </summary>
public enum AsphaltMixingStationAlarmLevel : byte
{
    Normal,
    General,
    Severe,
    Fatal
}
