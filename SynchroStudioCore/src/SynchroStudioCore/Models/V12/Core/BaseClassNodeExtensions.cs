using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Interfaces;

namespace SynchroStudioCore.Models.V12.Core
{
    // `approach.mApproachNode.mCNodePoint`, `.GetAdjacentNodeId(...)` and the like (the map's volume diagrams): an
    // approach's owner is its node; these read the node's point and legs. An owner that is no node has no legs.
    public static class BaseClassNodeExtensions
    {
        extension(IBaseClass owner)
        {
            // An owner that is not a node gives the default point.
            public PointInfo mCNodePoint => (owner as CoreNode)?.mCNodePoint ?? default;

            public int GetAdjacentNodeId(int approach_id) => (owner as CoreNode)?.GetAdjacentNodeId(approach_id) ?? 0;

            // An owner that is not a node returns the same approach id, as if the approach were
            // its own neighbour.
            public int FindNeighborApproachId(int approach_id, SIM_LeftRightTypeEnum to_left_right)
                => (owner as CoreNode)?.FindNeighborApproachId(approach_id, to_left_right) ?? approach_id;

            // An owner that is not a node reports 0 lanes.
            public int GetLinkMainLanesNumber(int d, bool bRaw = false) => (owner as CoreNode)?.GetLinkMainLanesNumber(d, bRaw) ?? 0;
        }
    }
}
