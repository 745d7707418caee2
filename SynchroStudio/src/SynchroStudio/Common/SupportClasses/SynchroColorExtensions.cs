namespace SynchroStudio.Common.SupportClasses {
    using SynchroStudioCore.Common;
    using System.Windows.Media;

    /// <summary>
    /// Provides extension/conversion methods to seamlessly interop between:
    ///  - SynchroStudioCore.Common.SynchroColor (legacy struct, stores R/G/B/A as separate fields)
    ///  - System.Windows.Media.Color (WPF/Win10 color struct)
    /// </summary>
    public static class SynchroColorExtensions {
        /// <summary>
        /// Converts a SynchroStudioCore.Common.SynchroColor instance to a WPF System.Windows.Media.Color.
        /// </summary>
        /// <param name="color">Extension method receiver; must be a valid SynchroColor.</param>
        /// <returns>Equivalent WPF Color struct with preserved ARGB values.</returns>
        public static System.Windows.Media.Color ToWindowsMediaColor(this SynchroColor color) {
            // WPF Color.FromArgb expects A, R, G, B order; SynchroColor holds separate properties.
            return System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
        }
    }
}
