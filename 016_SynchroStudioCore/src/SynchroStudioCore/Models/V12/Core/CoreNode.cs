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
    public class CoreNode : BaseClass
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

        public CoreApproach[] mApproachs = new CoreApproach[10];
        public IBaseClass mNodeNet;
        public TNodeScenario nodeScenario;

        public int[] CircleExitLanesNumber { get; set; } = new int[10];
        public int[] IdleExitRightLanes { get; set; } = new int[10];

        public CoreNode(IBaseClass own, IBaseClass net) : this(own, net, 0)
        {
        }

        public CoreNode(IBaseClass own, IBaseClass a_net, int idNum) : base(own, a_net, idNum)
        {
            mNodeNet = a_net;
            nodeScenario = new TNodeScenario(this, a_net);
            clear();
            mNodeId = idNum;
        }

        protected override void BuildFieldMap()
        {
            base.BuildFieldMap();
            FieldMap.Add(new TIntegerField(nameof(mNodeId), this));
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

        public void Accept(NetworkVisitorBase netVisitor)
        {
            netVisitor.Visit(this);
            for (int d = 1; d <= 9; d++)
            {
                mApproachs[d]?.Accept(netVisitor);
            }
        }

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

        public CoreLaneGroup GetLG(int d, DirectionEnum lg)
        {
            CoreApproach app = GetApproach(d);
            if (app == null || lg < DirectionEnum.LN_U_TURN || lg > DirectionEnum.LN_RIGHT_TURN_2)
            {
                return null;
            }
            return app.lngrps[(int)lg];
        }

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

        // The leg a vehicle entering from enter_approach_id goes straight on to: the opposite leg, else the
        // leg nearest to opposite; at a node of two legs, the other one.
        public virtual int FindClassicThruApproachId(int enter_approach_id)
        {
            if (GetApproach(enter_approach_id) == null)
            {
                return 0;
            }
            int[] tries = { 4, 3, 5, 2, 6 };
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
            CoreNode node = this;
            int d = approach_id;
            for (int guard = 0; guard < 100; guard++)
            {
                CoreApproach app = node.GetApproach(d);
                if (app == null)
                {
                    return 0;
                }
                CoreNode next = Net?.NetNode(app.mAppSourceNodeId);
                if (next == null)
                {
                    return 0;
                }
                int rev = app.mReverseApproachId;
                bool stop = next is CoreSignal || (bUnsigOK && next is CoreUnsig);
                if (stop)
                {
                    reverse_approach_id = rev;
                    return next.mNodeId;
                }
                if (!next.IsIntersectionOrBend() || next == this)
                {
                    return 0;
                }
                d = next.FindClassicThruApproachId(rev);
                node = next;
            }
            return 0;
        }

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
                CoreApproach rev = app?.ReverseApp();
                if (rev == null)
                {
                    break;
                }
                time += rev.CalcTravelTime();
                dist += rev.InputApproachLinkDistance();
                CoreNode next = Net.NetNode(app.mAppSourceNodeId);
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
            double ang = Math.Atan2(other.y - mCNodePoint.y, other.x - mCNodePoint.x) * 180 / Math.PI;
            if (ang < 0)
            {
                ang += 360;
            }
            int[] byOctant = { 6, 9, 8, 7, 4, 1, 2, 3 };
            int oct = (int)Math.Round(ang / 45) % 8;
            for (int k = 0; k < 8; k++)
            {
                int d = byOctant[(oct + (k % 2 == 0 ? k / 2 : 8 - (k + 1) / 2)) % 8];
                if (mApproachs[d] == null)
                {
                    return d;
                }
            }
            return 0;
        }

        // Adds the leg linking this node to from_node_id (placed by direction) and pairs it with the leg of the
        // other node that links back; set_lanes gives the legs' movements one lane each.
        public void AddApproachFromNode(int from_node_id, int to_node_id = 0, bool set_lanes = false)
        {
            CoreNode from = Net?.NetNode(from_node_id);
            if (from == null || FindApproachIdFromNode(from_node_id) != 0)
            {
                return;
            }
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
            app.mInputApproachLinkDistance.mDataAndFlag = (int)Math.Round(Math.Sqrt(dx * dx + dy * dy));
            mApproachs[d] = app;
            int rev = from.FindApproachIdFromNode(mNodeId);
            if (rev != 0)
            {
                app.mReverseApproachId = rev;
                from.SetReverseApproachFromNode(mNodeId, d);
            }
            if (set_lanes)
            {
                UpdateLaneGroups();
                from.UpdateLaneGroups();
            }
        }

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
                SetLaneGroup(app, DirectionEnum.LN_RIGHT_TURN, right != thru ? right : 0);
                SetLaneGroup(app, DirectionEnum.LN_THRU, thru);
                SetLaneGroup(app, DirectionEnum.LN_LEFT_TURN, left != thru && left != right ? left : 0);
            }
        }

        private void SetLaneGroup(CoreApproach app, DirectionEnum dir, int dest)
        {
            if (dest == 0 || dest == app.mApproachId)
            {
                app.lngrps[(int)dir] = null;
                return;
            }
            CoreLaneGroup lg = app.lngrps[(int)dir];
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
            int d = FindApproachIdFromNode(old_node_id);
            if (d == 0)
            {
                return;
            }
            mApproachs[d] = null;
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

        public void MoveBy(PointInfo pi1, PointInfo pi2)
        {
            mCNodePoint.x += pi2.x - pi1.x;
            mCNodePoint.y += pi2.y - pi1.y;
            mCNodePoint.z += pi2.z - pi1.z;
        }

        public void AddToNodeCurrentChanges(SetOf<ChangeEnumsSetEnum> dir)
        {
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
            var node = (CoreNode)src;
            assign(node);
            nodeScenario.assign(node.nodeScenario);
            for (int d = 1; d <= 9; d++)
            {
                mApproachs[d] = node.mApproachs[d]?.Duplicate(this);
            }
        }

        public virtual CoreNode Duplicate(IBaseClass own)
        {
            CoreNode n = Net != null ? Net.BuildNode(objectType(), mNodeId) : new CoreNode(own, mNodeNet, mNodeId);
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
            return bRaw ? app.ApproachLanesNumber() : app.ApproachLanesNumberWithoutStorage();
        }

        public virtual void RecalcStage1(int stage)
        {
            for (int d = 1; d <= 9; d++)
            {
                mApproachs[d]?.UpdateSourceNodeAppReceivingLanes();
            }
        }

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
    }
}
