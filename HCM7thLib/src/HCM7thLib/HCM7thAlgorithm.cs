/*
 * Builds a first capacity estimate for each signalized intersection by filling the shared arrays
 * of the partial HCM class in a fixed sequence of passes. Timer durations and intergreens are
 * taken from phase data, paired intergreens are equalized, and rough queue service times are
 * seeded from lane counts. Each timer's left, through and right movements are then sorted into
 * numbered cases by left-turn mode and lane layout, and each case sets saturation flows, lane
 * groups and capacities. ComputeProtRightTurn runs next, and queue service times are then
 * recomputed from the new movement flows. The VisualBasic Conversions helpers unbox values handed
 * back through ref object arguments.
 */
using Microsoft.VisualBasic.CompilerServices;

namespace HCM7thLib
{
    public partial class HCM : GlobalConstants
    {
        /// <summary>
        /// Takes no arguments and returns nothing; every input and result lives in class arrays
        /// indexed [intersection, timer, ...] from 1, so the intersection dimension needs at least
        /// NbrIntersections + 1 entries and the timer dimension at least 9. The passes must run in
        /// the order written: later passes read TimerDuration, TimerIntergreen and TimerPhaseAssign
        /// as rewritten by earlier ones, and the final pass reads the TimerMvmtSatFlow and
        /// TimerGroupVolume values written by the case analysis.
        /// </summary>
        public void InitialCapacityEstimate()
        {
            int i, k, j, p;
            int maxLanes;
            float cycle, yellowClearance, sumVehAlaPermitted;
            int DiverLane;
            float sumLostTimeAdj;
            float sumVPHPL;
            int LanesPrinted;
            float sumPCEflowRateVPHPL;
            int LanesShared;
            float effg;
            int leftLane;
            int opposeLane;
            int rightLane;
            int leftCapacity;
            int opposeCapacity;
            int rightCapacity;
            float leftTurnSaturationFlowRate;
            float opposeLaneSF;
            float rightLaneSF;
            float leftSplit;
            float opposeLaneSplit;
            float rightSplit;
            float portionOfLeftsInTheLane;
            float portionOfRightsOutOfTheLane;
            int numLanes;
            float portionOfThroughs;
            float leftEquivalency;
            float permSatFlow;
            float permLeftEquivalency;
            // These object locals are boxes for helper calls that take every argument as ref
            // object. Each box is loaded from a typed local just before a call, and where the
            // callee's result is wanted it is unboxed right after with Conversions.ToSingle or
            // ToInteger. Sharing one box across several calls works only because each box is
            // reassigned before every call that uses it.
            object objIntersection, objTimer, objPhase, objLeftLane, objLeftCapacity, objOpposeCapacity, objRightCapacity, objLanesShared, objDiverLane, objNumLanes, objLanesPrinted, objSumVPHPL, objYellowClearance;
            object objZero, objLostTime, objEndUse, objLanes, objLane, objOtherLane, objSatFlow;

            // NbrIntersections is copied before each pass and the loop bound reads the copy, so a
            // change to the field during a pass does not change how many intersections that pass
            // visits.
            int lostNbrIntersections = NbrIntersections;
            for (i = 1; i <= lostNbrIntersections; i++)
            {
                for (k = 1; k <= 8; k++)
                {
                    // Slot 0 of TimerPhaseAssign holds the phase number for timer k, which indexes
                    // the Phase arrays; slots 1 to 3 hold movement indices that later passes use
                    // as the left, through and right movements.
                    p = TimerPhaseAssign[i, k, 0];
                    // Chapter 18 builds the timer duration from maximum green plus intergreen,
                    // e.g. 30 + 5 = 35 s, while chapter 17 takes the phase split as the whole
                    // duration. The chapter test sits inside each condition, so a chapter-18 phase
                    // with no maximum green does not fall back to its split. When iChapt is
                    // neither 17 nor 18, every timer of every intersection ends up cleared.
                    if (PhaseMaxGreenN[i, p] > 0 && iChapt == 18)
                    {
                        TimerDuration[i, k] = PhaseMaxGreenN[i, p] + PhaseIntergreenN[i, p];
                        TimerIntergreen[i, k] = PhaseIntergreenN[i, p];
                    }
                    else if (PhaseSplitsN[i, p] > 0 && iChapt == 17)
                    {
                        TimerDuration[i, k] = PhaseSplitsN[i, p];
                        TimerIntergreen[i, k] = PhaseIntergreenN[i, p];
                    }
                    else
                    {
                        // A timer with no usable phase data has its phase and all three movement
                        // indices set to 0, while its TimerDuration and TimerIntergreen keep their
                        // earlier values. Later passes that need an index above 0 then skip the
                        // timer.
                        TimerPhaseAssign[i, k, 0] = 0;
                        TimerPhaseAssign[i, k, 1] = 0;
                        TimerPhaseAssign[i, k, 2] = 0;
                        TimerPhaseAssign[i, k, 3] = 0;
                    }
                }
            }

            // A stage label is passed between passes; the same call recurs after each later pass
            // with the next label.
            DumpDebugValues("Excel-1.2.1");

            lostNbrIntersections = NbrIntersections;
            for (i = 1; i <= lostNbrIntersections; i++)
            {
                // k takes only the values 2 and 4, so timer 2 is paired with timer 6 and timer 4
                // with timer 8.
                for (k = 2; k <= 4; k += 2)
                {
                    // Both intergreens must exceed 0.001 s, so a pair in which either timer has no
                    // intergreen is left untouched. Otherwise both take the larger value: 4.0 and
                    // 5.0 become 5.0 and 5.0, and equal values stay as they are.
                    if (TimerIntergreen[i, k] > 0.001 && TimerIntergreen[i, k + 4] > 0.001)
                    {
                        if (TimerIntergreen[i, k] > TimerIntergreen[i, k + 4])
                        {
                            TimerIntergreen[i, k + 4] = TimerIntergreen[i, k];
                        }
                        else
                        {
                            TimerIntergreen[i, k] = TimerIntergreen[i, k + 4];
                        }
                    }
                }
            }

            DumpDebugValues("Excel-1.2.2");

            lostNbrIntersections = NbrIntersections;
            for (i = 1; i <= lostNbrIntersections; i++)
            {
                for (j = 1; j <= 8; j++)
                {
                    for (k = 1; k <= 3; k++)
                    {
                        // Slots 1 to 3 are movement indices, not phases, so p here indexes the
                        // per-movement arrays IntLanesN, IntSatFlowN, IntVolumeN,
                        // IntStartUpLostTimeN and IntEndUseN. An empty slot (0) is skipped.
                        p = TimerPhaseAssign[i, j, k];
                        if (p > 0)
                        {
                            if (IntLanesN[i, p] > 0)
                            {
                                // Spare flow of the movement is lanes times saturation flow minus
                                // demand, e.g. 1 × 1800 − 300 = 1500.
                                sumVehAlaPermitted = IntLanesN[i, p] * IntSatFlowN[i, p] - IntVolumeN[i, p];
                            }
                            else
                            {
                                // A movement with no lanes of its own is measured against the
                                // single base SatFlowRate instead.
                                sumVehAlaPermitted = SatFlowRate - IntVolumeN[i, p];
                            }

                            // The floor of 1 keeps the divisor positive when demand meets or
                            // exceeds supply, so the queue time below stays finite instead of
                            // turning negative or infinite.
                            if (sumVehAlaPermitted < 1d)
                            {
                                sumVehAlaPermitted = 1f;
                            }

                            // cycle holds the red time here: cycle length minus the movement's
                            // effective green, where effective green is duration less intergreen
                            // less start-up lost time plus end use. With C = 100, duration 30,
                            // intergreen 5, lost time 2 and end use 2, the green is 25 and cycle
                            // is 75.
                            cycle = CycleLength[i] - (TimerDuration[i, j] - TimerIntergreen[i, j] - IntStartUpLostTimeN[i, p] + IntEndUseN[i, p]);
                            // Time to serve the queue built during red is volume × red / spare
                            // flow; with 300 veh/h, 75 s and 1500 from above this gives 300 × 75 /
                            // 1500 = 15 s. This seed has no upper bound, unlike the recomputation
                            // in the final pass.
                            TimerQueServeTime[i, j, k] = (IntVolumeN[i, p] * cycle) / sumVehAlaPermitted;
                            // The clear time starts equal to the serve time; the final pass also
                            // keeps the two equal.
                            TimerQueClearTime[i, j, k] = TimerQueServeTime[i, j, k];
                        }
                    }
                }
            }

            DumpDebugValues("Excel-1.2.3");

            lostNbrIntersections = NbrIntersections;
            for (i = 1; i <= lostNbrIntersections; i++)
            {
                for (j = 1; j <= 8; j++)
                {
                    // Per timer, slot 0 is the phase used for PhaseLeftModeN, and slots 1 to 3
                    // name the left, through and right movements, with the through movement held
                    // in opposeLane.
                    p = TimerPhaseAssign[i, j, 0];
                    leftLane = TimerPhaseAssign[i, j, 1];
                    opposeLane = TimerPhaseAssign[i, j, 2];
                    rightLane = TimerPhaseAssign[i, j, 3];

                    // maxLanes counts all lanes of the three movements. When it is 0 the timer
                    // carries no lanes, the case analysis is skipped, and the timer's output
                    // arrays keep their earlier contents.
                    maxLanes = IntLanesN[i, leftLane] + IntLanesN[i, opposeLane] + IntLanesN[i, rightLane];

                    // Every working value is reset for each timer so that nothing from the
                    // previous timer leaks into this one's formulas. For example, permSatFlow is 0
                    // before each PermittedSatFlow call, and yellowClearance, LanesShared and the
                    // other helper inputs are 0 before ComputePhaseAndTimerSettings.
                    sumPCEflowRateVPHPL = 0.0f;
                    portionOfLeftsInTheLane = 0.0f;
                    portionOfRightsOutOfTheLane = 0.0f;
                    opposeLaneSplit = 0.0f;
                    leftSplit = 0.0f;
                    rightSplit = 0.0f;
                    portionOfThroughs = 0.0f;
                    leftEquivalency = 0.0f;
                    permSatFlow = 0.0f;
                    permLeftEquivalency = 0.0f;
                    sumLostTimeAdj = 0.0f;
                    opposeLaneSF = 0.0f;
                    rightLaneSF = 0.0f;
                    leftTurnSaturationFlowRate = 0.0f;
                    effg = 0.0f;
                    leftCapacity = 0;
                    opposeCapacity = 0;
                    rightCapacity = 0;
                    sumVPHPL = 0.0f;
                    yellowClearance = 0.0f;
                    LanesShared = 0;
                    DiverLane = 0;
                    numLanes = 0;
                    LanesPrinted = 0;

                    // The label carries the intersection and timer numbers, e.g. Excel-1.2.3-2-5.
                    // The string companion records the left-turn mode with the left index, then
                    // the right index, the through index and maxLanes on separate lines. Both
                    // calls run even for timers that are skipped below.
                    DumpDebugValues("Excel-1.2.3-" + Conversions.ToString(i) + "-" + Conversions.ToString(j));
                    DumpDebugValuesString("Excel-1.2.3-" + Conversions.ToString(i) + "-" + Conversions.ToString(j) + "-S", PhaseLeftModeN[i, p] + "-" + Conversions.ToString(leftLane) + "\r\n" + Conversions.ToString(rightLane) + "\r\n" + Conversions.ToString(opposeLane) + "\r\n" + Conversions.ToString(maxLanes));

                    if (maxLanes > 0)
                    {
                        // The boxes are loaded from the locals just reset, so
                        // ComputePhaseAndTimerSettings receives zero capacities, counts, sumVPHPL
                        // and yellowClearance alongside i, j, p and leftLane.
                        objIntersection = i;
                        objTimer = j;
                        objPhase = p;
                        objLeftLane = leftLane;
                        objLeftCapacity = leftCapacity;
                        objOpposeCapacity = opposeCapacity;
                        objRightCapacity = rightCapacity;
                        objLanesShared = LanesShared;
                        objDiverLane = DiverLane;
                        objNumLanes = numLanes;
                        objLanesPrinted = LanesPrinted;
                        objSumVPHPL = sumVPHPL;
                        objYellowClearance = yellowClearance;
                        ComputePhaseAndTimerSettings(ref objIntersection, ref objTimer, ref objPhase, ref objLeftLane, ref objLeftCapacity, ref objOpposeCapacity, ref objRightCapacity, ref objLanesShared, ref objDiverLane, ref objNumLanes, ref objLanesPrinted, ref objSumVPHPL, ref objYellowClearance);
                        // Results are read back from the boxes, so yellowClearance, sumVPHPL,
                        // LanesPrinted, numLanes, DiverLane, LanesShared, the three capacities,
                        // leftLane and p may all have been replaced. opposeLane and rightLane are
                        // not read back, so they keep the values taken from TimerPhaseAssign.
                        yellowClearance = Conversions.ToSingle(objYellowClearance);
                        sumVPHPL = Conversions.ToSingle(objSumVPHPL);
                        LanesPrinted = Conversions.ToInteger(objLanesPrinted);
                        numLanes = Conversions.ToInteger(objNumLanes);
                        DiverLane = Conversions.ToInteger(objDiverLane);
                        LanesShared = Conversions.ToInteger(objLanesShared);
                        rightCapacity = Conversions.ToInteger(objRightCapacity);
                        opposeCapacity = Conversions.ToInteger(objOpposeCapacity);
                        leftCapacity = Conversions.ToInteger(objLeftCapacity);
                        leftLane = Conversions.ToInteger(objLeftLane);
                        p = Conversions.ToInteger(objPhase);

                        // Effective green of this timer for each movement, using that movement's
                        // own start-up lost time and end use: duration − intergreen − lost time +
                        // end use, e.g. 35 − 5 − 2 + 2 = 30 s. sumLostTimeAdj is the left value
                        // and uses leftLane as returned by the helper. opposeLaneSF and
                        // rightLaneSF hold the same quantity in seconds for the through and right
                        // movements, and are later divided by cycle length in the capacity
                        // formulas.
                        sumLostTimeAdj = TimerDuration[i, j] - TimerIntergreen[i, j] - IntStartUpLostTimeN[i, leftLane] + IntEndUseN[i, leftLane];
                        opposeLaneSF = TimerDuration[i, j] - TimerIntergreen[i, j] - IntStartUpLostTimeN[i, opposeLane] + IntEndUseN[i, opposeLane];
                        rightLaneSF = TimerDuration[i, j] - TimerIntergreen[i, j] - IntStartUpLostTimeN[i, rightLane] + IntEndUseN[i, rightLane];

                        objIntersection = i;
                        objLanesPrinted = LanesPrinted;
                        objDiverLane = DiverLane;
                        objZero = 0;
                        objLostTime = IntStartUpLostTimeN[i, leftLane];
                        objEndUse = IntEndUseN[i, leftLane];
                        // effg is stored in TimerPermEffGreen at once, so the timer has a value
                        // even in cases that never write that array again. Several cases below
                        // rewrite it, and cases 13 and 14 reduce it by the protected green.
                        effg = getPermissiveLeftEffGreen(ref objIntersection, ref objLanesPrinted, ref objDiverLane, ref objZero, ref objLostTime, ref objEndUse);
                        TimerPermEffGreen[i, j] = effg;

                        objIntersection = i;
                        objTimer = j;
                        objLanesPrinted = LanesPrinted;
                        objDiverLane = DiverLane;
                        objZero = 0;
                        objLostTime = IntStartUpLostTimeN[i, leftLane];
                        objEndUse = IntEndUseN[i, leftLane];
                        // The value returned here is used as a time in seconds throughout: it is
                        // stored in TimerPermServeTime and, in the capacity formulas, multiplied
                        // by a saturation flow and divided by the cycle length.
                        leftTurnSaturationFlowRate = getPermissiveLeftServeTime(ref objIntersection, ref objTimer, ref objLanesPrinted, ref objDiverLane, ref objZero, ref objLostTime, ref objEndUse);

                        // The left movement's lost time and end use are kept per timer alongside
                        // the permitted-left values.
                        TimerPermL1_LT[i, j] = IntStartUpLostTimeN[i, leftLane];
                        TimerPermEU_LT[i, j] = IntEndUseN[i, leftLane];

                        // Ratio of the left movement's adjusted saturation flow to the base rate,
                        // e.g. 1710 / 1900 = 0.9. Cases 1, 5 and 6 multiply the permitted
                        // saturation flow by it, so that flow carries the same adjustments as the
                        // protected one.
                        IntLaneGradeHVAreaFactorsN[i, leftLane] = IntSatFlowN[i, leftLane] / SatFlowRate;

                        //Get case Number/variation that applies based on operations and lane configurations (right, through, and left)
                        if (string.Compare(PhaseLeftModeN[i, p], "Pr/Pm", false) == 0)
                        {
                            // Case 1 is protected-plus-permitted left with lanes of its own. When
                            // the left movement has no lanes nothing happens here, and no case
                            // number is written for the timer.
                            if (IntLanesN[i, leftLane] > 0)
                            {
                                caseNo[i, j] = 1;
                                TimerPermServeTime[i, j] = leftTurnSaturationFlowRate;
                                TimerPermEffGreen[i, j] = effg;
                                // TimerPermQueServeTime is zeroed only in this case.
                                TimerPermQueServeTime[i, j] = 0;

                                portionOfLeftsInTheLane = 1;
                                TimerPortionLeftsInsideLane[i, j] = portionOfLeftsInTheLane;

                                // PermittedSatFlow receives sumVPHPL from
                                // ComputePhaseAndTimerSettings and returns the permitted
                                // saturation flow through the second box, which is unboxed into
                                // permSatFlow.
                                objSumVPHPL = sumVPHPL;
                                objSatFlow = permSatFlow;
                                PermittedSatFlow(ref objSumVPHPL, ref objSatFlow);
                                permSatFlow = Conversions.ToSingle(objSatFlow);
                                // The per-lane permitted flow is scaled by the area factor from
                                // above and by the lane-use factor, e.g. 500 × 0.9 × 0.95 = 427.5.
                                TimerPermSatFlow[i, j] = permSatFlow * IntLaneGradeHVAreaFactorsN[i, leftLane] * IntLaneUseFactorN[i, leftLane];
                                // The movement flow in slot 1 covers all left lanes, while the
                                // group flow written below is per lane; both divide the adjusted
                                // flow by LeftTurnEquivalency.
                                TimerMvmtSatFlow[i, j, 1] = (IntSatFlowN[i, leftLane] / LeftTurnEquivalency) * IntLanesN[i, leftLane] * IntLaneUseFactorN[i, leftLane];

                                TimerGroupAssignedLanes[i, j, 1] = "L (Pr/Pm)";
                                TimerGroupSatFlow[i, j, 1] = (IntSatFlowN[i, leftLane] / LeftTurnEquivalency) * IntLaneUseFactorN[i, leftLane];
                                TimerGroupLanes[i, j, 1] = IntLanesN[i, leftLane];
                                TimerGroupVolume[i, j, 1] = IntVolumeN[i, leftLane];
                                // Left capacity adds the protected and permitted parts plus the
                                // Sneakers term: ((protected green × protected flow + permitted
                                // serve time × permitted flow + Sneakers × 3600) × lanes) / cycle.
                                // With 10 s × 1600, 15 s × 400, Sneakers 2, one lane and C = 100
                                // this is (16000 + 6000 + 7200) / 100 = 292.
                                IntCapacityN[i, leftLane] = (((sumLostTimeAdj) * TimerGroupSatFlow[i, j, 1] + leftTurnSaturationFlowRate * TimerPermSatFlow[i, j] + Sneakers * 3600) * IntLanesN[i, leftLane]) / CycleLength[i];
                            }
                        }
                        else if (string.Compare(PhaseLeftModeN[i, p], "Prot.", false) == 0)
                        {
                            if (IntLanesN[i, leftLane] > 0)
                            {
                                // Case 2 is protected-only left with lanes of its own. Capacity is
                                // the plain green ratio times the movement flow, e.g. 20 / 100 ×
                                // 3200 = 640, with no permitted serve time and no Sneakers term.
                                caseNo[i, j] = 2;

                                portionOfLeftsInTheLane = 1;
                                TimerPortionLeftsInsideLane[i, j] = portionOfLeftsInTheLane;
                                TimerMvmtSatFlow[i, j, 1] = (IntSatFlowN[i, leftLane] / LeftTurnEquivalency) * IntLanesN[i, leftLane] * IntLaneUseFactorN[i, leftLane];
                                IntCapacityN[i, leftLane] = (sumLostTimeAdj / CycleLength[i]) * TimerMvmtSatFlow[i, j, 1];
                                TimerGroupAssignedLanes[i, j, 1] = "L (Prot)";
                                TimerGroupSatFlow[i, j, 1] = (IntSatFlowN[i, leftLane] / LeftTurnEquivalency) * IntLaneUseFactorN[i, leftLane];
                                TimerGroupLanes[i, j, 1] = IntLanesN[i, leftLane];
                                TimerGroupVolume[i, j, 1] = IntVolumeN[i, leftLane];
                            }
                        }
                        else if (string.Compare(PhaseLeftModeN[i, p], "--", false) == 0 && TimerProtPermWithShared[i, j] == 0d)
                        {
                            // With left mode "--" and no shared protected/permitted timer, only
                            // the through and right movements are analysed, and cases 3 and 4
                            // differ in whether the right turn has lanes of its own. The
                            // comparison is case-sensitive, so the mode text must match exactly.
                            if (IntLanesN[i, rightLane] > 0)
                            {
                                // Case 3 has exclusive right lanes, so every right turn is outside
                                // the through lanes: the right portion is 1 and the parking/bus
                                // factor is taken for the right movement over all of its lanes.
                                caseNo[i, j] = 3;

                                portionOfRightsOutOfTheLane = 1;
                                objIntersection = i;
                                objLanes = IntLanesN[i, rightLane];
                                objLane = rightLane;
                                objOtherLane = 0;
                                IntParkBusSatFlowAdjN[i, rightLane] = getParkBusSatFlowAdj(ref objIntersection, ref objLanes, ref objLane, ref objOtherLane);
                                TimerPortionRightsOutsideLane[i, j] = portionOfRightsOutOfTheLane;
                                TimerMvmtSatFlow[i, j, 2] = IntSatFlowN[i, opposeLane] * IntLanesN[i, opposeLane] * IntLaneUseFactorN[i, opposeLane];
                                // Right movement flow is adjusted flow / RightTurnEquivalency ×
                                // lanes × parking/bus factor × lane-use factor; the through
                                // movement gets no turn reduction.
                                TimerMvmtSatFlow[i, j, 3] = (IntSatFlowN[i, rightLane] / RightTurnEquivalency) * IntLanesN[i, rightLane] * IntParkBusSatFlowAdjN[i, rightLane] * IntLaneUseFactorN[i, rightLane];

                                // A through group is written only when the through movement has
                                // lanes; otherwise slot 2 of the group arrays keeps what it held
                                // before.
                                if (IntLanesN[i, opposeLane] > 0)
                                {
                                    TimerGroupAssignedLanes[i, j, 2] = "T";
                                    TimerGroupSatFlow[i, j, 2] = IntSatFlowN[i, opposeLane] * IntLaneUseFactorN[i, opposeLane];
                                    TimerGroupLanes[i, j, 2] = IntLanesN[i, opposeLane];
                                    TimerGroupVolume[i, j, 2] = IntVolumeN[i, opposeLane];
                                }

                                TimerGroupAssignedLanes[i, j, 3] = "R";
                                TimerGroupSatFlow[i, j, 3] = (IntSatFlowN[i, rightLane] / RightTurnEquivalency) * IntParkBusSatFlowAdjN[i, rightLane] * IntLaneUseFactorN[i, rightLane];
                                TimerGroupLanes[i, j, 3] = IntLanesN[i, rightLane];
                                TimerGroupVolume[i, j, 3] = IntVolumeN[i, rightLane];
                            }
                            else if (IntLanesN[i, rightLane] == 0)
                            {
                                // Case 4 has right turns sharing the through lanes.
                                caseNo[i, j] = 4;

                                // The right portion is the right volume's share of right plus
                                // through volume, times the number of through lanes. With 100
                                // right and 500 through on two lanes it is 100 / 600 × 2 ≈ 0.333,
                                // and on one lane ≈ 0.167. The added 0.0001 keeps the division
                                // defined when both volumes are 0, which gives a portion of 0.
                                sumPCEflowRateVPHPL = (IntVolumeN[i, rightLane] + IntVolumeN[i, opposeLane]);
                                portionOfRightsOutOfTheLane = (float)(IntVolumeN[i, rightLane] / (sumPCEflowRateVPHPL + 0.0001) * IntLanesN[i, opposeLane]);

                                // The cap applies when right turns would more than fill one lane,
                                // e.g. 400 of 600 on two lanes gives 1.33, which is cut to 1.
                                if (portionOfRightsOutOfTheLane > 1f)
                                {
                                    portionOfRightsOutOfTheLane = 1;
                                }

                                // With right turns present, the parking/bus factor is computed for
                                // one lane and stored under the right movement; otherwise it is
                                // computed over all through lanes and stored under the through
                                // movement. In either branch the other entry keeps its earlier
                                // value, and both entries are read by the flow formulas below.
                                if (portionOfRightsOutOfTheLane > 0)
                                {
                                    objIntersection = i;
                                    objLanes = 1;
                                    objLane = rightLane;
                                    objOtherLane = 0;
                                    IntParkBusSatFlowAdjN[i, rightLane] = getParkBusSatFlowAdj(ref objIntersection, ref objLanes, ref objLane, ref objOtherLane);
                                }
                                else
                                {
                                    objIntersection = i;
                                    objLanes = IntLanesN[i, opposeLane];
                                    objLane = rightLane;
                                    objOtherLane = 0;
                                    IntParkBusSatFlowAdjN[i, opposeLane] = getParkBusSatFlowAdj(ref objIntersection, ref objLanes, ref objLane, ref objOtherLane);
                                }

                                TimerPortionRightsOutsideLane[i, j] = portionOfRightsOutOfTheLane;
                                portionOfThroughs = 1 - portionOfRightsOutOfTheLane;
                                // The shared-lane factor is 1 / (1 + portion ×
                                // (RightTurnEquivalency − 1)) times the right parking/bus factor.
                                // Taking 1.5 as an illustrative equivalency, a portion of 0.333
                                // and a factor of 1 give 1 / 1.167 ≈ 0.857.
                                rightSplit = (1 / (1 + portionOfRightsOutOfTheLane * (RightTurnEquivalency - 1))) * IntParkBusSatFlowAdjN[i, rightLane];
                                // Through flow counts the shared lane's through share (1 −
                                // portion) at the reduced rate plus each other lane at its
                                // lane-use factor, all times the adjusted flow and the through
                                // parking/bus factor. With portion 0.333, factor 0.857, two lanes
                                // and lane use 1 it is (0.667 × 0.857 + 1) × s ≈ 1.571 × s.
                                TimerMvmtSatFlow[i, j, 2] = ((portionOfThroughs) * rightSplit + ((IntLanesN[i, opposeLane] - 1) * IntLaneUseFactorN[i, opposeLane])) * IntSatFlowN[i, opposeLane] * IntParkBusSatFlowAdjN[i, opposeLane];
                                // Right flow is the right share of the shared lane at the reduced
                                // rate, 0.333 × 0.857 × s ≈ 0.286 × s, so the two shares of the
                                // shared lane add up to its reduced rate.
                                TimerMvmtSatFlow[i, j, 3] = portionOfRightsOutOfTheLane * rightSplit * IntSatFlowN[i, opposeLane];

                                // With more than one through lane and right turns present, the
                                // lanes split into a T group of all but one lane and a one-lane
                                // T+R group. With a single lane, all traffic forms one T+R group,
                                // and with no right turns everything is one T group.
                                if (IntLanesN[i, opposeLane] > 1)
                                {
                                    if (portionOfRightsOutOfTheLane > 0)
                                    {
                                        TimerGroupAssignedLanes[i, j, 2] = "T";
                                        TimerGroupAssignedLanes[i, j, 3] = "T+R";
                                        TimerGroupSatFlow[i, j, 2] = IntSatFlowN[i, opposeLane] * IntLaneUseFactorN[i, opposeLane];
                                        TimerGroupSatFlow[i, j, 3] = rightSplit * IntSatFlowN[i, opposeLane];
                                        TimerGroupLanes[i, j, 2] = IntLanesN[i, opposeLane] - 1;
                                        TimerGroupLanes[i, j, 3] = 1;
                                        // The shared lane's volume is right volume / portion: 100
                                        // / 0.333 = 300, which leaves 600 − 300 = 300 for the T
                                        // group. The divisor cannot be 0 here because this branch
                                        // requires a positive portion.
                                        TimerGroupVolume[i, j, 2] = sumPCEflowRateVPHPL - (IntVolumeN[i, rightLane] / portionOfRightsOutOfTheLane);
                                        TimerGroupVolume[i, j, 3] = IntVolumeN[i, rightLane] / portionOfRightsOutOfTheLane;
                                    }
                                    else
                                    {
                                        // With no right turns in the shared lane, the T group also
                                        // carries the through parking/bus factor.
                                        TimerGroupAssignedLanes[i, j, 2] = "T";
                                        TimerGroupSatFlow[i, j, 2] = IntSatFlowN[i, opposeLane] * IntParkBusSatFlowAdjN[i, opposeLane] * IntLaneUseFactorN[i, opposeLane];
                                        TimerGroupLanes[i, j, 2] = IntLanesN[i, opposeLane];
                                        TimerGroupVolume[i, j, 2] = sumPCEflowRateVPHPL;
                                    }
                                }
                                else if (portionOfRightsOutOfTheLane > 0)
                                {
                                    TimerGroupAssignedLanes[i, j, 3] = "T+R";
                                    TimerGroupSatFlow[i, j, 3] = rightSplit * IntSatFlowN[i, opposeLane];
                                    TimerGroupLanes[i, j, 3] = IntLanesN[i, opposeLane];
                                    TimerGroupVolume[i, j, 3] = sumPCEflowRateVPHPL;
                                }
                                else
                                {
                                    // Single lane without right turns: the T group flow takes the
                                    // parking/bus factor but no lane-use factor.
                                    TimerGroupAssignedLanes[i, j, 2] = "T";
                                    TimerGroupSatFlow[i, j, 2] = IntSatFlowN[i, opposeLane] * IntParkBusSatFlowAdjN[i, opposeLane];
                                    TimerGroupLanes[i, j, 2] = IntLanesN[i, opposeLane];
                                    TimerGroupVolume[i, j, 2] = sumPCEflowRateVPHPL;
                                }
                            }

                            // Through and right capacities are computed after either case as
                            // movement green / cycle × movement flow, e.g. 30 / 100 × 3000 = 900.
                            IntCapacityN[i, opposeLane] = (opposeLaneSF / CycleLength[i]) * TimerMvmtSatFlow[i, j, 2];
                            IntCapacityN[i, rightLane] = (rightLaneSF / CycleLength[i]) * TimerMvmtSatFlow[i, j, 3];
                        }
                        else if (string.Compare(PhaseLeftModeN[i, p], "Perm.", false) == 0)
                        {
                            // For a permitted left, cases 5 to 8 split on whether the left and
                            // right movements have lanes of their own. A layout that fits none of
                            // them, such as exclusive left lanes with neither right nor through
                            // lanes, writes no case data but still gets the through and right
                            // capacities at the end of this branch.
                            if (IntLanesN[i, leftLane] > 0 && IntLanesN[i, rightLane] > 0)
                            {
                                // Case 5 has exclusive left and right lanes.
                                caseNo[i, j] = 5;
                                TimerPermServeTime[i, j] = leftTurnSaturationFlowRate;
                                TimerPermEffGreen[i, j] = effg;
                                portionOfLeftsInTheLane = 1;
                                portionOfRightsOutOfTheLane = 1;
                                objIntersection = i;
                                objLanes = IntLanesN[i, rightLane];
                                objLane = rightLane;
                                objOtherLane = 0;
                                IntParkBusSatFlowAdjN[i, rightLane] = getParkBusSatFlowAdj(ref objIntersection, ref objLanes, ref objLane, ref objOtherLane);
                                TimerPortionRightsOutsideLane[i, j] = portionOfRightsOutOfTheLane;
                                TimerPortionLeftsInsideLane[i, j] = portionOfLeftsInTheLane;

                                objSumVPHPL = sumVPHPL;
                                objSatFlow = permSatFlow;
                                PermittedSatFlow(ref objSumVPHPL, ref objSatFlow);
                                permSatFlow = Conversions.ToSingle(objSatFlow);
                                TimerPermSatFlow[i, j] = permSatFlow * IntLaneGradeHVAreaFactorsN[i, leftLane] * IntLaneUseFactorN[i, leftLane];

                                // Left flow is the permitted flow times the left lanes, and the
                                // left group's per-lane flow is the permitted flow itself.
                                TimerMvmtSatFlow[i, j, 1] = TimerPermSatFlow[i, j] * IntLanesN[i, leftLane];
                                TimerMvmtSatFlow[i, j, 2] = IntSatFlowN[i, opposeLane] * IntLanesN[i, opposeLane] * IntLaneUseFactorN[i, opposeLane];
                                TimerMvmtSatFlow[i, j, 3] = (IntSatFlowN[i, rightLane] / RightTurnEquivalency) * IntLanesN[i, rightLane] * IntParkBusSatFlowAdjN[i, rightLane] * IntLaneUseFactorN[i, rightLane];

                                TimerGroupAssignedLanes[i, j, 1] = "L";
                                TimerGroupSatFlow[i, j, 1] = TimerPermSatFlow[i, j];
                                TimerGroupLanes[i, j, 1] = IntLanesN[i, leftLane];
                                TimerGroupVolume[i, j, 1] = IntVolumeN[i, leftLane];
                                // Left capacity is ((serve time × permitted flow + Sneakers ×
                                // 3600) × lanes) / cycle, e.g. (15 × 400 + 2 × 3600) × 1 / 100 =
                                // 132.
                                IntCapacityN[i, leftLane] = ((leftTurnSaturationFlowRate * TimerPermSatFlow[i, j] + Sneakers * 3600) * IntLanesN[i, leftLane]) / CycleLength[i];

                                if (IntLanesN[i, opposeLane] > 0)
                                {
                                    TimerGroupAssignedLanes[i, j, 2] = "T";
                                    TimerGroupSatFlow[i, j, 2] = IntSatFlowN[i, opposeLane] * IntLaneUseFactorN[i, opposeLane];
                                    TimerGroupLanes[i, j, 2] = IntLanesN[i, opposeLane];
                                    TimerGroupVolume[i, j, 2] = IntVolumeN[i, opposeLane];
                                }

                                TimerGroupAssignedLanes[i, j, 3] = "R";
                                TimerGroupSatFlow[i, j, 3] = (IntSatFlowN[i, rightLane] / RightTurnEquivalency) * IntParkBusSatFlowAdjN[i, rightLane] * IntLaneUseFactorN[i, rightLane];
                                TimerGroupLanes[i, j, 3] = IntLanesN[i, rightLane];
                                TimerGroupVolume[i, j, 3] = IntVolumeN[i, rightLane];
                            }
                            else if (IntLanesN[i, leftLane] > 0 && IntLanesN[i, rightLane] == 0 && IntLanesN[i, opposeLane] > 0)
                            {
                                // Case 6 has exclusive left lanes with right turns sharing the
                                // through lanes; the right side repeats case 4 and the left side
                                // follows case 5.
                                caseNo[i, j] = 6;
                                TimerPermServeTime[i, j] = leftTurnSaturationFlowRate;
                                TimerPermEffGreen[i, j] = effg;
                                portionOfLeftsInTheLane = 1;
                                TimerPortionLeftsInsideLane[i, j] = portionOfLeftsInTheLane;

                                // Right portion as in case 4: right volume over right plus through
                                // volume, times through lanes, capped at 1.
                                sumPCEflowRateVPHPL = IntVolumeN[i, rightLane] + IntVolumeN[i, opposeLane];
                                portionOfRightsOutOfTheLane = (float)(IntVolumeN[i, rightLane] / (sumPCEflowRateVPHPL + 0.0001) * IntLanesN[i, opposeLane]);

                                if (portionOfRightsOutOfTheLane > 1d)
                                {
                                    portionOfRightsOutOfTheLane = 1;
                                }

                                if (portionOfRightsOutOfTheLane > 0)
                                {
                                    objIntersection = i;
                                    objLanes = 1;
                                    objLane = rightLane;
                                    objOtherLane = 0;
                                    IntParkBusSatFlowAdjN[i, rightLane] = getParkBusSatFlowAdj(ref objIntersection, ref objLanes, ref objLane, ref objOtherLane);
                                }
                                else
                                {
                                    objIntersection = i;
                                    objLanes = IntLanesN[i, opposeLane];
                                    objLane = rightLane;
                                    objOtherLane = 0;
                                    IntParkBusSatFlowAdjN[i, opposeLane] = getParkBusSatFlowAdj(ref objIntersection, ref objLanes, ref objLane, ref objOtherLane);
                                }

                                TimerPortionRightsOutsideLane[i, j] = portionOfRightsOutOfTheLane;
                                portionOfThroughs = 1 - portionOfRightsOutOfTheLane;
                                rightSplit = (1 / (1 + portionOfRightsOutOfTheLane * (RightTurnEquivalency - 1))) * IntParkBusSatFlowAdjN[i, rightLane];

                                // The permitted flow for the exclusive left lanes is fetched only
                                // after the right-side factors are set, and is scaled exactly as
                                // in case 5.
                                objSumVPHPL = sumVPHPL;
                                objSatFlow = permSatFlow;
                                PermittedSatFlow(ref objSumVPHPL, ref objSatFlow);
                                permSatFlow = Conversions.ToSingle(objSatFlow);
                                TimerPermSatFlow[i, j] = permSatFlow * IntLaneGradeHVAreaFactorsN[i, leftLane] * IntLaneUseFactorN[i, leftLane];
                                TimerMvmtSatFlow[i, j, 1] = TimerPermSatFlow[i, j] * IntLanesN[i, leftLane];
                                TimerMvmtSatFlow[i, j, 2] = ((portionOfThroughs) * rightSplit + ((IntLanesN[i, opposeLane] - 1) * IntLaneUseFactorN[i, opposeLane])) * IntSatFlowN[i, opposeLane] * IntParkBusSatFlowAdjN[i, opposeLane];
                                TimerMvmtSatFlow[i, j, 3] = portionOfRightsOutOfTheLane * rightSplit * IntSatFlowN[i, opposeLane];

                                TimerGroupAssignedLanes[i, j, 1] = "L";
                                TimerGroupSatFlow[i, j, 1] = TimerPermSatFlow[i, j];
                                TimerGroupLanes[i, j, 1] = IntLanesN[i, leftLane];
                                TimerGroupVolume[i, j, 1] = IntVolumeN[i, leftLane];
                                // Left capacity uses the same Sneakers formula as case 5.
                                IntCapacityN[i, leftLane] = ((leftTurnSaturationFlowRate * TimerPermSatFlow[i, j] + Sneakers * 3600) * IntLanesN[i, leftLane]) / CycleLength[i];

                                if (IntLanesN[i, opposeLane] > 1)
                                {
                                    if (portionOfRightsOutOfTheLane > 0)
                                    {
                                        TimerGroupAssignedLanes[i, j, 2] = "T";
                                        TimerGroupAssignedLanes[i, j, 3] = "T+R";
                                        TimerGroupSatFlow[i, j, 2] = IntSatFlowN[i, opposeLane] * IntLaneUseFactorN[i, opposeLane];
                                        TimerGroupSatFlow[i, j, 3] = rightSplit * IntSatFlowN[i, opposeLane];
                                        TimerGroupLanes[i, j, 2] = IntLanesN[i, opposeLane] - 1;
                                        TimerGroupLanes[i, j, 3] = 1;
                                        TimerGroupVolume[i, j, 2] = sumPCEflowRateVPHPL - (IntVolumeN[i, rightLane] / portionOfRightsOutOfTheLane);
                                        TimerGroupVolume[i, j, 3] = IntVolumeN[i, rightLane] / portionOfRightsOutOfTheLane;
                                    }
                                    else
                                    {
                                        TimerGroupAssignedLanes[i, j, 2] = "T";
                                        TimerGroupSatFlow[i, j, 2] = IntSatFlowN[i, opposeLane] * IntParkBusSatFlowAdjN[i, opposeLane] * IntLaneUseFactorN[i, opposeLane];
                                        TimerGroupLanes[i, j, 2] = IntLanesN[i, opposeLane];
                                        TimerGroupVolume[i, j, 2] = sumPCEflowRateVPHPL;
                                    }
                                }
                                else if (portionOfRightsOutOfTheLane > 0)
                                {
                                    TimerGroupAssignedLanes[i, j, 3] = "T+R";
                                    TimerGroupSatFlow[i, j, 3] = rightSplit * IntSatFlowN[i, opposeLane];
                                    TimerGroupLanes[i, j, 3] = IntLanesN[i, opposeLane];
                                    TimerGroupVolume[i, j, 3] = sumPCEflowRateVPHPL;
                                }
                                else
                                {
                                    TimerGroupAssignedLanes[i, j, 2] = "T";
                                    TimerGroupSatFlow[i, j, 2] = IntSatFlowN[i, opposeLane] * IntParkBusSatFlowAdjN[i, opposeLane];
                                    TimerGroupLanes[i, j, 2] = IntLanesN[i, opposeLane];
                                    TimerGroupVolume[i, j, 2] = sumPCEflowRateVPHPL;
                                }
                            }
                            else if (IntLanesN[i, leftLane] == 0 && IntLanesN[i, rightLane] > 0 && IntLanesN[i, opposeLane] > 0)
                            {
                                // Case 7 has no exclusive left lane, so left turns share the
                                // through lanes while right turns have their own lanes.
                                caseNo[i, j] = 7;
                                portionOfRightsOutOfTheLane = 1;

                                objIntersection = i;
                                objLanes = IntLanesN[i, rightLane];
                                objLane = rightLane;
                                objOtherLane = 0;
                                IntParkBusSatFlowAdjN[i, rightLane] = getParkBusSatFlowAdj(ref objIntersection, ref objLanes, ref objLane, ref objOtherLane);
                                TimerPortionRightsOutsideLane[i, j] = portionOfRightsOutOfTheLane;
                                // The blocking-related times for this timer are reset to 0 here
                                // and in the other shared-left cases 8, 13 and 14.
                                TimerTimeToFirstBlk[i, j] = 0;
                                TimerQueServeTimeBeforeBlk[i, j] = 0;

                                sumPCEflowRateVPHPL = IntVolumeN[i, leftLane] + IntVolumeN[i, opposeLane];
                                // Left portion is left volume / (left + through volume) × through
                                // lanes, capped at 1, e.g. 50 / 500 × 2 = 0.2.
                                portionOfLeftsInTheLane = (float)(IntVolumeN[i, leftLane] / (sumPCEflowRateVPHPL + 0.0001) * IntLanesN[i, opposeLane]);

                                if (portionOfLeftsInTheLane > 1d)
                                {
                                    portionOfLeftsInTheLane = 1;
                                }

                                TimerPortionLeftsInsideLane[i, j] = portionOfLeftsInTheLane;
                                portionOfThroughs = 1 - portionOfLeftsInTheLane;

                                objSumVPHPL = sumVPHPL;
                                objSatFlow = permSatFlow;
                                PermittedSatFlow(ref objSumVPHPL, ref objSatFlow);
                                permSatFlow = Conversions.ToSingle(objSatFlow);

                                // The permitted left equivalency is the base rate over the
                                // permitted flow, e.g. 1900 / 475 = 4. opposeLaneSplit is then 1 /
                                // (1 + portion × (4 − 1)), which for a portion of 0.2 is 1 / 1.6 =
                                // 0.625.
                                permLeftEquivalency = SatFlowRate / permSatFlow;
                                opposeLaneSplit = 1 / (1 + (TimerPortionLeftsInsideLane[i, j]) * (permLeftEquivalency - 1));
                                TimerPermSatFlow[i, j] = permSatFlow;

                                // The shared lane is split between left and through at the reduced
                                // rate: left flow is 0.2 × 0.625 × s = 0.125 × s, and through flow
                                // is (0.8 × 0.625 + (lanes − 1) × lane use) × s. No parking/bus
                                // factor is applied to the through lanes here.
                                TimerMvmtSatFlow[i, j, 1] = (TimerPortionLeftsInsideLane[i, j]) * opposeLaneSplit * IntSatFlowN[i, opposeLane];
                                TimerMvmtSatFlow[i, j, 2] = (portionOfThroughs * opposeLaneSplit + (IntLanesN[i, opposeLane] - 1) * IntLaneUseFactorN[i, opposeLane]) * IntSatFlowN[i, opposeLane];
                                TimerMvmtSatFlow[i, j, 3] = IntSatFlowN[i, rightLane] / RightTurnEquivalency * IntLaneUseFactorN[i, rightLane] * IntParkBusSatFlowAdjN[i, rightLane] * IntLanesN[i, rightLane];

                                if (TimerPortionLeftsInsideLane[i, j] > 0)
                                {
                                    // Left capacity is (serve time × left flow + (1 + portion) ×
                                    // 3600) / cycle, with no lane multiplier. With 15 s, 0.125 ×
                                    // 1800 = 225 and a portion of 0.2 this is (3375 + 4320) / 100
                                    // ≈ 77. With no left turns in the shared lane, the left
                                    // capacity entry is not written.
                                    IntCapacityN[i, leftLane] = ((leftTurnSaturationFlowRate * TimerMvmtSatFlow[i, j, 1] + (1 + TimerPortionLeftsInsideLane[i, j]) * 3600)) / CycleLength[i];
                                }

                                if (IntLanesN[i, opposeLane] > 1)
                                {
                                    if (TimerPortionLeftsInsideLane[i, j] > 0)
                                    {
                                        // The permitted serve time and effective green are
                                        // recorded only when left turns actually use the shared
                                        // lane.
                                        TimerPermServeTime[i, j] = leftTurnSaturationFlowRate;
                                        TimerPermEffGreen[i, j] = effg;
                                        TimerGroupAssignedLanes[i, j, 1] = "L+T";
                                        TimerGroupAssignedLanes[i, j, 2] = "T";
                                        TimerGroupSatFlow[i, j, 1] = opposeLaneSplit * IntSatFlowN[i, opposeLane];
                                        TimerGroupSatFlow[i, j, 2] = IntSatFlowN[i, opposeLane] * IntLaneUseFactorN[i, opposeLane];
                                        TimerGroupLanes[i, j, 1] = 1;
                                        TimerGroupLanes[i, j, 2] = IntLanesN[i, opposeLane] - 1;
                                        // The L+T lane carries left volume / portion, e.g. 50 /
                                        // 0.2 = 250, and the T group gets the rest of the summed
                                        // volume.
                                        TimerGroupVolume[i, j, 1] = IntVolumeN[i, leftLane] / TimerPortionLeftsInsideLane[i, j];
                                        TimerGroupVolume[i, j, 2] = (sumPCEflowRateVPHPL - IntVolumeN[i, leftLane] / TimerPortionLeftsInsideLane[i, j]);
                                    }
                                    else
                                    {
                                        TimerGroupAssignedLanes[i, j, 2] = "T";
                                        TimerGroupSatFlow[i, j, 2] = IntSatFlowN[i, opposeLane] * IntLaneUseFactorN[i, opposeLane];
                                        TimerGroupLanes[i, j, 2] = IntLanesN[i, opposeLane];
                                        TimerGroupVolume[i, j, 2] = sumPCEflowRateVPHPL;
                                    }
                                }
                                else if (TimerPortionLeftsInsideLane[i, j] > 0)
                                {
                                    // Single shared lane with left turns: one L+T group holds all
                                    // left and through volume.
                                    TimerPermServeTime[i, j] = leftTurnSaturationFlowRate;
                                    TimerPermEffGreen[i, j] = effg;
                                    TimerGroupAssignedLanes[i, j, 1] = "L+T";
                                    TimerGroupSatFlow[i, j, 1] = opposeLaneSplit * IntSatFlowN[i, opposeLane];
                                    TimerGroupLanes[i, j, 1] = IntLanesN[i, opposeLane];
                                    TimerGroupVolume[i, j, 1] = sumPCEflowRateVPHPL;
                                }
                                else
                                {
                                    // Single lane without left turns: the T group flow has neither
                                    // lane-use nor parking/bus factor.
                                    TimerGroupAssignedLanes[i, j, 2] = "T";
                                    TimerGroupSatFlow[i, j, 2] = IntSatFlowN[i, opposeLane];
                                    TimerGroupLanes[i, j, 2] = IntLanesN[i, opposeLane];
                                    TimerGroupVolume[i, j, 2] = sumPCEflowRateVPHPL;
                                }

                                // The exclusive right lanes form their own R group in every branch
                                // of this case.
                                TimerGroupAssignedLanes[i, j, 3] = "R";
                                TimerGroupSatFlow[i, j, 3] = IntSatFlowN[i, rightLane] / RightTurnEquivalency * IntParkBusSatFlowAdjN[i, rightLane] * IntLaneUseFactorN[i, rightLane];
                                TimerGroupLanes[i, j, 3] = IntLanesN[i, rightLane];
                                TimerGroupVolume[i, j, 3] = IntVolumeN[i, rightLane];
                            }
                            else if (IntLanesN[i, leftLane] == 0 && IntLanesN[i, rightLane] == 0 && IntLanesN[i, opposeLane] > 0)
                            {
                                // Case 8: neither turn has lanes of its own.
                                caseNo[i, j] = 8;
                                TimerTimeToFirstBlk[i, j] = 0;
                                TimerQueServeTimeBeforeBlk[i, j] = 0;

                                // Both portions are taken against left + through + right volume;
                                // with 50 left, 400 through and 50 right on two lanes, each
                                // portion is 50 / 500 × 2 = 0.2.
                                sumPCEflowRateVPHPL = IntVolumeN[i, rightLane] + IntVolumeN[i, opposeLane] + IntVolumeN[i, leftLane];
                                portionOfRightsOutOfTheLane = (float)(IntVolumeN[i, rightLane] / (sumPCEflowRateVPHPL + 0.0001) * IntLanesN[i, opposeLane]);

                                if (portionOfRightsOutOfTheLane > 1d)
                                {
                                    portionOfRightsOutOfTheLane = 1;
                                }

                                TimerPortionRightsOutsideLane[i, j] = portionOfRightsOutOfTheLane;
                                portionOfLeftsInTheLane = (float)(IntVolumeN[i, leftLane] / (sumPCEflowRateVPHPL + 0.0001) * IntLanesN[i, opposeLane]);

                                if (portionOfLeftsInTheLane > 1d)
                                {
                                    portionOfLeftsInTheLane = 1;
                                }

                                // Choice of parking/bus factor: with right turns in the shared
                                // lane it is taken for one lane under the right movement; with
                                // only left turns and several lanes it covers the lanes other than
                                // the shared one under the through movement; otherwise it covers
                                // all through lanes.
                                if (portionOfRightsOutOfTheLane > 0)
                                {
                                    objIntersection = i;
                                    objLanes = 1;
                                    objLane = rightLane;
                                    objOtherLane = 0;
                                    IntParkBusSatFlowAdjN[i, rightLane] = getParkBusSatFlowAdj(ref objIntersection, ref objLanes, ref objLane, ref objOtherLane);
                                }
                                else if (portionOfLeftsInTheLane > 0 && IntLanesN[i, opposeLane] > 1)
                                {
                                    objIntersection = i;
                                    objLanes = IntLanesN[i, opposeLane] - 1;
                                    objLane = rightLane;
                                    objOtherLane = 0;
                                    IntParkBusSatFlowAdjN[i, opposeLane] = getParkBusSatFlowAdj(ref objIntersection, ref objLanes, ref objLane, ref objOtherLane);
                                }
                                else
                                {
                                    objIntersection = i;
                                    objLanes = IntLanesN[i, opposeLane];
                                    objLane = rightLane;
                                    objOtherLane = 0;
                                    IntParkBusSatFlowAdjN[i, opposeLane] = getParkBusSatFlowAdj(ref objIntersection, ref objLanes, ref objLane, ref objOtherLane);
                                }

                                TimerPortionLeftsInsideLane[i, j] = portionOfLeftsInTheLane;

                                objSumVPHPL = sumVPHPL;
                                objSatFlow = permSatFlow;
                                PermittedSatFlow(ref objSumVPHPL, ref objSatFlow);
                                permSatFlow = Conversions.ToSingle(objSatFlow);
                                // The permitted left equivalency again comes from the base rate
                                // over the permitted flow returned just above.
                                permLeftEquivalency = SatFlowRate / permSatFlow;
                                TimerPermSatFlow[i, j] = permSatFlow;

                                if (IntLanesN[i, opposeLane] == 1)
                                {
                                    // A single through lane carries left, through and right
                                    // together, so one combined factor uses both equivalencies and
                                    // both parking/bus factors and serves as both left and right
                                    // split. With portions 0.1 left and 0.2 right, equivalencies 4
                                    // and 1.5 and factors of 1, it is 1 / (1 + 0.3 + 0.1) ≈ 0.714,
                                    // and through flow is 0.7 × 0.714 × s.
                                    opposeLaneSplit = 1 / (1 + TimerPortionLeftsInsideLane[i, j] * (permLeftEquivalency - 1) + TimerPortionRightsOutsideLane[i, j] * (RightTurnEquivalency - 1)) * IntParkBusSatFlowAdjN[i, opposeLane] * IntParkBusSatFlowAdjN[i, rightLane];
                                    rightSplit = opposeLaneSplit;
                                    TimerMvmtSatFlow[i, j, 2] = (1 - TimerPortionRightsOutsideLane[i, j] - TimerPortionLeftsInsideLane[i, j]) * opposeLaneSplit * IntSatFlowN[i, opposeLane];
                                }
                                else
                                {
                                    // With two or more lanes the left-shared and right-shared
                                    // lanes are separate, so each gets its own factor, and through
                                    // flow adds both lanes' through shares plus lanes − 2 full
                                    // lanes.
                                    opposeLaneSplit = 1 / (1 + TimerPortionLeftsInsideLane[i, j] * (permLeftEquivalency - 1));
                                    rightSplit = 1 / (1 + TimerPortionRightsOutsideLane[i, j] * (RightTurnEquivalency - 1)) * IntParkBusSatFlowAdjN[i, rightLane];
                                    TimerMvmtSatFlow[i, j, 2] = ((1 - TimerPortionRightsOutsideLane[i, j]) * rightSplit + (1 - TimerPortionLeftsInsideLane[i, j]) * opposeLaneSplit + (IntLanesN[i, opposeLane] - 2) * IntLaneUseFactorN[i, opposeLane]) * IntSatFlowN[i, opposeLane] * IntParkBusSatFlowAdjN[i, opposeLane];
                                }

                                // Left and right movement flows are each portion × split × through
                                // saturation flow, written after either branch.
                                TimerMvmtSatFlow[i, j, 1] = TimerPortionLeftsInsideLane[i, j] * opposeLaneSplit * IntSatFlowN[i, opposeLane];
                                TimerMvmtSatFlow[i, j, 3] = TimerPortionRightsOutsideLane[i, j] * rightSplit * IntSatFlowN[i, opposeLane];

                                // Left capacity uses the same shared-lane formula as case 7 and is
                                // written only when left turns are in the shared lane.
                                if (TimerPortionLeftsInsideLane[i, j] > 0)
                                {
                                    IntCapacityN[i, leftLane] = (leftTurnSaturationFlowRate * TimerMvmtSatFlow[i, j, 1] + (1 + TimerPortionLeftsInsideLane[i, j]) * 3600) / CycleLength[i];
                                }

                                if (IntLanesN[i, opposeLane] > 1)
                                {
                                    // With several lanes, the four combinations of left and right
                                    // presence decide the groups: one-lane L+T and/or T+R groups,
                                    // and a T group for the remaining lanes.
                                    if (TimerPortionRightsOutsideLane[i, j] == 0 && TimerPortionLeftsInsideLane[i, j] > 0)
                                    {
                                        TimerPermServeTime[i, j] = leftTurnSaturationFlowRate;
                                        TimerPermEffGreen[i, j] = effg;
                                        TimerGroupAssignedLanes[i, j, 1] = "L+T";
                                        TimerGroupAssignedLanes[i, j, 2] = "T";
                                        TimerGroupSatFlow[i, j, 1] = opposeLaneSplit * IntSatFlowN[i, opposeLane];
                                        TimerGroupSatFlow[i, j, 2] = IntSatFlowN[i, opposeLane] * IntParkBusSatFlowAdjN[i, opposeLane] * IntLaneUseFactorN[i, opposeLane];
                                        TimerGroupLanes[i, j, 1] = 1;
                                        TimerGroupLanes[i, j, 2] = IntLanesN[i, opposeLane] - 1;
                                        TimerGroupVolume[i, j, 1] = IntVolumeN[i, leftLane] / TimerPortionLeftsInsideLane[i, j];
                                        TimerGroupVolume[i, j, 2] = sumPCEflowRateVPHPL - IntVolumeN[i, leftLane] / TimerPortionLeftsInsideLane[i, j];
                                    }
                                    else if (TimerPortionRightsOutsideLane[i, j] > 0 && TimerPortionLeftsInsideLane[i, j] == 0)
                                    {
                                        TimerGroupAssignedLanes[i, j, 2] = "T";
                                        TimerGroupAssignedLanes[i, j, 3] = "T+R";
                                        TimerGroupSatFlow[i, j, 2] = IntSatFlowN[i, opposeLane] * IntLaneUseFactorN[i, opposeLane];
                                        TimerGroupSatFlow[i, j, 3] = rightSplit * IntSatFlowN[i, opposeLane];
                                        TimerGroupLanes[i, j, 2] = IntLanesN[i, opposeLane] - 1;
                                        TimerGroupLanes[i, j, 3] = 1;
                                        TimerGroupVolume[i, j, 2] = sumPCEflowRateVPHPL - (IntVolumeN[i, rightLane] / TimerPortionRightsOutsideLane[i, j]);
                                        TimerGroupVolume[i, j, 3] = IntVolumeN[i, rightLane] / TimerPortionRightsOutsideLane[i, j];
                                    }
                                    else if (TimerPortionRightsOutsideLane[i, j] == 0 && TimerPortionLeftsInsideLane[i, j] == 0)
                                    {
                                        TimerGroupAssignedLanes[i, j, 2] = "T";
                                        TimerGroupSatFlow[i, j, 2] = IntSatFlowN[i, opposeLane] * IntParkBusSatFlowAdjN[i, opposeLane] * IntLaneUseFactorN[i, opposeLane];
                                        TimerGroupLanes[i, j, 2] = IntLanesN[i, opposeLane];
                                        TimerGroupVolume[i, j, 2] = sumPCEflowRateVPHPL;
                                    }
                                    else if (TimerPortionRightsOutsideLane[i, j] > 0 && TimerPortionLeftsInsideLane[i, j] > 0)
                                    {
                                        TimerPermServeTime[i, j] = leftTurnSaturationFlowRate;
                                        TimerPermEffGreen[i, j] = effg;
                                        TimerGroupAssignedLanes[i, j, 1] = "L+T";
                                        TimerGroupAssignedLanes[i, j, 3] = "T+R";
                                        TimerGroupSatFlow[i, j, 1] = opposeLaneSplit * IntSatFlowN[i, opposeLane];
                                        TimerGroupSatFlow[i, j, 3] = rightSplit * IntSatFlowN[i, opposeLane];
                                        TimerGroupLanes[i, j, 1] = 1;
                                        TimerGroupLanes[i, j, 3] = 1;
                                        TimerGroupVolume[i, j, 1] = IntVolumeN[i, leftLane] / TimerPortionLeftsInsideLane[i, j];
                                        TimerGroupVolume[i, j, 3] = IntVolumeN[i, rightLane] / TimerPortionRightsOutsideLane[i, j];

                                        // When both turns share lanes, a separate T group exists
                                        // only with three or more lanes; with exactly two, both
                                        // lanes are shared and slot 2 of the group arrays is not
                                        // written.
                                        if (IntLanesN[i, opposeLane] > 2)
                                        {
                                            TimerGroupAssignedLanes[i, j, 2] = "T";
                                            TimerGroupSatFlow[i, j, 2] = IntSatFlowN[i, opposeLane] * IntLaneUseFactorN[i, opposeLane];
                                            TimerGroupLanes[i, j, 2] = IntLanesN[i, opposeLane] - 2;
                                            TimerGroupVolume[i, j, 2] = sumPCEflowRateVPHPL - IntVolumeN[i, leftLane] / TimerPortionLeftsInsideLane[i, j] - IntVolumeN[i, rightLane] / TimerPortionRightsOutsideLane[i, j];
                                        }
                                    }
                                }
                                else if (TimerPortionRightsOutsideLane[i, j] == 0 && TimerPortionLeftsInsideLane[i, j] > 0)
                                {
                                    // With a single lane, the one lane becomes one group named
                                    // after the movements it carries, holding the full summed
                                    // volume.
                                    TimerPermServeTime[i, j] = leftTurnSaturationFlowRate;
                                    TimerPermEffGreen[i, j] = effg;
                                    TimerGroupAssignedLanes[i, j, 1] = "L+T";
                                    TimerGroupSatFlow[i, j, 1] = opposeLaneSplit * IntSatFlowN[i, opposeLane];
                                    TimerGroupLanes[i, j, 1] = 1;
                                    TimerGroupVolume[i, j, 1] = sumPCEflowRateVPHPL;
                                }
                                else if (TimerPortionRightsOutsideLane[i, j] > 0 && TimerPortionLeftsInsideLane[i, j] == 0)
                                {
                                    TimerGroupAssignedLanes[i, j, 3] = "T+R";
                                    TimerGroupSatFlow[i, j, 3] = rightSplit * IntSatFlowN[i, opposeLane];
                                    TimerGroupLanes[i, j, 3] = 1;
                                    TimerGroupVolume[i, j, 3] = sumPCEflowRateVPHPL;
                                }
                                else if (TimerPortionRightsOutsideLane[i, j] == 0 && TimerPortionLeftsInsideLane[i, j] == 0)
                                {
                                    TimerGroupAssignedLanes[i, j, 2] = "T";
                                    TimerGroupSatFlow[i, j, 2] = IntSatFlowN[i, opposeLane] * IntParkBusSatFlowAdjN[i, opposeLane];
                                    TimerGroupLanes[i, j, 2] = 1;
                                    TimerGroupVolume[i, j, 2] = sumPCEflowRateVPHPL;
                                }
                                else if (TimerPortionRightsOutsideLane[i, j] > 0 && TimerPortionLeftsInsideLane[i, j] > 0)
                                {
                                    // Left and right both in the single lane: one L+T+R group,
                                    // with the left split as its flow factor.
                                    TimerPermServeTime[i, j] = leftTurnSaturationFlowRate;
                                    TimerPermEffGreen[i, j] = effg;
                                    TimerGroupAssignedLanes[i, j, 1] = "L+T+R";
                                    TimerGroupSatFlow[i, j, 1] = opposeLaneSplit * IntSatFlowN[i, opposeLane];
                                    TimerGroupLanes[i, j, 1] = 1;
                                    TimerGroupVolume[i, j, 1] = sumPCEflowRateVPHPL;
                                }
                            }

                            // For every permitted layout, through and right capacities use the
                            // same green-ratio formula; the left capacity was set inside the case.
                            IntCapacityN[i, opposeLane] = (opposeLaneSF / CycleLength[i]) * TimerMvmtSatFlow[i, j, 2];
                            IntCapacityN[i, rightLane] = (rightLaneSF / CycleLength[i]) * TimerMvmtSatFlow[i, j, 3];
                        }
                        else if (string.Compare(PhaseLeftModeN[i, p], "Split", false) == 0)
                        {
                            // Under split phasing, cases 9 to 12 mirror the permitted layouts, but
                            // the left factors use the fixed LeftTurnEquivalency, and the
                            // capacities of all three movements are the plain green ratio times
                            // the movement flow.
                            if (IntLanesN[i, leftLane] > 0 && IntLanesN[i, rightLane] > 0)
                            {
                                // Case 9 has exclusive left and right lanes.
                                caseNo[i, j] = 9;
                                portionOfLeftsInTheLane = 1;

                                // The left parking/bus factor is recomputed only while the
                                // yellowClearance returned by ComputePhaseAndTimerSettings is
                                // below 0.001; otherwise the value already stored for the left
                                // movement is used in the flows below.
                                if (yellowClearance < 0.001)
                                {
                                    objIntersection = i;
                                    objLanes = IntLanesN[i, leftLane];
                                    objLane = leftLane;
                                    objOtherLane = 0;
                                    IntParkBusSatFlowAdjN[i, leftLane] = getParkBusSatFlowAdj(ref objIntersection, ref objLanes, ref objLane, ref objOtherLane);
                                }

                                portionOfRightsOutOfTheLane = 1;

                                objIntersection = i;
                                objLanes = IntLanesN[i, rightLane];
                                objLane = rightLane;
                                objOtherLane = 0;
                                IntParkBusSatFlowAdjN[i, rightLane] = getParkBusSatFlowAdj(ref objIntersection, ref objLanes, ref objLane, ref objOtherLane);

                                TimerPortionLeftsInsideLane[i, j] = portionOfLeftsInTheLane;
                                TimerPortionRightsOutsideLane[i, j] = portionOfRightsOutOfTheLane;
                                // Each exclusive movement's flow is adjusted flow × lane use ×
                                // parking/bus factor × lanes, divided by the turn equivalency for
                                // left and right.
                                TimerMvmtSatFlow[i, j, 1] = (IntSatFlowN[i, leftLane] / LeftTurnEquivalency) * IntLaneUseFactorN[i, leftLane] * IntParkBusSatFlowAdjN[i, leftLane] * IntLanesN[i, leftLane];
                                TimerMvmtSatFlow[i, j, 2] = IntSatFlowN[i, opposeLane] * IntLaneUseFactorN[i, opposeLane] * IntLanesN[i, opposeLane];
                                TimerMvmtSatFlow[i, j, 3] = (IntSatFlowN[i, rightLane] / RightTurnEquivalency) * IntLaneUseFactorN[i, rightLane] * IntParkBusSatFlowAdjN[i, rightLane] * IntLanesN[i, rightLane];

                                TimerGroupAssignedLanes[i, j, 1] = "L";
                                TimerGroupSatFlow[i, j, 1] = (IntSatFlowN[i, leftLane] / LeftTurnEquivalency) * IntLaneUseFactorN[i, leftLane] * IntParkBusSatFlowAdjN[i, leftLane];
                                TimerGroupLanes[i, j, 1] = IntLanesN[i, leftLane];
                                TimerGroupVolume[i, j, 1] = IntVolumeN[i, leftLane];

                                if (IntLanesN[i, opposeLane] > 0)
                                {
                                    TimerGroupAssignedLanes[i, j, 2] = "T";
                                    TimerGroupSatFlow[i, j, 2] = IntSatFlowN[i, opposeLane] * IntLaneUseFactorN[i, opposeLane];
                                    TimerGroupLanes[i, j, 2] = IntLanesN[i, opposeLane];
                                    TimerGroupVolume[i, j, 2] = IntVolumeN[i, opposeLane];
                                }

                                TimerGroupAssignedLanes[i, j, 3] = "R";
                                TimerGroupSatFlow[i, j, 3] = (IntSatFlowN[i, rightLane] / RightTurnEquivalency) * IntLaneUseFactorN[i, rightLane] * IntParkBusSatFlowAdjN[i, rightLane];
                                TimerGroupLanes[i, j, 3] = IntLanesN[i, rightLane];
                                TimerGroupVolume[i, j, 3] = IntVolumeN[i, rightLane];
                            }
                            else if (IntLanesN[i, leftLane] > 0 && IntLanesN[i, rightLane] == 0 && IntLanesN[i, opposeLane] > 0)
                            {
                                // Case 10 has exclusive left lanes and right turns sharing the
                                // through lanes; the right side follows case 4 and the left side
                                // follows case 9.
                                caseNo[i, j] = 10;

                                portionOfLeftsInTheLane = 1;

                                if (yellowClearance < 0.001)
                                {
                                    objIntersection = i;
                                    objLanes = IntLanesN[i, leftLane];
                                    objLane = leftLane;
                                    objOtherLane = 0;
                                    IntParkBusSatFlowAdjN[i, leftLane] = getParkBusSatFlowAdj(ref objIntersection, ref objLanes, ref objLane, ref objOtherLane);
                                }

                                TimerPortionLeftsInsideLane[i, j] = portionOfLeftsInTheLane;

                                sumPCEflowRateVPHPL = IntVolumeN[i, rightLane] + IntVolumeN[i, opposeLane];

                                // Right portion as in case 4, capped at 1; for example 100 right
                                // against 500 through on two lanes gives about 0.333.
                                portionOfRightsOutOfTheLane = (float)(IntVolumeN[i, rightLane] / (sumPCEflowRateVPHPL + 0.0001) * IntLanesN[i, opposeLane]);

                                if (portionOfRightsOutOfTheLane > 1d)
                                {
                                    portionOfRightsOutOfTheLane = 1;
                                }

                                if (portionOfRightsOutOfTheLane > 0)
                                {
                                    objIntersection = i;
                                    objLanes = 1;
                                    objLane = rightLane;
                                    objOtherLane = 0;
                                    IntParkBusSatFlowAdjN[i, rightLane] = getParkBusSatFlowAdj(ref objIntersection, ref objLanes, ref objLane, ref objOtherLane);
                                }
                                else
                                {
                                    objIntersection = i;
                                    objLanes = IntLanesN[i, opposeLane];
                                    objLane = rightLane;
                                    objOtherLane = 0;
                                    IntParkBusSatFlowAdjN[i, opposeLane] = getParkBusSatFlowAdj(ref objIntersection, ref objLanes, ref objLane, ref objOtherLane);
                                }

                                TimerPortionRightsOutsideLane[i, j] = portionOfRightsOutOfTheLane;
                                portionOfThroughs = 1 - portionOfRightsOutOfTheLane;
                                rightSplit = (1 / (1 + portionOfRightsOutOfTheLane * (RightTurnEquivalency - 1))) * IntParkBusSatFlowAdjN[i, rightLane];

                                // The left movement uses its parking/bus factor whether or not it
                                // was recomputed above.
                                TimerMvmtSatFlow[i, j, 1] = (IntSatFlowN[i, leftLane] / LeftTurnEquivalency) * IntParkBusSatFlowAdjN[i, leftLane] * IntLaneUseFactorN[i, leftLane] * IntLanesN[i, leftLane];
                                TimerMvmtSatFlow[i, j, 2] = ((portionOfThroughs) * rightSplit + (IntLanesN[i, opposeLane] - 1) * IntLaneUseFactorN[i, opposeLane]) * IntSatFlowN[i, opposeLane] * IntParkBusSatFlowAdjN[i, opposeLane];
                                TimerMvmtSatFlow[i, j, 3] = portionOfRightsOutOfTheLane * rightSplit * IntSatFlowN[i, opposeLane];

                                TimerGroupAssignedLanes[i, j, 1] = "L";
                                TimerGroupSatFlow[i, j, 1] = (IntSatFlowN[i, leftLane] / LeftTurnEquivalency) * IntParkBusSatFlowAdjN[i, leftLane] * IntLaneUseFactorN[i, leftLane];
                                TimerGroupLanes[i, j, 1] = IntLanesN[i, leftLane];
                                TimerGroupVolume[i, j, 1] = IntVolumeN[i, leftLane];

                                if (IntLanesN[i, opposeLane] > 1)
                                {
                                    if (portionOfRightsOutOfTheLane > 0)
                                    {
                                        TimerGroupAssignedLanes[i, j, 2] = "T";
                                        TimerGroupAssignedLanes[i, j, 3] = "T+R";
                                        TimerGroupSatFlow[i, j, 2] = IntSatFlowN[i, opposeLane] * IntLaneUseFactorN[i, opposeLane];
                                        TimerGroupSatFlow[i, j, 3] = rightSplit * IntSatFlowN[i, opposeLane];
                                        TimerGroupLanes[i, j, 2] = IntLanesN[i, opposeLane] - 1;
                                        TimerGroupLanes[i, j, 3] = 1;
                                        TimerGroupVolume[i, j, 2] = sumPCEflowRateVPHPL - (IntVolumeN[i, rightLane] / portionOfRightsOutOfTheLane);
                                        TimerGroupVolume[i, j, 3] = IntVolumeN[i, rightLane] / portionOfRightsOutOfTheLane;
                                    }
                                    else
                                    {
                                        TimerGroupAssignedLanes[i, j, 2] = "T";
                                        TimerGroupSatFlow[i, j, 2] = IntSatFlowN[i, opposeLane] * IntParkBusSatFlowAdjN[i, opposeLane] * IntLaneUseFactorN[i, opposeLane];
                                        TimerGroupLanes[i, j, 2] = IntLanesN[i, opposeLane];
                                        TimerGroupVolume[i, j, 2] = sumPCEflowRateVPHPL;
                                    }
                                }
                                else if (portionOfRightsOutOfTheLane > 0)
                                {
                                    TimerGroupAssignedLanes[i, j, 3] = "T+R";
                                    TimerGroupSatFlow[i, j, 3] = rightSplit * IntSatFlowN[i, opposeLane];
                                    TimerGroupLanes[i, j, 3] = IntLanesN[i, opposeLane];
                                    TimerGroupVolume[i, j, 3] = sumPCEflowRateVPHPL;
                                }
                                else
                                {
                                    TimerGroupAssignedLanes[i, j, 2] = "T";
                                    TimerGroupSatFlow[i, j, 2] = IntSatFlowN[i, opposeLane] * IntParkBusSatFlowAdjN[i, opposeLane];
                                    TimerGroupLanes[i, j, 2] = IntLanesN[i, opposeLane];
                                    TimerGroupVolume[i, j, 2] = sumPCEflowRateVPHPL;
                                }
                            }
                            else if (IntLanesN[i, leftLane] == 0 && IntLanesN[i, rightLane] > 0 && IntLanesN[i, opposeLane] > 0)
                            {
                                // Case 11 has left turns sharing the through lanes and right turns
                                // on lanes of their own. Unlike case 7, the left factor uses the
                                // fixed LeftTurnEquivalency and the left parking/bus factor, not
                                // the permitted flow.
                                caseNo[i, j] = 11;
                                portionOfRightsOutOfTheLane = 1;

                                objIntersection = i;
                                objLanes = IntLanesN[i, rightLane];
                                objLane = rightLane;
                                objOtherLane = 0;
                                IntParkBusSatFlowAdjN[i, rightLane] = getParkBusSatFlowAdj(ref objIntersection, ref objLanes, ref objLane, ref objOtherLane);
                                TimerPortionRightsOutsideLane[i, j] = portionOfRightsOutOfTheLane;

                                sumPCEflowRateVPHPL = IntVolumeN[i, leftLane] + IntVolumeN[i, opposeLane];
                                portionOfLeftsInTheLane = (float)(IntVolumeN[i, leftLane] / (sumPCEflowRateVPHPL + 0.0001) * IntLanesN[i, opposeLane]);

                                if (portionOfLeftsInTheLane > 1d)
                                {
                                    portionOfLeftsInTheLane = 1;
                                }

                                // The left parking/bus factor is recalculated only under the
                                // yellowClearance test: with left turns present, for one lane
                                // under the left movement; otherwise for all through lanes under
                                // the through movement.
                                if (yellowClearance < 0.001)
                                {
                                    if (portionOfLeftsInTheLane > 0)
                                    {
                                        objIntersection = i;
                                        objLanes = 1;
                                        objLane = leftLane;
                                        objOtherLane = 0;
                                        IntParkBusSatFlowAdjN[i, leftLane] = getParkBusSatFlowAdj(ref objIntersection, ref objLanes, ref objLane, ref objOtherLane);
                                    }
                                    else
                                    {
                                        objIntersection = i;
                                        objLanes = IntLanesN[i, opposeLane];
                                        objLane = leftLane;
                                        objOtherLane = 0;
                                        IntParkBusSatFlowAdjN[i, opposeLane] = getParkBusSatFlowAdj(ref objIntersection, ref objLanes, ref objLane, ref objOtherLane);
                                    }
                                }

                                TimerPortionLeftsInsideLane[i, j] = portionOfLeftsInTheLane;
                                portionOfThroughs = 1 - portionOfLeftsInTheLane;
                                leftEquivalency = LeftTurnEquivalency;

                                // leftSplit is 1 / (1 + portion × (LeftTurnEquivalency − 1)) × the
                                // left parking/bus factor; taking 1.1 for illustration with a
                                // portion of 0.2 gives 1 / 1.02 ≈ 0.980.
                                leftSplit = (1 / (1 + portionOfLeftsInTheLane * (leftEquivalency - 1))) * IntParkBusSatFlowAdjN[i, leftLane];
                                TimerMvmtSatFlow[i, j, 1] = portionOfLeftsInTheLane * leftSplit * IntSatFlowN[i, opposeLane];
                                // The shared lane's through share is reduced by leftSplit, and the
                                // other through lanes count at their lane-use factor.
                                TimerMvmtSatFlow[i, j, 2] = ((portionOfThroughs) * leftSplit + (IntLanesN[i, opposeLane] - 1) * IntLaneUseFactorN[i, opposeLane]) * IntSatFlowN[i, opposeLane] * IntParkBusSatFlowAdjN[i, opposeLane];
                                TimerMvmtSatFlow[i, j, 3] = IntSatFlowN[i, rightLane] / RightTurnEquivalency * IntLaneUseFactorN[i, rightLane] * IntParkBusSatFlowAdjN[i, rightLane] * IntLanesN[i, rightLane];

                                if (IntLanesN[i, opposeLane] > 1)
                                {
                                    if (portionOfLeftsInTheLane > 0)
                                    {
                                        TimerGroupAssignedLanes[i, j, 1] = "L+T";
                                        TimerGroupAssignedLanes[i, j, 2] = "T";
                                        TimerGroupSatFlow[i, j, 1] = leftSplit * IntSatFlowN[i, opposeLane];
                                        TimerGroupSatFlow[i, j, 2] = IntSatFlowN[i, opposeLane] * IntLaneUseFactorN[i, opposeLane];
                                        TimerGroupLanes[i, j, 1] = 1;
                                        TimerGroupLanes[i, j, 2] = IntLanesN[i, opposeLane] - 1;
                                        TimerGroupVolume[i, j, 1] = IntVolumeN[i, leftLane] / portionOfLeftsInTheLane;
                                        TimerGroupVolume[i, j, 2] = sumPCEflowRateVPHPL - IntVolumeN[i, leftLane] / portionOfLeftsInTheLane;
                                    }
                                    else
                                    {
                                        TimerGroupAssignedLanes[i, j, 2] = "T";
                                        TimerGroupSatFlow[i, j, 2] = IntSatFlowN[i, opposeLane] * IntParkBusSatFlowAdjN[i, opposeLane] * IntLaneUseFactorN[i, opposeLane];
                                        TimerGroupLanes[i, j, 2] = IntLanesN[i, opposeLane];
                                        TimerGroupVolume[i, j, 2] = sumPCEflowRateVPHPL;
                                    }
                                }
                                else if (portionOfLeftsInTheLane > 0)
                                {
                                    TimerGroupAssignedLanes[i, j, 1] = "L+T";
                                    TimerGroupSatFlow[i, j, 1] = leftSplit * IntSatFlowN[i, opposeLane];
                                    TimerGroupLanes[i, j, 1] = IntLanesN[i, opposeLane];
                                    TimerGroupVolume[i, j, 1] = sumPCEflowRateVPHPL;
                                }
                                else
                                {
                                    TimerGroupAssignedLanes[i, j, 2] = "T";
                                    TimerGroupSatFlow[i, j, 2] = IntSatFlowN[i, opposeLane] * IntParkBusSatFlowAdjN[i, opposeLane];
                                    TimerGroupLanes[i, j, 2] = IntLanesN[i, opposeLane];
                                    TimerGroupVolume[i, j, 2] = sumPCEflowRateVPHPL;
                                }

                                TimerGroupAssignedLanes[i, j, 3] = "R";
                                TimerGroupSatFlow[i, j, 3] = IntSatFlowN[i, rightLane] / RightTurnEquivalency * IntParkBusSatFlowAdjN[i, rightLane] * IntLaneUseFactorN[i, rightLane];
                                TimerGroupLanes[i, j, 3] = IntLanesN[i, rightLane];
                                TimerGroupVolume[i, j, 3] = IntVolumeN[i, rightLane];
                            }
                            else if (IntLanesN[i, leftLane] == 0 && IntLanesN[i, rightLane] == 0 && IntLanesN[i, opposeLane] > 0)
                            {
                                // Case 12: both turns share the through lanes under split phasing,
                                // with portions taken against the three-way volume sum as in case
                                // 8.
                                caseNo[i, j] = 12;
                                sumPCEflowRateVPHPL = IntVolumeN[i, rightLane] + IntVolumeN[i, opposeLane] + IntVolumeN[i, leftLane];
                                portionOfRightsOutOfTheLane = (float)(IntVolumeN[i, rightLane] / (sumPCEflowRateVPHPL + 0.0001) * IntLanesN[i, opposeLane]);

                                if (portionOfRightsOutOfTheLane > 1d)
                                {
                                    portionOfRightsOutOfTheLane = 1;
                                }

                                TimerPortionRightsOutsideLane[i, j] = portionOfRightsOutOfTheLane;

                                portionOfLeftsInTheLane = (float)(IntVolumeN[i, leftLane] / (sumPCEflowRateVPHPL + 0.0001) * IntLanesN[i, opposeLane]);

                                if (portionOfLeftsInTheLane > 1d)
                                {
                                    portionOfLeftsInTheLane = 1;
                                }

                                if (yellowClearance < 0.001)
                                {
                                    // While yellowClearance is below 0.001 and some turns use a
                                    // shared lane among several, a factor is taken for each shared
                                    // lane (one lane each) and for the remaining lanes; when both
                                    // turns are present the through factor is not recalculated.
                                    // Otherwise one call covers all through lanes and also passes
                                    // the left movement as the other lane.
                                    if ((portionOfRightsOutOfTheLane > 0 || portionOfLeftsInTheLane > 0) && IntLanesN[i, opposeLane] > 1)
                                    {
                                        if (portionOfRightsOutOfTheLane == 0 && portionOfLeftsInTheLane > 0)
                                        {
                                            objIntersection = i;
                                            objLanes = 1;
                                            objLane = leftLane;
                                            objOtherLane = 0;
                                            IntParkBusSatFlowAdjN[i, leftLane] = getParkBusSatFlowAdj(ref objIntersection, ref objLanes, ref objLane, ref objOtherLane);
                                            objIntersection = i;
                                            objLanes = IntLanesN[i, opposeLane] - 1;
                                            objLane = rightLane;
                                            objOtherLane = 0;
                                            IntParkBusSatFlowAdjN[i, opposeLane] = getParkBusSatFlowAdj(ref objIntersection, ref objLanes, ref objLane, ref objOtherLane);
                                        }
                                        else if (portionOfRightsOutOfTheLane > 0 && portionOfLeftsInTheLane == 0)
                                        {
                                            objIntersection = i;
                                            objLanes = IntLanesN[i, opposeLane] - 1;
                                            objLane = rightLane;
                                            objOtherLane = 0;
                                            IntParkBusSatFlowAdjN[i, opposeLane] = getParkBusSatFlowAdj(ref objIntersection, ref objLanes, ref objLane, ref objOtherLane);
                                            objIntersection = i;
                                            objLanes = 1;
                                            objLane = rightLane;
                                            objOtherLane = 0;
                                            IntParkBusSatFlowAdjN[i, rightLane] = getParkBusSatFlowAdj(ref objIntersection, ref objLanes, ref objLane, ref objOtherLane);
                                        }
                                        else if (portionOfRightsOutOfTheLane > 0 && portionOfLeftsInTheLane > 0)
                                        {
                                            objIntersection = i;
                                            objLanes = 1;
                                            objLane = leftLane;
                                            objOtherLane = 0;
                                            IntParkBusSatFlowAdjN[i, leftLane] = getParkBusSatFlowAdj(ref objIntersection, ref objLanes, ref objLane, ref objOtherLane);
                                            objIntersection = i;
                                            objLanes = 1;
                                            objLane = rightLane;
                                            objOtherLane = 0;
                                            IntParkBusSatFlowAdjN[i, rightLane] = getParkBusSatFlowAdj(ref objIntersection, ref objLanes, ref objLane, ref objOtherLane);
                                        }
                                    }
                                    else
                                    {
                                        objIntersection = i;
                                        objLanes = IntLanesN[i, opposeLane];
                                        objLane = rightLane;
                                        objOtherLane = leftLane;
                                        IntParkBusSatFlowAdjN[i, opposeLane] = getParkBusSatFlowAdj(ref objIntersection, ref objLanes, ref objLane, ref objOtherLane);
                                    }
                                }
                                else if (portionOfRightsOutOfTheLane > 0)
                                {
                                    // With yellowClearance at or above 0.001, the choice follows
                                    // case 8: a one-lane right factor, else the through lanes
                                    // other than the shared one, else all through lanes.
                                    objIntersection = i;
                                    objLanes = 1;
                                    objLane = rightLane;
                                    objOtherLane = 0;
                                    IntParkBusSatFlowAdjN[i, rightLane] = getParkBusSatFlowAdj(ref objIntersection, ref objLanes, ref objLane, ref objOtherLane);
                                }
                                else if (portionOfLeftsInTheLane > 0 && IntLanesN[i, opposeLane] > 1)
                                {
                                    objIntersection = i;
                                    objLanes = IntLanesN[i, opposeLane] - 1;
                                    objLane = rightLane;
                                    objOtherLane = 0;
                                    IntParkBusSatFlowAdjN[i, opposeLane] = getParkBusSatFlowAdj(ref objIntersection, ref objLanes, ref objLane, ref objOtherLane);
                                }
                                else
                                {
                                    objIntersection = i;
                                    objLanes = IntLanesN[i, opposeLane];
                                    objLane = rightLane;
                                    objOtherLane = 0;
                                    IntParkBusSatFlowAdjN[i, opposeLane] = getParkBusSatFlowAdj(ref objIntersection, ref objLanes, ref objLane, ref objOtherLane);
                                }

                                TimerPortionLeftsInsideLane[i, j] = portionOfLeftsInTheLane;
                                // Split phasing uses the fixed equivalency here as well, not one
                                // derived from a permitted flow.
                                leftEquivalency = LeftTurnEquivalency;

                                if (IntLanesN[i, opposeLane] == 1)
                                {
                                    // On a single lane, the combined factor also multiplies in the
                                    // left, through and right parking/bus factors, and leftSplit
                                    // also serves as rightSplit.
                                    leftSplit = (1 / (1 + portionOfLeftsInTheLane * (leftEquivalency - 1) + portionOfRightsOutOfTheLane * (RightTurnEquivalency - 1))) * IntParkBusSatFlowAdjN[i, leftLane] * IntParkBusSatFlowAdjN[i, opposeLane] * IntParkBusSatFlowAdjN[i, rightLane];
                                    rightSplit = leftSplit;
                                    TimerMvmtSatFlow[i, j, 2] = (1 - portionOfRightsOutOfTheLane - portionOfLeftsInTheLane) * leftSplit * IntSatFlowN[i, opposeLane];
                                }
                                else
                                {
                                    // With several lanes, each shared lane carries only its own
                                    // turn factor and the matching parking/bus factor.
                                    leftSplit = (1 / (1 + portionOfLeftsInTheLane * (leftEquivalency - 1))) * IntParkBusSatFlowAdjN[i, leftLane];
                                    rightSplit = (1 / (1 + portionOfRightsOutOfTheLane * (RightTurnEquivalency - 1))) * IntParkBusSatFlowAdjN[i, rightLane];
                                    TimerMvmtSatFlow[i, j, 2] = ((1 - portionOfRightsOutOfTheLane) * rightSplit + (1 - portionOfLeftsInTheLane) * leftSplit + (IntLanesN[i, opposeLane] - 2) * IntLaneUseFactorN[i, opposeLane]) * IntSatFlowN[i, opposeLane] * IntParkBusSatFlowAdjN[i, opposeLane];
                                }

                                // Movement flows for left and right follow the same portion ×
                                // split × saturation flow pattern as case 8.
                                TimerMvmtSatFlow[i, j, 1] = portionOfLeftsInTheLane * leftSplit * IntSatFlowN[i, opposeLane];
                                TimerMvmtSatFlow[i, j, 3] = portionOfRightsOutOfTheLane * rightSplit * IntSatFlowN[i, opposeLane];

                                // Group assignment follows case 8 exactly, but no permitted serve
                                // time or effective green is written.
                                if (IntLanesN[i, opposeLane] > 1)
                                {
                                    if (portionOfRightsOutOfTheLane == 0 && portionOfLeftsInTheLane > 0)
                                    {
                                        TimerGroupAssignedLanes[i, j, 1] = "L+T";
                                        TimerGroupAssignedLanes[i, j, 2] = "T";
                                        TimerGroupSatFlow[i, j, 1] = leftSplit * IntSatFlowN[i, opposeLane];
                                        TimerGroupSatFlow[i, j, 2] = IntSatFlowN[i, opposeLane] * IntParkBusSatFlowAdjN[i, opposeLane] * IntLaneUseFactorN[i, opposeLane];
                                        TimerGroupLanes[i, j, 1] = 1;
                                        TimerGroupLanes[i, j, 2] = IntLanesN[i, opposeLane] - 1;
                                        TimerGroupVolume[i, j, 1] = IntVolumeN[i, leftLane] / portionOfLeftsInTheLane;
                                        TimerGroupVolume[i, j, 2] = sumPCEflowRateVPHPL - IntVolumeN[i, leftLane] / portionOfLeftsInTheLane;
                                    }
                                    else if (portionOfRightsOutOfTheLane > 0 && portionOfLeftsInTheLane == 0)
                                    {
                                        TimerGroupAssignedLanes[i, j, 2] = "T";
                                        TimerGroupAssignedLanes[i, j, 3] = "T+R";
                                        TimerGroupSatFlow[i, j, 2] = IntSatFlowN[i, opposeLane] * IntParkBusSatFlowAdjN[i, opposeLane] * IntLaneUseFactorN[i, opposeLane];
                                        TimerGroupSatFlow[i, j, 3] = rightSplit * IntSatFlowN[i, opposeLane];
                                        TimerGroupLanes[i, j, 2] = IntLanesN[i, opposeLane] - 1;
                                        TimerGroupLanes[i, j, 3] = 1;
                                        TimerGroupVolume[i, j, 2] = sumPCEflowRateVPHPL - IntVolumeN[i, rightLane] / portionOfRightsOutOfTheLane;
                                        TimerGroupVolume[i, j, 3] = IntVolumeN[i, rightLane] / portionOfRightsOutOfTheLane;
                                    }
                                    else if (portionOfRightsOutOfTheLane == 0 && portionOfLeftsInTheLane == 0)
                                    {
                                        TimerGroupAssignedLanes[i, j, 2] = "T";
                                        TimerGroupSatFlow[i, j, 2] = IntSatFlowN[i, opposeLane] * IntParkBusSatFlowAdjN[i, opposeLane] * IntLaneUseFactorN[i, opposeLane];
                                        TimerGroupLanes[i, j, 2] = IntLanesN[i, opposeLane];
                                        TimerGroupVolume[i, j, 2] = sumPCEflowRateVPHPL;
                                    }
                                    else if (portionOfRightsOutOfTheLane > 0 && portionOfLeftsInTheLane > 0)
                                    {
                                        TimerGroupAssignedLanes[i, j, 1] = "L+T";
                                        TimerGroupAssignedLanes[i, j, 3] = "T+R";
                                        TimerGroupSatFlow[i, j, 1] = leftSplit * IntSatFlowN[i, opposeLane];
                                        TimerGroupSatFlow[i, j, 3] = rightSplit * IntSatFlowN[i, opposeLane];
                                        TimerGroupLanes[i, j, 1] = 1;
                                        TimerGroupLanes[i, j, 3] = 1;
                                        TimerGroupVolume[i, j, 1] = IntVolumeN[i, leftLane] / portionOfLeftsInTheLane;
                                        TimerGroupVolume[i, j, 3] = IntVolumeN[i, rightLane] / portionOfRightsOutOfTheLane;

                                        // A middle T group of lanes − 2 exists only with three or
                                        // more through lanes.
                                        if (IntLanesN[i, opposeLane] > 2)
                                        {
                                            TimerGroupAssignedLanes[i, j, 2] = "T";
                                            TimerGroupSatFlow[i, j, 2] = IntSatFlowN[i, opposeLane] * IntLaneUseFactorN[i, opposeLane];
                                            TimerGroupLanes[i, j, 2] = IntLanesN[i, opposeLane] - 2;
                                            TimerGroupVolume[i, j, 2] = sumPCEflowRateVPHPL - IntVolumeN[i, leftLane] / portionOfLeftsInTheLane - IntVolumeN[i, rightLane] / portionOfRightsOutOfTheLane;
                                        }
                                    }
                                }
                                else if (portionOfRightsOutOfTheLane == 0 && portionOfLeftsInTheLane > 0)
                                {
                                    TimerGroupAssignedLanes[i, j, 1] = "L+T";
                                    TimerGroupSatFlow[i, j, 1] = leftSplit * IntSatFlowN[i, opposeLane];
                                    TimerGroupLanes[i, j, 1] = 1;
                                    TimerGroupVolume[i, j, 1] = sumPCEflowRateVPHPL;
                                }
                                else if (portionOfRightsOutOfTheLane > 0 && portionOfLeftsInTheLane == 0)
                                {
                                    TimerGroupAssignedLanes[i, j, 3] = "T+R";
                                    TimerGroupSatFlow[i, j, 3] = rightSplit * IntSatFlowN[i, opposeLane];
                                    TimerGroupLanes[i, j, 3] = 1;
                                    TimerGroupVolume[i, j, 3] = sumPCEflowRateVPHPL;
                                }
                                else if (portionOfRightsOutOfTheLane == 0 && portionOfLeftsInTheLane == 0)
                                {
                                    TimerGroupAssignedLanes[i, j, 2] = "T";
                                    TimerGroupSatFlow[i, j, 2] = IntSatFlowN[i, opposeLane] * IntParkBusSatFlowAdjN[i, opposeLane];
                                    TimerGroupLanes[i, j, 2] = 1;
                                    TimerGroupVolume[i, j, 2] = sumPCEflowRateVPHPL;
                                }
                                else if (portionOfRightsOutOfTheLane > 0 && portionOfLeftsInTheLane > 0)
                                {
                                    TimerGroupAssignedLanes[i, j, 1] = "L+T+R";
                                    TimerGroupSatFlow[i, j, 1] = leftSplit * IntSatFlowN[i, opposeLane];
                                    TimerGroupLanes[i, j, 1] = 1;
                                    TimerGroupVolume[i, j, 1] = sumPCEflowRateVPHPL;
                                }
                            }

                            // All three capacities are green ratio × movement flow, e.g. left 30 /
                            // 100 × 0.2 × 0.98 × 1800 ≈ 106.
                            IntCapacityN[i, leftLane] = (sumLostTimeAdj / CycleLength[i]) * TimerMvmtSatFlow[i, j, 1];
                            IntCapacityN[i, opposeLane] = (opposeLaneSF / CycleLength[i]) * TimerMvmtSatFlow[i, j, 2];
                            IntCapacityN[i, rightLane] = (rightLaneSF / CycleLength[i]) * TimerMvmtSatFlow[i, j, 3];
                        }
                        else if (string.Compare(PhaseLeftModeN[i, p], "--", false) == 0 && TimerProtPermWithShared[i, j] > 0)
                        {
                            // Shared protected/permitted case: LanesShared, read back from
                            // ComputePhaseAndTimerSettings, names another timer of this
                            // intersection. Its phase replaces p, its duration is reset to that
                            // phase's minimum green plus its intergreen, and sumLostTimeAdj
                            // becomes the left effective green within that shorter timer; e.g. a 5
                            // s minimum and a 4 s intergreen give 9 s, and 9 − 4 − 2 + 2 = 5 s.
                            p = TimerPhaseAssign[i, LanesShared, 0];
                            TimerDuration[i, LanesShared] = PhaseMinGreenN[i, p] + TimerIntergreen[i, LanesShared];
                            sumLostTimeAdj = TimerDuration[i, LanesShared] - TimerIntergreen[i, LanesShared] - IntStartUpLostTimeN[i, leftLane] + IntEndUseN[i, leftLane];

                            if (IntLanesN[i, leftLane] == 0 && IntLanesN[i, rightLane] > 0 && IntLanesN[i, opposeLane] > 0)
                            {
                                // Case 13 has left turns sharing the through lanes and right turns
                                // on lanes of their own.
                                caseNo[i, j] = 13;
                                portionOfRightsOutOfTheLane = 1;

                                objIntersection = i;
                                objLanes = IntLanesN[i, rightLane];
                                objLane = rightLane;
                                objOtherLane = 0;
                                IntParkBusSatFlowAdjN[i, rightLane] = getParkBusSatFlowAdj(ref objIntersection, ref objLanes, ref objLane, ref objOtherLane);
                                TimerPortionRightsOutsideLane[i, j] = portionOfRightsOutOfTheLane;
                                TimerTimeToFirstBlk[i, j] = 0;
                                TimerQueServeTimeBeforeBlk[i, j] = 0;
                                // Left portion and permitted flow are found as in case 7.
                                sumPCEflowRateVPHPL = IntVolumeN[i, leftLane] + IntVolumeN[i, opposeLane];
                                portionOfLeftsInTheLane = (float)(IntVolumeN[i, leftLane] / (sumPCEflowRateVPHPL + 0.0001) * IntLanesN[i, opposeLane]);

                                if (portionOfLeftsInTheLane > 1d)
                                {
                                    portionOfLeftsInTheLane = 1;
                                }

                                TimerPortionLeftsInsideLane[i, j] = portionOfLeftsInTheLane;
                                portionOfThroughs = 1 - portionOfLeftsInTheLane;

                                objSumVPHPL = sumVPHPL;
                                objSatFlow = permSatFlow;
                                PermittedSatFlow(ref objSumVPHPL, ref objSatFlow);
                                permSatFlow = Conversions.ToSingle(objSatFlow);
                                permLeftEquivalency = SatFlowRate / permSatFlow;

                                // leftSplit weights the permitted and protected turn factors by
                                // their times: (serve time / (1 + P(EPL − 1)) + protected green /
                                // (1 + P(EL − 1))) / (sum of times + 0.0001). With 20 s and 10 s,
                                // P = 0.5, EPL = 4 and EL taken as 1.1, this is (8 + 9.52) / 30 ≈
                                // 0.584.
                                leftSplit = (float)((leftTurnSaturationFlowRate / (1 + portionOfLeftsInTheLane * (permLeftEquivalency - 1)) + sumLostTimeAdj / (1 + portionOfLeftsInTheLane * (LeftTurnEquivalency - 1))) / (leftTurnSaturationFlowRate + sumLostTimeAdj + 0.0001));

                                TimerPermSatFlow[i, j] = permSatFlow;
                                TimerMvmtSatFlow[i, j, 1] = portionOfLeftsInTheLane * leftSplit * IntSatFlowN[i, opposeLane];
                                TimerMvmtSatFlow[i, j, 2] = (portionOfThroughs * leftSplit + (IntLanesN[i, opposeLane] - 1) * IntLaneUseFactorN[i, opposeLane]) * IntSatFlowN[i, opposeLane];
                                TimerMvmtSatFlow[i, j, 3] = IntSatFlowN[i, rightLane] / RightTurnEquivalency * IntLanesN[i, rightLane] * IntLaneUseFactorN[i, rightLane] * IntParkBusSatFlowAdjN[i, rightLane];

                                // Left capacity counts both the permitted serve time and the
                                // protected green, and unlike case 7 it is written even when the
                                // left portion is 0.
                                IntCapacityN[i, leftLane] = ((leftTurnSaturationFlowRate + sumLostTimeAdj) * TimerMvmtSatFlow[i, j, 1] + (1 + portionOfLeftsInTheLane) * 3600) / CycleLength[i];

                                if (IntLanesN[i, opposeLane] > 1)
                                {
                                    if (portionOfLeftsInTheLane > 0)
                                    {
                                        TimerPermServeTime[i, j] = leftTurnSaturationFlowRate;
                                        // The permitted effective green is reduced by the
                                        // protected green and floored at 0: an effg of 30 less 5
                                        // gives 25, and an effg of 4 gives 0.
                                        TimerPermEffGreen[i, j] = effg - sumLostTimeAdj;

                                        if (TimerPermEffGreen[i, j] < 0d)
                                        {
                                            TimerPermEffGreen[i, j] = 0;
                                        }

                                        TimerGroupAssignedLanes[i, j, 1] = "L+T";
                                        TimerGroupAssignedLanes[i, j, 2] = "T";
                                        TimerGroupSatFlow[i, j, 1] = leftSplit * IntSatFlowN[i, opposeLane];
                                        TimerGroupSatFlow[i, j, 2] = IntSatFlowN[i, opposeLane] * IntLaneUseFactorN[i, opposeLane];
                                        TimerGroupLanes[i, j, 1] = 1;
                                        TimerGroupLanes[i, j, 2] = IntLanesN[i, opposeLane] - 1;
                                        TimerGroupVolume[i, j, 1] = IntVolumeN[i, leftLane] / portionOfLeftsInTheLane;
                                        TimerGroupVolume[i, j, 2] = sumPCEflowRateVPHPL - IntVolumeN[i, leftLane] / portionOfLeftsInTheLane;
                                    }
                                    else
                                    {
                                        TimerGroupAssignedLanes[i, j, 2] = "T";
                                        TimerGroupSatFlow[i, j, 2] = IntSatFlowN[i, opposeLane] * IntLaneUseFactorN[i, opposeLane];
                                        TimerGroupLanes[i, j, 2] = IntLanesN[i, opposeLane];
                                        TimerGroupVolume[i, j, 2] = sumPCEflowRateVPHPL;
                                    }
                                }
                                else if (portionOfLeftsInTheLane > 0)
                                {
                                    TimerPermServeTime[i, j] = leftTurnSaturationFlowRate;
                                    TimerPermEffGreen[i, j] = effg - sumLostTimeAdj;

                                    if (TimerPermEffGreen[i, j] < 0d)
                                    {
                                        TimerPermEffGreen[i, j] = 0;
                                    }

                                    TimerGroupAssignedLanes[i, j, 1] = "L+T";
                                    TimerGroupSatFlow[i, j, 1] = leftSplit * IntSatFlowN[i, opposeLane];
                                    TimerGroupLanes[i, j, 1] = IntLanesN[i, opposeLane];
                                    TimerGroupVolume[i, j, 1] = sumPCEflowRateVPHPL;
                                }
                                else
                                {
                                    TimerGroupAssignedLanes[i, j, 2] = "T";
                                    TimerGroupSatFlow[i, j, 2] = IntSatFlowN[i, opposeLane];
                                    TimerGroupLanes[i, j, 2] = IntLanesN[i, opposeLane];
                                    TimerGroupVolume[i, j, 2] = sumPCEflowRateVPHPL;
                                }

                                TimerGroupAssignedLanes[i, j, 3] = "R";
                                TimerGroupSatFlow[i, j, 3] = IntSatFlowN[i, rightLane] / RightTurnEquivalency * IntParkBusSatFlowAdjN[i, rightLane] * IntLaneUseFactorN[i, rightLane];
                                TimerGroupLanes[i, j, 3] = IntLanesN[i, rightLane];
                                TimerGroupVolume[i, j, 3] = IntVolumeN[i, rightLane];
                            }
                            else if (IntLanesN[i, leftLane] == 0 && IntLanesN[i, rightLane] == 0 && IntLanesN[i, opposeLane] > 0)
                            {
                                // Case 14 has both turns sharing the through lanes. Portions and
                                // parking/bus handling follow case 8, and the turn factors are the
                                // time-weighted blend from case 13.
                                caseNo[i, j] = 14;

                                TimerTimeToFirstBlk[i, j] = 0;
                                TimerQueServeTimeBeforeBlk[i, j] = 0;
                                sumPCEflowRateVPHPL = IntVolumeN[i, rightLane] + IntVolumeN[i, opposeLane] + IntVolumeN[i, leftLane];
                                portionOfRightsOutOfTheLane = (float)(IntVolumeN[i, rightLane] / (sumPCEflowRateVPHPL + 0.0001) * IntLanesN[i, opposeLane]);

                                if (portionOfRightsOutOfTheLane > 1d)
                                {
                                    portionOfRightsOutOfTheLane = 1;
                                }

                                TimerPortionRightsOutsideLane[i, j] = portionOfRightsOutOfTheLane;
                                portionOfLeftsInTheLane = (float)(IntVolumeN[i, leftLane] / (sumPCEflowRateVPHPL + 0.0001) * IntLanesN[i, opposeLane]);

                                if (portionOfLeftsInTheLane > 1d)
                                {
                                    portionOfLeftsInTheLane = 1;
                                }

                                if (portionOfRightsOutOfTheLane > 0)
                                {
                                    objIntersection = i;
                                    objLanes = 1;
                                    objLane = rightLane;
                                    objOtherLane = 0;
                                    IntParkBusSatFlowAdjN[i, rightLane] = getParkBusSatFlowAdj(ref objIntersection, ref objLanes, ref objLane, ref objOtherLane);
                                }
                                else if (portionOfLeftsInTheLane > 0 && IntLanesN[i, opposeLane] > 1)
                                {
                                    objIntersection = i;
                                    objLanes = IntLanesN[i, opposeLane] - 1;
                                    objLane = rightLane;
                                    objOtherLane = 0;
                                    IntParkBusSatFlowAdjN[i, opposeLane] = getParkBusSatFlowAdj(ref objIntersection, ref objLanes, ref objLane, ref objOtherLane);
                                }
                                else
                                {
                                    objIntersection = i;
                                    objLanes = IntLanesN[i, opposeLane];
                                    objLane = rightLane;
                                    objOtherLane = 0;
                                    IntParkBusSatFlowAdjN[i, opposeLane] = getParkBusSatFlowAdj(ref objIntersection, ref objLanes, ref objLane, ref objOtherLane);
                                }

                                TimerPortionLeftsInsideLane[i, j] = portionOfLeftsInTheLane;

                                objSumVPHPL = sumVPHPL;
                                objSatFlow = permSatFlow;
                                PermittedSatFlow(ref objSumVPHPL, ref objSatFlow);
                                permSatFlow = Conversions.ToSingle(objSatFlow);
                                permLeftEquivalency = SatFlowRate / permSatFlow;
                                TimerPermSatFlow[i, j] = permSatFlow;

                                if (IntLanesN[i, opposeLane] == 1)
                                {
                                    // On a single lane, both equivalency denominators include the
                                    // right-turn term, and the blend is scaled by the through and
                                    // right parking/bus factors; leftSplit also serves as
                                    // rightSplit.
                                    leftSplit = (float)((leftTurnSaturationFlowRate / (1 + portionOfLeftsInTheLane * (permLeftEquivalency - 1) + portionOfRightsOutOfTheLane * (RightTurnEquivalency - 1)) + sumLostTimeAdj / (1 + portionOfLeftsInTheLane * (LeftTurnEquivalency - 1) + portionOfRightsOutOfTheLane * (RightTurnEquivalency - 1))) / (leftTurnSaturationFlowRate + sumLostTimeAdj + 0.0001) * IntParkBusSatFlowAdjN[i, opposeLane] * IntParkBusSatFlowAdjN[i, rightLane]);
                                    rightSplit = leftSplit;
                                    TimerMvmtSatFlow[i, j, 2] = (1 - portionOfRightsOutOfTheLane - portionOfLeftsInTheLane) * leftSplit * IntSatFlowN[i, opposeLane];
                                }
                                else
                                {
                                    // With several lanes, the left blend drops the right-turn term
                                    // and the right lane gets its own case-8 factor.
                                    leftSplit = (float)((leftTurnSaturationFlowRate / (1 + portionOfLeftsInTheLane * (permLeftEquivalency - 1)) + sumLostTimeAdj / (1 + portionOfLeftsInTheLane * (LeftTurnEquivalency - 1))) / (leftTurnSaturationFlowRate + sumLostTimeAdj + 0.0001));
                                    rightSplit = 1 / (1 + portionOfRightsOutOfTheLane * (RightTurnEquivalency - 1)) * IntParkBusSatFlowAdjN[i, rightLane];
                                    TimerMvmtSatFlow[i, j, 2] = ((1 - portionOfRightsOutOfTheLane) * rightSplit + (1 - portionOfLeftsInTheLane) * leftSplit + (IntLanesN[i, opposeLane] - 2) * IntLaneUseFactorN[i, opposeLane]) * IntSatFlowN[i, opposeLane] * IntParkBusSatFlowAdjN[i, opposeLane];
                                }

                                TimerMvmtSatFlow[i, j, 1] = portionOfLeftsInTheLane * leftSplit * IntSatFlowN[i, opposeLane];
                                TimerMvmtSatFlow[i, j, 3] = portionOfRightsOutOfTheLane * rightSplit * IntSatFlowN[i, opposeLane];
                                // Left capacity combines both time periods as in case 13.
                                IntCapacityN[i, leftLane] = ((leftTurnSaturationFlowRate + sumLostTimeAdj) * TimerMvmtSatFlow[i, j, 1] + (1 + portionOfLeftsInTheLane) * 3600) / CycleLength[i];

                                if (IntLanesN[i, opposeLane] > 1)
                                {
                                    if (portionOfRightsOutOfTheLane == 0 && portionOfLeftsInTheLane > 0)
                                    {
                                        TimerPermServeTime[i, j] = leftTurnSaturationFlowRate;
                                        // Wherever left turns are present, the permitted effective
                                        // green is cut by the protected green and floored at 0, as
                                        // in case 13.
                                        TimerPermEffGreen[i, j] = effg - sumLostTimeAdj;

                                        if (TimerPermEffGreen[i, j] < 0d)
                                        {
                                            TimerPermEffGreen[i, j] = 0;
                                        }

                                        TimerGroupAssignedLanes[i, j, 1] = "L+T";
                                        TimerGroupAssignedLanes[i, j, 2] = "T";
                                        TimerGroupSatFlow[i, j, 1] = leftSplit * IntSatFlowN[i, opposeLane];
                                        TimerGroupSatFlow[i, j, 2] = IntSatFlowN[i, opposeLane] * IntParkBusSatFlowAdjN[i, opposeLane] * IntLaneUseFactorN[i, opposeLane];
                                        TimerGroupLanes[i, j, 1] = 1;
                                        TimerGroupLanes[i, j, 2] = IntLanesN[i, opposeLane] - 1;
                                        TimerGroupVolume[i, j, 1] = IntVolumeN[i, leftLane] / portionOfLeftsInTheLane;
                                        TimerGroupVolume[i, j, 2] = sumPCEflowRateVPHPL - IntVolumeN[i, leftLane] / portionOfLeftsInTheLane;
                                    }
                                    else if (portionOfRightsOutOfTheLane > 0 && portionOfLeftsInTheLane == 0)
                                    {
                                        TimerGroupAssignedLanes[i, j, 2] = "T";
                                        TimerGroupAssignedLanes[i, j, 3] = "T+R";
                                        TimerGroupSatFlow[i, j, 2] = IntSatFlowN[i, opposeLane] * IntLaneUseFactorN[i, opposeLane];
                                        TimerGroupSatFlow[i, j, 3] = rightSplit * IntSatFlowN[i, opposeLane];
                                        TimerGroupLanes[i, j, 2] = IntLanesN[i, opposeLane] - 1;
                                        TimerGroupLanes[i, j, 3] = 1;
                                        TimerGroupVolume[i, j, 2] = sumPCEflowRateVPHPL - IntVolumeN[i, rightLane] / portionOfRightsOutOfTheLane;
                                        TimerGroupVolume[i, j, 3] = IntVolumeN[i, rightLane] / portionOfRightsOutOfTheLane;
                                    }
                                    else if (portionOfRightsOutOfTheLane == 0 && portionOfLeftsInTheLane == 0)
                                    {
                                        TimerGroupAssignedLanes[i, j, 2] = "T";
                                        TimerGroupSatFlow[i, j, 2] = IntSatFlowN[i, opposeLane] * IntParkBusSatFlowAdjN[i, opposeLane] * IntLaneUseFactorN[i, opposeLane];
                                        TimerGroupLanes[i, j, 2] = IntLanesN[i, opposeLane];
                                        TimerGroupVolume[i, j, 2] = sumPCEflowRateVPHPL;
                                    }
                                    else if (portionOfRightsOutOfTheLane > 0 && portionOfLeftsInTheLane > 0)
                                    {
                                        TimerPermServeTime[i, j] = leftTurnSaturationFlowRate;
                                        TimerPermEffGreen[i, j] = effg - sumLostTimeAdj;

                                        if (TimerPermEffGreen[i, j] < 0d)
                                        {
                                            TimerPermEffGreen[i, j] = 0;
                                        }

                                        TimerGroupAssignedLanes[i, j, 1] = "L+T";
                                        TimerGroupAssignedLanes[i, j, 3] = "T+R";
                                        TimerGroupSatFlow[i, j, 1] = leftSplit * IntSatFlowN[i, opposeLane];
                                        TimerGroupSatFlow[i, j, 3] = rightSplit * IntSatFlowN[i, opposeLane];
                                        TimerGroupLanes[i, j, 1] = 1;
                                        TimerGroupLanes[i, j, 3] = 1;
                                        TimerGroupVolume[i, j, 1] = IntVolumeN[i, leftLane] / portionOfLeftsInTheLane;
                                        TimerGroupVolume[i, j, 3] = IntVolumeN[i, rightLane] / portionOfRightsOutOfTheLane;

                                        if (IntLanesN[i, opposeLane] > 2)
                                        {
                                            TimerGroupAssignedLanes[i, j, 2] = "T";
                                            TimerGroupSatFlow[i, j, 2] = IntSatFlowN[i, opposeLane] * IntLaneUseFactorN[i, opposeLane];
                                            TimerGroupLanes[i, j, 2] = IntLanesN[i, opposeLane] - 2;
                                            TimerGroupVolume[i, j, 2] = sumPCEflowRateVPHPL - IntVolumeN[i, leftLane] / portionOfLeftsInTheLane - IntVolumeN[i, rightLane] / portionOfRightsOutOfTheLane;
                                        }
                                    }
                                }
                                else if (portionOfRightsOutOfTheLane == 0 && portionOfLeftsInTheLane > 0)
                                {
                                    TimerPermServeTime[i, j] = leftTurnSaturationFlowRate;
                                    TimerPermEffGreen[i, j] = effg - sumLostTimeAdj;

                                    if (TimerPermEffGreen[i, j] < 0d)
                                    {
                                        TimerPermEffGreen[i, j] = 0;
                                    }

                                    TimerGroupAssignedLanes[i, j, 1] = "L+T";
                                    TimerGroupSatFlow[i, j, 1] = leftSplit * IntSatFlowN[i, opposeLane];
                                    TimerGroupLanes[i, j, 1] = 1;
                                    TimerGroupVolume[i, j, 1] = sumPCEflowRateVPHPL;
                                }
                                else if (portionOfRightsOutOfTheLane > 0 && portionOfLeftsInTheLane == 0)
                                {
                                    TimerGroupAssignedLanes[i, j, 3] = "T+R";
                                    TimerGroupSatFlow[i, j, 3] = rightSplit * IntSatFlowN[i, opposeLane];
                                    TimerGroupLanes[i, j, 3] = 1;
                                    TimerGroupVolume[i, j, 3] = sumPCEflowRateVPHPL;
                                }
                                else if (portionOfRightsOutOfTheLane == 0 && portionOfLeftsInTheLane == 0)
                                {
                                    TimerGroupAssignedLanes[i, j, 2] = "T";
                                    TimerGroupSatFlow[i, j, 2] = IntSatFlowN[i, opposeLane] * IntParkBusSatFlowAdjN[i, opposeLane];
                                    TimerGroupLanes[i, j, 2] = 1;
                                    TimerGroupVolume[i, j, 2] = sumPCEflowRateVPHPL;
                                }
                                else if (portionOfRightsOutOfTheLane > 0 && portionOfLeftsInTheLane > 0)
                                {
                                    TimerPermServeTime[i, j] = leftTurnSaturationFlowRate;
                                    TimerPermEffGreen[i, j] = effg - sumLostTimeAdj;

                                    if (TimerPermEffGreen[i, j] < 0d)
                                    {
                                        TimerPermEffGreen[i, j] = 0;
                                    }

                                    TimerGroupAssignedLanes[i, j, 1] = "L+T+R";
                                    TimerGroupSatFlow[i, j, 1] = leftSplit * IntSatFlowN[i, opposeLane];
                                    TimerGroupLanes[i, j, 1] = 1;
                                    TimerGroupVolume[i, j, 1] = sumPCEflowRateVPHPL;
                                }
                            }

                            // Through and right capacities use opposeLaneSF and rightLaneSF, which
                            // were computed before the shared timer's duration was reset above.
                            IntCapacityN[i, opposeLane] = (opposeLaneSF / CycleLength[i]) * TimerMvmtSatFlow[i, j, 2];
                            IntCapacityN[i, rightLane] = (rightLaneSF / CycleLength[i]) * TimerMvmtSatFlow[i, j, 3];
                        }
                    }
                }
            }

            // ComputeProtRightTurn runs between the case analysis and the final pass, with a stage
            // dump on each side; the final pass reads movement flows and group volumes as they
            // stand after it.
            DumpDebugValues("Excel-1.2.4-x");
            ComputeProtRightTurn();
            DumpDebugValues("Excel-1.2.4");

            lostNbrIntersections = NbrIntersections;
            for (i = 1; i <= lostNbrIntersections; i++)
            {
                for (j = 1; j <= 8; j++)
                {
                    for (k = 1; k <= 3; k++)
                    {
                        p = TimerPhaseAssign[i, j, k];
                        // A slot is recomputed only when it names a movement and its lane group
                        // got positive volume. Every other slot has its serve and clear times set
                        // to 0, which also replaces the seeds from the first queue pass.
                        if (p > 0 && TimerGroupVolume[i, j, k] > 0)
                        {
                            // Spare flow now uses the movement saturation flow from the case
                            // analysis, floored at 1 as before, e.g. 1500 − 300 = 1200.
                            sumVehAlaPermitted = TimerMvmtSatFlow[i, j, k] - IntVolumeN[i, p];
                            if (sumVehAlaPermitted < 1d)
                            {
                                sumVehAlaPermitted = 1;
                            }

                            // Red time is found as in the seeding pass, e.g. 100 − 25 = 75 s,
                            // which gives 300 × 75 / 1200 = 18.75 s.
                            cycle = CycleLength[i] - (TimerDuration[i, j] - TimerIntergreen[i, j] - IntStartUpLostTimeN[i, p] + IntEndUseN[i, p]);
                            TimerQueServeTime[i, j, k] = (IntVolumeN[i, p] * cycle) / sumVehAlaPermitted;
                            // The cap bounds the result by one cycle: when demand reaches the
                            // flow, the floor of 1 gives 300 × 75 / 1 = 22500, which becomes the
                            // cycle length, e.g. 100.
                            if (TimerQueServeTime[i, j, k] > CycleLength[i])
                            {
                                TimerQueServeTime[i, j, k] = CycleLength[i];
                            }

                            // The clear time again equals the capped serve time.
                            TimerQueClearTime[i, j, k] = TimerQueServeTime[i, j, k];
                        }
                        else
                        {
                            TimerQueServeTime[i, j, k] = 0;
                            TimerQueClearTime[i, j, k] = 0;
                        }
                    }
                }
            }
        } // InitialCapacityEstimate
    }
}
