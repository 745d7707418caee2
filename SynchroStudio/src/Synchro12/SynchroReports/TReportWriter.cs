/*
 * Builds the HCM 6th AWSC detail report for one intersection and renders it through FPrintContext.
 * It exits early unless the node is a TCUnsig that the support class reports as all-way stop, then
 * fills a calculation record from the node and runs the calculation. A result of 2 renders only
 * the record's error message; otherwise the record is rebuilt, the calculation is run again, and
 * three sections are written into FReportImage. The sections are a label column, one value column
 * per approach column prepared by DoReportSetupColumns, and one column per lane found in the
 * calculation record. Each value column is filled top-down in the same order as its labels, so any
 * added or removed label needs the matching row added or removed in every column.
 */
using System;
using System.Media;
using System.Security.AccessControl;
using System.Windows;
using System.Windows.Xps;
using System.Windows.Media.TextFormatting;
using System.Drawing.Text;
using System.Drawing.Printing;

namespace SynReportUnit
{
    public partial class TReportWriter : IDisposable
    {
        /// <summary>
        /// Uses oCNode only for the intersection name in the title; node is the intersection that
        /// is type-checked, passed to the calculation setup and the column setup, and asked for
        /// lane groups.
        /// </summary>
        private void DoRunReport_HCM6thAWSCDetail(SynchroStudio.Models.V12.Core.TCNode oCNode, SynchroStudio.Models.V12.Core.TCIntersection node)
        {
            HCM6thAWSCNodeEdit.THCM6thAWSCNodeForm SecondNodeForm = new HCM6thAWSCNodeEdit.THCM6thAWSCNodeForm();
            int numApproaches_I, approachIterator_I;
            GrapHelpUnit.DirectionEnum curSimDir = default;
            int appID;
            SynApproachsUnit.TSLaneGroup SecondLG;
            SynApproachsUnit.TSApproach SecondApp;
            int futureAdjFlowRate = default;
            string approachName = string.Empty, laneLabel = string.Empty, approachString;
            GrapHelpUnit.DirectionEnum appSimDir = default;
            int numLanes, curAppIdx, curLaneIdx_GrpHlpUnit, curNumLanes;
            int totalLaneUsed_I;
            string strHelper;
            bool alreadyMatched;
            // These doubles carry lane-table values between steps: laneUtilizationRatio holds the
            // rounded lane flow rate, laneCapacity the lane capacity, lanePercentage their
            // quotient, and conflictFlowBlocked the rounded lane volume.
            double laneUtilizationRatio = 0, laneCapacity = 0, lanePercentage = 0, conflictFlowBlocked = 0;
            HCM6thAWSCNodeEdit.HCM6thInStructPtrAWSC curHCM6thInStructPtrAWSCRecord = null;
            HCM6thAWSCSupport.AllWayHCM6thSupport HCM6thSupport = new HCM6thAWSCSupport.AllWayHCM6thSupport();
            GrapHelpUnit.DirectionEnum posSimDir1 = default, posSimDir2 = default;

            // Need to reset every time
            this.FReportImage.clear();

            // The image was already cleared above, so a node of any other kind leaves an empty
            // report and nothing is rendered.
            if (!(node is SynchroStudio.Models.V12.Core.TCUnsig))
                return;

            // An unsignalized node that is not all-way stop also returns before any title or rows
            // are written.
            if (!HCM6thAWSCSupport.AllWayHCM6thSupport.IsCurrentIntersectionAllWayStop(node))
                return;

            // Need to add the intersection name to the report:
            this.FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));

            // Setup data structure before calling main HCM 6th AWSC function:
            HCM6thSupport.InitializeIntersectionData(node, ref curHCM6thInStructPtrAWSCRecord);
            // The analysis period is copied in after initialization, because the record is passed
            // by ref and can be replaced by that call; setting it first could be lost.
            curHCM6thInStructPtrAWSCRecord.Value.IntersectionInformation.lenghtOfAnalysisPeriod = this.FReportWriterNet.networkScenario.mAnalysisPeriodMins;

            // A return value of 2 is the only case treated as failure here; any other value
            // continues to the full report.
            if (HCM6thAWSCSupport.HCM6thAWSCSupportUnit.HCM_AllWayStopControl(ref curHCM6thInStructPtrAWSCRecord.Value) == 2)
            {
                // if there's error the written report will only contain ERROR: ... Calculations cannot be calculated.
                this.FReportImage.title = string.Empty;
                // On failure the report is only the title plus one row holding the record's error
                // message, and it is rendered here because the method returns right after.
                this.FPrintContext.SetTitle("HCM 6th AWSC");
                this.FReportImage.NoColumnHeader();
                // errorMessage is an sbyte buffer, so it goes through SbyteArrayToString before
                // becoming a row.
                this.FReportImage.AddRowString(AdditionalClasses.DelphiFunctions.SbyteArrayToString(curHCM6thInStructPtrAWSCRecord.Value.errorMessage));
                this.FReportImage.Render(this.FPrintContext, this.FReportInfo);
                return;
            }

            // Second call to call HCM 6thAWSC to print the report
            HCM6thSupport.InitializeIntersectionData(node, ref curHCM6thInStructPtrAWSCRecord);
            // The period is set again for the same reason as above, since the record was
            // initialized anew before this second calculation run.
            curHCM6thInStructPtrAWSCRecord.Value.IntersectionInformation.lenghtOfAnalysisPeriod = this.FReportWriterNet.networkScenario.mAnalysisPeriodMins;
            HCM6thAWSCSupport.HCM6thAWSCSupportUnit.HCM_AllWayStopControl(ref curHCM6thInStructPtrAWSCRecord.Value);

            // The image title is cleared and the print context title is set, matching the error
            // branch, so both paths show the same heading.
            this.FReportImage.title = string.Empty;
            this.FPrintContext.SetTitle("HCM 6th AWSC");

            // Intersection Sum 
            this.FReportImage.AddRowString("Intersection");
            // Four label rows; in the approach loop only the first column fills delay and LOS, and
            // every column adds four rows here to stay aligned.
            this.FReportImage.AddRowString("Intersection Delay, s/veh");
            this.FReportImage.AddRowString("Intersection LOS");
            this.FReportImage.AddRowString(string.Empty);

            // Marks the row about to be added as the start of a new section, so the format applies
            // to the Movement label row.
            this.FReportImage.AddCurRowFormat(SynReportImgUnit.TLineFormat.lfNewSection);
            this.FReportImage.AddRowString("Movement");
            // UsedRows() is read before the Lane Configurations label is added, so laneConfigRow
            // refers to the position that label is about to take.
            this.FReportImage.laneConfigRow = this.FReportImage.UsedRows();
            this.FReportImage.AddRowString("Lane Configurations");
            this.FReportImage.AddRowString("Traffic Vol, veh/h");
            this.FReportImage.AddRowString("Future Vol, veh/h");
            this.FReportImage.AddRowString("Peak Hour Factor");
            this.FReportImage.AddRowString("Heavy Vehicles, %");
            this.FReportImage.AddRowString("Mvmt Flow");
            // These eight labels pair with the eight rows added per column when a lane group
            // exists: movement, configuration, volume, future volume, factor, heavy vehicles, flow
            // and lane count.
            this.FReportImage.AddRowString("Number of Lanes");

            // Sum of HCM Control Delay, HCM LOS ----------------------------------------------------------------------
            this.FReportImage.AddCurRowFormat(SynReportImgUnit.TLineFormat.lfNewSection);
            // Nine labels for the per-approach values taken from the calculation record in the
            // matching branch below.
            this.FReportImage.AddRowString("Approach");
            this.FReportImage.AddRowString("Opposing Approach");
            this.FReportImage.AddRowString("Opposing Lanes");
            this.FReportImage.AddRowString("Conflicting Approach Left");
            this.FReportImage.AddRowString("Conflicting Lanes Left");
            this.FReportImage.AddRowString("Conflicting Approach Right");
            this.FReportImage.AddRowString("Conflicting Lanes Right");
            this.FReportImage.AddRowString("HCM Control Delay, s/veh");
            this.FReportImage.AddRowString("HCM LOS");
            this.FReportImage.SetSectionBottom();
            // The label column is closed here, before DoReportSetupColumns and before any value
            // column is started.
            this.FReportImage.FinishFirstColumn();


            // Second Part of the report:

            this.DoReportSetupColumns(TReportType.rptHCM6thAWSCDetail, new AdditionalClasses.SetOf<TReportOptionsEnum>(), node);
            // The number of columns and the per-column approach id and direction arrays are read
            // from FReportImage after DoReportSetupColumns has run for this node.
            numApproaches_I = this.FReportImage.mReportImageColNum;
            totalLaneUsed_I = 0;

            approachIterator_I = 0;
            // One pass per report column; each pass writes one column from the top row downward.
            for (; approachIterator_I < numApproaches_I; approachIterator_I++)
            {
                this.FReportImage.StartColumn();
                // Every column starts at the first row, so row n of each column lines up with the
                // label in row n.
                this.FReportImage.SetCurFirstRow();

                appID = (int)this.FReportImage.mReportColumnAppId[approachIterator_I];
                appSimDir = (GrapHelpUnit.DirectionEnum)this.FReportImage.mReportColumnDir[approachIterator_I];
                // appSimDir and curSimDir are read from the same array slot and hold the same
                // direction; curSimDir is the one used for lookups below.
                curSimDir = (GrapHelpUnit.DirectionEnum)this.FReportImage.mReportColumnDir[approachIterator_I];

                //-- Row for intersection HCM Control Delay
                this.FReportImage.AddRowString(string.Empty);

                // Reset per column; it stays false when no movement record in the calculation
                // output matches this column, which triggers the filler rows at the end.
                alreadyMatched = false;
                // Intersection-wide delay and LOS appear only in the first column; other columns
                // add two empty rows so the row count is the same.
                if (approachIterator_I == 0)
                {
                    this.FReportImage.AddRowString((curHCM6thInStructPtrAWSCRecord.Value.IntersectionInformation.controlDelay_intersection).ToString());
                    this.FReportImage.AddRowString((curHCM6thInStructPtrAWSCRecord.Value.IntersectionInformation.levelOfService_intersection).ToString());
                }
                else
                {
                    this.FReportImage.AddRowString(string.Empty);
                    this.FReportImage.AddRowString(string.Empty);
                }

                // Emtpy row
                this.FReportImage.AddRowString(string.Empty);

                // When the node has no lane group for this approach and direction, nothing more is
                // added to this column, so it holds only the four rows above.
                SecondLG = (SynApproachsUnit.TSLaneGroup)node.GetLG(appID, curSimDir);
                if (SecondLG != null)
                {
                    this.FReportImage.AddRowString(GrapHelpUnit.GrapHelpUnitUnit.MovementStr(appID, curSimDir));
                    SecondApp = SecondLG.SLaneGroupSApproach();
                    // The lane configuration text starts as the lane count formatted by dStr and
                    // is then marked for sharing.
                    approachString = GrapHelpUnit.GrapHelpUnitUnit.dStr(SecondLG.mLaneGroupLanesNumber);
                    // GetShareDirections fills posSimDir1 and posSimDir2 by ref; a value of 0
                    // means no direction and skips the lane group lookup for that side.
                    SecondLG.SLaneGroupSApproach().GetShareDirections(curSimDir, ref posSimDir1, ref posSimDir2);

                    // A shared group on the posSimDir2 side puts "<" in front and one on the
                    // posSimDir1 side appends ">"; for example, if dStr gives "1" and both sides
                    // are shared, the text is "<1>".
                    if (posSimDir2 != 0 && SecondApp.lngrps[(int)posSimDir2].mIsSharedBySettings)
                        approachString = "<" + approachString;
                    if (posSimDir1 != 0 && SecondApp.lngrps[(int)posSimDir1].mIsSharedBySettings)
                        approachString = approachString + ">";
                    this.FReportImage.AddRowString(approachString);
                    this.FReportImage.AddRowInteger(SecondLG.laneGroupScenario.mLaneGroupVolume, 0);
                    this.FReportImage.AddRowInteger(SynTIAIntegrationDM.SynTIAIntegrationDMUnit.GetFutureVolume(SecondLG), 0);

                    futureAdjFlowRate = 0;
                    // With a period of 30 minutes or more the factor row shows 100 with no
                    // decimals and the flow row uses the plain future volume; for example, 15
                    // minutes shows the lane group's own factor with two decimals and uses
                    // GetFutureAdjustedFlowRate instead.
                    if (this.FReportWriterNet.networkScenario.mAnalysisPeriodMins >= 30)
                    {
                        this.FReportImage.AddRowInteger(100, 0);
                        futureAdjFlowRate = SynTIAIntegrationDM.SynTIAIntegrationDMUnit.GetFutureVolume(SecondLG);
                    }
                    else
                    {
                        this.FReportImage.AddRowInteger(SecondLG.GetPeakHourFactor(), 2);
                        futureAdjFlowRate = SynTIAIntegrationDM.SynTIAIntegrationDMUnit.GetFutureAdjustedFlowRate(SecondLG);
                    }

                    this.FReportImage.AddRowInteger(SecondLG.laneGroupScenario.mHeavyVehicles, 0);
                    this.FReportImage.AddRowInteger(futureAdjFlowRate, 0);

                    this.FReportImage.AddRowInteger(SecondLG.mLaneGroupLanesNumber, 0);
                    // Running sum of lane counts over all columns that have a lane group.
                    totalLaneUsed_I = totalLaneUsed_I + SecondLG.mLaneGroupLanesNumber;

                    // Part for the second row:

                    // Get approach name:
                    approachName = GrapHelpUnit.GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[(int)appID - 1];
                    // Both lookups subtract 1, treating appID and the direction as one-based; for
                    // example, appID 1 reads label index 0, and the label is joined with the
                    // direction string to name the movement record to match.
                    string approachName_exclusiveTurns = GrapHelpUnit.GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[appID - 1] + GrapHelpUnit.GrapHelpUnitUnit.SIM_DIRECTION_STRINGS[(int)curSimDir - 1];
                    // numLanes holds the number of approaches in the record here and is the bound
                    // of the search loop below.
                    numLanes = curHCM6thInStructPtrAWSCRecord.Value.IntersectionInformation.numberOfApproaches;

                    // Go through the list of approaches to find the current approach:
                    curAppIdx = 0;
                    // Scans every approach in the record for the one whose name equals this
                    // column's approach label; the null-coalescing compares a null name as an
                    // empty string.
                    for (; curAppIdx < numLanes; curAppIdx++)
                    {
                        // Go through mApproach to get GrapHelpUnit.APPROACH_WORLD_POINT_LABELS
                        strHelper = AdditionalClasses.DelphiFunctions.SbyteArrayToString(curHCM6thInStructPtrAWSCRecord.Value.IntersectionInformation.approachesAtIntersection[curAppIdx].recordName);
                        if ((approachName ?? "") == (strHelper ?? ""))
                        {
                            // Found the approach, now loop on the lanes
                            curNumLanes = curHCM6thInStructPtrAWSCRecord.Value.IntersectionInformation.approachesAtIntersection[curAppIdx].numberOfLanes;
                            curLaneIdx_GrpHlpUnit = 0;
                            // Within the matched approach, each lane slot is checked for a
                            // movement record whose name equals the label plus direction.
                            for (; curLaneIdx_GrpHlpUnit < curNumLanes; curLaneIdx_GrpHlpUnit++)
                            {
                                // Make sure that the current lane provided is in the correct direction
                                strHelper = AdditionalClasses.DelphiFunctions.SbyteArrayToString(curHCM6thInStructPtrAWSCRecord.Value.IntersectionInformation.approachesAtIntersection[curAppIdx].movementsAtIntersection[curLaneIdx_GrpHlpUnit].recordName);
                                if ((strHelper ?? "") == (approachName_exclusiveTurns ?? ""))
                                {
                                    // Do not add a column when lane is not 1 (lane==0 is lane 1)
                                    if (curLaneIdx_GrpHlpUnit == 0)
                                    {
                                        // Get approach name:
                                        this.FReportImage.AddRowString(approachName);
                                        // The opposing and conflicting approach names are sbyte
                                        // buffers in the record and are converted; their lane
                                        // counts are integers turned into text.
                                        this.FReportImage.AddRowString(AdditionalClasses.DelphiFunctions.SbyteArrayToString(curHCM6thInStructPtrAWSCRecord.Value.IntersectionInformation.approachesAtIntersection[curAppIdx].ApproachRecordName_Opposing));
                                        this.FReportImage.AddRowString((curHCM6thInStructPtrAWSCRecord.Value.IntersectionInformation.approachesAtIntersection[curAppIdx].numberOfLanes_Opposing).ToString());
                                        this.FReportImage.AddRowString(AdditionalClasses.DelphiFunctions.SbyteArrayToString(curHCM6thInStructPtrAWSCRecord.Value.IntersectionInformation.approachesAtIntersection[curAppIdx].ApproachRecordName_conflictingLeft));
                                        this.FReportImage.AddRowString((curHCM6thInStructPtrAWSCRecord.Value.IntersectionInformation.approachesAtIntersection[curAppIdx].numberOfLanes_ConflictingLeft).ToString());
                                        this.FReportImage.AddRowString(AdditionalClasses.DelphiFunctions.SbyteArrayToString(curHCM6thInStructPtrAWSCRecord.Value.IntersectionInformation.approachesAtIntersection[curAppIdx].ApproachRecordName_conflictingRight));
                                        this.FReportImage.AddRowString((curHCM6thInStructPtrAWSCRecord.Value.IntersectionInformation.approachesAtIntersection[curAppIdx].numberOfLanes_ConflictingRight).ToString());
                                        //Save height as we gonna utilize that space for lane capacity/delay since it's calculated independently
                                        this.FReportImage.AddRowString(curHCM6thInStructPtrAWSCRecord.Value.IntersectionInformation.approachesAtIntersection[curAppIdx].controlDelay_approach.ToString());
                                        this.FReportImage.AddRowString(curHCM6thInStructPtrAWSCRecord.Value.IntersectionInformation.approachesAtIntersection[curAppIdx].levelOfService_approach.ToString());

                                        // Setting this prevents the filler block after the search
                                        // from adding another set of rows for the same column.
                                        alreadyMatched = true;
                                    }
                                    else
                                    {
                                        // Need to add row string that's already filled this row
                                        this.FReportImage.AddRowString(string.Empty);
                                        // A match at a lane index other than 0 writes empty rows
                                        // in place of the approach details, so the approach block
                                        // is filled only from the first lane slot.
                                        this.FReportImage.AddRowString(string.Empty);
                                        this.FReportImage.AddRowString(string.Empty);
                                        this.FReportImage.AddRowString(string.Empty);
                                        this.FReportImage.AddRowString(string.Empty);
                                        this.FReportImage.AddRowString(string.Empty);
                                        this.FReportImage.AddRowString(string.Empty);
                                        this.FReportImage.AddRowString(string.Empty);
                                        this.FReportImage.AddRowString(string.Empty);
                                        this.FReportImage.AddRowString(" ");
                                        alreadyMatched = true;
                                    }
                                }
                            }
                        }
                    }

                    // No movement record matched this column's label and direction, so filler rows
                    // are written in place of the approach block.
                    if (!alreadyMatched)
                    {
                        // Need to add row string that's already filled this row
                        this.FReportImage.AddRowString(string.Empty);
                        this.FReportImage.AddRowString(string.Empty);
                        this.FReportImage.AddRowString(string.Empty);
                        this.FReportImage.AddRowString(string.Empty);
                        this.FReportImage.AddRowString(string.Empty);
                        this.FReportImage.AddRowString(string.Empty);
                        this.FReportImage.AddRowString(string.Empty);
                        this.FReportImage.AddRowString(string.Empty);
                        this.FReportImage.AddRowString(string.Empty);
                        this.FReportImage.AddRowString(" ");
                    }
                }
            }

            // Moves the cursor below the longest column before the lane table section begins.
            this.FReportImage.SetCurAfterLastRow();
            this.FReportImage.StartNewSection();
            this.FReportImage.AddCurRowFormat(SynReportImgUnit.TLineFormat.lfNewSection);
            // Twenty lane labels, matched one to one by the twenty rows each lane column adds
            // below.
            this.FReportImage.AddRowString("Lane");
            this.FReportImage.AddRowString("Vol Left, %");
            this.FReportImage.AddRowString("Vol Thru, %");
            this.FReportImage.AddRowString("Vol Right, %");
            this.FReportImage.AddRowString("Sign Control");
            this.FReportImage.AddRowString("Traffic Vol by Lane");
            this.FReportImage.AddRowString("LT Vol");
            this.FReportImage.AddRowString("Through Vol");
            this.FReportImage.AddRowString("RT Vol");
            this.FReportImage.AddRowString("Lane Flow Rate");
            this.FReportImage.AddRowString("Geometry Grp");
            this.FReportImage.AddRowString("Degree of Util (X)");
            this.FReportImage.AddRowString("Departure Headway (Hd)");
            this.FReportImage.AddRowString("Convergence, Y/N");
            this.FReportImage.AddRowString("Cap");
            this.FReportImage.AddRowString("Service Time");
            this.FReportImage.AddRowString("HCM Lane V/C Ratio");
            this.FReportImage.AddRowString("HCM Control Delay, s/veh");
            this.FReportImage.AddRowString("HCM Lane LOS");
            this.FReportImage.AddRowString("HCM 95th-tile Q");
            this.FReportImage.SetSectionBottom();
            this.FReportImage.FinishFirstColumn();

            this.FReportImage.AddTabs6();
            // The footnote set is cleared before the lane columns are written.
            this.FFootNotes = default(AdditionalClasses.SetOf<TFootNotesEnum>);

            GrapHelpUnit.GrapHelpUnitUnit.ResetbOverridden();

            // Since we're here, we're going to also create a table
            // to show details about the lane potential capacity
            numLanes = curHCM6thInStructPtrAWSCRecord.Value.IntersectionInformation.numberOfApproaches;
            // The lane table walks the calculation record directly, not the report columns, so it
            // gets one column per lane of every approach in the record.
            curAppIdx = 0;

            // Go through the list of approaches:
            for (; curAppIdx < numLanes; curAppIdx++)
            {
                // Go through mApproach to get GrapHelpUnit.APPROACH_WORLD_POINT_LABELS
                laneLabel = AdditionalClasses.DelphiFunctions.SbyteArrayToString(curHCM6thInStructPtrAWSCRecord.Value.IntersectionInformation.approachesAtIntersection[curAppIdx].recordName);
                curNumLanes = curHCM6thInStructPtrAWSCRecord.Value.IntersectionInformation.approachesAtIntersection[curAppIdx].numberOfLanes;
                curLaneIdx_GrpHlpUnit = 0;
                // Each lane becomes its own column.
                for (; curLaneIdx_GrpHlpUnit < curNumLanes; curLaneIdx_GrpHlpUnit++)
                {
                    // The cursor returns to the top row of the lane section before a new column
                    // starts, so each lane column lines up with the lane labels.
                    this.FReportImage.ToSectionTopRow();
                    this.FReportImage.StartColumn();

                    // The lane label is the approach record name plus "Ln" and the one-based lane
                    // number; for example, lane index 1 of approach X gives "XLn2".
                    this.FReportImage.AddRowString(laneLabel + "Ln" + (curLaneIdx_GrpHlpUnit + 1).ToString());
                    // Proportions are scaled to percent and rounded away from zero; for example,
                    // 0.125 becomes 12.5 and then 13, shown as "13%".
                    this.FReportImage.AddRowString(Math.Round(System.Convert.ToDouble(curHCM6thInStructPtrAWSCRecord.Value.IntersectionInformation.approachesAtIntersection[curAppIdx].lanesAtIntersection[curLaneIdx_GrpHlpUnit].proportionOfLeftTurningVehicles * 100), MidpointRounding.AwayFromZero) + "%");
                    this.FReportImage.AddRowString(Math.Round(System.Convert.ToDouble(curHCM6thInStructPtrAWSCRecord.Value.IntersectionInformation.approachesAtIntersection[curAppIdx].lanesAtIntersection[curLaneIdx_GrpHlpUnit].proportionOfThruVehicles * 100), MidpointRounding.AwayFromZero) + "%");
                    this.FReportImage.AddRowString(Math.Round(System.Convert.ToDouble(curHCM6thInStructPtrAWSCRecord.Value.IntersectionInformation.approachesAtIntersection[curAppIdx].lanesAtIntersection[curLaneIdx_GrpHlpUnit].proportionOfRightTurningVehicles * 100), MidpointRounding.AwayFromZero) + "%");
                    this.FReportImage.AddRowString("Stop");

                    // Get Volume of the lane
                    conflictFlowBlocked = Math.Round(System.Convert.ToDouble(curHCM6thInStructPtrAWSCRecord.Value.IntersectionInformation.approachesAtIntersection[curAppIdx].lanesAtIntersection[curLaneIdx_GrpHlpUnit].volume), MidpointRounding.AwayFromZero);

                    // The lane volume is rounded once when stored, so the turning volumes below
                    // are computed from the rounded volume.
                    this.FReportImage.AddRowString(System.Convert.ToString(Math.Round(conflictFlowBlocked, MidpointRounding.AwayFromZero)));
                    // Turning volume is the rounded volume times the proportion, rounded again;
                    // for example, a volume of 203.4 is stored as 203, and 203 × 0.25 = 50.75 is
                    // shown as 51.
                    this.FReportImage.AddRowString(System.Convert.ToString(Math.Round(System.Convert.ToDouble(conflictFlowBlocked * curHCM6thInStructPtrAWSCRecord.Value.IntersectionInformation.approachesAtIntersection[curAppIdx].lanesAtIntersection[curLaneIdx_GrpHlpUnit].proportionOfLeftTurningVehicles), MidpointRounding.AwayFromZero)));
                    this.FReportImage.AddRowString(System.Convert.ToString(Math.Round(System.Convert.ToDouble(conflictFlowBlocked * curHCM6thInStructPtrAWSCRecord.Value.IntersectionInformation.approachesAtIntersection[curAppIdx].lanesAtIntersection[curLaneIdx_GrpHlpUnit].proportionOfThruVehicles), MidpointRounding.AwayFromZero)));
                    this.FReportImage.AddRowString(System.Convert.ToString(Math.Round(System.Convert.ToDouble(conflictFlowBlocked * curHCM6thInStructPtrAWSCRecord.Value.IntersectionInformation.approachesAtIntersection[curAppIdx].lanesAtIntersection[curLaneIdx_GrpHlpUnit].proportionOfRightTurningVehicles), MidpointRounding.AwayFromZero)));

                    // Get Lane flow rate
                    laneUtilizationRatio = Math.Round(System.Convert.ToDouble(curHCM6thInStructPtrAWSCRecord.Value.IntersectionInformation.approachesAtIntersection[curAppIdx].lanesAtIntersection[curLaneIdx_GrpHlpUnit].laneFlowRate), MidpointRounding.AwayFromZero);
                    // The same rounded flow rate is kept in laneUtilizationRatio and reused as the
                    // numerator of the lane V/C ratio.
                    this.FReportImage.AddRowString(System.Convert.ToString(Math.Round(System.Convert.ToDouble(curHCM6thInStructPtrAWSCRecord.Value.IntersectionInformation.approachesAtIntersection[curAppIdx].lanesAtIntersection[curLaneIdx_GrpHlpUnit].laneFlowRate), MidpointRounding.AwayFromZero)));

                    // Get Geometry Grp, aka GeometryGroupCode
                    this.FReportImage.AddRowString(System.Convert.ToString(Math.Round(System.Convert.ToDouble(curHCM6thInStructPtrAWSCRecord.Value.IntersectionInformation.approachesAtIntersection[curAppIdx].GeometryGroupCode), MidpointRounding.AwayFromZero)));

                    // StringUtilsRoundTo takes the value by ref and rounds to three decimals for
                    // display.
                    this.FReportImage.AddRowString(System.Convert.ToString(StringUtilsRoundTo(ref curHCM6thInStructPtrAWSCRecord.Value.IntersectionInformation.approachesAtIntersection[curAppIdx].lanesAtIntersection[curLaneIdx_GrpHlpUnit].degreeOfUtilization, 3)));
                    // Departure headway is printed as stored, without rounding.
                    this.FReportImage.AddRowString(System.Convert.ToString(curHCM6thInStructPtrAWSCRecord.Value.IntersectionInformation.approachesAtIntersection[curAppIdx].lanesAtIntersection[curLaneIdx_GrpHlpUnit].initialDepartureHeadway));

                    // The convergence flag is shown as Yes or No.
                    if (curHCM6thInStructPtrAWSCRecord.Value.IntersectionInformation.approachesAtIntersection[curAppIdx].lanesAtIntersection[curLaneIdx_GrpHlpUnit].flagForConvergence == true)
                    {
                        this.FReportImage.AddRowString("Yes");
                    }
                    else
                    {
                        this.FReportImage.AddRowString("No");
                    }

                    // Capacity is kept in a local because it is both printed and used as the ratio
                    // divisor.
                    laneCapacity = curHCM6thInStructPtrAWSCRecord.Value.IntersectionInformation.approachesAtIntersection[curAppIdx].lanesAtIntersection[curLaneIdx_GrpHlpUnit].capacity;

                    this.FReportImage.AddRowString(System.Convert.ToString(laneCapacity));
                    this.FReportImage.AddRowString(System.Convert.ToString(curHCM6thInStructPtrAWSCRecord.Value.IntersectionInformation.approachesAtIntersection[curAppIdx].lanesAtIntersection[curLaneIdx_GrpHlpUnit].serviceTime));
                    // The V/C ratio is the rounded flow rate over capacity; for example, 450 / 600
                    // gives 0.75. A capacity of zero or less prints "0" instead of dividing.
                    if (laneCapacity > 0)
                    {
                        lanePercentage = laneUtilizationRatio / laneCapacity;
                        this.FReportImage.AddRowString(System.Convert.ToString(StringUtilsRoundTo(ref lanePercentage, 3)));
                    }
                    else
                    {
                        this.FReportImage.AddRowString("0");
                    }

                    // Lane delay, LOS and queue are printed as stored in the record, without
                    // rounding.
                    this.FReportImage.AddRowString(System.Convert.ToString(curHCM6thInStructPtrAWSCRecord.Value.IntersectionInformation.approachesAtIntersection[curAppIdx].lanesAtIntersection[curLaneIdx_GrpHlpUnit].controlDelay));
                    this.FReportImage.AddRowString(System.Convert.ToString(curHCM6thInStructPtrAWSCRecord.Value.IntersectionInformation.approachesAtIntersection[curAppIdx].lanesAtIntersection[curLaneIdx_GrpHlpUnit].levelOfService_lane));
                    this.FReportImage.AddRowString(System.Convert.ToString(curHCM6thInStructPtrAWSCRecord.Value.IntersectionInformation.approachesAtIntersection[curAppIdx].lanesAtIntersection[curLaneIdx_GrpHlpUnit].queueLength));
                }
            }

            // All three sections are rendered together once every lane column has been added.
            this.FReportImage.Render(this.FPrintContext, this.FReportInfo);
        }
    }
}
