/*
 * Models one network node: its number, position, roundabout geometry and up to nine legs kept by
 * keypad position in mApproachs. Most methods look up legs, walk links through the network
 * (Net.NetNode) or change leg and lane-group data in place. A leg is paired with the neighbour leg
 * that links back through mReverseApproachId, so adding, removing, renumbering or moving legs also
 * updates the neighbour. UpdateLaneGroups builds right, through and left lane groups from the
 * compass order of the legs that exist. Merging, unit conversion, version upgrade and the HCM
 * two-way-stop pedestrian settings also work on the node and its legs.
 */
using System;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.MappedFields.Types;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Interfaces;
using SynchroStudioCore.Models.V12.Factories;

namespace SynchroStudioCore.Models.V12.Core
{
    // A node of the network: an external node (this class), an intersection (signal, unsignalized) or a
    // bend. mApproachs[1..9] are its legs by keypad position (see CoreApproach).
    public partial class CoreNode : BaseClass, ICoreNode
    {
        public int mNodeId;
        public PointInfo mCNodePoint;
        public PointInfo OldPnt;
        public bool bCBD;
        public string mNodeZone = string.Empty;
        public SynchroColor reprColor;
        public SynchroColor inColor;
        public int mCircleInsideRadius;
        public int mCircleOutsideRadius;
        public int mCircleLanesNumber;
        public int mATMSControllerID;
        public string description = string.Empty;
        public short endMark;

        /// <summary>
        /// Indexed by leg number 1..9; slot 0 is never read or written by the loops here, so the
        /// array is sized 10.
        /// </summary>
        public CoreApproach[] mApproachs = new CoreApproach[10];
        public IBaseClass mNodeNet;
        public TNodeScenario nodeScenario;

        /// <summary>
        /// Per-leg roundabout lane counts, indexed like mApproachs and filled by
        /// CalcRoundaboutExitLanes; slot 0 stays 0.
        /// </summary>
        public int[] CircleExitLanesNumber { get; set; } = new int[10];
        public int[] IdleExitRightLanes { get; set; } = new int[10];

        public CoreNode(IBaseClass own, IBaseClass net) : this(own, net, 0)
        {
        }

        public CoreNode(IBaseClass own, IBaseClass a_net, int idNum) : base(own, a_net, idNum)
        {
            // The network reference is stored before nodeScenario and clear(), because Net and the
            // factories resolve through mNodeNet.
            mNodeNet = a_net;
            nodeScenario = new TNodeScenario(this, a_net);
            // clear() empties mApproachs, so a new node always starts with no legs.
            clear();
            // Set after clear(), so nothing clear() resets can leave a different id.
            mNodeId = idNum;
        }

        /// <summary>
        /// Only the fields added here are mapped; mApproachs, the colours, OldPnt, endMark and
        /// nodeScenario are not part of this map.
        /// </summary>
        protected override void BuildFieldMap()
        {
            base.BuildFieldMap();
            FieldMap.Add(new TIntegerField(nameof(mNodeId), this));
            // The point is a record field whose x, y and z subfields are bound to pt.Value rather
            // than to the node.
            var pt = new TRecordField(nameof(mCNodePoint), this);
            FieldMap.Add(pt);
            pt.Add(new TIntegerField("x", pt.Value));
            pt.Add(new TIntegerField("y", pt.Value));
            pt.Add(new TIntegerField("z", pt.Value));
            FieldMap.Add(new TBooleanField(nameof(bCBD), this));
            FieldMap.Add(new TStringField(nameof(mNodeZone), this));
            FieldMap.Add(new TIntegerField(nameof(mCircleInsideRadius), this));
            FieldMap.Add(new TIntegerField(nameof(mCircleOutsideRadius), this));
            FieldMap.Add(new TIntegerField(nameof(mCircleLanesNumber), this));
            FieldMap.Add(new TIntegerField(nameof(mATMSControllerID), this));
            FieldMap.Add(new TStringField(nameof(description), this));
        }

        /// <summary>
        /// Null when mNodeNet is not a CoreNetwork; callers below mostly guard it with ?. and treat
        /// null as "no neighbour".
        /// </summary>
        protected CoreNetwork Net => mNodeNet as CoreNetwork;

        public override eObjType objectType()
        {
            return eObjType.OT_NODE;
        }

        public override string EndMarker()
        {
            return nameof(endMark);
        }

        public override void clear()
        {
            base.clear();
            Array.Clear(mApproachs, 0, mApproachs.Length);
            mNodeZone = string.Empty;
            description = string.Empty;
            bCBD = false;
        }

        public IBaseClass GetNodeNet()
        {
            return mNodeNet;
        }

        /// <summary>
        /// The visitor sees the node first, then each present leg in order 1..9.
        /// </summary>
        public void Accept(NetworkVisitorBase netVisitor)
        {
            netVisitor.Visit(this);
            for (int d = 1; d <= 9; d++)
            {
                mApproachs[d]?.Accept(netVisitor);
            }
        }

        /// <summary>
        /// Any d outside 1..9, including 0 (the "no leg" value other methods return), gives null
        /// instead of an index error.
        /// </summary>
        public CoreApproach GetApproach(int d)
        {
            return d >= 1 && d <= 9 ? mApproachs[d] : null;
        }

        public void SetApprch(int d, CoreApproach apprch)
        {
            if (d >= 1 && d <= 9)
            {
                mApproachs[d] = apprch;
            }
        }

        /// <summary>
        /// Gives null when the leg is missing or lg lies outside LN_U_TURN..LN_RIGHT_TURN_2, so
        /// callers can pass any DirectionEnum.
        /// </summary>
        public CoreLaneGroup GetLG(int d, DirectionEnum lg)
        {
            CoreApproach app = GetApproach(d);
            if (app == null || lg < DirectionEnum.LN_U_TURN || lg > DirectionEnum.LN_RIGHT_TURN_2)
            {
                return null;
            }
            return app.lngrps[(int)lg];
        }

        /// <summary>
        /// A missing leg or lane group counts as 0 lanes.
        /// </summary>
        public int GetLanes(int d, DirectionEnum lg)
        {
            return GetLG(d, lg)?.mLaneGroupLanesNumber ?? 0;
        }

        public int GetAdjacentNodeId(int approach_id)
        {
            return GetApproach(approach_id)?.mAppSourceNodeId ?? 0;
        }

        public int GetReverseApproachId(int d)
        {
            return GetApproach(d)?.mReverseApproachId ?? 0;
        }

        public string GetApproachName(int d)
        {
            return GetApproach(d)?.mApproachName ?? string.Empty;
        }

        /// <summary>
        /// Returns the lowest-numbered leg whose link comes from node_id, or 0 when none does.
        /// </summary>
        public int FindApproachIdFromNode(int node_id)
        {
            for (int d = 1; d <= 9; d++)
            {
                if (mApproachs[d] != null && mApproachs[d].mAppSourceNodeId == node_id)
                {
                    return d;
                }
            }
            return 0;
        }

        public int NumberOfNotNilApproaches()
        {
            int n = 0;
            for (int d = 1; d <= 9; d++)
            {
                if (mApproachs[d] != null)
                {
                    n++;
                }
            }
            return n;
        }

        // The leg a vehicle entering from enter_approach_id goes straight on to: the opposite leg, else a leg
        // within 45 degrees of opposite (a leg at 90 degrees is a turn).
        public virtual int FindClassicThruApproachId(int enter_approach_id)
        {
            if (GetApproach(enter_approach_id) == null)
            {
                return 0;
            }
            // Tried in this order, so a leg exactly opposite wins over the two diagonal neighbours
            // of the opposite position; a CircleStep result of 0 or the entry leg itself is
            // skipped.
            int[] tries = { 4, 3, 5 };
            foreach (int step in tries)
            {
                int d = CoreApproach.CircleStep(enter_approach_id, step);
                if (d != 0 && d != enter_approach_id && mApproachs[d] != null)
                {
                    return d;
                }
            }
            return 0;
        }

        /// <summary>
        /// Steps 1 to 7 around from app_id, so app_id itself is never returned; gives 0 when no
        /// other leg exists.
        /// </summary>
        public int NextCcwApproachId(int app_id)
        {
            for (int step = 1; step < 8; step++)
            {
                int d = CoreApproach.CircleStep(app_id, step);
                if (d != 0 && mApproachs[d] != null)
                {
                    return d;
                }
            }
            return 0;
        }

        /// <summary>
        /// Same search as NextCcwApproachId with negative steps, so the other direction round the
        /// node.
        /// </summary>
        public int NextCwApproachId(int app_id)
        {
            for (int step = 1; step < 8; step++)
            {
                int d = CoreApproach.CircleStep(app_id, -step);
                if (d != 0 && mApproachs[d] != null)
                {
                    return d;
                }
            }
            return 0;
        }

        public int FindNeighborApproachId(int approach_id, SIM_LeftRightTypeEnum to_left_right)
        {
            // A driver entering from a leg has the next leg counterclockwise on the right.
            return to_left_right == SIM_LeftRightTypeEnum.SIM_RIGHT ? NextCcwApproachId(approach_id) : NextCwApproachId(approach_id);
        }

        public bool IsIntersection()
        {
            return this is CoreIntersection;
        }

        public bool IsBend()
        {
            return this is CoreBend;
        }

        public bool IsIntersectionOrBend()
        {
            return IsIntersection() || IsBend();
        }

        /// <summary>
        /// Nodes without a timing plan give null here; SetNodeData relies on that to drop timing
        /// items.
        /// </summary>
        public virtual CoreTimePlan GetTimePlan()
        {
            return null;
        }

        public virtual ControlTypeEnum GetControlType()
        {
            return ControlTypeEnum.NONE_CONTROLLER_TYPE;
        }

        // Follows the link out of leg approach_id through bends (and unsignalized nodes unless bUnsigOK) to the
        // next intersection; reverse_approach_id returns the leg it is entered by. 0 if there is none.
        public int FindNextIntersection(int approach_id, ref int reverse_approach_id, bool bUnsigOK)
        {
            // node and d move along the chain of links; the guard caps the walk at 100 hops.
            CoreNode node = this;
            int d = approach_id;
            for (int guard = 0; guard < 100; guard++)
            {
                CoreApproach app = node.GetApproach(d);
                if (app == null)
                {
                    return 0;
                }
                // The leg's link comes from mAppSourceNodeId, so that node is the next one out
                // along this leg.
                CoreNode next = Net?.NetNode(app.mAppSourceNodeId);
                if (next == null)
                {
                    return 0;
                }
                int rev = app.mReverseApproachId;
                // A signal always ends the walk; an unsignalized node ends it only when bUnsigOK
                // is set, otherwise it is passed straight through like a bend.
                bool stop = next is CoreSignal || (bUnsigOK && next is CoreUnsig);
                if (stop)
                {
                    reverse_approach_id = rev;
                    return next.mNodeId;
                }
                // External nodes end the walk with 0, and returning to the start node stops a ring
                // of bends from looping.
                if (!next.IsIntersectionOrBend() || next == this)
                {
                    return 0;
                }
                // Continues out of the next node by the leg straight across from the one entered;
                // if there is none, d is 0 and the next GetApproach returns null, ending with 0.
                d = next.FindClassicThruApproachId(rev);
                node = next;
            }
            return 0;
        }

        /// <summary>
        /// The speed set on leg d's scenario, or 0 when the leg is missing.
        /// </summary>
        public int GetSpeedEx(int d, bool bUnsigOK)
        {
            return GetApproach(d)?.approachScenario.mApproachSpeed ?? 0;
        }

        // The travel time (tenths of a second) and distance out of leg d to the next intersection.
        public int GetTimeDistEx(int d, ref int dist, bool bUnsigOK)
        {
            int time = 0;
            dist = 0;
            CoreNode node = this;
            for (int guard = 0; guard < 100; guard++)
            {
                CoreApproach app = node.GetApproach(d);
                // The reverse leg is the far node's leg that this link feeds, so its travel time
                // and distance are those of the outbound trip.
                CoreApproach rev = app?.ReverseApp();
                if (rev == null)
                {
                    break;
                }
                time += rev.CalcTravelTime();
                dist += rev.InputApproachLinkDistance();
                CoreNode next = Net.NetNode(app.mAppSourceNodeId);
                // Stops after adding the link into a signal, an allowed unsignalized node, or a
                // node that is neither intersection nor bend (a null node also stops here); so
                // time and dist sum every link up to and including the first stopping node.
                if (next is CoreSignal || (bUnsigOK && next is CoreUnsig) || !(next?.IsIntersectionOrBend() ?? false))
                {
                    break;
                }
                d = next.FindClassicThruApproachId(app.mReverseApproachId);
                node = next;
            }
            return time;
        }

        // The leg the node's position points to, seen from here: E 6, NE 9, N 8, NW 7, W 4, SW 1, S 2, SE 3.
        public int ApproachIdToward(PointInfo other)
        {
            // Angle in degrees measured counterclockwise from east, moved into 0..360; e.g. a node
            // 10 east and 10 north gives 45.
            double ang = Math.Atan2(other.y - mCNodePoint.y, other.x - mCNodePoint.x) * 180 / Math.PI;
            if (ang < 0)
            {
                ang += 360;
            }
            int[] byOctant = { 6, 9, 8, 7, 4, 1, 2, 3 };
            // Rounds to the nearest 45-degree octant; 45 degrees gives octant 1, i.e. leg 9, and
            // 350 degrees rounds to 8, which wraps to 0, i.e. leg 6.
            int oct = (int)Math.Round(ang / 45) % 8;
            for (int k = 0; k < 8; k++)
            {
                // The offsets run 0, -1, +1, -2, +2, -3, +3, +4, so the nearest free leg position
                // wins, the clockwise side tried before the counterclockwise one at each distance;
                // leg 5 is never chosen.
                int d = byOctant[(oct + (k % 2 == 0 ? k / 2 : 8 - (k + 1) / 2)) % 8];
                if (mApproachs[d] == null)
                {
                    return d;
                }
            }
            // All eight positions are taken.
            return 0;
        }

        // Adds the leg linking this node to from_node_id (placed by direction) and pairs it with the leg of the
        // other node that links back; set_lanes gives the legs' movements one lane each.
        public void AddApproachFromNode(int from_node_id, int to_node_id = 0, bool set_lanes = false)
        {
            CoreNode from = Net?.NetNode(from_node_id);
            // Nothing is done when the other node is not in the network or a leg from it already
            // exists, so repeat calls do not duplicate legs.
            if (from == null || FindApproachIdFromNode(from_node_id) != 0)
            {
                return;
            }
            // Needs both nodes placed, since the leg position comes from the direction to the
            // other node; 0 means no free position.
            int d = ApproachIdToward(from.mCNodePoint);
            if (d == 0)
            {
                return;
            }
            CoreApproach app = NetworkObjectFactory.Of(mNodeNet).CreateApproach(this, mNodeNet, d);
            app.mAppSourceNodeId = from_node_id;
            app.mAppDestinNodeId = mNodeId;
            double dx = from.mCNodePoint.x - mCNodePoint.x;
            double dy = from.mCNodePoint.y - mCNodePoint.y;
            // The link distance is the straight-line distance between the two points, rounded;
            // nodes 300 east and 400 north apart give 500.
            app.mInputApproachLinkDistance.mDataAndFlag = (int)Math.Round(Math.Sqrt(dx * dx + dy * dy));
            mApproachs[d] = app;
            // When the other node already has a leg back to this one, both legs are paired now;
            // otherwise the pairing is made when the other node adds its leg, through this same
            // call from its side.
            int rev = from.FindApproachIdFromNode(mNodeId);
            if (rev != 0)
            {
                app.mReverseApproachId = rev;
                from.SetReverseApproachFromNode(mNodeId, d);
            }
            if (set_lanes)
            {
                // Lane groups are rebuilt on both ends because the new leg changes what counts as
                // right, through and left on each.
                UpdateLaneGroups();
                from.UpdateLaneGroups();
            }
        }

        /// <summary>
        /// Does nothing when no leg links to node_id.
        /// </summary>
        public void SetReverseApproachFromNode(int node_id, int reverse_approach_id)
        {
            int d = FindApproachIdFromNode(node_id);
            if (d != 0)
            {
                mApproachs[d].mReverseApproachId = reverse_approach_id;
            }
        }

        // Gives each leg's movements (right, through, left) a lane group towards the legs that exist.
        public virtual void UpdateLaneGroups()
        {
            // Bends and external nodes keep their lane groups as they are.
            if (!IsIntersection())
            {
                return;
            }
            for (int d = 1; d <= 9; d++)
            {
                CoreApproach app = mApproachs[d];
                if (app == null)
                {
                    continue;
                }
                int right = NextCcwApproachId(d);
                int thru = FindClassicThruApproachId(d);
                int left = NextCwApproachId(d);
                // The next leg clockwise or counterclockwise can also be the through leg; each
                // destination is given to one movement only, with through taking priority. E.g.
                // with just two opposite legs, right and left both equal thru, so only a through
                // group remains.
                SetLaneGroup(app, DirectionEnum.LN_RIGHT_TURN, right != thru ? right : 0);
                SetLaneGroup(app, DirectionEnum.LN_THRU, thru);
                SetLaneGroup(app, DirectionEnum.LN_LEFT_TURN, left != thru && left != right ? left : 0);
            }
        }

        private void SetLaneGroup(CoreApproach app, DirectionEnum dir, int dest)
        {
            // A destination of 0 or of the leg itself removes any group of this movement.
            if (dest == 0 || dest == app.mApproachId)
            {
                app.lngrps[(int)dir] = null;
                return;
            }
            CoreLaneGroup lg = app.lngrps[(int)dir];
            // A new group starts with one lane; an existing group keeps its lane count and only
            // gets its destination updated.
            if (lg == null)
            {
                lg = NetworkObjectFactory.Of(mNodeNet).CreateLaneGroup(app, mNodeNet, (int)dir);
                lg.mLaneGroupLanesNumber = 1;
                app.AssignLaneGroup(dir, lg);
            }
            lg.mDestinationApproachId = dest;
            lg.mDestinationNodeId = GetAdjacentNodeId(dest);
        }

        public void RemoveApproachFromNode(int old_node_id)
        {
            // The leg is dropped on this node only; the neighbour's leg back is not touched here.
            int d = FindApproachIdFromNode(old_node_id);
            if (d == 0)
            {
                return;
            }
            mApproachs[d] = null;
            // Lane groups of the other legs that led into the removed leg are deleted as well, so
            // no group points at an empty slot.
            for (int e = 1; e <= 9; e++)
            {
                if (mApproachs[e] == null)
                {
                    continue;
                }
                for (int k = 0; k < mApproachs[e].lngrps.Length; k++)
                {
                    if (mApproachs[e].lngrps[k]?.mDestinationApproachId == d)
                    {
                        mApproachs[e].lngrps[k] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Rewrites both the legs' source ids and the lane groups' destination ids, so the node
        /// stays consistent after a neighbour is renumbered.
        /// </summary>
        public void ChangeAdjacentNode(int old_node_id, int new_node_id)
        {
            for (int d = 1; d <= 9; d++)
            {
                CoreApproach app = mApproachs[d];
                if (app == null)
                {
                    continue;
                }
                if (app.mAppSourceNodeId == old_node_id)
                {
                    app.mAppSourceNodeId = new_node_id;
                }
                foreach (CoreLaneGroup lg in app.lngrps)
                {
                    if (lg != null && lg.mDestinationNodeId == old_node_id)
                    {
                        lg.mDestinationNodeId = new_node_id;
                    }
                }
            }
        }

        /// <summary>
        /// Updates this node and its legs only; neighbours still refer to the old number until
        /// ChangeNodeId or ChangeAdjacentNode is called.
        /// </summary>
        public void SetNodeId(int new_id)
        {
            mNodeId = new_id;
            for (int d = 1; d <= 9; d++)
            {
                mApproachs[d]?.SetApproachNodeId(new_id);
            }
        }

        // Renumbers the node and tells its neighbours (and its timing plan) about the new number.
        public virtual void ChangeNodeId(int new_id, int old_id)
        {
            // Neighbours are found by their own ids, which are unaffected, so renumbering first is
            // safe; each is then told that old_id is now new_id.
            SetNodeId(new_id);
            for (int d = 1; d <= 9; d++)
            {
                CoreApproach app = mApproachs[d];
                if (app != null)
                {
                    Net?.NetNode(app.mAppSourceNodeId)?.ChangeAdjacentNode(old_id, new_id);
                }
            }
        }

        /// <summary>
        /// Shifts the point by pi2 minus pi1 on all three axes; leg data, link distances included,
        /// is not recalculated here.
        /// </summary>
        public void MoveBy(PointInfo pi1, PointInfo pi2)
        {
            mCNodePoint.x += pi2.x - pi1.x;
            mCNodePoint.y += pi2.y - pi1.y;
            mCNodePoint.z += pi2.z - pi1.z;
        }

        public void AddToNodeCurrentChanges(SetOf<ChangeEnumsSetEnum> dir)
        {
            // Adds the given change flags to the scenario's set of current changes; flags already
            // present stay.
            nodeScenario.mNodeCurChanges = nodeScenario.mNodeCurChanges + dir;
        }

        public void SaveForUndo()
        {
            Net?.SaveForUndo(mNodeId);
        }

        public string NodeZoneName()
        {
            return mNodeZone;
        }

        public virtual string GetIntName(bool bDisp)
        {
            return bDisp ? GetIntNameEx(true) : string.Empty;
        }

        public virtual string GetIntNameEx(bool bNodeNumber)
        {
            return bNodeNumber ? mNodeId.ToString() : string.Empty;
        }

        /// <summary>
        /// True only for a node of the same runtime type and number with legs in the same
        /// positions, each of which passes its own AllowQuick check.
        /// </summary>
        public virtual bool AllowQuick(CoreNode @int)
        {
            if (@int == null || @int.GetType() != GetType() || @int.mNodeId != mNodeId)
            {
                return false;
            }
            for (int d = 1; d <= 9; d++)
            {
                if ((mApproachs[d] == null) != (@int.mApproachs[d] == null))
                {
                    return false;
                }
                if (mApproachs[d] != null && !mApproachs[d].AllowQuick(@int.mApproachs[d]))
                {
                    return false;
                }
            }
            return true;
        }

        public virtual void Assign(IBaseClass own, IBaseClass src)
        {
            // Throws an InvalidCastException when src is not a CoreNode.
            var node = (CoreNode)src;
            assign(node);
            nodeScenario.assign(node.nodeScenario);
            for (int d = 1; d <= 9; d++)
            {
                // Each leg is duplicated with this node as its owner rather than shared, so later
                // edits to either node do not reach the other.
                mApproachs[d] = node.mApproachs[d]?.Duplicate(this);
            }
        }

        public virtual CoreNode Duplicate(IBaseClass own)
        {
            // The network's MakeNode builds the subclass matching objectType(); without a network
            // only a plain CoreNode can be made.
            CoreNode n = Net != null ? Net.MakeNode(objectType(), mNodeId) : new CoreNode(own, mNodeNet, mNodeId);
            n.Assign(own, this);
            return n;
        }

        public int GetLinkMainLanesNumber(int d, bool bRaw = false)
        {
            CoreApproach app = GetApproach(d);
            if (app == null)
            {
                return 0;
            }
            // bRaw counts storage lanes too; by default they are left out.
            return bRaw ? app.ApproachLanesNumber() : app.ApproachLanesNumberWithoutStorage();
        }

        /// <summary>
        /// Stage 1 lets each leg refresh the receiving lanes of its source node's leg.
        /// </summary>
        public virtual void RecalcStage1(int stage)
        {
            for (int d = 1; d <= 9; d++)
            {
                mApproachs[d]?.UpdateSourceNodeAppReceivingLanes();
            }
        }

        /// <summary>
        /// A cheap indicator of change: id, x and y plus each leg's number times (source node +
        /// lanes). E.g. node 5 at (100, 200) with only leg 4 from node 7 with 2 lanes gives
        /// 5+100+200+4*(7+2) = 341.
        /// </summary>
        public virtual int CheckSum()
        {
            int sum = mNodeId + mCNodePoint.x + mCNodePoint.y;
            for (int d = 1; d <= 9; d++)
            {
                if (mApproachs[d] != null)
                {
                    sum += d * (mApproachs[d].mAppSourceNodeId + mApproachs[d].ApproachLanesNumber());
                }
            }
            return sum;
        }

        // Roundabout exit lanes: the lanes of the link leaving by each leg, and those of them no circle lane feeds.
        public void CalcRoundaboutExitLanes()
        {
            for (int d = 1; d <= 9; d++)
            {
                // The exit by leg d is the far node's leg back along the same link, so its lanes
                // (without storage) are the lanes leaving the roundabout.
                CoreApproach exit = GetApproach(d)?.ReverseApp();
                CircleExitLanesNumber[d] = exit?.ApproachLanesNumberWithoutStorage() ?? 0;
                // At least one circle lane is assumed; a 3-lane exit with mCircleLanesNumber 0 or
                // 1 leaves 2 idle lanes, with 2 circle lanes 1, and never fewer than 0.
                IdleExitRightLanes[d] = Math.Max(0, CircleExitLanesNumber[d] - Math.Max(1, mCircleLanesNumber));
            }
        }

        // Drops the legs whose node is gone and pairs each leg with the leg of its neighbour that links back.
        public void CheckLinks()
        {
            for (int d = 1; d <= 9; d++)
            {
                CoreApproach app = mApproachs[d];
                if (app == null)
                {
                    continue;
                }
                // Needs the network: with no network every leg counts as having no node and is
                // dropped.
                CoreNode src = Net?.NetNode(app.mAppSourceNodeId);
                if (src == null)
                {
                    mApproachs[d] = null;
                    continue;
                }
                // Becomes 0 when the neighbour has no leg back to this node.
                app.mReverseApproachId = src.FindApproachIdFromNode(mNodeId);
                app.mAppDestinNodeId = mNodeId;
            }
        }

        // Takes over the node data and legs of a node of another kind (e.g. an unsignalized node made a signal).
        public void Convert(IBaseClass own, IBaseClass src)
        {
            CoreNode.CopyNodePart(this, (CoreNode)src);
        }

        /// <summary>
        /// Copies number, point, CBD flag, zone, description, scenario and duplicated legs; the
        /// roundabout fields, ATMS id and colours of `to` are left as they were.
        /// </summary>
        internal static void CopyNodePart(CoreNode to, CoreNode from)
        {
            to.mNodeId = from.mNodeId;
            to.mCNodePoint = from.mCNodePoint;
            to.bCBD = from.bCBD;
            to.mNodeZone = from.mNodeZone;
            to.description = from.description;
            to.nodeScenario.assign(from.nodeScenario);
            for (int d = 1; d <= 9; d++)
            {
                to.mApproachs[d] = from.mApproachs[d]?.Duplicate(to);
            }
        }

        public void ConvertUnits(bool bToMetric)
        {
            // Lengths are divided by DECIMETER_TO_FEET going to metric and multiplied by it coming
            // back; speeds use 1.609344 km per mile.
            double fact = bToMetric ? 1 / GrapHelpUnitUnit.DECIMETER_TO_FEET : GrapHelpUnitUnit.DECIMETER_TO_FEET;
            double speedFact = bToMetric ? 1.609344 : 1 / 1.609344;
            // Each value is rounded to an integer, so converting back and forth can drift by
            // rounding.
            mCNodePoint.x = (int)Math.Round(mCNodePoint.x * fact);
            mCNodePoint.y = (int)Math.Round(mCNodePoint.y * fact);
            mCNodePoint.z = (int)Math.Round(mCNodePoint.z * fact);
            mCircleInsideRadius = (int)Math.Round(mCircleInsideRadius * fact);
            mCircleOutsideRadius = (int)Math.Round(mCircleOutsideRadius * fact);
            for (int d = 1; d <= 9; d++)
            {
                mApproachs[d]?.ConvertUnits(fact, speedFact);
            }
        }

        // Moves each leg to the keypad position its link points to; the lane groups and the neighbours follow.
        public void ExchangeApproachesByAzimuth()
        {
            // The old array is copied and the live one cleared, so ApproachIdToward sees each
            // position as free until a leg is placed there; when two legs point the same way, the
            // lower old number gets the exact position.
            CoreApproach[] old = (CoreApproach[])mApproachs.Clone();
            int[] map = new int[10];
            Array.Clear(mApproachs, 0, mApproachs.Length);
            for (int d = 1; d <= 9; d++)
            {
                CoreApproach app = old[d];
                // Legs whose source node is not in the network are left out of the new array.
                CoreNode src = app == null ? null : Net?.NetNode(app.mAppSourceNodeId);
                if (src == null)
                {
                    continue;
                }
                int nd = ApproachIdToward(src.mCNodePoint);
                // map takes old leg number to new (0 for dropped legs); it lets the lane groups
                // translate their destination leg numbers.
                map[d] = nd;
                app.mApproachId = nd;
                mApproachs[nd] = app;
                // The neighbour's leg back is told the new number at once, so the pairing survives
                // the move.
                src.SetReverseApproachFromNode(mNodeId, nd);
            }
            for (int d = 1; d <= 9; d++)
            {
                if (mApproachs[d] == null)
                {
                    continue;
                }
                mApproachs[d].ChangeLaneGroupsAppId(map);
                foreach (CoreLaneGroup lg in mApproachs[d].lngrps)
                {
                    if (lg != null)
                    {
                        // After the move each lane group's own leg number must match the slot its
                        // leg now sits in.
                        lg.mLaneGroupApproachId = d;
                    }
                }
            }
        }

        // The movement from leg d that stays on the named arterial: through if the far leg carries the name,
        // else the turn onto the leg that does. LN_NONE when leg d is not on the arterial.
        public DirectionEnum GetArterialDirection(int d, string arterial_name)
        {
            // Names are compared ignoring case; a missing leg has an empty name.
            if (!string.Equals(GetApproachName(d), arterial_name, StringComparison.OrdinalIgnoreCase))
            {
                return DirectionEnum.LN_NONE;
            }
            int next = GetArterialThruNodeAppId(d, arterial_name);
            if (next == 0)
            {
                return DirectionEnum.LN_NONE;
            }
            DirectionEnum dir = mApproachs[d].FindDirectionToApproach(next);
            // When the leg has no movement that leads to the arterial leg, through is assumed.
            return dir == DirectionEnum.LN_NONE ? DirectionEnum.LN_THRU : dir;
        }

        // As GetArterialDirection, but when no lane group heads along the arterial the through movement of
        // leg d carries it if it has volume.
        public DirectionEnum GetArterialDirectionWithVolume(int d, string arterial_name)
        {
            DirectionEnum dir = GetArterialDirection(d, arterial_name);
            // The arterial movement is kept only if leg d actually has a lane group for it.
            if (dir != DirectionEnum.LN_NONE && GetLG(d, dir) != null)
            {
                return dir;
            }
            CoreLaneGroup thru = GetLG(d, DirectionEnum.LN_THRU);
            return thru != null && thru.laneGroupScenario.mLaneGroupVolume > 0 ? DirectionEnum.LN_THRU : dir;
        }

        /// <summary>
        /// The through leg wins when it carries the name; otherwise the lowest-numbered other leg
        /// with that name, or 0.
        /// </summary>
        public int GetArterialThruNodeAppId(int app_id, string name)
        {
            int thru = FindClassicThruApproachId(app_id);
            if (thru != 0 && string.Equals(GetApproachName(thru), name, StringComparison.OrdinalIgnoreCase))
            {
                return thru;
            }
            for (int d = 1; d <= 9; d++)
            {
                if (d != app_id && mApproachs[d] != null && string.Equals(mApproachs[d].mApproachName, name, StringComparison.OrdinalIgnoreCase))
                {
                    return d;
                }
            }
            return 0;
        }

        /// <summary>
        /// Reads a public TNodeScenario field by name; a name with no such field makes GetField
        /// return null and the call throws, and the unboxing cast needs the field to be exactly
        /// double or bool.
        /// </summary>
        private double NodeScenarioDouble(string name) => (double)typeof(TNodeScenario).GetField(name).GetValue(nodeScenario);

        private bool NodeScenarioFlag(string name) => (bool)typeof(TNodeScenario).GetField(name).GetValue(nodeScenario);

        /// <summary>
        /// SetValue needs value of the field's own type, hence the explicit (double) casts in the
        /// callers.
        /// </summary>
        private void SetNodeScenario(string name, object value) => typeof(TNodeScenario).GetField(name).SetValue(nodeScenario, value);

        // HCM default pedestrian walking speed 3.5 ft/s (1.07 m/s) and start-up/clearance time 3 s.
        private float PedWalkSpeed(string edition)
        {
            // Field names are built from the edition, e.g. "HCM6th" gives dHCM6thTWSCPedWalkSpeed
            // and bHCM6thTWSCPedWalkSpeedUserChanged.
            double v = NodeScenarioDouble("d" + edition + "TWSCPedWalkSpeed");
            // A stored speed is used only when it is positive and marked as set by the user;
            // otherwise the default for the network's units applies.
            if (v > 0 && NodeScenarioFlag("b" + edition + "TWSCPedWalkSpeedUserChanged"))
            {
                return (float)v;
            }
            return Net != null && Net.mIsMetric ? 1.07f : 3.5f;
        }

        private float PedClearanceTime(string edition)
        {
            double v = NodeScenarioDouble("d" + edition + "TWSCPedClearanceTime");
            // Same rule as the walk speed: a positive, user-changed value or the 3 s default.
            return v > 0 && NodeScenarioFlag("b" + edition + "TWSCPedClearanceTimeUserChanged") ? (float)v : 3.0f;
        }

        /// <summary>
        /// Storing with userChanged false leaves the value in place but makes the getters return
        /// the default again.
        /// </summary>
        private void SetPedWalkSpeed(string edition, float value, bool userChanged)
        {
            SetNodeScenario("d" + edition + "TWSCPedWalkSpeed", (double)value);
            SetNodeScenario("b" + edition + "TWSCPedWalkSpeedUserChanged", userChanged);
        }

        private void SetPedClearanceTime(string edition, float value, bool userChanged)
        {
            SetNodeScenario("d" + edition + "TWSCPedClearanceTime", (double)value);
            SetNodeScenario("b" + edition + "TWSCPedClearanceTimeUserChanged", userChanged);
        }

        public float GetHCM2010TWSCPedClearanceTime() => PedClearanceTime("HCM2010");
        public float GetHCM2010TWSCPedWalkSpeed() => PedWalkSpeed("HCM2010");
        public float GetHCM6thTWSCPedClearanceTime() => PedClearanceTime("HCM6th");
        public float GetHCM6thTWSCPedWalkSpeed() => PedWalkSpeed("HCM6th");
        public float GetHCM7thTWSCPedClearanceTime() => PedClearanceTime("HCM7th");
        public float GetHCM7thTWSCPedWalkSpeed() => PedWalkSpeed("HCM7th");

        public void SetHCM2010TWSCPedClearanceTime(float aPedClearanceTime, bool aUserChanged = true) => SetPedClearanceTime("HCM2010", aPedClearanceTime, aUserChanged);
        public void SetHCM2010TWSCPedWalkSpeed(float aPedWalkSpeed, bool aUserChanged = true) => SetPedWalkSpeed("HCM2010", aPedWalkSpeed, aUserChanged);
        public void SetHCM6thTWSCPedClearanceTime(float aPedClearanceTime, bool aUserChanged = true) => SetPedClearanceTime("HCM6th", aPedClearanceTime, aUserChanged);
        public void SetHCM6thTWSCPedWalkSpeed(float aPedWalkSpeed, bool aUserChanged = true) => SetPedWalkSpeed("HCM6th", aPedWalkSpeed, aUserChanged);
        public void SetHCM7thTWSCPedClearanceTime(float aPedClearanceTime, bool aUserChanged = true) => SetPedClearanceTime("HCM7th", aPedClearanceTime, aUserChanged);
        public void SetHCM7thTWSCPedWalkSpeed(float aPedWalkSpeed, bool aUserChanged = true) => SetPedWalkSpeed("HCM7th", aPedWalkSpeed, aUserChanged);

        /// <summary>
        /// Each edition's analysis runs leg by leg on every present leg in order 1..9.
        /// </summary>
        public void PerformHCM2010_TWSC_PedestrianAnalysis()
        {
            for (int d = 1; d <= 9; d++)
            {
                mApproachs[d]?.PerformHCM2010_TWSC_PedestrianAnalysis();
            }
        }

        public void PerformHCM6th_TWSC_PedestrianAnalysis()
        {
            for (int d = 1; d <= 9; d++)
            {
                mApproachs[d]?.PerformHCM6th_TWSC_PedestrianAnalysis();
            }
        }

        public void PerformHCM7th_TWSC_PedestrianAnalysis()
        {
            for (int d = 1; d <= 9; d++)
            {
                mApproachs[d]?.PerformHCM7th_TWSC_PedestrianAnalysis();
            }
        }

        // The kind of a node as the reports number it: 1 signal, 2 unsignalized, 3 bend, 0 external.
        public int GetIntType(CoreNode Nd)
        {
            // A signal is tested before an unsignalized node and a bend; any other node gives 0.
            // The result depends only on Nd, not on this node.
            switch (Nd)
            {
                case CoreSignal _:
                    return 1;
                case CoreUnsig _:
                    return 2;
                case CoreBend _:
                    return 3;
            }
            return 0;
        }

        // NEMA phase numbering: the main street throughs are phases 2 and 6, the side street's 4 and 8; each
        // left turn takes the phase that pairs with the opposing through (1, 5, 3, 7); right turns run with
        // their through. Northbound (leg 2) or eastbound (leg 4) of the main street gets phase 2.
        public int GetMovementPhaseId(SIM_MainStreetOrientationEnum orientation, int approach_id, SIM_MovementEnum movement)
        {
            return NemaPhaseId(orientation, approach_id, movement);
        }

        public static int NemaPhaseId(SIM_MainStreetOrientationEnum orientation, int approach_id, SIM_MovementEnum movement)
        {
            // Legs 2 and 8 and the four diagonals count as north-south; 4 and 6 count as
            // east-west.
            bool ns = approach_id == 2 || approach_id == 8 || approach_id == 1 || approach_id == 3 || approach_id == 7 || approach_id == 9;
            // The leg belongs to the main street when its axis matches the orientation.
            bool main = (orientation == SIM_MainStreetOrientationEnum.MAIN_NORTH_SOUTH) == ns;
            // Legs 1 to 4 take the lower phase of each pair. E.g. main north-south: leg 2 through
            // 2, left 5; leg 8 through 6, left 1; leg 4 through 4, left 7; leg 6 through 8, left
            // 3.
            bool first = approach_id <= 4;
            int thru = main ? (first ? 2 : 6) : (first ? 4 : 8);
            // Every movement other than left, right turns included, takes the through phase.
            if (movement != SIM_MovementEnum.SIM_LEFT_MOVEMENT)
            {
                return thru;
            }
            switch (thru)
            {
                case 2: return 5;
                case 6: return 1;
                case 4: return 7;
                default: return 3;
            }
        }

        // The phase the network's phase template gives the movement (the template starts as the NEMA layout).
        public int GetTemplateMovementPhaseId(SIM_MainStreetOrientationEnum orientation, int approach_id, SIM_MovementEnum movement)
        {
            // Without a network or for a leg outside 1..9 the fixed NEMA numbering is used instead
            // of the template.
            if (Net == null || approach_id < 1 || approach_id > 9)
            {
                return NemaPhaseId(orientation, approach_id, movement);
            }
            // The template is indexed by orientation, leg and movement, so the enum values must
            // stay within the table's bounds.
            return Net.mTemplateMovementPhaseIds[(int)orientation, approach_id, (int)movement];
        }

        // The lane group upstream (through bends) that feeds leg d with the most lanes; returns its lanes.
        public int GetUpstreamLanesEx(int d, ref CoreNode intMax, ref int dMax, ref DirectionEnum lgMax, ref int lnAdj)
        {
            CoreApproach app = GetApproach(d);
            int max = 0;
            // All outputs are reset first, so they read null, 0 and LN_NONE when nothing feeds the
            // leg.
            intMax = null;
            dMax = 0;
            lgMax = DirectionEnum.LN_NONE;
            lnAdj = 0;
            if (app == null)
            {
                return 0;
            }
            CoreNode up = Net?.NetNode(app.mAppSourceNodeId);
            int exit = app.mReverseApproachId;
            // Passes through at most 20 bends; at each, the leg opposite the exit leads further
            // upstream, and exit becomes that upstream node's leg towards us.
            for (int guard = 0; up is CoreBend && guard < 20; guard++)
            {
                int thru = up.FindClassicThruApproachId(exit);
                CoreApproach next = up.GetApproach(thru);
                if (next == null)
                {
                    break;
                }
                exit = next.mReverseApproachId;
                up = Net.NetNode(next.mAppSourceNodeId);
            }
            if (up == null)
            {
                return 0;
            }
            for (int e = 1; e <= 9; e++)
            {
                for (DirectionEnum lg = DirectionEnum.LN_U_TURN; lg <= DirectionEnum.LN_RIGHT_TURN_2; lg++)
                {
                    CoreLaneGroup g = up.GetLG(e, lg);
                    // The strict > keeps the first group found among equal lane counts, scanning
                    // legs 1..9 and movements in enum order.
                    if (g != null && g.mDestinationApproachId == exit && g.mLaneGroupLanesNumber > max)
                    {
                        max = g.mLaneGroupLanesNumber;
                        intMax = up;
                        dMax = e;
                        lgMax = lg;
                    }
                }
            }
            // E.g. leg d with 3 lanes fed by a 2-lane group gives 2 and lnAdj 1; with no feeding
            // group the result is 0 and lnAdj is all of leg d's lanes.
            lnAdj = app.ApproachLanesNumberWithoutStorage() - max;
            return max;
        }

        // The legs that stand for the data directions NB, SB, EB, WB and the two diagonals: the leg on the
        // side the traffic comes from, or the nearest diagonal leg when that one is missing.
        public void MapDataDirs(ref int[] dirs)
        {
            // dirs is replaced when null or shorter than six entries; otherwise the caller's array
            // is filled in place.
            if (dirs == null || dirs.Length < 6)
            {
                dirs = new int[6];
            }
            // Rows are NB, SB, EB, WB; each lists the leg on the side the traffic comes from, then
            // the two diagonals beside it.
            int[][] candidates =
            {
                new[] { 2, 1, 3 },
                new[] { 8, 9, 7 },
                new[] { 4, 1, 7 },
                new[] { 6, 3, 9 },
            };
            // used keeps one leg from standing for two directions; e.g. legs 1, 6 and 8 give NB 1,
            // SB 8, EB 0 (1 is taken), WB 6.
            var used = new bool[10];
            for (int k = 0; k < 4; k++)
            {
                dirs[k] = 0;
                foreach (int d in candidates[k])
                {
                    if (mApproachs[d] != null && !used[d])
                    {
                        dirs[k] = d;
                        used[d] = true;
                        break;
                    }
                }
            }
            dirs[4] = dirs[5] = 0;
            // Legs not yet used fill the two diagonal entries in leg order; a third leftover leg
            // is marked used but has no entry.
            for (int d = 1; d <= 9; d++)
            {
                if (mApproachs[d] != null && !used[d])
                {
                    if (dirs[4] == 0) dirs[4] = d;
                    else if (dirs[5] == 0) dirs[5] = d;
                    used[d] = true;
                }
            }
        }

        // Merges the data of the same node of another scenario or network: lanes (with the geometry check),
        // volumes and timing, as the options ask. The messages tell what could not be merged.
        public bool mergeInt(CoreNode int2, SetOf<sMergeOptionsEnum> opts, System.Collections.Generic.List<SynchroStudioCore.Synchro.Models.NetworkMergeMessageModel> mergeMessages, int selectedApproachId)
        {
            // Messages carry this network's id, or Guid.Empty when mNodeNet is not a CoreNetwork.
            Guid scenario = (mNodeNet as CoreNetwork)?.NetworkID ?? Guid.Empty;
            void Message(SynchroStudioCore.Synchro.Models.NetworkMergeMessageType type, ValidationMessageType level)
            {
                mergeMessages?.Add(new SynchroStudioCore.Synchro.Models.NetworkMergeMessageModel { ScenarioId = scenario, IntersectionId = mNodeId, Message = type, MessageType = level });
            }
            if (int2 == null)
            {
                Message(SynchroStudioCore.Synchro.Models.NetworkMergeMessageType.IntersectionNotPresentInTargetScenario, ValidationMessageType.Warning);
                return false;
            }
            // A change of control type only warns; the merge goes on.
            if ((this is CoreSignal) != (int2 is CoreSignal) && opts.Contains(sMergeOptionsEnum.moTiming))
            {
                Message(this is CoreSignal ? SynchroStudioCore.Synchro.Models.NetworkMergeMessageType.ControlTypeChnage_SignalizedToUnsignalized
                    : SynchroStudioCore.Synchro.Models.NetworkMergeMessageType.ControlTypeChnage_UnsignalizedToSignalized, ValidationMessageType.Warning);
            }
            // Geometry is checked on all legs before anything is changed, so a mismatch leaves
            // this node untouched.
            for (int d = 1; d <= 9; d++)
            {
                if ((mApproachs[d] == null) != (int2.mApproachs[d] == null))
                {
                    Message(SynchroStudioCore.Synchro.Models.NetworkMergeMessageType.GeometriesDiffer, ValidationMessageType.Error);
                    return false;
                }
            }
            for (int d = 1; d <= 9; d++)
            {
                // A positive selectedApproachId restricts the merge to that one leg.
                if (mApproachs[d] == null || (selectedApproachId > 0 && d != selectedApproachId))
                {
                    continue;
                }
                for (int k = (int)DirectionEnum.LN_U_TURN; k <= (int)DirectionEnum.LN_RIGHT_TURN_2; k++)
                {
                    CoreLaneGroup to = mApproachs[d].lngrps[k];
                    CoreLaneGroup from = int2.mApproachs[d].lngrps[k];
                    if (opts.Contains(sMergeOptionsEnum.moLane))
                    {
                        // With lanes merged, a movement missing in the source is removed here too.
                        if (from == null)
                        {
                            mApproachs[d].lngrps[k] = null;
                            continue;
                        }
                        if (to == null)
                        {
                            to = NetworkObjectFactory.Of(mNodeNet).CreateLaneGroup(mApproachs[d], mNodeNet, k);
                            mApproachs[d].AssignLaneGroup((DirectionEnum)k, to);
                        }
                        to.mLaneGroupLanesNumber = from.mLaneGroupLanesNumber;
                        to.mLaneWidth = from.mLaneWidth;
                        to.mIsSharedBySettings = from.mIsSharedBySettings;
                        to.mDestinationApproachId = from.mDestinationApproachId;
                        to.mDestinationNodeId = from.mDestinationNodeId;
                    }
                    // Volumes and phases are copied only where both groups exist after the lane
                    // step; without moLane, a group missing on either side is skipped.
                    if (opts.Contains(sMergeOptionsEnum.moVolume) && to != null && from != null)
                    {
                        to.laneGroupScenario.mLaneGroupVolume = from.laneGroupScenario.mLaneGroupVolume;
                        to.laneGroupScenario.mPeakHourFactor = from.laneGroupScenario.mPeakHourFactor;
                        to.laneGroupScenario.growthFactor = from.laneGroupScenario.growthFactor;
                    }
                    if (opts.Contains(sMergeOptionsEnum.moTiming) && to != null && from != null)
                    {
                        for (int pp = 0; pp <= 1; pp++)
                        {
                            // Both rows of mControlPhaseIds are copied over the target's full
                            // width.
                            for (int pos = 0; pos < to.laneGroupScenario.mControlPhaseIds.GetLength(1); pos++)
                            {
                                to.laneGroupScenario.mControlPhaseIds[pp, pos] = from.laneGroupScenario.mControlPhaseIds[pp, pos];
                            }
                        }
                    }
                }
                if (opts.Contains(sMergeOptionsEnum.moLane))
                {
                    mApproachs[d].mStorageLength[0] = int2.mApproachs[d].mStorageLength[0];
                    mApproachs[d].mStorageLength[1] = int2.mApproachs[d].mStorageLength[1];
                    mApproachs[d].mFStorageLanes[0] = int2.mApproachs[d].mFStorageLanes[0];
                    mApproachs[d].mFStorageLanes[1] = int2.mApproachs[d].mFStorageLanes[1];
                }
            }
            if (opts.Contains(sMergeOptionsEnum.moTiming) && this is CoreSignal sig && int2 is CoreSignal sig2)
            {
                // The source plan is duplicated and cleared before its master flag and
                // coordination mode are set, and this node is moved from its old plan to the new
                // one.
                CoreTimePlan tp = sig2.mSignalTimePlan.Duplicate(mNodeNet);
                tp.clear();
                // The master flag carries over only when the source node was the plan's first
                // node.
                tp.mFirstNodeIsMaster = sig2.mSignalTimePlan.mFirstNodeIsMaster && sig2.mSignalTimePlan.FNodeIDs[0] == int2.mNodeId;
                tp.mCoordinationMode = sig2.mSignalTimePlan.mCoordinationMode;
                tp.AddRef(mNodeId);
                sig.mSignalTimePlan.RemoveRef(mNodeId);
                sig.mSignalTimePlan = tp;
            }
            // Reached only when nothing failed; the info message marks the node as merged.
            Message(SynchroStudioCore.Synchro.Models.NetworkMergeMessageType.DataMerged, ValidationMessageType.Info);
            return true;
        }

        /// <summary>
        /// Stage 2 refreshes the lane utilisation factor of every lane group on every leg.
        /// </summary>
        public virtual void RecalcStage2(int stage)
        {
            for (int d = 1; d <= 9; d++)
            {
                if (mApproachs[d] == null)
                {
                    continue;
                }
                foreach (CoreLaneGroup lg in mApproachs[d].lngrps)
                {
                    lg?.UpdateLaneUtilFactor();
                }
            }
        }

        public void RecalcUnsig()
        {
            // Only unsignalized nodes run stage 1 here; for any other node this does nothing.
            if (this is CoreUnsig)
            {
                RecalcStage1(0);
            }
        }

        // The lane group of the same movement at the other end of leg d's link (the opposite direction).
        public CoreLaneGroup ReverseLaneGroup(int d, DirectionEnum lg)
        {
            // Null when leg d, its far leg or a valid movement index is missing.
            CoreApproach rev = GetApproach(d)?.ReverseApp();
            if (rev == null || lg < DirectionEnum.LN_U_TURN || lg > DirectionEnum.LN_RIGHT_TURN_2)
            {
                return null;
            }
            return rev.lngrps[(int)lg];
        }

        public virtual void SetNodeData(int dat, SIM_DataTypeEnum itm)
        {
            switch (itm)
            {
                case SIM_DataTypeEnum.itCBD:
                    bCBD = dat != 0;
                    break;
                case SIM_DataTypeEnum.itNodeNumber:
                    // The network is given the new and the current number, so the change goes
                    // through the network rather than being set on mNodeId here.
                    Net?.ChangeNetNodeId(dat, mNodeId);
                    break;
                case SIM_DataTypeEnum.itInRad:
                    mCircleInsideRadius = dat;
                    break;
                case SIM_DataTypeEnum.itOutRad:
                    mCircleOutsideRadius = dat;
                    break;
                case SIM_DataTypeEnum.itNLanes:
                    mCircleLanesNumber = dat;
                    break;
                case SIM_DataTypeEnum.itElevation:
                    mCNodePoint.z = dat;
                    break;
                default:
                    // Items not handled by the node go to its timing plan; where GetTimePlan gives
                    // null, as in this class, they are dropped.
                    GetTimePlan()?.SetNodeData(dat, itm);
                    break;
            }
        }

        // Files before version 7 had no link distances of their own: they are measured between the nodes.
        public void UpdatetoVer7()
        {
            for (int d = 1; d <= 9; d++)
            {
                CoreApproach app = mApproachs[d];
                // Only legs whose stored distance is 0 are measured; legs with a distance keep it.
                if (app != null && app.InputApproachLinkDistance() == 0)
                {
                    app.mInputApproachLinkDistance.mDataAndFlag = app.FindLinkDistanceBetweenNodes();
                }
            }
        }
    }
}
