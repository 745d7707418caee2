/*
 * Supplies row predicates for the simulation property form, each reading the SimulationPresenter
 * held in _presenter. DisableIfZeroStorageLength returns true only for a lane group whose storage
 * type is left or right and whose StorageLength is positive. DisableIfLGroupIsNullOrNotBand
 * returns true when a lane group is selected or the node is a bend.
 */
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioPresentation
{
    public class SimulationEventHandler : PropFormEventHandler
    {
        private SimulationPresenter Presenter
        {
            get { return (SimulationPresenter)_presenter; }
        }

        public SimulationEventHandler(SimulationPresenter presenter) : base(presenter)
        {
        }

        public bool DisableIfZeroStorageLength()
        {
            if (Presenter != null && Presenter.LaneGroup != null)
            {
                var storage = Presenter.Approach.StorageType(Presenter.Direction);
                if (storage == SynchroStudioCore.Common.SupportClasses.SIM_StorageType.STORAGE_LEFT ||
                    storage == SynchroStudioCore.Common.SupportClasses.SIM_StorageType.STORAGE_RIGHT)
                {
                    // StorageLength reads the same left or right slot chosen by StorageType, so a
                    // storage of length 0 returns false here.
                    if (Presenter.StorageLength > 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public bool DisableIfLGroupIsNullOrNotBand()
        {
            // Because || short-circuits, Node.IsBend is only called when LaneGroup is null, and
            // Node is read without its own null check.
            if (Presenter != null && 
                (Presenter.LaneGroup != null || Presenter.Node.IsBend()))
            {
                return true;
            }
            return false;
        }
    }
}
