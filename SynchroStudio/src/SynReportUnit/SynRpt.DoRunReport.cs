/*
 * Prints two kinds of report section through the shared print context `FPrintContext`.
 * `DoActuatedReport` prints per-phase green times for an actuated signal. It lays out a header and
 * a time scale, then prints a Max row (split and start reports only) and one row per percentile
 * from 90th down to 10th, each paired with a bar drawn by `OutputGrBand`; a cycle/red-rest block
 * follows. `DoPicHeadingsH` places the phase picture beside a row. The `DoArterial` pair finds
 * each named arterial, totals its signal times in both directions, and renders one
 * level-of-service table per direction through `FReportImage`. All of them move the shared
 * vertical cursor `mPageCurY`.
 */
#region Using Directives ============================================
using System;
using System.Collections.Generic;

using Ispirer.AdditionalClasses;
using Ispirer.AdditionalClasses.Delphi;

using CommonConstants;

using SynArtListUnit;
using SynchroStudio.Models.V12.Core;
using CommonEnumerations;
using GrapHelpUnit;
using SynPhasesUnit;
using SynreportHelpUnit;
using SynreportTotalsUnit;
using SynReportImgUnit;
using SynRingBarrierUnit;
using SynTimePlansUnit;
using SynFileContextUnit;

using TdoubleArray = Ispirer.AdditionalClasses.Delphi.TStatArray<double>;
using TNode = SynchroStudio.Models.V12.Core.TCNode;
using TNetwork = SynSystemUnit.TNetwork;

using FormatValue = System.UInt32;

using static Syrolio.AdditionalClasses.DelphiFunctions;
using static GrapHelpUnit.GrapHelpUnitUnit;
using static CommonConstants.CommonConstantsUnit;
// End of Using Directives =========================================
#endregion //Using Directvies

namespace SynReportUnit
{
    public partial class TReportWriter
    {
        #region "DoRunReport" Delegates ==========
        /// <summary>
        /// Same signature as `OutputGrBand`: offset, green length, yellow, all-red, colour, display
        /// type and whether the bar starts at the offset.
        /// </summary>
        delegate void DoRunReport_OutputGrBand(int aOffset, int aSize, int aYellow, int aAllRed, System.Windows.Media.Color aColor, int display_type, bool offset);
        /// <summary>
        /// Same signature as `DoPicHeadingsH`, so that method can be bound directly without a
        /// lambda.
        /// </summary>
        delegate void DoRunReport_DoPicHeadingsH(TCNode int_, int ph);

        /// <summary>
        /// Same signature as the five-argument `DoArterial` overload that renders one direction of
        /// an arterial.
        /// </summary>
        delegate void DoRunReport_DoArterial
            (string arterial_name
            , int cls
            , TArtList DoArterial_artlist
            , bool bReverse
            , int dir
            );

        /// <summary>
        /// Same signature as the `DoFindClass` call, which returns the arterial class stored per
        /// direction in `classarray`.
        /// </summary>
        delegate int  DoRunReport_DoFindClass
           (int sum_delay, int distance, int num_intersections,
            bool bMetric
            );
        #endregion "DoRunReport" Delegates

        #region "DoRunReport" Methods ========================
        #region First Step
        //step 1.1 This procedure populates timie plan information for the actuated report type
        public void DoActuatedReport(TCNode oCNode, TActReport actReport)
        {
            #region Variable Declaration(s)
            // `szLeft` and `szWidth` place the time scale horizontally and `szTime` is the time
            // span it covers. `i` starts as a split and has `yel` subtracted to leave the green
            // shown.
            int                szLeft = 0,     //*< Scale left */
                               szTime = 0,     //*< Scale time */
                               szWidth = 0,    //*< Scale width */
                               i,              //*< Green time for a given split */
                               bartime;        //*< Red time for a given split */
            // Walks the enum from 10th to 90th percentile; its int value indexes `actCycles`,
            // `actinfo`, `DwellTime10` and `SIM_PERCENTILE_ADJUSTMENT`.
            SIM_ActuatedPercentile pctle;      //*< 10-90%tile */
            TSPhase   pPhase         = null;   //*< Phase Data Structure Ptr */
            TSTimePlan   pTimePlan        = null;   //*< TimePlan (Scenario) Data Structure Ptr */
            string   lbuf            = string.Empty,  //*< */
                      buf            = string.Empty;  //*< */
            int      yel             = 0,             //*< */
                     termNodeId      = 0;
            int      offsetNum       = 0;
            eTermCode             termCode;
            #endregion Variable Declaration(s)

            // Wraps `OutputGrBand` so each bar below is drawn through one local delegate.
            DoRunReport_OutputGrBand outputGrBand = null;
            outputGrBand = new DoRunReport_OutputGrBand((aOffset, aSize, aYellow, aAllRed, aColor, display_type, offset) =>
            {
                OutputGrBand(aOffset, aSize, aYellow, aAllRed, aColor, display_type, offset);
            });

            DoRunReport_DoPicHeadingsH doPicHeadings_H = null;
            doPicHeadings_H = new DoRunReport_DoPicHeadingsH(DoPicHeadingsH);

            // Only signal nodes have actuated data; any other node produces no output.
            if (!(oCNode is TCSignal))
               {
                  return;
               }

            // When the current print context is a file context, the method returns before any
            // title or line is written.
            if (FPrintContext is TFileContext)
            {
               return;
            }

            // The plan is cast to `TSTimePlan` because the percentile arrays and phase objects
            // used below are read from it.
            pTimePlan = (TSTimePlan) oCNode.GetTimePlan();

            //If PrintActuated(1) is multinode, we're only going to print it on the first node
            if ((pTimePlan.FNodeCount > 1) && (pTimePlan.FNodeIDs[0] != oCNode.mNodeId)
                && (FReportWriterNet.IsIntInScope(pTimePlan.FNodeIDs[0], FReportInfo.FCurZone, FReportInfo.FReportNodeId)))
            {
                // A plan shared by several nodes is printed once. For example, with `FNodeIDs` =
                // [5, 7] and node 5 in scope, node 7 returns here; if node 5 were out of scope,
                // node 7 would print it.
                return;
            }

            // The intersection name goes into both the secondary title and `reportTitle2` before
            // the page is started.
            FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));

            // The main title depends on the report kind; an unlisted kind leaves `lbuf` empty.
            switch (actReport)
            {
                case TActReport.arSplit:
                    lbuf = "Actuated Signal, Actual Green Times";
                    break;
                case TActReport.arStart:
                    lbuf = "Actuated Signal, Actual Green Times and Starts";
                    break;
                case TActReport.arDetail:
                    lbuf = "Actuated Signal, Phase Details";
                    break;
            }
            FPrintContext.SetTitle(lbuf);
            FPrintContext.reportTitle2 = oCNode.GetIntNameEx(true);
            // Starts the section after the titles are set; zero lines are requested.
            FPrintContext.NewPageForLines(0);

            // Each kind sets its own tab stops, scale position and scale span. The header
            // underline width is the last tab stop times pixels per inch / 10, so the underline
            // ends at the last column.
            switch (actReport)
            {
                case TActReport.arSplit:
                    FPrintContext.SetTabs(5, new[] { 6, 10, 14, 15, 24 });
                    szLeft = 240;
                    // The scale starts at the plan cycle and is widened to the longest actuated
                    // cycle over all percentiles. `actCycles` is divided by 10 before comparing.
                    // For example, 1200 in `actCycles` gives 120, and replaces the cycle if the
                    // cycle is below 120.
                    szTime = pTimePlan.timePlanScenario.mTimePlanCycle;
                    szWidth = 460;
                    pctle = SIM_ActuatedPercentile.SIM_10_TH_PERCENTILE;
                    while (pctle <= SIM_ActuatedPercentile.SIM_90_TH_PERCENTILE)
                    {
                        if (pTimePlan.TimePlanControlTypeIsActuated())
                        {
                            if ((pTimePlan.actCycles[(int) pctle] / 10) > szTime)
                            {
                                szTime = (pTimePlan.actCycles[(int) pctle] / 10);
                            }
                        }
                        pctle += 1;
                    }

                    //Set Font to Arial 9pt Bold
                    FPrintContext.SetCharFormat("Arial", -12 * 15, System.Windows.FontStyles.Normal, System.Windows.FontWeights.Bold);

                    // Half a text line of space keeps the scale clear of the previous output.
                    FPrintContext.mPageCurY += FPrintContext.mPrintContextTextHeight / 2;

                    //Draw scale at top of section, it gets continued in other functions
                    FPrintContext.DrawScale(szLeft, szWidth, szTime);

                    // `RptTab` and the `\t` separators must line up with the five tabs set above.
                    FPrintContext.PrintLine("Phase\t%ile\t" +
                        RptTab + "Green\tTermination",
                        CommonEnumerations.eRptAlign.tabbed, 0);

                    //Draw Black line under section header
                    FPrintContext.DrawLine(
                        FPrintContext.mPageCurY,
                        0,
                        24 * (int)FPrintContext.mOutputPixelsPerLogInch.X / 10,
                        1,
                        10);
                    break;
                case TActReport.arStart:
                    // The start report adds a Start column, so the scale begins further right
                    // (280) and is narrower (420).
                    FPrintContext.SetTabs(6, new[] { 6, 10, 14, 18, 19, 28 });
                    szLeft = 280;
                    szWidth = 420;
                    szTime = pTimePlan.timePlanScenario.mTimePlanCycle;
                    pctle = SIM_ActuatedPercentile.SIM_10_TH_PERCENTILE;
                    while (pctle <= SIM_ActuatedPercentile.SIM_90_TH_PERCENTILE)
                    {
                        if (pTimePlan.TimePlanControlTypeIsActuated())
                        {
                            if ((pTimePlan.actCycles[(int)pctle] / 10) > szTime)
                            {
                                szTime = (pTimePlan.actCycles[(int) pctle] / 10);
                            }
                        }
                        pctle += 1;
                    }

                    //Set Font to Arial 9pt Bold
                    FPrintContext.SetCharFormat("Arial", -12 * 15, System.Windows.FontStyles.Normal, System.Windows.FontWeights.Bold);

                    FPrintContext.mPageCurY += FPrintContext.mPrintContextTextHeight/2;

                    //Draw scale at top of section, it gets continued in other functions
                    FPrintContext.DrawScale(szLeft, szWidth, szTime);

                    FPrintContext.PrintLine("Phase\t%ile\t" +
                        RptTab + "Green" +
                        RptTab + "Start\tTermination",
                        CommonEnumerations.eRptAlign.tabbed, 0);

                    // 28 × pixels-per-inch / 10 gives a 2.8-inch rule, matching the last tab stop
                    // of 28.
                    FPrintContext.DrawLine(
                        FPrintContext.mPageCurY,
                        0,
                        28 * (int)FPrintContext.mOutputPixelsPerLogInch.X / 10,
                        1,
                        10);
                    break;
                case TActReport.arDetail:
                    // The detail scale starts at 500 and grows to the largest split of any phase
                    // at any percentile. Step 224 then caps it at the plan cycle, so it never
                    // exceeds the cycle even when the 500 floor is above it.
                    FPrintContext.SetTabs(7, new[] { 6, 10, 16, 22, 28, 29, 38 });
                    szLeft = 380;
                    szWidth = 320;
                    szTime = 500;

                    // Phase numbers 1 to 32 are probed; missing phases return null and are
                    // skipped.
                    for (int ph = 1; ph <= 32; ph++)
                    {
                        if (pTimePlan.GetCPhaseObject(ph) != null)
                        {
                            pctle = SIM_ActuatedPercentile.SIM_10_TH_PERCENTILE;
                            while (pctle <= SIM_ActuatedPercentile.SIM_90_TH_PERCENTILE)
                            {
                                if (pTimePlan.GetPhaseObject(ph).GetActSplit((SIM_ActuatedPercentile) pctle) > szTime)
                                {
                                    szTime = pTimePlan.GetPhaseObject(ph).GetActSplit((SIM_ActuatedPercentile) pctle);
                                }
                                pctle += 1;
                            }
                        }
                    }
                    // Cap so the detail scale never runs past one cycle.
                    if (szTime > pTimePlan.timePlanScenario.mTimePlanCycle)
                    {
                        szTime = pTimePlan.timePlanScenario.mTimePlanCycle;
                    }

                    //Set Font to Arial 9pt Bold
                    FPrintContext.SetCharFormat("Arial", -12 * 15, System.Windows.FontStyles.Normal, System.Windows.FontWeights.Bold);

                    FPrintContext.mPageCurY += FPrintContext.mPrintContextTextHeight/2;

                    FPrintContext.DrawScale(szLeft, szWidth, szTime);

                    // Detail header adds Queue and Gap-Out columns, matching the seven tab stops.
                    FPrintContext.PrintLine("Phase\t%ile\t" +
                                   RptTab + "Queue" +
                                   RptTab + "Gap-Out" +
                                   RptTab + "Green\tTermination",
                                   CommonEnumerations.eRptAlign.tabbed, 0);
                    FPrintContext.DrawLine(
                        FPrintContext.mPageCurY,
                        0,
                        38 * (int)FPrintContext.mOutputPixelsPerLogInch.X / 10,
                        1,
                        10);
                    break;
            }
            //Set Font to Arial 9pt Normal
            FPrintContext.SetCharFormat("Arial", -12 * 15, System.Windows.FontStyles.Normal, System.Windows.FontWeights.Normal);
            // Each existing phase gets a block of up to six rows (Max plus five percentiles)
            // followed by a small gap.
            for (int ph = 1; ph <= 32; ph++)
            {
                pPhase = (TSPhase) pTimePlan.GetCPhaseObject(ph);
                if (pPhase != null)
                {
                    // Asks the context for room for six lines before the phase block starts.
                    FPrintContext.NewPageForLines(6);

                        // Every phase starts the row label as Max. In the detail report no Max row
                        // is printed, and `lbuf` is overwritten in the percentile loop.
                        lbuf = "\tMax";

                    lbuf = lbuf + "\t";
                    switch (actReport)
                    {
                        case TActReport.arSplit:
                        case TActReport.arStart:
                            #region Max phase

                            //*** Print Max times ***/
                            i = pPhase.fmaxSplit;
                            // Green = max split − (yellow + red). Example: split 300, yel 45 →
                            // green 255. A zero or negative split zeroes `yel` and `bartime`, so
                            // the bar is empty.
                            yel = pPhase.PhaseYelPlusRedTime();
                            bartime = pPhase.mPhaseAllRedtime;

                            if (i > 0)
                            {
                                i = i - yel;
                            }
                            else
                            {
                                yel = 0;
                                bartime = 0;
                            }

                            lbuf = lbuf + RptTab + formatDecL(i, 1);
                            // Only the start report shows and uses the phase offset; the split
                            // report draws every bar from zero.
                            offsetNum = 0;
                            if (actReport == TActReport.arStart)
                            {
                                offsetNum = pPhase.mPhaseOffset;
                                lbuf = lbuf + RptTab + formatDecL(offsetNum, 1);
                            }
                            buf = "Max";

                            lbuf = lbuf + "\t" + buf;
                            FPrintContext.PrintLine(lbuf, eRptAlign.tabbed, 0);

                            if (actReport == TActReport.arStart)
                            {
                                // With the offset flag true the Max bar begins at the phase offset
                                // rather than at the scale origin.
                                outputGrBand(offsetNum, i, yel, bartime, System.Windows.Media.Colors.Green, 0, true);
                            }
                            else
                            {
                                outputGrBand(0, i, yel, bartime, System.Windows.Media.Colors.Green, 0, false);
                            }
                            #endregion Max Sections
                            break;

                        default:
                            break;
                    }

                    //Print out NEMA
                    for (pctle = SIM_ActuatedPercentile.SIM_90_TH_PERCENTILE; pctle >= SIM_ActuatedPercentile.SIM_10_TH_PERCENTILE; pctle += -1)
                    {
                        // Rows run from 90th down to 10th. The label column is blank except on the
                        // 30th row (phase name) and possibly the 10th row (terminating node).
                        lbuf = String.Empty;
                        // On the 30th row the phase picture is drawn first, then `PhaseStr` gives
                        // the phase text and sets `termNodeId` through its `ref` argument.
                        if (pctle == SIM_ActuatedPercentile.SIM_30_TH_PERCENTILE)
                        {
                            doPicHeadings_H(oCNode, ph);
                            termNodeId = 0;
                            lbuf = pTimePlan.PhaseStr(ph, ref termNodeId);
                            lbuf = dStr(ph) + " " + lbuf;
                        }
                        // The 10th row comes after the 30th in this descending loop, so
                        // `termNodeId` still holds the value set there. "Node n" is shown only for
                        // multi-node plans with a non-zero node id.
                        if (pctle == SIM_ActuatedPercentile.SIM_10_TH_PERCENTILE)
                        {
                            if ((pTimePlan.FNodeCount)> 1 && (termNodeId) > 0)
                            {
                                lbuf = "Node " + dStr(termNodeId);
                            }
                        }
                        //outputs w/o nl on aSection or agraphdata
                        lbuf = lbuf + "\t" + (dStr(GrapHelpUnitUnit.SIM_PERCENTILE_ADJUSTMENT[(int) pctle])) + "th" + "\t";

                        // Same green derivation as the Max row, using this percentile's actuated
                        // split. A zero split leaves `i` at zero with no yellow or all-red.
                        i = pPhase.GetActSplit((SIM_ActuatedPercentile) pctle);
                        if (i > 0)
                        {
                            yel = pPhase.PhaseYelPlusRedTime();
                            bartime = pPhase.mPhaseAllRedtime;
                            i = i - yel;
                        }
                        else
                        {
                            yel = 0;
                            bartime = 0;
                        }

                        switch (actReport)
                        {
                            case TActReport.arSplit:
                            case TActReport.arStart:

                                lbuf = lbuf + RptTab + formatDecL(i, 1);
                                offsetNum = 0;
                                if (actReport == TActReport.arStart)
                                {
                                    // The start report uses the offset recorded for this
                                    // percentile, not the phase's fixed offset.
                                    offsetNum = pPhase.actinfo[(int) pctle].mActInfoPhaseOffset;
                                    lbuf = lbuf + RptTab + formatDecL(offsetNum, 1);
                                }

                                termCode = pPhase.actinfo[(int) pctle].tcTermCode;
                                // The termination code enum value indexes the text table
                                // `TTermCodes`.
                                lbuf = lbuf + "\t" + TTermCodes[(int) termCode];

                                FPrintContext.PrintLine(lbuf, eRptAlign.tabbed, 0);

                                if (actReport == TActReport.arStart)
                                {
                                    outputGrBand(offsetNum, i, yel, bartime, System.Windows.Media.Colors.Green, 0, true);
                                }
                                else
                                {
                                    outputGrBand(0, i, yel, bartime, System.Windows.Media.Colors.Green, 0, false);
                                }

                                break;

                            case TActReport.arDetail:
                                // Caps expressed in whole units; values are compared after
                                // multiplying by 10.
                                const int MAX_QUEUE_VEH = 80;   // 80 vehicles
                                const int MAX_GAP_TIME = 50;   // 50 sec of gap-out + unused

                                int queueClear = pPhase.actinfo[(int) pctle].mQueueClear10;

                                // Example: `queueClear` 850 is clipped to 800 and a plus sign is
                                // appended to mark that the cap was hit.
                                if (queueClear >= (10 * MAX_QUEUE_VEH))
                                {
                                    queueClear = (10 * MAX_QUEUE_VEH);
                                }

                                lbuf = lbuf + RptTab + formatDecL(queueClear, 1);
                                if (queueClear >= (10 * MAX_QUEUE_VEH))
                                {
                                    lbuf = lbuf + "+";
                                }

                                // The gap column combines gap time and unused time, capped at 500
                                // with the same plus-sign marker.
                                int gapTime = pPhase.actinfo[(int) pctle].nGapTime10 + pPhase.actinfo[(int) pctle].nUnusedTime10;
                                if (gapTime >= (10 * MAX_GAP_TIME))
                                {
                                    gapTime = (10 * MAX_GAP_TIME);
                                }
                                lbuf = lbuf + RptTab + formatDecL(gapTime, 1);
                                if (gapTime >= (10 * MAX_GAP_TIME))
                                {
                                    lbuf = lbuf + "+";
                                }

                                // The printed text uses the capped values. The steps below clip
                                // only the bars, so the text can exceed the scale.
                                lbuf = lbuf + RptTab + formatDecL(i, 1)
                                    + "\t" + TTermCodes[(int) pPhase.actinfo[(int) pctle].tcTermCode];

                                // Keeps green plus yellow inside the scale. Example: `szTime` 600,
                                // `yel` 40, `i` 580 → `i` becomes 560.
                                if ((i + yel) > szTime)
                                {
                                    i = szTime - yel;
                                }

                                // Queue and gap bars are drawn end to end. Example: `szTime` 600,
                                // queue 400, gap 300 → gap clipped to 200, so the gap bar ends at
                                // 600.
                                if (queueClear > szTime)
                                {
                                    queueClear = szTime;
                                    gapTime = 0;
                                }
                                else if ((queueClear + gapTime) > szTime)
                                {
                                    gapTime = szTime - queueClear;
                                }

                                FPrintContext.PrintLine(lbuf, eRptAlign.tabbed, 0);

                                // Three bars per detail row: maroon queue from zero, aqua gap
                                // starting where the queue ends, then the green/yellow/all-red bar
                                // as display type 2.
                                outputGrBand(0, queueClear, 0, 0, System.Windows.Media.Colors.Maroon, 1, false);

                                outputGrBand(queueClear, gapTime, 0, 0, System.Windows.Media.Colors.Aqua, 1, false);

                                outputGrBand(0, i, yel, bartime, System.Windows.Media.Colors.Green, 2, false);

                                break;
                        }
                    }
                    // A third of a line separates phase blocks.
                    FPrintContext.mPageCurY += FPrintContext.mPrintContextTextHeight / 3;
                }   // if pPhase <> nil
            }

            // Actuated plans get a per-percentile cycle and red-rest block; otherwise a single
            // line with the fixed cycle length is printed.
            if (pTimePlan.TimePlanControlTypeIsActuated())
            {
                switch (actReport)
                {
                    // The split report uses a plain tab before Red-Rest; the other two kinds use
                    // `RptTab`.
                    case TActReport.arSplit:
                        FPrintContext.PrintLine("\t%ile\t" + RptTab + "Cycle\t" +
                          "Red-Rest", CommonEnumerations.eRptAlign.tabbed, 0);
                        break;
                    case TActReport.arStart:
                        FPrintContext.PrintLine("\t%ile\t" + RptTab + "Cycle" + RptTab + "Red-Rest", CommonEnumerations.eRptAlign.tabbed, 0);
                        break;
                    case TActReport.arDetail:
                        FPrintContext.PrintLine("\t%ile\t" + RptTab + "Cycle" + RptTab + "Red-Rest", CommonEnumerations.eRptAlign.tabbed, 0);
                        break;
                }

                for (pctle = SIM_ActuatedPercentile.SIM_90_TH_PERCENTILE; pctle >= SIM_ActuatedPercentile.SIM_10_TH_PERCENTILE; pctle += -1)
                {
                    lbuf = String.Empty;

                    lbuf = lbuf + "\t" + dStr(GrapHelpUnitUnit.SIM_PERCENTILE_ADJUSTMENT[(int) pctle]);

                    // `actCycle` and `dwellTime` are printed unclipped, then clipped to `szTime`
                    // only for the bars.
                    int actCycle = pTimePlan.actCycles[(int) pctle];

                    int dwellTime = pTimePlan.DwellTime10[(int) pctle];

                    lbuf = lbuf + "\t" + RptTab + formatDecL(actCycle, 1);

                    switch (actReport)
                    {
                        case TActReport.arSplit:
                            lbuf = lbuf + "\t" + formatDecL(dwellTime, 1);
                            break;

                        case TActReport.arStart:
                            lbuf = lbuf + RptTab + formatDecL(dwellTime, 1);
                            break;

                        case TActReport.arDetail:
                            lbuf = lbuf + RptTab + formatDecL(dwellTime, 1);
                            break;
                    }

                    if (actCycle > szTime)
                    {
                        actCycle = szTime;
                    }
                    if (dwellTime > szTime)
                    {
                        dwellTime = szTime;
                    }

                    FPrintContext.PrintLine(lbuf, eRptAlign.tabbed, 0);
                    // Blue bar covers the cycle minus red-rest, and a red bar fills the remainder.
                    // Example: cycle 80, dwell 10 → blue 0–70, red 70–80.
                    outputGrBand(0, actCycle - dwellTime, 0, 0, TEMP_BLUE_COLOR, 0, false);

                    if (dwellTime > 0)
                    {
                        outputGrBand(actCycle - dwellTime, dwellTime, 0, 0, System.Windows.Media.Colors.Red, 0, false);
                    }
                }
                FPrintContext.mPageCurY += FPrintContext.mPrintContextTextHeight/3;
            }
            else
            {
                // `formatDec10` is used here for the cycle, unlike the `formatDecL` calls used
                // elsewhere.
                FPrintContext.PrintLine("Cycle Length: " + formatDec10(pTimePlan.timePlanScenario.mTimePlanCycle), eRptAlign.left, 0);
            }
        }
        #endregion First Step

        #region Second Step
        /// <summary>
        /// Draws the phase diagram into a bitmap and prints it beside the current row. Only colour
        /// or black-and-white display does this. The early return also skips the overridden-flag
        /// reset and footnote reset at the end.
        /// </summary>
        protected void DoPicHeadingsH(TCNode DoPicHeadingsH_int, int DoPicHeadingsH_ph)
        {
            if ((FReportInfo.Display != eReportDisplay.rptColor) && (FReportInfo.Display != eReportDisplay.rptBW))
            {
                return;     //only want to output the phasing information for color or black and white
            }

            if (FPrintContext.AllowToPrint())
            {
                // A new 96-dpi premultiplied-alpha bitmap of the picture size is allocated for
                // every call.
                FBmpIcon = new System.Windows.Media.Imaging.RenderTargetBitmap(SynMainFrm.SynMainFrmUnit.PIC_WIDTH, SynMainFrm.SynMainFrmUnit.PIC_HEIGHT, 96, 96, System.Windows.Media.PixelFormats.Pbgra32);

                var drawingVisual = new System.Windows.Media.DrawingVisual();

                System.Windows.Media.DrawingContext drawingContext = drawingVisual.RenderOpen();

                // `DrawPhasePic` renders only the one requested phase of the node's time plan into
                // the drawing context.
                SynSplitPicUnit.SynSplitPicUnitUnit.DrawPhasePic((TSTimePlan) DoPicHeadingsH_int.GetTimePlan(), 0, DoPicHeadingsH_ph, drawingContext, 0, 0, 0, true);

                // Moves the cursor up by the picture height plus 2 so the bitmap sits alongside
                // the text row. `MulDiv` uses the same multiplier and divisor, so the shift equals
                // height + 2.
                FPrintContext.mPageCurY -= DelphiFunctions.MulDiv((int)FBmpIcon.Height + 2, (int)FPrintContext.mOutputPixelsPerLogInch.Y, (int)FPrintContext.mOutputPixelsPerLogInch.Y);

                // The drawing context must be closed before `Render`, or the visual would have no
                // content to render.
                drawingContext.Close();

                FBmpIcon.Render(drawingVisual);

                FPrintContext.PrintContextBitmap(0, FBmpIcon, false);

                // Restores the cursor to where the text row expects it.
                FPrintContext.mPageCurY += DelphiFunctions.MulDiv((int)FBmpIcon.Height + 2, (int)FPrintContext.mOutputPixelsPerLogInch.Y, (int)FPrintContext.mOutputPixelsPerLogInch.Y);
            }
            // Clears the overridden flags and starts a fresh footnote set after each picture
            // heading.
            GrapHelpUnit.GrapHelpUnitUnit.ResetbOverridden();
            FFootNotes = new SetOf<TFootNotesEnum>();
        }

        /// <summary>Step 2.1 DoArterial - Splits each arterial into it's indiviual segments</summary>
        protected void DoArterial(TReportType rpt)
        {
            // Prints a level-of-service section for each arterial configured for this report type.
            // It finds a starting node and approach whose name matches, builds the ordered node
            // list, then totals travel figures over signals in both directions to choose a class
            // and dominant direction for each.
            string lbuf = string.Empty;
            TCNode btcIntr;
            int newTime = 0;

            TArtList artlist;

            // One list object is reused; `BuildArterialList` fills it for each arterial in turn.
            artlist = new TArtList(FReportWriterNet);

            FPrintContext.StartNewPage();
            FPrintContext.reportTitle = "Arterial Level of Service";
            FPrintContext.reportTitle2 = "";

            FPrintContext.Tabs10();

            // Arterial names are read in order up to `MAX_ARTERIAL` inclusive; the first empty
            // name ends the scan.
            for (int i = 0; i <= CommonConstantsUnit.MAX_ARTERIAL; i++)
            {
                if (FReportInfo.FArterials[(int) rpt, i] == string.Empty)
                {
                    break;
                }
                lbuf = FReportInfo.FArterials[(int) rpt, i];

                int starting_node = 0;
                int direction = 0;
                int j;
                TCNode pTCNode;
                // The `break` below leaves only the approach loop, so the node scan continues and
                // the last matching in-scope intersection becomes the start.
                for (j = 1; j <= FReportWriterNet.mMaxNodeId; j++)
                {
                    pTCNode = FReportWriterNet.NetNode(j);
                    if (pTCNode != null)
                    {
                        if (pTCNode.IsIntersection())   //lets arterial go through unsignalized intersections
                        {
                            if (FReportWriterNet.IsIntInScope(j, FReportInfo.FCurZone, FReportInfo.FReportNodeId))
                            {
                                // Approaches 1 to 9 are checked; an approach counts only if it has
                                // an adjacent node and its name matches the arterial.
                                for (int k = 1; k <= 9; k++)
                                {
                                    if (pTCNode.GetAdjacentNodeId(k) != 0)  // node and arterial found
                                    {
                                        if ((GrapHelpUnitUnit.NameIsArterial(pTCNode.GetApproachName(k), lbuf)))
                                        {
                                            starting_node = j;
                                            direction = k;
                                            break;
                                        }
                                    }
                                }
                            }   //IsIntInScope
                        }
                    }
                }   //for j := 1 to MAX_NODES
                // An arterial with no matching in-scope node is skipped silently.
                if (starting_node != 0)
                {
                    artlist.BuildArterialList(starting_node, direction, lbuf, FReportInfo.FCurZone);

                    // Index 0 holds the forward totals and index 1 the reverse totals. `dist_Time`
                    // is indexed by approach direction 1–9, so it needs 10 slots.
                    int[] arterial_speed = new int[2];
                    int[] travel_time = new int[2];
                    int[] arterial_time = new int[2];
                    int[] dist_Time = new int[10];
                    int[] good_vol = new int[2];
                    int[] band_direction = new int[2];
                    int[] classarray = new int[2];
                    for (int bReverse = 0; bReverse <= 1; bReverse++)
                    {
                        //ok, let's do band analysis here
                        int band;
                        // Per-direction time sums restart for each pass.
                        for (band = 1; band <= 9; band++)
                        {
                            dist_Time[band] = 0;
                        }

                        arterial_speed[bReverse] = 0;
                        travel_time[bReverse] = 0;
                        arterial_time[bReverse] = 0;
                        good_vol[bReverse] = 0;

                        int k1;
                        // The forward pass walks the list from the first node; the reverse pass
                        // walks from the last node and uses backward approach ids.
                        for (k1 = 0; k1 <= artlist.Count - 1; k1++)
                        {
                            if (bReverse == 0)
                            {
                                btcIntr = artlist.GetArterialNode(k1);
                                direction = artlist.GetNodeArterialForwardAppId(k1);
                            }
                            else
                            {
                                btcIntr = artlist.GetArterialNode(artlist.Count - 1 - k1);
                                direction = artlist.GetNodeArterialBackwardAppId(artlist.Count - 1 - k1);
                            }

                            // Only signals with a non-zero arterial approach contribute.
                            if ((btcIntr is TCSignal) && ((direction) != 0))
                            {
                                // `GetTimeDistEx` returns a value added into `arterial_speed` and
                                // writes through `ref` the time added to `dist_Time` and
                                // `arterial_time`.
                                int travel_hr = btcIntr.GetTimeDistEx(direction, ref newTime, false);

                                dist_Time[direction] += newTime;
                                arterial_time[bReverse] += newTime;
                                travel_time[bReverse]++;
                                arterial_speed[bReverse] += travel_hr;

                                // A direction is reported only if at least one contributing
                                // approach has exit volume.
                                if (btcIntr.mApproachs[direction].ApproachExitVolume(true) > 0)
                                {
                                    good_vol[bReverse]++;
                                }
                            }
                        }
                        classarray[bReverse] = DoFindClass(arterial_time[bReverse], arterial_speed[bReverse], travel_time[bReverse], FReportWriterNet.mIsMetric);

                        // Picks the approach direction with the largest summed time; ties keep the
                        // lower number. Example: `dist_Time`[2] = 30 and [6] = 30 gives 2.
                        band_direction[bReverse] = 1;
                        for (band = 2; band <= 9; band++)
                        {
                            if (dist_Time[band] > dist_Time[band_direction[bReverse]])
                            {
                                band_direction[bReverse] = band;
                            }
                        }
                    }   //end for loop

                    // A dominant forward direction of 1–4 prints forward first; otherwise reverse
                    // is printed first.
                    if (band_direction[0] <= 4)
                    {   //WEST, NORTH
                        if (good_vol[0] > 0)
                        {
                            DoArterial(lbuf, classarray[0], artlist, false, band_direction[0]);
                        }
                        if (good_vol[1] > 0)
                        {
                            DoArterial(lbuf, classarray[1], artlist, true, band_direction[1]);
                        }
                    }
                    else
                    {
                        if (good_vol[1] > 0)
                        {
                            DoArterial(lbuf, classarray[1], artlist, true, band_direction[1]);
                        }
                        if (good_vol[0] > 0)
                        {
                            DoArterial(lbuf, classarray[0], artlist, false, band_direction[0]);
                        }
                    }
                }   //starting node !=0
            }   //end for i
        }   //end DoArterial


        /// <summary>
        /// Step 2.2 DoArterial - Iterates through the new list created by DoArterial to create the values used to populate the arterial report.
        /// </summary>
        /// <param name="arterial_name"> Ex: "I-10" </param>
        /// <param name="cls"> Ex: 1 </param>
        /// <param name="DoArterial_artlist"> Ex: [] </param>
        /// <param name="bReverse"> Ex: False </param>
        /// <param name="dir"> Ex: 1 </param>
        protected void DoArterial(string arterial_name, int cls, TArtList DoArterial_artlist, bool bReverse, int dir)
        {
            // Renders one direction as a table. It walks the list in the chosen order, writes a
            // row for each signal whose approach carries the arterial with volume, and adds every
            // row into a totals record printed after a rule line.
            TCNode ttcNode;
            int arterial_appId;
            var band1 = new TArtLOSInfo();
            var lbandint = new TArtLOSInfo();
            DirectionEnum arterial_direction;

            // Both records are re-created and then cleared with the unit setting before rows are
            // added.
            band1 = new TArtLOSInfo();
            lbandint = new TArtLOSInfo();

            // Asks for room for ten lines before the table.
            FPrintContext.NewPageForLines(10);

            //REPORT IMAGE:
            FReportImage.clear();
            FReportImage.UseTwoTabsDelimiter();

            //title line
            FReportImage.title = "Arterial Level of Service: " + GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[dir - 1] + " " + arterial_name;
            FReportImage.NoColumnHeader();
            FReportImage.StartFirstColumn();

            //Offset Row 1:
            FReportImage.AddCurRowFormat(TLineFormat.lfNewSection1);
            FReportImage.AddRowString("\t\t" + "Arterial" + RptTab + RptTab
                                          + "Flow" + RptTab + "Running" + RptTab
                                          + "Signal" + RptTab + "Travel" + RptTab
                                          + "Dist" + RptTab + "Arterial" + RptTab + "Arterial");

            //Offset Row 2:
            FReportImage.AddCurRowFormat(TLineFormat.lfNewSection2);
            // Only the distance unit label differs between metric and imperial headers.
            if (FReportWriterNet.mIsMetric)
            {
                FReportImage.AddRowString("Cross Street" + "\t" + "\t" + "Class"
                                              + RptTab + RptTab + "Speed" + RptTab
                                              + "Time" + RptTab + "Delay" + RptTab
                                              + "Time (s)" + RptTab + "(km)" + RptTab
                                              + "Speed" + RptTab + "LOS");
            }
            else
            {
                FReportImage.AddRowString("Cross Street" + "\t" + "\t" + "Class"
                                              + RptTab + RptTab + "Speed" + RptTab
                                              + "Time" + RptTab + "Delay" + RptTab
                                              + "Time (s)" + RptTab + "(mi)" + RptTab
                                              + "Speed" + RptTab + "LOS");
            }

            band1.clear(FReportWriterNet.mIsMetric);
            lbandint.clear(FReportWriterNet.mIsMetric);
            for (int k = 0; k <= (DoArterial_artlist.Count - 1); k++)
            {

                if (!bReverse)
                {
                    ttcNode = DoArterial_artlist.GetArterialNode(k);
                    arterial_appId = DoArterial_artlist.GetNodeArterialForwardAppId(k);
                }
                else
                {
                    ttcNode = DoArterial_artlist.GetArterialNode((DoArterial_artlist.Count - 1) - k);
                    arterial_appId = DoArterial_artlist.GetNodeArterialBackwardAppId((DoArterial_artlist.Count - 1) - k);
                }


                if ((ttcNode is TCSignal) && (arterial_appId != 0))
                {
                    arterial_direction = ttcNode.GetArterialDirectionWithVolume(arterial_appId, arterial_name);
                    // A zero direction means the approach does not carry this arterial with
                    // volume, so no row is added.
                    if (arterial_direction != 0)
                    {
                        // `band1` is overwritten for each row and then added into `lbandint`,
                        // which keeps the running totals.
                        band1.SetData(FReportWriterNet.mIsMetric, ttcNode, arterial_appId, arterial_direction, cls);

                        band1.outputLine(FReportImage);
                        lbandint.Add(band1);
                    }
                }
            }
            FReportImage.EndColumn();

            //Line Row 7:
            FReportImage.AddCurRowFormat(TLineFormat.lfLine);
            // The totals row follows the rule line and uses the same output routine as the detail
            // rows.
            lbandint.outputLine(FReportImage);
            // Rendering sends the whole assembled table to the print context in one step.
            FReportImage.Render(FPrintContext, this.FReportInfo);

            band1 = null;
            lbandint = null;
        }
        #endregion Second Step
        #endregion "DoRunReport" Methods ========================
    }
}
