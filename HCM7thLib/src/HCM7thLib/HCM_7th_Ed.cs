/*
 * Two calculations that read and write arrays held by the HCM class, both using 1-based indexes
 * with slot 0 left unused. ComputeODs turns four origin and four destination volumes into a 4x4
 * table of origin-to-destination shares. It does this by alternately scaling the ODseeds weights
 * to match destination and origin totals, then stores the inputs and the table under a segment,
 * direction and junction. ComputePermServeTime walks timer phases 1 to 8 of one intersection and,
 * for each phase with lanes, asks ComputePhaseAndTimerSettings and getLongerLTTHRT for related
 * phase indexes. It then picks a case from left-turn mode and lead/lag strings and writes
 * effective green, lost and end-use times, averaging serve times into TimerPermServeTime only
 * after all eight phases are done.
 */
using HCM7thLib;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;

namespace HCM7thLib
{
    public partial class HCM : GlobalConstants
    {
        /// <summary>
        /// Only slots 1 to 4 of originVol and destinationVol are read, so both arrays need at least
        /// five elements. segNo, junctionNo and segDir are passed by ref but only used as indexes
        /// into SegOriginVol, SegDestinationVol and ODmatrix. If either volume total is zero the
        /// method writes nothing, so those arrays keep whatever they held for that segment,
        /// direction and junction.
        /// </summary>
        public void ComputeODs(ref int segNo, ref int junctionNo, ref int segDir, float[] originVol, float[] destinationVol)
        {
            int i, j, loopsNo;
            // The work arrays have five slots so they can be indexed 1 to 4 like the inputs.
            // Or_new starts as the raw origin volumes; after the first pass it holds the origin
            // scaling factors taken from V_P2.
            float[] Or_new = new float[5];
            float[] De_new = new float[5];
            float[] Or_2 = new float[5];
            float[] De_2 = new float[5];
            float[] V_P2 = new float[5];
            float sumOrNew, sumDeNew;
            float[] V_P1 = new float[5];
            float GFactor;
            sumOrNew = 0f;
            sumDeNew = 0f;
            // Copy the four origin and destination volumes and total each side; both totals are
            // needed to rescale the destinations before balancing.
            i = 1;
            do
            {
                Or_new[i] = originVol[i];
                sumOrNew += Or_new[i];
                De_new[i] = destinationVol[i];
                sumDeNew += De_new[i];
                i = i + 1;
            } while (i <= 4);
            // Balancing needs both totals nonzero: sumDeNew is a divisor just below, and with no
            // origin volume there is nothing to distribute. The non-short-circuit | evaluates both
            // tests, which has no side effect here.
            if (!(sumDeNew == 0 | sumOrNew == 0))
            {
                i = 1;
                do
                {
                    // Scale the destination volumes so they add up to the origin total, giving the
                    // column targets. Example: origins totalling 400 and destinations 100, 50, 30,
                    // 20 (total 200) give targets 200, 100, 60, 40.
                    V_P1[i] = destinationVol[i] * sumOrNew / sumDeNew;
                    i = i + 1;
                } while (i <= 4);
                loopsNo = 0;
                // GFactor starts high so the loop runs at least once. It stops when the summed
                // change in origin factors falls under 0.01, or after the pass that raises loopsNo
                // to 21, so at most 21 passes run.
                GFactor = 99999f;
                while (!(GFactor < 0.01 | loopsNo > 20))
                {
                    loopsNo = loopsNo + 1;
                    j = 1;
                    // Column step: for each destination j, weight the seeds by the current origin
                    // factors and choose De_2[j] so the column meets its target V_P1[j]. On the
                    // first pass the weights are the raw origin volumes.
                    do
                    {
                        Or_2[j] = 0f;
                        i = 1;
                        do
                        {
                            Or_2[j] += ODseeds[i, j] * Or_new[i];
                            i = i + 1;
                        } while (i <= 4);
                        // The 0.00001 keeps a column whose weighted seeds sum to zero from
                        // dividing by zero; such a column then gets a factor of V_P1[j] times
                        // 100000, or 0 if its target is 0.
                        De_2[j] = (float)(V_P1[j] / (Or_2[j] + 0.00001));
                        j = j + 1;
                    } while (j <= 4);
                    i = 1;
                    // Row step: with the new destination factors, sum each row's weighted seeds
                    // into De_new[i] and set V_P2[i] so row i meets originVol[i], using the same
                    // 0.00001 guard.
                    do
                    {
                        De_new[i] = 0f;
                        j = 1;
                        do
                        {
                            De_new[i] = De_new[i] + ODseeds[i, j] * De_2[j];
                            j = j + 1;
                        } while (j <= 4);
                        V_P2[i] = (float)(originVol[i] / (De_new[i] + 0.00001));
                        i = i + 1;
                    } while (i <= 4);
                    // GFactor is the total absolute change in the origin factors since the
                    // previous pass; on the first pass it compares the new factors against the raw
                    // origin volumes, so it is normally large.
                    GFactor = 0f;
                    i = 1;
                    do
                    {
                        GFactor = GFactor + System.Math.Abs(V_P2[i] - Or_new[i]);
                        i = i + 1;
                    } while (i <= 4);
                    // Adopt the new origin factors; the final Or_new and De_2 from the last pass
                    // both feed the stored table.
                    i = 1;
                    do
                    {
                        Or_new[i] = V_P2[i];
                        i = i + 1;
                    } while (i <= 4);
                }
                // Each cell is the seed times its origin and destination factors, divided by
                // originVol[i]. Or_new[i] equals originVol[i]/(De_new[i]+0.00001), and De_new[i]
                // is the row's seed-weighted sum of the same De_2. So each row adds up to just
                // under 1 when originVol[i] is positive, making the cells shares of origin i bound
                // for destination j. A zero origin volume gives a zero factor and a row of zeros.
                i = 1;
                do
                {
                    SegOriginVol[segNo, segDir, junctionNo, i] = originVol[i];
                    SegDestinationVol[segNo, segDir, junctionNo, i] = destinationVol[i];
                    j = 1;
                    do
                    {
                        // The 0.00001 in the divisor keeps a zero origin from dividing by zero;
                        // the numerator is already 0 in that case.
                        ODmatrix[segNo, segDir, junctionNo, i, j] = (float)(ODseeds[i, j] * Or_new[i] * De_2[j] / (originVol[i] + 0.00001));
                        j = j + 1;
                    } while (j <= 4);
                    i = i + 1;
                } while (i <= 4);
            }

        }

        /// <summary>
        /// intNo is boxed and converted with Conversions.ToInteger, so any numeric or numeric
        /// string value is accepted; it indexes the first dimension of every Timer*, Int* and
        /// Phase* array used. Serve times are gathered in f_ST and written to TimerPermServeTime
        /// only in the final loop. TimerPermEffGreen, TimerPermL1_LT, TimerPermEU_LT and caseNo are
        /// written directly per phase. A phase skipped by the lane check, or matching no case,
        /// keeps its earlier values in those arrays and adds 0 to the serve-time blend.
        /// </summary>
        public void ComputePermServeTime(ref object intNo)
        {
            int i, intIndex, minorThruNo, sharedPhaseNo, queuePhaseNo, perLeftPhaseNo, sameBarrier;
            float[] f_ST = new float[9];
            // Clear f_ST so any phase that no branch assigns contributes 0 serve time at the end;
            // slot 0 is cleared but only slots 1 to 8 are read.
            i = 0;
            do
            {
                f_ST[i] = 0;
                i = i + 1;
            } while (i <= 8);

            intIndex = Conversions.ToInteger(intNo);
            // Each pass handles timer phase i. TimerPhaseAssign slots 0 to 3 give the related
            // phase indexes; minorThruNo selects the case through its left-turn mode, sequence and
            // Dallas flag, and sharedPhaseNo supplies the end-use and start-up lost times.
            i = 1;
            do
            {
                minorThruNo = TimerPhaseAssign[intIndex, i, 0];
                sharedPhaseNo = TimerPhaseAssign[intIndex, i, 1];
                sameBarrier = TimerPhaseAssign[intIndex, i, 2];
                queuePhaseNo = TimerPhaseAssign[intIndex, i, 3];
                // The phase is processed only if the three related phases together have lanes;
                // sameBarrier and queuePhaseNo are used nowhere else. checked makes an int
                // overflow in this sum throw OverflowException instead of wrapping.
                perLeftPhaseNo = checked(IntLanesN[intIndex, sharedPhaseNo] + IntLanesN[intIndex, sameBarrier] + IntLanesN[intIndex, queuePhaseNo]);

                int lea;
                float ll_LT, ql_LT, f_EU;
                int elGr;
                int dh, qh, ld, oppPermPhase, permPhaseNo;
                float ug, qg, t6_1, t6_2, t6, gf;
                int longerNo, longerIdx;

                // Every value later passed to ComputePhaseAndTimerSettings is given a start value
                // because C# requires locals to be assigned before they are boxed.
                qg = 0f;
                gf = 0f;
                oppPermPhase = 0;
                dh = 0;
                lea = 0;
                ql_LT = 0f;
                ll_LT = 0f;
                elGr = 0;
                qh = 0;
                ld = 0;
                permPhaseNo = 0;
                if (perLeftPhaseNo > 0)
                {
                    // ComputePhaseAndTimerSettings takes ref object parameters, so each local is
                    // boxed, passed, and converted back with Conversions after the call. intArg
                    // and phaseArg are not read back, so intIndex and i cannot be changed by the
                    // callee. minorThruNo and sharedPhaseNo can be replaced by it.
                    object intArg = intIndex;
                    object phaseArg = i;
                    object minorThruArg = minorThruNo;
                    object sharedPhaseArg = sharedPhaseNo;
                    object oppPermArg = oppPermPhase;
                    object dhArg = dh;
                    object leaArg = lea;
                    object elGrArg = elGr;
                    object qhArg = qh;
                    object ldArg = ld;
                    object permPhaseArg = permPhaseNo;
                    object qlArg = ql_LT;
                    object llArg = ll_LT;
                    ComputePhaseAndTimerSettings(ref intArg, ref phaseArg, ref minorThruArg, ref sharedPhaseArg, ref oppPermArg, ref dhArg, ref leaArg, ref elGrArg, ref qhArg, ref ldArg, ref permPhaseArg, ref qlArg, ref llArg);
                    ll_LT = Conversions.ToSingle(llArg);
                    ql_LT = Conversions.ToSingle(qlArg);
                    permPhaseNo = Conversions.ToInteger(permPhaseArg);
                    ld = Conversions.ToInteger(ldArg);
                    qh = Conversions.ToInteger(qhArg);
                    elGr = Conversions.ToInteger(elGrArg);
                    lea = Conversions.ToInteger(leaArg);
                    dh = Conversions.ToInteger(dhArg);
                    oppPermPhase = Conversions.ToInteger(oppPermArg);
                    sharedPhaseNo = Conversions.ToInteger(sharedPhaseArg);
                    minorThruNo = Conversions.ToInteger(minorThruArg);

                    // getLongerLTTHRT also takes boxed arguments and returns a slot index within
                    // phase qh's TimerPhaseAssign row. t6_1 adds that slot's queue clear time to
                    // the start-up lost time of the phase stored in the slot.
                    object longerIntArg = intIndex;
                    object longerPhaseArg = qh;
                    longerIdx = getLongerLTTHRT(ref longerIntArg, ref longerPhaseArg);
                    longerNo = TimerPhaseAssign[intIndex, qh, longerIdx];
                    t6_1 = TimerQueClearTime[intIndex, qh, longerIdx] + IntStartUpLostTimeN[intIndex, longerNo];
                    // f_EU and t6_2 are the end-use and start-up lost times of the shared phase;
                    // the cases below combine them with timer durations and intergreens.
                    f_EU = IntEndUseN[intIndex, sharedPhaseNo];
                    t6_2 = IntStartUpLostTimeN[intIndex, sharedPhaseNo];

                    // arg1 to arg7 are reused object boxes for the helper calls, which take ref
                    // object parameters; each helper call reloads all of them first.
                    object arg1, arg2, arg3, arg4, arg5, arg6, arg7;
                    // for the perm movement, if we have prot-perm or perm phases, then we need to compute the serve time and the effective green
                    if (Operators.CompareString(PhaseLeftModeN[intIndex, minorThruNo], "Pr/Pm", false) == 0)
                    {
                        // The Pr/Pm cases run only when the shared phase has lanes; otherwise this
                        // phase keeps its earlier effective green and gets 0 serve time. All
                        // string tests use CompareString with textCompare false, a binary
                        // comparison, so case and spelling must match exactly.
                        if (IntLanesN[intIndex, sharedPhaseNo] > 0)
                        {
                            // The first of four Pr/Pm cases is chosen when both minorThruNo and dh
                            // have sequence Lead. If none of the four conditions match, nothing is
                            // written for this phase.
                            if (Operators.CompareString(PhaseSequenceN[intIndex, minorThruNo], "Lead", false) == 0 & Operators.CompareString(PhaseSequenceN[intIndex, dh], "Lead", false) == 0) // leading pr/pm, leading opposing phase
                            {
                                caseNo[intIndex, i] = 1.1f; // red time avaible for left turn after all left turn traffic is served
                                                            // check on the left turn time as the yellow + all red for the start-up lost time of the opposing thru phase
                                t6 = 0;
                                // qg is phase i's green, its duration less its intergreen. t6 is
                                // how far ld's duration runs past that green, plus t6_2 minus
                                // f_EU, kept within 0..t6_2. Example: ld 30, phase i 28 with
                                // intergreen 4 gives qg 24; with t6_2 2 and f_EU 3, t6 = 30-24+2-3
                                // = 5, capped to 2.
                                qg = TimerDuration[intIndex, i] - TimerIntergreen[intIndex, i]; // case one
                                if (TimerDuration[intIndex, ld] > qg)
                                {
                                    t6 = TimerDuration[intIndex, ld] - qg + t6_2 - f_EU;
                                    if (t6 < 0)
                                    {
                                        t6 = 0;
                                    }
                                    if (t6 > t6_2)
                                    {
                                        t6 = t6_2;
                                    }
                                }
                                // The lost and end-use values are written before the Dallas test,
                                // so both branches leave the same TimerPermL1_LT and
                                // TimerPermEU_LT.
                                TimerPermL1_LT[intIndex, i] = t6;
                                TimerPermEU_LT[intIndex, i] = f_EU;
                                // With PhaseDallasN equal to 1, both effective green and serve
                                // time come from the helpers, given flag 1 and t6_2 rather than
                                // t6, and the ld versus i duration tests are skipped.
                                if (PhaseDallasN[intIndex, minorThruNo] == 1) // if an eight-section dallas
                                {
                                    arg1 = intIndex; arg2 = permPhaseNo; arg3 = qh; arg4 = 1; arg5 = t6_2; arg6 = f_EU;
                                    TimerPermEffGreen[intIndex, i] = getPermissiveLeftEffGreen(ref arg1, ref arg2, ref arg3, ref arg4, ref arg5, ref arg6);
                                    arg1 = intIndex; arg2 = i; arg3 = permPhaseNo; arg4 = qh; arg5 = 1; arg6 = 0d; arg7 = f_EU;
                                    f_ST[i] = getPermissiveLeftServeTime(ref arg1, ref arg2, ref arg3, ref arg4, ref arg5, ref arg6, ref arg7);
                                }
                                else if (TimerDuration[intIndex, ld] < TimerDuration[intIndex, i])
                                {
                                    // When ld is shorter than phase i, effective green is qh's
                                    // duration less permPhaseNo's intergreen and t6, plus f_EU,
                                    // with a floor of 0.1 so it never reaches zero.
                                    qg = TimerDuration[intIndex, qh] - TimerIntergreen[intIndex, permPhaseNo] - t6 + f_EU;
                                    if (qg < 0.1)
                                    {
                                        qg = (float)0.1;
                                    }

                                    TimerPermEffGreen[intIndex, i] = qg;
                                    // Serve time uses t6_1 in place of t6, is raised to at least
                                    // 0, then capped at the effective green just stored. Example:
                                    // qh 40, intergreen 4, t6 0, t6_1 6, f_EU 2 give effective
                                    // green 38 and serve time 32.
                                    qg = (float)(TimerDuration[intIndex, qh] - t6_1 - TimerIntergreen[intIndex, permPhaseNo] - 0d + f_EU);
                                    if (qg < 0)
                                    {
                                        qg = 0;
                                    }
                                    if (qg > TimerPermEffGreen[intIndex, i])
                                    {
                                        qg = TimerPermEffGreen[intIndex, i];
                                    }

                                    f_ST[i] = qg;
                                }
                                else if (TimerDuration[intIndex, ld] >= TimerDuration[intIndex, i])
                                {
                                    // When ld is at least as long as phase i, effective green
                                    // comes from the helper with flag 0 and t6. Serve time is the
                                    // smaller of two bounds, raised to 0 and capped at effective
                                    // green. Example: i 30, qh 40, ld 35, intergreen 4, f_EU 2,
                                    // t6_1 6 give bounds 33 and 32, so 32.
                                    arg1 = intIndex; arg2 = permPhaseNo; arg3 = qh; arg4 = 0; arg5 = t6; arg6 = f_EU;
                                    TimerPermEffGreen[intIndex, i] = getPermissiveLeftEffGreen(ref arg1, ref arg2, ref arg3, ref arg4, ref arg5, ref arg6);
                                    qg = (float)(TimerDuration[intIndex, i] + TimerDuration[intIndex, qh] - TimerDuration[intIndex, ld] - TimerIntergreen[intIndex, permPhaseNo] - 0d + f_EU);
                                    gf = (float)(TimerDuration[intIndex, qh] - t6_1 - TimerIntergreen[intIndex, permPhaseNo] - 0d + f_EU);
                                    if (gf < qg)
                                    {
                                        qg = gf;
                                    }

                                    if (qg < 0)
                                    {
                                        qg = 0;
                                    }

                                    if (qg > TimerPermEffGreen[intIndex, i])
                                    {
                                        qg = TimerPermEffGreen[intIndex, i];
                                    }

                                    f_ST[i] = qg;
                                }
                            }
                            else if (Operators.CompareString(PhaseSequenceN[intIndex, minorThruNo], "Lead", false) == 0 & Operators.CompareString(PhaseSequenceN[intIndex, dh], "Lag", false) == 0 | (Operators.CompareString(PhaseSequenceN[intIndex, minorThruNo], "Lead", false) == 0 & Operators.CompareString(PhaseLeftModeN[intIndex, dh], "Perm.", false) == 0) | (Operators.CompareString(PhaseSequenceN[intIndex, minorThruNo], "Lead", false) == 0 & Operators.CompareString(PhaseLeftModeN[intIndex, oppPermPhase], "Perm.", false) == 0))
                            {
                                // Reached when minorThruNo leads and dh lags, or dh or
                                // oppPermPhase is in Perm. mode. The & tests bind before the |, so
                                // minorThruNo must be Lead in each alternative. No start-up loss
                                // is recorded and the full f_EU is kept as end use.
                                caseNo[intIndex, i] = 1.2f; // red time available for left turn after lag opposing thru movement, lead lt in the main st
                                TimerPermL1_LT[intIndex, i] = 0;
                                TimerPermEU_LT[intIndex, i] = f_EU;
                                // check for dallas
                                if (PhaseDallasN[intIndex, minorThruNo] == 1)
                                {
                                    arg1 = intIndex; arg2 = permPhaseNo; arg3 = qh; arg4 = 1; arg5 = t6_2; arg6 = f_EU;
                                    TimerPermEffGreen[intIndex, i] = getPermissiveLeftEffGreen(ref arg1, ref arg2, ref arg3, ref arg4, ref arg5, ref arg6);
                                    arg1 = intIndex; arg2 = i; arg3 = permPhaseNo; arg4 = qh; arg5 = 1; arg6 = 0d; arg7 = f_EU;
                                    f_ST[i] = getPermissiveLeftServeTime(ref arg1, ref arg2, ref arg3, ref arg4, ref arg5, ref arg6, ref arg7);
                                }
                                else
                                {
                                    // else we are not a Dallas
                                    qg = (float)(TimerDuration[intIndex, permPhaseNo] - TimerIntergreen[intIndex, permPhaseNo] - TimerDuration[intIndex, elGr] - 0d + f_EU);
                                    // The qg just computed is permPhaseNo's green minus elGr's
                                    // whole duration plus f_EU, with a floor of 0.1. Serve time
                                    // also subtracts t6_1, is raised to 0, then capped at the
                                    // effective green. Example: 50, 4, 20 and 2 give 28; with t6_1
                                    // 5 serve time is 23.
                                    if (qg < 0.1)
                                    {
                                        qg = (float)0.1;
                                    }

                                    TimerPermEffGreen[intIndex, i] = qg;
                                    qg = (float)(TimerDuration[intIndex, permPhaseNo] - TimerIntergreen[intIndex, permPhaseNo] - TimerDuration[intIndex, elGr] - t6_1 - 0d + f_EU);
                                    if (qg < 0f)
                                    {
                                        qg = 0f;
                                    }

                                    if (qg > TimerPermEffGreen[intIndex, i])
                                    {
                                        qg = TimerPermEffGreen[intIndex, i];
                                    }

                                    f_ST[i] = qg;
                                }
                            }
                            else if (Operators.CompareString(PhaseSequenceN[intIndex, minorThruNo], "Lag", false) == 0 & Operators.CompareString(PhaseSequenceN[intIndex, dh], "Lead", false) == 0)
                            {
                                // minorThruNo lags and dh leads. caseNo takes the value of
                                // StartUpReactionTime, the whole start-up loss t6_2 is recorded,
                                // and end use is recorded as 0.
                                caseNo[intIndex, i] = StartUpReactionTime;
                                TimerPermL1_LT[intIndex, i] = t6_2;
                                TimerPermEU_LT[intIndex, i] = 0;
                                // check for dallas
                                if (PhaseDallasN[intIndex, minorThruNo] == 1)
                                {
                                    arg1 = intIndex; arg2 = permPhaseNo; arg3 = qh; arg4 = 1; arg5 = t6_2; arg6 = f_EU;
                                    TimerPermEffGreen[intIndex, i] = getPermissiveLeftEffGreen(ref arg1, ref arg2, ref arg3, ref arg4, ref arg5, ref arg6);
                                    arg1 = intIndex; arg2 = i; arg3 = permPhaseNo; arg4 = qh; arg5 = 1; arg6 = 0d; arg7 = f_EU;
                                    f_ST[i] = getPermissiveLeftServeTime(ref arg1, ref arg2, ref arg3, ref arg4, ref arg5, ref arg6, ref arg7);
                                }
                                else
                                {
                                    // else we are not a Dallas
                                    gf = (float)(TimerDuration[intIndex, qh] - TimerIntergreen[intIndex, qh] - TimerDuration[intIndex, ld] - t6_2 + 0d);
                                    // The gf just computed is qh's green less ld's duration and
                                    // t6_2, with no end-use term; with a floor of 0.1 it becomes
                                    // the effective green.
                                    if (gf < 0.1)
                                    {
                                        gf = (float)0.1;
                                    }

                                    TimerPermEffGreen[intIndex, i] = gf;
                                    // Serve time starts after the later of ld's duration and t6_1,
                                    // so it subtracts the larger of the two from qh's green, is
                                    // raised to 0 and capped at effective green. Example: qh green
                                    // 36, ld 10, t6_1 12 gives 24.
                                    qg = TimerDuration[intIndex, ld];
                                    if (t6_1 > qg)
                                    {
                                        qg = t6_1;
                                    }

                                    gf = (float)(TimerDuration[intIndex, qh] - TimerIntergreen[intIndex, qh] - qg - 0d + 0d);
                                    if (gf < 0)
                                    {
                                        gf = 0;
                                    }

                                    if (gf > TimerPermEffGreen[intIndex, i])
                                    {
                                        gf = TimerPermEffGreen[intIndex, i];
                                    }

                                    f_ST[i] = gf;
                                }
                            }
                            else if (Operators.CompareString(PhaseSequenceN[intIndex, minorThruNo], "Lag", false) == 0 & Operators.CompareString(PhaseSequenceN[intIndex, dh], "Lag", false) == 0 | (Operators.CompareString(PhaseSequenceN[intIndex, minorThruNo], "Lag", false) == 0 & Operators.CompareString(PhaseLeftModeN[intIndex, dh], "Perm.", false) == 0) | (Operators.CompareString(PhaseSequenceN[intIndex, minorThruNo], "Lag", false) == 0 & Operators.CompareString(PhaseLeftModeN[intIndex, oppPermPhase], "Perm.", false) == 0))
                            {
                                // Both lag, or dh or oppPermPhase is in Perm. mode. ug is how far
                                // qh's duration runs past permPhaseNo's green, kept within
                                // 0..f_EU, and is recorded as end use. Example: qh 42 and
                                // permPhaseNo green 44-4 = 40 give ug 2, kept if f_EU is at least
                                // 2.
                                caseNo[intIndex, i] = 1.4f; // red time avbailable for left turn after lag opposing thru movement, lag lt in the main st
                                gf = TimerDuration[intIndex, permPhaseNo] - TimerIntergreen[intIndex, permPhaseNo];
                                ug = TimerDuration[intIndex, qh] - gf; // case three
                                if (ug < 0)
                                {
                                    ug = 0;
                                }

                                if (ug > f_EU)
                                {
                                    ug = f_EU;
                                }

                                TimerPermL1_LT[intIndex, i] = t6_2;
                                TimerPermEU_LT[intIndex, i] = ug;
                                // check for dallas
                                if (PhaseDallasN[intIndex, minorThruNo] == 1)
                                {
                                    arg1 = intIndex; arg2 = permPhaseNo; arg3 = qh; arg4 = 1; arg5 = t6_2; arg6 = f_EU;
                                    TimerPermEffGreen[intIndex, i] = getPermissiveLeftEffGreen(ref arg1, ref arg2, ref arg3, ref arg4, ref arg5, ref arg6);
                                    arg1 = intIndex; arg2 = i; arg3 = permPhaseNo; arg4 = qh; arg5 = 1; arg6 = 0d; arg7 = f_EU;
                                    f_ST[i] = getPermissiveLeftServeTime(ref arg1, ref arg2, ref arg3, ref arg4, ref arg5, ref arg6, ref arg7);
                                }
                                else
                                {
                                    // else we are not a Dallas
                                    qg = TimerDuration[intIndex, qh] - TimerIntergreen[intIndex, qh];
                                    // qg becomes the smaller of qh's green and permPhaseNo's green
                                    // held in gf. Effective green is qg - t6_2 + ug with no 0.1
                                    // floor. Serve time is qg - t6_1 + ug, raised to 0, then
                                    // capped at the effective green.
                                    if (gf < qg)
                                    {
                                        qg = gf;
                                    }

                                    TimerPermEffGreen[intIndex, i] = qg - t6_2 + ug;
                                    gf = (float)(qg - t6_1 - 0d + ug);
                                    if (gf < 0)
                                    {
                                        gf = 0;
                                    }

                                    if (gf > TimerPermEffGreen[intIndex, i])
                                    {
                                        gf = TimerPermEffGreen[intIndex, i];
                                    }

                                    f_ST[i] = gf;
                                }
                            }
                        }
                    }
                    else if (Operators.CompareString(PhaseLeftModeN[intIndex, minorThruNo], "Prot.", false) == 0)
                    {
                        // for the perm movement, this is the protected phase,
                        // since all protected phases are already checked in subroutine, ComputeProtServeTime, we can leave them as is and move on  
                        f_ST[i] = 0;
                        // Only f_ST and TimerPermEffGreen are zeroed here; TimerPermL1_LT,
                        // TimerPermEU_LT and caseNo keep their earlier values, as in the other
                        // zeroing branches.
                        TimerPermEffGreen[intIndex, i] = 0;
                    }
                    else if ((Operators.CompareString(PhaseLeftModeN[intIndex, minorThruNo], "--", false) == 0 & TimerProtPermWithShared[intIndex, i] == 0))
                    {
                        // note, for case "---" with timerProPermWithShared>0, they have already been checked in subroutine, ComputeProtServeTime, and since they are not perm movements,
                        // we can leave them alone
                        f_ST[i] = 0;
                        TimerPermEffGreen[intIndex, i] = 0;
                    }
                    else if (Operators.CompareString(PhaseLeftModeN[intIndex, minorThruNo], "Perm.", false) == 0)
                    {
                        // for the perm movement, if we have prot-perm or perm phases, then we need to compute the serve time and the effective green
                        if (IntVolumeN[intIndex, sharedPhaseNo] > 0)
                        {
                            // Perm. mode checks the shared phase's volume rather than its lanes,
                            // as Pr/Pm does. Here and below, caseNo keeps its integer part and
                            // takes a new fraction: 2.7 becomes 2.3. The checked cast throws
                            // OverflowException if caseNo lies outside the int range.
                            if (Operators.CompareString(PhaseSequenceN[intIndex, dh], "Lead", false) == 0) // perm lt is leading opposing thru
                            {
                                caseNo[intIndex, i] = (float)(checked((int)Math.Floor((double)caseNo[intIndex, i])) + 0.3);
                                TimerPermL1_LT[intIndex, i] = t6_2;
                                TimerPermEU_LT[intIndex, i] = f_EU;
                                // check for dallas
                                if (PhaseDallasN[intIndex, minorThruNo] == 1)
                                {
                                    arg1 = intIndex; arg2 = permPhaseNo; arg3 = qh; arg4 = 1; arg5 = t6_2; arg6 = f_EU;
                                    TimerPermEffGreen[intIndex, i] = getPermissiveLeftEffGreen(ref arg1, ref arg2, ref arg3, ref arg4, ref arg5, ref arg6);
                                    arg1 = intIndex; arg2 = i; arg3 = permPhaseNo; arg4 = qh; arg5 = 1; arg6 = 0d; arg7 = f_EU;
                                    f_ST[i] = getPermissiveLeftServeTime(ref arg1, ref arg2, ref arg3, ref arg4, ref arg5, ref arg6, ref arg7);
                                }
                                else
                                {
                                    // else we are not a Dallas
                                    gf = TimerDuration[intIndex, qh] - TimerIntergreen[intIndex, qh] - TimerDuration[intIndex, ld] - t6_2 + f_EU;
                                    // The gf just computed is qh's green less ld's duration and
                                    // t6_2, plus f_EU, with a floor of 0.1. It matches the Pr/Pm
                                    // lag-and-lead case except for the added f_EU.
                                    if (gf < 0.1)
                                    {
                                        gf = (float)0.1;
                                    }

                                    TimerPermEffGreen[intIndex, i] = gf;
                                    // Serve time subtracts the larger of ld's duration and t6_1
                                    // from qh's green and adds f_EU, then is raised to 0 and
                                    // capped at effective green.
                                    qg = TimerDuration[intIndex, ld];
                                    if (t6_1 > qg)
                                    {
                                        qg = t6_1;
                                    }

                                    gf = (float)(TimerDuration[intIndex, qh] - TimerIntergreen[intIndex, qh] - qg - 0d + f_EU);
                                    if (gf < 0)
                                    {
                                        gf = 0;
                                    }

                                    if (gf > TimerPermEffGreen[intIndex, i])
                                    {
                                        gf = TimerPermEffGreen[intIndex, i];
                                    }

                                    f_ST[i] = gf;
                                }
                            }
                            else if (Operators.CompareString(PhaseSequenceN[intIndex, dh], "Lag", false) == 0) // perm lt is lagging opposing thru
                            {
                                // dh lags: fraction .4, with the full t6_2 and f_EU recorded as
                                // lost and end-use times.
                                caseNo[intIndex, i] = (float)(checked((int)Math.Floor((double)caseNo[intIndex, i])) + 0.4);
                                TimerPermL1_LT[intIndex, i] = t6_2;
                                TimerPermEU_LT[intIndex, i] = f_EU;
                                // check for dallas
                                if (PhaseDallasN[intIndex, minorThruNo] == 1)
                                {
                                    arg1 = intIndex; arg2 = permPhaseNo; arg3 = qh; arg4 = 1; arg5 = t6_2; arg6 = f_EU;
                                    TimerPermEffGreen[intIndex, i] = getPermissiveLeftEffGreen(ref arg1, ref arg2, ref arg3, ref arg4, ref arg5, ref arg6);
                                    arg1 = intIndex; arg2 = i; arg3 = permPhaseNo; arg4 = qh; arg5 = 1; arg6 = 0d; arg7 = f_EU;
                                    f_ST[i] = getPermissiveLeftServeTime(ref arg1, ref arg2, ref arg3, ref arg4, ref arg5, ref arg6, ref arg7);
                                }
                                else
                                {
                                    // else we are not a Dallas
                                    gf = TimerDuration[intIndex, permPhaseNo] - TimerIntergreen[intIndex, permPhaseNo];
                                    // qg takes the smaller of permPhaseNo's and qh's green.
                                    // Effective green subtracts t6_2 and serve time subtracts
                                    // t6_1, each adding the full f_EU. Example: greens 40 and 36,
                                    // t6_2 2, t6_1 5, f_EU 3 give 37 and 34.
                                    qg = TimerDuration[intIndex, qh] - TimerIntergreen[intIndex, qh];
                                    if (gf < qg)
                                    {
                                        qg = gf;
                                    }

                                    TimerPermEffGreen[intIndex, i] = qg - t6_2 + f_EU;
                                    gf = (float)(qg - t6_1 - 0d + f_EU);
                                    if (gf < 0)
                                    {
                                        gf = 0;
                                    }

                                    if (gf > TimerPermEffGreen[intIndex, i])
                                    {
                                        gf = TimerPermEffGreen[intIndex, i];
                                    }

                                    f_ST[i] = gf;
                                }
                            }
                            else
                            {
                                // For any other dh sequence string, there is no Dallas test and
                                // caseNo is left unchanged. Both helpers receive flag 0 with t6_2
                                // and f_EU.
                                TimerPermL1_LT[intIndex, i] = t6_2;
                                TimerPermEU_LT[intIndex, i] = f_EU;
                                arg1 = intIndex; arg2 = permPhaseNo; arg3 = qh; arg4 = 0; arg5 = t6_2; arg6 = f_EU;
                                TimerPermEffGreen[intIndex, i] = getPermissiveLeftEffGreen(ref arg1, ref arg2, ref arg3, ref arg4, ref arg5, ref arg6);
                                arg1 = intIndex; arg2 = i; arg3 = permPhaseNo; arg4 = qh; arg5 = 0; arg6 = 0d; arg7 = f_EU;
                                f_ST[i] = getPermissiveLeftServeTime(ref arg1, ref arg2, ref arg3, ref arg4, ref arg5, ref arg6, ref arg7);
                            }
                        }
                        else
                        {
                            // else if no left turn volume, then effective green and serve time go to 0
                            f_ST[i] = 0;
                            TimerPermEffGreen[intIndex, i] = 0;
                        }
                    }
                    else if (Operators.CompareString(PhaseLeftModeN[intIndex, minorThruNo], "Split", false) == 0)
                    {
                        // for the perm movement, this is the split phase
                        // since all split phases are already checked in subroutine, ComputeSpServeTime, we can leave them as is and move on
                        f_ST[i] = 0;
                        TimerPermEffGreen[intIndex, i] = 0;
                    }
                    else if (Operators.CompareString(PhaseLeftModeN[intIndex, minorThruNo], "--", false) == 0 & TimerProtPermWithShared[intIndex, i] > 0)
                    {
                        // For '--' phases with TimerProtPermWithShared above 0, minorThruNo is
                        // replaced by slot 0 of elGr's TimerPhaseAssign row. The sequence and
                        // Dallas tests below then read that phase instead of the one assigned to
                        // phase i.
                        minorThruNo = TimerPhaseAssign[intIndex, elGr, 0];
                        // This branch only applies when the shared phase has no lanes; otherwise
                        // nothing is written and f_ST[i] stays 0.
                        if (IntLanesN[intIndex, sharedPhaseNo] == 0) // since this is really a permissive lt phase we should only compare to opposinng through phase
                        {
                            // Three cases with the same conditions and formulas as the Pr/Pm
                            // lead-lag, lag-lead and lag-lag cases, but caseNo keeps its integer
                            // part and gets fraction .2, .3 or .4. There is no counterpart to the
                            // case where both phases lead.
                            if (Operators.CompareString(PhaseSequenceN[intIndex, minorThruNo], "Lead", false) == 0 & Operators.CompareString(PhaseSequenceN[intIndex, dh], "Lag", false) == 0 | (Operators.CompareString(PhaseSequenceN[intIndex, minorThruNo], "Lead", false) == 0 & Operators.CompareString(PhaseLeftModeN[intIndex, dh], "Perm.", false) == 0) | (Operators.CompareString(PhaseSequenceN[intIndex, minorThruNo], "Lead", false) == 0 & Operators.CompareString(PhaseLeftModeN[intIndex, oppPermPhase], "Perm.", false) == 0))
                            {
                                caseNo[intIndex, i] = (float)(checked((int)Math.Floor((double)caseNo[intIndex, i])) + 0.2);
                                TimerPermL1_LT[intIndex, i] = 0;
                                TimerPermEU_LT[intIndex, i] = f_EU;
                                // check for dallas
                                if (PhaseDallasN[intIndex, minorThruNo] == 1)
                                {
                                    arg1 = intIndex; arg2 = permPhaseNo; arg3 = qh; arg4 = 1; arg5 = t6_2; arg6 = f_EU;
                                    TimerPermEffGreen[intIndex, i] = getPermissiveLeftEffGreen(ref arg1, ref arg2, ref arg3, ref arg4, ref arg5, ref arg6);
                                    arg1 = intIndex; arg2 = i; arg3 = permPhaseNo; arg4 = qh; arg5 = 1; arg6 = 0d; arg7 = f_EU;
                                    f_ST[i] = getPermissiveLeftServeTime(ref arg1, ref arg2, ref arg3, ref arg4, ref arg5, ref arg6, ref arg7);
                                }
                                else
                                {
                                    // else we are not a Dallas
                                    qg = (float)(TimerDuration[intIndex, permPhaseNo] - TimerIntergreen[intIndex, permPhaseNo] - TimerDuration[intIndex, elGr] - 0d + f_EU);
                                    if (qg < 0.1)
                                    {
                                        qg = (float)0.1;
                                    }

                                    TimerPermEffGreen[intIndex, i] = qg;
                                    qg = (float)(TimerDuration[intIndex, permPhaseNo] - TimerIntergreen[intIndex, permPhaseNo] - TimerDuration[intIndex, elGr] - t6_1 - 0d + f_EU);
                                    if (qg < 0f)
                                    {
                                        qg = 0f;
                                    }

                                    if (qg > TimerPermEffGreen[intIndex, i])
                                    {
                                        qg = TimerPermEffGreen[intIndex, i];
                                    }

                                    f_ST[i] = qg;
                                }
                            }
                            else if (Operators.CompareString(PhaseSequenceN[intIndex, minorThruNo], "Lag", false) == 0 & Operators.CompareString(PhaseSequenceN[intIndex, dh], "Lead", false) == 0)
                            {
                                // Same formulas as the Pr/Pm case where minorThruNo lags and dh
                                // leads: start-up loss t6_2 recorded, no end use.
                                caseNo[intIndex, i] = (float)(checked((int)Math.Floor((double)caseNo[intIndex, i])) + 0.3);
                                TimerPermL1_LT[intIndex, i] = t6_2;
                                TimerPermEU_LT[intIndex, i] = 0;
                                // check for dallas
                                if (PhaseDallasN[intIndex, minorThruNo] == 1)
                                {
                                    arg1 = intIndex; arg2 = permPhaseNo; arg3 = qh; arg4 = 1; arg5 = t6_2; arg6 = f_EU;
                                    TimerPermEffGreen[intIndex, i] = getPermissiveLeftEffGreen(ref arg1, ref arg2, ref arg3, ref arg4, ref arg5, ref arg6);
                                    arg1 = intIndex; arg2 = i; arg3 = permPhaseNo; arg4 = qh; arg5 = 1; arg6 = 0d; arg7 = f_EU;
                                    f_ST[i] = getPermissiveLeftServeTime(ref arg1, ref arg2, ref arg3, ref arg4, ref arg5, ref arg6, ref arg7);
                                }
                                else
                                {
                                    // else we are not a Dallas
                                    gf = (float)(TimerDuration[intIndex, qh] - TimerIntergreen[intIndex, qh] - TimerDuration[intIndex, ld] - t6_2 + 0d);
                                    if (gf < 0.1)
                                    {
                                        gf = (float)0.1;
                                    }

                                    TimerPermEffGreen[intIndex, i] = gf;
                                    qg = TimerDuration[intIndex, ld];
                                    if (t6_1 > qg)
                                    {
                                        qg = t6_1;
                                    }

                                    gf = (float)(TimerDuration[intIndex, qh] - TimerIntergreen[intIndex, qh] - qg - 0d + 0d);
                                    if (gf < 0f)
                                    {
                                        gf = 0;
                                    }

                                    if (gf > TimerPermEffGreen[intIndex, i])
                                    {
                                        gf = TimerPermEffGreen[intIndex, i];
                                    }

                                    f_ST[i] = gf;
                                }
                            }
                            else if (Operators.CompareString(PhaseSequenceN[intIndex, minorThruNo], "Lag", false) == 0 & Operators.CompareString(PhaseSequenceN[intIndex, dh], "Lag", false) == 0 | (Operators.CompareString(PhaseSequenceN[intIndex, minorThruNo], "Lag", false) == 0 & Operators.CompareString(PhaseLeftModeN[intIndex, dh], "Perm.", false) == 0) | (Operators.CompareString(PhaseSequenceN[intIndex, minorThruNo], "Lag", false) == 0 & Operators.CompareString(PhaseLeftModeN[intIndex, oppPermPhase], "Perm.", false) == 0))
                            {
                                // Same formulas as Pr/Pm case 1.4: ug bounds end use to 0..f_EU,
                                // and effective green has no 0.1 floor.
                                caseNo[intIndex, i] = (float)(checked((int)Math.Floor((double)caseNo[intIndex, i])) + 0.4);
                                gf = TimerDuration[intIndex, permPhaseNo] - TimerIntergreen[intIndex, permPhaseNo];
                                ug = TimerDuration[intIndex, qh] - gf; // case three
                                if (ug < 0f)
                                {
                                    ug = 0;
                                }

                                if (ug > f_EU)
                                {
                                    ug = f_EU;
                                }

                                TimerPermL1_LT[intIndex, i] = t6_2;
                                TimerPermEU_LT[intIndex, i] = ug;
                                // check for dallas
                                if (PhaseDallasN[intIndex, minorThruNo] == 1)
                                {
                                    arg1 = intIndex; arg2 = permPhaseNo; arg3 = qh; arg4 = 1; arg5 = t6_2; arg6 = f_EU;
                                    TimerPermEffGreen[intIndex, i] = getPermissiveLeftEffGreen(ref arg1, ref arg2, ref arg3, ref arg4, ref arg5, ref arg6);
                                    arg1 = intIndex; arg2 = i; arg3 = permPhaseNo; arg4 = qh; arg5 = 1; arg6 = 0d; arg7 = f_EU;
                                    f_ST[i] = getPermissiveLeftServeTime(ref arg1, ref arg2, ref arg3, ref arg4, ref arg5, ref arg6, ref arg7);
                                }
                                else
                                {
                                    // else we are not a Dallas
                                    qg = TimerDuration[intIndex, qh] - TimerIntergreen[intIndex, qh];
                                    if (gf < qg)
                                    {
                                        qg = gf;
                                    }

                                    TimerPermEffGreen[intIndex, i] = qg - t6_2 + ug;
                                    gf = (float)(qg - t6_1 - 0d + ug);
                                    if (gf < 0)
                                    {
                                        gf = 0;
                                    }

                                    if (gf > TimerPermEffGreen[intIndex, i])
                                    {
                                        gf = TimerPermEffGreen[intIndex, i];
                                    }

                                    f_ST[i] = gf;
                                }
                            }
                        }
                    }
                }
                i = i + 1;
            } while (i <= 8);
            // Blend each phase's new serve time with the stored one, treating values under
            // smallNbr as absent. If both are present, take the mean; if only one, take half of
            // it; if neither, use 0. Example: stored 10 with new 6 gives 8, stored 0 with new 6
            // gives 3, stored 10 with new 0 gives 5.
            i = 1;
            do
            {
                if ((double)TimerPermServeTime[intIndex, i] >= smallNbr & (double)f_ST[i] >= smallNbr) // average with the current
                {
                    TimerPermServeTime[intIndex, i] = (float)(((double)TimerPermServeTime[intIndex, i] + f_ST[i]) / 2d);
                }
                else if ((double)TimerPermServeTime[intIndex, i] < smallNbr & (double)f_ST[i] >= smallNbr)
                {
                    TimerPermServeTime[intIndex, i] = (float)((0d + f_ST[i]) / 2d);
                }
                else if ((double)TimerPermServeTime[intIndex, i] >= smallNbr & f_ST[i] < smallNbr)
                {
                    // When no new serve time arrives, the stored value halves on each call until
                    // it drops under smallNbr, after which it is set to 0.
                    TimerPermServeTime[intIndex, i] = (float)(((double)TimerPermServeTime[intIndex, i] + 0d) / 2d);
                }
                else
                {
                    // Both values under smallNbr: the stored value is reset to exactly 0, clearing
                    // any small remainder.
                    TimerPermServeTime[intIndex, i] = 0;
                }

                i = i + 1;
            } while (i <= 8);
        }
    }
}
