using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Models.V12.Core
{
    // h-hcm (issues 19, 11): the HCM vehicle windows' platoon ratio of a lane group (x100, overridable), kept where the
    // editions' traffic-characteristics readers take it when the user changed it (mHCM*FlagDidUserChangeValue).
    public partial class CoreLaneGroup
    {
        private bool SetHCMSignalizedData(int dat, eLGItem itm)
        {
            switch (itm)
            {
                case eLGItem.itHCM2010PlatoonRatio:
                    laneGroupScenario.mHCM2010BlockageTimeOrPlatoonRatio.mDataAndFlag = dat;
                    return true;
                case eLGItem.itHCM6thPlatoonRatio:
                    laneGroupScenario.mHCM6thBlockageTimeOrPlatoonRatio.mDataAndFlag = dat;
                    return true;
                case eLGItem.itHCM7thPlatoonRatio:
                    laneGroupScenario.mHCM7thBlockageTimeOrPlatoonRatio.mDataAndFlag = dat;
                    return true;
            }
            return false;
        }
    }
}
