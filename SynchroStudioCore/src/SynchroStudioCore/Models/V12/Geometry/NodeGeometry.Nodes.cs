using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Models.V12.Geometry
{
    // The graphical node's part of the node geometry (callers: TNode, TSignalized, TCircle,
    // TCircleNodePathCurve, TLink): the node's point and elevation in the drawing's units (tenths of network
    // units, as the link and lane geometry use them) and the neighbouring legs.
    public partial class NodeGeometry
    {
        // The network model's node the geometry is of.
        public CoreNode Node => mNode;

        // Elevation of the node (tenths of network units).
        public int NodeElevation => mNode.mCNodePoint.z * 10;

        // Centre point of the node (tenths of network units).
        public PointInfo NodePoint
        {
            get
            {
                PointInfo pt;
                // Network coordinates are scaled by 10 into tenths, e.g. x = 150 gives 1500. z
                // goes through NodeElevation so it gets the same scale.
                pt.x = mNode.mCNodePoint.x * 10;
                pt.y = mNode.mCNodePoint.y * 10;
                pt.z = NodeElevation;
                return pt;
            }
        }

        // The next leg of the node that has an approach, on the right (counterclockwise) or on the left of leg approachId.
        public int FindNeighborLinkId(int approachId, SIM_LeftRightTypeEnum toLeftRight)
        {
            // The approach id names the leg, so the returned approach id is also the neighbouring
            // link's id.
            return mNode.FindNeighborApproachId(approachId, toLeftRight);
        }
    }
}
