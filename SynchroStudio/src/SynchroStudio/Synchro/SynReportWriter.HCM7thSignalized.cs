/*
 * Produces the HCM 7th signalized intersection summary text report for one node. The HCM 7th
 * computation runs first; if it returns a message, that message is rendered alone, and otherwise a
 * full table is built in the shared report image and rendered. The table is built column by
 * column: a first column of row labels filtered by the report's included row types, then one
 * column per movement filled from the signal's HCM 7th result arrays, then a timer section with
 * one column per phase, then summary and notes lines. Labels and values are gated by the same
 * row-type checks in the same order, and a value that does not apply is written as an empty string
 * so later values stay beside their labels.
 */
using System;
using System.Linq;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudio.Synchro.Models;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.HCM;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioCore.Synchro.DataModels.TIA;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;


namespace SynchroStudio.Synchro
{
	/// <summary>
	/// This class writes all of the Text Reports for Synchro.
	/// </summary>
	public partial class SynReportWriter : ISynReportWriter
	{
        private sealed partial class ak
        {
            /// <summary>
            /// Writes the report for oNode into synReportWriter.FReportImage and renders it through
            /// FPrintContext; nothing is returned. Only SynSignal nodes get output, and every
            /// mHCM7th value read below comes from the PerformHCM7thComputation call near the top,
            /// so that call must stay ahead of all reads.
            /// </summary>
            internal void aaq(CoreIntersection oNode)
            {
                // Holds the computation's result message; an empty string means the computation
                // succeeded and the full table is built.
                string input = string.Empty;
                int num = default(int);
                // dir is the current column's movement direction, dir2 and dir3 receive the share
                // directions for dir, and dir4 is the approach's prime direction.
                DirectionEnum dir = (DirectionEnum)0;
                DirectionEnum dir2 = (DirectionEnum)0;
                DirectionEnum dir3 = (DirectionEnum)0;
                DirectionEnum dir4 = (DirectionEnum)0;
                // num3 is the queue-length percentile shown in a label, num4 the movement column
                // count, and num5 the NEMA number of the current column's movement.
                int num3 = default(int);
                int num4 = default(int);
                int num5 = default(int);
                SynApproach synApproach;
                string input2 = string.Empty;
                // num6 carries the approach delay so the same value feeds both the delay row and
                // the approach LOS lookup.
                float num6 = default(float);
                int num7 = default(int);
                int num8 = default(int);
                SynSignal synSignal;
                SynLaneGroup synLaneGroup;
                // num10 is the movement platoon ratio and num11 the back-of-queue length computed
                // per matching timer slot.
                double num10 = default(double);
                double num11 = default(double);
                int num12 = default(int);
                int num13 = default(int);
                // num15 is the lane group capacity after rounding and capping at
                // HCM7th_MAX_CAPACITY.
                long num15 = default(long);
                // objA and objB collect comma-separated movement names for the included and
                // excluded unsignalized-delay notes.
                string objA = string.Empty;
                string objB = string.Empty;
                int num16 = default(int);
                // The image is cleared before the type check, so a node that is not a signal
                // leaves an empty image and nothing is rendered for it.
                synReportWriter.FReportImage.clear();
                // Non-signal nodes return here, before any title is set or computation is run.
                if (!(oNode is SynSignal))
                {
                    return;
                }
                // The secondary title is the intersection name taken from oCNode; it is set before
                // branching so both the table and the error branch carry it.
                synReportWriter.FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));
                synSignal = (SynSignal)(object)oNode;
                // Runs the HCM 7th computation on the signal, passed by ref. An empty return means
                // success; any other text is printed by the else branch instead of the table. All
                // mHCM7th arrays, Timer arrays and node delay read below are the results of this
                // run.
                input = HCMSignalizedComputation.PerformHCM7thComputation(ref synSignal, true);
                // The double negative makes this branch run only when input is empty, that is,
                // when the computation produced no message.
                if (!(input != string.Empty))
                {
                    // CalcHCMDelay runs before any value is read so the signal's delay results are
                    // current for this report.
                    synSignal.CalcHCMDelay();
                    // The table branch uses a single space as image title, while the error branch
                    // uses an empty string.
                    synReportWriter.FReportImage.title = " ";
                    synReportWriter.FPrintContext.SetTitle("HCM 7th Signalized Intersection Summary");
                    // The Movement row has no inclusion check, matching the MovementStr value each
                    // filled movement column writes first.
                    synReportWriter.FReportImage.AddRowString("Movement");
                    // Enables the column picture for the image; the flag is set again just before
                    // rendering.
                    synReportWriter.FReportImage.bDoColumnPic = true;
                    // Captures the row count just before the lane-configuration label is added,
                    // marking where that row sits in the first column.
                    synReportWriter.FReportImage.laneConfigRow = synReportWriter.FReportImage.UsedRows();
                    // Each label below is gated by the same IncludedReports lookup under
                    // HCM2000Outputs and Arterials that gates its value in the column loop.
                    // Adding, removing or reordering a label without doing the same to its value
                    // shifts every later value onto the wrong label.
                    if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.LaneConfigurations))
                    {
                        synReportWriter.FReportImage.AddRowString("Lane Configurations");
                    }
                    if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.CurrentVolume))
                    {
                        synReportWriter.FReportImage.AddRowString("Traffic Volume (veh/h)");
                    }
                    if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.FutureVolume))
                    {
                        synReportWriter.FReportImage.AddRowString("Future Volume (veh/h)");
                    }
                    if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalHcmInitialQ))
                    {
                        synReportWriter.FReportImage.AddRowString("Initial Q (Qb), veh");
                    }
                    // The CAV proportion chooses which adjustment rows exist: zero or less gives
                    // the single lane-width row, anything above zero gives up to three CAV rows.
                    // The value loop repeats this test so labels and values agree.
                    if (((CoreNetwork)synReportWriter.FReportWriterNet).mCAVProportion <= 0)
                    {
                        if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalHcmLaneWidthAdjustmentFactor))
                        {
                            synReportWriter.FReportImage.AddRowString("Lane Width Adj.");
                        }
                    }
                    else
                    {
                        if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalCAVBaseSatFlow))
                        {
                            // The label embeds the network CAV proportion, so a proportion of 25
                            // gives "CAV(25%) Base Sat Fl (vphpl)".
                            synReportWriter.FReportImage.AddRowString(string.Format("CAV({0}%) Base Sat Fl (vphpl)", ((CoreNetwork)synReportWriter.FReportWriterNet).mCAVProportion));
                        }
                        if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalCAVProtectedAdjFac))
                        {
                            synReportWriter.FReportImage.AddRowString(string.Format("CAV({0}%) Prot LT Lane Adj.", ((CoreNetwork)synReportWriter.FReportWriterNet).mCAVProportion));
                        }
                        if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalCAVPermittedAdjFac))
                        {
                            synReportWriter.FReportImage.AddRowString(string.Format("CAV({0}%) Perm LT Lane Adj.", ((CoreNetwork)synReportWriter.FReportWriterNet).mCAVProportion));
                        }
                    }
                    // This label is listed whenever the row is included, but the value loop writes
                    // a blank under it for NEMA numbers 2, 4, 6 and 8.
                    if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalPedBikeAdj))
                    {
                        synReportWriter.FReportImage.AddRowString("Ped-Bike Adj(A_pbT)");
                    }
                    if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalParkingBesAdj))
                    {
                        synReportWriter.FReportImage.AddRowString("Parking Bus, Adj");
                    }
                    // Work-zone values appear only under the approach's prime-direction movement;
                    // other columns get a blank in this row.
                    if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalWorkZoneOnApproach))
                    {
                        synReportWriter.FReportImage.AddRowString("Work Zone On Approach");
                    }
                    // The adjusted saturation flow and flow rate come from per-NEMA arrays indexed
                    // by the column's NEMA number.
                    if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalHCMAdjSatFlow))
                    {
                        synReportWriter.FReportImage.AddRowString("Adj Sat Flow, veh/h/ln");
                    }
                    if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalHCMAdjFlowRate))
                    {
                        synReportWriter.FReportImage.AddRowString("Adj Flow Rate, veh/h");
                    }
                    if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.PeakHourFactor))
                    {
                        synReportWriter.FReportImage.AddRowString("Peak Hour Factor");
                    }

                    if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(
                        ReportRowType.TruckPercent))
                    {
                        synReportWriter.FReportImage.AddRowString("Percent Heavy Veh, %");
                    }
                    // Capacity values are rounded and capped before printing, and U-turn or R2
                    // groups with applicable unsignalized volume show a blank.
                    if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalCapacity))
                    {
                        synReportWriter.FReportImage.AddRowString("Cap, veh/h");
                    }
                    if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalHCMArrivalOnGreen))
                    {
                        synReportWriter.FReportImage.AddRowString("Arrive On Green");
                    }
                    // The number of values written under this label depends on how many timer
                    // slots carry the column's NEMA number; each matching slot writes one value.
                    if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.ApprGrpSaturationFlow))
                    {
                        synReportWriter.FReportImage.AddRowString("Sat Flow, veh/h");
                    }
                    // Bold format is applied here, between the movement-level rows above and the
                    // lane-group rows that follow.
                    synReportWriter.FReportImage.AddCurRowFormat(TLineFormat.Bold);
                    // The labels from Grp Volume down to LnGrp LOS are filled, in this same order,
                    // by the timer-slot loop in the value section.
                    if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.LaneGroupVolume))
                    {
                        synReportWriter.FReportImage.AddRowString("Grp Volume(v), veh/h");
                    }
                    if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalHCMGroupSaturationFlow))
                    {
                        synReportWriter.FReportImage.AddRowString("Grp Sat Flow(s),veh/h/ln");
                    }
                    if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalHCMQServeTime))
                    {
                        synReportWriter.FReportImage.AddRowString("Q Serve(g_s), s");
                    }
                    if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalHCMCycleQueClear))
                    {
                        synReportWriter.FReportImage.AddRowString("Cycle Q Clear(g_c), s");
                    }
                    if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalHCMPropLane))
                    {
                        synReportWriter.FReportImage.AddRowString("Prop In Lane");
                    }
                    if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalHCMGroupCapacity))
                    {
                        synReportWriter.FReportImage.AddRowString("Lane Grp Cap(c), veh/h");
                    }
                    if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalHCMV2CRatio))
                    {
                        synReportWriter.FReportImage.AddRowString("V/C Ratio(X)");
                    }
                    if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalHCMAvailCapacity))
                    {
                        synReportWriter.FReportImage.AddRowString("Avail Cap(c_a), veh/h");
                    }
                    if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalPlatoonRatio))
                    {
                        synReportWriter.FReportImage.AddRowString("HCM Platoon Ratio");
                    }
                    if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalHCMUpStreamFilter))
                    {
                        synReportWriter.FReportImage.AddRowString("Upstream Filter(I)");
                    }
                    if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalHCMUniformDelay))
                    {
                        synReportWriter.FReportImage.AddRowString("Uniform Delay (d), s/veh");
                    }
                    if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalHCMIncrementDelay))
                    {
                        synReportWriter.FReportImage.AddRowString("Incr Delay (d2), s/veh");
                    }
                    if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalHCMInitialQueueDelay))
                    {
                        synReportWriter.FReportImage.AddRowString("Initial Q Delay(d3), s/veh");
                    }
                    // The percentile is read whether or not its row is included; with 95 the label
                    // reads "%ile BackOfQ(95%),veh/ln".
                    num3 = ((CoreNetwork)(SynNetwork)((CoreNode)synSignal).GetNodeNet()).GetQueueLengthPercentile();
                    if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalHCMQueueLengthDelay))
                    {
                        synReportWriter.FReportImage.AddRowString("%ile BackOfQ(" + Convert.ToString(num3) + "%),veh/ln");
                    }
                    // Filled only for movements with applicable unsignalized volume that the user
                    // chose to include; other columns get a blank.
                    if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalUnsignalizedMovementDelay))
                    {
                        synReportWriter.FReportImage.AddRowString("Unsig. Movement Delay, s/veh");
                    }
                    if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.LnGrpDelay))
                    {
                        synReportWriter.FReportImage.AddRowString("LnGrp Delay(d), s/veh");
                    }
                    if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.LnGrpLOS))
                    {
                        synReportWriter.FReportImage.AddRowString("LnGrp LOS");
                    }
                    // Bold format is applied again, separating the lane-group block from the
                    // approach totals.
                    synReportWriter.FReportImage.AddCurRowFormat(TLineFormat.Bold);
                    // Approach totals are written only in the column of the approach's prime
                    // movement; the other columns of that approach get blanks.
                    if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.ApprVolume))
                    {
                        synReportWriter.FReportImage.AddRowString("Approach Vol, veh/h");
                    }
                    if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.ApprDelay))
                    {
                        synReportWriter.FReportImage.AddRowString("Approach Delay, s/veh");
                    }
                    if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.ApprLOS))
                    {
                        synReportWriter.FReportImage.AddRowString("Approach LOS");
                    }
                    // Marks the end of the label section and closes the first column, so the
                    // movement columns start back at this section's first row.
                    synReportWriter.FReportImage.SetSectionBottom();
                    synReportWriter.FReportImage.FinishFirstColumn();
                    // With roHCMColumns the column setup lays out the HCM movement columns for
                    // this signal. The loop below reads the column count and each column's
                    // approach id and direction from the report image after this call.
                    SetOf<TReportOptionsEnum> reportOptions = new SetOf<TReportOptionsEnum>();
                    reportOptions.Add(TReportOptionsEnum.roHCMColumns);
                    synReportWriter.DoReportSetupColumns(SubReportType.Arterials, reportOptions, synSignal);
                    num4 = synReportWriter.FReportImage.mReportImageColNum;
                    // Footnotes start as an empty set for this report.
                    synReportWriter.FFootNotes = new SetOf<TFootNotesEnum>();
                    // The project-wide override flag is cleared before any column is filled.
                    SynchroDesktopSession.ProjectModel.IsAnyReportValueOverridden = false;
                    // Walks columns 0 to num4 - 1; with zero columns the section holds only the
                    // labels.
                    for (int num17 = 0; num17 <= num4 - 1; num17++)
                    {
                        // Each column starts at the first row of the section so its values line up
                        // with the labels.
                        synReportWriter.FReportImage.StartColumn();
                        synReportWriter.FReportImage.SetCurFirstRow();
                        // The approach id and direction stored for this column identify its lane
                        // group.
                        num = synReportWriter.FReportImage.mReportColumnAppId[num17];
                        dir = synReportWriter.FReportImage.mReportColumnDir[num17];
                        synLaneGroup = (SynLaneGroup)(object)((CoreNode)synSignal).GetLG(num, dir);
                        // A column with no lane group is started but left empty and skips the
                        // ToSectionTopRow call at the end of the loop body.
                        if ((CoreLaneGroup)(object)synLaneGroup == null)
                        {
                            continue;
                        }
                        // The first value is the movement name, matching the unconditional
                        // Movement label.
                        synReportWriter.FReportImage.AddRowString(GrapHelpUnitUnit.MovementStr(num, dir));
                        synApproach = synLaneGroup.SLaneGroupSApproach();
                        // Lane configuration starts as the lane count formatted by dStr.
                        input2 = GrapHelpUnitUnit.dStr(synLaneGroup.mLaneGroupLanesNumber);
                        ((CoreApproach)synLaneGroup.SLaneGroupSApproach()).GetShareDirections(dir, ref dir2, ref dir3);
                        // GetShareDirections fills dir2 and dir3 for dir, where zero means no
                        // share direction. A "<" prefix is added when the dir3 group is shared by
                        // settings and a ">" suffix when the dir2 group is, so two lanes shared
                        // both ways print "<2>".
                        if ((byte)dir3 != 0 && ((CoreApproach)synApproach).lngrps[(int)dir3].mIsSharedBySettings)
                        {
                            input2 = "<" + input2;
                        }
                        if ((byte)dir2 != 0 && ((CoreApproach)synApproach).lngrps[(int)dir2].mIsSharedBySettings)
                        {
                            input2 += ">";
                        }
                        if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.LaneConfigurations))
                        {
                            synReportWriter.FReportImage.AddRowString(input2);
                        }
                        if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.CurrentVolume))
                        {
                            // The current volume is cast to an integer with zero decimals.
                            synReportWriter.FReportImage.AddRowInteger((int)synLaneGroup.laneGroupScenario.mLaneGroupVolume, 0);
                        }
                        if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.FutureVolume))
                        {
                            // The future volume comes from the TIA integration helper for this
                            // lane group.
                            synReportWriter.FReportImage.AddRowInteger(SynTIAIntegrationDMUnit.GetFutureVolume(synLaneGroup), 0);
                        }

                        // num5 is the NEMA number of this movement. When it is 0, the column stops
                        // after the volume rows: no later value is written and ToSectionTopRow is
                        // not called for it.
                        num5 = synSignal.mHCM7th.ApproachMovementToNema(num, dir);
                        if (num5 != 0)
                        {
                            // dir4 is the approach's prime direction and num7 its NEMA number,
                            // used to pick the one column that carries approach totals. num8 is
                            // the NEMA index for the approach as a whole and indexes the approach
                            // volume and delay arrays.
                            dir4 = synApproach.FindPrimeDirection();
                            num7 = synSignal.mHCM7th.ApproachMovementToNema(num, dir4);
                            num8 = synSignal.mHCM7th.ApproachMovementToNema(num, DirectionEnum.D_Appr);
                            if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalHcmInitialQ))
                            {
                                // Initial queue is rounded half away from zero, so 2.5 prints 3
                                // and 2.4 prints 2.
                                synReportWriter.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synSignal.mHCM7th.IntInitialQueN[1, num5]), MidpointRounding.AwayFromZero), 0);
                            }
                            // Uses the same CAV test as the labels, so the rows written here match
                            // the labels chosen above.
                            if (((CoreNetwork)synReportWriter.FReportWriterNet).mCAVProportion <= 0f)
                            {
                                if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalHcmLaneWidthAdjustmentFactor))
                                {
                                    synReportWriter.FReportImage.AddRowFloat((double)synSignal.mHCM7th.parameters.LaneWidthAdjFac[1, num5], 2);
                                }
                            }
                            else
                            {
                                if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalCAVBaseSatFlow))
                                {
                                    // The CAV base saturation flow is shown only for groups that
                                    // are neither protected nor permitted left turns; left-turn
                                    // groups get a blank to hold the slot.
                                    if (!HCM7th_SignalSupportTrafficCharacteristics.IsProtectedLeftTurn(synLaneGroup) && !HCM7th_SignalSupportTrafficCharacteristics.IsPermittedLeftTurn(synLaneGroup))
                                    {
                                        synReportWriter.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synSignal.mHCM7th.parameters.CAVBaseSatFlow[1, num5]), MidpointRounding.AwayFromZero), 0);
                                    }
                                    else
                                    {
                                        synReportWriter.FReportImage.AddRowString(string.Empty);
                                    }
                                }
                                if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalCAVProtectedAdjFac))
                                {
                                    // The protected factor appears only for protected left turns
                                    // that are not also permitted; every other group gets a blank.
                                    if (HCM7th_SignalSupportTrafficCharacteristics.IsProtectedLeftTurn(synLaneGroup) && !HCM7th_SignalSupportTrafficCharacteristics.IsPermittedLeftTurn(synLaneGroup))
                                    {
                                        synReportWriter.FReportImage.AddRowFloat((double)synSignal.mHCM7th.parameters.CAVProtLeftTurnAdjFac[1, num5], 2);
                                    }
                                    else
                                    {
                                        synReportWriter.FReportImage.AddRowString(string.Empty);
                                    }
                                }
                                if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalCAVPermittedAdjFac))
                                {
                                    // Any permitted left turn, including one that is also
                                    // protected, shows the permitted factor; every other group
                                    // gets a blank.
                                    if (HCM7th_SignalSupportTrafficCharacteristics.IsPermittedLeftTurn(synLaneGroup))
                                    {
                                        synReportWriter.FReportImage.AddRowFloat((double)synSignal.mHCM7th.parameters.CAVPermLeftTurnAdjFac[1, num5], 2);
                                    }
                                    else
                                    {
                                        synReportWriter.FReportImage.AddRowString(string.Empty);
                                    }
                                }
                            }
                            if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalPedBikeAdj))
                            {
                                // Even NEMA numbers 2, 4, 6 and 8 get a blank, and every other
                                // number prints the ped-bike factor, so NEMA 5 prints a value and
                                // NEMA 6 does not.
                                switch (num5)
                                {
                                    default:
                                        synReportWriter.FReportImage.AddRowFloat((double)synSignal.mHCM7th.IntPedBikeSatFlowAdjN[1, num5], 2);
                                        break;
                                    case 2:
                                    case 4:
                                    case 6:
                                    case 8:
                                        synReportWriter.FReportImage.AddRowString(string.Empty);
                                        break;
                                }
                            }
                            if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalParkingBesAdj))
                            {
                                synReportWriter.FReportImage.AddRowFloat((double)synSignal.mHCM7th.IntParkBusSatFlowAdjN[1, num5], 2);
                            }
                            // The work-zone answer is written only on the lane group whose
                            // direction is the approach's prime direction, as Yes or No from the
                            // approach scenario flag. Other groups write a blank so the row stays
                            // aligned.
                            if (synLaneGroup.LaneGroupApproach().FindPrimeDirection() == synLaneGroup.mLaneGroupDirection)
                            {
                                if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalWorkZoneOnApproach))
                                {
                                    if (synLaneGroup.LaneGroupApproach().approachScenario.mHCM7thWorkZonePresentOnIntersectionApproach)
                                    {
                                        synReportWriter.FReportImage.AddRowString("Yes");
                                    }
                                    else
                                    {
                                        synReportWriter.FReportImage.AddRowString("No");
                                    }
                                }
                            }
                            else if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalWorkZoneOnApproach))
                            {
                                synReportWriter.FReportImage.AddRowString(string.Empty);
                            }
                            if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalHCMAdjSatFlow))
                            {
                                // Saturation flow is rounded half away from zero before printing
                                // as an integer.
                                synReportWriter.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synSignal.mHCM7th.IntSatFlowN[1, num5]), MidpointRounding.AwayFromZero), 0);
                            }
                            if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalHCMAdjFlowRate))
                            {
                                synReportWriter.FReportImage.AddRowFloat((double)synSignal.mHCM7th.IntVolumeN[1, num5], 0);
                            }
                            if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.PeakHourFactor))
                            {
                                // Peak hour factor is stored as a percentage, so 92 prints as
                                // 0.92.
                                synReportWriter.FReportImage.AddRowFloat(synLaneGroup.laneGroupScenario.mPeakHourFactor / 100.0, 2);

                            }
                            if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.TruckPercent))
                            {
                                // Heavy-vehicle percent is printed with zero decimals.
                                synReportWriter.FReportImage.AddRowFloat((double)synSignal.mHCM7th.IntPctHeavyVehN[1, num5], 0);
                            }
                            // Capacity is rounded half away from zero and capped, so a computed
                            // value above HCM7th_MAX_CAPACITY prints as that constant. It is
                            // computed even when the row is hidden.
                            num15 = (int)Math.Round(Convert.ToDouble(synSignal.mHCM7th.IntCapacityN[1, num5]), MidpointRounding.AwayFromZero);
                            if (num15 > CommonConstants.HCM7th_MAX_CAPACITY)
                            {
                                num15 = CommonConstants.HCM7th_MAX_CAPACITY;
                            }
                            if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalCapacity))
                            {
                                // U-turn and R2 lane groups whose unsignalized volume applies get
                                // a blank capacity; every other group prints the capped value.
                                if (new DirectionEnum[2] { DirectionEnum.D_U, DirectionEnum.D_R2 }.Contains(synLaneGroup.mLaneGroupDirection) && synLaneGroup.IsUnsigVolumeApplicable())
                                {
                                    synReportWriter.FReportImage.AddRowString(string.Empty);
                                }
                                else
                                {
                                    synReportWriter.FReportImage.AddRowInteger((int)num15, 0);
                                }
                            }
                            if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalHCMArrivalOnGreen))
                            {
                                // Arrival-on-green is printed to two decimals from the per-NEMA
                                // array.
                                synReportWriter.FReportImage.AddRowFloat((double)synSignal.mHCM7th.IntPortionOnGreenN[1, num5], 2);
                            }
                            if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.ApprGrpSaturationFlow))
                            {
                                // Scans timers 0 to 8 and slots 1 to 3, writing TimerMvmtSatFlow
                                // for every pair whose phase assignment equals num5; one row is
                                // written per matching pair.
                                int num18 = 0;
                                while (num18 <= 8)
                                {
                                    int num19 = 1;
                                    while (num19 <= 3)
                                    {
                                        if (synSignal.mHCM7th.TimerPhaseAssign[1, num18, num19] == num5)
                                        {
                                            synReportWriter.FReportImage.AddRowFloat((double)synSignal.mHCM7th.TimerMvmtSatFlow[1, num18, num19], 0);
                                        }
                                        num19 = checked(num19 + 1);
                                    }
                                    num18 = checked(num18 + 1);
                                }
                            }
                            // Same timer and slot scan as above. For each pair assigned to num5,
                            // the whole lane-group block is written using num20 and num21 as
                            // indexes into the Timer arrays, in the same order as the labels from
                            // Grp Volume to LnGrp LOS.
                            int num20 = 0;
                            while (num20 <= 8)
                            {
                                int num21 = 1;
                                while (num21 <= 3)
                                {
                                    if (synSignal.mHCM7th.TimerPhaseAssign[1, num20, num21] == num5)
                                    {
                                        if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.LaneGroupVolume))
                                        {
                                            synReportWriter.FReportImage.AddRowFloat((double)synSignal.mHCM7th.TimerGroupVolume[1, num20, num21], 0);
                                        }
                                        if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalHCMGroupSaturationFlow))
                                        {
                                            synReportWriter.FReportImage.AddRowFloat((double)synSignal.mHCM7th.TimerGroupSatFlow[1, num20, num21], 0);
                                        }
                                        if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalHCMQServeTime))
                                        {
                                            synReportWriter.FReportImage.AddRowFloat((double)synSignal.mHCM7th.TimerQueServeTime[1, num20, num21], 1);
                                        }
                                        if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalHCMCycleQueClear))
                                        {
                                            synReportWriter.FReportImage.AddRowFloat((double)synSignal.mHCM7th.TimerQueClearTime[1, num20, num21], 1);
                                        }
                                        if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalHCMPropLane))
                                        {
                                            // Slot 1 prints the TimerPortionLeftsInsideLane value
                                            // for the timer, slot 3 the
                                            // TimerPortionRightsOutsideLane value, and slot 2 a
                                            // blank.
                                            switch (num21)
                                            {
                                                case 1:
                                                    synReportWriter.FReportImage.AddRowFloat((double)synSignal.mHCM7th.TimerPortionLeftsInsideLane[1, num20], 2);
                                                    break;
                                                case 3:
                                                    synReportWriter.FReportImage.AddRowFloat((double)synSignal.mHCM7th.TimerPortionRightsOutsideLane[1, num20], 2);
                                                    break;
                                                default:
                                                    synReportWriter.FReportImage.AddRowString(string.Empty);
                                                    break;
                                            }
                                        }
                                        // U-turn and R2 groups with applicable unsignalized volume
                                        // get blanks for capacity, v/c ratio and available
                                        // capacity; the else branch prints the timer values for
                                        // the same three rows.
                                        if (new DirectionEnum[2] { DirectionEnum.D_U, DirectionEnum.D_R2 }.Contains(synLaneGroup.mLaneGroupDirection) && synLaneGroup.IsUnsigVolumeApplicable())
                                        {
                                            if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalHCMGroupCapacity))
                                            {
                                                synReportWriter.FReportImage.AddRowString(string.Empty);
                                            }
                                            if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalHCMV2CRatio))
                                            {
                                                synReportWriter.FReportImage.AddRowString(string.Empty);
                                            }
                                            if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalHCMAvailCapacity))
                                            {
                                                synReportWriter.FReportImage.AddRowString(string.Empty);
                                            }
                                        }
                                        else
                                        {
                                            if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalHCMGroupCapacity))
                                            {
                                                synReportWriter.FReportImage.AddRowFloat((double)synSignal.mHCM7th.TimerGroupCapacity[1, num20, num21], 0);
                                            }
                                            if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalHCMV2CRatio))
                                            {
                                                // The v/c ratio comes from TimerVolumeToCapacity for
                                                // this timer and slot rather than from a stored
                                                // array.
                                                synReportWriter.FReportImage.AddRowFloat((double)synSignal.mHCM7th.TimerVolumeToCapacity(num20, num21), 2);
                                            }
                                            if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalHCMAvailCapacity))
                                            {
                                                synReportWriter.FReportImage.AddRowFloat((double)synSignal.mHCM7th.TimerGroupAvailCapacity[1, num20, num21], 0);
                                            }
                                        }
                                        // The platoon ratio is looked up through the movement's
                                        // local index in the project's HCM 7th signal node data;
                                        // it is computed for each matching slot even when its row
                                        // is hidden.
                                        num10 = synSignal.mHCM7th.GetMovementPlatoonRatio(HCM7th_SignalSupportParseData.GetCurrentLocalIndex(SynchroDesktopSession.ProjectModel.HCM7thSignalNodeData, synSignal, synLaneGroup));
                                        if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalPlatoonRatio))
                                        {
                                            // Rounds to two decimals half up: 1.334 becomes
                                            // floor(133.9) / 100 = 1.33, while 1.336 becomes
                                            // floor(134.1) / 100 = 1.34.
                                            synReportWriter.FReportImage.AddRowFloat(Math.Floor(0.5 + num10 * 100.0) / 100.0, 2);
                                        }
                                        if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalHCMUpStreamFilter))
                                        {
                                            // The upstream filter factor is printed to two
                                            // decimals.
                                            synReportWriter.FReportImage.AddRowFloat((double)synSignal.mHCM7th.TimerGroupFilterFactor[1, num20, num21], 2);

                                        }
                                        // Uniform, incremental and initial-queue delays are each
                                        // printed to one decimal from the matching timer slot.
                                        if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalHCMUniformDelay))
                                        {
                                            synReportWriter.FReportImage.AddRowFloat((double)synSignal.mHCM7th.TimerGroupUniformDelay[1, num20, num21], 1);
                                        }
                                        if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalHCMIncrementDelay))
                                        {
                                            synReportWriter.FReportImage.AddRowFloat((double)synSignal.mHCM7th.TimerGroupIncDelay[1, num20, num21], 1);
                                        }
                                        if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalHCMInitialQueueDelay))
                                        {
                                            synReportWriter.FReportImage.AddRowFloat((double)synSignal.mHCM7th.TimerGroupD3Delay[1, num20, num21], 1);
                                        }
                                        // Back of queue is (uniform queue + incremental queue)
                                        // times the queue factor, plus the initial-queue term. For
                                        // example, (4.0 + 1.0) * 1.2 + 0.5 = 6.5 vehicles per
                                        // lane.
                                        num11 = (synSignal.mHCM7th.TimerGroupUniformQueue[1, num20, num21] + synSignal.mHCM7th.TimerGroupIncQueue[1, num20, num21]) * synSignal.mHCM7th.TimerGroupQueFactor[1, num20, num21] + synSignal.mHCM7th.TimerGroupQ3Queue[1, num20, num21];
                                        if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalHCMQueueLengthDelay))
                                        {
                                            synReportWriter.FReportImage.AddRowFloat(num11, 1);
                                        }
                                        if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalUnsignalizedMovementDelay))
                                        {
                                            // The unsignalized movement delay is shown only when
                                            // unsignalized volume applies and the user chose to
                                            // include it; otherwise the slot is blank.
                                            if (synLaneGroup.IsUnsigVolumeApplicable() && synLaneGroup.laneGroupScenario.mHCM7thUnsigDelayChooseToInclude)
                                            {
                                                synReportWriter.FReportImage.AddRowFloat((double)synSignal.mHCM7th.IntUnsigDelayN[1, num5], 2);
                                            }
                                            else
                                            {
                                                synReportWriter.FReportImage.AddRowString(string.Empty);
                                            }
                                        }
                                        // Lane group delay and LOS follow one of three cases:
                                        // unsignalized and included, unsignalized and excluded, or
                                        // signalized.
                                        if (synLaneGroup.IsUnsigVolumeApplicable())
                                        {
                                            if (synLaneGroup.laneGroupScenario.mHCM7thUnsigDelayChooseToInclude)
                                            {
                                                if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.LnGrpDelay))
                                                {
                                                    // The scenario stores the unsignalized delay scaled
                                                    // by 100, so 1250 prints 12.5 s/veh, and the LOS
                                                    // below is looked up from the same scaled-down
                                                    // value.
                                                    synReportWriter.FReportImage.AddRowFloat((double)synLaneGroup.laneGroupScenario.mHCM7thIntUnsigDelayN / 100.0, 1);
                                                }
                                                if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.LnGrpLOS))
                                                {
                                                    synReportWriter.FReportImage.AddRowString(synSignal.mHCM7th.LOSByDelay(synLaneGroup.laneGroupScenario.mHCM7thIntUnsigDelayN / 100f));
                                                }
                                            }
                                            else
                                            {
                                                if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.LnGrpDelay))
                                                {
                                                    // An excluded unsignalized movement shows a delay of
                                                    // 0.0 and a blank LOS.
                                                    synReportWriter.FReportImage.AddRowFloat(0.0, 1);
                                                }
                                                if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.LnGrpLOS))
                                                {
                                                    synReportWriter.FReportImage.AddRowString(string.Empty);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.LnGrpDelay))
                                            {
                                                // A signalized group's delay is the control delay
                                                // for this timer and slot.
                                                synReportWriter.FReportImage.AddRowFloat((double)synSignal.mHCM7th.TimerControlDelay(num20, num21), 1);
                                            }
                                            if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.LnGrpLOS))
                                            {
                                                // LOS is forced to F when v/c exceeds 1.0, for
                                                // example 1.05. A positive ratio up to 1.0 uses
                                                // MovementLOS for the column's approach and
                                                // direction, and a ratio of zero or less leaves the
                                                // cell blank.
                                                if (synSignal.mHCM7th.TimerVolumeToCapacity(num20, num21) > 1.0)
                                                {
                                                    synReportWriter.FReportImage.AddRowString("F");
                                                }
                                                else if (synSignal.mHCM7th.TimerVolumeToCapacity(num20, num21) > 0f)
                                                {
                                                    synReportWriter.FReportImage.AddRowString(synSignal.mHCM7th.MovementLOS(num, dir));
                                                }
                                                else
                                                {
                                                    synReportWriter.FReportImage.AddRowString(string.Empty);
                                                }
                                            }
                                        }
                                    }
                                    num21 = checked(num21 + 1);
                                }
                                num20 = checked(num20 + 1);
                            }
                            // Only the column whose NEMA number equals the prime direction's NEMA
                            // number carries approach volume, delay and LOS; the other columns of
                            // the approach write blanks in those rows.
                            if (num5 == num7)
                            {
                                if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.ApprVolume))
                                {
                                    // Approach volume is indexed by num8 and rounded half away
                                    // from zero.
                                    synReportWriter.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synSignal.mHCM7th.IntApproachVolume[1, num8]), MidpointRounding.AwayFromZero), 0);
                                }
                                num6 = synSignal.mHCM7th.IntApproachDelay[1, num8];
                                if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.ApprDelay))
                                {
                                    synReportWriter.FReportImage.AddRowFloat((double)num6, 1);

                                }
                                if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.ApprLOS))
                                {
                                    // An approach with zero volume gets a blank LOS even though
                                    // its delay row is still printed.
                                    if (synSignal.mHCM7th.IntApproachVolume[1, num8] == 0f)
                                    {
                                        synReportWriter.FReportImage.AddRowString(string.Empty);
                                    }
                                    else
                                    {
                                        synReportWriter.FReportImage.AddRowString(synSignal.mHCM7th.LOSByDelay(num6));

                                    }
                                }
                            }
                            else
                            {
                                // Blanks hold the approach rows for non-prime columns so the
                                // section height matches the labels.
                                if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.ApprVolume))
                                {
                                    synReportWriter.FReportImage.AddRowString(string.Empty);
                                }
                                if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.ApprDelay))
                                {
                                    synReportWriter.FReportImage.AddRowString(string.Empty);

                                }
                                if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.ApprLOS))
                                {
                                    synReportWriter.FReportImage.AddRowString(string.Empty);

                                }
                            }
                            // Returns the cursor to the section's top row before the next column;
                            // only columns that passed the NEMA check reach this call.
                            synReportWriter.FReportImage.ToSectionTopRow();
                        }
                    }
                    // Moves below the movement section and opens a new section for the timer
                    // table.
                    synReportWriter.FReportImage.ToSectionBottomRow();
                    synReportWriter.FReportImage.StartNewSection();
                    // The Timer - Assigned Phs row has no inclusion check and matches the phase
                    // number each filled phase column writes first.
                    synReportWriter.FReportImage.AddRowString("Timer - Assigned Phs");
                    if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalHCMPhaseDurationsTimeAndTiming))
                    {
                        synReportWriter.FReportImage.AddRowString("Phs Duration (G+Y+Rc), s");
                    }
                    if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalHCMPhaseDuration))
                    {
                        synReportWriter.FReportImage.AddRowString("Change Period (Y+Rc), s");
                    }
                    if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalHCMPhaseDurationTimingMaxGreen))
                    {
                        synReportWriter.FReportImage.AddRowString("Max Green Setting (Gmax), s");
                    }
                    if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalHCMPhaseMaxQCLT))
                    {
                        synReportWriter.FReportImage.AddRowString("Max Q Clear Time (g_c+I1), s");
                    }
                    if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalHCMPhaseTimingGreenExtTime))
                    {
                        synReportWriter.FReportImage.AddRowString("Green Ext Time (p_c), s");
                    }
                    // Closes the timer label column so the phase columns start at this section's
                    // top.
                    synReportWriter.FReportImage.SetSectionBottom();
                    synReportWriter.FReportImage.FinishFirstColumn();
                    // One column is opened for each phase 1 to 8, whether or not a timer carries
                    // that phase; a phase with no timer leaves its column empty.
                    num12 = 1;
                    while (num12 <= 8)
                    {
                        synReportWriter.FReportImage.ToSectionTopRow();
                        synReportWriter.FReportImage.StartColumn();
                        num13 = 0;
                        // Checks timers 0 to 8 by their slot-0 assignment; each timer assigned to
                        // the phase writes the full block of timing rows.
                        while (num13 <= 8)
                        {
                            if (synSignal.mHCM7th.TimerPhaseAssign[1, num13, 0] == num12)
                            {
                                // The first value is the assigned phase number, under the Timer -
                                // Assigned Phs label.
                                synReportWriter.FReportImage.AddRowInteger(synSignal.mHCM7th.TimerPhaseAssign[1, num13, 0], 0);
                                if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalHCMPhaseDurationsTimeAndTiming))
                                {
                                    // Phase duration is printed to one decimal.
                                    synReportWriter.FReportImage.AddRowFloat((double)synSignal.mHCM7th.TimerDuration[1, num13], 1);
                                }
                                // When the intergreen equals the yellow plus red-clearance times,
                                // the change period and max green print as plain numbers.
                                // Otherwise they print as text with a "* " prefix, for example "*
                                // 4.5", matching the asterisked clearance note in the Notes
                                // section.
                                if (SynConstants.DoHCM7thIsCurrentPhaseInterGreenEqualToSumOfRedAndYellowTimes(num13, synSignal.mHCM7th))
                                {
                                    if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalHCMPhaseDuration))
                                    {
                                        synReportWriter.FReportImage.AddRowFloat((double)synSignal.mHCM7th.TimerIntergreen[1, num13], 1);
                                    }
                                    if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalHCMPhaseDurationTimingMaxGreen))
                                    {
                                        synReportWriter.FReportImage.AddRowFloat((double)synSignal.mHCM7th.TimerMaxGreen[1, num13], 1);
                                    }
                                }
                                else
                                {
                                    if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalHCMPhaseDuration))
                                    {
                                        synReportWriter.FReportImage.AddRowString("* " + synSignal.mHCM7th.TimerIntergreen[1, num13].ToString("F1"));
                                    }
                                    if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalHCMPhaseDurationTimingMaxGreen))
                                    {
                                        synReportWriter.FReportImage.AddRowString("* " + synSignal.mHCM7th.TimerMaxGreen[1, num13].ToString("F1"));
                                    }
                                }
                                if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalHCMPhaseMaxQCLT))
                                {
                                    // Max queue clear time is read from slot 0 of the timer, the
                                    // same slot used for the phase assignment.
                                    synReportWriter.FReportImage.AddRowFloat((double)synSignal.mHCM7th.TimerQueClearTime[1, num13, 0], 1);
                                }
                                if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.SignalHCMPhaseTimingGreenExtTime))
                                {
                                    // Green extension time is printed to one decimal.
                                    synReportWriter.FReportImage.AddRowFloat((double)synSignal.mHCM7th.TimerGreenExtension[1, num13], 1);
                                }
                            }
                            checked
                            {
                                num13++;
                            }
                        }
                        checked
                        {
                            num12++;
                        }
                    }
                    // The summary starts below the timer section under a group-header row.
                    synReportWriter.FReportImage.ToSectionBottomRow();
                    synReportWriter.FReportImage.AddCurRowFormat(TLineFormat.GroupHeader3);
                    synReportWriter.FReportImage.AddRowString("Intersection Summary");
                    if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.IntersectionDelay))
                    {
                        // Intersection control delay is formatted to one decimal from NodeDelay.
                        synReportWriter.FReportImage.AddRowString("HCM 7th Control Delay, s/veh\t\t\t\u0006" + synSignal.mHCM7th.NodeDelay().ToString("F1"));
                    }
                    if (synReportWriter.FReportInfo.IncludedReports[ReportType.HCM2000Outputs][SubReportType.Arterials].ReportRows.Contains(ReportRowType.IntersectionLOS))
                    {
                        // Intersection LOS is looked up from the same NodeDelay value.
                        synReportWriter.FReportImage.AddRowString("HCM 7th LOS\t\t\t\u0006" + synSignal.mHCM7th.LOSByDelay(synSignal.mHCM7th.NodeDelay()));
                    }
                    // Both movement lists start empty; the note loop below fills them.
                    objA = string.Empty;
                    objB = string.Empty;
                    num16 = 1;
                    // Approaches 1 to 9 are scanned, and null entries are skipped.
                    while (num16 <= 9)
                    {
                        if ((CoreApproach)(object)((CoreNode)synSignal).mApproachs[num16] != null)
                        {
                            // The lane group examined is the one in the approach's rightmost
                            // direction.
                            synLaneGroup = (SynLaneGroup)(object)((CoreNode)synSignal).mApproachs[num16].lngrps[(int)((CoreNode)synSignal).mApproachs[num16].FindRightestDirection()];
                            // Only a right channel whose channel type is not RT_CHANNELIZED_SIGNAL
                            // is listed in either note.
                            if (((CoreNode)synSignal).mApproachs[num16].LaneGroupIsRightChannel(((CoreNode)synSignal).mApproachs[num16].FindRightestDirection()) && ((CoreNode)synSignal).mApproachs[num16].mRightChannelType != GrapHelpUnitUnit.RT_CHANNELIZED_SIGNAL)
                            {
                                // Included movements go to objA and the rest to objB. The first
                                // name is stored alone and later names are appended after ", ", so
                                // two movements read "A, B".
                                if (synLaneGroup.laneGroupScenario.mHCM7thUnsigDelayChooseToInclude)
                                {
                                    if (!(objA != string.Empty))
                                    {
                                        objA = GrapHelpUnitUnit.MovementStr(((CoreNode)synSignal).mApproachs[num16].mApproachId, synLaneGroup.mLaneGroupDirection);
                                    }
                                    else
                                    {
                                       objA += ", " + GrapHelpUnitUnit.MovementStr(((CoreNode)synSignal).mApproachs[num16].mApproachId, synLaneGroup.mLaneGroupDirection);
                                    }
                                }
                                else if (!(objB != string.Empty))
                                {
                                    objB = GrapHelpUnitUnit.MovementStr(((CoreNode)synSignal).mApproachs[num16].mApproachId, synLaneGroup.mLaneGroupDirection);
                                }
                                else
                                {
                                    objB = objB + ", " + GrapHelpUnitUnit.MovementStr(((CoreNode)synSignal).mApproachs[num16].mApproachId, synLaneGroup.mLaneGroupDirection);
                                }
                            }
                        }
                        num16 = checked(num16 + 1);
                    }
                    // The Notes section appears when the node-level check finds an applicable note
                    // or either unsignalized list is non-empty.
                    if (synReportWriter.DoAreAnyNotesApplicableToSignalHCM7thReport(synSignal) || objA != string.Empty || objB != string.Empty)
                    {
                        synReportWriter.FReportImage.AddCurRowFormat(TLineFormat.GroupHeader3);
                        synReportWriter.FReportImage.AddRowString("Notes");
                        // Each of the following notes prints only when its user-approval flag on
                        // the node scenario is set.
                        if (((CoreNode)synSignal).nodeScenario.mHCM7th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen)
                        {
                            synReportWriter.FReportImage.AddRowString("User approved pedestrian interval to be less than phase max green.");
                        }
                        if (((CoreNode)synSignal).nodeScenario.mHCM7thTurningMovementVolumeAdjustmentsApprovedByUser)
                        {
                            synReportWriter.FReportImage.AddRowString("User approved volume balancing among the lanes for turning movement.");
                        }
                        if (((CoreNode)synSignal).nodeScenario.mHCM7thPermittedProtectedFromSharedLaneConvertedToProtected)
                        {
                            synReportWriter.FReportImage.AddRowString("User approved coversion from 'Pt-Pm' to 'Perm' turn type from shared lane.");
                        }
                        // The U-turn note needs both an existing U-turn movement and the user's
                        // approval to ignore U-turns.
                        if (HCMSignalizedCommon.VerifyIfUTurnExists(synSignal) && ((CoreNode)synSignal).nodeScenario.mHCM7thUserApprovedIgnoreUTurns)
                        {
                            synReportWriter.FReportImage.AddRowString("User approved ignoring U-Turning movement.");
                        }
                        // This note explains the "* " values written in the timer table.
                        if (SynConstants.DoHCM7thIsClearanceTimesChanged(synSignal.mHCM7th))
                        {
                            synReportWriter.FReportImage.AddRowString("* HCM 7th computational engine requires equal clearance times for the phases crossing the barrier.");
                        }
                        if (((CoreNode)synSignal).nodeScenario.mHCM7thUserApprovedOverlapModification)
                        {
                            synReportWriter.FReportImage.AddRowString("User approved changes to right turn type.");
                        }
                        int num22 = 1;
                        // The shared left-right note is added once for each approach that carries
                        // the flag, so two flagged approaches print it twice.
                        while (num22 <= 9)
                        {
                            if ((CoreApproach)(object)((CoreNode)synSignal).mApproachs[num22] != null && ((CoreApproach)((CoreNode)synSignal).mApproachs[num22]).approachScenario.mHCM7thFlagUserApprovedThruOnSharedLR)
                            {
                                synReportWriter.FReportImage.AddRowString("Shared L-R not supported by HCM Engine. Results calculated based on Fabrikam's interpretation of HCM 7th to continue analysis.");
                            }
                            num22 = checked(num22 + 1);
                        }
                        // The included list is printed inside brackets.
                        if (objA != string.Empty)
                        {
                            synReportWriter.FReportImage.AddRowString("Unsignalized Delay for [" + objA + "] is included in calculations of the approach delay and intersection delay.");
                        }
                        // The excluded list is printed inside brackets in the same way.
                        if (objB != string.Empty)
                        {
                            synReportWriter.FReportImage.AddRowString("Unsignalized Delay for [" + objB + "] is excluded from calculations of the approach delay and intersection delay.");
                        }
                    }
                    // The column-picture flag is set again just before the node is attached and
                    // the image is rendered.
                    synReportWriter.FReportImage.bDoColumnPic = true;
                    // The image receives the signal and its time plan; the last argument is true
                    // only when the display mode is NodeMovementDetails.
                    synReportWriter.FReportImage.SetReportImageNode(synSignal, (SynTimePlan)((CoreNode)synSignal).GetTimePlan(), synReportWriter.FReportInfo.Display == eReportDisplay.NodeMovementDetails);
                    synReportWriter.FReportImage.Render(synReportWriter.FPrintContext, synReportWriter.FReportInfo);
                }
                else
                {
                    // The error branch prints the computation's message as a single row with no
                    // column header and an empty image title.
                    synReportWriter.FReportImage.title = string.Empty;
                    synReportWriter.FPrintContext.SetTitle("HCM 7th Signalized Intersection Summary");
                    synReportWriter.FReportImage.NoColumnHeader();
                    synReportWriter.FReportImage.AddRowString(input);
                    synReportWriter.FReportImage.Render(synReportWriter.FPrintContext, synReportWriter.FReportInfo);
                }
            }
        }
    }
}
