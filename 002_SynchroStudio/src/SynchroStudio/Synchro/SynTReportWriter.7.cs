using System;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioCore.Synchro.Helpers;
using SynMOECalcUnit;

namespace SynchroStudio.Synchro
{
    public partial class SynTReportWriter : SynchroStudio.Synchro.Interfaces.ISynReportWriter, IDisposable
    {
        private sealed partial class ReportBuilder
        {

            internal void DoMOEReports(TReportType rpt)
            {
                int a;
                SynLaneGroup lg;
                TMOEReportInfo TempMOE;
                TMOEReportInfo TempMOE2;
                TMOEReportInfo TotalNetMOE;
                TMOEReportInfo[] TotalApprMOE = new TMOEReportInfo[10];
                TMOEReportInfo[,] TotalArtMOE = new TMOEReportInfo[CommonConstants.MAX_ARTERIAL + 1, 10];
                int apI;
                int c;
                int d;
                int e;
                DirectionEnum lgD = DirectionEnum.LN_NONE;

                CoreNode NetNod;
                bool PrintNetMOE;
                bool PrintApprMOE;
                TStatTracker STracker;
                string s;
                int t;
                int u;
                int v;
                int w;
                SetOf<TMOEReportDetailEnum> detailSet;

                a = abo.FReportInfo.FReportNodeId;
                detailSet = new SetOf<TMOEReportDetailEnum>();
                detailSet.Add(TMOEReportDetailEnum.rdLaneGroup);
                detailSet.Add(TMOEReportDetailEnum.rdApproach);
                detailSet.Add(TMOEReportDetailEnum.rdIntersection);
                if (detailSet * abo.FReportInfo.FMOEReportDetail[(int)rpt] == new SetOf<TMOEReportDetailEnum>())
                {
                    a = 0;
                }

                STracker = new TStatTracker();
                STracker.setInfo(abo.FReportWriterNet, Convert.ToString(abo.FReportInfo.FCurZone));
                abo.FPrintContext.SetTitle(SynConstants.TReportTitles[(int)rpt]);
                abo.FPrintContext.reportTitle2 = string.Empty;

                PrintNetMOE = false;
                PrintApprMOE = false;
                detailSet = new SetOf<TMOEReportDetailEnum>();
                detailSet.Add(TMOEReportDetailEnum.rdLaneGroup);
                if ((detailSet * abo.FReportInfo.FMOEReportDetail[(int)rpt]) != new SetOf<TMOEReportDetailEnum>())
                {
                    PrintNetMOE = true;
                }

                detailSet = new SetOf<TMOEReportDetailEnum>();
                detailSet.Add(TMOEReportDetailEnum.rdIntersection);
                detailSet.Add(TMOEReportDetailEnum.rdApproach);
                if ((detailSet * abo.FReportInfo.FMOEReportDetail[(int)rpt]) != new SetOf<TMOEReportDetailEnum>())
                {
                    if (!(PrintNetMOE) || (abo.FReportInfo.FMOEReportDetail[(int)rpt].Contains(TMOEReportDetailEnum.rdApproach)))
                    {
                        PrintApprMOE = true;
                    }
                }

                TempMOE2 = new TMOEReportInfo();

                apI = 1;
                while (apI <= 9)
                {
                    TotalApprMOE[apI] = new TMOEReportInfo();
                    ++apI;
                }

                TempMOE = new TMOEReportInfo();
                TotalNetMOE = new TMOEReportInfo();

                d = 0;
                while (d <= CommonConstants.MAX_ARTERIAL)
                {
                    apI = 1;
                    while (apI <= 9)
                    {
                        if (abo.FReportInfo.FArterials[(int)rpt, d] == string.Empty)
                        {
                            TotalArtMOE[d, apI] = null;
                        }
                        else
                        {
                            TotalArtMOE[d, apI] = new TMOEReportInfo();
                        }

                        ++apI;
                    }

                    ++d;
                }


                abo.FPrintContext.StartNewPage();
                c = 1;
                while (c <= abo.FReportWriterNet.mMaxNodeId)
                {
                    NetNod = abo.FReportWriterNet.NetNode(c);
                    if (NetNod != null && NetNod.IsIntersection())
                    {
                        if (abo.FReportWriterNet.IsIntInScope(c, abo.FReportInfo.FCurZone, a))
                        {
                            abo.FPrintContext.StdTabs(false);
                            TempMOE.ClearMOEReportInfo();

                            if (NetNod is CoreUnsig)
                            {
                                SynUnsignalCalcHelper.PerformHCMCalc((CoreUnsig)NetNod);
                            }


                            if (PrintNetMOE)
                            {
                                abo.DoSetupMOERows(rpt, TMOELevel.mlLG);
                            }

                            apI = 1;
                            while (apI <= 9)
                            {
                                v = GrapHelpUnitUnit.ReportColumnApproachId(apI);
                                if (NetNod.GetAdjacentNodeId(v) != 0)
                                {
                                    TotalApprMOE[v].ClearMOEReportInfo();
                                    t = (int)DirectionEnum.LN_U_TURN;
                                    while (t <= (int)DirectionEnum.LN_RIGHT_TURN_2)
                                    {
                                        lgD = (DirectionEnum)t;
                                        lg = (SynLaneGroup)NetNod.GetLG(v, lgD);
                                        if (lg != null && lg.laneGroupScenario.mLGTotalVolume != 0)
                                        {
                                            TempMOE2.ClearMOEReportInfo();
                                            lg.UpdateMoeReportInfo(TempMOE2, false, true);
                                            if (TempMOE2.unVolume > 0 & PrintNetMOE)
                                            {
                                                abo.DoAddMOEData(rpt, TMOELevel.mlLG, TempMOE2, GrapHelpUnitUnit.MovementStr(v, lgD));
                                            }

                                            TotalApprMOE[v].AddMOEReportInfo(TempMOE2);
                                        }

                                        ++t;
                                    }

                                    if (abo.FReportInfo.FMOEReportDetail[(int)rpt].Contains(TMOEReportDetailEnum.rdArterial))
                                    {
                                        d = 0;
                                        while (d <= CommonConstants.MAX_ARTERIAL)
                                        {
                                            if (abo.FReportInfo.FArterials[(int)rpt, d] != string.Empty)
                                            {
                                                if (GrapHelpUnitUnit.NameIsArterial(NetNod.GetApproachName(v), abo.FReportInfo.FArterials[(int)rpt, d]))
                                                {
                                                    TotalArtMOE[d, v].AddMOEReportInfo(TotalApprMOE[v]);
                                                }
                                            }

                                            ++d;
                                        }
                                    }

                                    TempMOE.AddMOEReportInfo(TotalApprMOE[v]);
                                }

                                ++apI;
                            }

                            if ((abo.FReportInfo.FMOEReportDetail[(int)rpt].Contains(TMOEReportDetailEnum.rdIntersection)) && !(PrintApprMOE))
                            {
                                abo.DoAddMOEData(rpt, TMOELevel.mlLG, TempMOE, "All");
                            }

                            if (PrintNetMOE)
                            {
                                abo.DoOutputMOERows(NetNod.GetIntNameEx(true));
                            }

                            TotalNetMOE.AddMOEReportInfo(TempMOE);
                            abo.FPrintContext.WideTabs(false);
                            if (PrintApprMOE)
                            {
                                abo.DoSetupMOERows(rpt, TMOELevel.mlApp);
                                apI = 1;
                                while (apI <= 9)
                                {
                                    v = GrapHelpUnitUnit.ReportColumnApproachId(apI);
                                    if ((NetNod.GetAdjacentNodeId(v) != 0 && TotalApprMOE[v].unVolume > 0) && abo.FReportInfo.FMOEReportDetail[(int)rpt].Contains(TMOEReportDetailEnum.rdApproach))
                                    {
                                        abo.DoAddMOEData(rpt, TMOELevel.mlApp, TotalApprMOE[v], GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[v - 1]);
                                    }

                                    ++apI;
                                }

                                if (abo.FReportInfo.FMOEReportDetail[(int)rpt].Contains(TMOEReportDetailEnum.rdIntersection))
                                {
                                    abo.DoAddMOEData(rpt, TMOELevel.mlApp, TempMOE, "All");
                                }

                                abo.DoOutputMOERows(NetNod.GetIntNameEx(true));
                            }
                        }
                    }

                    ++c;
                }

                abo.FPrintContext.WideTabs(false);
                if (abo.FReportInfo.FMOEReportDetail[(int)rpt].Contains(TMOEReportDetailEnum.rdArterial))
                {
                    d = 0;
                    while (d <= CommonConstants.MAX_ARTERIAL)
                    {
                        if (abo.FReportInfo.FArterials[(int)rpt, d] != string.Empty)
                        {
                            TempMOE.ClearMOEReportInfo();
                            u = 0;
                            while (u <= 2)
                            {
                                apI = 1;
                                while (apI <= 9)
                                {
                                    if (TotalArtMOE[d, apI].unVolume != 0)
                                    {
                                        w = TotalArtMOE[d, apI].unVolume;
                                        v = GrapHelpUnitUnit.LeftApproachByEights(apI, 1);
                                        e = GrapHelpUnitUnit.LeftApproachByEights(apI, 7);
                                        if (TotalArtMOE[d, v].unVolume > w && (TotalArtMOE[d, v].unVolume > TotalArtMOE[d, e].unVolume))
                                        {
                                            TotalArtMOE[d, v].AddMOEReportInfo(TotalArtMOE[d, apI]);
                                            TotalArtMOE[d, apI].ClearMOEReportInfo();
                                        }
                                        else if ((TotalArtMOE[d, e].unVolume > w && (TotalArtMOE[d, e].unVolume > TotalArtMOE[d, v].unVolume)))
                                        {
                                            TotalArtMOE[d, e].AddMOEReportInfo(TotalArtMOE[d, apI]);
                                            TotalArtMOE[d, apI].ClearMOEReportInfo();
                                        }
                                    }

                                    ++apI;
                                }

                                ++u;
                            }

                            abo.DoSetupMOERows(rpt, TMOELevel.mlArt);
                            apI = 1;
                            while (apI <= 9)
                            {
                                v = GrapHelpUnitUnit.ReportColumnApproachId(apI);
                                if (TotalArtMOE[d, v].unVolume > 0)
                                {
                                    abo.DoAddMOEData(rpt, TMOELevel.mlArt, TotalArtMOE[d, v], GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[v - 1]);
                                    TempMOE.AddMOEReportInfo(TotalArtMOE[d, v]);
                                }

                                ++apI;
                            }

                            abo.DoAddMOEData(rpt, TMOELevel.mlArt, TempMOE, "All");
                            abo.DoOutputMOERows(abo.FReportInfo.FArterials[(int)rpt, d]);
                        }

                        ++d;
                    }
                }

                if ((abo.FReportInfo.FMOEReportDetail[(int)rpt].Contains(TMOEReportDetailEnum.rdNetwork)) && a == 0)
                {
                    abo.DoSetupMOERows(rpt, TMOELevel.mlNetwork);
                    abo.DoAddMOEData(rpt, TMOELevel.mlNetwork, TotalNetMOE, string.Empty, STracker);
                    s = "Network Totals";
                    if (abo.FReportInfo.FCurZone != "%any%")
                    {
                        s = "Zone " + abo.FReportInfo.FCurZone + " Totals";
                    }

                    abo.DoOutputMOERows(s);
                }

                TempMOE2 = null;
                STracker = null;
                apI = 1;
                while (apI <= 9)
                {
                    TotalApprMOE[apI] = null;
                    ++apI;
                }

                TempMOE = null;
                TotalNetMOE = null;
                d = 0;
                while (d <= CommonConstants.MAX_ARTERIAL)
                {
                    apI = 1;
                    while (apI <= 9)
                    {
                        TotalArtMOE[d, apI] = null;
                        ++apI;
                    }

                    ++d;
                }
            }
            internal void ClassicPlanPicture(CoreNode Int)
            {
                int offset;
                int PhaseRed;
                string s1;
                int Dec;
                SynPhase phase;
                SynTimePlan timePlan;
                int apI;
                int phaseId;
                string offsetString;
                if (!(Int is CoreSignal))
                {
                    return;
                }

                timePlan = (SynTimePlan)Int.GetTimePlan();
                if (timePlan.FNodeCount > 1)
                {
                    if (timePlan.FNodeIDs[0] != Int.mNodeId)
                    {
                        if (abo.FReportWriterNet.IsIntInScope(timePlan.FNodeIDs[0], abo.FReportInfo.FCurZone, abo.FReportInfo.FReportNodeId))
                        {
                            return;
                        }
                    }
                }

                abo.FPrintContext.SetTitle2(Int.GetIntNameEx(true));
                abo.FReportImage.clear();
                abo.FReportImage.bPhaseReport = true;
                abo.FPrintContext.SetTitle("Timing Report, Sorted By Phase");
                abo.FPrintContext.reportTitle2 = Int.GetIntNameEx(true);
                abo.FReportImage.title = " ";
                abo.DoReportSetupColumns(TReportType.PhaseSequence, new SetOf<TReportOptionsEnum>(), Int);
                abo.FPrintContext.StdTabs(false);
                abo.FReportImage.bDoColumnPic = true;
                abo.FReportImage.SetReportImageNode(Int, timePlan, abo.FReportInfo.Display == eReportDisplay.rptColor);
                abo.FReportImage.AddRowString("Phase Number");

                if (timePlan.FNodeCount > 1)
                {
                    abo.FReportImage.AddRowString("Node Number");
                }

                abo.FReportImage.AddRowString("Movement");
                abo.FReportImage.AddRowString("Lead/Lag");
                abo.FReportImage.AddRowString("Lead-Lag Optimize");
                abo.FReportImage.AddRowString("Recall Mode");
                abo.FReportImage.AddRowString("Maximum Split (s)");
                abo.FReportImage.AddRowString("Maximum Split (%)");
                abo.FReportImage.AddRowString("Minimum Split (s)");
                abo.FReportImage.AddRowString("Yellow Time (s)");
                abo.FReportImage.AddRowString("All-Red Time (s)");
                abo.FReportImage.AddRowString("Minimum Initial (s)");
                abo.FReportImage.AddRowString("Vehicle Extension (s)");
                abo.FReportImage.AddRowString("Minimum Gap (s)");
                abo.FReportImage.AddRowString("Time Before Reduce (s)");
                abo.FReportImage.AddRowString("Time To Reduce (s)");
                abo.FReportImage.AddRowString("Walk Time (s)");
                abo.FReportImage.AddRowString("Flash Don't Walk (s)");
                abo.FReportImage.AddRowString("Dual Entry");
                abo.FReportImage.AddRowString("Inhibit Max");
                abo.FReportImage.AddRowString("Start Time (s)");
                abo.FReportImage.AddRowString("End Time (s)");
                abo.FReportImage.AddRowString("Yield/Force Off (s)");
                abo.FReportImage.AddRowString("Yield/Force Off 170(s)");
                abo.FReportImage.AddRowString("Local Start Time (s)");
                abo.FReportImage.AddRowString("Local Yield (s)");
                abo.FReportImage.AddRowString("Local Yield 170(s)");
                abo.FReportImage.SetSectionBottom();
                abo.FReportImage.FinishFirstColumn();
                offset = timePlan.GetTimePlanOffset();

                apI = 0;
                while (apI <= abo.FReportImage.mReportImageColNum - 1)
                {
                    abo.FReportImage.StartColumn();
                    abo.FReportImage.SetCurFirstRow();
                    phaseId = abo.FReportImage.mReportColumnAppId[apI];
                    phase = timePlan.GetPhaseObject(phaseId);
                    abo.FReportImage.AddRowInteger(phaseId);
                    Dec = 0;
                    s1 = timePlan.PhaseStr(phaseId, ref Dec);
                    if (timePlan.FNodeCount > 1)
                    {
                        abo.FReportImage.AddRowInteger(Dec);
                    }

                    abo.FReportImage.AddRowString(s1);
                    if (timePlan.SwappedPositionPhaseId(phaseId) == 0)
                    {
                        abo.FReportImage.SkipRows(2);
                    }
                    else
                    {
                        if (timePlan.GetLagging(phaseId))
                        {
                            abo.FReportImage.AddRowString("Lag");
                        }
                        else
                        {
                            abo.FReportImage.AddRowString("Lead");
                        }

                        if (timePlan.timePlanScenario.mTimePlanPhases[phaseId].fSwappable)
                        {
                            abo.FReportImage.AddRowString("Yes");
                        }
                        else
                        {
                            abo.FReportImage.SkipRows(1);
                        }
                    }

                    abo.FReportImage.AddRowString(PhaseUnitUnit.RecallStrings[(int)(byte)timePlan.GetRecall(phaseId)]);
                    abo.FReportImage.AddRowFloat1Decimal((int)phase.fmaxSplit);
                    abo.FReportImage.AddRowString(GrapHelpUnitUnit.formatDecL(DelphiFunctions.MulDiv((int)phase.fmaxSplit, 1000, (int)timePlan.timePlanScenario.mTimePlanCycle), 1) + "%");
                    abo.FReportImage.AddRowFloat1Decimal((int)phase.fminSplit);
                    abo.FReportImage.AddRowFloat1Decimal((int)phase.mPhaseYellowTime);
                    abo.FReportImage.AddRowFloat1Decimal((int)phase.mPhaseAllRedtime);
                    abo.FReportImage.AddRowFloat1Decimal((int)phase.mPhaseMinGreen);
                    abo.FReportImage.AddRowFloat1Decimal((int)phase.mVehicleExtension10);
                    abo.FReportImage.AddRowFloat1Decimal((int)phase.mMinimumGap10);
                    abo.FReportImage.AddRowFloat1Decimal((int)phase.mTimeBeforeReduce);
                    abo.FReportImage.AddRowFloat1Decimal((int)phase.mTimeToReduce);
                    if (phase.mIsPedestrianPhase)
                    {
                        abo.FReportImage.AddRowFloat1Decimal((int)phase.mWalkTime);
                        abo.FReportImage.AddRowFloat1Decimal((int)phase.mFlashDontWalkTime);
                    }
                    else
                    {
                        abo.FReportImage.SkipRows(2);
                    }

                    if (phase.mPhaseDualEntry)
                    {
                        abo.FReportImage.AddRowString("Yes");
                    }
                    else
                    {
                        abo.FReportImage.AddRowString("No");
                    }

                    if (phase.mPhaseInhibitMax)
                    {
                        abo.FReportImage.AddRowString("Yes");
                    }
                    else
                    {
                        abo.FReportImage.AddRowString("No");
                    }

                    abo.FReportImage.AddRowFloat1Decimal((int)phase.mPhaseOffset);
                    abo.FReportImage.AddRowFloat1Decimal(phase.GetExtendedSplitFinishTime());

                    PhaseRed = phase.mPhaseAllRedtime + phase.mPhaseYellowTime;
                    abo.FReportImage.AddRowFloat1Decimal(GrapHelpUnitUnit.ModulateToBottom((phase.GetExtendedSplitFinishTime() - PhaseRed), (int)timePlan.timePlanScenario.mTimePlanCycle));
                    if (phase.mIsPedestrianPhase)
                    {
                        if ((timePlan.timePlanScenario.mTimePlanControlType == ControlTypeEnum.ACTUATED_CONTROLLER_TYPE && timePlan.timePlanScenario.IsRefPhase(phaseId)) || phase.mPhaseRecall != SIM_RecallTypeEnum.NO_RECALL)
                        {
                            PhaseRed = PhaseRed + phase.mFlashDontWalkTime;
                        }
                    }

                    abo.FReportImage.AddRowFloat1Decimal(GrapHelpUnitUnit.ModulateToBottom(phase.GetExtendedSplitFinishTime() - PhaseRed, (int)timePlan.timePlanScenario.mTimePlanCycle));
                    abo.FReportImage.AddRowFloat1Decimal(GrapHelpUnitUnit.ModulateToBottom(phase.mPhaseOffset - offset, (int)timePlan.timePlanScenario.mTimePlanCycle));

                    PhaseRed = phase.mPhaseAllRedtime + phase.mPhaseYellowTime;
                    abo.FReportImage.AddRowFloat1Decimal(GrapHelpUnitUnit.ModulateToBottom(phase.GetExtendedSplitFinishTime() - PhaseRed - offset, (int)timePlan.timePlanScenario.mTimePlanCycle));
                    if (phase.mIsPedestrianPhase)
                    {
                        if ((timePlan.timePlanScenario.mTimePlanControlType == ControlTypeEnum.ACTUATED_CONTROLLER_TYPE && timePlan.timePlanScenario.IsRefPhase(phaseId)) || phase.mPhaseRecall != SIM_RecallTypeEnum.NO_RECALL)
                        {
                            PhaseRed = PhaseRed + phase.mFlashDontWalkTime;
                        }
                    }

                    abo.FReportImage.AddRowFloat1Decimal(GrapHelpUnitUnit.ModulateToBottom(phase.GetExtendedSplitFinishTime() - PhaseRed - offset, (int)timePlan.timePlanScenario.mTimePlanCycle));

                    ++apI;
                }

                abo.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                abo.FReportImage.EndColumn();

                abo.FReportImage.AddRowString("Intersection Summary");
                abo.FReportImage.AddRowString("Cycle Length\t\u0006\u0006\u0006" + GrapHelpUnitUnit.formatDec10((int)timePlan.timePlanScenario.mTimePlanCycle));
                abo.FReportImage.AddRowString("Control Type\t\u0006\u0006\u0006" + GrapHelpUnitUnit.CONTROLLER_TYPE_STRINGS[(int)(byte)timePlan.timePlanScenario.mTimePlanControlType]);
                abo.FReportImage.AddRowString("Natural Cycle\t\u0006\u0006\u0006" + GrapHelpUnitUnit.formatDec10((int)timePlan.timePlanScenario.mNaturalCycle));
                if (!(timePlan.TimePlanControlTypeIsActuated()))
                {
                    offsetString = abo.DoGetOffsetString(timePlan);
                    abo.FReportImage.AddRowString(offsetString);
                }

                abo.FReportImage.nSplitPicRow = abo.FReportImage.UsedRows();
                abo.FReportImage.Render(abo.FPrintContext, abo.FReportInfo);
            }
        }
    }
}
