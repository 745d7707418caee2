using System.Windows.Media;

namespace SynchroStudio.Common.SupportClasses
{
    /// <summary>
    /// Draws one page of a printed window into the print preview (preview_image) or, with a null image, prints it:
    /// the page shown is preview_print_info.mPageToShow. The program's spelling of the callback in
    /// Assembly/PreviewFrm.cs (on the old SynPrintConUnit.TPrintInfo); SynPrintWindowPreview holds it.
    /// </summary>
    public delegate void SIM_PrintWindowPreviewCallback(DrawingContext preview_image, TPrintInfo preview_print_info);
}
