using System;
using Microsoft.VisualBasic.CompilerServices;

namespace HCM7thLib
{
    // The analysis set-up, the shared-lane queue accumulation polygons, their stop/queue (ADP_*) companions and the
    // access-point lane volume distribution: the pieces of the 7th-edition signalized method that EvaluateIntersection,
    // EvaluateStreetSystem, ComputeQAPolygon, the QAP_* routines and ComputeThruDelayAtAcPT call.
    public partial class HCM : GlobalConstants
    {
        /*"*************************************************************************
        'This subroutine checks the input data of analysis period I and sets up the analysis.
        'looporIntSetup is returned True when a lane group starts the period with a queue
        '(initial queue in period 1, residual queue of the previous period otherwise): the
        'saturated capacities are then computed first with every movement at saturation
        '(PeriodVolumeSetup stage 2 restores the demand volumes afterwards).
        '************************************************************************** */
        public void AnalysisSetup(ref object I, ref object looporIntSetup)
        {
            // Period 1 looks at the input initial queues; later periods look at the final queues
            // left by the previous period.
            int period = Conversions.ToInteger(I);
            bool hasQueue = false;
            int i, j, k, m;

            if (NbrIntersections < 1 | NbrIntersections > maxInt)
                throw new ArgumentException("Number of intersections must be between 1 and " + Conversions.ToString(maxInt) + ".");
            if (AnalysisTime <= 0f)
                throw new ArgumentException("Analysis period duration must be greater than 0.");
            if (SatFlowRate <= 0f)
                throw new ArgumentException("Base saturation flow rate must be greater than 0.");
            if (maxIterations < 1)
                throw new ArgumentException("Number of iterations must be at least 1.");

            for (i = 1; i <= NbrIntersections; i++)
            {
                if (CycleLength[i] <= 0f)
                    throw new ArgumentException("Cycle length of intersection " + Conversions.ToString(i) + " must be greater than 0 (check the maximum greens).");
                for (j = 1; j <= 8; j++)
                {
                    // Slot 0 of TimerPhaseAssign holds the phase number; slots 1 to 3 hold
                    // movement numbers, with 0 for an empty slot.
                    int phase = TimerPhaseAssign[i, j, 0];
                    if (phase > 0)
                    {
                        // A missing mode counts as "" and is accepted, like "--".
                        string mode = PhaseLeftModeN[i, phase] ?? "";
                        if (mode != "" & mode != "--" & mode != "Perm." & mode != "Prot." & mode != "Pr/Pm" & mode != "Split")
                            throw new ArgumentException("Unknown left-turn mode \"" + mode + "\" for phase " + Conversions.ToString(phase) + ".");
                    }
                }
                for (m = 1; m <= 18; m++)
                {
                    if (IntVolumeN[i, m] < 0f | IntLanesN[i, m] < 0)
                        throw new ArgumentException("Volume and lanes of movement " + Conversions.ToString(m) + " cannot be negative.");
                    // Only a movement with lanes needs its own saturation flow; a movement without
                    // lanes may still carry volume in a shared lane.
                    if (IntLanesN[i, m] > 0 & IntSatFlowN[i, m] <= 0f)
                        throw new ArgumentException("Saturation flow rate of movement " + Conversions.ToString(m) + " must be greater than 0.");
                    if (IntVolumeN[i, m] > 0f)
                    {
                        // getTimerNo takes ref object, so the indices are boxed; a result of 0
                        // means no timer serves the movement.
                        object intRef = i;
                        object mvmtRef = m;
                        if (getTimerNo(ref intRef, ref mvmtRef) == 0)
                            throw new ArgumentException("Movement " + Conversions.ToString(m) + " has volume but is served by no phase.");
                    }
                }

                // a queue at the start of the period
                for (j = 1; j <= 8; j++)
                {
                    for (k = 1; k <= 3; k++)
                    {
                        m = TimerPhaseAssign[i, j, k];
                        if (period <= 1)
                        {
                            // The m > 0 test skips empty slots. In later periods the queue is read
                            // per timer slot, so no movement number is needed.
                            if (m > 0 && IntInitialQueN[i, m] > 0f)
                                hasQueue = true;
                        }
                        else if (TimerGroupFinalQue[i, j, k] > 0f)
                        {
                            hasQueue = true;
                        }
                    }
                }
            }

            if (hasQueue)
            {
                // Saturated conditions: the movements of each timer carry its saturation flow, turning shares kept
                for (i = 1; i <= NbrIntersections; i++)
                {
                    // Indexed by movement 1 to 18. A movement in several timers is scaled once, by
                    // the first timer, and is left out of the later timers' sums.
                    bool[] scaled = new bool[19];
                    for (j = 1; j <= 8; j++)
                    {
                        float timerVolume = 0f, timerSatFlow = 0f;
                        for (k = 1; k <= 3; k++)
                        {
                            m = TimerPhaseAssign[i, j, k];
                            if (m > 0 && !scaled[m])
                            {
                                timerVolume += IntVolumeN[i, m];
                                timerSatFlow += IntLanesN[i, m] * IntSatFlowN[i, m];
                            }
                        }
                        // With no lanes in the timer, the base rate stands in so the factor stays
                        // defined.
                        if (timerSatFlow <= 0f)
                            timerSatFlow = SatFlowRate;
                        // Example: volumes 200 + 400 with 1800 veh/h saturation give a factor of
                        // 3, so 600 and 1200, with turning shares kept. A timer with zero volume,
                        // or already at saturation, keeps factor 1.
                        float factor = timerVolume > 0f && timerVolume < timerSatFlow ? timerSatFlow / timerVolume : 1f;
                        for (k = 1; k <= 3; k++)
                        {
                            m = TimerPhaseAssign[i, j, k];
                            if (m > 0 && !scaled[m])
                            {
                                // Overwrites the demand volumes in place.
                                IntVolumeN[i, m] = IntVolumeN[i, m] * factor;
                                scaled[m] = true;
                            }
                        }
                    }
                }
            }

            looporIntSetup = hasQueue;
        }

        /*"*************************************************************************
        'Queue accumulation polygon of the lane groups of a protected phase that hold a shared lane
        '(cases 4 and 6: T+R; 10: excl. L, T+R; 11: L+T, excl. R; 12: L+T+R). The exclusive-lane groups
        'of the same timer are done by QAP_ProtMvmtExclLane / QAP_RightTurnExclLane / QAP_PermLeftExclLane.
        'Each shared group discharges at its shared-lane saturation flow during the effective green effGrn.
        '************************************************************************** */
        public void QAP_ProtSharedLane(ref object CalcMOEs, ref object I, ref object J, ref object N, ref object mLeft, ref object mThru, ref object mRight, ref object effGrn, ref object CaseNbr)
        {
            int intNo = Conversions.ToInteger(I);
            int timer = Conversions.ToInteger(J);
            float green = Conversions.ToSingle(effGrn);
            float cycle = CycleLength[intNo];
            // A green longer than the cycle would give a negative red.
            float effRed = cycle - green;
            if (effRed < 0f)
                effRed = 0f;
            int mP = Conversions.ToInteger(mThru);
            int[] mvmt = { 0, Conversions.ToInteger(mLeft), Conversions.ToInteger(mThru), Conversions.ToInteger(mRight) };

            // The through capacity is always set. A left or right gets one only when it has volume
            // but no lanes of its own, i.e. it travels in the shared lane.
            for (int k = 1; k <= 3; k++)
            {
                if (k == 2 || IntLanesN[intNo, mvmt[k]] == 0 && IntVolumeN[intNo, mvmt[k]] > 0f)
                    IntCapacityN[intNo, mvmt[k]] = green / cycle * TimerMvmtSatFlow[intNo, timer, k];
            }

            for (int grp = 1; grp <= 3; grp++)
            {
                string assigned = TimerGroupAssignedLanes[intNo, timer, grp] ?? "";
                if (TimerGroupLanes[intNo, timer, grp] == 0 || !(assigned == "T" || assigned.Contains("+")))
                    continue;

                float lanes = TimerGroupLanes[intNo, timer, grp];
                float satFlow = TimerGroupSatFlow[intNo, timer, grp];
                // Per-lane flow; the continue above guarantees lanes is not zero.
                float flowRate = TimerGroupVolume[intNo, timer, grp] / lanes;
                float laneCapacity = green / cycle * satFlow;
                // Capped at capacity so the polygon can clear within the cycle.
                if (flowRate > laneCapacity)
                    flowRate = laneCapacity;
                // Red and green arrival rates in veh/s from the portion on green of the through
                // movement. Example: 600 veh/h, portion 0.4, cycle 90 s, red 60 s, green 30 s
                // gives 0.15 and 0.2 veh/s, i.e. 9 + 6 = 15 vehicles per cycle. Zero durations
                // give rate 0, avoiding division by zero.
                float redArrival = effRed > 0f ? (1f - IntPortionOnGreenN[intNo, mP]) * flowRate / 3600f * cycle / effRed : 0f;
                float greenArrival = green > 0f ? IntPortionOnGreenN[intNo, mP] * flowRate / 3600f * cycle / green : 0f;

                float[] dur = { effRed, green };
                float[] serve = { 0f, satFlow / 3600f };
                float[] arrive = { redArrival, greenArrival };
                float[] que = new float[3];
                float[] polyDur = new float[2];
                // que[1] is the queue at the end of red and que[2] the queue at the end of green.
                float serveTime = QapRun(dur, serve, arrive, que, polyDur);
                TimerQueServeTime[intNo, timer, grp] = serveTime;
                TimerQueClearTime[intNo, timer, grp] = serveTime;

                if (Conversions.ToBoolean(CalcMOEs))
                {
                    TimerGroupUniformDelay[intNo, timer, grp] = QapUniformDelay(intNo, flowRate, laneCapacity, polyDur, que);
                    float availGreen = TimerDuration[intNo, timer] - TimerIntergreen[intNo, timer];
                    if (TimerMaxGreen[intNo, timer] > availGreen && (iChapt == 18 || (iChapt == 17 && Conversions.ToInteger(N) != 2 && Conversions.ToInteger(N) != 6)))
                        availGreen = TimerMaxGreen[intNo, timer];
                    // Effective green from the available green: start-up lost time off, end use
                    // on.
                    availGreen = availGreen - IntStartUpLostTimeN[intNo, mP] + IntEndUseN[intNo, mP];
                    TimerGroupAvailCapacity[intNo, timer, grp] = availGreen * satFlow / cycle * lanes;
                    TimerGroupCapacity[intNo, timer, grp] = laneCapacity * lanes;

                    // Boxed copies because ADP_ProtMvmt takes ref object; its changes do not reach
                    // these locals.
                    object argI = I, argJ = J, argGrp = grp, argMvmt = mP, argFlow = flowRate, argGreenArrival = greenArrival;
                    object argRedArrival = redArrival, argSatFlow = satFlow, argEffGrn = green, argQueue = que[1];
                    ADP_ProtMvmt(ref argI, ref argJ, ref argGrp, ref argMvmt, ref argFlow, ref argGreenArrival, ref argRedArrival, ref argSatFlow, ref argEffGrn, ref argQueue);
                }
            }
        }

        /*"*************************************************************************
        'Queue accumulation polygon of a shared left-turn lane with permitted left turns
        '(cases 7: L+T with excl. R, 8: L+T+R; 13 and 14: the same lanes with a protected-permitted left served from
        'the shared lane). For 7/8 grn_p is the permitted green of the lefts and effGrn the green of the lane; for
        '13/14 grn_p is the permitted part and effGrn the protected part that comes first.
        'The shared lane discharges at the through rate until the first left turn blocks it (TimerTimeToFirstBlk),
        'at TimerGdiffSatFlow while the opposing queue clears, then at TimerSharedSatFlowS_in during the permitted
        'service time TimerPermServeTime; queued lefts clear as sneakers at the end of the green.
        'The other groups of the timer (T, T+R) run as protected groups.
        '************************************************************************** */
        public void QAP_PermSharedLane(ref object CalcMOEs, ref object I, ref object J, ref object N, ref object mLeft, ref object mThru, ref object mRight, ref object grn_p, ref object effGrn, ref object oppVolume, ref object CaseNbr)
        {
            int intNo = Conversions.ToInteger(I);
            int timer = Conversions.ToInteger(J);
            int caseNbr = Conversions.ToInteger(CaseNbr);
            // For 13 and 14, effGrn is the protected part, and the lane green is the sum of both
            // parts.
            bool protPerm = caseNbr == 13 | caseNbr == 14;
            float cycle = CycleLength[intNo];
            float permGreen = Conversions.ToSingle(grn_p);
            if (permGreen < 0f)
                permGreen = 0f;
            float protGreen = protPerm ? Conversions.ToSingle(effGrn) : 0f;
            float laneGreen = protPerm ? protGreen + permGreen : Conversions.ToSingle(effGrn);
            if (permGreen > laneGreen)
                permGreen = laneGreen;
            float effRed = cycle - laneGreen;
            if (effRed < 0f)
                effRed = 0f;
            int mL = Conversions.ToInteger(mLeft);
            int mT = Conversions.ToInteger(mThru);
            int[] mvmt = { 0, mL, mT, Conversions.ToInteger(mRight) };
            // Sneakers per cycle, scaled by the spillback and mid-segment factors of the left
            // turn.
            float sneakersPerCycle = Sneakers * IntSpillbackFactorN[intNo, mL] * IntMidSegCapFactorN[intNo, mL];

            for (int k = 1; k <= 3; k++)
            {
                if (k == 2 || IntLanesN[intNo, mvmt[k]] == 0 && IntVolumeN[intNo, mvmt[k]] > 0f)
                    IntCapacityN[intNo, mvmt[k]] = laneGreen / cycle * TimerMvmtSatFlow[intNo, timer, k];
            }

            for (int grp = 1; grp <= 3; grp++)
            {
                string assigned = TimerGroupAssignedLanes[intNo, timer, grp] ?? "";
                if (TimerGroupLanes[intNo, timer, grp] == 0 || !(assigned == "T" || assigned.Contains("+")))
                    continue;

                float lanes = TimerGroupLanes[intNo, timer, grp];
                float satFlow = TimerGroupSatFlow[intNo, timer, grp];
                float flowRate = TimerGroupVolume[intNo, timer, grp] / lanes;
                float[] dur, serve, arrive;
                float laneCapacity;
                // Only groups starting "L+" hold the permitted left. A "T" or "T+R" group runs as
                // one protected green interval.
                bool sharedLeft = assigned.StartsWith("L+");

                if (sharedLeft)
                {
                    // unblocked, blocked (opposing queue) and filtering parts of the permitted green
                    float permPart = laneGreen - protGreen;
                    // The clamps keep firstBlk + blocked + filter equal to permPart with no part
                    // negative. Example: permPart 40 s, firstBlk 10 s, filter 25 s gives blocked 5
                    // s.
                    float firstBlk = TimerTimeToFirstBlk[intNo, timer];
                    if (firstBlk > permPart)
                        firstBlk = permPart;
                    float filter = TimerPermServeTime[intNo, timer];
                    if (filter > permPart - firstBlk)
                        filter = permPart - firstBlk;
                    if (filter < 0f)
                        filter = 0f;
                    float blocked = permPart - firstBlk - filter;
                    float thruRate = IntSatFlowN[intNo, mT] * IntSpillbackFactorN[intNo, mT] * IntMidSegCapFactorN[intNo, mT];
                    // A zero shared rate falls back to the group saturation flow.
                    float protRate = TimerSharedSatFlowS_in_prot[intNo, timer] > 0f ? TimerSharedSatFlowS_in_prot[intNo, timer] : satFlow;
                    float filterRate = TimerSharedSatFlowS_in[intNo, timer] > 0f ? TimerSharedSatFlowS_in[intNo, timer] : satFlow;
                    dur = new[] { effRed, protGreen, firstBlk, blocked, filter };
                    serve = new[] { 0f, protRate / 3600f, thruRate / 3600f, TimerGdiffSatFlow[intNo, timer] / 3600f, filterRate / 3600f };
                    // Sneakers add sneakersPerCycle * 3600 / cycle veh/h, e.g. 2 per cycle at 90 s
                    // gives 80 veh/h.
                    laneCapacity = (protGreen * protRate + firstBlk * thruRate + blocked * TimerGdiffSatFlow[intNo, timer] + filter * filterRate + sneakersPerCycle * 3600f) / cycle;
                    TimerPermQueServeTime[intNo, timer] = filter;
                }
                else
                {
                    dur = new[] { effRed, laneGreen };
                    serve = new[] { 0f, satFlow / 3600f };
                    laneCapacity = laneGreen / cycle * satFlow;
                }
                if (flowRate > laneCapacity)
                    flowRate = laneCapacity;
                float redArrival = effRed > 0f ? (1f - IntPortionOnGreenN[intNo, mT]) * flowRate / 3600f * cycle / effRed : 0f;
                float greenArrival = laneGreen > 0f ? IntPortionOnGreenN[intNo, mT] * flowRate / 3600f * cycle / laneGreen : 0f;
                // The protected and permitted parts of the green share one arrival rate.
                arrive = new float[dur.Length];
                arrive[0] = redArrival;
                for (int s = 1; s < dur.Length; s++)
                    arrive[s] = greenArrival;

                float[] que = new float[dur.Length + 1];
                float[] polyDur = new float[dur.Length];
                float serveTime = QapRun(dur, serve, arrive, que, polyDur);
                // Applied after QapRun, so it lowers the final queue used for delay but not the
                // serve time.
                if (sharedLeft && que[dur.Length] > 0f)
                {
                    // sneakers leave at the end of the permitted green
                    que[dur.Length] = Math.Max(0f, que[dur.Length] - sneakersPerCycle);
                }
                TimerQueServeTime[intNo, timer, grp] = serveTime;
                TimerQueClearTime[intNo, timer, grp] = serveTime;

                if (Conversions.ToBoolean(CalcMOEs))
                {
                    TimerGroupUniformDelay[intNo, timer, grp] = QapUniformDelay(intNo, flowRate, laneCapacity, polyDur, que);
                    float availGreen = TimerDuration[intNo, timer] - TimerIntergreen[intNo, timer];
                    if (TimerMaxGreen[intNo, timer] > availGreen && (iChapt == 18 || (iChapt == 17 && Conversions.ToInteger(N) != 2 && Conversions.ToInteger(N) != 6)))
                        availGreen = TimerMaxGreen[intNo, timer];
                    availGreen = availGreen - IntStartUpLostTimeN[intNo, mT] + IntEndUseN[intNo, mT];
                    // Lane capacity plus the extra available green at the group saturation flow.
                    TimerGroupAvailCapacity[intNo, timer, grp] = (laneCapacity + (availGreen - laneGreen) * satFlow / cycle) * lanes;
                    TimerGroupCapacity[intNo, timer, grp] = laneCapacity * lanes;

                    // Without a shared left these are the polygon arrays themselves, not copies.
                    float[] adpDur = dur, sat = serve;
                    if (sharedLeft)
                    {
                        // the sneakers leave in the last tenth of a second of the green
                        int n = dur.Length;
                        // The sneakers become an extra rate over the last step, e.g. 2 sneakers
                        // over 0.1 s adds 20 veh/s. A zero step adds nothing instead of dividing
                        // by zero.
                        float lastStep = Math.Min(0.1f, dur[n - 1]);
                        adpDur = new float[n + 1];
                        sat = new float[n + 1];
                        Array.Copy(dur, adpDur, n);
                        Array.Copy(serve, sat, n);
                        adpDur[n - 1] = dur[n - 1] - lastStep;
                        adpDur[n] = lastStep;
                        sat[n] = serve[n - 1] + (lastStep > 0f ? sneakersPerCycle / lastStep : 0f);
                    }
                    AdpRun(intNo, timer, grp, mT, flowRate, redArrival, greenArrival, adpDur, sat, 0f);
                }
            }
        }

        /*"*************************************************************************
        'Stops and largest queue (ADP) of a protected movement: red (RTOR/red arrivals, after the protected right-turn
        'green of a right-turn group), then the effective green discharging at satFlowRate.
        'Results in TimerGroupUniformStops and TimerGroupUniformQueue of group MvmtIndex.
        '************************************************************************** */
        public void ADP_ProtMvmt(ref object I, ref object J, ref object MvmtIndex, ref object mMvmt, ref object LaneVolume, ref object grnFlowRate, ref object redFlowRate, ref object satFlowRate, ref object effGrn, ref object Que_r)
        {
            int intNo = Conversions.ToInteger(I);
            int timer = Conversions.ToInteger(J);
            int grp = Conversions.ToInteger(MvmtIndex);
            float green = Conversions.ToSingle(effGrn);
            // a right-turn lane group may also be served by a protected right-turn green (ahead of its red)
            float protGreen = grp == 3 ? TimerProtRTEffGreen[intNo, timer] : 0f;
            // Order is protected right-turn green, red, green. For groups other than 3 the first
            // interval has zero length.
            float effRed = CycleLength[intNo] - green - protGreen;
            if (effRed < 0f)
                effRed = 0f;
            float[] dur = { protGreen, effRed, green };
            float[] sat = { TimerProtRTSatFlow[intNo, timer] / 3600f, 0f, Conversions.ToSingle(satFlowRate) / 3600f };
            // redFlowRate is passed as the first rate, and with firstRateToLast it holds until the
            // last interval, the effective green.
            AdpRun(intNo, timer, grp, Conversions.ToInteger(mMvmt), Conversions.ToSingle(LaneVolume), Conversions.ToSingle(redFlowRate), Conversions.ToSingle(grnFlowRate), dur, sat, 0f, true);
        }

        /*"*************************************************************************
        'Stops and largest queue (ADP) of an exclusive right-turn lane with a protected right-turn phase
        '(modes 1-4 of QAP_RightTurnExclLane). The polygon starts at the start of the green effGrn with the queue
        'redQueue; after the green come the red intervals (RTOR arrivals) and the protected right-turn green.
        '************************************************************************** */
        public void ADP_RightTurnExclLane(ref object I, ref object J, ref object mode, ref object LaneVolume, ref object grnFlowRate, ref object redFlowRate, ref object satFlowRate, ref object effGrn, ref object secondGreen, ref object firstGreen, ref object redQueue, ref object residualQueue)
        {
            int intNo = Conversions.ToInteger(I);
            int timer = Conversions.ToInteger(J);
            float cycle = CycleLength[intNo];
            float green = Conversions.ToSingle(effGrn);
            float protGreen = TimerProtRTEffGreen[intNo, timer];
            float protRate = TimerProtRTSatFlow[intNo, timer] / 3600f;
            float red = cycle - green - protGreen;
            if (red < 0f)
                red = 0f;
            float[] dur, sat;
            switch (Conversions.ToInteger(mode))
            {
                case 1:
                    dur = new[] { green, protGreen, red };
                    sat = new[] { Conversions.ToSingle(satFlowRate) / 3600f, protRate, 0f };
                    break;
                case 2:
                case 3:
                    // The red between the two right-turn greens is given by firstGreen and
                    // secondGreen here, not by red.
                    dur = new[] { green, Conversions.ToSingle(firstGreen), protGreen, Conversions.ToSingle(secondGreen) };
                    sat = new[] { Conversions.ToSingle(satFlowRate) / 3600f, 0f, protRate, 0f };
                    break;
                default:
                    dur = new[] { green, red, protGreen };
                    sat = new[] { Conversions.ToSingle(satFlowRate) / 3600f, 0f, protRate };
                    break;
            }
            // green arrivals first, RTOR arrivals in the rest of the cycle
            AdpRun(intNo, timer, 3, TimerPhaseAssign[intNo, timer, 3], Conversions.ToSingle(LaneVolume), Conversions.ToSingle(grnFlowRate), Conversions.ToSingle(redFlowRate), dur, sat, Conversions.ToSingle(redQueue));
        }

        /*"*************************************************************************
        'Stops and largest queue (ADP) of an exclusive left-turn lane with protected-permitted operation.
        'Lead: permitted green (opposing queue service at TimerGdiffSatFlow, then permSatFlow, sneakers at its end),
        'red, then the protected green. Lag: red, permitted green, then the protected green.
        '************************************************************************** */
        public void ADP_ProtPermExcl(ref object I, ref object J, ref object mLeft, ref object PhaseSeq, ref object LaneVolume, ref object arrRateProt, ref object arrRatePerm, ref object permSatFlow, ref object protSatFlow, ref object permServeTime, ref object grn_p, ref object grn_L, ref object initialQueue, ref object queueAfterRed, ref object queueAfterGdiff, ref object queueOverflow)
        {
            int intNo = Conversions.ToInteger(I);
            int timer = Conversions.ToInteger(J);
            int mL = Conversions.ToInteger(mLeft);
            float permGreen = Conversions.ToSingle(grn_p);
            float protGreen = Conversions.ToSingle(grn_L);
            float serve = Conversions.ToSingle(permServeTime);
            float red = CycleLength[intNo] - permGreen - protGreen;
            if (red < 0f)
                red = 0f;
            float gdiffRate = TimerGdiffSatFlow[intNo, timer] / 3600f;
            float permRate = Conversions.ToSingle(permSatFlow) / 3600f;
            float protRate = Conversions.ToSingle(protSatFlow) / 3600f;
            float[] dur, sat;
            if (Conversions.ToString(PhaseSeq) == "Lead")
            {
                float sneak = Sneakers * IntSpillbackFactorN[intNo, mL] * IntMidSegCapFactorN[intNo, mL];
                float lastStep = Math.Min(0.1f, serve);
                // Lead intervals: opposing-queue service, permitted service, then the last step
                // carrying the sneakers, red, and protected green. A serve longer than permGreen
                // gives a negative first duration, which AdpRun counts as 0.
                dur = new[] { permGreen - serve, serve - lastStep, lastStep, red, protGreen };
                sat = new[] { gdiffRate, permRate, permRate + (lastStep > 0f ? sneak / lastStep : 0f), 0f, protRate };
            }
            else
            {
                dur = new[] { red, permGreen - serve, serve, protGreen };
                sat = new[] { 0f, gdiffRate, permRate, protRate };
            }
            // permitted-period arrivals until the protected green, protected arrivals during it
            AdpRun(intNo, timer, 1, mL, Conversions.ToSingle(LaneVolume), Conversions.ToSingle(arrRatePerm), Conversions.ToSingle(arrRateProt), dur, sat, Conversions.ToSingle(initialQueue), true);
        }

        /*"*************************************************************************
        'Distribution of the approach volume of access point AcPtNo among its through lanes: lane 1 (inside),
        'the middle lanes (vol2, sum over NumLanes - 2 lanes) and lane 3 (outside). Left turns without a bay
        'use the inside lane and weigh EquivFactor through vehicles each; right turns without a bay use the
        'outside lane and weigh AcPtRightTurnEquivalency (1 when the left-turn blockage is checked).
        'Through vehicles choose lanes so that the equivalent flows are equal where they can.
        '************************************************************************** */
        public void ComputeAcPtApproachVolumeDist(ref object segNo, ref object AcPtNo, ref object mLeft, ref object mThru, ref object mRight, ref object EquivFactor, ref object IsLeftTurn, ref object Vol1, ref object Vol2, ref object Vol3)
        {
            int seg = Conversions.ToInteger(segNo);
            int acPt = Conversions.ToInteger(AcPtNo);
            int left = Conversions.ToInteger(mLeft);
            int thru = Conversions.ToInteger(mThru);
            int right = Conversions.ToInteger(mRight);
            // Lane counts are stored as floats and rounded here.
            int lanes = (int)Math.Round(AcPtLanesH[seg, acPt, thru]);
            // Turns with a bay of their own do not load the through lanes.
            float vL = AcPtLanesH[seg, acPt, left] == 0 ? AcPtVolumeH[seg, acPt, left] : 0f;
            float vR = AcPtLanesH[seg, acPt, right] == 0 ? AcPtVolumeH[seg, acPt, right] : 0f;
            float vT = AcPtVolumeH[seg, acPt, thru];
            // Equivalents below 1 are raised to 1 so a turning vehicle never weighs less than a
            // through vehicle.
            float eL = Math.Max(1f, Conversions.ToSingle(EquivFactor));
            float eR = Conversions.ToBoolean(IsLeftTurn) ? 1f : Math.Max(1f, AcPtRightTurnEquivalency);

            // With one lane, the inside and outside lanes are the same lane, so Vol1 and Vol3 both
            // carry the total. With no lanes, only Vol1 does.
            if (lanes <= 1)
            {
                Vol1 = vL + vT + vR;
                Vol2 = 0f;
                Vol3 = lanes == 1 ? vL + vT + vR : 0f;
                return;
            }

            // equal equivalent flow per lane; a lane whose turns alone exceed it takes no through vehicles
            float thruLeft = vT;
            float laneL = eL * vL, laneR = eR * vR;
            int freeLanes = lanes;
            // Example: vT 1000, vL 100 at eL 2, vR 50 at eR 1, 3 lanes gives 1250/3 ≈ 416.7
            // equivalent per lane. Then Vol1 ≈ 316.7, Vol3 ≈ 416.7 and Vol2 ≈ 416.7.
            float perLane = (vT + laneL + laneR) / lanes;
            bool insideFull = laneL >= perLane;
            bool outsideFull = laneR >= perLane;
            if (insideFull)
                freeLanes--;
            if (outsideFull)
                freeLanes--;
            // Max(…, 1) avoids a division by zero when both edge lanes are full.
            float shared = (thruLeft + (insideFull ? 0f : laneL) + (outsideFull ? 0f : laneR)) / Math.Max(freeLanes, 1);
            float thru1 = insideFull ? 0f : shared - laneL;
            float thru3 = outsideFull ? 0f : shared - laneR;
            if (freeLanes == 0)
            {
                // two lanes, both taken by turns: the through vehicles split between them
                thru1 = vT / 2f;
                thru3 = vT / 2f;
            }
            // A negative through share means the turns alone exceed the lane's share; it is
            // clamped to 0.
            float v1 = vL + Math.Max(thru1, 0f);
            float v3 = vR + Math.Max(thru3, 0f);
            Vol1 = v1;
            Vol3 = v3;
            // The remainder over the middle lanes; clamped so float rounding with two lanes cannot
            // go negative.
            Vol2 = Math.Max(vL + vT + vR - v1 - v3, 0f);
        }

        // Runs a queue accumulation polygon over the intervals dur (service and arrival rates in veh/s) twice, the
        // second time from the residual queue of the first; que[0..n] receives the queue at each interval boundary and
        // polyDur[0..n-1] the part of each interval in which a queue stands (the whole interval while it grows).
        // Returns the queue service time (to the clearing of the queue in the last service interval).
        private float QapRun(float[] dur, float[] serve, float[] arrive, float[] que, float[] polyDur)
        {
            float serveTime = 0f, start = 0f;
            // The second pass starts from the residual of the first, so a queue that carries over
            // the cycle end shows in the result.
            for (int iter = 1; iter <= 2; iter++)
            {
                que[0] = start;
                for (int s = 0; s < dur.Length; s++)
                {
                    object qStart = que[s], qRate = serve[s] - arrive[s], qDuration = dur[s], qEnd = 0f, qServe = 0f;
                    QueueStatusChange(ref qStart, ref qRate, ref qDuration, ref qEnd, ref qServe);
                    que[s + 1] = Conversions.ToSingle(qEnd);
                    polyDur[s] = Conversions.ToSingle(qServe);
                    // Overwritten at each serving interval, so the result comes from the last one
                    // of the second pass.
                    if (serve[s] > 0f)
                        serveTime = Conversions.ToSingle(qServe);
                }
                start = que[dur.Length];
            }
            return serveTime;
        }

        // Uniform delay (getUniformDelay) of the polygon of QapRun.
        private float QapUniformDelay(int intNo, float flowRate, float capacity, float[] dur, float[] que)
        {
            object[] args = new object[15];
            args[0] = flowRate;
            args[1] = capacity;
            args[2] = que[0];
            // At most 6 intervals reach getUniformDelay; missing ones are padded with zeros and
            // extra ones are dropped.
            for (int s = 0; s < 6; s++)
            {
                args[3 + 2 * s] = s < dur.Length ? dur[s] : 0f;
                args[4 + 2 * s] = s < dur.Length ? que[s + 1] : 0f;
            }
            object intRef = intNo;
            return getUniformDelay(ref intRef, ref args[0], ref args[1], ref args[2], ref args[3], ref args[4], ref args[5], ref args[6], ref args[7], ref args[8], ref args[9], ref args[10], ref args[11], ref args[12], ref args[13], ref args[14]);
        }

        // Calls ADP_Analysis with the intervals dur/sat (up to 6) laid end to end from time 0. Arrivals: firstRate
        // during the first interval and secondRate afterwards (or, with firstRateToLast, firstRate up to the start of
        // the last interval). Stores the stops per vehicle and the largest queue of lane group grp.
        private void AdpRun(int intNo, int timer, int grp, int mvmt, float laneVolume, float firstRate, float secondRate, float[] dur, float[] sat, float startQueue, bool firstRateToLast = false)
        {
            float cycle = CycleLength[intNo];
            float[] t = new float[dur.Length + 1];
            for (int s = 0; s < dur.Length; s++)
                t[s + 1] = Math.Min(cycle, t[s] + Math.Max(dur[s], 0f));
            float split = firstRateToLast ? t[dur.Length - 1] : t[1];
            object argI = intNo, argJ = timer, argMvmt = mvmt, argVolume = laneVolume;
            // the "red" rate of ADP_Analysis runs over [0, split), the "green" rate over [split, C)
            object redRate = firstRate;
            object grnRate = secondRate;
            object redStart = 0f, redEnd = split, g1Start = split, g1End = cycle, g2Start = 0f, g2End = 0f;
            object[] st = new object[18];
            for (int s = 0; s < 6; s++)
            {
                st[3 * s] = s < dur.Length ? sat[s] : 0f;
                st[3 * s + 1] = s < dur.Length ? t[s] : 0f;
                // The last interval is stretched to the cycle end so the whole cycle has a service
                // rate. Intervals beyond 6 are dropped.
                st[3 * s + 2] = s < dur.Length ? (s == dur.Length - 1 ? cycle : t[s + 1]) : 0f;
            }
            object que0 = startQueue, largestQue = 0f, nbrStops = 0f;
            ADP_Analysis(ref argI, ref argJ, ref argMvmt, ref argVolume, ref redRate, ref redStart, ref redEnd, ref grnRate, ref g1Start, ref g1End, ref g2Start, ref g2End,
                ref st[0], ref st[1], ref st[2], ref st[3], ref st[4], ref st[5], ref st[6], ref st[7], ref st[8],
                ref st[9], ref st[10], ref st[11], ref st[12], ref st[13], ref st[14], ref st[15], ref st[16], ref st[17],
                ref que0, ref largestQue, ref nbrStops);
            // Vehicles per cycle, e.g. 600 veh/h at 90 s gives 15. The 0.0001 avoids division by
            // zero at zero volume.
            float L = laneVolume / 3600f * cycle + 0.0001f;
            TimerGroupUniformStops[intNo, timer, grp] = Conversions.ToSingle(nbrStops) / L;
            TimerGroupUniformQueue[intNo, timer, grp] = Conversions.ToSingle(largestQue);
        }
    }
}
