// mw-hcm7b: members of the HCM 7th windows' event handlers that the windows call and that are declared nowhere in the
// first commit (each handler's first-commit file holds the rest of the class).
namespace SynchroStudioPresentation.HCM.HCM7th
{
    public partial class HCM7thVehicleEventHandler
    {
        // The work-zone cells of the right-turn side: enabled for the approach's rightmost lane group when the
        // approach has a work zone (as DisableIfNotRightmostDirection and DisableIfNotPrimeAndNoWorkzone).
        public bool DisableIfNotRightDirectionAndWorkzone()
        {
            return Presenter != null &&
                   Presenter.LaneGroup != null &&
                   Presenter.IsLaneGroupRightMost() &&
                   Presenter.Approach.approachScenario.mHCM7thWorkZonePresentOnIntersectionApproach;
        }
    }

    public partial class HCM7thTWSCMovementEventHandler
    {
        // A movement column whose lane group has neither lanes nor volume only receives the shared movement's traffic:
        // its cells are disabled (as the 6th/2010 two-way stop windows').
        public bool DisableIfReceivingOnlyLane() => HCMUnsignalizedRules.CarriesOwnTraffic(Presenter?.LaneGroup);
    }
}
