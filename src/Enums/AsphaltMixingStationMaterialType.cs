namespace Zalvotia.Ics.AsphaltMixingStation.Enums;

/// <summary>
/// The material of a detail line; Uncheck until the line is typed.
/// </summary>
public enum AsphaltMixingStationMaterialType
{
    Uncheck,
    Asphalt,
    Ordinary,
    MineralPowder
}
