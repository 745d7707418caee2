/*
 * Validates a traffic network model and records each problem it finds as a numbered error or
 * warning log entry, using the logging methods inherited from AppValidationHandler.
 * CheckSynchroForErrors walks the in-scope nodes and passes each one to CheckSynchroNodeForErrors.
 * That method runs independent groups of checks in a fixed order: link distances, volume balance
 * between neighbouring intersections, lane and storage geometry, detectors and phasing per lane
 * group, phase timing, signal intervals, reference phases, sign control on unsignalized nodes, and
 * finally blocking. The check type picks the target (Synchro, the CORSIM-oriented Netsim type, or
 * HCS), and the option set switches groups of checks on or off. No findings are carried between
 * nodes, and the event marks the end of a completed pass.
 */
using System;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Structs;
using static SynchroStudioCore.Common.SupportClasses.DelphiFunctions;

namespace SynchroStudioCore.Common.AppValidation
{
    /// <summary>
    /// Holds no per-run state beyond the lookup table and the event. Every finding goes through
    /// AddError, AddLogForApproachIndex, AddLogForLaneGroup or AddLogForPhase of the base handler.
    /// </summary>
    public class SynchroValidationProcessor : AppValidationHandler
    {
        // GrapHelpUnitUnit's values, kept here: the phase id of a free movement and the turn type names.
        private const int FREE_PHASE_ID = -1;
        /// <summary>
        /// Indexed by the integer value of the turn type that a signal returns for a lane group, so
        /// its order must match that enumeration; there are seventeen entries. "Prot" appears at
        /// two positions, so the string comparisons below treat both of those turn types the same
        /// way.
        /// </summary>
        private static readonly string[] TURN_TYPE_STRINGS = { "Split", "Perm", "Prot", "pm+pt", "D.Pm", "D.P+P", "NA", "custom",
            "Prot", "pm+ov", "pt+ov", "Over", "Free", "NA", "custom", "Reserved", "Reserved" };

        /// <summary>
        /// Raised only after CheckSynchroForErrors has visited every node without an exception. A
        /// pass that throws logs the exception message instead and does not raise this event.
        /// </summary>
        public event Action SynchroErrorCheckCompleted;

        /// <summary>
        /// Convenience set holding all four check options, for callers that want every group of
        /// checks. Some checks, such as capacity, also depend on the check type, so this set alone
        /// does not enable them.
        /// </summary>
        public static readonly SetOf<sChkOptionsEnum> chkAll = new SetOf<sChkOptionsEnum>() { sChkOptionsEnum.chErrors, sChkOptionsEnum.chVolumes, sChkOptionsEnum.chCaps, sChkOptionsEnum.chBlocking };

        /// <summary>
        /// Passes the window title, top label and sorting flag straight to the base handler;
        /// nothing else is initialised.
        /// </summary>
        public SynchroValidationProcessor(string title = "Synchro", string top_label = "", bool sorting_enabled = true) : base(title, top_label, sorting_enabled)
        {
        }

        /// <summary>
        /// Runs the per-node checks with the Synchro check type over the network. curZone and curI
        /// are forwarded to IsIntInScope and to the node check, so together they decide which
        /// intersections take part.
        /// </summary>
        public void CheckSynchroForErrors(TCNetwork net, SetOf<sChkOptionsEnum> errorCheckOptions, int curI, string curZone)
        {
            try
            {
                // Node ids run from 1 up to and including mMaxNodeId, and gaps in the numbering
                // are skipped by the null test. For example, a network with ids 1, 2 and 5 checks
                // only those three nodes.
                for (int i = 1; i <= net.mMaxNodeId; i++)
                {
                    if (net.NetNode(i) != null && net.IsIntInScope(i, curZone, curI))
                    {
                        // No volume-adjustment set is supplied here, so its default value is
                        // passed.
                        CheckSynchroNodeForErrors(eChkType.chSynchro, errorCheckOptions, net, i, curI, curZone, default);
                    }
                }

                SynchroErrorCheckCompleted?.Invoke();

            }
            catch (Exception e)
            {
                // Any exception from any node ends the whole pass. Findings already logged for
                // earlier nodes stay, later nodes are not checked, and the completion event is not
                // raised.
                AddError("ErrChk", e.Message);
            }


        }


        /// <summary>
        /// Checks the node with id i and logs each finding with a code: SIM_ERROR_LOG entries use
        /// codes in the 200s and 300s, and SIM_WARNING_LOG entries use codes in the 100s. chkType
        /// limits some checks to one target: node number, link length and storage lane limits apply
        /// only to chNetsim, over-capacity only to chSynchro, and leg lane limits only to chHCS.
        /// chkOpts gates the groups. The node with id i must exist in net, which the caller
        /// ensures. The method can end early through return when a node that passes the TCSignal
        /// tests is not a TSSignal.
        /// </summary>
        public void CheckSynchroNodeForErrors(eChkType chkType, SetOf<sChkOptionsEnum> chkOpts, TCNetwork net, int i,
                                          int curI, string curZone, SetOf<sVolAdjustsEnum> adjs)
        {
            // Loop variables and scratch values used by the sections below. Several of them, such
            // as aS, near_id, dt, p and a, are reused by unrelated checks.
            SIM_ProtPermPhaseType pp = SIM_ProtPermPhaseType.SIM_PROTECTED;
            bool b = false;
            TCPhase phase;
            int j = 0;
            int barrier = 0;
            TCLaneGroup p;
            bool noPhase = false;
            string aS = string.Empty;
            TSTimePlan planS;
            TCLaneGroup lg;
            TCNode node, node_down;
            int a = 0;
            DirectionEnum d = DirectionEnum.LN_NONE;

            int dist = 0;
            int volume = 0;
            int exit_volume = 0;
            int near_id = 0;
            int vehicle_number = 0;

            // Filled by CalcVCRatioAct for each lane group of a signal. Below, x is read as the
            // volume-to-capacity ratio and gr10 as the green time, where zero means no green.
            DelayInfo delay_info = default;

            int approach_id = 0;
            eDataDir dir = eDataDir.dNB;
            // Receives the approach id for each data direction from MapDataDirs. Indexes 0 to 3
            // are read as NB, SB, EB and WB by the sign-control checks, and 0 means no approach in
            // that direction.
            int[] approaches = new int[6];

            TSigIntervals sigs = new TSigIntervals();

            // no_sign_ns and no_sign_ew record whether any north-south or east-west approach is
            // free of sign control. leftlaneEB and rightlaneEB receive the de facto lane results.
            bool no_sign_ns = false, no_sign_ew = false, allway = false, leftlaneEB = false, rightlaneEB=false;
            // Sized 33 so that phase numbers 1 to 32 index it directly; slot 0 is never used.
            bool[] pTypes = new bool[33];

            SIM_StorageType storage = SIM_StorageType.STORAGE_NONE;
            SIM_LeftRightTypeEnum leftRight = SIM_LeftRightTypeEnum.SIM_LEFT;
            DirectionEnum dt = DirectionEnum.LN_NONE;
            string s_phases = string.Empty;
            node = net.NetNode(i);

            // A node number over 1000 is reported as an error only when checking for CORSIM.
            if (chkType == eChkType.chNetsim && node.mNodeId > 1000)
            {
                AddError(CommonConstants.SIM_ERROR_LOG, 201, "Node number for CORSIM exceeds 1000.", i);
            }
            if (chkType == eChkType.chNetsim)
            {
                // Approach slots are numbered 1 to 9. A slot counts as used only when its adjacent
                // node id is above zero, and the same test guards the intersection loops below.
                for (int m = 1; m <= 9; m++)
                {
                    if (node.GetAdjacentNodeId(m) > 0)
                    {
                        // The metric limits are ten times the numbers shown in their messages, so
                        // 150 goes with 15 m and 12000 with 1200 m. The imperial limits match
                        // their messages directly, so a 40-unit link in an imperial network raises
                        // code 202.
                        dist = node.mApproachs[m].InputApproachLinkDistance();
                        if (net.mIsMetric)
                        {
                            if (dist < 150)
                            {
                                AddLogForApproachIndex(CommonConstants.SIM_ERROR_LOG, 202, "Link Distance is less than 15 m.", i, m);
                            }
                            if (dist > 12000)
                            {
                                AddLogForApproachIndex(CommonConstants.SIM_ERROR_LOG, 203, "Link Distance exceeds 1200 m.", i, m);
                            }
                        }
                        else
                        {
                            if (dist < 50)
                            {
                                AddLogForApproachIndex(CommonConstants.SIM_ERROR_LOG, 202, "Link Distance is less than 50 feet.", i, m);
                            }
                            if (dist > 4000)
                            {
                                AddLogForApproachIndex(CommonConstants.SIM_ERROR_LOG, 203, "Link Distance exceeds 4000 feet.", i, m);
                            }
                        }
                    }
                }
            }

            // Loaded once before the intersection checks. Later sections reload the plan from the
            // node before they use it.
            planS = (TSTimePlan)node.GetTimePlan();

            if (node.IsIntersection())
            {
                for (int m = 1; m <= 9; m++)
                {
                    if (node.GetAdjacentNodeId(m) > 0)
                    {
                        // Volume balance is checked only for Synchro and CORSIM, not for HCS.
                        if ((chkType == eChkType.chSynchro || chkType == eChkType.chNetsim))
                        {
                            // calc volume to next intersection
                            exit_volume = MulDiv(node.mApproachs[m].ApproachExitVolume(true), 100 - node.mApproachs[m].approachScenario.PercMidBlock, 100);

                            // exit_volume, computed just above, is the volume leaving by approach
                            // m after the mid-block percentage is removed. For example, an exit of
                            // 500 with PercMidBlock 10 gives MulDiv(500, 90, 100) = 450. volume is
                            // the entry volume of the same approach.
                            volume = node.mApproachs[m].ApproachEntryVolume(true);

                            // Follows approach m to the next intersection. near_id can be zero
                            // when none is found, and the null-conditional test below covers a
                            // missing node.
                            near_id = node.FindNextIntersection(m, ref vehicle_number, true);
                            node_down = net.NetNode(near_id);

                            // The downstream node must be an intersection and must be in scope;
                            // otherwise no volume difference is reported.
                            if (chkOpts.Contains(sChkOptionsEnum.chVolumes)
                                 && node_down?.IsIntersection() == true && net.IsIntInScope(near_id, curZone, curI))
                            {
                                if (volume > 0 && exit_volume == 0) AddLogForApproachIndex(CommonConstants.SIM_ERROR_LOG, 205, "Volume sent to intersection, not received.", i, m);
                                if (volume == 0 && exit_volume > 0 && near_id > 0) AddLogForApproachIndex(CommonConstants.SIM_ERROR_LOG, 206, "Volume received at intersection, not sent.", i, m);
                                // With an exit of 450, an entry of 300 is below 315 (70 percent)
                                // and gives warning 100. An entry of 950 is above 900 (200
                                // percent) and gives warning 101. Anything from 315 to 900 passes.
                                if (exit_volume > 0 && volume > 0 && near_id > 0)
                                {
                                    if (volume < exit_volume * 0.7) AddLogForApproachIndex(CommonConstants.SIM_WARNING_LOG, 100, "Volume received at intersection, less than 70% sent.", i, m);
                                    if (volume > exit_volume * 2) AddLogForApproachIndex(CommonConstants.SIM_WARNING_LOG, 101, "Volume received at intersection, more than 200% sent.", i, m);
                                }
                            }
                        }
                        // Visits every movement from LN_U_TURN to LN_RIGHT_TURN_2. GetLG returns
                        // null for movements that have no lane group, and those are skipped.
                        for (d = DirectionEnum.LN_U_TURN; d <= DirectionEnum.LN_RIGHT_TURN_2; d++)
                        {
                            lg = node.GetLG(m, d);
                            if (lg is not null)
                            {
                                // A turning volume on a movement with zero lanes is accepted only
                                // when that movement shares a lane with the main movement of the
                                // approach.
                                if (chkOpts.Contains(sChkOptionsEnum.chVolumes)
                                    && lg.laneGroupScenario.mLaneGroupVolume > 0
                                    && lg.mLaneGroupLanesNumber == 0
                                    && !node.mApproachs[m].LaneGroupIsSharedWithMain(d))
                                {
                                    AddLogForLaneGroup(CommonConstants.SIM_WARNING_LOG, 102, "Turning Volume entered with no turning or shared lane.", i, m, d);
                                }
                            }
                        }
                        // An approach whose lanes are all storage lanes has lanes but none without
                        // storage, and that is logged as error 212.
                        if (node.mApproachs[m].ApproachLanesNumber() > 0 && node.mApproachs[m].ApproachLanesNumberWithoutStorage() == 0)
                        {
                            AddLogForApproachIndex(CommonConstants.SIM_ERROR_LOG, 212, "No lanes WITHOUT storage are specified.", i, m);
                        }
                        for (d = DirectionEnum.LN_U_TURN; d <= DirectionEnum.LN_RIGHT_TURN_2; d++)
                        {
                            lg = node.GetLG(m, d);
                            if (lg is not null && lg.mLaneGroupLanesNumber > 0)
                            {
                                // Only left and right storage bays are checked. leftRight then
                                // selects the matching entry in the approach's storage length and
                                // storage lane arrays.
                                storage = lg.LaneGroupApproach().StorageType(d);
                                if (storage == SIM_StorageType.STORAGE_LEFT || storage == SIM_StorageType.STORAGE_RIGHT)
                                {
                                    if (storage == SIM_StorageType.STORAGE_LEFT)
                                    {
                                        leftRight = SIM_LeftRightTypeEnum.SIM_LEFT;
                                    }
                                    else
                                    {
                                        leftRight = SIM_LeftRightTypeEnum.SIM_RIGHT;
                                    }
                                    // A storage length of zero means there is no bay to measure,
                                    // so all three tests are skipped.
                                    if (chkOpts.Contains(sChkOptionsEnum.chErrors) && lg.LaneGroupApproach().mStorageLength[(int)leftRight] > 0)
                                    {
                                        if (lg.LaneGroupApproach().mStorageLength[(int)leftRight] > node.mApproachs[m].InputApproachLinkDistance())
                                        {
                                            AddLogForLaneGroup(CommonConstants.SIM_ERROR_LOG, 207, "Storage length exceeds link length.", i, m, d);
                                        }
                                        // The detector test applies only to signals, whose lane
                                        // groups carry detector settings. The two-lane bay limit
                                        // applies only to CORSIM checks.
                                        if (node is TCSignal &&
                                            lg.mLeadingDetectorPositionPlusSize > lg.LaneGroupApproach().mStorageLength[(int)leftRight])
                                        {
                                            AddLogForLaneGroup(CommonConstants.SIM_ERROR_LOG, 208, "Leading Detector setting exceeds storage.", i, m, d);
                                        }
                                        if (chkType == eChkType.chNetsim && lg.LaneGroupApproach().mFStorageLanes[(int)leftRight] > 2)
                                        {
                                            AddLogForLaneGroup(CommonConstants.SIM_ERROR_LOG, 209, "CORSIM is limited to 2 lanes in storage bay.", i, m, d);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // A second pass over the same approaches and movements, this time for the detectors,
            // capacity, green time and phasing of each lane group.
            if (node.IsIntersection())
            {
                for (int m = 1; m <= 9; m++)
                {
                    if (node.GetAdjacentNodeId(m) > 0)
                    {
                        for (d = DirectionEnum.LN_U_TURN; d <= DirectionEnum.LN_RIGHT_TURN_2; d++)
                        {
                            lg = node.GetLG(m, d);
                            if (lg is not null)
                            {
                                // Detector checks need a signal, at least one lane and the error
                                // option.
                                if (node is TCSignal && lg.mLaneGroupLanesNumber > 0 && chkOpts.Contains(sChkOptionsEnum.chErrors))
                                {
                                    if (lg.mLeadingDetectorPositionPlusSize < lg.mTrailingDetectorPosition)
                                    {
                                        AddLogForLaneGroup(CommonConstants.SIM_ERROR_LOG, 220, "Leading Detector setting is less than Trailing Detector setting.", i, m, d);
                                    }
                                    if (lg.mLeadingDetectorPositionPlusSize > node.mApproachs[m].InputApproachLinkDistance())
                                    {
                                        AddLogForLaneGroup(CommonConstants.SIM_ERROR_LOG, 221, "Leading Detector exceeds link distance.", i, m, d);
                                    }
                                    // A zone longer than two vehicle lengths between the trailing
                                    // and leading detector counts as long detection. For example,
                                    // with vehicle length 25, trailing 0 and leading 60, 0 + 50 <
                                    // 60 passes this test. The warning then also needs a detector
                                    // phase with gap-reduction times and a minimum gap below the
                                    // vehicle extension.
                                    if (lg.mTrailingDetectorPosition + net.mVehLength * 2 < lg.mLeadingDetectorPositionPlusSize && lg.laneGroupScenario.mExtendPhaseIdsBlock[0] > 0)
                                    {
                                        phase = node.GetTimePlan().timePlanScenario.mTimePlanPhases[lg.laneGroupScenario.mExtendPhaseIdsBlock[0]];
                                        if (phase is not null)
                                        {
                                            if (phase.mTimeBeforeReduce > 0 || phase.mTimeToReduce > 0)
                                            {
                                                if (phase.mMinimumGap10 < phase.mVehicleExtension10)
                                                {
                                                    AddLogForLaneGroup(CommonConstants.SIM_WARNING_LOG, 129, "Volume Density operation not recommended with long detection zone.", i, m, d);
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                                // A volume with zero protected saturation flow is treated as
                                // having no capacity at all.
                                if (chkOpts.Contains(sChkOptionsEnum.chVolumes) && lg.laneGroupScenario.mLGTotalVolume > 0 && lg.GetSatFlowRateProt() == 0)
                                {
                                    AddLogForLaneGroup(CommonConstants.SIM_ERROR_LOG, 231, "Volume with no capacity.", i, m, d);
                                }
                                // The v/c and de facto lane checks cast to TSLaneGroup, so every
                                // lane group of a signal node must be of that type.
                                if (node is TCSignal)
                                {
                                    ((TSLaneGroup)lg).CalcVCRatioAct(ref delay_info);
                                    if (lg.laneGroupScenario.mLGTotalVolume > 0)
                                    {
                                        // Over-capacity is reported only for Synchro checks with
                                        // the capacity option enabled. An x of exactly 1.0 already
                                        // counts as over capacity.
                                        if (delay_info.x >= 1 && chkOpts.Contains(sChkOptionsEnum.chCaps) && chkType == eChkType.chSynchro)
                                        {
                                            AddLogForLaneGroup(CommonConstants.SIM_WARNING_LOG, 108, "Volume exceeds capacity.", i, m, d);
                                        }
                                        if (chkOpts.Contains(sChkOptionsEnum.chErrors))
                                        {
                                            if (delay_info.gr10 == 0)
                                            {
                                                AddLogForLaneGroup(CommonConstants.SIM_ERROR_LOG, 230, "Volume with no green time.", i, m, d);
                                            }
                                            ((TSLaneGroup)lg).CheckForDefactoLane(ref leftlaneEB, ref rightlaneEB);
                                            if (leftlaneEB)
                                            {
                                                AddLogForLaneGroup(CommonConstants.SIM_WARNING_LOG, 109, "Defacto Left Turn Lane, delays and v/c values not correct.", i, m, d);
                                            }
                                            if (rightlaneEB)
                                            {
                                                AddLogForLaneGroup(CommonConstants.SIM_WARNING_LOG, 110, "Defacto Right Turn Lane, delays and v/c values not correct.", i, m, d);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Without volume, zero green time is an error only when
                                        // the group has lanes.
                                        if (lg.mLaneGroupLanesNumber > 0 && chkOpts.Contains(sChkOptionsEnum.chErrors) && delay_info.gr10 == 0)
                                        {
                                            AddLogForLaneGroup(CommonConstants.SIM_ERROR_LOG, 232, "Lanes with no green time.", i, m, d);
                                        }
                                    }
                                    if (chkOpts.Contains(sChkOptionsEnum.chErrors))
                                    {
                                        // Lost time is compared at ten times the message value. A
                                        // value of 25 is below 30 and is flagged as less than 3.
                                        if (lg.laneGroupScenario.mLaneGroupVolume > 0 || lg.laneGroupScenario.mLGTotalVolume > 0)
                                        {
                                            if (lg.GetLostTime10() < 30)
                                            {
                                                AddLogForLaneGroup(CommonConstants.SIM_ERROR_LOG, 245, "Total Lost time less than 3.", i, m, d);
                                            }
                                        }
                                    }
                                    // Only movements that the approach reports as phaseable get
                                    // the detector phase checks.
                                    if (node.mApproachs[m].IsPhaseable(d))
                                    {
                                        planS = (TSTimePlan)node.GetTimePlan();
                                        // A blank first detector phase is accepted only when the
                                        // movement is free or on maximum recall.
                                        if (lg.laneGroupScenario.mExtendPhaseIdsBlock[0] == 0)
                                        {
                                            // noPhase ends up true when any of the four slots in
                                            // the protected or permitted row holds a negative id,
                                            // such as FREE_PHASE_ID, or a plan phase set to
                                            // MAX_RECALL. Warning 112 is issued only when it stays
                                            // false.
                                            noPhase = false;

                                            for (pp = SIM_ProtPermPhaseType.SIM_PROTECTED; pp <= SIM_ProtPermPhaseType.SIM_PERMITTED; pp++)
                                            {
                                                for (j = 0; j <= 3; j++)
                                                {
                                                    a = lg.laneGroupScenario.mControlPhaseIds[(int)pp, j];
                                                    if (a < 0)
                                                    {
                                                        noPhase = true;
                                                    }
                                                    else if (a > 0 && planS.timePlanScenario.mTimePlanPhases[a] != null && planS.timePlanScenario.mTimePlanPhases[a].mPhaseRecall == SIM_RecallTypeEnum.MAX_RECALL)
                                                    {
                                                        noPhase = true;
                                                    }
                                                }
                                            }
                                            if (chkOpts.Contains(sChkOptionsEnum.chErrors)
                                                && !noPhase)
                                            {
                                                AddLogForLaneGroup(CommonConstants.SIM_WARNING_LOG, 112, "Detector Phase is blank, but movement does not have max recall.", i, m, d);
                                            }
                                        }
                                        // A non-blank detector phase must exist in the plan. It
                                        // must also appear in the lane group's protected or
                                        // permitted row, unless either row marks the movement as
                                        // free.
                                        a = lg.laneGroupScenario.mExtendPhaseIdsBlock[0];
                                        if (a > 0 && chkOpts.Contains(sChkOptionsEnum.chErrors))
                                        {
                                            if (planS.timePlanScenario.mTimePlanPhases[a] == null)
                                            {
                                                AddLogForLaneGroup(CommonConstants.SIM_ERROR_LOG, 253, "Detector Phase is not in use.", i, m, d);
                                            }
                                            else
                                            {
                                                if (!ApproachUnitUnit.BlockHasPhase(a, lg.laneGroupScenario.mControlPhaseIds.GetRow<int>(0))
                                                    && !ApproachUnitUnit.BlockHasPhase(a, lg.laneGroupScenario.mControlPhaseIds.GetRow<int>(1))
                                                    && !ApproachUnitUnit.BlockHasPhase(FREE_PHASE_ID, lg.laneGroupScenario.mControlPhaseIds.GetRow<int>(0))
                                                    && !ApproachUnitUnit.BlockHasPhase(FREE_PHASE_ID, lg.laneGroupScenario.mControlPhaseIds.GetRow<int>(1)))
                                                {
                                                    AddLogForLaneGroup(CommonConstants.SIM_WARNING_LOG, 111, "Detector phase is not a phase for lane group.", i, m, d);
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    // These checks run only for movements that come before the
                                    // approach's conj movement in DirectionEnum order.
                                    if (d < ((TSApproach)node.mApproachs[m]).GetConjMovement())
                                    {
                                        if (lg.mLaneGroupLanesNumber == 0)
                                        {
                                            // Only a TSSignal provides the turn-type name. For any
                                            // other node, an error is logged and the whole node
                                            // check ends here, skipping every remaining section.
                                            switch (node)
                                            {
                                                case TSSignal tsSign1:
                                                    aS = TURN_TYPE_STRINGS[(int)((TCSignal)node).GetLaneGroupTurnType(m, d)];
                                                    break;
                                                default:
                                                    AddError("TSynchroErrorCheck.CheckForErrorsInt", "Node is not TSSignal");
                                                    return;
                                            }
                                            // Both "Prot" entries of the table match here. b
                                            // starts true and is cleared when a later movement, up
                                            // to but not including the conj movement, has lanes
                                            // and the same protected and permitted phases as this
                                            // group; in that case no warning is given.
                                            if (aS == "Prot")
                                            {
                                                b = true;
                                                for (dt = d; dt <= DirectionEnum.LN_RIGHT_TURN_2; dt++)
                                                {
                                                    if (dt != d)
                                                    {
                                                        if (dt == ((TSApproach)node.mApproachs[m]).GetConjMovement())
                                                        {
                                                            break;
                                                        }
                                                        else
                                                        {
                                                            p = node.GetLG(m, dt);
                                                            if (p != null && p.mLaneGroupLanesNumber != 0)
                                                            {
                                                                if (ApproachUnitUnit.EqualPhases(p, SIM_ProtPermPhaseType.SIM_PROTECTED, lg, SIM_ProtPermPhaseType.SIM_PROTECTED)
                                                                    && ApproachUnitUnit.EqualPhases(p, SIM_ProtPermPhaseType.SIM_PERMITTED, lg, SIM_ProtPermPhaseType.SIM_PERMITTED))
                                                                {
                                                                    b = false;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                if (b && chkOpts.Contains(sChkOptionsEnum.chErrors))
                                                {
                                                    // The inefficiency warning is limited to Synchro and
                                                    // HCS checks.
                                                    if (chkType == eChkType.chSynchro || chkType == eChkType.chHCS)
                                                    {
                                                        AddLogForLaneGroup(CommonConstants.SIM_WARNING_LOG, 122, "Protected left without left lane is inefficient.", i, m, d);
                                                    }
                                                }
                                            }
                                        }
                                        // OncomingFlowAppId gives the opposing approach, where
                                        // zero means none. A protected phase id of zero means this
                                        // group has no protected phase. Both values must be
                                        // positive for the trapping check to run.
                                        near_id = ((TSApproach)node.mApproachs[m]).OncomingFlowAppId();
                                        a = lg.PhaseId(SIM_ProtPermPhaseType.SIM_PROTECTED);
                                        if (near_id > 0 && a > 0)
                                        {
                                            // Finds the movement of the oncoming approach that
                                            // leads to approach m, then steps one value back in
                                            // DirectionEnum order. If no lane group exists there
                                            // and the step landed on LN_THRU, it steps back once
                                            // more.
                                            dt = node.mApproachs[near_id].FindDirectionToApproach(m);
                                            dt--;
                                            p = node.GetLG(near_id, dt);
                                            if (p == null && dt == DirectionEnum.LN_THRU)
                                            {
                                                dt--;
                                                p = node.GetLG(near_id, dt);
                                            }
                                            // Only lagging protected phases are checked. aS is
                                            // refreshed with the oncoming movement's turn type
                                            // only when that movement has volume.
                                            if (chkOpts.Contains(sChkOptionsEnum.chErrors) && planS.GetLagging(a) && p != null)
                                            {
                                                if (p.laneGroupScenario.mLaneGroupVolume > 0)
                                                {
                                                    switch (node)
                                                    {
                                                        case TSSignal tsSign2:
                                                            aS = TURN_TYPE_STRINGS[(int)((TCSignal)node).GetLaneGroupTurnType(near_id, dt)];
                                                            break;
                                                        default:
                                                            AddError("TSynchroErrorCheck.CheckForErrorsInt", "Node is not TSSignal");
                                                            return;
                                                    }
                                                }
                                                // An oncoming movement of type "Perm" or "pm+pt"
                                                // triggers the trapping warning.
                                                if (aS == "Perm" || aS == "pm+pt")
                                                {
                                                    AddLogForLaneGroup(CommonConstants.SIM_WARNING_LOG, 123, "Possible trapping, lagging left turn with oncoming permitted lefts.", i, m, d);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Plan-level checks, run only for nodes that are TSSignal instances.
                if (node is TSSignal)
                {
                    planS = (TSTimePlan)node.GetTimePlan();
                    if (chkOpts.Contains(sChkOptionsEnum.chErrors))
                    {
                        // Covers phase slots 1 to 32 and skips empty ones. The fixed bounds here
                        // are ten times the values in the messages, so 30 stands for 3 and 5
                        // stands for 0.5.
                        for (j = 1; j <= 32; j++)
                        {
                            if (planS.timePlanScenario.mTimePlanPhases[j] is not null)
                            {
                                // PhaseStr builds the phase label that is passed with every phase
                                // log entry below.
                                s_phases = planS.PhaseStr(j, ref i);
                                if (planS.timePlanScenario.mTimePlanPhases[j].fmaxSplit
                                    < planS.timePlanScenario.mTimePlanPhases[j].fminSplit)
                                    AddLogForPhase(CommonConstants.SIM_ERROR_LOG, 240, "Split less than Minimum Split.", i, j, s_phases);

                                // Example: a minimum green of 40 plus yellow and all-red of 45
                                // gives 85, so a max split of 80 raises code 241. A max split of
                                // 90 passes this test and also passes code 243, whose bound is 30
                                // + 45 = 75.
                                if (planS.timePlanScenario.mTimePlanPhases[j].fmaxSplit
                                    < (planS.timePlanScenario.mTimePlanPhases[j].mPhaseMinGreen
                                     + planS.timePlanScenario.mTimePlanPhases[j].PhaseYelPlusRedTime()))
                                    AddLogForPhase(CommonConstants.SIM_ERROR_LOG, 241, "Split less than Minimum Initial + Yellow + All Red.", i, j, s_phases);

                                if (planS.timePlanScenario.mTimePlanPhases[j].fmaxSplit
                                    < (30 + planS.timePlanScenario.mTimePlanPhases[j].PhaseYelPlusRedTime()))
                                    AddLogForPhase(CommonConstants.SIM_ERROR_LOG, 243, "Split less than Yellow + All Red + 3.", i, j, s_phases);

                                if (planS.timePlanScenario.mTimePlanPhases[j].PhaseYelPlusRedTime() < 30)
                                    AddLogForPhase(CommonConstants.SIM_ERROR_LOG, 244, "Yellow + All Red time less than 3.", i, j, s_phases);

                                if (planS.timePlanScenario.mTimePlanPhases[j].mPhaseAllRedtime < 5)
                                    AddLogForPhase(CommonConstants.SIM_WARNING_LOG, 128, "All Red time less than 0.5.", i, j, s_phases);

                                // Walk plus flashing don't walk plus yellow and all-red must fit
                                // in the max split. The following test adds only the yellow time
                                // and compares against the minimum split instead.
                                if (planS.timePlanScenario.mTimePlanPhases[j].mIsPedestrianPhase
                                    && planS.timePlanScenario.mTimePlanPhases[j].mFlashDontWalkTime + planS.timePlanScenario.mTimePlanPhases[j].mWalkTime
                                      + planS.timePlanScenario.mTimePlanPhases[j].PhaseYelPlusRedTime()
                                    > planS.timePlanScenario.mTimePlanPhases[j].fmaxSplit)
                                {
                                    AddLogForPhase(CommonConstants.SIM_ERROR_LOG, 246, "Pedestrian timing + Yellow + All Red exceeds max split.", i, j, s_phases);
                                }
                                if (planS.timePlanScenario.mTimePlanPhases[j].mIsPedestrianPhase
                                    && planS.timePlanScenario.mTimePlanPhases[j].mFlashDontWalkTime + planS.timePlanScenario.mTimePlanPhases[j].mWalkTime
                                      + planS.timePlanScenario.mTimePlanPhases[j].mPhaseYellowTime
                                    > planS.timePlanScenario.mTimePlanPhases[j].fminSplit)
                                {
                                    AddLogForPhase(CommonConstants.SIM_ERROR_LOG, 248, "Pedestrian timing exceeds Min Split.", i, j, s_phases);
                                }
                                // The gap and extension values tested per lane group in the
                                // detector check are also tested here once per phase, regardless
                                // of detectors.
                                if (planS.timePlanScenario.mTimePlanPhases[j].mVehicleExtension10 < planS.timePlanScenario.mTimePlanPhases[j].mMinimumGap10)
                                    AddLogForPhase(CommonConstants.SIM_WARNING_LOG, 126, "Minimum Gap is greater than Vehicle Extension.", i, j, s_phases);
                            }
                        }
                    }

                    // Signal intervals are always computed for HCS, but for CORSIM only under an
                    // actuated controller. The flag passed to CalcSigIntervals is true only for
                    // HCS.
                    if (chkType == eChkType.chNetsim || chkType == eChkType.chHCS)
                    {
                        if (chkType != eChkType.chNetsim || planS.timePlanScenario.mTimePlanControlType == ControlTypeEnum.ACTUATED_CONTROLLER_TYPE)
                        {
                            sigs = new TSigIntervals();
                            ((TSSignal)node).CalcSigIntervals(ref sigs, (chkType == eChkType.chHCS));
                            // A true result from SquashSigIntervals is logged once for the node as
                            // warning 124.
                            if (sigs.SquashSigIntervals())
                            {
                                AddError(CommonConstants.SIM_WARNING_LOG, 124, "Phases must be changed for conversion to single ring timing.", i);
                            }
                            if (chkType == eChkType.chNetsim)
                            {
                                // Each interval index from 0 to mSigIntervalsNumber - 1 is tested,
                                // so several long intervals produce several entries.
                                for (int g = 0; g <= sigs.mSigIntervalsNumber - 1; g++)
                                {
                                    if (sigs.GetNextSigIntervalGreenSeconds(g) >= 120)
                                    {
                                        AddError(CommonConstants.SIM_ERROR_LOG, 285, "Phase intervals must be less than 120 seconds.", i);
                                    }
                                }
                            }
                            sigs = null;
                        }
                    }
                    // Reference phases are checked only for plans that are not actuated.
                    if (chkOpts.Contains(sChkOptionsEnum.chErrors) && !planS.TimePlanControlTypeIsActuated())
                    {
                        if (planS.GetRefPhaseOld() == 0)
                        {
                            AddError(CommonConstants.SIM_ERROR_LOG, 250, "Reference phase not assigned.", i);
                        }
                        else
                        {
                            // Checks up to four ring reference phases. The first one in use sets
                            // barrier, and any later one in a different barrier is flagged. For
                            // example, with ring phases 2 and 6 both in barrier 1, nothing is
                            // logged; with 2 in barrier 1 and 4 in barrier 2, code 252 is logged
                            // for phase 4.
                            barrier = 0;
                            for (int n = 1; n <= 4; n++)
                            {
                                j = planS.timePlanScenario.mRingsRefPhaseIds[n];
                                if (j != 0)
                                {
                                    s_phases = planS.PhaseStr(j, ref i);
                                    if (planS.timePlanScenario.mTimePlanPhases[j] == null)
                                    {
                                        AddLogForPhase(CommonConstants.SIM_ERROR_LOG, 251, "Reference phase not in use.", i, j, s_phases);
                                    }
                                    else if (barrier == 0)
                                        barrier = planS.timePlanScenario.mTimePlanBarriers[j];
                                    else if (barrier != planS.timePlanScenario.mTimePlanBarriers[j])
                                    {
                                        AddLogForPhase(CommonConstants.SIM_ERROR_LOG, 252, "Reference phases assigned to conflicting phases.", i, j, s_phases);
                                    }
                                }
                            }
                        }
                    }
                    // For CORSIM with a non-actuated plan, pTypes is filled with the phases 1 to
                    // 32 that exist in the plan.
                    if (chkType == eChkType.chNetsim && planS.timePlanScenario.mTimePlanControlType != ControlTypeEnum.ACTUATED_CONTROLLER_TYPE)
                    {
                        for (j = 1; j <= 32; j++)
                        {
                            pTypes[j] = false;
                        }
                        for (j = 1; j <= 32; j++)
                        {
                            if (planS.timePlanScenario.mTimePlanPhases[j] is not null)
                            {
                                pTypes[j] = true;
                            }
                        }
                        // For actuated coordinated plans, a warning is given when only one of
                        // phases 2 and 6 is used: phase 2 without 6 and without 1, or phase 6
                        // without 2 and without 5.
                        if (planS.timePlanScenario.mTimePlanControlType == ControlTypeEnum.ACT_COORDINATED_CONTROLLER_TYPE)
                        {
                            if (pTypes[2] && !pTypes[6] && !pTypes[1])
                            {
                                AddError(CommonConstants.SIM_WARNING_LOG, 127, "Actuated coordinated single ring, CORSIM may trouble when phase 6 not used.", i);
                            }
                            if (pTypes[6] && !pTypes[2] && !pTypes[5])
                            {
                                AddError(CommonConstants.SIM_WARNING_LOG, 127, "Actuated coordinated single ring, CORSIM may trouble when phase 2 not used.", i);
                            }
                        }
                    }
                }
            }
            // Sign-control checks for intersections that are not signals.
            if (node.IsIntersection() && !(node is TCSignal))
            {
                no_sign_ns = false;
                no_sign_ew = false;
                if (chkType == eChkType.chHCS || chkType == eChkType.chNetsim)
                {
                    // Fills approaches by data direction. Directions up to dSB are counted as
                    // north-south and the rest as east-west.
                    node.MapDataDirs(ref approaches);
                    for (dir = eDataDir.dNB; dir <= eDataDir.dWB; dir++)
                    {
                        approach_id = approaches[(int)dir];
                        if (approach_id > 0 && node.mApproachs[approach_id].approachScenario.mApproachUnsigType == SIM_UnsigAproachType.UNSIGNAL_FREE)
                        {
                            if (dir <= eDataDir.dSB)
                            {
                                no_sign_ns = true;
                            }
                            else
                            {
                                no_sign_ew = true;
                            }
                        }
                    }
                    // Free approaches on both the north-south and east-west axes give error 301.
                    if (no_sign_ns & no_sign_ew)
                    {
                        AddError(CommonConstants.SIM_ERROR_LOG, 301, "Conflicting approaches have no sign control.", i);
                    }
                    // When either NB or SB is free, both must be free, and the same applies to EB
                    // and WB below. For example, with NB free and SB under stop control,
                    // no_sign_ns is true and SB fails the test, giving the "SB has sign control"
                    // error.
                    if (no_sign_ns)
                    {
                        approach_id = approaches[0];
                        if (approach_id > 0 && node.mApproachs[approach_id].approachScenario.mApproachUnsigType != SIM_UnsigAproachType.UNSIGNAL_FREE)
                        {
                            AddError(CommonConstants.SIM_ERROR_LOG, 302, "NB has sign control but SB does not.", i);
                        }
                        approach_id = approaches[1];
                        if (approach_id > 0 && node.mApproachs[approach_id].approachScenario.mApproachUnsigType != SIM_UnsigAproachType.UNSIGNAL_FREE)
                        {
                            AddError(CommonConstants.SIM_ERROR_LOG, 302, "SB has sign control but NB does not.", i);
                        }
                    }
                    if (no_sign_ew)
                    {
                        approach_id = approaches[2];
                        if (approach_id > 0 && node.mApproachs[approach_id].approachScenario.mApproachUnsigType != SIM_UnsigAproachType.UNSIGNAL_FREE)
                        {
                            AddError(CommonConstants.SIM_ERROR_LOG, 302, "EB has sign control but WB does not.", i);
                        }
                        approach_id = approaches[3];
                        if (approach_id > 0 && node.mApproachs[approach_id].approachScenario.mApproachUnsigType != SIM_UnsigAproachType.UNSIGNAL_FREE)
                        {
                            AddError(CommonConstants.SIM_ERROR_LOG, 302, "WB has sign control but EB does not.", i);
                        }
                    }
                    // allway is true only when no approach in any direction is free.
                    allway = !(no_sign_ns | no_sign_ew);
                }
                // HCS lane limits: all-way stops allow at most 2 lanes per approach, and other
                // cases allow at most 3.
                if (chkType == eChkType.chHCS)
                {
                    for (dir = eDataDir.dNB; dir <= eDataDir.dWB; dir++)
                    {
                        approach_id = approaches[(int)dir];
                        if (approach_id > 0)
                        {
                            if (allway)
                            {
                                if (node.GetApproach(approach_id).ApproachLanesNumber() > 2)
                                {
                                    AddLogForApproachIndex(CommonConstants.SIM_ERROR_LOG, 304, "All way stops can not have more than 2 lanes per leg in HCS.", i, approach_id);
                                }
                            }
                            else if (node.GetApproach(approach_id).ApproachLanesNumber() > 3)
                            {
                                AddLogForApproachIndex(CommonConstants.SIM_ERROR_LOG, 305, "Two way stops can not have more than 3 lanes per leg in HCS.", i, approach_id);
                            }
                        }
                    }
                }
            }
            // Blocking checks run for every lane group of a signal. Passing this lets
            // BlockingErrors log through the same handler. Unlike the loops above, any non-zero
            // adjacent node id counts as a used approach here.
            if (chkOpts.Contains(sChkOptionsEnum.chBlocking) && node is TCSignal)
            {
                for (int m = 1; m <= 9; m++)
                {
                    if (node.GetAdjacentNodeId(m) != 0)
                    {
                        for (d = DirectionEnum.LN_U_TURN; d <= DirectionEnum.LN_RIGHT_TURN_2; d++)
                        {
                            lg = node.GetLG(m, d);
                            if (lg is not null)
                            {
                                ((TSLaneGroup)lg).BlockingErrors(this);
                            }
                        }
                    }
                }
            }
        }
    }
}
