using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Interfaces;
using SynchroStudioCore.Models.V12.Geometry;

namespace SynchroStudioCore.Models.V12.Core
{
    // `node.geometry` / `approach.mApproachNode.geometry` (HCM pedestrian units, roundabout presenters): the lane
    // geometry of a node's links; a roundabout's is a RoundaboutGeometry, an owner that is no node has none.
    public static class NodeGeometryExtensions
    {
        extension(IBaseClass owner)
        {
            public NodeGeometry geometry => owner is CoreNode node
                ? (node.GetControlType() == ControlTypeEnum.CIRCLE_CONTROLLER_TYPE
                   || node.nodeScenario?.mUnsigNodeType == ControlTypeEnum.CIRCLE_CONTROLLER_TYPE
                    ? new RoundaboutGeometry(node) : new NodeGeometry(node))
                : null;
        }
    }
}
