/*
 * Builds the HCM 6th signalized intersection summary report for one signal node as a grid. The
 * grid has a label column of the selected row names, one value column per lane group set up for
 * the report, then a timer section with one column per phase 1 to 8, an intersection summary and
 * an optional Notes block. The HCM 6th computation runs first, and a non-empty message from it is
 * rendered on its own in place of the grid. Each label row and each value row is gated by the same
 * IncludedReports row-set lookup, in the same order, so the values line up under their labels. All
 * output is written into the shared FWriter.FReportImage, which is cleared on entry and rendered
 * with FWriter.FPrintContext at the end.
 */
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
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using System;
using System.Linq;

namespace SynchroStudio.Synchro
{
    public partial class SynReportWriter : ISynReportWriter
    {
        private sealed partial class ReportEntryHandler
        {
            /// <summary>
            /// Produces output only when oNode is a SynSignal. Any other node type returns right
            /// after the report image has been cleared, so nothing is rendered for it. Every value
            /// row reads the mHCM6th results held by synSignal as it stands after
            /// PerformHCM6thComputation, which receives it by ref.
            /// </summary>
            internal void DoHCM6thSignalReport(CoreIntersection oNode)
            {
                // Locals are declared up front and reused by both column loops. num3 and direction
                // hold the current column's approach id and direction, and num4 holds the number
                // ApproachMovementToNema returns for that movement. num5 and num9 hold the timer
                // and slot indices of each matching TimerPhaseAssign entry, and num13 and num14 do
                // the same job in the timer section.
                string text = string.Empty;
                int num = 0;
                int num2 = 0;
                DirectionEnum direction = default(DirectionEnum);
                DirectionEnum direction2 = default(DirectionEnum);
                DirectionEnum direction3 = default(DirectionEnum);
                DirectionEnum direction4 = default(DirectionEnum);
                int num3 = 0;
                int num4 = 0;
                int num5 = 0;
                SynApproach synApproach;
                string text2 = string.Empty;
                float num6 = 0f;
                int num7 = 0;
                int num8 = 0;
                int num9 = 0;
                SynSignal synSignal;
                SynLaneGroup synLaneGroup;
                double num10 = 0.0;
                double num11 = 0.0;
                int num12 = 0;
                int num13 = 0;
                int num14 = 0;
                long num15 = 0L;
                string text3 = string.Empty;
                string text4 = string.Empty;
                int num16 = 0;
                // Clearing first means the early return for non-signals, the error page and the
                // full report all start from an empty image, so nothing from an earlier node leaks
                // in.
                this.FWriter.FReportImage.clear();
                if (!(oNode is SynSignal))
                {
                    return;
                }
                // The second title line carries the intersection name. It is set before the
                // computation runs, so the error page shows it as well.
                this.FWriter.FPrintContext.SetTitle2(oNode.GetIntNameEx(true));
                synSignal = (SynSignal)oNode;
                // An empty return means the computation succeeded. Any other text is treated as a
                // message that replaces the whole report.
                text = HCMSignalizedComputation.PerformHCM6thComputation(ref synSignal, true);
                if (text != string.Empty)
                {
                    // Error page: a blank title, no column header and a single row holding the
                    // message, rendered at once. CalcHCMDelay and every grid row are skipped on
                    // this path.
                    this.FWriter.FReportImage.title = string.Empty;
                    this.FWriter.FPrintContext.SetTitle("HCM 6th Signalized Intersection Summary");
                    this.FWriter.FReportImage.NoColumnHeader();
                    this.FWriter.FReportImage.AddRowString(text);
                    this.FWriter.FReportImage.Render(this.FWriter.FPrintContext, this.FWriter.FReportInfo);
                    return;
                }
                // Runs only on the success path, before any value is read from mHCM6th for the
                // rows below.
                synSignal.CalcHCMDelay();
                this.FWriter.FReportImage.title = " ";
                this.FWriter.FPrintContext.SetTitle("HCM 6th Signalized Intersection Summary");
                // The label column opens with the Movement header. Each value column later writes
                // its movement name into this same first row.
                this.FWriter.FReportImage.AddRowString("Movement");
                this.FWriter.FReportImage.bDoColumnPic = true;
                // laneConfigRow records the row count just after the Movement header. That is the
                // row Lane Configurations occupies when it is selected, and the row where each
                // column writes its lane text.
                this.FWriter.FReportImage.laneConfigRow = this.FWriter.FReportImage.UsedRows();
                // Each label below is added only when its ReportRowType is selected for the lane
                // group summary. The value loop repeats the identical checks in the identical
                // order. A row added, removed or reordered here must change the same way there, or
                // every later value lands under the wrong label.
                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.LaneConfigurations))
                {
                    this.FWriter.FReportImage.AddRowString("Lane Configurations");
                }
                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.TrafficVolume))
                {
                    this.FWriter.FReportImage.AddRowString("Traffic Volume (veh/h)");
                }
                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.FutureVolume))
                {
                    this.FWriter.FReportImage.AddRowString("Future Volume (veh/h)");
                }
                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.InitialQb))
                {
                    this.FWriter.FReportImage.AddRowString("Initial Q (Qb), veh");
                }
                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.PedBikeAdjApb))
                {
                    this.FWriter.FReportImage.AddRowString("Ped-Bike Adj(A_pbT)");
                }
                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.ParkingBusAdj))
                {
                    this.FWriter.FReportImage.AddRowString("Parking Bus, Adj");
                }
                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.WorkZoneOnApproach))
                {
                    this.FWriter.FReportImage.AddRowString("Work Zone On Approach");
                }
                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.AdjSatFlow))
                {
                    this.FWriter.FReportImage.AddRowString("Adj Sat Flow, veh/h/ln");
                }
                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.AdjFlowRate))
                {
                    this.FWriter.FReportImage.AddRowString("Adj Flow Rate, veh/h");
                }
                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.PeakHourFactor))
                {
                    this.FWriter.FReportImage.AddRowString("Peak Hour Factor");
                }
                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.PercentHeavyVeh))
                {
                    this.FWriter.FReportImage.AddRowString("Percent Heavy Veh, %");
                }
                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.Cap))
                {
                    this.FWriter.FReportImage.AddRowString("Cap, veh/h");
                }
                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.ArriveOnGreen))
                {
                    this.FWriter.FReportImage.AddRowString("Arrive On Green");
                }
                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.HCM6thSignalSatFlow))
                {
                    this.FWriter.FReportImage.AddRowString("Sat Flow, veh/h");
                }
                // Separator after the input and adjustment rows ending with Sat Flow, before the
                // per-group result rows. The value columns have no matching call; they simply keep
                // appending rows in the same order.
                this.FWriter.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.GrpVolume))
                {
                    this.FWriter.FReportImage.AddRowString("Grp Volume(v), veh/h");
                }
                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.GrpSatFlow))
                {
                    this.FWriter.FReportImage.AddRowString("Grp Sat Flow(s),veh/h/ln");
                }
                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.QServe))
                {
                    this.FWriter.FReportImage.AddRowString("Q Serve(g_s), s");
                }
                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.CycleQClear))
                {
                    this.FWriter.FReportImage.AddRowString("Cycle Q Clear(g_c), s");
                }
                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.PropInLane))
                {
                    this.FWriter.FReportImage.AddRowString("Prop In Lane");
                }
                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.LaneGrpCap))
                {
                    this.FWriter.FReportImage.AddRowString("Lane Grp Cap(c), veh/h");
                }
                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.VCRatio))
                {
                    this.FWriter.FReportImage.AddRowString("V/C Ratio(X)");
                }
                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.AvailCap))
                {
                    this.FWriter.FReportImage.AddRowString("Avail Cap(c_a), veh/h");
                }
                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.HCM6thSignalPlatoonRatio))
                {
                    this.FWriter.FReportImage.AddRowString("HCM Platoon Ratio");
                }
                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.UpStreamFilter))
                {
                    this.FWriter.FReportImage.AddRowString("Upstream Filter(I)");
                }
                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.UniformDelay))
                {
                    this.FWriter.FReportImage.AddRowString("Uniform Delay (d), s/veh");
                }
                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.IncrDelay))
                {
                    this.FWriter.FReportImage.AddRowString("Incr Delay (d2), s/veh");
                }
                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.InitQDelay))
                {
                    this.FWriter.FReportImage.AddRowString("Initial Q Delay(d3), s/veh");
                }
                // The percentile is read from the node's network and built into the label text.
                // For example, 95 gives the label %ile BackOfQ(95%),veh/ln.
                num12 = ((CoreNetwork)((CoreNode)synSignal).GetNodeNet()).GetQueueLengthPercentile();
                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.BackOfQ))
                {
                    this.FWriter.FReportImage.AddRowString("%ile BackOfQ(" + Convert.ToString(num12) + "%),veh/ln");
                }
                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.UnsigMvmtDelay))
                {
                    this.FWriter.FReportImage.AddRowString("Unsig. Movement Delay, s/veh");
                }
                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.HCM6thLnGrpDelay))
                {
                    this.FWriter.FReportImage.AddRowString("LnGrp Delay(d), s/veh");
                }
                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.LnGrpLoS))
                {
                    this.FWriter.FReportImage.AddRowString("LnGrp LOS");
                }
                // Second separator, between the lane group results and the three approach rows.
                this.FWriter.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.ApproachVol1))
                {
                    this.FWriter.FReportImage.AddRowString("Approach Vol, veh/h");
                }
                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.ApproachDelayBaseLOS))
                {
                    this.FWriter.FReportImage.AddRowString("Approach Delay, s/veh");
                }
                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.ApproachLOS))
                {
                    this.FWriter.FReportImage.AddRowString("Approach LOS");
                }
                // Closes the label column and marks the bottom of this section, which
                // ToSectionBottomRow returns to once every value column is written.
                this.FWriter.FReportImage.SetSectionBottom();
                this.FWriter.FReportImage.FinishFirstColumn();
                // Only the foInvolvedLaneGroups option is passed. After DoReportSetupColumns, the
                // column count and each column's approach id and direction are read back from the
                // report image's mReportImageColNum, mReportColumnAppId and mReportColumnDir.
                SetOf<TReportOptionsEnum> options = default(SetOf<TReportOptionsEnum>);
                options.Add(TReportOptionsEnum.foInvolvedLaneGroups);
                this.FWriter.DoReportSetupColumns(SubReportType.HCM6thSignalLaneGroupSummary, options, synSignal);
                num = this.FWriter.FReportImage.mReportImageColNum;
                // The footnote set and the session-wide overridden-value flag are both reset
                // before any value is written, so neither carries over from an earlier report.
                this.FWriter.FFootNotes = default(SetOf<TFootNotesEnum>);
                SynchroDesktopSession.ProjectModel.IsAnyReportValueOverridden = false;
                num2 = 0;
                // One pass per set-up column. Each column restarts at the first row of the section
                // and appends its values in label order, so a skipped value must still add an
                // empty row.
                while (num2 < num)
                {
                    this.FWriter.FReportImage.StartColumn();
                    this.FWriter.FReportImage.SetCurFirstRow();
                    num3 = this.FWriter.FReportImage.mReportColumnAppId[num2];
                    direction = this.FWriter.FReportImage.mReportColumnDir[num2];
                    // The lane group is looked up on the signal by approach id and direction. When
                    // none exists, the column gets no rows at all.
                    synLaneGroup = (SynLaneGroup)((CoreNode)synSignal).GetLG(num3, direction);
                    if (synLaneGroup != null)
                    {
                        // The movement name fills the first row, under the Movement header.
                        this.FWriter.FReportImage.AddRowString(GrapHelpUnitUnit.MovementStr(num3, direction));
                        synApproach = synLaneGroup.SLaneGroupSApproach();
                        // The lane configuration text is the lane count. It gets a leading < when
                        // the direction3 lane group is marked shared by settings, and a trailing >
                        // for direction2. A 2-lane group shared on both sides reads <2>. A
                        // direction of 0 is never tested.
                        text2 = GrapHelpUnitUnit.dStr((int)synLaneGroup.mLaneGroupLanesNumber);
                        synApproach.GetShareDirections(direction, ref direction2, ref direction3);
                        if (direction3 != 0 && synApproach.lngrps[(int)direction3].mIsSharedBySettings)
                        {
                            text2 = "<" + text2;
                        }
                        if (direction2 != 0 && synApproach.lngrps[(int)direction2].mIsSharedBySettings)
                        {
                            text2 += ">";
                        }
                        if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.LaneConfigurations))
                        {
                            this.FWriter.FReportImage.AddRowString(text2);
                        }
                        if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.TrafficVolume))
                        {
                            // The traffic volume is truncated to int by the cast. Later rows such
                            // as Initial Q and Adj Sat Flow round half away from zero instead.
                            this.FWriter.FReportImage.AddRowInteger((int)synLaneGroup.laneGroupScenario.mLaneGroupVolume, 0);
                        }
                        if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.FutureVolume))
                        {
                            this.FWriter.FReportImage.AddRowInteger(SynTIAIntegrationDMUnit.GetFutureVolume(synLaneGroup), 0);
                        }
                        // This number is the second index into every Int... array read below. A
                        // result of 0 means no mapping. In that case no row after Future Volume is
                        // written for the column, and ToSectionTopRow is not called for it.
                        num4 = synSignal.mHCM6th.ApproachMovementToNema(num3, direction);
                        if (num4 != 0)
                        {
                            // num7 is the number of the approach's prime direction and num8 that
                            // of its through movement. num7 decides which column of the approach
                            // carries the approach totals, and num8 indexes those totals.
                            direction4 = synApproach.FindPrimeDirection();
                            num7 = synSignal.mHCM6th.ApproachMovementToNema(num3, direction4);
                            num8 = synSignal.mHCM6th.ApproachMovementToNema(num3, DirectionEnum.DirT);
                            if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.InitialQb))
                            {
                                // Rounded half away from zero: 2.5 becomes 3, where the default
                                // banker's rounding would give 2.
                                this.FWriter.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synSignal.mHCM6th.IntInitialQueN[1, num4]), MidpointRounding.AwayFromZero), 0);
                            }
                            if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.PedBikeAdjApb))
                            {
                                // For numbers 2, 4, 6 and 8 the ped-bike row is left blank. Every
                                // other number shows IntPedBikeSatFlowAdjN to two decimals.
                                switch (num4)
                                {
                                    case 2:
                                    case 4:
                                    case 6:
                                    case 8:
                                        this.FWriter.FReportImage.AddRowString(string.Empty);
                                        break;
                                    default:
                                        this.FWriter.FReportImage.AddRowFloat(synSignal.mHCM6th.IntPedBikeSatFlowAdjN[1, num4], 2);
                                        break;
                                }
                            }
                            if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.ParkingBusAdj))
                            {
                                this.FWriter.FReportImage.AddRowFloat(synSignal.mHCM6th.IntParkBusSatFlowAdjN[1, num4], 2);
                            }
                            // Yes or No appears only in the column whose lane group direction is
                            // the approach's prime direction. Other columns of the same approach
                            // put a blank in that row so alignment holds.
                            if (synLaneGroup.LaneGroupApproach().FindPrimeDirection() == synLaneGroup.mLaneGroupDirection)
                            {
                                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.WorkZoneOnApproach))
                                {
                                    if (synLaneGroup.LaneGroupApproach().approachScenario.mHCM6thWorkZonePresentOnIntersectionApproach)
                                    {
                                        this.FWriter.FReportImage.AddRowString("Yes");
                                    }
                                    else
                                    {
                                        this.FWriter.FReportImage.AddRowString("No");
                                    }
                                }
                            }
                            else if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.WorkZoneOnApproach))
                            {
                                this.FWriter.FReportImage.AddRowString(string.Empty);
                            }
                            if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.AdjSatFlow))
                            {
                                this.FWriter.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synSignal.mHCM6th.IntSatFlowN[1, num4]), MidpointRounding.AwayFromZero), 0);
                            }
                            if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.AdjFlowRate))
                            {
                                this.FWriter.FReportImage.AddRowFloat(synSignal.mHCM6th.IntVolumeN[1, num4], 0);
                            }
                            if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.PeakHourFactor))
                            {
                                // The peak hour factor is stored as a percentage, so a stored 92
                                // prints as 0.92.
                                this.FWriter.FReportImage.AddRowFloat(synLaneGroup.laneGroupScenario.mPeakHourFactor / 100.0, 2);
                            }
                            if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.PercentHeavyVeh))
                            {
                                this.FWriter.FReportImage.AddRowFloat(synSignal.mHCM6th.IntPctHeavyVehN[1, num4], 0);
                            }
                            // Capacity is rounded half away from zero into a long and then clamped
                            // to HCM6th_MAX_CAPACITY. Only the clamped value is printed; 1234.5
                            // becomes 1235 unless the limit is lower.
                            num15 = (int)Math.Round(Convert.ToDouble(synSignal.mHCM6th.IntCapacityN[1, num4]), MidpointRounding.AwayFromZero);
                            if (num15 > CommonConstants.HCM6th_MAX_CAPACITY)
                            {
                                num15 = CommonConstants.HCM6th_MAX_CAPACITY;
                            }
                            if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.Cap))
                            {
                                // A right-turn group (DirR or DirR2) for which
                                // IsUnsigVolumeApplicable is true shows a blank capacity. This
                                // matches the blank Lane Grp Cap, V/C Ratio and Avail Cap rows
                                // further down.
                                if (new DirectionEnum[]
                                {
                                    DirectionEnum.DirR,
                                    DirectionEnum.DirR2
                                }.Contains(synLaneGroup.mLaneGroupDirection) && synLaneGroup.IsUnsigVolumeApplicable())
                                {
                                    this.FWriter.FReportImage.AddRowString(string.Empty);
                                }
                                else
                                {
                                    this.FWriter.FReportImage.AddRowInteger((int)num15, 0);
                                }
                            }
                            if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.ArriveOnGreen))
                            {
                                this.FWriter.FReportImage.AddRowFloat(synSignal.mHCM6th.IntPortionOnGreenN[1, num4], 2);
                            }
                            // Sat flow scans TimerPhaseAssign over timers 0 to 8 and slots 1 to 3.
                            // It prints TimerMvmtSatFlow for every entry equal to this column's
                            // number. Slot 0 is not searched here; the timer section uses it.
                            if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.HCM6thSignalSatFlow))
                            {
                                for (num5 = 0; num5 <= 8; num5++)
                                {
                                    for (num9 = 1; num9 <= 3; num9++)
                                    {
                                        if (synSignal.mHCM6th.TimerPhaseAssign[1, num5, num9] == num4)
                                        {
                                            this.FWriter.FReportImage.AddRowFloat(synSignal.mHCM6th.TimerMvmtSatFlow[1, num5, num9], 0);
                                        }
                                    }
                                }
                            }
                            // The same timer and slot search runs again. Each matching (num5,
                            // num9) pair writes the whole run of group rows from Grp Volume
                            // through LnGrp LOS, reading the Timer... arrays at that pair.
                            for (num5 = 0; num5 <= 8; num5++)
                            {
                                for (num9 = 1; num9 <= 3; num9++)
                                {
                                    if (synSignal.mHCM6th.TimerPhaseAssign[1, num5, num9] == num4)
                                    {
                                        if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.GrpVolume))
                                        {
                                            this.FWriter.FReportImage.AddRowFloat(synSignal.mHCM6th.TimerGroupVolume[1, num5, num9], 0);
                                        }
                                        if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.GrpSatFlow))
                                        {
                                            this.FWriter.FReportImage.AddRowFloat(synSignal.mHCM6th.TimerGroupSatFlow[1, num5, num9], 0);
                                        }
                                        if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.QServe))
                                        {
                                            this.FWriter.FReportImage.AddRowFloat(synSignal.mHCM6th.TimerQueServeTime[1, num5, num9], 1);
                                        }
                                        if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.CycleQClear))
                                        {
                                            this.FWriter.FReportImage.AddRowFloat(synSignal.mHCM6th.TimerQueClearTime[1, num5, num9], 1);
                                        }
                                        if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.PropInLane))
                                        {
                                            // Prop In Lane depends on the slot. Slot 1 shows the
                                            // timer's TimerPortionLeftsInsideLane, slot 3 shows
                                            // TimerPortionRightsOutsideLane, and slot 2 gets a
                                            // blank.
                                            switch (num9)
                                            {
                                                case 1:
                                                    this.FWriter.FReportImage.AddRowFloat(synSignal.mHCM6th.TimerPortionLeftsInsideLane[1, num5], 2);
                                                    break;
                                                case 3:
                                                    this.FWriter.FReportImage.AddRowFloat(synSignal.mHCM6th.TimerPortionRightsOutsideLane[1, num5], 2);
                                                    break;
                                                default:
                                                    this.FWriter.FReportImage.AddRowString(string.Empty);
                                                    break;
                                            }
                                        }
                                        // This is the same right-turn unsignalized test as the Cap
                                        // row, and it yields blanks for capacity, v/c and
                                        // available capacity. Otherwise the timer values are
                                        // printed, with v/c taken from TimerVolumeToCapacity at
                                        // two decimals.
                                        if (new DirectionEnum[]
                                        {
                                            DirectionEnum.DirR,
                                            DirectionEnum.DirR2
                                        }.Contains(synLaneGroup.mLaneGroupDirection) && synLaneGroup.IsUnsigVolumeApplicable())
                                        {
                                            if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.LaneGrpCap))
                                            {
                                                this.FWriter.FReportImage.AddRowString(string.Empty);
                                            }
                                            if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.VCRatio))
                                            {
                                                this.FWriter.FReportImage.AddRowString(string.Empty);
                                            }
                                            if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.AvailCap))
                                            {
                                                this.FWriter.FReportImage.AddRowString(string.Empty);
                                            }
                                        }
                                        else
                                        {
                                            if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.LaneGrpCap))
                                            {
                                                this.FWriter.FReportImage.AddRowFloat(synSignal.mHCM6th.TimerGroupCapacity[1, num5, num9], 0);
                                            }
                                            if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.VCRatio))
                                            {
                                                this.FWriter.FReportImage.AddRowFloat(synSignal.mHCM6th.TimerVolumeToCapacity(num5, num9), 2);
                                            }
                                            if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.AvailCap))
                                            {
                                                this.FWriter.FReportImage.AddRowFloat(synSignal.mHCM6th.TimerGroupAvailCapacity[1, num5, num9], 0);
                                            }
                                        }
                                        // The platoon ratio is fetched through the lane group's
                                        // local index in the project's HCM 6th node data, not from
                                        // the timer arrays. It is rounded to two decimals as
                                        // floor(0.5 + r×100)/100: 0.667 gives floor(67.2) = 67,
                                        // printed as 0.67.
                                        num10 = synSignal.mHCM6th.GetMovementPlatoonRatio(SignalHCM6thSupportParseData.GetCurrentLocalIndex(SynchroDesktopSession.ProjectModel.HCM6thSignalNodeData, synSignal, synLaneGroup));
                                        if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.HCM6thSignalPlatoonRatio))
                                        {
                                            this.FWriter.FReportImage.AddRowFloat(Math.Floor(0.5 + num10 * 100.0) / 100.0, 2);
                                        }
                                        if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.UpStreamFilter))
                                        {
                                            this.FWriter.FReportImage.AddRowFloat(synSignal.mHCM6th.TimerGroupFilterFactor[1, num5, num9], 2);
                                        }
                                        if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.UniformDelay))
                                        {
                                            this.FWriter.FReportImage.AddRowFloat(synSignal.mHCM6th.TimerGroupUniformDelay[1, num5, num9], 1);
                                        }
                                        if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.IncrDelay))
                                        {
                                            this.FWriter.FReportImage.AddRowFloat(synSignal.mHCM6th.TimerGroupIncDelay[1, num5, num9], 1);
                                        }
                                        if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.InitQDelay))
                                        {
                                            this.FWriter.FReportImage.AddRowFloat(synSignal.mHCM6th.TimerGroupD3Delay[1, num5, num9], 1);
                                        }
                                        // Back of queue is (uniform queue + incremental queue) ×
                                        // queue factor + Q3 queue. With 3.0, 1.0, 1.2 and 0.5 that
                                        // is 4.0 × 1.2 + 0.5 = 5.3, shown to one decimal. It is
                                        // computed whether or not the row is selected.
                                        num11 = (synSignal.mHCM6th.TimerGroupUniformQueue[1, num5, num9] + synSignal.mHCM6th.TimerGroupIncQueue[1, num5, num9]) * synSignal.mHCM6th.TimerGroupQueFactor[1, num5, num9] + synSignal.mHCM6th.TimerGroupQ3Queue[1, num5, num9];
                                        if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.BackOfQ))
                                        {
                                            this.FWriter.FReportImage.AddRowFloat(num11, 1);
                                        }
                                        // Shown only when the lane group allows unsignalized
                                        // volume and the user chose to include its delay;
                                        // otherwise the row is blank.
                                        if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.UnsigMvmtDelay))
                                        {
                                            if (synLaneGroup.IsUnsigVolumeApplicable() && synLaneGroup.laneGroupScenario.mHCM6thUnsigDelayChooseToInclude)
                                            {
                                                this.FWriter.FReportImage.AddRowFloat(synSignal.mHCM6th.IntUnsigDelayN[1, num4], 2);
                                            }
                                            else
                                            {
                                                this.FWriter.FReportImage.AddRowString(string.Empty);
                                            }
                                        }
                                        // Lane group delay and LOS come from one of three sources.
                                        // If unsignalized and included, mHCM6thIntUnsigDelayN is
                                        // stored in hundredths, so 1250 prints 12.5 and LOS is
                                        // looked up from that delay. If unsignalized but excluded,
                                        // the delay is 0.0 and the LOS is blank. Otherwise the
                                        // timer's control delay is used.
                                        if (synLaneGroup.IsUnsigVolumeApplicable())
                                        {
                                            if (synLaneGroup.laneGroupScenario.mHCM6thUnsigDelayChooseToInclude)
                                            {
                                                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.HCM6thLnGrpDelay))
                                                {
                                                    this.FWriter.FReportImage.AddRowFloat(synLaneGroup.laneGroupScenario.mHCM6thIntUnsigDelayN / 100.0, 1);
                                                }
                                                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.LnGrpLoS))
                                                {
                                                    this.FWriter.FReportImage.AddRowString(synSignal.mHCM6th.LOSByDelay(synLaneGroup.laneGroupScenario.mHCM6thIntUnsigDelayN / 100f));
                                                }
                                            }
                                            else
                                            {
                                                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.HCM6thLnGrpDelay))
                                                {
                                                    this.FWriter.FReportImage.AddRowFloat(0.0, 1);
                                                }
                                                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.LnGrpLoS))
                                                {
                                                    this.FWriter.FReportImage.AddRowString(string.Empty);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.HCM6thLnGrpDelay))
                                            {
                                                this.FWriter.FReportImage.AddRowFloat(synSignal.mHCM6th.TimerControlDelay(num5, num9), 1);
                                            }
                                            if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.LnGrpLoS))
                                            {
                                                // Signalized LOS: a v/c above 1.0 forces F whatever
                                                // the delay. A v/c above 0 uses MovementLOS for the
                                                // column's movement, and 0 or below leaves the cell
                                                // blank. A v/c of exactly 1.0 takes the MovementLOS
                                                // branch.
                                                if (synSignal.mHCM6th.TimerVolumeToCapacity(num5, num9) > 1.0)
                                                {
                                                    this.FWriter.FReportImage.AddRowString("F");
                                                }
                                                else if (synSignal.mHCM6th.TimerVolumeToCapacity(num5, num9) > 0f)
                                                {
                                                    this.FWriter.FReportImage.AddRowString(synSignal.mHCM6th.MovementLOS(num3, direction));
                                                }
                                                else
                                                {
                                                    this.FWriter.FReportImage.AddRowString(string.Empty);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // Approach totals are written only in the column whose number equals
                            // the prime direction's, num7. They are read at the through movement's
                            // number, num8. Every other column writes blanks so the three approach
                            // rows stay aligned.
                            if (num4 == num7)
                            {
                                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.ApproachVol1))
                                {
                                    // The approach volume uses the same half-away-from-zero
                                    // rounding as the other integer rows.
                                    this.FWriter.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synSignal.mHCM6th.IntApproachVolume[1, num8]), MidpointRounding.AwayFromZero), 0);
                                }
                                num6 = synSignal.mHCM6th.IntApproachDelay[1, num8];
                                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.ApproachDelayBaseLOS))
                                {
                                    this.FWriter.FReportImage.AddRowFloat(num6, 1);
                                }
                                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.ApproachLOS))
                                {
                                    // An approach volume of exactly zero leaves the LOS blank,
                                    // although the delay row above is still printed.
                                    if (synSignal.mHCM6th.IntApproachVolume[1, num8] == 0f)
                                    {
                                        this.FWriter.FReportImage.AddRowString(string.Empty);
                                    }
                                    else
                                    {
                                        this.FWriter.FReportImage.AddRowString(synSignal.mHCM6th.LOSByDelay(num6));
                                    }
                                }
                            }
                            else
                            {
                                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.ApproachVol1))
                                {
                                    this.FWriter.FReportImage.AddRowString(string.Empty);
                                }
                                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.ApproachDelayBaseLOS))
                                {
                                    this.FWriter.FReportImage.AddRowString(string.Empty);
                                }
                                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.ApproachLOS))
                                {
                                    this.FWriter.FReportImage.AddRowString(string.Empty);
                                }
                            }
                            // Returns to the section's top row so the next column starts level
                            // with this one.
                            this.FWriter.FReportImage.ToSectionTopRow();
                        }
                    }
                    num2++;
                }
                // Moves below the lane group section, then opens the timer section with its own
                // label column.
                this.FWriter.FReportImage.ToSectionBottomRow();
                this.FWriter.FReportImage.StartNewSection();
                // This header row is always written, unlike the optional rows after it. Each phase
                // column puts the assigned phase number in it.
                this.FWriter.FReportImage.AddRowString("Timer - Assigned Phs");
                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.PhaseDuration))
                {
                    this.FWriter.FReportImage.AddRowString("Phs Duration (G+Y+Rc), s");
                }
                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.ChangePeriod))
                {
                    this.FWriter.FReportImage.AddRowString("Change Period (Y+Rc), s");
                }
                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.MaxGreengMax))
                {
                    this.FWriter.FReportImage.AddRowString("Max Green Setting (Gmax), s");
                }
                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.MaxQClear))
                {
                    this.FWriter.FReportImage.AddRowString("Max Q Clear Time (g_c+I1), s");
                }
                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.HCM6thSignalGreenTimeExtension))
                {
                    this.FWriter.FReportImage.AddRowString("Green Ext Time (p_c), s");
                }
                this.FWriter.FReportImage.SetSectionBottom();
                this.FWriter.FReportImage.FinishFirstColumn();
                // One column per phase number 1 to 8. Each column scans timers 0 to 8 for a slot 0
                // entry of TimerPhaseAssign equal to the phase. A phase held by no timer gets an
                // empty column; a phase held by several timers gets each timer's rows appended in
                // turn.
                for (num14 = 1; num14 <= 8; num14++)
                {
                    // Here ToSectionTopRow comes before StartColumn, whereas the lane group loop
                    // calls it at the end of each column.
                    this.FWriter.FReportImage.ToSectionTopRow();
                    this.FWriter.FReportImage.StartColumn();
                    for (num13 = 0; num13 <= 8; num13++)
                    {
                        if (synSignal.mHCM6th.TimerPhaseAssign[1, num13, 0] == num14)
                        {
                            this.FWriter.FReportImage.AddRowInteger(synSignal.mHCM6th.TimerPhaseAssign[1, num13, 0], 0);
                            if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.PhaseDuration))
                            {
                                this.FWriter.FReportImage.AddRowFloat(synSignal.mHCM6th.TimerDuration[1, num13], 1);
                            }
                            // When the timer's intergreen equals its red plus yellow, change
                            // period and max green print as numbers. Otherwise both print as text
                            // with a leading '* ' and one decimal, such as '* 4.5', matching the
                            // asterisked clearance-time note.
                            if (SynConstants.DoHCM6thIsCurrentPhaseInterGreenEqualToSumOfRedAndYellowTimes(num13, synSignal.mHCM6th))
                            {
                                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.ChangePeriod))
                                {
                                    this.FWriter.FReportImage.AddRowFloat(synSignal.mHCM6th.TimerIntergreen[1, num13], 1);
                                }
                                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.MaxGreengMax))
                                {
                                    this.FWriter.FReportImage.AddRowFloat(synSignal.mHCM6th.TimerMaxGreen[1, num13], 1);
                                }
                            }
                            else
                            { 
                                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.ChangePeriod))
                                {
                                    this.FWriter.FReportImage.AddRowString("* " + synSignal.mHCM6th.TimerIntergreen[1, num13].ToString("F1"));
                                }
                                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.MaxGreengMax))
                                {
                                    this.FWriter.FReportImage.AddRowString("* " + synSignal.mHCM6th.TimerMaxGreen[1, num13].ToString("F1"));
                                }
                            }
                            if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.MaxQClear))
                            {
                                // Max Q clear reads slot 0 of TimerQueClearTime for the timer,
                                // while the lane group rows read slots 1 to 3.
                                this.FWriter.FReportImage.AddRowFloat(synSignal.mHCM6th.TimerQueClearTime[1, num13, 0], 1);
                            }
                            if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.HCM6thSignalGreenTimeExtension))
                            {
                                this.FWriter.FReportImage.AddRowFloat(synSignal.mHCM6th.TimerGreenExtension[1, num13], 1);
                            }
                        }
                    }
                }
                // Moves below the timer section. The intersection summary starts on a row without
                // a top line.
                this.FWriter.FReportImage.ToSectionBottomRow();
                this.FWriter.FReportImage.AddCurRowFormat(TLineFormat.lfNoTopLine);
                this.FWriter.FReportImage.AddRowString("Intersection Summary");
                // Label and value share one row string, separated by tabs and a control character.
                // Node delay prints to one decimal, and the LOS below is derived from the same
                // NodeDelay.
                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.HCM6thCtrlDelay1))
                {
                    this.FWriter.FReportImage.AddRowString("HCM 6th Ctrl Delay, s/veh\t\t\t\u0006" + synSignal.mHCM6th.NodeDelay().ToString("F1"));
                }
                if (this.FWriter.FReportInfo.IncludedReports[ReportType.SynHCM6thSign][SubReportType.HCM6thSignalLaneGroupSummary].ReportRows.Contains(ReportRowType.HCM6thLoS1))
                {
                    this.FWriter.FReportImage.AddRowString("HCM 6th LOS\t\t\t\u0006" + synSignal.mHCM6th.LOSByDelay(synSignal.mHCM6th.NodeDelay()));
                }
                // Collects channelized right turns that are not signal-controlled. For each of
                // approaches 1 to 9, the rightmost lane group is checked; its movement name goes
                // into text4 if the user chose to include its unsignalized delay, or into text3 if
                // not. Names within each list are joined with ', '.
                text3 = string.Empty;
                text4 = string.Empty;
                num16 = 1;
                while (num16 <= 9)
                {
                    if (synSignal.mApproachs[num16] != null)
                    {
                        synLaneGroup = (SynLaneGroup)synSignal.mApproachs[num16].lngrps[(int)synSignal.mApproachs[num16].FindRightestDirection()];
                        if (synSignal.mApproachs[num16].LaneGroupIsRightChannel(synSignal.mApproachs[num16].FindRightestDirection()) && synSignal.mApproachs[num16].mRightChannelType != GrapHelpUnitUnit.RT_CHANNELIZED_SIGNAL)
                        {
                            if (synLaneGroup.laneGroupScenario.mHCM6thUnsigDelayChooseToInclude)
                            {
                                if (text4 != string.Empty)
                                {
                                    text4 += ", ";
                                }
                                text4 += GrapHelpUnitUnit.MovementStr(synSignal.mApproachs[num16].mApproachId, synLaneGroup.mLaneGroupDirection);
                            }
                            else
                            {
                                if (text3 != string.Empty)
                                {
                                    text3 += ", ";
                                }
                                text3 += GrapHelpUnitUnit.MovementStr(synSignal.mApproachs[num16].mApproachId, synLaneGroup.mLaneGroupDirection);
                            }
                        }
                    }
                    num16++;
                }
                // The Notes header appears when DoAreAnyNotesApplicableToSignalHCM6thReport
                // returns true or either channelized list is non-empty. Each note below then tests
                // its own flag, so the header can appear with only the list notes under it.
                if (this.FWriter.DoAreAnyNotesApplicableToSignalHCM6thReport(synSignal) ||
                    text4 != string.Empty || text3 != string.Empty)
                {
                    this.FWriter.FReportImage.AddCurRowFormat(TLineFormat.lfNoTopLine);
                    this.FWriter.FReportImage.AddRowString("Notes");
                    if (synSignal.nodeScenario.mHCM6th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen)
                    {
                        this.FWriter.FReportImage.AddRowString("User approved pedestrian interval to be less than phase max green.");
                    }
                    if (synSignal.nodeScenario.mHCM6thTurningMovementVolumeAdjustmentsApprovedByUser)
                    {
                        this.FWriter.FReportImage.AddRowString("User approved volume balancing among the lanes for turning movement.");
                    }
                    if (synSignal.nodeScenario.mHCM6thPermittedProtectedFromSharedLaneConvertedToProtected)
                    {
                        this.FWriter.FReportImage.AddRowString("User approved coversion from 'Pt-Pm' to 'Perm' turn type from shared lane.");
                    }
                    if (HCMSignalizedCommon.VerifyIfUTurnExists(synSignal) && synSignal.nodeScenario.mHCM6thUserApprovedIgnoreUTurns)
                    {
                        this.FWriter.FReportImage.AddRowString("User approved ignoring U-Turning movement.");
                    }
                    // This note is the one the '* ' values in the timer section refer to.
                    if (SynConstants.DoHCM6thIsClearanceTimesChanged(synSignal.mHCM6th))
                    {
                        this.FWriter.FReportImage.AddRowString("* HCM 6th computational engine requires equal clearance times for the phases crossing the barrier.");
                    }
                    if (synSignal.nodeScenario.mHCM6thUserApprovedOverlapModification)
                    {
                        this.FWriter.FReportImage.AddRowString("User approved changes to right turn type.");
                    }
                    // The shared L-R note is added once per flagged approach, so it can repeat
                    // when several approaches carry the flag.
                    for (num16 = 1; num16 <= 9; num16++)
                    {
                        if (synSignal.mApproachs[num16] != null && synSignal.mApproachs[num16].approachScenario.mHCM6thFlagUserApprovedThruOnSharedLR)
                        {
                            this.FWriter.FReportImage.AddRowString("Shared L-R not supported by HCM Engine. Results calculated based on Examplesoft's interpretation of HCM 6th to continue analysis.");
                        }
                    }
                    // The two lists gathered above become separate notes naming the movements
                    // whose unsignalized delay is included in, or excluded from, the approach and
                    // intersection delay.
                    if (text4 != string.Empty)
                    {
                        this.FWriter.FReportImage.AddRowString("Unsignalized Delay for [" + text4 + "] is included in calculations of the approach delay and intersection delay.");
                    }
                    if (text3 != string.Empty)
                    {
                        this.FWriter.FReportImage.AddRowString("Unsignalized Delay for [" + text3 + "] is excluded from calculations of the approach delay and intersection delay.");
                    }
                }
                // Column pictures are enabled again and the node is attached with its time plan.
                // The last argument is true only when the report display is the summary mode.
                this.FWriter.FReportImage.bDoColumnPic = true;
                this.FWriter.FReportImage.SetReportImageNode(synSignal, (SynTimePlan)((CoreNode)synSignal).GetTimePlan(), this.FWriter.FReportInfo.Display == eReportDisplay.eSummary);
                // Rendering happens last, after every section and note has been added to the
                // image.
                this.FWriter.FReportImage.Render(this.FWriter.FPrintContext, this.FWriter.FReportInfo);
            }
        }
    }
}
