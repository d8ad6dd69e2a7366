/*
 * Alarm directions of a record, combined with bitwise OR; Normal means none.
 */
using System;

namespace Zalvotia.Ics.AsphaltMixingStation.Enums;

[Flags]
public enum AsphaltMixingStationAlarmType
{
    Normal = 0,
    OverProofLess = 1,
    OverProofHigher = 2,
    MineralPowderOverProof = 4
}
