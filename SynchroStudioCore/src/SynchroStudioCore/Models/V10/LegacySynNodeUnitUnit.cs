namespace SynchroStudioCore.Models.V10
{
    // Helpers of the legacy node unit.
    public static class LegacySynNodeUnitUnit
    {
        /// <summary>
        /// The node's network must be a TCNetwork.
        /// </summary>
        public static TCNetwork GetNetworkByNode(TCNode node)
        {
            return (TCNetwork)node.GetNodeNet();
        }
    }
}

namespace SynchroStudioCore.Models.V10
{
    // Helpers of the legacy detector template unit.
    public static class LegacySynDetectTemplUnitUnit
    {
        /// <summary>
        /// Throws if owner is not a TCNetwork.
        /// </summary>
        public static TCNetwork GetNetD(TCDetectTemplate template)
        {
            return (TCNetwork)template.owner;
        }
    }
}
