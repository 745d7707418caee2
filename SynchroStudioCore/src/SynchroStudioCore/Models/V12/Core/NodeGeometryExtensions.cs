using System.Runtime.CompilerServices;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Interfaces;
using SynchroStudioCore.Models.V12.Geometry;

namespace SynchroStudioCore.Models.V12.Core
{
    // `node.geometry` / `approach.mApproachNode.geometry` (HCM pedestrian units, roundabout presenters): the lane
    // geometry of a node's links; a roundabout's is a RoundaboutGeometry, an owner that is no node has none.
    public static class NodeGeometryExtensions
    {
        // One geometry per node, so that the links' geometry the simulation computes in steps (and the links of the
        // neighbouring nodes read) stays; it is made again when the node becomes or stops being a roundabout.
        private static readonly ConditionalWeakTable<CoreNode, NodeGeometry> Geometries = new();

        /// <summary>
        /// An owner that is not a CoreNode, including null, has no geometry.
        /// </summary>
        extension(IBaseClass owner)
        {
            public NodeGeometry geometry
            {
                get
                {
                    if (owner is not CoreNode node)
                        return null;
                    // Either the control type or the scenario's unsignalized type makes the node a
                    // roundabout. A null nodeScenario counts as not a roundabout.
                    bool circle = node.GetControlType() == ControlTypeEnum.CIRCLE_CONTROLLER_TYPE
                        || node.nodeScenario?.mUnsigNodeType == ControlTypeEnum.CIRCLE_CONTROLLER_TYPE;
                    // `is` binds tighter than `!=`, so this rebuilds when no geometry is cached or
                    // the cached kind no longer matches the roundabout state.
                    if (!Geometries.TryGetValue(node, out NodeGeometry g) || g is RoundaboutGeometry != circle)
                    {
                        g = circle ? new RoundaboutGeometry(node) : new NodeGeometry(node);
                        // AddOrUpdate replaces the stale entry. The weak table drops an entry with
                        // its node, so deleted nodes need no removal.
                        Geometries.AddOrUpdate(node, g);
                    }
                    return g;
                }
            }
        }
    }
}
