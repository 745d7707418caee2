/*
 * Caps movement volumes at capacity and carries what discharges along the arterial. It also builds
 * per-phase arrival and calling-flow terms for one intersection, and resets the shared result
 * arrays. VolumeCheck runs a forward pass and then a backward pass over the node-indexed arrays
 * IntVolumeN, IntUnsigVolumeN, IntRTORVolumeN and AcPtVolumeH. Each pass rescales the entry
 * volumes at the next node so they sum to what the previous node can discharge. VolumeComputations
 * reads IntVolumeN, so its calling flows reflect any rescaling VolumeCheck has already applied.
 * ClearVariables writes neutral values into the shared arrays, 0 for most and 1 for multiplicative
 * factors.
 */
using System;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace HCM7thLib
{
    public partial class HCM : GlobalConstants
    {
        public void VolumeCheck()
        {
            int I;
            int J;
            // K starts at 0 only for definite assignment; each inner pass sets it from J before it
            // is used.
            int K = 0;
            if ( NbrSegments != 0 )
            {
                float SegDischargeVol; // sum of (discharge) volumes for all movements approaching the node at end of subsegment I,
                                       // volume remaining in the queue dissipates after potential exit from discharge lanes
                float HContinue; // reverse traffic distribution factor for synchronized phase of next segment
                // Sum of the volumes about to be rescaled at one cross section, used as the
                // HContinue divisor; each rescale is skipped when it is not positive, so a zero
                // total never divides.
                float TotVolXsect;
                // The bound is copied once, so the forward pass runs exactly NbrSegments
                // iterations.
                int NbrSegments_ = NbrSegments;
                for ( I = 1; I <= NbrSegments_; I++ )
                {
                    SegDischargeVol = 0f;
                    J = 1;
                    // J = 1..3 selects movements 2, 7 and 18. Each adds its volume capped at
                    // capacity (volume 800 with capacity 700 adds 700) plus its unsignalized
                    // volume.
                    do
                    {
                        if ( J == 1 )
                            K = 2;
                        if ( J == 2 )
                            K = 7;
                        if ( J == 3 )
                            K = 18;
                        IntDischargeVolumeN[I, K] = IntVolumeN[I, K];
                        if ( IntCapacityN[I, K] < IntVolumeN[I, K] )
                            IntDischargeVolumeN[I, K] = IntCapacityN[I, K];
                        SegDischargeVol = SegDischargeVol + IntDischargeVolumeN[I, K] + IntUnsigVolumeN[I, K];
                        J = J + 1;
                    }
                    while ( J <= 3 );
                    // Right-turn-on-red volume is added only for movement 18, once, after the
                    // three capped movements.
                    SegDischargeVol = SegDischargeVol + IntRTORVolumeN[I, 18];
                    J = 1;
                    // Runs a single time with J = 1, because the loop condition fails once J
                    // reaches 2.
                    do
                    {
                        TotVolXsect = AcPtVolumeH[I, J, 1] + AcPtVolumeH[I, J, 2] + AcPtVolumeH[I, J, 3];
                        if ( TotVolXsect > 0f )
                        {
                            // Example: a discharge of 850 against entries summing to 1000 gives
                            // 0.85, so the three entries become 85% of their values and now sum to
                            // exactly 850.
                            HContinue = SegDischargeVol / TotVolXsect;
                            AcPtVolumeH[I, J, 1] = AcPtVolumeH[I, J, 1] * HContinue;
                            AcPtVolumeH[I, J, 2] = AcPtVolumeH[I, J, 2] * HContinue;
                            AcPtVolumeH[I, J, 3] = AcPtVolumeH[I, J, 3] * HContinue;
                        }

                        HContinue = SegDischargeVol - AcPtVolumeH[I, J, 1] - AcPtVolumeH[I, J, 3]; // volume remaining in lane 2 after exit to upstream lanes
                        // After the rescale the three entries sum to the discharge, so with
                        // non-negative entries this remainder equals entry 2. If the total was
                        // zero nothing was scaled and the whole discharge carries on; a negative
                        // remainder is floored to zero.
                        if ( HContinue < 0.0 )
                            HContinue = 0f;
                        SegDischargeVol = HContinue + AcPtVolumeH[I, J, 10] + AcPtVolumeH[I, J, 9]; // add oncoming left-turns from the downstream direction

                        J = J + 1;
                    }
                    while ( J <= 1 );

                    TotVolXsect = IntVolumeN[I + 1, 5] + IntVolumeN[I + 1, 2] + IntVolumeN[I + 1, 12]; // volume entering upstream subsegment I
                    TotVolXsect = TotVolXsect + IntUnsigVolumeN[I + 1, 5] + IntUnsigVolumeN[I + 1, 2] + IntUnsigVolumeN[I + 1, 12] + IntRTORVolumeN[I + 1, 12];  
                    // Movements 5, 2 and 12 at node I+1, including their unsignalized parts and
                    // the right-turn-on-red volume of 12, share one ratio, so their combined total
                    // becomes SegDischargeVol. Node I+1's movement 2 then enters the next
                    // iteration's discharge sum.
                    if ( TotVolXsect > 0f )
                    {
                        HContinue = SegDischargeVol / TotVolXsect;
                        IntVolumeN[I + 1, 5] = IntVolumeN[I + 1, 5] * HContinue;
                        IntVolumeN[I + 1, 2] = IntVolumeN[I + 1, 2] * HContinue;
                        IntVolumeN[I + 1, 12] = IntVolumeN[I + 1, 12] * HContinue;
                        IntUnsigVolumeN[I + 1, 5] = IntUnsigVolumeN[I + 1, 5] * HContinue;
                        IntUnsigVolumeN[I + 1, 2] = IntUnsigVolumeN[I + 1, 2] * HContinue;
                        IntUnsigVolumeN[I + 1, 12] = IntUnsigVolumeN[I + 1, 12] * HContinue;
                        IntRTORVolumeN[I + 1, 12] = IntRTORVolumeN[I + 1, 12] * HContinue;
                    }
                }

                // The backward pass runs from the last segment down to 1. It uses the forward-pass
                // results, because movements such as 2 and 12 at each node may already have been
                // rescaled.
                I = NbrSegments;
                while ( I >= 1 )
                {
                    SegDischargeVol = 0f;
                    J = 1;
                    do
                    {
                        if ( J == 1 )
                            K = 3;
                        if ( J == 2 )
                            K = 6;
                        if ( J == 3 )
                            K = 14;
                        // The mirror of the forward step: movements 3, 6 and 14 at node I+1 are
                        // each capped at capacity and summed with their unsignalized volumes.
                        IntDischargeVolumeN[I + 1, K] = IntVolumeN[I + 1, K];
                        if ( IntCapacityN[I + 1, K] < IntVolumeN[I + 1, K] )
                            IntDischargeVolumeN[I + 1, K] = IntCapacityN[I + 1, K];
                        SegDischargeVol = SegDischargeVol + IntDischargeVolumeN[I + 1, K] + IntUnsigVolumeN[I + 1, K];
                        J = J + 1;
                    }
                    while ( J <= 3 );
                    SegDischargeVol = SegDischargeVol + IntRTORVolumeN[I + 1, 14];
                    J = 1;
                    // Also runs once with J = 1, since J drops to 0 after the first pass.
                    do
                    {
                        // Entries 4, 5 and 6 play the role that entries 1 to 3 play in the forward
                        // pass and are scaled to the discharge in the same way.
                        TotVolXsect = AcPtVolumeH[I, J, 4] + AcPtVolumeH[I, J, 5] + AcPtVolumeH[I, J, 6];
                        if ( TotVolXsect > 0f )
                        {
                            HContinue = SegDischargeVol / TotVolXsect;
                            AcPtVolumeH[I, J, 4] = AcPtVolumeH[I, J, 4] * HContinue;
                            AcPtVolumeH[I, J, 5] = AcPtVolumeH[I, J, 5] * HContinue;
                            AcPtVolumeH[I, J, 6] = AcPtVolumeH[I, J, 6] * HContinue;
                        }

                        // With the three entries summing to the discharge, this leaves entry 5's
                        // volume, floored at zero.
                        HContinue = SegDischargeVol - AcPtVolumeH[I, J, 4] - AcPtVolumeH[I, J, 6];
                        if ( HContinue < 0.0 )
                            HContinue = 0f;
                        // Entries 12 and 7 are added to the remainder here, as entries 10 and 9
                        // are in the forward pass.
                        SegDischargeVol = HContinue + AcPtVolumeH[I, J, 12] + AcPtVolumeH[I, J, 7];

                        J = J - 1;
                    }
                    while ( J >= 1 );

                    TotVolXsect = IntVolumeN[I, 1] + IntVolumeN[I, 6] + IntVolumeN[I, 16];
                    TotVolXsect = TotVolXsect + IntUnsigVolumeN[I, 1] + IntUnsigVolumeN[I, 6] + IntUnsigVolumeN[I, 16] + IntRTORVolumeN[I, 16];
                    if ( TotVolXsect > 0f )
                    {
                        HContinue = SegDischargeVol / TotVolXsect;
                        IntVolumeN[I, 1] = IntVolumeN[I, 1] * HContinue;
                        IntVolumeN[I, 6] = IntVolumeN[I, 6] * HContinue;
                        IntVolumeN[I, 16] = IntVolumeN[I, 16] * HContinue;
                        IntUnsigVolumeN[I, 1] = IntUnsigVolumeN[I, 1] * HContinue;
                        IntUnsigVolumeN[I, 6] = IntUnsigVolumeN[I, 6] * HContinue;
                        IntUnsigVolumeN[I, 16] = IntUnsigVolumeN[I, 16] * HContinue;
                        IntRTORVolumeN[I, 16] = IntRTORVolumeN[I, 16] * HContinue;
                    }

                    I = I - 1;
                }
            }
        }

        public void VolumeComputations(ref int I, float[,] PortionFree, float[,] UnbunchedFlow, float[,] Delta, float[] CallingFlow, float[,] PhaseFlowRate)
        {
            int J;
            int K;
            int OppPhase = 0;
            // Local copies of the group volumes and lane counts for this intersection, indexed
            // like the output arrays.
            var GrpVol = new float[9, 4];
            var GrpLanes = new int[9, 4];
            var TotalCallingVol = new float[9]; // volume on the calling movements for each phase
            var ClearTime = new float[9, 4]; // time to clear the group: right turn on red or protected right turn

            // Everything, including row 0 and column 0, starts at zero, so groups without volume
            // and unused slots read 0 afterwards.
            for ( J = 0; J <= 8; J++ )
            {
                for ( K = 0; K <= 3; K++ )
                {
                    PortionFree[J, K] = 0f;
                    UnbunchedFlow[J, K] = 0f;
                    Delta[J, K] = 0f;
                    PhaseFlowRate[J, K] = 0f;
                    ClearTime[J, K] = 0f;
                }

                CallingFlow[J] = 0f;
                TotalCallingVol[J] = 0f;
            }
            for ( J = 1; J <= 8; J++ )
            {
                for ( K = 1; K <= 3; K++ )
                {
                    GrpVol[J, K] = TimerGroupVolume[I, J, K];
                    GrpLanes[J, K] = TimerGroupLanes[I, J, K];
                }
            }

            for ( J = 1; J <= 8; J++ )
            {
                for ( K = 1; K <= 3; K++ )
                {
                    // Groups with zero or negative volume are skipped and keep their zeroed terms.
                    if ( GrpVol[J, K] > 0f )
                    {
                        // The group's lane count picks Delta and ClearTime; one lane uses
                        // RightTurnClearanceTime, while two or more lanes use fixed values.
                        if ( GrpLanes[J, K] == 1 )
                        {
                            Delta[J, K] = 1.5f;  // one right turn on red after each cycle
                            ClearTime[J, K] = RightTurnClearanceTime;
                        }
                        else if ( GrpLanes[J, K] == 2 )
                        {
                            Delta[J, K] = 0.5f;  // one right turn on red after half of cycle for dual right turns
                            ClearTime[J, K] = 0.5f;       // protected right clears during last half of ped signal
                        }
                        else if ( GrpLanes[J, K] > 2 )
                        {
                            Delta[J, K] = 0.5f; // one right turn on red after half of cycle for trip right turns
                            ClearTime[J, K] = 0.8f;       // more than one protected lane
                        }
                        else
                        {
                            // With no lanes both terms are zero, so PortionFree is exp(0) = 1 and
                            // the unbunched flow equals the plain flow rate.
                            Delta[J, K] = 0f;
                            ClearTime[J, K] = 0f;
                        }
                        // Example, two lanes at 720 veh/h: 0.5 * 0.5 * 720 / 3600 = 0.05, so
                        // PortionFree = exp(-0.05), about 0.951.
                        PortionFree[J, K] = (float)Math.Exp(-1.0 * ClearTime[J, K] * Delta[J, K] * GrpVol[J, K] / 3600.0);
                        // Denominator of the unbunched flow; for the same group it is 1 - 0.5 *
                        // 720 / 3600 = 0.9, giving 0.951 * 0.2 / 0.9, about 0.211.
                        float xxx = (float)(1.0 - Delta[J, K] * GrpVol[J, K] / 3600.0);
                        if ( xxx > 0.0 )
                        {
                            UnbunchedFlow[J, K] = (float)(PortionFree[J, K] * GrpVol[J, K] / 3600.0 / xxx);
                        }
                        else
                        {
                            // When Delta * volume reaches 3600 (for example one lane at 2400 or
                            // more with Delta 1.5), 99 is stored in place of a division by zero or
                            // a negative number.
                            UnbunchedFlow[J, K] = 99f;
                        }

                        // The same volume divided by 3600, unadjusted by any bunching term.
                        PhaseFlowRate[J, K] = (float)(GrpVol[J, K] / 3600.0);
                    }
                }
            }

            for ( J = 1; J <= 8; J++ )
            {
                // Slot 0 of TimerPhaseAssign selects the PhaseGapOutN flag. Because the test uses
                // a non-short-circuit &, this index is read for every phase, not only the even
                // ones.
                int LagPhase = TimerPhaseAssign[I, J, 0];

                // Even phases pair as 2 with 6 and 4 with 8. For odd J, OppPhase keeps its last
                // value, but the even-phase test below keeps it from being used.
                if ( J == 2 )
                    OppPhase = 6;
                if ( J == 4 )
                    OppPhase = 8;
                if ( J == 6 )
                    OppPhase = 2;
                if ( J == 8 )
                    OppPhase = 4;

                // The aggregate column starts at neutral values: 1 for the PortionFree product and
                // 0 for the sums.
                Delta[J, 0] = 0f;
                PortionFree[J, 0] = 1f;
                UnbunchedFlow[J, 0] = 0f;
                PhaseFlowRate[J, 0] = 0f;

                for ( K = 1; K <= 3; K++ )
                {
                    if ( GrpVol[J, K] > 0f )
                    {
                        Delta[J, 0] += Delta[J, K] * UnbunchedFlow[J, K]; // delta= delta(a,b,c) * unbunched(a1,b1,c1)/totalEffFlow...
                        PortionFree[J, 0] = PortionFree[J, 0] * PortionFree[J, K]; // assume exponential model is good to compute PortionFree(J)

                        UnbunchedFlow[J, 0] = UnbunchedFlow[J, 0] + UnbunchedFlow[J, K]; // sum of left + thru + right unbunched flow fractions
                        PhaseFlowRate[J, 0] = PhaseFlowRate[J, 0] + PhaseFlowRate[J, K]; // sum of left + thru + right phase flow rates

                    }
                }
                // For an even phase whose flag is 1, the opposing phase's groups join the
                // aggregate. Their columns 1..3 are already final, because the group loop finished
                // all phases first and this loop writes only column 0.
                if ( PhaseGapOutN[I, LagPhase] == 1 & ( J == 2 | J == 4 | J == 6 | J == 8 ) )
                {
                    for ( K = 1; K <= 3; K++ )
                    {
                        if ( GrpVol[OppPhase, K] > 0f )
                        {
                            Delta[J, 0] = Delta[J, 0] + Delta[OppPhase, K] * UnbunchedFlow[OppPhase, K];
                            PortionFree[J, 0] = PortionFree[J, 0] * PortionFree[OppPhase, K];

                            UnbunchedFlow[J, 0] = UnbunchedFlow[J, 0] + UnbunchedFlow[OppPhase, K];
                            PhaseFlowRate[J, 0] = PhaseFlowRate[J, 0] + PhaseFlowRate[OppPhase, K];
                        }
                    }
                }
                // Dividing the flow-weighted sum by the total unbunched flow gives a weighted
                // mean. Delta 1.5 at 0.1 and 0.5 at 0.3 give (0.15 + 0.15) / 0.4 = 0.75. With zero
                // total flow, Delta stays 0.
                if ( UnbunchedFlow[J, 0] > 0f )
                {
                    Delta[J, 0] /= UnbunchedFlow[J, 0];
                }
            }

            for ( J = 1; J <= 8; J++ )

            {
                // Slots 1 to 3 hold movement numbers that index IntVolumeN, and 0 marks an empty
                // slot.
                int Ph1 = TimerPhaseAssign[I, J, 1];
                int Ph2 = TimerPhaseAssign[I, J, 2];
                int Ph3 = TimerPhaseAssign[I, J, 3];

                // Only three slot patterns are summed: Ph1 alone, Ph2 with Ph3, or all three. Any
                // other pattern leaves the phase's calling volume at 0.
                if ( Ph1 > 0 & Ph2 == 0 & Ph3 == 0 )
                {
                    TotalCallingVol[J] = IntVolumeN[I, Ph1];
                }
                else if ( Ph1 == 0 & Ph2 > 0 & Ph3 > 0 )
                {
                    TotalCallingVol[J] = IntVolumeN[I, Ph2] + IntVolumeN[I, Ph3];
                }
                else if ( Ph1 > 0 & Ph2 > 0 & Ph3 > 0 )
                {
                    TotalCallingVol[J] = IntVolumeN[I, Ph1] + IntVolumeN[I, Ph2] + IntVolumeN[I, Ph3];
                }
            }
            for ( J = 1; J <= 8; J++ )
            {
                // LagPhase selects the PhaseDualEntryN flag. OppPhase maps 1 and 2 to 6, 3 and 4
                // to 8, 5 and 6 to 2, and 7 and 8 to 4, so OppPhase - 1 gives 5, 7, 1 or 3.
                int LagPhase = TimerPhaseAssign[I, J, 0];
                // if there is a lagging phase that moves with this phase as a compton, 
                // the calling flow is the movements serverd in both phases.

                if ( J == 1 )
                    OppPhase = 6;
                if ( J == 2 )
                    OppPhase = 6;
                if ( J == 3 )
                    OppPhase = 8;
                if ( J == 4 )
                    OppPhase = 8;
                if ( J == 5 )
                    OppPhase = 2;
                if ( J == 6 )
                    OppPhase = 2;
                if ( J == 7 )
                    OppPhase = 4;
                if ( J == 8 )
                    OppPhase = 4;

                if ( PhaseDualEntryN[I, LagPhase] == 1 )
                {
                    // Example, J = 2 with calling volumes 900, 800 for phase 6 and 100 for phase
                    // 5: the sum is 1800, which becomes 0.5 after the division below.
                    CallingFlow[J] = TotalCallingVol[J] + TotalCallingVol[OppPhase] + TotalCallingVol[OppPhase - 1]; // leading phase volume + concurrent & protected lagging left turn volumes
                }
                else
                {
                    CallingFlow[J] = TotalCallingVol[J];
                }

                // The same 3600 divisor as PhaseFlowRate, so both values are in the same
                // per-second scale.
                CallingFlow[J] = (float)(CallingFlow[J] / 3600.0);
            }
        }
        /// <summary>
        /// Resets rows 0 and 1 of the intersection, timer and segment arrays, phases 0..8 with
        /// groups 0..3, and movements 0..18. It also clears the system totals and ControllingTime.
        /// Most values return to 0.
        /// </summary>
        public void ClearVariables()
        {
            int I;
            int J;
            int K;
            int L;
            int M;
            for ( I = 0; I <= 1; I++ )
            {
                for ( J = 0; J <= 8; J++ )
                {
                    caseNo[I, J] = 0f;
                    TimerDuration[I, J] = 0f;
                    TimerIntergreen[I, J] = 0f;
                    TimerMaxGreen[I, J] = 0f;
                    TimerPermServeTime[I, J] = 0f;
                    TimerPermEffGreen[I, J] = 0f;
                    TimerPermL1_LT[I, J] = 0f;
                    TimerPermEU_LT[I, J] = 0f;
                    TimerPermSatFlow[I, J] = 0f;
                    TimerGdiffSatFlow[I, J] = 0f;
                    TimerSharedSatFlowS_in[I, J] = 0f;
                    TimerSharedSatFlowS_out[I, J] = 0f;
                    TimerSharedSatFlowS_in_prot[I, J] = 0f;
                    TimerPermQueServeTime[I, J] = 0f;
                    TimerTimeToFirstBlk[I, J] = 0f;
                    TimerQueServeTimeBeforeBlk[I, J] = 0f;
                    TimerPortionLeftsInsideLane[I, J] = 0f;
                    TimerPortionRightsOutsideLane[I, J] = 0f;
                    TimerMaxAllowHdwy[I, J] = 0f;
                    TimerGreenExtension[I, J] = 0f;
                    TimerProbOfPhaseCall[I, J] = 0f;
                    TimerProbMaxOut[I, J] = 0f;
                    IntApproachDelay[I, J] = 0f;
                    IntApproachVolume[I, J] = 0f;
                    TimerProtPermWithShared[I, J] = 0;
                    TimerProtRTSatFlow[I, J] = 0f;
                    TimerProtRTEffGreen[I, J] = 0f;
                    IntApproachStops[I, J] = 0f;
                    TimerStartTime[I, J] = 0f;
                    TimerEndTime[I, J] = 0f;
                    for ( K = 0; K <= 3; K++ )
                    {
                        TimerPhaseAssign[I, J, K] = 0;
                        TimerQueServeTime[I, J, K] = 0f;
                        TimerQueClearTime[I, J, K] = 0f;
                        TimerMvmtSatFlow[I, J, K] = 0f;
                        TimerGroupInitialQue[I, J, K] = 0f;
                        TimerGroupFilterFactor[I, J, K] = 0f;
                        TimerGroupCapacity[I, J, K] = 0f;
                        TimerGroupAvailCapacity[I, J, K] = 0f;
                        TimerGroupUniformDelay[I, J, K] = 0f;
                        TimerGroupIncDelay[I, J, K] = 0f;
                        TimerGroupD3Delay[I, J, K] = 0f;
                        TimerGroupSatFlow[I, J, K] = 0f;
                        TimerGroupLanes[I, J, K] = 0;
                        TimerGroupAssignedLanes[I, J, K] = "";
                        TimerGroupVolume[I, J, K] = 0f;
                        TimerGroupFinalQue[I, J, K] = 0f;
                        TimerGroupSaturatedDelay[I, J, K] = 0f;
                        TimerGroupSaturatedCapacity[I, J, K] = 0f;
                        TimerGroupQueClearTime[I, J, K] = 0f;
                        TimerGroupUniformQueue[I, J, K] = 0f;
                        TimerGroupIncQueue[I, J, K] = 0f;
                        TimerGroupQ3Queue[I, J, K] = 0f;
                        TimerGroupSaturatedQueue[I, J, K] = 0f;
                        TimerGroupStorageRatio[I, J, K] = 0f;
                        TimerGroupQueFactor[I, J, K] = 0f;
                        TimerGroupUniformStops[I, J, K] = 0f;
                        TimerGroupIncStops[I, J, K] = 0f;
                        TimerGroupH3Stops[I, J, K] = 0f;
                        TimerGroupSaturatedStops[I, J, K] = 0f;
                    }
                }
                for ( J = 0; J <= 18; J++ )
                {
                    IntCapacityN[I, J] = 0f;
                    IntPortionOnGreenN[I, J] = 0f;
                    // Capacity and saturation-flow adjustment factors are reset to 1, not 0, so
                    // they leave a product unchanged until set.
                    IntMidSegCapFactorN[I, J] = 1f;
                    IntSpillbackFactorN[I, J] = 1f;
                    IntLaneGradeHVAreaFactorsN[I, J] = 1f;
                    IntSaturatedCapacityN[I, J] = 0f;
                    IntVolumeN[I, J] = 0f;
                    IntSatFlowN[I, J] = 0f;
                    IntPedBikeSatFlowAdjN[I, J] = 1f;
                    IntParkBusSatFlowAdjN[I, J] = 1f;
                    IntDischargeVolumeN[I, J] = 0f;
                    IntUnsigVolumeN[I, J] = 0f;
                    IntUnsigDelayN[I, J] = 0f;
                    IntUnsigStopsN[I, J] = 0f;
                }
            }
            // System totals use indices 0 to 2, the same range as the segment arrays' second
            // index.
            for ( K = 0; K <= 2; K++ )
            {
                SystemTravelTime[K] = 0f;
                SystemStopRate[K] = 0f;
                SystemTravelSpeed[K] = 0f;
                SystemSpatialStops[K] = 0f;
            }

            for ( I = 0; I <= 1; I++ )
            {
                for ( J = 0; J <= 2; J++ )
                {
                    SegRunningTime[I, J] = 0f;
                    SegRunningSpeed[I, J] = 0f;
                    SegThruDelay[I, J] = 0f;
                    SegThruStops[I, J] = 0f;
                    SegTravelSpeed[I, J] = 0f;
                    SegSpatialStops[I, J] = 0f;
                    SegAdjustedLength[I, J] = 0f;
                    SegBaseFreeFlowSpeed[I, J] = 0f;
                    SegFreeFlowSpeed[I, J] = 0f;
                    SegPercentWithPark[I, J] = 0f;
                    // Origin, destination and matrix arrays span 2 by 5 by 5 per segment entry,
                    // and arrival flow rates span 2 by 2.
                    for ( K = 0; K <= 1; K++ )
                    {
                        for ( L = 0; L <= 4; L++ )
                        {
                            SegOriginVol[I, J, K, L] = 0f;
                            SegDestinationVol[I, J, K, L] = 0f;
                            for ( M = 0; M <= 4; M++ )
                            {
                                ODmatrix[I, J, K, L, M] = 0f;
                                AsMatrix[I, J, K, L, M] = 0f;
                            }
                        }
                        for ( M = 0; M <= 1; M++ )
                            AcPtArrivalFlowRateT[I, J, K, M] = 0f;
                    }
                }
                for ( L = 0; L <= 1; L++ )
                {
                    for ( M = 0; M <= 12; M++ )
                    {
                        AcPtThruDelayH[I, L, M] = 0f;
                        AcPtPortionTimeBlockedH[I, L, M] = 0f;
                        AcPtProbInsideLaneBlocked[I, L, M] = 0f;
                    }
                }

                for ( K = 0; K <= 18; K++ )
                {
                    // Spillback times reset to 999, not 0, for every movement slot in both shared
                    // and unshared arrays.
                    SegSpillbackTimeN[I, K] = 999f;
                    SegSpillbackTimeSharedN[I, K] = 999f;
                }
            }

            ControllingTime = 0f;
        }

        /// <summary>
        /// Takes a file tag, but its body is empty, so a call has no effect.
        /// </summary>
        public void DumpDebugValues(object aFileTag)
        {

        }

        /// <summary>
        /// Also empty; neither argument is read.
        /// </summary>
        public void DumpDebugValuesString(object aFileTag, object aOutputString)
        {

        }
    }
}
