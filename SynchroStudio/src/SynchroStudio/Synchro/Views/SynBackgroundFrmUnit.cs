/*
 * Keeps static background state: three accepted file kinds and a replaceable, shared window
 * instance.
 */
namespace SynchroStudio.Synchro.Views
{
    public class SynBackgroundFrmUnit
    {
        public SynBackgroundFrmUnit() { }
        public static readonly string[] backtypes = { "DXF", "SHP", "Bitmap" };

        public static TBackgroundWnd BackgroundWnd { get; set; } = new TBackgroundWnd();

    }
}
