using System;

namespace HCM6thPed
{
    /// <summary>
    /// Scratch state for one node at a time: every field is reloaded by ReadPedParameters and
    /// overwritten by CalculateHCM6thPed, so results held here describe the last node processed.
    /// </summary>
    public class SIM_HCM6thPed
    {
        /// <summary>
        /// Read from the node scenario; SetDefaultAdjustedPedSpeed lowers the default walking speed
        /// when this exceeds 20.
        /// </summary>
        public int mElderlyPedPercent = 0;
        /// <summary>
        /// Read from the node scenario; SetDefaultAdjustedPedSpeed takes 3 off the default walking
        /// speed when this is 10 or more.
        /// </summary>
        public int mUpgradeSlopePercent = 0;
        /// <summary>
        /// Walking speed in tenths, so 40 means 4.0 in the calculation. Its overridden flag
        /// separates a user-entered speed, which WritePedParameters stores, from the computed
        /// default, which it stores as zero.
        /// </summary>
        public GrapHelpUnit.SIM_Overridable mHCM6thPedSpeed;
        /// <summary>
        /// Indexed directly by approach id; the loops only visit ids 1 to 9, so slot 0 is allocated
        /// but never read or written by them.
        /// </summary>
        public HCM6th_SIM_Crosswalk[] mCrosswalks = new HCM6th_SIM_Crosswalk[10];

        /// <summary>
        /// Element 0 of each two-element waiting-area array holds the left corner's leaving
        /// pedestrian flow, and element 1 holds the right corner's, matching how
        /// ReadCrosswalkParameters and WriteCrosswalkParameters use them.
        /// </summary>
        public SIM_HCM6thPed()
        {
            for (int i = 0; i < mCrosswalks.Length; i++)
                mCrosswalks[i].mWaitingAreas = new HCM6th_SIM_CrosswalkWaitingArea[2];
        }

        // Returns Synchro Phase Index or 0 if crosswalk has no a matching crosswalk or it has no assigned Synchro Phase
        public int CalculateCrosswalkPhase(SignalUnit.TSignalized node, int app_id)
        {
            int i = 0;
            LinkUnit.TLink link;
            SynchroStudio.Models.V12.Core.TCApproach approach;
            GrapHelpUnit.DirectionEnum direction = GrapHelpUnit.DirectionEnum.LN_NONE;

            // The phase is taken from the next approach clockwise from app_id, not from app_id
            // itself. Zero at any step (no clockwise approach, no link, or no main direction)
            // returns 0, and CalculateEffectiveWalkTime turns a phase of 0 into no walk time.
            i = node.NextCwApproachId(app_id);
            if (i == 0)
                return 0;

            link = node.mNodeLinks[i];
            if (link == null)
                return 0;

            approach = link.mLinkApproach;
            direction = approach.FindMainDirection();
            if (direction == GrapHelpUnit.DirectionEnum.LN_NONE)
                return 0;

            // lngrps is indexed by the integer value of the main direction. The protected phase of
            // that lane group is the phase assigned to the crosswalk.
            return approach.lngrps[(int)direction].PhaseId(GrapHelpUnit.SIM_ProtPermPhaseType.SIM_PROTECTED, 0);
        }
        
        // Calculates Crosswalk Right Corner waiting area size from the data stored in the Synchro file nodes
        public int CalculateCrosswalkRightCornerArea(int approach_id)
        {
            int result = 0;
            // Rectangle A×B minus 0.215·R², rounded half away from zero. Example: A = B = 150 and
            // R = 100 give 22500 − 2150 = 20350.
            int d = (int)System.Math.Round(mCrosswalks[approach_id].mRightCorner.Value.mCornerSizeA * mCrosswalks[approach_id].mRightCorner.Value.mCornerSizeB - 0.215 * mCrosswalks[approach_id].mRightCorner.Value.mCornerRadius * mCrosswalks[approach_id].mRightCorner.Value.mCornerRadius, System.MidpointRounding.AwayFromZero);

            // In metric networks the product is divided by 100 and rounded again, so 20350 becomes
            // 204 (203.5 rounds away from zero). Callers then divide the result by 100 once more.
            if (NetManagerUnit.NetManagerUnitUnit.gNetManager.NetIsMetric())
                result = (int)System.Math.Round(d / 100d, System.MidpointRounding.AwayFromZero);
            else
                result = System.Convert.ToInt32(d);
            
            return result;
        }
        
        // Calculate VehLanes value for current crosswalk from existing data on Synchro Nodes
        public int CalculateCrosswalkVehLanesNumber(LinkUnit.TLink link)
        {
            // A missing link yields zero lanes, and a zero lane count later makes the crosswalk
            // score 0 with LOS '-'.
            if (link == null)
                return 0;

            // Lanes crossed: this link's lanes that are not right-turn-only, plus the reverse
            // link's main lanes, minus the reverse link's merge-right added lanes. Example: 3 + 3
            // − 1 = 5.
            LinkUnit.TLink opposingLink = link.GetReverseLink();
            return link.mNotRTOnlyLanesNumber + opposingLink.mLinkMainLanesNumber - opposingLink.mMergeRightAddedLanesNumber;
        }

        // Run Calculations for Crosswalk object in Synchro Node
        public bool CalculateHCM6thPed(SignalUnit.TSignalized node)
        {
            // Returns true after every approach is processed. Returns false when node is null,
            // when the cycle rounds to zero, or at the first closed crosswalk. Hourly flows are
            // turned into per-cycle counts with cycle/3600 throughout.
            int i;
            float cycle = 0f, effWalk = 0f, rightAppEffWalk = 0f;
            float pedDelay = 0f, delayTerm = 0f, speedTerm = 0f, turnTerm = 0f, lanesTerm = 0f, score = 0f;
            float crosswalkLength = 0f, crosswalkWidth = 0f, pedSpeed = 0f, crosswalkTotalTimeSpace = 0f;
            float areaPerPed = 0f, vehLanes = 0f, rtIslands = 0f;
            float leftPedsPerCycle = 0f, rightPedsPerCycle = 0f, leftWaitingPeds = 0f, rightWaitingPeds = 0f;
            float waitingTimeSpace = 0f, rightAppWaitingTimeSpace = 0f;
            float turnVehsPerCycle = 0f, vehFlowPerLane = 0f, veh85Speed = 0f;
            float crosswalkTimeSpace = 0f, turnVehTimeSpace = 0f, totalCrossTime = 0f, leftCrossTime = 0f, rightCrossTime = 0f;
            float exitLTurnFlow = 0f, exitRTurnFlow = 0f, enterRTORFlow = 0f;
            double cornerArea = 0d, cornerTimeSpace = 0d, cornerPedsPerCycle = 0d, cornerAreaPerPed = 0d;
            int leftFlow = 0, rightFlow = 0, rightAppLeftFlow = 0, rightAppRightFlow = 0, sidewalkFlow = 0, vehVolume = 0;
            bool bIsMetric;
            LinkUnit.TLink link;
            LinkUnit.TLink reverseLink;
            SynchroStudio.Models.V12.Core.TCTimePlan tp;

            if (node == null)
                return false;

            bIsMetric = NetManagerUnit.NetManagerUnitUnit.gNetManager.NetIsMetric();
            // Clearing must come before reading: it replaces each right corner, so running it
            // after ReadPedParameters would discard the corner data just loaded.
            ClearHCM6thPedResults(node);
            ReadPedParameters(node);
            tp = node.mTCNode.GetTimePlan();
            // The stored cycle is divided by ten and rounded half away from zero; 905 becomes 90.5
            // and then 91.
            cycle = (float)Math.Round(tp.timePlanScenario.mTimePlanCycle / 10d, MidpointRounding.AwayFromZero);
            // This guard keeps every later division by cycle away from zero.
            if ((int)cycle == 0)
                return false;

            // Approach ids 1 to 9 are visited in order; ids without a link are skipped and keep
            // the cleared results.
            for (i = 1; i <= 9; i++)
            {
                if (node.mNodeLinks[i] == null)
                    continue;

                link = node.mNodeLinks[i];
                // The reverse link supplies the entering vehicle volume used in the crosswalk
                // score.
                reverseLink = node.GetReverseLink(i);
                // Held by reference, so the results below are written straight into the array
                // slot.
                ref HCM6th_SIM_Crosswalk crosswalk = ref mCrosswalks[i];
                // Walk time is recomputed from the current time plan; like the time plan values,
                // it is divided by ten to get the seconds used below.
                crosswalk.mEffectiveWalkTime = CalculateEffectiveWalkTime(tp, i);
                effWalk = crosswalk.mEffectiveWalkTime / 10f;
                // A closed crosswalk ends the whole calculation with false, so approaches after
                // this one keep only their cleared results.
                if (crosswalk.mCrosswalkIsClosed)
                    return false;

                // Corner waiting areas
                ref HCM6th_SIM_Corner rightCorner = ref crosswalk.mRightCorner.Value;
                // Right-corner pedestrians per cycle: 360 ped/h with a 90 s cycle gives 360 × 90 /
                // 3600 = 9.
                rightFlow = crosswalk.mWaitingAreas[1].mLeavingPedFlow;
                rightPedsPerCycle = rightFlow * cycle / 3600f;
                // Waiting time-space Np·(C − g)²/(2C). With 9 pedestrians, C = 90 and g = 20: 9 ×
                // 4900 / 180 ≈ 245.
                waitingTimeSpace = rightPedsPerCycle * (cycle - effWalk) * (cycle - effWalk) / (2f * cycle);
                leftFlow = crosswalk.mWaitingAreas[0].mLeavingPedFlow;
                // The right corner is shared with the counter-clockwise neighbour's crosswalk (set
                // in ReadPedParameters). Pedestrians waiting there for that crosswalk, that is its
                // left waiting area, also occupy this corner.
                if (rightCorner.mRightApproachId > 0)
                {
                    // The neighbour's effective walk time is recomputed here as well, because its
                    // waiting time-space depends on its own green.
                    ref HCM6th_SIM_Crosswalk rightCrosswalk = ref mCrosswalks[rightCorner.mRightApproachId];
                    rightCrosswalk.mEffectiveWalkTime = CalculateEffectiveWalkTime(tp, rightCorner.mRightApproachId);
                    rightAppEffWalk = rightCrosswalk.mEffectiveWalkTime / 10f;
                    rightAppLeftFlow = rightCrosswalk.mWaitingAreas[0].mLeavingPedFlow;
                    rightAppWaitingTimeSpace = rightAppLeftFlow * cycle / 3600f * (cycle - rightAppEffWalk) * (cycle - rightAppEffWalk) / (2f * cycle);
                    rightAppRightFlow = rightCrosswalk.mWaitingAreas[1].mLeavingPedFlow;
                }
                else
                {
                    // Without a neighbouring crosswalk, only this crosswalk's own flows load the
                    // corner.
                    rightAppLeftFlow = 0;
                    rightAppWaitingTimeSpace = 0f;
                    rightAppRightFlow = 0;
                }

                // A corner area of zero means "not entered", so the geometric area is computed.
                // Both branches divide by 100 to get the area value used in the formulas.
                if (GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(rightCorner.mCornerArea) == 0)
                    cornerArea = CalculateCrosswalkRightCornerArea(i) / 100d;
                else
                    cornerArea = GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(rightCorner.mCornerArea) / 100d;
                // Metric areas are converted to square feet so the calculation, its constants and
                // the thresholds all work in imperial units.
                if (bIsMetric)
                    cornerArea = cornerArea * GrapHelpUnit.GrapHelpUnitUnit.METER_TO_FEET * GrapHelpUnit.GrapHelpUnitUnit.METER_TO_FEET;

                // Time-space available at the corner: area × cycle, minus the space held by
                // pedestrians waiting for either crosswalk.
                cornerTimeSpace = cycle * cornerArea - HCM6thPedUnit.HCM6th_WAITING_PED_AREA * (waitingTimeSpace + rightAppWaitingTimeSpace);
                sidewalkFlow = rightCorner.mSidewalkPedFlow;
                // All five flows through the corner are counted: both crosswalks' leaving flows at
                // this corner, this crosswalk's left flow and the sidewalk flow.
                cornerPedsPerCycle = (rightAppRightFlow + rightAppLeftFlow + leftFlow + rightFlow + sidewalkFlow) * cycle / 3600f;
                // With no pedestrians the area per pedestrian would divide by zero, so the result
                // is 0 with quality '-'.
                if (cornerPedsPerCycle == 0d)
                {
                    cornerAreaPerPed = 0d;
                    rightCorner.mCornerQualityOfService = '-';
                }
                else
                {
                    // Corner area per pedestrian = time-space ÷ (average circulation time ×
                    // pedestrians per cycle); larger values give better quality letters.
                    cornerAreaPerPed = cornerTimeSpace / Convert.ToDouble(HCM6thPedUnit.HCM6th_AVARAGE_CIRCULATION_TIME * cornerPedsPerCycle);
                    rightCorner.mCornerQualityOfService = PedSpaceToCornerQuality((float)cornerAreaPerPed);
                }
                // The stored per-pedestrian area is converted back to square metres for metric
                // networks; the quality letter was already taken from the square-foot value.
                if (bIsMetric)
                    rightCorner.mCornerCirculationAreaPerPed = (float)(cornerAreaPerPed / (GrapHelpUnit.GrapHelpUnitUnit.METER_TO_FEET * GrapHelpUnit.GrapHelpUnitUnit.METER_TO_FEET));
                else
                    rightCorner.mCornerCirculationAreaPerPed = (float)cornerAreaPerPed;

                // Crosswalk circulation area
                pedSpeed = GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(mHCM6thPedSpeed) / 10f;
                if (bIsMetric)
                    pedSpeed = (float)(pedSpeed * GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET);

                // Length and width are held in tenths and converted to feet in metric networks.
                crosswalkLength = GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(crosswalk.mCrosswalkLength) / 10f;
                crosswalkWidth = crosswalk.mCrosswalkWidth / 10f;
                if (bIsMetric)
                {
                    crosswalkLength = (float)(crosswalkLength * GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET);
                    crosswalkWidth = (float)(crosswalkWidth * GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET);
                }
                // Total crosswalk time-space L·W·g. Example: 48 ft × 12 ft × 20 s = 11520.
                crosswalkTotalTimeSpace = crosswalkLength * crosswalkWidth * effWalk;
                exitLTurnFlow = crosswalk.mWalkExitPermLTurnVehFlow;
                exitRTurnFlow = crosswalk.mWalkExitPermRTurnVehFlow;
                enterRTORFlow = crosswalk.mWalkEnterRTORVehFlow;
                // Only permitted left and right turns exiting across the walk take space from
                // pedestrians, in proportion to turns per cycle and crosswalk width.
                turnVehsPerCycle = (exitLTurnFlow + exitRTurnFlow) * cycle / 3600f;
                turnVehTimeSpace = HCM6thPedUnit.HCM6th_VEH_OCCUPIED_PED_SPACE * turnVehsPerCycle * crosswalkWidth;
                crosswalkTimeSpace = crosswalkTotalTimeSpace - turnVehTimeSpace;
                // Pedestrians waiting at each end when the walk starts: per-cycle count × (C −
                // g)/C, e.g. 9 × 70/90 = 7.
                rightWaitingPeds = rightPedsPerCycle * (cycle - effWalk) / cycle;
                leftPedsPerCycle = leftFlow * cycle / 3600f;
                leftWaitingPeds = leftPedsPerCycle * (cycle - effWalk) / cycle;
                // A zero walking speed would divide by zero, so the area per pedestrian is left at
                // 0, which maps to code '-'.
                if (pedSpeed > 0f)
                {
                    // Wider crosswalks spread platoon start-up over the width. At exactly 10 ft
                    // both forms give 0.27 per waiting pedestrian, so the switch is continuous.
                    // Example: L = 48, S = 4, 7 waiting, W = 12 gives 3.2 + 12 + 1.575 = 16.775 s.
                    if (crosswalkWidth > 10f)
                    {
                        rightCrossTime = (float)(3.2 + crosswalkLength / pedSpeed + 2.7 * rightWaitingPeds / crosswalkWidth);
                        leftCrossTime = (float)(3.2 + crosswalkLength / pedSpeed + 2.7 * leftWaitingPeds / crosswalkWidth);
                    }
                    else
                    {
                        rightCrossTime = (float)(3.2 + crosswalkLength / pedSpeed + 0.27 * rightWaitingPeds);
                        leftCrossTime = (float)(3.2 + crosswalkLength / pedSpeed + 0.27 * leftWaitingPeds);
                    }
                    // Crossing times are weighted by how many pedestrians cross from each side;
                    // 16.775 × 9 + 15.2 × 0 = 150.975.
                    totalCrossTime = rightCrossTime * rightPedsPerCycle + leftCrossTime * leftPedsPerCycle;
                    // When turning vehicles use up all the time-space, the area is replaced by
                    // HCM6th_MINUTE_PED_AREA so the ratio stays positive.
                    if (crosswalkTimeSpace <= 0f)
                        crosswalkTimeSpace = (float)HCM6thPedUnit.HCM6th_MINUTE_PED_AREA;
                    // No crossing pedestrians means no crossing time; the area is then 0 with code
                    // '-'. With the numbers above, 11520 / 150.975 ≈ 76.3, giving 'A'.
                    if (totalCrossTime > 0f)
                        areaPerPed = crosswalkTimeSpace / totalCrossTime;
                    else
                        areaPerPed = 0f;
                }
                else
                    areaPerPed = 0f;

                // As with the corner, only the stored value is converted to square metres; the
                // code uses square feet.
                if (bIsMetric)
                    crosswalk.mPedCirculationArea = (float)(areaPerPed / (GrapHelpUnit.GrapHelpUnitUnit.METER_TO_FEET * GrapHelpUnit.GrapHelpUnitUnit.METER_TO_FEET));
                else
                    crosswalk.mPedCirculationArea = areaPerPed;
                crosswalk.mPedCirculationAreaCode = PedCirculationAreaCode(areaPerPed);

                // Pedestrian delay
                pedDelay = (cycle - effWalk) * (cycle - effWalk) / (2f * cycle);
                crosswalk.mPedestrianDelay = pedDelay;
                crosswalk.mPedestrianComplianceCode = PedComplianceByDelayCode(pedDelay);

                // Pedestrian crosswalk score
                vehLanes = GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(crosswalk.mCrossVehLanesNumber);
                rtIslands = crosswalk.mRTIslandsNumber;
                // Metric speeds are converted to miles per hour and rounded half away from zero
                // before entering the score.
                if (bIsMetric)
                    veh85Speed = (float)Math.Round(Convert.ToDouble(GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(crosswalk.mVeh85thPercentileSpeed) * GrapHelpUnit.GrapHelpUnitUnit.KILOMETER_TO_MILE), MidpointRounding.AwayFromZero);
                else
                    veh85Speed = GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(crosswalk.mVeh85thPercentileSpeed);

                // Vehicles crossing the walk: traffic leaving through this approach plus traffic
                // entering from the reverse link's approach.
                vehVolume = link.mLinkApproach.ApproachExitVolume(true) + reverseLink.mLinkApproach.ApproachEntryVolume(true);
                // With no lanes crossed the score is 0, which ScoreToPedBykeLOS maps to '-'.
                if (vehLanes > 0f)
                {
                    // Worked example: 4 lanes, 800 veh/h and 35 mph give 50 veh per lane, lanes
                    // term 0.681 × 4^0.514 ≈ 1.389, speed term 0.2275, and delay term 0.0401 × ln
                    // 27.2 ≈ 0.1325. With no turns or islands the score is ≈ 2.349, LOS 'B'.
                    vehFlowPerLane = (float)(0.25 * vehVolume / vehLanes);
                    lanesTerm = (float)(0.681 * Math.Pow((double)vehLanes, 0.514));
                    turnTerm = (float)(0.00569 * (enterRTORFlow + exitLTurnFlow) / 4d - rtIslands * (0.0027 * vehFlowPerLane - 0.1946));
                    speedTerm = (float)(0.00013 * vehFlowPerLane * veh85Speed);
                    // When effective walk equals the cycle the delay is 0, Math.Log returns
                    // negative infinity, and the score becomes negative infinity with LOS '-'.
                    delayTerm = (float)(0.0401 * Math.Log((double)pedDelay));
                    score = (float)(0.5997 + lanesTerm + turnTerm + speedTerm + delayTerm);
                }
                else
                    score = 0f;

                crosswalk.mPedestrianCrosswalkScore = score;
                crosswalk.mPedestrianCrosswalkLOS = ScoreToPedBykeLOS(score);
            }

            return true;
        }

        /// <summary>
        /// Letter for crosswalk area per pedestrian in square feet, by strict lower bounds: 76.3 →
        /// 'A', 20 → 'D', 8 → 'F'. Zero or negative, which the calculation uses for "no pedestrians
        /// or no speed", gives '-'.
        /// </summary>
        public char PedCirculationAreaCode(float ped_area)
        {
            char result = '-';

            if (ped_area > 60)
                result = 'A';
            else if (ped_area > 40)
                result = 'B';
            else if (ped_area > 24)
                result = 'C';
            else if (ped_area > 15)
                result = 'D';
            else if (ped_area > 8)
                result = 'E';
            else if (ped_area > 0)
                result = 'F';

            return result;
        }

        // Read Pedestrian data from Synchro Node Structs into local pad memory
        public bool ReadPedParameters(SignalUnit.TSignalized node)
        {
            int i;
            SynchroStudio.Models.V12.Core.TCNode tc_node;
            bool bIsMetric;
            int brApproachID;
            
            /* ReadPedParameters */
            if (node == null)
                return false;
            
            tc_node = node.mTCNode;
            bIsMetric = NetManagerUnit.NetManagerUnitUnit.gNetManager.NetIsMetric();
            // The two percentages must be loaded before SetDefaultAdjustedPedSpeed runs, because
            // it reads them.
            mElderlyPedPercent = tc_node.nodeScenario.mCrosswalkElderlyPedPercent;
            mUpgradeSlopePercent = tc_node.nodeScenario.mCrosswalkUpgradeSlopePercent;
            // A stored speed of zero means "not entered", so the speed is derived from the
            // demographics and stays non-overridden.
            if (tc_node.nodeScenario.mNodePedCrosswalkSpeed == 0)
                SetDefaultAdjustedPedSpeed();
            else
            {
                // Metric input is turned into decimetres per second by dividing by
                // DECIMETER_TO_FEET and rounding. A stored speed is always treated as overridden.
                if (bIsMetric)
                    mHCM6thPedSpeed = GrapHelpUnit.GrapHelpUnitUnit.OverrideData((int)(Math.Round(tc_node.nodeScenario.mNodePedCrosswalkSpeed / GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET, MidpointRounding.AwayFromZero)));
                else
                    mHCM6thPedSpeed = GrapHelpUnit.GrapHelpUnitUnit.OverrideData(tc_node.nodeScenario.mNodePedCrosswalkSpeed);
            }

            // Each approach is loaded first. Its right corner is then linked to the
            // counter-clockwise neighbour, whose mRightApproachId later lets CalculateHCM6thPed
            // add the neighbour's flows to the corner.
            for (i = 1; i <= 9; i++)
            {
                ReadCrosswalkParameters(node, i);
                brApproachID = node.NextCcwApproachId(i);
                if (brApproachID > 0)
                {
                    mCrosswalks[brApproachID].mLeftCorner = mCrosswalks[i].mRightCorner;// Setting right crosswalk of CW(app_id) as left crosswalk of CCW(app_id)
                    mCrosswalks[i].mRightCorner.Value.mRightApproachId = brApproachID;// Mark Corner as shared between both crosswalks
                }
            }

            return true;
        }

        // Write crosswalk data to Synchro Node Structs to make persistant for Synchro object and future derived Synchro objects
        public bool WriteCrosswalkParameters(SignalUnit.TSignalized node, int approach_id)
        {
            // Each section follows one pattern: compare the in-memory value, converted to stored
            // units, with the approach field. When they differ, call SaveForUndo, assign the field
            // and record a change set holding NODE_CHANGE_PED. Unchanged fields cause no undo
            // entry.
            int brApproachID;
            SynchroStudio.Models.V12.Core.TCApproach approach;
            int speed=0;
            SynchroStudio.Models.V12.Core.TCNode tc_node;
            int width = 0;
            bool bIsMetric;
            int laneNum = 0;
            /* WriteCrosswalkParameters */
            if (node == null)
                return false;            
            tc_node = node.mTCNode;            
            LinkUnit.TLink link = node.GetLink(approach_id);
            // Returns false and writes nothing when the node or its link is missing.
            if (link == null)
                return false;
            // Data is read from the slot of the link's approach id, the same index
            // ReadCrosswalkParameters filled.
            brApproachID = link.mLinkApproachId;
            approach = link.mLinkApproach;
            bIsMetric = NetManagerUnit.NetManagerUnitUnit.gNetManager.NetIsMetric();

            ref var HCM6th_SIM_Crosswalk_aux = ref mCrosswalks[brApproachID];
            // The closed flag is written unconditionally, without the compare-and-undo step used
            // for the other fields.
            approach.SetApproachFlag(SynchroStudio.Models.V12.Core.SIM_ApproachFlagEnum.AF_CROSSWALK_IS_CLOSED, HCM6th_SIM_Crosswalk_aux.mCrosswalkIsClosed);

            // Saving mCrosswalkWidth in TCApproach Struct
            AdditionalClasses.SetOf<GrapHelpUnit.ChangeEnumsSetEnum> setCalibrationForCrosswalkWidth = default(AdditionalClasses.SetOf<GrapHelpUnit.ChangeEnumsSetEnum>);
            setCalibrationForCrosswalkWidth.Add(GrapHelpUnit.ChangeEnumsSetEnum.NODE_CHANGE_PED);
            // Metric widths are converted back to stored units and rounded half away from zero,
            // mirroring the division done on read.
            if (bIsMetric)
                width = (int)Math.Round(Convert.ToDouble(HCM6th_SIM_Crosswalk_aux.mCrosswalkWidth * GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET), MidpointRounding.AwayFromZero);
            else
                width = HCM6th_SIM_Crosswalk_aux.mCrosswalkWidth;
            if (approach.approachScenario.mCrosswalkWidth != width)
            {
                tc_node.SaveForUndo();
                approach.approachScenario.mCrosswalkWidth = (ushort)width;
                tc_node.AddToNodeCurrentChanges(setCalibrationForCrosswalkWidth);
            }


            // Saving Veh Lanes Number in TCApproach Struct
            AdditionalClasses.SetOf<GrapHelpUnit.ChangeEnumsSetEnum> setCalibrationForVehLanesNumber = default(AdditionalClasses.SetOf<GrapHelpUnit.ChangeEnumsSetEnum>);
            setCalibrationForVehLanesNumber.Add(GrapHelpUnit.ChangeEnumsSetEnum.NODE_CHANGE_PED);
            // A lane count equal to the calculated one is stored as zero, so the next read
            // recalculates it instead of treating it as overridden.
            if (GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(HCM6th_SIM_Crosswalk_aux.mCrossVehLanesNumber) == CalculateCrosswalkVehLanesNumber(link))
                laneNum = 0;
            else
                laneNum = GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(HCM6th_SIM_Crosswalk_aux.mCrossVehLanesNumber);
            // Convert.ToByte throws OverflowException for values outside 0 to 255.
            if (approach.mCrosswalkVehLanesNumber != Convert.ToByte(laneNum))
            {
                tc_node.SaveForUndo();
                approach.mCrosswalkVehLanesNumber = Convert.ToByte(laneNum);
                tc_node.AddToNodeCurrentChanges(setCalibrationForVehLanesNumber);
            }
            
            // Saving mCornerNumberOfIslands in TCApproach Struct
            AdditionalClasses.SetOf<GrapHelpUnit.ChangeEnumsSetEnum> setCalibrationForHCM6thCalibration5 = default(AdditionalClasses.SetOf<GrapHelpUnit.ChangeEnumsSetEnum>);
            setCalibrationForHCM6thCalibration5.Add(GrapHelpUnit.ChangeEnumsSetEnum.NODE_CHANGE_PED);
            if (approach.approachScenario.mCrosswalkRTIslandsNumber != HCM6th_SIM_Crosswalk_aux.mRTIslandsNumber)
            {
                tc_node.SaveForUndo();
                approach.approachScenario.mCrosswalkRTIslandsNumber = (byte)HCM6th_SIM_Crosswalk_aux.mRTIslandsNumber;
                tc_node.AddToNodeCurrentChanges(setCalibrationForHCM6thCalibration5);
            }

            // Saving mCrosswalkControlType in TCApproach Struct
            AdditionalClasses.SetOf<GrapHelpUnit.ChangeEnumsSetEnum> setCalibrationForSignalType = default(AdditionalClasses.SetOf<GrapHelpUnit.ChangeEnumsSetEnum>);
            setCalibrationForSignalType.Add(GrapHelpUnit.ChangeEnumsSetEnum.NODE_CHANGE_PED);
            if (approach.approachScenario.mCrosswalkControlType != HCM6th_SIM_Crosswalk_aux.mCrosswalkControlType)
            {
                tc_node.SaveForUndo();
                approach.approachScenario.mCrosswalkControlType = (byte)HCM6th_SIM_Crosswalk_aux.mCrosswalkControlType;
                tc_node.AddToNodeCurrentChanges(setCalibrationForSignalType);
            }

            // Saving mCrosswalkPhase in TCApproach Struct
            AdditionalClasses.SetOf<GrapHelpUnit.ChangeEnumsSetEnum> setCalibrationForPhase = default(AdditionalClasses.SetOf<GrapHelpUnit.ChangeEnumsSetEnum>);
            setCalibrationForPhase.Add(GrapHelpUnit.ChangeEnumsSetEnum.NODE_CHANGE_PED);
            // The phase is stored as it is, so a phase derived by CalculateCrosswalkPhase becomes
            // a stored value and is no longer derived on later reads.
            if (approach.approachScenario.mCrosswalkPhase != HCM6th_SIM_Crosswalk_aux.mCrosswalkPhase)
            {
                tc_node.SaveForUndo();
                approach.approachScenario.mCrosswalkPhase = (ushort)HCM6th_SIM_Crosswalk_aux.mCrosswalkPhase;
                tc_node.AddToNodeCurrentChanges(setCalibrationForPhase);
            }

            // Saving Left Corner Waiting Area Pedestrian Flow in TCApproach Struct
            ref var HCM6th_SIM_Crosswalk_HCM6th_SIM_CrosswalkWaitingArea_aux = ref HCM6th_SIM_Crosswalk_aux.mWaitingAreas[0];
            AdditionalClasses.SetOf<GrapHelpUnit.ChangeEnumsSetEnum> setCalibrationForPedFlow = default(AdditionalClasses.SetOf<GrapHelpUnit.ChangeEnumsSetEnum>);
            setCalibrationForPedFlow.Add(GrapHelpUnit.ChangeEnumsSetEnum.NODE_CHANGE_PED);
            if (approach.approachScenario.mCrosswalkLeftCornerLeavingPedFlow != HCM6th_SIM_Crosswalk_HCM6th_SIM_CrosswalkWaitingArea_aux.mLeavingPedFlow)
            {
                tc_node.SaveForUndo();
                approach.approachScenario.mCrosswalkLeftCornerLeavingPedFlow = (ushort)HCM6th_SIM_Crosswalk_HCM6th_SIM_CrosswalkWaitingArea_aux.mLeavingPedFlow;
                tc_node.AddToNodeCurrentChanges(setCalibrationForPedFlow);
            }

            // Saving Right Corner Waiting Area Pedestrian Flow in TCApproach Struct
            ref var HCM6th_SIM_Crosswalk_HCM6th_SIM_CrosswalkWaitingArea_aux2 = ref HCM6th_SIM_Crosswalk_aux.mWaitingAreas[1];
            if (approach.approachScenario.mCrosswalkRightCornerLeavingPedFlow != HCM6th_SIM_Crosswalk_HCM6th_SIM_CrosswalkWaitingArea_aux2.mLeavingPedFlow)
            {
                tc_node.SaveForUndo();
                approach.approachScenario.mCrosswalkRightCornerLeavingPedFlow = (ushort)HCM6th_SIM_Crosswalk_HCM6th_SIM_CrosswalkWaitingArea_aux2.mLeavingPedFlow;
                tc_node.AddToNodeCurrentChanges(setCalibrationForPedFlow);
            }

            ref var rightCorner = ref HCM6th_SIM_Crosswalk_aux.mRightCorner.Value;

            // Saving Right Corner Sidewalk Pedestrian Flow in TCApproach Struct
            if (approach.approachScenario.mCrosswalkRightCornerSidewalkPedFlow != rightCorner.mSidewalkPedFlow)
            {
                tc_node.SaveForUndo();
                approach.approachScenario.mCrosswalkRightCornerSidewalkPedFlow = (ushort)rightCorner.mSidewalkPedFlow;
                tc_node.AddToNodeCurrentChanges(setCalibrationForPedFlow);
            }

            // Saving mCornerSizeA, mCornerSizeB, mCornerRadius in TCApproach Struct
            if (bIsMetric)
            {
                if (approach.approachScenario.mCrosswalkRightCornerSizeA != (int)(Math.Round(Convert.ToDouble(rightCorner.mCornerSizeA * GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET), MidpointRounding.AwayFromZero)))
                {
                    tc_node.SaveForUndo();
                    approach.approachScenario.mCrosswalkRightCornerSizeA = (ushort)(Math.Round(Convert.ToDouble(rightCorner.mCornerSizeA * GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET), MidpointRounding.AwayFromZero));
                    tc_node.AddToNodeCurrentChanges(setCalibrationForPedFlow);
                }
                if (approach.approachScenario.mCrosswalkRightCornerSizeB != (int)(Math.Round(Convert.ToDouble(rightCorner.mCornerSizeB * GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET), MidpointRounding.AwayFromZero)))
                {
                    tc_node.SaveForUndo();
                    approach.approachScenario.mCrosswalkRightCornerSizeB = (ushort)(Math.Round(Convert.ToDouble(rightCorner.mCornerSizeB * GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET), MidpointRounding.AwayFromZero));
                    tc_node.AddToNodeCurrentChanges(setCalibrationForPedFlow);
                }
                if (approach.approachScenario.mCrosswalkRightCornerRadius != (ushort)(Math.Round(Convert.ToDouble(rightCorner.mCornerRadius * GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET), MidpointRounding.AwayFromZero)))
                {
                    tc_node.SaveForUndo();
                    approach.approachScenario.mCrosswalkRightCornerRadius = (ushort)(Math.Round(Convert.ToDouble(rightCorner.mCornerRadius * GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET), MidpointRounding.AwayFromZero));
                    tc_node.AddToNodeCurrentChanges(setCalibrationForPedFlow);
                }
            }
            else
            {
                if (approach.approachScenario.mCrosswalkRightCornerSizeA != rightCorner.mCornerSizeA)
                {
                    tc_node.SaveForUndo();
                    approach.approachScenario.mCrosswalkRightCornerSizeA = (ushort)rightCorner.mCornerSizeA;
                    tc_node.AddToNodeCurrentChanges(setCalibrationForPedFlow);
                }
                if (approach.approachScenario.mCrosswalkRightCornerSizeB != rightCorner.mCornerSizeB)
                {
                    tc_node.SaveForUndo();
                    approach.approachScenario.mCrosswalkRightCornerSizeB = (ushort)rightCorner.mCornerSizeB;
                    tc_node.AddToNodeCurrentChanges(setCalibrationForPedFlow);
                }
                if (approach.approachScenario.mCrosswalkRightCornerRadius != rightCorner.mCornerRadius)
                {
                    tc_node.SaveForUndo();
                    approach.approachScenario.mCrosswalkRightCornerRadius = (ushort)rightCorner.mCornerRadius;
                    tc_node.AddToNodeCurrentChanges(setCalibrationForPedFlow);
                }
            }

            // Saving Right Corner Area in TCApproach Struct
            if (GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(rightCorner.mCornerArea) == CalculateCrosswalkRightCornerArea(brApproachID))
                width = 0;
            else
            {
                // Metric areas are scaled by DECIMETER_TO_FEET squared and by 100, undoing the
                // division done in ReadCrosswalkParameters.
                if (bIsMetric)
                    width = (int)Math.Round(Convert.ToDouble(GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(rightCorner.mCornerArea) * GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET * GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET * 100d), MidpointRounding.AwayFromZero);
                else
                    width = GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(rightCorner.mCornerArea);
            }
            if (approach.approachScenario.mCrosswalkRightCornerArea != width)
            {
                tc_node.SaveForUndo();
                approach.approachScenario.mCrosswalkRightCornerArea = (uint)width;
                tc_node.AddToNodeCurrentChanges(setCalibrationForPedFlow);
            }

            // Saving mWalkExitPermLTurnVehFlow in TCApproach Struct
            AdditionalClasses.SetOf<GrapHelpUnit.ChangeEnumsSetEnum> setCalibrationForVehFlow = default(AdditionalClasses.SetOf<GrapHelpUnit.ChangeEnumsSetEnum>);
            setCalibrationForVehFlow.Add(GrapHelpUnit.ChangeEnumsSetEnum.NODE_CHANGE_PED);
            if (approach.approachScenario.mCrosswalkExitPermLTurnVehFlow != HCM6th_SIM_Crosswalk_aux.mWalkExitPermLTurnVehFlow)
            {
                tc_node.SaveForUndo();
                approach.approachScenario.mCrosswalkExitPermLTurnVehFlow = (ushort)HCM6th_SIM_Crosswalk_aux.mWalkExitPermLTurnVehFlow;
                tc_node.AddToNodeCurrentChanges(setCalibrationForVehFlow);
            }

            // Saving mWalkExitPermRTurnVehFlow in TCApproach Struct
            if (approach.approachScenario.mCrosswalkExitPermRTurnVehFlow != HCM6th_SIM_Crosswalk_aux.mWalkExitPermRTurnVehFlow)
            {
                tc_node.SaveForUndo();
                approach.approachScenario.mCrosswalkExitPermRTurnVehFlow = (ushort)HCM6th_SIM_Crosswalk_aux.mWalkExitPermRTurnVehFlow;
                tc_node.AddToNodeCurrentChanges(setCalibrationForVehFlow);
            }

            // Saving mWalkEnterRTORVehFlow in TCApproach Struct
            if (approach.approachScenario.mCrosswalkEnterRTORVehFlow != HCM6th_SIM_Crosswalk_aux.mWalkEnterRTORVehFlow)
            {
                tc_node.SaveForUndo();
                approach.approachScenario.mCrosswalkEnterRTORVehFlow = (ushort)HCM6th_SIM_Crosswalk_aux.mWalkEnterRTORVehFlow;
                tc_node.AddToNodeCurrentChanges(setCalibrationForVehFlow);
            }


            // Saving 85thPercentile Speed in TCApproach Struct
            AdditionalClasses.SetOf<GrapHelpUnit.ChangeEnumsSetEnum> setCalibrationForNotRTOnlyLanes = default(AdditionalClasses.SetOf<GrapHelpUnit.ChangeEnumsSetEnum>);
            setCalibrationForNotRTOnlyLanes.Add(GrapHelpUnit.ChangeEnumsSetEnum.NODE_CHANGE_PED);
            // An 85th-percentile speed equal to the approach speed is stored as zero, which the
            // read treats as "use the approach speed". The comparison uses the unconverted
            // in-memory value on both sides.
            if (GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(HCM6th_SIM_Crosswalk_aux.mVeh85thPercentileSpeed) == approach.approachScenario.mApproachSpeed)
                speed = 0;
            else
            {
                if (bIsMetric)
                    speed = (int)Math.Round(Convert.ToDouble(GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(HCM6th_SIM_Crosswalk_aux.mVeh85thPercentileSpeed) * GrapHelpUnit.GrapHelpUnitUnit.KILOMETER_TO_MILE), MidpointRounding.AwayFromZero);
                else
                    speed = GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(HCM6th_SIM_Crosswalk_aux.mVeh85thPercentileSpeed);
            }
            if (approach.approachScenario.m85thPercentileSpeed != speed)
            {
                tc_node.SaveForUndo();
                approach.approachScenario.m85thPercentileSpeed = (ushort)speed;
                tc_node.AddToNodeCurrentChanges(setCalibrationForNotRTOnlyLanes);
            }

            return true;
        }

        // Set Adjusted Pedestrian Speed with default value if element demographic parameters had changed
        public void SetDefaultAdjustedPedSpeed()
        {
            // The default is in tenths: 40, or 33 when more than 20 % of pedestrians are elderly,
            // minus 3 on slopes of 10 % or more. Example: 25 % elderly with a 12 % slope gives 30,
            // which the calculation reads as 3.0.
            int result;

            if (mElderlyPedPercent > 20)
                result = 33;
            else
                result = 40;

            if (mUpgradeSlopePercent >= 10)
                result -= 3;

            // Metric networks hold the speed as the feet-based default divided by
            // DECIMETER_TO_FEET and rounded.
            if (NetManagerUnit.NetManagerUnitUnit.gNetManager.NetIsMetric())
                result = (int)System.Math.Round(result / GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET, System.MidpointRounding.AwayFromZero);

            // The default is marked as not overridden, so WritePedParameters stores zero and the
            // next read computes the default again.
            mHCM6thPedSpeed = GrapHelpUnit.GrapHelpUnitUnit.IntToOverridable(result);
        }

        public void WritePedParameters(SynchroStudio.Models.V12.Core.TCNode node)
        {
            // Does nothing for a null node; otherwise writes speed and demographics using the same
            // compare, undo and change-set pattern as WriteCrosswalkParameters.
            int wspeed = 0;
            bool bIsMetric;

            /* WritePedParameters */
            if (node == null)
                return;

            bIsMetric = NetManagerUnit.NetManagerUnitUnit.gNetManager.NetIsMetric();

            // Saving Adjusted Pedestrian Speed in TCNode Struct            
            AdditionalClasses.SetOf<GrapHelpUnit.ChangeEnumsSetEnum> setCalibrationForPedCrosswalkSpeed = default(AdditionalClasses.SetOf<GrapHelpUnit.ChangeEnumsSetEnum>);
            setCalibrationForPedCrosswalkSpeed.Add(GrapHelpUnit.ChangeEnumsSetEnum.NODE_CHANGE_PED);
            // Only a user-entered speed is stored; a computed default is written as zero.
            if (GrapHelpUnit.GrapHelpUnitUnit.DataIsOverridden(mHCM6thPedSpeed))
            {
                if (bIsMetric)
                    wspeed = (int)Math.Round(Convert.ToDouble(GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(mHCM6thPedSpeed) * GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET), MidpointRounding.AwayFromZero);
                else
                    wspeed = GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(mHCM6thPedSpeed);
            }
            else
                wspeed = 0;
            if (node.nodeScenario.mNodePedCrosswalkSpeed != wspeed)
            {
                node.SaveForUndo();
                node.nodeScenario.mNodePedCrosswalkSpeed = (ushort)wspeed;
                node.AddToNodeCurrentChanges(setCalibrationForPedCrosswalkSpeed);
            }

            // Saving mElderlyPedPercent in TCNode Struct
            AdditionalClasses.SetOf<GrapHelpUnit.ChangeEnumsSetEnum> setCalibrationForCrosswalkElderlyPedPercent = default(AdditionalClasses.SetOf<GrapHelpUnit.ChangeEnumsSetEnum>);
            setCalibrationForCrosswalkElderlyPedPercent.Add(GrapHelpUnit.ChangeEnumsSetEnum.NODE_CHANGE_PED);
            if (mElderlyPedPercent != node.nodeScenario.mCrosswalkElderlyPedPercent)
            {
                node.SaveForUndo();
                node.nodeScenario.mCrosswalkElderlyPedPercent = (ushort)mElderlyPedPercent;
                node.AddToNodeCurrentChanges(setCalibrationForCrosswalkElderlyPedPercent);
            }

            // Saving mUpgradeSlopePercent in TCNode Struct
            AdditionalClasses.SetOf<GrapHelpUnit.ChangeEnumsSetEnum> setCalibrationForCrosswalkUpgradeSlopePercent = default(AdditionalClasses.SetOf<GrapHelpUnit.ChangeEnumsSetEnum>);
            setCalibrationForCrosswalkUpgradeSlopePercent.Add(GrapHelpUnit.ChangeEnumsSetEnum.NODE_CHANGE_PED);
            if (mUpgradeSlopePercent != node.nodeScenario.mCrosswalkUpgradeSlopePercent)
            {
                node.SaveForUndo();
                node.nodeScenario.mCrosswalkUpgradeSlopePercent = (ushort)mUpgradeSlopePercent;
                node.AddToNodeCurrentChanges(setCalibrationForCrosswalkUpgradeSlopePercent);
            }

            return;
        }

        /// <summary>
        /// Returns walk time in the same units as the phase fields; callers divide by ten. Phases
        /// outside 1 to 32, missing phases and any control type not listed below all give 0.
        /// </summary>
        int CalculateEffectiveWalkTime(SynchroStudio.Models.V12.Core.TCTimePlan tp, int approach_id)
        {
            int result = 0;
            result = 0;

            if (mCrosswalks[approach_id].mCrosswalkPhase <= 0 || mCrosswalks[approach_id].mCrosswalkPhase > 32)
                return result;

            SynchroStudio.Models.V12.Core.TCPhase phase = tp.timePlanScenario.mTimePlanPhases[mCrosswalks[approach_id].mCrosswalkPhase];
            if (phase == null)
                return result;

            // Timed walk signals use the walk interval plus HCM6th_WALK_ON_DONT_WALK_TIME.
            // Rest-in-walk uses the maximum split minus yellow, all-red and flashing don't walk,
            // plus the same constant. Crosswalks without a pedestrian head use the split minus
            // yellow and all-red.
            if (mCrosswalks[approach_id].mCrosswalkControlType == HCM6thPedUnit.HCM6th_PED_ACTUATED || mCrosswalks[approach_id].mCrosswalkControlType == HCM6thPedUnit.HCM6th_PED_PRETIMED)
                result = phase.mWalkTime + HCM6thPedUnit.HCM6th_WALK_ON_DONT_WALK_TIME;
            else if (mCrosswalks[approach_id].mCrosswalkControlType == HCM6thPedUnit.HCM6th_PED_ACTUATED_REST_IN_WALK)
                result = phase.fmaxSplit - phase.mPhaseYellowTime - phase.mPhaseAllRedtime - phase.mFlashDontWalkTime + HCM6thPedUnit.HCM6th_WALK_ON_DONT_WALK_TIME;
            else if (mCrosswalks[approach_id].mCrosswalkControlType == HCM6thPedUnit.HCM6th_PED_NO_SIGNAL_HEAD)
                result = phase.fmaxSplit - phase.mPhaseYellowTime - phase.mPhaseAllRedtime;
            return result;
        }

        /// <summary>
        /// Compliance from delay in seconds: above 30 is "Poor", above 10 is "Fair", above 0 is
        /// "Good". Zero delay gives "-".
        /// </summary>
        private string PedComplianceByDelayCode(float ped_delay)
        {
            string result = "-";
            if (ped_delay > 30)
                result = "Poor";
            else if (ped_delay > 10)
                result = "Fair";
            else if (ped_delay > 0)
                result = "Good";
            
            return result;
        }

        /// <summary>
        /// Same bounds as PedCirculationAreaCode, but anything at or below 8, including 0 and
        /// negative space, falls to 'F' instead of '-'. The caller assigns '-' itself when no
        /// pedestrians use the corner.
        /// </summary>
        private char PedSpaceToCornerQuality(float ped_space)
        {
            char result = 'F';

            if (ped_space > 60)
                result = 'A';
            else if (ped_space > 40)
                result = 'B';
            else if (ped_space > 24)
                result = 'C';
            else if (ped_space > 15)
                result = 'D';
            else if (ped_space > 8)
                result = 'E';

            return result;
        }

        /// <summary>
        /// Signature of the local helper that derives crosswalk length for an approach.
        /// </summary>
        private delegate GrapHelpUnit.SIM_Overridable ReadCrosswalkParameters_GetCrosswalkLength(SignalUnit.TSignalized aNode, SynchroStudio.Models.V12.Core.TCApproach aApproach);
        /// <summary>
        /// Fills the crosswalk slot of the link's approach id from the approach's stored fields,
        /// turning stored zeros into calculated or default values. Returns false without changes
        /// when the approach has no link.
        /// </summary>
        private bool ReadCrosswalkParameters(SignalUnit.TSignalized node, int app_id)
        {
            SynchroStudio.Models.V12.Core.TCApproach approach;
            int brApproachID;
            bool bIsMetric;
            LinkUnit.TLink link;
            SynchroStudio.Models.V12.Core.TCTimePlan tp;
            ReadCrosswalkParameters_GetCrosswalkLength ReadCrosswalkParameters_GetCrosswalkLength = null;
            // Length comes from mHCM6thCrosswalkWidthInFeet. When that is zero or negative, the
            // link's stop-bar length is used and written back into the approach scenario, so
            // reading has this side effect on the model. The user-changed flag decides whether the
            // result counts as overridden.
            ReadCrosswalkParameters_GetCrosswalkLength = delegate (SignalUnit.TSignalized aNode, SynchroStudio.Models.V12.Core.TCApproach aApproach)
            {
                GrapHelpUnit.SIM_Overridable resultOverridable = new GrapHelpUnit.SIM_Overridable();
                float width = 0;
                int w=0;

                if (aNode.mTCNode.mApproachs[aApproach.mApproachId].approachScenario.mHCM6thCrosswalkWidthInFeet <= 0)
                {
                    
                    w = aNode.GetLink(aApproach.mApproachId).GetStopBarLength();
                    aNode.mTCNode.mApproachs[aApproach.mApproachId].approachScenario.mHCM6thCrosswalkWidthInFeet = w;
                    width = w;
                    if (NetManagerUnit.NetManagerUnitUnit.gNetManager.NetIsMetric())
                        width = (float)(width / GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET);
                }
                else
                {
                    width = aNode.mTCNode.mApproachs[aApproach.mApproachId].approachScenario.mHCM6thCrosswalkWidthInFeet;
                    if (NetManagerUnit.NetManagerUnitUnit.gNetManager.NetIsMetric())
                        width = (float)(width / GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET);
                }
                if (aNode.mTCNode.mApproachs[aApproach.mApproachId].approachScenario.mHCM6thCrosswalkWidthChangedByUser)
                    resultOverridable = GrapHelpUnit.GrapHelpUnitUnit.OverrideData((int)Math.Round(Convert.ToDouble(width), MidpointRounding.AwayFromZero));
                else
                    resultOverridable = GrapHelpUnit.GrapHelpUnitUnit.IntToOverridable((int)Math.Round(Convert.ToDouble(width), MidpointRounding.AwayFromZero));

                return resultOverridable;
            };

            link = node.GetLink(app_id);
            if (link == null)
                return false;
            brApproachID = link.mLinkApproachId;
            approach = link.mLinkApproach;
            bIsMetric = NetManagerUnit.NetManagerUnitUnit.gNetManager.NetIsMetric();            

            // Held by reference so every assignment below lands in the array slot.
            ref var HCM6th_SIM_Crosswalk_aux = ref mCrosswalks[brApproachID];
            HCM6th_SIM_Crosswalk_aux.mCrosswalkIsClosed = approach.GetApproachFlag(SynchroStudio.Models.V12.Core.SIM_ApproachFlagEnum.AF_CROSSWALK_IS_CLOSED);
            HCM6th_SIM_Crosswalk_aux.mCrosswalkLength = ReadCrosswalkParameters_GetCrosswalkLength(node, approach);

            // A stored width of zero selects HCM6th_SIM_DEFAULT_CRASSWALK_WIDTH_F; otherwise
            // metric widths are divided by DECIMETER_TO_FEET and rounded.
            if (approach.approachScenario.mCrosswalkWidth == 0)
                HCM6th_SIM_Crosswalk_aux.mCrosswalkWidth = HCM6thPedUnit.HCM6th_SIM_DEFAULT_CRASSWALK_WIDTH_F;
            else if (bIsMetric)
                HCM6th_SIM_Crosswalk_aux.mCrosswalkWidth = (int)Math.Round(approach.approachScenario.mCrosswalkWidth / GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET, MidpointRounding.AwayFromZero);
            else
                HCM6th_SIM_Crosswalk_aux.mCrosswalkWidth = approach.approachScenario.mCrosswalkWidth;
            
            // Zero lanes means "calculate from the links"; a nonzero stored count is treated as
            // overridden.
            if (approach.mCrosswalkVehLanesNumber == 0)
                HCM6th_SIM_Crosswalk_aux.mCrossVehLanesNumber = GrapHelpUnit.GrapHelpUnitUnit.IntToOverridable(CalculateCrosswalkVehLanesNumber(link));
            else
                HCM6th_SIM_Crosswalk_aux.mCrossVehLanesNumber = GrapHelpUnit.GrapHelpUnitUnit.OverrideData(approach.mCrosswalkVehLanesNumber);
            
            HCM6th_SIM_Crosswalk_aux.mRTIslandsNumber = approach.approachScenario.mCrosswalkRTIslandsNumber;                       
            HCM6th_SIM_Crosswalk_aux.mCrosswalkControlType = approach.approachScenario.mCrosswalkControlType;
            // The phase must be set before the walk time, because CalculateEffectiveWalkTime looks
            // it up from this slot.
            if (approach.approachScenario.mCrosswalkPhase == 0)
                HCM6th_SIM_Crosswalk_aux.mCrosswalkPhase = CalculateCrosswalkPhase(node, app_id);
            else
                HCM6th_SIM_Crosswalk_aux.mCrosswalkPhase = approach.approachScenario.mCrosswalkPhase;

            tp = node.mTCNode.GetTimePlan();
            HCM6th_SIM_Crosswalk_aux.mEffectiveWalkTime = CalculateEffectiveWalkTime(tp, app_id);
            HCM6th_SIM_Crosswalk_aux.mWaitingAreas[0].mLeavingPedFlow = approach.approachScenario.mCrosswalkLeftCornerLeavingPedFlow;
            HCM6th_SIM_Crosswalk_aux.mWaitingAreas[1].mLeavingPedFlow = approach.approachScenario.mCrosswalkRightCornerLeavingPedFlow;

            ref var rightCorner = ref HCM6th_SIM_Crosswalk_aux.mRightCorner.Value;
            rightCorner.mSidewalkPedFlow = approach.approachScenario.mCrosswalkRightCornerSidewalkPedFlow;

            // Zero sizes fall back to HCM6th_SIM_DEFAULT_WAITING_AREA_SIZE_F, and the metric
            // conversion below applies to the default as well as to stored sizes.
            if (approach.approachScenario.mCrosswalkRightCornerSizeA == 0)
                rightCorner.mCornerSizeA = HCM6thPedUnit.HCM6th_SIM_DEFAULT_WAITING_AREA_SIZE_F;
            else
                rightCorner.mCornerSizeA = approach.approachScenario.mCrosswalkRightCornerSizeA;
            if (bIsMetric)
                rightCorner.mCornerSizeA = (int)Math.Round(rightCorner.mCornerSizeA / GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET, MidpointRounding.AwayFromZero);
            
            if (approach.approachScenario.mCrosswalkRightCornerSizeB == 0)
                rightCorner.mCornerSizeB = HCM6thPedUnit.HCM6th_SIM_DEFAULT_WAITING_AREA_SIZE_F;
            else
                rightCorner.mCornerSizeB = approach.approachScenario.mCrosswalkRightCornerSizeB;
            if (bIsMetric)
                rightCorner.mCornerSizeB = (int)Math.Round(rightCorner.mCornerSizeB / GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET, MidpointRounding.AwayFromZero);
            
            // The radius has no default, so zero is used as it stands and removes nothing from the
            // corner area.
            if (bIsMetric) 
                rightCorner.mCornerRadius = (int)Math.Round(approach.approachScenario.mCrosswalkRightCornerRadius / GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET, MidpointRounding.AwayFromZero);
            else
                rightCorner.mCornerRadius = approach.approachScenario.mCrosswalkRightCornerRadius;            
            
            // The corner sizes and radius must be read first, because
            // CalculateCrosswalkRightCornerArea computes from them. A stored area is treated as
            // overridden and scaled down by 100·DECIMETER_TO_FEET² in metric networks.
            if (approach.approachScenario.mCrosswalkRightCornerArea == 0)
                rightCorner.mCornerArea = GrapHelpUnit.GrapHelpUnitUnit.IntToOverridable(CalculateCrosswalkRightCornerArea(brApproachID));
            else
            {
                if (bIsMetric)
                    rightCorner.mCornerArea = GrapHelpUnit.GrapHelpUnitUnit.OverrideData((int)Math.Round(approach.approachScenario.mCrosswalkRightCornerArea / (100d * GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET * GrapHelpUnit.GrapHelpUnitUnit.DECIMETER_TO_FEET), MidpointRounding.AwayFromZero));
                else
                    rightCorner.mCornerArea = GrapHelpUnit.GrapHelpUnitUnit.OverrideData((int)approach.approachScenario.mCrosswalkRightCornerArea);
            }
            HCM6th_SIM_Crosswalk_aux.mWalkExitPermLTurnVehFlow = approach.approachScenario.mCrosswalkExitPermLTurnVehFlow;
            HCM6th_SIM_Crosswalk_aux.mWalkExitPermRTurnVehFlow = approach.approachScenario.mCrosswalkExitPermRTurnVehFlow;
            HCM6th_SIM_Crosswalk_aux.mWalkEnterRTORVehFlow = approach.approachScenario.mCrosswalkEnterRTORVehFlow;

            // Zero means "use the approach speed", which is taken without unit conversion and
            // marked as not overridden.
            if (approach.approachScenario.m85thPercentileSpeed == 0)
                HCM6th_SIM_Crosswalk_aux.mVeh85thPercentileSpeed = GrapHelpUnit.GrapHelpUnitUnit.IntToOverridable(approach.approachScenario.mApproachSpeed);
            else
            {
                if (bIsMetric)
                    HCM6th_SIM_Crosswalk_aux.mVeh85thPercentileSpeed = GrapHelpUnit.GrapHelpUnitUnit.OverrideData((int)Math.Round(approach.approachScenario.m85thPercentileSpeed / GrapHelpUnit.GrapHelpUnitUnit.KILOMETER_TO_MILE, MidpointRounding.AwayFromZero));
                else
                    HCM6th_SIM_Crosswalk_aux.mVeh85thPercentileSpeed = GrapHelpUnit.GrapHelpUnitUnit.OverrideData(approach.approachScenario.m85thPercentileSpeed);
            }
            return true;
        }

        /// <summary>
        /// Level of service from the crosswalk score by strict lower bounds: 2.349 → 'B', 5.6 →
        /// 'F'. A score of zero or less, used for "no lanes crossed", gives '-'.
        /// </summary>
        char ScoreToPedBykeLOS(float score)
        {
            char result = '-';
            if (score > 5.5)
                result = 'F';
            else if (score > 4.5)
                result = 'E';
            else if (score > 3.5)
                result = 'D';
            else if (score > 2.5)
                result = 'C';
            else if (score > 1.5)
                result = 'B';
            else if (score > 0)
                result = 'A';
            return result;
        }

        /// <summary>
        /// Resets only the computed outputs of slots 1 to 9; input fields are left for
        /// ReadPedParameters to overwrite.
        /// </summary>
        void ClearHCM6thPedResults(SignalUnit.TSignalized node)
        {
            int i;

            if (node == null)
                return;
            
            for (i = 1; i <= 9; i++)
            {
                ref var HCM6th_SIM_Crosswalk_aux = ref mCrosswalks[i];
                HCM6th_SIM_Crosswalk_aux.mPedCirculationArea = 0f;
                HCM6th_SIM_Crosswalk_aux.mPedCirculationAreaCode = '-';
                HCM6th_SIM_Crosswalk_aux.mPedestrianDelay = 0;
                HCM6th_SIM_Crosswalk_aux.mPedestrianComplianceCode = "-";
                HCM6th_SIM_Crosswalk_aux.mPedestrianCrosswalkScore = 0f;
                HCM6th_SIM_Crosswalk_aux.mPedestrianCrosswalkLOS = '-';

                // Each right corner is replaced with a new HCM6th_SIM_Corner_Ptr before its
                // results are reset. This is why ReadPedParameters must run after this method and
                // relink corners between neighbouring crosswalks.
                HCM6th_SIM_Crosswalk_aux.mRightCorner = new HCM6th_SIM_Corner_Ptr();
                ref var rightCorner = ref HCM6th_SIM_Crosswalk_aux.mRightCorner.Value;
                rightCorner.mCornerCirculationAreaPerPed = 0f;
                rightCorner.mCornerQualityOfService = '-';
            }
        }
    }
}
