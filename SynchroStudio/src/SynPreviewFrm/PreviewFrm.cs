/*
 * Declares print-preview zoom choices and a callback that receives a WPF DrawingContext to draw
 * into, plus print information.
 */
using System.Windows.Media;

namespace SynPreviewFrm
{
    public enum SIM_PrintPreviewZoom
    {
        ZOOM_TO_HEIGHT,
        ZOOM_TO_WIDTH,
        ZOOM_50_PERCENT,
        ZOOM_100_PERCENT,
        ZOOM_150_PERCENT,
        ZOOM_200_PERCENT,
        ZOOM_400_PERCENT
    }

    public delegate void SIM_PrintWindowPreviewCallback(DrawingContext preview_image, SynPrintConUnit.TPrintInfo preview_print_info);
}
