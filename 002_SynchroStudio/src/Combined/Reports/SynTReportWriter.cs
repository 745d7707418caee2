using System;
using System.Data.SqlTypes;
using System.Drawing.Printing;
using System.Linq;



using SynchroStudioCore;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.HCM;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Enums;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioCore.Synchro.DataModels.TIA;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;

using SynchroStudio.Synchro.Interfaces;
using SynchroStudio.Synchro.Models;
using SynchroStudio.Synchro.Reports;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common;
using System.Linq;

namespace SynchroStudio.Synchro
{
    public partial class SynTReportWriter : ISynReportWriter, IDisposable
    {
        private sealed partial class ReportBuilder
        {
            internal void WriteHCM6thSignalSummary(CoreIntersection oNode)
            {
                string errorMessage = string.Empty;
                int columnCount = 0;
                int mCoreId = 0;
                DirectionEnum direction = DirectionEnum.LN_NONE;
                DirectionEnum rightShareDirection = DirectionEnum.LN_NONE;
                DirectionEnum leftShareDirection = DirectionEnum.LN_NONE;
                DirectionEnum primeDirection = DirectionEnum.LN_NONE;
                int nemaPhase = 0;
                int primeNemaPhase = 0;
                int thruNemaPhase = 0;
                SynApproach synApproach = null;
                string laneConfig = string.Empty;
                float approachDelay = 0f;
                int localIndex = 0;
                SynSignal synSignal = null;
                SynLaneGroup synLaneGroup = null;
                double backOfQueue = 0.0;
                double platoonRatio = 0.0;
                int queuePercentile = 0;
                long capacity = 0L;
                abo.FReportImage.clear();
                if (!(oNode is SynSignal)) { return; }

                abo.FPrintContext.SetTitle2(oNode.GetIntNameEx(true));
                synSignal = (SynSignal)oNode;
                errorMessage = HCMSignalizedComputation.PerformHCM6thComputation(ref synSignal, true);
                if (errorMessage != string.Empty)
                {
                    abo.FReportImage.title = string.Empty;
                    abo.FPrintContext.SetTitle("HCM 6th Signalized Intersection Summary");
                    abo.FReportImage.NoColumnHeader();
                    abo.FReportImage.AddRowString(errorMessage);
                    abo.FReportImage.Render(abo.FPrintContext, abo.FReportInfo);
                    return;
                }
                synSignal.CalcHCMDelay();
                abo.FReportImage.title = " ";
                abo.FPrintContext.SetTitle("HCM 6th Signalized Intersection Summary");
                abo.FReportImage.AddRowString("Movement");
                abo.FReportImage.bDoColumnPic = true;
                abo.FReportImage.laneConfigRow = abo.FReportImage.UsedRows();
                abo.FReportImage.AddRowString("Lane Configurations");
                abo.FReportImage.AddRowString("Traffic Volume (veh/h)");
                abo.FReportImage.AddRowString("Future Volume (veh/h)");
                abo.FReportImage.AddRowString("Initial Q (Qb), veh");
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
                abo.DoReportSetupColumns(TReportType.rptHCM6thSignalizedSummary, new SetOf<TReportOptionsEnum> { TReportOptionsEnum.irVolumeInputs }, synSignal);
                columnCount = abo.FReportImage.mReportImageColNum;
                abo.FFootNotes = new SetOf<TFootNotesEnum>();
                SynchroDesktopSession.ProjectModel.IsAnyReportValueOverridden = false;
                for (int i = 0; i <= columnCount - 1; i++)
                {
                    abo.FReportImage.StartColumn();
                    abo.FReportImage.SetCurFirstRow();
                    mCoreId = abo.FReportImage.mReportColumnAppId[i];
                    direction = abo.FReportImage.mReportColumnDir[i];
                    synLaneGroup = (SynLaneGroup)synSignal.GetLG(mCoreId, direction);
                    if (synLaneGroup == null) continue;

                    abo.FReportImage.AddRowString(GrapHelpUnitUnit.MovementStr(mCoreId, direction));
                    synApproach = synLaneGroup.SLaneGroupSApproach();
                    laneConfig = GrapHelpUnitUnit.dStr((int)synLaneGroup.mLaneGroupLanesNumber);
                    synApproach.GetShareDirections(direction, ref rightShareDirection, ref leftShareDirection);
                    if (leftShareDirection != DirectionEnum.LN_NONE && synApproach.lngrps[(int)leftShareDirection].mIsSharedBySettings)
                    {
                        laneConfig = "<" + laneConfig;
                    }
                    if (rightShareDirection != DirectionEnum.LN_NONE && synApproach.lngrps[(int)rightShareDirection].mIsSharedBySettings)
                    {
                        laneConfig += ">";
                    }
                    abo.FReportImage.AddRowString(laneConfig);
                    abo.FReportImage.AddRowInteger((int)synLaneGroup.laneGroupScenario.mLaneGroupVolume, 0);
                    abo.FReportImage.AddRowInteger(SynTIAIntegrationDMUnit.GetFutureVolume(synLaneGroup), 0);

                    nemaPhase = synSignal.mHCM6th.ApproachMovementToNema(mCoreId, direction);
                    if (nemaPhase != 0)
                    {
                        primeDirection = synApproach.FindPrimeDirection();
                        primeNemaPhase = synSignal.mHCM6th.ApproachMovementToNema(mCoreId, primeDirection);
                        thruNemaPhase = synSignal.mHCM6th.ApproachMovementToNema(mCoreId, DirectionEnum.LN_THRU);
                        abo.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synSignal.mHCM6th.IntInitialQueN[eTimePeriod.tp1, nemaPhase]), MidpointRounding.AwayFromZero), 0);
                        switch (nemaPhase)
                        {
                            case 2:
                            case 4:
                            case 6:
                            case 8:
                                // Pedestrian has a separate rows of Ped/Bike Adjustment. So display blank for the intersectional Ped/bike adjustment
                                abo.FReportImage.AddRowString(string.Empty);
                                break;
                            default:
                                abo.FReportImage.AddRowFloat((double)synSignal.mHCM6th.IntPedBikeSatFlowAdjN[eTimePeriod.tp1, nemaPhase], 2);
                                break;
                        }
                        abo.FReportImage.AddRowFloat((double)synSignal.mHCM6th.IntParkBusSatFlowAdjN[eTimePeriod.tp1, nemaPhase], 2);
                        if (synLaneGroup.LaneGroupApproach().FindPrimeDirection() == synLaneGroup.mLaneGroupDirection)
                        {
                            if (synLaneGroup.LaneGroupApproach().approachScenario.mHCM6thWorkZonePresentOnIntersectionApproach)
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
                        abo.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synSignal.mHCM6th.IntSatFlowN[eTimePeriod.tp1, nemaPhase]), MidpointRounding.AwayFromZero), 0);
                        abo.FReportImage.AddRowFloat((double)synSignal.mHCM6th.IntVolumeN[eTimePeriod.tp1, nemaPhase], 0);
                        abo.FReportImage.AddRowFloat(synLaneGroup.laneGroupScenario.mPeakHourFactor / 100.0, 2);
                        abo.FReportImage.AddRowFloat((double)synSignal.mHCM6th.IntPctHeavyVehN[eTimePeriod.tp1, nemaPhase], 0);
                        capacity = (int)Math.Round(Convert.ToDouble(synSignal.mHCM6th.IntCapacityN[eTimePeriod.tp1, nemaPhase]), MidpointRounding.AwayFromZero);
                        if (capacity > CommonConstants.HCM6th_MAX_CAPACITY)
                        {
                            capacity = CommonConstants.HCM6th_MAX_CAPACITY;
                        }

                        if (new[] { DirectionEnum.LN_RIGHT_TURN, DirectionEnum.LN_RIGHT_TURN_2 }.Contains(synLaneGroup.mLaneGroupDirection) && synLaneGroup.IsUnsigVolumeApplicable())
                        {
                            abo.FReportImage.AddRowString(string.Empty);
                        }
                        else
                        {
                            abo.FReportImage.AddRowInteger((int)capacity, 0);
                        }
                        abo.FReportImage.AddRowFloat((double)synSignal.mHCM6th.IntPortionOnGreenN[eTimePeriod.tp1, nemaPhase], 2);
                        for (int k = 0; k <= 8; k++)
                        {
                            for (int j = 1; j <= 3; j++)
                            {
                                if (synSignal.mHCM6th.TimerPhaseAssign[eTimePeriod.tp1, k, j] == nemaPhase)
                                {
                                    abo.FReportImage.AddRowFloat((double)synSignal.mHCM6th.TimerMvmtSatFlow[eTimePeriod.tp1, k, j], 0);
                                }
                            }
                        }
                        for (int k = 0; k <= 8; k++)
                        {
                            for (int j = 1; j <= 3; j++)
                            {
                                if (synSignal.mHCM6th.TimerPhaseAssign[eTimePeriod.tp1, k, j] == nemaPhase)
                                {
                                    abo.FReportImage.AddRowFloat((double)synSignal.mHCM6th.TimerGroupVolume[eTimePeriod.tp1, k, j], 0);
                                    abo.FReportImage.AddRowFloat((double)synSignal.mHCM6th.TimerGroupSatFlow[eTimePeriod.tp1, k, j], 0);
                                    abo.FReportImage.AddRowFloat((double)synSignal.mHCM6th.TimerQueServeTime[eTimePeriod.tp1, k, j], 1);
                                    abo.FReportImage.AddRowFloat((double)synSignal.mHCM6th.TimerQueClearTime[eTimePeriod.tp1, k, j], 1);
                                    switch (j)
                                    {
                                        case 1:
                                            abo.FReportImage.AddRowFloat((double)synSignal.mHCM6th.TimerPortionLeftsInsideLane[eTimePeriod.tp1, k], 2);
                                            break;
                                        case 3:
                                            abo.FReportImage.AddRowFloat((double)synSignal.mHCM6th.TimerPortionRightsOutsideLane[eTimePeriod.tp1, k], 2);
                                            break;
                                        default:
                                            abo.FReportImage.AddRowString(string.Empty);
                                            break;
                                    }
                                    if (new[] { DirectionEnum.LN_RIGHT_TURN, DirectionEnum.LN_RIGHT_TURN_2 }.Contains(synLaneGroup.mLaneGroupDirection) && synLaneGroup.IsUnsigVolumeApplicable())
                                    {
                                        abo.FReportImage.AddRowString(string.Empty);
                                        abo.FReportImage.AddRowString(string.Empty);
                                        abo.FReportImage.AddRowString(string.Empty);
                                    }
                                    else
                                    {
                                        abo.FReportImage.AddRowFloat((double)synSignal.mHCM6th.TimerGroupCapacity[eTimePeriod.tp1, k, j], 0);
                                        abo.FReportImage.AddRowFloat((double)synSignal.mHCM6th.TimerVolumeToCapacity(k, j), 2);
                                        abo.FReportImage.AddRowFloat((double)synSignal.mHCM6th.TimerGroupAvailCapacity[eTimePeriod.tp1, k, j], 0);
                                    }
                                    localIndex = SignalHCM6thSupportParseData.GetCurrentLocalIndex(SynchroDesktopSession.ProjectModel.HCM6thSignalNodeData, synSignal, synLaneGroup);
                                    platoonRatio = synSignal.mHCM6th.GetMovementPlatoonRatio(localIndex);
                                    abo.FReportImage.AddRowFloat((Math.Floor(0.5 + (platoonRatio * 100.0))) / 100.0, 2);
                                    abo.FReportImage.AddRowFloat((double)synSignal.mHCM6th.TimerGroupFilterFactor[eTimePeriod.tp1, k, j], 2);
                                    abo.FReportImage.AddRowFloat((double)synSignal.mHCM6th.TimerGroupUniformDelay[eTimePeriod.tp1, k, j], 1);
                                    abo.FReportImage.AddRowFloat((double)synSignal.mHCM6th.TimerGroupIncDelay[eTimePeriod.tp1, k, j], 1);
                                    abo.FReportImage.AddRowFloat((double)synSignal.mHCM6th.TimerGroupD3Delay[eTimePeriod.tp1, k, j], 1);
                                    backOfQueue = ((synSignal.mHCM6th.TimerGroupUniformQueue[eTimePeriod.tp1, k, j] + synSignal.mHCM6th.TimerGroupIncQueue[eTimePeriod.tp1, k, j]) * synSignal.mHCM6th.TimerGroupQueFactor[eTimePeriod.tp1, k, j] + synSignal.mHCM6th.TimerGroupQ3Queue[eTimePeriod.tp1, k, j]);
                                    abo.FReportImage.AddRowFloat(backOfQueue, 1);
                                    if (synLaneGroup.IsUnsigVolumeApplicable() && synLaneGroup.laneGroupScenario.mHCM6thUnsigDelayChooseToInclude)
                                    {

                                        abo.FReportImage.AddRowFloat(synSignal.mHCM6th.IntUnsigDelayN[eTimePeriod.tp1, nemaPhase], 2);
                                    }
                                    else
                                    {
                                        abo.FReportImage.AddRowString(string.Empty);
                                    }
                                    if (synLaneGroup.IsUnsigVolumeApplicable())
                                    {
                                        if (synLaneGroup.laneGroupScenario.mHCM6thUnsigDelayChooseToInclude)
                                        {
                                            abo.FReportImage.AddRowFloat((synLaneGroup.laneGroupScenario.mHCM6thIntUnsigDelayN) / 100.0, 1);
                                            abo.FReportImage.AddRowString(synSignal.mHCM6th.LOSByDelay((synLaneGroup.laneGroupScenario.mHCM6thIntUnsigDelayN / 100.0f)));
                                        }
                                        else
                                        {
                                            abo.FReportImage.AddRowFloat(0.0, 1);
                                            abo.FReportImage.AddRowString(string.Empty);
                                        }
                                    }
                                    else
                                    {
                                        abo.FReportImage.AddRowFloat((double)synSignal.mHCM6th.TimerControlDelay(k, j), 1);
                                        if (synSignal.mHCM6th.TimerVolumeToCapacity(k, j) > 1.0)
                                        {
                                            abo.FReportImage.AddRowString("F");
                                        }
                                        else {
                                            if (synSignal.mHCM6th.TimerVolumeToCapacity(k, j) > 0f)
                                            {
                                                abo.FReportImage.AddRowString(synSignal.mHCM6th.MovementLOS(mCoreId, direction));
                                            }
                                            else
                                            {
                                                abo.FReportImage.AddRowString(string.Empty);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        if (nemaPhase == primeNemaPhase)
                        {
                            abo.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(synSignal.mHCM6th.IntApproachVolume[eTimePeriod.tp1, thruNemaPhase]), MidpointRounding.AwayFromZero), 0);
                            approachDelay = synSignal.mHCM6th.IntApproachDelay[eTimePeriod.tp1, thruNemaPhase];
                            abo.FReportImage.AddRowFloat((double)approachDelay, 1);
                            if (synSignal.mHCM6th.IntApproachVolume[eTimePeriod.tp1, thruNemaPhase] == 0f)
                            {
                                abo.FReportImage.AddRowString(string.Empty);
                            }
                            else
                            {
                                abo.FReportImage.AddRowString(synSignal.mHCM6th.LOSByDelay(approachDelay));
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
                for (int i = 1; i <= 8; i++)
                {
                    abo.FReportImage.ToSectionTopRow();
                    abo.FReportImage.StartColumn();
                    for (int j = 0; j <= 8; j++)
                    {
                        if (synSignal.mHCM6th.TimerPhaseAssign[eTimePeriod.tp1, j, 0] == i)
                        {
                            abo.FReportImage.AddRowInteger(synSignal.mHCM6th.TimerPhaseAssign[eTimePeriod.tp1, j, 0], 0);
                            abo.FReportImage.AddRowFloat((double)synSignal.mHCM6th.TimerDuration[eTimePeriod.tp1, j], 1);
                            if (SynConstants.DoHCM6thIsCurrentPhaseInterGreenEqualToSumOfRedAndYellowTimes(j, synSignal.mHCM6th))
                            {

                                abo.FReportImage.AddRowFloat((double)synSignal.mHCM6th.TimerIntergreen[eTimePeriod.tp1, j], 1);
                                abo.FReportImage.AddRowFloat((double)synSignal.mHCM6th.TimerMaxGreen[eTimePeriod.tp1, j], 1);
                            }
                            else
                            {
                                abo.FReportImage.AddRowString("* " + synSignal.mHCM6th.TimerIntergreen[eTimePeriod.tp1, j].ToString("F1"));
                                abo.FReportImage.AddRowString("* " + synSignal.mHCM6th.TimerMaxGreen[eTimePeriod.tp1, j].ToString("F1"));
                            }
                            abo.FReportImage.AddRowFloat((double)synSignal.mHCM6th.TimerQueClearTime[eTimePeriod.tp1, j, 0], 1);
                            abo.FReportImage.AddRowFloat((double)synSignal.mHCM6th.TimerGreenExtension[eTimePeriod.tp1, j], 1);
                        }
                    }
                }
                abo.FReportImage.ToSectionBottomRow();
                abo.FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
                abo.FReportImage.AddRowString("Intersection Summary");
                abo.FReportImage.AddRowString("HCM 6th Ctrl Delay, s/veh\t\t\t\u0006" + synSignal.mHCM6th.NodeDelay().ToString("F1"));
                abo.FReportImage.AddRowString("HCM 6th LOS\t\t\t\u0006" + synSignal.mHCM6th.LOSByDelay(synSignal.mHCM6th.NodeDelay()));
                string noteText = string.Empty;
                string noteTextRightTurn = string.Empty;
                for (int approachIndex = 1; approachIndex <= 9; approachIndex++)
                {
                    if (synSignal.mApproachs[approachIndex] != null)
                    {
                        synLaneGroup = (SynLaneGroup)synSignal.mApproachs[approachIndex].lngrps[(int)synSignal.mApproachs[approachIndex].FindRightestDirection()];
                        if (synSignal.mApproachs[approachIndex].LaneGroupIsRightChannel(synSignal.mApproachs[approachIndex].FindRightestDirection()) && synSignal.mApproachs[approachIndex].mRightChannelType != GrapHelpUnitUnit.RT_CHANNELIZED_SIGNAL)
                        {

                            if (synLaneGroup.laneGroupScenario.mHCM6thUnsigDelayChooseToInclude)
                            {
                                if (noteTextRightTurn != string.Empty)
                                {
                                    noteTextRightTurn += ", ";
                                }
                                noteTextRightTurn += GrapHelpUnitUnit.MovementStr(synSignal.mApproachs[approachIndex].mApproachId, synLaneGroup.mLaneGroupDirection);
                            }
                            else
                            {
                                if (noteText != string.Empty)
                                {
                                    noteText += ", ";
                                }
                                noteText += GrapHelpUnitUnit.MovementStr(synSignal.mApproachs[approachIndex].mApproachId, synLaneGroup.mLaneGroupDirection);
                            }
                        }
                    }
                }

                if (abo.DoAreAnyNotesApplicableToSignalHCM6thReport(synSignal)
                    || noteTextRightTurn != string.Empty
                    || noteText != string.Empty)
                {

                    abo.FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
                    abo.FReportImage.AddRowString("Notes");
                    if (synSignal.nodeScenario.mHCM6th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen)
                    {
                        abo.FReportImage.AddRowString("User approved pedestrian interval to be less than phase max green.");
                    }
                    if (synSignal.nodeScenario.mHCM6thTurningMovementVolumeAdjustmentsApprovedByUser)
                    {
                        abo.FReportImage.AddRowString("User approved volume balancing among the lanes for turning movement.");
                    }
                    if (synSignal.nodeScenario.mHCM6thPermittedProtectedFromSharedLaneConvertedToProtected)
                    {
                        abo.FReportImage.AddRowString("User approved coversion from 'Pt-Pm' to 'Perm' turn type from shared lane.");
                    }
                    if (HCMSignalizedCommon.VerifyIfUTurnExists(synSignal) && synSignal.nodeScenario.mHCM6thUserApprovedIgnoreUTurns)
                    {
                        abo.FReportImage.AddRowString("User approved ignoring U-Turning movement.");
                    }
                    if (SynConstants.DoHCM6thIsClearanceTimesChanged(synSignal.mHCM6th))
                    {
                        abo.FReportImage.AddRowString("* HCM 6th computational engine requires equal clearance times for the phases crossing the barrier.");
                    }
                    if (synSignal.nodeScenario.mHCM6thUserApprovedOverlapModification)
                    {
                        abo.FReportImage.AddRowString("User approved changes to right turn type.");
                    }
                    for (int approachIndex = 1; approachIndex <= 9; approachIndex++)
                    {
                        if (synSignal.mApproachs[approachIndex] != null && synSignal.mApproachs[approachIndex].approachScenario.mHCM6thFlagUserApprovedThruOnSharedLR)
                        {
                            abo.FReportImage.AddRowString("Shared L-R not supported by HCM Engine. Results calculated based on Contoso's interpretation of HCM 6th to continue analysis.");
                        }
                    }
                    if (noteTextRightTurn != string.Empty)
                    {
                        abo.FReportImage.AddRowString("Unsignalized Delay for [" + noteTextRightTurn + "] is included in calculations of the approach delay and intersection delay.");
                    }
                    if (noteText != string.Empty)
                    {
                        abo.FReportImage.AddRowString("Unsignalized Delay for [" + noteText + "] is excluded from calculations of the approach delay and intersection delay.");
                    }
                }
                abo.FReportImage.bDoColumnPic = true;
                abo.FReportImage.SetReportImageNode(synSignal, (SynTimePlan)synSignal.GetTimePlan(), abo.FReportInfo.Display == eReportDisplay.rptColor);
                abo.FReportImage.Render(abo.FPrintContext, abo.FReportInfo);
            }
        }
    }
}
