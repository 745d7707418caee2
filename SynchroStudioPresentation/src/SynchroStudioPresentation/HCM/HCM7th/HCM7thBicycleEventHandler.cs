using SynchroStudioCore;
using SynchroStudioCore.Synchro;

namespace SynchroStudioPresentation.HCM.HCM7th
{
    /// <summary>
    /// Event handler for the bicycle properties form.
    /// Handles UI events and delegates to presenter.
    /// </summary>
    public class HCM7thBicycleEventHandler : PropFormEventHandler
    {
        /// <summary>
        /// Shadow property to get the presenter as the specific type.
        /// </summary>
        private new HCM7thBicyclePresenter Presenter => (HCM7thBicyclePresenter)_presenter;

        /// <summary>
        /// Initializes a new instance of the <see cref="HCM7thBicycleEventHandler"/> class.
        /// </summary>
        /// <param name="presenter">Presenter instance.</param>
        public HCM7thBicycleEventHandler(HCM7thBicyclePresenter presenter) : base(presenter)
        {
        }
    }
}
