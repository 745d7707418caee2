/*
 * Computes pedestrian results for a signalized node, crosswalk by crosswalk. The results are
 * corner circulation area and quality, crosswalk circulation area and code, pedestrian delay and
 * compliance rating, and a crosswalk score with its LOS letter. The code also moves pedestrian
 * inputs between the node's stored scenario data and this object. State lives in mCrosswalks,
 * indexed by approach id 1 to 9, plus three node-wide fields; CalculateHCMPed clears the results,
 * reloads every input through ReadPedParameters, then evaluates each approach in order. The Write
 * methods push edited inputs back: a stored zero means "derive or default this value", and metric
 * values are converted at this boundary while the formulas run in feet and seconds.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Geometry;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Pointers;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;
using System;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM7th {

    public class HCM7th_SignalPed : HCM_Signal_PedBase {
        /// <summary>
        /// Share of elderly pedestrians in percent; above 20 it lowers the default walking speed,
        /// so ReadPedNodeParameters loads it before any default speed is chosen.
        /// </summary>
        public int mElderlyPedPercent;
        /// <summary>
        /// Slope in percent; 10 or more takes 3 tenths off the default walking speed in
        /// SetDefaultAdjustedPedSpeed.
        /// </summary>
        public int mUpgradeSlopePercent;
        /// <summary>
        /// Walking speed kept in tenths, so 40 is used as 4.0 by CalculateHCMPed; only an
        /// overridden value is written back to the node, otherwise the node keeps 0.
        /// </summary>
        public Overridable mHCM7thPedSpeed;

        /// <summary>
        /// Per-approach crosswalk data indexed by approach id; every loop in this class uses slots
        /// 1 to 9, so slot 0 is never read or reset by them. Elements are accessed through ref so
        /// edits land in the array itself.
        /// </summary>
        public HCM7th_Signal_Crosswalk[]/* 10 */
        mCrosswalks = new HCM7th_Signal_Crosswalk[10];

        /// <summary>
        /// Gives every crosswalk its two waiting areas; ReadCrosswalkParameters puts the
        /// left-corner leaving flow in index 0 and the right-corner leaving flow in index 1.
        /// </summary>
        public HCM7th_SignalPed() {
            for (int i = 0; i < this.mCrosswalks.Length; i++) {
                this.mCrosswalks[i].mWaitingAreas = new HCM7th_Signal_CrosswalkWaitingArea[2];
            }
        }

        /// <summary>
        /// Default crosswalk phase: the protected phase of the main-direction lane group on the
        /// clockwise-next approach. Returns 0 when there is no next approach, its slot is empty or
        /// it has no main direction; ReadCrosswalkParameters calls this only when the stored phase
        /// is 0.
        /// </summary>
        public override int CalculateCrosswalkPhase(TCSignal node, int app_id) {
            int ccw_app_id = node.NextCwApproachId(app_id);
            if (ccw_app_id == 0) {
                return 0;
            }
            TCApproach ccw_app = node.mApproachs[ccw_app_id];
            if (ccw_app == null) {
                return 0;
            }
            var dir = ccw_app.FindMainDirection();
            if (dir == DirectionEnum.LN_NONE) {
                return 0;
            }
            return ccw_app.lngrps[(int)dir].PhaseId((SIM_ProtPermPhaseType.SIM_PROTECTED), 0);
        }

        /// <summary>
        /// Corner area is currently based on Synchro's equation, but HCM's is different.
        /// </summary>
        public override int CalculateCrosswalkRightCornerArea(TCNode node, int approach_id) {
            int corner_int_app_area;
            // Corner size A times size B minus 0.215 times the squared radius, rounded half away
            // from zero: sizes 10 and 12 with radius 4 give 120 - 3.44 = 116.56, so 117. The
            // inputs come from this crosswalk's right corner, so they must already be loaded.
            int App_area = (int)Math.Round((mCrosswalks[approach_id].mRightCorner.Value.mCornerSizeA * mCrosswalks[approach_id].mRightCorner.Value.mCornerSizeB - 0.215 * mCrosswalks[approach_id].mRightCorner.Value.mCornerRadius * mCrosswalks[approach_id].mRightCorner.Value.mCornerRadius),
                            MidpointRounding.AwayFromZero);

            // As App_area is in squared units we need to divide into 100 instead DECIMETER_TO_FEET.
            if (((TCNetwork)node.mNodeNet).mIsMetric) {
                // Metric example: 117 becomes round(1.17) = 1, and any area below 50 rounds to 0.
                corner_int_app_area = (int)Math.Round(App_area / 100.0, MidpointRounding.AwayFromZero);
            } else {

                // Imperial areas are already whole numbers, so rounding leaves them unchanged.
                corner_int_app_area = (int)Math.Round((double)App_area, MidpointRounding.AwayFromZero);
            }

            return corner_int_app_area;
        }

        /// <summary>
        /// CalculateCrosswalkVehLanesNumber is based on Synchro's equation, but HCM's is different.
        /// </summary>
        public override int CalculateCrosswalkVehLanesNumber(TCApproach approach) {
            if (approach == null) {
                return 0;
            }

            // The lanes to cross are this approach link's lanes minus its right-turn-only ones,
            // plus the reverse link's main lanes minus its merge-right added lanes. For example, 3
            // + 2 - 0 = 5. WriteCrosswalkParameters compares the user's count against this value
            // to decide whether it is an override.
            LinkGeometry approach_geom = ((TCNode)approach.mApproachNode).geometry.GetLink(approach.mApproachId);
            LinkGeometry reverse_approach_geom = ((TCNode)approach.mApproachNode).geometry.GetReverseLink(approach.mApproachId);

            return approach_geom.NotRTOnlyLanesNumber + reverse_approach_geom.LinkMainLanesNumber - reverse_approach_geom.MergeRightAddedLanesNumber;
        }

        /// <summary>
        /// Returns false when the node is null or the cycle rounds to zero seconds. It also returns
        /// false as soon as it meets a closed crosswalk; approaches before that one keep their new
        /// results and those after it keep the cleared ones. Otherwise returns true after every
        /// approach has been evaluated.
        /// </summary>
        public override bool CalculateHCMPed(TCSignal node) {
            float ficycle = 0;
            float ped_delay = 0;
            float _delay_component = 0;
            float _speed_component = 0;
            float _turn_component = 0;
            float _L_component = 0;
            float walk_time = 0;
            float _crosswalk_score = 0;
            bool is_metric = false;
            float crosswalk_length = 0;
            TCApproach int_curr_app;
            double ped_space = 0;
            float xwalk_space_adequacy = 0;
            float nlanes_number = 0;
            float left_cycle_ped_vol = 0;
            float right_cycle_ped_vol = 0;
            float ccw_walk_time = 0;
            float left_waiting_ped_vol = 0;
            float right_waiting_ped_vol = 0;
            float rt_islands_number = 0;
            double corner_ped_vol = 0;
            float turn_veh_vol = 0;
            float vehs_per_lane = 0;
            float scorner_ped_vol = 0;
            float noncorner_ped_vol = 0;
            TCApproach int_opp_app;
            float veh_speed = 0;
            double corner_wa = 0;
            float speed = 0;
            float ped_crossing_time = 0;
            TCTimePlan tp;
            double crossing_time = 0;
            float available_time_space = 0;
            float numerator = 0;
            float left_crossing_time = 0;
            float right_crossing_time = 0;
            int sidewalk_ped_flow = 0;
            int ccw_right_leaving_ped_flow = 0;
            int ccw_left_leaving_ped_flow = 0;
            int left_leaving_ped_flow = 0;
            int right_leaving_ped_flow = 0;
            float exit_lt_veh_flow = 0;
            float enter_rtor_veh_flow = 0;
            float exit_rt_veh_flow = 0;
            int veh_volume = 0;
            float route_width = 0;

            if (node == null) {
                return false;
            }

            is_metric = ((TCNetwork)node.mNodeNet).mIsMetric;

            // The order is required. Clearing replaces every right-corner object, so
            // ReadPedParameters must follow to refill corner inputs and relink each neighbour's
            // left corner.
            this.ClearHCM7thPedResults(node);
            this.ReadPedParameters(node);
            tp = node.GetTimePlan();
            // The cycle is held in tenths of seconds and rounded to whole seconds: 900 gives 90,
            // while anything below 5 rounds to 0 and ends the calculation.
            ficycle = (float)Math.Round(tp.timePlanScenario.mTimePlanCycle / 10.0, MidpointRounding.AwayFromZero);

            if ((int)ficycle == 0) {
                return false;
            }

            for (int i = 1; i <= 9; i++) {
                if (node.mApproachs[i] == null) continue;

                int_curr_app = node.mApproachs[i];
                // The reverse approach supplies the entry volume that is added to this approach's
                // exit volume for the crosswalk score.
                int_opp_app = int_curr_app.ReverseApp();

                ref var crosswalk = ref this.mCrosswalks[i];

                // Recomputed from the current time plan; the result is in tenths, so walk_time is
                // in seconds (200 gives 20).
                crosswalk.mEffectiveWalkTime = this.CalculateEffectiveWalkTime(tp, i);
                walk_time = crosswalk.mEffectiveWalkTime / 10f;

                if (crosswalk.mCrosswalkIsClosed) {
                    return false;//no continue
                }

                // Corner results below are written through this ref into the right-corner object
                // itself.
                ref var corner = ref crosswalk.mRightCorner.Value;

                right_leaving_ped_flow = crosswalk.mWaitingAreas[1].mLeavingPedFlow;
                // Converts the hourly leaving flow into pedestrians per cycle: 360 p/h with a 90 s
                // cycle gives 360 * 90 / 3600 = 9.
                right_cycle_ped_vol = right_leaving_ped_flow * ficycle / 3600f;
                // Time-space taken by these pedestrians while they wait through the non-walk
                // interval. With 9 per cycle, C = 90 and g = 20, this is 9 * 70 * 70 / 180, about
                // 245 pedestrian-seconds.
                noncorner_ped_vol = right_cycle_ped_vol * (ficycle - walk_time) * (ficycle - walk_time) / (2f * ficycle);
                left_leaving_ped_flow = crosswalk.mWaitingAreas[0].mLeavingPedFlow;

                // mRightApproachId is set by ReadPedParameters to the counter-clockwise neighbour,
                // whose left corner is this corner. That crosswalk's left waiting flow adds a
                // second waiting term, and both of its leaving flows count toward corner volume. A
                // value of 0 means no neighbour, and those terms are zeroed.
                if (corner.mRightApproachId > 0) {
                    ref var ccw_opp_crosswalk = ref this.mCrosswalks[corner.mRightApproachId];
                    // Also refreshes the neighbour's stored effective walk time from the same time
                    // plan.
                    ccw_opp_crosswalk.mEffectiveWalkTime = this.CalculateEffectiveWalkTime(tp, corner.mRightApproachId);
                    ccw_walk_time = ccw_opp_crosswalk.mEffectiveWalkTime / 10f;
                    ccw_left_leaving_ped_flow = ccw_opp_crosswalk.mWaitingAreas[0].mLeavingPedFlow;
                    scorner_ped_vol = ccw_left_leaving_ped_flow * ficycle / 3600f * (ficycle - ccw_walk_time) * (ficycle - ccw_walk_time) / (2f * ficycle);
                    ccw_right_leaving_ped_flow = ccw_opp_crosswalk.mWaitingAreas[1].mLeavingPedFlow;
                }
                else {
                    ccw_left_leaving_ped_flow = 0;
                    scorner_ped_vol = 0;
                    ccw_right_leaving_ped_flow = 0;
                }

                //HCM: Estimate Corner Area
                if (corner.mCornerArea.OverridableToInt() == 0) {

                    corner_wa = this.CalculateCrosswalkRightCornerArea(node, i) / 100d;
                }
                else {

                    corner_wa = corner.mCornerArea.OverridableToInt() / 100d;
                }

                if (is_metric) {
                    // Metric areas are converted to square feet so the rest of the corner
                    // calculation works in feet.
                    corner_wa = corner_wa * GrapHelpUnitUnit.METER_TO_FEET * GrapHelpUnitUnit.METER_TO_FEET;
                }

                // Despite its name, this holds the corner's available time-space: cycle length
                // times corner area, minus the waiting pedestrians' pedestrian-seconds scaled by
                // HCM_WAITING_PED_AREA. It can go negative when waiting demand exceeds the area.
                crossing_time = ficycle * corner_wa - HCM_CommonConstantsBase.HCM_WAITING_PED_AREA *
                    (noncorner_ped_vol + scorner_ped_vol);
                sidewalk_ped_flow = corner.mSidewalkPedFlow;
                // Counts every flow using the corner: both leaving flows of this crosswalk, both
                // leaving flows of the neighbour and the sidewalk flow, converted to pedestrians
                // per cycle.
                corner_ped_vol = (ccw_right_leaving_ped_flow + ccw_left_leaving_ped_flow + left_leaving_ped_flow + right_leaving_ped_flow + sidewalk_ped_flow) * ficycle / 3600f;
                // With no pedestrians at the corner the space stays 0 and the quality is '-',
                // which also avoids dividing by zero.
                if (corner_ped_vol == 0) {
                    ped_space = 0;
                    corner.mCornerQualityOfService = '-';
                }
                else {
                    // Space per pedestrian is time-space divided by the average circulation time
                    // times pedestrians per cycle. A negative time-space gives a negative space,
                    // which PedSpaceToCornerQuality rates 'F'.
                    ped_space = crossing_time / Convert.ToDouble(HCM_CommonConstantsBase.HCM_AVARAGE_CIRCULATION_TIME * corner_ped_vol);
                    corner.mCornerQualityOfService = this.PedSpaceToCornerQuality((float)ped_space);
                }

                if (is_metric) {
                    // Metric networks store square metres, but the quality letter above was taken
                    // from the square-foot value.
                    corner.mCornerCirculationAreaPerPed = (float)(ped_space / (GrapHelpUnitUnit.METER_TO_FEET * GrapHelpUnitUnit.METER_TO_FEET));
                } else {

                    corner.mCornerCirculationAreaPerPed = (float)ped_space;
                }

                // Speed is read in tenths, so 40 becomes 4.0; metric speeds are converted to feet
                // so that length divided by speed yields seconds.
                speed = this.mHCM7thPedSpeed.OverridableToInt() / 10f;
                if (is_metric) {
                    speed = (float)(speed * GrapHelpUnitUnit.DECIMETER_TO_FEET);
                }

                // Length and width are also stored in tenths and converted to feet on metric
                // networks.
                crosswalk_length = crosswalk.mCrosswalkLength.OverridableToInt() / 10f;
                route_width = crosswalk.mCrosswalkWidth / 10f;

                if (is_metric) {
                    crosswalk_length = (float)(crosswalk_length * GrapHelpUnitUnit.DECIMETER_TO_FEET);
                    route_width = (float)(route_width * GrapHelpUnitUnit.DECIMETER_TO_FEET);
                }

                // Time-space offered by the crosswalk during walk is length times width times
                // effective walk time: 48 ft by 12 ft over 20 s gives 11,520.
                float crosswalk_area = crosswalk_length * route_width * walk_time;

                exit_lt_veh_flow = crosswalk.mWalkExitPermLTurnVehFlow;
                exit_rt_veh_flow = crosswalk.mWalkExitPermRTurnVehFlow;
                enter_rtor_veh_flow = crosswalk.mWalkEnterRTORVehFlow;

                // Permitted turning vehicles crossing during walk are counted per cycle. Each one
                // removes HCM_VEH_OCCUPIED_PED_SPACE times the crosswalk width from the available
                // time-space.
                turn_veh_vol = (exit_lt_veh_flow + exit_rt_veh_flow) * ficycle / 3600f;
                numerator = (float)HCM_CommonConstantsBase.HCM_VEH_OCCUPIED_PED_SPACE * turn_veh_vol * route_width;
                available_time_space = crosswalk_area - numerator;

                // Pedestrians already waiting when walk starts are the cycle volume times the
                // non-walk share, for example 9 * 70 / 90 = 7.
                right_waiting_ped_vol = right_cycle_ped_vol * (ficycle - walk_time) / ficycle;

                left_leaving_ped_flow = crosswalk.mWaitingAreas[0].mLeavingPedFlow;
                left_cycle_ped_vol = left_leaving_ped_flow * ficycle / 3600f;

                left_waiting_ped_vol = left_cycle_ped_vol * (ficycle - walk_time) / ficycle;
                // A speed of zero or less skips the crossing-time model and sets adequacy to 0,
                // which PedCirculationAreaCode reports as '-'.
                if (speed > 0) {
                    // Crossing time per direction is a 3.2 s constant plus length over speed plus
                    // a term for waiting pedestrians. The last term is divided by width for
                    // crosswalks wider than 10 ft and is a flat 0.27 s per pedestrian otherwise.
                    // For example, 48 ft at 4 ft/s with 7 waiting on a 12 ft width gives 3.2 + 12
                    // + 1.575, about 16.8 s.
                    if (route_width > 10) {
                        right_crossing_time = (float)(3.2 + crosswalk_length / speed + 2.7 * right_waiting_ped_vol / route_width);
                        left_crossing_time = (float)(3.2 + crosswalk_length / speed + 2.7 * left_waiting_ped_vol / route_width);
                    }
                    else {

                        right_crossing_time = (float)(3.2 + crosswalk_length / speed + 0.27 * right_waiting_ped_vol);
                        left_crossing_time = (float)(3.2 + crosswalk_length / speed + 0.27 * left_waiting_ped_vol);
                    }

                    // Total crossing occupancy is each direction's crossing time multiplied by its
                    // pedestrians per cycle, summed over both directions.
                    ped_crossing_time = right_crossing_time * right_cycle_ped_vol + left_crossing_time * left_cycle_ped_vol;

                    // When turning vehicles use up all the time-space, HCM_MINUTE_PED_AREA is used
                    // instead so adequacy stays positive.
                    if (available_time_space <= 0) {
                        available_time_space = (float)HCM_CommonConstantsBase.HCM_MINUTE_PED_AREA;
                    }

                    // No crossing pedestrians gives adequacy 0, shown as '-'.
                    if (ped_crossing_time > 0) {
                        xwalk_space_adequacy = available_time_space / ped_crossing_time;
                    }
                    else {
                        xwalk_space_adequacy = 0;
                    }
                }
                else {
                    xwalk_space_adequacy = 0;
                }

                if (is_metric) {
                    crosswalk.mPedCirculationArea = (float)(xwalk_space_adequacy / (GrapHelpUnitUnit.METER_TO_FEET * GrapHelpUnitUnit.METER_TO_FEET));
                }
                else {

                    crosswalk.mPedCirculationArea = xwalk_space_adequacy;
                }

                // The code comes from the square-foot value, so its thresholds are in square feet
                // even on metric networks.
                crosswalk.mPedCirculationAreaCode = this.PedCirculationAreaCode(xwalk_space_adequacy);

                //HCM: Pedestrian Delay
                ped_delay = (ficycle - walk_time) * (ficycle - walk_time) / (2f * ficycle);
                crosswalk.mPedestrianDelay = ped_delay;
                crosswalk.mPedestrianComplianceCode = this.PedComplianceByDelayCode(ped_delay);

                nlanes_number = crosswalk.mCrossVehLanesNumber.OverridableToInt();
                rt_islands_number = crosswalk.mRTIslandsNumber;

                if (is_metric) {

                    // Metric 85th-percentile speeds are converted with KILOMETER_TO_MILE and
                    // rounded half away from zero, so the score always uses the imperial value.
                    veh_speed = (float)System.Math.Round(Convert.ToDouble((crosswalk.mVeh85thPercentileSpeed.OverridableToInt() * GrapHelpUnitUnit.KILOMETER_TO_MILE)), MidpointRounding.AwayFromZero);
                }
                else {
                    veh_speed = crosswalk.mVeh85thPercentileSpeed.OverridableToInt();
                }

                // Vehicle volume for the score is this approach's exit volume plus the entry
                // volume of its reverse approach.
                veh_volume = int_curr_app.ApproachExitVolume(true) + int_opp_app.ApproachEntryVolume(true);

                // Without crossed lanes no score is computed, so the score stays 0 and the LOS is
                // '-'.
                if (nlanes_number > 0) {
                    // Takes a quarter of the hourly volume per lane: 1,600 veh/h over 4 lanes
                    // gives 100.
                    vehs_per_lane = (float)(0.25 * veh_volume / nlanes_number);

                    // Lane term: 4 lanes give 0.681 * 4^0.514, about 0.681 * 2.04 = 1.39.
                    _L_component = (float)(0.681 * Math.Pow((double)nlanes_number, 0.514));
                    // Turning term: the entering right-turn-on-red flow plus the exiting permitted
                    // left-turn flow, divided by 4 and scaled, less an adjustment for each
                    // right-turn island that depends on vehicles per lane. It is 0 when both flows
                    // and the island count are 0.
                    _turn_component = (float)(0.00569 * (enter_rtor_veh_flow + exit_lt_veh_flow) / 4d -
                      rt_islands_number * (0.0027 * vehs_per_lane - 0.1946));
                    // Speed term grows with vehicles per lane times speed: 100 per lane at 35 mph
                    // gives 0.00013 * 3500 = 0.455.
                    _speed_component = (float)(0.00013 * vehs_per_lane * veh_speed);
                    // Math.Log of a zero delay is negative infinity, which makes the score
                    // negative infinity and its LOS '-'.
                    _delay_component = (float)(0.0401 * Math.Log((double)ped_delay));

                    // Worked total with the numbers above and no turns or islands: 0.5997 + 1.39 +
                    // 0 + 0.455 + 0.0401 * ln 27.2 (about 0.132) gives about 2.58, LOS 'C'.
                    _crosswalk_score = (float)(0.5997 + _L_component + _turn_component + _speed_component + _delay_component);
                }
                else {
                    _crosswalk_score = 0;
                }

                crosswalk.mPedestrianCrosswalkScore = _crosswalk_score;
                crosswalk.mPedestrianCrosswalkLOS = this.ScoreToPedBykeLOS(_crosswalk_score);
            }

            return true;
        }

        /// <summary>
        /// Crosswalk space per pedestrian in square feet maps to a letter: above 60 is A, above 40
        /// B, above 24 C, above 15 D, above 8 E, and any other positive value F. Zero or negative
        /// gives '-', so 30 gives C and 0 gives '-'.
        /// </summary>
        public override char PedCirculationAreaCode(float ped_area) {
            char ped_area_LOS = '-';
            if (ped_area > 60) {
                ped_area_LOS = 'A';
            }
            else if (ped_area > 40) {
                ped_area_LOS = 'B';
            }
            else if (ped_area > 24) {
                ped_area_LOS = 'C';
            }
            else if (ped_area > 15) {
                ped_area_LOS = 'D';
            }
            else if (ped_area > 8) {
                ped_area_LOS = 'E';
            }
            else if (ped_area > 0) {
                ped_area_LOS = 'F';
            }

            return ped_area_LOS;
        }

        /// <summary>
        /// Loads node-wide inputs first, then each crosswalk in id order; approaches that do not
        /// exist make ReadCrosswalkParameters return false and are passed over. After each read,
        /// the right corner is linked to the counter-clockwise neighbour, which CalculateHCMPed
        /// needs for the shared corner terms.
        /// </summary>
        public override bool ReadPedParameters(TCSignal node) {
            if (node == null) {
                return false;
            }

            this.ReadPedNodeParameters(node);

            for (int i = 1; i <= 9; i++) {
                this.ReadCrosswalkParameters(node, i);
                int ccw_app_id = node.NextCcwApproachId(i);
                if (ccw_app_id > 0) {
                    // Copies this crosswalk's right-corner pointer, already filled by
                    // ReadCrosswalkParameters, into the neighbour's left corner, and records the
                    // neighbour's id on the corner.
                    this.mCrosswalks[ccw_app_id].mLeftCorner = this.mCrosswalks[i].mRightCorner;
                    this.mCrosswalks[i].mRightCorner.Value.mRightApproachId = ccw_app_id;
                }
            }

            return true;
        }

        /// <summary>
        /// The elderly share and slope are read before the speed, because a stored speed of 0 falls
        /// back to a default computed from them. A non-zero stored speed becomes an override,
        /// converted from feet-based units on metric networks.
        /// </summary>
        public void ReadPedNodeParameters(TCSignal node) {
            this.mElderlyPedPercent = node.nodeScenario.mCrosswalkElderlyPedPercent;
            this.mUpgradeSlopePercent = node.nodeScenario.mCrosswalkUpgradeSlopePercent;
            if (node.nodeScenario.mNodePedCrosswalkSpeed == 0) {
                this.SetDefaultAdjustedPedSpeed(node);
            }
            else {
                if (((TCNetwork)node.mNodeNet).mIsMetric) {
                    this.mHCM7thPedSpeed = GrapHelpUnitUnit.OverrideData((int)Math.Round((node.nodeScenario.mNodePedCrosswalkSpeed / GrapHelpUnitUnit.DECIMETER_TO_FEET), MidpointRounding.AwayFromZero));
                }
                else {

                    this.mHCM7thPedSpeed = GrapHelpUnitUnit.OverrideData(node.nodeScenario.mNodePedCrosswalkSpeed);
                }
            }
        }

        /// <summary>
        /// Reverses ReadCrosswalkParameters. Each input is converted to stored units and written
        /// only when it differs from the stored value, with SaveForUndo before the change and
        /// NODE_CHANGE_PED recorded after it. Lane count, corner area and 85th-percentile speed
        /// that match their derived values are stored as 0 so they keep following the derived
        /// value. Returns false when the node or approach is missing.
        /// </summary>
        public override bool WriteCrosswalkParameters(TCSignal node, int approach_id) {
            TCApproach approach;
            int max_approach_speed = 0;
            int corner_area = 0;
            int cross_street_width = 0;
            bool is_metric = false;

            int new_cross_veh_lanes_number = 0;

            if (node == null) {
                return false;
            }
            approach = node.GetApproach(approach_id);
            if (approach == null) {
                return false;
            }
            // The approach's own id indexes the crosswalk, matching ReadCrosswalkParameters.
            approach_id = approach.mApproachId;
            is_metric = ((TCNetwork)node.mNodeNet).mIsMetric;

            ref var crosswalk = ref this.mCrosswalks[approach_id];
            approach.SetApproachFlag(SIM_ApproachFlagEnum.AF_CROSSWALK_IS_CLOSED, crosswalk.mCrosswalkIsClosed);

            if (is_metric) {

                // Metric widths are converted back to feet-based stored units, rounded half away
                // from zero, before the comparison.
                cross_street_width = (int)Math.Round(Convert.ToDouble(crosswalk.mCrosswalkWidth * GrapHelpUnitUnit.DECIMETER_TO_FEET),
                    MidpointRounding.AwayFromZero);
            }
            else {
                cross_street_width = crosswalk.mCrosswalkWidth;
            }
            if (approach.approachScenario.mCrosswalkWidth != cross_street_width) {
                node.SaveForUndo();
                approach.approachScenario.mCrosswalkWidth = (ushort)cross_street_width;
                node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
            }

            // A count equal to the geometry-derived count is written as 0, so the next read
            // recomputes it from geometry instead of pinning it as an override.
            if (crosswalk.mCrossVehLanesNumber.OverridableToInt() == this.CalculateCrosswalkVehLanesNumber(approach)) {
                new_cross_veh_lanes_number = 0;
            }
            else {
                new_cross_veh_lanes_number = crosswalk.mCrossVehLanesNumber.OverridableToInt();
            }
            // Convert.ToByte throws OverflowException for a count outside 0 to 255.
            if (approach.mCrosswalkVehLanesNumber != Convert.ToByte(new_cross_veh_lanes_number)) {
                node.SaveForUndo();
                approach.mCrosswalkVehLanesNumber = Convert.ToByte(new_cross_veh_lanes_number);
                node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
            }

            if (approach.approachScenario.mCrosswalkRTIslandsNumber != crosswalk.mRTIslandsNumber) {
                node.SaveForUndo();
                approach.approachScenario.mCrosswalkRTIslandsNumber = (byte)crosswalk.mRTIslandsNumber;
                node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
            }

            if (approach.approachScenario.mCrosswalkControlType != crosswalk.mCrosswalkControlType) {
                node.SaveForUndo();
                approach.approachScenario.mCrosswalkControlType = (byte)crosswalk.mCrosswalkControlType;
                node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
            }

            if (approach.approachScenario.mCrosswalkPhase != crosswalk.mCrosswalkPhase) {
                node.SaveForUndo();
                approach.approachScenario.mCrosswalkPhase = (ushort)crosswalk.mCrosswalkPhase;
                node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
            }

            // Waiting area 0 maps to the left-corner leaving flow and area 1 to the right-corner
            // leaving flow, mirroring the read.
            ref var waitingArea_0 = ref crosswalk.mWaitingAreas[0];
            if (approach.approachScenario.mCrosswalkLeftCornerLeavingPedFlow != waitingArea_0.mLeavingPedFlow) {
                node.SaveForUndo();
                approach.approachScenario.mCrosswalkLeftCornerLeavingPedFlow = (ushort)waitingArea_0.mLeavingPedFlow;
                node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
            }

            ref var waitingArea_1 = ref crosswalk.mWaitingAreas[1];
            if (approach.approachScenario.mCrosswalkRightCornerLeavingPedFlow != waitingArea_1.mLeavingPedFlow) {
                node.SaveForUndo();
                approach.approachScenario.mCrosswalkRightCornerLeavingPedFlow = (ushort)waitingArea_1.mLeavingPedFlow;
                node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
            }

            ref var right_corner = ref crosswalk.mRightCorner.Value;
            if (approach.approachScenario.mCrosswalkRightCornerSidewalkPedFlow != right_corner.mSidewalkPedFlow) {
                node.SaveForUndo();
                approach.approachScenario.mCrosswalkRightCornerSidewalkPedFlow = (ushort)right_corner.mSidewalkPedFlow;
                node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
            }


            // Metric corner sizes and radius are converted back to feet-based units and rounded
            // before comparing, so values that round to the stored number cause no change.
            if (is_metric) {
                int corner_size_a = (int)(Math.Round(Convert.ToDouble(right_corner.mCornerSizeA * GrapHelpUnitUnit.DECIMETER_TO_FEET),
                  MidpointRounding.AwayFromZero));

                if (approach.approachScenario.mCrosswalkRightCornerSizeA != corner_size_a) {
                    node.SaveForUndo();
                    approach.approachScenario.mCrosswalkRightCornerSizeA = (ushort)(Math.Round(Convert.ToDouble(right_corner.mCornerSizeA * GrapHelpUnitUnit.DECIMETER_TO_FEET),
                      MidpointRounding.AwayFromZero));
                    node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
                }

                int corner_size_b = (int)Math.Round(Convert.ToDouble(right_corner.mCornerSizeB * GrapHelpUnitUnit.DECIMETER_TO_FEET),
                  MidpointRounding.AwayFromZero);

                if (approach.approachScenario.mCrosswalkRightCornerSizeB != corner_size_b) {
                    node.SaveForUndo();
                    approach.approachScenario.mCrosswalkRightCornerSizeB = (ushort)Math.Round(Convert.ToDouble(right_corner.mCornerSizeB * GrapHelpUnitUnit.DECIMETER_TO_FEET),
                      MidpointRounding.AwayFromZero);
                    node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
                }

                int corner_radius = (ushort)Math.Round(Convert.ToDouble(right_corner.mCornerRadius * GrapHelpUnitUnit.DECIMETER_TO_FEET),
                  MidpointRounding.AwayFromZero);

                if (approach.approachScenario.mCrosswalkRightCornerRadius != corner_radius) {
                    node.SaveForUndo();
                    approach.approachScenario.mCrosswalkRightCornerRadius = (ushort)Math.Round(Convert.ToDouble(right_corner.mCornerRadius * GrapHelpUnitUnit.DECIMETER_TO_FEET),
                      MidpointRounding.AwayFromZero);

                    node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
                }
            }
            else {

                if (approach.approachScenario.mCrosswalkRightCornerSizeA != right_corner.mCornerSizeA) {
                    node.SaveForUndo();
                    approach.approachScenario.mCrosswalkRightCornerSizeA = (ushort)right_corner.mCornerSizeA;
                    node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
                }

                if (approach.approachScenario.mCrosswalkRightCornerSizeB != right_corner.mCornerSizeB) {
                    node.SaveForUndo();
                    approach.approachScenario.mCrosswalkRightCornerSizeB = (ushort)right_corner.mCornerSizeB;
                    node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
                }

                if (approach.approachScenario.mCrosswalkRightCornerRadius != right_corner.mCornerRadius) {
                    node.SaveForUndo();
                    approach.approachScenario.mCrosswalkRightCornerRadius = (ushort)right_corner.mCornerRadius;
                    node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
                }
            }

            // An area equal to the computed area is stored as 0. A metric override is multiplied
            // by 100 times DECIMETER_TO_FEET squared, the inverse of the division in
            // ReadCrosswalkParameters.
            if (right_corner.mCornerArea.OverridableToInt() == this.CalculateCrosswalkRightCornerArea(node, approach_id)) {
                corner_area = 0;
            }
            else if (is_metric) {
                corner_area = (int)Math.Round(Convert.ToDouble(right_corner.mCornerArea.OverridableToInt() * GrapHelpUnitUnit.DECIMETER_TO_FEET * GrapHelpUnitUnit.DECIMETER_TO_FEET * 100),
                  MidpointRounding.AwayFromZero);
            }
            else {
                corner_area = right_corner.mCornerArea.OverridableToInt();
            }

            // The comparison is widened to long so the unsigned stored area and the signed
            // corner_area compare by value.
            if ((long)approach.approachScenario.mCrosswalkRightCornerArea != corner_area) {
                node.SaveForUndo();
                approach.approachScenario.mCrosswalkRightCornerArea = (uint)corner_area;
                node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
            }

            if (approach.approachScenario.mCrosswalkExitPermLTurnVehFlow != crosswalk.mWalkExitPermLTurnVehFlow) {
                node.SaveForUndo();
                approach.approachScenario.mCrosswalkExitPermLTurnVehFlow = (ushort)crosswalk.mWalkExitPermLTurnVehFlow;
                node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
            }

            if (approach.approachScenario.mCrosswalkExitPermRTurnVehFlow != crosswalk.mWalkExitPermRTurnVehFlow) {
                node.SaveForUndo();
                approach.approachScenario.mCrosswalkExitPermRTurnVehFlow = (ushort)crosswalk.mWalkExitPermRTurnVehFlow;
                node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
            }

            if (approach.approachScenario.mCrosswalkEnterRTORVehFlow != crosswalk.mWalkEnterRTORVehFlow) {
                node.SaveForUndo();
                approach.approachScenario.mCrosswalkEnterRTORVehFlow = (ushort)crosswalk.mWalkEnterRTORVehFlow;
                node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
            }

            // A speed equal to the approach speed is stored as 0, matching the read, which falls
            // back to the approach speed when the stored value is 0.
            if (crosswalk.mVeh85thPercentileSpeed.OverridableToInt() == approach.approachScenario.mApproachSpeed) {
                max_approach_speed = 0;
            }
            else if (is_metric) {
                max_approach_speed = (int)(
                  Math.Round(Convert.ToDouble(crosswalk.mVeh85thPercentileSpeed.OverridableToInt() * GrapHelpUnitUnit.KILOMETER_TO_MILE),
                  MidpointRounding.AwayFromZero));
            }
            else {
                max_approach_speed = crosswalk.mVeh85thPercentileSpeed.OverridableToInt();
            }

            // The speed is stored in mph, so metric values are converted to standard above.
            if (approach.approachScenario.m85thPercentileSpeed != max_approach_speed) {
                node.SaveForUndo();
                approach.approachScenario.m85thPercentileSpeed = (ushort)max_approach_speed;
                node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
            }

            return true;
        }

        /// <summary>
        /// Default speed in tenths is 40, or 33 when more than 20 percent of pedestrians are
        /// elderly, then 3 less when the slope is 10 percent or more. For example, 25 percent
        /// elderly and a 12 percent slope give 30, used as 3.0. The value is kept non-overridden,
        /// so WritePedParameters stores 0 and the default is derived again on the next read.
        /// </summary>
        public override void SetDefaultAdjustedPedSpeed(TCNode node) {
            int def_ped_speed;
            if (this.mElderlyPedPercent > 20) {
                def_ped_speed = 33;
            }
            else {
                def_ped_speed = 40;
            }

            if (this.mUpgradeSlopePercent >= 10) {
                def_ped_speed -= 3;
            }

            if (((TCNetwork)node.mNodeNet).mIsMetric) {
                def_ped_speed = (int)Math.Round(def_ped_speed / GrapHelpUnitUnit.DECIMETER_TO_FEET,
                  MidpointRounding.AwayFromZero);
            }

            this.mHCM7thPedSpeed = GrapHelpUnitUnit.IntToOverridable(def_ped_speed);
        }

        /// <summary>
        /// Writes node-wide inputs only where they differ, each with undo and a pedestrian change.
        /// The speed is stored only when overridden, and metric values are converted back to
        /// feet-based units; otherwise 0 is stored.
        /// </summary>
        public override void WritePedParameters(TCNode node) {
            int ped_speed = 0;
            if (node == null) {
                return;
            }

            bool is_metric = ((TCNetwork)node.mNodeNet).mIsMetric;
            if (this.mHCM7thPedSpeed.DataIsOverridden()) {

                if (is_metric) {
                    ped_speed = (int)Math.Round(Convert.ToDouble(this.mHCM7thPedSpeed.OverridableToInt() * GrapHelpUnitUnit.DECIMETER_TO_FEET),
                      MidpointRounding.AwayFromZero);
                }
                else {
                    ped_speed = this.mHCM7thPedSpeed.OverridableToInt();
                }
            }
            else {
                ped_speed = 0;
            }

            if (node.nodeScenario.mNodePedCrosswalkSpeed != ped_speed) {
                node.SaveForUndo();
                node.nodeScenario.mNodePedCrosswalkSpeed = (ushort)ped_speed;
                node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
            }

            if (this.mElderlyPedPercent != node.nodeScenario.mCrosswalkElderlyPedPercent) {
                node.SaveForUndo();
                node.nodeScenario.mCrosswalkElderlyPedPercent = (ushort)this.mElderlyPedPercent;
                node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
            }

            if (this.mUpgradeSlopePercent != node.nodeScenario.mCrosswalkUpgradeSlopePercent) {
                node.SaveForUndo();
                node.nodeScenario.mCrosswalkUpgradeSlopePercent = (ushort)this.mUpgradeSlopePercent;
                node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_PED });
            }
        }

        /// <summary>
        /// Effective walk time in tenths of seconds for the crosswalk's phase, which must be from 1
        /// to 32 and exist in the time plan, otherwise 0. Pretimed and actuated control use the
        /// phase walk time plus HCM_WALK_ON_DONT_WALK_TIME. Rest-in-walk uses max split less
        /// yellow, all-red and flashing don't walk, plus that constant. No signal head uses max
        /// split less yellow and all-red. Any other control type gives 0.
        /// </summary>
        private int CalculateEffectiveWalkTime(TCTimePlan tp, int approach_id) {
            int effective_walk_time = 0;
            TCPhase phase;

            ref var crosswalk = ref this.mCrosswalks[approach_id];

            if (crosswalk.mCrosswalkPhase <= 0 || crosswalk.mCrosswalkPhase > 32) {
                return 0;
            }
            phase = tp.timePlanScenario.mTimePlanPhases[crosswalk.mCrosswalkPhase];
            if (phase == null) {
                return 0;
            }

            if (crosswalk.mCrosswalkControlType == HCM_CommonConstantsBase.HCM_PED_ACTUATED ||
              crosswalk.mCrosswalkControlType == HCM_CommonConstantsBase.HCM_PED_PRETIMED) {

                effective_walk_time = phase.mWalkTime + HCM_CommonConstantsBase.HCM_WALK_ON_DONT_WALK_TIME;
            }
            else if (crosswalk.mCrosswalkControlType == HCM_CommonConstantsBase.HCM_PED_ACTUATED_REST_IN_WALK) {
                // For example, split 300, yellow 40, all-red 10 and flashing don't walk 140 leave
                // 110, plus HCM_WALK_ON_DONT_WALK_TIME.
                effective_walk_time = phase.fmaxSplit - phase.mPhaseYellowTime - phase.mPhaseAllRedtime - phase.mFlashDontWalkTime +
                  HCM_CommonConstantsBase.HCM_WALK_ON_DONT_WALK_TIME;
            }
            else if (crosswalk.mCrosswalkControlType == HCM_CommonConstantsBase.HCM_PED_NO_SIGNAL_HEAD) {
                effective_walk_time = phase.fmaxSplit - phase.mPhaseYellowTime - phase.mPhaseAllRedtime;
            }

            return effective_walk_time;
        }

        /// <summary>
        /// Signature of the local function in ReadCrosswalkParameters that builds the crosswalk
        /// length for an approach.
        /// </summary>
        private delegate Overridable ReadCrosswalkParameters_GetCrosswalkLength(
            TCSignal aNode, TCApproach aApproach);
        /// <summary>
        /// Delay in seconds maps to a rating: above 30 is "Poor", above 10 "Fair", any other
        /// positive delay "Good", and otherwise "-". For example, 27.2 gives "Fair".
        /// </summary>
        public override string PedComplianceByDelayCode(float ped_delay) {
            string result = "-";
            if (ped_delay > 30) {
                result = "Poor";
            }
            else if (ped_delay > 10) {
                result = "Fair";
            }
            else if (ped_delay > 0) {
                result = "Good";
            }

            return result;
        }

        /// <summary>
        /// Uses the same thresholds as PedCirculationAreaCode but starts from 'F', so zero or
        /// negative space rates 'F' instead of '-'.
        /// </summary>
        public override char PedSpaceToCornerQuality(float ped_space) {
            char LOS = 'F';

            //PedSpaceToCornerQuality is based on PedCirculationAreaCode.
            if (ped_space > 60) {
                LOS = 'A';
            }
            else if (ped_space > 40) {
                LOS = 'B';
            }
            else if (ped_space > 24) {
                LOS = 'C';
            }
            else if (ped_space > 15) {
                LOS = 'D';
            }
            else if (ped_space > 8) {
                LOS = 'E';
            }

            return LOS;
        }

        /// <summary>
        /// Fills one crosswalk from the approach's stored scenario and returns false when the
        /// approach does not exist. A stored zero selects a default or derived value that is not
        /// marked overridden, and a non-zero stored value becomes an override. On metric networks
        /// each value is converted from feet-based storage.
        /// </summary>
        private bool ReadCrosswalkParameters(TCSignal node, int app_id) {
            TCApproach approach;
            int approach_id = 0;
            bool is_metric = false;
            TCTimePlan tp;

            ReadCrosswalkParameters_GetCrosswalkLength GetCrosswalkLength = null;
            // The length is read from mHCM7thCrosswalkWidthInFeet. When that value is not
            // positive, the link's stop-bar length is used and written into the scenario, so
            // reading changes the node. The result counts as an override only when the
            // changed-by-user flag is set.
            GetCrosswalkLength = (aNode, aApproach) => {
                Overridable aResult = new Overridable();
                float int_width = 0;
                int app_Width = 0;
                if (aNode.mApproachs[aApproach.mApproachId].approachScenario.mHCM7thCrosswalkWidthInFeet <= 0) {
                    app_Width = aNode.geometry.GetLink(aApproach.mApproachId).GetStopBarLength();
                    aNode.mApproachs[aApproach.mApproachId].approachScenario.mHCM7thCrosswalkWidthInFeet = app_Width;
                    int_width = app_Width;
                    if (((TCNetwork)node.mNodeNet).mIsMetric) {
                        int_width = (float)(int_width / GrapHelpUnitUnit.DECIMETER_TO_FEET);
                    }
                }
                else {
                    int_width = aNode.mApproachs[aApproach.mApproachId].approachScenario.mHCM7thCrosswalkWidthInFeet;
                    if (((TCNetwork)node.mNodeNet).mIsMetric) {
                        int_width = (float)(int_width / GrapHelpUnitUnit.DECIMETER_TO_FEET);
                    }
                }
                if (aNode.mApproachs[aApproach.mApproachId].approachScenario.mHCM7thCrosswalkWidthChangedByUser) {
                    aResult = GrapHelpUnitUnit.OverrideData((int)Math.Round(Convert.ToDouble(int_width), MidpointRounding.AwayFromZero));
                }
                else {
                    aResult = GrapHelpUnitUnit.IntToOverridable((int)Math.Round(Convert.ToDouble(int_width), MidpointRounding.AwayFromZero));

                }

                return aResult;
            };

            approach = node.GetApproach(app_id);
            if (approach == null) {
                return false;
            }
            approach_id = approach.mApproachId;
            is_metric = ((TCNetwork)node.mNodeNet).mIsMetric;

            ref var crosswalk = ref this.mCrosswalks[approach_id];
            crosswalk.mCrosswalkIsClosed = approach.GetApproachFlag(SIM_ApproachFlagEnum.AF_CROSSWALK_IS_CLOSED);

            crosswalk.mCrosswalkLength = GetCrosswalkLength(node, approach);

            // A stored width of 0 selects HCM_SIM_DEFAULT_CRASSWALK_WIDTH_F, converted on metric
            // networks.
            if (approach.approachScenario.mCrosswalkWidth == 0) {
                crosswalk.mCrosswalkWidth = is_metric ? (int)Math.Round(HCM_CommonConstantsBase.HCM_SIM_DEFAULT_CRASSWALK_WIDTH_F / GrapHelpUnitUnit.DECIMETER_TO_FEET,
                  MidpointRounding.AwayFromZero) : HCM_CommonConstantsBase.HCM_SIM_DEFAULT_CRASSWALK_WIDTH_F;
            }
            else if (is_metric) {
                crosswalk.mCrosswalkWidth = (int)Math.Round(approach.approachScenario.mCrosswalkWidth / GrapHelpUnitUnit.DECIMETER_TO_FEET,
                  MidpointRounding.AwayFromZero);
            }
            else {
                crosswalk.mCrosswalkWidth = approach.approachScenario.mCrosswalkWidth;
            }

            // A stored lane count of 0 is derived from geometry and left non-overridden.
            if (approach.mCrosswalkVehLanesNumber == 0) {
                crosswalk.mCrossVehLanesNumber = GrapHelpUnitUnit.IntToOverridable(this.CalculateCrosswalkVehLanesNumber(approach));
            }
            else {
                crosswalk.mCrossVehLanesNumber = GrapHelpUnitUnit.OverrideData(approach.mCrosswalkVehLanesNumber);
            }

            crosswalk.mRTIslandsNumber = approach.approachScenario.mCrosswalkRTIslandsNumber;
            crosswalk.mCrosswalkControlType = approach.approachScenario.mCrosswalkControlType;

            // A stored phase of 0 falls back to the protected phase of the clockwise neighbour's
            // main lane group.
            if (approach.approachScenario.mCrosswalkPhase == 0) {
                crosswalk.mCrosswalkPhase = this.CalculateCrosswalkPhase(node, app_id);
            }
            else {
                crosswalk.mCrosswalkPhase = approach.approachScenario.mCrosswalkPhase;
            }
            tp = node.GetTimePlan();
            // Runs after the control type and phase are set, because CalculateEffectiveWalkTime
            // reads both from this crosswalk.
            crosswalk.mEffectiveWalkTime = this.CalculateEffectiveWalkTime(tp, app_id);

            crosswalk.mWaitingAreas[0].mLeavingPedFlow = approach.approachScenario.mCrosswalkLeftCornerLeavingPedFlow;
            crosswalk.mWaitingAreas[1].mLeavingPedFlow = approach.approachScenario.mCrosswalkRightCornerLeavingPedFlow;

            ref var right_corner = ref crosswalk.mRightCorner.Value;
            right_corner.mSidewalkPedFlow = approach.approachScenario.mCrosswalkRightCornerSidewalkPedFlow;

            // A size of 0 for A or B selects HCM_SIM_DEFAULT_WAITING_AREA_SIZE_F; the radius has
            // no default, so 0 is kept.
            if (approach.approachScenario.mCrosswalkRightCornerSizeA == 0) {
                right_corner.mCornerSizeA = HCM_CommonConstantsBase.HCM_SIM_DEFAULT_WAITING_AREA_SIZE_F;
            }
            else {
                right_corner.mCornerSizeA = approach.approachScenario.mCrosswalkRightCornerSizeA;
            }

            if (is_metric) {
                right_corner.mCornerSizeA = (int)Math.Round(right_corner.mCornerSizeA / GrapHelpUnitUnit.DECIMETER_TO_FEET,
                  MidpointRounding.AwayFromZero);
            }

            if (approach.approachScenario.mCrosswalkRightCornerSizeB == 0) {
                right_corner.mCornerSizeB = HCM_CommonConstantsBase.HCM_SIM_DEFAULT_WAITING_AREA_SIZE_F;
            }
            else {
                right_corner.mCornerSizeB = approach.approachScenario.mCrosswalkRightCornerSizeB;
            }
            if (is_metric) {
                right_corner.mCornerSizeB = (int)Math.Round(right_corner.mCornerSizeB / GrapHelpUnitUnit.DECIMETER_TO_FEET,
                  MidpointRounding.AwayFromZero);
            }

            if (is_metric) {
                right_corner.mCornerRadius = (int)Math.Round(approach.approachScenario.mCrosswalkRightCornerRadius / GrapHelpUnitUnit.DECIMETER_TO_FEET,
                  MidpointRounding.AwayFromZero);
            }
            else {

                right_corner.mCornerRadius = approach.approachScenario.mCrosswalkRightCornerRadius;
            }

            // Must follow the sizes and radius, since CalculateCrosswalkRightCornerArea reads them
            // from this same corner. A stored metric area is divided by 100 times
            // DECIMETER_TO_FEET squared.
            if (approach.approachScenario.mCrosswalkRightCornerArea == 0) {
                right_corner.mCornerArea = GrapHelpUnitUnit.IntToOverridable(this.CalculateCrosswalkRightCornerArea(node, approach_id));
            }
            else if (is_metric) {
                right_corner.mCornerArea = GrapHelpUnitUnit.OverrideData((int)Math.Round(approach.approachScenario.mCrosswalkRightCornerArea /
                  (100 * GrapHelpUnitUnit.DECIMETER_TO_FEET * GrapHelpUnitUnit.DECIMETER_TO_FEET), MidpointRounding.AwayFromZero));
            }
            else {
                right_corner.mCornerArea = GrapHelpUnitUnit.OverrideData((int)approach.approachScenario.mCrosswalkRightCornerArea);
            }

            crosswalk.mWalkExitPermLTurnVehFlow = approach.approachScenario.mCrosswalkExitPermLTurnVehFlow;
            crosswalk.mWalkExitPermRTurnVehFlow = approach.approachScenario.mCrosswalkExitPermRTurnVehFlow;
            crosswalk.mWalkEnterRTORVehFlow = approach.approachScenario.mCrosswalkEnterRTORVehFlow;

            // A stored 85th-percentile speed of 0 falls back to the approach speed, unconverted
            // and not overridden.
            if (approach.approachScenario.m85thPercentileSpeed == 0) {
                crosswalk.mVeh85thPercentileSpeed = GrapHelpUnitUnit.IntToOverridable(approach.approachScenario.mApproachSpeed);
            }
            else if (is_metric) {
                crosswalk.mVeh85thPercentileSpeed = GrapHelpUnitUnit.OverrideData((int)Math.Round(approach.approachScenario.m85thPercentileSpeed / GrapHelpUnitUnit.KILOMETER_TO_MILE,
                  MidpointRounding.AwayFromZero));
            }
            else {
                crosswalk.mVeh85thPercentileSpeed = GrapHelpUnitUnit.OverrideData(approach.approachScenario.m85thPercentileSpeed);
            }

            return true;
        }

        /// <summary>
        /// Score maps to a letter: above 5.5 is F, above 4.5 E, above 3.5 D, above 2.5 C, above 1.5
        /// B, and any other positive score A. Zero, negative or negative-infinity scores give '-',
        /// so 2.58 gives C.
        /// </summary>
        public override char ScoreToPedBykeLOS(float score) {
            char LOS = '-';

            if (score > 5.5) {
                LOS = 'F';
            }
            else if (score > 4.5) {
                LOS = 'E';
            }
            else if (score > 3.5) {
                LOS = 'D';
            }
            else if (score > 2.5) {
                LOS = 'C';
            }
            else if (score > 1.5) {
                LOS = 'B';
            }
            else if (score > 0) {
                LOS = 'A';
            }

            return LOS;
        }

        /// <summary>
        /// Resets the results of approaches 1 to 9 and gives each a fresh right-corner object. This
        /// drops the corner inputs, and any left corner copied earlier is not refreshed until
        /// ReadPedParameters runs again. Approaches that CalculateHCMPed skips keep these cleared
        /// values.
        /// </summary>
        private void ClearHCM7thPedResults(TCSignal node) {
            if (node == null) {
                return;
            }
            for (int i = 1; i <= 9; i++) {

                ref var crosswalk = ref this.mCrosswalks[i];
                crosswalk.mPedCirculationArea = 0;
                crosswalk.mPedCirculationAreaCode = '-';
                crosswalk.mPedestrianDelay = 0;
                crosswalk.mPedestrianComplianceCode = "-";
                crosswalk.mPedestrianCrosswalkScore = 0;
                crosswalk.mPedestrianCrosswalkLOS = '-';
                crosswalk.mRightCorner = new HCM7th_Signal_Corner_Ptr();
                ref var corner = ref crosswalk.mRightCorner.Value;
                corner.mCornerCirculationAreaPerPed = 0;
                corner.mCornerQualityOfService = '-';
            }
        }
    }
}
