/*
 * Builds the HCM 7th edition signalized intersection detail report for one node and renders it
 * through the writer's shared report image and print context. The HCM 7th computation runs on the
 * signal first, and any message it returns replaces the whole report with that single line.
 * Otherwise three parts follow in order: a movement table, a timer table and an intersection
 * summary with optional notes. Each table is built the same way: a first column of row labels,
 * then data columns where each cell is added (or skipped) in the same order as the labels. Label
 * order and the add/skip sequence in the data loops must therefore be changed together.
 */
using System;
using System.Linq;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Synchro.DataModels.TIA;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using SynchroStudioCore.Common.HCM;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudio.Synchro.Models;

namespace SynchroStudio.Synchro
{
    public partial class SynTReportWriter : ISynReportWriter, IDisposable
    {
        private sealed partial class ReportBuilder
        {
            /// <summary>
            /// Returns without output for any node that is not a SynSignal. For a signal, every
            /// value shown comes from the signal's mHCM7th results and lane-group scenario data
            /// once PerformHCM7thComputation succeeds.
            /// </summary>
            internal void WriteHCM7thSignalizedReport(SynchroStudioCore.Models.V12.Core.CoreIntersection node)
            {
                // Clearing comes before the type check, so a non-signal node leaves an empty
                // report image. Rows from an earlier report cannot leak into this one.
                writer.FReportImage.clear();
                if (!(node is SynchroStudioCore.Synchro.SynSignal))
                {
                    return;
                }

                // The secondary title is set before the computation, so the error page below also
                // carries the intersection name.
                writer.FPrintContext.SetTitle2(node.GetIntNameEx(true));
                SynSignal signal = (SynSignal)node;
                // The signal is passed by ref to the engine. Any non-empty return value is treated
                // as a failure message, and an empty string means the results in signal.mHCM7th
                // are ready to read.
                String errorMessage = HCMSignalizedComputation.PerformHCM7thComputation(ref signal, true);
                if (errorMessage != string.Empty)
                {
                    // The error page has no column header and a single text row. It is rendered
                    // immediately, so none of the tables below are built.
                    writer.FReportImage.title = string.Empty;
                    writer.FPrintContext.SetTitle("HCM 7th Signalized Intersection Capacity Analysis");
                    writer.FReportImage.NoColumnHeader();
                    writer.FReportImage.AddRowString(errorMessage);
                    writer.FReportImage.Render(writer.FPrintContext, writer.FReportInfo);
                    return;
                }
                // CalcHCMDelay runs only after a successful computation, before any delay or LOS
                // value is read for the report.
                signal.CalcHCMDelay();
                writer.FReportImage.title = " ";
                writer.FPrintContext.SetTitle("HCM 7th Signalized Intersection Capacity Analysis");
                // The first column of the movement table holds only labels. Each data column later
                // adds one cell per label in this same order, starting from this "Movement" header
                // row.
                writer.FReportImage.AddRowString("Movement");
                writer.FReportImage.bDoColumnPic = true;
                // UsedRows() is read before the "Lane Configurations" label is added, so
                // laneConfigRow holds the count of rows already used, which is the position the
                // next row takes. It is set together with bDoColumnPic.
                writer.FReportImage.laneConfigRow = writer.FReportImage.UsedRows();
                writer.FReportImage.AddRowString("Lane Configurations");
                writer.FReportImage.AddRowString("Traffic Volume (veh/h)");
                writer.FReportImage.AddRowString("Future Volume (veh/h)");
                writer.FReportImage.AddRowString("Number");
                writer.FReportImage.AddRowString("Initial Q, veh");
                // The row layout depends on the network's CAV proportion. At zero or below there
                // is one "Lane Width Adj." row; above zero three CAV rows replace it, and the data
                // loop checks the same condition so the columns stay aligned.
                if (((SynchroStudioCore.Models.V12.Core.CoreNetwork)writer.FReportWriterNet).mCAVProportion <= 0)
                    writer.FReportImage.AddRowString("Lane Width Adj.");
                else
                {
                    // The CAV percentage is inserted into the label text, so a proportion of 25
                    // gives "CAV(25%) Base Sat Fl (vphpl)".
                    writer.FReportImage.AddRowString(string.Format("CAV({0}%) Base Sat Fl (vphpl)", ((SynchroStudioCore.Models.V12.Core.CoreNetwork)writer.FReportWriterNet).mCAVProportion));
                    writer.FReportImage.AddRowString(string.Format("CAV({0}%) Prot LT Lane Adj.", ((SynchroStudioCore.Models.V12.Core.CoreNetwork)writer.FReportWriterNet).mCAVProportion));
                    writer.FReportImage.AddRowString(string.Format("CAV({0}%) Perm LT Lane Adj.", ((SynchroStudioCore.Models.V12.Core.CoreNetwork)writer.FReportWriterNet).mCAVProportion));
                }
                writer.FReportImage.AddRowString("Ped-Bike Adj (A_pbT)");
                writer.FReportImage.AddRowString("Parking Bus Adj");
                writer.FReportImage.AddRowString("Work Zone On Approach");
                writer.FReportImage.AddRowString("Lanes Open During Work Zone");
                writer.FReportImage.AddRowString("Adj Sat Flow, veh/h/ln");
                writer.FReportImage.AddRowString("Adj Flow Rate, veh/h");
                writer.FReportImage.AddRowString("Peak Hour Factor");
                writer.FReportImage.AddRowString("Percent Heavy Veh, %");
                writer.FReportImage.AddRowString("Opposing Right Turn Influence");
                writer.FReportImage.AddRowString("Cap, veh/h");
                writer.FReportImage.AddRowString("HCM Platoon Ratio");
                writer.FReportImage.AddRowString("Prop Arrive On Green");
                writer.FReportImage.AddRowString("Unsig. Movement Delay");
                writer.FReportImage.AddRowString("Ln Grp Delay, s/veh");
                writer.FReportImage.AddRowString("Ln Grp LOS");
                writer.FReportImage.AddRowString("Approach Vol, veh/h");
                writer.FReportImage.AddRowString("Approach Delay, s/veh");
                writer.FReportImage.AddRowString("Approach LOS");

                // Marks where the label column ends and closes it, so the data columns set up next
                // can be filled beside it.
                writer.FReportImage.SetSectionBottom();
                writer.FReportImage.FinishFirstColumn();
                SetOf<TReportOptionsEnum> reportOptions = new SetOf<TReportOptionsEnum>();
                reportOptions.Add(TReportOptionsEnum.irVolumeInputs);
                // The column setup fills mReportImageColNum together with mReportColumnAppId and
                // mReportColumnDir. The loop below reads those to know which approach and
                // direction each data column represents.
                writer.DoReportSetupColumns(TReportType.rptHCM7thSignalizedDetail, reportOptions, signal);
                int column = 0;
                // Visits columns 0 to mReportImageColNum - 1. When the count is zero, no data
                // columns are written and the label column stands alone.
                while (column <= writer.FReportImage.mReportImageColNum - 1)
                {
                    writer.FReportImage.StartColumn();
                    // Each column restarts at the first row of the section, so its first cell
                    // lines up with the "Movement" label.
                    writer.FReportImage.SetCurFirstRow();
                    int approachId = writer.FReportImage.mReportColumnAppId[column];
                    DirectionEnum direction = writer.FReportImage.mReportColumnDir[column];
                    // GetLG can give null for a column. That column then gets no cells, but the
                    // index still advances so the next column keeps its own approach and
                    // direction.
                    SynLaneGroup laneGroup = (SynLaneGroup)signal.GetLG(approachId, direction);
                    if (laneGroup != null)
                    {
                        writer.FReportImage.AddRowString(GrapHelpUnitUnit.MovementStr(approachId, direction));
                        SynApproach approach = laneGroup.SLaneGroupSApproach();
                        // Shared-lane marks wrap the lane count. A shared left neighbour adds "<"
                        // in front and a shared right neighbour adds ">" after, so a group shared
                        // on both sides shows as "<" + count + ">".
                        string laneConfig = GrapHelpUnitUnit.dStr(laneGroup.mLaneGroupLanesNumber);
                        DirectionEnum rightShareDirection = DirectionEnum.LN_NONE;
                        DirectionEnum leftShareDirection = DirectionEnum.LN_NONE;
                        // GetShareDirections fills the two neighbouring directions, or leaves
                        // LN_NONE. The LN_NONE checks keep the lngrps lookups from using a missing
                        // direction.
                        laneGroup.SLaneGroupSApproach().GetShareDirections(direction, ref rightShareDirection, ref leftShareDirection);
                        if (leftShareDirection != DirectionEnum.LN_NONE && approach.lngrps[(int)leftShareDirection].mIsSharedBySettings)
                            laneConfig = "<" + laneConfig;
                        if (rightShareDirection != DirectionEnum.LN_NONE && approach.lngrps[(int)rightShareDirection].mIsSharedBySettings)
                            laneConfig += ">";
                        writer.FReportImage.AddRowString(laneConfig);
                        // Both volume rows are always filled, even for movements the engine does
                        // not map.
                        writer.FReportImage.AddRowInteger(laneGroup.laneGroupScenario.mLaneGroupVolume, 0);
                        writer.FReportImage.AddRowInteger(SynTIAIntegrationDMUnit.GetFutureVolume(laneGroup), 0);
                        // A NEMA number of 0 means the engine has no movement for this approach
                        // and direction. That column gets blank cells instead of the computed rows
                        // that follow.
                        int nemaMovement = signal.mHCM7th.ApproachMovementToNema(approachId, direction);
                        if (nemaMovement == 0)
                        {
                            writer.FReportImage.AddRowString(string.Empty);
                            writer.FReportImage.AddRowString(string.Empty);
                            writer.FReportImage.AddRowString(string.Empty);
                            writer.FReportImage.AddRowString(string.Empty);
                            writer.FReportImage.AddRowString(string.Empty);
                            writer.FReportImage.AddRowString(string.Empty);
                            writer.FReportImage.AddRowString(string.Empty);
                            writer.FReportImage.AddRowString(string.Empty);
                            writer.FReportImage.AddRowString(string.Empty);
                            writer.FReportImage.AddRowString(string.Empty);
                            writer.FReportImage.AddRowString(string.Empty);
                            writer.FReportImage.AddRowString(string.Empty);
                            writer.FReportImage.AddRowString(string.Empty);
                            writer.FReportImage.AddRowString(string.Empty);
                            writer.FReportImage.AddRowString(string.Empty);
                        }
                        else
                        {
                            // The prime direction's NEMA number decides which column of the
                            // approach carries the approach totals. The LN_NONE lookup gives the
                            // index used for the approach-level arrays IntApproachVolume and
                            // IntApproachDelay.
                            DirectionEnum primeDirection = approach.FindPrimeDirection();
                            int primeNema = signal.mHCM7th.ApproachMovementToNema(approachId, primeDirection);
                            int approachNema = signal.mHCM7th.ApproachMovementToNema(approachId, DirectionEnum.LN_NONE);
                            writer.FReportImage.AddRowInteger(nemaMovement, 0);
                            // Engine values are rounded away from zero before display, so an
                            // initial queue of 2.5 shows as 3 and 2.4 shows as 2. The first array
                            // index is always 1 throughout this report.
                            writer.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(signal.mHCM7th.IntInitialQueN[1, nemaMovement]), MidpointRounding.AwayFromZero), 0);
                            if (((SynchroStudioCore.Models.V12.Core.CoreNetwork)writer.FReportWriterNet).mCAVProportion <= 0)
                                writer.FReportImage.AddRowFloat(signal.mHCM7th.parameters.LaneWidthAdjFac[1, nemaMovement], 2);
                            else
                            {
                                // Base saturation flow is shown only for lane groups that are
                                // neither protected nor permitted left turns. Left-turn groups
                                // leave that cell blank.
                                if ((!HCM7th_SignalSupportTrafficCharacteristics.IsProtectedLeftTurn(laneGroup) && !HCM7th_SignalSupportTrafficCharacteristics.IsPermittedLeftTurn(laneGroup)))
                                    writer.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(signal.mHCM7th.parameters.CAVBaseSatFlow[1, nemaMovement]), MidpointRounding.AwayFromZero), 0);
                                else
                                    writer.FReportImage.AddRowString(string.Empty);

                                // The protected left-turn factor appears only for purely protected
                                // left turns. A group that is both protected and permitted gets a
                                // blank here and shows the permitted factor in the next row.
                                if ((HCM7th_SignalSupportTrafficCharacteristics.IsProtectedLeftTurn(laneGroup) && !HCM7th_SignalSupportTrafficCharacteristics.IsPermittedLeftTurn(laneGroup)))
                                    writer.FReportImage.AddRowFloat(signal.mHCM7th.parameters.CAVProtLeftTurnAdjFac[1, nemaMovement], 2);
                                else
                                    writer.FReportImage.AddRowString(string.Empty);

                                if ((HCM7th_SignalSupportTrafficCharacteristics.IsPermittedLeftTurn(laneGroup)))
                                    writer.FReportImage.AddRowFloat(signal.mHCM7th.parameters.CAVPermLeftTurnAdjFac[1, nemaMovement], 2);
                                else
                                    writer.FReportImage.AddRowString(string.Empty);
                            }
                            // For NEMA movements 2, 4, 6 and 8 the pedestrian-bicycle cell is
                            // blank. Every other mapped movement shows IntPedBikeSatFlowAdjN to
                            // two decimals.
                            switch (nemaMovement)
                            {
                                case 2:
                                case 4:
                                case 6:
                                case 8:
                                    writer.FReportImage.AddRowString(string.Empty);
                                    break;
                                default:
                                    writer.FReportImage.AddRowFloat(signal.mHCM7th.IntPedBikeSatFlowAdjN[1, nemaMovement], 2);
                                    break;
                            }
                            writer.FReportImage.AddRowFloat(signal.mHCM7th.IntParkBusSatFlowAdjN[1, nemaMovement], 2);
                            // The work-zone Yes/No is printed only in the column of the approach's
                            // prime direction, so each approach shows it once.
                            if (laneGroup.LaneGroupApproach().FindPrimeDirection() == laneGroup.mLaneGroupDirection)
                            {
                                if (laneGroup.LaneGroupApproach().approachScenario.mHCM7thWorkZonePresentOnIntersectionApproach)
                                    writer.FReportImage.AddRowString("Yes");
                                else
                                    writer.FReportImage.AddRowString("No");
                            }
                            else
                                writer.FReportImage.AddRowString(string.Empty);

                            // The lanes-open count is blank for right-turn groups, for approaches
                            // without a work zone, and for work-zone groups with zero lanes.
                            // Otherwise the overridable lane count is shown as an integer.
                            if (((new DirectionEnum[] { DirectionEnum.LN_RIGHT_TURN, DirectionEnum.LN_RIGHT_TURN_2 }).Contains(laneGroup.mLaneGroupDirection)) ||
                                ((laneGroup.LaneGroupApproach().approachScenario.mHCM7thWorkZonePresentOnIntersectionApproach == false)) ||
                                (laneGroup.LaneGroupApproach().approachScenario.mHCM7thWorkZonePresentOnIntersectionApproach == true && laneGroup.mLaneGroupLanesNumber == 0))
                                writer.FReportImage.AddRowString(string.Empty);
                            else
                                writer.FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(laneGroup.laneGroupScenario.mHCM7thNumberOfLanesOpenDuringWorkZone), 0);

                            writer.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(signal.mHCM7th.IntSatFlowN[1, nemaMovement]), MidpointRounding.AwayFromZero), 0);
                            writer.FReportImage.AddRowFloat(signal.mHCM7th.IntVolumeN[1, nemaMovement], 0);
                            // The stored peak hour factor is divided by 100 for display, so a
                            // stored 92 prints as 0.92.
                            writer.FReportImage.AddRowFloat((double)laneGroup.laneGroupScenario.mPeakHourFactor / 100f, 2);
                            writer.FReportImage.AddRowFloat(signal.mHCM7th.IntPctHeavyVehN[1, nemaMovement], 0);
                            // The opposing right-turn influence is shown only for NEMA movements
                            // 1, 3, 5 and 7, and only the exact string "Yes" prints Yes. Any other
                            // stored value prints No.
                            switch (nemaMovement)
                            {
                                case 1:
                                case 3:
                                case 5:
                                case 7:
                                    if (signal.mHCM7th.IntRightLaneInfluenceN[1, nemaMovement] == "Yes")
                                        writer.FReportImage.AddRowString("Yes");
                                    else
                                        writer.FReportImage.AddRowString("No");
                                    break;
                                default:
                                    writer.FReportImage.AddRowString(string.Empty);
                                    break;
                            }
                            // Capacity is rounded away from zero, then clipped to
                            // HCM7th_MAX_CAPACITY. Any engine value above that limit displays as
                            // the limit itself.
                            long capacity = (int)Math.Round(Convert.ToDouble(signal.mHCM7th.IntCapacityN[1, nemaMovement]), MidpointRounding.AwayFromZero);
                            if (capacity > SynchroStudioCore.Common.Constants.CommonConstants.HCM7th_MAX_CAPACITY)
                                capacity = SynchroStudioCore.Common.Constants.CommonConstants.HCM7th_MAX_CAPACITY;

                            // A right-turn group where unsignalized volume applies gets a blank
                            // capacity cell. The clipped capacity is shown for every other group.
                            if ((new DirectionEnum[] { DirectionEnum.LN_RIGHT_TURN, DirectionEnum.LN_RIGHT_TURN_2 }).Contains(laneGroup.mLaneGroupDirection) &&
                                laneGroup.IsUnsigVolumeApplicable())
                            {
                                writer.FReportImage.AddRowString(string.Empty);
                            }
                            else
                                writer.FReportImage.AddRowInteger((int)capacity, 0);

                            // The platoon ratio is looked up by the lane group's local index in
                            // the project's HCM 7th signal node data. It is then rounded half up
                            // to two decimals, so 0.667 becomes floor(0.5 + 66.7) / 100 = 0.67.
                            double harcodedPCR = signal.mHCM7th.GetMovementPlatoonRatio(HCM7th_SignalSupportParseData.GetCurrentLocalIndex(SynchroDesktopSession.ProjectModel.HCM7thSignalNodeData, signal, laneGroup));
                            writer.FReportImage.AddRowFloat(Math.Floor(0.5 + harcodedPCR * 100) / 100, 2);
                            writer.FReportImage.AddRowFloat(signal.mHCM7th.IntPortionOnGreenN[1, nemaMovement], 2);
                            // The unsignalized movement delay appears only when unsignalized
                            // volume applies and the user chose to include it. Every other case
                            // leaves the cell blank.
                            if (laneGroup.IsUnsigVolumeApplicable() &&
                                laneGroup.laneGroupScenario.mHCM7thUnsigDelayChooseToInclude)
                                writer.FReportImage.AddRowFloat(signal.mHCM7th.IntUnsigDelayN[1, nemaMovement], 2);
                            else
                                writer.FReportImage.AddRowString(string.Empty);
                            // For unsignalized-applicable groups, delay and LOS come from the
                            // lane-group scenario rather than the engine's movement results.
                            if (laneGroup.IsUnsigVolumeApplicable())
                            {
                                if (laneGroup.laneGroupScenario.mHCM7thUnsigDelayChooseToInclude)
                                {
                                    // The included unsignalized delay is stored in hundredths of a
                                    // second, so a stored 1250 prints as 12.5 s/veh. Its LOS is
                                    // looked up from that same converted value.
                                    writer.FReportImage.AddRowFloat(laneGroup.laneGroupScenario.mHCM7thIntUnsigDelayN / 100d, 1);
                                    writer.FReportImage.AddRowString(signal.mHCM7th.LOSByDelay(laneGroup.laneGroupScenario.mHCM7thIntUnsigDelayN / 100f));
                                }
                                else
                                {
                                    // An excluded unsignalized delay shows as 0.0 with a blank
                                    // LOS, not as the stored value.
                                    writer.FReportImage.AddRowFloat((float)0, 1);
                                    writer.FReportImage.AddRowString(string.Empty);
                                }
                            }
                            else
                            {
                                // All other groups take control delay and LOS from the engine by
                                // approach and direction.
                                writer.FReportImage.AddRowFloat(signal.mHCM7th.MovementControlDelay(approachId, direction), 1);
                                writer.FReportImage.AddRowString(signal.mHCM7th.MovementLOS(approachId, direction));
                            }
                            // The three approach rows are filled only in the column whose NEMA
                            // number equals the prime direction's. This prints the approach
                            // volume, delay and LOS once per approach.
                            if (nemaMovement == primeNema)
                            {
                                writer.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(signal.mHCM7th.IntApproachVolume[1, approachNema]), MidpointRounding.AwayFromZero), 0);
                                float approachDelay = signal.mHCM7th.IntApproachDelay[1, approachNema];
                                writer.FReportImage.AddRowFloat(approachDelay, 1);
                                // An approach with zero volume keeps its delay cell but gets no
                                // LOS letter.
                                if (signal.mHCM7th.IntApproachVolume[1, approachNema] == 0.0f)
                                    writer.FReportImage.AddRowString(string.Empty);
                                else
                                    writer.FReportImage.AddRowString(signal.mHCM7th.LOSByDelay(approachDelay));
                            }
                            else
                            {
                                // Non-prime columns add blanks so the approach rows stay empty.
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                                writer.FReportImage.AddRowString(string.Empty);
                            }
                        }
                    }
                    column++;
                }

                // Moves below the movement table and opens a new section. The timer table
                // therefore starts under it instead of beside its columns.
                writer.FReportImage.ToSectionBottomRow();
                writer.FReportImage.StartNewSection();

                // The timer table's label column starts here. The first eleven labels pair with
                // the timer number plus the ten per-phase values added in the timer loop.
                writer.FReportImage.AddRowString("   Timer:");
                writer.FReportImage.AddRowString("Assigned Phs");
                writer.FReportImage.AddRowString("Case No");
                writer.FReportImage.AddRowString("Phs Duration (G+Y+Rc), s");
                writer.FReportImage.AddRowString("Change Period (Y+Rc), s");
                writer.FReportImage.AddRowString("Max Green (Gmax), s");
                writer.FReportImage.AddRowString("Max Allow Headway (MAH), s");
                writer.FReportImage.AddRowString("Max Q Clear (g_c+l1), s");
                writer.FReportImage.AddRowString("Green Ext Time (g_e), s");
                writer.FReportImage.AddRowString("Prob of Phs Call (p_c)");
                writer.FReportImage.AddRowString("Prob of Max Out (p_x)");
                int rowKind;
                int rowGroup = 1;
                // Three movement label blocks follow (left, through, right). Each starts a new
                // section with a heading row and two data labels, matching the skip-one-then-two
                // pattern in the timer loop.
                while (rowGroup <= 3)
                {
                    writer.FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
                    rowKind = rowGroup;
                    if (rowKind == 1)
                        writer.FReportImage.AddRowString("Left-Turn Movement Data");
                    else
                        if (rowKind == 2)
                        writer.FReportImage.AddRowString("Through Movement Data");
                    else
                            if (rowKind == 3)
                        writer.FReportImage.AddRowString("Right-Turn Movement Data");
                    writer.FReportImage.AddRowString("Assigned Mvmt");
                    writer.FReportImage.AddRowString("Mvmt Sat Flow, veh/h");

                    rowGroup++;
                }
                rowGroup = 1;
                // Three lane-group label blocks follow (left, middle, right). The left block adds
                // eight permitted left-turn rows and the right block adds three protected
                // right-turn rows, each framed by lines.
                while (rowGroup <= 3)
                {
                    writer.FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
                    rowKind = rowGroup;
                    if (rowKind == 1)
                        writer.FReportImage.AddRowString("Left Lane Group Data");
                    else
                            if (rowKind == 2)
                        writer.FReportImage.AddRowString("Middle Lane Group Data");
                    else
                                if (rowKind == 3)
                        writer.FReportImage.AddRowString("Right Lane Group Data");
                    writer.FReportImage.AddRowString("Assigned Mvmt");
                    writer.FReportImage.AddRowString("Lane Assignment");
                    writer.FReportImage.AddRowString("Lanes in Grp");
                    writer.FReportImage.AddRowString("Grp Vol (v), veh/h");
                    writer.FReportImage.AddRowString("Grp Sat Flow (s), veh/h/ln");
                    writer.FReportImage.AddRowString("Q Serve Time (g_s), s");
                    writer.FReportImage.AddRowString("Cycle Q Clear Time (g_c), s");
                    // These extra left-block labels must match the eight values written when i ==
                    // 1 in the timer loop.
                    if (rowKind == 1)
                    {
                        writer.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                        writer.FReportImage.AddRowString("Perm LT Sat Flow (s_l), veh/h/ln");
                        writer.FReportImage.AddRowString("Shared LT Sat Flow (s_sh), veh/h/ln");
                        writer.FReportImage.AddRowString("Perm LT Eff Green (g_p), s");
                        writer.FReportImage.AddRowString("Perm LT Serve Time (g_u), s");
                        writer.FReportImage.AddRowString("Perm LT Q Serve Time (g_ps), s");
                        writer.FReportImage.AddRowString("Time to First Blk (g_f), s");
                        writer.FReportImage.AddRowString("Serve Time pre Blk (g_fs), s");
                        writer.FReportImage.AddRowString("Prop LT Inside Lane (P_L)");
                        writer.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                    }
                    else
                            if (rowKind == 3)
                    {
                        // These extra right-block labels must match the three values written when
                        // i == 3 in the timer loop.
                        writer.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                        writer.FReportImage.AddRowString("Prot RT Sat Flow (s_R), veh/h/ln");
                        writer.FReportImage.AddRowString("Prot RT Eff Green (g_R), s");
                        writer.FReportImage.AddRowString("Prop RT Outside Lane (P_R)");
                        writer.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                    }
                    // These twenty labels, from lane group capacity down to initial queue clear
                    // time, are shared by all three lane groups. They match the twenty values
                    // written at the end of each lane-group pass.
                    writer.FReportImage.AddRowString("Lane Grp Cap (c), veh/h");
                    writer.FReportImage.AddRowString("V/C Ratio (X)");
                    writer.FReportImage.AddRowString("Avail Cap (c_a), veh/h");
                    writer.FReportImage.AddRowString("Upstream Filter (I)");
                    writer.FReportImage.AddRowString("Uniform Delay (d1), s/veh");
                    writer.FReportImage.AddRowString("Incr Delay (d2), s/veh");
                    writer.FReportImage.AddRowString("Initial Q Delay (d3), s/veh");
                    writer.FReportImage.AddRowString("Control Delay (d), s/veh");
                    writer.FReportImage.AddRowString("1st-Term Q (Q1), veh/ln");
                    writer.FReportImage.AddRowString("2nd-Term Q (Q2), veh/ln");
                    writer.FReportImage.AddRowString("3rd-Term Q (Q3), veh/ln");
                    // The back-of-queue label includes the network's queue length percentile, so a
                    // setting of 95 gives "%ile Back of Q (95%), veh/ln".
                    int queuePercentile = ((SynNetwork)signal.GetNodeNet()).GetQueueLengthPercentile();
                    writer.FReportImage.AddRowString("%ile Back of Q Factor (f_B%)");
                    writer.FReportImage.AddRowString("%ile Back of Q (" + Convert.ToString(queuePercentile) + "%), veh/ln");
                    writer.FReportImage.AddRowString("%ile Storage Ratio (RQ%)");
                    writer.FReportImage.AddRowString("Initial Q (Qb), veh");
                    writer.FReportImage.AddRowString("Final (Residual) Q (Qe), veh");
                    writer.FReportImage.AddRowString("Sat Delay (ds), s/veh");
                    writer.FReportImage.AddRowString("Sat Q (Qs), veh");
                    writer.FReportImage.AddRowString("Sat Cap (cs), veh/h");
                    writer.FReportImage.AddRowString("Initial Q Clear Time (tc), h");

                    rowGroup++;
                }
                // The timer label column is closed and the data columns are set up again with the
                // same report type and options as for the movement table.
                writer.FReportImage.SetSectionBottom();
                writer.FReportImage.FinishFirstColumn();
                writer.FReportImage.AddTabs6();
                reportOptions = new SetOf<TReportOptionsEnum>();
                reportOptions.Add(TReportOptionsEnum.irVolumeInputs);
                writer.DoReportSetupColumns(TReportType.rptHCM7thSignalizedDetail, reportOptions, signal);
                // Footnotes and the project's report-override flag are cleared before any timer
                // value is written.
                writer.FFootNotes = new SetOf<TFootNotesEnum>();
                SynchroDesktopSession.ProjectModel.IsAnyReportValueOverridden = false;
                int timerIndex = 0;
                // Writes eight timer columns, numbered 1 to 8. Each column is filled in the same
                // row order as the timer labels.
                while (timerIndex <= 7)
                {
                    // Each timer column starts at the top row of the timer section, so its first
                    // cell lines up with "Timer:".
                    writer.FReportImage.ToSectionTopRow();
                    int timer = timerIndex + 1;
                    if (timerIndex < 8)
                    {
                        writer.FReportImage.StartColumn();
                        writer.FReportImage.AddRowInteger(timer, 0);
                        // Index 0 of TimerPhaseAssign holds the timer's assigned phase. Zero means
                        // no phase, and the ten phase rows are then skipped and left blank.
                        if (signal.mHCM7th.TimerPhaseAssign[1, timer, 0] != 0)
                        {
                            writer.FReportImage.AddRowInteger(signal.mHCM7th.TimerPhaseAssign[1, timer, 0], 0);
                            writer.FReportImage.AddRowFloat(signal.mHCM7th.caseNo[1, timer], 1);
                            writer.FReportImage.AddRowFloat(signal.mHCM7th.TimerDuration[1, timer], 1);

                            // When the clearance check fails, the change period and max green are
                            // shown as text with a "* " prefix and one decimal. The "*"
                            // clearance-time note in the Notes section uses the same prefix.
                            if (SynConstants.DoHCM7thIsCurrentPhaseInterGreenEqualToSumOfRedAndYellowTimes(timer, signal.mHCM7th))
                            {
                                writer.FReportImage.AddRowFloat(signal.mHCM7th.TimerIntergreen[1, timer], 1);
                                writer.FReportImage.AddRowFloat(signal.mHCM7th.TimerMaxGreen[1, timer], 1);
                            }
                            else
                            {
                                writer.FReportImage.AddRowString("* " + signal.mHCM7th.TimerIntergreen[1, timer].ToString("F1"));
                                writer.FReportImage.AddRowString("* " + signal.mHCM7th.TimerMaxGreen[1, timer].ToString("F1"));
                            }

                            writer.FReportImage.AddRowFloat(signal.mHCM7th.TimerMaxAllowHdwy[1, timer], 1);
                            writer.FReportImage.AddRowFloat(signal.mHCM7th.TimerQueClearTime[1, timer, 0], 1);
                            writer.FReportImage.AddRowFloat(signal.mHCM7th.TimerGreenExtension[1, timer], 1);
                            writer.FReportImage.AddRowFloat(signal.mHCM7th.TimerProbOfPhaseCall[1, timer], 2);
                            writer.FReportImage.AddRowFloat(signal.mHCM7th.TimerProbMaxOut[1, timer], 2);
                        }
                        else
                        {
                            // Ten skipped rows equal the ten phase values written in the other
                            // branch, keeping the movement blocks below aligned.
                            writer.FReportImage.SkipRows(10);
                        }

                        // Indices 1 to 3 of TimerPhaseAssign hold the left, through and right
                        // movements. The first skipped row passes over each block's heading. An
                        // unassigned movement skips its two rows.
                        int movement = 1;
                        while (movement <= 3)
                        {
                            writer.FReportImage.SkipRows(1);
                            if (signal.mHCM7th.TimerPhaseAssign[1, timer, movement] != 0)
                            {
                                writer.FReportImage.AddRowInteger(signal.mHCM7th.TimerPhaseAssign[1, timer, movement], 0);
                                writer.FReportImage.AddRowFloat(signal.mHCM7th.TimerMvmtSatFlow[1, timer, movement], 0);
                            }
                            else
                            {
                                writer.FReportImage.SkipRows(2);
                            }
                            movement++;
                        }
                        // Lane-group blocks 1 to 3 are written for every timer, with no check on
                        // assignment. Each block skips its heading row and then adds all its
                        // values.
                        int i = 1;
                        while (i <= 3)
                        {
                            writer.FReportImage.SkipRows(1);
                            writer.FReportImage.AddRowInteger(signal.mHCM7th.TimerPhaseAssign[1, timer, i], 0);
                            writer.FReportImage.AddRowString(signal.mHCM7th.TimerGroupAssignedLanes[1, timer, i]);
                            writer.FReportImage.AddRowInteger(signal.mHCM7th.TimerGroupLanes[1, timer, i], 0);
                            writer.FReportImage.AddRowFloat(signal.mHCM7th.TimerGroupVolume[1, timer, i], 0);
                            writer.FReportImage.AddRowFloat(signal.mHCM7th.TimerGroupSatFlow[1, timer, i], 0);
                            writer.FReportImage.AddRowFloat(signal.mHCM7th.TimerQueServeTime[1, timer, i], 1);
                            writer.FReportImage.AddRowFloat(signal.mHCM7th.TimerQueClearTime[1, timer, i], 1);
                            // Only the left lane group (i == 1) adds the eight permitted left-turn
                            // values, framed by lines as in the label column.
                            if (i == 1)
                            {
                                writer.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                                writer.FReportImage.AddRowFloat(signal.mHCM7th.TimerPermSatFlow[1, timer], 0);
                                writer.FReportImage.AddRowFloat(signal.mHCM7th.TimerGdiffSatFlow[1, timer], 0);
                                writer.FReportImage.AddRowFloat(signal.mHCM7th.TimerPermEffGreen[1, timer], 1);
                                writer.FReportImage.AddRowFloat(signal.mHCM7th.TimerPermServeTime[1, timer], 1);
                                writer.FReportImage.AddRowFloat(signal.mHCM7th.TimerPermQueServeTime[1, timer], 1);
                                writer.FReportImage.AddRowFloat(signal.mHCM7th.TimerTimeToFirstBlk[1, timer], 1);
                                writer.FReportImage.AddRowFloat(signal.mHCM7th.TimerQueServeTimeBeforeBlk[1, timer], 1);
                                writer.FReportImage.AddRowFloat(signal.mHCM7th.TimerPortionLeftsInsideLane[1, timer], 2);
                                writer.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                            }
                            else
                                    if (i == 3)
                            {
                                // Only the right lane group (i == 3) adds the three protected
                                // right-turn values.
                                writer.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                                writer.FReportImage.AddRowFloat(signal.mHCM7th.TimerProtRTSatFlow[1, timer], 1);
                                writer.FReportImage.AddRowFloat(signal.mHCM7th.TimerProtRTEffGreen[1, timer], 1);
                                writer.FReportImage.AddRowFloat(signal.mHCM7th.TimerPortionRightsOutsideLane[1, timer], 2);
                                writer.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                            }

                            writer.FReportImage.AddRowFloat(signal.mHCM7th.TimerGroupCapacity[1, timer, i], 0);
                            // The v/c ratio and, below, the control delay come from methods rather
                            // than stored arrays. They are read per timer and lane group like the
                            // rest.
                            writer.FReportImage.AddRowFloat(signal.mHCM7th.TimerVolumeToCapacity(timer, i), 2);
                            writer.FReportImage.AddRowFloat(signal.mHCM7th.TimerGroupAvailCapacity[1, timer, i], 0);
                            writer.FReportImage.AddRowFloat(signal.mHCM7th.TimerGroupFilterFactor[1, timer, i], 2);
                            writer.FReportImage.AddRowFloat(signal.mHCM7th.TimerGroupUniformDelay[1, timer, i], 1);
                            writer.FReportImage.AddRowFloat(signal.mHCM7th.TimerGroupIncDelay[1, timer, i], 1);
                            writer.FReportImage.AddRowFloat(signal.mHCM7th.TimerGroupD3Delay[1, timer, i], 1);
                            double controlDelay = signal.mHCM7th.TimerControlDelay(timer, i);
                            writer.FReportImage.AddRowFloat(controlDelay, 1);
                            writer.FReportImage.AddRowFloat(signal.mHCM7th.TimerGroupUniformQueue[1, timer, i], 1);
                            writer.FReportImage.AddRowFloat(signal.mHCM7th.TimerGroupIncQueue[1, timer, i], 1);
                            writer.FReportImage.AddRowFloat(signal.mHCM7th.TimerGroupQ3Queue[1, timer, i], 1);
                            writer.FReportImage.AddRowFloat(signal.mHCM7th.TimerGroupQueFactor[1, timer, i], 2);
                            // Percentile back of queue is (Q1 + Q2) * f_B + Q3. For example, Q1 =
                            // 4.0, Q2 = 1.0, f_B = 1.8 and Q3 = 0.5 give 5.0 * 1.8 + 0.5 = 9.5
                            // veh/ln.
                            double backOfQueue = (signal.mHCM7th.TimerGroupUniformQueue[1, timer, i] + signal.mHCM7th.TimerGroupIncQueue[1, timer, i]) * signal.mHCM7th.TimerGroupQueFactor[1, timer, i] + signal.mHCM7th.TimerGroupQ3Queue[1, timer, i];
                            writer.FReportImage.AddRowFloat(backOfQueue, 1);
                            writer.FReportImage.AddRowFloat(signal.mHCM7th.TimerGroupStorageRatio[1, timer, i], 2);
                            writer.FReportImage.AddRowFloat(signal.mHCM7th.TimerGroupInitialQue[1, timer, i], 1);
                            writer.FReportImage.AddRowFloat(signal.mHCM7th.TimerGroupFinalQue[1, timer, i], 1);
                            writer.FReportImage.AddRowFloat(signal.mHCM7th.TimerGroupSaturatedDelay[1, timer, i], 1);
                            writer.FReportImage.AddRowFloat(signal.mHCM7th.TimerGroupSaturatedQueue[1, timer, i], 1);
                            writer.FReportImage.AddRowFloat(signal.mHCM7th.TimerGroupSaturatedCapacity[1, timer, i], 0);
                            writer.FReportImage.AddRowFloat(signal.mHCM7th.TimerGroupQueClearTime[1, timer, i], 1);
                            i++;
                        }
                    }
                    timerIndex++;
                }
                // The summary begins below the timer table. The node delay is printed to one
                // decimal, and its LOS is derived from that same NodeDelay() value.
                writer.FReportImage.ToSectionBottomRow();
                writer.FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
                writer.FReportImage.AddRowString("Intersection Summary");
                writer.FReportImage.AddRowString("HCM 7th Control Delay, s/veh\t\t\t\u0006" + signal.mHCM7th.NodeDelay().ToString("F1"));
                writer.FReportImage.AddRowString("HCM 7th LOS\t\t\t\u0006" + signal.mHCM7th.LOSByDelay(signal.mHCM7th.NodeDelay()));
                // These two comma-separated lists gather right-turn movements whose unsignalized
                // delay is included in or excluded from the approach and intersection delay.
                String excludedMovements = string.Empty;
                String includedMovements = string.Empty;
                int approachIndex = 1;
                // Scans approach slots 1 to 9 and skips empty slots.
                while (approachIndex <= 9)
                {
                    if (signal.mApproachs[approachIndex] != null)
                    {
                        SynLaneGroup rightLaneGroup = (SynLaneGroup)signal.mApproachs[approachIndex].lngrps[(int)signal.mApproachs[approachIndex].FindRightestDirection()];
                        // An approach qualifies only when its rightmost lane group is a right
                        // channel whose type is not RT_CHANNELIZED_SIGNAL. Its choose-to-include
                        // flag decides which list the movement joins.
                        if (signal.mApproachs[approachIndex].LaneGroupIsRightChannel(signal.mApproachs[approachIndex].FindRightestDirection()) && signal.mApproachs[approachIndex].mRightChannelType != GrapHelpUnitUnit.RT_CHANNELIZED_SIGNAL)
                        {
                            if (rightLaneGroup.laneGroupScenario.mHCM7thUnsigDelayChooseToInclude)
                            {
                                // A separator is added only before the second and later names, so
                                // two movements produce "A, B" with no leading comma.
                                if (includedMovements != string.Empty) includedMovements += ", ";
                                includedMovements += GrapHelpUnitUnit.MovementStr(signal.mApproachs[approachIndex].mApproachId, rightLaneGroup.mLaneGroupDirection);
                            }
                            else
                            {
                                if (excludedMovements != string.Empty) excludedMovements += ", ";
                                excludedMovements += GrapHelpUnitUnit.MovementStr(signal.mApproachs[approachIndex].mApproachId, rightLaneGroup.mLaneGroupDirection);
                            }
                        }
                    }
                    approachIndex++;
                }
                // The Notes section is written only when a note applies to this signal or either
                // unsignalized list is non-empty.
                if (writer.DoAreAnyNotesApplicableToSignalHCM7thReport(signal) ||
                    (includedMovements != string.Empty) || (excludedMovements != string.Empty))
                {
                    writer.FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
                    writer.FReportImage.AddRowString("Notes");
                    if (signal.nodeScenario.mHCM7th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen)
                        writer.FReportImage.AddRowString("User approved pedestrian interval to be less than phase max green.");
                    if (signal.nodeScenario.mHCM7thTurningMovementVolumeAdjustmentsApprovedByUser)
                        writer.FReportImage.AddRowString("User approved volume balancing among the lanes for turning movement.");
                    if (signal.nodeScenario.mHCM7thPermittedProtectedFromSharedLaneConvertedToProtected)
                        writer.FReportImage.AddRowString("User approved coversion from 'Pt-Pm' to 'Perm' turn type from shared lane.");
                    if (HCMSignalizedCommon.VerifyIfUTurnExists(signal) && signal.nodeScenario.mHCM7thUserApprovedIgnoreUTurns)
                        writer.FReportImage.AddRowString("User approved ignoring U-Turning movement.");
                    if (SynConstants.DoHCM7thIsClearanceTimesChanged(signal.mHCM7th))
                        writer.FReportImage.AddRowString("* HCM 7th Edition computational engine requires equal clearance times for the phases crossing the barrier.");
                    if (signal.nodeScenario.mHCM7thUserApprovedOverlapModification)
                        writer.FReportImage.AddRowString("User approved changes to right turn type.");
                    // This note is added once for each approach that has the flag set, so several
                    // flagged approaches repeat the same line.
                    for (approachIndex = 1; approachIndex <= 9; approachIndex++)
                        if (signal.mApproachs[approachIndex] != null)
                            if (signal.mApproachs[approachIndex].approachScenario.mHCM7thFlagUserApprovedThruOnSharedLR)
                                writer.FReportImage.AddRowString("Shared L-R not supported by HCM Engine. Results calculated based on Examplesoft's interpretation of HCM 7th to continue analysis.");
                    // Each non-empty list becomes one sentence naming its movements inside square
                    // brackets.
                    if (includedMovements != string.Empty)
                        writer.FReportImage.AddRowString("Unsignalized Delay for [" + includedMovements + "] is included in calculations of the approach delay and intersection delay.");
                    if (excludedMovements != string.Empty)
                        writer.FReportImage.AddRowString("Unsignalized Delay for [" + excludedMovements + "] is excluded from calculations of the approach delay and intersection delay.");
                }
                // Before rendering, the standard tabs are set, the column picture flag is turned
                // on, and the node and its time plan are attached. The color flag is true only for
                // color report display.
                writer.FPrintContext.StdTabs(false);
                writer.FReportImage.bDoColumnPic = true;
                writer.FReportImage.SetReportImageNode(signal, (SynTimePlan)signal.GetTimePlan(), writer.FReportInfo.Display == eReportDisplay.rptColor);
                writer.FReportImage.Render(writer.FPrintContext, writer.FReportInfo);
            }
        }
    }
}
