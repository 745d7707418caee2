using System.Windows.Media;
using SynchroStudio.Common.SupportClasses;

namespace SynchroStudio.SimTraffic.Helpers
{
    // The print preview's page painter (SimPrintWindowPreview.mShowPageCallback = TST7FrameWnd.PrintMapWindow): the old
    // SimPreviewFrm unit's delegate, with the program's TPrintInfo.
    public delegate void SIM_PrintWindowPreviewCallback(DrawingContext preview_image, TPrintInfo preview_print_info);
}
