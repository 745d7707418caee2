/*
 * Computes HCM 6th-edition pedestrian results for the crosswalks and corners of a signalized node,
 * and moves the inputs between the node's stored scenario data and an in-memory table,
 * mCrosswalks, indexed by approach id 1 to 9. ReadPedParameters fills that table from the node,
 * applying defaults and metric conversions and linking each crosswalk's right corner to a
 * neighbouring approach. CalculateHCMPed clears earlier outputs, rereads the inputs, and for each
 * approach derives corner and crosswalk circulation area, pedestrian delay, a crosswalk score and
 * their letter grades. WriteCrosswalkParameters and WritePedParameters push edited values back:
 * each differing field saves undo state and flags a pedestrian change, and a value equal to its
 * calculated default is stored as 0 so the next read recalculates it. Several inputs are integers
 * in tenths and are divided by 10 before use.
 */
using System;
using System.Linq;
using SynchroStudioCore.Common; using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core; using SynchroStudioCore.Models.V12.Geometry;
using static SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th
{
	/// <summary>
	/// Holds crosswalk state for one signal at a time. Each calculation clears and rereads the same
	/// instance.
	/// </summary>
	public class HCM6th_SignalPed : HCM_Signal_PedBase
	{

		/// <summary>
		/// Indexed directly by approach id. The loops use ids 1 to 9, so slot 0 is touched only by
		/// the constructor.
		/// </summary>
		public Structs.HCM6th_Signal_Crosswalk[] mCrosswalks = new Structs.HCM6th_Signal_Crosswalk[10];

		/// <summary>
		/// Read from the node scenario. Above 20 it lowers the default pedestrian speed in
		/// SetDefaultAdjustedPedSpeed.
		/// </summary>
		public int mElderlyPedPercent;

		/// <summary>
		/// At 10 or more it takes 3 tenths off the default pedestrian speed.
		/// </summary>
		public int mUpgradeSlopePercent;

		/// <summary>
		/// Pedestrian speed as an integer in tenths, e.g. 40 is 4.0 ft/s; metric networks keep it
		/// divided by DECIMETER_TO_FEET. It is marked overridden only when the node stores a
		/// nonzero speed, and WritePedParameters relies on that to decide whether to write it back.
		/// </summary>
		public Overridable mHCM6thPedSpeed;

		public HCM6th_SignalPed() : base()
		{
			// clsHCM6th_SignalPed.Class_Initialize_Renamed
			for (int i = 0; i < mCrosswalks.Length; i++)
			{
				// Gives every slot its two waiting areas, [0] for the left corner and [1] for the
				// right corner. The read, write and calculate methods index these without
				// checking.
				mCrosswalks[i].mWaitingAreas = new Structs.HCM6th_Signal_CrosswalkWaitingArea[2];
			}
		}

		/// <summary>
		/// Signature of the local length reader in ReadCrosswalkParameters, which returns the
		/// crosswalk length as an Overridable.
		/// </summary>
		private delegate Overridable ReadCrosswalkParameters_GetCrosswalkLength(TCSignal aNode, TCApproach aApproach);

		/// <summary>
		/// Supplies a crosswalk phase when the approach has none stored. It goes to the approach
		/// returned by NextCwApproachId, takes that approach's main direction and returns the
		/// protected phase of that lane group. Returns 0 when there is no such id, the approach
		/// slot is empty, or it has no main direction.
		/// </summary>
		public override int CalculateCrosswalkPhase(TCSignal node, int app_id)
		{ // clsHCM6th_SignalPed.CalculateCrosswalkPhase
			int approachId = 0;
			TCApproach aApproach = null;
			DirectionEnum dir = DirectionEnum.LN_NONE;

			approachId = node.NextCwApproachId(app_id);
			if (approachId == 0) { return 0; } // there is no perpendicular counterclockwise approach

			aApproach = node.mApproachs[approachId];
			if (aApproach == null) { return 0; }// there is no approach with this ID 

			dir = aApproach.FindMainDirection();
			if (dir == DirectionEnum.LN_NONE) { return 0; } // this approach is inactive

			// there must be one PROTECTED phase for this direction
			return aApproach.lngrps[(byte)dir].PhaseId(SIM_ProtPermPhaseType.SIM_PROTECTED, 0);
		}

		/// <summary>
		/// Works only from the values already in mCrosswalks[approach_id].mRightCorner, so the
		/// sizes and radius must be read first; the node is used only for its unit flag. Example: A
		/// = 100, B = 100 and radius 20 give 10000 − 0.215 × 400 = 9914. In a metric network that
		/// becomes 99; in US units it stays 9914.
		/// </summary>
		public override int CalculateCrosswalkRightCornerArea(TCNode node, int approach_id)
		{ // clsHCM6th_SignalPed.CalculateCrosswalkRightCornerArea
			int corner_area = 0;
			int area = 0;

			area = (int)Math.Round(mCrosswalks[approach_id].mRightCorner.Value.mCornerSizeA * mCrosswalks[approach_id].mRightCorner.Value.mCornerSizeB - 0.215 * mCrosswalks[approach_id].mRightCorner.Value.mCornerRadius * mCrosswalks[approach_id].mRightCorner.Value.mCornerRadius, MidpointRounding.AwayFromZero);
			// Remove area taken by rounded corner 
			if (((TCNetwork)node.mNodeNet).mIsMetric)
			{
				// since the area is calculated in decimeters we need to convert it to meters
				corner_area = (int)Math.Round(area / 100d, MidpointRounding.AwayFromZero);
			}
			else
			{
				// Area is already whole, so in US units this rounding leaves it unchanged.
				corner_area = (int)Math.Round((double)area, MidpointRounding.AwayFromZero);
			}
			return corner_area;
		}

		/// <summary>
		/// Counts the lanes a pedestrian crosses. These are the approach link's lanes that are not
		/// right-turn-only, plus the reverse link's main lanes less its merge-right added lanes.
		/// Example: 3 + (2 − 0) = 5. This is the default when the approach stores 0 lanes, and
		/// WriteCrosswalkParameters compares against it.
		/// </summary>
		public override int CalculateCrosswalkVehLanesNumber(TCApproach approach)
		{ // clsHCM6th_SignalPed.CalculateCrosswalkVehLanesNumber
			LinkGeometry link = default(LinkGeometry);
			LinkGeometry reverse_link = default(LinkGeometry);

			if (approach == null) { return 0; }
			//--- calculate lanes crossed on the pedestrian crosswalk(LTL_ii in HCM)-------
			link = ((TCNode)approach.mApproachNode).geometry.GetLink(approach.mApproachId);
			reverse_link = ((TCNode)approach.mApproachNode).geometry.GetReverseLink(approach.mApproachId);
			return link.NotRTOnlyLanesNumber + (reverse_link.LinkMainLanesNumber - reverse_link.MergeRightAddedLanesNumber);
		}

		/// <summary>
		/// Runs the whole pedestrian analysis and stores the results in mCrosswalks. Returns false
		/// for a null node, for a cycle that rounds to 0 s, or on reaching a closed crosswalk. In
		/// the last case, approaches with lower ids keep their new results and the rest stay
		/// cleared. Returns true once every present approach among 1 to 9 is done.
		/// </summary>
		public override bool CalculateHCMPed(TCSignal node)
		{ // clsHCM6th_SignalPed.CalculateHCMPed
			int i = 0;
			float cycle = 0.0f;
			float ped_delay = 0.0f;
			float delay_score = 0.0f;
			float speed_score = 0.0f;
			float volume_score = 0.0f;
			float cross_section_score = 0.0f;
			float effective_walk_time = 0.0f;
			float crosswalk_score = 0.0f;
			bool metric = false;
			float crosswalk_length = 0.0f;
			TCApproach approach = null;
			double corner_circulation_area = 0.0;
			float crosswalk_circulation_area = 0.0f;
			float lanes_crossed = 0.0f;
			float left_corner_arrivals = 0.0f;
			float right_corner_arrivals = 0.0f;
			float right_crosswalk_walk_time = 0.0f;
			float left_queued_peds = 0.0f;
			float right_queued_peds = 0.0f;
			float rt_islands_number = 0.0f;
			double corner_peds_per_cycle = 0.0;
			float turning_veh_per_cycle = 0.0f;
			float flow_per_lane = 0.0f;
			float right_crosswalk_waiting_peds = 0.0f;
			float right_corner_waiting_peds = 0.0f;
			TCApproach reverse_approach = null;
			float veh_speed = 0.0f;
			double corner_size = 0.0;
			float ped_speed = 0.0f;
			float crossing_time_demand = 0.0f;
			TCTimePlan time_plan = default(TCTimePlan);
			double corner_time_space = 0.0;
			float crosswalk_available_time_space = 0.0f;
			float veh_occupied_time_space = 0.0f;
			float left_crossing_time = 0.0f;
			float right_crossing_time = 0.0f;
			int sidewalk_ped_flow = 0;
			int right_crosswalk_right_flow = 0;
			int right_crosswalk_left_flow = 0;
			int left_flow = 0;
			int right_flow = 0;
			float exit_perm_lt_veh_flow = 0.0f;
			float enter_rtor_veh_flow = 0.0f;
			float exit_perm_rt_veh_flow = 0.0f;
			int total_volume = 0;
			float crosswalk_width = 0.0f;
			//===========================================================================
			if (node == null) { return false; }
			// In metric networks the stored values are turned into feet below, so every formula
			// runs in feet, seconds and square feet, and results are converted back only when
			// stored. Clearing must come before ReadPedParameters because it replaces every
			// mRightCorner, which the read then fills and links to neighbours.
			metric = ((TCNetwork)node.mNodeNet).mIsMetric;
			//--- Clear Pervious results -------------------------------------------
			ClearHCM6thPedResults(node);

			//--- read all values from Synchro ---------------------------------------
			ReadPedParameters(node);

			//---Cycle length in seconds---
			time_plan = node.GetTimePlan();
			// The stored cycle is in tenths of a second: 904 becomes 90.4 and rounds to 90. A
			// cycle under 0.5 s rounds to 0 and aborts, which also keeps the divisions by cycle
			// below away from zero.
			cycle = (float)Math.Round(time_plan.timePlanScenario.mTimePlanCycle / 10d, MidpointRounding.AwayFromZero);
			if ((int)cycle == 0)
			{
				return false;
			}

			// Run for all approaches 
			for (i = 1; i <= 9; i++)
			{
				// Empty approach slots are skipped and keep their cleared results.
				if (node.mApproachs[i] != null)
				{
					approach = node.mApproachs[i];
					reverse_approach = approach.ReverseApp();
					// cw is a ref into the array, so the assignments below change the stored
					// crosswalk directly.
					ref Structs.HCM6th_Signal_Crosswalk cw = ref mCrosswalks[i];

					//--- get effective Walk time in seconds ----------------
					cw.mEffectiveWalkTime = CalculateEffectiveWalkTime(time_plan, i);
					// CalculateEffectiveWalkTime returns tenths, so 250 becomes 25 s.
					effective_walk_time = cw.mEffectiveWalkTime / 10f;

					// The walk time is stored before this check, so a closed crosswalk still gets
					// it before the run stops.
					if (cw.mCrosswalkIsClosed)
					{
						return false;
					}

					// The right corner also serves the crosswalk of mRightApproachId, whose
					// pedestrians are added below.
					ref Structs.HCM6th_Signal_Corner corner = ref cw.mRightCorner.Value;
					right_flow = cw.mWaitingAreas[1].mLeavingPedFlow;

					//--- Pedestrians arriving at the right corner per cycle and their waiting time-space
					right_corner_arrivals = right_flow * cycle / 3600f;
					// Pedestrian-seconds of waiting per cycle are arrivals × (C − g)² / 2C.
					// Example: 360 p/h with C = 90 s gives 9 arrivals; with g = 20 s, 9 × 70² /
					// 180 ≈ 245.
					right_corner_waiting_peds = right_corner_arrivals * (cycle - effective_walk_time) * (cycle - effective_walk_time) / (2f * cycle);
					left_flow = cw.mWaitingAreas[0].mLeavingPedFlow;

					//--- Pedestrians waiting at the same corner for the crosswalk on the right
					if (corner.mRightApproachId > 0)
					{
						// Waiting area [0] of the neighbouring crosswalk leaves from this same
						// corner, so its waiting is added with the same formula. Its [1] flow only
						// adds to the corner's pedestrian total.
						ref Structs.HCM6th_Signal_Crosswalk right_crosswalk = ref mCrosswalks[corner.mRightApproachId];
						right_crosswalk.mEffectiveWalkTime = CalculateEffectiveWalkTime(time_plan, corner.mRightApproachId);
						right_crosswalk_walk_time = right_crosswalk.mEffectiveWalkTime / 10f;
						right_crosswalk_left_flow = right_crosswalk.mWaitingAreas[0].mLeavingPedFlow;
						right_crosswalk_waiting_peds = right_crosswalk_left_flow * cycle / 3600f * (cycle - right_crosswalk_walk_time) * (cycle - right_crosswalk_walk_time) / (2f * cycle);
						right_crosswalk_right_flow = right_crosswalk.mWaitingAreas[1].mLeavingPedFlow;
					}
					else
					{
						// Without a neighbour, the corner carries only this crosswalk's flows and
						// the sidewalk flow.
						right_crosswalk_left_flow = 0;
						right_crosswalk_waiting_peds = 0;
						right_crosswalk_right_flow = 0;
					}

					//--------------- corner time-space ---------
					if (GrapHelpUnitUnit.OverridableToInt(corner.mCornerArea) == 0)
					{
						// A stored area of 0 falls back to the geometric area. Either value is
						// divided by 100 here.
						corner_size = CalculateCrosswalkRightCornerArea(node, i) / 100d;
					}
					else
					{
						corner_size = GrapHelpUnitUnit.OverridableToInt(corner.mCornerArea) / 100d;
					}
					// METER_TO_FEET squared turns square metres into square feet.
					if (metric)
					{
						// convert corner_size meters->feet
						corner_size = corner_size * METER_TO_FEET * METER_TO_FEET;
					}
					// Corner time-space is area × cycle, less HCM_WAITING_PED_AREA for each
					// pedestrian-second spent waiting here for either crosswalk.
					corner_time_space = cycle * corner_size - HCM_CommonConstantsBase.HCM_WAITING_PED_AREA * (right_corner_waiting_peds + right_crosswalk_waiting_peds);

					sidewalk_ped_flow = corner.mSidewalkPedFlow;
					// All five flows are hourly, so multiplying by cycle / 3600 gives pedestrians
					// per cycle.
					corner_peds_per_cycle = (right_crosswalk_right_flow + right_crosswalk_left_flow + left_flow + right_flow + sidewalk_ped_flow) * cycle / 3600f;
					// With no pedestrians, the area is reported as 0 and the grade as '-', which
					// also avoids a division by zero.
					if (corner_peds_per_cycle == 0)
					{
						corner_circulation_area = 0;
						corner.mCornerQualityOfService = '-';
					}
					else
					{
						// Space per pedestrian is time-space divided by
						// HCM_AVARAGE_CIRCULATION_TIME × pedestrians per cycle. The grade is taken
						// from the square-foot value, before any metric conversion.
						corner_circulation_area = corner_time_space / Convert.ToDouble(HCM_CommonConstantsBase.HCM_AVARAGE_CIRCULATION_TIME * corner_peds_per_cycle);
						corner.mCornerQualityOfService = PedSpaceToCornerQuality((float)corner_circulation_area);
					}

					if (metric)
					{
						// Only the stored result goes back to square metres.
						corner.mCornerCirculationAreaPerPed = (float)(corner_circulation_area / (METER_TO_FEET * METER_TO_FEET));
					}
					else
					{
						corner.mCornerCirculationAreaPerPed = (float)corner_circulation_area;
					}

					//--- crosswalk time-space ---
					ped_speed = GrapHelpUnitUnit.OverridableToInt(mHCM6thPedSpeed) / 10f;
					if (metric)
					{
						ped_speed = (float)(ped_speed * DECIMETER_TO_FEET);
					}
					// Length and width are also in tenths, e.g. 480 becomes 48 ft.
					crosswalk_length = GrapHelpUnitUnit.OverridableToInt(cw.mCrosswalkLength) / 10f;
					crosswalk_width = cw.mCrosswalkWidth / 10f;
					if (metric)
					{
						crosswalk_length = (float)(crosswalk_length * DECIMETER_TO_FEET);
						crosswalk_width = (float)(crosswalk_width * DECIMETER_TO_FEET);
					}
					// Crosswalk time-space in ft²·s, e.g. 48 × 12 × 20 = 11520.
					float crosswalk_time_space = crosswalk_length * crosswalk_width * effective_walk_time;

					exit_perm_lt_veh_flow = cw.mWalkExitPermLTurnVehFlow;
					exit_perm_rt_veh_flow = cw.mWalkExitPermRTurnVehFlow;
					enter_rtor_veh_flow = cw.mWalkEnterRTORVehFlow;
					// Only permitted left and right turns exiting over the crosswalk count as
					// vehicles occupying it. The right-turn-on-red flow is used only in the score
					// below.
					turning_veh_per_cycle = (exit_perm_lt_veh_flow + exit_perm_rt_veh_flow) * cycle / 3600f;
					veh_occupied_time_space = HCM_CommonConstantsBase.HCM_VEH_OCCUPIED_PED_SPACE * turning_veh_per_cycle * crosswalk_width;
					crosswalk_available_time_space = crosswalk_time_space - veh_occupied_time_space;

					// Pedestrians queued at each corner when the walk starts: arrivals × the
					// non-walk share of the cycle.
					right_queued_peds = right_corner_arrivals * (cycle - effective_walk_time) / cycle;
					left_corner_arrivals = left_flow * cycle / 3600f;
					left_queued_peds = left_corner_arrivals * (cycle - effective_walk_time) / cycle;

					// A speed of 0 or less would leave crossing time undefined, so the area is
					// then reported as 0.
					if (ped_speed > 0f)
					{
						// The platoon term is 2.7·N/W for widths over 10 ft, and otherwise 0.27·N,
						// which equals 2.7·N/10. Example: L = 48, speed 4.0, N = 7 and W = 12 give
						// 3.2 + 12 + 1.575 = 16.775 s; at W = 10 they give 3.2 + 12 + 1.89 = 17.09
						// s.
						if (crosswalk_width > 10f)
						{
							right_crossing_time = (float)(3.2 + crosswalk_length / ped_speed + 2.7 * right_queued_peds / crosswalk_width);
							left_crossing_time = (float)(3.2 + crosswalk_length / ped_speed + 2.7 * left_queued_peds / crosswalk_width);
						}
						else
						{
							right_crossing_time = (float)(3.2 + crosswalk_length / ped_speed + 0.27 * right_queued_peds);
							left_crossing_time = (float)(3.2 + crosswalk_length / ped_speed + 0.27 * left_queued_peds);
						}
						// Total pedestrian-seconds of crossing demand per cycle, from both
						// corners.
						crossing_time_demand = right_crossing_time * right_corner_arrivals + left_crossing_time * left_corner_arrivals;
						// When turning vehicles use all the time-space, HCM_MINUTE_PED_AREA
						// replaces it so the area stays positive.
						if (crosswalk_available_time_space <= 0f)
						{
							crosswalk_available_time_space = (float)HCM_CommonConstantsBase.HCM_MINUTE_PED_AREA;
						}
						// With no crossing pedestrians the area is 0, which PedCirculationAreaCode
						// grades as '-'.
						if (crossing_time_demand > 0f)
						{
							crosswalk_circulation_area = crosswalk_available_time_space / crossing_time_demand;
						}
						else
						{
							crosswalk_circulation_area = 0f;
						}
					}
					else
					{
						crosswalk_circulation_area = 0f;
					}

					if (metric)
					{
						cw.mPedCirculationArea = (float)(crosswalk_circulation_area / (METER_TO_FEET * METER_TO_FEET));
					}
					else
					{
						cw.mPedCirculationArea = crosswalk_circulation_area;
					}
					// The grade uses the square-foot value, so its thresholds stay in ft² whatever
					// the unit setting.
					cw.mPedCirculationAreaCode = PedCirculationAreaCode(crosswalk_circulation_area);

					//--- pedestrian delay ---
					ped_delay = (cycle - effective_walk_time) * (cycle - effective_walk_time) / (2f * cycle);
					cw.mPedestrianDelay = ped_delay;
					cw.mPedestrianComplianceCode = PedComplianceByDelayCode(ped_delay);

					//--- pedestrian crosswalk LOS score ---
					lanes_crossed = GrapHelpUnitUnit.OverridableToInt(cw.mCrossVehLanesNumber);
					rt_islands_number = cw.mRTIslandsNumber;
					if (metric)
					{
						// Metric speeds are turned into mph and rounded to whole numbers.
						veh_speed = (float)Math.Round(Convert.ToDouble(GrapHelpUnitUnit.OverridableToInt(cw.mVeh85thPercentileSpeed) * KILOMETER_TO_MILE), MidpointRounding.AwayFromZero);
					}
					else
					{
						veh_speed = GrapHelpUnitUnit.OverridableToInt(cw.mVeh85thPercentileSpeed);
					}
					// Volume is traffic leaving through this approach plus traffic entering from
					// its reverse approach.
					total_volume = approach.ApproachExitVolume(true) + reverse_approach.ApproachEntryVolume(true);

					// With no lanes crossed, the score is 0 and the LOS is '-'.
					if (lanes_crossed > 0f)
					{
						// Example: 1600 vehicles, 4 lanes, 35 mph, 80 left-turn plus RTOR, no
						// islands and 27.2 s delay. Flow per lane is 100. Cross-section is 0.681 ×
						// 4^0.514 ≈ 1.389, volume 0.00569 × 80 / 4 ≈ 0.114, speed 0.00013 × 100 ×
						// 35 = 0.455, and delay 0.0401 × ln 27.2 ≈ 0.132. The total is ≈ 2.69,
						// which is LOS C.
						flow_per_lane = (float)(0.25 * total_volume / lanes_crossed);
						cross_section_score = (float)(0.681 * Math.Pow(lanes_crossed, 0.514));
						volume_score = (float)(0.00569 * (enter_rtor_veh_flow + exit_perm_lt_veh_flow) / 4d - rt_islands_number * (0.0027 * flow_per_lane - 0.1946));
						speed_score = (float)(0.00013 * flow_per_lane * veh_speed);
						// When delay is 0 (walk time equals the cycle), Math.Log returns negative
						// infinity, so the score is not positive and the LOS becomes '-'.
						delay_score = (float)(0.0401 * Math.Log(ped_delay));
						crosswalk_score = (float)(0.5997 + cross_section_score + volume_score + speed_score + delay_score);
					}
					else
					{
						crosswalk_score = 0f;
					}
					cw.mPedestrianCrosswalkScore = crosswalk_score;
					cw.mPedestrianCrosswalkLOS = ScoreToPedBykeLOS(crosswalk_score);
				}
			}
			return true;
		}

		/// <summary>
		/// Grades circulation area in ft² per pedestrian, from above 60 for A down to above 8 for
		/// E. Any positive value up to 8 is F, and 0 or less gives '-'. The limits are strict, so
		/// exactly 60 is B.
		/// </summary>
		public override char PedCirculationAreaCode(float ped_area)
		{ // clsHCM6th_SignalPed.PedCirculationAreaCode
			char ped_area_code = '-';
			// This procedure returns pedestrian circulation area code for the given pedestrian space
			if (ped_area > 60)
			{
				ped_area_code = 'A';
			}
			else if (ped_area > 40)
			{
				ped_area_code = 'B';
			}
			else if (ped_area > 24)
			{
				ped_area_code = 'C';
			}
			else if (ped_area > 15)
			{
				ped_area_code = 'D';
			}
			else if (ped_area > 8)
			{
				ped_area_code = 'E';
			}
			else if (ped_area > 0)
			{
				ped_area_code = 'F';
			}
			return ped_area_code;
		}

		/// <summary>
		/// Loads node-level inputs, then every approach's crosswalk through
		/// ReadCrosswalkParameters. The elderly and slope percentages are read first because
		/// SetDefaultAdjustedPedSpeed uses them. Returns false only for a null node.
		/// </summary>
		public override bool ReadPedParameters(TCSignal node)
		{ // clsHCM6th_SignalPed.ReadPedParameters
			int i = 0;
			bool bMetric = false;
			int jrt_island_id = 0;
			if (node == null) { return false; }
			bMetric = ((TCNetwork)node.mNodeNet).mIsMetric;
			mElderlyPedPercent = node.nodeScenario.mCrosswalkElderlyPedPercent;
			mUpgradeSlopePercent = node.nodeScenario.mCrosswalkUpgradeSlopePercent;

			if (node.nodeScenario.mNodePedCrosswalkSpeed == 0)
			{
				// default adjusted crosswalk speed = 4.0 ft/s, and 3.3 ft/s if elderly percentage is more than 20% 
				// default adjusted crosswalk speed drops by 0.3 ft/s if the upgrade slope is 10% or more
				SetDefaultAdjustedPedSpeed(node);
			}
			else
			{
				if (bMetric)
				{
					// A nonzero stored speed is a user value, so it is marked overridden. In
					// metric networks it is divided by DECIMETER_TO_FEET for internal use.
					mHCM6thPedSpeed = GrapHelpUnitUnit.OverrideData((int)Math.Round(node.nodeScenario.mNodePedCrosswalkSpeed / DECIMETER_TO_FEET, MidpointRounding.AwayFromZero));
				}
				else
				{
					mHCM6thPedSpeed = GrapHelpUnitUnit.OverrideData(node.nodeScenario.mNodePedCrosswalkSpeed);
				}
			}
			for (i = 1; i <= 9; i++)
			{
				ReadCrosswalkParameters(node, i);
				// The approach from NextCcwApproachId gets this crosswalk's right corner as its
				// left corner, and the corner records that id as mRightApproachId. CalculateHCMPed
				// uses that id to add the neighbour's waiting pedestrians. This linking also runs
				// when ReadCrosswalkParameters returned false for a missing approach.
				jrt_island_id = node.NextCcwApproachId(i);
				if (jrt_island_id > 0)
				{
					mCrosswalks[jrt_island_id].mLeftCorner = mCrosswalks[i].mRightCorner;
					mCrosswalks[i].mRightCorner.Value.mRightApproachId = jrt_island_id;
				}
			}
			return true;
		}

		/// <summary>
		/// Writes one crosswalk's values back to its approach scenario and flags. Each field is
		/// compared first, and only a changed field calls SaveForUndo, updates the value and adds
		/// NODE_CHANGE_PED, so an unchanged crosswalk writes nothing. Returns false for a null node
		/// or an unknown approach.
		/// </summary>
		public override bool WriteCrosswalkParameters(TCSignal node, int approach_id)
		{ // clsHCM6th_SignalPed.WriteCrosswalkParameters
			TCApproach approach = null;
			int tmpInt = 0;
			int tmpDouble = 0;
			bool metric = false;
			int tmpNumLanes = 0;

			if (node == null) { return false; }

			approach = node.GetApproach(approach_id);
			if (approach == null) { return false; }

			// From here on, the id is the one from the approach that GetApproach found.
			approach_id = approach.mApproachId;
			metric = ((TCNetwork)node.mNodeNet).mIsMetric;

			ref Structs.HCM6th_Signal_Crosswalk crosswalk = ref mCrosswalks[approach_id];

			//--- writing flag----------
			approach.SetApproachFlag(SIM_ApproachFlagEnum.AF_CROSSWALK_IS_CLOSED, crosswalk.mCrosswalkIsClosed);


			// --------Check data on page 18-43 "Width of Crosswalk" ----------
			if (metric)
			{
				// Metric widths are multiplied by DECIMETER_TO_FEET, the inverse of the division
				// in ReadCrosswalkParameters.
				tmpDouble = (int)Math.Round(Convert.ToDouble(crosswalk.mCrosswalkWidth * DECIMETER_TO_FEET), MidpointRounding.AwayFromZero);
			}
			else
			{
				tmpDouble = crosswalk.mCrosswalkWidth;
			}
			if (approach.approachScenario.mCrosswalkWidth != tmpDouble)
			{
				node.SaveForUndo();
				approach.approachScenario.mCrosswalkWidth = (ushort)tmpDouble;
				node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>() { ChangeEnumsSetEnum.NODE_CHANGE_PED });
			}

			//---- Write Number of Lanes Crossed to the TCApproach class ---
			if (GrapHelpUnitUnit.OverridableToInt(crosswalk.mCrossVehLanesNumber) == CalculateCrosswalkVehLanesNumber(approach)) { tmpNumLanes = 0; }
			else { tmpNumLanes = GrapHelpUnitUnit.OverridableToInt(crosswalk.mCrossVehLanesNumber); }
			// A lane count equal to the calculated one is stored as 0, so the next read
			// recalculates it from geometry.
			if (approach.mCrosswalkVehLanesNumber != Convert.ToByte(tmpNumLanes))
			{
				node.SaveForUndo();
				approach.mCrosswalkVehLanesNumber = Convert.ToByte(tmpNumLanes);
				node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>() { ChangeEnumsSetEnum.NODE_CHANGE_PED });
			}

			//--- Write Data about pedestrian Islands in the middle of the street (from page 18-71) ---
			if (approach.approachScenario.mCrosswalkRTIslandsNumber != crosswalk.mRTIslandsNumber)
			{
				node.SaveForUndo();
				approach.approachScenario.mCrosswalkRTIslandsNumber = (byte)crosswalk.mRTIslandsNumber;
				node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>() { ChangeEnumsSetEnum.NODE_CHANGE_PED });
			}

			if (approach.approachScenario.mCrosswalkControlType != crosswalk.mCrosswalkControlType)
			{
				node.SaveForUndo();
				approach.approachScenario.mCrosswalkControlType = (byte)crosswalk.mCrosswalkControlType;
				node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>() { ChangeEnumsSetEnum.NODE_CHANGE_PED });
			}

			if (approach.approachScenario.mCrosswalkPhase != crosswalk.mCrosswalkPhase)
			{
				node.SaveForUndo();
				approach.approachScenario.mCrosswalkPhase = (ushort)crosswalk.mCrosswalkPhase;
				node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>() { ChangeEnumsSetEnum.NODE_CHANGE_PED });
			}

			ref Structs.HCM6th_Signal_CrosswalkWaitingArea crosswalkWaitingArea = ref crosswalk.mWaitingAreas[0];
			if (approach.approachScenario.mCrosswalkLeftCornerLeavingPedFlow != crosswalkWaitingArea.mLeavingPedFlow)
			{
				node.SaveForUndo();
				approach.approachScenario.mCrosswalkLeftCornerLeavingPedFlow = (ushort)crosswalkWaitingArea.mLeavingPedFlow;
				node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>() { ChangeEnumsSetEnum.NODE_CHANGE_PED });
			}

			ref Structs.HCM6th_Signal_CrosswalkWaitingArea crosswalkWaitingArea2 = ref crosswalk.mWaitingAreas[1];
			if (approach.approachScenario.mCrosswalkRightCornerLeavingPedFlow != crosswalkWaitingArea2.mLeavingPedFlow)
			{
				node.SaveForUndo();
				approach.approachScenario.mCrosswalkRightCornerLeavingPedFlow = (ushort)crosswalkWaitingArea2.mLeavingPedFlow;
				node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
			}

			// -----------Check for difference between Corner Structures ----------
			ref Structs.HCM6th_Signal_Corner corner = ref crosswalk.mRightCorner.Value;
			if (approach.approachScenario.mCrosswalkRightCornerSidewalkPedFlow != corner.mSidewalkPedFlow)
			{
				node.SaveForUndo();
				approach.approachScenario.mCrosswalkRightCornerSidewalkPedFlow = (ushort)corner.mSidewalkPedFlow;
				node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>() { ChangeEnumsSetEnum.NODE_CHANGE_PED });
			}

			if (metric)
			{
				// Comparison and storage use the same converted, rounded value, so an unchanged
				// metric size does not count as a change.
				if (approach.approachScenario.mCrosswalkRightCornerSizeA != (int)Math.Round(Convert.ToDouble(corner.mCornerSizeA * DECIMETER_TO_FEET), MidpointRounding.AwayFromZero))
				{
					node.SaveForUndo();
					approach.approachScenario.mCrosswalkRightCornerSizeA = (ushort)Math.Round(Convert.ToDouble(corner.mCornerSizeA * DECIMETER_TO_FEET), MidpointRounding.AwayFromZero);
					node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
				}

				if (approach.approachScenario.mCrosswalkRightCornerSizeB != (int)Math.Round(Convert.ToDouble(corner.mCornerSizeB * DECIMETER_TO_FEET), MidpointRounding.AwayFromZero))
				{
					node.SaveForUndo();
					approach.approachScenario.mCrosswalkRightCornerSizeB = (ushort)Math.Round(Convert.ToDouble(corner.mCornerSizeB * DECIMETER_TO_FEET), MidpointRounding.AwayFromZero);
					node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
				}

				if (approach.approachScenario.mCrosswalkRightCornerRadius != (ushort)Math.Round(Convert.ToDouble(corner.mCornerRadius * DECIMETER_TO_FEET), MidpointRounding.AwayFromZero))
				{
					node.SaveForUndo();
					approach.approachScenario.mCrosswalkRightCornerRadius = (ushort)Math.Round(Convert.ToDouble(corner.mCornerRadius * DECIMETER_TO_FEET), MidpointRounding.AwayFromZero);
					node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
				}
			}
			else
			{
				if (approach.approachScenario.mCrosswalkRightCornerSizeA != corner.mCornerSizeA)
				{
					node.SaveForUndo();
					approach.approachScenario.mCrosswalkRightCornerSizeA = (ushort)corner.mCornerSizeA;
					node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
				}

				if (approach.approachScenario.mCrosswalkRightCornerSizeB != corner.mCornerSizeB)
				{
					node.SaveForUndo();
					approach.approachScenario.mCrosswalkRightCornerSizeB = (ushort)corner.mCornerSizeB;
					node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
				}

				if (approach.approachScenario.mCrosswalkRightCornerRadius != corner.mCornerRadius)
				{
					node.SaveForUndo();
					approach.approachScenario.mCrosswalkRightCornerRadius = (ushort)corner.mCornerRadius;
					node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
				}
			}

			// An area equal to the geometric value is stored as 0, so later reads recompute it
			// from size and radius.
			if (GrapHelpUnitUnit.OverridableToInt(corner.mCornerArea) == CalculateCrosswalkRightCornerArea(node, approach_id))
			{
				tmpInt = 0;
			}
			else
			{
				if (metric)
				{
					// Inverse of the read conversion: the area is multiplied by DECIMETER_TO_FEET
					// squared and by 100.
					tmpInt = (int)Math.Round(Convert.ToDouble(GrapHelpUnitUnit.OverridableToInt(corner.mCornerArea) * DECIMETER_TO_FEET * DECIMETER_TO_FEET * 100d), MidpointRounding.AwayFromZero);
				}
				else
				{
					tmpInt = GrapHelpUnitUnit.OverridableToInt(corner.mCornerArea);
				}
			}
			if (approach.approachScenario.mCrosswalkRightCornerArea != tmpInt)
			{
				node.SaveForUndo();
				approach.approachScenario.mCrosswalkRightCornerArea = (uint)tmpInt;
				node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
			}

			// -------Check for turning veh flow --------
			if (approach.approachScenario.mCrosswalkExitPermLTurnVehFlow != crosswalk.mWalkExitPermLTurnVehFlow)
			{
				node.SaveForUndo();
				approach.approachScenario.mCrosswalkExitPermLTurnVehFlow = (ushort)crosswalk.mWalkExitPermLTurnVehFlow;
				node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
			}

			if (approach.approachScenario.mCrosswalkExitPermRTurnVehFlow != crosswalk.mWalkExitPermRTurnVehFlow)
			{
				node.SaveForUndo();
				approach.approachScenario.mCrosswalkExitPermRTurnVehFlow = (ushort)crosswalk.mWalkExitPermRTurnVehFlow;
				node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
			}

			if (approach.approachScenario.mCrosswalkEnterRTORVehFlow != crosswalk.mWalkEnterRTORVehFlow)
			{
				node.SaveForUndo();
				approach.approachScenario.mCrosswalkEnterRTORVehFlow = (ushort)crosswalk.mWalkEnterRTORVehFlow;
				node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
			}

			// A speed equal to the approach speed is stored as 0, which the next read takes as a
			// cue to use the approach speed again.
			if (GrapHelpUnitUnit.OverridableToInt(crosswalk.mVeh85thPercentileSpeed) == approach.approachScenario.mApproachSpeed)
			{
				tmpInt = 0;
			}
			else
			{
				if (metric)
				{
					// Metric speeds are multiplied by KILOMETER_TO_MILE, the inverse of the read.
					tmpInt = (int)Math.Round(Convert.ToDouble(GrapHelpUnitUnit.OverridableToInt(crosswalk.mVeh85thPercentileSpeed) * KILOMETER_TO_MILE), MidpointRounding.AwayFromZero);
				}
				else
				{
					tmpInt = GrapHelpUnitUnit.OverridableToInt(crosswalk.mVeh85thPercentileSpeed);
				}
			}
			if (approach.approachScenario.m85thPercentileSpeed != tmpInt)
			{
				node.SaveForUndo();
				approach.approachScenario.m85thPercentileSpeed = (ushort)tmpInt;
				node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
			}
			return true;
		}

		/// <summary>
		/// The default speed is 40 tenths, or 33 when mElderlyPedPercent is above 20, minus 3 when
		/// mUpgradeSlopePercent is 10 or more. Example: 25% elderly and a 12% slope give 30, i.e.
		/// 3.0 ft/s; exactly 20% elderly still gives 40. The result is not marked overridden, so
		/// WritePedParameters stores 0 for it.
		/// </summary>
		public override void SetDefaultAdjustedPedSpeed(TCNode node)
		{ // clsHCM6th_SignalPed.SetDefaultAdjustedPedSpeed

			//--- Set node default adjusted crosswalk speed HCM page 18-11
			// default adjusted crosswalk speed = 4.0 ft/s, and 3.3 ft/s if elderly percentage is more than 20% 
			// default adjusted crosswalk speed drops by 0.3 ft/s if the upgrade slope is 10% or more
			int defaultNumber2010 = 0;
			if (mElderlyPedPercent > 20)
			{
				defaultNumber2010 = 33;
			} // 3.3ft/s
			else
			{
				defaultNumber2010 = 40;
			} // 4ft/s

			if (mUpgradeSlopePercent >= 10)
			{ // 0.3ft/s
				defaultNumber2010 -= 3;
			}

			if (((TCNetwork)node.mNodeNet).mIsMetric)
			{
				// Metric networks keep the speed divided by DECIMETER_TO_FEET, matching
				// ReadPedParameters.
				defaultNumber2010 = (int)Math.Round(defaultNumber2010 / DECIMETER_TO_FEET, MidpointRounding.AwayFromZero);
			}
			mHCM6thPedSpeed = GrapHelpUnitUnit.IntToOverridable(defaultNumber2010);
		}

		/// <summary>
		/// Writes node-level pedestrian inputs back with the same compare, SaveForUndo and
		/// change-flag pattern as WriteCrosswalkParameters. A speed that is not overridden is
		/// written as 0, so the next read regenerates the default from the elderly and slope
		/// percentages.
		/// </summary>
		public override void WritePedParameters(TCNode node)
		{ // clsHCM6th_SignalPed.WritePedParameters(
			int int_val = 0;
			bool metric = false;
			if (node == null) { return; }
			metric = ((TCNetwork)node.mNodeNet).mIsMetric;

			//--- convert data mHCM6thPedSpeed to writing based on metric ---
			if (GrapHelpUnitUnit.DataIsOverridden(mHCM6thPedSpeed))
			{
				if (metric)
				{
					int_val = (int)Math.Round(Convert.ToDouble(GrapHelpUnitUnit.OverridableToInt(mHCM6thPedSpeed) * DECIMETER_TO_FEET), MidpointRounding.AwayFromZero);
				}
				else
				{
					int_val = GrapHelpUnitUnit.OverridableToInt(mHCM6thPedSpeed);
				}
			}
			else
			{
				int_val = 0;
			}

			if (node.nodeScenario.mNodePedCrosswalkSpeed != int_val)
			{
				node.SaveForUndo();
				node.nodeScenario.mNodePedCrosswalkSpeed = (ushort)int_val;
				node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
			}

			if (mElderlyPedPercent != node.nodeScenario.mCrosswalkElderlyPedPercent)
			{
				node.SaveForUndo();
				node.nodeScenario.mCrosswalkElderlyPedPercent = (ushort)mElderlyPedPercent;
				node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
			}

			if (mUpgradeSlopePercent != node.nodeScenario.mCrosswalkUpgradeSlopePercent)
			{
				node.SaveForUndo();
				node.nodeScenario.mCrosswalkUpgradeSlopePercent = (ushort)mUpgradeSlopePercent;
				node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
			}
		}

		/// <summary>
		/// Reads the phase and control type from mCrosswalks, so both must be loaded first. Phases
		/// outside 1 to 32, a missing phase, or any other control type give 0. Rest-in-walk takes
		/// max split less yellow, all-red and flashing don't-walk, then adds
		/// HCM_WALK_ON_DONT_WALK_TIME. No signal head takes max split less yellow and all-red, e.g.
		/// 300 − 40 − 10 = 250, i.e. 25 s.
		/// </summary>
		private int CalculateEffectiveWalkTime(TCTimePlan tp, int approach_id)
		{ // clsHCM6th_SignalPed.CalculateEffectiveWalkTime
			int time = 0;

			//====================================================
			// parameters tp---this time plan
			// approach_id---this approach id
			//---- This function returns 10 * effective WALK time ---
			time = 0;

			if (mCrosswalks[approach_id].mCrosswalkPhase <= 0 || mCrosswalks[approach_id].mCrosswalkPhase > 32) { return time; }

			TCPhase phase = tp.timePlanScenario.mTimePlanPhases[mCrosswalks[approach_id].mCrosswalkPhase];
			if (phase == null) { return time; }

			if (mCrosswalks[approach_id].mCrosswalkControlType == HCM_CommonConstantsBase.HCM_PED_ACTUATED ||
				mCrosswalks[approach_id].mCrosswalkControlType == HCM_CommonConstantsBase.HCM_PED_PRETIMED)
			{
				time = phase.mWalkTime + HCM_CommonConstantsBase.HCM_WALK_ON_DONT_WALK_TIME;
			}
			else if (mCrosswalks[approach_id].mCrosswalkControlType == HCM_CommonConstantsBase.HCM_PED_ACTUATED_REST_IN_WALK)
			{
				time = phase.fmaxSplit - phase.mPhaseYellowTime - phase.mPhaseAllRedtime - phase.mFlashDontWalkTime + HCM_CommonConstantsBase.HCM_WALK_ON_DONT_WALK_TIME;
			}
			else if (mCrosswalks[approach_id].mCrosswalkControlType == HCM_CommonConstantsBase.HCM_PED_NO_SIGNAL_HEAD)
			{
				time = phase.fmaxSplit - phase.mPhaseYellowTime - phase.mPhaseAllRedtime;
			}
			return time;
		}

		/// <summary>
		/// Grades pedestrian delay in seconds: above 30 is Poor, above 10 is Fair, above 0 is Good,
		/// and 0 or less gives "-". For example, 27.2 s is Fair.
		/// </summary>
		public override string PedComplianceByDelayCode(float ped_delay)
		{ // clsHCM6th_SignalPed.PedComplianceByDelayCode
			string ped_delay_code = "-";
			// This procedure returns pedestrian compliance code for the given pedestrian delay
			if (ped_delay > 30)
			{
				ped_delay_code = "Poor";
			}
			else if (ped_delay > 10)
			{
				ped_delay_code = "Fair";
			}
			else if (ped_delay > 0)
			{
				ped_delay_code = "Good";
			}
			return ped_delay_code;
		}

		/// <summary>
		/// Uses the same limits as PedCirculationAreaCode, but 8 ft² or less, including 0 or
		/// negative, gives 'F' rather than '-'. CalculateHCMPed sets '-' itself when a corner has
		/// no pedestrians.
		/// </summary>
		public override char PedSpaceToCornerQuality(float ped_space)
		{ // clsHCM6th_SignalPed.PedSpaceToCornerQuality
			char ped_corner_quality0 = 'F';
			// This procedure returns pedestrian corner quality for the given pedestrian occupied space sq ft/person
			if (ped_space > 60)
			{
				ped_corner_quality0 = 'A';
			}
			else if (ped_space > 40)
			{
				ped_corner_quality0 = 'B';
			}
			else if (ped_space > 24)
			{
				ped_corner_quality0 = 'C';
			}
			else if (ped_space > 15)
			{
				ped_corner_quality0 = 'D';
			}
			else if (ped_space > 8)
			{
				ped_corner_quality0 = 'E';
			}
			return ped_corner_quality0;
		}

		/// <summary>
		/// Loads one approach's crosswalk inputs into mCrosswalks, replacing zero fields with
		/// defaults and converting metric values. Values the scenario stores explicitly are marked
		/// overridden, while calculated defaults come in unmarked. Returns false when the approach
		/// does not exist.
		/// </summary>
		private bool ReadCrosswalkParameters(TCSignal node, int app_id)
		{ // clsHCM6th_SignalPed.ReadCrosswalkParameters
			TCApproach approach = null;
			int approach_id = 0;
			bool bMetric = false;
			TCTimePlan tp = default(TCTimePlan);

			//--- Function ReadCrosswalkParameters_GetCrosswalkLength(local)
			ReadCrosswalkParameters_GetCrosswalkLength GetCrosswalkLength = (TCSignal aNode, TCApproach aApproach) =>
			{
				Overridable ret = default(Overridable);
				float crosswalk_length_F = 0.0f;

				//--- read crosswalk length from Synchro, if not defined then the stop bar length used instead ---
				if (aNode.mApproachs[aApproach.mApproachId].approachScenario.mHCM6thCrosswalkWidthInFeet <= 0)
				{
					int crosswalk_length = aNode.geometry.GetLink(aApproach.mApproachId).GetStopBarLength();
					// Writing the stop bar length back means later reads take the else branch and
					// treat it as stored.
					aNode.mApproachs[aApproach.mApproachId].approachScenario.mHCM6thCrosswalkWidthInFeet = crosswalk_length;

					crosswalk_length_F = crosswalk_length;
					if (((TCNetwork)node.mNodeNet).mIsMetric)
					{
						crosswalk_length_F = (float)(crosswalk_length_F / DECIMETER_TO_FEET);
					}
				}
				else
				{
					crosswalk_length_F = aNode.mApproachs[aApproach.mApproachId].approachScenario.mHCM6thCrosswalkWidthInFeet;
					if (((TCNetwork)node.mNodeNet).mIsMetric)
					{
						crosswalk_length_F = (float)(crosswalk_length_F / DECIMETER_TO_FEET);
					}
				}

				//--- mark the crosswalk length as overridden when changed by the user ---
				if (aNode.mApproachs[aApproach.mApproachId].approachScenario.mHCM6thCrosswalkWidthChangedByUser)
				{
					ret = GrapHelpUnitUnit.OverrideData((int)Math.Round(Convert.ToDouble(crosswalk_length_F), MidpointRounding.AwayFromZero));
				}
				else
				{
					ret = GrapHelpUnitUnit.IntToOverridable((int)Math.Round(Convert.ToDouble(crosswalk_length_F), MidpointRounding.AwayFromZero));
				}
				return ret;
			};

			// The crosswalk slot is chosen by the approach's own mApproachId, while the phase and
			// walk-time calls below pass app_id.
			approach = node.GetApproach(app_id);
			if (approach == null) { return false; }
			approach_id = approach.mApproachId;
			bMetric = ((TCNetwork)node.mNodeNet).mIsMetric;



			ref Structs.HCM6th_Signal_Crosswalk crosswalk = ref mCrosswalks[approach_id];

			//--- read crosswalk flag ---------------
			crosswalk.mCrosswalkIsClosed = approach.GetApproachFlag(SIM_ApproachFlagEnum.AF_CROSSWALK_IS_CLOSED);

			//--- read crosswalk length ------------
			crosswalk.mCrosswalkLength = GetCrosswalkLength(node, approach);

			//--- read crosswalk width from Synchro, if not defined use width from HCM page 18-53 ---------
			if (approach.approachScenario.mCrosswalkWidth == 0)
			{
				// When the stored width is 0, HCM_SIM_DEFAULT_CRASSWALK_WIDTH_F is used, converted
				// for metric networks.
				crosswalk.mCrosswalkWidth = bMetric ? (int)Math.Round(HCM_CommonConstantsBase.HCM_SIM_DEFAULT_CRASSWALK_WIDTH_F / DECIMETER_TO_FEET, MidpointRounding.AwayFromZero) : HCM_CommonConstantsBase.HCM_SIM_DEFAULT_CRASSWALK_WIDTH_F;
			}
			else if (bMetric)
			{
				// -------Check data on page 18-43 "Width of Crosswalk" ----------
				crosswalk.mCrosswalkWidth = (int)Math.Round(approach.approachScenario.mCrosswalkWidth / DECIMETER_TO_FEET, MidpointRounding.AwayFromZero);
			}
			else
			{
				crosswalk.mCrosswalkWidth = approach.approachScenario.mCrosswalkWidth;
			}

			//--- read number of lanes crossed ----
			if (approach.mCrosswalkVehLanesNumber == 0)
			{
				// A stored 0 means no user value, so the calculated count is loaded without the
				// override mark.
				crosswalk.mCrossVehLanesNumber = GrapHelpUnitUnit.IntToOverridable(CalculateCrosswalkVehLanesNumber(approach));
			}
			else
			{
				crosswalk.mCrossVehLanesNumber = GrapHelpUnitUnit.OverrideData(approach.mCrosswalkVehLanesNumber);
			}

			//--- read islands in the middle of the street ------- 
			crosswalk.mRTIslandsNumber = approach.approachScenario.mCrosswalkRTIslandsNumber;

			//--- read control type and crosswalk phase ---------------
			crosswalk.mCrosswalkControlType = approach.approachScenario.mCrosswalkControlType;
			// The phase must be set before CalculateEffectiveWalkTime below, which reads it from
			// mCrosswalks.
			if (approach.approachScenario.mCrosswalkPhase == 0)
			{
				// Run Calculate Crosswalk Phase
				crosswalk.mCrosswalkPhase = CalculateCrosswalkPhase(node, app_id);
			}
			else
			{
				crosswalk.mCrosswalkPhase = approach.approachScenario.mCrosswalkPhase;
			}

			tp = node.GetTimePlan();
			// CalculateHCMPed recomputes and overwrites this walk time.
			crosswalk.mEffectiveWalkTime = CalculateEffectiveWalkTime(tp, app_id);

			//--- read leaving pedestrian flow from the crosswalk Left corner of the crosswalk ----
			crosswalk.mWaitingAreas[0].mLeavingPedFlow = approach.approachScenario.mCrosswalkLeftCornerLeavingPedFlow;

			//--- read leaving pedestrian flow from the crosswalk Right corner of the crosswalk ----
			crosswalk.mWaitingAreas[1].mLeavingPedFlow = approach.approachScenario.mCrosswalkRightCornerLeavingPedFlow;

			// ------- Read Data to crosswalk Corner Structures ------------
			ref Structs.HCM6th_Signal_Corner corner = ref crosswalk.mRightCorner.Value;

			//--- read pedestrian flow that walk over the sidewalk ----------
			corner.mSidewalkPedFlow = approach.approachScenario.mCrosswalkRightCornerSidewalkPedFlow;

			//--- read size of waiting area RIGHT CORNER of the crosswalk  ----
			if (approach.approachScenario.mCrosswalkRightCornerSizeA == 0)
			{
				// In metric networks a default size is still divided by DECIMETER_TO_FEET below,
				// just like a stored one.
				corner.mCornerSizeA = HCM_CommonConstantsBase.HCM_SIM_DEFAULT_WAITING_AREA_SIZE_F;
			}
			else
			{
				corner.mCornerSizeA = approach.approachScenario.mCrosswalkRightCornerSizeA;
			}
			if (bMetric)
			{
				corner.mCornerSizeA = (int)Math.Round(corner.mCornerSizeA / DECIMETER_TO_FEET, MidpointRounding.AwayFromZero);
			}

			if (approach.approachScenario.mCrosswalkRightCornerSizeB == 0)
			{
				corner.mCornerSizeB = HCM_CommonConstantsBase.HCM_SIM_DEFAULT_WAITING_AREA_SIZE_F;
			}
			else
			{
				corner.mCornerSizeB = approach.approachScenario.mCrosswalkRightCornerSizeB;
			}
			if (bMetric)
			{
				corner.mCornerSizeB = (int)Math.Round(corner.mCornerSizeB / DECIMETER_TO_FEET, MidpointRounding.AwayFromZero);
			}

			//--- read radius of corner roundings ---
			if (bMetric)
			{
				// The radius has no default, and a radius of 0 subtracts nothing in
				// CalculateCrosswalkRightCornerArea.
				corner.mCornerRadius = (int)Math.Round(approach.approachScenario.mCrosswalkRightCornerRadius / DECIMETER_TO_FEET, MidpointRounding.AwayFromZero);
			}
			else
			{
				corner.mCornerRadius = approach.approachScenario.mCrosswalkRightCornerRadius;
			}

			//--- read waiting area for the corner ----
			if (approach.approachScenario.mCrosswalkRightCornerArea == 0)
			{
				// The sizes and radius are set above because CalculateCrosswalkRightCornerArea
				// reads them from this same corner.
				corner.mCornerArea = GrapHelpUnitUnit.IntToOverridable(CalculateCrosswalkRightCornerArea(node, approach_id));
			}
			else if (bMetric)
			{
				// Metric stored areas are divided by 100 and by DECIMETER_TO_FEET squared, the
				// inverse of WriteCrosswalkParameters.
				corner.mCornerArea = GrapHelpUnitUnit.OverrideData((int)Math.Round(approach.approachScenario.mCrosswalkRightCornerArea / (100d * DECIMETER_TO_FEET * DECIMETER_TO_FEET), MidpointRounding.AwayFromZero));
			}
			else
			{
				corner.mCornerArea = GrapHelpUnitUnit.OverrideData((int)approach.approachScenario.mCrosswalkRightCornerArea);
			}

			//-------Read permitted left turn vehicles exiting over the crosswalk ------
			crosswalk.mWalkExitPermLTurnVehFlow = approach.approachScenario.mCrosswalkExitPermLTurnVehFlow;

			//--------Read permitted right turn vehicles exiting over the crosswalk ---
			crosswalk.mWalkExitPermRTurnVehFlow = approach.approachScenario.mCrosswalkExitPermRTurnVehFlow;

			//--------Read right turn on red vehicles entering over the crosswalk ---
			crosswalk.mWalkEnterRTORVehFlow = approach.approachScenario.mCrosswalkEnterRTORVehFlow;

			//--------Read Veh85thPercentileSpeed, if not defined then use approach speed instead---
			if (approach.approachScenario.m85thPercentileSpeed == 0)
			{
				// The fallback approach speed is loaded unconverted and without the override mark.
				// WriteCrosswalkParameters compares against the same field.
				crosswalk.mVeh85thPercentileSpeed = GrapHelpUnitUnit.IntToOverridable(approach.approachScenario.mApproachSpeed);
			}
			else if (bMetric)
			{
				// Metric speeds are divided by KILOMETER_TO_MILE.
				crosswalk.mVeh85thPercentileSpeed = GrapHelpUnitUnit.OverrideData((int)Math.Round(approach.approachScenario.m85thPercentileSpeed / KILOMETER_TO_MILE, MidpointRounding.AwayFromZero));
			}
			else
			{
				crosswalk.mVeh85thPercentileSpeed = GrapHelpUnitUnit.OverrideData((int)approach.approachScenario.m85thPercentileSpeed);
			}
			return true;
		}

		/// <summary>
		/// Maps the crosswalk score to LOS, from above 5.5 for F down to above 1.5 for B. Any
		/// positive score up to 1.5 is A, and 0 or less gives '-'. For example, 2.69 gives C.
		/// </summary>
		public override char ScoreToPedBykeLOS(float score)
		{ // clsHCM6th_SignalPed.ScoreToPedBykeLOS
			char los = '-';
			// Thic procedure returns Ped Bike LOS for the given Ped Bike score
			//--- HCM page 18-61 Table 18-13, Ped Bike LOS  ---
			if (score > 5.5)
			{
				los = 'F';
			}
			else if (score > 4.5)
			{
				los = 'E';
			}
			else if (score > 3.5)
			{
				los = 'D';
			}
			else if (score > 2.5)
			{
				los = 'C';
			}
			else if (score > 1.5)
			{
				los = 'B';
			}
			else if (score > 0)
			{
				los = 'A';
			}
			return los;
		}

		/// <summary>
		/// Resets every output field for approaches 1 to 9 and gives each one a new right corner,
		/// whose outputs are then reset. Other crosswalk inputs are left for ReadPedParameters to
		/// overwrite.
		/// </summary>
		private void ClearHCM6thPedResults(TCSignal node)
		{ // clsHCM6th_SignalPed.ClearHCM6thPedResults
			if (node == null) { return; }
			for (int i = 1; i <= 9; i++)
			{
				ref Structs.HCM6th_Signal_Crosswalk crosswalk = ref mCrosswalks[i];
				crosswalk.mPedCirculationArea = 0;
				crosswalk.mPedCirculationAreaCode = '-';
				crosswalk.mPedestrianDelay = 0;
				crosswalk.mPedestrianComplianceCode = "-";
				crosswalk.mPedestrianCrosswalkScore = 0;
				crosswalk.mPedestrianCrosswalkLOS = '-';
				crosswalk.mRightCorner = new Synchro.Models.HCM.HCM6th.Pointers.HCM6th_Signal_Corner_Ptr();

				ref Structs.HCM6th_Signal_Corner corner = ref crosswalk.mRightCorner.Value;
				corner.mCornerCirculationAreaPerPed = 0;
				corner.mCornerQualityOfService = '-';
			}
		}

	} // HCM6th_SignalPed
} // SynchroStudioCore.Synchro.Models.HCM.HCM6th
