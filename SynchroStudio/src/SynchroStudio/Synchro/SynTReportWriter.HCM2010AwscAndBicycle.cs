/*
 * Builds two HCM 2010 text reports into the writer's shared report image: a detailed all-way stop
 * (AWSC) report for unsignalized nodes and a bicycle report for signalized nodes. Each method
 * clears writer.FReportImage, checks the node type and runs the calculation. It then writes a
 * label column, lets DoReportSetupColumns pick the data columns and fills each column row by row
 * in the same order as the labels. Finally it renders through writer.FPrintContext and
 * writer.FReportInfo. The label column has to be finished with FinishFirstColumn before the
 * columns are set up and filled.
 */
using System;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudio.Synchro.Views.HCM2010;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioCore.Synchro.DataModels.TIA;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Pointers;
using static SynchroStudioCore.Common.SupportClasses.DelphiFunctions;
#nullable enable

namespace SynchroStudio.Synchro
{
    public partial class SynTReportWriter : ISynReportWriter, IDisposable
    {
        private sealed partial class ReportBuilder
        {
            /// <summary>
            /// Renders only for an unsignalized node that the support class accepts as all-way
            /// stop. A calculation status of 2 shows just the error text. Otherwise it writes two
            /// sections: one column per report movement with intersection and approach results,
            /// then one column per calculated lane. A status of 3 adds the error text as a note
            /// under the tables.
            /// </summary>
            internal void DoCreateReportHCM2010AWSC(SynchroStudioCore.Models.V12.Core.CoreIntersection node)
            {
                // Mi, Ni, Mj and Nj are reused with different meanings. In the movement section Ni
                // is the report column index, Mj the approach index and Mi the lane index. In the
                // lane section Ni holds the current approach's lane count.
                int appId = 0, Mi = default, Ni = default;
                SynchroStudioCore.Common.SupportClasses.DirectionEnum curDir;
                HCM2010AWSCNodeForm hCMAWSC2000NodeForm = new HCM2010AWSCNodeForm();

                SynLaneGroup laneGroup;
                SynApproach approach;

                int totalFutureVolume = default, PHFByIntegerSpeedyCalc = default;
                string appName = string.Empty, approachName = string.Empty, oppositeApproach = string.Empty, appDirName = string.Empty, movementCode = string.Empty;
                SynchroStudioCore.Common.SupportClasses.DirectionEnum straightAppDir;
                int colNumber = default, Mj = default, Nj = default, laneCount = default;

                // Clearing happens before the type check, so a node that is not unsignalized
                // leaves an empty image and nothing is rendered.
                writer.FReportImage.clear();
                if (!(node is SynchroStudioCore.Models.V12.Core.CoreUnsig))
                    return;

                // The instance is needed only for InitializeIntersectionData; the all-way-stop
                // test below is a static call.
                SynchroStudioCore.Synchro.Models.HCM.HCM2010.HCM2010_AWSCSupport hcm2010_AWSCSupport = new();

                // An unsignalized node that is not all-way stop also returns without rendering
                // anything.
                if (!SynchroStudioCore.Synchro.Models.HCM.HCM2010.HCM2010_AWSCSupport.IsCurrentIntersectionAllWayStop(node))
                    return;


                // The secondary title comes from the writer's current node oCNode, not from the
                // node parameter.
                writer.FPrintContext.SetTitle2(((CoreNode)writer.oCNode).GetIntNameEx(true));
                // Stays null until InitializeIntersectionData fills it through the ref argument;
                // every later read goes through .Value.
                HCM2010_InStructPtrAWSC hcm2010AWSCInStructure = null;
                int flag = 0;

                int Rounder(ref double x, int n) => RoundDoubleToInt(Rounded(ref x, n));


                // Loads the node's geometry and volumes into the input structure that the AWSC
                // calculation consumes.
                hcm2010_AWSCSupport.InitializeIntersectionData(node, ref hcm2010AWSCInStructure);

                // The network scenario's analysis period must be copied in before the calculation
                // runs, so the computed results use that period.
                hcm2010AWSCInStructure.Value.IntersectionInformation.lenghtOfAnalysisPeriod = ((CoreNetwork)writer.FReportWriterNet).networkScenario.mAnalysisPeriodMins;
                

                // Runs the AWSC calculation in place on the structure, filling its result fields
                // and returning a status. This method treats 2 as a failure and 3 as results with
                // a note; any other value renders the tables without notes.
                flag = SynchroStudioCore.Synchro.Models.HCM.DllSupportClasses.HCM2010AWSCSupportUnit.HCM_AllWayStopControl(ref hcm2010AWSCInStructure.Value);

                // On failure only the error message is shown, with no column header, and the
                // return skips both tables.
                if (flag == 2)
                {
                    writer.FReportImage.title = string.Empty;
                    writer.FPrintContext.SetTitle("HCM 2010 AWSC");
                    writer.FReportImage.NoColumnHeader();
                    writer.FReportImage.AddRowString(SynchroStudioCore.Common.SupportClasses.DelphiFunctions.SbyteArrayToString(hcm2010AWSCInStructure.Value.errorMessage));
                    writer.FReportImage.Render(writer.FPrintContext, writer.FReportInfo);
                    return;
                }

                // Label column for the movement section. Each data column below adds its rows in
                // this same order, so adding, removing or moving a label means changing every
                // column's AddRow sequence to match.
                writer.FReportImage.title = string.Empty;
                writer.FPrintContext.SetTitle("HCM 2010 AWSC");
                writer.FReportImage.AddRowString("Intersection");
                writer.FReportImage.AddRowString("Intersection Delay, s/veh");
                writer.FReportImage.AddRowString("Intersection LOS");
                writer.FReportImage.AddRowString(string.Empty);
                writer.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                writer.FReportImage.AddRowString("Movement");
                // Records the row index where the "Lane Configurations" label is about to be
                // added, since UsedRows is read before the row exists.
                writer.FReportImage.laneConfigRow = writer.FReportImage.UsedRows();
                writer.FReportImage.AddRowString("Lane Configurations");
                writer.FReportImage.AddRowString("Traffic Vol, veh/h");
                writer.FReportImage.AddRowString("Future Vol, veh/h");
                writer.FReportImage.AddRowString("Peak Hour Factor");
                writer.FReportImage.AddRowString("Heavy Vehicles, %");
                writer.FReportImage.AddRowString("Mvmt Flow");
                writer.FReportImage.AddRowString("Number of Lanes");
                writer.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                writer.FReportImage.AddRowString("Approach");
                writer.FReportImage.AddRowString("Opposing Approach");
                writer.FReportImage.AddRowString("Opposing Lanes");
                writer.FReportImage.AddRowString("Conflicting Approach Left");
                writer.FReportImage.AddRowString("Conflicting Lanes Left");
                writer.FReportImage.AddRowString("Conflicting Approach Right");
                writer.FReportImage.AddRowString("Conflicting Lanes Right");


                writer.FReportImage.AddRowString("HCM Control Delay, s/veh");
                writer.FReportImage.AddRowString("HCM LOS");
                writer.FReportImage.SetSectionBottom();
                writer.FReportImage.FinishFirstColumn();
                // After the label column is closed, this sets mReportImageColNum,
                // mReportColumnAppId and mReportColumnDir, which drive the loop below.
                writer.DoReportSetupColumns(TReportType.rptHCM2010AWSCDetail, default(SetOf<TReportOptionsEnum>), node);

                // Index of the last column; the while loop runs Ni from 0 to this value inclusive.
                // With no columns the value is -1 and the loop is skipped.
                colNumber = writer.FReportImage.mReportImageColNum - 1;
                Ni = 0;
                while (Ni <= colNumber)
                {
                    writer.FReportImage.StartColumn();
                    writer.FReportImage.SetCurFirstRow();
                    // appId is the approach id of the column. straightAppDir and curDir both take
                    // the column's direction.
                    appId = writer.FReportImage.mReportColumnAppId[Ni];
                    straightAppDir = writer.FReportImage.mReportColumnDir[Ni];
                    curDir = writer.FReportImage.mReportColumnDir[Ni];
                    // The blank row lines up with the "Intersection" label.
                    writer.FReportImage.AddRowString(string.Empty);

                    bool flag1 = false;
                    // Intersection delay and LOS appear only in the first column. The other
                    // columns get blanks so their later rows stay aligned with the labels.
                    if (Ni == 0)
                    {
                        writer.FReportImage.AddRowString(Convert.ToString(hcm2010AWSCInStructure.Value.IntersectionInformation.controlDelay_intersection));
                        writer.FReportImage.AddRowString(Convert.ToString(hcm2010AWSCInStructure.Value.IntersectionInformation.levelOfService_intersection));
                    }
                    else
                    {
                        writer.FReportImage.AddRowString(string.Empty);
                        writer.FReportImage.AddRowString(string.Empty);
                    }

                    writer.FReportImage.AddRowString(string.Empty);

                    // When the approach has no lane group for this direction, the column stops
                    // after four rows and gets no movement data.
                    laneGroup = (SynLaneGroup)((CoreNode)node).GetLG(appId, curDir);
                    if (laneGroup != null)
                    {
                        writer.FReportImage.AddRowString(SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.MovementStr(appId, curDir));

                        approach = laneGroup.SLaneGroupSApproach();
                        // movementCode starts from the lane group's lane count formatted by dStr.
                        // It is then marked with "<" if the permitted share direction's lane group
                        // is shared by settings, and ">" if the protected one is. For example, if
                        // dStr gives "2" and both are shared, the code becomes "<2>".
                        movementCode = SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.dStr(laneGroup.mLaneGroupLanesNumber);

                        SynchroStudioCore.Common.SupportClasses.DirectionEnum dirProtected = default, dirPermitted = default;
                        approach.GetShareDirections(curDir, ref dirProtected, ref dirPermitted);
                        // A share direction of 0 means there is none, so it is tested before
                        // indexing lngrps.
                        if (dirPermitted != 0 && approach.lngrps[(int)dirPermitted].mIsSharedBySettings)
                            movementCode = "<" + movementCode;

                        if (dirProtected != 0 && approach.lngrps[(int)dirProtected].mIsSharedBySettings)
                            movementCode += ">";

                        writer.FReportImage.AddRowString(movementCode);

                        writer.FReportImage.AddRowInteger(((CoreLaneGroup)laneGroup).laneGroupScenario.mLaneGroupVolume, 0);

                        writer.FReportImage.AddRowInteger(SynTIAIntegrationDMUnit.GetFutureVolume((CoreLaneGroup)laneGroup), 0);

                        // PHFByIntegerSpeedyCalc carries the value printed in the "Mvmt Flow" row,
                        // chosen by the analysis-period branch below.
                        PHFByIntegerSpeedyCalc = 0;

                        // When the analysis period is at least ANALYSIS_TIME_PHF_LIMIT, the PHF
                        // row shows PEAK_HOUR_FACTOR_MAX_INT and the flow row shows the future
                        // volume unchanged. Otherwise the lane group's PHF is shown and the flow
                        // row uses the future adjusted flow rate.
                        if (((CoreNetwork)writer.FReportWriterNet).networkScenario.mAnalysisPeriodMins >= SynConstants.ANALYSIS_TIME_PHF_LIMIT)
                        {
                            writer.FReportImage.AddRowInteger(SynConstants.PEAK_HOUR_FACTOR_MAX_INT, 0);

                            PHFByIntegerSpeedyCalc = (SynTIAIntegrationDMUnit.GetFutureVolume((CoreLaneGroup)laneGroup));
                        }
                        else
                        {
                            writer.FReportImage.AddRowInteger(laneGroup.GetPeakHourFactor(), 2);

                            PHFByIntegerSpeedyCalc = (SynTIAIntegrationDMUnit.GetFutureAdjustedFlowRate((CoreLaneGroup)laneGroup));
                        }

                        writer.FReportImage.AddRowInteger(((CoreLaneGroup)laneGroup).laneGroupScenario.mHeavyVehicles, 0);

                        writer.FReportImage.AddRowInteger(PHFByIntegerSpeedyCalc, 0);

                        writer.FReportImage.AddRowInteger(((CoreLaneGroup)laneGroup).mLaneGroupLanesNumber, 0);

                        totalFutureVolume = totalFutureVolume + ((CoreLaneGroup)laneGroup).mLaneGroupLanesNumber;

                        // appId and the direction value are 1-based here, hence the -1. Both must
                        // be at least 1 or the label lookups throw. approachName, the approach
                        // label joined with the direction string, is the movement name searched
                        // for in the calculation output.
                        appName = SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[appId - 1];
                        appDirName = SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.SIM_DIRECTION_STRINGS[(byte)straightAppDir - 1];
                        approachName = appName + appDirName;

                        // The search scans every calculated approach whose record name equals this
                        // column's approach label. Inside that approach it scans lanes
                        // 0..numberOfLanes-1 for a movement record named approachName.
                        Nj = hcm2010AWSCInStructure.Value.IntersectionInformation.numberOfApproaches;

                        Mi = 0;
                        for (Mj = 0; Mj < Nj; Mj++)
                        {
                            oppositeApproach = DelphiFunctions.SbyteArrayToString(hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].recordName);

                            // oppositeApproach holds the record name of approach Mj, which is
                            // compared with this column's approach label.
                            if (appName == oppositeApproach)
                            {
                                laneCount = hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].numberOfLanes;
                                for (Mi = 0; Mi < laneCount; Mi++)
                                {
                                    if( DelphiFunctions.SbyteArrayToString(hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].movementsAtIntersection[Mi].recordName) == approachName)
                                    {
                                        // Approach-level rows are written only when the movement
                                        // matches lane 0, so each approach's details appear once,
                                        // in its first lane's movement column. Matches on later
                                        // lanes get filler rows instead.
                                        if(Mi == 0)
                                        {
                                            writer.FReportImage.AddRowString(appName);
                                            writer.FReportImage.AddRowString(DelphiFunctions.SbyteArrayToString(
                                                hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].ApproachRecordName_Opposing));
                                            writer.FReportImage.AddRowString(Convert.ToString(hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].numberOfLanes_Opposing));
                                            writer.FReportImage.AddRowString(DelphiFunctions.SbyteArrayToString
                                                (hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].ApproachRecordName_conflictingLeft));
                                            writer.FReportImage.AddRowString(Convert.ToString(hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].numberOfLanes_ConflictingLeft));
                                            writer.FReportImage.AddRowString(DelphiFunctions.SbyteArrayToString
                                                (hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].ApproachRecordName_conflictingRight));
                                            writer.FReportImage.AddRowString(Convert.ToString(hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].numberOfLanes_ConflictingRight));

                                            // The approach delay is formatted to one decimal by
                                            // CheckForNegControlDelay. The LOS row shows "-" for
                                            // the same negative-delay case.
                                            writer.FReportImage.AddRowString(SynchroStudioCore.Common.HCM.AWSCCommon.
                                                CheckForNegControlDelay(hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].controlDelay_approach,1));

                                            if (hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].controlDelay_approach < 0)
                                            {
                                                writer.FReportImage.AddRowString("-");
                                            }
                                            else
                                                writer.FReportImage.AddRowString(hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].levelOfService_approach.ToString());

                                            // flag1 records that rows were written for this
                                            // column, so the filler block below is skipped.
                                            flag1 = true;
                                        }
                                        else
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
                                            writer.FReportImage.AddRowString(" ");
                                            flag1 = true;
                                        }
                                    }
                                }

                            }

                        }
                        // No calculated approach or lane matched this movement, so filler rows
                        // take the place of the approach rows.
                        if (!flag1)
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
                            writer.FReportImage.AddRowString(" ");
                        }
                    }

                    // Moves to the next report column; every column goes through the same row
                    // sequence.
                    ++Ni;
                }

                // The lane section starts below the last row of the movement section and gets its
                // own label column.
                writer.FReportImage.SetCurAfterLastRow();
                writer.FReportImage.StartNewSection();
                writer.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                // Label column for the lane section; each lane column below adds rows in exactly
                // this order.
                writer.FReportImage.AddRowString("Lane");
                writer.FReportImage.AddRowString("Vol Left, %");
                writer.FReportImage.AddRowString("Vol Thru, %");
                writer.FReportImage.AddRowString("Vol Right, %");
                writer.FReportImage.AddRowString("Sign Control");
                writer.FReportImage.AddRowString("Traffic Vol by Lane");
                writer.FReportImage.AddRowString("LT Vol");
                writer.FReportImage.AddRowString("Through Vol");
                writer.FReportImage.AddRowString("RT Vol");
                writer.FReportImage.AddRowString("Lane Flow Rate");
                writer.FReportImage.AddRowString("Geometry Grp");
                writer.FReportImage.AddRowString("Degree of Util (X)");
                writer.FReportImage.AddRowString("Departure Headway (Hd)");
                writer.FReportImage.AddRowString("Convergence, Y/N");
                writer.FReportImage.AddRowString("Cap");
                writer.FReportImage.AddRowString("Service Time");
                writer.FReportImage.AddRowString("HCM Lane V/C Ratio");
                writer.FReportImage.AddRowString("HCM Control Delay, s/veh");
                writer.FReportImage.AddRowString("HCM Lane LOS");
                writer.FReportImage.AddRowString("HCM 95th-tile Q");
                writer.FReportImage.SetSectionBottom();
                writer.FReportImage.FinishFirstColumn();
                writer.FReportImage.AddTabs6();

                // Each report run starts with a fresh footnote list.
                writer.FFootNotes = new();

                double queueLength = default;
                double dblVC = default;

                // The shared project-level override indicator is reset before the lane values are
                // written.
                SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.IsAnyReportValueOverridden = false;
                // Columns follow the calculation's own approach and lane order, not the report
                // columns of the first section. Each lane gets its own column.
                Nj = hcm2010AWSCInStructure.Value.IntersectionInformation.numberOfApproaches;
                Mi = 0;
                for (Mj = 0; Mj < Nj; Mj++)
                {
                    appName = DelphiFunctions.SbyteArrayToString(hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].recordName);
                    Ni = hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].numberOfLanes;

                    // inner loop
                    for (Mi = 0; Mi < Ni; Mi++)
                    {
                        // formatting top row
                        writer.FReportImage.ToSectionTopRow();

                        // ToSectionTopRow just above returns the cursor to the section's first
                        // row, so every lane column starts level with the "Lane" label.
                        writer.FReportImage.StartColumn();
                        approachName = DelphiFunctions.SbyteArrayToString(hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].movementsAtIntersection[Mi].recordName);
                        // Column heading is the approach record name plus "Ln" and the 1-based
                        // lane number. For example, lane index 1 of an approach named EB gives
                        // "EBLn2".
                        writer.FReportImage.AddRowString(appName + "Ln" + Convert.ToString(Mi + 1));
                        // Proportions are shown as whole percents rounded away from zero. For
                        // example, 0.125 becomes 12.5, which rounds to 13 and prints as "13%".
                        writer.FReportImage.AddRowString(Convert.ToString(System.Math.Round(Convert.ToDouble(hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].proportionOfLeftTurningVehicles * 100), MidpointRounding.AwayFromZero)) + "%");
                        writer.FReportImage.AddRowString(Convert.ToString(System.Math.Round(Convert.ToDouble(hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].proportionOfThruVehicles * 100), MidpointRounding.AwayFromZero)) + "%");
                        writer.FReportImage.AddRowString(Convert.ToString(System.Math.Round(Convert.ToDouble(hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].proportionOfRightTurningVehicles * 100), MidpointRounding.AwayFromZero)) + "%");
                        writer.FReportImage.AddRowString("Stop");

                        // volume is rounded for reports
                        var laneVol = Math.Round(Convert.ToDouble(hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].volume), MidpointRounding.AwayFromZero);

                        // laneVol is already rounded, so rounding again leaves it unchanged. The
                        // LT, through and RT volumes are rounded products of laneVol and each
                        // proportion. For example, 101 × 0.125 = 12.625 rounds to 13, so the three
                        // shares need not add up to laneVol.
                        writer.FReportImage.AddRowString(Convert.ToString(Math.Round(laneVol, MidpointRounding.AwayFromZero)));
                        writer.FReportImage.AddRowString(Convert.ToString(Math.Round((laneVol * hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].proportionOfLeftTurningVehicles), MidpointRounding.AwayFromZero)));
                        writer.FReportImage.AddRowString(Convert.ToString(Math.Round((laneVol * hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].proportionOfThruVehicles), MidpointRounding.AwayFromZero)));
                        writer.FReportImage.AddRowString(Convert.ToString(Math.Round((laneVol * hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].proportionOfRightTurningVehicles), MidpointRounding.AwayFromZero)));

                        // The rounded flow rate, not the raw value, is also the numerator of the
                        // V/C ratio computed below.
                        var laneFlowRate = Math.Round(Convert.ToDouble(hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].laneFlowRate), MidpointRounding.AwayFromZero);

                        writer.FReportImage.AddRowString(Convert.ToString(Math.Round(laneFlowRate, MidpointRounding.AwayFromZero)));
                        // The geometry group is stored per approach, so every lane of an approach
                        // shows the same code.
                        writer.FReportImage.AddRowString(SynchroStudioCore.Common.HCM.AWSCCommon.GetGeometryCodeString(hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].GeometryGroupCode));
                        // CheckForNegHeadway takes the lane's initial departure headway as a guard
                        // and the value to show, here the degree of utilization to 3 decimals. The
                        // same guard is used for every remaining lane metric.
                        writer.FReportImage.AddRowString(SynchroStudioCore.Common.HCM.AWSCCommon.
                            CheckForNegHeadway(hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].initialDepartureHeadway, hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].degreeOfUtilization, 3));



                        // The departure headway row passes the headway as both the guard and the
                        // shown value.
                        writer.FReportImage.AddRowString(SynchroStudioCore.Common.HCM.AWSCCommon.
                            CheckForNegHeadway(hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].initialDepartureHeadway, 
                            hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].initialDepartureHeadway, 3));

                        // A negative headway shows "-"; otherwise the calculation's convergence
                        // flag is shown as "Yes" or "No".
                        if (hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].initialDepartureHeadway < 0)
                        {
                            writer.FReportImage.AddRowString("-");
                        }
                        else if (hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].flagForConvergence == true)
                            writer.FReportImage.AddRowString("Yes");
                        else
                            writer.FReportImage.AddRowString("No");

                        // queueLength holds the lane capacity here; it is the V/C denominator
                        // below.
                        queueLength = hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].capacity;
                        writer.FReportImage.AddRowString(SynchroStudioCore.Common.HCM.AWSCCommon.
                            CheckForNegHeadway(hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].initialDepartureHeadway, hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].capacity, 0));

                        writer.FReportImage.AddRowString(SynchroStudioCore.Common.HCM.AWSCCommon.
                            CheckForNegHeadway(hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].initialDepartureHeadway, hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].serviceTime, 3));
                        // V/C is the rounded lane flow divided by capacity, rounded to 3 decimals
                        // half-to-even by Rounded. For example, 450 / 600 gives 0.75. A capacity
                        // of zero or less prints "0" and leaves dblVC unchanged.
                        if (hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].initialDepartureHeadway < 0)
                        {
                            writer.FReportImage.AddRowString("-");
                        }
                        else if (queueLength > 0)
                        {
                            dblVC = laneFlowRate / queueLength;
                            writer.FReportImage.AddRowString(Convert.ToString(Rounded(ref dblVC, 3)));
                        }
                        else
                        {
                            writer.FReportImage.AddRowString("0");
                        }

                        // Lane control delay is shown to one decimal, with the extra true argument
                        // to CheckForNegHeadway.
                        writer.FReportImage.AddRowString(SynchroStudioCore.Common.HCM.AWSCCommon.CheckForNegHeadway(hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].initialDepartureHeadway, hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].controlDelay, 1, true));

                        // A V/C above 1 forces LOS "F" over the calculated lane LOS. For example,
                        // 650 / 600 = 1.083 gives "F".
                        if (hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].initialDepartureHeadway < 0)
                        {
                            writer.FReportImage.AddRowString("-");
                        }
                        else if (dblVC > 1)
                            writer.FReportImage.AddRowString("F");
                        else
                            writer.FReportImage.AddRowString(Convert.ToString(hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].levelOfService_lane));

                        // The calculated queue length field is shown to 3 decimals in the
                        // 95th-percentile row.
                        writer.FReportImage.AddRowString(SynchroStudioCore.Common.HCM.AWSCCommon.CheckForNegHeadway(hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].initialDepartureHeadway, hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].queueLength, 3));
                    }
                }
                // Moves to the section's bottom row so that any notes go below the lane table.
                writer.FReportImage.ToSectionBottomRow();
              


                // Status 3 keeps the full results and adds the calculation's message under a
                // "Notes" heading.
                if (flag == 3)
                {
                    writer.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                    writer.FReportImage.AddRowString("Notes");
                    writer.FReportImage.AddRowString(SynchroStudioCore.Common.SupportClasses.DelphiFunctions.SbyteArrayToString(hcm2010AWSCInStructure.Value.errorMessage));
                }

                writer.FReportImage.Render(writer.FPrintContext, writer.FReportInfo);


                // Scales x by 10^n, rounds half to even and scales back. For example, 0.0625 with
                // n = 3 becomes 62.5, rounds to 62 and returns 0.062. x is read through ref but
                // never changed.
                double Rounded(ref double x, int n)
                {
                    double val = x * Math.Pow(10, n);
                    val = Math.Round(val, MidpointRounding.ToEven);
                    val = val / Math.Pow(10, n);

                    return val;
                }
            }


            /// <summary>
            /// Builds the bicycle report for a signalized node. If the node is not a signal, or
            /// reading the bike parameters or calculating fails, it returns with the image cleared
            /// and renders nothing. Otherwise it writes a label column and one column per report
            /// approach from the calculated bicycle lanes.
            /// </summary>
            internal void DoCreateReportHCM2010Bicycle(SynchroStudioCore.Models.V12.Core.CoreIntersection node)
            {
                SynchroStudioCore.Models.V12.Core.CoreSignal lSignal;
                int appId = 0, j = 0;
                string unitStr = string.Empty;
                int numberDecimals = default;
                // Both initial instances are replaced before use: signalBicycle below and bikeLane
                // on each column.
                SynchroStudioCore.Synchro.Models.HCM.HCM2010.HCM2010_Signal_Bicycle signalBicycle = new();
                SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs.HCM2010_Signal_BicycleLane bikeLane = new();

                // Clearing happens before the type check, so a non-signal node leaves an empty
                // image.
                writer.FReportImage.clear();
                if (node is SynchroStudioCore.Models.V12.Core.CoreSignal)
                    lSignal = (SynchroStudioCore.Models.V12.Core.CoreSignal)node;
                else
                    return;
                
                signalBicycle = new HCM2010_Signal_Bicycle();

                // Parameters must be read before CalculateHCMBicycle, which fills the
                // mBicycleLanes results that the columns print.
                if (!signalBicycle.ReadBikeParameters(lSignal))
                    return;

                if (!((HCM_BicycleBase)signalBicycle).CalculateHCMBicycle(lSignal))
                    return;

                writer.FPrintContext.SetTitle2(((CoreNode)writer.oCNode).GetIntNameEx(true));

                // Metric networks label widths " (m)" and use 2 decimals for them; otherwise "
                // (ft)" and 1 decimal.
                if (Graphics.NetManagerHelper.gNetManager.NetIsMetric())
                {
                    unitStr = " (m)";
                    numberDecimals = 2;
                }
                else
                {
                    unitStr = " (ft)";
                    numberDecimals = 1;
                }

                writer.FReportImage.title = string.Empty;
                writer.FPrintContext.SetTitle("HCM 2010 Signals-Bicycles");
                // Each column below adds rows in exactly this label order.
                writer.FReportImage.AddRowString("Approach");
                writer.FReportImage.AddRowString("Bicycle Flow Rate (bike/h)");
                writer.FReportImage.AddRowString("Total Flow Rate (veh/h)");
                writer.FReportImage.AddRowString("Effct. Green for Bike (s)");
                writer.FReportImage.AddRowString("Cross Street Width" + unitStr);
                writer.FReportImage.AddRowString("Through Lanes Number");
                writer.FReportImage.AddRowString("Through Lane Width" + unitStr);
                writer.FReportImage.AddRowString("Bicycle Lane Width" + unitStr);
                writer.FReportImage.AddRowString("Paved Shoulder Width" + unitStr);
                writer.FReportImage.AddRowString("Curb Is Present?");
                writer.FReportImage.AddRowString("On Street Parking?");
                writer.FReportImage.AddRowString("Bicycle Lane Capacity (bike/h)");
                writer.FReportImage.AddRowString("Bicycle Delay (s/bike)");
                writer.FReportImage.AddRowString("Bicycle Compliance");
                writer.FReportImage.AddRowString("Bicycle LOS Score");
                writer.FReportImage.AddRowString("Bicycle LOS");
                writer.FReportImage.SetSectionBottom();
                writer.FReportImage.FinishFirstColumn();
                writer.FReportImage.AddTabs6();

                // Sets mReportImageColNum and mReportColumnAppId for the approaches this report
                // shows.
                writer.DoReportSetupColumns(TReportType.rptHCM2010SignalizedBicycles, default(SetOf<TReportOptionsEnum>), node);

                try
                {
                    for (j = 0; j <= writer.FReportImage.mReportImageColNum - 1; j++)
                    {
                        writer.FReportImage.StartColumn();
                        writer.FReportImage.SetCurFirstRow();
                        appId = writer.FReportImage.mReportColumnAppId[j];
                        // mBicycleLanes is indexed directly by appId, while the label array below
                        // uses appId - 1.
                        bikeLane = signalBicycle.mBicycleLanes[appId];
                        writer.FReportImage.AddRowString(SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[appId - 1]);
                        writer.FReportImage.AddRowInteger(bikeLane.mBicycleFlowRate, 0);
                        writer.FReportImage.AddRowInteger(bikeLane.mVehTotalFlowRate, 0);
                        writer.FReportImage.AddRowInteger(bikeLane.mBicycleEffGreenTime, 1);
                        // The cross street width is converted through OverridableToInt before it
                        // is shown.
                        writer.FReportImage.AddRowInteger(SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.OverridableToInt(bikeLane.mCrossStreetWidth), numberDecimals);
                        writer.FReportImage.AddRowInteger(bikeLane.mThroughLanesNumber, 0);
                        writer.FReportImage.AddRowInteger(bikeLane.mThroughLaneWidth, numberDecimals);
                        writer.FReportImage.AddRowInteger(bikeLane.mBicycleLaneWidth, numberDecimals);
                        writer.FReportImage.AddRowInteger(bikeLane.mPavedShoulderWidth, numberDecimals);

                        if (bikeLane.mCurbIsPresent == true)
                            writer.FReportImage.AddRowString("Yes");
                        else
                            writer.FReportImage.AddRowString("No");

                        if (bikeLane.mOnStreetParking == true)
                            writer.FReportImage.AddRowString("Yes");
                        else
                            writer.FReportImage.AddRowString("No");

                        writer.FReportImage.AddRowInteger(bikeLane.mBicycleLaneCapacity, 0);
                        // Delay is scaled by 10 and rounded away from zero to an integer, then
                        // passed with 1 as the decimals argument. For example, 12.25 becomes
                        // 122.5, which rounds to 123.
                        writer.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(bikeLane.mBicycleDelay * 10), MidpointRounding.AwayFromZero), 1);
                        writer.FReportImage.AddRowString(bikeLane.mBicycleCompliance);
                        // The LOS score is scaled by 100 and passed with 2 decimals. For example,
                        // 2.125 becomes 212.5, which rounds to 213.
                        writer.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(bikeLane.mBicycleLOSScore * 100), MidpointRounding.AwayFromZero), 2);
                        writer.FReportImage.AddRowString(bikeLane.mBicycleLOS);
                    }

                }
                catch (Exception E)
                {
                    // Any exception while filling columns is reported at error level under this
                    // method's name. Rendering below runs only if this call returns.
                    CommonExceptions.PrepareAndRaiseException(
                        SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel,
                        E.Message,
                        "SynTReportWriter.DoCreateReportHCM2010Bicycle",
                        TExceptionLevel.elError,
                        "Main");
                }

                // Whatever columns were filled before any exception are rendered.
                writer.FReportImage.Render(writer.FPrintContext, writer.FReportInfo);

                signalBicycle = (SynchroStudioCore.Synchro.Models.HCM.HCM2010.HCM2010_Signal_Bicycle)null;
            }
        }
    }
}
