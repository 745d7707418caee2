/*
 * Holds the HCM 2010 bicycle inputs and results for a signal's approaches in mBicycleLanes, one
 * slot per approach id. For each approach it computes capacity, delay, compliance and a
 * level-of-service score. ReadBikeParameters fills the saturation flow rate and each approach's
 * inputs from the node, the approach scenario and the approach flags, dividing metric widths by
 * DECIMETER_TO_FEET. CalculateHCMBicycle must run after it, because it reads those stored inputs
 * back; it first clears the result fields, then works out each approach from its main-direction
 * lane group and the time plan cycle. WriteBikeLaneParameters copies one approach's edited inputs
 * back, undoing the metric conversion that reading applied.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs;
using SynchroStudioCore.Synchro.Structs;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM2010
{
    public partial class HCM2010_Signal_Bicycle : HCM_BicycleBase
    {
        /// <summary>
        /// Bicycle saturation flow rate per hour of green, set by ReadBikeParameters and read by
        /// CalculateHCMBicycle.
        /// </summary>
        public Overridable mBicyclesSaturationFlowRate;
        /// <summary>
        /// Indexed by approach id; the loops use slots 1 to 9, so approach ids must stay below 10.
        /// </summary>
        public HCM2010_Signal_BicycleLane[] mBicycleLanes = new HCM2010_Signal_BicycleLane[10];

        public HCM2010_Signal_Bicycle()
        {
        }

        /// <summary>
        /// Returns false for a null node, otherwise true. A scenario saturation flow rate of 0
        /// selects HCM_DEFAULT_BICYCLE_SATURATION_FLOW_RATE instead.
        /// </summary>
        public Boolean ReadBikeParameters(TCSignal node)
        {
            if (node == null)
            {
                return false;
            }
            Boolean isMetric = (node.mNodeNet as TCNetwork).mIsMetric;
            if (node.nodeScenario.mNodeBicyclesSaturationFlowRate == 0)
                mBicyclesSaturationFlowRate = GrapHelpUnitUnit.IntToOverridable(HCM_CommonConstantsBase.HCM_DEFAULT_BICYCLE_SATURATION_FLOW_RATE);
            else
                mBicyclesSaturationFlowRate = GrapHelpUnitUnit.OverrideData(node.nodeScenario.mNodeBicyclesSaturationFlowRate);

            for (int i = 1; i <= 9; ++i)
            {
                TCApproach approach = node.GetApproach(i);

                // Missing approaches leave their slots as they were.
                if (approach != null)
                {
                    ReadBikeLaneParameters(approach);
                    // A nonzero stored cross-street width is used as given. In metric networks it
                    // is divided by DECIMETER_TO_FEET and rounded half away from zero, the inverse
                    // of what WriteBikeLaneParameters applies.
                    if (approach.mBicycleCrossStreetWidth != 0)
                    {
                        if (isMetric)
                        {
                            this.mBicycleLanes[i].mCrossStreetWidth = GrapHelpUnitUnit.OverrideData((int)Math.Round((approach.mBicycleCrossStreetWidth / GrapHelpUnitUnit.DECIMETER_TO_FEET), MidpointRounding.AwayFromZero));
                        }
                        else
                        {
                            this.mBicycleLanes[i].mCrossStreetWidth = GrapHelpUnitUnit.OverrideData(approach.mBicycleCrossStreetWidth);
                        }
                    }
                    else
                    {
                        // A stored 0 means no width was given, so one is taken from
                        // GetCrossStreetWidth and stored through IntToOverridable, whereas a given
                        // width goes through OverrideData.
                        Int32 width = GetCrossStreetWidth(node, i);
                        this.mBicycleLanes[i].mCrossStreetWidth = GrapHelpUnitUnit.IntToOverridable(width);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Fills the slot chosen by mApproachId from the approach's main-direction lane group and
        /// scenario. An approach with no main direction, or no lane group in that direction, keeps
        /// its earlier slot values.
        /// </summary>
        private void ReadBikeLaneParameters(TCApproach approach)
        {
            int approachId;
            DelayInfo delay_info; delay_info = new DelayInfo();
            DirectionEnum directionFoundForApproach = DirectionEnum.LN_NONE;
            Boolean isMetric = (approach.mApproachNet as TCNetwork).mIsMetric;
            if (approach == null)
            {
                return;
            }
            approachId = approach.mApproachId;
            directionFoundForApproach = approach.FindMainDirection();
            if (directionFoundForApproach == DirectionEnum.LN_NONE)
            {
                return;
            }
            TSLaneGroup thruLaneGroup = approach.lngrps[(Int32)directionFoundForApproach] as TSLaneGroup;
            if (thruLaneGroup == null)
            {
                return;
            }
            ref HCM2010_Signal_BicycleLane bike_lane = ref this.mBicycleLanes[approachId];
            thruLaneGroup.CalcVCRatioAct(ref delay_info); // calculate effective GreenTime in seconds, i.e. yellow plus all red
            // Stores the rounded gr10 value; CalculateHCMBicycle divides gr10 by 10 to get
            // seconds.
            bike_lane.mBicycleEffGreenTime = (Int32)Math.Round(delay_info.gr10, 0, MidpointRounding.AwayFromZero);
            bike_lane.mBicycleFlowRate = approach.approachScenario.mBicycleFlowRate; //vph
            bike_lane.mVehTotalFlowRate = approach.ApproachExitVolume(true); //vph
            bike_lane.mThroughLanesNumber = thruLaneGroup.mLaneGroupLanesNumber;
            if (isMetric)
            {
                // Lane width is multiplied by 10 in both unit modes.
                bike_lane.mThroughLaneWidth = thruLaneGroup.mLaneWidth * 10;
            }
            else
            {
                bike_lane.mThroughLaneWidth = thruLaneGroup.mLaneWidth * 10;
            }
            if (isMetric)
            {
                // Metric bike lane and shoulder widths are divided by DECIMETER_TO_FEET and
                // rounded half away from zero; WriteBikeLaneParameters multiplies them back.
                bike_lane.mBicycleLaneWidth = (Int32)Math.Round((approach.approachScenario.mBicycleLaneWidth / GrapHelpUnitUnit.DECIMETER_TO_FEET), MidpointRounding.AwayFromZero);
                bike_lane.mPavedShoulderWidth = (Int32)Math.Round((approach.approachScenario.mBicyclePavedShoulderWidth / GrapHelpUnitUnit.DECIMETER_TO_FEET), MidpointRounding.AwayFromZero);
            }
            else
            {
                bike_lane.mBicycleLaneWidth = approach.approachScenario.mBicycleLaneWidth;
                bike_lane.mPavedShoulderWidth = approach.approachScenario.mBicyclePavedShoulderWidth;
            }
            // These flags decide, in CalculateHCMBicycle, how much shoulder counts and whether it
            // enters the total width.
            bike_lane.mCurbIsPresent = approach.GetApproachFlag(SIM_ApproachFlagEnum.AF_CURBE_IS_PRESENT);
            bike_lane.mOnStreetParking = approach.GetApproachFlag(SIM_ApproachFlagEnum.AF_BIKE_VEHICLE_PARKED);
        }

        /// <summary>
        /// Upper bounds are inclusive: A covers (0, 2.0], B (2.0, 2.75], C (2.75, 3.5], D (3.5,
        /// 4.25], E (4.25, 5.0], and F anything above. A score of 0 or less returns '-'. For
        /// example, 3.0 gives C and exactly 5.0 gives E.
        /// </summary>
        private Char ScoreToBicycleLOS(Single score)
        {
            Char rc = '-';
            if (score > 5.0f)
            {
                rc = 'F';
            }
            else if (score > 4.25f)
            {
                rc = 'E';
            }
            else if (score > 3.5f)
            {
                rc = 'D';
            }
            else if (score > 2.75f)
            {
                rc = 'C';
            }
            else if (score > 2.0f)
            {
                rc = 'B';
            }
            else if (score > 0.0f)
            {
                rc = 'A';
            }
            return rc;
        }

        /// <summary>
        /// Resets only the result fields of slots 1 to 9 and keeps the inputs read by
        /// ReadBikeParameters; the node is only checked for null.
        /// </summary>
        private void ClearHCM2010BicycleResults(TCSignal node)
        {
            if (node == null)
            {
                return;
            }
            for (Int32 i = 1; i <= 9; ++i)
            {
                ref HCM2010_Signal_BicycleLane bike_lane = ref this.mBicycleLanes[i];
                bike_lane.mBicycleLaneCapacity = 0;
                bike_lane.mBicycleDelay = 0.0f;
                bike_lane.mBicycleCompliance = String.Empty;
                bike_lane.mBicycleLOSScore = 0.0f;
                bike_lane.mBicycleLOS = String.Empty;
            }
        }

        /*Unit hypothesis: 
         * All distances in this function are working in feets (10th of decimeters)
         * and are recalculated to feets out of meters w
         */
        public override Boolean CalculateHCMBicycle(TCSignal node)
        {
            // Returns false for a null node or a period of 0, else true; results are filled only
            // for approaches with a main-direction lane group. The locals are reused from one
            // approach to the next.
            DirectionEnum directionFoundForApproach = DirectionEnum.LN_NONE;
            TSLaneGroup thruLaneGroup;
            TCApproach approach;
            Single period = 0.0f; //seconds, i.e. total period.
            Single saturation_flow_rate = 0.0f; //vphg
            Single lane_saturation_flow_rate = 0.0f; //vphg
            Int32 bike_flow_rate = 0; //vph
            Single normalized_delay = 0.0f; //dimensionless. 
            DelayInfo delay_info; delay_info = new DelayInfo();
            Single effective_green_time = 0.0f;//seconds
            Single width_adjustment = 0.0f;
            Single volume_adjustment = 0.0f;
            int lanes = 0;
            int flow = 0;
            Single roadway_feet = 0.0f;
            Single width_feet = 0.0f;
            Single bike_feet = 0.0f;
            Single shoulder_feet = 0.0f;
            Single island_feet = 0.0f;
            Single width_conflict_feet = 0.0f;
            Single score = 0.0f;

            if (node == null)
            {
                return false;
            }

            this.ClearHCM2010BicycleResults(node); // Bicycle LOS only
            // The cycle is divided by 10 and rounded half away from zero, e.g. 905 becomes 90.5
            // and then 91.
            period = (Single)(Math.Round((node.GetTimePlan().timePlanScenario.mTimePlanCycle / 10.0), MidpointRounding.AwayFromZero));
            // Every ratio below divides by the period, so a zero period stops the calculation.
            if ((Int32)period == 0)
            {
                return false;
            }
            saturation_flow_rate = GrapHelpUnitUnit.OverridableToInt(this.mBicyclesSaturationFlowRate); //vphg
                                                                                                        //Loop over approaches
            for (Int32 i = 1; i <= 9; ++i)
            {
                // Reads node.mApproachs directly and uses slot inputs stored earlier by
                // ReadBikeParameters.
                if (node.mApproachs[i] != null)
                {
                    approach = node.mApproachs[i];
                    ref HCM2010_Signal_BicycleLane bike_lane = ref this.mBicycleLanes[i];
                    directionFoundForApproach = approach.FindMainDirection();
                    if (directionFoundForApproach != DirectionEnum.LN_NONE)
                    {
                        thruLaneGroup = approach.lngrps[(Int32)directionFoundForApproach] as TSLaneGroup;
                        if (thruLaneGroup != null)
                        {
                            thruLaneGroup.CalcVCRatioAct(ref delay_info); // calculate effective GreenTime in seconds, i.e. yellow plus all red
                            // Effective green g in seconds.
                            effective_green_time = (Single)(delay_info.gr10 / 10.0);
                            bike_lane.mBicycleEffGreenTime = (Int32)Math.Round(delay_info.gr10, 0, MidpointRounding.AwayFromZero);
                            // Capacity c = s·g/C; for s = 2000, g = 36 and C = 90 this gives 800.
                            lane_saturation_flow_rate = (saturation_flow_rate * effective_green_time) / period; //vphg
                            bike_lane.mBicycleLaneCapacity = (Int32)Math.Round(Convert.ToDouble(lane_saturation_flow_rate), MidpointRounding.AwayFromZero);
                            // With zero capacity only green time and capacity are stored; delay,
                            // compliance and score keep their cleared values.
                            if (lane_saturation_flow_rate != 0)
                            {
                                bike_flow_rate = this.mBicycleLanes[i].mBicycleFlowRate; //vphg
                                // Delay d = 0.5·C·(1 − g/C)² / (1 − min(v/c, 1)·g/C), with the
                                // integer flow promoted to float. With C = 90, g = 36, v = 200 and
                                // c = 800: 0.5·90·0.36 = 16.2, divided by 1 − 0.25·0.4 = 0.9,
                                // gives 18.0 s. Capping v/c at 1 keeps the denominator at least 1
                                // − g/C.
                                normalized_delay = (0.5f * period * (1 - (effective_green_time / period)) * (1 - (effective_green_time / period)))
                                            / (1 - (Math.Min(bike_flow_rate / lane_saturation_flow_rate, 1)) * effective_green_time / period);
                                bike_lane.mBicycleDelay = normalized_delay;
                                bike_lane.mBicycleCompliance = this.BikeComplianceByDelay(normalized_delay);

                                width_conflict_feet = GrapHelpUnitUnit.OverridableToInt(bike_lane.mCrossStreetWidth) / 10.0f; //because all conflicting approach distances are calculated in feets and then recalculated to meters (but input is in dm)
                                roadway_feet = bike_lane.mThroughLaneWidth / 10.0f; // this value is input in decimieters, HCM metric uses meters for dimensions
                                shoulder_feet = bike_lane.mPavedShoulderWidth / 10.0f; // this value is input in decimieters, HCM metric uses meters for dimensions
                                bike_feet = bike_lane.mBicycleLaneWidth / 10.0f; // this value is input in decimieters, HCM metric uses meters for dimensions
                                // All four widths are first divided by 10; in metric networks they
                                // are then scaled by DECIMETER_TO_FEET so that the score
                                // coefficients below work in feet.
                                if ((node.mNodeNet as TCNetwork).mIsMetric)
                                {
                                    width_conflict_feet = (Single)(width_conflict_feet * GrapHelpUnitUnit.DECIMETER_TO_FEET);
                                    roadway_feet = (Single)(roadway_feet * GrapHelpUnitUnit.DECIMETER_TO_FEET);
                                    bike_feet = (Single)(bike_feet * GrapHelpUnitUnit.DECIMETER_TO_FEET);
                                    shoulder_feet = (Single)(shoulder_feet * GrapHelpUnitUnit.DECIMETER_TO_FEET);
                                }
                                // With a curb, 1.5 ft of shoulder is not counted, floored at 0, so
                                // a 4 ft shoulder leaves 2.5 ft; without a curb the whole shoulder
                                // counts.
                                if (bike_lane.mCurbIsPresent)
                                {
                                    island_feet = (Single)(Math.Max(shoulder_feet - 1.5f, 0)); // in feets Max(Shoulder_feet – 1.5 ft, 0)
                                }
                                else
                                {
                                    island_feet = shoulder_feet;
                                }
                                // On-street parking drops the shoulder from the total width.
                                if (bike_lane.mOnStreetParking)
                                {
                                    width_feet = roadway_feet + bike_feet;
                                }
                                else
                                {
                                    width_feet = roadway_feet + bike_feet + island_feet;
                                }
                                // Width term 0.0153·Wcd − 0.2144·Wt: with a 40 ft cross street and
                                // a 17 ft total width, 0.612 − 3.6448 = −3.0328.
                                width_adjustment = 0.0153f * width_conflict_feet - 0.2144f * width_feet;
                                flow = approach.ApproachExitVolume(true);
                                bike_lane.mVehTotalFlowRate = flow;
                                lanes = thruLaneGroup.mLaneGroupLanesNumber;
                                bike_lane.mThroughLanesNumber = lanes;
                                // The exit volume is spread over four times the through lane
                                // count: 800 vph on 2 lanes gives 0.0066·800/8 = 0.66.
                                volume_adjustment = 0.0066f * flow / (4 * lanes);
                                // With the examples above, 4.1324 − 3.0328 + 0.66 = 1.7596, which
                                // maps to level A.
                                score = 4.1324f + width_adjustment + volume_adjustment;   // final LOS score 
                                bike_lane.mBicycleLOSScore = score;
                                bike_lane.mBicycleLOS = this.ScoreToBicycleLOS(score).ToString();
                            }
                        }
                    }
                }
            }

            return true;
        }


        /// <summary>
        /// Copies one approach's slot back to the approach and its scenario, casting to UInt16; a
        /// null approach does nothing. Metric widths are multiplied by DECIMETER_TO_FEET and
        /// rounded half away from zero, undoing the division done when reading.
        /// </summary>
        public void WriteBikeLaneParameters(TCApproach approach)
        {
            if (approach == null)
            {
                return;
            }
            Int32 approachId;
            Boolean isMetric = (approach.mApproachNet as TCNetwork).mIsMetric;
            approachId = approach.mApproachId;
            HCM2010_Signal_BicycleLane bike_lane = this.mBicycleLanes[approachId];
            approach.approachScenario.mBicycleFlowRate = (UInt16)bike_lane.mBicycleFlowRate;
            if (isMetric)
            {
                approach.approachScenario.mBicycleLaneWidth = (UInt16)(Math.Round(Convert.ToDouble(GrapHelpUnitUnit.DECIMETER_TO_FEET * bike_lane.mBicycleLaneWidth), MidpointRounding.AwayFromZero));
                approach.approachScenario.mBicyclePavedShoulderWidth = (UInt16)(Math.Round(Convert.ToDouble(GrapHelpUnitUnit.DECIMETER_TO_FEET * bike_lane.mPavedShoulderWidth), MidpointRounding.AwayFromZero));
            }
            else
            {
                approach.approachScenario.mBicycleLaneWidth = (UInt16)bike_lane.mBicycleLaneWidth;
                approach.approachScenario.mBicyclePavedShoulderWidth = (UInt16)bike_lane.mPavedShoulderWidth;
            }
            approach.SetApproachFlag(SIM_ApproachFlagEnum.AF_CURBE_IS_PRESENT, bike_lane.mCurbIsPresent);
            approach.SetApproachFlag(SIM_ApproachFlagEnum.AF_BIKE_VEHICLE_PARKED, bike_lane.mOnStreetParking);
            // Only an overridden cross-street width is saved. Otherwise 0 is stored, which makes
            // ReadBikeParameters compute the width again with GetCrossStreetWidth.
            if (GrapHelpUnitUnit.DataIsOverridden(bike_lane.mCrossStreetWidth))
            {
                if (isMetric)
                {
                    approach.mBicycleCrossStreetWidth = (UInt16)(Math.Round(Convert.ToDouble(GrapHelpUnitUnit.OverridableToInt(bike_lane.mCrossStreetWidth) * GrapHelpUnitUnit.DECIMETER_TO_FEET), MidpointRounding.AwayFromZero));
                }
                else
                {
                    approach.mBicycleCrossStreetWidth = (UInt16)GrapHelpUnitUnit.OverridableToInt(bike_lane.mCrossStreetWidth);
                }
            }
            else
            {
                approach.mBicycleCrossStreetWidth = 0;
            }
        }
    }
}
