using SynchroStudioCore;
using SynchroStudioCore.Synchro;

namespace SynchroStudioPresentation.HCM.HCM7th
{
    /// <summary>
    /// Event handler for the AWSC node UI.
    /// Handles UI events and delegates to presenter.
    /// </summary>
    public class HCM7thAWSCNodeEventHandler : NodeEventHandler
    {
        /// <summary>
        /// Shadow property to get the presenter as the specific type.
        /// </summary>
        private new HCM7thAWSCNodePresenter Presenter => (HCM7thAWSCNodePresenter)_presenter;

        /// <summary>
        /// Initializes a new instance of the <see cref="HCM7thAWSCNodeEventHandler"/> class.
        /// </summary>
        /// <param name="presenter">Presenter instance.</param>
        public HCM7thAWSCNodeEventHandler(HCM7thAWSCNodePresenter presenter) : base(presenter)
        {
        }

        /// <summary>
        /// True only when the node delay is positive. The presenter maps the engine's -1 "no
        /// result" to 0, so both no result and a zero delay give false.
        /// </summary>
        public bool DisableIfNoControlDelay() => Presenter.HCMNodeDelay > 0;
    }
}
