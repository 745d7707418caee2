/*
 * Holds the shared input, intermediate and output arrays of the HCM class, sizes them in the
 * constructor, and runs a 0.1-second cumulative arrival and departure scan of one signal cycle.
 * ADP_PermLeftExclLane turns a permitted left turn in an exclusive lane into arrival and discharge
 * time windows and passes them to ADP_Analysis. ADP_Analysis builds the two cumulative curves,
 * shifts them apart by the delay from getAccelDecelDelay, and counts stops and the largest queue.
 * ADP_PermLeftExclLane then stores those results in the timer-group arrays. Both methods read
 * CycleLength and the factor arrays indexed by I, so those must be filled before either runs.
 */
using Microsoft.VisualBasic;
using System;
using Microsoft.VisualBasic.CompilerServices;
using Math = System.Math;
using System.Runtime.CompilerServices;

namespace HCM7thLib
{
    public partial class HCM: GlobalConstants
	{
		#region Variables used in the class

		// Inputs - INTERSECTION
		public int iChapt;
		public float AnalysisTime;
		public float SatFlowRate;
		/// <summary>
		/// Vehicles that ADP_PermLeftExclLane releases in the last 0.1 s of the cycle, after
		/// scaling by IntSpillbackFactorN and IntMidSegCapFactorN for the movement.
		/// </summary>
		public float Sneakers;
        //integer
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
		public float StoredVehLength; // This is the converted length of storage based upon user input (ft)
		public float RightTurnSpeed;
		public float MinPlatoonHdwy;
		public float MaxPlatoonHdwy;
        public int MaxBayLength;
		public float CriticalGapMajorLeft;
		public float FollowUpTimeMajorLeft;
		public float AcPtRightTurnEquivalency;
		public float AcPtDecelRate;
		public string Phase2Direction;

		// Inputs - MULTI/NETWORK
		public int NbrIntersections;
        public string AreaType;
        public int MultiPeriod;
		public float SystemLength;

		// Inputs - street segment
		public int NbrSegments;

		public float SystemCycleLength;

		// Inputs - INTERSECTION
		public float[,] IntVolumeN;
		public float[,] IntRTORVolumeN;
		public float[,] IntUnsigVolumeN;
		public float[,] IntUnsigDelayN;
		public float[,] IntUnsigStopsN;
		public float[,] IntPlatoonRatioN;
		//string
		public string[,] IntRightLaneInfluenceN;
		public float[,] IntInitialQueN;
		public float[,] IntSpeedLimitN;
		public float[,] IntSatFlowN;
		public float[,] IntPctHeavyVehN;
		public float[,] IntLaneUseFactorN;
		public float[,] IntStartUpLostTimeN;
		public float[,] IntEndUseN;
		public float[,] IntFilterFactorN;
		public float[,] IntPedVolumeN;
		public float[,] IntBikeVolumeN;
		//Multiperiod analysis
		public float[,,] IntMultiPeriodCountN;

		// Turn Lanes
		//string
		public string[,] IntLaneGroupVolumeUseN;
		public float[,,] IntLaneGroupVolumeN;
		public int[,] IntLanesN;
		public float[,] IntBayLengthN;
		public float[,] IntDetectorLengthN;
		//string
		public string[,] IntLaneAssignN;
		public float[,] IntReceivedLanesN;
		//string
		public string[,] IntParkingPresenceN;
		public float[,] IntParkingManeuversN;
		public float[,] IntBusStopRateN;

		// Inputs - Phase data
		//string 
		public string[,] PhaseMovementN;
		public string[,] PhaseSequenceN;
		public string[,] PhaseLeftModeN;
		public int[,] PhaseProtRightN;
		public float[,] PhasePassTimeN;
		public float[,] PhaseMinGreenN;
		public int[,] PhaseRecall2MaxN;
		public int[,] PhaseRecallOnN;
		public int[,] PhaseDualEntryN;
		public int[,] PhaseGapOutN;
		public int[,] PhaseDallasN;
		
		// Timers
		public int[,,] TimerPhaseAssign;

		// Inputs - timing plan
		// Cycle Length: can be entered by user (via worksheet) or computed
		public float[] CycleLength;	//This is the effective cycle length after which the phase time starts repeating
		public float[,] PhaseMaxGreenN;
		public float[,] PhaseYellowN;
		public float[,] PhaseRedClearN;
		public float[,] PhasePedGreenN;
        public int[,] PhaseRecall2PedN;
		// Permitted, protected permitted, shared timers
		public int[,] TimerProtPermWithShared;
		public float[,] PhaseSplitsN;
		public int[] ReferencePhase;
		public float[] Offset;
		//Offset: can be entered directly by user (via worksheet) or computed
		public int[] ReferencePoint;
		public int[] ForceMode;

		// Inputs - NETWORK
		public float[,] SegSpeedLimit;
		public float[,] SegThruLanes;
		public float[] SegLength;	// segment length in feet
		public float[,] SegWidthOfIntersection;
		public float[,] SegLenWithRestrictiveMedian;
		public float[,] SegLenWithNonRestrictiveMedian;
		public float[,] SegPercentWithCurb;
		public float[,] SegNbrAcPtOnRight;
        public float[,] SegPercentWithPark;
		public float[,] SegOtherDelay;

		public float[,] ODseeds;

		// Inputs - Access points
		public float[,,] AcPtVolumeH;
		public float[,,] AcPtLanesH;
		public float[,] AcPtLocation;
		public int[] NbrAccessPoints;	// number of access points on segment

		// Iterations
		public int IterationNbr;

		// others
		public int[] H2N;	// This table converts acceess point to next intersecion
		/// <summary>
		/// Sized 9 in the constructor, matching the phase and timer arrays.
		/// </summary>
		public int[] C2N;	// This table converts phase to controlling movement
		public int IsActCoord;	// 0 = no, 1 = yes
		public int ActCoordCycleLength;

		// HCM6 Inputs
		public float[,] PhaseIntergreenN;
		public int[] RefPhase;

		// HCM6 unknowns
		public float[,] IntCapacityN;
		public float[,] IntPortionOnGreenN;
		public float[,] IntApproachDelay;
		public float[,] IntApproachVolume;
		public float[,] IntLaneGradeHVAreaFactorsN;
		/// <summary>
		/// Read at [I, mMvmt] with IntSpillbackFactorN to scale Sneakers in ADP_PermLeftExclLane.
		/// </summary>
		public float[,] IntMidSegCapFactorN; // added for HCM6
		public float[,] IntSpillbackFactorN;
		public float[,] IntOriginalVolumeN;
		public float[,] IntSaturatedCapacityN;
		public float[,] IntPedBikeSatFlowAdjN;
		public float[,] IntParkBusSatFlowAdjN;
		public float[,] IntApproachStops;
		public float[,] IntDischargeVolumeN;

		public float[,] TimerDuration;
		public float[,] TimerIntergreen;
		public float[,] TimerMaxGreen;
		public float[,] TimerGreenExtension;
		public float[,] TimerProbOfPhaseCall;
		public float[,] TimerProbMaxOut;
		public float[,] TimerPermSatFlow;
		/// <summary>
		/// ADP_PermLeftExclLane divides the [I, J] entry by 3600 and uses it as the per-second
		/// discharge rate for the first part of the permitted green.
		/// </summary>
		public float[,] TimerGdiffSatFlow;
		public float[,] TimerSharedSatFlowS_in;
		public float[,] TimerSharedSatFlowS_out;
		public float[,] TimerSharedSatFlowS_in_prot;
		public float[,] TimerPermEffGreen;
		public float[,] TimerPermServeTime;
		public float[,] TimerPermL1_LT;
		public float[,] TimerPermEU_LT;
		public float[,] TimerPermQueServeTime;
		public float[,] TimerTimeToFirstBlk;
		public float[,] TimerQueServeTimeBeforeBlk;
		public float[,] TimerPortionLeftsInsideLane;
		public float[,] TimerPortionRightsOutsideLane;
		public float[,] TimerMaxAllowHdwy;
		public float[,] TimerProtRTSatFlow;
		public float[,] TimerProtRTEffGreen;
		public float[,] TimerStartTime;
		public float[,] TimerEndTime;

		/// <summary>
		/// The [2, 9, 4] arrays add a last index that selects one of four groups within a timer.
		/// </summary>
		public float[,,] TimerMvmtSatFlow;
		public float[,,] TimerQueServeTime;
		public float[,,] TimerQueClearTime;
		public float[,,] TimerGroupInitialQue;
		public float[,,] TimerGroupFilterFactor;
		public float[,,] TimerGroupCapacity;
		public float[,,] TimerGroupAvailCapacity;
		public float[,,] TimerGroupUniformDelay;
		public float[,,] TimerGroupIncDelay;
		public float[,,] TimerGroupD3Delay;
		public float[,,] TimerGroupSatFlow;
		public int[,,] TimerGroupLanes;
		public string[,,] TimerGroupAssignedLanes;
		public float[,,] TimerGroupVolume;
		public float[,,] TimerGroupSaturatedDelay;
		public float[,,] TimerGroupSaturatedCapacity;
		public float[,,] TimerGroupFinalQue;
		public float[,,] TimerGroupQueClearTime;
		public float[,] caseNo;

		/// <summary>
		/// ADP_PermLeftExclLane writes group slot 1 at [I, J] with the largest queue returned by
		/// ADP_Analysis.
		/// </summary>
		public float[,,] TimerGroupUniformQueue; // HCM6
		public float[,,] TimerGroupIncQueue; // HCM6
		public float[,,] TimerGroupQ3Queue; // HCM6
		public float[,,] TimerGroupSaturatedQueue; // HCM6
		public float[,,] TimerGroupStorageRatio; // HCM6
		public float[,,] TimerGroupQueFactor; // HCM6
		/// <summary>
		/// ADP_PermLeftExclLane writes group slot 1 at [I, J] with stops divided by the lane's
		/// arrivals per cycle.
		/// </summary>
		public float[,,] TimerGroupUniformStops; // HCM6
		public float[,,] TimerGroupIncStops; // HCM6
		public float[,,] TimerGroupH3Stops; // HCM6
		public float[,,] TimerGroupSaturatedStops; // HCM6

		public float ControllingTime;

		// Outputs - MULTI/NETWORK
		public float[] SystemTravelTime;
		public float[] SystemStopRate;
		public float[] SystemTravelSpeed;
		public float[] SystemSpatialStops;

		public float[,] SegRunningTime;
		public float[,] SegRunningSpeed;
		public float[,] SegThruDelay;
		public float[,] SegThruStops;
		public float[,] SegTravelSpeed;
		public float[,] SegSpatialStops;
		public float[,] SegSpillbackTimeN;
		public float[,] SegSpillbackTimeSharedN;

		public float[,] SegAdjustedLength;
		public float[,] SegBaseFreeFlowSpeed;
		public float[,] SegFreeFlowSpeed;

		/// <summary>
		/// Sized [2, 3, 2, 5, 5]; the last two dimensions match the 5 x 5 ODseeds table.
		/// </summary>
		public float[,,,,] ODmatrix;
		public float[,,,,] AsMatrix;
		public float[,,,] SegOriginVol;
		public float[,,,] SegDestinationVol;

		public float[,,,] AcPtArrivalFlowRateT;
		public float[,,] AcPtPortionTimeBlockedH;
		public float[,,] AcPtProbInsideLaneBlocked;
		public float[,,] AcPtThruDelayH;

		public int IsIntersectionGeometryInClockwiseOrientation;
		#endregion

		#region Code
		/// <summary>
		/// Allocates the array fields with fixed sizes and leaves scalar fields at their defaults.
		/// Most arrays have a first dimension of 2. Later dimensions are 19 for movement slots, 9
		/// for phases and timers, 4 for groups within a timer, 3 for segment values and 13 for
		/// access points. A new instance holds zeros, and null entries in the string arrays, until
		/// a caller fills them.
		/// </summary>
		public HCM()
		{
			#region inputs from files
			IntVolumeN = new float[2, 19];
			IntRTORVolumeN = new float[2, 19];
			IntUnsigVolumeN = new float[2, 19];
			IntUnsigDelayN = new float[2, 19];
			IntUnsigStopsN = new float[2, 19];
			IntPlatoonRatioN = new float[2, 19];
			IntRightLaneInfluenceN = new string[2, 19];
			IntInitialQueN = new float[2, 19];
			IntSpeedLimitN = new float[2, 19];
			IntSatFlowN = new float[2, 19];
			IntPctHeavyVehN = new float[2, 19];
			IntLaneUseFactorN = new float[2, 19];
			IntStartUpLostTimeN = new float[2, 19];
			IntEndUseN = new float[2, 19];
			IntFilterFactorN = new float[2, 19];
			IntPedVolumeN = new float[2, 19];
			IntBikeVolumeN = new float[2, 19];
			IntMultiPeriodCountN = new float[2, 5, 19];
			IntLaneGroupVolumeUseN = new string[2, 19];
			IntLaneGroupVolumeN = new float[2, 19, 4];
			IntLanesN = new int[2, 19];
			IntBayLengthN = new float[2, 19];
			IntDetectorLengthN = new float[2, 19];
			IntLaneAssignN = new string[2, 19];
			IntReceivedLanesN = new float[2, 19];
			IntParkingPresenceN = new string[2, 19];
			IntParkingManeuversN = new float[2, 19];
			IntBusStopRateN = new float[2, 19];
			PhaseMovementN = new string[2, 9];
			PhaseSequenceN = new string[2, 9];
			PhaseLeftModeN = new string[2, 9];
			PhaseProtRightN = new int[2, 9];
			PhasePassTimeN = new float[2, 9];
			PhaseMinGreenN = new float[2, 9];
			PhaseRecall2MaxN = new int[2, 9];
			PhaseRecallOnN = new int[2, 9];
			PhaseDualEntryN = new int[2, 9];
			PhaseGapOutN = new int[2, 9];
			PhaseDallasN = new int[2, 9];
			TimerPhaseAssign = new int[2, 9, 4];
			CycleLength = new float[2];
			PhaseMaxGreenN = new float[2, 9];
			PhaseYellowN = new float[2, 9];
			PhaseRedClearN = new float[2, 9];
			PhasePedGreenN = new float[2, 9];
			PhaseRecall2PedN = new int[2, 9];
			TimerProtPermWithShared = new int[2, 9];
			PhaseSplitsN = new float[2, 9];
			ReferencePhase = new int[2];
			Offset = new float[2];
			ReferencePoint = new int[2];
			ForceMode = new int[2];
			SegSpeedLimit = new float[2, 3];
			SegThruLanes = new float[2, 3];
			SegLength = new float[2];
			SegWidthOfIntersection = new float[2, 3];
			SegLenWithRestrictiveMedian = new float[2, 3];
			SegLenWithNonRestrictiveMedian = new float[2, 3];
			SegPercentWithCurb = new float[2, 3];
			SegNbrAcPtOnRight = new float[2, 3];
			SegPercentWithPark = new float[2, 3];
			SegOtherDelay = new float[2, 3];
			ODseeds = new float[5, 5];
			AcPtVolumeH = new float[2, 2, 13];
			AcPtLanesH = new float[2, 2, 13];
			AcPtLocation = new float[2, 2];
			NbrAccessPoints = new int[2];
			H2N = new int[13];
			C2N = new int[9];
			PhaseIntergreenN = new float[2, 9];
			IntCapacityN = new float[2, 19];
			IntPortionOnGreenN = new float[2, 19];
			IntApproachDelay = new float[2, 9];
			IntApproachVolume = new float[2, 9];
			IntLaneGradeHVAreaFactorsN = new float[2, 19];
			IntMidSegCapFactorN = new float[2, 19];
			IntSpillbackFactorN = new float[2, 19];
			IntOriginalVolumeN = new float[2, 19];
			IntSaturatedCapacityN = new float[2, 19];
			IntPedBikeSatFlowAdjN = new float[2, 19];
			IntParkBusSatFlowAdjN = new float[2, 19];
			IntApproachStops = new float[2, 9];
			IntDischargeVolumeN = new float[2, 19];
			TimerDuration = new float[2, 9];
			TimerIntergreen = new float[2, 9];
			TimerMaxGreen = new float[2, 9];
			TimerGreenExtension = new float[2, 9];
			TimerProbOfPhaseCall = new float[2, 9];
			TimerProbMaxOut = new float[2, 9];
			TimerPermSatFlow = new float[2, 9];
			TimerGdiffSatFlow = new float[2, 9];
			TimerSharedSatFlowS_in = new float[2, 9];
			TimerSharedSatFlowS_out = new float[2, 9];
			TimerSharedSatFlowS_in_prot = new float[2, 9];
			TimerPermEffGreen = new float[2, 9];
			TimerPermServeTime = new float[2, 9];
			TimerPermL1_LT = new float[2, 9];
			TimerPermEU_LT = new float[2, 9];
			TimerPermQueServeTime = new float[2, 9];
			TimerTimeToFirstBlk = new float[2, 9];
			TimerQueServeTimeBeforeBlk = new float[2, 9];
			TimerPortionLeftsInsideLane = new float[2, 9];
			TimerPortionRightsOutsideLane = new float[2, 9];
			TimerMaxAllowHdwy = new float[2, 9];
			TimerProtRTSatFlow = new float[2, 9];
			TimerProtRTEffGreen = new float[2, 9];
			TimerStartTime = new float[2, 9];
			TimerEndTime = new float[2, 9];
			TimerMvmtSatFlow = new float[2, 9, 4];
			TimerQueServeTime = new float[2, 9, 4];
			TimerQueClearTime = new float[2, 9, 4];
			TimerGroupInitialQue = new float[2, 9, 4];
			TimerGroupFilterFactor = new float[2, 9, 4];
			TimerGroupCapacity = new float[2, 9, 4];
			TimerGroupAvailCapacity = new float[2, 9, 4];
			TimerGroupUniformDelay = new float[2, 9, 4];
			TimerGroupIncDelay = new float[2, 9, 4];
			TimerGroupD3Delay = new float[2, 9, 4];
			TimerGroupSatFlow = new float[2, 9, 4];
			TimerGroupLanes = new int[2, 9, 4];
			TimerGroupAssignedLanes = new string[2, 9, 4];
			TimerGroupVolume = new float[2, 9, 4];
			TimerGroupSaturatedDelay = new float[2, 9, 4];
			TimerGroupSaturatedCapacity = new float[2, 9, 4];
			TimerGroupFinalQue = new float[2, 9, 4];
			TimerGroupQueClearTime = new float[2, 9, 4];
			caseNo = new float[2, 9];
			TimerGroupUniformQueue = new float[2, 9, 4];
			TimerGroupIncQueue = new float[2, 9, 4];
			TimerGroupQ3Queue = new float[2, 9, 4];
			TimerGroupSaturatedQueue = new float[2, 9, 4];
			TimerGroupStorageRatio = new float[2, 9, 4];
			TimerGroupQueFactor = new float[2, 9, 4];
			TimerGroupUniformStops = new float[2, 9, 4];
			TimerGroupIncStops = new float[2, 9, 4];
			TimerGroupH3Stops = new float[2, 9, 4];
			TimerGroupSaturatedStops = new float[2, 9, 4];
			SystemTravelTime = new float[3];
			SystemStopRate = new float[3];
			SystemTravelSpeed = new float[3];
			SystemSpatialStops = new float[3];
			SegRunningTime = new float[2, 3];
			SegRunningSpeed = new float[2, 3];
			SegThruDelay = new float[2, 3];
			SegThruStops = new float[2, 3];
			SegTravelSpeed = new float[2, 3];
			SegSpatialStops = new float[2, 3];
			SegSpillbackTimeN = new float[2, 19];
			SegSpillbackTimeSharedN = new float[2, 19];
			SegAdjustedLength = new float[2, 3];
			SegBaseFreeFlowSpeed = new float[2, 3];
			SegFreeFlowSpeed = new float[2, 3];
			ODmatrix = new float[2, 3, 2, 5, 5];
			AsMatrix = new float[2, 3, 2, 5, 5];
			SegOriginVol = new float[2, 3, 2, 5];
			SegDestinationVol = new float[2, 3, 2, 5];
			AcPtArrivalFlowRateT = new float[2, 3, 2, 2];
			AcPtPortionTimeBlockedH = new float[2, 2, 13];
			AcPtProbInsideLaneBlocked = new float[2, 2, 13];
			AcPtThruDelayH = new float[2, 2, 13];
			RefPhase = new int[2];
			#endregion
		}

		/// <summary>
		/// Scans one cycle in 0.1 s steps and returns, through the NbrStops and LargestQue
		/// references, the stops and the largest queue for the lane. Each time window is half-open,
		/// covering start up to but not including end. A zero-length window never matches. Rates
		/// are counts per second of Time. Every other parameter is only read here, except I, J and
		/// mMvmt, which are also passed by reference to getAccelDecelDelay.
		/// </summary>
		public void ADP_Analysis(ref object I, ref object J, ref object mMvmt, ref object LaneVolume, ref object redFlowRate, ref object t_qrs, ref object t_qre, ref object grnFlowRate, ref object t_qg1s, ref object t_qg1e, ref object t_qg2s, ref object t_qg2e, ref object s1, ref object t_s1s, ref object t_s1e, ref object s2, ref object t_s2s, ref object t_s2e, ref object s3, ref object t_s3s, ref object t_s3e, ref object s4, ref object t_s4s, ref object t_s4e, ref object s5, ref object t_s5s, ref object t_s5e, ref object s6, ref object t_s6s, ref object t_s6e, ref object Que_0, ref object LargestQue, ref object NbrStops)
		{
			// Index into QMat or DMat of the time shifted by half of S.
			int j;
			float L, S;
			// QMat and DMat hold cumulative counts at each 0.1 s step. With 5001 slots the highest
			// index written is 5000, so cycles up to about 499.9 s fit.
			var QMat = new float[5001];
			var DMat = new float[5001];
			float Q, c;
			// V and W hold the arrival and departure curves after shifting them by half of S in
			// opposite directions.
			var V = new float[5001];
			var W = new float[5001];
			// Half of S comes off the arrival time and half is added to the departure time below,
			// so the gap between the curves widens by S in total.
			S  = getAccelDecelDelay(ref I, ref J, ref mMvmt);
			// Vehicles arriving per cycle: 720 veh/h with a 100 s cycle gives 720 / 3600 * 100 =
			// 20. Where a shifted curve wraps around the cycle, it is raised or lowered by this
			// amount.
			L  = Conversions.ToSingle(Operators.MultiplyObject(Operators.DivideObject(LaneVolume, 3600), CycleLength[Conversions.ToInteger(I)]));
            // The scan starts at the first discharge window, rounded to the nearest step. For
            // example, t_s1s of 12.34 gives floor(123.4 + 0.499) = 123.
            var StTime = Conversions.ToInteger(Math.Floor(Conversions.ToDouble(Operators.AddObject(Operators.MultiplyObject(t_s1s, 10), 0.499))));
            // End step of the cycle; a 100 s cycle gives 1000.
            var StPhase = checked((int)Math.Floor(CycleLength[Conversions.ToInteger(I)] * 10.0f + 0.499));
            // The initial queue seeds the arrival curve while departures start at zero, so Que_0
            // counts as already waiting.
            QMat[StTime] = Conversions.ToSingle(Que_0);
			DMat[StTime] = 0.0f;
			for (var i = StTime; i <= StPhase; ++i)
			{
				var Time = Convert.ToSingle((i) / 10.0);
				// Arrivals are zero outside every window. When windows overlap, the later test
				// wins, so a green window overrides the red one.
				Q = 0.0f;
				if (Operators.ConditionalCompareObjectGreaterEqual(Time, t_qrs, false) & Operators.ConditionalCompareObjectLess(Time, t_qre, false))
					Q = Conversions.ToSingle(redFlowRate);
				if (Operators.ConditionalCompareObjectGreaterEqual(Time, t_qg1s, false) & Operators.ConditionalCompareObjectLess(Time, t_qg1e, false))
					Q = Conversions.ToSingle(grnFlowRate);
				if (Operators.ConditionalCompareObjectGreaterEqual(Time, t_qg2s, false) & Operators.ConditionalCompareObjectLess(Time, t_qg2e, false))
					Q = Conversions.ToSingle(grnFlowRate);
				// Adds rate times the 0.1 s step; a rate of 0.2 per second adds 0.02 per step.
				QMat[checked(i + 1)] = Conversions.ToSingle(QMat[i] + (Q * 0.1));
				// The discharge rate is picked the same way, with s6 winning over s1 where windows
				// overlap.
				c = 0.0f;
				if (Operators.ConditionalCompareObjectGreaterEqual(Time, t_s1s, false) & Operators.ConditionalCompareObjectLess(Time, t_s1e, false))
					c = Conversions.ToSingle(s1);
				if (Operators.ConditionalCompareObjectGreaterEqual(Time, t_s2s, false) & Operators.ConditionalCompareObjectLess(Time, t_s2e, false))
					c = Conversions.ToSingle(s2);
				if (Operators.ConditionalCompareObjectGreaterEqual(Time, t_s3s, false) & Operators.ConditionalCompareObjectLess(Time, t_s3e, false))
					c = Conversions.ToSingle(s3);
				if (Operators.ConditionalCompareObjectGreaterEqual(Time, t_s4s, false) & Operators.ConditionalCompareObjectLess(Time, t_s4e, false))
					c = Conversions.ToSingle(s4);
				if (Operators.ConditionalCompareObjectGreaterEqual(Time, t_s5s, false) & Operators.ConditionalCompareObjectLess(Time, t_s5e, false))
					c = Conversions.ToSingle(s5);
				if (Operators.ConditionalCompareObjectGreaterEqual(Time, t_s6s, false) & Operators.ConditionalCompareObjectLess(Time, t_s6e, false))
					c = Conversions.ToSingle(s6);
				DMat[checked(i + 1)] = Conversions.ToSingle(DMat[i] + (c*0.1));
				// Departures are capped at arrivals, so a discharge window with no queue releases
				// only what has arrived, and DMat never exceeds QMat at the same step.
				if (DMat[checked(i + 1)] > QMat[checked(i + 1)])
					DMat[checked(i + 1)] = QMat[checked(i + 1)];
			}

			// Rebuilds both curves with arrivals read S/2 earlier and departures S/2 later,
			// wrapping the lookup around the cycle.
			for (var i = StTime; i <= StPhase; ++i)
			{
				var Time = Convert.ToSingle((i /(double)10.0));
				// Boxed into an object because Modulo takes its arguments by reference.
				object shiftedTime = Time - (S / 2.0);
				object cycle = CycleLength[Conversions.ToInteger(I)];
				// The shifted time is reduced by Modulo over the cycle length and rounded to the
				// nearest step index.
				j = checked((int)Math.Floor(Modulo(ref shiftedTime, ref cycle) * 10f + 0.499));
				// Modulo receives the cycle by reference, so the value it leaves is copied back
				// into CycleLength before the next read.
				CycleLength[Conversions.ToInteger(I)] = Conversions.ToSingle(cycle);
				V[i] = QMat[j];
				// A shifted arrival time before zero looks up a point near the end of the cycle.
				// Subtracting L makes that point stand for the previous cycle, so V stays
				// continuous.
				if (Time - (S / 2.0) < 0.0)
					V[i] = V[i] - L;
				shiftedTime = Time + (S / 2.0);
				cycle = CycleLength[Conversions.ToInteger(I)];
				j = checked((int)Math.Floor(Modulo(ref shiftedTime, ref cycle) * 10f + 0.499));
				CycleLength[Conversions.ToInteger(I)] = Conversions.ToSingle(cycle);
				W[i] = DMat[j];
				// A shifted departure time past the cycle end looks up a point near the start.
				// Adding L makes that point stand for the next cycle.
				if (Time + (S / 2.0) >= CycleLength[Conversions.ToInteger(I)])
					W[i] = W[i] + L;
			}

			// Copies the first point one step past the end, so the look-ahead at i + 1 in the last
			// pass of the stop loop reads a value from a repeating cycle.
			V[checked(StPhase + 1)] = V[StTime];
			W[checked(StPhase + 1)] = W[StTime];
			// c is reused as the running count of arrivals that meet a queue in the current queued
			// stretch.
			c = V[0];
			// Both outputs are reset through their references, so any value the caller passed in
			// is discarded.
			NbrStops = 0.0;
			LargestQue = 0.0;
			for (var i = checked(StTime + 1); i <= StPhase; ++i)
			{
				// A step counts as queued when V leads W by more than 0.0001 and V did not trail W
				// at the step before. At such a step, the new arrivals V[i] - V[i-1] join the
				// count.
				if ((((V[i] - W[i]) > 0.0001) & ((V[checked(i - 1)] - W[checked(i - 1)]) >= 0.0)))
				{
					c = Convert.ToSingle(c + (V[i]) - V[checked(i - 1)]);
					// The stretch ends when the next step fails the same test. Its count is added
					// to NbrStops and becomes LargestQue if larger. For example, 40 queued steps
					// with 0.05 arrivals each end with a count of 2.0.
					if (!(((V[checked(i + 1)] - W[checked(i + 1)]) > 0.0001) & ((V[i] - W[i]) >= 0.0)))
					{
						NbrStops = Operators.AddObject(NbrStops, c);
						if (Operators.ConditionalCompareObjectGreater(c, LargestQue, false))
							LargestQue = c;
					}
				}
				else
					c = 0.0f;
			}
		}

		/// <summary>
		/// Describes a permitted left turn in an exclusive lane as ADP_Analysis windows over one
		/// cycle. Arrivals come at redFlowRate before the last grn_p seconds and at grnFlowRate
		/// after. Nothing discharges before that point. Discharge then runs at TimerGdiffSatFlow,
		/// next at S_LT, and finally at S_LT plus a burst of F vehicles in the last step. The stops
		/// per vehicle and the largest queue go into group slot 1 of timer J.
		/// </summary>
		public void ADP_PermLeftExclLane(ref object I, ref object J, ref object mMvmt, ref object LaneVolume, ref object grnFlowRate, ref object redFlowRate, ref object S_LT, ref object grn_u, ref object grn_p, ref object Que_r, ref object Que_q)
		{
			float Stops = default, Que = default;
			float F, L, tPR;
			// Number of vehicles released in the final step, scaled from Sneakers by the two
			// factors at [I, mMvmt].
			F = Convert.ToSingle((Sneakers * IntSpillbackFactorN[Conversions.ToInteger(I), Conversions.ToInteger(mMvmt)]) * IntMidSegCapFactorN[Conversions.ToInteger(I), Conversions.ToInteger(mMvmt)]);
			// Start of the last grn_p seconds of the cycle; a 100 s cycle with grn_p of 40 gives
			// tPR = 60.
			tPR = Conversions.ToSingle(Operators.SubtractObject(CycleLength[Conversions.ToInteger(I)], grn_p));
			// These copies go to ADP_Analysis, which takes every parameter by reference, so any
			// write it makes lands here and not on the caller's arguments.
			object argI = RuntimeHelpers.GetObjectValue(I);
			object argJ = RuntimeHelpers.GetObjectValue(J);
			object argMvmt = RuntimeHelpers.GetObjectValue(mMvmt);
			object argVolume = RuntimeHelpers.GetObjectValue(LaneVolume);
			object argRedFlowRate = RuntimeHelpers.GetObjectValue(redFlowRate);
			// Red arrivals cover 0 up to tPR, and green arrivals cover tPR up to the end of the
			// cycle.
			object redStart = 0.0;
			object redEnd = tPR;
			object argGrnFlowRate = RuntimeHelpers.GetObjectValue(grnFlowRate);
			object grn1Start = tPR;
			object grn1End = CycleLength[Conversions.ToInteger(I)];
			// The second green window runs from 0 to 0, so no step matches it.
			object grn2Start = 0.0;
			object grn2End = 0.0;
			// No discharge during the red part; because this window starts at 0, ADP_Analysis
			// begins its scan at step 0.
			object sat1 = 0.0;
			object sat1Start = 0.0;
			object sat1End = tPR;
			// The first discharge window lasts grn_p - grn_u. With tPR 60, grn_p 40 and grn_u 25,
			// it covers 60 to 75, and the S_LT window covers 75 to 99.9.
			object sat2 = TimerGdiffSatFlow[Conversions.ToInteger(I), Conversions.ToInteger(J)] / 3600f;
			object sat2Start = tPR;
			object sat2End = Operators.SubtractObject(Operators.AddObject(tPR, grn_p), grn_u);
			object sat3 = Operators.DivideObject(S_LT, 3600);
			object sat3Start = Operators.SubtractObject(Operators.AddObject(tPR, grn_p), grn_u);
			object sat3End = CycleLength[Conversions.ToInteger(I)] - 0.1;
			// The rate F / 0.1 over one 0.1 s step releases exactly F extra vehicles. For example,
			// F = 2 gives a rate of 20 per second, adding 2 vehicles on top of the S_LT share.
			object sat4 = Operators.AddObject(F / 0.1, Operators.DivideObject(S_LT, 3600));
			object sat4Start = CycleLength[Conversions.ToInteger(I)] - 0.1;
			object sat4End = CycleLength[Conversions.ToInteger(I)];
			// The fifth and sixth windows have zero length and never match.
			object sat5 = 0.0;
			object sat5Start = 0.0;
			object sat5End = 0.0;
			object sat6 = 0.0;
			object sat6Start = 0.0;
			object sat6End = 0.0;
			// No initial queue, so arrivals and departures both start from zero.
			object initialQue = 0.0;
			// Both start at zero; ADP_Analysis overwrites these boxes with its results.
			object largestQue = Que;
			object nbrStops = Stops;
			ADP_Analysis(ref argI, ref argJ, ref argMvmt, ref argVolume, ref argRedFlowRate, ref redStart, ref redEnd, ref argGrnFlowRate, ref grn1Start, ref grn1End, ref grn2Start,
						 ref grn2End, ref sat1, ref sat1Start, ref sat1End, ref sat2, ref sat2Start, ref sat2End,
						 ref sat3, ref sat3Start, ref sat3End, ref sat4, ref sat4Start, ref sat4End, ref sat5, ref sat5Start, ref sat5End, ref sat6, ref sat6Start, ref sat6End, ref initialQue, ref largestQue, ref nbrStops);
			Stops = Conversions.ToSingle(nbrStops);
			Que = Conversions.ToSingle(largestQue);
			// Arrivals per cycle plus 0.0001, so the division stays defined when LaneVolume is
			// zero. For example, 5 stops over 20 arrivals per cycle gives 0.25 stops per vehicle.
			L = Conversions.ToSingle(Operators.AddObject(Operators.MultiplyObject(Operators.DivideObject(LaneVolume, 3600), CycleLength[Conversions.ToInteger(I)]), 0.0001));
			TimerGroupUniformStops[Conversions.ToInteger(I), Conversions.ToInteger(J), 1] = Stops / L;
			TimerGroupUniformQueue[Conversions.ToInteger(I), Conversions.ToInteger(J), 1] = Que;
		}
		#endregion
	}
}
