using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;

namespace SynchroStudioPresentation.HCM.HCM2010
{
    /// <summary>
    /// Synchro20Studio HCM2010 TWSC node event handler class
    /// </summary>
    public class HCM2010TWSCNodeEventHandler : NodeEventHandler
    {
        #region "Presenter Property"

        private HCM2010TWSCNodePresenter Presenter
        {
            // The cast throws InvalidCastException if _presenter holds anything other than an
            // HCM2010TWSCNodePresenter.
            get { return (HCM2010TWSCNodePresenter)_presenter; }
        }

        #endregion

        #region "Constructors"

        /// <summary>
        /// HCM2010TWSCNodeEventHandler class constructor
        /// </summary>
        /// <param name="presenter"></param>
        public HCM2010TWSCNodeEventHandler(HCM2010TWSCNodePresenter presenter)
            : base(presenter)
        {

        }

        #endregion

        #region "Event Handlers"

        /// <summary>
        /// event handler to identify if item enabled property
        /// </summary>
        /// <returns></returns>
        public bool DisableIfNoControlDelay()
        {
            // Always returns false, whatever the node state; this handler reads neither the
            // presenter nor any delay value here.
            return false;
        }

        #endregion
    }
}
