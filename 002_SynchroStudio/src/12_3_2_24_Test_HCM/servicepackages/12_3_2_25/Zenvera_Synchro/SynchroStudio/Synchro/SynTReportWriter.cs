using System;
using System.Linq;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Synchro.DataModels.TIA;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using SynchroStudioCore.Common.HCM;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudio.Synchro.Models;

namespace SynchroStudio.Synchro
{
    public partial class SynTReportWriter : ISynReportWriter, IDisposable
    {
        private sealed partial class ReportBuilder
        {
            internal void WriteHCM7thSignalizedReport(SynchroStudioCore.Models.V12.Core.CoreIntersection node)
            {
                abo.FReportImage.clear();
                if (!(node is SynchroStudioCore.Synchro.SynSignal))
                {
                    return;
                }

                abo.FPrintContext.SetTitle2(node.GetIntNameEx(true));
                SynSignal signal = (SynSignal)node;
                String errorMessage = HCMSignalizedComputation.PerformHCM7thComputation(ref signal, true);
                if (errorMessage != string.Empty)
                {
                    abo.FReportImage.title = string.Empty;
                    abo.FPrintContext.SetTitle("HCM 7th Signalized Intersection Capacity Analysis");
                    abo.FReportImage.NoColumnHeader();
                    abo.FReportImage.AddRowString(errorMessage);
                    abo.FReportImage.Render(abo.FPrintContext, abo.FReportInfo);
                    return;
                }
                signal.CalcHCMDelay();
                abo.FReportImage.title = " ";
                abo.FPrintContext.SetTitle("HCM 7th Signalized Intersection Capacity Analysis");
                abo.FReportImage.AddRowString("Movement");
                abo.FReportImage.bDoColumnPic = true;
                abo.FReportImage.laneConfigRow = abo.FReportImage.UsedRows();
                abo.FReportImage.AddRowString("Lane Configurations");
                abo.FReportImage.AddRowString("Traffic Volume (veh/h)");
                abo.FReportImage.AddRowString("Future Volume (veh/h)");
                abo.FReportImage.AddRowString("Number");
                abo.FReportImage.AddRowString("Initial Q, veh");
                if (((SynchroStudioCore.Models.V12.Core.CoreNetwork)abo.FReportWriterNet).mCAVProportion <= 0)
                    abo.FReportImage.AddRowString("Lane Width Adj.");
                else
                {
                    abo.FReportImage.AddRowString(string.Format("CAV({0}%) Base Sat Fl (vphpl)", ((SynchroStudioCore.Models.V12.Core.CoreNetwork)abo.FReportWriterNet).mCAVProportion));
                    abo.FReportImage.AddRowString(string.Format("CAV({0}%) Prot LT Lane Adj.", ((SynchroStudioCore.Models.V12.Core.CoreNetwork)abo.FReportWriterNet).mCAVProportion));
                    abo.FReportImage.AddRowString(string.Format("CAV({0}%) Perm LT Lane Adj.", ((SynchroStudioCore.Models.V12.Core.CoreNetwork)abo.FReportWriterNet).mCAVProportion));
                }
                abo.FReportImage.AddRowString("Ped-Bike Adj (A_pbT)");
                abo.FReportImage.AddRowString("Parking Bus Adj");
                abo.FReportImage.AddRowString("Work Zone On Approach");
                abo.FReportImage.AddRowString("Lanes Open During Work Zone");
                abo.FReportImage.AddRowString("Adj Sat Flow, veh/h/ln");
                abo.FReportImage.AddRowString("Adj Flow Rate, veh/h");
                abo.FReportImage.AddRowString("Peak Hour Factor");
                abo.FReportImage.AddRowString("Percent Heavy Veh, %");
                abo.FReportImage.AddRowString("Opposing Right Turn Influence");
                abo.FReportImage.AddRowString("Cap, veh/h");
                abo.FReportImage.AddRowString("HCM Platoon Ratio");
                abo.FReportImage.AddRowString("Prop Arrive On Green");
                abo.FReportImage.AddRowString("Unsig. Movement Delay");
                abo.FReportImage.AddRowString("Ln Grp Delay, s/veh");
                abo.FReportImage.AddRowString("Ln Grp LOS");
                abo.FReportImage.AddRowString("Approach Vol, veh/h");
                abo.FReportImage.AddRowString("Approach Delay, s/veh");
                abo.FReportImage.AddRowString("Approach LOS");

                abo.FReportImage.SetSectionBottom();
                abo.FReportImage.FinishFirstColumn();
                SetOf<TReportOptionsEnum> reportOptions = new SetOf<TReportOptionsEnum>();
                reportOptions.Add(TReportOptionsEnum.irVolumeInputs);
                abo.DoReportSetupColumns(TReportType.rptHCM7thSignalizedDetail, reportOptions, signal);
                int column = 0;
                while (column <= abo.FReportImage.mReportImageColNum - 1)
                {
                    abo.FReportImage.StartColumn();
                    abo.FReportImage.SetCurFirstRow();
                    int approachId = abo.FReportImage.mReportColumnAppId[column];
                    DirectionEnum direction = abo.FReportImage.mReportColumnDir[column];
                    SynLaneGroup laneGroup = (SynLaneGroup)signal.GetLG(approachId, direction);
                    if (laneGroup != null)
                    {
                        abo.FReportImage.AddRowString(GrapHelpUnitUnit.MovementStr(approachId, direction));
                        SynApproach approach = laneGroup.SLaneGroupSApproach();
                        string laneConfig = GrapHelpUnitUnit.dStr(laneGroup.mLaneGroupLanesNumber);
                        DirectionEnum rightShareDirection = DirectionEnum.LN_NONE;
                        DirectionEnum leftShareDirection = DirectionEnum.LN_NONE;
                        laneGroup.SLaneGroupSApproach().GetShareDirections(direction, ref rightShareDirection, ref leftShareDirection);
                        if (leftShareDirection != DirectionEnum.LN_NONE && approach.lngrps[(int)leftShareDirection].mIsSharedBySettings)
                            laneConfig = "<" + laneConfig;
                        if (rightShareDirection != DirectionEnum.LN_NONE && approach.lngrps[(int)rightShareDirection].mIsSharedBySettings)
                            laneConfig += ">";
                        abo.FReportImage.AddRowString(laneConfig);
                        abo.FReportImage.AddRowInteger(laneGroup.laneGroupScenario.mLaneGroupVolume, 0);
                        abo.FReportImage.AddRowInteger(SynTIAIntegrationDMUnit.GetFutureVolume(laneGroup), 0);
                        int nemaMovement = signal.mHCM7th.ApproachMovementToNema(approachId, direction);
                        if (nemaMovement == 0)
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
                            abo.FReportImage.AddRowString(string.Empty);
                            abo.FReportImage.AddRowString(string.Empty);
                            abo.FReportImage.AddRowString(string.Empty);
                            abo.FReportImage.AddRowString(string.Empty);
                            abo.FReportImage.AddRowString(string.Empty);
                            abo.FReportImage.AddRowString(string.Empty);
                        }
                        else
                        {
                            DirectionEnum primeDirection = approach.FindPrimeDirection();
                            int primeNema = signal.mHCM7th.ApproachMovementToNema(approachId, primeDirection);
                            int approachNema = signal.mHCM7th.ApproachMovementToNema(approachId, DirectionEnum.LN_NONE);
                            abo.FReportImage.AddRowInteger(nemaMovement, 0);
                            abo.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(signal.mHCM7th.IntInitialQueN[1, nemaMovement]), MidpointRounding.AwayFromZero), 0);
                            if (((SynchroStudioCore.Models.V12.Core.CoreNetwork)abo.FReportWriterNet).mCAVProportion <= 0)
                                abo.FReportImage.AddRowFloat(signal.mHCM7th.parameters.LaneWidthAdjFac[1, nemaMovement], 2);
                            else
                            {
                                if ((!HCM7th_SignalSupportTrafficCharacteristics.IsProtectedLeftTurn(laneGroup) && !HCM7th_SignalSupportTrafficCharacteristics.IsPermittedLeftTurn(laneGroup)))
                                    abo.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(signal.mHCM7th.parameters.CAVBaseSatFlow[1, nemaMovement]), MidpointRounding.AwayFromZero), 0);
                                else
                                    abo.FReportImage.AddRowString(string.Empty);

                                if ((HCM7th_SignalSupportTrafficCharacteristics.IsProtectedLeftTurn(laneGroup) && !HCM7th_SignalSupportTrafficCharacteristics.IsPermittedLeftTurn(laneGroup)))
                                    abo.FReportImage.AddRowFloat(signal.mHCM7th.parameters.CAVProtLeftTurnAdjFac[1, nemaMovement], 2);
                                else
                                    abo.FReportImage.AddRowString(string.Empty);

                                if ((HCM7th_SignalSupportTrafficCharacteristics.IsPermittedLeftTurn(laneGroup)))
                                    abo.FReportImage.AddRowFloat(signal.mHCM7th.parameters.CAVPermLeftTurnAdjFac[1, nemaMovement], 2);
                                else
                                    abo.FReportImage.AddRowString(string.Empty);
                            }
                            switch (nemaMovement)
                            {
                                case 2:
                                case 4:
                                case 6:
                                case 8:
                                    abo.FReportImage.AddRowString(string.Empty);
                                    break;
                                default:
                                    abo.FReportImage.AddRowFloat(signal.mHCM7th.IntPedBikeSatFlowAdjN[1, nemaMovement], 2);
                                    break;
                            }
                            abo.FReportImage.AddRowFloat(signal.mHCM7th.IntParkBusSatFlowAdjN[1, nemaMovement], 2);
                            if (laneGroup.LaneGroupApproach().FindPrimeDirection() == laneGroup.mLaneGroupDirection)
                            {
                                if (laneGroup.LaneGroupApproach().approachScenario.mHCM7thWorkZonePresentOnIntersectionApproach)
                                    abo.FReportImage.AddRowString("Yes");
                                else
                                    abo.FReportImage.AddRowString("No");
                            }
                            else
                                abo.FReportImage.AddRowString(string.Empty);

                            if (((new DirectionEnum[] { DirectionEnum.LN_RIGHT_TURN, DirectionEnum.LN_RIGHT_TURN_2 }).Contains(laneGroup.mLaneGroupDirection)) ||
                                ((laneGroup.LaneGroupApproach().approachScenario.mHCM7thWorkZonePresentOnIntersectionApproach == false)) ||
                                (laneGroup.LaneGroupApproach().approachScenario.mHCM7thWorkZonePresentOnIntersectionApproach == true && laneGroup.mLaneGroupLanesNumber == 0))
                                abo.FReportImage.AddRowString(string.Empty);
                            else
                                abo.FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(laneGroup.laneGroupScenario.mHCM7thNumberOfLanesOpenDuringWorkZone), 0);

                            abo.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(signal.mHCM7th.IntSatFlowN[1, nemaMovement]), MidpointRounding.AwayFromZero), 0);
                            abo.FReportImage.AddRowFloat(signal.mHCM7th.IntVolumeN[1, nemaMovement], 0);
                            abo.FReportImage.AddRowFloat((double)laneGroup.laneGroupScenario.mPeakHourFactor / 100f, 2);
                            abo.FReportImage.AddRowFloat(signal.mHCM7th.IntPctHeavyVehN[1, nemaMovement], 0);
                            switch (nemaMovement)
                            {
                                case 1:
                                case 3:
                                case 5:
                                case 7:
                                    if (signal.mHCM7th.IntRightLaneInfluenceN[1, nemaMovement] == "Yes")
                                        abo.FReportImage.AddRowString("Yes");
                                    else
                                        abo.FReportImage.AddRowString("No");
                                    break;
                                default:
                                    abo.FReportImage.AddRowString(string.Empty);
                                    break;
                            }
                            long capacity = (int)Math.Round(Convert.ToDouble(signal.mHCM7th.IntCapacityN[1, nemaMovement]), MidpointRounding.AwayFromZero);
                            if (capacity > SynchroStudioCore.Common.Constants.CommonConstants.HCM7th_MAX_CAPACITY)
                                capacity = SynchroStudioCore.Common.Constants.CommonConstants.HCM7th_MAX_CAPACITY;

                            if ((new DirectionEnum[] { DirectionEnum.LN_RIGHT_TURN, DirectionEnum.LN_RIGHT_TURN_2 }).Contains(laneGroup.mLaneGroupDirection) &&
                                laneGroup.IsUnsigVolumeApplicable())
                            {
                                abo.FReportImage.AddRowString(string.Empty);
                            }
                            else
                                abo.FReportImage.AddRowInteger((int)capacity, 0);

                            double harcodedPCR = signal.mHCM7th.GetMovementPlatoonRatio(HCM7th_SignalSupportParseData.GetCurrentLocalIndex(SynchroDesktopSession.ProjectModel.HCM7thSignalNodeData, signal, laneGroup));
                            abo.FReportImage.AddRowFloat(Math.Floor(0.5 + harcodedPCR * 100) / 100, 2);
                            abo.FReportImage.AddRowFloat(signal.mHCM7th.IntPortionOnGreenN[1, nemaMovement], 2);
                            if (laneGroup.IsUnsigVolumeApplicable() &&
                                laneGroup.laneGroupScenario.mHCM7thUnsigDelayChooseToInclude)
                                abo.FReportImage.AddRowFloat(signal.mHCM7th.IntUnsigDelayN[1, nemaMovement], 2);
                            else
                                abo.FReportImage.AddRowString(string.Empty);
                            if (laneGroup.IsUnsigVolumeApplicable())
                            {
                                if (laneGroup.laneGroupScenario.mHCM7thUnsigDelayChooseToInclude)
                                {
                                    abo.FReportImage.AddRowFloat(laneGroup.laneGroupScenario.mHCM7thIntUnsigDelayN / 100d, 1);
                                    abo.FReportImage.AddRowString(signal.mHCM7th.LOSByDelay((float)(laneGroup.laneGroupScenario.mHCM7thIntUnsigDelayN / 100f)));
                                }
                                else
                                {
                                    abo.FReportImage.AddRowFloat((float)0, 1);
                                    abo.FReportImage.AddRowString(string.Empty);
                                }
                            }
                            else
                            {
                                abo.FReportImage.AddRowFloat(signal.mHCM7th.MovementControlDelay(approachId, direction), 1);
                                abo.FReportImage.AddRowString(signal.mHCM7th.MovementLOS(approachId, direction));
                            }
                            if (nemaMovement == primeNema)
                            {
                                abo.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(signal.mHCM7th.IntApproachVolume[1, approachNema]), MidpointRounding.AwayFromZero), 0);
                                float approachDelay = signal.mHCM7th.IntApproachDelay[1, approachNema];
                                abo.FReportImage.AddRowFloat(approachDelay, 1);
                                if (signal.mHCM7th.IntApproachVolume[1, approachNema] == 0.0f)
                                    abo.FReportImage.AddRowString(string.Empty);
                                else
                                    abo.FReportImage.AddRowString(signal.mHCM7th.LOSByDelay(approachDelay));
                            }
                            else
                            {
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                                abo.FReportImage.AddRowString(string.Empty);
                            }
                        }
                    }
                    column++;
                }

                abo.FReportImage.ToSectionBottomRow();
                abo.FReportImage.StartNewSection();

                abo.FReportImage.AddRowString("   Timer:");
                abo.FReportImage.AddRowString("Assigned Phs");
                abo.FReportImage.AddRowString("Case No");
                abo.FReportImage.AddRowString("Phs Duration (G+Y+Rc), s");
                abo.FReportImage.AddRowString("Change Period (Y+Rc), s");
                abo.FReportImage.AddRowString("Max Green (Gmax), s");
                abo.FReportImage.AddRowString("Max Allow Headway (MAH), s");
                abo.FReportImage.AddRowString("Max Q Clear (g_c+l1), s");
                abo.FReportImage.AddRowString("Green Ext Time (g_e), s");
                abo.FReportImage.AddRowString("Prob of Phs Call (p_c)");
                abo.FReportImage.AddRowString("Prob of Max Out (p_x)");
                int rowKind;
                int rowGroup = 1;
                while (rowGroup <= 3)
                {
                    abo.FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
                    rowKind = rowGroup;
                    if (rowKind == 1)
                        abo.FReportImage.AddRowString("Left-Turn Movement Data");
                    else
                        if (rowKind == 2)
                        abo.FReportImage.AddRowString("Through Movement Data");
                    else
                            if (rowKind == 3)
                        abo.FReportImage.AddRowString("Right-Turn Movement Data");
                    abo.FReportImage.AddRowString("Assigned Mvmt");
                    abo.FReportImage.AddRowString("Mvmt Sat Flow, veh/h");

                    rowGroup++;
                }
                rowGroup = 1;
                while (rowGroup <= 3)
                {
                    abo.FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
                    rowKind = rowGroup;
                    if (rowKind == 1)
                        abo.FReportImage.AddRowString("Left Lane Group Data");
                    else
                            if (rowKind == 2)
                        abo.FReportImage.AddRowString("Middle Lane Group Data");
                    else
                                if (rowKind == 3)
                        abo.FReportImage.AddRowString("Right Lane Group Data");
                    abo.FReportImage.AddRowString("Assigned Mvmt");
                    abo.FReportImage.AddRowString("Lane Assignment");
                    abo.FReportImage.AddRowString("Lanes in Grp");
                    abo.FReportImage.AddRowString("Grp Vol (v), veh/h");
                    abo.FReportImage.AddRowString("Grp Sat Flow (s), veh/h/ln");
                    abo.FReportImage.AddRowString("Q Serve Time (g_s), s");
                    abo.FReportImage.AddRowString("Cycle Q Clear Time (g_c), s");
                    if (rowKind == 1)
                    {
                        abo.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                        abo.FReportImage.AddRowString("Perm LT Sat Flow (s_l), veh/h/ln");
                        abo.FReportImage.AddRowString("Shared LT Sat Flow (s_sh), veh/h/ln");
                        abo.FReportImage.AddRowString("Perm LT Eff Green (g_p), s");
                        abo.FReportImage.AddRowString("Perm LT Serve Time (g_u), s");
                        abo.FReportImage.AddRowString("Perm LT Q Serve Time (g_ps), s");
                        abo.FReportImage.AddRowString("Time to First Blk (g_f), s");
                        abo.FReportImage.AddRowString("Serve Time pre Blk (g_fs), s");
                        abo.FReportImage.AddRowString("Prop LT Inside Lane (P_L)");
                        abo.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                    }
                    else
                            if (rowKind == 3)
                    {
                        abo.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                        abo.FReportImage.AddRowString("Prot RT Sat Flow (s_R), veh/h/ln");
                        abo.FReportImage.AddRowString("Prot RT Eff Green (g_R), s");
                        abo.FReportImage.AddRowString("Prop RT Outside Lane (P_R)");
                        abo.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                    }
                    abo.FReportImage.AddRowString("Lane Grp Cap (c), veh/h");
                    abo.FReportImage.AddRowString("V/C Ratio (X)");
                    abo.FReportImage.AddRowString("Avail Cap (c_a), veh/h");
                    abo.FReportImage.AddRowString("Upstream Filter (I)");
                    abo.FReportImage.AddRowString("Uniform Delay (d1), s/veh");
                    abo.FReportImage.AddRowString("Incr Delay (d2), s/veh");
                    abo.FReportImage.AddRowString("Initial Q Delay (d3), s/veh");
                    abo.FReportImage.AddRowString("Control Delay (d), s/veh");
                    abo.FReportImage.AddRowString("1st-Term Q (Q1), veh/ln");
                    abo.FReportImage.AddRowString("2nd-Term Q (Q2), veh/ln");
                    abo.FReportImage.AddRowString("3rd-Term Q (Q3), veh/ln");
                    int queuePercentile = ((SynNetwork)signal.GetNodeNet()).GetQueueLengthPercentile();
                    abo.FReportImage.AddRowString("%ile Back of Q Factor (f_B%)");
                    abo.FReportImage.AddRowString("%ile Back of Q (" + Convert.ToString(queuePercentile) + "%), veh/ln");
                    abo.FReportImage.AddRowString("%ile Storage Ratio (RQ%)");
                    abo.FReportImage.AddRowString("Initial Q (Qb), veh");
                    abo.FReportImage.AddRowString("Final (Residual) Q (Qe), veh");
                    abo.FReportImage.AddRowString("Sat Delay (ds), s/veh");
                    abo.FReportImage.AddRowString("Sat Q (Qs), veh");
                    abo.FReportImage.AddRowString("Sat Cap (cs), veh/h");
                    abo.FReportImage.AddRowString("Initial Q Clear Time (tc), h");

                    rowGroup++;
                }
                abo.FReportImage.SetSectionBottom();
                abo.FReportImage.FinishFirstColumn();
                abo.FReportImage.AddTabs6();
                reportOptions = new SetOf<TReportOptionsEnum>();
                reportOptions.Add(TReportOptionsEnum.irVolumeInputs);
                abo.DoReportSetupColumns(TReportType.rptHCM7thSignalizedDetail, reportOptions, signal);
                abo.FFootNotes = new SetOf<TFootNotesEnum>();
                SynchroDesktopSession.ProjectModel.IsAnyReportValueOverridden = false;
                int timerIndex = 0;
                while (timerIndex <= 7)
                {
                    abo.FReportImage.ToSectionTopRow();
                    int timer = timerIndex + 1;
                    if (timerIndex < 8)
                    {
                        abo.FReportImage.StartColumn();
                        abo.FReportImage.AddRowInteger(timer, 0);
                        if (signal.mHCM7th.TimerPhaseAssign[1, timer, 0] != 0)
                        {
                            abo.FReportImage.AddRowInteger(signal.mHCM7th.TimerPhaseAssign[1, timer, 0], 0);
                            abo.FReportImage.AddRowFloat(signal.mHCM7th.caseNo[1, timer], 1);
                            abo.FReportImage.AddRowFloat(signal.mHCM7th.TimerDuration[1, timer], 1);

                            if (SynConstants.DoHCM7thIsCurrentPhaseInterGreenEqualToSumOfRedAndYellowTimes(timer, signal.mHCM7th))
                            {
                                abo.FReportImage.AddRowFloat(signal.mHCM7th.TimerIntergreen[1, timer], 1);
                                abo.FReportImage.AddRowFloat(signal.mHCM7th.TimerMaxGreen[1, timer], 1);
                            }
                            else
                            {
                                abo.FReportImage.AddRowString("* " + signal.mHCM7th.TimerIntergreen[1, timer].ToString("F1"));
                                abo.FReportImage.AddRowString("* " + signal.mHCM7th.TimerMaxGreen[1, timer].ToString("F1"));
                            }

                            abo.FReportImage.AddRowFloat(signal.mHCM7th.TimerMaxAllowHdwy[1, timer], 1);
                            abo.FReportImage.AddRowFloat(signal.mHCM7th.TimerQueClearTime[1, timer, 0], 1);
                            abo.FReportImage.AddRowFloat(signal.mHCM7th.TimerGreenExtension[1, timer], 1);
                            abo.FReportImage.AddRowFloat(signal.mHCM7th.TimerProbOfPhaseCall[1, timer], 2);
                            abo.FReportImage.AddRowFloat(signal.mHCM7th.TimerProbMaxOut[1, timer], 2);
                        }
                        else
                        {
                            abo.FReportImage.SkipRows(10);
                        }

                        int movement = 1;
                        while (movement <= 3)
                        {
                            abo.FReportImage.SkipRows(1);
                            if (signal.mHCM7th.TimerPhaseAssign[1, timer, movement] != 0)
                            {
                                abo.FReportImage.AddRowInteger(signal.mHCM7th.TimerPhaseAssign[1, timer, movement], 0);
                                abo.FReportImage.AddRowFloat(signal.mHCM7th.TimerMvmtSatFlow[1, timer, movement], 0);
                            }
                            else
                            {
                                abo.FReportImage.SkipRows(2);
                            }
                            movement++;
                        }
                        int i = 1;
                        while (i <= 3)
                        {
                            abo.FReportImage.SkipRows(1);
                            abo.FReportImage.AddRowInteger(signal.mHCM7th.TimerPhaseAssign[1, timer, i], 0);
                            abo.FReportImage.AddRowString(signal.mHCM7th.TimerGroupAssignedLanes[1, timer, i]);
                            abo.FReportImage.AddRowInteger(signal.mHCM7th.TimerGroupLanes[1, timer, i], 0);
                            abo.FReportImage.AddRowFloat(signal.mHCM7th.TimerGroupVolume[1, timer, i], 0);
                            abo.FReportImage.AddRowFloat(signal.mHCM7th.TimerGroupSatFlow[1, timer, i], 0);
                            abo.FReportImage.AddRowFloat(signal.mHCM7th.TimerQueServeTime[1, timer, i], 1);
                            abo.FReportImage.AddRowFloat(signal.mHCM7th.TimerQueClearTime[1, timer, i], 1);
                            if (i == 1)
                            {
                                abo.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                                abo.FReportImage.AddRowFloat(signal.mHCM7th.TimerPermSatFlow[1, timer], 0);
                                abo.FReportImage.AddRowFloat(signal.mHCM7th.TimerGdiffSatFlow[1, timer], 0);
                                abo.FReportImage.AddRowFloat(signal.mHCM7th.TimerPermEffGreen[1, timer], 1);
                                abo.FReportImage.AddRowFloat(signal.mHCM7th.TimerPermServeTime[1, timer], 1);
                                abo.FReportImage.AddRowFloat(signal.mHCM7th.TimerPermQueServeTime[1, timer], 1);
                                abo.FReportImage.AddRowFloat(signal.mHCM7th.TimerTimeToFirstBlk[1, timer], 1);
                                abo.FReportImage.AddRowFloat(signal.mHCM7th.TimerQueServeTimeBeforeBlk[1, timer], 1);
                                abo.FReportImage.AddRowFloat(signal.mHCM7th.TimerPortionLeftsInsideLane[1, timer], 2);
                                abo.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                            }
                            else
                                    if (i == 3)
                            {
                                abo.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                                abo.FReportImage.AddRowFloat(signal.mHCM7th.TimerProtRTSatFlow[1, timer], 1);
                                abo.FReportImage.AddRowFloat(signal.mHCM7th.TimerProtRTEffGreen[1, timer], 1);
                                abo.FReportImage.AddRowFloat(signal.mHCM7th.TimerPortionRightsOutsideLane[1, timer], 2);
                                abo.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                            }

                            abo.FReportImage.AddRowFloat(signal.mHCM7th.TimerGroupCapacity[1, timer, i], 0);
                            abo.FReportImage.AddRowFloat(signal.mHCM7th.TimerVolumeToCapacity(timer, i), 2);
                            abo.FReportImage.AddRowFloat(signal.mHCM7th.TimerGroupAvailCapacity[1, timer, i], 0);
                            abo.FReportImage.AddRowFloat(signal.mHCM7th.TimerGroupFilterFactor[1, timer, i], 2);
                            abo.FReportImage.AddRowFloat(signal.mHCM7th.TimerGroupUniformDelay[1, timer, i], 1);
                            abo.FReportImage.AddRowFloat(signal.mHCM7th.TimerGroupIncDelay[1, timer, i], 1);
                            abo.FReportImage.AddRowFloat(signal.mHCM7th.TimerGroupD3Delay[1, timer, i], 1);
                            double controlDelay = signal.mHCM7th.TimerControlDelay(timer, i);
                            abo.FReportImage.AddRowFloat(controlDelay, 1);
                            abo.FReportImage.AddRowFloat(signal.mHCM7th.TimerGroupUniformQueue[1, timer, i], 1);
                            abo.FReportImage.AddRowFloat(signal.mHCM7th.TimerGroupIncQueue[1, timer, i], 1);
                            abo.FReportImage.AddRowFloat(signal.mHCM7th.TimerGroupQ3Queue[1, timer, i], 1);
                            abo.FReportImage.AddRowFloat(signal.mHCM7th.TimerGroupQueFactor[1, timer, i], 2);
                            double backOfQueue = (signal.mHCM7th.TimerGroupUniformQueue[1, timer, i] + signal.mHCM7th.TimerGroupIncQueue[1, timer, i]) * signal.mHCM7th.TimerGroupQueFactor[1, timer, i] + signal.mHCM7th.TimerGroupQ3Queue[1, timer, i];
                            abo.FReportImage.AddRowFloat(backOfQueue, 1);
                            abo.FReportImage.AddRowFloat(signal.mHCM7th.TimerGroupStorageRatio[1, timer, i], 2);
                            abo.FReportImage.AddRowFloat(signal.mHCM7th.TimerGroupInitialQue[1, timer, i], 1);
                            abo.FReportImage.AddRowFloat(signal.mHCM7th.TimerGroupFinalQue[1, timer, i], 1);
                            abo.FReportImage.AddRowFloat(signal.mHCM7th.TimerGroupSaturatedDelay[1, timer, i], 1);
                            abo.FReportImage.AddRowFloat(signal.mHCM7th.TimerGroupSaturatedQueue[1, timer, i], 1);
                            abo.FReportImage.AddRowFloat(signal.mHCM7th.TimerGroupSaturatedCapacity[1, timer, i], 0);
                            abo.FReportImage.AddRowFloat(signal.mHCM7th.TimerGroupQueClearTime[1, timer, i], 1);
                            i++;
                        }
                    }
                    timerIndex++;
                }
                abo.FReportImage.ToSectionBottomRow();
                abo.FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
                abo.FReportImage.AddRowString("Intersection Summary");
                abo.FReportImage.AddRowString("HCM 7th Control Delay, s/veh\t\t\t\u0006" + signal.mHCM7th.NodeDelay().ToString("F1"));
                abo.FReportImage.AddRowString("HCM 7th LOS\t\t\t\u0006" + signal.mHCM7th.LOSByDelay(signal.mHCM7th.NodeDelay()));
                String excludedMovements = string.Empty;
                String includedMovements = string.Empty;
                int approachIndex = 1;
                while (approachIndex <= 9)
                {
                    if (signal.mApproachs[approachIndex] != null)
                    {
                        SynLaneGroup rightLaneGroup = (SynLaneGroup)signal.mApproachs[approachIndex].lngrps[(int)signal.mApproachs[approachIndex].FindRightestDirection()];
                        if (signal.mApproachs[approachIndex].LaneGroupIsRightChannel(signal.mApproachs[approachIndex].FindRightestDirection()) && signal.mApproachs[approachIndex].mRightChannelType != GrapHelpUnitUnit.RT_CHANNELIZED_SIGNAL)
                        {
                            if (rightLaneGroup.laneGroupScenario.mHCM7thUnsigDelayChooseToInclude)
                            {
                                if (includedMovements != string.Empty) includedMovements += ", ";
                                includedMovements += GrapHelpUnitUnit.MovementStr(signal.mApproachs[approachIndex].mApproachId, rightLaneGroup.mLaneGroupDirection);
                            }
                            else
                            {
                                if (excludedMovements != string.Empty) excludedMovements += ", ";
                                excludedMovements += GrapHelpUnitUnit.MovementStr(signal.mApproachs[approachIndex].mApproachId, rightLaneGroup.mLaneGroupDirection);
                            }
                        }
                    }
                    approachIndex++;
                }
                if (abo.DoAreAnyNotesApplicableToSignalHCM7thReport(signal) ||
                    (includedMovements != string.Empty) || (excludedMovements != string.Empty))
                {
                    abo.FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
                    abo.FReportImage.AddRowString("Notes");
                    if (signal.nodeScenario.mHCM7th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen)
                        abo.FReportImage.AddRowString("User approved pedestrian interval to be less than phase max green.");
                    if (signal.nodeScenario.mHCM7thTurningMovementVolumeAdjustmentsApprovedByUser)
                        abo.FReportImage.AddRowString("User approved volume balancing among the lanes for turning movement.");
                    if (signal.nodeScenario.mHCM7thPermittedProtectedFromSharedLaneConvertedToProtected)
                        abo.FReportImage.AddRowString("User approved coversion from 'Pt-Pm' to 'Perm' turn type from shared lane.");
                    if (HCMSignalizedCommon.VerifyIfUTurnExists(signal) && signal.nodeScenario.mHCM7thUserApprovedIgnoreUTurns)
                        abo.FReportImage.AddRowString("User approved ignoring U-Turning movement.");
                    if (SynConstants.DoHCM7thIsClearanceTimesChanged(signal.mHCM7th))
                        abo.FReportImage.AddRowString("* HCM 7th Edition computational engine requires equal clearance times for the phases crossing the barrier.");
                    if (signal.nodeScenario.mHCM7thUserApprovedOverlapModification)
                        abo.FReportImage.AddRowString("User approved changes to right turn type.");
                    for (approachIndex = 1; approachIndex <= 9; approachIndex++)
                        if (signal.mApproachs[approachIndex] != null)
                            if (signal.mApproachs[approachIndex].approachScenario.mHCM7thFlagUserApprovedThruOnSharedLR)
                                abo.FReportImage.AddRowString("Shared L-R not supported by HCM Engine. Results calculated based on Examplesoft's interpretation of HCM 7th to continue analysis.");
                    if (includedMovements != string.Empty)
                        abo.FReportImage.AddRowString("Unsignalized Delay for [" + includedMovements + "] is included in calculations of the approach delay and intersection delay.");
                    if (excludedMovements != string.Empty)
                        abo.FReportImage.AddRowString("Unsignalized Delay for [" + excludedMovements + "] is excluded from calculations of the approach delay and intersection delay.");
                }
                abo.FPrintContext.StdTabs(false);
                abo.FReportImage.bDoColumnPic = true;
                abo.FReportImage.SetReportImageNode(signal, (SynTimePlan)signal.GetTimePlan(), abo.FReportInfo.Display == eReportDisplay.rptColor);
                abo.FReportImage.Render(abo.FPrintContext, abo.FReportInfo);
            }
        }
    }
}
