/*
 * Builds, for one upstream intersection, a per-second discharge flow profile over one rounded
 * cycle for each lane-group slot of the signal timers, and writes it into the caller's
 * DischargeFlowProfileT with one row per slot. Three movement numbers are chosen from whether
 * segNo equals upInt. The method then walks timers 1–8 and slots 1–3, and for each slot holding
 * one of those movements picks a case from the left-turn mode, the phase sequence and the
 * lane-group strings. Each case cuts the cycle into saturated, arrival-rate and empty pieces using
 * the shared timer arrays. It then scales the piece rates so that one cycle carries the movement's
 * cycle volume. Because rows are indexed by slot, a later timer that handles the same slot
 * replaces an earlier timer's row.
 */
using System;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using HCM7thLib;


// Top Level Class

namespace HCM7thLib
{
    public partial class HCM : GlobalConstants
    {
        /// <summary>
        /// Fills rows 1–3 of DischargeFlowProfileT in place and never reassigns segNo, upInt or the
        /// array reference; segNo is only compared with upInt. The caller's array needs at least
        /// five rows, because the clearing loop writes row 4. It also needs at least max(cycleL, 2)
        /// columns, because the clearing loop writes columns 0 and 1 and each profile loop writes
        /// columns 0 to cycleL − 1.
        /// </summary>
        public virtual void ComputeDischargeProfile(ref int segNo, ref int upInt, ref float[,] DischargeFlowProfileT)
        {

            // i is the movement read from the current slot, j the timer and k the slot, which is
            // also the output row. s counts seconds within one cycle, tm is the unwrapped second,
            // and conP is the column that tm wraps to.
            int i, j, k, s, P, conP, P1, P2, tm;
            float qDis, qOnGreen, qOnRed, effGreen, pGreen;
            float satRate1, satRate2, satRate3;
            // s0–s5 and te are whole-second boundaries of the profile pieces, on the same clock as
            // TimerStartTime. Each branch clamps them so that the pieces it uses start no later
            // than they end.
            int s0, s1, s2, s3, s4, s5, te;
            int thM, opM, adM, opM2, adM2, opTno, opLnTHRT;
            float sRatio, tRatio, lPortion = 0f, rPortion = 0f, tSat, vol, Qsd, Qpd;
            // These sneak rates live at method scope, so they survive across timers and slots
            // within one call. The multi-lane branch recomputes them only when effGreen > 0;
            // otherwise it reuses the last values set in this call, or 0.
            float sneakL = 0f, sneakT = 0f, sneakR = 0f;
            float[,] Qs;    //the discharge flow profile of the left lanes of the selected upstream intersection, read it from left to right
            float[,] Qp;    //the discharge flow profile of the lanes that are other than left and right, read it from left to right 
            float[,] Qr;    //the discharge flow profile of the right lanes of the selected upstream intersection, read it from left to right

            int cycleL;
            // Cycle length is rounded half up to whole seconds, so 89.5 becomes 90. checked makes
            // a value outside the int range throw OverflowException instead of wrapping.
            cycleL = checked((int)Math.Floor((double)(CycleLength[upInt] / 1f + 0.5)));
            // There are at least two columns even when cycleL is 0 or 1. Only rows 1–3 and columns
            // 0 to cycleL − 1 are used below.
            Qs = new float[5, Math.Max(cycleL, 2)];
            Qp = new float[5, Math.Max(cycleL, 2)];
            Qr = new float[5, Math.Max(cycleL, 2)];

            // The three movement numbers handled depend on whether segNo equals upInt. Slots
            // holding any other movement are skipped and their rows are left as they were.
            if (segNo == upInt)
            {
                thM = 7;
                adM = 2;
                opM = 18;
            }
            else
            {
                thM = 3;
                adM = 6;
                opM = 14;
            }

            //determine the discharge profile for the selected upstream intersection
            //use the temporary array Qs, Qp, Qr

            k = 1;
            // Resets only columns 0 and 1 of rows 1–4. The other columns keep whatever the caller
            // passed until a profile loop below rewrites that row.
            do
            {
                s = 0;
                do
                {
                    DischargeFlowProfileT[k, s] = 0f;
                    s = checked(s + 1);
                }
                while (s <= 1);
                k = checked(k + 1);
            }
            while (k <= 4);

            // Timers 1 to 8 at the upstream intersection.
            j = 1;
            do
            {
                // Index 0 of the slot dimension holds the phase P2, which selects the
                // PhaseLeftModeN and PhaseSequenceN entries tested below.
                P2 = TimerPhaseAssign[upInt, j, 0];
                //in each timer, there may be more than 4 phases, we calculate the movements one by one
                k = 1;
                // Slots 1 to 3 of timer j. Because k is also the output row, a movement handled in
                // the same slot by two timers ends up with the later timer's profile.
                do
                {
                    i = TimerPhaseAssign[upInt, j, k];

                    // Only thM, adM and opM get a profile. For any other movement, row k is not
                    // written by this timer.
                    if (i == thM | i == adM | i == opM)
                    {
                        opM2 = 0;
                        adM2 = 0;
                        opTno = 0;
                        opLnTHRT = 0;
                        //the opposed movment of the adjacent movement
                        //the adjacent movment of the opposed movement
                        object argM;
                        // For opM the lookups take i − 10 and i itself is left alone. For adM and
                        // thM, i is boxed, passed by reference and read back with
                        // Conversions.ToInteger after each call, so any change a lookup makes to
                        // its argument carries into i.
                        if (i == opM)
                        {
                            argM = checked(i - 10);
                            opM2 = getOpposingMvmt(ref argM);
                            argM = checked(i - 10);
                            adM2 = getAdjacentMvmt(ref argM);
                        }
                        else if (i == adM)
                        {
                            argM = i;
                            opM2 = getOpposingMvmt(ref argM);
                            i = Conversions.ToInteger(argM);
                            argM = i;
                            adM2 = getAdjacentMvmt(ref argM);
                            i = Conversions.ToInteger(argM);
                        }
                        else
                        {
                            argM = i;
                            opM2 = getOpposingMvmt(ref argM);
                            i = Conversions.ToInteger(argM);
                        }

                        // opTno is the timer that getTimerNo returns for opM2, and opLnTHRT is
                        // what getLongerLTTHRT returns for that timer. Together they index
                        // TimerQueClearTime[upInt, opTno, opLnTHRT], which several branches use as
                        // Qpd, the offset of their second saturated piece.
                        object argupInt = upInt;
                        object argopM2 = opM2;
                        opTno = getTimerNo(ref argupInt, ref argopM2);
                        object argupInt1 = upInt;
                        object argopTno = opTno;
                        opLnTHRT = getLongerLTTHRT(ref argupInt1, ref argopTno);
                        // P selects which lane-group slot (1–3) of timer j supplies
                        // TimerQueClearTime, TimerQueServeTime and TimerGroupSatFlow. It stays 0
                        // when the movement is opM or adM and no slot string matches.
                        P = 0;
                        if (i == thM)
                        {
                            P = 1;
                        }
                        if (i == adM)
                        {
                            // The checks run in the order 1, 3, 2 and the last match wins. A "T"
                            // in slot 2 therefore beats one in slot 3, which beats one in slot 1.
                            if ((TimerGroupAssignedLanes[upInt, j, 1]).IndexOf("T", 0, StringComparison.Ordinal) >= 0) P = 1;
                            if ((TimerGroupAssignedLanes[upInt, j, 3]).IndexOf("T", 0, StringComparison.Ordinal) >= 0) P = 3;
                            if ((TimerGroupAssignedLanes[upInt, j, 2]).IndexOf("T", 0, StringComparison.Ordinal) >= 0) P = 2;
                        }
                        if (i == opM)
                        {
                            // The checks run in the order 1, 2, 3 and the last match wins, so the
                            // highest slot whose string contains "R" is chosen.
                            if ((TimerGroupAssignedLanes[upInt, j, 1]).IndexOf("R", 0, StringComparison.Ordinal) >= 0) P = 1;
                            if ((TimerGroupAssignedLanes[upInt, j, 2]).IndexOf("R", 0, StringComparison.Ordinal) >= 0) P = 2;
                            if ((TimerGroupAssignedLanes[upInt, j, 3]).IndexOf("R", 0, StringComparison.Ordinal) >= 0) P = 3;
                        }
                        // Effective green is timer duration minus intergreen minus start-up lost
                        // time plus end use, floored at 0. For example, 40 − 5 − 2 + 2 gives 35 s.
                        effGreen = TimerDuration[upInt, j] - TimerIntergreen[upInt, j] - IntStartUpLostTimeN[upInt, i] + IntEndUseN[upInt, i];
                        if (effGreen < 0) effGreen = 0;
                        // Every boundary, rate and offset is reset for each slot, so a branch that
                        // leaves one unset cannot pick up the previous slot's value.
                        s0 = 0;
                        s1 = 0;
                        s2 = 0;
                        s3 = 0;
                        satRate2 = 0;
                        satRate3 = 0;
                        satRate1 = 0;
                        s4 = 0;
                        s5 = 0;
                        te = 0;
                        Qsd = 0;
                        Qpd = 0;
                        //check IntLanesN
                        if (IntLanesN[upInt, i] > 0)
                        { qDis = IntDischargeVolumeN[upInt, i] / IntLanesN[upInt, i] / 3600f; }
                        else { qDis = IntDischargeVolumeN[upInt, i] / 3600f; }
                        // pGreen is the share of the movement's volume arriving during effective
                        // green.
                        pGreen = IntPortionOnGreenN[upInt, i];
                        // Splits the per-lane rate qDis into an arrival rate during effective
                        // green and one during the rest of the cycle, so together they carry
                        // qDis·C per cycle. For example, qDis 0.1 veh/s, C 100, effGreen 40 and
                        // pGreen 0.6 give qOnGreen 0.15 (6 veh in 40 s) and qOnRed ≈ 0.067 (4 veh
                        // in 60 s).
                        if (effGreen > 0)
                        {
                            qOnGreen = pGreen * qDis * CycleLength[upInt] / effGreen * 1f;
                            qOnRed = (1f - pGreen) * qDis * CycleLength[upInt] / (CycleLength[upInt] - effGreen) * 1f;
                        }
                        else
                        {
                            // With no effective green, nothing arrives on green and the whole rate
                            // counts as red-time arrivals.
                            qOnGreen = 0;
                            qOnRed = qDis * 1f;
                        }

                        // thM case when the phase's left mode is "Pr/Pm" and the movement has
                        // lanes. The profile has a saturated piece after start-up lost time, then
                        // green arrivals to the end of green, then a second saturated piece at
                        // satRate2 whose start Qsd depends on whether the phase sequence is "Lead"
                        // or "Lag".
                        if (i == thM & Operators.CompareString(PhaseLeftModeN[upInt, P2], "Pr/Pm", false) == 0 & IntLanesN[upInt, i] > 0)
                        {
                            // Both rates are converted from vehicles per hour to vehicles per
                            // second; satRate1 is per lane.
                            satRate1 = TimerMvmtSatFlow[upInt, j, k] / IntLanesN[upInt, i] / 3600f * 1f;
                            satRate2 = TimerPermSatFlow[upInt, j] / 3600f * 1f;
                            if (Operators.CompareString(PhaseSequenceN[upInt, P2], "Lead", false) == 0)
                            {
                                // For "Lead", the second piece is placed after this timer's end,
                                // delayed by the opposing queue clear time Qpd.
                                Qsd = TimerStartTime[upInt, j] + TimerDuration[upInt, j];
                                Qpd = TimerQueClearTime[upInt, opTno, opLnTHRT];
                            }
                            else if (Operators.CompareString(PhaseSequenceN[upInt, P2], "Lag", false) == 0)
                            {
                                // For "Lag", the start moves back by the permitted effective green
                                // and is wrapped into [0, cycleL). The double % is needed because
                                // C # % keeps the dividend's sign. With start 10, green 25 and
                                // cycle 100: (−15 % 100 + 100) % 100 = 85.
                                Qsd = ((TimerStartTime[upInt, j] - TimerPermEffGreen[upInt, j]) % cycleL + cycleL) % cycleL;
                                Qpd = TimerPermEffGreen[upInt, j] - TimerPermServeTime[upInt, j];
                                // When the permitted serve time exceeds the permitted effective
                                // green, the wait is taken as 0 rather than negative.
                                if (Qpd < 0) Qpd = 0;
                            }
                            else
                            {
                                Qsd = 0;
                                Qpd = 0;
                            }
                            // s1 ends lost time, s2 ends the first saturated discharge and s3 ends
                            // effective green. s4 and s5 bound the second saturated piece, and te
                            // is the end of the opposing timer's effective green plus this
                            // movement's end use.
                            s0 = checked((int)Math.Floor((double)(TimerStartTime[upInt, j] / 1f + 0.5)));
                            s1 = checked((int)Math.Floor((double)((TimerStartTime[upInt, j] + IntStartUpLostTimeN[upInt, i]) / 1f + 0.5)));
                            s2 = checked((int)Math.Floor((double)((TimerStartTime[upInt, j] + IntStartUpLostTimeN[upInt, i] + TimerQueClearTime[upInt, j, P]) / 1f + 0.5)));
                            s3 = checked((int)Math.Floor((double)((TimerStartTime[upInt, j] + TimerDuration[upInt, j] - TimerIntergreen[upInt, j] + IntEndUseN[upInt, i]) / 1f + 0.5)));
                            s4 = checked((int)Math.Floor((double)((Qsd + IntStartUpLostTimeN[upInt, i] + Qpd) / 1f + 0.5)));
                            s5 = checked((int)Math.Floor((double)((Qsd + IntStartUpLostTimeN[upInt, i] + Qpd + TimerPermQueServeTime[upInt, j]) / 1f + 0.5)));
                            te = checked((int)Math.Floor((double)((TimerEndTime[upInt, opTno] - TimerIntergreen[upInt, opTno] + IntEndUseN[upInt, i]) / 1f + 0.5)));
                            // Clamped from the back so that s4 ≤ s5 ≤ te and s0 ≤ s1 ≤ s2 ≤ s3.
                            // The two chains are not ordered against each other.
                            if (s5 > te) { s5 = te; }
                            if (s4 > s5) { s4 = s5; }
                            if (s2 > s3) { s2 = s3; }
                            if (s1 > s2) { s1 = s2; }
                            if (s0 > s1) { s0 = s1; }
                            // When the second saturated piece runs right up to te, the single
                            // second at te carries tSat = Sneakers vehicles. Otherwise that second
                            // gets nothing extra.
                            if (s5 == te)
                            {
                                tSat = Sneakers;
                            }
                            else
                            {
                                tSat = 0;
                            }
                            // Scales the piece rates so their sum over the cycle equals
                            // qDis·cycleL, the per-lane volume per cycle. The denominator is each
                            // rate times its piece length, plus the one tSat second; 0.0001 keeps
                            // it non-zero. For example, qDis 0.1, cycleL 100 and a denominator of
                            // 12 give 10/12 ≈ 0.83.
                            sRatio = (float)(qDis * 1f * cycleL / ((s2 - s1) * satRate1 + (s5 - s4) * satRate2 + tSat + (s3 - s2) * qOnGreen + (te - s5) * qOnRed + 0.0001));
                            // A ratio below 0.001, as with zero volume, is raised to 0.001, so the
                            // profile keeps a small value wherever a rate is non-zero.
                            if (sRatio < 0.001) { sRatio = 0.001f; }
                            // One pass over cycleL consecutive seconds, starting at the earlier of
                            // s0 and s4. With tm non-negative, tm % cycleL hits each column 0 to
                            // cycleL − 1 once, so the whole row is rewritten.
                            for (s = 0; s <= cycleL - 1; s = checked(s + 1))
                            {
                                if (s0 < s4)
                                {
                                    tm = checked(s + s0);
                                }
                                else
                                {
                                    tm = checked(s + s4);
                                }
                                // Pieces are tested on the unwrapped tm and only the column wraps,
                                // so a piece that runs past the cycle end continues at the start
                                // of the row.
                                conP = tm % cycleL;
                                // The first matching piece wins. Seconds outside every piece, such
                                // as before s1 or after te, get 0.
                                if (tm >= s1 & tm < s2)
                                {
                                    DischargeFlowProfileT[k, conP] = satRate1 * sRatio;
                                }
                                else if (tm >= s2 & tm < s3)
                                {
                                    DischargeFlowProfileT[k, conP] = qOnGreen * sRatio;
                                }
                                else if (tm >= s4 & tm < s5)
                                {
                                    DischargeFlowProfileT[k, conP] = satRate2 * sRatio;
                                }
                                else if (tm >= s5 & tm < te)
                                {
                                    DischargeFlowProfileT[k, conP] = qOnRed * sRatio;
                                }
                                else if (tm == s5 & tm == te)
                                {
                                    DischargeFlowProfileT[k, conP] = tSat * sRatio;
                                }
                                else
                                {
                                    DischargeFlowProfileT[k, conP] = 0;
                                }
                            }
                        }
                        else if (i == thM & Operators.CompareString(PhaseLeftModeN[upInt, P2], "Perm.", false) == 0 & IntLanesN[upInt, i] > 0)
                        {
                            // thM case with "Perm." left mode and its own lanes. The profile has a
                            // satRate2 piece from s1 to s2, green arrivals to s3, satRate1 from s4
                            // to s5 and green arrivals to te. s1 waits for
                            // TimerQueServeTimeBeforeBlk of the opposing timer.
                            satRate1 = TimerMvmtSatFlow[upInt, j, k] / IntLanesN[upInt, i] / 3600f * 1f;
                            satRate2 = TimerGdiffSatFlow[upInt, j] / 3600f * 1f;
                            Qpd = TimerQueClearTime[upInt, opTno, opLnTHRT];
                            // Unlike the "Pr/Pm" case, all boundaries here count from this timer's
                            // own start.
                            s0 = checked((int)Math.Floor((double)(TimerStartTime[upInt, j] / 1f + 0.5)));
                            s1 = checked((int)Math.Floor((double)((TimerStartTime[upInt, j] + IntStartUpLostTimeN[upInt, i] + TimerQueServeTimeBeforeBlk[upInt, opTno]) / 1f + 0.5)));
                            s2 = checked((int)Math.Floor((double)((TimerStartTime[upInt, j] + IntStartUpLostTimeN[upInt, i] + TimerQueClearTime[upInt, j, P]) / 1f + 0.5)));
                            // s3 and s4 are computed the same way. After clamping, s3 = min(s3,
                            // s4) equals s4, so [s3, s4) is always empty.
                            s3 = checked((int)Math.Floor((double)((TimerStartTime[upInt, j] + IntStartUpLostTimeN[upInt, i] + Qpd) / 1f + 0.5)));
                            s4 = checked((int)Math.Floor((double)((TimerStartTime[upInt, j] + IntStartUpLostTimeN[upInt, i] + Qpd) / 1f + 0.5)));
                            s5 = checked((int)Math.Floor((double)((TimerStartTime[upInt, j] + IntStartUpLostTimeN[upInt, i] + Qpd + TimerQueServeTime[upInt, j, P]) / 1f + 0.5)));
                            // Here te is the end of this timer's own effective green, not the
                            // opposing timer's.
                            te = checked((int)Math.Floor((double)((TimerStartTime[upInt, j] + TimerDuration[upInt, j] - TimerIntergreen[upInt, j] + IntEndUseN[upInt, i]) / 1f + 0.5)));
                            // A full back-to-front chain gives s0 ≤ s1 ≤ s2 ≤ s3 ≤ s4 ≤ s5 ≤ te.
                            if (s5 > te) { s5 = te; }
                            if (s4 > s5) { s4 = s5; }
                            if (s3 > s4) { s3 = s4; }
                            if (s2 > s3) { s2 = s3; }
                            if (s1 > s2) { s1 = s2; }
                            if (s0 > s1) { s0 = s1; }
                            // As in the "Pr/Pm" case, the second at te carries Sneakers vehicles
                            // only when the last saturated piece ends exactly at te.
                            if (s5 == te)
                            {
                                tSat = Sneakers;
                            }
                            else
                            {
                                tSat = 0;
                            }
                            // Same normalization, with weights that follow this branch's pieces:
                            // satRate2 comes first, satRate1 second, and both gaps use qOnGreen.
                            sRatio = (float)(qDis * 1f * cycleL / ((s2 - s1) * satRate2 + (s5 - s4) * satRate1 + tSat + (s3 - s2) * qOnGreen + (te - s5) * qOnGreen + 0.0001));
                            if (sRatio < 0.001) { sRatio = 0.001f; }
                            for (s = 0; s <= cycleL - 1; s = checked(s + 1))
                            {
                                // The scan starts at s0, the timer start, so seconds from s0 to s1
                                // fall through to 0.
                                tm = checked(s + s0);
                                conP = tm % cycleL;
                                if (tm >= s1 & tm < s2)
                                {
                                    DischargeFlowProfileT[k, conP] = satRate2 * sRatio;
                                }
                                else if (tm >= s2 & tm < s3)
                                {
                                    DischargeFlowProfileT[k, conP] = qOnGreen * sRatio;
                                }
                                else if (tm >= s4 & tm < s5)
                                {
                                    DischargeFlowProfileT[k, conP] = satRate1 * sRatio;
                                }
                                else if (tm >= s5 & tm < te)
                                {
                                    DischargeFlowProfileT[k, conP] = qOnGreen * sRatio;
                                }
                                else if (tm == s5 & tm == te)
                                {
                                    DischargeFlowProfileT[k, conP] = tSat * sRatio;
                                }
                                else
                                {
                                    DischargeFlowProfileT[k, conP] = 0;
                                }
                            }
                        }
                        else if (i == thM & Operators.CompareString(PhaseLeftModeN[upInt, P2], "Perm.", false) == 0 & IntLanesN[upInt, i] == 0)
                        {
                            // thM case with "Perm." mode and no exclusive lanes. Both saturated
                            // rates are scaled by the left share in the inside lane. qDis is the
                            // whole movement rate here, since with IntLanesN at 0 it was not
                            // divided by lanes.
                            satRate2 = TimerGdiffSatFlow[upInt, j] * TimerPortionLeftsInsideLane[upInt, j] / 3600f * 1f;
                            satRate1 = TimerSharedSatFlowS_in[upInt, j] * TimerPortionLeftsInsideLane[upInt, j] / 3600f * 1f;
                            // Qpd and the boundaries follow the same layout as the exclusive-lane
                            // "Perm." case.
                            Qpd = TimerQueClearTime[upInt, opTno, opLnTHRT];
                            s0 = checked((int)Math.Floor((double)(TimerStartTime[upInt, j] / 1f + 0.5)));
                            s1 = checked((int)Math.Floor((double)((TimerStartTime[upInt, j] + IntStartUpLostTimeN[upInt, i] + TimerQueServeTimeBeforeBlk[upInt, opTno]) / 1f + 0.5)));
                            s2 = checked((int)Math.Floor((double)((TimerStartTime[upInt, j] + IntStartUpLostTimeN[upInt, i] + TimerQueClearTime[upInt, j, P]) / 1f + 0.5)));
                            s3 = checked((int)Math.Floor((double)((TimerStartTime[upInt, j] + IntStartUpLostTimeN[upInt, i] + Qpd) / 1f + 0.5)));
                            s4 = checked((int)Math.Floor((double)((TimerStartTime[upInt, j] + IntStartUpLostTimeN[upInt, i] + Qpd) / 1f + 0.5)));
                            s5 = checked((int)Math.Floor((double)((TimerStartTime[upInt, j] + IntStartUpLostTimeN[upInt, i] + Qpd + TimerQueServeTime[upInt, j, P]) / 1f + 0.5)));
                            te = checked((int)Math.Floor((double)((TimerStartTime[upInt, j] + TimerDuration[upInt, j] - TimerIntergreen[upInt, j] + IntEndUseN[upInt, i]) / 1f + 0.5)));
                            if (s5 > te) { s5 = te; }
                            if (s4 > s5) { s4 = s5; }
                            if (s3 > s4) { s3 = s4; }
                            if (s2 > s3) { s2 = s3; }
                            if (s1 > s2) { s1 = s2; }
                            if (s0 > s1) { s0 = s1; }
                            if (s5 == te)
                            {
                                // The end-of-green second carries 1 plus the inside-lane left
                                // share instead of Sneakers. For example, a share of 0.3 gives
                                // 1.3.
                                tSat = 1f + TimerPortionLeftsInsideLane[upInt, j];
                            }
                            else
                            {
                                tSat = 0;
                            }
                            // Normalized as in the exclusive-lane "Perm." case, with the
                            // shared-lane rates.
                            sRatio = (float)(qDis * 1f * cycleL / ((s2 - s1) * satRate2 + (s5 - s4) * satRate1 + tSat + (s3 - s2) * qOnGreen + (te - s5) * qOnGreen + 0.0001));
                            if (sRatio < 0.001) { sRatio = 0.001f; }
                            for (s = 0; s <= cycleL - 1; s = checked(s + 1))
                            {
                                tm = checked(s + s0);
                                conP = tm % cycleL;
                                if (tm >= s1 & tm < s2)
                                {
                                    DischargeFlowProfileT[k, conP] = satRate2 * sRatio;
                                }
                                else if (tm >= s2 & tm < s3)
                                {
                                    DischargeFlowProfileT[k, conP] = qOnGreen * sRatio;
                                }
                                else if (tm >= s4 & tm < s5)
                                {
                                    DischargeFlowProfileT[k, conP] = satRate1 * sRatio;
                                }
                                else if (tm >= s5 & tm < te)
                                {
                                    DischargeFlowProfileT[k, conP] = qOnGreen * sRatio;
                                }
                                else if (tm == s5 & tm == te)
                                {
                                    DischargeFlowProfileT[k, conP] = tSat * sRatio;
                                }
                                else
                                {
                                    DischargeFlowProfileT[k, conP] = 0;
                                }
                            }
                        }
                        else if (i == opM & Operators.CompareString(TimerGroupAssignedLanes[upInt, j, 1], "L+T+R", false) == 0)
                        {
                            // opM case when slot 1 is a single "L+T+R" lane. All three rates are
                            // scaled by the right share in the outside lane. Six pieces follow
                            // lost time: satRate3 until the pre-blocking queue is served, green
                            // arrivals to the first block, satRate2 to queue clear, green arrivals
                            // to Qpd, satRate1 for the queue-serve time, then green arrivals to
                            // te.
                            satRate3 = TimerSharedSatFlowS_out[upInt, j] * TimerPortionRightsOutsideLane[upInt, j] / 3600f * 1f;
                            satRate2 = TimerGdiffSatFlow[upInt, j] * TimerPortionRightsOutsideLane[upInt, j] / 3600f * 1f;
                            satRate1 = TimerSharedSatFlowS_in[upInt, j] * TimerPortionRightsOutsideLane[upInt, j] / 3600f * 1f;
                            Qpd = TimerQueClearTime[upInt, opTno, opLnTHRT];
                            // s0 already includes the start-up lost time, so the first piece
                            // begins at s0 and so does the row scan.
                            s0 = checked((int)Math.Floor((double)((TimerStartTime[upInt, j] + IntStartUpLostTimeN[upInt, i]) / 1f + 0.5)));
                            // The pre-blocking serve time and the time to first block come from
                            // this timer j, not the opposing timer.
                            s1 = checked((int)Math.Floor((double)((TimerStartTime[upInt, j] + IntStartUpLostTimeN[upInt, i] + TimerQueServeTimeBeforeBlk[upInt, j]) / 1f + 0.5)));
                            s2 = checked((int)Math.Floor((double)((TimerStartTime[upInt, j] + IntStartUpLostTimeN[upInt, i] + TimerTimeToFirstBlk[upInt, j]) / 1f + 0.5)));
                            s3 = checked((int)Math.Floor((double)((TimerStartTime[upInt, j] + IntStartUpLostTimeN[upInt, i] + TimerQueClearTime[upInt, j, P]) / 1f + 0.5)));
                            s4 = checked((int)Math.Floor((double)((TimerStartTime[upInt, j] + IntStartUpLostTimeN[upInt, i] + Qpd) / 1f + 0.5)));
                            s5 = checked((int)Math.Floor((double)((TimerStartTime[upInt, j] + IntStartUpLostTimeN[upInt, i] + Qpd + TimerQueServeTime[upInt, j, P]) / 1f + 0.5)));
                            te = checked((int)Math.Floor((double)((TimerStartTime[upInt, j] + TimerDuration[upInt, j] - TimerIntergreen[upInt, j] + IntEndUseN[upInt, i]) / 1f + 0.5)));
                            if (s5 > te) { s5 = te; }
                            if (s4 > s5) { s4 = s5; }
                            if (s3 > s4) { s3 = s4; }
                            if (s2 > s3) { s2 = s3; }
                            if (s1 > s2) { s1 = s2; }
                            if (s0 > s1) { s0 = s1; }
                            // There is no tSat second in this case, so the denominator is just the
                            // six rate-times-length terms.
                            sRatio = (float)(qDis * 1f * cycleL / ((s1 - s0) * satRate3 + (s2 - s1) * qOnGreen + (s3 - s2) * satRate2 + (s4 - s3) * qOnGreen + (s5 - s4) * satRate1 + (te - s5) * qOnGreen + 0.0001));
                            if (sRatio < 0.001) { sRatio = 0.001f; }
                            for (s = 0; s <= cycleL - 1; s = checked(s + 1))
                            {
                                tm = checked(s + s0);
                                conP = tm % cycleL;
                                if (tm >= s0 & tm < s1)
                                {
                                    DischargeFlowProfileT[k, conP] = satRate3 * sRatio;
                                }
                                else if (tm >= s1 & tm < s2)
                                {
                                    DischargeFlowProfileT[k, conP] = qOnGreen * sRatio;
                                }
                                else if (tm >= s2 & tm < s3)
                                {
                                    DischargeFlowProfileT[k, conP] = satRate2 * sRatio;
                                }
                                else if (tm >= s3 & tm < s4)
                                {
                                    DischargeFlowProfileT[k, conP] = qOnGreen * sRatio;
                                }
                                else if (tm >= s4 & tm < s5)
                                {
                                    DischargeFlowProfileT[k, conP] = satRate1 * sRatio;
                                }
                                else if (tm >= s5 & tm < te)
                                {
                                    DischargeFlowProfileT[k, conP] = qOnGreen * sRatio;
                                }
                                else
                                {
                                    DischargeFlowProfileT[k, conP] = 0;
                                }
                            }
                        }
                        else if (i == opM & Operators.CompareString(TimerGroupAssignedLanes[upInt, j, 3], "T+R", false) == 0)
                        {
                            // opM case with "T+R" in slot 3. If adM2 has no lanes and movement i −
                            // 10 has more than one, the shared outside-lane rate is used. If adM2
                            // has lanes, the slot-P group rate is used. Otherwise the saturated
                            // rate is 0 and only green arrivals remain.
                            if (IntLanesN[upInt, adM2] == 0 & IntLanesN[upInt, checked(i - 10)] > 1)
                            {
                                satRate3 = 0;
                                satRate2 = 0;
                                satRate1 = TimerSharedSatFlowS_out[upInt, j] * TimerPortionRightsOutsideLane[upInt, j] / 3600f * 1f;
                            }
                            else if (IntLanesN[upInt, adM2] > 0)
                            {
                                satRate3 = 0;
                                satRate2 = 0;
                                satRate1 = TimerGroupSatFlow[upInt, j, P] * TimerPortionRightsOutsideLane[upInt, j] / 3600f * 1f;
                            }
                            else
                            {
                                satRate3 = 0;
                                satRate2 = 0;
                                satRate1 = 0;
                            }

                            // A basic four-boundary layout: timer start, end of lost time, end of
                            // queue clear and end of effective green.
                            s0 = checked((int)Math.Floor((double)(TimerStartTime[upInt, j] / 1f + 0.5)));
                            s1 = checked((int)Math.Floor((double)((TimerStartTime[upInt, j] + IntStartUpLostTimeN[upInt, i]) / 1f + 0.5)));
                            s2 = checked((int)Math.Floor((double)((TimerStartTime[upInt, j] + IntStartUpLostTimeN[upInt, i] + TimerQueClearTime[upInt, j, P]) / 1f + 0.5)));
                            s3 = checked((int)Math.Floor((double)((TimerStartTime[upInt, j] + TimerDuration[upInt, j] - TimerIntergreen[upInt, j] + IntEndUseN[upInt, i]) / 1f + 0.5)));
                            // The clamps here run front to back: s0 against s1, then s1 against
                            // s2, then s2 against s3.
                            if (s0 > s1) { s0 = s1; }
                            if (s1 > s2) { s1 = s2; }
                            if (s2 > s3) { s2 = s3; }

                            // Only two pieces contribute. satRate2 and satRate3 were set to 0 and
                            // play no part in this case.
                            sRatio = (float)(qDis * 1f * cycleL / ((s2 - s1) * satRate1 + (s3 - s2) * qOnGreen + 0.0001));
                            if (sRatio < 0.001) { sRatio = 0.001f; }
                            for (s = 0; s <= cycleL - 1; s = checked(s + 1))
                            {
                                tm = checked(s + s0);
                                conP = tm % cycleL;
                                if (tm >= s1 & tm < s2)
                                {
                                    DischargeFlowProfileT[k, conP] = satRate1 * sRatio;
                                }
                                else if (tm >= s2 & tm < s3)
                                {
                                    DischargeFlowProfileT[k, conP] = qOnGreen * sRatio;
                                }
                                else
                                {
                                    DischargeFlowProfileT[k, conP] = 0;
                                }
                            }
                        }
                        else if (i == adM & (Operators.CompareString(TimerGroupAssignedLanes[upInt, j, 1], "L+T+R", false) == 0 & Operators.CompareString(TimerGroupAssignedLanes[upInt, j, 2], "", false) == 0 & Operators.CompareString(TimerGroupAssignedLanes[upInt, j, 3], "", false) == 0 | Operators.CompareString(TimerGroupAssignedLanes[upInt, j, 1], "L+T", false) == 0 & Operators.CompareString(TimerGroupAssignedLanes[upInt, j, 2], "", false) == 0 & Operators.CompareString(TimerGroupAssignedLanes[upInt, j, 3], "R", false) == 0))
                        {
                            // The branch matches adM with slot 1 "L+T+R" and slots 2 and 3 empty,
                            // or slot 1 "L+T", slot 2 empty and slot 3 "R". For "L+T+R", satRate3
                            // uses the through share of non-left traffic: left 0.2 and right 0.1
                            // give (1 − 0.2 − 0.1)/(1 − 0.2) = 0.875.
                            if (Operators.CompareString(TimerGroupAssignedLanes[upInt, j, 1], "L+T+R", false) == 0)
                            {
                                lPortion = TimerPortionLeftsInsideLane[upInt, j];
                                rPortion = TimerPortionRightsOutsideLane[upInt, j];
                                // A left share of 1 or more would make the divisor 0 or negative,
                                // so the through share is taken as 0 then.
                                if (lPortion < 1d)
                                {
                                    tRatio = (1f - lPortion - rPortion) / (1f - lPortion);
                                }
                                else
                                {
                                    tRatio = 0;
                                }
                                if (tRatio < 0) { tRatio = 0; }
                                satRate3 = TimerSharedSatFlowS_out[upInt, j] * tRatio / 3600f * 1f;
                            }
                            else if (Operators.CompareString(TimerGroupAssignedLanes[upInt, j, 1], "L+T", false) == 0)
                            {
                                lPortion = TimerPortionLeftsInsideLane[upInt, j];
                                rPortion = 0;
                                tRatio = 1f;
                                // With a separate right lane, the first piece uses the movement's
                                // saturation flow times its spillback and mid-segment factors,
                                // unscaled by any share.
                                satRate3 = IntSatFlowN[upInt, i] * IntSpillbackFactorN[upInt, i] * IntMidSegCapFactorN[upInt, i] / 3600f * 1f;
                            }
                            // tRatio is recomputed as the plain through share for satRate2 and
                            // satRate1; for example, 1 − 0.2 − 0.1 = 0.7. The earlier value only
                            // feeds satRate3.
                            tRatio = 1f - lPortion - rPortion;
                            if (tRatio < 0) { tRatio = 0; }
                            satRate2 = TimerGdiffSatFlow[upInt, j] * tRatio / 3600f * 1f;
                            satRate1 = TimerSharedSatFlowS_in[upInt, j] * tRatio / 3600f * 1f;
                            Qpd = TimerQueClearTime[upInt, opTno, opLnTHRT];
                            // Same six-piece layout as the "L+T+R" opM case, using this timer's
                            // pre-blocking serve time, time to first block and slot-P queue times.
                            s0 = checked((int)Math.Floor((double)((TimerStartTime[upInt, j] + IntStartUpLostTimeN[upInt, i]) / 1f + 0.5)));
                            s1 = checked((int)Math.Floor((double)((TimerStartTime[upInt, j] + IntStartUpLostTimeN[upInt, i] + TimerQueServeTimeBeforeBlk[upInt, j]) / 1f + 0.5)));
                            s2 = checked((int)Math.Floor((double)((TimerStartTime[upInt, j] + IntStartUpLostTimeN[upInt, i] + TimerTimeToFirstBlk[upInt, j]) / 1f + 0.5)));
                            s3 = checked((int)Math.Floor((double)((TimerStartTime[upInt, j] + IntStartUpLostTimeN[upInt, i] + TimerQueClearTime[upInt, j, P]) / 1f + 0.5)));
                            s4 = checked((int)Math.Floor((double)((TimerStartTime[upInt, j] + IntStartUpLostTimeN[upInt, i] + Qpd) / 1f + 0.5)));
                            s5 = checked((int)Math.Floor((double)((TimerStartTime[upInt, j] + IntStartUpLostTimeN[upInt, i] + Qpd + TimerQueServeTime[upInt, j, P]) / 1f + 0.5)));
                            te = checked((int)Math.Floor((double)((TimerStartTime[upInt, j] + TimerDuration[upInt, j] - TimerIntergreen[upInt, j] + IntEndUseN[upInt, i]) / 1f + 0.5)));
                            if (s5 > te) { s5 = te; }
                            if (s4 > s5) { s4 = s5; }
                            if (s3 > s4) { s3 = s4; }
                            if (s2 > s3) { s2 = s3; }
                            if (s1 > s2) { s1 = s2; }
                            if (s0 > s1) { s0 = s1; }

                            // Normalized to qDis·cycleL over the six pieces. There is no tSat term
                            // here.
                            sRatio = (float)(qDis * 1f * cycleL / ((s1 - s0) * satRate3 + (s2 - s1) * qOnGreen + (s3 - s2) * satRate2 + (s4 - s3) * qOnGreen + (s5 - s4) * satRate1 + (te - s5) * qOnGreen + 0.0001));
                            if (sRatio < 0.001) { sRatio = 0.001f; }
                            for (s = 0; s <= cycleL - 1; s = checked(s + 1))
                            {
                                tm = checked(s + s0);
                                conP = tm % cycleL;
                                if (tm >= s0 & tm < s1)
                                {
                                    DischargeFlowProfileT[k, conP] = satRate3 * sRatio;
                                }
                                else if (tm >= s1 & tm < s2)
                                {
                                    DischargeFlowProfileT[k, conP] = qOnGreen * sRatio;
                                }
                                else if (tm >= s2 & tm < s3)
                                {
                                    DischargeFlowProfileT[k, conP] = satRate2 * sRatio;
                                }
                                else if (tm >= s3 & tm < s4)
                                {
                                    DischargeFlowProfileT[k, conP] = qOnGreen * sRatio;
                                }
                                else if (tm >= s4 & tm < s5)
                                {
                                    DischargeFlowProfileT[k, conP] = satRate1 * sRatio;
                                }
                                else if (tm >= s5 & tm < te)
                                {
                                    DischargeFlowProfileT[k, conP] = qOnGreen * sRatio;
                                }
                                else
                                {
                                    DischargeFlowProfileT[k, conP] = 0;
                                }
                            }
                        }
                        //multiple left turn and TR
                        //multiple left turn and R
                        else if (i == adM & IntLanesN[upInt, i] > 1 & (Operators.CompareString(TimerGroupAssignedLanes[upInt, j, 1], "L+T", false) == 0 | Operators.CompareString(TimerGroupAssignedLanes[upInt, j, 3], "T+R", false) == 0))
                        {
                            // Multi-lane adM case: more than one lane, with slot 1 "L+T" or slot 3
                            // "T+R". It builds three per-lane profiles: Qs for slot 1, Qp for slot
                            // 2 and Qr for slot 3. Each is normalized to its own slot volume, and
                            // the three are then blended by lane count. An adM slot matched by the
                            // single-lane case above never reaches here.
                            if (effGreen > 0)
                            {
                                // P1 is the lane count of slot 2, taken as 1 when it is 0 so the
                                // per-lane through rate never divides by zero.
                                P1 = TimerGroupLanes[upInt, j, 2];
                                if (P1 == 0)
                                {
                                    P1 = 1;
                                }
                                // vol here is the green-arrival factor pGreen·C/effGreen. For
                                // example, 0.6·100/40 = 1.5, so a slot volume of 360 veh/h becomes
                                // 0.15 veh/s on green before the share factors.
                                vol = pGreen * CycleLength[upInt] / effGreen * 1f;
                                // The left sneak rate leaves out the left share in the inside
                                // lane, and the through sneak rate is per slot-2 lane.
                                sneakL = vol * TimerGroupVolume[upInt, j, 1] / 3600f * (1f - TimerPortionLeftsInsideLane[upInt, j]);
                                sneakT = vol * TimerGroupVolume[upInt, j, 2] / 3600f / P1;
                                sneakR = vol * TimerGroupVolume[upInt, j, 3] / 3600f * (1f - TimerPortionRightsOutsideLane[upInt, j]);
                            }
                            // Qs: the non-left-inside share scales the two later saturated rates.
                            // satRate3, the first piece, uses the adjusted movement saturation
                            // flow unscaled.
                            tRatio = 1f - TimerPortionLeftsInsideLane[upInt, j];
                            if (tRatio < 0f) tRatio = 0f;
                            satRate3 = IntSatFlowN[upInt, i] * IntSpillbackFactorN[upInt, i] * IntMidSegCapFactorN[upInt, i] / 3600f * 1f;
                            satRate2 = TimerGdiffSatFlow[upInt, j] * tRatio / 3600f * 1f;
                            satRate1 = TimerSharedSatFlowS_in[upInt, j] * tRatio / 3600f * 1f;
                            Qpd = TimerQueClearTime[upInt, opTno, opLnTHRT];
                            s0 = checked((int)Math.Floor((double)((TimerStartTime[upInt, j] + IntStartUpLostTimeN[upInt, i]) / 1f + 0.5)));
                            s1 = checked((int)Math.Floor((double)((TimerStartTime[upInt, j] + IntStartUpLostTimeN[upInt, i] + TimerQueServeTimeBeforeBlk[upInt, j]) / 1f + 0.5)));
                            s2 = checked((int)Math.Floor((double)((TimerStartTime[upInt, j] + IntStartUpLostTimeN[upInt, i] + TimerTimeToFirstBlk[upInt, j]) / 1f + 0.5)));
                            // The queue clear and serve times for Qs come from slot 1 rather than
                            // slot P.
                            s3 = checked((int)Math.Floor((double)((TimerStartTime[upInt, j] + IntStartUpLostTimeN[upInt, i] + TimerQueClearTime[upInt, j, 1]) / 1f + 0.5)));
                            s4 = checked((int)Math.Floor((double)((TimerStartTime[upInt, j] + IntStartUpLostTimeN[upInt, i] + Qpd) / 1f + 0.5)));
                            s5 = checked((int)Math.Floor((double)((TimerStartTime[upInt, j] + IntStartUpLostTimeN[upInt, i] + Qpd + TimerQueServeTime[upInt, j, 1]) / 1f + 0.5)));
                            te = checked((int)Math.Floor((double)((TimerStartTime[upInt, j] + TimerDuration[upInt, j] - TimerIntergreen[upInt, j] + IntEndUseN[upInt, i]) / 1f + 0.5)));
                            if (s5 > te)
                                s5 = te;
                            if (s4 > s5)
                                s4 = s5;
                            if (s3 > s4)
                                s3 = s4;
                            if (s2 > s3)
                                s2 = s3;
                            if (s1 > s2)
                                s1 = s2;
                            if (s0 > s1)
                                s0 = s1;
                            // The Qs target is slot 1's volume per second times the
                            // non-left-inside share. sRatio makes the Qs row carry vol·cycleL per
                            // cycle, with sneakL filling every gap between saturated pieces.
                            vol = TimerGroupVolume[upInt, j, 1] / 3600f * tRatio;
                            sRatio = (float)(vol * 1f * cycleL / ((s1 - s0) * satRate3 + (s2 - s1) * sneakL + (s3 - s2) * satRate2 + (s4 - s3) * sneakL + (s5 - s4) * satRate1 + (te - s5) * sneakL + 0.0001));
                            if (sRatio < 0.001f)
                                sRatio = 0.001f;
                            for (s = 0; s <= cycleL - 1; s = checked(s + 1))
                            {
                                tm = checked(s + s0);
                                conP = tm % cycleL;
                                if (tm >= s0 & tm < s1)
                                {
                                    Qs[k, conP] = satRate3 * sRatio;
                                }
                                else if (tm >= s1 & tm < s2)
                                {
                                    Qs[k, conP] = sneakL * sRatio;
                                }
                                else if (tm >= s2 & tm < s3)
                                {
                                    Qs[k, conP] = satRate2 * sRatio;
                                }
                                else if (tm >= s3 & tm < s4)
                                {
                                    Qs[k, conP] = sneakL * sRatio;
                                }
                                else if (tm >= s4 & tm < s5)
                                {
                                    Qs[k, conP] = satRate1 * sRatio;
                                }
                                else if (tm >= s5 & tm < te)
                                {
                                    Qs[k, conP] = sneakL * sRatio;
                                }
                                else
                                {
                                    Qs[k, conP] = 0;
                                }
                            }
                            // Qp: through lanes of slot 2. They discharge at slot 2's group rate
                            // from the end of lost time to queue clear, then at sneakT until
                            // effective green ends.
                            satRate1 = TimerGroupSatFlow[upInt, j, 2] / 3600f * 1f;
                            s0 = checked((int)Math.Floor((double)(TimerStartTime[upInt, j] / 1f + 0.5)));
                            s1 = checked((int)Math.Floor((double)((TimerStartTime[upInt, j] + IntStartUpLostTimeN[upInt, i]) / 1f + 0.5)));
                            s2 = checked((int)Math.Floor((double)((TimerStartTime[upInt, j] + IntStartUpLostTimeN[upInt, i] + TimerQueClearTime[upInt, j, 2]) / 1f + 0.5)));
                            s3 = checked((int)Math.Floor((double)((TimerStartTime[upInt, j] + TimerDuration[upInt, j] - TimerIntergreen[upInt, j] + IntEndUseN[upInt, i]) / 1f + 0.5)));
                            if (s0 > s1)
                                s0 = s1;
                            if (s1 > s2)
                                s1 = s2;
                            if (s2 > s3)
                                s2 = s3;
                            P1 = TimerGroupLanes[upInt, j, 2];
                            if (P1 == 0)
                            {
                                P1 = 1;
                            }
                            // Slot 2's volume is divided by its lane count (at least 1) to give a
                            // per-lane target.
                            vol = TimerGroupVolume[upInt, j, 2] / 3600f / P1;
                            sRatio = (float)(vol * 1f * cycleL / ((s2 - s1) * satRate1 + (s3 - s2) * sneakT + 0.0001));
                            if (sRatio < 0.001f)
                                sRatio = 0.001f;
                            for (s = 0; s <= cycleL - 1; s = checked(s + 1))
                            {
                                tm = checked(s + s0);
                                conP = tm % cycleL;
                                if (tm >= s1 & tm < s2)
                                {
                                    Qp[k, conP] = satRate1 * sRatio;
                                }
                                else if (tm >= s2 & tm < s3)
                                {
                                    Qp[k, conP] = sneakT * sRatio;
                                }
                                else
                                {
                                    Qp[k, conP] = 0;
                                }
                            }
                            // Qr: slot 3, scaled by the share of rights not in the outside lane.
                            // It discharges at the scaled group rate to queue clear, then at
                            // sneakR.
                            tRatio = 1f - TimerPortionRightsOutsideLane[upInt, j];
                            if (tRatio < 0)
                                tRatio = 0;
                            satRate1 = TimerGroupSatFlow[upInt, j, 3] * tRatio / 3600f * 1f;
                            s0 = checked((int)Math.Floor((double)(TimerStartTime[upInt, j] / 1f + 0.5)));
                            s1 = checked((int)Math.Floor((double)((TimerStartTime[upInt, j] + IntStartUpLostTimeN[upInt, i]) / 1f + 0.5)));
                            s2 = checked((int)Math.Floor((double)((TimerStartTime[upInt, j] + IntStartUpLostTimeN[upInt, i] + TimerQueClearTime[upInt, j, 3]) / 1f + 0.5)));
                            s3 = checked((int)Math.Floor((double)((TimerStartTime[upInt, j] + TimerDuration[upInt, j] - TimerIntergreen[upInt, j] + IntEndUseN[upInt, i]) / 1f + 0.5)));
                            if (s2 > s3)
                                s2 = s3;
                            if (s1 > s2)
                                s1 = s2;
                            if (s0 > s1)
                                s0 = s1;
                            // The Qr target uses the same scaled share as its saturated rate.
                            vol = TimerGroupVolume[upInt, j, 3] / 3600f * tRatio;
                            sRatio = (float)(vol * 1f * cycleL / ((s2 - s1) * satRate1 + (s3 - s2) * sneakR + 0.0001));
                            if (sRatio < 0.001f)
                                sRatio = 0.001f;
                            for (s = 0; s <= cycleL - 1; s = checked(s + 1))
                            {
                                tm = checked(s + s0);
                                conP = tm % cycleL;
                                if (tm >= s1 & tm < s2)
                                {
                                    Qr[k, conP] = satRate1 * sRatio;
                                }
                                else if (tm >= s2 & tm < s3)
                                {
                                    Qr[k, conP] = sneakR * sRatio;
                                }
                                else
                                {
                                    Qr[k, conP] = 0;
                                }
                            }
                            // Lane-weighted average of the three rows. For example, Qs 0.3 with 1
                            // lane, Qp 0.5 with 1 lane and Qr 0.2 with 0 lanes, with IntLanesN 2,
                            // give (0.3 + 0.5)/2 = 0.4. The branch condition makes IntLanesN
                            // greater than 1, so this never divides by zero.
                            for (s = 0; s <= cycleL - 1; s = checked(s + 1))
                            {
                                vol = Qs[k, s] * TimerGroupLanes[upInt, j, 1] + Qp[k, s] * TimerGroupLanes[upInt, j, 2] + Qr[k, s] * TimerGroupLanes[upInt, j, 3];
                                DischargeFlowProfileT[k, s] = vol / IntLanesN[upInt, i];
                            }
                        }
                        else
                        {
                            // Any handled movement not matched above gets the basic profile:
                            // saturated discharge from s1 to s2, green arrivals to s3 and 0
                            // elsewhere. satRate1 is per lane only when the movement has lanes.
                            if (IntLanesN[upInt, i] > 0)
                            { satRate1 = TimerMvmtSatFlow[upInt, j, k] / IntLanesN[upInt, i] / 3600f * 1f; }
                            else
                            { satRate1 = TimerMvmtSatFlow[upInt, j, k] / 3600f * 1f; }
                            s0 = checked((int)Math.Floor((double)(TimerStartTime[upInt, j] / 1f + 0.5)));
                            s1 = checked((int)Math.Floor((double)((TimerStartTime[upInt, j] + IntStartUpLostTimeN[upInt, i]) / 1f + 0.5)));
                            s2 = checked((int)Math.Floor((double)((TimerStartTime[upInt, j] + IntStartUpLostTimeN[upInt, i] + TimerQueClearTime[upInt, j, P]) / 1f + 0.5)));
                            s3 = checked((int)Math.Floor((double)((TimerStartTime[upInt, j] + TimerDuration[upInt, j] - TimerIntergreen[upInt, j] + IntEndUseN[upInt, i]) / 1f + 0.5)));
                            // Clamped from the back so that s0 ≤ s1 ≤ s2 ≤ s3 and neither piece
                            // has negative length.
                            if (s2 > s3)
                                s2 = s3;
                            if (s1 > s2)
                                s1 = s2;
                            if (s0 > s1)
                                s0 = s1;
                            // Normalized so the two pieces carry qDis·cycleL per cycle.
                            sRatio = (float)(qDis * 1f * cycleL / ((s2 - s1) * satRate1 + (s3 - s2) * qOnGreen + 0.0001));
                            if (sRatio < 0.001f)
                                sRatio = 0.001f;
                            // Starts at s0, so the lost-time seconds from s0 to s1 fall through to
                            // 0.
                            for (s = 0; s <= cycleL - 1; s = checked(s + 1))
                            {
                                tm = checked(s + s0);
                                conP = tm % cycleL;
                                if (tm >= s1 & tm < s2)
                                {
                                    DischargeFlowProfileT[k, conP] = satRate1 * sRatio;
                                }
                                else if (tm >= s2 & tm < s3)
                                {
                                    DischargeFlowProfileT[k, conP] = qOnGreen * sRatio;
                                }
                                else
                                {
                                    DischargeFlowProfileT[k, conP] = 0;
                                }
                            }
                        }
                    }
                    // The next slot of the same timer. Rows beyond 3 are never profiled here.
                    k = checked(k + 1);
                }
                while (k <= 3);
                // The next timer. Its profiles may overwrite rows written for earlier timers.
                j = checked(j + 1);
            }
            while (j <= 8);
        }
    }
}
