/*
 * Works out per-intersection signal-timing quantities for the analysis: the share of arrivals on
 * green for each movement, a cycle length from maximum greens, queues carried between periods with
 * the extra delay, stops and queue they cause, a flow-weighted maximum allowable headway per
 * timer, a rounded remainder helper and a pedestrian/bicycle factor for left turns. Every method
 * reads and writes arrays shared across the partial HCM class, indexed by intersection I, then by
 * timer NP (1–8) or movement N, then by lane group PP (1–3). InitialQueueSetup fills
 * TimerGroupInitialQue, from input in the first period and from TimerGroupFinalQue after that.
 * InitialQueueDelayModule then reads those queues and writes new final queues, so the two must run
 * in that order in each period. CycleLength is a divisor in InitialPortionOnGreen and in the stop
 * terms, so it must be set first, for example by InitialSetupRoutine for intersection 1.
 */
namespace HCM7thLib {
using System;
using Microsoft.VisualBasic;
using Newtonsoft.Json;
using static Microsoft.VisualBasic.Constants;
using static Microsoft.VisualBasic.Conversion;
using static Microsoft.VisualBasic.Information;
using static Microsoft.VisualBasic.Interaction;
using static Microsoft.VisualBasic.Strings;
using Microsoft.VisualBasic.CompilerServices;

public partial class HCM : GlobalConstants
    {
    /// <summary>
    /// For every intersection, walks movements 1 through 18 and stores in IntPortionOnGreenN the
    /// share of the cycle whose arrivals meet green: platoon ratio times available green over cycle
    /// length, capped at 1. For example, duration 40, intergreen 5, start-up lost time 2 and end
    /// use 2 give 35 s of green; with a ratio of 1.2 and a 100 s cycle the result is 0.42.
    /// </summary>
    public void InitialPortionOnGreen()
    {
        int I;
        int J;
        int N;
        float AvailGreen;
        float f_PG;
        float PortionOnGreen;
        object argI;
        object argN;

        int stopCount_1 = NbrIntersections;
        for (I = 1; I <= stopCount_1; I++)
        {
            // The do-while runs at least once and stops after movement 18, so every movement from
            // 1 to 18 gets a value, including zero-volume ones.
            N = 1;

            do
            {
                if (IntVolumeN[I, N] > 0f)
                {
                    argI = I;
                    argN = N;
                    J = getTimerNo(ref argI, ref argN);
                    N = Conversions.ToInteger(argN);
                    I = Conversions.ToInteger(argI);
                    // Available green is the timer's duration minus its intergreen and the
                    // movement's start-up lost time, plus its end use.
                    AvailGreen = TimerDuration[I, J] - TimerIntergreen[I, J] - IntStartUpLostTimeN[I, N] + IntEndUseN[I, N];
                    // A negative result would give a negative portion on green, so it is clamped
                    // to zero.
                    if (AvailGreen < 0f)
                    {
                        AvailGreen = 0f;
                    }

                    f_PG = IntPlatoonRatioN[I, N];
                    // In chapter 17 a zero platoon ratio is replaced by 1, so the portion becomes
                    // plain green over cycle. In other chapters a zero ratio gives a zero portion.
                    if (f_PG == 0f & iChapt == 17)
                    {
                        f_PG = 1f;
                    }

                    PortionOnGreen = f_PG * AvailGreen / CycleLength[I];
                    // A platoon ratio above 1 can push the product past the whole cycle, so the
                    // share is capped at 1.
                    if (PortionOnGreen > 1f)
                    {
                        PortionOnGreen = 1f;
                    }

                    IntPortionOnGreenN[I, N] = PortionOnGreen;
                }
                else
                {
                    // Movements with no volume are set to 0 explicitly, so no value left over from
                    // an earlier call remains.
                    IntPortionOnGreenN[I, N] = 0f;
                } N = (int)Math.Round(unchecked(N + 1d));
            }
            while (N <= 18); }}


    /// <summary>
    /// For each intersection, first blends each lane group's capacity, uniform delay, stops and
    /// queue between their saturated and unsaturated values, weighting by the saturated share of
    /// the analysis period. Then, for each lane group with an initial queue, it builds a
    /// queue-growth or queue-clearing profile and turns it into the extra delay (D3), stops (H3),
    /// queue (Q3) and queue clearing time. The blend writes over the unsaturated arrays in place,
    /// so each further call blends the already blended values again.
    /// </summary>
    public void InitialQueueDelayModule()
    {
        int I;

        float[,] Phases = new float[9, 4];
        float UnmetDemandDuration = 0f;
        float DrqTo;
        float PMDur;
        int NP;
        int L;
        int R;
        int PP;
        float ClrTime;
        float D12;

        int stopCount_1 = NbrIntersections;
        for (I = 1; I <= stopCount_1; I++)
        {
            {
                var withBlock = this;

                int argintNo = I;
                // getUnmetDemandDuration fills Phases with per-timer, per-group durations and
                // UnmetDemandDuration with an overall duration, both read by the blend below.
                withBlock.getUnmetDemandDuration(ref argintNo, Phases, ref UnmetDemandDuration);

                for (NP = 1; NP <= 8; NP++)
                {
                    for (PP = 1; PP <= 3; PP++)
                    {
                        // A group's own duration is used when it is positive; otherwise the
                        // intersection-wide unmet-demand duration is used.
                        if (Phases[NP, PP] > 0)
                        {
                            PMDur = Phases[NP, PP] / AnalysisTime;
                        }
                        else
                        {
                            PMDur = UnmetDemandDuration / AnalysisTime;
                        }

                        // Each blended value is sat × PMDur + unsat × (1 − PMDur). For example,
                        // saturated capacity 1800, capacity 1200 and PMDur 0.25 give 1350.
                        withBlock.TimerGroupCapacity[I, NP, PP] = (float)(withBlock.TimerGroupSaturatedCapacity[I, NP, PP] * PMDur + withBlock.TimerGroupCapacity[I, NP, PP] * (1.0d - PMDur));

                        withBlock.TimerGroupUniformDelay[I, NP, PP] =
                            (float)(withBlock.TimerGroupSaturatedDelay[I, NP, PP] * PMDur + withBlock.TimerGroupUniformDelay[I, NP, PP] * (1.0d - PMDur));
                        withBlock.TimerGroupUniformStops[I, NP, PP] =
                            (float)(withBlock.TimerGroupSaturatedStops[I, NP, PP] * PMDur + withBlock.TimerGroupUniformStops[I, NP, PP] * (1.0d - PMDur));
                        withBlock.TimerGroupUniformQueue[I, NP, PP] =
                            (float)(withBlock.TimerGroupSaturatedQueue[I, NP, PP] * PMDur + withBlock.TimerGroupUniformQueue[I, NP, PP] * (1.0d - PMDur));
                    }
                }

                for (NP = 1; NP <= 8; NP++)
                {
                    // Indices 1, 2 and 3 of TimerPhaseAssign give the movements named R, L and PP
                    // here. PP is reused as the loop variable just below, so the assigned movement
                    // only feeds this lane check.
                    R = TimerPhaseAssign[I, NP, 1];
                    L = TimerPhaseAssign[I, NP, 2];
                    PP = TimerPhaseAssign[I, NP, 3];
                    // Timers with no lanes on any of their three movements are skipped entirely,
                    // so their final-queue and D3/H3/Q3 entries keep the values they already held.
                    if (IntLanesN[I, R] + IntLanesN[I, L] + IntLanesN[I, PP] > 0)
                    {
                        for (PP = 1; PP <= 3; PP++)
                        {
                            // Capacity and volume appear as divisors below, so a group is only
                            // analysed when capacity, volume and lanes are all positive.
                            if (withBlock.TimerGroupCapacity[I, NP, PP] > 0f & withBlock.TimerGroupVolume[I, NP, PP] > 0f & withBlock.TimerGroupLanes[I, NP, PP] > 0)
                            {
                                // Undersaturated case: the queue drains at capacity minus volume,
                                // so ClrTime is the time to clear it, capped at AnalysisTime.
                                // DrqTo is 0 because no demand is left over from the period
                                // itself.
                                if (withBlock.TimerGroupCapacity[I, NP, PP] > withBlock.TimerGroupVolume[I, NP, PP])
                                {
                                    ClrTime = withBlock.TimerGroupInitialQue[I, NP, PP] / (withBlock.TimerGroupCapacity[I, NP, PP] - withBlock.TimerGroupVolume[I, NP, PP]);
                                    if (ClrTime > AnalysisTime)
                                    {
                                        ClrTime = AnalysisTime;
                                    }

                                    DrqTo = 0f;
                                }
                                else
                                {
                                    // Saturated case: the queue never clears within the period.
                                    // DrqTo is the residual queue the period would build with no
                                    // initial queue, T × (v − c).
                                    ClrTime = AnalysisTime;
                                    DrqTo = AnalysisTime * (withBlock.TimerGroupVolume[I, NP, PP] - withBlock.TimerGroupCapacity[I, NP, PP]);
                                }

                                // PMDur now holds the clearing duration. ClrTime is reused below
                                // as an area, so it no longer means a time after this point.
                                PMDur = ClrTime;
                                // Final queue is Qb + t × (v − c). With Qb = 10, c = 800, v = 1000
                                // and T = 0.25, t = 0.25 and the final queue is 60. When an
                                // undersaturated queue clears before T, the result is 0.
                                withBlock.TimerGroupFinalQue[I, NP, PP] = withBlock.TimerGroupInitialQue[I, NP, PP] + PMDur * (withBlock.TimerGroupVolume[I, NP, PP] - withBlock.TimerGroupCapacity[I, NP, PP]);


                                // ClrTime becomes the trapezoid area t × (Qb + Qe − DrqTo) / 2. In
                                // the example above (DrqTo = 50) this is 0.25 × 20 / 2 = 2.5.
                                ClrTime = (float)(PMDur * (withBlock.TimerGroupInitialQue[I, NP, PP] + withBlock.TimerGroupFinalQue[I, NP, PP] - DrqTo) / 2.0d);
                                // D12 adds the queue-drain triangles over capacity. In the
                                // example: 2.5 + (3600 − 2500) / 1600 − 100 / 1600 = 3.125.
                                D12 = (float)(ClrTime + (Math.Pow(withBlock.TimerGroupFinalQue[I, NP, PP], 2.0d) - Math.Pow(DrqTo, 2.0d)) / 2.0d /
                                              withBlock.TimerGroupCapacity[I, NP, PP] -
                                              Math.Pow(withBlock.TimerGroupInitialQue[I, NP, PP], 2.0d) / 2.0d / withBlock.TimerGroupCapacity[I, NP, PP]);

                                // D3 is 3600 × D12 over volume and T. In the example: 3600 × 3.125
                                // / 1000 / 0.25 = 45.
                                withBlock.TimerGroupD3Delay[I, NP, PP] = 3600f * D12 / withBlock.TimerGroupVolume[I, NP, PP] / AnalysisTime;
                                // Stops and queue use the area held in ClrTime, averaged over T.
                                // For stops it is divided by the vehicles per cycle, volume / 3600
                                // × CycleLength[I]. For queue it is divided by lanes.
                                withBlock.TimerGroupH3Stops[I, NP, PP] = ClrTime / AnalysisTime / (withBlock.TimerGroupVolume[I, NP, PP] / 3600.0f * CycleLength[I]);
                                withBlock.TimerGroupQ3Queue[I, NP, PP] = ClrTime / AnalysisTime / withBlock.TimerGroupLanes[I, NP, PP];
                                // Clearing time is the period spent with a queue plus the time to
                                // serve the final queue at capacity. It equals PMDur whenever the
                                // final queue is 0.
                                withBlock.TimerGroupQueClearTime[I, NP, PP] = PMDur + withBlock.TimerGroupFinalQue[I, NP, PP] / withBlock.TimerGroupCapacity[I, NP, PP];
                            }
                            else
                            {
                                // Groups without capacity, volume or lanes get zero final queue
                                // and zero extra terms. Their initial queue is left untouched.
                                withBlock.TimerGroupFinalQue[I, NP, PP] = 0f;
                                withBlock.TimerGroupH3Stops[I, NP, PP] = 0f;
                                withBlock.TimerGroupQ3Queue[I, NP, PP] = 0f;
                                withBlock.TimerGroupD3Delay[I, NP, PP] = 0f;
                                withBlock.TimerGroupQueClearTime[I, NP, PP] = 0f;
                            }
                        }
                    }
                }
            }
        }
    }
    
    
    /// <summary>
    /// Seeds each lane group's initial queue. In the first period it uses the movement input
    /// IntInitialQueN; in later periods it uses the previous period's TimerGroupFinalQue. Groups 1
    /// and 3 follow their own movement when it has lanes; otherwise they take a lane-proportional
    /// share of the middle movement's queue.
    /// </summary>
    public void InitialQueueSetup(ref System.Object NbrPeriod)
    {
        int I;
        int NP;
        int PP;
        int R;
        int L;
        float Res;
        

        // NbrPeriod is compared as an object using Visual Basic rules, so a boxed 1 of any numeric
        // type, or a string that converts to 1, selects the first-period branch.
        if (Operators.ConditionalCompareObjectEqual(NbrPeriod, 1, false))
        {
            int stopCount_1 = NbrIntersections;
            for (I = 1; I <= stopCount_1; I++)
            {
                for (NP = 1; NP <= 8; NP++)
                {
                    R = TimerPhaseAssign[I, NP, 1];
                    L = TimerPhaseAssign[I, NP, 2];
                    PP = TimerPhaseAssign[I, NP, 3];
                    if (IntLanesN[I, R] + IntLanesN[I, L] + IntLanesN[I, PP] > 0)
                    {
                        if (IntLanesN[I, R] > 0)
                        {
                            TimerGroupInitialQue[I, NP, 1] = IntInitialQueN[I, R];
                        }
                        else if (IntLanesN[I, L] > 0)
                        {
                            // With no lanes on its own movement, group 1 takes the L queue scaled
                            // by its share of L's lanes. For example, a queue of 12 over 3 L lanes
                            // gives 8 for a group with 2 lanes.
                            TimerGroupInitialQue[I, NP, 1] = IntInitialQueN[I, L] * TimerGroupLanes[I, NP, 1] / IntLanesN[I, L];
                        }
                        else
                        {
                            TimerGroupInitialQue[I, NP, 1] = 0f;
                        }

                        // If L has no lanes, group 2 is not assigned and keeps its previous value.
                        if (IntLanesN[I, L] > 0)
                        {
                            TimerGroupInitialQue[I, NP, 2] = IntInitialQueN[I, L] * TimerGroupLanes[I, NP, 2] / IntLanesN[I, L];
                        }

                        if (IntLanesN[I, PP] > 0)
                        {
                            TimerGroupInitialQue[I, NP, 3] = IntInitialQueN[I, PP];
                        }
                        else if (IntLanesN[I, L] > 0)
                        {
                            TimerGroupInitialQue[I, NP, 3] = IntInitialQueN[I, L] * TimerGroupLanes[I, NP, 3] / IntLanesN[I, L];
                        }
                        else
                        {
                            TimerGroupInitialQue[I, NP, 3] = 0f;
                        }
                    }
                }
            }
        }
        else
        {
            int stopCount_1 = NbrIntersections;
            for (I = 1; I <= stopCount_1; I++)
            {
                for (NP = 1; NP <= 8; NP++)
                {
                    R = TimerPhaseAssign[I, NP, 1];
                    L = TimerPhaseAssign[I, NP, 2];
                    PP = TimerPhaseAssign[I, NP, 3];
                    if (IntLanesN[I, R] + IntLanesN[I, L] + IntLanesN[I, PP] > 0)
                    {
                        // Res pools the middle group's final queue with the final queues of groups
                        // 1 and 3 whose own movement has no lanes. That pooled queue is then
                        // shared out again by lane share.
                        Res = TimerGroupFinalQue[I, NP, 2];
                        if (IntLanesN[I, R] == 0)
                        {
                            Res += TimerGroupFinalQue[I, NP, 1];
                        }

                        if (IntLanesN[I, PP] == 0)
                        {
                            Res += TimerGroupFinalQue[I, NP, 3];
                        }

                        if (IntLanesN[I, R] > 0)
                        {
                            TimerGroupInitialQue[I, NP, 1] = TimerGroupFinalQue[I, NP, 1];
                        }
                        else if (IntLanesN[I, L] > 0)
                        {
                            // For example, final queues of 9 in group 2 and 3 in a group 1 with no
                            // R lanes give Res = 12. With 4 L lanes, 1 goes to group 1 and 3 to
                            // group 2, giving 3 and 9.
                            TimerGroupInitialQue[I, NP, 1] = Res * TimerGroupLanes[I, NP, 1] / IntLanesN[I, L];
                        }
                        else
                        {
                            TimerGroupInitialQue[I, NP, 1] = 0f;
                        }

                        if (IntLanesN[I, L] > 0)
                        {
                            TimerGroupInitialQue[I, NP, 2] = Res * TimerGroupLanes[I, NP, 2] / IntLanesN[I, L];
                        }

                        if (IntLanesN[I, PP] > 0)
                        {
                            TimerGroupInitialQue[I, NP, 3] = TimerGroupFinalQue[I, NP, 3];
                        }
                        else if (IntLanesN[I, L] > 0)
                        {
                            TimerGroupInitialQue[I, NP, 3] = Res * TimerGroupLanes[I, NP, 3] / IntLanesN[I, L];
                        }
                        else
                        {
                            TimerGroupInitialQue[I, NP, 3] = 0f;
                        }
                    }
                }
            }
        }
    }
    
    
    /// <summary>
    /// Sets the maximum green for each of timers 1–8 from its assigned phase, then sets the cycle
    /// length. This is done only for intersection 1.
    /// </summary>
    public void InitialSetupRoutine()
    {
        int I;
        int NP;
        int Phase;
        float CyclePP;
        

        I = 1;
        for (NP = 1; NP <= 8; NP++)
        {
            // Index 0 of TimerPhaseAssign holds the phase number that the timer serves.
            Phase = TimerPhaseAssign[I, NP, 0];
            TimerMaxGreen[I, NP] = PhaseMaxGreenN[I, Phase];
        }

        // CycleLength is reset before summing, so repeated calls do not accumulate.
        CycleLength[I] = 0f;

        // Cycle is the larger of two sums of max green plus intergreen, one over timers 1–4 and
        // one over timers 5–8. For example, sums of 100 and 96 give a cycle of 100.
        for (NP = 1; NP <= 4; NP++)
        {
            Phase = TimerPhaseAssign[I, NP, 0];
            CycleLength[I] = CycleLength[I] + PhaseMaxGreenN[I, Phase] + PhaseIntergreenN[I, Phase];
        }

        CyclePP = 0f;
        for (NP = 5; NP <= 8; NP++)
        {
            Phase = TimerPhaseAssign[I, NP, 0];
            CyclePP = CyclePP + PhaseMaxGreenN[I, Phase] + PhaseIntergreenN[I, Phase];
        }

        if (CyclePP > CycleLength[I])
        {
            CycleLength[I] = CyclePP;
        }
    }
    
    
    /// <summary>
    /// For intersection intNo, computes for each timer a flow-weighted mean of per-movement maximum
    /// allowable headways, plus extra queue-processing times for turns. The weights are the three
    /// UnbunchedFlow columns for left, through and right. It stores sum(h × flow) / sum(flow) in
    /// TimerMaxAllowHdwy, then pools even timers with gap-out enabled with their partner.
    /// </summary>
    public void MaximumAllowableHeadway(ref int intNo, float[,] UnbunchedFlow)
    {

        int I;
        int NP;
        int N;
        int L;
        int R;
        int PP;
        int PartnerPhase = 0;
        int LaneCount;
        float f_Lturn;
        float f_Thru;
        float f_Rturn;
        float o_Lturn;
        float AverageQueueProcessingTime;
        float SharedThruFlow;
        float OutsideRightFlow;
        float InsideLeftFlow;
        float PairedFlow;
        object argI;
        object argN;
        object argMove;
        
        // MaximumAllowableHeadway holds each timer's numerator and MHxF its total weighting flow.
        // Both are sized 9 so they can be indexed by timer 1–8.
        float[] MaximumAllowableHeadway = new System.Single[9];
        float[] MHxF = new System.Single[9];
        
        for (NP = 0; NP <= 8; NP++)
        {
            MaximumAllowableHeadway[NP] = 0f;
            MHxF[NP] = 0f;
        }

        I = intNo;
        NP = 1;

        do
        {
            // Here index 0 gives the phase N and indices 1, 2 and 3 give the movements named L, R
            // and PP.
            N = TimerPhaseAssign[I, NP, 0];
            L = TimerPhaseAssign[I, NP, 1];
            R = TimerPhaseAssign[I, NP, 2];
            PP = TimerPhaseAssign[I, NP, 3];
            LaneCount = IntLanesN[I, L] + IntLanesN[I, R] + IntLanesN[I, PP];
            f_Lturn = 0f;
            f_Thru = 0f;
            f_Rturn = 0f;
            // In chapter 17 phases 2 and 6 are skipped, as is any timer without lanes. Their MHxF
            // stays 0, so their headway is stored as 0.
            if (LaneCount > 0 & (iChapt == 18 | (iChapt == 17 & (N != 2) & (N != 6))))
            {
                // getMaxAllowHdwy takes object references, so each argument is boxed before the
                // call and copied back after it.
                argI = I;
                argN = N;
                argMove = L;
                f_Lturn = getMaxAllowHdwy(ref argI, ref argN, ref argMove);
                L = Conversions.ToInteger(argMove);
                N = Conversions.ToInteger(argN);
                I = Conversions.ToInteger(argI);

                argI = I;
                argN = N;
                argMove = R;
                f_Thru = getMaxAllowHdwy(ref argI, ref argN, ref argMove);
                R = Conversions.ToInteger(argMove);
                N = Conversions.ToInteger(argN);
                I = Conversions.ToInteger(argI);

                argI = I;
                argN = N;
                argMove = PP;
                f_Rturn = getMaxAllowHdwy(ref argI, ref argN, ref argMove);
                PP = Conversions.ToInteger(argMove);
                N = Conversions.ToInteger(argN);
                I = Conversions.ToInteger(argI);

                // The extra right-turn processing time is (RightTurnEquivalency / ped-bike
                // adjustment − 1) × 3600 / SatFlowRate, clamped to 0–30. For example, 1.18, 1.0
                // and 1900 give about 0.341.
                AverageQueueProcessingTime = (RightTurnEquivalency / IntPedBikeSatFlowAdjN[I, PP] - 1f) * 3600f / SatFlowRate;
                if (AverageQueueProcessingTime > 30f)
                {
                    AverageQueueProcessingTime = 30f;
                }

                if (AverageQueueProcessingTime < 0f)
                {
                    AverageQueueProcessingTime = 0f;
                }

                // For permitted turns, or for unlabelled modes with shared protected/permitted
                // service, the left extra time is 3600 / permitted saturation flow minus the
                // excluded follow-up gap. It is 0 when there is no permitted saturation flow.
                if ((PhaseLeftModeN[I, N] == "Perm.") | (PhaseLeftModeN[I, N] == "--" & TimerProtPermWithShared[I, NP] > 0))
                {
                    if (IntLanesN[I, L] > 0)
                    {
                        if (TimerPermSatFlow[I, NP] > 0f)
                        {
                            o_Lturn = 3600f / TimerPermSatFlow[I, NP] - FollowUpLeftTurnGap_excl;
                        }
                        else
                        {
                            o_Lturn = 0f;
                        }
                    }
                    else if (TimerPermSatFlow[I, NP] > 0f)
                    {
                        o_Lturn = 3600f / TimerPermSatFlow[I, NP] - FollowUpLeftTurnGap_excl;
                    }
                    else
                    {
                        o_Lturn = 0f;
                    }
                }
                else if (PhaseLeftModeN[I, N] == "Split")
                {
                    // In a split phase the left equivalency is first divided by the ped-bike
                    // adjustment of the left movement.
                    o_Lturn = (LeftTurnEquivalency / IntPedBikeSatFlowAdjN[I, L] - 1f) *
                              3600f / SatFlowRate;
                }
                else
                {
                    o_Lturn = (LeftTurnEquivalency - 1f) * 3600f / SatFlowRate;
                }

                // Clamped to 0–30 s, so a large equivalency or a small saturation flow cannot
                // dominate the weighted mean.
                if (o_Lturn > 30f)
                {
                    o_Lturn = 30f;
                }

                if (o_Lturn < 0f)
                {
                    o_Lturn = 0f;
                }

                // Protected modes weight only the left flow. The extra time is dropped when the
                // left detector length is 1 or less.
                if (PhaseLeftModeN[I, N] == "Pr/Pm")
                {
                    if (IntDetectorLengthN[I, L] <= 1f)
                    {
                        o_Lturn = 0f;
                    }

                    MaximumAllowableHeadway[NP] = (f_Lturn + o_Lturn) * UnbunchedFlow[NP, 1];
                    MHxF[NP] = UnbunchedFlow[NP, 1];
                }
                else if (PhaseLeftModeN[I, N] == "Prot.")
                {
                    if (IntDetectorLengthN[I, L] <= 1f)
                    {
                        o_Lturn = 0f;
                    }

                    MaximumAllowableHeadway[NP] = (f_Lturn + o_Lturn) * UnbunchedFlow[NP, 1];
                    MHxF[NP] = UnbunchedFlow[NP, 1];
                }
                else if (PhaseLeftModeN[I, N] == "--" & TimerProtPermWithShared[I, NP] == 0)
                {
                    if (IntLanesN[I, PP] > 0)
                    {
                        if (IntDetectorLengthN[I, PP] <= 1f)
                        {
                            AverageQueueProcessingTime = 0f;
                        }

                        MaximumAllowableHeadway[NP] = f_Thru * UnbunchedFlow[NP, 2] + (f_Rturn + AverageQueueProcessingTime) * UnbunchedFlow[NP, 3];
                        MHxF[NP] = UnbunchedFlow[NP, 2] + UnbunchedFlow[NP, 3];
                    }
                    else if (IntLanesN[I, PP] == 0)
                    {
                        SharedThruFlow = (1f - TimerPortionRightsOutsideLane[I, NP]) * UnbunchedFlow[NP, 3] + UnbunchedFlow[NP, 2];
                        OutsideRightFlow = TimerPortionRightsOutsideLane[I, NP] * UnbunchedFlow[NP, 3];
                        if (IntDetectorLengthN[I, R] <= 1f)
                        {
                            AverageQueueProcessingTime = 0f;
                        }

                        MaximumAllowableHeadway[NP] = f_Thru * SharedThruFlow + (f_Thru + AverageQueueProcessingTime) * OutsideRightFlow;
                        MHxF[NP] = UnbunchedFlow[NP, 2] + UnbunchedFlow[NP, 3];
                    }
                }
                else if ((PhaseLeftModeN[I, N] == "Perm.") | (PhaseLeftModeN[I, N] == "Split"))
                {
                    // Permitted and split modes choose among four lane layouts, depending on
                    // whether the left and right movements have exclusive lanes. A layout that
                    // matches none of them leaves the timer's flow at 0.
                    if (IntLanesN[I, L] > 0 & IntLanesN[I, PP] > 0)
                    {
                        if (IntDetectorLengthN[I, L] <= 1f)
                        {
                            o_Lturn = 0f;
                        }

                        if (IntDetectorLengthN[I, PP] <= 1f)
                        {
                            AverageQueueProcessingTime = 0f;
                        }

                        // For example, flows of 100, 500 and 100 with headways 3, 3 and 3, o_Lturn
                        // 1 and processing time 0.5 give 2250 / 700 ≈ 3.21.
                        MaximumAllowableHeadway[NP] = (f_Lturn + o_Lturn) * UnbunchedFlow[NP, 1] + f_Thru * UnbunchedFlow[NP, 2] +
                                                      (f_Rturn + AverageQueueProcessingTime) * UnbunchedFlow[NP, 3];
                        MHxF[NP] = UnbunchedFlow[NP, 1] + UnbunchedFlow[NP, 2] + UnbunchedFlow[NP, 3];
                    }
                    else if (IntLanesN[I, L] > 0 & IntLanesN[I, PP] == 0 & IntLanesN[I, R] > 0)
                    {
                        SharedThruFlow = (1f - TimerPortionRightsOutsideLane[I, NP]) * UnbunchedFlow[NP, 3] + UnbunchedFlow[NP, 2];
                        OutsideRightFlow = TimerPortionRightsOutsideLane[I, NP] * UnbunchedFlow[NP, 3];

                        if (IntDetectorLengthN[I, L] <= 1f)
                        {
                            o_Lturn = 0f;
                        }

                        if (IntDetectorLengthN[I, R] <= 1f)
                        {
                            AverageQueueProcessingTime = 0f;
                        }

                        MaximumAllowableHeadway[NP] = (f_Lturn + o_Lturn) * UnbunchedFlow[NP, 1] + f_Thru * SharedThruFlow + (f_Thru + AverageQueueProcessingTime) * OutsideRightFlow;
                        MHxF[NP] = UnbunchedFlow[NP, 1] + UnbunchedFlow[NP, 2] + UnbunchedFlow[NP, 3];
                    }
                    else if (IntLanesN[I, L] == 0 & IntLanesN[I, PP] > 0 & IntLanesN[I, R] > 0)
                    {
                        // Without an exclusive left lane, the share of left flow in the inside
                        // lane gets the through headway plus o_Lturn. The rest is treated as
                        // through flow.
                        InsideLeftFlow = TimerPortionLeftsInsideLane[I, NP] * UnbunchedFlow[NP, 1];
                        SharedThruFlow = (1f - TimerPortionLeftsInsideLane[I, NP]) * UnbunchedFlow[NP, 1] + UnbunchedFlow[NP, 2];

                        if (IntDetectorLengthN[I, R] <= 1f)
                        {
                            o_Lturn = 0f;
                        }

                        if (IntDetectorLengthN[I, PP] <= 1f)
                        {
                            AverageQueueProcessingTime = 0f;
                        }

                        MaximumAllowableHeadway[NP] = (f_Thru + o_Lturn) * InsideLeftFlow + f_Thru * SharedThruFlow + (f_Rturn + AverageQueueProcessingTime) * UnbunchedFlow[NP, 3];
                        MHxF[NP] = UnbunchedFlow[NP, 1] + UnbunchedFlow[NP, 2] + UnbunchedFlow[NP, 3];
                    }
                    else if (IntLanesN[I, L] == 0 & IntLanesN[I, PP] == 0 & IntLanesN[I, R] > 0)
                    {
                        // A single shared lane carrying both turning volumes takes its whole flow
                        // from column 1 and splits it by the inside-left and outside-right
                        // portions. For example, portions 0.2 and 0.1 of 500 give 100, 350 and 50.
                        if (IntLanesN[I, R] == 1 & IntVolumeN[I, L] > 0f & IntVolumeN[I, PP] > 0f)
                        {
                            InsideLeftFlow = TimerPortionLeftsInsideLane[I, NP] * UnbunchedFlow[NP, 1];
                            SharedThruFlow = (1f - TimerPortionLeftsInsideLane[I, NP] - TimerPortionRightsOutsideLane[I, NP]) * UnbunchedFlow[NP, 1];
                            OutsideRightFlow = TimerPortionRightsOutsideLane[I, NP] * UnbunchedFlow[NP, 1];
                            if (IntDetectorLengthN[I, R] <= 1f)
                            {
                                o_Lturn = 0f;
                            }

                            if (IntDetectorLengthN[I, R] <= 1f)
                            {
                                AverageQueueProcessingTime = 0f;
                            }

                            MaximumAllowableHeadway[NP] = (f_Thru + o_Lturn) * InsideLeftFlow + f_Thru * SharedThruFlow + (f_Thru + AverageQueueProcessingTime) * OutsideRightFlow;
                            MHxF[NP] = UnbunchedFlow[NP, 1];
                        }
                        else
                        {
                            InsideLeftFlow = TimerPortionLeftsInsideLane[I, NP] * UnbunchedFlow[NP, 1];
                            SharedThruFlow = (1f - TimerPortionLeftsInsideLane[I, NP]) * UnbunchedFlow[NP, 1] + UnbunchedFlow[NP, 2] + (1f - TimerPortionRightsOutsideLane[I, NP]) * UnbunchedFlow[NP, 3];
                            OutsideRightFlow = TimerPortionRightsOutsideLane[I, NP] * UnbunchedFlow[NP, 3];
                            if (IntDetectorLengthN[I, R] <= 1f)
                            {
                                o_Lturn = 0f;
                            }

                            if (IntDetectorLengthN[I, R] <= 1f)
                            {
                                AverageQueueProcessingTime = 0f;
                            }

                            MaximumAllowableHeadway[NP] = (f_Thru + o_Lturn) * InsideLeftFlow + f_Thru * SharedThruFlow + (f_Thru + AverageQueueProcessingTime) * OutsideRightFlow;
                            MHxF[NP] = UnbunchedFlow[NP, 1] + UnbunchedFlow[NP, 2] + UnbunchedFlow[NP, 3];
                        }
                    }
                }
                else if (PhaseLeftModeN[I, N] == "--" & TimerProtPermWithShared[I, NP] > 0)
                {
                    if (IntLanesN[I, L] == 0 & IntLanesN[I, PP] > 0 & IntLanesN[I, R] > 0)
                    {
                        InsideLeftFlow = TimerPortionLeftsInsideLane[I, NP] * UnbunchedFlow[NP, 1];
                        SharedThruFlow = (1f - TimerPortionLeftsInsideLane[I, NP]) * UnbunchedFlow[NP, 1] + UnbunchedFlow[NP, 2];

                        if (IntDetectorLengthN[I, R] <= 1f)
                        {
                            o_Lturn = 0f;
                        }

                        if (IntDetectorLengthN[I, PP] <= 1f)
                        {
                            AverageQueueProcessingTime = 0f;
                        }

                        MaximumAllowableHeadway[NP] = (f_Thru + o_Lturn) * InsideLeftFlow + f_Thru * SharedThruFlow + (f_Rturn + AverageQueueProcessingTime) * UnbunchedFlow[NP, 3];
                        MHxF[NP] = UnbunchedFlow[NP, 1] + UnbunchedFlow[NP, 2] + UnbunchedFlow[NP, 3];
                    }
                    else if (IntLanesN[I, L] == 0 & IntLanesN[I, PP] == 0 & IntLanesN[I, R] > 0)
                    {
                        if (IntLanesN[I, R] == 1 & IntVolumeN[I, L] > 0f & IntVolumeN[I, PP] > 0f)
                        {
                            InsideLeftFlow = TimerPortionLeftsInsideLane[I, NP] * UnbunchedFlow[NP, 1];
                            SharedThruFlow = (1f - TimerPortionLeftsInsideLane[I, NP] - TimerPortionRightsOutsideLane[I, NP]) * UnbunchedFlow[NP, 1];
                            OutsideRightFlow = TimerPortionRightsOutsideLane[I, NP] * UnbunchedFlow[NP, 1];
                            if (IntDetectorLengthN[I, R] <= 1f)
                            {
                                o_Lturn = 0f;
                            }

                            if (IntDetectorLengthN[I, R] <= 1f)
                            {
                                AverageQueueProcessingTime = 0f;
                            }

                            MaximumAllowableHeadway[NP] = (f_Thru + o_Lturn) * InsideLeftFlow + f_Thru * SharedThruFlow + (f_Thru + AverageQueueProcessingTime) * OutsideRightFlow;
                            MHxF[NP] = UnbunchedFlow[NP, 1];
                        }
                        else
                        {
                            InsideLeftFlow = TimerPortionLeftsInsideLane[I, NP] * UnbunchedFlow[NP, 1];
                            SharedThruFlow = (1f - TimerPortionLeftsInsideLane[I, NP]) * UnbunchedFlow[NP, 1] + UnbunchedFlow[NP, 2] + (1f - TimerPortionRightsOutsideLane[I, NP]) * UnbunchedFlow[NP, 3];
                            OutsideRightFlow = TimerPortionRightsOutsideLane[I, NP] * UnbunchedFlow[NP, 3];
                            if (IntDetectorLengthN[I, R] <= 1f)
                            {
                                o_Lturn = 0f;
                            }

                            if (IntDetectorLengthN[I, R] <= 1f)
                            {
                                AverageQueueProcessingTime = 0f;
                            }

                            MaximumAllowableHeadway[NP] = (f_Thru + o_Lturn) * InsideLeftFlow + f_Thru * SharedThruFlow + (f_Thru + AverageQueueProcessingTime) * OutsideRightFlow;
                            MHxF[NP] = UnbunchedFlow[NP, 1] + UnbunchedFlow[NP, 2] + UnbunchedFlow[NP, 3];
                        }
                    }
                }
            }

            // A timer with no weighting flow gets 0 rather than a division by zero.
            if (MHxF[NP] > 0f)
            {
                TimerMaxAllowHdwy[I, NP] = MaximumAllowableHeadway[NP] / MHxF[NP];
            }
            else
            {
                TimerMaxAllowHdwy[I, NP] = 0f;
            }

            NP = NP + 1;
        } while (!(NP > 8));

        // Second pass over timers 2, 4, 6 and 8 only, pairing 2 with 6 and 4 with 8.
        NP = 2;
        do
        {
            N = TimerPhaseAssign[I, NP, 0];
            if (NP == 2)
            {
                PartnerPhase = 6;
            }

            if (NP == 4)
            {
                PartnerPhase = 8;
            }

            if (NP == 6)
            {
                PartnerPhase = 2;
            }

            if (NP == 8)
            {
                PartnerPhase = 4;
            }

            // When the phase gaps out, the timer's headway becomes the pooled numerators over the
            // pooled flows. It uses the per-timer arrays rather than TimerMaxAllowHdwy, so both
            // partners get the same value. For example, 1800/600 and 1400/400 give 3200 / 1000 =
            // 3.2.
            if (PhaseGapOutN[I, N] == 1 & (NP == 2 | NP == 4 | NP == 6 | NP == 8))
            {
                PairedFlow = MHxF[NP] + MHxF[PartnerPhase];
                // A gap-out timer with no flow of its own, or a chapter 17 phase 2 or 6, is set to
                // 0 even if its partner has flow.
                if (PairedFlow > 0f & MHxF[NP] > 0f & (iChapt == 18 | (iChapt == 17 & (N != 2) & (N != 6))))
                {
                    TimerMaxAllowHdwy[I, NP] = (MaximumAllowableHeadway[NP] + MaximumAllowableHeadway[PartnerPhase]) / PairedFlow;
                }
                else
                {
                    TimerMaxAllowHdwy[I, NP] = 0f;
                }
            }

            NP = NP + 2;
        } while (!(NP > 8));
    }
    
    
    /// <summary>
    /// Returns Number modulo Divisor as Divisor × (q − floor(q)), with q = Number / Divisor,
    /// rounded to three decimals. For a positive divisor the result is never negative. For example,
    /// 7.5 mod 2 gives 1.5 and −1 mod 4 gives 3. A divisor of zero or less gives 0.
    /// </summary>
    public float Modulo(ref object Number, ref object Divisor)
    {
        float ModuloRet;
        float Intermediate;
        object Quotient;
        

        if (Operators.ConditionalCompareObjectGreater(Divisor, 0, false))
        {
            Quotient = Operators.DivideObject(Number, Divisor);
            // The quotient's floor goes through Conversions.ToInteger, which throws
            // OverflowException when it falls outside the int range.
            ModuloRet = Conversions.ToSingle(Operators.MultiplyObject(Divisor, Operators.SubtractObject(Quotient, Conversions.ToInteger(Math.Floor(Conversions.ToDouble(Quotient))))));
        }
        else
        {
            ModuloRet = 0f;
        }

        // Rounds half up to three decimals with floor(x × 1000 + 0.5) / 1000. The checked cast
        // throws OverflowException if x × 1000 exceeds the int range.
        Intermediate = (float)(checked((int)Math.Floor(ModuloRet * 1000.0d + 0.5d)) / 1000.0d);
        return Intermediate;
    }
    
    
    public void PedBikeEffectOnLefts(ref object I, ref object J, ref object N, ref object mLeft, ref object OppThru, ref object PermTimer, ref object oppVolume, ref object f_Lpb)
    {
        float XMax;
        float XMax2;
        float YMax;
        float YMax2;
        int I1;
        int I2 = 0;
        float HdG;
        float B1;
        float B;
        float EffectiveWalk;
        int IntNo = Conversions.ToInteger(I);
        int LeftMove = Conversions.ToInteger(mLeft);
        int OppThruMove = Conversions.ToInteger(OppThru);
        int TimerNo;
        

        if (IntVolumeN[IntNo, LeftMove] > 0f & PhaseMinGreenN[IntNo, OppThruMove] > 0f)
        {
            TimerNo = Conversions.ToInteger(J);
            B = CycleLength[IntNo];
            // Permitted effective green is floored at 0.1, so the ratios below never divide by
            // zero.
            HdG = TimerPermEffGreen[IntNo, TimerNo];
            if (HdG < 0.1d)
            {
                HdG = 0.1f;
            }

            // The walk interval is the opposing phase's pedestrian green, capped at the permitted
            // green, or the whole permitted green when no pedestrian green is set.
            if (PhasePedGreenN[IntNo, OppThruMove] > 0f)
            {
                EffectiveWalk = PhasePedGreenN[IntNo, OppThruMove];
                if (EffectiveWalk > HdG)
                {
                    EffectiveWalk = (float)HdG;
                }
            }
            else
            {
                EffectiveWalk = HdG;
            }

            // Pedestrian flow during walk is volume × cycle / walk, capped at 5000. For example,
            // 100 × 100 / 20 gives 500.
            XMax = IntPedVolumeN[IntNo, OppThruMove] * B / EffectiveWalk;
            if (XMax > 5000f)
            {
                XMax = 5000f;
            }

            // Occupancy is X / 2000 up to 1000 and 0.4 + X / 10000 above that. Both give 0.5 at
            // 1000, and the cap keeps it at most 0.9. The example above gives 0.25.
            if (XMax <= 1000f)
            {
                YMax = XMax / 2000f;
            }
            else
            {
                YMax = (float)(0.4d + XMax / 10000f);
            }

            // B1 is the part of permitted green left after the time spent serving the opposing
            // queue, floored at 0.
            B1 = HdG - TimerPermServeTime[IntNo, TimerNo];
            if (B1 < 0d)
            {
                B1 = 0f;
            }

            // Occupancy falls off linearly the later the left turn starts within the walk time. It
            // is 0 once B1 reaches the walk time.
            if (B1 < EffectiveWalk)
            {
                YMax2 = (float)(YMax * (1.0d - 0.5d * B1 / EffectiveWalk));
            }
            else
            {
                YMax2 = 0f;
            }

            if (B1 < HdG)
            {
                // The occupancy is scaled by the share of the remaining green that is still walk
                // time. It then decays exponentially with oppVolume at the fixed rate shown.
                XMax2 = (float)((EffectiveWalk - B1) / (HdG - B1) * YMax2 * Math.Exp(Conversions.ToDouble(Operators.MultiplyObject(-0.001388888888888889d, oppVolume))));
            }
            else
            {
                XMax2 = (float)(YMax2 * Math.Exp(Conversions.ToDouble(Operators.MultiplyObject(-0.001388888888888889d, oppVolume))));
            }

            I1 = IntLanesN[IntNo, LeftMove];
            if (I1 < 1)
            {
                I1 = 1;
            }

            // The left movement number picks the receiving-lane column: 1→4, 3→6, 5→8, 7→2. Any
            // other value leaves I2 at 0, which the next step raises to I1.
            System.Object NbrLane = mLeft;

            if (Operators.ConditionalCompareObjectEqual(NbrLane, 1, false))
            {
                I2 = checked((int)Math.Round((double)IntReceivedLanesN[IntNo, 4]));
            }
            else if (Operators.ConditionalCompareObjectEqual(NbrLane, 3, false))
            {
                I2 = checked((int)Math.Round((double)IntReceivedLanesN[IntNo, 6]));
            }
            else if (Operators.ConditionalCompareObjectEqual(NbrLane, 5, false))
            {
                I2 = checked((int)Math.Round((double)IntReceivedLanesN[IntNo, 8]));
            }
            else if (Operators.ConditionalCompareObjectEqual(NbrLane, 7, false))
            {
                I2 = checked((int)Math.Round((double)IntReceivedLanesN[IntNo, 2]));
            }

            if (I2 < I1)
            {
                I2 = I1;
            }

            float result;
            // When receiving lanes equal turning lanes the factor is 1 − XMax2; otherwise it is 1
            // − 0.6 × XMax2. For XMax2 = 0.2 this gives 0.8 or 0.88.
            if (I2 == I1)
            {
                result = (float)(1.0d - XMax2);
            }
            else
            {
                result = (float)(1.0d - 0.6d * XMax2);
            }

            // f_Lpb holds a boxed Single here, while the floor and the overrides below store boxed
            // Double values.
            f_Lpb = result;
            if (Operators.ConditionalCompareObjectLess(f_Lpb, 0.01d, false))
            {
                f_Lpb = 0.01;
            }

            // When the left turn starts after the walk time ends, no conflict is assumed and the
            // factor is forced to 1.
            if (B1 >= EffectiveWalk)
            {
                f_Lpb = 1.0;
            }
        }
        else
        {
            f_Lpb = 1.0;
        }
    }
    }
    
} // end namespace HCM7thLib
