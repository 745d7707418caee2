using System;
using System.Windows.Media;

namespace SynchroStudio.Synchro.Interfaces;

// What the report windows ask of a report writer (SynTReportWriter, SynReportWriter); used by the preview and setup
// windows: run the reports into a text file (fileName), onto the printer (fileName empty, dc null) or into the
// preview page's drawing (dc), and the preview's paging.
public interface ISynReportWriter : IDisposable
{
    void DoRunReport(string fileName, DrawingContext dc);

    void DoSetPreview(bool preview);

    /// <summary>
    /// Preview paging: DoSetPreviewPage picks the page to draw, DoCurOutputPage reports the current
    /// one.
    /// </summary>
    void DoSetPreviewPage(int page);

    int DoCurOutputPage();
}
