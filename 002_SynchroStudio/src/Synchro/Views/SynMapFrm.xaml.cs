using SynReportUnit;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Win32;

using Newtonsoft.Json;

using SharpDX.Direct2D1;

using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudio.Synchro.ViewModels;

using SynchroStudioCore.Common;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;



using System;
using System.Media;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

using viewBase;
namespace SynchroStudio.Synchro.Views
{
    /// <summary>
    /// Interaction logic for SynMapFrm.xaml
    /// </summary>
    public partial class SynMapFrm : SynParentChildForm, IViewFieldCallback
    {
        public void LinkNameClick(object Sender, RoutedEventArgs e)
        {
            var fVolUnitMetric = 0;
            if ((SelectedNodeID > 0) && (mSelectedApproachId > 0))
            {
                if (((CoreNetwork)this.GetNet()).mMapLinkInfoType == eGridInfo.CDR || ((CoreNetwork)this.GetNet()).mMapLinkInfoType == eGridInfo.CDRRT)
                {
                    var tripInfo = new TReportInfo((BaseClass)this.GetNet(), GrapHelpUnitUnit.REGKEY_REPORT70)
                    {
                        FReportNodeId = SelectedNodeID,
                        FReportApproachId = mSelectedApproachId
                    };
                    if (!(((CoreNetwork)this.GetNet()).NetNode(SelectedNodeID) is CoreSignal))
                    {
                        tripInfo.FReportNodeId = ((CoreNetwork)this.GetNet()).NetNode(SelectedNodeID)
                                                     .GetAdjacentNodeId(mSelectedApproachId);
                        tripInfo.FReportApproachId = ((CoreNetwork)this.GetNet()).NetNode(SelectedNodeID)
                                                         .GetReverseApproachId(mSelectedApproachId);
                    }
                    tripInfo.Display = eReportDisplay.rptColor;
                    fVolUnitMetric = (int)tripInfo.Display;
                    using (var regKey = Registry.CurrentUser.CreateSubKey(GrapHelpUnitUnit.SIM_SYNCHRO_INI_FOLDER)
                                                ?.CreateSubKey(GrapHelpUnitUnit.REGKEY_REPORT70))
                    {
                        fVolUnitMetric = Convert.ToInt32(regKey?.GetValue(GrapHelpUnitUnit.REGKEY_REPORT70_DISPLAY, fVolUnitMetric));
                    }
                    tripInfo.Display = (eReportDisplay)fVolUnitMetric;
                    var newInfo = tripInfo;
                    newInfo.FReportTypeSet = new SetOf<TReportType> { TReportType.RT_IntersectionTripInformationRounded };
                    if (((CoreNetwork)this.GetNet()).mMapLinkInfoType == eGridInfo.CDRRT)
                    {
                        tripInfo.FReportTypeSet = new SetOf<TReportType> { TReportType.RT_IntersectionTripInformationRounded, TReportType.RT_TravelTimeTrip };
                    }

                    var frmrpt = new SynReportPreview();
                    frmrpt.ShowReportPreview(tripInfo, this.GetNet());
                    tripInfo = null;
                } else if ((object)Sender == SynMainFrmModel.frmSynchroMain.dxbLinkName)
                {
                    SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.fChildLinksIntInfo, SelectedNodeID, mSelectedApproachId, true, TFormView.fFormFrame);
                } else
                {
                    switch (mapSel)
                    {
                        case eMapSel.signallane:
                            if (rowSel > 0)
                            {
                                SynMainFrmModel.frmSynchroMain.DoSetCurrentCell(mSelectedApproachId, (byte)fSel, 12 + (rowSel * 5), false);
                            } else
                            {
                                SynMainFrmModel.frmSynchroMain.DoSetCurrentCell(mSelectedApproachId, (byte)fSel, 10 + (rowSel * 5), false);
                            }
                            SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.fChildVIEWER, SelectedNodeID, mSelectedApproachId, true, TFormView.fFormFrame);
                            break;
                        case eMapSel.signalsign:
                            SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.fChildDisplay, SelectedNodeID, mSelectedApproachId, true, TFormView.fFormFrame);
                            break;
                        case eMapSel.diagram:
                            this.DiagramSelect();
                            break;
                        default:
                            SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetUserFormType(), SelectedNodeID, mSelectedApproachId, true, TFormView.fFormFrame);
                            break;
                    }
                }
            }
        }
        public void MapPanel1FindExts(object Sender, ref RectInfo r, ref int unView)
        {
            ((CoreNetwork)this.GetNet()).FindExts();
            r.L = ((CoreNetwork)this.GetNet()).mNetMinX;
            r.r = ((CoreNetwork)this.GetNet()).mNetMaxX;
            r.t = ((CoreNetwork)this.GetNet()).mNetMaxY;
            r.b = ((CoreNetwork)this.GetNet()).mNetMinY;
            if (((CoreNetwork)this.GetNet()).mIsMetric)
            {
                unView = 2 * 10000;
            } else
            {
                unView = 8000;
            }
        }

        public void MapPanel1LineStatus(object Sender, WorldInfo wi, eLineStat ls, LineInfo li)
        {
            var s = string.Empty;
            int len;
            int angle;

            if (ls != eLineStat.lnLINE)
            {
                return;
            }
            linecalc6Unit.CalcLineInfo(ref li);
            if (((CoreNetwork)this.GetNet()).mIsMetric)
            {
                len = li.length / 10;
            } else
            {
                len = li.length;
            }
            angle = linecalc6Unit.LineAngle(li);
            s = "Add Link  Length:" + GrapHelpUnitUnit.dStr(len) + "  Angle:" + GrapHelpUnitUnit.dStr(angle);
            SynMainFrmModel.frmSynchroMain.SetStatus(s, 0);
        }

        public void MapPanel1MouseDown(object Sender, eLineStat LineStat, MouseButton Button,
                                 PointInfo pt, Point devPt)
        {
            int signallane = 0;
            int rowsel = 0;
            var dir = DirectionEnum.LN_U_TURN;
            var pSel = new PointInfo();
            var inters = 0;
            var bFound = false;
            var vFormView = new SynTransformMapFrm();
            Point pMouse;
            pMouse = new Point();
            Point cPt;
            cPt = new Point();
            int iNodeSel = 0;
            int iApproachId = 0;
            int inersect = 0;
            SynchroStudio.Graphics.TVolDiagram volDiag = null;
            bool isEndPoint = false;
            PointInfo[] pExt = new PointInfo[4];
            try
            {
                if (LineStat == eLineStat.START || LineStat == eLineStat.lnVOLDIAGRAM)
                {
                    if (this.bAddToViewport)
                    {
                        if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                        {
                            this.MapPanel1.SetLineStat(eLineStat.lnADD_PREVENT_INERSECT, pt);
                        } else
                        {
                            this.MapPanel1.SetLineStat(eLineStat.lnADD_ALLOW_INERSECT, pt);
                        }
                    } else
                    {
                        bFound = false;

                        if (mapSel == eMapSel.approch && Button == MouseButton.Left)
                        {
                            GetCurvePoints(ref pExt, ref isEndPoint);
                            inters = ((CoreNetwork)this.GetNet()).mInrtersectionRadius;
                            if (Math.Abs(pt.x - pExt[1].x) < inters && Math.Abs(pt.y - pExt[1].y) < inters)
                            {
                                this.MapPanel1.SetLineStat(eLineStat.lnSTART_CURVE, pExt[1]);
                                bFound = true;
                            } else if (Math.Abs(pt.x - pExt[2].x) < inters && Math.Abs(pt.y - pExt[2].y) < inters)
                            {
                                this.MapPanel1.SetLineStat(eLineStat.lnEND_CURVE, pExt[2]);
                                bFound = true;
                            }
                        }

                        if (bFound == false)
                        {
                            pSel.x = pt.x * 10;
                            pSel.y = pt.y * 10;

                            var CurFormID = SynMainFrmModel.frmSynchroMain.DoGetCurFormType();
                            if (_volDiagram.IsPointOnDiagram(this.GetNet(), pt, ref volDiag, ref dir))
                            {
                                SelectedNodeID = volDiag.GetApp().mAppDestinNodeId;
                                iApproachId = volDiag.GetApp().mApproachId;
                                mSelectedApproachId = iApproachId;
                                this.fSel = dir;
                                if (!(CurFormID == eChildWindow.fChildNodeInfo || CurFormID == eChildWindow.fChildMultiSel || CurFormID == eChildWindow.fChildFrames))
                                {
                                    this.DiagramSelect();
                                } else
                                {
                                    SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.fChildNodeInfo, SelectedNodeID, 0, true, TFormView.fFormFrame);
                                    mSelectedApproachId = iApproachId;
                                }
                                this.mapSel = eMapSel.diagram;
                                this.PaintHighlightsAndFinishDraw();
                            } else if (NetManagerHelper.gNetManager.PointOnSignal(pSel, ref iNodeSel, ref iApproachId))
                            {
                                SelectedNodeID = iNodeSel;
                                mSelectedApproachId = iApproachId;
                                if (!(CurFormID == eChildWindow.fChildNodeInfo || CurFormID == eChildWindow.fChildMultiSel || CurFormID == eChildWindow.fChildFrames))
                                {
                                    SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.fChildDisplay, iNodeSel, iApproachId, true, TFormView.fFormFrame);
                                } else
                                {
                                    SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.fChildNodeInfo, SelectedNodeID, 0, true, TFormView.fFormFrame);
                                    mSelectedApproachId = iApproachId;
                                }
                                this.mapSel = eMapSel.signalsign;
                                this.PaintHighlightsAndFinishDraw();
                            } else if (NetManagerHelper.gNetManager.PointOnDetector(pSel, ref iNodeSel, ref iApproachId, ref signallane, ref rowsel, ref dir))
                            {
                                SelectedNodeID = iNodeSel;
                                mSelectedApproachId = iApproachId;
                                this.rowSel = rowsel;
                                this.fSel = dir;
                                this.lnSel = (int)signallane;
                                if (!(CurFormID == eChildWindow.fChildNodeInfo || CurFormID == eChildWindow.fChildMultiSel || CurFormID == eChildWindow.fChildFrames))
                                {
                                    if (this.rowSel > 0)
                                    {
                                        SynMainFrmModel.frmSynchroMain.DoSetCurrentCell(iApproachId, (byte)fSel, 12 + (this.rowSel * 5), false);
                                    } else
                                    {
                                        SynMainFrmModel.frmSynchroMain.DoSetCurrentCell(iApproachId, (byte)fSel, 10 + (this.rowSel * 5), false);
                                    }
                                    SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.fChildVIEWER, iNodeSel, iApproachId, true, TFormView.fFormFrame);
                                } else
                                {
                                    SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.fChildNodeInfo, SelectedNodeID, 0, true, TFormView.fFormFrame);
                                    mSelectedApproachId = iApproachId;
                                }
                                this.mapSel = eMapSel.signallane;
                                this.PaintHighlightsAndFinishDraw();
                            } else
                            {
                                iNodeSel = GetNet().NodeInPoint(pt);
                                if (iNodeSel > 0)
                                {
                                    if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                                    {
                                        SynMainFrmModel.frmSynchroMain.DoToggleInt(iNodeSel);
                                    } else if (mapSel != eMapSel.multisel || imultiSels.IntegerValueListIndex(iNodeSel) < 0)
                                    {
                                        if (CurFormID == eChildWindow.fChildMultiSel || CurFormID == eChildWindow.fChildFrames)
                                        {
                                            SynMainFrmModel.frmSynchroMain.DoUpdateMapNodeApproach(iNodeSel, 0);
                                        } else if (CurFormID == eChildWindow.fChildNodeInfo)
                                        {
                                            mapSel = eMapSel.node;
                                            SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.fChildNodeInfo, iNodeSel, 0, true, TFormView.fFormFrame);
                                        } else
                                        {
                                            SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.fChildIntSummary, iNodeSel, 0, true, TFormView.fFormFrame);
                                        }
                                    }
                                } else if (GetNet().IsPointOnLink(pt, ref inersect, ref iApproachId, ref pSel))
                                {
                                    SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(CurFormID, inersect, iApproachId, true, TFormView.fFormFrame);
                                } else if (Button == MouseButton.Left)
                                {
                                    if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                                    {
                                        this.MapPanel1.SetLineStat(eLineStat.lnADD_PREVENT_INERSECT, pt);
                                    } else
                                    {
                                        this.MapPanel1.SetLineStat(eLineStat.lnADD_ALLOW_INERSECT, pt);
                                    }

                                }
                            }
                        }
                    }
                    if (Button == MouseButton.Right)
                    {
                        cPt.X = devPt.X;
                        cPt.Y = devPt.Y;
                        pMouse = this.MapPanel1.DPIPointToScreen(cPt, VisualTreeHelper.GetDpi(this.NodePopup));
                        switch (mapSel)
                        {
                            case eMapSel.node:
                                var ifInter = ((CoreNetwork)GetNet()).NetNode(SelectedNodeID).IsIntersection() ? Visibility.Visible : Visibility.Collapsed;
                                if (ifInter == Visibility.Visible && ((CoreNetwork)GetNet()).NetNode(SelectedNodeID) is CoreUnsig)
                                {
                                    this.Signing.Visibility = Visibility.Visible;
                                    this.Timings1.Visibility = Visibility.Collapsed;
                                    this.Phases1.Visibility = Visibility.Collapsed;
                                    this.DetectorOptions1.Visibility = Visibility.Collapsed;

                                } else
                                {
                                    this.Signing.Visibility = Visibility.Collapsed;
                                    this.Timings1.Visibility = ifInter;
                                    this.Phases1.Visibility = ifInter;
                                    this.DetectorOptions1.Visibility = ifInter;
                                }
                                this.Lanes1.Visibility = ifInter;
                                this.Volumes1.Visibility = ifInter;
                                this.TimeSpace1.Visibility = Visibility.Collapsed;

                                this.Separator1.Visibility = ifInter;

                                this.Move1.Visibility = Visibility.Visible;

                                this.NodePopup.HorizontalOffset = pMouse.X;
                                this.NodePopup.VerticalOffset = pMouse.Y;
                                this.NodePopup.IsOpen = true;
                                break;
                            case eMapSel.approch:
                            case eMapSel.signalsign:
                            case eMapSel.signallane:
                            case eMapSel.diagram:
                                this.TimeSpace2.Visibility = Visibility.Visible;
                                this.RemoveCurvature1.Visibility = Visibility.Visible;
                                if (((CoreNetwork)GetNet()).NetNode(SelectedNodeID).GetApproach(mSelectedApproachId).mApproachIsCurved == true)
                                {
                                    this.RemoveCurvature1.Header = "Remove Curvature";
                                } else
                                {
                                    this.RemoveCurvature1.Header = "Add Curvature";
                                }

                                if (((CoreNetwork)GetNet()).NetNode(SelectedNodeID).GetApproach(mSelectedApproachId).StreetNameOverLink())
                                {
                                    this.mStreetNamePositionMenue.Header = "Street Name Down";
                                } else
                                {
                                    mStreetNamePositionMenue.Header = "Street Name Up";
                                }

                                if (((CoreNetwork)GetNet()).NetNode(SelectedNodeID)
                                            .GetApproach(mSelectedApproachId)
                                            .GetApproachFlag(SIM_ApproachFlagEnum.AF_HIDE_STREET_NAME) == true)
                                {
                                    mHideStreetNameMenu.Header = "Show Street Name";
                                } else
                                {
                                    mHideStreetNameMenu.Header = "Hide Street Name";
                                }

                                this.LinkPopup.HorizontalOffset = pMouse.X;
                                this.LinkPopup.VerticalOffset = pMouse.Y;
                                this.LinkPopup.IsOpen = true;
                                break;
                            case eMapSel.multisel:
                                this.Lanes1.Visibility = Visibility.Collapsed;
                                this.Volumes1.Visibility = Visibility.Collapsed;
                                this.Timings1.Visibility = Visibility.Collapsed;
                                this.Phases1.Visibility = Visibility.Collapsed;
                                this.TimeSpace1.Visibility = Visibility.Collapsed;
                                this.Move1.Visibility = Visibility.Collapsed;
                                this.SimulationOptions1.Visibility = Visibility.Collapsed;
                                this.Separator1.Visibility = Visibility.Collapsed;
                                this.DetectorOptions1.Visibility = Visibility.Collapsed;

                                this.NodePopup.HorizontalOffset = pMouse.X;
                                this.NodePopup.VerticalOffset = pMouse.Y;
                                this.NodePopup.IsOpen = true;
                                break;
                            case eMapSel.empty:
                                if (LineStat == eLineStat.START)
                                {
                                    HandToolClick(Sender);
                                }
                                break;
                        }
                        return;
                    }
                }
                if (Button != MouseButton.Left)
                {
                    return;
                }


                switch (LineStat)
                {
                    case eLineStat.lnADD_LINK:
                    case eLineStat.lnADD_LINK_PREVENT:
                        if (CommonLicensingUnit.NotAllowedForLightMessage(true))
                        {
                            this.MapPanel1.SetLineStat(eLineStat.START, pt);
                            return;
                        }
                        this.AdjustPoint(ref pt);

                        this.liAdd.x1 = pt.x;
                        this.liAdd.y1 = pt.y;
                        this.MapPanel1.SetLineStat(eLineStat.lnLINE, pt);
                        break;
                    case eLineStat.lnLINE:
                        if (CommonLicensingUnit.NotAllowedForLightMessage(true))
                        {
                            this.MapPanel1.SetLineStat(eLineStat.START, pt);
                            return;
                        }
                        this.AdjustPoint(ref pt);

                        this.liAdd.x2 = pt.x;
                        this.liAdd.y2 = pt.y;
                        linecalc6Unit.CalcLineInfo(ref this.liAdd);
                        this.MapPanel1.SetLineStat(eLineStat.START, pt);
                        if (this.liAdd.length >= ((CoreNetwork)this.GetNet()).mInrtersectionRadius * 3 / 2)
                        {
                            this.GetNet().AddLine(this.liAdd, Keyboard.Modifiers.HasFlag(ModifierKeys.Control));
                        }
                        break;
                    case eLineStat.lnMOVEINTERSECTPROPORTIONALLY:
                    case eLineStat.lnMOVEINTERSECT:
                        if (CommonLicensingUnit.NotAllowedForLightMessage(true))
                        {
                            this.MapPanel1.SetLineStat(eLineStat.START, pt);
                            return;
                        }
                        iNodeSel = GetNet().NodeInPoint(pt);
                        if (iNodeSel > 0)
                        {
                            this.mMoveNodeId = iNodeSel;
                            this.MapPanel1.SetLineStat(eLineStat.lnMOVE_NODE, ((CoreNetwork)GetNet()).NetNode(iNodeSel)
                                                                                .mCNodePoint);
                        } else
                        {
                            SystemSounds.Beep.Play();
                        }
                        break;
                    case eLineStat.lnMOVE_NODE:
                        if (CommonLicensingUnit.NotAllowedForLightMessage(true))
                        {
                            this.MapPanel1.SetLineStat(eLineStat.START, pt);
                            return;
                        }
                        this.MapPanel1.SetLineStat(eLineStat.START, pt);
                        SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.fChildNodeInfo, 0, 0, true, TFormView.fFormFrame);
                        this.GetNet().MoveNetworkNode(this.mMoveNodeId, pt);
                        break;
                    case eLineStat.lnMoveStreetName:
                        if (CommonLicensingUnit.NotAllowedForLightMessage(true))
                        {
                            this.MapPanel1.SetLineStat(eLineStat.START, pt);
                            return;
                        }
                        this.MapPanel1.SetLineStat(eLineStat.START, pt);
                        this.mInDragStreetNameMode = false;
                        ((CoreNetwork)this.GetNet()).BeginTrans(true);

                        NetManagerHelper.gNetManager.SetLinkNameRelStation(SelectedNodeID, mSelectedApproachId, this.mNewNameRelStation);
                        ((CoreNetwork)this.GetNet()).EndTrans(new SetOf<EFlagsEnum>());
                        break;
                    case eLineStat.lnMoveVolDiagram:
                        if (CommonLicensingUnit.NotAllowedForLightMessage(true))
                        {
                            this.MapPanel1.SetLineStat(eLineStat.START, pt);
                            return;
                        }
                        this.MapPanel1.SetLineStat(eLineStat.START, pt);
                        this.mInDragVolDiagramMode = false;
                        ((CoreNetwork)this.GetNet()).BeginTrans(true);

                        NetManagerHelper.gNetManager.SetVolDiagramRelStation(SelectedNodeID,
                                                                             this.mSelectedApproachId, this.mNewVolDiagramRelStation);

                        ((CoreNetwork)GetNet()).EndTrans(new SetOf<EFlagsEnum>());
                        break;
                    case eLineStat.lnADD:
                        if (CommonLicensingUnit.NotAllowedForLightMessage(true))
                        {
                            this.MapPanel1.SetLineStat(eLineStat.START, pt);
                            return;
                        }
                        this.AdjustPoint(ref pt);

                        if (GetNet().NodeInPoint(pt) == 0)
                        {
                            GetNet().CreateNodeInPoint(pt, false);
                        }

                        this.MapPanel1.SetLineStat(eLineStat.START, pt);
                        break;
                    case eLineStat.Measure:
                        if (CommonLicensingUnit.NotAllowedForLightMessage(true))
                        {
                            this.MapPanel1.SetLineStat(eLineStat.START, pt);
                            return;
                        }
                        this.AdjustPoint(ref pt);
                        vFormView.Show(this.GetNet(), this, ref pt);
                        this.MapPanel1.SetLineStat(eLineStat.START, pt);
                        break;
                    case eLineStat.lnSTART_CURVE:
                    case eLineStat.lnEND_CURVE:
                        this.MapPanel1.SetLineStat(eLineStat.START, pt);
                        iNodeSel = (int)this.SelectedNodeID;
                        iApproachId = (int)this.mSelectedApproachId;
                        inters = ((CoreNetwork)GetNet()).NetNode(SelectedNodeID).GetAdjacentNodeId(iApproachId);
                        SynMainFrmModel.frmSynchroMain.DoFrameSaveData();
                        ((CoreNetwork)GetNet()).NetNode(SelectedNodeID).GetApproach(mSelectedApproachId).SetCurvePoint(pt, LineStat == eLineStat.lnEND_CURVE);
                        iApproachId = ((CoreNetwork)GetNet()).NetNode(iNodeSel).FindApproachIdFromNode(inters);
                        SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetCurFormType(), (int)iNodeSel, (int)iApproachId, true, TFormView.fFormFrame);
                        break;
                }

            } catch (Exception ex)
            {
                var frmLogger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType);
                frmLogger.Fatal("Map MouseDown Unhandled Exception");
                ((App)Application.Current).Application_DumpException(ex);

                MessageBox.Show(CommonConstants.SynchroSupportMessage);
            }
        }

        public void MapPanel1XORHighLights(object Sender, WorldInfo wi, eLineStat ls,
                                 LineInfo liAdding)
        {
            try
            {
                PaintHighlightsWithoutMapPanelUpdate(wi);
                switch (ls)
                {
                    case eLineStat.lnLINE:
                        this.DrawLineXOR2(wi, liAdding, false);
                        break;
                    case eLineStat.lnMOVE_NODE:
                        this.DrawMoveLinesXOR2(wi, liAdding);
                        break;

                    case eLineStat.lnSTART_CURVE:
                    case eLineStat.lnEND_CURVE:
                        this.XORLineCurve(wi, liAdding, ls == eLineStat.lnEND_CURVE);
                        break;
                    case eLineStat.lnMoveStreetName:
                        this.DrawMoveStreetNameXOR(wi, liAdding);
                        break;
                    case eLineStat.lnMoveVolDiagram:
                        this.DrawMoveVolDiagramXOR(wi, liAdding);
                        break;
                }
            } catch (Exception ex)
            {
                var frmLogger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType);
                frmLogger.Fatal("Map XORHighLights Unhandled Exception");
                ((App)Application.Current).Application_DumpException(ex);

                MessageBox.Show(CommonConstants.SynchroSupportMessage);
            }
        }
    }
}
