using Newtonsoft.Json;
using Microsoft.VisualBasic.CompilerServices;

namespace HCM7thLib
{
    public partial class HCM : GlobalConstants
    {
        /// <summary>
        /// Splits the through-plus-right volume between the exclusive through lanes (group 2) and
        /// the shared lane (group 3), and sets per-movement saturation flows in TimerMvmtSatFlow.
        /// </summary>
        public void PortionTurnsInSharedTRlane(ref object I, ref object J, ref object mThru, ref object mRight)
        {
            // Counts every through lane, the shared one included, so numLanes - 1 is the number of
            // exclusive through lanes.
            int numLanes = IntLanesN[Conversions.ToInteger(I), Conversions.ToInteger(mThru)];
            float effCapThruRight = 0;
            float PortionRightLane = 0;
            float hvAdjRT;
            float GroupVolume;
            // Per-lane through saturation flow after the spillback and mid-segment factors; the
            // parking/bus and lane-use factors are applied later, per group.
            float satFlowThru = IntSatFlowN[Conversions.ToInteger(I), Conversions.ToInteger(mThru)] * IntSpillbackFactorN[Conversions.ToInteger(I), Conversions.ToInteger(mThru)] * IntMidSegCapFactorN[Conversions.ToInteger(I), Conversions.ToInteger(mThru)];
            object tempRefParam = I;
            object tempRefParam2 = 0;
            object tempRefParam3 = mThru;
            object tempRefParam4 = mRight;
            object tempRefParam5 = 0;
            object tempRefParam6 = 0;
            object tempRefParam7 = numLanes - 1;
            object tempRefParam8 = 1;
            object tempRefParam9 = 0;
            object tempRefParam10 = 0.0;
            object tempRefParam11 = 10d;
            object tempRefParam12 = 0.0;
            object tempRefParam14 = 1.0;
            object tempRefParam15 = 0.0;
            object tempRefParam16 = 0.0;
            object tempRefParam17 = effCapThruRight;
            object tempRefParam18 = PortionRightLane;
            // The helper returns its results through the 17th and 18th ref arguments, which are
            // read back on the next two lines.
            ComputeSharedLaneDistribution(ref tempRefParam, ref tempRefParam2, ref tempRefParam3, ref tempRefParam4, ref tempRefParam5, ref tempRefParam6, ref tempRefParam7, ref tempRefParam8, ref tempRefParam9, ref tempRefParam10, ref tempRefParam11, ref tempRefParam12, (object)0.0, ref tempRefParam14, ref tempRefParam15, ref tempRefParam16, ref tempRefParam17, ref tempRefParam18, (object)0);
            PortionRightLane = Conversions.ToSingle(tempRefParam18);
            effCapThruRight = Conversions.ToSingle(tempRefParam17);
            GroupVolume = IntVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(mThru)] + IntVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(mRight)];
            // Dividing by the right movement's pedestrian-bike, spillback and mid-segment factors
            // raises the right-turn equivalency whenever one of them is below 1.
            hvAdjRT = RightTurnEquivalency / IntPedBikeSatFlowAdjN[Conversions.ToInteger(I), Conversions.ToInteger(mRight)] / IntSpillbackFactorN[Conversions.ToInteger(I), Conversions.ToInteger(mRight)] / IntMidSegCapFactorN[Conversions.ToInteger(I), Conversions.ToInteger(mRight)];
            // Shared-lane factor from the right-turn proportion, e.g. P = 0.25 and hvAdjRT = 1.2
            // give 1 / (1 + 0.05) = 0.952, then scaled by the right movement's parking/bus factor;
            // this replaces the value copied back from the helper.
            effCapThruRight = 1 / (1 + PortionRightLane * (hvAdjRT - 1)) * IntParkBusSatFlowAdjN[Conversions.ToInteger(I), Conversions.ToInteger(mRight)];
            // Through flow is the through share of the shared lane plus the exclusive lanes
            // weighted by lane use, e.g. P = 0.25, factor 0.952, 3 lanes and lane use 0.95 give
            // (0.714 + 1.9) times satFlowThru times the parking/bus factor.
            TimerMvmtSatFlow[Conversions.ToInteger(I), Conversions.ToInteger(J), 2] = ((1 - PortionRightLane) * effCapThruRight + (numLanes - 1) * IntLaneUseFactorN[Conversions.ToInteger(I), Conversions.ToInteger(mThru)]) * satFlowThru * IntParkBusSatFlowAdjN[Conversions.ToInteger(I), Conversions.ToInteger(mThru)];
            // The right movement gets only its own share of the shared lane.
            TimerMvmtSatFlow[Conversions.ToInteger(I), Conversions.ToInteger(J), 3] = PortionRightLane * effCapThruRight * satFlowThru;
            TimerPortionRightsOutsideLane[Conversions.ToInteger(I), Conversions.ToInteger(J)] = PortionRightLane;
            // With more than one lane and right turns present, there are two groups; otherwise the
            // whole volume goes to a single group.
            if (numLanes > 1)
            {
                if (PortionRightLane > 0)
                {
                    TimerGroupSatFlow[Conversions.ToInteger(I), Conversions.ToInteger(J), 2] = satFlowThru * IntParkBusSatFlowAdjN[Conversions.ToInteger(I), Conversions.ToInteger(mThru)] * IntLaneUseFactorN[Conversions.ToInteger(I), Conversions.ToInteger(mThru)];
                    TimerGroupSatFlow[Conversions.ToInteger(I), Conversions.ToInteger(J), 3] = effCapThruRight * satFlowThru;
                    // The shared lane carries right volume / P, e.g. right 100 and P = 0.5 give
                    // 200 in group 3, leaving 600 - 200 = 400 of a 600 total for group 2; the
                    // enclosing test keeps P non-zero here.
                    TimerGroupVolume[Conversions.ToInteger(I), Conversions.ToInteger(J), 2] = GroupVolume - IntVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(mRight)] / PortionRightLane;
                    TimerGroupVolume[Conversions.ToInteger(I), Conversions.ToInteger(J), 3] = IntVolumeN[Conversions.ToInteger(I), Conversions.ToInteger(mRight)] / PortionRightLane;
                }
                else
                {
                    // With no right-turn share, group 3 is not written and group 2 takes the whole
                    // volume.
                    TimerGroupSatFlow[Conversions.ToInteger(I), Conversions.ToInteger(J), 2] = satFlowThru * IntParkBusSatFlowAdjN[Conversions.ToInteger(I), Conversions.ToInteger(mThru)] * IntLaneUseFactorN[Conversions.ToInteger(I), Conversions.ToInteger(mThru)];
                    TimerGroupVolume[Conversions.ToInteger(I), Conversions.ToInteger(J), 2] = GroupVolume;
                }
            }
            else if (PortionRightLane > 0)
            {
                // A single shared lane puts the whole approach volume and its shared-lane flow
                // into group 3.
                TimerGroupSatFlow[Conversions.ToInteger(I), Conversions.ToInteger(J), 3] = effCapThruRight * satFlowThru;
                TimerGroupVolume[Conversions.ToInteger(I), Conversions.ToInteger(J), 3] = GroupVolume;
            }
            else
            {
                TimerGroupSatFlow[Conversions.ToInteger(I), Conversions.ToInteger(J), 2] = satFlowThru * IntParkBusSatFlowAdjN[Conversions.ToInteger(I), Conversions.ToInteger(mThru)] * IntLaneUseFactorN[Conversions.ToInteger(I), Conversions.ToInteger(mThru)];
                TimerGroupVolume[Conversions.ToInteger(I), Conversions.ToInteger(J), 2] = GroupVolume;
            }
        }
        /// <summary>
        /// Builds the queue profile for a permitted left in an exclusive lane over red and two
        /// permitted service periods, then stores capacity, queue serve and clear times, and
        /// optionally delay and available capacity.
        /// </summary>
        public void QAP_PermLeftExclLane(ref object CalcMOEs, ref object I, ref object J, ref object N, ref object mLeft, ref object grn_p)
        {
            float numLanes, satFlowRate, v_perm, GroupSatFlow, effCap, totalGRn, greeCycleMaxSegCap, queue_start, q = 0, deltaQ = 0, dr, PermServeTime, d, qn = 0, qsf, PermQueStartq;
            float Qn = 0, PermQueStartQn;
            // Sneakers per cycle, scaled by the left movement's spillback and mid-segment factors.
            float sneakersPerCycle = Sneakers * IntSpillbackFactorN[Conversions.ToInteger(I), Conversions.ToInteger(mLeft)] * IntMidSegCapFactorN[Conversions.ToInteger(I), Conversions.ToInteger(mLeft)];
            PermServeTime = Conversions.ToSingle(grn_p);
            // Time in the cycle outside permitted service, clamped at 0 when grn_p exceeds the
            // cycle.
            totalGRn = CycleLength[Conversions.ToInteger(I)] - PermServeTime;
            if (totalGRn < 0)
            {
                totalGRn = 0;
            }
            // Capped at grn_p so that grn_p - PermQueStartq, used below as a duration, never goes
            // negative.
            PermQueStartq = TimerPermServeTime[Conversions.ToInteger(I), Conversions.ToInteger(J)];
            if (Operators.ConditionalCompareObjectGreater(PermQueStartq, grn_p, false))
            {
                PermQueStartq = Conversions.ToSingle(grn_p);
            }
            numLanes = IntLanesN[Conversions.ToInteger(I), Conversions.ToInteger(mLeft)];
            satFlowRate = TimerPermSatFlow[Conversions.ToInteger(I), Conversions.ToInteger(J)];
            GroupSatFlow = TimerGroupSatFlow[Conversions.ToInteger(I), Conversions.ToInteger(J), 1];
            v_perm = TimerGroupVolume[Conversions.ToInteger(I), Conversions.ToInteger(J), 1] / numLanes;
            // Per-lane capacity, e.g. cycle 100, grn_p 40, PermQueStartq 10, TimerGdiffSatFlow
            // 800, group flow 300 and 2 sneakers give (30*800 + 10*300 + 7200) / 100 = 342 veh/h.
            effCap = Conversions.ToSingle(Operators.DivideObject(Operators.AddObject(Operators.AddObject(Operators.MultiplyObject(Operators.SubtractObject(grn_p, PermQueStartq), TimerGdiffSatFlow[Conversions.ToInteger(I), Conversions.ToInteger(J)]), PermQueStartq * GroupSatFlow), sneakersPerCycle * 3600), CycleLength[Conversions.ToInteger(I)]));
            IntCapacityN[Conversions.ToInteger(I), Conversions.ToInteger(mLeft)] = effCap * numLanes;
            // Volume is capped at capacity, so the arrival rates below never exceed what capacity
            // can serve.
            if (v_perm > effCap)
            {
                v_perm = effCap;
            }
            if (totalGRn > 0)
            {
                // Arrival rate in veh/s over the non-permitted time, e.g. v = 360, 40% on green,
                // cycle 100 and 60 s give 0.6 * 0.1 * 100 / 60 = 0.1.
                queue_start = (1 - IntPortionOnGreenN[Conversions.ToInteger(I), Conversions.ToInteger(mLeft)]) * v_perm / 3600 * CycleLength[Conversions.ToInteger(I)] / totalGRn;
            }
            else
            {
                queue_start = 0;
            }
            if (PermServeTime > 0)
            {
                // Arrival rate in veh/s during permitted service; for the same example with 40 s,
                // 0.4 * 0.1 * 100 / 40 = 0.1.
                dr = IntPortionOnGreenN[Conversions.ToInteger(I), Conversions.ToInteger(mLeft)] * v_perm / 3600 * CycleLength[Conversions.ToInteger(I)] / PermServeTime;
            }
            else
            {
                dr = 0;
            }
            // Three chained QueueStatusChange calls pass start queue, net rate (service minus
            // arrivals, veh/s) and duration; the 4th ref returns the end queue, which starts the
            // next call, and the 5th returns a time. This first call starts empty with no service
            // over totalGRn.
            object tempRefParam = 0.0;
            object tempRefParam2 = 0.0 - queue_start;
            object tempRefParam3 = totalGRn;
            object tempRefParam4 = q;
            object tempRefParam5 = deltaQ;
            QueueStatusChange(ref tempRefParam, ref tempRefParam2, ref tempRefParam3, ref tempRefParam4, ref tempRefParam5);
            deltaQ = Conversions.ToSingle(tempRefParam5);
            q = Conversions.ToSingle(tempRefParam4);
            // Second period: service at TimerGdiffSatFlow minus arrivals over grn_p -
            // PermQueStartq, starting from the queue q.
            d = TimerGdiffSatFlow[Conversions.ToInteger(I), Conversions.ToInteger(J)] / 3600 - dr;
            tempRefParam5 = q;
            tempRefParam4 = d;
            tempRefParam3 = Operators.SubtractObject(grn_p, PermQueStartq);
            tempRefParam2 = qn;
            tempRefParam = deltaQ;
            QueueStatusChange(ref tempRefParam5, ref tempRefParam4, ref tempRefParam3, ref tempRefParam2, ref tempRefParam);
            deltaQ = Conversions.ToSingle(tempRefParam);
            qn = Conversions.ToSingle(tempRefParam2);
            // Kept separately because deltaQ is overwritten by the third call.
            PermQueStartQn = deltaQ;
            // Third period: service at TimerPermSatFlow minus arrivals over PermQueStartq,
            // starting from qn.
            d = satFlowRate / 3600 - dr;
            tempRefParam = qn;
            tempRefParam2 = d;
            tempRefParam3 = PermQueStartq;
            tempRefParam4 = Qn;
            tempRefParam5 = deltaQ;
            QueueStatusChange(ref tempRefParam, ref tempRefParam2, ref tempRefParam3, ref tempRefParam4, ref tempRefParam5);
            deltaQ = Conversions.ToSingle(tempRefParam5);
            Qn = Conversions.ToSingle(tempRefParam4);
            TimerPermQueServeTime[Conversions.ToInteger(I), Conversions.ToInteger(J)] = deltaQ;
            TimerQueServeTime[Conversions.ToInteger(I), Conversions.ToInteger(J), 1] = deltaQ;
            // When both later periods end with no queue, clearance is the time from the second
            // period; otherwise it is the third period's time plus the second period's length.
            if (qn == 0 & Qn == 0)
            {
                TimerQueClearTime[Conversions.ToInteger(I), Conversions.ToInteger(J), 1] = PermQueStartQn;
            }
            else
            {
                TimerQueClearTime[Conversions.ToInteger(I), Conversions.ToInteger(J), 1] = Conversions.ToSingle(Operators.AddObject(deltaQ, Operators.SubtractObject(grn_p, PermQueStartq)));
            }
            // The queue left at the end is capped at the sneakers per cycle.
            if (Qn > sneakersPerCycle)
            {
                Qn = sneakersPerCycle;
            }
            qsf = deltaQ;
            // Delay and available capacity are computed only when CalcMOEs is true.
            if (Conversions.ToBoolean(CalcMOEs))
            {
                object tempRefParam6 = v_perm;
                object tempRefParam7 = effCap;
                object tempRefParam8 = 0.0;
                object tempRefParam9 = totalGRn;
                object tempRefParam10 = q;
                object tempRefParam11 = PermQueStartQn;
                object tempRefParam12 = qn;
                object tempRefParam13 = qsf;
                object tempRefParam14 = Qn;
                object tempRefParam15 = 0.0;
                object tempRefParam16 = 0.0;
                object tempRefParam17 = 0.0;
                object tempRefParam18 = 0.0;
                object tempRefParam19 = 0.0;
                object tempRefParam20 = 0.0;
                // Uniform delay for group 1 uses the red, second-period and third-period values;
                // the ref locals are copied back after the call.
                TimerGroupUniformDelay[Conversions.ToInteger(I), Conversions.ToInteger(J), 1] = getUniformDelay(ref I, ref tempRefParam6, ref tempRefParam7, ref tempRefParam8, ref tempRefParam9, ref tempRefParam10, ref tempRefParam11, ref tempRefParam12, ref tempRefParam13, ref tempRefParam14, ref tempRefParam15, ref tempRefParam16, ref tempRefParam17, ref tempRefParam18, ref tempRefParam19, ref tempRefParam20);
                Qn = Conversions.ToSingle(tempRefParam14);
                qsf = Conversions.ToSingle(tempRefParam13);
                qn = Conversions.ToSingle(tempRefParam12);
                PermQueStartQn = Conversions.ToSingle(tempRefParam11);
                q = Conversions.ToSingle(tempRefParam10);
                totalGRn = Conversions.ToSingle(tempRefParam9);
                effCap = Conversions.ToSingle(tempRefParam7);
                v_perm = Conversions.ToSingle(tempRefParam6);
                // Green on this timer, excluding intergreen.
                greeCycleMaxSegCap = TimerDuration[Conversions.ToInteger(I), Conversions.ToInteger(J)] - TimerIntergreen[Conversions.ToInteger(I), Conversions.ToInteger(J)];
                // Applies in chapter 18, or in chapter 17 for timers N other than 2 and 6, when
                // max green exceeds that green.
                if (Conversions.ToBoolean(Operators.AndObject(TimerMaxGreen[Conversions.ToInteger(I), Conversions.ToInteger(J)] > greeCycleMaxSegCap, Operators.OrObject(iChapt == 18, Operators.AndObject(Operators.AndObject(iChapt == 17, Operators.CompareObjectNotEqual(N, 2, false)), Operators.CompareObjectNotEqual(N, 6, false))))))
                {
                    // Adds the extra green, e.g. max green 50 and 40 s of green give 10 s on top
                    // of PermServeTime.
                    greeCycleMaxSegCap = TimerMaxGreen[Conversions.ToInteger(I), Conversions.ToInteger(J)] - greeCycleMaxSegCap + PermServeTime;
                }
                else
                {
                    greeCycleMaxSegCap = PermServeTime;
                }
                // Available capacity adds the extra green at satFlowRate, e.g. 10 s at 1800 veh/h
                // in a 100 s cycle adds 180 veh/h per lane.
                TimerGroupAvailCapacity[Conversions.ToInteger(I), Conversions.ToInteger(J), 1] = (effCap + (greeCycleMaxSegCap - PermServeTime) * satFlowRate / CycleLength[Conversions.ToInteger(I)]) * numLanes;
                TimerGroupCapacity[Conversions.ToInteger(I), Conversions.ToInteger(J), 1] = effCap * numLanes;
                object tempRefParam21 = I;
                object tempRefParam22 = J;
                object tempRefParam23 = mLeft;
                object tempRefParam24 = v_perm;
                object tempRefParam25 = dr;
                object tempRefParam26 = queue_start;
                object tempRefParam27 = satFlowRate;
                object tempRefParam28 = PermQueStartq;
                object tempRefParam29 = q;
                object tempRefParam30 = qn;
                // grn_p goes by direct ref, so ADP_PermLeftExclLane can change the caller's value;
                // the other values are read back from the temporaries.
                ADP_PermLeftExclLane(ref tempRefParam21, ref tempRefParam22, ref tempRefParam23, ref tempRefParam24, ref tempRefParam25, ref tempRefParam26, ref tempRefParam27, ref tempRefParam28, ref grn_p, ref tempRefParam29, ref tempRefParam30);
                qn = Conversions.ToSingle(tempRefParam30);
                q = Conversions.ToSingle(tempRefParam29);
                PermQueStartq = Conversions.ToSingle(tempRefParam28);
                satFlowRate = Conversions.ToSingle(tempRefParam27);
                queue_start = Conversions.ToSingle(tempRefParam26);
                dr = Conversions.ToSingle(tempRefParam25);
                v_perm = Conversions.ToSingle(tempRefParam24);
            }
        }
    }
}
