using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;

namespace SynchroStudioPresentation.HCM.HCM2010
{
    /// <summary>
    /// Synchro20Studio HCM2010 TWSC Ped Node event handler class
    /// </summary>
    public class HCM2010TWSCPedNodeEventHandler : NodeEventHandler
    {
        #region "Presenter Property"

        /// <summary>
        /// Casts the base presenter back to the type the constructor accepts. The cast throws if
        /// the base holds any other presenter type.
        /// </summary>
        private HCM2010TWSCPedNodePresenter Presenter
        {
            get { return (HCM2010TWSCPedNodePresenter)_presenter; }
        }

        #endregion

        #region "Constructors"

        /// <summary>
        /// HCM2010TWSCPedNodeEventHandler class constructor
        /// </summary>
        /// <param name="presenter"></param>
        public HCM2010TWSCPedNodeEventHandler(HCM2010TWSCPedNodePresenter presenter)
            : base(presenter)
        {

        }

        #endregion
    }
}
