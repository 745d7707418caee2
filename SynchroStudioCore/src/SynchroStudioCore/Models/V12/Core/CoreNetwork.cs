/*
 * Keeps a network's nodes in an array indexed by node id, with mMaxNodeId marking the highest
 * filled slot, plus a fixed table of detector templates and the network settings. Nodes are made
 * by the factory through MakeNode, stored by setNode, which raises mMaxNodeId, and removed by
 * DeletingNode, which unlinks their neighbours and lowers the bound again. Transactions nest
 * through a counter: the outermost BeginTrans empties the undo list, SaveForUndo records node ids
 * only while one is open, and the outermost EndTrans recalculates either the whole network or the
 * recorded nodes. Node loops run 1..mMaxNodeId, so that bound must stay at or above every filled
 * slot.
 */
using System;
using System.Collections.Generic;
using SynchroStudioCore.Common.MappedFields.Types;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Factories;
using SynchroStudioCore.Models.V12.Interfaces;

namespace SynchroStudioCore.Models.V12.Core
{
    // A network (one scenario of a project): its nodes by id (1..MAX_NODE_ID), the detector templates and
    // the network-wide settings. Its objects are made by its factory.
    public partial class CoreNetwork : BaseClass
    {
        /// <summary>
        /// Node ids run 1..MAX_NODE_ID and slot 0 of nodes is never used, which is why the array
        /// has MAX_NODE_ID + 1 entries.
        /// </summary>
        public const int MAX_NODE_ID = 9999;
        public const int MAX_DETECT_TEMPLATES = 100;

        public Guid NetworkID = Guid.NewGuid();
        /// <summary>
        /// Raised by AddedNode and lowered by DeletingNode and ChangeNetNodeId; Accept, FindExts,
        /// FindMaster and CopyFrom stop their loops here.
        /// </summary>
        public int mMaxNodeId;
        public bool mIsMetric;
        public int mVehLength;
        public string mNetworkCurZone = string.Empty;
        public int mNetMinX;
        public int mNetMinY;
        public int mNetMaxX;
        public int mNetMaxY;
        /// <summary>
        /// Counts template slots filled by AddTemplate or SetTemplate; clear sets it back to 0.
        /// </summary>
        public int mDetectTemplatesNumber;
        public bool mNetworkIsChanged;
        public bool FTimeTrackerDisabled;
        public short mNetworkSerializeEndMark;

        /// <summary>
        /// Indexed [orientation 0..1, direction 1..9, movement 0..2] and filled by clear; direction
        /// index 0 is left at 0.
        /// </summary>
        public int[,,] mTemplateMovementPhaseIds = new int[2, 10, 3];

        public CoreNode[] nodes = new CoreNode[MAX_NODE_ID + 1];
        public CoreDetectTemplate[] detectTemplates = new CoreDetectTemplate[MAX_DETECT_TEMPLATES];
        public TNetworkScenario networkScenario;
        public NetworkObjectFactory Factory { get; set; }
        public IBaseClass project;

        /// <summary>
        /// Depth of nested transactions; only the step from 0 to 1 and the step back to 0 do any
        /// work.
        /// </summary>
        private int FTransCount;
        private readonly List<int> FUndoNodes = new List<int>();

        public CoreNetwork(IBaseClass owner, bool logging = false) : this(owner, logging, new NetworkObjectFactory())
        {
        }

        /// <summary>
        /// clear runs last so that the factory and networkScenario already exist when it resets the
        /// rest.
        /// </summary>
        public CoreNetwork(IBaseClass owner, bool logging, NetworkObjectFactory factory) : base(owner, null)
        {
            project = owner;
            Factory = factory;
            networkScenario = new TNetworkScenario(this, this);
            clear();
        }

        protected override void BuildFieldMap()
        {
            base.BuildFieldMap();
            FieldMap.Add(new TGUIDField(nameof(NetworkID), this));
            FieldMap.Add(new TIntegerField(nameof(mMaxNodeId), this));
            FieldMap.Add(new TBooleanField(nameof(mIsMetric), this));
            FieldMap.Add(new TIntegerField(nameof(mVehLength), this));
            FieldMap.Add(new TStringField(nameof(mNetworkCurZone), this));
            FieldMap.Add(new TIntegerField(nameof(mDetectTemplatesNumber), this));
            BuildSettingsFieldMap();
            BuildDisplayFieldMap();
        }

        public override eObjType objectType()
        {
            return eObjType.OT_NET;
        }

        public override string EndMarker()
        {
            return nameof(mNetworkSerializeEndMark);
        }

        public override void clear()
        {
            base.clear();
            Array.Clear(nodes, 0, nodes.Length);
            Array.Clear(detectTemplates, 0, detectTemplates.Length);
            mMaxNodeId = 0;
            mDetectTemplatesNumber = 0;
            // clear does not reset mIsMetric, so a network already marked metric gets 7 and any
            // other gets 25.
            mVehLength = mIsMetric ? 7 : 25;
            for (int o = 0; o < 2; o++)
            {
                for (int d = 1; d <= 9; d++)
                {
                    for (int m = 0; m < 3; m++)
                    {
                        mTemplateMovementPhaseIds[o, d, m] = CoreNode.NemaPhaseId((SIM_MainStreetOrientationEnum)o, d, (SIM_MovementEnum)m);
                    }
                }
            }
        }

        public virtual bool IsSimTraffic()
        {
            return false;
        }

        /// <summary>
        /// The visitor sees the network first, then each node in ascending id order, skipping empty
        /// slots.
        /// </summary>
        public void Accept(NetworkVisitorBase netVisitor)
        {
            netVisitor.Visit(this);
            for (int i = 1; i <= mMaxNodeId; i++)
            {
                nodes[i]?.Accept(netVisitor);
            }
        }

        public CoreNode NetNode(int node_id)
        {
            // Ids outside 1..MAX_NODE_ID give null rather than an index error, so callers may pass
            // any id, including 0.
            return node_id >= 1 && node_id <= MAX_NODE_ID ? nodes[node_id] : null;
        }

        // Makes a node of the given kind with the factory and puts it in the network.
        public CoreNode BuildNode(eObjType ot, int id)
        {
            // Replaces whatever node is in slot id; for an id out of range the node is still made
            // and returned but not stored.
            CoreNode node = MakeNode(ot, id);
            setNode(id, node);
            return node;
        }

        // Makes a node of the given kind with the factory, outside the network.
        public CoreNode MakeNode(eObjType ot, int id)
        {
            switch (ot)
            {
                case eObjType.OT_SIGNAL:
                    return Factory.CreateSignal(this, this, id);
                case eObjType.OT_UNSIG:
                    return Factory.CreateUnsig(this, this, id);
                case eObjType.OT_BEND:
                    return Factory.CreateBendNode(this, this, id);
                default:
                    return Factory.CreateNode(this, this, id);
            }
        }

        public void setNode(int nde, CoreNode node)
        {
            // Out-of-range ids are ignored; storing null empties the slot but leaves mMaxNodeId as
            // it was.
            if (nde < 1 || nde > MAX_NODE_ID)
            {
                return;
            }
            nodes[nde] = node;
            if (node != null)
            {
                AddedNode(nde);
            }
        }

        public void AddedNode(int nde)
        {
            mMaxNodeId = Math.Max(mMaxNodeId, nde);
            mNetworkIsChanged = true;
        }

        // Unlinks the node from its neighbours before it goes.
        public void DeletingNode(int nde)
        {
            CoreNode node = NetNode(nde);
            if (node == null)
            {
                return;
            }
            // For each leg, the node at its far end (mAppSourceNodeId) drops its approach into
            // this node, so no neighbour keeps a link to the removed id.
            for (int d = 1; d <= 9; d++)
            {
                CoreApproach app = node.mApproachs[d];
                if (app != null)
                {
                    NetNode(app.mAppSourceNodeId)?.RemoveApproachFromNode(nde);
                }
            }
            if (node is CoreSignal sig)
            {
                sig.mSignalTimePlan.RemoveRef(nde);
            }
            nodes[nde] = null;
            // Walks mMaxNodeId down past empty slots: with nodes at 3 and 7, deleting 7 leaves
            // mMaxNodeId at 3.
            while (mMaxNodeId > 0 && nodes[mMaxNodeId] == null)
            {
                mMaxNodeId--;
            }
            mNetworkIsChanged = true;
        }

        public CoreApproach GetApprch(int nde, int d)
        {
            return NetNode(nde)?.GetApproach(d);
        }

        public int GetFirstUnusedNodeID()
        {
            // Returns the lowest free id; 0 means all 9999 slots are taken, since 0 is never a
            // node id.
            for (int i = 1; i <= MAX_NODE_ID; i++)
            {
                if (nodes[i] == null)
                {
                    return i;
                }
            }
            return 0;
        }

        // Gives a node a new number: the node, its neighbours' links and its timing plan follow.
        public void ChangeNetNodeId(int new_id, int old_id, bool saveForUndo = true)
        {
            CoreNode node = NetNode(old_id);
            // Nothing changes when the old id has no node or the new id is out of range or already
            // used.
            if (node == null || new_id < 1 || new_id > MAX_NODE_ID || nodes[new_id] != null)
            {
                return;
            }
            if (saveForUndo)
            {
                // Both ids are recorded, so the undo list covers the emptied slot and the filled
                // one.
                SaveNodeIdChangeForUndo(old_id, new_id);
            }
            nodes[old_id] = null;
            nodes[new_id] = node;
            node.ChangeNodeId(new_id, old_id);
            // Rescans down from MAX_NODE_ID because the node may move up or down: with nodes 2 and
            // 5, moving 5 to 3 gives mMaxNodeId 3.
            mMaxNodeId = 0;
            for (int i = MAX_NODE_ID; i >= 1; i--)
            {
                if (nodes[i] != null)
                {
                    mMaxNodeId = i;
                    break;
                }
            }
            mNetworkIsChanged = true;
        }

        public virtual void SaveForUndo(int nde)
        {
            // Outside a transaction the call is ignored; each id is kept once however often it is
            // saved.
            if (FTransCount > 0 && !FUndoNodes.Contains(nde))
            {
                FUndoNodes.Add(nde);
            }
        }

        public void SaveNodeIdChangeForUndo(int oldId, int newId)
        {
            SaveForUndo(oldId);
            SaveForUndo(newId);
        }

        public IReadOnlyList<int> UndoNodes => FUndoNodes;

        public virtual void BeginTrans(bool bRecordUndo)
        {
            // Clearing only on the outermost begin keeps the ids gathered by nested transactions
            // until the outer EndTrans uses them.
            if (FTransCount == 0)
            {
                FUndoNodes.Clear();
            }
            FTransCount++;
        }

        // Closing the outer transaction recalculates the nodes it touched unless told not to (no flags: none set;
        // the HCM presenters call it as EndTrans() and EndTrans(flags: ...)).
        public void EndTrans() => EndTrans(new SetOf<EFlagsEnum>());

        public virtual void EndTrans(SetOf<EFlagsEnum> flags)
        {
            SetOf<EFlagsEnum> endFlags = flags;
            if (FTransCount > 0)
            {
                FTransCount--;
            }
            // Inner ends only drop the depth; an EndTrans with no open transaction leaves the
            // count at 0 and still runs the closing work below.
            if (FTransCount > 0)
            {
                return;
            }
            mNetworkIsChanged = true;
            // efRecalc wins over efNoRecalc: the whole network is recalculated, with flows unless
            // efNoFlows is set; otherwise each recorded node still present is recalculated with
            // stage 1, unless efNoRecalc is set.
            if (endFlags.Contains(EFlagsEnum.efRecalc))
            {
                RecalculateNetwork(true, !endFlags.Contains(EFlagsEnum.efNoFlows));
            }
            else if (!endFlags.Contains(EFlagsEnum.efNoRecalc))
            {
                foreach (int id in FUndoNodes)
                {
                    NetNode(id)?.RecalcStage1(1);
                }
            }
        }

        public bool NodeInZone(int node_id, string curZone)
        {
            CoreNode node = NetNode(node_id);
            if (node == null)
            {
                return false;
            }
            // An empty zone or the all-zones name matches every node; zone names are compared
            // ignoring case.
            return string.IsNullOrEmpty(curZone) || string.Equals(curZone, SET_ALL_ANY_ZONE, StringComparison.OrdinalIgnoreCase)
                || string.Equals(node.mNodeZone, curZone, StringComparison.OrdinalIgnoreCase);
        }

        // Whether intersection i is in the scope: the zone, or the one current intersection.
        public bool IsIntInScope(int i, string curZone, int curI)
        {
            if (!(NetNode(i) is CoreIntersection))
            {
                return false;
            }
            // A positive curI limits the scope to that one intersection and ignores the zone.
            return curI > 0 ? i == curI : NodeInZone(i, curZone);
        }

        public int MetricCoeff()
        {
            // The number of distance units in a kilometre or in a mile.
            return mIsMetric ? 1000 : GrapHelpUnitUnit.FEET_IN_MILE;
        }

        public int MetDec()
        {
            return mIsMetric ? 1 : 0;
        }

        public int MetricAdjust(int dis)
        {
            // Converts feet to meters on a metric network, rounded to the nearest whole number:
            // 100 gives 30 (30.48).
            return mIsMetric ? (int)Math.Round(dis * TGeoMath.MetersPerFoot) : dis;
        }

        // Distances are kept in feet, or in decimeters on a metric network (CoreNode.ConvertUnits): shown and read
        // with MetDec() decimals.
        public string FormatDist(int dis)
        {
            return GrapHelpUnitUnit.formatDecL(dis, MetDec());
        }

        public int GetDist(string dis)
        {
            // Reads trimmed text with MetDec() decimals, accepting any int value.
            return GrapHelpUnitUnit.GetLong(dis.Trim(), MetDec(), int.MinValue, int.MaxValue, out _);
        }

        // The network extents over the node positions.
        public void FindExts()
        {
            // The first live node seeds all four extents, so values from an earlier call are not
            // kept; with no nodes they stay unchanged.
            bool first = true;
            for (int i = 1; i <= mMaxNodeId; i++)
            {
                CoreNode n = nodes[i];
                if (n == null)
                {
                    continue;
                }
                if (first)
                {
                    mNetMinX = mNetMaxX = n.mCNodePoint.x;
                    mNetMinY = mNetMaxY = n.mCNodePoint.y;
                    first = false;
                }
                mNetMinX = Math.Min(mNetMinX, n.mCNodePoint.x);
                mNetMaxX = Math.Max(mNetMaxX, n.mCNodePoint.x);
                mNetMinY = Math.Min(mNetMinY, n.mCNodePoint.y);
                mNetMaxY = Math.Max(mNetMaxY, n.mCNodePoint.y);
            }
        }

        // The lowest-numbered signal running the cycle, the master for that cycle (0 if none).
        public int FindMaster(int cycle)
        {
            for (int i = 1; i <= mMaxNodeId; i++)
            {
                // The cycle must match exactly; the lowest id wins because the scan goes upward.
                if (nodes[i] is CoreSignal sig && sig.mSignalTimePlan.timePlanScenario.mTimePlanCycle == cycle)
                {
                    return i;
                }
            }
            return 0;
        }

        public int FindTemplate(string str)
        {
            for (int i = 0; i < MAX_DETECT_TEMPLATES; i++)
            {
                // Names match ignoring case; -1 means no slot holds that name.
                if (detectTemplates[i] != null && string.Equals(detectTemplates[i].name, str, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }

        public CoreDetectTemplate AddTemplate(string str, CoreLaneGroup lnGrp)
        {
            // An existing template is returned as it is; lnGrp's detectors are not copied into it
            // and its template name is not set.
            int i = FindTemplate(str);
            if (i >= 0)
            {
                return detectTemplates[i];
            }
            // Uses the first empty slot; null means all MAX_DETECT_TEMPLATES slots are in use.
            i = Array.IndexOf(detectTemplates, null);
            if (i < 0)
            {
                return null;
            }
            CoreDetectTemplate tmp = Factory.CreateDetectTemplate(this, this, i);
            tmp.name = str;
            if (lnGrp != null)
            {
                // The new template takes copies of the lane group's detectors, and the lane group
                // is named as using it.
                lnGrp.SetTemplateDetects(ref tmp);
                lnGrp.DetectTemplate = str;
            }
            detectTemplates[i] = tmp;
            mDetectTemplatesNumber++;
            return tmp;
        }

        public void SetTemplate(CoreDetectTemplate temp)
        {
            // A template with the same name is replaced in its slot; otherwise it takes the first
            // empty slot and raises the count, and it is dropped when the table is full.
            int i = FindTemplate(temp.name);
            if (i < 0)
            {
                i = Array.IndexOf(detectTemplates, null);
                if (i < 0)
                {
                    return;
                }
                mDetectTemplatesNumber++;
            }
            detectTemplates[i] = temp;
        }

        public void DisableTimeTracker(bool do_disable)
        {
            FTimeTrackerDisabled = do_disable;
        }

        public CoreNetwork Duplicate(IBaseClass own)
        {
            // The copy is built with the same factory object, so it makes the same node kinds.
            var net = new CoreNetwork(own, false, Factory);
            net.CopyFrom(this);
            return net;
        }

        // Copies settings and every node (with its legs, lane groups and timing) of src.
        public void CopyFrom(CoreNetwork src)
        {
            assign(src);
            networkScenario.assign(src.networkScenario);
            // Each source node is rebuilt through BuildNode by its own object type and at the same
            // id, which also raises mMaxNodeId, then takes the source's data.
            Array.Clear(nodes, 0, nodes.Length);
            for (int i = 1; i <= src.mMaxNodeId; i++)
            {
                if (src.nodes[i] != null)
                {
                    nodes[i] = BuildNode(src.nodes[i].objectType(), i);
                    nodes[i].Assign(this, src.nodes[i]);
                }
            }
        }

        // From a bend, follows the link out of leg approach_id to the first node that is not a bend; returns
        // it and sets approach_id to the leg it is entered by.
        public CoreNode FindBendFirstIntersection(int node_id, ref int approach_id)
        {
            CoreNode node = NetNode(node_id);
            int d = approach_id;
            // The guard ends the walk after 100 steps, so a ring of bends returns null instead of
            // looping forever.
            for (int guard = 0; node != null && guard < 100; guard++)
            {
                CoreApproach app = node.GetApproach(d);
                if (app == null)
                {
                    return null;
                }
                CoreNode next = NetNode(app.mAppSourceNodeId);
                if (next == null)
                {
                    return null;
                }
                if (!next.IsBend())
                {
                    // approach_id changes only when a node is found; on a null return it keeps the
                    // caller's value.
                    approach_id = app.mReverseApproachId;
                    return next;
                }
                // At a bend the walk goes on out of the leg straight through from the leg it
                // entered by.
                d = next.FindClassicThruApproachId(app.mReverseApproachId);
                node = next;
            }
            return null;
        }
    }
}
