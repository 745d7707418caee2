/*
 * Estimates the average duration of each of eight timer slots for the record selected by intNo and
 * writes it into shared timer state. A first pass over slots 1 to 8 applies a bunched-headway
 * model to get, per slot, the max-out probability, the expected green extension, the probability
 * of a call and an expected green plus intergreen. A second pass trims the extension of even slots
 * whose ring runs past the opposing ring. A third pass turns these into durations that fill each
 * barrier group, and the result is averaged with the previous TimerDuration. For chapter 18 the
 * cycle length is then rebuilt from the averaged durations, and under actuated coordination the
 * durations are stretched and balanced to the fixed cycle. CycleLength is read at the start and
 * rewritten at the end, and TimerDuration keeps a running average, so repeated calls feed each
 * estimate into the next.
 */
using System;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Newtonsoft.Json;

namespace HCM7thLib
{
    public partial class HCM : GlobalConstants
    {
        /// <summary>
        /// intNo is passed by ref but only read. Slot-indexed inputs are read at column 0, and
        /// UnbunchedFlow is also read at columns 1 to 3 in the gap-out pass. The method writes
        /// TimerProbMaxOut, TimerGreenExtension, TimerQueClearTime at lane 0, TimerProbOfPhaseCall,
        /// TimerDuration and CycleLength.
        /// </summary>
        public void ComputeAveragePhaseDuration(ref int intNo, float[,] PortionFree, float[,] UnbunchedFlow, float[,] Delta, float[] CallingFlow, float[,] PhaseFlowRate)
        {
            int noMvmt;
            int n;
            int nAppch, nlanes;
            int nShared, nPhase;
            bool isSharedPhase;
            float newPortionFree, denom2, delta_term, num, deltaTerm;
            float probMaxOut, num2, extendProb, probReCall, greenExtn, greenExtn_noPed, pedWalk, probPedAmberExtn, phaseDuration;
            // Indexed by timer slot 1 to 8, so element 0 is never filled by the passes below.
            float[] phaseDur = new float[9];
            float tempdenom;
            float newmin;
            int nOpposedTurn = default;
            object opntime;
            float[] tempphasedur = new float[9];
            float volume1;

            n = 0;

            // Clears both work arrays so that slots skipped by every branch below contribute a
            // zero duration.
            do
            {
                tempphasedur[n] = 0.0f;
                phaseDur[n] = 0.0f;
                n = n + 1;
            }
            while (n <= 8);

            noMvmt = intNo;

            n = 1;

            do
            {
                // Check whether this phase is shared with a protected-permitted movement
                isSharedPhase = false;
                // A slot counts as shared when any of the eight TimerProtPermWithShared entries
                // equals n. Shared slots bypass the headway model even when their headway and flow
                // are positive.
                for (nShared = 1; nShared <= 8; nShared++)
                {
                    if (TimerProtPermWithShared[noMvmt, nShared] == n)
                        isSharedPhase = true;
                }

                // Chapter 18 models every slot. In chapter 17, slots assigned to phase 2 or 6 are
                // skipped here and get their duration later from the cycle length.
                if ((iChapt == 18) | ((iChapt == 17) & ((TimerPhaseAssign[noMvmt, n, 0] != 2) & (TimerPhaseAssign[noMvmt, n, 0] != 6))))
                {
                    // The headway model needs a positive maximum allowable headway and a positive
                    // unbunched flow. Slots that fail this test get a duration only through the
                    // shared or recall-to-max branches below.
                    if ((TimerMaxAllowHdwy[noMvmt, n] > 0) & (UnbunchedFlow[n, 0] > 0) & !isSharedPhase)
                    {
                        denom2 = (float)(-1d * UnbunchedFlow[n, 0] * (TimerMaxAllowHdwy[noMvmt, n] - Delta[n, 0]));
                        // Clamping the exponent to at most zero keeps the exp factor at most one.
                        // As a result, newPortionFree cannot exceed PortionFree when PortionFree
                        // is non-negative.
                        if (denom2 > 0) denom2 = 0;
                        newPortionFree = (float)(PortionFree[n, 0] * Math.Exp(denom2));
                        extendProb = (1 - newPortionFree);

                        // This keeps extendProb strictly between 0 and 1, so the Pow calls stay
                        // meaningful and 1 - extendProb at the extension formula is never zero.
                        if (extendProb < 0.0001) extendProb = 0.0001f;
                        if (extendProb > 0.9999) extendProb = 0.9999f;

                        // delta_term becomes the per-headway time that divides the extendable
                        // green below. When the free portion was not reduced, the raw Delta is
                        // used instead.
                        if (newPortionFree <= PortionFree[n, 0])
                        {
                            deltaTerm = (float)(Delta[n, 0] + PortionFree[n, 0] / UnbunchedFlow[n, 0] - (TimerMaxAllowHdwy[noMvmt, n] + 1d / UnbunchedFlow[n, 0]) * newPortionFree);
                            delta_term = (float)(deltaTerm / (1d - newPortionFree));
                        }
                        else
                            delta_term = Delta[n, 0];

                        // newmin is the largest queue clearance plus start-up lost time among the
                        // three lane entries that have an approach with a detector. For example,
                        // lanes giving 8 + 2 and 12 + 2 yield newmin = 14.
                        newmin = 0;

                        // get max of all blocking phases for the new min
                        for (nlanes = 1; nlanes <= 3; nlanes++)
                        {
                            tempdenom = 0;

                            nAppch = TimerPhaseAssign[noMvmt, n, nlanes];
                            if ((nAppch > 0) && (IntDetectorLengthN[noMvmt, nAppch] > 0))
                                tempdenom = TimerQueClearTime[noMvmt, n, nlanes] + IntStartUpLostTimeN[noMvmt, nAppch];

                            if (tempdenom > newmin)
                                newmin = tempdenom;
                        }

                        // Lane slot 0 keeps the chosen minimum for this slot.
                        TimerQueClearTime[noMvmt, n, 0] = newmin;

                        // num counts how many headways of length delta_term fit between queue
                        // clearance and max green less the last allowed headway. The 0.00001 term
                        // keeps the divisor nonzero. With max 40, headway 3, newmin 14 and
                        // delta_term 2.3, the span is 23 and num is about 10, so probMaxOut =
                        // 0.7^10 ≈ 0.028 when extendProb is 0.7.
                        deltaTerm = TimerMaxGreen[noMvmt, n] - TimerMaxAllowHdwy[noMvmt, n] - newmin;
                        num = (float)(deltaTerm / (delta_term + 0.00001));                // xclear

                        if (num < 0)
                            num = 0;

                        probMaxOut = (float)Math.Pow(extendProb, num);

                        // Probabilities at or below smallNbr are stored as zero.
                        if (probMaxOut > smallNbr)
                            TimerProbMaxOut[noMvmt, n] = probMaxOut;
                        else
                            TimerProbMaxOut[noMvmt, n] = 0;

                        // tempdenom is the expected vehicle count over the green after queue
                        // clearance. num2, extendProb raised to that count, is the chance that
                        // every one of them extends, and it shrinks the expected extension below.
                        tempdenom = (TimerMaxGreen[noMvmt, n] - newmin) * PhaseFlowRate[n, 0];

                        if (tempdenom < 0)
                            tempdenom = 0;

                        num2 = (float)Math.Pow(extendProb, tempdenom);

                        if (num2 > smallNbr)
                            deltaTerm = (float)(num2);
                        else
                            deltaTerm = 0;

                        // With extendProb 0.5 and PhaseFlowRate 0.5 veh/s, the first factor is 0.5
                        // / 0.5 / 0.5 = 2. The stored extension is then 2 × 0.5 × (1 − num2),
                        // which is about 1 s when num2 is near zero.
                        tempdenom = (float)(extendProb / (1d - extendProb) / PhaseFlowRate[n, 0]);
                        TimerGreenExtension[noMvmt, n] = (float)(tempdenom * extendProb * (1d - deltaTerm));

                        // Check Pedestrian Phase Status
                        if ((TimerPhaseAssign[noMvmt, n, 0] == 2) | (TimerPhaseAssign[noMvmt, n, 0] == 4) | (TimerPhaseAssign[noMvmt, n, 0] == 6) | (TimerPhaseAssign[noMvmt, n, 0] == 8))
                        {
                            // nOpposedTurn pairs slots 1-2 with lane-2 entries of slots 5-6 and
                            // 3-4 with 7-8 (and the reverse). It is read as a second
                            // pedestrian-volume index only when the phase is dual entry.
                            nAppch = TimerPhaseAssign[noMvmt, n, 2];

                            if (n == 1) { nOpposedTurn = TimerPhaseAssign[noMvmt, 5, 2] + TimerPhaseAssign[noMvmt, 6, 2]; }
                            if (n == 2) { nOpposedTurn = TimerPhaseAssign[noMvmt, 5, 2] + TimerPhaseAssign[noMvmt, 6, 2]; }
                            if (n == 3) { nOpposedTurn = TimerPhaseAssign[noMvmt, 7, 2] + TimerPhaseAssign[noMvmt, 8, 2]; }
                            if (n == 4) { nOpposedTurn = TimerPhaseAssign[noMvmt, 7, 2] + TimerPhaseAssign[noMvmt, 8, 2]; }
                            if (n == 5) { nOpposedTurn = TimerPhaseAssign[noMvmt, 1, 2] + TimerPhaseAssign[noMvmt, 2, 2]; }
                            if (n == 6) { nOpposedTurn = TimerPhaseAssign[noMvmt, 1, 2] + TimerPhaseAssign[noMvmt, 2, 2]; }
                            if (n == 7) { nOpposedTurn = TimerPhaseAssign[noMvmt, 3, 2] + TimerPhaseAssign[noMvmt, 4, 2]; }
                            if (n == 8) { nOpposedTurn = TimerPhaseAssign[noMvmt, 3, 2] + TimerPhaseAssign[noMvmt, 4, 2]; }

                            if (PhaseDualEntryN[noMvmt, TimerPhaseAssign[noMvmt, n, 0]] == 1)
                            {
                                volume1 = (float)((IntPedVolumeN[noMvmt, nAppch] + IntPedVolumeN[noMvmt, nOpposedTurn]) / 3600d); // Convert to Per-Second Rate
                            }
                            else
                            {
                                volume1 = (float)(IntPedVolumeN[noMvmt, nAppch] / 3600d); // Convert to Per-Second Rate
                            }

                            // This is the chance of at least one button push per cycle for Poisson
                            // arrivals. With a push share of 0.5, 36 ped/h (0.01/s) and a 100 s
                            // cycle, it gives 1 − e^−0.5 ≈ 0.39.
                            probPedAmberExtn = (float)(1d - Math.Exp(-1d * (double)PortionPushingButton * (double)volume1 * CycleLength[noMvmt]));
                        }
                        else
                        {
                            probPedAmberExtn = 0;                                  // Non Ped Phases, Zero Prob of Exit during FDW
                        }

                        // The same form is applied to vehicle calls. CycleLength here is the value
                        // left by the previous call or by setup.
                        probReCall = (float)(1d - Math.Exp(-1d * CallingFlow[n] * CycleLength[noMvmt]));

                        // Now Calculate Green Extn
                        greenExtn = newmin + TimerGreenExtension[noMvmt, n];

                        if (greenExtn < PhaseMinGreenN[noMvmt, TimerPhaseAssign[noMvmt, n, 0]])
                            greenExtn = PhaseMinGreenN[noMvmt, TimerPhaseAssign[noMvmt, n, 0]];

                        if (((TimerPhaseAssign[noMvmt, n, 0] == 2) | (TimerPhaseAssign[noMvmt, n, 0] == 4) | (TimerPhaseAssign[noMvmt, n, 0] == 6) | (TimerPhaseAssign[noMvmt, n, 0] == 8)))
                            pedWalk = PhasePedGreenN[noMvmt, TimerPhaseAssign[noMvmt, n, 0]];
                        else
                            pedWalk = 0;

                        // deltaTerm is now the larger of vehicle green and pedestrian walk, used
                        // when both a vehicle and a pedestrian call occur.
                        deltaTerm = greenExtn;

                        if (pedWalk > greenExtn)
                            deltaTerm = pedWalk;

                        // With the recall flag equal to 1, the formula reduces to greenExtn × (1 −
                        // pPed) + deltaTerm × pPed, because the walk-only term is multiplied by
                        // zero.
                        if (PhaseRecallOnN[noMvmt, TimerPhaseAssign[noMvmt, n, 0]] == 1)
                        {
                            TimerProbOfPhaseCall[noMvmt, n] = 1.0f;
                            phaseDuration = (greenExtn * PhaseRecallOnN[noMvmt, TimerPhaseAssign[noMvmt, n, 0]] * (1 - probPedAmberExtn)) + (pedWalk * probPedAmberExtn * (1 - PhaseRecallOnN[noMvmt, TimerPhaseAssign[noMvmt, n, 0]])) + (deltaTerm * PhaseRecallOnN[noMvmt, TimerPhaseAssign[noMvmt, n, 0]] * probPedAmberExtn);
                        }
                        else if (PhaseRecall2PedN[noMvmt, TimerPhaseAssign[noMvmt, n, 0]] == 1)
                        {
                            TimerProbOfPhaseCall[noMvmt, n] = 1.0f;
                            // With the ped-recall flag equal to 1, this reduces to pedWalk × (1 −
                            // pReCall) + deltaTerm × pReCall.
                            phaseDuration = (greenExtn * probReCall * (1 - PhaseRecall2PedN[noMvmt, TimerPhaseAssign[noMvmt, n, 0]])) + (pedWalk * PhaseRecall2PedN[noMvmt, TimerPhaseAssign[noMvmt, n, 0]] * (1 - probReCall)) + (deltaTerm * probReCall * PhaseRecall2PedN[noMvmt, TimerPhaseAssign[noMvmt, n, 0]]);
                        }
                        // Check for Recall to Max or Ped
                        else if (PhaseRecall2MaxN[noMvmt, TimerPhaseAssign[noMvmt, n, 0]] == 1)
                        {
                            TimerProbOfPhaseCall[noMvmt, n] = 1.0f;
                            // Recall to max always runs the full max green, so max-out is not
                            // counted as a probabilistic event.
                            phaseDuration = TimerMaxGreen[noMvmt, n];
                            TimerProbMaxOut[noMvmt, n] = 0;
                        }
                        else
                        {
                            // The call probability equals 1 − (1 − pReCall)(1 − pPed); for
                            // example, 0.8 and 0.39 give 0.878. The duration weights vehicle-only,
                            // pedestrian-only and both-call outcomes, and the no-call case
                            // contributes zero.
                            TimerProbOfPhaseCall[noMvmt, n] = (probReCall * (1 - probPedAmberExtn)) + (probPedAmberExtn * (1 - probReCall)) + (probReCall * probPedAmberExtn);
                            phaseDuration = (greenExtn * probReCall * (1 - probPedAmberExtn)) + (pedWalk * probPedAmberExtn * (1 - probReCall)) + (deltaTerm * probReCall * probPedAmberExtn);
                        }

                        // The expected green is capped at max green before the intergreen is
                        // added.
                        if (phaseDuration > TimerMaxGreen[noMvmt, n])
                            phaseDuration = TimerMaxGreen[noMvmt, n];

                        tempphasedur[n] = phaseDuration + TimerIntergreen[noMvmt, n];
                    }
                    else if (isSharedPhase)
                    {
                        // A shared slot gets a duration only on recall, as minimum green plus
                        // intergreen. Otherwise it stays zero.
                        if (PhaseRecallOnN[noMvmt, TimerPhaseAssign[noMvmt, n, 0]] == 1)
                        {
                            tempphasedur[n] = PhaseMinGreenN[noMvmt, TimerPhaseAssign[noMvmt, n, 0]] + TimerIntergreen[noMvmt, n];
                        }
                    }
                    else if (PhaseRecall2MaxN[noMvmt, TimerPhaseAssign[noMvmt, n, 0]] == 1)
                    {
                        // A slot without a usable headway model but with recall to max runs its
                        // full max green.
                        TimerProbOfPhaseCall[noMvmt, n] = 1;
                        tempphasedur[n] = TimerMaxGreen[noMvmt, n] + TimerIntergreen[noMvmt, n];
                        TimerProbMaxOut[noMvmt, n] = 0;
                    }
                }

                n = n + 1;
            }
            while (n <= 8);

            // The gap-out pass visits even slots only, stepping n by 2.
            n = 2;

            // Check for Gap-Out Conditions Against Cycle Length (Earlier Phases)
            do
            {
                if ((TimerMaxAllowHdwy[noMvmt, n] > 0) & (UnbunchedFlow[n, 0] > 0) & ((iChapt == 18) | ((iChapt == 17) & ((TimerPhaseAssign[noMvmt, n, 0] != 2) & (TimerPhaseAssign[noMvmt, n, 0] != 6)))))
                {
                    // This applies only to gap-out even slots that are not on recall to max.
                    if ((PhaseGapOutN[noMvmt, TimerPhaseAssign[noMvmt, n, 0]] == 1) & (((n == 2) | (n == 4) | (n == 6) | (n == 8)) & (PhaseRecall2MaxN[noMvmt, TimerPhaseAssign[noMvmt, n, 0]] == 0)))
                    {
                        // Each even slot is paired with the even slot in the other ring: 2 with 6
                        // and 4 with 8.
                        if (n == 2) nOpposedTurn = 6;
                        if (n == 4) nOpposedTurn = 8;
                        if (n == 6) nOpposedTurn = 2;
                        if (n == 8) nOpposedTurn = 4;

                        // This is a ring with a dual entry phase
                        denom2 = tempphasedur[nOpposedTurn - 1] + TimerMaxGreen[noMvmt, nOpposedTurn];
                        // num2 is this ring's odd-plus-even duration without its intergreen.
                        // denom2 is the opposing odd slot's duration plus the opposing even slot's
                        // max green. Odd slots are never changed in this loop, so the order of
                        // visits does not matter.
                        num2 = tempphasedur[n - 1] + tempphasedur[n] - TimerIntergreen[noMvmt, n];

                        if (num2 > denom2)
                        {
                            // The extension is removed, rescaled and added back. With extension 5,
                            // excess 3 and ratio 0.6, the result is 5 − 3 + 1.8 = 3.8. With an
                            // excess of 8, which exceeds the extension, it becomes 5 × 0.6 = 3.
                            tempphasedur[n] = tempphasedur[n] - TimerGreenExtension[noMvmt, n];

                            // extendProb is reused as the ratio of UnbunchedFlow columns 1 to 3 to
                            // column 0, which is positive because the outer test required column 0
                            // > 0.
                            extendProb = ((UnbunchedFlow[n, 1] + UnbunchedFlow[n, 2] + UnbunchedFlow[n, 3]) / UnbunchedFlow[n, 0]);

                            // now reduce phase min green and add to all other phases
                            deltaTerm = num2 - denom2;

                            if (deltaTerm > TimerGreenExtension[noMvmt, n])
                                TimerGreenExtension[noMvmt, n] = TimerGreenExtension[noMvmt, n] * extendProb;
                            else
                                TimerGreenExtension[noMvmt, n] = TimerGreenExtension[noMvmt, n] - deltaTerm + deltaTerm * extendProb;

                            tempphasedur[n] = tempphasedur[n] + TimerGreenExtension[noMvmt, n];
                        }

                        // This keeps the adjusted duration from going negative.
                        if (tempphasedur[n] < 0)
                            tempphasedur[n] = 0;
                    }
                }

                n = n + 2;
            }
            while (n <= 8);


            // greenExtn and denom2 are reused as the longer ring-pair sum of the 3/4/7/8 group and
            // of the 1/2/5/6 group.
            greenExtn = tempphasedur[3] + tempphasedur[4];
            if (greenExtn < tempphasedur[7] + tempphasedur[8])
                greenExtn = tempphasedur[7] + tempphasedur[8];

            denom2 = tempphasedur[1] + tempphasedur[2];
            if (denom2 < tempphasedur[5] + tempphasedur[6])
                denom2 = tempphasedur[5] + tempphasedur[6];

            n = 1;

            // Compute Phase Durations with Yellow and Red Times

            do
            {
                // Slots whose assigned phase is outside 1 to 8 keep phaseDur at zero.
                nPhase = TimerPhaseAssign[noMvmt, n, 0];
                opntime = n;

                // n is boxed into opntime and read back after the call. The loop therefore
                // continues from whatever value getOpposingMvmt leaves there.
                nOpposedTurn = getOpposingMvmt(ref opntime);

                n = Conversions.ToInteger(opntime);

                if (nPhase == 1 | nPhase == 2 | nPhase == 5 | nPhase == 6)
                {
                    // In chapter 18, slots 1 and 5 keep their own duration and the other slots
                    // fill the rest of the group. For example, a group of 50 with an opposing slot
                    // of 20 leaves 30.
                    if (iChapt == 18)
                    {
                        // barrier to barrier
                        if (n == 1 | n == 5)
                        {
                            phaseDur[n] = tempphasedur[n];
                        }
                        else
                        {
                            phaseDur[n] = denom2 - tempphasedur[nOpposedTurn];
                        }
                    }
                    else
                    {
                        // In other chapters, phase 2 or 6 takes the cycle left after the other
                        // group and the opposing slot. For example, 100 − 40 − 25 = 35. Other
                        // phases in these slots use their fixed split.
                        if (n == 2 | n == 6)
                        {
                            if ((nPhase == 2) | (nPhase == 6))
                                phaseDur[n] = CycleLength[noMvmt] - greenExtn - tempphasedur[nOpposedTurn];
                            else
                                phaseDur[n] = PhaseSplitsN[noMvmt, nPhase];
                        }
                        else
                        {
                            if ((nPhase == 2) | (nPhase == 6))
                            {
                                phaseDur[n] = CycleLength[noMvmt] - greenExtn - PhaseSplitsN[noMvmt, nPhase - 1];
                            }
                            else
                                phaseDur[n] = tempphasedur[n];
                        }
                    }
                }
                else if (nPhase == 3 | nPhase == 4 | nPhase == 7 | nPhase == 8)
                {
                    // In the 3/4/7/8 group, slots 3 and 7 keep their own duration and slots 4 and
                    // 8 fill the rest of the group.
                    if (n == 3 | n == 7)
                        phaseDur[n] = tempphasedur[n];
                    else
                        phaseDur[n] = greenExtn - tempphasedur[nOpposedTurn];
                }

                n = n + 1;
            }
            while (n <= 8);

            // Now do a moving average for the HCM2000 Method
            n = 1;

            do
            {
                // Values below smallNbr are treated as zero and the result is their mean. A
                // previous value of 30 and a new value of 40 give 35, while a previous value of 0
                // and a new value of 40 give 20.
                if ((TimerDuration[noMvmt, n] >= smallNbr) & (phaseDur[n] >= smallNbr))
                    TimerDuration[noMvmt, n] = (float)((TimerDuration[noMvmt, n] + phaseDur[n]) / 2);
                else if ((TimerDuration[noMvmt, n] < smallNbr) & (phaseDur[n] >= smallNbr))
                    TimerDuration[noMvmt, n] = (float)((0 + phaseDur[n]) / 2);
                else if ((TimerDuration[noMvmt, n] >= smallNbr) & (phaseDur[n] < smallNbr))
                    TimerDuration[noMvmt, n] = (float)((TimerDuration[noMvmt, n] + 0) / 2);
                else
                    TimerDuration[noMvmt, n] = 0;

                n = n + 1;
            }
            while (n <= 8);


            // For chapter 18 the cycle becomes the longer 3/4 or 7/8 sum plus the longer 1/2 or
            // 5/6 sum. For example, max(30, 28) + max(45, 50) = 80.
            if (iChapt == 18)
            {
                greenExtn = TimerDuration[noMvmt, 3] + TimerDuration[noMvmt, 4];
                if (greenExtn < TimerDuration[noMvmt, 7] + TimerDuration[noMvmt, 8])
                    greenExtn = TimerDuration[noMvmt, 7] + TimerDuration[noMvmt, 8];

                denom2 = TimerDuration[noMvmt, 1] + TimerDuration[noMvmt, 2];
                if (denom2 < TimerDuration[noMvmt, 5] + TimerDuration[noMvmt, 6])
                    denom2 = TimerDuration[noMvmt, 5] + TimerDuration[noMvmt, 6];

                CycleLength[noMvmt] = greenExtn + denom2;
            }

            // check here for actuated coordination
            greenExtn_noPed = CycleLength[noMvmt];

            // Under coordination, the gap is added to one slot of each ring pair in the reference
            // phase's group. For example, a coordinated cycle of 100 against 92 adds 8 to slot 1
            // or 2 and to slot 5 or 6. The slot named in RefPhase[0] or RefPhase[1] is chosen when
            // both are nonzero, otherwise the nonzero one; when both are zero nothing is added.
            if (IsActCoord == 1)
            {
                deltaTerm = (float)(ActCoordCycleLength / 1.0f - greenExtn_noPed);
                if (greenExtn_noPed != ActCoordCycleLength)
                {
                    if (RefPhase[0] == 1 | RefPhase[0] == 2 | RefPhase[0] == 5 | RefPhase[0] == 6)
                    {
                        if (TimerDuration[noMvmt, 1] != 0 && TimerDuration[noMvmt, 2] != 0)
                        {
                            if (RefPhase[0] == 1 | RefPhase[1] == 1)
                            {
                                TimerDuration[noMvmt, 1] += deltaTerm;
                            }
                            else
                            {
                                TimerDuration[noMvmt, 2] += deltaTerm;
                            }
                        }
                        else
                        {
                            if (TimerDuration[noMvmt, 1] != 0 && TimerDuration[noMvmt, 2] == 0)
                            {
                                TimerDuration[noMvmt, 1] += deltaTerm;
                            }
                            else if (TimerDuration[noMvmt, 1] == 0 && TimerDuration[noMvmt, 2] != 0)
                            {
                                TimerDuration[noMvmt, 2] += deltaTerm;
                            }
                        }


                        if (TimerDuration[noMvmt, 5] != 0 && TimerDuration[noMvmt, 6] != 0)
                        {
                            if (RefPhase[0] == 5 | RefPhase[1] == 5)
                            {
                                TimerDuration[noMvmt, 5] += deltaTerm;
                            }
                            else
                            {
                                TimerDuration[noMvmt, 6] += deltaTerm;
                            }
                        }
                        else
                        {
                            if (TimerDuration[noMvmt, 5] != 0 && TimerDuration[noMvmt, 6] == 0)
                            {
                                TimerDuration[noMvmt, 5] += deltaTerm;
                            }
                            else if (TimerDuration[noMvmt, 5] == 0 && TimerDuration[noMvmt, 6] != 0)
                            {
                                TimerDuration[noMvmt, 6] += deltaTerm;
                            }
                        }
                    }
                    else if (RefPhase[0] == 3 | RefPhase[0] == 4 | RefPhase[0] == 7 | RefPhase[0] == 8)
                    {
                        if (TimerDuration[noMvmt, 3] != 0 && TimerDuration[noMvmt, 4] != 0)
                        {
                            if (RefPhase[0] == 3 | RefPhase[1] == 3)
                            {
                                TimerDuration[noMvmt, 3] += deltaTerm;
                            }
                            else
                            {
                                TimerDuration[noMvmt, 4] += deltaTerm;
                            }
                        }
                        else
                        {
                            if (TimerDuration[noMvmt, 3] != 0 && TimerDuration[noMvmt, 4] == 0)
                            {
                                TimerDuration[noMvmt, 3] += deltaTerm;
                            }
                            else if (TimerDuration[noMvmt, 3] == 0 && TimerDuration[noMvmt, 4] != 0)
                            {
                                TimerDuration[noMvmt, 4] += deltaTerm;
                            }
                        }


                        if (TimerDuration[noMvmt, 7] != 0 && TimerDuration[noMvmt, 8] != 0)
                        {
                            if (RefPhase[0] == 7 | RefPhase[1] == 7)
                            {
                                TimerDuration[noMvmt, 7] += deltaTerm;
                            }
                            else
                            {
                                TimerDuration[noMvmt, 8] += deltaTerm;
                            }
                        }
                        else
                        {
                            if (TimerDuration[noMvmt, 7] != 0 && TimerDuration[noMvmt, 8] == 0)
                            {
                                TimerDuration[noMvmt, 7] += deltaTerm;
                            }
                            else if (TimerDuration[noMvmt, 7] == 0 && TimerDuration[noMvmt, 8] != 0)
                            {
                                TimerDuration[noMvmt, 8] += deltaTerm;
                            }
                        }
                    }

                    CycleLength[noMvmt] = ActCoordCycleLength;
                }

                // Ring pairs whose sums differ are evened out by adding the absolute gap to the
                // shorter side. For example, 45 against 50 adds 5 to slot 1 or 2, chosen as above.
                // Nothing happens when either side sums to zero.
                if ((TimerDuration[noMvmt, 1] + TimerDuration[noMvmt, 2]) != (TimerDuration[noMvmt, 5] + TimerDuration[noMvmt, 6]))
                {
                    if (((TimerDuration[noMvmt, 1] + TimerDuration[noMvmt, 2]) != 0) && ((TimerDuration[noMvmt, 5] + TimerDuration[noMvmt, 6]) != 0))
                    {
                        denom2 = (float)Math.Abs(TimerDuration[noMvmt, 1] + TimerDuration[noMvmt, 2] - (TimerDuration[noMvmt, 5] + TimerDuration[noMvmt, 6]));
                        if ((TimerDuration[noMvmt, 1] + TimerDuration[noMvmt, 2]) < (TimerDuration[noMvmt, 5] + TimerDuration[noMvmt, 6]))
                        {
                            if (TimerDuration[noMvmt, 1] != 0 && TimerDuration[noMvmt, 2] != 0)
                            {
                                if (RefPhase[0] == 1 | RefPhase[1] == 1)
                                {
                                    TimerDuration[noMvmt, 1] += denom2;
                                }
                                else
                                {
                                    TimerDuration[noMvmt, 2] += denom2;
                                }
                            }
                            else
                            {
                                if (TimerDuration[noMvmt, 1] != 0 && TimerDuration[noMvmt, 2] == 0)
                                {
                                    TimerDuration[noMvmt, 1] += denom2;
                                }
                                else if (TimerDuration[noMvmt, 1] == 0 && TimerDuration[noMvmt, 2] != 0)
                                {
                                    TimerDuration[noMvmt, 2] += denom2;
                                }
                            }
                        }
                        else
                        {
                            if (TimerDuration[noMvmt, 5] != 0 && TimerDuration[noMvmt, 6] != 0)
                            {
                                if (RefPhase[0] == 5 | RefPhase[1] == 5)
                                {
                                    TimerDuration[noMvmt, 5] += denom2;
                                }
                                else
                                {
                                    TimerDuration[noMvmt, 6] += denom2;
                                }
                            }
                            else
                            {
                                if (TimerDuration[noMvmt, 5] != 0 && TimerDuration[noMvmt, 6] == 0)
                                {
                                    TimerDuration[noMvmt, 5] += denom2;
                                }
                                else if (TimerDuration[noMvmt, 5] == 0 && TimerDuration[noMvmt, 6] != 0)
                                {
                                    TimerDuration[noMvmt, 6] += denom2;
                                }
                            }
                        }
                    }
                }

                // This applies the same balancing to the 3/4 pair against the 7/8 pair.
                if (TimerDuration[noMvmt, 3] + TimerDuration[noMvmt, 4] != TimerDuration[noMvmt, 7] + TimerDuration[noMvmt, 8])
                {
                    if ((TimerDuration[noMvmt, 3] + TimerDuration[noMvmt, 4] != 0) && (TimerDuration[noMvmt, 7] + TimerDuration[noMvmt, 8] != 0))
                    {
                        denom2 = (float)Math.Abs(TimerDuration[noMvmt, 3] + TimerDuration[noMvmt, 4] - (TimerDuration[noMvmt, 7] + TimerDuration[noMvmt, 8]));
                        if (TimerDuration[noMvmt, 3] + TimerDuration[noMvmt, 4] < TimerDuration[noMvmt, 7] + TimerDuration[noMvmt, 8])
                        {
                            if ((TimerDuration[noMvmt, 3] != 0) && (TimerDuration[noMvmt, 4] != 0))
                            {
                                if (RefPhase[0] == 3 | RefPhase[1] == 3)
                                    TimerDuration[noMvmt, 3] += denom2;
                                else
                                    TimerDuration[noMvmt, 4] += denom2;
                            }
                            else if ((TimerDuration[noMvmt, 3] != 0) && (TimerDuration[noMvmt, 4] == 0))
                            {
                                TimerDuration[noMvmt, 3] += denom2;
                            }
                            else if ((TimerDuration[noMvmt, 3] == 0) && (TimerDuration[noMvmt, 4] != 0))
                            {
                                TimerDuration[noMvmt, 4] += denom2;
                            }
                        }
                        else
                        {
                            if ((TimerDuration[noMvmt, 7] != 0) && (TimerDuration[noMvmt, 8] != 0))
                            {
                                if (RefPhase[0] == 7 | RefPhase[1] == 7) TimerDuration[noMvmt, 7] += denom2;
                                else TimerDuration[noMvmt, 8] += denom2;
                            }
                            else if ((TimerDuration[noMvmt, 7] != 0) && (TimerDuration[noMvmt, 8] == 0))
                            {
                                TimerDuration[noMvmt, 7] += denom2;
                            }
                            else if ((TimerDuration[noMvmt, 7] == 0) && (TimerDuration[noMvmt, 8] != 0))
                            {
                                TimerDuration[noMvmt, 8] += denom2;
                            }
                        }
                    }
                }
            }
        }
    }
}
