namespace SynchroStudioPresentation
{
    /// <summary>The volume window's cell rules (TVolumeWnd).</summary>
    public class VolumeEventHandler : PropFormEventHandler
    {
        private VolumePresenter Presenter => (VolumePresenter)_presenter;

        public VolumeEventHandler(VolumePresenter presenter) : base(presenter)
        {
        }

        /// <summary>The peak hour factor is not applied, and not edited, when the analysis period is more than 30 minutes.</summary>
        public bool ReadonlyIfAnalysisPeriodMinsMore30()
        {
            // No presenter leaves the cell editable. The test is strictly above 30, so a period of
            // exactly 30 minutes still lets the factor be edited.
            return Presenter != null && Presenter.AnalysisPeriodMoreThan30;
        }

        /// <summary>The mid-block and balance rows: on the approach's prime direction, when the link comes from an intersection.</summary>
        public bool DisableIfNotPrimeOrNoNextIntersection()
        {
            // Short-circuit: HasNextIntersection is asked only when the prime-direction test
            // holds.
            return DisableIfNotPrimeDirection() && Presenter.HasNextIntersection();
        }
    }
}
