/*
 * Computes bicycle capacity, delay, compliance and level of service for each approach of a
 * signalized node. It also moves the bicycle inputs between the node's approach data and a
 * per-approach slot array. ReadBikeParameters must run before CalculateHCMBicycle. It loads the
 * node's saturation flow and, through ReadBikeLaneParameters, each approach's flow rate, widths
 * and flags into mBicycleLanes, which the calculation then reads. CalculateHCMBicycle clears the
 * result fields first and then fills them per approach. WriteBikeLaneParameters and
 * WriteBikeNodeParameters push edited slot values back, converting metric widths the reverse way
 * of the reads.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;
using SynchroStudioCore.Synchro.Structs;
using static SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM7th
{
	public class HCM7th_Signal_Bicycle : HCM_BicycleBase
	{
		/// <summary>
		/// Bicycle saturation flow shared by every approach. ReadBikeNodeParameters fills it from
		/// the node, and uses the HCM default as a non-overridden value when the node stores 0.
		/// </summary>
		public Overridable mBicyclesSaturationFlowRate;
		/// <summary>
		/// One slot per approach number. The loops use slots 1 to 9, so slot 0 is never read or
		/// cleared, and every slot is taken by ref.
		/// </summary>
		public HCM7th_Signal_BicycleLane[] mBicycleLanes = new HCM7th_Signal_BicycleLane[10];

		/// <summary>
		/// Fills the slot numbered by the approach id with the inputs that CalculateHCMBicycle
		/// reads. It returns early, leaving the slot as it was, when the approach has no main
		/// direction or no lane group for it.
		/// </summary>
		private void ReadBikeLaneParameters(TCApproach approach)
		{
			int approachNumber = 0;
			DelayInfo delayData = new DelayInfo();
			DirectionEnum mainDirection = DirectionEnum.LN_NONE;
			var isMetric = ((TCNetwork)approach.mApproachNet).mIsMetric;

			if (approach == null)
			{
				return;
			}

			approachNumber = approach.mApproachId;

			mainDirection = approach.FindMainDirection();

			if (mainDirection == DirectionEnum.LN_NONE)
			{
				return;
			}

			TSLaneGroup laneGroup = (TSLaneGroup)approach.lngrps[(int)mainDirection];
			if (laneGroup == null)
			{
				return;
			}

			ref HCM7th_Signal_BicycleLane currentBicycleLane = ref this.mBicycleLanes[approachNumber];
			// CalculateHCMBicycle divides gr10 by 10 before using it. Here it is only rounded to a
			// whole number in its own units.
			laneGroup.CalcVCRatioAct(ref delayData);
			currentBicycleLane.mBicycleEffGreenTime = (int)Math.Round(delayData.gr10, 0, MidpointRounding.AwayFromZero);

			currentBicycleLane.mBicycleFlowRate = approach.approachScenario.mBicycleFlowRate;
			// Total exit volume of the approach, which later becomes the vehicle flow term of the
			// LOS score.
			currentBicycleLane.mVehTotalFlowRate = approach.ApproachExitVolume(true);
			currentBicycleLane.mThroughLanesNumber = laneGroup.mLaneGroupLanesNumber;
			if (isMetric)
			{
				currentBicycleLane.mThroughLaneWidth = laneGroup.mLaneWidth * 10;
			}
			else
			{
				currentBicycleLane.mThroughLaneWidth = laneGroup.mLaneWidth * 10;
			}

			if (isMetric)
			{
				// Metric widths are divided by DECIMETER_TO_FEET and rounded half away from zero.
				// WriteBikeLaneParameters multiplies by the same constant to store them back, so a
				// round trip can shift a value by rounding.
				currentBicycleLane.mBicycleLaneWidth = (int)Math.Round(approach.approachScenario.mBicycleLaneWidth /
					GrapHelpUnitUnit.DECIMETER_TO_FEET, MidpointRounding.AwayFromZero);
				currentBicycleLane.mStripedParkingWidth = (int)Math.Round(
					approach.approachScenario.mStripedParkingWidth /
					GrapHelpUnitUnit.DECIMETER_TO_FEET, MidpointRounding.AwayFromZero);
				currentBicycleLane.mPavedShoulderWidth = (int)Math.Round(
					approach.approachScenario.mBicyclePavedShoulderWidth /
					GrapHelpUnitUnit.DECIMETER_TO_FEET, MidpointRounding.AwayFromZero);
			}
			else
			{
				currentBicycleLane.mBicycleLaneWidth = approach.approachScenario.mBicycleLaneWidth;
				currentBicycleLane.mStripedParkingWidth = approach.approachScenario.mStripedParkingWidth;
				currentBicycleLane.mPavedShoulderWidth = approach.approachScenario.mBicyclePavedShoulderWidth;
			}

			// In CalculateHCMBicycle the curb flag takes 1.5 off the paved shoulder, and the
			// parking flag decides whether the striped parking width counts toward Wv.
			currentBicycleLane.mCurbIsPresent = approach.GetApproachFlag(SIM_ApproachFlagEnum.AF_CURBE_IS_PRESENT);
			currentBicycleLane.mOnStreetParking =
				approach.GetApproachFlag(SIM_ApproachFlagEnum.AF_BIKE_VEHICLE_PARKED);
		}

		/// <summary>
		/// Maps a score to a letter in one-unit bands that include their upper bound: exactly 3.5
		/// gives 'C', 3.51 gives 'D', and anything above 5.5 gives 'F'. A score of 0 or below
		/// returns '-'.
		/// </summary>
		private char ScoreToBicycleLOS(float score)
		{
			char bicycleLos = '-';

			if (score > 5.5)
			{
				bicycleLos = 'F';
			}
			else if (score > 4.5)
			{
				bicycleLos = 'E';
			}
			else if (score > 3.5)
			{
				bicycleLos = 'D';
			}
			else if (score > 2.5)
			{
				bicycleLos = 'C';
			}
			else if (score > 1.5)
			{
				bicycleLos = 'B';
			}
			else if (score > 0)
			{
				bicycleLos = 'A';
			}

			return bicycleLos;
		}

		/// <summary>
		/// Resets the capacity, delay, compliance and LOS results of slots 1 to 9, so approaches
		/// skipped by a later calculation keep no old values. Input fields are left untouched.
		/// </summary>
		private void ClearHCM7thBicycleResults(TCSignal node)
		{
			if (node == null)
			{
				return;
			}

			for (int i = 1; i <= 9; ++i)
			{
				ref HCM7th_Signal_BicycleLane currentBicycleLane = ref this.mBicycleLanes[i];
				currentBicycleLane.mBicycleLaneCapacity = 0;
				currentBicycleLane.mBicycleDelay = 0;
				currentBicycleLane.mBicycleCompliance = string.Empty;
				currentBicycleLane.mBicycleLOSScore = 0;
				currentBicycleLane.mBicycleLOS = string.Empty;
			}
		}

		/// <summary>
		/// Returns false without computing when the node is null or the cycle truncates to 0.
		/// Otherwise it returns true, even if every approach is skipped.
		/// </summary>
		public override bool CalculateHCMBicycle(TCSignal node)
		{
			DirectionEnum mainDirection = DirectionEnum.LN_NONE;
			TSLaneGroup laneGroup;
			TCApproach currentApproach;
			float cycleLength = 0;
			float bicycleLaneCapacity = 0;
			float bicycleDelay = 0;
			float bicycleLaneEffG = 0;
			float temp = 0;
			int vph = 0;
			DelayInfo delayData = new DelayInfo();
			float bicycleLOSIndex = 0f;
			int totalFlowRate = 0;
			int epsilonIndex = 0;
			float crossStreetWidth = 0;
			float ws = 0;
			float flowPowerRate = 0;
			float widthData = 0;
			float currentBicycleLaneWidth = 0;
			float currentParkingWidth = 0;
			float pavedShoulderWidth = 0;
			float Ws1 = 0;
			float Wv = 0;

			if (node == null)
			{
				return false;
			}

			ClearHCM7thBicycleResults(node);

			// The stored cycle is divided by 10, so 900 gives 90. Any stored value below 10
			// truncates to 0 and stops the method.
			cycleLength = node.GetTimePlan().timePlanScenario.mTimePlanCycle / 10f;
			if ((int)cycleLength == 0)
			{
				return false;
			}

			temp = OverridableToInt(mBicyclesSaturationFlowRate);
			for (int approachIndex = 1; approachIndex <= 9; approachIndex++)
			{
				if (node.mApproachs[approachIndex] == null)
				{
					continue;
				}

				currentApproach = node.mApproachs[approachIndex];

				ref HCM7th_Signal_BicycleLane currentBicycleLane = ref this.mBicycleLanes[approachIndex];
				mainDirection = currentApproach.FindMainDirection();
				if (mainDirection == DirectionEnum.LN_NONE)
				{
					continue;
				}

				laneGroup = (TSLaneGroup)currentApproach.lngrps[(int)mainDirection];
				if (laneGroup == null)
				{
					continue;
				}

				laneGroup.CalcVCRatioAct(ref delayData);
				bicycleLaneEffG = (float)(delayData.gr10 / 10.0);
				currentBicycleLane.mBicycleEffGreenTime = (int)Math.Round(delayData.gr10, 0, MidpointRounding.AwayFromZero);
				// Capacity is saturation flow × g/C. With 2000, g = 30 and C = 90 it is 666.7,
				// stored rounded as 667.
				bicycleLaneCapacity = (float)(temp * bicycleLaneEffG / cycleLength);
				currentBicycleLane.mBicycleLaneCapacity =
					(int)Math.Round(Convert.ToDouble(bicycleLaneCapacity), 0, MidpointRounding.AwayFromZero);

				// A zero capacity would divide by zero in the delay, so that approach keeps only
				// its effective green and capacity.
				if (bicycleLaneCapacity == 0)
				{
					continue;
				}

				// The flow rate comes from the slot, so it is whatever ReadBikeLaneParameters last
				// loaded.
				vph = this.mBicycleLanes[approachIndex].mBicycleFlowRate;
				// Delay is 0.5·C·(1−g/C)² / (1−min(v/c,1)·g/C). Capping v/c at 1 keeps the divisor
				// no smaller than 1−g/C. Example: C = 90, g = 30, v = 100 and c = 666.7 give 20 /
				// 0.95 ≈ 21.05.
				bicycleDelay = 0.5f * cycleLength * (float)(1 - bicycleLaneEffG / cycleLength) *
				               (float)(1 - bicycleLaneEffG / cycleLength) / (float)(1 - Math.Min(vph / bicycleLaneCapacity, 1) *
					               bicycleLaneEffG / cycleLength);
				currentBicycleLane.mBicycleDelay = bicycleDelay;
				currentBicycleLane.mBicycleCompliance = BikeComplianceByDelay(bicycleDelay);

				// Stored widths are divided by 10. On metric networks they are then multiplied by
				// DECIMETER_TO_FEET before they enter the score.
				crossStreetWidth = OverridableToInt(currentBicycleLane.mCrossStreetWidth) / 10f;
				widthData = currentBicycleLane.mThroughLaneWidth / 10f;
				currentBicycleLaneWidth = currentBicycleLane.mBicycleLaneWidth / 10f;
				currentParkingWidth = currentBicycleLane.mStripedParkingWidth / 10f;
				pavedShoulderWidth = currentBicycleLane.mPavedShoulderWidth / 10f;

				if (((TCNetwork)node.mNodeNet).mIsMetric)
				{
					crossStreetWidth = (float)(crossStreetWidth * GrapHelpUnitUnit.DECIMETER_TO_FEET);
					widthData = (float)(widthData * GrapHelpUnitUnit.DECIMETER_TO_FEET);
					currentBicycleLaneWidth = (float)(currentBicycleLaneWidth * GrapHelpUnitUnit.DECIMETER_TO_FEET);
					currentParkingWidth = (float)(currentParkingWidth * GrapHelpUnitUnit.DECIMETER_TO_FEET);
					pavedShoulderWidth = (float)(pavedShoulderWidth * GrapHelpUnitUnit.DECIMETER_TO_FEET);
				}

				// With a curb, 1.5 is taken off the paved shoulder and the result is floored at 0,
				// e.g. 4.0 → 2.5 and 1.0 → 0.
				if (currentBicycleLane.mCurbIsPresent)
				{
					Ws1 = (float)Math.Max(pavedShoulderWidth - 1.5, 0);
				}
				else
				{
					Ws1 = pavedShoulderWidth;
				}

				// The striped parking width joins Wv only when the on-street parking flag is off.
				if (currentBicycleLane.mOnStreetParking)
				{
					Wv = widthData + currentBicycleLaneWidth + Ws1;
				}
				else
				{
					Wv = widthData + currentBicycleLaneWidth + Ws1 + currentParkingWidth;
				}

				// A wider cross street raises the score and a wider Wv lowers it.
				ws = 0.0153F * crossStreetWidth - 0.2144F * Wv;
				// Exit volume and lane count are read again here and written to the slot,
				// overwriting what ReadBikeLaneParameters loaded.
				totalFlowRate = currentApproach.ApproachExitVolume(true);
				currentBicycleLane.mVehTotalFlowRate = totalFlowRate;
				epsilonIndex = laneGroup.mLaneGroupLanesNumber;
				currentBicycleLane.mThroughLanesNumber = epsilonIndex;
				flowPowerRate = 0.0066F * totalFlowRate / (4 * epsilonIndex);
				// Example: cross street 48, Wv 17, and 800 vehicles over 2 lanes give ws = 0.7344
				// − 3.6448 = −2.9104. The flow term is 0.0066·800/8 = 0.66, so the score is 1.882
				// and the LOS is 'B'.
				bicycleLOSIndex = 4.1324F + ws + flowPowerRate;
				currentBicycleLane.mBicycleLOSScore = bicycleLOSIndex;
				currentBicycleLane.mBicycleLOS = ScoreToBicycleLOS(bicycleLOSIndex).ToString();
			}

			return true;
		}

		/// <summary>
		/// Copies one slot back into its approach, keyed by the approach id. The flow rate and
		/// widths are cast to ushort.
		/// </summary>
		public void WriteBikeLaneParameters(TCApproach approach)
		{
			if (approach == null)
			{
				return;
			}

			int approachNumber = 0;
			var isMetric = ((TCNetwork)approach.mApproachNet).mIsMetric;

			approachNumber = approach.mApproachId;

			ref HCM7th_Signal_BicycleLane bicycleLane = ref this.mBicycleLanes[approachNumber];

			approach.approachScenario.mBicycleFlowRate = (ushort)bicycleLane.mBicycleFlowRate;
			if (isMetric)
			{
				approach.approachScenario.mBicycleLaneWidth = (ushort)Math.Round(
				Convert.ToDouble(GrapHelpUnitUnit.DECIMETER_TO_FEET * bicycleLane.mBicycleLaneWidth),
				MidpointRounding.AwayFromZero);
				approach.approachScenario.mStripedParkingWidth = (ushort)Math.Round(
				Convert.ToDouble(GrapHelpUnitUnit.DECIMETER_TO_FEET * bicycleLane.mStripedParkingWidth),
				MidpointRounding.AwayFromZero);
				approach.approachScenario.mBicyclePavedShoulderWidth = (ushort)Math.Round(
				Convert.ToDouble(GrapHelpUnitUnit.DECIMETER_TO_FEET * bicycleLane.mPavedShoulderWidth),
				MidpointRounding.AwayFromZero);
			}
			else
			{
				approach.approachScenario.mBicycleLaneWidth = (ushort)bicycleLane.mBicycleLaneWidth;
				approach.approachScenario.mStripedParkingWidth = (ushort)bicycleLane.mStripedParkingWidth;
				approach.approachScenario.mBicyclePavedShoulderWidth = (ushort)bicycleLane.mPavedShoulderWidth;
			}

			approach.SetApproachFlag(SIM_ApproachFlagEnum.AF_CURBE_IS_PRESENT, bicycleLane.mCurbIsPresent);
			approach.SetApproachFlag(SIM_ApproachFlagEnum.AF_BIKE_VEHICLE_PARKED, bicycleLane.mOnStreetParking);

			// Only an overridden cross-street width is saved; otherwise 0 is stored.
			// ReadBikeParameters reads 0 as a request to compute the default with
			// GetCrossStreetWidth.
			if (DataIsOverridden(bicycleLane.mCrossStreetWidth))
			{
				if (isMetric)
				{
					approach.mBicycleCrossStreetWidth = (ushort)Math.Round(
						Convert.ToDouble(OverridableToInt(bicycleLane.mCrossStreetWidth) * GrapHelpUnitUnit.DECIMETER_TO_FEET),
						MidpointRounding.AwayFromZero);
				}
				else
				{
					approach.mBicycleCrossStreetWidth = (ushort)OverridableToInt(bicycleLane.mCrossStreetWidth);
				}
			}
			else
			{
				approach.mBicycleCrossStreetWidth = 0;
			}
		}

		/// <summary>
		/// Loads the node-level and per-approach bicycle inputs into this object, ready for
		/// CalculateHCMBicycle. It returns false only for a null node.
		/// </summary>
		public bool ReadBikeParameters(TCSignal node)
		{
			TCApproach approach;

			if (node == null)
			{
				return false;
			}

			var isMetric = ((TCNetwork)node.mNodeNet).mIsMetric;

			ReadBikeNodeParameters(node);

			for (int approachIndex = 1; approachIndex <= 9; approachIndex++)
			{
				approach = node.GetApproach(approachIndex);
				if (approach == null)
				{
					continue;
				}

				ReadBikeLaneParameters(approach);

				// A nonzero stored cross-street width becomes an overridden value, converted for
				// metric networks. Zero yields the GetCrossStreetWidth result as a plain,
				// non-overridden value.
				if (approach.mBicycleCrossStreetWidth != 0)
				{
					if (isMetric)
					{
						this.mBicycleLanes[approachIndex].mCrossStreetWidth =
							OverrideData((int)Math.Round((approach.mBicycleCrossStreetWidth / GrapHelpUnitUnit.DECIMETER_TO_FEET)
								, MidpointRounding.AwayFromZero));
					}
					else
					{
						this.mBicycleLanes[approachIndex].mCrossStreetWidth =
							OverrideData(approach.mBicycleCrossStreetWidth);
					}
				}
				else
				{
					this.mBicycleLanes[approachIndex].mCrossStreetWidth =
						IntToOverridable(GetCrossStreetWidth(node, approachIndex));
				}
			}

			return true;
		}

		public void ReadBikeNodeParameters(TCSignal node)
		{
			if (node.nodeScenario.mNodeBicyclesSaturationFlowRate == 0)
			{
				this.mBicyclesSaturationFlowRate = IntToOverridable(HCM_CommonConstantsBase.HCM_DEFAULT_BICYCLE_SATURATION_FLOW_RATE);
			}
			else
			{
				this.mBicyclesSaturationFlowRate = OverrideData(node.nodeScenario.mNodeBicyclesSaturationFlowRate);
			}
		}

		/// <summary>
		/// Writes 0 when the saturation flow is not overridden, so the next read falls back to the
		/// default. The node is saved for undo, updated and marked with a bicycle change only when
		/// the stored value differs.
		/// </summary>
		public void WriteBikeNodeParameters(TCNode node)
		{
			int bicyclesSaturationFlowRate = 0;

			if (DataIsOverridden(this.mBicyclesSaturationFlowRate))
			{
				bicyclesSaturationFlowRate = OverridableToInt(this.mBicyclesSaturationFlowRate);
			}

			if (node.nodeScenario.mNodeBicyclesSaturationFlowRate != bicyclesSaturationFlowRate)
			{
				node.SaveForUndo();
				node.nodeScenario.mNodeBicyclesSaturationFlowRate = (ushort)bicyclesSaturationFlowRate;
				node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>() { ChangeEnumsSetEnum.NODE_CHANGE_BICYCLE });
			}
		}
	}
}
