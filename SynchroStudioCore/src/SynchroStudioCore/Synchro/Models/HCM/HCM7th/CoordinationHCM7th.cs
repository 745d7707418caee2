using SynchroStudioCore.Common.SupportClasses;

// The platoon ratio that HCM7th_Signal.PlatoonRate and the traffic-characteristics reader take for a lane group the
// user has not overridden.
namespace SynchroStudioCore.Synchro.Models.HCM.HCM7th
{
    public partial class CoordinationHCM7th
    {
        // HCM 7th Ed. Exhibit 19-13 default platoon ratios: arrival type 3 (random, isolated) 1.000; arrival type 4
        // (favourable progression from an upstream coordinated signal) 1.333.
        public const float RandomArrivalPlatoonRatio = 1.000f;
        public const float CoordinatedArrivalPlatoonRatio = 1.333f;

        /// <summary>
        /// Returns 1.333 only for a through movement on an existing approach (1..9) where this node
        /// and the signal at the adjacent node both run coordinated control; anything else,
        /// including a node that is not a signal, gets 1.000.
        /// </summary>
        public float GetPlatoonRate(TBaseClass hcm_node, int approachIndex, DirectionEnum dir)
        {
            if (!(hcm_node is TSSignal node) || approachIndex < 1 || approachIndex > 9 || node.mApproachs[approachIndex] == null)
                return RandomArrivalPlatoonRatio;
            // Only through movements arrive in the platoon released by the upstream signal.
            if (dir != DirectionEnum.LN_THRU)
                return RandomArrivalPlatoonRatio;
            if (node.GetControlType() != ControlTypeEnum.ACT_COORDINATED_CONTROLLER_TYPE)
                return RandomArrivalPlatoonRatio;
            if (!(node.GetNodeNet() is TSNetwork net))
                return RandomArrivalPlatoonRatio;
            // An adjacent id of 0 is treated as no node at the far end.
            int upstream = node.GetAdjacentNodeId(approachIndex);
            if (upstream == 0 || !(net.nodes[upstream] is TSSignal up) ||
                up.GetControlType() != ControlTypeEnum.ACT_COORDINATED_CONTROLLER_TYPE)
                return RandomArrivalPlatoonRatio;
            return CoordinatedArrivalPlatoonRatio;
        }
    }
}
