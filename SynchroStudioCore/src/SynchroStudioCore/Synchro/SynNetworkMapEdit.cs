using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Synchro
{
    // The map window's edits: a node added at a point, a link drawn between two points, a node or a link deleted, and
    // the link under a click. Each edit is one transaction: the nodes it touches are saved for undo and recalculated
    // when it ends.
    public partial class SynNetwork
    {
        // The map's Add Node tool: a node (a signal when bSignal) at the point, with the first free number; 0 when
        // the network is full.
        public int CreateNodeInPoint(PointInfo pt, bool bSignal)
        {
            int nodeId = GetFirstUnusedNodeID();
            // 0 means no free node id is left. Nothing is changed then.
            if (nodeId == 0)
            {
                return 0;
            }
            BeginTrans(true);
            // Saved before the node is built, so undo holds the id as it was when empty.
            SaveForUndo(nodeId);
            CoreNode node = BuildNode(bSignal ? eObjType.OT_SIGNAL : eObjType.OT_NODE, nodeId);
            // A copy of the point, so the node does not share the caller's object.
            node.mCNodePoint = new PointInfo { x = pt.x, y = pt.y };
            AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_NEW_OR_OLD });
            EndTrans();
            return nodeId;
        }

        // The map's Add Link tool: the line's ends are the nodes drawn there (new nodes where there are none) and
        // the two nodes get a leg toward each other, with one lane per movement. Links the new one crosses are not
        // split into intersections (the Ctrl key, bNoIntersect, asks for that not to happen; the model has no
        // link splitting).
        public void AddLine(LineInfo li, bool bNoIntersect)
        {
            PointInfo p1 = new PointInfo { x = li.x1, y = li.y1 };
            PointInfo p2 = new PointInfo { x = li.x2, y = li.y2 };
            BeginTrans(true);
            int n1 = NodeInPoint(p1);
            if (n1 == 0)
            {
                n1 = CreateNodeInPoint(p1, false);
            }
            int n2 = NodeInPoint(p2);
            if (n2 == 0)
            {
                n2 = CreateNodeInPoint(p2, false);
            }
            // No link is made when an end node could not be created (network full), when both ends
            // fall on the same node, or when the two nodes are already linked.
            if (n1 != 0 && n2 != 0 && n1 != n2 && NetNode(n1).FindApproachIdFromNode(n2) == 0)
            {
                SaveForUndo(n1);
                SaveForUndo(n2);
                // Each node gets a leg from the other, so the link runs both ways.
                NetNode(n2).AddApproachFromNode(n1, 0, true);
                NetNode(n1).AddApproachFromNode(n2, 0, true);
                AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_NEW_OR_OLD });
            }
            EndTrans();
        }

        // Deletes a node: its neighbours lose their legs toward it. bNoUndo: the node is not saved for undo.
        public void DeleteNode(int nodeId, bool bNoUndo)
        {
            CoreNode node = NetNode(nodeId);
            if (node == null)
            {
                return;
            }
            BeginTrans(true);
            if (!bNoUndo)
            {
                SaveForUndo(nodeId);
            }
            for (int d = 1; d <= 9; d++)
            {
                if (node.mApproachs[d] != null)
                {
                    // The neighbours are saved before DeletingNode removes their legs toward this
                    // node.
                    SaveForUndo(node.mApproachs[d].mAppSourceNodeId);
                }
            }
            // The neighbour ids are copied before the deletion, which clears the node's
            // approaches. Slot 0 and legs without an approach hold 0.
            int[] neighbours = new int[10];
            for (int d = 1; d <= 9; d++)
            {
                neighbours[d] = node.mApproachs[d]?.mAppSourceNodeId ?? 0;
            }
            DeletingNode(nodeId);
            foreach (int n in neighbours)
            {
                NetNode(n)?.UpdateLaneGroups();
            }
            AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_DELETED_NODE });
            EndTrans();
        }

        // Deletes the nodes of a multiple selection, in one transaction.
        public void DeleteMany(TIntegerValuesList nodeIds)
        {
            BeginTrans(true);
            // The ids are copied first, so the deletions do not change the sequence being walked.
            foreach (int nodeId in nodeIds.ToArray())
            {
                DeleteNode(nodeId, false);
            }
            EndTrans();
        }

        // Deletes the link of a node's leg: both nodes lose their legs toward each other.
        public void DeleteLink(int nodeId, int approachId)
        {
            CoreNode node = NetNode(nodeId);
            CoreNode other = NetNode(node?.GetAdjacentNodeId(approachId) ?? 0);
            if (node == null || other == null)
            {
                return;
            }
            BeginTrans(true);
            SaveForUndo(node.mNodeId);
            SaveForUndo(other.mNodeId);
            node.RemoveApproachFromNode(other.mNodeId);
            other.RemoveApproachFromNode(node.mNodeId);
            node.UpdateLaneGroups();
            other.UpdateLaneGroups();
            AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_DELETED_NODE });
            EndTrans();
        }

        // The link under a point: the leg (node and approach, the node the link enters) whose line from the upstream
        // node passes nearest the point within the intersection radius, and the point of the line nearest to it.
        public bool IsPointOnLink(PointInfo pt, ref int nodeId, ref int approachId, ref PointInfo pSel)
        {
            // With no radius set, a click counts within 10 (metric) or 30 map units.
            double best = mInrtersectionRadius > 0 ? mInrtersectionRadius : (mIsMetric ? 10 : 30);
            bool found = false;
            for (int i = 1; i <= mMaxNodeId; i++)
            {
                CoreNode node = NetNode(i);
                if (node == null)
                {
                    continue;
                }
                for (int d = 1; d <= 9; d++)
                {
                    CoreNode from = NetNode(node.mApproachs[d]?.mAppSourceNodeId ?? 0);
                    if (from == null)
                    {
                        continue;
                    }
                    double ax = from.mCNodePoint.x, ay = from.mCNodePoint.y;
                    double dx = node.mCNodePoint.x - ax, dy = node.mCNodePoint.y - ay;
                    double len2 = dx * dx + dy * dy;
                    // t projects the point on the link and is clamped to 0–1, so the nearest point
                    // lies between the two nodes. For a link from (0,0) to (100,0) and a click at
                    // (50,20): t = 0.5, nearest point (50,0), distance 20. A zero-length link uses
                    // the upstream node.
                    double t = len2 > 0 ? Math.Clamp(((pt.x - ax) * dx + (pt.y - ay) * dy) / len2, 0, 1) : 0;
                    double px = ax + t * dx, py = ay + t * dy;
                    double dist = Math.Sqrt((pt.x - px) * (pt.x - px) + (pt.y - py) * (pt.y - py));
                    // best shrinks with each hit, so a later leg must be at least as near. On
                    // equal distance, the later leg wins.
                    if (dist <= best)
                    {
                        best = dist;
                        found = true;
                        nodeId = i;
                        approachId = d;
                        pSel = new PointInfo { x = (int)Math.Round(px), y = (int)Math.Round(py) };
                    }
                }
            }
            return found;
        }
    
        // The map's Transform Map tool: the whole network moves so that the point clicked (from) lands on the point
        // entered (to); every node keeps its place relative to the others.
        public void TransformNetwork(PointInfo from, PointInfo to)
        {
            // Nothing moves and nothing is saved for undo.
            if (from.x == to.x && from.y == to.y)
            {
                return;
            }
            BeginTrans(true);
            for (int i = 1; i <= mMaxNodeId; i++)
            {
                CoreNode node = NetNode(i);
                if (node == null)
                {
                    continue;
                }
                SaveForUndo(i);
                node.MoveBy(from, to);
                node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirMapView });
            }
            mNetworkIsChanged = true;
            EndTrans();
        }
    }
}
