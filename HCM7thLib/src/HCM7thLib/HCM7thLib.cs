using Microsoft.VisualBasic.CompilerServices;

namespace HCM7thLib
{
    public partial class HCM : GlobalConstants
    {
        public void QAP_RightTurnExclLane(ref object CalcMOEs, ref object I, ref object J, ref object N, ref object mRight, ref object effGrn)
        {
            // compLeft indexes PhaseSequenceN directly, while the timer lookups below pass
            // compLeft + 1.
            int compLeft = getComplementaryLeft(ref mRight);
            // Effective red is the cycle minus both discharge intervals. For example, cycle 100,
            // effGrn 30 and protected green 10 give 60 seconds.
            float effRed = Conversions.ToSingle(Operators.SubtractObject(Operators.SubtractObject(CycleLength[Conversions.ToInteger(I)], effGrn), TimerProtRTEffGreen[Conversions.ToInteger(I), Conversions.ToInteger(J)]));
            // Clamped because greens longer than the cycle would otherwise make a negative red
            // duration in the queue chains below.
            if (effRed < 0)
            {
                effRed = 0;
            }
            float flowRate = 0F;
            float firstGreen = 0F;
            float secondGreen = 0F;
            float laneCapacity = 0F;
            float lanes = 0F;
            float satFlow = 0F;
            float rtorRate = 0F;
            float rlorRate = 0F;
            float redOnlyQueue = 0F;
            float greenQueue = 0F;
            float serveTime = 0F;
            float effGreen = 0F;
            float residualQueue = 0F;
            float redQueue = 0F;
            float startQueue = 0F;
            float protQueue = 0F;
            float firstTime = 0F;
            float redTime = 0F;
            float protTime = 0F;
            int mode;
            int timerNo;
            object timerArg;

            // With zero lanes in slot 3 nothing is computed or written, which also avoids the
            // division by lanes on the next lines.
            if (TimerGroupLanes[Conversions.ToInteger(I), Conversions.ToInteger(J), 3] != 0)
            {
                lanes = TimerGroupLanes[Conversions.ToInteger(I), Conversions.ToInteger(J), 3];
                satFlow = TimerGroupSatFlow[Conversions.ToInteger(I), Conversions.ToInteger(J), 3];
                // Volume is spread evenly, so every rate and queue below is per lane.
                flowRate = TimerGroupVolume[Conversions.ToInteger(I), Conversions.ToInteger(J), 3] / lanes;
                // Capacity counts both discharge intervals. For example, effGrn 30 at 1600 veh/h
                // plus 10 protected seconds at 1500 veh/h over a 100 s cycle gives (48000 + 15000)
                // / 100 = 630 veh/h per lane.
                laneCapacity = Conversions.ToSingle(Operators.DivideObject(Operators.AddObject(Operators.MultiplyObject(effGrn, satFlow), TimerProtRTEffGreen[Conversions.ToInteger(I), Conversions.ToInteger(J)] * TimerProtRTSatFlow[Conversions.ToInteger(I), Conversions.ToInteger(J)]), CycleLength[Conversions.ToInteger(I)]));
                IntCapacityN[Conversions.ToInteger(I), Conversions.ToInteger(mRight)] = laneCapacity * lanes;                                                                                                                                                                                                   // Int lane group capacity
                // Capping demand at capacity keeps the arrival rates below from exceeding what the
                // intervals can discharge over a cycle.
                if (flowRate > laneCapacity)  // Check oversaturated
                {
                    flowRate = laneCapacity;
                }               // bound the flow rate
                if (effRed + TimerProtRTEffGreen[Conversions.ToInteger(I), Conversions.ToInteger(J)] > 0)                  // c_i  Int RTOR potential
                {
                    // Arrivals not on green are packed into red plus protected time, in vehicles
                    // per second. For example, 0.4 on green, 600 veh/h, cycle 100, red 60 and
                    // protected 10 give 0.6 × 600 / 3600 × 100 / 70 ≈ 0.143 veh/s.
                    rtorRate = (1 - IntPortionOnGreenN[Conversions.ToInteger(I), Conversions.ToInteger(mRight)]) * flowRate / 3600 * CycleLength[Conversions.ToInteger(I)] / (effRed + TimerProtRTEffGreen[Conversions.ToInteger(I), Conversions.ToInteger(J)]);                // c_i  Int RTOR potential
                }
                else
                {
                    rtorRate = 0;
                }
                if (Conversions.ToBoolean(Operators.ConditionalCompareObjectGreater(effGrn, 0, false)))
                {
                    // Arrivals on green are packed into effGrn. With the same numbers and effGrn
                    // 30: 0.4 × 600 / 3600 × 100 / 30 ≈ 0.222 veh/s. The guard above keeps effGrn
                    // of zero or less from being a divisor.
                    rlorRate = Conversions.ToSingle(Operators.DivideObject(IntPortionOnGreenN[Conversions.ToInteger(I), Conversions.ToInteger(mRight)] * flowRate / 3600 * CycleLength[Conversions.ToInteger(I)], effGrn));
                }
                else
                {
                    rlorRate = 0;
                }                                                                                            // a_i  Int RLOR potential (no via queue)
                // The operator & binds tighter than |, so this reads (N-1 Lead and left Lead) or
                // (N-1 empty and left Lead). The later branches follow the same pattern. Any
                // pairing not matched by branches 1 to 4 falls to mode 5.
                if (Operators.CompareString(PhaseSequenceN[Conversions.ToInteger(I), Conversions.ToInteger(Operators.SubtractObject(N, 1))], "Lead", false) == 0 & Operators.CompareString(PhaseSequenceN[Conversions.ToInteger(I), compLeft], "Lead", false) == 0 | Operators.CompareString(PhaseSequenceN[Conversions.ToInteger(I), Conversions.ToInteger(Operators.SubtractObject(N, 1))], "", false) == 0 & Operators.CompareString(PhaseSequenceN[Conversions.ToInteger(I), compLeft], "Lead", false) == 0)
                {
                    mode = 1;
                    residualQueue = 0;
                    // The chain is run twice so the queue left at the end of green on the first
                    // pass becomes the starting queue of the second. Only the second pass's
                    // results survive.
                    for (int iter = 1; iter <= 2; iter++)
                    {
                        // Each rate passed to ChangeQueue is a discharge rate minus an arrival
                        // rate, in vehicles per second. Here the protected saturation flow is
                        // reduced by the RTOR arrivals.
                        ChangeQueue(residualQueue, TimerProtRTSatFlow[Conversions.ToInteger(I), Conversions.ToInteger(J)] / 3600f - rtorRate, TimerProtRTEffGreen[Conversions.ToInteger(I), Conversions.ToInteger(J)], ref protQueue, ref protTime);
                        // Red has zero discharge, so only the arrival rate, negated, is passed.
                        ChangeQueue(protQueue, 0d - rtorRate, effRed, ref redQueue, ref redTime);
                        // Green discharges at the slot's saturation flow against the on-green
                        // arrival rate. Its time output is what gets stored as both serve and
                        // clear time.
                        ChangeQueue(redQueue, satFlow / 3600f - rlorRate, effGrn, ref greenQueue, ref serveTime);
                        TimerQueServeTime[Conversions.ToInteger(I), Conversions.ToInteger(J), 3] = serveTime;
                        TimerQueClearTime[Conversions.ToInteger(I), Conversions.ToInteger(J), 3] = serveTime;
                        // A non-positive end queue leaves the carried-over value unchanged, so the
                        // second pass then starts from the first pass's value (0 on the first
                        // pass).
                        if (greenQueue > 0)
                        {
                            residualQueue = greenQueue;
                        }
                    }
                }
                else if (Operators.CompareString(PhaseSequenceN[Conversions.ToInteger(I), Conversions.ToInteger(Operators.SubtractObject(N, 1))], "Lead", false) == 0 & Operators.CompareString(PhaseSequenceN[Conversions.ToInteger(I), compLeft], "Lag", false) == 0)
                {
                    // Mode 2: phase N-1 leads and the complementary left lags. The protected
                    // interval sits between two no-discharge intervals taken from the other
                    // phases' timers.
                    mode = 2;
                    timerArg = compLeft + 1;
                    timerNo = getTimerNo(ref I, ref timerArg);
                    // Each no-discharge interval is a timer's duration plus start-up lost time
                    // minus end use. For example, a 20 s timer with 2 s lost and 2 s end use gives
                    // 20 s.
                    firstGreen = TimerDuration[Conversions.ToInteger(I), timerNo] + IntStartUpLostTimeN[Conversions.ToInteger(I), Conversions.ToInteger(mRight)] - IntEndUseN[Conversions.ToInteger(I), Conversions.ToInteger(mRight)];
                    timerArg = Operators.SubtractObject(N, 1);
                    timerNo = getTimerNo(ref I, ref timerArg);
                    secondGreen = TimerDuration[Conversions.ToInteger(I), timerNo] + IntStartUpLostTimeN[Conversions.ToInteger(I), Conversions.ToInteger(mRight)] - IntEndUseN[Conversions.ToInteger(I), Conversions.ToInteger(mRight)];
                    startQueue = 0;
                    // Same two-pass scheme as mode 1, but it starts at startQueue. Here
                    // residualQueue is the queue after the first no-discharge interval, not the
                    // carried-over value.
                    for (int iter = 1; iter <= 2; iter++)
                    {
                        ChangeQueue(startQueue, 0d - rtorRate, firstGreen, ref residualQueue, ref firstTime);
                        ChangeQueue(residualQueue, TimerProtRTSatFlow[Conversions.ToInteger(I), Conversions.ToInteger(J)] / 3600f - rtorRate, TimerProtRTEffGreen[Conversions.ToInteger(I), Conversions.ToInteger(J)], ref protQueue, ref protTime);
                        ChangeQueue(protQueue, 0d - rtorRate, secondGreen, ref redQueue, ref redTime);
                        ChangeQueue(redQueue, satFlow / 3600f - rlorRate, effGrn, ref greenQueue, ref serveTime);
                        TimerQueServeTime[Conversions.ToInteger(I), Conversions.ToInteger(J), 3] = serveTime;
                        TimerQueClearTime[Conversions.ToInteger(I), Conversions.ToInteger(J), 3] = serveTime;
                        if (greenQueue > 0)
                        {
                            startQueue = greenQueue;
                        }
                    }
                }
                else if (Operators.CompareString(PhaseSequenceN[Conversions.ToInteger(I), Conversions.ToInteger(Operators.SubtractObject(N, 1))], "Lag", false) == 0 & Operators.CompareString(PhaseSequenceN[Conversions.ToInteger(I), compLeft], "Lead", false) == 0)
                {
                    // Mode 3 mirrors mode 2 with the two timers swapped. The interval from phase
                    // N-1 comes first and the left's interval comes second.
                    mode = 3;
                    timerArg = compLeft + 1;
                    timerNo = getTimerNo(ref I, ref timerArg);
                    secondGreen = TimerDuration[Conversions.ToInteger(I), timerNo] + IntStartUpLostTimeN[Conversions.ToInteger(I), Conversions.ToInteger(mRight)] - IntEndUseN[Conversions.ToInteger(I), Conversions.ToInteger(mRight)];
                    timerArg = Operators.SubtractObject(N, 1);
                    timerNo = getTimerNo(ref I, ref timerArg);
                    firstGreen = TimerDuration[Conversions.ToInteger(I), timerNo] + IntStartUpLostTimeN[Conversions.ToInteger(I), Conversions.ToInteger(mRight)] - IntEndUseN[Conversions.ToInteger(I), Conversions.ToInteger(mRight)];
                    startQueue = 0;
                    for (int iter = 1; iter <= 2; iter++)
                    {
                        ChangeQueue(startQueue, 0d - rtorRate, firstGreen, ref residualQueue, ref firstTime);
                        ChangeQueue(residualQueue, TimerProtRTSatFlow[Conversions.ToInteger(I), Conversions.ToInteger(J)] / 3600f - rtorRate, TimerProtRTEffGreen[Conversions.ToInteger(I), Conversions.ToInteger(J)], ref protQueue, ref protTime);
                        ChangeQueue(protQueue, 0d - rtorRate, secondGreen, ref redQueue, ref redTime);
                        ChangeQueue(redQueue, satFlow / 3600f - rlorRate, effGrn, ref greenQueue, ref serveTime);
                        TimerQueServeTime[Conversions.ToInteger(I), Conversions.ToInteger(J), 3] = serveTime;
                        TimerQueClearTime[Conversions.ToInteger(I), Conversions.ToInteger(J), 3] = serveTime;
                        if (greenQueue > 0)
                        {
                            startQueue = greenQueue;
                        }
                    }
                }
                else if (Operators.CompareString(PhaseSequenceN[Conversions.ToInteger(I), Conversions.ToInteger(Operators.SubtractObject(N, 1))], "Lag", false) == 0 & Operators.CompareString(PhaseSequenceN[Conversions.ToInteger(I), compLeft], "Lag", false) == 0 | Operators.CompareString(PhaseSequenceN[Conversions.ToInteger(I), Conversions.ToInteger(Operators.SubtractObject(N, 1))], "", false) == 0 & Operators.CompareString(PhaseSequenceN[Conversions.ToInteger(I), compLeft], "Lag", false) == 0)
                {
                    // Mode 4: both lag. Red comes first, then the protected interval, then green.
                    mode = 4;
                    startQueue = 0;
                    for (int iter = 1; iter <= 2; iter++)
                    {
                        ChangeQueue(startQueue, 0d - rtorRate, effRed, ref residualQueue, ref firstTime);
                        // The queue after the protected interval lands in redQueue/redTime, which
                        // is the slot the delay arguments for this mode read as the pre-green
                        // state.
                        ChangeQueue(residualQueue, TimerProtRTSatFlow[Conversions.ToInteger(I), Conversions.ToInteger(J)] / 3600f - rtorRate, TimerProtRTEffGreen[Conversions.ToInteger(I), Conversions.ToInteger(J)], ref redQueue, ref redTime);
                        ChangeQueue(redQueue, satFlow / 3600f - rlorRate, effGrn, ref greenQueue, ref serveTime);
                        TimerQueServeTime[Conversions.ToInteger(I), Conversions.ToInteger(J), 3] = serveTime;
                        TimerQueClearTime[Conversions.ToInteger(I), Conversions.ToInteger(J), 3] = serveTime;
                        if (greenQueue > 0)
                        {
                            startQueue = greenQueue;
                        }
                    }
                }
                else
                {
                    // Mode 5 has no protected interval in its chain and no second pass. Red from
                    // an empty queue feeds green, and serveTime from the red call is overwritten
                    // by the green call.
                    mode = 5;
                    ChangeQueue(0d, 0d - rtorRate, effRed, ref redOnlyQueue, ref serveTime);
                    ChangeQueue(redOnlyQueue, satFlow / 3600f - rlorRate, effGrn, ref greenQueue, ref serveTime);
                    TimerQueServeTime[Conversions.ToInteger(I), Conversions.ToInteger(J), 3] = serveTime;
                    TimerQueClearTime[Conversions.ToInteger(I), Conversions.ToInteger(J), 3] = serveTime;
                }
                // Without CalcMOEs the method ends after storing serve and clear times and
                // IntCapacityN.
                if (Conversions.ToBoolean(CalcMOEs))
                {
                    switch (mode)
                    {
                        case 1:
                            {
                                // getUniformDelay always takes 15 values, and unused trailing
                                // slots are padded with 0. The sequence is flow, capacity, then
                                // the queue and time states in interval order.
                                object[] args = { flowRate, laneCapacity, residualQueue, protTime, protQueue, redTime, redQueue, serveTime, residualQueue, 0d, 0d, 0d, 0d, 0d, 0d };
                                TimerGroupUniformDelay[Conversions.ToInteger(I), Conversions.ToInteger(J), 3] = UniformDelay(ref I, args);
                                // Values the callee wrote into the array are copied back.
                                // residualQueue is read from both args[8] and args[2]; the args[2]
                                // read comes last and decides it.
                                residualQueue = Conversions.ToSingle(args[8]);
                                serveTime = Conversions.ToSingle(args[7]);
                                redQueue = Conversions.ToSingle(args[6]);
                                redTime = Conversions.ToSingle(args[5]);
                                protQueue = Conversions.ToSingle(args[4]);
                                protTime = Conversions.ToSingle(args[3]);
                                residualQueue = Conversions.ToSingle(args[2]);
                                laneCapacity = Conversions.ToSingle(args[1]);
                                flowRate = Conversions.ToSingle(args[0]);
                                break;
                            }

                        // Modes 2 and 3 share one argument layout because their chains produce the
                        // same variables in the same order. Only which timer fed firstGreen and
                        // secondGreen differs.
                        case 2:
                        case 3:
                            {
                                object[] args = { flowRate, laneCapacity, startQueue, firstTime, residualQueue, protTime, protQueue, redTime, redQueue, serveTime, startQueue, 0d, 0d, 0d, 0d };
                                TimerGroupUniformDelay[Conversions.ToInteger(I), Conversions.ToInteger(J), 3] = UniformDelay(ref I, args);
                                startQueue = Conversions.ToSingle(args[10]);
                                serveTime = Conversions.ToSingle(args[9]);
                                redQueue = Conversions.ToSingle(args[8]);
                                redTime = Conversions.ToSingle(args[7]);
                                protQueue = Conversions.ToSingle(args[6]);
                                protTime = Conversions.ToSingle(args[5]);
                                residualQueue = Conversions.ToSingle(args[4]);
                                firstTime = Conversions.ToSingle(args[3]);
                                startQueue = Conversions.ToSingle(args[2]);
                                laneCapacity = Conversions.ToSingle(args[1]);
                                flowRate = Conversions.ToSingle(args[0]);
                                break;
                            }

                        case 4:
                            {
                                object[] args = { flowRate, laneCapacity, startQueue, firstTime, residualQueue, redTime, redQueue, serveTime, startQueue, 0d, 0d, 0d, 0d, 0d, 0d };
                                TimerGroupUniformDelay[Conversions.ToInteger(I), Conversions.ToInteger(J), 3] = UniformDelay(ref I, args);
                                startQueue = Conversions.ToSingle(args[8]);
                                serveTime = Conversions.ToSingle(args[7]);
                                redQueue = Conversions.ToSingle(args[6]);
                                redTime = Conversions.ToSingle(args[5]);
                                residualQueue = Conversions.ToSingle(args[4]);
                                firstTime = Conversions.ToSingle(args[3]);
                                startQueue = Conversions.ToSingle(args[2]);
                                laneCapacity = Conversions.ToSingle(args[1]);
                                flowRate = Conversions.ToSingle(args[0]);
                                break;
                            }

                        default:
                            {
                                // Mode 5 passes a zero start queue, effective red with its end
                                // queue, then the green serve time.
                                object[] args = { flowRate, laneCapacity, 0d, effRed, redOnlyQueue, serveTime, 0d, 0d, 0d, 0d, 0d, 0d, 0d, 0d, 0d };
                                TimerGroupUniformDelay[Conversions.ToInteger(I), Conversions.ToInteger(J), 3] = UniformDelay(ref I, args);
                                serveTime = Conversions.ToSingle(args[5]);
                                redOnlyQueue = Conversions.ToSingle(args[4]);
                                effRed = Conversions.ToSingle(args[3]);
                                laneCapacity = Conversions.ToSingle(args[1]);
                                flowRate = Conversions.ToSingle(args[0]);
                                break;
                            }
                    }
                    // This green is rebuilt from the timer itself, independent of the effGrn
                    // argument used for laneCapacity.
                    effGreen = TimerDuration[Conversions.ToInteger(I), Conversions.ToInteger(J)] - TimerIntergreen[Conversions.ToInteger(I), Conversions.ToInteger(J)];
                    // Max green replaces duration minus intergreen only when it is larger, and
                    // only for iChapt 18, or for iChapt 17 outside N = 2 and N = 6. For example,
                    // 40 − 5 = 35 becomes 45 when max green is 45 under chapter 18.
                    if (Conversions.ToBoolean(Operators.AndObject(TimerMaxGreen[Conversions.ToInteger(I), Conversions.ToInteger(J)] > effGreen, Operators.OrObject(iChapt == 18, Operators.AndObject(Operators.AndObject(iChapt == 17, Operators.CompareObjectNotEqual(N, 2, false)), Operators.CompareObjectNotEqual(N, 6, false))))))
                    {
                        effGreen = TimerMaxGreen[Conversions.ToInteger(I), Conversions.ToInteger(J)];
                    }
                    // Converts to effective green, the reverse of the interval adjustment above.
                    // With 2 s lost and 2 s end use, 45 stays 45.
                    effGreen = effGreen - IntStartUpLostTimeN[Conversions.ToInteger(I), Conversions.ToInteger(mRight)] + IntEndUseN[Conversions.ToInteger(I), Conversions.ToInteger(mRight)];                                                                                                                                                                                         // effective g
                    // Available capacity uses this rebuilt green for the whole slot.
                    // TimerGroupCapacity on the next line uses laneCapacity from effGrn, so the
                    // two can differ.
                    TimerGroupAvailCapacity[Conversions.ToInteger(I), Conversions.ToInteger(J), 3] = (effGreen * TimerGroupSatFlow[Conversions.ToInteger(I), Conversions.ToInteger(J), 3] + TimerProtRTEffGreen[Conversions.ToInteger(I), Conversions.ToInteger(J)] * TimerProtRTSatFlow[Conversions.ToInteger(I), Conversions.ToInteger(J)]) / CycleLength[Conversions.ToInteger(I)] * lanes;
                    TimerGroupCapacity[Conversions.ToInteger(I), Conversions.ToInteger(J), 3] = laneCapacity * lanes;
                    // Modes 1 to 4 all include the protected interval and go to
                    // ADP_RightTurnExclLane. The return keeps ADP_ProtMvmt for mode 5 only.
                    if (mode == 1 | mode == 2 | mode == 3 | mode == 4)
                    {
                        object timerArgI = I;
                        object groupArg = J;
                        object modeArg = mode;
                        object flowArg = flowRate;
                        object rlorArg = rlorRate;
                        object rtorArg = rtorRate;
                        object satFlowArg = satFlow;
                        object greenArg = effGrn;
                        object secondGreenArg = secondGreen;
                        object firstGreenArg = firstGreen;
                        object redQueueArg = redQueue;
                        object residualArg = residualQueue;
                        ADP_RightTurnExclLane(ref timerArgI, ref groupArg, ref modeArg, ref flowArg, ref rlorArg, ref rtorArg, ref satFlowArg, ref greenArg, ref secondGreenArg, ref firstGreenArg, ref redQueueArg, ref residualArg);
                        return;
                    }
                    // Mode 5 hands over lane slot 3, the movement and the red-only queue.
                    object protTimerArg = I;
                    object protGroupArg = J;
                    object laneArg = 3;
                    object movementArg = mRight;
                    object protFlowArg = flowRate;
                    object protRlorArg = rlorRate;
                    object protRtorArg = rtorRate;
                    object protSatFlowArg = satFlow;
                    object protGreenArg = effGrn;
                    object protQueueArg = redOnlyQueue;
                    ADP_ProtMvmt(ref protTimerArg, ref protGroupArg, ref laneArg, ref movementArg, ref protFlowArg, ref protRlorArg, ref protRtorArg, ref protSatFlowArg, ref protGreenArg, ref protQueueArg);
                }
            }

            // Adapts float locals to QueueStatusChange's object-by-ref signature. Only the end
            // queue and time are written back; any callee change to the three inputs is discarded.
            void ChangeQueue(object fromQueue, object changeRate, object duration, ref float toQueue, ref float toTime)
            {
                // Boxing the current outputs first means QueueStatusChange starts from the
                // previous values of toQueue and toTime.
                object queueValue = toQueue;
                object timeValue = toTime;
                QueueStatusChange(ref fromQueue, ref changeRate, ref duration, ref queueValue, ref timeValue);
                toTime = Conversions.ToSingle(timeValue);
                toQueue = Conversions.ToSingle(queueValue);
            }

            // Passes each array element by ref, so values getUniformDelay writes land in args,
            // where the switch cases read them back.
            float UniformDelay(ref object timer, object[] args)
            {
                return getUniformDelay(ref timer, ref args[0], ref args[1], ref args[2], ref args[3], ref args[4], ref args[5], ref args[6], ref args[7], ref args[8], ref args[9], ref args[10], ref args[11], ref args[12], ref args[13], ref args[14]);
            }
        }
    }
}
