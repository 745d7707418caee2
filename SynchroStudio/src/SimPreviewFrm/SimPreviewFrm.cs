/*
 * Defines print preview zoom choices fixed at 0 to 6, and a callback receiving a WPF
 * DrawingContext plus print info.
 */
using SimPrintconUnit;
using System.Windows.Media;

namespace SimPreviewFrm
{

    public enum SIM_PrintPreviewZoom
    {
        ZOOM_TO_HEIGHT = 0, ZOOM_TO_WIDTH = 1, ZOOM_50_PERCENT = 2, ZOOM_100_PERCENT = 3, ZOOM_150_PERCENT = 4,
        ZOOM_200_PERCENT = 5, ZOOM_400_PERCENT = 6
    }

    public delegate void SIM_PrintWindowPreviewCallback(DrawingContext preview_image, TPrintInfo preview_print_info);
}
