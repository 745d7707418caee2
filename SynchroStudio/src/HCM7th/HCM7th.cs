/*
 * Holds the inputs and results of an HCM 7th edition signalized-intersection analysis in
 * fixed-size arrays, and reads movement-level results out of them. Most arrays have a first
 * dimension of 2, and the methods below read only row 1; they use phase or timer slots 1 to 8,
 * movement slots 1 to 3 and intersection movement slots 1 to 18. To locate a movement, its
 * approach id and direction are turned into a NEMA number through mColumnApproach and
 * HCM7thUnit.HCM7thH2N, and that number is then found in TimerPhaseAssign. The movement's v/c,
 * control delay and level of service are read from the Timer arrays at that same timer and slot.
 * UpstreamFilteringFactor and AdjActCoordinatedNode work on network nodes instead: they find an
 * adjacent signal within coordination distance and derive a factor from its v/c ratios.
 */
using System;

using HCM7th;
using CommonExceptionsUnit;
using GrapHelpUnit;
using DesignProject;
using SynApproachsUnit;
using SynNetworkSUnit;
using SynNodeSUnit;

using HCM6thSignalSupport_ReadLanesAndVolumes;
using HCM6thSignalSupport_FoundationalProcedures;
using HCM6thSignalSupport_ImportSignalParameters;

using SynchroStudio.Models.V12.Core;
using HCM6thSignalSupport;
using SynCoordinationUnit;

namespace HCM7th
{
    // Description: This file contains the SIM_HCM7th class which is primarily used for Highway Capacity Manual (HCM) 7th 
    // edition signal analysis and calculations. It includes various parameters and methods to 
    // compute different metrics related to signal timings, traffic volume, and lane-specific operations in the context 
    // of signalized intersections.

    public class SIM_HCM7th
    {
        public int MultiPeriod, NbrIntersection, PrintOutput;

        // Public fields for SIM_HCM7th class
        public int iChapt;
        public float AnalysisTime, SatFlowRate, Sneakers;
        public int maxIterations;
        public float DistBetweenStoredVeh, QueLengthPercent, LeftTurnEquivalency, RightTurnEquivalency, HeavyVehEquivalency;
        public float CriticalLeftTurnGap, FollowUpLeftTurnGap_excl, FollowUpLeftTurnGap_shrd;
        public float StoredCarLength, StoredTruckLength, PortionPushingButton, DecelRate, AccelRate;
        public float StopSpeed, CriticalMergeGap;
        public int IterationNbr, IsActCoord, ActCoordCycleLength;
        public int IsIntersectionGeometryInClockwiseOrientation;

        /// <summary>
        /// ApproachMovementToNema reads slots 1 to 4 and never slot 0. The slot number chooses
        /// which group of three entries of HCM7thH2N is used.
        /// </summary>
        public TCApproach[] mColumnApproach = new TCApproach[5];

        public float[,,] IntMultiPeriodCountN = new float[2, 5, 19];

        // APhase start
        // Public fields for SIM_HCM7th class
        public string[,] PhaseSequenceN = new string[2, 9];
        public string[,] PhaseLeftModeN = new string[2, 9];
        public float[,] PhasePassTimeN = new float[2, 9];
        public float[,] PhaseMaxGreenN = new float[2, 9];
        public float[,] PhaseMinGreenN = new float[2, 9];
        public float[,] PhaseYellowN = new float[2, 9];
        public float[,] PhaseRedClearN = new float[2, 9];
        public float[,] PhasePedGreenN = new float[2, 9];
        // APhase end

        // AIntersection2 start
        public string[,] IntLaneGroupVolumeUseN = new string[2, 19];
        public Single[,,] IntLaneGroupVolumeN = new Single[2, 19, 4];

        public int[,] PhaseRecall2MaxN = new int[2, 9];
        public int[,] PhaseRecall2PedN = new int[2, 9];
        public int[,] PhaseRecallOnN = new int[2, 9];
        public int[,] PhaseDualEntryN = new int[2, 9];
        public int[,] PhaseGapOutN = new int[2, 9];
        public int[,] PhaseDallasN = new int[2, 9];

        /// <summary>
        /// TimerPhaseAssign[1, timer, slot] holds the NEMA movement number served there. The
        /// movement lookups scan timers 1 to 8 and slots 1 to 3 and stop at the first match, so a
        /// number assigned twice reports only its first entry.
        /// </summary>
        public int[,,] TimerPhaseAssign = new int[2, 9, 4];
        public int[,] PhaseProtRightN = new int[2, 9];
        public int[,] TimerProtPermWithShared = new int[2, 9];
        // AIntersection2 end

        public string AreaType = string.Empty, Phase2Direction = string.Empty;
        public string[,] PhaseMovementN = new string[2, 9];

        // ATiming start
        public float[,] TimerDuration = new float[2, 9];
        public float[,] TimerIntergreen = new float[2, 9];
        public float[,] TimerMaxGreen = new float[2, 9];
        public float[,] TimerGreenExtension = new float[2, 9];
        public float[,] TimerProbOfPhaseCall = new float[2, 9];
        public float[,] TimerProbMaxOut = new float[2, 9];
        public float[,] TimerPermSatFlow = new float[2, 9];
        public float[,] TimerGdiffSatFlow = new float[2, 9];
        public float[,] TimerPermEffGreen = new float[2, 9];
        public float[,] TimerPermServeTime = new float[2, 9];
        public float[,] TimerPermL1_LT = new float[2, 9];
        public float[,] TimerPermEU_LT = new float[2, 9];
        public float[,] TimerPermQueServeTime = new float[2, 9];
        public float[,] TimerTimeToFirstBlk = new float[2, 9];
        public float[,] TimerQueServeTimeBeforeBlk = new float[2, 9];
        public float[,] TimerPortionLeftsInsideLane = new float[2, 9];
        public float[,] TimerPortionRightsOutsideLane = new float[2, 9];
        public float[,] TimerMaxAllowHdwy = new float[2, 9];
        public float[,] TimerProtRTSatFlow = new float[2, 9];
        public float[,] TimerProtRTEffGreen = new float[2, 9];

        public float[,,] TimerMvmtSatFlow = new float[2, 9, 4];
        public float[,,] TimerQueServeTime = new float[2, 9, 4];
        public float[,,] TimerQueClearTime = new float[2, 9, 4];
        public float[,,] TimerGroupInitialQue = new float[2, 9, 4];
        public float[,,] TimerGroupFilterFactor = new float[2, 9, 4];
        /// <summary>
        /// TimerGroupCapacity and TimerGroupVolume are indexed the same way as TimerPhaseAssign,
        /// and TimerVolumeToCapacity divides one by the other.
        /// </summary>
        public float[,,] TimerGroupCapacity = new float[2, 9, 4];
        public float[,,] TimerGroupAvailCapacity = new float[2, 9, 4];
        /// <summary>
        /// The uniform, incremental and D3 delay arrays are summed by TimerControlDelay to give a
        /// slot's control delay.
        /// </summary>
        public float[,,] TimerGroupUniformDelay = new float[2, 9, 4];
        public float[,,] TimerGroupIncDelay = new float[2, 9, 4];
        public float[,,] TimerGroupD3Delay = new float[2, 9, 4];
        public float[,,] TimerGroupSatFlow = new float[2, 9, 4];
        public int[,,] TimerGroupLanes = new int[2, 9, 4];
        public string[,,] TimerGroupAssignedLanes = new string[2, 9, 4];
        public float[,,] TimerGroupVolume = new float[2, 9, 4];
        public float[,,] TimerGroupUniformQueue = new float[2, 9, 4];
        public float[,,] TimerGroupIncQueue = new float[2, 9, 4];
        public float[,,] TimerGroupQ3Queue = new float[2, 9, 4];
        public float[,,] TimerGroupSaturatedDelay = new float[2, 9, 4];
        public float[,,] TimerGroupSaturatedQueue = new float[2, 9, 4];
        public float[,,] TimerGroupSaturatedCapacity = new float[2, 9, 4];
        public float[,,] TimerGroupFinalQue = new float[2, 9, 4];
        public float[,,] TimerGroupQueClearTime = new float[2, 9, 4];
        public float[,,] TimerGroupStorageRatio = new float[2, 9, 4];
        public float[,,] TimerGroupQueFactor = new float[2, 9, 4];
        // ATiming end

        // AIntersection2 start
        public float[,] IntVolumeN = new float[2, 19];
        public float[,] IntRTORVolumeN = new float[2, 19];
        public float[,] IntUnsigVolumeN = new float[2, 19];
        public float[,] IntUnsigDelayN = new float[2, 19];
        public float[,] IntUnsigStopsN = new float[2, 19];
        public float[,] IntPctHeavyVehN = new float[2, 19];
        public float[,] IntLaneUseFactorN = new float[2, 19];
        public float[,] IntStartUpLostTimeN = new float[2, 19];
        public float[,] IntEndUseN = new float[2, 19];
        /// <summary>
        /// GetMovementPlatoonRatio reads row 1 of this array only at movement numbers 1 to 8, 12,
        /// 14, 16 and 18.
        /// </summary>
        public float[,] IntPlatoonRatioN = new float[2, 19];
        public float[,] IntFilterFactorN = new float[2, 19];
        public float[,] IntPedVolumeN = new float[2, 19];
        public float[,] IntBikeVolumeN = new float[2, 19];
        public string[,] IntRightLaneInfluenceN = new string[2, 19];
        public float[,] IntInitialQueN = new float[2, 19];
        public float[,] IntSpeedLimitN = new float[2, 19];
        public float[,] IntSatFlowN = new float[2, 19];
        public int[,] IntLanesN = new int[2, 19];
        public string[,] IntLaneAssignN = new string[2, 19];
        public float[,] IntReceivedLanesN = new float[2, 19];
        public float[,] IntBayLengthN = new float[2, 19];
        public string[,] IntParkingPresenceN = new string[2, 19];
        public float[,] IntParkingManeuversN = new float[2, 19];
        public float[,] IntBusStopRateN = new float[2, 19];
        public float[,] IntDetectorLengthN = new float[2, 19];
        public float[,] PhaseIntergreenN = new float[2, 19];
        public float[,] IntCapacityN = new float[2, 19];
        public float[,] IntPortionOnGreenN = new float[2, 19];
        /// <summary>
        /// IntApproachDelay and IntApproachVolume are paired by index 1 to 8 in the weighted
        /// average of NodeDelay.
        /// </summary>
        public float[,] IntApproachDelay = new float[2, 9];
        public float[,] IntApproachVolume = new float[2, 9];
        public float[,] IntPedBikeSatFlowAdjN = new float[2, 19];
        public float[,] IntParkBusSatFlowAdjN = new float[2, 19];
        public float[,] IntLaneGradeHVAreaFactorsN = new float[2, 19];
        public float[,] IntOriginalVolumeN = new float[2, 19];
        public float[,] IntSaturatedCapacityN = new float[2, 19];
        // AIntersection2 end

        public float[,] caseNo = new float[2, 9];
        public float[] CycleLength = new float[2];
        public int[] RefPhase = new int[2];

        public T_HCM7th_SIGNAL_IN parameters = new T_HCM7th_SIGNAL_IN();

        // public methods start
        public SIM_HCM7th()
        {
            parameters = new T_HCM7th_SIGNAL_IN();
        }

        // Calculating Node Delay as Weighted Average of Approach Delay (Volume); NEMA Input
        public float NodeDelay()
        {
            // Each approach delay is weighted by its volume over slots 1 to 8 of row 1. For
            // example, delays 10 and 30 with volumes 100 and 300 give (1000 + 9000) / 400 = 25.
            float nodeDelay = 0;
            int i;
            float sumDelay, sumVol;
            sumDelay = 0;
            sumVol = 0;
            for (i = 1; i <= 8; i++)
            {
                sumDelay = sumDelay + IntApproachDelay[1, i] * IntApproachVolume[1, i];
                sumVol = sumVol + IntApproachVolume[1, i];
            }
            // With no volume on any slot, 0 is returned instead of dividing by zero.
            if (sumVol == 0)
            {
                nodeDelay = 0;
            }
            else
            {
                nodeDelay = sumDelay / sumVol;
            }
            return nodeDelay;
        }

        // Level of service by control delay
        public string LOSByDelay(float delay)
        {
            string losByDelay = string.Empty;
            // Each bound is inclusive, so 10 gives A and 10.01 gives B. Anything above 80 gives F,
            // and so does NaN, because it fails every comparison.
            if (delay <= 10)
            {
                losByDelay = "A";
            }
            else if (delay <= 20)
            {
                losByDelay = "B";
            }
            else if (delay <= 35)
            {
                losByDelay = "C";
            }
            else if (delay <= 55)
            {
                losByDelay = "D";
            }
            else if (delay <= 80)
            {
                losByDelay = "E";
            }
            else
            {
                losByDelay = "F";
            }
            return losByDelay;
        }

        // Converting approach ID & direction to NEMA movement number
        public int ApproachMovementToNema(int approach_id, GrapHelpUnit.DirectionEnum direction)
        {
            int movementId = 0;
            int i, x;
            x = 0;
            movementId = 0;

            // Finds the column from 1 to 4 whose approach has this id, then picks entry (column -
            // 1) * 3 + 1, + 2 or + 3 for left, through or right. For example, column 2 through
            // gives x = 5 and reads HCM7thH2N[4].
            for (i = 1; i <= 4; i++)
            {
                if (mColumnApproach[i] != null)
                {
                    if (mColumnApproach[i].mApproachId == approach_id)
                    {
                        if (direction == GrapHelpUnit.DirectionEnum.LN_LEFT_TURN ||
                                direction == GrapHelpUnit.DirectionEnum.LN_LEFT_TURN_2)
                        {
                            x = (i - 1) * 3 + 1;
                        }
                        else if (direction == GrapHelpUnit.DirectionEnum.LN_THRU)
                        {
                            x = (i - 1) * 3 + 2;
                        }
                        else if (direction == GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN ||
                                         direction == GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN_2)
                        {
                            x = (i - 1) * 3 + 3;
                        }

                        // Any other direction, such as a U-turn, leaves x at 0. The loop then goes
                        // on through the later columns and ends by returning 0.
                        if (x != 0)
                        {
                            movementId = HCM7thUnit.HCM7thH2N[x - 1];
                            return movementId;
                        }
                    }
                }
            }

            return movementId;
        }

        // Raising a critical exception
        public void HCM7thError(string err_message)
        {
            // The exception is raised through CommonExceptionsUnit at critical level, with this
            // method's name as its source.
            CommonExceptionsUnit.CommonExceptionsUnitUnit.
                PrepareAndRaiseException(err_message, "SIM_HCM7th.HCM7thError", CommonExceptionsUnit.TExceptionLevel.elCritical, "Main");
        }

        // Upstream filtering factor due to an upstream coordinated signalized intersection
        public float UpstreamFilteringFactor(TBaseClass hcm_node, int approach_id)
        {
            float upstreamFilteringFactor = 0;
            TSSignal node;
            TSSignal link_node;
            int i;
            DelayInfo delay_info = new DelayInfo();
            DirectionEnum j;
            TSLaneGroup lngrp;
            int volume;
            TSSignal tmp_node;
            int approach_id2;
            int j_indx;
            int k_indx;
            float sum_x_times_volume;
            float afterfilter_overall;
            // The factor starts at 1, which is what every early exit returns: a non-signal node,
            // no coordinated neighbor, or no usable upstream volume.
            upstreamFilteringFactor = 1;
            afterfilter_overall = 0;
            k_indx = 0;
            sum_x_times_volume = 0;

            if (!(hcm_node is TSSignal))
            {
                return upstreamFilteringFactor;
            }

            tmp_node = (TSSignal)hcm_node;

            link_node = (TSSignal)AdjActCoordinatedNode(tmp_node, approach_id);

            if (link_node == null)           // couldn't find linked node
            {
                return upstreamFilteringFactor;
            }

            // Upstream lane groups are kept only if their destination equals the reverse approach
            // id of this approach.
            approach_id2 = tmp_node.mApproachs[approach_id].mReverseApproachId;

            // Scans approach slots 1 to 9 of the linked node and every direction from LN_U_TURN
            // through LN_I.
            for (i = 1; i <= 9; i++)
            {
                if (link_node.mApproachs[i] != null)
                {
                    for (j = DirectionEnum.LN_U_TURN; j <= DirectionEnum.LN_I; j++)
                    {
                        if (link_node.mApproachs[i].lngrps[(int)j] != null)
                        {
                            lngrp = (TSLaneGroup)link_node.mApproachs[i].lngrps[(int)j];

                            if (lngrp.mDestinationApproachId == approach_id2)         // moves onto the linked approach
                            {
                                lngrp.CalcVCRatioAct(ref delay_info);     // calculate V/C

                                // Groups with a negative v/c are left out of both sums, so they
                                // add neither weight nor volume to the average.
                                if (!(delay_info.x < 0))      // VCRatio should not be negative
                                {
                                    volume = lngrp.laneGroupScenario.mLGTotalVolume;
                                    sum_x_times_volume = (float)(sum_x_times_volume + (delay_info.x) * volume);
                                    k_indx = k_indx + volume;
                                }
                            }
                        }
                    }
                }
            }
            if (k_indx > 0)
            {
                // This is the volume-weighted mean v/c of the kept upstream groups. It stays 0
                // when their total volume is 0.
                afterfilter_overall = sum_x_times_volume / k_indx;
            }

            if (afterfilter_overall == 0)    // no upstream signal, adjustment factor = 1
            {
                return upstreamFilteringFactor;
            }
            else                             // calculate upstream filtering factor
            {
                // The factor falls from 1 as the upstream v/c X grows. X = 0.5 gives about 1 -
                // 0.91 × 0.156 = 0.858, and X = 1 gives 0.09.
                upstreamFilteringFactor = (float)(1 - 0.91 * Math.Pow(afterfilter_overall, 2.68));

                // The floor of 0.09 is reached exactly at X = 1. Any higher mean v/c would
                // otherwise push the factor lower, and past about X = 1.04 below zero.
                if (upstreamFilteringFactor < 0.09)
                {
                    upstreamFilteringFactor = (float)0.09;
                }
            }

            return upstreamFilteringFactor;
        }

        // HCM 7th Platoon Rate for given Approach
        public float PlatoonRate(TBaseClass hcm_node, int approachIndex, DirectionEnum dir)
        {
            float platoonRate = 0;

            // A new CoordinationHCM7th is created on every call, and no field of this object is
            // used.
            CoordinationHCM7th platoon = new CoordinationHCM7th();

            platoonRate = platoon.GetPlatoonRate(hcm_node, approachIndex, dir);

            return platoonRate;
        }

        // Volume to capacity ratio of a timer movement
        public float TimerVolumeToCapacity(int timer_id, int move_id)
        {
            float timerVolumeToCapacity = 0;

            // Zero volume or zero capacity both return 0 instead of dividing.
            if (TimerGroupVolume[1, timer_id, move_id] == 0)
            {
                timerVolumeToCapacity = 0;
            }
            else if (TimerGroupCapacity[1, timer_id, move_id] == 0)
            {
                timerVolumeToCapacity = 0;
            }
            else
            {
                // The 0.0001 added to capacity keeps the ratio slightly under the plain quotient;
                // for example, 900 / 1000.0001 is just below 0.9.
                timerVolumeToCapacity = (float)(TimerGroupVolume[1, timer_id, move_id] /
                    (TimerGroupCapacity[1, timer_id, move_id] + 0.0001));
            }

            return timerVolumeToCapacity;
        }

        /// <summary>
        /// Maps the movement to its NEMA number and returns the v/c of the first timer slot that
        /// carries that number. An unmapped or unassigned movement gives 0.
        /// </summary>
        public float MovementVolumeToCapacity(int approach_id, GrapHelpUnit.DirectionEnum direction)
        {
            float movementVolumeToCapacity = 0; int movId;
            int j;
            int k;

            movementVolumeToCapacity = 0;

            movId = ApproachMovementToNema(approach_id, direction);

            if (movId == 0)
            {
                return movementVolumeToCapacity;
            }

            for (j = 1; j <= 8; j++)
            {
                for (k = 1; k <= 3; k++)
                {
                    if (TimerPhaseAssign[1, j, k] == movId)
                    {
                        movementVolumeToCapacity = TimerVolumeToCapacity(j, k);

                        return movementVolumeToCapacity;
                    }
                }
            }

            return movementVolumeToCapacity;
        }

        // summation of all control delay variables
        public float TimerControlDelay(int timer_id, int move_id)
        {
            return TimerGroupUniformDelay[1, timer_id, move_id] + TimerGroupIncDelay[1, timer_id, move_id] +
                TimerGroupD3Delay[1, timer_id, move_id];
        }

        /// <summary>
        /// Uses the same NEMA mapping and first-match scan as MovementVolumeToCapacity, but returns
        /// the summed control delay. An unmapped or unassigned movement gives 0.
        /// </summary>
        public float MovementControlDelay(int approach_id, GrapHelpUnit.DirectionEnum direction)
        {
            float movementControlDelay = 0;
            int i; int j; int x;

            movementControlDelay = 0;
            x = ApproachMovementToNema(approach_id, direction);

            if (x == 0)
            {
                return movementControlDelay;
            }

            for (i = 1; i <= 8; i++)
            {
                for (j = 1; j <= 3; j++)
                {
                    if (TimerPhaseAssign[1, i, j] == x)
                    {
                        movementControlDelay = TimerControlDelay(i, j);
                        return movementControlDelay;
                    }
                }
            }

            return movementControlDelay;
        }

        /// <summary>
        /// Returns F whenever v/c exceeds 1, whatever the delay. Otherwise the level comes from the
        /// movement's control delay through LOSByDelay.
        /// </summary>
        public string MovementLOS(int approach_id, GrapHelpUnit.DirectionEnum direction)
        {
            string movementLOS = string.Empty;
            float delay;
            movementLOS = string.Empty;

            if (MovementVolumeToCapacity(approach_id, direction) > 1)
            {
                movementLOS = "F";
            }
            else
            {
                delay = MovementControlDelay(approach_id, direction);

                // A delay of exactly 0, which is also what an unmapped or unassigned movement
                // returns, gives an empty string instead of A.
                if (delay == 0)
                {
                    movementLOS = string.Empty;
                }
                else
                {
                    movementLOS = LOSByDelay(delay);
                }
            }

            return movementLOS;
        }

        // Control delay of a NEMA movement
        public float GetControlDelay(int currentLocalPhaseIndex)
        {
            float controlDelay = 0;
            int i; int j;

            // Takes the NEMA number directly, skipping the approach lookup done by
            // MovementControlDelay, and returns 0 when no timer slot carries it.
            for (i = 1; i <= 8; i++)
            {
                for (j = 1; j <= 3; j++)
                {
                    if (TimerPhaseAssign[1, i, j] == currentLocalPhaseIndex)
                    {
                        controlDelay = TimerControlDelay(i, j);
                        return controlDelay;
                    }
                }
            }

            return controlDelay;
        }

        // Get movement platoon ratio
        public double GetMovementPlatoonRatio(int currentLocalPhaseIndex)
        {
            double movementPlatoonRatio = 0;
            movementPlatoonRatio = 1;                     // default return value is 1

            // Only movement numbers 1 to 8, 12, 14, 16 and 18 are read, which is the set of values
            // held by HCM7thH2N. Any other number, including the 0 of a failed mapping, keeps the
            // ratio at 1.
            if ((currentLocalPhaseIndex > 0 && currentLocalPhaseIndex < 9)
                || currentLocalPhaseIndex == 12
                || currentLocalPhaseIndex == 14
                || currentLocalPhaseIndex == 16
                || currentLocalPhaseIndex == 18
                )
            {
                movementPlatoonRatio = this.IntPlatoonRatioN[1, currentLocalPhaseIndex];
            }

            return movementPlatoonRatio;
        }

        /// <summary>
        /// Returns the node at the far end of an approach only when all of these hold: this node is
        /// a signal in a network, it uses the actuated-coordinated control type, the approach
        /// exists, the link is within the coordination length limit, and the adjacent node is
        /// itself a signal. Otherwise it returns null.
        /// </summary>
        private TBaseClass AdjActCoordinatedNode(TBaseClass hcm_node, int approach_id)
        {
            TBaseClass returnValue = default;
            int route_id;
            TSSignal node;
            float link_length;
            TSNetwork net;
            link_length = 0;
            returnValue = null;

            if (!(hcm_node is TSSignal))
            {
                return returnValue;
            }

            node = (TSSignal)hcm_node;
            net = (TSNetwork)node.GetNodeNet();

            if (net == null)
            {
                return returnValue;
            }

            if (node.GetControlType() != GrapHelpUnit.ControlTypeEnum.ACT_COORDINATED_CONTROLLER_TYPE)
            {
                return returnValue;
            }

            if (node.mApproachs[approach_id] == null)
            {
                return returnValue;
            }

            link_length = node.mApproachs[approach_id].InputApproachLinkDistance();

            // In metric networks the foot limit is divided by DECIMETER_TO_FEET before it is
            // compared with the link length.
            if (net.mIsMetric)
            {
                if (link_length > SynCoordinationUnitUnit.MAX_COORDINATED_LINK_LENGTH_FT / GrapHelpUnitUnit.DECIMETER_TO_FEET)
                {
                    return returnValue;
                }
            }
            else
            {
                if (link_length > SynCoordinationUnitUnit.MAX_COORDINATED_LINK_LENGTH_FT)
                {
                    return returnValue;
                }
            }

            route_id = node.GetAdjacentNodeId(approach_id);

            // An adjacent node id of 0 is treated as no neighbor and returns null, as is an empty
            // or non-signal node slot.
            if (route_id == 0)
            {
                return returnValue;
            }

            if (net.nodes[route_id] == null)
            {
                return returnValue;
            }

            if (!(net.nodes[route_id] is TSSignal))
            {
                return returnValue;
            }

            returnValue = (TSSignal)net.nodes[route_id];

            return returnValue;
        }
    }
}
