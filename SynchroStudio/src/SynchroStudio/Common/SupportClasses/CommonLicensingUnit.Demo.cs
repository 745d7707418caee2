using System.Windows;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Common.SupportClasses
{
    // The gate of the commands that change a file, which the Reader (demo) edition does not include (the scenario
    // manager, the TIA and SimTraffic windows ask it).
    public partial class CommonLicensingUnit
    {
        public const string NotAllowedForDemoText = "This feature is not available in the Synchro Reader (demo).";

        /// <summary>True (and, with ShowMessage, a message) when the Reader (demo) edition runs.</summary>
        public static bool NotAllowedForDemoMessage(bool ShowMessage = true)
        {
            bool result = LicensingUnit.gAppMode == eAppMode.amDemo;
            // The result does not depend on ShowMessage, so the gate can be tested without a modal
            // dialog.
            if (result && ShowMessage)
                MessageBox.Show(NotAllowedForDemoText, "Synchro", MessageBoxButton.OK, MessageBoxImage.Information);
            return result;
        }
    }
}
