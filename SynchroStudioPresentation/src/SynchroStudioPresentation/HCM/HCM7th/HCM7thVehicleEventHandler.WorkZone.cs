namespace SynchroStudioPresentation.HCM.HCM7th
{
    // DisableIfNotRightDirectionAndWorkzone (the HCM 7th vehicle window's work-zone rows of the right turn call it):
    // enabled for the approach's rightmost lane group when a work zone is present on the approach, as
    // DisableIfNotPrimeAndNoWorkzone enables the prime direction's rows.
    public partial class HCM7thVehicleEventHandler
    {
        public bool DisableIfNotRightDirectionAndWorkzone()
        {
            // Returns true to enable. A null presenter or lane group, any direction other than the
            // rightmost, or no work zone on the approach gives false.
            return Presenter != null
                && Presenter.LaneGroup != null
                && Presenter.Approach.FindRightestDirection() == Presenter.Direction
                && Presenter.Approach.approachScenario.mHCM7thWorkZonePresentOnIntersectionApproach;
        }
    }
}
