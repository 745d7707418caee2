/*
 * Builds the "HCM 7th AWSC" report for one intersection. It stops with an empty report image
 * unless the node is a CoreUnsig that HCM7th_AWSCSupport reports as all-way stop. Otherwise it
 * fills a pointer-held input struct, copies the network's analysis period into it and runs
 * HCM_AllWayStopControl. A result of 2 renders only the error message. Any other result builds two
 * sections in FReportImage: one column per report column set up by DoReportSetupColumns, then one
 * column per lane of every computed approach. Each section's first-column labels must match, row
 * for row, the values added per column, and a result of 3 appends the error message as notes
 * before the single Render call.
 */
using SynchroStudio.Synchro.Interfaces;
using SynchroStudio.Synchro.Views.HCM7TH;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.HCM;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioCore.Synchro.DataModels.TIA;
using SynchroStudioCore.Synchro.Models.HCM.DllSupportClasses;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Pointers;
using System;
namespace SynchroStudio.Synchro
{
    public partial class SynTReportWriter : ISynReportWriter, IDisposable
    {
        /// <summary>
        /// AWSC Results
        /// </summary>
        private void DoAWSCResults(SynchroStudioCore.Models.V12.Core.CoreNode oCNode, CoreIntersection node)
        {
            new HCM7thAWSCNodeForm();
            int col = 0;
            int appId = 0;
            DirectionEnum dir = new DirectionEnum();
            DirectionEnum oldDir = new DirectionEnum();
            DirectionEnum leftShareLngrpDir = new DirectionEnum();
            DirectionEnum rightShareLngrpDir = new DirectionEnum();
            SynLaneGroup lngrp;
            string currentApproachName = string.Empty;
            string currentApproachLabel = string.Empty;
            string currentMvtInApp = string.Empty;
            string movement = string.Empty;
            int finalLoopCounts = 0;
            int appLoopCounts = 0;
            int totalLaneCounts = 0;
            int mvtLoopCounts = 0;
            int lineLoopCounts = 0;
            int by_V_Itr = 0;
            double valueToBeRounded = 0;
            double controlDelayLane = 0;
            double vcRatio = 0;
            // Ptr starts null and is assigned through the ref argument of
            // InitializeIntersectionData, so that call must run before any Ptr.Value access below.
            HCM7th_InStructPtrAWSC Ptr = null;
            HCM7th_AWSCSupport Support = new HCM7th_AWSCSupport();

            // Clearing comes before the type checks, so an early return leaves an empty image and
            // Render is never called.
            FReportImage.clear();
            // Only unsignalized nodes are reported here; every other node type returns without
            // output.
            if (!(node is CoreUnsig))
            {
                return;
            }
            
            // An unsignalized node that is not all-way stop also returns without output.
            if (!HCM7th_AWSCSupport.IsCurrentIntersectionAllWayStop(node))
            {
                return;
            }

            #region ReportHearder
			/*fill out form body*/
			FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));

			// Copies the intersection's geometry and volumes into the struct behind Ptr, which is
			// the only input HCM_AllWayStopControl reads.
			Support.InitializeIntersectionData(node, ref Ptr);

            // The network cast is kept because its scenario is read again in the column loop for
            // the peak-hour-factor limit.
            var network = (CoreNetwork)FReportWriterNet;
            // The analysis period is set after initialization and before the computation, so the
            // computation uses the scenario's current minutes.
            Ptr.Value.IntersectionInformation.lenghtOfAnalysisPeriod = (double)network.networkScenario.mAnalysisPeriodMins;

            // The struct is passed by ref, so the delays, LOS values, lane results and
            // errorMessage read below come from this call's changes to Ptr.Value.
            var result = HCM7thAWSCSupportUnit.HCM_AllWayStopControl(ref Ptr.Value);

            // Result 2 replaces the whole report with the error text; no column headers or result
            // sections are built.
            if (result == 2)
            {
                FReportImage.title = string.Empty;
                FPrintContext.SetTitle("HCM 7th AWSC");
                FReportImage.NoColumnHeader();
                // errorMessage is held as an sbyte array and converted to a string before it is
                // shown.
                FReportImage.AddRowString(DelphiFunctions.SbyteArrayToString(Ptr.Value.errorMessage));
                FReportImage.Render(FPrintContext, FReportInfo);
                return;
            }

            //Start of HCM 7th AWSC report
            FReportImage.title = string.Empty;
            FPrintContext.SetTitle("HCM 7th AWSC");

            //Report area for Control Delay and LOS
            FReportImage.AddRowString("Intersection");
            // These first-column labels fix the row order of the upper section; each column below
            // must add exactly one cell per label, so adding a label needs a matching AddRow in
            // the column loop.
            FReportImage.AddRowString("Intersection Delay, s/veh");
            FReportImage.AddRowString("Intersection LOS");
            FReportImage.AddRowString(string.Empty);

            // The line format applies to the current row, drawing a rule above the Movement block.
            FReportImage.AddCurRowFormat(TLineFormat.lfLine);
            FReportImage.AddRowString("Movement");
            // Saves UsedRows() right after the Movement label, the position where the Lane
            // Configurations row goes, as the image's laneConfigRow.
            FReportImage.laneConfigRow = FReportImage.UsedRows();

			FReportImage.AddRowString("Lane Configurations");
            FReportImage.AddRowString("Traffic Vol, veh/h");
            FReportImage.AddRowString("Future Vol, veh/h");
            FReportImage.AddRowString("Peak Hour Factor");
            FReportImage.AddRowString("Heavy Vehicles, %");

            FReportImage.AddRowString("Mvmt Flow");
            FReportImage.AddRowString("Number of Lanes");

            FReportImage.AddCurRowFormat(TLineFormat.lfLine);
            // The nine rows from Approach to HCM LOS take approach-level values, which are written
            // only in the column of an approach's first movement.
            FReportImage.AddRowString("Approach");

            FReportImage.AddRowString("Opposing Approach");
            FReportImage.AddRowString("Opposing Lanes");
            FReportImage.AddRowString("Conflicting Approach Left");
            FReportImage.AddRowString("Conflicting Lanes Left");
            FReportImage.AddRowString("Conflicting Approach Right");
            FReportImage.AddRowString("Conflicting Lanes Right");
            FReportImage.AddRowString("HCM Control Delay, s/veh");
            FReportImage.AddRowString("HCM LOS");

            // Closing the section and the first column here lets the per-column loop restart each
            // column at the section's first row.
            FReportImage.SetSectionBottom();
            FReportImage.FinishFirstColumn();

            // Builds the report columns for the AWSC detail report with an empty option set; this
            // fills mReportColumnAppId and mReportColumnDir, which the loop reads per column.
            this.DoReportSetupColumns(SynchroStudioCore.Common.SupportClasses.TReportType.rptHCM7thAWSCDetail, (new SetOf<SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum>()), node);
            col = this.FReportImage.mReportImageColNum - 1;
            // The inclusive bound runs col_itr from 0 to mReportImageColNum - 1, which covers each
            // column exactly once.
            for (int col_itr = 0, delphiLoopEnd = col; col_itr <= delphiLoopEnd; col_itr++)
            {
                string[] approachLabel = new string[9];

                FReportImage.StartColumn();
                // Each column restarts at the first row, so its cells sit beside the labels in the
                // same order they were added.
                FReportImage.SetCurFirstRow();
                appId = FReportImage.mReportColumnAppId[col_itr];
                dir = FReportImage.mReportColumnDir[col_itr];
                oldDir = FReportImage.mReportColumnDir[col_itr];

                // Blank cell for the Intersection heading row.
                FReportImage.AddRowString(string.Empty);
                //add intersection delay and LOS when appropriate
                var flag = false;
                // Intersection delay and LOS are shown only once, in the first column; the other
                // columns get blanks so the rows stay aligned.
                if (col_itr == 0)
                {
                    FReportImage.AddRowString(Convert.ToString(Ptr.Value.IntersectionInformation.controlDelay_intersection));
                    FReportImage.AddRowString(Convert.ToString(Ptr.Value.IntersectionInformation.levelOfService_intersection));
                }
                else
                {
                    FReportImage.AddRowString(string.Empty);
                    FReportImage.AddRowString(string.Empty);
                }
                // Blank cell matching the empty spacer row under Intersection LOS.
                FReportImage.AddRowString(string.Empty);
                // GetLG can return null for an app/direction pair; such a column keeps only the
                // four rows above and gets no cells from Movement onward.
                lngrp = (SynLaneGroup)node.GetLG(appId, oldDir);
                if (lngrp != null)
                {
                    FReportImage.AddRowString(GrapHelpUnitUnit.MovementStr(appId, oldDir));
                    var appFromLngrp = lngrp.SLaneGroupSApproach();

                    var lbl = GrapHelpUnitUnit.dStr(lngrp.mLaneGroupLanesNumber);

                    // GetShareDirections fills the left and right share directions through ref;
                    // default(DirectionEnum) means that side has no share partner.
                    appFromLngrp.GetShareDirections(oldDir, ref leftShareLngrpDir, ref rightShareLngrpDir);
                    
                    // A right-side partner whose lane group is marked shared by settings gets "<"
                    // in front of the lane count; a left-side partner adds ">" after it, so a lane
                    // group shared both ways reads "<" + count + ">".
                    if (rightShareLngrpDir != default(DirectionEnum) && appFromLngrp.lngrps[(int)rightShareLngrpDir].mIsSharedBySettings)
                    {
                        lbl = "<" + lbl;
                    }
                    if (leftShareLngrpDir != default(DirectionEnum) && appFromLngrp.lngrps[(int)leftShareLngrpDir].mIsSharedBySettings)
                    {
                        lbl = lbl + ">";
                    }

                    FReportImage.AddRowString(lbl);

                    FReportImage.AddRowInteger((lngrp).laneGroupScenario.mLaneGroupVolume, 0);
                    FReportImage.AddRowInteger(SynTIAIntegrationDMUnit.GetFutureVolume(lngrp), 0);
                    by_V_Itr = 0;
                    // When the analysis period reaches ANALYSIS_TIME_PHF_LIMIT, the PHF row shows
                    // the fixed maximum and Mvmt Flow uses the future volume unchanged. Below the
                    // limit it shows the lane group's own PHF and uses the future adjusted flow
                    // rate.
                    if (network.networkScenario.mAnalysisPeriodMins >= SynConstants.ANALYSIS_TIME_PHF_LIMIT)
                    {
                        FReportImage.AddRowInteger(SynConstants.PEAK_HOUR_FACTOR_MAX_INT, 0);
                        by_V_Itr = SynTIAIntegrationDMUnit.GetFutureVolume(lngrp);
                    }
                    else
                    {
                        FReportImage.AddRowInteger(lngrp.GetPeakHourFactor(), 2);
                        
                        by_V_Itr = SynTIAIntegrationDMUnit.GetFutureAdjustedFlowRate(lngrp);
                    }

                    FReportImage.AddRowInteger(lngrp.laneGroupScenario.mHeavyVehicles, 0);
                    // by_V_Itr is the Mvmt Flow cell value, picked by the period check above.
                    FReportImage.AddRowInteger(by_V_Itr, 0);
                    FReportImage.AddRowInteger(lngrp.mLaneGroupLanesNumber, 0);

                    // appId and dir are 1-based here, hence the -1 when indexing the label tables;
                    // label 2 joins the approach and direction labels to match movement record
                    // names.
                    approachLabel[0] = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[appId - 1];
                    approachLabel[1] = GrapHelpUnitUnit.SIM_DIRECTION_STRINGS[(byte)dir - 1];
                    approachLabel[2] = approachLabel[0] + approachLabel[1];


                    // Walks the computed approaches and matches by record name against the
                    // approach label from the lane-group side, so the two name sets must agree for
                    // results to appear.
                    finalLoopCounts = Ptr.Value.IntersectionInformation.numberOfApproaches;  //number of approaches, not lanes
                    for (appLoopCounts = 0; appLoopCounts <= finalLoopCounts - 1; appLoopCounts++)
                    {
                        currentApproachLabel = DelphiFunctions.SbyteArrayToString(Ptr.Value.IntersectionInformation.approachesAtIntersection[appLoopCounts].recordName);

                        if (approachLabel[0] == currentApproachLabel)
                        {
                            totalLaneCounts = Ptr.Value.IntersectionInformation.approachesAtIntersection[appLoopCounts].numberOfLanes; // number of lanes of each approach
                            // Scans that approach's movement records for the one whose name equals
                            // the approach-plus-direction label.
                            for (mvtLoopCounts = 0; mvtLoopCounts <= totalLaneCounts - 1; mvtLoopCounts++) // resume search, checking current movement at what lane
                            {
                                currentMvtInApp = DelphiFunctions.SbyteArrayToString(Ptr.Value.IntersectionInformation.approachesAtIntersection[appLoopCounts].movementsAtIntersection[mvtLoopCounts].recordName);
                                if (currentMvtInApp == approachLabel[2])
                                {
                                    // Only a match at movement index 0 writes the nine approach
                                    // rows, so each approach's results appear once, in the column
                                    // of its first movement.
                                    if (mvtLoopCounts == 0) // approach label and movement info on the first laneUse at the approach is eligible to display
                                    {
                                        FReportImage.AddRowString(approachLabel[0]);
                                        FReportImage.AddRowString(DelphiFunctions.SbyteArrayToString(Ptr.Value.IntersectionInformation.approachesAtIntersection[appLoopCounts].ApproachRecordName_Opposing));
                                        FReportImage.AddRowString(Convert.ToString(Ptr.Value.IntersectionInformation.approachesAtIntersection[appLoopCounts].numberOfLanes_Opposing));
                                        FReportImage.AddRowString(DelphiFunctions.SbyteArrayToString(Ptr.Value.IntersectionInformation.approachesAtIntersection[appLoopCounts].ApproachRecordName_conflictingLeft));
                                        FReportImage.AddRowString(Convert.ToString(Ptr.Value.IntersectionInformation.approachesAtIntersection[appLoopCounts].numberOfLanes_ConflictingLeft));
                                        FReportImage.AddRowString(DelphiFunctions.SbyteArrayToString(Ptr.Value.IntersectionInformation.approachesAtIntersection[appLoopCounts].ApproachRecordName_conflictingRight));
                                        FReportImage.AddRowString(Convert.ToString(Ptr.Value.IntersectionInformation.approachesAtIntersection[appLoopCounts].numberOfLanes_ConflictingRight));

                                        // Approach delay goes through CheckForNegControlDelay with
                                        // one decimal.
                                        FReportImage.AddRowString(AWSCCommon.CheckForNegControlDelay(Ptr.Value.IntersectionInformation.approachesAtIntersection[appLoopCounts].controlDelay_approach, 1));

                                        // A negative approach delay shows "-" for LOS instead of
                                        // the computed level.
                                        if (Ptr.Value.IntersectionInformation.approachesAtIntersection[appLoopCounts].controlDelay_approach < 0)
                                        {
                                            FReportImage.AddRowString("-");
                                        }
                                        else
                                        {
                                            FReportImage.AddRowString(Ptr.Value.IntersectionInformation.approachesAtIntersection[appLoopCounts].levelOfService_approach.ToString());
                                        }

                                        // flag records that this column got its approach rows,
                                        // real or blank, so the fallback below does not add them
                                        // again.
                                        flag = true;

                                    }
                                    else // additional lanes added for same movement should be skipped for formula
                                    {
                                        // Later movements of the same approach get blank cells in
                                        // place of the approach rows.
                                        FReportImage.AddRowString(string.Empty);
                                        FReportImage.AddRowString(string.Empty);
                                        FReportImage.AddRowString(string.Empty);
                                        FReportImage.AddRowString(string.Empty);
                                        FReportImage.AddRowString(string.Empty);
                                        FReportImage.AddRowString(string.Empty);
                                        FReportImage.AddRowString(string.Empty);
                                        FReportImage.AddRowString(string.Empty);
                                        FReportImage.AddRowString(string.Empty);
                                        FReportImage.AddRowString(" ");
                                        flag = true;
                                    }
                                }
                            }
                        }
                    }
                    // No approach or movement matched this column, so blanks are added to keep the
                    // section's rows filled.
                    if (!flag)
                    {
                        FReportImage.AddRowString(string.Empty);
                        FReportImage.AddRowString(string.Empty);
                        FReportImage.AddRowString(string.Empty);
                        FReportImage.AddRowString(string.Empty);
                        FReportImage.AddRowString(string.Empty);
                        FReportImage.AddRowString(string.Empty);
                        FReportImage.AddRowString(string.Empty);
                        FReportImage.AddRowString(string.Empty);
                        FReportImage.AddRowString(string.Empty);
                        FReportImage.AddRowString(" ");
                    }
                }
                
            }
            #region ReportHearderEnd
            // Moves below every row used so far so the lane section starts under the tallest
            // column.
            FReportImage.SetCurAfterLastRow();
            FReportImage.StartNewSection();

            FReportImage.AddCurRowFormat(TLineFormat.lfLine);
            // Twenty labels fix the lane section's row order; each lane column below adds exactly
            // twenty cells in this order.
            FReportImage.AddRowString("Lane");
            FReportImage.AddRowString("Vol Left, %");
            FReportImage.AddRowString("Vol Thru, %");
            FReportImage.AddRowString("Vol Right, %");
            FReportImage.AddRowString("Sign Control");
            FReportImage.AddRowString("Traffic Vol by Lane");
            FReportImage.AddRowString("LT Vol");
            FReportImage.AddRowString("Through Vol");
            FReportImage.AddRowString("RT Vol");

            FReportImage.AddRowString("Lane Flow Rate");
            FReportImage.AddRowString("Geometry Grp");
            FReportImage.AddRowString("Degree of Util (X)");
            FReportImage.AddRowString("Departure Headway (Hd)");
            FReportImage.AddRowString("Convergence, Y/N");
            FReportImage.AddRowString("Cap");
            FReportImage.AddRowString("Service Time");
            FReportImage.AddRowString("HCM Lane V/C Ratio");

            FReportImage.AddRowString("HCM Control Delay, s/veh");
            FReportImage.AddRowString("HCM Lane LOS");
            FReportImage.AddRowString("HCM 95th-tile Q"); 
            #endregion
             


            FReportImage.SetSectionBottom();
            FReportImage.FinishFirstColumn();
            // AddTabs6 is called after the lane labels and before any lane column is built.
            FReportImage.AddTabs6();

            // Footnotes are reset for this report before the lane columns are built.
            this.FFootNotes = new SetOf<TFootNotesEnum>();

            // The session's override flag is cleared here, before the lane rows are written.
            SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.IsAnyReportValueOverridden = false;

            finalLoopCounts = Ptr.Value.IntersectionInformation.numberOfApproaches; // number of approaches, not lanes
            // The lane section is driven entirely by the computed struct: one column per lane,
            // approaches in struct order and lanes in index order.
            for (appLoopCounts = 0; appLoopCounts <= finalLoopCounts - 1; appLoopCounts++)
            {
                currentApproachName = DelphiFunctions.SbyteArrayToString(Ptr.Value.IntersectionInformation.approachesAtIntersection[appLoopCounts].recordName);
                totalLaneCounts = Ptr.Value.IntersectionInformation.approachesAtIntersection[appLoopCounts].numberOfLanes; // number of lanes of each approach
                for (lineLoopCounts = 0; lineLoopCounts <= totalLaneCounts - 1; lineLoopCounts++) // resume search
                {
                    // Each lane column returns to the section's top row so its twenty cells line
                    // up with the labels.
                    FReportImage.ToSectionTopRow();
                    FReportImage.StartColumn();
                    
                    
                    movement = DelphiFunctions.SbyteArrayToString(Ptr.Value.IntersectionInformation.approachesAtIntersection[appLoopCounts].movementsAtIntersection[lineLoopCounts].recordName);
                    // Lane labels join the approach record name, "Ln" and a 1-based index, so
                    // lanes 0 and 1 of approach "X" read "XLn1" and "XLn2".
                    FReportImage.AddRowString(currentApproachName + "Ln" + Convert.ToString(lineLoopCounts + 1));
                    
                    // Proportions are shown as whole percentages rounded away from zero; a
                    // left-turn proportion of 0.125 becomes 12.5 and shows "13%".
                    FReportImage.AddRowString(Convert.ToString(Math.Round(Convert.ToDouble(Ptr.Value.IntersectionInformation.approachesAtIntersection[appLoopCounts].lanesAtIntersection[lineLoopCounts].proportionOfLeftTurningVehicles*100), MidpointRounding.AwayFromZero)) + "%");
                    FReportImage.AddRowString(Convert.ToString(Math.Round(Convert.ToDouble(Ptr.Value.IntersectionInformation.approachesAtIntersection[appLoopCounts].lanesAtIntersection[lineLoopCounts].proportionOfThruVehicles * 100), MidpointRounding.AwayFromZero)) + "%");
                    FReportImage.AddRowString(Convert.ToString(Math.Round(Convert.ToDouble(Ptr.Value.IntersectionInformation.approachesAtIntersection[appLoopCounts].lanesAtIntersection[lineLoopCounts].proportionOfRightTurningVehicles * 100), MidpointRounding.AwayFromZero)) + "%");

                    // Every lane in this report is shown as stop-controlled.
                    FReportImage.AddRowString("Stop");


                    // The lane volume is rounded first and then used for the three turning-volume
                    // rows, so the rounded value, not the raw one, is split by movement.
                    valueToBeRounded = Math.Round(Convert.ToDouble((Ptr.Value.IntersectionInformation.approachesAtIntersection[appLoopCounts].lanesAtIntersection[lineLoopCounts].volume)), MidpointRounding.AwayFromZero);
                    FReportImage.AddRowString(Convert.ToString(Math.Round(valueToBeRounded, MidpointRounding.AwayFromZero)));

                    // Each turning volume is the rounded lane volume times its proportion, rounded
                    // again; 101 veh/h with 0.125 left turns gives 12.625, shown as 13.
                    FReportImage.AddRowString(Convert.ToString(Math.Round((Convert.ToDouble(valueToBeRounded * Ptr.Value.IntersectionInformation.approachesAtIntersection[appLoopCounts].lanesAtIntersection[lineLoopCounts].proportionOfLeftTurningVehicles)), MidpointRounding.AwayFromZero)));

                    FReportImage.AddRowString(Convert.ToString(Math.Round((Convert.ToDouble(valueToBeRounded*Ptr.Value.IntersectionInformation.approachesAtIntersection[appLoopCounts].lanesAtIntersection[lineLoopCounts].proportionOfThruVehicles)), MidpointRounding.AwayFromZero)));
                    FReportImage.AddRowString(Convert.ToString(Math.Round((Convert.ToDouble(valueToBeRounded * Ptr.Value.IntersectionInformation.approachesAtIntersection[appLoopCounts].lanesAtIntersection[lineLoopCounts].proportionOfRightTurningVehicles)), MidpointRounding.AwayFromZero)));

                    // valueToBeRounded now holds the rounded lane flow rate, which is the
                    // numerator of the V/C ratio further down.
                    valueToBeRounded = Math.Round(Convert.ToDouble((Ptr.Value.IntersectionInformation.approachesAtIntersection[appLoopCounts].lanesAtIntersection[lineLoopCounts].laneFlowRate)), MidpointRounding.AwayFromZero);
                    FReportImage.AddRowString(Convert.ToString(Math.Round(Convert.ToDouble((Ptr.Value.IntersectionInformation.approachesAtIntersection[appLoopCounts].lanesAtIntersection[lineLoopCounts].laneFlowRate)), MidpointRounding.AwayFromZero)));
                    // The geometry group code is stored per approach, so every lane of an approach
                    // shows the same group.
                    FReportImage.AddRowString(AWSCCommon.GetGeometryCodeString(Ptr.Value.IntersectionInformation.approachesAtIntersection[appLoopCounts].GeometryGroupCode));
                    // Degree of utilization, departure headway, capacity, service time, control
                    // delay and queue each go through CheckForNegHeadway along with the lane's
                    // initial departure headway and a decimal count.
                    FReportImage.AddRowString(AWSCCommon.CheckForNegHeadway(Ptr.Value.IntersectionInformation.approachesAtIntersection[appLoopCounts].lanesAtIntersection[lineLoopCounts].initialDepartureHeadway, Ptr.Value.IntersectionInformation.approachesAtIntersection[appLoopCounts].lanesAtIntersection[lineLoopCounts].degreeOfUtilization, 3));
                    FReportImage.AddRowString(AWSCCommon.CheckForNegHeadway(Ptr.Value.IntersectionInformation.approachesAtIntersection[appLoopCounts].lanesAtIntersection[lineLoopCounts].initialDepartureHeadway, Ptr.Value.IntersectionInformation.approachesAtIntersection[appLoopCounts].lanesAtIntersection[lineLoopCounts].initialDepartureHeadway, 3));

                    // Convergence shows "-" for a negative initial departure headway, otherwise
                    // Yes or No from flagForConvergence.
                    if (Ptr.Value.IntersectionInformation.approachesAtIntersection[appLoopCounts].lanesAtIntersection[lineLoopCounts].initialDepartureHeadway < 0)
                    {
                        FReportImage.AddRowString("-");
                    }
                    else if (Ptr.Value.IntersectionInformation.approachesAtIntersection[appLoopCounts].lanesAtIntersection[lineLoopCounts].flagForConvergence == true)
                    {
                        FReportImage.AddRowString("Yes");
                    }
                    else
                    {
                        FReportImage.AddRowString("No");
                    }

                    // controlDelayLane holds the lane capacity here; it is the V/C divisor below,
                    // and the > 0 test keeps a zero capacity from being divided by.
                    controlDelayLane = Ptr.Value.IntersectionInformation.approachesAtIntersection[appLoopCounts].lanesAtIntersection[lineLoopCounts].capacity;
                    FReportImage.AddRowString(AWSCCommon.CheckForNegHeadway(Ptr.Value.IntersectionInformation.approachesAtIntersection[appLoopCounts].lanesAtIntersection[lineLoopCounts].initialDepartureHeadway, Ptr.Value.IntersectionInformation.approachesAtIntersection[appLoopCounts].lanesAtIntersection[lineLoopCounts].capacity, 0));
                    FReportImage.AddRowString(AWSCCommon.CheckForNegHeadway(Ptr.Value.IntersectionInformation.approachesAtIntersection[appLoopCounts].lanesAtIntersection[lineLoopCounts].initialDepartureHeadway, Ptr.Value.IntersectionInformation.approachesAtIntersection[appLoopCounts].lanesAtIntersection[lineLoopCounts].serviceTime, 3));
                    // A negative headway shows "-" and leaves vcRatio unchanged; otherwise flow
                    // 450 over capacity 600 gives 0.75.
                    if (Ptr.Value.IntersectionInformation.approachesAtIntersection[appLoopCounts].lanesAtIntersection[lineLoopCounts].initialDepartureHeadway < 0)
                    {
                        FReportImage.AddRowString("-");
                    }
                    else if (controlDelayLane > 0) 
                    {
                        vcRatio = valueToBeRounded / controlDelayLane;
                        // Math.Round with digits and no mode rounds midpoints to even, unlike the
                        // away-from-zero rounding used for the counts above.
                        FReportImage.AddRowString(Convert.ToString(Math.Round(vcRatio, 3)));
                    }
                    else
                    {
                        FReportImage.AddRowString("0");
                    }

                    // Lane control delay uses one decimal and isLane: true.
                    FReportImage.AddRowString(AWSCCommon.CheckForNegHeadway(Ptr.Value.IntersectionInformation.approachesAtIntersection[appLoopCounts].lanesAtIntersection[lineLoopCounts].initialDepartureHeadway, Ptr.Value.IntersectionInformation.approachesAtIntersection[appLoopCounts].lanesAtIntersection[lineLoopCounts].controlDelay, 1, isLane: true));
                    
                    if (Ptr.Value.IntersectionInformation.approachesAtIntersection[appLoopCounts].lanesAtIntersection[lineLoopCounts].initialDepartureHeadway < 0)
                    {
                        FReportImage.AddRowString("-");
                        
                    }
                    else if (vcRatio > 1)
                    {
                        FReportImage.AddRowString("F");
                        
                    }
                    else
                    {
                        FReportImage.AddRowString(Convert.ToString(Ptr.Value.IntersectionInformation.approachesAtIntersection[appLoopCounts].lanesAtIntersection[lineLoopCounts].levelOfService_lane)); 
                    }

                    // The 95th-percentile queue is the last of the twenty lane rows, shown with
                    // three decimals.
                    FReportImage.AddRowString(AWSCCommon.CheckForNegHeadway(Ptr.Value.IntersectionInformation.approachesAtIntersection[appLoopCounts].lanesAtIntersection[lineLoopCounts].initialDepartureHeadway, Ptr.Value.IntersectionInformation.approachesAtIntersection[appLoopCounts].lanesAtIntersection[lineLoopCounts].queueLength, 3));
                }
            }

            // Moves to the bottom of the lane section so any notes go below all lane columns.
            FReportImage.ToSectionBottomRow();
            // Result 3 keeps the full report and also shows the computation's message under a
            // Notes heading; other results add no notes.
            if (result == 3)
            {
                FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                FReportImage.AddRowString("Notes");
                FReportImage.AddRowString(DelphiFunctions.SbyteArrayToString(Ptr.Value.errorMessage));
            }

            #endregion ReportHearderEnd
            // The single Render call for the normal path, reached after both sections and any
            // notes are complete.
            FReportImage.Render(FPrintContext, FReportInfo);
        }
    }
}
