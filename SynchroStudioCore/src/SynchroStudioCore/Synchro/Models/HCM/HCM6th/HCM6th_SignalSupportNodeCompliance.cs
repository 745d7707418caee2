/*
 * Runs the shared signalized-node checks of HCM_SignalSupportNodeComplianceBase on the HCM 6th
 * Edition node data. Each method hands the base class the 6th-edition local approach array, and
 * the compliance check also gets the left, through and right lane-group arrays.
 */
using SynchroStudioCore.Models.V12.Core;

// The HCM 6th signalized node-compliance check (HCM_SignalSupportNodeComplianceBase) on the edition's
// node data.
namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th
{
    public class HCM6th_SignalSupportNodeCompliance : HCM_SignalSupportNodeComplianceBase
    {
        public static string CheckNodeCompliant(HCM6th_SignalNodeData nodeData, ref TSSignal currentNode)
        {
            // The edition name goes to the shared check along with the node and the four local
            // arrays, and the check's string result is returned unchanged.
            return Check("HCM 6th Edition", currentNode, nodeData.HCM6th_localApproaches, nodeData.HCM6th_localLeftLaneGroup,
                nodeData.HCM6th_localThruLaneGroup, nodeData.HCM6th_localRightLaneGroup);
        }

        public static int GetApproachIndex(HCM6th_SignalNodeData nodeData, int localIndex, CoreNode currentNode)
        {
            // localIndex is resolved against the 6th-edition local approach array.
            return ApproachIndex(nodeData.HCM6th_localApproaches, localIndex, currentNode);
        }

        public static bool AreCurrentNodeApproachesCounterClockwise(HCM6th_SignalNodeData nodeData, CoreNode currentNode)
        {
            return CounterClockwise(nodeData.HCM6th_localApproaches);
        }
    }
}
