/*
 * Runs a report setup window in which a map of the chosen scenario's network shows which nodes are
 * in the report scope. The window works next to a node grid and scope and zone editors. Map panel
 * events and editor changes lead to PaintMap. PaintMap clears the Direct2D surface, paints the
 * network scene at ten times the world scale, and writes each node's id in red if included or
 * white if not. Clicking an intersection toggles its inclusion and switches the scope to Nodes.
 * Choosing a scenario makes its network active, and closing the window restores the network that
 * was active when it opened.
 */
using DevExpress.Xpf.Grid;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;
using SynchroStudio.Synchro.ViewModels.Reports;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.Reports.Enums;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace SynchroStudio.Synchro.Views.Reports
{
  public partial class SynReportSetupWindow
  {
    private ReportSetupViewModel _viewModel;
    private Guid _initialScenarioId;
    /// <summary>
    /// Lets ZoomAll run only on the first size change, once the panel has a real size.
    /// </summary>
    private bool _isMapInitialized;

    public SynReportSetupWindow(System.Collections.Generic.HashSet<int> selectedNodes)
    {
      InitializeComponent();
      _viewModel = new ReportSetupViewModel(selectedNodes);
      DataContext = _viewModel;
      
      // Remembered so WindowClosed can restore the active network.
      _initialScenarioId = SynchroDesktopSession.ProjectModel.CurrentNet.NetworkID;
    }

    private void MapPanelLoaded(object sender, RoutedEventArgs e)
    {
      mapPanel.SetLineStat(eLineStat.Network, SynTimeClusterFrmUnit.zeroPt);
    }
    
    private void MapPanelSizeChanged(object sender, SizeChangedEventArgs e)
    {
      mapPanel.Resize(sender, e);

      if (!_isMapInitialized)
      {
        _isMapInitialized = true;
        mapPanel.ZoomAll();
      }

      PaintMap();
    }

    /// <summary>
    /// Repaints on any map zoom; the point and scale are not used.
    /// </summary>
    public void MapPanelZoomMap(object Sender, PointInfo point, int scale)
    {
      PaintMap();
    }

    /// <summary>
    /// Gives the map panel the extents of the selected scenario's network; top takes the maximum Y
    /// and bottom the minimum. The view scale unit follows the network's metric flag.
    /// </summary>
    public void MapPanelFindExts(object Sender, ref RectInfo rect, ref int unView)
    {
      var network = SynchroDesktopSession.ProjectModel.CurrentProject.GetNetworkById(_viewModel.ReportScopeViewModel.SelectedScenario.ScenarioId);
      network.FindExts();

      rect.L = network.mNetMinX;
      rect.r = network.mNetMaxX;
      rect.t = network.mNetMaxY;
      rect.b = network.mNetMinY;

      unView = network.mIsMetric ?
        Graphics.GraphicsConstants.ViewScaleMetric :
        Graphics.GraphicsConstants.ViewScaleFeet;
    }

    private void PaintMap()
    {
      DpiScale DPI = VisualTreeHelper.GetDpi(this);
      WorldInfo worldInfo = new WorldInfo();
      // Holds the panel's own world-to-screen mapping; node labels are drawn with it.
      WorldInfo worldInfo1 = new WorldInfo();
      var surface = mapPanel.direct2DCanvas;
      mapPanel.SetWorldToScreenMapping(ref worldInfo1);
      worldInfo1.mWorldOutputHandle.canvas = surface;
      surface.D2dContext.Clear(Direct2DImage.ColorToRawColor(NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 0].IntToColor()));

      // The scene is created on demand and checked again, since painting needs it to exist.
      if (NetManagerHelper.gNetManager.NetworkScene == null)
      {
        NetManagerHelper.gNetManager.CreateScene(false);
      }

      if (NetManagerHelper.gNetManager.NetworkScene != null)
      {
        worldInfo = worldInfo1;
        // The scene is painted with the divisor and world bounds multiplied by 10, and the bounds
        // rounded to whole numbers.
        worldInfo.mWorldToOutputDiv = worldInfo.mWorldToOutputDiv * 10;
        worldInfo.mWorldLeft = (int)(Math.Round(Convert.ToDouble(worldInfo1.mWorldLeft * 10), MidpointRounding.ToEven));
        worldInfo.mWorldRight = (int)(Math.Round(Convert.ToDouble(worldInfo1.mWorldRight * 10), MidpointRounding.ToEven));
        worldInfo.mWorldTop = (int)(Math.Round(Convert.ToDouble(worldInfo1.mWorldTop * 10), MidpointRounding.ToEven));
        worldInfo.mWorldBottom = (int)(Math.Round(Convert.ToDouble(worldInfo1.mWorldBottom * 10), MidpointRounding.ToEven));

        NetManagerHelper.gNetManager.NetworkScene.PaintScene(worldInfo, surface, 13, Colors.Transparent);
      }

      // Labels are drawn even when no scene exists; their colour shows each node's IsIncluded
      // state.
      foreach (var node in _viewModel.ReportScopeViewModel.Nodes)
      {
        var color = node.IsIncluded ? SynchroStudioCore.Common.SynchroColor.Red : SynchroStudioCore.Common.SynchroColor.White;
        LineCalcGraphics.DrawWorldText(worldInfo1, node.Node.mCNodePoint, node.Node.mNodeId.ToString(), 80, color.ToInt(), DPI.PixelsPerDip);
      }

      mapPanel.FinishDraw();
      // Clears the panel's invalid flag after a full repaint.
      mapPanel.Invalid = false;
    }

    private void ScenarioEditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
    {
      // The chosen scenario becomes the project's active network, then the map is refitted and
      // redrawn.
      SynchroDesktopSession.ProjectModel.CurrentProject.SetActiveNetwork(_viewModel.ReportScopeViewModel.SelectedScenario.ScenarioId);
      mapPanel.ZoomAll();
      PaintMap();
    }

    private void WindowClosed(object sender, EventArgs e)
    {
      // Restores the network only when the active one differs from the one recorded at
      // construction.
      if (SynchroDesktopSession.ProjectModel.CurrentProject.ActiveNetwork.NetworkID != _initialScenarioId)
      {
        SynchroDesktopSession.ProjectModel.CurrentProject.SetActiveNetwork(_initialScenarioId);
      }
    }

    private void MapPanelMouseDown(object sender, MouseButtonEventArgs e)
    {
      // Right clicks are consumed and change nothing.
      if (e.RightButton == MouseButtonState.Pressed)
      {
        e.Handled = true;
        return;
      }

      var network = (SynchroStudioCore.Synchro.SynNetwork)SynchroDesktopSession.ProjectModel.CurrentProject.GetNetworkById(_viewModel.ReportScopeViewModel.SelectedScenario.ScenarioId);
      var point = new PointInfo();
      point.x = (int)e.GetPosition(sender as IInputElement).X;
      point.y = (int)e.GetPosition(sender as IInputElement).Y;
      // Converts the device position to logical map coordinates before hit-testing; NodeInPoint
      // returns a positive id for a hit.
      mapPanel.DPToLogPt(ref point);
      var nodeId = network.NodeInPoint(point);

      if (nodeId > 0)
      {
        var intersection = ((SynchroStudioCore.Models.V12.Core.CoreNetwork)network).NetNode(nodeId);

        // Only intersections react; other node kinds fall through unhandled.
        if (intersection is SynchroStudioCore.Models.V12.Core.CoreIntersection)
        {
          if (e.LeftButton == MouseButtonState.Pressed)
          {
            var nodeViewModel = _viewModel.ReportScopeViewModel.Nodes.FirstOrDefault(x => x.Node == intersection);
            if (nodeViewModel != null)
            {
              // Toggles inclusion only for the left button; other buttons on an intersection still
              // repaint and switch the scope.
              nodeViewModel.IsIncluded = !nodeViewModel.IsIncluded;
            }
          }

          PaintMap();
          // Editing the selection by map moves the scope to Nodes; First requires Scopes to hold a
          // Nodes entry.
          _viewModel.ReportScopeViewModel.SelectedScope = _viewModel.ReportScopeViewModel.Scopes.First(x => x.ReportScopeType == ReportScopeType.Nodes);
          e.Handled = true;
        }
      }
    }

    private void ZoomInClick(object sender, RoutedEventArgs e)
    {
      mapPanel.DoZoomIn();
    }

    private void ZoomOutClick(object sender, RoutedEventArgs e)
    {
      mapPanel.DoZoomOut();
    }

    private void NodeSelectEditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
    {
      // Commits the grid edit so the new value reaches the view model at once.
      nodesGridView.CommitEditing();
    }

    private void AllNodesEditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
    {
      var isShowAll = false;
      if (e.NewValue is bool)
      {
        isShowAll = (bool)e.NewValue;
        // In Zones scope, the scope stays when unchecking with no zones chosen or with any node
        // included. It also stays when checking with zones chosen and all nodes inside them. Every
        // other case, including a non-bool value, switches to Nodes.
        if (_viewModel.ReportScopeViewModel.SelectedScope.ReportScopeType == ReportScopeType.Zones)
        {
          if (
                (!isShowAll &&
                (_viewModel.ReportScopeViewModel.SelectedZones.Count == 0 ||
                 !_viewModel.ReportScopeViewModel.Nodes.All(x => !x.IsIncluded)))
              ||
                (isShowAll &&
                _viewModel.ReportScopeViewModel.SelectedZones.Count > 0 &&
                _viewModel.ReportScopeViewModel.IsAllNodesInZones())
             )
          {
            PaintMap();
            return;
          }
        }
      }
      _viewModel.ReportScopeViewModel.SelectedScope = _viewModel.ReportScopeViewModel.Scopes.First(x => x.ReportScopeType == ReportScopeType.Nodes);
      PaintMap();
    }

    private void ScopeEditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
    {
      PaintMap();
    }

    private void NodesTableCellValueChanged(object sender, CellValueChangedEventArgs e)
    {
      // A manual grid change means the selection is node-based, so the scope switches to Nodes.
      _viewModel.ReportScopeViewModel.SelectedScope = _viewModel.ReportScopeViewModel.Scopes.First(x => x.ReportScopeType == ReportScopeType.Nodes);
      PaintMap();
    }

    private void ZonesPopupClosed(object sender, DevExpress.Xpf.Editors.ClosePopupEventArgs e)
    {
      PaintMap();
    }

    private void MapPanelMouseWheel(object sender, MouseWheelEventArgs e)
    {
      // Positive wheel delta zooms in, any other zooms out, and the event is consumed so nothing
      // else scrolls.
      if (e.Delta < 0)
      {
        mapPanel.DoZoomOut();
      }
      else
      {
        mapPanel.DoZoomIn();
      }

      e.Handled = true;
    }
  }
}
