/*
 * Holds the inputs, intermediate values and results of a capacity and delay analysis for one
 * signalized node. Most data lives in arrays indexed [slot, phase or movement number, move slot],
 * and the shown methods read only slot 1 of the first dimension. A movement is located by mapping
 * an approach id and turn direction through mColumnApproach and the H2N table to a NEMA number,
 * then finding the timer and move slot whose TimerPhaseAssign entry holds that number.
 * Volume-to-capacity, control delay and level of service are read from the Timer* arrays at that
 * position. UpstreamFilteringFactor uses AdjActCoordinatedNode to find the neighbouring
 * actuated-coordinated signal and turns its volume-weighted v/c ratio into a filtering factor.
 */
using System;
using Math = System.Math;
using GrapHelpUnit;

using SynchroStudio.Models.V12.Core;
using static GrapHelpUnit.GrapHelpUnitUnit;
using LAIJOBUnit;

namespace HCM2010
{
    /// <summary>
    /// Analysis state and result accessors for one node; callers fill the arrays before using the
    /// Movement*, Timer* and NodeDelay readers.
    /// </summary>
    public class SIM_HCM2010
    {
        // ======= signal parameters
        public int MultiPeriod;      // true if use multi period analysis
        public int PrintOutput;      // true if print output
        public float AnalysisTime;   // period analysis time, hour
        public float SatFlowRate;    // base saturation flow rate, pc/hr/l
        public float Sneakers;       // sneaker parameter for shared lane
        public int maxIterations;    // max iteration of actual traffic V/c calcs
        public float DistBetweenStoredVeh;    // average distance between stopped vehicles in queue, FT
        public int QueLengthPercent;      // queue length percentile taken for output
        public float LeftTurnEquivalency;     // left turn loading value
        public float RightTurnEquivalency;    // right turn loading value
        public float HeavyVehEquivalency;     // heavy vehicle adjustment
        public float CriticalLeftTurnGap;     // unprotected left turn critical gap, sec
        public float FollowUpLeftTurnGap_excl;     // unprotected left turn follow-up gap, sec
        public float FollowUpLeftTurnGap_shrd;     // unprotected left turn follow-up gap, sec

        public float StoredCarLength;   // stopped car length, ft
        public float StoredTruckLength;
        public float PortionPushingButton;   // portion of peds who push pedestrian button
        public float DecelRate;
        public float AccelRate;
        public float StopSpeed;
        public float CriticalMergeGap;
        public int IterationNbr;
        public int IsActCoord;
        public int ActCoordCycleLength;
        public int IsIntersectionGeometryInClockwiseOrientation;

        // ========== section bottom signal parameters
        public T_HCM_SIGNAL_IN parameters;

        // ======= internal calculated data
        public TCApproach[] mColumnApproach = new TCApproach[5];
        /// <summary>
        /// The sizes 8 + 1 and 18 + 1 let phase numbers 1 to 8 and movement numbers 1 to 18 index
        /// the arrays directly; index 0 of those dimensions is not read by the shown methods.
        /// </summary>
        public float[,,] IntMultiPeriodCountN = new float[2, 5, 18 + 1];
        public string[,] PhaseSequenceN = new string[2, 8 + 1];
        public string[,] PhaseLeftModeN = new string[2, 8 + 1];
        public float[,] PhasePassTimeN = new float[2, 8 + 1];
        public float[,] PhaseMaxGreenN = new float[2, 8 + 1];
        public float[,] PhaseMinGreenN = new float[2, 8 + 1];
        public float[,] PhaseYellowN = new float[2, 8 + 1];
        public float[,] PhaseRedClearN = new float[2, 8 + 1];
        public float[,] PhasePedGreenN = new float[2, 8 + 1];
        public string[,] IntLaneGroupVolumeUseN = new string[2, 18 + 1];
        public float[,,] IntLaneGroupVolumeN = new float[2, 18 + 1, 3 + 1];
        public int[,] PhaseRecall2MaxN = new int[2, 8 + 1];
        public int[,] PhaseRecall2PedN = new int[2, 8 + 1];
        public int[,] PhaseRecallOnN = new int[2, 8 + 1];
        public int[,] PhaseDualEntryN = new int[2, 8 + 1];
        public int[,] PhaseGapOutN = new int[2, 8 + 1];
        public int[,] PhaseDallasN = new int[2, 8 + 1];
        /// <summary>
        /// TimerPhaseAssign[1, timer, move] holds the NEMA number served by move slot 1 to 3 of
        /// timer 1 to 8. The Movement* lookups and GetControlDelay search it and take the first
        /// match.
        /// </summary>
        public int[,,] TimerPhaseAssign = new int[2, 8 + 1, 3 + 1];
        public int[,] PhaseProtRightN = new int[2, 8 + 1];
        public int[,] TimerProtPermWithShared = new int[2, 8 + 1];

        // =========== General
        public string AreaType = String.Empty;
        public string Phase2Direction = String.Empty;

        // ===== input from file
        public string[,] PhaseMovementN = new string[2, 8 + 1];
        public float[,] IntVolumeN = new float[2, 18 + 1];
        public float[,] IntRTORVolumeN = new float[2, 18 + 1];
        public float[,] IntPctHeavyVehN = new float[2, 18 + 1];
        public float[,] IntLaneUseFactorN = new float[2, 18 + 1];
        public float[,] IntStartUpLostTimeN = new float[2, 18 + 1];
        public float[,] IntEndUseN = new float[2, 18 + 1];
        public float[,] IntPlatoonRatioN = new float[2, 18 + 1];
        public float[,] IntFilterFactorN = new float[2, 18 + 1];
        public float[,] IntPedVolumeN = new float[2, 18 + 1];
        public float[,] IntBikeVolumeN = new float[2, 18 + 1];
        public string[,] IntRightLaneInfluenceN = new string[2, 18 + 1];
        public float[,] IntInitialQueN = new float[2, 18 + 1];
        public float[,] IntSpeedLimitN = new float[2, 18 + 1];
        public float[,] IntSatFlowN = new float[2, 18 + 1];
        public int[,] IntLanesN = new int[2, 18 + 1];
        public string[,] IntLaneAssignN = new string[2, 18 + 1];
        public float[,] IntReceivedLanesN = new float[2, 18 + 1];
        public float[,] IntBayLengthN = new float[2, 18 + 1];
        public string[,] IntParkingPresenceN = new string[2, 18 + 1];
        public float[,] IntParkingManeuversN = new float[2, 18 + 1];
        public float[,] IntBusStopRateN = new float[2, 18 + 1];
        public float[,] IntDetectorLengthN = new float[2, 18 + 1];
        public float[,] PhaseIntergreenN = new float[2, 18 + 1];
        public float[,] IntCapacityN = new float[2, 18 + 1];
        public float[,] IntPortionOnGreenN = new float[2, 18 + 1];
        /// <summary>
        /// IntApproachDelay and IntApproachVolume are indexed by approach 1 to 8; NodeDelay
        /// combines them into a volume-weighted average.
        /// </summary>
        public float[,] IntApproachDelay = new float[2, 8 + 1];
        public float[,] IntApproachVolume = new float[2, 8 + 1];
        public float[,] IntPedBikeSatFlowAdjN = new float[2, 18 + 1];
        public float[,] IntParkBusSatFlowAdjN = new float[2, 18 + 1];
        public float[,] IntLaneGradeHVAreaFactorsN = new float[2, 18 + 1];

        public float[,] IntOriginalVolumeN = new float[2, 18 + 1];
        public float[,] IntSaturatedCapacityN = new float[2, 18 + 1];

        // ====== TIMER DATA
        public float[,] TimerDuration = new float[2, 8 + 1];      // timer duration, not including intergreen
        public float[,] TimerIntergreen = new float[2, 8 + 1];    // timer intergreen
        public float[,] TimerMaxGreen = new float[2, 8 + 1];
        public float[,] TimerGreenExtension = new float[2, 8 + 1];
        public float[,] TimerProbOfPhaseCall = new float[2, 8 + 1];
        public float[,] TimerProbMaxOut = new float[2, 8 + 1];

        public float[,] TimerPermSatFlow = new float[2, 8 + 1];
        public float[,] TimerGdiffSatFlow = new float[2, 8 + 1];
        public float[,] TimerPermEffGreen = new float[2, 8 + 1];
        public float[,] TimerPermServeTime = new float[2, 8 + 1];
        public float[,] TimerPermL1_LT = new float[2, 8 + 1];
        public float[,] TimerPermEU_LT = new float[2, 8 + 1];
        public float[,] TimerPermQueServeTime = new float[2, 8 + 1];
        public float[,] TimerTimeToFirstBlk = new float[2, 8 + 1];
        public float[,] TimerQueServeTimeBeforeBlk = new float[2, 8 + 1];
        public float[,] TimerPortionLeftsInsideLane = new float[2, 8 + 1];
        public float[,] TimerPortionRightsOutsideLane = new float[2, 8 + 1];
        public float[,] TimerMaxAllowHdwy = new float[2, 8 + 1];
        public float[,] TimerProtRTSatFlow = new float[2, 8 + 1];
        public float[,] TimerProtRTEffGreen = new float[2, 8 + 1];

        /// <summary>
        /// In the per-move-slot results, the third index is the move slot 1 to 3 that
        /// TimerPhaseAssign ties to a NEMA number. TimerVolumeToCapacity and TimerControlDelay read
        /// the group volume, capacity and three delay parts from these arrays.
        /// </summary>
        public float[,,] TimerMvmtSatFlow = new float[2, 8 + 1, 3 + 1];
        public float[,,] TimerQueServeTime = new float[2, 8 + 1, 3 + 1];
        public float[,,] TimerQueClearTime = new float[2, 8 + 1, 3 + 1];
        public float[,,] TimerGroupInitialQue = new float[2, 8 + 1, 3 + 1];
        public float[,,] TimerGroupFilterFactor = new float[2, 8 + 1, 3 + 1];
        public float[,,] TimerGroupCapacity = new float[2, 8 + 1, 3 + 1];
        public float[,,] TimerGroupAvailCapacity = new float[2, 8 + 1, 3 + 1];
        public float[,,] TimerGroupUniformDelay = new float[2, 8 + 1, 3 + 1];
        public float[,,] TimerGroupIncDelay = new float[2, 8 + 1, 3 + 1];
        public float[,,] TimerGroupD3Delay = new float[2, 8 + 1, 3 + 1];
        public float[,,] TimerGroupSatFlow = new float[2, 8 + 1, 3 + 1];
        public int[,,] TimerGroupLanes = new int[2, 8 + 1, 3 + 1];
        public string[,,] TimerGroupAssignedLanes = new string[2, 8 + 1, 3 + 1];
        public float[,,] TimerGroupVolume = new float[2, 8 + 1, 3 + 1];
        public float[,,] TimerGroupUniformQueue = new float[2, 8 + 1, 3 + 1];
        public float[,,] TimerGroupIncQueue = new float[2, 8 + 1, 3 + 1];
        public float[,,] TimerGroupQ3Queue = new float[2, 8 + 1, 3 + 1];
        public float[,,] TimerGroupSaturatedDelay = new float[2, 8 + 1, 3 + 1];
        public float[,,] TimerGroupSaturatedQueue = new float[2, 8 + 1, 3 + 1];
        public float[,,] TimerGroupSaturatedCapacity = new float[2, 8 + 1, 3 + 1];
        public float[,,] TimerGroupFinalQue = new float[2, 8 + 1, 3 + 1];
        public float[,,] TimerGroupQueClearTime = new float[2, 8 + 1, 3 + 1];
        public float[,,] TimerGroupStorageRatio = new float[2, 8 + 1, 3 + 1];
        public float[,,] TimerGroupQueFactor = new float[2, 8 + 1, 3 + 1];

        public float[,] caseNo = new float[2, 8 + 1];
        /// <summary>
        /// CycleLength and RefPhase have two entries, matching the size-2 first dimension of the
        /// other arrays.
        /// </summary>
        public float[] CycleLength = new float[1 + 1];
        public int[] RefPhase = new int[1 + 1];

        // =======================================================
        // interconnection functions

        public float NodeDelay()
        {
            float return_value = 0;
            int j = 0;
            float delay = 0;
            float volume = 0;
            delay = 0;
            volume = 0;

            // The approach delays are averaged by volume. For example, delays 10 and 30 with
            // volumes 100 and 300 give (1000 + 9000) / 400 = 25.
            for (j = 1; j <= 8; j++)
            {
                delay += IntApproachDelay[1, j] * IntApproachVolume[1, j];
                volume += IntApproachVolume[1, j];
            }
            // A zero total volume returns 0 instead of dividing by zero.
            if (volume == 0)
            {
                return_value = 0;
            }
            else
            {
                return_value = delay / volume;
            }

            return return_value;
        }

        public string LOSByDelay(float delay)
        {
            string return_value = String.Empty;

            // Each bound is inclusive: 10 gives A, 10.5 gives B, 80 gives E, and anything above 80
            // gives F; zero and negative delays give A.
            if (delay <= 10)
            {
                return_value = "A";
            }
            else if (delay <= 20)
            {
                return_value = "B";
            }
            else if (delay <= 35)
            {
                return_value = "C";
            }
            else if (delay <= 55)
            {
                return_value = "D";
            }
            else if (delay <= 80)
            {
                return_value = "E";
            }
            else
            {
                return_value = "F";
            }
            return return_value;
        }

        public int ApproachMovementToNema(int approach_id, GrapHelpUnit.DirectionEnum direction)
        {
            int return_value = 0;
            int i = 0;
            int j = 0;
            int move_index = 0;

            return_value = 0;
            move_index = 0;

            // Columns 1 to 4 are searched for the approach id; slot 0 of mColumnApproach is never
            // read, and empty columns are skipped.
            for (i = 1; i <= 4; i++)
            {
                if (mColumnApproach[i] is object)
                {
                    if (mColumnApproach[i].mApproachId == approach_id)
                    {
                        if (direction == DirectionEnum.LN_LEFT_TURN || direction == DirectionEnum.LN_LEFT_TURN_2)
                        {
                            // Each column owns three consecutive move indices for left, through
                            // and right. Column 3 gives 7, 8 and 9, which H2N, read zero-based
                            // hence move_index - 1, maps to NEMA 1, 6 and 16.
                            move_index = (i - 1) * 3 + 1;
                        }
                        else if (direction == DirectionEnum.LN_THRU)
                        {
                            move_index = (i - 1) * 3 + 2;
                        }
                        else if (direction == DirectionEnum.LN_RIGHT_TURN || direction == DirectionEnum.LN_RIGHT_TURN_2)
                        {
                            move_index = (i - 1) * 3 + 3;
                        }

                        // A direction other than the listed left, through and right values leaves
                        // move_index at 0, so the search continues and can end by returning 0,
                        // meaning no NEMA movement.
                        if (move_index != 0)
                        {
                            return_value = HCM2010Unit.H2N[move_index - 1];
                            return return_value;
                        }
                    }
                }
            }

            return return_value;
        }

        public void HCM2010Error(string err_message)
        {
            // err_message is passed to the common exception helper at critical level, with this
            // method named as the source.
            CommonExceptionsUnit.CommonExceptionsUnitUnit.PrepareAndRaiseException(err_message, "SIM_HCM2010.HCM2010Error", CommonExceptionsUnit.TExceptionLevel.elCritical, "Main");

        }

    public float UpstreamFilteringFactor(SynchroStudio.Models.V12.Core.TBaseClass hcm_node, int approach_id)
        {
            float return_value = 0;
            SynNodeSUnit.TSSignal up_node;
            int i = 0;
            SynApproachsUnit.DelayInfo del_result = new SynApproachsUnit.DelayInfo();
            SynApproachsUnit.TSLaneGroup lane_group;
            int lane_enum;
            int vol = 0;
            SynNodeSUnit.TSSignal hcm_node_sig;
            int reverse_id = 0;
            int vol_total = 0;
            float weighted_fp = 0;
            float avg_fp = 0;

            // 1 is the neutral result returned whenever no adjacent coordinated signal, or no
            // usable upstream v/c, is found.
            return_value = 1;
            avg_fp = 0;
            vol_total = 0;
            weighted_fp = 0;
            if (!(hcm_node is SynNodeSUnit.TSSignal)) { 
                return return_value; 
            } 

            hcm_node_sig = (SynNodeSUnit.TSSignal)hcm_node;
            // AdjActCoordinatedNode returns either null or a TSSignal, so this cast does not fail.
            // It also checks that mApproachs[approach_id] exists, so reading its
            // mReverseApproachId below does not meet a null.
            up_node = (SynNodeSUnit.TSSignal)AdjActCoordinatedNode(hcm_node_sig, approach_id);
            if (up_node is null)
            {
                return return_value;
            }
            reverse_id = hcm_node_sig.mApproachs[approach_id].mReverseApproachId;
            // Approaches 1 to 9 of the upstream node are scanned, with every lane-group enum value
            // from LN_U_TURN through LN_THRU_2; only groups whose destination equals reverse_id
            // contribute.
            for (i = 1; i <= 9; i++)
            {
                if (up_node.mApproachs[i] is object)
                {
                    for (lane_enum = (int)DirectionEnum.LN_U_TURN; lane_enum <= (int)DirectionEnum.LN_THRU_2; lane_enum++)
                    {
                        if (up_node.mApproachs[i].lngrps[lane_enum] is object)
                        {
                            lane_group = (SynApproachsUnit.TSLaneGroup)up_node.mApproachs[i].lngrps[lane_enum];
                            if (lane_group.mDestinationApproachId == reverse_id)
                            {
                                lane_group.CalcVCRatioAct(ref del_result);
                                // Negative v/c results are skipped, and the rest are weighted by
                                // their group's total volume. del_result is reused across groups,
                                // and only its x field is read.
                                if (!(del_result.x < 0))
                                {
                                    vol = lane_group.laneGroupScenario.mLGTotalVolume;
                                    weighted_fp = (float)(weighted_fp + del_result.x * vol);
                                    vol_total += vol;
                                }
                            }
                        }
                    }
                }
            }
            if (vol_total > 0)
            {
                avg_fp = weighted_fp / vol_total;
            }
            // With no matched volume, or with every v/c equal to 0, the average is 0 and the
            // neutral 1 is returned.
            if (avg_fp == 0)
            {
                return return_value;
            }

            // The factor is 1 - 0.91 * X^2.68, where X is the weighted upstream v/c. X = 0.5 gives
            // about 1 - 0.91 * 0.156 = 0.858, and X = 1 gives 0.09.
            return_value = (float)(1.0 - 0.91 * Math.Pow(avg_fp, 2.68));
            // An X above 1 would push the value below 0.09, so it is held at 0.09.
            if (return_value < 0.09)
            {
                return_value = (float)0.09;
            }
            return return_value;

        }
        
        public float PlatoonRate(TBaseClass hcm_node, int approachIndex, GrapHelpUnit.DirectionEnum dir)
        {
            SynCoordinationUnit.CoordinationHCM2010 coord;
            // A new CoordinationHCM2010 is created on each call, and the result is whatever its
            // GetPlatoonRate returns for this node, approach index and direction.
            coord = new SynCoordinationUnit.CoordinationHCM2010();
            return coord.GetPlatoonRate(hcm_node, approachIndex, dir);
        }

        public float TimerVolumeToCapacity(int timer_id, int move_id)
        {
            float return_value = 0;
            // Zero volume or zero capacity gives 0 rather than a division.
            if (TimerGroupVolume[1, timer_id, move_id] == 0)
            {
                return_value = 0;
            }
            else if (TimerGroupCapacity[1, timer_id, move_id] == 0)
            {
                return_value = 0;
            }
            else
            {
                // Adding 0.0001 to capacity keeps the ratio just under the exact value: 900 over
                // 1000 gives about 0.8999999 rather than 0.9.
                return_value = (float)(TimerGroupVolume[1, timer_id, move_id] / (TimerGroupCapacity[1, timer_id, move_id] + 0.0001));
            }

            return return_value;
        }

        public float MovementVolumeToCapacity(int approach_id, GrapHelpUnit.DirectionEnum direction)
        {
            float return_value = 0;
            int move_index = 0;
            int nema_index = 0;
            int timer_index = 0;
            return_value = 0;
            // The approach and direction become a NEMA number. The first timer (1 to 8) and move
            // slot (1 to 3) assigned that number then supply the ratio, so an unmapped or
            // unassigned movement returns 0.
            nema_index = ApproachMovementToNema(approach_id, direction);
            if (nema_index == 0)
            {
                return return_value;
            }
            else
            {
                for (timer_index = 1; timer_index <= 8; timer_index++)
                {
                    for (move_index = 1; move_index <= 3; move_index++)
                    {
                        if (TimerPhaseAssign[1, timer_index, move_index] == nema_index)
                        {
                            return_value = TimerVolumeToCapacity(timer_index, move_index);
                            return return_value;
                        }
                    }
                }
            }
            return return_value;
        }

        public float TimerControlDelay(int timer_id, int move_id)
        {
            // The three delay parts are summed without weighting; for example, 20 + 5 + 3 gives
            // 28.
            float return_value = TimerGroupUniformDelay[1, timer_id, move_id] + TimerGroupIncDelay[1, timer_id, move_id] + TimerGroupD3Delay[1, timer_id, move_id];
            return return_value;
        }

        public float MovementControlDelay(int approach_id, GrapHelpUnit.DirectionEnum direction)
        {
            float return_value = 0;
            int move_index = 0;
            int nema_index = 0;
            int timer_index = 0;
            return_value = 0;
            // This uses the same lookup as MovementVolumeToCapacity but returns the matched slot's
            // control delay; 0 means no mapping or no assignment.
            nema_index = ApproachMovementToNema(approach_id, direction);
            if (nema_index == 0)
            {
                return return_value;
            }
            else
            {
                for (timer_index = 1; timer_index <= 8; timer_index++)
                {
                    for (move_index = 1; move_index <= 3; move_index++)
                    {
                        if (TimerPhaseAssign[1, timer_index, move_index] == nema_index)
                        {
                            return_value = TimerControlDelay(timer_index, move_index);
                            return return_value;
                        }
                    }
                }
            }
            return return_value;
        }

        public string MovementLOS(int approach_id, GrapHelpUnit.DirectionEnum direction)
        {
            string return_value = string.Empty;
            float delay = 0;
            return_value = string.Empty;
            // A v/c above 1 gives F regardless of delay; exactly 1 goes on to the delay test.
            if (MovementVolumeToCapacity(approach_id, direction) > 1)
            {
                return_value = "F";
            }
            else
            {
                delay = MovementControlDelay(approach_id, direction);
                // A delay of exactly 0, which an unmapped or unassigned movement also produces,
                // gives an empty grade rather than A. For example, v/c 0.9 with delay 42 gives D.
                if (delay == 0)
                {
                    return_value = string.Empty;
                }
                else
                {
                    return_value = LOSByDelay(delay);
                }
            }
            return return_value;
        }

        public float GetControlDelay(int currentLocalPhaseIndex)
        {
            float return_value = 0;
            int timer_index = 0;
            int move_index = 0;
            // The NEMA number is taken directly, skipping the approach lookup; the first timer and
            // move slot holding it supply the delay, otherwise the result is 0.
            for (timer_index = 1; timer_index <= 8; timer_index++)
            {
                for (move_index = 1; move_index <= 3; move_index++)
                {
                    if (TimerPhaseAssign[1, timer_index, move_index] == currentLocalPhaseIndex)
                    {
                        return_value = TimerControlDelay(timer_index, move_index);
                        return return_value;
                    }
                }
            }
            return return_value;
        }

        public double GetMovementPlatoonRatio(int currentLocalPhaseIndex)
        {
            double platoonRatio = 1;
            platoonRatio = 1;
            // Only NEMA numbers 1 to 8 and 12, 14, 16 and 18 read IntPlatoonRatioN. The last four
            // are the values H2N gives for right-turn move indices, and any other index returns
            // the default 1.
            switch (currentLocalPhaseIndex)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 12:
                case 14:
                case 16:
                case 18:
                    platoonRatio = IntPlatoonRatioN[1, currentLocalPhaseIndex];
                    break;

            }
            return platoonRatio;
        }

        /// <summary>
        /// Adjacent Node (Actually Coordinated)
        /// </summary>
        /// <param name="hcm_node">
        /// current node to check if there is adjacent node
        /// </param>
        /// <param name="approach_id">
        /// 
        /// Indicate the approach of the node index
        /// Adjacent node is a node that is connected to the current node at an approach specified by approach_id
        /// </param>
        /// <returns>
        /// node adjacent to the given node at the given approach
        /// </returns>
        private SynchroStudio.Models.V12.Core.TBaseClass AdjActCoordinatedNode(TBaseClass hcm_node, int approach_id)
        {
            SynchroStudio.Models.V12.Core.TBaseClass return_value;
            int adjacent_node_id = 0;
            float tempWorkVariable;

            // null is returned unless every check below passes, in this order.
            return_value = null;
            if (!(hcm_node is SynNodeSUnit.TSSignal))
            {
                return return_value;
            }

            SynNetworkSUnit.TSNetwork nt;
            SynNodeSUnit.TSSignal sigNode = (SynNodeSUnit.TSSignal)hcm_node;
            
            nt = (SynNetworkSUnit.TSNetwork)sigNode.GetNodeNet();
            if (nt is null)
            {
                return return_value;
            }
            // The control type checked is the current node's; the adjacent node only has to be a
            // TSSignal.
            if (sigNode.GetControlType() != GrapHelpUnit.ControlTypeEnum.ACT_COORDINATED_CONTROLLER_TYPE)
            {
                return return_value;
            }
            if (sigNode.mApproachs[approach_id] is null)
            {
                return return_value;
            }
            // A link longer than MAX_COORDINATED_LINK_LENGTH_FT rejects the neighbour. In metric
            // networks the limit is first divided by DECIMETER_TO_FEET, and a distance exactly
            // equal to the limit passes.
            tempWorkVariable = sigNode.mApproachs[approach_id].InputApproachLinkDistance();
            if (nt.mIsMetric)
            {
                if (tempWorkVariable > SynCoordinationUnit.SynCoordinationUnitUnit.MAX_COORDINATED_LINK_LENGTH_FT / GrapHelpUnitUnit.DECIMETER_TO_FEET)
                {
                    return return_value;
                }
            }
            else
            {
                if (tempWorkVariable > SynCoordinationUnit.SynCoordinationUnitUnit.MAX_COORDINATED_LINK_LENGTH_FT)
                {
                    return return_value;
                }
            }

            adjacent_node_id = sigNode.GetAdjacentNodeId(approach_id);
            // An adjacent node id of 0 is treated as having no neighbour on this approach.
            if (adjacent_node_id == 0)
            {
                return return_value;
            }
            if (nt.nodes[adjacent_node_id] is null)
            {
                return return_value;
            }
            // A neighbour that exists but is not a signal gives null, so callers never receive a
            // non-signal node.
            if (!(nt.nodes[adjacent_node_id] is SynNodeSUnit.TSSignal))
            {
                return return_value;
            }

            return_value = (SynNodeSUnit.TSSignal)nt.nodes[adjacent_node_id];
            return return_value;
        }

    }

    public class HCM2010Unit
    {
        /// <summary>
        /// Twelve NEMA numbers in column order, left, through and right for each of the four
        /// approach columns; ApproachMovementToNema reads the table with a zero-based move index,
        /// so column 1 maps to 5, 2 and 12.
        /// </summary>
        public readonly static int[] H2N = { 5, 2, 12, 7, 4, 14, 1, 6, 16, 3, 8, 18 };
        /// <summary>
        /// These eight entries equal H2N with the right-turn values 12, 14, 16 and 18 removed.
        /// </summary>
        public readonly static int[] C2N = { 5, 2, 7, 4, 1, 6, 3, 8 };
        public static bool IsCurrentPhaseReferencePhase(int inputPhaseNumber, short[] currentTimePlanRefPhaseIds)
        {
            // Only the first two entries are compared, so the array must hold at least two items
            // or an IndexOutOfRangeException is thrown; each short is widened to int for the
            // comparison.
            for (var i = 0; i <= 1; i++)
            {
                if (currentTimePlanRefPhaseIds[i] == inputPhaseNumber)
                {
                    return true;
                }
            }
            return false;

        }
    }
}
