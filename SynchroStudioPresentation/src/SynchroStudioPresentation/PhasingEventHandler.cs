/*
 * Supplies predicate and validation callbacks for the phasing property form, each reading the
 * current approach's phase through the PhasingPresenter given to the base constructor. The three
 * Disable checks return true only when the presenter, its time plan and the phase exist, plus a
 * swap partner or the pedestrian flag where the method requires it. The split validators compare
 * typed input against the presenter's GetMin floor.
 */
using SynchroStudioCore.Synchro;

namespace SynchroStudioPresentation
{
    public class PhasingEventHandler : PropFormEventHandlerBase
    {
        /// <summary>
        /// Direct cast of the base field, so a presenter of another type would throw
        /// InvalidCastException here.
        /// </summary>
        PhasingPresenter Presenter
        {
            get { return (PhasingPresenter)_presenter; }
        }

        public PhasingEventHandler(PhasingPresenter presenter) : base(presenter)
        {
        }

        public bool DisableIfNoPhase()
        {
            if (Presenter != null && Presenter.TimePlan != null && Presenter.TimePlan.GetPhaseObject(Presenter.ApproachId) != null)
            {
                return true;
            }
            return false;
        }

        public bool DisableIfNoPhaseOrSwap()
        {
            if (Presenter != null && Presenter.TimePlan != null)
            {
                var thisPhase = Presenter.TimePlan.GetPhaseObject(Presenter.ApproachId);
                int swapPhaseId = Presenter.TimePlan.SwappedPositionPhaseId(Presenter.ApproachId);
                // A swap partner counts only when its id is nonzero and the scenario still holds a
                // phase at that id, the same test the presenter's Lagging and Swap getters use.
                if (thisPhase != null && swapPhaseId != 0 && Presenter.TimePlan.timePlanScenario.mTimePlanPhases[swapPhaseId] != null)
                {
                    return true;
                }
            }
            return false;
        }

        public bool DisableIfNotPedPhase()
        {
            if (Presenter != null && Presenter.TimePlan != null)
            {
                var thisPhase = Presenter.TimePlan.GetPhaseObject(Presenter.ApproachId);
                if (thisPhase != null && thisPhase.mIsPedestrianPhase)
                {
                    return true;
                }
            }
            return false;
        }

        public bool MinSplitValueValid<T>(T value)
        {
            return SplitValueValid(value, true);
        }

        public bool MaxSplitValueValid<T>(T value)
        {
            return SplitValueValid(value, false);
        }

        /// <summary>
        /// Returns true when the presenter, the time plan or the value is missing, or when the text
        /// fails to parse, so only a parsed number below GetMin(isMinSplit) is rejected. Dots are
        /// stripped before parsing, so "12.5" is read as 125 while "12" stays 12.
        /// </summary>
        private bool SplitValueValid<T>(T value, bool isMinSplit)
        {
            if (Presenter != null && Presenter.TimePlan != null && value != null)
            {
                int minSplit = 0;
                int maxSplit = int.MaxValue;

                // GetMin needs a non-null TimePlan, which the condition above guarantees.
                minSplit = Presenter.GetMin(isMinSplit);

                int parsedValue;
                if( int.TryParse(value.ToString().Replace(".", string.Empty), out parsedValue))
                {
                    if(parsedValue < minSplit || parsedValue > maxSplit)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
