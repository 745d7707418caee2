/*
 * Holds the inputs and results of a signalized arterial analysis as public fixed-size arrays and
 * turns them into a quoted, comma-separated text block. Callers fill the fields directly and then
 * call ToHCMText, which reads them in a fixed order and keeps no state of its own between calls.
 * Most arrays get one extra slot per dimension so that 1-based indices line up with the loops that
 * read them. ToHCMText writes data for intersection 1 and segment 1 only, apart from the
 * per-segment speed-limit and lane rows. It reorders lane-group and phase columns through two
 * local index tables, and it switches the thread culture to invariant while it runs, restoring it
 * afterwards.
 */
namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.InteropServices;

    using SynchroStudioCore.Common.SupportClasses;
    using SynchroStudioCore.Models;

    /// <summary>
    /// Plain data holder: it has no validation and no invariants beyond the array sizes fixed at
    /// construction. Any code holding an instance can change any field between filling it and
    /// serialising it.
    /// </summary>
    public class HCM6th_SIGNAL_IN
    {
        /// <summary>
        /// Every array below is declared with a size of N + r1, so index N is valid and 1-based
        /// loops such as 1..NbrSegments fit without shifting. Index 0 of each dimension is left as
        /// spare space. These are static readonly fields rather than const, but static
        /// initialisation finishes before any instance field initializer uses them.
        /// </summary>
        public static readonly int r1 = 1;
        public static readonly int r2 = 2;
        public static readonly int r3 = 3;
        public static readonly int r4 = 4;
        public static readonly int r8 = 8; //maxphases
        public static readonly int r12 = 12; //maxHeadings indexed 0-11 but actually only uses 1-8
        public static readonly int r18 = 18; //max lane groups
        public static readonly int s4 = 4;
        /// <summary>
        /// These three sizes come from HCM_CommonConstantsBase and are read once, when the type is
        /// initialised. Every intersection, segment and access-point dimension below depends on
        /// them. Changing them changes the length of those dimensions and therefore which indices
        /// are valid.
        /// </summary>
        public static readonly int rMaxNumberOfIntersections = HCM_CommonConstantsBase.MaxNumberOfIntersections;
        public static readonly int rmaxSeg = HCM_CommonConstantsBase.maxSeg;
        public static readonly int rmaxAP = HCM_CommonConstantsBase.maxAP;

        /// <summary>
        /// Written unchanged as an integer on the first row of ToHCMText output.
        /// </summary>
        public int
    iChapt; // Analysis format option. If ChapNbr = HCM2000, ChapNbr = "2000" otherwise ChapNbr = " "
        /// <summary>
        /// ToHCMText writes this value and the other float settings below with the ".##" pattern.
        /// That pattern drops the leading zero, so 0.25 is written as ".25".
        /// </summary>
        public float AnalysisTime; // Analysis time period
        public float SatFlowRate; // Base satuation flow rate
        public float Sneakers; // Effectiveness of passage time in providing start-up lost time
        public int maxIterations; // Max algorithm iterations
        public float DistBetweenStoredVeh;
        public float LeftTurnEquivalency; //Protected + permitted mixed mode
        public float RightTurnEquivalency; //Right turn equivalency in a shared lane
        public float CriticalLeftTurnGap;
        public float FollowUpLeftTurnGap_excl;
        public float DecelRate; // Deceleration rate in arterial calculations
        public float AccelRate; // Acceleration rate in arterial calculations
        public float StopSpeed; // Lower speed limit for use in vehicle stopping delay calculations
        public float CriticalMergeGap;
        public float QueLengthPercent; // Percentile of vehicles spiils back into adjacent intersections
        public float HeavyVehEquivalency;
        public float StoredCarLength;
        public float StoredTruckLength;
        public float PortionPushingButton; //Portion of pedestrian actually pushing ped button
        /// <summary>
        /// Written to the text as a single value. The serialiser itself still reads only
        /// intersection 1 of each per-intersection array.
        /// </summary>
        public int NbrIntersections; // Number of intersections along arterial
        public int MultiPeriod; // Multi-period analysis control
        public float SystemLength; // Length of arterial system to be evaluated
        /// <summary>
        /// Drives the per-segment loops in ToHCMText. It must not exceed rmaxSeg, or indexing
        /// SegSpeedLimit and SegThruLanes throws inside the method's try block.
        /// </summary>
        public int NbrSegments; // Number of segments to be evaluated
        public float SystemCycleLength; // System cycle length
        public float ControllingTime; // Total intersection time
        /// <summary>
        /// Starts as an empty string rather than null so that a fresh instance writes empty quotes.
        /// ToHCMText wraps this value in double quotes.
        /// </summary>
        public string Phase2Direction = string.Empty; // Direction of phase two
        public int IterationNbr;
        /// <summary>
        /// Also written inside double quotes. It starts empty for the same reason as
        /// Phase2Direction.
        /// </summary>
        public string AreaType = string.Empty;

        /// <summary>
        /// Lane-group arrays are indexed [intersection, lane-group column], and the second
        /// dimension has r18 + r1 = 19 entries (0..18). ToHCMText reads only the twelve columns
        /// listed in its iPhaseArray table, so a value stored in any other column is never written
        /// out.
        /// </summary>
        public float[,] IntVolumeN = new float[rMaxNumberOfIntersections + r1, r18 + r1]; // Lane group volumes, vph
        public float[,] IntRTORVolumeN = new float[rMaxNumberOfIntersections + r1, r18 + r1]; // Right turns on red per hour
        public float[,] IntUnsigVolumeN = new float[rMaxNumberOfIntersections + r1, r18 + r1]; // Lane group unsignalized volumes, vph
        public float[,] IntUnsigDelayN = new float[rMaxNumberOfIntersections + r1, r18 + r1]; // Unsignalized intersection delay, s/veh
        public float[,] IntUnsigStopsN = new float[rMaxNumberOfIntersections + r1, r18 + r1]; // Unsignalized intersection stops, stops/veh
        public float[,] IntPlatoonRatioN = new float[rMaxNumberOfIntersections + r1, r18 + r1]; // Arterial Platoon ratio
        /// <summary>
        /// String lane-group arrays start with null elements. ToHCMText concatenates them between
        /// quotes, and C# concatenation turns null into an empty string, so an unset cell is
        /// written as "".
        /// </summary>
        public string[,] IntRightLaneInfluenceN = new string[rMaxNumberOfIntersections + r1, r18 + r1]; // Shared & right lane influence
        public float[,] IntInitialQueN = new float[rMaxNumberOfIntersections + r1, r18 + r1]; // Queue at start of analysis
        public float[,] IntSpeedLimitN = new float[rMaxNumberOfIntersections + r1, r18 + r1]; // Lane group speed limits mph
        public float[,] IntSatFlowN = new float[rMaxNumberOfIntersections + r1, r18 + r1]; // Lane group saturation flow rates, vphg
        public float[,] IntPctHeavyVehN = new float[rMaxNumberOfIntersections + r1, r18 + r1]; // Heavy vehicle percentage
        public float[,] IntLaneUseFactorN = new float[rMaxNumberOfIntersections + r1, r18 + r1]; // Lane utilization factors for lane groups
        public float[,] IntStartUpLostTimeN = new float[rMaxNumberOfIntersections + r1, r18 + r1]; // Lane group start up lost time s
        public float[,] IntEndUseN = new float[rMaxNumberOfIntersections + r1, r18 + r1]; // Lane group vehicle extension time, s
        public float[,] IntFilterFactorN = new float[rMaxNumberOfIntersections + r1, r18 + r1]; // Volume filtering factors
        public float[,] IntPedVolumeN = new float[rMaxNumberOfIntersections + r1, r18 + r1]; // Pedestrian volumes per hour
        public float[,] IntBikeVolumeN = new float[rMaxNumberOfIntersections + r1, r18 + r1]; // Bicycle volumes, bikes/hour
        /// <summary>
        /// Indexed [intersection, period, lane-group column]. The period dimension has r4 + r1 = 5
        /// entries, and ToHCMText writes periods 1 through 4 as four separate labelled rows.
        /// </summary>
        public float[,,] IntMultiPeriodCountN =
            new float[rMaxNumberOfIntersections + r1, r4 + r1, r18 + r1]; // Lane group volumes, vph
        public string[,] IntLaneGroupVolumeUseN = new string[rMaxNumberOfIntersections + r1, r18 + r1]; // Volume group lane use
        /// <summary>
        /// Indexed [intersection, lane-group column, group]. The last dimension has r3 + r1 = 4
        /// entries; groups 1..3 are written, each on its own row.
        /// </summary>
        public float[,,] IntLaneGroupVolumeN = new float[rMaxNumberOfIntersections + r1, r18 + r1, r3 + r1]; // Volume group on approach (L, T, R) //2
        /// <summary>
        /// An integer array, so ToHCMText writes it with Convert.ToString instead of a decimal
        /// pattern.
        /// </summary>
        public int[,] IntLanesN = new int[rMaxNumberOfIntersections + r1, r18 + r1]; // Number of lanes in a lane group //4
        public float[,] IntBayLengthN = new float[rMaxNumberOfIntersections + r1, r18 + r1]; // Length of a stored lane
        public float[,] IntDetectorLengthN = new float[rMaxNumberOfIntersections + r1, r18 + r1]; // Detector length
        /// <summary>
        /// Written as quoted strings in the same column order as the numeric lane-group rows.
        /// Element [0, 1..3] also supplies part of the row labels for the IntLaneGroupVolume rows.
        /// </summary>
        public string[,] IntLaneAssignN =
            new string[rMaxNumberOfIntersections + r1, r18 + r1]; // Similar to IntLaneGroupVolumeN, letters used instead of numbers //5
        public float[,] IntReceivedLanesN = new float[rMaxNumberOfIntersections + r1, r18 + r1]; // Number of lanes received from an approach
        public string[,] IntParkingPresenceN = new string[rMaxNumberOfIntersections + r1, r18 + r1]; // Presence of on street parking
        public float[,] IntParkingManeuversN = new float[rMaxNumberOfIntersections + r1, r18 + r1]; // Parking maneuvers per hour
        public float[,] IntBusStopRateN = new float[rMaxNumberOfIntersections + r1, r18 + r1]; // Bus stops per hour
        /// <summary>
        /// Phase arrays are indexed [intersection, phase], and the phase dimension has r8 + r1 = 9
        /// entries. ToHCMText reads phases 1..8 through its iC2NArray table, in the order 5, 2, 1,
        /// 6, 3, 8, 7, 4.
        /// </summary>
        public string[,] PhaseMovementN =
            new string[rMaxNumberOfIntersections + r1, r8 + r1]; // Controlling movement for a phase  //8
        public string[,] PhaseSequenceN = new string[rMaxNumberOfIntersections + r1, r8 + r1]; // Current phase in the sequence
        public string[,] PhaseLeftModeN = new string[rMaxNumberOfIntersections + r1, r8 + r1]; // Controlling left turn mode
        /// <summary>
        /// The integer phase flags from here on are written as whole numbers through
        /// Convert.ToString.
        /// </summary>
        public int[,] PhaseProtRightN = new int[rMaxNumberOfIntersections + r1, r8 + r1]; // Controlling for error checking
        public float[,] PhasePassTimeN = new float[rMaxNumberOfIntersections + r1, r8 + r1]; // Passage time, s
        public float[,] PhaseMinGreenN = new float[rMaxNumberOfIntersections + r1, r8 + r1]; // Initial interval or minimum green, s
        public int[,] PhaseRecall2MaxN = new int[rMaxNumberOfIntersections + r1, r8 + r1]; // Max recall or maximum recall
        public int[,] PhaseRecallOnN = new int[rMaxNumberOfIntersections + r1, r8 + r1]; // Default recall or minimum recall, minimum recall, soft recall
        public int[,] PhaseDualEntryN = new int[rMaxNumberOfIntersections + r1, r8 + r1]; // Dual eclipse phase recall or non-actuated phase - 0 || 1
        public int[,] PhaseGapOutN =
            new int[rMaxNumberOfIntersections + r1, r8 +
                                                    r1]; // Allow phase sequence to skip if not call has been placed during this phase
        public int[,] PhaseDallasN = new int[rMaxNumberOfIntersections + r1, r8 + r1]; // Use dallas algorithm - 0-no ,1-yes
        /// <summary>
        /// Indexed [intersection, phase, group], with a group dimension of r3 + r1 = 4. Unlike most
        /// three-dimensional arrays here, ToHCMText writes all four group indices, 0 through 3. It
        /// also writes the phases in natural order 1..8 rather than the iC2NArray order.
        /// </summary>
        public int[,,] TimerPhaseAssign = new int[rMaxNumberOfIntersections + r1, r8 + r1, r3 + r1]; // Hold Force Permissive Period //32
        /// <summary>
        /// Per-intersection scalars such as this one, Offset, ReferencePhase, ReferencePoint and
        /// ForceMode are each written once, from index 1 only.
        /// </summary>
        public float[] CycleLength = new float[rMaxNumberOfIntersections + r1]; // Approach cycle = sum of all phase green and yellow times
        public float[,] PhaseMaxGreenN = new float[rMaxNumberOfIntersections + r1, r8 + r1]; // Max 1 or maximum initial, s
        public float[,] PhaseYellowN = new float[rMaxNumberOfIntersections + r1, r8 + r1]; // Yellow time, s
        public float[,] PhaseRedClearN = new float[rMaxNumberOfIntersections + r1, r8 + r1]; // All red clearance interval, s
        public float[,] PhasePedGreenN = new float[rMaxNumberOfIntersections + r1, r8 + r1]; // Pedestrian WALK time
        public int[,] PhaseRecall2PedN = new int[rMaxNumberOfIntersections + r1, r8 + r1]; // Ped Recall
        public int[,] TimerProtPermWithShared = new int[rMaxNumberOfIntersections + r1, r8 + r1]; // Actuated operation with shared lanes
        public float[,] PhaseSplitsN = new float[rMaxNumberOfIntersections + r1, r8 + r1]; // Phase time splits
        public int[] ReferencePhase = new int[rMaxNumberOfIntersections + r1]; // Reference phase
        public float[] Offset = new float[rMaxNumberOfIntersections + r1]; // Phase offset, s
        public int[] ReferencePoint = new int[rMaxNumberOfIntersections + r1]; // Reference point
        public int[] ForceMode = new int[rMaxNumberOfIntersections + r1]; // Force mode, 1=fixed, 2=floating, 0 = uncoordinated
        /// <summary>
        /// Written as an integer on the last row of the ToHCMText output.
        /// </summary>
        public int IsIntersectionGeometryInClockwiseOrientation;

        /// <summary>
        /// Segment arrays are indexed [segment, direction], and the direction dimension has r2 + r1
        /// = 3 entries. The speed-limit and lane rows write directions 1 and 2 for each segment.
        /// The other segment rows write indices 0, 1 and 2 for segment 1.
        /// </summary>
        public float[,] SegSpeedLimit = new float[rmaxSeg + r1, r2 + r1]; // Link speed limits
        public float[,] SegThruLanes = new float[rmaxSeg + r1, r2 + r1]; // Number between intersections
        /// <summary>
        /// One dimension only, indexed by segment. ToHCMText writes only segment 1 from this array.
        /// </summary>
        public float[] SegLength = new float[rmaxSeg + r1]; // Length between intersections
        public float[,] SegWidthOfIntersection = new float[rmaxSeg + r1, r2 + r1]; // Width of intersection
        public float[,] SegLenWithRestrictiveMedian =
            new float[rmaxSeg + r1, r2 + r1]; // Length of portion of segment with restrictive median
        public float[,] SegLenWithNonRestrictiveMedian =
            new float[rmaxSeg + r1, r2 + r1]; // Length of portion of segment with non-restrictive median
        public float[,] SegPercentWithCurb = new float[rmaxSeg + r1, r2 + r1]; // Percent of segment with curb
        public float[,] SegNbrAcPtOnRight = new float[rmaxSeg + r1, r2 + r1]; // Number of access points poer mile for right lane
        public float[,] SegPercentWithPark = new float[rmaxSeg + r1, r2 + r1]; // Percent of segment with parking
        public float[,] SegOtherDelay = new float[rmaxSeg + r1, r2 + r1]; // other delay per veh miles
        public float[,] ODseeds = new float[r4 + r1, r4 + r1]; // OD Patterns: Originating from outside of system
        /// <summary>
        /// Indexed [segment, access point, heading], and the heading dimension has r12 + r1 = 13
        /// entries (0..12). ToHCMText writes segment 1, access point 1 and skips heading indices of
        /// 13 or more.
        /// </summary>
        public float[,,] AcPtVolumeH = new float[rmaxSeg + r1, rmaxAP + r1, r12 + r1]; // Acces Point day in per hour
        public float[,,] AcPtLanesH = new float[rmaxSeg + r1, rmaxAP + r1, r12 + r1]; // Acces Point day in per hour
        public float[,] AcPtLocation = new float[rmaxSeg + r1, rmaxAP + r1]; // Access point location, miles from origin
        /// <summary>
        /// Only element [1] is written.
        /// </summary>
        public int[] NbrAccessPoints = new int[rmaxSeg + r1]; // Number of access points
        /// <summary>
        /// H2N has 13 elements and C2N has 9. ToHCMText bounds-checks its lookups into both against
        /// these lengths.
        /// </summary>
        public int[] H2N = new int[r12 + r1]; // Key to heading directions
        public int[] C2N = new int[r8 + r1]; // Key to controller phase numbers

        // results: output
        public float[,] PhaseIntergreenN =
            new float[rMaxNumberOfIntersections + r1, r8 +
                                                      r1]; // Phase yellow plus phase red time, s
        /// <summary>
        /// The fields from here on form the results section. ToHCMText writes them after the input
        /// rows, in the same column orders: lane-group arrays through iPhaseArray and phase or
        /// approach arrays through iC2NArray.
        /// </summary>
        public float[,] IntCapacityN = new float[rMaxNumberOfIntersections + r1, r18 + r1]; // Lane group regular vehicle capacity, vph
        public float[,] IntPortionOnGreenN =
            new float[rMaxNumberOfIntersections + r1, r18 + r1]; // Lane group portion of arrivals on green
        /// <summary>
        /// Although named per approach, this array and IntApproachVolume and IntApproachStops are
        /// sized by phase (r8 + r1). ToHCMText writes them in iC2NArray order.
        /// </summary>
        public float[,] IntApproachDelay = new float[rMaxNumberOfIntersections + r1, r8 + r1]; // Control delay for approch
        public float[,] IntApproachVolume = new float[rMaxNumberOfIntersections + r1, r8 + r1]; // Approach volume
        public float[,] IntLaneGradeHVAreaFactorsN =
            new float[rMaxNumberOfIntersections + r1, r18 + r1]; // Combined adjustment for Lane grade, Heavy vehc and Area type
        public float[,] IntMidSegCapFactorN =
            new float[rMaxNumberOfIntersections + r1, r18 + r1]; // Midsegment capacity factor (adjustment factor due to upstream signal)
        public float[,] IntSpillbackFactorN =
            new float[rMaxNumberOfIntersections + r1,
                r18 + r1]; // Lane group adjustment factor for approach lane blockage by a downstream queue
        public float[,] IntOriginalVolumeN =
            new float[rMaxNumberOfIntersections + r1, r18 + r1]; // Lane group proected arrivals, vphg before filtering
        public float[,] IntSaturatedCapacityN =
            new float[rMaxNumberOfIntersections + r1, r18 + r1]; // Lane group free saturated capacity, vphg
        public float[,] IntPedBikeSatFlowAdjN =
            new float[rMaxNumberOfIntersections + r1, r18 + r1]; // Lane group pedestrian and bicycle adjustment factor
        public float[,] IntParkBusSatFlowAdjN =
            new float[rMaxNumberOfIntersections + r1, r18 + r1]; // Lane group parking and bus blockage adjustment factor
        public float[,] IntApproachStops = new float[rMaxNumberOfIntersections + r1, r8 + r1]; // Stops per approach
        public float[,] IntDischargeVolumeN =
            new float[rMaxNumberOfIntersections + r1, r18 + r1]; // Lane group discharge volume at the stop line. vphg
        /// <summary>
        /// Each two-dimensional Timer array from here on is written as one labelled row of eight
        /// values in iC2NArray order.
        /// </summary>
        public float[,] TimerDuration = new float[rMaxNumberOfIntersections + r1, r8 + r1]; // Timing duration
        public float[,] TimerIntergreen = new float[rMaxNumberOfIntersections + r1, r8 + r1]; // Yellow plus red
        public float[,] TimerMaxGreen = new float[rMaxNumberOfIntersections + r1, r8 + r1]; // Max1
        public float[,] TimerGreenExtension = new float[rMaxNumberOfIntersections + r1, r8 + r1]; // Phase time extension, s
        public float[,] TimerProbOfPhaseCall = new float[rMaxNumberOfIntersections + r1, r8 + r1]; // Probability of phase calls
        public float[,] TimerProbMaxOut = new float[rMaxNumberOfIntersections + r1, r8 + r1]; // Probability of phase max out
        public float[,] TimerPermSatFlow = new float[rMaxNumberOfIntersections + r1, r8 + r1]; // Permissive saturation flow
        public float[,] TimerGdiffSatFlow = new float[rMaxNumberOfIntersections + r1, r8 + r1]; // Adjusted permissive saturation flow for green diff = Gperm
        // - Gprot. If Gporm<0 or it is protected only mode, Gref = Lane group green time/cycle
        // length
        public float[,] TimerSharedSatFlowS_in = new float[rMaxNumberOfIntersections + r1, r8 + r1]; // Shared satruation flow rate considering green diff
        public float[,] TimerSharedSatFlowS_out = new float[rMaxNumberOfIntersections + r1, r8 + r1]; // Shared satruaution flow rate considering queue delay
        public float[,] TimerSharedSatFlowS_in_prot = new float[rMaxNumberOfIntersections + r1, r8 + r1]; // Shared protected satruation flow rate
        public float[,] TimerPermEffGreen = new float[rMaxNumberOfIntersections + r1, r8 + r1]; // Permissive effective green time
        public float[,] TimerPermServeTime = new float[rMaxNumberOfIntersections + r1, r8 + r1]; // Permissive queue service time
        public float[,] TimerPermL1_LT = new float[rMaxNumberOfIntersections + r1, r8 + r1]; // Queue serve time before opp. phase discharge
        public float[,] TimerPermEU_LT = new float[rMaxNumberOfIntersections + r1, r8 + r1]; // Permissive effective unused green time
        public float[,] TimerPermQueServeTime = new float[rMaxNumberOfIntersections + r1, r8 + r1]; // Permissive queue service time
        public float[,] TimerTimeToFirstBlk = new float[rMaxNumberOfIntersections + r1, r8 + r1]; // Time to first blockage in this phase
        public float[,] TimerQueServeTimeBeforeBlk = new float[rMaxNumberOfIntersections + r1, r8 + r1]; // Time to first blockage in this phase
        public float[,] TimerPortionLeftsInsideLane = new float[rMaxNumberOfIntersections + r1, r8 + r1]; // For shared lanes, percent of leftsm, in and out
        public float[,] TimerPortionRightsOutsideLane = new float[rMaxNumberOfIntersections + r1, r8 + r1]; // For shared lanes, percent of leftsm, in and out
        public float[,] TimerMaxAllowHdwy = new float[rMaxNumberOfIntersections + r1, r8 + r1]; // Max allowable headway
        public float[,] TimerProtRTSatFlow = new float[rMaxNumberOfIntersections + r1, r8 + r1]; // Average protected right turn saturation flow rate
        public float[,] TimerProtRTEffGreen = new float[rMaxNumberOfIntersections + r1, r8 + r1]; // Average protected right turn effective green
        public float[,] TimerStartTime = new float[rMaxNumberOfIntersections + r1, r8 + r1]; // Start time of current queue serve curve
        public float[,] TimerEndTime = new float[rMaxNumberOfIntersections + r1, r8 + r1]; // End time of current queue serve curve
        /// <summary>
        /// Three-dimensional Timer arrays are indexed [intersection, phase, group]. ToHCMText
        /// writes each one as a label row followed by three unlabelled rows, one per group 1..3,
        /// and never reads group 0.
        /// </summary>
        public float[,,] TimerMvmtSatFlow = new float[rMaxNumberOfIntersections + r1, r8 + r1, r3 + r1]; // Movement saturation flow rates
        public float[,,] TimerQueServeTime = new float[rMaxNumberOfIntersections + r1, r8 + r1, r3 + r1]; // Queue service time during the phase
        public float[,,] TimerQueClearTime = new float[rMaxNumberOfIntersections + r1, r8 + r1, r3 + r1]; // Initial queue clearance time
        public float[,,] TimerGroupInitialQue = new float[rMaxNumberOfIntersections + r1, r8 + r1, r3 + r1]; // Converted Initial queue
        public float[,,] TimerGroupFilterFactor = new float[rMaxNumberOfIntersections + r1, r8 + r1, r3 + r1]; // Deffacto Vic=(Vi-Vi-1)*Ff, Ff is the filter factor
        public float[,,] TimerGroupCapacity = new float[rMaxNumberOfIntersections + r1, r8 + r1, r3 + r1]; // Technical lane group capacity
        public float[,,] TimerGroupAvailCapacity = new float[rMaxNumberOfIntersections + r1, r8 + r1, r3 + r1]; // Lane group capacity availability
        public float[,,] TimerGroupUniformDelay = new float[rMaxNumberOfIntersections + r1, r8 + r1, r3 + r1]; // Lane group uniform delay
        public float[,,] TimerGroupIncDelay = new float[rMaxNumberOfIntersections + r1, r8 + r1, r3 + r1]; // Lane group incremental delay
        public float[,,] TimerGroupD3Delay = new float[rMaxNumberOfIntersections + r1, r8 + r1, r3 + r1]; // Days 3 control delay
        public float[,,] TimerGroupSatFlow = new float[rMaxNumberOfIntersections + r1, r8 + r1, r3 + r1]; // Lane group saturation flow, vph
        public int[,,]
            TimerGroupLanes = new int[rMaxNumberOfIntersections + r1, r8 + r1, r3 + r1]; // Equals IntLanesN - number of lanes available
        public string[,,] TimerGroupAssignedLanes = new string[rMaxNumberOfIntersections + r1, r8 + r1, r3 + r1]; // Lane group name (eg LTR)
        public float[,,] TimerGroupVolume = new float[rMaxNumberOfIntersections + r1, r8 + r1, r3 + r1]; // Lane group volume
        public float[,,] TimerGroupSaturatedDelay = new float[rMaxNumberOfIntersections + r1, r8 + r1, r3 + r1]; // Saturated lane group control delay
        public float[,,] TimerGroupSaturatedCapacity = new float[rMaxNumberOfIntersections + r1, r8 + r1, r3 + r1]; // Saturated lane group capaity
        public float[,,] TimerGroupFinalQue = new float[rMaxNumberOfIntersections + r1, r8 + r1, r3 + r1]; // Final que at the end of the phase
        public float[,,] TimerGroupQueClearTime = new float[rMaxNumberOfIntersections + r1, r8 + r1, r3 + r1]; // Queue clearance time
        /// <summary>
        /// A float array despite its name. It is written with the "0.##" pattern, so a value of 2
        /// appears as "2".
        /// </summary>
        public float[,] caseNo = new float[rMaxNumberOfIntersections + r1, r8 + r1];
        public float[,,] TimerGroupUniformQueue = new float[rMaxNumberOfIntersections + r1, r8 + r1, r3 + r1]; // Uniform queue
        public float[,,] TimerGroupIncQueue = new float[rMaxNumberOfIntersections + r1, r8 + r1, r3 + r1]; // Incremental queue
        public float[,,] TimerGroupQ3Queue = new float[rMaxNumberOfIntersections + r1, r8 + r1, r3 + r1]; // Final queue from days 3
        public float[,,] TimerGroupSaturatedQueue = new float[rMaxNumberOfIntersections + r1, r8 + r1, r3 + r1]; // Saturated queue
        public float[,,] TimerGroupStorageRatio = new float[rMaxNumberOfIntersections + r1, r8 + r1, r3 + r1]; // Ratio of saturated queue from Days3 over lane capacity
        public float[,,] TimerGroupQueFactor = new float[rMaxNumberOfIntersections + r1,
            r8 + r1,
            r3 + r1]; // Queue factor for those not reaching capacity
        public float[,,] TimerGroupUniformStops = new float[rMaxNumberOfIntersections + r1, r8 + r1, r3 + r1]; // Lane group uniformed stops
        public float[,,] TimerGroupIncStops = new float[rMaxNumberOfIntersections + r1, r8 + r1, r3 + r1]; // Lane group incremental stops
        public float[,,] TimerGroupH3Stops = new float[rMaxNumberOfIntersections + r1, r8 + r1, r3 + r1]; // Lane group Final stops
        public float[,,] TimerGroupSaturatedStops = new float[rMaxNumberOfIntersections + r1,
            r8 + r1,
            r3 + r1]; // Lane group stops if lane group is saturated
        /// <summary>
        /// These System arrays have r2 + r1 = 3 elements. ToHCMText writes all three indices, 0..2.
        /// </summary>
        public float[] SystemTravelTime = new float[r2 + r1]; // Travel Time Results
        public float[] SystemStopRate = new float[r2 + r1]; // Stop Rate Results
        public float[] SystemTravelSpeed = new float[r2 + r1]; // Travel Speed Results
        public float[] SystemSpatialStops = new float[r2 + r1]; // Spatial Stops Results
        /// <summary>
        /// Segment result arrays share the [segment, direction] shape. ToHCMText writes indices
        /// 0..2 of segment 1.
        /// </summary>
        public float[,] SegRunningTime = new float[rmaxSeg + r1, r2 + r1]; // Segment running time results
        public float[,] SegRunningSpeed = new float[rmaxSeg + r1, r2 + r1]; // Segment running speed results
        public float[,] SegThruDelay = new float[rmaxSeg + r1,
            r2 + r1]; // Segment through delay per vehicle. Negative if with 1000+ feet good progression and LOS C/D
        public float[,] SegThruStops = new float[rmaxSeg + r1, r2 + r1]; // Segment through stops per vehicle
        public float[,] SegTravelSpeed = new float[rmaxSeg + r1, r2 + r1]; // Segment Travel speed
        public float[,] SegSpatialStops = new float[rmaxSeg + r1, r2 + r1]; // Segment spatial stops result
        /// <summary>
        /// Unlike the other segment arrays, this one uses the lane-group width (r18 + r1) as its
        /// second dimension. ToHCMText reads it with iPhaseArray columns, just like the lane-group
        /// arrays.
        /// </summary>
        public float[,] SegSpillbackTimeN =
            new float[rmaxSeg + r1, r18 + r1]; // Time needed to blockage of approach lane group considering above segment spillback
        public float[,] SegSpillbackTimeSharedN = new float[rmaxSeg + r1,
            r18 + r1]; // Time needed to blockage of approach lane group considering above segment spillback for shared case
        public float[,] SegAdjustedLength =
            new float[rmaxSeg + r1, r2 + r1]; // Adjusted segment length from field to analysis lane width 11 ft.
        public float[,] SegBaseFreeFlowSpeed = new float[rmaxSeg + r1, r2 + r1]; // Base free flow speed for each segment
        public float[,] SegFreeFlowSpeed = new float[rmaxSeg + r1, r2 + r1]; // Computed free-flow speed for each segment
        /// <summary>
        /// Two elements; only element [1] is written.
        /// </summary>
        public int[] RefPhase = new int[r1 + r1]; // Reference phase where red starts
        public int IsActCoord; //if Actuated Coordination
        public int ActCoordCycleLength; //Actuated Coordination Cycle Length

        /// <summary>
        /// Does nothing beyond what the field initializers already do. A new instance therefore
        /// holds fully allocated arrays with zero numeric cells and null string cells.
        /// </summary>
        public HCM6th_SIGNAL_IN()
        {
        }

        /// <summary>
        /// Builds the text by appending rows in a fixed order. Each row is a quoted label,
        /// comma-separated values and CRLF; some blocks put the label on its own row instead. Input
        /// rows come first, then results. Only intersection 1 and segment 1 are read, except where
        /// the segment loops run over NbrSegments. synchroProjectModel is used only for exception
        /// reporting. The method can be called more than once, because it reads fields and does not
        /// change them.
        /// </summary>
        public string ToHCMText(SynchroProjectModel synchroProjectModel)
        {
            // Text is collected with repeated += concatenation, so each append makes a new string;
            // this is a long chain for the full output. The variable starts empty so that the
            // value returned after a failure is never null.
            var row = string.Empty;

            int i;
            int iPhase;

            // Column order for every lane-group row. It must match the twelve-column header
            // literal written under INTERSECTION. Every entry is at most 18, so it is a valid
            // second index for the lane-group arrays. For example, the first value on the
            // IntVolumeN row is IntVolumeN[1, 5] and the third is IntVolumeN[1, 12].
            int[] iPhaseArray = {
              5 ,
              2 ,
              12 ,
              1 ,
              6 ,
              16 ,
              3 ,
              8 ,
              18 ,
              7 ,
              4 ,
              14
        };

            // Column order for every phase row. It must match the eight-column header and the
            // PhaseNumber row. All entries lie between 1 and 8, which fits the r8 + r1 phase
            // dimension.
            int[] iC2NArray = { 5, 2, 1, 6, 3, 8, 7, 4 };
            // Saved before the try block so the finally block can always restore the caller's
            // culture, even if building the text fails.
            var previousCulture = CultureInfo.CurrentCulture;
            try
            {
                // Switching the current thread to the invariant culture makes every ToString and
                // Convert.ToString below use '.' as the decimal separator. Under a culture that
                // uses a decimal comma, 2.5 would become "2,5" and split into two fields of the
                // comma-separated output.
                CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
                //#Create Signal In
                row = string.Empty;
                // In these verbatim strings a doubled quote becomes a literal quote, so this row
                // reads "iChapt",<value> followed by CRLF. Every scalar row below uses the same
                // label-comma-value shape.
                row += $@"""iChapt"",{Convert.ToString(iChapt)}" + "\r\n";
                // ".##" rounds to at most two decimals and omits the leading zero: 3.14159 becomes
                // "3.14" and 0.5 becomes ".5". Rows written with "0.##" keep the zero and give
                // "0.5".
                row += $@"""Analysis Time"",{AnalysisTime.ToString(".##")}" + "\r\n";
                row += $@"""maxIterations"",{Convert.ToString(maxIterations)}" + "\r\n";
                row += $@"""Sneakers"",{Sneakers.ToString(".##")}" + "\r\n";
                // This row, AcPtDecelRate, CriticalGapMajorLeft, FollowUpTimeMajorLeft,
                // MinPlatoonHdwy, MaxPlatoonHdwy, StoredVehLength, MaxBayLength and
                // AcPtRightTurnEquivalency write literal values that do not come from any field.
                // Changing them here changes every export.
                row += $@"""RightTurnSpeed"",20" + "\r\n";
                row += $@"""AcPtDecelRate"",6.7" + "\r\n";
                row += $@"""DecelRate"",{DecelRate.ToString(".##")}" + "\r\n";
                row += $@"""AccelRate"",{AccelRate.ToString(".##")}" + "\r\n";
                row += $@"""StopSpeed"",{StopSpeed.ToString(".##")}" + "\r\n";
                row += $@"""QueueLengthPercentile"",{QueLengthPercent.ToString(".##")}" + "\r\n";
                row += $@"""PortionPushingButton"",{PortionPushingButton.ToString(".##")}" + "\r\n";
                row += $@"""CriticalLeftTurnGap"",{CriticalLeftTurnGap.ToString(".##")}" + "\r\n";
                row += $@"""FollowUpLeftTurnGap_excl"",{FollowUpLeftTurnGap_excl.ToString(".##")}" + "\r\n";
                row += $@"""CriticalGapMajorLeft"",4.1" + "\r\n";
                row += $@"""FollowUpTimeMajorLeft"",2.2" + "\r\n";
                row += $@"""CriticalMergeGap"",{CriticalMergeGap.ToString(".##")}" + "\r\n";
                row += $@"""MinPlatoonHdwy"",1.5" + "\r\n";
                row += $@"""MaxPlatoonHdwy"",3.6" + "\r\n";
                row += $@"""StoredVehLength"",25" + "\r\n";
                row += $@"""StoredCarLength"",{StoredCarLength.ToString(".##")}" + "\r\n";
                row += $@"""StoredTruckLength"",{StoredTruckLength.ToString(".##")}" + "\r\n";
                row += $@"""DistBetweenStoredVehicles"",{DistBetweenStoredVeh.ToString(".##")}" + "\r\n";
                row += $@"""MaxBayLength"",250" + "\r\n";
                row += $@"""SatFlowRate"",{SatFlowRate.ToString(".##")}" + "\r\n";
                row += $@"""HeavyVehicleEquivalency"",{HeavyVehEquivalency.ToString(".##")}" + "\r\n";
                row += $@"""LeftTurnEquivalency"",{LeftTurnEquivalency.ToString(".##")}" + "\r\n";
                row += $@"""RightTurnEquivalency"",{RightTurnEquivalency.ToString(".##")}" + "\r\n";
                row += $@"""AcPtRightTurnEquivalency"",2.2" + "\r\n";
                row += $@"""NbrIntersections"",{Convert.ToString(NbrIntersections)}" + "\r\n";
                // String settings are placed inside quotes, producing "AreaType","<text>". An
                // empty AreaType gives "AreaType","".
                row += $@"""AreaType"",""{AreaType}""" + "\r\n";
                // Unlike the earlier settings, this row uses "0.##", so a cycle length of 0 is
                // written as "0".
                row += $@"""SystemCycleLength"",{SystemCycleLength.ToString("0.##")}" + "\r\n";
                row += $@"""Phase2Direction"",""{Phase2Direction}""" + "\r\n";
                row += $@"""MultiplePeriodAnalysis"",{Convert.ToString(MultiPeriod)}" + "\r\n";
                // The label takes a row of its own. Each segment row that follows starts with
                // "segment" and its number, then a direction tag and value for each of the two
                // directions.
                row += $@"""SegSpeedLimit""" + "\r\n";

                // Writes real values for segments 1..NbrSegments. For segment 2 with speed limits
                // 35 and 40, the row is "segment",2,"EB-NB",35,"WB-SB",40. If NbrSegments is 0 or
                // negative, no real rows are written.
                for (i = 1; i <= NbrSegments; i++)
                {
                    row += $@"""segment"",{Convert.ToString(i)}";
                    row += @",""EB-NB""," + SegSpeedLimit[i, 1].ToString("0.##") + @",""WB-SB""," + SegSpeedLimit[i, 2].ToString("0.##");
                    row += "\r\n";
                }

                // Pads the block to eight segment rows. With NbrSegments = 3, segments 4 to 8 are
                // written with zeros. With NbrSegments of 8 or more, this loop writes nothing and
                // the block holds NbrSegments rows.
                for (i = NbrSegments + 1; i <= 8; i++)
                {
                    row += $@"""segment"",{Convert.ToString(i)},""EB-NB"",0,""WB-SB"",0" + "\r\n";
                }

                // Same layout as the SegSpeedLimit block: label row, NbrSegments real rows, then
                // zero rows up to segment 8.
                row += $@"""SegThruLanes""" + "\r\n";

                // Reads SegThruLanes[i, 1] and [i, 2]. Segments beyond rmaxSeg would throw here,
                // just as in the speed-limit loop.
                for (i = 1; i <= NbrSegments; i++)
                {
                    row += $@"""segment"",{Convert.ToString(i)}";
                    row += @",""EB-NB""," + SegThruLanes[i, 1].ToString("0.##") + @",""WB-SB""," + SegThruLanes[i, 2].ToString("0.##");
                    row += "\r\n";
                }

                // Zero padding up to segment 8, following the same rule as the speed-limit block.
                for (i = NbrSegments + 1; i <= 8; i++)
                {
                    row += $@"""segment"",{Convert.ToString(i)},""EB-NB"",0,""WB-SB"",0" + "\r\n";
                }

                // Unlike the two blocks above, the length block ignores NbrSegments. It always
                // writes segment 1 from SegLength[1] and then fixed zero rows for segments 2 to 8.
                row += $@"""SegLength""" + "\r\n";
                row += $@"""segment"",1," + SegLength[1].ToString("0.##") + "\r\n";
                row += $@"""segment"",2,0" + "\r\n";
                row += $@"""segment"",3,0" + "\r\n";
                row += $@"""segment"",4,0" + "\r\n";
                row += $@"""segment"",5,0" + "\r\n";
                row += $@"""segment"",6,0" + "\r\n";
                row += $@"""segment"",7,0" + "\r\n";
                row += $@"""segment"",8,0" + "\r\n";
                // The label takes its own row. The four origin rows that follow are literal text:
                // each carries its origin number and four fixed values that do not come from any
                // field.
                row += "\"ODseeds\"\r\n";
                row += "\"origin i\",1,.02,.91,.05,.02\r\n";
                row += "\"origin i\",2,.1,.78,.1,.02\r\n";
                row += "\"origin i\",3,.05,.92,.02,.01\r\n";
                row += "\"origin i\",4,.02,.97,.01,0\r\n";

                // Marks the start of the single intersection this method writes. Every
                // per-intersection array below is read at first index 1.
                row += "\"INTERSECTION:\",1\r\n";

                // Literal column header for the lane-group rows. Its twelve numbers must stay in
                // the same order as iPhaseArray, or the columns below would be misread against it.
                row += @""" 05 , 02 , 12 , 01 , 06 , 16 , 03 , 08 , 18 , 07 , 04 , 14 """ + "\r\n";
                // Each lane-group row is its label followed by one value per iPhaseArray entry.
                // The row has no trailing comma, and the CRLF is appended after the loop.
                row += $@"""IntLanesN""";
                for (i = 0; i <= iPhaseArray.Length - 1; i++)
                {
                    row += "," + Convert.ToString(IntLanesN[1, iPhaseArray[i]]);
                }

                row += "\r\n";

                // String lane-group values are each wrapped in quotes. A null cell becomes ""
                // because concatenating null yields an empty string.
                row += $@"""IntLaneAssignN""";
                for (i = 0; i <= iPhaseArray.Length - 1; i++)
                {
                    row += @",""" + IntLaneAssignN[1, iPhaseArray[i]] + "\"";
                }

                row += "\r\n";

                row += $@"""IntReceivedLanesN""";
                for (i = 0; i <= iPhaseArray.Length - 1; i++)
                {
                    // Float lane-group rows use "0.##", so 1.5 lanes appear as "1.5" and 0 appears
                    // as "0".
                    row += "," + IntReceivedLanesN[1, iPhaseArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""IntBayLengthN""";
                for (i = 0; i <= iPhaseArray.Length - 1; i++)
                {
                    row += "," + IntBayLengthN[1, iPhaseArray[i]].ToString("0.##");
                }

                row += "\r\n";

                // Lane-group volumes in iPhaseArray column order. The first value is column 5 of
                // intersection 1, not column 1.
                row += "\"IntVolumeN\"";
                for (i = 0; i <= iPhaseArray.Length - 1; i++)
                {
                    row += "," + IntVolumeN[1, iPhaseArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += "\"IntRTORVolumeN\"";
                for (i = 0; i <= iPhaseArray.Length - 1; i++)
                {
                    row += "," + IntRTORVolumeN[1, iPhaseArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""IntPctHeavyVehN""";
                for (i = 0; i <= iPhaseArray.Length - 1; i++)
                {
                    row += "," + IntPctHeavyVehN[1, iPhaseArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""IntLaneUseFactorN""";
                for (i = 0; i <= iPhaseArray.Length - 1; i++)
                {
                    row += "," + IntLaneUseFactorN[1, iPhaseArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""IntStartUpLostTimeN""";
                for (i = 0; i <= iPhaseArray.Length - 1; i++)
                {
                    row += "," + IntStartUpLostTimeN[1, iPhaseArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""IntEndUseN""";
                for (i = 0; i <= iPhaseArray.Length - 1; i++)
                {
                    row += "," + IntEndUseN[1, iPhaseArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""IntPlatoonRatioN""";
                for (i = 0; i <= iPhaseArray.Length - 1; i++)
                {
                    row += "," + IntPlatoonRatioN[1, iPhaseArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""IntFilterFactorN""";
                for (i = 0; i <= iPhaseArray.Length - 1; i++)
                {
                    row += "," + IntFilterFactorN[1, iPhaseArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""IntPedVolumeN""";
                for (i = 0; i <= iPhaseArray.Length - 1; i++)
                {
                    row += "," + IntPedVolumeN[1, iPhaseArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""IntBikeVolumeN""";
                for (i = 0; i <= iPhaseArray.Length - 1; i++)
                {
                    row += "," + IntBikeVolumeN[1, iPhaseArray[i]].ToString("0.##");
                }

                row += "\r\n";

                // Written quoted, like the other string lane-group rows.
                row += $@"""IntRightLaneInfluenceN""";
                for (i = 0; i <= iPhaseArray.Length - 1; i++)
                {
                    row += @",""" + IntRightLaneInfluenceN[1, iPhaseArray[i]] + @"""";
                }

                row += "\r\n";

                row += $@"""IntInitialQueN""";
                for (i = 0; i <= iPhaseArray.Length - 1; i++)
                {
                    row += "," + IntInitialQueN[1, iPhaseArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""IntSpeedLimitN""";
                for (i = 0; i <= iPhaseArray.Length - 1; i++)
                {
                    row += "," + IntSpeedLimitN[1, iPhaseArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""IntUnsigVolumeN""";
                for (i = 0; i <= iPhaseArray.Length - 1; i++)
                {
                    row += "," + IntUnsigVolumeN[1, iPhaseArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""IntUnsigDelayN""";
                for (i = 0; i <= iPhaseArray.Length - 1; i++)
                {
                    row += "," + IntUnsigDelayN[1, iPhaseArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""IntUnsigStopsN""";
                for (i = 0; i <= iPhaseArray.Length - 1; i++)
                {
                    row += "," + IntUnsigStopsN[1, iPhaseArray[i]].ToString("0.##");
                }

                row += "\r\n";

                // Writes four rows, labelled "IntMultiPeriod-1-N" through "IntMultiPeriod-4-N".
                // Each one reads the period slice [1, iPeriod, column] in iPhaseArray order.
                // Period index 0 of the array is never written.
                for (var iPeriod = 1; iPeriod <= 4; iPeriod++)
                {
                    row += $@"""IntMultiPeriod-" + Convert.ToString(iPeriod) + @"-N""";
                    for (i = 0; i <= iPhaseArray.Length - 1; i++)
                    {
                        row += "," + IntMultiPeriodCountN[1, iPeriod, iPhaseArray[i]].ToString("0.##");
                    }

                    row += "\r\n";
                }

                // Another quoted string row, in the same twelve-column order.
                row += $@"""IntLaneGroupVolumeUseN""";
                for (i = 0; i <= iPhaseArray.Length - 1; i++)
                {
                    row += @",""" + IntLaneGroupVolumeUseN[1, iPhaseArray[i]] + @"""";
                }

                row += "\r\n";

                // Writes one row per volume group 1..3, reading the third index of
                // IntLaneGroupVolumeN.
                for (var iGroup = 1; iGroup <= 3; iGroup++)
                {
                    // The label starts with an opening quote and part of its text comes from
                    // IntLaneAssignN[0, iGroup], which is row 0 of the intersection dimension
                    // rather than intersection 1. If that cell is null the label becomes
                    // "IntLaneGroupVolume-LT-N" for group 1. The switch below covers exactly
                    // groups 1 to 3, so the suffix that closes the quote is always appended.
                    row += $@"""IntLaneGroupVolume-" + IntLaneAssignN[0, iGroup];
                    switch (iGroup)
                    {
                        case 1:
                            row += $@"LT-N""";
                            break;
                        case 2:
                            row += $@"T-N""";
                            break;
                        case 3:
                            row += $@"TR-N""";
                            break;
                    }

                    for (i = 0; i <= iPhaseArray.Length - 1; i++)
                    {
                        // Reads group iGroup across the twelve iPhaseArray columns of intersection
                        // 1.
                        row += "," + IntLaneGroupVolumeN[1, iPhaseArray[i], iGroup].ToString("0.##");
                    }

                    row += "\r\n";
                }

                // Lane-group saturation flows in the same twelve-column order.
                row += $@"""IntSatFlowN""";
                for (i = 0; i <= iPhaseArray.Length - 1; i++)
                {
                    row += "," + IntSatFlowN[1, iPhaseArray[i]].ToString("0.##");
                }

                row += "\r\n";

                // Quoted string values, in the same twelve-column order.
                row += $@"""IntParkingPresenceN""";
                for (i = 0; i <= iPhaseArray.Length - 1; i++)
                {
                    row += @",""" + IntParkingPresenceN[1, iPhaseArray[i]] + @"""";
                }

                row += "\r\n";

                row += $@"""IntParkingManeuversN""";
                for (i = 0; i <= iPhaseArray.Length - 1; i++)
                {
                    row += "," + IntParkingManeuversN[1, iPhaseArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""IntBusStopRateN""";
                for (i = 0; i <= iPhaseArray.Length - 1; i++)
                {
                    row += "," + IntBusStopRateN[1, iPhaseArray[i]].ToString("0.##");
                }

                row += "\r\n";

                // This is the last lane-group input row before the output switches to phase
                // columns.
                row += $@"""IntDetectorLengthN""";
                for (i = 0; i <= iPhaseArray.Length - 1; i++)
                {
                    row += "," + IntDetectorLengthN[1, iPhaseArray[i]].ToString("0.##");
                }

                row += "\r\n";

                // Literal column header for the phase rows. It must stay in step with iC2NArray.
                row += @""" 05 , 02 , 01 , 06 , 03 , 08 , 07 , 04 """ + "\r\n";

                // Repeats the iC2NArray order as quoted labels. Any change to iC2NArray needs a
                // matching change here and in the header above.
                row += $@"""PhaseNumber"",""5"",""2"",""1"",""6"",""3"",""8"",""7"",""4""" + "\r\n";

                // Phase rows follow the same pattern as lane-group rows but have eight columns.
                // The first value is phase 5 of intersection 1, then phase 2, and so on.
                row += $@"""PhaseMovementN""";
                for (i = 0; i <= iC2NArray.Length - 1; i++)
                {
                    row += @",""" + PhaseMovementN[1, iC2NArray[i]] + @"""";
                }

                row += "\r\n";

                row += $@"""PhaseSequenceN""";
                for (i = 0; i <= iC2NArray.Length - 1; i++)
                {
                    row += @",""" + PhaseSequenceN[1, iC2NArray[i]] + @"""";
                }

                row += "\r\n";

                row += $@"""PhaseLeftModeN""";
                for (i = 0; i <= iC2NArray.Length - 1; i++)
                {
                    row += @",""" + PhaseLeftModeN[1, iC2NArray[i]] + @"""";
                }

                row += "\r\n";

                // Float phase rows from here on use "0.##".
                row += $@"""PhasePassTimeN""";
                for (i = 0; i <= iC2NArray.Length - 1; i++)
                {
                    row += "," + PhasePassTimeN[1, iC2NArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""PhaseSplitsN""";
                for (i = 0; i <= iC2NArray.Length - 1; i++)
                {
                    row += "," + PhaseSplitsN[1, iC2NArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""PhaseMaxGreenN""";
                for (i = 0; i <= iC2NArray.Length - 1; i++)
                {
                    row += "," + PhaseMaxGreenN[1, iC2NArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""PhaseMinGreenN""";
                for (i = 0; i <= iC2NArray.Length - 1; i++)
                {
                    row += "," + PhaseMinGreenN[1, iC2NArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""PhaseYellowN""";
                for (i = 0; i <= iC2NArray.Length - 1; i++)
                {
                    row += "," + PhaseYellowN[1, iC2NArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""PhaseRedClearN""";
                for (i = 0; i <= iC2NArray.Length - 1; i++)
                {
                    row += "," + PhaseRedClearN[1, iC2NArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""PhasePedGreenN""";
                for (i = 0; i <= iC2NArray.Length - 1; i++)
                {
                    row += "," + PhasePedGreenN[1, iC2NArray[i]].ToString("0.##");
                }

                row += "\r\n";

                // Integer flag rows from here to PhaseGapOutN are written with Convert.ToString,
                // in iC2NArray order.
                row += $@"""PhaseRecall2MaxN""";
                for (i = 0; i <= iC2NArray.Length - 1; i++)
                {
                    row += "," + Convert.ToString(PhaseRecall2MaxN[1, iC2NArray[i]]);
                }

                row += "\r\n";

                row += $@"""PhaseRecall2PedN""";
                for (i = 0; i <= iC2NArray.Length - 1; i++)
                {
                    row += "," + Convert.ToString(PhaseRecall2PedN[1, iC2NArray[i]]);
                }

                row += "\r\n";

                row += $@"""PhaseRecallOnN""";
                for (i = 0; i <= iC2NArray.Length - 1; i++)
                {
                    row += "," + Convert.ToString(PhaseRecallOnN[1, iC2NArray[i]]);
                }

                row += "\r\n";

                row += $@"""PhaseDualEntryN""";
                for (i = 0; i <= iC2NArray.Length - 1; i++)
                {
                    row += "," + Convert.ToString(PhaseDualEntryN[1, iC2NArray[i]]);
                }

                row += "\r\n";

                row += $@"""PhaseDallasN""";
                for (i = 0; i <= iC2NArray.Length - 1; i++)
                {
                    row += "," + Convert.ToString(PhaseDallasN[1, iC2NArray[i]]);
                }

                row += "\r\n";

                row += $@"""PhaseGapOutN""";
                for (i = 0; i <= iC2NArray.Length - 1; i++)
                {
                    row += "," + Convert.ToString(PhaseGapOutN[1, iC2NArray[i]]);
                }

                row += "\r\n";

                // These five scalars describe intersection 1 only, each on a row of its own.
                row += $@"""Offset"",{Offset[1].ToString("0.##")}" + "\r\n";
                row += $@"""CycleLength"",{CycleLength[1].ToString("0.##")}" + "\r\n";
                row += $@"""ReferencePhase"",{Convert.ToString(ReferencePhase[1])}" + "\r\n";
                row += $@"""ReferencePoint"",{Convert.ToString(ReferencePoint[1])}" + "\r\n";
                row += $@"""ForceMode"",{Convert.ToString(ForceMode[1])}" + "\r\n";

                // Integer row in iC2NArray order.
                row += $@"""PhaseProtRightN""";
                for (i = 0; i <= iC2NArray.Length - 1; i++)
                {
                    row += "," + Convert.ToString(PhaseProtRightN[1, iC2NArray[i]]);
                }

                row += "\r\n";

                // The label takes its own row, followed by four rows for groups 0 to 3. Each row
                // starts with the bare group number and then holds eight values for phases 1 to 8
                // in natural order. iC2NArray serves here only as a count of 8, so its order is
                // not applied: group 0 gives "0,<phase1>,<phase2>,...,<phase8>".
                row += $@"""TimerPhaseAssign""" + "\r\n";
                for (var iGroup = 0; iGroup <= 3; iGroup++)
                {
                    row += iGroup.ToString();
                    for (iPhase = 1; iPhase <= iC2NArray.Length; iPhase++)
                    {
                        row += "," + Convert.ToString(TimerPhaseAssign[1, iPhase, iGroup]);
                    }

                    row += "\r\n";
                }

                // Integer row in iC2NArray order.
                row += $@"""TimerProtPermWithShared""";
                for (i = 0; i <= iC2NArray.Length - 1; i++)
                {
                    row += "," + Convert.ToString(TimerProtPermWithShared[1, iC2NArray[i]]);
                }

                row += "\r\n";

                // RefPhase is an int, so "0.##" simply prints its integer digits.
                row += $@"""RefPhase"",{RefPhase[1].ToString("0.##")}" + "\r\n";

                // Each of these segment rows writes indices 0, 1 and 2 of segment r1 (that is, 1),
                // giving three values including the spare index 0.
                row += $@"""SegWidthOfIntersection""";
                for (i = 0; i <= 2; i++)
                {
                    row += "," + SegWidthOfIntersection[r1, i].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""SegLenWithRestrictiveMedian""";
                for (i = 0; i <= 2; i++)
                {
                    row += "," + SegLenWithRestrictiveMedian[r1, i].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""SegLenWithNonRestrictiveMedian""";
                for (i = 0; i <= 2; i++)
                {
                    row += "," + SegLenWithNonRestrictiveMedian[r1, i].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""SegPercentWithCurb""";
                for (i = 0; i <= 2; i++)
                {
                    row += "," + SegPercentWithCurb[r1, i].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""SegNbrAcPtOnRight""";
                for (i = 0; i <= 2; i++)
                {
                    row += "," + SegNbrAcPtOnRight[r1, i].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""SegPercentWithPark""";
                for (i = 0; i <= 2; i++)
                {
                    row += "," + SegPercentWithPark[r1, i].ToString("0.##");
                }

                // Same three-value layout for segment 1.
                row += "\r\n";
                row += $@"""SegOtherDelay""";
                for (i = 0; i <= 2; i++)
                {
                    row += "," + SegOtherDelay[r1, i].ToString("0.##");
                }

                row += "\r\n";

                // Access-point rows reuse the twelve iPhaseArray columns as heading indices, but
                // the heading dimension holds only 13 entries. The guard writes 0 for any index of
                // 13 or more. Columns 16, 18 and 14 therefore always appear as 0, while 12 reads
                // AcPtVolumeH[1, 1, 12]. Mixing the int literal 0 with a float makes the whole
                // expression a float before formatting.
                row += @"""AcPtVolumeH""";
                for (i = 0; i <= iPhaseArray.Length - 1; i++)
                {
                    row += "," + (iPhaseArray[i] < AcPtVolumeH.GetLength(2) ? AcPtVolumeH[1, 1, iPhaseArray[i]] : 0).ToString("0.##");
                }

                row += "\r\n";

                row += @"""AcPtLanesH""";

                // Same bounds guard as AcPtVolumeH. Only segment 1, access point 1 is read.
                for (i = 0; i <= iPhaseArray.Length - 1; i++)
                {
                    row += "," + (iPhaseArray[i] < AcPtLanesH.GetLength(2) ? AcPtLanesH[1, 1, iPhaseArray[i]] : 0).ToString("0.##");
                }

                row += "\r\n";

                // Reads the location of access point 1 on segment 1 only.
                row += $@"""AcPtLocation""" + AcPtLocation[1, 1].ToString("0.##") + "\r\n";

                // Access-point count for segment 1 only.
                row += $@"""NbrAccessPoints"",{Convert.ToString(NbrAccessPoints[1])}" + "\r\n";

                row += $@"""IterationNbr"",{Convert.ToString(IterationNbr)}" + "\r\n";

                // H2N has 13 elements, so the guard turns columns 16, 18 and 14 into 0 and reads
                // H2N[5], H2N[2], H2N[12] and so on for the rest.
                row += @"""H2N""";
                for (i = 0; i <= iPhaseArray.Length - 1; i++)
                {
                    row += "," + (iPhaseArray[i] < H2N.Length ? H2N[iPhaseArray[i]] : 0).ToString("0.##");
                }

                row += "\r\n";

                // C2N has 9 elements and every iC2NArray entry is between 1 and 8, so this guard
                // always passes. It reads C2N in phase order 5, 2, 1, 6, 3, 8, 7, 4.
                row += @"""C2N""";
                for (i = 0; i <= iC2NArray.Length - 1; i++)
                {
                    row += "," + (iC2NArray[i] < C2N.Length ? C2N[iC2NArray[i]] : 0).ToString("0.##");
                }

                row += "\r\n";
                //*******Results*************

                row += $@"""PhaseIntergreenN""";
                // First result row: phase intergreens, in iC2NArray order.
                for (i = 0; i <= iC2NArray.Length - 1; i++)
                {
                    row += "," + PhaseIntergreenN[1, iC2NArray[i]].ToString("0.##");
                }

                row += "\r\n";

                // Lane-group results use the twelve iPhaseArray columns, just as the inputs do.
                row += $@"""IntCapacityN""";
                for (i = 0; i <= iPhaseArray.Length - 1; i++)
                {
                    row += "," + IntCapacityN[1, iPhaseArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""IntPortionOnGreenN""";
                for (i = 0; i <= iPhaseArray.Length - 1; i++)
                {
                    row += "," + IntPortionOnGreenN[1, iPhaseArray[i]].ToString("0.##");
                }

                row += "\r\n";

                // Approach results are stored by phase index and written in iC2NArray order.
                row += $@"""IntApproachDelay""";
                for (i = 0; i <= iC2NArray.Length - 1; i++)
                {
                    row += "," + IntApproachDelay[1, iC2NArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""IntApproachVolume""";
                for (i = 0; i <= iC2NArray.Length - 1; i++)
                {
                    row += "," + IntApproachVolume[1, iC2NArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""IntLaneGradeHVAreaFactorsN""";
                for (i = 0; i <= iPhaseArray.Length - 1; i++)
                {
                    row += "," + IntLaneGradeHVAreaFactorsN[1, iPhaseArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""IntMidSegCapFactorN""";
                for (i = 0; i <= iPhaseArray.Length - 1; i++)
                {
                    row += "," + IntMidSegCapFactorN[1, iPhaseArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""IntSpillbackFactorN""";
                for (i = 0; i <= iPhaseArray.Length - 1; i++)
                {
                    row += "," + IntSpillbackFactorN[1, iPhaseArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""IntOriginalVolumeN""";
                for (i = 0; i <= iPhaseArray.Length - 1; i++)
                {
                    row += "," + IntOriginalVolumeN[1, iPhaseArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""IntSaturatedCapacityN""";
                for (i = 0; i <= iPhaseArray.Length - 1; i++)
                {
                    row += "," + IntSaturatedCapacityN[1, iPhaseArray[i]].ToString("0.##");
                }

                row += "\r\n";
                // Same twelve-column layout as the other lane-group results.
                row += $@"""IntPedBikeSatFlowAdjN""";
                for (i = 0; i <= iPhaseArray.Length - 1; i++)
                {
                    row += "," + IntPedBikeSatFlowAdjN[1, iPhaseArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""IntParkBusSatFlowAdjN""";
                for (i = 0; i <= iPhaseArray.Length - 1; i++)
                {
                    row += "," + IntParkBusSatFlowAdjN[1, iPhaseArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""IntApproachStops""";
                for (i = 0; i <= iC2NArray.Length - 1; i++)
                {
                    row += "," + IntApproachStops[1, iC2NArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""IntDischargeVolumeN""";
                for (i = 0; i <= iPhaseArray.Length - 1; i++)
                {
                    row += "," + IntDischargeVolumeN[1, iPhaseArray[i]].ToString("0.##");
                }

                row += "\r\n";

                // Two-dimensional Timer results, one labelled row each, in iC2NArray order.
                row += $@"""TimerDuration""";
                for (i = 0; i <= iC2NArray.Length - 1; i++)
                {
                    row += "," + TimerDuration[1, iC2NArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""TimerIntergreen""";
                for (i = 0; i <= iC2NArray.Length - 1; i++)
                {
                    row += "," + TimerIntergreen[1, iC2NArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""TimerMaxGreen""";
                for (i = 0; i <= iC2NArray.Length - 1; i++)
                {
                    row += "," + TimerMaxGreen[1, iC2NArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""TimerGreenExtension""";
                for (i = 0; i <= iC2NArray.Length - 1; i++)
                {
                    row += "," + TimerGreenExtension[1, iC2NArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""TimerProbOfPhaseCall""";
                for (i = 0; i <= iC2NArray.Length - 1; i++)
                {
                    row += "," + TimerProbOfPhaseCall[1, iC2NArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""TimerProbMaxOut""";
                for (i = 0; i <= iC2NArray.Length - 1; i++)
                {
                    row += "," + TimerProbMaxOut[1, iC2NArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""TimerPermSatFlow""";
                for (i = 0; i <= iC2NArray.Length - 1; i++)
                {
                    row += "," + TimerPermSatFlow[1, iC2NArray[i]].ToString("0.##");
                }

                row += "\r\n";

                // Written as a single eight-value row, like the other two-dimensional Timer rows.
                row += $@"""TimerGdiffSatFlow""";
                for (i = 0; i <= iC2NArray.Length - 1; i++)
                {
                    row += "," + TimerGdiffSatFlow[1, iC2NArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""TimerSharedSatFlowS_in""";
                for (i = 0; i <= iC2NArray.Length - 1; i++)
                {
                    row += "," + TimerSharedSatFlowS_in[1, iC2NArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""TimerSharedSatFlowS_out""";
                for (i = 0; i <= iC2NArray.Length - 1; i++)
                {
                    row += "," + TimerSharedSatFlowS_out[1, iC2NArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""TimerSharedSatFlowS_in_prot""";
                for (i = 0; i <= iC2NArray.Length - 1; i++)
                {
                    row += "," + TimerSharedSatFlowS_in_prot[1, iC2NArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""TimerPermEffGreen""";
                for (i = 0; i <= iC2NArray.Length - 1; i++)
                {
                    row += "," + TimerPermEffGreen[1, iC2NArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""TimerPermServeTime""";
                for (i = 0; i <= iC2NArray.Length - 1; i++)
                {
                    row += "," + TimerPermServeTime[1, iC2NArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""TimerPermL1_LT""";
                for (i = 0; i <= iC2NArray.Length - 1; i++)
                {
                    row += "," + TimerPermL1_LT[1, iC2NArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""TimerPermEU_LT""";
                for (i = 0; i <= iC2NArray.Length - 1; i++)
                {
                    row += "," + TimerPermEU_LT[1, iC2NArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""TimerPermQueServeTime""";
                for (i = 0; i <= iC2NArray.Length - 1; i++)
                {
                    row += "," + TimerPermQueServeTime[1, iC2NArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""TimerTimeToFirstBlk""";
                for (i = 0; i <= iC2NArray.Length - 1; i++)
                {
                    row += "," + TimerTimeToFirstBlk[1, iC2NArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""TimerQueServeTimeBeforeBlk""";
                for (i = 0; i <= iC2NArray.Length - 1; i++)
                {
                    row += "," + TimerQueServeTimeBeforeBlk[1, iC2NArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""TimerPortionLeftsInsideLane""";
                for (i = 0; i <= iC2NArray.Length - 1; i++)
                {
                    row += "," + TimerPortionLeftsInsideLane[1, iC2NArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""TimerPortionRightsOutsideLane""";
                for (i = 0; i <= iC2NArray.Length - 1; i++)
                {
                    row += "," + TimerPortionRightsOutsideLane[1, iC2NArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""TimerMaxAllowHdwy""";
                for (i = 0; i <= iC2NArray.Length - 1; i++)
                {
                    row += "," + TimerMaxAllowHdwy[1, iC2NArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""TimerProtRTSatFlow""";
                for (i = 0; i <= iC2NArray.Length - 1; i++)
                {
                    row += "," + TimerProtRTSatFlow[1, iC2NArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""TimerProtRTEffGreen""";
                for (i = 0; i <= iC2NArray.Length - 1; i++)
                {
                    row += "," + TimerProtRTEffGreen[1, iC2NArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""TimerStartTime""";
                for (i = 0; i <= iC2NArray.Length - 1; i++)
                {
                    row += "," + TimerStartTime[1, iC2NArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""TimerEndTime""";
                for (i = 0; i <= iC2NArray.Length - 1; i++)
                {
                    row += "," + TimerEndTime[1, iC2NArray[i]].ToString("0.##");
                }

                row += "\r\n";

                // Each three-dimensional Timer block writes its label on a row of its own,
                // followed by three unlabelled rows for groups 1 to 3.
                row += $@"""TimerMvmtSatFlow""" + "\r\n";
                for (var iGroup = 1; iGroup <= 3; iGroup++)
                {
                    for (i = 0; i <= iC2NArray.Length - 1; i++)
                    {
                        // The lower bound of iC2NArray is 0, so a comma is written before every
                        // value except the first. Eight values give seven commas and no leading or
                        // trailing comma, unlike the labelled rows, which begin with a comma after
                        // the label.
                        if (i > iC2NArray.GetLowerBound(0))
                        {
                            row += ",";
                        }

                        // Reads phase iC2NArray[i] and group iGroup of intersection 1.
                        row += TimerMvmtSatFlow[1, iC2NArray[i], iGroup].ToString("0.##");
                    }

                    row += "\r\n";
                }

                // Same three-row block layout as TimerMvmtSatFlow.
                row += $@"""TimerQueServeTime""" + "\r\n";
                for (var iGroup = 1; iGroup <= 3; iGroup++)
                {
                    for (i = 0; i <= iC2NArray.Length - 1; i++)
                    {
                        if (i > iC2NArray.GetLowerBound(0))
                        {
                            row += ",";
                        }

                        row += TimerQueServeTime[1, iC2NArray[i], iGroup].ToString("0.##");
                    }

                    row += "\r\n";
                }

                row += $@"""TimerQueClearTime""" + "\r\n";
                for (var iGroup = 1; iGroup <= 3; iGroup++)
                {
                    for (i = 0; i <= iC2NArray.Length - 1; i++)
                    {
                        if (i > iC2NArray.GetLowerBound(0))
                        {
                            row += ",";
                        }

                        row += TimerQueClearTime[1, iC2NArray[i], iGroup].ToString("0.##");
                    }

                    row += "\r\n";
                }

                row += $@"""TimerGroupInitialQue""" + "\r\n";
                for (var iGroup = 1; iGroup <= 3; iGroup++)
                {
                    for (i = 0; i <= iC2NArray.Length - 1; i++)
                    {
                        if (i > iC2NArray.GetLowerBound(0))
                        {
                            row += ",";
                        }

                        row += TimerGroupInitialQue[1, iC2NArray[i], iGroup].ToString("0.##");
                    }

                    row += "\r\n";
                }

                row += $@"""TimerGroupFilterFactor""" + "\r\n";
                for (var iGroup = 1; iGroup <= 3; iGroup++)
                {
                    for (i = 0; i <= iC2NArray.Length - 1; i++)
                    {
                        if (i > iC2NArray.GetLowerBound(0))
                        {
                            row += ",";
                        }

                        row += TimerGroupFilterFactor[1, iC2NArray[i], iGroup].ToString("0.##");
                    }

                    row += "\r\n";
                }

                row += $@"""TimerGroupCapacity""" + "\r\n";
                for (var iGroup = 1; iGroup <= 3; iGroup++)
                {
                    for (i = 0; i <= iC2NArray.Length - 1; i++)
                    {
                        if (i > iC2NArray.GetLowerBound(0))
                        {
                            row += ",";
                        }

                        row += TimerGroupCapacity[1, iC2NArray[i], iGroup].ToString("0.##");
                    }

                    row += "\r\n";
                }

                row += $@"""TimerGroupAvailCapacity""" + "\r\n";
                for (var iGroup = 1; iGroup <= 3; iGroup++)
                {
                    for (i = 0; i <= iC2NArray.Length - 1; i++)
                    {
                        if (i > iC2NArray.GetLowerBound(0))
                        {
                            row += ",";
                        }

                        row += TimerGroupAvailCapacity[1, iC2NArray[i], iGroup].ToString("0.##");
                    }

                    row += "\r\n";
                }

                row += $@"""TimerGroupUniformDelay""" + "\r\n";
                for (var iGroup = 1; iGroup <= 3; iGroup++)
                {
                    for (i = 0; i <= iC2NArray.Length - 1; i++)
                    {
                        if (i > iC2NArray.GetLowerBound(0))
                        {
                            row += ",";
                        }

                        row += TimerGroupUniformDelay[1, iC2NArray[i], iGroup].ToString("0.##");
                    }

                    row += "\r\n";
                }

                row += $@"""TimerGroupIncDelay""" + "\r\n";
                for (var iGroup = 1; iGroup <= 3; iGroup++)
                {
                    for (i = 0; i <= iC2NArray.Length - 1; i++)
                    {
                        if (i > iC2NArray.GetLowerBound(0))
                        {
                            row += ",";
                        }

                        row += TimerGroupIncDelay[1, iC2NArray[i], iGroup].ToString("0.##");
                    }

                    row += "\r\n";
                }

                row += $@"""TimerGroupD3Delay""" + "\r\n";
                for (var iGroup = 1; iGroup <= 3; iGroup++)
                {
                    for (i = 0; i <= iC2NArray.Length - 1; i++)
                    {
                        if (i > iC2NArray.GetLowerBound(0))
                        {
                            row += ",";
                        }

                        row += TimerGroupD3Delay[1, iC2NArray[i], iGroup].ToString("0.##");
                    }

                    row += "\r\n";
                }

                row += $@"""TimerGroupSatFlow""" + "\r\n";
                for (var iGroup = 1; iGroup <= 3; iGroup++)
                {
                    for (i = 0; i <= iC2NArray.Length - 1; i++)
                    {
                        if (i > iC2NArray.GetLowerBound(0))
                        {
                            row += ",";
                        }

                        row += TimerGroupSatFlow[1, iC2NArray[i], iGroup].ToString("0.##");
                    }

                    row += "\r\n";
                }

                // TimerGroupLanes holds ints; "0.##" prints them as plain integers.
                row += $@"""TimerGroupLanes""" + "\r\n";
                for (var iGroup = 1; iGroup <= 3; iGroup++)
                {
                    for (i = 0; i <= iC2NArray.Length - 1; i++)
                    {
                        if (i > iC2NArray.GetLowerBound(0))
                        {
                            row += ",";
                        }

                        row += TimerGroupLanes[1, iC2NArray[i], iGroup].ToString("0.##");
                    }

                    row += "\r\n";
                }

                // The only three-dimensional block with string values. Each cell is quoted, and a
                // null cell becomes "".
                row += $@"""TimerGroupAssignedLanes""" + "\r\n";
                for (var iGroup = 1; iGroup <= 3; iGroup++)
                {
                    for (i = 0; i <= iC2NArray.Length - 1; i++)
                    {
                        if (i > iC2NArray.GetLowerBound(0))
                        {
                            row += ",";
                        }

                        // Quotes surround each lane-group name, so the separating comma falls
                        // between quoted fields.
                        row += @"""" + TimerGroupAssignedLanes[1, iC2NArray[i], iGroup] + @"""";
                    }

                    row += "\r\n";
                }

                row += $@"""TimerGroupVolume""" + "\r\n";
                for (var iGroup = 1; iGroup <= 3; iGroup++)
                {
                    for (i = 0; i <= iC2NArray.Length - 1; i++)
                    {
                        if (i > iC2NArray.GetLowerBound(0))
                        {
                            row += ",";
                        }

                        row += TimerGroupVolume[1, iC2NArray[i], iGroup].ToString("0.##");
                    }

                    row += "\r\n";
                }

                row += $@"""TimerGroupSaturatedDelay""" + "\r\n";
                for (var iGroup = 1; iGroup <= 3; iGroup++)
                {
                    for (i = 0; i <= iC2NArray.Length - 1; i++)
                    {
                        if (i > iC2NArray.GetLowerBound(0))
                        {
                            row += ",";
                        }

                        row += TimerGroupSaturatedDelay[1, iC2NArray[i], iGroup].ToString("0.##");
                    }

                    row += "\r\n";
                }

                row += $@"""TimerGroupSaturatedCapacity""" + "\r\n";
                for (var iGroup = 1; iGroup <= 3; iGroup++)
                {
                    for (i = 0; i <= iC2NArray.Length - 1; i++)
                    {
                        if (i > iC2NArray.GetLowerBound(0))
                        {
                            row += ",";
                        }

                        row += TimerGroupSaturatedCapacity[1, iC2NArray[i], iGroup].ToString("0.##");
                    }

                    row += "\r\n";
                }

                row += $@"""TimerGroupFinalQue""" + "\r\n";
                for (var iGroup = 1; iGroup <= 3; iGroup++)
                {
                    for (i = 0; i <= iC2NArray.Length - 1; i++)
                    {
                        if (i > iC2NArray.GetLowerBound(0))
                        {
                            row += ",";
                        }

                        row += TimerGroupFinalQue[1, iC2NArray[i], iGroup].ToString("0.##");
                    }

                    row += "\r\n";
                }

                row += $@"""TimerGroupQueClearTime""" + "\r\n";
                for (var iGroup = 1; iGroup <= 3; iGroup++)
                {
                    for (i = 0; i <= iC2NArray.Length - 1; i++)
                    {
                        if (i > iC2NArray.GetLowerBound(0))
                        {
                            row += ",";
                        }

                        row += TimerGroupQueClearTime[1, iC2NArray[i], iGroup].ToString("0.##");
                    }

                    row += "\r\n";
                }

                // A single labelled row placed between the three-row blocks, using iC2NArray
                // order.
                row += $@"""caseNo""";
                for (i = 0; i <= iC2NArray.Length - 1; i++)
                {
                    row += "," + caseNo[1, iC2NArray[i]].ToString("0.##");
                }

                row += "\r\n";

                // Queue blocks follow the same three-row layout.
                row += $@"""TimerGroupUniformQueue""" + "\r\n";
                for (var iGroup = 1; iGroup <= 3; iGroup++)
                {
                    for (i = 0; i <= iC2NArray.Length - 1; i++)
                    {
                        if (i > iC2NArray.GetLowerBound(0))
                        {
                            row += ",";
                        }

                        row += TimerGroupUniformQueue[1, iC2NArray[i], iGroup].ToString("0.##");
                    }

                    row += "\r\n";
                }

                row += $@"""TimerGroupIncQueue""" + "\r\n";
                for (var iGroup = 1; iGroup <= 3; iGroup++)
                {
                    for (i = 0; i <= iC2NArray.Length - 1; i++)
                    {
                        if (i > iC2NArray.GetLowerBound(0))
                        {
                            row += ",";
                        }

                        row += TimerGroupIncQueue[1, iC2NArray[i], iGroup].ToString("0.##");
                    }

                    row += "\r\n";
                }

                row += $@"""TimerGroupQ3Queue""" + "\r\n";
                for (var iGroup = 1; iGroup <= 3; iGroup++)
                {
                    for (i = 0; i <= iC2NArray.Length - 1; i++)
                    {
                        if (i > iC2NArray.GetLowerBound(0))
                        {
                            row += ",";
                        }

                        row += TimerGroupQ3Queue[1, iC2NArray[i], iGroup].ToString("0.##");
                    }

                    row += "\r\n";
                }

                row += $@"""TimerGroupSaturatedQueue""" + "\r\n";
                for (var iGroup = 1; iGroup <= 3; iGroup++)
                {
                    for (i = 0; i <= iC2NArray.Length - 1; i++)
                    {
                        if (i > iC2NArray.GetLowerBound(0))
                        {
                            row += ",";
                        }

                        row += TimerGroupSaturatedQueue[1, iC2NArray[i], iGroup].ToString("0.##");
                    }

                    row += "\r\n";
                }

                row += $@"""TimerGroupStorageRatio""" + "\r\n";
                for (var iGroup = 1; iGroup <= 3; iGroup++)
                {
                    for (i = 0; i <= iC2NArray.Length - 1; i++)
                    {
                        if (i > iC2NArray.GetLowerBound(0))
                        {
                            row += ",";
                        }

                        row += TimerGroupStorageRatio[1, iC2NArray[i], iGroup].ToString("0.##");
                    }

                    row += "\r\n";
                }

                row += $@"""TimerGroupQueFactor""" + "\r\n";
                for (var iGroup = 1; iGroup <= 3; iGroup++)
                {
                    for (i = 0; i <= iC2NArray.Length - 1; i++)
                    {
                        if (i > iC2NArray.GetLowerBound(0))
                        {
                            row += ",";
                        }

                        row += TimerGroupQueFactor[1, iC2NArray[i], iGroup].ToString("0.##");
                    }

                    row += "\r\n";
                }

                // Stop blocks follow the same three-row layout.
                row += $@"""TimerGroupUniformStops""" + "\r\n";
                for (var iGroup = 1; iGroup <= 3; iGroup++)
                {
                    for (i = 0; i <= iC2NArray.Length - 1; i++)
                    {
                        if (i > iC2NArray.GetLowerBound(0))
                        {
                            row += ",";
                        }

                        row += TimerGroupUniformStops[1, iC2NArray[i], iGroup].ToString("0.##");
                    }

                    row += "\r\n";
                }

                row += $@"""TimerGroupIncStops""" + "\r\n";
                for (var iGroup = 1; iGroup <= 3; iGroup++)
                {
                    for (i = 0; i <= iC2NArray.Length - 1; i++)
                    {
                        if (i > iC2NArray.GetLowerBound(0))
                        {
                            row += ",";
                        }

                        row += TimerGroupIncStops[1, iC2NArray[i], iGroup].ToString("0.##");
                    }

                    row += "\r\n";
                }

                row += $@"""TimerGroupH3Stops""" + "\r\n";
                for (var iGroup = 1; iGroup <= 3; iGroup++)
                {
                    for (i = 0; i <= iC2NArray.Length - 1; i++)
                    {
                        if (i > iC2NArray.GetLowerBound(0))
                        {
                            row += ",";
                        }

                        row += TimerGroupH3Stops[1, iC2NArray[i], iGroup].ToString("0.##");
                    }

                    row += "\r\n";
                }

                row += $@"""TimerGroupSaturatedStops""" + "\r\n";
                for (var iGroup = 1; iGroup <= 3; iGroup++)
                {
                    for (i = 0; i <= iC2NArray.Length - 1; i++)
                    {
                        if (i > iC2NArray.GetLowerBound(0))
                        {
                            row += ",";
                        }

                        row += TimerGroupSaturatedStops[1, iC2NArray[i], iGroup].ToString("0.##");
                    }

                    row += "\r\n";
                }

                // Single scalar row, written after the last Timer block.
                row += $@"""ControllingTime"",{ControllingTime.ToString("0.##")}" + "\r\n";

                row += @"""SystemTravelTime""";
                // Loops over the full bounds of the array, indices 0..2, so index 0 is written
                // too.
                for (i = SystemTravelTime.GetLowerBound(0); i <= SystemTravelTime.GetUpperBound(0); i++)
                {
                    row += "," + SystemTravelTime[i].ToString("0.##");
                }

                row += "\r\n";

                row = row + "\"SystemStopRate\"";
                for (i = SystemStopRate.GetLowerBound(0); i <= SystemStopRate.GetUpperBound(0); i++)
                {
                    row += "," + SystemStopRate[i].ToString("0.##");
                }

                row += "\r\n";

                row += @"""SystemTravelSpeed""";
                // The bounds come from SystemStopRate. SystemTravelSpeed and SystemSpatialStops
                // are declared with the same length (r2 + r1), so indices 0..2 are read.
                for (i = SystemStopRate.GetLowerBound(0); i <= SystemStopRate.GetUpperBound(0); i++)
                {
                    row += "," + SystemTravelSpeed[i].ToString("0.##");
                }

                row += "\r\n";

                row += @"""SystemSpatialStops""";
                for (i = SystemStopRate.GetLowerBound(0); i <= SystemStopRate.GetUpperBound(0); i++)
                {
                    row += "," + SystemSpatialStops[i].ToString("0.##");
                }

                row += "\r\n";

                // Segment result rows write indices 0, 1 and 2 of segment 1.
                row += @"""SegRunningTime""";
                for (i = 0; i <= 2; i++)
                {
                    row += "," + SegRunningTime[r1, i].ToString("0.##");
                }

                row += "\r\n";

                row += @"""SegRunningSpeed""";
                for (i = 0; i <= 2; i++)
                {
                    row += "," + SegRunningSpeed[r1, i].ToString("0.##");
                }

                row += "\r\n";

                row += @"""SegThruDelay""";
                for (i = 0; i <= 2; i++)
                {
                    row += "," + SegThruDelay[r1, i].ToString("0.##");
                }

                row += "\r\n";

                row += @"""SegThruStops""";
                for (i = 0; i <= 2; i++)
                {
                    row += "," + SegThruStops[r1, i].ToString("0.##");
                }

                row += "\r\n";

                row += @"""SegTravelSpeed""";
                for (i = 0; i <= 2; i++)
                {
                    row += "," + SegTravelSpeed[r1, i].ToString("0.##");
                }

                row += "\r\n";

                row += @"""SegSpatialStops""";
                for (i = 0; i <= 2; i++)
                {
                    row += "," + SegSpatialStops[r1, i].ToString("0.##");
                }

                row += "\r\n";

                // Reads row 1 of SegSpillbackTimeN with iPhaseArray columns. All twelve are valid
                // indices into its 19-entry second dimension.
                row += @"""SegSpillbackTimeN""";
                for (i = 0; i <= iPhaseArray.Length - 1; i++)
                {
                    row += "," + SegSpillbackTimeN[1, iPhaseArray[i]].ToString("0.##");
                }

                row += "\r\n";

                row += @"""SegSpillbackTimeSharedN""";
                for (i = 0; i <= iPhaseArray.Length - 1; i++)
                {
                    row += "," + SegSpillbackTimeSharedN[1, iPhaseArray[i]].ToString("0.##");
                }

                row += "\r\n";

                // Same three-value layout for segment 1.
                row += $@"""SegAdjustedLength""";
                for (i = 0; i <= 2; i++)
                {
                    row += "," + SegAdjustedLength[r1, i].ToString("0.##");
                }

                row += "\r\n";

                row += @"""SegBaseFreeFlowSpeed""";
                for (i = 0; i <= 2; i++)
                {
                    row += "," + SegBaseFreeFlowSpeed[r1, i].ToString("0.##");
                }

                row += "\r\n";

                row += $@"""SegFreeFlowSpeed""";
                for (i = 0; i <= 2; i++)
                {
                    row += "," + SegFreeFlowSpeed[r1, i].ToString("0.##");
                }

                row += "\r\n";

                // The last three rows are integer scalars written with Convert.ToString.
                row += $@"""IsActCoord"",{Convert.ToString(IsActCoord)}" + "\r\n";

                row += $@"""ActCoordCycleLength"",{Convert.ToString(ActCoordCycleLength)}" + "\r\n";

                row += $@"""IsIntersectionGeometryInClockwiseOrientation"",{Convert.ToString(IsIntersectionGeometryInClockwiseOrientation)}" + "\r\n";
            }
            catch (Exception ex)
            {
                // Any exception thrown while building the text, such as an index outside an array,
                // is passed on with this method's name and a critical level. If that call returns,
                // the method goes on to return whatever text was built before the failure.
                CommonExceptions.PrepareAndRaiseException(synchroProjectModel, ex.Message, nameof(ToHCMText), TExceptionLevel.elCritical, "Main");
            }
            finally
            {
                // Runs on every path, including an exception escaping the catch block, so the
                // caller's thread culture is always restored.
                CultureInfo.CurrentCulture = previousCulture;
            }

            // Returns the accumulated text, which ends with a CRLF after the last row. It never
            // returns null.
            return row;
        }
    }
}
