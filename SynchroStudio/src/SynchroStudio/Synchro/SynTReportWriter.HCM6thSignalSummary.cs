/*
 * Builds the HCM 6th signalized intersection summary for one node in the writer's shared report
 * image and then renders it. The HCM 6th computation runs on the signal first. If it returns an
 * error message, a one-row error report is rendered instead. Otherwise a first column of row
 * labels is written, one column is set up per lane group, and each column is filled top to bottom
 * in the same order as the labels, so each value lands on its label's row. A second section holds
 * per-phase timer data, followed by the intersection delay and LOS and any notes that apply.
 */
using System;
using System.Data.SqlTypes;
using System.Drawing.Printing;
using System.Linq;



using SynchroStudioCore;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.HCM;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Enums;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioCore.Synchro.DataModels.TIA;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;

using SynchroStudio.Synchro.Interfaces;
using SynchroStudio.Synchro.Models;
using SynchroStudio.Synchro.Reports;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common;
using System.Linq;

namespace SynchroStudio.Synchro
{
    public partial class SynTReportWriter : ISynReportWriter, IDisposable
    {
        private sealed partial class ReportBuilder
        {
            /// <summary>
            /// Accepts any intersection but produces a report only for a SynSignal. The HCM 6th
            /// results are recomputed here before any value is read, so the method does not depend
            /// on an earlier computation having been run.
            /// </summary>
            internal void WriteHCM6thSignalSummary(CoreIntersection oNode)
            {
                // These locals are shared across all columns of the lane-group loop below. The
                // loop assigns most of them again for each column before reading them.
                string errorMessage = string.Empty;
                int columnCount = 0;
                int mCoreId = 0;
                DirectionEnum direction = DirectionEnum.LN_NONE;
                DirectionEnum rightShareDirection = DirectionEnum.LN_NONE;
                DirectionEnum leftShareDirection = DirectionEnum.LN_NONE;
                DirectionEnum primeDirection = DirectionEnum.LN_NONE;
                int nemaPhase = 0;
                int primeNemaPhase = 0;
                int thruNemaPhase = 0;
                SynApproach synApproach = null;
                string laneConfig = string.Empty;
                float approachDelay = 0f;
                int localIndex = 0;
                SynSignal synSignal = null;
                SynLaneGroup synLaneGroup = null;
                double backOfQueue = 0.0;
                double platoonRatio = 0.0;
                int queuePercentile = 0;
                long capacity = 0L;
                // The image is cleared before the type check, so a node that is not a signal
                // leaves an empty image rather than rows from a previous report.
                writer.FReportImage.clear();
                if (!(oNode is SynSignal)) { return; }

                writer.FPrintContext.SetTitle2(oNode.GetIntNameEx(true));
                synSignal = (SynSignal)oNode;
                // The signal is passed by ref, so every later read goes through synSignal and not
                // oNode. An empty return string means success; any other text is shown as the
                // whole report.
                errorMessage = HCMSignalizedComputation.PerformHCM6thComputation(ref synSignal, true);
                if (errorMessage != string.Empty)
                {
                    writer.FReportImage.title = string.Empty;
                    writer.FPrintContext.SetTitle("HCM 6th Signalized Intersection Summary");
                    writer.FReportImage.NoColumnHeader();
                    writer.FReportImage.AddRowString(errorMessage);
                    writer.FReportImage.Render(writer.FPrintContext, writer.FReportInfo);
                    return;
                }
                // The delays are calculated only after the computation has succeeded, and before
                // any delay value is read.
                synSignal.CalcHCMDelay();
                writer.FReportImage.title = " ";
                writer.FPrintContext.SetTitle("HCM 6th Signalized Intersection Summary");
                // The labels from here through "Approach LOS" fix the row order. The column loop
                // must add exactly one entry per label in the same sequence, using empty strings
                // as placeholders. Otherwise every later value in that column shifts onto the
                // wrong row.
                writer.FReportImage.AddRowString("Movement");
                writer.FReportImage.bDoColumnPic = true;
                // UsedRows is read before the label is added, so laneConfigRow holds the index
                // that the "Lane Configurations" row is about to take.
                writer.FReportImage.laneConfigRow = writer.FReportImage.UsedRows();
                writer.FReportImage.AddRowString("Lane Configurations");
                writer.FReportImage.AddRowString("Traffic Volume (veh/h)");
                writer.FReportImage.AddRowString("Future Volume (veh/h)");
                writer.FReportImage.AddRowString("Initial Q (Qb), veh");
                writer.FReportImage.AddRowString("Ped-Bike Adj(A_pbT)");
                writer.FReportImage.AddRowString("Parking Bus, Adj");
                writer.FReportImage.AddRowString("Work Zone On Approach");
                writer.FReportImage.AddRowString("Adj Sat Flow, veh/h/ln");
                writer.FReportImage.AddRowString("Adj Flow Rate, veh/h");
                writer.FReportImage.AddRowString("Peak Hour Factor");
                writer.FReportImage.AddRowString("Percent Heavy Veh, %");
                writer.FReportImage.AddRowString("Cap, veh/h");
                writer.FReportImage.AddRowString("Arrive On Green");
                writer.FReportImage.AddRowString("Sat Flow, veh/h");
                // A line format separates the input rows above from the lane-group result rows
                // below.
                writer.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                writer.FReportImage.AddRowString("Grp Volume(v), veh/h");
                writer.FReportImage.AddRowString("Grp Sat Flow(s),veh/h/ln");
                writer.FReportImage.AddRowString("Q Serve(g_s), s");
                writer.FReportImage.AddRowString("Cycle Q Clear(g_c), s");
                writer.FReportImage.AddRowString("Prop In Lane");
                writer.FReportImage.AddRowString("Lane Grp Cap(c), veh/h");
                writer.FReportImage.AddRowString("V/C Ratio(X)");
                writer.FReportImage.AddRowString("Avail Cap(c_a), veh/h");
                writer.FReportImage.AddRowString("HCM Platoon Ratio");
                writer.FReportImage.AddRowString("Upstream Filter(I)");
                writer.FReportImage.AddRowString("Uniform Delay (d), s/veh");
                writer.FReportImage.AddRowString("Incr Delay (d2), s/veh");
                writer.FReportImage.AddRowString("Initial Q Delay(d3), s/veh");
                // The percentile comes from the network and is built into the label text. For
                // example, a setting of 50 gives "%ile BackOfQ(50%),veh/ln".
                queuePercentile = ((SynNetwork)synSignal.GetNodeNet()).GetQueueLengthPercentile();
                writer.FReportImage.AddRowString("%ile BackOfQ(" + Convert.ToString(queuePercentile) + "%),veh/ln");
                writer.FReportImage.AddRowString("Unsig. Movement Delay, s/veh");
                writer.FReportImage.AddRowString("LnGrp Delay(d), s/veh");
                writer.FReportImage.AddRowString("LnGrp LOS");
                writer.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                writer.FReportImage.AddRowString("Approach Vol, veh/h");
                writer.FReportImage.AddRowString("Approach Delay, s/veh");
                writer.FReportImage.AddRowString("Approach LOS");
                // Closing the label column here lets the lane-group columns start at the section's
                // first row.
                writer.FReportImage.SetSectionBottom();
                writer.FReportImage.FinishFirstColumn();
                // The loop below reads the column count, approach ids and directions from the
                // report image after this call. Those values are set up for this signal with the
                // volume-input option.
                writer.DoReportSetupColumns(TReportType.rptHCM6thSignalizedSummary, new SetOf<TReportOptionsEnum> { TReportOptionsEnum.irVolumeInputs }, synSignal);
                columnCount = writer.FReportImage.mReportImageColNum;
                // Footnotes and the project-wide override flag are reset so that values from a
                // previously written report do not carry over.
                writer.FFootNotes = new SetOf<TFootNotesEnum>();
                SynchroDesktopSession.ProjectModel.IsAnyReportValueOverridden = false;
                for (int i = 0; i <= columnCount - 1; i++)
                {
                    // The column is started before the lane-group lookup. A column whose lane
                    // group is null therefore stays blank, but it still takes up its slot.
                    writer.FReportImage.StartColumn();
                    writer.FReportImage.SetCurFirstRow();
                    mCoreId = writer.FReportImage.mReportColumnAppId[i];
                    direction = writer.FReportImage.mReportColumnDir[i];
                    synLaneGroup = (SynLaneGroup)synSignal.GetLG(mCoreId, direction);
                    if (synLaneGroup == null) continue;

                    writer.FReportImage.AddRowString(GrapHelpUnitUnit.MovementStr(mCoreId, direction));
                    synApproach = synLaneGroup.SLaneGroupSApproach();
                    // The lane count is wrapped with share markers: "<" when the left neighbouring
                    // group is marked shared by settings, and ">" when the right one is. For
                    // example, two lanes shared to the right read "2>", and shared on both sides
                    // read "<2>".
                    laneConfig = GrapHelpUnitUnit.dStr(synLaneGroup.mLaneGroupLanesNumber);
                    synApproach.GetShareDirections(direction, ref rightShareDirection, ref leftShareDirection);
                    if (leftShareDirection != DirectionEnum.LN_NONE && synApproach.lngrps[(int)leftShareDirection].mIsSharedBySettings)
                    {
                        laneConfig = "<" + laneConfig;
                    }
                    if (rightShareDirection != DirectionEnum.LN_NONE && synApproach.lngrps[(int)rightShareDirection].mIsSharedBySettings)
                    {
                        laneConfig += ">";
                    }
                    writer.FReportImage.AddRowString(laneConfig);
                    // The traffic volume comes from the lane group's scenario, and the future
                    // volume from the TIA integration helper. Both are written as integers.
                    writer.FReportImage.AddRowInteger(synLaneGroup.laneGroupScenario.mLaneGroupVolume, 0);
                    writer.FReportImage.AddRowInteger(SynTIAIntegrationDMUnit.GetFutureVolume(synLaneGroup), 0);

                    // Phase 0 means the movement maps to no NEMA phase. Such a column gets only
                    // the movement, lane configuration and two volume rows, and the section cursor
                    // is not moved back to the top for it.
                    nemaPhase = synSignal.mHCM6th.ApproachMovementToNema(mCoreId, direction);
                    if (nemaPhase != 0)
                    {
                        // The prime and thru phases are resolved here because the approach rows at
                        // the bottom are written only in the prime-direction column, using the
                        // thru phase's approach totals.
                        primeDirection = synApproach.FindPrimeDirection();
                        primeNemaPhase = synSignal.mHCM6th.ApproachMovementToNema(mCoreId, primeDirection);
                        thruNemaPhase = synSignal.mHCM6th.ApproachMovementToNema(mCoreId, DirectionEnum.LN_THRU);
                        // All intersection arrays are read for time period tp1. The initial queue
                        // is rounded half away from zero, so 2.5 becomes 3.
                        writer.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synSignal.mHCM6th.IntInitialQueN[eTimePeriod.tp1, nemaPhase]), MidpointRounding.AwayFromZero), 0);
                        switch (nemaPhase)
                        {
                            case 2:
                            case 4:
                            case 6:
                            case 8:
                                // Pedestrian has a separate rows of Ped/Bike Adjustment. So display blank for the intersectional Ped/bike adjustment
                                writer.FReportImage.AddRowString(string.Empty);
                                break;
                            default:
                                // Odd-numbered phases show the intersection ped-bike adjustment to
                                // two decimals.
                                writer.FReportImage.AddRowFloat((double)synSignal.mHCM6th.IntPedBikeSatFlowAdjN[eTimePeriod.tp1, nemaPhase], 2);
                                break;
                        }
                        writer.FReportImage.AddRowFloat((double)synSignal.mHCM6th.IntParkBusSatFlowAdjN[eTimePeriod.tp1, nemaPhase], 2);
                        // The work-zone flag belongs to the approach, so only the prime-direction
                        // column shows Yes or No. Every other column adds a blank to keep the rows
                        // aligned.
                        if (synLaneGroup.LaneGroupApproach().FindPrimeDirection() == synLaneGroup.mLaneGroupDirection)
                        {
                            if (synLaneGroup.LaneGroupApproach().approachScenario.mHCM6thWorkZonePresentOnIntersectionApproach)
                            {
                                writer.FReportImage.AddRowString("Yes");
                            }
                            else
                            {
                                writer.FReportImage.AddRowString("No");
                            }
                        }
                        else
                        {
                            writer.FReportImage.AddRowString(string.Empty);
                        }
                        writer.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synSignal.mHCM6th.IntSatFlowN[eTimePeriod.tp1, nemaPhase]), MidpointRounding.AwayFromZero), 0);
                        writer.FReportImage.AddRowFloat((double)synSignal.mHCM6th.IntVolumeN[eTimePeriod.tp1, nemaPhase], 0);
                        // The peak hour factor is stored as a percentage, so 92 is shown as 0.92.
                        writer.FReportImage.AddRowFloat(synLaneGroup.laneGroupScenario.mPeakHourFactor / 100.0, 2);
                        writer.FReportImage.AddRowFloat((double)synSignal.mHCM6th.IntPctHeavyVehN[eTimePeriod.tp1, nemaPhase], 0);
                        // Capacity is rounded half away from zero and then capped at
                        // HCM6th_MAX_CAPACITY. Any rounded value above the cap is shown as the
                        // cap.
                        capacity = (int)Math.Round(Convert.ToDouble(synSignal.mHCM6th.IntCapacityN[eTimePeriod.tp1, nemaPhase]), MidpointRounding.AwayFromZero);
                        if (capacity > CommonConstants.HCM6th_MAX_CAPACITY)
                        {
                            capacity = CommonConstants.HCM6th_MAX_CAPACITY;
                        }

                        // Right-turn groups for which unsignalized volume applies show a blank
                        // capacity. The same test blanks the lane-group capacity rows further
                        // down.
                        if (new[] { DirectionEnum.LN_RIGHT_TURN, DirectionEnum.LN_RIGHT_TURN_2 }.Contains(synLaneGroup.mLaneGroupDirection) && synLaneGroup.IsUnsigVolumeApplicable())
                        {
                            writer.FReportImage.AddRowString(string.Empty);
                        }
                        else
                        {
                            writer.FReportImage.AddRowInteger((int)capacity, 0);
                        }
                        writer.FReportImage.AddRowFloat((double)synSignal.mHCM6th.IntPortionOnGreenN[eTimePeriod.tp1, nemaPhase], 2);
                        // Every timer k from 0 to 8 and slot j from 1 to 3 is scanned for this
                        // phase. Each match adds one Sat Flow row, so one matching slot gives one
                        // value.
                        for (int k = 0; k <= 8; k++)
                        {
                            for (int j = 1; j <= 3; j++)
                            {
                                if (synSignal.mHCM6th.TimerPhaseAssign[eTimePeriod.tp1, k, j] == nemaPhase)
                                {
                                    writer.FReportImage.AddRowFloat((double)synSignal.mHCM6th.TimerMvmtSatFlow[eTimePeriod.tp1, k, j], 0);
                                }
                            }
                        }
                        // A second scan over the same slots writes the whole lane-group block from
                        // "Grp Volume" down to "LnGrp LOS" for the slot that carries this phase.
                        for (int k = 0; k <= 8; k++)
                        {
                            for (int j = 1; j <= 3; j++)
                            {
                                if (synSignal.mHCM6th.TimerPhaseAssign[eTimePeriod.tp1, k, j] == nemaPhase)
                                {
                                    writer.FReportImage.AddRowFloat((double)synSignal.mHCM6th.TimerGroupVolume[eTimePeriod.tp1, k, j], 0);
                                    writer.FReportImage.AddRowFloat((double)synSignal.mHCM6th.TimerGroupSatFlow[eTimePeriod.tp1, k, j], 0);
                                    writer.FReportImage.AddRowFloat((double)synSignal.mHCM6th.TimerQueServeTime[eTimePeriod.tp1, k, j], 1);
                                    writer.FReportImage.AddRowFloat((double)synSignal.mHCM6th.TimerQueClearTime[eTimePeriod.tp1, k, j], 1);
                                    // Prop In Lane depends on the slot. Slot 1 shows the timer's
                                    // left-turn portion in the inside lane, slot 3 shows the
                                    // right-turn portion in the outside lane, and slot 2 shows a
                                    // blank.
                                    switch (j)
                                    {
                                        case 1:
                                            writer.FReportImage.AddRowFloat((double)synSignal.mHCM6th.TimerPortionLeftsInsideLane[eTimePeriod.tp1, k], 2);
                                            break;
                                        case 3:
                                            writer.FReportImage.AddRowFloat((double)synSignal.mHCM6th.TimerPortionRightsOutsideLane[eTimePeriod.tp1, k], 2);
                                            break;
                                        default:
                                            writer.FReportImage.AddRowString(string.Empty);
                                            break;
                                    }
                                    // Unsignalized right turns get three blanks, for lane group
                                    // capacity, V/C ratio and available capacity, so the platoon
                                    // ratio still falls on its own row.
                                    if (new[] { DirectionEnum.LN_RIGHT_TURN, DirectionEnum.LN_RIGHT_TURN_2 }.Contains(synLaneGroup.mLaneGroupDirection) && synLaneGroup.IsUnsigVolumeApplicable())
                                    {
                                        writer.FReportImage.AddRowString(string.Empty);
                                        writer.FReportImage.AddRowString(string.Empty);
                                        writer.FReportImage.AddRowString(string.Empty);
                                    }
                                    else
                                    {
                                        writer.FReportImage.AddRowFloat((double)synSignal.mHCM6th.TimerGroupCapacity[eTimePeriod.tp1, k, j], 0);
                                        writer.FReportImage.AddRowFloat((double)synSignal.mHCM6th.TimerVolumeToCapacity(k, j), 2);
                                        writer.FReportImage.AddRowFloat((double)synSignal.mHCM6th.TimerGroupAvailCapacity[eTimePeriod.tp1, k, j], 0);
                                    }
                                    // The platoon ratio is looked up by the lane group's local
                                    // index in the project's HCM 6th node data, not by timer slot.
                                    localIndex = SignalHCM6thSupportParseData.GetCurrentLocalIndex(SynchroDesktopSession.ProjectModel.HCM6thSignalNodeData, synSignal, synLaneGroup);
                                    platoonRatio = synSignal.mHCM6th.GetMovementPlatoonRatio(localIndex);
                                    // Rounding is half up to two decimals. For example, 1.336
                                    // gives floor(0.5 + 133.6) = 134, which is shown as 1.34.
                                    writer.FReportImage.AddRowFloat((Math.Floor(0.5 + (platoonRatio * 100.0))) / 100.0, 2);
                                    writer.FReportImage.AddRowFloat((double)synSignal.mHCM6th.TimerGroupFilterFactor[eTimePeriod.tp1, k, j], 2);
                                    writer.FReportImage.AddRowFloat((double)synSignal.mHCM6th.TimerGroupUniformDelay[eTimePeriod.tp1, k, j], 1);
                                    writer.FReportImage.AddRowFloat((double)synSignal.mHCM6th.TimerGroupIncDelay[eTimePeriod.tp1, k, j], 1);
                                    writer.FReportImage.AddRowFloat((double)synSignal.mHCM6th.TimerGroupD3Delay[eTimePeriod.tp1, k, j], 1);
                                    // The back of queue is the uniform plus incremental queue,
                                    // scaled by the queue factor, plus the initial-queue term. For
                                    // example, (3.0 + 1.0) × 1.2 + 0.5 = 5.3 vehicles per lane.
                                    backOfQueue = ((synSignal.mHCM6th.TimerGroupUniformQueue[eTimePeriod.tp1, k, j] + synSignal.mHCM6th.TimerGroupIncQueue[eTimePeriod.tp1, k, j]) * synSignal.mHCM6th.TimerGroupQueFactor[eTimePeriod.tp1, k, j] + synSignal.mHCM6th.TimerGroupQ3Queue[eTimePeriod.tp1, k, j]);
                                    writer.FReportImage.AddRowFloat(backOfQueue, 1);
                                    // The unsignalized movement delay is shown only when it
                                    // applies to the group and the user chose to include it. In
                                    // every other case the row is left blank.
                                    if (synLaneGroup.IsUnsigVolumeApplicable() && synLaneGroup.laneGroupScenario.mHCM6thUnsigDelayChooseToInclude)
                                    {

                                        writer.FReportImage.AddRowFloat(synSignal.mHCM6th.IntUnsigDelayN[eTimePeriod.tp1, nemaPhase], 2);
                                    }
                                    else
                                    {
                                        writer.FReportImage.AddRowString(string.Empty);
                                    }
                                    // For unsignalized groups, the stored delay is kept ×100, so
                                    // 1250 is shown as 12.5 with its LOS taken from that delay.
                                    // When the delay is excluded, the row shows 0.0 and the LOS is
                                    // blank.
                                    if (synLaneGroup.IsUnsigVolumeApplicable())
                                    {
                                        if (synLaneGroup.laneGroupScenario.mHCM6thUnsigDelayChooseToInclude)
                                        {
                                            writer.FReportImage.AddRowFloat((synLaneGroup.laneGroupScenario.mHCM6thIntUnsigDelayN) / 100.0, 1);
                                            writer.FReportImage.AddRowString(synSignal.mHCM6th.LOSByDelay((synLaneGroup.laneGroupScenario.mHCM6thIntUnsigDelayN / 100.0f)));
                                        }
                                        else
                                        {
                                            writer.FReportImage.AddRowFloat(0.0, 1);
                                            writer.FReportImage.AddRowString(string.Empty);
                                        }
                                    }
                                    else
                                    {
                                        // For signalized groups, the LOS is "F" whenever V/C is
                                        // above 1.0, comes from the movement LOS when V/C is above
                                        // zero, and is blank when V/C is zero.
                                        writer.FReportImage.AddRowFloat((double)synSignal.mHCM6th.TimerControlDelay(k, j), 1);
                                        if (synSignal.mHCM6th.TimerVolumeToCapacity(k, j) > 1.0)
                                        {
                                            writer.FReportImage.AddRowString("F");
                                        }
                                        else {
                                            if (synSignal.mHCM6th.TimerVolumeToCapacity(k, j) > 0f)
                                            {
                                                writer.FReportImage.AddRowString(synSignal.mHCM6th.MovementLOS(mCoreId, direction));
                                            }
                                            else
                                            {
                                                writer.FReportImage.AddRowString(string.Empty);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // The approach volume, delay and LOS appear once per approach, in its
                        // prime-direction column, using the thru phase's totals. The LOS is blank
                        // when the approach volume is zero. Every other column adds three blanks.
                        if (nemaPhase == primeNemaPhase)
                        {
                            writer.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synSignal.mHCM6th.IntApproachVolume[eTimePeriod.tp1, thruNemaPhase]), MidpointRounding.AwayFromZero), 0);
                            approachDelay = synSignal.mHCM6th.IntApproachDelay[eTimePeriod.tp1, thruNemaPhase];
                            writer.FReportImage.AddRowFloat((double)approachDelay, 1);
                            if (synSignal.mHCM6th.IntApproachVolume[eTimePeriod.tp1, thruNemaPhase] == 0f)
                            {
                                writer.FReportImage.AddRowString(string.Empty);
                            }
                            else
                            {
                                writer.FReportImage.AddRowString(synSignal.mHCM6th.LOSByDelay(approachDelay));
                            }
                        }
                        else
                        {
                            writer.FReportImage.AddRowString(string.Empty);
                            writer.FReportImage.AddRowString(string.Empty);
                            writer.FReportImage.AddRowString(string.Empty);
                        }
                        // The cursor returns to the section's top row so that the next column
                        // starts beside the labels again.
                        writer.FReportImage.ToSectionTopRow();
                    }
                }
                writer.FReportImage.ToSectionBottomRow();
                // A new section holds the timer table below the lane-group table.
                writer.FReportImage.StartNewSection();

                writer.FReportImage.AddRowString("Timer - Assigned Phs");
                writer.FReportImage.AddRowString("Phs Duration (G+Y+Rc), s");
                writer.FReportImage.AddRowString("Change Period (Y+Rc), s");
                writer.FReportImage.AddRowString("Max Green Setting (Gmax), s");
                writer.FReportImage.AddRowString("Max Q Clear Time (g_c+I1), s");
                writer.FReportImage.AddRowString("Green Ext Time (p_c), s");
                writer.FReportImage.SetSectionBottom();
                writer.FReportImage.FinishFirstColumn();
                // One column is started for each phase from 1 to 8 and filled from timers whose
                // slot-0 assignment equals that phase. Slots 1 to 3 were used above. A phase that
                // no timer carries gives an empty column.
                for (int i = 1; i <= 8; i++)
                {
                    writer.FReportImage.ToSectionTopRow();
                    writer.FReportImage.StartColumn();
                    for (int j = 0; j <= 8; j++)
                    {
                        if (synSignal.mHCM6th.TimerPhaseAssign[eTimePeriod.tp1, j, 0] == i)
                        {
                            writer.FReportImage.AddRowInteger(synSignal.mHCM6th.TimerPhaseAssign[eTimePeriod.tp1, j, 0], 0);
                            writer.FReportImage.AddRowFloat((double)synSignal.mHCM6th.TimerDuration[eTimePeriod.tp1, j], 1);
                            // Change period and max green are written as numbers when the helper's
                            // check passes. Otherwise they are written as text prefixed "* ", the
                            // same marker that starts the clearance-time note below.
                            if (SynConstants.DoHCM6thIsCurrentPhaseInterGreenEqualToSumOfRedAndYellowTimes(j, synSignal.mHCM6th))
                            {

                                writer.FReportImage.AddRowFloat((double)synSignal.mHCM6th.TimerIntergreen[eTimePeriod.tp1, j], 1);
                                writer.FReportImage.AddRowFloat((double)synSignal.mHCM6th.TimerMaxGreen[eTimePeriod.tp1, j], 1);
                            }
                            else
                            {
                                writer.FReportImage.AddRowString("* " + synSignal.mHCM6th.TimerIntergreen[eTimePeriod.tp1, j].ToString("F1"));
                                writer.FReportImage.AddRowString("* " + synSignal.mHCM6th.TimerMaxGreen[eTimePeriod.tp1, j].ToString("F1"));
                            }
                            // Slot 0 of the queue clear time is used here, giving the timer's
                            // maximum queue clear time rather than a lane group's value.
                            writer.FReportImage.AddRowFloat((double)synSignal.mHCM6th.TimerQueClearTime[eTimePeriod.tp1, j, 0], 1);
                            writer.FReportImage.AddRowFloat((double)synSignal.mHCM6th.TimerGreenExtension[eTimePeriod.tp1, j], 1);
                        }
                    }
                }
                writer.FReportImage.ToSectionBottomRow();
                writer.FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
                writer.FReportImage.AddRowString("Intersection Summary");
                // The intersection delay is shown to one decimal, and the LOS on the next row is
                // taken from the same node delay.
                writer.FReportImage.AddRowString("HCM 6th Ctrl Delay, s/veh\t\t\t\u0006" + synSignal.mHCM6th.NodeDelay().ToString("F1"));
                writer.FReportImage.AddRowString("HCM 6th LOS\t\t\t\u0006" + synSignal.mHCM6th.LOSByDelay(synSignal.mHCM6th.NodeDelay()));
                string noteText = string.Empty;
                string noteTextRightTurn = string.Empty;
                // Approaches 1 to 9 are scanned. For each one present, its rightmost lane group is
                // checked, and only a right channel that is not signal-controlled is listed. The
                // movement goes into the included list or the excluded list, depending on the lane
                // group's include flag.
                for (int approachIndex = 1; approachIndex <= 9; approachIndex++)
                {
                    if (synSignal.mApproachs[approachIndex] != null)
                    {
                        synLaneGroup = (SynLaneGroup)synSignal.mApproachs[approachIndex].lngrps[(int)synSignal.mApproachs[approachIndex].FindRightestDirection()];
                        if (synSignal.mApproachs[approachIndex].LaneGroupIsRightChannel(synSignal.mApproachs[approachIndex].FindRightestDirection()) && synSignal.mApproachs[approachIndex].mRightChannelType != GrapHelpUnitUnit.RT_CHANNELIZED_SIGNAL)
                        {

                            if (synLaneGroup.laneGroupScenario.mHCM6thUnsigDelayChooseToInclude)
                            {
                                // Movements are joined with ", ", so two excluded right turns
                                // produce text such as "A, B" inside the brackets of the note.
                                if (noteTextRightTurn != string.Empty)
                                {
                                    noteTextRightTurn += ", ";
                                }
                                noteTextRightTurn += GrapHelpUnitUnit.MovementStr(synSignal.mApproachs[approachIndex].mApproachId, synLaneGroup.mLaneGroupDirection);
                            }
                            else
                            {
                                if (noteText != string.Empty)
                                {
                                    noteText += ", ";
                                }
                                noteText += GrapHelpUnitUnit.MovementStr(synSignal.mApproachs[approachIndex].mApproachId, synLaneGroup.mLaneGroupDirection);
                            }
                        }
                    }
                }

                // The Notes header appears only when the helper reports an applicable note or
                // either movement list is non-empty. Each note below is still added only under its
                // own condition.
                if (writer.DoAreAnyNotesApplicableToSignalHCM6thReport(synSignal)
                    || noteTextRightTurn != string.Empty
                    || noteText != string.Empty)
                {

                    writer.FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
                    writer.FReportImage.AddRowString("Notes");
                    if (synSignal.nodeScenario.mHCM6th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen)
                    {
                        writer.FReportImage.AddRowString("User approved pedestrian interval to be less than phase max green.");
                    }
                    if (synSignal.nodeScenario.mHCM6thTurningMovementVolumeAdjustmentsApprovedByUser)
                    {
                        writer.FReportImage.AddRowString("User approved volume balancing among the lanes for turning movement.");
                    }
                    if (synSignal.nodeScenario.mHCM6thPermittedProtectedFromSharedLaneConvertedToProtected)
                    {
                        writer.FReportImage.AddRowString("User approved coversion from 'Pt-Pm' to 'Perm' turn type from shared lane.");
                    }
                    // The U-turn note needs both a U-turn to exist at the signal and the user's
                    // approval to ignore it.
                    if (HCMSignalizedCommon.VerifyIfUTurnExists(synSignal) && synSignal.nodeScenario.mHCM6thUserApprovedIgnoreUTurns)
                    {
                        writer.FReportImage.AddRowString("User approved ignoring U-Turning movement.");
                    }
                    if (SynConstants.DoHCM6thIsClearanceTimesChanged(synSignal.mHCM6th))
                    {
                        writer.FReportImage.AddRowString("* HCM 6th computational engine requires equal clearance times for the phases crossing the barrier.");
                    }
                    if (synSignal.nodeScenario.mHCM6thUserApprovedOverlapModification)
                    {
                        writer.FReportImage.AddRowString("User approved changes to right turn type.");
                    }
                    // The shared left-right note is added once for each flagged approach, so it
                    // can appear more than once.
                    for (int approachIndex = 1; approachIndex <= 9; approachIndex++)
                    {
                        if (synSignal.mApproachs[approachIndex] != null && synSignal.mApproachs[approachIndex].approachScenario.mHCM6thFlagUserApprovedThruOnSharedLR)
                        {
                            writer.FReportImage.AddRowString("Shared L-R not supported by HCM Engine. Results calculated based on Contoso's interpretation of HCM 6th to continue analysis.");
                        }
                    }
                    if (noteTextRightTurn != string.Empty)
                    {
                        writer.FReportImage.AddRowString("Unsignalized Delay for [" + noteTextRightTurn + "] is included in calculations of the approach delay and intersection delay.");
                    }
                    if (noteText != string.Empty)
                    {
                        writer.FReportImage.AddRowString("Unsignalized Delay for [" + noteText + "] is excluded from calculations of the approach delay and intersection delay.");
                    }
                }
                // The image is bound to the signal and its time plan, with colour enabled only
                // when the report display is set to colour, and is then rendered to the print
                // context.
                writer.FReportImage.bDoColumnPic = true;
                writer.FReportImage.SetReportImageNode(synSignal, (SynTimePlan)synSignal.GetTimePlan(), writer.FReportInfo.Display == eReportDisplay.rptColor);
                writer.FReportImage.Render(writer.FPrintContext, writer.FReportInfo);
            }
        }
    }
}
