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
            internal void DoCreateReportHCM2010AWSC(SynchroStudioCore.Models.V12.Core.CoreIntersection node)
            {
                int appId = 0, Mi = default, Ni = default;
                SynchroStudioCore.Common.SupportClasses.DirectionEnum curDir;
                HCM2010AWSCNodeForm hCMAWSC2000NodeForm = new HCM2010AWSCNodeForm();

                SynLaneGroup laneGroup;
                SynApproach approach;

                int totalFutureVolume = default, PHFByIntegerSpeedyCalc = default;
                string appName = string.Empty, approachName = string.Empty, oppositeApproach = string.Empty, appDirName = string.Empty, movementCode = string.Empty;
                SynchroStudioCore.Common.SupportClasses.DirectionEnum straightAppDir;
                int colNumber = default, Mj = default, Nj = default, laneCount = default;

                abo.FReportImage.clear();
                if (!(node is SynchroStudioCore.Models.V12.Core.CoreUnsig))
                    return;

                SynchroStudioCore.Synchro.Models.HCM.HCM2010.HCM2010_AWSCSupport hcm2010_AWSCSupport = new();

                if (!SynchroStudioCore.Synchro.Models.HCM.HCM2010.HCM2010_AWSCSupport.IsCurrentIntersectionAllWayStop(node))
                    return;


                abo.FPrintContext.SetTitle2(((CoreNode)abo.oCNode).GetIntNameEx(true));
                HCM2010_InStructPtrAWSC hcm2010AWSCInStructure = null;
                int flag = 0;

                int Rounder(ref double x, int n) => RoundDoubleToInt(Rounded(ref x, n));


                hcm2010_AWSCSupport.InitializeIntersectionData(node, ref hcm2010AWSCInStructure);

                hcm2010AWSCInStructure.Value.IntersectionInformation.lenghtOfAnalysisPeriod = ((CoreNetwork)abo.FReportWriterNet).networkScenario.mAnalysisPeriodMins;
                

                flag = SynchroStudioCore.Synchro.Models.HCM.DllSupportClasses.HCM2010AWSCSupportUnit.HCM_AllWayStopControl(ref hcm2010AWSCInStructure.Value);

                if (flag == 2)
                {
                    abo.FReportImage.title = string.Empty;
                    abo.FPrintContext.SetTitle("HCM 2010 AWSC");
                    abo.FReportImage.NoColumnHeader();
                    abo.FReportImage.AddRowString(SynchroStudioCore.Common.SupportClasses.DelphiFunctions.SbyteArrayToString(hcm2010AWSCInStructure.Value.errorMessage));
                    abo.FReportImage.Render(abo.FPrintContext, abo.FReportInfo);
                    return;
                }

                abo.FReportImage.title = string.Empty;
                abo.FPrintContext.SetTitle("HCM 2010 AWSC");
                abo.FReportImage.AddRowString("Intersection");
                abo.FReportImage.AddRowString("Intersection Delay, s/veh");
                abo.FReportImage.AddRowString("Intersection LOS");
                abo.FReportImage.AddRowString(string.Empty);
                abo.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                abo.FReportImage.AddRowString("Movement");
                abo.FReportImage.laneConfigRow = abo.FReportImage.UsedRows();
                abo.FReportImage.AddRowString("Lane Configurations");
                abo.FReportImage.AddRowString("Traffic Vol, veh/h");
                abo.FReportImage.AddRowString("Future Vol, veh/h");
                abo.FReportImage.AddRowString("Peak Hour Factor");
                abo.FReportImage.AddRowString("Heavy Vehicles, %");
                abo.FReportImage.AddRowString("Mvmt Flow");
                abo.FReportImage.AddRowString("Number of Lanes");
                abo.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                abo.FReportImage.AddRowString("Approach");
                abo.FReportImage.AddRowString("Opposing Approach");
                abo.FReportImage.AddRowString("Opposing Lanes");
                abo.FReportImage.AddRowString("Conflicting Approach Left");
                abo.FReportImage.AddRowString("Conflicting Lanes Left");
                abo.FReportImage.AddRowString("Conflicting Approach Right");
                abo.FReportImage.AddRowString("Conflicting Lanes Right");


                abo.FReportImage.AddRowString("HCM Control Delay, s/veh");
                abo.FReportImage.AddRowString("HCM LOS");
                abo.FReportImage.SetSectionBottom();
                abo.FReportImage.FinishFirstColumn();
                abo.DoReportSetupColumns(TReportType.rptHCM2010AWSCDetail, default(SetOf<TReportOptionsEnum>), node);

                colNumber = abo.FReportImage.mReportImageColNum - 1;
                Ni = 0;
                while (Ni <= colNumber)
                {
                    abo.FReportImage.StartColumn();
                    abo.FReportImage.SetCurFirstRow();
                    appId = abo.FReportImage.mReportColumnAppId[Ni];
                    straightAppDir = abo.FReportImage.mReportColumnDir[Ni];
                    curDir = abo.FReportImage.mReportColumnDir[Ni];
                    abo.FReportImage.AddRowString(string.Empty);

                    bool flag1 = false;
                    if (Ni == 0)
                    {
                        abo.FReportImage.AddRowString(Convert.ToString(hcm2010AWSCInStructure.Value.IntersectionInformation.controlDelay_intersection));
                        abo.FReportImage.AddRowString(Convert.ToString(hcm2010AWSCInStructure.Value.IntersectionInformation.levelOfService_intersection));
                    }
                    else
                    {
                        abo.FReportImage.AddRowString(string.Empty);
                        abo.FReportImage.AddRowString(string.Empty);
                    }

                    abo.FReportImage.AddRowString(string.Empty);

                    laneGroup = (SynLaneGroup)((CoreNode)node).GetLG(appId, curDir);
                    if (laneGroup != null)
                    {
                        abo.FReportImage.AddRowString(SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.MovementStr(appId, curDir));

                        approach = laneGroup.SLaneGroupSApproach();
                        movementCode = SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.dStr(laneGroup.mLaneGroupLanesNumber);

                        SynchroStudioCore.Common.SupportClasses.DirectionEnum dirProtected = default, dirPermitted = default;
                        approach.GetShareDirections(curDir, ref dirProtected, ref dirPermitted);
                        if (dirPermitted != 0 && approach.lngrps[(int)dirPermitted].mIsSharedBySettings)
                            movementCode = "<" + movementCode;

                        if (dirProtected != 0 && approach.lngrps[(int)dirProtected].mIsSharedBySettings)
                            movementCode += ">";

                        abo.FReportImage.AddRowString(movementCode);

                        abo.FReportImage.AddRowInteger((int)((CoreLaneGroup)laneGroup).laneGroupScenario.mLaneGroupVolume, 0);

                        abo.FReportImage.AddRowInteger(SynTIAIntegrationDMUnit.GetFutureVolume((CoreLaneGroup)laneGroup), 0);

                        PHFByIntegerSpeedyCalc = 0;

                        if (((CoreNetwork)abo.FReportWriterNet).networkScenario.mAnalysisPeriodMins >= SynConstants.ANALYSIS_TIME_PHF_LIMIT)
                        {
                            abo.FReportImage.AddRowInteger(SynConstants.PEAK_HOUR_FACTOR_MAX_INT, 0);

                            PHFByIntegerSpeedyCalc = (SynTIAIntegrationDMUnit.GetFutureVolume((CoreLaneGroup)laneGroup));
                        }
                        else
                        {
                            abo.FReportImage.AddRowInteger(laneGroup.GetPeakHourFactor(), 2);

                            PHFByIntegerSpeedyCalc = (SynTIAIntegrationDMUnit.GetFutureAdjustedFlowRate((CoreLaneGroup)laneGroup));
                        }

                        abo.FReportImage.AddRowInteger(((CoreLaneGroup)laneGroup).laneGroupScenario.mHeavyVehicles, 0);

                        abo.FReportImage.AddRowInteger(PHFByIntegerSpeedyCalc, 0);

                        abo.FReportImage.AddRowInteger((int)((CoreLaneGroup)laneGroup).mLaneGroupLanesNumber, 0);

                        totalFutureVolume = totalFutureVolume + ((CoreLaneGroup)laneGroup).mLaneGroupLanesNumber;

                        appName = SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[appId - 1];
                        appDirName = SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.SIM_DIRECTION_STRINGS[(byte)straightAppDir - 1];
                        approachName = appName + appDirName;

                        Nj = hcm2010AWSCInStructure.Value.IntersectionInformation.numberOfApproaches;

                        Mi = 0;
                        for (Mj = 0; Mj < Nj; Mj++)
                        {
                            oppositeApproach = DelphiFunctions.SbyteArrayToString(hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].recordName);

                            if (appName == oppositeApproach)
                            {
                                laneCount = hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].numberOfLanes;
                                for (Mi = 0; Mi < laneCount; Mi++)
                                {
                                    if( DelphiFunctions.SbyteArrayToString(hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].movementsAtIntersection[Mi].recordName) == approachName)
                                    {
                                        if(Mi == 0)
                                        {
                                            abo.FReportImage.AddRowString(appName);
                                            abo.FReportImage.AddRowString(DelphiFunctions.SbyteArrayToString(
                                                hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].ApproachRecordName_Opposing));
                                            abo.FReportImage.AddRowString(Convert.ToString(hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].numberOfLanes_Opposing));
                                            abo.FReportImage.AddRowString(DelphiFunctions.SbyteArrayToString
                                                (hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].ApproachRecordName_conflictingLeft));
                                            abo.FReportImage.AddRowString(Convert.ToString(hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].numberOfLanes_ConflictingLeft));
                                            abo.FReportImage.AddRowString(DelphiFunctions.SbyteArrayToString
                                                (hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].ApproachRecordName_conflictingRight));
                                            abo.FReportImage.AddRowString(Convert.ToString(hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].numberOfLanes_ConflictingRight));

                                            abo.FReportImage.AddRowString(SynchroStudioCore.Common.HCM.AWSCCommon.
                                                CheckForNegControlDelay(hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].controlDelay_approach,1));

                                            if (hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].controlDelay_approach < 0)
                                            {
                                                abo.FReportImage.AddRowString("-");
                                            }
                                            else
                                                abo.FReportImage.AddRowString(hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].levelOfService_approach.ToString());

                                            flag1 = true;
                                        }
                                        else
                                        {
                                            abo.FReportImage.AddRowString(string.Empty);
                                            abo.FReportImage.AddRowString(string.Empty);
                                            abo.FReportImage.AddRowString(string.Empty);
                                            abo.FReportImage.AddRowString(string.Empty);
                                            abo.FReportImage.AddRowString(string.Empty);
                                            abo.FReportImage.AddRowString(string.Empty);
                                            abo.FReportImage.AddRowString(string.Empty);
                                            abo.FReportImage.AddRowString(string.Empty);
                                            abo.FReportImage.AddRowString(string.Empty);
                                            abo.FReportImage.AddRowString(" ");
                                            flag1 = true;
                                        }
                                    }
                                }

                            }

                        }
                        if (!flag1)
                        {
                            abo.FReportImage.AddRowString(string.Empty);
                            abo.FReportImage.AddRowString(string.Empty);
                            abo.FReportImage.AddRowString(string.Empty);
                            abo.FReportImage.AddRowString(string.Empty);
                            abo.FReportImage.AddRowString(string.Empty);
                            abo.FReportImage.AddRowString(string.Empty);
                            abo.FReportImage.AddRowString(string.Empty);
                            abo.FReportImage.AddRowString(string.Empty);
                            abo.FReportImage.AddRowString(string.Empty);
                            abo.FReportImage.AddRowString(" ");
                        }
                    }

                    ++Ni;
                }

                abo.FReportImage.SetCurAfterLastRow();
                abo.FReportImage.StartNewSection();
                abo.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                abo.FReportImage.AddRowString("Lane");
                abo.FReportImage.AddRowString("Vol Left, %");
                abo.FReportImage.AddRowString("Vol Thru, %");
                abo.FReportImage.AddRowString("Vol Right, %");
                abo.FReportImage.AddRowString("Sign Control");
                abo.FReportImage.AddRowString("Traffic Vol by Lane");
                abo.FReportImage.AddRowString("LT Vol");
                abo.FReportImage.AddRowString("Through Vol");
                abo.FReportImage.AddRowString("RT Vol");
                abo.FReportImage.AddRowString("Lane Flow Rate");
                abo.FReportImage.AddRowString("Geometry Grp");
                abo.FReportImage.AddRowString("Degree of Util (X)");
                abo.FReportImage.AddRowString("Departure Headway (Hd)");
                abo.FReportImage.AddRowString("Convergence, Y/N");
                abo.FReportImage.AddRowString("Cap");
                abo.FReportImage.AddRowString("Service Time");
                abo.FReportImage.AddRowString("HCM Lane V/C Ratio");
                abo.FReportImage.AddRowString("HCM Control Delay, s/veh");
                abo.FReportImage.AddRowString("HCM Lane LOS");
                abo.FReportImage.AddRowString("HCM 95th-tile Q");
                abo.FReportImage.SetSectionBottom();
                abo.FReportImage.FinishFirstColumn();
                abo.FReportImage.AddTabs6();

                abo.FFootNotes = new();

                double queueLength = default;
                double dblVC = default;

                SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.IsAnyReportValueOverridden = false;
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
                        abo.FReportImage.ToSectionTopRow();

                        abo.FReportImage.StartColumn();
                        approachName = DelphiFunctions.SbyteArrayToString(hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].movementsAtIntersection[Mi].recordName);
                        abo.FReportImage.AddRowString(appName + "Ln" + Convert.ToString(Mi + 1));
                        abo.FReportImage.AddRowString(Convert.ToString(System.Math.Round(Convert.ToDouble(hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].proportionOfLeftTurningVehicles * 100), MidpointRounding.AwayFromZero)) + "%");
                        abo.FReportImage.AddRowString(Convert.ToString(System.Math.Round(Convert.ToDouble(hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].proportionOfThruVehicles * 100), MidpointRounding.AwayFromZero)) + "%");
                        abo.FReportImage.AddRowString(Convert.ToString(System.Math.Round(Convert.ToDouble(hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].proportionOfRightTurningVehicles * 100), MidpointRounding.AwayFromZero)) + "%");
                        abo.FReportImage.AddRowString("Stop");

                        // volume is rounded for reports
                        var laneVol = Math.Round(Convert.ToDouble(hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].volume), MidpointRounding.AwayFromZero);

                        abo.FReportImage.AddRowString(Convert.ToString(Math.Round(laneVol, MidpointRounding.AwayFromZero)));
                        abo.FReportImage.AddRowString(Convert.ToString(Math.Round((laneVol * hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].proportionOfLeftTurningVehicles), MidpointRounding.AwayFromZero)));
                        abo.FReportImage.AddRowString(Convert.ToString(Math.Round((laneVol * hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].proportionOfThruVehicles), MidpointRounding.AwayFromZero)));
                        abo.FReportImage.AddRowString(Convert.ToString(Math.Round((laneVol * hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].proportionOfRightTurningVehicles), MidpointRounding.AwayFromZero)));

                        var laneFlowRate = Math.Round(Convert.ToDouble(hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].laneFlowRate), MidpointRounding.AwayFromZero);

                        abo.FReportImage.AddRowString(Convert.ToString(Math.Round(laneFlowRate, MidpointRounding.AwayFromZero)));
                        abo.FReportImage.AddRowString(SynchroStudioCore.Common.HCM.AWSCCommon.GetGeometryCodeString(hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].GeometryGroupCode));
                        abo.FReportImage.AddRowString(SynchroStudioCore.Common.HCM.AWSCCommon.
                            CheckForNegHeadway(hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].initialDepartureHeadway, hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].degreeOfUtilization, 3));



                        abo.FReportImage.AddRowString(SynchroStudioCore.Common.HCM.AWSCCommon.
                            CheckForNegHeadway(hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].initialDepartureHeadway, 
                            hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].initialDepartureHeadway, 3));

                        if (hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].initialDepartureHeadway < 0)
                        {
                            abo.FReportImage.AddRowString("-");
                        }
                        else if (hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].flagForConvergence == true)
                            abo.FReportImage.AddRowString("Yes");
                        else
                            abo.FReportImage.AddRowString("No");

                        queueLength = hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].capacity;
                        abo.FReportImage.AddRowString(SynchroStudioCore.Common.HCM.AWSCCommon.
                            CheckForNegHeadway(hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].initialDepartureHeadway, hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].capacity, 0));

                        abo.FReportImage.AddRowString(SynchroStudioCore.Common.HCM.AWSCCommon.
                            CheckForNegHeadway(hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].initialDepartureHeadway, hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].serviceTime, 3));
                        if (hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].initialDepartureHeadway < 0)
                        {
                            abo.FReportImage.AddRowString("-");
                        }
                        else if (queueLength > 0)
                        {
                            dblVC = laneFlowRate / queueLength;
                            abo.FReportImage.AddRowString(Convert.ToString(Rounded(ref dblVC, 3)));
                        }
                        else
                        {
                            abo.FReportImage.AddRowString("0");
                        }

                        abo.FReportImage.AddRowString(SynchroStudioCore.Common.HCM.AWSCCommon.CheckForNegHeadway(hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].initialDepartureHeadway, hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].controlDelay, 1, true));

                        if (hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].initialDepartureHeadway < 0)
                        {
                            abo.FReportImage.AddRowString("-");
                        }
                        else if (dblVC > 1)
                            abo.FReportImage.AddRowString("F");
                        else
                            abo.FReportImage.AddRowString(Convert.ToString(hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].levelOfService_lane));

                        abo.FReportImage.AddRowString(SynchroStudioCore.Common.HCM.AWSCCommon.CheckForNegHeadway(hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].initialDepartureHeadway, hcm2010AWSCInStructure.Value.IntersectionInformation.approachesAtIntersection[Mj].lanesAtIntersection[Mi].queueLength, 3));
                    }
                }
                abo.FReportImage.ToSectionBottomRow();
              


                if (flag == 3)
                {
                    abo.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                    abo.FReportImage.AddRowString("Notes");
                    abo.FReportImage.AddRowString(SynchroStudioCore.Common.SupportClasses.DelphiFunctions.SbyteArrayToString(hcm2010AWSCInStructure.Value.errorMessage));
                }

                abo.FReportImage.Render(abo.FPrintContext, abo.FReportInfo);


                double Rounded(ref double x, int n)
                {
                    double val = x * Math.Pow(10, n);
                    val = Math.Round(val, MidpointRounding.ToEven);
                    val = val / Math.Pow(10, n);

                    return val;
                }
            }


            internal void DoCreateReportHCM2010Bicycle(SynchroStudioCore.Models.V12.Core.CoreIntersection node)
            {
                SynchroStudioCore.Models.V12.Core.CoreSignal lSignal;
                int appId = 0, j = 0;
                string unitStr = string.Empty;
                int numberDecimals = default;
                SynchroStudioCore.Synchro.Models.HCM.HCM2010.HCM2010_Signal_Bicycle signalBicycle = new();
                SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs.HCM2010_Signal_BicycleLane bikeLane = new();

                abo.FReportImage.clear();
                if (node is SynchroStudioCore.Models.V12.Core.CoreSignal)
                    lSignal = (SynchroStudioCore.Models.V12.Core.CoreSignal)node;
                else
                    return;
                
                signalBicycle = new HCM2010_Signal_Bicycle();

                if (!signalBicycle.ReadBikeParameters(lSignal))
                    return;

                if (!((HCM_BicycleBase)signalBicycle).CalculateHCMBicycle(lSignal))
                    return;

                abo.FPrintContext.SetTitle2(((CoreNode)abo.oCNode).GetIntNameEx(true));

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

                abo.FReportImage.title = string.Empty;
                abo.FPrintContext.SetTitle("HCM 2010 Signals-Bicycles");
                abo.FReportImage.AddRowString("Approach");
                abo.FReportImage.AddRowString("Bicycle Flow Rate (bike/h)");
                abo.FReportImage.AddRowString("Total Flow Rate (veh/h)");
                abo.FReportImage.AddRowString("Effct. Green for Bike (s)");
                abo.FReportImage.AddRowString("Cross Street Width" + unitStr);
                abo.FReportImage.AddRowString("Through Lanes Number");
                abo.FReportImage.AddRowString("Through Lane Width" + unitStr);
                abo.FReportImage.AddRowString("Bicycle Lane Width" + unitStr);
                abo.FReportImage.AddRowString("Paved Shoulder Width" + unitStr);
                abo.FReportImage.AddRowString("Curb Is Present?");
                abo.FReportImage.AddRowString("On Street Parking?");
                abo.FReportImage.AddRowString("Bicycle Lane Capacity (bike/h)");
                abo.FReportImage.AddRowString("Bicycle Delay (s/bike)");
                abo.FReportImage.AddRowString("Bicycle Compliance");
                abo.FReportImage.AddRowString("Bicycle LOS Score");
                abo.FReportImage.AddRowString("Bicycle LOS");
                abo.FReportImage.SetSectionBottom();
                abo.FReportImage.FinishFirstColumn();
                abo.FReportImage.AddTabs6();

                abo.DoReportSetupColumns(TReportType.rptHCM2010SignalizedBicycles, default(SetOf<TReportOptionsEnum>), node);

                try
                {
                    for (j = 0; j <= abo.FReportImage.mReportImageColNum - 1; j++)
                    {
                        abo.FReportImage.StartColumn();
                        abo.FReportImage.SetCurFirstRow();
                        appId = abo.FReportImage.mReportColumnAppId[j];
                        bikeLane = signalBicycle.mBicycleLanes[appId];
                        abo.FReportImage.AddRowString(SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[appId - 1]);
                        abo.FReportImage.AddRowInteger(bikeLane.mBicycleFlowRate, 0);
                        abo.FReportImage.AddRowInteger(bikeLane.mVehTotalFlowRate, 0);
                        abo.FReportImage.AddRowInteger(bikeLane.mBicycleEffGreenTime, 1);
                        abo.FReportImage.AddRowInteger(SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.OverridableToInt(bikeLane.mCrossStreetWidth), numberDecimals);
                        abo.FReportImage.AddRowInteger(bikeLane.mThroughLanesNumber, 0);
                        abo.FReportImage.AddRowInteger(bikeLane.mThroughLaneWidth, numberDecimals);
                        abo.FReportImage.AddRowInteger(bikeLane.mBicycleLaneWidth, numberDecimals);
                        abo.FReportImage.AddRowInteger(bikeLane.mPavedShoulderWidth, numberDecimals);

                        if (bikeLane.mCurbIsPresent == true)
                            abo.FReportImage.AddRowString("Yes");
                        else
                            abo.FReportImage.AddRowString("No");

                        if (bikeLane.mOnStreetParking == true)
                            abo.FReportImage.AddRowString("Yes");
                        else
                            abo.FReportImage.AddRowString("No");

                        abo.FReportImage.AddRowInteger(bikeLane.mBicycleLaneCapacity, 0);
                        abo.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(bikeLane.mBicycleDelay * 10), MidpointRounding.AwayFromZero), 1);
                        abo.FReportImage.AddRowString(bikeLane.mBicycleCompliance);
                        abo.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(bikeLane.mBicycleLOSScore * 100), MidpointRounding.AwayFromZero), 2);
                        abo.FReportImage.AddRowString(bikeLane.mBicycleLOS);
                    }

                }
                catch (Exception E)
                {
                    CommonExceptions.PrepareAndRaiseException(
                        SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel,
                        E.Message,
                        "SynTReportWriter.DoCreateReportHCM2010Bicycle",
                        TExceptionLevel.elError,
                        "Main");
                }

                abo.FReportImage.Render(abo.FPrintContext, abo.FReportInfo);

                signalBicycle = (SynchroStudioCore.Synchro.Models.HCM.HCM2010.HCM2010_Signal_Bicycle)null;
            }
        }
    }
}
