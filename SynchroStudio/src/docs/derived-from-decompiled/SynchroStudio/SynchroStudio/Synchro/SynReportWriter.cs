/*
 * Builds the Diamond Interchange Capacity Utilization report for one intersection and renders it
 * through the writer's report image and print context. It runs the ICU calculation first. It then
 * writes a first column of row labels, keeping only the rows enabled for the SIM_SynchroIcu
 * sub-report. Next it fills one value column per lane group that DoReportSetupColumns set up, and
 * it ends with a Timing Options section and an Interchange Summary section. Every section shares
 * the report image's row cursor, so each column must write or skip exactly one entry per enabled
 * label, in label order, or the values drift onto the wrong rows.
 */
using System;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.Reports;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Reports;
using SynchroStudioCore.Reports.Interfaces;
using SynchroStudioCore.Synchro;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudioCore.Synchro.Models;

namespace SynchroStudio.Synchro;

public partial class SynReportWriter : ISynReportWriter
{
    private sealed partial class ReportBuilder
    {
        /// <summary>
        /// The parameter is reassigned inside the column loop to each column's node, so the
        /// sections written after the loop read whichever node the last column belonged to.
        /// </summary>
        internal void DoICUDReport(CoreIntersection DoICUDReport_int)
        {
            // Volume2 holds the value printed on the Minimum Green row, not a volume.
            double Volume2 = 0.0;
            // Time holds the value printed on the Pedestrian Timing row.
            double Time = 0.0;
            // a and b receive the two share directions from GetShareDirections; 0 means no
            // neighbouring direction on that side.
            DirectionEnum a = (DirectionEnum)0;
            DirectionEnum b = (DirectionEnum)0;
            string text = string.Empty;
            SynPhase synPhase = null;
            int dataInt = 0;
            int num = 0;
            SynApproach synApproach = null;
            SynTimePlan synTimePlan = null;
            SynLaneGroup synLaneGroup = null;
            DirectionEnum direction = (DirectionEnum)0;
            // The calculation runs before the scope check, so it still happens when the check
            // below returns without writing anything.
            SynNodeSModel.PerformICUCalc(DoICUDReport_int);
            // For Scoped or Selection reports, the node is skipped when ICUDiamondI is below its
            // own mNodeId. For example, ICUDiamondI 3 with mNodeId 7 returns, while ICUDiamondI 7
            // with mNodeId 3 continues. Other scope types never skip here.
            if ((writer.FReportInfo.ScopeType == ReportScopeType.Scoped || writer.FReportInfo.ScopeType == ReportScopeType.Selection) && DoICUDReport_int.ICUDiamondI < DoICUDReport_int.mNodeId)
            {
                return;
            }
            // Clears the shared image so rows left over from an earlier report do not mix into
            // this one.
            writer.FReportImage.clear();
            writer.FPrintContext.SetTitle("Diamond Interchange Capacity Utilization");
            // The visible heading comes from SetTitle on the print context; the image title is set
            // to a single space.
            writer.FReportImage.title = " ";
            // The Movement label is unconditional because every column unconditionally writes a
            // MovementStr value as its first row.
            writer.FReportImage.AddRowString("Movement");
            if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_NodeId))
            {
                writer.FReportImage.AddRowString("Node");
            }
            writer.FReportImage.bDoColumnPic = true;
            // Captured before the Lanes label is added, so it records the row position where the
            // lane configuration row begins.
            writer.FReportImage.laneConfigRow = writer.FReportImage.UsedRows();
            if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_LaneConfig))
            {
                writer.FReportImage.AddRowString("Lanes");
            }
            if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_Volume1))
            {
                writer.FReportImage.AddRowString("Volume (vph)");
            }
            if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_PedVol))
            {
                writer.FReportImage.AddRowString("Pedestrians");
            }
            if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_PedButton))
            {
                writer.FReportImage.AddRowString("Ped Button");
            }
            if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_SigPed_Timings))
            {
                writer.FReportImage.AddRowString("Pedestrian Timing (s)");
            }
            if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_FreeRight))
            {
                writer.FReportImage.AddRowString("Free Right");
            }
            if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_IdealFlow))
            {
                writer.FReportImage.AddRowString("Ideal Flow");
            }
            if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_STORAGE_Space))
            {
                writer.FReportImage.AddRowString("Storage Space");
            }
            if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_SIG_LostTime))
            {
                writer.FReportImage.AddRowString("Lost Time (s)");
            }
            if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_SIG_phases_AllRed))
            {
                writer.FReportImage.AddRowString("Minimum Green (s)");
            }
            if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_SIG_RefCycle))
            {
                writer.FReportImage.AddRowString("Refr Cycle Length (s)");
            }
            if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_TravelTime))
            {
                // The travel time value goes into the label row itself, formatted to one decimal,
                // and each column writes a blank on this row.
                writer.FReportImage.AddRowString("Travel Time (s)\t\u0006" + GrapHelpUnitUnit.FormatFloatE(DoICUDReport_int.icuTravelTime, 1));
            }
            // The format applies to whichever row was added last, so when optional rows are turned
            // off the separator lands on the last enabled row above it.
            writer.FReportImage.AddCurRowFormat(TLineFormat.grbot);
            if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_Volume1_Combined))
            {
                writer.FReportImage.AddRowString("Volume Combined (vph)");
            }
            if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.VISSIM_LaneUtil))
            {
                writer.FReportImage.AddRowString("Lane Utilization Factor");
            }
            if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_SIG_TURNING_Factor))
            {
                writer.FReportImage.AddRowString("Turning Factor (vph)");
            }
            if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_SaturatedFlow))
            {
                writer.FReportImage.AddRowString("Saturated Flow (vph)");
            }
            if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_PED_INTF_TIME))
            {
                writer.FReportImage.AddRowString("Ped Intf Time (s)");
            }
            if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_PEDACTUATED_FREQ))
            {
                writer.FReportImage.AddRowString("Pedestrian Frequency (%)");
            }
            // Closes the second group of rows in the same way, on whichever of the preceding rows
            // was added last.
            writer.FReportImage.AddCurRowFormat(TLineFormat.grbot);
            if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_PROT_PHASE_REFTIME))
            {
                writer.FReportImage.AddRowString("Reference Time (s)");
            }
            if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_PROT_ADJUSTED_REF))
            {
                writer.FReportImage.AddRowString("Adj Reference Time (s)");
            }
            if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_PROT_PHASE_V90))
            {
                writer.FReportImage.AddRowString("Volume per cycle, 90th");
            }
            if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_NET_FLOW_OUT))
            {
                writer.FReportImage.AddRowString("Volume to Storage");
            }
            if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_SIG_TIMINGS))
            {
                writer.FReportImage.AddRowString("Isolated Timings (s)");
            }
            // Ends the label section and the first column; both must happen before the columns are
            // set up and filled.
            writer.FReportImage.SetSectionBottom();
            writer.FReportImage.FinishFirstColumn();
            // Columns are created with the ShowUnsharedLanesOnly option, and the loop below reads
            // the column count and the per-column approach, direction, node id and param arrays
            // after this call.
            writer.DoReportSetupColumns(SubReportType.SIM_SynchroIcu, new SetOf<TReportOptionsEnum>(TReportOptionsEnum.ShowUnsharedLanesOnly), DoICUDReport_int);
            synTimePlan = (SynTimePlan)(object)DoICUDReport_int.GetTimePlan();
            // The loop runs from 0 to mReportImageColNum minus 1; with zero columns nothing is
            // written and the parameter keeps its original node.
            for (int i = 0; i <= writer.FReportImage.mReportImageColNum - 1; i++)
            {
                writer.FReportImage.StartColumn();
                // Moves the cursor back to the first row so this column's values line up with the
                // labels from the top.
                writer.FReportImage.SetCurFirstRow();
                num = writer.FReportImage.mReportColumnAppId[i];
                direction = writer.FReportImage.mReportColumnDir[i];
                // Each column carries its own node id, so consecutive columns may come from
                // different nodes, and the time plan and lane group are re-read for each one.
                DoICUDReport_int = (CoreIntersection)(object)writer.FReportWriterNet.NetNode(writer.FReportImage.mReportColumnNodeId[i]);
                synTimePlan = (SynTimePlan)(object)DoICUDReport_int.GetTimePlan();
                synLaneGroup = (SynLaneGroup)(object)DoICUDReport_int.GetLG(num, direction)!;
                // Uses the protected phase id when it is positive and otherwise falls back to the
                // permitted phase. For example, protected 0 and permitted 6 gives 6.
                dataInt = synLaneGroup.PhaseId(SIM_ProtPermPhaseType.SIM_Prot);
                if (dataInt <= 0)
                {
                    dataInt = synLaneGroup.PhaseId(SIM_ProtPermPhaseType.SIM_Perm);
                }
                synApproach = synLaneGroup.SLaneGroupSApproach();
                synPhase = null;
                // A phase object is looked up only on a CoreSignal with a positive phase id.
                // Otherwise synPhase stays null, and the pedestrian timing and minimum green rows
                // use their defaults.
                if (DoICUDReport_int is CoreSignal && dataInt > 0)
                {
                    synPhase = (SynPhase)(object)synTimePlan.GetCPhaseObject(dataInt)!;
                }
                writer.FReportImage.AddRowString(GrapHelpUnitUnit.MovementStr(num, direction));
                if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_NodeId))
                {
                    // The Node row prints the column's param value, not the entry in
                    // mReportColumnNodeId.
                    writer.FReportImage.AddRowInteger(writer.FReportImage.mReportColumnParam[i]);
                }
                // Builds the lane text from the lane count and marks sharing with neighbouring
                // groups. For example, 2 lanes shared on both sides becomes "<2>", and shared only
                // on the a side becomes "2>".
                text = GrapHelpUnitUnit.dStr((int)synLaneGroup.mLaneGroupLanesNumber);
                synLaneGroup.SLaneGroupSApproach()!.GetShareDirections(direction, ref a, ref b);
                if (b != 0 && ((CoreApproach)synApproach).lngrps[(int)b].mIsSharedBySettings)
                {
                    text = "<" + text;
                }
                if (a != 0 && ((CoreApproach)synApproach).lngrps[(int)a].mIsSharedBySettings)
                {
                    text += ">";
                }
                if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_LaneConfig))
                {
                    writer.FReportImage.AddRowString(text);
                }
                if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_Volume1))
                {
                    writer.FReportImage.AddRowFloat(synLaneGroup.ICUVolAdjusted);
                }
                if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_PedVol))
                {
                    // The pedestrian count is shown only for non-through directions with a
                    // positive conflicting pedestrian volume, truncated to an integer. Otherwise a
                    // blank keeps the row aligned.
                    if (direction != DirectionEnum.T && synLaneGroup.laneGroupScenario!.mLaneGroupConflictPeds > 0)
                    {
                        writer.FReportImage.AddRowInteger((int)synLaneGroup.laneGroupScenario!.mLaneGroupConflictPeds);
                    }
                    else
                    {
                        writer.FReportImage.AddRowString(string.Empty);
                    }
                }
                // The pedestrian button and timing rows get values only on the approach's prime
                // direction and only when ICUPedFreq is positive; every other case writes blanks
                // for the enabled rows.
                if (direction == synApproach.FindPrimeDirection() && synApproach.ICUPedFreq > 0.0)
                {
                    if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_PedButton))
                    {
                        if (synApproach.ICUPedButton)
                        {
                            writer.FReportImage.AddRowString("Yes");
                        }
                        else
                        {
                            writer.FReportImage.AddRowString("No");
                        }
                    }
                    if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_SigPed_Timings))
                    {
                        // Defaults to 16.0 and is replaced by walk plus flash don't walk divided
                        // by 10 when the phase is a pedestrian phase. For example, 70 and 110 give
                        // 18.0.
                        Time = 16.0;
                        if (synPhase != null && synPhase.mIsPedestrianPhase)
                        {
                            Time = ((synPhase.mWalkTime + synPhase.mFlashDontWalkTime) / 10.0);
                        }
                        writer.FReportImage.AddRowFloat(Time, 1);
                    }
                }
                else
                {
                    if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_PedButton))
                    {
                        writer.FReportImage.AddRowString(string.Empty);
                    }
                    if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_SigPed_Timings))
                    {
                        writer.FReportImage.AddRowString(string.Empty);
                    }
                }
                if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_FreeRight))
                {
                    // Yes or No is written only for directions whose enum value is 5 or more;
                    // lower values get a blank.
                    if ((byte)direction >= 5)
                    {
                        if (synLaneGroup.IsFree())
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
                }
                if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_IdealFlow))
                {
                    // The ideal saturation flow is truncated to an integer for display.
                    writer.FReportImage.AddRowInteger((int)synLaneGroup.laneGroupScenario!.mIdealSatFlow);
                }
                if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_STORAGE_Space))
                {
                    // Storage space is shown only for the approach in ICUDiamondD[0]: left turns
                    // get icuStoreLt, through gets icuStoreTh, and all other columns get a blank.
                    if (num == DoICUDReport_int.ICUDiamondD[0] && direction == DirectionEnum.L)
                    {
                        writer.FReportImage.AddRowFloat(DoICUDReport_int.icuStoreLt, 1);
                    }
                    else if (num == DoICUDReport_int.ICUDiamondD[0] && direction == DirectionEnum.T)
                    {
                        writer.FReportImage.AddRowFloat(DoICUDReport_int.icuStoreTh, 1);
                    }
                    else
                    {
                        writer.FReportImage.AddRowString(string.Empty);
                    }
                }
                if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_SIG_LostTime))
                {
                    // Prints the lane group's GetLostTime10 value through AddRowInteger with an
                    // argument of 1.
                    writer.FReportImage.AddRowInteger(synLaneGroup.GetLostTime10(), 1);
                }
                // Minimum green never shows below 4.0. With a phase it is the larger of 4.0 and
                // mPhaseMinGreen divided by 10, so 30 gives 4.0 and 70 gives 7.0.
                Volume2 = 4.0;
                if (synPhase != null)
                {
                    Volume2 = GrapHelpUnitUnit.MaxD(4.0, synPhase.mPhaseMinGreen / 10.0);
                }
                if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_SIG_phases_AllRed))
                {
                    writer.FReportImage.AddRowFloat(Volume2, 1);
                }
                if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_SIG_RefCycle))
                {
                    // The reference cycle comes from the network, so every column shows the same
                    // value.
                    writer.FReportImage.AddRowFloat(writer.FReportWriterNet.refCycle);
                }
                if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_TravelTime))
                {
                    // Blank because the travel time value was already printed in the label row.
                    writer.FReportImage.AddRowString(string.Empty);
                }
                if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_Volume1_Combined))
                {
                    writer.FReportImage.AddRowFloat(synLaneGroup.ICUVolCombined);
                }
                if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.VISSIM_LaneUtil))
                {
                    // The lane utilization and turning factors are printed with two decimals.
                    writer.FReportImage.AddRowFloat(synLaneGroup.ICULaneUtFact, 2);
                }
                if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_SIG_TURNING_Factor))
                {
                    writer.FReportImage.AddRowFloat(synLaneGroup.ICUTurnFactor, 2);
                }
                if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_SaturatedFlow))
                {
                    writer.FReportImage.AddRowFloat(synLaneGroup.ICUSatFlow);
                }
                if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_PED_INTF_TIME))
                {
                    writer.FReportImage.AddRowFloat(synLaneGroup.ICUPedIntf, 1);
                }
                if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_PEDACTUATED_FREQ))
                {
                    // Unlike the pedestrian button row, the frequency appears on the prime
                    // direction even when ICUPedFreq is zero, and other directions get a blank.
                    if (direction == synApproach.FindPrimeDirection())
                    {
                        writer.FReportImage.AddRowFloat(synApproach.ICUPedFreq, 2);
                    }
                    else
                    {
                        writer.FReportImage.AddRowString(string.Empty);
                    }
                }
                if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_PROT_PHASE_REFTIME))
                {
                    // Both reference times are written through AddRowFloatErr with one decimal.
                    writer.FReportImage.AddRowFloatErr(synLaneGroup.ICUProtRefTime, 1);
                }
                if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_PROT_ADJUSTED_REF))
                {
                    writer.FReportImage.AddRowFloatErr(synLaneGroup.ICUProtAdjRef, 1);
                }
                // The 90th-percentile volume and volume-to-storage rows are filled for three
                // movements only. The ICUDiamondD[0] through movement gets icuVStoreTh, the
                // ICUDiamondD[0] left gets icuVStoreLt, and the ICUDiamondD[3] left gets
                // icuVStoreOff. The through case is tested first.
                if (num == DoICUDReport_int.ICUDiamondD[0] && direction == DirectionEnum.T)
                {
                    if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_PROT_PHASE_V90))
                    {
                        writer.FReportImage.AddRowFloatErr(synLaneGroup.ICUV90, 1);
                    }
                    if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_NET_FLOW_OUT))
                    {
                        writer.FReportImage.AddRowFloatErr(DoICUDReport_int.icuVStoreTh, 1);
                    }
                }
                else if (num == DoICUDReport_int.ICUDiamondD[0] && direction == DirectionEnum.L)
                {
                    if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_PROT_PHASE_V90))
                    {
                        writer.FReportImage.AddRowFloatErr(synLaneGroup.ICUV90, 1);
                    }
                    if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_NET_FLOW_OUT))
                    {
                        writer.FReportImage.AddRowFloatErr(DoICUDReport_int.icuVStoreLt, 1);
                    }
                }
                else if (num == DoICUDReport_int.ICUDiamondD[3] && direction == DirectionEnum.L)
                {
                    if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_PROT_PHASE_V90))
                    {
                        writer.FReportImage.AddRowFloatErr(synLaneGroup.ICUV90, 1);
                    }
                    if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_NET_FLOW_OUT))
                    {
                        writer.FReportImage.AddRowFloatErr(DoICUDReport_int.icuVStoreOff, 1);
                    }
                }
                else
                {
                    // For every other movement, each enabled row is skipped rather than written,
                    // which keeps the Isolated Timings row aligned.
                    if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_PROT_PHASE_V90))
                    {
                        writer.FReportImage.SkipRows(1);
                    }
                    if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_NET_FLOW_OUT))
                    {
                        writer.FReportImage.SkipRows(1);
                    }
                }
                if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_SIG_TIMINGS))
                {
                    // The isolated timing is printed once per node, in the first column and
                    // wherever the node id changes from the previous column. For example, node ids
                    // 3,3,7,7 print in columns 0 and 2 and skip columns 1 and 3.
                    if (i <= 0 || writer.FReportImage.mReportColumnNodeId[i - 1] != writer.FReportImage.mReportColumnNodeId[i])
                    {
                        writer.FReportImage.AddRowFloatErr(DoICUDReport_int.ICUDIso, 1);
                    }
                    else
                    {
                        writer.FReportImage.SkipRows(1);
                    }
                }
            }
            // From here on, DoICUDReport_int is the last column's node when any columns were
            // written.
            writer.FReportImage.StartNewSection();
            writer.FReportImage.AddRowString("Timing Options");
            if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_DIAMOND_LEADING_TIME))
            {
                // The leading value goes into the row string itself, formatted to one decimal.
                writer.FReportImage.AddRowString("Leading Option (s)\u0006\u0006\u0006" + GrapHelpUnitUnit.FormatFloatE(DoICUDReport_int.ICUDLeading, 1));
            }
            if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_DIAMOND_LAG_TIME))
            {
                // Shows OK followed by the lagging value when lagging is allowed, otherwise NA.
                if (DoICUDReport_int.ICUDLaggingAllowed)
                {
                    writer.FReportImage.AddRowString("Lagging Option (s)\u0006\u0006OK\u0006" + GrapHelpUnitUnit.FormatFloatE(DoICUDReport_int.ICUDLagging, 1));
                }
                else
                {
                    writer.FReportImage.AddRowString("Lagging Option (s)\u0006\u0006NA");
                }
            }
            if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_LEAD_LAG_TIME))
            {
                // Same pattern for lead-lag: OK with a value when ICUDLeadLagAllowed is set,
                // otherwise NA.
                if (DoICUDReport_int.ICUDLeadLagAllowed)
                {
                    writer.FReportImage.AddRowString("Lead-Lag Option (s)\u0006\u0006OK\u0006" + GrapHelpUnitUnit.FormatFloatE(DoICUDReport_int.ICUDLagging, 1));
                }
                else
                {
                    writer.FReportImage.AddRowString("Lead-Lag Option (s)\u0006\u0006NA");
                }
            }
            // Draws the section edge on the last Timing Options row that was added, or on the
            // heading when every option row is disabled.
            writer.FReportImage.AddCurRowFormat(TLineFormat.grbotedge);
            writer.FReportImage.StartNewSection();
            writer.FReportImage.AddRowString("Interchange Summary");
            // The summary row is built from two optional parts and added only when at least one is
            // enabled.
            string text2 = string.Empty;
            if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_SIG_PLAN_OPTIMIZED_INT_ICU))
            {
                // ICUTotal is shown as a percentage with one decimal, so 0.853 becomes "85.3%".
                text2 = "Intersection Capacity Utilization \t\u0006\u0006\u0006" + GrapHelpUnitUnit.FormatFloatE(DoICUDReport_int.ICUTotal * 100.0, 1) + "%";
            }
            if (writer.FReportInfo.IncludedReports[ReportType.Synchro][SubReportType.SIM_SynchroIcu].ReportRows.Contains(ReportRowType.SIM_SIG_PLAN_OPTIMIZED_INT_LOS))
            {
                // The level of service is derived from the same ICUTotal and appended after a tab,
                // so it still works when the percentage part is empty.
                text2 = text2 + "\tICU Level of Service \u0006\u0006\u0006\u0006\u0006" + SynNodeSModel.ICULos(DoICUDReport_int.ICUTotal);
            }
            if (text2 != string.Empty)
            {
                writer.FReportImage.AddRowString(text2);
            }
            // Applies to the summary row when one was added, otherwise to the Interchange Summary
            // heading.
            writer.FReportImage.AddCurRowFormat(TLineFormat.gray);
            // This note is written whatever rows are enabled.
            writer.FReportImage.AddRowString("Reference Times and Phasing Options do not represent an optimized timing plan.");
            writer.FPrintContext.StdTabs(false);
            // Binds the node and its time plan to the image and passes true only when the display
            // mode is Preview.
            writer.FReportImage.SetReportImageNode(DoICUDReport_int, (SynTimePlan)DoICUDReport_int.GetTimePlan(), writer.FReportInfo.Display == eReportDisplay.Preview);
            // Rendering comes last, after all three sections and the node binding are in place.
            writer.FReportImage.Render(writer.FPrintContext, writer.FReportInfo);
        }
    }
}
