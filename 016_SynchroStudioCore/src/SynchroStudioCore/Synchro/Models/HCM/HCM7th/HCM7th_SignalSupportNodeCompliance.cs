using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

// Written for issue 11 (declared nowhere in the first commit): the node check that SignalHCM7thSupport.PerformComputation
// and the dev panel run before an HCM 7th Edition signalized analysis, with the neighbour helpers the lane cases use.
namespace SynchroStudioCore.Synchro.Models.HCM.HCM7th
{
    public class HCM7th_SignalSupportNodeCompliance : HCM_SignalSupport_NodeComplianceUnitBase
    {
        // Empty when the node can be analysed; else the message of the first rule it breaks (the local approaches
        // and lane groups of nodeData are set by the check).
        public static string CheckNodeCompliant(HCM7th_SignalNodeData nodeData, ref TSSignal currentNode)
        {
            if (currentNode == null)
                return "Not compliant.";

            return HCM7th_SignalSupportParseData.IdentifyApproachesAndLaneGroupsAtCurrentIntersection(nodeData, currentNode);
        }

        // Node approach id of a local approach (1..4), or HCM_NOT_DEFINED.
        public static int GetApproachIndex(HCM7th_SignalNodeData nodeData, int localIndex, TSSignal currentNode)
        {
            if (currentNode == null || localIndex < 1 || localIndex > 4 || nodeData.HCM7th_localApproaches[localIndex] == null)
                return HCM_CommonConstantsBase.HCM_NOT_DEFINED;
            for (int i = 1; i <= 9; i++)
            {
                if (currentNode.mApproachs[i] != null &&
                    HCM7th_SignalSupportParseData.AreApproachesEqual(currentNode.mApproachs[i], nodeData.HCM7th_localApproaches[localIndex]))
                    return currentNode.mApproachs[i].mApproachId;
            }
            return HCM_CommonConstantsBase.HCM_NOT_DEFINED;
        }

        // The lane group of the next movement to the right (left turn -> through -> right turn), or null.
        public static TCLaneGroup GetRightNeighbor(TCApproach currentApproach, DirectionEnum dir)
        {
            if (currentApproach == null)
                return null;
            if (dir == DirectionEnum.LN_LEFT_TURN || dir == DirectionEnum.LN_LEFT_TURN_2)
                return currentApproach.lngrps[(int)DirectionEnum.LN_THRU];
            if (dir == DirectionEnum.LN_THRU)
                return currentApproach.lngrps[(int)DirectionEnum.LN_RIGHT_TURN];
            return null;
        }

        // The lane group of the next movement to the left (right turn -> through -> left turn), or null.
        public static TCLaneGroup GetLeftNeighbor(TCApproach currentApproach, DirectionEnum dir)
        {
            if (currentApproach == null)
                return null;
            if (dir == DirectionEnum.LN_RIGHT_TURN || dir == DirectionEnum.LN_RIGHT_TURN_2)
                return currentApproach.lngrps[(int)DirectionEnum.LN_THRU];
            if (dir == DirectionEnum.LN_THRU)
                return currentApproach.lngrps[(int)DirectionEnum.LN_LEFT_TURN];
            return null;
        }

        // True when the movement rides in the neighbour's lanes: it has no lanes of its own and is shared into it.
        public static bool IsCurrentMovementSharedWithNeighbor(TCLaneGroup currentLaneGroup, TCLaneGroup neighbor)
        {
            if (currentLaneGroup == null || neighbor == null)
                return false;
            TCApproach app = currentLaneGroup.LaneGroupApproach();
            if (app == null)
                return false;
            if (currentLaneGroup.mLaneGroupLanesNumber == 0)
                return app.SharedInto(currentLaneGroup.mLaneGroupDirection) == neighbor.mLaneGroupDirection;
            return neighbor.mLaneGroupLanesNumber == 0 && app.SharedInto(neighbor.mLaneGroupDirection) == currentLaneGroup.mLaneGroupDirection;
        }
    }
}
