/*
 * Builds the HCM 2010 signalized intersection report for one node as a grid in the report image.
 * It first runs the HCM 2010 computation. It then writes a movement section with one column per
 * lane group, a timer section with one column per phase 1 to 8, and an intersection summary with
 * notes. Each section writes its label column first and its value columns after, so every value
 * pass must add rows in the same order, under the same inclusion tests, as its labels. Other node
 * types give an empty image, and a computation error replaces the whole report with its message.
 */
using System;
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
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;

namespace SynchroStudio.Synchro
{
    public partial class SynReportWriter : ISynReportWriter
    {
        private sealed partial class NodeReportContext
        {
            /// <summary>
            /// Besides writing the report, this method resets the footnote set and the project-wide
            /// IsAnyReportValueOverridden flag midway, before the phase values are written. Callers
            /// see both reset once the method returns, unless it exits early on a non-signal node
            /// or an input error.
            /// </summary>
            internal void DoSignalizedIntersectionHCM2010Report(CoreIntersection node)
            {
                // Reads the included-row list of the signalized HCM 2010 subreport on every call.
                // The label passes and value passes both use this test, so they agree on which
                // rows exist.
                bool HasRow(ReportRowType row) => ya.FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010_Signalized].ReportRows.Contains(row);

                // GetShareDirections fills these through ref. A value of 0 means no shared
                // neighbour, and each one is tested against 0 before it indexes lngrps.
                DirectionEnum rightShareDirection = (DirectionEnum)0;
                DirectionEnum leftShareDirection = (DirectionEnum)0;

                // The image is cleared before the type check, so a non-signal node leaves an empty
                // image instead of whatever the last report put there.
                ya.FReportImage.clear();
                object boxedNode = node;
                // Only SynSignal nodes get this report. Any other node returns here, with nothing
                // rendered.
                if (!(boxedNode is SynSignal))
                    return;
                ya.FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));
                SynSignal signal = (SynSignal)boxedNode;
                // Fills the signal.mHCM2010 arrays that every value row below reads. An empty
                // result means the inputs passed; any other text is shown as the whole report. The
                // signal is passed by ref, so the rest of the method works with whatever the call
                // leaves in it.
                string hcmInputErrMsgString = HCMSignalizedComputation.PerformHCM2010Computation(ref signal, true);
                if (hcmInputErrMsgString != string.Empty)
                {
                    ya.FReportImage.title = string.Empty;
                    ya.FPrintContext.SetTitle("HCM 2010 Signalized Intersection Capacity Analysis");
                    // Error path: one column with no header holds the message and is rendered at
                    // once. No lane group or phase columns are set up, so nothing else appears.
                    ya.FReportImage.NoColumnHeader();
                    ya.FReportImage.AddRowString(hcmInputErrMsgString);
                    ya.FReportImage.Render(ya.FPrintContext, ya.FReportInfo);
                    return;
                }

                // Runs only on the success path, after the HCM computation has filled its arrays.
                signal.CalcHCMDelay();
                ya.FReportImage.title = string.Empty;
                ya.FPrintContext.SetTitle("HCM 2010 Signalized Intersection Capacity Analysis");
                // Starts the label column of the first section. The 'Movement' label pairs with
                // the MovementStr cell that each value column writes first.
                ya.FReportImage.AddRowString("Movement");
                ya.FReportImage.bDoColumnPic = true;
                // UsedRows() is read just before the Lane Configurations label is added, so
                // laneConfigRow refers to the row that label is about to take. bDoColumnPic is
                // switched on alongside it.
                ya.FReportImage.laneConfigRow = ya.FReportImage.UsedRows();
                // Adding, removing or reordering any label in this run needs the matching change
                // in the lane-group column loop and in blankRows. Otherwise the later values sit
                // beside the wrong label.
                if (HasRow(ReportRowType.Lane_Configurations))
                    ya.FReportImage.AddRowString("Lane Configurations");
                if (HasRow(ReportRowType.Traffic_Volume))
                    ya.FReportImage.AddRowString("Traffic Volume (veh/h)");
                if (HasRow(ReportRowType.Future_Volume))
                    ya.FReportImage.AddRowString("Future Volume (veh/h)");
                if (HasRow(ReportRowType.HCM2010_Number))
                    ya.FReportImage.AddRowString("Number");
                if (HasRow(ReportRowType.HCM2010_Initial_Q_Veh))
                    ya.FReportImage.AddRowString("Initial Q, veh");
                if (HasRow(ReportRowType.HCM2010_Ped_Bike_Adj))
                    ya.FReportImage.AddRowString("Ped-Bike Adj (A_pbT)");
                if (HasRow(ReportRowType.HCM2010_Parking_Bus_Adj))
                    ya.FReportImage.AddRowString("Parking Bus Adj");
                if (HasRow(ReportRowType.HCM2010_Adj_Sat_Flow))
                    ya.FReportImage.AddRowString("Adj Sat Flow, veh/h/ln");
                if (HasRow(ReportRowType.HCM2010_Adj_Flow_Rate))
                    ya.FReportImage.AddRowString("Adj Flow Rate, veh/h");
                if (HasRow(ReportRowType.HCM2010_Adj_No_Of_Lanes))
                    ya.FReportImage.AddRowString("Adj No. of Lanes");
                if (HasRow(ReportRowType.Peak_Hour_Factor))
                    ya.FReportImage.AddRowString("Peak Hour Factor");
                if (HasRow(ReportRowType.Percent_Heavy_Vehicles))
                    ya.FReportImage.AddRowString("Percent Heavy Veh, %");
                if (HasRow(ReportRowType.Opposing_Right_Turn_Influence))
                    ya.FReportImage.AddRowString("Opposing Right Turn Influence");
                if (HasRow(ReportRowType.HCM2010_Cap))
                    ya.FReportImage.AddRowString("Cap, veh/h");
                if (HasRow(ReportRowType.HCM2010_Platoon_Ratio))
                    ya.FReportImage.AddRowString("HCM Platoon Ratio");
                if (HasRow(ReportRowType.HCM2010_Prop_Arrive_On_Green))
                    ya.FReportImage.AddRowString("Prop Arrive On Green");
                if (HasRow(ReportRowType.HCM2010_Ln_Grp_Delay))
                    ya.FReportImage.AddRowString("Ln Grp Delay, s/veh");
                if (HasRow(ReportRowType.HCM2010_Ln_Grp_LOS))
                    ya.FReportImage.AddRowString("Ln Grp LOS");
                if (HasRow(ReportRowType.HCM2010_Approach_Vol))
                    ya.FReportImage.AddRowString("Approach Vol, veh/h");
                if (HasRow(ReportRowType.Approach_Delay))
                    ya.FReportImage.AddRowString("Approach Delay, s/veh");
                if (HasRow(ReportRowType.HCM2010_Approach_LOS))
                    ya.FReportImage.AddRowString("Approach LOS");
                // Ends the label column before the value columns are set up.
                ya.FReportImage.SetSectionBottom();
                ya.FReportImage.FinishFirstColumn();

                // With roHCMColumns, DoReportSetupColumns prepares the column layout for this
                // signal. The loop then reads the column count, and each column's approach and
                // direction, from the report image.
                SetOf<TReportOptionsEnum> options = default(SetOf<TReportOptionsEnum>);
                options.Add(TReportOptionsEnum.roHCMColumns);
                ya.DoReportSetupColumns(SubReportType.HCM2010_Signalized, options, signal);

                // One pass per column, from 0 to mReportImageColNum - 1. A count of 0 skips the
                // loop, leaving only labels.
                for (int column = 0; column <= ya.FReportImage.mReportImageColNum - 1; column++)
                {
                    ya.FReportImage.StartColumn();
                    // Each column starts back at the top row, so its first cell lines up with the
                    // 'Movement' label.
                    ya.FReportImage.SetCurFirstRow();
                    int approachId = ya.FReportImage.mReportColumnAppId[column];
                    DirectionEnum direction = ya.FReportImage.mReportColumnDir[column];
                    // If no lane group exists for this approach and direction, the column already
                    // started is left without entries and the loop moves on.
                    SynLaneGroup laneGroup = (SynLaneGroup)signal.GetLG(approachId, direction);
                    if (laneGroup == null)
                        continue;

                    // Heading cell for the column, in line with the 'Movement' label.
                    ya.FReportImage.AddRowString(GrapHelpUnitUnit.MovementStr(approachId, direction));
                    SynApproach approach = laneGroup.SLaneGroupSApproach();
                    // The lane configuration text starts as the lane count from dStr. It gains '<'
                    // when the left neighbour lane group is shared by settings, and '>' when the
                    // right one is. For example, if dStr gives '2', a shared right side makes '2>'
                    // and both sides make '<2>'.
                    string laneConfig = GrapHelpUnitUnit.dStr((int)laneGroup.mLaneGroupLanesNumber);
                    laneGroup.SLaneGroupSApproach().GetShareDirections(direction, ref rightShareDirection, ref leftShareDirection);
                    if (leftShareDirection != 0 && approach.lngrps[(int)leftShareDirection].mIsSharedBySettings)
                        laneConfig = "<" + laneConfig;
                    if (rightShareDirection != 0 && approach.lngrps[(int)rightShareDirection].mIsSharedBySettings)
                        laneConfig += ">";
                    if (HasRow(ReportRowType.Lane_Configurations))
                        ya.FReportImage.AddRowString(laneConfig);
                    if (HasRow(ReportRowType.Traffic_Volume))
                        ya.FReportImage.AddRowInteger((int)laneGroup.laneGroupScenario.mLaneGroupVolume, 0);
                    if (HasRow(ReportRowType.Future_Volume))
                        ya.FReportImage.AddRowInteger(SynTIAIntegrationDMUnit.GetFutureVolume(laneGroup), 0);

                    // The NEMA movement number indexes every movement array of mHCM2010 below. A
                    // value of 0 means this approach and direction have no NEMA mapping.
                    int nemaMovement = signal.mHCM2010.ApproachMovementToNema(approachId, direction);
                    // Without a NEMA number, each included row from blankRows gets an empty cell
                    // so those rows keep their positions, and then the column ends.
                    if (nemaMovement == 0)
                    {
                        ReportRowType[] blankRows =
                        {
                            ReportRowType.HCM2010_Number,
                            ReportRowType.HCM2010_Initial_Q_Veh,
                            ReportRowType.HCM2010_Ped_Bike_Adj,
                            ReportRowType.HCM2010_Parking_Bus_Adj,
                            ReportRowType.HCM2010_Adj_Sat_Flow,
                            ReportRowType.HCM2010_Adj_Flow_Rate,
                            ReportRowType.HCM2010_Adj_No_Of_Lanes,
                            ReportRowType.Peak_Hour_Factor,
                            ReportRowType.Percent_Heavy_Vehicles,
                            ReportRowType.Opposing_Right_Turn_Influence,
                            ReportRowType.HCM2010_Cap,
                            ReportRowType.HCM2010_Platoon_Ratio,
                            ReportRowType.HCM2010_Prop_Arrive_On_Green,
                            ReportRowType.HCM2010_Ln_Grp_Delay,
                            ReportRowType.HCM2010_Ln_Grp_LOS
                        };
                        foreach (ReportRowType blankRow in blankRows)
                        {
                            if (HasRow(blankRow))
                                ya.FReportImage.AddRowString(string.Empty);
                        }
                        continue;
                    }

                    // Approach-level cells go only into the column whose NEMA number equals that
                    // of the approach's prime direction. Approach totals are then read at the
                    // through movement's NEMA index, approachNema.
                    DirectionEnum primeDirection = approach.FindPrimeDirection();
                    int primeNema = signal.mHCM2010.ApproachMovementToNema(approachId, primeDirection);
                    int approachNema = signal.mHCM2010.ApproachMovementToNema(approachId, DirectionEnum.Through);
                    if (HasRow(ReportRowType.HCM2010_Number))
                        ya.FReportImage.AddRowInteger(nemaMovement, 0);
                    if (HasRow(ReportRowType.HCM2010_Initial_Q_Veh))
                        ya.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(signal.mHCM2010.IntInitialQueN[1, nemaMovement]), MidpointRounding.AwayFromZero), 0);
                    if (HasRow(ReportRowType.HCM2010_Ped_Bike_Adj))
                    {
                        // Even NEMA numbers 2, 4, 6 and 8 are taken as through movements, and
                        // their pedestrian-bicycle cell is blank. Other movements show the stored
                        // factor to two decimals.
                        bool isThroughMovement = nemaMovement == 2 || nemaMovement == 4 || nemaMovement == 6 || nemaMovement == 8;
                        if (isThroughMovement)
                            ya.FReportImage.AddRowString(string.Empty);
                        else
                            ya.FReportImage.AddRowFloat(signal.mHCM2010.IntPedBikeSatFlowAdjN[1, nemaMovement], 2);
                    }
                    if (HasRow(ReportRowType.HCM2010_Parking_Bus_Adj))
                        ya.FReportImage.AddRowFloat(signal.mHCM2010.IntParkBusSatFlowAdjN[1, nemaMovement], 2);
                    if (HasRow(ReportRowType.HCM2010_Adj_Sat_Flow))
                        ya.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(signal.mHCM2010.IntSatFlowN[1, nemaMovement]), MidpointRounding.AwayFromZero), 0);
                    if (HasRow(ReportRowType.HCM2010_Adj_Flow_Rate))
                        ya.FReportImage.AddRowFloat(signal.mHCM2010.IntVolumeN[1, nemaMovement], 0);
                    if (HasRow(ReportRowType.HCM2010_Adj_No_Of_Lanes))
                        ya.FReportImage.AddRowInteger(signal.mHCM2010.IntLanesN[1, nemaMovement], 0);
                    // mPeakHourFactor is held as a percentage, so 92 is shown as 0.92.
                    if (HasRow(ReportRowType.Peak_Hour_Factor))
                        ya.FReportImage.AddRowFloat(laneGroup.laneGroupScenario.mPeakHourFactor / 100d, 2);
                    if (HasRow(ReportRowType.Percent_Heavy_Vehicles))
                        ya.FReportImage.AddRowFloat(signal.mHCM2010.IntPctHeavyVehN[1, nemaMovement], 0);
                    if (HasRow(ReportRowType.Opposing_Right_Turn_Influence))
                    {
                        // Odd NEMA numbers 1, 3, 5 and 7 are taken as left turns, and only they
                        // show opposing right-turn influence. The cell reads Yes only when the
                        // stored text is exactly 'Yes', and No otherwise.
                        bool isLeftTurnMovement = nemaMovement == 1 || nemaMovement == 3 || nemaMovement == 5 || nemaMovement == 7;
                        if (!isLeftTurnMovement)
                            ya.FReportImage.AddRowString(string.Empty);
                        else if (signal.mHCM2010.IntRightLaneInfluenceN[1, nemaMovement] == "Yes")
                            ya.FReportImage.AddRowString("Yes");
                        else
                            ya.FReportImage.AddRowString("No");
                    }
                    // Capacity is rounded half away from zero and then capped at
                    // HCM2010_MAX_CAPACITY. A computed 1234.5 becomes 1235 before the cap is
                    // applied.
                    long capacity = (int)Math.Round(Convert.ToDouble(signal.mHCM2010.IntCapacityN[1, nemaMovement]), MidpointRounding.AwayFromZero);
                    if (capacity > CommonConstants.HCM2010_MAX_CAPACITY)
                        capacity = CommonConstants.HCM2010_MAX_CAPACITY;
                    if (HasRow(ReportRowType.HCM2010_Cap))
                        ya.FReportImage.AddRowInteger((int)capacity, 0);
                    // The platoon ratio is looked up through the lane group's local index in the
                    // project's HCM 2010 signal node data, not through the NEMA-indexed arrays.
                    double platoonRatio = signal.mHCM2010.GetMovementPlatoonRatio(HCM2010_SignalSupportParseData.GetCurrentLocalIndex(SynchroDesktopSession.ProjectModel.HCM2010SignalNodeData, signal, laneGroup));
                    if (HasRow(ReportRowType.HCM2010_Platoon_Ratio))
                        ya.FReportImage.AddRowFloat(Math.Floor(0.5 + platoonRatio * 100d) / 100d, 2);
                    if (HasRow(ReportRowType.HCM2010_Prop_Arrive_On_Green))
                        ya.FReportImage.AddRowFloat(signal.mHCM2010.IntPortionOnGreenN[1, nemaMovement], 2);
                    if (HasRow(ReportRowType.HCM2010_Ln_Grp_Delay))
                        ya.FReportImage.AddRowFloat(signal.mHCM2010.MovementControlDelay(approachId, direction), 1);
                    if (HasRow(ReportRowType.HCM2010_Ln_Grp_LOS))
                        ya.FReportImage.AddRowString(signal.mHCM2010.MovementLOS(approachId, direction));
                    // Only the prime-direction column carries the approach volume, delay and LOS.
                    // All other columns get blanks in those rows.
                    if (nemaMovement == primeNema)
                    {
                        if (HasRow(ReportRowType.HCM2010_Approach_Vol))
                            ya.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(signal.mHCM2010.IntApproachVolume[1, approachNema]), MidpointRounding.AwayFromZero), 0);
                        // The approach delay is printed even when the approach volume is 0; only
                        // the LOS cell depends on volume.
                        float approachDelay = signal.mHCM2010.IntApproachDelay[1, approachNema];
                        if (HasRow(ReportRowType.Approach_Delay))
                            ya.FReportImage.AddRowFloat(approachDelay, 1);
                        if (HasRow(ReportRowType.HCM2010_Approach_LOS))
                        {
                            // A zero approach volume leaves the approach LOS blank, so no letter
                            // is given for an empty approach.
                            if (signal.mHCM2010.IntApproachVolume[1, approachNema] == 0f)
                                ya.FReportImage.AddRowString(string.Empty);
                            else
                                ya.FReportImage.AddRowString(signal.mHCM2010.LOSByDelay(approachDelay));
                        }
                    }
                    else
                    {
                        // Blank cells keep the three approach rows filled under every non-prime
                        // column.
                        if (HasRow(ReportRowType.HCM2010_Approach_Vol))
                            ya.FReportImage.AddRowString(string.Empty);
                        if (HasRow(ReportRowType.Approach_Delay))
                            ya.FReportImage.AddRowString(string.Empty);
                        if (HasRow(ReportRowType.HCM2010_Approach_LOS))
                            ya.FReportImage.AddRowString(string.Empty);
                    }
                }

                // The second section begins below the first. Its label column pairs with the
                // per-phase value loop further down.
                ya.FReportImage.ToSectionBottomRow();
                ya.FReportImage.StartNewSection();
                // This label pairs with the phase number that each phase column writes first.
                ya.FReportImage.AddRowString("   Timer:");
                if (HasRow(ReportRowType.HCM2010_Assigned_Phs))
                    ya.FReportImage.AddRowString("Assigned Phs");
                if (HasRow(ReportRowType.HCM2010_Case_No))
                    ya.FReportImage.AddRowString("Case No");
                if (HasRow(ReportRowType.HCM2010_Phase_Duration))
                    ya.FReportImage.AddRowString("Phs Duration (G+Y+Rc), s");
                if (HasRow(ReportRowType.HCM2010_Change_Period))
                    ya.FReportImage.AddRowString("Change Period (Y+Rc), s");
                if (HasRow(ReportRowType.HCM2010_Max_Green))
                    ya.FReportImage.AddRowString("Max Green (Gmax), s");
                if (HasRow(ReportRowType.HCM2010_Max_Headway))
                    ya.FReportImage.AddRowString("Max Allow Headway (MAH), s");
                if (HasRow(ReportRowType.HCM2010_Max_Q_Clear))
                    ya.FReportImage.AddRowString("Max Q Clear (g_c+l1), s");
                if (HasRow(ReportRowType.HCM2010_Green_Ext_Time))
                    ya.FReportImage.AddRowString("Green Ext Time (g_e), s");
                if (HasRow(ReportRowType.HCM2010_Prob_of_Call))
                    ya.FReportImage.AddRowString("Prob of Phs Call (p_c)");
                if (HasRow(ReportRowType.HCM2010_Prob_of_Max_Out))
                    ya.FReportImage.AddRowString("Prob of Max Out (p_x)");

                // Three movement groups: left, through and right. group - 1 indexes
                // HCM2010RowGroupByMovementIndex to find which rows each group includes, and the
                // value loop uses the same index.
                for (int group = 1; group <= 3; group++)
                {
                    // The underline is set for the group heading row. The value loop steps over
                    // that row with SkipRows(1).
                    ya.FReportImage.AddCurRowFormat(TLineFormat.tlUnderline);
                    if (group == 1)
                        ya.FReportImage.AddRowString("Left-Turn Movement Data");
                    else if (group == 2)
                        ya.FReportImage.AddRowString("Through Movement Data");
                    else if (group == 3)
                        ya.FReportImage.AddRowString("Right-Turn Movement Data");
                    // Row inclusion here comes from ReportRowsByGroup, not from HasRow, so each
                    // group can show its own subset.
                    var movementRows = ya.FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010_Signalized].ReportRowsByGroup[SynReportWriter.HCM2010RowGroupByMovementIndex[group - 1]];
                    if (movementRows.Contains(ReportRowType.HCM2010_Assigned_Mvmt))
                        ya.FReportImage.AddRowString("Assigned Mvmt");
                    if (movementRows.Contains(ReportRowType.HCM2010_Mvmt_Sat_Flow))
                        ya.FReportImage.AddRowString("Mvmt Sat Flow, veh/h");
                }

                int queuePercentile;
                // Each lane group has up to three row sets, chosen through
                // HCM2010RowGroupByLaneGroupIndex[group - 1]. Slot 0 holds general rows, slot 1
                // holds turn-specific rows (read only for the left and right groups), and slot 2
                // holds result rows.
                for (int group = 1; group <= 3; group++)
                {
                    ya.FReportImage.AddCurRowFormat(TLineFormat.tlUnderline);
                    if (group == 1)
                        ya.FReportImage.AddRowString("Left Lane Group Data");
                    else if (group == 2)
                        ya.FReportImage.AddRowString("Middle Lane Group Data");
                    else if (group == 3)
                        ya.FReportImage.AddRowString("Right Lane Group Data");
                    var laneRows = ya.FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010_Signalized].ReportRowsByGroup[SynReportWriter.HCM2010RowGroupByLaneGroupIndex[group - 1][0]];
                    if (laneRows.Contains(ReportRowType.HCM2010_Assigned_Mvmt))
                        ya.FReportImage.AddRowString("Assigned Mvmt");
                    if (laneRows.Contains(ReportRowType.HCM2010_Lane_Assignment))
                        ya.FReportImage.AddRowString("Lane Assignment");
                    if (laneRows.Contains(ReportRowType.HCM2010_Lanes_In_Grp))
                        ya.FReportImage.AddRowString("Lanes in Grp");
                    if (laneRows.Contains(ReportRowType.HCM2010_Grp_Vol))
                        ya.FReportImage.AddRowString("Grp Vol (v), veh/h");
                    if (laneRows.Contains(ReportRowType.HCM2010_Grp_Sat_Flow))
                        ya.FReportImage.AddRowString("Grp Sat Flow (s), veh/h/ln");
                    if (laneRows.Contains(ReportRowType.HCM2010_Q_Serve_Time))
                        ya.FReportImage.AddRowString("Q Serve Time (g_s), s");
                    if (laneRows.Contains(ReportRowType.HCM2010_Cycle_Q_Clear_Time))
                        ya.FReportImage.AddRowString("Cycle Q Clear Time (g_c), s");
                    if (group == 1)
                    {
                        // The italic format is set before and after the left-turn rows. The value
                        // loop makes the same two calls at the same points, so formatting lines up
                        // in both columns.
                        ya.FReportImage.AddCurRowFormat(TLineFormat.tlItalic);
                        var leftTurnRows = ya.FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010_Signalized].ReportRowsByGroup[SynReportWriter.HCM2010RowGroupByLaneGroupIndex[group - 1][1]];
                        if (leftTurnRows.Contains(ReportRowType.HCM2010_Perm_LT_Sat_Flow))
                            ya.FReportImage.AddRowString("Perm LT Sat Flow (s_l), veh/h/ln");
                        if (leftTurnRows.Contains(ReportRowType.HCM2010_Shared_LT_Sat_Flow))
                            ya.FReportImage.AddRowString("Shared LT Sat Flow (s_sh), veh/h/ln");
                        if (leftTurnRows.Contains(ReportRowType.HCM2010_Perm_LT_Eff_Green))
                            ya.FReportImage.AddRowString("Perm LT Eff Green (g_p), s");
                        if (leftTurnRows.Contains(ReportRowType.HCM2010_Perm_LT_Serve_Time))
                            ya.FReportImage.AddRowString("Perm LT Serve Time (g_u), s");
                        if (leftTurnRows.Contains(ReportRowType.HCM2010_Perm_LT_Q_Serve_Time))
                            ya.FReportImage.AddRowString("Perm LT Q Serve Time (g_ps), s");
                        if (leftTurnRows.Contains(ReportRowType.HCM2010_Time_to_First_Blk))
                            ya.FReportImage.AddRowString("Time to First Blk (g_f), s");
                        if (leftTurnRows.Contains(ReportRowType.HCM2010_Serve_Time_pre_Blk))
                            ya.FReportImage.AddRowString("Serve Time pre Blk (g_fs), s");
                        if (leftTurnRows.Contains(ReportRowType.HCM2010_Prop_LT_Inside_Lane))
                            ya.FReportImage.AddRowString("Prop LT Inside Lane (P_L)");
                        ya.FReportImage.AddCurRowFormat(TLineFormat.tlItalic);
                    }
                    else if (group == 3)
                    {
                        // The right lane group has its own italic block of protected right-turn
                        // rows; the middle group has none.
                        ya.FReportImage.AddCurRowFormat(TLineFormat.tlItalic);
                        var rightTurnRows = ya.FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010_Signalized].ReportRowsByGroup[SynReportWriter.HCM2010RowGroupByLaneGroupIndex[group - 1][1]];
                        if (rightTurnRows.Contains(ReportRowType.HCM2010_Prot_RT_Sat_Flow))
                            ya.FReportImage.AddRowString("Prot RT Sat Flow (s_R), veh/h/ln");
                        if (rightTurnRows.Contains(ReportRowType.HCM2010_Prot_RT_Eff_Green))
                            ya.FReportImage.AddRowString("Prot RT Eff Green (g_R), s");
                        if (rightTurnRows.Contains(ReportRowType.HCM2010_Prop_RT_Outside_Lane))
                            ya.FReportImage.AddRowString("Prop RT Outside Lane (P_R)");
                        ya.FReportImage.AddCurRowFormat(TLineFormat.tlItalic);
                    }
                    // Result rows are shared in form by all three groups but looked up per group,
                    // so each group can include a different subset.
                    var resultRows = ya.FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010_Signalized].ReportRowsByGroup[SynReportWriter.HCM2010RowGroupByLaneGroupIndex[group - 1][2]];
                    if (resultRows.Contains(ReportRowType.HCM2010_Lane_Grp_Capacity))
                        ya.FReportImage.AddRowString("Lane Grp Cap (c), veh/h");
                    if (resultRows.Contains(ReportRowType.HCM2010_V_C_Ratio))
                        ya.FReportImage.AddRowString("V/C Ratio (X)");
                    if (resultRows.Contains(ReportRowType.HCM2010_Avail_Cap))
                        ya.FReportImage.AddRowString("Avail Cap (c_a), veh/h");
                    if (resultRows.Contains(ReportRowType.HCM2010_Upstream_Filter))
                        ya.FReportImage.AddRowString("Upstream Filter (I)");
                    if (resultRows.Contains(ReportRowType.HCM2010_Uniform_Delay))
                        ya.FReportImage.AddRowString("Uniform Delay (d1), s/veh");
                    if (resultRows.Contains(ReportRowType.HCM2010_Incr_Delay))
                        ya.FReportImage.AddRowString("Incr Delay (d2), s/veh");
                    if (resultRows.Contains(ReportRowType.HCM2010_Initial_Q_Delay))
                        ya.FReportImage.AddRowString("Initial Q Delay (d3), s/veh");
                    if (resultRows.Contains(ReportRowType.HCM2010_Control_Delay))
                        ya.FReportImage.AddRowString("Control Delay (d), s/veh");
                    if (resultRows.Contains(ReportRowType.HCM2010_1st_Term_Q))
                        ya.FReportImage.AddRowString("1st-Term Q (Q1), veh/ln");
                    if (resultRows.Contains(ReportRowType.HCM2010_2nd_Term_Q))
                        ya.FReportImage.AddRowString("2nd-Term Q (Q2), veh/ln");
                    if (resultRows.Contains(ReportRowType.HCM2010_3rd_Term_Q))
                        ya.FReportImage.AddRowString("3rd-Term Q (Q3), veh/ln");
                    // The network's queue length percentile is written into the back-of-queue
                    // label; for example, 95 gives '%ile Back of Q (95%), veh/ln'. It is read
                    // again on each of the three passes.
                    queuePercentile = ((SynNetwork)signal.GetNodeNet()).GetQueueLengthPercentile();
                    if (resultRows.Contains(ReportRowType.HCM2010_Q_Factor))
                        ya.FReportImage.AddRowString("%ile Back of Q Factor (f_B%)");
                    if (resultRows.Contains(ReportRowType.HCM2010_95pct_Q))
                        ya.FReportImage.AddRowString("%ile Back of Q (" + Convert.ToString(queuePercentile) + "%), veh/ln");
                    if (resultRows.Contains(ReportRowType.HCM2010_Storage_Ratio))
                        ya.FReportImage.AddRowString("%ile Storage Ratio (RQ%)");
                    if (resultRows.Contains(ReportRowType.HCM2010_Initial_Q))
                        ya.FReportImage.AddRowString("Initial Q (Qb), veh");
                    if (resultRows.Contains(ReportRowType.HCM2010_Residual_Q))
                        ya.FReportImage.AddRowString("Final (Residual) Q (Qe), veh");
                    if (resultRows.Contains(ReportRowType.HCM2010_Sat_Delay))
                        ya.FReportImage.AddRowString("Sat Delay (ds), s/veh");
                    if (resultRows.Contains(ReportRowType.HCM2010_Sat_Q))
                        ya.FReportImage.AddRowString("Sat Q (Qs), veh");
                    if (resultRows.Contains(ReportRowType.HCM2010_Sat_Cap))
                        ya.FReportImage.AddRowString("Sat Cap (cs), veh/h");
                    if (resultRows.Contains(ReportRowType.HCM2010_Initial_Q_Clear_Time))
                        ya.FReportImage.AddRowString("Initial Q Clear Time (tc), h");
                }
                ya.FReportImage.SetSectionBottom();
                ya.FReportImage.FinishFirstColumn();
                ya.FReportImage.AddTabs6();

                // The columns are set up again with the same option for the second section. The
                // phase loop starts each column itself with StartColumn.
                options = default(SetOf<TReportOptionsEnum>);
                options.Add(TReportOptionsEnum.roHCMColumns);
                ya.DoReportSetupColumns(SubReportType.HCM2010_Signalized, options, signal);
                // The footnote set and the project-wide IsAnyReportValueOverridden flag are
                // cleared before any phase value is written.
                ya.FFootNotes = default(SetOf<TFootNotesEnum>);
                SynchroDesktopSession.ProjectModel.IsAnyReportValueOverridden = false;

                // One column per timer phase: i runs from 0 to 7 and phase is i + 1. The Timer
                // arrays are indexed by phases 1 to 8, and their first index is 1 throughout this
                // method.
                for (int i = 0; i <= 7; i++)
                {
                    // Each phase goes back to the section's top row, so its phase number lines up
                    // with the Timer label.
                    ya.FReportImage.ToSectionTopRow();
                    int phase = i + 1;
                    if (i < 8)
                    {
                        ya.FReportImage.StartColumn();
                        ya.FReportImage.AddRowInteger(phase, 0);
                        // Slot 0 of TimerPhaseAssign holds the phase's own assignment, and 0 means
                        // unassigned. An unassigned phase skips one row per included timer row,
                        // leaving blank cells in the same positions.
                        if (signal.mHCM2010.TimerPhaseAssign[1, phase, 0] != 0)
                        {
                            if (HasRow(ReportRowType.HCM2010_Assigned_Phs))
                                ya.FReportImage.AddRowInteger(signal.mHCM2010.TimerPhaseAssign[1, phase, 0], 0);
                            if (HasRow(ReportRowType.HCM2010_Case_No))
                                ya.FReportImage.AddRowFloat(signal.mHCM2010.caseNo[1, phase], 1);
                            if (HasRow(ReportRowType.HCM2010_Phase_Duration))
                                ya.FReportImage.AddRowFloat(signal.mHCM2010.TimerDuration[1, phase], 1);
                            // When the phase's intergreen is not equal to red plus yellow, the
                            // change period and max green are written as text with a '* ' prefix
                            // and one decimal. For example, 4.5 becomes '* 4.5', which ties to the
                            // starred clearance-time line the Notes section can add.
                            if (SynConstants.DoHCM2010IsCurrentPhaseInterGreenEqualToSumOfRedAndYellowTimes(phase, signal.mHCM2010))
                            {
                                if (HasRow(ReportRowType.HCM2010_Change_Period))
                                    ya.FReportImage.AddRowFloat(signal.mHCM2010.TimerIntergreen[1, phase], 1);
                                if (HasRow(ReportRowType.HCM2010_Max_Green))
                                    ya.FReportImage.AddRowFloat(signal.mHCM2010.TimerMaxGreen[1, phase], 1);
                            }
                            else
                            {
                                if (HasRow(ReportRowType.HCM2010_Change_Period))
                                    ya.FReportImage.AddRowString("* " + signal.mHCM2010.TimerIntergreen[1, phase].ToString("F1"));
                                if (HasRow(ReportRowType.HCM2010_Max_Green))
                                    ya.FReportImage.AddRowString("* " + signal.mHCM2010.TimerMaxGreen[1, phase].ToString("F1"));
                            }
                            if (HasRow(ReportRowType.HCM2010_Max_Headway))
                                ya.FReportImage.AddRowFloat(signal.mHCM2010.TimerMaxAllowHdwy[1, phase], 1);
                            // Max Q Clear reads slot 0 of TimerQueClearTime. The lane-group Cycle
                            // Q Clear rows read slots 1 to 3 of the same array.
                            if (HasRow(ReportRowType.HCM2010_Max_Q_Clear))
                                ya.FReportImage.AddRowFloat(signal.mHCM2010.TimerQueClearTime[1, phase, 0], 1);
                            if (HasRow(ReportRowType.HCM2010_Green_Ext_Time))
                                ya.FReportImage.AddRowFloat(signal.mHCM2010.TimerGreenExtension[1, phase], 1);
                            if (HasRow(ReportRowType.HCM2010_Prob_of_Call))
                                ya.FReportImage.AddRowFloat(signal.mHCM2010.TimerProbOfPhaseCall[1, phase], 2);
                            if (HasRow(ReportRowType.HCM2010_Prob_of_Max_Out))
                                ya.FReportImage.AddRowFloat(signal.mHCM2010.TimerProbMaxOut[1, phase], 2);
                        }
                        else
                        {
                            // Lists the timer rows in label order, so the skipped rows match the
                            // included labels one for one.
                            ReportRowType[] timerRows =
                            {
                                ReportRowType.HCM2010_Assigned_Phs,
                                ReportRowType.HCM2010_Case_No,
                                ReportRowType.HCM2010_Phase_Duration,
                                ReportRowType.HCM2010_Change_Period,
                                ReportRowType.HCM2010_Max_Green,
                                ReportRowType.HCM2010_Max_Headway,
                                ReportRowType.HCM2010_Max_Q_Clear,
                                ReportRowType.HCM2010_Green_Ext_Time,
                                ReportRowType.HCM2010_Prob_of_Call,
                                ReportRowType.HCM2010_Prob_of_Max_Out
                            };
                            foreach (ReportRowType timerRow in timerRows)
                            {
                                if (HasRow(timerRow))
                                    ya.FReportImage.SkipRows(1);
                            }
                        }

                        // Slots 1 to 3 of TimerPhaseAssign are the left, through and right
                        // movements, in the same order as the movement groups in the label pass.
                        for (int index = 1; index <= 3; index++)
                        {
                            // Steps over the underlined group heading row.
                            ya.FReportImage.SkipRows(1);
                            var movementRows = ya.FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010_Signalized].ReportRowsByGroup[SynReportWriter.HCM2010RowGroupByMovementIndex[index - 1]];
                            // An unassigned movement skips its included rows instead of printing
                            // zeros, so its cells stay blank.
                            if (signal.mHCM2010.TimerPhaseAssign[1, phase, index] != 0)
                            {
                                if (movementRows.Contains(ReportRowType.HCM2010_Assigned_Mvmt))
                                    ya.FReportImage.AddRowInteger(signal.mHCM2010.TimerPhaseAssign[1, phase, index], 0);
                                if (movementRows.Contains(ReportRowType.HCM2010_Mvmt_Sat_Flow))
                                    ya.FReportImage.AddRowFloat(signal.mHCM2010.TimerMvmtSatFlow[1, phase, index], 0);
                            }
                            else
                            {
                                if (movementRows.Contains(ReportRowType.HCM2010_Assigned_Mvmt))
                                    ya.FReportImage.SkipRows(1);
                                if (movementRows.Contains(ReportRowType.HCM2010_Mvmt_Sat_Flow))
                                    ya.FReportImage.SkipRows(1);
                            }
                        }

                        // Lane group values are written for all three groups without checking the
                        // assignment, in the same row order as the lane group labels.
                        for (int group = 1; group <= 3; group++)
                        {
                            // Steps over the lane group heading row written in the label pass.
                            ya.FReportImage.SkipRows(1);
                            var laneRows = ya.FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010_Signalized].ReportRowsByGroup[SynReportWriter.HCM2010RowGroupByLaneGroupIndex[group - 1][0]];
                            if (laneRows.Contains(ReportRowType.HCM2010_Assigned_Mvmt))
                                ya.FReportImage.AddRowInteger(signal.mHCM2010.TimerPhaseAssign[1, phase, group], 0);
                            if (laneRows.Contains(ReportRowType.HCM2010_Lane_Assignment))
                                ya.FReportImage.AddRowString(signal.mHCM2010.TimerGroupAssignedLanes[1, phase, group]);
                            if (laneRows.Contains(ReportRowType.HCM2010_Lanes_In_Grp))
                                ya.FReportImage.AddRowInteger(signal.mHCM2010.TimerGroupLanes[1, phase, group], 0);
                            if (laneRows.Contains(ReportRowType.HCM2010_Grp_Vol))
                                ya.FReportImage.AddRowFloat(signal.mHCM2010.TimerGroupVolume[1, phase, group], 0);
                            if (laneRows.Contains(ReportRowType.HCM2010_Grp_Sat_Flow))
                                ya.FReportImage.AddRowFloat(signal.mHCM2010.TimerGroupSatFlow[1, phase, group], 0);
                            if (laneRows.Contains(ReportRowType.HCM2010_Q_Serve_Time))
                                ya.FReportImage.AddRowFloat(signal.mHCM2010.TimerQueServeTime[1, phase, group], 1);
                            if (laneRows.Contains(ReportRowType.HCM2010_Cycle_Q_Clear_Time))
                                ya.FReportImage.AddRowFloat(signal.mHCM2010.TimerQueClearTime[1, phase, group], 1);
                            if (group == 1)
                            {
                                // Same italic calls, at the same points, as the left-turn block of
                                // the label pass.
                                ya.FReportImage.AddCurRowFormat(TLineFormat.tlItalic);
                                var leftTurnRows = ya.FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010_Signalized].ReportRowsByGroup[SynReportWriter.HCM2010RowGroupByLaneGroupIndex[group - 1][1]];
                                if (leftTurnRows.Contains(ReportRowType.HCM2010_Perm_LT_Sat_Flow))
                                    ya.FReportImage.AddRowFloat(signal.mHCM2010.TimerPermSatFlow[1, phase], 0);
                                if (leftTurnRows.Contains(ReportRowType.HCM2010_Shared_LT_Sat_Flow))
                                    ya.FReportImage.AddRowFloat(signal.mHCM2010.TimerGdiffSatFlow[1, phase], 0);
                                if (leftTurnRows.Contains(ReportRowType.HCM2010_Perm_LT_Eff_Green))
                                    ya.FReportImage.AddRowFloat(signal.mHCM2010.TimerPermEffGreen[1, phase], 1);
                                if (leftTurnRows.Contains(ReportRowType.HCM2010_Perm_LT_Serve_Time))
                                    ya.FReportImage.AddRowFloat(signal.mHCM2010.TimerPermServeTime[1, phase], 1);
                                if (leftTurnRows.Contains(ReportRowType.HCM2010_Perm_LT_Q_Serve_Time))
                                    ya.FReportImage.AddRowFloat(signal.mHCM2010.TimerPermQueServeTime[1, phase], 1);
                                if (leftTurnRows.Contains(ReportRowType.HCM2010_Time_to_First_Blk))
                                    ya.FReportImage.AddRowFloat(signal.mHCM2010.TimerTimeToFirstBlk[1, phase], 1);
                                if (leftTurnRows.Contains(ReportRowType.HCM2010_Serve_Time_pre_Blk))
                                    ya.FReportImage.AddRowFloat(signal.mHCM2010.TimerQueServeTimeBeforeBlk[1, phase], 1);
                                if (leftTurnRows.Contains(ReportRowType.HCM2010_Prop_LT_Inside_Lane))
                                    ya.FReportImage.AddRowFloat(signal.mHCM2010.TimerPortionLeftsInsideLane[1, phase], 2);
                                ya.FReportImage.AddCurRowFormat(TLineFormat.tlItalic);
                            }
                            else if (group == 3)
                            {
                                // Same italic calls, at the same points, as the right-turn block
                                // of the label pass.
                                ya.FReportImage.AddCurRowFormat(TLineFormat.tlItalic);
                                var rightTurnRows = ya.FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010_Signalized].ReportRowsByGroup[SynReportWriter.HCM2010RowGroupByLaneGroupIndex[group - 1][1]];
                                if (rightTurnRows.Contains(ReportRowType.HCM2010_Prot_RT_Sat_Flow))
                                    ya.FReportImage.AddRowFloat(signal.mHCM2010.TimerProtRTSatFlow[1, phase], 1);
                                if (rightTurnRows.Contains(ReportRowType.HCM2010_Prot_RT_Eff_Green))
                                    ya.FReportImage.AddRowFloat(signal.mHCM2010.TimerProtRTEffGreen[1, phase], 1);
                                if (rightTurnRows.Contains(ReportRowType.HCM2010_Prop_RT_Outside_Lane))
                                    ya.FReportImage.AddRowFloat(signal.mHCM2010.TimerPortionRightsOutsideLane[1, phase], 2);
                                ya.FReportImage.AddCurRowFormat(TLineFormat.tlItalic);
                            }
                            var resultRows = ya.FReportInfo.IncludedReports[ReportType.HCM2010][SubReportType.HCM2010_Signalized].ReportRowsByGroup[SynReportWriter.HCM2010RowGroupByLaneGroupIndex[group - 1][2]];
                            if (resultRows.Contains(ReportRowType.HCM2010_Lane_Grp_Capacity))
                                ya.FReportImage.AddRowFloat(signal.mHCM2010.TimerGroupCapacity[1, phase, group], 0);
                            if (resultRows.Contains(ReportRowType.HCM2010_V_C_Ratio))
                                ya.FReportImage.AddRowFloat(signal.mHCM2010.TimerVolumeToCapacity(phase, group), 2);
                            if (resultRows.Contains(ReportRowType.HCM2010_Avail_Cap))
                                ya.FReportImage.AddRowFloat(signal.mHCM2010.TimerGroupAvailCapacity[1, phase, group], 0);
                            if (resultRows.Contains(ReportRowType.HCM2010_Upstream_Filter))
                                ya.FReportImage.AddRowFloat(signal.mHCM2010.TimerGroupFilterFactor[1, phase, group], 2);
                            if (resultRows.Contains(ReportRowType.HCM2010_Uniform_Delay))
                                ya.FReportImage.AddRowFloat(signal.mHCM2010.TimerGroupUniformDelay[1, phase, group], 1);
                            if (resultRows.Contains(ReportRowType.HCM2010_Incr_Delay))
                                ya.FReportImage.AddRowFloat(signal.mHCM2010.TimerGroupIncDelay[1, phase, group], 1);
                            if (resultRows.Contains(ReportRowType.HCM2010_Initial_Q_Delay))
                                ya.FReportImage.AddRowFloat(signal.mHCM2010.TimerGroupD3Delay[1, phase, group], 1);
                            // Control delay comes from TimerControlDelay(phase, group), not from a
                            // stored array.
                            double controlDelay = signal.mHCM2010.TimerControlDelay(phase, group);
                            if (resultRows.Contains(ReportRowType.HCM2010_Control_Delay))
                                ya.FReportImage.AddRowFloat(controlDelay, 1);
                            if (resultRows.Contains(ReportRowType.HCM2010_1st_Term_Q))
                                ya.FReportImage.AddRowFloat(signal.mHCM2010.TimerGroupUniformQueue[1, phase, group], 1);
                            if (resultRows.Contains(ReportRowType.HCM2010_2nd_Term_Q))
                                ya.FReportImage.AddRowFloat(signal.mHCM2010.TimerGroupIncQueue[1, phase, group], 1);
                            if (resultRows.Contains(ReportRowType.HCM2010_3rd_Term_Q))
                                ya.FReportImage.AddRowFloat(signal.mHCM2010.TimerGroupQ3Queue[1, phase, group], 1);
                            if (resultRows.Contains(ReportRowType.HCM2010_Q_Factor))
                                ya.FReportImage.AddRowFloat(signal.mHCM2010.TimerGroupQueFactor[1, phase, group], 2);
                            // Back of queue is (Q1 + Q2) times the percentile factor, plus Q3. For
                            // example, Q1 4.0, Q2 1.0, factor 1.9 and Q3 0.5 give 5.0 * 1.9 + 0.5
                            // = 10.0 veh/ln.
                            double backOfQueue = (signal.mHCM2010.TimerGroupUniformQueue[1, phase, group] + signal.mHCM2010.TimerGroupIncQueue[1, phase, group]) * signal.mHCM2010.TimerGroupQueFactor[1, phase, group] + signal.mHCM2010.TimerGroupQ3Queue[1, phase, group];
                            if (resultRows.Contains(ReportRowType.HCM2010_95pct_Q))
                                ya.FReportImage.AddRowFloat(backOfQueue, 1);
                            if (resultRows.Contains(ReportRowType.HCM2010_Storage_Ratio))
                                ya.FReportImage.AddRowFloat(signal.mHCM2010.TimerGroupStorageRatio[1, phase, group], 2);
                            if (resultRows.Contains(ReportRowType.HCM2010_Initial_Q))
                                ya.FReportImage.AddRowFloat(signal.mHCM2010.TimerGroupInitialQue[1, phase, group], 1);
                            if (resultRows.Contains(ReportRowType.HCM2010_Residual_Q))
                                ya.FReportImage.AddRowFloat(signal.mHCM2010.TimerGroupFinalQue[1, phase, group], 1);
                            if (resultRows.Contains(ReportRowType.HCM2010_Sat_Delay))
                                ya.FReportImage.AddRowFloat(signal.mHCM2010.TimerGroupSaturatedDelay[1, phase, group], 1);
                            if (resultRows.Contains(ReportRowType.HCM2010_Sat_Q))
                                ya.FReportImage.AddRowFloat(signal.mHCM2010.TimerGroupSaturatedQueue[1, phase, group], 1);
                            if (resultRows.Contains(ReportRowType.HCM2010_Sat_Cap))
                                ya.FReportImage.AddRowFloat(signal.mHCM2010.TimerGroupSaturatedCapacity[1, phase, group], 0);
                            if (resultRows.Contains(ReportRowType.HCM2010_Initial_Q_Clear_Time))
                                ya.FReportImage.AddRowFloat(signal.mHCM2010.TimerGroupQueClearTime[1, phase, group], 1);
                        }
                    }
                }

                // The summary goes below the second section. Its rows are single strings rather
                // than per-column cells.
                ya.FReportImage.ToSectionBottomRow();
                ya.FReportImage.AddCurRowFormat(TLineFormat.tlUnderline);
                ya.FReportImage.AddRowString("Intersection Summary");
                // The tab characters and the embedded control character are part of the row text.
                // The delay is shown to one decimal, so 23.46 appears as 23.5.
                if (HasRow(ReportRowType.HCM2010_Int_Control_Delay))
                    ya.FReportImage.AddRowString("HCM 2010 Ctrl Delay, s/veh\t\t\t\x0006" + signal.mHCM2010.NodeDelay().ToString("F1"));
                // LOS is derived from the same NodeDelay value that the delay row shows.
                if (HasRow(ReportRowType.HCM2010_LOS))
                    ya.FReportImage.AddRowString("HCM 2010 LOS\t\t\t\x0006" + signal.mHCM2010.LOSByDelay(signal.mHCM2010.NodeDelay()));
                // The Notes heading appears only when this check is true. Each note line then
                // depends on its own flag.
                if (ya.DoAreAnyNotesApplicableToSignalHCM2010Report(signal))
                {
                    ya.FReportImage.AddCurRowFormat(TLineFormat.tlUnderline);
                    ya.FReportImage.AddRowString("Notes");
                    if (signal.nodeScenario.mHCM2010_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen)
                        ya.FReportImage.AddRowString("User approved pedestrian interval to be less than phase max green.");
                    if (signal.nodeScenario.mHCM2010TurningMovementVolumeAdjustmentsApprovedByUser)
                        ya.FReportImage.AddRowString("User approved volume balancing among the lanes for turning movement.");
                    if (signal.nodeScenario.mHCM2010PermittedProtectedFromSharedLaneConvertedToProtected)
                        ya.FReportImage.AddRowString("User approved coversion from 'Pt-Pm' to 'Perm' turn type from shared lane.");
                    // The U-turn note needs both a U-turn present on the signal and the user's
                    // approval.
                    if (HCMSignalizedCommon.VerifyIfUTurnExists(signal) && signal.nodeScenario.mHCM2010UserApprovedIgnoreUTurns)
                        ya.FReportImage.AddRowString("User approved ignoring U-Turning movement.");
                    if (SynConstants.DoHCM2010IsClearanceTimesChanged(signal.mHCM2010))
                        ya.FReportImage.AddRowString("* HCM 2010 computational engine requires equal clearance times for the phases crossing the barrier.");
                    if (signal.nodeScenario.mHCM2010UserApprovedOverlapModification)
                        ya.FReportImage.AddRowString("User approved changes to right turn type.");
                    // Approaches 1 to 9 are checked, and null approaches are skipped. Each
                    // approach with the flag adds the same sentence again, so the line can repeat.
                    for (int i = 1; i <= 9; ++i)
                    {
                        if (signal.mApproachs[i] != null && signal.mApproachs[i].approachScenario.mHCM2010FlagUserApprovedThruOnSharedLR)
                            ya.FReportImage.AddRowString("Shared L-R not supported by HCM Engine. Results calculated based on Examplesoft's interpretation of HCM 2010 to continue analysis.");
                    }
                }
                // Final setup: standard tabs, column pictures on, and the node and its time plan
                // attached. The last argument is true only for normal display.
                ya.FPrintContext.StdTabs(false);
                ya.FReportImage.bDoColumnPic = true;
                ya.FReportImage.SetReportImageNode(signal, (SynTimePlan)signal.GetTimePlan(), ya.FReportInfo.Display == eReportDisplay.rdNormal);
                // Draws the whole report, built up above, into the print context in one pass.
                ya.FReportImage.Render(ya.FPrintContext, ya.FReportInfo);
            }
        }
    }
}
