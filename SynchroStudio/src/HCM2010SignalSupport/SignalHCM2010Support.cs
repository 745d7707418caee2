/*
 * Runs the HCM 2010 signalized-intersection computation for one signal node and copies its inputs
 * and results back onto that node. PerformComputation drives the sequence: a compliance check, a
 * reset of the flat parameter block by ClearContent, filling the block through
 * SignalHCM2010SupportParseData, the HCM_Signalized run, undoing a lane-group change held in
 * static fields of HCM2010SignalSupportUnit, and finally PopulateValuesBackIntoSynchro. Each step
 * that can fail stops the chain and returns its message, so later steps never run after a failure.
 * The block keeps each table as a flat array split into two equal halves. For the per-phase,
 * per-movement and per-group tables, only the second half is written back, into the [1, ...] slots
 * of a new SIM_HCM2010 object on the node.
 */
using AdditionalClasses;
using HCM2010;
using SynchroStudio.Models.V12.Core;

using System.Windows;
using Syrolio.DataModel.Signal.Phasing;
using Syrolio.DataModel.Signal.Phasing.ModelObject;
using HCM2010SignalSupport_NodeCompliance;
using HCM2010SignalSupport_ParseData;


namespace HCM2010SignalSupport
{
    /// <summary>
    /// Has no fields. All the state it touches is the node passed in and static members of
    /// HCM2010SignalSupportUnit.
    /// </summary>
    public class SignalHCM2010Support
    {

        /// <summary>
        /// Needs no setup, so one instance can run PerformComputation many times. Each call
        /// reallocates the parameter arrays itself.
        /// </summary>
        public SignalHCM2010Support()
        {
        }

        /// <returns>Empty if successful, or a compliance issue, or error</returns>
        public string PerformComputation(ref SynNodeSUnit.TSSignal currentNode,bool bShowErr = true)

        
        {

            // *********
            // now perform computations and use the results
            string sMsg = SignalHCM2010SupportNodeCompliance.GetComplianceMessage(ref currentNode, bShowErr);
            // The compliance check runs first and gets the node by ref. A non-empty message stops
            // the run before the parameter block is touched, so a node that fails the check keeps
            // its earlier HCM 2010 data.
            if (sMsg != string.Empty) return sMsg;

            // The ref points at the parameters field of the node's current mHCM2010 object, so
            // ClearContent replaces that object's arrays in place. Resetting before reading keeps
            // values from an earlier run out of this one.
            sMsg = ClearContent(ref currentNode.mHCM2010.parameters);

            // ClearContent as written always returns an empty string, so this check passes and the
            // flow goes on to reading the input.
            if (sMsg != string.Empty) return sMsg;

            // read SynchroInput
            sMsg = SignalHCM2010SupportParseData.ReadSynchroInput(currentNode, ref currentNode.mHCM2010.parameters,bShowErr);

            // ReadSynchroInput gets the node by value and the parameter block by ref, and fills
            // the block that ClearContent just reset. bShowErr is passed on unchanged, as it was
            // to the compliance check. A non-empty reply ends the run before any computing.
            if (sMsg != string.Empty) return sMsg;

            // HCM_Signalized works on the filled block in place, and only a return of 2 counts as
            // failure here. Returning at this point also skips the lane restore below, so this
            // method leaves HCM2010_flagLanesModified and the lane groups unchanged.
            if ((HCM2010SignalSupportUnit.HCM_Signalized(ref currentNode.mHCM2010.parameters)) == 2)
            {
                sMsg = "HCM 2010 error occurred during computation.";
                return sMsg;
            }

            // we modified a fake thru lane from one of the approaches
            // if it's a pretimed intersection we still need to free and restore
            if (HCM2010SignalSupportUnit.HCM2010_flagLanesModified == true)
            {
                // can happen if node changes control type to protected before getting here
                DelphiFunctions.FreeAndNil(ref HCM2010SignalSupportUnit.HCM2010_localThruLaneGroup[HCM2010SignalSupportUnit.HCM2010_approachIndexWithFakeThru]);
                // The thru group at the recorded approach index is freed, and the left group at
                // that same index is set back to one unshared lane. This runs after
                // HCM_Signalized, so the computation still sees the modified groups, and before
                // the write-back.
                HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[HCM2010SignalSupportUnit.HCM2010_approachIndexWithFakeThru].mLaneGroupLanesNumber = 1;
                HCM2010SignalSupportUnit.HCM2010_localLeftLaneGroup[HCM2010SignalSupportUnit.HCM2010_approachIndexWithFakeThru].mIsSharedBySettings = false;
                // Clearing the flag means the restore runs only once. A later call repeats it only
                // if the flag is set again.
                HCM2010SignalSupportUnit.HCM2010_flagLanesModified = false;

            }

            // write back the data
            sMsg = PopulateValuesBackIntoSynchro(currentNode, ref currentNode.mHCM2010.parameters);

            // The write-back result is returned as is: empty on success, or the write-back error
            // text.
            return sMsg;

        }

        

        /// <summary>
        /// Allocates fresh arrays for every table in the parameter block and sets the scalar inputs
        /// to zero, so the computation starts from known values. Arrays are flat and hold two
        /// halves of equal size; the half index is k or i in the loops and is 0 or 1. Within a
        /// half, the index runs over 9 phases, 19 movements, or 9 phases by 4 groups, and text-like
        /// tables use 100 sbyte slots per entry. Only the 1.0 factors differ from the zeros of a
        /// new array.
        /// </summary>
        private string ClearContent(ref HCM2010.T_HCM_SIGNAL_IN parameters)
        {

            // Never changed below, so the method reports success after any run that does not
            // throw.
            string err = string.Empty;

            // clears the values in parameters

            parameters.AreaType = new sbyte[200];
            // AreaType above and this array each hold two 100-byte slots.
            // PopulateValuesBackIntoSynchro turns only bytes 100 to 199 into the node's string.
            parameters.Phase2Direction = new sbyte[200];
            // Each half is 9 phases of 100 bytes, so the entry for half k and phase j starts at
            // k*900 + j*100. Phase 3 of the second half starts at 1200.
            parameters.PhaseMovementN = new sbyte[900 * 2];
            parameters.PhaseSequenceN = new sbyte[900 * 2];
            parameters.PhaseLeftModeN = new sbyte[900 * 2];


            // Each half is 9 phases x 4 groups x 100 bytes. Half 1, phase 2, group 1 starts at
            // 3600 + 800 + 100 = 4500, the offset the write-back reads.
            parameters.TimerGroupAssignedLanes = new sbyte[3600 * 2];
            // Each half is 19 movements x 100 bytes. This layout is shared by the three sbyte
            // tables here and by IntRightLaneInfluenceN.
            parameters.IntLaneGroupVolumeUseN = new sbyte[1900 * 2];
            parameters.IntLaneAssignN = new sbyte[1900 * 2];
            parameters.IntParkingPresenceN = new sbyte[1900 * 2];

            // Per-phase tables hold 9 entries per half at index i*9 + j, so the second-half entry
            // for phase 4 is 13.
            parameters.PhaseProtRightN = new int[9 * 2];

            parameters.PhasePassTimeN = new float[9 * 2];
            parameters.PhaseMaxGreenN = new float[9 * 2];
            parameters.PhaseMinGreenN = new float[9 * 2];
            parameters.PhaseYellowN = new float[9 * 2];
            parameters.PhaseRedClearN = new float[9 * 2];
            parameters.PhasePedGreenN = new float[9 * 2];

            parameters.PhaseRecall2MaxN = new int[9 * 2];
            parameters.PhaseRecall2PedN = new int[9 * 2];
            parameters.PhaseRecallOnN = new int[9 * 2];
            parameters.PhaseDualEntryN = new int[9 * 2];
            parameters.PhaseGapOutN = new int[9 * 2];
            parameters.PhaseDallasN = new int[9 * 2];
            parameters.TimerProtPermWithShared = new int[9 * 2];
            // Four assignment slots per phase, laid out as i*36 + j*4 + k. The second half starts
            // at 36.
            parameters.TimerPhaseAssign = new int[9 * 4 * 2];


            // Per-movement tables hold 19 entries per half at index i*19 + j, with the second half
            // starting at 19.
            parameters.IntVolumeN = new float[19 * 2];
            parameters.IntRTORVolumeN = new float[19 * 2];
            parameters.IntPctHeavyVehN = new float[19 * 2];
            parameters.IntLaneUseFactorN = new float[19 * 2];
            parameters.IntPeakHourFactorN = new float[19 * 2];
            parameters.IntStartUpLostTimeN = new float[19 * 2];
            parameters.IntEndUseN = new float[19 * 2];
            parameters.IntPlatoonRatioN = new float[19 * 2];
            parameters.IntFilterFactorN = new float[19 * 2];
            parameters.IntPedVolumeN = new float[19 * 2];
            parameters.IntBikeVolumeN = new float[19 * 2];
            parameters.IntInitialQueN = new float[19 * 2];
            parameters.IntSpeedLimitN = new float[19 * 2];
            parameters.IntSatFlowN = new float[19 * 2];
            // Five counts per movement, ordered count-major within a half: i*95 + k*19 + j. Count
            // 2 of movement 4 in the second half is 95 + 38 + 4 = 137.
            parameters.IntMultiPeriodCountN = new float[19 * 5 * 2];
            // Four values per movement, ordered movement-major: i*76 + j*4 + k. The second half
            // starts at 76.
            parameters.IntLaneGroupVolumeN = new float[19 * 4 * 2];
            parameters.IntRightLaneInfluenceN = new sbyte[1900 * 2];


            parameters.IntLanesN = new int[19 * 2];
            parameters.IntReceivedLanesN = new float[19 * 2];
            parameters.IntBayLengthN = new float[19 * 2];
            parameters.IntParkingManeuversN = new float[19 * 2];
            parameters.IntBusStopRateN = new float[19 * 2];
            parameters.IntDetectorLengthN = new float[19 * 2];

            parameters.IntOriginalVolumeN = new float[19 * 2];
            parameters.IntSaturatedCapacityN = new float[19 * 2];


            //-----------------------------
            parameters.H2N = new int[13];
            // H2N has 13 entries and C2N has 9, with no halves. Both are zeroed further down.
            parameters.C2N = new int[9];


            parameters.PhaseIntergreenN = new float[19 * 2];
            parameters.IntCapacityN = new float[19 * 2];
            parameters.IntPortionOnGreenN = new float[19 * 2];
            parameters.IntPedBikeSatFlowAdjN = new float[19 * 2];
            parameters.IntParkBusSatFlowAdjN = new float[19 * 2];
            parameters.IntLaneGradeHVAreaFactorsN = new float[19 * 2];

            // Per-approach results use the same 9-per-half layout as the phase tables.
            parameters.IntApproachDelay = new float[9 * 2];
            parameters.IntApproachVolume = new float[9 * 2];

            parameters.TimerDuration = new float[9 * 2];
            parameters.TimerIntergreen = new float[9 * 2];
            parameters.TimerMaxGreen = new float[9 * 2];
            parameters.TimerGreenExtension = new float[9 * 2];
            parameters.TimerProbOfPhaseCall = new float[9 * 2];
            parameters.TimerProbMaxOut = new float[9 * 2];
            parameters.TimerPermSatFlow = new float[9 * 2];
            parameters.TimerGdiffSatFlow = new float[9 * 2];
            parameters.TimerPermEffGreen = new float[9 * 2];
            parameters.TimerPermServeTime = new float[9 * 2];
            parameters.TimerPermL1_LT = new float[9 * 2];
            parameters.TimerPermEU_LT = new float[9 * 2];
            parameters.TimerPermQueServeTime = new float[9 * 2];
            parameters.TimerTimeToFirstBlk = new float[9 * 2];
            parameters.TimerQueServeTimeBeforeBlk = new float[9 * 2];
            parameters.TimerPortionLeftsInsideLane = new float[9 * 2];
            parameters.TimerPortionRightsOutsideLane = new float[9 * 2];
            parameters.TimerMaxAllowHdwy = new float[9 * 2];
            parameters.TimerProtRTSatFlow = new float[9 * 2];
            parameters.TimerProtRTEffGreen = new float[9 * 2];
            parameters.caseNo = new float[9 * 2];
            parameters.TimerSharedSatFlowS_in = new float[9 * 2];
            parameters.TimerSharedSatFlowS_out = new float[9 * 2];
            parameters.TimerSharedSatFlowS_in_prot = new float[9 * 2];

            // Per-phase, per-group results use the same 9 x 4 x 2 layout as TimerPhaseAssign.
            parameters.TimerMvmtSatFlow = new float[9 * 4 * 2];
            parameters.TimerQueServeTime = new float[9 * 4 * 2];
            parameters.TimerQueClearTime = new float[9 * 4 * 2];
            parameters.TimerGroupInitialQue = new float[9 * 4 * 2];
            parameters.TimerGroupFilterFactor = new float[9 * 4 * 2];
            parameters.TimerGroupCapacity = new float[9 * 4 * 2];
            parameters.TimerGroupAvailCapacity = new float[9 * 4 * 2];
            parameters.TimerGroupUniformDelay = new float[9 * 4 * 2];
            parameters.TimerGroupIncDelay = new float[9 * 4 * 2];
            parameters.TimerGroupD3Delay = new float[9 * 4 * 2];
            parameters.TimerGroupSatFlow = new float[9 * 4 * 2];
            parameters.TimerGroupLanes = new int[9 * 4 * 2];
            parameters.TimerGroupVolume = new float[9 * 4 * 2];
            parameters.TimerGroupUniformQueue = new float[9 * 4 * 2];
            parameters.TimerGroupIncQueue = new float[9 * 4 * 2];
            parameters.TimerGroupQ3Queue = new float[9 * 4 * 2];
            parameters.TimerGroupSaturatedDelay = new float[9 * 4 * 2];
            parameters.TimerGroupSaturatedQueue = new float[9 * 4 * 2];
            parameters.TimerGroupSaturatedCapacity = new float[9 * 4 * 2];
            parameters.TimerGroupFinalQue = new float[9 * 4 * 2];
            parameters.TimerGroupQueClearTime = new float[9 * 4 * 2];
            parameters.TimerGroupStorageRatio = new float[9 * 4 * 2];
            parameters.TimerGroupQueFactor = new float[9 * 4 * 2];

            parameters.CycleLength = new float[2];
            // RefPhase is allocated but not visited by any loop, so both of its entries keep the
            // zero a new array starts with.
            parameters.RefPhase = new int[2];

            // fill with zeros
            for (int i = 0; i < 100; i++)
            {
                // The outer loop walks byte positions 0 to 99 inside each 100-byte slot, and the
                // inner loops pick the slot. The first-half and second-half bytes of the two-slot
                // arrays are written on the same pass.
                parameters.AreaType[i] = 0;
                parameters.Phase2Direction[i] = 0;

                parameters.AreaType[100 + i] = 0;
                parameters.Phase2Direction[100 + i] = 0;
                // PhaseMovementN (and others) are indexed up to 1800 (9 x 100 x 2)
                for (int j = 0; j <= 8; j++)
                {
                    for (int k = 0; k <= 1; k++)
                    {
                        // Covers the slots for all 9 phases in both halves. The largest index, 900
                        // + 800 + 99 = 1799, is the last element of the 1800-byte arrays.
                        parameters.PhaseMovementN[k * 9 * 100 + j * 100 + i] = 0;
                        parameters.PhaseSequenceN[k * 9 * 100 + j * 100 + i] = 0;
                        parameters.PhaseLeftModeN[k * 9 * 100 + j * 100 + i] = 0;
                        // The slot offset is k*3600 + j*400 + m*100, so k = 1, j = 8, m = 3, i =
                        // 99 gives 7199, the last of 7200 bytes.
                        for (int m = 0; m <= 3; m++)
                            parameters.TimerGroupAssignedLanes[k * 9 * 4 * 100 + j * 4 * 100 + m * 100 + i] = 0;
                    }
                }

                // note this is set up as 19 lanes x 100 x 2 so that the last 100-length array needs to be 0 filled
                for (int j = 0; j <= 18; j++)
                {
                    for (int k = 0; k <= 1; k++)
                    {
                        // With k = 1, j = 18, i = 99 the index is 1900 + 1800 + 99 = 3799, the
                        // final element of the 3800-byte arrays.
                        parameters.IntLaneGroupVolumeUseN[k * 19 * 100 + j * 100 + i] = 0;
                        parameters.IntLaneAssignN[k * 19 * 100 + j * 100 + i] = 0;
                        parameters.IntParkingPresenceN[k * 19 * 100 + j * 100 + i] = 0;
                    }
                }

            }

            parameters.MultiPeriod = 0;

            for (int i = 0; i <= 1; i++)
            {
                for (int j = 0; j <= 8; j++)
                {
                    // In these loops i picks the half and j the phase, unlike the byte loops above
                    // where k picks the half.
                    parameters.PhaseProtRightN[i * 9 + j] = 0;
                    parameters.PhasePassTimeN[i * 9 + j] = 0.0f;
                    parameters.PhaseMaxGreenN[i * 9 + j] = 0.0f;
                    parameters.PhaseMinGreenN[i * 9 + j] = 0.0f;
                    parameters.PhaseYellowN[i * 9 + j] = 0.0f;
                    parameters.PhaseRedClearN[i * 9 + j] = 0.0f;
                    parameters.PhasePedGreenN[i * 9 + j] = 0.0f;
                    parameters.PhaseRecall2MaxN[i * 9 + j] = 0;
                    parameters.PhaseRecall2PedN[i * 9 + j] = 0;
                    parameters.PhaseRecallOnN[i * 9 + j] = 0;
                    parameters.PhaseDualEntryN[i * 9 + j] = 0;
                    parameters.PhaseGapOutN[i * 9 + j] = 0;
                    parameters.PhaseDallasN[i * 9 + j] = 0;
                    parameters.TimerProtPermWithShared[i * 9 + j] = 0;
                    for (int k = 0; k <= 3; k++)
                    {
                        // Index i*36 + j*4 + k visits all 72 entries.
                        parameters.TimerPhaseAssign[i * 9 * 4 + j * 4 + k] = 0;
                    }
                }
            }

            for (int i = 0; i <= 1; i++)
            {
                for (int j = 0; j <= 18; j++)
                {
                    parameters.IntVolumeN[i * 19 + j] = 0.0f;
                    parameters.IntRTORVolumeN[i * 19 + j] = 0.0f;
                    parameters.IntPctHeavyVehN[i * 19 + j] = 0.0f;
                    // One of the few entries that start at 1.0 instead of 0. A movement the reader
                    // leaves untouched keeps this value.
                    parameters.IntLaneUseFactorN[i * 19 + j] = 1.0f; //MR_LaneUtilityExcl
                    parameters.IntPeakHourFactorN[i * 19 + j] = 0.0f;
                    parameters.IntStartUpLostTimeN[i * 19 + j] = 0.0f;
                    parameters.IntEndUseN[i * 19 + j] = 0.0f;
                    parameters.IntPlatoonRatioN[i * 19 + j] = 0.0f;
                    parameters.IntFilterFactorN[i * 19 + j] = 0.0f;
                    parameters.IntPedVolumeN[i * 19 + j] = 0.0f;
                    parameters.IntBikeVolumeN[i * 19 + j] = 0.0f;
                    parameters.IntInitialQueN[i * 19 + j] = 0.0f;
                    parameters.IntSpeedLimitN[i * 19 + j] = 0.0f;
                    parameters.IntSatFlowN[i * 19 + j] = 0.0f;
                    for (int k = 0; k <= 4; k++)
                    {
                        // Count-major order within a half, matching the layout noted at
                        // allocation: k*19 + j, not j*5 + k.
                        parameters.IntMultiPeriodCountN[i * 5 * 19 + k * 19 + j] = 0.0f;
                    }
                    for (int k = 0; k <= 3; k++)
                    {
                        // Movement-major order within a half: j*4 + k.
                        parameters.IntLaneGroupVolumeN[i * 19 * 4 + j * 4 + k] = 0.0f;
                    }
                    for (int k = 0; k <= 99; k++)
                    {
                        // Zeroes IntRightLaneInfluenceN with the 1900-per-half byte layout. Here k
                        // runs over the byte position and j over the movement.
                        parameters.IntRightLaneInfluenceN[i * 19 * 100 + j * 100 + k] = 0;
                    }
                }
            }


             for (int i = 0; i <= 1; i++)
            {
                for (int j = 0; j <= 18; j++)
                {
                    // Geometry inputs for 19 movements per half, all starting at zero.
                    parameters.IntLanesN[i * 19 + j] = 0;
                    parameters.IntReceivedLanesN[i * 19 + j] = 0.0f;
                    parameters.IntBayLengthN[i * 19 + j] = 0.0f;
                    parameters.IntParkingManeuversN[i * 19 + j] = 0.0f;
                    parameters.IntBusStopRateN[i * 19 + j] = 0.0f;
                    parameters.IntDetectorLengthN[i * 19 + j] = 0.0f;
                    parameters.IntOriginalVolumeN[i * 19 + j] = 0.0f;
                    parameters.IntSaturatedCapacityN[i * 19 + j] = 0.0f;
                }
            }

            // Scalar settings are reset one by one. HeavyVehEquivalency, IsActCoord,
            // ActCoordCycleLength and IsIntersectionGeometryInClockwiseOrientation are copied by
            // the write-back but not reset here.
            parameters.AnalysisTime = 0.0f;
            parameters.SatFlowRate = 0.0f;
            parameters.Sneakers = 0.0f;
            parameters.maxIterations = 0;
            parameters.DistBetweenStoredVeh = 0.0f;
            parameters.QueLengthPercent = 0;
            parameters.LeftTurnEquivalency = 0.0f;
            parameters.RightTurnEquivalency = 0.0f;
            parameters.CriticalLeftTurnGap = 0.0f;
            parameters.FollowUpLeftTurnGap_excl = 0.0f;
            parameters.FollowUpLeftTurnGap_shrd = 0.0f;
            parameters.StoredCarLength = 0.0f;
            parameters.StoredTruckLength = 0.0f;
            parameters.PortionPushingButton = 0.0f;
            parameters.DecelRate = 0.0f;
            parameters.AccelRate = 0.0f;
            parameters.StopSpeed = 0.0f;
            parameters.CriticalMergeGap = 0.0f;
            parameters.IterationNbr = 0;

            // Indices 0 to 12 cover all 13 entries of H2N.
            for (int i = 0; i <= 12; i++)
            {
                parameters.H2N[i] = 0;
            }

             // Indices 0 to 8 cover all 9 entries of C2N.
             for (int i = 0; i <= 8; i++)
            {
                parameters.C2N[i] = 0;
            }


             for (int i = 0; i <= 1; i++)
            {
                for (int j = 0; j <= 18; j++)
                {
                    parameters.PhaseIntergreenN[i * 19 + j] = 0.0f;
                    parameters.IntCapacityN[i * 19 + j] = 0.0f;
                    parameters.IntPortionOnGreenN[i * 19 + j] = 0.0f;
                    // The three saturation-flow adjustment factors start at 1.0, like
                    // IntLaneUseFactorN. Intergreen, capacity and portion on green start at 0.
                    parameters.IntPedBikeSatFlowAdjN[i * 19 + j] = 1.0f;
                    parameters.IntParkBusSatFlowAdjN[i * 19 + j] = 1.0f;
                    parameters.IntLaneGradeHVAreaFactorsN[i * 19 + j] = 1.0f;
                }
            }

             for (int i = 0; i <= 1; i++)
            {
                for (int j = 0; j <= 8; j++)
                {
                    parameters.IntApproachDelay[i * 9 + j] = 0.0f;
                    parameters.IntApproachVolume[i * 9 + j] = 0.0f;

                    // Timer results per phase use the same i*9 + j layout as the approach arrays
                    // above.
                    parameters.TimerDuration[i * 9 + j] = 0.0f;
                    parameters.TimerIntergreen[i * 9 + j] = 0.0f;
                    parameters.TimerMaxGreen[i * 9 + j] = 0.0f;
                    parameters.TimerGreenExtension[i * 9 + j] = 0.0f;
                    parameters.TimerProbOfPhaseCall[i * 9 + j] = 0.0f;
                    parameters.TimerProbMaxOut[i * 9 + j] = 0.0f;
                    parameters.TimerPermSatFlow[i * 9 + j] = 0.0f;
                    parameters.TimerGdiffSatFlow[i * 9 + j] = 0.0f;
                    parameters.TimerPermEffGreen[i * 9 + j] = 0.0f;
                    parameters.TimerPermServeTime[i * 9 + j] = 0.0f;
                    parameters.TimerPermL1_LT[i * 9 + j] = 0.0f;
                    parameters.TimerPermEU_LT[i * 9 + j] = 0.0f;
                    parameters.TimerPermQueServeTime[i * 9 + j] = 0.0f;
                    parameters.TimerTimeToFirstBlk[i * 9 + j] = 0.0f;
                    parameters.TimerQueServeTimeBeforeBlk[i * 9 + j] = 0.0f;
                    parameters.TimerPortionLeftsInsideLane[i * 9 + j] = 0.0f;
                    parameters.TimerPortionRightsOutsideLane[i * 9 + j] = 0.0f;
                    parameters.TimerMaxAllowHdwy[i * 9 + j] = 0.0f;
                    parameters.TimerProtRTSatFlow[i * 9 + j] = 0.0f;
                    parameters.TimerProtRTEffGreen[i * 9 + j] = 0.0f;
                    parameters.caseNo[i * 9 + j] = 0.0f;
                    parameters.TimerSharedSatFlowS_in[i * 9 + j] = 0.0f;
                    parameters.TimerSharedSatFlowS_out[i * 9 + j] = 0.0f;
                    parameters.TimerSharedSatFlowS_in_prot[i * 9 + j] = 0.0f;
                }

            }

            for (int i = 0; i <= 1; i++)
            {
                for (int j = 0; j <= 8; j++)
                {
                    for (int k = 0; k <= 3; k++)
                    {
                        // Each per-group result table has its 72 entries zeroed at index i*36 +
                        // j*4 + k.
                        parameters.TimerMvmtSatFlow[i * 9 * 4 + j * 4 + k] = 0.0f;
                        parameters.TimerQueServeTime[i * 9 * 4 + j * 4 + k] = 0.0f;
                        parameters.TimerQueClearTime[i * 9 * 4 + j * 4 + k] = 0.0f;
                        parameters.TimerGroupInitialQue[i * 9 * 4 + j * 4 + k] = 0.0f;
                        parameters.TimerGroupFilterFactor[i * 9 * 4 + j * 4 + k] = 0.0f;
                        parameters.TimerGroupCapacity[i * 9 * 4 + j * 4 + k] = 0.0f;
                        parameters.TimerGroupAvailCapacity[i * 9 * 4 + j * 4 + k] = 0.0f;
                        parameters.TimerGroupUniformDelay[i * 9 * 4 + j * 4 + k] = 0.0f;
                        parameters.TimerGroupIncDelay[i * 9 * 4 + j * 4 + k] = 0.0f;
                        parameters.TimerGroupD3Delay[i * 9 * 4 + j * 4 + k] = 0.0f;
                        parameters.TimerGroupSatFlow[i * 9 * 4 + j * 4 + k] = 0.0f;
                        parameters.TimerGroupLanes[i * 9 * 4 + j * 4 + k] = 0;
                        parameters.TimerGroupVolume[i * 9 * 4 + j * 4 + k] = 0.0f;
                        parameters.TimerGroupUniformQueue[i * 9 * 4 + j * 4 + k] = 0.0f;
                        parameters.TimerGroupIncQueue[i * 9 * 4 + j * 4 + k] = 0.0f;
                        parameters.TimerGroupQ3Queue[i * 9 * 4 + j * 4 + k] = 0.0f;
                        parameters.TimerGroupSaturatedDelay[i * 9 * 4 + j * 4 + k] = 0.0f;
                        parameters.TimerGroupSaturatedQueue[i * 9 * 4 + j * 4 + k] = 0.0f;
                        parameters.TimerGroupSaturatedCapacity[i * 9 * 4 + j * 4 + k] = 0.0f;
                        parameters.TimerGroupFinalQue[i * 9 * 4 + j * 4 + k] = 0.0f;
                        parameters.TimerGroupQueClearTime[i * 9 * 4 + j * 4 + k] = 0.0f;
                        parameters.TimerGroupStorageRatio[i * 9 * 4 + j * 4 + k] = 0.0f;
                        parameters.TimerGroupQueFactor[i * 9 * 4 + j * 4 + k] = 0.0f;
                    }

                }

                // CycleLength is zeroed inside the outer loop, once for each half.
                parameters.CycleLength[i] = 0.0f;
                
            }
          


            return err;
        }


        /// <summary>
        /// Replaces the node's mHCM2010 object with a new one and copies approaches, text slots and
        /// numeric results into it. It converts 100-byte slots to strings with
        /// DelphiFunctions.SbyteArrayToString. The parameters ref was taken from the previous
        /// mHCM2010 before the swap, so every read below comes from that earlier object's block.
        /// Second-half entries go to the [1, ...] slot of the node's arrays, and first-half entries
        /// are not copied except RefPhase[0]. Returns empty on success or the preset error text.
        /// </summary>
        private string PopulateValuesBackIntoSynchro(SynNodeSUnit.TSSignal currentNode, ref HCM2010.T_HCM_SIGNAL_IN parameters)
        {
            // err starts as the failure text and is cleared only at the end, so any early return
            // reports failure.
            string err = "ERROR in writing HCM 2010 results back.";
            // A null node returns the failure text before anything on it is changed.
            if (currentNode == null) return err;


            // each of these requires lots of conversions

            currentNode.mHCM2010 = null;
            // Nulling and then constructing drops the old object from the node. The new object's
            // tables are filled only by the copies below, and its parameters field is not assigned
            // in this method.
            currentNode.mHCM2010 = new HCM2010.SIM_HCM2010();
            // Approaches 1 to 4 come from the static HCM2010_localApproaches, in the same unit
            // whose lane-group statics PerformComputation restores.
            for (int i = 1; i <= 4; i++)
                currentNode.mHCM2010.mColumnApproach[i] = HCM2010SignalSupportUnit.HCM2010_localApproaches[i];


            //---------------------
            currentNode.mHCM2010.AreaType = DelphiFunctions.SbyteArrayToString(parameters.AreaType, 100, 100);
            // Offset 100, length 100: only the second slot of the 200-byte array becomes a string,
            // as for AreaType above.
            currentNode.mHCM2010.Phase2Direction = DelphiFunctions.SbyteArrayToString(parameters.Phase2Direction, 100, 100);

            for (int i = 0; i <= 8; i++)
            {
                // Offset 900 + i*100 picks phase i in the second half, so phase 5 reads bytes 1400
                // to 1499.
                currentNode.mHCM2010.PhaseMovementN[1, i] = DelphiFunctions.SbyteArrayToString(parameters.PhaseMovementN, 9 * 100 + i * 100, 100);
                currentNode.mHCM2010.PhaseSequenceN[1, i] = DelphiFunctions.SbyteArrayToString(parameters.PhaseSequenceN, 9 * 100 + i * 100, 100);
                currentNode.mHCM2010.PhaseLeftModeN[1, i] = DelphiFunctions.SbyteArrayToString(parameters.PhaseLeftModeN, 9 * 100 + i * 100, 100);
                // Per-phase ints are read at 9 + i, the second-half entry.
                currentNode.mHCM2010.PhaseProtRightN[1, i] = parameters.PhaseProtRightN[9 + i];
            }


             for (int i = 0; i <= 8; i++)
            {
                // Each timing and recall value of phase i uses the same 9 + i offset.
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
                currentNode.mHCM2010.TimerProtPermWithShared[1, i] = parameters.TimerProtPermWithShared[9 + i];
                for (int j = 0; j <= 3; j++)
                {
                    // 36 + i*4 + j is the second-half assignment slot, so phase 2, slot 1 is index
                    // 45.
                    currentNode.mHCM2010.TimerPhaseAssign[1, i, j] = parameters.TimerPhaseAssign[36 + i * 4 + j];
                }
            }

             for (int i = 0; i <= 18; i++)
            {

                // Per-movement values come from 19 + i, so movement 18 reads index 37, the last of
                // 38.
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
                // Movement i of the second half starts at byte 1900 + i*100, so movement 18 reads
                // bytes 3700 to 3799.
                currentNode.mHCM2010.IntRightLaneInfluenceN[1, i] = DelphiFunctions.SbyteArrayToString(parameters.IntRightLaneInfluenceN, 19 * 100 + i * 100, 100);
                currentNode.mHCM2010.IntInitialQueN[1, i] = parameters.IntInitialQueN[19 + i];
                currentNode.mHCM2010.IntSpeedLimitN[1, i] = parameters.IntSpeedLimitN[19 + i];
                currentNode.mHCM2010.IntSatFlowN[1, i] = parameters.IntSatFlowN[19 + i];
                for (int j = 0; j <= 4; j++)
                {
                    // Undoes the count-major layout: count j of movement i is at 95 + j*19 + i and
                    // is stored as [1, j, i].
                    currentNode.mHCM2010.IntMultiPeriodCountN[1, j, i] = parameters.IntMultiPeriodCountN[5 * 19 + j * 19 + i];
                }
                // Lane-group use text per movement is read with the same 1900 + i*100 offset as
                // the right-lane influence above.
                currentNode.mHCM2010.IntLaneGroupVolumeUseN[1, i] = DelphiFunctions.SbyteArrayToString(parameters.IntLaneGroupVolumeUseN, 19 * 100 + i * 100, 100);
            }


            //from MRElements
            for (int i = 0; i <= 18; i++)
            {
                for (int j = 0; j <= 3; j++)
                {
                    // Movement-major source index 76 + i*4 + j, so movement 1, group 2 reads index
                    // 82.
                    currentNode.mHCM2010.IntLaneGroupVolumeN[1, i, j] = parameters.IntLaneGroupVolumeN[4 * 19 + i * 4 + j];
                }
            }

            // from MR Elements
            for (int i = 0; i <= 18; i++)
            {
                // Lane counts and geometry follow the same 19 + i rule as the volumes.
                currentNode.mHCM2010.IntLanesN[1, i] = parameters.IntLanesN[19 + i];
                // The two byte tables in this loop use the 1900 + i*100 slot offset.
                currentNode.mHCM2010.IntLaneAssignN[1, i] = DelphiFunctions.SbyteArrayToString(parameters.IntLaneAssignN, 19 * 100 + i * 100, 100);
                currentNode.mHCM2010.IntReceivedLanesN[1, i] = parameters.IntReceivedLanesN[19 + i];
                currentNode.mHCM2010.IntBayLengthN[1, i] = parameters.IntBayLengthN[19 + i];
                currentNode.mHCM2010.IntParkingPresenceN[1, i] = DelphiFunctions.SbyteArrayToString(parameters.IntParkingPresenceN, 19 * 100 + i * 100, 100);
                currentNode.mHCM2010.IntParkingManeuversN[1, i] = parameters.IntParkingManeuversN[19 + i];
                currentNode.mHCM2010.IntBusStopRateN[1, i] = parameters.IntBusStopRateN[19 + i];
                currentNode.mHCM2010.IntDetectorLengthN[1, i] = parameters.IntDetectorLengthN[19 + i];
            }



            // Scalar settings have no halves and are copied as single values.
            currentNode.mHCM2010.AnalysisTime = parameters.AnalysisTime;
            currentNode.mHCM2010.SatFlowRate = parameters.SatFlowRate;
            currentNode.mHCM2010.Sneakers = parameters.Sneakers;
            currentNode.mHCM2010.maxIterations = parameters.maxIterations;
            currentNode.mHCM2010.DistBetweenStoredVeh = parameters.DistBetweenStoredVeh;
            currentNode.mHCM2010.QueLengthPercent = parameters.QueLengthPercent;
            currentNode.mHCM2010.LeftTurnEquivalency = parameters.LeftTurnEquivalency;
            currentNode.mHCM2010.RightTurnEquivalency = parameters.RightTurnEquivalency;
            // ClearContent does not reset this field, so its value is whatever the block held
            // after reading and computing.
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




            for (int i = 0; i <= 18; i++)
            {
                // Intergreen, capacity, adjustment factors and the original and saturated values
                // per movement are read at 19 + i.
                currentNode.mHCM2010.PhaseIntergreenN[1, i] = parameters.PhaseIntergreenN[19 + i];
                currentNode.mHCM2010.IntCapacityN[1, i] = parameters.IntCapacityN[19 + i];
                currentNode.mHCM2010.IntPortionOnGreenN[1, i] = parameters.IntPortionOnGreenN[19 + i];
                currentNode.mHCM2010.IntPedBikeSatFlowAdjN[1, i] = parameters.IntPedBikeSatFlowAdjN[19 + i];
                currentNode.mHCM2010.IntParkBusSatFlowAdjN[1, i] = parameters.IntParkBusSatFlowAdjN[19 + i];
                currentNode.mHCM2010.IntLaneGradeHVAreaFactorsN[1, i] = parameters.IntLaneGradeHVAreaFactorsN[19 + i];
                currentNode.mHCM2010.IntOriginalVolumeN[1, i] = parameters.IntOriginalVolumeN[19 + i];
                currentNode.mHCM2010.IntSaturatedCapacityN[1, i] = parameters.IntSaturatedCapacityN[19 + i];
            }



             for (int i = 0; i <= 8; i++)
            {
                // Approach delay and volume for index i are read at 9 + i.
                currentNode.mHCM2010.IntApproachDelay[1, i] = parameters.IntApproachDelay[9 + i];
                currentNode.mHCM2010.IntApproachVolume[1, i] = parameters.IntApproachVolume[9 + i];
            }


            for (int i = 0; i <= 8; i++)
            {

                // Timer durations, extensions and probabilities per phase come from the second
                // half.
                currentNode.mHCM2010.TimerDuration[1, i] = parameters.TimerDuration[9 + i];
                currentNode.mHCM2010.TimerIntergreen[1, i] = parameters.TimerIntergreen[9 + i];
                currentNode.mHCM2010.TimerMaxGreen[1, i] = parameters.TimerMaxGreen[9 + i];
                currentNode.mHCM2010.TimerGreenExtension[1, i] = parameters.TimerGreenExtension[9 + i];
                currentNode.mHCM2010.TimerProbOfPhaseCall[1, i] = parameters.TimerProbOfPhaseCall[9 + i];
                currentNode.mHCM2010.TimerProbMaxOut[1, i] = parameters.TimerProbMaxOut[9 + i];
            }




            for (int i = 0; i <= 8; i ++)
            {
                // Permitted-movement, blocking and protected-right results per phase are all read
                // at 9 + i.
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



            for (int i = 0; i <= 8; i++)
            {
                for (int j = 0; j <= 3; j++)
                {
                    // Per-group saturation flow is read at 36 + i*4 + j.
                    currentNode.mHCM2010.TimerMvmtSatFlow[1, i, j] = parameters.TimerMvmtSatFlow[36 + i * 4 + j];
                }
            }


            for (int i = 0; i <= 8; i++)
            {
                for (int j = 0; j <= 3; j++)
                {
                    // The per-group queue, capacity, delay and lane results all share the 36 + i*4
                    // + j index.
                    currentNode.mHCM2010.TimerQueServeTime[1, i, j] = parameters.TimerQueServeTime[36 + i * 4 + j];
                    currentNode.mHCM2010.TimerQueClearTime[1, i, j] = parameters.TimerQueClearTime[36 + i * 4 + j];
                    currentNode.mHCM2010.TimerGroupInitialQue[1, i, j] = parameters.TimerGroupInitialQue[36 + i * 4 + j];
                    currentNode.mHCM2010.TimerGroupFilterFactor[1, i, j] = parameters.TimerGroupFilterFactor[36 + i * 4 + j];
                    currentNode.mHCM2010.TimerGroupCapacity[1, i, j] = parameters.TimerGroupCapacity[36 + i * 4 + j];
                    currentNode.mHCM2010.TimerGroupAvailCapacity[1, i, j] = parameters.TimerGroupAvailCapacity[36 + i * 4 + j];
                    currentNode.mHCM2010.TimerGroupUniformDelay[1, i, j] = parameters.TimerGroupUniformDelay[36 + i * 4 + j];
                    currentNode.mHCM2010.TimerGroupIncDelay[1, i, j] = parameters.TimerGroupIncDelay[36 + i * 4 + j];
                    currentNode.mHCM2010.TimerGroupD3Delay[1, i, j] = parameters.TimerGroupD3Delay[36 + i * 4 + j];
                    currentNode.mHCM2010.TimerGroupSatFlow[1, i, j] = parameters.TimerGroupSatFlow[36 + i * 4 + j];
                    currentNode.mHCM2010.TimerGroupLanes[1, i, j] = parameters.TimerGroupLanes[36 + i * 4 + j];
                    // The byte table is read at 3600 + i*400 + j*100, so phase 8, group 3 ends at
                    // byte 7199, the last of 7200.
                    currentNode.mHCM2010.TimerGroupAssignedLanes[1, i, j] = DelphiFunctions.SbyteArrayToString(parameters.TimerGroupAssignedLanes, 3600 + i * 4 * 100 + j * 100, 100);
                    currentNode.mHCM2010.TimerGroupVolume[1, i, j] = parameters.TimerGroupVolume[36 + i * 4 + j];
                    currentNode.mHCM2010.TimerGroupUniformQueue[1, i, j] = parameters.TimerGroupUniformQueue[36 + i * 4 + j];
                    currentNode.mHCM2010.TimerGroupIncQueue[1, i, j] = parameters.TimerGroupIncQueue[36 + i * 4 + j];
                    currentNode.mHCM2010.TimerGroupQ3Queue[1, i, j] = parameters.TimerGroupQ3Queue[36 + i * 4 + j];
                    currentNode.mHCM2010.TimerGroupSaturatedDelay[1, i, j] = parameters.TimerGroupSaturatedDelay[36 + i * 4 + j];
                    currentNode.mHCM2010.TimerGroupSaturatedQueue[1, i, j] = parameters.TimerGroupSaturatedQueue[36 + i * 4 + j];
                    currentNode.mHCM2010.TimerGroupSaturatedCapacity[1, i, j] = parameters.TimerGroupSaturatedCapacity[36 + i * 4 + j];
                    currentNode.mHCM2010.TimerGroupFinalQue[1, i, j] = parameters.TimerGroupFinalQue[36 + i * 4 + j];
                    currentNode.mHCM2010.TimerGroupQueClearTime[1, i, j] = parameters.TimerGroupQueClearTime[36 + i * 4 + j];
                    currentNode.mHCM2010.TimerGroupStorageRatio[1, i, j] = parameters.TimerGroupStorageRatio[36 + i * 4 + j];
                    currentNode.mHCM2010.TimerGroupQueFactor[1, i, j] = parameters.TimerGroupQueFactor[36 + i * 4 + j];
                }
                // caseNo uses the per-phase 9 + i index and is copied once per phase, outside the
                // group loop.
                currentNode.mHCM2010.caseNo[1, i] = parameters.caseNo[9 + i];
            }

            // Only the second-half cycle length is copied. CycleLength[0] of the new object is not
            // set in this method.
            currentNode.mHCM2010.CycleLength[1] = parameters.CycleLength[1];

            // These coordination fields, like the geometry flag below, are not reset by
            // ClearContent.
            currentNode.mHCM2010.IsActCoord = parameters.IsActCoord;
            currentNode.mHCM2010.ActCoordCycleLength = parameters.ActCoordCycleLength;

            // Unlike the other tables, both entries of RefPhase are copied.
            currentNode.mHCM2010.RefPhase[0] = parameters.RefPhase[0];
            currentNode.mHCM2010.RefPhase[1] = parameters.RefPhase[1];

            currentNode.mHCM2010.IsIntersectionGeometryInClockwiseOrientation = parameters.IsIntersectionGeometryInClockwiseOrientation;

            // err is cleared only after every copy is done, which marks the write-back as
            // successful.
            err = string.Empty;

            return err;

            } 



    }

}
