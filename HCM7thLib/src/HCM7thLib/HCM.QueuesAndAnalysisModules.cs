/*
 * Runs signalized-intersection and corridor analysis steps on shared 1-based arrays indexed by
 * intersection, timer (1–8), lane group (1–3) and movement. SignalizedIntersectionModule handles
 * one intersection at a time: it builds the queue accumulation polygon, then runs volume, headway,
 * optional equivalent-max-green and average-phase-duration steps through scratch arrays that it
 * allocates once. QueueStorageRatio turns group queues into storage ratios. SetSystemCycleTime
 * places each timer's start and end on the cycle from the offset and the reference phase.
 * SegmentAnalysisModule and SpillbackCheck walk segment i, which lies between intersections i and
 * i+1, once in each direction.
 */
using System;

namespace HCM7thLib
{

    public partial class HCM : GlobalConstants
    {
        /*"*******************************************************************************
        'Procedures in this subroutine are updated to follow the method outlined in the
        'HCM accurately.
        '***************************************************************************** */
        public void QueueAccumulationPolygon(ref object CalcMOEs, ref object intNo)
        {
            // The three preparation steps run in this order for the same intersection number,
            // before ComputeQAPolygon is called.
            ComputePermServeTime(ref  intNo);
            ComputeTimeToFirstBlk(ref  intNo);
            ComputeVolumePortionsAndSatFlow(ref  intNo);
            //if variables passed ByRef are read only (such as CalcMOEs(j, 38) in loop) then 
            //value is copied to new temporary var of same name. this could cause issues if that var is used later...
            object a = System.Runtime.CompilerServices.RuntimeHelpers.GetObjectValue(CalcMOEs);
            // GetObjectValue copies boxed value types. Because of that, when ComputeQAPolygon
            // reassigns its ref parameters, only the locals a and b change; the caller's CalcMOEs
            // and intNo keep their values.
            object b = System.Runtime.CompilerServices.RuntimeHelpers.GetObjectValue(intNo);
            //set above values before calling with new temp vars..
            ComputeQAPolygon(ref  a, ref  b);
        }
        /*"*************************************************************************
        'This subroutine checks to see if sign of queue change rate is the same as
        'start queue or not...
        '**************************************************************************" */

        public void QueueStatusChange(ref object QueAtStart, ref object QueChangeRate, ref object QueChangeDuration, ref object QueAtEnd, ref object TimeToClear)
        {
            // a ends up as the time the queue takes to clear, capped at the length of the interval
            // and floored at zero.
            float a;
            // A positive rate means the queue drains, so the clearing time is start queue divided
            // by rate. For example, 10 vehicles at 0.5 veh/s gives 20 s.
            if (Microsoft.VisualBasic.CompilerServices.Operators.ConditionalCompareObjectGreater(QueChangeRate, 0, false))
            {
                a = Microsoft.VisualBasic.CompilerServices.Conversions.ToSingle(Microsoft.VisualBasic.CompilerServices.Operators.DivideObject(QueAtStart, QueChangeRate));
            }
            else
            {
                // With a zero or negative rate the queue never clears. The 999 sentinel only
                // survives if the interval is longer than that, because the cap below replaces it
                // with the duration.
                a = 999f;
            }

            // The clearing time can't be longer than the interval. With a duration of 15 s, the 20
            // s from the example above becomes 15 s.
            if (Microsoft.VisualBasic.CompilerServices.Operators.ConditionalCompareObjectGreater(a, QueChangeDuration, false))
            {
                a = Microsoft.VisualBasic.CompilerServices.Conversions.ToSingle(QueChangeDuration);
            }

            // Values below 0.00001 become zero. This also catches negative times, which arise from
            // a negative start queue with a positive rate.
            if ((double)a < 0.00001)
            {
                a = 0f;
            }

            TimeToClear = a;
            // The end queue is the start queue minus rate times duration. With 10 vehicles, 0.5
            // veh/s and 15 s this gives 2.5; with 30 s it gives −5, which the check below clamps.
            QueAtEnd = Microsoft.VisualBasic.CompilerServices.Operators.SubtractObject(QueAtStart, Microsoft.VisualBasic.CompilerServices.Operators.MultiplyObject(QueChangeRate, QueChangeDuration));
            if (Microsoft.VisualBasic.CompilerServices.Operators.ConditionalCompareObjectLess(QueAtEnd, 0.00001, false))
            {
                // Any end queue under 0.00001 is stored as a boxed double zero.
                QueAtEnd = 0d;
            }
        }
        /*"*************************************************************************
        'This procedure compute storage ratio for each individual lane-group
        'according to procedure specified in the updated HCM.
        '
        'The shared lane option has been modified according to the HCM.
        '****************************************************************************" */
        public void QueueStorageRatio(ref object intNo)
        {
          
            int i, j, k, EffectiveAssign, SharedAssign;
            float FilterFactor = default, QueueFactor = default, Psi, ProbSTLmt, VCRatio, GreenTime, StoredVehLength, QueAffectStorage, UsableStorage;
            float VRatio;
            object intRef, mvmtRef;

            float ProbNonBlkRailwayTreatment;
            // QueLengthPercent picks the multiplier for the 85th, 90th or 95th percentile queue.
            // Any other value gives 0, which leaves QueueFactor at exactly 1: the square-root term
            // is 0, and Pow(0, 0.24) also zeroes the oversaturation term.
            switch (QueLengthPercent)
            {
                case 85f: ProbNonBlkRailwayTreatment = 1.04f; break;
                case 90f: ProbNonBlkRailwayTreatment = 1.28f; break;
                case 95f: ProbNonBlkRailwayTreatment = 1.64f; break;
                default: ProbNonBlkRailwayTreatment = 0f; break;
            }

            i = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(intNo);


            //i-th Intersections
            for (j = 1; j <= 8; j++)
            {
                for (k = 1; k <= 3; k++)
                {
                    // TimerPhaseAssign gives the movement served by group k of timer j. Only
                    // positive values get a queue factor computed.
                    EffectiveAssign = TimerPhaseAssign[i, j, k];
                    // TMG is to follow the phase
                    if (EffectiveAssign > 0)
                    {
                        // The effective green is the timer duration less intergreen and start-up
                        // lost time, plus end use. A negative result is clamped to zero.
                        GreenTime = TimerDuration[i, j] - TimerIntergreen[i, j] - IntStartUpLostTimeN[i, EffectiveAssign] + IntEndUseN[i, EffectiveAssign];
                        if (GreenTime < 0.0) GreenTime = 0.0f;
                        FilterFactor = TimerGroupFilterFactor[i, j, k];
                        // Left-turn or right-turn
                        if (FilterFactor >= 0 & TimerGroupIncQueue[i, j, k] + TimerGroupUniformQueue[i, j, k] > 0)
                        {
                            // Psi is the filter factor divided by the sum of the incremental and
                            // uniform queues. It is set only when that sum is positive and the
                            // filter factor is non-negative; otherwise it is 0.
                            Psi = (float)(FilterFactor / (TimerGroupIncQueue[i, j, k] + TimerGroupUniformQueue[i, j, k]));
                        }
                        else
                        {
                            Psi = 0f;
                        }
                        // Base factor is 1 + multiplier·√Psi. For example, at the 95th percentile
                        // (1.64) with Psi 0.25 the factor is 1 + 1.64·0.5 = 1.82.
                        QueueFactor = (float)(1.0 + ProbNonBlkRailwayTreatment * Math.Sqrt(Math.Max(Psi, 0.0f)));
                        // Despite its name, VCRatio holds the group capacity. VRatio is volume
                        // over capacity, and the 0.0001 keeps a zero capacity from dividing by
                        // zero.
                        VCRatio = TimerGroupCapacity[i, j, k];
                        VRatio = (float)(TimerGroupVolume[i, j, k] / (VCRatio + 0.0001));
                        if (VRatio >= 1.0)
                        {
                            // The oversaturation term is zero at VRatio = 1, because 1 − e⁰ = 0.
                            // It grows toward 0.6·z^0.24·(g/C)^0.33 as VRatio rises.
                            QueueFactor = (float)(QueueFactor + 0.6 * Math.Pow(ProbNonBlkRailwayTreatment, 0.24) * Math.Pow(GreenTime / CycleLength[i], 0.33) * (1.0 - Math.Exp(2.0f - 2.0f * VRatio)));
                        }
                        // The queue factor is capped at 1.8, so the 1.82 from the example above is
                        // stored as 1.8.
                        if (QueueFactor > 1.8)
                        {
                            QueueFactor = 1.8f;
                        }

                        TimerGroupQueFactor[i, j, k] = QueueFactor;
                    }

                    // When the movement has its own lanes, its own bay length is the usable
                    // storage.
                    if (IntLanesN[i, EffectiveAssign] > 0)
                    {
                        // calculate queue storage ratio
                        // storage ratio has to head to blockage
                        UsableStorage = IntBayLengthN[i, EffectiveAssign];
                        intRef = i;
                        mvmtRef = EffectiveAssign;
                        // The ratio is stored vehicle length times queue, divided by storage. For
                        // example, 25 ft per vehicle × 8 vehicles over a 400 ft bay gives 0.5. A
                        // zero bay length leaves only the 0.001 divisor, which gives a very large
                        // ratio.
                        StoredVehLength = getStoredVehLength(ref intRef, ref mvmtRef);
                        // The incremental and uniform queues are scaled by the percentile factor,
                        // and the Q3 queue is added unscaled.
                        QueAffectStorage = (TimerGroupIncQueue[i, j, k] + TimerGroupUniformQueue[i, j, k]) * QueueFactor + TimerGroupQ3Queue[i, j, k];
                        ProbSTLmt = (float)(StoredVehLength * QueAffectStorage / (UsableStorage + 0.001));
                        TimerGroupStorageRatio[i, j, k] = ProbSTLmt;
                        // Case assigned lane has no storage....check if shared
                    }
                    //if assigned lane has 0 storage bay (assigned or shared)...
                    else if (TimerGroupLanes[i, j, k] > 0)
                    {
                        mvmtRef = EffectiveAssign;
                        // getAdjacentMvmt returns the movement whose bay is shared. mvmtRef is
                        // read back in case the call changed it.
                        SharedAssign = getAdjacentMvmt(ref mvmtRef);
                        EffectiveAssign = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(mvmtRef);
                        //One lane is facing I-th approach, so I have to use the adjacent lane
                        UsableStorage = IntBayLengthN[i, SharedAssign];
                        intRef = i;
                        mvmtRef = SharedAssign;
                        StoredVehLength = getStoredVehLength(ref intRef, ref mvmtRef);
                        // Queues follow the assigned movements
                        QueAffectStorage = (TimerGroupIncQueue[i, j, k] + TimerGroupUniformQueue[i, j, k]) * QueueFactor + TimerGroupQ3Queue[i, j, k];
                        ProbSTLmt = (float)(StoredVehLength * QueAffectStorage / (UsableStorage + 0.001));
                        TimerGroupStorageRatio[i, j, k] = ProbSTLmt;
                    }
                    else
                    {
                        // A group with no lanes on either its movement or the group itself gets a
                        // ratio of zero.
                        TimerGroupStorageRatio[i, j, k] = 0f;
                    }
                }
            }
        }
        /*"*************************************************************************
        'This subroutine computes the saturation flows for an assigned movement
        '****************************************************************************" */
        public void SatFlowforPermExclLefts(ref object I, ref object J, ref object mLeft, ref object oppVolume, ref object TotalOppVolume)
        {
            float IndependentRateLeft;
            float OutsidePortionLeft = default;
            float InsidePortionLeft;
            // The inside-lane portion is always 1 here and is only stored at the end.
            OutsidePortionLeft = 0.0f;
            InsidePortionLeft = 1.0f;
            // A total opposing volume of at least 0.001 means permitted lefts filter through
            // opposing traffic. The rate then comes from PermittedSatFlow, fed with this
            // movement's opposing volume. Below that volume, the base saturation flow is divided
            // by LeftTurnEquivalency instead.
            if (Microsoft.VisualBasic.CompilerServices.Operators.ConditionalCompareObjectGreaterEqual(TotalOppVolume, 0.001, false))
            {
                object a = System.Runtime.CompilerServices.RuntimeHelpers.GetObjectValue(oppVolume);
                object a2 = OutsidePortionLeft;
                // a is a copy, so PermittedSatFlow can't change the caller's oppVolume. Its result
                // comes back only through a2, which is read on the next line.
                PermittedSatFlow(ref a, ref a2); //cannot pass ByRef field fo a 2d array!!
                OutsidePortionLeft = Microsoft.VisualBasic.CompilerServices.Conversions.ToSingle(a2);
                // The permitted rate is scaled by the grade/heavy-vehicle/area factor and the
                // lane-use factor of the left movement.
                OutsidePortionLeft = OutsidePortionLeft * IntLaneGradeHVAreaFactorsN[Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(I), Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(mLeft)] * IntLaneUseFactorN[Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(I), Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(mLeft)];
            }
            else
            {
                // Without opposing flow, the parking/bus and lane-use adjustments apply instead of
                // the grade/heavy-vehicle factor.
                OutsidePortionLeft = IntSatFlowN[Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(I), Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(mLeft)] / LeftTurnEquivalency * IntParkBusSatFlowAdjN[Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(I), Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(mLeft)] * IntLaneUseFactorN[Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(I), Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(mLeft)];
            }

            //I_738 REVISION
            TimerPermSatFlow[Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(I), Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(J)] = OutsidePortionLeft * IntPedBikeSatFlowAdjN[Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(I), Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(mLeft)] * IntSpillbackFactorN[Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(I), Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(mLeft)] * IntMidSegCapFactorN[Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(I), Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(mLeft)];
            // TimerPermSatFlow now holds the portion above times the pedestrian-bike, spillback
            // and mid-segment factors. That value feeds group 1 of timer J below.
            TimerPortionLeftsInsideLane[Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(I), Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(J)] = InsidePortionLeft;
            TimerGroupSatFlow[Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(I), Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(J), 1] = TimerPermSatFlow[Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(I), Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(J)];
            TimerGroupVolume[Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(I), Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(J), 1] = IntVolumeN[Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(I), Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(mLeft)];
            // Movement saturation flow is the per-lane group rate times the lane count. For
            // example, 500 veh/h/ln on 2 lanes gives 1000.
            TimerMvmtSatFlow[Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(I), Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(J), 1] = TimerGroupSatFlow[Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(I), Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(J), 1] * IntLanesN[Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(I), Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(mLeft)];
        }
        /*'This procedure computes the travel time over critical segments between each access point and the subject intersection
'
'For corridor operation the time when platoon arrives at intersection is dependent on
'the distribution of arrivals at the access points.
'************************************************************************************************/
        public void SegmentAnalysisModule()
        {
            int i, j;
            // The profile arrays are reused for every segment and access point. DischargeProfile
            // is refilled by ref, and each ComputeConflictFlowRate or ComputePortionOnGreen call
            // uses the ProjectedProfile computed just before it.
            float[,] DischargeProfile = new float[5, 2];
            float[,] ProjectedProfile = new float[5, 2];
            float RunningTime;
            int segNo, intNo, pointNo;
            object segRef, intRef, pointRef;

            // This runs before any segment work, including when NbrSegments is zero.
            InitialPortionOnGreen();

            // Corridor Management
            if (NbrSegments != 0)
            {
                //computing direct-feeding volumes on critical segments
                for (i = 1; i <= NbrSegments; i++)
                {
                    //computing projected profile and conflicting flow rate on one segment if traffic from upstream intersection passes through the segment
                    segNo = i;
                    intNo = i;
                    // The first pass takes discharges from intersection i, at the low-numbered end
                    // of segment i.
                    ComputeDischargeProfile(ref segNo, ref intNo, ref DischargeProfile);

                    //finding travel time
                    for (j = 1; j <= NbrAccessPoints[i]; j++)
                    {
                        // The boxed locals exist because getRunningTime takes its arguments as ref
                        // object.
                        segRef = i;
                        intRef = i;
                        pointRef = j;
                        RunningTime = getRunningTime(ref segRef, ref intRef, ref pointRef);
                        ComputeProjectedProfile(i, i, j, RunningTime, DischargeProfile, ProjectedProfile);

                        segNo = i;
                        intNo = i;
                        pointNo = j;
                        ComputeConflictFlowRate(ref segNo, ref intNo, ref pointNo, ProjectedProfile);
                    }
                    //computing projected profile and conflicting flow rate on one segment if traffic from upstream intersection does not pass through the segment
                    segRef = i;
                    intRef = i;
                    // Point 0 is handled after every access point. Its running time is stored in
                    // column 1 of SegRunningTime for this direction, and its profile feeds
                    // ComputePortionOnGreen rather than a conflict-flow calculation.
                    pointRef = 0;
                    RunningTime = getRunningTime(ref segRef, ref intRef, ref pointRef);
                    SegRunningTime[i, 1] = RunningTime;
                    ComputeProjectedProfile(i, i, 0, RunningTime, DischargeProfile, ProjectedProfile);

                    segNo = i;
                    intNo = i;
                    ComputePortionOnGreen(ref segNo, ref intNo, ProjectedProfile);
                }

                //computing platoons discharged from downstream intersection
                for (i = NbrSegments; i >= 1; i--)
                {
                    segNo = i;
                    intNo = i + 1;
                    // The second pass walks segments and access points in reverse and discharges
                    // from intersection i+1, the high-numbered end.
                    ComputeDischargeProfile(ref segNo, ref intNo, ref DischargeProfile);

                    //finding travel time
                    for (j = NbrAccessPoints[i]; j >= 1; j--)
                    {
                        segRef = i;
                        intRef = i + 1;
                        pointRef = j;
                        RunningTime = getRunningTime(ref segRef, ref intRef, ref pointRef);
                        ComputeProjectedProfile(i, i + 1, j, RunningTime, DischargeProfile, ProjectedProfile);

                        segNo = i;
                        intNo = i + 1;
                        pointNo = j;
                        ComputeConflictFlowRate(ref segNo, ref intNo, ref pointNo, ProjectedProfile);
                    }
                    //computing projected profile and conflicting flow rate on one segment if traffic from upstream intersection does not pass through the segment
                    segRef = i;
                    intRef = i + 1;
                    pointRef = 0;
                    RunningTime = getRunningTime(ref segRef, ref intRef, ref pointRef);
                    // Column 2 of SegRunningTime holds the running time for this direction.
                    SegRunningTime[i, 2] = RunningTime;
                    ComputeProjectedProfile(i, i + 1, 0, RunningTime, DischargeProfile, ProjectedProfile);

                    segNo = i;
                    intNo = i + 1;
                    ComputePortionOnGreen(ref segNo, ref intNo, ProjectedProfile);
                }
                // The block time step runs once, after both directions of every segment are done.
                ComputeBlockTime();
            }
        }
        /*'This procedure sets the time of the green splits and the times when
  * 'each movement starts or ends.  These start and end times are specified
  * 'in sequential order starting from the start of the green
  */ 
        public void SetSystemCycleTime()
        {
            int i, j, k, l;
            float LeadGreenStart, lagGreenStart;
            object intRef, phaseRef;

            for (i = 1; i <= NbrIntersections; i++)
            {
                intRef = i;
                phaseRef = ReferencePhase[i];
                // getTimerNo gives the timer j that carries the reference phase. The ref values
                // are written back afterwards.
                j = getTimerNo(ref intRef, ref phaseRef);
                ReferencePhase[i] = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(phaseRef);
                // i is read back from intRef, so the loop counter follows whatever getTimerNo
                // leaves there.
                i = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(intRef);

                if (ReferencePoint[i] == 1)
                {
                    //'for type I coordination, base is the green start time of protect phase
                    LeadGreenStart = CycleModulo(i, Offset[i] + (PhaseSplitsN[i, ReferencePhase[i]] - TimerIntergreen[i, j]) + CycleLength[i]);
                    // The lag start is the lead start pushed back by timer j's green time
                    // (duration − intergreen), with a cycle added before reduction.
                    lagGreenStart = CycleModulo(i, LeadGreenStart - (TimerDuration[i, j] - TimerIntergreen[i, j]) + CycleLength[i]);
                }
                else
                {
                    //'for type II coordination, base is the last lag phase end
                    lagGreenStart = CycleModulo(i, Offset[i] - (TimerDuration[i, j] - TimerIntergreen[i, j]) + CycleLength[i]);
                }
                ///'Revised green start based on reference phase
                if (ReferencePhase[i] == 2)
                {
                    // Ring 1 (timers 1–4) is laid out from the reference timer. If that is timer
                    // 1, timers 1–3 follow each other, each starting where the previous one ends,
                    // and timer 4 is placed just before timer 1.
                    if (j == 1)
                    {
                        for (k = 1; k <= 3; k++)
                        {
                            TimerStartTime[i, k] = lagGreenStart;
                            lagGreenStart = CycleModulo(i, lagGreenStart + TimerDuration[i, k]);
                            TimerEndTime[i, k] = CycleModulo(i, TimerStartTime[i, k] + TimerDuration[i, k]);
                        }
                        lagGreenStart = TimerStartTime[i, j];
                        k = 4;
                        lagGreenStart = CycleModulo(i, lagGreenStart - TimerDuration[i, k] + CycleLength[i]);
                        TimerStartTime[i, k] = lagGreenStart;
                        TimerEndTime[i, k] = CycleModulo(i, TimerStartTime[i, k] + TimerDuration[i, k]);
                    }
                    else
                    {
                        ///'2nd phase lag phase of type II cordination, keep on                    
                        for (k = 2; k <= 3; k++)
                        {
                            TimerStartTime[i, k] = lagGreenStart;
                            lagGreenStart = CycleModulo(i, lagGreenStart + TimerDuration[i, k]);
                            TimerEndTime[i, k] = CycleModulo(i, TimerStartTime[i, k] + TimerDuration[i, k]);
                        }
                        lagGreenStart = TimerStartTime[i, j];
                        for (k = 1; k <= 4; k += 3)
                        {
                            lagGreenStart = CycleModulo(i, lagGreenStart - TimerDuration[i, k] + CycleLength[i]);
                            TimerStartTime[i, k] = lagGreenStart;
                            TimerEndTime[i, k] = CycleModulo(i, TimerStartTime[i, k] + TimerDuration[i, k]);
                        }
                    }

                    // For l = 1 and 3, the ring-2 timers 5 and 7 start with timers 1 and 3, and
                    // timers 6 and 8 end with timers 2 and 4. The remaining ends and starts come
                    // from each timer's own duration.
                    for (l = 1; l <= 4; l += 2)
                    {
                        TimerStartTime[i, l + 4] = TimerStartTime[i, l];
                        TimerEndTime[i, l + 5] = TimerEndTime[i, l + 1];
                        TimerEndTime[i, l + 4] = CycleModulo(i, TimerStartTime[i, l + 4] + TimerDuration[i, l + 4]);
                        TimerStartTime[i, l + 5] = CycleModulo(i, TimerEndTime[i, l + 5] - TimerDuration[i, l + 5] + CycleLength[i]);
                    }
                }
                else
                {
                    ///'Reference phase lead phase
                    if (j == 5)
                    {
                        // This mirrors the ring-1 layout on timers 5–8 when the reference phase is
                        // not 2.
                        for (k = 5; k <= 7; k++)
                        {
                            TimerStartTime[i, k] = lagGreenStart;
                            lagGreenStart = CycleModulo(i, lagGreenStart + TimerDuration[i, k]);
                            TimerEndTime[i, k] = CycleModulo(i, TimerStartTime[i, k] + TimerDuration[i, k]);
                        }
                        lagGreenStart = TimerStartTime[i, j];
                        k = 8;
                        lagGreenStart = CycleModulo(i, lagGreenStart - TimerDuration[i, k] + CycleLength[i]);
                        TimerStartTime[i, k] = lagGreenStart;
                        TimerEndTime[i, k] = CycleModulo(i, TimerStartTime[i, k] + TimerDuration[i, k]);
                    }
                    else
                    {
                        for (k = 6; k <= 7; k++)
                        {
                            TimerStartTime[i, k] = lagGreenStart;
                            lagGreenStart = CycleModulo(i, lagGreenStart + TimerDuration[i, k]);
                            TimerEndTime[i, k] = CycleModulo(i, TimerStartTime[i, k] + TimerDuration[i, k]);
                        }
                        ///'last lag phase ends, and the lead phase starts                
                        lagGreenStart = TimerStartTime[i, j];
                        for (k = 5; k <= 8; k += 3)
                        {
                            lagGreenStart = CycleModulo(i, lagGreenStart - TimerDuration[i, k] + CycleLength[i]);
                            TimerStartTime[i, k] = lagGreenStart;
                            TimerEndTime[i, k] = CycleModulo(i, TimerStartTime[i, k] + TimerDuration[i, k]);
                        }
                    }

                    // Ring 1 is then aligned to ring 2 the same way: 1 and 3 share starts with 5
                    // and 7, and 2 and 4 share ends with 6 and 8.
                    for (l = 1; l <= 4; l += 2)
                    {
                        TimerStartTime[i, l] = TimerStartTime[i, l + 4];
                        TimerEndTime[i, l + 1] = TimerEndTime[i, l + 5];
                        TimerEndTime[i, l] = CycleModulo(i, TimerStartTime[i, l] + TimerDuration[i, l]);
                        TimerStartTime[i, l + 1] = CycleModulo(i, TimerEndTime[i, l + 1] - TimerDuration[i, l + 1] + CycleLength[i]);
                    }
                }
            }

            // Modulo takes both values by ref, so the cycle value it leaves in cycleRef is written
            // back to CycleLength[intNo].
            float CycleModulo(int intNo, float value)
            {
                object valueRef = value;
                object cycleRef = CycleLength[intNo];
                float result = Modulo(ref valueRef, ref cycleRef);
                CycleLength[intNo] = Microsoft.VisualBasic.CompilerServices.Conversions.ToSingle(cycleRef);
                return result;
            }
        }

        /*"**********************************************************************************************
        'This subroutine runs the queue accumulation polygon, volume computations, maximum
        'allowable headway and average phase duration procedures for each intersection.
        '********************************************************************************************** */
        public void SignalizedIntersectionModule(ref object CalcMOEs)
        {
            int I;
            // Arrays sized 9×4 allow the 1-based timer indices 1–8 and group indices 1–3. They are
            // allocated once and reused for every intersection without being cleared.
            float[,] g_GreenTime = new float[9, 4];
            //(8,3)          Green time variable for each lane group (sec)
            float[,] g_HeadwayTime = new float[9, 4];
            //(8,3)          Headway time variable for each lane group (sec)
            float[,] g_CycleTime = new float[9, 4];
            //(8,3)          Cycle time variable for each lane group (sec)
            float[] IntCycleTimeN = new float[9];
            //(8)            Total cycle time variable
            float[,] TimerRedPortion = new float[9, 4];

            //***Queue Accumulation Polygon


            {
                // The intersection count is read once before the loop.
                int withBlock = NbrIntersections;

                for (I = 1; I <= withBlock; I = I + 1)
                {
                    // CalcMOEs is passed as a copy, so QueueAccumulationPolygon can't reassign the
                    // caller's argument.
                    object a = System.Runtime.CompilerServices.RuntimeHelpers.GetObjectValue(CalcMOEs);
                    object i = I;
                    QueueAccumulationPolygon(ref a, ref i);
                    // *****************************    Update g_GreenTime    *****************************
                    int I2 = I;
                    // The later steps pass the scratch arrays, so values written there by one call
                    // are in place for the calls after it in this iteration.
                    VolumeComputations(ref I2, g_GreenTime, g_HeadwayTime, TimerRedPortion, IntCycleTimeN, g_CycleTime);
                    int I3 = I;
                    MaximumAllowableHeadway(ref I3, g_HeadwayTime);
                    if (iChapt == 17)
                    {
                        object I_2 = I;
                        ComputeEquivalentMaxGreen(ref I_2);
                        I = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(I_2);
                    }
                    int I4 = I;
                    // I2, I3 and I4 are throw-away copies, so changes those calls make to their
                    // ref argument don't affect the loop.
                    ComputeAveragePhaseDuration(ref I4, g_GreenTime, g_HeadwayTime, TimerRedPortion, IntCycleTimeN, g_CycleTime);
                }
            }
        }


        // ******************************   Multisegment Spillback   ***************************
        public void SpillbackCheck()
        {
            int q;
            object segRef, fromRef, toRef, p, m, mMax, timeRef;
            float TimeStop = default;
            // With no segments, ControllingTime is not touched at all.
            if (NbrSegments != 0)
            {
                //unify spillback time
                ControllingTime = 999.0f;
                // Blockage propagate towards upstream
                for (q = 1; q <= NbrSegments; q++)
                {
                    // The upstream pass runs segments in ascending order, going from intersection
                    // q to q+1 with its own p, m and mMax values.
                    segRef = q;
                    fromRef = q;
                    toRef = q + 1;
                    p = 5;
                    m = 2;
                    mMax = 12;
                    // TimeStop starts at 0 for the first call. Each later call receives the
                    // previous segment's result and hands its own back through timeRef.
                    timeRef = TimeStop;
                    ComputeSpillbackTime(ref segRef, ref fromRef, ref toRef, ref p, ref m, ref mMax, ref timeRef);
                    TimeStop = Microsoft.VisualBasic.CompilerServices.Conversions.ToSingle(timeRef);

                    // ControllingTime keeps the smallest stop time over both passes. For example,
                    // results of 40, 25 and 60 leave 25, and if every result is 999 or more it
                    // stays at 999.
                    if (TimeStop < ControllingTime)
                        ControllingTime = TimeStop;
                }
                // Blockage propagate towards downstream
                for (q = NbrSegments; q >= 1; q--)
                {
                    // The downstream pass runs segments in descending order with from and to
                    // swapped. TimeStop carries over from the last upstream call.
                    segRef = q;
                    fromRef = q + 1;
                    toRef = q;
                    p = 1;
                    m = 6;
                    mMax = 16;
                    timeRef = TimeStop;
                    ComputeSpillbackTime(ref segRef, ref fromRef, ref toRef, ref p, ref m, ref mMax, ref timeRef);
                    TimeStop = Microsoft.VisualBasic.CompilerServices.Conversions.ToSingle(timeRef);

                    if (TimeStop < ControllingTime)
                        ControllingTime = TimeStop;
                }
            }
        }


        // *********************************************************
        // This subroutine updates Intersection capacity after signal timing calculation
        public void UpdateIntCapacity()
        {
            int i, j, k, l;
            float Portion_UnmetDmd;
            // OverflowDuration is reused for every intersection, and getUnmetDemandDuration
            // refills it along with Overflow_Total.
            float[,] OverflowDuration = new float[9, 4];
            float Overflow_Total = default;

            {
                int withBlock = NbrIntersections;

                for (i = 1; i <= withBlock; i = i + 1)
                {
                    int intNo = i;
                    getUnmetDemandDuration(ref intNo, OverflowDuration, ref Overflow_Total);

                    for (j = 1; j <= 8; j = j + 1)
                    {
                        for (k = 1; k <= 3; k = k + 1)
                        {
                            l = TimerPhaseAssign[i, j, k];
                            // A group's own overflow duration is used when it is positive.
                            // Otherwise the intersection's total overflow sets the share of the
                            // analysis period.
                            if (OverflowDuration[j, k] > 0)
                            {
                                Portion_UnmetDmd = (float)(OverflowDuration[j, k] / AnalysisTime);
                            }
                            else
                            {
                                Portion_UnmetDmd = (float)(Overflow_Total / AnalysisTime);
                            }

                            // Capacity becomes a time-weighted blend of saturated and current
                            // capacity. For example, 300 s of overflow in a 900 s analysis period,
                            // saturated 1500 and current 1800 give 1500/3 + 1800·2/3 = 1700.
                            IntCapacityN[i, l] = (float)(IntSaturatedCapacityN[i, l] * Portion_UnmetDmd + IntCapacityN[i, l] * (1.0 - Portion_UnmetDmd));
                            // I_738 REVISION
                        }
                    }
                }


            }
        }



    }
}
