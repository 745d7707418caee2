/*
 * Computes pedestrian performance measures for the crosswalks and corners of a signalized node,
 * and carries crosswalk inputs between the node's stored scenario data and an in-memory crosswalk
 * table. CalculateHCM7thPed first clears the previous results, then loads inputs through
 * ReadPedParameters and ReadCrosswalkParameters, and then walks approaches 1 to 9. For each
 * approach it derives corner circulation space, crosswalk circulation space, average pedestrian
 * delay and a crosswalk score, each with a letter or word grade. ClearHCM7thPedResults gives every
 * crosswalk a new right corner before the read fills it, so the read must follow the clear.
 * WritePedParameters and WriteCrosswalkParameters push edited values back into the scenario,
 * storing 0 wherever a value equals its computed default.
 */
using System;
using AdditionalClasses;
using SignalUnit;
using LinkUnit;
using GrapHelpUnit;
using static NetManagerUnit.NetManagerUnitUnit;
using SynchroStudio.Models.V12.Core;

namespace HCM7thPed
{
    /// <summary>
    /// Holds node-wide pedestrian inputs and a crosswalk table indexed by approach id, filled by
    /// the read methods and then updated in place by the calculation.
    /// </summary>
    public class SIM_HCM7thPed
    {
        /// <summary>
        /// Percentage of elderly pedestrians read from the node scenario; above 20 it lowers the
        /// default walking speed.
        /// </summary>
        public int mElderlyPedPercent;
        /// <summary>
        /// Upgrade slope percentage read from the node scenario; at 10 or more it lowers the
        /// default walking speed by 3.
        /// </summary>
        public int mUpgradeSlopePercent;
        /// <summary>
        /// Overridable pedestrian walking speed in tenths, because the calculation divides it by 10
        /// before use; converted by DECIMETER_TO_FEET when the net is metric.
        /// </summary>
        public SIM_Overridable mHCM7thPedSpeed;
        /// <summary>
        /// Ten slots, but the read, calculate and clear loops only touch indices 1 to 9, which
        /// match approach ids.
        /// </summary>
        public HCM7th_SIM_Crosswalk[] mCrosswalks = new HCM7th_SIM_Crosswalk[10];

        /// <summary>
        /// Gives each crosswalk slot two waiting areas, which the code indexes as 0 and 1 for the
        /// two leaving pedestrian flows.
        /// </summary>
        public SIM_HCM7thPed()
        {
            for (int i = 0; i < mCrosswalks.Length; i++)
            {
                mCrosswalks[i].mWaitingAreas = new HCM7th_SIM_CrosswalkWaitingArea[2];
            }
        }

        /// <summary>
        /// Finds the crosswalk phase by going to the approach that NextCwApproachId returns for
        /// app_id. It returns that approach's protected phase for the lane group of its main
        /// direction, or 0 when there is no such approach, no link, or the direction is unknown.
        /// </summary>
        public int CalculateCrosswalkPhase(TSignalized node,
                                           int app_id)
        {
            int cw_approach_id = node.NextCwApproachId(app_id);

            if (cw_approach_id == 0)
                return 0;

            TLink cw_link = node.mNodeLinks[cw_approach_id];

            if (cw_link == null)
                return 0;

            TCApproach cw_approach = cw_link.mLinkApproach;

            DirectionEnum main_direction = cw_approach.FindMainDirection();

            if (main_direction == DirectionEnum.D_UNKNOWN)
                return 0;

            // The main direction is cast to a short and used as the index into the lane groups.
            return cw_approach.lngrps[(short)main_direction].PhaseId(SIM_ProtPermPhaseType.SIM_PROTECTED,
                                                                             0);
        }

        /// <summary>
        /// Estimates the right corner area as size A times size B minus 0.215 times the radius
        /// squared, rounded away from zero. Example: A 10, B 12, radius 10 gives 120 − 21.5 = 98.5,
        /// which rounds to 99. The corner sizes must already be loaded for this approach.
        /// </summary>
        public int CalculateCrosswalkRightCornerArea(int approach_id)
        {
            int area;
            int value = (int)Math.Round(mCrosswalks[approach_id].mRightCorner.Value.mCornerSizeA *
                                        mCrosswalks[approach_id].mRightCorner.Value.mCornerSizeB -
                                        0.215 *
                                        mCrosswalks[approach_id].mRightCorner.Value.mCornerRadius *
                                        mCrosswalks[approach_id].mRightCorner.Value.mCornerRadius,
                                        MidpointRounding.AwayFromZero);

            // On a metric net the rounded value is divided by 100 and rounded again, so 98.5 → 99
            // → 0.99 → 1; otherwise the value is kept as it is.
            if (gNetManager.NetIsMetric()) 
                area = (int)Math.Round(value / 100.0,
                                   MidpointRounding.AwayFromZero);
            else
                area = (int)Math.Round((double)value,
                                   MidpointRounding.AwayFromZero);

            return area;
        }

        /// <summary>
        /// Counts the vehicle lanes the crosswalk spans: this link's lanes that are not right-turn
        /// only, plus the reverse link's main lanes, minus the reverse link's right-merge added
        /// lanes. A null link gives 0.
        /// </summary>
        public int CalculateCrosswalkVehLanesNumber(TLink link)
        {
            if (link == null)
                return 0;

            TLink reverse_link = link.GetReverseLink();

            // Example: 3 non-right-turn-only lanes plus 2 reverse main lanes minus 1 added merge
            // lane gives 4 lanes.
            return (link.mNotRTOnlyLanesNumber + reverse_link.mLinkMainLanesNumber - reverse_link.mMergeRightAddedLanesNumber);
        }

        /// <summary>
        /// Runs the full pedestrian analysis for one node and writes the results into mCrosswalks
        /// and their right corners. It returns false for a null node, for a cycle that rounds to 0,
        /// or as soon as it reaches a closed crosswalk, which ends the loop for the approaches
        /// after it. Otherwise it returns true.
        /// </summary>
        public bool CalculateHCM7thPed(TSignalized node)
        {
            float Cycle60 = 0.0f;
            float C = 0.0f;
            float LamdaD = 0.0f;
            float LamdaV_R = 0.0f;
            float LamdaD_R = 0.0f;
            float S1 = 0.0f;
            float S2 = 0.0f;
            bool metric = false;
            float S85 = 0.0f;
            TLink link;
            float Q_veh = 0.0f;
            float GW_ped = 0.0f;
            float GWsec_ped = 0.0f;
            float Ll = 0.0f;
            float Sv = 0.0f;
            float n_vehR = 0.0f;
            float Tp = 0.0f;
            float Q_Ped_L = 0.0f;
            float Q_Ped_R = 0.0f;
            float Q_PedR = 0.0f;
            float Q_PedL = 0.0f;
            float Q_PedR_Q_veh = 0.0f;
            float Q_PedL_Q_veh = 0.0f;
            float W_ped = 0.0f;
            float G_ped = 0.0f;
            TLink reverse_link;

            if (node == null)
                return false;

            // The metric flag is read once and decides every unit conversion in the loop below,
            // where inputs go to feet and outputs come back to metric.
            metric = gNetManager.NetIsMetric();

            // The clear must come before the read, because it gives each crosswalk a new right
            // corner that ReadPedParameters then fills and links to the neighbouring approach.
            ClearHCM7thPedResults(node);

            ReadPedParameters(node);

            TCTimePlan tp = node.mTCNode.GetTimePlan();

            // The stored cycle is divided by 10 and rounded away from zero, so a stored 905 gives
            // 90.5, which rounds to 91.
            Cycle60 = (float)Math.Round(tp.timePlanScenario.mTimePlanCycle / 10.0, MidpointRounding.AwayFromZero);

            // A cycle of zero would make every per-cycle division below meaningless, so the
            // analysis stops here.
            if ((int)Cycle60 == 0)
                return false;

            // Approach ids run from 1 to 9, and approaches without a link are skipped.
            for (int app_id = 1; app_id <= 9; app_id++)
            {
                if (node.mNodeLinks[app_id] != null)
                {
                    link = node.mNodeLinks[app_id];
                    reverse_link = node.GetReverseLink(app_id);
                    ref var crosswalk = ref mCrosswalks[app_id];
                    crosswalk.mEffectiveWalkTime = CalculateEffectiveWalkTime(tp,
                                                                              app_id);

                    // The effective walk time is recomputed with the current time plan and scaled
                    // by 10 into the same units as Cycle60.
                    GW_ped = crosswalk.mEffectiveWalkTime / 10.0f;

                    // A closed crosswalk stops the analysis here and returns false. Approaches
                    // with lower ids keep the results already computed for them.
                    if (crosswalk.mCrosswalkIsClosed)
                        return false;

                    // The corner is taken by ref, so the quality and area written to it later go
                    // into the crosswalk's right corner.
                    ref var corner = ref crosswalk.mRightCorner.Value;
                    /********************************/
                    /* Pedestrian flow ped / cycles */
                    /********************************/
                    int P_Left_Corner = crosswalk.mWaitingAreas[1].mLeavingPedFlow;
                    // The hourly flow is converted to pedestrians per cycle. Example: 360 per hour
                    // with a 90 cycle gives 360 × 90 / 3600 = 9.
                    Q_Ped_L = P_Left_Corner * Cycle60 / 3600.0f;
                    // Accumulated waiting pedestrian time per cycle: flow per cycle times (cycle −
                    // walk)² / (2 × cycle). Example: 9 per cycle, cycle 90, walk 20 gives 9 × 4900
                    // / 180 = 245.
                    Q_PedL = Q_Ped_L * (Cycle60 - GW_ped) * (Cycle60 - GW_ped) / (2.0f * Cycle60);

                    int P_Right_Corner = crosswalk.mWaitingAreas[0].mLeavingPedFlow;
                    int P_Next_Right_Corner;
                    int P_Next_Left_Corner;

                    // mRightApproachId is set by ReadPedParameters to the counterclockwise
                    // neighbour. The crosswalk at that neighbour also delivers pedestrians to this
                    // corner, so its walk time and flows are brought in too.
                    if (corner.mRightApproachId > 0)
                    {
                        ref var next_crosswalk = ref mCrosswalks[corner.mRightApproachId];
                        next_crosswalk.mEffectiveWalkTime = CalculateEffectiveWalkTime(tp,
                                                                                       corner.mRightApproachId);

                        GWsec_ped = next_crosswalk.mEffectiveWalkTime / 10.0f;
                        P_Next_Right_Corner = next_crosswalk.mWaitingAreas[0].mLeavingPedFlow;
                        // Uses the same per-cycle waiting formula as Q_PedL, applied to the
                        // neighbour's waiting area 0 flow and the neighbour's own walk time.
                        Q_PedR
                        = P_Next_Right_Corner * Cycle60 / 3600.0f * (Cycle60 - GWsec_ped) * (Cycle60 - GWsec_ped) / (2.0f * Cycle60);
                        P_Next_Left_Corner = next_crosswalk.mWaitingAreas[1].mLeavingPedFlow;
                    }
                    else
                    {
                        // With no neighbour, none of the flows from a second crosswalk add to this
                        // corner.
                        P_Next_Right_Corner = 0;
                        Q_PedR = 0.0f;
                        P_Next_Left_Corner = 0;
                    }
                    
                    /**************************************/
                    /* Effective circulation area, sq ft  */
                    /**************************************/

                    double A_Corner;
                    // A corner area of 0 means no value is set, so the area is computed from the
                    // corner sizes. Either way the value is scaled down by 100.
                    if (GrapHelpUnitUnit.OverridableToInt(corner.mCornerArea) == 0.0)
                        A_Corner = CalculateCrosswalkRightCornerArea(app_id) / 100.0;
                    else
                        A_Corner = GrapHelpUnitUnit.OverridableToInt(corner.mCornerArea) / 100.0;

                    // On a metric net the area is converted to square feet, because the constants
                    // below are applied in feet.
                    if (metric) 
                        A_Corner *= GrapHelpUnitUnit.METER_TO_FEET * GrapHelpUnitUnit.METER_TO_FEET;

                    // Effective corner space-time is the cycle times the corner area, minus the
                    // space held by pedestrians waiting to cross either crosswalk.
                    double A_Eff = Cycle60 * A_Corner - 
                                   HCM7thPedUnit.HCM7th_WAITING_PED_AREA *
                                   (Q_PedL + Q_PedR);

                    int P_sw_corner = corner.mSidewalkPedFlow;
                    // Total pedestrians using the corner per cycle: the four crosswalk flows plus
                    // the sidewalk flow, scaled by cycle / 3600.
                    double Q_conv = (P_Next_Left_Corner + P_Next_Right_Corner + P_Right_Corner + P_Left_Corner + P_sw_corner) * Cycle60 / 3600.0f;

                    double A_cir;
                    // With no pedestrians through the corner, the area per pedestrian is 0 and the
                    // quality is '-' rather than a grade.
                    if (Q_conv == 0.0)
                    {
                        A_cir = 0.0;
                        corner.mCornerQualityOfService = '-';
                    }
                    else
                    {
                        // Space per circulating pedestrian is the effective space-time divided by
                        // the average circulation time times the pedestrian count.
                        A_cir = A_Eff / Convert.ToDouble(HCM7thPedUnit.HCM7th_AVARAGE_CIRCULATION_TIME * Q_conv);
                        corner.mCornerQualityOfService = PedSpaceToCornerQuality((float)A_cir);
                    }

                    // Results are stored in the net's units, so on a metric net the square-foot
                    // value is divided by METER_TO_FEET twice.
                    if (metric)
                        corner.mCornerCirculationAreaPerPed = (float)(A_cir / GrapHelpUnitUnit.METER_TO_FEET /
                                                                      GrapHelpUnitUnit.METER_TO_FEET);
                    else
                        corner.mCornerCirculationAreaPerPed = (float)A_cir;
                    /*******************************************/
                    /* Crosswalk effective valid circulation   */
                    /* area during full walk phase, sq ft      */
                    /*******************************************/

                    S85 = GrapHelpUnitUnit.OverridableToInt(mHCM7thPedSpeed) / 10.0f;

                    // The speed is kept in tenths, so dividing by 10 gives for example 40 → 4.0;
                    // metric speeds are then converted to feet.
                    if (metric)
                        S85 = (float)(S85 * GrapHelpUnitUnit.DECIMETER_TO_FEET);

                    // Length and width are also stored in tenths and scaled to feet the same way.
                    Ll = GrapHelpUnitUnit.OverridableToInt(crosswalk.mCrosswalkLength) / 10.0f;
                    W_ped = crosswalk.mCrosswalkWidth / 10.0f;

                    if (metric)
                    {
                        Ll = (float)(Ll * GrapHelpUnitUnit.DECIMETER_TO_FEET);
                        W_ped = (float)(W_ped * GrapHelpUnitUnit.DECIMETER_TO_FEET);
                    }

                    // Crosswalk space-time available during the walk: length × width × effective
                    // walk time.
                    float Acw = Ll * W_ped * GW_ped;

                    /**************************************************/
                    /* Area used by parked or moving vehicles, sq ft  */
                    /**************************************************/

                    LamdaV_R = crosswalk.mWalkExitPermLTurnVehFlow;
                    LamdaD_R = crosswalk.mWalkExitPermRTurnVehFlow;
                    LamdaD = crosswalk.mWalkEnterRTORVehFlow;

                    // Permissive turning vehicles crossing the crosswalk per cycle. The
                    // right-turn-on-red flow is not part of this sum and is used only in the score
                    // further down.
                    Q_veh = (LamdaV_R + LamdaD_R) * Cycle60 / 3600.0f;

                    // Space-time taken by turning vehicles, which C subtracts from the crosswalk
                    // space-time.
                    Sv = HCM7thPedUnit.HCM7th_VEH_OCCUPIED_PED_SPACE * Q_veh * W_ped;

                    C = Acw - Sv;
                    /**********************************************/
                    /* Pedestrian circulation area                */
                    /**********************************************/
                    Q_PedL_Q_veh = Q_Ped_L * (Cycle60 - GW_ped) / Cycle60;
                    // P_Right_Corner is read again from waiting area 0, which is where it came
                    // from near the top of the loop.
                    P_Right_Corner = crosswalk.mWaitingAreas[0].mLeavingPedFlow;
                    Q_Ped_R = P_Right_Corner * Cycle60 / 3600.0f;
                    // Pedestrians arriving from each side while the walk is not shown, per cycle,
                    // found by scaling the flow by (cycle − walk) / cycle.
                    Q_PedR_Q_veh = Q_Ped_R * (Cycle60 - GW_ped) / Cycle60;

                    float A_mc;
                    // Without a positive walking speed, L / S85 can't be formed, so the
                    // circulation area is 0.
                    if (S85 > 0)
                    {
                        float ts_cross;
                        float ts_cross_sec;
                        float sum_Q_ts;
                        // Crossing time is a 3.2 base, plus length over speed, plus a platoon
                        // term. At a width of exactly 10 the branches agree, since 2.7 × N / 10 =
                        // 0.27 × N, so the value stays continuous across the switch.
                        if (W_ped > 10)
                        {
                            ts_cross = (float)(3.2 + Ll / S85 + 2.7 * Q_PedL_Q_veh / W_ped);
                            ts_cross_sec = (float)(3.2 + Ll / S85 + 2.7 * Q_PedR_Q_veh / W_ped);
                        }
                        else
                        {
                            ts_cross = (float)(3.2 + Ll / S85 + 0.27 * Q_PedL_Q_veh);
                            ts_cross_sec = (float)(3.2 + Ll / S85 + 0.27 * Q_PedR_Q_veh);
                        }

                        // Total crossing occupancy time of both directional flows, each weighted
                        // by its own crossing time.
                        sum_Q_ts = ts_cross * Q_Ped_L + ts_cross_sec * Q_Ped_R;

                        // When vehicles use up all the crosswalk space-time, a minimum area is
                        // used, so Tp stays positive whenever pedestrians are present.
                        if (C <= 0)
                            C = (float)HCM7thPedUnit.HCM7th_MINUTE_PED_AREA;

                        // With no pedestrians the area per pedestrian is 0, and it is graded '-'
                        // below.
                        if (sum_Q_ts > 0.0)
                            Tp = C / sum_Q_ts;
                        else
                            Tp = 0.0f;
                    }
                    else
                        Tp = 0.0f;

                    // Tp is in square feet; metric nets store it converted back.
                    if (metric)
                        crosswalk.mPedCirculationArea = (float)(Tp / GrapHelpUnitUnit.METER_TO_FEET /
                                                                GrapHelpUnitUnit.METER_TO_FEET);
                    else
                        crosswalk.mPedCirculationArea = Tp;

                    // The grade is always taken from the square-foot value, so the thresholds hold
                    // for both unit systems.
                    crosswalk.mPedCirculationAreaCode = PedCirculationAreaCode(Tp);

                    /*******************************/
                    /* Average pedestrian delay    */
                    /*******************************/
                    G_ped = (Cycle60 - GW_ped) * (Cycle60 - GW_ped) / (2.0f * Cycle60);

                    // Average delay is (cycle − walk)² / (2 × cycle). Example: cycle 91 and walk
                    // 20 give 71² / 182 ≈ 27.7, which grades as "Fair".
                    crosswalk.mPedestrianDelay = G_ped;

                    crosswalk.mPedestrianComplianceCode = PedComplianceByDelayCode(G_ped);

                    /*******************************/
                    /* Pedestrian LOS              */
                    /*******************************/
                    n_vehR = GrapHelpUnitUnit.OverridableToInt(crosswalk.mCrossVehLanesNumber);

                    float P_ConflV;
                    float P_ConflD;
                    float N_Adj_Side;

                    // The right-turn island count is used as the driveway term in the score
                    // adjustment.
                    int q_car_driveway = crosswalk.mRTIslandsNumber;

                    // On a metric net the vehicle 85th percentile speed is converted with
                    // KILOMETER_TO_MILE and rounded, so the score uses the speed in miles.
                    if (metric) 
                        S1 = (float)Math.Round(Convert.ToDouble(GrapHelpUnitUnit.OverridableToInt(crosswalk.mVeh85thPercentileSpeed) * GrapHelpUnitUnit.KILOMETER_TO_MILE), MidpointRounding.AwayFromZero);
                    else
                        S1 = GrapHelpUnitUnit.OverridableToInt(crosswalk.mVeh85thPercentileSpeed);

                    // Conflicting volume is this link's approach exit volume plus the reverse
                    // link's entry volume.
                    int v_oncomming = link.mLinkApproach.ApproachExitVolume(true) + reverse_link.mLinkApproach.ApproachEntryVolume(true);

                    // The score needs at least one crossed lane, because the conflicting volume is
                    // divided by the lane count; with zero lanes the score is 0 and the grade is
                    // '-'.
                    if (n_vehR > 0)
                    {
                        P_ConflV = (float)(0.25 * v_oncomming / n_vehR);

                        // The lane term is 0.681 × n^0.514, for example about 1.0 for 2 lanes. It
                        // is then added to the 0.5997 constant, the side and speed adjustments and
                        // 0.0401 × ln(delay).
                        S2 = (float)(0.681 * Math.Pow(n_vehR, 0.514));

                        N_Adj_Side = (float)(0.00569 * (LamdaD + LamdaV_R) / 4.0 - q_car_driveway *
                                   (0.0027 * P_ConflV - 0.1946));

                        P_ConflD = (float)(0.00013 * P_ConflV * S1);

                        S2 = (float)(0.5997 + S2 + N_Adj_Side +
                                     P_ConflD + 0.0401 * Math.Log(G_ped));
                    }
                    else
                        S2 = 0.0f;

                    crosswalk.mPedestrianCrosswalkScore = S2;
                    // A score of 5.5 or less but above 4.5 is graded 'E'; see ScoreToPedBykeLOS
                    // for the full scale.
                    crosswalk.mPedestrianCrosswalkLOS = ScoreToPedBykeLOS(S2);
                }
            }

            return true;
        }

        /// <summary>
        /// Grades the circulation area per pedestrian in square feet: above 60 A, above 40 B, above
        /// 24 C, above 15 D, above 8 E, above 0 F. Zero or negative gives '-', which marks that no
        /// pedestrians were present.
        /// </summary>
        public char PedCirculationAreaCode(float ped_area)
        {
            char ped_area_code = '-';

            if (ped_area > 60.0f)
                ped_area_code = 'A';
            else
            if (ped_area > 40.0f)
                ped_area_code = 'B';
            else
            if (ped_area > 24.0f)
                ped_area_code = 'C';
            else
            if (ped_area > 15.0f)
                ped_area_code = 'D';
            else
            if (ped_area > 8.0f)
                ped_area_code = 'E';
            else
            if (ped_area > 0.0f)
                ped_area_code = 'F';

            return ped_area_code;
        }

        /// <summary>
        /// Loads the node-wide inputs and then each approach's crosswalk, and links each
        /// crosswalk's right corner to its counterclockwise neighbour. It returns false only for a
        /// null node; approaches without a link are skipped without failing.
        /// </summary>
        public bool ReadPedParameters(TSignalized node)
        {
            if (node == null)
                return false;

            TCNode scenario_node = node.mTCNode;
            bool metric = gNetManager.NetIsMetric();

            this.mElderlyPedPercent = scenario_node.nodeScenario.mCrosswalkElderlyPedPercent;
            this.mUpgradeSlopePercent = scenario_node.nodeScenario.mCrosswalkUpgradeSlopePercent;

            // A stored speed of 0 means no value is set, so the default from the elderly share and
            // slope is used. A nonzero value is marked overridden, after a metric conversion when
            // the net is metric.
            if (scenario_node.nodeScenario.mNodePedCrosswalkSpeed == 0)
                SetDefaultAdjustedPedSpeed();
            else
                if (metric)
                mHCM7thPedSpeed = GrapHelpUnitUnit.OverrideData((int)Math.Round(scenario_node.nodeScenario.mNodePedCrosswalkSpeed / GrapHelpUnitUnit.DECIMETER_TO_FEET,
                                                                    MidpointRounding.AwayFromZero));
            else
                mHCM7thPedSpeed = GrapHelpUnitUnit.OverrideData(scenario_node.nodeScenario.mNodePedCrosswalkSpeed);

            // The crosswalk is read before linking, so the right corner that is linked already
            // holds this approach's values.
            for (int app_id = 1; app_id <= 9; app_id++)
            {
                ReadCrosswalkParameters(node, app_id);

                int ccw_approach_id = node.NextCcwApproachId(app_id);

                if (ccw_approach_id > 0)
                {
                    // The neighbour's left corner is set from this approach's right corner, and
                    // the corner records the neighbour's id. The calculation later uses that id to
                    // add the neighbour's flows.
                    mCrosswalks[ccw_approach_id].mLeftCorner = mCrosswalks[app_id].mRightCorner;
                    mCrosswalks[app_id].mRightCorner.Value.mRightApproachId = ccw_approach_id;
                }
            }

            return true;
        }

        /// <summary>
        /// Writes one approach's crosswalk values back to the scenario. Each field is saved only
        /// when it differs from the stored value, and before each write the node saves an undo
        /// state and flags a pedestrian change. Values equal to their computed defaults are stored
        /// as 0, so the next read computes them again.
        /// </summary>
        public bool WriteCrosswalkParameters(TSignalized node,
                                             int approach_id)
        {
            TCApproach approach;
            int speed_45;
            TCNode scenario_node;
            int width;
            int value;
            bool metric = false;
            int area;

            if (node == null)
                return false;

            scenario_node = node.mTCNode;
            TLink link = node.GetLink(approach_id);
            if (link == null)
                return false;
            // The crosswalk slot is chosen by the link's own approach id, the same index
            // ReadCrosswalkParameters used.
            approach_id = link.mLinkApproachId;
            approach = link.mLinkApproach;
            metric = gNetManager.NetIsMetric();
            ref var crosswalk = ref mCrosswalks[approach_id];

            approach.SetApproachFlag(SIM_ApproachFlagEnum.AF_CROSSWALK_IS_CLOSED,
                                     crosswalk.mCrosswalkIsClosed);

            if (metric)
                width = (int)Math.Round(Convert.ToDouble(crosswalk.mCrosswalkWidth * GrapHelpUnitUnit.DECIMETER_TO_FEET),
                                         MidpointRounding.AwayFromZero);
            else
                width = crosswalk.mCrosswalkWidth;

            // Stored widths are in feet, so metric widths are converted with DECIMETER_TO_FEET and
            // rounded before they are compared.
            if (approach.approachScenario.mCrosswalkWidth != width)
            {
                scenario_node.SaveForUndo();
                approach.approachScenario.mCrosswalkWidth = (ushort)width;
                scenario_node.AddToNodeCurrentChanges(new SetOf<GrapHelpUnit.ChangeEnumsSetEnum> { GrapHelpUnit.ChangeEnumsSetEnum.NODE_CHANGE_PED });
            }

            // A lane count equal to the computed one is stored as 0, which ReadCrosswalkParameters
            // reads back as "not overridden".
            if (GrapHelpUnitUnit.OverridableToInt(crosswalk.mCrossVehLanesNumber) ==
                CalculateCrosswalkVehLanesNumber(link))
            {
                value = 0;
            }
            else
                value = GrapHelpUnitUnit.OverridableToInt(crosswalk.mCrossVehLanesNumber);

            if (approach.mCrosswalkVehLanesNumber != Convert.ToByte(value))
            {
                scenario_node.SaveForUndo();
                approach.mCrosswalkVehLanesNumber = Convert.ToByte(value);
                scenario_node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
            }

            if (approach.approachScenario.mCrosswalkRTIslandsNumber != crosswalk.mRTIslandsNumber)
            {
                scenario_node.SaveForUndo();
                approach.approachScenario.mCrosswalkRTIslandsNumber = (byte)crosswalk.mRTIslandsNumber;
                scenario_node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
            }

            if (approach.approachScenario.mCrosswalkControlType != crosswalk.mCrosswalkControlType)
            {
                scenario_node.SaveForUndo();
                approach.approachScenario.mCrosswalkControlType = (byte)crosswalk.mCrosswalkControlType;
                scenario_node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
            }

            if (approach.approachScenario.mCrosswalkPhase != crosswalk.mCrosswalkPhase)
            {
                scenario_node.SaveForUndo();
                approach.approachScenario.mCrosswalkPhase = (ushort)crosswalk.mCrosswalkPhase;
                scenario_node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
            }

            // Waiting area 0 is saved to the left-corner leaving flow and waiting area 1 to the
            // right-corner one, the same mapping the read uses.
            ref var waiting_area = ref crosswalk.mWaitingAreas[0];
            if (approach.approachScenario.mCrosswalkLeftCornerLeavingPedFlow != waiting_area.mLeavingPedFlow)
            {
                scenario_node.SaveForUndo();
                approach.approachScenario.mCrosswalkLeftCornerLeavingPedFlow = (ushort)waiting_area.mLeavingPedFlow;
                scenario_node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
            }

            // This ref reassignment points waiting_area at the second waiting area; it doesn't
            // copy one into the other.
            waiting_area = ref crosswalk.mWaitingAreas[1];
            if (approach.approachScenario.mCrosswalkRightCornerLeavingPedFlow != waiting_area.mLeavingPedFlow)
            {
                scenario_node.SaveForUndo();
                approach.approachScenario.mCrosswalkRightCornerLeavingPedFlow = (ushort)waiting_area.mLeavingPedFlow;
                scenario_node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
            }

            ref var corner = ref crosswalk.mRightCorner.Value;
            if (approach.approachScenario.mCrosswalkRightCornerSidewalkPedFlow != corner.mSidewalkPedFlow)
            {
                scenario_node.SaveForUndo();
                approach.approachScenario.mCrosswalkRightCornerSidewalkPedFlow = (ushort)corner.mSidewalkPedFlow;
                scenario_node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
            }

            // Corner sizes and radius are stored in feet; in metric they are converted and rounded
            // before they are compared and again when they are written.
            if (metric)
            {
                if (approach.approachScenario.mCrosswalkRightCornerSizeA != (int)Math.Round(Convert.ToDouble(corner.mCornerSizeA * GrapHelpUnitUnit.DECIMETER_TO_FEET),
                                                                                            MidpointRounding.AwayFromZero))
                {
                    scenario_node.SaveForUndo();
                    approach.approachScenario.mCrosswalkRightCornerSizeA = (ushort)Math.Round(Convert.ToDouble(corner.mCornerSizeA * GrapHelpUnitUnit.DECIMETER_TO_FEET),
                                                                                              MidpointRounding.AwayFromZero);
                    scenario_node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
                }

                if (approach.approachScenario.mCrosswalkRightCornerSizeB != (int)Math.Round(Convert.ToDouble(corner.mCornerSizeB * GrapHelpUnitUnit.DECIMETER_TO_FEET),
                                                                                            MidpointRounding.AwayFromZero))
                {
                    scenario_node.SaveForUndo();
                    approach.approachScenario.mCrosswalkRightCornerSizeB = (ushort)Math.Round(Convert.ToDouble(corner.mCornerSizeB * GrapHelpUnitUnit.DECIMETER_TO_FEET),
                                                                                              MidpointRounding.AwayFromZero);
                    scenario_node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
                }

                if (approach.approachScenario.mCrosswalkRightCornerRadius != (ushort)Math.Round(Convert.ToDouble(corner.mCornerRadius * GrapHelpUnitUnit.DECIMETER_TO_FEET),
                                                                                                MidpointRounding.AwayFromZero))
                {
                    scenario_node.SaveForUndo();
                    approach.approachScenario.mCrosswalkRightCornerRadius = (ushort)Math.Round(Convert.ToDouble(corner.mCornerRadius * GrapHelpUnitUnit.DECIMETER_TO_FEET),
                                                                                               MidpointRounding.AwayFromZero);
                    scenario_node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
                }
            }
            else
            {
                if (approach.approachScenario.mCrosswalkRightCornerSizeA != corner.mCornerSizeA)
                {
                    scenario_node.SaveForUndo();
                    approach.approachScenario.mCrosswalkRightCornerSizeA = (ushort)corner.mCornerSizeA;
                    scenario_node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
                }

                if (approach.approachScenario.mCrosswalkRightCornerSizeB != corner.mCornerSizeB)
                {
                    scenario_node.SaveForUndo();
                    approach.approachScenario.mCrosswalkRightCornerSizeB = (ushort)corner.mCornerSizeB;
                    scenario_node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
                }

                if (approach.approachScenario.mCrosswalkRightCornerRadius != corner.mCornerRadius)
                {
                    scenario_node.SaveForUndo();
                    approach.approachScenario.mCrosswalkRightCornerRadius = (ushort)corner.mCornerRadius;
                    scenario_node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
                }
            }

            // A corner area equal to the one computed from the sizes is stored as 0. Otherwise
            // metric areas are converted to square feet and scaled by 100, the reverse of the
            // read.
            if (GrapHelpUnitUnit.OverridableToInt(corner.mCornerArea) == CalculateCrosswalkRightCornerArea(approach_id))
            {
                area = 0;
            }
            else
            if (metric)
                area = (int)Math.Round(Convert.ToDouble(GrapHelpUnitUnit.OverridableToInt(corner.mCornerArea) * GrapHelpUnitUnit.DECIMETER_TO_FEET *
                                       GrapHelpUnitUnit.DECIMETER_TO_FEET * 100.0),
                                       MidpointRounding.AwayFromZero);
            else
                area = GrapHelpUnitUnit.OverridableToInt(corner.mCornerArea);

            if (approach.approachScenario.mCrosswalkRightCornerArea != area)
            {
                scenario_node.SaveForUndo();
                approach.approachScenario.mCrosswalkRightCornerArea = (uint)area;
                scenario_node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
            }

            if (approach.approachScenario.mCrosswalkExitPermLTurnVehFlow != crosswalk.mWalkExitPermLTurnVehFlow)
            {
                scenario_node.SaveForUndo();
                approach.approachScenario.mCrosswalkExitPermLTurnVehFlow = (ushort)crosswalk.mWalkExitPermLTurnVehFlow;
                scenario_node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
            }

            if (approach.approachScenario.mCrosswalkExitPermRTurnVehFlow != crosswalk.mWalkExitPermRTurnVehFlow)
            {
                scenario_node.SaveForUndo();
                approach.approachScenario.mCrosswalkExitPermRTurnVehFlow = (ushort)crosswalk.mWalkExitPermRTurnVehFlow;
                scenario_node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
            }

            if (approach.approachScenario.mCrosswalkEnterRTORVehFlow != crosswalk.mWalkEnterRTORVehFlow)
            {
                scenario_node.SaveForUndo();
                approach.approachScenario.mCrosswalkEnterRTORVehFlow = (ushort)crosswalk.mWalkEnterRTORVehFlow;
                scenario_node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
            }

            // A speed equal to the approach speed is stored as 0, which makes the read fall back
            // to the approach speed.
            if (GrapHelpUnitUnit.OverridableToInt(crosswalk.mVeh85thPercentileSpeed) ==
                approach.approachScenario.mApproachSpeed)
            {
                speed_45 = 0;
            }
            else
            if (metric)
                speed_45 = (int)Math.Round(Convert.ToDouble(GrapHelpUnitUnit.OverridableToInt(crosswalk.mVeh85thPercentileSpeed) *
                                       GrapHelpUnitUnit.KILOMETER_TO_MILE),
                                     MidpointRounding.AwayFromZero);
            else
                speed_45 = GrapHelpUnitUnit.OverridableToInt(crosswalk.mVeh85thPercentileSpeed);

            if (approach.approachScenario.m85thPercentileSpeed != speed_45)
            {
                scenario_node.SaveForUndo();
                approach.approachScenario.m85thPercentileSpeed = (ushort)speed_45;
                scenario_node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
            }

            return true;
        }

        /// <summary>
        /// Chooses a default walking speed in tenths: 33 when more than 20 percent of pedestrians
        /// are elderly, otherwise 40, minus 3 on slopes of 10 percent or more. Example: 25 percent
        /// elderly on a 12 percent slope gives 30, which is 3.0 after the calculation divides it by
        /// 10.
        /// </summary>
        public void SetDefaultAdjustedPedSpeed()
        {
            int speed45;
            if (mElderlyPedPercent > 20)
                speed45 = 33;
            else
                speed45 = 40;

            if (mUpgradeSlopePercent >= 10)
                speed45 -= 3;

            // On metric nets the default is converted with DECIMETER_TO_FEET and rounded, the same
            // conversion ReadPedParameters applies to a stored speed.
            if (gNetManager.NetIsMetric())
                speed45 = (int)Math.Round(speed45 /
                GrapHelpUnitUnit.DECIMETER_TO_FEET,
                MidpointRounding.AwayFromZero);

            // The default is stored as not overridden, so WritePedParameters saves 0 for it.
            this.mHCM7thPedSpeed = GrapHelpUnitUnit.IntToOverridable(speed45);
        }

        /// <summary>
        /// Writes the node-wide pedestrian inputs back to the scenario, saving an undo state before
        /// each changed field.
        /// </summary>
        public void WritePedParameters(TCNode node)
        {
            if (node == null)
                return;

            bool metric = gNetManager.NetIsMetric();

            int value;

            // Only an overridden speed is saved; a default speed is stored as 0, so it is computed
            // again from the elderly share and slope on the next read.
            if (GrapHelpUnitUnit.DataIsOverridden(mHCM7thPedSpeed))
            {
                if (metric)
                    value = (int)Math.Round(Convert.ToDouble(GrapHelpUnitUnit.OverridableToInt(mHCM7thPedSpeed) *
                              GrapHelpUnitUnit.DECIMETER_TO_FEET), MidpointRounding.AwayFromZero);
                else
                    value = GrapHelpUnitUnit.OverridableToInt(mHCM7thPedSpeed);
            }
            else
                value = 0;

            if (node.nodeScenario.mNodePedCrosswalkSpeed != value)
            {
                node.SaveForUndo();
                node.nodeScenario.mNodePedCrosswalkSpeed = (ushort)value;
                node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
            }

            if (this.mElderlyPedPercent != node.nodeScenario.mCrosswalkElderlyPedPercent)
            {
                node.SaveForUndo();
                node.nodeScenario.mCrosswalkElderlyPedPercent = (ushort)this.mElderlyPedPercent;
                node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
            }

            if (this.mUpgradeSlopePercent != node.nodeScenario.mCrosswalkUpgradeSlopePercent)
            {
                node.SaveForUndo();
                node.nodeScenario.mCrosswalkUpgradeSlopePercent = (ushort)this.mUpgradeSlopePercent;
                node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
            }
        }

        /// <summary>
        /// Returns the effective walk time for an approach, in the stored phase-time units, or 0
        /// when the phase id is outside 1 to 32, the phase is missing, or the control type matches
        /// none of the cases.
        /// </summary>
        private int CalculateEffectiveWalkTime(TCTimePlan tp,
                                               int approach_id)
        {
            int effective_walk_time = 0;
            ref var crosswalk = ref mCrosswalks[approach_id];
            // Phase ids outside 1 to 32 are never used as an index into the phase table.
            if ((crosswalk.mCrosswalkPhase > 0) && (crosswalk.mCrosswalkPhase <= 32))
            {
                TCPhase phase;

                phase = tp.timePlanScenario.mTimePlanPhases[crosswalk.mCrosswalkPhase];

                if (phase == null)
                    return 0;

                // Actuated and pretimed crossings use the phase walk time plus the
                // walk-on-don't-walk allowance.
                if (crosswalk.mCrosswalkControlType == HCM7thPedUnit.HCM7th_PED_ACTUATED ||
                    crosswalk.mCrosswalkControlType == HCM7thPedUnit.HCM7th_PED_PRETIMED)
                    effective_walk_time = phase.mWalkTime + HCM7thPedUnit.HCM7th_WALK_ON_DONT_WALK_TIME;
                else
                if (crosswalk.mCrosswalkControlType == HCM7thPedUnit.HCM7th_PED_ACTUATED_REST_IN_WALK)
                    effective_walk_time = phase.fmaxSplit - phase.mPhaseYellowTime -
                           phase.mPhaseAllRedtime - phase.mFlashDontWalkTime +
                           HCM7thPedUnit.HCM7th_WALK_ON_DONT_WALK_TIME;
                else
                if (crosswalk.mCrosswalkControlType == HCM7thPedUnit.HCM7th_PED_NO_SIGNAL_HEAD)
                    effective_walk_time = phase.fmaxSplit - phase.mPhaseYellowTime - phase.mPhaseAllRedtime;
            }

            return effective_walk_time;
        }

        /// <summary>
        /// Signature of the local function in ReadCrosswalkParameters that returns the overridable
        /// crosswalk length.
        /// </summary>
        private delegate SIM_Overridable ReadCrosswalkParameters_GetCrosswalkLength(TSignalized aNode,
                                                                                    TCApproach aApproach);

        /// <summary>
        /// Grades average pedestrian delay: above 30 "Poor", above 10 "Fair", above 0 "Good",
        /// otherwise "-".
        /// </summary>
        private string PedComplianceByDelayCode(float ped_delay)
        {
            string compliance_code = "-";

            if (ped_delay > 30.0f)
                compliance_code = "Poor";
            else
            if (ped_delay > 10.0f)
                compliance_code = "Fair";
            else
            if (ped_delay > 0.0f)
                compliance_code = "Good";

            return compliance_code;
        }

        /// <summary>
        /// Grades corner space per pedestrian on the same thresholds as PedCirculationAreaCode,
        /// except that the default is 'F', so any value of 8 or less, zero included, grades F.
        /// </summary>
        private char PedSpaceToCornerQuality(float ped_space)
        {
            char ped_space_code = 'F';

            if (ped_space > 60.0f)
                ped_space_code = 'A';
            else
            if (ped_space > 40.0f)
                ped_space_code = 'B';
            else
            if (ped_space > 24.0f)
                ped_space_code = 'C';
            else
            if (ped_space > 15.0f)
                ped_space_code = 'D';
            else
            if (ped_space > 8.0f)
                ped_space_code = 'E';

            return ped_space_code;
        }

        /// <summary>
        /// Loads one approach's crosswalk and corner inputs from the scenario into mCrosswalks. A
        /// stored 0 means no value is set: a default or a computed value is used and marked not
        /// overridden, while a nonzero stored value is marked overridden. Metric conversions happen
        /// as values are read.
        /// </summary>
        private bool ReadCrosswalkParameters(TSignalized node,
                                             int app_id)
        {
            TCApproach approach;
            int approach_id;
            bool metric;
            ReadCrosswalkParameters_GetCrosswalkLength GetCrosswalkLength = null;
            // Gives the crosswalk length. When no value is stored yet, it takes the stop bar
            // length and saves it into the scenario. The user-changed flag decides whether the
            // result is marked overridden.
            GetCrosswalkLength = (TSignalized aNode,
                                  TCApproach aApproach) => {
                int width;
                float width_f = 0;
                SIM_Overridable crosswalk_width = new SIM_Overridable();

                // A stored value of zero or less counts as not yet set.
                if (aNode.mTCNode.mApproachs[aApproach.mApproachId].approachScenario.mHCM7thCrosswalkWidthInFeet <= 0.0)
                {
                    width = aNode.GetLink(aApproach.mApproachId).GetStopBarLength();

                    // This writes back into the scenario, so later reads take the stored branch
                    // and use this value instead of the stop bar length.
                    aNode.mTCNode.mApproachs[aApproach.mApproachId].approachScenario.mHCM7thCrosswalkWidthInFeet = width;

                    if (gNetManager.NetIsMetric())
                        width = (int)Math.Round(width / GrapHelpUnitUnit.METER_TO_FEET,
                                                MidpointRounding.AwayFromZero);

                    width_f = width;
                }
                else
                {
                    width_f = aNode.mTCNode.mApproachs[aApproach.mApproachId].approachScenario.mHCM7thCrosswalkWidthInFeet;

                    if (gNetManager.NetIsMetric())
                        width_f = (float)(width_f / GrapHelpUnitUnit.DECIMETER_TO_FEET);
                }

                if (aNode.mTCNode.mApproachs[aApproach.mApproachId].approachScenario.mHCM7thCrosswalkWidthChangedByUser)
                    crosswalk_width = GrapHelpUnitUnit.OverrideData((int)Math.Round(Convert.ToDouble(width_f), MidpointRounding.AwayFromZero));
                else
                    crosswalk_width = GrapHelpUnitUnit.IntToOverridable((int)Math.Round(Convert.ToDouble(width_f), MidpointRounding.AwayFromZero));

                return crosswalk_width;
            };

            TLink link = node.GetLink(app_id);
            if (link == null)
                return false;
            approach_id = link.mLinkApproachId;
            approach = link.mLinkApproach;
            metric = gNetManager.NetIsMetric();

            ref var crosswalk = ref mCrosswalks[approach_id];

            // The closed flag is read here; a closed crosswalk makes CalculateHCM7thPed return
            // false.
            crosswalk.mCrosswalkIsClosed = approach.GetApproachFlag(SIM_ApproachFlagEnum.AF_CROSSWALK_IS_CLOSED);

            crosswalk.mCrosswalkLength = GetCrosswalkLength(node, approach);

            // A width of 0 takes the default width in feet, converted when the net is metric.
            if (approach.approachScenario.mCrosswalkWidth == 0)
                crosswalk.mCrosswalkWidth = metric ? (int)Math.Round(HCM7thPedUnit.HCM7th_SIM_DEFAULT_CRASSWALK_WIDTH_F / GrapHelpUnitUnit.DECIMETER_TO_FEET,
                                                                     MidpointRounding.AwayFromZero)
                                                   : HCM7thPedUnit.HCM7th_SIM_DEFAULT_CRASSWALK_WIDTH_F;
            else
                if (metric)
                crosswalk.mCrosswalkWidth = (int)Math.Round(approach.approachScenario.mCrosswalkWidth / GrapHelpUnitUnit.DECIMETER_TO_FEET,
                                                 MidpointRounding.AwayFromZero);
            else
                crosswalk.mCrosswalkWidth = approach.approachScenario.mCrosswalkWidth;

            // A stored lane count of 0 means the count is computed from the link's lanes.
            if (approach.mCrosswalkVehLanesNumber == 0)
                crosswalk.mCrossVehLanesNumber = GrapHelpUnitUnit.IntToOverridable(CalculateCrosswalkVehLanesNumber(link));
            else
                crosswalk.mCrossVehLanesNumber = GrapHelpUnitUnit.OverrideData(approach.mCrosswalkVehLanesNumber);

            crosswalk.mRTIslandsNumber = approach.approachScenario.mCrosswalkRTIslandsNumber;

            crosswalk.mCrosswalkControlType = approach.approachScenario.mCrosswalkControlType;

            // A phase must be chosen before the effective walk time is computed, because that time
            // is looked up through the phase.
            if (approach.approachScenario.mCrosswalkPhase == 0) 
                crosswalk.mCrosswalkPhase = CalculateCrosswalkPhase(node, app_id);
            else
                crosswalk.mCrosswalkPhase = approach.approachScenario.mCrosswalkPhase;

            TCTimePlan tp = node.mTCNode.GetTimePlan();

            crosswalk.mEffectiveWalkTime = CalculateEffectiveWalkTime(tp,
                                                                      app_id);


            // The scenario's left-corner flow goes to waiting area 0 and the right-corner flow to
            // waiting area 1.
            crosswalk.mWaitingAreas[0].mLeavingPedFlow = approach.approachScenario.mCrosswalkLeftCornerLeavingPedFlow;

            crosswalk.mWaitingAreas[1].mLeavingPedFlow = approach.approachScenario.mCrosswalkRightCornerLeavingPedFlow;

            ref var corner = ref crosswalk.mRightCorner.Value;
            corner.mSidewalkPedFlow = approach.approachScenario.mCrosswalkRightCornerSidewalkPedFlow;

            // Corner sizes default when 0, and metric nets convert them from feet afterwards.
            if (approach.approachScenario.mCrosswalkRightCornerSizeA == 0)
                corner.mCornerSizeA = HCM7thPedUnit.HCM7th_SIM_DEFAULT_WAITING_AREA_SIZE_F;
            else
                corner.mCornerSizeA = approach.approachScenario.mCrosswalkRightCornerSizeA;

            if (metric)
                corner.mCornerSizeA = (int)Math.Round(corner.mCornerSizeA / GrapHelpUnitUnit.DECIMETER_TO_FEET,
                                       MidpointRounding.AwayFromZero);

            if (approach.approachScenario.mCrosswalkRightCornerSizeB == 0)
                corner.mCornerSizeB = HCM7thPedUnit.HCM7th_SIM_DEFAULT_WAITING_AREA_SIZE_F;
            else
                corner.mCornerSizeB = approach.approachScenario.mCrosswalkRightCornerSizeB;

            if (metric)
                corner.mCornerSizeB = (int)Math.Round(corner.mCornerSizeB / GrapHelpUnitUnit.DECIMETER_TO_FEET,
                                                      MidpointRounding.AwayFromZero);

            if (metric)
                corner.mCornerRadius = (int)Math.Round(approach.approachScenario.mCrosswalkRightCornerRadius / GrapHelpUnitUnit.DECIMETER_TO_FEET,
                                                       MidpointRounding.AwayFromZero);
            else
                corner.mCornerRadius = approach.approachScenario.mCrosswalkRightCornerRadius;

            // The computed area needs size A, size B and the radius set above, so it must come
            // after them.
            if (approach.approachScenario.mCrosswalkRightCornerArea == 0)
                corner.mCornerArea = GrapHelpUnitUnit.IntToOverridable(CalculateCrosswalkRightCornerArea(approach_id));
            else
                if (metric)
                corner.mCornerArea = GrapHelpUnitUnit.OverrideData((int)Math.Round(approach.approachScenario.mCrosswalkRightCornerArea /
                                                                        (100.0 * GrapHelpUnitUnit.DECIMETER_TO_FEET *
                                                                         GrapHelpUnitUnit.DECIMETER_TO_FEET),
                                                                         MidpointRounding.AwayFromZero));
            else
                corner.mCornerArea = GrapHelpUnitUnit.OverrideData((int)approach.approachScenario.mCrosswalkRightCornerArea);

            crosswalk.mWalkExitPermLTurnVehFlow = approach.approachScenario.mCrosswalkExitPermLTurnVehFlow;

            crosswalk.mWalkExitPermRTurnVehFlow = approach.approachScenario.mCrosswalkExitPermRTurnVehFlow;

            crosswalk.mWalkEnterRTORVehFlow = approach.approachScenario.mCrosswalkEnterRTORVehFlow;

            // A stored 85th percentile speed of 0 falls back to the approach speed, which is taken
            // without metric conversion.
            if (approach.approachScenario.m85thPercentileSpeed == 0)
                crosswalk.mVeh85thPercentileSpeed = GrapHelpUnitUnit.IntToOverridable(approach.approachScenario.mApproachSpeed);
            else
                if (metric)
                crosswalk.mVeh85thPercentileSpeed = GrapHelpUnitUnit.OverrideData((int)Math.Round(approach.approachScenario.m85thPercentileSpeed /
                                                                      GrapHelpUnitUnit.KILOMETER_TO_MILE,
                                                                      MidpointRounding.AwayFromZero));
            else
                crosswalk.mVeh85thPercentileSpeed = GrapHelpUnitUnit.OverrideData(approach.approachScenario.m85thPercentileSpeed);

            return true;
        }


        /// <summary>
        /// Grades the crosswalk score: above 5.5 F, above 4.5 E, above 3.5 D, above 2.5 C, above
        /// 1.5 B, above 0 A; zero or negative gives '-'.
        /// </summary>
        private char ScoreToPedBykeLOS(float score)
        {
            char s_c = '-';

            if (score > 5.5)
                s_c = 'F';
            else
            if (score > 4.5)
                s_c = 'E';
            else
            if (score > 3.5)
                s_c = 'D';
            else
            if (score > 2.5)
                s_c = 'C';
            else
            if (score > 1.5)
                s_c = 'B';
            else
            if (score > 0.0)
                s_c = 'A';

            return s_c;
        }

        /// <summary>
        /// Resets the result fields of crosswalks 1 to 9 to zero and '-', so approaches the
        /// calculation skips show no stale results.
        /// </summary>
        private void ClearHCM7thPedResults(TSignalized node)
        {
            if (node == null)
                return;

            for (int i = 1; i <= 9; i++)
            {
                ref var crosswalk = ref mCrosswalks[i];

                crosswalk.mPedCirculationArea = 0.0f;
                crosswalk.mPedCirculationAreaCode = '-';
                crosswalk.mPedestrianDelay = 0.0f;
                crosswalk.mPedestrianComplianceCode = "-";
                crosswalk.mPedestrianCrosswalkScore = 0.0f;
                crosswalk.mPedestrianCrosswalkLOS = '-';

                // Each crosswalk gets a new right corner, replacing any corner from an earlier
                // run; the corner inputs must then be read again before the calculation.
                crosswalk.mRightCorner = new HCM7th_SIM_Corner_Ptr();
                ref var corner = ref crosswalk.mRightCorner.Value;
                corner.mCornerCirculationAreaPerPed = 0.0f;
                corner.mCornerQualityOfService = '-';
            }
        }
    }
}
