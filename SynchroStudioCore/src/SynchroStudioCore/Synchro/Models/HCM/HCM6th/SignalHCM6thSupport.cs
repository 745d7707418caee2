/*
 * Runs the HCM 6th Edition signalized-intersection computation for one Synchro signal node and
 * writes the results back onto that node. PerformComputation drives a fixed sequence. It resets
 * the U-turn approval flag when no U-turn remains, checks node compliance, resets the parameter
 * block with ClearContent and fills it through SignalHCM6thSupportParseData.ReadSynchroInput. It
 * then serializes the block to JSON for HCM6thInterface, deserializes the reply and copies it onto
 * the node with PopulateValuesBackIntoSynchro. Each step reports through a string: empty means
 * success, and any other text is an error message that ends the sequence. The project model's
 * HCM6thSignalNodeData is the workspace these steps share: the compliance check and the reader
 * receive it, a finally block resets lane groups recorded in it, and the write-back copies
 * approaches out of it.
 */
using HCM6thLib;
using Newtonsoft.Json;
using System;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.HCM;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th
{
	/// <summary>
	/// This is the integration of the HCM 6th Edition model into the core or Synchro.
	/// </summary>
	public class SignalHCM6thSupport
	{
		/// <summary>
		/// Source of HCM6thSignalNodeData, the node workspace used by the compliance check, the
		/// input reader, the cleanup in PerformComputation and the approach copy in
		/// PopulateValuesBackIntoSynchro, so all of those steps work against the same object.
		/// </summary>
		private SynchroProjectModel _synchroProjectModel;
		private HCM6th_SignalSupportNodeCompliance SignalHCM6thSupportNodeCompliance = new HCM6th_SignalSupportNodeCompliance();

		/// <summary>
		/// Only stores the model; no check or computation runs until PerformComputation is called.
		/// </summary>
		public SignalHCM6thSupport(SynchroProjectModel synchroProjectModel)
		{
			_synchroProjectModel = synchroProjectModel;
		}

		private delegate void PerformComputation_AddMyTimes(string inp);

		/// <summary>
		/// Returns an empty string on success and otherwise the first error text produced. On
		/// success currentNode.mHCM6th is replaced with the computed results. An early return
		/// leaves mHCM6th.parameters as the failing step left it: untouched after a compliance
		/// failure, and cleared or partly filled after a later one.
		/// </summary>
		public string PerformComputation(ref TSSignal currentNode)
		{
			string result = string.Empty;

			string sParamsOut = string.Empty;
			string sParams = string.Empty;

			// Check if currently selected U-Turns still even exist
			if (!HCMSignalizedCommon.VerifyIfUTurnExists(currentNode))
			{
				// Since U-Turns no longer exist, we should reset the user's 
				// approval for U-Turns being ignored 
				if (currentNode.nodeScenario.mHCM6thUserApprovedIgnoreUTurns)
				{
					currentNode.nodeScenario.mHCM6thUserApprovedIgnoreUTurns = false;
				}
			}

			// The compliance check runs before anything is cleared or sent to the engine, so a
			// rejected node keeps its previous parameters; any non-empty reply is returned to the
			// caller unchanged.
			result = HCM6th_SignalSupportNodeCompliance.CheckNodeCompliant(_synchroProjectModel.HCM6thSignalNodeData, ref currentNode);
            if (result != string.Empty)
            {
                return result;
            }

			// Resets the block before reading so values left from an earlier run on the same
			// object cannot carry into the new input; the result is checked the same way as every
			// other step.
			result = ClearContent(ref currentNode.mHCM6th.parameters);
            if (result != string.Empty)
            {
                return result;
            }

			// The try covers only reading and the engine call. The finally cleanup therefore runs
			// whether these succeed, return early with an error or throw. Exceptions are not
			// caught here and propagate to the caller after the cleanup.
			try
			{
                // Fills the cleared parameters from the node and the shared node data; a non-empty
                // result returns before the engine is called, but still passes through the finally
                // block.
                result = SignalHCM6thSupportParseData.ReadSynchroInput(_synchroProjectModel.HCM6thSignalNodeData, currentNode, currentNode.mHCM6th.parameters, true);
                if (result != string.Empty)
                {
                    return result;
                }

                // The engine takes and returns JSON text; float fields are written through
                // FloatFormatConverter, so their text form follows that converter rather than
                // Json.NET's default.
                sParams = JsonConvert.SerializeObject(currentNode.mHCM6th.parameters, new FloatFormatConverter());
                // A new HCM6thInterface is created for each computation; its reply is either a
                // JSON parameter block or error text, and the check after the finally block tells
                // them apart.
                sParamsOut = new HCM6thInterface().HCM6thEdition_Signalized(sParams);
			}
			finally
			{
				// When the flag is set, the thru lane group at HCM6th_approachIndexWithFakeThru is
				// released and the left lane group at the same approach is reset to one lane not
				// marked as shared.
				if (_synchroProjectModel.HCM6thSignalNodeData.HCM6th_flagLanesModified)
				{
					// The array slot is passed by ref so the helper can clear the array entry
					// itself, not only the lane group it referred to.
					DelphiFunctions.FreeAndNil<TCLaneGroup>(ref _synchroProjectModel.HCM6thSignalNodeData.HCM6th_localThruLaneGroup[_synchroProjectModel.HCM6thSignalNodeData.HCM6th_approachIndexWithFakeThru]);

					_synchroProjectModel.HCM6thSignalNodeData.HCM6th_localLeftLaneGroup[_synchroProjectModel.HCM6thSignalNodeData.HCM6th_approachIndexWithFakeThru].mLaneGroupLanesNumber = 1;
					_synchroProjectModel.HCM6thSignalNodeData.HCM6th_localLeftLaneGroup[_synchroProjectModel.HCM6thSignalNodeData.HCM6th_approachIndexWithFakeThru].mIsSharedBySettings = false;
					// The flag is cleared last, so this reset runs once for each time the flag is
					// set and is not repeated on the next computation.
					_synchroProjectModel.HCM6thSignalNodeData.HCM6th_flagLanesModified = false;
				}
			}

            // Any reply whose first non-blank character is not '{' is treated as an error message
            // and returned as is. For example, "  {...}" passes after Trim, while plain text does
            // not. The finally block has already run by this point, so the lane workspace is reset
            // even on this path.
            if (!sParamsOut.Trim().StartsWith("{"))
            {
                return sParamsOut;
            }

            // The deserialized reply replaces the parameter block filled before the engine call;
            // values are not merged.
            currentNode.mHCM6th.parameters = JsonConvert.DeserializeObject<HCM6th_SIGNAL_IN>(sParamsOut);
			// The new block is passed explicitly because PopulateValuesBackIntoSynchro replaces
			// currentNode.mHCM6th before it reads any values.
			result = PopulateValuesBackIntoSynchro(currentNode, currentNode.mHCM6th.parameters);
			return result;
		}

		/// <summary>
		/// Resets the fields it lists to a fixed starting value. Strings become empty, and counts,
		/// flags and floats become 0. The five factors IntPedBikeSatFlowAdjN,
		/// IntParkBusSatFlowAdjN, IntLaneGradeHVAreaFactorsN, IntSpillbackFactorN and
		/// IntMidSegCapFactorN become 1. The first array index runs 0..1, phase arrays use 0..8,
		/// movement arrays 0..18 and timer-group slots 0..3. Arrays smaller than that make the
		/// loops throw IndexOutOfRangeException. As written it always returns an empty string.
		/// </summary>
		public string ClearContent(ref HCM6th_SIGNAL_IN aHCM6thParameters)
		{
			string result = string.Empty;

			// Scalars are reset here and in the block further down; the loops in between handle
			// the arrays.
			aHCM6thParameters.AreaType = string.Empty;
	        aHCM6thParameters.Phase2Direction = string.Empty;
            // Phase-level string arrays: 2 × 9 = 18 entries each, and TimerGroupAssignedLanes,
            // with four slots per phase, gets 2 × 9 × 4 = 72.
            for (int i = 0; i <= 1; i++)
            {
                for (int j = 0; j <= 8; j++)
                {
                    aHCM6thParameters.PhaseMovementN[i, j] = string.Empty;
                    aHCM6thParameters.PhaseSequenceN[i, j] = string.Empty;
                    aHCM6thParameters.PhaseLeftModeN[i, j] = string.Empty;
                    for (int jj = 0; jj <= 3; jj++)
                    {
                        aHCM6thParameters.TimerGroupAssignedLanes[i, j, jj] = string.Empty;
                    }
                }
            }

            // This loop nests the other way round, outer over movements 0..18 and inner over 0..1.
            // It still writes the same [row, movement] layout as the other movement loops, 19 × 2
            // = 38 entries per array.
            for (int i = 0; i <= 18; i++)
            {

                    for (int j = 0; j <= 1; j++)
                {
                        aHCM6thParameters.IntLaneGroupVolumeUseN[j, i] = string.Empty;
                        aHCM6thParameters.IntLaneAssignN[j, i] = string.Empty;  
                        aHCM6thParameters.IntParkingPresenceN[j, i] = string.Empty;
                }
            }

	        // MultiPeriod and NbrIntersections go to 1, not 0; together with iChapt = 18 further
	        // down, these are the only scalar defaults that are not 0 or empty.
	        aHCM6thParameters.MultiPeriod = 1;
	        aHCM6thParameters.NbrIntersections = 1;

                // Phase-indexed numeric arrays, 2 × 9 = 18 entries each.
                for (int i = 0; i <= 1; i++)
                {
                    for (int j = 0; j <= 8; j++)
                    {
                        aHCM6thParameters.PhaseProtRightN[i, j] = 0;

                        {
								// These inner braces only group statements; they add no condition.
								aHCM6thParameters.PhasePassTimeN[i, j] = 0f;
                            aHCM6thParameters.PhaseMaxGreenN[i, j] = 0f;
                            aHCM6thParameters.PhaseMinGreenN[i, j] = 0f;
                            aHCM6thParameters.PhaseYellowN[i, j] = 0f;
                            aHCM6thParameters.PhaseRedClearN[i, j] = 0f;
                            aHCM6thParameters.PhasePedGreenN[i, j] = 0f;
                            aHCM6thParameters.PhaseRecall2MaxN[i, j] = 0;
                            aHCM6thParameters.PhaseRecall2PedN[i, j] = 0;
                            aHCM6thParameters.PhaseRecallOnN[i, j] = 0;
                            aHCM6thParameters.PhaseDualEntryN[i, j] = 0;
                            aHCM6thParameters.IntUnsigVolumeN[i, j] = 0f;
                            aHCM6thParameters.IntUnsigDelayN[i, j] = 0f;
                            aHCM6thParameters.IntUnsigStopsN[i, j] = 0f;

                            aHCM6thParameters.PhaseGapOutN[i, j] = 0;
                            aHCM6thParameters.PhaseDallasN[i, j] = 0;
                            aHCM6thParameters.TimerProtPermWithShared[i, j] = 0;

                            // TimerPhaseAssign holds four slots per phase: 2 × 9 × 4 = 72 entries.
                            for (int jj = 0; jj <= 3; jj++)
                            {
                                aHCM6thParameters.TimerPhaseAssign[i, j, jj] = 0;
						}
					}
				}
			}

            // Movement-level inputs, 2 × 19 = 38 entries per array.
            for (int i = 0; i <= 1; i++)
            {
                for (int j = 0; j <= 18; j++)
                {
                    aHCM6thParameters.IntVolumeN[i, j] = 0f;
                    aHCM6thParameters.IntRTORVolumeN[i, j] = 0f;
                    aHCM6thParameters.IntPctHeavyVehN[i, j] = 0f;
                    aHCM6thParameters.IntLaneUseFactorN[i, j] = 0f;
                    aHCM6thParameters.IntStartUpLostTimeN[i, j] = 0f;
                    aHCM6thParameters.IntEndUseN[i, j] = 0f;
                    aHCM6thParameters.IntPlatoonRatioN[i, j] = 0f;
                    aHCM6thParameters.IntFilterFactorN[i, j] = 0f;
                    aHCM6thParameters.IntPedVolumeN[i, j] = 0f;
                    aHCM6thParameters.IntBikeVolumeN[i, j] = 0f;
                    aHCM6thParameters.IntInitialQueN[i, j] = 0f;
                    aHCM6thParameters.IntSpeedLimitN[i, j] = 0f;
                    aHCM6thParameters.IntSatFlowN[i, j] = 0f;
                    // IntMultiPeriodCountN keeps the period index in the middle, [row, period,
                    // movement], with periods 0..4: 2 × 5 × 19 = 190 entries.
                    for (int jj = 0; jj <= 4; jj++)
                    {
                        aHCM6thParameters.IntMultiPeriodCountN[i, jj, j] = 0f;
                    }
                    for (int jj = 0; jj <= 3; jj++)
                    {
                        // IntLaneGroupVolumeN puts its four lane-group slots last, [row, movement,
                        // slot]: 2 × 19 × 4 = 152 entries.
                        aHCM6thParameters.IntLaneGroupVolumeN[i, j, jj] = 0f;
                    }

                    // IntRightLaneInfluenceN is the only string array cleared in this loop.
                    aHCM6thParameters.IntRightLaneInfluenceN[i, j] = string.Empty;
                }
            }

            // Lane geometry and saturated-condition arrays, again 0..1 by 0..18.
            for (int i = 0; i <= 1; i++)
            {
                for (int j = 0; j <= 18; j++)
                {
                    aHCM6thParameters.IntLanesN[i, j] = 0;
                    aHCM6thParameters.IntReceivedLanesN[i, j] = 0f;
                    aHCM6thParameters.IntBayLengthN[i, j] = 0f;
                    aHCM6thParameters.IntParkingManeuversN[i, j] = 0f;
                    aHCM6thParameters.IntBusStopRateN[i, j] = 0f;
                    aHCM6thParameters.IntDetectorLengthN[i, j] = 0f;
                    aHCM6thParameters.IntOriginalVolumeN[i, j] = 0f;
                    aHCM6thParameters.IntSaturatedCapacityN[i, j] = 0f;
                }
            }

            // iChapt is reset to 18 rather than 0; every other scalar below goes to 0.
            aHCM6thParameters.iChapt = 18;
            aHCM6thParameters.AnalysisTime = 0f;
            aHCM6thParameters.SatFlowRate = 0f;
            aHCM6thParameters.Sneakers = 0f;
            aHCM6thParameters.maxIterations = 0;
            aHCM6thParameters.DistBetweenStoredVeh = 0f;
            aHCM6thParameters.QueLengthPercent = 0f;
            aHCM6thParameters.LeftTurnEquivalency = 0f;
            aHCM6thParameters.RightTurnEquivalency = 0f;
            aHCM6thParameters.HeavyVehEquivalency = 0f;
            aHCM6thParameters.CriticalLeftTurnGap = 0f;
            aHCM6thParameters.FollowUpLeftTurnGap_excl = 0f;
            aHCM6thParameters.StoredCarLength = 0f;
            aHCM6thParameters.StoredTruckLength = 0f;
            aHCM6thParameters.PortionPushingButton = 0f;
            aHCM6thParameters.DecelRate = 0f;
            aHCM6thParameters.AccelRate = 0f;
            aHCM6thParameters.StopSpeed = 0f;
            aHCM6thParameters.CriticalMergeGap = 0f;
            aHCM6thParameters.IterationNbr = 0;

            // H2N has 13 entries cleared (0..12) and C2N, below, has 9 (0..8).
            for (int i = 0; i <= 12; i++)
            {
                aHCM6thParameters.H2N[i] = 0;
            }

            for (int i = 0; i <= 8; i++)
            {
                aHCM6thParameters.C2N[i] = 0;
            }

            // Capacity and portion-on-green start at 0, while the five factors in this loop start
            // at 1.
            for (int i = 0; i <= 1; i++)
            {
                for (int j = 0; j <= 18; j++)
                {
                    aHCM6thParameters.IntCapacityN[i, j] = 0f;
                    aHCM6thParameters.IntPortionOnGreenN[i, j] = 0f;
                    aHCM6thParameters.IntPedBikeSatFlowAdjN[i, j] = 1f;
                    aHCM6thParameters.IntParkBusSatFlowAdjN[i, j] = 1f;
                    aHCM6thParameters.IntLaneGradeHVAreaFactorsN[i, j] = 1f;
                    aHCM6thParameters.IntSpillbackFactorN[i, j] = 1f;
                    aHCM6thParameters.IntMidSegCapFactorN[i, j] = 1f;
                }
            }

            // Phase-level results and timer outputs, 2 × 9 entries each; caseNo is a float array
            // cleared along with them.
            for (int i = 0; i <= 1; i++)
            {
                for (int j = 0; j <= 8; j++)
                {
                    aHCM6thParameters.PhaseIntergreenN[i, j] = 0f;
                    aHCM6thParameters.IntApproachDelay[i, j] = 0f;
                    aHCM6thParameters.IntApproachVolume[i, j] = 0f;
                    aHCM6thParameters.TimerDuration[i, j] = 0f;
                    aHCM6thParameters.TimerIntergreen[i, j] = 0f;
                    aHCM6thParameters.TimerMaxGreen[i, j] = 0f;
                    aHCM6thParameters.TimerGreenExtension[i, j] = 0f;
                    aHCM6thParameters.TimerProbOfPhaseCall[i, j] = 0f;
                    aHCM6thParameters.TimerProbMaxOut[i, j] = 0f;
                    aHCM6thParameters.TimerPermSatFlow[i, j] = 0f;
                    aHCM6thParameters.TimerGdiffSatFlow[i, j] = 0f;
                    aHCM6thParameters.TimerPermEffGreen[i, j] = 0f;
                    aHCM6thParameters.TimerPermServeTime[i, j] = 0f;
                    aHCM6thParameters.TimerPermL1_LT[i, j] = 0f;
                    aHCM6thParameters.TimerPermEU_LT[i, j] = 0f;
                    aHCM6thParameters.TimerPermQueServeTime[i, j] = 0f;
                    aHCM6thParameters.TimerTimeToFirstBlk[i, j] = 0f;
                    aHCM6thParameters.TimerQueServeTimeBeforeBlk[i, j] = 0f;
                    aHCM6thParameters.TimerPortionLeftsInsideLane[i, j] = 0f;
                    aHCM6thParameters.TimerPortionRightsOutsideLane[i, j] = 0f;
                    aHCM6thParameters.TimerMaxAllowHdwy[i, j] = 0f;
                    aHCM6thParameters.TimerProtRTSatFlow[i, j] = 0f;
                    aHCM6thParameters.TimerProtRTEffGreen[i, j] = 0f;
                    aHCM6thParameters.caseNo[i, j] = 0f;
                    aHCM6thParameters.TimerSharedSatFlowS_in[i, j] = 0f;
                    aHCM6thParameters.TimerSharedSatFlowS_out[i, j] = 0f;
                    aHCM6thParameters.TimerSharedSatFlowS_in_prot[i, j] = 0f;
                }
            }

            // Timer-group results over 2 × 9 × 4 = 72 entries each; TimerGroupLanes is the integer
            // array in this set.
            for (int i = 0; i <= 1; i++)
            {
                for (int j = 0; j <= 8; j++)
                {
                    for (int jj = 0; jj <= 3; jj++)
                    {
                        aHCM6thParameters.TimerMvmtSatFlow[i, j, jj] = 0f;
                        aHCM6thParameters.TimerQueServeTime[i, j, jj] = 0f;
                        aHCM6thParameters.TimerQueClearTime[i, j, jj] = 0f;
                        aHCM6thParameters.TimerGroupInitialQue[i, j, jj] = 0f;
                        aHCM6thParameters.TimerGroupFilterFactor[i, j, jj] = 0f;
                        aHCM6thParameters.TimerGroupCapacity[i, j, jj] = 0f;
                        aHCM6thParameters.TimerGroupAvailCapacity[i, j, jj] = 0f;
                        aHCM6thParameters.TimerGroupUniformDelay[i, j, jj] = 0f;
                        aHCM6thParameters.TimerGroupIncDelay[i, j, jj] = 0f;
                        aHCM6thParameters.TimerGroupD3Delay[i, j, jj] = 0f;
                        aHCM6thParameters.TimerGroupSatFlow[i, j, jj] = 0f;
                        aHCM6thParameters.TimerGroupLanes[i, j, jj] = 0;
                        aHCM6thParameters.TimerGroupVolume[i, j, jj] = 0f;
                        aHCM6thParameters.TimerGroupUniformQueue[i, j, jj] = 0f;
                        aHCM6thParameters.TimerGroupIncQueue[i, j, jj] = 0f;
                        aHCM6thParameters.TimerGroupQ3Queue[i, j, jj] = 0f;
                        aHCM6thParameters.TimerGroupSaturatedDelay[i, j, jj] = 0f;
                        aHCM6thParameters.TimerGroupSaturatedQueue[i, j, jj] = 0f;
                        aHCM6thParameters.TimerGroupSaturatedCapacity[i, j, jj] = 0f;
                        aHCM6thParameters.TimerGroupFinalQue[i, j, jj] = 0f;
                        aHCM6thParameters.TimerGroupQueClearTime[i, j, jj] = 0f;
                        aHCM6thParameters.TimerGroupStorageRatio[i, j, jj] = 0f;
                        aHCM6thParameters.TimerGroupQueFactor[i, j, jj] = 0f;
                    }
                }
                // CycleLength is one-dimensional and is cleared inside the outer loop, once for
                // each of rows 0 and 1.
                aHCM6thParameters.CycleLength[i] = 0f;
            }


            return result;
        }

		/// <summary>
		/// Copies the engine's results into a new HCM6th_Signal on the node and returns an empty
		/// string on success. result starts as an error message so the one failing path, a null
		/// node, can return it directly. Only row 1 of each two-row array is copied.
		/// </summary>
		private string PopulateValuesBackIntoSynchro(TSSignal currentNode, HCM6th_SIGNAL_IN parameters)
		{
			string result = "ERROR in writing HCM 6th Edition results back.";

			// An initial check to see if there is such a node in Synchro.
			if (currentNode == null)
			{
                return result;
			}

            // Replacing mHCM6th drops every earlier result on the node. Row 0 of the arrays, and
            // any field not copied below, keep the new object's initial values.
            currentNode.mHCM6th = new HCM6th_Signal();

			// Approach
			for (int i = 1; i <= 4; i++)
			{
				// Approaches 1 through 4 come from the shared node data rather than from the
				// engine reply; index 0 is not copied.
				currentNode.mHCM6th.mColumnApproach[i] =
					this._synchroProjectModel.HCM6thSignalNodeData.HCM6th_localApproaches[i];
			}

			// Move the calculated data into Synchro
			currentNode.mHCM6th.AreaType = parameters.AreaType;
			currentNode.mHCM6th.Phase2Direction = parameters.Phase2Direction;

			// Phase strings and the protected-right flag for phases 0..8, row 1 only.
			for (int j = 0; j <= 8; j++)
			{
				currentNode.mHCM6th.PhaseMovementN[1, j] = parameters.PhaseMovementN[1, j];
				currentNode.mHCM6th.PhaseSequenceN[1, j] = parameters.PhaseSequenceN[1, j];
				currentNode.mHCM6th.PhaseLeftModeN[1, j] = parameters.PhaseLeftModeN[1, j];
				currentNode.mHCM6th.PhaseProtRightN[1, j] = parameters.PhaseProtRightN[1, j];
			}

			// Phase timing values. PhaseIntergreenN is copied here and again in a later loop from
			// the same source, so both writes store the same value.
			for (int j = 0; j <= 8; j++)
			{
				currentNode.mHCM6th.PhasePassTimeN[1, j] = parameters.PhasePassTimeN[1, j];
				currentNode.mHCM6th.PhaseMaxGreenN[1, j] = parameters.PhaseMaxGreenN[1, j];
				currentNode.mHCM6th.PhaseMinGreenN[1, j] = parameters.PhaseMinGreenN[1, j];
				currentNode.mHCM6th.PhaseYellowN[1, j] = parameters.PhaseYellowN[1, j];
				currentNode.mHCM6th.PhaseIntergreenN[1, j] = parameters.PhaseIntergreenN[1, j];
				currentNode.mHCM6th.PhaseRedClearN[1, j] = parameters.PhaseRedClearN[1, j];
				currentNode.mHCM6th.PhasePedGreenN[1, j] = parameters.PhasePedGreenN[1, j];
				currentNode.mHCM6th.PhaseRecall2MaxN[1, j] = parameters.PhaseRecall2MaxN[1, j];
				currentNode.mHCM6th.PhaseRecall2PedN[1, j] = parameters.PhaseRecall2PedN[1, j];
				currentNode.mHCM6th.PhaseRecallOnN[1, j] = parameters.PhaseRecallOnN[1, j];
				currentNode.mHCM6th.PhaseDualEntryN[1, j] = parameters.PhaseDualEntryN[1, j];
				currentNode.mHCM6th.PhaseGapOutN[1, j] = parameters.PhaseGapOutN[1, j];
				currentNode.mHCM6th.PhaseDallasN[1, j] = parameters.PhaseDallasN[1, j];

				currentNode.mHCM6th.TimerProtPermWithShared[1, j] = parameters.TimerProtPermWithShared[1, j];

				for (int jj = 0; jj <= 3; jj++)
				{
					currentNode.mHCM6th.TimerPhaseAssign[1, j, jj] = parameters.TimerPhaseAssign[1, j, jj];
				}
			}

			// Movement-level values for 0..18. IntMultiPeriodCountN is indexed [1, period,
			// movement], the same layout ClearContent uses.
			for (int j = 0; j <= 18; j++)
			{
				currentNode.mHCM6th.IntVolumeN[1, j] = parameters.IntVolumeN[1, j];
				currentNode.mHCM6th.IntRTORVolumeN[1, j] = parameters.IntRTORVolumeN[1, j];
				currentNode.mHCM6th.IntUnsigVolumeN[1, j] = parameters.IntUnsigVolumeN[1, j];
				currentNode.mHCM6th.IntUnsigDelayN[1, j] = parameters.IntUnsigDelayN[1, j];
				currentNode.mHCM6th.IntUnsigStopsN[1, j] = parameters.IntUnsigStopsN[1, j];
				currentNode.mHCM6th.IntPctHeavyVehN[1, j] = parameters.IntPctHeavyVehN[1, j];
				currentNode.mHCM6th.IntLaneUseFactorN[1, j] = parameters.IntLaneUseFactorN[1, j];
				currentNode.mHCM6th.IntStartUpLostTimeN[1, j] = parameters.IntStartUpLostTimeN[1, j];
				currentNode.mHCM6th.IntEndUseN[1, j] = parameters.IntEndUseN[1, j];
				currentNode.mHCM6th.IntPlatoonRatioN[1, j] = parameters.IntPlatoonRatioN[1, j];
				currentNode.mHCM6th.IntFilterFactorN[1, j] = parameters.IntFilterFactorN[1, j];
				currentNode.mHCM6th.IntPedVolumeN[1, j] = parameters.IntPedVolumeN[1, j];
				currentNode.mHCM6th.IntBikeVolumeN[1, j] = parameters.IntBikeVolumeN[1, j];
				currentNode.mHCM6th.IntRightLaneInfluenceN[1, j] = parameters.IntRightLaneInfluenceN[1, j];
				currentNode.mHCM6th.IntInitialQueN[1, j] = parameters.IntInitialQueN[1, j];
				currentNode.mHCM6th.IntSpeedLimitN[1, j] = parameters.IntSpeedLimitN[1, j];
				currentNode.mHCM6th.IntSatFlowN[1, j] = parameters.IntSatFlowN[1, j];

				for (int jj = 0; jj <= 4; jj++)
				{
					currentNode.mHCM6th.IntMultiPeriodCountN[1, jj, j] = parameters.IntMultiPeriodCountN[1, jj, j];
				}

				currentNode.mHCM6th.IntLaneGroupVolumeUseN[1, j] = parameters.IntLaneGroupVolumeUseN[1, j];
			}

			// Lane-group volumes: 19 movements × 4 slots = 76 copies.
			for (int j = 0; j <= 18; j++)
			{
				for (int jj = 0; jj <= 3; jj++)
				{
					currentNode.mHCM6th.IntLaneGroupVolumeN[1, j, jj] = parameters.IntLaneGroupVolumeN[1, j, jj];
				}
			}

			// Lane Information
			for (int j = 0; j <= 18; j++)
			{
				// Lane counts and assignments for each movement, followed by received lanes, bay
				// length, parking, bus stops and detector length.
				currentNode.mHCM6th.IntLanesN[1, j] = parameters.IntLanesN[1, j];

				currentNode.mHCM6th.IntLaneAssignN[1, j] = parameters.IntLaneAssignN[1, j];


				currentNode.mHCM6th.IntReceivedLanesN[1, j] = parameters.IntReceivedLanesN[1, j];
				currentNode.mHCM6th.IntBayLengthN[1, j] = parameters.IntBayLengthN[1, j];
				currentNode.mHCM6th.IntParkingPresenceN[1, j] = parameters.IntParkingPresenceN[1, j];
				currentNode.mHCM6th.IntParkingManeuversN[1, j] = parameters.IntParkingManeuversN[1, j];
				currentNode.mHCM6th.IntBusStopRateN[1, j] = parameters.IntBusStopRateN[1, j];
				currentNode.mHCM6th.IntDetectorLengthN[1, j] = parameters.IntDetectorLengthN[1, j];
			}

			// Global scalars are copied one for one from the engine reply.
			currentNode.mHCM6th.iChapt = parameters.iChapt;
			currentNode.mHCM6th.AnalysisTime = parameters.AnalysisTime;
			currentNode.mHCM6th.SatFlowRate = parameters.SatFlowRate;
			currentNode.mHCM6th.Sneakers = parameters.Sneakers;
			currentNode.mHCM6th.maxIterations = parameters.maxIterations;
			currentNode.mHCM6th.DistBetweenStoredVeh = parameters.DistBetweenStoredVeh;
			currentNode.mHCM6th.QueLengthPercent = parameters.QueLengthPercent;
			currentNode.mHCM6th.LeftTurnEquivalency = parameters.LeftTurnEquivalency;
			currentNode.mHCM6th.RightTurnEquivalency = parameters.RightTurnEquivalency;
			currentNode.mHCM6th.HeavyVehEquivalency = parameters.HeavyVehEquivalency;
			currentNode.mHCM6th.CriticalLeftTurnGap = parameters.CriticalLeftTurnGap;
			currentNode.mHCM6th.FollowUpLeftTurnGap_excl = parameters.FollowUpLeftTurnGap_excl;
			currentNode.mHCM6th.StoredCarLength = parameters.StoredCarLength;
			currentNode.mHCM6th.StoredTruckLength = parameters.StoredTruckLength;
			currentNode.mHCM6th.PortionPushingButton = parameters.PortionPushingButton;
			currentNode.mHCM6th.DecelRate = parameters.DecelRate;
			currentNode.mHCM6th.AccelRate = parameters.AccelRate;
			currentNode.mHCM6th.StopSpeed = parameters.StopSpeed;
			currentNode.mHCM6th.CriticalMergeGap = parameters.CriticalMergeGap;
			currentNode.mHCM6th.IterationNbr = parameters.IterationNbr;

			// Capacity, portion-on-green, saturation-flow adjustment factors, original volume and
			// saturated capacity for movements 0..18.
			for (int j = 0; j <= 18; j++)
			{
				currentNode.mHCM6th.IntCapacityN[1, j] = parameters.IntCapacityN[1, j];
				currentNode.mHCM6th.IntPortionOnGreenN[1, j] = parameters.IntPortionOnGreenN[1, j];
				currentNode.mHCM6th.IntPedBikeSatFlowAdjN[1, j] = parameters.IntPedBikeSatFlowAdjN[1, j];
				currentNode.mHCM6th.IntParkBusSatFlowAdjN[1, j] = parameters.IntParkBusSatFlowAdjN[1, j];
				currentNode.mHCM6th.IntLaneGradeHVAreaFactorsN[1, j] = parameters.IntLaneGradeHVAreaFactorsN[1, j];
				currentNode.mHCM6th.IntOriginalVolumeN[1, j] = parameters.IntOriginalVolumeN[1, j];
				currentNode.mHCM6th.IntSaturatedCapacityN[1, j] = parameters.IntSaturatedCapacityN[1, j];
			}

			// Per-phase intergreen, approach delay and approach volume for indices 0..8.
			for (int j = 0; j <= 8; j++)
			{
				currentNode.mHCM6th.PhaseIntergreenN[1, j] = parameters.PhaseIntergreenN[1, j];
				currentNode.mHCM6th.IntApproachDelay[1, j] = parameters.IntApproachDelay[1, j];
				currentNode.mHCM6th.IntApproachVolume[1, j] = parameters.IntApproachVolume[1, j];
			}

			// Timer summary values per phase: duration, intergreen, max green, green extension and
			// the two probabilities.
			for (int j = 0; j <= 8; j++)
			{
				currentNode.mHCM6th.TimerDuration[1, j] = parameters.TimerDuration[1, j];
				currentNode.mHCM6th.TimerIntergreen[1, j] = parameters.TimerIntergreen[1, j];
				currentNode.mHCM6th.TimerMaxGreen[1, j] = parameters.TimerMaxGreen[1, j];
				currentNode.mHCM6th.TimerGreenExtension[1, j] = parameters.TimerGreenExtension[1, j];
				currentNode.mHCM6th.TimerProbOfPhaseCall[1, j] = parameters.TimerProbOfPhaseCall[1, j];
				currentNode.mHCM6th.TimerProbMaxOut[1, j] = parameters.TimerProbMaxOut[1, j];
			}

			// Permitted-phase and protected right-turn timer values per phase.
			for (int j = 0; j <= 8; j++)
			{
				currentNode.mHCM6th.TimerPermSatFlow[1, j] = parameters.TimerPermSatFlow[1, j];
				currentNode.mHCM6th.TimerGdiffSatFlow[1, j] = parameters.TimerGdiffSatFlow[1, j];
				currentNode.mHCM6th.TimerPermEffGreen[1, j] = parameters.TimerPermEffGreen[1, j];
				currentNode.mHCM6th.TimerPermServeTime[1, j] = parameters.TimerPermServeTime[1, j];
				currentNode.mHCM6th.TimerPermL1_LT[1, j] = parameters.TimerPermL1_LT[1, j];
				currentNode.mHCM6th.TimerPermEU_LT[1, j] = parameters.TimerPermEU_LT[1, j];
				currentNode.mHCM6th.TimerPermQueServeTime[1, j] = parameters.TimerPermQueServeTime[1, j];
				currentNode.mHCM6th.TimerTimeToFirstBlk[1, j] = parameters.TimerTimeToFirstBlk[1, j];
				currentNode.mHCM6th.TimerQueServeTimeBeforeBlk[1, j] = parameters.TimerQueServeTimeBeforeBlk[1, j];
				currentNode.mHCM6th.TimerPortionLeftsInsideLane[1, j] = parameters.TimerPortionLeftsInsideLane[1, j];
				currentNode.mHCM6th.TimerPortionRightsOutsideLane[1, j] = parameters.TimerPortionRightsOutsideLane[1, j];
				currentNode.mHCM6th.TimerMaxAllowHdwy[1, j] = parameters.TimerMaxAllowHdwy[1, j];
				currentNode.mHCM6th.TimerProtRTSatFlow[1, j] = parameters.TimerProtRTSatFlow[1, j];
				currentNode.mHCM6th.TimerProtRTEffGreen[1, j] = parameters.TimerProtRTEffGreen[1, j];
			}

			// Movement saturation flows, 9 phases × 4 slots = 36 copies.
			for (int j = 0; j <= 8; j++)
			{
				for (int jj = 0; jj <= 3; jj++)
				{
					currentNode.mHCM6th.TimerMvmtSatFlow[1, j, jj] = parameters.TimerMvmtSatFlow[1, j, jj];
				}
			}

			// Timer-group queue, delay and capacity results for 9 phases × 4 slots each; caseNo is
			// copied once per phase, after its inner loop.
			for (int j = 0; j <= 8; j++)
			{
				for (int jj = 0; jj <= 3; jj++)
				{
					currentNode.mHCM6th.TimerQueServeTime[1, j, jj] = parameters.TimerQueServeTime[1, j, jj];
					currentNode.mHCM6th.TimerQueClearTime[1, j, jj] = parameters.TimerQueClearTime[1, j, jj];
					currentNode.mHCM6th.TimerGroupInitialQue[1, j, jj] = parameters.TimerGroupInitialQue[1, j, jj];
					currentNode.mHCM6th.TimerGroupFilterFactor[1, j, jj] = parameters.TimerGroupFilterFactor[1, j, jj];
					currentNode.mHCM6th.TimerGroupCapacity[1, j, jj] = parameters.TimerGroupCapacity[1, j, jj];
					currentNode.mHCM6th.TimerGroupAvailCapacity[1, j, jj] = parameters.TimerGroupAvailCapacity[1, j, jj];
					currentNode.mHCM6th.TimerGroupUniformDelay[1, j, jj] = parameters.TimerGroupUniformDelay[1, j, jj];
					currentNode.mHCM6th.TimerGroupIncDelay[1, j, jj] = parameters.TimerGroupIncDelay[1, j, jj];
					currentNode.mHCM6th.TimerGroupD3Delay[1, j, jj] = parameters.TimerGroupD3Delay[1, j, jj];
					currentNode.mHCM6th.TimerGroupSatFlow[1, j, jj] = parameters.TimerGroupSatFlow[1, j, jj];
					currentNode.mHCM6th.TimerGroupLanes[1, j, jj] = parameters.TimerGroupLanes[1, j, jj];
					currentNode.mHCM6th.TimerGroupAssignedLanes[1, j, jj] = parameters.TimerGroupAssignedLanes[1, j, jj];
					currentNode.mHCM6th.TimerGroupVolume[1, j, jj] = parameters.TimerGroupVolume[1, j, jj];
					currentNode.mHCM6th.TimerGroupUniformQueue[1, j, jj] = parameters.TimerGroupUniformQueue[1, j, jj];
					currentNode.mHCM6th.TimerGroupIncQueue[1, j, jj] = parameters.TimerGroupIncQueue[1, j, jj];
					currentNode.mHCM6th.TimerGroupQ3Queue[1, j, jj] = parameters.TimerGroupQ3Queue[1, j, jj];
					currentNode.mHCM6th.TimerGroupSaturatedDelay[1, j, jj] = parameters.TimerGroupSaturatedDelay[1, j, jj];
					currentNode.mHCM6th.TimerGroupSaturatedQueue[1, j, jj] = parameters.TimerGroupSaturatedQueue[1, j, jj];
					currentNode.mHCM6th.TimerGroupSaturatedCapacity[1, j, jj] =
						parameters.TimerGroupSaturatedCapacity[1, j, jj];
					currentNode.mHCM6th.TimerGroupFinalQue[1, j, jj] = parameters.TimerGroupFinalQue[1, j, jj];
					currentNode.mHCM6th.TimerGroupQueClearTime[1, j, jj] = parameters.TimerGroupQueClearTime[1, j, jj];
					currentNode.mHCM6th.TimerGroupStorageRatio[1, j, jj] = parameters.TimerGroupStorageRatio[1, j, jj];
					currentNode.mHCM6th.TimerGroupQueFactor[1, j, jj] = parameters.TimerGroupQueFactor[1, j, jj];
				}

				currentNode.mHCM6th.caseNo[1, j] = parameters.caseNo[1, j];
			}

			// Only CycleLength[1] is copied, following the row-1-only rule of the arrays above.
			currentNode.mHCM6th.CycleLength[1] = parameters.CycleLength[1];

			// Active Coordination
			currentNode.mHCM6th.IsActCoord = parameters.IsActCoord;
			currentNode.mHCM6th.ActCoordCycleLength = parameters.ActCoordCycleLength;
			// RefPhase is one-dimensional, and both of its entries, 0 and 1, are copied.
			currentNode.mHCM6th.RefPhase[0] = parameters.RefPhase[0];
			currentNode.mHCM6th.RefPhase[1] = parameters.RefPhase[1];

            // Reaching this point means every copy completed; the empty string is the success
            // value that PerformComputation returns to its caller.
            result = string.Empty;
            return result;
        }
    }
}
