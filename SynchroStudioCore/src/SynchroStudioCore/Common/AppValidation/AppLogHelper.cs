using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Common.AppValidation
{
    public static class AppLogHelper
    {

        /*
        * Returns the log node token for the given node.
        */
        public static string LogNodeInfo(int node_id)
        {
            // Every helper here starts with the same node token, so all log lines for a node share
            // one prefix.
            return CommonConstants.SIM_NODE_LOG_TOKEN + GrapHelpUnitUnit.dStr(node_id);
        }


        /// <summary>
        /// Returns the log node approach token for the given node.
        /// </summary>
        public static string LogApproachInfo(int node_id, int d)
        {
            // d is one-based: d - 1 picks the label, so d = 0 or a d past the table end throws
            // IndexOutOfRangeException.
            return CommonConstants.SIM_NODE_LOG_TOKEN + GrapHelpUnitUnit.dStr(node_id) + " " +
                   GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[d - 1];
        }


        /// <summary>
        /// Returns the log node movement token for the given node.
        /// </summary>
        public static string LogLaneGroupInfo(int node_id, int d, DirectionEnum f)
        {
            return CommonConstants.SIM_NODE_LOG_TOKEN + GrapHelpUnitUnit.dStr(node_id) + " " +
                   GrapHelpUnitUnit.MovementStr(d, f);
        }

        /// <summary>
        /// Returns the log phase info token
        /// </summary>
        public static string LogPhaseInfo(int node_id, int p, string phase_str)
        {
            // The phase number follows a literal " Phase:" marker, then a space and the caller's
            // phase text.
            return CommonConstants.SIM_NODE_LOG_TOKEN + GrapHelpUnitUnit.dStr(node_id) + " Phase:" +
                   GrapHelpUnitUnit.dStr(p) + " " + phase_str;
        }
    }
}
