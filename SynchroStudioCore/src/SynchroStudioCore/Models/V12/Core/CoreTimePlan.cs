/*
 * Stores one signal timing plan: the nodes it controls, their coordination settings, and through
 * timePlanScenario the cycle, phases and the barrier/ring/position sequence table. Phase-level
 * work goes through GetCPhaseObject, and sequence queries go through FindPhasePlace on the
 * [barrier, ring, position] table. CalcPhaseStarts lays phase offsets out from that table, and the
 * offset methods then shift every phase by one amount. SetTimePlan chains these steps in order.
 * Edits are pushed to each listed node through AddToTimePlanChanges, and node lookups go through
 * the owning CoreNetwork.
 */
using System;
using System.Collections.Generic;
using SynchroStudioCore.Common.MappedFields.Types;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Interfaces;
using SynchroStudioCore.Models.V12.Factories;

namespace SynchroStudioCore.Models.V12.Core
{
    // The timing plan of one signal, or of a group of signals run by one controller (FNodeIDs). Its
    // scenario part holds the cycle, the phases (1..32) and their ring/barrier/position sequence.
    public class CoreTimePlan : BaseClass, ICoreTimePlan
    {
        /// <summary>
        /// Phase ids run 1..32. Every phase loop starts at 1, and GetCPhaseObject returns null for
        /// 0, so index 0 of the phase arrays is never read as a phase.
        /// </summary>
        public const int MAX_PHASE_ID = 32;
        /// <summary>
        /// Capacity of FNodeIDs. AddRef silently ignores any node past the eighth.
        /// </summary>
        public const int MAX_PLAN_NODES = 8;

        /// <summary>
        /// Number of valid leading entries in FNodeIDs. clear and RemoveRef keep every slot past
        /// this count at 0.
        /// </summary>
        public int FNodeCount;
        public int[] FNodeIDs = new int[MAX_PLAN_NODES];
        public bool mFirstNodeIsMaster;
        public eCoordinationMode mCoordinationMode;
        public short mTimePlanSerializeEndMark;

        /// <summary>
        /// Network used for node lookups (through Net) and as the owner/net handed to the factory
        /// when phases and plan copies are created.
        /// </summary>
        public IBaseClass mTimePlanNet;
        public TTimePlanScenario timePlanScenario;

        public CoreTimePlan(IBaseClass own, IBaseClass net) : this(own, net, 0)
        {
        }

        /// <summary>
        /// A positive idNum registers that node as the plan's first member; the two-argument
        /// constructor passes 0, so that plan starts with no nodes.
        /// </summary>
        public CoreTimePlan(IBaseClass own, IBaseClass a_net, int idNum) : base(own, a_net, idNum)
        {
            mTimePlanNet = a_net;
            timePlanScenario = new TTimePlanScenario(this, a_net);
            // clear runs after the scenario exists and before AddRef, so the node list is empty
            // when idNum is added.
            clear();
            if (idNum > 0)
            {
                AddRef(idNum);
            }
        }

        protected override void BuildFieldMap()
        {
            base.BuildFieldMap();
            FieldMap.Add(new TIntegerField(nameof(FNodeCount), this));
            // FNodeIDs is mapped as an array with MAX_PLAN_NODES integer entries, so all eight
            // slots are mapped, including the unused zero slots beyond FNodeCount.
            var ids = new TArrayField<int>(nameof(FNodeIDs), this, 0);
            FieldMap.Add(ids);
            for (int i = 0; i < MAX_PLAN_NODES; i++)
            {
                ids.Add(new TIntegerField("Value", ids));
            }
            FieldMap.Add(new TBooleanField(nameof(mFirstNodeIsMaster), this));
            FieldMap.Add(new TEnumField<eCoordinationMode>(nameof(mCoordinationMode), this));
        }

        /// <summary>
        /// Null when mTimePlanNet is not a CoreNetwork, in which case every Net?. call in this
        /// class does nothing and node lookups yield null.
        /// </summary>
        protected CoreNetwork Net => mTimePlanNet as CoreNetwork;

        /// <summary>
        /// The plan is visited first, then each existing phase in ascending id order; empty phase
        /// slots are skipped.
        /// </summary>
        public void Accept(NetworkVisitorBase netVisitor)
        {
            netVisitor.Visit(this);
            for (int p = 1; p <= MAX_PHASE_ID; p++)
            {
                timePlanScenario.mTimePlanPhases[p]?.Accept(netVisitor);
            }
        }

        /// <summary>
        /// Duplicates are ignored and a full list is left unchanged, so FNodeCount never exceeds
        /// MAX_PLAN_NODES.
        /// </summary>
        public void AddRef(int node)
        {
            if (iSNodePart(node) || FNodeCount >= MAX_PLAN_NODES)
            {
                return;
            }
            FNodeIDs[FNodeCount] = node;
            FNodeCount++;
        }

        /// <summary>
        /// Compacts in place and keeps the order of the remaining nodes, removing every occurrence.
        /// Example: [3,5,7] with node 5 becomes [3,7,0,…] with FNodeCount 2. An absent node leaves
        /// the list as it was.
        /// </summary>
        public void RemoveRef(int node)
        {
            int j = 0;
            for (int i = 0; i < FNodeCount; i++)
            {
                if (FNodeIDs[i] != node)
                {
                    FNodeIDs[j++] = FNodeIDs[i];
                }
            }
            for (int i = j; i < MAX_PLAN_NODES; i++)
            {
                FNodeIDs[i] = 0;
            }
            FNodeCount = j;
        }

        public bool iSNodePart(int id)
        {
            for (int i = 0; i < FNodeCount; i++)
            {
                if (FNodeIDs[i] == id)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Renames every slot holding old and keeps the list order; nodes not listed are
        /// unaffected.
        /// </summary>
        public void ChangeNodeNumber(int @new, int old)
        {
            for (int i = 0; i < FNodeCount; i++)
            {
                if (FNodeIDs[i] == old)
                {
                    FNodeIDs[i] = @new;
                }
            }
        }

        /// <summary>
        /// Notifies each listed node that exists in the network; the caller's set is passed through
        /// unchanged.
        /// </summary>
        public void AddToTimePlanChanges(SetOf<ChangeEnumsSetEnum> changes_set)
        {
            for (int i = 0; i < FNodeCount; i++)
            {
                Net?.NetNode(FNodeIDs[i])?.AddToNodeCurrentChanges(changes_set);
            }
        }

        /// <summary>
        /// True only if both plans list the same nodes in the same order, have phases under the
        /// same ids and share a control type. Splits, offsets and cycle are not compared.
        /// </summary>
        public bool AllowQuick(CoreTimePlan tp2)
        {
            if (tp2 == null || FNodeCount != tp2.FNodeCount)
            {
                return false;
            }
            for (int i = 0; i < FNodeCount; i++)
            {
                if (FNodeIDs[i] != tp2.FNodeIDs[i])
                {
                    return false;
                }
            }
            for (int p = 1; p <= MAX_PHASE_ID; p++)
            {
                if ((GetCPhaseObject(p) == null) != (tp2.GetCPhaseObject(p) == null))
                {
                    return false;
                }
            }
            return timePlanScenario.mTimePlanControlType == tp2.timePlanScenario.mTimePlanControlType;
        }

        /// <summary>
        /// Copies the scenario, then rebuilds every phase slot. Each source phase gets a new
        /// CorePhase made by the factory, so the two plans never hold the same phase object.
        /// </summary>
        public virtual void Assign(IBaseClass own, IBaseClass src)
        {
            var tp = (CoreTimePlan)src;
            assign(tp);
            timePlanScenario.assign(tp.timePlanScenario);
            for (int p = 1; p <= MAX_PHASE_ID; p++)
            {
                // Clearing first ensures that a phase missing in the source leaves a null slot
                // here rather than keeping this plan's old phase.
                timePlanScenario.mTimePlanPhases[p] = null;
                CorePhase ph = tp.GetCPhaseObject(p);
                if (ph != null)
                {
                    CorePhase copy = NetworkObjectFactory.Of(mTimePlanNet).CreatePhase(timePlanScenario, mTimePlanNet, p);
                    copy.AssignPhase(timePlanScenario, ph);
                    timePlanScenario.mTimePlanPhases[p] = copy;
                }
            }
        }

        public override void clear()
        {
            base.clear();
            FNodeCount = 0;
            Array.Clear(FNodeIDs, 0, FNodeIDs.Length);
            mFirstNodeIsMaster = false;
            mCoordinationMode = eCoordinationMode.cmFixed;
        }

        /// <summary>
        /// Creates the plan through the network's factory and fills it with Assign, so the copy
        /// carries its own phase objects.
        /// </summary>
        public CoreTimePlan Duplicate(IBaseClass own)
        {
            CoreTimePlan tp = NetworkObjectFactory.Of(mTimePlanNet).CreateTimePlan(own, mTimePlanNet);
            tp.Assign(own, this);
            return tp;
        }

        public override string EndMarker()
        {
            return nameof(mTimePlanSerializeEndMark);
        }

        // Flashing yellow arrows are run for the permitted left turns.
        public bool FlashingYellowArrowAllowed(DirectionEnum direction)
        {
            return direction == DirectionEnum.LN_LEFT_TURN || direction == DirectionEnum.LN_LEFT_TURN_2 || direction == DirectionEnum.LN_U_TURN;
        }

        /// <summary>
        /// Three bits per approach: U-turn 0, second left turn 1, any other direction 2. Example:
        /// approach 4, LN_LEFT_TURN gives (4-1)*3+2 = 11, mask 2048. The highest bit used, approach
        /// 9 left turn, is 26, which fits an int.
        /// </summary>
        private static int FlashingYellowArrowBit(int approach_id, DirectionEnum direction)
        {
            return (approach_id - 1) * 3 + (direction == DirectionEnum.LN_U_TURN ? 0 : direction == DirectionEnum.LN_LEFT_TURN_2 ? 1 : 2);
        }

        /// <summary>
        /// Approaches outside 1..9 and directions without a flashing arrow always read false.
        /// </summary>
        public bool GetFlashingYellowArrow(int approach_id, DirectionEnum direction)
        {
            if (approach_id < 1 || approach_id > 9 || !FlashingYellowArrowAllowed(direction))
            {
                return false;
            }
            return (timePlanScenario.mFlashingYellowArrowBits & (1 << FlashingYellowArrowBit(approach_id, direction))) != 0;
        }

        /// <summary>
        /// Only new_flashing_arrow changes, not the scenario. The new bits take effect once written
        /// back, which SetNodeData's itFlashingYellowArrow case does. Invalid arguments leave the
        /// value untouched.
        /// </summary>
        public void SetFlashingYellowArrow(int approach_id, DirectionEnum direction, bool value, ref int new_flashing_arrow)
        {
            if (approach_id < 1 || approach_id > 9 || !FlashingYellowArrowAllowed(direction))
            {
                return;
            }
            int bit = 1 << FlashingYellowArrowBit(approach_id, direction);
            new_flashing_arrow = value ? new_flashing_arrow | bit : new_flashing_arrow & ~bit;
        }

        public eCoordinationMode GetCoordinationMode()
        {
            return mCoordinationMode;
        }

        public void SetCoordinationmode(eCoordinationMode CoordMode)
        {
            mCoordinationMode = CoordMode;
        }

        /// <summary>
        /// Returns null for ids outside 1..MAX_PHASE_ID, so callers can pass a 0 from an empty
        /// table cell without checking.
        /// </summary>
        public CorePhase GetCPhaseObject(int phaseId)
        {
            if (phaseId < 1 || phaseId > MAX_PHASE_ID)
            {
                return null;
            }
            return timePlanScenario.mTimePlanPhases[phaseId];
        }

        // The phase that starts the sequence: first position of the first ring of the first barrier.
        public int GetFirstPhase()
        {
            // Only position 1 is examined, barrier by barrier and ring by ring within each
            // barrier. A table id without a phase object is skipped. Returns 0 when the table is
            // empty.
            for (int bar = 1; bar <= 4; bar++)
            {
                for (int r = 1; r <= 4; r++)
                {
                    int p = timePlanScenario.mTimePlaneBarRingPosPhases[bar, r, 1];
                    if (p != 0 && GetCPhaseObject(p) != null)
                    {
                        return p;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Falls back to 0 when GetFirstPhase finds nothing, because id 0 yields no phase object.
        /// </summary>
        public int GetFirstPhaseOffset()
        {
            CorePhase ph = GetCPhaseObject(GetFirstPhase());
            return ph == null ? 0 : ph.mPhaseOffset;
        }

        /// <summary>
        /// Returns the first cell holding p, searched by barrier, then ring, then position. On a
        /// miss all three outs are 0. Searching for 0 matches any empty cell, which is why callers
        /// reject ids ≤ 0.
        /// </summary>
        private bool FindPhasePlace(int p, out int bar, out int ring, out int pos)
        {
            for (bar = 1; bar <= 4; bar++)
            {
                for (ring = 1; ring <= 4; ring++)
                {
                    for (pos = 1; pos <= 4; pos++)
                    {
                        if (timePlanScenario.mTimePlaneBarRingPosPhases[bar, ring, pos] == p)
                        {
                            return true;
                        }
                    }
                }
            }
            bar = ring = pos = 0;
            return false;
        }

        // The phase that shares ring and barrier with p (the lead/lag partner), 0 if p runs alone.
        public int SwappedPositionPhaseId(int phase_id)
        {
            // Counts the non-empty positions in p's ring of p's barrier. Example: that ring
            // holding [1,2,0,0] gives 2 for phase 1 and 1 for phase 2; [1,2,5,0] gives 0.
            if (phase_id <= 0 || !FindPhasePlace(phase_id, out int bar, out int ring, out int pos))
            {
                return 0;
            }
            int partner = 0;
            int count = 0;
            for (int i = 1; i <= 4; i++)
            {
                int q = timePlanScenario.mTimePlaneBarRingPosPhases[bar, ring, i];
                if (q != 0)
                {
                    count++;
                    if (q != phase_id)
                    {
                        partner = q;
                    }
                }
            }
            return count == 2 ? partner : 0;
        }

        /// <summary>
        /// Only pairs found by SwappedPositionPhaseId are swapped, so a phase that runs alone or
        /// shares its ring with two or more others is left in place.
        /// </summary>
        public void SwapPhasePosition(int p)
        {
            int q = SwappedPositionPhaseId(p);
            if (q == 0)
            {
                return;
            }
            FindPhasePlace(p, out int bar, out int ring, out int posP);
            FindPhasePlace(q, out _, out _, out int posQ);
            timePlanScenario.mTimePlaneBarRingPosPhases[bar, ring, posP] = q;
            timePlanScenario.mTimePlaneBarRingPosPhases[bar, ring, posQ] = p;
            // The stored positions are swapped too, so UpdRingBarrs, which sorts by
            // mTimePlanPhasePosn, rebuilds the table in the new order.
            int t = timePlanScenario.mTimePlanPhasePosn[p];
            timePlanScenario.mTimePlanPhasePosn[p] = timePlanScenario.mTimePlanPhasePosn[q];
            timePlanScenario.mTimePlanPhasePosn[q] = t;
        }

        // A phase lags when it runs after its partner in the same ring and barrier.
        public bool GetLagging(int p)
        {
            int q = SwappedPositionPhaseId(p);
            if (q == 0)
            {
                return false;
            }
            FindPhasePlace(p, out _, out _, out int posP);
            FindPhasePlace(q, out _, out _, out int posQ);
            return posP > posQ;
        }

        /// <summary>
        /// Swaps only when a partner exists and the current state differs, so calling it again with
        /// the same value changes nothing.
        /// </summary>
        public void SetLagging(int p, bool bLag)
        {
            if (SwappedPositionPhaseId(p) != 0 && GetLagging(p) != bLag)
            {
                SwapPhasePosition(p);
            }
        }

        // The lane groups of the plan's nodes that phase p serves (protected, permitted or both).
        public void GetLGList(int p, List<CoreLaneGroup> lst, SetOf<sPhaseTypeEnum> typ)
        {
            // Appends to lst without clearing it and skips lane groups already present, so
            // repeated calls accumulate one list. Nodes missing from the network are skipped.
            for (int i = 0; i < FNodeCount; i++)
            {
                CoreNode node = Net?.NetNode(FNodeIDs[i]);
                if (node == null)
                {
                    continue;
                }
                for (int d = 1; d <= 9; d++)
                {
                    // Walks the direction enum by value from LN_U_TURN to LN_RIGHT_TURN_2, so
                    // every direction declared between them is checked too.
                    for (DirectionEnum lg = DirectionEnum.LN_U_TURN; lg <= DirectionEnum.LN_RIGHT_TURN_2; lg++)
                    {
                        CoreLaneGroup lngrp = node.GetLG(d, lg);
                        if (lngrp == null || lst.Contains(lngrp))
                        {
                            continue;
                        }
                        bool prot = typ.Contains(sPhaseTypeEnum.lglProt) && lngrp.HasPhase(p, SIM_ProtPermPhaseType.SIM_PROTECTED);
                        bool perm = typ.Contains(sPhaseTypeEnum.lglPerm) && lngrp.HasPhase(p, SIM_ProtPermPhaseType.SIM_PERMITTED);
                        if (prot || perm)
                        {
                            lst.Add(lngrp);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Highest ring number among existing phases; 0 when the plan has no phases.
        /// </summary>
        public int GetMaxRing()
        {
            int max = 0;
            for (int p = 1; p <= MAX_PHASE_ID; p++)
            {
                if (GetCPhaseObject(p) != null)
                {
                    max = Math.Max(max, timePlanScenario.mTimePlanRings[p]);
                }
            }
            return max;
        }

        /// <summary>
        /// Reference phase of the lowest-numbered ring whose id names an existing phase; 0 if none.
        /// </summary>
        public int GetOffsetRefPhase()
        {
            for (int r = 1; r <= 4; r++)
            {
                int p = timePlanScenario.mRingsRefPhaseIds[r];
                if (p != 0 && GetCPhaseObject(p) != null)
                {
                    return p;
                }
            }
            return 0;
        }

        // A pretimed plan runs every phase to its maximum.
        public SIM_RecallTypeEnum GetRecall(int phase_id)
        {
            CorePhase ph = GetCPhaseObject(phase_id);
            return ph == null ? SIM_RecallTypeEnum.NO_RECALL
                : timePlanScenario.mTimePlanControlType == ControlTypeEnum.PRETIMED_CONTROLLER_TYPE ? SIM_RecallTypeEnum.MAX_RECALL : ph.mPhaseRecall;
        }

        public IBaseClass GetTimePlanNet()
        {
            return mTimePlanNet;
        }

        // The plan offset: the point of the reference phases (green start, first green start, or the end of
        // their green) measured in the cycle.
        public int GetTimePlanOffset()
        {
            int cycle = timePlanScenario.mTimePlanCycle;
            if (cycle <= 0)
            {
                return 0;
            }
            // -1 marks "nothing found yet". With no reference phase it stays -1 and the final
            // Math.Max returns 0.
            int found = -1;
            for (int r = 1; r <= 4; r++)
            {
                CorePhase ph = GetCPhaseObject(timePlanScenario.mRingsRefPhaseIds[r]);
                if (ph == null)
                {
                    continue;
                }
                int t;
                // refGreen keeps the largest green start; the other positions keep the smallest.
                // Example, cycle 100, reference offsets 10 and 40: refGreen gives 40 and
                // refFirstGreen gives 10. The default case uses split finish minus yellow and red,
                // so the end of green.
                switch (timePlanScenario.RefPos)
                {
                    case eRefPos.refGreen:
                        t = CorePhase.Modulate(ph.mPhaseOffset, cycle);
                        if (t > found) found = t;
                        break;
                    case eRefPos.refFirstGreen:
                        t = CorePhase.Modulate(ph.mPhaseOffset, cycle);
                        if (found == -1 || t < found) found = t;
                        break;
                    default:
                        t = CorePhase.Modulate(ph.GetExtendedSplitFinishTime() - ph.PhaseYelPlusRedTime(), cycle);
                        if (found == -1 || t < found) found = t;
                        break;
                }
            }
            return Math.Max(found, 0);
        }

        // The shortest cycle the phases can run in: per barrier the longest ring of minimum splits.
        public int MinimumCycle()
        {
            // Example: in barrier 1, ring 1 minimum splits 10+20 = 30 and ring 2 15+10 = 25 give
            // 30. A barrier 2 with 40 makes the total 70. Empty barriers add 0.
            int total = 0;
            for (int bar = 1; bar <= 4; bar++)
            {
                int barMax = 0;
                for (int r = 1; r <= 4; r++)
                {
                    int sum = 0;
                    for (int pos = 1; pos <= 4; pos++)
                    {
                        CorePhase ph = GetCPhaseObject(timePlanScenario.mTimePlaneBarRingPosPhases[bar, r, pos]);
                        if (ph != null)
                        {
                            sum += ph.fminSplit;
                        }
                    }
                    barMax = Math.Max(barMax, sum);
                }
                total += barMax;
            }
            return total;
        }

        public bool IsIntCompatCycle(int c)
        {
            return c >= MinimumCycle();
        }

        // Splits a node off a shared plan: the node gets its own copy of the timing.
        public CoreTimePlan MakeUnique(int nodeId)
        {
            // Returns this unchanged when the node is not listed or is the plan's only node;
            // nothing is split in either case.
            if (FNodeCount <= 1 || !iSNodePart(nodeId))
            {
                return this;
            }
            CoreTimePlan tp = Duplicate(mTimePlanNet);
            // The copy keeps the phases and scenario, but clear empties its node list, so the node
            // is added fresh below.
            tp.clear();
            // The new plan is master only if this plan was and the split-off node was its first
            // member.
            tp.mFirstNodeIsMaster = mFirstNodeIsMaster && FNodeIDs[0] == nodeId;
            tp.mCoordinationMode = mCoordinationMode;
            tp.AddRef(nodeId);
            RemoveRef(nodeId);
            // Only a CoreSignal is repointed to the new plan. For any other node the new plan is
            // returned without being attached.
            if (Net?.NetNode(nodeId) is CoreSignal sig)
            {
                sig.mSignalTimePlan = tp;
            }
            return tp;
        }

        public override eObjType objectType()
        {
            return eObjType.OT_TIME_PLAN;
        }

        // A pedestrian phase conflicts with the turns of the link it crosses when the phase also serves
        // them: the right turns (bRightConf) or the left turns of the node's approach link_id.
        public bool PedPhaseConflict(int phase_id, int nde, int link_id, bool bRightConf)
        {
            CoreNode node = Net?.NetNode(nde);
            if (node == null)
            {
                return false;
            }
            // Walks the enum by value: right-turn checks cover LN_RIGHT_TURN..LN_RIGHT_TURN_2,
            // left-turn checks cover LN_U_TURN..LN_LEFT_TURN, with every value in between
            // included.
            DirectionEnum first = bRightConf ? DirectionEnum.LN_RIGHT_TURN : DirectionEnum.LN_U_TURN;
            DirectionEnum last = bRightConf ? DirectionEnum.LN_RIGHT_TURN_2 : DirectionEnum.LN_LEFT_TURN;
            for (DirectionEnum lg = first; lg <= last; lg++)
            {
                CoreLaneGroup lngrp = node.GetLG(link_id, lg);
                if (lngrp != null && (lngrp.HasPhase(phase_id, SIM_ProtPermPhaseType.SIM_PROTECTED) || lngrp.HasPhase(phase_id, SIM_ProtPermPhaseType.SIM_PERMITTED)))
                {
                    return true;
                }
            }
            return false;
        }

        // The movements phase p serves, e.g. "NBT+SBT"; nd returns the node they were found at.
        public string PhaseStr(int p, ref int nd)
        {
            // Only protected movements are named. With none found the result is empty and nd keeps
            // its incoming value.
            var lst = new List<CoreLaneGroup>();
            GetLGList(p, lst, new SetOf<sPhaseTypeEnum> { sPhaseTypeEnum.lglProt });
            var parts = new List<string>();
            foreach (CoreLaneGroup lg in lst)
            {
                // With several lane groups, nd ends as the node of the last one in list order.
                nd = lg.mLaneGroupNodeId;
                parts.Add(CoreApproach.MovementName(lg.mLaneGroupApproachId, lg.mLaneGroupDirection));
            }
            return string.Join("+", parts);
        }

        public void saveForUndo()
        {
            for (int i = 0; i < FNodeCount; i++)
            {
                Net?.SaveForUndo(FNodeIDs[i]);
            }
        }

        // The control type the phases call for: all on max recall is pretimed, coordinated recalls make an
        // actuated-coordinated plan, otherwise the plan is fully actuated.
        public ControlTypeEnum ScanControlType()
        {
            // No phases at all counts as pretimed. Example: recalls {MAX, MAX} give pretimed;
            // {MAX, COORD_RECALL} give actuated-coordinated, because COORD_RECALL also clears
            // allMax.
            bool allMax = true;
            bool coord = false;
            bool any = false;
            for (int p = 1; p <= MAX_PHASE_ID; p++)
            {
                CorePhase ph = GetCPhaseObject(p);
                if (ph == null)
                {
                    continue;
                }
                any = true;
                if (ph.mPhaseRecall != SIM_RecallTypeEnum.MAX_RECALL)
                {
                    allMax = false;
                }
                if (ph.mPhaseRecall == SIM_RecallTypeEnum.COORD_RECALL || ph.mPhaseRecall == SIM_RecallTypeEnum.COORD_MIN_RECALL)
                {
                    coord = true;
                }
            }
            if (!any || allMax)
            {
                return ControlTypeEnum.PRETIMED_CONTROLLER_TYPE;
            }
            return coord ? ControlTypeEnum.ACT_COORDINATED_CONTROLLER_TYPE : ControlTypeEnum.ACTUATED_CONTROLLER_TYPE;
        }

        /// <summary>
        /// The ped_hold value selects the row. At most as many entries as the row holds are copied,
        /// and slots past phs.Length keep their old values.
        /// </summary>
        public void SetPedHoldPhases(SIM_PedHoldEnum ped_hold, int[] phs)
        {
            for (int i = 0; i < phs.Length && i < timePlanScenario.mTimePlanPedHoldPhases.GetLength(1); i++)
            {
                timePlanScenario.mTimePlanPedHoldPhases[(int)ped_hold, i] = phs[i];
            }
        }

        // The reference (coordinated) phases get the coordinated recall: C-Min when soft, C-Max otherwise.
        public void SetPhaseControls(bool is_soft)
        {
            for (int r = 1; r <= 4; r++)
            {
                CorePhase ph = GetCPhaseObject(timePlanScenario.mRingsRefPhaseIds[r]);
                // Rings whose reference id names no phase are skipped, and non-reference phases
                // keep their recall.
                if (ph != null)
                {
                    ph.mPhaseRecall = is_soft ? SIM_RecallTypeEnum.COORD_MIN_RECALL : SIM_RecallTypeEnum.COORD_RECALL;
                }
            }
        }

        /// <summary>
        /// phases[0] feeds ring 1. Missing entries clear the ring to 0, unlike SetTimePlan, which
        /// indexes refPhases from 1 and keeps the old value for a 0.
        /// </summary>
        public void SetRefPhases(int[] phases)
        {
            for (int r = 1; r <= 4; r++)
            {
                timePlanScenario.mRingsRefPhaseIds[r] = r - 1 < phases.Length ? phases[r - 1] : 0;
            }
        }

        // Lays the phases out one after the other in each ring from the barrier starts; a ring shorter than
        // its barrier gives the rest to its last phase. Returns the resulting cycle.
        public int CalcPhaseStarts()
        {
            // Each barrier starts where the previous one ended. Within a ring, phases take
            // consecutive offsets of their max split, and cyc becomes the longest ring end.
            // Example: in barrier 1, ring 1 has 20+30 = 50 and ring 2 has 25+20 = 45, so cyc is 50
            // and barrier 2 starts at 50.
            int cyc = 0;
            int[] offsets = new int[5];
            for (int bar = 1; bar <= 4; bar++)
            {
                int barStart = cyc;
                for (int r = 1; r <= 4; r++)
                {
                    offsets[r] = barStart;
                    for (int pos = 1; pos <= 4; pos++)
                    {
                        CorePhase ph = GetCPhaseObject(timePlanScenario.mTimePlaneBarRingPosPhases[bar, r, pos]);
                        if (ph == null)
                        {
                            continue;
                        }
                        ph.mPhaseOffset = (short)offsets[r];
                        ph.mExtendedSplit = ph.fmaxSplit;
                        offsets[r] += ph.fmaxSplit;
                    }
                    cyc = Math.Max(cyc, offsets[r]);
                }
                for (int r = 1; r <= 4; r++)
                {
                    // Rings with no phase in this barrier (end equals barStart) and rings already
                    // reaching the barrier end need no padding.
                    if (offsets[r] <= barStart || offsets[r] >= cyc)
                    {
                        continue;
                    }
                    for (int pos = 4; pos >= 1; pos--)
                    {
                        CorePhase ph = GetCPhaseObject(timePlanScenario.mTimePlaneBarRingPosPhases[bar, r, pos]);
                        if (ph != null)
                        {
                            // In the example above, ring 2's last phase gets extended split 20+5 =
                            // 25, so both rings end at 50.
                            ph.mExtendedSplit += cyc - offsets[r];
                            break;
                        }
                    }
                }
            }
            return cyc;
        }

        /// <summary>
        /// The order matters. Splits and leads change first, CalcPhaseStarts lays phases out from
        /// them, then the cycle and reference phases are set. Only then is the current offset
        /// measured and every phase shifted to the requested one.
        /// </summary>
        public virtual void SetTimePlan(TimePlanInput tpi)
        {
            for (int p = 1; p <= MAX_PHASE_ID; p++)
            {
                CorePhase ph = GetCPhaseObject(p);
                if (ph == null)
                {
                    continue;
                }
                // splits is indexed by phase id; entries of 0 or below, or beyond the array, keep
                // the phase's current max split.
                if (tpi.splits != null && p < tpi.splits.Length && tpi.splits[p] > 0)
                {
                    ph.fmaxSplit = (short)tpi.splits[p];
                }
                // A true entry moves a lagging phase to lead; false never makes a phase lag.
                if (tpi.leads != null && p < tpi.leads.Length && tpi.leads[p] && GetLagging(p))
                {
                    SetLagging(p, false);
                }
            }
            int cyc = CalcPhaseStarts();
            // A positive tpi.cycle is stored as given, even if it differs from the length
            // CalcPhaseStarts laid out.
            timePlanScenario.mTimePlanCycle = (short)(tpi.cycle > 0 ? tpi.cycle : cyc);
            if (tpi.refPhases != null)
            {
                for (int r = 1; r <= 4 && r < tpi.refPhases.Length; r++)
                {
                    if (tpi.refPhases[r] != 0)
                    {
                        timePlanScenario.mRingsRefPhaseIds[r] = tpi.refPhases[r];
                    }
                }
            }
            // Example: requested offset 30 with a current offset of 10 gives shift 20. In cycle
            // 100, a phase at 90 then becomes CorePhase.Modulate(110, 100).
            int shift = tpi.offset - GetTimePlanOffset();
            for (int p = 1; p <= MAX_PHASE_ID; p++)
            {
                CorePhase ph = GetCPhaseObject(p);
                if (ph != null && timePlanScenario.mTimePlanCycle > 0)
                {
                    ph.mPhaseOffset = (short)CorePhase.Modulate(ph.mPhaseOffset + shift, timePlanScenario.mTimePlanCycle);
                }
            }
            AddToTimePlanChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTiming });
        }

        public bool TimePlanControlTypeIsActuated()
        {
            return timePlanScenario.mTimePlanControlType != ControlTypeEnum.PRETIMED_CONTROLLER_TYPE;
        }

        // Plans from before version 6 had no extended splits and no sequence table.
        public void UpdatetoVer6()
        {
            for (int p = 1; p <= MAX_PHASE_ID; p++)
            {
                CorePhase ph = GetCPhaseObject(p);
                if (ph != null && ph.mExtendedSplit == 0)
                {
                    ph.mExtendedSplit = ph.fmaxSplit;
                }
            }
            UpdRingBarrs();
        }

        // Rebuilds the barrier/ring/position table from each phase's ring, barrier and position.
        public void UpdRingBarrs()
        {
            // The table is rebuilt from scratch, so entries placed by earlier swaps survive only
            // through mTimePlanPhasePosn.
            int[,,] seq = timePlanScenario.mTimePlaneBarRingPosPhases;
            Array.Clear(seq, 0, seq.Length);
            var placed = new List<int>();
            for (int p = 1; p <= MAX_PHASE_ID; p++)
            {
                if (GetCPhaseObject(p) != null)
                {
                    placed.Add(p);
                }
            }
            // Sorted by stored position, ties by id. Example: phase 2 at position 1 and phase 1 at
            // position 2, both ring 1 barrier 1, give [2,1,0,0].
            placed.Sort((a, b) => timePlanScenario.mTimePlanPhasePosn[a] != timePlanScenario.mTimePlanPhasePosn[b]
                ? timePlanScenario.mTimePlanPhasePosn[a].CompareTo(timePlanScenario.mTimePlanPhasePosn[b]) : a.CompareTo(b));
            foreach (int p in placed)
            {
                int ring = timePlanScenario.mTimePlanRings[p];
                int bar = timePlanScenario.mTimePlanBarriers[p];
                // Phases with a ring or barrier outside 1..4 get no table entry, so sequence-based
                // methods treat them as absent.
                if (ring < 1 || ring > 4 || bar < 1 || bar > 4)
                {
                    continue;
                }
                // Each phase takes the next free position. A fifth phase in one ring and barrier
                // finds none and is left out.
                for (int pos = 1; pos <= 4; pos++)
                {
                    if (seq[bar, ring, pos] == 0)
                    {
                        seq[bar, ring, pos] = p;
                        break;
                    }
                }
            }
        }

        // Sets one item of the node's timing data.
        public void SetNodeData(int dat, SIM_DataTypeEnum itm)
        {
            switch (itm)
            {
                case SIM_DataTypeEnum.itCycle:
                    timePlanScenario.mTimePlanCycle = (short)dat;
                    break;
                case SIM_DataTypeEnum.itOffset:
                    // Same shift as in SetTimePlan. With a cycle of 0 or less the loop does not
                    // run, and offsets stay unchanged.
                    int cycle = timePlanScenario.mTimePlanCycle;
                    int shift = dat - GetTimePlanOffset();
                    for (int p = 1; p <= MAX_PHASE_ID && cycle > 0; p++)
                    {
                        CorePhase ph = GetCPhaseObject(p);
                        if (ph != null)
                        {
                            ph.mPhaseOffset = (short)CorePhase.Modulate(ph.mPhaseOffset + shift, cycle);
                        }
                    }
                    break;
                case SIM_DataTypeEnum.itRefPhase:
                    // Only ring 1's reference phase is set; the other rings keep theirs.
                    timePlanScenario.mRingsRefPhaseIds[1] = dat;
                    break;
                case SIM_DataTypeEnum.itRefPos:
                    timePlanScenario.RefPos = (eRefPos)dat;
                    break;
                case SIM_DataTypeEnum.itControlType:
                    timePlanScenario.mTimePlanControlType = (ControlTypeEnum)dat;
                    break;
                case SIM_DataTypeEnum.itFlashDontWalk:
                    timePlanScenario.mFlashDontWalk = dat != 0;
                    break;
                case SIM_DataTypeEnum.itStopInWalk:
                    timePlanScenario.mStopInWalk = dat != 0;
                    break;
                case SIM_DataTypeEnum.itNoReactionDelayOnYellow:
                    timePlanScenario.mNoReactionDelayOnYellow = dat != 0;
                    break;
                case SIM_DataTypeEnum.itFlashingYellowArrow:
                    timePlanScenario.mFlashingYellowArrowBits = dat;
                    break;
                case SIM_DataTypeEnum.itCoordinationMode:
                    mCoordinationMode = (eCoordinationMode)dat;
                    break;
                case SIM_DataTypeEnum.itFixed:
                    timePlanScenario.mTimePlanIsLocked = dat != 0;
                    break;
                // The Network Settings dialog's yield point (CoreNetwork.SetAllInts)
                case SIM_DataTypeEnum.itYield:
                    timePlanScenario.YieldPoint = (eYieldPoint)dat;
                    break;
            }
            // Runs for every item, including ones the switch does not handle, so the nodes are
            // notified even when nothing changed.
            AddToTimePlanChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirTiming });
        }
    }
}
