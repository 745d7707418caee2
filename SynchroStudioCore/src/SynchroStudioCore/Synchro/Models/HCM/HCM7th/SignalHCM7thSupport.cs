/*
 * Runs an HCM 7th Edition signalized-intersection analysis for one signal node through the
 * HCM7thLib engine, then writes the results back onto the node. PerformComputation checks the
 * node, resets the parameter block with ClearContent, and fills it from Synchro data. It then
 * serializes the block to JSON, calls the engine, deserializes the reply, and passes it to
 * PopulateValuesBackIntoSynchro, which rebuilds the node's HCM7th_Signal from row 1 of the result
 * tables. The project model given to the constructor supplies the shared HCM7thSignalNodeData:
 * input reading, the temporary fake thru lane group released in a finally block, and the approach
 * columns copied into the result. Failure is reported as a non-empty message string and success as
 * string.Empty, while the CAV proportion and four 2×19 factor tables are saved before the engine
 * call and written back after it.
 */
using HCM7thLib;
using Newtonsoft.Json;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.HCM;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;
using System;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM7th
{
    /// <summary>
    /// Holds one project model for its whole lifetime; each PerformComputation call handles a
    /// single node, and the shared lanes-modified flag is false again whenever that call returns or
    /// throws.
    /// </summary>
    public class SignalHCM7thSupport
    {
        #region| System Variables |

        private delegate void PerformComputation_AddMyTimes(string inp);

        /// <summary>
        /// Set once by the constructor and never reassigned; its HCM7thSignalNodeData is read for
        /// input parsing, for releasing the fake thru lane group, and for the approach columns
        /// copied into the results.
        /// </summary>
        private SynchroProjectModel _synchroProjectModel;

        #endregion //System Variables

        #region| Local Variables for Node Compliance |

        private HCM7th_SignalSupportNodeCompliance SignalHCM7thSupportNodeCompliance = new HCM7th_SignalSupportNodeCompliance();

        #endregion //Local Variables for Node Compliance

        #region| Constructor |

        /// <summary>
        /// The reference is stored as given with no null check, so a null model would first fail
        /// inside PerformComputation, when HCM7thSignalNodeData is read.
        /// </summary>
        public SignalHCM7thSupport(SynchroProjectModel synchroProjectModel) 
            => _synchroProjectModel = synchroProjectModel;

        #endregion //Constructor

        #region| PerformComputation Method |

        /// <summary>
        /// Returns string.Empty on success, or else the first message produced by the compliance
        /// check, ClearContent, ReadSynchroInput, the engine's non-JSON reply, or the write-back
        /// step. On a message return from before the engine call, the node's parameters may already
        /// be cleared or partly filled. Exceptions thrown by parsing, serialization or the engine
        /// propagate after the finally block runs.
        /// </summary>
        public string PerformComputation(ref TSSignal currentNode)
        {
            #region| Local Variables |

            var ret = string.Empty;
            var inp = string.Empty;
            var output = string.Empty;
            // Holds the CAV proportion across the engine round trip; it starts at 0 and is
            // overwritten right after ReadSynchroInput succeeds.
            short tempCAVProportion = 0;

            // These four buffers match the shape of the parameter tables they back up: two rows
            // (0..1) by 19 columns (0..18).
            var tempLaneWidthAdjFac = new float[2, 19];
            var tempCAVBaseSatFlow = new float[2, 19];
            var tempCAVProtLeftTurnAdjFac = new float[2, 19];
            var tempCAVPermLeftTurnAdjFac = new float[2, 19];

            #endregion //Local Variables

            // If the node has no U-turn, any earlier user approval to ignore U-turns is reset to
            // false, so the flag stays set only while a U-turn exists. The null-forgiving operator
            // assumes nodeScenario is always present.
            if (HCMSignalizedCommon.VerifyIfUTurnExists(currentNode) == false)
            {
                if (currentNode.nodeScenario!.mHCM7thUserApprovedIgnoreUTurns == true)
                    currentNode.nodeScenario.mHCM7thUserApprovedIgnoreUTurns = false;
            }

            //check the node is compliant
            ret = HCM7th_SignalSupportNodeCompliance.CheckNodeCompliant(((TCProject)((TCNetwork)currentNode.mNodeNet!).project!).ProjectModel!.HCM7thSignalNodeData, ref currentNode);
            // The compliance check reads node data from the project reached through the node's own
            // network, cast to TCNetwork and TCProject, rather than from _synchroProjectModel; a
            // non-empty message aborts before the parameters are touched.
            if (ret != string.Empty)
                return ret;

            // Runs before ReadSynchroInput so that every field the reader does not set holds
            // ClearContent's defaults instead of values left over from an earlier computation on
            // this node.
            ret = ClearContent(ref currentNode.mHCM7th.parameters);
            if (ret != string.Empty)
                return ret;

            // Every exit from this block, whether a message return from ReadSynchroInput or an
            // exception from serialization or the engine, still runs the finally block below.
            try
            {
                // Fills the cleared parameter block from the node and the shared node data. A
                // non-empty message returns at once, and the finally block still runs.
                ret = HCM7th_SignalSupportParseData.ReadSynchroInput(_synchroProjectModel.HCM7thSignalNodeData, currentNode, currentNode.mHCM7th.parameters, true);
                if (ret != string.Empty)
                    return ret;

                // save adjustment factors - input not changed by engine
                tempCAVProportion = currentNode.mHCM7th.parameters.CAVProportion;
                // Copies all 2×19 entries of each factor table. For example, if ReadSynchroInput
                // put 0.96 into LaneWidthAdjFac[1, 4], that 0.96 is kept here and written back
                // after the engine call, whatever the JSON reply holds at that position.
                for (var m = 0; m < 2; m++)
                {
                    for (var n = 0; n <= 18; n++)
                    {
                        // if performing a RAMs HCM computation, save the adjustment factors, which HCM7thLib doesn't use or change
                        tempLaneWidthAdjFac[m, n] = currentNode.mHCM7th.parameters.LaneWidthAdjFac[m, n];
                        tempCAVBaseSatFlow[m, n] = currentNode.mHCM7th.parameters.CAVBaseSatFlow[m, n];
                        tempCAVProtLeftTurnAdjFac[m, n] = currentNode.mHCM7th.parameters.CAVProtLeftTurnAdjFac[m, n];
                        tempCAVPermLeftTurnAdjFac[m, n] = currentNode.mHCM7th.parameters.CAVPermLeftTurnAdjFac[m, n];
                    }
                }

                // Json serialize / deserialize

                var xfl = new FloatFormatConverter();
                // The float fields are written through FloatFormatConverter, so the engine
                // receives numbers in that converter's format and not in Newtonsoft's default
                // float output.
                inp = JsonConvert.SerializeObject(currentNode.mHCM7th.parameters, xfl);

                // A new engine interface is created on every call; the engine takes the whole
                // parameter block as one JSON string and returns one string, which is either a
                // JSON object or a message.
                HCM7thInterface hcm7thInterface = new HCM7thInterface();
                output = hcm7thInterface.HCM7thEdition_Signalized(inp);
            }
            finally
            {
                // Free the fake thru lane group if it was created.
                // We don't want it to be accessible by other operations
                // after this call.
                if (_synchroProjectModel.HCM7thSignalNodeData.HCM7th_flagLanesModified)
                {
                    // Runs only when the lanes-modified flag is set. It releases the thru lane
                    // group at the recorded approach index, passing the array slot by ref so the
                    // slot itself can be cleared.
                    DelphiFunctions.FreeAndNil(ref _synchroProjectModel.HCM7thSignalNodeData.HCM7th_localThruLaneGroup[_synchroProjectModel.HCM7thSignalNodeData.HCM7th_approachIndexWithFakeThru]);
                    // The left lane group on that same approach is set back to one lane and marked
                    // as not shared by settings.
                    _synchroProjectModel.HCM7thSignalNodeData.HCM7th_localLeftLaneGroup[_synchroProjectModel.HCM7thSignalNodeData.HCM7th_approachIndexWithFakeThru].mLaneGroupLanesNumber = 1;
                    _synchroProjectModel.HCM7thSignalNodeData.HCM7th_localLeftLaneGroup[_synchroProjectModel.HCM7thSignalNodeData.HCM7th_approachIndexWithFakeThru].mIsSharedBySettings = false;
                    // Clearing the flag last means a later call does not release the same slot
                    // again or repeat the left-lane reset.
                    _synchroProjectModel.HCM7thSignalNodeData.HCM7th_flagLanesModified = false;
                }
            }

            // Any reply whose trimmed text does not begin with "{" is passed straight to the
            // caller as the message. An empty reply also ends here as string.Empty, which the
            // caller reads as success, and the parameters then still hold the input that was sent.
            if (!output.Trim().StartsWith("{"))
                return output;

            // Replaces the node's parameter block with the engine's full reply, inputs and
            // computed outputs alike.
            currentNode.mHCM7th.parameters = JsonConvert.DeserializeObject<HCM7th_SIGNAL_IN>(output);

            // This result is what the method returns; the restore loop below does not change it.
            ret = PopulateValuesBackIntoSynchro(currentNode, currentNode.mHCM7th.parameters);

            // replace the adjustment factors - not being used by the HCM engine so were not changed and are only used by RAMs
            currentNode.mHCM7th.parameters.CAVProportion = tempCAVProportion;
            // Walks the same 2×19 range as the save loop, so each saved entry goes back to its own
            // [row, column] position.
            for (var m = 0; m < 2; m++)
            {
                for (var n = 0; n <= 18; n++)
                {
                    currentNode.mHCM7th.parameters.LaneWidthAdjFac[m, n] = tempLaneWidthAdjFac[m, n];
                    currentNode.mHCM7th.parameters.CAVBaseSatFlow[m, n] = tempCAVBaseSatFlow[m, n];
                    currentNode.mHCM7th.parameters.CAVProtLeftTurnAdjFac[m, n] = tempCAVProtLeftTurnAdjFac[m, n];
                    currentNode.mHCM7th.parameters.CAVPermLeftTurnAdjFac[m, n] = tempCAVPermLeftTurnAdjFac[m, n];
                }
            }

            return ret;
        }

        #endregion //PerformComputation Method

        #region| HCM 7th Edition Methods |

        /// <summary>
        /// Resets every field of the parameter block to a fixed default and always returns
        /// string.Empty. Strings become empty, most counts and measures become 0, and the
        /// multiplier-like tables become 1. The ref parameter lets a caller pass a field such as
        /// currentNode.mHCM7th.parameters directly, so the defaults are set on that field.
        /// </summary>
        public string ClearContent(ref HCM7th_SIGNAL_IN aHCM7thParameters)
        {
            var ret = string.Empty;

            // The per-phase text tables are sized [2, 9]; both rows are cleared, as is the
            // four-slot third dimension of TimerGroupAssignedLanes.
            aHCM7thParameters.AreaType = string.Empty;
            aHCM7thParameters.Phase2Direction = string.Empty;

            for (var i = 0; i <= 1; i++)
            {
                for (var j = 0; j <= 8; j++)
                {
                    aHCM7thParameters.PhaseMovementN[i, j] = string.Empty;
                    aHCM7thParameters.PhaseSequenceN[i, j] = string.Empty;
                    aHCM7thParameters.PhaseLeftModeN[i, j] = string.Empty;

                    for (var k = 0; k <= 3; k++)
                    {
                        aHCM7thParameters.TimerGroupAssignedLanes[i, j, k] = string.Empty;
                    }
                }
            }

            // The loop order is swapped here, column outside and row inside, but it covers the
            // same 2×19 cells as the other per-movement loops.
            for (var j = 0; j <= 18; j++)
            {
                for (var i = 0; i <= 1; i++)
                {
                    aHCM7thParameters.IntLaneGroupVolumeUseN[i, j] = string.Empty;
                    aHCM7thParameters.IntLaneAssignN[i, j] = string.Empty;
                    aHCM7thParameters.IntParkingPresenceN[i, j] = string.Empty;
                }
            }

            // MultiPeriod and NbrIntersections default to 1 rather than 0.
            aHCM7thParameters.MultiPeriod = 1;
            aHCM7thParameters.NbrIntersections = 1;
            for (var i = 0; i <= 1; i++)
            {
                for (var j = 0; j <= 8; j++)
                {
                    aHCM7thParameters.PhaseProtRightN[i, j] = 0;
                    aHCM7thParameters.PhasePassTimeN[i, j] = 0F;
                    aHCM7thParameters.PhaseMaxGreenN[i, j] = 0F;
                    aHCM7thParameters.PhaseMinGreenN[i, j] = 0F;
                    aHCM7thParameters.PhaseYellowN[i, j] = 0F;
                    aHCM7thParameters.PhaseRedClearN[i, j] = 0F;
                    aHCM7thParameters.PhasePedGreenN[i, j] = 0F;
                    aHCM7thParameters.PhaseRecall2MaxN[i, j] = 0;
                    aHCM7thParameters.PhaseRecall2PedN[i, j] = 0;
                    aHCM7thParameters.PhaseRecallOnN[i, j] = 0;
                    aHCM7thParameters.PhaseDualEntryN[i, j] = 0;
                    aHCM7thParameters.IntUnsigVolumeN[i, j] = 0F;
                    aHCM7thParameters.IntUnsigDelayN[i, j] = 0F;
                    aHCM7thParameters.IntUnsigStopsN[i, j] = 0F;
                    aHCM7thParameters.PhaseGapOutN[i, j] = 0;
                    aHCM7thParameters.PhaseDallasN[i, j] = 0;
                    aHCM7thParameters.TimerProtPermWithShared[i, j] = 0;

                    for (var k = 0; k <= 3; k++)
                    {
                        aHCM7thParameters.TimerPhaseAssign[i, j, k] = 0;
                    }
                }
            }

            // CAVProportion is cleared here and later reloaded by ReadSynchroInput;
            // PerformComputation keeps its own copy across the engine call.
            aHCM7thParameters.CAVProportion = 0;
            for (var i = 0; i <= 1; i++)
            {
                for (var j = 0; j <= 18; j++)
                {
                    aHCM7thParameters.IntVolumeN[i, j] = 0F;
                    aHCM7thParameters.IntRTORVolumeN[i, j] = 0F;
                    aHCM7thParameters.IntPctHeavyVehN[i, j] = 0F;
                    aHCM7thParameters.IntLaneUseFactorN[i, j] = 0F;
                    aHCM7thParameters.IntStartUpLostTimeN[i, j] = 0F;
                    aHCM7thParameters.IntEndUseN[i, j] = 0F;
                    aHCM7thParameters.IntPlatoonRatioN[i, j] = 0F;
                    aHCM7thParameters.IntFilterFactorN[i, j] = 0F;
                    aHCM7thParameters.IntPedVolumeN[i, j] = 0F;
                    aHCM7thParameters.IntBikeVolumeN[i, j] = 0F;
                    aHCM7thParameters.IntInitialQueN[i, j] = 0F;
                    aHCM7thParameters.IntSpeedLimitN[i, j] = 0F;
                    aHCM7thParameters.IntSatFlowN[i, j] = 0F;
                    
                    // IntMultiPeriodCountN is indexed [row, period, movement], with the middle
                    // index 0..4 and the movement j last, unlike the [row, movement, slot] order
                    // of IntLaneGroupVolumeN below.
                    for (var k = 0; k <= 4; k++)
                    {
                        aHCM7thParameters.IntMultiPeriodCountN[i, k, j] = 0F;
                    }
                    for (var k = 0; k <= 3; k++)
                    {
                        aHCM7thParameters.IntLaneGroupVolumeN[i, j, k] = 0F;
                    }

                    aHCM7thParameters.IntRightLaneInfluenceN[i, j] = string.Empty;
                    // LaneWidthAdjFac and the two CAV left-turn factors default to 1, while
                    // CAVBaseSatFlow defaults to 0.
                    aHCM7thParameters.LaneWidthAdjFac[i, j] = 1F;
                    aHCM7thParameters.CAVBaseSatFlow[i, j] = 0F;
                    aHCM7thParameters.CAVProtLeftTurnAdjFac[i, j] = 1F;
                    aHCM7thParameters.CAVPermLeftTurnAdjFac[i, j] = 1F;
                }
            }

            // IntOriginalVolumeN and IntSaturatedCapacityN are reset here with the geometry
            // fields; PopulateValuesBackIntoSynchro later copies them back from the engine reply.
            for (var i = 0; i <= 1; i++)
            {
                for (var j = 0; j <= 18; j++)
                {
                    aHCM7thParameters.IntLanesN[i, j] = 0;
                    aHCM7thParameters.IntReceivedLanesN[i, j] = 0f;
                    aHCM7thParameters.IntBayLengthN[i, j] = 0F;
                    aHCM7thParameters.IntParkingManeuversN[i, j] = 0F;
                    aHCM7thParameters.IntBusStopRateN[i, j] = 0F;
                    aHCM7thParameters.IntDetectorLengthN[i, j] = 0F;
                    aHCM7thParameters.IntOriginalVolumeN[i, j] = 0F;
                    aHCM7thParameters.IntSaturatedCapacityN[i, j] = 0F;
                }
            }

            // iChapt defaults to 18, and every scalar setting and iteration counter after it
            // defaults to 0.
            aHCM7thParameters.iChapt = 18;
            aHCM7thParameters.AnalysisTime = 0F;
            aHCM7thParameters.SatFlowRate = 0F;
            aHCM7thParameters.Sneakers = 0F;
            aHCM7thParameters.maxIterations = 0;
            aHCM7thParameters.DistBetweenStoredVeh = 0F;
            aHCM7thParameters.QueLengthPercent = 0F;
            aHCM7thParameters.LeftTurnEquivalency = 0F;
            aHCM7thParameters.RightTurnEquivalency = 0F;
            aHCM7thParameters.HeavyVehEquivalency = 0F;
            aHCM7thParameters.CriticalLeftTurnGap = 0F;
            aHCM7thParameters.FollowUpLeftTurnGap_excl = 0F;
            aHCM7thParameters.StoredCarLength = 0F;
            aHCM7thParameters.StoredTruckLength = 0F;
            aHCM7thParameters.PortionPushingButton = 0F;
            aHCM7thParameters.DecelRate = 0F;
            aHCM7thParameters.AccelRate = 0F;
            aHCM7thParameters.StopSpeed = 0F;
            aHCM7thParameters.CriticalMergeGap = 0F;
            aHCM7thParameters.IterationNbr = 0;

            // H2N is cleared over indices 0..12 and C2N over 0..8.
            for (var i = 0; i <= 12; i++)
            {
                aHCM7thParameters.H2N[i] = 0;
            }

            for (var i = 0; i <= 8; i++)
            {
                aHCM7thParameters.C2N[i] = 0;
            }
            // These five factor tables default to 1, like the lane-width and CAV factors above,
            // while the two result tables before them default to 0.
            for (var i = 0; i <= 1; i++)
            {
                for (var j = 0; j <= 18; j++)
                {
                    aHCM7thParameters.IntCapacityN[i, j] = 0F;
                    aHCM7thParameters.IntPortionOnGreenN[i, j] = 0F;
                    aHCM7thParameters.IntPedBikeSatFlowAdjN[i, j] = 1F;
                    aHCM7thParameters.IntParkBusSatFlowAdjN[i, j] = 1F;
                    aHCM7thParameters.IntLaneGradeHVAreaFactorsN[i, j] = 1F;
                    aHCM7thParameters.IntSpillbackFactorN[i, j] = 1F;
                    aHCM7thParameters.IntMidSegCapFactorN[i, j] = 1F;
                }
            }

            // The per-phase timer outputs are cleared in both rows of their [2, 9] shape.
            for (var i = 0; i <= 1; i++)
            {
                for (var j = 0; j <= 8; j++)
                {
                    aHCM7thParameters.PhaseIntergreenN[i, j] = 0F;
                    aHCM7thParameters.IntApproachDelay[i, j] = 0F;
                    aHCM7thParameters.IntApproachVolume[i, j] = 0F;
                    aHCM7thParameters.TimerDuration[i, j] = 0F;
                    aHCM7thParameters.TimerIntergreen[i, j] = 0F;
                    aHCM7thParameters.TimerMaxGreen[i, j] = 0F;
                    aHCM7thParameters.TimerGreenExtension[i, j] = 0F;
                    aHCM7thParameters.TimerProbOfPhaseCall[i, j] = 0F;
                    aHCM7thParameters.TimerProbMaxOut[i, j] = 0F;
                    aHCM7thParameters.TimerPermSatFlow[i, j] = 0F;
                    aHCM7thParameters.TimerGdiffSatFlow[i, j] = 0F;
                    aHCM7thParameters.TimerPermEffGreen[i, j] = 0F;
                    aHCM7thParameters.TimerPermServeTime[i, j] = 0F;
                    aHCM7thParameters.TimerPermL1_LT[i, j] = 0F;
                    aHCM7thParameters.TimerPermEU_LT[i, j] = 0F;
                    aHCM7thParameters.TimerPermQueServeTime[i, j] = 0F;
                    aHCM7thParameters.TimerTimeToFirstBlk[i, j] = 0F;
                    aHCM7thParameters.TimerQueServeTimeBeforeBlk[i, j] = 0F;
                    aHCM7thParameters.TimerPortionLeftsInsideLane[i, j] = 0F;
                    aHCM7thParameters.TimerPortionRightsOutsideLane[i, j] = 0F;
                    aHCM7thParameters.TimerMaxAllowHdwy[i, j] = 0F;
                    aHCM7thParameters.TimerProtRTSatFlow[i, j] = 0F;
                    aHCM7thParameters.TimerProtRTEffGreen[i, j] = 0F;
                    aHCM7thParameters.caseNo[i, j] = 0F;

                    // Output variables for shared permissive turns
                    aHCM7thParameters.TimerSharedSatFlowS_in[i, j] = 0F;
                    aHCM7thParameters.TimerSharedSatFlowS_out[i, j] = 0F;
                    aHCM7thParameters.TimerSharedSatFlowS_in_prot[i, j] = 0F;
                }
            }

            // The third dimension of the timer-group tables has four slots, 0..3, for each phase
            // of each row.
            for (var i = 0; i <= 1; i++)
            {
                for (var j = 0; j <= 8; j++)
                {
                    for (var k = 0; k <= 3; k++)
                    {
                        aHCM7thParameters.TimerMvmtSatFlow[i, j, k] = 0F;
                        aHCM7thParameters.TimerQueServeTime[i, j, k] = 0F;
                        aHCM7thParameters.TimerQueClearTime[i, j, k] = 0F;
                        aHCM7thParameters.TimerGroupInitialQue[i, j, k] = 0F;
                        aHCM7thParameters.TimerGroupFilterFactor[i, j, k] = 0F;
                        aHCM7thParameters.TimerGroupCapacity[i, j, k] = 0F;
                        aHCM7thParameters.TimerGroupAvailCapacity[i, j, k] = 0F;
                        aHCM7thParameters.TimerGroupUniformDelay[i, j, k] = 0F;
                        aHCM7thParameters.TimerGroupIncDelay[i, j, k] = 0F;
                        aHCM7thParameters.TimerGroupD3Delay[i, j, k] = 0F;
                        aHCM7thParameters.TimerGroupSatFlow[i, j, k] = 0F;
                        aHCM7thParameters.TimerGroupLanes[i, j, k] = 0;
                        aHCM7thParameters.TimerGroupVolume[i, j, k] = 0F;
                        aHCM7thParameters.TimerGroupUniformQueue[i, j, k] = 0F;
                        aHCM7thParameters.TimerGroupIncQueue[i, j, k] = 0F;
                        aHCM7thParameters.TimerGroupQ3Queue[i, j, k] = 0F;
                        aHCM7thParameters.TimerGroupSaturatedDelay[i, j, k] = 0F;
                        aHCM7thParameters.TimerGroupSaturatedQueue[i, j, k] = 0F;
                        aHCM7thParameters.TimerGroupSaturatedCapacity[i, j, k] = 0F;
                        aHCM7thParameters.TimerGroupFinalQue[i, j, k] = 0F;
                        aHCM7thParameters.TimerGroupQueClearTime[i, j, k] = 0F;
                        aHCM7thParameters.TimerGroupStorageRatio[i, j, k] = 0F;
                        aHCM7thParameters.TimerGroupQueFactor[i, j, k] = 0F;
                    }
                }

                // CycleLength is cleared for both rows, while IsActCoord, ActCoordCycleLength and
                // RefPhase are not reset by this method.
                aHCM7thParameters.CycleLength[i] = 0F;
            }
            return ret;
        }

        /// <summary>
        /// Builds a fresh HCM7th_Signal on the node and copies engine results into it, taking only
        /// row 1 of every two-row table. For example, PhaseMovementN[1, 3] is copied but
        /// PhaseMovementN[0, 3] is not. It returns a preset error message only when the node is
        /// null; otherwise it returns string.Empty.
        /// </summary>
        private string PopulateValuesBackIntoSynchro(TSSignal currentNode, HCM7th_SIGNAL_IN parameters)
        {
            string ret;

            // The error text is set first, so the only early exit, a null node, returns it; the
            // method ends by replacing it with string.Empty.
            ret = "ERROR in writing HCM 7th Edition results back.";

            if (currentNode == null)
                return ret;

            // Assigning a new instance drops everything the node's previous HCM7th_Signal held,
            // including the parameters object that PerformComputation had just deserialized into.
            currentNode.mHCM7th = new HCM7th_Signal();

            // Approach columns 1..4 are taken from the shared node data rather than from the
            // engine reply; index 0 of mColumnApproach is left at the new instance's default.
            for (int i = 1; i <= 4; i++)
            {
                currentNode.mHCM7th.mColumnApproach[i] = _synchroProjectModel.HCM7thSignalNodeData.HCM7th_localApproaches[i];
            }

            currentNode.mHCM7th.AreaType = parameters.AreaType;
            currentNode.mHCM7th.Phase2Direction = parameters.Phase2Direction;

            // Phase text tables and the protected-right flag are copied for phase slots 0..8 of
            // row 1.
            for (var i = 0; i <= 8; i++)
            {
                currentNode.mHCM7th.PhaseMovementN[1, i] = parameters.PhaseMovementN[1, i];
                currentNode.mHCM7th.PhaseSequenceN[1, i] = parameters.PhaseSequenceN[1, i];
                currentNode.mHCM7th.PhaseLeftModeN[1, i] = parameters.PhaseLeftModeN[1, i];
                currentNode.mHCM7th.PhaseProtRightN[1, i] = parameters.PhaseProtRightN[1, i];
            }

            // The phase timing and recall settings come from the reply, so any value the engine
            // changed replaces what was read from Synchro.
            for (int i = 0; i <= 8; i++)
            {
                currentNode.mHCM7th.PhasePassTimeN[1, i] = parameters.PhasePassTimeN[1, i];
                currentNode.mHCM7th.PhaseMaxGreenN[1, i] = parameters.PhaseMaxGreenN[1, i];
                currentNode.mHCM7th.PhaseMinGreenN[1, i] = parameters.PhaseMinGreenN[1, i];
                currentNode.mHCM7th.PhaseYellowN[1, i] = parameters.PhaseYellowN[1, i];
                currentNode.mHCM7th.PhaseIntergreenN[1, i] = parameters.PhaseIntergreenN[1, i];
                currentNode.mHCM7th.PhaseRedClearN[1, i] = parameters.PhaseRedClearN[1, i];
                currentNode.mHCM7th.PhasePedGreenN[1, i] = parameters.PhasePedGreenN[1, i];
                currentNode.mHCM7th.PhaseRecall2MaxN[1, i] = parameters.PhaseRecall2MaxN[1, i];
                currentNode.mHCM7th.PhaseRecall2PedN[1, i] = parameters.PhaseRecall2PedN[1, i];
                currentNode.mHCM7th.PhaseRecallOnN[1, i] = parameters.PhaseRecallOnN[1, i];
                currentNode.mHCM7th.PhaseDualEntryN[1, i] = parameters.PhaseDualEntryN[1, i];
                currentNode.mHCM7th.PhaseGapOutN[1, i] = parameters.PhaseGapOutN[1, i];
                currentNode.mHCM7th.PhaseDallasN[1, i] = parameters.PhaseDallasN[1, i];
                currentNode.mHCM7th.TimerProtPermWithShared[1, i] = parameters.TimerProtPermWithShared[1, i];

                for (int k = 0; k <= 3; k++)
                {
                    currentNode.mHCM7th.TimerPhaseAssign[1, i, k] = parameters.TimerPhaseAssign[1, i, k];
                }
            }

            // Per-movement volumes, factors and settings are copied for columns 0..18 of row 1.
            for (int i = 0; i <= 18; i++)
            {
                currentNode.mHCM7th.IntVolumeN[1, i] = parameters.IntVolumeN[1, i];
                currentNode.mHCM7th.IntRTORVolumeN[1, i] = parameters.IntRTORVolumeN[1, i];
                currentNode.mHCM7th.IntUnsigVolumeN[1, i] = parameters.IntUnsigVolumeN[1, i];
                currentNode.mHCM7th.IntUnsigDelayN[1, i] = parameters.IntUnsigDelayN[1, i];
                currentNode.mHCM7th.IntUnsigStopsN[1, i] = parameters.IntUnsigStopsN[1, i];
                currentNode.mHCM7th.IntPctHeavyVehN[1, i] = parameters.IntPctHeavyVehN[1, i];
                currentNode.mHCM7th.IntLaneUseFactorN[1, i] = parameters.IntLaneUseFactorN[1, i];
                currentNode.mHCM7th.IntStartUpLostTimeN[1, i] = parameters.IntStartUpLostTimeN[1, i];
                currentNode.mHCM7th.IntEndUseN[1, i] = parameters.IntEndUseN[1, i];
                currentNode.mHCM7th.IntPlatoonRatioN[1, i] = parameters.IntPlatoonRatioN[1, i];
                currentNode.mHCM7th.IntFilterFactorN[1, i] = parameters.IntFilterFactorN[1, i];
                currentNode.mHCM7th.IntPedVolumeN[1, i] = parameters.IntPedVolumeN[1, i];
                currentNode.mHCM7th.IntBikeVolumeN[1, i] = parameters.IntBikeVolumeN[1, i];
                currentNode.mHCM7th.IntRightLaneInfluenceN[1, i] = parameters.IntRightLaneInfluenceN[1, i];
                currentNode.mHCM7th.IntInitialQueN[1, i] = parameters.IntInitialQueN[1, i];
                currentNode.mHCM7th.IntSpeedLimitN[1, i] = parameters.IntSpeedLimitN[1, i];
                currentNode.mHCM7th.IntSatFlowN[1, i] = parameters.IntSatFlowN[1, i];

                // The middle index of IntMultiPeriodCountN runs 0..4 and the movement index comes
                // last, matching the layout cleared in ClearContent.
                for (var j = 0; j <= 4; j++)
                {
                    currentNode.mHCM7th.IntMultiPeriodCountN[1, j, i] = parameters.IntMultiPeriodCountN[1, j, i];
                }

                currentNode.mHCM7th.IntLaneGroupVolumeUseN[1, i] = parameters.IntLaneGroupVolumeUseN[1, i];
            }

            // Four lane-group volume slots per movement are copied, in [row, movement, slot]
            // order.
            for (int i = 0; i <= 18; i++)
            {
                for (var j = 0; j <= 3; j++)
                {
                    currentNode.mHCM7th.IntLaneGroupVolumeN[1, i, j] = parameters.IntLaneGroupVolumeN[1, i, j];
                }
            }

            // Lane geometry, parking, bus-stop and detector fields from row 1 are carried over to
            // the node.
            for (int i = 0; i <= 18; i++)
            {
                currentNode.mHCM7th.IntLanesN[1, i] = parameters.IntLanesN[1, i];
                currentNode.mHCM7th.IntLaneAssignN[1, i] = parameters.IntLaneAssignN[1, i];
                currentNode.mHCM7th.IntReceivedLanesN[1, i] = parameters.IntReceivedLanesN[1, i];
                currentNode.mHCM7th.IntBayLengthN[1, i] = parameters.IntBayLengthN[1, i];
                currentNode.mHCM7th.IntParkingPresenceN[1, i] = parameters.IntParkingPresenceN[1, i];
                currentNode.mHCM7th.IntParkingManeuversN[1, i] = parameters.IntParkingManeuversN[1, i];
                currentNode.mHCM7th.IntBusStopRateN[1, i] = parameters.IntBusStopRateN[1, i];
                currentNode.mHCM7th.IntDetectorLengthN[1, i] = parameters.IntDetectorLengthN[1, i];
            }

            // The scalar analysis settings are copied one to one from the reply.
            currentNode.mHCM7th.iChapt = parameters.iChapt;
            currentNode.mHCM7th.AnalysisTime = parameters.AnalysisTime;
            currentNode.mHCM7th.SatFlowRate = parameters.SatFlowRate;
            currentNode.mHCM7th.Sneakers = parameters.Sneakers;
            currentNode.mHCM7th.maxIterations = parameters.maxIterations;
            currentNode.mHCM7th.DistBetweenStoredVeh = parameters.DistBetweenStoredVeh;
            currentNode.mHCM7th.QueLengthPercent = parameters.QueLengthPercent;
            currentNode.mHCM7th.LeftTurnEquivalency = parameters.LeftTurnEquivalency;
            currentNode.mHCM7th.RightTurnEquivalency = parameters.RightTurnEquivalency;
            currentNode.mHCM7th.HeavyVehEquivalency = parameters.HeavyVehEquivalency;
            currentNode.mHCM7th.CriticalLeftTurnGap = parameters.CriticalLeftTurnGap;
            currentNode.mHCM7th.FollowUpLeftTurnGap_excl = parameters.FollowUpLeftTurnGap_excl;
            currentNode.mHCM7th.StoredCarLength = parameters.StoredCarLength;
            currentNode.mHCM7th.StoredTruckLength = parameters.StoredTruckLength;
            currentNode.mHCM7th.PortionPushingButton = parameters.PortionPushingButton;
            currentNode.mHCM7th.DecelRate = parameters.DecelRate;
            currentNode.mHCM7th.AccelRate = parameters.AccelRate;
            currentNode.mHCM7th.StopSpeed = parameters.StopSpeed;
            currentNode.mHCM7th.CriticalMergeGap = parameters.CriticalMergeGap;
            currentNode.mHCM7th.IterationNbr = parameters.IterationNbr;

            // The capacity and adjustment results for row 1 are copied here; IntSpillbackFactorN,
            // IntMidSegCapFactorN and the lane-width and CAV factor tables are not copied into the
            // new instance's fields.
            for (var i = 0; i <= 18; i++)
            {
                currentNode.mHCM7th.IntCapacityN[1, i] = parameters.IntCapacityN[1, i];
                currentNode.mHCM7th.IntPortionOnGreenN[1, i] = parameters.IntPortionOnGreenN[1, i];
                currentNode.mHCM7th.IntPedBikeSatFlowAdjN[1, i] = parameters.IntPedBikeSatFlowAdjN[1, i];
                currentNode.mHCM7th.IntParkBusSatFlowAdjN[1, i] = parameters.IntParkBusSatFlowAdjN[1, i];
                currentNode.mHCM7th.IntLaneGradeHVAreaFactorsN[1, i] = parameters.IntLaneGradeHVAreaFactorsN[1, i];
                currentNode.mHCM7th.IntOriginalVolumeN[1, i] = parameters.IntOriginalVolumeN[1, i];
                currentNode.mHCM7th.IntSaturatedCapacityN[1, i] = parameters.IntSaturatedCapacityN[1, i];
            }

            // Per-phase intergreen and approach delay and volume results for phase slots 0..8 of
            // row 1.
            for (var i = 0; i <= 8; i++)
            {
                currentNode.mHCM7th.PhaseIntergreenN[1, i] = parameters.PhaseIntergreenN[1, i];
                currentNode.mHCM7th.IntApproachDelay[1, i] = parameters.IntApproachDelay[1, i];
                currentNode.mHCM7th.IntApproachVolume[1, i] = parameters.IntApproachVolume[1, i];
            }

            // Timer duration, intergreen, max green, extension and call and max-out probabilities,
            // per phase slot.
            for (var i = 0; i <= 8; i++)
            {
                currentNode.mHCM7th.TimerDuration[1, i] = parameters.TimerDuration[1, i];
                currentNode.mHCM7th.TimerIntergreen[1, i] = parameters.TimerIntergreen[1, i];
                currentNode.mHCM7th.TimerMaxGreen[1, i] = parameters.TimerMaxGreen[1, i];
                currentNode.mHCM7th.TimerGreenExtension[1, i] = parameters.TimerGreenExtension[1, i];
                currentNode.mHCM7th.TimerProbOfPhaseCall[1, i] = parameters.TimerProbOfPhaseCall[1, i];
                currentNode.mHCM7th.TimerProbMaxOut[1, i] = parameters.TimerProbMaxOut[1, i];
            }

            // Permissive and protected-right timer results per phase slot; the TimerShared
            // saturation-flow outputs that ClearContent resets are not copied by this method.
            for (var i = 0; i <= 8; i++)
            {
                currentNode.mHCM7th.TimerPermSatFlow[1, i] = parameters.TimerPermSatFlow[1, i];
                currentNode.mHCM7th.TimerGdiffSatFlow[1, i] = parameters.TimerGdiffSatFlow[1, i];
                currentNode.mHCM7th.TimerPermEffGreen[1, i] = parameters.TimerPermEffGreen[1, i];
                currentNode.mHCM7th.TimerPermServeTime[1, i] = parameters.TimerPermServeTime[1, i];
                currentNode.mHCM7th.TimerPermL1_LT[1, i] = parameters.TimerPermL1_LT[1, i];
                currentNode.mHCM7th.TimerPermEU_LT[1, i] = parameters.TimerPermEU_LT[1, i];
                currentNode.mHCM7th.TimerPermQueServeTime[1, i] = parameters.TimerPermQueServeTime[1, i];
                currentNode.mHCM7th.TimerTimeToFirstBlk[1, i] = parameters.TimerTimeToFirstBlk[1, i];
                currentNode.mHCM7th.TimerQueServeTimeBeforeBlk[1, i] = parameters.TimerQueServeTimeBeforeBlk[1, i];
                currentNode.mHCM7th.TimerPortionLeftsInsideLane[1, i] = parameters.TimerPortionLeftsInsideLane[1, i];
                currentNode.mHCM7th.TimerPortionRightsOutsideLane[1, i] = parameters.TimerPortionRightsOutsideLane[1, i];
                currentNode.mHCM7th.TimerMaxAllowHdwy[1, i] = parameters.TimerMaxAllowHdwy[1, i];
                currentNode.mHCM7th.TimerProtRTSatFlow[1, i] = parameters.TimerProtRTSatFlow[1, i];
                currentNode.mHCM7th.TimerProtRTEffGreen[1, i] = parameters.TimerProtRTEffGreen[1, i];
            }

            // Movement saturation flows, four slots per phase.
            for (var i = 0; i <= 8; i++)
            {
                for (var j = 0; j <= 3; j++)
                {
                    currentNode.mHCM7th.TimerMvmtSatFlow[1, i, j] = parameters.TimerMvmtSatFlow[1, i, j];
                }
            }

            for (var i = 0; i <= 8; i++)
            {
                for (var j = 0; j <= 3; j++)
                {
                    currentNode.mHCM7th.TimerQueServeTime[1, i, j] = parameters.TimerQueServeTime[1, i, j];
                    currentNode.mHCM7th.TimerQueClearTime[1, i, j] = parameters.TimerQueClearTime[1, i, j];
                    currentNode.mHCM7th.TimerGroupInitialQue[1, i, j] = parameters.TimerGroupInitialQue[1, i, j];
                    currentNode.mHCM7th.TimerGroupFilterFactor[1, i, j] = parameters.TimerGroupFilterFactor[1, i, j];
                    currentNode.mHCM7th.TimerGroupCapacity[1, i, j] = parameters.TimerGroupCapacity[1, i, j];
                    currentNode.mHCM7th.TimerGroupAvailCapacity[1, i, j] = parameters.TimerGroupAvailCapacity[1, i, j];
                    currentNode.mHCM7th.TimerGroupUniformDelay[1, i, j] = parameters.TimerGroupUniformDelay[1, i, j];
                    currentNode.mHCM7th.TimerGroupIncDelay[1, i, j] = parameters.TimerGroupIncDelay[1, i, j];
                    currentNode.mHCM7th.TimerGroupD3Delay[1, i, j] = parameters.TimerGroupD3Delay[1, i, j];
                    currentNode.mHCM7th.TimerGroupSatFlow[1, i, j] = parameters.TimerGroupSatFlow[1, i, j];
                    currentNode.mHCM7th.TimerGroupLanes[1, i, j] = parameters.TimerGroupLanes[1, i, j];
                    currentNode.mHCM7th.TimerGroupAssignedLanes[1, i, j] = parameters.TimerGroupAssignedLanes[1, i, j];
                    currentNode.mHCM7th.TimerGroupVolume[1, i, j] = parameters.TimerGroupVolume[1, i, j];
                    currentNode.mHCM7th.TimerGroupUniformQueue[1, i, j] = parameters.TimerGroupUniformQueue[1, i, j];
                    currentNode.mHCM7th.TimerGroupIncQueue[1, i, j] = parameters.TimerGroupIncQueue[1, i, j];
                    currentNode.mHCM7th.TimerGroupQ3Queue[1, i, j] = parameters.TimerGroupQ3Queue[1, i, j];
                    currentNode.mHCM7th.TimerGroupSaturatedDelay[1, i, j] = parameters.TimerGroupSaturatedDelay[1, i, j];
                    currentNode.mHCM7th.TimerGroupSaturatedQueue[1, i, j] = parameters.TimerGroupSaturatedQueue[1, i, j];
                    currentNode.mHCM7th.TimerGroupSaturatedCapacity[1, i, j] = parameters.TimerGroupSaturatedCapacity[1, i, j];
                    currentNode.mHCM7th.TimerGroupFinalQue[1, i, j] = parameters.TimerGroupFinalQue[1, i, j];
                    currentNode.mHCM7th.TimerGroupQueClearTime[1, i, j] = parameters.TimerGroupQueClearTime[1, i, j];
                    currentNode.mHCM7th.TimerGroupStorageRatio[1, i, j] = parameters.TimerGroupStorageRatio[1, i, j];
                    currentNode.mHCM7th.TimerGroupQueFactor[1, i, j] = parameters.TimerGroupQueFactor[1, i, j];
                }

                // caseNo is copied once per phase slot after that phase's four timer-group slots
                // have been copied.
                currentNode.mHCM7th.caseNo[1, i] = parameters.caseNo[1, i];
            }

            // Only CycleLength[1] is copied. Coordination settings and both RefPhase entries come
            // from the reply, although ClearContent never resets them.
            currentNode.mHCM7th.CycleLength[1] = parameters.CycleLength[1];
            currentNode.mHCM7th.IsActCoord = parameters.IsActCoord;
            currentNode.mHCM7th.ActCoordCycleLength = parameters.ActCoordCycleLength;
            currentNode.mHCM7th.RefPhase[0] = parameters.RefPhase[0];
            currentNode.mHCM7th.RefPhase[1] = parameters.RefPhase[1];

            // Reached only after every copy has succeeded, so string.Empty here signals success to
            // PerformComputation.
            ret = string.Empty;

            return ret;

        }


        #endregion //HCM 7th Edition Methods
    }
}
