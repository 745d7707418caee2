#nullable disable
using System;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Newtonsoft.Json;

#pragma warning disable 108
#pragma warning disable 420
#pragma warning disable 162
#pragma warning disable 219
#pragma warning disable 414

namespace HCM7thLib
{
    public partial class HCM : GlobalConstants
    {
        /// <summary>
        /// mLeft, mThru and mRight are column indexes into the per-movement arrays. N_l, N_sl, N_t,
        /// N_sr and N_r are lane counts by type. If neither outer branch runs, P_L and P_R are left
        /// as the caller passed them.
        /// </summary>
        public void ComputeSharedLaneDistribution(ref dynamic I, ref dynamic mLeft, ref dynamic mThru, ref dynamic mRight, ref dynamic N_l, ref dynamic N_sl, ref dynamic N_t, ref dynamic N_sr, ref dynamic N_r, ref dynamic grn_L, ref dynamic grn_p, ref dynamic grn_f, dynamic grn_u, ref dynamic E_L1, ref dynamic E_L2, ref dynamic NbrSneakers, ref dynamic P_L, ref dynamic P_R, dynamic CaseNbr)
        {
            int iteration;
            float change;
            float leftSatFlow;
            float sharedLeftSatFlow;
            float thruSatFlow;
            float sharedRightSatFlow;
            float rightSatFlow;
            int leftLanes, thruLanes, rightLanes;
            // These are given defaults because from the third pass on the test at 283 reads the
            // previous pass's sharedLeftLanes before it is reassigned, and C# definite assignment
            // needs a value there.
            int sharedLeftLanes = default;
            int sharedRightLanes = default;
            float laneFactor, flow, satFlowSum, sharedGreen;
            float prevLeftInShared, prevSharedLeftVolume, prevRightInShared, prevSharedRightVolume;
            float leftInShared, sharedLeftVolume, rightInShared, sharedRightVolume;
            float leftVolume, thruVolume, rightVolume;


            // ..................................................................................
            // Purpose: To compute the share of left and right turns in the shared lanes of an
            //          approach lane group.
            // ..................................................................................

            if (IntLaneGroupVolumeUseN[Conversions.ToInteger(I), Conversions.ToInteger(mThru)] == "Yes")
            {
                // In column 2 of the movement's row, the total is divided by the lane count to
                // give a per-lane volume. The 0.0001 keeps N_l = 0 from dividing by zero, and the
                // product at 48 then falls back to 0.
                leftVolume = Conversions.ToSingle(IntLaneGroupVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(mLeft), 2] / (N_l + 0.0001));
                sharedLeftVolume = IntLaneGroupVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(mThru), 1];
                thruVolume = Conversions.ToSingle(IntLaneGroupVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(mThru), 2] / (N_t + 0.0001));
                sharedRightVolume = IntLaneGroupVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(mThru), 3];
                rightVolume = Conversions.ToSingle(IntLaneGroupVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(mRight), 2] / (N_r + 0.0001));
                // Left turns in the shared lane are left demand minus what the exclusive lanes
                // carry. For example, with demand 300, N_l = 1, a per-lane volume of 200 and a
                // shared-lane volume of 400, leftInShared is 100 and P_L is 0.25, capped at 1.
                leftInShared = Conversions.ToSingle(IntVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(mLeft)] - leftVolume * N_l);
                if (leftInShared < 0d) leftInShared = 0.0f;
                if (sharedLeftVolume > 0d)
                    P_L = leftInShared / sharedLeftVolume;
                else
                    P_L = 0d;
                if (P_L > 1d) P_L = 1.0;
                // This mirrors the left-turn calculation at 48 for the right turns in the
                // shared-right lane.
                rightInShared = Conversions.ToSingle(IntVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(mRight)] - rightVolume * N_r);
                if (rightInShared < 0d) rightInShared = 0.0f;
                if (sharedRightVolume > 0d)
                    P_R = rightInShared / sharedRightVolume;
                else
                    P_R = 0d;
                if (P_R > 1d) P_R = 1.0;
            }
            else if (Conversions.ToBoolean(mLeft > 0 & N_l == 0 & N_sl == 0 & IntVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(mLeft)] > 0) == false && Conversions.ToBoolean(mThru > 0 & N_t == 0 & N_sl == 0 & N_sr == 0 & IntVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(mThru)] > 0) == false && Conversions.ToBoolean(mRight > 0 & N_r == 0 & N_sr == 0 & IntVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(mRight)] > 0) == false && Conversions.ToBoolean((N_l + N_sl + N_t + N_sr + N_r) == 0) == false)
            {
                // The shared-lane counts are forced to 0 or 1. Because they are ref parameters,
                // the caller sees the clamped values.
                if (N_sl > 0) N_sl = 1;
                if (N_sl <= 0) N_sl = 0;
                if (N_sr > 0) N_sr = 1;
                if (N_sr <= 0) N_sr = 0;

                float blockage, mergeFlow, equivL1, equivRight, equivL2, equivLeft;
                float leftParkBus, sharedLeftParkBus, thruParkBus, sharedRightParkBus, rightParkBus;

                float leftBaseSatFlow = IntSatFlowN[Conversions.ToInteger(I), Conversions.ToInteger(mLeft)];
                // Through base saturation flow already carries the spillback and mid-segment
                // factors. Shared lanes are rated from this value, not from the turn rates.
                float thruBaseSatFlow = IntSatFlowN[Conversions.ToInteger(I), Conversions.ToInteger(mThru)] * IntSpillbackFactorN[Conversions.ToInteger(I), Conversions.ToInteger(mThru)] * IntMidSegCapFactorN[Conversions.ToInteger(I), Conversions.ToInteger(mThru)];
                float rightBaseSatFlow = IntSatFlowN[Conversions.ToInteger(I), Conversions.ToInteger(mRight)];
                if (Conversions.ToBoolean((N_sl == 1 & (CaseNbr != 11 & CaseNbr != 12))))
                {
                    // The lane factor applies only with a shared-left lane outside cases 11 and
                    // 12. With grn_p = 20 and grn_L = 10 it gives (18.2 + 10) / 30 = 0.94. It
                    // scales the through and shared-right rates.
                    laneFactor = Conversions.ToSingle((0.91 * grn_p + grn_L) / (grn_p + grn_L));
                }
                else
                {
                    laneFactor = 1f;
                }
                // Dividing the right-turn equivalent by the ped/bike, spillback and mid-segment
                // factors means a factor below 1 raises the equivalent.
                float protectedRightTurnBase = RightTurnEquivalency / IntPedBikeSatFlowAdjN[Conversions.ToInteger(I), Conversions.ToInteger(mRight)] / IntSpillbackFactorN[Conversions.ToInteger(I), Conversions.ToInteger(mRight)] 
                    / IntMidSegCapFactorN[Conversions.ToInteger(I), Conversions.ToInteger(mRight)];
                // The parking/bus adjustment goes on the shared-left lane only when there is no
                // exclusive left lane. With exclusive lanes it goes on them. With neither, no
                // adjustment applies.
                if (Conversions.ToBoolean((N_sl == 1 & N_l == 0)))
                {
                    leftParkBus = 1f;
                    sharedLeftParkBus = IntParkBusSatFlowAdjN[Conversions.ToInteger(I), Conversions.ToInteger(mLeft)];
                }
                else if ((N_l > 0))
                {
                    leftParkBus = IntParkBusSatFlowAdjN[Conversions.ToInteger(I), Conversions.ToInteger(mLeft)];
                    sharedLeftParkBus = 1f;
                }
                else
                {
                    leftParkBus = 1f;
                    sharedLeftParkBus = 1f;
                }

                thruParkBus = IntParkBusSatFlowAdjN[Conversions.ToInteger(I), Conversions.ToInteger(mThru)];

                // The right side follows the same rule as 86.
                if (Conversions.ToBoolean((N_sr == 1 & N_r == 0)))
                {
                    rightParkBus = 1f;
                    sharedRightParkBus = IntParkBusSatFlowAdjN[Conversions.ToInteger(I), Conversions.ToInteger(mRight)];
                }
                else if ((N_r > 0))
                {
                    rightParkBus = IntParkBusSatFlowAdjN[Conversions.ToInteger(I), Conversions.ToInteger(mRight)];
                    sharedRightParkBus = 1f;
                }
                else
                {
                    rightParkBus = 1f;
                    sharedRightParkBus = 1f;
                }

                float leftLaneUse = IntLaneUseFactorN[Conversions.ToInteger(I), Conversions.ToInteger(mLeft)];
                float thruLaneUse = IntLaneUseFactorN[Conversions.ToInteger(I), Conversions.ToInteger(mThru)];
                float rightLaneUse = IntLaneUseFactorN[Conversions.ToInteger(I), Conversions.ToInteger(mRight)];

                // A positive CriticalMergeGap gives merge flow as 3600 divided by the gap.
                // Otherwise the fixed fallback is used.
                if (CriticalMergeGap > 0)
                    mergeFlow = 3600f / CriticalMergeGap;
                else
                    mergeFlow = 972.97296f;
                float volume = (IntVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(mLeft)] + IntVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(mThru)] + IntVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(mRight)]);
                // This is the average demand per through or shared lane. If those counts sum to 0,
                // the float division gives infinity or NaN, neither passes the test at 130, and
                // blockage becomes 0.
                flow = Conversions.ToSingle(volume / (N_sl + N_t + N_sr));
                if (flow < mergeFlow)
                {
                    // Blockage follows a parabola that is 0 at zero flow and at merge flow and
                    // peaks at 1 halfway. With mergeFlow 1000 and flow 250 it gives 1 - (-0.5)^2 =
                    // 0.75.
                    blockage = (float)(1d - Math.Pow(2d * flow / mergeFlow - 1d, 2d));
                }
                else
                {
                    blockage = 0f;
                }
                // Each turn equivalent is blended toward 1 by blockage. An equivalent of 2 with
                // blockage 0.75 becomes 1.75, and with blockage 0 every equivalent is 1.
                equivLeft = (float)((LeftTurnEquivalency / (IntSpillbackFactorN[Conversions.ToInteger(I), Conversions.ToInteger(mLeft)] * IntMidSegCapFactorN[Conversions.ToInteger(I), Conversions.ToInteger(mLeft)]) - 1d) * blockage + 1d);
                equivL1 = Conversions.ToSingle((E_L1 - 1d) * blockage + 1d);
                equivRight = (float)((protectedRightTurnBase - 1d) * blockage + 1d);

                // Shared green is the permitted green left after grn_u and grn_f, floored at 0.
                sharedGreen = Conversions.ToSingle(grn_p - grn_u - grn_f);
                if (sharedGreen < 0d) sharedGreen = 0f;
                // When E_L2 is not positive there is no second permitted period. Its green is
                // dropped and its equivalent set to 1. On a two-lane approach with a shared-left
                // lane, the blocked part of that green is added to grn_u. grn_u is passed by
                // value, so that change stays within this call.
                if (Conversions.ToBoolean(E_L2 > 0))
                {
                    equivL2 = Conversions.ToSingle((E_L2 - 1d) * blockage + 1d);
                }
                else
                {
                    if (Conversions.ToBoolean((N_l + N_sl + N_t + N_sr + N_r) == 2 & N_sl == 1))
                    {
                        grn_u = grn_u + sharedGreen * blockage;
                    }
                    sharedGreen = 0f;
                    equivL2 = 1f;
                }
                change = 9999f;
                iteration = 1;
                // Both shared lanes start at the equal per-lane share of the total approach
                // demand, with no turns yet assigned to them.
                leftInShared = 0f;
                if (N_sl > 0)
                {
                    sharedLeftVolume = Conversions.ToSingle((IntVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(mLeft)] + IntVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(mThru)] + IntVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(mRight)]) / (N_sl + N_t + N_sr));
                }
                else
                {
                    sharedLeftVolume = 0f;
                }
                rightInShared = 0f;
                if (N_sr > 0)
                {
                    sharedRightVolume = Conversions.ToSingle((IntVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(mLeft)] + IntVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(mThru)] + IntVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(mRight)]) / (N_sl + N_t + N_sr));
                }
                else
                {
                    sharedRightVolume = 0f;
                }

                do
                {
                    // These previous values feed the convergence measure at 392.
                    prevLeftInShared = leftInShared;
                    prevSharedLeftVolume = sharedLeftVolume;
                    prevRightInShared = rightInShared;
                    prevSharedRightVolume = sharedRightVolume;

                    if (N_l > 0)
                    {
                        // Exclusive lanes carry the demand not yet in the shared lane, split
                        // evenly and floored at 0.
                        leftVolume = Conversions.ToSingle((IntVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(mLeft)] - leftInShared) / N_l);
                    }
                    else
                    {
                        leftVolume = 0f;
                    }
                    if (leftVolume < 0f) leftVolume = 0f;
                    if (N_r > 0)
                    {
                        rightVolume = Conversions.ToSingle((IntVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(mRight)] - rightInShared) / N_r);
                    }
                    else
                    {
                        rightVolume = 0f;
                    }
                    if (rightVolume < 0f) rightVolume = 0f;
                    if (N_t > 0)
                    {
                        // Through lanes carry through demand minus the through vehicles in the
                        // shared lanes, which is each shared volume minus its turns.
                        thruVolume = Conversions.ToSingle(((IntVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(mThru)] - (sharedLeftVolume - leftInShared) - (sharedRightVolume - rightInShared)) / N_t));
                    }
                    else
                    {
                        thruVolume = 0f;
                    }
                    if (thruVolume < 0f) thruVolume = 0f;
                    // Unlike the direct branch, these shares are not capped, so P_L or P_R can
                    // reach 1 or more, which the lane selection at 283–317 acts on.
                    if (sharedLeftVolume > 0d)
                        P_L = leftInShared / sharedLeftVolume;
                    else
                        P_L = 0d;
                    if (sharedRightVolume > 0d)
                        P_R = rightInShared / sharedRightVolume;
                    else
                        P_R = 0d;
                    if (N_l > 0)
                    {
                        // Exclusive-left saturation flow weights the protected green by equivLeft
                        // and grn_u by equivL1, averaged over grn_p + grn_L.
                        leftSatFlow = Conversions.ToSingle(leftParkBus * leftBaseSatFlow * (grn_L / equivLeft + grn_u / equivL1) / (grn_p + grn_L) * leftLaneUse);
                    }
                    else
                    {
                        leftSatFlow = 0f;
                    }
                    if (N_sl > 0 & thruBaseSatFlow > 0d)
                    {
                        float sneakerFactor;
                        if (Conversions.ToBoolean((P_L) < 0.999d & (P_L) > 0d))
                        {
                            // For P_L strictly between 0 and 0.999, this is the geometric sum P_L
                            // + P_L^2 + … + P_L^n. With P_L = 0.5 and two sneakers that is 1 ×
                            // 0.75 = 0.75. Otherwise n × P_L is used, which the sum approaches as
                            // P_L nears 1.
                            sneakerFactor = Conversions.ToSingle(P_L / (1d - P_L) * (1d - Math.Pow(P_L, NbrSneakers)));
                        }
                        else
                        {
                            sneakerFactor = Conversions.ToSingle(NbrSneakers * P_L);
                        }
                        // Each green portion is divided by 1 + P_L(E − 1) for its equivalent, and
                        // grn_f is taken unpenalised. Sneakers are converted to green seconds as
                        // sneakerFactor × 3600 / thruBaseSatFlow, and the total is divided by
                        // grn_p + grn_L.
                        sharedLeftSatFlow = Conversions.ToSingle(sharedLeftParkBus * thruBaseSatFlow * (grn_L / (1d + P_L * (equivLeft - 1d)) + grn_f + sharedGreen / (1d + P_L * (equivL2 - 1d)) + grn_u / (1d + P_L * (equivL1 - 1d)) + sneakerFactor * 3600d / thruBaseSatFlow) / (grn_p + grn_L));
                    }
                    else
                    {
                        sharedLeftSatFlow = 0f;
                    }
                    if (N_t > 0)
                    {
                        thruSatFlow = thruParkBus * thruBaseSatFlow * laneFactor * thruLaneUse;
                    }
                    else
                    {
                        thruSatFlow = 0f;
                    }
                    if (N_sr > 0)
                    {
                        // The shared-right lane uses the through rate with the lane factor,
                        // discounted by the right-turn share and its equivalent.
                        sharedRightSatFlow = Conversions.ToSingle(sharedRightParkBus * thruBaseSatFlow * laneFactor / (1d + P_R * (equivRight - 1d)));
                    }
                    else
                    {
                        sharedRightSatFlow = 0f;
                    }
                    if (N_r > 0)
                    {
                        rightSatFlow = rightParkBus * rightBaseSatFlow / equivRight * rightLaneUse;
                    }
                    else
                    {
                        rightSatFlow = 0f;
                    }


                    // For the first two passes all lane counts join the reallocation. Later, an
                    // exclusive lane drops out when its shared lane holds no turns or only turns,
                    // and a shared lane drops out once its share reaches 1. A lane that drops out
                    // keeps the volume computed earlier in the pass.
                    if (iteration <= 2)
                    {
                        leftLanes = Conversions.ToInteger(N_l);
                        sharedLeftLanes = Conversions.ToInteger(N_sl);
                        thruLanes = Conversions.ToInteger(N_t);
                        sharedRightLanes = Conversions.ToInteger(N_sr);
                        rightLanes = Conversions.ToInteger(N_r);

                    }
                    else
                    {
                        // to left?
                        if (Conversions.ToBoolean((P_L == 0d || P_L >= 1d || sharedLeftLanes == 0)))
                        {
                            leftLanes = 0;
                        }
                        else
                        {
                            leftLanes = Conversions.ToInteger(N_l);
                        }
                        if (P_L >= 1d)
                        {
                            sharedLeftLanes = 0;
                        }
                        else
                        {
                            sharedLeftLanes = Conversions.ToInteger(N_sl);
                        }

                        thruLanes = Conversions.ToInteger(N_t);

                        // to right?
                        if (Conversions.ToBoolean((P_R == 0d || P_R >= 1d || sharedRightLanes == 0)))
                        {
                            rightLanes = 0;
                        }
                        else
                        {
                            rightLanes = Conversions.ToInteger(N_r);
                        }
                        if (P_R >= 1d)
                        {
                            sharedRightLanes = 0;
                        }
                        else
                        {
                            sharedRightLanes = Conversions.ToInteger(N_sr);
                        }

                    }

                    // The counted flow is shared in proportion to saturation flow, so every
                    // counted lane ends with the same volume-to-saturation ratio. With rates of
                    // 1800 and 1200 and a flow of 1500, the lanes get 900 and 600.
                    flow = leftVolume * leftLanes + sharedLeftVolume * sharedLeftLanes + thruVolume * thruLanes + sharedRightVolume * sharedRightLanes + rightVolume * rightLanes;
                    satFlowSum = leftSatFlow * leftLanes + sharedLeftSatFlow * sharedLeftLanes + thruSatFlow * thruLanes + sharedRightSatFlow * sharedRightLanes + rightSatFlow * rightLanes;
                    if (satFlowSum > 0f)
                    {
                        if (leftLanes > 0)
                        {
                            leftVolume = leftSatFlow * flow / satFlowSum;
                        }
                        if (sharedLeftLanes > 0)
                        {
                            sharedLeftVolume = sharedLeftSatFlow * flow / satFlowSum;
                        }
                        if (thruLanes > 0)
                        {
                            thruVolume = thruSatFlow * flow / satFlowSum;
                        }
                        if (sharedRightLanes > 0)
                        {
                            sharedRightVolume = sharedRightSatFlow * flow / satFlowSum;
                        }
                        if (rightLanes > 0)
                        {
                            rightVolume = rightSatFlow * flow / satFlowSum;
                        }
                    }

                    // If the exclusive left lanes would carry all left demand, it is split evenly
                    // among them and none stays in the shared lane. Otherwise the remainder
                    // becomes leftInShared.
                    if (Conversions.ToBoolean(leftVolume * N_l >= IntVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(mLeft)]))
                    {
                        // If Left is over-subscribed divide equally.
                        leftVolume = Conversions.ToSingle(IntVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(mLeft)] / (N_l + 0.00001));
                        leftInShared = 0;
                    }
                    else if (N_sl > 0)
                    {
                        leftInShared = Conversions.ToSingle(IntVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(mLeft)] - leftVolume * N_l);
                    }
                    // Through volume is capped at the even split of through demand.
                    if (thruVolume * N_t >= Convert.ToSingle( IntVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(mThru)]))
                    {
                        thruVolume = Conversions.ToSingle(IntVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(mThru)] / (N_t + 0.00001));
                    }
                    if (rightVolume * N_r >= IntVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(mRight)])
                    {
                        rightVolume = Conversions.ToSingle(IntVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(mRight)] / (N_r + 0.00001));
                        rightInShared = 0;
                    }
                    else if (N_sr > 0)
                    {
                        rightInShared = Conversions.ToSingle(IntVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(mRight)] - rightVolume * N_r);
                    }


                    // The shared-left volume is held between its own left turns and those turns
                    // plus all through demand.
                    if (N_sl > 0)
                    {
                        if (sharedLeftVolume < leftInShared) sharedLeftVolume = leftInShared;
                        if (sharedLeftVolume > (leftInShared + IntVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(mThru)])) sharedLeftVolume = leftInShared + IntVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(mThru)];
                    }
                    else
                    {
                        sharedLeftVolume = 0;
                    }
                    // The shared-right volume gets the same bounds as the shared-left volume at
                    // 373.
                    if (N_sr > 0)
                    {
                        if (sharedRightVolume < rightInShared) sharedRightVolume = rightInShared;
                        if (sharedRightVolume > (rightInShared + IntVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(mThru)])) sharedRightVolume = rightInShared + IntVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(mThru)];
                    }
                    else
                    {
                        sharedRightVolume = 0;
                    }
                    iteration = checked(iteration + 1);
                    // Change is the Euclidean norm of the four tracked quantities' movement. The
                    // loop stops below 0.001 or after 20 passes.
                    change = (float)Math.Sqrt(Math.Pow(leftInShared - prevLeftInShared, 2) + Math.Pow(sharedLeftVolume - prevSharedLeftVolume, 2) + Math.Pow(rightInShared - prevRightInShared, 2) + Math.Pow(sharedRightVolume - prevSharedRightVolume, 2));
                }
                while (!(change < 0.001 | iteration > 20));

                // When the lane carries only left turns and exclusive lanes exist, left demand is
                // spread evenly over the exclusive and shared lanes.
                if (P_L >= 1d & N_l > 0)
                {
                    // Too high left...reset volume to force capacity.
                    leftVolume = Conversions.ToSingle(IntVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(mLeft)] / (N_l + N_sl));
                    sharedLeftVolume = leftVolume;
                }
                // The right side gets the same handling as the left at 396.
                if (P_R >= 1d & N_r > 0)
                {
                    // Too high right...reset volume to force capacity.
                    rightVolume = Conversions.ToSingle(IntVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(mRight)] / (N_r + N_sr));
                    sharedRightVolume = rightVolume;
                }
            }
        }
    }
}
