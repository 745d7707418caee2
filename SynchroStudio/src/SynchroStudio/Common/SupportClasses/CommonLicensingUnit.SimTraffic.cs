using System.Windows;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Common.SupportClasses
{
    // The gate of what records or writes a history, which the Reader (demo) edition does not include (SimTraffic's
    // window, parameters, CI options and video settings ask it).
    public partial class CommonLicensingUnit
    {
        public const string NoRecordingForDemoText = "Recording is not available in the SimTraffic Reader (demo): existing histories can be played back.";

        /// <summary>True (and, with ShowMessage, a message) when the Reader (demo) edition runs.</summary>
        public static bool NoRecordingForDemoMessage(bool ShowMessage = true)
        {
            // Same condition as NotAllowedForDemoMessage; only the text and caption differ.
            bool result = LicensingUnit.gAppMode == eAppMode.amDemo;
            if (result && ShowMessage)
                MessageBox.Show(NoRecordingForDemoText, "SimTraffic", MessageBoxButton.OK, MessageBoxImage.Information);
            return result;
        }
    }
}
