using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

// The lane geometry of a node's links as the HCM pedestrian, bicycle and roundabout units read it
// (`node.geometry.GetLink(id)`, `GetReverseLink(id)`, `GetStopBarLength`, `NotRTOnlyLanesNumber`,
// `LinkMainLanesNumber`, `MergeRightAddedLanesNumber`, `CircleExitLanesNumber(id)`), with only those members;
// computed from the network model's approaches and lane groups.
namespace SynchroStudioCore.Models.V12.Geometry
{
    public partial class NodeGeometry
    {
        protected readonly CoreNode mNode;

        public NodeGeometry(CoreNode node)
        {
            mNode = node;
        }

        // The link that enters the node on the leg (its lanes end at this node's stop bar).
        public LinkGeometry GetLink(int approachId)
        {
            CoreApproach app = mNode?.GetApproach(approachId);
            if (app == null)
                return null;
            // One geometry per leg, kept while the approach stays the same (the simulation computes it in steps;
            // a changed approach gets a new one); a curved leg has a curved link's geometry.
            LinkGeometry link = approachId < mLinks.Length ? mLinks[approachId] : null;
            // Rebuild the geometry when the approach object was replaced, when its checksum
            // changed, or when its curved flag no longer matches the geometry's type.
            if (link == null || link.Approach != app || link.ApproachCheckSum != app.CheckSum() || link is CurvedLinkGeometry != app.mApproachIsCurved)
            {
                link = app.mApproachIsCurved ? new CurvedLinkGeometry(this, app) : new LinkGeometry(this, app);
                if (approachId < mLinks.Length)
                    mLinks[approachId] = link;
            }
            return link;
        }

        /// <summary>
        /// Ten slots indexed by approach id; legs use 1 to 9. An id of 10 or more gets a new
        /// geometry on every call.
        /// </summary>
        private readonly LinkGeometry[] mLinks = new LinkGeometry[10];

        // The link that leaves the node on the same leg: the adjacent node's approach that points back here.
        public LinkGeometry GetReverseLink(int approachId)
        {
            // Null when the leg has no approach or the node's network is not a CoreNetwork.
            if (mNode?.GetApproach(approachId) == null || !(mNode.GetNodeNet() is CoreNetwork net))
                return null;
            CoreNode far = net.NetNode(mNode.GetAdjacentNodeId(approachId));
            CoreApproach back = far?.GetApproach(far.FindApproachIdFromNode(mNode.mNodeId));
            if (back == null)
                return null;
            // lanes added on the right of the leaving link by this node's right turns that run into it in a lane of their own
            int added = 0;
            for (int d = 1; d <= 9; d++)
            {
                CoreApproach from = mNode.GetApproach(d);
                CoreLaneGroup rt = from?.lngrps[(int)DirectionEnum.LN_RIGHT_TURN];
                // The leg itself is skipped. Only right turns from other legs that are destined
                // for this leg add lanes.
                if (from != null && d != approachId && rt != null && rt.mDestinationApproachId == approachId)
                    added += from.mRightTurnAddedLanesNumber;
            }
            // This is built anew on every call and is not cached like GetLink.
            return new LinkGeometry(back, added);
        }
    }

    public partial class RoundaboutGeometry : NodeGeometry
    {
        public RoundaboutGeometry(CoreNode node) : base(node)
        {
        }

        // The lanes that leave the circle on the leg.
        public int CircleExitLanesNumber(int approachId)
        {
            // 0 when the leg has no link leaving it.
            return GetReverseLink(approachId)?.LinkMainLanesNumber ?? 0;
        }
    }

    public partial class LinkGeometry
    {
        public readonly CoreApproach Approach;
        private int mMergeRightAdded;

        /// <summary>
        /// With the default of 0 the link has no merge-added lanes.
        /// </summary>
        public LinkGeometry(CoreApproach approach, int mergeRightAddedLanes = 0)
        {
            Approach = approach;
            mMergeRightAdded = mergeRightAddedLanes;
        }

        // Lanes at the stop bar that are not right-turn-only lanes (U-turn, left and through groups).
        public int NotRTOnlyLanesNumber => Approach.GetNotRTOnlyLanesNumber();

        // Lanes along the link, without the storage bays at its end.
        public int LinkMainLanesNumber => Approach.CalcNumlanes().linkMainLanesNumber;

        // Lanes added on the right at the start of the link for merging right turns.
        public int MergeRightAddedLanesNumber => mMergeRightAdded;

        // Width across the lanes at the stop bar in feet (a metric network keeps lane widths in tenths of metres).
        public int GetStopBarLength()
        {
            bool metric = (Approach.mApproachNet as CoreNetwork)?.mIsMetric ?? false;
            double width = 0;
            foreach (CoreLaneGroup lg in Approach.lngrps)
            {
                // Null groups and groups with zero or negative lanes add no width.
                if (lg == null || lg.mLaneGroupLanesNumber <= 0)
                    continue;
                // A metric width of 36 is 3.6 m, converted by METER_TO_FEET. Two such lanes add
                // twice that.
                width += lg.mLaneGroupLanesNumber * (metric ? lg.mLaneWidth / 10.0 * GrapHelpUnitUnit.METER_TO_FEET : lg.mLaneWidth);
            }
            // Halves round up in size, e.g. 23.5 becomes 24.
            return (int)Math.Round(width, MidpointRounding.AwayFromZero);
        }
    }
}
