/*
 * Builds the HCM 6th edition all-way-stop (AWSC) report for one unsignalized intersection. It
 * fills an intersection data structure from the node, runs the all-way-stop calculation on that
 * structure in place, and then writes two tables into the shared FReportImage. The first table has
 * one column per movement set up by DoReportSetupColumns and shows movement inputs and
 * approach-level results. The second table has one column per analysed lane and shows lane-level
 * results. A failed calculation renders only its error message, and a partial success appends the
 * message as a note under the lane table.
 */
using DevExpress.XtraReports.Native.BrickTables;
using Newtonsoft.Json;
using Synchro.ATMS.Integration;
using SynchroStudio.Common;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudio.Synchro.Views;
using SynchroStudio.Synchro.Views.HCM6TH;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.HCM;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioCore.Synchro.DataModels.TIA;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.DllSupportClasses;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Pointers;
using System;
using System.Security.Cryptography;
using System.Windows;

namespace SynchroStudio.Synchro
{
    public partial class SynTReportWriter:ISynReportWriter {
        /// <summary>
        /// Clears FReportImage, then renders the report through FPrintContext. It returns without
        /// rendering anything when the node is not a CoreUnsig or is not an all-way-stop
        /// intersection. optionalLinkedFromNode is not read here.
        /// </summary>
        public void DoRunReport(CoreNode oCNode, CoreNode optionalLinkedFromNode = null) {

            new HCM6thAWSCNodeForm();
            // Adapts DoRounder to the ref-taking DoRunReport_DoRounder delegate type; it is used
            // only for the lane V/C ratio in the lane table.
            DoRunReport_DoRounder doRounder = (ref double val, int decimalpos) => DoRounder(val, decimalpos);

            // The image is cleared before the type checks, so an early return leaves it empty
            // rather than holding the previous report.
            this.FReportImage.clear();
            // The `as` cast yields null for nodes that are not unsignalized, and those nodes are
            // skipped.
            CoreIntersection node = oCNode as CoreUnsig;
            if (node == null) return;
            //Process only if the intersection is AWSC
            if (!HCM6th_AWSCSupport.IsCurrentIntersectionAllWayStop(node))
                return;         

            // Title2 carries the intersection name; the main title is set separately on both the
            // failure path and the success path.
            FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));

            var awsc_intersection = new HCM6th_AWSCSupport();
            HCM6th_InStructPtrAWSC awsc_intersectionPtr = null;
            // InitializeIntersectionData assigns the pointer through ref, so the pointer can only
            // be dereferenced after this call.
            awsc_intersection.InitializeIntersectionData(node, ref awsc_intersectionPtr);
            // The analysis period is copied in after initialization and before the calculation
            // runs, so the calculation sees the network scenario's value in minutes.
            awsc_intersectionPtr.Value.IntersectionInformation.lenghtOfAnalysisPeriod = ((CoreNetwork)FReportWriterNet).networkScenario.mAnalysisPeriodMins;

            // The calculation writes its results into the same structure through ref; every value
            // read below comes from awsc_intersectionPtr.Value after this call.
            int outStatus = HCM6thAWSCSupportUnit.HCM_AllWayStopControl(ref awsc_intersectionPtr.Value);

            // On failure the report has no column header and a single row holding the
            // calculation's error message, and the method returns before either table is built.
            if (outStatus == (int)eHCM6thAWSCOutputStatus.FAILURE)
            {
                FReportImage.title = "";
                FPrintContext.SetTitle("HCM 6th AWSC");
                FReportImage.NoColumnHeader();
                FReportImage.AddRowString(awsc_intersectionPtr.Value.errorMessage.SbyteArrayToString());
                FReportImage.Render(FPrintContext, this.FReportInfo);
                return;
            }
          

            // The first column below holds the row labels of the movement table. Each data column
            // must add its rows in exactly this order, and blank strings stand in for rows that
            // have no value.
            FReportImage.title = "";
            FPrintContext.SetTitle("HCM 6th AWSC");

            FReportImage.AddRowString("Intersection");

            FReportImage.AddRowString("Intersection Delay, s/veh");
            FReportImage.AddRowString("Intersection LOS");
            // A blank spacer row separates the intersection summary from the movement rows; each
            // data column adds a matching empty string.
            FReportImage.AddRowString("");
            FReportImage.AddCurRowFormat(TLineFormat.lfLine);
            FReportImage.AddRowString("Movement");

            // Stores the current used-row count, taken just before the "Lane Configurations" label
            // is added.
            FReportImage.laneConfigRow = FReportImage.UsedRows();
            FReportImage.AddRowString("Lane Configurations");
            FReportImage.AddRowString("Traffic Vol, veh/h");
            FReportImage.AddRowString("Future Vol, veh/h");
            FReportImage.AddRowString("Peak Hour Factor");
            FReportImage.AddRowString("Heavy Vehicles, %");
            FReportImage.AddRowString("Mvmt Flow");
            FReportImage.AddRowString("Number of Lanes");
            FReportImage.AddCurRowFormat(TLineFormat.lfLine);

            FReportImage.AddRowString("Approach");
            FReportImage.AddRowString("Opposing Approach");
            FReportImage.AddRowString("Opposing Lanes");
            FReportImage.AddRowString("Conflicting Approach Left");
            FReportImage.AddRowString("Conflicting Lanes Left");
            FReportImage.AddRowString("Conflicting Approach Right");
            FReportImage.AddRowString("Conflicting Lanes Right");
            FReportImage.AddRowString("HCM Control Delay, s/veh");
            FReportImage.AddRowString("HCM LOS");            

            FReportImage.SetSectionBottom();
            FReportImage.FinishFirstColumn();

            // The loop below reads the column count and each column's approach id and direction
            // from FReportImage after this call.
            DoReportSetupColumns(TReportType.rptHCM6thAWSCDetail, new SetOf<TReportOptionsEnum>(), node);

            int numOfColumns = FReportImage.mReportImageColNum;
            for (int col = 0; col <= numOfColumns - 1; col++)
            {
                FReportImage.StartColumn();
                FReportImage.SetCurFirstRow();
                int approachIDID = FReportImage.mReportColumnAppId[col];
                // simDir and simDir2 are read from the same array slot and hold the same value.
                DirectionEnum simDir = FReportImage.mReportColumnDir[col];
                DirectionEnum simDir2 = FReportImage.mReportColumnDir[col];
               

                // Empty cell for the "Intersection" label row.
                FReportImage.AddRowString("");
                bool found = false;
                // Intersection-wide delay and LOS appear only in the first column; the other
                // columns add two empty strings so their later rows stay aligned with the labels.
                if (col == 0)
                {
                    FReportImage.AddRowString(Convert.ToString(awsc_intersectionPtr.Value.IntersectionInformation.controlDelay_intersection));
                    FReportImage.AddRowString(Convert.ToString(awsc_intersectionPtr.Value.IntersectionInformation.levelOfService_intersection));
                }
                else
                {
                    FReportImage.AddRowString("");
                    FReportImage.AddRowString("");
                }

                FReportImage.AddRowString("");
                // GetLG returns the lane group for this approach and direction. When it is null,
                // the column ends after the four summary rows and shows nothing for the movement
                // and approach rows.
                var lg = (SynLaneGroup)(node.GetLG(approachIDID, simDir2)) ;

                if (lg != null)
                {
                    FReportImage.AddRowString(SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.MovementStr(approachIDID, simDir2));
                    var approach = lg.SLaneGroupSApproach();
                    // The lane-count string gets a "<" prefix when the lane group in the shared2
                    // direction is flagged shared by settings, and a ">" suffix when the one in
                    // the shared direction is. With both flags set, a count string s becomes "<" +
                    // s + ">".
                    var str = GrapHelpUnitUnit.dStr(lg.mLaneGroupLanesNumber);
                    DirectionEnum shared = DirectionEnum.LN_NONE, shared2 = DirectionEnum.LN_NONE;
                    ((CoreApproach)lg.SLaneGroupSApproach()).GetShareDirections(simDir2, ref shared, ref shared2);

                    if (shared2 != DirectionEnum.LN_NONE && approach.lngrps[(int)shared2].mIsSharedBySettings)
                        str = "<" + str;

                    if (shared != DirectionEnum.LN_NONE && approach.lngrps[(int)shared].mIsSharedBySettings)
                        str += ">";

                    FReportImage.AddRowString(str);

                    FReportImage.AddRowInteger(lg.laneGroupScenario.mLaneGroupVolume);
                    FReportImage.AddRowInteger(SynTIAIntegrationDMUnit.GetFutureVolume(lg));
                    int val_volumeFuture = 0;
                    // When the analysis period is at or above ANALYSIS_TIME_PHF_LIMIT, the row
                    // shows PEAK_HOUR_FACTOR_MAX_INT and the flow row uses the plain future
                    // volume. Otherwise the row shows the lane group's own factor (AddRowInteger
                    // is called with 2) and the flow row uses the future adjusted flow rate.
                    if (((CoreNetwork)FReportWriterNet).networkScenario.mAnalysisPeriodMins >= SynConstants.ANALYSIS_TIME_PHF_LIMIT)
                    {
                        FReportImage.AddRowInteger(SynConstants.PEAK_HOUR_FACTOR_MAX_INT);
                        val_volumeFuture = SynTIAIntegrationDMUnit.GetFutureVolume(lg);
                    }
                    else
                    {
                        FReportImage.AddRowInteger(lg.GetPeakHourFactor(), 2);
                        val_volumeFuture = SynTIAIntegrationDMUnit.GetFutureAdjustedFlowRate(lg);
                    }
                    FReportImage.AddRowInteger(lg.laneGroupScenario.mHeavyVehicles);
                    // Fills the "Mvmt Flow" row with the volume chosen in the branch above.
                    FReportImage.AddRowInteger(val_volumeFuture);
                    FReportImage.AddRowInteger(lg.mLaneGroupLanesNumber);

                    // Both label arrays are indexed with the 1-based id minus one, so an approach
                    // id or direction value of 0 would index -1.
                    string approachStr = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[approachIDID - 1];
                    string laneGrpDirStr = GrapHelpUnitUnit.SIM_DIRECTION_STRINGS[(int)simDir - 1];
                    // The approach label plus the direction string forms the movement name that is
                    // compared with the calculation's movement record names.
                    string appMvmntString = approachStr + laneGrpDirStr;

                    // first find the approach in the awsc_intersectionPtr
                    int numOfApproaches = awsc_intersectionPtr.Value.IntersectionInformation.numberOfApproaches;
                    // Linear search for the calculation approach whose record name equals this
                    // column's approach label. Columns for different movements of the same
                    // approach find the same approach record.
                    for (int appCounter = 0; appCounter <= numOfApproaches - 1; appCounter++)
                    {
                        string recordName = awsc_intersectionPtr.Value.IntersectionInformation.approachesAtIntersection[appCounter].recordName.SbyteArrayToString();
                        if (approachStr == recordName)
                        {
                            int numOfLanesAwesomeLanes = awsc_intersectionPtr.Value.IntersectionInformation.approachesAtIntersection[appCounter].numberOfLanes;
                            // This loop walks movementsAtIntersection using the approach's
                            // numberOfLanes as its bound.
                            for (int appAwsomeLaneLGCounter = 0; appAwsomeLaneLGCounter <= numOfLanesAwesomeLanes - 1; appAwsomeLaneLGCounter++)
                            {
                                string appMvmntAAStr = awsc_intersectionPtr.Value.IntersectionInformation.approachesAtIntersection[appCounter].movementsAtIntersection[appAwsomeLaneLGCounter].recordName.SbyteArrayToString();
                                if (appMvmntAAStr == appMvmntString)
                                {
                                    // Only a match in slot 0 writes the approach-level rows. A
                                    // match in any later slot writes blanks, so an approach's
                                    // opposing, conflicting, delay and LOS values appear once and
                                    // not under every movement.
                                    if (appAwsomeLaneLGCounter == 0)
                                    {
                                        FReportImage.AddRowString(approachStr);
                                        FReportImage.AddRowString(awsc_intersectionPtr.Value.IntersectionInformation.approachesAtIntersection[appCounter].ApproachRecordName_Opposing.SbyteArrayToString());
                                        FReportImage.AddRowString(Convert.ToString(awsc_intersectionPtr.Value.IntersectionInformation.approachesAtIntersection[appCounter].numberOfLanes_Opposing));
                                        FReportImage.AddRowString(awsc_intersectionPtr.Value.IntersectionInformation.approachesAtIntersection[appCounter].ApproachRecordName_conflictingLeft.SbyteArrayToString());
                                        FReportImage.AddRowString(Convert.ToString(awsc_intersectionPtr.Value.IntersectionInformation.approachesAtIntersection[appCounter].numberOfLanes_ConflictingLeft));
                                        FReportImage.AddRowString(awsc_intersectionPtr.Value.IntersectionInformation.approachesAtIntersection[appCounter].ApproachRecordName_conflictingRight.SbyteArrayToString());
                                        FReportImage.AddRowString(Convert.ToString(awsc_intersectionPtr.Value.IntersectionInformation.approachesAtIntersection[appCounter].numberOfLanes_ConflictingRight));
                                        // The approach delay text comes from
                                        // CheckForNegControlDelay, called with 1. The LOS row
                                        // below shows "-" when that delay is negative and the
                                        // calculated approach LOS otherwise.
                                        FReportImage.AddRowString(AWSCCommon.CheckForNegControlDelay(awsc_intersectionPtr.Value.IntersectionInformation.approachesAtIntersection[appCounter].controlDelay_approach, 1));
                                        if (awsc_intersectionPtr.Value.IntersectionInformation.approachesAtIntersection[appCounter].controlDelay_approach < 0)
                                        {
                                            FReportImage.AddRowString("-");
                                        }
                                        else
                                        {
                                            FReportImage.AddRowString(awsc_intersectionPtr.Value.IntersectionInformation.approachesAtIntersection[appCounter].levelOfService_approach.ToString());
                                        }
                                        // found marks that this column produced its approach rows,
                                        // whether as values or as blanks, so the fallback below
                                        // does not add them a second time.
                                        found = true;
                                    }
                                    else
                                    {
                                        FReportImage.AddRowString("");
                                        FReportImage.AddRowString("");
                                        FReportImage.AddRowString("");
                                        FReportImage.AddRowString("");
                                        FReportImage.AddRowString("");
                                        FReportImage.AddRowString("");
                                        FReportImage.AddRowString("");
                                        FReportImage.AddRowString("");
                                        FReportImage.AddRowString("");
                                        FReportImage.AddRowString(" ");
                                        found = true;
                                    }
                                }
                            }
                        }
                    }
                    // No movement record matched this column, so blank cells are added in place of
                    // the approach-level rows.
                    if (found == false)
                    {
                        FReportImage.AddRowString("");
                        FReportImage.AddRowString("");
                        FReportImage.AddRowString("");
                        FReportImage.AddRowString("");
                        FReportImage.AddRowString("");
                        FReportImage.AddRowString("");
                        FReportImage.AddRowString("");
                        FReportImage.AddRowString("");
                        FReportImage.AddRowString("");
                        FReportImage.AddRowString(" ");
                    }
                }
            }

            // Moves past the last filled row and opens a new section for the lane table, which
            // sits under the movement table.
            FReportImage.SetCurAfterLastRow();
            FReportImage.StartNewSection();

            //second Column
            FReportImage.AddCurRowFormat(TLineFormat.lfLine);
            // Labels of the lane table; each lane column below adds its values in this order.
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

            FReportImage.SetSectionBottom();
            FReportImage.FinishFirstColumn();
            FReportImage.AddTabs6();

            // Clears the footnote set and the project-wide IsAnyReportValueOverridden flag on
            // SynchroDesktopSession before the lane values are written.
            this.FFootNotes = new SetOf<SynchroStudioCore.Common.SupportClasses.TFootNotesEnum>();
            SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.IsAnyReportValueOverridden = false;

            // Declared once for all lanes. It is assigned only in the V/C branch below and read by
            // the lane LOS test.
            double HCM_lane_V_to_C_ratio = 0;
            int numOfApproaches2 = awsc_intersectionPtr.Value.IntersectionInformation.numberOfApproaches;
            // Each lane of each calculated approach becomes one column. ToSectionTopRow resets to
            // the top of the lane section before each new column is started.
            for (int approachCounter = 0; approachCounter <= numOfApproaches2 - 1; approachCounter++)
            {
                string approachStr = awsc_intersectionPtr.Value.IntersectionInformation.approachesAtIntersection[approachCounter].recordName.SbyteArrayToString();
                int numOfLanes2 = awsc_intersectionPtr.Value.IntersectionInformation.approachesAtIntersection[approachCounter].numberOfLanes;

                for (int laneCounter = 0; laneCounter <= numOfLanes2 - 1; laneCounter++)
                {
                    FReportImage.ToSectionTopRow();
                    FReportImage.StartColumn();
                    // laneCounter is zero-based, so the first lane of an approach is labelled with
                    // the approach record name followed by "Ln1".
                    FReportImage.AddRowString(approachStr + "Ln" + Convert.ToString(laneCounter + 1));
                    // Proportions become whole percents, rounded away from zero. For example,
                    // 0.125 becomes 12.5, which is shown as "13%".
                    FReportImage.AddRowString($"{Convert.ToString(Math.Round(Convert.ToDouble(awsc_intersectionPtr.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].proportionOfLeftTurningVehicles * 100), MidpointRounding.AwayFromZero))}%");
                    FReportImage.AddRowString($"{Convert.ToString(Math.Round(Convert.ToDouble(awsc_intersectionPtr.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].proportionOfThruVehicles * 100), MidpointRounding.AwayFromZero))}%");
                    FReportImage.AddRowString($"{Convert.ToString(Math.Round(Convert.ToDouble(awsc_intersectionPtr.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].proportionOfRightTurningVehicles * 100), MidpointRounding.AwayFromZero))}%");
                    FReportImage.AddRowString("Stop");
                    // The lane volume is rounded first, and the turning volumes below are derived
                    // from that rounded value. For example, 99.5 rounds to 100, and a left
                    // proportion of 0.125 then gives 12.5, which is shown as 13.
                    double volume_lane = Math.Round(Convert.ToDouble(awsc_intersectionPtr.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].volume), MidpointRounding.AwayFromZero);
                    FReportImage.AddRowString($"{Convert.ToString(Math.Round(volume_lane, MidpointRounding.AwayFromZero))}");  //traffic_vol_lane
                    FReportImage.AddRowString($"{Convert.ToString(Math.Round(Convert.ToDouble(volume_lane * awsc_intersectionPtr.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].proportionOfLeftTurningVehicles), MidpointRounding.AwayFromZero))}");  //LT_Vol
                    FReportImage.AddRowString($"{Convert.ToString(Math.Round(Convert.ToDouble(volume_lane * awsc_intersectionPtr.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].proportionOfThruVehicles), MidpointRounding.AwayFromZero))}");  //thru_Vol
                    FReportImage.AddRowString($"{Convert.ToString(Math.Round(Convert.ToDouble(volume_lane * awsc_intersectionPtr.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].proportionOfRightTurningVehicles), MidpointRounding.AwayFromZero))}");  //right_Vol
                    // The rounded flow rate is kept because the lane V/C ratio below divides the
                    // rounded figure, not the raw one.
                    double lane_flow_rate = Math.Round(Convert.ToDouble(awsc_intersectionPtr.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].laneFlowRate), MidpointRounding.AwayFromZero);
                    FReportImage.AddRowString($"{Convert.ToString(Math.Round(Convert.ToDouble(awsc_intersectionPtr.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].laneFlowRate), MidpointRounding.AwayFromZero))}");  //Lane_flowrate
                    // The geometry group code is stored per approach, so every lane of an approach
                    // shows the same code.
                    FReportImage.AddRowString($"{AWSCCommon.GetGeometryCodeString(awsc_intersectionPtr.Value.IntersectionInformation.approachesAtIntersection[approachCounter].GeometryGroupCode)}");  
                    //Degree_of_util
                    FReportImage.AddRowString(AWSCCommon.CheckForNegHeadway(awsc_intersectionPtr.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].initialDepartureHeadway, awsc_intersectionPtr.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].degreeOfUtilization, 3));
                    FReportImage.AddRowString(AWSCCommon.CheckForNegHeadway(awsc_intersectionPtr.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].initialDepartureHeadway, awsc_intersectionPtr.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].initialDepartureHeadway, 3));  //Initial_dDeparture_headway
                    // Convergence shows "-" for a negative headway, and otherwise "Yes" or "No"
                    // from the calculation's convergence flag.
                    if (awsc_intersectionPtr.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].initialDepartureHeadway < 0) //Conv4
                    {
                        FReportImage.AddRowString("-");
                    }
                    else if (awsc_intersectionPtr.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].flagForConvergence)
                    {
                        FReportImage.AddRowString("Yes");
                    }
                    else
                    {
                        FReportImage.AddRowString("No");
                    }
                    // Raw capacity is kept for the V/C ratio; the displayed capacity goes through
                    // CheckForNegHeadway with 0 and false.
                    double val_capacity_lane = awsc_intersectionPtr.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].capacity;
                    FReportImage.AddRowString(AWSCCommon.CheckForNegHeadway(awsc_intersectionPtr.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].initialDepartureHeadway, awsc_intersectionPtr.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].capacity, 0, false)); //cap
                    FReportImage.AddRowString(AWSCCommon.CheckForNegHeadway(awsc_intersectionPtr.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].initialDepartureHeadway, awsc_intersectionPtr.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].serviceTime, 3));  //Service_time
                    // V/C ratio is the rounded flow over capacity, rounded through doRounder with
                    // 3. For example, 450 over 600 gives 0.75. A capacity of zero or less shows
                    // "0" without dividing.
                    if (awsc_intersectionPtr.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].initialDepartureHeadway < 0)  //Conv6
                    {
                        FReportImage.AddRowString("-");
                    }
                    else if (val_capacity_lane > 0)
                    {
                        HCM_lane_V_to_C_ratio = lane_flow_rate / val_capacity_lane;
                        FReportImage.AddRowString(Convert.ToString(doRounder(ref HCM_lane_V_to_C_ratio, 3)));
                    }
                    else
                    {
                        FReportImage.AddRowString("0");
                    }
                    FReportImage.AddRowString(AWSCCommon.CheckForNegHeadway(awsc_intersectionPtr.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].initialDepartureHeadway, awsc_intersectionPtr.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].controlDelay, 1, true)); //controlDelay_lane

                    // A V/C ratio above 1 overrides the calculated lane LOS with "F". For example,
                    // 650 over 600 is about 1.083, which shows "F".
                    if (awsc_intersectionPtr.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].initialDepartureHeadway < 0)  //Conv8
                    {
                        FReportImage.AddRowString("-");
                    }
                    else if (HCM_lane_V_to_C_ratio > 1)
                    {
                        FReportImage.AddRowString("F");
                    }
                    else
                    {
                        FReportImage.AddRowString(Convert.ToString(awsc_intersectionPtr.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].levelOfService_lane)); //LOS_lane
                    }
                    FReportImage.AddRowString(AWSCCommon.CheckForNegHeadway(awsc_intersectionPtr.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].initialDepartureHeadway, awsc_intersectionPtr.Value.IntersectionInformation.approachesAtIntersection[approachCounter].lanesAtIntersection[laneCounter].queueLength, 3)); //95_Qlength
                }
            }

            // Moves below the lane columns so the optional notes follow the whole lane table.
            FReportImage.ToSectionBottomRow();
            // On partial success the results are still shown, and the calculation's message is
            // added under a "Notes" heading.
            if (outStatus == (int)eHCM6thAWSCOutputStatus.PARTIAL_SUCCESS)
            {
                FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                FReportImage.AddRowString("Notes");
                FReportImage.AddRowString(awsc_intersectionPtr.Value.errorMessage.SbyteArrayToString());
            }            
            
            // Render runs once, after both tables and any notes are in the image.
            FReportImage.Render(FPrintContext, this.FReportInfo);
        }
    }
}
