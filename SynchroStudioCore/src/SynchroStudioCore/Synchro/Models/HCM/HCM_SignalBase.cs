/*
 * Holds the inputs and results of a signalized HCM analysis in arrays indexed by a period slot,
 * then a timer (1..8) or NEMA movement number (up to 18), then a movement slot (1..3). The code
 * here reads only period slot 1. Queries first map an approach and direction to a NEMA number
 * through mColumnApproach and HCMH2N. They then search TimerPhaseAssign for the timer and slot
 * that carry that number, and read that slot's volume, capacity and delay. Callers must fill
 * mColumnApproach, TimerPhaseAssign and the Timer arrays before querying; each edition must supply
 * PlatoonRate.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.Structs;

// The base of HCM2010_Signal, HCM6th_Signal and HCM7th_Signal, the results of a signalized HCM analysis kept on a
// signal (mHCM2010/mHCM6th/mHCM7th) and read by the presenters and report writers. Fields and methods as the
// SimTraffic-side SIM_HCM7th (SynchroStudio) has them. The one copy of these fields: SynchroStudio's SIM_HCM7th and SIM_HCM6th (older
// generation, out of the build) derive from it.
namespace SynchroStudioCore.Synchro.Models.HCM
{
    public abstract class HCM_SignalBase
    {
        // Approach-to-NEMA order of the HCM columns (EB L/T/R, WB, NB, SB as the local approaches 1..4).
        public static readonly int[] HCMH2N = { 5, 2, 12, 7, 4, 14, 1, 6, 16, 3, 8, 18 };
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
        /// Slots 1..4 hold the approaches of columns EB, WB, NB, SB; ApproachMovementToNema never
        /// reads slot 0, and null slots are skipped.
        /// </summary>
        public TCApproach[] mColumnApproach = new TCApproach[5];

        /// <summary>
        /// Sized [period slot, column 0..4, movement 0..18].
        /// </summary>
        public float[,,] IntMultiPeriodCountN = new float[2, 5, 19];

        // APhase start
        // Public fields for SIM_HCM7th class
        public string[,] PhaseSequenceN = new string[2, 9];
        /// <summary>
        /// Phase arrays are [period slot, phase 1..8], with index 0 of the second dimension unused
        /// by the methods shown.
        /// </summary>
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
        /// <summary>
        /// Sized [period slot, NEMA movement 0..18, 4].
        /// </summary>
        public Single[,,] IntLaneGroupVolumeN = new Single[2, 19, 4];

        public int[,] PhaseRecall2MaxN = new int[2, 9];
        public int[,] PhaseRecall2PedN = new int[2, 9];
        public int[,] PhaseRecallOnN = new int[2, 9];
        public int[,] PhaseDualEntryN = new int[2, 9];
        public int[,] PhaseGapOutN = new int[2, 9];
        public int[,] PhaseDallasN = new int[2, 9];

        /// <summary>
        /// TimerPhaseAssign[p, timer, slot] holds the NEMA movement number served by that timer
        /// slot. MovementVolumeToCapacity and GetControlDelay take the first match, scanning timers
        /// 1..8 and, within each, slots 1..3. Unset entries are 0.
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

        /// <summary>
        /// Per-slot results, [period slot, timer 1..8, slot]; the lookups here use slots 1..3 only,
        /// so slot 0 is never read.
        /// </summary>
        public float[,,] TimerMvmtSatFlow = new float[2, 9, 4];
        public float[,,] TimerQueServeTime = new float[2, 9, 4];
        public float[,,] TimerQueClearTime = new float[2, 9, 4];
        public float[,,] TimerGroupInitialQue = new float[2, 9, 4];
        public float[,,] TimerGroupFilterFactor = new float[2, 9, 4];
        public float[,,] TimerGroupCapacity = new float[2, 9, 4];
        public float[,,] TimerGroupAvailCapacity = new float[2, 9, 4];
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
        /// <summary>
        /// Movement arrays are indexed [period slot, NEMA movement number], large enough for
        /// movements up to 18.
        /// </summary>
        public float[,] IntRTORVolumeN = new float[2, 19];
        public float[,] IntUnsigVolumeN = new float[2, 19];
        public float[,] IntUnsigDelayN = new float[2, 19];
        public float[,] IntUnsigStopsN = new float[2, 19];
        public float[,] IntPctHeavyVehN = new float[2, 19];
        public float[,] IntLaneUseFactorN = new float[2, 19];
        public float[,] IntStartUpLostTimeN = new float[2, 19];
        public float[,] IntEndUseN = new float[2, 19];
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
        /// Approach totals [period slot, 1..8] feed NodeDelay.
        /// </summary>
        public float[,] IntApproachDelay = new float[2, 9];
        public float[,] IntApproachVolume = new float[2, 9];
        public float[,] IntPedBikeSatFlowAdjN = new float[2, 19];
        public float[,] IntParkBusSatFlowAdjN = new float[2, 19];
        public float[,] IntLaneGradeHVAreaFactorsN = new float[2, 19];
        public float[,] IntOriginalVolumeN = new float[2, 19];
        public float[,] IntSaturatedCapacityN = new float[2, 19];

        public float[,] caseNo = new float[2, 9];
        public float[] CycleLength = new float[2];
        public int[] RefPhase = new int[2];

        // Calculating Node Delay as Weighted Average of Approach Delay (Volume); NEMA Input
        public float NodeDelay()
        {
            // Weighted by volume: approach delay 20 with volume 100 and delay 40 with volume 300
            // give (2000 + 12000) / 400 = 35.
            float sumDelay = 0;
            float sumVol = 0;
            for (int i = 1; i <= 8; i++)
            {
                sumDelay = sumDelay + IntApproachDelay[1, i] * IntApproachVolume[1, i];
                sumVol = sumVol + IntApproachVolume[1, i];
            }
            // With no volume on any approach the result is 0 instead of a division by zero.
            return sumVol == 0 ? 0 : sumDelay / sumVol;
        }

        // Level of service by control delay
        public string LOSByDelay(float delay)
        {
            // Each bound is inclusive: 10 gives A and 10.01 gives B. Zero or negative delays give
            // A, and anything above 80 gives F.
            if (delay <= 10) return "A";
            if (delay <= 20) return "B";
            if (delay <= 35) return "C";
            if (delay <= 55) return "D";
            if (delay <= 80) return "E";
            return "F";
        }

        // Converting approach ID & direction to NEMA movement number
        public int ApproachMovementToNema(int approach_id, DirectionEnum direction)
        {
            // Column i owns the three entries 3(i-1)+1..3(i-1)+3 of HCMH2N. For example, a through
            // movement in column 3 gives x = 8 and HCMH2N[7] = 6.
            for (int i = 1; i <= 4; i++)
            {
                if (mColumnApproach[i] != null && mColumnApproach[i].mApproachId == approach_id)
                {
                    int x = 0;
                    // Both left-turn directions map to the same entry, and both right-turn
                    // directions do too. Any other direction, such as a U-turn, leaves x at 0.
                    if (direction == DirectionEnum.LN_LEFT_TURN || direction == DirectionEnum.LN_LEFT_TURN_2)
                        x = (i - 1) * 3 + 1;
                    else if (direction == DirectionEnum.LN_THRU)
                        x = (i - 1) * 3 + 2;
                    else if (direction == DirectionEnum.LN_RIGHT_TURN || direction == DirectionEnum.LN_RIGHT_TURN_2)
                        x = (i - 1) * 3 + 3;
                    // When x stays 0 the loop goes on to later columns, and the method ends with 0
                    // if no column yields a number.
                    if (x != 0)
                        return HCMH2N[x - 1];
                }
            }
            return 0;
        }

        // HCM platoon ratio for the given approach, by edition
        public abstract float PlatoonRate(TBaseClass hcm_node, int approachIndex, DirectionEnum dir);

        // Volume to capacity ratio of a timer movement
        public float TimerVolumeToCapacity(int timer_id, int move_id)
        {
            if (TimerGroupVolume[1, timer_id, move_id] == 0 || TimerGroupCapacity[1, timer_id, move_id] == 0)
                return 0;
            // Capacity gets 0.0001 added to it, so volume 900 over capacity 1000 gives just under
            // 0.9. A zero volume or capacity returns 0 before the division.
            return (float)(TimerGroupVolume[1, timer_id, move_id] / (TimerGroupCapacity[1, timer_id, move_id] + 0.0001));
        }

        public float MovementVolumeToCapacity(int approach_id, DirectionEnum direction)
        {
            // A 0 here means the approach is in no column. The method then returns 0, so
            // MovementLOS does not treat the movement as over capacity.
            int movId = ApproachMovementToNema(approach_id, direction);
            if (movId == 0)
                return 0;
            // The first timer slot that carries the movement decides the result; later duplicates
            // are ignored.
            for (int j = 1; j <= 8; j++)
                for (int k = 1; k <= 3; k++)
                    if (TimerPhaseAssign[1, j, k] == movId)
                        return TimerVolumeToCapacity(j, k);
            return 0;
        }

        // summation of all control delay variables
        public float TimerControlDelay(int timer_id, int move_id)
        {
            // Uniform, incremental and initial-queue delay of period slot 1, added without
            // weighting.
            return TimerGroupUniformDelay[1, timer_id, move_id] + TimerGroupIncDelay[1, timer_id, move_id] +
                TimerGroupD3Delay[1, timer_id, move_id];
        }

        public float MovementControlDelay(int approach_id, DirectionEnum direction)
        {
            // The guard matters because GetControlDelay(0) would match the first unset, zero entry
            // of TimerPhaseAssign.
            int x = ApproachMovementToNema(approach_id, direction);
            return x == 0 ? 0 : GetControlDelay(x);
        }

        public string MovementLOS(int approach_id, DirectionEnum direction)
        {
            // A v/c above 1 gives F whatever the delay is; exactly 1 falls through to the delay
            // test.
            if (MovementVolumeToCapacity(approach_id, direction) > 1)
                return "F";
            float delay = MovementControlDelay(approach_id, direction);
            // A delay of 0 gives an empty string, so a movement not found, or with no delay,
            // reports no LOS.
            return delay == 0 ? string.Empty : LOSByDelay(delay);
        }

        // Control delay of a NEMA movement
        public float GetControlDelay(int currentLocalPhaseIndex)
        {
            // Searches in the same timer-then-slot order as MovementVolumeToCapacity; returns 0
            // when no slot carries the number.
            for (int i = 1; i <= 8; i++)
                for (int j = 1; j <= 3; j++)
                    if (TimerPhaseAssign[1, i, j] == currentLocalPhaseIndex)
                        return TimerControlDelay(i, j);
            return 0;
        }

        // Get movement platoon ratio (default 1)
        public double GetMovementPlatoonRatio(int currentLocalPhaseIndex)
        {
            // Accepts movements 1..8 and 12, 14, 16, 18, the numbers above 8 that HCMH2N lists.
            // Any other index returns 1 and never touches IntPlatoonRatioN.
            if ((currentLocalPhaseIndex > 0 && currentLocalPhaseIndex < 9) || currentLocalPhaseIndex == 12 ||
                currentLocalPhaseIndex == 14 || currentLocalPhaseIndex == 16 || currentLocalPhaseIndex == 18)
                return IntPlatoonRatioN[1, currentLocalPhaseIndex];
            return 1;
        }
            // Upstream filtering factor due to an upstream coordinated signalized intersection (HCM I = 1 - 0.91 X^2.68,
        // X the volume-weighted v/c of the upstream movements that feed the approach, at least 0.09).
        public float UpstreamFilteringFactor(TBaseClass hcm_node, int approach_id)
        {
            // Only a TSSignal node can be filtered; any other node gets 1, meaning no filtering.
            if (!(hcm_node is TSSignal tmp_node))
                return 1;
            // Without an adjacent coordinated neighbour there is nothing upstream to filter by.
            TSSignal link_node = AdjActCoordinatedNode(tmp_node, approach_id);
            if (link_node == null)
                return 1;
            // Lane groups on the neighbour count only if their destination approach id equals this
            // approach's reverse approach id.
            int approach_id2 = tmp_node.mApproachs[approach_id].mReverseApproachId;
            float sum_x_times_volume = 0;
            int k_indx = 0;
            var delay_info = new DelayInfo();
            // Scans neighbour approaches 1..9 and every direction from U-turn to second right
            // turn, using the enum's order.
            for (int i = 1; i <= 9; i++)
            {
                if (link_node.mApproachs[i] == null)
                    continue;
                for (DirectionEnum j = DirectionEnum.LN_U_TURN; j <= DirectionEnum.LN_RIGHT_TURN_2; j++)
                {
                    if (link_node.mApproachs[i].lngrps[(int)j] is TSLaneGroup lngrp && lngrp.mDestinationApproachId == approach_id2)
                    {
                        // delay_info is reused for every lane group; a negative x marks a result
                        // that is left out of the average.
                        lngrp.CalcVCRatioAct(ref delay_info);
                        if (!(delay_info.x < 0))
                        {
                            int volume = lngrp.laneGroupScenario.mLGTotalVolume;
                            // Each group's v/c is weighted by its total volume, and k_indx
                            // collects the summed volume.
                            sum_x_times_volume = (float)(sum_x_times_volume + delay_info.x * volume);
                            k_indx = k_indx + volume;
                        }
                    }
                }
            }
            // Two groups with x 0.5 and 1.0 at volume 200 each give X = 0.75, and 1 - 0.91 *
            // 0.75^2.68 comes to about 0.58.
            float afterfilter_overall = k_indx > 0 ? sum_x_times_volume / k_indx : 0;
            // No matching groups, or only zero v/c, give X = 0 and a factor of 1.
            if (afterfilter_overall == 0)
                return 1;
            float factor = (float)(1 - 0.91 * Math.Pow(afterfilter_overall, 2.68));
            // At X = 1 the factor is exactly 0.09; above that it would drop lower, so it is held
            // at 0.09.
            return factor < 0.09 ? 0.09f : factor;
        }

        // The coordinated signal at the far end of an approach of a coordinated signal, or null.
        private static TSSignal AdjActCoordinatedNode(TSSignal node, int approach_id)
        {
            // Without a TSNetwork there is no node table to resolve the neighbour's id.
            if (!(node.GetNodeNet() is TSNetwork net))
                return null;
            // Only this node's control type is checked; the neighbour only has to be a TSSignal
            // for the cast below to return it.
            if (node.GetControlType() != ControlTypeEnum.ACT_COORDINATED_CONTROLLER_TYPE || node.mApproachs[approach_id] == null)
                return null;
            int route_id = node.GetAdjacentNodeId(approach_id);
            // An adjacent id of 0 means the approach leads to no node.
            if (route_id == 0)
                return null;
            return net.nodes[route_id] as TSSignal;
        }
    }
}
