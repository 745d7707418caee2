/*
 * Builds two HCM 2010 report pages for one intersection by filling FReportImage column by column
 * and rendering it to FPrintContext. The all-way-stop report confirms the node is an unsignalized
 * all-way stop and runs HCM_AllWayStopControl on an intersection record set up from the node. It
 * then writes a per-movement section, with one column per report column from DoReportSetupColumns,
 * and a per-lane section, with one column per lane of each approach in the calculation result. The
 * bicycle report finds the matching signalized node through the network manager, runs the bike
 * calculation and writes one column per approach. In both reports the row labels form the first
 * column and are finished before the data columns are added, and each data column adds its rows in
 * label order so values line up with their labels.
 */
using System;

using AdditionalClasses;
using HCM2000;
using Synchro.Studio.PortableCore;
using SynchroAppWorkers;
using SynchroStudio.Models.V12;
using SynchroStudio.Models.V12.Core;
using SynchroStudio.Models.V12.ModuleEnums;
using Synchro6thEditsUnit;
using Synchro6thBarriersUnit;
using System.Windows.Interop;
using Synchro.TripGenerationData.Enums;
using static log4net.Appender.ColoredConsoleAppender;


namespace SynReportUnit
{
    public partial class TReportWriter : IDisposable
    {
        #region HCM6 Methods


        #region HCM2010 Methods

        #region HCM2010AWSC

        /// <summary>
        /// Writes the HCM 2010 all-way stop report for node. It returns with nothing rendered when
        /// node is not a TCUnsig or is not an all-way stop, and renders a one-row error page when
        /// the first calculation pass returns 2.
        /// </summary>
        public void DoCreateReportHCM2010AWSC(TCNode oCNode, TCIntersection node)
        {
            HCM2010AWSCNodeEdit.THCM2010AWSCNodeForm AWSCTIAEditform = new HCM2010AWSCNodeEdit.THCM2010AWSCNodeForm();
            int colNum;
            int j;
            GrapHelpUnit.DirectionEnum direction;
            int curApproach;
            SynApproachsUnit.TSLaneGroup curLG;
            SynApproachsUnit.TSApproach tmpApp;
            int approachIdx;
            string stringToSearch;
            int movementIdx;
            string movementStr;
            int laneIdx;
            int laneNum;
            double saveLane;
            double leftVol;
            double thruVol;
            double rightVol;
            double tmpReal;
            double capacity;
            // Starts as null; InitializeIntersectionData fills it through ref, and every later
            // read goes through its Value.
            HCM2010AWSCNodeEdit.HCM2010_InStructPtrAWSC allWayStopAtIntersection = null;
            HCM2010AWSCSupport.HCM2010_AllWaySupport allWaySupport = new HCM2010AWSCSupport.HCM2010_AllWaySupport();
            string stringBeingDefined = string.Empty;
            bool calculationHasBeenPerformed;

            GrapHelpUnit.DirectionEnum shareDir = GrapHelpUnit.DirectionEnum.LN_NONE;
            GrapHelpUnit.DirectionEnum ownDir = GrapHelpUnit.DirectionEnum.LN_NONE;
            string outs = string.Empty;

            // Empties the report image so rows from an earlier report do not mix into this one.
            FReportImage.clear();

            // Check for nil first or it will raise Exception on cast
            if (node is SynchroStudio.Models.V12.Core.TCUnsig == false)
                return;

            // The support object decides whether the unsignalized node is an all-way stop; if not,
            // the method leaves before any title or rows are set.
            if (!allWaySupport.IsCurrentIntersectionAllWayStop(node))
                return;

            FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));

            // Loads the node's data into the calculation record, then copies in the scenario's
            // analysis period in minutes as a double.
            allWaySupport.InitializeIntersectionData(node, ref allWayStopAtIntersection);
            allWayStopAtIntersection.Value.IntersectionInformation.lenghtOfAnalysisPeriod = (double)(FReportWriterNet.networkScenario.mAnalysisPeriodMins);



            // A return value of 2 is taken as a failed calculation: the record's errorMessage
            // bytes become the only row of the page and the method ends.
            int tt = HCM2010AWSCSupport.HCM2010AWSCSupportUnit.HCM_AllWayStopControl(ref allWayStopAtIntersection.Value);
            if (tt == 2)
            {
                FReportImage.title = string.Empty;
                FPrintContext.SetTitle("HCM 2010 AWSC");
                FReportImage.NoColumnHeader();
                FReportImage.AddRowString(DelphiFunctions.SbyteArrayToString(allWayStopAtIntersection.Value.errorMessage));
                FReportImage.Render(FPrintContext, FReportInfo);
                return;

            }

            // After a first pass without the error code, the record is set up again from the node
            // and the calculation run again; the values reported below come from this second run,
            // whose return value is not checked.
            allWaySupport.InitializeIntersectionData(node, ref allWayStopAtIntersection);
            allWayStopAtIntersection.Value.IntersectionInformation.lenghtOfAnalysisPeriod = (double)FReportWriterNet.networkScenario.mAnalysisPeriodMins;


            HCM2010AWSCSupport.HCM2010AWSCSupportUnit.HCM_AllWayStopControl(ref allWayStopAtIntersection.Value);

            // Row labels of the movement section; each data column below must add its rows in this
            // same order.
            FReportImage.title = string.Empty;
            FPrintContext.SetTitle("HCM 2010 AWSC");
            FReportImage.AddRowString("Intersection");
            FReportImage.AddRowString("Intersection Delay, s/veh");
            FReportImage.AddRowString("Intersection LOS");

            FReportImage.AddRowString(string.Empty);

            // Marks the row being started as the start of a new section.
            FReportImage.AddCurRowFormat(SynReportImgUnit.TLineFormat.lfNewSection);

            FReportImage.AddRowString("Movement");
            // laneConfigRow takes the used-row count from just before the Lane Configurations
            // label is added.
            FReportImage.laneConfigRow = FReportImage.UsedRows();

            FReportImage.AddRowString("Lane Configurations");
            FReportImage.AddRowString("Traffic Vol, veh/h");
            FReportImage.AddRowString("Future Vol, veh/h");
            FReportImage.AddRowString("Peak Hour Factor");
            FReportImage.AddRowString("Heavy Vehicles, %");
            FReportImage.AddRowString("Mvmt Flow");
            FReportImage.AddRowString("Number of Lanes");

            FReportImage.AddCurRowFormat(SynReportImgUnit.TLineFormat.lfNewSection);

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

            // After this call the report image holds the column count and, for each column, an
            // approach id and a direction, which the loop below reads.
            DoReportSetupColumns(TReportType.rptHCM2010AWSCDetail, new AdditionalClasses.SetOf<TReportOptionsEnum>(), node);

            colNum = FReportImage.mReportImageColNum;

            // One pass per report column; each pass starts a new column at the first row.
            for (j = 0; j <= colNum - 1; j++)
            {
                FReportImage.StartColumn();
                FReportImage.SetCurFirstRow();

                // Approach ids are used 1-based: the label lookup below subtracts 1 before
                // indexing.
                curApproach = FReportImage.mReportColumnAppId[j];

                direction = FReportImage.mReportColumnDir[j];

                direction = FReportImage.mReportColumnDir[j];

                FReportImage.AddRowString(string.Empty);

                calculationHasBeenPerformed = false;

                // The intersection-wide delay and LOS are written only in the first column; other
                // columns get blanks so their rows stay aligned.
                if (j == 0)
                {
                    FReportImage.AddRowString(System.Convert.ToString(allWayStopAtIntersection.Value.IntersectionInformation.controlDelay_intersection));

                    FReportImage.AddRowString(System.Convert.ToString(allWayStopAtIntersection.Value.IntersectionInformation.levelOfService_intersection));
                }
                else {
                    FReportImage.AddRowString(string.Empty);
                    FReportImage.AddRowString(string.Empty);
                }

                FReportImage.AddRowString(string.Empty);

                // With no lane group for this approach and direction, the column ends after the
                // blank separator row and none of the movement rows are written.
                curLG = (SynApproachsUnit.TSLaneGroup)node.GetLG(curApproach, direction);

                if (curLG != null)
                {
                    FReportImage.AddRowString(GrapHelpUnit.GrapHelpUnitUnit.MovementStr(curApproach, direction));
                    tmpApp = curLG.SLaneGroupSApproach();
                    // The lane count text is marked with "<" in front when the lane group on the
                    // own side is shared by settings and ">" after when the one on the share side
                    // is; for example, if dStr gives "2", both cases give "<2>".
                    outs = GrapHelpUnit.GrapHelpUnitUnit.dStr(curLG.mLaneGroupLanesNumber);
                    curLG.SLaneGroupSApproach().GetShareDirections(direction, ref shareDir, ref ownDir);
                    if (ownDir != GrapHelpUnit.DirectionEnum.LN_NONE)
                    {
                        if (tmpApp.lngrps[(int)ownDir].mIsSharedBySettings)
                            outs = "<" + outs;
                    }
                    if (shareDir != GrapHelpUnit.DirectionEnum.LN_NONE)
                    {
                        if (tmpApp.lngrps[(int)shareDir].mIsSharedBySettings)
                            outs += ">";
                    }

                    FReportImage.AddRowString(outs);
                    FReportImage.AddRowInteger(curLG.laneGroupScenario.mLaneGroupVolume, 0);
                    FReportImage.AddRowInteger(SynTIAIntegrationDM.SynTIAIntegrationDMUnit.GetFutureVolume(curLG), 0);

                    int tmpAdjVol;
                    // For analysis periods of 30 minutes or more the factor row is the fixed value
                    // 100 and the flow row uses the unadjusted future volume; for shorter periods,
                    // such as 15 minutes, the lane group's own peak hour factor is written with 2
                    // as the second argument and the flow row uses the future adjusted flow rate.
                    if (FReportWriterNet.networkScenario.mAnalysisPeriodMins >= 30)
                    {
                        FReportImage.AddRowInteger(100, 0);
                        tmpAdjVol = SynTIAIntegrationDM.SynTIAIntegrationDMUnit.GetFutureVolume(curLG);
                    }
                    else
                    {
                        FReportImage.AddRowInteger(curLG.GetPeakHourFactor(), 2);
                        tmpAdjVol = SynTIAIntegrationDM.SynTIAIntegrationDMUnit.GetFutureAdjustedFlowRate(curLG);
                    }

                    FReportImage.AddRowInteger(curLG.laneGroupScenario.mHeavyVehicles, 0);

                    FReportImage.AddRowInteger(tmpAdjVol, 0);
                    FReportImage.AddRowInteger(curLG.mLaneGroupLanesNumber, 0);

                    // The movement key is the approach label plus the direction string, both taken
                    // from 1-based values; it is matched first against each approach's recordName
                    // and then against the movement recordName of each lane in that approach.
                    stringToSearch = GrapHelpUnit.GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[curApproach - 1];
                    stringBeingDefined = GrapHelpUnit.GrapHelpUnitUnit.SIM_DIRECTION_STRINGS[(int)direction - 1];
                    movementStr = stringToSearch + stringBeingDefined;
                    movementIdx = allWayStopAtIntersection.Value.IntersectionInformation.numberOfApproaches;
                    for (approachIdx = 0; approachIdx <= movementIdx - 1; approachIdx++)
                    {
                        outs = DelphiFunctions.SbyteArrayToString(allWayStopAtIntersection.Value.IntersectionInformation.approachesAtIntersection[approachIdx].recordName);
                        if (stringToSearch == outs)
                        {
                            laneIdx = allWayStopAtIntersection.Value.IntersectionInformation.approachesAtIntersection[approachIdx].numberOfLanes;

                            for (laneNum = 0; laneNum <= laneIdx - 1; laneNum++)
                            {
                                if (DelphiFunctions.SbyteArrayToString(allWayStopAtIntersection.Value.IntersectionInformation.approachesAtIntersection[approachIdx].movementsAtIntersection[laneNum].recordName) == movementStr)
                                {
                                    // A match on the first lane writes the approach-level rows; a
                                    // match on a later lane writes blanks instead, and both cases
                                    // mark the column as done.
                                    if (laneNum == 0)
                                    {
                                        FReportImage.AddRowString(stringToSearch);
                                        FReportImage.AddRowString(DelphiFunctions.SbyteArrayToString(allWayStopAtIntersection.Value.IntersectionInformation.approachesAtIntersection[approachIdx].ApproachRecordName_Opposing));
                                        FReportImage.AddRowString(System.Convert.ToString(allWayStopAtIntersection.Value.IntersectionInformation.approachesAtIntersection[approachIdx].numberOfLanes_Opposing));
                                        FReportImage.AddRowString(DelphiFunctions.SbyteArrayToString(allWayStopAtIntersection.Value.IntersectionInformation.approachesAtIntersection[approachIdx].ApproachRecordName_conflictingLeft));
                                        FReportImage.AddRowString(System.Convert.ToString(allWayStopAtIntersection.Value.IntersectionInformation.approachesAtIntersection[approachIdx].numberOfLanes_ConflictingLeft));
                                        FReportImage.AddRowString(DelphiFunctions.SbyteArrayToString(allWayStopAtIntersection.Value.IntersectionInformation.approachesAtIntersection[approachIdx].ApproachRecordName_conflictingRight));
                                        FReportImage.AddRowString(System.Convert.ToString(allWayStopAtIntersection.Value.IntersectionInformation.approachesAtIntersection[approachIdx].numberOfLanes_ConflictingRight));
                                        FReportImage.AddRowString(System.Convert.ToString(allWayStopAtIntersection.Value.IntersectionInformation.approachesAtIntersection[approachIdx].controlDelay_approach));
                                        FReportImage.AddRowString(allWayStopAtIntersection.Value.IntersectionInformation.approachesAtIntersection[approachIdx].levelOfService_approach.ToString());
                                        calculationHasBeenPerformed = true;
                                    }
                                    else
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
                                        calculationHasBeenPerformed = true;
                                    }
                                }

                            }
                        }

                    }

                    // When no approach or lane matched, blank rows fill the approach part so the
                    // column has as many rows as a matched one.
                    if (!calculationHasBeenPerformed)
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

            //Sim Reporting
            FReportImage.SetCurAfterLastRow();
            // Per-lane section: its label column is built here, and each lane gets its own data
            // column below.
            FReportImage.StartNewSection();

            FReportImage.AddCurRowFormat(SynReportImgUnit.TLineFormat.lfNewSection);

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
            // Footnotes start empty for this report.
            FFootNotes = new AdditionalClasses.SetOf<TFootNotesEnum>();


            GrapHelpUnit.GrapHelpUnitUnit.ResetbOverridden();

            movementIdx = allWayStopAtIntersection.Value.IntersectionInformation.numberOfApproaches;

            // Columns follow the calculation's approach order and, inside each approach, its lane
            // order; each lane moves back to the section's top row before starting its column.
            for (approachIdx = 0; approachIdx <= movementIdx - 1; approachIdx++)
            {
                outs = DelphiFunctions.SbyteArrayToString(allWayStopAtIntersection.Value.IntersectionInformation.approachesAtIntersection[approachIdx].recordName);
                laneIdx = allWayStopAtIntersection.Value.IntersectionInformation.approachesAtIntersection[approachIdx].numberOfLanes;

                for (laneNum = 0; laneNum <= laneIdx - 1; laneNum++)
                {
                    FReportImage.ToSectionTopRow();
                    FReportImage.StartColumn();
                    movementStr = DelphiFunctions.SbyteArrayToString(allWayStopAtIntersection.Value.IntersectionInformation.approachesAtIntersection[approachIdx].movementsAtIntersection[laneNum].recordName);

                    // Lane label is the approach record name, then "Ln", then the 1-based lane
                    // number.
                    FReportImage.AddRowString(outs + "Ln" + System.Convert.ToString(laneNum + 1));
                    // Proportions become whole percentages rounded away from zero, for example
                    // 0.125 gives 12.5, written as "13%".
                    FReportImage.AddRowString(System.Convert.ToString(System.Math.Round(System.Convert.ToDouble(allWayStopAtIntersection.Value.IntersectionInformation.approachesAtIntersection[approachIdx].lanesAtIntersection[laneNum].proportionOfLeftTurningVehicles * 100), MidpointRounding.AwayFromZero)) + "%");
                    FReportImage.AddRowString(System.Convert.ToString(System.Math.Round(System.Convert.ToDouble(allWayStopAtIntersection.Value.IntersectionInformation.approachesAtIntersection[approachIdx].lanesAtIntersection[laneNum].proportionOfThruVehicles * 100), MidpointRounding.AwayFromZero)) + "%");
                    FReportImage.AddRowString(System.Convert.ToString(System.Math.Round(System.Convert.ToDouble(allWayStopAtIntersection.Value.IntersectionInformation.approachesAtIntersection[approachIdx].lanesAtIntersection[laneNum].proportionOfRightTurningVehicles * 100), MidpointRounding.AwayFromZero)) + "%");
                    FReportImage.AddRowString("Stop");

                    // The lane volume is rounded first and each turn volume is the rounded volume
                    // times its proportion, rounded again; for 249.6 with proportions 0.25, 0.5
                    // and 0.25 this gives 250, 63, 125 and 63, so the three parts can add up to
                    // more than the lane total.
                    saveLane = System.Math.Round(System.Convert.ToDouble(allWayStopAtIntersection.Value.IntersectionInformation.approachesAtIntersection[approachIdx].lanesAtIntersection[laneNum].volume), MidpointRounding.AwayFromZero);
                    FReportImage.AddRowString(System.Convert.ToString(System.Math.Round(saveLane, MidpointRounding.AwayFromZero)));

                    leftVol = System.Math.Round(System.Convert.ToDouble(saveLane * allWayStopAtIntersection.Value.IntersectionInformation.approachesAtIntersection[approachIdx].lanesAtIntersection[laneNum].proportionOfLeftTurningVehicles), MidpointRounding.AwayFromZero);
                    FReportImage.AddRowString(System.Convert.ToString(System.Math.Round(leftVol, MidpointRounding.AwayFromZero)));

                    thruVol = System.Math.Round(System.Convert.ToDouble(saveLane * allWayStopAtIntersection.Value.IntersectionInformation.approachesAtIntersection[approachIdx].lanesAtIntersection[laneNum].proportionOfThruVehicles), MidpointRounding.AwayFromZero);
                    FReportImage.AddRowString(System.Convert.ToString(System.Math.Round(thruVol, MidpointRounding.AwayFromZero)));

                    rightVol = System.Math.Round(System.Convert.ToDouble(saveLane * allWayStopAtIntersection.Value.IntersectionInformation.approachesAtIntersection[approachIdx].lanesAtIntersection[laneNum].proportionOfRightTurningVehicles), MidpointRounding.AwayFromZero);
                    FReportImage.AddRowString(System.Convert.ToString(System.Math.Round(rightVol, MidpointRounding.AwayFromZero)));

                    // tmpReal keeps the rounded lane flow rate for the v/c ratio computed below.
                    tmpReal = System.Math.Round(System.Convert.ToDouble(allWayStopAtIntersection.Value.IntersectionInformation.approachesAtIntersection[approachIdx].lanesAtIntersection[laneNum].laneFlowRate), MidpointRounding.AwayFromZero);
                    FReportImage.AddRowString(System.Convert.ToString(System.Math.Round(System.Convert.ToDouble(allWayStopAtIntersection.Value.IntersectionInformation.approachesAtIntersection[approachIdx].lanesAtIntersection[laneNum].laneFlowRate), MidpointRounding.AwayFromZero)));

                    FReportImage.AddRowString(System.Convert.ToString(System.Math.Round(System.Convert.ToDouble(allWayStopAtIntersection.Value.IntersectionInformation.approachesAtIntersection[approachIdx].GeometryGroupCode), MidpointRounding.AwayFromZero)));

                    // Rounder takes its value by ref and rounds it to 3 places.
                    double tmpX = allWayStopAtIntersection.Value.IntersectionInformation.approachesAtIntersection[approachIdx].lanesAtIntersection[laneNum].degreeOfUtilization;
                    FReportImage.AddRowString(System.Convert.ToString(Rounder(ref tmpX, 3)));


                    FReportImage.AddRowString(System.Convert.ToString(allWayStopAtIntersection.Value.IntersectionInformation.approachesAtIntersection[approachIdx].lanesAtIntersection[laneNum].initialDepartureHeadway));

                    if (allWayStopAtIntersection.Value.IntersectionInformation.approachesAtIntersection[approachIdx].lanesAtIntersection[laneNum].flagForConvergence == true)
                    {
                        FReportImage.AddRowString("Yes");
                    }
                    else
                    {
                        FReportImage.AddRowString("No");
                    }

                    capacity = allWayStopAtIntersection.Value.IntersectionInformation.approachesAtIntersection[approachIdx].lanesAtIntersection[laneNum].capacity;
                    FReportImage.AddRowString(System.Convert.ToString(capacity));

                    FReportImage.AddRowString(System.Convert.ToString(allWayStopAtIntersection.Value.IntersectionInformation.approachesAtIntersection[approachIdx].lanesAtIntersection[laneNum].serviceTime));
                    // The v/c ratio divides the rounded flow rate by the capacity, for example 450
                    // / 900 gives 0.5; a capacity of zero or less writes "0" instead of dividing.
                    if (capacity > 0)
                    {
                        double xratio1 = tmpReal / capacity;
                        FReportImage.AddRowString(System.Convert.ToString(Rounder(ref xratio1, 3)));
                    }
                    else
                    {
                        FReportImage.AddRowString("0");
                    }

                    FReportImage.AddRowString(System.Convert.ToString(allWayStopAtIntersection.Value.IntersectionInformation.approachesAtIntersection[approachIdx].lanesAtIntersection[laneNum].controlDelay));
                    FReportImage.AddRowString(System.Convert.ToString(allWayStopAtIntersection.Value.IntersectionInformation.approachesAtIntersection[approachIdx].lanesAtIntersection[laneNum].levelOfService_lane));
                    FReportImage.AddRowString(System.Convert.ToString(allWayStopAtIntersection.Value.IntersectionInformation.approachesAtIntersection[approachIdx].lanesAtIntersection[laneNum].queueLength));



                }


            }

            // Sends the two sections built above to the print context.
            FReportImage.Render(FPrintContext, FReportInfo);
        }
        #endregion


        #region HCM2010 Bikes
        /// <summary>
        /// Writes the HCM 2010 signalized bicycle report for node, with one column per approach; it
        /// returns with nothing rendered when the node is not signalized or either bicycle step
        /// fails.
        /// </summary>
        public void DoCreateReportHCM2010Bicycle(TCNode oCNode, TCIntersection node)
        {

            int j;

            int approach;
            HCM2010Bicycle.HCM2010_SIM_Bicycle bikeSIM = new HCM2010Bicycle.HCM2010_SIM_Bicycle();
            HCM2010Bicycle.HCM2010_SIM_BicycleLane bikeLane;


            FReportImage.clear();
            SignalUnit.TSignalized signalized;
            // The signalized object is found in the network manager's node list at node.mNodeId;
            // if the entry there is not a TSignalized, the method ends.
            if (NetManagerUnit.NetManagerUnitUnit.gNetManager.mNodes[(int)node.mNodeId] is SignalUnit.TSignalized == true)
            {
                signalized = (SignalUnit.TSignalized)NetManagerUnit.NetManagerUnitUnit.gNetManager.mNodes[(int)node.mNodeId];
            }
            else
            {
                return;
            }

            string units;
            int roundingFactor;

            bikeSIM = new HCM2010Bicycle.HCM2010_SIM_Bicycle();
            // Reads the bike inputs from the signalized node and then calculates; a false result
            // from either call ends the method before a title is set.
            if (!bikeSIM.ReadBikeParameters(signalized))
                return;
            if (!bikeSIM.CalculateHCM2010Bicycle(signalized))
                return;

            FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));

            // Metric networks label widths in metres and pass 2 as the width rows' second
            // argument; other networks use feet and 1.
            if (NetManagerUnit.NetManagerUnitUnit.gNetManager.NetIsMetric() == true)
            {
                units = " (m)";
                roundingFactor = 2;
            }
            else
            {
                units = " (ft)";
                roundingFactor = 1;
            }


            FReportImage.title = string.Empty;
            FPrintContext.SetTitle("HCM 2010 Signals-Bicycles");
            FReportImage.AddRowString("Approach");
            FReportImage.AddRowString("Bicycle Flow Rate (bike/h)");
            FReportImage.AddRowString("Total Flow Rate (veh/h)");
            FReportImage.AddRowString("Effct. Green for Bike (s)");
            FReportImage.AddRowString("Cross Street Width" + units);
            FReportImage.AddRowString("Through Lanes Number");
            FReportImage.AddRowString("Through Lane Width" + units);
            FReportImage.AddRowString("Bicycle Lane Width" + units);
            FReportImage.AddRowString("Paved Shoulder Width" + units);
            FReportImage.AddRowString("Curb Is Present?");
            FReportImage.AddRowString("On Street Parking?");
            FReportImage.AddRowString("Bicycle Lane Capacity (bike/h)");
            FReportImage.AddRowString("Bicycle Delay (s/bike)");
            FReportImage.AddRowString("Bicycle Compliance");
            FReportImage.AddRowString("Bicycle LOS Score");
            FReportImage.AddRowString("Bicycle LOS");
            FReportImage.SetSectionBottom();

            FReportImage.FinishFirstColumn();

            FReportImage.AddTabs6();

            // Columns are laid out for the signalized bicycle report type with an empty option
            // set; each column supplies the approach id read below.
            DoReportSetupColumns(TReportType.rptHCM2010SignalizedBicycles, new AdditionalClasses.SetOf<TReportOptionsEnum>(), node);
            // Any exception from the column loop is passed to PrepareAndRaiseException at critical
            // level; the render call after the block runs only if that call returns.
            try
            {
                for (j = 0; j <= FReportImage.mReportImageColNum - 1; j++)
                {
                    FReportImage.StartColumn();
                    FReportImage.SetCurFirstRow();

                    approach = FReportImage.mReportColumnAppId[j];

                    // The bicycle lane list is indexed directly by the approach id, while the
                    // approach label array is indexed by the id minus 1.
                    bikeLane = bikeSIM.mBicycleLanes[approach];

                    FReportImage.AddRowString(GrapHelpUnit.GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[approach - 1]);
                    FReportImage.AddRowInteger(bikeLane.mBicycleFlowRate, 0);
                    FReportImage.AddRowInteger(bikeLane.mVehTotalFlowRate, 0);
                    FReportImage.AddRowInteger(bikeLane.mBicycleEffGreenTime, 1);



                    // The cross street width is an overridable value, so it is turned into an int
                    // through OverridableToInt before it is written.
                    FReportImage.AddRowInteger(GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(bikeLane.mCrossStreetWidth), roundingFactor);
                    FReportImage.AddRowInteger((int)bikeLane.mThroughLanesNumber, 0);
                    FReportImage.AddRowInteger((int)bikeLane.mThroughLaneWidth, roundingFactor);
                    FReportImage.AddRowInteger((int)bikeLane.mBicycleLaneWidth, roundingFactor);
                    FReportImage.AddRowInteger((int)bikeLane.mPavedShoulderWidth, roundingFactor);

                    if (bikeLane.mCurbIsPresent == true)
                    {
                        FReportImage.AddRowString("Yes");
                    }
                    else
                    {
                        FReportImage.AddRowString("No");
                    }
                    if (bikeLane.mOnStreetParking == true)
                    {
                        FReportImage.AddRowString("Yes");
                    }
                    else
                    {
                        FReportImage.AddRowString("No");
                    }

                    FReportImage.AddRowInteger((int)bikeLane.mBicycleLaneCapacity, 0);
                    // The delay is scaled by 10 and rounded away from zero, with 1 passed as the
                    // second argument; for example 23.46 becomes 234.6 and then 235.
                    FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(bikeLane.mBicycleDelay * 10f), MidpointRounding.AwayFromZero), 1);
                    FReportImage.AddRowString(bikeLane.mBicycleCompliance);
                    // The LOS score is scaled by 100 and rounded the same way, with 2 as the
                    // second argument; for example 3.127 becomes 312.7 and then 313.
                    FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(bikeLane.mBicycleLOSScore * 100f), MidpointRounding.AwayFromZero), 2);
                    FReportImage.AddRowString(bikeLane.mBicycleLOS);


                }
            }
            catch (Exception ex)
            {
                CommonExceptionsUnit.CommonExceptionsUnitUnit.PrepareAndRaiseException(ex.Message, "TReportWriter.DoCreateReportHCM2010Bicycle", CommonExceptionsUnit.TExceptionLevel.elCritical, "Main");
            }
            FReportImage.Render(FPrintContext, FReportInfo);

            // Drops the reference to the bicycle calculation once the page has been rendered.
            bikeSIM = null;

        }

        #endregion 
        #endregion


        #endregion 
    }
}
