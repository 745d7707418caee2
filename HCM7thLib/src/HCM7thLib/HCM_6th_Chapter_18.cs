/*
 * Computes, for one protected movement served by exclusive lanes, its timing group's per-lane
 * capacity and queue service time, and on request its uniform delay and available capacity. Inputs
 * arrive as late-bound objects and from shared arrays of the HCM partial class, indexed by
 * intersection, phase and a movement index of 1, 2 or 3, and results are written back into those
 * arrays. A queue build-up over red and a discharge over green run through two chained
 * QueueStatusChange calls. The resulting queue and service time then feed getUniformDelay and
 * ADP_ProtMvmt.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace HCM7thLib
{
    public partial class HCM : GlobalConstants
    {

        #region Timing Group Saturation Service Extended

        public void QAP_ProtMvmtExclLane(ref object CalcMOEs, ref object I, ref object J, ref object N, ref object mMvmt, ref object effGrn, ref object Mvmt)
        {

            // Protected Phase Timing Group Analysis with Exclusive Lanes
            //*  Resulting Capacity used as Input to Timing Group Uniform Delay Analysis
            //*  Resulting Queue Clearance Time used as Input to Timing Group Delay Analysis

            int MvmtIndex = 0;

            // INPUTS FROM CALLING ROUTINE

            //I = Actual Intersection Number

            //J = Actual Phase(I) Number

            //mMvmt = Actual Generic Movement Direction

            //effGrn = Timing Group GREEN Time

            //Mvmt = "Left", "Thru", or "Right"

            // Results Return to Calling Routine
            // TimerGroupCapacity - Actual Timing Group Capacity (veh)

            // TimerGroupAvailCapacity - Actual Timing Group Available Capacity (veh)

            // TimerQueServeTime - Actual Timing Group Queue Service Time (sec)

            // TimerQueClearTime - Actual Timing Group Queue Clearance Time (sec)
            // -------
            if (Operators.ConditionalCompareObjectEqual(Mvmt, "Left", false))
            {
                // Left
                MvmtIndex = 1;
            };
            // Each check is a binary string compare, so any other Mvmt text leaves MvmtIndex at 0.
            if (Operators.ConditionalCompareObjectEqual(Mvmt, "Thru", false))
            {
                // Thru
                MvmtIndex = 2;
            }
            if (Operators.ConditionalCompareObjectEqual(Mvmt, "Right", false))
            {
                // Right
                MvmtIndex = 3;
            }

            // Compute Cycle Red Time
            float effRed = Conversions.ToSingle(Operators.SubtractObject(CycleLength[Conversions.ToInteger(I)], effGrn));
            // Prevent Negative Red
            if (effRed < 0)
            {
                // A green equal to or longer than the cycle gives zero red, which sends the red
                // arrival rate to its zero branch instead of dividing by zero.
                effRed = 0;
            }

            float flowRate, effIntCapacity, lanes, satFlowRate;
            float redArrivalRate, greenArrivalRate;
            float redQueue = 0f, dischargeRate, residualQueue = 0f, queueService = 0f;
            // Start at Lane Group Level
            if (TimerGroupLanes[Conversions.ToInteger(I), Conversions.ToInteger(J), MvmtIndex] != 0)
            {
                // Select Values to be used in Calculations
                lanes = TimerGroupLanes[Conversions.ToInteger(I), Conversions.ToInteger(J), MvmtIndex];
                satFlowRate = TimerGroupSatFlow[Conversions.ToInteger(I), Conversions.ToInteger(J), MvmtIndex];
                // Volume is per timing group, and dividing by lanes gives a per-lane flow;
                // saturation flow is treated as per lane, since capacity is multiplied back by
                // lanes later.
                flowRate = TimerGroupVolume[Conversions.ToInteger(I), Conversions.ToInteger(J), MvmtIndex] / lanes;
                // Vehicle Capacity = sat flow * effective green time / cycle length
                effIntCapacity = Conversions.ToSingle(Operators.MultiplyObject(Operators.DivideObject(effGrn, CycleLength[Conversions.ToInteger(I)]), satFlowRate));
                // Example: a 40 s green, a 100 s cycle and 1800 veh/h saturation give 720 veh/h
                // per lane, stored as 1440 for two lanes.
                IntCapacityN[Conversions.ToInteger(I), Conversions.ToInteger(mMvmt)] = effIntCapacity * lanes;

                // Limit Flow to Capacity
                if (flowRate > effIntCapacity)
                {
                    // Capping keeps arrivals no larger than green can serve, so the queue model
                    // sees a v/c of at most 1.
                    flowRate = effIntCapacity;
                }

                // Arrival Rate during Red (veh/sec)
                if (effRed > 0)
                {
                    // Spreads the share of cycle arrivals not on green over the red: with 600
                    // veh/h, a portion on green of 0.4, a 100 s cycle and 60 s red, 0.6 × 0.1667 ×
                    // 100 / 60 ≈ 0.167 veh/s.
                    redArrivalRate = (1f - IntPortionOnGreenN[Conversions.ToInteger(I), Conversions.ToInteger(mMvmt)]) * flowRate / 3600f * CycleLength[Conversions.ToInteger(I)] / effRed;
                }
                else
                {
                    redArrivalRate = 0f;
                }

                // Arrival Rate during Green (veh/sec)
                if (Operators.ConditionalCompareObjectGreater(effGrn, 0, false))
                {
                    // Spreads the green share the same way: 0.4 × 0.1667 × 100 / 40 ≈ 0.167 veh/s,
                    // so a portion equal to g/C yields equal rates in both intervals.
                    greenArrivalRate = Conversions.ToSingle(Operators.DivideObject(IntPortionOnGreenN[Conversions.ToInteger(I), Conversions.ToInteger(mMvmt)] * flowRate / 3600f * CycleLength[Conversions.ToInteger(I)], effGrn));
                }
                else
                {
                    greenArrivalRate = 0f;
                }

                float availGreen;

                // Queue Build-up during Red
                object initialQueue = 0.0;
                // Red arrivals are passed as a negative rate, in contrast to the positive net
                // discharge rate passed for green below.
                object queueRate = 0.0 - redArrivalRate;
                object duration = effRed;
                object finalQueue = redQueue;
                object serviceTime = queueService;
                // Object temporaries are needed because QueueStatusChange takes every argument by
                // reference as object, and results are read back from finalQueue and serviceTime.
                QueueStatusChange(ref initialQueue, ref queueRate, ref duration, ref finalQueue, ref serviceTime);
                queueService = Conversions.ToSingle(serviceTime);
                redQueue = Conversions.ToSingle(finalQueue);

                // Queue Discharge during Green
                dischargeRate = satFlowRate / 3600f - greenArrivalRate;
                // The red-end queue seeds the green interval, and serviceTime carries the red
                // call's result into this call, so the two calls must run in this order.
                initialQueue = redQueue;
                queueRate = dischargeRate;
                duration = RuntimeHelpers.GetObjectValue(effGrn);
                finalQueue = residualQueue;
                serviceTime = queueService;
                QueueStatusChange(ref initialQueue, ref queueRate, ref duration, ref finalQueue, ref serviceTime);
                queueService = Conversions.ToSingle(serviceTime);
                residualQueue = Conversions.ToSingle(finalQueue);

                TimerQueServeTime[Conversions.ToInteger(I), Conversions.ToInteger(J), MvmtIndex] = queueService;
                // Serve time and clear time both receive the same value from the green call.
                TimerQueClearTime[Conversions.ToInteger(I), Conversions.ToInteger(J), MvmtIndex] = queueService;

                // Delay and capacity outputs are computed only when CalcMOEs converts to true,
                // while the queue times above are stored in every case.
                if (Conversions.ToBoolean(CalcMOEs))
                {
                    float[,,] uniformDelay = TimerGroupUniformDelay;
                    int iIndex = Conversions.ToInteger(I);
                    int jIndex = Conversions.ToInteger(J);
                    int mIndex = MvmtIndex;
                    object argFlowRate = flowRate;
                    object argCapacity = effIntCapacity;
                    object argZero = 0.0;
                    object argEffRed = effRed;
                    object argRedQueue = redQueue;
                    object argQueueService = queueService;
                    object arg8 = 0.0;
                    object arg9 = 0.0;
                    object arg10 = 0.0;
                    object arg11 = 0.0;
                    object arg12 = 0.0;
                    object arg13 = 0.0;
                    object arg14 = 0.0;
                    object arg15 = 0.0;
                    object arg16 = 0.0;
                    // Passes per-lane flow and capacity, red time, red-end queue and service time,
                    // with the remaining slots zero; the lines after it copy any by-reference
                    // changes back into the locals that ADP_ProtMvmt uses.
                    float delay = getUniformDelay(ref I, ref argFlowRate, ref argCapacity, ref argZero, ref argEffRed, ref argRedQueue, ref argQueueService, ref arg8, ref arg9, ref arg10, ref arg11, ref arg12, ref arg13, ref arg14, ref arg15, ref arg16);
                    queueService = Conversions.ToSingle(argQueueService);
                    redQueue = Conversions.ToSingle(argRedQueue);
                    effRed = Conversions.ToSingle(argEffRed);
                    effIntCapacity = Conversions.ToSingle(argCapacity);
                    flowRate = Conversions.ToSingle(argFlowRate);
                    uniformDelay[iIndex, jIndex, mIndex] = delay;

                    // Available Green for Capacity
                    availGreen = TimerDuration[Conversions.ToInteger(I), Conversions.ToInteger(J)] - TimerIntergreen[Conversions.ToInteger(I), Conversions.ToInteger(J)];
                    // Max green replaces the timer green when it is larger, under chapter 18 in
                    // every case and under chapter 17 only when N is neither 2 nor 6.
                    if (TimerMaxGreen[Conversions.ToInteger(I), Conversions.ToInteger(J)] > availGreen && (iChapt == 18 || (iChapt == 17 && Operators.ConditionalCompareObjectNotEqual(N, 2, false) && Operators.ConditionalCompareObjectNotEqual(N, 6, false))))
                    {
                        availGreen = TimerMaxGreen[Conversions.ToInteger(I), Conversions.ToInteger(J)];
                    }
                    // Example: 45 s of green less 2 s start-up lost time plus 2 s end use leaves
                    // 45 s, and with 1800 veh/h, a 100 s cycle and two lanes the available
                    // capacity is 45 × 1800 / 100 × 2 = 1620 veh/h.
                    availGreen = availGreen - IntStartUpLostTimeN[Conversions.ToInteger(I), Conversions.ToInteger(mMvmt)] + IntEndUseN[Conversions.ToInteger(I), Conversions.ToInteger(mMvmt)];
                    TimerGroupAvailCapacity[Conversions.ToInteger(I), Conversions.ToInteger(J), MvmtIndex] = availGreen * TimerGroupSatFlow[Conversions.ToInteger(I), Conversions.ToInteger(J), MvmtIndex] / CycleLength[Conversions.ToInteger(I)] * lanes;
                    // Capacity uses the effective green passed in, whereas available capacity uses
                    // the timer green or max green.
                    TimerGroupCapacity[Conversions.ToInteger(I), Conversions.ToInteger(J), MvmtIndex] = effIntCapacity * lanes;

                    object argI = RuntimeHelpers.GetObjectValue(I);
                    object argJ = RuntimeHelpers.GetObjectValue(J);
                    object argMvmtIndex = MvmtIndex;
                    object argMMvmt = RuntimeHelpers.GetObjectValue(mMvmt);
                    object argFlow = flowRate;
                    object argGreenArrival = greenArrivalRate;
                    object argRedArrival = redArrivalRate;
                    object argSatFlow = satFlowRate;
                    object argEffGrn = RuntimeHelpers.GetObjectValue(effGrn);
                    object argQueue = redQueue;
                    // Runs after all timing group results above are stored, passing the arrival
                    // rates, saturation flow, green time and red-end queue.
                    ADP_ProtMvmt(ref argI, ref argJ, ref argMvmtIndex, ref argMMvmt, ref argFlow, ref argGreenArrival, ref argRedArrival, ref argSatFlow, ref argEffGrn, ref argQueue);
                }
            }
        }
        #endregion
    }
}
