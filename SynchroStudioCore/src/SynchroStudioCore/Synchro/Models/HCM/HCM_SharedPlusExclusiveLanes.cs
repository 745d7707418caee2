using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Synchro.Models.HCM
{
    // The test behind the 2010/6th/7th readers' DoesCurrentApproachHaveTurningMovementsSharedPlusExclusive (one copy):
    // a turning movement of the approach has exclusive lanes and also shares the through lanes.
    public static class HCM_SharedPlusExclusiveLanes
    {
        public static bool HasTurnSharedPlusExclusive(TCApproach currentApproach)
        {
            if (currentApproach == null)
                return false;
            TCLaneGroup thru = currentApproach.lngrps[(int)DirectionEnum.LN_THRU];
            // Without through lanes there is nothing for a turn to share, so the answer is false
            // whatever the turn groups hold.
            if (thru == null || thru.mLaneGroupLanesNumber == 0)
                return false;
            foreach (DirectionEnum turn in new[] { DirectionEnum.LN_LEFT_TURN, DirectionEnum.LN_RIGHT_TURN })
            {
                TCLaneGroup lg = currentApproach.lngrps[(int)turn];
                // Only LN_LEFT_TURN and LN_RIGHT_TURN are tested, and a turn counts only when it
                // has its own lanes and is also flagged as shared.
                if (lg != null && lg.mLaneGroupLanesNumber > 0 && lg.mIsSharedBySettings)
                    return true;
            }
            return false;
        }
    }
}
