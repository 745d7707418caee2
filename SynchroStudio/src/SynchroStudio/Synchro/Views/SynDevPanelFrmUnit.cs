using SynchroStudioCore.Synchro.Models;

namespace SynchroStudio.Synchro.Views
{
    /// <summary>
    /// The developer panel's unit: the main window keeps its one developer panel here (created on the developer key,
    /// dropped when the main window closes), and the panel keeps the ATMS integration it opens for its bucket tests.
    /// </summary>
    public static class SynDevPanelFrmUnit
    {
        /// <summary>
        /// Null before the developer key creates the panel and after the main window drops it, so
        /// anything reading it must allow for null.
        /// </summary>
        public static SynDevPanelFrm DevPanelFrm { get; set; }

        public static SynATMSIntegration Integration { get; set; }
    }
}
