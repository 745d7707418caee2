using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Models.V12.Core
{
    // The approach items that the HCM 7th two-way stop and roundabout windows set (declared in eAprItem, kept by no
    // SetData), as CoreApproach.HCMUnsignalized.cs keeps the 6th/2010 ones: the median storage the user gives (an
    // override; the default -1 clears it) and the roundabout headways (ms, 0 for the default), which HCM7th_Roundabout
    // reads.
    public partial class CoreApproach
    {
        /// <summary>
        /// True when itm is one of these items, so SetData stops there; false hands the item to
        /// SetData's own switch.
        /// </summary>
        private bool SetHCM7thData(int dat, eAprItem itm)
        {
            TApproachScenario s = approachScenario;
            switch (itm)
            {
                case eAprItem.itHCM7thNumberVehiclesInMedianStorage:
                    s.mHCM7thNumberOfVehiclesInMedianStorage = UserOverride(dat);
                    return true;
                case eAprItem.itHCM7thRoundaboutCriticalHeadwayLeft:
                    // The short cast keeps only the low 16 bits, so 40000 is stored as -25536.
                    s.mHCM7thRoundaboutCriticalHeadwayLeft = (short)dat;
                    return true;
                case eAprItem.itHCM7thRoundaboutCriticalHeadwayRight:
                    s.mHCM7thRoundaboutCriticalHeadwayRight = (short)dat;
                    return true;
                case eAprItem.itHCM7thRoundaboutCriticalHeadwayByPass:
                    s.mHCM7thROundaboutCriticalHeadwayByPass = (short)dat;
                    return true;
                case eAprItem.itHCM7thRoundaboutFollowUpHeadwayLeft:
                    s.mHCM7thRoundaboutFollowUpHeadwayLeft = (short)dat;
                    return true;
                case eAprItem.itHCM7thRoundaboutFollowUpHeadwayRight:
                    s.mHCM7thRoundaboutFollowUpHeadwayRight = (short)dat;
                    return true;
                case eAprItem.itHCM7thRoundaboutFollowUpHeadwayByPass:
                    s.mHCM7thRoundaboutFollowUpHeadwayByPass = (short)dat;
                    return true;
            }
            return false;
        }
    }
}
