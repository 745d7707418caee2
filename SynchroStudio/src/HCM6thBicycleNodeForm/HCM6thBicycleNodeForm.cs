/*
 * Gives the node view model its list of selected node IDs and an empty class.
 */
using SynchroStudio.Synchro;

namespace HCM6thBicycleNodeForm {
    public partial class HCM6thNodeViewModel : PropFormViewModelBase {

        /// <summary>
        /// The node IDs that are read and edited when Node is null.
        /// </summary>
        public GrapHelpUnit.TIntegerValuesList MultipleNodes { get; } = new GrapHelpUnit.TIntegerValuesList();

        public HCM6thNodeViewModel() {

        }
    }

    public class HCM6thBicycleNodeFormUnit {
    }
}
