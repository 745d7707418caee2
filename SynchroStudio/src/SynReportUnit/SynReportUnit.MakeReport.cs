/*
 * Builds two HCM 2010 intersection reports, one for signalized nodes and one for two-way stop
 * control, into the report image held by bhn and renders them through bhn's print context. Both
 * methods use the same grid pattern. They first add a column of row labels and close it with
 * FinishFirstColumn. Then, for each data column, they call StartColumn and SetCurFirstRow and
 * append cells in exactly the label order, so each value lands beside its label. When a precheck
 * returns a non-empty message, the report becomes that single message row without column headers.
 * Later sections are opened with ToSectionBottomRow and StartNewSection and follow the same
 * label-then-columns order.
 */
#region SynReportUnit.MakeReport

using GrapHelpUnit;

using System;

namespace SynReportUnit
{
    public partial class TReportWriter : IDisposable
    {
        private sealed partial class lt
        {
            /// <summary>
            /// Writes the signalized report for node. Nothing is rendered unless node is a
            /// TSSignal. The sequence is: run the HCM computation, write the label column, write
            /// one column per movement chosen by DoReportSetupColumns, write a timer table for
            /// phases 1 to 8, then add the intersection summary and any notes. Every cell appended
            /// in a movement column must line up with a label added between the "Movement" and
            /// "Approach LOS" rows, so adding or removing a row in one place means changing the
            /// other in step.
            /// </summary>
            internal void DoRunReport_DoCreateReportHCM2010Signalized(SynchroStudio.Models.V12.Core.TCIntersection node)
            {
                string noString = string.Empty;
                int numColumns = 0;
                int movementID = 0;
                DirectionEnum approachDirection = DirectionEnum.LN_NONE;
                DirectionEnum shareDirection1 = DirectionEnum.LN_NONE;
                DirectionEnum shareDirection2 = DirectionEnum.LN_NONE;
                DirectionEnum primaryApproachDirection = DirectionEnum.LN_NONE;
                int index = 0;
                int phaseIdx = 0;
                int laneIdx = 0;
                int approachIdx = 0;
                SynApproachsUnit.TSApproach approach;
                string movementStr = string.Empty;
                float approachDelay = 0f;
                int nemaMovement = 0;
                int primeNemaMovement = 0;
                int thruNemaMovement = 0;
                SynNodeSUnit.TSSignal signal;
                SynApproachsUnit.TSLaneGroup lngroup;
                double platoonRatio = 0d;
                double backOfQueue = 0d;
                int queuePercentile = 0;
                // A fresh support object is created on every call and is used only for the
                // PerformComputation check below.
                HCM2010SignalSupport.SignalHCM2010Support hcmSupport = new HCM2010SignalSupport.SignalHCM2010Support();
                int phase = 0;
                int timer = 0;
                long capacity = 0L;
                // The image is cleared before the type check, so a non-signal node leaves an empty
                // image instead of the previous report's content.
                bhn.FReportImage.clear();
                if (!((object)node is SynNodeSUnit.TSSignal))
                {
                    return;
                }
                // The subtitle is taken from oCNode's name rather than from the node argument.
                bhn.FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));
                signal = (SynNodeSUnit.TSSignal)(object)node;
                // A non-empty string means the computation cannot be reported and holds the
                // message to show. signal is passed by ref, so the call may replace the local
                // reference used for the rest of the report.
                noString = hcmSupport.PerformComputation(ref signal, false);
                // Error path: title only, no column header, one row with the message, then render
                // and return without touching any HCM results.
                if (noString != string.Empty)
                {
                    bhn.FReportImage.title = string.Empty;
                    bhn.FPrintContext.SetTitle("HCM 2010 Signalized Intersection Summary");
                    bhn.FReportImage.NoColumnHeader();
                    bhn.FReportImage.AddRowString(noString);
                    bhn.FReportImage.Render(bhn.FPrintContext, bhn.FReportInfo);
                    return;
                }
                // Runs only after a successful computation and before any mHCM2010 result is read
                // below.
                signal.CalcHCMDelay();
                bhn.FReportImage.title = string.Empty;
                bhn.FPrintContext.SetTitle("HCM 2010 Signalized Intersection Summary");
                // Label column. Each string becomes one row, and the movement loop must append
                // exactly one cell per label in this order.
                bhn.FReportImage.AddRowString("Movement");
                bhn.FReportImage.bDoColumnPic = true;
                // The row count is read before the "Lane Configurations" label is added, so
                // laneConfigRow points at that row. Because bDoColumnPic is true, the renderer can
                // draw lane pictures on it.
                bhn.FReportImage.laneConfigRow = bhn.FReportImage.UsedRows();
                bhn.FReportImage.AddRowString("Lane Configurations");
                bhn.FReportImage.AddRowString("Traffic Volume (veh/h)");
                bhn.FReportImage.AddRowString("Future Volume (veh/h)");
                bhn.FReportImage.AddRowString("Number");
                bhn.FReportImage.AddRowString("Initial Q (Qb), veh");
                bhn.FReportImage.AddRowString("Ped-Bike Adj(A_pbT)");
                bhn.FReportImage.AddRowString("Parking Bus, Adj");
                bhn.FReportImage.AddRowString("Adj Sat Flow, veh/h/ln");
                bhn.FReportImage.AddRowString("Adj Flow Rate, veh/h");
                bhn.FReportImage.AddRowString("Adj No. of Lanes");
                bhn.FReportImage.AddRowString("Peak Hour Factor");
                bhn.FReportImage.AddRowString("Percent Heavy Veh, %");
                bhn.FReportImage.AddRowString("Cap, veh/h");
                bhn.FReportImage.AddRowString("Arrive On Green");
                bhn.FReportImage.AddRowString("Sat Flow, veh/h");
                // A line under "Sat Flow" separates the per-movement input rows from the
                // lane-group result rows that the second timer scan fills.
                bhn.FReportImage.AddCurRowFormat(SynReportImgUnit.TLineFormat.lfLine);
                bhn.FReportImage.AddRowString("Grp Volume(v), veh/h");
                bhn.FReportImage.AddRowString("Grp Sat Flow(s),veh/h/ln");
                bhn.FReportImage.AddRowString("Q Serve(g_s), s");
                bhn.FReportImage.AddRowString("Cycle Q Clear(g_c), s");
                bhn.FReportImage.AddRowString("Prop In Lane");
                bhn.FReportImage.AddRowString("Lane Grp Cap(c), veh/h");
                bhn.FReportImage.AddRowString("V/C Ratio(X)");
                bhn.FReportImage.AddRowString("Avail Cap(c_a), veh/h");
                bhn.FReportImage.AddRowString("HCM Platoon Ratio");
                bhn.FReportImage.AddRowString("Upstream Filter(I)");
                bhn.FReportImage.AddRowString("Uniform Delay (d), s/veh");
                bhn.FReportImage.AddRowString("Incr Delay (d2), s/veh");
                bhn.FReportImage.AddRowString("Initial Q Delay(d3),s/veh");
                // The percentile comes from the network, so the label reads, for example, "%ile
                // BackOfQ(95%),veh/ln" when the network returns 95.
                queuePercentile = ((SynNetworkSUnit.TSNetwork)(object)signal.GetNodeNet()).GetQueueLengthPercentile();
                bhn.FReportImage.AddRowString("%ile BackOfQ(" + Convert.ToString(queuePercentile) + "%),veh/ln");
                bhn.FReportImage.AddRowString("LnGrp Delay(d), s/veh");
                bhn.FReportImage.AddRowString("LnGrp LOS");
                bhn.FReportImage.AddCurRowFormat(SynReportImgUnit.TLineFormat.lfLine);
                bhn.FReportImage.AddRowString("Approach Vol, veh/h");
                bhn.FReportImage.AddRowString("Approach Delay, s/veh");
                bhn.FReportImage.AddRowString("Approach LOS");
                // Marks where this section's rows end; FinishFirstColumn closes the label column
                // before any data column starts.
                bhn.FReportImage.SetSectionBottom();
                bhn.FReportImage.FinishFirstColumn();
                // Only the volume-inputs option is set. DoReportSetupColumns fills
                // mReportColumnAppId, mReportColumnDir and mReportImageColNum, which the loop
                // below reads by column index.
                AdditionalClasses.SetOf<TReportOptionsEnum> reportOptions = new AdditionalClasses.SetOf<TReportOptionsEnum>();
                reportOptions.Add(TReportOptionsEnum.irVolumeInputs);
                bhn.DoReportSetupColumns(TReportType.irHCM2010Signalized, reportOptions, signal);
                numColumns = bhn.FReportImage.mReportImageColNum;
                // Footnote flags and the overridden markers are reset before any column is
                // written, so earlier reports cannot leak into this one.
                bhn.FFootNotes = new AdditionalClasses.SetOf<TFootNotesEnum>();
                GrapHelpUnitUnit.ResetbOverridden();
                // One pass per column, from 0 to numColumns - 1. With zero columns, only the
                // labels are rendered.
                for (index = 0; index <= numColumns - 1; index++)
                {
                    bhn.FReportImage.StartColumn();
                    bhn.FReportImage.SetCurFirstRow();
                    movementID = bhn.FReportImage.mReportColumnAppId[index];
                    approachDirection = bhn.FReportImage.mReportColumnDir[index];
                    // The column's approach id and direction select the lane group. When none
                    // exists, the column has already been started and stays blank.
                    lngroup = (SynApproachsUnit.TSLaneGroup)(object)signal.GetLG(movementID, approachDirection);
                    if (lngroup == null)
                    {
                        continue;
                    }
                    // First cell, aligned with the "Movement" label.
                    bhn.FReportImage.AddRowString(GrapHelpUnitUnit.MovementStr(movementID, approachDirection));
                    approach = lngroup.SLaneGroupSApproach();
                    // Lane count text marked with "<" when the group in shareDirection2 is shared
                    // by settings and ">" when the group in shareDirection1 is. For example, if
                    // dStr gives "1" and both neighbours are shared, the cell reads "<1>".
                    movementStr = GrapHelpUnitUnit.dStr(lngroup.mLaneGroupLanesNumber);
                    lngroup.SLaneGroupSApproach().GetShareDirections(approachDirection, ref shareDirection1, ref shareDirection2);
                    if (shareDirection2 != DirectionEnum.LN_NONE && approach.lngrps[(byte)shareDirection2].mIsSharedBySettings)
                    {
                        movementStr = "<" + movementStr;
                    }
                    if (shareDirection1 != DirectionEnum.LN_NONE && approach.lngrps[(byte)shareDirection1].mIsSharedBySettings)
                    {
                        movementStr += ">";
                    }
                    bhn.FReportImage.AddRowString(movementStr);
                    // The cells for current volume and future volume are written before the NEMA
                    // check, so they appear even in columns that stop early.
                    bhn.FReportImage.AddRowInteger(lngroup.laneGroupScenario.mLaneGroupVolume, 0);
                    bhn.FReportImage.AddRowInteger(SynTIAIntegrationDM.SynTIAIntegrationDMUnit.GetFutureVolume(lngroup), 0);
                    // A movement with no NEMA number gets only the four cells above, and every
                    // later row in its column stays empty.
                    nemaMovement = signal.mHCM2010.ApproachMovementToNema(movementID, approachDirection);
                    if (nemaMovement == 0)
                    {
                        continue;
                    }
                    // The prime direction's NEMA and the through NEMA decide, after the lane-group
                    // block, whether this column carries the approach totals and which index they
                    // are read from.
                    primaryApproachDirection = approach.FindPrimeDirection();
                    primeNemaMovement = signal.mHCM2010.ApproachMovementToNema(movementID, primaryApproachDirection);
                    thruNemaMovement = signal.mHCM2010.ApproachMovementToNema(movementID, DirectionEnum.LN_THRU);
                    bhn.FReportImage.AddRowInteger(nemaMovement, 0);
                    // Values are rounded half away from zero, so 2.5 vehicles prints as 3.
                    bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(signal.mHCM2010.IntInitialQueN[1, nemaMovement]), MidpointRounding.AwayFromZero), 0);
                    // NEMA movements 2, 4, 6 and 8 get an empty ped-bike cell; all other numbers
                    // show the adjustment to two decimals.
                    switch (nemaMovement)
                    {
                        case 2:
                        case 4:
                        case 6:
                        case 8:
                            bhn.FReportImage.AddRowString(string.Empty);
                            break;
                        default:
                            bhn.FReportImage.AddRowFloat(signal.mHCM2010.IntPedBikeSatFlowAdjN[1, nemaMovement], 2);
                            break;
                    }
                    bhn.FReportImage.AddRowFloat(signal.mHCM2010.IntParkBusSatFlowAdjN[1, nemaMovement], 2);
                    bhn.FReportImage.AddRowInteger((int)Math.Round((double)signal.mHCM2010.IntSatFlowN[1, nemaMovement], MidpointRounding.AwayFromZero), 0);
                    bhn.FReportImage.AddRowFloat(signal.mHCM2010.IntVolumeN[1, nemaMovement], 0);
                    bhn.FReportImage.AddRowInteger(signal.mHCM2010.IntLanesN[1, nemaMovement], 0);
                    // The peak hour factor is stored as a percentage, so 92 prints as 0.92.
                    bhn.FReportImage.AddRowFloat(lngroup.laneGroupScenario.mPeakHourFactor / 100d, 2);
                    bhn.FReportImage.AddRowFloat(signal.mHCM2010.IntPctHeavyVehN[1, nemaMovement], 0);
                    // Capacity is rounded half away from zero and then capped at
                    // HCM2010_MAX_CAPACITY before display, so a computed value above the cap
                    // prints as the cap.
                    capacity = (int)Math.Round((double)signal.mHCM2010.IntCapacityN[1, nemaMovement], MidpointRounding.AwayFromZero);
                    if (capacity > CommonConstants.CommonConstantsUnit.HCM2010_MAX_CAPACITY)
                    {
                        capacity = CommonConstants.CommonConstantsUnit.HCM2010_MAX_CAPACITY;
                    }
                    bhn.FReportImage.AddRowInteger((int)capacity, 0);
                    bhn.FReportImage.AddRowFloat(signal.mHCM2010.IntPortionOnGreenN[1, nemaMovement], 2);
                    // Scans timers 0 to 8 and lane slots 1 to 3 for slots assigned to this NEMA
                    // movement. Each match adds one "Sat Flow" cell, so the rows below stay
                    // aligned only when exactly one slot matches.
                    for (phaseIdx = 0; phaseIdx <= 8; phaseIdx++)
                    {
                        for (laneIdx = 1; laneIdx <= 3; laneIdx++)
                        {
                            if (signal.mHCM2010.TimerPhaseAssign[1, phaseIdx, laneIdx] == nemaMovement)
                            {
                                bhn.FReportImage.AddRowFloat(signal.mHCM2010.TimerMvmtSatFlow[1, phaseIdx, laneIdx], 0);
                            }
                        }
                    }
                    // A second scan over the same slots writes the 16 lane-group rows, from "Grp
                    // Volume" to "LnGrp LOS", for each matching slot, reading every array with the
                    // same timer and lane indices.
                    for (phaseIdx = 0; phaseIdx <= 8; phaseIdx++)
                    {
                        for (laneIdx = 1; laneIdx <= 3; laneIdx++)
                        {
                            if (signal.mHCM2010.TimerPhaseAssign[1, phaseIdx, laneIdx] != nemaMovement)
                            {
                                continue;
                            }
                            bhn.FReportImage.AddRowFloat(signal.mHCM2010.TimerGroupVolume[1, phaseIdx, laneIdx], 0);
                            bhn.FReportImage.AddRowFloat(signal.mHCM2010.TimerGroupSatFlow[1, phaseIdx, laneIdx], 0);
                            bhn.FReportImage.AddRowFloat(signal.mHCM2010.TimerQueServeTime[1, phaseIdx, laneIdx], 1);
                            bhn.FReportImage.AddRowFloat(signal.mHCM2010.TimerQueClearTime[1, phaseIdx, laneIdx], 1);
                            // Lane slot 1 shows the left-turn proportion of the timer and slot 3
                            // shows the right-turn proportion. Slot 2 gets an empty cell so the
                            // row count stays fixed.
                            switch (laneIdx)
                            {
                                case 1:
                                    bhn.FReportImage.AddRowFloat(signal.mHCM2010.TimerPortionLeftsInsideLane[1, phaseIdx], 2);
                                    break;
                                case 3:
                                    bhn.FReportImage.AddRowFloat(signal.mHCM2010.TimerPortionRightsOutsideLane[1, phaseIdx], 2);
                                    break;
                                default:
                                    bhn.FReportImage.AddRowString(string.Empty);
                                    break;
                            }
                            bhn.FReportImage.AddRowFloat(signal.mHCM2010.TimerGroupCapacity[1, phaseIdx, laneIdx], 0);
                            bhn.FReportImage.AddRowFloat(signal.mHCM2010.TimerVolumeToCapacity(phaseIdx, laneIdx), 2);
                            bhn.FReportImage.AddRowFloat(signal.mHCM2010.TimerGroupAvailCapacity[1, phaseIdx, laneIdx], 0);
                            // The platoon ratio is looked up by the lane group's local index and
                            // rounded to two decimals by adding 0.5 and flooring. For example,
                            // 1.333 becomes floor(133.8)/100 = 1.33.
                            platoonRatio = signal.mHCM2010.GetMovementPlatoonRatio(HCM2010SignalSupport_ParseData.SignalHCM2010SupportParseData.GetCurrentLocalIndex(signal, lngroup));
                            bhn.FReportImage.AddRowFloat(Math.Floor(0.5 + platoonRatio * 100d) / 100d, 2);
                            bhn.FReportImage.AddRowFloat(signal.mHCM2010.TimerGroupFilterFactor[1, phaseIdx, laneIdx], 2);
                            bhn.FReportImage.AddRowFloat(signal.mHCM2010.TimerGroupUniformDelay[1, phaseIdx, laneIdx], 1);
                            bhn.FReportImage.AddRowFloat(signal.mHCM2010.TimerGroupIncDelay[1, phaseIdx, laneIdx], 1);
                            bhn.FReportImage.AddRowFloat(signal.mHCM2010.TimerGroupD3Delay[1, phaseIdx, laneIdx], 1);
                            // Back of queue = (uniform + incremental queue) × queue factor +
                            // initial-queue term. For example, (4.0 + 1.0) × 1.2 + 0.5 = 6.5
                            // vehicles.
                            backOfQueue = (signal.mHCM2010.TimerGroupUniformQueue[1, phaseIdx, laneIdx] + signal.mHCM2010.TimerGroupIncQueue[1, phaseIdx, laneIdx]) * signal.mHCM2010.TimerGroupQueFactor[1, phaseIdx, laneIdx] + signal.mHCM2010.TimerGroupQ3Queue[1, phaseIdx, laneIdx];
                            bhn.FReportImage.AddRowFloat(backOfQueue, 1);
                            bhn.FReportImage.AddRowFloat(signal.mHCM2010.TimerControlDelay(phaseIdx, laneIdx), 1);
                            // A v/c ratio above 1 forces "F" whatever the delay. A positive ratio
                            // up to 1 uses MovementLOS. A ratio of zero or below leaves the LOS
                            // cell empty.
                            if (signal.mHCM2010.TimerVolumeToCapacity(phaseIdx, laneIdx) > 1d)
                            {
                                bhn.FReportImage.AddRowString("F");
                            }
                            else if (signal.mHCM2010.TimerVolumeToCapacity(phaseIdx, laneIdx) > 0)
                            {
                                bhn.FReportImage.AddRowString(signal.mHCM2010.MovementLOS(movementID, approachDirection));
                            }
                            else
                            {
                                bhn.FReportImage.AddRowString(string.Empty);
                            }
                        }
                    }
                    // Only the column whose NEMA equals the prime direction's NEMA gets the three
                    // approach rows, read at the through movement's index. Every other column gets
                    // three blanks to keep the rows aligned.
                    if (nemaMovement == primeNemaMovement)
                    {
                        bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(signal.mHCM2010.IntApproachVolume[1, thruNemaMovement]), MidpointRounding.AwayFromZero), 0);
                        approachDelay = signal.mHCM2010.IntApproachDelay[1, thruNemaMovement];
                        bhn.FReportImage.AddRowFloat(approachDelay, 1);
                        // With zero approach volume, the delay is still printed but the LOS cell
                        // is left empty.
                        if (signal.mHCM2010.IntApproachVolume[1, thruNemaMovement] == 0)
                        {
                            bhn.FReportImage.AddRowString(string.Empty);
                        }
                        else
                        {
                            bhn.FReportImage.AddRowString(signal.mHCM2010.LOSByDelay(approachDelay));
                        }
                    }
                    else
                    {
                        bhn.FReportImage.AddRowString(string.Empty);
                        bhn.FReportImage.AddRowString(string.Empty);
                        bhn.FReportImage.AddRowString(string.Empty);
                    }
                    // Returns the row cursor to the section top so the next column starts at the
                    // first row.
                    bhn.FReportImage.ToSectionTopRow();
                }
                // Moves past the movement section and opens the timer table, which uses its own
                // label column.
                bhn.FReportImage.ToSectionBottomRow();
                bhn.FReportImage.StartNewSection();
                bhn.FReportImage.AddRowString("Timer");
                bhn.FReportImage.AddRowString("Assigned Phs");
                bhn.FReportImage.AddRowString("Phs Duration (G+Y+Rc), s");
                bhn.FReportImage.AddRowString("Change Period (Y+Rc), s");
                bhn.FReportImage.AddRowString("Max Green Setting (Gmax), s");
                bhn.FReportImage.AddRowString("Max Q Clear Time (g_c+I1), s");
                bhn.FReportImage.AddRowString("Green Ext Time (p_c), s");
                bhn.FReportImage.SetSectionBottom();
                bhn.FReportImage.FinishFirstColumn();
                // One column per phase, 1 to 8. Timers 0 to 8 are matched by the phase assigned in
                // lane slot 0. A phase with no matching timer shows only its number, and a phase
                // assigned to several timers adds one block per timer.
                for (phase = 1; phase <= 8; phase++)
                {
                    bhn.FReportImage.ToSectionTopRow();
                    bhn.FReportImage.StartColumn();
                    bhn.FReportImage.AddRowInteger(phase, 0);
                    for (timer = 0; timer <= 8; timer++)
                    {
                        if (signal.mHCM2010.TimerPhaseAssign[1, timer, 0] != phase)
                        {
                            continue;
                        }
                        bhn.FReportImage.AddRowInteger(signal.mHCM2010.TimerPhaseAssign[1, timer, 0], 0);
                        bhn.FReportImage.AddRowFloat(signal.mHCM2010.TimerDuration[1, timer], 1);
                        // When the helper reports that intergreen equals yellow plus red
                        // clearance, numbers are written as floats. Otherwise they are written as
                        // text with a "* " prefix and one decimal, for example "* 5.0".
                        if (SynReportUnitUnit.DoHCM2010IsCurrentPhaseInterGreenEqualToSumOfRedAndYellowTimes(timer, signal.mHCM2010))
                        {
                            bhn.FReportImage.AddRowFloat(signal.mHCM2010.TimerIntergreen[1, timer], 1);
                            bhn.FReportImage.AddRowFloat(signal.mHCM2010.TimerMaxGreen[1, timer], 1);
                        }
                        else
                        {
                            bhn.FReportImage.AddRowString("* " + signal.mHCM2010.TimerIntergreen[1, timer].ToString("F1"));
                            bhn.FReportImage.AddRowString("* " + signal.mHCM2010.TimerMaxGreen[1, timer].ToString("F1"));
                        }
                        // Lane slot 0 of the queue-clear array holds the per-timer value shown in
                        // the "Max Q Clear Time" row.
                        bhn.FReportImage.AddRowFloat(signal.mHCM2010.TimerQueClearTime[1, timer, 0], 1);
                        bhn.FReportImage.AddRowFloat(signal.mHCM2010.TimerGreenExtension[1, timer], 1);
                    }
                }
                bhn.FReportImage.ToSectionBottomRow();
                bhn.FReportImage.AddCurRowFormat(SynReportImgUnit.TLineFormat.lfNewSection);
                bhn.FReportImage.AddRowString("Intersection Summary");
                // Label and value share one row string, separated by tabs and a control character,
                // with the node delay to one decimal. The LOS row below applies LOSByDelay to the
                // same delay.
                bhn.FReportImage.AddRowString("HCM 2010 Ctrl Delay, s/veh\t\t\t\u0006" + signal.mHCM2010.NodeDelay().ToString("F1"));
                bhn.FReportImage.AddRowString("HCM 2010 LOS\t\t\t\u0006" + signal.mHCM2010.LOSByDelay(signal.mHCM2010.NodeDelay()));
                // The notes section is added only when the helper finds an applicable note. Each
                // line inside is then gated by its own flag.
                if (bhn.DoAreAnyNotesApplicableToSignalHCM2010Report(signal))
                {
                    bhn.FReportImage.AddCurRowFormat(SynReportImgUnit.TLineFormat.lfNewSection);
                    bhn.FReportImage.AddRowString("Notes");
                    if (signal.nodeScenario.mHCM2010_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen)
                    {
                        bhn.FReportImage.AddRowString("User approved pedestrian interval to be less than phase max green.");
                    }
                    if (signal.nodeScenario.mHCM2010TurningMovementVolumeAdjustmentsApprovedByUser)
                    {
                        bhn.FReportImage.AddRowString("User approved volume balancing among the lanes for turning movement.");
                    }
                    if (signal.nodeScenario.mHCM2010PermittedProtectedFromSharedLaneConvertedToProtected)
                    {
                        bhn.FReportImage.AddRowString("User approved coversion from 'Pt-Pm' to 'Perm' turn type from shared lane.");
                    }
                    if (signal.nodeScenario.mHCM2010UserApproavedIgnoreUTurns)
                    {
                        bhn.FReportImage.AddRowString("User approved ignoring U-Turning movement.");
                    }
                    if (SynReportUnitUnit.DoHCM2010IsClearanceTimesChanged(signal.mHCM2010))
                    {
                        // This note explains the "* " values written in the timer table, but it is
                        // gated by DoHCM2010IsClearanceTimesChanged rather than by the per-timer
                        // check.
                        bhn.FReportImage.AddRowString("* HCM 2010 computational engine requires equal clearance times for the phases crossing the barrier.");
                    }
                    if (signal.nodeScenario.mHCM2010UserApprovedOverlapModification)
                    {
                        bhn.FReportImage.AddRowString("User approved changes to right turn type.");
                    }
                    // Checks approach slots 1 to 9, skipping empty ones. Each flagged approach
                    // adds its own copy of the note, so several flagged approaches repeat the same
                    // line.
                    for (approachIdx = 1; approachIdx <= 9; approachIdx++)
                    {
                        if (signal.mApproachs[approachIdx] != null && signal.mApproachs[approachIdx].approachScenario.mHCM2010FlagUserApprovedThruOnSharedLR)
                        {
                            bhn.FReportImage.AddRowString("Shared L-R not supported by HCM Engine. Results calculated based on Fabrikam's interpretation of HCM 2010 to continue analysis.");
                        }
                    }
                }
                bhn.FReportImage.bDoColumnPic = true;
                // The image is bound to the signal, its time plan and whether the display is in
                // colour before rendering. bDoColumnPic is set again just before this call.
                bhn.FReportImage.SetReportImageNode(signal, (SynTimePlansUnit.TSTimePlan)(object)signal.GetTimePlan(), bhn.FReportInfo.Display == CommonEnumerations.eReportDisplay.rptColor);
                bhn.FReportImage.Render(bhn.FPrintContext, bhn.FReportInfo);
            }

            /// <summary>
            /// Writes the two-way stop-controlled report for node. A compliance check fills retStr
            /// with the HCM results or returns a message. Per-movement columns are then written
            /// with inputs and approach data, followed by a per-lane results section and, when any
            /// writer raises the flag, a footnote legend. StdTabs(true) is set at the start and
            /// must be reset to false on both exit paths.
            /// </summary>
            internal void DoRunReport_DoCreateReportHCM2010TWSC(SynchroStudio.Models.V12.Core.TCIntersection node)
            {
                string noString = string.Empty;
                string approachLabel = string.Empty;
                string directionLabel = string.Empty;
                int numMvmts = 0;
                int i = 0;
                int movementID = 0;
                DirectionEnum approachDirection = DirectionEnum.LN_NONE;
                DirectionEnum shareDirection1 = DirectionEnum.LN_NONE;
                HCM2010AWSCNodeEdit.HCM2010_InStructPtrTWSC retStr = null;
                SynApproachsUnit.TSLaneGroup lngroup = default(SynApproachsUnit.TSLaneGroup);
                SynApproachsUnit.TSApproach approach = default(SynApproachsUnit.TSApproach);
                bool isMajor1Done = false;
                bool isMajor2Done = false;
                bool isMinor1Done = false;
                bool isMinor2Done = false;
                bool flag_DoesNodeRequireFootnote = false;
                DirectionEnum approachDirection1 = DirectionEnum.LN_NONE;
                DirectionEnum shareDirection11 = DirectionEnum.LN_NONE;
                string movementStr = string.Empty;
                // Each helper delegate is taken from its cached field, such as
                // TReportWriter.lv.bka, bho or bhp, or created and stored there on first use, so
                // later runs reuse the same delegate instance.
                TReportWriter.DoRunReport_DoCreateReportHCM2010TWSC_DoWriteCurrentApproachDataToReport DoWriteCurrentApproachDataToReport = TReportWriter.lv.bka ?? (TReportWriter.lv.bka = new TReportWriter.DoRunReport_DoCreateReportHCM2010TWSC_DoWriteCurrentApproachDataToReport(TReportWriter.lv.bjv.bmb));
                TReportWriter.DoRunReport_DoCreateReportHCM2010TWSC_DoWriteLaneDataToReport DoWriteLaneDataToReport = TReportWriter.lv.bkb ?? (TReportWriter.lv.bkb = new TReportWriter.DoRunReport_DoCreateReportHCM2010TWSC_DoWriteLaneDataToReport(TReportWriter.lv.bjv.bmf));
                TReportWriter.DoRunReport_DoCreateReportHCM2010TWSC_DoPrintColumnTitles DoPrintColumnTitles = bho ?? (bho = new TReportWriter.DoRunReport_DoCreateReportHCM2010TWSC_DoPrintColumnTitles(big));
                TReportWriter.DoRunReport_DoHCM2010IsCurrentNodeTwoWayCompliant DoHCM2010IsCurrentNodeTwoWayCompliant = TReportWriter.lv.bkc ?? (TReportWriter.lv.bkc = new TReportWriter.DoRunReport_DoHCM2010IsCurrentNodeTwoWayCompliant(TReportWriter.lv.bjv.bmg));
                TReportWriter.DoRunReport_DoHCM2010GetIntersectionDelay DoHCM2010GetIntersectionDelay = TReportWriter.lv.bkd ?? (TReportWriter.lv.bkd = new TReportWriter.DoRunReport_DoHCM2010GetIntersectionDelay(TReportWriter.lv.bjv.bmh));
                TReportWriter.DoRunReport_DoHCM2010GetMedianNumberOfVehiclesInStorage DoHCM2010GetMedianNumberOfVehiclesInStorage = TReportWriter.lv.bkf ?? (TReportWriter.lv.bkf = new TReportWriter.DoRunReport_DoHCM2010GetMedianNumberOfVehiclesInStorage(TReportWriter.lv.bjv.bmi));
                TReportWriter.DoRunReport_DoCreateReportHCM2010TWSC_DoGetRightChannelization DoGetRightChannelization = TReportWriter.lv.bkg ?? (TReportWriter.lv.bkg = new TReportWriter.DoRunReport_DoCreateReportHCM2010TWSC_DoGetRightChannelization(TReportWriter.lv.bjv.bmk));
                TReportWriter.DoRunReport_DoCreateReportHCM2010TWSC_DoGetStorageLength DoGetStorageLength = bhp ?? (bhp = new TReportWriter.DoRunReport_DoCreateReportHCM2010TWSC_DoGetStorageLength(bih));
                TReportWriter.DoRunReport_DoCreateReportHCM2010TWSC_DoGetMovementFlowRate DoGetMovementFlowRate = TReportWriter.lv.bkh ?? (TReportWriter.lv.bkh = new TReportWriter.DoRunReport_DoCreateReportHCM2010TWSC_DoGetMovementFlowRate(TReportWriter.lv.bjv.bml));
                TReportWriter.DoRunReport_DoCreateReportHCM2010TWSC_DoGetGrade DoGetGrade = TReportWriter.lv.bki ?? (TReportWriter.lv.bki = new TReportWriter.DoRunReport_DoCreateReportHCM2010TWSC_DoGetGrade(TReportWriter.lv.bjv.bmm));
                TReportWriter.DoRunReport_DoCreateReportHCM2010TWSC_GetHeavyVehiclesFactor GetHeavyVehiclesFactor = TReportWriter.lv.bkj ?? (TReportWriter.lv.bkj = new TReportWriter.DoRunReport_DoCreateReportHCM2010TWSC_GetHeavyVehiclesFactor(TReportWriter.lv.bjv.bmn));
                TReportWriter.DoRunReport_DoCreateReportHCM2010TWSC_GetPeakHourFactor GetPeakHourFactor = TReportWriter.lv.bkk ?? (TReportWriter.lv.bkk = new TReportWriter.DoRunReport_DoCreateReportHCM2010TWSC_GetPeakHourFactor(TReportWriter.lv.bjv.bmo));
                bhn.FReportImage.clear();
                bhn.FReportImage.title = string.Empty;
                bhn.FPrintContext.StdTabs(true);
                bhn.FPrintContext.SetTitle("HCM 2010 TWSC");
                bhn.FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));
                // A non-empty result is the message for a node that cannot be analysed. Every line
                // after the early return reads retStr.Value without a check, so the helper must
                // fill retStr whenever it returns an empty string.
                noString = DoHCM2010IsCurrentNodeTwoWayCompliant(node, ref retStr);
                // Error path: one message row without headers, then render and restore the
                // standard tabs before returning.
                if (noString != string.Empty)
                {
                    bhn.FReportImage.NoColumnHeader();
                    bhn.FReportImage.AddRowString(noString);
                    bhn.FReportImage.Render(bhn.FPrintContext, bhn.FReportInfo);
                    bhn.FPrintContext.StdTabs(false);
                    return;
                }
                // These flags, and the footnote flag, are passed by ref to
                // DoWriteCurrentApproachDataToReport, so their state carries from one column to
                // the next within this run.
                isMajor1Done = false;
                isMajor2Done = false;
                isMinor1Done = false;
                isMinor2Done = false;
                // DoPrintColumnTitles writes the label column and sets up the per-column id and
                // direction arrays, then returns how many columns to fill.
                numMvmts = DoPrintColumnTitles(ref bhn.FReportImage, node);
                int FOR_TO_1 = numMvmts - 1;
                i = 0;
                while (i <= FOR_TO_1)
                {
                    bhn.FReportImage.StartColumn();
                    bhn.FReportImage.SetCurFirstRow();
                    movementID = bhn.FReportImage.mReportColumnAppId[i];
                    approachDirection1 = bhn.FReportImage.mReportColumnDir[i];
                    approachDirection = bhn.FReportImage.mReportColumnDir[i];
                    // The first two cells are an empty cell and the intersection delay text that
                    // DoHCM2010GetIntersectionDelay gives for column index i.
                    bhn.FReportImage.AddRowString(String.Empty);
                    bhn.FReportImage.AddRowString(DoHCM2010GetIntersectionDelay(i, retStr));
                    lngroup = (SynApproachsUnit.TSLaneGroup)(object)node.GetLG(movementID, approachDirection);
                    if (lngroup != null)
                    {
                        // A lane group is skipped only when it is a U-turn with zero lanes and
                        // zero volume. A U-turn with no lanes but a volume of 5 is still reported.
                        if (lngroup.mLaneGroupDirection != DirectionEnum.LN_U_TURN || lngroup.mLaneGroupLanesNumber != 0 || lngroup.laneGroupScenario.mLaneGroupVolume != 0)
                        {
                            approach = lngroup.SLaneGroupSApproach();
                            bhn.FReportImage.AddRowString(GrapHelpUnitUnit.MovementStr(movementID, approachDirection));
                            movementStr = GrapHelpUnitUnit.dStr(lngroup.mLaneGroupLanesNumber);
                            // The first share direction gets the ">" suffix and the second gets
                            // the "<" prefix, the same marking used in the signalized report.
                            lngroup.SLaneGroupSApproach().GetShareDirections(approachDirection1, ref shareDirection11, ref shareDirection1);
                            if (shareDirection1 != DirectionEnum.LN_NONE && approach.lngrps[(byte)shareDirection1].mIsSharedBySettings)
                            {
                                movementStr = "<" + movementStr;
                            }
                            if (shareDirection11 != DirectionEnum.LN_NONE && approach.lngrps[(byte)shareDirection11].mIsSharedBySettings)
                            {
                                movementStr += ">";
                            }
                            bhn.FReportImage.AddRowString(movementStr);
                            bhn.FReportImage.AddRowInteger(lngroup.laneGroupScenario.mLaneGroupVolume, 0);
                            bhn.FReportImage.AddRowInteger(SynTIAIntegrationDM.SynTIAIntegrationDMUnit.GetFutureVolume(lngroup), 0);
                            // Through movements show the string "0" for conflicting pedestrians;
                            // other directions show the lane group's stored count.
                            if (approachDirection1 != DirectionEnum.LN_THRU)
                            {
                                bhn.FReportImage.AddRowInteger(lngroup.laneGroupScenario.mLaneGroupConflictPeds, 0);
                            }
                            else
                            {
                                bhn.FReportImage.AddRowString("0");
                            }
                            // The sign-control type is converted to byte and then to int to index
                            // UNSIGNAL_TYPE_STRINGS.
                            bhn.FReportImage.AddRowString(CommonConstants.CommonConstantsUnit.UNSIGNAL_TYPE_STRINGS[(int)((byte)approach.approachScenario.mApproachUnsigType)]);
                            bhn.FReportImage.AddRowString(DoGetRightChannelization(node, approach, lngroup, movementID, approachDirection1));
                            bhn.FReportImage.AddRowString(DoGetStorageLength(approachDirection1, approach, bhn.FReportWriterNet));
                            bhn.FReportImage.AddRowString(DoHCM2010GetMedianNumberOfVehiclesInStorage(approachDirection1, approach, retStr));
                            bhn.FReportImage.AddRowString(DoGetGrade(approachDirection1, approach));
                            bhn.FReportImage.AddRowString(GetPeakHourFactor(lngroup));
                            bhn.FReportImage.AddRowString(GetHeavyVehiclesFactor(lngroup));
                            bhn.FReportImage.AddRowString(DoGetMovementFlowRate(lngroup));
                            bhn.FReportImage.AddRowString(String.Empty);
                            // Both label lookups subtract 1, so movementID and the direction's
                            // byte value must be at least 1 to stay inside the label arrays.
                            approachLabel = GrapHelpUnit.GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[movementID - 1];
                            directionLabel = GrapHelpUnit.GrapHelpUnitUnit.SIM_DIRECTION_STRINGS[(int)((byte)approachDirection1) - 1];
                            // The approach label is compared against all four approach record
                            // names, each converted from an sbyte array. Each match writes that
                            // record's data, so a label that equals several names is written once
                            // per match.
                            if (approachLabel == AdditionalClasses.DelphiFunctions.SbyteArrayToString(retStr.Value.IntersectionInformation.majorApproach1.recordName))
                            {
                                DoWriteCurrentApproachDataToReport(retStr.Value.IntersectionInformation.majorApproach1, ref bhn.FReportImage, directionLabel, approachLabel, "Major1", ref isMajor1Done, ref flag_DoesNodeRequireFootnote);
                            }
                            if (approachLabel == AdditionalClasses.DelphiFunctions.SbyteArrayToString(retStr.Value.IntersectionInformation.majorApproach2.recordName))
                            {
                                DoWriteCurrentApproachDataToReport(retStr.Value.IntersectionInformation.majorApproach2, ref bhn.FReportImage, directionLabel, approachLabel, "Major2", ref isMajor2Done, ref flag_DoesNodeRequireFootnote);
                            }
                            if (approachLabel == AdditionalClasses.DelphiFunctions.SbyteArrayToString(retStr.Value.IntersectionInformation.minorApproach1.recordName))
                            {
                                DoWriteCurrentApproachDataToReport(retStr.Value.IntersectionInformation.minorApproach1, ref bhn.FReportImage, directionLabel, approachLabel, "Minor1", ref isMinor1Done, ref flag_DoesNodeRequireFootnote);
                            }
                            if (approachLabel == AdditionalClasses.DelphiFunctions.SbyteArrayToString(retStr.Value.IntersectionInformation.minorApproach2.recordName))
                            {
                                DoWriteCurrentApproachDataToReport(retStr.Value.IntersectionInformation.minorApproach2, ref bhn.FReportImage, directionLabel, approachLabel, "Minor2", ref isMinor2Done, ref flag_DoesNodeRequireFootnote);
                            }
                        }
                    }
                    i = i + 1;
                }
                // Closes the movement section and opens the lane-results section, which gets its
                // own label column and six-column tab layout.
                bhn.FReportImage.ToSectionBottomRow();
                bhn.FReportImage.StartNewSection();
                bhn.FReportImage.AddCurRowFormat(SynReportImgUnit.TLineFormat.lfNewSection);
                bhn.FReportImage.AddRowString("Minor Lane/Major Mvmt");
                bhn.FReportImage.AddRowString("Capacity (veh/h)");
                bhn.FReportImage.AddRowString("HCM Lane V/C Ratio");
                bhn.FReportImage.AddRowString("HCM Control Delay (s/veh)");
                bhn.FReportImage.AddRowString("HCM Lane LOS");
                bhn.FReportImage.AddRowString("HCM 95th %tile Q(veh)");
                bhn.FReportImage.SetSectionBottom();
                bhn.FReportImage.FinishFirstColumn();
                bhn.FReportImage.AddTabs6();
                // Footnotes and overridden markers are reset only here, after the movement
                // columns, before the lane rows are written.
                bhn.FFootNotes = new AdditionalClasses.SetOf<TFootNotesEnum>();
                GrapHelpUnitUnit.ResetbOverridden();
                // One DoWriteLaneDataToReport call per approach listed in retStr, from 0 to
                // numberOfApproaches - 1. movementStr is reused to hold each approach's record
                // name.
                int FOR_TO_2 = retStr.Value.IntersectionInformation.numberOfApproaches - 1;
                i = 0;
                while (i <= FOR_TO_2)
                {
                    movementStr = AdditionalClasses.DelphiFunctions.SbyteArrayToString(retStr.Value.IntersectionInformation.approachesAtIntersection[i].recordName);
                    DoWriteLaneDataToReport(movementStr, ref bhn.FReportImage, retStr.Value.IntersectionInformation, ref flag_DoesNodeRequireFootnote);
                    i = i + 1;
                }
                // The legend is added only when one of the approach or lane writers has set the
                // footnote flag through its ref parameter.
                if (flag_DoesNodeRequireFootnote == true)
                {
                    bhn.FReportImage.AddCurRowFormat(SynReportImgUnit.TLineFormat.lfNewSection);
                    bhn.FReportImage.AddRowString("Notes");
                    bhn.FReportImage.AddRowString("~: Volume exceeds capacity       $: Delay exceeds 300s      +: Computation Not Defined      *: All major volume in platoon");
                }
                bhn.FReportImage.Render(bhn.FPrintContext, bhn.FReportInfo);
                // Restores the standard tabs that were switched on at the start of the method.
                bhn.FPrintContext.StdTabs(false);
            }
        }
    }
}
#endregion
