/*
 * Handles the mouse and report events of the road-network map panel (MapPanel1) in this form. Its
 * main job is a click-driven state machine keyed on eLineStat. In the ready or hot-spot state a
 * click hit-tests the network and selects an item, opens its property form on the main window, or
 * starts a rubber band. Other states need two clicks: the first click stores a point or node and
 * moves MapPanel1 to the next state, and the second click commits the edit and returns to lsReady.
 * While a state is active, MapPanel1LineStatus and MapPanel1XORHighLights draw feedback for it.
 * The handlers share SelectedNodeID, mSelectedApproachId, mapSel, fSel, rowSel, liAdd and
 * mMoveNodeId, so each handler reads what earlier clicks left there.
 */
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
        /// <summary>
        /// Acts only when both a node and an approach are selected. With the CDR or CDRRT link-info
        /// grid it shows a trip report; otherwise it opens a property form that depends on the
        /// sender and on mapSel.
        /// </summary>
        public void LinkNameClick(object Sender, RoutedEventArgs e)
        {
            // Carries the report display mode as an int so that it can be used as the registry
            // default and read back.
            var fVolUnitMetric = 0;
            if ((SelectedNodeID > 0) && (mSelectedApproachId > 0))
            {
                // Both grid modes produce a trip report; CDRRT also adds travel time further down.
                if (((CoreNetwork)this.GetNet()).mMapLinkInfoType == eGridInfo.CDR || ((CoreNetwork)this.GetNet()).mMapLinkInfoType == eGridInfo.CDRRT)
                {
                    var tripInfo = new TReportInfo((BaseClass)this.GetNet(), GrapHelpUnitUnit.REGKEY_REPORT70)
                    {
                        FReportNodeId = SelectedNodeID,
                        FReportApproachId = mSelectedApproachId
                    };
                    // Trip information is reported from the signal's side of the link. When the
                    // selected node is not a CoreSignal, the report moves to the adjacent node and
                    // to the reverse approach that leads back.
                    if (!(((CoreNetwork)this.GetNet()).NetNode(SelectedNodeID) is CoreSignal))
                    {
                        tripInfo.FReportNodeId = ((CoreNetwork)this.GetNet()).NetNode(SelectedNodeID)
                                                     .GetAdjacentNodeId(mSelectedApproachId);
                        tripInfo.FReportApproachId = ((CoreNetwork)this.GetNet()).NetNode(SelectedNodeID)
                                                         .GetReverseApproachId(mSelectedApproachId);
                    }
                    // rptColor is only the fallback. The value stored in the registry replaces it
                    // below when one exists.
                    tripInfo.Display = eReportDisplay.rptColor;
                    fVolUnitMetric = (int)tripInfo.Display;
                    // CreateSubKey opens the key, or creates it when it is missing. If either
                    // level returns null, the ?. chain gives null, and Convert.ToInt32(null)
                    // produces 0 rather than the default.
                    using (var regKey = Registry.CurrentUser.CreateSubKey(GrapHelpUnitUnit.SIM_SYNCHRO_INI_FOLDER)
                                                ?.CreateSubKey(GrapHelpUnitUnit.REGKEY_REPORT70))
                    {
                        fVolUnitMetric = Convert.ToInt32(regKey?.GetValue(GrapHelpUnitUnit.REGKEY_REPORT70_DISPLAY, fVolUnitMetric));
                    }
                    tripInfo.Display = (eReportDisplay)fVolUnitMetric;
                    // newInfo refers to the same instance as tripInfo, since tripInfo can later be
                    // set to null. Setting the type set here therefore sets the report's type set.
                    var newInfo = tripInfo;
                    newInfo.FReportTypeSet = new SetOf<TReportType> { TReportType.RT_IntersectionTripInformationRounded };
                    // CDRRT replaces the single rounded trip table with that table plus the
                    // travel-time trip report.
                    if (((CoreNetwork)this.GetNet()).mMapLinkInfoType == eGridInfo.CDRRT)
                    {
                        tripInfo.FReportTypeSet = new SetOf<TReportType> { TReportType.RT_IntersectionTripInformationRounded, TReportType.RT_TravelTimeTrip };
                    }

                    var frmrpt = new SynReportPreview();
                    frmrpt.ShowReportPreview(tripInfo, this.GetNet());
                    tripInfo = null;
                } else if (Sender == SynMainFrmModel.frmSynchroMain.dxbLinkName)
                {
                    SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.cwLane, SelectedNodeID, mSelectedApproachId, true, TFormView.fvUseCurrent);
                } else
                {
                    // Any other sender opens the form that matches what was last selected on the
                    // map.
                    switch (mapSel)
                    {
                        case eMapSel.msDetector:
                            // Column index worked from rowSel: rowSel 1 gives 12 + 5 = 17 and
                            // rowSel 2 gives 22. Zero or negative rows take the other formula, so
                            // rowSel 0 gives 10.
                            if (rowSel > 0)
                            {
                                SynMainFrmModel.frmSynchroMain.DoSetCurrentCell(mSelectedApproachId, (byte)fSel, 12 + (rowSel * 5), false);
                            } else
                            {
                                SynMainFrmModel.frmSynchroMain.DoSetCurrentCell(mSelectedApproachId, (byte)fSel, 10 + (rowSel * 5), false);
                            }
                            SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.cwDetector, SelectedNodeID, mSelectedApproachId, true, TFormView.fvUseCurrent);
                            break;
                        case eMapSel.msSignal:
                            SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.cwTiming, SelectedNodeID, mSelectedApproachId, true, TFormView.fvUseCurrent);
                            break;
                        case eMapSel.msDiagram:
                            this.DiagramSelect();
                            break;
                        // A link or node selection opens whatever form type the user has chosen on
                        // the main window.
                        default:
                            SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetUserFormType(), SelectedNodeID, mSelectedApproachId, true, TFormView.fvUseCurrent);
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Fills the world extents for the panel from the network's freshly computed bounds.
        /// </summary>
        public void MapPanel1FindExts(object Sender, ref RectInfo r, ref int unView)
        {
            ((CoreNetwork)this.GetNet()).FindExts();
            // Y grows upward in world coordinates, so the top edge takes the maximum Y and the
            // bottom edge takes the minimum Y.
            r.L = ((CoreNetwork)this.GetNet()).mNetMinX;
            r.r = ((CoreNetwork)this.GetNet()).mNetMaxX;
            r.t = ((CoreNetwork)this.GetNet()).mNetMaxY;
            r.b = ((CoreNetwork)this.GetNet()).mNetMinY;
            // unView is 2 * 10000 = 20000 for metric networks and 8000 otherwise.
            if (((CoreNetwork)this.GetNet()).mIsMetric)
            {
                unView = 2 * 10000;
            } else
            {
                unView = 8000;
            }
        }

        /// <summary>
        /// Updates the status bar while a link is being drawn. All other line states are ignored.
        /// </summary>
        public void MapPanel1LineStatus(object Sender, WorldInfo wi, eLineStat ls, LineInfo li)
        {
            var s = string.Empty;
            int len;
            int angle;

            if (ls != eLineStat.lsAddLink2)
            {
                return;
            }
            // CalcLineInfo fills in li.length from the endpoints before the length is read.
            linecalc6Unit.CalcLineInfo(ref li);
            // For metric networks the stored length is divided by 10 with integer division, so
            // 1234 shows as 123.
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

        /// <summary>
        /// Dispatches a map click. In lsReady or lsHotSpot it selects an item and may open a
        /// context popup. In the editing states a left click advances or commits the current
        /// two-click operation. Every exception is caught, logged and reported, so none reaches the
        /// panel.
        /// </summary>
        public void MapPanel1MouseDown(object Sender, eLineStat LineStat, MouseButton Button,
                                 PointInfo pt, Point devPt)
        {
            int signallane = 0;
            int rowsel = 0;
            var dir = DirectionEnum.LN_U_TURN;
            var pSel = new PointInfo();
            var inters = 0;
            var bFound = false;
            // Used only by the lsTrans1 branch, which shows the transform dialog.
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
            // Filled by GetCurvePoints for the selected link. Only entries 1 and 2, the two curve
            // handles, are tested here.
            PointInfo[] pExt = new PointInfo[4];
            try
            {
                if (LineStat == eLineStat.lsReady || LineStat == eLineStat.lsHotSpot)
                {
                    // In add-to-viewport mode any click starts a rubber band instead of selecting,
                    // and Ctrl chooses the second rubber-band kind.
                    if (this.bAddToViewport)
                    {
                        if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                        {
                            this.MapPanel1.SetLineStat(eLineStat.lsRubberBand2, pt);
                        } else
                        {
                            this.MapPanel1.SetLineStat(eLineStat.lsRubberBand, pt);
                        }
                    } else
                    {
                        bFound = false;

                        // With a link selected, a left click near one of its curve handles starts
                        // a curve drag instead of a selection.
                        if (mapSel == eMapSel.msLink && Button == MouseButton.Left)
                        {
                            GetCurvePoints(ref pExt, ref isEndPoint);
                            inters = ((CoreNetwork)this.GetNet()).mInrtersectionRadius;
                            // The hit test is a square box of half-width mInrtersectionRadius
                            // around each handle. With a radius of 50 and a handle at (100,100), a
                            // click at (130,80) has dx 30 and dy 20 and so hits.
                            if (Math.Abs(pt.x - pExt[1].x) < inters && Math.Abs(pt.y - pExt[1].y) < inters)
                            {
                                this.MapPanel1.SetLineStat(eLineStat.lsSetCurve1, pExt[1]);
                                bFound = true;
                            } else if (Math.Abs(pt.x - pExt[2].x) < inters && Math.Abs(pt.y - pExt[2].y) < inters)
                            {
                                this.MapPanel1.SetLineStat(eLineStat.lsSetCurve2, pExt[2]);
                                bFound = true;
                            }
                        }

                        if (bFound == false)
                        {
                            // The net manager's signal and detector hit tests take coordinates
                            // scaled by 10. The diagram, node and link tests below use pt
                            // unscaled.
                            pSel.x = pt.x * 10;
                            pSel.y = pt.y * 10;

                            var CurFormID = SynMainFrmModel.frmSynchroMain.DoGetCurFormType();
                            // Hit tests run in a fixed priority order: volume diagram, signal,
                            // detector, node, link, then empty space. Only the first match is
                            // handled.
                            if (_volDiagram.IsPointOnDiagram(this.GetNet(), pt, ref volDiag, ref dir))
                            {
                                SelectedNodeID = volDiag.GetApp().mAppDestinNodeId;
                                iApproachId = volDiag.GetApp().mApproachId;
                                mSelectedApproachId = iApproachId;
                                this.fSel = dir;
                                // While the node-edit, multi-select or frames form is current, the
                                // click keeps that form on the node and only records the approach.
                                // Otherwise the item's own handler or form is used.
                                if (!(CurFormID == eChildWindow.cwNodeEdit || CurFormID == eChildWindow.fChildMultiSel || CurFormID == eChildWindow.fChildFrames))
                                {
                                    this.DiagramSelect();
                                } else
                                {
                                    SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.cwNodeEdit, SelectedNodeID, 0, true, TFormView.fvUseCurrent);
                                    mSelectedApproachId = iApproachId;
                                }
                                // mapSel records the kind of item selected. It drives the
                                // right-click popup below and later LinkNameClick calls.
                                this.mapSel = eMapSel.msDiagram;
                                this.PaintHighlightsAndFinishDraw();
                            } else if (NetManagerHelper.gNetManager.PointOnSignal(pSel, ref iNodeSel, ref iApproachId))
                            {
                                SelectedNodeID = iNodeSel;
                                mSelectedApproachId = iApproachId;
                                if (!(CurFormID == eChildWindow.cwNodeEdit || CurFormID == eChildWindow.fChildMultiSel || CurFormID == eChildWindow.fChildFrames))
                                {
                                    SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.cwTiming, iNodeSel, iApproachId, true, TFormView.fvUseCurrent);
                                } else
                                {
                                    SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.cwNodeEdit, SelectedNodeID, 0, true, TFormView.fvUseCurrent);
                                    mSelectedApproachId = iApproachId;
                                }
                                this.mapSel = eMapSel.msSignal;
                                this.PaintHighlightsAndFinishDraw();
                            } else if (NetManagerHelper.gNetManager.PointOnDetector(pSel, ref iNodeSel, ref iApproachId, ref signallane, ref rowsel, ref dir))
                            {
                                SelectedNodeID = iNodeSel;
                                mSelectedApproachId = iApproachId;
                                // rowSel, fSel and lnSel are kept so that LinkNameClick can reopen
                                // the same detector cell later.
                                this.rowSel = rowsel;
                                this.fSel = dir;
                                this.lnSel = signallane;
                                if (!(CurFormID == eChildWindow.cwNodeEdit || CurFormID == eChildWindow.fChildMultiSel || CurFormID == eChildWindow.fChildFrames))
                                {
                                    if (this.rowSel > 0)
                                    {
                                        SynMainFrmModel.frmSynchroMain.DoSetCurrentCell(iApproachId, (byte)fSel, 12 + (this.rowSel * 5), false);
                                    } else
                                    {
                                        SynMainFrmModel.frmSynchroMain.DoSetCurrentCell(iApproachId, (byte)fSel, 10 + (this.rowSel * 5), false);
                                    }
                                    SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.cwDetector, iNodeSel, iApproachId, true, TFormView.fvUseCurrent);
                                } else
                                {
                                    SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.cwNodeEdit, SelectedNodeID, 0, true, TFormView.fvUseCurrent);
                                    mSelectedApproachId = iApproachId;
                                }
                                this.mapSel = eMapSel.msDetector;
                                this.PaintHighlightsAndFinishDraw();
                            } else
                            {
                                // Node and link hits use the plain world point.
                                iNodeSel = GetNet().NodeInPoint(pt);
                                if (iNodeSel > 0)
                                {
                                    // Ctrl+click toggles the node through the main form and skips
                                    // the other node handling.
                                    if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                                    {
                                        SynMainFrmModel.frmSynchroMain.DoToggleInt(iNodeSel);
                                    } else if (mapSel != eMapSel.msMulti || imultiSels.IntegerValueListIndex(iNodeSel) < 0)
                                    {
                                        // Multi-select and frames forms receive the node through
                                        // DoUpdateMapNodeApproach with approach 0 rather than
                                        // opening a form.
                                        if (CurFormID == eChildWindow.fChildMultiSel || CurFormID == eChildWindow.fChildFrames)
                                        {
                                            SynMainFrmModel.frmSynchroMain.DoUpdateMapNodeApproach(iNodeSel, 0);
                                        } else if (CurFormID == eChildWindow.cwNodeEdit)
                                        {
                                            mapSel = eMapSel.msNode;
                                            SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.cwNodeEdit, iNodeSel, 0, true, TFormView.fvUseCurrent);
                                        } else
                                        {
                                            SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.cwNodeEdit, iNodeSel, 0, true, TFormView.fvUseCurrent);
                                        }
                                    }
                                } else if (GetNet().IsPointOnLink(pt, ref inersect, ref iApproachId, ref pSel))
                                {
                                    // Keeps the current form type and points it at the clicked
                                    // link's intersection and approach.
                                    SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(CurFormID, inersect, iApproachId, true, TFormView.fvUseCurrent);
                                } else if (Button == MouseButton.Left)
                                {
                                    if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                                    {
                                        this.MapPanel1.SetLineStat(eLineStat.lsRubberBand2, pt);
                                    } else
                                    {
                                        this.MapPanel1.SetLineStat(eLineStat.lsRubberBand, pt);
                                    }

                                }
                            }
                        }
                    }
                    // The right-click popup runs after the selection above, so it reflects the
                    // item that was just clicked. The return at the end stops a right click from
                    // reaching the edit-state switch.
                    if (Button == MouseButton.Right)
                    {
                        cPt.X = devPt.X;
                        cPt.Y = devPt.Y;
                        // devPt is converted through the popup's DPI to screen coordinates so that
                        // the popup opens at the cursor.
                        pMouse = this.MapPanel1.DPIPointToScreen(cPt, VisualTreeHelper.GetDpi(this.NodePopup));
                        switch (mapSel)
                        {
                            case eMapSel.msNode:
                                // The node popup's lane, volume and timing entries appear only for
                                // intersections.
                                var ifInter = ((CoreNetwork)GetNet()).NetNode(SelectedNodeID).IsIntersection() ? Visibility.Visible : Visibility.Collapsed;
                                // Unsignalized intersections show Signing in place of the timing,
                                // phase and detector entries.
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
                            case eMapSel.msLink:
                            case eMapSel.msSignal:
                            case eMapSel.msDetector:
                            case eMapSel.msDiagram:
                                this.TimeSpace2.Visibility = Visibility.Visible;
                                this.RemoveCurvature1.Visibility = Visibility.Visible;
                                // The menu headers toggle with the approach's current state, so
                                // each item reverses what is there now.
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
                            // A multi-selection uses the node popup with all single-node entries
                            // hidden.
                            case eMapSel.msMulti:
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
                            case eMapSel.msNone:
                                // A right click on empty space switches to the hand tool, but only
                                // from lsReady and not from a hot spot.
                                if (LineStat == eLineStat.lsReady)
                                {
                                    HandToolClick(Sender);
                                }
                                break;
                        }
                        return;
                    }
                }
                // Editing states react only to the left button. lsReady and lsHotSpot have no case
                // below, so after selection nothing more happens for them.
                if (Button != MouseButton.Left)
                {
                    return;
                }


                switch (LineStat)
                {
                    case eLineStat.lsAddLink:
                    case eLineStat.lsAddLinkb:
                        // Every editing case except the curve cases first checks the licence. When
                        // the check fails, the state drops back to lsReady and the click is
                        // discarded.
                        if (CommonLicensingUnit.NotAllowedForLightMessage(true))
                        {
                            this.MapPanel1.SetLineStat(eLineStat.lsReady, pt);
                            return;
                        }
                        // AdjustPoint may change pt in place, so the adjusted point is the one
                        // stored.
                        this.AdjustPoint(ref pt);

                        // The first click stores the link's start and switches to lsAddLink2.
                        // MapPanel1LineStatus and MapPanel1XORHighLights then follow the cursor
                        // until the second click.
                        this.liAdd.x1 = pt.x;
                        this.liAdd.y1 = pt.y;
                        this.MapPanel1.SetLineStat(eLineStat.lsAddLink2, pt);
                        break;
                    case eLineStat.lsAddLink2:
                        if (CommonLicensingUnit.NotAllowedForLightMessage(true))
                        {
                            this.MapPanel1.SetLineStat(eLineStat.lsReady, pt);
                            return;
                        }
                        this.AdjustPoint(ref pt);

                        this.liAdd.x2 = pt.x;
                        this.liAdd.y2 = pt.y;
                        // The length is computed after both endpoints are set and before the size
                        // check.
                        linecalc6Unit.CalcLineInfo(ref this.liAdd);
                        this.MapPanel1.SetLineStat(eLineStat.lsReady, pt);
                        // Short links are dropped. With a radius of 50 the minimum is 50 * 3 / 2 =
                        // 75 in integer arithmetic. Ctrl is passed through to AddLine.
                        if (this.liAdd.length >= ((CoreNetwork)this.GetNet()).mInrtersectionRadius * 3 / 2)
                        {
                            this.GetNet().AddLine(this.liAdd, Keyboard.Modifiers.HasFlag(ModifierKeys.Control));
                        }
                        break;
                    case eLineStat.lsMove1b:
                    case eLineStat.lsMove1:
                        if (CommonLicensingUnit.NotAllowedForLightMessage(true))
                        {
                            this.MapPanel1.SetLineStat(eLineStat.lsReady, pt);
                            return;
                        }
                        // The first move click must land on a node. On a miss the state stays
                        // lsMove1 and a beep plays.
                        iNodeSel = GetNet().NodeInPoint(pt);
                        if (iNodeSel > 0)
                        {
                            this.mMoveNodeId = iNodeSel;
                            // The drag is anchored at the node's stored centre point, not at the
                            // click point.
                            this.MapPanel1.SetLineStat(eLineStat.lsMove2, ((CoreNetwork)GetNet()).NetNode(iNodeSel)
                                                                                .mCNodePoint);
                        } else
                        {
                            SystemSounds.Beep.Play();
                        }
                        break;
                    case eLineStat.lsMove2:
                        if (CommonLicensingUnit.NotAllowedForLightMessage(true))
                        {
                            this.MapPanel1.SetLineStat(eLineStat.lsReady, pt);
                            return;
                        }
                        this.MapPanel1.SetLineStat(eLineStat.lsReady, pt);
                        // The property form is pointed at node 0 before MoveNetworkNode runs.
                        SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.cwNodeEdit, 0, 0, true, TFormView.fvUseCurrent);
                        // mMoveNodeId holds the node recorded by the earlier lsMove1 click.
                        this.GetNet().MoveNetworkNode(this.mMoveNodeId, pt);
                        break;
                    case eLineStat.lsMoveStreetName:
                        if (CommonLicensingUnit.NotAllowedForLightMessage(true))
                        {
                            this.MapPanel1.SetLineStat(eLineStat.lsReady, pt);
                            return;
                        }
                        this.MapPanel1.SetLineStat(eLineStat.lsReady, pt);
                        // Clearing the drag flag ends street-name drag mode. mNewNameRelStation,
                        // set while dragging, is committed inside a BeginTrans/EndTrans pair.
                        this.mInDragStreetNameMode = false;
                        ((CoreNetwork)this.GetNet()).BeginTrans(true);

                        NetManagerHelper.gNetManager.SetLinkNameRelStation(SelectedNodeID, mSelectedApproachId, this.mNewNameRelStation);
                        ((CoreNetwork)this.GetNet()).EndTrans(new SetOf<EFlagsEnum>());
                        break;
                    case eLineStat.lsMoveVolDiagram:
                        if (CommonLicensingUnit.NotAllowedForLightMessage(true))
                        {
                            this.MapPanel1.SetLineStat(eLineStat.lsReady, pt);
                            return;
                        }
                        this.MapPanel1.SetLineStat(eLineStat.lsReady, pt);
                        // Same commit pattern as the street-name drag, applied to the volume
                        // diagram's relative station.
                        this.mInDragVolDiagramMode = false;
                        ((CoreNetwork)this.GetNet()).BeginTrans(true);

                        NetManagerHelper.gNetManager.SetVolDiagramRelStation(SelectedNodeID,
                                                                             this.mSelectedApproachId, this.mNewVolDiagramRelStation);

                        ((CoreNetwork)GetNet()).EndTrans(new SetOf<EFlagsEnum>());
                        break;
                    case eLineStat.lsAddInt:
                        if (CommonLicensingUnit.NotAllowedForLightMessage(true))
                        {
                            this.MapPanel1.SetLineStat(eLineStat.lsReady, pt);
                            return;
                        }
                        this.AdjustPoint(ref pt);

                        // An intersection is created only where no node already exists, so a
                        // repeated click at the same point changes nothing.
                        if (GetNet().NodeInPoint(pt) == 0)
                        {
                            GetNet().CreateNodeInPoint(pt, false);
                        }

                        this.MapPanel1.SetLineStat(eLineStat.lsReady, pt);
                        break;
                    case eLineStat.lsTrans1:
                        if (CommonLicensingUnit.NotAllowedForLightMessage(true))
                        {
                            this.MapPanel1.SetLineStat(eLineStat.lsReady, pt);
                            return;
                        }
                        this.AdjustPoint(ref pt);
                        // The transform dialog receives pt by reference, and its final value is
                        // passed to SetLineStat.
                        vFormView.Show(this.GetNet(), this, ref pt);
                        this.MapPanel1.SetLineStat(eLineStat.lsReady, pt);
                        break;
                    // Curve drags skip the licence check. The state returns to lsReady before the
                    // curve is applied.
                    case eLineStat.lsSetCurve1:
                    case eLineStat.lsSetCurve2:
                        this.MapPanel1.SetLineStat(eLineStat.lsReady, pt);
                        iNodeSel = this.SelectedNodeID;
                        iApproachId = this.mSelectedApproachId;
                        // The adjacent node id is captured before the edit. The approach id is
                        // then looked up again from that node rather than reused.
                        inters = ((CoreNetwork)GetNet()).NetNode(SelectedNodeID).GetAdjacentNodeId(iApproachId);
                        // Pending frame data is saved before the approach geometry changes.
                        SynMainFrmModel.frmSynchroMain.DoFrameSaveData();
                        ((CoreNetwork)GetNet()).NetNode(SelectedNodeID).GetApproach(mSelectedApproachId).SetCurvePoint(pt, LineStat == eLineStat.lsSetCurve2);
                        iApproachId = ((CoreNetwork)GetNet()).NetNode(iNodeSel).FindApproachIdFromNode(inters);
                        SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetCurFormType(), iNodeSel, iApproachId, true, TFormView.fvUseCurrent);
                        break;
                }

            } catch (Exception ex)
            {
                // A failure is logged as fatal and dumped, and the support message is shown. The
                // exception is not rethrown.
                var frmLogger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType);
                frmLogger.Fatal("Map MouseDown Unhandled Exception");
                ((App)Application.Current).Application_DumpException(ex);

                MessageBox.Show(CommonConstants.SynchroSupportMessage);
            }
        }

        /// <summary>
        /// Redraws the temporary overlays during a two-click operation. Highlights are repainted
        /// first, then the in-progress shape for the current state is drawn using liAdding.
        /// </summary>
        public void MapPanel1XORHighLights(object Sender, WorldInfo wi, eLineStat ls,
                                 LineInfo liAdding)
        {
            try
            {
                // The highlight repaint skips the map panel update, so the overlay drawn next
                // appears together with it.
                PaintHighlightsWithoutMapPanelUpdate(wi);
                // States without a case get only the highlight repaint.
                switch (ls)
                {
                    case eLineStat.lsAddLink2:
                        this.DrawLineXOR2(wi, liAdding, false);
                        break;
                    case eLineStat.lsMove2:
                        this.DrawMoveLinesXOR2(wi, liAdding);
                        break;

                    case eLineStat.lsSetCurve1:
                    case eLineStat.lsSetCurve2:
                        // The bool selects the second curve handle, which matches how the click
                        // handler sets the curve point.
                        this.XORLineCurve(wi, liAdding, ls == eLineStat.lsSetCurve2);
                        break;
                    case eLineStat.lsMoveStreetName:
                        this.DrawMoveStreetNameXOR(wi, liAdding);
                        break;
                    case eLineStat.lsMoveVolDiagram:
                        this.DrawMoveVolDiagramXOR(wi, liAdding);
                        break;
                }
            } catch (Exception ex)
            {
                // Same handling as in the mouse handler: log, dump, show the support message, and
                // do not rethrow.
                var frmLogger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType);
                frmLogger.Fatal("Map XORHighLights Unhandled Exception");
                ((App)Application.Current).Application_DumpException(ex);

                MessageBox.Show(CommonConstants.SynchroSupportMessage);
            }
        }
    }
}
