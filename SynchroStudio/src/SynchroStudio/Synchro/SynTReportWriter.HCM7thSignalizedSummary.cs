/*
 * Builds the HCM 7th Signalized Intersection Summary report for one signalized node, laid out as a
 * grid of rows and columns. It runs the HCM 7th computation on the signal first. If that
 * computation returns an error, it renders only the error text. Otherwise it writes a first column
 * of row labels, then one column per movement. Each value is appended in the same order as the
 * labels, so every branch must add exactly one cell per label row. A second section lists phase
 * timer values for phases 1 to 8. The report closes with an intersection delay and LOS summary and
 * a conditional Notes block, and is then rendered through the writer's print context.
 */
using System;
using System.Linq;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudio.Synchro.Models;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.HCM;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioCore.Synchro.DataModels.TIA;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;

namespace SynchroStudio.Synchro
{
    public partial class SynTReportWriter : ISynReportWriter, IDisposable
    {
        private sealed partial class ReportBuilder
        {
            /// <summary>
            /// Fills writer.FReportImage for the given node and renders it. Nodes that are not
            /// SynSignal leave the image cleared and render nothing. The method depends on the
            /// row-cursor model of FReportImage: AddRow* calls write to the next row of the current
            /// column, and the section and column calls move that cursor.
            /// </summary>
            internal void WriteHCM7thSignalizedSummary(CoreIntersection oNode)
            {
                string errorMessage = string.Empty;
                int columnCount = 0;
                int column = 0;
                DirectionEnum direction = DirectionEnum.LN_NONE;
                DirectionEnum sharedRightDirection = DirectionEnum.LN_NONE;
                DirectionEnum sharedLeftDirection = DirectionEnum.LN_NONE;
                DirectionEnum primeDirection = DirectionEnum.LN_NONE;
                int approachId = 0;
                int timerIndex = 0;
                int timerLane = 0;
                SynApproach approach = null;
                string laneConfig = string.Empty;
                float approachDelay = 0f;
                int nema = 0;
                int primeNema = 0;
                int approachNema = 0;
                SynSignal synSignal = null;
                SynLaneGroup synLaneGroup = null;
                double platoonRatio = 0.0;
                double backOfQueue = 0.0;
                int queuePercentile = 0;
                long capacity = 0L;
                string excludedMovements = string.Empty;
                string includedMovements = string.Empty;
                int index = 0;
                // Clears any previous report content first, so an early return for a non-signal
                // node leaves an empty image rather than stale rows.
                writer.FReportImage.clear();
                if (!(oNode is SynSignal))
                {
                    return;
                }
                // The secondary title is set before the computation runs, so the error-only report
                // also shows the intersection name.
                writer.FPrintContext.SetTitle2(oNode.GetIntNameEx(true));
                synSignal = (SynSignal)oNode;
                // Runs the full HCM 7th calculation on the signal. synSignal is passed by ref, so
                // the computation may replace the reference. Every mHCM7th array read below
                // depends on this call succeeding.
                errorMessage = HCMSignalizedComputation.PerformHCM7thComputation(ref synSignal, true);
                // Any non-empty message is treated as failure. The report then becomes a single
                // unheaded row holding that message, and the method ends without writing any data
                // columns.
                if (errorMessage != string.Empty)
                {
                    writer.FReportImage.title = string.Empty;
                    writer.FPrintContext.SetTitle("HCM 7th Signalized Intersection Summary");
                    writer.FReportImage.NoColumnHeader();
                    writer.FReportImage.AddRowString(errorMessage);
                    writer.FReportImage.Render(writer.FPrintContext, writer.FReportInfo);
                    return;
                }
                // Refreshes the signal's HCM delay values after a successful computation, before
                // any of them are read into the report.
                synSignal.CalcHCMDelay();
                writer.FReportImage.title = " ";
                writer.FPrintContext.SetTitle("HCM 7th Signalized Intersection Summary");
                writer.FReportImage.AddRowString("Movement");
                // Enabling column pictures and recording laneConfigRow, the index of the row about
                // to be added, tells the report image which row is "Lane Configurations". That row
                // can then be drawn as lane pictures rather than plain text.
                writer.FReportImage.bDoColumnPic = true;
                writer.FReportImage.laneConfigRow = writer.FReportImage.UsedRows();
                writer.FReportImage.AddRowString("Lane Configurations");
                writer.FReportImage.AddRowString("Traffic Volume (veh/h)");
                writer.FReportImage.AddRowString("Future Volume (veh/h)");
                writer.FReportImage.AddRowString("Initial Q (Qb), veh");
                // The label layout depends on the network's CAV proportion. A value of zero or
                // below gives one "Lane Width Adj." row; any positive value replaces it with three
                // CAV rows. The per-column branch at the matching point must use the same test, or
                // every later value lands one or two rows off its label.
                if (writer.FReportWriterNet.mCAVProportion <= 0)
                {
                    writer.FReportImage.AddRowString("Lane Width Adj.");
                }
                else
                {
                    // The CAV percentage is embedded in each label. For example, a proportion of
                    // 25 gives "CAV(25%) Base Sat Fl (vphpl)".
                    writer.FReportImage.AddRowString($"CAV({writer.FReportWriterNet.mCAVProportion}%) Base Sat Fl (vphpl)");
                    writer.FReportImage.AddRowString($"CAV({writer.FReportWriterNet.mCAVProportion}%) Prot LT Lane Adj.");
                    writer.FReportImage.AddRowString($"CAV({writer.FReportWriterNet.mCAVProportion}%) Perm LT Lane Adj.");
                }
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
                // Draws a separator line under the current row, splitting the input and adjustment
                // rows from the lane-group result rows that follow.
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
                // The back-of-queue label shows the network-wide queue length percentile setting.
                // For example, 95 gives "%ile BackOfQ(95%),veh/ln". The values written later in
                // that row are computed from the timer queue arrays, not from this percentile.
                queuePercentile = ((SynNetwork)synSignal.GetNodeNet()).GetQueueLengthPercentile();
                writer.FReportImage.AddRowString("%ile BackOfQ(" + Convert.ToString(queuePercentile) + "%),veh/ln");
                writer.FReportImage.AddRowString("Unsig. Movement Delay, s/veh");
                writer.FReportImage.AddRowString("LnGrp Delay(d), s/veh");
                writer.FReportImage.AddRowString("LnGrp LOS");
                writer.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                writer.FReportImage.AddRowString("Approach Vol, veh/h");
                writer.FReportImage.AddRowString("Approach Delay, s/veh");
                writer.FReportImage.AddRowString("Approach LOS");
                // Marks the last label row as the section bottom and closes the label column.
                // ToSectionTopRow and ToSectionBottomRow later move between these limits.
                writer.FReportImage.SetSectionBottom();
                writer.FReportImage.FinishFirstColumn();
                // Requests column setup with volume inputs included. DoReportSetupColumns fills
                // mReportColumnAppId and mReportColumnDir, and sets mReportImageColNum, which is
                // read next as the column count.
                SetOf<TReportOptionsEnum> options = default(SetOf<TReportOptionsEnum>);
                options.Add(TReportOptionsEnum.irVolumeInputs);
                writer.DoReportSetupColumns(TReportType.rptHCM7thSignalizedSummary, options, synSignal);
                columnCount = writer.FReportImage.mReportImageColNum;
                // Footnotes and the project-wide "value overridden" flag are reset before the
                // columns are written, so flags raised while filling this report are not mixed
                // with those from a previous report.
                writer.FFootNotes = default(SetOf<TFootNotesEnum>);
                SynchroDesktopSession.ProjectModel.IsAnyReportValueOverridden = false;
                // One pass per report column. Each pass restarts at the first row and appends
                // cells in label order. A `continue` leaves the rest of that column blank, because
                // the next pass starts a fresh column.
                for (column = 0; column <= columnCount - 1; column++)
                {
                    writer.FReportImage.StartColumn();
                    writer.FReportImage.SetCurFirstRow();
                    approachId = writer.FReportImage.mReportColumnAppId[column];
                    direction = writer.FReportImage.mReportColumnDir[column];
                    // Looks up the lane group for this column's approach and direction. A column
                    // with no lane group stays completely empty, not even the movement name is
                    // written.
                    synLaneGroup = (SynLaneGroup)synSignal.GetLG(approachId, direction);
                    if (synLaneGroup == null)
                    {
                        continue;
                    }
                    writer.FReportImage.AddRowString(GrapHelpUnitUnit.MovementStr(approachId, direction));
                    approach = synLaneGroup.SLaneGroupSApproach();
                    // The lane count is decorated with shared-lane marks. "<" is added in front
                    // when the neighbouring left-turn group is shared by settings, and ">" is
                    // added after when the right-turn group is. For example, 2 through lanes
                    // sharing with the right turn show as "2>", and sharing on both sides shows as
                    // "<2>".
                    laneConfig = GrapHelpUnitUnit.dStr(synLaneGroup.mLaneGroupLanesNumber);
                    synLaneGroup.SLaneGroupSApproach().GetShareDirections(direction, ref sharedRightDirection, ref sharedLeftDirection);
                    // A direction of 0 (LN_NONE) from GetShareDirections means there is no
                    // neighbour on that side. The lngrps lookup happens only after that test.
                    if (sharedLeftDirection != 0 && approach.lngrps[(int)sharedLeftDirection].mIsSharedBySettings)
                    {
                        laneConfig = "<" + laneConfig;
                    }
                    if (sharedRightDirection != 0 && approach.lngrps[(int)sharedRightDirection].mIsSharedBySettings)
                    {
                        laneConfig += ">";
                    }
                    writer.FReportImage.AddRowString(laneConfig);
                    // Traffic and future volume are written before the NEMA check. A movement that
                    // has no NEMA mapping therefore still shows its name, lane configuration and
                    // both volumes.
                    writer.FReportImage.AddRowInteger(synLaneGroup.laneGroupScenario.mLaneGroupVolume);
                    writer.FReportImage.AddRowInteger(SynTIAIntegrationDMUnit.GetFutureVolume(synLaneGroup));
                    // Maps the approach and movement to the NEMA index used by the HCM 7th arrays.
                    // Throughout the method, the first array index 1 selects the set that is read.
                    nema = synSignal.mHCM7th.ApproachMovementToNema(approachId, direction);
                    // A NEMA of 0 means the HCM engine has no result for this movement. The column
                    // stops after the volume rows.
                    if (nema == 0)
                    {
                        continue;
                    }
                    // primeNema identifies the approach's main movement, which is the only column
                    // that receives the approach totals. approachNema, taken with LN_NONE, is the
                    // index used for the approach-level volume and delay arrays.
                    primeDirection = approach.FindPrimeDirection();
                    primeNema = synSignal.mHCM7th.ApproachMovementToNema(approachId, primeDirection);
                    approachNema = synSignal.mHCM7th.ApproachMovementToNema(approachId, DirectionEnum.LN_NONE);
                    // Initial queue values are rounded half away from zero to whole vehicles. For
                    // example, 2.5 is written as 3.
                    writer.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synSignal.mHCM7th.IntInitialQueN[1, nema]), MidpointRounding.AwayFromZero));
                    // Mirrors the label test. Without CAV, one lane width factor is written. With
                    // CAV, three cells are always written, one for each CAV label, and a cell is
                    // left blank when that row does not apply to the movement's turn treatment.
                    if (writer.FReportWriterNet.mCAVProportion <= 0)
                    {
                        writer.FReportImage.AddRowFloat(synSignal.mHCM7th.parameters.LaneWidthAdjFac[1, nema], 2);
                    }
                    else
                    {
                        // Base saturation flow is shown only for movements that are neither
                        // protected nor permitted left turns.
                        if (!HCM7th_SignalSupportTrafficCharacteristics.IsProtectedLeftTurn(synLaneGroup) && !HCM7th_SignalSupportTrafficCharacteristics.IsPermittedLeftTurn(synLaneGroup))
                        {
                            writer.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synSignal.mHCM7th.parameters.CAVBaseSatFlow[1, nema]), MidpointRounding.AwayFromZero));
                        }
                        else
                        {
                            writer.FReportImage.AddRowString(string.Empty);
                        }
                        // The protected left-turn factor is shown only for a purely protected
                        // left. Any permitted component sends the value to the permitted row
                        // instead.
                        if (HCM7th_SignalSupportTrafficCharacteristics.IsProtectedLeftTurn(synLaneGroup) && !HCM7th_SignalSupportTrafficCharacteristics.IsPermittedLeftTurn(synLaneGroup))
                        {
                            writer.FReportImage.AddRowFloat(synSignal.mHCM7th.parameters.CAVProtLeftTurnAdjFac[1, nema], 2);
                        }
                        else
                        {
                            writer.FReportImage.AddRowString(string.Empty);
                        }
                        if (HCM7th_SignalSupportTrafficCharacteristics.IsPermittedLeftTurn(synLaneGroup))
                        {
                            writer.FReportImage.AddRowFloat(synSignal.mHCM7th.parameters.CAVPermLeftTurnAdjFac[1, nema], 2);
                        }
                        else
                        {
                            writer.FReportImage.AddRowString(string.Empty);
                        }
                    }
                    // The pedestrian-bicycle adjustment is left blank for NEMA 2, 4, 6 and 8.
                    // Every other NEMA shows the factor to two decimals.
                    switch (nema)
                    {
                        default:
                            writer.FReportImage.AddRowFloat(synSignal.mHCM7th.IntPedBikeSatFlowAdjN[1, nema], 2);
                            break;
                        case 2:
                        case 4:
                        case 6:
                        case 8:
                            writer.FReportImage.AddRowString(string.Empty);
                            break;
                    }
                    // The parking and bus adjustment is written for every movement, to two
                    // decimals.
                    writer.FReportImage.AddRowFloat(synSignal.mHCM7th.IntParkBusSatFlowAdjN[1, nema], 2);
                    // The work zone flag belongs to the approach, so it is written only in the
                    // column of the approach's prime direction, as Yes or No. The other columns of
                    // that approach get a blank cell.
                    if (synLaneGroup.LaneGroupApproach().FindPrimeDirection() == synLaneGroup.mLaneGroupDirection)
                    {
                        if (synLaneGroup.LaneGroupApproach().approachScenario.mHCM7thWorkZonePresentOnIntersectionApproach)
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
                    writer.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synSignal.mHCM7th.IntSatFlowN[1, nema]), MidpointRounding.AwayFromZero));
                    writer.FReportImage.AddRowFloat(synSignal.mHCM7th.IntVolumeN[1, nema], 0);
                    // The peak hour factor is stored as a percentage. A stored 92 is shown as
                    // 0.92.
                    writer.FReportImage.AddRowFloat(synLaneGroup.laneGroupScenario.mPeakHourFactor / 100.0, 2);
                    writer.FReportImage.AddRowFloat(synSignal.mHCM7th.IntPctHeavyVehN[1, nema], 0);
                    // Capacity is rounded to a whole number and capped at HCM7th_MAX_CAPACITY
                    // before display, so an oversized computed value shows as the cap.
                    capacity = (int)Math.Round(Convert.ToDouble(synSignal.mHCM7th.IntCapacityN[1, nema]), MidpointRounding.AwayFromZero);
                    if (capacity > CommonConstants.HCM7th_MAX_CAPACITY)
                    {
                        capacity = CommonConstants.HCM7th_MAX_CAPACITY;
                    }
                    // Right-turn movements that carry unsignalized volume get a blank capacity
                    // cell instead of a number. The same test blanks their lane-group capacity
                    // rows further down.
                    if (new DirectionEnum[2] { DirectionEnum.LN_RIGHT_TURN, DirectionEnum.LN_RIGHT_TURN_2 }.Contains(synLaneGroup.mLaneGroupDirection) && synLaneGroup.IsUnsigVolumeApplicable())
                    {
                        writer.FReportImage.AddRowString(string.Empty);
                    }
                    else
                    {
                        writer.FReportImage.AddRowInteger((int)capacity);
                    }
                    // The arrive-on-green proportion is written to two decimals.
                    writer.FReportImage.AddRowFloat(synSignal.mHCM7th.IntPortionOnGreenN[1, nema], 2);
                    // Timer slots 0 to 8 and lanes 1 to 3 are scanned. A cell is written for each
                    // timer lane whose phase assignment equals this movement's NEMA. Lane index 0
                    // is not read here; the phase section reads it later.
                    for (timerIndex = 0; timerIndex <= 8; timerIndex++)
                    {
                        for (timerLane = 1; timerLane <= 3; timerLane++)
                        {
                            if (synSignal.mHCM7th.TimerPhaseAssign[1, timerIndex, timerLane] != nema)
                            {
                                continue;
                            }
                            writer.FReportImage.AddRowFloat(synSignal.mHCM7th.TimerMvmtSatFlow[1, timerIndex, timerLane], 0);
                        }
                    }
                    // A second scan over the same timer lanes writes the lane-group result rows,
                    // from group volume down to LnGrp LOS, for each matching timer lane.
                    for (timerIndex = 0; timerIndex <= 8; timerIndex++)
                    {
                        for (timerLane = 1; timerLane <= 3; timerLane++)
                        {
                            if (synSignal.mHCM7th.TimerPhaseAssign[1, timerIndex, timerLane] != nema)
                            {
                                continue;
                            }
                            writer.FReportImage.AddRowFloat(synSignal.mHCM7th.TimerGroupVolume[1, timerIndex, timerLane], 0);
                            writer.FReportImage.AddRowFloat(synSignal.mHCM7th.TimerGroupSatFlow[1, timerIndex, timerLane], 0);
                            writer.FReportImage.AddRowFloat(synSignal.mHCM7th.TimerQueServeTime[1, timerIndex, timerLane], 1);
                            writer.FReportImage.AddRowFloat(synSignal.mHCM7th.TimerQueClearTime[1, timerIndex, timerLane], 1);
                            // Lane 1 shows the proportion of left turns in the inside lane, and
                            // lane 3 shows the proportion of right turns in the outside lane. A
                            // match on lane 2 gets a blank cell in the "Prop In Lane" row.
                            switch (timerLane)
                            {
                                default:
                                    writer.FReportImage.AddRowString(string.Empty);
                                    break;
                                case 1:
                                    writer.FReportImage.AddRowFloat(synSignal.mHCM7th.TimerPortionLeftsInsideLane[1, timerIndex], 2);
                                    break;
                                case 3:
                                    writer.FReportImage.AddRowFloat(synSignal.mHCM7th.TimerPortionRightsOutsideLane[1, timerIndex], 2);
                                    break;
                            }
                            // Blanks three rows at once: lane group capacity, V/C ratio and
                            // available capacity. This keeps the row count unchanged for right
                            // turns with unsignalized volume.
                            if (new DirectionEnum[2] { DirectionEnum.LN_RIGHT_TURN, DirectionEnum.LN_RIGHT_TURN_2 }.Contains(synLaneGroup.mLaneGroupDirection) && synLaneGroup.IsUnsigVolumeApplicable())
                            {
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                            }
                            else
                            {
                                writer.FReportImage.AddRowFloat(synSignal.mHCM7th.TimerGroupCapacity[1, timerIndex, timerLane], 0);
                                writer.FReportImage.AddRowFloat(synSignal.mHCM7th.TimerVolumeToCapacity(timerIndex, timerLane), 2);
                                writer.FReportImage.AddRowFloat(synSignal.mHCM7th.TimerGroupAvailCapacity[1, timerIndex, timerLane], 0);
                            }
                            // The platoon ratio is looked up through the movement's local index in
                            // the project's HCM 7th signal data. It is then rounded half up to two
                            // decimals. For example, 1.335 becomes floor(0.5 + 133.5) / 100 =
                            // 1.34.
                            platoonRatio = synSignal.mHCM7th.GetMovementPlatoonRatio(HCM7th_SignalSupportParseData.GetCurrentLocalIndex(SynchroDesktopSession.ProjectModel.HCM7thSignalNodeData, synSignal, synLaneGroup));
                            writer.FReportImage.AddRowFloat(Math.Floor(0.5 + platoonRatio * 100.0) / 100.0, 2);
                            writer.FReportImage.AddRowFloat(synSignal.mHCM7th.TimerGroupFilterFactor[1, timerIndex, timerLane], 2);
                            writer.FReportImage.AddRowFloat(synSignal.mHCM7th.TimerGroupUniformDelay[1, timerIndex, timerLane], 1);
                            writer.FReportImage.AddRowFloat(synSignal.mHCM7th.TimerGroupIncDelay[1, timerIndex, timerLane], 1);
                            writer.FReportImage.AddRowFloat(synSignal.mHCM7th.TimerGroupD3Delay[1, timerIndex, timerLane], 1);
                            // Back of queue is computed as (uniform queue + incremental queue) ×
                            // queue factor + initial-queue term. For example, (4.0 + 1.0) × 1.2 +
                            // 0.5 gives 6.5 vehicles per lane.
                            backOfQueue = (synSignal.mHCM7th.TimerGroupUniformQueue[1, timerIndex, timerLane] + synSignal.mHCM7th.TimerGroupIncQueue[1, timerIndex, timerLane]) * (double)synSignal.mHCM7th.TimerGroupQueFactor[1, timerIndex, timerLane] + (double)synSignal.mHCM7th.TimerGroupQ3Queue[1, timerIndex, timerLane];
                            writer.FReportImage.AddRowFloat(backOfQueue, 1);
                            // The unsignalized movement delay is shown only when the movement
                            // carries unsignalized volume and the user chose to include that
                            // delay. Otherwise the cell is blank.
                            if (synLaneGroup.IsUnsigVolumeApplicable() && synLaneGroup.laneGroupScenario.mHCM7thUnsigDelayChooseToInclude)
                            {
                                writer.FReportImage.AddRowFloat(synSignal.mHCM7th.IntUnsigDelayN[1, nema], 2);
                            }
                            else
                            {
                                writer.FReportImage.AddRowString(string.Empty);
                            }
                            // For unsignalized-volume movements, the lane-group delay comes from
                            // the scenario's stored value in hundredths of a second. For example,
                            // 1250 is shown as 12.5 s, with LOS computed from that delay. When the
                            // user excluded the delay, 0.0 is shown with a blank LOS.
                            if (synLaneGroup.IsUnsigVolumeApplicable())
                            {
                                if (synLaneGroup.laneGroupScenario.mHCM7thUnsigDelayChooseToInclude)
                                {
                                    writer.FReportImage.AddRowFloat(synLaneGroup.laneGroupScenario.mHCM7thIntUnsigDelayN / 100.0, 1);
                                    writer.FReportImage.AddRowString(synSignal.mHCM7th.LOSByDelay(synLaneGroup.laneGroupScenario.mHCM7thIntUnsigDelayN / 100f));
                                }
                                else
                                {
                                    writer.FReportImage.AddRowFloat(0.0, 1);
                                    writer.FReportImage.AddRowString(string.Empty);
                                }
                            }
                            else
                            {
                                // For signalized movements, the timer control delay is shown. LOS
                                // is forced to "F" whenever v/c exceeds 1.0, whatever the delay. A
                                // v/c of 0 or below leaves LOS blank. Otherwise the movement's own
                                // LOS is used.
                                writer.FReportImage.AddRowFloat(synSignal.mHCM7th.TimerControlDelay(timerIndex, timerLane), 1);
                                if (synSignal.mHCM7th.TimerVolumeToCapacity(timerIndex, timerLane) > 1.0)
                                {
                                    writer.FReportImage.AddRowString("F");
                                }
                                else if (synSignal.mHCM7th.TimerVolumeToCapacity(timerIndex, timerLane) > 0f)
                                {
                                    writer.FReportImage.AddRowString(synSignal.mHCM7th.MovementLOS(approachId, direction));
                                }
                                else
                                {
                                    writer.FReportImage.AddRowString(string.Empty);
                                }
                            }
                        }
                    }
                    // Approach volume, delay and LOS appear only in the prime movement's column.
                    // Every other column writes three blanks so the rows stay aligned.
                    if (nema == primeNema)
                    {
                        writer.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synSignal.mHCM7th.IntApproachVolume[1, approachNema]), MidpointRounding.AwayFromZero));
                        approachDelay = synSignal.mHCM7th.IntApproachDelay[1, approachNema];
                        writer.FReportImage.AddRowFloat(approachDelay, 1);
                        // LOS is left blank for an approach with zero volume, because its delay
                        // carries no meaning. Otherwise LOS is graded from the approach delay.
                        if (synSignal.mHCM7th.IntApproachVolume[1, approachNema] == 0f)
                        {
                            writer.FReportImage.AddRowString(string.Empty);
                        }
                        else
                        {
                            writer.FReportImage.AddRowString(synSignal.mHCM7th.LOSByDelay(approachDelay));
                        }
                    }
                    else
                    {
                        writer.FReportImage.AddRowString(string.Empty);
                        writer.FReportImage.AddRowString(string.Empty);
                        writer.FReportImage.AddRowString(string.Empty);
                    }
                    // Returns the row cursor to the section top, ready for the next column.
                    writer.FReportImage.ToSectionTopRow();
                }
                // After all movement columns, the cursor moves below the movement section, and a
                // new section begins with its own label column for the phase timer rows.
                writer.FReportImage.ToSectionBottomRow();
                writer.FReportImage.StartNewSection();
                writer.FReportImage.AddRowString("Timer - Assigned Phs");
                writer.FReportImage.AddRowString("Phs Duration (G+Y+Rc), s");
                writer.FReportImage.AddRowString("Change Period (Y+Rc), s");
                writer.FReportImage.AddRowString("Max Green Setting (Gmax), s");
                writer.FReportImage.AddRowString("Max Q Clear Time (g_c+I1), s");
                writer.FReportImage.AddRowString("Green Ext Time (p_c), s");
                writer.FReportImage.SetSectionBottom();
                writer.FReportImage.FinishFirstColumn();
                // One column per NEMA phase, 1 to 8. A phase with no timer assigned on lane 0 gets
                // an empty column.
                for (index = 1; index <= 8; index++)
                {
                    writer.FReportImage.ToSectionTopRow();
                    writer.FReportImage.StartColumn();
                    // The timer slots are searched for the one whose lane-0 assignment equals this
                    // phase, and that timer's values are written. If more than one slot matches,
                    // each match appends its own set of cells.
                    for (timerIndex = 0; timerIndex <= 8; timerIndex++)
                    {
                        if (synSignal.mHCM7th.TimerPhaseAssign[1, timerIndex, 0] == index)
                        {
                            writer.FReportImage.AddRowInteger(synSignal.mHCM7th.TimerPhaseAssign[1, timerIndex, 0]);
                            writer.FReportImage.AddRowFloat(synSignal.mHCM7th.TimerDuration[1, timerIndex], 1);
                            // When the check on intergreen against the yellow plus red time
                            // passes, the change period and max green are written as numbers.
                            // Otherwise both are written as text with a "* " prefix and one
                            // decimal (F1), to flag the adjusted values.
                            if (SynConstants.DoHCM7thIsCurrentPhaseInterGreenEqualToSumOfRedAndYellowTimes(timerIndex, synSignal.mHCM7th))
                            {
                                writer.FReportImage.AddRowFloat(synSignal.mHCM7th.TimerIntergreen[1, timerIndex], 1);
                                writer.FReportImage.AddRowFloat(synSignal.mHCM7th.TimerMaxGreen[1, timerIndex], 1);
                            }
                            else
                            {
                                writer.FReportImage.AddRowString("* " + synSignal.mHCM7th.TimerIntergreen[1, timerIndex].ToString("F1"));
                                writer.FReportImage.AddRowString("* " + synSignal.mHCM7th.TimerMaxGreen[1, timerIndex].ToString("F1"));
                            }
                            // Lane index 0 of the queue clearance array holds the phase-level
                            // value used for "Max Q Clear Time".
                            writer.FReportImage.AddRowFloat(synSignal.mHCM7th.TimerQueClearTime[1, timerIndex, 0], 1);
                            writer.FReportImage.AddRowFloat(synSignal.mHCM7th.TimerGreenExtension[1, timerIndex], 1);
                        }
                    }
                }
                // Leaves the phase section and starts a new section for the intersection-wide
                // summary lines.
                writer.FReportImage.ToSectionBottomRow();
                writer.FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
                writer.FReportImage.AddRowString("Intersection Summary");
                // The node delay and its LOS are written as single text rows, with the value after
                // tab separators and a control character that the report renderer lays out.
                writer.FReportImage.AddRowString("HCM 7th Control Delay, s/veh\t\t\t\u0006" + synSignal.mHCM7th.NodeDelay().ToString("F1"));
                writer.FReportImage.AddRowString("HCM 7th LOS\t\t\t\u0006" + synSignal.mHCM7th.LOSByDelay(synSignal.mHCM7th.NodeDelay()));
                // Gathers the channelized right turns that are not signalized into two
                // comma-separated movement lists. One list holds those whose unsignalized delay is
                // included in the delay totals, the other those whose delay is excluded.
                excludedMovements = string.Empty;
                includedMovements = string.Empty;
                // Approach slots 1 to 9 are scanned; empty slots are skipped.
                for (index = 1; index <= 9; index++)
                {
                    if (synSignal.mApproachs[index] != null)
                    {
                        // The lane group in the approach's rightmost direction is read. Whether it
                        // is a channelized right turn is then decided by the approach settings.
                        synLaneGroup = (SynLaneGroup)synSignal.mApproachs[index].lngrps[(int)synSignal.mApproachs[index].FindRightestDirection()];
                        // An approach is skipped unless its rightmost group is a right channel.
                        // Channels of the signalized type are also skipped, because their delay is
                        // already part of the signalized results.
                        if (!synSignal.mApproachs[index].LaneGroupIsRightChannel(synSignal.mApproachs[index].FindRightestDirection()) || synSignal.mApproachs[index].mRightChannelType == GrapHelpUnitUnit.RT_CHANNELIZED_SIGNAL)
                        {
                            continue;
                        }
                        // Each list gets ", " before every entry after the first. For example, two
                        // included movements give "A, B" inside the brackets of the note.
                        if (synLaneGroup.laneGroupScenario.mHCM7thUnsigDelayChooseToInclude)
                        {
                            if (includedMovements != string.Empty)
                            {
                                includedMovements += ", ";
                            }
                            includedMovements += GrapHelpUnitUnit.MovementStr(synSignal.mApproachs[index].mApproachId, synLaneGroup.mLaneGroupDirection);
                        }
                        else
                        {
                            if (excludedMovements != string.Empty)
                            {
                                excludedMovements += ", ";
                            }
                            excludedMovements += GrapHelpUnitUnit.MovementStr(synSignal.mApproachs[index].mApproachId, synLaneGroup.mLaneGroupDirection);
                        }
                    }
                }
                // The Notes section is written only when at least one note applies: a signal-level
                // note from the writer's check, or a non-empty included or excluded list. Each
                // note below is then added independently by its own flag.
                if (writer.DoAreAnyNotesApplicableToSignalHCM7thReport(synSignal) || includedMovements != string.Empty || excludedMovements != string.Empty)
                {
                    writer.FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
                    writer.FReportImage.AddRowString("Notes");
                    // Each user-approval flag stored on the node scenario adds one fixed sentence
                    // describing the change the user accepted before the computation.
                    if (synSignal.nodeScenario.mHCM7th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen)
                    {
                        writer.FReportImage.AddRowString("User approved pedestrian interval to be less than phase max green.");
                    }
                    if (synSignal.nodeScenario.mHCM7thTurningMovementVolumeAdjustmentsApprovedByUser)
                    {
                        writer.FReportImage.AddRowString("User approved volume balancing among the lanes for turning movement.");
                    }
                    if (synSignal.nodeScenario.mHCM7thPermittedProtectedFromSharedLaneConvertedToProtected)
                    {
                        writer.FReportImage.AddRowString("User approved coversion from 'Pt-Pm' to 'Perm' turn type from shared lane.");
                    }
                    // The U-turn note requires both that a U-turn movement actually exists and
                    // that the user chose to ignore U-turns.
                    if (HCMSignalizedCommon.VerifyIfUTurnExists(synSignal) && synSignal.nodeScenario.mHCM7thUserApprovedIgnoreUTurns)
                    {
                        writer.FReportImage.AddRowString("User approved ignoring U-Turning movement.");
                    }
                    // This note starts with "*" to match the starred phase cells written in the
                    // timer section above.
                    if (SynConstants.DoHCM7thIsClearanceTimesChanged(synSignal.mHCM7th))
                    {
                        writer.FReportImage.AddRowString("* HCM 7th computational engine requires equal clearance times for the phases crossing the barrier.");
                    }
                    if (synSignal.nodeScenario.mHCM7thUserApprovedOverlapModification)
                    {
                        writer.FReportImage.AddRowString("User approved changes to right turn type.");
                    }
                    // The shared left-right note is checked per approach. It can therefore appear
                    // once for each approach that has the flag set.
                    for (index = 1; index <= 9; index++)
                    {
                        if (synSignal.mApproachs[index] != null && synSignal.mApproachs[index].approachScenario.mHCM7thFlagUserApprovedThruOnSharedLR)
                        {
                            writer.FReportImage.AddRowString("Shared L-R not supported by HCM Engine. Results calculated based on Contoso's interpretation of HCM 7th to continue analysis.");
                        }
                    }
                    // The included and excluded lists from the earlier scan are written as
                    // bracketed sentences. Each one appears only when its list is non-empty.
                    if (includedMovements != string.Empty)
                    {
                        writer.FReportImage.AddRowString("Unsignalized Delay for [" + includedMovements + "] is included in calculations of the approach delay and intersection delay.");
                    }
                    if (excludedMovements != string.Empty)
                    {
                        writer.FReportImage.AddRowString("Unsignalized Delay for [" + excludedMovements + "] is excluded from calculations of the approach delay and intersection delay.");
                    }
                }
                // Column pictures are enabled again, and the signal and its time plan are attached
                // to the image, so lane pictures can be drawn. Color output is used only when the
                // report display is set to color.
                writer.FReportImage.bDoColumnPic = true;
                // Rendering to the print context is the final step. All rows and sections must be
                // complete before this call.
                writer.FReportImage.SetReportImageNode(synSignal, (SynTimePlan)synSignal.GetTimePlan(), writer.FReportInfo.Display == eReportDisplay.rptColor);
                writer.FReportImage.Render(writer.FPrintContext, writer.FReportInfo);
            }
        }
    }
}
