/*
 * Exposes one shared background window and the names of the supported background types.
 */
using System.Windows;
using Syrolio.Synchro.SignalData;

namespace SynBackgroundFrm
{
    public class SynBackgroundFrmUnit
    {
        public static TBackgroundWnd BackgroundWnd { get; set; } = new TBackgroundWnd();

    public static readonly string[] backtypes = { "DXF", "SHP", "Bitmap" };
    }
}
