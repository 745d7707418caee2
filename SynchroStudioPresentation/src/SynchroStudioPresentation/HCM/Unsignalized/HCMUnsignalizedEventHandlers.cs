// Members of the HCM 6th/2010 unsignalized windows' event handlers that the windows call (each handler's other file
// holds the rest of the class).
namespace SynchroStudioPresentation.HCM.HCM6th
{
    public partial class HCM6thAWSCNodeEventHandler
    {
        // The node window's delay row is enabled once the analysis gave the intersection a delay (as the 7th edition's).
        public bool DisableIfNoControlDelay() => Presenter.HCMNodeDelay > 0;
    }

    public partial class HCM6thTWSCMovementEventHandler
    {
        // A movement column whose lane group has neither lanes nor volume only receives the shared movement's traffic:
        // its cells are disabled.
        public bool DisableIfReceivingOnlyLane() => HCMUnsignalizedRules.CarriesOwnTraffic(Presenter?.LaneGroup);
    }
}

namespace SynchroStudioPresentation.HCM.HCM2010
{
    public partial class HCM2010AWSCNodeEventHandler
    {
        /// <summary>
        /// Enabled only when the node delay is positive; a zero delay leaves the row disabled.
        /// </summary>
        public bool DisableIfNoControlDelay() => Presenter.HCMNodeDelay > 0;
    }

    public partial class HCM2010TWSCMovementEventHandler
    {
        /// <summary>
        /// Same rule as the 6th edition's movement handler.
        /// </summary>
        public bool DisableIfReceivingOnlyLane() => HCMUnsignalizedRules.CarriesOwnTraffic(Presenter?.LaneGroup);
    }
}

namespace SynchroStudioPresentation.HCM
{
    internal static class HCMUnsignalizedRules
    {
        /// <summary>
        /// False for a null lane group. True when it has at least one lane or a positive volume.
        /// The scenario volume is read only when the lane count is zero or less.
        /// </summary>
        internal static bool CarriesOwnTraffic(SynchroStudioCore.Models.V12.Core.CoreLaneGroup laneGroup)
        {
            return laneGroup != null &&
                   (laneGroup.mLaneGroupLanesNumber > 0 || laneGroup.laneGroupScenario.mLaneGroupVolume > 0);
        }
    }
}
