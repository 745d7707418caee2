/*
 * Reports whether a signalized node uses U-turns: it scans approach slots 1 to 9 and returns true
 * when the lngrps[1] lane group of any present approach has positive volume or at least one lane.
 */
using SynchroStudioCore.Synchro;

namespace SynchroStudioCore.Common.HCM
{
    public static class HCMSignalizedCommon
    {
        public static bool VerifyIfUTurnExists(TSSignal currentNode)
        {
            bool uTurnFlagExists = false;
            for (int i = 1; i <= 9; i++)
            {
                if ((currentNode.mApproachs[i] != null) && (currentNode.mApproachs[i].lngrps[1] != null))
                {
                    if (currentNode.mApproachs[i].lngrps[1].laneGroupScenario.mLaneGroupVolume > 0)
                    {
                        uTurnFlagExists = true;
                    }
                    if (currentNode.mApproachs[i].lngrps[1].mLaneGroupLanesNumber > 0)
                    {
                        uTurnFlagExists = true;
                    }
                }
            }

            return uTurnFlagExists;
        }
    }
}
