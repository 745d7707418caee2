/*
 * Computes three signal-analysis results from shared arrays indexed by intersection, segment,
 * access point and second. ComputeFlowInGdiff turns a green-time difference and movement volumes
 * into an equivalent left-turn factor and a reduced shared-lane saturation flow, returned through
 * ref arguments. ComputeConflictFlowRate builds per-second arrival rates at one access point for
 * one direction by weighting projected flow profiles with ODmatrix, writing them into
 * AcPtArrivalFlowRateT. ComputeBlockTime reads those rates for directions 1 and 2, so they must be
 * filled first, and turns the seconds whose per-lane rate exceeds a platoon threshold into
 * portions of the cycle stored in AcPtPortionTimeBlockedH.
 */
using System;
using System.Linq;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace HCM7thLib
{
    public partial class HCM : GlobalConstants
    {

        /// <summary>
        /// Arguments are boxed objects combined with late-bound Operators calls, so result types
        /// follow the runtime values. grn_diff, S_diff and E_L2 are assigned on every path. Later,
        /// E_L2 is divided by the ped/bike, spillback and midsegment factors, so factors below 1
        /// raise it. S_diff = S_Thru / (1 + P_Lestimate·(E_L2 − 1)). For example, 1800, 0.2 and 1.5
        /// give 1800/1.1 ≈ 1636.
        /// </summary>
        public virtual void ComputeFlowInGdiff(ref object I, ref object J, ref object mLeft, ref object mThru, ref object mRight, ref object S_Thru, ref object P_Lestimate, ref object grn_p, ref object grn_u, ref object grn_f, ref object grn_diff, ref object S_diff, ref object E_L2)
        {

            int mOpp;
            float mLpshare;
            int mCross;

            // getAdjacentMvmt gets mOpp through a boxed copy, and mOpp is reloaded from that copy,
            // so any change the call makes carries over. Its return value becomes mCross.
            mOpp = getOpposingMvmt(ref mLeft);
            object argadjMvmt = mOpp;
            int adjMvmt = getAdjacentMvmt(ref argadjMvmt);
            mOpp = Conversions.ToInteger(argadjMvmt);
            mCross = adjMvmt;
            // Clamped at zero, so 30 − 20 − 12 = −2 becomes 0. This leaves E_L2 at 0 until the
            // LeftTurnEquivalency floor is applied.
            grn_diff = Operators.SubtractObject(Operators.SubtractObject(grn_p, grn_u), grn_f);
            if (Operators.ConditionalCompareObjectLess(grn_diff, 0.0, false))
            {
                grn_diff = 0.0;
            }

            // Requires one opposing lane and an mCross movement with volume but no lanes. It also
            // requires one of three conditions on the mOpp+10 movement: influence "No" with lanes
            // there, volume but no lanes there, or volume under 0.001. Because & binds tighter
            // than |, those three are grouped as written. Neither operator short-circuits, so
            // every index is evaluated.
            if ((IntLanesN[Conversions.ToInteger(I),  mOpp] == 1) & (IntVolumeN[Conversions.ToInteger(I),  mCross] > 0.0) & (IntLanesN[Conversions.ToInteger(I),  mCross] == 0) & ((IntRightLaneInfluenceN[Conversions.ToInteger(I), Conversions.ToInteger(mLeft)] == "No") & (IntLanesN[Conversions.ToInteger(I),  mOpp +  10] > 0) | (IntVolumeN[Conversions.ToInteger(I),  mOpp +  10] > 0.0) & (IntLanesN[Conversions.ToInteger(I),  mOpp +  10] == 0) | (IntVolumeN[Conversions.ToInteger(I),  mOpp + 10] < 0.001)))
            {

                //'percentage of left turn in the shared lane is lpshare
                if ((IntRightLaneInfluenceN[Conversions.ToInteger(I), Conversions.ToInteger(mLeft)] == "No") & (IntLanesN[Conversions.ToInteger(I), mOpp + 10] > 0))
                {
                    // The mCross volume's share of the mCross and mOpp volumes, with 0.0001
                    // keeping the denominator nonzero when all are zero. For example, 100 and 300
                    // give about 0.25.
                    mLpshare = (float)(IntVolumeN[Conversions.ToInteger(I), mCross] / (IntVolumeN[Conversions.ToInteger(I), mCross] + IntVolumeN[Conversions.ToInteger(I), mOpp] + 0.0001));
                }
                else
                {
                    // In this case the mOpp+10 volume also joins the denominator, which lowers the
                    // share.
                    mLpshare = (float)(IntVolumeN[Conversions.ToInteger(I), mCross] / (IntVolumeN[Conversions.ToInteger(I), mCross] + IntVolumeN[Conversions.ToInteger(I), mOpp] + IntVolumeN[Conversions.ToInteger(I), mOpp + 10] + 0.0001));
                }

                //'equivalent left-turn during Gdif
                if ((mLpshare > 0.0))
                {
                    // For example, a share of 0.5 and grn_diff of 7.2 give an exponent of 2 and (1
                    // − 0.25)/0.5 = 1.5.
                    E_L2 = (1 - Math.Pow(1 - mLpshare, Conversions.ToDouble(grn_diff) / 3.6)) / mLpshare;
                }
                else
                {
                    // This is the value the formula approaches as the share goes to zero, used
                    // directly to avoid dividing by zero.
                    E_L2 = Conversions.ToDouble(grn_diff) / 3.6;
                }

                //'apply a minimum equivalency
                if (Operators.ConditionalCompareObjectLess(E_L2, LeftTurnEquivalency, false))
                {
                    E_L2 = LeftTurnEquivalency;
                }

                //'adjust for spillback, pedestrian and bicycle influences, and midsegment impacts
                E_L2 = Operators.DivideObject(Operators.DivideObject(Operators.DivideObject(E_L2, IntPedBikeSatFlowAdjN[Conversions.ToInteger(I),Conversions.ToInteger(mLeft)]), IntSpillbackFactorN[Conversions.ToInteger(I),Conversions.ToInteger(mLeft)]),
                    IntMidSegCapFactorN[Conversions.ToInteger(I),Conversions.ToInteger(mLeft)]);

                //'convert saturation flow into equivalent left-turns
                S_diff = Operators.DivideObject(S_Thru, Operators.AddObject(1.0, Operators.MultiplyObject(P_Lestimate, Operators.SubtractObject(E_L2, 1.0))));
            }
            else
            {
                //'no shared left/thru lane
                S_diff = 0.0;
                // The no-shared-lane path zeroes both outputs while grn_diff keeps its clamped
                // value.
                E_L2 = 0.0;
            }
        }




        /// <summary>
        /// Counts, per segment and access point, the seconds in one cycle whose per-lane arrival
        /// rate exceeds C_max. It then converts each count into a fraction of CycleLength for the
        /// twelve AcPtPortionTimeBlockedH slots.
        /// </summary>
        public virtual void ComputeBlockTime()
        {
            // Starts at 1 so the access-point dimension has index 1 even when no segment has
            // access points.
            int maxAccessPoints = 1;
            for (int seg = 1; seg <= NbrSegments; seg++)
            {
                maxAccessPoints = Math.Max(maxAccessPoints, NbrAccessPoints[seg]);
            }

            // s[segment, kind, access point] counts seconds: kind 1 for direction 1, kind 2 for
            // direction 2, kind 0 for either. Segment and access-point indexes start at 1 and fit
            // this size.
            int[,,] s = new int[Math.Max(NbrSegments, 1) + 1, 3, maxAccessPoints + 1];
            for (int j = 0; j <= 1; j++)
            {
                for (int i = 0; i <= 2; i++)
                {
                    for (int k = 0; k <= 1; k++)
                    {
                        s[j, i, k] = 0;
                    }
                }
            }


            //'calculate block time
            float C_max = 1/ MaxPlatoonHdwy;

            int r = 1;
            while (r <= NbrSegments)
            {
                // The cycle is rounded to whole seconds, for example 89.6 to 90, and seconds 0 to
                // N−1 are scanned.
                int N = (int)Math.Floor(CycleLength[r]/1.0 + 0.5);   //'number of seconds per cycle
                int acn_mm = NbrAccessPoints[r];

                int aj = 1;
                while (aj <= acn_mm)
                {
                    int I = N - 1;
                    for (int j = 0; j <= I; j++)
                    {
                        float f;
                        // Per-lane rate uses lane slot 2 for direction 1. It is zero unless both
                        // the rate and the lanes are positive, which avoids dividing by zero
                        // lanes. For example, 0.9 over 2 lanes is 0.45.
                        if ((AcPtArrivalFlowRateT[r,  1, aj, j] > 0.0) &  (AcPtLanesH[r,  aj, 2] > 0.0)) {
                             f = ((AcPtArrivalFlowRateT[r, 1, aj, j]) / (AcPtLanesH[r, aj,  2]));
                        }
                        else {
                             f = 0.0f;
                        }
                        
                        float g;
                        if ((AcPtArrivalFlowRateT[r,  2, aj, j] > 0.0) &  (AcPtLanesH[r,  aj,  5] > 0.0)) {
                             g = ((AcPtArrivalFlowRateT[r,  2, aj, j]) / (AcPtLanesH[r,  aj,  5]));
                        }
                        else {
                             g =  0.0f;
                        }
                        // The either-direction count rises once per second even when both
                        // directions exceed C_max.
                        if ((f > C_max)) {
                            s[r, 1, aj] = s[r, 1, aj] + 1;
                        }
                        if ((g > C_max)) {
                            s[r, 2, aj] = s[r, 2, aj] + 1;
                        }
                        if ((f > C_max | g > C_max)) {
                            s[r, 0, aj] = s[r, 0, aj] + 1;
                        }
                    }

                    // Counts come from the rounded N but are divided by the unrounded CycleLength.
                    // Slots 1 and 12 take the direction-2 count, slots 4 and 9 the direction-1
                    // count, and slots 7, 8, 10 and 11 the either-direction count.
                    AcPtPortionTimeBlockedH[r, aj, 1] =  s[r, 2, aj] * 1 / CycleLength[r];
                    AcPtPortionTimeBlockedH[r, aj, 2] = 0.0f;                             //  'left behind left is assumed to be 0 at this time
                    AcPtPortionTimeBlockedH[r, aj, 3] = 0.0f;                             //   'reverse left behind left is assumed to be 0 at this time
                    AcPtPortionTimeBlockedH[r, aj, 4] = s[r, 1, aj] * 1 / CycleLength[r];
                    AcPtPortionTimeBlockedH[r, aj, 5] = 0.0f;                             //  'reverse opposing thru behind left is assumed to be 0 at this time
                    AcPtPortionTimeBlockedH[r, aj, 6] = 0.0f;                             //  'opposing thru behind left is assumed to be 0 at this time
                    AcPtPortionTimeBlockedH[r, aj, 7] = s[r, 0, aj] * 1 / CycleLength[r];
                    AcPtPortionTimeBlockedH[r, aj, 8] = s[r, 0, aj] * 1 / CycleLength[r];
                    AcPtPortionTimeBlockedH[r, aj, 9] = s[r, 1, aj] * 1 / CycleLength[r];
                    AcPtPortionTimeBlockedH[r, aj, 10] = s[r, 0, aj] * 1 / CycleLength[r];
                    AcPtPortionTimeBlockedH[r, aj, 11] = s[r, 0, aj] * 1 / CycleLength[r];
                    AcPtPortionTimeBlockedH[r, aj, 12] = s[r, 2, aj] * 1 / CycleLength[r];
                    aj = aj + 1;
                }
                r = r + 1;
            }
        }


        /// <summary>
        /// Fills AcPtArrivalFlowRateT[segNo, nn, junctionNo, second] for one direction, with the
        /// cycle length taken from upInt. ProjectedFlowProfileT rows 1 to 4 supply per-second flows
        /// for the four ph values.
        /// </summary>
        public virtual void ComputeConflictFlowRate(ref int segNo, ref int upInt, ref int junctionNo, float [,] ProjectedFlowProfileT)
        {

            int cycLen, j, i, k, nn, mm, kk;
            float[,] ConflictingFlowRateT;

            cycLen = (int)Math.Floor(CycleLength[upInt] / 1.0 + 0.5);   // 'number of seconds per cycle
            // Only rows 1 to 3 are used, indexed by bb. The width is at least 2, even for cycles
            // under two seconds.
            ConflictingFlowRateT = new float[(3 + 1), Math.Max(cycLen, 2)];

            // This branch sets direction nn, lane slots mm and kk, and movements i, j and k for ph
            // 1 to 3. ph 4 always uses movement 0.
            if (segNo == upInt)
            {      //'inflow queue
                nn = 1;
                mm = 1;
                kk = 3;
                i = 7;
                j = 2;
                k = 18;
            }
            else
            {  //'outflow queue
                nn = 2;
                mm = 4;
                kk = 6;
                i = 3;
                j = 6;
                k = 14;
            }

            int bb = 1;

            float arrvFlicRate;

            do
            {
                int I = cycLen - 1;
                for (int qq = 0; qq <= I; qq++)
                {
                    ConflictingFlowRateT[bb, qq] = 0.0f;
                    int ph = 1;

                    do
                    {
                        int mvmt = 0;
                        if (ph == 1)
                        {
                            mvmt = i;
                        }

                        if (ph == 2)
                        {
                            mvmt = j;
                        }

                        if (ph == 3)
                        {
                            mvmt = k;
                        }

                        if (ph == 4)
                        {
                            mvmt = 0;
                        }

                        //'Adds in the impacts of shared lanes
                        if ((IntLanesN[upInt,  mvmt] > 0))
                        {
                            // Scaled by the lane count of the movement at upInt when it has lanes.
                            // For example, profile 0.2, OD weight 0.5 and 2 lanes give 0.2.
                            arrvFlicRate = ProjectedFlowProfileT[ph,  qq] * ODmatrix[segNo, nn, junctionNo, ph, bb] * IntLanesN[upInt,  mvmt];
                        }
                        else
                        {
                            arrvFlicRate = ProjectedFlowProfileT[ph,  qq] * ODmatrix[segNo, nn, junctionNo, ph, bb];
                        }

                        ConflictingFlowRateT[bb, qq] = ConflictingFlowRateT[ bb, qq] + arrvFlicRate;

                        ph = ph + 1;
                    }
                    while (ph <= 4);

                }

                bb = bb + 1;
            }
            while (bb <= 3);


            // Row 2 is always counted. Rows 1 and 3 are added only when lane slots mm and kk at
            // this access point are zero. For example, 0.1, 0.3 and 0.05, with only mm zero, give
            // 0.4.
            int C = cycLen - 1;
            for (int cc = 0; cc <= C; cc++)
            {
                float yy = ConflictingFlowRateT[2, cc];
                if (AcPtLanesH[segNo, junctionNo, mm] == 0)
                {
                    yy = yy + ConflictingFlowRateT[1,  cc];
                }

                if (AcPtLanesH[segNo, junctionNo, kk] == 0)
                {
                    yy = yy + ConflictingFlowRateT[3,  cc];
                }

                // Stored under direction nn, which ComputeBlockTime reads as direction 1 or 2.
                AcPtArrivalFlowRateT[segNo, nn, junctionNo, cc] = yy;
            }
        } // ComputeConflictFlowRate



    }
}
