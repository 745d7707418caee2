using System;
using System.Linq;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudio.Synchro.Models;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.HCM;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioCore.Synchro.DataModels.TIA;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;

namespace SynchroStudio.Synchro
{
    public partial class SynTReportWriter : ISynReportWriter, IDisposable
    {
        private sealed partial class ReportBuilder
        {
            internal void WriteHCM7thSignalizedSummary(CoreIntersection oNode)
            {
                string errorMessage = string.Empty;
                int columnCount = 0;
                int column = 0;
                DirectionEnum direction = DirectionEnum.LN_NONE;
                DirectionEnum sharedRightDirection = DirectionEnum.LN_NONE;
                DirectionEnum sharedLeftDirection = DirectionEnum.LN_NONE;
                DirectionEnum primeDirection = DirectionEnum.LN_NONE;
                int approachId = 0;
                int timerIndex = 0;
                int timerLane = 0;
                SynApproach approach = null;
                string laneConfig = string.Empty;
                float approachDelay = 0f;
                int nema = 0;
                int primeNema = 0;
                int approachNema = 0;
                SynSignal synSignal = null;
                SynLaneGroup synLaneGroup = null;
                double platoonRatio = 0.0;
                double backOfQueue = 0.0;
                int queuePercentile = 0;
                long capacity = 0L;
                string excludedMovements = string.Empty;
                string includedMovements = string.Empty;
                int index = 0;
                abo.FReportImage.clear();
                if (!(oNode is SynSignal))
                {
                    return;
                }
                abo.FPrintContext.SetTitle2(oNode.GetIntNameEx(true));
                synSignal = (SynSignal)oNode;
                errorMessage = HCMSignalizedComputation.PerformHCM7thComputation(ref synSignal, true);
                if (errorMessage != string.Empty)
                {
                    abo.FReportImage.title = string.Empty;
                    abo.FPrintContext.SetTitle("HCM 7th Signalized Intersection Summary");
                    abo.FReportImage.NoColumnHeader();
                    abo.FReportImage.AddRowString(errorMessage);
                    abo.FReportImage.Render(abo.FPrintContext, abo.FReportInfo);
                    return;
                }
                synSignal.CalcHCMDelay();
                abo.FReportImage.title = " ";
                abo.FPrintContext.SetTitle("HCM 7th Signalized Intersection Summary");
                abo.FReportImage.AddRowString("Movement");
                abo.FReportImage.bDoColumnPic = true;
                abo.FReportImage.laneConfigRow = abo.FReportImage.UsedRows();
                abo.FReportImage.AddRowString("Lane Configurations");
                abo.FReportImage.AddRowString("Traffic Volume (veh/h)");
                abo.FReportImage.AddRowString("Future Volume (veh/h)");
                abo.FReportImage.AddRowString("Initial Q (Qb), veh");
                if (abo.FReportWriterNet.mCAVProportion <= 0)
                {
                    abo.FReportImage.AddRowString("Lane Width Adj.");
                }
                else
                {
                    abo.FReportImage.AddRowString($"CAV({abo.FReportWriterNet.mCAVProportion}%) Base Sat Fl (vphpl)");
                    abo.FReportImage.AddRowString($"CAV({abo.FReportWriterNet.mCAVProportion}%) Prot LT Lane Adj.");
                    abo.FReportImage.AddRowString($"CAV({abo.FReportWriterNet.mCAVProportion}%) Perm LT Lane Adj.");
                }
                abo.FReportImage.AddRowString("Ped-Bike Adj(A_pbT)");
                abo.FReportImage.AddRowString("Parking Bus, Adj");
                abo.FReportImage.AddRowString("Work Zone On Approach");
                abo.FReportImage.AddRowString("Adj Sat Flow, veh/h/ln");
                abo.FReportImage.AddRowString("Adj Flow Rate, veh/h");
                abo.FReportImage.AddRowString("Peak Hour Factor");
                abo.FReportImage.AddRowString("Percent Heavy Veh, %");
                abo.FReportImage.AddRowString("Cap, veh/h");
                abo.FReportImage.AddRowString("Arrive On Green");
                abo.FReportImage.AddRowString("Sat Flow, veh/h");
                abo.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                abo.FReportImage.AddRowString("Grp Volume(v), veh/h");
                abo.FReportImage.AddRowString("Grp Sat Flow(s),veh/h/ln");
                abo.FReportImage.AddRowString("Q Serve(g_s), s");
                abo.FReportImage.AddRowString("Cycle Q Clear(g_c), s");
                abo.FReportImage.AddRowString("Prop In Lane");
                abo.FReportImage.AddRowString("Lane Grp Cap(c), veh/h");
                abo.FReportImage.AddRowString("V/C Ratio(X)");
                abo.FReportImage.AddRowString("Avail Cap(c_a), veh/h");
                abo.FReportImage.AddRowString("HCM Platoon Ratio");
                abo.FReportImage.AddRowString("Upstream Filter(I)");
                abo.FReportImage.AddRowString("Uniform Delay (d), s/veh");
                abo.FReportImage.AddRowString("Incr Delay (d2), s/veh");
                abo.FReportImage.AddRowString("Initial Q Delay(d3), s/veh");
                queuePercentile = ((SynNetwork)synSignal.GetNodeNet()).GetQueueLengthPercentile();
                abo.FReportImage.AddRowString("%ile BackOfQ(" + Convert.ToString(queuePercentile) + "%),veh/ln");
                abo.FReportImage.AddRowString("Unsig. Movement Delay, s/veh");
                abo.FReportImage.AddRowString("LnGrp Delay(d), s/veh");
                abo.FReportImage.AddRowString("LnGrp LOS");
                abo.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                abo.FReportImage.AddRowString("Approach Vol, veh/h");
                abo.FReportImage.AddRowString("Approach Delay, s/veh");
                abo.FReportImage.AddRowString("Approach LOS");
                abo.FReportImage.SetSectionBottom();
                abo.FReportImage.FinishFirstColumn();
                SetOf<TReportOptionsEnum> options = default(SetOf<TReportOptionsEnum>);
                options.Add(TReportOptionsEnum.irVolumeInputs);
                abo.DoReportSetupColumns(TReportType.rptHCM7thSignalizedSummary, options, synSignal);
                columnCount = abo.FReportImage.mReportImageColNum;
                abo.FFootNotes = default(SetOf<TFootNotesEnum>);
                SynchroDesktopSession.ProjectModel.IsAnyReportValueOverridden = false;
                for (column = 0; column <= columnCount - 1; column++)
                {
                    abo.FReportImage.StartColumn();
                    abo.FReportImage.SetCurFirstRow();
                    approachId = abo.FReportImage.mReportColumnAppId[column];
                    direction = abo.FReportImage.mReportColumnDir[column];
                    synLaneGroup = (SynLaneGroup)synSignal.GetLG(approachId, direction);
                    if (synLaneGroup == null)
                    {
                        continue;
                    }
                    abo.FReportImage.AddRowString(GrapHelpUnitUnit.MovementStr(approachId, direction));
                    approach = synLaneGroup.SLaneGroupSApproach();
                    laneConfig = GrapHelpUnitUnit.dStr(synLaneGroup.mLaneGroupLanesNumber);
                    synLaneGroup.SLaneGroupSApproach().GetShareDirections(direction, ref sharedRightDirection, ref sharedLeftDirection);
                    if (sharedLeftDirection != 0 && approach.lngrps[(int)sharedLeftDirection].mIsSharedBySettings)
                    {
                        laneConfig = "<" + laneConfig;
                    }
                    if (sharedRightDirection != 0 && approach.lngrps[(int)sharedRightDirection].mIsSharedBySettings)
                    {
                        laneConfig += ">";
                    }
                    abo.FReportImage.AddRowString(laneConfig);
                    abo.FReportImage.AddRowInteger(synLaneGroup.laneGroupScenario.mLaneGroupVolume);
                    abo.FReportImage.AddRowInteger(SynTIAIntegrationDMUnit.GetFutureVolume(synLaneGroup));
                    nema = synSignal.mHCM7th.ApproachMovementToNema(approachId, direction);
                    if (nema == 0)
                    {
                        continue;
                    }
                    primeDirection = approach.FindPrimeDirection();
                    primeNema = synSignal.mHCM7th.ApproachMovementToNema(approachId, primeDirection);
                    approachNema = synSignal.mHCM7th.ApproachMovementToNema(approachId, DirectionEnum.LN_NONE);
                    abo.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synSignal.mHCM7th.IntInitialQueN[1, nema]), MidpointRounding.AwayFromZero));
                    if (abo.FReportWriterNet.mCAVProportion <= 0)
                    {
                        abo.FReportImage.AddRowFloat(synSignal.mHCM7th.parameters.LaneWidthAdjFac[1, nema], 2);
                    }
                    else
                    {
                        if (!HCM7th_SignalSupportTrafficCharacteristics.IsProtectedLeftTurn(synLaneGroup) && !HCM7th_SignalSupportTrafficCharacteristics.IsPermittedLeftTurn(synLaneGroup))
                        {
                            abo.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synSignal.mHCM7th.parameters.CAVBaseSatFlow[1, nema]), MidpointRounding.AwayFromZero));
                        }
                        else
                        {
                            abo.FReportImage.AddRowString(string.Empty);
                        }
                        if (HCM7th_SignalSupportTrafficCharacteristics.IsProtectedLeftTurn(synLaneGroup) && !HCM7th_SignalSupportTrafficCharacteristics.IsPermittedLeftTurn(synLaneGroup))
                        {
                            abo.FReportImage.AddRowFloat(synSignal.mHCM7th.parameters.CAVProtLeftTurnAdjFac[1, nema], 2);
                        }
                        else
                        {
                            abo.FReportImage.AddRowString(string.Empty);
                        }
                        if (HCM7th_SignalSupportTrafficCharacteristics.IsPermittedLeftTurn(synLaneGroup))
                        {
                            abo.FReportImage.AddRowFloat(synSignal.mHCM7th.parameters.CAVPermLeftTurnAdjFac[1, nema], 2);
                        }
                        else
                        {
                            abo.FReportImage.AddRowString(string.Empty);
                        }
                    }
                    switch (nema)
                    {
                        default:
                            abo.FReportImage.AddRowFloat(synSignal.mHCM7th.IntPedBikeSatFlowAdjN[1, nema], 2);
                            break;
                        case 2:
                        case 4:
                        case 6:
                        case 8:
                            abo.FReportImage.AddRowString(string.Empty);
                            break;
                    }
                    abo.FReportImage.AddRowFloat(synSignal.mHCM7th.IntParkBusSatFlowAdjN[1, nema], 2);
                    if (synLaneGroup.LaneGroupApproach().FindPrimeDirection() == synLaneGroup.mLaneGroupDirection)
                    {
                        if (synLaneGroup.LaneGroupApproach().approachScenario.mHCM7thWorkZonePresentOnIntersectionApproach)
                        {
                            abo.FReportImage.AddRowString("Yes");
                        }
                        else
                        {
                            abo.FReportImage.AddRowString("No");
                        }
                    }
                    else
                    {
                        abo.FReportImage.AddRowString(string.Empty);
                    }
                    abo.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synSignal.mHCM7th.IntSatFlowN[1, nema]), MidpointRounding.AwayFromZero));
                    abo.FReportImage.AddRowFloat(synSignal.mHCM7th.IntVolumeN[1, nema], 0);
                    abo.FReportImage.AddRowFloat(synLaneGroup.laneGroupScenario.mPeakHourFactor / 100.0, 2);
                    abo.FReportImage.AddRowFloat(synSignal.mHCM7th.IntPctHeavyVehN[1, nema], 0);
                    capacity = (int)Math.Round(Convert.ToDouble(synSignal.mHCM7th.IntCapacityN[1, nema]), MidpointRounding.AwayFromZero);
                    if (capacity > CommonConstants.HCM7th_MAX_CAPACITY)
                    {
                        capacity = CommonConstants.HCM7th_MAX_CAPACITY;
                    }
                    if (new DirectionEnum[2] { DirectionEnum.LN_RIGHT_TURN, DirectionEnum.LN_RIGHT_TURN_2 }.Contains(synLaneGroup.mLaneGroupDirection) && synLaneGroup.IsUnsigVolumeApplicable())
                    {
                        abo.FReportImage.AddRowString(string.Empty);
                    }
                    else
                    {
                        abo.FReportImage.AddRowInteger((int)capacity);
                    }
                    abo.FReportImage.AddRowFloat(synSignal.mHCM7th.IntPortionOnGreenN[1, nema], 2);
                    for (timerIndex = 0; timerIndex <= 8; timerIndex++)
                    {
                        for (timerLane = 1; timerLane <= 3; timerLane++)
                        {
                            if (synSignal.mHCM7th.TimerPhaseAssign[1, timerIndex, timerLane] != nema)
                            {
                                continue;
                            }
                            abo.FReportImage.AddRowFloat(synSignal.mHCM7th.TimerMvmtSatFlow[1, timerIndex, timerLane], 0);
                        }
                    }
                    for (timerIndex = 0; timerIndex <= 8; timerIndex++)
                    {
                        for (timerLane = 1; timerLane <= 3; timerLane++)
                        {
                            if (synSignal.mHCM7th.TimerPhaseAssign[1, timerIndex, timerLane] != nema)
                            {
                                continue;
                            }
                            abo.FReportImage.AddRowFloat(synSignal.mHCM7th.TimerGroupVolume[1, timerIndex, timerLane], 0);
                            abo.FReportImage.AddRowFloat(synSignal.mHCM7th.TimerGroupSatFlow[1, timerIndex, timerLane], 0);
                            abo.FReportImage.AddRowFloat(synSignal.mHCM7th.TimerQueServeTime[1, timerIndex, timerLane], 1);
                            abo.FReportImage.AddRowFloat(synSignal.mHCM7th.TimerQueClearTime[1, timerIndex, timerLane], 1);
                            switch (timerLane)
                            {
                                default:
                                    abo.FReportImage.AddRowString(string.Empty);
                                    break;
                                case 1:
                                    abo.FReportImage.AddRowFloat(synSignal.mHCM7th.TimerPortionLeftsInsideLane[1, timerIndex], 2);
                                    break;
                                case 3:
                                    abo.FReportImage.AddRowFloat(synSignal.mHCM7th.TimerPortionRightsOutsideLane[1, timerIndex], 2);
                                    break;
                            }
                            if (new DirectionEnum[2] { DirectionEnum.LN_RIGHT_TURN, DirectionEnum.LN_RIGHT_TURN_2 }.Contains(synLaneGroup.mLaneGroupDirection) && synLaneGroup.IsUnsigVolumeApplicable())
                            {
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                            }
                            else
                            {
                                abo.FReportImage.AddRowFloat(synSignal.mHCM7th.TimerGroupCapacity[1, timerIndex, timerLane], 0);
                                abo.FReportImage.AddRowFloat(synSignal.mHCM7th.TimerVolumeToCapacity(timerIndex, timerLane), 2);
                                abo.FReportImage.AddRowFloat(synSignal.mHCM7th.TimerGroupAvailCapacity[1, timerIndex, timerLane], 0);
                            }
                            platoonRatio = synSignal.mHCM7th.GetMovementPlatoonRatio(HCM7th_SignalSupportParseData.GetCurrentLocalIndex(SynchroDesktopSession.ProjectModel.HCM7thSignalNodeData, synSignal, synLaneGroup));
                            abo.FReportImage.AddRowFloat(Math.Floor(0.5 + platoonRatio * 100.0) / 100.0, 2);
                            abo.FReportImage.AddRowFloat(synSignal.mHCM7th.TimerGroupFilterFactor[1, timerIndex, timerLane], 2);
                            abo.FReportImage.AddRowFloat(synSignal.mHCM7th.TimerGroupUniformDelay[1, timerIndex, timerLane], 1);
                            abo.FReportImage.AddRowFloat(synSignal.mHCM7th.TimerGroupIncDelay[1, timerIndex, timerLane], 1);
                            abo.FReportImage.AddRowFloat(synSignal.mHCM7th.TimerGroupD3Delay[1, timerIndex, timerLane], 1);
                            backOfQueue = (synSignal.mHCM7th.TimerGroupUniformQueue[1, timerIndex, timerLane] + synSignal.mHCM7th.TimerGroupIncQueue[1, timerIndex, timerLane]) * (double)synSignal.mHCM7th.TimerGroupQueFactor[1, timerIndex, timerLane] + (double)synSignal.mHCM7th.TimerGroupQ3Queue[1, timerIndex, timerLane];
                            abo.FReportImage.AddRowFloat(backOfQueue, 1);
                            if (synLaneGroup.IsUnsigVolumeApplicable() && synLaneGroup.laneGroupScenario.mHCM7thUnsigDelayChooseToInclude)
                            {
                                abo.FReportImage.AddRowFloat(synSignal.mHCM7th.IntUnsigDelayN[1, nema], 2);
                            }
                            else
                            {
                                abo.FReportImage.AddRowString(string.Empty);
                            }
                            if (synLaneGroup.IsUnsigVolumeApplicable())
                            {
                                if (synLaneGroup.laneGroupScenario.mHCM7thUnsigDelayChooseToInclude)
                                {
                                    abo.FReportImage.AddRowFloat(synLaneGroup.laneGroupScenario.mHCM7thIntUnsigDelayN / 100.0, 1);
                                    abo.FReportImage.AddRowString(synSignal.mHCM7th.LOSByDelay(synLaneGroup.laneGroupScenario.mHCM7thIntUnsigDelayN / 100f));
                                }
                                else
                                {
                                    abo.FReportImage.AddRowFloat(0.0, 1);
                                    abo.FReportImage.AddRowString(string.Empty);
                                }
                            }
                            else
                            {
                                abo.FReportImage.AddRowFloat(synSignal.mHCM7th.TimerControlDelay(timerIndex, timerLane), 1);
                                if (synSignal.mHCM7th.TimerVolumeToCapacity(timerIndex, timerLane) > 1.0)
                                {
                                    abo.FReportImage.AddRowString("F");
                                }
                                else if (synSignal.mHCM7th.TimerVolumeToCapacity(timerIndex, timerLane) > 0f)
                                {
                                    abo.FReportImage.AddRowString(synSignal.mHCM7th.MovementLOS(approachId, direction));
                                }
                                else
                                {
                                    abo.FReportImage.AddRowString(string.Empty);
                                }
                            }
                        }
                    }
                    if (nema == primeNema)
                    {
                        abo.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synSignal.mHCM7th.IntApproachVolume[1, approachNema]), MidpointRounding.AwayFromZero));
                        approachDelay = synSignal.mHCM7th.IntApproachDelay[1, approachNema];
                        abo.FReportImage.AddRowFloat(approachDelay, 1);
                        if (synSignal.mHCM7th.IntApproachVolume[1, approachNema] == 0f)
                        {
                            abo.FReportImage.AddRowString(string.Empty);
                        }
                        else
                        {
                            abo.FReportImage.AddRowString(synSignal.mHCM7th.LOSByDelay(approachDelay));
                        }
                    }
                    else
                    {
                        abo.FReportImage.AddRowString(string.Empty);
                        abo.FReportImage.AddRowString(string.Empty);
                        abo.FReportImage.AddRowString(string.Empty);
                    }
                    abo.FReportImage.ToSectionTopRow();
                }
                abo.FReportImage.ToSectionBottomRow();
                abo.FReportImage.StartNewSection();
                abo.FReportImage.AddRowString("Timer - Assigned Phs");
                abo.FReportImage.AddRowString("Phs Duration (G+Y+Rc), s");
                abo.FReportImage.AddRowString("Change Period (Y+Rc), s");
                abo.FReportImage.AddRowString("Max Green Setting (Gmax), s");
                abo.FReportImage.AddRowString("Max Q Clear Time (g_c+I1), s");
                abo.FReportImage.AddRowString("Green Ext Time (p_c), s");
                abo.FReportImage.SetSectionBottom();
                abo.FReportImage.FinishFirstColumn();
                for (index = 1; index <= 8; index++)
                {
                    abo.FReportImage.ToSectionTopRow();
                    abo.FReportImage.StartColumn();
                    for (timerIndex = 0; timerIndex <= 8; timerIndex++)
                    {
                        if (synSignal.mHCM7th.TimerPhaseAssign[1, timerIndex, 0] == index)
                        {
                            abo.FReportImage.AddRowInteger(synSignal.mHCM7th.TimerPhaseAssign[1, timerIndex, 0]);
                            abo.FReportImage.AddRowFloat(synSignal.mHCM7th.TimerDuration[1, timerIndex], 1);
                            if (SynConstants.DoHCM7thIsCurrentPhaseInterGreenEqualToSumOfRedAndYellowTimes(timerIndex, synSignal.mHCM7th))
                            {
                                abo.FReportImage.AddRowFloat(synSignal.mHCM7th.TimerIntergreen[1, timerIndex], 1);
                                abo.FReportImage.AddRowFloat(synSignal.mHCM7th.TimerMaxGreen[1, timerIndex], 1);
                            }
                            else
                            {
                                abo.FReportImage.AddRowString("* " + synSignal.mHCM7th.TimerIntergreen[1, timerIndex].ToString("F1"));
                                abo.FReportImage.AddRowString("* " + synSignal.mHCM7th.TimerMaxGreen[1, timerIndex].ToString("F1"));
                            }
                            abo.FReportImage.AddRowFloat(synSignal.mHCM7th.TimerQueClearTime[1, timerIndex, 0], 1);
                            abo.FReportImage.AddRowFloat(synSignal.mHCM7th.TimerGreenExtension[1, timerIndex], 1);
                        }
                    }
                }
                abo.FReportImage.ToSectionBottomRow();
                abo.FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
                abo.FReportImage.AddRowString("Intersection Summary");
                abo.FReportImage.AddRowString("HCM 7th Control Delay, s/veh\t\t\t\u0006" + synSignal.mHCM7th.NodeDelay().ToString("F1"));
                abo.FReportImage.AddRowString("HCM 7th LOS\t\t\t\u0006" + synSignal.mHCM7th.LOSByDelay(synSignal.mHCM7th.NodeDelay()));
                excludedMovements = string.Empty;
                includedMovements = string.Empty;
                for (index = 1; index <= 9; index++)
                {
                    if (synSignal.mApproachs[index] != null)
                    {
                        synLaneGroup = (SynLaneGroup)synSignal.mApproachs[index].lngrps[(int)synSignal.mApproachs[index].FindRightestDirection()];
                        if (!synSignal.mApproachs[index].LaneGroupIsRightChannel(synSignal.mApproachs[index].FindRightestDirection()) || synSignal.mApproachs[index].mRightChannelType == GrapHelpUnitUnit.RT_CHANNELIZED_SIGNAL)
                        {
                            continue;
                        }
                        if (synLaneGroup.laneGroupScenario.mHCM7thUnsigDelayChooseToInclude)
                        {
                            if (includedMovements != string.Empty)
                            {
                                includedMovements += ", ";
                            }
                            includedMovements += GrapHelpUnitUnit.MovementStr(synSignal.mApproachs[index].mApproachId, synLaneGroup.mLaneGroupDirection);
                        }
                        else
                        {
                            if (excludedMovements != string.Empty)
                            {
                                excludedMovements += ", ";
                            }
                            excludedMovements += GrapHelpUnitUnit.MovementStr(synSignal.mApproachs[index].mApproachId, synLaneGroup.mLaneGroupDirection);
                        }
                    }
                }
                if (abo.DoAreAnyNotesApplicableToSignalHCM7thReport(synSignal) || includedMovements != string.Empty || excludedMovements != string.Empty)
                {
                    abo.FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
                    abo.FReportImage.AddRowString("Notes");
                    if (synSignal.nodeScenario.mHCM7th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen)
                    {
                        abo.FReportImage.AddRowString("User approved pedestrian interval to be less than phase max green.");
                    }
                    if (synSignal.nodeScenario.mHCM7thTurningMovementVolumeAdjustmentsApprovedByUser)
                    {
                        abo.FReportImage.AddRowString("User approved volume balancing among the lanes for turning movement.");
                    }
                    if (synSignal.nodeScenario.mHCM7thPermittedProtectedFromSharedLaneConvertedToProtected)
                    {
                        abo.FReportImage.AddRowString("User approved coversion from 'Pt-Pm' to 'Perm' turn type from shared lane.");
                    }
                    if (HCMSignalizedCommon.VerifyIfUTurnExists(synSignal) && synSignal.nodeScenario.mHCM7thUserApprovedIgnoreUTurns)
                    {
                        abo.FReportImage.AddRowString("User approved ignoring U-Turning movement.");
                    }
                    if (SynConstants.DoHCM7thIsClearanceTimesChanged(synSignal.mHCM7th))
                    {
                        abo.FReportImage.AddRowString("* HCM 7th computational engine requires equal clearance times for the phases crossing the barrier.");
                    }
                    if (synSignal.nodeScenario.mHCM7thUserApprovedOverlapModification)
                    {
                        abo.FReportImage.AddRowString("User approved changes to right turn type.");
                    }
                    for (index = 1; index <= 9; index++)
                    {
                        if (synSignal.mApproachs[index] != null && synSignal.mApproachs[index].approachScenario.mHCM7thFlagUserApprovedThruOnSharedLR)
                        {
                            abo.FReportImage.AddRowString("Shared L-R not supported by HCM Engine. Results calculated based on Contoso's interpretation of HCM 7th to continue analysis.");
                        }
                    }
                    if (includedMovements != string.Empty)
                    {
                        abo.FReportImage.AddRowString("Unsignalized Delay for [" + includedMovements + "] is included in calculations of the approach delay and intersection delay.");
                    }
                    if (excludedMovements != string.Empty)
                    {
                        abo.FReportImage.AddRowString("Unsignalized Delay for [" + excludedMovements + "] is excluded from calculations of the approach delay and intersection delay.");
                    }
                }
                abo.FReportImage.bDoColumnPic = true;
                abo.FReportImage.SetReportImageNode(synSignal, (SynTimePlan)synSignal.GetTimePlan(), abo.FReportInfo.Display == eReportDisplay.rptColor);
                abo.FReportImage.Render(abo.FPrintContext, abo.FReportInfo);
            }
        }
    }
}
