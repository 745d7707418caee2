/*
 * Loads crosswalk and corner inputs for one signalized node from its scenario data into an array
 * indexed by approach id, then computes pedestrian corner space, crosswalk circulation space,
 * delay, compliance and crosswalk score letters, and can write edited inputs back.
 * CalculateHCM2010Ped is the entry point: it clears earlier results, reads node and crosswalk
 * parameters, then for each present approach 1 to 9 combines cycle length, effective walk times,
 * pedestrian and turning-vehicle flows and geometry. Reading records each approach's right corner
 * as the left corner of the approach returned by NextCcwApproachId, so a corner's measures draw on
 * two crosswalks. On metric networks values are held in metric units and converted to feet for the
 * formulas. The write methods convert back, store 0 for several values that equal their calculated
 * default, and call SaveForUndo and flag NODE_CHANGE_PED for each field that differs.
 */
using System;
using AdditionalClasses;
using ApproachUnit;
using GrapHelpUnit;
using LinkUnit;
using NetManagerUnit;
using SignalUnit;
using SynchroStudio.Models.V12.Core;
using TCLinkUnit;
using TCNodeUnit;

using static GrapHelpUnit.GrapHelpUnitUnit;
using static NetManagerUnit.NetManagerUnitUnit;
using static SignalUnit.SignalUnitUnit;
using static TCLinkUnit.TCLinkUnitUnit;
using static TCNodeUnit.TCNodeUnitUnit;
using static HCM2010Ped.HCM2010PedUnit;




namespace HCM2010Ped
{
    /// <summary>
    /// Working state for one node at a time: every method reads or writes mCrosswalks and the
    /// pedestrian speed fields, so results stay here until the next CalculateHCM2010Ped clears
    /// them.
    /// </summary>
    public class SIM_HCM2010Ped
    {
        //-----------------
        // Members
        //-----------------
        public int mElderlyPedPercent;
        /// <summary>
        /// Read from the node scenario together with mElderlyPedPercent before
        /// SetDefaultAdjustedPedSpeed uses both; a value of 10 or more lowers the default speed.
        /// </summary>
        public int mUpgradeSlopePercent;
        /// <summary>
        /// Indexed by approach id; every loop here runs ids 1 to 9, so entry 0 is allocated but
        /// never read or computed.
        /// </summary>
        public HCM2010_SIM_Crosswalk[] mCrosswalks = new HCM2010_SIM_Crosswalk[10];

        // -------------------
        // Input data member
        // ------------------
        public SIM_Overridable mHCM2010PedSpeed;

        // -----------------
        // Public methods
        // -----------------
        public SIM_HCM2010Ped()
        {
            // Gives every entry, including the unused entry 0, the two waiting-area slots that
            // later methods index with 0, 1 or the corner id constants.
            for (int i = 0; i < mCrosswalks.Length; i++)
            {
                mCrosswalks[i].mWaitingAreas = new HCM2010_SIM_CrosswalkWaitingArea[2];
            }
        }

        /// <summary>
        /// Picks a phase for the crosswalk of app_id when the scenario stores none. It takes the
        /// approach id from NextCwApproachId, finds that approach's link and main direction, and
        /// returns the protected phase of that direction's lane group, or 0 when any step finds
        /// nothing.
        /// </summary>
        public int CalculateCrosswalkPhase(TSignalized node, int app_id)
        {
            int phase_number = 0;
            TLink link;
            TCApproach approach;
            GrapHelpUnit.DirectionEnum dir = GrapHelpUnit.DirectionEnum.LN_NONE;

            // phase_number first holds an approach id, not a phase; it is used as the index into
            // mNodeLinks, and 0 means there is no such neighbour.
            phase_number = node.NextCwApproachId(app_id);
            if (phase_number == 0)
            {
                return 0;
            }

            link = node.mNodeLinks[phase_number];
            if (link == null)
            {
                return 0;
            }

            approach = link.mLinkApproach;
            dir = approach.FindMainDirection();
            if (dir == GrapHelpUnit.DirectionEnum.LN_NONE)
            {
                return 0;
            }

            // Only the protected phase type is asked for, with 0 as the second argument.
            return approach.lngrps[(int)dir].PhaseId(GrapHelpUnit.SIM_ProtPermPhaseType.SIM_PROTECTED, 0);
        }

        /// <summary>
        /// Corner area as A times B minus 0.215 times the radius squared, rounded away from zero.
        /// Example: A=120, B=100, R=20 gives 12000 - 86 = 11914; imperial returns 11914, metric
        /// divides by 100 and returns 119. The corner sizes and radius must already be read into
        /// mRightCorner for approach_id.
        /// </summary>
        public int CalculateCrosswalkRightCornerArea(int approach_id)
        {
            int area = 0;
            double traffic_area = 0;

            traffic_area = Math.Round((mCrosswalks[approach_id].mRightCorner.Value.mCornerSizeA * mCrosswalks[approach_id].mRightCorner.Value.mCornerSizeB - 0.215 * mCrosswalks[approach_id].mRightCorner.Value.mCornerRadius * mCrosswalks[approach_id].mRightCorner.Value.mCornerRadius), MidpointRounding.AwayFromZero);

            // In metric the sizes are held in the converted metric unit, so the product is divided
            // by 100 before the second rounding.
            if (gNetManager.NetIsMetric())
            {
                area = (int)Math.Round(traffic_area / 100, MidpointRounding.AwayFromZero);
            }
            else
            {
                area = (int)Math.Round(traffic_area, MidpointRounding.AwayFromZero);
            }

            return area;
        }

        /// <summary>
        /// Vehicle lanes crossed by the crosswalk: the link's lanes that are not right-turn-only
        /// plus the reverse link's main lanes minus its merge-right added lanes. Example: 3 + 2 - 1
        /// = 4. A null link returns 0.
        /// </summary>
        public int CalculateCrosswalkVehLanesNumber(TLink link)
        {
            TLink reverse_link;

            if (link == null)
            {
                return 0;
            }

            reverse_link = link.GetReverseLink();
            return link.mNotRTOnlyLanesNumber + reverse_link.mLinkMainLanesNumber - reverse_link.mMergeRightAddedLanesNumber;
        }

        /// <summary>
        /// Returns false for a null node, a zero cycle, or as soon as a closed crosswalk is met;
        /// approaches after a closed one keep the values set by ClearHCM2010PedResults. Results are
        /// written into mCrosswalks and their right corners.
        /// </summary>
        public bool CalculateHCM2010Ped(TSignalized node)
        {
            int app_id = 0;
            float cycle_time = 0F;
            float green_ratio = 0F;
            float score_offset_part = 0F;
            bool isMetric = false;
            TLink link;
            double ped_area = 0;
            float ped_speed = 0F;
            float crossing_path_length = 0F;
            float crossing_path_width = 0F;
            double aeqp = 0;
            TLink reverse_link;
            float lhp_etp = 0F;
            float l = 0F;
            float l_ok = 0F;
            float ipl = 0F;
            float hvs = 0F;
            TCTimePlan time_plan;

            if (node == null)
            {
                return false;
            }

            isMetric = gNetManager.NetIsMetric();
            // Clearing must come first because it replaces each right corner; ReadPedParameters
            // then fills the new corners and links left corners to them.
            ClearHCM2010PedResults(node);
            ReadPedParameters(node);

            time_plan = node.mTCNode.GetTimePlan();
            // The stored cycle is scaled by 10 and rounded away from zero: 905 becomes 90.5 and
            // then 91.
            cycle_time = (int)Math.Round(time_plan.timePlanScenario.mTimePlanCycle / 10.0, MidpointRounding.AwayFromZero);
            // Guards every later division by cycle_time.
            if (cycle_time == 0)
            {
                return false;
            }

            for (app_id = 1; app_id <= 9; app_id++)
            {
                // Approaches without a link are skipped and keep their cleared results.
                if (node.mNodeLinks[app_id] != default(TLink))
                {
                    link = node.mNodeLinks[app_id];
                    reverse_link = node.GetReverseLink(app_id);
                    ref var crosswalk = ref mCrosswalks[app_id];

                    // The effective walk time is recomputed here, and green_ratio holds it divided
                    // by 10 to match the cycle scaling.
                    crosswalk.mEffectiveWalkTime = CalculateEffectiveWalkTime(time_plan, app_id);
                    green_ratio = crosswalk.mEffectiveWalkTime / 10F;

                    if (crosswalk.mCrosswalkIsClosed)
                    {
                        return false;
                    }
                    ref var right_corner = ref crosswalk.mRightCorner.Value;

                    // Waiting area 1 supplies this corner's left flow. Its hourly flow becomes
                    // pedestrians per cycle, and the time-area term is that count times (C-g)
                    // squared over 2C. Example: 360 per hour with C=90 gives 9 per cycle; g=30
                    // gives 9 * 60 * 60 / 180 = 180.
                    var left_corner_1_ped_nu = crosswalk.mWaitingAreas[1].mLeavingPedFlow;
                    var left_corner_1_ped_flow = left_corner_1_ped_nu * cycle_time / 3600.0f;
                    var left_corner_1_area = left_corner_1_ped_flow * (cycle_time - green_ratio) * (cycle_time - green_ratio) / (2 * cycle_time);

                    var right_corner_1_ped_nu = crosswalk.mWaitingAreas[0].mLeavingPedFlow;

                    float right_corner_2_left_corner_area;
                    int right_corner_2_right_corner_nu, right_corner_2_left_corner_nu;
                    // When the right corner is shared with another approach, that approach's
                    // effective walk time is also recomputed and stored, and its waiting area 0
                    // adds a second waiting term; with no neighbour all three neighbour values are
                    // 0.
                    if (right_corner.mRightApproachId > 0)
                    {
                        ref var crosswalk_2 = ref mCrosswalks[right_corner.mRightApproachId];
                        crosswalk_2.mEffectiveWalkTime = CalculateEffectiveWalkTime(time_plan, right_corner.mRightApproachId);

                        var green_ratio_2 = crosswalk_2.mEffectiveWalkTime / 10.0f;
                        right_corner_2_left_corner_nu = crosswalk_2.mWaitingAreas[0].mLeavingPedFlow;
                        right_corner_2_left_corner_area = right_corner_2_left_corner_nu * cycle_time / 3600.0f * (cycle_time - green_ratio_2) * (cycle_time - green_ratio_2) / (2 * cycle_time);
                        
                        right_corner_2_right_corner_nu = crosswalk_2.mWaitingAreas[1].mLeavingPedFlow;
                    }
                    else
                    {
                        right_corner_2_right_corner_nu = 0;
                        right_corner_2_left_corner_area = 0;
                        right_corner_2_left_corner_nu = 0;
                    }

                    double traffic_area;
                    // A zero corner area means the computed area is used; otherwise the stored
                    // override is. Either way the value is divided by 100 and, on metric networks,
                    // scaled by METER_TO_FEET squared.
                    if (OverridableToInt(right_corner.mCornerArea) == 0)
                    {
                        traffic_area = CalculateCrosswalkRightCornerArea(app_id) / 100.0;
                    }
                    else
                    {
                        traffic_area = OverridableToInt(right_corner.mCornerArea) / 100.0;
                    }

                    if (isMetric)
                    {
                        traffic_area *= METER_TO_FEET * METER_TO_FEET;
                    }

                    // Time-space of the corner over one cycle minus the space held by pedestrians
                    // waiting at both crosswalks that meet there.
                    var A_ped = cycle_time * traffic_area - HCM2010_WAITING_PED_AREA * (left_corner_1_area + right_corner_2_left_corner_area);
                    
                    var sidewalk_ped_flow = right_corner.mSidewalkPedFlow;
                    // Despite its name this is the count per cycle: the five hourly flows are
                    // summed and multiplied by C/3600.
                    var ped_number_hour = (right_corner_2_left_corner_nu + right_corner_2_right_corner_nu +
                                                left_corner_1_ped_nu + right_corner_1_ped_nu + sidewalk_ped_flow) * cycle_time / 3600.0f;

                    double P_ped;
                    // With no pedestrians the corner space stays 0 and the quality letter is '-'
                    // instead of a grade.
                    if (ped_number_hour == 0)
                    {
                        P_ped = 0;
                        right_corner.mCornerQualityOfService = '-';
                    }
                    else
                    {
                        P_ped = A_ped / (HCM2010_AVARAGE_CIRCULATION_TIME * ped_number_hour);
                        // The quality letter is taken from the value in square feet before any
                        // metric conversion, so its thresholds do not change with the network
                        // units.
                        right_corner.mCornerQualityOfService = PedSpaceToCornerQuality((float)P_ped);
                    }

                    // Only the stored per-pedestrian area is converted back to metric.
                    if (isMetric)
                    {
                        right_corner.mCornerCirculationAreaPerPed = (float)(P_ped / (METER_TO_FEET * METER_TO_FEET));
                    }
                    else
                    {
                        right_corner.mCornerCirculationAreaPerPed = (float)P_ped;
                    }

                    // The speed is held scaled by 10; on metric networks it is converted with
                    // DECIMETER_TO_FEET so all distances below are in feet.
                    ped_speed = OverridableToInt(mHCM2010PedSpeed) / 10F;

                    if (isMetric)
                    {
                        ped_speed = (float)(ped_speed * DECIMETER_TO_FEET);
                    }

                    // Length comes from the overridable value and width from the plain field, both
                    // scaled by 10.
                    crossing_path_length = OverridableToInt(crosswalk.mCrosswalkLength) / 10F;
                    crossing_path_width = crosswalk.mCrosswalkWidth / 10F;

                    if (isMetric)
                    {
                        crossing_path_length = (float)(crossing_path_length * DECIMETER_TO_FEET);
                        crossing_path_width = (float)(crossing_path_width * DECIMETER_TO_FEET);
                    }

                    // Crosswalk time-space available during the walk interval: length times width
                    // times effective walk time.
                    var ame = crossing_path_length * crossing_path_width * green_ratio;

                    var veh_left_throug_turn_number = crosswalk.mWalkExitPermLTurnVehFlow;
                    var veh_right_throug_turn_number = crosswalk.mWalkExitPermRTurnVehFlow;
                    var veh_right_right_turn_number = crosswalk.mWalkEnterRTORVehFlow;
                    // Permitted left and right exit turns crossing the walk are changed from
                    // hourly flow to vehicles per cycle; the right-turn-on-red flow is not part of
                    // this sum.
                    var veh_throug_turn_number_1 = (veh_left_throug_turn_number + veh_right_throug_turn_number) * cycle_time / 3600.0f;

                    // Time-space taken by turning vehicles, which is subtracted from the walk
                    // time-space.
                    var streets_veh_ocupation = HCM2010_VEH_OCCUPIED_PED_SPACE * veh_throug_turn_number_1 * crossing_path_width;

                    var me = ame - streets_veh_ocupation;

                    // Share of each corner's pedestrians per cycle that arrive outside the walk
                    // time: count times (C-g)/C.
                    var crossing_demand_left_1 = left_corner_1_ped_flow * (cycle_time - green_ratio) / cycle_time;

                    var sum_ped_1 = right_corner_1_ped_nu * cycle_time / 3600.0f;

                    var cost_1 = sum_ped_1 * (cycle_time - green_ratio) / cycle_time;

                    float cpl, cpr;
                    if (ped_speed > 0)
                    {
                        // Both branches agree at a width of exactly 10, where 2.7 * N / 10 equals
                        // 0.27 * N. Example: L=40, S=4, W=8, N=6 gives 3.2 + 10 + 1.62 = 14.82.
                        if (crossing_path_width > 10)
                        {
                            cpl = (float)(3.2 + crossing_path_length / ped_speed + 2.7 * crossing_demand_left_1 / crossing_path_width);
                            cpr = (float)(3.2 + crossing_path_length / ped_speed + 2.7 * cost_1 / crossing_path_width);
                        }
                        else
                        {
                            cpl = (float)(3.2 + crossing_path_length / ped_speed + 0.27 * crossing_demand_left_1);
                            cpr = (float)(3.2 + crossing_path_length / ped_speed + 0.27 * cost_1);
                        }
                        // Total crossing time over both directions, weighting each crossing time
                        // by its pedestrians per cycle.
                        var delay_sum = cpl * left_corner_1_ped_flow + cpr * sum_ped_1;
                        // A non-positive remaining time-space is replaced by
                        // HCM2010_MINUTE_PED_AREA so the space per pedestrian cannot go negative.
                        if (me <= 0)
                        {
                            me = (float)HCM2010_MINUTE_PED_AREA;
                        }
                        // Zero pedestrian demand gives 0, which PedCirculationAreaCode turns into
                        // '-'.
                        if (delay_sum > 0)
                        {
                            ped_area = me / delay_sum;
                        }
                        else
                        {
                            ped_area = 0;
                        }
                    }
                    else
                    {
                        ped_area = 0;
                    }

                    if (isMetric)
                    {
                        crosswalk.mPedCirculationArea = (float)(ped_area / (METER_TO_FEET * METER_TO_FEET));
                    }
                    else
                    {
                        crosswalk.mPedCirculationArea = (float)ped_area;
                    }

                    // The letter uses the square-foot value, not the converted one stored just
                    // above.
                    crosswalk.mPedCirculationAreaCode = PedCirculationAreaCode((float)ped_area);

                    // Average pedestrian delay (C-g) squared over 2C. Example: C=90, g=30 gives
                    // 20, graded Fair; g=0 gives 45, Poor; g=C gives 0, '-'.
                    aeqp = (cycle_time - green_ratio) * (cycle_time - green_ratio) / (2 * cycle_time);
                    crosswalk.mPedestrianDelay = (float)aeqp;
                    crosswalk.mPedestrianComplianceCode = PedComplianceByDelayCode((float)aeqp);


                    var vehi = OverridableToInt(crosswalk.mCrossVehLanesNumber);
                    var rtof = crosswalk.mRTIslandsNumber;

                    float ps;
                    if (isMetric)
                    {
                        // On metric networks the speed is converted with KILOMETER_TO_MILE and
                        // rounded away from zero.
                        ps = (float)Math.Round(Convert.ToDouble(OverridableToInt(crosswalk.mVeh85thPercentileSpeed) * KILOMETER_TO_MILE), MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        ps = OverridableToInt(crosswalk.mVeh85thPercentileSpeed);
                    }

                    // Sums the link approach's exit volume and the reverse link approach's entry
                    // volume; the result is used as hvs per crossed lane.
                    var result_ped_flow = link.mLinkApproach.ApproachExitVolume(true) + reverse_link.mLinkApproach.ApproachEntryVolume(true);

                    // The score adds a lane term 0.681 * N^0.514, a turning and island term, a
                    // volume-speed term and 0.0401 * ln(delay). With zero lanes the score is 0 and
                    // the letter '-'. A delay of 0 makes Math.Log return negative infinity, so the
                    // score is not above 0 and the letter is also '-'.
                    if (vehi > 0)
                    {
                        hvs = (float)(0.25 * result_ped_flow / vehi);
                        lhp_etp = (float)(0.681 * Math.Pow(vehi, 0.514));
                        l = (float)(0.00569 * (veh_right_right_turn_number + veh_left_throug_turn_number) / 4.0 - rtof * (0.0027 * hvs - 0.1946));
                        l_ok = (float)(0.00013 * hvs * ps);
                        ipl = (float)(0.0401 * Math.Log(aeqp));
                        score_offset_part = (float)(0.5997 + lhp_etp + l + l_ok + ipl);
                    }
                    else
                    {
                        score_offset_part = 0;
                    }

                    crosswalk.mPedestrianCrosswalkScore = score_offset_part;
                    crosswalk.mPedestrianCrosswalkLOS = ScoreToPedBykeLOS(score_offset_part);
                }
            }
            return true;
        }

        /// <summary>
        /// Grades a crosswalk space value: above 60 is A, above 40 B, above 24 C, above 15 D, above
        /// 8 E, above 0 F. Bounds are exclusive, so 24 gives D; zero or negative gives '-'.
        /// </summary>
        public char PedCirculationAreaCode(float ped_area)
        {
            char area_code = '-';

            if (ped_area > 60F)
            {
                area_code = 'A';
            }
            else if (ped_area > 40F)
            {
                area_code = 'B';
            }
            else if (ped_area > 24F)
            {
                area_code = 'C';
            }
            else if (ped_area > 15F)
            {
                area_code = 'D';
            }
            else if (ped_area > 8F)
            {
                area_code = 'E';
            }
            else if (ped_area > 0)
            {
                area_code = 'F';
            }

            return area_code;
        }

        /// <summary>
        /// Copies the node-wide inputs, sets the pedestrian speed, then reads every crosswalk.
        /// Elderly and slope percents must be read before SetDefaultAdjustedPedSpeed, which depends
        /// on them. Returns false only for a null node.
        /// </summary>
        public bool ReadPedParameters(TSignalized node)
        {

            int app_id = 0;
            TCNode tc_node;
            bool isMetric = false;
            int next_cc_left_cornor_id = 0;

            if (node == null)
            {
                return false;
            }

            tc_node = node.mTCNode;
            isMetric = gNetManager.NetIsMetric();
            mElderlyPedPercent = tc_node.nodeScenario.mCrosswalkElderlyPedPercent;
            mUpgradeSlopePercent = tc_node.nodeScenario.mCrosswalkUpgradeSlopePercent;

            // A stored speed of 0 means no override, so the adjusted default is computed; a stored
            // speed is kept as an override, converted with DECIMETER_TO_FEET on metric networks.
            if (tc_node.nodeScenario.mNodePedCrosswalkSpeed == 0)
            {
                SetDefaultAdjustedPedSpeed();
            }
            else
            {

                if (isMetric)
                {
                    mHCM2010PedSpeed = OverrideData((int)Math.Round(Convert.ToDouble(tc_node.nodeScenario.mNodePedCrosswalkSpeed / DECIMETER_TO_FEET), MidpointRounding.AwayFromZero));
                }
                else
                {
                    mHCM2010PedSpeed = OverrideData((int)Math.Round(Convert.ToDouble(tc_node.nodeScenario.mNodePedCrosswalkSpeed), MidpointRounding.AwayFromZero));
                }
            }

            // After each crosswalk is read, its right corner is also recorded as the left corner
            // of the approach from NextCcwApproachId, and the right corner keeps that id in
            // mRightApproachId so CalculateHCM2010Ped can read the neighbour's waiting area.
            for (app_id = 1; app_id <= 9; app_id++)
            {
                ReadCrosswalkParameters(node, app_id);
                next_cc_left_cornor_id = node.NextCcwApproachId(app_id);
                if (next_cc_left_cornor_id > 0)
                {
                    mCrosswalks[next_cc_left_cornor_id].mLeftCorner = mCrosswalks[app_id].mRightCorner;
                    mCrosswalks[app_id].mRightCorner.Value.mRightApproachId = next_cc_left_cornor_id;
                }
            }

            return true;
        }

        /// <summary>
        /// Writes one crosswalk back to its approach scenario. Every field follows one pattern:
        /// compare, and only on a difference call SaveForUndo, assign, and flag NODE_CHANGE_PED, so
        /// unchanged fields add no undo step. Returns false for a null node or missing link.
        /// </summary>
        public bool WriteCrosswalkParameters(TSignalized node, int approach_id)
        {
            TCApproach approach;
            int pack_based_speed = 0;
            TCNode tc_node;
            int pack_area = 0;
            int wid = 0;
            bool isMetric = false;
            int pack_veh_lanes_nu = 0;

            if (node == null)
            {
                return false;
            }

            tc_node = node.mTCNode;
            TLink link = node.GetLink(approach_id);

            if (link == null)
            {
                return false;
            }

            // approach_id is replaced by the link's own approach id, and that id indexes
            // mCrosswalks from here on.
            approach_id = link.mLinkApproachId;
            approach = link.mLinkApproach;
            isMetric = gNetManager.NetIsMetric();

            ref var crosswalk = ref mCrosswalks[approach_id];
            approach.SetApproachFlag(SIM_ApproachFlagEnum.AF_CROSSWALK_IS_CLOSED, crosswalk.mCrosswalkIsClosed);

            // Width is converted back from metric with DECIMETER_TO_FEET and rounded away from
            // zero.
            if (isMetric)
            {
                wid = (int)Math.Round(Convert.ToDouble(crosswalk.mCrosswalkWidth * DECIMETER_TO_FEET), MidpointRounding.AwayFromZero);
            }
            else
            {
                wid = crosswalk.mCrosswalkWidth;
            }

            if (approach.approachScenario.mCrosswalkWidth != wid)
            {
                tc_node.SaveForUndo();
                approach.approachScenario.mCrosswalkWidth = (ushort)wid;
                tc_node.AddToNodeCurrentChanges(ChangeEnumsSetEnum.NODE_CHANGE_PED);
            }

            // A lane count equal to the calculated one is stored as 0, which
            // ReadCrosswalkParameters reads as "calculate"; any other value is stored as an
            // override.
            if (OverridableToInt(crosswalk.mCrossVehLanesNumber) == CalculateCrosswalkVehLanesNumber(link))
            {
                pack_veh_lanes_nu = 0;
            }
            else
            {
                pack_veh_lanes_nu = OverridableToInt(crosswalk.mCrossVehLanesNumber);
            }

            if (approach.mCrosswalkVehLanesNumber != Convert.ToByte(pack_veh_lanes_nu))
            {
                tc_node.SaveForUndo();
                approach.mCrosswalkVehLanesNumber = Convert.ToByte(pack_veh_lanes_nu);
                tc_node.AddToNodeCurrentChanges(ChangeEnumsSetEnum.NODE_CHANGE_PED);
            }

            if (approach.approachScenario.mCrosswalkRTIslandsNumber != crosswalk.mRTIslandsNumber)
            {
                tc_node.SaveForUndo();
                approach.approachScenario.mCrosswalkRTIslandsNumber = Convert.ToByte(crosswalk.mRTIslandsNumber);
                tc_node.AddToNodeCurrentChanges(ChangeEnumsSetEnum.NODE_CHANGE_PED);
            }

            if (approach.approachScenario.mCrosswalkControlType != crosswalk.mCrosswalkControlType)
            {
                tc_node.SaveForUndo();
                approach.approachScenario.mCrosswalkControlType = Convert.ToByte(crosswalk.mCrosswalkControlType);
                tc_node.AddToNodeCurrentChanges(ChangeEnumsSetEnum.NODE_CHANGE_PED);
            }

            if (approach.approachScenario.mCrosswalkPhase != crosswalk.mCrosswalkPhase)
            {
                tc_node.SaveForUndo();
                approach.approachScenario.mCrosswalkPhase = (ushort)crosswalk.mCrosswalkPhase;
                tc_node.AddToNodeCurrentChanges(ChangeEnumsSetEnum.NODE_CHANGE_PED);
            }

            ref var left_corner_crosswalk = ref crosswalk.mWaitingAreas[CROSSWALK_LEFT_CORNER_ID];
            if (approach.approachScenario.mCrosswalkLeftCornerLeavingPedFlow != left_corner_crosswalk.mLeavingPedFlow)
            {
                tc_node.SaveForUndo();
                approach.approachScenario.mCrosswalkLeftCornerLeavingPedFlow = (ushort)left_corner_crosswalk.mLeavingPedFlow;
                tc_node.AddToNodeCurrentChanges(ChangeEnumsSetEnum.NODE_CHANGE_PED);
            }

            ref var right_corner_crosswalk = ref crosswalk.mWaitingAreas[CROSSWALK_RIGHT_CORNER_ID];
            if (approach.approachScenario.mCrosswalkRightCornerLeavingPedFlow != right_corner_crosswalk.mLeavingPedFlow)
            {
                tc_node.SaveForUndo();
                approach.approachScenario.mCrosswalkRightCornerLeavingPedFlow = (ushort)right_corner_crosswalk.mLeavingPedFlow;
                tc_node.AddToNodeCurrentChanges(ChangeEnumsSetEnum.NODE_CHANGE_PED);
            }

            ref var right_corner = ref crosswalk.mRightCorner.Value;
            if (approach.approachScenario.mCrosswalkRightCornerSidewalkPedFlow != right_corner.mSidewalkPedFlow)
            {
                tc_node.SaveForUndo();
                approach.approachScenario.mCrosswalkRightCornerSidewalkPedFlow = (ushort)right_corner.mSidewalkPedFlow;
                tc_node.AddToNodeCurrentChanges(ChangeEnumsSetEnum.NODE_CHANGE_PED);
            }

            if (isMetric)
            {
                // Each metric corner size is converted and rounded twice, once for the comparison
                // and once for the assignment; both use the same expression.
                if (approach.approachScenario.mCrosswalkRightCornerSizeA != Math.Round(Convert.ToDouble(right_corner.mCornerSizeA * DECIMETER_TO_FEET), MidpointRounding.AwayFromZero))
                {
                    tc_node.SaveForUndo();
                    approach.approachScenario.mCrosswalkRightCornerSizeA = (ushort)Math.Round(Convert.ToDouble(right_corner.mCornerSizeA * DECIMETER_TO_FEET), MidpointRounding.AwayFromZero);
                    tc_node.AddToNodeCurrentChanges(ChangeEnumsSetEnum.NODE_CHANGE_PED);
                }

                if (approach.approachScenario.mCrosswalkRightCornerSizeB != Math.Round(Convert.ToDouble(right_corner.mCornerSizeB * DECIMETER_TO_FEET), MidpointRounding.AwayFromZero))
                {
                    tc_node.SaveForUndo();
                    approach.approachScenario.mCrosswalkRightCornerSizeB = (ushort)Math.Round(Convert.ToDouble(right_corner.mCornerSizeB * DECIMETER_TO_FEET), MidpointRounding.AwayFromZero);
                    tc_node.AddToNodeCurrentChanges(ChangeEnumsSetEnum.NODE_CHANGE_PED);
                }

                if (approach.approachScenario.mCrosswalkRightCornerRadius != Math.Round(Convert.ToDouble(right_corner.mCornerRadius * DECIMETER_TO_FEET), MidpointRounding.AwayFromZero))
                {
                    tc_node.SaveForUndo();
                    approach.approachScenario.mCrosswalkRightCornerRadius = (ushort)Math.Round(Convert.ToDouble(right_corner.mCornerRadius * DECIMETER_TO_FEET), MidpointRounding.AwayFromZero);
                    tc_node.AddToNodeCurrentChanges(ChangeEnumsSetEnum.NODE_CHANGE_PED);
                }
            }
            else
            {
                if (approach.approachScenario.mCrosswalkRightCornerSizeA != right_corner.mCornerSizeA)
                {
                    tc_node.SaveForUndo();
                    approach.approachScenario.mCrosswalkRightCornerSizeA = (ushort)right_corner.mCornerSizeA;
                    tc_node.AddToNodeCurrentChanges(ChangeEnumsSetEnum.NODE_CHANGE_PED);
                }

                if (approach.approachScenario.mCrosswalkRightCornerSizeB != right_corner.mCornerSizeB)
                {
                    tc_node.SaveForUndo();
                    approach.approachScenario.mCrosswalkRightCornerSizeB = (ushort)right_corner.mCornerSizeB;
                    tc_node.AddToNodeCurrentChanges(ChangeEnumsSetEnum.NODE_CHANGE_PED);
                }

                if (approach.approachScenario.mCrosswalkRightCornerRadius != right_corner.mCornerRadius)
                {
                    tc_node.SaveForUndo();
                    approach.approachScenario.mCrosswalkRightCornerRadius = (ushort)right_corner.mCornerRadius;
                    tc_node.AddToNodeCurrentChanges(ChangeEnumsSetEnum.NODE_CHANGE_PED);
                }
            }

            // As with lanes, an area equal to the computed area is stored as 0. A metric override
            // is scaled by DECIMETER_TO_FEET squared and by 100 before storing.
            if (OverridableToInt(right_corner.mCornerArea) == CalculateCrosswalkRightCornerArea(approach_id))
            {
                pack_area = 0;
            }
            else if (isMetric)
            {
                pack_area = (int)Math.Round(Convert.ToDouble(OverridableToInt(right_corner.mCornerArea) * DECIMETER_TO_FEET * DECIMETER_TO_FEET * 100), MidpointRounding.AwayFromZero);
            }
            else
            {
                pack_area = OverridableToInt(right_corner.mCornerArea);
            }

            if (approach.approachScenario.mCrosswalkRightCornerArea != pack_area)
            {
                tc_node.SaveForUndo();
                approach.approachScenario.mCrosswalkRightCornerArea = Convert.ToUInt32(pack_area);
                tc_node.AddToNodeCurrentChanges(ChangeEnumsSetEnum.NODE_CHANGE_PED);
            }

            if (approach.approachScenario.mCrosswalkExitPermLTurnVehFlow != crosswalk.mWalkExitPermLTurnVehFlow)
            {
                tc_node.SaveForUndo();
                approach.approachScenario.mCrosswalkExitPermLTurnVehFlow = (ushort)crosswalk.mWalkExitPermLTurnVehFlow;
                tc_node.AddToNodeCurrentChanges(ChangeEnumsSetEnum.NODE_CHANGE_PED);
            }

            if (approach.approachScenario.mCrosswalkExitPermRTurnVehFlow != crosswalk.mWalkExitPermRTurnVehFlow)
            {
                tc_node.SaveForUndo();
                approach.approachScenario.mCrosswalkExitPermRTurnVehFlow = (ushort)crosswalk.mWalkExitPermRTurnVehFlow;
                tc_node.AddToNodeCurrentChanges(ChangeEnumsSetEnum.NODE_CHANGE_PED);
            }

            if (approach.approachScenario.mCrosswalkEnterRTORVehFlow != crosswalk.mWalkEnterRTORVehFlow)
            {
                tc_node.SaveForUndo();
                approach.approachScenario.mCrosswalkEnterRTORVehFlow = (ushort)crosswalk.mWalkEnterRTORVehFlow;
                tc_node.AddToNodeCurrentChanges(ChangeEnumsSetEnum.NODE_CHANGE_PED);
            }

            // A speed equal to the approach speed is stored as 0, matching
            // ReadCrosswalkParameters, which falls back to the approach speed when it reads 0.
            if (OverridableToInt(crosswalk.mVeh85thPercentileSpeed) == approach.approachScenario.mApproachSpeed)
            {
                pack_based_speed = 0;
            }
            else if (isMetric)
            {
                pack_based_speed = (int)Math.Round(Convert.ToDouble(OverridableToInt(crosswalk.mVeh85thPercentileSpeed) * KILOMETER_TO_MILE), MidpointRounding.AwayFromZero);

            }
            else
            {
                pack_based_speed = OverridableToInt(crosswalk.mVeh85thPercentileSpeed);
            }

            if (approach.approachScenario.m85thPercentileSpeed != pack_based_speed)
            {
                tc_node.SaveForUndo();
                approach.approachScenario.m85thPercentileSpeed = (ushort)pack_based_speed;
                tc_node.AddToNodeCurrentChanges(ChangeEnumsSetEnum.NODE_CHANGE_PED);
            }

            return true;
        }

        /// <summary>
        /// Base speed, scaled by 10: 40, or 33 when more than 20 percent of pedestrians are
        /// elderly, then 3 less when the slope is 10 percent or more. Example: 25 percent elderly
        /// and slope 12 gives 30; exactly 20 percent keeps 40.
        /// </summary>
        public void SetDefaultAdjustedPedSpeed()
        {
            int base_speed;

            if (mElderlyPedPercent > 20)
            {
                base_speed = 33;
            }
            else
            {
                base_speed = 40;
            }

            if (mUpgradeSlopePercent >= 10)
            {
                base_speed -= 3;
            }

            // In metric the default is converted by dividing by DECIMETER_TO_FEET and rounding
            // away from zero.
            if (gNetManager.NetIsMetric())
            {
                base_speed = (int)Math.Round(base_speed / GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET, MidpointRounding.AwayFromZero);
            }

            // Stored as not overridden, so WritePedParameters saves 0 and the default is
            // recomputed on the next read.
            mHCM2010PedSpeed = IntToOverridable(base_speed);
        }

        /// <summary>
        /// Writes the node-wide pedestrian inputs back, using the same compare, SaveForUndo, assign
        /// and flag pattern as WriteCrosswalkParameters.
        /// </summary>
        public void WritePedParameters(TCNode node)
        {
            bool isMetric;
            int pack_speed;

            if (node == null)
            {
                return;
            }

            isMetric = gNetManager.NetIsMetric();

            // Only an overridden speed is stored; a default speed is stored as 0 so
            // ReadPedParameters recomputes it.
            if (DataIsOverridden(mHCM2010PedSpeed))
            {
                if (isMetric)
                {
                    pack_speed = (int)Math.Round(Convert.ToDouble(OverridableToInt(mHCM2010PedSpeed) * GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET), MidpointRounding.AwayFromZero);
                }
                else
                {
                    pack_speed = OverridableToInt(mHCM2010PedSpeed);
                }
            }
            else
            {
                pack_speed = 0;
            }

            if (node.nodeScenario.mNodePedCrosswalkSpeed != pack_speed)
            {
                node.SaveForUndo();
                node.nodeScenario.mNodePedCrosswalkSpeed = (ushort)pack_speed;
                node.AddToNodeCurrentChanges(ChangeEnumsSetEnum.NODE_CHANGE_PED);
            }

            if (mElderlyPedPercent != node.nodeScenario.mCrosswalkElderlyPedPercent)
            {
                node.SaveForUndo();
                node.nodeScenario.mCrosswalkElderlyPedPercent = (ushort)mElderlyPedPercent;
                node.AddToNodeCurrentChanges(ChangeEnumsSetEnum.NODE_CHANGE_PED);
            }

            if (mUpgradeSlopePercent != node.nodeScenario.mCrosswalkUpgradeSlopePercent)
            {
                node.SaveForUndo();
                node.nodeScenario.mCrosswalkUpgradeSlopePercent = (ushort)mUpgradeSlopePercent;
                node.AddToNodeCurrentChanges(ChangeEnumsSetEnum.NODE_CHANGE_PED);
            }
        }

        //-------------------
        // Private methods
        //-------------------
        int CalculateEffectiveWalkTime(TCTimePlan tp, int approach_id)
        {
            // Reads the phase stored in the crosswalk, so mCrosswalkPhase must be set before this
            // runs. Returns 0 for a phase id outside 1 to 32, a missing phase, or a control type
            // not listed below.
            int effective_walk_time = 0;
            int phase_id;
            TCPhase phase;

            ref var crosswalk = ref mCrosswalks[approach_id];
            phase_id = crosswalk.mCrosswalkPhase;
            if (phase_id <= 0 || phase_id > 32)
            {
                return effective_walk_time;
            }

            phase = tp.timePlanScenario.mTimePlanPhases[phase_id];
            if (phase == null)
            {
                return effective_walk_time;
            }

            // Actuated and pretimed crossings use the phase walk time plus
            // HCM2010_WALK_ON_DONT_WALK_TIME.
            if (crosswalk.mCrosswalkControlType == HCM2010_PED_ACTUATED || crosswalk.mCrosswalkControlType == HCM2010_PED_PRETIMED)
            {
                effective_walk_time = phase.mWalkTime + HCM2010_WALK_ON_DONT_WALK_TIME;
            }
            else if (crosswalk.mCrosswalkControlType == HCM2010_PED_ACTUATED_REST_IN_WALK)
            {
                // Rest-in-walk uses the max split less yellow, all-red and flashing don't-walk,
                // plus the same constant.
                effective_walk_time = phase.fmaxSplit - phase.mPhaseYellowTime - phase.mPhaseAllRedtime - phase.mFlashDontWalkTime + HCM2010_WALK_ON_DONT_WALK_TIME;
            }
            else if (crosswalk.mCrosswalkControlType == HCM2010_PED_NO_SIGNAL_HEAD)
            {
                // Without a signal head the walk time is the max split less yellow and all-red,
                // for example 300 - 40 - 20 = 240.
                effective_walk_time = phase.fmaxSplit - phase.mPhaseYellowTime - phase.mPhaseAllRedtime;
            }

            return effective_walk_time;
        }

        /// <summary>
        /// Grades pedestrian delay: above 30 Poor, above 10 Fair, above 0 Good, otherwise "-".
        /// </summary>
        string PedComplianceByDelayCode(float ped_delay)
        {
            string ped_kpi_level = "-";

            if (ped_delay > 30F)
            {
                ped_kpi_level = "Poor";
            }
            else if (ped_delay > 10F)
            {
                ped_kpi_level = "Fair";
            }
            else if (ped_delay > 0)
            {
                ped_kpi_level = "Good";
            }

            return ped_kpi_level;
        }

        /// <summary>
        /// Unlike PedCirculationAreaCode the default is 'F', so a space of 8 or less, including 0
        /// or a negative value, grades F rather than '-'.
        /// </summary>
        char PedSpaceToCornerQuality(float ped_space)
        {
            char ped_qos_level = 'F';

            if (ped_space > 60F)
            {
                ped_qos_level = 'A';
            }
            else if (ped_space > 40F)
            {
                ped_qos_level = 'B';
            }
            else if (ped_space > 24F)
            {
                ped_qos_level = 'C';
            }
            else if (ped_space > 15F)
            {
                ped_qos_level = 'D';
            }
            else if (ped_space > 8F)
            {
                ped_qos_level = 'E';
            }

            return ped_qos_level;
        }

        /// <summary>
        /// Fills one crosswalk from its approach scenario. A zero stored value selects a default or
        /// calculated value that is not overridden, and a non-zero one becomes an override. Steps
        /// run in order because later ones use earlier results.
        /// </summary>
        bool ReadCrosswalkParameters(TSignalized node, int app_id)
        {
            TCApproach approach;
            int approach_id = 0;
            bool isMetric = false;
            TLink link;
            TCTimePlan time_plan;
            // Builds the crossing length from the scenario field mHCM2010CrosswalkWidthInFeet.
            // When that field is 0 or less, it is filled from the link's stop-bar length and
            // written back into the scenario. The user-changed flag decides whether the result is
            // marked overridden.
            ReadCrosswalkParameters_GetCrosswalkLength GetCrosswalkLength = (aNode, aApproach) =>
            {
                SIM_Overridable _mCrosswalkLength = new SIM_Overridable();
                float width = 0F;
                int dist;

                if (aNode.mTCNode.mApproachs[aApproach.mApproachId].approachScenario.mHCM2010CrosswalkWidthInFeet <= 0F)
                {
                    dist = aNode.GetLink(aApproach.mApproachId).GetStopBarLength();

                    aNode.mTCNode.mApproachs[aApproach.mApproachId].approachScenario.mHCM2010CrosswalkWidthInFeet = dist;
                    width = dist;
                    // The stored value is in feet, so metric networks divide it by
                    // DECIMETER_TO_FEET before rounding.
                    if (gNetManager.NetIsMetric())
                    {
                        width = Convert.ToSingle(width / GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET);
                    }
                }
                else
                {
                    width = aNode.mTCNode.mApproachs[aApproach.mApproachId].approachScenario.mHCM2010CrosswalkWidthInFeet;
                    if (gNetManager.NetIsMetric())
                    {
                        width = Convert.ToSingle(width / GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET);
                    }
                }

                if (aNode.mTCNode.mApproachs[aApproach.mApproachId].approachScenario.mHCM2010CrosswalkWidthChangedByUser)
                {
                    _mCrosswalkLength = OverrideData((int)Math.Round(Convert.ToDouble(width), MidpointRounding.AwayFromZero));
                }
                else
                {
                    _mCrosswalkLength = IntToOverridable((int)Math.Round(Convert.ToDouble(width), MidpointRounding.AwayFromZero));
                }

                return _mCrosswalkLength;
            };

            link = node.GetLink(app_id);

            if (link == null)
            {
                return false;
            }

            approach_id = link.mLinkApproachId;
            approach = link.mLinkApproach;
            isMetric = gNetManager.NetIsMetric();

            ref var crosswalk = ref mCrosswalks[approach_id];
            // The closed flag is what makes CalculateHCM2010Ped stop with false.
            crosswalk.mCrosswalkIsClosed = approach.GetApproachFlag(SIM_ApproachFlagEnum.AF_CROSSWALK_IS_CLOSED);
            crosswalk.mCrosswalkLength = GetCrosswalkLength(node, approach);

            // A zero width takes HCM2010_SIM_DEFAULT_CRASSWALK_WIDTH_F; only a stored non-zero
            // width goes through the metric conversion.
            if (approach.approachScenario.mCrosswalkWidth == 0)
            {
                crosswalk.mCrosswalkWidth = HCM2010_SIM_DEFAULT_CRASSWALK_WIDTH_F;
            }
            else if (isMetric)
            {
                crosswalk.mCrosswalkWidth = (int)Math.Round(approach.approachScenario.mCrosswalkWidth / GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET, MidpointRounding.AwayFromZero);
            }
            else
            {
                crosswalk.mCrosswalkWidth = approach.approachScenario.mCrosswalkWidth;
            }

            // Zero lanes means the count is calculated from the link and not overridden.
            if (approach.mCrosswalkVehLanesNumber == 0)
            {
                crosswalk.mCrossVehLanesNumber = IntToOverridable(CalculateCrosswalkVehLanesNumber(link));
            }
            else
            {
                crosswalk.mCrossVehLanesNumber = OverrideData(approach.mCrosswalkVehLanesNumber);
            }

            crosswalk.mRTIslandsNumber = approach.approachScenario.mCrosswalkRTIslandsNumber;
            crosswalk.mCrosswalkControlType = approach.approachScenario.mCrosswalkControlType;

            // A zero phase is derived through CalculateCrosswalkPhase; this must come before the
            // effective walk time, which reads the phase.
            if (approach.approachScenario.mCrosswalkPhase == 0)
            {
                crosswalk.mCrosswalkPhase = CalculateCrosswalkPhase(node, app_id);
            }
            else
            {
                crosswalk.mCrosswalkPhase = approach.approachScenario.mCrosswalkPhase;
            }

            time_plan = node.mTCNode.GetTimePlan();
            crosswalk.mEffectiveWalkTime = CalculateEffectiveWalkTime(time_plan, app_id);

            crosswalk.mWaitingAreas[CROSSWALK_LEFT_CORNER_ID].mLeavingPedFlow = approach.approachScenario.mCrosswalkLeftCornerLeavingPedFlow;
            crosswalk.mWaitingAreas[CROSSWALK_RIGHT_CORNER_ID].mLeavingPedFlow = approach.approachScenario.mCrosswalkRightCornerLeavingPedFlow;

            ref var right_corner = ref crosswalk.mRightCorner.Value;
            right_corner.mSidewalkPedFlow = approach.approachScenario.mCrosswalkRightCornerSidewalkPedFlow;

            // Zero corner sizes take HCM2010_SIM_DEFAULT_WAITING_AREA_SIZE_F; unlike the width,
            // the default also goes through the metric conversion below.
            if (approach.approachScenario.mCrosswalkRightCornerSizeA == 0)
            {
                right_corner.mCornerSizeA = HCM2010_SIM_DEFAULT_WAITING_AREA_SIZE_F;
            }
            else
            {
                right_corner.mCornerSizeA = approach.approachScenario.mCrosswalkRightCornerSizeA;
            }

            if (isMetric)
            {
                right_corner.mCornerSizeA = (int)Math.Round(right_corner.mCornerSizeA / GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET, MidpointRounding.AwayFromZero);
            }

            if (approach.approachScenario.mCrosswalkRightCornerSizeB == 0)
            {
                right_corner.mCornerSizeB = HCM2010_SIM_DEFAULT_WAITING_AREA_SIZE_F;
            }
            else
            {
                right_corner.mCornerSizeB = approach.approachScenario.mCrosswalkRightCornerSizeB;
            }

            if (isMetric)
            {
                right_corner.mCornerSizeB = (int)Math.Round(right_corner.mCornerSizeB / GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET, MidpointRounding.AwayFromZero);
            }

            // The radius has no default, so a stored 0 stays 0.
            if (isMetric)
            {
                right_corner.mCornerRadius = (int)Math.Round(approach.approachScenario.mCrosswalkRightCornerRadius / GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET, MidpointRounding.AwayFromZero);
            }
            else
            {
                right_corner.mCornerRadius = approach.approachScenario.mCrosswalkRightCornerRadius;
            }

            // Must follow the size and radius steps, because CalculateCrosswalkRightCornerArea
            // reads them from this corner.
            if (approach.approachScenario.mCrosswalkRightCornerArea == 0)
            {
                right_corner.mCornerArea = IntToOverridable(CalculateCrosswalkRightCornerArea(approach_id));
            }
            else if (isMetric)
            {
                right_corner.mCornerArea = OverrideData((int)Math.Round(approach.approachScenario.mCrosswalkRightCornerArea / (100.0 * GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET * GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET), MidpointRounding.AwayFromZero));
            }
            else
            {
                right_corner.mCornerArea = OverrideData(Convert.ToInt32(approach.approachScenario.mCrosswalkRightCornerArea));
            }

            crosswalk.mWalkExitPermLTurnVehFlow = approach.approachScenario.mCrosswalkExitPermLTurnVehFlow;
            crosswalk.mWalkExitPermRTurnVehFlow = approach.approachScenario.mCrosswalkExitPermRTurnVehFlow;
            crosswalk.mWalkEnterRTORVehFlow = approach.approachScenario.mCrosswalkEnterRTORVehFlow;

            // A zero 85th-percentile speed falls back to the approach speed without conversion or
            // override; a stored value is divided by KILOMETER_TO_MILE on metric networks.
            if (approach.approachScenario.m85thPercentileSpeed == 0)
            {
                crosswalk.mVeh85thPercentileSpeed = IntToOverridable(approach.approachScenario.mApproachSpeed);
            }
            else if (isMetric)
            {
                crosswalk.mVeh85thPercentileSpeed = OverrideData((int)Math.Round(approach.approachScenario.m85thPercentileSpeed / GrapHelpUnit.GrapHelpUnitUnit.KILOMETER_TO_MILE, MidpointRounding.AwayFromZero));
            }
            else
            {
                crosswalk.mVeh85thPercentileSpeed = OverrideData(approach.approachScenario.m85thPercentileSpeed);
            }

            return true;
        }

        /// <summary>
        /// Grades a crosswalk score: above 5.0 F, above 4.25 E, above 3.5 D, above 2.75 C, above
        /// 2.0 B, above 0 A. Bounds are exclusive, so 2.75 gives B; 0 or below gives '-'.
        /// </summary>
        char ScoreToPedBykeLOS(float score)
        {
            char score_qos_level = '-';

            if (score > 5.0)
            {
                score_qos_level = 'F';
            }
            else if (score > 4.25)
            {
                score_qos_level = 'E';
            }
            else if (score > 3.5)
            {
                score_qos_level = 'D';
            }
            else if (score > 2.75)
            {
                score_qos_level = 'C';
            }
            else if (score > 2.0)
            {
                score_qos_level = 'B';
            }
            else if (score > 0)
            {
                score_qos_level = 'A';
            }

            return score_qos_level;
        }

        /// <summary>
        /// Resets every output of approaches 1 to 9 to 0 or '-' so approaches skipped by the
        /// calculation show no stale values.
        /// </summary>
        void ClearHCM2010PedResults(TSignalized node)
        {
            int app_id = 0;

            if (node == null)
            {
                return;
            }

            for (app_id = 1; app_id <= 9; app_id++)
            {
                ref var crosswalk = ref mCrosswalks[app_id];
                crosswalk.mPedCirculationArea = 0;
                crosswalk.mPedCirculationAreaCode = '-';
                crosswalk.mPedestrianDelay = 0;
                crosswalk.mPedestrianComplianceCode = "-";
                crosswalk.mPedestrianCrosswalkScore = 0;
                crosswalk.mPedestrianCrosswalkLOS = '-';

                // A new right corner drops corner data and neighbour links from any earlier read,
                // so ReadPedParameters must run after this.
                crosswalk.mRightCorner = new HCM2010_SIM_Corner_Ptr();

                ref var right_corner = ref crosswalk.mRightCorner.Value;
                right_corner.mCornerCirculationAreaPerPed = 0;
                right_corner.mCornerQualityOfService = '-';
            }
        }

        /// <summary>
        /// Signature of the local crosswalk-length builder in ReadCrosswalkParameters.
        /// </summary>
        private delegate SIM_Overridable ReadCrosswalkParameters_GetCrosswalkLength(TSignalized aNode, TCApproach aApproach);
    }
}
