/*
 * Declares the RectInfo overlay and enumerations for registry options, replace options, rounding,
 * row kinds and simulation settings. RectInfo stores two corners as six ints and also exposes them
 * as two PointInfo values over the same bytes. A few enums are bit sets whose members are distinct
 * powers of two and can be combined with OR. The rest take their numbers from declaration order,
 * so reordering their members changes what stored integers mean.
 */
using System;
using System.Runtime.InteropServices;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Common.SupportClasses {
    /// <summary>
    /// The struct is 24 bytes. p1 covers L, t and z1 at offsets 0 to 8, and p2 covers r, b and z2
    /// at offsets 12 to 20, so p1.x is L and p2.y is b.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct RectInfo {
        [FieldOffset(0)]
        public int L;

        [FieldOffset(4)]
        public int t;

        [FieldOffset(8)]
        public int z1;

        [FieldOffset(12)]
        public int r;

        [FieldOffset(16)]
        public int b;

        [FieldOffset(20)]
        public int z2;

        [FieldOffset(0)]
        public PointInfo p1;

        [FieldOffset(12)]
        public PointInfo p2;
    }

    /// <summary>
    /// NonVolatile is 0, so it means the absence of the other bits rather than a bit of its own;
    /// Volatile | BackupRestore is 5.
    /// </summary>
    [Flags]
    public enum RegOption {
        NonVolatile = 0,
        Volatile = 0x1,
        CreateLink = 0x2,
        BackupRestore = 0x4,
        OpenLink = 0x8
    }

    public enum RegResult { CreatedNewKey = 0x00000001, OpenedExistingKey = 0x00000002 }

    /// <summary>
    /// There is no Flags attribute, but the values are separate bits, so rfReplaceAll |
    /// rfIgnoreCase is 3.
    /// </summary>
    public enum ReplaceFlags { rfNone = 0, rfReplaceAll = 1, rfIgnoreCase = 2 }
    public enum RoundType {
        None,
        Rounded, RoundedFormatted
    }
    public enum RowType {
        FillerHeader,
        Header,
        Even, Odd
    }
    /// <summary>
    /// The ordinals 0 to 6 are not the percentiles in the names: SIM_10_TH_PERCENTILE is 1 and
    /// SIM_90_TH_PERCENTILE is 5.
    /// </summary>
    public enum SIM_ActuatedPercentile {
        SIM_0_TH_PERCENTILE,
        SIM_10_TH_PERCENTILE,
        SIM_30_TH_PERCENTILE,
        SIM_50_TH_PERCENTILE,
        SIM_70_TH_PERCENTILE,
        SIM_90_TH_PERCENTILE,
        SIM_100_TH_PERCENTILE
    }

    /// <summary>
    /// The members have no explicit values, so they run from 0 (AF_HIDE_STREET_NAME) to 7
    /// (AF_CW_RRFB).
    /// </summary>
    public enum SIM_ApproachFlagEnum {
        AF_HIDE_STREET_NAME,
        AF_HIDE_LINK,
        AF_HIDE_NAME_IN_REPORT,
        AF_CROSSWALK_IS_CLOSED,
        AF_CURBE_IS_PRESENT,
        AF_BIKE_VEHICLE_PARKED,
        AF_CW_MARKED,
        AF_CW_RRFB
    }
    public enum SIM_BingMapZoomEnum {
        BING_ZOOM_HIGH, BING_ZOOM_MED, BING_ZOOM_LOW
    }
    /// <summary>
    /// The ordinals are left 0, none 1 and right 2, so the no-change case sits numerically between
    /// the two directions.
    /// </summary>
    public enum SIM_ChangeLaneDirection {
        SIM_CHANGE_LANE_TO_LEFT,
        SIM_CHANGE_LANE_NONE,
        SIM_CHANGE_LANE_TO_RIGHT
    }
    public enum SIM_ChangeLaneDistanceType {
        CHANGE_LANE_MAND_DIST,
        CHANGE_LANE_TRY_DIST,
        CHANGE_LANE_MAND_DIST_2,
        CHANGE_LANE_TRY_DIST_2
    }

    /// <summary>
    /// The ordinals run from SELF_COURSE 0 through hard left to hard right 7, with THRU_COURSE at
    /// 4.
    /// </summary>
    public enum SIM_CourseTypeEnum {
        SELF_COURSE, HARD_LEFT_COURSE, LEFT_COURSE, SOFT_LEFT_COURSE, THRU_COURSE, SOFT_RIGHT_COURSE,
        RIGHT_COURSE, HARD_RIGHT_COURSE
    }

    /// <summary>
    /// The trailing //0, //6, //11 and //16 comments mark ordinals; counting on, itCoordinationMode
    /// is 25. Inserting a member in the middle renumbers everything after it and leaves those
    /// markers wrong.
    /// </summary>
    public enum SIM_DataTypeEnum {
        itFixed,             //0
        itCBD,
        itCycle,
        itMaxCycle,
        itRefPhase,
        itRefPos,
        itMasterInt,     //6
        itControlType,
        itControlTypeSoft,
        itNodeNumber,
        itOffset,
        itInRad,         //11
        itOutRad,
        itNLanes,
        itCircSpeed,
        itColor,
        itElevation,      //16
        itX,
        itY,
        itYield,
        itFlashingYellowArrow,
        itFlashDontWalk,
        itStopInWalk,
        itNoReactionDelayOnYellow,
        itSneakersPerCycle,
        itCoordinationMode
    }
    public enum SIM_DefaultsCategoryEnum { SIM_NET_DEFAULTS, SIM_DETECTOR_TEMPLATES }
    [Flags]
    public enum SIM_DynamicPhaseStateEnum : int {
        /// <summary>
        /// The dp bits take 0x1 through 0x80, and every ps bit starts at 0x100, so the two groups
        /// never overlap; psTerminate at 0x8000 is the highest bit used. psNone is 0, so it cannot
        /// be tested with a bitwise AND, only by comparing the whole value.
        /// </summary>
        dpPedCall = 0x1,
        dpVehCall = 0x2,
        dpSkipLag = 0x4,
        dpDone = 0x8,
        dpDoingPed = 0x10,
        dpGapOut = 0x20,
        dpYield = 0x40,
        dpDelayCall = 0x80,
        // The actuated controller's phase states of its own (TActuatedController, TActPhase; the history file keeps the
        // low byte)
        psNone = 0, psLockedInCycleDC = 0x100, psPhaseMaxOpen = 0x200,
        psApplyMinRecall = 0x400, psForceOff = 0x800, psNoLag = 0x1000, psPedConfl = 0x2000, psPedRecall = 0x4000,
        psTerminate = 0x8000
    }
    public enum SIM_FeetMetric { SIM_FEET, SIM_METRIC }
}
