/*
 * Handlers for the network map view that turn map gestures and toolbar clicks into actions on the
 * main Synchro form and the current network. Mouse double-clicks, rubber-band lines, wheel turns
 * and hot-spot checks come in from MapPanel1; they are resolved against the current selection
 * (mapSel, FSelectedNodeId, mSelectedApproachId, fSel) and then either open and position a
 * property form or switch a toolbar tool. Zoom handlers pass scale changes to the panel, which
 * reports back through MapPanel1ZoomMap to store the scale and screen point on the network. The
 * highlight methods draw selection overlays straight onto the panel's Direct2D canvas, each inside
 * a BeginDrawEffects/FinishDrawEffects pair.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using log4net;
using SharpDX.Direct2D1;
using SynchroStudio.Common.Constants;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudio.Synchro.Models;
using SynchroStudio.Synchro.Structs;
using SynchroStudio.Synchro.Views;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioCore.Synchro.Models;
using Color = System.Windows.Media.Color;

using viewBase;
using SynchroStudio.Presentation.PresentationUtilities;
namespace SynchroStudio.Synchro.Views
{
  /// <summary>
  /// Interaction logic for SynMapFrm.xaml
  /// </summary>
  public partial class SynMapFrm : SynParentChildForm, IViewFieldCallback
  {
    public void MapPanel1Rubber(object Sender, LineInfo liAdding)
    {
      
      // The panel goes back to the ready state before the finished line is acted on, so the
      // rubber-band mode ends whichever branch runs.
      MapPanel1.SetLineStat(eLineStat.lsReady, SynMapFrmModel.ptZero);
      // bAddToViewport works as a one-shot flag: sbViewportClick arms it, and it is cleared here
      // so that only the next finished line goes to a viewport and later lines select
      // intersections again.
      if (bAddToViewport)
      {
        this.bAddToViewport = false;
        SynMainFrmModel.frmSynchroMain.DoAddToViewport(liAdding);
      }
      else
      {
        // Any line not sent to a viewport selects intersections; the second argument carries
        // whether Ctrl was held when the line was finished.
        SynMainFrmModel.frmSynchroMain.DoSelectInts(liAdding,
            Keyboard.Modifiers.HasFlag(ModifierKeys.Control));
            }
        }

    public void Image1DblClick(object Sender)
    {
      try
      {
        // The selection type picks the property dialog first; node and multi selections open
        // intersection properties, and the link-like kinds open link properties. Selection kinds
        // not listed open nothing here but still get the diagram hit test below.
        switch (mapSel)
        {
          case eMapSel.msNode:
          case eMapSel.msMulti:
            IntPropsClick(Sender, null);
            break;
          case eMapSel.msLink:
          case eMapSel.msDiagram:
          case eMapSel.msSignal:
          case eMapSel.msDetector:
            LinkNameClick(Sender, null);
            break;
        }
                // A second check runs whatever the selection: the click position is mapped onto
                // any volume diagram drawn on the map.
                System.Windows.Point mousePosWithinMapPanel = Mouse.GetPosition(this.MapPanel1);
                PointInfo ptClickOnMapPanel = new PointInfo
                {
                    x = (int)mousePosWithinMapPanel.X,
                    y = (int)mousePosWithinMapPanel.Y,
                    z = 0
                };
                // DPToLogPt turns panel pixels into logical map units in place; the result is then
                // scaled to data units, e.g. a logical x of 12 becomes 120.
                MapPanel1.DPToLogPt(ref ptClickOnMapPanel);
                //convert from px to 10ths of feet (data units)
                ptClickOnMapPanel.x = ptClickOnMapPanel.x * 10;
                ptClickOnMapPanel.y = ptClickOnMapPanel.y * 10;
                LinkDiagramHitTestInfo hit ;
                // hit is only read when the test returns true, so it holds the node, approach and
                // item type of the diagram that was hit.
                if(this._volDiagram.IsPointOnLinkDiagram(ptClickOnMapPanel, out hit))
                {
                    // The approach is fetched before the item type is checked because its main
                    // direction names the column of the cell to select.
                    CoreApproach app = ((CoreNetwork)this.GetNet()).nodes[hit.NodeId].GetApproach(hit.ApproachId);
                    //maps the diagram item type to the row in the volume form
                    int? lnSel = null;
                    switch (hit.DiagramItemType)
                    {
                        case eGridInfo.DGR_Volume:
                            lnSel = 5;
                            break;
                        case eGridInfo.DGR_GRating:
                            lnSel = 4;
                            break;
                        case eGridInfo.DGR_LtOvly:
                            lnSel = 7;
                            break;
                    }
                    // Diagram items other than the three listed leave lnSel null, so clicking them
                    // opens no form.
                    if (lnSel != null)
                    {
                        // The volume form is opened before the current cell is set, and only then
                        // is its grid told to move to that cell; the cast assumes the child form
                        // in the volume slot is a PropertyForm.
                        SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.cwVolume, hit.NodeId, hit.ApproachId);
                        SynMainFrmModel.frmSynchroMain.DoSetCurrentCell(hit.ApproachId, (byte)app.FindMainDirection(), (int)lnSel, false);
                        ((PropertyForm)SynMainFrmModel.frmSynchroMain.FChildForms[(int)eChildWindow.cwVolume]).SetActiveCellToCurrent(false);
                    }
                }
                
            }
            catch (Exception ex)
      {
        //log the exception
        ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        // Any exception from the dialogs or the hit test ends here: it is logged, dumped to the
        // application error log and reported to the user, and it is not rethrown, so the map stays
        // usable.
        log.Fatal("Map DoubleClick Unhandled Exception");
        //dump the exception to standard Synchro error trapping log
        ((App)Application.Current).Application_DumpException(ex);
        MessageBox.Show(CommonConstants.SynchroSupportMessage);
      }
    }

    public void MapPanel1SetStatus(object Sender, eLineStat ls, string stat, Color clr, bool bDoStat)
    {
      // The status text is optional, but the toolbar toggles below are synced on every call so the
      // checked tool always follows the panel's line state.
      if (bDoStat)
        SynMainFrmModel.frmSynchroMain.SetStatus(stat, clr.ColorToInt());
      switch (ls)
      {
        case eLineStat.lsAddLink:
        case eLineStat.lsAddLink2:
        case eLineStat.lsAddLinkb:
          SynMainFrmModel.frmSynchroMain.dxbAddLink.IsChecked = true;
          break;
        case eLineStat.lsMove1:
        case eLineStat.lsMove1b:
        case eLineStat.lsMove2:
          SynMainFrmModel.frmSynchroMain.dxbMoveNode.IsChecked = true;
          break;
        case eLineStat.lsTrans1:
          SynMainFrmModel.frmSynchroMain.dxbTransformMap.IsChecked = true;
          break;
        case eLineStat.lsZoomBox1:
        case eLineStat.lsZoomBox2:
          SynMainFrmModel.frmSynchroMain.dxButtonZoomWin.IsChecked = true;
          break;
        case eLineStat.lsPanDrag:
        case eLineStat.lsPan:
          SynMainFrmModel.frmSynchroMain.dxbHand.IsChecked = true;
          break;
        default:
          // Any state not tied to a tool clears all tool toggles, leaving the map with no active
          // tool shown.
          SynMainFrmModel.frmSynchroMain.dxbHand.IsChecked = false;
          SynMainFrmModel.frmSynchroMain.dxbAddLink.IsChecked = false;
          SynMainFrmModel.frmSynchroMain.dxbMoveNode.IsChecked = false;
          SynMainFrmModel.frmSynchroMain.dxbTransformMap.IsChecked = false;
          SynMainFrmModel.frmSynchroMain.dxButtonZoomWin.IsChecked = false;
          // The two device-box states keep the viewport toggles checked, since those states are
          // part of placing a viewport; every other default state clears them.
          if (ls != eLineStat.lsDevBox1 && ls != eLineStat.lsDevBox2)
          {
            SynMainFrmModel.frmSynchroMain.dxbViewPort.IsChecked = false;
            SynMainFrmModel.frmSynchroMain.dxbViewPortSplit.IsChecked = false;
          }
          // Leaving a tool state also ends any street-name or volume-diagram drag that was in
          // progress.
          this.mInDragStreetNameMode = false;
          this.mInDragVolDiagramMode = false;
          break;
      }
    }

    public void ZoomWinClick(object Sender)
    {
      // Starts the first step of the zoom-window drag; the panel reports the state change back
      // through MapPanel1SetStatus, which checks the zoom-window button.
      MapPanel1.SetLineStat(eLineStat.lsZoomBox1, SynViewportFrmUnit.zeroPt);
    }

    public void MapPanel1ShowCoords(object Sender, PointInfo pt)
    {
      SynMainFrmModel.frmSynchroMain.DoShowCoords(pt);
    }

    public void MapPanel1ZoomMap(object Sender, PointInfo pt, int scle)
    {
      ((CoreNetwork)GetNet()).mFeetPer4Points = (short)Math.Round(Convert.ToDouble(scle), MidpointRounding.ToEven);
      // The 3D point from the panel is reduced to the stored 2D screen point of the network.
      linecalc6Unit.pt3To2(ref ((CoreNetwork)GetNet()).mNetworkScreenPoint, pt);
      // The map is only repainted when GetTimesIn returns 0; otherwise the stored scale and point
      // are left for a later paint.
      if (GetNet().GetTimesIn() == 0)
        PaintMap();
    }

    public void HandToolClick(object Sender)
    {
      // Clicking the hand tool toggles pan mode: from pan it returns to ready, from any other
      // state it enters pan.
      if (MapPanel1.LineStat == eLineStat.lsPan)
        MapPanel1.SetLineStat(eLineStat.lsReady, SynViewportFrmUnit.zeroPt);
      else
        MapPanel1.SetLineStat(eLineStat.lsPan, SynViewportFrmUnit.zeroPt);
    }

    public void ZoomAllClick(object Sender)
    {
      MapPanel1.ZoomAll();
    }

    public void ZoomInBtnClick(object Sender)
    {
      MapPanel1.DoZoomIn();
    }

    public void ZoomOutBtnClick(object Sender)
    {
      MapPanel1.DoZoomOut();
    }

    public void ZoomScaleClick(object Sender)
    {
      
      var parentForm = this.GetParentForm();
      // The stored scale is shown multiplied by 25 and divided by 25 on the way back; for example
      // a stored value of 8 is shown as 200, and an entry of 210 gives 210 / 25 = 8 by integer
      // division.
      if (((CoreNetwork)GetNet()).mIsMetric)
      {
        string s = string.Empty;
        int for_feet_per_point = ((CoreNetwork)GetNet()).mFeetPer4Points * 25;
        // Metric scales are formatted with one decimal place and imperial ones with none; the
        // second argument of GetLong differs in the same way.
        s = GrapHelpUnitUnit.formatDecL(for_feet_per_point, 1);
        // Cancelling the prompt leaves the scale unchanged; only a confirmed entry is parsed and
        // passed to the panel.
        if (parentForm.InputQuery(SynNetworkSModel.AppTitle(), "Scale Map.  Enter Number of Meters per Inch", ref s, false))
        {
          bool bOk;
          // 150 and 36000 are passed to the parser along with the text; bOk is not read
          // afterwards, so the returned value is used either way.
          for_feet_per_point = GrapHelpUnitUnit.GetLong(s, 1, 150, 36000, out bOk);
          MapPanel1.DoZoomScale(for_feet_per_point / 25);
        }
      }
      else
      {
        string s = String.Empty;
        int for_feet_per_point = ((CoreNetwork)GetNet()).mFeetPer4Points * 25;
        s = GrapHelpUnitUnit.formatDecL(for_feet_per_point, 0);
        if (parentForm.InputQuery(SynNetworkSModel.AppTitle(), "Scale Map.  Enter Number of Feet per Inch", ref s, false))
        {
          bool bOk;
          for_feet_per_point = GrapHelpUnitUnit.GetLong(s, 0, 50, 12000, out bOk);
          MapPanel1.DoZoomScale(for_feet_per_point / 25);
        }
      }
    }

    public void MapPanel1CheckHotSpot(object Sender, PointInfo pt, ref eLineStat ls, bool bOff, ref string stat)
    {
      int l = 0;
      bool bCurved = false;
      PointInfo[] pts = new PointInfo[4];
      // Hot spots exist only for a selected link whose approach is curved; in every other case ls
      // and stat are left as the caller passed them.
      if (mapSel == eMapSel.msLink)
      {
        // pts and bCurved start empty and false, so if the node, approach or source node cannot be
        // found, bCurved stays false and no hot spot is reported.
        GetCurvePoints(ref pts, ref bCurved);
        if (bCurved)
        {
          // The intersection radius is used as the half-width of a square around each Bezier
          // control point, and the test is strict, so a point exactly on the edge does not count.
          l = ((CoreNetwork)GetNet()).mInrtersectionRadius;
          // The second control point is tested first; when both squares overlap the point, the
          // result is the same message and state either way.
          if (Math.Abs(pt.x - pts[2].x) < l && Math.Abs(pt.y - pts[2].y) < l)
          {
            stat = "Click here to change line curvature.";
            ls = eLineStat.lsHotSpot;
          }
          else if (Math.Abs(pt.x - pts[1].x) < l && Math.Abs(pt.y - pts[1].y) < l)
          {
            stat = "Click here to change line curvature.";
            ls = eLineStat.lsHotSpot;
          }
        }
      }
    }

    public void DiagramSelect()
    {
      // The selected node and approach must both exist; if either lookup gives null, nothing
      // opens.
      CoreNode fromNode = GetNet().NetNode(SelectedNodeID);
      if (fromNode == null)
        return;
      CoreApproach toApproach = fromNode.GetApproach(mSelectedApproachId);
      if (toApproach == null)
        return;
      eChildWindow propertyType = eChildWindow.cwNone;
      bool showRowZero = false;
      int currentAppId = mSelectedApproachId;
      // Defaults are the selected approach, the selected direction and row 0; the cases below
      // change the row and sometimes the direction.
      int currentDirection = (int)fSel;
      int currentRow = 0;
      // The network's current map diagram type, together with the kind of node selected, decides
      // which property form opens and which row becomes current.
      eTextType diagramType = ((CoreNetwork)GetNet()).mMapDiagramType;
      switch (diagramType)
      {
        case eTextType.ALPHA_INT_MAINDIR_SIG:
          if (fromNode is CoreIntersection)
          {
            currentRow = 1;
            propertyType = eChildWindow.eNodeForm;
          }
          break;
        case eTextType.eSignalTitle:
          if (fromNode is CoreIntersection)
          {
            currentRow = 2;
            propertyType = eChildWindow.eNodeForm;
          }
          break;
        case eTextType.ttVolumes:
          if (fromNode is CoreIntersection)
          {
            currentRow = 9;
            propertyType = eChildWindow.eNodeForm;
          }
          break;
        case eTextType.eIntPropsTitle:
          if (fromNode is CoreIntersection)
            propertyType = eChildWindow.cwVolume;
          break;
        case eTextType.eMainMvmtTitle:
          if (fromNode is CoreIntersection)
          {
            int count = -1;
            int offset = -1;
            // Only directions up to LN_NA are handled; for a later direction nothing opens for
            // this diagram type.
            if (fSel <= DirectionEnum.LN_NA)
            {
              // count starts at -1, so it ends up as the number of lane groups present from
              // LN_U_TURN through the selected direction, minus one; for example two present lane
              // groups give count 1 and row 5.
              for (DirectionEnum d = DirectionEnum.LN_U_TURN; d <= fSel; ++d)
              {
                if (toApproach.lngrps[(int)d] != null)
                  ++count;
              }
              switch (count)
              {
                case 0: offset = 4; break;
                case 1: offset = 5; break;
                case 2: offset = 7; break;
              }
              // When no lane group is present up to the selected direction, count stays -1 and no
              // form opens.
              if (count != -1)
              {
                
                // The column moves from the selected direction to the approach's main direction.
                currentDirection = (int)toApproach.FindMainDirection();
                currentRow = offset;
                propertyType = eChildWindow.cwVolume;
              }
            }
          }
          break;
        case eTextType.ttLanes:
        case eTextType.eIntLaneTitle2:
        case eTextType.eIntLaneTitleME:
          if (fromNode is CoreIntersection)
          {
            showRowZero = true;
            propertyType = eChildWindow.eLaneGroupForm;
          }
          break;
        case eTextType.eIntTitle:
        case eTextType.eIntVol:
          if (fromNode is CoreIntersection)
          {
            if (fromNode is CoreUnsig)
            {
              
              propertyType = eChildWindow.eUnsigForm;
              // For an unsignalized node, a pretimed controller opens the form without choosing a
              // row; otherwise the title and volume types get different rows.
              if (fromNode.GetControlType() == ControlTypeEnum.PRETIMED_CONTROLLER_TYPE)
                showRowZero = true;
              else
                currentRow = diagramType == eTextType.eIntTitle ? 9 : 10;
            }
            else
            {
              currentRow = diagramType == eTextType.eIntTitle ? 23 : 26;
              propertyType = eChildWindow.eLaneGroupForm;
            }
          }
          break;
        case eTextType.eDcgTitle:
          if (fromNode is CoreIntersection)
          {
            if (fromNode is CoreUnsig)
            {
              currentRow = 3;
              propertyType = eChildWindow.eUnsigForm;
            }
            else
            {
              currentRow = 4;
              propertyType = eChildWindow.eLaneGroupForm;
            }
          }
          break;
        case eTextType.e7thDirTitle:
          if (fromNode is CoreIntersection)
          {
            if (fromNode is CoreUnsig)
            {
              showRowZero = true;
              propertyType = eChildWindow.eUnsigForm;
            }
            else
            {
              currentRow = 27;
              propertyType = eChildWindow.eLaneGroupForm;
            }
          }
          break;
        case eTextType.TWO_LAN_TWSC_INT_TITLE:
        case eTextType.eIntTitle2:
        case eTextType.eIntTitle3:
          if (fromNode is CoreIntersection)
          {
            CoreUnsig unsigned = fromNode as CoreUnsig;
            // The same three diagram types lead to different forms and rows for unsignalized and
            // signalized intersections.
            if (unsigned != null)
            {
              if (fromNode.GetControlType() == ControlTypeEnum.PRETIMED_CONTROLLER_TYPE)
              {
                switch (diagramType)
                {
                  case eTextType.eIntTitle3:
                    currentRow = 23;
                    break;
                  case eTextType.TWO_LAN_TWSC_INT_TITLE:
                    currentRow = 24;
                    break;
                  case eTextType.eIntTitle2:
                    currentRow = 25;
                    break;
                }
                propertyType = eChildWindow.eUnsigSignalForm;
              }
              else
              {
                // For non-pretimed unsignalized nodes the form depends on the unsignalized type; a
                // type after u2WayEW other than R587_2LN_TWSC leaves propertyType as cwNone, so
                // nothing opens.
                showRowZero = true;
                eUnsigType ut = unsigned.UNS_IntType;
                
                if (ut <= eUnsigType.u2WayEW)
                  propertyType = eChildWindow.eUncontrolTwoLaneTWSCForm;
                else if (ut == eUnsigType.R587_2LN_TWSC)
                  propertyType = eChildWindow.eUncontrolTwoLaneTWSC587Form;
              }
            }
            else
            {
              //not an unsignal intersection, so it is a signalized intersection...
                
              switch (diagramType)
              {
                case eTextType.eIntTitle3:
                  currentRow = 44;
                  break;
                case eTextType.TWO_LAN_TWSC_INT_TITLE:
                  currentRow = 45;
                  break;
                case eTextType.eIntTitle2:
                  currentRow = 46;
                  break;
              }
              propertyType = eChildWindow.eIntersectionForm;
            }
          }
          break;
        case eTextType.eSignalIndex:
          // The signal and timing diagram types only apply when the selected node is a CoreSignal;
          // for other nodes they fall through to the cwNone check.
          if (fromNode is CoreSignal)
          {
            currentRow = 26;
            propertyType = eChildWindow.eSignalForm;
          }
          break;
        case eTextType.eSignalCycle:
          if (fromNode is CoreSignal)
          {
            currentRow = 27;
            propertyType = eChildWindow.eSignalForm;
          }
          break;
        case eTextType.eSignalOffset:
          if (fromNode is CoreSignal)
          {
            currentRow = 28;
            propertyType = eChildWindow.eSignalForm;
          }
          break;
        case eTextType.ttPhase:
          if (fromNode is CoreSignal)
          {
            currentRow = 26;
            propertyType = eChildWindow.cwTiming;
          }
          break;
        case eTextType.eLinkMove:
          if (fromNode is CoreSignal)
          {
            currentRow = 27;
            propertyType = eChildWindow.cwTiming;
          }
          break;
        case eTextType.ttSplit:
          if (fromNode is CoreSignal)
          {
            currentRow = 28;
            propertyType = eChildWindow.cwTiming;
          }
          break;
      }
      // cwNone here means the diagram type or node kind did not match any case, so no form is
      // opened.
      if (propertyType == eChildWindow.cwNone)
        return;
      SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(propertyType, SelectedNodeID, mSelectedApproachId);
      // When showRowZero is set the form opens without moving its current cell; otherwise the cell
      // is set and the grid is told to make it active, if the child form is a PropertyForm.
      if (!showRowZero)
      {
        SynMainFrmModel.frmSynchroMain.DoSetCurrentCell(currentAppId, (byte)currentDirection, currentRow, false);
        (SynMainFrmModel.frmSynchroMain.FChildForms[(int)propertyType] as PropertyForm)?.SetActiveCellToCurrent(true);
      }
    }

    public void FormMouseWheel(object Sender, MouseWheelEventArgs e)
    {
      // Each wheel notch zooms one step: a negative delta zooms out, and zero or positive zooms
      // in.
      if (e.Delta < 0)
        MapPanel1.DoZoomOut();
      else
        MapPanel1.DoZoomIn();
      // Marking the event handled stops the wheel from also reaching enclosing controls, for
      // example as a scroll.
      e.Handled = true;
    }

    public void sbViewportClick(object Sender)
    {
      // Only flips the flag; MapPanel1Rubber reads it on the next finished line and clears it.
      bAddToViewport = !bAddToViewport;
    }

    private void SetSelectedNodeID(int value)
    {
      FSelectedNodeId = value;
      // Registered field callbacks are told of the new node ID right after it is stored, so they
      // never see an old value.
      ExecuteCallbacksForField(SynConstants.fieldIDNodeID, value);
    }

    private void PaintHighlightsWithoutMapPanelUpdate(WorldInfo wi)
    {
      // Link, node and multi selections have their own painters; the other three kinds draw on the
      // panel's Direct2D canvas here and silently draw nothing when the node, link or diagram is
      // missing.
      switch (mapSel)
      {
        case eMapSel.msLink:
          ShowLCur(wi);
          break;
        case eMapSel.msNode:
          ShowICur(wi);
          break;
        case eMapSel.msMulti:
          ShowIMulti(wi);
          break;
        case eMapSel.msDiagram:
          TNode node1 = NetManagerHelper.gNetManager.mNodes[FSelectedNodeId];
          if (node1 != null)
          {
            TLink link = node1.GetLink(mSelectedApproachId);
            if (link?.VolDiagram != null)
            {
              // With a live background the panel image is hidden while the effect is drawn and
              // shown again afterwards.
              if (MapPanel1.LiveBackgroundEnabled)
                MapPanel1.mMapPanelImage.Opacity = 0;
              wi.mWorldOutputHandle.canvas = this.MapPanel1.direct2DCanvas;
              try
              {
                // FinishDrawEffects is in a finally block so the canvas effect pass is closed even
                // if the highlight drawing throws.
                wi.mWorldOutputHandle.canvas.BeginDrawEffects();
                link.VolDiagram.ShowHotSpot(fSel, wi);
              }
              finally
              {
                wi.mWorldOutputHandle.canvas.FinishDrawEffects();
              }
              if (MapPanel1.LiveBackgroundEnabled)
                MapPanel1.mMapPanelImage.Opacity = 1;
            }
          }
          break;
        case eMapSel.msSignal:
          // The signal highlight only applies when the selected node is a TSignalized; for any
          // other node type the cast gives null and nothing is drawn.
          TSignalized node2 = NetManagerHelper.gNetManager.mNodes[FSelectedNodeId] as TSignalized;
          if (node2 != null)
          {
            if (MapPanel1.LiveBackgroundEnabled)
              MapPanel1.mMapPanelImage.Opacity = 0;
            wi.mWorldOutputHandle.canvas = this.MapPanel1.direct2DCanvas;
            try
            {
              wi.mWorldOutputHandle.canvas.BeginDrawEffects();
              node2.HighlightLinkSignal(mSelectedApproachId, wi);
            }
            finally
            {
              wi.mWorldOutputHandle.canvas.FinishDrawEffects();
            }
            if (MapPanel1.LiveBackgroundEnabled)
              MapPanel1.mMapPanelImage.Opacity = 1;
          }
          break;
        case eMapSel.msDetector:
          TNode node3 = NetManagerHelper.gNetManager.mNodes[FSelectedNodeId];
          if (node3 != null)
          {
            TLink link = node3.GetLink(mSelectedApproachId);
            if (link != null)
            {
              if (MapPanel1.LiveBackgroundEnabled)
                MapPanel1.mMapPanelImage.Opacity = 0;
              wi.mWorldOutputHandle.canvas = this.MapPanel1.direct2DCanvas;
              try
              {
                wi.mWorldOutputHandle.canvas.BeginDrawEffects();
                // The detector highlight is chosen by the selected lane and row fields together
                // with the approach's link.
                link.HighlightDetector(lnSel, rowSel, wi);
              }
              finally
              {
                wi.mWorldOutputHandle.canvas.FinishDrawEffects();
              }
              if (MapPanel1.LiveBackgroundEnabled)
                MapPanel1.mMapPanelImage.Opacity = 1;
            }
          }
          break;
      }
    }

    private void PaintHighlights(WorldInfo wi)
    {
      // The panel's own highlights are drawn first, so the selection-specific highlights end up on
      // top of them.
      MapPanel1.PaintHighlights(wi);
      PaintHighlightsWithoutMapPanelUpdate(wi);
    }

    private SynNetwork GetNet()
    {
      // The network is read on each call from the current project rather than cached, so handlers
      // always act on the network that is current at that moment.
      return (SynNetwork)SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.CurrentNet;
    }

    /// <summary>
    /// Fills the four Bezier points of the selected approach: pts[0] is the selected node, pts[3]
    /// is the approach's source node, and pts[1] and pts[2] are the control points, set only when
    /// the approach is curved.
    /// </summary>
    private void GetCurvePoints(ref PointInfo[] pts, ref bool bCurved)
    {
      CoreNode node = this.GetNet().NetNode(SelectedNodeID);
      // Each lookup failure returns early, leaving pts and bCurved exactly as the caller passed
      // them.
      if (node == null)
        return;
      CoreApproach app = node.GetApproach(mSelectedApproachId);
      if (app == null)
        return;
      CoreNode srceNode = this.GetNet().NetNode(app.mAppSourceNodeId);
      if (srceNode == null)
        return;
      bCurved = app.mApproachIsCurved;
      pts[0] = node.mCNodePoint;
      pts[3] = srceNode.mCNodePoint;
      if (app.mApproachIsCurved)
      {
        pts[1] = app.mBezierPoint1;
        pts[2] = app.mBezierPoint2;
      }
    }

    public void PaintHighlightsAndFinishDraw()
    {
      WorldInfo wi = new WorldInfo();
      // The world-to-screen mapping must be filled before painting, because the highlight drawers
      // use it to place shapes; FinishDraw then completes the panel's draw.
      MapPanel1.SetWorldToScreenMapping(ref wi);
      this.PaintHighlights(wi);
      MapPanel1.FinishDraw();
    }

    private void XORLineCurve(WorldInfo wi, LineInfo liAdding, bool bPt2)
    {
      bool bCurved = false;
      PointInfo[] pts = new PointInfo[4];
      // The preview is 7/8 of the link width scaled to output units with integer maths; e.g.
      // widLink 16, multiplier 1 and divisor 2 give 16*7*1/(2*8) = 7.
      int wid = ((CoreNetwork)this.GetNet()).widLink * 7 * wi.mWorldToOutputMul / (wi.mWorldToOutputDiv * 8);
      wi.mWorldOutputHandle.penColor = CommonConstants.TEMP_BLUE_COLOR.ToWindowsMediaColor();
      wi.mWorldOutputHandle.penSize = wid;
      wi.mWorldOutputHandle.penStyle.StartCap = CapStyle.Round;
      wi.mWorldOutputHandle.penStyle.EndCap = CapStyle.Round;
      if (MapPanel1.LiveBackgroundEnabled)
        MapPanel1.mMapPanelImage.Opacity = 0;
      wi.mWorldOutputHandle.canvas = this.MapPanel1.direct2DCanvas;
      try
      {
        wi.mWorldOutputHandle.canvas.BeginDrawEffects();
        // Unlike the highlight painters, the live background is shown again right after the effect
        // pass starts rather than after it ends.
        if (MapPanel1.LiveBackgroundEnabled)
          MapPanel1.mMapPanelImage.Opacity = 1;
        // The existing curve of the selected approach is loaded, then the control point being
        // dragged is replaced by the current rubber-band end.
        this.GetCurvePoints(ref pts, ref bCurved);

        // bPt2 picks which control point follows the mouse: false moves pts[1], true moves pts[2].
        if (!bPt2)
          pts[1] = liAdding.p2;
        else
          pts[2] = liAdding.p2;
        SynchroStudio.Graphics.LineCalcGraphics.DrawWorldBez(wi, ref pts);
        // After the curve, the pen is switched to a thin dashed line for a guide from the curve
        // end to the dragged point.
        wi.mWorldOutputHandle.penColor = ColorConstants.EFFECT1_COLOR;
        wi.mWorldOutputHandle.penSize = 1f;
        wi.mWorldOutputHandle.penStyle.DashStyle = DashStyle.Dash;
        wi.mWorldOutputHandle.penStyle.StartCap = CapStyle.Round;
        wi.mWorldOutputHandle.penStyle.EndCap = CapStyle.Round;
        LineInfo li1 = new LineInfo();
        // The guide starts at the end nearest the control point being moved: the selected node for
        // the first point, the source node for the second.
        if (!bPt2)
        {
          li1.p1 = pts[0];
          li1.p2 = liAdding.p2;
          SynchroStudio.Graphics.LineCalcGraphics.DrawWorldLine(wi, li1);
        }
        else
        {
          li1.p1 = pts[3];
          li1.p2 = liAdding.p2;
          SynchroStudio.Graphics.LineCalcGraphics.DrawWorldLine(wi, li1);
        }
      }
      finally
      {
        // The effect pass is always closed, even if a draw call throws.
        wi.mWorldOutputHandle.canvas.FinishDrawEffects();
      }
    }
  }
}
