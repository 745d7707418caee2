/*
 * Prints two kinds of signal-timing report pages through the shared print context and report
 * settings. The actuated-node report prints one signal's phases as tabbed text rows, each row
 * followed by a horizontal bar drawn against a time scale chosen before any row is printed. For
 * actuated plans it ends with a cycle and red-rest table; otherwise it prints the cycle length.
 * The arterial report finds each named arterial's starting node, tallies both travel directions,
 * and prints one level-of-service table per direction that has exit volume. The phase-picture
 * helper draws an icon beside a phase heading and then clears the override flag and footnote set.
 */
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudio.Synchro.Models;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using static SynchroStudioCore.Common.Constants.CommonConstants;
using static SynchroStudioCore.Synchro.Constants.SynConstants;

namespace SynchroStudio.Synchro
{
    public partial class SynTReportWriter : ISynReportWriter, IDisposable
    {
        // Report: Actuated Signal green times, starts and phase details for one node
        private void DoRunReport_DoActuatedNode(CoreNode intNode, TActReport actReport)
        {
            var sclLeft = 0;
            var sclWidth = 0;
            var sclTime = 0;
            var yel = 0;
            var allRed = 0;
            var nodeNumber = 0;
            var green = 0;
            var start = 0;
            var title = string.Empty;
            var header = string.Empty;
            var lineWidth = 0;
            var line = string.Empty;

            // The lambda captures sclLeft, sclWidth and sclTime as variables, not values, so every
            // band it draws uses the scale assigned later in the report-type switch.
            DoRunReport_OutputGrBand outputGrBand = (bandStart, bandLength, bandYellow, bandAllRed, color, row, showStart) =>
                OutputGrBand(sclLeft, sclWidth, sclTime, bandStart, bandLength, bandYellow, bandAllRed, color, row, showStart);
            DoRunReport_DoPicHeadingsH picHeadings = DoRunReport_DrawPicHeading;

            // Only signals have phase timing to report; other node types and file output produce
            // nothing here.
            if (!(intNode is CoreSignal))
            {
                return;
            }
            if (FPrintContext is TFileContext)
            {
                return;
            }

            var timePlan = (SynTimePlan)intNode.GetTimePlan();
            // When several nodes share one time plan, the plan is printed once, under its first
            // node, as long as that node is in scope; the other nodes return here. If the first
            // node is out of scope, each sharing node prints its own copy.
            if (timePlan.FNodeCount > 1 && timePlan.FNodeIDs[0] != intNode.mNodeId
                && FReportWriterNet.IsIntInScope(timePlan.FNodeIDs[0], FReportInfo.FCurZone, FReportInfo.FReportNodeId))
            {
                return;
            }

            FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));
            // Any other report type leaves the title empty.
            switch (actReport)
            {
                case TActReport.arSplit:
                    title = "Actuated Signal, Actual Green Times";
                    break;
                case TActReport.arStart:
                    title = "Actuated Signal, Actual Green Times and Starts";
                    break;
                case TActReport.arDetail:
                    title = "Actuated Signal, Phase Details";
                    break;
            }
            FPrintContext.SetTitle(title);
            FPrintContext.reportTitle2 = intNode.GetIntNameEx(true);
            FPrintContext.NewPageForLines(0);

            switch (actReport)
            {
                case TActReport.arSplit:
                case TActReport.arStart:
                    // The start report needs one more tab column for the Start value, so its scale
                    // begins further right (280 instead of 240) and is correspondingly narrower.
                    if (actReport == TActReport.arSplit)
                    {
                        FPrintContext.SetTabs(5, new[] { 6, 10, 14, 15, 24 });
                        sclLeft = 240;
                        sclWidth = 460;
                        header = "Phase\t%ile\t\u0006Green\tTermination";
                        lineWidth = 24;
                    }
                    else
                    {
                        FPrintContext.SetTabs(6, new[] { 6, 10, 14, 18, 19, 28 });
                        sclLeft = 280;
                        sclWidth = 420;
                        header = "Phase\t%ile\t\u0006Green\u0006Start\tTermination";
                        lineWidth = 28;
                    }
                    // The green scale must fit the longest cycle: it starts at the plan cycle and
                    // grows to the largest actuated percentile cycle when the plan is actuated.
                    sclTime = timePlan.timePlanScenario.mTimePlanCycle;
                    for (var pct = SIM_ActuatedPercentile.SIM_10_TH_PERCENTILE; pct <= SIM_ActuatedPercentile.SIM_90_TH_PERCENTILE; pct++)
                    {
                        if (timePlan.TimePlanControlTypeIsActuated() && timePlan.actCycles[(int)pct] > sclTime)
                        {
                            sclTime = timePlan.actCycles[(int)pct];
                        }
                    }
                    break;
                case TActReport.arDetail:
                    // The detail scale starts at 500, grows to the largest actuated split of any
                    // existing phase at any percentile, and is then capped at the plan cycle.
                    FPrintContext.SetTabs(7, new[] { 6, 10, 16, 22, 28, 29, 38 });
                    sclLeft = 380;
                    sclWidth = 320;
                    sclTime = 500;
                    for (var ph = 1; ph <= 32; ph++)
                    {
                        if (timePlan.GetCPhaseObject(ph) == null)
                        {
                            continue;
                        }
                        for (var pct = SIM_ActuatedPercentile.SIM_10_TH_PERCENTILE; pct <= SIM_ActuatedPercentile.SIM_90_TH_PERCENTILE; pct++)
                        {
                            if (timePlan.GetPhaseObject(ph).GetActSplit(pct) > sclTime)
                            {
                                sclTime = timePlan.GetPhaseObject(ph).GetActSplit(pct);
                            }
                        }
                    }
                    if (sclTime > timePlan.timePlanScenario.mTimePlanCycle)
                    {
                        sclTime = timePlan.timePlanScenario.mTimePlanCycle;
                    }
                    // Any report type not handled here leaves header null, which skips the heading
                    // block below.
                    header = "Phase\t%ile\t\u0006Queue\u0006Gap-Out\u0006Green\tTermination";
                    lineWidth = 38;
                    break;
                default:
                    header = null;
                    break;
            }

            if (header != null)
            {
                // The heading is printed bold, half a line lower, under the time scale drawn for
                // this report's layout.
                FPrintContext.SetCharFormat(FReportInfo.FontNames[0], -20 * FReportInfo.FontSizes[0], FReportInfo.FontStyle[0], FontWeights.Bold, FReportInfo.FontStretches[0]);
                FPrintContext.mPageCurY += FPrintContext.mPrintContextTextHeight / 2;
                FPrintContext.DrawScale(sclLeft, sclWidth, sclTime);
                FPrintContext.PrintLine(header, eRptAlign.tabbed, 0);
                // lineWidth is in tenths of an inch: for example 24 at 96 pixels per inch gives a
                // rule 24 * 96 / 10 = 230 pixels long.
                FPrintContext.DrawLine(FPrintContext.mPageCurY, 0, lineWidth * (int)FPrintContext.mOutputPixelsPerLogInch.X / 10, 1, 10);
            }

            // Restores the normal weight for the body rows.
            FPrintContext.SetCharFormat(FReportInfo.FontNames[0], -20 * FReportInfo.FontSizes[0], FReportInfo.FontStyle[0], FReportInfo.FontWeights[0], FReportInfo.FontStretches[0]);

            var isGreenReport = actReport == TActReport.arSplit || actReport == TActReport.arStart;
            var showStarts = actReport == TActReport.arStart;

            // Phase numbers 1 to 32 are scanned; numbers with no phase object are skipped.
            for (var ph = 1; ph <= 32; ph++)
            {
                var phase = (SynPhase)timePlan.GetCPhaseObject(ph);
                if (phase == null)
                {
                    continue;
                }

                // Asks for room for six lines so a phase's block is less likely to split across
                // pages.
                FPrintContext.NewPageForLines(6);
                line = "\tMax";
                line += "\t";
                // The green reports open each phase with a Max row built from the maximum split.
                if (isGreenReport)
                {
                    green = phase.fmaxSplit;
                    yel = phase.PhaseYelPlusRedTime();
                    allRed = phase.mPhaseAllRedtime;
                    // Splits include yellow plus red, so that amount is subtracted to leave green.
                    // A zero split also zeroes yellow and all-red, so no band segments are drawn.
                    if (green > 0)
                    {
                        green -= yel;
                    }
                    else
                    {
                        yel = 0;
                        allRed = 0;
                    }
                    line = string.Concat(line, "\u0006", GrapHelpUnitUnit.formatDecL(green, 1));
                    start = 0;
                    // The start is only shown and used as the band offset for the starts report;
                    // otherwise bands begin at 0.
                    if (showStarts)
                    {
                        start = phase.mPhaseOffset;
                        line = string.Concat(line, "\u0006", GrapHelpUnitUnit.formatDecL(start, 1));
                    }
                    line += "\tMax";
                    FPrintContext.PrintLine(line, eRptAlign.tabbed, 0);
                    outputGrBand(start, green, yel, allRed, Colors.Green, 0, showStarts);
                }

                // Percentiles are printed from highest to lowest, so the 90th percentile row comes
                // first.
                for (var pct = SIM_ActuatedPercentile.SIM_90_TH_PERCENTILE; pct >= SIM_ActuatedPercentile.SIM_10_TH_PERCENTILE; pct--)
                {
                    line = string.Empty;
                    // The phase picture and label go on the 30th-percentile row. PhaseStr also
                    // sets nodeNumber, which the 10th-percentile row reads later.
                    if (pct == SIM_ActuatedPercentile.SIM_30_TH_PERCENTILE)
                    {
                        picHeadings(intNode, ph);
                        nodeNumber = 0;
                        line = timePlan.PhaseStr(ph, ref nodeNumber);
                        line = string.Concat(GrapHelpUnitUnit.dStr(ph), " ", line);
                    }
                    // On multi-node plans the last row names the node the phase belongs to. This
                    // only happens when PhaseStr returned a nonzero node number.
                    if (pct == SIM_ActuatedPercentile.SIM_10_TH_PERCENTILE && timePlan.FNodeCount > 1 && nodeNumber > 0)
                    {
                        line = string.Concat("Node ", GrapHelpUnitUnit.dStr(nodeNumber));
                    }
                    // The printed percentile label comes from the adjustment table indexed by the
                    // percentile, not from the enum value itself.
                    line = string.Concat(line, "\t", GrapHelpUnitUnit.dStr(GrapHelpUnitUnit.SIM_PERCENTILE_ADJUSTMENT[(int)pct]), "th\t");

                    // Same split-to-green rule as the Max row: subtract yellow plus red, or zero
                    // the clearance when there is no split.
                    green = phase.GetActSplit(pct);
                    if (green > 0)
                    {
                        yel = phase.PhaseYelPlusRedTime();
                        allRed = phase.mPhaseAllRedtime;
                        green -= yel;
                    }
                    else
                    {
                        yel = 0;
                        allRed = 0;
                    }

                    // Per-percentile actuation results supply the start offset, termination code,
                    // queue and gap times.
                    var info = phase.actinfo[(int)pct];
                    if (isGreenReport)
                    {
                        line = string.Concat(line, "\u0006", GrapHelpUnitUnit.formatDecL(green, 1));
                        start = 0;
                        if (showStarts)
                        {
                            start = info.mActInfoPhaseOffset;
                            line = string.Concat(line, "\u0006", GrapHelpUnitUnit.formatDecL(start, 1));
                        }
                        // The termination code's text comes from the TTermCodes table, indexed by
                        // the code.
                        line = string.Concat(line, "\t", TTermCodes[(int)info.tcTermCode]);
                        FPrintContext.PrintLine(line, eRptAlign.tabbed, 0);
                        outputGrBand(start, green, yel, allRed, Colors.Green, 0, showStarts);
                    }
                    else if (actReport == TActReport.arDetail)
                    {
                        // Queue text is capped at 800 and gap text at 500. A plus sign marks a
                        // capped value.
                        var queue = info.mQueueClear10;
                        if (queue >= 800)
                        {
                            queue = 800;
                        }
                        line = string.Concat(line, "\u0006", GrapHelpUnitUnit.formatDecL(queue, 1));
                        if (queue >= 800)
                        {
                            line += "+";
                        }

                        // The gap column combines gap time with unused time.
                        var gap = info.nGapTime10 + info.nUnusedTime10;
                        if (gap >= 500)
                        {
                            gap = 500;
                        }
                        line = string.Concat(line, "\u0006", GrapHelpUnitUnit.formatDecL(gap, 1));
                        if (gap >= 500)
                        {
                            line += "+";
                        }

                        // The text row is built before the clipping below, so it shows the
                        // unclipped green, while the bars are clipped to the scale.
                        line = string.Concat(line, "\u0006", GrapHelpUnitUnit.formatDecL(green, 1), "\t", TTermCodes[(int)info.tcTermCode]);

                        // The bars are clipped so they stay inside sclTime. For example, with
                        // sclTime 600, queue 450 and gap 300, the gap bar is shortened to 150. A
                        // queue longer than the scale hides the gap bar entirely.
                        if (green + yel > sclTime)
                        {
                            green = sclTime - yel;
                        }
                        if (queue > sclTime)
                        {
                            queue = sclTime;
                            gap = 0;
                        }
                        else if (queue + gap > sclTime)
                        {
                            gap = sclTime - queue;
                        }

                        FPrintContext.PrintLine(line, eRptAlign.tabbed, 0);
                        // Detail bars use two rows: row 1 holds the queue bar followed by the gap
                        // bar, and row 2 holds green with its yellow and all-red.
                        outputGrBand(0, queue, 0, 0, Colors.Maroon, 1, false);
                        outputGrBand(queue, gap, 0, 0, Colors.Aqua, 1, false);
                        outputGrBand(0, green, yel, allRed, Colors.Green, 2, false);
                    }
                }
                // Adds a third of a line of space between phase blocks.
                FPrintContext.mPageCurY += FPrintContext.mPrintContextTextHeight / 3;
            }

            // Actuated plans get a per-percentile cycle table and return afterwards. Only
            // non-actuated plans reach the cycle-length line at the end.
            if (timePlan.TimePlanControlTypeIsActuated())
            {
                switch (actReport)
                {
                    case TActReport.arSplit:
                        // The split layout has a tab before Red-Rest, while the other layouts use
                        // the same separator as Cycle, so the header lines up with each report's
                        // tab stops.
                        FPrintContext.PrintLine("\t%ile\t\u0006Cycle\tRed-Rest", eRptAlign.tabbed, 0);
                        break;
                    case TActReport.arStart:
                    case TActReport.arDetail:
                        FPrintContext.PrintLine("\t%ile\t\u0006Cycle\u0006Red-Rest", eRptAlign.tabbed, 0);
                        break;
                }

                for (var pct = SIM_ActuatedPercentile.SIM_90_TH_PERCENTILE; pct >= SIM_ActuatedPercentile.SIM_10_TH_PERCENTILE; pct--)
                {
                    line = string.Concat(string.Empty, "\t", GrapHelpUnitUnit.dStr(GrapHelpUnitUnit.SIM_PERCENTILE_ADJUSTMENT[(int)pct]));
                    var cycle = timePlan.actCycles[(int)pct];
                    var dwell = timePlan.DwellTime10[(int)pct];
                    line = string.Concat(line, "\t\u0006", GrapHelpUnitUnit.formatDecL(cycle, 1));
                    switch (actReport)
                    {
                        case TActReport.arSplit:
                            line = string.Concat(line, "\t", GrapHelpUnitUnit.formatDecL(dwell, 1));
                            break;
                        case TActReport.arStart:
                        case TActReport.arDetail:
                            line = string.Concat(line, "\u0006", GrapHelpUnitUnit.formatDecL(dwell, 1));
                            break;
                    }
                    // Cycle and dwell are clipped to the scale only after the text line is built,
                    // so the printed numbers stay exact.
                    if (cycle > sclTime)
                    {
                        cycle = sclTime;
                    }
                    if (dwell > sclTime)
                    {
                        dwell = sclTime;
                    }
                    FPrintContext.PrintLine(line, eRptAlign.tabbed, 0);
                    // Each cycle bar is drawn in blue for the part before the dwell, then in red
                    // for the dwell at its end.
                    outputGrBand(0, cycle - dwell, 0, 0, SynchroColorExtensions.ToWindowsMediaColor(TEMP_BLUE_COLOR), 0, false);
                    if (dwell > 0)
                    {
                        outputGrBand(cycle - dwell, dwell, 0, 0, Colors.Red, 0, false);
                    }
                }
                FPrintContext.mPageCurY += FPrintContext.mPrintContextTextHeight / 3;
                return;
            }

            // Non-actuated plans print only the fixed cycle length.
            FPrintContext.PrintLine(string.Concat("Cycle Length: ", GrapHelpUnitUnit.formatDec10(timePlan.timePlanScenario.mTimePlanCycle)), eRptAlign.left, 0);
        }

        // Draws the phase diagram icon beside a phase heading
        private void DoRunReport_DrawPicHeading(CoreNode node, int ph)
        {
            // Icons are drawn only for the colour and black-and-white displays. Other displays
            // return early, which also skips the flag and footnote reset at the end.
            if (FReportInfo.Display != eReportDisplay.rptColor && FReportInfo.Display != eReportDisplay.rptBW)
            {
                return;
            }

            if (FPrintContext.AllowToPrint())
            {
                // A new bitmap is created at 96 DPI for each heading and stored in FBmpIcon.
                FBmpIcon = new RenderTargetBitmap(PIC_WIDTH, PIC_HEIGHT, 96d, 96d, PixelFormats.Pbgra32);
                var visual = new DrawingVisual();
                var drawingContext = visual.RenderOpen();
                SynSplitPicModel.DrawPhasePic((SynTimePlan)node.GetTimePlan(), 0, ph, drawingContext, 0, 0, 0, true);
                // Converts the bitmap height from its own DPI to output pixels. For example, a
                // 32-pixel-high bitmap at 96 DPI on 600 pixels-per-inch output gives 32 * 600 / 96
                // = 200.
                var iconHeight = DelphiFunctions.MulDiv((int)FBmpIcon.Height, (int)FPrintContext.mOutputPixelsPerLogInch.Y, (int)FBmpIcon.DpiY);
                // Moves the cursor up by the icon height so the bitmap is drawn above the current
                // line. The cursor is moved back down afterwards so the row's text position is
                // unchanged.
                FPrintContext.mPageCurY -= iconHeight;
                // The drawing context must be closed before Render so the phase picture is
                // committed to the visual.
                drawingContext.Close();
                FBmpIcon.Render(visual);
                FPrintContext.PrintContextBitmap(0, FBmpIcon, false, new Point(1d, 1d));
                FPrintContext.mPageCurY += iconHeight;
            }

            // Runs whether or not anything was printed, once a colour or black-and-white display
            // has been confirmed.
            SynchroDesktopSession.ProjectModel.IsAnyReportValueOverridden = false;
            FFootNotes = default(SetOf<TFootNotesEnum>);
        }

        // Arterial LOS Measures Report
        private void DoRunReport_DoArterials(TReportType rpt)
        {
            var artlist = new TArtList();

            // Picks the arterial class from the two running sums and the signal count collected
            // for each direction.
            var _d = new DoRunReport_DoFindClass(SynTArtLOSInfo.FindArterialClass);

            // Prints one direction's level-of-service table for an arterial. The dir argument
            // picks the title's direction label (1-based, hence dir - 1); inside the loop dir is
            // reused for each node's approach id.
            var _a = new DoRunReport_DoArterial((arterial_name, cls, DoArterial_artlist, bReverse, dir) => {
                var currNode = default(CoreNode);
                var newRep = new SynTArtLOSInfo();
                var FLOSInfo = new SynTArtLOSInfo();
                var Line_ap = 0;
                var tmpArterialDirection = default(DirectionEnum);

                newRep = new SynTArtLOSInfo();
                FLOSInfo = new SynTArtLOSInfo();
                FPrintContext.NewPageForLines(10);
                FReportImage.clear();
                FReportImage.UseTwoTabsDelimiter();
                FReportImage.title = string.Concat("Arterial Level of Service: ", GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[dir - 1], " ", arterial_name);

                FReportImage.NoColumnHeader();
                FReportImage.StartFirstColumn();
                FReportImage.AddCurRowFormat(TLineFormat.lfNewSection1);
                FReportImage.AddRowString("\t\tArterial\u0006\u0006Flow\u0006Running\u0006Signal\u0006Travel\u0006Dist\u0006Arterial\u0006Arterial");



                // The second header row differs only in the distance unit, which follows the
                // network's metric setting.
                FReportImage.AddCurRowFormat(TLineFormat.lfNewSection2);

                if (FReportWriterNet.mIsMetric)
                {
                    FReportImage.AddRowString("Cross Street\t\tClass\u0006\u0006Speed\u0006Time\u0006Delay\u0006Time (s)\u0006(km)\u0006Speed\u0006LOS");
                }
                else
                {
                    FReportImage.AddRowString("Cross Street\t\tClass\u0006\u0006Speed\u0006Time\u0006Delay\u0006Time (s)\u0006(mi)\u0006Speed\u0006LOS");
                }
                // newRep is refilled for each qualifying node and printed as one row. FLOSInfo
                // accumulates those rows into the totals line.
                newRep.clear(FReportWriterNet.mIsMetric);
                FLOSInfo.clear(FReportWriterNet.mIsMetric);
                Line_ap = 0;
                while (Line_ap <= DoArterial_artlist.Count - 1)
                {
                    // In reverse, the list is walked from its last node back to the first, using
                    // each node's backward approach.
                    if (!bReverse)
                    {
                        currNode = DoArterial_artlist.GetArterialNode(Line_ap);
                        dir = DoArterial_artlist.GetNodeArterialForwardAppId(Line_ap);
                    }
                    else
                    {
                        currNode = DoArterial_artlist.GetArterialNode(DoArterial_artlist.Count - 1 - Line_ap);
                        dir = DoArterial_artlist.GetNodeArterialBackwardAppId(DoArterial_artlist.Count - 1 - Line_ap);
                    }

                    // Only signals with an approach on the arterial in this direction can produce
                    // a row.
                    if (currNode is CoreSignal && dir != 0)
                    {
                        // Rows are added only when the arterial has volume in this direction;
                        // LN_NONE means there is none.
                        tmpArterialDirection = currNode.GetArterialDirectionWithVolume(dir, arterial_name);

                        //if the arterial has volume .. 
                        if (tmpArterialDirection != DirectionEnum.LN_NONE)
                        {
                            newRep.SetData(FReportWriterNet.mIsMetric, currNode,
                                            dir, tmpArterialDirection, cls);
                            newRep.outputLine(FReportImage);
                            FLOSInfo.Add(newRep);
                        }
                    }

                    Line_ap = Line_ap + 1;
                }
                // The totals row is written after the per-node rows and a rule line, then the
                // whole image is rendered to the print context.
                FReportImage.EndColumn();
                FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                FLOSInfo.outputLine(FReportImage);
                FReportImage.Render(FPrintContext, FReportInfo);

                newRep = null;
                FLOSInfo = null;
            });
            DoRunReport_DoFindClass _d2 = _d;
            DoRunReport_DoArterial _a2 = _a;

            // The arterial report always starts on a fresh page with its own title.
            FPrintContext.StartNewPage();
            FPrintContext.reportTitle = "Arterial Level of Service";
            FPrintContext.reportTitle2 = string.Empty;
            FPrintContext.Tabs10();

            artlist = new TArtList(FReportWriterNet);
            // Arterial names are read in order for this report type, and the first empty name ends
            // the list.
            for (var i = 0; i <= MAX_ARTERIAL; ++i)
            {
                var street_name = string.Empty;
                if (FReportInfo.FArterials[(int)rpt, i] == string.Empty) break;
                street_name = FReportInfo.FArterials[(int)rpt, i];

                var start_cur = 0;
                var start_ap = 0;

                var _loop = 1;
                // Every in-scope intersection is scanned. The break below only leaves the approach
                // loop, so the highest-numbered node with a matching approach becomes the start.
                for (; _loop <= FReportWriterNet.mMaxNodeId; _loop++)
                {
                    var currNode = FReportWriterNet.NetNode(_loop);

                    // Approaches 1 to 9 are checked. An approach counts only if it has an adjacent
                    // node and its name matches the arterial name.
                    if (currNode != null && currNode.IsIntersection()
                    && FReportWriterNet.IsIntInScope(_loop, FReportInfo.FCurZone, FReportInfo.FReportNodeId))
                    {
                        var _loopAp = 1;
                        for (; _loopAp <= 9; ++_loopAp)
                        {
                            if (currNode.GetAdjacentNodeId(_loopAp) != 0)
                            {
                                if (GrapHelpUnitUnit.NameIsArterial(currNode.GetApproachName(_loopAp), street_name))
                                {
                                    start_cur = _loop;
                                    start_ap = _loopAp;
                                    break;
                                }
                            }
                        }
                    }
                }

                // Arterials with no matching approach anywhere in scope are skipped silently.
                if (start_cur != 0)
                {
                    artlist.BuildArterialList(start_cur, start_ap, street_name, FReportInfo.FCurZone);

                    // Index 0 holds the forward direction and index 1 the reverse. dir holds a
                    // per-approach tally for approach ids 1 to 9; index 0 is unused.
                    var sum_time = new[] { 0, 0 };
                    var veh = new[] { 0, 0 };
                    var veh01 = new[] { 0, 0 };
                    var sum_distance = new[] { 0, 0 };
                    var dir = new int[10];
                    var LOS = new[] { 0, 0 };
                    var cls = new[] { 0, 0 };

                    var _loopReverse = 0;
                    for (; _loopReverse <= 1; ++_loopReverse)
                    {
                        // The approach tallies and sums are reset before each direction is
                        // counted.
                        var _loopAp = 1;
                        for (; _loopAp <= 9; ++_loopAp)
                        {
                            dir[_loopAp] = 0;
                        }

                        sum_time[_loopReverse] = 0;
                        sum_distance[_loopReverse] = 0;
                        veh[_loopReverse] = 0;
                        veh01[_loopReverse] = 0;

                        var _loopItr = 0;
                        for (; _loopItr <= artlist.Count - 1; ++_loopItr)
                        {
                            CoreNode currNode;
                            if (_loopReverse == 0)
                            {
                                currNode = artlist.GetArterialNode(_loopItr);
                                _loopAp = artlist.GetNodeArterialForwardAppId(_loopItr);
                            }
                            else
                            {
                                currNode = artlist.GetArterialNode(artlist.Count - 1 - _loopItr);
                                _loopAp = artlist.GetNodeArterialBackwardAppId(artlist.Count - 1 - _loopItr);
                            }
                            // Only signals with an approach in this direction are counted. veh
                            // counts those signals, and veh01 counts the ones whose approach has
                            // exit volume.
                            if (currNode is CoreSignal && _loopAp != 0)
                            {
                                var distance = 0;
                                // GetTimeDistEx returns one value and fills the other through its
                                // ref argument. Both values are accumulated for the class lookup.
                                var time = currNode.GetTimeDistEx(_loopAp, ref distance, false);

                                dir[_loopAp] += distance;

                                sum_time[_loopReverse] += distance;
                                veh[_loopReverse]++;
                                sum_distance[_loopReverse] += time;
                                if (currNode.mApproachs[_loopAp].ApproachExitVolume(true) > 0)
                                {
                                    veh01[_loopReverse]++;
                                }
                            }
                        }

                        // Picks the approach id with the largest tally. A strict comparison means
                        // ties keep the lower id: for example, tallies of 1200 at id 3 and 1200 at
                        // id 7 select 3.
                        LOS[_loopReverse] = 1;

                        for (_loopAp = 2; _loopAp <= 9; ++_loopAp)
                        {
                            if (dir[_loopAp] > dir[LOS[_loopReverse]])
                            {
                                LOS[_loopReverse] = _loopAp;
                            }
                        }

                        // The class is computed for each direction from that direction's two sums
                        // and its signal count.
                        cls[_loopReverse] = _d2(sum_time[_loopReverse], sum_distance[_loopReverse],
                                                                     veh[_loopReverse], FReportWriterNet.mIsMetric);
                    }

                    // The direction whose leading approach id is 4 or lower is printed first. Each
                    // direction is printed only if at least one of its signals has exit volume.
                    if (LOS[0] <= 4)
                    {
                        if (veh01[0] > 0)
                        {
                            _a2(street_name, cls[0], artlist, false, LOS[0]);
                        }
                        if (veh01[1] > 0)
                        {
                            _a2(street_name, cls[1], artlist, true, LOS[1]);
                        }
                    }
                    else
                    {
                        if (veh01[1] > 0)
                        {
                            _a2(street_name, cls[1], artlist, true, LOS[1]);
                        }
                        if (veh01[0] > 0)
                        {
                            _a2(street_name, cls[0], artlist, false, LOS[0]);
                        }
                    }
                }
            }
        }
    }
}
