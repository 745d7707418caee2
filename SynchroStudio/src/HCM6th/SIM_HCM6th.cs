/*
 * Turns per-intersection timing results into movement and intersection figures:
 * volume-to-capacity, control delay, level of service, platoon ratio and an upstream filtering
 * factor. Every array is sized [2, ...] and the methods here read only slice 1 of the first
 * dimension, with later indices starting at 1. A movement query runs approach plus direction
 * through ApproachMovementToNema, which uses the mColumnApproach columns and HCM6thH2N. It then
 * searches TimerPhaseAssign for the first timer and slot holding that code and reads that slot's
 * volume, capacity or delay arrays. NodeDelay averages approach delays, and
 * UpstreamFilteringFactor inspects the adjacent signal found by AdjActCoordinatedNode. HCM6thUnit
 * supplies static constants and lookup tables.
 */
using CommonExceptionsUnit;
using GrapHelpUnit;
using SynNetworkSUnit;
using HCM2010SignalSupport_NodeCompliance;
using HCM7thVersion;
using LegacyTestingInfrastructure;
using SynApproachsUnit;
using SynchroStudio.Other.Declarations.V12;
using SynCoordinationUnit;
using SynNodeSUnit;
using System;
using System.Linq;
using System.Windows;
using SynchroStudio.Models.V12.Core;
using SynapseModuleMVVM.SynapseModuleViews.SummaryReport.HCM6th;

namespace HCM6th
{
    public class SIM_HCM6th
    {
        public int MultiPeriod;
        public int NbrIntersection;
        public int PrintOutput;
        public int iChapt;
        public float AnalysisTime;
        public float SatFlowRate;
        public float Sneakers;
        public int maxIterations;
        public float DistBetweenStoredVeh;

        public float QueLengthPercent;
        public float LeftTurnEquivalency;
        public float RightTurnEquivalency;
        public float HeavyVehEquivalency;
        public float CriticalLeftTurnGap;
        public float FollowUpLeftTurnGap_excl;
        public float FollowUpLeftTurnGap_shrd;
        public float StoredCarLength;
        public float StoredTruckLength;
        public float PortionPushingButton;
        public float DecelRate;
        public float AccelRate;
        public float StopSpeed;
        public float CriticalMergeGap;
        public int IterationNbr;
        public int IsActCoord;
        public int ActCoordCycleLength;

        /// <summary>
        /// Columns 1 to 4 are the only ones ApproachMovementToNema reads; a null column is skipped.
        /// </summary>
        public TCApproach[] mColumnApproach = new TCApproach[5];

        public float[,,] IntMultiPeriodCountN = new float[2, 5, 19];
        public string[,] PhaseSequenceN = new string[2, 9];
        public string[,] PhaseLeftModeN = new string[2, 9];
        public float[,] PhasePassTimeN = new float[2, 9];
        public float[,] PhaseMaxGreenN = new float[2, 9];
        public float[,] PhaseMinGreenN = new float[2, 9];
        public float[,] PhaseYellowN = new float[2, 9];
        public float[,] PhaseRedClearN = new float[2, 9];
        public float[,] PhasePedGreenN = new float[2, 9];

        public int IsIntersectionGeometryInClockwiseOrientation;

        public string[,] IntLaneGroupVolumeUseN = new string[2, 19];
        public float[,,] IntLaneGroupVolumeN = new float[2, 19, 4];

        public int[,] PhaseRecall2MaxN = new int[2, 9];
        public int[,] PhaseRecall2PedN = new int[2, 9];
        public int[,] PhaseRecallOnN = new int[2, 9];
        public int[,] PhaseDualEntryN = new int[2, 9];
        public int[,] PhaseGapOutN = new int[2, 9];
        public int[,] PhaseDallasN = new int[2, 9];
        /// <summary>
        /// Slot [1, timer, k] holds a movement code. The movement queries and GetControlDelay scan
        /// timers 1 to 8 and slots 1 to 3 for a match, so only those positions take part in
        /// lookups.
        /// </summary>
        public int[,,] TimerPhaseAssign = new int[2, 9, 4];
        public int[,] PhaseProtRightN = new int[2, 9];
        public int[,] TimerProtPermWithShared = new int[2, 9];

        public string AreaType = string.Empty;
        public string Phase2Direction = string.Empty;
        public string[,] PhaseMovementN = new string[2, 9];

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
        /// Read by GetMovementPlatoonRatio at the indices listed in its switch; every other index
        /// is ignored there.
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
        //' HCM6th Arterial analysis global Variables
        public float[,] PhaseIntergreenN = new float[2, 19];
        public float[,] IntCapacityN = new float[2, 19];
        public float[,] IntPortionOnGreenN = new float[2, 19];
        /// <summary>
        /// NodeDelay pairs this array with IntApproachVolume at indices 1 to 8, using the volume as
        /// the weight for each approach's delay.
        /// </summary>
        public float[,] IntApproachDelay = new float[2, 9];
        public float[,] IntApproachVolume = new float[2, 9];
        public float[,] IntPedBikeSatFlowAdjN = new float[2, 19];
        public float[,] IntParkBusSatFlowAdjN = new float[2, 19];
        public float[,] IntLaneGradeHVAreaFactorsN = new float[2, 19];
        public float[,] IntOriginalVolumeN = new float[2, 19];
        public float[,] IntSaturatedCapacityN = new float[2, 19];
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
        /// TimerVolumeToCapacity divides TimerGroupVolume by this array at the same [1, timer,
        /// slot] position.
        /// </summary>
        public float[,,] TimerGroupCapacity = new float[2, 9, 4];
        public float[,,] TimerGroupAvailCapacity = new float[2, 9, 4];
        /// <summary>
        /// TimerControlDelay adds this array, TimerGroupIncDelay and TimerGroupD3Delay at one
        /// position to give control delay.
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
        public float[,] caseNo = new float[2, 9];
        public float[] CycleLength = new float[2];
        public int[] RefPhase = new int[2];
        public T_HCM6th_SIGNAL_IN parameters = new T_HCM6th_SIGNAL_IN();
        public SIM_HCM6th()
        {
            parameters = new T_HCM6th_SIGNAL_IN();
        }
        /// <summary>
        /// Returns the volume-weighted mean of approach delays 1 to 8. For example, delay 20 at
        /// volume 100 and delay 40 at volume 300 give (2000 + 12000) / 400 = 35.
        /// </summary>
        public float NodeDelay()
        {
            float result = 0;
            int i = 0;
            float SumVolume = 0;
            float SumDelay = 0;
            SumDelay = 0;
            SumVolume = 0;
            for (i = 1; i <= 8; i++)
            {
                SumDelay = SumDelay + IntApproachDelay[1, i] * IntApproachVolume[1, i];
                SumVolume = SumVolume + IntApproachVolume[1, i];
            }
            // With no volume on any approach, 0 is returned instead of dividing by zero.
            if (SumVolume == 0)
            {
                result = 0;
            }
            else
            {
                result = SumDelay / SumVolume;
            }
            return result;
        }
        /// <summary>
        /// Bands are inclusive at the top, so 10 gives A, 10.1 gives B, 35 gives C and 35.1 gives
        /// D. Anything above 80, including very large values, is F, and zero or negative delay
        /// falls in A.
        /// </summary>
        public string LOSByDelay(float delay)
        {
            string result = string.Empty;
            if (delay <= 10)
            {
                result = "A";
            }
            else if (delay <= 20)
            {
                result = "B";
            }
            else if (delay <= 35)
            {
                result = "C";
            }
            else if (delay <= 55)
            {
                result = "D";
            }
            else if (delay <= 80)
            {
                result = "E";
            }
            else
            {
                result = "F";
            }
            return result;
        }
        /// <summary>
        /// Converts an approach id and direction into a code via HCM6thH2N, or 0 if no column holds
        /// that approach or the direction is not a left, through or right turn.
        /// </summary>
        public int ApproachMovementToNema(int approach_id, DirectionEnum direction)
        {
            int result = 0;
            int i = 0;
            int NemaCode = 0;
            result = 0;
            NemaCode = 0;
            for (i = 1; i <= 4; i++)
            {
                if (mColumnApproach[i] != null)
                {
                    if (mColumnApproach[i].mApproachId == approach_id)
                    {
                        if (direction == DirectionEnum.LN_LEFT_TURN || direction == DirectionEnum.LN_LEFT_TURN_2)
                        {
                            // Each column owns three consecutive table positions in left, through,
                            // right order. Column 3 right, for instance, gives (3 - 1) * 3 + 3 = 9
                            // and reads HCM6thH2N[8].
                            NemaCode = (i - 1) * 3 + 1;
                        }
                        else if (direction == DirectionEnum.LN_THRU)
                        {
                            NemaCode = (i - 1) * 3 + 2;
                        }
                        else if (direction == DirectionEnum.LN_RIGHT_TURN || direction == DirectionEnum.LN_RIGHT_TURN_2)
                        {
                            NemaCode = (i - 1) * 3 + 3;
                        }
                        // The loop stops only once a code is found. A matching column whose
                        // direction is not handled leaves NemaCode 0, and the search goes on
                        // through the remaining columns.
                        if (NemaCode != 0)
                        {
                            result = HCM6thUnit.HCM6thH2N[NemaCode - 1];
                            break;
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Passes the message to PrepareAndRaiseException at critical level, with this method named
        /// as the source and "Main" as the last argument.
        /// </summary>
        public void HCM6thError(string err_message)
        {
            CommonExceptionsUnitUnit.PrepareAndRaiseException(err_message, "SIM_HCM6th.HCM6thError", TExceptionLevel.elCritical, "Main");
        }
        /// <summary>
        /// Returns 1 unless the node is a signal with an adjacent actuated-coordinated signal and a
        /// positive flow-weighted v/c ratio. Otherwise it returns 1 - 0.91 * ratio^2.68, floored at
        /// 0.09. Ratio 0.5 gives about 1 - 0.91 * 0.156 = 0.858, and ratio 1.0 or more hits the
        /// floor of 0.09.
        /// </summary>
        public float UpstreamFilteringFactor(TBaseClass hcm_node, int approach_id)
        {
            float result = 0;
            TSSignal DSNode = default(TSSignal); int DSApproachIid = 0;
            DelayInfo vcratio = default(DelayInfo);
            DirectionEnum dir = default(DirectionEnum);
            TSLaneGroup lng = default(TSLaneGroup);
            int VolumeWeight = 0; TSSignal HCM2000Node = default(TSSignal);
            int i = 0; int SumFlow = 0;
            float ratio = 0; float Factor = 0;
            result = 1;
            Factor = 0;
            SumFlow = 0;
            ratio = 0;
            if (!(hcm_node is TSSignal))
            {
                return result;
            }
            HCM2000Node = (TSSignal)hcm_node;
            DSNode = (TSSignal)AdjActCoordinatedNode(HCM2000Node, approach_id);
            if (DSNode == null)
            {
                return result;
            }
            // DSApproachIid is this approach's mReverseApproachId. On the adjacent node, lane
            // groups whose destination is that approach are the flows feeding this approach.
            DSApproachIid = HCM2000Node.mApproachs[approach_id].mReverseApproachId;
            for (i = 1; i <= 9; i++)
            {
                if (DSNode.mApproachs[i] != null)
                {
                    // Scans every direction from LN_U_TURN to LN_OTHER on approaches 1 to 9 of the
                    // adjacent node, so all of its lane groups heading to that destination count.
                    for (dir = DirectionEnum.LN_U_TURN; dir <= DirectionEnum.LN_OTHER; dir += 1)
                    {
                        if (DSNode.mApproachs[i].lngrps[(int)dir] != null)
                        {
                            lng = (TSLaneGroup)DSNode.mApproachs[i].lngrps[(int)dir];
                            if (lng.mDestinationApproachId == DSApproachIid)
                            {
                                lng.CalcVCRatioAct(ref vcratio);
                                // A negative v/c from CalcVCRatioAct is left out of both sums, so
                                // it neither adds flow nor lowers the average.
                                if (!(vcratio.x < 0))
                                {
                                    VolumeWeight = lng.laneGroupScenario.mLGTotalVolume;
                                    Factor = (float)(Factor + vcratio.x * VolumeWeight);
                                    SumFlow = SumFlow + VolumeWeight;
                                }
                            }
                        }
                    }
                }
            }
            if (SumFlow > 0)
            {
                ratio = Factor / SumFlow;
            }
            // A zero ratio, whether from no qualifying flow or from all zero v/c, keeps the
            // neutral result 1.
            if (ratio == 0)
            {
                return result;
            }
            result = (float)(1 - 0.91 * Math.Pow(ratio, 2.68));
            if (result < 0.09)
            {
                result = (float)0.09;
            }
            return result;
        }
        /// <summary>
        /// A new CoordinationHCM6th is built on each call and the work is delegated to its
        /// GetPlatoonRate; this class keeps no coordination state.
        /// </summary>
        public float PlatoonRate(TBaseClass hcm_node, int approachIndex, DirectionEnum dir)
        {
            CoordinationHCM6th Coord = new CoordinationHCM6th();
            return Coord.GetPlatoonRate(hcm_node, approachIndex, dir);
        }
        /// <summary>
        /// Zero volume or zero capacity gives 0. Otherwise volume is divided by capacity + 0.0001,
        /// so 900 over 1000 gives about 0.9.
        /// </summary>
        public float TimerVolumeToCapacity(int timer_id, int move_id)
        {
            float result = 0;
            if (TimerGroupVolume[1, timer_id, move_id] == 0)
            {
                result = 0;
            }
            else if (TimerGroupCapacity[1, timer_id, move_id] == 0)
            {
                result = 0;
            }
            else
            {
                result = (float)(TimerGroupVolume[1, timer_id, move_id] / (TimerGroupCapacity[1, timer_id, move_id] + .0001));
            }
            return result;
        }
        /// <summary>
        /// The first [timer, slot] in TimerPhaseAssign holding the movement's code decides the
        /// result, searching timer 1 to 8 and then slot 1 to 3. It returns 0 when the movement has
        /// no code or no slot matches.
        /// </summary>
        public float MovementVolumeToCapacity(int approach_id, DirectionEnum direction)
        {
            float result = 0;
            int i = 0; int j = 0;
            int NemaCode = 0;
            result = 0;
            NemaCode = ApproachMovementToNema(approach_id, direction);
            if (NemaCode == 0)
            {
                return result;
            }
            for (j = 1; j <= 8; j++)
            {
                for (i = 1; i <= 3; i++)
                {
                    if (TimerPhaseAssign[1, j, i] == NemaCode)
                    {
                        result = TimerVolumeToCapacity(j, i);
                        return result;
                    }
                }
            }
            return result;
        }
        public float TimerControlDelay(int timer_id, int move_id)
        {
            return TimerGroupUniformDelay[1, timer_id, move_id] + TimerGroupIncDelay[1, timer_id, move_id] + TimerGroupD3Delay[1, timer_id, move_id];
        }
        /// <summary>
        /// Uses the same code lookup and first-match search as MovementVolumeToCapacity but returns
        /// the summed delay of the matching slot, or 0.
        /// </summary>
        public float MovementControlDelay(int approach_id, DirectionEnum direction)
        {
            float result = 0;
            int i = 0; int j = 0;
            int NemaCode = 0;
            result = 0;
            NemaCode = ApproachMovementToNema(approach_id, direction);
            if (NemaCode == 0)
            {
                return result;
            }
            for (j = 1; j <= 8; j++)
            {
                for (i = 1; i <= 3; i++)
                {
                    if (TimerPhaseAssign[1, j, i] == NemaCode)
                    {
                        result = TimerControlDelay(j, i);
                        return result;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// A v/c above 1 forces F whatever the delay. Otherwise a delay of exactly 0, whether
        /// computed or from a failed lookup, yields an empty string rather than A, and any other
        /// delay is banded by LOSByDelay.
        /// </summary>
        public string MovementLOS(int approach_id, DirectionEnum direction)
        {
            string result = string.Empty; 
            float delay = 0;
            result = string.Empty;
            if (MovementVolumeToCapacity(approach_id, direction) > 1)
            {
                result = "F";
            }
            else
            {
                delay = MovementControlDelay(approach_id, direction);
                if (delay == 0)
                {
                    result = string.Empty;
                }
                else
                {
                    result = LOSByDelay(delay);
                }
            }
            return result;
        }

        /// <summary>
        /// Searches TimerPhaseAssign for the given code directly, skipping the approach-to-code
        /// step, and returns the first matching slot's control delay or 0.
        /// </summary>
        public float GetControlDelay(int currentLocalPhaseIndex)
        {
            float result = 0;
            int movementIndex_i = 0;
            int i = 0;

            for (movementIndex_i = 1; movementIndex_i <= 8; movementIndex_i++)
            {
                for (i = 1; i <= 3; i++)
                {
                    if (TimerPhaseAssign[1, movementIndex_i, i] == currentLocalPhaseIndex)
                    {
                        result = TimerControlDelay(movementIndex_i, i);
                        return result;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Defaults to 1.0; only indices 1 to 8, 12, 14, 16 and 18 are read from IntPlatoonRatioN.
        /// That set is exactly the values held in HCM6thH2N.
        /// </summary>
        public double GetMovementPlatoonRatio(int currentLocalPhaseIndex)
        {
            double result = 0;
            result = 1.0;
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
                    result = IntPlatoonRatioN[1, currentLocalPhaseIndex];
                    break;
            }
            return result;
        }
        /// <summary>
        /// Returns the adjacent node on approach_id only if the node is an actuated-coordinated
        /// signal on a network, the approach exists and its link is no longer than
        /// MAX_COORDINATED_LINK_LENGTH_FT. The neighbour must also be a signal, and every failed
        /// check returns null.
        /// </summary>
        private TBaseClass AdjActCoordinatedNode(TBaseClass hcm_node, int approach_id)
        {
            TBaseClass result = default(TBaseClass);
            int DSNodeIndex = 0;
            float SegmentLength = 0;
            result = null;
            if (!(hcm_node is TSSignal))
            {
                return result;
            }
            TSSignal US_node = (TSSignal)hcm_node;
            TSNetwork aNetwork = (TSNetwork) US_node.GetNodeNet();
            if(aNetwork == null)
            {
                return result;
            }
            if (US_node.GetControlType() != ControlTypeEnum.ACT_COORDINATED_CONTROLLER_TYPE)
            {
                return result;
            }
            if (US_node.mApproachs[approach_id] == null)
            {
                return result;
            }
            SegmentLength = US_node.mApproachs[approach_id].InputApproachLinkDistance();
            if (aNetwork.mIsMetric)
            {
                // On a metric network the feet limit is divided by DECIMETER_TO_FEET before
                // comparing, so the link length is checked against the limit converted by that
                // constant.
                if (SegmentLength > SynCoordinationUnitUnit.MAX_COORDINATED_LINK_LENGTH_FT / GrapHelpUnitUnit.DECIMETER_TO_FEET) return result;
            }
            else
            {
                if (SegmentLength > SynCoordinationUnitUnit.MAX_COORDINATED_LINK_LENGTH_FT) return result;
            }
            DSNodeIndex = US_node.GetAdjacentNodeId(approach_id);
            // An adjacent node id of 0 is treated as no neighbour, and the nodes array is not
            // indexed with it.
            if (DSNodeIndex == 0)
            {
                return result;
            }
            if (aNetwork.nodes[DSNodeIndex] == null)
            {
                return result;
            }
            if (!(aNetwork.nodes[DSNodeIndex] is TSSignal))
            {
                return result;
            }
            result = (TSSignal)aNetwork.nodes[DSNodeIndex];
            return result;
        }
    }
    public class HCM6thUnit
    {
        /// <summary>
        /// Checks only positions 0 and 1 of the array, so it must hold at least two entries; a
        /// match at either position returns true at once.
        /// </summary>
        public static bool IsCurrentPhaseReferencePhase(int inputPhaseNumber, short[] currentTimePlanRefPhaseIds)
        {
            bool result = false;
            int iRefPhase = 0;

            result = false;
            for (iRefPhase = 0; iRefPhase <= 1; iRefPhase++)
            {
                if (currentTimePlanRefPhaseIds[iRefPhase] == inputPhaseNumber)
                {
                    result = true;
                    return result;
                }
            }
            return result;
        }
        public static readonly double iBuild = 8.28;
        public static readonly int maxSeg = 1;
        public static readonly int MaxNumberOfIntersections = 1;
        public static readonly int maxAP = 1;
        public static readonly int maxSteps = 1;

        public static readonly double AverageSpeedtoFFSRatio = 0.9;
        public static readonly double smallNbr = .00000000000000000001;
        public static readonly int ThruSatFlowRate = 1800;
        public static readonly int TimeStep = 1;
        public static readonly double RightTurnClearanceTime = 0.6;  // class B value from Exhibit 31-1
        public static readonly double CalibDelayDueToRights = .67;
        public static readonly double CalibSpeedVolume = 0.21;
        public static readonly double CalibTravelTime = 0.25;
        public static readonly double CalibStartUpTime = 0.0025;
        public static readonly double StartUpReactionTime = 1.3;
        /// <summary>
        /// Has twelve entries, three per approach column in left, through, right order, indexed by
        /// ApproachMovementToNema as (column - 1) * 3 + movement offset - 1.
        /// </summary>
        public static readonly int[] HCM6thH2N = new int[] { 5, 2, 12, 7, 4, 14, 1, 6, 16, 3, 8, 18 };
        public static readonly int[] HCM6thC2N = new int[] { 5, 2, 7, 4, 1, 6, 3, 8 };

    }
}
