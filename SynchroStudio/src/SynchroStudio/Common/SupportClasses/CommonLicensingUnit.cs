using System.Windows;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Common.SupportClasses
{
    /// <summary>
    /// The per-command licence gates: a command that the licensed edition (LicensingUnit.gAppMode) does not
    /// include says so (when asked to) and is refused.
    /// </summary>
    public partial class CommonLicensingUnit
    {
        public const string NotAllowedForLightText = "This feature is not available in Synchro Light.";
        public const string NotAllowedForVersionText = "This feature is not available in this version of Synchro.";

        /// <summary>True (and, with ShowMessage, a message) when the Light edition runs.</summary>
        public static bool NotAllowedForLightMessage(bool ShowMessage = true)
        {
            // Light is refused here and by NotAllowedForVersionMessage. The Reader (demo) is
            // refused only by the latter.
            bool result = LicensingUnit.gAppMode == eAppMode.amLight;
            if (result && ShowMessage)
                MessageBox.Show(NotAllowedForLightText, "Synchro", MessageBoxButton.OK, MessageBoxImage.Information);
            return result;
        }

        /// <summary>True (and, with ShowMessage, a message) when a restricted edition runs: the Reader (demo) or Light.</summary>
        public static bool NotAllowedForVersionMessage(bool ShowMessage = true)
        {
            // Any edition other than Reader (demo) and Light passes. ShowMessage changes only
            // whether the dialog appears.
            bool result = LicensingUnit.gAppMode == eAppMode.amDemo || LicensingUnit.gAppMode == eAppMode.amLight;
            if (result && ShowMessage)
                MessageBox.Show(NotAllowedForVersionText, "Synchro", MessageBoxButton.OK, MessageBoxImage.Information);
            return result;
        }
    }
}
