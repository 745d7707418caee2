/*
 * Prints two kinds of report pages through FPrintContext: per-signal actuated timing reports and
 * an arterial level-of-service table. The signal overload walks a node's time plan phase by phase
 * and percentile by percentile. For each row it writes tab-separated text and draws coloured bands
 * against one scale whose span (sclTime) is fixed before the first row, so all bands on a page
 * share that scale. The arterial overload locates each configured arterial, builds its node list
 * and totals distance, time and signal counts per direction. It then passes each direction that
 * has exit volume to a local routine that fills FReportImage and renders it. Local delegates
 * capture the method's locals, so those locals must be set before a delegate runs.
 */
using SynchroStudio.Common.Extensions;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Env;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using System;
using System.Windows;
using System.Windows.Media;
using Point = System.Windows.Point;

namespace SynchroStudio.Synchro
{
    public partial class SynReportWriter : ISynReportWriter
    {
        /// <summary>
        /// Writes one actuated-signal page for a signal node, in one of three layouts chosen by
        /// actReport: green times, green times with starts, or phase details (queue, gap-out,
        /// green).
        /// </summary>
        private void DoRunReport(CoreNode oCNode, TActReport actReport) {
            int queueTime = 0;
            int startTime = 0;
            
            // These locals are captured by the delegates below, so sclLeft, sclWidth and sclTime
            // must be assigned in the layout switch before outPutGrBand is first called.
            SIM_ActuatedPercentile percentile = default(SIM_ActuatedPercentile);
            int sclTime = 0;
            int sclLeft = 0;
            int sclWidth = 0;
            string title = string.Empty;
            string line = string.Empty;
            int yelTime = 0;
            int allRedTime = 0;
            int greenTime = 0;
            int nodeNum = 0;
            eTermCode termCode = default(eTermCode);
            // Draws one horizontal band on the current row, scaling a time (mTime) into the scale
            // width; the yellow-plus-all-red amount is divided by 10 before it reaches
            // DrawColorMark.
            DoRunReport_OutputGrBand outPutGrBand = delegate(int sclOff, int mTime, int yel, int allred, System.Windows.Media.Color col, int bandNum, bool drawMark)
            {
                // Band width is proportional to mTime over the scale span, e.g. sclWidth 460,
                // mTime 300, sclTime 900 gives 460*300/900 = 153.
                int sclW = (int)((double)(sclWidth * mTime) / (double)sclTime);
                FPrintContext.DrawColorMark(FPrintContext.mPageCurY, sclLeft, sclOff, sclW, (yel + allred) / 10, col, bandNum, drawMark);
            };
            // Draws the phase picture for one phase of the node's time plan as a heading just
            // above the current print position, then clears the per-report override flag and
            // footnotes.
            DoRunReport_DoPicHeadingsH DoPicHeadingsH = delegate(CoreNode DoPicHeadingsH_int, int DoPicHeadingsH_ph)
            {
                // Only preview and output displays get the picture; for any other display this
                // returns before the flag and footnote reset below.
                if (FReportInfo.Display != eReportDisplay.Preview && FReportInfo.Display != eReportDisplay.Output)
                {
                    return;
                }
                (SynchroStudioCore.Common.Constants.CommonInterfacesInit.MainView as Window)?.Dispatcher.Invoke((Action)delegate
                {
                    if (FPrintContext.AllowToPrint())
                    {
                        ArrowRenderBitmap.Clear();
                        DrawingVisual drawingVisual = new DrawingVisual();
                        DrawingContext drawingContext = drawingVisual.RenderOpen();

                        SynchroStudio.Synchro.Models.SynSplitPicModel.DrawPhasePic(
                            (SynchroStudioCore.Synchro.SynTimePlan)DoPicHeadingsH_int.GetTimePlan(),
                            0,
                            DoPicHeadingsH_ph,
                            drawingContext);
                        // Moves the page cursor up by the bitmap height converted from bitmap DPI
                        // to output pixels, e.g. height 96 at 96 DPI on a 600-pixels-per-inch
                        // output gives 600, so the picture lands above the current line.
                        FPrintContext.mPageCurY -= DelphiFunctions.MulDiv((int)ArrowRenderBitmap.Height,
                            (int)FPrintContext.mOutputPixelsPerLogInch.Y, (int)ArrowRenderBitmap.DpiY);
                        // The drawing context is closed before Render so the phase drawing is
                        // committed to the visual that gets rendered into the bitmap.
                        drawingContext.Close();
                        ArrowRenderBitmap.Render(drawingVisual);
                        FPrintContext.PrintContextBitmap(0,
                            ArrowRenderBitmap.ToBitmapImage(),
                            false, new Point(1, 1));
                        // Restores the cursor by the same amount it was raised, so the net
                        // vertical position is unchanged by the picture.
                        FPrintContext.mPageCurY += DelphiFunctions.MulDiv((int)ArrowRenderBitmap.Height,
                            (int)FPrintContext.mOutputPixelsPerLogInch.Y, (int)ArrowRenderBitmap.DpiY);
                    }
                });
                SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.IsAnyReportValueOverridden = false;
                FFootNotes = default(SetOf<TFootNotesEnum>);
            };
            // Only signals get this report; other node types produce no page.
            if (!(oCNode is CoreSignal))
            {
                return;
            }
            // File contexts get no output from this report.
            if (FPrintContext is TFileContext)
            {
                return;
            }
            SynTimePlan tp = (SynTimePlan)oCNode.GetTimePlan();
            // When a time plan spans several nodes, the page is written only for its first node,
            // unless that first node is outside the report scope, in which case each node prints
            // its own page.
            if (tp.FNodeCount > 1 && tp.FNodeIDs[0] != oCNode.mNodeId && IsNodeInScope(tp.FNodeIDs[0]))
            {
                return;
            }
            FPrintContext.SetTitle2(oCNode.GetIntNameEx());
            // An actReport value outside the three cases leaves the title empty.
            switch (actReport)
            {
                case TActReport.act_green:
                    title = "Actuated Signal, Actual Green Times";
                    break;
                case TActReport.act_greenstart:
                    title = "Actuated Signal, Actual Green Times and Starts";
                    break;
                case TActReport.act_detail:
                    title = "Actuated Signal, Phase Details";
                    break;
            }
            FPrintContext.SetTitle(title);
            FPrintContext.reportTitle2 = oCNode.GetIntNameEx();
            // Starts the page with a zero-line requirement, after the titles above have been set.
            FPrintContext.NewPageForLines(0);
            switch (actReport)
            {
                case TActReport.act_green:
                    {
                        // Column tab stops for Phase, %ile, Green and Termination; the scale
                        // starts at sclLeft, right of the text columns.
                        FPrintContext.SetTabs(5, new int[] {
                        6, 10, 14, 15, 24});

                        // Scale span starts at the plan cycle and is widened to the largest
                        // actuated cycle over percentiles 5 down to 1 (each value divided by 10)
                        // when the plan is actuated, so the longest cycle fits.
                        sclLeft = 240;
                        sclTime = tp.timePlanScenario.mTimePlanCycle;
                        sclWidth = 460;
                        percentile = (SIM_ActuatedPercentile)5;
                        while ((int)percentile >= 1)
                        {
                            if (tp.TimePlanControlTypeIsActuated() && tp.actCycles[(int)percentile] / 10 > sclTime)
                            {
                                sclTime = tp.actCycles[(int)percentile] / 10;
                            }
                            percentile--;
                        }
                        FPrintContext.SetCharFormat("Arial", -180, System.Windows.FontStyles.Normal, System.Windows.FontWeights.Bold, System.Windows.FontStretches.Normal);
                        FPrintContext.mPageCurY += FPrintContext.mPrintContextTextHeight / 2;
                        FPrintContext.DrawScale(sclLeft, sclWidth, sclTime);
                        FPrintContext.PrintLine("Phase\t%ile\t\u0006Green\tTermination", eRptAlign.eRptAlignCenter);
                        // Rule under the header, 24 × horizontal output pixels per logical inch /
                        // 10 long, e.g. 230 pixels at 96.
                        FPrintContext.DrawLine(FPrintContext.mPageCurY, 0, 24 * (int)FPrintContext.mOutputPixelsPerLogInch.X / 10, 1, 10);
                        break;
                    }
                case TActReport.act_greenstart:
                    {
                        FPrintContext.SetTabs(6, new int[] {
                        6,
                        10,
                        14,
                        18,
                        19,
                        28});

                        sclLeft = 280;
                        sclWidth = 420;
                        sclTime = tp.timePlanScenario.mTimePlanCycle;
                        // Same widening as the green-times layout, with an int counter in place of
                        // the percentile enum.
                        int pct = 5;
                        while (pct >= 1)
                        {
                            if (tp.TimePlanControlTypeIsActuated() && tp.actCycles[pct] / 10 > sclTime)
                            {
                                sclTime = tp.actCycles[pct] / 10;
                            }
                            pct--;
                        }
                        FPrintContext.SetCharFormat("Arial", -180, System.Windows.FontStyles.Normal, System.Windows.FontWeights.Bold, System.Windows.FontStretches.Normal);
                        FPrintContext.mPageCurY += FPrintContext.mPrintContextTextHeight / 2;
                        FPrintContext.DrawScale(sclLeft, sclWidth, sclTime);
                        FPrintContext.PrintLine("Phase\t%ile\t\u0006Green\u0006Start\tTermination", eRptAlign.eRptAlignCenter);
                        // The rule is longer here (28 instead of 24) to cover the extra Start
                        // column.
                        FPrintContext.DrawLine(FPrintContext.mPageCurY, 0, 28 * (int)FPrintContext.mOutputPixelsPerLogInch.X / 10, 1, 10);
                        break;
                    }
                case TActReport.act_detail:
                    {

                        FPrintContext.SetTabs(7, new int[] {
                        6,
                        10,
                        16,
                        22,
                        28,
                        29,
                        38});

                        // Detail layout uses a narrower bar area starting further right, with a
                        // minimum span of 500 before phase data is considered.
                        sclLeft = 380;
                        sclWidth = 320;
                        sclTime = 500;
                        // Widens the span to the largest actuated split of any existing phase
                        // (1–32) at any percentile.
                        for (int i = 1; i <= 32; i++)
                        {
                            if (tp.GetCPhaseObject(i) != null)
                            {
                                percentile = (SIM_ActuatedPercentile)5;
                                while ((int)percentile >= 1)
                                {
                                    if (tp.GetPhaseObject(i).GetActSplit(percentile) > sclTime)
                                    {
                                        sclTime = tp.GetPhaseObject(i).GetActSplit(percentile);
                                    }
                                    percentile--;
                                }
                            }
                        }
                        // The span never exceeds the plan cycle, even if a split is larger; rows
                        // longer than the span are clipped below.
                        if (sclTime > tp.timePlanScenario.mTimePlanCycle)
                        {
                            sclTime = tp.timePlanScenario.mTimePlanCycle;
                        }
                        FPrintContext.SetCharFormat("Arial", -180, System.Windows.FontStyles.Normal, System.Windows.FontWeights.Bold, System.Windows.FontStretches.Normal);
                        FPrintContext.mPageCurY += FPrintContext.mPrintContextTextHeight / 2;
                        FPrintContext.DrawScale(sclLeft, sclWidth, sclTime);
                        FPrintContext.PrintLine("Phase\t%ile\t\u0006Queue\u0006Gap-Out\u0006Green\tTermination", eRptAlign.eRptAlignCenter);
                        FPrintContext.DrawLine(FPrintContext.mPageCurY, 0, 38 * (int)FPrintContext.mOutputPixelsPerLogInch.X / 10, 1, 10);
                        break;
                    }
            }
            // Header lines use bold; data rows switch back to normal weight.
            FPrintContext.SetCharFormat("Arial", -180, System.Windows.FontStyles.Normal, System.Windows.FontWeights.Normal, System.Windows.FontStretches.Normal);
            // One block per existing phase, for phase numbers 1 to 32; missing phases are skipped.
            for (int j = 1; j <= 32; j++)
            {
                SynPhase synPhase = (SynPhase)tp.GetCPhaseObject(j);
                if (synPhase == null)
                {
                    continue;
                }
                // Asks for room for six lines, the Max row plus five percentile rows, before the
                // block starts.
                FPrintContext.NewPageForLines(6);
                // This prefix feeds the Max row; percentile rows start from an empty line.
                line = "\tMax";
                line += "\t";
                switch (actReport)
                {
                    case TActReport.act_green:
                    case TActReport.act_greenstart:
                        {
                            // The Max row shows the maximum split minus yellow-plus-red; when the
                            // maximum split is zero or less, clearance times are zeroed so the
                            // band shows no clearance.
                            int maxGreen = synPhase.fmaxSplit;
                            yelTime = synPhase.PhaseYelPlusRedTime();
                            int maxAllRed = synPhase.mPhaseAllRedtime;
                            if (maxGreen > 0)
                            {
                                maxGreen -= yelTime;
                            }
                            else
                            {
                                yelTime = 0;
                                maxAllRed = 0;
                            }
                            line = line + "\u0006" + GrapHelpUnitUnit.formatDecL(maxGreen, 1);
                            int maxStart = 0;
                            if (actReport == TActReport.act_greenstart)
                            {
                                // The start column and the band offset come from the phase offset,
                                // so the Max band is shifted right by that amount.
                                maxStart = synPhase.mPhaseOffset;
                                line = line + "\u0006" + GrapHelpUnitUnit.formatDecL(maxStart, 1);
                            }
                            line += "\tMax";
                            FPrintContext.PrintLine(line, eRptAlign.eRptAlignCenter);
                            // Green-with-starts bands are drawn offset by the start time with a
                            // mark; green-only bands start at zero without one.
                            if (actReport == TActReport.act_greenstart)
                            {
                                outPutGrBand(maxStart, maxGreen, yelTime, maxAllRed, System.Windows.Media.Colors.Green, 0, drawMark: true);
                            }
                            else
                            {
                                outPutGrBand(0, maxGreen, yelTime, maxAllRed, System.Windows.Media.Colors.Green, 0, drawMark: false);
                            }
                            break;
                        }
                }
                // Percentile rows are written from value 5 down to 1.
                percentile = (SIM_ActuatedPercentile)5;
                while ((int)percentile >= 1)
                {
                    line = string.Empty;
                    // The _50 row carries the phase picture heading and the phase number and name;
                    // PhaseStr also sets nodeNum through its ref argument.
                    if (percentile == SIM_ActuatedPercentile._50)
                    {
                        DoPicHeadingsH(oCNode, j);
                        nodeNum = 0;
                        line = tp.PhaseStr(j, ref nodeNum);
                        line = GrapHelpUnitUnit.dStr(j) + " " + line;
                    }
                    // In a multi-node plan the _85 row is labelled with the node number most
                    // recently returned by PhaseStr.
                    if (percentile == SIM_ActuatedPercentile._85 && tp.FNodeCount > 1 && nodeNum > 0)
                    {
                        line = "Node " + GrapHelpUnitUnit.dStr(nodeNum);
                    }
                    // The printed percentile number comes from SIM_PERCENTILE_ADJUSTMENT, not from
                    // the enum value itself.
                    line = line + "\t" + GrapHelpUnitUnit.dStr(GrapHelpUnitUnit.SIM_PERCENTILE_ADJUSTMENT[(int)percentile]) + "th\t";
                    // Actuated split minus yellow-plus-red gives the green shown; a split of zero
                    // or less keeps its value and zeroes both clearance times.
                    greenTime = synPhase.GetActSplit(percentile);
                    if (greenTime > 0)
                    {
                        yelTime = synPhase.PhaseYelPlusRedTime();
                        allRedTime = synPhase.mPhaseAllRedtime;
                        greenTime -= yelTime;
                    }
                    else
                    {
                        yelTime = 0;
                        allRedTime = 0;
                    }
                    switch (actReport)
                    {
                        case TActReport.act_green:
                        case TActReport.act_greenstart:
                            line = line + "\u0006" + GrapHelpUnitUnit.formatDecL(greenTime, 1);
                            startTime = 0;
                            if (actReport == TActReport.act_greenstart)
                            {
                                // Start time for this percentile comes from the per-percentile
                                // actuated offset and also positions the band.
                                startTime = synPhase.actinfo[(int)percentile].mActInfoPhaseOffset;
                                line = line + "\u0006" + GrapHelpUnitUnit.formatDecL(startTime, 1);
                            }
                            // The termination code indexes TTermCodes to get the text for the last
                            // column.
                            termCode = synPhase.actinfo[(int)percentile].tcTermCode;
                            line = line + "\t" + CommonConstants.TTermCodes[(int)termCode];
                            FPrintContext.PrintLine(line, eRptAlign.eRptAlignCenter);
                            if (actReport == TActReport.act_greenstart)
                            {
                                outPutGrBand(startTime, greenTime, yelTime, allRedTime, System.Windows.Media.Colors.Green, 0, drawMark: true);
                            }
                            else
                            {
                                outPutGrBand(0, greenTime, yelTime, allRedTime, System.Windows.Media.Colors.Green, 0, drawMark: false);
                            }
                            break;
                        case TActReport.act_detail:
                            // Queue clearance is capped at 800 and shown with a trailing "+" when
                            // the cap is reached.
                            queueTime = synPhase.actinfo[(int)percentile].mQueueClear10;
                            if (queueTime >= 800)
                            {
                                queueTime = 800;
                            }
                            line = line + "\u0006" + GrapHelpUnitUnit.formatDecL(queueTime, 1);
                            if (queueTime >= 800)
                            {
                                line += "+";
                            }
                            // Gap-out time is gap time plus unused time, capped at 500 and shown
                            // with "+" when reached.
                            int gapTime = synPhase.actinfo[(int)percentile].nGapTime10 + synPhase.actinfo[(int)percentile].nUnusedTime10;
                            if (gapTime >= 500)
                            {
                                gapTime = 500;
                            }
                            line = line + "\u0006" + GrapHelpUnitUnit.formatDecL(gapTime, 1);
                            if (gapTime >= 500)
                            {
                                line += "+";
                            }
                            // Text is built before the clipping below, so the row shows the capped
                            // values while only the bands are cut to the scale.
                            line = line + "\u0006" + GrapHelpUnitUnit.formatDecL(greenTime, 1) + "\t" + CommonConstants.TTermCodes[(int)synPhase.actinfo[(int)percentile].tcTermCode];
                            // Clips bands to the scale span: green is cut so green plus clearance
                            // fits; queue alone over the span removes the gap band; otherwise the
                            // gap is shortened, e.g. span 600, queue 450, gap 300 gives gap 150.
                            if (greenTime + yelTime > sclTime)
                            {
                                greenTime = sclTime - yelTime;
                            }
                            if (queueTime > sclTime)
                            {
                                queueTime = sclTime;
                                gapTime = 0;
                            }
                            else if (queueTime + gapTime > sclTime)
                            {
                                gapTime = sclTime - queueTime;
                            }
                            FPrintContext.PrintLine(line, eRptAlign.eRptAlignCenter);
                            // Queue (maroon) and gap (aqua, starting where the queue ends) share
                            // band 1; green with its clearance is band 2.
                            outPutGrBand(0, queueTime, 0, 0, System.Windows.Media.Colors.Maroon, 1, drawMark: false);
                            outPutGrBand(queueTime, gapTime, 0, 0, System.Windows.Media.Colors.Aqua, 1, drawMark: false);
                            outPutGrBand(0, greenTime, yelTime, allRedTime, System.Windows.Media.Colors.Green, 2, drawMark: false);
                            break;
                    }
                    percentile--;
                }
                // Adds a third of a text line of space between phase blocks.
                FPrintContext.mPageCurY += FPrintContext.mPrintContextTextHeight / 3;
            }
            // Actuated plans get a cycle summary block; other plans get only a cycle length line.
            if (tp.TimePlanControlTypeIsActuated())
            {
                switch (actReport)
                {
                    case TActReport.act_green:
                        FPrintContext.PrintLine("\t%ile\t\u0006Cycle\tRed-Rest", eRptAlign.eRptAlignCenter);
                        break;
                    case TActReport.act_greenstart:
                        FPrintContext.PrintLine("\t%ile\t\u0006Cycle\u0006Red-Rest", eRptAlign.eRptAlignCenter);
                        break;
                    case TActReport.act_detail:
                        FPrintContext.PrintLine("\t%ile\t\u0006Cycle\u0006Red-Rest", eRptAlign.eRptAlignCenter);
                        break;
                }
                percentile = (SIM_ActuatedPercentile)5;
                while ((int)percentile >= 1)
                {
                    line = string.Empty;
                    line = line + "\t" + GrapHelpUnitUnit.dStr(GrapHelpUnitUnit.SIM_PERCENTILE_ADJUSTMENT[(int)percentile]);
                    // greenTime and startTime are reused here for the actuated cycle and the
                    // red-rest dwell time of each percentile.
                    greenTime = tp.actCycles[(int)percentile];
                    startTime = tp.DwellTime10[(int)percentile];
                    line = line + "\t\u0006" + GrapHelpUnitUnit.formatDecL(greenTime, 1);
                    switch (actReport)
                    {
                        case TActReport.act_green:
                            line = line + "\t" + GrapHelpUnitUnit.formatDecL(startTime, 1);
                            break;
                        case TActReport.act_greenstart:
                            line = line + "\u0006" + GrapHelpUnitUnit.formatDecL(startTime, 1);
                            break;
                        case TActReport.act_detail:
                            line = line + "\u0006" + GrapHelpUnitUnit.formatDecL(startTime, 1);
                            break;
                    }
                    // Both values are clipped to the scale span before drawing; the printed text
                    // keeps the unclipped values.
                    if (greenTime > sclTime)
                    {
                        greenTime = sclTime;
                    }
                    if (startTime > sclTime)
                    {
                        startTime = sclTime;
                    }
                    FPrintContext.PrintLine(line, eRptAlign.eRptAlignCenter);
                    // Blue band covers cycle minus rest; the red rest band follows it, e.g. cycle
                    // 800 and rest 100 give blue 0–700 and red 700–800.
                    outPutGrBand(0, greenTime - startTime, 0, 0, CommonConstants.TEMP_BLUE_COLOR.ToWindowsMediaColor(), 0, drawMark: false);
                    if (startTime > 0)
                    {
                        outPutGrBand(greenTime - startTime, startTime, 0, 0, System.Windows.Media.Colors.Red, 0, drawMark: false);
                    }
                    percentile--;
                }
                FPrintContext.mPageCurY += FPrintContext.mPrintContextTextHeight / 3;
                // Returning here keeps the plain cycle length line off actuated pages.
                return;
            }
            FPrintContext.PrintLine("Cycle Length: " + GrapHelpUnitUnit.formatDec10(tp.timePlanScenario.mTimePlanCycle));
        }
        /// <summary>
        /// Writes the arterial level-of-service pages for each arterial named in this sub-report's
        /// settings, one table per direction that has exit volume.
        /// </summary>
        private void DoRunReport(SubReportType rpt) {
            TArtList artList = new TArtList();
            string arterialName = string.Empty;
            int startNodeId = 0;
            int nodeId = 0;
            int appId = 0;
            int startAppId = 0;
            int legDist = 0;
            int listIdx = 0;
            int legTime = 0;
            int dirIdx = 0;
            // Indexed by approach id 1–9; slot 0 is unused.
            int[] appDist = new int[10];
            // The two-element arrays hold per-direction totals: index 0 walks the arterial list
            // forward, index 1 walks it backward.
            int[] totalDist = new int[2];
            int[] totalTime = new int[2];
            int[] signalCount = new int[2];
            int[] exitCount = new int[2];
            int[] mainDir = new int[2];
            int[] arterialClass = new int[2];

            // Builds and renders one table for one direction of an arterial: one row per signal
            // whose approach carries volume along the arterial, then a total row.
            DoRunReport_DoArterial DoArterial = delegate (string arterial_name, int cls, TArtList DoArterial_artlist, bool bReverse, int dir) {
                CoreNode arterialNode;
                SynTArtLOSInfo losInfo = new SynTArtLOSInfo();
                SynTArtLOSInfo losTotal = new SynTArtLOSInfo();
                int nodeArterialForwardAppId = 0;
                DirectionEnum arterialDirectionWithVolume = default(DirectionEnum);
                losInfo = new SynTArtLOSInfo();
                losTotal = new SynTArtLOSInfo();
                // Requests room for ten lines so the table header is not split from its first
                // rows.
                FPrintContext.NewPageForLines(10);
                FReportImage.clear();
                FReportImage.UseTwoTabsDelimiter();
                // dir is the dominant approach id (1–9), mapped through
                // APPROACH_WORLD_POINT_LABELS at dir - 1 to label the direction.
                FReportImage.title = "Arterial Level of Service: " + GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[dir - 1] + " " + arterial_name;
                FReportImage.NoColumnHeader();
                FReportImage.StartFirstColumn();
                FReportImage.AddCurRowFormat(TLineFormat.eTLineIt);
                FReportImage.AddRowString("\t\tArterial\u0006\u0006Flow\u0006Running\u0006Signal\u0006Travel\u0006Dist\u0006Arterial\u0006Arterial");
                FReportImage.AddCurRowFormat(TLineFormat.eTLineItBD);
                // The distance column header follows the network's metric setting, matching the
                // units SetData is given.
                if (FReportWriterNet.mIsMetric)
                {
                    FReportImage.AddRowString("Cross Street\t\tClass\u0006\u0006Speed\u0006Time\u0006Delay\u0006Time (s)\u0006(km)\u0006Speed\u0006LOS");
                }
                else
                {
                    FReportImage.AddRowString("Cross Street\t\tClass\u0006\u0006Speed\u0006Time\u0006Delay\u0006Time (s)\u0006(mi)\u0006Speed\u0006LOS");
                }
                losInfo.clear(FReportWriterNet.mIsMetric);
                losTotal.clear(FReportWriterNet.mIsMetric);
                bool hasAnyExitVolume = false;
                // In reverse mode the list is read from its end using backward approach ids, so
                // rows follow travel order for that direction.
                for (int i = 0; i <= DoArterial_artlist.Count - 1; i++)
                {
                    if (!bReverse)
                    {
                        arterialNode = DoArterial_artlist.GetArterialNode(i);
                        nodeArterialForwardAppId = DoArterial_artlist.GetNodeArterialForwardAppId(i);
                    }
                    else
                    {
                        arterialNode = DoArterial_artlist.GetArterialNode(DoArterial_artlist.Count - 1 - i);
                        nodeArterialForwardAppId = DoArterial_artlist.GetNodeArterialBackwardAppId(DoArterial_artlist.Count - 1 - i);
                    }
                    // Skips non-signals and nodes with no approach in this direction.
                    if (!(arterialNode is CoreSignal) || nodeArterialForwardAppId == 0)
                    {
                        continue;
                    }
                    // A default direction means no arterial direction with volume was found for
                    // this approach, so no row is written.
                    arterialDirectionWithVolume = arterialNode.GetArterialDirectionWithVolume(nodeArterialForwardAppId, arterial_name);
                    if (arterialDirectionWithVolume == default(DirectionEnum))
                    {
                        continue;
                    }
                    // A row is written when there is no cross street, or when the cross street's
                    // name is among those configured for this arterial.
                    int crossStreetAppId = arterialNode.mApproachs[nodeArterialForwardAppId].CrossLink();
                    if (crossStreetAppId <= 0 || 
                        FReportInfo.IncludedReports[ReportType.TIA][SubReportType.LevelOfService].ArterialsCrossStreets[arterial_name].Contains(arterialNode.GetApproachName(crossStreetAppId)))
                    {
                        hasAnyExitVolume = true;
                        losInfo.SetData(FReportWriterNet.mIsMetric, arterialNode, nodeArterialForwardAppId, arterialDirectionWithVolume, cls);
                        losInfo.outputLine(FReportImage);
                        // losTotal accumulates each written row for the total line.
                        losTotal.Add(losInfo);
                    }
                }
                FReportImage.EndColumn();
                FReportImage.AddCurRowFormat(TLineFormat.eTLineItB);
                // The total row is written only when at least one node row was written.
                if (hasAnyExitVolume)
                {
                    losTotal.outputLine(FReportImage);
                }
                FReportImage.Render(FPrintContext, FReportInfo);
                losInfo = null;
                losTotal = null;
            };
            // Returns a threshold-based level from distance, time and count inputs; it returns 0
            // when any input is zero or less or when the threshold setting is neither 1 nor 2.
            DoRunReport_DoFindClass DoFindClass = delegate (int freeFlowSpeed, int travelTime, int RepDistTime, bool IsMetric) {

                const double HOURS_TO_SECONDS = 3600.0;
                CommonConstants.mLOSThresholdsType thresholds = null;
                int nThreshold = 0;
                double delay = 0.0;
                double speed = 0.0;
                int result = 0;
                if (freeFlowSpeed > 0 && travelTime > 0 && RepDistTime > 0)
                {
                    delay = RepDistTime;
                    if (IsMetric)
                    {
                        // Metric input is rescaled by feet per meter over feet per mile before the
                        // speed and delay formulas.
                        delay *= (CommonConstants.FEET_PER_METER / CommonConstants.FEET_PER_MILE);
                    }
                    // Speed is the converted value times 3600 over travelTime; e.g. RepDistTime 2,
                    // travelTime 360 gives 2*3600/360 = 20.
                    speed = delay * (HOURS_TO_SECONDS / travelTime);
                    delay = delay / (double)freeFlowSpeed * HOURS_TO_SECONDS;
                    // Delay is the converted value over freeFlowSpeed times 3600, minus
                    // travelTime, plus 10; e.g. 2, 40, 360 gives 180 - 360 + 10 = -170.
                    delay = delay - travelTime + 10.0;
                    // The coordination threshold setting chooses major (1) or minor (2) thresholds
                    // for the lookup.
                    nThreshold = SynEnvironment.SynEnv.Settings.mCoordinationEnvironment.Thresholds.nExtentFlag;
                    switch (nThreshold)
                    {
                        case 1:
                            thresholds = FReportWriterNet.mCLOSThMajor;
                            result = thresholds.modelLOSTh(delay, speed);
                            break;
                        case 2:
                            thresholds = FReportWriterNet.mCLOSThMinor;
                            result = thresholds.modelLOSTh(delay, speed);
                            break;
                        default:
                            result = 0;
                            break;
                    }
                }
                return result;
            };
            FPrintContext.StartNewPage();
            FPrintContext.reportTitle = "Arterial Level of Service";
            FPrintContext.reportTitle2 = string.Empty;
            FPrintContext.Tabs10();
            // The list object is rebuilt with the network before use; BuildArterialList fills it
            // for each arterial.
            artList = new TArtList(FReportWriterNet);
            for (int i = 0; i < FReportInfo.IncludedReports[ReportType.TIA][rpt].Arterials.Count; i++)
            {
                // An empty name ends the arterial list; later names are not read.
                if (FReportInfo.IncludedReports[ReportType.TIA][rpt].Arterials[i] == string.Empty)
                {
                    break;
                }
                arterialName = FReportInfo.IncludedReports[ReportType.TIA][rpt].Arterials[i];
                startNodeId = 0;
                startAppId = 0;
                // Scans every in-scope intersection for an approach with an adjacent node and a
                // name matching the arterial; break leaves only the approach loop, so the last
                // matching node in id order becomes the start.
                for (nodeId = 1; nodeId <= FReportWriterNet.mMaxNodeId; nodeId++)
                {
                    CoreNode coreNode = FReportWriterNet.NetNode(nodeId);
                    if (coreNode == null || !coreNode.IsIntersection() || !IsNodeInScope(nodeId))
                    {
                        continue;
                    }
                    for (appId = 1; appId <= 9; appId++)
                    {
                        if (coreNode.GetAdjacentNodeId(appId) != 0 && GrapHelpUnitUnit.NameIsArterial(coreNode.GetApproachName(appId), arterialName))
                        {
                            startNodeId = nodeId;
                            startAppId = appId;
                            break;
                        }
                    }
                }
                // Arterials with no matching approach produce no table.
                if (startNodeId == 0)
                {
                    continue;
                }
                artList.BuildArterialList(startNodeId, startAppId, arterialName, FReportInfo.Zone);
                dirIdx = 0;
                while (dirIdx <= 1)
                {
                    // Resets per-approach distances before each direction pass, since appDist is
                    // shared by both passes.
                    nodeId = 1;
                    while (nodeId <= 9)
                    {
                        appDist[nodeId] = 0;
                        nodeId++;
                    }
                    totalDist[dirIdx] = 0;
                    totalTime[dirIdx] = 0;
                    signalCount[dirIdx] = 0;
                    exitCount[dirIdx] = 0;
                    listIdx = 0;
                    // Reverse pass reads the list from the end with backward approach ids,
                    // matching the order DoArterial uses.
                    while (listIdx <= artList.Count - 1)
                    {
                        CoreNode arterialNode;
                        if (dirIdx == 0)
                        {
                            arterialNode = artList.GetArterialNode(listIdx);
                            appId = artList.GetNodeArterialForwardAppId(listIdx);
                        }
                        else
                        {
                            arterialNode = artList.GetArterialNode(artList.Count - 1 - listIdx);
                            appId = artList.GetNodeArterialBackwardAppId(artList.Count - 1 - listIdx);
                        }
                        if (arterialNode is CoreSignal && appId != 0)
                        {
                            // GetTimeDistEx returns the leg time and sets legDist through its ref
                            // argument; both are summed per approach and per direction.
                            legTime = arterialNode.GetTimeDistEx(appId, ref legDist, isForExportRepDist: false);
                            appDist[appId] += legDist;
                            totalDist[dirIdx] += legDist;
                            signalCount[dirIdx]++;
                            totalTime[dirIdx] += legTime;
                            // exitCount decides later whether this direction gets a table at all.
                            if (arterialNode.mApproachs[appId].ApproachExitVolume(true) > 0)
                            {
                                exitCount[dirIdx]++;
                            }
                        }
                        listIdx++;
                    }
                    // Dominant approach is the one with the largest total distance; the strict
                    // comparison keeps the lower id on ties, starting from 1.
                    mainDir[dirIdx] = 1;
                    nodeId = 2;
                    while (nodeId <= 9)
                    {
                        if (appDist[nodeId] > appDist[mainDir[dirIdx]])
                        {
                            mainDir[dirIdx] = nodeId;
                        }
                        nodeId++;
                    }
                    // The arguments are passed positionally as totalDist, totalTime and
                    // signalCount into DoFindClass's three integer parameters.
                    arterialClass[dirIdx] = DoFindClass(totalDist[dirIdx], totalTime[dirIdx], signalCount[dirIdx], FReportWriterNet.mIsMetric);
                    dirIdx++;
                }
                // A dominant forward approach id of 4 or lower prints the forward table first;
                // otherwise the reverse table comes first.
                if (mainDir[0] <= 4)
                {
                    if (exitCount[0] > 0)
                    {
                        DoArterial(arterialName, arterialClass[0], artList, bReverse: false, mainDir[0]);
                    }
                    if (exitCount[1] > 0)
                    {
                        DoArterial(arterialName, arterialClass[1], artList, bReverse: true, mainDir[1]);
                    }
                }
                else
                {
                    if (exitCount[1] > 0)
                    {
                        DoArterial(arterialName, arterialClass[1], artList, bReverse: true, mainDir[1]);
                    }
                    if (exitCount[0] > 0)
                    {
                        DoArterial(arterialName, arterialClass[0], artList, bReverse: false, mainDir[0]);
                    }
                }
            }
        }

    }
}
