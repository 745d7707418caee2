using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Synchro.Models
{
    // The main window's check of an unsignalized intersection before it opens an HCM stop-control window (used by
    // actionLoadHCM2010/6th/7thExecute and the older SynUnsignalCalcUnit calls): IsAllWayCheck works the kind of
    // stop control out again from the signs of the legs (the node's UNS_IntType), CheckLaneCount tells whether the
    // node has any movement to analyse.
    public class THCMUnsigAnalysis
    {
        /// <summary>Sets the node's stop-control kind from its signs again; true for an all-way stop.</summary>
        public bool IsAllWayCheck(CoreUnsig node)
        {
            // This must run before the check so that UNS_IntType reflects the signs as they are
            // now.
            node.RecalcStage1(0);
            return node.UNS_IntType == eUnsigType.uAllWay;
        }

        /// <summary>Whether a leg of the node has a lane group with lanes (a movement the HCM analysis can take).</summary>
        public bool CheckLaneCount(CoreUnsig node)
        {
            // Approach slots 1 to 9 are checked and empty slots are skipped. The loop stops at the
            // first lane group with lanes.
            for (int d = 1; d <= 9; d++)
            {
                CoreApproach app = node.mApproachs[d];
                if (app == null)
                {
                    continue;
                }
                foreach (CoreLaneGroup lg in app.lngrps)
                {
                    if (lg != null && lg.mLaneGroupLanesNumber > 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
