/*
 * Keeps the controller and the model, view-model and view definition lists in static properties
 * shared across the process, and disposes that controller when a holder instance is finalized.
 */
namespace MVVMControllerUnit {
    using System.Collections.Generic;
    using Ispirer.AdditionalClasses;
    using Ispirer.MVVMInterface;
    using MVVMDefinitions;

    public class MVVMControllerUnitUnit {
        public static TMVVMController MVVMController { get; set; }
        public static List<TModelDef> listModelDefs { get; set; }
        public static List<TViewModelDef> listViewModelDefs { get; set; }
        public static List<TViewDef> listViewDefs { get; set; }

        ~MVVMControllerUnitUnit() {
            if (MVVMController != null) {
                MVVMController.Dispose();
            }
        }
    }
}
