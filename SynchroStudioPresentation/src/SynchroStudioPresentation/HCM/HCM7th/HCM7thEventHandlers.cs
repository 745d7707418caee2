// A member of the HCM 7th two-way stop movement handler that the windows call (the handler's other file holds the rest
// of the class).
namespace SynchroStudioPresentation.HCM.HCM7th
{
    public partial class HCM7thTWSCMovementEventHandler
    {
        // A movement column whose lane group has neither lanes nor volume only receives the shared movement's traffic:
        // its cells are disabled (as the 6th/2010 two-way stop windows').
        public bool DisableIfReceivingOnlyLane() => HCMUnsignalizedRules.CarriesOwnTraffic(Presenter?.LaneGroup);
    }
}
