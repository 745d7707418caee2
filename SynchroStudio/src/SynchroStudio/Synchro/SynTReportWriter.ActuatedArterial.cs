using System;
using System.Windows.Media;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro.Models;
using SynchroStudioCore.Models.V12.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;

namespace SynchroStudio.Synchro;

// The pieces of the actuated, arterial and coordinatability reports that the report routines call (in
// Synchro/SynTReportWriter.ActuatedAndArterialReports.cs, the TReportWriter copy
// SynchroStudio/Reports/V12/Report/SynRpt.DoRunReport.cs and Synchro/SynTReportWriter.CalcsAndCoordinationData.cs).
public partial class SynTReportWriter
{
    // a bar of the actuated reports' time scale: start and length (tenths of a second) in the colour, followed by
    // the yellow and all-red time; row 0 the line's one bar, rows 1 and 2 its upper and lower half
    private delegate void DoRunReport_OutputGrBand(int start, int length, int yellow, int allRed, Color color, int row, bool showStart);

    // the phase picture beside a phase's lines
    private delegate void DoRunReport_DoPicHeadingsH(CoreNode node, int ph);

    // one direction of an arterial: its class, its nodes and the approach it is looked at from
    private delegate void DoRunReport_DoArterial(string arterialName, int cls, TArtList artlist, bool bReverse, int dir);

    // the arterial class (1..4) of a distance and travel time (tenths of a second) over a number of segments
    private delegate int DoRunReport_DoFindClass(int dist, int time, int segs, bool bMetric);

    // Draws a bar on the line just printed: the time scale runs sclTime tenths over sclWidth pixels from sclLeft.
    private void OutputGrBand(int sclLeft, int sclWidth, int sclTime, int start, int length, int yellow, int allRed, Color color, int row, bool showStart)
    {
        // A zero or negative scale would make X divide by zero, so nothing is drawn; pictures can
        // also be switched off for the whole print.
        if (sclTime <= 0 || FPrintContext.bNoPic)
        {
            return;
        }

        int lineHeight = FPrintContext.mPrintContextTextHeight;
        // With a line height of 18, row 0 is 12 high and starts 15 above the current y. Rows 1 and
        // 2 are 6 high and start 15 and 9 above it.
        int height = row == 0 ? lineHeight * 2 / 3 : lineHeight / 3;
        int top = FPrintContext.mPageCurY - lineHeight + (row == 2 ? lineHeight / 2 : lineHeight / 6);
        // Clamps t to 0..sclTime before scaling, and the long product keeps sclWidth × t from
        // overflowing int. With sclLeft 100, sclWidth 600 and sclTime 900, t = 450 maps to 400 and
        // t = 1200 is clamped to 700.
        int X(int t) => sclLeft + (int)((long)sclWidth * Math.Max(0, Math.Min(t, sclTime)) / sclTime);

        FPrintContext.DrawRect(X(start), X(start + length), height, color, top);
        if (yellow > allRed)
        {
            // yellow already includes the all-red. yellow 45 with allRed 10 draws 35 tenths of
            // yellow after the green, then 10 tenths of red.
            FPrintContext.DrawRect(X(start + length), X(start + length + yellow - allRed), height, Colors.Yellow, top);
        }
        if (allRed > 0)
        {
            FPrintContext.DrawRect(X(start + length + yellow - allRed), X(start + length + yellow), height, Colors.Red, top);
        }
        if (showStart)
        {
            // The start mark is 1 pixel wide and a full line high, starting at the top of the
            // line.
            FPrintContext.DrawRect(X(start), X(start) + 1, lineHeight, Colors.Black, top - lineHeight / 6);
        }
    }

    // Coordinatability factors of a signal's links to the next signals (rptCoordinatability at the current cycle
    // lengths; rptNat at the natural cycle lengths, as the map's natural CFs): one section per link out of the node.
    private void DoCoordinatabilityReport(TReportType rpt, CoreIntersection node)
    {
        if (!(node is CoreSignal))
        {
            return;
        }

        // Only the natural-cycle report passes the this-node and next-node flags. The other report
        // passes an empty set.
        var thisAndNext = rpt == TReportType.rptNat
            ? new SetOf<sHereOrThereEnum> { sHereOrThereEnum.SIM_USE_THIS_NODE, sHereOrThereEnum.SIM_USE_NEXT_NODE }
            : default(SetOf<sHereOrThereEnum>);
        if (rpt == TReportType.rptNat)
        {
            FReportWriterNet.CalcNatCycs(node.mNodeId);
        }

        FPrintContext.SetTitle2(node.GetIntNameEx(true));
        FPrintContext.SetTitle(rpt == TReportType.rptNat ? "Coordinatability Analysis, Natural Cycles" : "Coordinatability Analysis");
        FPrintContext.reportTitle2 = node.GetIntNameEx(true);
        FPrintContext.NewPageForLines(0);
        for (int approachId = 1; approachId <= 9; approachId++)
        {
            int nextApproachId = 0;
            if (node.GetApproach(approachId) == null)
            {
                continue;
            }
            int nextId = node.FindNextIntersection(approachId, ref nextApproachId, false);
            // The section is skipped when the approach has no next intersection (id 0) or when the
            // next node is not a signal.
            if (nextId == 0 || !(FReportWriterNet.NetNode(nextId) is CoreSignal))
            {
                continue;
            }
            if (rpt == TReportType.rptNat)
            {
                // The next node's natural cycles are recalculated for each section. This node's
                // were done once, above.
                FReportWriterNet.CalcNatCycs(nextId);
            }
            FPrintContext.NewPageForLines(12);
            // The image is cleared for each link, and only rendered if ReportCoordinationData
            // added rows.
            FReportImage.clear();
            ReportCoordinationData(node.mNodeId, approachId, thisAndNext);
            if (FReportImage.UsedRows() > 0)
            {
                FReportImage.Render(FPrintContext, FReportInfo);
            }
        }
    }

    // The time tracker of the project (rptTimeTracker): each user's last operation on the file, its date, the
    // last session and the total time, as the tracker keeps them beside the project file, and this session so far.
    private void DoTimeTrackerReport()
    {
        // With no project file name, only the heading line is printed.
        string projectFile = (FReportWriterNet.project as ICoreProject)?.FileName ?? string.Empty;
        FPrintContext.StartNewPage();
        FPrintContext.SetTitle("Time Tracker");
        FPrintContext.reportTitle2 = System.IO.Path.GetFileName(projectFile);
        FPrintContext.SetTabs(4, new[] { 20, 36, 56, 68 });
        FPrintContext.PrintLine("User\tLast Operation\tDate and Time\tLast Session\tTotal Time", eRptAlign.tabbed, 0);
        if (projectFile.Length > 0)
        {
            foreach (var user in Views.SynTimeTrackerFrm.ReadUsers(projectFile + Views.SynTimeTrackerFrm.TrackerFileExtension))
            {
                FPrintContext.PrintLine(string.Join("\t", user.mUserName, user.mOperation, user.mDateTime,
                    Views.SynTimeTrackerFrm.TimeToStr(user.mSessionSeconds, true), Views.SynTimeTrackerFrm.TimeToStr(user.mTotalSeconds, true)), eRptAlign.tabbed, 0);
            }
        }
        // The "This session" line is added only while the tracker form exists and is not globally
        // disabled. Its date column is left empty.
        if (projectFile.Length > 0 && SynTimeTrackerFrmModel.frmTimeTracker is Views.SynTimeTrackerFrm tracker && !tracker.IsGlobalDisabled)
        {
            FPrintContext.PrintLine(string.Join("\t", Environment.UserName, "This session", string.Empty,
                tracker.DoSessionTimeToStr(true), tracker.DoTotalTimeToStr(true)), eRptAlign.tabbed, 0);
        }
    }
}
