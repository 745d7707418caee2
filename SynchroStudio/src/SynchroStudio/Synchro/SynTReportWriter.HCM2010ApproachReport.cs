/*
 * Builds the HCM 2010 signalized intersection summary report for one intersection node. It runs
 * the HCM 2010 computation first; if that returns a message, only the message is rendered.
 * Otherwise it writes a column of row labels, then one column per lane group. Those columns are
 * filled from the per-NEMA-movement arrays of mHCM2010 (Int*, indexed [1, nema]) and the per-timer
 * arrays (Timer*, indexed [1, timer, slot]). A timer section, an intersection summary and optional
 * notes follow, and the image is rendered. Values are appended row by row, so each column must add
 * its rows in the same order as the label column.
 */
using System;
using System.IO;
using SynchroStudioCore.Synchro.DataModels.TIA;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudio.Synchro.Models;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioCore.Common.HCM;
using static SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit;
using static log4net.Core.Level;
using ListBox = DevExpress.Xpf.Editors.ListBox;
using Process = System.Diagnostics.Process;
using SynchroStudioCore.Common;
using SynchroStudioCore.Models.V12;
using System.Net.NetworkInformation;
using SynchroStudio.Common;
using Action = System.Action;
using File = System.IO.File;

namespace SynchroStudio.Synchro
{
    public partial class SynTReportWriter : ISynReportWriter, IDisposable
    {
        public void DoHCM2010GetIntersectionApproachReport(CoreNode oCNode)
        {
            var node = oCNode as CoreIntersection;
            var temp = string.Empty;
            var ret = string.Empty;
            var lgID = 0;
            var i = 0;
            var j = 0;
            var k = 0;
            DirectionEnum dir;
            DirectionEnum curShare = DirectionEnum.LN_NONE;
            DirectionEnum db = DirectionEnum.LN_NONE;
            DirectionEnum dc = DirectionEnum.LN_NONE;
            var nemaMvmt = 0;
            var nemaMvmtNeg = 0;
            var nemaMvmtPos = 0;
            SynApproach oApproach;
            float delay;
            int b = 0;
            int iApproachID = 0;
            SynSignal syn;
            SynLaneGroup lg;
            double tempVal = 0.0f;
            double tempVal2 = 0.0f;
            var maxQ = 0;
            var pct3billion = 0;

            // The image is cleared before the type check, so a node that is not a signal leaves an
            // empty image and nothing is rendered.
            FReportImage.clear();

            // Only SynSignal nodes are reported; any other intersection returns here.
            if(!(node is SynSignal oSyn)) {
                return;
            }
            FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));
            syn = oSyn;

            // The computation takes the signal by ref. Any non-empty string it returns is shown
            // alone in place of the table, and the method renders and returns.
            ret = HCMSignalizedComputation.PerformHCM2010Computation(ref syn, true);

            if(ret != string.Empty) {
                FReportImage.title = string.Empty;
                FPrintContext.SetTitle("HCM 2010 Signalized Intersection Summary");
                FReportImage.NoColumnHeader();
                FReportImage.AddRowString(ret);

                FReportImage.Render(FPrintContext, FReportInfo);
                return;
            }

            // Reads syn after the call rather than oSyn, because the ref parameter lets the
            // computation replace the reference.
            SynSignal synSignal = syn;

            // CalcHCMDelay runs before any report values are read from mHCM2010.
            synSignal.CalcHCMDelay();

            FReportImage.title = string.Empty;
            FPrintContext.SetTitle("HCM 2010 Signalized Intersection Summary");
            FReportImage.AddRowString("Movement");
            // The first-column labels below must stay in the same order as the values each
            // lane-group column appends later.
            FReportImage.bDoColumnPic = true;

            // UsedRows is read before the label is added, so laneConfigRow holds the index of the
            // "Lane Configurations" row.
            FReportImage.laneConfigRow = FReportImage.UsedRows();
            FReportImage.AddRowString("Lane Configurations");
            FReportImage.AddRowString("Traffic Volume (veh/h)");
            FReportImage.AddRowString("Future Volume (veh/h)");
            FReportImage.AddRowString("Number");
            FReportImage.AddRowString("Initial Q (Qb), veh");
            FReportImage.AddRowString("Ped-Bike Adj(A_pbT)");
            FReportImage.AddRowString("Parking Bus, Adj");
            FReportImage.AddRowString("Adj Sat Flow, veh/h/ln");
            FReportImage.AddRowString("Adj Flow Rate, veh/h");
            FReportImage.AddRowString("Adj No. of Lanes");
            FReportImage.AddRowString("Peak Hour Factor");
            FReportImage.AddRowString("Percent Heavy Veh, %");
            FReportImage.AddRowString("Cap, veh/h");
            FReportImage.AddRowString("Arrive On Green");
            FReportImage.AddRowString("Sat Flow, veh/h");
            // The line format attaches to the current row and separates the input rows from the
            // lane-group result rows.
            FReportImage.AddCurRowFormat(TLineFormat.lfLine);

            FReportImage.AddRowString("Grp Volume(v), veh/h");
            FReportImage.AddRowString("Grp Sat Flow(s),veh/h/ln");
            FReportImage.AddRowString("Q Serve(g_s), s");
            FReportImage.AddRowString("Cycle Q Clear(g_c), s");
            FReportImage.AddRowString("Prop In Lane");
            FReportImage.AddRowString("Lane Grp Cap(c), veh/h");
            FReportImage.AddRowString("V/C Ratio(X)");
            FReportImage.AddRowString("Avail Cap(c_a), veh/h");
            FReportImage.AddRowString("HCM Platoon Ratio");
            FReportImage.AddRowString("Upstream Filter(I)");
            FReportImage.AddRowString("Uniform Delay (d), s/veh");
            FReportImage.AddRowString("Incr Delay (d2), s/veh");
            FReportImage.AddRowString("Initial Q Delay(d3),s/veh");
            // The percentile comes from the network and is written into the label text; for
            // example, a value of 95 gives "%ile BackOfQ(95%),veh/ln".
            maxQ = ((CoreNetwork)((CoreNode)synSignal).GetNodeNet()).GetQueueLengthPercentile();
            FReportImage.AddRowString("%ile BackOfQ(" + Convert.ToString(maxQ) + "%),veh/ln");
            FReportImage.AddRowString("LnGrp Delay(d), s/veh");
            FReportImage.AddRowString("LnGrp LOS");
            FReportImage.AddCurRowFormat(TLineFormat.lfLine);

            FReportImage.AddRowString("Approach Vol, veh/h");
            FReportImage.AddRowString("Approach Delay, s/veh");
            FReportImage.AddRowString("Approach LOS");
            // Marks the section bottom and closes the label column. Each data column later returns
            // to the first row through SetCurFirstRow and ToSectionTopRow.
            FReportImage.SetSectionBottom();
            FReportImage.FinishFirstColumn();

            var reportOptions = default(SetOf<TReportOptionsEnum>);
            reportOptions.Add(TReportOptionsEnum.irVolumeInputs);
            // DoReportSetupColumns fills mReportImageColNum, mReportColumnAppId and
            // mReportColumnDir, which the loop below reads for each column; b is the column count.
            DoReportSetupColumns(TReportType.rptHCM2010SignalizedSummary, reportOptions, synSignal);
            b = FReportImage.mReportImageColNum;
            FFootNotes = default(SetOf<TFootNotesEnum>);

            // The override flag and the footnote set are both reset before any column values are
            // written.
            SynchroDesktopSession.ProjectModel.IsAnyReportValueOverridden = false;
            for(i = 0; i <= b - 1; i++) {
                FReportImage.StartColumn();
                FReportImage.SetCurFirstRow();
                lgID = FReportImage.mReportColumnAppId[i];
                dir = FReportImage.mReportColumnDir[i];
                // A column whose lane group is null is started but gets no rows.
                lg = (SynLaneGroup)((CoreNode)synSignal).GetLG(lgID, dir);
                if(lg != null) {
                    FReportImage.AddRowString(MovementStr(lgID, dir));
                    oApproach = lg.SLaneGroupSApproach();
                    // The lane-count text gets "<" in front when the dc share direction's group is
                    // shared by settings, and ">" after when the db group is. If both are shared,
                    // a count shown as 1 becomes "<1>".
                    temp = dStr(lg.mLaneGroupLanesNumber);
                    ((CoreApproach)lg.SLaneGroupSApproach()).GetShareDirections(dir, ref db, ref dc);
                    if(dc != DirectionEnum.LN_NONE && ((CoreApproach)oApproach).lngrps[(int)dc].mIsSharedBySettings) {
                        temp = "<" + temp;
                    }
                    if(db != DirectionEnum.LN_NONE && ((CoreApproach)oApproach).lngrps[(int)db].mIsSharedBySettings) {
                        temp += ">";
                    }
                    FReportImage.AddRowString(temp);

                    FReportImage.AddRowInteger(lg.laneGroupScenario.mLaneGroupVolume, 0);
                    FReportImage.AddRowInteger(SynTIAIntegrationDMUnit.GetFutureVolume(lg), 0);

                    // A NEMA number of 0 means no mapping. Such a column stops after the future
                    // volume row and is not returned to the section top.
                    nemaMvmt = ((HCM_SignalBase)synSignal.mHCM2010).ApproachMovementToNema(lgID, dir);

                    if(nemaMvmt != 0) {
                        // nemaMvmtNeg is the NEMA number of the approach's prime direction and
                        // nemaMvmtPos that of its through movement. They decide below which column
                        // shows the approach totals and which index those totals are read from.
                        curShare = oApproach.FindPrimeDirection();
                        nemaMvmtNeg = ((HCM_SignalBase)synSignal.mHCM2010).ApproachMovementToNema(lgID, curShare);
                        nemaMvmtPos = ((HCM_SignalBase)synSignal.mHCM2010).ApproachMovementToNema(lgID, DirectionEnum.LN_THRU);
                        FReportImage.AddRowInteger(nemaMvmt, 0);
                        // The initial queue is rounded away from zero, so 2.5 becomes 3 and 2.4
                        // becomes 2.
                        FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(((HCM_SignalBase)synSignal.mHCM2010).IntInitialQueN[1, nemaMvmt]), MidpointRounding.AwayFromZero), 0);
                        // Movements 2, 4, 6 and 8 get a blank pedestrian-bike row. Every other
                        // movement shows its saturation flow adjustment with two decimals.
                        switch(nemaMvmt) {
                            case 2:
                            case 4:
                            case 6:
                            case 8:
                                FReportImage.AddRowString(string.Empty);
                                break;
                            default:
                                FReportImage.AddRowFloat(((HCM_SignalBase)synSignal.mHCM2010).IntPedBikeSatFlowAdjN[1, nemaMvmt], 2);
                                break;
                        }

                        FReportImage.AddRowFloat(((HCM_SignalBase)synSignal.mHCM2010).IntParkBusSatFlowAdjN[1, nemaMvmt], 2);
                        FReportImage.AddRowInteger((int)Math.Round(((HCM_SignalBase)synSignal.mHCM2010).IntSatFlowN[1, nemaMvmt], MidpointRounding.AwayFromZero), 0);
                        FReportImage.AddRowFloat(((HCM_SignalBase)synSignal.mHCM2010).IntVolumeN[1, nemaMvmt], 0);
                        FReportImage.AddRowInteger(((HCM_SignalBase)synSignal.mHCM2010).IntLanesN[1, nemaMvmt], 0);
                        // The peak hour factor is stored as a percentage and shown as a fraction,
                        // so 92 appears as 0.92.
                        FReportImage.AddRowFloat(lg.laneGroupScenario.mPeakHourFactor / 100.0, 2);
                        FReportImage.AddRowFloat(((HCM_SignalBase)synSignal.mHCM2010).IntPctHeavyVehN[1, nemaMvmt], 0);
                        // Capacity is rounded, then capped at HCM2010_MAX_CAPACITY before display.
                        pct3billion = (int)Math.Round(((HCM_SignalBase)synSignal.mHCM2010).IntCapacityN[1, nemaMvmt], MidpointRounding.AwayFromZero);
                        if(pct3billion > CommonConstants.HCM2010_MAX_CAPACITY) {
                            pct3billion = CommonConstants.HCM2010_MAX_CAPACITY;
                        }
                        FReportImage.AddRowInteger(pct3billion, 0);
                        FReportImage.AddRowFloat(((HCM_SignalBase)synSignal.mHCM2010).IntPortionOnGreenN[1, nemaMvmt], 2);
                        // Searches timers 0..8 and slots 1..3 for the slot assigned to this
                        // movement. The sat flow row, and the block of rows in the next loop, line
                        // up with the labels only when exactly one slot matches.
                        for(j = 0; j <= 8; j++) {
                            for(k = 1; k <= 3; k++) {
                                if(((HCM_SignalBase)synSignal.mHCM2010).TimerPhaseAssign[1, j, k] == nemaMvmt)
                                {
                                    FReportImage.AddRowFloat(((HCM_SignalBase)synSignal.mHCM2010).TimerMvmtSatFlow[1, j, k], 0);
                                }
                            }
                        }

                        for(j = 0; j <= 8; j++) {
                            for(k = 1; k <= 3; k++) {
                                if(((HCM_SignalBase)synSignal.mHCM2010).TimerPhaseAssign[1, j, k] == nemaMvmt) {
                                    FReportImage.AddRowFloat(((HCM_SignalBase)synSignal.mHCM2010).TimerGroupVolume[1, j, k], 0);
                                    FReportImage.AddRowFloat(((HCM_SignalBase)synSignal.mHCM2010).TimerGroupSatFlow[1, j, k], 0);
                                    FReportImage.AddRowFloat(((HCM_SignalBase)synSignal.mHCM2010).TimerQueServeTime[1, j, k], 1);
                                    FReportImage.AddRowFloat(((HCM_SignalBase)synSignal.mHCM2010).TimerQueClearTime[1, j, k], 1);
                                    // The slot picks the lane-share row. Slot 1 shows the
                                    // left-turn proportion in the inside lane, slot 3 the
                                    // right-turn proportion in the outside lane, and slot 2 a
                                    // blank.
                                    switch(k) {
                                        case 1: FReportImage.AddRowFloat(((HCM_SignalBase)synSignal.mHCM2010).TimerPortionLeftsInsideLane[1, j], 2); break;
                                        case 3: FReportImage.AddRowFloat(((HCM_SignalBase)synSignal.mHCM2010).TimerPortionRightsOutsideLane[1, j], 2); break;
                                        default: FReportImage.AddRowString(string.Empty); break;
                                    }

                                    FReportImage.AddRowFloat(((HCM_SignalBase)synSignal.mHCM2010).TimerGroupCapacity[1, j, k], 0);
                                    FReportImage.AddRowFloat(((HCM_SignalBase)synSignal.mHCM2010).TimerVolumeToCapacity(j, k), 2);
                                    FReportImage.AddRowFloat(((HCM_SignalBase)synSignal.mHCM2010).TimerGroupAvailCapacity[1, j, k], 0);
                                    // The platoon ratio is looked up by the lane group's local
                                    // index in the project's HCM 2010 signal data. It is rounded
                                    // half up to two decimals, so 0.996 gives Floor(100.1) / 100 =
                                    // 1.00.
                                    tempVal = ((HCM_SignalBase)synSignal.mHCM2010).GetMovementPlatoonRatio(HCM2010_SignalSupportParseData.GetCurrentLocalIndex(SynchroDesktopSession.ProjectModel.HCM2010SignalNodeData, synSignal, lg));
                                    FReportImage.AddRowFloat((Math.Floor(0.5 + (tempVal * 100.0)) / 100.0), 2);
                                    FReportImage.AddRowFloat(((HCM_SignalBase)synSignal.mHCM2010).TimerGroupFilterFactor[1, j, k], 2);
                                    FReportImage.AddRowFloat(((HCM_SignalBase)synSignal.mHCM2010).TimerGroupUniformDelay[1, j, k], 1);
                                    FReportImage.AddRowFloat(((HCM_SignalBase)synSignal.mHCM2010).TimerGroupIncDelay[1, j, k], 1);
                                    FReportImage.AddRowFloat(((HCM_SignalBase)synSignal.mHCM2010).TimerGroupD3Delay[1, j, k], 1);
                                    // Back of queue is the uniform plus incremental queue, scaled
                                    // by the queue factor, plus the initial-queue term. For
                                    // example, (4.0 + 1.0) * 1.2 + 0.5 = 6.5 vehicles per lane.
                                    tempVal2 = ((((HCM_SignalBase)synSignal.mHCM2010).TimerGroupUniformQueue[1, j, k] + ((HCM_SignalBase)synSignal.mHCM2010).TimerGroupIncQueue[1, j, k])) * ((HCM_SignalBase)synSignal.mHCM2010).TimerGroupQueFactor[1, j, k] + ((HCM_SignalBase)synSignal.mHCM2010).TimerGroupQ3Queue[1, j, k];
                                    FReportImage.AddRowFloat(tempVal2, 1);
                                    FReportImage.AddRowFloat(((HCM_SignalBase)synSignal.mHCM2010).TimerControlDelay(j, k), 1);
                                    // LOS is forced to "F" when v/c is above 1.0. A positive v/c
                                    // uses MovementLOS, and zero or negative gives a blank cell.
                                    if(((HCM_SignalBase)synSignal.mHCM2010).TimerVolumeToCapacity(j, k) > 1.0) {
                                        FReportImage.AddRowString("F");
                                    }
                                    else if(((HCM_SignalBase)synSignal.mHCM2010).TimerVolumeToCapacity(j, k) > 0.0f) {
                                        FReportImage.AddRowString(((HCM_SignalBase)synSignal.mHCM2010).MovementLOS(lgID, dir));
                                    }
                                    else {
                                        FReportImage.AddRowString(string.Empty);
                                    }
                                }
                            }
                        }

                        // Approach totals appear only in the column whose movement matches the
                        // prime direction's NEMA number, so each approach shows them once. They
                        // are read at the through movement's index.
                        if(nemaMvmt == nemaMvmtNeg) {
                            FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(((HCM_SignalBase)synSignal.mHCM2010).IntApproachVolume[1, nemaMvmtPos]), MidpointRounding.AwayFromZero), 0);
                            delay = ((HCM_SignalBase)synSignal.mHCM2010).IntApproachDelay[1, nemaMvmtPos];
                            FReportImage.AddRowFloat(delay, 1);
                            // An approach with zero volume gets a blank LOS instead of one looked
                            // up from its delay.
                            if(((HCM_SignalBase)synSignal.mHCM2010).IntApproachVolume[1, nemaMvmtPos] == 0.0f) {
                                FReportImage.AddRowString(string.Empty);
                            }
                            else {
                                FReportImage.AddRowString(((HCM_SignalBase)synSignal.mHCM2010).LOSByDelay(delay));
                            }
                        }
                        else {
                            // Three blanks keep the rows of non-prime columns aligned with the
                            // approach labels.
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                            FReportImage.AddRowString(string.Empty);
                        }
                        // Returns to the section top so the next column starts on the first row.
                        FReportImage.ToSectionTopRow();
                    }
                }
            }

            // Moves below all lane-group columns before opening the timer section with its own
            // label column.
            FReportImage.ToSectionBottomRow();
            FReportImage.StartNewSection();
            FReportImage.AddRowString("Timer");
            FReportImage.AddRowString("Assigned Phs");
            FReportImage.AddRowString("Phs Duration (G+Y+Rc), s");
            FReportImage.AddRowString("Change Period (Y+Rc), s");
            FReportImage.AddRowString("Max Green Setting (Gmax), s");
            FReportImage.AddRowString("Max Q Clear Time (g_c+I1), s");
            FReportImage.AddRowString("Green Ext Time (p_c), s");
            FReportImage.SetSectionBottom();
            FReportImage.FinishFirstColumn();

            // Writes eight timer columns numbered 1 to 8. Each scans timers 0..8 for slot 0
            // assigned to that number, and each match appends the five value rows. A column with
            // no match shows only its number.
            for(iApproachID = 1; iApproachID <= 8; iApproachID++) {
                FReportImage.ToSectionTopRow();
                FReportImage.StartColumn();

                FReportImage.AddRowInteger(iApproachID, 0);
                for(i = 0; i <= 8; i++) {
                    if(((HCM_SignalBase)synSignal.mHCM2010).TimerPhaseAssign[1, i, 0] == iApproachID) {
                        FReportImage.AddRowInteger(((HCM_SignalBase)synSignal.mHCM2010).TimerPhaseAssign[1, i, 0], 0);
                        FReportImage.AddRowFloat(((HCM_SignalBase)synSignal.mHCM2010).TimerDuration[1, i], 1);
                        // When the intergreen check passes, the change period and max green are
                        // numeric. Otherwise both are written as text with "* " and one decimal,
                        // so 4.5 shows as "* 4.5".
                        if(SynConstants.DoHCM2010IsCurrentPhaseInterGreenEqualToSumOfRedAndYellowTimes(i, synSignal.mHCM2010)) {
                            FReportImage.AddRowFloat(((HCM_SignalBase)synSignal.mHCM2010).TimerIntergreen[1, i], 1);
                            FReportImage.AddRowFloat(((HCM_SignalBase)synSignal.mHCM2010).TimerMaxGreen[1, i], 1);
                        }
                        else {
                            FReportImage.AddRowString("* " + ((HCM_SignalBase)synSignal.mHCM2010).TimerIntergreen[1, i].ToString("F1"));
                            FReportImage.AddRowString("* " + ((HCM_SignalBase)synSignal.mHCM2010).TimerMaxGreen[1, i].ToString("F1"));
                        }
                        // The max queue clear time is read from slot 0, the timer-level entry,
                        // unlike the lane-group rows, which use slots 1 to 3.
                        FReportImage.AddRowFloat(((HCM_SignalBase)synSignal.mHCM2010).TimerQueClearTime[1, i, 0], 1);
                        FReportImage.AddRowFloat(((HCM_SignalBase)synSignal.mHCM2010).TimerGreenExtension[1, i], 1);
                    }
                }
            }

            FReportImage.ToSectionBottomRow();
            // The summary starts a new section under the timer columns.
            FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
            FReportImage.AddRowString("Intersection Summary");
            FReportImage.AddRowString("HCM 2010 Ctrl Delay, s/veh\t\t\t\u0006" + ((HCM_SignalBase)synSignal.mHCM2010).NodeDelay().ToString("F1"));
            // The intersection LOS is derived from the same node delay shown in the previous row.
            FReportImage.AddRowString("HCM 2010 LOS\t\t\t\u0006" + ((HCM_SignalBase)synSignal.mHCM2010).LOSByDelay(((HCM_SignalBase)synSignal.mHCM2010).NodeDelay()));
            // The Notes header is added only when the helper reports an applicable note. Each
            // condition below then adds its own line independently.
            if(DoAreAnyNotesApplicableToSignalHCM2010Report(synSignal)) {
                FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
                FReportImage.AddRowString("Notes");
                if(((CoreNode)synSignal).nodeScenario.mHCM2010_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen) {
                    FReportImage.AddRowString("User approved pedestrian interval to be less than phase max green.");
                }
                if(((CoreNode)synSignal).nodeScenario.mHCM2010TurningMovementVolumeAdjustmentsApprovedByUser) {
                    FReportImage.AddRowString("User approved volume balancing among the lanes for turning movement.");
                }
                if(((CoreNode)synSignal).nodeScenario.mHCM2010PermittedProtectedFromSharedLaneConvertedToProtected) {
                    FReportImage.AddRowString("User approved coversion from 'Pt-Pm' to 'Perm' turn type from shared lane.");
                }
                // The U-turn note needs both a U-turn in the signal and the user's approval to
                // ignore it.
                if(HCMSignalizedCommon.VerifyIfUTurnExists(synSignal) && ((CoreNode)synSignal).nodeScenario.mHCM2010UserApprovedIgnoreUTurns) {
                    FReportImage.AddRowString("User approved ignoring U-Turning movement.");
                }
                // This note starts with "* ", the same prefix the timer rows use for clearance
                // values written as text.
                if(SynConstants.DoHCM2010IsClearanceTimesChanged(synSignal.mHCM2010)) {
                    FReportImage.AddRowString("* HCM 2010 computational engine requires equal clearance times for the phases crossing the barrier.");
                }
                if(((CoreNode)synSignal).nodeScenario.mHCM2010UserApprovedOverlapModification) {
                    FReportImage.AddRowString("User approved changes to right turn type.");
                }
                // Checks approach slots 1 to 9 and skips null ones. The shared left-right note is
                // added once for each approach whose flag is set, so it can appear several times.
                for(i = 1; i <= 9; i++) {
                    if(((CoreNode)synSignal).mApproachs[i] != null) {
                        if(((CoreNode)synSignal).mApproachs[i].approachScenario.mHCM2010FlagUserApprovedThruOnSharedLR) {
                            FReportImage.AddRowString(
                                "Shared L-R not supported by HCM Engine. Results calculated based on Contoso's interpretation of HCM 2010 to continue analysis.");
                        }
                    }
                }
            }

            // Column pictures are switched on again before the node, its time plan and the color
            // setting from the display mode are attached for rendering.
            FReportImage.bDoColumnPic = true;
            FReportImage.SetReportImageNode(synSignal, (SynTimePlan)((CoreNode)synSignal).GetTimePlan(), FReportInfo.Display == eReportDisplay.rptColor);
            FReportImage.Render(FPrintContext, FReportInfo);
        }
    }
}
