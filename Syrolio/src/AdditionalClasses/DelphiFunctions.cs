// The Delphi helper that Syrolio's live map calls through `using AdditionalClasses;` (ULiveMap:
// DelphiFunctions.IntToColor). Internal: SynchroStudio reaches SynchroStudioCore's DelphiFunctions; this class must not
// make its calls ambiguous.
using System.Windows.Media;

namespace AdditionalClasses
{
    internal static class DelphiFunctions
    {
        /// <summary>A Delphi TColor ($00BBGGRR) as a WPF colour.</summary>
        public static Color IntToColor(int aColor)
        {
            // The low byte is red and the third byte blue: 0x0000FF gives red, 0xFF0000 blue. The
            // top byte is ignored, and alpha is always 255.
            return Color.FromArgb(255, (byte)(aColor & 0xFF), (byte)((aColor >> 8) & 0xFF), (byte)((aColor >> 16) & 0xFF));
        }
    }
}
