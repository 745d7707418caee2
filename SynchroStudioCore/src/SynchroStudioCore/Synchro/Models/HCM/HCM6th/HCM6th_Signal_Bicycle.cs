/*
 * Computes bicycle results for each approach of a signalized node: capacity, uniform delay, a
 * compliance text, a level-of-service score and its letter. ReadBikeParameters must run first. It
 * sets the shared saturation flow rate and, through ReadBikeLaneParameters, fills mBicycleLanes
 * with each approach's flow, green, lane count, widths, flags and cross-street width.
 * CalculateHCMBicycle then clears earlier results and derives capacity and delay from the cycle
 * and effective green. It builds the score from widths and outbound volume.
 * WriteBikeLaneParameters copies edited lane inputs back to an approach, converting metric widths
 * the opposite way.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;
using SynchroStudioCore.Synchro.Structs;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th
{
    public partial class HCM6th_Signal_Bicycle : HCM_BicycleBase
    {
        public HCM6th_Signal_Bicycle()
        {
        }

        /// <summary>
        /// Shared by every approach in the capacity formula. ReadBikeParameters sets it: the node's
        /// own value is used as overridden data, or the library default is used when the node
        /// stores 0.
        /// </summary>
        public Overridable mBicyclesSaturationFlowRate;
        /// <summary>
        /// Indexed directly by approach id. The loops here only touch entries 1 to 9, so entry 0 is
        /// never read or cleared, and an id of 10 or more would be out of range.
        /// </summary>
        public HCM6th_Signal_BicycleLane[] mBicycleLanes = new HCM6th_Signal_BicycleLane[10];

        /// <summary>
        /// Fills one lane entry from the network. Widths are stored at ten times their unit value.
        /// In metric networks they are also divided by DECIMETER_TO_FEET, so the approach scenario
        /// keeps the feet-based figure while the lane holds the network's own unit.
        /// </summary>
        private void ReadBikeLaneParameters(TCApproach approach)
        {
            int id;
            DelayInfo zDelay = new DelayInfo();
            DirectionEnum eDir = DirectionEnum.LN_NONE;

            bool isMetric = approach.mApproachNet.mIsMetric;
            if (approach == null) return;
            id = approach.mApproachId;
            eDir = approach.FindMainDirection();
            // An approach with no main direction, or no lane group in that direction, leaves its
            // lane entry unchanged.
            if (eDir == DirectionEnum.LN_NONE) return;
            TSLaneGroup zLaneGroup = (TSLaneGroup) approach.lngrps[(int) eDir];
            if (zLaneGroup == null) return;

            ref var targetLane = ref mBicycleLanes[id];

            // Read values from netowrk
            zLaneGroup.CalcVCRatioAct(ref zDelay);
            // Stored at the scale of gr10, which is ten times the value CalculateHCMBicycle uses
            // as effective green.
            targetLane.mBicycleEffGreenTime = (int) Math.Round(zDelay.gr10, 0, MidpointRounding.AwayFromZero);
            targetLane.mBicycleFlowRate = approach.approachScenario.mBicycleFlowRate;
            targetLane.mVehTotalFlowRate = approach.ApproachExitVolume(true);
            targetLane.mThroughLanesNumber = zLaneGroup.mLaneGroupLanesNumber;

            if (isMetric)
            {
                // Both branches scale the lane-group width by 10 without any unit conversion,
                // unlike the three scenario widths below.
                targetLane.mThroughLaneWidth = zLaneGroup.mLaneWidth * 10;
                targetLane.mBicycleLaneWidth = (int) Math.Round(
                    approach.approachScenario.mBicycleLaneWidth /
                    GrapHelpUnitUnit.DECIMETER_TO_FEET,
                    MidpointRounding.AwayFromZero);
                targetLane.mStripedParkingWidth = (int) Math.Round(
                    approach.approachScenario.mStripedParkingWidth /
                    GrapHelpUnitUnit.DECIMETER_TO_FEET,
                    MidpointRounding.AwayFromZero);
                targetLane.mPavedShoulderWidth = (int) Math.Round(
                    approach.approachScenario
                        .mBicyclePavedShoulderWidth /
                    GrapHelpUnitUnit.DECIMETER_TO_FEET,
                    MidpointRounding.AwayFromZero);
            }
            else
            {
                targetLane.mThroughLaneWidth = zLaneGroup.mLaneWidth * 10;
                targetLane.mBicycleLaneWidth =
                    approach.approachScenario.mBicycleLaneWidth;
                targetLane.mStripedParkingWidth =
                    approach.approachScenario.mStripedParkingWidth;
                targetLane.mPavedShoulderWidth =
                    approach.approachScenario
                        .mBicyclePavedShoulderWidth;
            }
            targetLane.mCurbIsPresent = approach.GetApproachFlag(
                SIM_ApproachFlagEnum.AF_CURBE_IS_PRESENT);
            targetLane.mOnStreetParking = approach.GetApproachFlag(
                SIM_ApproachFlagEnum.AF_BIKE_VEHICLE_PARKED);
        }

        /// <summary>
        /// Maps the score to a letter using half-point bands, with each upper bound inclusive: 5.5
        /// exactly gives E and 1.5 gives A. A score of 0 or below, or NaN (every comparison fails),
        /// leaves '-'.
        /// </summary>
        private char ScoreToBicycleLOS(float score)
        {
            char cResult = '-';

            if (score > 5.5)
                cResult = 'F';
            else if (score > 4.5)
                cResult = 'E';
            else if (score > 3.5)
                cResult = 'D';
            else if (score > 2.5)
                cResult = 'C';
            else if (score > 1.5)
                cResult = 'B';
            else if (score > 0)
                cResult = 'A';

            return cResult;
        }

        /// <summary>
        /// Resets the computed outputs for approaches 1 to 9, but not the inputs, so a
        /// recalculation starts from empty results. Approaches skipped later keep these zero or
        /// empty values.
        /// </summary>
        private void ClearHCM6thBicycleResults(
            TCSignal node)
        {
            if (node == null) return;
            for (int j = 1; j <= 9; ++j)
            {
                ref var targetLane = ref mBicycleLanes[j];
                targetLane.mBicycleLaneCapacity = 0;
                targetLane.mBicycleDelay = 0;
                targetLane.mBicycleCompliance = string.Empty;
                targetLane.mBicycleLOSScore = 0;
                targetLane.mBicycleLOS = string.Empty;
            }
        }

        /// <summary>
        /// Returns false for a null node or a zero cycle, and true otherwise, even when every
        /// approach is skipped. The lane inputs must already be filled by ReadBikeParameters.
        /// </summary>
        public override bool CalculateHCMBicycle(TCSignal node)
        {
            DirectionEnum eDir = DirectionEnum.LN_NONE;
            float fCycle = 0;
            float nBicycleCapacity = 0f;
            float nUniformDelay = 0f;
            int nBicyclesFlowRate = 0;
            float nBicycleLOSScore;
            DelayInfo zDelay = new DelayInfo();

            float a, d;
            float nBicyclesVehPerHour_SaturationFlowRate = 0f;

            // Will skip if node == null
            if (node == null) return false;

            // Clear any hcm6th bicycle on this node first
            ClearHCM6thBicycleResults(node);

            // The stored cycle is divided by 10, so 900 becomes 90.
            fCycle = node.GetTimePlan().timePlanScenario.mTimePlanCycle /
                     10f;
            // The test truncates, so a cycle below 1 after scaling, such as a stored 5 giving 0.5,
            // also ends the calculation. Results have already been cleared at that point.
            if ((int) fCycle == 0) return false;

            nBicyclesVehPerHour_SaturationFlowRate =
                GrapHelpUnitUnit.OverridableToInt(this.mBicyclesSaturationFlowRate);

            for (int j = 1; j <= 9; ++j)
            {
                if (node.mApproachs[j] != null)
                {
                    var approach = node.mApproachs[j];
                    ref var targetLane = ref this.mBicycleLanes[j];

                    eDir = approach.FindMainDirection();
                    if (eDir != DirectionEnum.LN_NONE)
                    {
                        TSLaneGroup zLaneGroup =
                            (TSLaneGroup) approach.lngrps[
                                (int) eDir];
                        if (zLaneGroup != null)
                        {
                            zLaneGroup.CalcVCRatioAct(ref zDelay);
                            // The effective green used in the formulas is gr10 divided by 10, for
                            // example 300 giving 30.
                            a = (float) (zDelay.gr10 / 10.0);
                            targetLane.mBicycleEffGreenTime = 
                                (int) Math.Round(zDelay.gr10, 0,
                                    MidpointRounding.AwayFromZero);

                            // Capacity is the saturation flow times the green share. With 2000, a
                            // green of 30 and a cycle of 90, it is 2000 × 30 / 90 ≈ 666.7, stored
                            // as 667.
                            nBicycleCapacity 
                                = nBicyclesVehPerHour_SaturationFlowRate * a /
                                  fCycle;
                            targetLane.mBicycleLaneCapacity =
                                (int) Math.Round(
                                    Convert.ToDouble(nBicycleCapacity), 0,
                                    MidpointRounding.AwayFromZero);

                            // A zero capacity, from zero green or zero saturation flow, skips
                            // delay and score. This avoids dividing by it, and those results stay
                            // cleared.
                            if (!(nBicycleCapacity == 0f))
                            {
                                nBicyclesFlowRate = this.mBicycleLanes[j]
                                    .mBicycleFlowRate;
                                // Uniform delay is 0.5·C·(1−g/C)² / (1 − min(v/c, 1)·g/C). Flow
                                // 100 against capacity 666.7 gives v/c 0.15, so 0.5·90·0.444 / (1
                                // − 0.15·0.333) = 20 / 0.95 ≈ 21.05. Capping v/c at 1 keeps the
                                // denominator at or above 1 − g/C.
                                nUniformDelay =
                                    (0.5f * fCycle * (1f - (a / fCycle)) *
                                     (1f - (a / fCycle)))
                                    / (1f - (Math.Min(
                                        (nBicyclesFlowRate /
                                         nBicycleCapacity), 1f) * (a / fCycle)));
                                targetLane.mBicycleDelay = nUniformDelay;
                                targetLane.mBicycleCompliance =
                                    this.BikeComplianceByDelay(
                                        nUniformDelay);

                                 // Cross-street width comes from ReadBikeParameters, either as an
                                 // override or as a value from GetCrossStreetWidth.
                                 d = GrapHelpUnitUnit.OverridableToInt(
                                         targetLane.mCrossStreetWidth) / 10.0f;
                                float nCrossStreetWidth;

                                float nExtraBoundedFeetBellowThreshold;

                                float nTotalActiveApproachWidth;

                                float nD2;

                                float nActiveApproachWidth =
                                    targetLane.mThroughLaneWidth / 10.0f;
                                float f2 =
                                    targetLane.mBicycleLaneWidth / 10.0f;
                                float e =
                                    targetLane.mStripedParkingWidth / 10.0f;
                                float h = targetLane.mPavedShoulderWidth / 10.0f;

                                // All widths are converted back to feet for metric networks,
                                // undoing the division done while reading, because the score
                                // coefficients are applied to these values.
                                if (node.mNodeNet.mIsMetric)
                                {
                                    d = (float) (d *
                                                 GrapHelpUnitUnit
                                                     .DECIMETER_TO_FEET);
                                    nActiveApproachWidth = (float) (
                                        nActiveApproachWidth *
                                        GrapHelpUnitUnit.DECIMETER_TO_FEET);
                                    f2 = (float) (f2 *
                                                  GrapHelpUnitUnit
                                                      .DECIMETER_TO_FEET);
                                    e = (float) (e *
                                                 GrapHelpUnitUnit
                                                     .DECIMETER_TO_FEET);
                                    h = (float) (h *
                                                 GrapHelpUnitUnit
                                                     .DECIMETER_TO_FEET);
                                }

                                // With a curb present, only shoulder width beyond 1.5 counts. A
                                // shoulder of 4 adds 2.5, and one under 1.5 adds nothing.
                                if (targetLane.mCurbIsPresent)
                                    nExtraBoundedFeetBellowThreshold =
                                        (float) Math.Max((h - 1.5),
                                            0.0d);
                                else
                                    nExtraBoundedFeetBellowThreshold =
                                        h;

                                // The striped parking width is added only when the on-street
                                // parking flag is off.
                                if (targetLane.mOnStreetParking)
                                    nTotalActiveApproachWidth =
                                        nActiveApproachWidth + f2 +
                                        nExtraBoundedFeetBellowThreshold;
                                else
                                    nTotalActiveApproachWidth =
                                        nActiveApproachWidth + f2 +
                                        nExtraBoundedFeetBellowThreshold +
                                        e;

                                // Cross-street term: a 50-wide street and a total width of 17 give
                                // 0.765 − 3.6448 = −2.8798.
                                nCrossStreetWidth =
                                    0.0153f * d -
                                    0.2144f * nTotalActiveApproachWidth;

                                // Recomputed here and written back to the lane, replacing the
                                // value stored when the parameters were read.
                                int nVehsOutboundTotalFlowRate =
                                    approach.ApproachExitVolume(true);
                                targetLane.mVehTotalFlowRate =
                                    nVehsOutboundTotalFlowRate;

                                int nThroughLanesNumber =
                                    zLaneGroup.mLaneGroupLanesNumber;
                                targetLane.mThroughLanesNumber =
                                    nThroughLanesNumber;

                                // Volume term: 800 outbound over 2 lanes gives 0.0066 × 800 / 8 =
                                // 0.66. The division is in float, so zero lanes yields infinity,
                                // or NaN when the volume is also 0.
                                nD2 = 0.0066f *
                                           nVehsOutboundTotalFlowRate /
                                           (4 * nThroughLanesNumber);

                                // Continuing the example, 4.1324 − 2.8798 + 0.66 = 1.9126, which
                                // ScoreToBicycleLOS maps to B.
                                nBicycleLOSScore = 4.1324f + nCrossStreetWidth + nD2;
                                targetLane.mBicycleLOSScore = nBicycleLOSScore;
                                targetLane.mBicycleLOS =
                                    this.ScoreToBicycleLOS(nBicycleLOSScore)
                                        .ToString();
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Loads the node-level saturation flow and then each existing approach's lane inputs.
        /// Returns false only for a null node.
        /// </summary>
        public bool ReadBikeParameters(TCSignal node)
        {
            if (node == null) return false;
            bool isMetric = node.mNodeNet.mIsMetric;
            if (node.nodeScenario.mNodeBicyclesSaturationFlowRate ==
                0)
                this.mBicyclesSaturationFlowRate = GrapHelpUnitUnit
                    .IntToOverridable(HCM_CommonConstantsBase
                        .HCM_DEFAULT_BICYCLE_SATURATION_FLOW_RATE);
            else
                this.mBicyclesSaturationFlowRate =
                    GrapHelpUnitUnit.OverrideData(node
                        .nodeScenario
                        .mNodeBicyclesSaturationFlowRate);

            // Uses GetApproach, whereas CalculateHCMBicycle indexes mApproachs directly. Both
            // cover directions 1 to 9.
            for (int nApprochDirection = 1;
                nApprochDirection <= 9;
                ++nApprochDirection)
            {
                TCApproach zApproach =
                    node.GetApproach(nApprochDirection);
                if (zApproach == null) continue;

                this.ReadBikeLaneParameters(zApproach);
                // A nonzero stored width is treated as user-entered and marked overridden,
                // converted for metric networks like the other widths. Zero means none was
                // entered, so a computed value is used without the override mark.
                if (zApproach.mBicycleCrossStreetWidth != 0)
                {
                    if (isMetric)
                        this.mBicycleLanes[nApprochDirection]
                                .mCrossStreetWidth =
                            GrapHelpUnitUnit.OverrideData((int) Math.Round(
                                zApproach.mBicycleCrossStreetWidth /
                                GrapHelpUnitUnit.DECIMETER_TO_FEET,
                                MidpointRounding.AwayFromZero));
                    else
                        mBicycleLanes[nApprochDirection]
                                .mCrossStreetWidth =
                            GrapHelpUnitUnit.OverrideData(
                                zApproach.mBicycleCrossStreetWidth);
                }
                else
                {
                    mBicycleLanes[nApprochDirection]
                            .mCrossStreetWidth =
                        GrapHelpUnitUnit.IntToOverridable(
                            GetCrossStreetWidth(node,
                                nApprochDirection));
                }
            }

            return true;
        }

        /// <summary>
        /// Reverse of ReadBikeLaneParameters for the editable inputs. Metric widths are multiplied
        /// by DECIMETER_TO_FEET and rounded away from zero before being narrowed to ushort. The
        /// computed results are not written.
        /// </summary>
        public void WriteBikeLaneParameters(TCApproach approach)
        {
            if (approach == null) return;
            int id;

            bool isMetric = approach.mApproachNet.mIsMetric;
            id = approach.mApproachId;

            ref var targetLane = ref mBicycleLanes[id];
            approach.approachScenario.mBicycleFlowRate =
                (ushort)targetLane.mBicycleFlowRate;

            if (isMetric)
            {
                approach.approachScenario.mBicycleLaneWidth =
                    (ushort)Math.Round(Convert.ToDouble(
                        GrapHelpUnitUnit.DECIMETER_TO_FEET *
                        targetLane.mBicycleLaneWidth),
                            MidpointRounding.AwayFromZero);
                approach.approachScenario.mStripedParkingWidth =
                    (ushort)Math.Round(Convert.ToDouble(
                            GrapHelpUnitUnit.DECIMETER_TO_FEET *
                            targetLane.mStripedParkingWidth),
                        MidpointRounding.AwayFromZero);
                approach.approachScenario.mBicyclePavedShoulderWidth =
                    (ushort)Math.Round(Convert.ToDouble(
                            GrapHelpUnitUnit.DECIMETER_TO_FEET *
                            targetLane.mPavedShoulderWidth),
                        MidpointRounding.AwayFromZero);
            }
            else
            {
                approach.approachScenario.mBicycleLaneWidth =
                    (ushort)targetLane.mBicycleLaneWidth;
                approach.approachScenario.mStripedParkingWidth =
                    (ushort)targetLane.mStripedParkingWidth;
                approach.approachScenario.mBicyclePavedShoulderWidth =
                    (ushort)targetLane.mPavedShoulderWidth;
            }

            approach.SetApproachFlag(
                SIM_ApproachFlagEnum.AF_CURBE_IS_PRESENT,
                targetLane.mCurbIsPresent);
            approach.SetApproachFlag(
                SIM_ApproachFlagEnum.AF_BIKE_VEHICLE_PARKED,
                targetLane.mOnStreetParking);
            // Only an overridden cross-street width is saved. Otherwise 0 is written, and the next
            // ReadBikeParameters recomputes the width through GetCrossStreetWidth instead of
            // treating it as an override.
            if (GrapHelpUnitUnit.DataIsOverridden(
                    targetLane.mCrossStreetWidth))
                if (isMetric)
                    approach.mBicycleCrossStreetWidth =
                        (ushort)Math.Round(Convert.ToDouble(
                                GrapHelpUnitUnit.OverridableToInt(
                                    targetLane.mCrossStreetWidth) *
                                GrapHelpUnitUnit.DECIMETER_TO_FEET),
                            MidpointRounding.AwayFromZero);
                else
                    approach.mBicycleCrossStreetWidth =
                        (ushort)GrapHelpUnitUnit.OverridableToInt(
                            targetLane.mCrossStreetWidth);
            else
                approach.mBicycleCrossStreetWidth = 0;
        }
    }
}
