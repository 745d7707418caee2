/*
 * Holds the inputs and results of a signalized-intersection and arterial-segment calculation as
 * public fields: scalar settings plus arrays indexed by intersection, movement, phase or timer,
 * lane group, segment, direction and access point. ToHCMText turns them into one text block. Each
 * row is a quoted label followed by comma-separated values and a CRLF, and rows appear in a fixed
 * sequence. Most tables export only intersection 1 and segment 1. Movement and phase columns
 * follow two fixed index lists. Callers fill the fields first and then call ToHCMText, which only
 * reads them and temporarily switches the current culture.
 */
using System;
using System.Globalization;

using Serilog;

using SynchroStudioCore.Common;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs
{
    /// <summary>
    /// A plain data holder whose arrays are all allocated when an instance is created, sized from
    /// the small constants below and from HCM_CommonConstantsBase. Every array field is public and
    /// not readonly, so a caller may replace one with an array of another shape. The bound checks
    /// inside ToHCMText assume the sizes allocated here.
    /// </summary>
    public class HCM7th_SIGNAL_IN
    {
        /// <summary>
        /// Dimension sizes used only to allocate arrays. Each array gets one extra slot (size + 1),
        /// so the values 1 through N are valid indices and slot 0 is spare. For example, r18 + 1
        /// gives 19 slots numbered 0 to 18, which is why the movement numbers in ToHCMText's order
        /// list may reach 18.
        /// </summary>
        public static readonly int r1 = 1;
        public static readonly int r2 = 2;
        public static readonly int r3 = 3;
        public static readonly int r4 = 4;
        public static readonly int r8 = 8;
        public static readonly int r12 = 12;
        public static readonly int r18 = 18;

        public static readonly int s4 = 4;

        // Main Model Header Data
        public int iChapt;
        /// <summary>
        /// Scalar header settings. ToHCMText writes the float ones with the ".##" format, which
        /// gives no leading zero: 0.5 becomes ".5", 3.14159 becomes "3.14", and 2 becomes "2".
        /// </summary>
        public float AnalysisTime;
        public float SatFlowRate;
        public float Sneakers;
        /// <summary>
        /// Whole-number header values are written with Convert.ToString, so they appear without any
        /// decimal part.
        /// </summary>
        public int maxIterations;
        public float DistBetweenStoredVeh;
        public float LeftTurnEquivalency;
        public float RightTurnEquivalency;
        public float CriticalLeftTurnGap;
        public float FollowUpLeftTurnGap_excl;
        public float DecelRate;
        public float AccelRate;
        public float StopSpeed;
        public float CriticalMergeGap;
        public float QueLengthPercent;
        public float HeavyVehEquivalency;
        public float StoredCarLength;
        public float StoredTruckLength;
        public float PortionPushingButton;
        /// <summary>
        /// Written as a header row, but the per-intersection tables below are exported only for
        /// intersection index 1, whatever this count says.
        /// </summary>
        public int NbrIntersections;
        public int MultiPeriod;
        public float SystemLength;
        /// <summary>
        /// Sets how many segment rows ToHCMText fills from SegSpeedLimit and SegThruLanes. Segments
        /// after this count, up to 8, are padded with zeros. A value larger than rmaxSeg makes
        /// those loops index past the arrays; the exception goes to the method's catch block.
        /// </summary>
        public int NbrSegments;
        public float SystemCycleLength;
        public int IterationNbr;
        public float ControllingTime;
        public int IsActCoord;
        public int ActCoordCycleLength;
        public int IsIntersectionGeometryInClockwiseOrientation;
        public short CAVProportion;

        /// <summary>
        /// Both strings start as empty rather than null. ToHCMText writes them between double
        /// quotes as the AreaType and Phase2Direction header rows.
        /// </summary>
        public string Phase2Direction = string.Empty;
        public string AreaType = string.Empty;
 
        // Intersection Data
        public static readonly int rMaxNumberOfIntersections = HCM_CommonConstantsBase.MaxNumberOfIntersections;
        /// <summary>
        /// Per-movement tables, indexed [intersection, movement], with movement slots 1 to 18.
        /// ToHCMText reads row 1 and emits the columns in the sequence of its order list, not in
        /// ascending movement number.
        /// </summary>
        public float[,] IntVolumeN = new float[rMaxNumberOfIntersections + 1, r18 + 1];
        public float[,] IntRTORVolumeN = new float[rMaxNumberOfIntersections + 1, r18 + 1];
        public float[,] IntUnsigVolumeN = new float[rMaxNumberOfIntersections + 1, r18 + 1]; 
        public float[,] IntUnsigDelayN = new float[rMaxNumberOfIntersections + 1, r18 + 1]; 
        public float[,] IntUnsigStopsN = new float[rMaxNumberOfIntersections + 1, r18 + 1]; 
        public float[,] IntPlatoonRatioN = new float[rMaxNumberOfIntersections + 1, r18 + 1];
        /// <summary>
        /// String-valued movement table. Elements start as null, and ToHCMText quotes each one, so
        /// an unset element is written as two adjacent quote marks.
        /// </summary>
        public string[,] IntRightLaneInfluenceN = new string[rMaxNumberOfIntersections + 1, r18 + 1];
        public float[,] IntInitialQueN = new float[rMaxNumberOfIntersections + 1, r18 + 1];
        public float[,] IntSpeedLimitN = new float[rMaxNumberOfIntersections + 1, r18 + 1];
        public float[,] IntSatFlowN = new float[rMaxNumberOfIntersections + 1, r18 + 1];
        public float[,] IntPctHeavyVehN = new float[rMaxNumberOfIntersections + 1, r18 + 1];
        public float[,] IntLaneUseFactorN = new float[rMaxNumberOfIntersections + 1, r18 + 1];
        public float[,] IntStartUpLostTimeN = new float[rMaxNumberOfIntersections + 1, r18 + 1]; 
        public float[,] IntEndUseN = new float[rMaxNumberOfIntersections + 1, r18 + 1];
        public float[,] IntFilterFactorN = new float[rMaxNumberOfIntersections + 1, r18 + 1]; 
        public float[,] IntPedVolumeN = new float[rMaxNumberOfIntersections + 1, r18 + 1];
        public float[,] IntBikeVolumeN = new float[rMaxNumberOfIntersections + 1, r18 + 1];
        /// <summary>
        /// Indexed [intersection, period 1..4, movement]. ToHCMText writes one row per period 1 to
        /// 4 and skips period slot 0.
        /// </summary>
        public float[,,] IntMultiPeriodCountN = new float[rMaxNumberOfIntersections + 1, r4 + 1, r18 + 1];
        public string[,] IntLaneGroupVolumeUseN = new string[rMaxNumberOfIntersections + 1, r18 + 1];
        /// <summary>
        /// Indexed [intersection, movement, group 1..3]. The group index is last here but sits in
        /// the label loop of ToHCMText, giving three rows, each with twelve movement columns.
        /// </summary>
        public float[,,] IntLaneGroupVolumeN = new float[rMaxNumberOfIntersections + 1, r18 + 1, r3 + 1];
        /// <summary>
        /// Integer lane counts, written with Convert.ToString, so no decimal point appears.
        /// </summary>
        public int[,] IntLanesN = new int[rMaxNumberOfIntersections + 1, r18 + 1];
        public float[,] IntBayLengthN = new float[rMaxNumberOfIntersections + 1, r18 + 1]; 
        public float[,] IntDetectorLengthN = new float[rMaxNumberOfIntersections + 1, r18 + 1]; 
        public string[,] IntLaneAssignN = new string[rMaxNumberOfIntersections + 1, r18 + 1]; 
        public float[,] IntReceivedLanesN = new float[rMaxNumberOfIntersections + 1, r18 + 1]; 
        public string[,] IntParkingPresenceN = new string[rMaxNumberOfIntersections + 1, r18 + 1]; 
        public float[,] IntParkingManeuversN = new float[rMaxNumberOfIntersections + 1, r18 + 1]; 
        public float[,] IntBusStopRateN = new float[rMaxNumberOfIntersections + 1, r18 + 1]; 

        // phase data
        public string[,] PhaseMovementN = new string[rMaxNumberOfIntersections + 1, r8 + 1]; 
        public string[,] PhaseSequenceN = new string[rMaxNumberOfIntersections + 1, r8 + 1]; 
        public string[,] PhaseLeftModeN = new string[rMaxNumberOfIntersections + 1, r8 + 1]; 
    
        /// <summary>
        /// Integer per-phase values. ToHCMText writes them with Convert.ToString, giving whole
        /// numbers.
        /// </summary>
        public int[,] PhaseProtRightN = new int[rMaxNumberOfIntersections + 1, r8 + 1]; 
        public float[,] PhasePassTimeN = new float[rMaxNumberOfIntersections + 1, r8 + 1]; 
        public float[,] PhaseMinGreenN = new float[rMaxNumberOfIntersections + 1, r8 + 1];
        public int[,] PhaseRecall2MaxN = new int[rMaxNumberOfIntersections + 1, r8 + 1]; 
        public int[,] PhaseRecallOnN = new int[rMaxNumberOfIntersections + 1, r8 + 1]; 
        public int[,] PhaseDualEntryN = new int[rMaxNumberOfIntersections + 1, r8 + 1]; 
        public int[,] PhaseGapOutN = new int[rMaxNumberOfIntersections + 1, r8 + 1]; 
        public int[,] PhaseDallasN = new int[rMaxNumberOfIntersections + 1, r8 + 1]; 
        /// <summary>
        /// Indexed [intersection, timer 1..8, slot 0..3]. Unlike the other phase tables, ToHCMText
        /// writes it with timers in plain ascending order 1 to 8, one row per slot 0 to 3,
        /// including slot 0.
        /// </summary>
        public int[,,] TimerPhaseAssign = new int[rMaxNumberOfIntersections + 1, r8 + 1, r3 + 1];
        /// <summary>
        /// One value per intersection. CycleLength, ReferencePhase, Offset, ReferencePoint and
        /// ForceMode are written only at index 1.
        /// </summary>
        public float[] CycleLength = new float[rMaxNumberOfIntersections + 1]; 
        public float[,] PhaseMaxGreenN = new float[rMaxNumberOfIntersections + 1, r8 + 1]; 
        public float[,] PhaseYellowN = new float[rMaxNumberOfIntersections + 1, r8 + 1]; 
        public float[,] PhaseRedClearN = new float[rMaxNumberOfIntersections + 1, r8 + 1]; 
        public float[,] PhasePedGreenN = new float[rMaxNumberOfIntersections + 1, r8 + 1]; 
        public int[,] PhaseRecall2PedN = new int[rMaxNumberOfIntersections + 1, r8 + 1]; 

        public int[,] TimerProtPermWithShared = new int[rMaxNumberOfIntersections + 1, r8 + 1]; 
        public float[,] PhaseSplitsN = new float[rMaxNumberOfIntersections + 1, r8 + 1]; 
        public int[] ReferencePhase = new int[rMaxNumberOfIntersections + 1]; 
        public float[]   Offset = new float[rMaxNumberOfIntersections + 1]; 
        public int[] ReferencePoint = new int[rMaxNumberOfIntersections + 1]; 
        public int[] ForceMode = new int[rMaxNumberOfIntersections + 1]; 

        // Segment Data
        public static readonly int rmaxSeg = HCM_CommonConstantsBase.maxSeg;
        /// <summary>
        /// Per-segment tables, indexed [segment, direction], with direction slots 1 and 2.
        /// SegSpeedLimit and SegThruLanes label those two columns "EB-NB" and "WB-SB". The later
        /// segment rows instead write indices 0, 1 and 2 of segment 1 without labels.
        /// </summary>
        public float[,] SegSpeedLimit = new float[rmaxSeg + 1, r2 + 1]; 
        public float[,] SegThruLanes = new float[rmaxSeg + 1, r2 + 1]; 
        /// <summary>
        /// One length per segment. ToHCMText writes only SegLength[1] and emits literal zeros for
        /// segments 2 to 8.
        /// </summary>
        public float[] SegLength = new float[rmaxSeg + 1]; 
        public float[,] SegWidthOfIntersection = new float[rmaxSeg + 1, r2 + 1]; 
        public float[,] SegLenWithRestrictiveMedian = new float[rmaxSeg + 1, r2 + 1]; 
        public float[,] SegLenWithNonRestrictiveMedian = new float[rmaxSeg + 1, r2 + 1]; 
        public float[,] SegPercentWithCurb = new float[rmaxSeg + 1, r2 + 1]; 
        public float[,] SegNbrAcPtOnRight = new float[rmaxSeg + 1, r2 + 1]; 
        public float[,] SegPercentWithPark = new float[rmaxSeg + 1, r2 + 1]; 
        public float[,] SegOtherDelay = new float[rmaxSeg + 1, r2 + 1]; 
        public float[,] ODseeds = new float[r4 + 1, r4 + 1]; 
        // Access Point Data
        public static readonly int rmaxAP = HCM_CommonConstantsBase.maxAP;
        /// <summary>
        /// Indexed [segment, access point, movement], with movement slots 0 to 12. ToHCMText reads
        /// segment 1, access point 1. For any movement number in its order list that is 13 or more,
        /// it writes 0 instead of indexing.
        /// </summary>
        public float[,,] AcPtVolumeH = new float[rmaxSeg + 1, rmaxAP + 1, r12 + 1];
        public float[,,] AcPtLanesH = new float[rmaxSeg + 1, rmaxAP + 1, r12 + 1];
        public float[,] AcPtLocation = new float[rmaxSeg + 1, rmaxAP + 1]; 
        /// <summary>
        /// Per-segment count, written only for segment 1.
        /// </summary>
        public int[] NbrAccessPoints = new int[rmaxSeg + 1];

        /// <summary>
        /// H2N holds 13 slots (0..12) and C2N holds 9 slots (0..8). ToHCMText guards each read
        /// against these lengths and writes 0 when an order value falls outside.
        /// </summary>
        public int[] H2N = new int[r12 + 1];
        public int[] C2N = new int[r8 + 1];
        /// <summary>
        /// Per-phase table that ToHCMText writes first in its output section, in order2 sequence.
        /// </summary>
        public float[,] PhaseIntergreenN = new float[rMaxNumberOfIntersections + 1, r8 + 1]; 

        // Intersection Outputs
        public float[,] IntCapacityN = new float[rMaxNumberOfIntersections + 1, r18 + 1]; 
        public float[,] IntPortionOnGreenN = new float[rMaxNumberOfIntersections + 1, r18 + 1]; 
        /// <summary>
        /// The approach tables have only 9 slots in their second dimension, so they are exported
        /// with order2, whose values stop at 8.
        /// </summary>
        public float[,] IntApproachDelay = new float[rMaxNumberOfIntersections + 1, r8 + 1]; 
        public float[,] IntApproachVolume = new float[rMaxNumberOfIntersections + 1, r8 + 1]; 
        public float[,] IntLaneGradeHVAreaFactorsN = new float[rMaxNumberOfIntersections + 1, r18 + 1]; 
        public float[,] IntMidSegCapFactorN = new float[rMaxNumberOfIntersections + 1, r18 + 1]; 
        public float[,] IntSpillbackFactorN = new float[rMaxNumberOfIntersections + 1, r18 + 1];
        public float[,] IntOriginalVolumeN = new float[rMaxNumberOfIntersections + 1, r18 + 1]; 
        public float[,] IntSaturatedCapacityN = new float[rMaxNumberOfIntersections + 1, r18 + 1]; 
        public float[,] IntPedBikeSatFlowAdjN = new float[rMaxNumberOfIntersections + 1, r18 + 1]; 
        public float[,] IntParkBusSatFlowAdjN = new float[rMaxNumberOfIntersections + 1, r18 + 1]; 
        public float[,] IntApproachStops = new float[rMaxNumberOfIntersections + 1, r8 + 1]; 
        public float[,] IntDischargeVolumeN = new float[rMaxNumberOfIntersections + 1, r18 + 1];
        /// <summary>
        /// Per-timer results indexed [intersection, timer 1..8]. Each one is written as a labeled
        /// row of eight values in order2 sequence.
        /// </summary>
        public float[,] TimerDuration = new float[rMaxNumberOfIntersections + 1, r8 + 1];
        public float[,] TimerIntergreen = new float[rMaxNumberOfIntersections + 1, r8 + 1];
        public float[,] TimerMaxGreen = new float[rMaxNumberOfIntersections + 1, r8 + 1];
        public float[,] TimerGreenExtension = new float[rMaxNumberOfIntersections + 1, r8 + 1];
        public float[,] TimerProbOfPhaseCall = new float[rMaxNumberOfIntersections + 1, r8 + 1];
        public float[,] TimerProbMaxOut = new float[rMaxNumberOfIntersections + 1, r8 + 1];
        public float[,] TimerPermSatFlow = new float[rMaxNumberOfIntersections + 1, r8 + 1];
        public float[,] TimerGdiffSatFlow = new float[rMaxNumberOfIntersections + 1, r8 + 1];
        public float[,] TimerSharedSatFlowS_in = new float[rMaxNumberOfIntersections + 1, r8 + 1];
        public float[,] TimerSharedSatFlowS_out = new float[rMaxNumberOfIntersections + 1, r8 + 1];
        public float[,] TimerSharedSatFlowS_in_prot = new float[rMaxNumberOfIntersections + 1, r8 + 1];
        public float[,] TimerPermEffGreen = new float[rMaxNumberOfIntersections + 1, r8 + 1];
        public float[,] TimerPermServeTime = new float[rMaxNumberOfIntersections + 1, r8 + 1];
        public float[,] TimerPermL1_LT = new float[rMaxNumberOfIntersections + 1, r8 + 1];
        public float[,] TimerPermEU_LT = new float[rMaxNumberOfIntersections + 1, r8 + 1];
        public float[,] TimerPermQueServeTime = new float[rMaxNumberOfIntersections + 1, r8 + 1];
        public float[,] TimerTimeToFirstBlk = new float[rMaxNumberOfIntersections + 1, r8 + 1];
        public float[,] TimerQueServeTimeBeforeBlk = new float[rMaxNumberOfIntersections + 1, r8 + 1];
        public float[,] TimerPortionLeftsInsideLane = new float[rMaxNumberOfIntersections + 1, r8 + 1];
        public float[,] TimerPortionRightsOutsideLane = new float[rMaxNumberOfIntersections + 1, r8 + 1];
        public float[,] TimerMaxAllowHdwy = new float[rMaxNumberOfIntersections + 1, r8 + 1];
        public float[,] TimerProtRTSatFlow = new float[rMaxNumberOfIntersections + 1, r8 + 1];
        public float[,] TimerProtRTEffGreen = new float[rMaxNumberOfIntersections + 1, r8 + 1];
        public float[,] TimerStartTime = new float[rMaxNumberOfIntersections + 1, r8 + 1];
        public float[,] TimerEndTime = new float[rMaxNumberOfIntersections + 1, r8 + 1]; 
        /// <summary>
        /// Per-timer, per-group results indexed [intersection, timer 1..8, group 1..3]. Each one is
        /// written as a label line followed by three unlabeled rows, one per group, and group slot
        /// 0 is not written.
        /// </summary>
        public float[,,] TimerMvmtSatFlow = new float[rMaxNumberOfIntersections + 1, r8 + 1, r3 + 1];
        public float[,,] TimerQueServeTime = new float[rMaxNumberOfIntersections + 1, r8 + 1, r3 + 1];
        public float[,,] TimerQueClearTime = new float[rMaxNumberOfIntersections + 1, r8 + 1, r3 + 1];
        public float[,,] TimerGroupInitialQue = new float[rMaxNumberOfIntersections + 1, r8 + 1, r3 + 1];
        public float[,,] TimerGroupFilterFactor = new float[rMaxNumberOfIntersections + 1, r8 + 1, r3 + 1];
        public float[,,] TimerGroupCapacity = new float[rMaxNumberOfIntersections + 1, r8 + 1, r3 + 1];
        public float[,,] TimerGroupAvailCapacity = new float[rMaxNumberOfIntersections + 1, r8 + 1, r3 + 1];
        public float[,,] TimerGroupUniformDelay = new float[rMaxNumberOfIntersections + 1, r8 + 1, r3 + 1];
        public float[,,] TimerGroupIncDelay = new float[rMaxNumberOfIntersections + 1, r8 + 1, r3 + 1];
        public float[,,] TimerGroupD3Delay = new float[rMaxNumberOfIntersections + 1, r8 + 1, r3 + 1];
        public float[,,] TimerGroupSatFlow = new float[rMaxNumberOfIntersections + 1, r8 + 1, r3 + 1];
        /// <summary>
        /// Integer group lane counts. ToHCMText formats them with "0.##", which on an int yields
        /// the plain whole number.
        /// </summary>
        public int[,,] TimerGroupLanes = new int[rMaxNumberOfIntersections + 1, r8 + 1, r3 + 1];
        /// <summary>
        /// String group values. They are written quoted in the same three-row layout as the numeric
        /// group tables.
        /// </summary>
        public string[,,] TimerGroupAssignedLanes = new string[rMaxNumberOfIntersections + 1, r8 + 1, r3 + 1];
        public float[,,] TimerGroupVolume = new float[rMaxNumberOfIntersections + 1, r8 + 1, r3 + 1];
        public float[,,] TimerGroupSaturatedDelay = new float[rMaxNumberOfIntersections + 1, r8 + 1, r3 + 1];
        public float[,,] TimerGroupSaturatedCapacity = new float[rMaxNumberOfIntersections + 1, r8 + 1, r3 + 1];
        public float[,,] TimerGroupFinalQue = new float[rMaxNumberOfIntersections + 1, r8 + 1, r3 + 1];
        public float[,,] TimerGroupQueClearTime = new float[rMaxNumberOfIntersections + 1, r8 + 1, r3 + 1];
        /// <summary>
        /// A single float per [intersection, timer]. Unlike its neighbors it is written as one
        /// labeled row, not as a group block.
        /// </summary>
        public float[,]  caseNo = new float[rMaxNumberOfIntersections + 1, r8 + 1]; 
        public float[,,] TimerGroupUniformQueue = new float[rMaxNumberOfIntersections + 1, r8 + 1, r3 + 1];
        public float[,,] TimerGroupIncQueue = new float[rMaxNumberOfIntersections + 1, r8 + 1, r3 + 1];
        public float[,,] TimerGroupQ3Queue = new float[rMaxNumberOfIntersections + 1, r8 + 1, r3 + 1];
        public float[,,] TimerGroupSaturatedQueue = new float[rMaxNumberOfIntersections + 1, r8 + 1, r3 + 1];
        public float[,,] TimerGroupStorageRatio = new float[rMaxNumberOfIntersections + 1, r8 + 1, r3 + 1];
        public float[,,] TimerGroupQueFactor = new float[rMaxNumberOfIntersections + 1, r8 + 1, r3 + 1];
        public float[,,] TimerGroupUniformStops = new float[rMaxNumberOfIntersections + 1, r8 + 1, r3 + 1];
        public float[,,] TimerGroupIncStops = new float[rMaxNumberOfIntersections + 1, r8 + 1, r3 + 1];
        public float[,,] TimerGroupH3Stops = new float[rMaxNumberOfIntersections + 1, r8 + 1, r3 + 1];
        public float[,,] TimerGroupSaturatedStops = new float[rMaxNumberOfIntersections + 1, r8 + 1, r3 + 1];

        // Segment Outputs
        public float[] SystemTravelTime = new float[r2 + 1]; 
        public float[] SystemStopRate = new float[r2 + 1]; 
        public float[] SystemTravelSpeed = new float[r2 + 1]; 
        public float[] SystemSpatialStops = new float[r2 + 1]; 
        /// <summary>
        /// Segment results indexed [segment, direction]. Written for segment 1 at indices 0, 1 and
        /// 2.
        /// </summary>
        public float[,] SegRunningTime = new float[rmaxSeg + 1, r2 + 1]; 
        public float[,] SegRunningSpeed = new float[rmaxSeg + 1, r2 + 1]; 
        public float[,] SegThruDelay = new float[rmaxSeg + 1, r2 + 1]; 
        public float[,] SegThruStops = new float[rmaxSeg + 1, r2 + 1]; 
        public float[,] SegTravelSpeed = new float[rmaxSeg + 1, r2 + 1]; 
        public float[,] SegSpatialStops = new float[rmaxSeg + 1, r2 + 1]; 
        /// <summary>
        /// Indexed [segment, movement 1..18]. Written for segment 1 in the order sequence, like the
        /// intersection movement tables.
        /// </summary>
        public float[,] SegSpillbackTimeN = new float[rmaxSeg + 1, r18 + 1]; 
        public float[,] SegSpillbackTimeSharedN = new float[rmaxSeg + 1, r18 + 1]; 
        public float[,] SegAdjustedLength = new float[rmaxSeg + 1, r2 + 1]; 
        public float[,] SegBaseFreeFlowSpeed = new float[rmaxSeg + 1, r2 + 1]; 
        public float[,] SegFreeFlowSpeed = new float[rmaxSeg + 1, r2 + 1]; 
        /// <summary>
        /// Two slots. Only RefPhase[1] is written, and it is formatted with "0.##", which prints an
        /// int as a whole number.
        /// </summary>
        public int[] RefPhase = new int[r1 + 1]; 
        public float[,] LaneWidthAdjFac = new float[rMaxNumberOfIntersections + 1, r18 + 1]; 

        public float[,] CAVBaseSatFlow = new float[rMaxNumberOfIntersections + 1, r18 + 1];	//CAV computed saturation flow rate before any modifications
        public float[,] CAVProtLeftTurnAdjFac = new float[rMaxNumberOfIntersections + 1, r18 + 1];
        public float[,] CAVPermLeftTurnAdjFac = new float[rMaxNumberOfIntersections + 1, r18 + 1];

        /// <summary>
        /// Builds the whole export as one string by repeated concatenation. The sequence of rows is
        /// fixed by the statement sequence, so inserting or moving a statement shifts every later
        /// row. The passed model is used only when reporting a failure. With the arrays as
        /// allocated here, every index the method uses is in range as long as NbrSegments stays
        /// within rmaxSeg.
        /// </summary>
        public string ToHCMText(SynchroProjectModel synchroProjectModel)
        {
            string outputString = string.Empty;
            int j = 0;
            int i = 0;
            // Movement numbers in the column sequence used for every movement row. The first
            // column is index 5, the second is 2, and so on. The literal column header written in
            // the intersection section lists these same numbers in this same sequence, so changing
            // one without the other misaligns the header.
            int[] order = new int[] { 5, 2, 12, 1, 6, 16, 3, 8, 18, 7, 4, 14 };
            // Phase numbers in the column sequence used for per-phase and per-timer rows. It holds
            // eight values, all between 1 and 8, and it matches the literal phase header and
            // PhaseNumber row.
            int[] order2 = new int[] { 5, 2, 1, 6, 3, 8, 7, 4 };
            // Captured before the try so that the finally block can restore the caller's culture
            // whether the export finishes or throws.
            var previousCulture = CultureInfo.CurrentCulture;

            try
            {
                // Formatting below uses the current culture. Switching to the invariant culture
                // keeps "." as the decimal separator. Under a culture that uses a comma, 2.5 would
                // print as "2,5" and merge with the comma field separators.
                CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
                outputString = string.Empty;

                // Main Model Header Data
                outputString = outputString + "\"iChapt\"," + Convert.ToString(this.iChapt) + "\r\n";
                // The ".##" format drops the leading zero, so an analysis time of 0.25 prints as
                // ".25", while 15 prints as "15".
                outputString = outputString + "\"Analysis Time\"," + this.AnalysisTime.ToString(".##") + "\r\n";
                outputString = outputString + "\"maxIterations\"," + Convert.ToString(this.maxIterations) + "\r\n";
                outputString = outputString + "\"Sneakers\"," + this.Sneakers.ToString(".##") + "\r\n";
                // Some header rows carry fixed literal values instead of field values. They sit at
                // fixed positions between the field rows, so they keep their place in the sequence
                // regardless of the object's state.
                outputString = outputString + "\"RightTurnSpeed\",20\r\n";
                outputString = outputString + "\"AcPtDecelRate\",6.7\r\n";
                outputString = outputString + "\"DecelRate\"," + this.DecelRate.ToString(".##") + "\r\n";
                outputString = outputString + "\"AccelRate\"," + this.AccelRate.ToString(".##") + "\r\n";
                outputString = outputString + "\"StopSpeed\"," + this.StopSpeed.ToString(".##") + "\r\n";
                outputString = outputString + "\"QueueLengthPercentile\"," + this.QueLengthPercent.ToString(".##") + "\r\n";
                outputString = outputString + "\"PortionPushingButton\"," + this.PortionPushingButton.ToString(".##") + "\r\n";
                outputString = outputString + "\"CriticalLeftTurnGap\"," + this.CriticalLeftTurnGap.ToString(".##") + "\r\n";
                outputString = outputString + "\"FollowUpLeftTurnGap_excl\"," + this.FollowUpLeftTurnGap_excl.ToString(".##") + "\r\n";
                outputString = outputString + "\"CriticalGapMajorLeft\",4.1\r\n";
                outputString = outputString + "\"FollowUpTimeMajorLeft\",2.2\r\n";
                outputString = outputString + "\"CriticalMergeGap\"," + this.CriticalMergeGap.ToString(".##") + "\r\n";
                outputString = outputString + "\"MinPlatoonHdwy\",1.5\r\n";
                outputString = outputString + "\"MaxPlatoonHdwy\",3.6\r\n";
                outputString = outputString + "\"StoredVehLength\",25\r\n";
                outputString = outputString + "\"StoredCarLength\"," + this.StoredCarLength.ToString(".##") + "\r\n";
                outputString = outputString + "\"StoredTruckLength\"," + this.StoredTruckLength.ToString(".##") + "\r\n";
                outputString = outputString + "\"DistBetweenStoredVehicles\"," + this.DistBetweenStoredVeh.ToString(".##") + "\r\n";
                outputString = outputString + "\"MaxBayLength\",250\r\n";
                outputString = outputString + "\"SatFlowRate\"," + this.SatFlowRate.ToString(".##") + "\r\n";
                outputString = outputString + "\"HeavyVehicleEquivalency\"," + this.HeavyVehEquivalency.ToString(".##") + "\r\n";
                outputString = outputString + "\"LeftTurnEquivalency\"," + this.LeftTurnEquivalency.ToString(".##") + "\r\n";
                outputString = outputString + "\"RightTurnEquivalency\"," + this.RightTurnEquivalency.ToString(".##") + "\r\n";
                outputString = outputString + "\"AcPtRightTurnEquivalency\",2.2\r\n";
                outputString = outputString + "\"NbrIntersections\"," + Convert.ToString(this.NbrIntersections) + "\r\n";
                // String header values are wrapped in double quotes, while numeric ones are not;
                // this keeps them distinguishable in the comma-separated layout.
                outputString = outputString + "\"AreaType\",\"" + this.AreaType + "\"\r\n";
                // Uses "0.##" rather than ".##", so a value below one keeps its leading zero: 0.5
                // prints as "0.5", and 90 prints as "90".
                outputString = outputString + "\"SystemCycleLength\"," + this.SystemCycleLength.ToString("0.##") + "\r\n";
                outputString = outputString + "\"Phase2Direction\",\"" + this.Phase2Direction + "\"\r\n";
                // Last header row; the segment section starts immediately after.
                outputString = outputString + "\"MultiplePeriodAnalysis\"," + Convert.ToString(this.MultiPeriod) + "\r\n";

                // Segment Data
                outputString = outputString + "\"SegSpeedLimit\"\r\n";
                // Writes one row per configured segment, each with the segment number and both
                // direction values, for example "segment",1,"EB-NB",35,"WB-SB",35. The loop
                // variable is declared outside, so the next loop can continue numbering from
                // NbrSegments + 1.
                i = 1;
                for (; i <= this.NbrSegments; i++)
                {
                    outputString = outputString + "\"segment\"," + Convert.ToString(i);
                    outputString = outputString + ",\"EB-NB\"," + this.SegSpeedLimit[i, 1].ToString("0.##") + ",\"WB-SB\"," + this.SegSpeedLimit[i, 2].ToString("0.##");
                    outputString = outputString + "\r\n";
                }
                // Pads the table to eight rows. With NbrSegments = 3, rows 4 to 8 are written with
                // zeros. With NbrSegments of 8 or more, this loop writes nothing, and the table
                // has NbrSegments rows.
                i = this.NbrSegments + 1;
                for (; i <= 8; i++)
                {
                    outputString = outputString + "\"segment\"," + Convert.ToString(i) + ",\"EB-NB\",0,\"WB-SB\",0\r\n";
                }
                // Same two-part layout as the speed table: real rows up to NbrSegments, then zero
                // rows up to 8.
                outputString = outputString + "\"SegThruLanes\"\r\n";
                i = 1;
                for (; i <= this.NbrSegments; i++)
                {
                    outputString = outputString + "\"segment\"," + Convert.ToString(i);
                    outputString = outputString + ",\"EB-NB\"," + this.SegThruLanes[i, 1].ToString("0.##") + ",\"WB-SB\"," + this.SegThruLanes[i, 2].ToString("0.##");
                    outputString = outputString + "\r\n";
                }
                i = this.NbrSegments + 1;
                for (; i <= 8; i++)
                {
                    outputString = outputString + "\"segment\"," + Convert.ToString(i) + ",\"EB-NB\",0,\"WB-SB\",0\r\n";
                }
                // Only segment 1 takes its length from the field. Rows 2 to 8 are fixed zero
                // literals, so this table always has exactly eight rows whatever NbrSegments is.
                outputString = outputString + "\"SegLength\"\r\n";
                outputString = outputString + "\"segment\",1," + this.SegLength[1].ToString("0.##") + "\r\n";
                outputString = outputString + "\"segment\",2,0\r\n";
                outputString = outputString + "\"segment\",3,0\r\n";
                outputString = outputString + "\"segment\",4,0\r\n";
                outputString = outputString + "\"segment\",5,0\r\n";
                outputString = outputString + "\"segment\",6,0\r\n";
                outputString = outputString + "\"segment\",7,0\r\n";
                outputString = outputString + "\"segment\",8,0\r\n";
                // Four fixed literal rows, each a row number followed by four values. They do not
                // come from the ODseeds field, so editing that array does not change this part of
                // the output.
                outputString = outputString + "\"ODseeds\"\r\n";
                outputString = outputString + "\"origin i\",1,.02,.91,.05,.02\r\n";
                outputString = outputString + "\"origin i\",2,.1,.78,.1,.02\r\n";
                outputString = outputString + "\"origin i\",3,.05,.92,.02,.01\r\n";
                outputString = outputString + "\"origin i\",4,.02,.97,.01,0\r\n";

                // Intersection Data
                outputString = outputString + "\"INTERSECTION:\",1\r\n";
                // Column header written as one quoted string; its numbers mirror the order list
                // entry for entry.
                outputString = outputString + "\" 05 , 02 , 12 , 01 , 06 , 16 , 03 , 08 , 18 , 07 , 04 , 14 \"\r\n";
                // Each movement row is the quoted label followed by twelve values, one per order
                // entry. Integer lane counts use Convert.ToString.
                outputString = outputString + "\"IntLanesN\"";
                j = 0;
                for (; j <= order.Length - 1; j++)
                {
                    outputString = outputString + "," + Convert.ToString(this.IntLanesN[1, order[j]]);
                }
                outputString = outputString + "\r\n";
                // String movement rows put quotes around each value; an element that is still null
                // is written as two adjacent quote marks.
                outputString = outputString + "\"IntLaneAssignN\"";
                j = 0;
                for (; j <= order.Length - 1; j++)
                {
                    outputString = outputString + ",\"" + this.IntLaneAssignN[1, order[j]] + "\"";
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"IntReceivedLanesN\"";
                j = 0;
                for (; j <= order.Length - 1; j++)
                {
                    outputString = outputString + "," + this.IntReceivedLanesN[1, order[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"IntBayLengthN\"";
                j = 0;
                for (; j <= order.Length - 1; j++)
                {
                    outputString = outputString + "," + this.IntBayLengthN[1, order[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                // Float movement rows use "0.##": a volume of 412.5 prints as "412.5", and zero
                // prints as "0".
                outputString = outputString + "\"IntVolumeN\"";
                j = 0;
                for (; j <= order.Length - 1; j++)
                {
                    outputString = outputString + "," + this.IntVolumeN[1, order[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"IntRTORVolumeN\"";
                j = 0;
                for (; j <= order.Length - 1; j++)
                {
                    outputString = outputString + "," + this.IntRTORVolumeN[1, order[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"IntPctHeavyVehN\"";
                j = 0;
                for (; j <= order.Length - 1; j++)
                {
                    outputString = outputString + "," + this.IntPctHeavyVehN[1, order[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"IntLaneUseFactorN\"";
                j = 0;
                for (; j <= order.Length - 1; j++)
                {
                    outputString = outputString + "," + this.IntLaneUseFactorN[1, order[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"IntStartUpLostTimeN\"";
                j = 0;
                for (; j <= order.Length - 1; j++)
                {
                    outputString = outputString + "," + this.IntStartUpLostTimeN[1, order[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"IntEndUseN\"";
                j = 0;
                for (; j <= order.Length - 1; j++)
                {
                    outputString = outputString + "," + this.IntEndUseN[1, order[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                // Same twelve-column pattern as the preceding rows; only the source array and
                // label change.
                outputString = outputString + "\"IntPlatoonRatioN\"";
                j = 0;
                for (; j <= order.Length - 1; j++)
                {
                    outputString = outputString + "," + this.IntPlatoonRatioN[1, order[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"IntFilterFactorN\"";
                j = 0;
                for (; j <= order.Length - 1; j++)
                {
                    outputString = outputString + "," + this.IntFilterFactorN[1, order[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"IntPedVolumeN\"";
                j = 0;
                for (; j <= order.Length - 1; j++)
                {
                    outputString = outputString + "," + this.IntPedVolumeN[1, order[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"IntBikeVolumeN\"";
                j = 0;
                for (; j <= order.Length - 1; j++)
                {
                    outputString = outputString + "," + this.IntBikeVolumeN[1, order[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                // A second string-valued movement row, quoted per element like IntLaneAssignN.
                outputString = outputString + "\"IntRightLaneInfluenceN\"";
                j = 0;
                for (; j <= order.Length - 1; j++)
                {
                    outputString = outputString + ",\"" + this.IntRightLaneInfluenceN[1, order[j]] + "\"";
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"IntInitialQueN\"";
                j = 0;
                for (; j <= order.Length - 1; j++)
                {
                    outputString = outputString + "," + this.IntInitialQueN[1, order[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"IntSpeedLimitN\"";
                j = 0;
                for (; j <= order.Length - 1; j++)
                {
                    outputString = outputString + "," + this.IntSpeedLimitN[1, order[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                // These rows read the unsignalized movement tables with the same order-driven
                // loop.
                outputString = outputString + "\"IntUnsigVolumeN\"";
                j = 0;
                for (; j <= order.Length - 1; j++)
                {
                    outputString = outputString + "," + this.IntUnsigVolumeN[1, order[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"IntUnsigDelayN\"";
                j = 0;
                for (; j <= order.Length - 1; j++)
                {
                    outputString = outputString + "," + this.IntUnsigDelayN[1, order[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"IntUnsigStopsN\"";
                j = 0;
                for (; j <= order.Length - 1; j++)
                {
                    outputString = outputString + "," + this.IntUnsigStopsN[1, order[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                // Writes four rows labeled "IntMultiPeriod-1-N" to "IntMultiPeriod-4-N", each with
                // twelve movement columns from IntMultiPeriodCountN[1, period, movement].
                i = 1;
                for (; i <= 4; i++)
                {
                    // The period number is embedded inside the quoted label, not written as a
                    // separate field.
                    outputString = outputString + "\"IntMultiPeriod-" + Convert.ToString(i) + "-N\"";
                    j = 0;
                    for (; j <= order.Length - 1; j++)
                    {
                        outputString = outputString + "," + this.IntMultiPeriodCountN[1, i, order[j]].ToString("0.##");
                    }
                    outputString = outputString + "\r\n";
                }
                // String row, quoted per element, written just before the three lane-group volume
                // rows.
                outputString = outputString + "\"IntLaneGroupVolumeUseN\"";
                j = 0;
                for (; j <= order.Length - 1; j++)
                {
                    outputString = outputString + ",\"" + this.IntLaneGroupVolumeUseN[1, order[j]] + "\"";
                }
                outputString = outputString + "\r\n";
                // Writes three rows, one per lane group 1 to 3, each with twelve movement columns
                // from IntLaneGroupVolumeN[1, movement, group].
                i = 1;
                for (; i <= 3; i++)
                {
                    // The label takes a piece of text from IntLaneAssignN at intersection index 0,
                    // column i, and the switch below appends the suffix. If that element holds
                    // "X", group 1 is labeled "IntLaneGroupVolume-XLT-N". A null element adds
                    // nothing, giving "IntLaneGroupVolume-LT-N".
                    outputString = outputString + "\"IntLaneGroupVolume-" + this.IntLaneAssignN[0, i];
                    // Group 1 gets "LT-N", 2 gets "T-N" and 3 gets "TR-N". Each suffix also
                    // supplies the label's closing quote, and i only runs from 1 to 3, so the
                    // label is always closed.
                    switch (i)
                    {
                        case 1: outputString = outputString + "LT-N\""; break;
                        case 2: outputString = outputString + "T-N\""; break;
                        case 3: outputString = outputString + "TR-N\""; break;
                    }
                    j = 0;
                    for (; j <= order.Length - 1; j++)
                    {
                        outputString = outputString + "," + this.IntLaneGroupVolumeN[1, order[j], i].ToString("0.##");
                    }
                    outputString = outputString + "\r\n";
                }
                // Remaining movement input rows, all using the order sequence.
                outputString = outputString + "\"IntSatFlowN\"";
                j = 0;
                for (; j <= order.Length - 1; j++)
                {
                    outputString = outputString + "," + this.IntSatFlowN[1, order[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"IntParkingPresenceN\"";
                j = 0;
                for (; j <= order.Length - 1; j++)
                {
                    outputString = outputString + ",\"" + this.IntParkingPresenceN[1, order[j]] + "\"";
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"IntParkingManeuversN\"";
                j = 0;
                for (; j <= order.Length - 1; j++)
                {
                    outputString = outputString + "," + this.IntParkingManeuversN[1, order[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"IntBusStopRateN\"";
                j = 0;
                for (; j <= order.Length - 1; j++)
                {
                    outputString = outputString + "," + this.IntBusStopRateN[1, order[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"IntDetectorLengthN\"";
                j = 0;
                for (; j <= order.Length - 1; j++)
                {
                    outputString = outputString + "," + this.IntDetectorLengthN[1, order[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";

                // Phase Data
                outputString = outputString + "\" 05 , 02 , 01 , 06 , 03 , 08 , 07 , 04 \"\r\n";
                // A literal row giving the phase numbers as quoted strings in order2 sequence.
                outputString = outputString + "\"PhaseNumber\",\"5\",\"2\",\"1\",\"6\",\"3\",\"8\",\"7\",\"4\"\r\n";
                // Per-phase string rows, quoted per element, eight columns each.
                outputString = outputString + "\"PhaseMovementN\"";
                j = 0;
                for (; j <= order2.Length - 1; j++)
                {
                    outputString = outputString + ",\"" + this.PhaseMovementN[1, order2[j]] + "\"";
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"PhaseSequenceN\"";
                j = 0;
                for (; j <= order2.Length - 1; j++)
                {
                    outputString = outputString + ",\"" + this.PhaseSequenceN[1, order2[j]] + "\"";
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"PhaseLeftModeN\"";
                j = 0;
                for (; j <= order2.Length - 1; j++)
                {
                    outputString = outputString + ",\"" + this.PhaseLeftModeN[1, order2[j]] + "\"";
                }
                outputString = outputString + "\r\n";
                // Per-phase float rows, eight columns in order2 sequence, formatted with "0.##".
                outputString = outputString + "\"PhasePassTimeN\"";
                j = 0;
                for (; j <= order2.Length - 1; j++)
                {
                    outputString = outputString + "," + this.PhasePassTimeN[1, order2[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"PhaseSplitsN\"";
                j = 0;
                for (; j <= order2.Length - 1; j++)
                {
                    outputString = outputString + "," + this.PhaseSplitsN[1, order2[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"PhaseMaxGreenN\"";
                j = 0;
                for (; j <= order2.Length - 1; j++)
                {
                    outputString = outputString + "," + this.PhaseMaxGreenN[1, order2[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"PhaseMinGreenN\"";
                j = 0;
                for (; j <= order2.Length - 1; j++)
                {
                    outputString = outputString + "," + this.PhaseMinGreenN[1, order2[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"PhaseYellowN\"";
                j = 0;
                for (; j <= order2.Length - 1; j++)
                {
                    outputString = outputString + "," + this.PhaseYellowN[1, order2[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"PhaseRedClearN\"";
                j = 0;
                for (; j <= order2.Length - 1; j++)
                {
                    outputString = outputString + "," + this.PhaseRedClearN[1, order2[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"PhasePedGreenN\"";
                j = 0;
                for (; j <= order2.Length - 1; j++)
                {
                    outputString = outputString + "," + this.PhasePedGreenN[1, order2[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                // Per-phase integer rows written with Convert.ToString.
                outputString = outputString + "\"PhaseRecall2MaxN\"";
                j = 0;
                for (; j <= order2.Length - 1; j++)
                {
                    outputString = outputString + "," + Convert.ToString(this.PhaseRecall2MaxN[1, order2[j]]);
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"PhaseRecall2PedN\"";
                j = 0;
                for (; j <= order2.Length - 1; j++)
                {
                    outputString = outputString + "," + Convert.ToString(this.PhaseRecall2PedN[1, order2[j]]);
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"PhaseRecallOnN\"";
                j = 0;
                for (; j <= order2.Length - 1; j++)
                {
                    outputString = outputString + "," + Convert.ToString(this.PhaseRecallOnN[1, order2[j]]);
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"PhaseDualEntryN\"";
                j = 0;
                for (; j <= order2.Length - 1; j++)
                {
                    outputString = outputString + "," + Convert.ToString(this.PhaseDualEntryN[1, order2[j]]);
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"PhaseDallasN\"";
                j = 0;
                for (; j <= order2.Length - 1; j++)
                {
                    outputString = outputString + "," + Convert.ToString(this.PhaseDallasN[1, order2[j]]);
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"PhaseGapOutN\"";
                j = 0;
                for (; j <= order2.Length - 1; j++)
                {
                    outputString = outputString + "," + Convert.ToString(this.PhaseGapOutN[1, order2[j]]);
                }
                outputString = outputString + "\r\n";
                // Single-value rows for intersection 1.
                outputString = outputString + "\"Offset\"," + this.Offset[1].ToString("0.##") + "\r\n";
                outputString = outputString + "\"CycleLength\"," + this.CycleLength[1].ToString("0.##") + "\r\n";
                outputString = outputString + "\"ReferencePhase\"," + Convert.ToString(this.ReferencePhase[1]) + "\r\n";
                outputString = outputString + "\"ReferencePoint\"," + Convert.ToString(this.ReferencePoint[1]) + "\r\n";
                outputString = outputString + "\"ForceMode\"," + Convert.ToString(this.ForceMode[1]) + "\r\n";
                // One more per-phase integer row, written after the single-value rows rather than
                // with the other integer rows.
                outputString = outputString + "\"PhaseProtRightN\"";
                j = 0;
                for (; j <= order2.Length - 1; j++)
                {
                    outputString = outputString + "," + Convert.ToString(this.PhaseProtRightN[1, order2[j]]);
                }
                outputString = outputString + "\r\n";
                // The label is on its own line, followed by four unlabeled rows.
                outputString = outputString + "\"TimerPhaseAssign\"\r\n";
                i = 0;
                // i selects the slot 0 to 3 of the third dimension and starts each row as a bare
                // number, so a row reads like "0,v1,v2,...,v8".
                for (; i <= 3; i++)
                {
                    // The row prefix is the slot number itself, unquoted.
                    outputString = outputString + Convert.ToString(i);
                    j = 1;
                    // Runs j from 1 to order2.Length (8) and uses j directly as the timer index,
                    // so these columns are in ascending timer order 1 to 8, not in order2
                    // sequence.
                    for (; j <= order2.Length; j++)
                    {
                        outputString = outputString + "," + Convert.ToString(this.TimerPhaseAssign[1, j, i]);
                    }
                    outputString = outputString + "\r\n";
                }
                // Returns to order2-sequenced per-phase rows.
                outputString = outputString + "\"TimerProtPermWithShared\"";
                j = 0;
                for (; j <= order2.Length - 1; j++)
                {
                    outputString = outputString + "," + Convert.ToString(this.TimerProtPermWithShared[1, order2[j]]);
                }
                outputString = outputString + "\r\n";
                // Single value from RefPhase[1]; "0.##" on an int prints the whole number.
                outputString = outputString + "\"RefPhase\"," + this.RefPhase[1].ToString("0.##") + "\r\n";

                // More Segment Data
                outputString = outputString + "\"SegWidthOfIntersection\"";
                j = 0;
                for (; j <= 2; j++)
                {
                    outputString = outputString + "," + this.SegWidthOfIntersection[1, j].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                // Same three-value pattern (indices 0 to 2 of segment 1) for each remaining
                // segment detail row.
                outputString = outputString + "\"SegLenWithRestrictiveMedian\"";
                j = 0;
                for (; j <= 2; j++)
                {
                    outputString = outputString + "," + this.SegLenWithRestrictiveMedian[1, j].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"SegLenWithNonRestrictiveMedian\"";
                j = 0;
                for (; j <= 2; j++)
                {
                    outputString = outputString + "," + this.SegLenWithNonRestrictiveMedian[1, j].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"SegPercentWithCurb\"";
                j = 0;
                for (; j <= 2; j++)
                {
                    outputString = outputString + "," + this.SegPercentWithCurb[1, j].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"SegNbrAcPtOnRight\"";
                j = 0;
                for (; j <= 2; j++)
                {
                    outputString = outputString + "," + this.SegNbrAcPtOnRight[1, j].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"SegPercentWithPark\"";
                j = 0;
                for (; j <= 2; j++)
                {
                    outputString = outputString + "," + this.SegPercentWithPark[1, j].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"SegOtherDelay\"";
                j = 0;
                for (; j <= 2; j++)
                {
                    outputString = outputString + "," + this.SegOtherDelay[1, j].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                // Access-point rows follow the movement order but read from arrays whose movement
                // dimension stops at 12.
                outputString = outputString + "\"AcPtVolumeH\"";
                j = 0;
                for (; j <= order.Length - 1; j++)
                {
                    // The bound check uses GetLength(2), which is 13 as allocated, so order values
                    // 14, 16 and 18 give 0 instead of throwing. With the order list
                    // {5,2,12,1,6,16,3,8,18,7,4,14}, columns 6, 9 and 12 are therefore 0, and the
                    // others read segment 1, access point 1.
                    outputString = outputString + "," + (order[j] < this.AcPtVolumeH.GetLength(2) ? this.AcPtVolumeH[1, 1, order[j]] : 0).ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"AcPtLanesH\"";
                j = 0;
                for (; j <= order.Length - 1; j++)
                {
                    // Same guard and same zero columns as the volume row above.
                    outputString = outputString + "," + (order[j] < this.AcPtLanesH.GetLength(2) ? this.AcPtLanesH[1, 1, order[j]] : 0).ToString("0.##");
                }
                outputString = outputString + "\r\n";
                // Single value for segment 1, access point 1.
                outputString = outputString + "\"AcPtLocation\"" + this.AcPtLocation[1, 1].ToString("0.##") + "\r\n";
                // Written only for segment 1.
                outputString = outputString + "\"NbrAccessPoints\"," + Convert.ToString(this.NbrAccessPoints[1]) + "\r\n";
                outputString = outputString + "\"IterationNbr\"," + Convert.ToString(this.IterationNbr) + "\r\n";
                // H2N is guarded against its own length (13 as allocated), so order values 14, 16
                // and 18 again give 0.
                outputString = outputString + "\"H2N\"";
                j = 0;
                for (; j <= order.Length - 1; j++)
                {
                    // The ternary's branches are both int, so the result formats with "0.##" as a
                    // whole number.
                    outputString = outputString + "," + (order[j] < this.H2N.Length ? this.H2N[order[j]] : 0).ToString("0.##");
                }
                outputString = outputString + "\r\n";
                // C2N is guarded against its length (9 as allocated) while walking order2.
                outputString = outputString + "\"C2N\"";
                j = 0;
                for (; j <= order2.Length - 1; j++)
                {
                    // Any order2 value at or past C2N.Length yields 0 instead of an index error.
                    outputString = outputString + "," + (order2[j] < this.C2N.Length ? this.C2N[order2[j]] : 0).ToString("0.##");
                }
                outputString = outputString + "\r\n";

                // Intersection Outputs
                outputString = outputString + "\"PhaseIntergreenN\"";
                j = 0;
                for (; j <= order2.Length - 1; j++)
                {
                    outputString = outputString + "," + this.PhaseIntergreenN[1, order2[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                // Movement results: twelve columns in order sequence.
                outputString = outputString + "\"IntCapacityN\"";
                j = 0;
                for (; j <= order.Length - 1; j++)
                {
                    outputString = outputString + "," + this.IntCapacityN[1, order[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"IntPortionOnGreenN\"";
                j = 0;
                for (; j <= order.Length - 1; j++)
                {
                    outputString = outputString + "," + this.IntPortionOnGreenN[1, order[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                // Approach results have only phase-sized second dimensions, so they use order2.
                outputString = outputString + "\"IntApproachDelay\"";
                j = 0;
                for (; j <= order2.Length - 1; j++)
                {
                    outputString = outputString + "," + this.IntApproachDelay[1, order2[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"IntApproachVolume\"";
                j = 0;
                for (; j <= order2.Length - 1; j++)
                {
                    outputString = outputString + "," + this.IntApproachVolume[1, order2[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"IntLaneGradeHVAreaFactorsN\"";
                j = 0;
                for (; j <= order.Length - 1; j++)
                {
                    outputString = outputString + "," + this.IntLaneGradeHVAreaFactorsN[1, order[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"IntMidSegCapFactorN\"";
                j = 0;
                for (; j <= order.Length - 1; j++)
                {
                    outputString = outputString + "," + this.IntMidSegCapFactorN[1, order[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"IntSpillbackFactorN\"";
                j = 0;
                for (; j <= order.Length - 1; j++)
                {
                    outputString = outputString + "," + this.IntSpillbackFactorN[1, order[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"IntOriginalVolumeN\"";
                j = 0;
                for (; j <= order.Length - 1; j++)
                {
                    outputString = outputString + "," + this.IntOriginalVolumeN[1, order[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"IntSaturatedCapacityN\"";
                j = 0;
                for (; j <= order.Length - 1; j++)
                {
                    outputString = outputString + "," + this.IntSaturatedCapacityN[1, order[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"IntPedBikeSatFlowAdjN\"";
                j = 0;
                for (; j <= order.Length - 1; j++)
                {
                    outputString = outputString + "," + this.IntPedBikeSatFlowAdjN[1, order[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"IntParkBusSatFlowAdjN\"";
                j = 0;
                for (; j <= order.Length - 1; j++)
                {
                    outputString = outputString + "," + this.IntParkBusSatFlowAdjN[1, order[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"IntApproachStops\"";
                j = 0;
                for (; j <= order2.Length - 1; j++)
                {
                    outputString = outputString + "," + this.IntApproachStops[1, order2[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"IntDischargeVolumeN\"";
                j = 0;
                for (; j <= order.Length - 1; j++)
                {
                    outputString = outputString + "," + this.IntDischargeVolumeN[1, order[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                // Per-timer result rows, eight values each in order2 sequence, formatted with
                // "0.##".
                outputString = outputString + "\"TimerDuration\"";
                j = 0;
                for (; j <= order2.Length - 1; j++)
                {
                    outputString = outputString + "," + this.TimerDuration[1, order2[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"TimerIntergreen\"";
                j = 0;
                for (; j <= order2.Length - 1; j++)
                {
                    outputString = outputString + "," + this.TimerIntergreen[1, order2[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"TimerMaxGreen\"";
                j = 0;
                for (; j <= order2.Length - 1; j++)
                {
                    outputString = outputString + "," + this.TimerMaxGreen[1, order2[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"TimerGreenExtension\"";
                j = 0;
                for (; j <= order2.Length - 1; j++)
                {
                    outputString = outputString + "," + this.TimerGreenExtension[1, order2[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"TimerProbOfPhaseCall\"";
                j = 0;
                for (; j <= order2.Length - 1; j++)
                {
                    outputString = outputString + "," + this.TimerProbOfPhaseCall[1, order2[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"TimerProbMaxOut\"";
                j = 0;
                for (; j <= order2.Length - 1; j++)
                {
                    outputString = outputString + "," + this.TimerProbMaxOut[1, order2[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                // Further per-timer rows in the same eight-column layout.
                outputString = outputString + "\"TimerPermSatFlow\"";
                j = 0;
                for (; j <= order2.Length - 1; j++)
                {
                    outputString = outputString + "," + this.TimerPermSatFlow[1, order2[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"TimerGdiffSatFlow\"";
                j = 0;
                for (; j <= order2.Length - 1; j++)
                {
                    outputString = outputString + "," + this.TimerGdiffSatFlow[1, order2[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"TimerSharedSatFlowS_in\"";
                j = 0;
                for (; j <= order2.Length - 1; j++)
                {
                    outputString = outputString + "," + this.TimerSharedSatFlowS_in[1, order2[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"TimerSharedSatFlowS_out\"";
                j = 0;
                for (; j <= order2.Length - 1; j++)
                {
                    outputString = outputString + "," + this.TimerSharedSatFlowS_out[1, order2[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"TimerSharedSatFlowS_in_prot\"";
                j = 0;
                for (; j <= order2.Length - 1; j++)
                {
                    outputString = outputString + "," + this.TimerSharedSatFlowS_in_prot[1, order2[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"TimerPermEffGreen\"";
                j = 0;
                for (; j <= order2.Length - 1; j++)
                {
                    outputString = outputString + "," + this.TimerPermEffGreen[1, order2[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"TimerPermServeTime\"";
                j = 0;
                for (; j <= order2.Length - 1; j++)
                {
                    outputString = outputString + "," + this.TimerPermServeTime[1, order2[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"TimerPermL1_LT\"";
                j = 0;
                for (; j <= order2.Length - 1; j++)
                {
                    outputString = outputString + "," + this.TimerPermL1_LT[1, order2[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"TimerPermEU_LT\"";
                j = 0;
                for (; j <= order2.Length - 1; j++)
                {
                    outputString = outputString + "," + this.TimerPermEU_LT[1, order2[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"TimerPermQueServeTime\"";
                j = 0;
                for (; j <= order2.Length - 1; j++)
                {
                    outputString = outputString + "," + this.TimerPermQueServeTime[1, order2[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"TimerTimeToFirstBlk\"";
                j = 0;
                for (; j <= order2.Length - 1; j++)
                {
                    outputString = outputString + "," + this.TimerTimeToFirstBlk[1, order2[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"TimerQueServeTimeBeforeBlk\"";
                j = 0;
                for (; j <= order2.Length - 1; j++)
                {
                    outputString = outputString + "," + this.TimerQueServeTimeBeforeBlk[1, order2[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"TimerPortionLeftsInsideLane\"";
                j = 0;
                for (; j <= order2.Length - 1; j++)
                {
                    outputString = outputString + "," + this.TimerPortionLeftsInsideLane[1, order2[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"TimerPortionRightsOutsideLane\"";
                j = 0;
                for (; j <= order2.Length - 1; j++)
                {
                    outputString = outputString + "," + this.TimerPortionRightsOutsideLane[1, order2[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"TimerMaxAllowHdwy\"";
                j = 0;
                for (; j <= order2.Length - 1; j++)
                {
                    outputString = outputString + "," + this.TimerMaxAllowHdwy[1, order2[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"TimerProtRTSatFlow\"";
                j = 0;
                for (; j <= order2.Length - 1; j++)
                {
                    outputString = outputString + "," + this.TimerProtRTSatFlow[1, order2[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"TimerProtRTEffGreen\"";
                j = 0;
                for (; j <= order2.Length - 1; j++)
                {
                    outputString = outputString + "," + this.TimerProtRTEffGreen[1, order2[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                // Last two per-timer rows before the group blocks.
                outputString = outputString + "\"TimerStartTime\"";
                j = 0;
                for (; j <= order2.Length - 1; j++)
                {
                    outputString = outputString + "," + this.TimerStartTime[1, order2[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"TimerEndTime\"";
                j = 0;
                for (; j <= order2.Length - 1; j++)
                {
                    outputString = outputString + "," + this.TimerEndTime[1, order2[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";

                // Timer Group Data
                outputString = outputString + "\"TimerMvmtSatFlow\"\r\n";
                i = 1;
                for (; i <= 3; i++)
                {
                    j = 0;
                    for (; j <= order2.Length - 1; j++)
                    {
                        // GetLowerBound(0) of a C# array is 0, so a comma goes before every value
                        // except the first. This gives eight values and seven commas per row.
                        if (j > order2.GetLowerBound(0))
                        {
                            outputString = outputString + ",";
                        }
                        // Reads [1, timer, group]; group slot 0 is never written.
                        outputString = outputString + this.TimerMvmtSatFlow[1, order2[j], i].ToString("0.##");
                    }
                    outputString = outputString + "\r\n";
                }
                outputString = outputString + "\"TimerQueServeTime\"\r\n";
                i = 1;
                for (; i <= 3; i++)
                {
                    j = 0;
                    for (; j <= order2.Length - 1; j++)
                    {
                        if (j > order2.GetLowerBound(0))
                        {
                            outputString = outputString + ",";
                        }
                        outputString = outputString + this.TimerQueServeTime[1, order2[j], i].ToString("0.##");
                    }
                    outputString = outputString + "\r\n";
                }
                outputString = outputString + "\"TimerQueClearTime\"\r\n";
                i = 1;
                for (; i <= 3; i++)
                {
                    j = 0;
                    for (; j <= order2.Length - 1; j++)
                    {
                        if (j > order2.GetLowerBound(0))
                        {
                            outputString = outputString + ",";
                        }
                        outputString = outputString + this.TimerQueClearTime[1, order2[j], i].ToString("0.##");
                    }
                    outputString = outputString + "\r\n";
                }
                outputString = outputString + "\"TimerGroupInitialQue\"\r\n";
                i = 1;
                for (; i <= 3; i++)
                {
                    j = 0;
                    for (; j <= order2.Length - 1; j++)
                    {
                        if (j > order2.GetLowerBound(0))
                        {
                            outputString = outputString + ",";
                        }
                        outputString = outputString + this.TimerGroupInitialQue[1, order2[j], i].ToString("0.##");
                    }
                    outputString = outputString + "\r\n";
                }
                outputString = outputString + "\"TimerGroupFilterFactor\"\r\n";
                i = 1;
                for (; i <= 3; i++)
                {
                    j = 0;
                    for (; j <= order2.Length - 1; j++)
                    {
                        if (j > order2.GetLowerBound(0))
                        {
                            outputString = outputString + ",";
                        }
                        outputString = outputString + this.TimerGroupFilterFactor[1, order2[j], i].ToString("0.##");
                    }
                    outputString = outputString + "\r\n";
                }
                outputString = outputString + "\"TimerGroupCapacity\"\r\n";
                i = 1;
                for (; i <= 3; i++)
                {
                    j = 0;
                    for (; j <= order2.Length - 1; j++)
                    {
                        if (j > order2.GetLowerBound(0))
                        {
                            outputString = outputString + ",";
                        }
                        outputString = outputString + this.TimerGroupCapacity[1, order2[j], i].ToString("0.##");
                    }
                    outputString = outputString + "\r\n";
                }
                outputString = outputString + "\"TimerGroupAvailCapacity\"\r\n";
                i = 1;
                for (; i <= 3; i++)
                {
                    j = 0;
                    for (; j <= order2.Length - 1; j++)
                    {
                        if (j > order2.GetLowerBound(0))
                        {
                            outputString = outputString + ",";
                        }
                        outputString = outputString + this.TimerGroupAvailCapacity[1, order2[j], i].ToString("0.##");
                    }
                    outputString = outputString + "\r\n";
                }
                outputString = outputString + "\"TimerGroupUniformDelay\"\r\n";
                i = 1;
                for (; i <= 3; i++)
                {
                    j = 0;
                    for (; j <= order2.Length - 1; j++)
                    {
                        if (j > order2.GetLowerBound(0))
                        {
                            outputString = outputString + ",";
                        }
                        outputString = outputString + this.TimerGroupUniformDelay[1, order2[j], i].ToString("0.##");
                    }
                    outputString = outputString + "\r\n";
                }
                outputString = outputString + "\"TimerGroupIncDelay\"\r\n";
                i = 1;
                for (; i <= 3; i++)
                {
                    j = 0;
                    for (; j <= order2.Length - 1; j++)
                    {
                        if (j > order2.GetLowerBound(0))
                        {
                            outputString = outputString + ",";
                        }
                        outputString = outputString + this.TimerGroupIncDelay[1, order2[j], i].ToString("0.##");
                    }
                    outputString = outputString + "\r\n";
                }
                outputString = outputString + "\"TimerGroupD3Delay\"\r\n";
                i = 1;
                for (; i <= 3; i++)
                {
                    j = 0;
                    for (; j <= order2.Length - 1; j++)
                    {
                        if (j > order2.GetLowerBound(0))
                        {
                            outputString = outputString + ",";
                        }
                        outputString = outputString + this.TimerGroupD3Delay[1, order2[j], i].ToString("0.##");
                    }
                    outputString = outputString + "\r\n";
                }
                outputString = outputString + "\"TimerGroupSatFlow\"\r\n";
                i = 1;
                for (; i <= 3; i++)
                {
                    j = 0;
                    for (; j <= order2.Length - 1; j++)
                    {
                        if (j > order2.GetLowerBound(0))
                        {
                            outputString = outputString + ",";
                        }
                        outputString = outputString + this.TimerGroupSatFlow[1, order2[j], i].ToString("0.##");
                    }
                    outputString = outputString + "\r\n";
                }
                // Integer group values go through the same three-row layout, and "0.##" prints
                // them as whole numbers.
                outputString = outputString + "\"TimerGroupLanes\"\r\n";
                i = 1;
                for (; i <= 3; i++)
                {
                    j = 0;
                    for (; j <= order2.Length - 1; j++)
                    {
                        if (j > order2.GetLowerBound(0))
                        {
                            outputString = outputString + ",";
                        }
                        outputString = outputString + this.TimerGroupLanes[1, order2[j], i].ToString("0.##");
                    }
                    outputString = outputString + "\r\n";
                }
                // String group values are wrapped in quotes; a null element is written as two
                // adjacent quote marks.
                outputString = outputString + "\"TimerGroupAssignedLanes\"\r\n";
                i = 1;
                for (; i <= 3; i++)
                {
                    j = 0;
                    for (; j <= order2.Length - 1; j++)
                    {
                        if (j > order2.GetLowerBound(0))
                        {
                            outputString = outputString + ",";
                        }
                        // The quote marks surround the value after any separating comma has been
                        // added.
                        outputString = outputString + "\"" + this.TimerGroupAssignedLanes[1, order2[j], i] + "\"";
                    }
                    outputString = outputString + "\r\n";
                }
                outputString = outputString + "\"TimerGroupVolume\"\r\n";
                i = 1;
                for (; i <= 3; i++)
                {
                    j = 0;
                    for (; j <= order2.Length - 1; j++)
                    {
                        if (j > order2.GetLowerBound(0))
                        {
                            outputString = outputString + ",";
                        }
                        outputString = outputString + this.TimerGroupVolume[1, order2[j], i].ToString("0.##");
                    }
                    outputString = outputString + "\r\n";
                }
                outputString = outputString + "\"TimerGroupSaturatedDelay\"\r\n";
                i = 1;
                for (; i <= 3; i++)
                {
                    j = 0;
                    for (; j <= order2.Length - 1; j++)
                    {
                        if (j > order2.GetLowerBound(0))
                        {
                            outputString = outputString + ",";
                        }
                        outputString = outputString + this.TimerGroupSaturatedDelay[1, order2[j], i].ToString("0.##");
                    }
                    outputString = outputString + "\r\n";
                }
                outputString = outputString + "\"TimerGroupSaturatedCapacity\"\r\n";
                i = 1;
                for (; i <= 3; i++)
                {
                    j = 0;
                    for (; j <= order2.Length - 1; j++)
                    {
                        if (j > order2.GetLowerBound(0))
                        {
                            outputString = outputString + ",";
                        }
                        outputString = outputString + this.TimerGroupSaturatedCapacity[1, order2[j], i].ToString("0.##");
                    }
                    outputString = outputString + "\r\n";
                }
                outputString = outputString + "\"TimerGroupFinalQue\"\r\n";
                i = 1;
                for (; i <= 3; i++)
                {
                    j = 0;
                    for (; j <= order2.Length - 1; j++)
                    {
                        if (j > order2.GetLowerBound(0))
                        {
                            outputString = outputString + ",";
                        }
                        outputString = outputString + this.TimerGroupFinalQue[1, order2[j], i].ToString("0.##");
                    }
                    outputString = outputString + "\r\n";
                }
                outputString = outputString + "\"TimerGroupQueClearTime\"\r\n";
                i = 1;
                for (; i <= 3; i++)
                {
                    j = 0;
                    for (; j <= order2.Length - 1; j++)
                    {
                        if (j > order2.GetLowerBound(0))
                        {
                            outputString = outputString + ",";
                        }
                        outputString = outputString + this.TimerGroupQueClearTime[1, order2[j], i].ToString("0.##");
                    }
                    outputString = outputString + "\r\n";
                }
                // A single labeled row of eight values placed between the group blocks, not a
                // three-row block.
                outputString = outputString + "\"caseNo\"";
                j = 0;
                for (; j <= order2.Length - 1; j++)
                {
                    outputString = outputString + "," + this.caseNo[1, order2[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                // The group blocks resume with the same label-then-three-rows layout.
                outputString = outputString + "\"TimerGroupUniformQueue\"\r\n";
                i = 1;
                for (; i <= 3; i++)
                {
                    j = 0;
                    for (; j <= order2.Length - 1; j++)
                    {
                        if (j > order2.GetLowerBound(0))
                        {
                            outputString = outputString + ",";
                        }
                        outputString = outputString + this.TimerGroupUniformQueue[1, order2[j], i].ToString("0.##");
                    }
                    outputString = outputString + "\r\n";
                }
                outputString = outputString + "\"TimerGroupIncQueue\"\r\n";
                i = 1;
                for (; i <= 3; i++)
                {
                    j = 0;
                    for (; j <= order2.Length - 1; j++)
                    {
                        if (j > order2.GetLowerBound(0))
                        {
                            outputString = outputString + ",";
                        }
                        outputString = outputString + this.TimerGroupIncQueue[1, order2[j], i].ToString("0.##");
                    }
                    outputString = outputString + "\r\n";
                }
                outputString = outputString + "\"TimerGroupQ3Queue\"\r\n";
                i = 1;
                for (; i <= 3; i++)
                {
                    j = 0;
                    for (; j <= order2.Length - 1; j++)
                    {
                        if (j > order2.GetLowerBound(0))
                        {
                            outputString = outputString + ",";
                        }
                        outputString = outputString + this.TimerGroupQ3Queue[1, order2[j], i].ToString("0.##");
                    }
                    outputString = outputString + "\r\n";
                }
                outputString = outputString + "\"TimerGroupSaturatedQueue\"\r\n";
                i = 1;
                for (; i <= 3; i++)
                {
                    j = 0;
                    for (; j <= order2.Length - 1; j++)
                    {
                        if (j > order2.GetLowerBound(0))
                        {
                            outputString = outputString + ",";
                        }
                        outputString = outputString + this.TimerGroupSaturatedQueue[1, order2[j], i].ToString("0.##");
                    }
                    outputString = outputString + "\r\n";
                }
                outputString = outputString + "\"TimerGroupStorageRatio\"\r\n";
                i = 1;
                for (; i <= 3; i++)
                {
                    j = 0;
                    for (; j <= order2.Length - 1; j++)
                    {
                        if (j > order2.GetLowerBound(0))
                        {
                            outputString = outputString + ",";
                        }
                        outputString = outputString + this.TimerGroupStorageRatio[1, order2[j], i].ToString("0.##");
                    }
                    outputString = outputString + "\r\n";
                }
                outputString = outputString + "\"TimerGroupQueFactor\"\r\n";
                i = 1;
                for (; i <= 3; i++)
                {
                    j = 0;
                    for (; j <= order2.Length - 1; j++)
                    {
                        if (j > order2.GetLowerBound(0))
                        {
                            outputString = outputString + ",";
                        }
                        outputString = outputString + this.TimerGroupQueFactor[1, order2[j], i].ToString("0.##");
                    }
                    outputString = outputString + "\r\n";
                }
                outputString = outputString + "\"TimerGroupUniformStops\"\r\n";
                i = 1;
                for (; i <= 3; i++)
                {
                    j = 0;
                    for (; j <= order2.Length - 1; j++)
                    {
                        if (j > order2.GetLowerBound(0))
                        {
                            outputString = outputString + ",";
                        }
                        outputString = outputString + this.TimerGroupUniformStops[1, order2[j], i].ToString("0.##");
                    }
                    outputString = outputString + "\r\n";
                }
                outputString = outputString + "\"TimerGroupIncStops\"\r\n";
                i = 1;
                for (; i <= 3; i++)
                {
                    j = 0;
                    for (; j <= order2.Length - 1; j++)
                    {
                        if (j > order2.GetLowerBound(0))
                        {
                            outputString = outputString + ",";
                        }
                        outputString = outputString + this.TimerGroupIncStops[1, order2[j], i].ToString("0.##");
                    }
                    outputString = outputString + "\r\n";
                }
                outputString = outputString + "\"TimerGroupH3Stops\"\r\n";
                i = 1;
                for (; i <= 3; i++)
                {
                    j = 0;
                    for (; j <= order2.Length - 1; j++)
                    {
                        if (j > order2.GetLowerBound(0))
                        {
                            outputString = outputString + ",";
                        }
                        outputString = outputString + this.TimerGroupH3Stops[1, order2[j], i].ToString("0.##");
                    }
                    outputString = outputString + "\r\n";
                }
                outputString = outputString + "\"TimerGroupSaturatedStops\"\r\n";
                i = 1;
                for (; i <= 3; i++)
                {
                    j = 0;
                    for (; j <= order2.Length - 1; j++)
                    {
                        if (j > order2.GetLowerBound(0))
                        {
                            outputString = outputString + ",";
                        }
                        outputString = outputString + this.TimerGroupSaturatedStops[1, order2[j], i].ToString("0.##");
                    }
                    outputString = outputString + "\r\n";
                }
                // Single-value row that closes the timer and group part.
                outputString = outputString + "\"ControllingTime\"," + this.ControllingTime.ToString("0.##") + "\r\n";

                // System Current Speed Analysis
                outputString = outputString + "\"SystemTravelTime\"";
                // Starts at the lower bound (0) rather than 1, so slot 0 is included.
                j = this.SystemTravelTime.GetLowerBound(0);
                for (; j <= this.SystemTravelTime.GetUpperBound(0); j++)
                {
                    outputString = outputString + "," + this.SystemTravelTime[j].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"SystemStopRate\"";
                j = this.SystemStopRate.GetLowerBound(0);
                for (; j <= this.SystemStopRate.GetUpperBound(0); j++)
                {
                    outputString = outputString + "," + this.SystemStopRate[j].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"SystemTravelSpeed\"";
                // The bounds come from SystemStopRate, but the values come from SystemTravelSpeed
                // and, below, SystemSpatialStops. All three arrays are allocated with r2 + 1
                // slots, so the index range 0 to 2 is the same.
                j = this.SystemStopRate.GetLowerBound(0);
                for (; j <= this.SystemStopRate.GetUpperBound(0); j++)
                {
                    outputString = outputString + "," + this.SystemTravelSpeed[j].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"SystemSpatialStops\"";
                j = this.SystemStopRate.GetLowerBound(0);
                for (; j <= this.SystemStopRate.GetUpperBound(0); j++)
                {
                    outputString = outputString + "," + this.SystemSpatialStops[j].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                // Segment result rows write indices 0, 1 and 2 of segment 1, matching the segment
                // detail rows.
                outputString = outputString + "\"SegRunningTime\"";
                j = 0;
                for (; j <= 2; j++)
                {
                    outputString = outputString + "," + this.SegRunningTime[1, j].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"SegRunningSpeed\"";
                j = 0;
                for (; j <= 2; j++)
                {
                    outputString = outputString + "," + this.SegRunningSpeed[1, j].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"SegThruDelay\"";
                j = 0;
                for (; j <= 2; j++)
                {
                    outputString = outputString + "," + this.SegThruDelay[1, j].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"SegThruStops\"";
                j = 0;
                for (; j <= 2; j++)
                {
                    outputString = outputString + "," + this.SegThruStops[1, j].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"SegTravelSpeed\"";
                j = 0;
                for (; j <= 2; j++)
                {
                    outputString = outputString + "," + this.SegTravelSpeed[1, j].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"SegSpatialStops\"";
                j = 0;
                for (; j <= 2; j++)
                {
                    outputString = outputString + "," + this.SegSpatialStops[1, j].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                // Spillback rows are indexed by movement, so they use the order sequence and
                // twelve columns, reading segment 1.
                outputString = outputString + "\"SegSpillbackTimeN\"";
                j = 0;
                for (; j <= order.Length - 1; j++)
                {
                    outputString = outputString + "," + this.SegSpillbackTimeN[1, order[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"SegSpillbackTimeSharedN\"";
                j = 0;
                for (; j <= order.Length - 1; j++)
                {
                    outputString = outputString + "," + this.SegSpillbackTimeSharedN[1, order[j]].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                // Back to three-value segment rows for segment 1.
                outputString = outputString + "\"SegAdjustedLength\"";
                j = 0;
                for (; j <= 2; j++)
                {
                    outputString = outputString + "," + this.SegAdjustedLength[1, j].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"SegBaseFreeFlowSpeed\"";
                j = 0;
                for (; j <= 2; j++)
                {
                    outputString = outputString + "," + this.SegBaseFreeFlowSpeed[1, j].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                outputString = outputString + "\"SegFreeFlowSpeed\"";
                j = 0;
                for (; j <= 2; j++)
                {
                    outputString = outputString + "," + this.SegFreeFlowSpeed[1, j].ToString("0.##");
                }
                outputString = outputString + "\r\n";
                // Closing integer rows, each ended with CRLF like every other row.
                outputString = outputString + "\"IsActCoord\"," + Convert.ToString(this.IsActCoord) + "\r\n";
                outputString = outputString + "\"ActCoordCycleLength\"," + Convert.ToString(this.ActCoordCycleLength) + "\r\n";
                // Last row of the export; the text ends with this row's CRLF.
                outputString = outputString + "\"IsIntersectionGeometryInClockwiseOrientation\"," + Convert.ToString(this.IsIntersectionGeometryInClockwiseOrientation) + "\r\n";
            }
            catch (Exception e)
            {
                // Any exception, including an index error from an oversized NbrSegments, is passed
                // to CommonExceptions with this method's name and a critical level. If that call
                // returns, execution continues to the return, which yields the text built before
                // the failure.
                CommonExceptions.PrepareAndRaiseException(synchroProjectModel, e.Message, 
                    "ToHCMText", TExceptionLevel.elCritical, "Main");
            }
            finally
            {
                // Restores the culture saved before the try on every path, so the invariant
                // setting does not leak into the caller's later formatting.
                CultureInfo.CurrentCulture = previousCulture;
            }
            // Returns the accumulated text. It is empty only if the failure came before the first
            // row was appended.
            return outputString;
        }
    }
}
