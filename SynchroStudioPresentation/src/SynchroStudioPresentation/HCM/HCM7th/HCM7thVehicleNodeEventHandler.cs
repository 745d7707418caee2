using SynchroStudioCore.Synchro;

namespace SynchroStudioPresentation.HCM.HCM7th
{
    /// <summary>
    /// Event handler for the <see cref="HCM7thVehicleNodePresenter"/> object
    /// </summary>
    public class HCM7thVehicleNodeEventHandler : NodeEventHandler
    {
        /// <summary>
        /// The associated <see cref="HCM7thVehicleNodePresenter"/> object
        /// </summary>
        private HCM7thVehicleNodePresenter Presenter => (HCM7thVehicleNodePresenter)_presenter;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="presenter">The presenter that this object is a delegate</param>
        public HCM7thVehicleNodeEventHandler(HCM7thVehicleNodePresenter presenter) : base(presenter) { }

        /// <summary>
        /// Disables the associated element if the HCM7th element is not defined for a <see cref="TSSignal"/> node
        /// </summary>
        /// <returns>False if the HCM7th element is not defined</returns>
        public bool DisableIfNoHCM7th()
        {
            // The as-cast gives null for other node types. True only when the node is a TSSignal
            // with mHCM7th set; a null presenter, a non-signal node or a missing mHCM7th all
            // return false.
            if (Presenter != null)
            {
                TSSignal node = Presenter.Node as TSSignal;
                if (node != null && node.mHCM7th != null) return true;
            }
            return false;
        }

        /// <summary>
        /// Disables the associated element if the BaseStatFlowRate element is not used
        /// </summary>
        /// <returns>True if the BaseStatFlowRate element is used</returns>
        public bool DisableIfNoUseBaseSatFlowRate()
        {
            // True only when the network scenario's mUseBaseSatFlowRate is set; a null presenter
            // returns false.
            if (Presenter != null && Presenter.Network.networkScenario.mUseBaseSatFlowRate) return true;
            return false;
        }

    }
}
