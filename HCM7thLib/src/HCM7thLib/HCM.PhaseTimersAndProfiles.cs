/*
 * Signal-timing helpers for an intersection network. They find the timers serving the opposing and
 * adjacent movements of a left turn, project each segment's discharge flow profile down the
 * segment, turn that projected profile into the share of flow arriving on green, and set protected
 * right-turn saturation flow and effective green for each timer. ComputePortionOnGreen reads the
 * ProjectedFlowProfileT array that ComputeProjectedProfile fills. All methods read and write
 * shared arrays indexed by intersection, movement or timer number, such as IntLanesN, IntVolumeN,
 * TimerDuration and TimerProtPermWithShared.
 */
using System;
using System.Linq;
using Microsoft.VisualBasic.CompilerServices;
using System.Runtime.CompilerServices;


namespace HCM7thLib
{
    public partial class HCM : GlobalConstants
    {
        /// <summary>
        /// The outputs are set only when mLeft is positive; otherwise each ref output keeps what
        /// the caller passed in. J is used as the left turn's own timer.
        /// </summary>
        public void ComputePhaseAndTimerSettings(ref object I, ref object J, ref object N, ref object mLeft, ref object OppThru, ref object OppLeft, ref object AdjThru, ref object LeftTimer, ref object PermTimer, ref object ConcurLeftTimer, ref object ConcurThruTimer, ref object oppVolume, ref object TotalOppVolume)
        {
            if (Conversions.ToDouble(mLeft) > 0d)
            {
                OppThru = getOpposingMvmt(ref mLeft);
                PermTimer = getTimerNo(ref I, ref OppThru);
                OppLeft = getAdjacentMvmt(ref OppThru);
                ConcurLeftTimer = getTimerNo(ref I, ref OppLeft);
                // When the opposing left's timer is linked to a shared timer, that timer is used
                // instead. The opposing left movement is then re-read from slot 0 of that timer's
                // phase assignment, so TotalOppVolume uses that movement.
                if (TimerProtPermWithShared[Conversions.ToInteger(I), Conversions.ToInteger(ConcurLeftTimer)] > 0)
                {
                    ConcurLeftTimer = TimerProtPermWithShared[Conversions.ToInteger(I), Conversions.ToInteger(ConcurLeftTimer)];
                    OppLeft = TimerPhaseAssign[Conversions.ToInteger(I), Conversions.ToInteger(ConcurLeftTimer), 0];
                }
                LeftTimer = RuntimeHelpers.GetObjectValue(J);
                // LeftTimer starts as J and is replaced by J's shared timer when one is set.
                if (TimerProtPermWithShared[Conversions.ToInteger(I), Conversions.ToInteger(J)] > 0)
                {
                    LeftTimer = TimerProtPermWithShared[Conversions.ToInteger(I), Conversions.ToInteger(J)];
                }
                AdjThru = getAdjacentMvmt(ref mLeft);
                ConcurThruTimer = getTimerNo(ref I, ref AdjThru);


                // Movement OppThru+10 is a companion lane group of the opposing through. Its
                // volume is left out only when right-lane influence is "No" and that group has
                // lanes. Both sides of & are always evaluated. Example: through 600 and companion
                // 150 give 600 or 750.
                if (Operators.CompareString(IntRightLaneInfluenceN[Conversions.ToInteger(I), Conversions.ToInteger(mLeft)], "No", false) == 0 & (IntLanesN[Conversions.ToInteger(I), Conversions.ToInteger(Operators.AddObject(OppThru, 10))] > 0))
                {
                    oppVolume = IntVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(OppThru)];
                }
                else
                {
                    oppVolume = IntVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(OppThru)] + IntVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(Operators.AddObject(10, OppThru))];
                }
                // The companion volume is always part of the total, whatever the test above
                // decided.
                TotalOppVolume = IntVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(OppLeft)] + IntVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(OppThru)] + IntVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(Operators.AddObject(10, OppThru))];
            }
        }

        ///*********************************************************************************************
        // *
        // *   Subroutine to compute the portion of flow arriving on green for each movement
        // *
        // *********************************************************************************************/

        public void ComputePortionOnGreen(ref int segNo, ref int upInt, float[,] ProjectedFlowProfileT)
        {
            int TimerNoTmp = 0;
            int iMv = default;

            // Rounds half up to whole steps, so 89.5 becomes 90. checked makes an out-of-range
            // value throw OverflowException.
            int localIntFloor1(int upIntValue) { return checked((int)Math.Floor(CycleLength[upIntValue] / 1f + 0.5)); }

            var NcycleLength = localIntFloor1(upInt);
            // Row 0 is never filled. The array has at least two columns even when the rounded
            // cycle is shorter.
            float[,] PortionGreen = new float[4, Math.Max(NcycleLength, 2)];
            var AdjUpint = default(int);
            int iOrigin = default;
            int Mov1, Mov2, Mov3, LMov, TMov, RMov;
            // When segNo equals upInt, flow runs toward upInt+1 from origin 1, with 7, 2 and 18 as
            // the upstream lane groups. Otherwise it runs toward upInt-1 from origin 2, and the
            // movement numbers change to match.
            if (segNo == upInt)
            {
                AdjUpint = upInt + 1;
                iOrigin = 1;
                Mov1 = 5;
                Mov2 = 2;
                Mov3 = 12;
                LMov = 7;
                TMov = 2;
                RMov = 18;
            }
            else
            {
                AdjUpint = upInt - 1;
                iOrigin = 2;
                Mov1 = 1;
                Mov2 = 6;
                Mov3 = 16;
                LMov = 3;
                TMov = 6;
                RMov = 14;
            }

            for (int i = 1; i <= 3; i++)
            {
                for (int j = 0; j <= (NcycleLength - 1); j++)
                {
                    PortionGreen[i, j] = 0;

                    // Origin streams 1 to 3 map to the left, through and right lane groups at
                    // upInt, and stream 4 uses movement 0. Each stream's flow is weighted by its
                    // OD share and multiplied by its lane count when the group has lanes.
                    for (int k = 1; k <= 4; k++)
                    {
                        int LaneMv = default;
                        if (k == 1)
                            LaneMv = LMov;
                        if (k == 2)
                            LaneMv = TMov;
                        if (k == 3)
                            LaneMv = RMov;
                        if (k == 4)
                            LaneMv = 0;
                        var xNbrLanes = IntLanesN[upInt, LaneMv];
                        if (xNbrLanes > 0)
                            PortionGreen[i, j] = PortionGreen[i, j] + ProjectedFlowProfileT[k, j] * ODmatrix[segNo, iOrigin, 0, k, i] * xNbrLanes;
                        else
                            PortionGreen[i, j] = PortionGreen[i, j] + ProjectedFlowProfileT[k, j] * ODmatrix[segNo, iOrigin, 0, k, i];
                    }
                }
            }

            for (int i = 1; i <= 3; i++)
            {
                if (i == 1)
                    iMv = Mov1;
                if (i == 2)
                    iMv = Mov2;
                if (i == 3)
                    iMv = Mov3;
                object obj = AdjUpint;
                object objMv = iMv;

                // getTimerNo takes its arguments by ref, so boxed copies are passed and read back
                // afterwards.
                TimerNoTmp = getTimerNo(ref obj, ref objMv);
                iMv = Conversions.ToInteger(objMv);
                AdjUpint = Conversions.ToInteger(obj);
                int xStart = localIntFloor2();

                int localIntFloor2() { return checked((int)Math.Floor(TimerStartTime[AdjUpint, TimerNoTmp] / 1f + 0.5)); }

                // Effective green starts after the start-up lost time. It ends at start plus
                // duration, minus intergreen, plus end use.
                int localIntFloor3() { return checked((int)Math.Floor((TimerStartTime[AdjUpint, TimerNoTmp] + IntStartUpLostTimeN[AdjUpint, iMv]) / 1f + 0.5)); }

                int localIntFloor4() { return checked((int)Math.Floor((TimerStartTime[AdjUpint, TimerNoTmp] + TimerDuration[AdjUpint, TimerNoTmp] - TimerIntergreen[AdjUpint, TimerNoTmp] + IntEndUseN[AdjUpint, iMv]) / 1f + 0.5)); }

                float sum1 = (float)0.0, SumThru = (float)0.0, SumGreenTime = (float)0.0;

                for (int j = 0, loopTo2 = (NcycleLength - 1); j <= loopTo2; j++)
                {
                    // xIndex runs unwrapped from xStart to xStart+N-1. The green test uses this
                    // unwrapped value, while the profile is read at the wrapped index. Example:
                    // N=100, start 20, lost time 2, duration 30, intergreen 4, end use 2 gives the
                    // window [22,48), which is 26 steps.
                    int xIndex = j + xStart;
                    int IndexRemainder = xIndex % NcycleLength;
                    sum1 = sum1 + PortionGreen[i, IndexRemainder];
                    if (xIndex >= localIntFloor3() & xIndex < localIntFloor4())
                    {
                        SumThru = SumThru + PortionGreen[i, IndexRemainder];
                        SumGreenTime = SumGreenTime + 1;
                    }
                }

                // When no flow arrives at all, the portion is 0 instead of a division by zero.
                if (sum1 > 0)
                    IntPortionOnGreenN[AdjUpint, iMv] = SumThru / sum1;
                else
                    IntPortionOnGreenN[AdjUpint, iMv] = (float)0.0;
            }
        }
        /// <summary>
        /// Computes the flow profile arriving at the downstream facility by
        /// propagating the discharge flow profile from each segment
        /// Inputs: CycleLength, RunTime, DischargeFlowProfileT, SegOriginVol
        /// </summary>
        public void ComputeProjectedProfile(object segNo, object upInt, object junctionNo, object RunTime, float[,] DischargeFlowProfileT, float[,] ProjectedFlowProfileT
        )
        {
            int NcycleLength = checked((int)Math.Floor(CycleLength[Conversions.ToInteger(upInt)] / 1f + 0.5d));

            int iOrigin;
            if (Operators.ConditionalCompareObjectEqual(segNo, upInt, false))
            {
                iOrigin = 1;
            }
            else
            {
                iOrigin = 2;
            }

            // Stream 4's discharge profile is overwritten with a flat rate: its origin volume
            // divided by 3600 at every step. For example, 720 becomes 0.2.
            for (int i = 0, loopTo = NcycleLength - 1; i <= loopTo; i++)
                DischargeFlowProfileT[4, i] = SegOriginVol[Conversions.ToInteger(segNo), iOrigin, Conversions.ToInteger(junctionNo), 4] / 3600f * 1f;
            float TT = Conversions.ToSingle(Operators.DivideObject(RunTime, 1));
            // Example: CalibAlphaBeta·TT = 0.685 gives alphit = 0.5. Longer run times lower alphit
            // and spread the platoon more.
            float alphit = (float)(1 / (1 + CalibAlphaBeta * TT + 0.315));
            // Example: TT 20, alphit 0.5 and CalibTravelTime 0 give 20 − 2 + 1 = 19 steps of
            // shift.
            int ShiftInterval = checked((int)Math.Floor(TT - 1 / alphit + 1 + CalibTravelTime + 0.5d));
            // Exponentially Weighted Moving Average
            for (int i = 1; i <= 4; i++)
            {
                // Only columns 0 and 1 are cleared. Every column is written during the first pass.
                for (int j = 0; j <= 1; j++)
                    ProjectedFlowProfileT[i, j] = 0;
            }
            // Four passes around the cyclic profile let the value carried in from the previous
            // step wrap from the cycle's end, so the starting contents fade.
            for (int cyc = 0, loopTo2 = (4 - 1); cyc <= loopTo2; cyc++)
            {
                for (int i = 1; i <= 4; i++)
                {
                    for (int j = 0, loopTo3 = NcycleLength - 1; j <= loopTo3; j++)
                    {
                        // Discharge step j lands ShiftInterval steps later, wrapped to the cycle.
                        // The preceding step wraps from 0 to N-1.
                        int JTimeInt = (j + ShiftInterval) % NcycleLength;
                        int JTimeInt1 = JTimeInt - 1;
                        if (JTimeInt1 < 0)
                            JTimeInt1 = NcycleLength - 1;

                        ProjectedFlowProfileT[i, JTimeInt] = DischargeFlowProfileT[i, j] * alphit + ProjectedFlowProfileT[i, JTimeInt1] * (1f - alphit);
                    }
                }
            }
        }
        /// <summary>
        /// For each intersection and timers 1 to 8, this takes the right-turn movement in slot 3 of
        /// the timer's phase assignment. Movements with no lanes are skipped and keep their earlier
        /// values.
        /// </summary>
        public void ComputeProtRightTurn()
        {
            int NSubPhaseRT;
            var loopTo = NbrIntersections;
            for (int I = 1; I <= loopTo; I++)
            {
                var loopTo1 = 8;
                for (int J = 1; J <= loopTo1; J++)
                {
                    int N = TimerPhaseAssign[I, J, 3];
                    int NoCompTurnLt = default, TimerNoTmp = default;
                    if (IntLanesN[I, N] > 0)
                    {
                        object argmov = N;
                        // The right turn is treated as protected only when its complementary left
                        // movement has PhaseProtRightN equal to 1. Otherwise both outputs are
                        // zeroed.
                        object argN = getComplementaryLeft(ref argmov);
                        N = Conversions.ToInteger(argmov);
                        NoCompTurnLt = Conversions.ToInteger(argN);
                        if (PhaseProtRightN[I, NoCompTurnLt] == 1)
                        {
                            object argintI = I;
                            object argP = NoCompTurnLt;
                            TimerNoTmp = Conversions.ToInteger(getTimerNo(ref argintI, ref argP));
                            NoCompTurnLt = Conversions.ToInteger(argP);
                            I = Conversions.ToInteger(argintI);
                            NSubPhaseRT = TimerNoTmp;
                            int NShared = TimerProtPermWithShared[I, NSubPhaseRT];
                            if (NShared > 0)
                            {
                                NSubPhaseRT = NShared;
                            }

                            // Base saturation flow is divided by the right-turn equivalency, then
                            // scaled by the parking/bus and lane-use factors. Example: 1800 / 1.2
                            // × 0.95 × 1.0 = 1425.
                            TimerProtRTSatFlow[I, J] = IntSatFlowN[I, N] / RightTurnEquivalency * IntParkBusSatFlowAdjN[I, N] * IntLaneUseFactorN[I, N];
                            // Duration and intergreen come from the possibly shared timer, while
                            // lost time and end use come from the right-turn movement.
                            TimerProtRTEffGreen[I, J] = TimerDuration[I, NSubPhaseRT] - TimerIntergreen[I, NSubPhaseRT] - IntStartUpLostTimeN[I, N] + IntEndUseN[I, N];
                        }
                        else
                        {
                            TimerProtRTSatFlow[I, J] = 0;
                            TimerProtRTEffGreen[I, J] = 0;
                        }
                    }
                }
            }
        }
    }
}
