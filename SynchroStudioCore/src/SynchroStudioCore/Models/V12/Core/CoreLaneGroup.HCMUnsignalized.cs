/*
 * Writes the 2010 and 6th edition two-way stop headway items into the lane group's scenario part.
 * It returns whether the item was one of these, so SetData knows whether to try its other
 * handlers.
 */
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Models.V12.Core
{
    // The two-way stop windows' headways of a movement (HCM 6th/2010; the window sends tenths of a second, 0 or -1 for
    // the default): the value in seconds and whether the user changed it.
    public partial class CoreLaneGroup
    {
        private bool SetHCMUnsignalizedData(int dat, eLGItem itm)
        {
            // The window sends tenths of a second, so 45 becomes 4.5 seconds. Any value of 0 or
            // below clears the user-changed flag; for example, -1 stores -0.1 seconds with the
            // flag false.
            double seconds = dat / 10.0;
            bool user = dat > 0;
            // Every write goes to the lane group's current scenario object, not to the lane group
            // itself.
            TLaneGroupScenario s = laneGroupScenario;
            switch (itm)
            {
                case eLGItem.itHCM2010CriticalHeadway:
                    s.mHCM2010TWSC_CriticalHeadway = seconds; s.mHCM2010TWSC_UserChangedCriticalHeadway = user;
                    return true;
                case eLGItem.itHCM2010CriticalHeadwayStage1:
                    s.mHCM2010TWSC_CriticalHeadwayStage1 = seconds; s.mHCM2010TWSC_UserChangedCriticalHeadwayStage1 = user;
                    return true;
                case eLGItem.itHCM2010CriticalHeadwayStage2:
                    s.mHCM2010TWSC_CriticalHeadwayStage2 = seconds; s.mHCM2010TWSC_UserChangedCriticalHeadwayStage2 = user;
                    return true;
                case eLGItem.itHCM2010FollowUpHeadway:
                    s.mHCM2010TWSC_FollowUpHeadway = seconds; s.mHCM2010TWSC_UserChangedFollowUpHeadway = user;
                    return true;
                case eLGItem.itHCM6thCriticalHeadway:
                    s.mHCM6thTWSC_CriticalHeadway = seconds; s.mHCM6thTWSC_UserChangedCriticalHeadway = user;
                    return true;
                case eLGItem.itHCM6thCriticalHeadwayStage1:
                    s.mHCM6thTWSC_CriticalHeadwayStage1 = seconds; s.mHCM6thTWSC_UserChangedCriticalHeadwayStage1 = user;
                    return true;
                case eLGItem.itHCM6thCriticalHeadwayStage2:
                    s.mHCM6thTWSC_CriticalHeadwayStage2 = seconds; s.mHCM6thTWSC_UserChangedCriticalHeadwayStage2 = user;
                    return true;
                case eLGItem.itHCM6thFollowUpHeadway:
                    s.mHCM6thTWSC_FollowUpHeadway = seconds; s.mHCM6thTWSC_UserChangedFollowUpHeadway = user;
                    return true;
            }
            // Returning false tells SetData the item belongs to another handler.
            return false;
        }
    }
}
