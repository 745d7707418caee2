/*
 * Computes HCM 2010 bicycle results for each approach of a signalized node. ReadBikeParameters
 * must run first: it fills mBicycleLanes and mBicyclesSaturationFlowRate from the node and its
 * approaches. CalculateHCM2010Bicycle then derives capacity, delay, compliance and LOS from those
 * values. WriteBikeLaneParameters copies edited inputs back onto an approach. All methods share
 * the per-approach array, indexed by approach id 1 to 9.
 */
using System;
using GrapHelpUnit;
using NetManagerUnit;
using SignalUnit;
using SynApproachsUnit;
using LinkUnit;
using SynchroStudio.Models.V12.Core;

namespace HCM2010Bicycle
{
	public class HCM2010_SIM_Bicycle
	{
		/// <summary>
		/// Set by ReadBikeParameters: the node's own value marked as overridden, or the default
		/// when the node stores zero.
		/// </summary>
		public GrapHelpUnit.SIM_Overridable mBicyclesSaturationFlowRate;

		/// <summary>
		/// Indexed by approach id; only slots 1 to 9 are read or cleared, so slot 0 stays unused.
		/// </summary>
		public HCM2010_SIM_BicycleLane[] mBicycleLanes = new HCM2010_SIM_BicycleLane[10];

		/// <summary>
		/// Delay above 30 gives Poor, above 10 Fair, above 0 Good; zero or negative delay gives
		/// "-".
		/// </summary>
		private string BikeComplianceByDelay(float bike_delay)
		{
			string result = "-";
			if (bike_delay > 30f)
			{
				result = "Poor";
			}
			else if (bike_delay > 10f)
			{
				result = "Fair";
			}
			else if (bike_delay > 0f)
			{
				result = "Good";
			}
			return result;
		}

		/// <summary>
		/// Copies one approach's inputs into the array slot for link.mLinkApproachId, editing it in
		/// place through a ref. It stops before touching the slot when the approach has no main
		/// direction or no lane group there.
		/// </summary>
		private void ReadBikeLaneParameters(TLink link)
		{
			DelayInfo delayInfo = default(DelayInfo);
			DirectionEnum direction = DirectionEnum.LN_NONE;
			bool isMetric = NetManagerUnit.NetManagerUnitUnit.gNetManager.NetIsMetric();
			if (link == null)
			{
				return;
			}
			int approachId = link.mLinkApproachId;
			TCApproach approach = link.mLinkApproach;
			direction = link.mLinkApproach.FindMainDirection();
			if (direction == DirectionEnum.LN_NONE)
			{
				return;
			}
			TSLaneGroup laneGrp = (TSLaneGroup)link.mLinkApproach.lngrps[(int)direction];
			if (laneGrp == null)
			{
				return;
			}
			ref HCM2010_SIM_BicycleLane bicycleLane = ref mBicycleLanes[approachId];
			laneGrp.CalcVCRatioAct(ref delayInfo);
			// gr10 is effective green in tenths, kept rounded; CalculateHCM2010Bicycle divides it
			// by 10 to get seconds.
			bicycleLane.mBicycleEffGreenTime = (int)Math.Round(delayInfo.gr10, 0, MidpointRounding.AwayFromZero);
			bicycleLane.mBicycleFlowRate = approach.approachScenario.mBicycleFlowRate;
			bicycleLane.mVehTotalFlowRate = approach.ApproachExitVolume(true);
			bicycleLane.mThroughLanesNumber = laneGrp.mLaneGroupLanesNumber;
			if (isMetric)
			{
				bicycleLane.mThroughLaneWidth = laneGrp.mLaneWidth * 10;
			}
			else
			{
				bicycleLane.mThroughLaneWidth = laneGrp.mLaneWidth * 10;
			}
			// The scenario holds widths in a feet-based unit; metric networks divide by
			// DECIMETER_TO_FEET here, and WriteBikeLaneParameters multiplies back.
			if (isMetric)
			{
				bicycleLane.mBicycleLaneWidth = (int)Math.Round(approach.approachScenario.mBicycleLaneWidth / GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET, MidpointRounding.AwayFromZero);
				bicycleLane.mPavedShoulderWidth = (int)Math.Round(approach.approachScenario.mBicyclePavedShoulderWidth / GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET, MidpointRounding.AwayFromZero);
			}
			else
			{
				bicycleLane.mBicycleLaneWidth = approach.approachScenario.mBicycleLaneWidth;
				bicycleLane.mPavedShoulderWidth = approach.approachScenario.mBicyclePavedShoulderWidth;
			}
			bicycleLane.mCurbIsPresent = approach.GetApproachFlag(SIM_ApproachFlagEnum.AF_CURBE_IS_PRESENT);
			bicycleLane.mOnStreetParking = approach.GetApproachFlag(SIM_ApproachFlagEnum.AF_BIKE_VEHICLE_PARKED);
		}

		/// <summary>
		/// Bands are upper-inclusive: 2.75 gives B, 2.76 gives C; above 5.0 is F, and a score of 0
		/// or less gives '-'.
		/// </summary>
		private char ScoreToBicycleLOS(float score)
		{
			char result = '-';
			if ((double)score > 5.0)
			{
				result = 'F';
			}
			else if ((double)score > 4.25)
			{
				result = 'E';
			}
			else if ((double)score > 3.5)
			{
				result = 'D';
			}
			else if ((double)score > 2.75)
			{
				result = 'C';
			}
			else if ((double)score > 2.0)
			{
				result = 'B';
			}
			else if ((double)score > 0.0)
			{
				result = 'A';
			}
			return result;
		}

		/// <summary>
		/// Resets only computed outputs for slots 1 to 9; the inputs loaded by ReadBikeParameters
		/// stay intact for the next calculation.
		/// </summary>
		private void ClearHCM2010BicycleResults(TSignalized node)
		{
			if (node == null)
			{
				return;
			}
			for (int i = 1; i <= 9; i++)
			{
				ref HCM2010_SIM_BicycleLane bicycleLane = ref mBicycleLanes[i];
				bicycleLane.mBicycleLaneCapacity = 0;
				bicycleLane.mBicycleDelay = 0f;
				bicycleLane.mBicycleCompliance = string.Empty;
				bicycleLane.mBicycleLOSScore = 0f;
				bicycleLane.mBicycleLOS = string.Empty;
			}
		}

		/// <summary>
		/// Returns false when the node is null or the cycle rounds to zero, which avoids dividing
		/// by the cycle below. Otherwise it returns true, even if some approaches were skipped.
		/// Skipped approaches keep the cleared results.
		/// </summary>
		public bool CalculateHCM2010Bicycle(TSignalized node)
		{
			DirectionEnum direction = DirectionEnum.LN_NONE;
			TSLaneGroup laneGrp;
			TLink link;
			float cycleLength = 0f;
			float capacity = 0f;
			float delay = 0f;
			float effGreen = 0f;
			float saturationFlow = 0f;
			int bicycleFlow = 0;
			DelayInfo delayInfo = default(DelayInfo);
			float widthTerm = 0f;
			float volumeTerm = 0f;
			float losScore = 0f;
			int lanesNumber = 0;
			int vehicleFlow = 0;
			float bicycleLaneWidth = 0f;
			float crossStreetWidth = 0f;
			float throughLaneWidth = 0f;
			float shoulderWidth = 0f;
			float effectiveShoulderWidth = 0f;
			float totalWidth = 0f;
			if (node == null)
			{
				return false;
			}
			ClearHCM2010BicycleResults(node);
			// The plan's cycle is in tenths, so dividing by 10 and rounding gives whole seconds.
			cycleLength = (float)Math.Round((double)node.mTCNode.GetTimePlan().timePlanScenario.mTimePlanCycle / 10.0, MidpointRounding.AwayFromZero);
			if ((int)cycleLength == 0)
			{
				return false;
			}
			saturationFlow = GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(mBicyclesSaturationFlowRate);
			for (int i = 1; i <= 9; i++)
			{
				if (node.mNodeLinks[i] == null)
				{
					continue;
				}
				link = node.mNodeLinks[i];
				ref HCM2010_SIM_BicycleLane bicycleLane = ref mBicycleLanes[i];
				direction = link.mLinkApproach.FindMainDirection();
				if (direction == DirectionEnum.LN_NONE)
				{
					continue;
				}
				laneGrp = (TSLaneGroup)link.mLinkApproach.lngrps[(int)direction];
				if (laneGrp != null)
				{
					laneGrp.CalcVCRatioAct(ref delayInfo);
					effGreen = (float)(delayInfo.gr10 / 10.0);
					bicycleLane.mBicycleEffGreenTime = (int)Math.Round(delayInfo.gr10, 0, MidpointRounding.AwayFromZero);
					// Capacity = s·g/C; for example 2000 · 30 / 90 = 666.67, stored as 667.
					capacity = saturationFlow * effGreen / cycleLength;
					bicycleLane.mBicycleLaneCapacity = (int)Math.Round(Convert.ToDouble(capacity), MidpointRounding.AwayFromZero);
					// With zero capacity the v/c ratio below cannot be formed, so delay and LOS
					// stay cleared.
					if (capacity == 0f)
					{
						continue;
					}
					bicycleFlow = mBicycleLanes[i].mBicycleFlowRate;
					// Uniform delay 0.5·C·(1−g/C)² / (1 − min(v/c,1)·g/C). Capping v/c at 1 keeps
					// the denominator at least 1−g/C. Example: C=90, g=30, v=100, c=666.67 gives
					// 20 / 0.95 ≈ 21.05 s, which is Fair.
					delay = 0.5f * cycleLength * (1f - effGreen / cycleLength) * (1f - effGreen / cycleLength) / (1f - Math.Min((float)bicycleFlow / capacity, 1f) * effGreen / cycleLength);
					bicycleLane.mBicycleDelay = delay;
					bicycleLane.mBicycleCompliance = BikeComplianceByDelay(delay);
					// Widths are held at ten times their value, so dividing by 10 restores it.
					// Metric values are then converted to feet so the coefficients below apply.
					crossStreetWidth = (float)GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(bicycleLane.mCrossStreetWidth) / 10f;
					throughLaneWidth = (float)bicycleLane.mThroughLaneWidth / 10f;
					bicycleLaneWidth = (float)bicycleLane.mBicycleLaneWidth / 10f;
					shoulderWidth = (float)bicycleLane.mPavedShoulderWidth / 10f;
					if (((TCNetwork)NetManagerUnit.NetManagerUnitUnit.gNetManager.GetNet()).mIsMetric)
					{
						crossStreetWidth = (float)(crossStreetWidth * GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET);
						throughLaneWidth = (float)(throughLaneWidth * GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET);
						bicycleLaneWidth = (float)(bicycleLaneWidth * GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET);
						shoulderWidth = (float)(shoulderWidth * GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET);
					}
					// With a curb, 1.5 ft of shoulder does not count, floored at zero; a 1 ft
					// shoulder contributes nothing.
					if (bicycleLane.mCurbIsPresent)
					{
						effectiveShoulderWidth = (float)Math.Max((double)shoulderWidth - 1.5, 0.0);
					}
					else
					{
						effectiveShoulderWidth = shoulderWidth;
					}
					// When vehicles park on-street, the shoulder is left out of the width total.
					if (bicycleLane.mOnStreetParking)
					{
						totalWidth = throughLaneWidth + bicycleLaneWidth;
					}
					else
					{
						totalWidth = throughLaneWidth + bicycleLaneWidth + effectiveShoulderWidth;
					}
					// Wider cross streets raise the score and wider outside width lowers it.
					widthTerm = 0.0153f * crossStreetWidth - 0.2144f * totalWidth;
					vehicleFlow = link.mLinkApproach.ApproachExitVolume(true);
					bicycleLane.mVehTotalFlowRate = vehicleFlow;
					lanesNumber = laneGrp.mLaneGroupLanesNumber;
					bicycleLane.mThroughLanesNumber = lanesNumber;
					// Vehicle flow is spread over four times the through lanes, weighted by
					// 0.0066.
					volumeTerm = 0.0066f * (float)vehicleFlow / (float)(4 * lanesNumber);
					// Example: cross street 48, total width 17, flow 800 on 2 lanes gives 4.1324 +
					// 0.7344 − 3.6448 + 0.66 ≈ 1.88, which is LOS A.
					losScore = 4.1324f + widthTerm + volumeTerm;
					bicycleLane.mBicycleLOSScore = losScore;
					bicycleLane.mBicycleLOS = ScoreToBicycleLOS(losScore).ToString();
				}
			}
			return true;
		}

		/// <summary>
		/// Default cross-street width: the stop bar length of the next approach counterclockwise.
		/// Returns 0 when this approach, its neighbour id or the neighbour's link is missing.
		/// </summary>
		public int GetCrossStreetWidth(TSignalized node, int approach_id)
		{
			if (node.GetLink(approach_id) == null)
			{
				return 0;
			}
			int nextApproachId = node.NextCcwApproachId(approach_id);
			if (nextApproachId == 0)
			{
				return 0;
			}
			TLink nextLink = node.GetLink(nextApproachId);
			if (nextLink == null)
			{
				return 0;
			}
			return nextLink.GetStopBarLength();
		}

		/// <summary>
		/// Loads the saturation flow and every approach's inputs; CalculateHCM2010Bicycle depends
		/// on all of them. Always returns true unless the node is null.
		/// </summary>
		public bool ReadBikeParameters(TSignalized node)
		{
			if (node == null)
			{
				return false;
			}
			bool isMetric = NetManagerUnit.NetManagerUnitUnit.gNetManager.NetIsMetric();
			if (node.mTCNode.nodeScenario.mNodeBicyclesSaturationFlowRate == 0)
			{
				mBicyclesSaturationFlowRate = GrapHelpUnit.GrapHelpUnitUnit.IntToOverridable(HCM2010BicycleUnit.DEFAULT_BICYCLE_SATURATION_FLOW_RATE);
			}
			else
			{
				mBicyclesSaturationFlowRate = GrapHelpUnit.GrapHelpUnitUnit.OverrideData(node.mTCNode.nodeScenario.mNodeBicyclesSaturationFlowRate);
			}
			for (int i = 1; i <= 9; i++)
			{
				TLink link = node.GetLink(i);
				if (link != null)
				{
					ReadBikeLaneParameters(link);
					// A nonzero stored width counts as user-entered and is marked overridden. Zero
					// falls back to the computed default, not marked overridden.
					if (link.mLinkApproach.mBicycleCrossStreetWidth != 0)
					{
						if (isMetric)
						{
							mBicycleLanes[i].mCrossStreetWidth = GrapHelpUnit.GrapHelpUnitUnit.OverrideData((int)Math.Round(link.mLinkApproach.mBicycleCrossStreetWidth / GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET, MidpointRounding.AwayFromZero));
						}
						else
						{
							mBicycleLanes[i].mCrossStreetWidth = GrapHelpUnit.GrapHelpUnitUnit.OverrideData(link.mLinkApproach.mBicycleCrossStreetWidth);
						}
					}
					else
					{
						mBicycleLanes[i].mCrossStreetWidth = GrapHelpUnit.GrapHelpUnitUnit.IntToOverridable(GetCrossStreetWidth(node, i));
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Copies one array slot back onto its approach, reversing the unit conversions made on
		/// read.
		/// </summary>
		public void WriteBikeLaneParameters(TLink link)
		{
			if (link == null)
			{
				return;
			}
			bool isMetric = NetManagerUnit.NetManagerUnitUnit.gNetManager.NetIsMetric();
			int approachId = link.mLinkApproachId;
			TCApproach approach = link.mLinkApproach;
			ref HCM2010_SIM_BicycleLane bicycleLane = ref mBicycleLanes[approachId];
			approach.approachScenario.mBicycleFlowRate = (ushort)bicycleLane.mBicycleFlowRate;
			if (isMetric)
			{
				approach.approachScenario.mBicycleLaneWidth = (ushort)Math.Round(Convert.ToDouble(GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET * bicycleLane.mBicycleLaneWidth), MidpointRounding.AwayFromZero);
				approach.approachScenario.mBicyclePavedShoulderWidth = (ushort)Math.Round(Convert.ToDouble(GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET * bicycleLane.mPavedShoulderWidth), MidpointRounding.AwayFromZero);
			}
			else
			{
				approach.approachScenario.mBicycleLaneWidth = (ushort)bicycleLane.mBicycleLaneWidth;
				approach.approachScenario.mBicyclePavedShoulderWidth = (ushort)bicycleLane.mPavedShoulderWidth;
			}
			approach.SetApproachFlag(SIM_ApproachFlagEnum.AF_CURBE_IS_PRESENT, bicycleLane.mCurbIsPresent);
			approach.SetApproachFlag(SIM_ApproachFlagEnum.AF_BIKE_VEHICLE_PARKED, bicycleLane.mOnStreetParking);
			// Only an overridden cross-street width is stored; otherwise 0 is written, so the next
			// read recomputes the default from the geometry.
			if (GrapHelpUnit.GrapHelpUnitUnit.DataIsOverridden(bicycleLane.mCrossStreetWidth))
			{
				if (isMetric)
				{
					approach.mBicycleCrossStreetWidth = (ushort)Math.Round(Convert.ToDouble(GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(bicycleLane.mCrossStreetWidth) * GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET), MidpointRounding.AwayFromZero);
				}
				else
				{
					approach.mBicycleCrossStreetWidth = (ushort)GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(bicycleLane.mCrossStreetWidth);
				}
			}
			else
			{
				approach.mBicycleCrossStreetWidth = 0;
			}
		}
	}
}
