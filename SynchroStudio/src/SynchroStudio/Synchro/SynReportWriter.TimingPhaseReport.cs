/*
 * Builds the phase-sorted timing report for one signal node. After deciding whether this node
 * should produce the report, it resets the shared report image and print context. It then writes a
 * first column of row labels, chosen from the row types enabled for this sub-report, and one
 * column per phase holding that phase's timing values. Intersection summary lines follow, and the
 * result is rendered. Each phase column must visit the same enabled rows in the same order as the
 * labels, so every optional row is either filled or skipped in every column. The order is setup,
 * labels, FinishFirstColumn, phase columns, summary, then Render.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Common.System.Extension;
using SynchroStudio.Synchro.Common;
using SynchroStudio.Synchro.Common.Plot;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.Reports.Synchro;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioPresentation.Views.Presentation.Common;
using SynchroStudioPresentation.Views.Presentation.Reports.CommonViews.ReportProperties;
using SynchroStudioPresentation.Windows.MapCurvedAreaEdit;
using MessageBox = DevExpress.Xpf.Core.DXMessageBox;

namespace SynchroStudio.Synchro
{
    public partial class SynReportWriter : ISynReportWriter
    {
        private sealed partial class ak
        {
            internal void DoTimingPhaseReport(CoreNode node)
            {
                // Working values reused across the phase loop. They start at zero, and each is
                // reassigned before it is read, so no value from one phase leaks into the next
                // column's output.
                int clearanceTime = default(int);
                int phaseId = default(int);
                int planOffset = default(int);
                int column = default(int);
                int nodeNumber = default(int);
                // Only signal nodes have a phase timing report; any other node type returns before
                // the shared report state is touched.
                if (!(node is CoreSignal))
                {
                    return;
                }
                // The cast assumes a signal's time plan is a SynTimePlan. The same plan object is
                // read later through its CoreTimePlan base for node count, phase strings, scenario
                // data and the offset.
                SynTimePlan synTimePlan = (SynTimePlan)node.GetTimePlan();
                // A time plan shared by several nodes is reported once, under its first node id.
                // Another node of that plan returns here when the first node is in scope, since
                // the first node will write the report itself. If the first node is out of scope,
                // this node writes it. A single-node plan always continues.
                if (((CoreTimePlan)synTimePlan).FNodeCount > 1 && ((CoreTimePlan)synTimePlan).FNodeIDs[0] != node.mNodeId && ya.IsNodeInScope(((CoreTimePlan)synTimePlan).FNodeIDs[0]))
                {
                    return;
                }
                ya.FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));
                // The report image is shared between reports, so it is cleared before new content
                // goes in. Without this, rows and columns from the previous report would remain.
                ya.FReportImage.clear();
                ya.FReportImage.bPhaseReport = true;
                ya.FPrintContext.SetTitle("Timing Report, Sorted By Phase");
                ya.FPrintContext.reportTitle2 = node.GetIntNameEx(true);
                ya.FReportImage.title = " ";
                // The phase loop below reads its column count (mReportImageColNum) and each
                // column's phase id (mReportColumnAppId) from the report image after this setup
                // call and the SetReportImageNode call.
                ya.DoReportSetupColumns(SubReportType.SimulationTimingPhaseReport, default(SetOf<TReportOptionsEnum>), node);
                ya.FPrintContext.StdTabs(false);
                ya.FReportImage.bDoColumnPic = true;
                ya.FReportImage.SetReportImageNode(node, synTimePlan, ya.FReportInfo.Display == eReportDisplay.Transportation);
                // First column: row labels. Each label added here reserves one row position, and
                // every phase column later fills or skips exactly that row, so these conditions
                // must stay identical to those in the loop.
                ya.FReportImage.AddRowString("Phase Number");
                // The node number row exists only when the plan spans several nodes. The same
                // FNodeCount test in the loop keeps the phase columns aligned with this label.
                if (((CoreTimePlan)synTimePlan).FNodeCount > 1)
                {
                    ya.FReportImage.AddRowString("Node Number");
                }
                // Each optional row appears only if its ReportRowType is in the enabled row set
                // for SimulationTimingPhaseReport under the Simulation report. Disabling a type
                // removes both its label and its cells.
                if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.Movement))
                {
                    ya.FReportImage.AddRowString("Movement");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.LeadLag))
                {
                    ya.FReportImage.AddRowString("Lead/Lag");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.LeadLagOptimize))
                {
                    ya.FReportImage.AddRowString("Lead-Lag Optimize");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.RecallMode))
                {
                    ya.FReportImage.AddRowString("Recall Mode");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.MaximumSplitSeconds))
                {
                    ya.FReportImage.AddRowString("Maximum Split (s)");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.MaximumSplitPercent))
                {
                    ya.FReportImage.AddRowString("Maximum Split (%)");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.MinimumSplitSeconds))
                {
                    ya.FReportImage.AddRowString("Minimum Split (s)");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.YellowTimeSeconds))
                {
                    ya.FReportImage.AddRowString("Yellow Time (s)");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.AllRedTimeSeconds))
                {
                    ya.FReportImage.AddRowString("All-Red Time (s)");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.MinimumInitialSeconds))
                {
                    ya.FReportImage.AddRowString("Minimum Initial (s)");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.VehicleExtensionSeconds))
                {
                    ya.FReportImage.AddRowString("Vehicle Extension (s)");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.MinimumGapSeconds))
                {
                    ya.FReportImage.AddRowString("Minimum Gap (s)");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.TimeBeforeReduceSeconds))
                {
                    ya.FReportImage.AddRowString("Time Before Reduce (s)");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.TimeToReduceSeconds))
                {
                    ya.FReportImage.AddRowString("Time To Reduce (s)");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.WalkTimeSeconds))
                {
                    ya.FReportImage.AddRowString("Walk Time (s)");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.FlashDontWalkSeconds))
                {
                    ya.FReportImage.AddRowString("Flash Don't Walk (s)");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.DualEntry))
                {
                    ya.FReportImage.AddRowString("Dual Entry");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.InhibitMax))
                {
                    ya.FReportImage.AddRowString("Inhibit Max");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.StartTimeSeconds))
                {
                    ya.FReportImage.AddRowString("Start Time (s)");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.EndTimeSeconds))
                {
                    ya.FReportImage.AddRowString("End Time (s)");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.YieldForceOffSeconds))
                {
                    ya.FReportImage.AddRowString("Yield/Force Off (s)");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.YieldForceOff170Seconds))
                {
                    ya.FReportImage.AddRowString("Yield/Force Off 170(s)");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.LocalStartTimeSeconds))
                {
                    ya.FReportImage.AddRowString("Local Start Time (s)");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.LocalYieldSeconds))
                {
                    ya.FReportImage.AddRowString("Local Yield (s)");
                }
                if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.LocalYield170Seconds))
                {
                    ya.FReportImage.AddRowString("Local Yield 170(s)");
                }
                ya.FReportImage.SetSectionBottom();
                // Closes the label column; phase columns start after this point.
                ya.FReportImage.FinishFirstColumn();
                // Read once, before the loop, because every phase uses the same plan offset for
                // its local start and local yield rows.
                planOffset = ((CoreTimePlan)synTimePlan).GetTimePlanOffset();
                // One column per phase. The column index maps to a phase id via
                // mReportColumnAppId, so column order follows whatever order the setup step
                // stored.
                for (column = 0; column <= ya.FReportImage.mReportImageColNum - 1; column++)
                {
                    // Each phase column restarts at the first row so its cells line up with the
                    // labels written earlier.
                    ya.FReportImage.StartColumn();
                    ya.FReportImage.SetCurFirstRow();
                    phaseId = ya.FReportImage.mReportColumnAppId[column];
                    CorePhase phaseObject = synTimePlan.GetPhaseObject(phaseId);
                    ya.FReportImage.AddRowInteger(phaseId, 0);
                    // nodeNumber is passed by ref to PhaseStr and filled there, so it is reset for
                    // each phase before the call.
                    nodeNumber = 0;
                    string movement = ((CoreTimePlan)synTimePlan).PhaseStr(phaseId, ref nodeNumber);
                    // Mirrors the label condition for the node number row. Without the same test,
                    // every later row in the column would shift by one.
                    if (((CoreTimePlan)synTimePlan).FNodeCount > 1)
                    {
                        ya.FReportImage.AddRowInteger(nodeNumber, 0);
                    }
                    if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.Movement))
                    {
                        ya.FReportImage.AddRowString(movement);
                    }
                    // A result of 0 from SwappedPositionPhaseId is treated as "no swap partner".
                    // Such a phase leaves the Lead/Lag and Lead-Lag Optimize rows blank, but still
                    // skips them so later rows keep their positions.
                    if (((CoreTimePlan)synTimePlan).SwappedPositionPhaseId(phaseId) == 0)
                    {
                        if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.LeadLag))
                        {
                            ya.FReportImage.SkipRows(1);
                        }
                        if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.LeadLagOptimize))
                        {
                            ya.FReportImage.SkipRows(1);
                        }
                    }
                    else
                    {
                        if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.LeadLag))
                        {
                            // GetLagging decides the text. A phase that is not lagging is shown as
                            // "Lead".
                            if (((CoreTimePlan)synTimePlan).GetLagging(phaseId))
                            {
                                ya.FReportImage.AddRowString("Lag");
                            }
                            else
                            {
                                ya.FReportImage.AddRowString("Lead");
                            }
                        }
                        if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.LeadLagOptimize))
                        {
                            // Only swappable phases show "Yes"; other phases get a blank cell
                            // rather than "No", but still consume the row.
                            if (((CoreTimePlan)synTimePlan).timePlanScenario.mTimePlanPhases[phaseId].fSwappable)
                            {
                                ya.FReportImage.AddRowString("Yes");
                            }
                            else
                            {
                                ya.FReportImage.SkipRows(1);
                            }
                        }
                    }
                    if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.RecallMode))
                    {
                        // The recall value returned by GetRecall is cast to int and used as an
                        // index into RecallStrings, so the enum order and the string table order
                        // must match.
                        ya.FReportImage.AddRowString(PhaseUnitUnit.RecallStrings[(int)((CoreTimePlan)synTimePlan).GetRecall(phaseId)]);
                    }
                    if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.MaximumSplitSeconds))
                    {
                        // Split and timing values are cast to int and passed to
                        // AddRowFloat1Decimal, which receives the integer as is. No scaling is
                        // applied here.
                        ya.FReportImage.AddRowFloat1Decimal((int)phaseObject.fmaxSplit);
                    }
                    if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.MaximumSplitPercent))
                    {
                        // The percentage is the maximum split scaled by 1000 and divided by the
                        // cycle length with MulDiv. For example, a split of 300 in a cycle of 1000
                        // gives 300, and 250 in 1000 gives 250. The integer is therefore in tenths
                        // of a percent, one decimal digit finer than whole percent. It is passed
                        // to formatDecL with 1, and "%" is appended.
                        ya.FReportImage.AddRowString(GrapHelpUnitUnit.formatDecL(DelphiFunctions.MulDiv((int)phaseObject.fmaxSplit, 1000, (int)((CoreTimePlan)synTimePlan).timePlanScenario.mTimePlanCycle), 1) + "%");
                    }
                    if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.MinimumSplitSeconds))
                    {
                        ya.FReportImage.AddRowFloat1Decimal((int)phaseObject.fminSplit);
                    }
                    if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.YellowTimeSeconds))
                    {
                        ya.FReportImage.AddRowFloat1Decimal((int)phaseObject.mPhaseYellowTime);
                    }
                    if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.AllRedTimeSeconds))
                    {
                        ya.FReportImage.AddRowFloat1Decimal((int)phaseObject.mPhaseAllRedtime);
                    }
                    if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.MinimumInitialSeconds))
                    {
                        ya.FReportImage.AddRowFloat1Decimal((int)phaseObject.mPhaseMinGreen);
                    }
                    if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.VehicleExtensionSeconds))
                    {
                        ya.FReportImage.AddRowFloat1Decimal((int)phaseObject.mVehicleExtension10);
                    }
                    if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.MinimumGapSeconds))
                    {
                        ya.FReportImage.AddRowFloat1Decimal((int)phaseObject.mMinimumGap10);
                    }
                    if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.TimeBeforeReduceSeconds))
                    {
                        ya.FReportImage.AddRowFloat1Decimal((int)phaseObject.mTimeBeforeReduce);
                    }
                    if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.TimeToReduceSeconds))
                    {
                        ya.FReportImage.AddRowFloat1Decimal((int)phaseObject.mTimeToReduce);
                    }
                    // Walk and Flash Don't Walk values exist only for pedestrian phases. Other
                    // phases skip these rows so the Dual Entry and later rows stay aligned with
                    // their labels.
                    if (phaseObject.mIsPedestrianPhase)
                    {
                        if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.WalkTimeSeconds))
                        {
                            ya.FReportImage.AddRowFloat1Decimal((int)phaseObject.mWalkTime);
                        }
                        if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.FlashDontWalkSeconds))
                        {
                            ya.FReportImage.AddRowFloat1Decimal((int)phaseObject.mFlashDontWalkTime);
                        }
                    }
                    else
                    {
                        if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.WalkTimeSeconds))
                        {
                            ya.FReportImage.SkipRows(1);
                        }
                        if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.FlashDontWalkSeconds))
                        {
                            ya.FReportImage.SkipRows(1);
                        }
                    }
                    if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.DualEntry))
                    {
                        // Dual Entry and Inhibit Max print explicit "Yes" or "No" rather than a
                        // blank, unlike Lead-Lag Optimize.
                        if (phaseObject.mPhaseDualEntry)
                        {
                            ya.FReportImage.AddRowString("Yes");
                        }
                        else
                        {
                            ya.FReportImage.AddRowString("No");
                        }
                    }
                    if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.InhibitMax))
                    {
                        if (phaseObject.mPhaseInhibitMax)
                        {
                            ya.FReportImage.AddRowString("Yes");
                        }
                        else
                        {
                            ya.FReportImage.AddRowString("No");
                        }
                    }
                    if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.StartTimeSeconds))
                    {
                        // The start time is the phase's own offset, mPhaseOffset, taken without
                        // the plan offset. The local start row below subtracts that offset.
                        ya.FReportImage.AddRowFloat1Decimal((int)phaseObject.mPhaseOffset);
                    }
                    if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.EndTimeSeconds))
                    {
                        ya.FReportImage.AddRowFloat1Decimal(phaseObject.GetExtendedSplitFinishTime());
                    }
                    // Clearance starts as yellow plus all-red. The Yield/Force Off row subtracts
                    // it from the extended split finish time and wraps the difference against the
                    // cycle length with ModulateToBottom. For example, with a finish of 600,
                    // yellow 40 and all-red 20, the value before wrapping is 540.
                    clearanceTime = phaseObject.mPhaseAllRedtime + phaseObject.mPhaseYellowTime;
                    if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.YieldForceOffSeconds))
                    {
                        ya.FReportImage.AddRowFloat1Decimal(GrapHelpUnitUnit.ModulateToBottom(phaseObject.GetExtendedSplitFinishTime() - clearanceTime, (int)((CoreTimePlan)synTimePlan).timePlanScenario.mTimePlanCycle));
                    }
                    // Operator precedence makes this test "pedestrian phase and (ASC3 control with
                    // a reference phase, or recall other than MAX)". When it holds, Flash Don't
                    // Walk time joins the clearance for the 170 row only. In the example above, an
                    // FDW of 110 turns 540 into 430 before wrapping.
                    if (phaseObject.mIsPedestrianPhase && (((CoreTimePlan)synTimePlan).timePlanScenario.mTimePlanControlType == ControlTypeEnum.ASC3 && ((CoreTimePlan)synTimePlan).timePlanScenario.IsRefPhase(phaseId) || phaseObject.mPhaseRecall != SIM_RecallTypeEnum.C_Recall_MAX))
                    {
                        clearanceTime += phaseObject.mFlashDontWalkTime;
                    }
                    if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.YieldForceOff170Seconds))
                    {
                        ya.FReportImage.AddRowFloat1Decimal(GrapHelpUnitUnit.ModulateToBottom(phaseObject.GetExtendedSplitFinishTime() - clearanceTime, (int)((CoreTimePlan)synTimePlan).timePlanScenario.mTimePlanCycle));
                    }
                    if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.LocalStartTimeSeconds))
                    {
                        // The local start shifts the phase start by the plan offset read before
                        // the loop, then wraps it against the cycle length. For example, a start
                        // of 100 with a plan offset of 150 gives -50 before wrapping.
                        ya.FReportImage.AddRowFloat1Decimal(GrapHelpUnitUnit.ModulateToBottom(phaseObject.mPhaseOffset - planOffset, (int)((CoreTimePlan)synTimePlan).timePlanScenario.mTimePlanCycle));
                    }
                    // Clearance is reset here because it may already include Flash Don't Walk time
                    // from the 170 step. Without the reset, Local Yield would subtract FDW as
                    // well, and the 170 step below would add FDW a second time.
                    clearanceTime = phaseObject.mPhaseAllRedtime + phaseObject.mPhaseYellowTime;
                    if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.LocalYieldSeconds))
                    {
                        // Local Yield is the Yield/Force Off value with the plan offset also
                        // subtracted before wrapping. Using the earlier example with a plan offset
                        // of 150, this gives 540 - 150 = 390.
                        ya.FReportImage.AddRowFloat1Decimal(GrapHelpUnitUnit.ModulateToBottom(phaseObject.GetExtendedSplitFinishTime() - clearanceTime - planOffset, (int)((CoreTimePlan)synTimePlan).timePlanScenario.mTimePlanCycle));
                    }
                    // Same pedestrian condition as for Yield/Force Off 170. It adds FDW only for
                    // the Local Yield 170 row, which follows.
                    if (phaseObject.mIsPedestrianPhase && (((CoreTimePlan)synTimePlan).timePlanScenario.mTimePlanControlType == ControlTypeEnum.ASC3 && ((CoreTimePlan)synTimePlan).timePlanScenario.IsRefPhase(phaseId) || phaseObject.mPhaseRecall != SIM_RecallTypeEnum.C_Recall_MAX))
                    {
                        clearanceTime += phaseObject.mFlashDontWalkTime;
                    }
                    if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.LocalYield170Seconds))
                    {
                        ya.FReportImage.AddRowFloat1Decimal(GrapHelpUnitUnit.ModulateToBottom(phaseObject.GetExtendedSplitFinishTime() - clearanceTime - planOffset, (int)((CoreTimePlan)synTimePlan).timePlanScenario.mTimePlanCycle));
                    }
                }
                // After the last phase column, the current row gets a dashed line format, and the
                // column section is closed before the summary lines.
                ya.FReportImage.AddCurRowFormat(TLineFormat.YesAllDashes);
                ya.FReportImage.EndColumn();
                // Summary lines are added as single strings after the phase columns, not as cells
                // in any column.
                ya.FReportImage.AddRowString("Intersection Summary");
                if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.MasterCycle))
                {
                    // The label, a tab and control characters are concatenated with the formatted
                    // value in one string. The same prefix is used for the Control Type and
                    // Natural Cycle lines.
                    ya.FReportImage.AddRowString("Cycle Length\t\u0006\u0006\u0006" + GrapHelpUnitUnit.formatDec10((int)((CoreTimePlan)synTimePlan).timePlanScenario.mTimePlanCycle));
                }
                if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.MasterControlType))
                {
                    // The control type value is cast to int and used as an index into
                    // CONTROLLER_TYPE_STRINGS, so that table must cover every control type value a
                    // plan can hold.
                    ya.FReportImage.AddRowString("Control Type\t\u0006\u0006\u0006" + GrapHelpUnitUnit.CONTROLLER_TYPE_STRINGS[(int)((CoreTimePlan)synTimePlan).timePlanScenario.mTimePlanControlType]);
                }
                if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.MasterNaturalCycle))
                {
                    ya.FReportImage.AddRowString("Natural Cycle\t\u0006\u0006\u0006" + GrapHelpUnitUnit.formatDec10((int)((CoreTimePlan)synTimePlan).timePlanScenario.mNaturalCycle));
                }
                // The offset line is written only for plans whose control type is not actuated,
                // and only when that row is enabled. The full text comes from DoGetOffsetString.
                if (!((CoreTimePlan)synTimePlan).TimePlanControlTypeIsActuated() && ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.MasterOffset))
                {
                    string offsetText = ya.DoGetOffsetString(synTimePlan, true, true);
                    ya.FReportImage.AddRowString(offsetText);
                }
                if (ya.FReportInfo.IncludedReports[ReportType.Simulation][SubReportType.SimulationTimingPhaseReport].ReportRows.Contains(ReportRowType.SplitPictures))
                {
                    // The split-picture row index is taken as the count of rows used so far. Split
                    // pictures therefore go after every summary line already added. Any line added
                    // after this point would come after that recorded position.
                    ya.FReportImage.nSplitPicRow = ya.FReportImage.UsedRows();
                }
                // Rendering happens once, after all columns and summary rows are in the report
                // image. The print context receives the titles set at the start.
                ya.FReportImage.Render(ya.FPrintContext, ya.FReportInfo);
            }
        }
    }
}
