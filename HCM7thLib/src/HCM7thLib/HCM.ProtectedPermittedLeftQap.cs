using System;

namespace HCM7thLib
{
    public partial class HCM : GlobalConstants
    {
        /// <summary>
        /// Writes IntCapacityN for movement mLeft of intersection I. For a Lead or Lag sequence it
        /// also writes the queue serve and clear times of timer J, plus the delay and capacity
        /// results when CalcMOEs is true. grn_L is the green paired with the protected saturation
        /// flow, and grn_p is the green paired with the permitted flows.
        /// </summary>
        public void QAP_ProtPermExclLane(ref object CalcMOEs, ref object I, ref object J, ref object N, ref object mLeft, ref object grn_p, ref object grn_L)
        {
            int iter = 0;
            float permSatFlow = 0.0f, lanes = 0.0f, protSatFlow = 0.0f, redTime = 0.0f, laneVolume = 0.0f, permCapacity = 0.0f, laneCapacity = 0.0f;
            float arrRatePerm = 0.0f, arrRateProt = 0.0f, permServeTime = 0.0f, queueAfterGdiff = 0.0f, queueAfterPerm = 0.0f, queueOverflow = 0.0f;
            float queueAfterRed = 0.0f, initialQueue = 0.0f, queueAfterProt = 0.0f, serveTime = 0.0f, gdiffServeTime = 0.0f, permQueServeTime = 0.0f;
            float effGreen = 0.0f, netRate = 0.0f;
            // Boxed holders reused for every QueueStatusChange call, which takes and returns all
            // five values through object ref parameters.
            object qStart, qRate, qDuration, qEnd, qServe;
            // Product of Sneakers and this movement's spillback and mid-segment factors. It enters
            // the permitted capacity as capFactor * 3600 added per cycle.
            float capFactor = Sneakers * IntSpillbackFactorN[Convert.ToInt32(I), Convert.ToInt32(mLeft)] * IntMidSegCapFactorN[Convert.ToInt32(I), Convert.ToInt32(mLeft)];
            // With zero or negative lanes nothing is written, and the per-lane volume division
            // below never runs with a zero divisor.
            if (IntLanesN[Convert.ToInt32(I), Convert.ToInt32(mLeft)] > 0)
            {
                // Red is whatever the cycle leaves after both greens, floored at zero. For
                // example, C = 100, grn_L = 15 and grn_p = 30 give 55 s of red.
                redTime = Convert.ToSingle(CycleLength[Convert.ToInt32(I)] - Convert.ToDouble(grn_L) - Convert.ToDouble(grn_p));
                if (redTime < 0.0f)
                    redTime = 0.0f;
                permServeTime = TimerPermServeTime[Convert.ToInt32(I), Convert.ToInt32(J)];
                // Capping at grn_p keeps the gdiff interval, grn_p - permServeTime, from going
                // negative whenever grn_p is not negative.
                if (Convert.ToDouble(permServeTime) > Convert.ToDouble(grn_p))
                    permServeTime = Convert.ToSingle(grn_p);
                lanes = IntLanesN[Convert.ToInt32(I), Convert.ToInt32(mLeft)];
                protSatFlow = TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 1];
                laneVolume = TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 1] / lanes;
                permSatFlow = TimerPermSatFlow[Convert.ToInt32(I), Convert.ToInt32(J)];
                // Per-lane permitted capacity in veh/h. The gdiff part of permitted green runs at
                // the gdiff flow and the rest at the permitted flow. For example, with grn_p 30,
                // permServeTime 20, flows 1800 and 600, C 100 and capFactor 1: (10*1800 + 20*600 +
                // 3600)/100 = 336.
                permCapacity = Convert.ToSingle(((Convert.ToDouble(grn_p) - permServeTime) * TimerGdiffSatFlow[Convert.ToInt32(I), Convert.ToInt32(J)] + permServeTime * permSatFlow + capFactor * 3600f) / CycleLength[Convert.ToInt32(I)]);
                // Adds the protected share. Continuing the example with grn_L 15 and protected
                // flow 1700: 336 + 0.15*1700 = 591 veh/h per lane.
                laneCapacity = Convert.ToSingle(permCapacity + (Convert.ToDouble(grn_L) / CycleLength[Convert.ToInt32(I)]) * protSatFlow);
                // Stored before the volume cap, so it is the full lane capacity times the lane
                // count.
                IntCapacityN[Convert.ToInt32(I), Convert.ToInt32(mLeft)] = laneCapacity * lanes;
                // Both arrival rates below use this capped volume, so a lane's arrivals per cycle
                // never exceed its capacity per cycle.
                if (laneVolume > laneCapacity)
                    laneVolume = laneCapacity;
                // Arrivals not on protected green are spread over red plus permitted green, in
                // veh/s. For example, 360 veh/h with a portion on green of 0.25 and C 100 gives
                // 0.75*0.1*100/85 ≈ 0.088 veh/s.
                if (redTime + Convert.ToDouble(grn_p) > 0.0)
                    arrRatePerm = Convert.ToSingle((1.0f - IntPortionOnGreenN[Convert.ToInt32(I), Convert.ToInt32(mLeft)]) * laneVolume / 3600f * CycleLength[Convert.ToInt32(I)] / (redTime + Convert.ToDouble(grn_p)));
                else
                    arrRatePerm = 0.0f;
                // The portion on green arrives during grn_L: 0.25*0.1*100/15 ≈ 0.167 veh/s in the
                // example. A zero grn_L yields a zero rate instead of a division by zero.
                if (Convert.ToDouble(grn_L) > 0.0)
                    arrRateProt = Convert.ToSingle(IntPortionOnGreenN[Convert.ToInt32(I), Convert.ToInt32(mLeft)] * laneVolume / 3600f * CycleLength[Convert.ToInt32(I)] / Convert.ToDouble(grn_L));
                else
                    arrRateProt = 0.0f;
                // effGreen feeds only TimerGroupAvailCapacity. It starts as the timer duration
                // minus its intergreen.
                effGreen = TimerDuration[Convert.ToInt32(I), Convert.ToInt32(J)] - TimerIntergreen[Convert.ToInt32(I), Convert.ToInt32(J)];
                // Max green replaces it only when larger and when iChapt is 18, or iChapt is 17
                // with N neither 2 nor 6. The non-short-circuit operators evaluate every term.
                if ((TimerMaxGreen[Convert.ToInt32(I), Convert.ToInt32(J)] > effGreen) & ((iChapt == 18) | ((iChapt == 17) & (Convert.ToDouble(N) != 2.0) & (Convert.ToDouble(N) != 6.0))))
                    effGreen = TimerMaxGreen[Convert.ToInt32(I), Convert.ToInt32(J)];
                // Start-up lost time is taken off and end use is added.
                effGreen = effGreen - IntStartUpLostTimeN[Convert.ToInt32(I), Convert.ToInt32(mLeft)] + IntEndUseN[Convert.ToInt32(I), Convert.ToInt32(mLeft)];
                // Only "Lead" and "Lag" run the queue walk. Any other sequence string leaves
                // IntCapacityN as the only output.
                if (PhaseSequenceN[Convert.ToInt32(I), Convert.ToInt32(N)] == "Lead")
                {
                    initialQueue = 0.0f;
                    // Two passes: the first starts from an empty queue, and the second can start
                    // from the residual left after protected green in the first.
                    for (iter = 1; iter <= 2; iter += 1)
                    {
                        // Net rate is discharge minus arrivals in veh/s, so a positive rate clears
                        // the queue. This interval is the gdiff part of permitted green.
                        netRate = TimerGdiffSatFlow[Convert.ToInt32(I), Convert.ToInt32(J)] / 3600f - arrRatePerm;
                        qStart = initialQueue;
                        qRate = netRate;
                        qDuration = Convert.ToDouble(grn_p) - permServeTime;
                        qEnd = queueAfterGdiff;
                        qServe = serveTime;
                        // serveTime is threaded through every call, so each call receives the
                        // serve time returned by the one before.
                        QueueStatusChange(ref qStart, ref qRate, ref qDuration, ref qEnd, ref qServe);
                        serveTime = Convert.ToSingle(qServe);
                        queueAfterGdiff = Convert.ToSingle(qEnd);
                        // The serve time at the end of the gdiff interval is kept for
                        // getUniformDelay.
                        gdiffServeTime = serveTime;
                        // Permitted-serve interval, lasting permServeTime and starting from the
                        // queue left after gdiff.
                        netRate = permSatFlow / 3600f - arrRatePerm;
                        qStart = queueAfterGdiff;
                        qRate = netRate;
                        qDuration = permServeTime;
                        qEnd = queueAfterPerm;
                        qServe = serveTime;
                        QueueStatusChange(ref qStart, ref qRate, ref qDuration, ref qEnd, ref qServe);
                        serveTime = Convert.ToSingle(qServe);
                        queueAfterPerm = Convert.ToSingle(qEnd);
                        TimerPermQueServeTime[Convert.ToInt32(I), Convert.ToInt32(J)] = serveTime;
                        permQueServeTime = serveTime;
                        // Red starts from this overflow, not from queueAfterPerm. It is the
                        // arrivals over permitted green minus the permitted capacity per cycle,
                        // floored at zero. In the example, 0.088*30 ≈ 2.6 minus 336/36 ≈ 9.3 gives
                        // 0.
                        queueOverflow = Convert.ToSingle(arrRatePerm * Convert.ToDouble(grn_p) - permCapacity / 3600f * CycleLength[Convert.ToInt32(I)]);
                        if (queueOverflow < 0.0f)
                            queueOverflow = 0.0f;
                        qStart = queueOverflow;
                        // Red has no discharge, so the rate is the negative of the arrivals alone.
                        qRate = 0.0d - arrRatePerm;
                        qDuration = redTime;
                        qEnd = queueAfterRed;
                        qServe = serveTime;
                        QueueStatusChange(ref qStart, ref qRate, ref qDuration, ref qEnd, ref qServe);
                        serveTime = Convert.ToSingle(qServe);
                        queueAfterRed = Convert.ToSingle(qEnd);
                        // Protected interval at the protected saturation flow, starting from the
                        // queue left after red.
                        netRate = protSatFlow / 3600f - arrRateProt;
                        qStart = queueAfterRed;
                        qRate = netRate;
                        qDuration = grn_L;
                        qEnd = queueAfterProt;
                        qServe = serveTime;
                        QueueStatusChange(ref qStart, ref qRate, ref qDuration, ref qEnd, ref qServe);
                        serveTime = Convert.ToSingle(qServe);
                        queueAfterProt = Convert.ToSingle(qEnd);
                        // The same final serve time goes into both the serve and the clear slot.
                        TimerQueServeTime[Convert.ToInt32(I), Convert.ToInt32(J), 1] = serveTime;
                        TimerQueClearTime[Convert.ToInt32(I), Convert.ToInt32(J), 1] = serveTime;
                        // If nothing is left after protected green, initialQueue stays zero and
                        // the second pass repeats the first.
                        if (queueAfterProt > 0.0f)
                            initialQueue = queueAfterProt;
                    }

                    // The queue polygon is fixed by now; the calls below only report on it.
                    if (Convert.ToBoolean(CalcMOEs))
                    {
                        int delayI = Convert.ToInt32(I);
                        int delayJ = Convert.ToInt32(J);
                        // Boxed for ref passing. The order follows the Lead intervals: gdiff,
                        // permitted serve, overflow, red, then final serve time. The unused slots
                        // are zero.
                        object delayArg1 = laneVolume;
                        object delayArg2 = laneCapacity;
                        object delayArg3 = initialQueue;
                        object delayArg4 = gdiffServeTime;
                        object delayArg5 = queueAfterGdiff;
                        object delayArg6 = permQueServeTime;
                        object delayArg7 = queueAfterPerm;
                        object delayArg8 = 0.0d;
                        object delayArg9 = queueOverflow;
                        object delayArg10 = redTime;
                        object delayArg11 = queueAfterRed;
                        object delayArg12 = serveTime;
                        object delayArg13 = initialQueue;
                        object delayArg14 = 0.0d;
                        object delayArg15 = 0.0d;
                        float uniformDelay = getUniformDelay(ref I, ref delayArg1, ref delayArg2, ref delayArg3, ref delayArg4, ref delayArg5, ref delayArg6, ref delayArg7, ref delayArg8, ref delayArg9, ref delayArg10, ref delayArg11, ref delayArg12, ref delayArg13, ref delayArg14, ref delayArg15);
                        // initialQueue is read back from both delayArg13 and delayArg3. The later
                        // read, from delayArg3, is the value that stays.
                        initialQueue = Convert.ToSingle(delayArg13);
                        serveTime = Convert.ToSingle(delayArg12);
                        queueAfterRed = Convert.ToSingle(delayArg11);
                        redTime = Convert.ToSingle(delayArg10);
                        queueOverflow = Convert.ToSingle(delayArg9);
                        queueAfterPerm = Convert.ToSingle(delayArg7);
                        permQueServeTime = Convert.ToSingle(delayArg6);
                        queueAfterGdiff = Convert.ToSingle(delayArg5);
                        gdiffServeTime = Convert.ToSingle(delayArg4);
                        initialQueue = Convert.ToSingle(delayArg3);
                        laneCapacity = Convert.ToSingle(delayArg2);
                        laneVolume = Convert.ToSingle(delayArg1);
                        TimerGroupUniformDelay[delayI, delayJ, 1] = uniformDelay;
                        // Per lane, effGreen at the group saturation flow plus the permitted
                        // capacity. For example, 12 s at 1700 over C 100 is 204, and 204 + 336 =
                        // 540 veh/h per lane, then times lanes.
                        TimerGroupAvailCapacity[Convert.ToInt32(I), Convert.ToInt32(J), 1] = (effGreen * TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 1] / CycleLength[Convert.ToInt32(I)] + permCapacity) * lanes;
                        // laneCapacity here is the value read back from getUniformDelay.
                        TimerGroupCapacity[Convert.ToInt32(I), Convert.ToInt32(J), 1] = laneCapacity * lanes;
                        {
                            // grn_p and grn_L are passed straight through by ref, so
                            // ADP_ProtPermExcl can change the caller's green times.
                            object adpI = I;
                            object adpJ = J;
                            object adpLeft = mLeft;
                            // Tells ADP_ProtPermExcl which interval order produced the queues
                            // passed with it.
                            object adpPhase = "Lead";
                            object adpVolume = laneVolume;
                            object adpArrProt = arrRateProt;
                            object adpArrPerm = arrRatePerm;
                            object adpPermSat = permSatFlow;
                            object adpProtSat = protSatFlow;
                            object adpPermServe = permServeTime;
                            object adpInitQueue = initialQueue;
                            object adpQueueRed = queueAfterRed;
                            object adpQueueGdiff = queueAfterGdiff;
                            object adpOverflow = queueOverflow;
                            ADP_ProtPermExcl(ref adpI, ref adpJ, ref adpLeft, ref adpPhase, ref adpVolume, ref adpArrProt, ref adpArrPerm, ref adpPermSat, ref adpProtSat, ref adpPermServe, ref grn_p, ref grn_L, ref adpInitQueue, ref adpQueueRed, ref adpQueueGdiff, ref adpOverflow);
                            queueOverflow = Convert.ToSingle(adpOverflow);
                            queueAfterGdiff = Convert.ToSingle(adpQueueGdiff);
                            queueAfterRed = Convert.ToSingle(adpQueueRed);
                            initialQueue = Convert.ToSingle(adpInitQueue);
                            permServeTime = Convert.ToSingle(adpPermServe);
                            protSatFlow = Convert.ToSingle(adpProtSat);
                            permSatFlow = Convert.ToSingle(adpPermSat);
                            arrRatePerm = Convert.ToSingle(adpArrPerm);
                            arrRateProt = Convert.ToSingle(adpArrProt);
                            laneVolume = Convert.ToSingle(adpVolume);
                        }

                    }
                }
                else if (PhaseSequenceN[Convert.ToInt32(I), Convert.ToInt32(N)] == "Lag")
                {
                    // Lag order starts with red, so the carried-over queue enters at the start of
                    // red rather than at the start of gdiff.
                    initialQueue = 0.0f;
                    for (iter = 1; iter <= 2; iter += 1)
                    {
                        qStart = initialQueue;
                        qRate = 0.0d - arrRatePerm;
                        qDuration = redTime;
                        qEnd = queueAfterRed;
                        qServe = serveTime;
                        QueueStatusChange(ref qStart, ref qRate, ref qDuration, ref qEnd, ref qServe);
                        serveTime = Convert.ToSingle(qServe);
                        queueAfterRed = Convert.ToSingle(qEnd);
                        // The gdiff interval starts from the queue left after red.
                        netRate = TimerGdiffSatFlow[Convert.ToInt32(I), Convert.ToInt32(J)] / 3600f - arrRatePerm;
                        qStart = queueAfterRed;
                        qRate = netRate;
                        qDuration = Convert.ToDouble(grn_p) - permServeTime;
                        qEnd = queueAfterGdiff;
                        qServe = serveTime;
                        QueueStatusChange(ref qStart, ref qRate, ref qDuration, ref qEnd, ref qServe);
                        serveTime = Convert.ToSingle(qServe);
                        queueAfterGdiff = Convert.ToSingle(qEnd);
                        // Kept for getUniformDelay as in the Lead branch.
                        gdiffServeTime = serveTime;
                        netRate = permSatFlow / 3600f - arrRatePerm;
                        qStart = queueAfterGdiff;
                        qRate = netRate;
                        qDuration = permServeTime;
                        qEnd = queueAfterPerm;
                        qServe = serveTime;
                        QueueStatusChange(ref qStart, ref qRate, ref qDuration, ref qEnd, ref qServe);
                        serveTime = Convert.ToSingle(qServe);
                        queueAfterPerm = Convert.ToSingle(qEnd);
                        TimerPermQueServeTime[Convert.ToInt32(I), Convert.ToInt32(J)] = serveTime;
                        permQueServeTime = serveTime;
                        // Unlike Lead, arrivals are counted over permitted green plus red. In the
                        // example, 0.088*85 ≈ 7.5 against 9.3 gives 0.
                        queueOverflow = Convert.ToSingle(arrRatePerm * (Convert.ToDouble(grn_p) + redTime) - permCapacity / 3600f * CycleLength[Convert.ToInt32(I)]);
                        if (queueOverflow < 0.0f)
                            queueOverflow = 0.0f;
                        netRate = protSatFlow / 3600f - arrRateProt;
                        // Protected green starts from the overflow, so queueAfterPerm feeds only
                        // getUniformDelay.
                        qStart = queueOverflow;
                        qRate = netRate;
                        qDuration = grn_L;
                        qEnd = queueAfterProt;
                        qServe = serveTime;
                        QueueStatusChange(ref qStart, ref qRate, ref qDuration, ref qEnd, ref qServe);
                        serveTime = Convert.ToSingle(qServe);
                        queueAfterProt = Convert.ToSingle(qEnd);
                        TimerQueServeTime[Convert.ToInt32(I), Convert.ToInt32(J), 1] = serveTime;
                        TimerQueClearTime[Convert.ToInt32(I), Convert.ToInt32(J), 1] = serveTime;
                        // A positive residual seeds the red interval of the second pass.
                        if (queueAfterProt > 0.0f)
                            initialQueue = queueAfterProt;
                    }

                    if (Convert.ToBoolean(CalcMOEs))
                    {
                        int delayI = Convert.ToInt32(I);
                        int delayJ = Convert.ToInt32(J);
                        // The argument order follows the Lag intervals: red, gdiff, permitted
                        // serve, overflow, then final serve time.
                        object delayArg1 = laneVolume;
                        object delayArg2 = laneCapacity;
                        object delayArg3 = initialQueue;
                        object delayArg4 = redTime;
                        object delayArg5 = queueAfterRed;
                        object delayArg6 = gdiffServeTime;
                        object delayArg7 = queueAfterGdiff;
                        object delayArg8 = permQueServeTime;
                        object delayArg9 = queueAfterPerm;
                        object delayArg10 = 0.0d;
                        object delayArg11 = queueOverflow;
                        object delayArg12 = serveTime;
                        object delayArg13 = initialQueue;
                        object delayArg14 = 0.0d;
                        object delayArg15 = 0.0d;
                        float uniformDelay = getUniformDelay(ref I, ref delayArg1, ref delayArg2, ref delayArg3, ref delayArg4, ref delayArg5, ref delayArg6, ref delayArg7, ref delayArg8, ref delayArg9, ref delayArg10, ref delayArg11, ref delayArg12, ref delayArg13, ref delayArg14, ref delayArg15);
                        initialQueue = Convert.ToSingle(delayArg13);
                        serveTime = Convert.ToSingle(delayArg12);
                        queueOverflow = Convert.ToSingle(delayArg11);
                        queueAfterPerm = Convert.ToSingle(delayArg9);
                        permQueServeTime = Convert.ToSingle(delayArg8);
                        queueAfterGdiff = Convert.ToSingle(delayArg7);
                        gdiffServeTime = Convert.ToSingle(delayArg6);
                        queueAfterRed = Convert.ToSingle(delayArg5);
                        redTime = Convert.ToSingle(delayArg4);
                        // As in Lead, delayArg3 overrides the delayArg13 value of initialQueue.
                        initialQueue = Convert.ToSingle(delayArg3);
                        laneCapacity = Convert.ToSingle(delayArg2);
                        laneVolume = Convert.ToSingle(delayArg1);
                        TimerGroupUniformDelay[delayI, delayJ, 1] = uniformDelay;
                        // Same available-capacity formula as the Lead branch.
                        TimerGroupAvailCapacity[Convert.ToInt32(I), Convert.ToInt32(J), 1] = (effGreen * TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 1] / CycleLength[Convert.ToInt32(I)] + permCapacity) * lanes;
                        TimerGroupCapacity[Convert.ToInt32(I), Convert.ToInt32(J), 1] = laneCapacity * lanes;
                        {
                            object adpI = I;
                            object adpJ = J;
                            object adpLeft = mLeft;
                            // Labels the queues as coming from the Lag interval order.
                            object adpPhase = "Lag";
                            object adpVolume = laneVolume;
                            object adpArrProt = arrRateProt;
                            object adpArrPerm = arrRatePerm;
                            object adpPermSat = permSatFlow;
                            object adpProtSat = protSatFlow;
                            object adpPermServe = permServeTime;
                            object adpInitQueue = initialQueue;
                            object adpQueueRed = queueAfterRed;
                            object adpQueueGdiff = queueAfterGdiff;
                            object adpOverflow = queueOverflow;
                            ADP_ProtPermExcl(ref adpI, ref adpJ, ref adpLeft, ref adpPhase, ref adpVolume, ref adpArrProt, ref adpArrPerm, ref adpPermSat, ref adpProtSat, ref adpPermServe, ref grn_p, ref grn_L, ref adpInitQueue, ref adpQueueRed, ref adpQueueGdiff, ref adpOverflow);
                            queueOverflow = Convert.ToSingle(adpOverflow);
                            queueAfterGdiff = Convert.ToSingle(adpQueueGdiff);
                            queueAfterRed = Convert.ToSingle(adpQueueRed);
                            initialQueue = Convert.ToSingle(adpInitQueue);
                            permServeTime = Convert.ToSingle(adpPermServe);
                            protSatFlow = Convert.ToSingle(adpProtSat);
                            permSatFlow = Convert.ToSingle(adpPermSat);
                            arrRatePerm = Convert.ToSingle(adpArrPerm);
                            arrRateProt = Convert.ToSingle(adpArrProt);
                            laneVolume = Convert.ToSingle(adpVolume);
                        }

                    }
                }
            }
        }
    }
}
