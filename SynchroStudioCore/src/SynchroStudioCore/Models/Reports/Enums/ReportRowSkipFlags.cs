using System;

namespace SynchroStudioCore.Models.Reports.Enums
{
    [Flags]
    public enum ReportRowSkipFlags
    {
        None = 0b00000000000000000000,

        SkipIfNonActuatedControlType = 0b0000000000000000001,
        SkipIfNoParking = 0b0000000000000000010,
        SkipIfHeavyVehiclesDefault = 0b0000000000000000100,
        SkipIfNoBuses = 0b0000000000000001000,
        SkipIfNoPeds = 0b0000000000000010000,
        SkipIfNoPedPhase = 0b0000000000000100000,
        SkipIfNoBicycles = 0b0000000000001000000,
        SkipIfTurnSpeedDefault = 0b0000000000010000000,
        SkipIfGrowthDefault = 0b0000000000100000000,
        SkipIfNoGrade = 0b0000000001000000000,
        SkipIfDefaultLaneWidth = 0b0000000010000000000,
        SkipIfNoStorage = 0b0000000100000000000,

        SkipIfNoVolumeDensity = 0b0000001000000000000,
        SkipIfNoMidBlockVolume = 0b0000010000000000000,

        SkipIfNoDetector1 = 0b0000100000000000001,
        SkipIfNoDetector2 = 0b0001000000000000001,
        SkipIfNoDetector3 = 0b0010000000000000001,
        SkipIfNoDetector4 = 0b0100000000000000001,
        SkipIfNoDetector5 = 0b1000000000000000001,
        SkipIfActuatedControlType = 0b10000000000000000000,
    }
}
