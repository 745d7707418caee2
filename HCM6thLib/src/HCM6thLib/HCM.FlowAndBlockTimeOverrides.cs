/*
 * Builds signal-timing traffic quantities in a partial HCM class that overrides four methods of
 * HCM7thLib.HCM. ComputeFlowInGdiff turns movement volumes and a green-time difference into a
 * left-turn equivalent and a reduced saturation flow. ComputeConflictFlowRate mixes per-second
 * projected flow profiles through ODmatrix shares into per-second arrival rates at an access point
 * and stores them in AcPtArrivalFlowRateT. ComputeBlockTime reads directions 1 and 2 of that array
 * and stores, for each access point, the fraction of the cycle whose per-lane rate exceeds
 * 1/MaxPlatoonHdwy. ComputeDischargeProfile builds a per-second discharge-rate profile for each of
 * three timer movement slots from timer and movement timing arrays.
 */
using System;
using Microsoft.VisualBasic.CompilerServices;

namespace HCM6thLib
{
    public partial class HCM : HCM7thLib.HCM
    {
        public override void ComputeFlowInGdiff(ref object I, ref object J, ref object mLeft, ref object mThru, ref object mRight, ref object S_Thru, ref object P_Lestimate, ref object grn_p, ref object grn_u, ref object grn_f, ref object grn_diff, ref object S_diff, ref object E_L2)
        {
            int opposMvmt;
            int adjacentMvmt;
            float P_L;

            // Finds the movement opposing mLeft, then the movement adjacent to that one. The boxed
            // value is read back after the call, so opposMvmt picks up any change the callee made
            // through its ref.
            opposMvmt = getOpposingMvmt(ref mLeft);
            object tmpOpposMvmt = opposMvmt;
            adjacentMvmt = getAdjacentMvmt(ref tmpOpposMvmt);
            opposMvmt = Conversions.ToInteger(tmpOpposMvmt);

            grn_diff = Operators.SubtractObject(Operators.SubtractObject(grn_p, grn_u), grn_f); // (35)
            // A negative green difference becomes zero, so the exponent used below is never
            // negative.
            if (Conversions.ToDouble(grn_diff) < 0.0)
                grn_diff = (object)0.0;

            // The model applies only when all of these hold: the opposing movement has exactly one
            // lane, and the adjacent movement has volume but no lane of its own. In addition, one
            // of three conditions must hold. The first is mLeft's right-lane influence being "No"
            // with lanes at column opposMvmt + 10. The second is volume but no lanes at that
            // column. The third is that column's volume being under 0.001. Otherwise both outputs
            // are zeroed.
            if (this.IntLanesN[Conversions.ToInteger(I), opposMvmt] == 1 && this.IntVolumeN[Conversions.ToInteger(I), adjacentMvmt] > 0.0 && (this.IntLanesN[Conversions.ToInteger(I), adjacentMvmt] == 0 && ((Operators.CompareString(this.IntRightLaneInfluenceN[Conversions.ToInteger(I), Conversions.ToInteger(mLeft)], "No", false) == 0 && this.IntLanesN[Conversions.ToInteger(I), opposMvmt + 10] > 0 || this.IntVolumeN[Conversions.ToInteger(I), opposMvmt + 10] > 0.0 && this.IntLanesN[Conversions.ToInteger(I), opposMvmt + 10] == 0) || (double)this.IntVolumeN[Conversions.ToInteger(I), opposMvmt + 10] < 1.0 / 1000.0)))
            {
                // P_L is the adjacent share of the combined volume, and the added 0.0001 keeps the
                // denominator above zero. With adjacent 200 and opposing 600, P_L = 200 / 800.0001
                // ≈ 0.25. The opposMvmt + 10 volume joins the denominator only in the else branch.
                if (Operators.CompareString(this.IntRightLaneInfluenceN[Conversions.ToInteger(I), Conversions.ToInteger(mLeft)], "No", false) == 0 && this.IntLanesN[Conversions.ToInteger(I), opposMvmt + 10] > 0)
                    P_L = (float)((double)this.IntVolumeN[Conversions.ToInteger(I), adjacentMvmt] / ((double)this.IntVolumeN[Conversions.ToInteger(I), adjacentMvmt] + (double)this.IntVolumeN[Conversions.ToInteger(I), opposMvmt] + 1.0 / 10000.0));
                else
                    P_L = (float)((double)this.IntVolumeN[Conversions.ToInteger(I), adjacentMvmt] / ((double)this.IntVolumeN[Conversions.ToInteger(I), adjacentMvmt] + (double)this.IntVolumeN[Conversions.ToInteger(I), opposMvmt] + (double)this.IntVolumeN[Conversions.ToInteger(I), opposMvmt + 10] + 1.0 / 10000.0));

                // Example: P_L = 0.25 and grn_diff = 7.2 give an exponent of 2, so E_L2 = (1 −
                // 0.5625) / 0.25 = 1.75. When P_L is not positive, the expression's limit,
                // grn_diff / 3.6, is used instead.
                if ((double)P_L > 0.0)
                    E_L2 = (object)((1.0 - Math.Pow(1.0 - (double)P_L, Conversions.ToDouble(grn_diff) / 3.6)) / (double)P_L);
                else
                    E_L2 = (object)(Conversions.ToDouble(grn_diff) / 3.6);

                // LeftTurnEquivalency is a floor, so E_L2 never ends below it at this point.
                if (Conversions.ToDouble(E_L2) < (double)this.LeftTurnEquivalency)
                    E_L2 = (object)this.LeftTurnEquivalency;

                // Dividing by mLeft's ped/bike, spillback and mid-segment factors raises E_L2
                // whenever a factor is below 1. For example, 1.75 / 0.875 / 1 / 1 = 2.
                E_L2 = Operators.DivideObject(Operators.DivideObject(Operators.DivideObject(E_L2, this.IntPedBikeSatFlowAdjN[Conversions.ToInteger(I), Conversions.ToInteger(mLeft)]), this.IntSpillbackFactorN[Conversions.ToInteger(I), Conversions.ToInteger(mLeft)]), this.IntMidSegCapFactorN[Conversions.ToInteger(I), Conversions.ToInteger(mLeft)]);

                // Example: S_Thru 1800, P_Lestimate 0.2 and E_L2 2 give 1800 / 1.2 = 1500. S_diff
                // equals S_Thru when E_L2 is 1 or P_Lestimate is 0.
                S_diff = Operators.DivideObject(S_Thru, Operators.AddObject(1.0, Operators.MultiplyObject(P_Lestimate, Operators.SubtractObject(E_L2, 1.0))));
            }
            else
            {
                // Callers receive 0 for both outputs whenever the sharing conditions are not met.
                S_diff = (object)0.0;
                E_L2 = (object)0.0;
            }
        } // ComputeFlowInGdiff

        public override void ComputeBlockTime()
        {
            int x, y, z;
            float sat_flow_rate;
            float P_BlockingLeft, P_BlockingRight;
            // The count layout is [segment, kind, access point]: kind 1 counts direction-1
            // seconds, kind 2 counts direction-2 seconds, and kind 0 counts seconds where either
            // exceeds the threshold. Its outer sizes come from AcPtArrivalFlowRateT, so
            // NbrSegments and every NbrAccessPoints value must fit inside that array's dimensions.
            int[,,] No_Queue = new int[Math.Max(2, this.AcPtArrivalFlowRateT.GetLength(0)), 3, Math.Max(2, this.AcPtArrivalFlowRateT.GetLength(2))];
            // clear array contents

            
            for (z = 0; z <= 1; z += 1)
            {
                for (y = 0; y <= 2; y += 1)
                {
                    for (x = 0; x <= 1; x += 1)
                    {
                        No_Queue[z, y, x] = 0;
                    }
                }
            }

            
            // This is the per-lane rate threshold in vehicles per second. For example,
            // MaxPlatoonHdwy = 2 s gives 0.5.
            sat_flow_rate = 1f / this.MaxPlatoonHdwy;
            int tLast = this.NbrSegments;
            // Each (segment, access point) pair is visited once, so its three counts start from
            // zero and cover one cycle.
            for (z = 1; z <= tLast; z += 1)
            {
                // The cycle length is rounded half up to whole seconds (89.6 becomes 90), giving
                // one pass per second.
                int Cycle = unchecked((int)(Math.Floor(this.CycleLength[z] / 1f + 0.5)));
                int tLast1 = this.NbrAccessPoints[z];
                for (x = 1; x <= tLast1; x += 1)
                {
                    int tLast2 = Cycle - 1;
                    for (y = 0; y <= tLast2; y += 1)
                    {
                        // The per-lane rate uses lane slot 2 for direction 1 and slot 5 for
                        // direction 2. It is zero when either the flow or the lane count is not
                        // positive. The non-short-circuit & evaluates both sides.
                        if ((double)this.AcPtArrivalFlowRateT[z, 1, x, y] > 0.0 & (double)this.AcPtLanesH[z, x, 2] > 0.0)
                        {
                            P_BlockingLeft = this.AcPtArrivalFlowRateT[z, 1, x, y] / this.AcPtLanesH[z, x, 2];
                        }
                        else
                        {
                            P_BlockingLeft = 0f;
                        }

                        if ((double)this.AcPtArrivalFlowRateT[z, 2, x, y] > 0.0 & (double)this.AcPtLanesH[z, x, 5] > 0.0)
                        {
                            P_BlockingRight = this.AcPtArrivalFlowRateT[z, 2, x, y] / this.AcPtLanesH[z, x, 5];
                        }
                        else
                        {
                            P_BlockingRight = 0f;
                        }

                        // Only seconds strictly above the threshold count, so a rate equal to it
                        // leaves the queue count unchanged.
                        if ((double)P_BlockingLeft > sat_flow_rate)
                        {
                            No_Queue[z, 1, x] = unchecked(No_Queue[z, 1, x] + 1);
                        }

                        if ((double)P_BlockingRight > sat_flow_rate)
                        {
                            No_Queue[z, 2, x] = unchecked(No_Queue[z, 2, x] + 1);
                        }

                        // A second where both directions exceed the threshold adds only one to the
                        // combined count.
                        if ((double)P_BlockingLeft > sat_flow_rate | (double)P_BlockingRight > sat_flow_rate)
                        {
                            No_Queue[z, 0, x] = unchecked(No_Queue[z, 0, x] + 1);
                        }
                    }
                    // Counts are divided by the unrounded CycleLength, so 30 blocked seconds in a
                    // 90 s cycle give 0.333. Slots 1 and 12 take the direction-2 count, slots 4
                    // and 9 the direction-1 count, and slots 7, 8, 10 and 11 the combined count.
                    // Slots 2, 3, 5 and 6 are set to zero.
                    this.AcPtPortionTimeBlockedH[z, x, 1] = unchecked(No_Queue[z, 2, x] * 1) / this.CycleLength[z];
                    this.AcPtPortionTimeBlockedH[z, x, 2] = 0f;
                    this.AcPtPortionTimeBlockedH[z, x, 3] = 0f;
                    this.AcPtPortionTimeBlockedH[z, x, 4] = unchecked(No_Queue[z, 1, x] * 1) / this.CycleLength[z];
                    this.AcPtPortionTimeBlockedH[z, x, 5] = 0f;
                    this.AcPtPortionTimeBlockedH[z, x, 6] = 0f;
                    this.AcPtPortionTimeBlockedH[z, x, 7] = unchecked(No_Queue[z, 0, x] * 1) / this.CycleLength[z];
                    this.AcPtPortionTimeBlockedH[z, x, 8] = unchecked(No_Queue[z, 0, x] * 1) / this.CycleLength[z];
                    this.AcPtPortionTimeBlockedH[z, x, 9] = unchecked(No_Queue[z, 1, x] * 1) / this.CycleLength[z];
                    this.AcPtPortionTimeBlockedH[z, x, 10] = unchecked(No_Queue[z, 0, x] * 1) / this.CycleLength[z];
                    this.AcPtPortionTimeBlockedH[z, x, 11] = unchecked(No_Queue[z, 0, x] * 1) / this.CycleLength[z];
                    this.AcPtPortionTimeBlockedH[z, x, 12] = unchecked(No_Queue[z, 2, x] * 1) / this.CycleLength[z];
                }
            }
        } // ComputeBlockTime
        /// <summary>
        /// ProjectedFlowProfileT is read as [stream c = 1..4, second], and the result lands in
        /// AcPtArrivalFlowRateT[segNo, upDir, junctionNo, second] for one cycle of upInt.
        /// </summary>
        public override void ComputeConflictFlowRate(ref int segNo, ref int upInt, ref int junctionNo, float[,] ProjectedFlowProfileT)
        {
            int a, b, c, d = default(int), e, f, g, h, i;
            float[,] UpstreamFlowT;
            // The cycle is rounded from upInt's length. Rows 1..3 of UpstreamFlowT are used, and
            // the column count is at least 2.
            int Cycle = unchecked((int)(Math.Floor(this.CycleLength[upInt] / 1f + 0.5)));
            UpstreamFlowT = new float[4, Math.Max(Cycle, 2)];
            int upDir;
            // When the segment is the upstream intersection itself, direction 1 is used with
            // movements 7/2/18 and access-point lane slots 1 and 3. Otherwise direction 2 is used
            // with 3/6/14 and slots 4 and 6.
            if (segNo == upInt)
            {
                upDir = 1; // up direction
                h = 1;
                i = 3;
                e = 7; // opposing through
                f = 2; // right turn
                g = 18; // left turn
            }
            else
            {
                upDir = 2; // down direction
                h = 4;
                i = 6;
                e = 3;
                f = 6;
                g = 14;
            }

            // For each destination b and each second, the four inbound streams are summed, each
            // weighted by its ODmatrix share toward b.
            for (b = 1; b <= 3; b += 1)
            {
                int tLast = Cycle - 1;
                for (a = 0; a <= tLast; a += 1)
                {
                    UpstreamFlowT[b, a] = 0f;
                    for (c = 1; c <= 4; c += 1)
                    {
                        if (c == 1)
                            d = e; // opposing through volume
                        if (c == 2)
                            d = f; // right turn
                        if (c == 3)
                            d = g; // left turn
                        if (c == 4)
                            d = 0; // lane volumes
                        // When the mapped movement d has lanes, the contribution is scaled by that
                        // lane count. Example: profile 0.2, share 0.5 and 2 lanes add 0.2; with no
                        // lanes the same inputs add 0.1. For stream 4, d is 0, so lane column 0 is
                        // used.
                        if (this.IntLanesN[upInt, d] > 0)
                        {
                            UpstreamFlowT[b, a] = UpstreamFlowT[b, a] + ProjectedFlowProfileT[c, a] * this.ODmatrix[segNo, upDir, junctionNo, c, b] * this.IntLanesN[upInt, d];
                        }
                        else
                        {
                            UpstreamFlowT[b, a] = UpstreamFlowT[b, a] + ProjectedFlowProfileT[c, a] * this.ODmatrix[segNo, upDir, junctionNo, c, b];
                        }
                    }
                }
            }

            int tLast1 = Cycle - 1;
            for (a = 0; a <= tLast1; a += 1)
            {
                // Row 2 always counts. Rows 1 and 3 are added only when the access point has no
                // lanes at slot h or i respectively, so a lane there removes that row's flow from
                // the conflicting rate.
                float Sum_of_up_flow = UpstreamFlowT[2, a];// through
                if (this.AcPtLanesH[segNo, junctionNo, h] == 0.0)
                    Sum_of_up_flow += UpstreamFlowT[1, a];
                if (this.AcPtLanesH[segNo, junctionNo, i] == 0.0)
                    Sum_of_up_flow += UpstreamFlowT[3, a];
                // ComputeBlockTime later reads directions 1 and 2 of this array as per-second
                // arrival rates.
                this.AcPtArrivalFlowRateT[segNo, upDir, junctionNo, a] = Sum_of_up_flow;
            }
        } // ComputeConflictFlowRate

        /// <summary>
        /// DischargeFlowProfileT is read as [timer slot c, second]. Its row length must be at least
        /// the rounded cycle of upInt, because the loops below write positions 0 through Cycle − 1.
        /// </summary>
        public override void ComputeDischargeProfile(ref int segNo, ref int upInt, ref float[,] DischargeFlowProfileT)
        {
            int i, b, c, e, f, g, k, l, mStart, mEnd, Dur_Q_Srv, Dur_Q_S_Perm, Dur_P_Srv, Dur_P_S_Perm, Dur_Q_S_Perm_End;
            float s_Thru, s_L, s_L_Perm;
            float g_g, g_VLT_OS, g_VLT_LS, g_r, g_OS;
            int adjThisStage, thisThruThisStg, notThisStgOppStg, notThisStgThisStg;
            float tmpQueServeTime;
            int Cycle = unchecked((int)(Math.Floor(this.CycleLength[upInt] / 1f + 0.5)));
            // These three movements are the only ones whose discharge is profiled. They switch
            // with direction in the same way as in ComputeConflictFlowRate.
            if (segNo == upInt)
            {
                thisThruThisStg = 7;
                notThisStgOppStg = 2;
                notThisStgThisStg = 18;
            }
            else
            {
                thisThruThisStg = 3;
                notThisStgOppStg = 6;
                notThisStgThisStg = 14;
            }

            // Only columns 0 and 1 of rows 1..4 are cleared here. Other columns keep the caller's
            // values unless a matching timer slot rewrites its row below.
            for (c = 1; c <= 4; c += 1)
            {
                for (g = 0; g <= 1; g += 1)
                {
                    DischargeFlowProfileT[c, g] = 0f;
                }
            }

            // For each of timers 1..8, f is the phase column read from slot 0 and e is the
            // movement in slot c. Every match rewrites all Cycle entries of row c, so when several
            // timers match at the same c, the highest b wins.
            for (b = 1; b <= 8; b += 1)
            {
                f = this.TimerPhaseAssign[upInt, b, 0];
                for (c = 1; c <= 3; c += 1)
                {
                    e = this.TimerPhaseAssign[upInt, b, c];
                    if (e == thisThruThisStg | e == notThisStgOppStg | e == notThisStgThisStg)
                    {
                        // Values are boxed for the ref calls. tmpUpInt is reset before the second
                        // call, so getLongerLTTHRT receives upInt whatever getTimerNo left in the
                        // box.
                        object tmpMvmt = e;
                        int opposMvmt = getOpposingMvmt(ref tmpMvmt);
                        object tmpUpInt = upInt;
                        object tmpOpposMvmt = opposMvmt;
                        int localTimerNo = getTimerNo(ref tmpUpInt, ref tmpOpposMvmt);
                        tmpUpInt = upInt;
                        object tmpTimerNo = localTimerNo;
                        int opposMvBeforeThis = getLongerLTTHRT(ref tmpUpInt, ref tmpTimerNo); // mvmt before same stage opposing mvmt
                        // adjThisStage is looked up from e − 10 for the left-turn movement and
                        // from e for the right turn; it stays 0 for the through movement. For the
                        // right turn, e is read back from the box after the call.
                        if (e == notThisStgThisStg)
                        {
                            object tmpMvmt2 = unchecked(e - 10);
                            adjThisStage = getAdjacentMvmt(ref tmpMvmt2);
                        }
                        else if (e == notThisStgOppStg)
                        {
                            object tmpMvmt1 = e;
                            adjThisStage = getAdjacentMvmt(ref tmpMvmt1);
                            e = Conversions.ToInteger(tmpMvmt1);
                        }
                        else
                        {
                            adjThisStage = 0;
                        }

                        // Effective green is timer duration minus intergreen and start-up lost
                        // time plus end use, clamped at zero.
                        g_g = this.TimerDuration[upInt, b] - this.TimerIntergreen[upInt, b] - this.IntStartUpLostTimeN[upInt, e] + this.IntEndUseN[upInt, e]; // Thru
                        if ((double)g_g < 0.0)
                        {
                            g_g = 0.0f;
                        }

                        // Both rates are converted from per hour to per second and divided per
                        // lane when the movement has lanes. Example: 900 veh/h on 1 lane gives
                        // 0.25 veh/s.
                        if (this.IntLanesN[upInt, e] > 0)
                        {
                            g_VLT_OS = this.IntDischargeVolumeN[upInt, e] / this.IntLanesN[upInt, e] / 3600f;
                            g_VLT_LS = this.TimerMvmtSatFlow[upInt, b, c] / this.IntLanesN[upInt, e] / 3600f * 1f;
                        }
                        else
                        {
                            g_VLT_OS = this.IntDischargeVolumeN[upInt, e] / 3600f;
                            g_VLT_LS = this.TimerMvmtSatFlow[upInt, b, c] / 3600f * 1f;
                        }

                        // Arrivals are split so that a share g_r arrives during green and the rest
                        // during red. Example: 0.25 veh/s with g_r 0.6, cycle 100 and g_g 40 gives
                        // g_OS = 0.375 and g_VLT_OS ≈ 0.1667. That is 15 + 10 = 25 vehicles, the
                        // same as 0.25 × 100.
                        g_r = this.IntPortionOnGreenN[upInt, e];
                        if ((double)g_g > 0.0)
                        {
                            g_OS = g_r * g_VLT_OS * this.CycleLength[upInt] / g_g * 1f;
                            // flow during off-start time
                            g_VLT_OS = (1f - g_r) * g_VLT_OS * this.CycleLength[upInt] / (this.CycleLength[upInt] - g_g) * 1f;
                            // flow during off time
                        }
                        else
                        {
                            g_OS = 0f;
                            g_VLT_OS = g_VLT_OS * 1f;
                        }

                        // define periods
                        // green:             Phase start -> startup lost time + queue discharge time
                        // red after processing: startupLT + QDT -> g + yellow + advUse
                        // red when processing:  QDT     -> g + yellow + advUse
                        mStart = unchecked((int)(Math.Floor(this.TimerStartTime[upInt, b] / 1f + 0.5)));
                        // mStart and each window boundary are absolute seconds rounded half up.
                        // Example: start 10, lost time 2 and queue clear 8 give mEnd 12 and
                        // Dur_Q_Srv 20.
                        mEnd = unchecked((int)(Math.Floor((this.TimerStartTime[upInt, b] + this.IntStartUpLostTimeN[upInt, e]) / 1f + 0.5)));
                        Dur_Q_Srv = unchecked((int)(Math.Floor((this.TimerStartTime[upInt, b] + this.IntStartUpLostTimeN[upInt, e] + this.TimerQueClearTime[upInt, b, c]) / 1f + 0.5)));
                        // Dur_Q_S_Perm marks the end of usable green: start plus duration minus
                        // intergreen plus end use.
                        Dur_Q_S_Perm = unchecked((int)(Math.Floor((this.TimerStartTime[upInt, b] + this.TimerDuration[upInt, b] - this.TimerIntergreen[upInt, b] + this.IntEndUseN[upInt, e]) / 1f + 0.5)));

                        // Queue service is capped so it never runs past the end of usable green.
                        if (Dur_Q_Srv > Dur_Q_S_Perm)
                        {
                            Dur_Q_Srv = Dur_Q_S_Perm;
                        }

                        s_L = 0f;

                        // In protected/permitted mode, the through slot gets a second, permitted
                        // set of windows, shifted by s_L.
                        if (e == thisThruThisStg & Operators.CompareString(this.PhaseLeftModeN[upInt, f], "Pr/Pm", false) == 0) // FIND LENGTH OF INITIAL PROTECTED PHASE BASED ON mvmt SEQ
                        {
                            // Lead takes this timer's duration, and Lag takes the cycle minus the
                            // opposing timer's duration. Any other sequence text leaves s_L at 0.
                            if (Operators.CompareString(this.PhaseSequenceN[upInt, f], "Lead", false) == 0)
                            {
                                s_L = this.TimerDuration[upInt, b];
                            }
                            else if (Operators.CompareString(this.PhaseSequenceN[upInt, f], "Lag", false) == 0)
                            {
                                s_L = this.CycleLength[upInt] - this.TimerDuration[upInt, localTimerNo];
                            }

                            // This permitted rate is TimerPermSatFlow per second and is not
                            // divided by lanes.
                            s_Thru = this.TimerPermSatFlow[upInt, b] / 3600f * 1f;
                            // The permitted windows start after the shift, the start-up loss and
                            // the opposing queue clear time. The served period lasts
                            // TimerPermQueServeTime, and the window ends at the opposing timer's
                            // usable green.
                            Dur_P_Srv = unchecked((int)(Math.Floor((this.TimerStartTime[upInt, b] + s_L + this.IntStartUpLostTimeN[upInt, e] + this.TimerQueClearTime[upInt, localTimerNo, opposMvBeforeThis]) / 1f + 0.5)));
                            Dur_P_S_Perm = unchecked((int)(Math.Floor((this.TimerStartTime[upInt, b] + s_L + this.IntStartUpLostTimeN[upInt, e] + this.TimerQueClearTime[upInt, localTimerNo, opposMvBeforeThis] + this.TimerPermQueServeTime[upInt, b]) / 1f + 0.5)));
                            Dur_Q_S_Perm_End = unchecked((int)(Math.Floor((this.TimerStartTime[upInt, b] + s_L + this.TimerDuration[upInt, localTimerNo] - this.TimerIntergreen[upInt, localTimerNo] + this.IntEndUseN[upInt, e]) / 1f + 0.5)));

                            // Both permitted boundaries are capped at Dur_Q_S_Perm_End so neither
                            // passes the end of permitted green.
                            if (Dur_P_Srv > Dur_Q_S_Perm_End)
                            {
                                Dur_P_Srv = Dur_Q_S_Perm_End;
                            }

                            if (Dur_P_S_Perm > Dur_Q_S_Perm_End)
                            {
                                Dur_P_S_Perm = Dur_Q_S_Perm_End;
                            }

                            int tLast11 = unchecked(Cycle - 1);
                            // k walks one cycle of absolute seconds from mStart, and l wraps it
                            // into the profile. With Cycle 100 and mStart 90, i = 15 gives k = 105
                            // and l = 5. Boundaries are compared in absolute time, so nothing
                            // beyond mStart + Cycle − 1 is reached.
                            for (i = 0; i <= tLast11; i += 1)
                            {
                                k = unchecked(i + mStart);
                                l = k % Cycle;
                                // Windows are tested in order, so where they overlap, the earlier
                                // window's rate wins.
                                if (k >= mEnd & k < Dur_Q_Srv)
                                {
                                    DischargeFlowProfileT[c, l] = g_VLT_LS;
                                }
                                else if (k >= Dur_Q_Srv & k < Dur_Q_S_Perm)
                                {
                                    DischargeFlowProfileT[c, l] = g_OS;
                                }
                                else if (k >= Dur_P_Srv & k < Dur_P_S_Perm)
                                {
                                    DischargeFlowProfileT[c, l] = s_Thru;
                                }
                                else if (k >= Dur_P_S_Perm & k < Dur_Q_S_Perm_End)
                                {
                                    DischargeFlowProfileT[c, l] = g_VLT_OS;
                                }
                                else
                                {
                                    DischargeFlowProfileT[c, l] = 0f;
                                }
                            }
                        }

                        else if (e == thisThruThisStg & Operators.CompareString(this.PhaseLeftModeN[upInt, f], "Perm.", false) == 0)
                        {
                            // Permitted-only through movement: the saturation rate is per lane per
                            // second here.
                            if (IntLanesN[upInt, e] > 0)
                            {
                                s_Thru = this.TimerMvmtSatFlow[upInt, b, c] / this.IntLanesN[upInt, e] / 3600f * 1f;
                            }
                            else
                            {
                                s_Thru = this.TimerMvmtSatFlow[upInt, b, c] / 3600f * 1f;
                            }

                            // Discharge waits for the later of the opposing queue clear time and
                            // the time to the first block.
                            tmpQueServeTime = this.TimerQueClearTime[upInt, localTimerNo, opposMvBeforeThis];
                            if ((double)this.TimerTimeToFirstBlk[upInt, b] > tmpQueServeTime)
                            {
                                tmpQueServeTime = this.TimerTimeToFirstBlk[upInt, b];
                            }

                            // Example: start 0, lost 2, clear 10, first block 12 and serve 5 give
                            // mEnd 14 and Dur_Q_Srv 17. Saturated flow then runs for three
                            // seconds.
                            mEnd = unchecked((int)(Math.Floor((this.TimerStartTime[upInt, b] + this.IntStartUpLostTimeN[upInt, e] + tmpQueServeTime) / 1f + 0.5)));
                            Dur_Q_Srv = unchecked((int)(Math.Floor((this.TimerStartTime[upInt, b] + this.IntStartUpLostTimeN[upInt, e] + this.TimerQueClearTime[upInt, localTimerNo, opposMvBeforeThis] +
                                                                    this.TimerQueServeTime[upInt, b, c]) / 1f + 0.5)));
                            Dur_Q_S_Perm = unchecked((int)(Math.Floor((this.TimerStartTime[upInt, b] + this.TimerDuration[upInt, b] -
                                                                       this.TimerIntergreen[upInt, b] + this.IntEndUseN[upInt, e]) / 1f + 0.5)));

                            // Both boundaries are capped at the end of usable green, so a long
                            // wait can leave the saturated window empty.
                            if (mEnd > Dur_Q_S_Perm)
                            {
                                mEnd = Dur_Q_S_Perm;
                            }

                            if (Dur_Q_Srv > Dur_Q_S_Perm)
                            {
                                Dur_Q_Srv = Dur_Q_S_Perm;
                            }

                            int tLast13 = unchecked(Cycle - 1);
                            for (i = 0; i <= tLast13; i += 1)
                            {
                                k = unchecked(i + mStart);
                                l = k % Cycle;
                                // Seconds outside the two windows get zero discharge.
                                if (k >= mEnd & k < Dur_Q_Srv)
                                {
                                    DischargeFlowProfileT[c, l] = s_Thru;
                                }
                                else if (k >= Dur_Q_Srv & k < Dur_Q_S_Perm)
                                {
                                    DischargeFlowProfileT[c, l] = g_OS;
                                }
                                else
                                {
                                    DischargeFlowProfileT[c, l] = 0f;
                                }
                            }
                        }

                        else if (e != thisThruThisStg & Operators.CompareString(this.PhaseLeftModeN[upInt, f], "Perm.", false) == 0 & this.IntLanesN[upInt, adjThisStage] == 0)
                        {
                            // Reached for a left or right turn in permitted mode whose adjacent
                            // movement has no lanes. For the right turn, one lane's worth of
                            // capacity is removed: 2 lanes at 0.5 give s_L_Perm 0.25, and a single
                            // lane gives 0.
                            if (e == notThisStgOppStg)
                            {
                                if (this.IntLanesN[upInt, e] > 0)
                                {
                                    s_L_Perm = g_VLT_LS * (this.IntLanesN[upInt, e] - 1) / this.IntLanesN[upInt, e];
                                }
                                else
                                {
                                    s_L_Perm = 0f;
                                }
                            }
                            else
                            {
                                s_L_Perm = g_VLT_LS;
                            }

                            // First-period windows: saturated flow until
                            // TimerQueServeTimeBeforeBlk, then arrival-rate flow until
                            // TimerTimeToFirstBlk. The second period starts at the later of the
                            // queue clear time and the first block.
                            mEnd = unchecked((int)(Math.Floor((this.TimerStartTime[upInt, b] + this.IntStartUpLostTimeN[upInt, e]) / 1f + 0.5)));
                            Dur_Q_Srv = unchecked((int)(Math.Floor((this.TimerStartTime[upInt, b] + this.IntStartUpLostTimeN[upInt, e] + this.TimerQueServeTimeBeforeBlk[upInt, b]) / 1f + 0.5)));
                            Dur_Q_S_Perm = unchecked((int)(Math.Floor((this.TimerStartTime[upInt, b] + this.IntStartUpLostTimeN[upInt, e] + this.TimerTimeToFirstBlk[upInt, b]) / 1f + 0.5)));

                            tmpQueServeTime = this.TimerQueClearTime[upInt, localTimerNo, opposMvBeforeThis];
                            if ((double)this.TimerTimeToFirstBlk[upInt, b] > tmpQueServeTime)
                            {
                                tmpQueServeTime = this.TimerTimeToFirstBlk[upInt, b];
                            }

                            Dur_P_Srv = unchecked((int)(Math.Floor((this.TimerStartTime[upInt, b] + this.IntStartUpLostTimeN[upInt, e] + tmpQueServeTime) / 1f + 0.5)));
                            Dur_P_S_Perm = unchecked((int)(Math.Floor((this.TimerStartTime[upInt, b] + this.IntStartUpLostTimeN[upInt, e] + this.TimerQueClearTime[upInt, localTimerNo, opposMvBeforeThis] + this.TimerQueServeTime[upInt, b, c]) / 1f + 0.5)));
                            Dur_Q_S_Perm_End = unchecked((int)(Math.Floor((this.TimerStartTime[upInt, b] + this.TimerDuration[upInt, b] - this.TimerIntergreen[upInt, b] + this.IntEndUseN[upInt, e]) / 1f + 0.5)));

                            // The caps run in this order so the first period ends no later than
                            // the second starts, and both second-period boundaries stay within
                            // usable green.
                            if (Dur_Q_S_Perm > Dur_P_Srv)
                            {
                                Dur_Q_S_Perm = Dur_P_Srv;
                            }

                            if (Dur_Q_Srv > Dur_Q_S_Perm)
                            {
                                Dur_Q_Srv = Dur_Q_S_Perm;
                            }

                            if (Dur_P_Srv > Dur_Q_S_Perm_End)
                            {
                                Dur_P_Srv = Dur_Q_S_Perm_End;
                            }

                            if (Dur_P_S_Perm > Dur_Q_S_Perm_End)
                            {
                                Dur_P_S_Perm = Dur_Q_S_Perm_End;
                            }

                            int yLast = unchecked(Cycle - 1);
                            for (i = 0; i <= yLast; i += 1)
                            {
                                k = unchecked(i + mStart);
                                l = k % Cycle;
                                // The sequence is saturated flow, arrival flow, the reduced
                                // s_L_Perm rate, saturated flow again, then arrival flow until
                                // green ends. Any remaining second gets zero.
                                if (k >= mEnd & k < Dur_Q_Srv)
                                {
                                    DischargeFlowProfileT[c, l] = g_VLT_LS;
                                }
                                else if (k >= Dur_Q_Srv & k < Dur_Q_S_Perm)
                                {
                                    DischargeFlowProfileT[c, l] = g_OS;
                                }
                                else if (k >= Dur_Q_S_Perm & k < Dur_P_Srv)
                                {
                                    DischargeFlowProfileT[c, l] = s_L_Perm;
                                }
                                else if (k >= Dur_P_Srv & k < Dur_P_S_Perm)
                                {
                                    DischargeFlowProfileT[c, l] = g_VLT_LS;
                                }
                                else if (k >= Dur_P_S_Perm & k < Dur_Q_S_Perm_End)
                                {
                                    DischargeFlowProfileT[c, l] = g_OS;
                                }
                                else
                                {
                                    DischargeFlowProfileT[c, l] = 0f;
                                }
                            }
                        }

                        else
                        {
                            // Any other case, including protected-only movements, uses only the
                            // common windows from mEnd through Dur_Q_S_Perm.
                            int yLast = unchecked(Cycle - 1);
                            for (i = 0; i <= yLast; i += 1)
                            {
                                k = unchecked(i + mStart);
                                l = k % Cycle;
                                if (k >= mEnd & k < Dur_Q_Srv)
                                {
                                    DischargeFlowProfileT[c, l] = g_VLT_LS;
                                }
                                else if (k >= Dur_Q_Srv & k < Dur_Q_S_Perm)
                                {
                                    DischargeFlowProfileT[c, l] = g_OS;
                                }
                                else
                                {
                                    DischargeFlowProfileT[c, l] = 0f;
                                }
                            }
                        }
                    }
                }
            }
        } // ComputeDischargeProfile
    }
}
