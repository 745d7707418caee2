/*
 * Builds the HCM 7th signalized intersection capacity report for one signal node. It runs the HCM
 * 7th computation, then fills the writer's shared report image and renders it. The image has three
 * stacked parts: a movement section with one column per active approach movement, a timer section
 * with one column per phase 1 to 8, and an intersection summary with delay, LOS and notes. In the
 * first two sections a label column is written first and the value columns follow, and each value
 * column must emit a value, a blank or a skipped row in the same order as the labels, under the
 * same inclusion tests. Which rows exist is decided by the report options in FReportInfo, and the
 * values are read from the signal's mHCM7th result arrays once the computation and CalcHCMDelay
 * have run.
 */
#region Using directives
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
#endregion
namespace SynchroStudio.Synchro
{
    public partial class SynReportWriter : ISynReportWriter
    {
        private sealed partial class ak
        {
            /// <summary>
            /// Writes and renders the report for node. A node that is not a SynSignal leaves a
            /// cleared image and nothing is rendered. If the HCM 7th engine returns an alert, a
            /// one-row alert page is rendered instead of results. Otherwise the movement section,
            /// the timer section and the summary are appended to FReportImage in that order, and a
            /// single Render call at the end draws them all. Label rows and data rows are kept in
            /// lockstep: a row added to a label block must also be added, with the same inclusion
            /// test, to the matching data block, including its blank or SkipRows paths.
            /// </summary>
            internal void aas(CoreIntersection node)
            {
                // Uturn is the "no shared neighbour" value for the two share directions that
                // GetShareDirections fills in. The lane configuration text only gets a "<" or ">"
                // when a direction other than Uturn comes back.
                DirectionEnum rightShareDirection = DirectionEnum.Uturn;
                DirectionEnum leftShareDirection = DirectionEnum.Uturn;
                String laneConfig = string.Empty;
                SynApproach approach;
                SynLaneGroup laneGroup;
                DirectionEnum direction = DirectionEnum.Uturn;
                // Index into the report columns of the movement section; it is reused later as the
                // zero-based phase column, 0 to 7.
                int column = 0;
                int approachId = 0;
                SynSignal signal;
                int nema;
                // Sub-group index from 1 to 3 (left, through or middle, right). It also serves as
                // the third index of the Timer arrays, where 0 holds the phase-level value and 1
                // to 3 hold the per-group values.
                int groupIndex = 0;
                // NEMA number of the current approach's prime direction. Approach totals are
                // printed only in the column whose own NEMA number equals this one.
                int mvmtOfPrimeDirCurApp = 0;
                double controlDelay = 0;
                double backOfQueue = 0;
                DirectionEnum primeDirection = DirectionEnum.Uturn;
                // NEMA number of the approach's through movement. The approach volume and approach
                // delay arrays are read at this index.
                int approachNema = 0;
                String uAlert = string.Empty;
                float approachDelay = 0;
                double platoonRatio = 0;
                int phase;
                // Holds the rounded capacity so it can be compared with HCM7th_MAX_CAPACITY before
                // it is narrowed back to int for output.
                long capacity = 0;
                SetOf<TReportOptionsEnum> reportOptions;
                // Clearing first means an early return for a non-signal node leaves an empty
                // image, not the rows of the previously reported node.
                reportWriter.FReportImage.clear();
                if (!(node is SynSignal))
                {
                    return;
                }
                // The second title comes from oCNode.GetIntNameEx(true). It is set before the
                // computation, so the alert page carries it as well.
                reportWriter.FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));
                signal = (SynSignal)node;
                // Runs the HCM 7th engine. A non-empty return is an alert message and means no
                // usable results exist. The signal is passed by ref, so the engine can replace the
                // local reference, and every later read of results goes through signal.mHCM7th.
                uAlert = HCMSignalizedComputation.PerformHCM7thComputation(ref signal, true);
                if (uAlert != string.Empty)
                {
                    // Alert path: empty image title, no column header and a single row holding the
                    // engine's message, rendered at once. None of the tables below is built.
                    reportWriter.FReportImage.title = string.Empty;
                    reportWriter.FPrintContext.SetTitle("HCM 7th Signalized Intersection Capacity Analysis");
                    reportWriter.FReportImage.NoColumnHeader();
                    reportWriter.FReportImage.AddRowString(uAlert);
                    reportWriter.FReportImage.Render(reportWriter.FPrintContext, reportWriter.FReportInfo);
                    return;
                }
                // Delays are computed only after a successful engine run and before any delay
                // value is read for the rows below.
                signal.CalcHCMDelay();
                // Unlike the alert path, the title here is a single space. The page title is then
                // set to the report name.
                reportWriter.FReportImage.title = " ";
                reportWriter.FPrintContext.SetTitle("HCM 7th Signalized Intersection Capacity Analysis");
                // First label row. Its counterpart in every data column is the movement string
                // from MovementStr, written right after SetCurFirstRow.
                reportWriter.FReportImage.AddRowString("Movement");
                // Column pictures are switched on and laneConfigRow records UsedRows() right after
                // the Movement row, which is where the next row, the Lane Configurations row when
                // it is included, will land. The value is recorded even when that row is excluded.
                reportWriter.FReportImage.bDoColumnPic = true;
                reportWriter.FReportImage.laneConfigRow = reportWriter.FReportImage.UsedRows();
                // Every label test below reads the same ReportRows set for the
                // HCM7thSignalizedIntersectionCapacityAnalysis sub-report that the column loop
                // reads. Adding, removing or reordering a row here requires the same change in the
                // per-column code, or values will sit under the wrong labels.
                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.LaneConfigurations))
                {
                    reportWriter.FReportImage.AddRowString("Lane Configurations");
                }
                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.TrafficVolume))
                {
                    // Data counterpart: the lane group's scenario volume, cast to int.
                    reportWriter.FReportImage.AddRowString("Traffic Volume (veh/h)");
                }
                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.FutureVolume))
                {
                    // Data counterpart: the future volume from
                    // SynTIAIntegrationDMUnit.GetFutureVolume for the lane group.
                    reportWriter.FReportImage.AddRowString("Future Volume (veh/h)");
                }
                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.RowEffectiveGreenNumber))
                {
                    // Data counterpart: the movement's NEMA number itself, or a blank when the
                    // movement maps to 0.
                    reportWriter.FReportImage.AddRowString("Number");
                }
                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.InitialQ))
                {
                    // Data counterpart: IntInitialQueN rounded to whole vehicles.
                    reportWriter.FReportImage.AddRowString("Initial Q, veh");
                }
                // Rows in this block depend on the network's CAV proportion. At 0 or below there
                // is a single Lane Width Adj row; above 0 there are up to three CAV rows with the
                // proportion in the label, so 25 gives "CAV(25%) Base Sat Fl (vphpl)". The data
                // loop tests the same mCAVProportion, so both sides switch together.
                if (reportWriter.FReportWriterNet.mCAVProportion <= 0)
                {
                    if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.LaneWidthAdjustmentFactor))
                    {
                        reportWriter.FReportImage.AddRowString("Lane Width Adj.");
                    }
                }
                else
                {
                    if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.CAVSaturationFlowRate))
                    {
                        // string.Format inserts the proportion as stored. A value of 12.5 would
                        // print as "CAV(12.5%) ...", because no number format is applied.
                        reportWriter.FReportImage.AddRowString(string.Format("CAV({0}%) Base Sat Fl (vphpl)", reportWriter.FReportWriterNet.mCAVProportion));
                    }
                    if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.CAVProtectedLeftTurnLaneSaturationFlowRateAdjustmentFactor))
                    {
                        reportWriter.FReportImage.AddRowString(string.Format("CAV({0}%) Prot LT Lane Adj.", reportWriter.FReportWriterNet.mCAVProportion));
                    }
                    if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.CAVPermittedLeftTurnLaneSaturationFlowRateAdjustmentFactor))
                    {
                        reportWriter.FReportImage.AddRowString(string.Format("CAV({0}%) Perm LT Lane Adj.", reportWriter.FReportWriterNet.mCAVProportion));
                    }
                }
                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.PedestrianBicyclesAdjustment))
                {
                    // Data counterpart shows IntPedBikeSatFlowAdjN for NEMA numbers other than 2,
                    // 4, 6 and 8, which get a blank.
                    reportWriter.FReportImage.AddRowString("Ped-Bike Adj (A_pbT)");
                }
                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.ParkingAdjustment))
                {
                    // Data counterpart: IntParkBusSatFlowAdjN at two decimals.
                    reportWriter.FReportImage.AddRowString("Parking Bus Adj");
                }
                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.WorkZonePresentOnIntersectionApproach))
                {
                    // Data counterpart shows "Yes" or "No" only in the prime-direction column of
                    // each approach, because the flag lives on the approach scenario, not on the
                    // lane group.
                    reportWriter.FReportImage.AddRowString("Work Zone On Approach");
                }
                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.NumberOfLanesOpenDuringWorkZone))
                {
                    // Data counterpart: the scenario's lanes-open override as an integer, or a
                    // blank for right turns, for approaches without a work zone and for groups
                    // with no lanes.
                    reportWriter.FReportImage.AddRowString("Lanes Open During Work Zone");
                }
                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.AdjustedSaturationFlowRate))
                {
                    // Data counterpart: IntSatFlowN rounded away from zero.
                    reportWriter.FReportImage.AddRowString("Adj Sat Flow, veh/h/ln");
                }
                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.AdjustedFlowRate))
                {
                    reportWriter.FReportImage.AddRowString("Adj Flow Rate, veh/h");
                }
                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.RowHCM7thPeakhourFactor))
                {
                    // Data counterpart: the lane group's mPeakHourFactor divided by 100, so a
                    // stored 92 prints as 0.92.
                    reportWriter.FReportImage.AddRowString("Peak Hour Factor");
                }
                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.HCMPercentTrucks))
                {
                    reportWriter.FReportImage.AddRowString("Percent Heavy Veh, %");
                }
                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.OpposingRightTurnInfluence))
                {
                    // Data counterpart is filled only for NEMA numbers 1, 3, 5 and 7, which show
                    // "Yes" or "No"; all others are blank.
                    reportWriter.FReportImage.AddRowString("Opposing Right Turn Influence");
                }
                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.Capacity))
                {
                    // Data counterpart is the capped capacity, except for right-turn groups whose
                    // unsignalized volume applies, which get a blank.
                    reportWriter.FReportImage.AddRowString("Cap, veh/h");
                }
                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.HCM7thPlatoonRatio))
                {
                    reportWriter.FReportImage.AddRowString("HCM Platoon Ratio");
                }
                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.ProportionArriveOnGreen))
                {
                    // Data counterpart: IntPortionOnGreenN at two decimals.
                    reportWriter.FReportImage.AddRowString("Prop Arrive On Green");
                }
                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.UnsignalizedMovementDelay))
                {
                    // Data counterpart shows IntUnsigDelayN only when the lane group's
                    // unsignalized volume applies and the scenario chose to include that delay.
                    reportWriter.FReportImage.AddRowString("Unsig. Movement Delay");
                }
                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.RowHCM7thLaneGroupDelay))
                {
                    // Lane group delay and LOS take one of three sources in the data loop: the
                    // scenario's stored unsignalized delay, a fixed 0.0 with blank LOS, or the
                    // engine's movement control delay and LOS.
                    reportWriter.FReportImage.AddRowString("Ln Grp Delay, s/veh");
                }
                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.LaneGroupLos))
                {
                    reportWriter.FReportImage.AddRowString("Ln Grp LOS");
                }
                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.RowHCM7thApproachColumns))
                {
                    // The three approach rows appear in every column but hold values only in the
                    // column of the approach's prime direction; other columns of the same approach
                    // get blanks.
                    reportWriter.FReportImage.AddRowString("Approach Vol, veh/h");
                }
                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.ApproachDelay))
                {
                    reportWriter.FReportImage.AddRowString("Approach Delay, s/veh");
                }
                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.ApproachLOS))
                {
                    reportWriter.FReportImage.AddRowString("Approach LOS");
                }
                // Marks the bottom of the movement section's labels and closes the label column.
                // Data columns written afterwards return to the top with SetCurFirstRow.
                reportWriter.FReportImage.SetSectionBottom();
                reportWriter.FReportImage.FinishFirstColumn();
                // The option set is reset to default before rActiveOnly is added, so no option
                // from earlier use carries over. DoReportSetupColumns fills mReportImageColNum,
                // mReportColumnAppId and mReportColumnDir, which the loop below reads.
                reportOptions = default(SetOf<TReportOptionsEnum>);
                reportOptions.Add(TReportOptionsEnum.rActiveOnly);
                reportWriter.DoReportSetupColumns(SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis, reportOptions, signal);
                column = 0;
                // One pass per report column from 0 to mReportImageColNum - 1. With no active
                // columns the body never runs and the section holds only labels.
                for (; column <= reportWriter.FReportImage.mReportImageColNum - 1; column++)
                {
                    // Each column starts a new image column and moves to the first row, so its
                    // first value lines up with "Movement".
                    reportWriter.FReportImage.StartColumn();
                    reportWriter.FReportImage.SetCurFirstRow();
                    approachId = reportWriter.FReportImage.mReportColumnAppId[column];
                    direction = reportWriter.FReportImage.mReportColumnDir[column];
                    // Looks up the lane group for this column's approach id and direction. When
                    // GetLG returns null, nothing more is written, so the column holds no values
                    // under any label.
                    laneGroup = (SynLaneGroup)signal.GetLG(approachId, direction);
                    if (laneGroup != null)
                    {
                        reportWriter.FReportImage.AddRowString(GrapHelpUnitUnit.MovementStr(approachId, direction));
                        approach = laneGroup.SLaneGroupSApproach();
                        // Lane configuration text is the lane count from dStr, with "<" prefixed
                        // when the left neighbour lane group is marked shared by settings and ">"
                        // appended for the right neighbour. For example, 2 lanes with a shared
                        // left neighbour give "<2", and with both neighbours shared give "<2>".
                        laneConfig = GrapHelpUnitUnit.dStr(laneGroup.mLaneGroupLanesNumber);
                        laneGroup.SLaneGroupSApproach().GetShareDirections(direction, ref rightShareDirection, ref leftShareDirection);
                        // lngrps is indexed by the integer value of the direction. The Uturn test
                        // comes first, so the sentinel is never used as an index when no neighbour
                        // exists.
                        if (leftShareDirection != DirectionEnum.Uturn && approach.lngrps[(int)leftShareDirection].mIsSharedBySettings)
                        {
                            laneConfig = "<" + laneConfig;
                        }
                        if (rightShareDirection != DirectionEnum.Uturn && approach.lngrps[(int)rightShareDirection].mIsSharedBySettings)
                        {
                            laneConfig = laneConfig + ">";
                        }
                        if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.LaneConfigurations))
                        {
                            reportWriter.FReportImage.AddRowString(laneConfig);
                        }
                        if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.TrafficVolume))
                        {
                            // The (int) cast drops any fractional part of the scenario volume
                            // instead of rounding it.
                            reportWriter.FReportImage.AddRowInteger((int)laneGroup.laneGroupScenario.mLaneGroupVolume);
                        }
                        if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.FutureVolume))
                        {
                            reportWriter.FReportImage.AddRowInteger(SynTIAIntegrationDMUnit.GetFutureVolume(laneGroup));
                        }
                        // Maps the approach and direction to the NEMA number used by the HCM 7th
                        // model. The number is the second index of every Int...N result array read
                        // below (the first index is always 1). A result of 0 means no mapped
                        // movement.
                        nema = ((HCM_SignalBase)signal.mHCM7th).ApproachMovementToNema(approachId, direction);
                        // Unmapped movement: a blank string is written for each listed included
                        // row to keep the following rows of this column in place.
                        if (nema == 0)
                        {
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.RowEffectiveGreenNumber))
                            {
                                reportWriter.FReportImage.AddRowString(string.Empty);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.InitialQ))
                            {
                                reportWriter.FReportImage.AddRowString(string.Empty);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.PedestrianBicyclesAdjustment))
                            {
                                reportWriter.FReportImage.AddRowString(string.Empty);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.ParkingAdjustment))
                            {
                                reportWriter.FReportImage.AddRowString(string.Empty);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.AdjustedSaturationFlowRate))
                            {
                                reportWriter.FReportImage.AddRowString(string.Empty);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.AdjustedFlowRate))
                            {
                                reportWriter.FReportImage.AddRowString(string.Empty);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.AdjustedNumberOfLanes))
                            {
                                reportWriter.FReportImage.AddRowString(string.Empty);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.RowHCM7thPeakhourFactor))
                            {
                                reportWriter.FReportImage.AddRowString(string.Empty);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.HCMPercentTrucks))
                            {
                                reportWriter.FReportImage.AddRowString(string.Empty);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.OpposingRightTurnInfluence))
                            {
                                reportWriter.FReportImage.AddRowString(string.Empty);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.Capacity))
                            {
                                reportWriter.FReportImage.AddRowString(string.Empty);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.HCM7thPlatoonRatio))
                            {
                                reportWriter.FReportImage.AddRowString(string.Empty);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.ProportionArriveOnGreen))
                            {
                                reportWriter.FReportImage.AddRowString(string.Empty);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.RowHCM7thLaneGroupDelay))
                            {
                                reportWriter.FReportImage.AddRowString(string.Empty);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.LaneGroupLos))
                            {
                                reportWriter.FReportImage.AddRowString(string.Empty);
                            }
                        }
                        else
                        {
                            // The prime direction's NEMA number decides which column prints the
                            // approach totals. The through movement's NEMA number is the index
                            // under which approach volume and delay are stored.
                            primeDirection = approach.FindPrimeDirection();
                            mvmtOfPrimeDirCurApp = ((HCM_SignalBase)signal.mHCM7th).ApproachMovementToNema(approachId, primeDirection);
                            approachNema = ((HCM_SignalBase)signal.mHCM7th).ApproachMovementToNema(approachId, DirectionEnum.Thru);
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.RowEffectiveGreenNumber))
                            {
                                reportWriter.FReportImage.AddRowInteger(nema);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.InitialQ))
                            {
                                // Rounds the initial queue with the midpoint away from zero, so
                                // 2.5 prints as 3 rather than the banker's-rounding 2.
                                reportWriter.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(((HCM_SignalBase)signal.mHCM7th).IntInitialQueN[1, nema]), MidpointRounding.AwayFromZero));
                            }
                            // Same CAV proportion test as the label block, so exactly the matching
                            // rows are produced here.
                            if (reportWriter.FReportWriterNet.mCAVProportion <= 0)
                            {
                                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.LaneWidthAdjustmentFactor))
                                {
                                    reportWriter.FReportImage.AddRowFloat(signal.mHCM7th.parameters.LaneWidthAdjFac[1, nema], 2);
                                }
                            }
                            else
                            {
                                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.CAVSaturationFlowRate))
                                {
                                    // CAV base saturation flow is shown only for lane groups that
                                    // are neither protected nor permitted left turns. Left-turn
                                    // groups get a blank in this row.
                                    if (!HCM7th_SignalSupportTrafficCharacteristics.IsProtectedLeftTurn(laneGroup) && !HCM7th_SignalSupportTrafficCharacteristics.IsPermittedLeftTurn(laneGroup))
                                    {
                                        reportWriter.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(signal.mHCM7th.parameters.CAVBaseSatFlow[1, nema]), MidpointRounding.AwayFromZero));
                                    }
                                    else
                                    {
                                        reportWriter.FReportImage.AddRowString(string.Empty);
                                    }
                                }
                                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.CAVProtectedLeftTurnLaneSaturationFlowRateAdjustmentFactor))
                                {
                                    // The protected left-turn factor is shown only for a group
                                    // that is protected and not permitted. A group flagged both
                                    // ways gets a blank here and its value in the permitted row
                                    // instead.
                                    if (HCM7th_SignalSupportTrafficCharacteristics.IsProtectedLeftTurn(laneGroup) && !HCM7th_SignalSupportTrafficCharacteristics.IsPermittedLeftTurn(laneGroup))
                                    {
                                        reportWriter.FReportImage.AddRowFloat(signal.mHCM7th.parameters.CAVProtLeftTurnAdjFac[1, nema], 2);
                                    }
                                    else
                                    {
                                        reportWriter.FReportImage.AddRowString(string.Empty);
                                    }
                                }
                                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.CAVPermittedLeftTurnLaneSaturationFlowRateAdjustmentFactor))
                                {
                                    // The permitted left-turn factor is shown for any permitted
                                    // left turn, including one that is also protected.
                                    if (HCM7th_SignalSupportTrafficCharacteristics.IsPermittedLeftTurn(laneGroup))
                                    {
                                        reportWriter.FReportImage.AddRowFloat(signal.mHCM7th.parameters.CAVPermLeftTurnAdjFac[1, nema], 2);
                                    }
                                    else
                                    {
                                        reportWriter.FReportImage.AddRowString(string.Empty);
                                    }
                                }
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.PedestrianBicyclesAdjustment))
                            {
                                // Even NEMA numbers 2, 4, 6 and 8 get a blank pedestrian-bicycle
                                // adjustment. Every other mapped number shows
                                // IntPedBikeSatFlowAdjN with two decimals.
                                switch (nema)
                                {
                                    case 2:
                                    case 4:
                                    case 6:
                                    case 8:
                                        reportWriter.FReportImage.AddRowString(string.Empty);
                                        break;
                                    default:
                                        reportWriter.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM7th).IntPedBikeSatFlowAdjN[1, nema], 2);
                                        break;
                                }
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.ParkingAdjustment))
                            {
                                reportWriter.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM7th).IntParkBusSatFlowAdjN[1, nema], 2);
                            }
                            // The work zone flag belongs to the approach. Only the lane group
                            // whose direction is the approach's prime direction prints Yes or No,
                            // and the other movements of that approach print a blank so the row
                            // stays aligned.
                            if (laneGroup.LaneGroupApproach().FindPrimeDirection() == laneGroup.mLaneGroupDirection)
                            {
                                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.WorkZonePresentOnIntersectionApproach))
                                {
                                    if (laneGroup.LaneGroupApproach().approachScenario.mHCM7thWorkZonePresentOnIntersectionApproach)
                                    {
                                        reportWriter.FReportImage.AddRowString("Yes");
                                    }
                                    else
                                    {
                                        reportWriter.FReportImage.AddRowString("No");
                                    }
                                }
                            }
                            else
                            {
                                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.WorkZonePresentOnIntersectionApproach))
                                {
                                    reportWriter.FReportImage.AddRowString(string.Empty);
                                }
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.NumberOfLanesOpenDuringWorkZone))
                            {
                                // Blank when the group is a Right or Right2 movement, when the
                                // approach has no work zone, or when a work zone exists but the
                                // group has zero lanes. Otherwise the scenario's lanes-open value
                                // is converted with OverridableToInt. Taken together, the test
                                // amounts to: right turn, or no work zone, or zero lanes.
                                if (new DirectionEnum[]
                                {
                                    DirectionEnum.Right,
                                    DirectionEnum.Right2
                                }.Contains(laneGroup.mLaneGroupDirection) || (!laneGroup.LaneGroupApproach().approachScenario.mHCM7thWorkZonePresentOnIntersectionApproach || (laneGroup.LaneGroupApproach().approachScenario.mHCM7thWorkZonePresentOnIntersectionApproach && laneGroup.mLaneGroupLanesNumber == 0)))
                                {
                                    reportWriter.FReportImage.AddRowString(string.Empty);
                                }
                                else
                                {
                                    reportWriter.FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(laneGroup.laneGroupScenario.mHCM7thNumberOfLanesOpenDuringWorkZone));
                                }
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.AdjustedSaturationFlowRate))
                            {
                                reportWriter.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(((HCM_SignalBase)signal.mHCM7th).IntSatFlowN[1, nema]), MidpointRounding.AwayFromZero));
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.AdjustedFlowRate))
                            {
                                reportWriter.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM7th).IntVolumeN[1, nema], 0);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.RowHCM7thPeakhourFactor))
                            {
                                reportWriter.FReportImage.AddRowFloat(laneGroup.laneGroupScenario.mPeakHourFactor / 100.0, 2);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.HCMPercentTrucks))
                            {
                                reportWriter.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM7th).IntPctHeavyVehN[1, nema], 0);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.OpposingRightTurnInfluence))
                            {
                                switch (nema)
                                {
                                    case 1:
                                    case 3:
                                    case 5:
                                    case 7:
                                        {
                                            if (((HCM_SignalBase)signal.mHCM7th).IntRightLaneInfluenceN[1, nema] == "Yes")
                                            {
                                                reportWriter.FReportImage.AddRowString("Yes");
                                                break;
                                            }
                                            reportWriter.FReportImage.AddRowString("No");
                                            break;
                                        }
                                    default:
                                        reportWriter.FReportImage.AddRowString(string.Empty);
                                        break;
                                }
                            }
                            // Capacity is rounded away from zero and then capped. If the constant
                            // were 3000, a raw 3450.5 would round to 3451 and print as 3000. The
                            // value is computed even when the Capacity row is excluded.
                            capacity = (int)Math.Round(Convert.ToDouble(((HCM_SignalBase)signal.mHCM7th).IntCapacityN[1, nema]), MidpointRounding.AwayFromZero);
                            if (capacity > CommonConstants.HCM7th_MAX_CAPACITY)
                            {
                                capacity = CommonConstants.HCM7th_MAX_CAPACITY;
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.Capacity))
                            {
                                // Right and Right2 groups whose unsignalized volume applies get a
                                // blank capacity instead of the capped value.
                                if (new DirectionEnum[]
                                {
                                    DirectionEnum.Right,
                                    DirectionEnum.Right2
                                }.Contains(laneGroup.mLaneGroupDirection) && laneGroup.IsUnsigVolumeApplicable())
                                {
                                    reportWriter.FReportImage.AddRowString(string.Empty);
                                }
                                else
                                {
                                    reportWriter.FReportImage.AddRowInteger((int)capacity);
                                }
                            }
                            // The platoon ratio is looked up by the lane group's local index in
                            // the project model's HCM 7th signal data. It is computed whether or
                            // not its row is shown.
                            platoonRatio = ((HCM_SignalBase)signal.mHCM7th).GetMovementPlatoonRatio(HCM7th_SignalSupportParseData.GetCurrentLocalIndex(SynchroDesktopSession.ProjectModel.HCM7thSignalNodeData, signal, laneGroup));
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.HCM7thPlatoonRatio))
                            {
                                // Rounds to two decimals by adding 0.5 to the hundredths and
                                // flooring, so 0.336 becomes floor(34.1) / 100 = 0.34, and 0.333
                                // becomes 0.33.
                                reportWriter.FReportImage.AddRowFloat(Math.Floor(0.5 + platoonRatio * 100.0) / 100.0, 2);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.ProportionArriveOnGreen))
                            {
                                reportWriter.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM7th).IntPortionOnGreenN[1, nema], 2);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.UnsignalizedMovementDelay))
                            {
                                // Unsignalized movement delay needs both conditions: the group's
                                // unsignalized volume must apply and the scenario must choose to
                                // include it. Otherwise the cell is blank.
                                if (laneGroup.IsUnsigVolumeApplicable() && laneGroup.laneGroupScenario.mHCM7thUnsigDelayChooseToInclude)
                                {
                                    reportWriter.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM7th).IntUnsigDelayN[1, nema], 2);
                                }
                                else
                                {
                                    reportWriter.FReportImage.AddRowString(string.Empty);
                                }
                            }
                            // When unsignalized volume applies, delay and LOS come from the
                            // scenario field mHCM7thIntUnsigDelayN, which is read as hundredths of
                            // a second. A stored 1234 prints as 12.3 with one decimal, and its LOS
                            // is taken from 12.34.
                            if (laneGroup.IsUnsigVolumeApplicable())
                            {
                                if (laneGroup.laneGroupScenario.mHCM7thUnsigDelayChooseToInclude)
                                {
                                    if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.RowHCM7thLaneGroupDelay))
                                    {
                                        reportWriter.FReportImage.AddRowFloat(laneGroup.laneGroupScenario.mHCM7thIntUnsigDelayN / 100.0, 1);
                                    }
                                    if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.LaneGroupLos))
                                    {
                                        reportWriter.FReportImage.AddRowString(((HCM_SignalBase)signal.mHCM7th).LOSByDelay(laneGroup.laneGroupScenario.mHCM7thIntUnsigDelayN / 100f));
                                    }
                                }
                                else
                                {
                                    // Unsignalized volume applies but its delay is not included:
                                    // the delay row shows 0.0 and the LOS row stays blank.
                                    if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.RowHCM7thLaneGroupDelay))
                                    {
                                        reportWriter.FReportImage.AddRowFloat(0.0, 1);
                                    }
                                    if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.LaneGroupLos))
                                    {
                                        reportWriter.FReportImage.AddRowString(string.Empty);
                                    }
                                }
                            }
                            else
                            {
                                // Ordinary movements use the engine's movement control delay and
                                // LOS for this approach and direction.
                                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.RowHCM7thLaneGroupDelay))
                                {
                                    reportWriter.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM7th).MovementControlDelay(approachId, direction), 1);
                                }
                                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.LaneGroupLos))
                                {
                                    reportWriter.FReportImage.AddRowString(((HCM_SignalBase)signal.mHCM7th).MovementLOS(approachId, direction));
                                }
                            }
                            // Approach totals go only in the prime-direction column. The values
                            // are read at the through movement's index approachNema, not at this
                            // column's nema.
                            if (nema == mvmtOfPrimeDirCurApp)
                            {
                                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.RowHCM7thApproachColumns))
                                {
                                    // Approach volume rounded with the midpoint away from zero, as
                                    // for the other counts.
                                    reportWriter.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(((HCM_SignalBase)signal.mHCM7th).IntApproachVolume[1, approachNema]), MidpointRounding.AwayFromZero));
                                }
                                approachDelay = ((HCM_SignalBase)signal.mHCM7th).IntApproachDelay[1, approachNema];
                                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.ApproachDelay))
                                {
                                    reportWriter.FReportImage.AddRowFloat(approachDelay, 1);
                                }
                                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.ApproachLOS))
                                {
                                    // An approach whose volume is exactly 0 gets a blank LOS
                                    // instead of a grade derived from its delay.
                                    if (((HCM_SignalBase)signal.mHCM7th).IntApproachVolume[1, approachNema] == 0f)
                                    {
                                        reportWriter.FReportImage.AddRowString(string.Empty);
                                    }
                                    else
                                    {
                                        reportWriter.FReportImage.AddRowString(((HCM_SignalBase)signal.mHCM7th).LOSByDelay(approachDelay));
                                    }
                                }
                            }
                            else
                            {
                                // Non-prime columns write blanks for the three approach rows so
                                // every column ends on the same row.
                                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.RowHCM7thApproachColumns))
                                {
                                    reportWriter.FReportImage.AddRowString(string.Empty);
                                }
                                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.ApproachDelay))
                                {
                                    reportWriter.FReportImage.AddRowString(string.Empty);
                                }
                                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.ApproachLOS))
                                {
                                    reportWriter.FReportImage.AddRowString(string.Empty);
                                }
                            }
                        }
                    }
                }
                // Moves below the movement section and starts the timer section, whose label
                // column is written next.
                reportWriter.FReportImage.ToSectionBottomRow();
                reportWriter.FReportImage.StartNewSection();
                // Header row of the timer labels. Each phase column's first value is its phase
                // number, which lands beside this label.
                reportWriter.FReportImage.AddRowString("   Timer:");
                // Phase-level rows are tested against ReportRows. Each phase column adds values or
                // skips rows under the same tests, so an unassigned phase leaves these cells empty
                // without shifting the rows below.
                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.AssignedPhase))
                {
                    reportWriter.FReportImage.AddRowString("Assigned Phs");
                }
                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.NEMACaseNumber))
                {
                    reportWriter.FReportImage.AddRowString("Case No");
                }
                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.PhaseDuration))
                {
                    // Data counterpart: TimerDuration with one decimal.
                    reportWriter.FReportImage.AddRowString("Phs Duration (G+Y+Rc), s");
                }
                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.ChangePeriod))
                {
                    // Data counterpart shows TimerIntergreen either as a number or as text with a
                    // "* " prefix, depending on the phase's clearance-time check.
                    reportWriter.FReportImage.AddRowString("Change Period (Y+Rc), s");
                }
                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.HCM7thMaximumGreen))
                {
                    reportWriter.FReportImage.AddRowString("Max Green (Gmax), s");
                }
                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.HCM7thMaximumHeadway))
                {
                    reportWriter.FReportImage.AddRowString("Max Allow Headway (MAH), s");
                }
                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.HCM7thMaximumQClearTime))
                {
                    // Data counterpart: TimerQueClearTime at group index 0, the phase-level value.
                    // The lane-group Cycle Q Clear rows use indexes 1 to 3.
                    reportWriter.FReportImage.AddRowString("Max Q Clear (g_c+l1), s");
                }
                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.HCM7thGreenExtensionTime))
                {
                    reportWriter.FReportImage.AddRowString("Green Ext Time (g_e), s");
                }
                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.HCM7thProbabilityPhaseCall))
                {
                    reportWriter.FReportImage.AddRowString("Prob of Phs Call (p_c)");
                }
                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.HCM7thProbabilityMaxOut))
                {
                    reportWriter.FReportImage.AddRowString("Prob of Max Out (p_x)");
                }
                // Three movement sub-groups (left, through, right), each with a boxed header row.
                // Row inclusion comes from ReportRowsByGroup keyed by
                // HCM7thRowGroupByMovementIndex[groupIndex - 1], so groupIndex 1 uses element 0.
                // Phase columns skip one row for each boxed header.
                groupIndex = 1;
                for (; groupIndex <= 3; groupIndex++)
                {
                    // The boxed format is set on the current row, which then receives the
                    // sub-group header text.
                    reportWriter.FReportImage.AddCurRowFormat(TLineFormat.boxed);
                    if (groupIndex == 1)
                    {
                        reportWriter.FReportImage.AddRowString("Left-Turn Movement Data");
                    }
                    else if (groupIndex == 2)
                    {
                        reportWriter.FReportImage.AddRowString("Through Movement Data");
                    }
                    else if (groupIndex == 3)
                    {
                        reportWriter.FReportImage.AddRowString("Right-Turn Movement Data");
                    }
                    // Data counterpart: TimerPhaseAssign at this group's index, written only when
                    // that assignment is non-zero.
                    if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByMovementIndex[groupIndex - 1]].Contains(ReportRowType.AssignedMovement))
                    {
                        reportWriter.FReportImage.AddRowString("Assigned Mvmt");
                    }
                    // Data counterpart: TimerMvmtSatFlow with no decimals, under the same
                    // assignment test.
                    if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByMovementIndex[groupIndex - 1]].Contains(ReportRowType.HCM7thMovementSaturationFlow))
                    {
                        reportWriter.FReportImage.AddRowString("Mvmt Sat Flow, veh/h");
                    }
                }
                // Three lane-group sub-groups (left, middle, right). Each entry of
                // HCM7thRowGroupByLaneGroupIndex[groupIndex - 1] holds three keys: [0] for the
                // basic group rows, [1] for the extra rows that only the left and right groups
                // have, and [2] for the capacity, delay and queue rows.
                groupIndex = 1;
                for (; groupIndex <= 3; groupIndex++)
                {
                    reportWriter.FReportImage.AddCurRowFormat(TLineFormat.boxed);
                    if (groupIndex == 1)
                    {
                        reportWriter.FReportImage.AddRowString("Left Lane Group Data");
                    }
                    else if (groupIndex == 2)
                    {
                        reportWriter.FReportImage.AddRowString("Middle Lane Group Data");
                    }
                    else if (groupIndex == 3)
                    {
                        reportWriter.FReportImage.AddRowString("Right Lane Group Data");
                    }
                    // The basic rows use key [0]. The data loop writes them from the Timer arrays
                    // at index groupIndex without checking the movement assignment.
                    if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][0]].Contains(ReportRowType.AssignedMovement))
                    {
                        reportWriter.FReportImage.AddRowString("Assigned Mvmt");
                    }
                    if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][0]].Contains(ReportRowType.HCM7thLaneAssignment))
                    {
                        reportWriter.FReportImage.AddRowString("Lane Assignment");
                    }
                    if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][0]].Contains(ReportRowType.HCM7thLanesInGroup))
                    {
                        reportWriter.FReportImage.AddRowString("Lanes in Grp");
                    }
                    if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][0]].Contains(ReportRowType.HCM7thGroupVolume))
                    {
                        reportWriter.FReportImage.AddRowString("Grp Vol (v), veh/h");
                    }
                    if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][0]].Contains(ReportRowType.HCM7thGroupSaturationFlow))
                    {
                        reportWriter.FReportImage.AddRowString("Grp Sat Flow (s), veh/h/ln");
                    }
                    if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][0]].Contains(ReportRowType.HCM7thQServeTime))
                    {
                        reportWriter.FReportImage.AddRowString("Q Serve Time (g_s), s");
                    }
                    if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][0]].Contains(ReportRowType.HCM7thCycleQClearTime))
                    {
                        reportWriter.FReportImage.AddRowString("Cycle Q Clear Time (g_c), s");
                    }
                    // The left lane group adds the permitted and shared left-turn rows from key
                    // [1]. The middle group has no [1] rows.
                    if (groupIndex == 1)
                    {
                        // The regular format calls before and after the block are repeated at the
                        // same points in each phase column, so the format calls fall at the same
                        // places in label and data columns.
                        reportWriter.FReportImage.AddCurRowFormat(TLineFormat.regular);
                        if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][1]].Contains(ReportRowType.HCM7thPermissivePhaseSaturationFlow))
                        {
                            reportWriter.FReportImage.AddRowString("Perm LT Sat Flow (s_l), veh/h/ln");
                        }
                        if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][1]].Contains(ReportRowType.HCM7thGdiffSatFlow))
                        {
                            reportWriter.FReportImage.AddRowString("Shared LT Sat Flow (s_sh), veh/h/ln");
                        }
                        if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][1]].Contains(ReportRowType.HCM7thPermissivePhaseEffectiveGreen))
                        {
                            reportWriter.FReportImage.AddRowString("Perm LT Eff Green (g_p), s");
                        }
                        if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][1]].Contains(ReportRowType.HCM7thPermissivePhaseServeTime))
                        {
                            reportWriter.FReportImage.AddRowString("Perm LT Serve Time (g_u), s");
                        }
                        if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][1]].Contains(ReportRowType.HCM7thPermissivePhaseQServeTime))
                        {
                            reportWriter.FReportImage.AddRowString("Perm LT Q Serve Time (g_ps), s");
                        }
                        if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][1]].Contains(ReportRowType.HCM7thGTimeToFirstBlock))
                        {
                            reportWriter.FReportImage.AddRowString("Time to First Blk (g_f), s");
                        }
                        if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][1]].Contains(ReportRowType.HCM7thGQueServeTimeBeforeBlock))
                        {
                            reportWriter.FReportImage.AddRowString("Serve Time pre Blk (g_fs), s");
                        }
                        if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][1]].Contains(ReportRowType.HCM7thGPortionLeftsInsideLane))
                        {
                            reportWriter.FReportImage.AddRowString("Prop LT Inside Lane (P_L)");
                        }
                        reportWriter.FReportImage.AddCurRowFormat(TLineFormat.regular);
                    }
                    else if (groupIndex == 3)
                    {
                        // The right lane group adds the protected right-turn rows from key [1],
                        // bracketed by the same pair of regular-format calls as the left block.
                        reportWriter.FReportImage.AddCurRowFormat(TLineFormat.regular);
                        if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][1]].Contains(ReportRowType.HCM7thPermissiveProtectedSaturationFlow))
                        {
                            reportWriter.FReportImage.AddRowString("Prot RT Sat Flow (s_R), veh/h/ln");
                        }
                        if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][1]].Contains(ReportRowType.HCM7thPermissiveProtectedEffectiveGreen))
                        {
                            reportWriter.FReportImage.AddRowString("Prot RT Eff Green (g_R), s");
                        }
                        if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][1]].Contains(ReportRowType.RowHCM7thGPortionRightsOutsideLane))
                        {
                            reportWriter.FReportImage.AddRowString("Prop RT Outside Lane (P_R)");
                        }
                        reportWriter.FReportImage.AddCurRowFormat(TLineFormat.regular);
                    }
                    // Rows from key [2] are shared by all three lane groups. The data loop fills
                    // them from the per-group Timer arrays and a few computed values.
                    if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][2]].Contains(ReportRowType.HCM7thLaneGroupCapacity))
                    {
                        reportWriter.FReportImage.AddRowString("Lane Grp Cap (c), veh/h");
                    }
                    if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][2]].Contains(ReportRowType.HCM7thVolumeToCapcity))
                    {
                        reportWriter.FReportImage.AddRowString("V/C Ratio (X)");
                    }
                    if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][2]].Contains(ReportRowType.HCM7thAvailableCapacity))
                    {
                        reportWriter.FReportImage.AddRowString("Avail Cap (c_a), veh/h");
                    }
                    if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][2]].Contains(ReportRowType.HCM7thUpstreamFilter))
                    {
                        reportWriter.FReportImage.AddRowString("Upstream Filter (I)");
                    }
                    if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][2]].Contains(ReportRowType.HCM7thUniformControlDelay))
                    {
                        reportWriter.FReportImage.AddRowString("Uniform Delay (d1), s/veh");
                    }
                    if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][2]].Contains(ReportRowType.HCM7thIncrementalDelay))
                    {
                        reportWriter.FReportImage.AddRowString("Incr Delay (d2), s/veh");
                    }
                    if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][2]].Contains(ReportRowType.HCM7thInitialQueDelay))
                    {
                        reportWriter.FReportImage.AddRowString("Initial Q Delay (d3), s/veh");
                    }
                    if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][2]].Contains(ReportRowType.HCM7thGroupControlDelay))
                    {
                        reportWriter.FReportImage.AddRowString("Control Delay (d), s/veh");
                    }
                    if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][2]].Contains(ReportRowType.HCM7thUniformQueue))
                    {
                        reportWriter.FReportImage.AddRowString("1st-Term Q (Q1), veh/ln");
                    }
                    if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][2]].Contains(ReportRowType.HCM7thIncrementalQueue))
                    {
                        reportWriter.FReportImage.AddRowString("2nd-Term Q (Q2), veh/ln");
                    }
                    if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][2]].Contains(ReportRowType.HCM7thGroupQ3Queue))
                    {
                        reportWriter.FReportImage.AddRowString("3rd-Term Q (Q3), veh/ln");
                    }
                    // The queue length percentile is read from the node's network and written into
                    // the label, so 70 gives "%ile Back of Q (70%), veh/ln". The data value itself
                    // comes from TimerGroupQueFactor, not from this number.
                    int queuePercentile = ((CoreNetwork)(SynNetwork)signal.GetNodeNet()).GetQueueLengthPercentile();
                    if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][2]].Contains(ReportRowType.HCM7thGroupQueueFactor))
                    {
                        reportWriter.FReportImage.AddRowString("%ile Back of Q Factor (f_B%)");
                    }
                    if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][2]].Contains(ReportRowType.HCM7thUpperBoundOfQueue))
                    {
                        reportWriter.FReportImage.AddRowString("%ile Back of Q (" + Convert.ToString(queuePercentile) + "%), veh/ln");
                    }
                    if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][2]].Contains(ReportRowType.HCM7thGroupStorageRatio))
                    {
                        reportWriter.FReportImage.AddRowString("%ile Storage Ratio (RQ%)");
                    }
                    if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][2]].Contains(ReportRowType.HCM7thInitialQueue))
                    {
                        reportWriter.FReportImage.AddRowString("Initial Q (Qb), veh");
                    }
                    if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][2]].Contains(ReportRowType.HCM7thResidualQueue))
                    {
                        reportWriter.FReportImage.AddRowString("Final (Residual) Q (Qe), veh");
                    }
                    if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][2]].Contains(ReportRowType.HCM7thSaturateDelay))
                    {
                        reportWriter.FReportImage.AddRowString("Sat Delay (ds), s/veh");
                    }
                    if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][2]].Contains(ReportRowType.HCM7thSaturateQueue))
                    {
                        reportWriter.FReportImage.AddRowString("Sat Q (Qs), veh");
                    }
                    if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][2]].Contains(ReportRowType.HCM7thSaturateCapacity))
                    {
                        reportWriter.FReportImage.AddRowString("Sat Cap (cs), veh/h");
                    }
                    if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][2]].Contains(ReportRowType.HCM7thInitialQueueClearTime))
                    {
                        reportWriter.FReportImage.AddRowString("Initial Q Clear Time (tc), h");
                    }
                }
                // Closes the timer label column and adds tabs. The columns are then set up again
                // with the same options before the phase columns are written.
                reportWriter.FReportImage.SetSectionBottom();
                reportWriter.FReportImage.FinishFirstColumn();
                reportWriter.FReportImage.AddTabs6();
                reportOptions = default(SetOf<TReportOptionsEnum>);
                reportOptions.Add(TReportOptionsEnum.rActiveOnly);
                reportWriter.DoReportSetupColumns(SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis, reportOptions, signal);
                // Footnotes are reset to an empty set, and the project-wide
                // IsAnyReportValueOverridden flag is cleared before the values are written. Both
                // live outside this method, so other code that reads them sees the reset.
                reportWriter.FFootNotes = default(SetOf<TFootNotesEnum>);
                SynchroDesktopSession.ProjectModel.IsAnyReportValueOverridden = false;
                column = 0;
                // One column per phase: column 0 to 7 gives phase 1 to 8. Each column returns to
                // the top row of the timer section, and its first row is the phase number, which
                // lines up with "   Timer:".
                for (; column <= 7; column++)
                {
                    reportWriter.FReportImage.ToSectionTopRow();
                    phase = column + 1;
                    if (column < 8)
                    {
                        reportWriter.FReportImage.StartColumn();
                        reportWriter.FReportImage.AddRowInteger(phase);
                        // A non-zero TimerPhaseAssign at group index 0 means the phase has an
                        // assignment and gets phase-level values. A zero means each included row
                        // is skipped with SkipRows, which leaves the cells untouched instead of
                        // writing blank strings.
                        if (((HCM_SignalBase)signal.mHCM7th).TimerPhaseAssign[1, phase, 0] != 0)
                        {
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.AssignedPhase))
                            {
                                reportWriter.FReportImage.AddRowInteger(((HCM_SignalBase)signal.mHCM7th).TimerPhaseAssign[1, phase, 0]);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.NEMACaseNumber))
                            {
                                // NEMA case number printed with one decimal, as caseNo is passed
                                // to AddRowFloat.
                                reportWriter.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM7th).caseNo[1, phase], 1);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.PhaseDuration))
                            {
                                reportWriter.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM7th).TimerDuration[1, phase], 1);
                            }
                            // When
                            // SynConstants.DoHCM7thIsCurrentPhaseInterGreenEqualToSumOfRedAndYellowTimes
                            // returns true, the change period and max green are plain numbers.
                            // Otherwise they are printed as text with a "* " prefix and one
                            // decimal, so 4.5 appears as "* 4.5". The summary note about clearance
                            // times begins with the same "* " marker.
                            if (SynConstants.DoHCM7thIsCurrentPhaseInterGreenEqualToSumOfRedAndYellowTimes(phase, signal.mHCM7th))
                            {
                                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.ChangePeriod))
                                {
                                    reportWriter.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM7th).TimerIntergreen[1, phase], 1);
                                }
                                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.HCM7thMaximumGreen))
                                {
                                    reportWriter.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM7th).TimerMaxGreen[1, phase], 1);
                                }
                            }
                            else
                            {
                                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.ChangePeriod))
                                {
                                    reportWriter.FReportImage.AddRowString("* " + ((HCM_SignalBase)signal.mHCM7th).TimerIntergreen[1, phase].ToString("F1"));
                                }
                                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.HCM7thMaximumGreen))
                                {
                                    reportWriter.FReportImage.AddRowString("* " + ((HCM_SignalBase)signal.mHCM7th).TimerMaxGreen[1, phase].ToString("F1"));
                                }
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.HCM7thMaximumHeadway))
                            {
                                reportWriter.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM7th).TimerMaxAllowHdwy[1, phase], 1);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.HCM7thMaximumQClearTime))
                            {
                                // Phase-level maximum queue clear time uses group index 0 of
                                // TimerQueClearTime.
                                reportWriter.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM7th).TimerQueClearTime[1, phase, 0], 1);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.HCM7thGreenExtensionTime))
                            {
                                reportWriter.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM7th).TimerGreenExtension[1, phase], 1);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.HCM7thProbabilityPhaseCall))
                            {
                                reportWriter.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM7th).TimerProbOfPhaseCall[1, phase], 2);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.HCM7thProbabilityMaxOut))
                            {
                                reportWriter.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM7th).TimerProbMaxOut[1, phase], 2);
                            }
                        }
                        else
                        {
                            // Unassigned phase: one SkipRows per included phase-level row,
                            // mirroring the label tests above so the sub-groups below start on the
                            // right row.
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.AssignedPhase))
                            {
                                reportWriter.FReportImage.SkipRows(1);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.NEMACaseNumber))
                            {
                                reportWriter.FReportImage.SkipRows(1);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.PhaseDuration))
                            {
                                reportWriter.FReportImage.SkipRows(1);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.ChangePeriod))
                            {
                                reportWriter.FReportImage.SkipRows(1);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.HCM7thMaximumGreen))
                            {
                                reportWriter.FReportImage.SkipRows(1);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.HCM7thMaximumHeadway))
                            {
                                reportWriter.FReportImage.SkipRows(1);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.HCM7thMaximumQClearTime))
                            {
                                reportWriter.FReportImage.SkipRows(1);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.HCM7thGreenExtensionTime))
                            {
                                reportWriter.FReportImage.SkipRows(1);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.HCM7thProbabilityPhaseCall))
                            {
                                reportWriter.FReportImage.SkipRows(1);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.HCM7thProbabilityMaxOut))
                            {
                                reportWriter.FReportImage.SkipRows(1);
                            }
                        }
                        // Movement sub-groups for this phase. SkipRows(1) steps over the boxed
                        // header row, then values are written when the group's assignment is
                        // non-zero, and the same included rows are skipped otherwise.
                        groupIndex = 1;
                        for (; groupIndex <= 3; groupIndex++)
                        {
                            reportWriter.FReportImage.SkipRows(1);
                            if (((HCM_SignalBase)signal.mHCM7th).TimerPhaseAssign[1, phase, groupIndex] != 0)
                            {
                                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByMovementIndex[groupIndex - 1]].Contains(ReportRowType.AssignedMovement))
                                {
                                    reportWriter.FReportImage.AddRowInteger(((HCM_SignalBase)signal.mHCM7th).TimerPhaseAssign[1, phase, groupIndex]);
                                }
                                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByMovementIndex[groupIndex - 1]].Contains(ReportRowType.HCM7thMovementSaturationFlow))
                                {
                                    reportWriter.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM7th).TimerMvmtSatFlow[1, phase, groupIndex], 0);
                                }
                            }
                            else
                            {
                                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByMovementIndex[groupIndex - 1]].Contains(ReportRowType.AssignedMovement))
                                {
                                    reportWriter.FReportImage.SkipRows(1);
                                }
                                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByMovementIndex[groupIndex - 1]].Contains(ReportRowType.HCM7thMovementSaturationFlow))
                                {
                                    reportWriter.FReportImage.SkipRows(1);
                                }
                            }
                        }
                        // Lane-group sub-groups for this phase, with the header row skipped first.
                        // Unlike the movement sub-groups, the values here are written without an
                        // assignment test, so an unassigned group prints whatever the Timer arrays
                        // hold.
                        groupIndex = 1;
                        for (; groupIndex <= 3; groupIndex++)
                        {
                            reportWriter.FReportImage.SkipRows(1);
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][0]].Contains(ReportRowType.AssignedMovement))
                            {
                                // Prints TimerPhaseAssign at this group index even when it is
                                // zero.
                                reportWriter.FReportImage.AddRowInteger(((HCM_SignalBase)signal.mHCM7th).TimerPhaseAssign[1, phase, groupIndex]);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][0]].Contains(ReportRowType.HCM7thLaneAssignment))
                            {
                                reportWriter.FReportImage.AddRowString(((HCM_SignalBase)signal.mHCM7th).TimerGroupAssignedLanes[1, phase, groupIndex]);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][0]].Contains(ReportRowType.HCM7thLanesInGroup))
                            {
                                reportWriter.FReportImage.AddRowInteger(((HCM_SignalBase)signal.mHCM7th).TimerGroupLanes[1, phase, groupIndex]);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][0]].Contains(ReportRowType.HCM7thGroupVolume))
                            {
                                reportWriter.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM7th).TimerGroupVolume[1, phase, groupIndex], 0);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][0]].Contains(ReportRowType.HCM7thGroupSaturationFlow))
                            {
                                reportWriter.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM7th).TimerGroupSatFlow[1, phase, groupIndex], 0);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][0]].Contains(ReportRowType.HCM7thQServeTime))
                            {
                                reportWriter.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM7th).TimerQueServeTime[1, phase, groupIndex], 1);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][0]].Contains(ReportRowType.HCM7thCycleQClearTime))
                            {
                                reportWriter.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM7th).TimerQueClearTime[1, phase, groupIndex], 1);
                            }
                            // Left lane group only: the permitted left-turn values are keyed by
                            // phase alone (two-index arrays), not by group index.
                            if (groupIndex == 1)
                            {
                                reportWriter.FReportImage.AddCurRowFormat(TLineFormat.regular);
                                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][1]].Contains(ReportRowType.HCM7thPermissivePhaseSaturationFlow))
                                {
                                    reportWriter.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM7th).TimerPermSatFlow[1, phase], 0);
                                }
                                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][1]].Contains(ReportRowType.HCM7thGdiffSatFlow))
                                {
                                    reportWriter.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM7th).TimerGdiffSatFlow[1, phase], 0);
                                }
                                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][1]].Contains(ReportRowType.HCM7thPermissivePhaseEffectiveGreen))
                                {
                                    reportWriter.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM7th).TimerPermEffGreen[1, phase], 1);
                                }
                                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][1]].Contains(ReportRowType.HCM7thPermissivePhaseServeTime))
                                {
                                    reportWriter.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM7th).TimerPermServeTime[1, phase], 1);
                                }
                                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][1]].Contains(ReportRowType.HCM7thPermissivePhaseQServeTime))
                                {
                                    reportWriter.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM7th).TimerPermQueServeTime[1, phase], 1);
                                }
                                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][1]].Contains(ReportRowType.HCM7thGTimeToFirstBlock))
                                {
                                    reportWriter.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM7th).TimerTimeToFirstBlk[1, phase], 1);
                                }
                                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][1]].Contains(ReportRowType.HCM7thGQueServeTimeBeforeBlock))
                                {
                                    reportWriter.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM7th).TimerQueServeTimeBeforeBlk[1, phase], 1);
                                }
                                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][1]].Contains(ReportRowType.HCM7thGPortionLeftsInsideLane))
                                {
                                    reportWriter.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM7th).TimerPortionLeftsInsideLane[1, phase], 2);
                                }
                                reportWriter.FReportImage.AddCurRowFormat(TLineFormat.regular);
                            }
                            else if (groupIndex == 3)
                            {
                                reportWriter.FReportImage.AddCurRowFormat(TLineFormat.regular);
                                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][1]].Contains(ReportRowType.HCM7thPermissiveProtectedSaturationFlow))
                                {
                                    reportWriter.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM7th).TimerProtRTSatFlow[1, phase], 1);
                                }
                                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][1]].Contains(ReportRowType.HCM7thPermissiveProtectedEffectiveGreen))
                                {
                                    reportWriter.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM7th).TimerProtRTEffGreen[1, phase], 1);
                                }
                                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][1]].Contains(ReportRowType.RowHCM7thGPortionRightsOutsideLane))
                                {
                                    reportWriter.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM7th).TimerPortionRightsOutsideLane[1, phase], 2);
                                }
                                reportWriter.FReportImage.AddCurRowFormat(TLineFormat.regular);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][2]].Contains(ReportRowType.HCM7thLaneGroupCapacity))
                            {
                                reportWriter.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM7th).TimerGroupCapacity[1, phase, groupIndex], 0);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][2]].Contains(ReportRowType.HCM7thVolumeToCapcity))
                            {
                                // The V/C ratio comes from the TimerVolumeToCapacity method rather
                                // than a stored array, and is printed with two decimals.
                                reportWriter.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM7th).TimerVolumeToCapacity(phase, groupIndex), 2);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][2]].Contains(ReportRowType.HCM7thAvailableCapacity))
                            {
                                reportWriter.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM7th).TimerGroupAvailCapacity[1, phase, groupIndex], 0);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][2]].Contains(ReportRowType.HCM7thUpstreamFilter))
                            {
                                reportWriter.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM7th).TimerGroupFilterFactor[1, phase, groupIndex], 2);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][2]].Contains(ReportRowType.HCM7thUniformControlDelay))
                            {
                                reportWriter.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM7th).TimerGroupUniformDelay[1, phase, groupIndex], 1);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][2]].Contains(ReportRowType.HCM7thIncrementalDelay))
                            {
                                reportWriter.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM7th).TimerGroupIncDelay[1, phase, groupIndex], 1);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][2]].Contains(ReportRowType.HCM7thInitialQueDelay))
                            {
                                reportWriter.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM7th).TimerGroupD3Delay[1, phase, groupIndex], 1);
                            }
                            // Control delay from TimerControlDelay for this phase and group. It is
                            // fetched whether or not its row is shown.
                            controlDelay = ((HCM_SignalBase)signal.mHCM7th).TimerControlDelay(phase, groupIndex);
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][2]].Contains(ReportRowType.HCM7thGroupControlDelay))
                            {
                                reportWriter.FReportImage.AddRowFloat(controlDelay, 1);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][2]].Contains(ReportRowType.HCM7thUniformQueue))
                            {
                                reportWriter.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM7th).TimerGroupUniformQueue[1, phase, groupIndex], 1);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][2]].Contains(ReportRowType.HCM7thIncrementalQueue))
                            {
                                reportWriter.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM7th).TimerGroupIncQueue[1, phase, groupIndex], 1);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][2]].Contains(ReportRowType.HCM7thGroupQ3Queue))
                            {
                                reportWriter.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM7th).TimerGroupQ3Queue[1, phase, groupIndex], 1);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][2]].Contains(ReportRowType.HCM7thGroupQueueFactor))
                            {
                                reportWriter.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM7th).TimerGroupQueFactor[1, phase, groupIndex], 2);
                            }
                            // Back of queue is derived here as (Q1 + Q2) * f_B + Q3 from the Timer
                            // arrays. With Q1 = 3.0, Q2 = 1.0, f_B = 1.5 and Q3 = 0.5 it gives
                            // 6.5, printed with one decimal. The value is not stored anywhere.
                            backOfQueue = (((HCM_SignalBase)signal.mHCM7th).TimerGroupUniformQueue[1, phase, groupIndex] + ((HCM_SignalBase)signal.mHCM7th).TimerGroupIncQueue[1, phase, groupIndex]) * ((HCM_SignalBase)signal.mHCM7th).TimerGroupQueFactor[1, phase, groupIndex] + ((HCM_SignalBase)signal.mHCM7th).TimerGroupQ3Queue[1, phase, groupIndex];
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][2]].Contains(ReportRowType.HCM7thUpperBoundOfQueue))
                            {
                                reportWriter.FReportImage.AddRowFloat(backOfQueue, 1);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][2]].Contains(ReportRowType.HCM7thGroupStorageRatio))
                            {
                                reportWriter.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM7th).TimerGroupStorageRatio[1, phase, groupIndex], 2);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][2]].Contains(ReportRowType.HCM7thInitialQueue))
                            {
                                reportWriter.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM7th).TimerGroupInitialQue[1, phase, groupIndex], 1);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][2]].Contains(ReportRowType.HCM7thResidualQueue))
                            {
                                reportWriter.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM7th).TimerGroupFinalQue[1, phase, groupIndex], 1);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][2]].Contains(ReportRowType.HCM7thSaturateDelay))
                            {
                                reportWriter.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM7th).TimerGroupSaturatedDelay[1, phase, groupIndex], 1);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][2]].Contains(ReportRowType.HCM7thSaturateQueue))
                            {
                                reportWriter.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM7th).TimerGroupSaturatedQueue[1, phase, groupIndex], 1);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][2]].Contains(ReportRowType.HCM7thSaturateCapacity))
                            {
                                reportWriter.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM7th).TimerGroupSaturatedCapacity[1, phase, groupIndex], 0);
                            }
                            if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRowsByGroup[HCM7thRowGroupByLaneGroupIndex[groupIndex - 1][2]].Contains(ReportRowType.HCM7thInitialQueueClearTime))
                            {
                                reportWriter.FReportImage.AddRowFloat(((HCM_SignalBase)signal.mHCM7th).TimerGroupQueClearTime[1, phase, groupIndex], 1);
                            }
                        }
                    }
                }
                // The summary starts below the timer section with a boxed "Intersection Summary"
                // header.
                reportWriter.FReportImage.ToSectionBottomRow();
                reportWriter.FReportImage.AddCurRowFormat(TLineFormat.boxed);
                reportWriter.FReportImage.AddRowString("Intersection Summary");
                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.HCM7thIntersectionControlDelay))
                {
                    reportWriter.FReportImage.AddRowString(string.Concat(new string[]
                    {
                        "HCM 7th Control Delay, s/veh",
                        "\t\t\t",
                        '\u0006'.ToString(),
                        ((HCM_SignalBase)signal.mHCM7th).NodeDelay().ToString("F1")
                    }));
                }
                // The LOS row grades the same NodeDelay value with LOSByDelay, so delay and LOS
                // always come from one number.
                if (reportWriter.FReportInfo.IncludedReports[ReportType.Capacity][SubReportType.HCM7thSignalizedIntersectionCapacityAnalysis].ReportRows.Contains(ReportRowType.IntersectionControlDelayLOS))
                {
                    reportWriter.FReportImage.AddRowString(string.Concat(new string[]
                    {
                        "HCM 7th LOS",
                        "\t\t\t",
                        '\u0006'.ToString(),
                        ((HCM_SignalBase)signal.mHCM7th).LOSByDelay(((HCM_SignalBase)signal.mHCM7th).NodeDelay())
                    }));
                }
                // Collects comma-separated movement strings for the unsignalized right-channel
                // movements, one list for those whose delay is included and one for those
                // excluded. Two included movements give "A, B", with the separator added only when
                // the list already has text.
                string excludedUnsigDelayMovements = string.Empty;
                string includedUnsigDelayMovements = string.Empty;
                int approachIndex = 1;
                // Scans approach slots 1 to 9 of mApproachs and skips null entries. Only the
                // rightmost lane group of each approach is considered.
                for (; approachIndex <= 9; approachIndex++)
                {
                    if (node.mApproachs[approachIndex] != null)
                    {
                        laneGroup = (SynLaneGroup)node.mApproachs[approachIndex].lngrps[(int)node.mApproachs[approachIndex].FindRightestDirection()];
                        // A movement is listed only when its rightmost lane group is a right
                        // channel whose channel type is not RT_CHANNELIZED_SIGNAL. The scenario's
                        // choose-to-include flag then picks which list it joins.
                        if (node.mApproachs[approachIndex].LaneGroupIsRightChannel(node.mApproachs[approachIndex].FindRightestDirection()) && node.mApproachs[approachIndex].mRightChannelType != GrapHelpUnitUnit.RT_CHANNELIZED_SIGNAL)
                        {
                            if (laneGroup.laneGroupScenario.mHCM7thUnsigDelayChooseToInclude)
                            {
                                if (includedUnsigDelayMovements != string.Empty)
                                {
                                    includedUnsigDelayMovements += ", ";
                                }
                                includedUnsigDelayMovements += GrapHelpUnitUnit.MovementStr(node.mApproachs[approachIndex].mApproachId, laneGroup.mLaneGroupDirection);
                            }
                            else
                            {
                                if (excludedUnsigDelayMovements != string.Empty)
                                {
                                    excludedUnsigDelayMovements += ", ";
                                }
                                excludedUnsigDelayMovements += GrapHelpUnitUnit.MovementStr(node.mApproachs[approachIndex].mApproachId, laneGroup.mLaneGroupDirection);
                            }
                        }
                    }
                }
                // The Notes block appears when DoAreAnyNotesApplicableToSignalHCM7thReport says so
                // or when either movement list has entries. Inside it, each note line is added
                // only if its own flag is set.
                if (reportWriter.DoAreAnyNotesApplicableToSignalHCM7thReport(signal) || includedUnsigDelayMovements != string.Empty || excludedUnsigDelayMovements != string.Empty)
                {
                    reportWriter.FReportImage.AddCurRowFormat(TLineFormat.boxed);
                    reportWriter.FReportImage.AddRowString("Notes");
                    if (node.nodeScenario.mHCM7th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen)
                    {
                        reportWriter.FReportImage.AddRowString("User approved pedestrian interval to be less than phase max green.");
                    }
                    if (node.nodeScenario.mHCM7thTurningMovementVolumeAdjustmentsApprovedByUser)
                    {
                        reportWriter.FReportImage.AddRowString("User approved volume balancing among the lanes for turning movement.");
                    }
                    if (node.nodeScenario.mHCM7thPermittedProtectedFromSharedLaneConvertedToProtected)
                    {
                        reportWriter.FReportImage.AddRowString("User approved coversion from 'Pt-Pm' to 'Perm' turn type from shared lane.");
                    }
                    // The U-turn note needs both an existing U-turn on the signal and the node's
                    // user approval flag.
                    if (HCMSignalizedCommon.VerifyIfUTurnExists(signal) && node.nodeScenario.mHCM7thUserApprovedIgnoreUTurns)
                    {
                        reportWriter.FReportImage.AddRowString("User approved ignoring U-Turning movement.");
                    }
                    // The clearance-time note depends on DoHCM7thIsClearanceTimesChanged and
                    // starts with the same "* " marker used for the change-period and max-green
                    // values.
                    if (SynConstants.DoHCM7thIsClearanceTimesChanged(signal.mHCM7th))
                    {
                        reportWriter.FReportImage.AddRowString("* HCM 7th Edition computational engine requires equal clearance times for the phases crossing the barrier.");
                    }
                    if (node.nodeScenario.mHCM7thUserApprovedOverlapModification)
                    {
                        reportWriter.FReportImage.AddRowString("User approved changes to right turn type.");
                    }
                    approachIndex = 1;
                    // One shared L-R note line is added per flagged approach, so the same sentence
                    // can appear several times when several approaches are flagged.
                    for (; approachIndex <= 9; approachIndex++)
                    {
                        if (node.mApproachs[approachIndex] != null && node.mApproachs[approachIndex].approachScenario.mHCM7thFlagUserApprovedThruOnSharedLR)
                        {
                            reportWriter.FReportImage.AddRowString("Shared L-R not supported by HCM Engine. Results calculated based on Northwind's interpretation of HCM 7th to continue analysis.");
                        }
                    }
                    // The included and excluded lists each produce one note line, with the
                    // movement strings between square brackets.
                    if (includedUnsigDelayMovements != string.Empty)
                    {
                        reportWriter.FReportImage.AddRowString("Unsignalized Delay for [" + includedUnsigDelayMovements + "] is included in calculations of the approach delay and intersection delay.");
                    }
                    if (excludedUnsigDelayMovements != string.Empty)
                    {
                        reportWriter.FReportImage.AddRowString("Unsignalized Delay for [" + excludedUnsigDelayMovements + "] is excluded from calculations of the approach delay and intersection delay.");
                    }
                }
                // Resets the print context tab stops and turns column pictures back on. The
                // signal, its time plan and whether the display mode is rdTable are handed to the
                // image before the single Render call draws all sections.
                reportWriter.FPrintContext.StdTabs(false);
                reportWriter.FReportImage.bDoColumnPic = true;
                reportWriter.FReportImage.SetReportImageNode(signal, (SynTimePlan)signal.GetTimePlan(), reportWriter.FReportInfo.Display == eReportDisplay.rdTable);
                reportWriter.FReportImage.Render(reportWriter.FPrintContext, reportWriter.FReportInfo);
            }
        }
    }
}
