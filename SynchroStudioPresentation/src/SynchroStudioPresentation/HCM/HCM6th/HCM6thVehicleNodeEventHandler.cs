/*
 * Supplies two boolean predicates for the HCM6th node property form, reading the node and network
 * settings through the presenter given to the constructor. Each returns true in the opposite case
 * to the one its name states, and false when the presenter is missing.
 */
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;

namespace SynchroStudioPresentation.HCM.HCM6th
{
    /// <summary>
    /// Summary description for HCM6thVehicleNodeEventHandler.
    /// </summary>
    public class HCM6thVehicleNodeEventHandler : NodeEventHandler
	{
		// ************************************************************
		// **** Properties ********************************************
		// ************************************************************
        /// <summary>
		/// Gets the Presenter.
		/// </summary>
		/// <value>The Presenter.</value>
        private HCM6thVehicleNodePresenter Presenter
		{
			get
			{
                // Casts the base-class presenter; a null presenter gives null, which both methods
                // check.
                return (HCM6thVehicleNodePresenter)_presenter;
			}
		}


        // ************************************************************
        // **** Constructors ******************************************
        // ************************************************************
        /// <summary>
        /// Initializes a new instance of the HCM6thVehicleNodeEventHandler class.
        /// </summary>
        public HCM6thVehicleNodeEventHandler(HCM6thVehicleNodePresenter presenter) 
            : base(presenter)
		{
		}

        public bool DisableIfNoHCM6th()
        {
            if (Presenter != null)
            {
                // The as-cast gives null for nodes that are not SynSignal, so unsignalized nodes
                // always give false.
                SynSignal sigNode = Presenter.Node as SynSignal;
                if (sigNode != null && sigNode.mHCM6th != null)
                {
                    return true;
                }
            }
            return false;
        }
        public bool DisableIfNoUseBaseSatFlowRate()
        {
            // Reads the network scenario's flag directly, so true means the base saturation flow
            // rate option is turned on.
            if (Presenter != null && Presenter.Network.networkScenario.mUseBaseSatFlowRate)
            {
                return true;
            }
            return false;
        }
    }
}
