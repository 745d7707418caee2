namespace SynchroStudio.Common.SupportClasses {
    using SynchroStudioCore.Common;

    // The scale window calls IntToColor on the network's time-space colours, which are SynchroColors (the name
    // ColorExtensions gives the conversion of a TColor integer): the same WPF colour as ToWindowsMediaColor.
    public static class SynchroColorMapExtensions {
        /// <summary>
        /// A plain pass-through, so any change to ToWindowsMediaColor changes this result too.
        /// </summary>
        public static System.Windows.Media.Color IntToColor(this SynchroColor color) {
            return color.ToWindowsMediaColor();
        }
    }
}
