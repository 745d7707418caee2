using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;

namespace SynchroStudioPresentation.HCM.HCM2010
{
    /// <summary>
    /// Synchro20Studio HCM2010 TWSC Ped event handler class
    /// </summary>
    public class HCM2010TWSCPedEventHandler : PropFormEventHandler
    {
        #region "Presenter Property"

        private HCM2010TWSCPedPresenter Presenter
        {
            get { return (HCM2010TWSCPedPresenter)_presenter; }
        }

        #endregion

        #region "Constructors"

        /// <summary>
        /// HCM2010TWSCPedEventHandler class constructor
        /// </summary>
        /// <param name="presenter"></param>
        public HCM2010TWSCPedEventHandler(HCM2010TWSCPedPresenter presenter)
            : base(presenter)
        {

        }

        #endregion

        #region "Event Handlers"

        /// <summary>
        /// event handler to identify if item enabled property
        /// </summary>
        /// <returns></returns>
        public bool EnableIfThruLaneId()
        {
            // Enabled only when the presenter's IntersectionLaneId is exactly 1.
            if (Presenter != null &&
                Presenter.IntersectionLaneId == 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// event handler to identify if item enabled property
        /// </summary>
        /// <returns></returns>
        public bool DisableIfThruLaneId()
        {
            // This is not the plain negation of EnableIfThruLaneId: with no presenter, both return
            // false.
            if (Presenter != null &&
                 Presenter.IntersectionLaneId != 1)
            {
                return true;
            }
            return false;
        }

        #endregion
    }
}
