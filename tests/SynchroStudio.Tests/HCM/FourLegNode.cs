using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioTests.HCM
{
    // The unsignalized four-leg node of the roundabout and all-way-stop tests: node 1 with external nodes to the
    // west (2), east (3), south (4) and north (5); each leg one lane that the left, through and right share.
    internal static class FourLegNode
    {
        /// <summary>
        /// Approach ids on node 1, by direction of travel; EB enters from node 2 in the west.
        /// </summary>
        internal const int EB = 4, WB = 6, NB = 2, SB = 8;

        internal static CoreUnsig Build(CoreNetwork net)
        {
            var node = (CoreUnsig)net.BuildNode(eObjType.OT_UNSIG, 1);
            // Node 1 sits at the origin with each neighbour 1000 away; these positions place each
            // approach on its leg.
            node.mCNodePoint = new PointInfo { x = 0, y = 0 };
            int[] ids = { 2, 3, 4, 5 };
            int[] xs = { -1000, 1000, 0, 0 };
            int[] ys = { 0, 0, -1000, 1000 };
            for (int i = 0; i < ids.Length; i++)
            {
                net.BuildNode(eObjType.OT_NODE, ids[i]).mCNodePoint = new PointInfo { x = xs[i], y = ys[i] };
                // Both directions are linked: node 1 gets an approach from the neighbour, and the
                // neighbour gets one from node 1.
                node.AddApproachFromNode(ids[i], 0, true);
                net.NetNode(ids[i]).AddApproachFromNode(1, 0, true);
            }
            return node;
        }

        // Volumes of a leg, PHF 1.00, no growth, no heavy vehicles.
        internal static void Volumes(CoreNode node, int app, int left, int thru, int right)
        {
            int[] v = { left, thru, right };
            DirectionEnum[] dirs = { DirectionEnum.LN_LEFT_TURN, DirectionEnum.LN_THRU, DirectionEnum.LN_RIGHT_TURN };
            for (int i = 0; i < dirs.Length; i++)
            {
                CoreLaneGroup lg = node.GetLG(app, dirs[i]);
                // Only the through group has a lane; the left and right groups have 0 lanes and
                // share it.
                lg.mLaneGroupLanesNumber = dirs[i] == DirectionEnum.LN_THRU ? 1 : 0;
                lg.laneGroupScenario.mLaneGroupVolume = v[i];
                // 100 here stands for a factor of 1.00: no growth, and a PHF of 1.00 on the next
                // line.
                lg.laneGroupScenario.growthFactor = 100;
                lg.laneGroupScenario.mPeakHourFactor = 100;
                lg.laneGroupScenario.mHeavyVehicles = 0;
            }
        }
    }
}
