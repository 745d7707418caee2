/*
 * Holds one MVVM controller and the lists of model, view-model and view definitions in static
 * properties, shared process-wide without any instance.
 */
using System.Collections.Generic;
using SynchroStudioCore.Synchro.Structs;

namespace SynchroStudio.Synchro.Models
{
    public class MVVMControllerModel
    {
        public static TMVVMController MVVMController { get; set; }
        public static List<TModelDef> listModelDefs { get; set; }
        public static List<TViewModelDef> listViewModelDefs { get; set; }
        public static List<TViewDef> listViewDefs { get; set; }

        /// <summary>
        /// Disposes the MVVM controller during finalization.
        /// </summary>
        ~MVVMControllerModel()
        {
            // The controller is static, so finalizing any instance disposes the one shared
            // controller.
            if (MVVMController != null)
                MVVMController.Dispose();
        }
    }
}
