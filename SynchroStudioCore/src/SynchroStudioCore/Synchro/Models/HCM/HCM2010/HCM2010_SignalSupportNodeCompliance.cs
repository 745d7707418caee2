/*
 * Passes the 2010 node data's local approach table and its left, through and right lane-group
 * tables to the shared compliance helpers, and returns their results.
 */
using SynchroStudioCore.Models.V12.Core;

// The HCM 2010 signalized node-compliance check (HCM_SignalSupportNodeComplianceBase) on the edition's node data
// (HCM2010_SignalNodeData, HCM2010_Signal.cs), under the names the 2010 support units call.
namespace SynchroStudioCore.Synchro.Models.HCM.HCM2010
{
    public class HCM2010_SignalSupportNodeCompliance : HCM_SignalSupportNodeComplianceBase
    {
        /// <summary>
        /// The message is labelled "HCM 2010"; currentNode is passed to Check by value, so the ref
        /// is only read here.
        /// </summary>
        public static string GetComplianceMessage(HCM2010_SignalNodeData nodeData, ref TSSignal currentNode)
        {
            return Check("HCM 2010", currentNode, nodeData.HCM2010_localApproaches, nodeData.HCM2010_localLeftLaneGroup,
                nodeData.HCM2010_localThruLaneGroup, nodeData.HCM2010_localRightLaneGroup);
        }

        /// <summary>
        /// Resolves localIndex through the edition's local approach table, with currentNode handed
        /// on to the base.
        /// </summary>
        public static int GetApproachIndex(HCM2010_SignalNodeData nodeData, int localIndex, CoreNode currentNode)
        {
            return ApproachIndex(nodeData.HCM2010_localApproaches, localIndex, currentNode);
        }

        /// <summary>
        /// The orientation is judged from the local approach table alone.
        /// </summary>
        public static bool AreCurrentNodeApproachesCounterClockwise(HCM2010_SignalNodeData nodeData, CoreNode currentNode)
        {
            return CounterClockwise(nodeData.HCM2010_localApproaches);
        }
    }
}
