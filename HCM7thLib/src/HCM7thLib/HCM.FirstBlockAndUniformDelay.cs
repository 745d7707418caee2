using System;
using Microsoft.VisualBasic.CompilerServices;

namespace HCM7thLib
{
    public partial class HCM : GlobalConstants
    {
        /// <summary>
    /// THIS FUNCTION CALCULATES THE TIME TO FIRST BLOCKING.
    ///
    /// CITATIONS
    /// Equation 18-69. Other related equations: 18-49, 18-70,
    /// 18-71, 18-72.
    /// </summary>
        public float getTimeToFirstBlk(ref object I, ref object J, ref object mLeft, ref object mThru, ref object TotalLanes)
        {
            float a;
            float vD1;
            float vD2;
            float vD3;
            float vTimeToFirstBlk;
            float FPL;
            float HPL;
            FPL = TimerPortionLeftsInsideLane[Conversions.ToInteger(I), Conversions.ToInteger(J)];
            HPL = 1f - FPL;
            // Below 0.001 the formula would divide by a near-zero FPL, so the cap vD3 becomes the
            // whole permitted effective green. Example: FPL 0.5 and green 20 give 0.5^10 ≈ 0.001,
            // so vD3 ≈ 1 × 0.999 / 0.5 ≈ 2.0.
            if (FPL > 0.001)
                vD3 = (float)(HPL / FPL * (1.0 - Math.Pow(HPL, 0.5f * TimerPermEffGreen[Conversions.ToInteger(I), Conversions.ToInteger(J)])) / 0.5f);
            else
                vD3 = TimerPermEffGreen[Conversions.ToInteger(I), Conversions.ToInteger(J)];
            vD1 = TimerPermEffGreen[Conversions.ToInteger(I), Conversions.ToInteger(J)] + TimerPermL1_LT[Conversions.ToInteger(I), Conversions.ToInteger(J)] - TimerPermEU_LT[Conversions.ToInteger(I), Conversions.ToInteger(J)];
            // Left-turn vehicles arriving per cycle: for example, 360 veh/h with a 100 s cycle
            // gives 10.
            vD2 = IntVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(mLeft)] * CycleLength[Conversions.ToInteger(I)] / 3600f;
            // With no left-turn arrivals the result is the phase duration, less intergreen and
            // through start-up lost time, plus through end use, and it is not clamped.
            if (vD2 > 0f)
            {
                // TotalLanes is compared as an object under Visual Basic rules. One lane uses the
                // 0.86/0.629 decay curve and more lanes use 0.882/0.717. A larger vD2 shrinks the
                // result before L1 is subtracted.
                if (Operators.ConditionalCompareObjectEqual(TotalLanes, 1, false))
                    vTimeToFirstBlk = (float)(vD1 * Math.Exp(-0.86 * Math.Pow(vD2, 0.629)) - TimerPermL1_LT[Conversions.ToInteger(I), Conversions.ToInteger(J)]);
                else
                    vTimeToFirstBlk = (float)(vD1 * Math.Exp(-0.882 * Math.Pow(vD2, 0.717)) - TimerPermL1_LT[Conversions.ToInteger(I), Conversions.ToInteger(J)]);
                // Clamped to zero first and then to the vD3 cap, so vD3 wins whenever both bounds
                // apply.
                if (vTimeToFirstBlk < 0.0)
                    vTimeToFirstBlk = 0f;
                if (vTimeToFirstBlk > vD3)
                    vTimeToFirstBlk = vD3;
            }
            else
                vTimeToFirstBlk = TimerDuration[Conversions.ToInteger(I), Conversions.ToInteger(J)] - TimerIntergreen[Conversions.ToInteger(I), Conversions.ToInteger(J)] - IntStartUpLostTimeN[Conversions.ToInteger(I), Conversions.ToInteger(mThru)] + IntEndUseN[Conversions.ToInteger(I), Conversions.ToInteger(mThru)];
            a = vTimeToFirstBlk;
            return a;
        }

        /// <summary>
    /// THIS FUNCTION CALCULATES THE UNIFORM DELAY.
    ///
    /// CITATION: Reference - Equation 18-74.
    /// </summary>
        public float getUniformDelay(ref object I, ref object LaneVolume, ref object phaseCapacity, ref object Que0, ref object Dur1, ref object Que1, ref object Dur2, ref object Que2, ref object Dur3, ref object Que3, ref object Dur4, ref object Que4, ref object Dur5, ref object Que5, ref object Dur6, ref object Que6)
        {
            float a;
            float vD1;
            float vUniformDelay;
            // Served flow is the smaller of lane volume and phase capacity.
            vD1 = Conversions.ToSingle(LaneVolume);
            if (Operators.ConditionalCompareObjectLess(phaseCapacity, LaneVolume, false))
                vD1 = Conversions.ToSingle(phaseCapacity);
            // Vehicles served per cycle, which becomes the divisor below.
            float vVC = vD1 / 3600f * CycleLength[Conversions.ToInteger(I)];
            // Trapezoid area under the queue profile: half the sum of (previous queue + next
            // queue) × segment duration. Example: Que0 0, Que1 4 and Dur1 10, with the rest zero,
            // give 0.5 × 40 = 20.
            vD1 = Conversions.ToSingle(Operators.MultiplyObject(0.5, Operators.AddObject(Operators.AddObject(Operators.AddObject(Operators.AddObject(Operators.AddObject(Operators.MultiplyObject(Operators.AddObject(Que0, Que1), Dur1), Operators.MultiplyObject(Operators.AddObject(Que1, Que2), Dur2)), Operators.MultiplyObject(Operators.AddObject(Que2, Que3), Dur3)), Operators.MultiplyObject(Operators.AddObject(Que3, Que4), Dur4)), Operators.MultiplyObject(Operators.AddObject(Que4, Que5), Dur5)), Operators.MultiplyObject(Operators.AddObject(Que5, Que6), Dur6))));
            // Delay is the area divided by vehicles per cycle, and 0 when nothing is served, so
            // the division never runs on zero.
            if (vVC > 0f)
                vUniformDelay = vD1 / vVC;
            else
                vUniformDelay = 0f;
            a = vUniformDelay;
            return a;
        }

        /// <summary>
    /// THIS FUNCTION IS TO CALCULATE THE UNMET DEMAND DURATION.
    ///
    /// CITATION
    /// Duration of unmet demand is the amount of time required to
    /// serve accumulated and entering vehicular demands equal to
    /// the saturated capacity rate of service for that time
    /// period.
    /// </summary>
        public void getUnmetDemandDuration(ref int I, float[,] UnmetDemandDuration, ref float AverageUnmetDemandDuration)
        {
            // Clears rows 0–8 and columns 0–3, so the caller's array must be at least [9,4].
            int A = 0;
            do
            {
                int L = 0;
                do
                {
                    UnmetDemandDuration[A, L] = 0f;
                    L = L + 1;
                }
                while (L <= 3);
                A = A + 1;
            }
            while (A <= 8);
            // Only groups 1–8 and lanes 1–3 are computed, so row 0 and column 0 stay zero.
            A = 1;
            do
            {
                int L = 1;
                do
                {
                    // The non-short-circuit & evaluates all three tests, and the entry is filled
                    // only when all are positive.
                    if (TimerGroupSaturatedCapacity[I, A, L] > 0f & TimerGroupVolume[I, A, L] > 0f & TimerGroupLanes[I, A, L] > 0)
                    {
                        float vDur;
                        if (TimerGroupSaturatedCapacity[I, A, L] > TimerGroupVolume[I, A, L])
                        {
                            // Time to clear the initial queue at the spare rate, capped at
                            // AnalysisTime. Example: queue 10 with capacity minus volume 0.2 gives
                            // 50. When volume reaches capacity, the whole AnalysisTime is used.
                            vDur = TimerGroupInitialQue[I, A, L] / (TimerGroupSaturatedCapacity[I, A, L] - TimerGroupVolume[I, A, L]);
                            if (vDur > AnalysisTime)
                                vDur = AnalysisTime;
                        }
                        else
                            vDur = AnalysisTime;
                        UnmetDemandDuration[A, L] = vDur;
                    }
                    else
                        UnmetDemandDuration[A, L] = 0f;
                    L = L + 1;
                }
                while (L <= 3);
                A = A + 1;
            }
            while (A <= 8);
            int vNo = 0;
            float vSum = 0f;
            A = 1;
            do
            {
                int L = 1;
                do
                {
                    // The average counts only positive entries, so groups with no initial queue do
                    // not pull it down.
                    if (UnmetDemandDuration[A, L] > 0f)
                    {
                        vNo = vNo + 1;
                        vSum = vSum + UnmetDemandDuration[A, L];
                    }
                    L = L + 1;
                }
                while (L <= 3);
                A = A + 1;
            }
            while (A <= 8);
            // 0 when no entry is positive, which avoids dividing by zero.
            if (vNo > 0)
                AverageUnmetDemandDuration = vSum / vNo;
            else
                AverageUnmetDemandDuration = 0f;
        }
    }
}
