using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Synchro.Models
{
    public class SynNetworkSModel
    {
        /// <summary>
        /// Builds the window title from the global application mode. The four listed modes append
        /// an edition word; any other mode gets the bare title.
        /// </summary>
        public static string AppTitle()
        {
            string aResult = string.Empty;
            // Reads the global mode on every call, so the title follows any later change to that
            // mode.
            switch (LicensingUnit.gAppMode)
            {
                case eAppMode.amDemo:
                    aResult = GrapHelpUnitUnit.SIM_SYNCHRO_WINDOW_TITLE + " Reader";
                    break;
                case eAppMode.amLight:
                    aResult = GrapHelpUnitUnit.SIM_SYNCHRO_WINDOW_TITLE + " Light";
                    break;
                case eAppMode.amEducation:
                    aResult = GrapHelpUnitUnit.SIM_SYNCHRO_WINDOW_TITLE + " Classroom";
                    break;
                case eAppMode.amStudent:
                    aResult = GrapHelpUnitUnit.SIM_SYNCHRO_WINDOW_TITLE + " Student";
                    break;
                default:
                    aResult = GrapHelpUnitUnit.SIM_SYNCHRO_WINDOW_TITLE;
                    break;
            }
            return aResult;
        }
    }
}
