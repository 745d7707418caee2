using SynReportUnit;
using System;
using System.Windows.Media;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudio.Synchro;

// The public entry of the writer and the links to its report pieces (declared nowhere in the first commit; written
// from its callers: the report setup windows, the preview, the node pop-up reports and the ExportReports action).
public partial class SynTReportWriter
{
    // the closure classes of the report pieces reach the writer through these fields
    private sealed partial class bt
    {
        internal SynTReportWriter abo;

        internal bt(SynTReportWriter writer)
        {
            abo = writer;
        }
    }

    private sealed partial class AddDataHelper
    {
        internal SynTReportWriter owner;

        internal AddDataHelper(SynTReportWriter writer)
        {
            owner = writer;
        }
    }

    private void DoRunReport_DoSetupRows(TReportType rpt, CoreNode node, SetOf<TRowSkipOptionsEnum> skips)
    {
        new bt(this).DoSetupRows(rpt, node, skips);
    }

    private void DoRunReport_DoAddData(TReportType rpt, int column, CoreNode node, SetOf<TRowSkipOptionsEnum> skips)
    {
        new AddDataHelper(this).DoAddData(rpt, column, node, skips);
    }

    // the reports of one intersection each: lanes, volumes, timings and the other column reports
    private static bool IsIntersectionColumnReport(TReportType rpt)
    {
        return rpt >= TReportType.rptInt1 && rpt <= TReportType.rptInt7;
    }

    /// <summary>
    ///  Runs the reports of FReportInfo: into the text file fileName (tab-delimited), into the preview page's drawing
    ///  (dc, with DoSetPreview/DoSetPreviewPage), or, with neither, onto the printer.
    /// </summary>
    public void DoRunReport(string fileName, DrawingContext dc)
    {
        if (string.IsNullOrEmpty(fileName))
        {
            FPrintContext = new TPrintContext();
        }
        else
        {
            FPrintContext = new TFileContext(fileName);
        }

        for (int i = 0; i <= 7; i++)
        {
            FPrintContext.headers[i] = FReportInfo.header[i];
        }

        FPrintContext.SetHeaderVars(FReportWriterNet, FReportInfo.page1, true);
        FPrintContext.bNoPic = FReportInfo.Display == eReportDisplay.rptNoPic;
        FPrintContext.mIsPreview = FIsPreview;
        FPrintContext.mCurPreviewPage = FReportPreviewPage;
        if (dc != null)
        {
            FPrintContext.mOutputCanvas = dc;
        }

        FPrintContext.StartReport();
        try
        {
            foreach (TReportType rpt in Enum.GetValues(typeof(TReportType)))
            {
                if (!FReportInfo.FReportTypeSet.Contains(rpt))
                {
                    continue;
                }

                if (IsIntersectionColumnReport(rpt))
                {
                    for (int nodeId = 1; nodeId <= FReportWriterNet.mMaxNodeId; nodeId++)
                    {
                        if (FReportWriterNet.IsIntInScope(nodeId, FReportInfo.FCurZone, FReportInfo.FReportNodeId))
                        {
                            DoRunReport(rpt, FReportWriterNet.NetNode(nodeId));
                        }
                    }
                }
            }
        }
        finally
        {
            FPrintContext.FinishReport();
        }
    }

    public void DoSetPreview(bool preview)
    {
        FIsPreview = preview;
    }

    public void DoSetPreviewPage(int page)
    {
        FReportPreviewPage = page;
    }
}
