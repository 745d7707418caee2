using SynReportUnit;
using System;
using System.Windows.Media;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.ReportInput;

namespace SynchroStudio.Synchro;

// The public entry of the writer and the links to its report pieces (used by the report setup windows, the
// preview, the node pop-up reports and the ExportReports action).
public partial class SynTReportWriter
{
    // the node of the report being written (the report pieces title their page with it)
    internal CoreNode oCNode;

    // a value rounded to the nearest whole number (the report pieces print rounded ratios with it)
    private static int RoundDoubleToInt(double value)
    {
        // Halves go away from zero: 2.5 gives 3 and -2.5 gives -3, where the default rounding
        // would give 2 and -2.
        return (int)Math.Round(value, MidpointRounding.AwayFromZero);
    }

    // a value rounded to decimalpos decimals, halves away from zero (the HCM 6th AWSC report's v/c ratios)
    private delegate double DoRunReport_DoRounder(ref double val, int decimalpos);

    private static double DoRounder(double val, int decimalpos)
    {
        // For example, DoRounder(0.125, 2) gives 0.13 rather than 0.12.
        return Math.Round(val, decimalpos, MidpointRounding.AwayFromZero);
    }

    // the closure classes of the report pieces reach the writer through these fields
    // the diamond interchange report, which the capacity (ICU) report hands a diamond's node to
    private delegate void DoRunReport_DoICUDReport(CoreIntersection node);

    private sealed partial class ReportBuilder
    {
        internal SynTReportWriter writer;

        internal ReportBuilder(SynTReportWriter writer)
        {
            this.writer = writer;
        }

        internal void DoICUDReport(CoreIntersection node)
        {
            writer.DoICUDReport(node);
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
        // Each call builds a new helper bound to this writer.
        new ReportBuilder(this).DoSetupRows(rpt, node, skips);
    }

    private void DoRunReport_DoAddData(TReportType rpt, int column, CoreNode node, SetOf<TRowSkipOptionsEnum> skips)
    {
        new AddDataHelper(this).DoAddData(rpt, column, node, skips);
    }

    // the reports of one intersection each: lanes, volumes, timings and the other column reports
    private static bool IsIntersectionColumnReport(TReportType rpt)
    {
        // This relies on rptInt1 through rptInt7 being declared consecutively in TReportType.
        return rpt >= TReportType.rptInt1 && rpt <= TReportType.rptInt7;
    }

    /// <summary>
    ///  Runs the reports of FReportInfo: into the text file fileName (tab-delimited), into the preview page's drawing
    ///  (dc, with DoSetPreview/DoSetPreviewPage), or, with neither, onto the printer.
    /// </summary>
    public void DoRunReport(string fileName, DrawingContext dc)
    {
        // A null or empty file name means printer or preview output. Otherwise the tab-delimited
        // file context is used.
        if (string.IsNullOrEmpty(fileName))
        {
            FPrintContext = new TPrintContext();
        }
        else
        {
            FPrintContext = new TFileContext(fileName);
        }

        // Eight headers, 0 through 7. Both arrays need at least eight entries.
        for (int i = 0; i <= 7; i++)
        {
            FPrintContext.headers[i] = FReportInfo.header[i];
        }

        FPrintContext.SetHeaderVars(FReportWriterNet, FReportInfo.page1, true);
        FPrintContext.bNoPic = FReportInfo.Display == eReportDisplay.rptNoPic;
        // The preview flag and page are copied here, so changing them during a run has no effect
        // until the next run.
        FPrintContext.mIsPreview = FIsPreview;
        FPrintContext.mCurPreviewPage = FReportPreviewPage;
        // With no drawing context the output canvas is left as the context created it.
        if (dc != null)
        {
            FPrintContext.mOutputCanvas = dc;
        }

        // StartReport is called before the try, so if it throws, FinishReport is not called. Any
        // exception from a report piece still runs FinishReport.
        FPrintContext.StartReport();
        try
        {
            // Reports run in the declaration order of TReportType, whatever order they were
            // selected in.
            foreach (TReportType rpt in Enum.GetValues(typeof(TReportType)))
            {
                if (!FReportInfo.FReportTypeSet.Contains(rpt))
                {
                    continue;
                }

                // the network's reports: measures of effectiveness (over the nodes in scope) and scenario comparisons
                if (rpt == TReportType.rptNet1 || rpt == TReportType.rptNet2)
                {
                    new ReportBuilder(this).DoMOEReports(rpt);
                    continue;
                }

                if (rpt == TReportType.rptFile1 || rpt == TReportType.rptFile2)
                {
                    DoScenarioCompare(rpt);
                    continue;
                }

                // Actuated, arterial, left, coordinatability, time tracker
                if (rpt == TReportType.rptArt)
                {
                    DoRunReport_DoArterials(rpt);
                    continue;
                }

                if (rpt == TReportType.rptTimeTracker)
                {
                    DoTimeTrackerReport();
                    continue;
                }

                // Node ids run from 1 through mMaxNodeId inclusive, and id 0 is never visited.
                // Each id is checked against the current zone and the selected node.
                for (int nodeId = 1; nodeId <= FReportWriterNet.mMaxNodeId; nodeId++)
                {
                    if (!FReportWriterNet.IsIntInScope(nodeId, FReportInfo.FCurZone, FReportInfo.FReportNodeId))
                    {
                        continue;
                    }

                    // This field still holds the last node in scope after the loop ends.
                    oCNode = FReportWriterNet.NetNode(nodeId);
                    // Column reports receive every node in scope. The other per-node reports
                    // receive only intersections.
                    if (IsIntersectionColumnReport(rpt))
                    {
                        DoRunReport(rpt, oCNode);
                    }
                    else if (oCNode is CoreIntersection intersection)
                    {
                        DoRunNodeReport(rpt, intersection);
                    }
                }
            }
        }
        finally
        {
            FPrintContext.FinishReport();
        }
    }

    // the reports of one intersection each that have a routine of their own (each routine skips the nodes it does
    // not apply to: signals, all-way stops ...)
    private void DoRunNodeReport(TReportType rpt, CoreIntersection node)
    {
        switch (rpt)
        {
            case TReportType.rptICU:
                new ReportBuilder(this).DoICUReport(node);
                break;
            case TReportType.rptPhase:
                new ReportBuilder(this).ClassicPlanPicture(node);
                break;
            case TReportType.rptHCM2010SignalizedDetail:
                DoSignalizedHCM2010(node);
                break;
            case TReportType.rptHCM2010SignalizedBicycles:
                new ReportBuilder(this).DoCreateReportHCM2010Bicycle(node);
                break;
            case TReportType.rptHCM2010AWSCDetail:
                new ReportBuilder(this).DoCreateReportHCM2010AWSC(node);
                break;
            case TReportType.rptHCM2010SignalizedPedestrians:
                new ReportBuilder(this).DoCreateReportHCM2010Ped(node);
                break;
            case TReportType.rptHCM6thSignalizedPedestrians:
                DoCreateReportHCM6thPed(node, node);
                break;
            case TReportType.rptHCM6thSignalizedBicycles:
                DoCreateReportHCM6thBicycle(node, node);
                break;
            case TReportType.rptHCM6thAWSCDetail:
                DoRunReport(node);
                break;
            case TReportType.rptHCM7thSignalizedSummary:
                new ReportBuilder(this).WriteHCM7thSignalizedSummary(node);
                break;
            case TReportType.rptHCM7thSignalizedDetail:
                new ReportBuilder(this).WriteHCM7thSignalizedReport(node);
                break;
            case TReportType.rptHCM7thSignalizedPedestrians:
                DoCreateReportHCM7thPed(node);
                break;
            case TReportType.rptHCM7thSignalizedBicycles:
                DoCreateReportHCM7thBicycle(node);
                break;
            case TReportType.rptHCM7thAWSCDetail:
                DoAWSCResults(node, node);
                break;
            case TReportType.rptHCM7thRoundaboutDetail:
                new ReportBuilder(this).DoCreateReportHCM7thRoundabout(node);
                break;
            // TWSC reports (the pedestrian reports of unsignalized nodes; the detail reports check the node)
            case TReportType.rptHCM2010TWSCDetail:
                DoRunReport_DoCreateReportHCM2010TWSC(node);
                break;
            // For a node that is not CoreUnsig no case matches, and nothing is written for it.
            case TReportType.rptHCM2010TWSCPedestrians when node is CoreUnsig:
                DoRunReport_DoCreateReportHCM2010TWSC_DoReportPedestrian(node);
                break;
            case TReportType.rptHCM6thTWSCDetail:
                new ReportBuilder(this).DoPrintHCM6th_Intersection_TWSC_Report(node);
                break;
            case TReportType.rptHCM6thTWSCPedestrians when node is CoreUnsig:
                new ReportBuilder(this).DoPrintHCM6th_Intersection_TWSC_Pedestrian_Report(node);
                break;
            case TReportType.rptHCM7thTWSCDetail:
                new ReportBuilder(this).WriteHCM7thTwscReport(node);
                break;
            case TReportType.rptHCM7thTWSCPedestrians when node is CoreUnsig:
                new ReportBuilder(this).WriteHCM7thTwscPedestrianReport(node);
                break;
            // HCM summary/detail/roundabout reports
            case TReportType.rptHCMSig:
                new ReportBuilder(this).WriteHcmLanesReport(node);
                break;
            case TReportType.rptHCM2010SignalizedSummary:
                DoHCM2010GetIntersectionApproachReport(node);
                break;
            case TReportType.rptHCM2010RoundaboutDetail:
                new ReportBuilder(this).DoCreateReportHCM2010Roundabout(node);
                break;
            case TReportType.rptHCM6thSignalizedSummary:
                new ReportBuilder(this).WriteHCM6thSignalSummary(node);
                break;
            case TReportType.rptHCM6thSignalizedDetail:
                GenerateReport_HCM6thSignalizedIntersectionCapacityAnalysis(node);
                break;
            case TReportType.rptHCM6thRoundaboutDetail:
                DoCreateReportHCM6thRoundabout(new CreateReport_Parameters(new CreateReport_InputObjectProvider_HCM6thRoundabout(node)));
                break;
            // Actuated, arterial, left, coordinatability, time tracker
            case TReportType.rptACSplit:
                DoRunReport_DoActuatedNode(node, TActReport.arSplit);
                break;
            case TReportType.rptACStart:
                DoRunReport_DoActuatedNode(node, TActReport.arStart);
                break;
            case TReportType.rptACDetail:
                DoRunReport_DoActuatedNode(node, TActReport.arDetail);
                break;
            case TReportType.rptLeft:
                DoReportSignalPanel(node);
                break;
            // Both report types share one routine, which receives rpt to tell them apart.
            case TReportType.rptCoordinatability:
            case TReportType.rptNat:
                DoCoordinatabilityReport(rpt, node);
                break;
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
