using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Models.V12.Core
{
    // The lane group items that the HCM windows set and the editions' readers take: the vehicle windows' platoon ratio
    // (x100, overridable; read once the user changed it), right-turn-on-red volume (veh/h, the user's), opposing
    // right-turn lane influence (the window's list: 0 yes, 1 no), start-up lost time (tenths of a second, kept as the
    // difference to the default) and initial queue (veh); the 7th two-way stop window's headways (tenths of a second, 0
    // or -1 for the default), as CoreLaneGroup.HCMUnsignalized.cs keeps the 6th/2010 ones.
    public partial class CoreLaneGroup
    {
        /// <summary>
        /// Returns true when itm is one of this file's items, so SetData stops there. False lets
        /// SetData go on to its own switch.
        /// </summary>
        private bool SetHCMSignalizedData(int dat, eLGItem itm)
        {
            TLaneGroupScenario s = laneGroupScenario;
            // dat is in tenths of a second, so 35 becomes 3.5 s. A value of 0 or less (0 or -1)
            // stores its seconds but leaves the user flag false.
            double seconds = dat / 10.0;
            bool user = dat > 0;
            switch (itm)
            {
                case eLGItem.itHCM2010PlatoonRatio:
                    // The platoon ratio is stored as sent, x100, so 133 stands for 1.33.
                    s.mHCM2010BlockageTimeOrPlatoonRatio.mDataAndFlag = dat;
                    return true;
                case eLGItem.itHCM6thPlatoonRatio:
                    s.mHCM6thBlockageTimeOrPlatoonRatio.mDataAndFlag = dat;
                    return true;
                case eLGItem.itHCM7thPlatoonRatio:
                    s.mHCM7thBlockageTimeOrPlatoonRatio.mDataAndFlag = dat;
                    return true;
                case eLGItem.itHCM2010RTORVolume:
                    s.mHCM2010RTORVolume = GrapHelpUnitUnit.OverrideData(dat);
                    return true;
                case eLGItem.itHCM6thRTORVolume:
                    s.mHCM6thRTORVolume = GrapHelpUnitUnit.OverrideData(dat);
                    return true;
                case eLGItem.itHCM7thRTORVolume:
                    s.mHCM7thRTORVolume = GrapHelpUnitUnit.OverrideData(dat);
                    return true;
                case eLGItem.itHCM2010RightTurnInfluence:
                    // The list sends 0 for yes, so any other value means no influence. The changed
                    // flag is set even when the value equals the default.
                    s.mHCM2010RightTurnLaneInfluence = dat == 0; s.mHCM2010RightTurnLaneInfluence_DidUserChange = true;
                    return true;
                case eLGItem.itHCM6thRightTurnInfluence:
                    s.mHCM6thRightTurnLaneInfluence = dat == 0; s.mHCM6thRightTurnLaneInfluence_DidUserChange = true;
                    return true;
                case eLGItem.itHCM7thRightTurnInfluence:
                    s.mHCM7thRightTurnLaneInfluence = dat == 0; s.mHCM7thRightTurnLaneInfluence_DidUserChange = true;
                    return true;
                case eLGItem.itStartUpLostTime:
                    // Kept as a difference: sending the default stores 0, and sending 5 tenths
                    // above it stores 5.
                    s.mStartUpLostTimeDiff = dat - ApproachUnitUnit.DEFAULT_STARTUP_LOST_TIME;
                    return true;
                case eLGItem.itInitialQueue:
                    s.mInitialQueue = dat;
                    return true;
                case eLGItem.itHCM7thCriticalHeadway:
                    s.mHCM7thTWSC_CriticalHeadway = seconds; s.mHCM7thTWSC_UserChangedCriticalHeadway = user;
                    return true;
                case eLGItem.itHCM7thCriticalHeadwayStage1:
                    s.mHCM7thTWSC_CriticalHeadwayStage1 = seconds; s.mHCM7thTWSC_UserChangedCriticalHeadwayStage1 = user;
                    return true;
                case eLGItem.itHCM7thCriticalHeadwayStage2:
                    s.mHCM7thTWSC_CriticalHeadwayStage2 = seconds; s.mHCM7thTWSC_UserChangedCriticalHeadwayStage2 = user;
                    return true;
                case eLGItem.itHCM7thFollowUpHeadway:
                    s.mHCM7thTWSC_FollowUpHeadway = seconds; s.mHCM7thTWSC_UserChangedFollowUpHeadway = user;
                    return true;
            }
            return false;
        }
    }
}
