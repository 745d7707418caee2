/*
 * Simulates and draws a signalized junction. It owns or shares a signal controller, builds
 * signal-box arms from link geometry (one main arm and, where needed, one porkchop arm per link),
 * lights their bulbs from the controller, and copies the lit bulbs into a per-link, per-direction
 * table of signal states and how long each has lasted. Vehicle approval and the yellow, green and
 * sneak rules read that table, so each tick in IncrementNodeTime runs in this order: advance the
 * controller, light the boxes, update the state table, clear conditional approvals, approve
 * vehicles. UpdateNode must run first, because it sets mSignalController, which most Run and Files
 * methods dereference. Only the node listed first in the controller's node ids advances, averages,
 * reads and writes the controller, so a controller shared by several nodes is driven once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using static SynchroStudio.Common.SupportClasses.SynchroDesktopSession;
// using static SynchroStudioCore.Common.Constants.SimIndicationSignalUnitUnit;   (no such class)
// using static SynchroStudioCore.Common.Constants.SimNetUnitUnit;   (no such class)
using static SynchroStudioCore.Common.Constants.SimSignalsBoxUnitUnit;
// using static SynchroStudioCore.Common.Constants.SimTranModelConstUnitUnit;   (no such class)
using SynchroStudio.Common.Constants;
using SynchroStudio.Common.SupportClasses;
// using SynchroStudio.SimTraffic.Graphics;   (no such namespace)
using SynchroStudio.SimTraffic.Models.VirtualController;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Common.Structs;
using SynchroStudioCore.Models.V12.Core;
// using SynchroStudioCore.NetDirection;   (no such namespace)
// using SynchroStudioCore.TripGeneration.SimulationModel;   (no such namespace)
// using SynchroStudio.Common.SupportClasses.LaneGroupConstruction;   (no such namespace)
// using SynchroStudio.Common.SupportClasses.SimTrafficGraphicsFunctions;   (no such namespace)
using SynchroStudio.Graphics;

namespace SynchroStudio.Graphics
{
    /// <summary>
    /// Represents a node (junction) having traffic control (traffic signals).
    /// </summary>
    public class TSignalized : TIntersection, IDisposable
    {
        #region Protected data
        /// <summary>
        /// Main (upstream) signal arm for each link, indexed by link id 1..9. The loops in this
        /// class never touch slot 0. UpdateNodeSignalsBoxes rebuilds the arms and Dispose frees
        /// them, so this node owns them.
        /// </summary>
        public SignalsBoxesArm[] mSignalsBoxesArms = new SignalsBoxesArm[10]; // Top arm, upstream part
        /// <summary>
        /// Number of ticks each [link id, direction] signal has kept its current value.
        /// UpdateVehTrafficSignals resets it to 0 on a change and adds one per tick when
        /// incrementing. ApproveVehs and VehNoticesGreen compare it with driver reaction values,
        /// and the initial history record stores it flattened row by row.
        /// </summary>
        protected int[,] mNodeSignalsDuration = new int[10, 7];                 // SimTraffic. Node signals duration

        /// <summary>
        /// Porkchop arm for each link, indexed like the main arms. It is built only when
        /// LinkHasPorkchopSignal holds for the link and is freed together with the main arms.
        /// </summary>
        public SignalsBoxesArm[] mPorkchopSignalsBoxesArms = new SignalsBoxesArm[10];    // Top arm, porkchop part
        /// <summary>
        /// UpdateNode either creates this controller (when this node is first in the time plan's
        /// node ids) or copies the reference held by that first node, so several nodes can hold the
        /// same instance.
        /// </summary>
        public TSignalController mSignalController;                                      // SimTraffic. Signal controller for this node
        /// <summary>
        /// Current signal per [link id, direction], filled from the lit boxes by
        /// UpdateVehTrafficSignals. InitVehTrafficSignals sets every entry to NA. The second index
        /// runs over the direction values from U-turn to right-turn-2.
        /// </summary>
        public SIM_TrafficSignalEnum[,] mNodeTrafficSignals = new SIM_TrafficSignalEnum[10, 7];
        #endregion

        #region Construction/Destruction
        /// <summary>
        /// Creates a signalized node.
        /// </summary>
        public static TSignalized CreateNode(int i)
        {
            // Factory with no extra setup; all per-node state comes from the constructor below.
            return new TSignalized(i);
        }
        /// <summary>
        /// Constructor
        /// </summary>
        public TSignalized(int i) : base(i)
        {
            // clear arms pointers etc. 
            int link_id = 0;
            // Clears slots 1..9, the only slots any method here reads or writes.
            for (link_id = 1; link_id <= 9; link_id++)
            {
                mSignalsBoxesArms[link_id] = null;
                mPorkchopSignalsBoxesArms[link_id] = null;
            }
        }
        /// <summary>
        /// Destructor
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // disposedValue makes a second Dispose call a no-op.
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Frees the controller only when this node is the last entry in the
                    // controller's node id list, so a shared controller is released once and the
                    // other nodes only drop their reference. The count check keeps the index from
                    // becoming -1 when the list is empty.
                    if (mSignalController != null && mSignalController.mControllerNodeNumber > 0 && mSignalController.mSignalControllerNodeIds[mSignalController.mControllerNodeNumber - 1] == mNodeId)
                    {
                        DelphiFunctions.FreeAndNil(ref mSignalController);
                    }
                    // Both arm kinds belong to this node and are freed for every link slot 1..9
                    // that holds one.
                    for (int link_id = 1; link_id <= 9; link_id++)
                    {
                        if (mSignalsBoxesArms[link_id] != null)
                        {
                            DelphiFunctions.FreeAndNil(ref mSignalsBoxesArms[link_id]);
                        }
                        if (mPorkchopSignalsBoxesArms[link_id] != null)
                        {
                            DelphiFunctions.FreeAndNil(ref mPorkchopSignalsBoxesArms[link_id]);
                        }
                    }
                }

                // The base cleanup runs whether or not disposing is true, and the flag is set only
                // after it, so a failure in the base leaves the object able to retry.
                base.Dispose(disposing);
                disposedValue = true;
            }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Prepares downloadable to SVC data based on signal controller. Create heads.
        /// </summary>
        public int InitVirtualControllerSignalHeads(int node_id)
        {
            // Only a virtual controller has signal heads, so any other controller gets zero heads
            // and nothing is registered.
            if (!(mSignalController is TVirtualController))
            {
                return 0;
            }

            TVirtualController vc = (TVirtualController)mSignalController;

            // For each link the standard arm is registered before the porkchop arm, following the
            // enum order of the arm types. Only boxes that exist at call time get a head, so the
            // arms must already have been built.
            for (int link_id = 1; link_id <= 9; link_id++)
            {

                for (SIM_SignalsArmType arm_type = SIM_SignalsArmType.SIM_STANDARD_SIGNALS_ARM; arm_type <= SIM_SignalsArmType.SIM_PORKCHOP_SIGNALS_ARM; ++arm_type)
                {

                    SignalsBoxesArm arm;
                    if (arm_type == SIM_SignalsArmType.SIM_STANDARD_SIGNALS_ARM)
                    {
                        arm = mSignalsBoxesArms[link_id];
                    }
                    else
                    {
                        arm = mPorkchopSignalsBoxesArms[link_id];
                    }
                    if (arm == null)
                    {
                        continue;
                    }

                    // The upper bound mMaxSignalsBoxId is inclusive, and empty lane slots are
                    // skipped.
                    for (int lane_id = 0; lane_id <= arm.mMaxSignalsBoxId; lane_id++)
                    {
                        SignalsBox signalsBox = arm.mSignalsBoxes[lane_id];

                        if (signalsBox == null)
                            continue;

                        // The box's first three bulb directions are passed to the controller. The
                        // head id it returns is stored on the box, and LightSignalsBox and
                        // LightNodeSignalsBoxes later use it to read that head's channel values.
                        signalsBox.mVirtualControllerHeadId = vc.AddSignalsHead(node_id,
                        signalsBox.mSignalsBoxType,
                        link_id,
                        signalsBox.mBoxDirections[1],
                        signalsBox.mBoxDirections[2],
                        signalsBox.mBoxDirections[3],
                        true);
                    }

                }


            }

            // Returns the head count held in the controller's data after these additions, not a
            // count kept locally.
            return vc.mVirtualControllerData.mSignalsHeadsNumber;
        }
        /// <summary>
        /// Sets overlaps for LinkToLink type actuated controllers.
        /// </summary>
        protected void SetControllerOverlaps()
        {
            // Overlaps are set only when the controller passes the `is TActuatedController` test;
            // other controller kinds are left unchanged.
            if (!(mSignalController is TActuatedController))
            {
                return;
            }

            for (int link_id = 1; link_id <= 9; ++link_id)
            {
                // Missing approaches are skipped, and inside each approach only lane groups that
                // exist and are phaseable are used.
                CoreApproach approach = mCoreNode.GetApproach(link_id);

                if (approach == null)
                {
                    continue;
                }

                for (DirectionEnum direction = DirectionEnum.LN_U_TURN; direction <= DirectionEnum.LN_RIGHT_TURN_2; direction++)
                {
                    CoreLaneGroup currentLaneGroup = approach.lngrps[(int)direction];

                    if (currentLaneGroup == null || !approach.IsPhaseable(direction))
                    {
                        continue;
                    }

                    for (SIM_ProtPermPhaseType protperm = SIM_ProtPermPhaseType.SIM_PROTECTED; protperm <= SIM_ProtPermPhaseType.SIM_PERMITTED; ++protperm)
                    {
                        // Within each protected or permitted row, each positive phase in slots
                        // 0..2 is paired with every positive phase in a later slot up to 3. For
                        // example, slots [2,6,0,0] give SetOverlap(2,6), and [2,6,5,0] give (2,6),
                        // (2,5) and (6,5). A zero or negative slot does not end the scan here.
                        for (int control_phase_id = 0; control_phase_id <= 2; ++control_phase_id)
                        {
                            if (currentLaneGroup.laneGroupScenario.mControlPhaseIds[(int)protperm, control_phase_id] > 0)
                            {
                                for (int overlap_phase_id = (control_phase_id + 1); overlap_phase_id <= 3; ++overlap_phase_id)
                                {
                                    if (currentLaneGroup.laneGroupScenario.mControlPhaseIds[(int)protperm, overlap_phase_id] > 0)
                                    {
                                        mSignalController.SetOverlap(currentLaneGroup.laneGroupScenario.mControlPhaseIds[(int)protperm, control_phase_id],
                                                                     currentLaneGroup.laneGroupScenario.mControlPhaseIds[(int)protperm, overlap_phase_id]);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Sets link to pedestrian phase map for each link of node.
        /// </summary>
        protected void SetLinkPedestrianPhase(int approach_id)
        {
            // A virtual controller keeps its own pedestrian call data, so its handler below does
            // nothing and the link keeps whatever phase it already had.
            if (mSignalController is TVirtualController)
            {
                SetVCPedestrianPhase(approach_id);
                return;
            }

            SetStandardPedestrianPhase(approach_id);
        }
        /// <summary>
        /// Sets detector numbers to node links.
        /// </summary>
        protected void SetNodeDetectors()
        {
            // Each existing link sets up its own detectors. Missing link slots are skipped.
            for (int approach_id = 1; approach_id <= 9; ++approach_id)
            {
                if (mNodeLinks[approach_id] != null)
                {
                    mNodeLinks[approach_id].SetLinkDetectors();
                }
            }

        }
        /// <summary>
        /// Sets link to pedestrian phase map for each link of node.
        /// </summary>
        protected override void SetNodePedestrians()
        {
            // The base runs first; then each link's pedestrian phase is assigned, and only after
            // that are the plan's pedestrian counts shared out, because the counting loop reads
            // mLinkPedestrianPhase.
            base.SetNodePedestrians();

            for (int link_id = 1; link_id <= 9; ++link_id)
            {
                if (mNodeLinks[link_id] != null)
                {
                    SetLinkPedestrianPhase(link_id);
                }
            }

            CoreTimePlan plan_inst = mCoreNode.GetTimePlan();
            if (plan_inst != null)
            {
                // Walks phase ids 1..32 of the node's time plan. Without a time plan, links keep
                // their phase mapping but no pedestrian count is added.
                for (int pId = 1; pId <= 32; ++pId)
                {
                    CorePhase phase_inst = plan_inst.GetCPhaseObject(pId);
                    if (phase_inst != null)
                    {
                        // Only pedestrian phases with a positive pedestrian count are shared out
                        // to links.
                        if (phase_inst.mIsPedestrianPhase == true && phase_inst.nNumPeds > 0)
                        {
                            // Counts the links whose assigned pedestrian phase is this phase; that
                            // count divides the phase's pedestrians.
                            int cnt = 0;
                            for (int approach_id = 1; approach_id <= 9; ++approach_id)
                            {
                                TLink approach_inst = GetLink(approach_id);
                                if (approach_inst != null)
                                {
                                    if (approach_inst.mLinkPedestrianPhase == pId)
                                    {
                                        ++cnt;
                                    }
                                }
                            }

                            // When no link maps to the phase, its pedestrians are not added to any
                            // link.
                            if (cnt != 0)
                            {
                                for (int approach_id = 1; approach_id <= 9; ++approach_id)
                                {
                                    TLink approach_inst = GetLink(approach_id);
                                    if (approach_inst != null)
                                    {
                                        if (approach_inst.mLinkPedestrianPhase == pId)
                                        {
                                            // Each mapped link gets an equal share, rounded half
                                            // to even. For example, 10 pedestrians over 3 links
                                            // gives 3.33, so 3 each; 5 over 2 gives 2.5, so 2
                                            // each. The shares need not add up to the phase total.
                                            approach_inst.InreaseLinkPedestrianNumber((int)Math.Round((double)phase_inst.nNumPeds / (double)cnt, MidpointRounding.ToEven));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Sets link to pedestrian phase map for link using standard controller. Supports all control types except virtual controller.
        /// </summary>
        protected void SetStandardPedestrianPhase(int approach_id)
        {
            CoreTimePlan time_plan_inst;
            CorePhase phase_inst;
            CoreLaneGroup other_lg; // other lane group
            int who_id, phase_id;

            TLink link_inst;
            // Indexed by lg_type. Only entries 1, 2, 4 and 5 are read below, and all four are
            // false, so the direction filter passes every direction from U-turn to right-turn-2.
            bool[] is_conflict = new bool[] { true, false, false, true, false, false };

            // Only link ids 1..9 are valid; other values leave the mapping unchanged.
            if (approach_id < 1 || approach_id > 9)
            {
                return;
            }

            link_inst = mNodeLinks[approach_id];
            if (link_inst == null)
            {
                return;
            }

            // Reset to 0 first, so a link with no usable phase, or a node without a time plan,
            // ends up with 0. UpdateNodeDetectors treats 0 as no pedestrian phase.
            link_inst.mLinkPedestrianPhase = 0;

            time_plan_inst = mCoreNode.GetTimePlan();

            if (time_plan_inst == null)
            {
                return;
            }

            // Six passes run in a fixed order, and the first phase found ends the method. Passes 1
            // and 2 look at pedestrian phases of the left neighbour's lane groups. Pass 3 scans
            // all pedestrian phases in the plan. Pass 4 repeats the neighbour search with the last
            // PedPhaseConflict argument set to true. Pass 5 drops the pedestrian-phase requirement
            // for neighbour phases. Pass 6 scans all plan phases of any kind with the flag set to
            // true.
            for (int lg_type = 1; lg_type <= 6; ++lg_type)
            {
                switch (lg_type)
                {
                    case 1: /* Left turn */
                    case 2: /* Through */
                    case 4: /* Right */
                    case 5: /* Receiving */
                        // Types 1, 2, 4 and 5 all use the same neighbour, the approach to the left
                        // of this one. If that link is missing, the pass is skipped.
                        who_id = Geometry.FindNeighborLinkId(approach_id, SIM_LeftRightTypeEnum.SIM_LEFT);

                        if (mNodeLinks[who_id] == null)
                        {
                            continue;
                        }

                        for (DirectionEnum direction = DirectionEnum.LN_U_TURN; direction <= DirectionEnum.LN_RIGHT_TURN_2; ++direction)
                        {
                            if (!(is_conflict[lg_type]) || direction == DirectionEnum.LN_RIGHT_TURN_2)
                            {
                                other_lg = mCoreNode.GetLG(who_id, direction);


                                // A neighbour lane group contributes phases only if it exists, is
                                // phaseable on its approach, does not end on this approach, and
                                // the neighbour id differs from this approach.
                                if ((other_lg != null)
                                &&  who_id != approach_id
                                &&  other_lg.mDestinationApproachId != approach_id
                                &&  mNodeLinks[who_id].mLinkApproach.IsPhaseable(direction))
                                {
                                    for (SIM_ProtPermPhaseType protperm = SIM_ProtPermPhaseType.SIM_PROTECTED; protperm <= SIM_ProtPermPhaseType.SIM_PERMITTED; ++protperm)
                                    {
                                        // Scans each row's control-phase slots 0..3: a 0 ends the
                                        // row, negative ids are skipped, and positive ids are
                                        // looked up in the time plan.
                                        for (int control_phase = 0; control_phase <= 3; ++control_phase)
                                        {
                                            phase_id = other_lg.laneGroupScenario.mControlPhaseIds[(int)protperm, control_phase];

                                            if (phase_id == 0)
                                            {
                                                break;
                                            }

                                            if (phase_id < 0)
                                            {
                                                continue;
                                            }

                                            phase_inst = time_plan_inst.GetCPhaseObject(phase_id);
                                            if (phase_inst == null)
                                            {
                                                continue;
                                            }

                                            // Types 1 to 4 need a pedestrian phase, while type 5
                                            // accepts any phase the neighbour's lane groups run
                                            // in.
                                            if (lg_type <= 4
                                            && phase_inst.mIsPedestrianPhase == false)
                                            {
                                                continue;
                                            }

                                            // The first phase that does not conflict with crossing
                                            // this approach is stored on the link and ends the
                                            // search. The last argument is true only for types 4,
                                            // 5 and 6.
                                            if (!time_plan_inst.PedPhaseConflict(phase_id, mNodeId, approach_id, lg_type > 3))
                                            {
                                                link_inst.mLinkPedestrianPhase = phase_id;
                                                return;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Types 1, 2, 4 and 5 never reach the plan-wide scan below; this continue
                        // moves on to the next lg_type.
                        continue;
                    // Types 3 and 6 leave the switch and fall into the plan-wide scan of phases
                    // 1..32.
                    case 3: /* Left turn */
                    case 6: /* Right turn */
                        break;
                    default:
                        continue;
                }

                for (phase_id = 1; phase_id <= 32; ++phase_id)
                {
                    phase_inst = time_plan_inst.GetCPhaseObject(phase_id);
                    if (phase_inst == null)
                    {
                        continue;
                    }

                    // In the plan-wide scan, type 3 accepts only pedestrian phases and type 6
                    // accepts any phase.
                    if (lg_type <= 3 && phase_inst.mIsPedestrianPhase == false)
                    {
                        continue;
                    }

                    if (!time_plan_inst.PedPhaseConflict(phase_id, mNodeId, approach_id, lg_type > 3))
                    {
                        link_inst.mLinkPedestrianPhase = phase_id;
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Sets link to pedestrian phase map for link using virtual controller
        /// </summary>
        protected void SetVCPedestrianPhase(int approach_id)
        {
            // for virtual controller setting ped phase map eliminated, because it itself has ev_ped_call_data member
        }
        #endregion

        #region Private data and methods
        /// <summary>
        /// Returns pretimed traffic signals by given direction.
        /// </summary>
        /// <param name="approach_id"> Approach id
        /// <param name="direction"> LG direction
        /// <param name="duration"> ref duration in controller time value
        /// </param>
        /// <returns></returns>
        private SetOf<SIM_TrafficSignalEnum> GetPretimedTrafficSignal(int approach_id, DirectionEnum direction, ref int duration)
        {
            // Returns an empty set when the node has no controller, so no bulb lights for that
            // direction.
            SetOf<SIM_TrafficSignalEnum> result = new SetOf<SIM_TrafficSignalEnum>();
            if (mSignalController == null)
            {
                return result;
            }

            DirectionEnum lg_direction = direction;
            int phase_id, phase_duration = 0;
            bool gap_out = false;
            SIM_SignalIndicationEnum new_signal;
            SIM_SignalIndicationEnum current_signal;

            // The duration defaults to maxReactTime and changes only when a phase reports an
            // indication above green.
            duration = ProjectModel.ProjectParameters.maxReactTime;

            CoreApproach approach_inst = mCoreNode.GetApproach(approach_id);

            // try to find direction on approach
            DirectionEnum primary_direction = approach_inst.FindPrimeDirection();
            // Resolves the direction in steps: the requested lane group, then the approach's
            // primary direction, then NA when neither exists.
            if (approach_inst.lngrps[(int)direction] == null)
            {
                direction = primary_direction;
            }
            if (approach_inst.lngrps[(int)direction] == null) // default if nothing found
            {
                result.Add(SIM_TrafficSignalEnum.NA_TRAFFIC_SIGNAL);
                return result;
            }

            // A lane group with no lanes beyond the primary direction borrows the signal of the
            // nearest lower direction that has lanes, stopping at the primary. For example, a
            // zero-lane right-turn group with a through primary walks down from right turn and
            // takes the first lower group that has lanes, or the primary.
            if (approach_inst.lngrps[(int)direction].mLaneGroupLanesNumber == 0
            && direction > primary_direction)
            {
                for (DirectionEnum i = direction; i >= primary_direction; i--)
                {
                    if (i != direction
                    && approach_inst.lngrps[(int)i] != null)
                    {
                        if (approach_inst.lngrps[(int)i].mLaneGroupLanesNumber > 0 ||
                            i == primary_direction)
                        {
                            direction = i;
                            break;
                        }
                    }
                }
            }

            if (approach_inst.lngrps[(int)direction] == null)
            {
                result.Add(SIM_TrafficSignalEnum.NA_TRAFFIC_SIGNAL);
                return result;
            }

            // The permitted row is checked first and then rows down to zero. Each row adds one
            // mapped signal, so the result holds at most two members.
            for (SIM_ProtPermPhaseType protperm = SIM_ProtPermPhaseType.SIM_PERMITTED; protperm >= 0; --protperm)
            {
                gap_out = false;

                // Each row starts at green, and any phase indication with a higher enum value
                // replaces it.
                new_signal = SIM_SignalIndicationEnum.INDICATION_GREEN;
                for (int control_phase = 0; control_phase <= 3; ++control_phase)
                {
                    phase_id = approach_inst.lngrps[(int)direction].laneGroupScenario.mControlPhaseIds[
                        (int)protperm, control_phase];

                    if (phase_id > 0)
                    {
                        // Asks the controller for this phase's indication and time remaining.
                        // gap_out is overwritten by each call, so the yellow check below sees the
                        // value from the last phase queried in the row.
                        current_signal = mSignalController.GetIndicationForLights(phase_id, ref phase_duration, ref gap_out);

                        // A higher indication wins and its phase duration becomes the reported
                        // duration.
                        if (current_signal > new_signal)
                        {
                            new_signal = current_signal;
                            duration = phase_duration;
                        }

                        // When several phases show the same indication above green, the shortest
                        // remaining time is kept.
                        if (current_signal == new_signal
                        && current_signal > SIM_SignalIndicationEnum.INDICATION_GREEN)
                        {
                            duration = Math.Min(duration, phase_duration);
                        }
                    }
                    else
                    {
                        // A zero slot ends the row's list; a negative slot forces the row to red.
                        if (phase_id >= 0)
                        {
                            break;
                        }
                        else
                        {
                            new_signal = SIM_SignalIndicationEnum.INDICATION_RED;
                        }
                    }
                }

                // A yellow or blank-red that ends by gap-out is shown as red, and the duration
                // goes back to maxReactTime.
                if ((new_signal == SIM_SignalIndicationEnum.INDICATION_YELLOW || new_signal == SIM_SignalIndicationEnum.INDICATION_BLANK_RED)
                && gap_out)
                {
                    new_signal = SIM_SignalIndicationEnum.INDICATION_RED;
                    duration = ProjectModel.ProjectParameters.maxReactTime;
                }

                // lg_direction is the direction the caller asked for. When a lower direction was
                // used instead, row 1 of the mapping table is used rather than the row for
                // protperm.
                if (lg_direction > direction)
                {
                    result += GraphicsConstants.PRETIMED_TO_TRAFFIC_SIGNALS[1, (int)new_signal];
                }
                else
                {
                    result += GraphicsConstants.PRETIMED_TO_TRAFFIC_SIGNALS[(int)protperm, (int)new_signal];
                }
            }

            return result;
        }

        /// <summary>
        /// Lights signals of given signals box. Works with any controller type.
        /// </summary>
        /// <param name="link_id">id of link having link having signal box
        /// <param name="lane_id">index of lane having signal box. Links porkchop does not have id - it is fake, emulate '0' id
        /// <param name="time_plan">current time plan inst
        /// <param name="pc_signal_box">signals box of a porkchop which is created when link has right channel type porkchack
        /// <param name="arm_type">upstream or porkchop arm type
        /// </param>
        /// <returns></returns>
        private int LightSignalsBox(TLink link, int link_id, int lane_id, CoreTimePlan time_plan, ref SignalsBox pc_signal_box, SIM_SignalsArmType arm_type = SIM_SignalsArmType.SIM_STANDARD_SIGNALS_ARM)
        {
            // Returns the index reported by the box's lighting call, or 0 when the lane has no
            // box. Callers store it in each vehicle's mCurLaneDirIndStatus.
            int result = 0;
            SignalsBox current_signal_box = null;
            DirectionEnum[] directions = new DirectionEnum[7];
            byte[] channel_values = new byte[4] { 0, 0, 0, 0 };
            SetOf<SIM_TrafficSignalEnum> signal_bulb_abb, signal_bulb_sbb, signal_bulb_pbb;
            int duration = 0;

            // For the standard arm the porkchop output is set to null. For the porkchop arm it is
            // set only when a box exists; otherwise it keeps the caller's value.
            if (arm_type == SIM_SignalsArmType.SIM_STANDARD_SIGNALS_ARM)
            {
                // Assumes the arm for this link exists; LightNodeSignalsBoxes checks this before
                // calling.
                current_signal_box = mSignalsBoxesArms[link_id].mSignalsBoxes[lane_id];
                pc_signal_box = null;
            }
            else
            {
                current_signal_box = mPorkchopSignalsBoxesArms[link_id].mSignalsBoxes[lane_id];

                if (current_signal_box != null)
                {
                    pc_signal_box = current_signal_box;
                }
            }

            if (current_signal_box != null)
            {
                // Fills the box's bulb directions. Slots 1..3 are used below, one set per slot.
                current_signal_box.GetSignalsBoxDirections(ref directions);
                // A virtual controller lights bulbs from raw channel values of the head registered
                // in InitVirtualControllerSignalHeads.
                if (mSignalController is TVirtualController)
                {
                    ((TVirtualController)mSignalController).GetHeadChannelValues(current_signal_box.mVirtualControllerHeadId, ref channel_values);

                    result = current_signal_box.LightBulbsByChannels(link.mLinkNodeId,
                        link.mLinkApproachId,
                        link_id,
                        channel_values,
                        directions,
                        time_plan);
                }
                else  // Pre-timed or Actuated
                {
                    // For pretimed and actuated controllers, each nonzero bulb direction is turned
                    // into a signal set through GetPretimedTrafficSignal, and a zero direction
                    // gives an empty set. All three calls share the same duration variable.
                    if (directions[1] != 0)
                    {
                        signal_bulb_abb = GetPretimedTrafficSignal(link_id, directions[1], ref duration);
                    }
                    else
                    {
                        signal_bulb_abb = new SetOf<SIM_TrafficSignalEnum>();
                    }

                    if (directions[2] != 0)
                    {
                        signal_bulb_sbb = GetPretimedTrafficSignal(link_id, directions[2], ref duration);
                    }
                    else
                    {
                        signal_bulb_sbb = new SetOf<SIM_TrafficSignalEnum>();
                    }
                    if (directions[3] != 0)
                    {
                        signal_bulb_pbb = GetPretimedTrafficSignal(link_id, directions[3], ref duration);
                    }
                    else
                    {
                        signal_bulb_pbb = new SetOf<SIM_TrafficSignalEnum>();
                    }


                    result = current_signal_box.LightBulbsByIndication(link.mLinkNodeId,
                        link.mLinkApproachId,
                        link_id,
                        signal_bulb_abb,
                        signal_bulb_sbb,
                        signal_bulb_pbb,
                        directions,
                        time_plan);
                }

            }

            return result;
        }

        /// <summary>
        /// Returns true if link has right porkchop channel
        /// </summary>
        /// <param name="link_id"></param>
        /// <returns></returns>
        private bool LinkHasPorkchopSignal(int link_id)
        {
            // Missing links have no porkchop signal.
            TLink link_inst = mNodeLinks[link_id];

            if (link_inst == null)
            {
                return
                    false;
            }

            // A porkchop arm needs both a built outgoing right-turn island and a right channel
            // type equal to the signalized constant.
            if (link_inst.Geometry.BuiltOutgoingRTIsland &&
                link_inst.mLinkApproach.mRightChannelType == Convert.ToByte(SynchroStudioCore.Common.Constants.CommonConstants.RIGHT_CHANNEL_TYPE_SIGNALIZED))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Approve vehs for node.
        /// </summary>
        private void ApproveVehs()
        {
            // Each tick runs in three stages. First, vehicles already approved for a fresh yellow
            // are unapproved if they can still stop. Next, porkchop and right-turn-island vehicles
            // are handled. Finally, approval priorities are walked from sneak-left-on-red down to
            // right-turn-on-red, each over all approaches, approving pending vehicles whose signal
            // allows that priority and who pass the conflict check. The signal state table must
            // already be updated for this tick.
            CoreApproach approach_inst;
            int approach_id, proceed_time, jA;
            bool no_vehs_approved;
            SIM_PriorityEnum iAppPriority, priority;
            DirectionEnum direction;
            SetOf<DirectionEnum> SigDirs;
            double veh_distance;
            TLink LinkInst;
            // Filled by GetVehicleBehind; only index 1, the vehicle directly behind, is read.
            TVehicle[] pVCBV = new TVehicle[4];

            // Approve vehicles, that will be clear the drivers' assessment area when a yellow clearance interval ends
            for (approach_id = 1; approach_id <= 9; approach_id++)
            {
                // The yellow stage runs only for approaches that connect to an adjacent node.
                if (mCoreNode.GetAdjacentNodeId(approach_id) > 0)
                {
                    SigDirs = new SetOf<DirectionEnum>();
                    for (direction = DirectionEnum.LN_U_TURN; direction <= DirectionEnum.LN_RIGHT_TURN_2; direction++)
                    {
                        if (mNodeTrafficSignals[approach_id, (int)direction] == SIM_TrafficSignalEnum.PROT_YELLOW_TRAFFIC_SIGNAL
                        || mNodeTrafficSignals[approach_id, (int)direction] == SIM_TrafficSignalEnum.PERM_YELLOW_TRAFFIC_SIGNAL)
                        {
                            // A yellow counts only while its age lies within the driver reaction
                            // window [minYellowReact, maxYellowReact], both ends included.
                            if (mNodeSignalsDuration[approach_id, (int)direction] >= GraphicsConstants.gVehTypes.minYellowReact
                            && mNodeSignalsDuration[approach_id, (int)direction] <= GraphicsConstants.gVehTypes.maxYellowReact)
                            {
                                SigDirs.Include(direction);
                            }
                        }
                    }
                    if (SigDirs != new SetOf<DirectionEnum>())
                    {
                        LinkInst = GetLink(approach_id);
                        for (jA = 0; jA <= LinkInst.mApprovedVehList.Count - 1; jA++)
                        {
                            TVehInfo vehInfo = LinkInst.mApprovedVehList.GetListVehInfo(jA);
                            if (SigDirs.Contains(vehInfo.mVehDirection))
                            {
                                TVehicle vehicle = NetManagerHelper.gNetManager.GetNetworkVehicle(vehInfo.vehID);
                                veh_distance = vehicle.mDistToStopBar[vehInfo.mVehRouteStep];
                                // When the time plan's no-reaction-delay-on-yellow option is on,
                                // any approved vehicle in a yellow direction that can stop within
                                // its remaining distance is unapproved at once.
                                if (Convert.ToBoolean(((CoreSignal)mCoreNode).mSignalTimePlan.timePlanScenario.mNoReactionDelayOnYellow))
                                {
                                    if (vehicle.MinStopDist10(vehicle.mVehSpeed) <= veh_distance)
                                    {
                                        vehicle.UnApprove(vehInfo.mVehRouteStep);
                                    }
                                }
                                else if
                                (veh_distance >= ProjectModel.ProjectParameters.gYieldApproveDist10 ||
                                vehicle.mVehSpeed == 0)
                                {
                                    // Otherwise only vehicles at least the yield-approve distance
                                    // away, or stopped, are checked again. Each decides on the one
                                    // tick when the yellow's age equals its driver type's
                                    // yellowReact10. For example, with yellowReact10 of 12 the
                                    // check runs only at age 12, and the vehicle is unapproved if
                                    // its yellow stopping distance fits.
                                    if (GraphicsConstants.gVehTypes.mDriverTypes[vehicle.mDriverType].yellowReact10 == mNodeSignalsDuration[approach_id, (int)vehInfo.mVehDirection]
                                    && vehicle.getYellowStopDist10(vehicle.mVehSpeed) <= veh_distance)
                                    {
                                        vehicle.UnApprove(vehInfo.mVehRouteStep);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Porkchop and right-turn-island vehicles are handled before the priority walk, which
            // later skips vehicles heading to an island.
            ApproveVehsOnPorkchops();
            ManageVehiclesOnRTI();

            // Walks every priority value from sneak-left-on-red down to right-turn-on-red. Values
            // without a case below get an empty direction set and approve nothing.
            for (iAppPriority = SIM_PriorityEnum.SNEAK_LEFT_RED_PRIORITY; iAppPriority >= SIM_PriorityEnum.RTOR_PRIORITY; iAppPriority--)
            {
                for (approach_id = 1; approach_id <= 9; approach_id++)
                {
                    if (mNodeLinks[approach_id] != null)
                    {
                        approach_inst = mNodeLinks[approach_id].mLinkApproach;

                        // Approving list of direction should be approved
                        switch (iAppPriority)
                        {
                            // Sneak directions are U-turn to right turn (not right-turn-2) showing
                            // protected or permitted red for fewer than
                            // MAX_VEH_SNEAK_WAIT_RED_TICKS ticks.
                            case SIM_PriorityEnum.SNEAK_LEFT_RED_PRIORITY:
                                SigDirs = new SetOf<DirectionEnum>();
                                for (direction = DirectionEnum.LN_U_TURN; direction <= DirectionEnum.LN_RIGHT_TURN; direction++)
                                {
                                    if (approach_inst.lngrps[(int)direction] != null)
                                    {
                                        if
                                        (mNodeTrafficSignals[approach_id, (int)direction] == SIM_TrafficSignalEnum.PROT_RED_TRAFFIC_SIGNAL ||
                                            mNodeTrafficSignals[approach_id, (int)direction] == SIM_TrafficSignalEnum.PERM_RED_TRAFFIC_SIGNAL)
                                        {
                                            if (mNodeSignalsDuration[approach_id, (int)direction] < GraphicsConstants.MAX_VEH_SNEAK_WAIT_RED_TICKS)
                                            {
                                                SigDirs += direction;
                                            }
                                        }
                                    }
                                }
                                break;

                            // Main priority covers every existing direction showing protected or
                            // permitted green.
                            case SIM_PriorityEnum.MAIN_PRIORITY:
                                SigDirs = new SetOf<DirectionEnum>();
                                for (direction = DirectionEnum.LN_U_TURN; direction <= DirectionEnum.LN_RIGHT_TURN_2; direction++)
                                {
                                    if (approach_inst.lngrps[(int)direction] != null)
                                    {
                                        if
                                        (mNodeTrafficSignals[approach_id, (int)direction] == SIM_TrafficSignalEnum.PROT_GREEN_TRAFFIC_SIGNAL || mNodeTrafficSignals[approach_id, (int)direction] == SIM_TrafficSignalEnum.PERM_GREEN_TRAFFIC_SIGNAL)
                                        {
                                            SigDirs += direction;
                                        }
                                    }
                                }
                                break;

                            // Main-left takes directions not showing protected red. A permitted
                            // red is allowed only for the right turn, so yellows and other signals
                            // are also included.
                            case SIM_PriorityEnum.MAIN_LEFT_PRIORITY:
                                SigDirs = new SetOf<DirectionEnum>();
                                for (direction = DirectionEnum.LN_U_TURN; direction <= DirectionEnum.LN_RIGHT_TURN; direction++)
                                {
                                    if (approach_inst.lngrps[(int)direction] != null
                                    && mNodeTrafficSignals[approach_id, (int)direction] != SIM_TrafficSignalEnum.PROT_RED_TRAFFIC_SIGNAL)
                                    {
                                        if
                                            (mNodeTrafficSignals[approach_id, (int)direction] != SIM_TrafficSignalEnum.PERM_RED_TRAFFIC_SIGNAL ||
                                            direction == DirectionEnum.LN_RIGHT_TURN)
                                        {
                                            SigDirs += direction;
                                        }
                                    }
                                }
                                break;

                            // Right-turn-on-red covers lane groups that allow a turn on red and
                            // are not marked no-RTOR, while they show permitted red or stop.
                            case SIM_PriorityEnum.RTOR_PRIORITY:

                                SigDirs = new SetOf<DirectionEnum>();
                                for (direction = DirectionEnum.LN_U_TURN; direction <= DirectionEnum.LN_RIGHT_TURN_2; direction++)
                                {
                                    if (approach_inst.lngrps[(int)direction] != null)
                                    {
                                        if
                                            (approach_inst.lngrps[(int)direction].PossibleTurnOnRed() == true
                                            && approach_inst.lngrps[(int)direction].mNoRTOR == false)
                                        {
                                            if
                                                (mNodeTrafficSignals[approach_id, (int)direction] == SIM_TrafficSignalEnum.PERM_RED_TRAFFIC_SIGNAL ||
                                                mNodeTrafficSignals[approach_id, (int)direction] == SIM_TrafficSignalEnum.STOP_TRAFFIC_SIGNAL)
                                            {
                                                SigDirs += direction;
                                            }
                                        }
                                    }
                                }
                                break;



                            default:
                                SigDirs = new SetOf<DirectionEnum>();
                                break;
                        }

                        if (SigDirs != new SetOf<DirectionEnum>())
                        {
                            LinkInst = GetLink(approach_id);
                            for (jA = 0; jA <= LinkInst.mPendingVehList.Count - 1; jA++)
                            {
                                TVehInfo vehInfo = LinkInst.mPendingVehList.GetListVehInfo(jA);
                                TVehicle vehicle = NetManagerHelper.gNetManager.GetNetworkVehicle(vehInfo.vehID);

                                // Vehicles routed toward the right-turn island are skipped here.
                                if (!vehicle.InDirectionToRTI(vehInfo.mVehRouteStep))
                                {
                                    proceed_time = vehicle.mTimeToStopBar[vehInfo.mVehRouteStep];
                                    direction = vehicle.mVehRouteDirections[vehInfo.mVehRouteStep];
                                    // A vehicle is considered only if its direction at this route
                                    // step is a lane-group direction and belongs to the priority's
                                    // set.
                                    if (direction <= DirectionEnum.LN_RIGHT_TURN_2
                                    && SigDirs.Contains(direction))
                                    {
                                        // For every priority above right-turn-on-red, a green the
                                        // driver has not yet reacted to (age below greenReact10)
                                        // only records the priority and skips the vehicle. Each
                                        // continue in this loop, including those inside the switch
                                        // below, moves to the next pending vehicle.
                                        if (iAppPriority > SIM_PriorityEnum.RTOR_PRIORITY)
                                        {
                                            if (mNodeTrafficSignals[approach_id, (int)direction] == SIM_TrafficSignalEnum.PROT_GREEN_TRAFFIC_SIGNAL
                                            || mNodeTrafficSignals[approach_id, (int)direction] == SIM_TrafficSignalEnum.PERM_GREEN_TRAFFIC_SIGNAL)
                                            {
                                                if (mNodeSignalsDuration[approach_id, (int)direction] < GraphicsConstants.gVehTypes.mDriverTypes[vehicle.mDriverType].greenReact10)
                                                {
                                                    vehInfo.priority = iAppPriority;
                                                    continue;
                                                }
                                            }
                                        }

                                        // Reset before each conflict check; VehHasConflict reports
                                        // through this flag whether other vehicles have been
                                        // approved.
                                        no_vehs_approved = true;

                                        switch (iAppPriority)
                                        {
                                            // Main priority waits for the driver to react to
                                            // green, then checks conflicts with a fixed time
                                            // argument of 40.
                                            case SIM_PriorityEnum.MAIN_PRIORITY:

                                                if (mNodeSignalsDuration[approach_id, (int)direction]
                                                < GraphicsConstants.gVehTypes.mDriverTypes[vehicle.mDriverType].greenReact10)
                                                {
                                                    continue;
                                                }
                                                vehInfo.priority = iAppPriority;
                                                if (VehHasConflict
                                                (vehicle,
                                                vehInfo.mVehRouteStep,
                                                40,
                                                iAppPriority,
                                                false, true, ref no_vehs_approved))
                                                {
                                                    continue;
                                                }
                                                break;

                                            case SIM_PriorityEnum.MAIN_LEFT_PRIORITY:
                                            case SIM_PriorityEnum.SNEAK_LEFT_RED_PRIORITY:


                                                // A protected green is approved unless there is a
                                                // conflict within the vehicle's time to the stop bar
                                                // plus its left-turn gap.
                                                if (mNodeTrafficSignals[approach_id, (int)direction]
                                                == SIM_TrafficSignalEnum.PROT_GREEN_TRAFFIC_SIGNAL)
                                                {
                                                    if (mNodeSignalsDuration[approach_id, (int)direction]
                                                    < GraphicsConstants.gVehTypes.mDriverTypes[vehicle.mDriverType].greenReact10)
                                                    {
                                                        continue;
                                                    }
                                                    vehInfo.priority = iAppPriority;

                                                    if (!VehHasConflict
                                                    (vehicle,
                                                    vehInfo.mVehRouteStep,
                                                    proceed_time + GetGap(vehicle, eGapType.LEFT_GAP_TYPE, null),
                                                    iAppPriority,
                                                    false,
                                                    true,
                                                    ref no_vehs_approved))
                                                    {
                                                        break;
                                                    }

                                                    continue;
                                                }

                                                // Permitted green, or permitted red for the right
                                                // turn, takes the yield path.
                                                if (mNodeTrafficSignals[approach_id, (int)direction]
                                                == SIM_TrafficSignalEnum.PERM_GREEN_TRAFFIC_SIGNAL
                                                || (mNodeTrafficSignals[approach_id, (int)direction]
                                                == SIM_TrafficSignalEnum.PERM_RED_TRAFFIC_SIGNAL
                                                && direction == DirectionEnum.LN_RIGHT_TURN))
                                                {
                                                    if (mNodeSignalsDuration[approach_id, (int)direction]
                                                    < GraphicsConstants.gVehTypes.mDriverTypes[vehicle.mDriverType].greenReact10)
                                                    {
                                                        continue;
                                                    }

                                                    veh_distance = vehicle.mDistToStopBar[vehInfo.mVehRouteStep];
                                                    // The vehicle must be within the yield-approve
                                                    // distance. A right turn on permitted red also needs
                                                    // the vehicle's current lane indication, set in
                                                    // LightNodeSignalsBoxes, to be green.
                                                    if
                                                    (veh_distance > ProjectModel.ProjectParameters.gYieldApproveDist10
                                                    ||
                                                    ((mNodeTrafficSignals[approach_id, (int)direction] == SIM_TrafficSignalEnum.PERM_RED_TRAFFIC_SIGNAL)
                                                    && direction == DirectionEnum.LN_RIGHT_TURN
                                                    && vehicle.mCurLaneDirIndStatus != (int)SIM_SignalIndicationEnum.INDICATION_GREEN))
                                                    {
                                                        continue;
                                                    }

                                                    vehInfo.priority = iAppPriority;

                                                    // On conflict, the delayed flag is set or cleared
                                                    // from no_vehs_approved and the sneak counter is
                                                    // reset. For a vehicle at route step 1, the follower
                                                    // within yield distance is also marked delayed and
                                                    // given SECOND_VEH_SNEAK_WAIT_REDUCE, so both can
                                                    // sneak once the signal turns.
                                                    if (VehHasConflict(
                                                        vehicle,
                                                        vehInfo.mVehRouteStep,
                                                        proceed_time + GetGap(vehicle, eGapType.LEFT_GAP_TYPE, null),
                                                        iAppPriority,
                                                        false,
                                                        true,
                                                        ref no_vehs_approved))
                                                    {
                                                        if (no_vehs_approved)
                                                        {
                                                            vehicle.mVehFlags |= eVehFlags.VehFlag_WasDelayedAtYellowOrRed;
                                                        }
                                                        else
                                                        {
                                                            vehicle.mVehFlags &= ~eVehFlags.VehFlag_WasDelayedAtYellowOrRed;
                                                        }
                                                        vehicle.mSneakWaitRedTimeCounter = 0;
                                                        if (vehInfo.mVehRouteStep != 1)
                                                        {
                                                            continue;
                                                        }

                                                        LinkInst.GetVehicleBehind(vehicle.mVehLinkDistance, vehicle.mCurLaneId, 0, vehicle, ref pVCBV, false, true, false);

                                                        if (pVCBV[1] == null)
                                                        {
                                                            continue;
                                                        }

                                                        veh_distance = pVCBV[1].mDistToStopBar[1];
                                                        if (veh_distance > ProjectModel.ProjectParameters.gYieldApproveDist10)
                                                        {
                                                            continue;
                                                        }

                                                        pVCBV[1].mVehFlags |= eVehFlags.VehFlag_WasDelayedAtYellowOrRed;
                                                        pVCBV[1].mSneakWaitRedTimeCounter = GraphicsConstants.SECOND_VEH_SNEAK_WAIT_REDUCE;
                                                        continue;
                                                    }

                                                    // With no conflict, the delayed flag is cleared and
                                                    // the vehicle goes on to approval.
                                                    vehicle.mVehFlags &= ~eVehFlags.VehFlag_WasDelayedAtYellowOrRed;
                                                    break;
                                                }

                                                // Reached for other signals such as yellow or red.
                                                // Only vehicles marked as delayed at yellow or red
                                                // may sneak through.
                                                if ((vehicle.mVehFlags & eVehFlags.VehFlag_WasDelayedAtYellowOrRed) != eVehFlags.VehFlag_WasDelayedAtYellowOrRed)
                                                {
                                                    continue;
                                                }

                                                priority = SIM_PriorityEnum.MAIN_LEFT_PRIORITY;
                                                if (mNodeTrafficSignals[approach_id, (int)direction]
                                                == SIM_TrafficSignalEnum.PERM_RED_TRAFFIC_SIGNAL)
                                                {
                                                    // The sneak window on permitted red closes once the
                                                    // red's age reaches the driver's maximum sneak wait
                                                    // minus the vehicle's counter. For example, a
                                                    // maximum of 30 and a counter of 10 end the window
                                                    // after 20 ticks of red.
                                                    if (GraphicsConstants.DEFAULT_SNEAK_MAX_WAIT_TIME[vehicle.mDriverType] - vehicle.mSneakWaitRedTimeCounter
                                                    <= mNodeSignalsDuration[approach_id, (int)direction])
                                                    {
                                                        vehicle.mVehFlags &= ~eVehFlags.VehFlag_WasDelayedAtYellowOrRed;
                                                        continue;
                                                    }
                                                    priority = SIM_PriorityEnum.SNEAK_LEFT_RED_PRIORITY;
                                                }

                                                // vehInfo records the loop priority, while the
                                                // conflict check uses the priority chosen just
                                                // above.
                                                vehInfo.priority = iAppPriority;
                                                if
                                                    (VehHasConflict(vehicle, vehInfo.mVehRouteStep,
                                                    proceed_time + GetGap(vehicle, eGapType.LEFT_GAP_TYPE, null),
                                                    priority, false, true, ref no_vehs_approved))
                                                {
                                                    continue;
                                                }

                                                vehicle.mVehFlags &= ~eVehFlags.VehFlag_WasDelayedAtYellowOrRed;
                                                break;

                                            case SIM_PriorityEnum.RTOR_PRIORITY: // To Exit // Priority as Not Dangerous (For porkchops)

                                                veh_distance = vehicle.mDistToStopBar[vehInfo.mVehRouteStep];
                                                // A free lane group only needs the vehicle within
                                                // yield distance. Otherwise the vehicle must be
                                                // stopped and within the stop-approve distance.
                                                if (approach_inst.lngrps[(int)direction].IsFree())
                                                {
                                                    if (veh_distance > ProjectModel.ProjectParameters.gYieldApproveDist10)
                                                    {
                                                        continue;
                                                    }
                                                }
                                                else if (veh_distance > ProjectModel.ProjectParameters.gStopApproveDist10 ||
                                                         vehicle.mVehSpeed > 0)
                                                {
                                                    continue;
                                                }

                                                // A turn on a green signal is checked as main-left;
                                                // otherwise as right-turn-on-red, using the
                                                // right-turn gap.
                                                priority = SIM_PriorityEnum.RTOR_PRIORITY;
                                                if (mNodeTrafficSignals[approach_id, (int)direction] == SIM_TrafficSignalEnum.PROT_GREEN_TRAFFIC_SIGNAL
                                                || mNodeTrafficSignals[approach_id, (int)direction] == SIM_TrafficSignalEnum.PERM_GREEN_TRAFFIC_SIGNAL)
                                                {
                                                    priority = SIM_PriorityEnum.MAIN_LEFT_PRIORITY;
                                                }

                                                vehInfo.priority = priority;

                                                if (VehHasConflict(vehicle, vehInfo.mVehRouteStep,
                                                    proceed_time + GetGap(vehicle, eGapType.RIGHT_GAP_TYPE, null),
                                                    priority, false, true, ref no_vehs_approved))
                                                {
                                                    continue;
                                                }
                                                break;
                                            default:
                                                break;
                                        }

                                        // A successful approval records conditional approvals; a
                                        // refused one clears the vehicle's priority.
                                        if (vehicle.ApproveVeh(vehInfo.mVehRouteStep))
                                        {
                                            CondApprove();
                                        }
                                        else
                                        {
                                            vehInfo.priority = SIM_PriorityEnum.NONE_PRIORITY;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds line through point on link exit.
        /// </summary>
        /// <param name="link_id">link id of node to calculate arm line projection </param>
        /// <param name="arm_li">line of arm to return, arm_id is from 1 to 4 </param>
        private void FindLinkSignalArmProjection(int link_id, ref LineInfo arm_li)
        {
            // Places the start of a link's signal arm. It looks at the stop corners of every other
            // link, nudged by setBack and pulled onto right-turn-island arcs, projects them onto
            // this link's exit line, and keeps the candidate closest to the ideal point
            // targetAhead past the line end. The arm then runs across the line toward a point half
            // a lane width to the side.
            TLink link, other_link, minimal_ahead_link;
            LineInfo draft_li = new LineInfo();
            LineInfo ext_draft_li = new LineInfo();
            LineInfo center_to_projection = new LineInfo();
            StationInfo min_ahead_si = new StationInfo();
            // Sentinel meaning no candidate was accepted; the fallback below checks for it.
            double distMin = 99999999;
            int lengthMul = 1;
            PointInfo pt = new PointInfo(), ptMin = new PointInfo();

            link = mNodeLinks[link_id];

            if (link == null)
            {
                return;
            }

            link.Geometry.GetLinkDraftExitLine(ref draft_li);
            // The exit line is shifted sideways by half the right curb offset before any
            // projection.
            linecalc6Unit.OffsetLine(ref draft_li, link.Geometry.LinkExitRightCurbeOffset / 2);

            // Metric nets multiply setBack, minAhead and targetAhead by 3.
            if (ProjectModel.CurrentNet.mIsMetric)
            {
                lengthMul = 3;
            }

            // find link num with min ahead
            // perpendicular to direct line between projection line and signal arm point
            int other_link_id;
            for (other_link_id = 1; other_link_id <= 9; ++other_link_id)
            {
                if (other_link_id == link_id)
                {
                    continue;
                }

                other_link = mNodeLinks[other_link_id];
                if (other_link == null)
                {
                    continue;
                }

                other_link.Geometry.GetLinkDraftExitLine(ref ext_draft_li);

                // The other link's right stop corner is pushed outward by setBack along its exit
                // line.
                linecalc6Unit.PointToStationOffset(ext_draft_li, other_link.Geometry.StopR, ref min_ahead_si);
                min_ahead_si.offset = min_ahead_si.offset + GraphicsConstants.setBack * lengthMul;

                linecalc6Unit.StationOffsetToPoint(ext_draft_li, min_ahead_si, ref pt);
                // If the corner lies within the ring of the other link's outgoing right-turn
                // island (between its right and left curb radii), it is moved along the line
                // toward the island centre. It ends setBack inside the right curb radius, never
                // past the centre. For example, a distance of 500 from the centre, a right radius
                // of 300 and a setBack of 40 give station 240, which puts the point 260 from the
                // centre.
                if (other_link.Geometry.BuiltOutgoingRTIsland)
                {
                    center_to_projection.p1 = pt;
                    center_to_projection.p2 = other_link.Geometry.RTRadiusCenterPoint;
                    linecalc6Unit.CalcLineInfo(ref center_to_projection);
                    if (center_to_projection.length < other_link.Geometry.RTOutLeftCurbRadius &&
                    center_to_projection.length > other_link.Geometry.RTOutRightCurbRadius)
                    {
                        min_ahead_si.station = (center_to_projection.length - Math.Max(0, other_link.Geometry.RTOutRightCurbRadius - GraphicsConstants.setBack * lengthMul));
                        min_ahead_si.offset = 0;
                        linecalc6Unit.StationOffsetToPoint(center_to_projection, min_ahead_si, ref pt);
                    }
                }
                linecalc6Unit.PointToStationOffset(draft_li, pt, ref min_ahead_si);
                // A candidate must lie at least minAhead beyond the end of the exit line. It is
                // scored by its squared distance to the point targetAhead past the end. For
                // example, 150 ahead with a target of 120 and an offset of 40 scores 30²+40²=2500.
                if (min_ahead_si.station - draft_li.length >= GraphicsConstants.minAhead * lengthMul)
                {
                    double dist = Math.Pow(min_ahead_si.station - draft_li.length - GraphicsConstants.targetAhead * lengthMul, 2) + Math.Pow(min_ahead_si.offset, 2);
                    if (dist < distMin)
                    {
                        distMin = dist;
                        ptMin = pt;
                    }
                }

                // The left stop corner is pushed the other way by setBack, and the island test
                // uses the left neighbour of the other link.
                linecalc6Unit.PointToStationOffset(ext_draft_li, other_link.Geometry.StopL, ref min_ahead_si);
                min_ahead_si.offset = min_ahead_si.offset - GraphicsConstants.setBack * lengthMul;
                linecalc6Unit.StationOffsetToPoint(ext_draft_li, min_ahead_si, ref pt);

                minimal_ahead_link = mNodeLinks[mCoreNode.FindNeighborApproachId(other_link_id, SIM_LeftRightTypeEnum.SIM_LEFT)];
                if (minimal_ahead_link.Geometry.BuiltOutgoingRTIsland)
                {
                    center_to_projection.p1 = pt;
                    center_to_projection.p2 = minimal_ahead_link.Geometry.RTRadiusCenterPoint;
                    linecalc6Unit.CalcLineInfo(ref center_to_projection);
                    if (center_to_projection.length < minimal_ahead_link.Geometry.RTOutLeftCurbRadius &&
                    center_to_projection.length > minimal_ahead_link.Geometry.RTOutRightCurbRadius)
                    {
                        min_ahead_si.station = (center_to_projection.length - Math.Max(0, minimal_ahead_link.Geometry.RTOutRightCurbRadius - GraphicsConstants.setBack * lengthMul));
                        min_ahead_si.offset = 0;
                        linecalc6Unit.StationOffsetToPoint(center_to_projection, min_ahead_si, ref pt);
                    }
                }

                linecalc6Unit.PointToStationOffset(draft_li, pt, ref min_ahead_si);
                if (min_ahead_si.station - draft_li.length >= GraphicsConstants.minAhead * lengthMul)
                {
                    double dist = Math.Pow(min_ahead_si.station - draft_li.length - GraphicsConstants.targetAhead * lengthMul, 2) + Math.Pow(min_ahead_si.offset, 2);
                    if (dist < distMin)
                    {
                        distMin = dist;
                        ptMin = pt;
                    }
                }
            }

            // When no candidate qualified, the arm starts targetAhead beyond the line end at the
            // right curb offset.
            if (distMin == 99999999)
            {
                min_ahead_si.station = GraphicsConstants.targetAhead * lengthMul + draft_li.length;
                min_ahead_si.offset = link.Geometry.LinkExitRightCurbeOffset;
                linecalc6Unit.StationOffsetToPoint(draft_li, min_ahead_si, ref ptMin);
            }

            // p2 sits at the same station as p1 on the exit line. If p1's offset is in [0, half
            // lane) the offset flips to minus half a lane; if it is in (-half lane, 0) it flips to
            // plus half a lane; otherwise it is 0. Values are truncated to whole units.
            arm_li.p1 = ptMin;
            linecalc6Unit.PointToStationOffset(draft_li, ptMin, ref min_ahead_si);
            if (min_ahead_si.offset >= 0 && min_ahead_si.offset < (NetManagerHelper.gNetManager.mNetTerrainItemsSizes[(int)eNetTerrainItems.ntNodeLaneWidth] / 2))
            {
                min_ahead_si.offset = (int)(-NetManagerHelper.gNetManager.mNetTerrainItemsSizes[(int)eNetTerrainItems.ntNodeLaneWidth] / 2);
            }
            else if (min_ahead_si.offset < 0 && min_ahead_si.offset > -(NetManagerHelper.gNetManager.mNetTerrainItemsSizes[(int)eNetTerrainItems.ntNodeLaneWidth] / 2))
            {
                min_ahead_si.offset = (int)(NetManagerHelper.gNetManager.mNetTerrainItemsSizes[(int)eNetTerrainItems.ntNodeLaneWidth] / 2);
            }
            else
            {
                min_ahead_si.offset = 0;
            }
            linecalc6Unit.StationOffsetToPoint(draft_li, min_ahead_si, ref arm_li.p2);

            // Both ends take the node's elevation, so the arm is flat.
            arm_li.p1.z = this.Geometry.NodePoint.z;
            arm_li.p2.z = arm_li.p1.z;

            linecalc6Unit.CalcLineInfo(ref arm_li);
        }

        /// <summary>
        /// Returns direction bulb types for link. Used for creating top arm signals image.
        /// </summary>
        private void GetLinkDirectionsSignalBulbs(int link_id, SetOf<DirectionEnum> directions_set, ref bool[] bulb_types, ref DirectionEnum[] bulb_directions, ref bool no_RTOR)
        {
            // Clears every bulb slot from BALL to RIGHT, so missing links return all-false
            // outputs.
            no_RTOR = false;

            for (SIM_SignalBulbType bulb_type = SIM_SignalBulbType.BALL_BULB_TYPE; bulb_type <= SIM_SignalBulbType.RIGHT_BULB_TYPE; ++bulb_type)
            {
                bulb_types[(int)bulb_type] = false;
                bulb_directions[(int)bulb_type] = DirectionEnum.LN_NONE;
            }

            TLink link = mNodeLinks[link_id];
            if (link == null)
            {
                return;
            }

            CoreApproach approach = link.mLinkApproach;

            DirectionEnum direction_to_check = DirectionEnum.LN_NONE;
            CoreLaneGroup lane_group;

            //Right
            direction_to_check = DirectionEnum.LN_RIGHT_TURN_2;
            // Right-turn-2 with a protected phase gets a right arrow.
            if (directions_set.Contains(direction_to_check))
            {
                lane_group = approach.lngrps[(int)direction_to_check];
                if (lane_group.PhaseId(SIM_ProtPermPhaseType.SIM_PROTECTED, 0) != 0)
                {
                    bulb_types[(int)SIM_SignalBulbType.RIGHT_BULB_TYPE] = true;
                    bulb_directions[(int)SIM_SignalBulbType.RIGHT_BULB_TYPE] = direction_to_check;
                }
            }

            // The first direction in the set from right turn down to through gets a ball if it has
            // a protected phase. If its turn type is protected right, a right arrow for
            // right-turn-2 is added too.
            direction_to_check = DirectionEnum.LN_RIGHT_TURN;
            for (; direction_to_check >= DirectionEnum.LN_THRU; direction_to_check--)
            {
                if (directions_set.Contains(direction_to_check))
                {
                    lane_group = approach.lngrps[(int)direction_to_check];
                    if (lane_group.PhaseId(SIM_ProtPermPhaseType.SIM_PROTECTED, 0) == 0)
                    {
                        break;
                    }
                    bulb_types[(int)SIM_SignalBulbType.BALL_BULB_TYPE] = true;
                    bulb_directions[(int)SIM_SignalBulbType.BALL_BULB_TYPE] = direction_to_check;

                    if (((CoreSignal)mCoreNode).GetLaneGroupTurnType(link_id, direction_to_check) != SIM_TurnTypeEnum.R_PROT_TURN_TYPE)
                    {
                        break;
                    }

                    bulb_types[(int)SIM_SignalBulbType.RIGHT_BULB_TYPE] = true;
                    bulb_directions[(int)SIM_SignalBulbType.RIGHT_BULB_TYPE] = DirectionEnum.LN_RIGHT_TURN_2;
                    break;
                }
            }

            //Then Left
            direction_to_check = DirectionEnum.LN_U_TURN;
            // The first left-side direction in the set from U-turn upward gets a left arrow if it
            // has a protected phase.
            for (; direction_to_check <= DirectionEnum.LN_LEFT_TURN; direction_to_check++)
            {
                if (directions_set.Contains(direction_to_check))
                {
                    lane_group = approach.lngrps[(int)direction_to_check];
                    if (lane_group.PhaseId(SIM_ProtPermPhaseType.SIM_PROTECTED, 0) == 0)
                    {
                        break;
                    }
                    bulb_types[(int)SIM_SignalBulbType.LEFT_BULB_TYPE] = true;
                    bulb_directions[(int)SIM_SignalBulbType.LEFT_BULB_TYPE] = direction_to_check;
                    break;
                }
            }

            // The first direction in the set from left turn down to U-turn with a permitted phase
            // gets a flashing-yellow left arrow when its turn type says so, and a permitted left
            // otherwise.
            direction_to_check = DirectionEnum.LN_LEFT_TURN;
            for (; direction_to_check >= DirectionEnum.LN_U_TURN; direction_to_check--)
            {
                if (directions_set.Contains(direction_to_check))
                {
                    lane_group = approach.lngrps[(int)direction_to_check];
                    if (lane_group.PhaseId(SIM_ProtPermPhaseType.SIM_PERMITTED, 0) == 0)
                    {
                        break;
                    }

                    if (((CoreSignal)mCoreNode).GetLaneGroupTurnType
                    (link_id, direction_to_check) == SIM_TurnTypeEnum.L_FLASH_YELLOW_ARROW_TURN_TYPE)
                    {
                        bulb_types[(int)SIM_SignalBulbType.FYA_LEFT_BULB_TYPE] = true;
                        bulb_directions[(int)SIM_SignalBulbType.FYA_LEFT_BULB_TYPE] = direction_to_check;
                        break;
                    }

                    bulb_types[(int)SIM_SignalBulbType.PERM_LEFT_BULB_TYPE] = true;
                    bulb_directions[(int)SIM_SignalBulbType.PERM_LEFT_BULB_TYPE] = direction_to_check;
                    break;
                }
            }

            //Then Receiving

            direction_to_check = DirectionEnum.LN_RIGHT_TURN;
            // The first direction in the set from right turn to right-turn-2 sets no_RTOR from its
            // lane group. A non-phaseable group gets a permitted right bulb. Otherwise, with a
            // permitted phase, it gets a flashing-yellow right or a permitted right.
            for (; direction_to_check <= DirectionEnum.LN_RIGHT_TURN_2; direction_to_check++)
            {
                if (directions_set.Contains(direction_to_check))
                {
                    lane_group = approach.lngrps[(int)direction_to_check];
                    if (lane_group.mNoRTOR)
                    {
                        no_RTOR = true;
                    }

                    if (!approach.IsPhaseable(direction_to_check))
                    {
                        bulb_types[(int)SIM_SignalBulbType.PERM_RIGHT_BULB_TYPE] = true;
                        bulb_directions[(int)SIM_SignalBulbType.PERM_RIGHT_BULB_TYPE] = direction_to_check;
                        return;
                    }

                    if (lane_group.PhaseId(SIM_ProtPermPhaseType.SIM_PERMITTED, 0) == 0)
                    {
                        break;
                    }

                    if (((CoreSignal)mCoreNode).GetLaneGroupTurnType
                    (link_id, direction_to_check) == SIM_TurnTypeEnum.R_FLASH_YELLOW_ARROW_TURN_TYPE)
                    {
                        bulb_types[(int)SIM_SignalBulbType.FYA_RIGHT_BULB_TYPE] = true;
                        bulb_directions[(int)SIM_SignalBulbType.FYA_RIGHT_BULB_TYPE] = direction_to_check;
                        return;
                    }

                    bulb_types[(int)SIM_SignalBulbType.PERM_RIGHT_BULB_TYPE] = true;
                    bulb_directions[(int)SIM_SignalBulbType.PERM_RIGHT_BULB_TYPE] = direction_to_check;
                    return;
                }
            }
        }

        /// <summary>
        /// Inits array of node traffic signals and their durations.
        /// </summary>
        private void InitVehTrafficSignals()
        {
            // Every link 1..9 and direction starts as NA with an age of 0.
            for (int link_id = 1; link_id <= 9; ++link_id)
            {
                for (DirectionEnum direction = DirectionEnum.LN_U_TURN; direction <= DirectionEnum.LN_RIGHT_TURN_2; ++direction)
                {
                    mNodeTrafficSignals[link_id, (int)direction] = SIM_TrafficSignalEnum.NA_TRAFFIC_SIGNAL;
                    mNodeSignalsDuration[link_id, (int)direction] = 0;
                }
            }
        }

        /// <summary>
        /// Changes array of traffic signal color if signals boxes duration changes. And increment signals duration.
        /// </summary>
        private void UpdateVehTrafficSignals(bool to_increment_time = false)
        {
            // direction_mask is reset for each link, so the first box carrying a direction decides
            // that direction's signal. Boxes are checked standard arm first, lanes in ascending
            // order, then the porkchop arm.
            TLink link;
            SignalsBoxesArm arm;
            SignalsBox signal;
            DirectionEnum direction;
            SIM_TrafficSignalEnum old_signal;
            int lane_id;
            DirectionEnum[] directions = new DirectionEnum[7];
            bool[] direction_mask = new bool[7];

            for (int link_id = 1; link_id <= 9; ++link_id)
            {
                link = mNodeLinks[link_id];
                if (link != null)
                {
                    for (direction = DirectionEnum.LN_U_TURN; direction <= DirectionEnum.LN_RIGHT_TURN_2; ++direction)
                    {
                        direction_mask[(int)direction] = false;
                    }

                    for (int i = 1; i <= 2; ++i)
                    {
                        if (i == 1)
                        {
                            if (mSignalsBoxesArms[link_id] != null)
                            {
                                arm = mSignalsBoxesArms[link_id];
                            }
                            else
                            {
                                arm = null;
                            }
                        }
                        else
                        {
                            if (mPorkchopSignalsBoxesArms[link_id] != null)
                            {
                                arm = mPorkchopSignalsBoxesArms[link_id];
                            }
                            else
                            {
                                arm = null;
                            }
                        }

                        if (arm != null)
                        {
                            // Boxes are read for lanes 0 up to the link's exit lane count minus
                            // one.
                            for (lane_id = 0; lane_id <= link.Geometry.LinkLanesNumberAtExit - 1; ++lane_id)
                            {
                                signal = arm.mSignalsBoxes[lane_id];
                                if (signal != null)
                                {
                                    signal.GetSignalsBoxDirections(ref directions);

                                    // Reads bulb slots 1..6; a zero direction is skipped.
                                    for (int bulb_id = 1; bulb_id <= 6; ++bulb_id)
                                    {
                                        direction = directions[bulb_id];

                                        if (direction > 0 && !direction_mask[(int)direction])
                                        {
                                            direction_mask[(int)direction] = true;

                                            old_signal = mNodeTrafficSignals[link_id, (int)direction];

                                            mNodeTrafficSignals[link_id, (int)direction] = signal.GetTrafficSignal(direction);

                                            // An unchanged signal gains one tick when
                                            // incrementing; anything else resets to 0. For
                                            // example, green held for 5 ticks reads 5, and a
                                            // switch to yellow resets it to 0. When
                                            // to_increment_time is false the age is always 0.
                                            if (mNodeTrafficSignals[link_id, (int)direction] == old_signal && to_increment_time == true)
                                            {
                                                ++mNodeSignalsDuration[link_id, (int)direction];
                                            }
                                            else
                                            {
                                                mNodeSignalsDuration[link_id, (int)direction] = 0;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets detector number for actuated controller
        /// </summary>
        public void UpdateNodeDetectors()
        {
            int pedPhaseId;

            TLink LinkInst;

            // Casts directly, so this is meant for nodes whose controller is actuated.
            TActuatedController ActuatedController = (TActuatedController)mSignalController;

            for (int i = 1; i <= 9; i++)
            {
                LinkInst = mNodeLinks[i];
                if (LinkInst != null)
                {
                    // Any remaining pedestrian life in row 2 places a pedestrian call on the
                    // link's phase, but only when that actuated phase is a pedestrian phase.
                    if (LinkInst.mPedestrianRemainLife[2, 0] > 0 || LinkInst.mPedestrianRemainLife[2, 1] > 0)
                    {
                        pedPhaseId = LinkInst.mLinkPedestrianPhase;
                        if (pedPhaseId > 0 && ActuatedController.mActPhases[pedPhaseId].bPedPhase)
                            ActuatedController.PedCall(pedPhaseId);
                    }

                    // Every existing link updates its detectors, whether or not a pedestrian call
                    // was made.
                    LinkInst.UpdateLinkDetectors();


                }
            }
        }
        #endregion

        #region Methods used by SimTraffic
        /// <summary>
        /// Returns true if pedestrians of given link have walk signal.
        /// </summary>
        public override bool LinkPedestrianWalkSignal(int link_id)
        {
            byte channel_value = 0;
            // For a virtual controller, walk means the crosswalk channel has its green bit set. A
            // failed channel lookup returns false.
            if (mSignalController is TVirtualController)
            {
                if (((TVirtualController)mSignalController).GetCrosswalkChannelValue(link_id, ref channel_value))
                {
                    return (channel_value & GrapHelpUnitUnit.CH_BIT_GREEN) != 0;
                }
            }
            else
            {
                // Other controllers decide by the link's assigned pedestrian phase.
                return mSignalController.ControllerPedestrianWalkSignal(mNodeLinks[link_id].mLinkPedestrianPhase);
            }
            return false;
        }

        /// <summary>
        /// Returns true if point lies on signal arm of given link.
        /// </summary>
        public bool PointOnSignal(int link_id, PointInfo pt)
        {
            TLink link_inst;
            StationInfo lane_si = new StationInfo();
            StationInfo pt_si = new StationInfo();
            LineInfo arm_line = new LineInfo();
            LineInfo lane_line = new LineInfo();

            link_inst = mNodeLinks[link_id];
            if (link_inst == null)
            {
                return false;
            }

            // Links with no exit lanes have no arm to hit.
            if (link_inst.Geometry.LinkLanesNumberAtExit == 0)
            {
                return false;
            }

            // The point is expressed as station and offset along the arm line from
            // FindLinkSignalArmProjection.
            FindLinkSignalArmProjection(link_id, ref arm_line);
            linecalc6Unit.PointToStationOffset(arm_line, pt, ref pt_si);

            // The accepted side band runs from four lane widths on the negative side to two on the
            // positive side.
            if (pt_si.offset > NetManagerHelper.gNetManager.mNetTerrainItemsSizes[(int)eNetTerrainItems.ntNodeLaneWidth] * 2
            || pt_si.offset < -NetManagerHelper.gNetManager.mNetTerrainItemsSizes[(int)eNetTerrainItems.ntNodeLaneWidth] * 4)
            {
                return false;
            }

            link_inst.Geometry.GetLaneExitLine(0, ref lane_line);
            linecalc6Unit.PointToStationOffset(arm_line, lane_line.p2, ref lane_si);
            // The point must not lie more than two lane widths beyond the first lane's exit end,
            // nor before the last lane's exit end. Each bound applies only when the station has
            // the matching sign.
            if (pt_si.station > lane_si.station + NetManagerHelper.gNetManager.mNetTerrainItemsSizes[(int)eNetTerrainItems.ntNodeLaneWidth] * 2
            && pt_si.station > 0)
            {
                return false;
            }

            link_inst.Geometry.GetLaneExitLine(link_inst.Geometry.LinkLanesNumberAtExit - 1, ref lane_line);
            linecalc6Unit.PointToStationOffset(arm_line, lane_line.p2, ref lane_si);
            if (pt_si.station < lane_si.station - NetManagerHelper.gNetManager.mNetTerrainItemsSizes[(int)eNetTerrainItems.ntNodeLaneWidth] * 2
            && pt_si.station < 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true if point lies inside node radius, otherwise checks base objects.
        /// </summary>
        public override bool PtOnSomething(ref PointInfo pi, ref eObType obType, ref int id)
        {
            bool result;
            LineInfo node_to_point = new LineInfo();
            node_to_point.p1 = Geometry.NodePoint;
            node_to_point.p2 = pi;
            linecalc6Unit.CalcLineInfo(ref node_to_point);

            // A point within ten times the net's intersection radius hits this node as a signal
            // object; otherwise the base hit test decides.
            if (node_to_point.length <= ProjectModel.CurrentNet.mInrtersectionRadius * 10)
            {
                result = true;
                obType = eObType.otSig;
                id = mNodeId;
            }
            else
            {
                result = base.PtOnSomething(ref pi, ref obType, ref id);
            }
            return result;
        }

        /// <summary>
        /// Return true, if the signal is working and the Queue Estimator detected the beginning of the yellow signal.
        /// </summary>
        public bool VehNoticesGreen(TVehicle veh, int approach_id, DirectionEnum direction)
        {
            bool result = false;
            if (mNodeTrafficSignals[approach_id, (int)direction] == SIM_TrafficSignalEnum.PROT_GREEN_TRAFFIC_SIGNAL || mNodeTrafficSignals[approach_id, (int)direction] == SIM_TrafficSignalEnum.PERM_GREEN_TRAFFIC_SIGNAL)
            {
                result = true;
            }
            // Green counts only once its age reaches the driver's greenReact10, so a fresh green
            // reads false.
            if (mNodeSignalsDuration[approach_id, (int)direction] < GraphicsConstants.gVehTypes.mDriverTypes[veh.mDriverType].greenReact10)
            {
                result = false;
            }
            return result;
        }

        // Init
        /// <summary>
        /// Add elevation
        /// </summary>
        public override void AddElevation()
        {
            base.AddElevation();

            // Registers the elevation of the signal arm tops, node elevation plus gArmHeight
            // scaled by the net's adjust factor.
            NetManagerHelper.gNetManager.mElevationsList.AddIfNew((int)(mCoreNode.geometry.NodeElevation + gArmHeight * NetManagerHelper.gNetManager.adjust));
        }


        // Run
        /// <summary>
        /// Average runs.
        /// </summary>
        public override void averageRuns(int run)
        {
            // Only the first node of a shared controller averages it, so runs are averaged once.
            if (mSignalController.mSignalControllerNodeIds[0] == mNodeId)
            {
                mSignalController.AverageRuns(run);
            }
            base.averageRuns(run);
        }
        /// <summary>
        /// Begin interval
        /// </summary>
        public override void BeginInterval(bool bClear)
        {
            // The controller's interval starts once, from its first node.
            if (mSignalController.mSignalControllerNodeIds[0] == mNodeId)
            {
                mSignalController.BeginInterval(bClear);
            }
        }
        /// <summary>
        /// Draw node signals arms
        /// </summary>
        public void DrawNodeSignalsArms(Scene img)
        {
            TLink LinkInst;
            // Links whose approach is flagged hidden have no arms drawn; the same filter applies
            // to both bulb-drawing methods below.
            for (int iLink = 1; iLink <= 9; ++iLink)
            {
                LinkInst = mNodeLinks[iLink];
                if (LinkInst != null)
                {
                    if (!LinkInst.mLinkApproach.GetApproachFlag(SynchroStudioCore.Common.SupportClasses.SIM_ApproachFlagEnum.AF_HIDE_LINK))
                    {
                        if (mSignalsBoxesArms[iLink] != null)
                        {
                            mSignalsBoxesArms[iLink].DrawSignalsBoxesArm(img);
                        }
                        if (mPorkchopSignalsBoxesArms[iLink] != null)
                        {
                            mPorkchopSignalsBoxesArms[iLink].DrawSignalsBoxesArm(img);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Draw node signals bulbs.
        /// </summary>
        public void DrawNodeSignalsBoxesBulbs(Scene img)
        {
            TLink LinkInst;
            for (int iLink = 1; iLink <= 9; ++iLink)
            {
                LinkInst = mNodeLinks[iLink];
                if (LinkInst != null)
                {
                    if (!LinkInst.mLinkApproach.GetApproachFlag(SynchroStudioCore.Common.SupportClasses.SIM_ApproachFlagEnum.AF_HIDE_LINK))
                    {
                        if (mSignalsBoxesArms[iLink] != null)
                        {
                            mSignalsBoxesArms[iLink].DrawSignalsBoxesBulbs(LinkInst.mLinkNodeId, LinkInst.mLinkApproachId, iLink, img);
                        }
                        if (mPorkchopSignalsBoxesArms[iLink] != null)
                        {
                            mPorkchopSignalsBoxesArms[iLink].DrawSignalsBoxesBulbs(LinkInst.mLinkNodeId, LinkInst.mLinkApproachId, iLink, img);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draw dynamic image for node signals boxes bulbs.
        /// </summary>
        public void DrawNodeSignalsBoxesBulbsDynamic(SimCanvas img)
        {
            TLink LinkInst;
            for (int iLink = 1; iLink <= 9; ++iLink)
            {
                LinkInst = mNodeLinks[iLink];
                if (LinkInst != null)
                {
                    if (!LinkInst.mLinkApproach.GetApproachFlag(SynchroStudioCore.Common.SupportClasses.SIM_ApproachFlagEnum.AF_HIDE_LINK))
                    {
                        if (mSignalsBoxesArms[iLink] != null)
                        {
                            mSignalsBoxesArms[iLink].DrawSignalsBoxesBulbsDynamic(LinkInst.mLinkNodeId, LinkInst.mLinkApproachId, iLink, img);
                        }
                        if (mPorkchopSignalsBoxesArms[iLink] != null)
                        {
                            mPorkchopSignalsBoxesArms[iLink].DrawSignalsBoxesBulbsDynamic(LinkInst.mLinkNodeId, LinkInst.mLinkApproachId, iLink, img);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// End interval
        /// </summary>
        public override void EndInterval()
        {
            // The controller's interval ends once, from its first node.
            if (mSignalController.mSignalControllerNodeIds[0] == mNodeId)
            {
                mSignalController.EndInterval();
            }
        }
        /// <summary>
        /// Get sig stat
        /// </summary>
        public virtual void GetSigStat(ref TActStat ss)
        {
            // No first-node check here: every node asks the shared controller for its own
            // statistics by node id.
            mSignalController.GetSigStat(ref ss, mNodeId);
        }
        /// <summary>
        /// Increment node time
        /// </summary>
        public override void IncrementNodeTime()
        {
            // Only the first node advances a shared controller, so it moves once per tick.
            // Lighting, state update with ageing, clearing conditional approvals and vehicle
            // approval must follow in this order.
            if (mSignalController.mSignalControllerNodeIds[0] == mNodeId)
            {
                mSignalController.IncrementControllerTime();
            }
            LightNodeSignalsBoxes();
            UpdateVehTrafficSignals(true);
            mIntersectionCondApproveDirections.ClearCondApproveDirections();
            ApproveVehs();
        }
        /// <summary>
        /// Light node signals boxes
        /// </summary>
        public void LightNodeSignalsBoxes()
        {
            TLink link_inst;
            int signal_index;
            SignalsBox current_sbox = null, current_pc_sbox;
            // A null time plan is passed straight through to the box lighting calls.
            CoreTimePlan time_plan_inst = mCoreNode.GetTimePlan();
            DirectionEnum[] directions = new DirectionEnum[7];
            byte[] channel_values = new byte[4];
            TSignalController signal_controller;
            TVehicle pVeh;

            for (int link_id = 1; link_id <= 9; link_id++)
            {
                link_inst = mNodeLinks[link_id];
                if (link_inst != null)
                {
                    // upstream part
                    if (mSignalsBoxesArms[link_id] != null)
                    {
                        // Each lane's box is lit once, then the link's sorted vehicle list is
                        // scanned for vehicles in that lane.
                        for (int lane_id = 0; lane_id <= link_inst.Geometry.LinkLanesNumberAtExit - 1; ++lane_id)
                        {
                            pVeh = link_inst.FirstSortedVeh();
                            signal_index = LightSignalsBox(link_inst, link_id, lane_id, time_plan_inst, ref current_sbox, SIM_SignalsArmType.SIM_STANDARD_SIGNALS_ARM);
                            while (pVeh != null)
                            {
                                if (pVeh.mCurLaneId == lane_id)
                                {
                                    // Vehicles not on the right-turn island take the index of this
                                    // lane's standard box.
                                    if (!pVeh.VehOnRTI(pVeh.mVehLinkDistance))
                                    {
                                        pVeh.mCurLaneDirIndStatus = signal_index;
                                    }
                                    else
                                    {
                                        if (mSignalController is TVirtualController)
                                        {
                                            // Find prev controller and signal box 
                                            if (pVeh.mDistToStopBar[1] > 0) // if veh is not on porkchop
                                            {
                                                // With a virtual controller, an island vehicle not
                                                // yet on the porkchop takes its indication from the
                                                // previous node's porkchop box for this lane, lit
                                                // through that node's controller. Otherwise it falls
                                                // back to this lane's index.
                                                if (NetManagerHelper.gNetManager.mNodes[pVeh.mLastNodeId] != null &&
                                                NetManagerHelper.gNetManager.mNodes[pVeh.mLastNodeId] is TSignalized &&
                                                ((TSignalized)NetManagerHelper.gNetManager.mNodes[pVeh.mLastNodeId]).mPorkchopSignalsBoxesArms[pVeh.mLastLinkId] != null)
                                                {
                                                    signal_controller = ((TSignalized)NetManagerHelper.gNetManager.mNodes[pVeh.mLastNodeId]).mSignalController;
                                                    current_pc_sbox = ((TSignalized)NetManagerHelper.gNetManager.mNodes[pVeh.mLastNodeId]).mPorkchopSignalsBoxesArms[pVeh.mLastLinkId].mSignalsBoxes[lane_id];
                                                    if (current_pc_sbox != null)
                                                    {
                                                        current_pc_sbox.GetSignalsBoxDirections(ref directions);
                                                        ((TVirtualController)signal_controller).GetHeadChannelValues(current_pc_sbox.mVirtualControllerHeadId, ref channel_values);
                                                        pVeh.mCurLaneDirIndStatus = current_pc_sbox.LightBulbsByChannels(link_inst.mLinkNodeId,
                                                            link_inst.mLinkApproachId,
                                                            link_id,
                                                            channel_values,
                                                            directions,
                                                            time_plan_inst);
                                                    }
                                                }
                                                else
                                                {
                                                    pVeh.mCurLaneDirIndStatus = signal_index;
                                                }
                                            }
                                            else
                                            {
                                                pVeh.mCurLaneDirIndStatus = signal_index;
                                            }
                                        }
                                        else
                                        {
                                            pVeh.mCurLaneDirIndStatus = signal_index;
                                        }

                                    }
                                }
                                // Walks the list through mNextVeh until null.
                                pVeh = pVeh.mNextVeh;
                            }
                        }
                    }

                    // porkchop part
                    if (mPorkchopSignalsBoxesArms[link_id] != null)
                    {
                        for (int lane_id = 0; lane_id <= link_inst.Geometry.LinkLanesNumberAtExit - 1; ++lane_id)
                        {
                            pVeh = link_inst.FirstSortedVeh();
                            // The porkchop box is lit per lane. Vehicles in that lane record it as
                            // their last porkchop box and take its index.
                            signal_index = LightSignalsBox(link_inst, link_id, lane_id, time_plan_inst, ref current_sbox, SIM_SignalsArmType.SIM_PORKCHOP_SIGNALS_ARM);
                            while (pVeh != null)
                            {
                                if (pVeh.mCurLaneId == lane_id)
                                {
                                    pVeh.mLastPCSignalBox = current_sbox;
                                    pVeh.mCurLaneDirIndStatus = signal_index;
                                }
                                pVeh = pVeh.mNextVeh;
                            }
                        }
                    }
                }
            }
        }

        // Files
        /// <summary>
        /// Read network history record.
        /// </summary>
        public override void ReadNodeHistoryRecord(SynchroStudioCore.Common.SupportClasses.SIM_HistoryRecordType tag, byte[] rawData, int ptr)
        {
            // Every node passes the record to its controller, shared or not, before the base reads
            // it.
            mSignalController.ReadControllerHistoryRecord(tag, rawData, ptr);
            base.ReadNodeHistoryRecord(tag, rawData, ptr);
        }
        /// <summary>
        /// Read stats
        /// </summary>
        public override void ReadStats(FileStream bf, int run)
        {
            // Only the first node reads controller statistics, keeping a shared controller's
            // stream position in step.
            if (mSignalController.mSignalControllerNodeIds[0] == mNodeId)
            {
                mSignalController.ReadStats(bf, run);
            }
            base.ReadStats(bf, run);
        }

        /// <summary>
        /// Sets signal controller time : new day or just time
        /// </summary>
        public override void SetNodeTime(int t)
        {
            // Only the first node sets the controller time.
            if (mSignalController.mSignalControllerNodeIds[0] == mNodeId)
            {
                mSignalController.SetControllerTime(t);
            }

            // The signal table is reset, then the boxes are lit and the table filled without
            // ageing, so every age starts at 0.
            InitVehTrafficSignals();
            LightNodeSignalsBoxes();
            UpdateVehTrafficSignals();
        }
        /// <summary>
        /// Update node
        /// </summary>
        public override void UpdateNode()
        {
            int tmpPermNum = 0;
            int tmpProtNum = 0;
            // The base update runs before the controller is chosen; detectors and overlaps are set
            // only after a controller exists.
            base.UpdateNode();

            CoreTimePlan time_plan_inst_1 = ((CoreSignal)mCoreNode).GetTimePlan();

            // The first node of the time plan frees any old controller and builds a new one from
            // the plan's control type. Other nodes reuse that node's instance, so the first node
            // must be updated before the others.
            if (time_plan_inst_1.FNodeIDs[0] == mNodeId)
            {
                if (mSignalController != null)
                {
                    DelphiFunctions.FreeAndNil(ref mSignalController);
                }
                mSignalController = null;

                if (time_plan_inst_1.timePlanScenario.mTimePlanControlType == ControlTypeEnum.PRETIMED_CONTROLLER_TYPE)
                {
                    mSignalController = new SynchroStudio.Synchro.TPretimedController(mCoreNode);
                }
                else if (time_plan_inst_1.timePlanScenario.mTimePlanControlType == ControlTypeEnum.NTCIP_CONTROLLER_TYPE)
                {
                    mSignalController = new TVirtualController(mCoreNode);

                    // Heads are registered before the virtual controller file is read, and only
                    // boxes already built at this point get heads.
                    InitVirtualControllerSignalHeads(mNodeId);

                    ((TVirtualController)mSignalController).ReadVirtualController(ProjectModel.CurrentProject.FileName);
                }
                else if (time_plan_inst_1.timePlanScenario.mTimePlanControlType == ControlTypeEnum.ACTUATED_CONTROLLER_TYPE)
                {
                    // A positive CI record id selects the CI actuated variant and fills the
                    // protected and permitted counts passed to it.
                    int cidRecId = NetManagerHelper.gNetManager.NodeCIRecordId(mCoreNode.mNodeId, ref tmpProtNum, ref tmpPermNum);

                    if (cidRecId > 0)
                    {
                        mSignalController = new TActuatedCI(mCoreNode, cidRecId, tmpProtNum, tmpPermNum);
                    }
                    else
                    {
                        mSignalController = new TActuatedController(mCoreNode);
                    }
                }

                // if no signal controller was created, just create default one
                if (mSignalController == null)
                {
                    // Any other control type falls back to a plain actuated controller.
                    mSignalController = new TActuatedController(mCoreNode);
                }
            }
            else
            {
                mSignalController = ((TSignalized)NetManagerHelper.gNetManager.mNodes[time_plan_inst_1.FNodeIDs[0]]).mSignalController;
            }

            // Overlaps depend on the controller type, so they are set after the controller is
            // assigned.
            SetNodeDetectors();
            SetControllerOverlaps();
        }
        /// <summary>
        /// Calculate all arms with all signals boxes
        /// </summary>
        public void UpdateNodeSignalsBoxes()
        {
            TLink link_inst;
            TLane lane_inst;
            SetOf<DirectionEnum> directions_set;
            bool[] directions_bulb_types = new bool[8];
            DirectionEnum[] directions_bulb_directions = new DirectionEnum[8];
            SIM_TurnTypeEnum[] directions_turn_types = new SIM_TurnTypeEnum[8];

            LineInfo field_line = new LineInfo(), cental_line = new LineInfo(), top_line = new LineInfo();
            LineInfo cross_line = new LineInfo(), arm_line = new LineInfo();
            int mul = 1;
            StationInfo si = new StationInfo();
            bool no_RTOR = false;

            // Metric nets scale the porkchop arm pull-back by 3.
            if (NetManagerHelper.gNetManager.GetNet().mIsMetric)
            {
                mul = 3;
            }

            // All arms are freed and rebuilt from scratch for each link; links that are missing or
            // have no exit lanes end up with no arms.
            for (int iLink = 1; iLink <= 9; iLink++)
            {
                if (mSignalsBoxesArms[iLink] != null)
                {
                    DelphiFunctions.FreeAndNil(ref mSignalsBoxesArms[iLink]);
                }

                if (mPorkchopSignalsBoxesArms[iLink] != null)
                {
                    DelphiFunctions.FreeAndNil(ref mPorkchopSignalsBoxesArms[iLink]);
                }

                link_inst = mNodeLinks[iLink];
                if (link_inst == null)
                {
                    continue;
                }

                if (link_inst.Geometry.LinkLanesNumberAtExit == 0)
                {
                    continue;
                }

                CoreApproach approach_inst = link_inst.mLinkApproach;
                bool build_porkchop_arm = LinkHasPorkchopSignal(iLink);
                DirectionEnum porkchop_direction = approach_inst.FindRightestDirection();

                // The main arm follows the projected arm line and spans from lane 0's exit line to
                // the last exit lane's exit line.
                FindLinkSignalArmProjection(iLink, ref field_line);

                link_inst.Geometry.GetLaneExitLine(0, ref top_line);
                link_inst.Geometry.GetLaneExitLine(link_inst.Geometry.LinkLanesNumberAtExit - 1, ref cental_line);

                mSignalsBoxesArms[iLink] = SignalsBoxesArm.CreateSignalsBoxesArm(field_line, top_line, cental_line);

                // The main arm gets boxes only for lanes before NotRTOnlyLanesNumber.
                for (int lane = 0; lane <= (link_inst.Geometry.NotRTOnlyLanesNumber - 1); lane++)
                {
                    lane_inst = link_inst.mLanes[lane];

                    if ((lane_inst == null))
                    {
                        continue;
                    }

                    link_inst.Geometry.GetLaneExitLine(lane, ref cross_line);
                    directions_set = lane_inst.Geometry.LaneDirectionsSet;
                    // A porkchop lane's rightmost direction is left off the main box, because the
                    // porkchop arm shows it.
                    if (link_inst.LaneIsPorkchop(lane))
                    {
                        directions_set -= porkchop_direction;
                    }

                    GetLinkDirectionsSignalBulbs(iLink, directions_set, ref directions_bulb_types, ref directions_bulb_directions, ref no_RTOR);
                    // Turn types are looked up only for bulbs that are present; absent slots get
                    // SPLIT_TURN_TYPE.
                    for (SIM_SignalBulbType i = SIM_SignalBulbType.BALL_BULB_TYPE; i <= SIM_SignalBulbType.RIGHT_BULB_TYPE; i++)
                    {
                        if (directions_bulb_types[(int)i])
                        {
                            directions_turn_types[(int)i] = ((CoreSignal)mCoreNode).GetLaneGroupTurnType(iLink, directions_bulb_directions[(int)i]);
                        }
                        else
                        {
                            directions_turn_types[(int)i] = SIM_TurnTypeEnum.SPLIT_TURN_TYPE;
                        }

                    }

                    mSignalsBoxesArms[iLink].CreateSignalsBoxByBulbs(lane, cross_line, directions_bulb_types, directions_bulb_directions, mNodeLinks[iLink].mLanes[lane].Geometry.LaneDirectionsSet, directions_turn_types, no_RTOR);
                }

                // The porkchop arm is created on the first porkchop lane and reused for the rest.
                if (build_porkchop_arm)
                {
                    bool pc_arm_already_built = false;
                    for (int lane = 0; lane <= (link_inst.Geometry.LinkLanesNumberAtExit - 1); lane++)
                    {
                        if (link_inst.LaneIsPorkchop(lane))
                        {
                            link_inst.GetPorkchopLaneExitLine(lane, ref cross_line);

                            if (!pc_arm_already_built)
                            {
                                link_inst.FindPorkchopCrossLine(ref arm_line);

                                // The arm's start point is moved back 20 units (60 in metric)
                                // along the porkchop cross line, and the line is then
                                // recalculated.
                                si.station = (-20 * mul);
                                si.offset = 0;
                                linecalc6Unit.StationOffsetToPoint(arm_line, si, ref arm_line.p1);

                                linecalc6Unit.CalcLineInfo(ref arm_line);

                                mPorkchopSignalsBoxesArms[iLink] = SignalsBoxesArm.CreateSignalsBoxesArm(arm_line, cross_line, cross_line);

                                pc_arm_already_built = true;
                            }

                            // Each porkchop box carries only the approach's rightmost direction
                            // and is always built with no_RTOR set to true.
                            directions_set = new SetOf<DirectionEnum>();
                            directions_set += porkchop_direction;

                            GetLinkDirectionsSignalBulbs(iLink, directions_set, ref directions_bulb_types, ref directions_bulb_directions, ref no_RTOR);
                            for (SIM_SignalBulbType i = SIM_SignalBulbType.BALL_BULB_TYPE; i <= SIM_SignalBulbType.RIGHT_BULB_TYPE; i++)
                            {
                                if (directions_bulb_types[(int)i])
                                {
                                    directions_turn_types[(int)i] = ((CoreSignal)mCoreNode).GetLaneGroupTurnType(iLink, directions_bulb_directions[(int)i]);
                                }
                                else
                                {
                                    directions_turn_types[(int)i] = SIM_TurnTypeEnum.SPLIT_TURN_TYPE;
                                }
                            }

                            mPorkchopSignalsBoxesArms[iLink].CreateSignalsBoxByBulbs(lane, cross_line, directions_bulb_types, directions_bulb_directions, mNodeLinks[iLink].mLanes[lane].Geometry.LaneDirectionsSet, directions_turn_types, true);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Write signal node history record
        /// </summary>
        public override void WriteNodeHistoryRecord(TTrafHistoryManager hist, bool b3d)
        {
            // Only the first node writes the controller's history; each node then writes its own
            // record.
            if (mSignalController.mSignalControllerNodeIds[0] == mNodeId)
            {
                mSignalController.WriteControllerHistoryRecord(hist, b3d);
            }
            AddToHistory2(hist, b3d);

            // For 3D history the current bulb states of both arms are drawn into a history image,
            // which is disposed straight after.
            if (b3d)
            {
                DImageHistory img = new DImageHistory(hist);

                TLink LinkInst;
                for (int i = 1; i <= 9; i++)
                {
                    LinkInst = mNodeLinks[i];
                    if (LinkInst != null)
                    {
                        if (mSignalsBoxesArms[i] != null)
                        {
                            mSignalsBoxesArms[i].DrawSignalsBoxesBulbs(LinkInst.mLinkNodeId, LinkInst.mLinkApproachId, i, img);
                        }
                        if (mPorkchopSignalsBoxesArms[i] != null)
                        {
                            mPorkchopSignalsBoxesArms[i].DrawSignalsBoxesBulbs(LinkInst.mLinkNodeId, LinkInst.mLinkApproachId, i, img);
                        }
                    }
                }

                img.Dispose();
            }
        }
        /// <summary>
        /// Write stats
        /// </summary>
        public override void WriteStats(FileStream bf)
        {
            if (mSignalController.mSignalControllerNodeIds[0] == mNodeId)
            {
                mSignalController.WriteStats(bf);
            }
            base.WriteStats(bf);
        }

        public override void ReadNodeInitialHistoryRecord(byte[] rawData, int ptr)
        {
            base.ReadNodeInitialHistoryRecord(rawData, ptr);

            // Only signal ages are read back, as a flat array stored row by row with one row per
            // link.
            var NodeInitialStateRecord = MarshalHelper.BytesToStruct<SignalInitialStateRecord>(rawData, ptr);

            int numApp = mNodeSignalsDuration.GetLength(0);
            int numLane = mNodeSignalsDuration.GetLength(1);

            for (int i = 0; i < numApp; i++)
            {
                for (int j = 0; j < numLane; j++)
                {
                    // Index is link times row length plus direction; with 7 columns, link 2
                    // direction 3 is entry 17.
                    mNodeSignalsDuration[i, j] = NodeInitialStateRecord.nodeSignalsDuration[i * numLane + j];
                }
            }

        }

        public override void WriteNodeInitialHistoryRecord(TTrafHistoryManager hist)
        {
            base.WriteNodeInitialHistoryRecord(hist);

            SignalInitialStateRecord NodeInitialStateRecord = new SignalInitialStateRecord();

            NodeInitialStateRecord.nodeInitialStateRecordTag = SIM_HistoryRecordType.SIM_NODE_INIT_STATE_RECORD;
            NodeInitialStateRecord.nodeId = mNodeId;

            int numApp = mNodeSignalsDuration.GetLength(0);
            int numLane = mNodeSignalsDuration.GetLength(1);

            // The record is sized to the full table, including the unused slots, and filled in the
            // same order the reader expects.
            NodeInitialStateRecord.nodeSignalsDuration = new int[numApp * numLane];

            for (int i = 0; i < numApp; i++)
            {
                for (int j = 0; j < numLane; j++)
                {
                    NodeInitialStateRecord.nodeSignalsDuration[i * numLane + j] = mNodeSignalsDuration[i, j];
                }
            }


            // The struct is marshalled to bytes and added under the initial-state tag.
            byte[] rawData = MarshalHelper.StructToBytes(NodeInitialStateRecord);

            hist.AddRecord(rawData, SIM_HistoryRecordType.SIM_NODE_INIT_STATE_RECORD);
        }

        // 3D - draw
        /// <summary>
        /// Highlight chosen signal
        /// </summary>
        public void HighlightLinkSignal(int link_id, WorldInfo wi)
        {
            TLink link_inst;
            StationInfo si = new StationInfo();
            int arm_line_width;
            LineInfo exit_line = new LineInfo(), arm_line = new LineInfo(), out_lane = new LineInfo();
            link_inst = mNodeLinks[link_id];
            if (link_inst == null)
            {
                return;
            }


            // Pen width is four lane widths scaled into output units and rounded half to even.
            arm_line_width = (int)Math.Round(NetManagerHelper.gNetManager.mNetTerrainItemsSizes[(int)eNetTerrainItems.ntNodeLaneWidth] * 4 * wi.mWorldToOutputMul / (double)(wi.mWorldToOutputDiv * 10), MidpointRounding.ToEven);

            wi.mWorldOutputHandle.brush = ColorConstants.EFFECT1_COLOR;
            wi.mWorldOutputHandle.penColor = wi.mWorldOutputHandle.brush;
            wi.mWorldOutputHandle.penSize = arm_line_width;

            FindLinkSignalArmProjection(link_id, ref arm_line);

            link_inst.Geometry.GetLaneExitLine(0, ref out_lane);

            linecalc6Unit.PointToStationOffset(arm_line, out_lane.p2, ref si);

            // Both ends of the highlight are the exit ends of the first and last lanes projected
            // onto the arm line with zero offset.
            si.offset = 0;
            linecalc6Unit.StationOffsetToPoint(arm_line, si, ref exit_line.p1);

            link_inst.Geometry.GetLaneExitLine(link_inst.Geometry.LinkLanesNumberAtExit - 1, ref out_lane);

            linecalc6Unit.PointToStationOffset(arm_line, out_lane.p2, ref si);

            si.offset = 0;
            linecalc6Unit.StationOffsetToPoint(arm_line, si, ref exit_line.p2);

            // Coordinates are divided by 10 before the line is recalculated and drawn.
            exit_line.x1 = exit_line.x1 / 10;
            exit_line.x2 = exit_line.x2 / 10;
            exit_line.y1 = exit_line.y1 / 10;
            exit_line.y2 = exit_line.y2 / 10;

            linecalc6Unit.CalcLineInfo(ref exit_line);

            LineCalcGraphics.DrawWorldLine(wi, exit_line);
        }

        #endregion
    }
}
