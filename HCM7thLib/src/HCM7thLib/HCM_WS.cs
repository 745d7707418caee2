/*
 * Computes per-timer saturation flows and volumes, origin-destination inputs, turn delay and
 * incremental delay for a signalized street model, and sequences those steps into analysis runs.
 * Every method reads and writes shared class arrays indexed by intersection or segment, timer or
 * access point, and movement; values pass between methods only through those arrays, plus boxed
 * ref arguments that are copied back after each call. EvaluateIntersection and
 * EvaluateStreetSystem run a fixed order: setup, an optional preliminary iteration loop, a main
 * loop of maxIterations passes, then delay and performance modules. The helpers fill timer and
 * group arrays, which later modules then read.
 */
using System;
using Microsoft.VisualBasic.CompilerServices;

namespace HCM7thLib
{
    public partial class HCM : GlobalConstants
    {

        /// <summary>
        /// Visits timers 1 to 8 of the intersection whose index arrives boxed in intNo. J is never
        /// changed inside the loop, so the do-while always makes exactly eight passes. Each timer
        /// with lanes is sent down one branch chosen by its left-turn mode and its lane layout.
        /// That branch writes TimerGroupSatFlow and TimerGroupVolume in group slots 1 (left), 2
        /// (through) and 3 (right), plus TimerMvmtSatFlow, or hands the work to a shared-lane
        /// helper. ComputeProtRightTurn runs once, after all eight timers are filled.
        /// </summary>
        public void ComputeVolumePortionsAndSatFlow(ref object intNo)
        {
            // Compute the demand volume group served during each phase-timer combination.
            // Assign permissive left-turn flow to the current demand array, to be used for the Queue module.
            // Compute saturation flow rates.

            int I = Conversions.ToInteger(intNo);
            int J = 1;
            // These four are declared outside the timer loop, so the value one timer leaves behind
            // is the input the next timer passes to ComputeFlowInGdiff or PermittedSatFlow. They
            // start at zero for timer 1.
            float SatFlowPermN = default;
            float LTGapTimer = default;
            float SatFlowGdiff = default;
            float QGdiffFlow = default;

            do
            {
                // Slot 0 of TimerPhaseAssign holds the phase number for this timer. Slots 1 to 3
                // hold the movement indices of the left, through and right movements, which serve
                // as the second index into every IntXxxN array below.
                int call = TimerPhaseAssign[I, J, 0];
                int LT = TimerPhaseAssign[I, J, 1];
                int TH = TimerPhaseAssign[I, J, 2];
                int RT = TimerPhaseAssign[I, J, 3];

                // The checked addition throws OverflowException instead of wrapping if the lane
                // counts are absurdly large.
                int totalLanes = checked(IntLanesN[I, LT] + IntLanesN[I, TH] + IntLanesN[I, RT]);

                // These outputs are reset for every timer before ComputePhaseAndTimerSettings
                // fills them, so nothing leaks from the previous timer through them.
                int PermLTDelayFactorFlag = 0;
                int ProtLTDelayFactorFlag = 0;

                int LTLanes = 0;

                float PermittedLTSatFlow = 0.0f;  // this calculation needs to be saved for the modified iteration
                float SharedLanesSatFlowReduction = 0.0f;

                int SharedTH = 0;
                int SharedRT = 0;
                int ProtPermOpposing = 0;  // left turn is phases 4/8
                int ProtPermLeading = 0;  // left turn is phases 1/5
                // A timer whose three movements have no lanes at all is skipped. None of its
                // Timer* entries are written here, so they keep whatever values they already held.
                if ((totalLanes > 0))
                {
                    // The callee takes ref object, so each value is boxed. Only the outputs read
                    // back below are used; changes made through argI or argJ are dropped, and TH
                    // and RT are not passed.
                    object argI = I;
                    object argJ = J;
                    object argcall = call;
                    object argLT = LT;
                    object argProtLTDelayFactorFlag = ProtLTDelayFactorFlag;
                    object argPermLTDelayFactorFlag = PermLTDelayFactorFlag;
                    object argLTLanes = LTLanes;
                    object argProtPermOpposing = ProtPermOpposing;
                    object argProtPermLeading = ProtPermLeading;
                    object argSharedTH = SharedTH;
                    object argSharedRT = SharedRT;
                    object argPermittedLTSatFlow = PermittedLTSatFlow;
                    object argSharedLanesSatFlowReduction = SharedLanesSatFlowReduction;
                    ComputePhaseAndTimerSettings(ref argI, ref argJ, ref argcall, ref argLT, ref argProtLTDelayFactorFlag, ref argPermLTDelayFactorFlag, ref argLTLanes, ref argProtPermOpposing, ref argProtPermLeading, ref argSharedTH, ref argSharedRT, ref argPermittedLTSatFlow, ref argSharedLanesSatFlowReduction);
                    SharedLanesSatFlowReduction = Conversions.ToSingle(argSharedLanesSatFlowReduction);
                    PermittedLTSatFlow = Conversions.ToSingle(argPermittedLTSatFlow);
                    SharedRT = Conversions.ToInteger(argSharedRT);
                    SharedTH = Conversions.ToInteger(argSharedTH);
                    ProtPermLeading = Conversions.ToInteger(argProtPermLeading);
                    ProtPermOpposing = Conversions.ToInteger(argProtPermOpposing);
                    LTLanes = Conversions.ToInteger(argLTLanes);
                    PermLTDelayFactorFlag = Conversions.ToInteger(argPermLTDelayFactorFlag);
                    ProtLTDelayFactorFlag = Conversions.ToInteger(argProtLTDelayFactorFlag);
                    // LT and call are read back, so the mode lookup and lane tests below use the
                    // callee's values for them. TH and RT still come from TimerPhaseAssign.
                    LT = Conversions.ToInteger(argLT);
                    call = Conversions.ToInteger(argcall);
                    // This is the permitted effective green for the timer, passed to the gap and
                    // shared-lane helpers.
                    float effGreenTime = TimerPermEffGreen[I, J];
                    // Timer duration less intergreen and the through movement's start-up lost
                    // time, plus its end use. Example: 30 - 5 - 2 + 2 = 25.
                    float cycleTimeForFSU = TimerDuration[I, J] - TimerIntergreen[I, J] - IntStartUpLostTimeN[I, TH] + IntEndUseN[I, TH];
                    // The value is clamped to at least 0.1 so the helpers that receive it never
                    // see zero or a negative number.
                    if ((cycleTimeForFSU < 0.1f))
                    {
                        cycleTimeForFSU = 0.1f; // avoid divide by 0
                    }
                    // The adjusted rate is the base saturation flow times the movement's lane-use,
                    // spillback and mid-segment factors. Example: 1900 × 0.95 × 1 × 1 = 1805. Only
                    // the right-turn rate also includes the parking/bus and ped/bike adjustments.
                    float altSatFlowLT = IntSatFlowN[I, LT] * IntLaneUseFactorN[I, LT] * IntSpillbackFactorN[I, LT] * IntMidSegCapFactorN[I, LT];
                    float altSatFlowTH = IntSatFlowN[I, TH] * IntLaneUseFactorN[I, TH] * IntSpillbackFactorN[I, TH] * IntMidSegCapFactorN[I, TH];
                    float altSatFlowRT = IntSatFlowN[I, RT] * IntParkBusSatFlowAdjN[I, RT] * IntPedBikeSatFlowAdjN[I, RT] * IntLaneUseFactorN[I, RT] * IntSpillbackFactorN[I, RT] * IntMidSegCapFactorN[I, RT];
                    // The ?? "" makes a null mode compare as an empty string, so it matches none
                    // of the five mode strings. A timer whose mode matches no branch gets no
                    // writes.
                    if ((PhaseLeftModeN[I, call] ?? "") == "Pr/Pm")
                    {
                        // Protected-plus-permitted left: handled only when exclusive left lanes
                        // exist. Through and right movements get no group entries in this branch.
                        if (IntLanesN[I, LT] > 0)
                        {
                            object argI1 = I;
                            object argJ1 = J;
                            object argLT1 = LT;
                            object argTH = TH;
                            object argRT = RT;
                            // The inputs are the adjusted left rate, a k factor of 1.0 and a gap
                            // of 0.0, both boxed as double. The outputs read back are the G timer,
                            // the saturation flow in the green difference, and its flow.
                            object argbaseSatFlowN = altSatFlowLT;
                            object argkFacN = 1.0;
                            object argeffGreenTime = effGreenTime;
                            object argCurTimerServeTime = TimerPermServeTime[I, J];  // used to correct saturation flow for the last phase
                            object argGap = 0.0;
                            object argG = LTGapTimer;
                            object argSatFlowGdiff = SatFlowGdiff;
                            object argQGdiffFlow = QGdiffFlow;
                            ComputeFlowInGdiff(ref argI1, ref argJ1, ref argLT1, ref argTH, ref argRT, ref argbaseSatFlowN, ref argkFacN, ref argeffGreenTime, ref argCurTimerServeTime, ref argGap, ref argG, ref argSatFlowGdiff, ref argQGdiffFlow);
                            QGdiffFlow = Conversions.ToSingle(argQGdiffFlow);
                            SatFlowGdiff = Conversions.ToSingle(argSatFlowGdiff);
                            LTGapTimer = Conversions.ToSingle(argG);
                            // The green-difference saturation flow is stored per timer before the
                            // permitted rate is worked out.
                            TimerGdiffSatFlow[I, J] = SatFlowGdiff;
                            // PermittedSatFlow gets the permitted-left rate from
                            // ComputePhaseAndTimerSettings and the SatFlowPermN left over from an
                            // earlier timer. Its second argument is read back as the new
                            // SatFlowPermN.
                            object argbaseCycleToUse = PermittedLTSatFlow;
                            object argDaySatAdjN = SatFlowPermN;
                            PermittedSatFlow(ref argbaseCycleToUse, ref argDaySatAdjN);
                            SatFlowPermN = Conversions.ToSingle(argDaySatAdjN);
                            // The permitted rate is scaled by the left movement's
                            // grade/heavy-vehicle/area, ped/bike, lane-use, spillback and
                            // mid-segment factors.
                            TimerPermSatFlow[I, J] = SatFlowPermN * IntLaneGradeHVAreaFactorsN[I, LT] * IntPedBikeSatFlowAdjN[I, LT] * IntLaneUseFactorN[I, LT] * IntSpillbackFactorN[I, LT] * IntMidSegCapFactorN[I, LT];
                            // The per-lane protected rate is the adjusted left rate divided by
                            // LeftTurnEquivalency. Example: with an equivalency of 1.05, 1805 /
                            // 1.05 ≈ 1719.
                            TimerGroupSatFlow[I, J, 1] = altSatFlowLT / LeftTurnEquivalency;
                            TimerGroupVolume[I, J, 1] = IntVolumeN[I, LT];
                            // The movement rate is the per-lane rate times the lane count.
                            // Example: 1719 × 2 = 3438.
                            TimerMvmtSatFlow[I, J, 1] = TimerGroupSatFlow[I, J, 1] * IntLanesN[I, LT];
                        }
                    }
                    else if ((PhaseLeftModeN[I, call] ?? "") == "Prot.")
                    {
                        // Protected-only left: the same group and movement writes as the
                        // protected-plus-permitted case, with no gap or permitted-rate step.
                        if (IntLanesN[I, LT] > 0)
                        {
                            TimerGroupSatFlow[I, J, 1] = altSatFlowLT / LeftTurnEquivalency;
                            TimerGroupVolume[I, J, 1] = IntVolumeN[I, LT];
                            TimerMvmtSatFlow[I, J, 1] = TimerGroupSatFlow[I, J, 1] * IntLanesN[I, LT];
                        }
                    }
                    else if ((PhaseLeftModeN[I, call] ?? "") == "--" & (TimerProtPermWithShared[I, J] == 0))
                    {
                        // No defined left mode and no shared protected/permitted flag: an
                        // exclusive right lane means the through and right movements are each
                        // written as their own group.
                        if (IntLanesN[I, RT] > 0)
                        {
                            if (IntLanesN[I, TH] > 0)
                            {
                                // With zero through lanes, group slot 2 keeps its old rate. Its
                                // movement rate below is still multiplied by zero lanes and
                                // becomes 0.
                                TimerGroupSatFlow[I, J, 2] = altSatFlowTH;
                                TimerGroupVolume[I, J, 2] = IntVolumeN[I, TH];
                            }

                            // The right rate is divided by RightTurnEquivalency. Example: 1805 /
                            // 1.18 ≈ 1530 vehicles per lane.
                            float rtEquiv = RightTurnEquivalency;
                            TimerGroupSatFlow[I, J, 3] = altSatFlowRT / rtEquiv;
                            TimerGroupVolume[I, J, 3] = IntVolumeN[I, RT];
                            TimerMvmtSatFlow[I, J, 2] = TimerGroupSatFlow[I, J, 2] * IntLanesN[I, TH];
                            TimerMvmtSatFlow[I, J, 3] = TimerGroupSatFlow[I, J, 3] * IntLanesN[I, RT];
                        }
                        else if ((IntLanesN[I, RT] == 0))
                        {
                            // With no exclusive right lane, PortionTurnsInSharedTRlane splits the
                            // through and right volumes in the shared lane. Nothing is copied back
                            // from it, so its results reach this method only through shared state.
                            object argI2 = I;
                            object argJ2 = J;
                            object argTH1 = TH;
                            object argRT1 = RT;
                            PortionTurnsInSharedTRlane(ref argI2, ref argJ2, ref argTH1, ref argRT1);
                        }
                    }
                    else if ((PhaseLeftModeN[I, call] ?? "") == "Perm.")
                    {
                        // Permitted left: four lane layouts are told apart by which of left, right
                        // and through have lanes. A layout that matches none of them, such as zero
                        // through lanes without exclusive left and right lanes, writes nothing.
                        if (IntLanesN[I, LT] > 0f & IntLanesN[I, RT] > 0)
                        {
                            object argI1 = I;
                            object argJ1 = J;
                            object argLT1 = LT;
                            object argTH = TH;
                            object argRT = RT;
                            object argbaseSatFlowN = altSatFlowLT;
                            object argkFacN = 1.0;
                            object argeffGreenTime = effGreenTime;
                            object argCurTimerServeTime = TimerPermServeTime[I, J];  // used to correct saturation flow for the last phase
                            object argGap = 0.0;
                            object argG = LTGapTimer;
                            object argSatFlowGdiff = SatFlowGdiff;
                            object argQGdiffFlow = QGdiffFlow;
                            // The gap computation is the same as in the protected-plus-permitted
                            // branch, and so is its write to TimerGdiffSatFlow.
                            ComputeFlowInGdiff(ref argI1, ref argJ1, ref argLT1, ref argTH, ref argRT, ref argbaseSatFlowN, ref argkFacN, ref argeffGreenTime, ref argCurTimerServeTime, ref argGap, ref argG, ref argSatFlowGdiff, ref argQGdiffFlow);
                            QGdiffFlow = Conversions.ToSingle(argQGdiffFlow);
                            SatFlowGdiff = Conversions.ToSingle(argSatFlowGdiff);
                            LTGapTimer = Conversions.ToSingle(argG);
                            TimerGdiffSatFlow[I, J] = SatFlowGdiff;
                            object argI3 = I;
                            object argJ3 = J;
                            object argLT2 = LT;
                            object argintNo = PermittedLTSatFlow;
                            object argPermittedLTSatFlow1 = SharedLanesSatFlowReduction;
                            // The permitted-left rate and shared-lane reduction go to
                            // SatFlowforPermExclLefts. None of its boxed arguments are read back.
                            SatFlowforPermExclLefts(ref argI3, ref argJ3, ref argLT2, ref argintNo, ref argPermittedLTSatFlow1);
                            if ((IntLanesN[I, TH] > 0))
                            {
                                TimerGroupSatFlow[I, J, 2] = altSatFlowTH;
                                TimerGroupVolume[I, J, 2] = IntVolumeN[I, TH];
                            }

                            // The through and right groups are then set exactly as in the
                            // no-left-mode branch with an exclusive right lane.
                            float rtEquiv = RightTurnEquivalency;
                            TimerGroupSatFlow[I, J, 3] = altSatFlowRT / rtEquiv;
                            TimerGroupVolume[I, J, 3] = IntVolumeN[I, RT];
                            TimerMvmtSatFlow[I, J, 2] = TimerGroupSatFlow[I, J, 2] * IntLanesN[I, TH];
                            TimerMvmtSatFlow[I, J, 3] = TimerGroupSatFlow[I, J, 3] * IntLanesN[I, RT];
                        }
                        else if ((IntLanesN[I, LT] > 0f & IntLanesN[I, RT] == 0 & IntLanesN[I, TH] > 0))
                        {
                            // Exclusive left lanes, no right lane: the gap and exclusive-left
                            // steps come first, then the through and right movements are split
                            // through the shared through/right helper.
                            object argI4 = I;
                            object argJ4 = J;
                            object argLT3 = LT;
                            object argTH2 = TH;
                            object argRT2 = RT;
                            object argbaseSatFlowN1 = altSatFlowLT;
                            object argkFacN1 = 1.0;
                            object argeffGreenTime1 = effGreenTime;
                            object argCurTimerServeTime1 = TimerPermServeTime[I, J];  // used to correct saturation flow for the last phase
                            object argGap1 = 0.0;
                            object argG1 = LTGapTimer;
                            object argSatFlowGdiff1 = SatFlowGdiff;
                            object argQGdiffFlow1 = QGdiffFlow;
                            ComputeFlowInGdiff(ref argI4, ref argJ4, ref argLT3, ref argTH2, ref argRT2, ref argbaseSatFlowN1, ref argkFacN1, ref argeffGreenTime1, ref argCurTimerServeTime1, ref argGap1, ref argG1, ref argSatFlowGdiff1, ref argQGdiffFlow1);
                            QGdiffFlow = Conversions.ToSingle(argQGdiffFlow1);
                            SatFlowGdiff = Conversions.ToSingle(argSatFlowGdiff1);
                            LTGapTimer = Conversions.ToSingle(argG1);
                            TimerGdiffSatFlow[I, J] = SatFlowGdiff;
                            object argI5 = I;
                            object argJ5 = J;
                            object argLT4 = LT;
                            object argintNo1 = PermittedLTSatFlow;
                            object argDaySatAdjN1 = SharedLanesSatFlowReduction;
                            SatFlowforPermExclLefts(ref argI5, ref argJ5, ref argLT4, ref argintNo1, ref argDaySatAdjN1);
                            object argI6 = I;
                            object argJ6 = J;
                            object argTH3 = TH;
                            object argRT3 = RT;
                            PortionTurnsInSharedTRlane(ref argI6, ref argJ6, ref argTH3, ref argRT3);
                        }
                        else if ((IntLanesN[I, LT] == 0 & IntLanesN[I, RT] > 0f & IntLanesN[I, TH] > 0))
                        {
                            // No exclusive left, with exclusive right and through lanes: the left
                            // shares a lane. The effective green, the clamped timer time and the
                            // permitted-left values go to PortionTurnsInSharedLTRlane with case
                            // code 7.
                            object argI9 = I;
                            object argJ9 = J;
                            object argLT7 = LT;
                            object argTH4 = TH;
                            object argRT5 = RT;
                            object argeffGreenTime2 = effGreenTime;
                            object argcycleTimeForFSU2 = cycleTimeForFSU;
                            object argPermittedLTSatFlow2 = PermittedLTSatFlow;
                            object argSharedLanesSatFlowReduction2 = SharedLanesSatFlowReduction;
                            object argCase2 = 7;
                            PortionTurnsInSharedLTRlane(ref argI9, ref argJ9, ref argLT7, ref argTH4, ref argRT5, ref argeffGreenTime2, ref argcycleTimeForFSU2, ref argPermittedLTSatFlow2, ref argSharedLanesSatFlowReduction2, ref argCase2);
                        }
                        else if ((IntLanesN[I, LT] == 0 & IntLanesN[I, RT] == 0 & IntLanesN[I, TH] > 0))
                        {
                            // Only through lanes: the same call with case code 8. That code is the
                            // only thing telling this layout apart from the previous one in the
                            // helper's arguments.
                            object argI12 = I;
                            object argJ12 = J;
                            object argLT10 = LT;
                            object argTH5 = TH;
                            object argRT7 = RT;
                            object argeffGreenTime3 = effGreenTime;
                            object argcycleTimeForFSU3 = cycleTimeForFSU;
                            object argPermittedLTSatFlow3 = PermittedLTSatFlow;
                            object argSharedLanesSatFlowReduction3 = SharedLanesSatFlowReduction;
                            object argCase3 = 8;
                            PortionTurnsInSharedLTRlane(ref argI12, ref argJ12, ref argLT10, ref argTH5, ref argRT7, ref argeffGreenTime3, ref argcycleTimeForFSU3, ref argPermittedLTSatFlow3, ref argSharedLanesSatFlowReduction3, ref argCase3);
                        }
                    }
                    else if ((PhaseLeftModeN[I, call] ?? "") == "Split")
                    {
                        // Split Phasing, no protected or permitted left turn
                        if (IntLanesN[I, LT] > 0f & IntLanesN[I, RT] > 0)
                        {
                            // Both values are zero, so SatFlowforPermExclLefts gets no
                            // permitted-left rate or reduction here. No gap computation precedes
                            // it, unlike the permitted branch.
                            object argI13 = I;
                            object argJ13 = J;
                            object argLT11 = LT;
                            object argintNo4 = 0.0;
                            object argDaySatAdjN7 = 0.0;
                            SatFlowforPermExclLefts(ref argI13, ref argJ13, ref argLT11, ref argintNo4, ref argDaySatAdjN7);
                            if ((IntLanesN[I, TH] > 0))
                            {
                                TimerGroupSatFlow[I, J, 2] = altSatFlowTH;
                                TimerGroupVolume[I, J, 2] = IntVolumeN[I, TH];
                            }

                            float rtEquiv = RightTurnEquivalency;
                            TimerGroupSatFlow[I, J, 3] = altSatFlowRT / rtEquiv;
                            TimerGroupVolume[I, J, 3] = IntVolumeN[I, RT];
                            TimerMvmtSatFlow[I, J, 2] = TimerGroupSatFlow[I, J, 2] * IntLanesN[I, TH];
                            TimerMvmtSatFlow[I, J, 3] = TimerGroupSatFlow[I, J, 3] * IntLanesN[I, RT];
                        }
                        else if ((IntLanesN[I, LT] > 0f & IntLanesN[I, RT] == 0 & IntLanesN[I, TH] > 0))
                        {
                            // Exclusive left and through lanes, no right lane: the exclusive-left
                            // step runs with zero inputs, then the through and right movements are
                            // split in their shared lane.
                            object argI14 = I;
                            object argJ14 = J;
                            object argLT12 = LT;
                            object argintNo5 = 0.0;
                            object argDaySatAdjN9 = 0.0;
                            SatFlowforPermExclLefts(ref argI14, ref argJ14, ref argLT12, ref argintNo5, ref argDaySatAdjN9);
                            object argI15 = I;
                            object argJ15 = J;
                            object argTH6 = TH;
                            object argRT8 = RT;
                            PortionTurnsInSharedTRlane(ref argI15, ref argJ15, ref argTH6, ref argRT8);
                        }
                        else if ((IntLanesN[I, LT] == 0 & IntLanesN[I, RT] > 0f & IntLanesN[I, TH] > 0))
                        {
                            // It doesn't make sense to assign exclusive left to shared protected LT
                            // Since this mvmt has nothing, this doesn't change queue or delay
                            object argI17 = I;
                            // cycleTimeForFSU fills both time arguments, and the permitted-left
                            // rate and reduction are both zero. The case code passed is 11.
                            object argJ17 = J;
                            object argLT14 = LT;
                            object argTH7 = TH;
                            object argRT10 = RT;
                            object argcycleTimeForFSU4 = cycleTimeForFSU;
                            object argcycleTimeForFSU5 = cycleTimeForFSU;
                            object argPermittedLTSatFlow4 = 0.0;
                            object argSharedLanesSatFlowReduction4 = 0.0;
                            object argCase4 = 11;
                            PortionTurnsInSharedLTRlane(ref argI17, ref argJ17, ref argLT14, ref argTH7, ref argRT10, ref argcycleTimeForFSU4, ref argcycleTimeForFSU5, ref argPermittedLTSatFlow4, ref argSharedLanesSatFlowReduction4, ref argCase4);
                        }
                        else if ((IntLanesN[I, LT] == 0 & IntLanesN[I, RT] == 0 & IntLanesN[I, TH] > 0))
                        {
                            // Only through lanes under split phasing: the same argument pattern as
                            // the previous call, with case code 12.
                            object argI19 = I;
                            object argJ19 = J;
                            object argLT16 = LT;
                            object argTH8 = TH;
                            object argRT12 = RT;
                            object argcycleTimeForFSU6 = cycleTimeForFSU;
                            object argcycleTimeForFSU7 = cycleTimeForFSU;
                            object argPermittedLTSatFlow5 = 0.0;
                            object argSharedLanesSatFlowReduction5 = 0.0;
                            object argCase5 = 12;
                            PortionTurnsInSharedLTRlane(ref argI19, ref argJ19, ref argLT16, ref argTH8, ref argRT12, ref argcycleTimeForFSU6, ref argcycleTimeForFSU7, ref argPermittedLTSatFlow5, ref argSharedLanesSatFlowReduction5, ref argCase5);
                            // The right lane is shared right-turn, meant to be permitted with opposing right- and thru-turns
                            // there is nothing in here, any right-turn volume in this lane uses it during the protected
                            // phase so counts as permitted turns only
                        }
                    }
                    else if ((PhaseLeftModeN[I, call] ?? "") == "--" & TimerProtPermWithShared[I, J] > 0)
                    {
                        // Split phasing, no defined left, LTRlane
                        float cycleTimeForLT_Prot = TimerDuration[I, ProtPermOpposing] - TimerIntergreen[I, ProtPermOpposing] - (IntStartUpLostTimeN[I, LT]) + (IntEndUseN[I, LT]);
                        // The protected-left time uses timer ProtPermOpposing, as returned by
                        // ComputePhaseAndTimerSettings, together with the left movement's lost
                        // time and end use. Like cycleTimeForFSU, it is clamped to at least 0.1.
                        if ((cycleTimeForLT_Prot < 0.1f))
                        {
                            cycleTimeForLT_Prot = 0.1f;
                        }

                        // Shared left/through/right lane with an exclusive right lane. The first
                        // time passed is the through time minus the protected-left time, the
                        // second is the protected-left time, and the case code is 13. Example: 25
                        // - 10 = 15, and 10.
                        if (IntLanesN[I, LT] == 0 & IntLanesN[I, RT] > 0 & IntLanesN[I, TH] > 0)
                        {
                            object argI20 = I;
                            object argJ20 = J;
                            object argLT17 = LT;
                            object argTH9 = TH;
                            object argRT13 = RT;
                            // The argument names here do not describe what is passed. By position
                            // these are the two times, the permitted-left rate, the shared-lane
                            // reduction and the case code.
                            object argbaseSatFlowN6 = cycleTimeForFSU - cycleTimeForLT_Prot;
                            object argkFacN6 = cycleTimeForLT_Prot;
                            object argeffGreenTime6 = PermittedLTSatFlow;
                            object argCurTimerServeTime6 = SharedLanesSatFlowReduction;
                            object argGap6 = 13;
                            PortionTurnsInSharedLTRlane(ref argI20, ref argJ20, ref argLT17, ref argTH9, ref argRT13, ref argbaseSatFlowN6, ref argkFacN6, ref argeffGreenTime6, ref argCurTimerServeTime6, ref argGap6);
                        }
                        else if (IntLanesN[I, LT] == 0 & IntLanesN[I, RT] == 0 & IntLanesN[I, TH] > 0)
                        {
                            // Only through lanes: the same time split, with case code 14.
                            object argI21 = I;
                            object argJ21 = J;
                            object argLT18 = LT;
                            object argTH10 = TH;
                            object argRT14 = RT;
                            object argbaseSatFlowN7 = cycleTimeForFSU - cycleTimeForLT_Prot;
                            object argkFacN7 = cycleTimeForLT_Prot;
                            object argeffGreenTime7 = PermittedLTSatFlow;
                            object argCurTimerServeTime7 = SharedLanesSatFlowReduction;
                            object argGap7 = 14;
                            PortionTurnsInSharedLTRlane(ref argI21, ref argJ21, ref argLT18, ref argTH10, ref argRT14, ref argbaseSatFlowN7, ref argkFacN7, ref argeffGreenTime7, ref argCurTimerServeTime7, ref argGap7);
                        }
                    }
                }

                // The checked increment moves to the next timer. The loop ends after timer 8.
                J = checked(J + 1);
            }
            while ((J <= 8));

            // This runs after all group arrays for the intersection are filled, so it sees every
            // timer's results.
            ComputeProtRightTurn();
        }

        /// <summary>
        /// Builds inputs for ComputeODs in two sweeps: direction code 1 over segments in ascending
        /// order, then direction code 2 in descending order. For each segment there is one call per
        /// access point, then a closing call with J = 0 that uses volumes from the intersection at
        /// the far end. The same two five-slot arrays are passed by reference to every call. Slot 0
        /// is never written, slots 1 to 3 hold the three movement volumes and slot 4 holds the
        /// accumulated sums.
        /// </summary>
        public void DefineODmatrix()
        {
            // Create OD Matrix with thru, left, and right breakouts at each access point
            int I, J, K;
            // Slots 1 to 3 of this array are set once per segment. Every access-point call in that
            // segment, and the closing call, reuses them.
            float[] kCarsToApproach = new float[5] { 0.0f, 0.0f, 0.0f, 0.0f, 0.0f };//entering major approach vol generator
            float[] kCarsFromAPvol = new float[5] { 0.0f, 0.0f, 0.0f, 0.0f, 0.0f };//turns volume

            // With no segments, neither sweep runs and ComputeODs is never called.
            if ((NbrSegments != 0))
            {
                int loopTo = NbrSegments;
                // Direction-1 sweep: segments are visited from the first to the last.
                for (I = 1; I <= loopTo; I++)
                {
                    //Westbound major approach 
                    // computes the OD matrix from opposite direction at each segment
                    kCarsToApproach[1] = IntDischargeVolumeN[I, 7]; // Westbound Direction-Seg Cap
                    kCarsToApproach[2] = IntDischargeVolumeN[I, 2]; // Westbound Direction-Seg Cap
                    kCarsToApproach[3] = IntDischargeVolumeN[I, 18];
                    // Access points are taken in ascending order, so for each one, the sums cover
                    // the access points before it.
                    int loopTo1 = NbrAccessPoints[I];
                    for (J = 1; J <= loopTo1; J++)
                    {
                        // Volumes 1 to 3 of this access point fill the from-access-point slots.
                        kCarsFromAPvol[1] = AcPtVolumeH[I, J, 1];
                        kCarsFromAPvol[2] = AcPtVolumeH[I, J, 2];
                        kCarsFromAPvol[3] = AcPtVolumeH[I, J, 3];
                        // Slot 4 is reset before each access point, so no sum carries over from
                        // the previous one.
                        kCarsToApproach[4] = 0.0f;
                        kCarsFromAPvol[4] = 0.0f;
                        int loopTo2 = J - 1;
                        // Sums slots 10 and 9 into the to-approach total and slots 1 and 3 into
                        // the from total, over access points 1 to J-1. For J = 1 the loop body
                        // never runs. For J = 3 it adds access points 1 and 2.
                        for (K = 1; K <= loopTo2; K++)
                        {
                            kCarsToApproach[4] = kCarsToApproach[4] + AcPtVolumeH[I, K, 10] + AcPtVolumeH[I, K, 9];
                            kCarsFromAPvol[4] = kCarsFromAPvol[4] + AcPtVolumeH[I, K, 1] + AcPtVolumeH[I, K, 3];
                        }
                        // The segment's unsignalized volumes for movements 7, 2 and 18, plus its
                        // RTOR volume for 18, go into every to-approach sum. The from sum gets no
                        // such addition in the per-access-point calls.
                        kCarsToApproach[4] = kCarsToApproach[4] + IntUnsigVolumeN[I, 7] + IntUnsigVolumeN[I, 2] + IntUnsigVolumeN[I, 18] + IntRTORVolumeN[I, 18];
                        // These locals exist only because ComputeODs takes ref int. Nothing is
                        // read back from them.
                        int argI = I;
                        int argJ = J;
                        int argod_direc = 1;
                        ComputeODs(ref argI, ref argJ, ref argod_direc, kCarsToApproach, kCarsFromAPvol);
                    }
                    // For the closing call, the from slots take movements 5, 2 and 12 of
                    // intersection I+1. IntVolumeN therefore needs a row for NbrSegments+1.
                    kCarsFromAPvol[1] = IntVolumeN[I + 1, 5];
                    kCarsFromAPvol[2] = IntVolumeN[I + 1, 2];
                    kCarsFromAPvol[3] = IntVolumeN[I + 1, 12];
                    kCarsToApproach[4] = 0.0f;
                    kCarsFromAPvol[4] = 0.0f;
                    var loopTo3 = NbrAccessPoints[I];
                    // Here the sums cover every access point of the segment, not just those before
                    // one point.
                    for (K = 1; K <= loopTo3; K++)
                    {
                        // first accumulate the demand at each access point
                        kCarsToApproach[4] = kCarsToApproach[4] + AcPtVolumeH[I, K, 10] + AcPtVolumeH[I, K, 9];
                        kCarsFromAPvol[4] = kCarsFromAPvol[4] + AcPtVolumeH[I, K, 1] + AcPtVolumeH[I, K, 3];
                    }
                    kCarsToApproach[4] = kCarsToApproach[4] + IntUnsigVolumeN[I, 7] + IntUnsigVolumeN[I, 2] + IntUnsigVolumeN[I, 18] + IntRTORVolumeN[I, 18];
                    // Only the closing call adds the far intersection's unsignalized and RTOR
                    // volumes to the from sum.
                    kCarsFromAPvol[4] = kCarsFromAPvol[4] + IntUnsigVolumeN[I + 1, 5] + IntUnsigVolumeN[I + 1, 2] + IntUnsigVolumeN[I + 1, 12] + IntRTORVolumeN[I + 1, 12];
                    int argI1 = I;
                    int argJ1 = 0;
                    int argod_direc1 = 1;
                    // J = 0 marks this as the closing call for the segment, made after all of its
                    // access points.
                    ComputeODs(ref argI1, ref argJ1, ref argod_direc1, kCarsToApproach, kCarsFromAPvol);
                }
                var loopTo4 = NbrSegments;
                // Direction-2 sweep: segments are visited from the last to the first, mirroring
                // the first sweep.
                for (I = loopTo4; I >= 1; I += -1)
                {
                    // Eastbound major approach at each segment
                    kCarsToApproach[1] = IntDischargeVolumeN[I + 1, 3]; // Eastbound Direction-Seg Cap
                    kCarsToApproach[2] = IntDischargeVolumeN[I + 1, 6]; // Eastbound Direction-Seg Cap
                    kCarsToApproach[3] = IntDischargeVolumeN[I + 1, 14];
                    var loopTo5 = NbrAccessPoints[I];
                    // Access points are taken in descending order, so for each one, the sums cover
                    // the access points after it.
                    for (J = loopTo5; J >= 1; J += -1)
                    {
                        kCarsFromAPvol[1] = AcPtVolumeH[I, J, 4];
                        kCarsFromAPvol[2] = AcPtVolumeH[I, J, 5];
                        kCarsFromAPvol[3] = AcPtVolumeH[I, J, 6];
                        kCarsToApproach[4] = 0.0f;
                        kCarsFromAPvol[4] = 0.0f;
                        var loopTo6 = NbrAccessPoints[I];
                        // Sums slots 12 and 7 into the to-approach total and slots 4 and 6 into
                        // the from total, from the last access point down to J+1. Example: with 4
                        // access points and J = 2, K runs 4 then 3. For the last access point the
                        // loop body never runs.
                        for (K = loopTo6; K >= J + 1; K += -1)
                        {
                            kCarsToApproach[4] = kCarsToApproach[4] + AcPtVolumeH[I, K, 12] + AcPtVolumeH[I, K, 7];
                            kCarsFromAPvol[4] = kCarsFromAPvol[4] + AcPtVolumeH[I, K, 4] + AcPtVolumeH[I, K, 6];
                        }
                        // Unsignalized and RTOR volumes of intersection I+1 go into the
                        // to-approach sum of every call in this sweep.
                        kCarsToApproach[4] = kCarsToApproach[4] + IntUnsigVolumeN[I + 1, 3] + IntUnsigVolumeN[I + 1, 6] + IntUnsigVolumeN[I + 1, 14] + IntRTORVolumeN[I + 1, 14];
                        int argI2 = I;
                        int argJ2 = J;
                        int argod_direc2 = 2;
                        ComputeODs(ref argI2, ref argJ2, ref argod_direc2, kCarsToApproach, kCarsFromAPvol);
                    }
                    // For this sweep's closing call, the from slots take movements 1, 6 and 16 of
                    // intersection I.
                    kCarsFromAPvol[1] = IntVolumeN[I, 1];
                    kCarsFromAPvol[2] = IntVolumeN[I, 6];
                    kCarsFromAPvol[3] = IntVolumeN[I, 16];
                    kCarsToApproach[4] = 0.0f;
                    kCarsFromAPvol[4] = 0.0f;
                    var loopTo7 = NbrAccessPoints[I];
                    for (K = loopTo7; K >= 1; K += -1)
                    {
                        // first accumulate the West demand at each access point
                        kCarsToApproach[4] = kCarsToApproach[4] + AcPtVolumeH[I, K, 12] + AcPtVolumeH[I, K, 7];
                        kCarsFromAPvol[4] = kCarsFromAPvol[4] + AcPtVolumeH[I, K, 4] + AcPtVolumeH[I, K, 6];
                    }
                    kCarsToApproach[4] = kCarsToApproach[4] + IntUnsigVolumeN[I + 1, 3] + IntUnsigVolumeN[I + 1, 6] + IntUnsigVolumeN[I + 1, 14] + IntRTORVolumeN[I + 1, 14];
                    // As in the first sweep, only the closing call adds the near intersection's
                    // unsignalized and RTOR volumes to the from sum.
                    kCarsFromAPvol[4] = kCarsFromAPvol[4] + IntUnsigVolumeN[I, 1] + IntUnsigVolumeN[I, 6] + IntUnsigVolumeN[I, 16] + IntRTORVolumeN[I, 16];
                    int argI3 = I;
                    int argJ3 = 0;
                    int argod_direc3 = 2;
                    ComputeODs(ref argI3, ref argJ3, ref argod_direc3, kCarsToApproach, kCarsFromAPvol);
                }
            }

        }

        /// <summary>
        /// For every access point, calls ComputeThruDelayAtAcPT once per direction: first with
        /// direction code 1 over ascending segments and access points, then with code 2 in the
        /// reverse order. Each direction passes its own fixed set of five movement slots.
        /// </summary>
        public void DelayDueToTurnsModule()
        {

            // With no segments, no delay is computed.
            if ((NbrSegments != 0))
            {
                // Compute the delay due to turns at each mainline access point, first in one
                // direction of travel and then in the opposite direction.
                int I, J, k_thru, k_left, k_right, k_inu, k_out;
                int loopTo = NbrSegments;
                for (I = 1; I <= loopTo; I++)
                {
                    int loopTo1 = NbrAccessPoints[I];
                    for (J = 1; J <= loopTo1; J++)
                    {
                        // Direction-1 slot set: through 5, left 6, right 1, in 2, out 3. These are
                        // reassigned before every call, so the values copied back after a call
                        // never reach the next one.
                        k_thru = 5;
                        k_left = 6;
                        k_right = 1;
                        k_inu = 2;
                        k_out = 3;
                        object argI = I;
                        object argJ = J;
                        object argldr = 1;
                        object argk_thru = k_thru;
                        object argk_left = k_left;
                        object argk_right = k_right;
                        object argk_inu = k_inu;
                        object argk_out = k_out;
                        // Every argument is boxed because the callee takes ref object. Only the k
                        // indices are copied back afterwards.
                        ComputeThruDelayAtAcPT(ref argI, ref argJ, ref argldr, ref argk_thru, ref argk_left, ref argk_right, ref argk_inu, ref argk_out);
                        k_out = Conversions.ToInteger(argk_out);
                        k_inu = Conversions.ToInteger(argk_inu);
                        k_right = Conversions.ToInteger(argk_right);
                        k_left = Conversions.ToInteger(argk_left);
                        k_thru = Conversions.ToInteger(argk_thru);
                    }
                }
                int loopTo2 = NbrSegments;
                // The second direction walks segments and access points backwards, starting from
                // the last access point of the last segment.
                for (I = loopTo2; I >= 1; I += -1)
                {
                    int loopTo3 = NbrAccessPoints[I];
                    // The checked decrement stops at access point 1. A segment with zero access
                    // points makes no call.
                    for (J = loopTo3; J >= 1; J = checked(J + -1))
                    {
                        // Direction-2 slot set: through 2, left 3, right 4, in 5, out 6.
                        k_thru = 2;
                        k_left = 3;
                        k_right = 4;
                        k_inu = 5;
                        k_out = 6;
                        object argI1 = I;
                        object argJ1 = J;
                        object argldr1 = 2;
                        object argk_thru1 = k_thru;
                        object argk_left1 = k_left;
                        object argk_right1 = k_right;
                        object argk_inu1 = k_inu;
                        object argk_out1 = k_out;
                        ComputeThruDelayAtAcPT(ref argI1, ref argJ1, ref argldr1, ref argk_thru1, ref argk_left1, ref argk_right1, ref argk_inu1, ref argk_out1);
                        k_out = Conversions.ToInteger(argk_out1);
                        k_inu = Conversions.ToInteger(argk_inu1);
                        k_right = Conversions.ToInteger(argk_right1);
                        k_left = Conversions.ToInteger(argk_left1);
                        k_thru = Conversions.ToInteger(argk_thru1);
                    }
                }
            }

        }

        /// <summary>
        /// For intersection intNo, fills incremental delay, stops and queue for each timer 1 to 8
        /// and each group slot 1 to 3 (24 cells). A cell with no volume or no lanes is set to zero
        /// instead.
        /// </summary>
        public void EstimateIncrementalDelay(ref object intNo)
        {
            int I = Conversions.ToInteger(intNo);
            int J = 1; // Time period

            do
            {
                int call = TimerPhaseAssign[I, J, 0];
                int m = 1;

                do
                {
                    int mMvmt = TimerPhaseAssign[I, J, m];
                    // Both volume and lanes must be positive. This guard keeps the division by
                    // volume and by lanes below from ever seeing zero.
                    if ((TimerGroupVolume[I, J, m] > 0f & TimerGroupLanes[I, J, m] > 0))
                    {
                        float k;
                        float filterFactor = TimerGroupFilterFactor[I, J, m];
                        float cpAvail = TimerGroupAvailCapacity[I, J, m];
                        // The ratio to available capacity is computed in double and narrowed to
                        // float. Adding 0.0001 keeps it finite when capacity is zero. Example: 500
                        // / (0 + 0.0001) = 5,000,000.
                        float unk = (float)(TimerGroupVolume[I, J, m] / (cpAvail + 0.0001d)); // avoid 0 divide
                        object argI = I;
                        object argJ = J;
                        object argunk = unk;
                        // getK_Factor takes the available-capacity ratio, returns the k factor,
                        // and may rewrite unk through the ref argument.
                        float kFac = getK_Factor(ref argI, ref argJ, ref argunk);
                        unk = Conversions.ToSingle(argunk);
                        float cp = TimerGroupCapacity[I, J, m];
                        // Volume over full capacity, with the same zero guard. Example: 600 / 800
                        // = 0.75.
                        float unJ = (float)(TimerGroupVolume[I, J, m] / (cp + 0.0001d)); // avoid 0 divide

                        object argcp = cp;
                        object argunJ = unJ;
                        object argkFac = kFac;
                        object argfilterFactor = filterFactor;
                        // Capacity, the volume/capacity ratio, the k factor and the filter factor
                        // together produce the incremental delay.
                        float incDelay = getIncrementalDelay(ref argcp, ref argunJ, ref argkFac, ref argfilterFactor);
                        filterFactor = Conversions.ToSingle(argfilterFactor);
                        kFac = Conversions.ToSingle(argkFac);
                        unJ = Conversions.ToSingle(argunJ);
                        cp = Conversions.ToSingle(argcp);
                        TimerGroupIncDelay[I, J, m] = incDelay;
                        // Capacity per second times delay gives the delay expressed as vehicles.
                        // Example: 800 / 3600 × 10 = 2.22.
                        k = cp / 3600.0f * TimerGroupIncDelay[I, J, m];
                        // Divides by the vehicles arriving per cycle. Example: 600 / 3600 × 100 =
                        // 16.67, so 2.22 / 16.67 ≈ 0.13 stops. The division is in float, so a zero
                        // cycle length gives an infinite or NaN result rather than an exception.
                        TimerGroupIncStops[I, J, m] = k / (TimerGroupVolume[I, J, m] / 3600.0f * CycleLength[I]);
                        // The per-lane queue is the same vehicle count split across lanes.
                        // Example: 2.22 / 2 = 1.11.
                        TimerGroupIncQueue[I, J, m] = k / TimerGroupLanes[I, J, m];
                    }
                    else
                    {
                        // Groups with no volume or no lanes are zeroed explicitly, so values from
                        // a previous run do not survive.
                        TimerGroupIncDelay[I, J, m] = 0.0f;
                        TimerGroupIncStops[I, J, m] = 0.0f;
                        TimerGroupIncQueue[I, J, m] = 0.0f;
                    }

                    m = checked(m + 1);
                }
                while ((m <= 3));

                J = checked(J + 1);
            }
            while ((J <= 8));
        }

        /// <summary>
        /// Runs the intersection evaluation once for each analysis period 1 to MultiPeriod. Each
        /// period goes through setup, an optional preliminary loop, a main loop of maxIterations
        /// passes, and finally delay and performance modules. A single closing PeriodVolumeSetup
        /// call follows all periods.
        /// </summary>
        public void EvaluateIntersection()
        {
            // This subroutine calls the component modules of the Signalized Intersection Methodology

            int J;
            bool NotDone;
            bool Finish;
            // Starts false and is set only by AnalysisSetup. It decides whether the preliminary
            // loop runs.
            bool loopIntSetup = default;
            int QEnd;

            // QEnd captures MultiPeriod once, before the first period. The period counter J is
            // also the value handed to the setup calls.
            for (QEnd = MultiPeriod, J = 1; J <= QEnd; J = checked(J + 1))
            {
                InitialSetupRoutine();
                DumpDebugValues("Excel-1");
                // PeriodVolumeSetup gets mode code 1 and the period number here. Later calls use
                // codes 2 and 3.
                object arguseOveride = 1;
                object argI = J;
                PeriodVolumeSetup(ref arguseOveride, ref argI);
                DumpDebugValues("Excel-1.1");
                object argI1 = J;
                object arglooporIntSetup = loopIntSetup;
                AnalysisSetup(ref argI1, ref arglooporIntSetup);
                loopIntSetup = Conversions.ToBoolean(arglooporIntSetup);
                DumpDebugValues("Excel-1.2");
                InitialCapacityEstimate();
                DumpDebugValues("Excel-1.3");
                object argI2 = J;
                // J is copied back from the boxed argument, so the period loop follows any change
                // InitialQueueSetup makes to it.
                InitialQueueSetup(ref argI2);
                J = Conversions.ToInteger(argI2);
                DumpDebugValues("Excel-2");
                // When AnalysisSetup sets the flag, a preliminary loop runs before the main loop.
                if ((loopIntSetup))
                {
                    IterationNbr = 1;
                    NotDone = false;
                    Finish = false;
                    // The loop stops only through the equality test, so it makes exactly
                    // maxIterations passes when maxIterations is at least 1. Finish becomes true
                    // at the start of the last pass and is passed into
                    // SignalizedIntersectionModule. The value copied back from that call does not
                    // affect when the loop stops.
                    while (!NotDone)
                    {
                        if ((IterationNbr == maxIterations))
                        {
                            Finish = true;
                            NotDone = true;
                        }
                        InitialPortionOnGreen();
                        PedBikeEffectOnSatFlow();
                        object arglooporIntSetup1 = Finish;
                        SignalizedIntersectionModule(ref arglooporIntSetup1);
                        Finish = Conversions.ToBoolean(arglooporIntSetup1);
                        IterationNbr = checked(IterationNbr + 1);
                    }
                    // After the preliminary loop, the routine re-initialises, runs period setup
                    // with mode code 2 and re-estimates capacity before the main loop starts.
                    InitialSetupRoutine();
                    arguseOveride = 2;
                    object arg1 = J;
                    PeriodVolumeSetup(ref arguseOveride, ref arg1);
                    InitialCapacityEstimate();
                }

                // The counters are reset here, so the main loop also makes maxIterations passes
                // whether or not the preliminary loop ran.
                IterationNbr = 1;
                NotDone = false;
                Finish = false;
                DumpDebugValues("Excel-8");
                while (!NotDone)
                {
                    if ((IterationNbr == maxIterations))
                    {
                        Finish = true;
                        NotDone = true;
                    }
                    InitialPortionOnGreen();
                    PedBikeEffectOnSatFlow();
                    object arglooporIntSetup2 = Finish;
                    SignalizedIntersectionModule(ref arglooporIntSetup2);
                    Finish = Conversions.ToBoolean(arglooporIntSetup2);
                    // Unlike the preliminary loop, every main pass ends by updating intersection
                    // capacity.
                    UpdateIntCapacity();
                    IterationNbr = checked(IterationNbr + 1);
                    // The label uses the counter after the increment, so the first pass is dumped
                    // as "Excel-8-2".
                    DumpDebugValues("Excel-8-" + Conversions.ToString(IterationNbr));
                }
                DumpDebugValues("Excel-9");

                //>> E21)  Level of service
                //>>  Determines the queue delay for each movement and the average delay for each lane group approach, and approach.
                //>> Computes thru, control, and geometric incremental delay and add any additional delay due to errors or special cases.
                //>>  Completes analysis of multimodal performance measures: 
                InitialQueueDelayModule();
                // Performance measures run once per period, after queue delay and after the main
                // loop has finished.
                PerformanceMeasuresModule();
                DumpDebugValues("Excel-10");
            }

            // Runs once after every period is done, with mode code 3 and a second argument of 0.
            object argI3 = 3;
            object argusrOutputFlag = 0;
            PeriodVolumeSetup(ref argI3, ref argusrOutputFlag);
            DumpDebugValues("Excel-11");
        }


        //Average Intersection Methodology
        //>> Calculates vehicles per cycle for each intersection and ultimately the average travel time and stops for the study period
        public void EvaluateStreetSystem()
        {
            // Free-flow speed is computed before any volume or capacity setup.
            ComputeFreeFlowSpeed();
            int I = 1; // for now we assume 1 time period
            bool NotDone;
            bool Finish;
            object argI = 1;
            object argI1 = I;
            // Period 1 gets mode code 1, the same first step as in the per-intersection run.
            PeriodVolumeSetup(ref argI, ref argI1);
            object argI2 = I;
            object argloopIntSetup = false;
            AnalysisSetup(ref argI2, ref argloopIntSetup);  // check for input data errors along with computations
            bool loopIntSetup = Conversions.ToBoolean(argloopIntSetup);
            InitialCapacityEstimate();
            object argI3 = I;
            InitialQueueSetup(ref argI3);
            I = Conversions.ToInteger(argI3);
            // The optional preliminary loop here also resets the system cycle time on every pass.
            if ((loopIntSetup))
            {
                IterationNbr = 1;
                NotDone = false;
                Finish = false;
                while (!NotDone)
                {
                    if ((IterationNbr == maxIterations))
                    {
                        Finish = true;
                        NotDone = true;
                    }
                    SetSystemCycleTime();
                    InitialPortionOnGreen();
                    PedBikeEffectOnSatFlow();
                    object argFinish = Finish;
                    SignalizedIntersectionModule(ref argFinish);
                    Finish = Conversions.ToBoolean(argFinish);
                    IterationNbr = checked(IterationNbr + 1);
                }
                // After the preliminary loop, period setup runs again with mode code 2, then
                // capacity is re-estimated.
                object argI4 = 2;
                object argI5 = I;
                PeriodVolumeSetup(ref argI4, ref argI5);
                InitialCapacityEstimate();
            }

            IterationNbr = 1;
            NotDone = false;
            Finish = false;
            // Main loop, maxIterations passes. Each pass sets cycle time, checks volumes, rebuilds
            // the OD matrix and checks spillback, then runs segment analysis, ped/bike effects and
            // the intersection module. It ends with mid-segment capacity, a capacity update and
            // turn delay, so each pass starts from the previous pass's results.
            while (!NotDone)
            {
                if ((IterationNbr == maxIterations))
                {
                    Finish = true;
                    NotDone = true;
                }
                SetSystemCycleTime();
                VolumeCheck();
                DefineODmatrix();
                SpillbackCheck();
                SegmentAnalysisModule();
                PedBikeEffectOnSatFlow();
                object argFinish1 = Finish;
                SignalizedIntersectionModule(ref argFinish1);
                Finish = Conversions.ToBoolean(argFinish1);
                ComputeMidSegmentCapacity();
                UpdateIntCapacity();
                DelayDueToTurnsModule();
                IterationNbr = checked(IterationNbr + 1);
            }
            // Queue delay and performance measures run once, after the last pass.
            InitialQueueDelayModule();
            PerformanceMeasuresModule();
        }

        // Sets the ARTERIAL C2N and H2N from the intersection/index -- if left is 5 (or EB) then the C2N index of 5 would indicate a left turn
        // So return 1 (EB thru)
        public void Get_Map()
        {
            // C2N slots 1 to 8 take a rearrangement of 1 to 8, each value used once. H2N slots 1
            // to 12 take twelve distinct movement indices. Slot 0 of either table is not written.
            this.C2N[1] = 5;
            this.C2N[2] = 2;
            this.C2N[3] = 1;
            this.C2N[4] = 6;
            this.C2N[5] = 3;
            this.C2N[6] = 8;
            this.C2N[7] = 7;
            this.C2N[8] = 4;
            this.H2N[1] = 5;
            this.H2N[2] = 2;
            this.H2N[3] = 12;
            this.H2N[4] = 1;
            this.H2N[5] = 6;
            this.H2N[6] = 16;
            this.H2N[7] = 3;
            this.H2N[8] = 8;
            this.H2N[9] = 18;
            this.H2N[10] = 7;
            this.H2N[11] = 4;
            this.H2N[12] = 14;
        }
        public float getAccelDecelDelay(ref object I, ref object J, ref object mMvmt)
        {
            // The method returns 0 unless all three inputs checked below are positive.
            float returnValue = 0f;
            // The running speed comes from movement mMvmt's speed limit at intersection I.
            // Example: a limit of 35 gives (25.6 + 16.45) × 0.9 = 37.845. It is computed even when
            // the guard below fails, but used only when the guard passes.
            float k = (float)((25.6d + (0.47d * IntSpeedLimitN[Conversions.ToInteger(I), Conversions.ToInteger(mMvmt)])) * 0.9f); // average running speed
            // A positive speed limit keeps k from being zero in the divisor below. Positive decel
            // and accel rates keep their reciprocals finite.
            if ((IntSpeedLimitN[Conversions.ToInteger(I), Conversions.ToInteger(mMvmt)] > 0f & DecelRate > 0f & AccelRate > 0f))
            {
                // The speed drop to StopSpeed is squared, divided by k, scaled by the sum of the
                // decel and accel reciprocals, then multiplied by the constant. Example: k =
                // 37.845, StopSpeed 5, decel 4, accel 3.5 gives 32.845² / 37.845 × 0.5357 × 0.7333
                // ≈ 11.2.
                returnValue = (float)(0.7333333333333333d * Math.Pow(k - StopSpeed, 2d) / k * (1f / DecelRate + 1f / AccelRate));
            }

            return returnValue;
        }

    }

}
