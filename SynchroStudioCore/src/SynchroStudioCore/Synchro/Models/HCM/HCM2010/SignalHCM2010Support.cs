/*
 * Runs an HCM 2010 signalized-intersection computation for one signal node and stores the results
 * back on that node. PerformComputation first runs a compliance check. ClearContent then rebuilds
 * the flat buffer held in currentNode.mHCM2010.parameters. A parse helper fills that buffer from
 * the node, the computation routine runs on it, and PopulateValuesBackIntoSynchro copies the
 * buffer into a fresh HCM2010_Signal. The buffer stores multi-dimensional data as flat arrays with
 * two outer slots, and the copy-back takes slot 1 of most of them. Each step signals failure by
 * returning a non-empty message, which ends the run; an empty string means success.
 */
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.HCM;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.Models.HCM.DllSupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs;
using System;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM2010
{
    /// <summary>
    /// Has no fields, so nothing is kept between calls. All state travels through the arguments:
    /// the node, its mHCM2010.parameters buffer, and the HCM2010_SignalNodeData passed alongside.
    /// </summary>
    public class SignalHCM2010Support
    {
        public SignalHCM2010Support()
        {
        }

        /// <summary>
        /// Returns String.Empty on success, or the message of the first step that fails. The steps
        /// must run in this order, because each one works on the buffer the step before it left
        /// behind. currentNode is taken by ref so that the compliance step receives the caller's
        /// own variable.
        /// </summary>
        public String PerformComputation(HCM2010_SignalNodeData nodeData, ref TSSignal currentNode)
        {
            // The stored approval to ignore U-turns is reset to false only when
            // VerifyIfUTurnExists reports that no U-turn exists. If a U-turn exists, the flag
            // keeps its current value.
            if (!HCMSignalizedCommon.VerifyIfUTurnExists(currentNode))
            {
                if (currentNode.nodeScenario.mHCM2010UserApprovedIgnoreUTurns)
                {
                    currentNode.nodeScenario.mHCM2010UserApprovedIgnoreUTurns = false;
                }

            }
            // The compliance check runs before ClearContent. A failing check therefore returns
            // with the node's existing buffer and results untouched, apart from the U-turn flag
            // handled above.
            String errMsg = HCM2010_SignalSupportNodeCompliance.GetComplianceMessage(nodeData, ref currentNode);
            if (errMsg != String.Empty)
            {
                return errMsg;
            }

            // Passed by ref, so the arrays allocated inside land in the node's own field. Those
            // arrays are the ones that the parse and computation steps then read and write.
            errMsg = ClearContent(ref currentNode.mHCM2010.parameters);
            if (errMsg != string.Empty)
            {
                return errMsg;
            }

            // The finally block runs on every exit from this block, including the early returns
            // inside it and any exception thrown by the parse or computation calls.
            try
            {
                // Fills the buffer that ClearContent has just rebuilt from nodeData and the node.
                // A non-empty message stops the run here, although the finally block below still
                // runs first.
                errMsg = HCM2010_SignalSupportParseData.ReadSynchroInput(nodeData, currentNode, ref currentNode.mHCM2010.parameters);
                if (errMsg != String.Empty)
                {
                    return errMsg;
                }

                // A return value of 2 is the only result treated as failure. Any other value lets
                // the run go on to the copy-back step.
                if (HCM2010SignalSupportUnit.HCM_Signalized(ref currentNode.mHCM2010.parameters) == 2)
                {
                    errMsg = "HCM 2010 error occurred during computation.";
                    return errMsg;
                }
            }
            finally
            {
                // When nodeData records that lanes were modified, the lane-group entries at
                // HCM2010_approachIndexWithFakeThru are reverted. The thru entry is released
                // through FreeAndNil, and the left entry goes back to one lane that is not shared.
                // The flag is then cleared, so a later pass does not revert the same entries
                // again.
                if (nodeData.HCM2010_flagLanesModified)
                {
                    DelphiFunctions.FreeAndNil(ref nodeData.HCM2010_localThruLaneGroup[nodeData.HCM2010_approachIndexWithFakeThru]);
                    nodeData.HCM2010_localLeftLaneGroup[nodeData.HCM2010_approachIndexWithFakeThru].mLaneGroupLanesNumber = 1;
                    nodeData.HCM2010_localLeftLaneGroup[nodeData.HCM2010_approachIndexWithFakeThru].mIsSharedBySettings = false;
                    nodeData.HCM2010_flagLanesModified = false;
                }
            }

            // Reached only when every earlier step returned an empty message. The result of the
            // copy-back becomes the method's result.
            errMsg = PopulateValuesBackIntoSynchro(nodeData, currentNode, ref currentNode.mHCM2010.parameters);

            return errMsg;
        }


        /// <summary>
        /// Replaces every array in the buffer with a new one and then writes starting values. Array
        /// lengths follow a layout with 2 outer slots: phase data uses 9 entries per slot, movement
        /// data uses 19, timer groups add 4 per entry, and text fields take 100 sbytes each. This
        /// method always returns String.Empty.
        /// </summary>
        private String ClearContent(ref HCM2010_SIGNAL_IN parameters)
        {
            String errMsg = String.Empty;
            // 200 = 2 slots × 100 sbytes. The copy-back reads slot 1, which starts at offset 100.
            parameters.AreaType = new sbyte[200];
            parameters.Phase2Direction = new sbyte[200];
            // 1800 = 2 slots × 9 phases × 100 sbytes, indexed as slot*900 + phase*100 + character.
            // For example, slot 1 and phase 3 give the block 1200..1299.
            parameters.PhaseMovementN
                = new sbyte[1800];
            parameters.PhaseSequenceN
               = new sbyte[1800];
            parameters.PhaseLeftModeN
                = new sbyte[1800];
            // 7200 = 2 × 9 × 4 × 100, indexed as slot*3600 + phase*400 + group*100 + character.
            parameters.TimerGroupAssignedLanes
                = new sbyte[7200];
            // 3800 = 2 slots × 19 movements × 100 sbytes, indexed as slot*1900 + movement*100 +
            // character.
            parameters.IntLaneGroupVolumeUseN
                = new sbyte[3800];
            parameters.IntLaneAssignN
                = new sbyte[3800];
            parameters.IntParkingPresenceN
                = new sbyte[3800];
            // 18 = 2 slots × 9 phases, indexed as slot*9 + phase. Slot 1 therefore occupies
            // indices 9..17.
            parameters.PhaseProtRightN = new int[18];
            parameters.PhasePassTimeN = new float[18];
            parameters.PhaseMaxGreenN = new float[18];

            parameters.PhaseMinGreenN = new float[18];
            parameters.PhaseYellowN = new float[18];
            parameters.PhaseRedClearN = new float[18];

            parameters.PhasePedGreenN = new float[18];
            parameters.PhaseRecall2MaxN = new int[18];

            parameters.PhaseRecall2PedN = new int[18];

            parameters.PhaseRecallOnN = new int[18];
            parameters.PhaseDualEntryN = new int[18];

            parameters.PhaseGapOutN = new int[18];

            parameters.PhaseDallasN = new int[18];

            parameters.TimerProtPermWithShared = new int[18];
            // 72 = 2 × 9 × 4, indexed as slot*36 + phase*4 + group. For example, slot 1, phase 2,
            // group 3 gives index 36 + 8 + 3 = 47.
            parameters.TimerPhaseAssign = new int[72];
            // 38 = 2 slots × 19 movements, indexed as slot*19 + movement. Slot 1 therefore
            // occupies indices 19..37.
            parameters.IntVolumeN = new float[38];
            parameters.IntRTORVolumeN = new float[38];

            parameters.IntPctHeavyVehN = new float[38];
            parameters.IntLaneUseFactorN = new float[38];
            parameters.IntPeakHourFactorN = new float[38];

            parameters.IntStartUpLostTimeN = new float[38];
            parameters.IntEndUseN = new float[38];

            parameters.IntPlatoonRatioN = new float[38];
            parameters.IntFilterFactorN = new float[38];
            parameters.IntPedVolumeN = new float[38];
            parameters.IntBikeVolumeN = new float[38];
            parameters.IntInitialQueN = new float[38];
            parameters.IntSpeedLimitN = new float[38];
            parameters.IntSatFlowN = new float[38];
            // 190 = 2 × 5 × 19, indexed as slot*95 + count*19 + movement. For example, slot 1,
            // count 2, movement 3 gives 95 + 38 + 3 = 136.
            parameters.IntMultiPeriodCountN = new float[190];

            // 152 = 2 × 19 × 4, indexed as slot*76 + movement*4 + group. Slot 1 starts at offset
            // 76.
            parameters.IntLaneGroupVolumeN = new float[152];
            parameters.IntRightLaneInfluenceN
                = new sbyte[3800];

            parameters.IntLanesN = new int[38];


            parameters.IntReceivedLanesN = new float[38];
            parameters.IntBayLengthN = new float[38];
            parameters.IntParkingManeuversN = new float[38];
            parameters.IntBusStopRateN = new float[38];
            parameters.IntDetectorLengthN = new float[38];

            parameters.IntOriginalVolumeN = new float[38];
            parameters.IntSaturatedCapacityN = new float[38];
            // The lengths 13 and 9 match the loops further down that write indices 0..12 and 0..8.
            parameters.H2N = new int[13];

            parameters.C2N = new int[9];
            parameters.PhaseIntergreenN = new float[38];
            parameters.IntCapacityN = new float[38];
            parameters.IntPortionOnGreenN = new float[38];

            parameters.IntPedBikeSatFlowAdjN = new float[38];
            parameters.IntParkBusSatFlowAdjN = new float[38];
            parameters.IntLaneGradeHVAreaFactorsN = new float[38];

            parameters.IntApproachDelay = new float[18];
            parameters.IntApproachVolume = new float[18];
            parameters.TimerDuration = new float[18];
            parameters.TimerIntergreen = new float[18];
            parameters.TimerMaxGreen = new float[18];

            parameters.TimerGreenExtension = new float[18];
            parameters.TimerProbOfPhaseCall = new float[18];
            parameters.TimerProbMaxOut = new float[18];

            parameters.TimerPermSatFlow = new float[18];
            parameters.TimerGdiffSatFlow = new float[18];
            parameters.TimerPermEffGreen = new float[18];
            parameters.TimerPermServeTime = new float[18];
            parameters.TimerPermL1_LT = new float[18];
            parameters.TimerPermEU_LT = new float[18];
            parameters.TimerPermQueServeTime = new float[18];
            parameters.TimerTimeToFirstBlk = new float[18];
            parameters.TimerQueServeTimeBeforeBlk = new float[18];
            parameters.TimerPortionLeftsInsideLane = new float[18];
            parameters.TimerPortionRightsOutsideLane = new float[18];
            parameters.TimerMaxAllowHdwy = new float[18];
            parameters.TimerProtRTSatFlow = new float[18];
            parameters.TimerProtRTEffGreen = new float[18];
            // One entry per slot and phase, following the same 18-entry layout as the arrays
            // around it.
            parameters.caseNo = new float[18];
            parameters.TimerSharedSatFlowS_in = new float[18];
            parameters.TimerSharedSatFlowS_out = new float[18];
            parameters.TimerSharedSatFlowS_in_prot = new float[18];
            parameters.TimerMvmtSatFlow = new float[72];
            parameters.TimerQueServeTime
                = new float[72];
            parameters.TimerQueClearTime
               = new float[72];
            parameters.TimerGroupInitialQue
                = new float[72];
            parameters.TimerGroupFilterFactor
                = new float[72];
            parameters.TimerGroupCapacity
               = new float[72];
            parameters.TimerGroupAvailCapacity
               = new float[72];
            parameters.TimerGroupUniformDelay
                = new float[72];
            parameters.TimerGroupIncDelay
                = new float[72];
            parameters.TimerGroupD3Delay
                = new float[72];
            parameters.TimerGroupSatFlow
                = new float[72];
            parameters.TimerGroupLanes
                = new int[72];
            parameters.TimerGroupVolume
                = new float[72];

            parameters.TimerGroupUniformQueue
                = new float[72];
            parameters.TimerGroupIncQueue
                = new float[72];
            parameters.TimerGroupQ3Queue
               = new float[72];
            parameters.TimerGroupSaturatedDelay
                = new float[72];
            parameters.TimerGroupSaturatedQueue
                = new float[72];
            parameters.TimerGroupSaturatedCapacity
                = new float[72];
            parameters.TimerGroupFinalQue
                = new float[72];
            parameters.TimerGroupQueClearTime
                = new float[72];
            parameters.TimerGroupStorageRatio
                = new float[72];
            parameters.TimerGroupQueFactor
               = new float[72];
            // These two arrays hold one value per outer slot. RefPhase gets no loop below, so it
            // keeps the zero value of a new array.
            parameters.CycleLength = new float[2];
            parameters.RefPhase = new int[2];

            int i, j, k;
            // Here i runs over the 100 character positions, while the inner loops cover both slots
            // and every phase, group or movement. The largest indices reached are 900+800+99 =
            // 1799, 3600+3200+300+99 = 7199, and 1900+1800+99 = 3799, each the last element of its
            // array.
            for (i = 00; i <= 99; i++)
            {
                parameters.AreaType[i] = 0;
                parameters.Phase2Direction[i] = 0;
                parameters.AreaType[100 + i] = 0;
                parameters.Phase2Direction[100 + i] = 0;

                for (j = 0; j <= 8; j++)
                {
                    for (k = 0; k <= 1; k++)
                    {
                        parameters.PhaseMovementN[k * 9 * 100 + j * 100 + i] = 0;
                        parameters.PhaseSequenceN[k * 9 * 100 + j * 100 + i] = 0;
                        parameters.PhaseLeftModeN[k * 9 * 100 + j * 100 + i] = 0;
                        for (int l = 0; l <= 3; l++)
                        {
                            parameters.TimerGroupAssignedLanes[k * 9 * 4 * 100 + j * 4 * 100 + l * 100 + i] = 0;
                        }
                    }
                }

                for (j = 0; j <= 18; j++)
                {
                    for (k = 0; k <= 1; k++)
                    {
                        parameters.IntLaneGroupVolumeUseN[k * 19 * 100 + j * 100 + i] = 0;
                        parameters.IntLaneAssignN[k * 19 * 100 + j * 100 + i] = 0;
                        parameters.IntParkingPresenceN[k * 19 * 100 + j * 100 + i] = 0;
                    }
                }
            }

            // Scalar fields are not reallocated above, so each one is reset here explicitly.
            parameters.MultiPeriod = 0;
            for (i = 0; i <= 1; i++)
            {
                for (j = 0; j <= 8; j++)
                {
                    parameters.PhaseProtRightN[i * 9 + j] = 0;
                    parameters.PhasePassTimeN[i * 9 + j] = 0;
                    parameters.PhaseMaxGreenN[i * 9 + j] = 0;
                    parameters.PhaseMinGreenN[i * 9 + j] = 0;
                    parameters.PhaseYellowN[i * 9 + j] = 0;
                    parameters.PhaseRedClearN[i * 9 + j] = 0;
                    parameters.PhasePedGreenN[i * 9 + j] = 0;
                    parameters.PhaseRecall2MaxN[i * 9 + j] = 0;
                    parameters.PhaseRecall2PedN[i * 9 + j] = 0;
                    parameters.PhaseRecallOnN[i * 9 + j] = 0;
                    parameters.PhaseDualEntryN[i * 9 + j] = 0;
                    parameters.PhaseGapOutN[i * 9 + j] = 0;
                    parameters.PhaseDallasN[i * 9 + j] = 0;
                    parameters.TimerProtPermWithShared[i * 9 + j] = 0;
                    for (k = 0; k <= 3; k++)
                    {
                        parameters.TimerPhaseAssign[i * 9 * 4 + j * 4 + k] = 0;
                    }
                }
            }


            // Both slots of the 19-movement arrays are covered. For slot 1 and movement 18, the
            // index is 19 + 18 = 37, the last element of a 38-entry array.
            for (i = 0; i <= 1; i++)
            {
                for (j = 0; j <= 18; j++)
                {
                    parameters.IntVolumeN[i * 19 + j] = 0;
                    parameters.IntRTORVolumeN[i * 19 + j] = 0;
                    parameters.IntPctHeavyVehN[i * 19 + j] = 0;
                    // Starts at 1 rather than 0. A new float array begins at 0, so this write is
                    // what gives the factor its starting value of 1.
                    parameters.IntLaneUseFactorN[i * 19 + j] = 1;
                    parameters.IntPeakHourFactorN[i * 19 + j] = 0;
                    parameters.IntStartUpLostTimeN[i * 19 + j] = 0;
                    parameters.IntEndUseN[i * 19 + j] = 0;
                    parameters.IntPlatoonRatioN[i * 19 + j] = 0;
                    parameters.IntFilterFactorN[i * 19 + j] = 0;
                    parameters.IntPedVolumeN[i * 19 + j] = 0;
                    parameters.IntBikeVolumeN[i * 19 + j] = 0;
                    parameters.IntInitialQueN[i * 19 + j] = 0;
                    parameters.IntSpeedLimitN[i * 19 + j] = 0;
                    parameters.IntSatFlowN[i * 19 + j] = 0;
                    // Writes slot*95 + count*19 + movement for five counts. Slot 1, count 4,
                    // movement 18 gives 95 + 76 + 18 = 189, the last index of 190.
                    for (k = 0; k <= 4; k++)
                    {
                        parameters.IntMultiPeriodCountN[i * 5 * 19 + k * 19 + j] = 0;
                    }

                    for (k = 0; k <= 3; k++)
                    {
                        parameters.IntLaneGroupVolumeN[i * 19 * 4 + j * 4 + k] = 0;
                    }

                    // Uses the same slot*1900 + movement*100 + character layout as the other
                    // 3800-entry text arrays. Here the character position is the innermost loop.
                    for (k = 0; k <= 99; k++)
                    {
                        parameters.IntRightLaneInfluenceN[i * 19 * 100 + j * 100 + k] = 0;
                    }
                }
            }

            for (i = 0; i <= 1; i++)
            {
                for (j = 0; j <= 18; j++)
                {
                    parameters.IntLanesN[i * 19 + j] = 0;
                    parameters.IntReceivedLanesN[i * 19 + j] = 0;
                    parameters.IntBayLengthN[i * 19 + j] = 0;
                    parameters.IntParkingManeuversN[i * 19 + j] = 0;
                    parameters.IntBusStopRateN[i * 19 + j] = 0;
                    parameters.IntDetectorLengthN[i * 19 + j] = 0;
                    parameters.IntOriginalVolumeN[i * 19 + j] = 0;
                    parameters.IntSaturatedCapacityN[i * 19 + j] = 0;
                }
            }

            // Only the scalars listed here are reset. HeavyVehEquivalency, IsActCoord,
            // ActCoordCycleLength and IsIntersectionGeometryInClockwiseOrientation are not written
            // here, so they keep whatever value the buffer already held.
            parameters.AnalysisTime = 0;
            parameters.SatFlowRate = 0;
            parameters.Sneakers = 0;
            parameters.maxIterations = 0;
            parameters.DistBetweenStoredVeh = 0;

            parameters.QueLengthPercent = 0; ;
            parameters.LeftTurnEquivalency = 0;
            parameters.RightTurnEquivalency = 0;
            parameters.CriticalLeftTurnGap = 0;
            parameters.FollowUpLeftTurnGap_excl = 0;
            parameters.FollowUpLeftTurnGap_shrd = 0;
            parameters.StoredCarLength = 0;
            parameters.StoredTruckLength = 0;
            parameters.PortionPushingButton = 0;
            parameters.DecelRate = 0;
            parameters.AccelRate = 0;
            parameters.StopSpeed = 0;
            parameters.CriticalMergeGap = 0;
            parameters.IterationNbr = 0;
            for (i = 0; i <= 12; i++)
            {
                parameters.H2N[i] = 0;
            }

            for (i = 0; i <= 8; i++)
            {
                parameters.C2N[i] = 0;
            }

            for (i = 0; i <= 1; i++)
            {
                for (j = 0; j <= 18; j++)
                {
                    parameters.PhaseIntergreenN[i * 19 + j] = 0;
                    parameters.IntCapacityN[i * 19 + j] = 0;
                    parameters.IntPortionOnGreenN[i * 19 + j] = 0;
                    // These three adjustment factors start at 1, like IntLaneUseFactorN. The other
                    // arrays in this loop start at 0.
                    parameters.IntPedBikeSatFlowAdjN[i * 19 + j] = 1;
                    parameters.IntParkBusSatFlowAdjN[i * 19 + j] = 1;
                    parameters.IntLaneGradeHVAreaFactorsN[i * 19 + j] = 1;
                }
            }

            for (i = 0; i <= 1; i++)
            {
                for (j = 0; j <= 8; j++)
                {
                    parameters.IntApproachDelay[i * 9 + j] = 0;
                    parameters.IntApproachVolume[i * 9 + j] = 0;
                    parameters.TimerDuration[i * 9 + j] = 0;
                    parameters.TimerIntergreen[i * 9 + j] = 0;
                    parameters.TimerMaxGreen[i * 9 + j] = 0;
                    parameters.TimerGreenExtension[i * 9 + j] = 0;
                    parameters.TimerProbOfPhaseCall[i * 9 + j] = 0;
                    parameters.TimerProbMaxOut[i * 9 + j] = 0;
                    parameters.TimerPermSatFlow[i * 9 + j] = 0;
                    parameters.TimerGdiffSatFlow[i * 9 + j] = 0;
                    parameters.TimerPermEffGreen[i * 9 + j] = 0;
                    parameters.TimerPermServeTime[i * 9 + j] = 0;
                    parameters.TimerPermL1_LT[i * 9 + j] = 0;
                    parameters.TimerPermEU_LT[i * 9 + j] = 0;
                    parameters.TimerPermQueServeTime[i * 9 + j] = 0;
                    parameters.TimerTimeToFirstBlk[i * 9 + j] = 0;
                    parameters.TimerQueServeTimeBeforeBlk[i * 9 + j] = 0;
                    parameters.TimerPortionLeftsInsideLane[i * 9 + j] = 0;
                    parameters.TimerPortionRightsOutsideLane[i * 9 + j] = 0;
                    parameters.TimerMaxAllowHdwy[i * 9 + j] = 0;
                    parameters.TimerProtRTSatFlow[i * 9 + j] = 0;
                    parameters.TimerProtRTEffGreen[i * 9 + j] = 0;
                    parameters.caseNo[i * 9 + j] = 0;
                    parameters.TimerSharedSatFlowS_in[i * 9 + j] = 0;
                    parameters.TimerSharedSatFlowS_out[i * 9 + j] = 0;
                    parameters.TimerSharedSatFlowS_in_prot[i * 9 + j] = 0;
                }
            }

            // Timer-group arrays use slot*36 + phase*4 + group. CycleLength is reset once per slot
            // inside the outer loop.
            for (i = 0; i <= 1; i++)
            {
                for (j = 0; j <= 8; j++)
                {
                    for (k = 0; k <= 3; k++)
                    {
                        parameters.TimerMvmtSatFlow[i * 9 * 4 + j * 4 + k] = 0;
                        parameters.TimerQueServeTime[i * 9 * 4 + j * 4 + k] = 0;
                        parameters.TimerQueClearTime[i * 9 * 4 + j * 4 + k] = 0;
                        parameters.TimerGroupInitialQue[i * 9 * 4 + j * 4 + k] = 0;
                        parameters.TimerGroupFilterFactor[i * 9 * 4 + j * 4 + k] = 0;
                        parameters.TimerGroupCapacity[i * 9 * 4 + j * 4 + k] = 0;
                        parameters.TimerGroupAvailCapacity[i * 9 * 4 + j * 4 + k] = 0;
                        parameters.TimerGroupUniformDelay[i * 9 * 4 + j * 4 + k] = 0;
                        parameters.TimerGroupIncDelay[i * 9 * 4 + j * 4 + k] = 0;
                        parameters.TimerGroupD3Delay[i * 9 * 4 + j * 4 + k] = 0;
                        parameters.TimerGroupSatFlow[i * 9 * 4 + j * 4 + k] = 0;
                        parameters.TimerGroupLanes[i * 9 * 4 + j * 4 + k] = 0;
                        parameters.TimerGroupVolume[i * 9 * 4 + j * 4 + k] = 0;
                        parameters.TimerGroupUniformQueue[i * 9 * 4 + j * 4 + k] = 0;
                        parameters.TimerGroupIncQueue[i * 9 * 4 + j * 4 + k] = 0;
                        parameters.TimerGroupQ3Queue[i * 9 * 4 + j * 4 + k] = 0;
                        parameters.TimerGroupSaturatedDelay[i * 9 * 4 + j * 4 + k] = 0;
                        parameters.TimerGroupSaturatedQueue[i * 9 * 4 + j * 4 + k] = 0;
                        parameters.TimerGroupSaturatedCapacity[i * 9 * 4 + j * 4 + k] = 0;
                        parameters.TimerGroupFinalQue[i * 9 * 4 + j * 4 + k] = 0;
                        parameters.TimerGroupQueClearTime[i * 9 * 4 + j * 4 + k] = 0;
                        parameters.TimerGroupStorageRatio[i * 9 * 4 + j * 4 + k] = 0;
                        parameters.TimerGroupQueFactor[i * 9 * 4 + j * 4 + k] = 0;
                    }
                }
                parameters.CycleLength[i] = 0;
            }

            // No path above changes errMsg, so the caller's check for a non-empty result always
            // passes.
            return errMsg;
        }




        /// <summary>
        /// Returns a fixed error message when currentNode is null, and String.Empty otherwise. Most
        /// arrays are copied from slot 1 of the flat buffer into index 1 of the node's matching
        /// multi-dimensional arrays.
        /// </summary>
        private String PopulateValuesBackIntoSynchro(HCM2010_SignalNodeData nodeData, TSSignal currentNode, ref HCM2010_SIGNAL_IN parameters)
        {
            String errMsg = "ERROR in writing HCM 2010 results back.";
            if (currentNode == null)
            {
                return errMsg;
            }

            // The node receives a brand-new result object, so anything held by the previous
            // mHCM2010 that is not copied below is dropped. parameters is a ref to a field of the
            // replaced object, so the reads below still see the computed buffer after this swap.
            currentNode.mHCM2010 = null;
            currentNode.mHCM2010 = new HCM2010_Signal();
            int i;
            // Copies approach entries 1 through 4 only. Index 0 of mColumnApproach keeps the value
            // set by the new object's constructor.
            for (i = 1; i <= 4; i++)
            {
                currentNode.mHCM2010.mColumnApproach[i] = nodeData.HCM2010_localApproaches[i];
            }

            // Offset 100 with width 100 selects slot 1 of the 200-entry text array.
            currentNode.mHCM2010.AreaType = parameters.AreaType.SbyteArrayToString(100, 100);
            currentNode.mHCM2010.Phase2Direction = parameters.Phase2Direction.SbyteArrayToString(100, 100);
            // Slot 1 of the 2 × 9 × 100 text arrays starts at 900. For phase i = 3, the block
            // begins at 900 + 300 = 1200.
            for (i = 0; i <= 8; i++)
            {
                currentNode.mHCM2010.PhaseMovementN[1, i]
                    = parameters.PhaseMovementN.SbyteArrayToString(900 + i * 100, 100);
                currentNode.mHCM2010.PhaseSequenceN[1, i]
                    = parameters.PhaseSequenceN.SbyteArrayToString(900 + i * 100, 100);
                currentNode.mHCM2010.PhaseLeftModeN[1, i]
                    = parameters.PhaseLeftModeN.SbyteArrayToString(900 + i * 100, 100);
                // Index 9 + i selects slot 1 of the slot*9 + phase layout.
                currentNode.mHCM2010.PhaseProtRightN[1, i] = parameters.PhaseProtRightN[9 + i];
            }

            for (i = 0; i <= 8; i++)
            {
                currentNode.mHCM2010.PhasePassTimeN[1, i] = parameters.PhasePassTimeN[9 + i];
                currentNode.mHCM2010.PhaseMaxGreenN[1, i] = parameters.PhaseMaxGreenN[9 + i];
                currentNode.mHCM2010.PhaseMinGreenN[1, i] = parameters.PhaseMinGreenN[9 + i];
                currentNode.mHCM2010.PhaseYellowN[1, i] = parameters.PhaseYellowN[9 + i];
                currentNode.mHCM2010.PhaseRedClearN[1, i] = parameters.PhaseRedClearN[9 + i];
                currentNode.mHCM2010.PhasePedGreenN[1, i] = parameters.PhasePedGreenN[9 + i];
                currentNode.mHCM2010.PhaseRecall2MaxN[1, i] = parameters.PhaseRecall2MaxN[9 + i];
                currentNode.mHCM2010.PhaseRecall2PedN[1, i] = parameters.PhaseRecall2PedN[9 + i];
                currentNode.mHCM2010.PhaseRecallOnN[1, i] = parameters.PhaseRecallOnN[9 + i];
                currentNode.mHCM2010.PhaseDualEntryN[1, i] = parameters.PhaseDualEntryN[9 + i];
                currentNode.mHCM2010.PhaseGapOutN[1, i] = parameters.PhaseGapOutN[9 + i];
                currentNode.mHCM2010.PhaseDallasN[1, i] = parameters.PhaseDallasN[9 + i];
                currentNode.mHCM2010.TimerProtPermWithShared[1, i]
                    = parameters.TimerProtPermWithShared[9 + i];
                int j;
                // 4*9 = 36 is the start of slot 1. For phase 2 and group 3, the index is 36 + 8 +
                // 3 = 47.
                for (j = 0; j <= 3; j++)
                {
                    currentNode.mHCM2010.TimerPhaseAssign[1, i, j]
                        = parameters.TimerPhaseAssign[4 * 9 + i * 4 + j];
                }
            }

            // Index 19 + i selects slot 1 of the 38-entry per-movement arrays, for movements
            // 0..18.
            for (i = 0; i <= 18; i++)
            {
                currentNode.mHCM2010.IntVolumeN[1, i] = parameters.IntVolumeN[19 + i];
                currentNode.mHCM2010.IntRTORVolumeN[1, i] = parameters.IntRTORVolumeN[19 + i];
                currentNode.mHCM2010.IntPctHeavyVehN[1, i] = parameters.IntPctHeavyVehN[19 + i];
                currentNode.mHCM2010.IntLaneUseFactorN[1, i] = parameters.IntLaneUseFactorN[19 + i];
                currentNode.mHCM2010.IntStartUpLostTimeN[1, i] = parameters.IntStartUpLostTimeN[19 + i];
                currentNode.mHCM2010.IntEndUseN[1, i] = parameters.IntEndUseN[19 + i];
                currentNode.mHCM2010.IntPlatoonRatioN[1, i] = parameters.IntPlatoonRatioN[19 + i];
                currentNode.mHCM2010.IntFilterFactorN[1, i] = parameters.IntFilterFactorN[19 + i];
                currentNode.mHCM2010.IntPedVolumeN[1, i] = parameters.IntPedVolumeN[19 + i];
                currentNode.mHCM2010.IntBikeVolumeN[1, i] = parameters.IntBikeVolumeN[19 + i];
                // 1900 + i*100 is the start of slot 1's block for movement i. For i = 18, the
                // block covers 3700..3799.
                currentNode.mHCM2010.IntRightLaneInfluenceN[1, i]
                    = parameters.IntRightLaneInfluenceN.SbyteArrayToString(1900 + i * 100, 100);
                currentNode.mHCM2010.IntInitialQueN[1, i] = parameters.IntInitialQueN[19 + i];
                currentNode.mHCM2010.IntSpeedLimitN[1, i] = parameters.IntSpeedLimitN[19 + i];
                currentNode.mHCM2010.IntSatFlowN[1, i] = parameters.IntSatFlowN[19 + i];
                int j;
                // The flat order is slot, count, movement, and it maps to node index [1, count,
                // movement]. For count 4 and movement 18, the index is 95 + 76 + 18 = 189.
                for (j = 0; j <= 4; j++)
                {
                    currentNode.mHCM2010.IntMultiPeriodCountN[1, j, i]
                        = parameters.IntMultiPeriodCountN[95 + j * 19 + i];
                }
                currentNode.mHCM2010.IntLaneGroupVolumeUseN[1, i]
                    = parameters.IntLaneGroupVolumeUseN.SbyteArrayToString(1900 + i * 100, 100);
            }


            for (i = 0; i <= 18; i++)
            {
                int j;
                for (j = 0; j <= 3; j++)
                {
                    // 76 + i*4 + j selects slot 1 of the 19 × 4 layout. Movement 18, group 3 gives
                    // 76 + 72 + 3 = 151, the last index.
                    currentNode.mHCM2010.IntLaneGroupVolumeN[1, i, j]
                        = parameters.IntLaneGroupVolumeN[76 + i * 4 + j];
                }
            }

            for (i = 0; i <= 18; i++)
            {
                currentNode.mHCM2010.IntLanesN[1, i] = parameters.IntLanesN[19 + i];
                currentNode.mHCM2010.IntLaneAssignN[1, i]
                    = parameters.IntLaneAssignN.SbyteArrayToString(1900 + i * 100, 100);
                currentNode.mHCM2010.IntReceivedLanesN[1, i] = parameters.IntReceivedLanesN[19 + i];
                currentNode.mHCM2010.IntBayLengthN[1, i] = parameters.IntBayLengthN[19 + i];
                currentNode.mHCM2010.IntParkingPresenceN[1, i]
                    = parameters.IntParkingPresenceN.SbyteArrayToString(1900 + i * 100, 100);
                currentNode.mHCM2010.IntParkingManeuversN[1, i] = parameters.IntParkingManeuversN[19 + i];
                currentNode.mHCM2010.IntBusStopRateN[1, i] = parameters.IntBusStopRateN[19 + i];
                currentNode.mHCM2010.IntDetectorLengthN[1, i] = parameters.IntDetectorLengthN[19 + i];
            }

            // Scalars are copied as they are. HeavyVehEquivalency is copied too, although
            // ClearContent does not reset it, so its value comes from whatever last wrote that
            // field of the buffer.
            currentNode.mHCM2010.AnalysisTime = parameters.AnalysisTime;
            currentNode.mHCM2010.SatFlowRate = parameters.SatFlowRate;
            currentNode.mHCM2010.Sneakers = parameters.Sneakers;
            currentNode.mHCM2010.maxIterations = parameters.maxIterations;
            currentNode.mHCM2010.DistBetweenStoredVeh = parameters.DistBetweenStoredVeh;

            currentNode.mHCM2010.QueLengthPercent = parameters.QueLengthPercent;
            currentNode.mHCM2010.LeftTurnEquivalency = parameters.LeftTurnEquivalency;
            currentNode.mHCM2010.RightTurnEquivalency = parameters.RightTurnEquivalency;
            currentNode.mHCM2010.HeavyVehEquivalency = parameters.HeavyVehEquivalency;
            currentNode.mHCM2010.CriticalLeftTurnGap = parameters.CriticalLeftTurnGap;
            currentNode.mHCM2010.FollowUpLeftTurnGap_excl = parameters.FollowUpLeftTurnGap_excl;
            currentNode.mHCM2010.FollowUpLeftTurnGap_shrd = parameters.FollowUpLeftTurnGap_shrd;
            currentNode.mHCM2010.StoredCarLength = parameters.StoredCarLength;
            currentNode.mHCM2010.StoredTruckLength = parameters.StoredTruckLength;
            currentNode.mHCM2010.PortionPushingButton = parameters.PortionPushingButton;
            currentNode.mHCM2010.DecelRate = parameters.DecelRate;
            currentNode.mHCM2010.AccelRate = parameters.AccelRate;
            currentNode.mHCM2010.StopSpeed = parameters.StopSpeed;
            currentNode.mHCM2010.CriticalMergeGap = parameters.CriticalMergeGap;
            currentNode.mHCM2010.IterationNbr = parameters.IterationNbr;


            // These arrays follow the slot*19 + movement layout. The three adjustment factors come
            // back as 1 unless the computation changed them.
            for (i = 0; i <= 18; i++)
            {
                currentNode.mHCM2010.PhaseIntergreenN[1, i] = parameters.PhaseIntergreenN[19 + i];
                currentNode.mHCM2010.IntCapacityN[1, i] = parameters.IntCapacityN[19 + i];
                currentNode.mHCM2010.IntPortionOnGreenN[1, i] = parameters.IntPortionOnGreenN[19 + i];
                currentNode.mHCM2010.IntPedBikeSatFlowAdjN[1, i] = parameters.IntPedBikeSatFlowAdjN[19 + i];
                currentNode.mHCM2010.IntParkBusSatFlowAdjN[1, i] = parameters.IntParkBusSatFlowAdjN[19 + i];
                currentNode.mHCM2010.IntLaneGradeHVAreaFactorsN[1, i] = parameters.IntLaneGradeHVAreaFactorsN[19 + i];
                currentNode.mHCM2010.IntOriginalVolumeN[1, i] = parameters.IntOriginalVolumeN[19 + i];
                currentNode.mHCM2010.IntSaturatedCapacityN[1, i] = parameters.IntSaturatedCapacityN[19 + i];
            }

            // Per-approach results use the 9-entry layout, so 9 + i selects slot 1.
            for (i = 0; i <= 8; i++)
            {
                currentNode.mHCM2010.IntApproachDelay[1, i] = parameters.IntApproachDelay[9 + i];
                currentNode.mHCM2010.IntApproachVolume[1, i] = parameters.IntApproachVolume[9 + i];
            }

            for (i = 0; i <= 8; i++)
            {
                currentNode.mHCM2010.TimerDuration[1, i] = parameters.TimerDuration[9 + i];
                currentNode.mHCM2010.TimerIntergreen[1, i] = parameters.TimerIntergreen[9 + i];
                currentNode.mHCM2010.TimerMaxGreen[1, i] = parameters.TimerMaxGreen[9 + i];
                currentNode.mHCM2010.TimerGreenExtension[1, i] = parameters.TimerGreenExtension[9 + i];
                currentNode.mHCM2010.TimerProbOfPhaseCall[1, i] = parameters.TimerProbOfPhaseCall[9 + i];
                currentNode.mHCM2010.TimerProbMaxOut[1, i] = parameters.TimerProbMaxOut[9 + i];
            }

            for (i = 0; i <= 8; i++)
            {
                currentNode.mHCM2010.TimerPermSatFlow[1, i] = parameters.TimerPermSatFlow[9 + i];
                currentNode.mHCM2010.TimerGdiffSatFlow[1, i] = parameters.TimerGdiffSatFlow[9 + i];
                currentNode.mHCM2010.TimerPermEffGreen[1, i] = parameters.TimerPermEffGreen[9 + i];
                currentNode.mHCM2010.TimerPermServeTime[1, i] = parameters.TimerPermServeTime[9 + i];
                currentNode.mHCM2010.TimerPermL1_LT[1, i] = parameters.TimerPermL1_LT[9 + i];
                currentNode.mHCM2010.TimerPermEU_LT[1, i] = parameters.TimerPermEU_LT[9 + i];
                currentNode.mHCM2010.TimerPermQueServeTime[1, i] = parameters.TimerPermQueServeTime[9 + i];
                currentNode.mHCM2010.TimerTimeToFirstBlk[1, i] = parameters.TimerTimeToFirstBlk[9 + i];
                currentNode.mHCM2010.TimerQueServeTimeBeforeBlk[1, i] = parameters.TimerQueServeTimeBeforeBlk[9 + i];
                currentNode.mHCM2010.TimerPortionLeftsInsideLane[1, i] = parameters.TimerPortionLeftsInsideLane[9 + i];
                currentNode.mHCM2010.TimerPortionRightsOutsideLane[1, i] = parameters.TimerPortionRightsOutsideLane[9 + i];
                currentNode.mHCM2010.TimerMaxAllowHdwy[1, i] = parameters.TimerMaxAllowHdwy[9 + i];
                currentNode.mHCM2010.TimerProtRTSatFlow[1, i] = parameters.TimerProtRTSatFlow[9 + i];
                currentNode.mHCM2010.TimerProtRTEffGreen[1, i] = parameters.TimerProtRTEffGreen[9 + i];
            }

            for (i = 0; i <= 8; i++)
            {
                int j;
                for (j = 0; j <= 3; j++)
                {
                    // Index 36 + i*4 + j selects slot 1 of the 2 × 9 × 4 timer-group layout.
                    currentNode.mHCM2010.TimerMvmtSatFlow[1, i, j]
                        = parameters.TimerMvmtSatFlow[36 + i * 4 + j];
                }
            }

            for (i = 0; i <= 8; i++)
            {
                int j;
                for (j = 0; j <= 3; j++)
                {
                    currentNode.mHCM2010.TimerQueServeTime[1, i, j]
                        = parameters.TimerQueServeTime[36 + i * 4 + j];
                    currentNode.mHCM2010.TimerQueClearTime[1, i, j]
                        = parameters.TimerQueClearTime[36 + i * 4 + j];
                    currentNode.mHCM2010.TimerGroupInitialQue[1, i, j]
                        = parameters.TimerGroupInitialQue[36 + i * 4 + j];
                    currentNode.mHCM2010.TimerGroupFilterFactor[1, i, j]
                        = parameters.TimerGroupFilterFactor[36 + i * 4 + j];
                    currentNode.mHCM2010.TimerGroupCapacity[1, i, j]
                        = parameters.TimerGroupCapacity[36 + i * 4 + j];
                    currentNode.mHCM2010.TimerGroupAvailCapacity[1, i, j]
                        = parameters.TimerGroupAvailCapacity[36 + i * 4 + j];
                    currentNode.mHCM2010.TimerGroupUniformDelay[1, i, j]
                        = parameters.TimerGroupUniformDelay[36 + i * 4 + j];
                    currentNode.mHCM2010.TimerGroupIncDelay[1, i, j]
                        = parameters.TimerGroupIncDelay[36 + i * 4 + j];
                    currentNode.mHCM2010.TimerGroupD3Delay[1, i, j]
                        = parameters.TimerGroupD3Delay[36 + i * 4 + j];
                    currentNode.mHCM2010.TimerGroupSatFlow[1, i, j]
                        = parameters.TimerGroupSatFlow[36 + i * 4 + j];
                    currentNode.mHCM2010.TimerGroupLanes[1, i, j]
                        = parameters.TimerGroupLanes[36 + i * 4 + j];
                    // Slot 1 of the 2 × 9 × 4 × 100 text array starts at 3600. For phase 8 and
                    // group 3, the block begins at 3600 + 3200 + 300 = 7100 and ends at 7199.
                    currentNode.mHCM2010.TimerGroupAssignedLanes[1, i, j]
                        = parameters.TimerGroupAssignedLanes
                        .SbyteArrayToString(3600 + i * 4 * 100 + j * 100, 100);
                    currentNode.mHCM2010.TimerGroupVolume[1, i, j]
                        = parameters.TimerGroupVolume[36 + i * 4 + j];
                    currentNode.mHCM2010.TimerGroupUniformQueue[1, i, j]
                        = parameters.TimerGroupUniformQueue[36 + i * 4 + j];
                    currentNode.mHCM2010.TimerGroupIncQueue[1, i, j]
                        = parameters.TimerGroupIncQueue[36 + i * 4 + j];
                    currentNode.mHCM2010.TimerGroupQ3Queue[1, i, j]
                        = parameters.TimerGroupQ3Queue[36 + i * 4 + j];
                    currentNode.mHCM2010.TimerGroupSaturatedDelay[1, i, j]
                        = parameters.TimerGroupSaturatedDelay[36 + i * 4 + j];
                    currentNode.mHCM2010.TimerGroupSaturatedQueue[1, i, j]
                        = parameters.TimerGroupSaturatedQueue[36 + i * 4 + j];
                    currentNode.mHCM2010.TimerGroupSaturatedCapacity[1, i, j]
                        = parameters.TimerGroupSaturatedCapacity[36 + i * 4 + j];
                    currentNode.mHCM2010.TimerGroupFinalQue[1, i, j]
                        = parameters.TimerGroupFinalQue[36 + i * 4 + j];
                    currentNode.mHCM2010.TimerGroupQueClearTime[1, i, j]
                        = parameters.TimerGroupQueClearTime[36 + i * 4 + j];
                    currentNode.mHCM2010.TimerGroupStorageRatio[1, i, j]
                        = parameters.TimerGroupStorageRatio[36 + i * 4 + j];
                    currentNode.mHCM2010.TimerGroupQueFactor[1, i, j]
                        = parameters.TimerGroupQueFactor[36 + i * 4 + j];
                }
                // Copied once per phase, outside the group loop, because caseNo has no group
                // dimension.
                currentNode.mHCM2010.caseNo[1, i] = parameters.caseNo[9 + i];
            }
            // Only slot 1 of CycleLength is copied, while RefPhase copies both slots.
            currentNode.mHCM2010.CycleLength[1] = parameters.CycleLength[1];
            // ClearContent does not reset these three fields, so they carry whatever value the
            // buffer holds after the computation.
            currentNode.mHCM2010.IsActCoord = parameters.IsActCoord;
            currentNode.mHCM2010.ActCoordCycleLength = parameters.ActCoordCycleLength;
            currentNode.mHCM2010.RefPhase[0] = parameters.RefPhase[0];
            currentNode.mHCM2010.RefPhase[1] = parameters.RefPhase[1];
            currentNode.mHCM2010.IsIntersectionGeometryInClockwiseOrientation
                = parameters.IsIntersectionGeometryInClockwiseOrientation;

            // Reaching this point means every field was copied, so the message is cleared to
            // signal success.
            errMsg = String.Empty;
            return errMsg;
        }
    }
}
