/*
 * Writes a single column of a node report into the shared report image. The column's metadata
 * gives an approach/lane-group index, a direction and a phase id. From these the code finds the
 * lane group, its approach, the signal's timing plan and the phase. For a loaded lane group at a
 * signal it computes delay, capacity, blocking, fuel and queue values once. It then walks every
 * report row in ascending order and, for each row, leaves it out, writes an empty cell, or writes
 * a formatted value. Footnote flags for markers such as "!", "~", "#", "m", "dl" and "dr" collect
 * in the shared FFootNotes set, so report-wide footnotes build up across columns. SetCurFirstRow
 * must run before any row is written, and rows must be written in order, because each
 * AddRow/SkipRows call fills the next row slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.XtraReports.UI;

using SynchroStudioCore.Common;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.Interfaces;
using SynchroStudioCore.Models.Reports;
using SynchroStudioCore.Models.Reports.Constants;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.V11.Core;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioCore.Synchro.Enums;
using SynchroStudioCore.Synchro.Helpers;

using static SynchroStudioCore.Synchro.SynchroModelExtensionMethods;
using static SynchroStudioCore.Synchro.Constants.SynConstants;
using SynchroStudioCore.Synchro.Structs;
using SynchroStudioCore.Common.Debug;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Models.Documents.Report;
using SynchroStudioCore.Models.Editing.HCMTruck;
using SynchroStudioCore.Synchro.DataModels.TIA;
using System.Linq.Expressions;
using SynchroStudioCore.Common.HCM;


namespace SynchroStudio.Synchro
{
    using static GrapHelpUnitUnit;
    using static GrapHelpUnitUnitCpp;
    using static SynchroDesktopSession;

    public partial class SynReportWriter :  SynchroStudio.Synchro.Interfaces.ISynReportWriter
    {
        /// <summary>
        /// Fills column DoAddData_c for node DoAddData_int in report DoAddData_rpt. DoAddData_skips
        /// holds the caller's row-skip options. The method only appends to FReportImage and
        /// FFootNotes and returns nothing. If a left/right row is reached for a node that is not a
        /// SynSignal, it logs an error and stops partway through the column.
        /// </summary>
        private void DoAddData(SubReportType DoAddData_rpt, int DoAddData_c,  CoreNode DoAddData_int, SetOf<TRowSkipOptionsEnum> DoAddData_skips)
        {
            SIM_LeftRightTypeEnum  LenType;
            SIM_StorageType        sType;
            // Stays default-constructed unless the lane group is loaded and the node is a signal.
            // In that case the reduced-capacity rows print the defaults.
            TBlockingInfo          block = new TBlockingInfo();
            SynPhase               phase;
            SynTimePlan            TP;
            SynApproach            app;
            SynLaneGroup           lg;

            int    lgIndex;
            int    phaseId;
            int    dirIndex;
            int    pos;
            int    i;
            int    row;
            int    unifyToLastRow;
            int    Stops;
            int    Vel;
            // Filled by GetTimeDistEx only when the Fuel row group is included. Otherwise it stays
            // 0 and is never read.
            int    dist = 0;

            string FDestData;
            // delay and grpLOS are default-constructed here so the delay, V/C and LOS rows still
            // have values when the precalculation block is skipped, for example at zero volume or
            // at an unsignalized node.
            DelayInfo delay = new DelayInfo();
            DelayInfo grpLOS = new DelayInfo();
            DirectionEnum shareDir = default(DirectionEnum);
            DirectionEnum sharedDir = default(DirectionEnum);
            double CO2;

            bool outputDataRow;
            // Set by CalcQueueInfo. When true, the left-turn queue cell gets an "m" prefix and
            // footnote 7.
            bool queueCalled = false;
            bool isLeftDefacto = false;
            bool isRightDefacto = false;

            // Two queue results from CalcQueueInfo. Slot 0 feeds the right-turn row and slot 1 the
            // left-turn row. Both stay 0 unless the Queue row group is included.
            int[] queue = new int[2];            

            // Moves the image back to its first row before this column writes anything. Each
            // AddRow/SkipRows call below then fills the next row in sequence.
            FReportImage.SetCurFirstRow();
            // Per-column metadata arrays, indexed by the column number, give the
            // approach/lane-group index and the direction this column reports on.
            lgIndex  = FReportImage.mReportColumnAppId[DoAddData_c];
            dirIndex = (int)FReportImage.mReportColumnDir[DoAddData_c];
            
            // Only indices below 10 resolve to a lane group. Larger indices give a column without
            // a lane group, which can still show phase data through phaseId.
            if (lgIndex < 10)
            {
                lg = (SynLaneGroup)DoAddData_int.GetLG(lgIndex, (DirectionEnum)dirIndex);
            }
            else
            {
                lg = null;
            }

            // A phase id of 0 means the column has no phase. Rows flagged roNeedsPhase are then
            // blanked, and the movement row shows the lane-group movement.
            phaseId  = FReportImage.mReportColumnParam[DoAddData_c];
            
            //get the app
            if (lg != null)
            {
                // The approach is known only through a lane group, so app is null whenever lg is
                // null. Rows that read app depend on the lane-group checks further down.
                app = lg.SLaneGroupSApproach();
            }
            else
            {
                app = null;
            }

            phase = null;
            TP = null;
            // The timing plan and phase exist only for signal nodes. At other nodes TP and phase
            // stay null. The phase is also looked up only when phaseId is positive.
            if (DoAddData_int is CoreSignal)
            {
                TP = (SynTimePlan)DoAddData_int.GetTimePlan();
                if (phaseId > 0)
                {
                    phase = (SynPhase)TP.GetCPhaseObject(phaseId);
                }
            }

            Stops = 0;
            CO2 = 0;

            // calc some delay info 
            if (lg != null && lg.laneGroupScenario.mLGTotalVolume > 0 && DoAddData_int is CoreSignal)
            {

                // Fills delay with the control, blocked and total delay, the V/C ratio x, and the
                // green and cycle values gr10 and cyc10. grpLOS gets the same kind of data from
                // the actuated V/C calculation. block gets the reduced capacities and reduced V/C.
                lg.CalcLGDelays(ref delay); 
                lg.CalcVCRatioAct(ref grpLOS);  
                lg.BlockingInfo(ref block);     

                //get ready for Fuel calcs
                if (IsAnySynchroReportsRowGroupIncluded(DoAddData_rpt, new[] { ReportRowGroupType.Fuel }))
                {


                    // dist is filled by reference. The speed is read for the same lane-group
                    // index, and both are passed to the fuel model.
                    DoAddData_int.GetTimeDistEx(lgIndex, ref dist, true);
                    Vel = DoAddData_int.GetSpeedEx(lgIndex, true);
                    {
                        // The lane-group delay is in seconds, so it is converted to hours for the
                        // fuel model. For example, 7200 seconds gives 2.0 hours.
                        double totalDelayHours = lg.mLaneGroupDelay / 3600d;

                        Stops = lg.stops;

                        int Stops2 = Stops;
                        SynLaneGroup lg2 = lg;

                        // The fuel result goes into CO2. The energy row prints it rounded, and the
                        // CO, NOx and VOC rows multiply it by the network's per-unit emission
                        // factors. The volume passed in uses the default volume adjustment, and
                        // the network's metric flag selects the unit system.
                        CO2 = SynMOECalcHelper.CalcFuel(totalDelayHours, Stops2, lg2.GetLGVolSpec(new SetOf<sVolAdjustsEnum>() { default(sVolAdjustsEnum) }), Vel, dist, ((CoreNetwork)FReportWriterNet).mIsMetric);

                    }

                }


                //get it ready for queue
                if (IsAnySynchroReportsRowGroupIncluded(DoAddData_rpt, new[] { ReportRowGroupType.Queue }))
                {
                    // Fills queue[0], queue[1] and queueCalled by reference. A negative slot value
                    // is a flag, which the turn-queue rows show as a "~" or "#" prefix.
                    lg.CalcQueueInfo(ref queue, false, false, ref queueCalled);
                }
            }




            // Loop through the report rows
            pos = 0;
            // Every row index from 0 to drLast is checked in order. Ascending order matters
            // because the image places each cell in the next row slot.
            for (row = 0; row <= drLast; row++)
            {
                // Rows not selected for this report are left out completely. No cell is written,
                // so they take no row in the image.
                if (IsSynchroReportsRowIncluded(DoAddData_rpt, (eDataRows)row))
                {


                    var LANE_GROUP_DISP_WIDTH = SynConstants.SIM_REPORT_ROW_INFO[row].lbl;

                    if (DoAddData_int is CoreSignal)
                    {
                        // The node type picks which rows apply. A signal drops rows marked
                        // unsignalized-only, and any other node drops rows marked signalized-only.
                        // Both use continue, so no cell is written.
                        if (SynConstants.SIM_REPORT_ROW_INFO[row].rOpts.Contains(sRowOptsEnum.roUnsignalizedOnly))
                        {
                            continue;
                        }
                    }
                    else if (SynConstants.SIM_REPORT_ROW_INFO[row].rOpts.Contains(sRowOptsEnum.roSignalizedOnly))
                    {
                        continue;
                    }

                    // A row that declares skip options is left out when none of them appear in
                    // DoAddData_skips, because the * operator gives the set intersection. For
                    // example, if a row lists two skip options and the caller passes neither, the
                    // intersection is empty and the row is dropped. Rows with an empty skip set
                    // are never dropped here.
                    if (SynConstants.SIM_REPORT_ROW_INFO[row].rSkipOpts != new SetOf<TRowSkipOptionsEnum>()
                    &&  DoAddData_skips* SynConstants.SIM_REPORT_ROW_INFO[row].rSkipOpts == new SetOf<TRowSkipOptionsEnum>())
                    {
                        continue;
                    }

                    // From here on, a row that fails a check still gets a cell. outputDataRow only
                    // decides between a real value and an empty string, so the column keeps one
                    // cell for every surviving row.
                    outputDataRow = true;

                    if (SynConstants.SIM_REPORT_ROW_INFO[row].rOpts.Contains(sRowOptsEnum.roNeedsVolume))
                    {
                        // The parking-delay and MAXWQ rows ignore lane-group volume. They show
                        // only when the approach delay, formatted with one decimal through
                        // FormatFloatE, is not "0.0". A delay of 0.04 formats to "0.0" and blanks
                        // the row.
                        if (row == drParkingDelay || row == drMAXWQ)
                        {
                            if (lg == null)
                            {
                                outputDataRow = false;
                            }
                            else
                            {
                                outputDataRow = SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.FormatFloatE(app.AppDelay(), 1) != "0.0";
                            }
                        }
                        else
                        {
                            // Any other volume-dependent row is blanked when there is no lane
                            // group or its total volume is zero.
                            if (lg == null || lg.laneGroupScenario.mLGTotalVolume == 0)
                            {
                                outputDataRow = false;
                            }
                        }
                    }

                    if (SynConstants.SIM_REPORT_ROW_INFO[row].rOpts.Contains(sRowOptsEnum.roNeedsPhase) && phaseId == 0)
                    {
                        outputDataRow = false;
                    }

                    // Prime-direction rows appear only in the column whose direction matches the
                    // approach's prime direction. This stops approach-wide values from repeating
                    // in every lane-group column.
                    if (SynConstants.SIM_REPORT_ROW_INFO[row].rOpts.Contains(sRowOptsEnum.roPrimeDirOnly))
                    {
                        if (app == null)
                        {
                            outputDataRow = false;
                        }
                        else
                        {
                            if (((CoreApproach)app).FindPrimeDirection() != (DirectionEnum)dirIndex)
                            {                                            
                                outputDataRow = false;
                            }
                        }
                    }

                    if (SynConstants.SIM_REPORT_ROW_INFO[row].rOpts.Contains(sRowOptsEnum.roPhaseable))
                    {
                        // Phaseable rows need a lane group, and the node's approach at lgIndex
                        // must report the direction as phaseable.
                        if (lg == null || !DoAddData_int.mApproachs[lgIndex].IsPhaseable((DirectionEnum)dirIndex))
                        {
                            outputDataRow = false;
                        }
                    }

                    // A row whose options are exactly Column5 is blanked for a lane group that has
                    // zero lanes and does not point in the approach's prime direction.
                    if (SynConstants.SIM_REPORT_ROW_INFO[row].opts == new SetOf<TReportOptionsEnum>() { TReportOptionsEnum.Column5 } && lg != null && lg.mLaneGroupLanesNumber == 0 && lg.mLaneGroupDirection != DoAddData_int.mApproachs[lgIndex].FindPrimeDirection())
                    {
                        outputDataRow = false;
                    }
                    // Rows without roNoLaneGroupAllowed are blanked when the column has no lane
                    // group. So cases below that read lg or app run only with a lane group, unless
                    // their row carries that flag.
                    if (!SynConstants.SIM_REPORT_ROW_INFO[row].rOpts.Contains(sRowOptsEnum.roNoLaneGroupAllowed) && lg == null)
                    {
                        outputDataRow = false;
                    }

                    // pos picks the detector entry for detector rows. Rows from drLgDetNum onward
                    // come in blocks of five per detector. Offsets 0 to 4 give pos 1, offsets 5 to
                    // 9 give pos 2, and so on.
                    pos = 0;
                    if (row >= drLgDetNum)
                    {
                        pos = (row - drLgDetNum) / 5 + 1;
                    }

                    // Detector rows whose pos is at or beyond the lane group's detector count are
                    // blanked. For example, with 2 detectors, the rows with pos 2 or higher are
                    // blanked.
                    if (row >= drDet1Pos && row <= drDetDelQueue && lg != null && pos >= lg.mDetectsNumber)
                    {
                        outputDataRow = false;
                    }

                    if (outputDataRow)
                    {
                        // Each case writes exactly one cell through AddRowString, AddRowInteger,
                        // AddRowFloat or SkipRows(1). A row with no matching case writes nothing
                        // here.
                        switch (row)
                        {
                            case drMov: // Movement/Phase
                                // Lane-group columns, and columns without a phase, show the
                                // movement name. A phase-only column shows the phase symbol and
                                // number, so phaseId 4 gives "Ø4".
                                if (lg != null || phaseId == 0)
                                {
                                    FReportImage.AddRowString(SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.MovementStr(lgIndex, (DirectionEnum)dirIndex));
                                }
                                else
                                {
                                    FReportImage.AddRowString("Ø" + dStr(phaseId));
                                }
                                break;
                            case drLanes: // #Lanes
                                FDestData = SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.dStr((int)lg.mLaneGroupLanesNumber);
                                // Shared directions are returned by reference. A "<" prefix or ">"
                                // suffix marks a lane count that is shared with the neighbouring
                                // lane group by the user's settings. Two lanes shared on both
                                // sides show as "<2>".
                                app.GetShareDirections((DirectionEnum)dirIndex, ref shareDir, ref sharedDir);
                                if (sharedDir != default(DirectionEnum) && app.lngrps[(int)sharedDir].mIsSharedBySettings)
                                {
                                    FDestData = "<" + FDestData;
                                }

                                if (shareDir != default(DirectionEnum) && app.lngrps[(int)shareDir].mIsSharedBySettings)
                                {
                                    FDestData += ">";
                                }

                                FReportImage.AddRowString(FDestData);
                                break;

                            case drBaseSatFlow: //rfSatFlow:
                                FReportImage.AddRowInteger((int)lg.laneGroupScenario.mIdealSatFlow, 0);
                                break;
                            case drLaneWidth: // Lane Width
                                FReportImage.AddRowString(FReportWriterNet.FormatDist((int)lg.mLaneWidth));
                                break;
                            case drGrade: // Grade
                                FReportImage.AddRowString(dStr(app.mGrade) + "%");
                                break;
                            case drStorLength: // Storage Length
                                // The storage type picks the slot in the approach's storage
                                // arrays: slot 0 for left storage and slot 1 for right. Any other
                                // type skips the row. The storage lanes and taper rows below
                                // follow the same pattern.
                                sType = app.StorageType((DirectionEnum)dirIndex);
                                if (sType == SIM_StorageType.stLeft)
                                {
                                    FReportImage.AddRowString(FReportWriterNet.FormatDist((int)app.mStorageLength[0]));
                                }
                                else if (sType == SIM_StorageType.stRight)
                                {
                                    FReportImage.AddRowString(FReportWriterNet.FormatDist((int)app.mStorageLength[1]));
                                }
                                else
                                {
                                    FReportImage.SkipRows(1);
                                }

                                break;
                            case drStorLanes: // Storage lanes r204
                                sType = app.StorageType((DirectionEnum)dirIndex);
                                if (sType == SIM_StorageType.stLeft)
                                {
                                    FReportImage.AddRowInteger(OverridableToInt(app.mFStorageLanes[0]), 0);
                                }
                                else if (sType == SIM_StorageType.stRight)
                                {
                                    FReportImage.AddRowInteger(OverridableToInt(app.mFStorageLanes[1]), 0);
                                }
                                else
                                {
                                    FReportImage.SkipRows(1);
                                }

                                break;
                            case drStorTaper: // Taper Length
                                sType = app.StorageType((DirectionEnum)dirIndex);
                                if (sType == SIM_StorageType.stLeft)
                                {
                                    FReportImage.AddRowString(FReportWriterNet.FormatDist(app.mTaper[0]));
                                }
                                else if (sType == SIM_StorageType.stRight)
                                {
                                    FReportImage.AddRowString(FReportWriterNet.FormatDist(app.mTaper[1]));
                                }
                                else
                                {
                                    FReportImage.SkipRows(1);
                                }

                                break;
                            case drUtil:
                                // OverridableToString formats a value that the user may override,
                                // here with two decimals. It takes the session's project model.
                                FReportImage.AddRowString(OverridableToString(SynchroDesktopSession.ProjectModel, lg.mLaneUtilFactorOv, 2));
                                break;
                            case drRLTurn:
                                // The right and left pedestrian-bicycle factors are multiplied.
                                // The row shows only when the product is below 1.0, scaled by 100
                                // to match the 2 passed as the last argument. A product of 0.95
                                // becomes 95. At 1.0 or above the cell is blank.
                                if (lg.FRPB * lg.FLPB < 1.0)
                                {
                                    FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble((lg.FRPB * lg.FLPB) * 100d, CSynCultureInfo.invariantCulture), MidpointRounding.AwayFromZero), 2);
                                }
                                else
                                {
                                    FReportImage.AddRowString("");
                                }

                                break;
                            case drRTInt:
                                // The turn factors are stored multiplied by 1000. A value below
                                // 1000 means a factor below 1.0 and is shown with three decimals.
                                // A value of 1000 leaves the cell blank.
                                if (OverridableToInt(lg.mFfRT1000) < 1000)
                                {
                                    FReportImage.AddRowString(OverridableToString(SynchroDesktopSession.ProjectModel, lg.mFfRT1000, 3));
                                }
                                else
                                {
                                    FReportImage.AddRowString("");
                                }

                                break;
                            case drLT1Int:
                                if (OverridableToInt(lg.mFfLT1000[0]) < 1000)
                                {
                                    FReportImage.AddRowString(OverridableToString(SynchroDesktopSession.ProjectModel, lg.mFfLT1000[0], 3));
                                }
                                else
                                {
                                    FReportImage.AddRowString("");
                                }

                                break;
                            case drAdjFlowRateProt: // Protected Adjusted flow Rate =satFlowRateProt
                                FReportImage.AddRowString(OverridableToString(SynchroDesktopSession.ProjectModel, lg.laneGroupScenario.FSatFlowRateProt, 0));
                                break;
                            case drLT2Int:
                                if (OverridableToInt(lg.mFfLT1000[1]) < 1000)
                                {
                                    FReportImage.AddRowString(OverridableToString(SynchroDesktopSession.ProjectModel, lg.mFfLT1000[1], 3));
                                }
                                else
                                {
                                    FReportImage.AddRowString("");
                                }

                                break;
                            case drAdjFlowRatePerm: // Permitted Adjusted flow Rate =satFlowRatePer,
                                FReportImage.AddRowString(OverridableToString(SynchroDesktopSession.ProjectModel, lg.laneGroupScenario.FSatFlowRatePerm, 0));
                                break;
                            case drReducedPermLT:
                                {
                                    // Turn on red is shown as Yes or No only for directions other
                                    // than index 4 where the lane group can turn on red. Otherwise
                                    // the cell is blank.
                                    if (dirIndex != 4 && lg.PossibleTurnOnRed())
                                    {
                                        if (lg.mNoRTOR)
                                        {
                                            FReportImage.AddRowString("No");
                                        }
                                        else
                                        {
                                            FReportImage.AddRowString("Yes");
                                        }
                                    }
                                    else
                                    {
                                        FReportImage.AddRowString("");
                                    }

                                    break;
                                }

                            case drAdjFlowRateRTOR:
                                {
                                    // The RTOR rate getter decides whether the row shows. The
                                    // value printed is the overridable mSatFlowRateRTOR field.
                                    if (lg.GetSatFlowRateRTOR() > 0)
                                    {
                                        FReportImage.AddRowString(OverridableToString(SynchroDesktopSession.ProjectModel, lg.mSatFlowRateRTOR, 0));
                                    }
                                    else
                                    {
                                        FReportImage.AddRowString("");
                                    }

                                    break;
                                }
                            case drApprSpeed: // Approach Speed
                                FReportImage.AddRowInteger(app.approachScenario.mApproachSpeed, 0);
                                break;
                            case drLength:
                                FReportImage.AddRowString(FReportWriterNet.FormatDist(app.InputApproachLinkDistance()));
                                break;
                            case drApproachTravelTime:
                                FReportImage.AddRowInteger(OverridableToInt(app.approachScenario.FTravelTime), 1);
                                break;
                            case drVolume: // Approach Volume
                                FReportImage.AddRowInteger((int)lg.laneGroupScenario.mLaneGroupVolume, 0);
                                break;

                            case drFutureVolume:
                                FReportImage.AddRowInteger(SynTIAIntegrationDMUnit.GetFutureVolume(lg), 0);
                                break;
                            case drConfPeds:
                                // Conflicting pedestrians show only when positive and only for
                                // directions other than index 4. Zero gives an empty cell rather
                                // than "0".
                                if (dirIndex != 4 && lg.laneGroupScenario.mLaneGroupConflictPeds > 0)
                                {
                                    FReportImage.AddRowInteger((int)lg.laneGroupScenario.mLaneGroupConflictPeds, 0);
                                }
                                else
                                {
                                    FReportImage.AddRowString("");
                                }

                                break;
                            case drConfBikes:
                                if (lg.laneGroupScenario.mLGConflictingBicycles > 0)
                                {
                                    FReportImage.AddRowInteger((int)lg.laneGroupScenario.mLGConflictingBicycles, 0);
                                }
                                else
                                {
                                    FReportImage.AddRowString("");
                                }

                                break;
                            case drPHF: // PHF
                                FReportImage.AddRowInteger(lg.GetPeakHourFactor(), 2);
                                break;
                            case drLGGrowth: // Growth
                                FReportImage.AddRowString(dStr((int)lg.laneGroupScenario.growthFactor) + "%");
                                break;
                            case drHeavyVeh: // % Heavy Vehicles
                                FReportImage.AddRowString(dStr(lg.laneGroupScenario.mHeavyVehicles) + "%");
                                break;
                            case drLGBusStops:
                                FReportImage.AddRowInteger((int)lg.laneGroupScenario.mBusStops, 0);
                                break;
                            case drLGParking:
                                // The number of parking manoeuvres prints only when the lane group
                                // has parking. Without parking the cell is blank, so a zero count
                                // is not shown.
                                if (lg.laneGroupScenario.mIsParking)
                                {
                                    FReportImage.AddRowInteger((int)lg.laneGroupScenario.mParkingNumber, 0);
                                }
                                else
                                {
                                    FReportImage.AddRowString("");
                                }

                                break;
                            case drIntEffect:
                                FReportImage.AddRowString(dStr(app.approachScenario.PercMidBlock) + "%");
                                break;
                            case drFutureAdjFlowRate:
                                FReportImage.AddRowString(dStr(SynTIAIntegrationDMUnit.GetFutureAdjustedFlowRate(lg)));
                                break;
                            case drPercShared: // % Shared
                                // Percent shared applies only to a lane group that has lanes and
                                // that the node's approach reports as shared with the main
                                // movement.
                                if ((int)lg.mLaneGroupLanesNumber > 0 && DoAddData_int.mApproachs[lgIndex].LaneGroupIsSharedWithMain((DirectionEnum)dirIndex))
                                {
                                    FReportImage.AddRowString(dStr(OverridableToInt(lg.laneGroupScenario.FPercShared)) + "%");
                                }
                                else
                                {
                                    FReportImage.AddRowString("");
                                }

                                break;
                            case drLGVol:
                                FReportImage.AddRowInteger(lg.laneGroupScenario.mLGTotalVolume, 0);
                                break;
                            case drEnterBlock: // Enter Blocked Int
                                // mEnterBlockedIntersection and mLaneGroupAlignment are used as
                                // indexes into the common display-string tables.
                                FReportImage.AddRowString(CommonConstants.gridlocks[lg.mEnterBlockedIntersection]);
                                break;
                            case drAlign: // alignment
                                FReportImage.AddRowString(CommonConstants.alignments[lg.mLaneGroupAlignment]);
                                break;
                            case drMedianWidth:
                                FReportImage.AddRowString(FReportWriterNet.FormatDist(OverridableToInt(app.FMedianWidth)));
                                break;
                            case drLinkOffset:
                                FReportImage.AddRowString(FReportWriterNet.FormatDist((int)app.mInputLinkOffset));
                                break;
                            case drLinkWidth:
                                FReportImage.AddRowString(FReportWriterNet.FormatDist((int)app.CWWidth));
                                break;
                            case drLinkTWLTL:
                                if (app.TWLTL != 0)
                                {
                                    FReportImage.AddRowString("Yes");
                                }
                                else
                                {
                                    FReportImage.AddRowString("");
                                }

                                break;
                            case drHeadway:
                                FReportImage.AddRowString(OverridableToString(SynchroDesktopSession.ProjectModel, lg.mFheadwayFact, 2));
                                break;
                            case drTurnSpeed: // Reduced Speed
                                // Turning speed is blank for direction index 4. Every other
                                // direction prints the integer speed.
                                if (dirIndex != 4)
                                {
                                    FReportImage.AddRowInteger((int)lg.laneGroupScenario.mTurnSpeed, 0);
                                }
                                else
                                {
                                    FReportImage.AddRowString("");
                                }

                                break;
                            case drNumOfZones:
                                FReportImage.AddRowInteger(lg.mDetectsNumber, 0);
                                break;
                            case drDetTemplate: // DetTemplate
                                FReportImage.AddRowString(lg.DetectTemplate);
                                break;
                            case drLeadDetPos: // lead detector position
                                FReportImage.AddRowString(FReportWriterNet.FormatDist((int)lg.mLeadingDetectorPositionPlusSize));
                                break;
                            case drLagDetPos: // lag detector position
                                FReportImage.AddRowString(FReportWriterNet.FormatDist((int)lg.mTrailingDetectorPosition));
                                break;
                            case drDet2Pos:
                            case drDet3Pos:
                            case drDet4Pos:
                            case drDet5Pos:
                            case drDet6Pos: // detector 2-6 position
                                FReportImage.AddRowString(FReportWriterNet.FormatDist((int)lg.mLaneGroupDetects[pos].mDetectorPosition));
                                break;
                            case drDet2Size:
                            case drDet3Size:
                            case drDet4Size:
                            case drDet5Size:
                            case drDet6Size: // detector 2-6 size 
                                FReportImage.AddRowString(FReportWriterNet.FormatDist((int)lg.mLaneGroupDetects[pos].mDetectorSize));
                                break;
                            case drDet2Type:
                            case drDet3Type:
                            case drDet4Type:
                            case drDet5Type:
                            case drDet6Type: // detector 2-6 type
                                // Only the low two bits of the detector type are kept to index the
                                // type names. For example, a type value of 6 gives 6 & 3 = 2.
                                FReportImage.AddRowString(CommonConstants.detectTypes[((lg.mLaneGroupDetects[pos].mDetectorType.ToInt32() & 3))]);
                                break;
                            case drDet2Channel:
                            case drDet3Channel:
                            case drDet4Channel:
                            case drDet5Channel:
                            case drDet6Channel: // detector 2-6 channel
                                FDestData = "";
                                // Up to four channels are joined with commas, skipping any that
                                // are zero or negative. Channels {3, 0, 7, 0} build "3,7," and the
                                // trailing comma is removed to give "3,7". If all are zero the
                                // cell is empty.
                                for (i = 0; i <= 3; i++)
                                {
                                    if (lg.mLaneGroupDetects[pos].channels[i] > 0)
                                    {
                                        FDestData = FDestData + dStr(lg.mLaneGroupDetects[pos].channels[i]) + ",";
                                    }
                                }

                                if (FDestData.Length > 0)
                                {
                                    FDestData = FDestData.Remove(FDestData.Length - 1, 1);
                                }

                                FReportImage.AddRowString(FDestData);
                                break;
                            case drDet2Ext:
                            case drDet3Ext:
                            case drDet4Ext:
                            case drDet5Ext:
                            case drDet6Ext: // det 2-6 call time
                                // Detector extend time, queue and delay pass 1 as the last
                                // argument, as the other tenth-second values in this method do.
                                FReportImage.AddRowInteger((int)lg.mLaneGroupDetects[pos].mDetectorExtendTicks, 1);
                                break;
                            case drLgDetQueue: // Det the number of vehicles that were present for 500ms
                                FReportImage.AddRowInteger((int)lg.mLaneGroupDetects[pos].queue, 1);
                                break;
                            case drLgDetDelay: // Det the average delay experienced per vehi. per sec.
                                FReportImage.AddRowInteger((int)lg.mLaneGroupDetects[pos].Delay, 1);
                                break;
                            case drLeftRight: // Left Right
                                {
                                    // This case stops the whole method after logging, so the
                                    // remaining rows of this column and the overridden-value
                                    // footnote check are not reached.
                                    if (!(DoAddData_int is SynSignal))
                                    {
                                        SynchroDesktopSession.ProjectModel.ErrorLog.AddError("SynTReportWriter.AddData", "Node is not SynSignal");
                                        return;
                                    }
                                    FDestData = GrapHelpUnitUnit.TURN_TYPE_STRINGS[(int)((CoreSignal)DoAddData_int).GetLaneGroupTurnType(lgIndex, (DirectionEnum)dirIndex)];
                                    // An "NA" turn type for a lane group with no volume shows as
                                    // an empty cell. Any other turn type string prints unchanged.
                                    if (lg.laneGroupScenario.mLGTotalVolume == 0 && FDestData == "NA")
                                    {
                                        FDestData = "";
                                    }

                                    FReportImage.AddRowString(FDestData);
                                    break;
                                }

                            case drPhase: // Phase
                                // Row 0 of the lane group's control phase ids holds the protected
                                // phases. They are encoded with space separators. A block conflict
                                // adds "!" to the cell and footnote 6 to the shared footnote set.
                                // Columns without a phaseable lane group print the column's phase
                                // id, or a blank when there is none.
                                if (lg != null && DoAddData_int.mApproachs[lgIndex].IsPhaseable((DirectionEnum)dirIndex))
                                {
                                    FDestData = EncodePhaseStr(lg.laneGroupScenario.mControlPhaseIds.GetRow(0), " ");
                                    if (((SynSignal)DoAddData_int).PhaseBlockConflicts(lg.laneGroupScenario.mControlPhaseIds.GetRow(0), SIM_ProtPermPhaseType.ppProtected, lgIndex, (DirectionEnum)dirIndex))
                                    {
                                        FFootNotes += TFootNotesEnum.FootNote6;
                                        FDestData += "!";
                                    }

                                    FReportImage.AddRowString(FDestData);
                                }
                                else
                                {
                                    if (phaseId > 0)
                                    {
                                        FReportImage.AddRowInteger(phaseId, 0);
                                    }
                                    else
                                    {
                                        FReportImage.AddRowString("");
                                    }
                                }

                                break;
                            case drPermPhase: // Perm Phase
                                // Row 1 of the control phase ids holds the permitted phases. The
                                // same conflict check adds "!" and footnote 6, using the permitted
                                // phase type.
                                FDestData = EncodePhaseStr(lg.laneGroupScenario.mControlPhaseIds.GetRow(1), " ");
                                if (((SynSignal)DoAddData_int).PhaseBlockConflicts(lg.laneGroupScenario.mControlPhaseIds.GetRow(1), SIM_ProtPermPhaseType.ppPermitted, lgIndex, (DirectionEnum)dirIndex))
                                {
                                    FFootNotes += TFootNotesEnum.FootNote6;
                                    FDestData += "!";
                                }

                                FReportImage.AddRowString(FDestData);
                                break;
                            case drExtPhase: // Extended Phase
                                // Extended phases are encoded the same way. The cell never gets
                                // the "!" marker.
                                FDestData = EncodePhaseStr(lg.laneGroupScenario.mExtendPhaseIdsBlock, " ");
                                ((SynSignal)DoAddData_int).PhaseBlockConflicts(((CoreLaneGroup)lg).laneGroupScenario.mExtendPhaseIdsBlock, SIM_ProtPermPhaseType.ppProtected, lgIndex, (DirectionEnum)dirIndex);
                                FReportImage.AddRowString(FDestData);
                                break;
                            case drOmitPedCycle: // Omit ped cycle
                                // A switch phase of zero means none is set and gives an empty
                                // cell.
                                if (lg.laneGroupScenario.mLGSwitchPhase > 0)
                                {
                                    FReportImage.AddRowInteger((int)lg.laneGroupScenario.mLGSwitchPhase, 0);
                                }
                                else
                                {
                                    FReportImage.AddRowString("");
                                }

                                break;
                            case drPhaseLeadLag: // Lead Lag
                                // Lead/lag applies only to a phase that has a partner in the
                                // swapped position. The plan's lagging flag picks the text, and
                                // phases without a partner skip the row.
                                if (phaseId > 0 && TP.SwappedPositionPhaseId(phaseId) != 0)
                                {
                                    if (TP.GetLagging(phaseId))
                                    {
                                        FReportImage.AddRowString("Lag");
                                    }
                                    else
                                    {
                                        FReportImage.AddRowString("Lead");
                                    }
                                }
                                else
                                {
                                    FReportImage.SkipRows(1);
                                }

                                break;
                            case drLeadLagOpt: // Lead Lag Optimize
                                if (phaseId > 0 && TP.SwappedPositionPhaseId(phaseId) != 0)
                                {
                                    // phase was looked up earlier for any positive phaseId at a
                                    // signal. Swappable phases show "Yes", and the others show
                                    // blank.
                                    if (phase.fSwappable)
                                    {
                                        FReportImage.AddRowString("Yes");
                                    }
                                    else
                                    {
                                        FReportImage.AddRowString("");
                                    }
                                }
                                else
                                {
                                    FReportImage.SkipRows(1);
                                }

                                break;
                            case drPhaseMaxGreen:
                                // For a lane group, the maximum split is taken over all of its
                                // control phases. A phase-only column uses that phase's own max
                                // split, and a column with neither is left blank.
                                if (lg != null)
                                {
                                    FReportImage.AddRowInteger(TP.GetMaxSplit(lg.laneGroupScenario.mControlPhaseIds), 1);
                                }
                                else if (phase != null)
                                {
                                    FReportImage.AddRowInteger((int)phase.fmaxSplit, 1);
                                }
                                else
                                {
                                    FReportImage.AddRowString("");
                                }
                                break;
                            case drPhaseMaxGreenPerc:
                                if (lg != null)
                                {
                                    // The max split as a share of the cycle is calculated per
                                    // mille and printed with one decimal. For example, a split of
                                    // 300 in a cycle of 900 gives about 333 per mille, shown as
                                    // "33.3%". The phase-only path multiplies by 100 instead and
                                    // prints a whole percent.
                                    FReportImage.AddRowString(formatDecL(DelphiFunctions.MulDiv(TP.GetMaxSplit(lg.laneGroupScenario.mControlPhaseIds), 1000, (int)TP.timePlanScenario.mTimePlanCycle), 1) + "%");
                                }
                                else if (phase != null)
                                {
                                    FReportImage.AddRowString(dStr((int)DelphiFunctions.MulDiv((int)phase.fmaxSplit, 100, (int)TP.timePlanScenario.mTimePlanCycle)) + "%");
                                }
                                else
                                {
                                    FReportImage.AddRowString("");
                                }
                                break;
                            case drPedMinGreen: //'MinGreen
                                FReportImage.AddRowInteger((int)phase.mPhaseMinGreen, 1);
                                break;
                            case drPMinSplit: // 'MinSplit
                                FReportImage.AddRowInteger((int)phase.fminSplit, 1);
                                break;
                            case drPhaseMaxGreenRev: //r225 rev MaxGreen
                                // Maximum green is the phase's max split minus its yellow plus
                                // all-red time.
                                FReportImage.AddRowInteger(phase.fmaxSplit - (int)phase.PhaseYelPlusRedTime(), 1);
                                break;
                            case drPhaseYellow: //'Yellow
                                FReportImage.AddRowInteger((int)phase.mPhaseYellowTime, 1);
                                break;
                            case drPhaseRed:
                                FReportImage.AddRowInteger((int)phase.mPhaseAllRedtime, 1);
                                break;
                            case drLostTime:
                                // Lost time and its adjustment are blank for a missing lane group
                                // or one with no lanes. This covers phase-only columns, where
                                // other lane-group rows would be blanked earlier.
                                if (lg == null || (int)lg.mLaneGroupLanesNumber == 0)
                                {
                                    FReportImage.AddRowString("");
                                }
                                else
                                {
                                    FReportImage.AddRowInteger(lg.GetLostTime10(), 1);
                                }

                                break;
                            case drLostTimeAdjust:
                                if (lg == null || (int)lg.mLaneGroupLanesNumber == 0)
                                {
                                    FReportImage.AddRowString("");
                                }
                                else
                                {
                                    FReportImage.AddRowInteger(lg.laneGroupScenario.mLostTimeAdjust, 1);
                                }

                                break;
                            case drMinPhInt:
                                FReportImage.AddRowInteger((int)phase.mVehicleExtension10, 1);
                                break;
                            case drMinGap: // Minimum Gap
                                FReportImage.AddRowInteger((int)phase.mMinimumGap10, 1);
                                break;
                            case drTimeBeforeReduce: // TimeBeforeReduce
                                FReportImage.AddRowInteger((int)phase.mTimeBeforeReduce, 1);
                                break;
                            case drTimeToReduce: // TimeToReduce
                                FReportImage.AddRowInteger((int)phase.mTimeToReduce, 1);
                                break;
                            case drRecallMode: // Recall Mode
                                // The recall mode from the timing plan is converted to a byte to
                                // index the recall display strings.
                                FReportImage.AddRowString(PhaseUnitUnit.RecallStrings[(byte)TP.GetRecall(phaseId)]);
                                break;
                            case drPhaseWalk: //'Walk
                                // Walk, flashing don't walk and pedestrian calls are filled only
                                // for a phase with the pedestrian flag. Other phases get empty
                                // cells.
                                if (phase.mIsPedestrianPhase)
                                {
                                    FReportImage.AddRowInteger((int)phase.mWalkTime, 1);
                                }
                                else
                                {
                                    FReportImage.AddRowString("");
                                }

                                break;
                            case drPhasePC: //'Ped Clear
                                if (phase.mIsPedestrianPhase)
                                {
                                    FReportImage.AddRowInteger((int)phase.mFlashDontWalkTime, 1);
                                }
                                else
                                {
                                    FReportImage.AddRowString("");
                                }

                                break;
                            case drPedCalls: // 'Prd Call on
                                if (phase.mIsPedestrianPhase)
                                {
                                    FReportImage.AddRowInteger((int)phase.nNumPeds, 0);
                                }
                                else
                                {
                                    FReportImage.AddRowString("");
                                }

                                break;
                            case drLGSatFlow: // 'Sat Flow
                                // When a Delay or Capacity row group is in the report, green comes
                                // from the actuated V/C results in grpLOS. Otherwise it comes from
                                // the delay results. The effective-green-ratio and V/C rows make
                                // the same choice.
                                if (IsAnySynchroReportsRowGroupIncluded(DoAddData_rpt, new[] { ReportRowGroupType.Delay, ReportRowGroupType.Capacity}))
                                {
                                    FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble((grpLOS.gr10), CSynCultureInfo.invariantCulture), MidpointRounding.AwayFromZero), 1);
                                }
                                else
                                {
                                    FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble((delay.gr10),  CSynCultureInfo.invariantCulture), MidpointRounding.AwayFromZero), 1);
                                }

                                break;
                            case drLGGreenRatio: // 'Eff Green'
                                if (IsAnySynchroReportsRowGroupIncluded(DoAddData_rpt, new[] { ReportRowGroupType.Delay, ReportRowGroupType.Capacity }))
                                {
                                    // Effective green ratio = green / cycle, scaled by 100 for two
                                    // decimals. For example, gr10 = 300 and cyc10 = 900 give
                                    // 33.33, rounded to 33, shown as 0.33.
                                    i = (int)Math.Round(Convert.ToDouble((grpLOS.gr10) * 100d / grpLOS.cyc10), MidpointRounding.AwayFromZero);
                                    FReportImage.AddRowInteger((int)i, 2);
                                }
                                else
                                {
                                    i = (int)Math.Round(Convert.ToDouble((delay.gr10) * 100d / delay.cyc10), MidpointRounding.AwayFromZero);
                                    FReportImage.AddRowInteger((int)i, 2);
                                }

                                break;
                            case drLGEffVC: // 'V/C
                                if (IsAnySynchroReportsRowGroupIncluded(DoAddData_rpt, new[] { ReportRowGroupType.Delay, ReportRowGroupType.Capacity }))
                                {
                                    // delay is shared by all later rows in this loop. After this
                                    // assignment, every later row that tests delay.x, such as the
                                    // control, blocked and total delay rows, sees the grpLOS
                                    // ratio.
                                    delay.x = grpLOS.x;
                                }

                                if (delay.x >= 0)
                                {
                                    // CheckForDefactoLane sets the left and right flags by
                                    // reference and returns the value the cell shows. It is
                                    // formatted with two decimals, followed by "dl" for a de facto
                                    // left lane or "dr" for a de facto right one. When both flags
                                    // are set, both footnotes are added but the suffix is "dl".
                                    unifyToLastRow = lg.CheckForDefactoLane(ref isLeftDefacto, ref isRightDefacto);



                                    if (isLeftDefacto || isRightDefacto)
                                    {
                                        if (isLeftDefacto)
                                        {
                                            FFootNotes += TFootNotesEnum.FootNote2;
                                        }

                                        if (isRightDefacto)
                                        {
                                            FFootNotes += TFootNotesEnum.FootNote3;
                                        }

                                        FDestData = formatDecL(unifyToLastRow, 2);
                                        if (isLeftDefacto)
                                        {
                                            FDestData += "dl";
                                        }
                                        else
                                        {
                                            FDestData += "dr";
                                        }

                                        FReportImage.AddRowString(FDestData);
                                    }
                                    else
                                    {
                                        // With no de facto lane, V/C is scaled by 100 and rounded
                                        // away from zero for two decimals. For example, 0.876
                                        // gives 87.6, rounded to 88, shown as 0.88.
                                        FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble((delay.x * 100d), CSynCultureInfo.invariantCulture), MidpointRounding.AwayFromZero), 2);
                                    }
                                }
                                else
                                {
                                    // A negative V/C marks a lane group with no capacity. The V/C
                                    // cell shows "no cap", and the control and blocked delay rows
                                    // show blanks.
                                    FReportImage.AddRowString("no cap");
                                }

                                break;
                            case drLGUGDelay: // 'Control Delay
                                if (delay.x >= 0)
                                {
                                    // Delays are shown only within the range from the minimum
                                    // (inclusive) to the maximum (exclusive) and print "Error"
                                    // outside it. In range, the value is multiplied by 10 for one
                                    // decimal: 23.46 gives 234.6, rounded to 235, shown as 23.5.
                                    if (delay.delayControl >= CommonConstants.DELAY_MIN_VALUE && delay.delayControl < CommonConstants.DELAY_MAX_VALUE)
                                    {
                                        FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble((10 * delay.delayControl), CSynCultureInfo.invariantCulture), MidpointRounding.AwayFromZero), 1);
                                    }
                                    else
                                    {
                                        FReportImage.AddRowString("Error");
                                    }
                                }
                                else
                                {
                                    FReportImage.AddRowString("");
                                }

                                break;
                            case drLGBlockedDelay: // 'Blocked Delay
                                if (delay.x >= 0)
                                {
                                    if (delay.delayBlock >= CommonConstants.DELAY_MIN_VALUE && delay.delayBlock < CommonConstants.DELAY_MAX_VALUE)
                                    {
                                        FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble((10 * delay.delayBlock), CSynCultureInfo.invariantCulture), MidpointRounding.AwayFromZero), 1);
                                    }
                                    else
                                    {
                                        FReportImage.AddRowString("Error");
                                    }
                                }
                                else
                                {
                                    FReportImage.AddRowString("");
                                }

                                break;
                            case drLGDelay: // 'Total Delay
                                // Total delay prints "Error" when V/C is negative or the delay is
                                // out of range. The control and blocked delay rows instead print a
                                // blank for a negative V/C.
                                if (delay.x >= 0 && delay.mTotalDelay >= CommonConstants.DELAY_MIN_VALUE && delay.mTotalDelay < CommonConstants.DELAY_MAX_VALUE)
                                {
                                    FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble((10 * delay.mTotalDelay), CSynCultureInfo.invariantCulture), MidpointRounding.AwayFromZero), 1);
                                }
                                else
                                {
                                    FReportImage.AddRowString("Error");
                                }

                                break;
                            case drLGLOS: // 'LOS
                                // Level of service comes straight from total delay, with no range
                                // or V/C check.
                                FReportImage.AddRowString(SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.losStr(delay.mTotalDelay));
                                break;
                            case drParkingDelay:
                                // The approach delay is compared with the common error value
                                // before it is formatted with one decimal. The MAXWQ row passes
                                // the same approach delay to losStr instead.
                                if (app.AppDelay() == CommonConstants.APPROACH_DELAY_ERROR_VALUE)
                                {
                                    FReportImage.AddRowString("Error");
                                }
                                else
                                {
                                    FReportImage.AddRowString(FormatFloatE(app.AppDelay(), 1));
                                }

                                break;
                            case drMAXWQ:
                                FReportImage.AddRowString(SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.losStr(app.AppDelay()));
                                break;
                            case drPhaseMaxGreen5:
                                // Each percentile green pairs with an actinfo slot for its
                                // termination code. The slot index falls from 5 to 1 as the
                                // percentile row goes from 5th to 90th. Each code indexes the
                                // short term-code table.
                                FReportImage.AddRowInteger(phase.GetActGreen(SIM_ActuatedPercentile.dt5th), 1);
                                break;
                            case drPerceptionThreshold5:
                                FReportImage.AddRowString(CommonConstants.TTermCodesShort[(int)phase.actinfo[5].tcTermCode]);
                                break;
                            case drPhaseMaxGreen10:
                                FReportImage.AddRowInteger(phase.GetActGreen(SIM_ActuatedPercentile.tenth), 1);
                                break;
                            case drPerceptionThreshold10:
                                FReportImage.AddRowString(CommonConstants.TTermCodesShort[(int)phase.actinfo[4].tcTermCode]);
                                break;
                            case drPhaseMaxGreen25:
                                FReportImage.AddRowInteger(phase.GetActGreen(SIM_ActuatedPercentile.twentyfifth), 1);
                                break;
                            case drPerceptionThreshold25:
                                FReportImage.AddRowString(CommonConstants.TTermCodesShort[(int)phase.actinfo[3].tcTermCode]);
                                break;
                            case drPhaseMaxGreen50:
                                FReportImage.AddRowInteger(phase.GetActGreen(SIM_ActuatedPercentile.fifth), 1);
                                break;
                            case drPerceptionThreshold50:
                                FReportImage.AddRowString(CommonConstants.TTermCodesShort[(int)phase.actinfo[2].tcTermCode]);
                                break;
                            case drPhaseMaxGreen90:
                                FReportImage.AddRowInteger(phase.GetActGreen(SIM_ActuatedPercentile.ninetieth), 1);
                                break;
                            case drPerceptionThreshold90:
                                FReportImage.AddRowString(CommonConstants.TTermCodesShort[(int)phase.actinfo[1].tcTermCode]);
                                break;
                            case drIntStops:
                                // Stops is 0 unless the Fuel row group set it. A negative count
                                // from the lane group prints "Error".
                                if (Stops >= 0)
                                {
                                    FReportImage.AddRowInteger(Stops, 0);
                                }
                                else
                                {
                                    FReportImage.AddRowString("Error");
                                }

                                break;
                            case drEnergyEstimation:
                                if (CO2 >= 0)
                                {
                                    // The fuel result is rounded away from zero to a whole number.
                                    // A negative result prints "Error".
                                    FReportImage.AddRowInteger((int)Math.Round(CO2, MidpointRounding.AwayFromZero), 0);
                                }
                                else
                                {
                                    FReportImage.AddRowString("Error");
                                }

                                break;
                            case drEmissionsEstCO:
                                if (CO2 >= 0)
                                {
                                    // Each emission value is the fuel result times the network's
                                    // per-unit factor, metric or imperial as the network flag
                                    // says. For example, fuel 12.4 with a factor of 7 gives 86.8,
                                    // printed as 87. A negative fuel result blanks CO but skips
                                    // the row for NOx and VOC.
                                    if (((CoreNetwork)FReportWriterNet).mIsMetric)
                                    {
                                        FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble((CO2 * ((CoreNetwork)FReportWriterNet).mEmissionsMetricCO), CSynCultureInfo.invariantCulture), MidpointRounding.AwayFromZero), 0);
                                    }
                                    else
                                    {
                                        FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble((CO2 * ((CoreNetwork)FReportWriterNet).mEmissionsImperialCO), CSynCultureInfo.invariantCulture), MidpointRounding.AwayFromZero), 0);
                                    }
                                }
                                else
                                {
                                    FReportImage.AddRowString("");
                                }

                                break;
                            case drEmissionsEstNOX:
                                if (CO2 >= 0)
                                {
                                    if (((CoreNetwork)FReportWriterNet).mIsMetric)
                                    {
                                        FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble((CO2 * ((CoreNetwork)FReportWriterNet).mEmissionsMetricNOX), CSynCultureInfo.invariantCulture), MidpointRounding.AwayFromZero), 0);
                                    }
                                    else
                                    {
                                        FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble((CO2 * ((CoreNetwork)FReportWriterNet).mEmissionsImperialNOX), CSynCultureInfo.invariantCulture), MidpointRounding.AwayFromZero), 0);
                                    }
                                }
                                else
                                {
                                    FReportImage.SkipRows(1);
                                }

                                break;
                            case drEmissionsEstVOC:
                                if (CO2 >= 0)
                                {
                                    if (((CoreNetwork)FReportWriterNet).mIsMetric)
                                    {
                                        FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble((CO2 * ((CoreNetwork)FReportWriterNet).mEmissionsMetricVOC), CSynCultureInfo.invariantCulture), MidpointRounding.AwayFromZero), 0);
                                    }
                                    else
                                    {
                                        FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble((CO2 * ((CoreNetwork)FReportWriterNet).mEmissionsImperialVOC), CSynCultureInfo.invariantCulture), MidpointRounding.AwayFromZero), 0);
                                    }
                                }
                                else
                                {
                                    FReportImage.SkipRows(1);
                                }

                                break;
                            case drQVOLUME:
                                FReportImage.AddRowInteger((int)lg.vehsCutoff, 0);
                                break;
                            case drRightTurn:
                                // Queue lengths are formatted from their absolute value. A
                                // negative right-turn value is shown with a "~" prefix and
                                // footnote 0.
                                FDestData = FReportWriterNet.FormatDist(Math.Abs(queue[0]));
                                if (queue[0] < 0) //signed number
                                {
                                    FDestData = "~" + FDestData;
                                    FFootNotes += TFootNotesEnum.FootNote0;
                                }

                                FReportImage.AddRowString(FDestData);
                                break;
                            case drLeftTurn:
                                // A negative left-turn value gets a "#" prefix and footnote 1. If
                                // CalcQueueInfo also set queueCalled, "m" is added in front, so
                                // -250 shows as "m#" plus the formatted 250.
                                FDestData = FReportWriterNet.FormatDist(Math.Abs(queue[1]));
                                if (queue[1] < 0) //signed number
                                {
                                    FDestData = "#" + FDestData;
                                    FFootNotes += TFootNotesEnum.FootNote1;
                                }

                                if (queueCalled)
                                {
                                    FDestData = "m" + FDestData;
                                    FFootNotes += TFootNotesEnum.FootNote7;
                                }

                                FReportImage.AddRowString(FDestData);
                                break;
                            case drQMaxBasic: // Queue Length
                                FReportImage.AddRowString(FReportWriterNet.FormatDist(app.ApproachLengthAdj80()));
                                break;
                            case drQMaxWQ: // 95'Q Length
                                LenType = SIM_LeftRightTypeEnum.sltLeft;
                                // Direction indices from 5 up use the right storage slot and lower
                                // indices the left. Direction 4, and any slot with zero storage,
                                // give an empty cell.
                                if (dirIndex >= 5)
                                {
                                    LenType = SIM_LeftRightTypeEnum.sltRight;
                                }

                                if (dirIndex != 4 && app.mStorageLength[(int)LenType] > 0)
                                {
                                    FReportImage.AddRowString(FReportWriterNet.FormatDist((int)app.mStorageLength[(int)LenType]));
                                }
                                else
                                {
                                    FReportImage.AddRowString("");
                                }

                                break;
                            case drLgCap: // Reduced Capacity
                                // The block values come from BlockingInfo in the precalculation
                                // step. Without a loaded signal lane group they are the defaults
                                // of a freshly constructed TBlockingInfo.
                                FReportImage.AddRowInteger((int)block.cap, 0);
                                break;
                            case drLgRStarveCap: // Reduced CapacityStarved
                                FReportImage.AddRowInteger((int)block.reducedCapStarve, 0);
                                break;
                            case drLgRSpillCap: // Reduced CapacitySpill
                                FReportImage.AddRowInteger((int)block.reducedCapSpill, 0);
                                break;
                            case drLgRCap: // Reduced CapacityStore
                                FReportImage.AddRowInteger((int)block.reducedCapStore, 0);
                                break;
                            case drLgRV_C: // Reduced/Probabilistic V/C
                                FReportImage.AddRowFloat((double)block.reducedVC, 2);
                                break;
                            case drLgResult:
                                // The approach's unsignalized control type is converted to a byte
                                // to index the display strings.
                                FReportImage.AddRowString(CommonConstants.UNSIGNAL_TYPE_STRINGS[(byte)app.approachScenario.mApproachUnsigType]);
                                break;

                        }
                    }
                    else
                    {
                        // A row that failed any check still gets an empty cell, so this column
                        // takes its row slot like the other columns do.
                        FReportImage.AddRowString("");
                    }
                }
            }

            // The overridden-value footnote is added at the end of each column whenever the
            // project reports any overridden value. It does not depend on whether this column
            // printed one.
            if (SynchroDesktopSession.ProjectModel.IsAnyReportValueOverridden)
            {                
                FFootNotes += TFootNotesEnum.FootNote4;
            }

        }


    }
}
