/*
 * Adjusts signal saturation flows for pedestrian and bicycle conflicts, then rolls lane-group
 * delay and stop results up into segment, arterial and approach measures. It works through arrays
 * shared across the HCM class, indexed from 1. PedBikeEffectOnSatFlow walks each intersection's
 * eight timers and picks a routine by the phase's left-turn mode string: PedBikeEffectOnLefts,
 * PedBikeEffectOnRights or PedBikeEffectOnLeftsUnopposed. It stores the factors it gets back in
 * IntPedBikeSatFlowAdjN. PerformanceMeasuresModule sets filter factors, triggers incremental delay
 * and queue storage, and then volume-weights delays and stops by segment direction and by
 * approach. PeriodVolumeSetup is called with stage 1, 2 or 3 to load a period's volumes and to
 * clear or seed the result arrays around that period's computation.
 */
using System;
using Microsoft.VisualBasic.CompilerServices;

namespace HCM7thLib
{
    public partial class HCM : GlobalConstants
    {
        #region Methods

        public void PedBikeEffectOnLeftsUnopposed (ref Object I, ref Object J, ref Object N, ref Object mLeft, ref Object mThru, ref Object OppThru, ref Object TotalOppVolume, ref Object f_Lpb)
        {
            // Vbar is set to 0 below, so W_p works out to exactly A_pb in this method.
            float Vol_ped = default, Vbar = default, A_pb = default, W_p = default;
            System.Int32 LanenumberPHFSFLeft = default;
            // ReceivingLanes stays 0 when mLeft is not 1, 3, 5 or 7; the later floor then raises
            // it to the subject lane count, giving the all-lanes-affected case.
            int ReceivingLanes = default;
            float C = default;
            // The full calculation runs only when the left movement has volume, the phase minimum
            // green is positive and the opposing volume is below 0.001. A positive minimum green
            // also keeps G and Temp above zero for the divisions below. Every other case sets
            // f_Lpb to 1.
            if ((IntVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(mLeft)] > 0) & (PhaseMinGreenN[Conversions.ToInteger(I), Conversions.ToInteger(N)] > 0) && Conversions.ToBoolean (Operators.CompareObjectLess (TotalOppVolume, 0.001, false))) {
                // Pedestrian volume crossing opposing traffic during the left turn phase of the subject approach.
                C = CycleLength[Conversions.ToInteger(I)];

                // Effective green is timer duration minus intergreen and start-up lost time plus
                // end use; for example 30 - 5 - 2 + 2 = 25 s.
                float G = TimerDuration[(Conversions.ToInteger(I)), (Conversions.ToInteger(J))]
                    - TimerIntergreen[(Conversions.ToInteger(I)), (Conversions.ToInteger(J))]
                    - IntStartUpLostTimeN[Conversions.ToInteger(I), Conversions.ToInteger(mLeft)]
                    + IntEndUseN[Conversions.ToInteger(I), Conversions.ToInteger(mLeft)];

                // The effective green is never allowed below the phase minimum green.
                if (G < PhaseMinGreenN[Conversions.ToInteger(I), Conversions.ToInteger(N)])
                {
                    G = PhaseMinGreenN[Conversions.ToInteger(I), Conversions.ToInteger(N)];
                }

                float Temp;
                // Temp is the pedestrian crossing time: the phase pedestrian green capped at G, or
                // G itself when no pedestrian green is set. For example, pedestrian green 20 with
                // G 25 gives 20.
                if (PhasePedGreenN[Conversions.ToInteger(I), Conversions.ToInteger(N)] > 0)
                {
                    Temp = PhasePedGreenN[Conversions.ToInteger(I), Conversions.ToInteger(N)];
                    if (Temp > G)
                    {
                        Temp = G;
                    }
                } else
                {
                    Temp = G;
                }

                // Pedestrian utilization factor
                Vol_ped = IntPedVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(OppThru)] * C / Temp;

                // Vol_ped turns the hourly count into a rate during the crossing time, count × C /
                // Temp, e.g. 100 × 100 / 20 = 500. The 5000 cap limits the occupancy to at most
                // 0.9.
                if (Vol_ped > 5000)
                {
                    Vol_ped = 5000;
                }

                // Occupancy is v/2000 up to 1000 ped/h (500 gives 0.25) and 0.4 + v/10000 above
                // that (3000 gives 0.7). Both pieces give 0.5 at 1000, so the curve has no jump.
                if (Vol_ped <= 1000)
                {
                    A_pb = Vol_ped / 2000;
                } else
                {
                    A_pb = (float)(0.4 + (Vol_ped / 10000));
                }

                // Rescales the occupancy from the pedestrian interval to the whole green: 0.25 ×
                // 20 / 25 = 0.2. When Temp equals G the value is unchanged.
                A_pb = A_pb * Temp / G;
                // Left-turn bicycle utilization factor
                Vbar = 0;

                // Combined bicycle and pedestrian utilization factor
                W_p = A_pb + Vbar - A_pb * Vbar;

                // Number of subject lanes
                LanenumberPHFSFLeft = IntLanesN[Conversions.ToInteger(I), Conversions.ToInteger(mLeft)];
                // A zero or negative lane count is floored at one lane, so the comparison with
                // receiving lanes still has a sensible subject count.
                if (LanenumberPHFSFLeft < 1)
                {
                    LanenumberPHFSFLeft = 1;
                }

                // Number of receiving lanes
                switch (Conversions.ToInteger(mLeft))
                {
                    // Maps each left movement to a receiving column of IntReceivedLanesN (1 to 4,
                    // 3 to 6, 5 to 8, 7 to 2) and rounds the stored value to a whole lane.
                    case 1:
                        ReceivingLanes = (int)Math.Round((double)IntReceivedLanesN[Conversions.ToInteger(I), 4]);
                        break;
                    case 3:
                        ReceivingLanes = (int)Math.Round((double)IntReceivedLanesN[Conversions.ToInteger(I), 6]);
                        break;
                    case 5:
                        ReceivingLanes = (int)Math.Round((double)IntReceivedLanesN[Conversions.ToInteger(I), 8]);
                        break;
                    case 7:
                        ReceivingLanes = (int)Math.Round((double)IntReceivedLanesN[Conversions.ToInteger(I), 2]);
                        break;
                }

                // Raising receiving lanes to at least the subject count means the next test only
                // separates "equal" from "more receiving lanes".
                if (ReceivingLanes < LanenumberPHFSFLeft)
                {
                    ReceivingLanes = LanenumberPHFSFLeft;
                }

                // Equal counts apply the full occupancy, so W_p 0.2 gives 0.8. Extra receiving
                // lanes apply only 60 percent, so the same W_p gives 1 - 0.12 = 0.88.
                if (ReceivingLanes == LanenumberPHFSFLeft)
                {
                    // All lanes are affected
                    f_Lpb = 1 - W_p;
                } else
                {
                    // Some lanes are unaffected
                    f_Lpb = (float)(1 - 0.6 * W_p);
                }

                // f_Lpb is a boxed object, so the test uses the late-bound less-than. The result
                // is floored at 0.01, so a later division by this factor never meets zero.
                if (Conversions.ToBoolean(Operators.CompareObjectLess(f_Lpb, 0.01, false)))
                {
                    f_Lpb = 0.01;
                }
            } else
            {
                // A boxed double 1 means no reduction for this left turn.
                f_Lpb = 1d;
            }
        }

        /// <summary>
        /// Computes f_Rpb for right movement mRight, using pedestrians and bicycles on the mThru
        /// crosswalk; I, J and N are intersection, timer and phase. The effective-green and
        /// pedestrian steps match the unopposed-left routine, and a bicycle occupancy is added from
        /// bike volume over G. Worked case: C = 100, G = 25, pedestrian green 20, 100 pedestrians
        /// and 100 bicycles. That gives pedestrian occupancy 0.2, bike rate 400 and bike occupancy
        /// about 0.168. The combined W_p is about 0.335, so f_Rpb is about 0.665 with all lanes
        /// affected, or about 0.799 otherwise.
        /// </summary>
        public void PedBikeEffectOnRights (ref Object I, ref Object J, ref Object N, ref Object mThru, ref Object mRight, ref Object f_Rpb)
        {
            float Vp = default, Vp_p = default, Vr_b = default, Vr_bs = default, W_p = default;
            System.Int32 LanenumberPHFSFRight = default;
            int ReceivingLanes = default;
            float C = default;
            // Only right-turn volume and a positive minimum green are required; unlike the
            // unopposed-left case there is no opposing-volume test. Otherwise f_Rpb is 1.
            if ((IntVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(mRight)] > 0) & (PhaseMinGreenN[Conversions.ToInteger(I), Conversions.ToInteger(N)] > 0))
            {
                // Pedestrian volume crossing the subject right-turn lane during the right-turn phase of the subject approach.
                C = CycleLength[Conversions.ToInteger(I)];

                // Same effective green as for lefts, but using the right movement's start-up lost
                // time and end use.
                float G = TimerDuration[(Conversions.ToInteger(I)), (Conversions.ToInteger(J))]
                    - TimerIntergreen[(Conversions.ToInteger(I)), (Conversions.ToInteger(J))]
                    - IntStartUpLostTimeN[Conversions.ToInteger(I), Conversions.ToInteger(mRight)]
                    + IntEndUseN[Conversions.ToInteger(I), Conversions.ToInteger(mRight)];

                if (G < PhaseMinGreenN[Conversions.ToInteger(I), Conversions.ToInteger(N)])
                {
                    G = PhaseMinGreenN[Conversions.ToInteger(I), Conversions.ToInteger(N)];
                }

                float Temp;
                // Pedestrian crossing time is the pedestrian green capped at G, or G when none is
                // set.
                if (PhasePedGreenN[Conversions.ToInteger(I), Conversions.ToInteger(N)] > 0)
                {
                    Temp = PhasePedGreenN[Conversions.ToInteger(I), Conversions.ToInteger(N)];
                    if (Temp > G)
                    {
                        Temp = G;
                    }
                } else
                {
                    Temp = G;
                }

                // Pedestrian rate during the crossing time, e.g. 100 × 100 / 20 = 500, capped at
                // 5000.
                Vp = IntPedVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(mThru)] * C / Temp;
                if (Vp > 5000)
                {
                    Vp = 5000;
                }

                // Same piecewise occupancy as for lefts: 500 gives 0.25, and 0.25 × 20 / 25 = 0.2
                // after the rescale below.
                if (Vp <= 1000)
                {
                    Vp_p = Vp / 2000;
                } else
                {
                    Vp_p = (float)(0.4 + Vp / 10000);
                }

                Vp_p = Vp_p * Temp / G;
                // Right turn bicycle utilization factor
                Vr_b = IntBikeVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(mThru)] * C / G;

                if (Vr_b > 1900)
                {
                    Vr_b = 1900;
                }
                // Below 1 bicycle/h the occupancy is 0; otherwise it is 0.02 + v/2700, so 400
                // gives about 0.168 and the 1900 cap gives about 0.724. The two occupancies
                // combine as p + b - p·b, which stays below 1 while both are below 1: 0.2 + 0.168
                // - 0.034 is about 0.335.
                if (Vr_b < 1)
                {
                    Vr_bs = 0;
                } else
                {
                    Vr_bs = (float)(0.02 + Vr_b / 2700);
                }

                // Combined bicycle and pedestrian utilization factor
                W_p = Vp_p + Vr_bs - Vp_p * Vr_bs;

                // Number of subject lanes
                LanenumberPHFSFRight = IntLanesN[Conversions.ToInteger(I), Conversions.ToInteger(mRight)];
                // A lane count below one is floored at one.
                if (LanenumberPHFSFRight < 1)
                {
                    LanenumberPHFSFRight = 1;
                }

                // Number of receiving lanes
                switch (Conversions.ToInteger(mRight))
                {
                    // Maps right movements to receiving columns (12 to 4, 14 to 6, 16 to 8, 18 to
                    // 2). Other codes leave 0, which the floor below turns into the all-lanes
                    // case.
                    case 12:
                        ReceivingLanes = (int)Math.Round((double)IntReceivedLanesN[Conversions.ToInteger(I), 4]);
                        break;
                    case 14:
                        ReceivingLanes = (int)Math.Round((double)IntReceivedLanesN[Conversions.ToInteger(I), 6]);
                        break;
                    case 16:
                        ReceivingLanes = (int)Math.Round((double)IntReceivedLanesN[Conversions.ToInteger(I), 8]);
                        break;
                    case 18:
                        ReceivingLanes = (int)Math.Round((double)IntReceivedLanesN[Conversions.ToInteger(I), 2]);
                        break;
                }

                // Receiving lanes are raised to at least the subject count, so only "equal" or
                // "more" remain.
                if (ReceivingLanes < LanenumberPHFSFRight)
                {
                    ReceivingLanes = LanenumberPHFSFRight;
                }

                // Equal counts give 1 - W_p (0.335 gives 0.665). Extra receiving lanes give 1 -
                // 0.6·W_p (0.335 gives about 0.799).
                if (ReceivingLanes == LanenumberPHFSFRight)
                {
                    // All lanes are affected
                    f_Rpb = 1 - W_p;
                } else
                {
                    // One lane is not affected
                    f_Rpb = (float)(1 - 0.6 * W_p);
                }

                // Late-bound test on the boxed result, floored at 0.01.
                if (Conversions.ToBoolean(Operators.CompareObjectLess(f_Rpb, 0.01, false)))
                {
                    f_Rpb = 0.01;
                }
            } else
            {
                // No right volume or no minimum green means no reduction.
                f_Rpb = 1d;
            }
        }

        /// <summary>
        /// For each intersection and each of its eight timers that has lanes, first asks
        /// ComputePhaseAndTimerSettings for the opposing through movement, opposing left, Lpb and
        /// total opposing volume. It then dispatches on the phase's left-turn mode string to
        /// compute left and/or right factors, which it stores in IntPedBikeSatFlowAdjN by movement
        /// code. Modes are matched exactly and case-sensitively, and a timer whose mode matches
        /// none of the branches gets no update. LeftSatAdj and RightSatAdj live outside the loops,
        /// so each call starts from the value the previous call left.
        /// </summary>
        public void PedBikeEffectOnSatFlow ()
        {
            int I, TimerNo, PhaseNo, LeftMvmnt, ThruMvmnt, RightMvmnt;
            int TotalLaneNbrPHFS;
            int OppThru, LeftMvmntOpp;
            float Lpb, TotalOppVolume;
            float LeftSatAdj = default, RightSatAdj = default;

            // Run the bicycle/pedestrian module for every approach
            int endPoint = NbrIntersections;
            for (I = 1; I <= endPoint; I++)
            {
                for (TimerNo = 1; TimerNo <= 8; TimerNo++)
                {
                    // TimerPhaseAssign slot 0 holds the phase number; slots 1 to 3 hold the left,
                    // through and right movement codes served by this timer.
                    PhaseNo = TimerPhaseAssign[I, TimerNo, 0];
                    LeftMvmnt = TimerPhaseAssign[I, TimerNo, 1];
                    ThruMvmnt = TimerPhaseAssign[I, TimerNo, 2];
                    RightMvmnt = TimerPhaseAssign[I, TimerNo, 3];
                    // Lanes summed over the three movements. Timers with no lanes at all are
                    // skipped and their adjustment slots are left as they were.
                    TotalLaneNbrPHFS = IntLanesN[I, LeftMvmnt] + IntLanesN[I, ThruMvmnt] + IntLanesN[I, RightMvmnt];
                    // Computing variables setup
                    OppThru = 0;
                    // These are reset for every timer so values from the previous timer do not
                    // feed into ComputePhaseAndTimerSettings.
                    LeftMvmntOpp = 0;
                    Lpb = 0;
                    TotalOppVolume = 0;
                    if (TotalLaneNbrPHFS > 0)
                    {
                        // Scalars are boxed because the callees take ref object parameters; each
                        // result has to be unboxed afterwards.
                        object IntersectionArg = I, TimerArg = TimerNo, PhaseArg = PhaseNo, LeftArg = LeftMvmnt;
                        object OppThruArg = OppThru, LeftMvmntOppArg = LeftMvmntOpp, LpbArg = Lpb, TotalOppVolumeArg = TotalOppVolume;
                        object TMinssPHFS = 0, RightMvmntPHFS = 0, LeftMvmntPHFS = 0, ProtectedControlOffset = 0, SlipRightMvmntPHFS = 0;
                        object ThruArg, RightArg, SatAdjArg;
                        // Of the outputs, only opposing through, opposing left, Lpb, total
                        // opposing volume, left movement and phase are read back; the rest are
                        // discarded.
                        ComputePhaseAndTimerSettings(ref IntersectionArg, ref TimerArg, ref PhaseArg, ref LeftArg, ref OppThruArg, ref TMinssPHFS, ref RightMvmntPHFS, ref LeftMvmntPHFS, ref LeftMvmntOppArg, ref ProtectedControlOffset, ref SlipRightMvmntPHFS, ref LpbArg, ref TotalOppVolumeArg);

                        TotalOppVolume = Conversions.ToSingle(TotalOppVolumeArg);
                        Lpb = Conversions.ToSingle(LpbArg);
                        LeftMvmntOpp = Conversions.ToInteger(LeftMvmntOppArg);
                        OppThru = Conversions.ToInteger(OppThruArg);
                        // LeftMvmnt and PhaseNo are taken from the callee, so its values decide
                        // the mode lookup and the array slots written below.
                        LeftMvmnt = Conversions.ToInteger(LeftArg);
                        PhaseNo = Conversions.ToInteger(PhaseArg);

                        // In protected-permitted mode only the left factor is computed, and only
                        // when the left movement has lanes. The right slot is not written here.
                        if (Operators.CompareString(PhaseLeftModeN[I, PhaseNo], "Pr/Pm", false) == 0)
                        {
                            // ==================================
                            // PHASE WITH PROTECTED-PERMITTED MODE
                            // ==================================
                            if (IntLanesN[I, LeftMvmnt] > 0) {
                                // The boxes are re-filled because ComputePhaseAndTimerSettings may
                                // have left other values in them.
                                IntersectionArg = I;
                                TimerArg = TimerNo;
                                PhaseArg = PhaseNo;
                                LeftArg = LeftMvmnt;
                                OppThruArg = OppThru;
                                LeftMvmntOppArg = LeftMvmntOpp;
                                LpbArg = Lpb;
                                SatAdjArg = LeftSatAdj;
                                PedBikeEffectOnLefts(ref IntersectionArg, ref TimerArg, ref PhaseArg, ref LeftArg, ref OppThruArg, ref LeftMvmntOppArg, ref LpbArg, ref SatAdjArg);
                                LeftSatAdj = Conversions.ToSingle(SatAdjArg);
                                // Stored under the left movement code. The protected-only branch
                                // below stores 1 directly, without calling any routine.
                                IntPedBikeSatFlowAdjN[I, (LeftMvmnt)] = LeftSatAdj;
                            }
                        } else if (Operators.CompareString(PhaseLeftModeN[I, PhaseNo], "Prot.", false) == 0)
                        {
                            // ==================================
                            // PHASE WITH PROTECT ONLY MODE:
                            // ==================================
                            if (IntLanesN[I, LeftMvmnt] > 0) IntPedBikeSatFlowAdjN[I, (LeftMvmnt)] = 1;
                        } else if ((Operators.CompareString(PhaseLeftModeN[I, PhaseNo], "--", false) == 0) & (TimerProtPermWithShared[I, TimerNo] == 0))
                        {
                            // ==================================
                            // PHASE WITH PERM + NO SHARED ONLY MODE:
                            // ==================================
                            IntersectionArg = I;
                            // Permitted mode ("--") with TimerProtPermWithShared equal to 0
                            // computes and stores only the right-turn factor; this branch does not
                            // write the left slot.
                            TimerArg = TimerNo;
                            PhaseArg = PhaseNo;
                            ThruArg = ThruMvmnt;
                            RightArg = RightMvmnt;
                            SatAdjArg = RightSatAdj;
                            // The through movement identifies the crosswalk whose pedestrians and
                            // bicycles conflict with the right turn.
                            PedBikeEffectOnRights(ref IntersectionArg, ref TimerArg, ref PhaseArg, ref ThruArg, ref RightArg, ref SatAdjArg);
                            RightSatAdj = Conversions.ToSingle(SatAdjArg);
                            IntPedBikeSatFlowAdjN[I, RightMvmnt] = RightSatAdj;
                        } else if (Operators.CompareString(PhaseLeftModeN[I, PhaseNo], "Perm.", false) == 0)
                        {
                            // ==================================
                            // PHASE WITH PERMITTED OR OPPOSING MODE:
                            // ==================================
                            // Phase in Permitted-Only Mode.
                            IntersectionArg = I;
                            // Permitted-only mode computes the right factor first, then the left
                            // factor, and stores both at the end.
                            TimerArg = TimerNo;
                            PhaseArg = PhaseNo;
                            ThruArg = ThruMvmnt;
                            RightArg = RightMvmnt;
                            SatAdjArg = RightSatAdj;
                            PedBikeEffectOnRights(ref IntersectionArg, ref TimerArg, ref PhaseArg, ref ThruArg, ref RightArg, ref SatAdjArg);
                            RightSatAdj = Conversions.ToSingle(SatAdjArg);
                            // Subtract vehicles for bicycles.
                            IntersectionArg = I;
                            TimerArg = TimerNo;
                            PhaseArg = PhaseNo;
                            LeftArg = LeftMvmnt;
                            OppThruArg = OppThru;
                            LeftMvmntOppArg = LeftMvmntOpp;
                            LpbArg = Lpb;
                            SatAdjArg = LeftSatAdj;
                            // Lpb and the opposing left from ComputePhaseAndTimerSettings feed the
                            // left calculation.
                            PedBikeEffectOnLefts(ref IntersectionArg, ref TimerArg, ref PhaseArg, ref LeftArg, ref OppThruArg, ref LeftMvmntOppArg, ref LpbArg, ref SatAdjArg);
                            LeftSatAdj = Conversions.ToSingle(SatAdjArg);
                            // Computing Saturation Flow Adjustments
                            IntPedBikeSatFlowAdjN[I, (LeftMvmnt)] = LeftSatAdj;
                            // Both slots are written, so the left and right factors for this timer
                            // are always refreshed together in this mode.
                            IntPedBikeSatFlowAdjN[I, RightMvmnt] = RightSatAdj;
                        } else if (Operators.CompareString(PhaseLeftModeN[I, PhaseNo], "Split", false) == 0)
                        {
                            // ==================================
                            // PHASE WITH SPLIT MODE:
                            // ==================================

                            // Split phasing.
                            IntersectionArg = I;
                            // Split phasing computes the right factor as usual and the left factor
                            // with the unopposed routine. That routine returns 1 unless
                            // TotalOppVolume is below 0.001.
                            TimerArg = TimerNo;
                            PhaseArg = PhaseNo;
                            ThruArg = ThruMvmnt;
                            RightArg = RightMvmnt;
                            SatAdjArg = RightSatAdj;
                            PedBikeEffectOnRights(ref IntersectionArg, ref TimerArg, ref PhaseArg, ref ThruArg, ref RightArg, ref SatAdjArg);
                            RightSatAdj = Conversions.ToSingle(SatAdjArg);
                            IntersectionArg = I;
                            TimerArg = TimerNo;
                            PhaseArg = PhaseNo;
                            LeftArg = LeftMvmnt;
                            ThruArg = ThruMvmnt;
                            OppThruArg = OppThru;
                            // TotalOppVolume is the value read back from
                            // ComputePhaseAndTimerSettings for this timer, not the zero it was
                            // reset to.
                            TotalOppVolumeArg = TotalOppVolume;
                            SatAdjArg = LeftSatAdj;
                            PedBikeEffectOnLeftsUnopposed(ref IntersectionArg, ref TimerArg, ref PhaseArg, ref LeftArg, ref ThruArg, ref OppThruArg, ref TotalOppVolumeArg, ref SatAdjArg);
                            LeftSatAdj = Conversions.ToSingle(SatAdjArg);
                            IntPedBikeSatFlowAdjN[I, (LeftMvmnt)] = LeftSatAdj;
                            // Both the left and right adjustments are stored for split phasing.
                            IntPedBikeSatFlowAdjN[I, RightMvmnt] = RightSatAdj;
                        } else if ((Operators.CompareString(PhaseLeftModeN[I, PhaseNo], "--", false) == 0) & (TimerProtPermWithShared[I, TimerNo] > 0))
                        {
                            // ==================================
                            // PHASE WITH PROTECT-PERM + SHARED1 MODE:
                            // ==================================
                            // Phase in Leading-Protected Mode.
                            // The subject approach can interact with the opposing approach.
                            IntersectionArg = I;
                            // "--" with TimerProtPermWithShared above 0 makes the same two calls
                            // as permitted-only mode. A negative TimerProtPermWithShared matches
                            // neither "--" branch, so no slot is written.
                            TimerArg = TimerNo;
                            PhaseArg = PhaseNo;
                            ThruArg = ThruMvmnt;
                            RightArg = RightMvmnt;
                            SatAdjArg = RightSatAdj;
                            PedBikeEffectOnRights(ref IntersectionArg, ref TimerArg, ref PhaseArg, ref ThruArg, ref RightArg, ref SatAdjArg);
                            RightSatAdj = Conversions.ToSingle(SatAdjArg);
                            IntersectionArg = I;
                            TimerArg = TimerNo;
                            PhaseArg = PhaseNo;
                            LeftArg = LeftMvmnt;
                            OppThruArg = OppThru;
                            LeftMvmntOppArg = LeftMvmntOpp;
                            LpbArg = Lpb;
                            SatAdjArg = LeftSatAdj;
                            PedBikeEffectOnLefts(ref IntersectionArg, ref TimerArg, ref PhaseArg, ref LeftArg, ref OppThruArg, ref LeftMvmntOppArg, ref LpbArg, ref SatAdjArg);
                            LeftSatAdj = Conversions.ToSingle(SatAdjArg);
                            IntPedBikeSatFlowAdjN[I, (LeftMvmnt)] = LeftSatAdj;
                            // The right slot is written last, so if the left and right codes
                            // coincide the right factor is the one kept.
                            IntPedBikeSatFlowAdjN[I, RightMvmnt] = RightSatAdj;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs four passes in a fixed order. First it sets filter factors for every lane group,
        /// then incremental delay and queue storage per intersection. Third come segment and
        /// arterial measures for both directions, and last the per-approach averages. Segment and
        /// approach values are volume-weighted averages of the uniform, incremental and third-term
        /// delays and stops already stored per timer group, plus unsignalized movement
        /// contributions. Lengths in feet and times in seconds are turned into miles per hour and
        /// stops per mile.
        /// </summary>
        public void PerformanceMeasuresModule()
        {
            int IntersectionNo, TimerNo, TimNoInPhaseGrp, SegmentNo, PhaseNo, MvntDir;
            int LeftMvmnt, ThruMvmnt, RightMvmnt;
            int ApproachMvmnt, ApproachNo, TempIntersection, DirectionNo, MvmntNo;
            float Temp;
            float TotalDelay;
            float TotalVolume;
            float TotalStop;
            float TimerPortion1, TimerPortion2, IFactor;
            float VolumeInSegment = default;
            float FirstArterialIFactor = default, SecondArterialIFactor = default;
            object IntersectionArg, FirstFactorArg, SecondFactorArg, MvmntArg;

            // Initialize system performance parameters.
            SystemTravelTime[1] = 0;
            // The per-direction system totals build up during the segment pass, so they must start
            // at zero on every run.
            SystemTravelTime[2] = 0;
            SystemStopRate[1] = 0;
            SystemStopRate[2] = 0;

            // Determine the filter factor of every lane group.
            int endPoint = NbrIntersections;
            for (IntersectionNo = 1; IntersectionNo <= endPoint; IntersectionNo++)
            {
                IntersectionArg = IntersectionNo;
                FirstFactorArg = FirstArterialIFactor;
                SecondFactorArg = SecondArterialIFactor;
                ComputeI_Factor(ref IntersectionArg, ref FirstFactorArg, ref SecondFactorArg);
                SecondArterialIFactor = Conversions.ToSingle(SecondFactorArg);
                FirstArterialIFactor = Conversions.ToSingle(FirstFactorArg);
                for (TimerNo = 1; TimerNo <= 8; TimerNo++)
                {
                    PhaseNo = TimerPhaseAssign[IntersectionNo, TimerNo, 0];
                    LeftMvmnt = TimerPhaseAssign[IntersectionNo, TimerNo, 1];
                    ThruMvmnt = TimerPhaseAssign[IntersectionNo, TimerNo, 2];
                    RightMvmnt = TimerPhaseAssign[IntersectionNo, TimerNo, 3];
                    // Timers with no lanes keep whatever filter factors they already had.
                    if ((IntLanesN[IntersectionNo, LeftMvmnt] + IntLanesN[IntersectionNo, ThruMvmnt] + IntLanesN[IntersectionNo, RightMvmnt]) > 0)
                    {
                        // Determine urban-suburban I factor
                        IFactor = 1;
                        // Phases 2 and 5 take the first arterial factor and phases 6 and 1 the
                        // second; any other phase uses 1.
                        if (PhaseNo == 2 || PhaseNo == 5)
                        {
                            IFactor = FirstArterialIFactor;
                        }

                        if (PhaseNo == 6 || PhaseNo == 1)
                        {
                            IFactor = SecondArterialIFactor;
                        }

                        for (TimNoInPhaseGrp = 1; TimNoInPhaseGrp <= 3; TimNoInPhaseGrp++)
                        {
                            // MOVEMENT CODE (1-18) FOR THIS APPROACH
                            MvntDir = TimerPhaseAssign[IntersectionNo, TimerNo, TimNoInPhaseGrp];
                            // Adjust I factor for chapter 18.
                            if (iChapt == 18)
                            {
                                // When iChapt is 18, each movement's own stored filter factor
                                // replaces the phase-based value, group by group.
                                IFactor = IntFilterFactorN[IntersectionNo, MvntDir];
                            }
                            // Groups with no volume keep their existing factor.
                            if (TimerGroupVolume[IntersectionNo, TimerNo, TimNoInPhaseGrp] > 0)
                            {
                                TimerGroupFilterFactor[IntersectionNo, TimerNo, TimNoInPhaseGrp] = IFactor;
                            }
                        }
                    }
                }
            }

            // Incremental delay and queue storage ratio per intersection
            int endPoint2 = NbrIntersections;
            for (IntersectionNo = 1; IntersectionNo <= endPoint2; IntersectionNo++)
            {
                IntersectionArg = IntersectionNo;
                // Runs only after the filter-factor pass has finished for every intersection.
                // IntersectionNo is read back from the box the callee may change, and that value
                // drives the loop.
                EstimateIncrementalDelay(ref IntersectionArg);
                IntersectionNo = Conversions.ToInteger(IntersectionArg);

                IntersectionArg = IntersectionNo;
                // Queue storage ratio is computed after incremental delay for the same
                // intersection.
                QueueStorageRatio(ref IntersectionArg);
                IntersectionNo = Conversions.ToInteger(IntersectionArg);
            }

            // System Performance Measures (ArterialDirection)
            if (NbrSegments > 0)
            {
                int endPoint3 = NbrSegments;
                for (SegmentNo = 1; SegmentNo <= endPoint3; SegmentNo++)
                {
                    for (DirectionNo = 1; DirectionNo <= 2; DirectionNo++)
                    {
                        // Direction 1 reads movement 2 at intersection SegmentNo + 1, and
                        // direction 2 reads movement 6 at intersection SegmentNo. So segment 1
                        // uses intersection 2 movement 2 and intersection 1 movement 6.
                        if (DirectionNo == 1)
                        {
                            ApproachMvmnt = 2;
                            TempIntersection = SegmentNo + 1;
                        }
                        else
                        {
                            ApproachMvmnt = 6;
                            TempIntersection = SegmentNo;
                        }

                        IntersectionArg = TempIntersection;
                        MvmntArg = ApproachMvmnt;
                        // getTimerNo finds the timer serving that through movement; the three
                        // groups of that timer are examined below.
                        TimerNo = getTimerNo(ref IntersectionArg, ref MvmntArg);
                        ApproachMvmnt = Conversions.ToInteger(MvmntArg);
                        TempIntersection = Conversions.ToInteger(IntersectionArg);

                        // overall/total stats for current segment in specified direction
                        TotalVolume = 0;
                        TotalDelay = 0;
                        TotalStop = 0;

                        for (TimNoInPhaseGrp = 1; TimNoInPhaseGrp <= 3; TimNoInPhaseGrp++)
                        {
                            // Only groups whose lane assignment includes through traffic
                            // contribute; groups with any other assignment are skipped.
                            if (TimerGroupAssignedLanes[TempIntersection, TimerNo, TimNoInPhaseGrp] == "L+T"
                                | TimerGroupAssignedLanes[TempIntersection, TimerNo, TimNoInPhaseGrp] == "T"
                                | TimerGroupAssignedLanes[TempIntersection, TimerNo, TimNoInPhaseGrp] == "T+R"
                                | TimerGroupAssignedLanes[TempIntersection, TimerNo, TimNoInPhaseGrp] == "L+T+R")
                            {
                                if (TimNoInPhaseGrp == 1)
                                {
                                    // A single L+T+R group takes the through movement volume
                                    // directly. Otherwise group 1 volume is cut by the left share
                                    // in the inside lane, e.g. 600 × (1 - 0.25) = 450.
                                    if (TimerGroupAssignedLanes[TempIntersection, TimerNo, TimNoInPhaseGrp] == "L+T+R")
                                    {
                                        // volume
                                        VolumeInSegment = IntVolumeN[TempIntersection, ApproachMvmnt];
                                    }
                                    else
                                    {
                                        // portion
                                        TimerPortion1 = TimerPortionLeftsInsideLane[TempIntersection, TimerNo];
                                        VolumeInSegment = TimerGroupVolume[TempIntersection, TimerNo, TimNoInPhaseGrp] * (1 - TimerPortion1);
                                    }
                                }
                                else if (TimNoInPhaseGrp == 2)
                                {
                                    // The middle group is counted at full volume.
                                    VolumeInSegment = TimerGroupVolume[TempIntersection, TimerNo, TimNoInPhaseGrp];
                                }
                                else if (TimNoInPhaseGrp == 3)
                                {
                                    // portion
                                    TimerPortion2 = TimerPortionRightsOutsideLane[TempIntersection, TimerNo];
                                    // The outside group volume is cut by the right-turn share in
                                    // the outside lane.
                                    VolumeInSegment = TimerGroupVolume[TempIntersection, TimerNo, TimNoInPhaseGrp] * (1 - TimerPortion2);
                                }

                                TotalVolume += VolumeInSegment;
                                // Delay and stops are weighted by volume, so the later division by
                                // TotalVolume gives averages. For example, 450 veh at 20 s and 300
                                // veh at 30 s give 18000 / 750 = 24 s.
                                TotalDelay += (TimerGroupUniformDelay[TempIntersection, TimerNo, TimNoInPhaseGrp] + TimerGroupIncDelay[TempIntersection, TimerNo, TimNoInPhaseGrp] + TimerGroupD3Delay[TempIntersection, TimerNo, TimNoInPhaseGrp]) * VolumeInSegment;
                                TotalStop += (TimerGroupUniformStops[TempIntersection, TimerNo, TimNoInPhaseGrp] + TimerGroupIncStops[TempIntersection, TimerNo, TimNoInPhaseGrp] + TimerGroupH3Stops[TempIntersection, TimerNo, TimNoInPhaseGrp]) * VolumeInSegment;
                            }
                        }

                        // additional thru volume for current segment in specified direction
                        TotalVolume += IntUnsigVolumeN[TempIntersection, ApproachMvmnt];
                        // Unsignalized through volume adds its own delay and stops to the weighted
                        // sums.
                        TotalDelay += IntUnsigDelayN[TempIntersection, ApproachMvmnt] * IntUnsigVolumeN[TempIntersection, ApproachMvmnt];
                        TotalStop += IntUnsigStopsN[TempIntersection, ApproachMvmnt] * IntUnsigVolumeN[TempIntersection, ApproachMvmnt];

                        // Running speed in mph from feet and seconds: 2640 ft in 60 s gives 2640 /
                        // 60 × 3600 / 5280 = 30 mph. A zero time or length gives 0.
                        if (SegRunningTime[SegmentNo, DirectionNo] > 0 && SegLength[SegmentNo] > 0)
                        {
                            SegRunningSpeed[SegmentNo, DirectionNo] = SegLength[SegmentNo] / SegRunningTime[SegmentNo, DirectionNo] * 3600 / 5280f;
                        }
                        else
                        {
                            SegRunningSpeed[SegmentNo, DirectionNo] = 0;
                        }

                        // With no volume, average delay and stops are set to 0 rather than
                        // divided.
                        if (TotalVolume > 0d)
                        {
                            SegThruDelay[SegmentNo, DirectionNo] = TotalDelay / TotalVolume;
                            SegThruStops[SegmentNo, DirectionNo] = TotalStop / TotalVolume;
                        }
                        else
                        {
                            SegThruDelay[SegmentNo, DirectionNo] = 0;
                            SegThruStops[SegmentNo, DirectionNo] = 0;
                        }

                        // Travel time is running time plus average through delay; 60 + 30 = 90 s
                        // over 2640 ft gives 20 mph. Stops per mile are stops × 5280 / length, so
                        // 0.5 stops over 2640 ft gives 1.
                        Temp = SegRunningTime[SegmentNo, DirectionNo] + SegThruDelay[SegmentNo, DirectionNo];
                        if (Temp > 0 && SegLength[SegmentNo] > 0)
                        {
                            SegTravelSpeed[SegmentNo, DirectionNo] = SegLength[SegmentNo] / Temp * 3600 / 5280f;
                            SegSpatialStops[SegmentNo, DirectionNo] = SegThruStops[SegmentNo, DirectionNo] * 5280 / SegLength[SegmentNo];
                        }
                        else
                        {
                            SegTravelSpeed[SegmentNo, DirectionNo] = 0;
                            SegSpatialStops[SegmentNo, DirectionNo] = 0;
                        }

                        // Temp is added even when the segment length is zero, so the system time
                        // sums running time plus delay over every segment.
                        SystemTravelTime[DirectionNo] = SystemTravelTime[DirectionNo] + Temp;
                        SystemStopRate[DirectionNo] = SystemStopRate[DirectionNo] + SegThruStops[SegmentNo, DirectionNo];
                    }
                }
            }

            // system performance for the overall network
            if (NbrSegments > 0)
            {
                SystemLength = 0;
                int EndPoint = NbrSegments;
                for (int i = 1; i <= EndPoint; i++)
                {
                    // System length in miles: segments of 2640 and 5280 ft give 1.5 mi.
                    SystemLength = (float)(SystemLength + SegLength[i] / 5280d);
                }

                for (DirectionNo = 1; DirectionNo <= 2; DirectionNo++)
                {
                    // 1.5 mi over 180 s of system time gives 30 mph; stops per mile are summed
                    // segment stops divided by miles.
                    if (SystemTravelTime[DirectionNo] > 0 && SystemLength > 0)
                    {
                        SystemTravelSpeed[DirectionNo] = SystemLength / SystemTravelTime[DirectionNo] * 3600;
                        SystemSpatialStops[DirectionNo] = SystemStopRate[DirectionNo] / SystemLength;
                    }
                    else
                    {
                        SystemTravelSpeed[DirectionNo] = 0;
                        SystemSpatialStops[DirectionNo] = 0;
                    }
                }
            }

            // for each approach
            int endPoint4 = NbrIntersections;
            for (IntersectionNo = 1; IntersectionNo <= endPoint4; IntersectionNo++)
            {
                // Only the even approach indices 2, 4, 6 and 8 are reset and later averaged.
                for (ApproachNo = 2; ApproachNo <= 8; ApproachNo += 2)
                {
                    IntApproachDelay[IntersectionNo, ApproachNo] = 0;
                    IntApproachVolume[IntersectionNo, ApproachNo] = 0;
                    IntApproachStops[IntersectionNo, ApproachNo] = 0;
                }

                for (MvmntNo = 1; MvmntNo <= 18; MvmntNo++)
                {
                    IntersectionArg = IntersectionNo;
                    MvmntArg = MvmntNo;
                    // Finds the timer for this movement. MvmntNo and IntersectionNo are read back
                    // from the boxes, so the callee's values drive both loops.
                    TimerNo = getTimerNo(ref IntersectionArg, ref MvmntArg);
                    MvmntNo = Conversions.ToInteger(MvmntArg);
                    IntersectionNo = Conversions.ToInteger(IntersectionArg);
                    ApproachNo = 0;
                    // Movements 5, 2, 12 map to approach 2; 7, 4, 14 to 4; 1, 6, 16 to 6; 3, 8, 18
                    // to 8. Any other movement code leaves ApproachNo at 0.
                    if (MvmntNo == 5 | MvmntNo == 2 | MvmntNo == 12)
                    {
                        ApproachNo = 2;
                    }
                    if (MvmntNo == 7 | MvmntNo == 4 | MvmntNo == 14)
                    {
                        ApproachNo = 4;
                    }
                    if (MvmntNo == 1 | MvmntNo == 6 | MvmntNo == 16)
                    {
                        ApproachNo = 6;
                    }
                    if (MvmntNo == 3 | MvmntNo == 8 | MvmntNo == 18)
                    {
                        ApproachNo = 8;
                    }

                    // add contribution of the lane groups serving the current movement
                    for (TimNoInPhaseGrp = 1; TimNoInPhaseGrp <= 3; TimNoInPhaseGrp++)
                    {
                        // Only the group slot holding this movement adds its volume-weighted delay
                        // and stops and its volume.
                        if (TimerPhaseAssign[IntersectionNo, TimerNo, TimNoInPhaseGrp] == MvmntNo)
                        {
                            IntApproachDelay[IntersectionNo, ApproachNo] = IntApproachDelay[IntersectionNo, ApproachNo] + TimerGroupVolume[IntersectionNo, TimerNo, TimNoInPhaseGrp] * (TimerGroupUniformDelay[IntersectionNo, TimerNo, TimNoInPhaseGrp] + TimerGroupIncDelay[IntersectionNo, TimerNo, TimNoInPhaseGrp] + TimerGroupD3Delay[IntersectionNo, TimerNo, TimNoInPhaseGrp]);
                            IntApproachStops[IntersectionNo, ApproachNo] = IntApproachStops[IntersectionNo, ApproachNo] + TimerGroupVolume[IntersectionNo, TimerNo, TimNoInPhaseGrp] * (TimerGroupUniformStops[IntersectionNo, TimerNo, TimNoInPhaseGrp] + TimerGroupIncStops[IntersectionNo, TimerNo, TimNoInPhaseGrp] + TimerGroupH3Stops[IntersectionNo, TimerNo, TimNoInPhaseGrp]);
                            IntApproachVolume[IntersectionNo, ApproachNo] = IntApproachVolume[IntersectionNo, ApproachNo] + TimerGroupVolume[IntersectionNo, TimerNo, TimNoInPhaseGrp];
                        }
                    }

                    // add contribution of untimed movements
                    IntApproachDelay[IntersectionNo, ApproachNo] = IntApproachDelay[IntersectionNo, ApproachNo] + IntUnsigDelayN[IntersectionNo, MvmntNo] * IntUnsigVolumeN[IntersectionNo, MvmntNo];
                    // Unsignalized movement stops and volume add to the same approach totals as
                    // the signalized groups.
                    IntApproachStops[IntersectionNo, ApproachNo] = IntApproachStops[IntersectionNo, ApproachNo] + IntUnsigStopsN[IntersectionNo, MvmntNo] * IntUnsigVolumeN[IntersectionNo, MvmntNo];
                    IntApproachVolume[IntersectionNo, ApproachNo] = IntApproachVolume[IntersectionNo, ApproachNo] + IntUnsigVolumeN[IntersectionNo, MvmntNo];
                }

                // compute average approach delay
                for (ApproachNo = 2; ApproachNo <= 8; ApproachNo += 2)
                {
                    // The weighted sums are divided by approach volume, e.g. 30000 veh·s over 1000
                    // veh gives 30 s per vehicle. Approaches with no volume get 0.
                    if (IntApproachVolume[IntersectionNo, ApproachNo] > 0d)
                    {
                        IntApproachDelay[IntersectionNo, ApproachNo] = IntApproachDelay[IntersectionNo, ApproachNo] / IntApproachVolume[IntersectionNo, ApproachNo];
                        IntApproachStops[IntersectionNo, ApproachNo] = IntApproachStops[IntersectionNo, ApproachNo] / IntApproachVolume[IntersectionNo, ApproachNo];
                    }
                    else
                    {
                        IntApproachDelay[IntersectionNo, ApproachNo] = 0;
                        IntApproachStops[IntersectionNo, ApproachNo] = 0;
                    }
                }
            }
        }

        /// <summary>
        /// StageNo picks the step. Stage 1 loads the period's volumes in multi-period mode, or
        /// saves current volumes as originals otherwise, and zeroes saturated, incremental, queue
        /// and filter arrays. Stage 2 reloads volumes and seeds the saturated arrays from uniform
        /// and capacity results. Stage 3 restores the original volumes in single-period mode. Any
        /// other StageNo does nothing. Originals are saved only in stage 1, so single-period stages
        /// 2 and 3 rely on stage 1 having run first.
        /// </summary>
        public void PeriodVolumeSetup(ref Object StageNo, ref Object NbrPeriod)
        {
            int endPoint = NbrIntersections;
            // StageNo is boxed, so the test uses a late-bound equality with 1.
            if (Operators.ConditionalCompareObjectEqual(StageNo, 1, false))
            {
                for (int I = 1; I <= endPoint; I++)
                {
                    // Multi-period volume is the count for period NbrPeriod divided by
                    // AnalysisTime, e.g. 150 / 0.25 = 600.
                    if (MultiPeriod > 1)
                    {
                        for (int J = 1; J <= 18; J++)
                        {
                            IntVolumeN[I, J] = (float)(IntMultiPeriodCountN[I, Conversions.ToInteger(NbrPeriod), J] / AnalysisTime);
                        }
                    }
                    else
                    {
                        for (int J = 1; J <= 18; J++)
                        {
                            // A single-period run snapshots the current volumes so stages 2 and 3
                            // can restore them.
                            IntOriginalVolumeN[I, J] = IntVolumeN[I, J];
                        }
                    }
                    // **
                    // * Clear global variables
                    // **

                    // ------------------
                    // intersection
                    for (int J = 1; J <= 18; J++)
                        IntSaturatedCapacityN[I, J] = 0;

                    // ------------------
                    // lane group
                    for (int J = 1; J <= 8; J++)
                    {
                        // per approach
                        IntApproachDelay[I, J] = 0;
                        // Here J runs over all indices 1 to 8 of the approach arrays, and it
                        // serves as the timer index for the timer-group arrays.
                        IntApproachVolume[I, J] = 0;
                        for (int k = 1; k <= 3; k++)
                        {
                            // Clears fourteen per-group result arrays for each of the three groups
                            // of every timer.
                            TimerGroupSaturatedDelay[I, J, k] = 0;
                            TimerGroupSaturatedStops[I, J, k] = 0;
                            TimerGroupSaturatedQueue[I, J, k] = 0;
                            TimerGroupSaturatedCapacity[I, J, k] = 0;
                            TimerGroupFilterFactor[I, J, k] = 0;
                            TimerGroupIncDelay[I, J, k] = 0;
                            TimerGroupIncStops[I, J, k] = 0;
                            TimerGroupIncQueue[I, J, k] = 0;
                            TimerGroupStorageRatio[I, J, k] = 0;
                            TimerGroupQueFactor[I, J, k] = 0;
                            TimerGroupH3Stops[I, J, k] = 0;
                            TimerGroupQ3Queue[I, J, k] = 0;
                            TimerGroupD3Delay[I, J, k] = 0;
                            TimerGroupQueClearTime[I, J, k] = 0;
                        }
                    }
                }
            }
            else if (Operators.ConditionalCompareObjectEqual(StageNo, 2, false))
            {
                // **
                // * Compute volumes per analysis period
                // **

                for (int I = 1; I <= endPoint; I++)
                {
                    if (MultiPeriod > 1)
                    {
                        for (int J = 1; J <= 18; J++)
                        {
                            // Same multi-period reload as in stage 1, so stage 2 starts from this
                            // period's volumes.
                            IntVolumeN[I, J] = (float)(IntMultiPeriodCountN[I, Conversions.ToInteger(NbrPeriod), J] / AnalysisTime);
                        }
                    }
                    else
                    {
                        for (int J = 1; J <= 18; J++)
                        {
                            // In single-period mode, stage 2 works from the volumes saved in stage
                            // 1.
                            IntVolumeN[I, J] = IntOriginalVolumeN[I, J];
                        }
                    }

                    // ------------------
                    // intersection
                    for (int J = 1; J <= 18; J++)
                        IntSaturatedCapacityN[I, J] = IntCapacityN[I, J];

                    // ------------------
                    // lane group
                    for (int J = 1; J <= 8; J++)
                    {
                        // per approach
                        for (int k = 1; k <= 3; k++)
                        {
                            // Saturated results start as copies of the uniform delay, stops and
                            // queue and of the group capacity.
                            TimerGroupSaturatedDelay[I, J, k] = TimerGroupUniformDelay[I, J, k];
                            TimerGroupSaturatedStops[I, J, k] = TimerGroupUniformStops[I, J, k];
                            TimerGroupSaturatedQueue[I, J, k] = TimerGroupUniformQueue[I, J, k];
                            TimerGroupSaturatedCapacity[I, J, k] = TimerGroupCapacity[I, J, k];
                        }
                    }
                }
            }
            else if (Operators.ConditionalCompareObjectEqual(StageNo, 3, false))
            {
                // Restore original volumes for a single-period analysis
                if (MultiPeriod <= 1)
                {
                    // Only single-period runs are restored; multi-period runs keep the last
                    // period's volumes.
                    for (int I = 1; I <= endPoint; I++)
                    {
                        for (int J = 1; J <= 18; J++)
                            IntVolumeN[I, J] = IntOriginalVolumeN[I, J];
                    }
                }
            }
        }

        #endregion
    }
}
