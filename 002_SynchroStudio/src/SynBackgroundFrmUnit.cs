namespace SynchroStudio.Synchro.Views
{
    public class SynBackgroundFrmUnit
    {
        public SynBackgroundFrmUnit() { }
        public static readonly string[] backtypes = { "DXF", "SHP", "Bitmap" };

        public static SynBackgroundFrm BackgroundWnd { get; set; } = new SynBackgroundFrm();

    }
}
