using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Xml.Serialization;
using Newtonsoft.Json;
using DevExpress.Xpf.Map;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using SyrolioSynchroWPF;
using System.Collections.Generic;
using System.Windows.Interop;
using SynOptionsU;
using Microsoft.Win32;
using ColorU;
using DxEditors = DevExpress.Xpf.Editors;
using DevExpress.Xpf.Map.Native;
using System.Windows.Documents;
using DevExpress.Xpf.Editors;
using System.Windows.Threading;
using DevExpress.DataAccess.Native.Web;
using DevExpress.Data.Mask.Native;
using DevExpress.Xpf.Dialogs;
using DevExpress.Utils;
using Microsoft.Data.Sqlite;
using System.Data.Common;

#if !PublicRelease
using ErrorLogUnit;
#endif

using Timer = System.Timers.Timer;
using Application = System.Windows.Application;
using Brushes = System.Windows.Media.Brushes;
using HorizontalAlignment = System.Windows.HorizontalAlignment;

using mSySyncAPI2XUnit;

using SynCoreUnit;

using Syrolio;
using CommonExceptionsUnit;
using DownloadManagerU;
using ExportExcelU;
using GrapHelpUnit;
using GridManagerU;
using LaneUnit;

using NetManagerU;
using NodePathChangesU;
using NodeSTUnit;
using PDTFileObjectU;
using PDTFileStudioV2U;
using PDTFileU;
using SimFileObjectU;
using SimFileStudioV2U;
using SimFileU;
using SimTrafficUnit;
using SynApproachGroupsSUnit;
using SynApproachsUnit;
using SynappSUnit;
using SyncroHCMLinkU;
using SynDataDisplayU;
using SynDeveloperOptionsSUnit;
using SynExportManagerU;
using SynFileHelpUnit;
using SynHCMPHFInteropU;
using SynHCMReportU;
using SynLaneGroupChangesU;
using SynLaneGroupsSUnit;
using SynLaneUIChangesU;
using SynLinkSUnit;
using SyncroStudio.Synchro.IO;
using SynNetworkSUnit;
using SynNodeChangesU;
using SynNodeSUnit;
using SynNonSigSUnit;
using SynPedsObjectsSUnit;
using SynPedUnit;
using SynProgressWindow;
using SynPhaseHolderDialog;
using SynPhaseRingSUnit;
using SynPhaseSUnit;
using SynPhasingChangesU;
using SynPointsSUnit;
using SynRailroadsSUnit;
using SynReconciliationSUnit;
using SynTimingChangesU;
using SynRoutes;
using SynRTempCalcsU;
using StopsSUnit;
using SynSettings;
using SynSettingsUsageSUnit;
using SynSelectColumnU;
using SynSettingsSUnit;
using SynShortcutChangesU;
using SynSignalGroupsSUnit;
using SynSpecialEvent;
using SynSplashSUnit;
using SynUTDFFactoryU;
using SynVersionU;

using Synchro;
using Synchro.Autocalibration;
using Synchro.Autocalibration.Gui;
using Synchro.Command;
using Synchro.Command.FilterParameters;
using Synchro.Common;
using Synchro.Configuration;
using Synchro.Controls;
using Synchro.Gmns;
using Synchro.Gui.Data;
using Synchro.Gui.Dialogs.GpFileImport;
using Synchro.Gui.Helpers;
using Synchro.Gui.Models;
using Synchro.Gui.Models.Convert;
using Synchro.Gui.Utilities;
using Synchro.Importer;
using Synchro.Importer.Implementations;
using Synchro.Models.Core;
using Synchro.Report;
using Synchro.Tools;
using Synchro.Tools.Gui;
using Synchro.Utilities;
using Is = Synchro.Importer.Implementations.GridSectionImportSource;
using AdditionalClasses;

using PushScenarioType;
using Synchro2DO;
using Synchro.Report.Filter;

using Color = System.Windows.Media.Color;
using Rectangle = System.Windows.Shapes.Rectangle;
using ATMControllerInterop;
using Syrolio.TEADatatoSynchrro;

namespace SynTIAFrm
{
    public partial class TfrmTIA : Window
    {
        private void DoBuildRouteMap()
        {
            int NumInt = 0;
            int NumExt = 0;
            int NumNode = 0;
            DoBuildRouteMap_GetExternalNodeData getExternalNodeData = null;
            getExternalNodeData = (int numbernodes) =>
            {
                NetManagerUnit.TNetworkManager NetM = new NetManagerUnit.TNetworkManager();
                int i = 0;
                int app = 0;
                int l = 0;
                Array.Resize(ref FExtNodes, 0);
                NetM = NetManagerUnit.NetManagerUnitUnit.gNetManager;
                i = 0;
                for (int index = 1; index <= FNet.mMaxNodeId; index++)
                {
                    NodeSTUnit.TNode curNode = NetM.mNodes[index];
                    if (curNode != null && (!curNode.mTCNode.IsIntersectionOrBend()))
                    {
                        Array.Resize(ref FExtNodes, i + 1);
                        FExtNodes[i].NodeID = curNode.mNodeId;
                        for (app = SynchroStudio.Models.V12.Core.NodeUnitUnit.gMinApproachId; app <= SynchroStudio.Models.V12.Core.NodeUnitUnit.gMaxApproachId; app++)
                        {
                            if (curNode.mNodeLinks[app] != null)
                            {
                                for (l = 0; l <= 31; l++)
                                {
                                    if (curNode.mNodeLinks[app].mLanes[l] != null)
                                    {
                                        FExtNodes[i].HasLanes = true;
                                        FExtNodes[i].Time = (int)Math.Round(Convert.ToDouble(curNode.mTCNode.mApproachs[app].CalcTravelTime()), MidpointRounding.ToEven);
                                        FExtNodes[i].Dist = curNode.mTCNode.mApproachs[app].FindLinkDistanceBetweenNodes();
                                        FExtNodes[i].SourceNodeID = curNode.mTCNode.mApproachs[app].mAppSourceNodeId;
                                    }
                                }
                            }
                        }
                        i++;
                    }

                }

                return i;
            };
            DoBuildRouteMap_GetInternalNodeData getInternalNodeData = null;
            getInternalNodeData = (int numbernodes) =>
            {
                NetManagerUnit.TNetworkManager NetM = new NetManagerUnit.TNetworkManager();
                int i = 0;
                int p = 0;
                int app = 0;
                int l = 0;
                NodeSTUnit.TNode curNode;
                AdditionalClasses.SetOf<GrapHelpUnit.DirectionEnum> dirs;
                LinkUnit.TLink lnk;
                int tvol = 0;
                i = 0;
                FNumberMoves = SynTIADM.SynTIADMUnit.dmTIA.PossMove.Length;
                Array.Resize(ref FIntNodes, 0);
                NetM = NetManagerUnit.NetManagerUnitUnit.gNetManager;
                tvol = 0;
                for (int index = 1; index <= FNet.mMaxNodeId; index++)
                {
                    if (NetM.mNodes[index] != null && NetM.mNodes[index].mTCNode.IsIntersectionOrBend())
                    {
                        p = 0;
                        Array.Resize(ref FIntNodes, i + 1);
                        Array.Resize(ref FIntNodes[i].Approachs, p);
                        curNode = NetM.mNodes[index];
                        FIntNodes[i].NodeID = curNode.mNodeId;
                        for (app = SynchroStudio.Models.V12.Core.NodeUnitUnit.gMinApproachId; app <= SynchroStudio.Models.V12.Core.NodeUnitUnit.gMaxApproachId; app++)
                        {
                            if (curNode.mNodeLinks[app] != null)
                            {
                                lnk = curNode.mNodeLinks[app];
                                Array.Resize(ref FIntNodes[i].Approachs, p + 1);
                                for (l = 0; l <= 31; l++)
                                {
                                    if (curNode.mNodeLinks[app].mLanes[l] != null)
                                    {
                                        FIntNodes[i].Approachs[p].HasLanes = true;
                                        int laneStart = FNumberMoves;
                                        FIntNodes[i].Approachs[p].ApprID = app;
                                        FIntNodes[i].Approachs[p].Time = (int)Math.Round(Convert.ToDouble(curNode.mTCNode.mApproachs[app].CalcTravelTime()), MidpointRounding.ToEven);
                                        FIntNodes[i].Approachs[p].Dist = curNode.mTCNode.mApproachs[app].FindLinkDistanceBetweenNodes();
                                        FIntNodes[i].Approachs[p].NodeID = curNode.mNodeId;
                                        FIntNodes[i].Approachs[p].SourceNodeID = curNode.mTCNode.mApproachs[app].mAppSourceNodeId;
                                        dirs = curNode.mNodeLinks[app].mLanes[l].mLaneDirectionsSet;
                                        if (dirs.Contains(GrapHelpUnit.DirectionEnum.LN_U_TURN))
                                        {
                                            FIntNodes[i].Approachs[p].UTurn = true;
                                        }
                                        if ((dirs.Contains(GrapHelpUnit.DirectionEnum.LN_LEFT_TURN_2)))
                                        {
                                            FIntNodes[i].Approachs[p].Left2 = true;
                                        }
                                        if ((dirs.Contains(GrapHelpUnit.DirectionEnum.LN_LEFT_TURN)))
                                        {
                                            FIntNodes[i].Approachs[p].Left = true;
                                        }
                                        if ((dirs.Contains(GrapHelpUnit.DirectionEnum.LN_THRU)))
                                        {
                                            FIntNodes[i].Approachs[p].Thru = true;
                                        }
                                        if ((dirs.Contains(GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN)))
                                        {
                                            FIntNodes[i].Approachs[p].Right = true;
                                        }
                                        if ((dirs.Contains(GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN_2)))
                                        {
                                            FIntNodes[i].Approachs[p].Right2 = true;
                                        }
                                        if (FIntNodes[i].Approachs[p].UTurn == true)
                                        {
                                            tvol += curNode.mTCNode.mApproachs[app].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_U_TURN].laneGroupScenario.mLaneGroupVolume;
                                            if (!SynTIADM.SynTIADMUnit.dmTIA.IsMovePossible(curNode.mTCNode.mApproachs[app].mAppSourceNodeId, curNode.mNodeId, Convert.ToInt64(lnk.DestNodeID[1])))
                                            {
                                                FNumberMoves += 1;
                                                Array.Resize(ref SynTIADM.SynTIADMUnit.dmTIA.PossMove, FNumberMoves);
                                                SynTIADM.SynTIADMUnit.dmTIA.PossMove[FNumberMoves - 1].FromNode = curNode.mTCNode.mApproachs[app].mAppSourceNodeId;
                                                SynTIADM.SynTIADMUnit.dmTIA.PossMove[FNumberMoves - 1].ThruNode = curNode.mNodeId;
                                                SynTIADM.SynTIADMUnit.dmTIA.PossMove[FNumberMoves - 1].ToNode = Convert.ToInt64(lnk.DestNodeID[1]);
                                                SynTIADM.SynTIADMUnit.dmTIA.PossMove[FNumberMoves - 1].Appr = curNode.mTCNode.mApproachs[app].mApproachId;
                                                SynTIADM.SynTIADMUnit.dmTIA.PossMove[FNumberMoves - 1].Move = GrapHelpUnit.DirectionEnum.LN_U_TURN;
                                                SynTIADM.SynTIADMUnit.dmTIA.PossMove[FNumberMoves - 1].PHFVol = curNode.mTCNode.mApproachs[app].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_U_TURN].laneGroupScenario.mLaneGroupVolume;
                                            }
                                        }
                                        if (FIntNodes[i].Approachs[p].Left2 == true)
                                        {
                                            tvol += curNode.mTCNode.mApproachs[app].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_LEFT_TURN_2].laneGroupScenario.mLaneGroupVolume;
                                            if (!SynTIADM.SynTIADMUnit.dmTIA.IsMovePossible(curNode.mTCNode.mApproachs[app].mAppSourceNodeId, curNode.mNodeId, Convert.ToInt64(lnk.DestNodeID[2])))
                                            {
                                                FNumberMoves += 1;
                                                Array.Resize(ref SynTIADM.SynTIADMUnit.dmTIA.PossMove, FNumberMoves);
                                                SynTIADM.SynTIADMUnit.dmTIA.PossMove[FNumberMoves - 1].FromNode = curNode.mTCNode.mApproachs[app].mAppSourceNodeId;
                                                SynTIADM.SynTIADMUnit.dmTIA.PossMove[FNumberMoves - 1].ThruNode = curNode.mNodeId;
                                                SynTIADM.SynTIADMUnit.dmTIA.PossMove[FNumberMoves - 1].ToNode = Convert.ToInt64(lnk.DestNodeID[2]);
                                                SynTIADM.SynTIADMUnit.dmTIA.PossMove[FNumberMoves - 1].Appr = curNode.mTCNode.mApproachs[app].mApproachId;
                                                SynTIADM.SynTIADMUnit.dmTIA.PossMove[FNumberMoves - 1].Move = GrapHelpUnit.DirectionEnum.LN_LEFT_TURN_2;
                                                SynTIADM.SynTIADMUnit.dmTIA.PossMove[FNumberMoves - 1].PHFVol = curNode.mTCNode.mApproachs[app].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_LEFT_TURN_2].laneGroupScenario.mLaneGroupVolume;
                                            }
                                        }
                                        if (FIntNodes[i].Approachs[p].Left == true)
                                        {
                                            tvol += curNode.mTCNode.mApproachs[app].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_LEFT_TURN].laneGroupScenario.mLaneGroupVolume;
                                            if (!SynTIADM.SynTIADMUnit.dmTIA.IsMovePossible(curNode.mTCNode.mApproachs[app].mAppSourceNodeId, curNode.mNodeId, Convert.ToInt64(lnk.DestNodeID[3])))
                                            {
                                                FNumberMoves += 1;
                                                Array.Resize(ref SynTIADM.SynTIADMUnit.dmTIA.PossMove, FNumberMoves);
                                                SynTIADM.SynTIADMUnit.dmTIA.PossMove[FNumberMoves - 1].FromNode = curNode.mTCNode.mApproachs[app].mAppSourceNodeId;
                                                SynTIADM.SynTIADMUnit.dmTIA.PossMove[FNumberMoves - 1].ThruNode = curNode.mNodeId;
                                                SynTIADM.SynTIADMUnit.dmTIA.PossMove[FNumberMoves - 1].ToNode = Convert.ToInt64(lnk.DestNodeID[3]);
                                                SynTIADM.SynTIADMUnit.dmTIA.PossMove[FNumberMoves - 1].Appr = curNode.mTCNode.mApproachs[app].mApproachId;
                                                SynTIADM.SynTIADMUnit.dmTIA.PossMove[FNumberMoves - 1].Move = GrapHelpUnit.DirectionEnum.LN_LEFT_TURN;
                                                SynTIADM.SynTIADMUnit.dmTIA.PossMove[FNumberMoves - 1].PHFVol = curNode.mTCNode.mApproachs[app].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_LEFT_TURN].laneGroupScenario.mLaneGroupVolume;
                                            }
                                        }
                                        if (FIntNodes[i].Approachs[p].Thru == true)
                                        {
                                            if (!curNode.mTCNode.IsBend())
                                            {
                                                tvol += curNode.mTCNode.mApproachs[app].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_THRU].laneGroupScenario.mLaneGroupVolume;
                                            }
                                            if (!SynTIADM.SynTIADMUnit.dmTIA.IsMovePossible(curNode.mTCNode.mApproachs[app].mAppSourceNodeId, curNode.mNodeId, Convert.ToInt64(lnk.DestNodeID[4])))
                                            {
                                                FNumberMoves += 1;
                                                Array.Resize(ref SynTIADM.SynTIADMUnit.dmTIA.PossMove, FNumberMoves);
                                                SynTIADM.SynTIADMUnit.dmTIA.PossMove[FNumberMoves - 1].FromNode = curNode.mTCNode.mApproachs[app].mAppSourceNodeId;
                                                SynTIADM.SynTIADMUnit.dmTIA.PossMove[FNumberMoves - 1].ThruNode = curNode.mNodeId;
                                                SynTIADM.SynTIADMUnit.dmTIA.PossMove[FNumberMoves - 1].ToNode = Convert.ToInt64(lnk.DestNodeID[4]);
                                                SynTIADM.SynTIADMUnit.dmTIA.PossMove[FNumberMoves - 1].Appr = curNode.mTCNode.mApproachs[app].mApproachId;
                                                SynTIADM.SynTIADMUnit.dmTIA.PossMove[FNumberMoves - 1].Move = GrapHelpUnit.DirectionEnum.LN_THRU;
                                                if (!curNode.mTCNode.IsBend())
                                                {
                                                    SynTIADM.SynTIADMUnit.dmTIA.PossMove[FNumberMoves - 1].PHFVol = curNode.mTCNode.mApproachs[app].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_THRU].laneGroupScenario.mLaneGroupVolume;
                                                }
                                                else
                                                {
                                                    SynTIADM.SynTIADMUnit.dmTIA.PossMove[FNumberMoves - 1].PHFVol = 0;
                                                }

                                            }
                                        }
                                        if (FIntNodes[i].Approachs[p].Right == true)
                                        {
                                            tvol += curNode.mTCNode.mApproachs[app].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN].laneGroupScenario.mLaneGroupVolume;
                                            if (!SynTIADM.SynTIADMUnit.dmTIA.IsMovePossible(curNode.mTCNode.mApproachs[app].mAppSourceNodeId, curNode.mNodeId, Convert.ToInt64(lnk.DestNodeID[5])))
                                            {
                                                FNumberMoves += 1;
                                                Array.Resize(ref SynTIADM.SynTIADMUnit.dmTIA.PossMove, FNumberMoves);
                                                SynTIADM.SynTIADMUnit.dmTIA.PossMove[FNumberMoves - 1].FromNode = curNode.mTCNode.mApproachs[app].mAppSourceNodeId;
                                                SynTIADM.SynTIADMUnit.dmTIA.PossMove[FNumberMoves - 1].ThruNode = curNode.mNodeId;
                                                SynTIADM.SynTIADMUnit.dmTIA.PossMove[FNumberMoves - 1].ToNode = Convert.ToInt64(lnk.DestNodeID[5]);
                                                SynTIADM.SynTIADMUnit.dmTIA.PossMove[FNumberMoves - 1].Appr = curNode.mTCNode.mApproachs[app].mApproachId;
                                                SynTIADM.SynTIADMUnit.dmTIA.PossMove[FNumberMoves - 1].Move = GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN;
                                                SynTIADM.SynTIADMUnit.dmTIA.PossMove[FNumberMoves - 1].PHFVol = curNode.mTCNode.mApproachs[app].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN].laneGroupScenario.mLaneGroupVolume;
                                            }
                                        }
                                        if (FIntNodes[i].Approachs[p].Right2 == true)
                                        {
                                            tvol += curNode.mTCNode.mApproachs[app].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN_2].laneGroupScenario.mLaneGroupVolume;
                                            if (!SynTIADM.SynTIADMUnit.dmTIA.IsMovePossible(curNode.mTCNode.mApproachs[app].mAppSourceNodeId, curNode.mNodeId, Convert.ToInt64(lnk.DestNodeID[6])))
                                            {
                                                FNumberMoves += 1;
                                                Array.Resize(ref SynTIADM.SynTIADMUnit.dmTIA.PossMove, FNumberMoves);
                                                SynTIADM.SynTIADMUnit.dmTIA.PossMove[FNumberMoves - 1].FromNode = curNode.mTCNode.mApproachs[app].mAppSourceNodeId;
                                                SynTIADM.SynTIADMUnit.dmTIA.PossMove[FNumberMoves - 1].ThruNode = curNode.mNodeId;
                                                SynTIADM.SynTIADMUnit.dmTIA.PossMove[FNumberMoves - 1].ToNode = Convert.ToInt64(lnk.DestNodeID[6]);
                                                SynTIADM.SynTIADMUnit.dmTIA.PossMove[FNumberMoves - 1].Appr = curNode.mTCNode.mApproachs[app].mApproachId;
                                                SynTIADM.SynTIADMUnit.dmTIA.PossMove[FNumberMoves - 1].Move = GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN_2;
                                                SynTIADM.SynTIADMUnit.dmTIA.PossMove[FNumberMoves - 1].PHFVol = curNode.mTCNode.mApproachs[app].lngrps[(int)GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN_2].laneGroupScenario.mLaneGroupVolume;
                                            }
                                        }
                                        FIntNodes[i].Approachs[p].TotVol = tvol;
                                        tvol = 0;
                                        for (int mv = laneStart; mv < FNumberMoves; mv++)
                                        {
                                        if ((SynchroStudio.Models.V12.Core.TCNode.GetIntersectionType(curNode.mTCNode) == "Bend"))
                                        {
                                            SynTIADM.SynTIADMUnit.dmTIA.PossMove[mv].IsBend = true;

                                        }
                                        else
                                        {
                                            SynTIADM.SynTIADMUnit.dmTIA.PossMove[mv].IsBend = false;
                                        }
                                        }

                                    }

                                }
                                p++;

                            }

                        }
                        i++;

                    }

                }
                return i;
            };
            DoBuildRouteMap_GetMovementTimeAndDist getMovementTimeAndDist = null;
            getMovementTimeAndDist = () =>
            {
                int index = 0;
                int app = 0;
                GrapHelpUnit.DirectionEnum dir = GrapHelpUnit.DirectionEnum.LN_NONE;
                int appid = 0;
                long from = 0;
                long thru = 0;
                SynchroStudio.Models.V12.Core.TCNode curNode;
                SynApproachsUnit.TSLaneGroup lngrps;
                SynApproachsUnit.DelayInfo delayinfo = new SynApproachsUnit.DelayInfo();
                GrapHelpUnit.DirectionEnum d = GrapHelpUnit.DirectionEnum.LN_NONE;
                appid = 0;
                for (index = 0; index <= SynTIADM.SynTIADMUnit.dmTIA.PossMove.Length - 1; index++)
                {
                    from = SynTIADM.SynTIADMUnit.dmTIA.PossMove[index].FromNode;
                    thru = SynTIADM.SynTIADMUnit.dmTIA.PossMove[index].ThruNode;
                    d = SynTIADM.SynTIADMUnit.dmTIA.PossMove[index].Move;
                    curNode = null;
                    for (app = 1; app <= FNet.mMaxNodeId; app++)
                    {
                        if (FNet.nodes[app] != null && FNet.nodes[app].mNodeId == thru)
                        {
                            curNode = FNet.nodes[app];
                        }
                    }
                    FNet.CalcNatCycs(curNode.mNodeId);
                    FNet.CalcNetMOEs(curNode.mNodeId);
                    for (app = SynchroStudio.Models.V12.Core.NodeUnitUnit.gMinApproachId; app <= SynchroStudio.Models.V12.Core.NodeUnitUnit.gMaxApproachId; app++)
                    {
                        if (curNode.mApproachs[app] != null)
                        {
                            if (curNode.mApproachs[app].mAppSourceNodeId == from)
                            {
                                appid = curNode.mApproachs[app].mApproachId;
                                SynTIADM.SynTIADMUnit.dmTIA.PossMove[index].Time = curNode.mApproachs[app].CalcTravelTime() / 10.0;
                                SynTIADM.SynTIADMUnit.dmTIA.PossMove[index].Dist = 1.0 * curNode.mApproachs[app].FindLinkDistanceBetweenNodes();
                            }
                        }
                    }
                    lngrps = (SynApproachsUnit.TSLaneGroup)(object)curNode.GetLG(appid, d);
                    if (lngrps != null)
                    {
                        if (curNode is SynNodeSUnit.TSSignal)
                        {
                            if (lngrps.mIsSharedBySettings)
                            {
                                SynchroStudio.Models.V12.Core.TCApproach apps = curNode.GetApproach(appid);
                                for (dir = GrapHelpUnit.DirectionEnum.LN_U_TURN; dir <= GrapHelpUnit.DirectionEnum.LN_RIGHT_TURN_2; dir++)
                                {
                                    lngrps = (SynApproachsUnit.TSLaneGroup)(object)apps.lngrps[(int)dir];
                                    if (lngrps != null && lngrps.laneGroupScenario.mAssignedSharedVolumes[(int)dir] > 0)
                                    {
                                        lngrps.CalcLGDelays(ref delayinfo);
                                        SynTIADM.SynTIADMUnit.dmTIA.PossMove[index].delay = delayinfo.delayControl;
                                    }
                                }
                            }
                            else
                            {
                                lngrps.CalcLGDelays(ref delayinfo);
                                SynTIADM.SynTIADMUnit.dmTIA.PossMove[index].delay =
delayinfo.delayControl;
                            }
                        }
                        else
                        {
                            SynTIADM.SynTIADMUnit.dmTIA.PossMove[index].delay = 0;
                        }
                    }
                }
            };
            new DoBuildRouteMap_GetNumberOfNodes(ZeroNumNodes).Invoke(ref NumNode, ref NumExt);
            NumNode = NumNode + NumExt;
            NumExt = getExternalNodeData(NumNode);
            NumInt = getInternalNodeData(NumNode);
            getMovementTimeAndDist();
        }
        private void DoCalcRoutes()
        {
            int numRoutes = 0;
            int iNum = 0;
            bool skipDriveway = false;
            long originID = 0;
            long drivewayID = 0;
            long tempNodeID = 0;
            long tempNodeID2 = 0;
            int j = 0;
            int k = 0;
            int l = 0;
            TfrmTIA frm;
            List<DoCalcRoutes_RouteDetails> tmplist;
            DoCalcRoutes_GetRouteDetails getRouteMovements = null;
            bool routeMovementsEqual = false;


            getRouteMovements = (ref bool nummoves, ref bool skipdwy, long originID3, long basedwyID3, bool dwy3) =>
            {
                if (originID3 != 0 && basedwyID3 != 0)
                {
                    DoCreateRoute(0, originID3, FCurDev.mCurNetwork.mNodes[(int)basedwyID3 + 2].mNodeId, basedwyID3, originID3, nummoves, !dwy3);
                }
            };
            frm = this;
            numRoutes = 0;
            iNum = 0;
            tmplist = new List<DoCalcRoutes_RouteDetails>();
            FProgressWindow = frm.RunWindowInDifferentThread<SynProgressWindow.TProgressWindow>();

            SqliteDataReader qryCurWay = null;
            SqliteDataReader qryFindRoute = null;

            try

            {
                FProgressWindow.Dispatcher.Invoke((() =>
                {
                    FProgressWindow.Title = Language.GetCleanTextTranslation(FProgressWindow.Title);
                    FProgressWindow.lblStatus.Text = Language.GetCleanTextTranslation("Getting previous routes...");
                    FProgressWindow.pgStatus.Minimum = 0;
                }));

                Application.Current.DoEvents();

                SynTIADM.SynTIADMUnit.dmTIA.qryGetRoutesByDev.Parameters.Clear();
                SynTIADM.SynTIADMUnit.dmTIA.qryGetRoutesByDev.Parameters.AddWithValue("@pID", FCurDev.ID);
                SynTIADM.SynTIADMUnit.dmTIA.qryGetRoutesByDev.Parameters.AddWithValue("@pTID", SynTIADM.SynTIADMUnit.dmTIA.TIAID);


                DbDataReader qryRouteDefns = SynTIADM.SynTIADMUnit.dmTIA.qryGetRoutesByDev.ExecuteReader();



                while (qryRouteDefns.Read())

                {
                    DoCalcRoutes_RouteDetails routeDetails = new DoCalcRoutes_RouteDetails();

                    routeDetails.OriginID = Convert.ToInt64(qryRouteDefns["OriginID"]);
                    routeDetails.DrivewayID = Convert.ToInt64(qryRouteDefns["DrivewayID"]);
                    routeDetails.Hide = Convert.ToBoolean(qryRouteDefns["Hide"]);
                    routeDetails.Define = Convert.ToBoolean(qryRouteDefns["Define"]);
                    routeDetails.Inbound = Convert.ToBoolean(qryRouteDefns["Inbound"]);
                    tmplist.Add(routeDetails);

                }

                qryRouteDefns.Close();



                for (l = 0; l < tmplist.Count; l++) //looking for routes in the TIADB that are not 'hardcoded
                {
                    if (!tmplist[l].Define)
                    {
                        try
                        {
                            SynTIADM.SynTIADMUnit.dmTIA.qryDeleteRoute.Parameters.Clear();
                            SynTIADM.SynTIADMUnit.dmTIA.qryDeleteRoute.Parameters.AddWithValue("@OriginID", tmplist[l].OriginID);
                            SynTIADM.SynTIADMUnit.dmTIA.qryDeleteRoute.Parameters.AddWithValue("@DrivewayID", tmplist[l].DrivewayID);
                            if (tmplist[l].Inbound)
                            {
                                SynTIADM.SynTIADMUnit.dmTIA.qryDeleteRoute.Parameters.AddWithValue("@lnInbound", 1);
                            }
                            else
                            {
                                SynTIADM.SynTIADMUnit.dmTIA.qryDeleteRoute.Parameters.AddWithValue("@lnInbound", 0);
                            }
                            SynTIADM.SynTIADMUnit.dmTIA.qryDeleteRoute.Parameters.AddWithValue("@DevID", FCurDev.ID);
                            SynTIADM.SynTIADMUnit.dmTIA.qryDeleteRoute.Parameters.AddWithValue("@TIA_ID", SynTIADM.SynTIADMUnit.dmTIA.TIAID);
                            SynTIADM.SynTIADMUnit.dmTIA.qryDeleteRoute.ExecuteNonQuery();
                        }
                        catch (Exception e)
                        {
                            CommonExceptionsUnit.CommonExceptionsUnitUnit.PrepareAndRaiseException(e.Message, "TfrmTIA.DoCalcRoutes", TExceptionLevel.elCritical, "Main");


                        }
                    }
                }



                SynTIADM.SynTIADMUnit.dmTIA.qryGetCurOrigins.Parameters.Clear();
                SynTIADM.SynTIADMUnit.dmTIA.qryGetCurOrigins.Parameters.AddWithValue("@pID", FCurDev.ID);
                SynTIADM.SynTIADMUnit.dmTIA.qryGetCurOrigins.Parameters.AddWithValue("@pTIA_ID", SynTIADM.SynTIADMUnit.dmTIA.TIAID);
                qryCurWay = SynTIADM.SynTIADMUnit.dmTIA.qryGetCurOrigins.ExecuteReader();
                k = SynTIADM.SynTIADMUnit.dmTIA.GetOriginsCount(FCurDev.ID);

                SynTIADM.SynTIADMUnit.dmTIA.qryGetCurDriveways.Parameters.Clear();
                SynTIADM.SynTIADMUnit.dmTIA.qryGetCurDriveways.Parameters.AddWithValue("@pID", FCurDev.ID);
                SynTIADM.SynTIADMUnit.dmTIA.qryGetCurDriveways.Parameters.AddWithValue("@pTIA_ID", SynTIADM.SynTIADMUnit.dmTIA.TIAID);
                j = SynTIADM.SynTIADMUnit.dmTIA.GetDrivewaysCount(FCurDev.ID);

                numRoutes = k * j * 2;

                FProgressWindow.Dispatcher.Invoke((() =>
                {
                    FProgressWindow.lblStatus.Text = Language.GetCleanTextTranslation("Calculating new routes...");

                    FProgressWindow.pgStatus.Maximum = numRoutes;
                    FProgressWindow.pgStatus.Value = 0;
                }));
                iNum = 1;
                while (qryCurWay.Read())
                {
                    qryFindRoute = SynTIADM.SynTIADMUnit.dmTIA.qryGetCurDriveways.ExecuteReader();
                    while (qryFindRoute.Read())
                    {
                        FProgressWindow.Dispatcher.Invoke((() =>
                        {
                            FProgressWindow.pgStatus.Value = iNum;
                        }));
                        Application.Current.DoEvents();
                        iNum++;


                        originID = Convert.ToInt64(qryCurWay["OriginID"]);
                        drivewayID = Convert.ToInt64(qryFindRoute["DrivewayID"]);
                        tempNodeID = Convert.ToInt64(qryCurWay["NodeID"]);
                        tempNodeID2 = Convert.ToInt64(qryFindRoute["NodeID"]);

                        getRouteMovements(ref routeMovementsEqual, ref skipDriveway, originID, drivewayID, true); //Left-In here

                        if (tempNodeID > 0 && tempNodeID2 > 0 && !skipDriveway) //Origin has both bend and driveway nodes, not skipped
                        {
                            DoCreateRoute(0, originID, tempNodeID, drivewayID, tempNodeID2, routeMovementsEqual, true);
                        }


                        FProgressWindow.Dispatcher.Invoke((() =>
                        {
                            FProgressWindow.pgStatus.Value = iNum;
                        }));
                        Application.Current.DoEvents();
                        iNum++;

                        getRouteMovements(ref routeMovementsEqual, ref skipDriveway, originID, drivewayID, false); //Left-Out here
                        if (tempNodeID > 0 && tempNodeID2 > 0 && !skipDriveway) //Origin has both bend and driveway nodes, not skipped
                        {
                            DoCreateRoute(0, originID, tempNodeID, drivewayID, tempNodeID2, routeMovementsEqual, false);

                        }




                    }
                    qryFindRoute.Close();




                }
            }
            finally
            {
                if (qryCurWay != null)
                    qryCurWay.Close();

                if (qryFindRoute != null)
                    qryFindRoute.Close();
                SynTIADM.SynTIADMUnit.dmTIA.InsTIAInitialVolumes();
                DoRefreshGrid(dbgRoutingDBTableView1);
                FProgressWindow.Dispatcher.Invoke((() =>
                {
                    FProgressWindow.Visibility = System.Windows.Visibility.Hidden;
                }));
            }
        }
        private void DoClearRoutePath(long ID)
        {
            SynTIADM.SynTIADMUnit.dmTIA.qryClearRoute.Parameters.Clear();
            SynTIADM.SynTIADMUnit.dmTIA.qryClearRoute.Parameters.AddWithValue("@RID", ID);
            SynTIADM.SynTIADMUnit.dmTIA.qryClearRoute.Parameters.AddWithValue("@pDevID", FCurDev.ID);
            SynTIADM.SynTIADMUnit.dmTIA.qryClearRoute.Parameters.AddWithValue("@pTIAID", SynTIADM.SynTIADMUnit.dmTIA.TIAID);
            SynTIADM.SynTIADMUnit.dmTIA.qryClearRoute.ExecuteNonQuery();
        }
    }
}
