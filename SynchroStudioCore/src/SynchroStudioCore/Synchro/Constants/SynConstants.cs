namespace SynchroStudioCore.Synchro.Constants
{
    // Constants of the Synchro network that SynProject names.
    public static partial class SynConstants
    {
        // The yellow cut-off window (tenths of a second) of the vehicles-cut-off count a loaded network starts with:
        // vehicles arriving from 2.5 s before the yellow, for 3 s (the 2.5 to 5.5 s dilemma zone).
        public const int CUT_OFF_BEFORE_YELLOW = 25;
        public const int CUT_OFF_DURATION = 30;

        // The main window's constants (the older main window, SynMainFrmUnit in frmSynchroMain.cs, declares them):
        // the registry section of Synchro's settings, the toolbar picture size, the viewports and the panels.
        public const string INISect = "synchro12.ini";
        public const int PIC_WIDTH = 24;
        public const int PIC_HEIGHT = 24;
        public const int MAXVIEWPORTS = 4;
        /// <summary>
        /// The two panels share the width of 465.
        /// </summary>
        public const int NodeIntersectionPanelWidth = 465;
        public const int NodeIntersectionPanelTop = 0;
        public const int NodeIntersectionPanelHeight = 25;
        /// <summary>
        /// 0 + 25: the overlay starts directly under the node intersection panel.
        /// </summary>
        public const int RightOverlayFormTop = 25;
        public const int RightOverlayFormWidth = 465;
    }
}
