/*
 * Computes bicycle capacity, delay, a compliance label and a level-of-service score for each
 * approach of a signalized node. Inputs and results live in mBicycleLanes slots 1 to 9, indexed by
 * approach. ReadBikeParameters must run first: it sets the saturation flow rate and, through
 * ReadBikeLaneParameters, copies flow, widths and curb/parking flags from each approach, plus a
 * cross-street width. CalculateHCM7thBicycle then clears old results. For each approach with a
 * main-direction lane group, it derives capacity and delay from effective green and cycle, and a
 * score from widths and vehicle volume. WriteBikeLaneParameters copies edited inputs back onto the
 * approach, converting widths in metric networks.
 */
using System;
using System.Windows;
using GrapHelpUnit;
using LinkUnit;
using SignalUnit;


namespace HCM7thBicycle
{
	public class SIM_HCM7thBicycle
	{
		public SIM_HCM7thBicycle()
		{
		}

		/// <summary>
		/// Holds the node's bicycle saturation flow as an overridable value. ReadBikeParameters
		/// sets it, and CalculateHCM7thBicycle reads it as Q_inp_Bike.
		/// </summary>
		public GrapHelpUnit.SIM_Overridable mBicyclesSaturationFlowRate;
		/// <summary>
		/// Indexed by approach id; the loops here only read or write slots 1 to 9, so slot 0 is
		/// never touched by them.
		/// </summary>
		public HCM7th_SIM_BicycleLane[] mBicycleLanes = new HCM7th_SIM_BicycleLane[10];

		/// <summary>
		/// Maps delay to a label, with each band excluding its lower edge: 10 gives Good, 10.5
		/// gives Fair, 30.5 gives Poor, and zero or negative delay keeps the dash.
		/// </summary>
		private string BikeComplianceByDelay(float bike_delay)
		{
			string result = "-";
			if (bike_delay > 30)
			{
				result = "Poor";
			}
			else if (bike_delay > 10)
			{
				result = "Fair";
			}
			else if (bike_delay > 0)
			{
				result = "Good";
			}
			return result;
		}

		/// <summary>
		/// Loads one approach's stored inputs into its mBicycleLanes slot. It returns without
		/// touching the slot when the link is null or has no main-direction lane group.
		/// </summary>
		private void ReadBikeLaneParameters(TLink link)
		{
			SynchroStudio.Models.V12.Core.TCApproach approach;
			int approach_id;
			var vc_ratios_output = new SynApproachsUnit.DelayInfo();

			GrapHelpUnit.DirectionEnum dir = GrapHelpUnit.DirectionEnum.LN_NONE;

			bool metric = NetManagerUnit.NetManagerUnitUnit.gNetManager.NetIsMetric();

			if (link == null)
			{
				return;
			}
			approach_id = link.mLinkApproachId;
			approach = link.mLinkApproach;
			dir = link.mLinkApproach.FindMainDirection();
			if (dir == GrapHelpUnit.DirectionEnum.LN_NONE)
			{
				return;
			}
			SynApproachsUnit.TSLaneGroup lngrp = (SynApproachsUnit.TSLaneGroup)link.mLinkApproach.lngrps[(int)dir];
			if (lngrp == null)
			{
				return;
			}
			// The ref binds to the array slot itself, so the assignments below land in
			// mBicycleLanes.
			ref HCM7th_SIM_BicycleLane bkl = ref mBicycleLanes[approach_id];

			// Get bicycle paramaters from Synchro struct variables
			lngrp.CalcVCRatioAct(ref vc_ratios_output);
			// gr10 is stored rounded to an integer, away from zero, so 12.5 becomes 13.
			bkl.mBicycleEffGreenTime = Convert.ToInt32(Math.Round(vc_ratios_output.gr10, 0, MidpointRounding.AwayFromZero));
			bkl.mBicycleFlowRate = approach.approachScenario.mBicycleFlowRate;
			bkl.mVehTotalFlowRate = approach.ApproachExitVolume(true);
			bkl.mThroughLanesNumber = (int)lngrp.mLaneGroupLanesNumber;
			if (metric)
			{
				bkl.mThroughLaneWidth = (int)lngrp.mLaneWidth * 10;
			}
			else
			{
				bkl.mThroughLaneWidth = (int)lngrp.mLaneWidth * 10;
			}
			if (metric)
			{
				// In metric networks the approach widths are divided by DECIMETER_TO_FEET before
				// storing. WriteBikeLaneParameters multiplies by the same constant, so a round
				// trip returns the value up to rounding.
				bkl.mBicycleLaneWidth = Convert.ToInt32(Math.Round((double)((double)approach.approachScenario.mBicycleLaneWidth / GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET), MidpointRounding.AwayFromZero));
				bkl.mStripedParkingWidth = Convert.ToInt32(Math.Round((double)((double)approach.approachScenario.mStripedParkingWidth / GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET), MidpointRounding.AwayFromZero));
				bkl.mPavedShoulderWidth = Convert.ToInt32(Math.Round((double)((double)approach.approachScenario.mBicyclePavedShoulderWidth / GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET), MidpointRounding.AwayFromZero));
			}
			else
			{
				bkl.mBicycleLaneWidth = approach.approachScenario.mBicycleLaneWidth;
				bkl.mStripedParkingWidth = approach.approachScenario.mStripedParkingWidth;
				bkl.mPavedShoulderWidth = approach.approachScenario.mBicyclePavedShoulderWidth;
			}
			bkl.mCurbIsPresent = approach.GetApproachFlag(SynchroStudio.Models.V12.Core.SIM_ApproachFlagEnum.AF_CURBE_IS_PRESENT);
			bkl.mOnStreetParking = approach.GetApproachFlag(SynchroStudio.Models.V12.Core.SIM_ApproachFlagEnum.AF_BIKE_VEHICLE_PARKED);
		}

		/// <summary>
		/// Each band excludes its lower edge: 1.5 gives A, 1.51 gives B and 5.51 gives F. Zero or
		/// negative scores give a dash.
		/// </summary>
		private char ScoreToBicycleLOS(float score)
		{
			char result = '-';
			if (score > 5.5)
			{
				result = 'F';
			}
			else if (score > 4.5)
			{
				result = 'E';
			}
			else if (score > 3.5)
			{
				result = 'D';
			}
			else if (score > 2.5)
			{
				result = 'C';
			}
			else if (score > 1.5)
			{
				result = 'B';
			}
			else if (score > 0)
			{
				result = 'A';
			}
			return result;
		}

		/// <summary>
		/// Resets the outputs of slots 1 to 9 so that approaches skipped by CalculateHCM7thBicycle
		/// show zero and empty strings instead of results from an earlier run. Inputs are left as
		/// read.
		/// </summary>
		private void ClearHCM7thBicycleResults(TSignalized node)
		{
			if (node == null)
			{
				return;
			}

			for (int n = 1; n <= 9; n++)
			{
				ref HCM7th_SIM_BicycleLane bkl = ref mBicycleLanes[n];
				bkl.mBicycleLaneCapacity = 0;
				bkl.mBicycleDelay = 0;
				bkl.mBicycleCompliance = String.Empty;
				bkl.mBicycleLOSScore = 0;
				bkl.mBicycleLOS = String.Empty;
			}
		}

		/// <summary>
		/// Returns false only for a null node or a cycle that truncates to zero. Otherwise it
		/// returns true, even when every approach was skipped.
		/// </summary>
		public bool CalculateHCM7thBicycle(TSignalized node)
		{
			GrapHelpUnit.DirectionEnum dir = GrapHelpUnit.DirectionEnum.LN_NONE;
			SynApproachsUnit.TSLaneGroup lngrp;
			LinkUnit.TLink link;
			float cycle;
			float capac = 0;
			float d2 = 0;
			float X_act_Bike = 0;
			float Veh = 0;
			float Q_inp_Bike;
			var vc_ratios_output = new SynApproachsUnit.DelayInfo();
			float fC_Bk_veh = 0;
			float fV_BkL2 = 0;
			float fV_Bk_LW = 0;
			int n_Veh;
			float W_LaneT = 0;
			float W_Curb = 0;
			float W_Parking = 0;
			float W_Shoulder = 0;
			float W_cSt = 0;
			float W_Long_Pave = 0;
			float W_Bk_Av = 0;

			if (node == null)
			{
				return false;
			}
			ClearHCM7thBicycleResults(node);
			// The stored cycle is divided by 10, and the (int) truncation below aborts on any
			// cycle under 1 after scaling. That also keeps the later divisions by cycle away from
			// zero.
			cycle = (float)node.mTCNode.GetTimePlan().timePlanScenario.mTimePlanCycle / 10f;
			if ((int)cycle == 0)
			{
				return false;
			}

			// Relies on ReadBikeParameters having set mBicyclesSaturationFlowRate beforehand.
			Q_inp_Bike = GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(this.mBicyclesSaturationFlowRate);

			for (int l = 1; l <= 9; l++)
			{
				if (node.mNodeLinks[l] != null)
				{
					link = node.mNodeLinks[l];
					ref HCM7th_SIM_BicycleLane bkl = ref mBicycleLanes[l];
					dir = link.mLinkApproach.FindMainDirection();
					if (dir == GrapHelpUnit.DirectionEnum.LN_NONE)

						continue;

					lngrp = (SynApproachsUnit.TSLaneGroup)link.mLinkApproach.lngrps[(int)dir];
					if (lngrp == null)
					{
						continue;
					}

					// Get bicycle paramaters from Synchro struct variables
					lngrp.CalcVCRatioAct(ref vc_ratios_output);
					// X_act_Bike is gr10 divided by 10, the same scale as cycle. It serves as the
					// green share numerator in both capacity and delay.
					X_act_Bike = (float)(vc_ratios_output.gr10 / 10d);
					bkl.mBicycleEffGreenTime = Convert.ToInt32(Math.Round(vc_ratios_output.gr10, 0, MidpointRounding.AwayFromZero));

					// Example: Q_inp_Bike 2000, X_act_Bike 40 and cycle 100 give capac 2000*40/100
					// = 800.
					capac = (Q_inp_Bike * X_act_Bike) / cycle;
					bkl.mBicycleLaneCapacity = Convert.ToInt32(Math.Round(Convert.ToDouble(capac), 0, MidpointRounding.AwayFromZero));
					// Zero capacity skips the delay and the score, which would otherwise divide by
					// capac. The zero capacity stays stored.
					if (capac == 0)
					{
						continue;
					}

					Veh = mBicycleLanes[l].mBicycleFlowRate;
					// The ratio Veh/capac is capped at 1, so the denominator never falls below 1 -
					// X_act_Bike/cycle. Example: cycle 100, X_act_Bike 40, Veh 400 and capac 800
					// give 0.5*100*0.6*0.6 = 18, divided by 1 - 0.5*0.4 = 0.8, for 22.5, which is
					// labelled Fair.
					d2 = (float)((0.5f * cycle * (1 - (X_act_Bike / cycle)) * (1 - (X_act_Bike / cycle))) / (1 - Math.Min(Veh / capac, 1) * (X_act_Bike / cycle)));
					bkl.mBicycleDelay = d2;
					bkl.mBicycleCompliance = this.BikeComplianceByDelay(d2);

					// Widths are held in tenths, so each is divided by 10 here. In metric networks
					// they are then multiplied by DECIMETER_TO_FEET so the score formula works
					// from feet.
					W_cSt = (GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(bkl.mCrossStreetWidth)) / 10f;
					W_LaneT = bkl.mThroughLaneWidth / 10f;
					W_Bk_Av = bkl.mBicycleLaneWidth / 10f;
					W_Parking = bkl.mStripedParkingWidth / 10f;
					W_Shoulder = bkl.mPavedShoulderWidth / 10f;

					// Get all widths in feet if metric.
					if (((SynchroStudio.Models.V12.Core.TCNetwork)NetManagerUnit.NetManagerUnitUnit.gNetManager.GetNet()).mIsMetric)
					{
						W_cSt = (float)(W_cSt * GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET);
						W_LaneT = (float)(W_LaneT * GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET);
						W_Bk_Av = (float)(W_Bk_Av * GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET);
						W_Parking = (float)(W_Parking * GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET);
						W_Shoulder = (float)(W_Shoulder * GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET);
					}

					// With a curb, 1.5 is taken off the shoulder width, with a floor of 0; without
					// a curb the full shoulder counts.
					if (bkl.mCurbIsPresent)
					{
						W_Curb = (float)Math.Max(W_Shoulder - 1.5, 0);
					}
					else
					{
						W_Curb = W_Shoulder;
					}
					// Parking width is added to the paved width only when mOnStreetParking is
					// false.
					if (bkl.mOnStreetParking)
					{
						W_Long_Pave = W_LaneT + W_Bk_Av + W_Curb;
					}
					else
					{
						W_Long_Pave = W_LaneT + W_Bk_Av + W_Curb + W_Parking;
					}
					fC_Bk_veh = 0.0153f * W_cSt - 0.2144f * W_Long_Pave;

					// Veh is reused here: it held the bicycle flow for the delay above and now
					// holds the approach exit volume for the score.
					Veh = link.mLinkApproach.ApproachExitVolume(true);
					bkl.mVehTotalFlowRate = (int)Veh;
					n_Veh = (int)lngrp.mLaneGroupLanesNumber;
					bkl.mThroughLanesNumber = n_Veh;

					// Example: Veh 800 over n_Veh 2 gives 0.0066*800/8 = 0.66.
					fV_BkL2 = 0.0066f * Veh / (4 * n_Veh);

					// Example: W_cSt 48 and W_Long_Pave 17 give fC_Bk_veh = 0.7344 - 3.6448. With
					// fV_BkL2 at 0.66 the score is 4.1324 + 0.7344 - 3.6448 + 0.66 = 1.882, which
					// maps to B.
					fV_Bk_LW = 4.1324f + fC_Bk_veh + fV_BkL2;
					bkl.mBicycleLOSScore = fV_Bk_LW;
					bkl.mBicycleLOS = this.ScoreToBicycleLOS(fV_Bk_LW).ToString();
				}
			}

			return true;
		}

		/// <summary>
		/// Returns the stop bar length of the approach given by NextCcwApproachId. It returns 0
		/// when either link is missing or no such approach exists. The first lookup only checks
		/// that approach_id has a link.
		/// </summary>
		public int GetCrossStreetWidth(TSignalized node, int approach_id)
		{
			int result = 0;
			TLink link;
			int opposite;

			link = node.GetLink(approach_id);
			if (link == null)
			{
				return result;
			}
			opposite = node.NextCcwApproachId(approach_id);
			if (opposite == 0)
			{
				return result;
			}
			link = node.GetLink(opposite);
			if (link == null)
			{
				return result;
			}
			return link.GetStopBarLength();
		}

		/// <summary>
		/// Returns false only for a null node. A stored saturation flow of zero selects the default
		/// 2000 as a non-overridden value; any other value is kept as an override.
		/// </summary>
		public bool ReadBikeParameters(TSignalized node)
		{
			if (node == null)
			{
				return false;
			}

			bool metric = NetManagerUnit.NetManagerUnitUnit.gNetManager.NetIsMetric();
			if (node.mTCNode.nodeScenario.mNodeBicyclesSaturationFlowRate == 0)
			{
				mBicyclesSaturationFlowRate = GrapHelpUnit.GrapHelpUnitUnit.IntToOverridable(HCM7thBicycleUnit.HCM7th_DEFAULT_BICYCLE_SATURATION_FLOW_RATE);
			}
			else
			{
				mBicyclesSaturationFlowRate = GrapHelpUnit.GrapHelpUnitUnit.OverrideData(node.mTCNode.nodeScenario.mNodeBicyclesSaturationFlowRate);
			}

			for (int n = 1; n <= 9; n++)
			{
				var link = node.GetLink(n);
				if (link == null)
				{
					continue;
				}

				ReadBikeLaneParameters(link);
				// A nonzero stored cross-street width is taken as an override. Zero falls back to
				// the computed value from GetCrossStreetWidth.
				if (link.mLinkApproach.mBicycleCrossStreetWidth != 0)
				{
					if (metric)
					{
						this.mBicycleLanes[n].mCrossStreetWidth = GrapHelpUnit.GrapHelpUnitUnit.OverrideData(Convert.ToInt32(Math.Round((double)((double)link.mLinkApproach.mBicycleCrossStreetWidth / GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET), MidpointRounding.AwayFromZero)));
					}
					else
					{
						this.mBicycleLanes[n].mCrossStreetWidth = GrapHelpUnit.GrapHelpUnitUnit.OverrideData(link.mLinkApproach.mBicycleCrossStreetWidth);
					}
				}
				else
				{
					this.mBicycleLanes[n].mCrossStreetWidth = GrapHelpUnit.GrapHelpUnitUnit.IntToOverridable(GetCrossStreetWidth(node, n));
				}
			}
			return true;
		}

		/// <summary>
		/// Reverses ReadBikeLaneParameters for one link, casting each value to ushort before
		/// storing it on the approach.
		/// </summary>
		public void WriteBikeLaneParameters(LinkUnit.TLink link)
		{
			if (link == null)
			{
				return;
			}
			int approach_id;
			SynchroStudio.Models.V12.Core.TCApproach approach;
			bool metric = NetManagerUnit.NetManagerUnitUnit.gNetManager.NetIsMetric();
			approach_id = link.mLinkApproachId;
			approach = link.mLinkApproach;
			ref HCM7th_SIM_BicycleLane bkl = ref mBicycleLanes[approach_id];

			approach.approachScenario.mBicycleFlowRate = (ushort)bkl.mBicycleFlowRate;
			if (metric)
			{
				approach.approachScenario.mBicycleLaneWidth = (ushort)Math.Round(Convert.ToDouble(GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET * bkl.mBicycleLaneWidth), MidpointRounding.AwayFromZero);
				approach.approachScenario.mStripedParkingWidth = (ushort)Math.Round(Convert.ToDouble(GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET * bkl.mStripedParkingWidth), MidpointRounding.AwayFromZero);
				approach.approachScenario.mBicyclePavedShoulderWidth = (ushort)Math.Round(Convert.ToDouble(GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET * bkl.mPavedShoulderWidth), MidpointRounding.AwayFromZero);
			}
			else
			{
				approach.approachScenario.mBicycleLaneWidth = (ushort)bkl.mBicycleLaneWidth;
				approach.approachScenario.mStripedParkingWidth = (ushort)bkl.mStripedParkingWidth;
				approach.approachScenario.mBicyclePavedShoulderWidth = (ushort)bkl.mPavedShoulderWidth;
			}
			approach.SetApproachFlag(SynchroStudio.Models.V12.Core.SIM_ApproachFlagEnum.AF_CURBE_IS_PRESENT, bkl.mCurbIsPresent);
			approach.SetApproachFlag(SynchroStudio.Models.V12.Core.SIM_ApproachFlagEnum.AF_BIKE_VEHICLE_PARKED, bkl.mOnStreetParking);
			// Only an overridden cross-street width is saved. Otherwise 0 is written, so the next
			// ReadBikeParameters recomputes it through GetCrossStreetWidth.
			if (GrapHelpUnit.GrapHelpUnitUnit.DataIsOverridden(bkl.mCrossStreetWidth))
			{
				if (metric)
				{
					approach.mBicycleCrossStreetWidth = (ushort)Math.Round(Convert.ToDouble(GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(bkl.mCrossStreetWidth) * GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET), MidpointRounding.AwayFromZero);
				}
				else
				{
					approach.mBicycleCrossStreetWidth = (ushort)GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(bkl.mCrossStreetWidth);
				}
			}
			else
			{
				approach.mBicycleCrossStreetWidth = 0;
			}
		}
	}
}
