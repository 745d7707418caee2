using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Models.V12.Core
{
    // The approach items that the HCM 6th/2010 two-way stop and roundabout windows set (declared in eAprItem, kept
    // by no SetData): the median storage the user gives (an override: the TWSC supports pass it to the engine as the
    // user's), the right turn's curb radius, the circulating lanes a roundabout entry faces (the window sends the
    // circle's lanes less them), the roundabout headways (ms; the 2010 critical headways more than the default,
    // HCM2010_Roundabout reads them so).
    public partial class CoreApproach
    {
        /// <summary>
        /// True when itm is one of these items, so SetData stops there; false passes it on to
        /// SetHCM7thData and then SetData's switch.
        /// </summary>
        private bool SetHCMUnsignalizedData(int dat, eAprItem itm)
        {
            switch (itm)
            {
                case eAprItem.itHCM2010NumberVehiclesInMedianStorage:
                    approachScenario.mHCM2010NumberOfVehiclesInMedianStorage = UserOverride(dat);
                    return true;
                case eAprItem.itHCM6thNumberVehiclesInMedianStorage:
                    approachScenario.mHCM6thNumberOfVehiclesInMedianStorage = UserOverride(dat);
                    return true;
                case eAprItem.itCurbRadius:
                    // Taken in the network's units as sent; ConvertUnits is what rescales it on a
                    // unit change.
                    RightRadius = dat;
                    return true;
                case eAprItem.itConflictingCircleLanes:
                    // Stored negated: a dat of 1 is kept as -1.
                    mConflictingCircleLanesDiff = (short)-dat;
                    return true;
                case eAprItem.itHCM2010RoundaboutCriticalHeadwayLeft:
                    approachScenario.mHCM2010RoundaboutCriticalHeadwayLeft = (short)dat;
                    return true;
                case eAprItem.itHCM2010RoundaboutCriticalHeadwayRight:
                    approachScenario.mHCM2010RoundaboutCriticalHeadwayRight = (short)dat;
                    return true;
                case eAprItem.itHCM2010RoundaboutFollowUpHeadway:
                    // The one headway kept as a full int; every other headway here is cut to a
                    // short.
                    approachScenario.mHCM2010RoundaboutFollowUpHeadway = dat;
                    return true;
                case eAprItem.itHCM6thRoundaboutCriticalHeadwayLeft:
                    approachScenario.mHCM6thRoundaboutCriticalHeadwayLeft = (short)dat;
                    return true;
                case eAprItem.itHCM6thRoundaboutCriticalHeadwayRight:
                    approachScenario.mHCM6thRoundaboutCriticalHeadwayRight = (short)dat;
                    return true;
                case eAprItem.itHCM6thRoundaboutCriticalHeadwayByPass:
                    approachScenario.mHCM6thROundaboutCriticalHeadwayByPass = (short)dat;
                    return true;
                case eAprItem.itHCM6thRoundaboutFollowUpHeadwayLeft:
                    approachScenario.mHCM6thRoundaboutFollowUpHeadwayLeft = (short)dat;
                    return true;
                case eAprItem.itHCM6thRoundaboutFollowUpHeadwayRight:
                    approachScenario.mHCM6thRoundaboutFollowUpHeadwayRight = (short)dat;
                    return true;
                case eAprItem.itHCM6thRoundaboutFollowUpHeadwayByPass:
                    approachScenario.mHCM6thRoundaboutFollowUpHeadwayByPass = (short)dat;
                    return true;
            }
            return false;
        }

        // A value the user typed is an override; the window's "default" (-1) clears it.
        private static Overridable UserOverride(int dat)
        {
            // Any negative value clears the override, not only -1; 0 is kept as an override of
            // zero.
            return dat < 0 ? new Overridable() : GrapHelpUnitUnit.OverrideData(dat);
        }
    }
}
