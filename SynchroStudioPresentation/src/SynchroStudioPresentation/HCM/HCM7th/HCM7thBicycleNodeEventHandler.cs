using SynchroStudioCore;
using SynchroStudioCore.Synchro;

namespace SynchroStudioPresentation.HCM.HCM7th
{
    /// <summary>
    /// Event handler for the bicycle node UI.
    /// Handles UI events and delegates to presenter.
    /// </summary>
    public class HCM7thBicycleNodeEventHandler : NodeEventHandler
    {
        /// <summary>
        /// Shadow property to get the presenter as the specific type.
        /// </summary>
        private new HCM7thBicycleNodePresenter Presenter => (HCM7thBicycleNodePresenter)_presenter;

        /// <summary>
        /// Initializes a new instance of the <see cref="HCM7thBicycleNodeEventHandler"/> class.
        /// </summary>
        /// <param name="presenter">Presenter instance.</param>
        public HCM7thBicycleNodeEventHandler(HCM7thBicycleNodePresenter presenter) : base(presenter)
        {
        }
    }
}
