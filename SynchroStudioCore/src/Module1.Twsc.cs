// Two-way-stop (TWSC) intersection data of the engine pieces in Module1.cs and the functions they call. The
// fields are those of SynchroStudioCore's HCM7th_TWSC_IN / HCM7thIntersectionInformationT / HCM7th_ApproachInformationT /
// HCM7th_MovementInformationT that the engine steps use, in plain (unmanaged) structs so that Module1 can take
// an HCM_TWSC_IN*. Approaches: majorApproach1 = HCM movements 1U, 1, 2, 3 (EB), majorApproach2 = 4U, 4, 5, 6
// (WB), minorApproach1 = 7, 8, 9 (NB), minorApproach2 = 10, 11, 12 (SB). The pedestrians crossing the leg of
// an approach (pedVolume) are HCM movements 13 (major 1), 14 (major 2), 15 (minor 1) and 16 (minor 2).

// Module1 and these types are internal; the tests run the engine steps directly.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("SynchroStudio.Tests")]

internal struct MovementInformation
{
    public int numberOfLanes;
    public int volume;
    public int width;
    /// <summary>
    /// Nonzero means the right turn is channelized, and its flow then drops out of major-street
    /// conflicts.
    /// </summary>
    public int rightChannelized;
    public double _flowRate;    // amount of traffic departing from the stopline
    /// <summary>
    /// -1 marks a rank 1 movement that yields to nobody. For two-stage movements, this is the sum
    /// of the two stage values.
    /// </summary>
    public double _conflictingFlowRate;
    public double _conflictingFlowRate_stage1;
    public double _conflictingFlowRate_stage2;
}

internal struct ApproachInformation
{
    public int numberOfLanes;
    public int numberOfMovements;
    public int pedVolume;
    public bool isUpstreamSignalPresent;
    public double lengthOfUpstreamSignalSegment;
    public double speedOfUpstreamSignalSegment;
    public double cycleLengthOfUpstreamSignal;
    public int numberOfVehiclesInPlatoon;
    public double offsetCoordinatedUpstreamPhase;
    public MovementInformation movementU;
    public MovementInformation movementLeft;
    public MovementInformation movementThru;
    public MovementInformation movementRight;
}

/// <summary>
/// This must hold only unmanaged fields, with no strings, arrays or class references; otherwise
/// Module1 cannot take an HCM_TWSC_IN*.
/// </summary>
internal struct HCM_TWSC_IN
{
    public double lenghtOfAnalysisPeriod;
    public double pedSpeed;
    public ApproachInformation majorApproach1;
    public ApproachInformation majorApproach2;
    public ApproachInformation minorApproach1;
    public ApproachInformation minorApproach2;
}

internal partial class Module1 {
    internal static double GetPedestrianVolume(ApproachInformation currentApproach)
    {
	// A missing approach gives -1 instead of its pedestrian volume.
	if (DoesCurrentApproachExist(currentApproach) == false)
		return -1.0;
	return currentApproach.pedVolume;
    }

    internal static bool DoesCurrentApproachExist(ApproachInformation currentApproach)
    {
	// An approach counts as present when it has any lanes or any movements.
	return currentApproach.numberOfLanes > 0 || currentApproach.numberOfMovements > 0;
    }

    // width (ft) of the lanes that the pedestrians crossing this leg walk over: the widest lane of the approach
    internal static double GetCurrentApproachWidth(ApproachInformation currentApproach)
    {
	// This returns 0 when no movement has a width.
	int width = currentApproach.movementU.width;
	if (currentApproach.movementLeft.width > width)
		width = currentApproach.movementLeft.width;
	if (currentApproach.movementThru.width > width)
		width = currentApproach.movementThru.width;
	if (currentApproach.movementRight.width > width)
		width = currentApproach.movementRight.width;
	return width;
    }

    // Step 3 (HCM conflicting flow rates). Rank 1 movements (major through and right) yield to nobody: -1 = not applicable.
    internal static unsafe void SetConflictingMajorThru(HCM_TWSC_IN* twsc)
    {
	twsc->majorApproach1.movementThru._conflictingFlowRate = -1.0;
	twsc->majorApproach2.movementThru._conflictingFlowRate = -1.0;
    }

    internal static unsafe void SetConflictingMajorRight(HCM_TWSC_IN* twsc)
    {
	twsc->majorApproach1.movementRight._conflictingFlowRate = -1.0;
	twsc->majorApproach2.movementRight._conflictingFlowRate = -1.0;
    }

    // v_c,1 = v5 + v6 + v16, v_c,4 = v2 + v3 + v15 (a channelized major right turn is not counted)
    internal static unsafe void SetConflictingMajorLeft(HCM_TWSC_IN* twsc)
    {
	twsc->majorApproach1.movementLeft._conflictingFlowRate = Flow(twsc->majorApproach2.movementThru) + MajorRightFlow(twsc->majorApproach2) + PedFlow(twsc->minorApproach2);
	twsc->majorApproach2.movementLeft._conflictingFlowRate = Flow(twsc->majorApproach1.movementThru) + MajorRightFlow(twsc->majorApproach1) + PedFlow(twsc->minorApproach1);
    }

    // major U-turns: v_c,1U = v5 + v6, v_c,4U = v2 + v3
    internal static unsafe void SetConflictingMajorU(HCM_TWSC_IN* twsc)
    {
	twsc->majorApproach1.movementU._conflictingFlowRate = Flow(twsc->majorApproach2.movementThru) + MajorRightFlow(twsc->majorApproach2);
	twsc->majorApproach2.movementU._conflictingFlowRate = Flow(twsc->majorApproach1.movementThru) + MajorRightFlow(twsc->majorApproach1);
    }

    // v_c,9 = v2/N + 0.5 v3 + v14 + v15, v_c,12 = v5/N + 0.5 v6 + v13 + v16 (v3, v6 left out with a right-turn lane)
    internal static unsafe void SetConflictingMinorRight(HCM_TWSC_IN* twsc)
    {
	twsc->minorApproach1.movementRight._conflictingFlowRate = ThruPerLane(twsc->majorApproach1) + 0.5 * SharedRightFlow(twsc->majorApproach1) + PedFlow(twsc->majorApproach2) + PedFlow(twsc->minorApproach1);
	twsc->minorApproach2.movementRight._conflictingFlowRate = ThruPerLane(twsc->majorApproach2) + 0.5 * SharedRightFlow(twsc->majorApproach2) + PedFlow(twsc->majorApproach1) + PedFlow(twsc->minorApproach2);
    }

    // v_c,8: stage I 2(v1 + v1U) + v2 + 0.5 v3 + v15, stage II 2(v4 + v4U) + v5 + v6 + v16;
    // v_c,11: stage I 2(v4 + v4U) + v5 + 0.5 v6 + v16, stage II 2(v1 + v1U) + v2 + v3 + v15
    internal static unsafe void SetConflictingMinorThru(HCM_TWSC_IN* twsc)
    {
	SetStages(ref twsc->minorApproach1.movementThru,
		2.0 * MajorLeftFlow(twsc->majorApproach1) + Flow(twsc->majorApproach1.movementThru) + 0.5 * SharedRightFlow(twsc->majorApproach1) + PedFlow(twsc->minorApproach1),
		2.0 * MajorLeftFlow(twsc->majorApproach2) + Flow(twsc->majorApproach2.movementThru) + SharedRightFlow(twsc->majorApproach2) + PedFlow(twsc->minorApproach2));
	SetStages(ref twsc->minorApproach2.movementThru,
		2.0 * MajorLeftFlow(twsc->majorApproach2) + Flow(twsc->majorApproach2.movementThru) + 0.5 * SharedRightFlow(twsc->majorApproach2) + PedFlow(twsc->minorApproach2),
		2.0 * MajorLeftFlow(twsc->majorApproach1) + Flow(twsc->majorApproach1.movementThru) + SharedRightFlow(twsc->majorApproach1) + PedFlow(twsc->minorApproach1));
    }

    // v_c,7: stage I 2(v1 + v1U) + v2 + 0.5 v3 + v15, stage II 2(v4 + v4U) + v5 + 0.5 v11 + 0.5 v12 + v13;
    // v_c,10: stage I 2(v4 + v4U) + v5 + 0.5 v6 + v16, stage II 2(v1 + v1U) + v2 + 0.5 v8 + 0.5 v9 + v14
    internal static unsafe void SetConflictingMinorLeft(HCM_TWSC_IN* twsc)
    {
	SetStages(ref twsc->minorApproach1.movementLeft,
		2.0 * MajorLeftFlow(twsc->majorApproach1) + Flow(twsc->majorApproach1.movementThru) + 0.5 * SharedRightFlow(twsc->majorApproach1) + PedFlow(twsc->minorApproach1),
		2.0 * MajorLeftFlow(twsc->majorApproach2) + Flow(twsc->majorApproach2.movementThru) + 0.5 * Flow(twsc->minorApproach2.movementThru) + 0.5 * SharedRightFlow(twsc->minorApproach2) + PedFlow(twsc->majorApproach1));
	SetStages(ref twsc->minorApproach2.movementLeft,
		2.0 * MajorLeftFlow(twsc->majorApproach2) + Flow(twsc->majorApproach2.movementThru) + 0.5 * SharedRightFlow(twsc->majorApproach2) + PedFlow(twsc->minorApproach2),
		2.0 * MajorLeftFlow(twsc->majorApproach1) + Flow(twsc->majorApproach1.movementThru) + 0.5 * Flow(twsc->minorApproach1.movementThru) + 0.5 * SharedRightFlow(twsc->minorApproach1) + PedFlow(twsc->majorApproach2));
    }

    // both major approaches have an upstream signal with the same cycle length
    internal static unsafe bool AreCycleLengthsEqual(HCM_TWSC_IN* twsc)
    {
	return twsc->majorApproach1.isUpstreamSignalPresent && twsc->majorApproach2.isUpstreamSignalPresent
		&& twsc->majorApproach1.cycleLengthOfUpstreamSignal > 0.0
		&& System.Math.Abs(twsc->majorApproach1.cycleLengthOfUpstreamSignal - twsc->majorApproach2.cycleLengthOfUpstreamSignal) < 0.001;
    }

    // Proportion of the common cycle in which the platoons of the two upstream signals block the major street:
    // each platoon reaches the node at its offset plus the travel time of its segment and passes in
    // numberOfVehiclesInPlatoon headways at the segment speed; the time both block at once counts once.
    internal static unsafe double GetValueCumulativeTimeBlockedByPlatoons(HCM_TWSC_IN* twsc)
    {
	// The cycle must be positive, because with zero both the % and the division below give NaN.
	double cycleLength = twsc->majorApproach1.cycleLengthOfUpstreamSignal;
	double startA = PlatoonArrival(twsc->majorApproach1, cycleLength);
	double timeA = PlatoonDuration(twsc->majorApproach1);
	double startB = PlatoonArrival(twsc->majorApproach2, cycleLength);
	double timeB = PlatoonDuration(twsc->majorApproach2);
	double blocked = timeA + timeB - GetTimePlatoonsOverlapEachOther(startA, timeA, startB, timeB, cycleLength);
	// The cap keeps the proportion at most 1. For example, on a 100 s cycle, platoons of 30 s and
	// 30 s overlapping by 10 s block 50 s, giving 0.5.
	if (blocked > cycleLength)
		blocked = cycleLength;
	return blocked / cycleLength;
    }

    private static double Flow(MovementInformation movement)
    {
	// Negative rates, including the -1 not-applicable marker, count as zero flow.
	return movement._flowRate > 0.0 ? movement._flowRate : 0.0;
    }

    private static double PedFlow(ApproachInformation approach)
    {
	return GetPedestrianVolumeValue(approach);
    }

    private static double MajorLeftFlow(ApproachInformation approach)
    {
	// The major left flow includes U-turns: v1 + v1U or v4 + v4U.
	return Flow(approach.movementLeft) + Flow(approach.movementU);
    }

    private static double MajorRightFlow(ApproachInformation approach)
    {
	return approach.movementRight.rightChannelized != 0 ? 0.0 : Flow(approach.movementRight);
    }

    // right turns counted against the minor movements only when they share the curb lane
    private static double SharedRightFlow(ApproachInformation approach)
    {
	// numberOfLanes > 0 on the right movement means an exclusive right-turn lane, so its flow is
	// not counted here.
	return approach.movementRight.numberOfLanes > 0 ? 0.0 : MajorRightFlow(approach);
    }

    private static double ThruPerLane(ApproachInformation approach)
    {
	// A through movement with no lane count is divided by one lane to avoid division by zero. 900
	// veh/h on 2 lanes gives 450.
	int lanes = approach.movementThru.numberOfLanes > 0 ? approach.movementThru.numberOfLanes : 1;
	return Flow(approach.movementThru) / lanes;
    }

    private static void SetStages(ref MovementInformation movement, double stage1, double stage2)
    {
	movement._conflictingFlowRate_stage1 = stage1;
	movement._conflictingFlowRate_stage2 = stage2;
	// The total is the plain sum of the stages, e.g. 600 + 500 = 1100.
	movement._conflictingFlowRate = stage1 + stage2;
    }

    private static double PlatoonArrival(ApproachInformation approach, double cycleLength)
    {
	// Speed in mi/h is converted to ft/s (5280 ft per mile, 3600 s per hour). 30 mi/h is 44 ft/s,
	// so an 880 ft segment takes 20 s. With no speed, the travel time is zero.
	double travelTime = approach.speedOfUpstreamSignalSegment > 0.0 ? approach.lengthOfUpstreamSignalSegment / (approach.speedOfUpstreamSignalSegment * 5280.0 / 3600.0) : 0.0;
	// C# % keeps the sign of the dividend, so a negative result is moved up by one cycle. An
	// offset of 90 plus 20 s of travel on a 100 s cycle arrives at 10.
	double arrival = (approach.offsetCoordinatedUpstreamPhase + travelTime) % cycleLength;
	return arrival < 0.0 ? arrival + cycleLength : arrival;
    }

    private static double PlatoonDuration(ApproachInformation approach)
    {
	// The platoon length in seconds is the vehicle count times the headway for the segment speed.
	return approach.numberOfVehiclesInPlatoon * GetHeadwayForCurrentSpeed(approach.speedOfUpstreamSignalSegment);
    }
}
