/*
 * A modal WPF dialog for editing which TCSignal nodes share one time plan, and then applying that
 * grouping to the network. Show seeds `nodes` from the plan, frames the map around those nodes and
 * blocks in ShowDialog. While the dialog is open, map clicks, rubber-band drags, list
 * double-clicks and the popup menu all change `nodes` through AddToList, which repaints the map
 * and refills the list. The right-click handlers store the clicked node and its screen point in
 * menuNode and menuPnt, and the popup menu commands read them from there. When the dialog closes
 * with a true result, Show checks for locked plans and moves nodes between plans inside a single
 * network transaction.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using AdditionalClasses;
using Syrolio.Effects;

namespace SynTimeClusterFrm;

public partial class TTimingClusterWnd : Window
{
  /// <summary>
  /// SetColor creates a new selector each time it runs, and FormDestroy clears it.
  /// </summary>
  internal SynColorSelFrm.TColorSel colsel;
  /// <summary>
  /// IDs of the nodes now in the cluster. AddToList never inserts the same ID twice, and
  /// FillListBox sorts the list, so list box row i always shows the node with ID nodes[i].
  /// </summary>
  internal GrapHelpUnit.TIntegerValuesList nodes = new GrapHelpUnit.TIntegerValuesList();
  /// <summary>
  /// Set by the right-click handlers and read by Add1Click, Color1Click and Jump1Click.
  /// </summary>
  internal int menuNode;
  /// <summary>
  /// Show resets this to 0. Once Jump1Click sets a node ID here, Show opens that node's property
  /// form after it applies the cluster.
  /// </summary>
  internal int jumpNode;
  internal Point menuPnt;
  internal SynNetworkSUnit.TSNetwork net;
  internal SynchroStudio.Models.V12.Core.TCTimePlan tp;

  public TTimingClusterWnd()
  {
    InitializeComponent();
  }

  public void Add1Click(object Sender, RoutedEventArgs e)
  {
    // Because bToggle is true, this removes a node that is already a member and adds one that is
    // not, which matches the menu header set when the menu was opened.
    AddToList(menuNode, true);
  }

  public void Color1Click(object Sender, RoutedEventArgs e)
  {
    SetColor(menuNode, menuPnt);
  }

  public void FormCreate(object Sender, RoutedEventArgs e)
  {
  }

  public void FormDestroy(object Sender, RoutedEventArgs e)
  {
    nodes = null;
    colsel = null;
  }

  public void FormKeyDown(object Sender, KeyEventArgs e)
  {
    // Ctrl+S opens the scale prompt, Ctrl+C switches the map to lsDir, and W starts window zoom
    // whatever modifiers are held. Every key is then passed on to MapPanel1.CheckKeyDown,
    // including the ones handled here.
    switch (e.Key)
    {
      case Key.S:
        if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
        {
          ZoomScaleClick(this, null);
          break;
        }
        break;
      case Key.C:
        if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
          MapPanel1.SetLineStat(MapPanel6.eLineStat.lsDir, SynTimeClusterFrmUnit.zeroPt);
        break;
      case Key.W:
        ZoomWinClick(this, null);
        break;
    }
    MapPanel1.CheckKeyDown(Sender, ref e);
  }

  public void HandToolClick(object Sender, RoutedEventArgs e)
  {
    if (MapPanel1.LineStat == MapPanel6.eLineStat.lsScrolling)
      MapPanel1.SetLineStat(MapPanel6.eLineStat.lsNone, SynTimeClusterFrmUnit.zeroPt);
    else
      MapPanel1.SetLineStat(MapPanel6.eLineStat.lsScrolling, SynTimeClusterFrmUnit.zeroPt);
  }

  public void Jump1Click(object Sender, RoutedEventArgs e)
  {
    // Show applies the cluster only after a true dialog result, then reads jumpNode to decide
    // whether to open a property form.
    DialogResult = true;
    jumpNode = menuNode;
    Close();
  }

  public void ListBox1DblClick(object Sender, RoutedEventArgs e)
  {
    int nodeAId = 0;
    if (ListBox1.SelectedIndex < 0)
      return;
    // Row index and nodes index match because FillListBox sorts `nodes` before it fills the list.
    nodeAId = this.nodes.GetListIntegerValue(ListBox1.SelectedIndex);
    // Every listed node is already a member, so this toggle always removes it.
    this.AddToList(nodeAId, true);
  }

  public void ListBox1MouseDown(object Sender, MouseButtonEventArgs e)
  {
    Point visualPnt = new Point();
    // Only the right button opens the menu, and only when a row is selected.
    if (e.ChangedButton != MouseButton.Right)
      return;
    Point position = e.GetPosition((IInputElement) this);
    visualPnt.X = position.X;
    visualPnt.Y = position.Y;
    if (ListBox1.SelectedIndex < 0)
      return;
    int num = this.nodes.GetListIntegerValue(ListBox1.SelectedIndex);
    Point pointToScreen = VisualExtensions.DPIPointToScreen((Visual) ListBox1, visualPnt, VisualTreeHelper.GetDpi((Visual) PopupMenu1));
    menuNode = num;
    menuPnt = pointToScreen;
    // Every node in the list is a cluster member, so the only action offered is removal.
    Add1.Header = (object) "Remove From Cluster";
    PopupMenu1.HorizontalOffset = pointToScreen.X;
    PopupMenu1.VerticalOffset = pointToScreen.Y;
    PopupMenu1.IsOpen = true;
  }

  public void MapPanel1FindExts(object Sender, ref linecalc6.RectInfo r, ref int unView)
  {
    net.FindExts();
    // Top takes the maximum Y and bottom the minimum Y, so world Y grows upward. paintHighlights
    // follows the same rule.
    r.L = net.mNetMinX;
    r.r = net.mNetMaxX;
    r.t = net.mNetMaxY;
    r.b = net.mNetMinY;
    if (net.mIsMetric)
      unView = 20000;
    else
      unView = 8000;
  }

  public void MapPanel1MouseDown(
    object Sender,
    MapPanel6.eLineStat ls,
    MouseButton Button,
    linecalc6.PointInfo pt,
    Point devPt)
  {
    int num = net.NodeInPoint(pt);
    // NodeInPoint gives an ID above 0 on a hit. Only TCSignal nodes can join a cluster.
    if (num > 0 && net.NetNode(num) is SynchroStudio.Models.V12.Core.TCSignal)
    {
      int nodeAId = num;
      // A left click toggles membership at once. Any other button opens the popup, with a header
      // that matches the node's current membership.
      if (Button == MouseButton.Left)
      {
        AddToList(nodeAId, true);
      }
      else
      {
        Point pointToScreen = VisualExtensions.DPIPointToScreen((Visual) MapPanel1.dynamicCanvas, devPt, VisualTreeHelper.GetDpi((Visual) PopupMenu1));
        menuNode = nodeAId;
        menuPnt = pointToScreen;
        if (nodes.IntegerValueListIndex(nodeAId) >= 0)
          Add1.Header = (object) "Remove From Cluster";
        else
          Add1.Header = (object) "Add To Cluster";
        PopupMenu1.HorizontalOffset = pointToScreen.X;
        PopupMenu1.VerticalOffset = pointToScreen.Y;
        PopupMenu1.IsOpen = true;
      }
    }
    else
      MapPanel1.SetLineStat(MapPanel6.eLineStat.lsRubber, pt);
  }

  public void MapPanel1Rubber(object Sender, linecalc6.LineInfo li)
  {
    int index;
    SynchroStudio.Models.V12.Core.TCNode tcNode;
    // The map mode is reset first. The corners are then put in order, so a drag from (500,200) to
    // (100,800) becomes x 100..500 and y 200..800.
    MapPanel1.SetLineStat(MapPanel6.eLineStat.lsNone, SynTimeClusterFrmUnit.zeroPt);
    if (li.x1 > li.x2)
      GrapHelpUnit.GrapHelpUnitUnit.SwapI(ref li.x1, ref li.x2);
    if (li.y1 > li.y2)
      GrapHelpUnit.GrapHelpUnitUnit.SwapI(ref li.y1, ref li.y2);
    // Node IDs run from 1 to mMaxNodeId inclusive, and empty slots come back as null. bToggle is
    // false, so a rubber band only adds nodes and never removes members already inside it.
    for (index = 1; index <= net.mMaxNodeId; ++index)
    {
      tcNode = net.NetNode(index);
      if (tcNode != null && tcNode is SynchroStudio.Models.V12.Core.TCSignal && tcNode.mCNodePoint.x >= li.x1 && tcNode.mCNodePoint.x <= li.x2 && tcNode.mCNodePoint.y >= li.y1 && tcNode.mCNodePoint.y <= li.y2)
        this.AddToList(index, false);
    }
  }

  public void MapPanel1SetStatus(
    object Sender,
    MapPanel6.eLineStat ls,
    string stat,
    Color clr,
    bool bSetStat)
  {
    // Keeps the toolbar toggle buttons in step with the map mode, whether the user or the code
    // changed it.
    switch (ls)
    {
      case MapPanel6.eLineStat.lsTxtPos:
      case MapPanel6.eLineStat.lsReference:
        ZoomWin.IsChecked = new bool?(true);
        break;
      case MapPanel6.eLineStat.lsScrolling:
      case MapPanel6.eLineStat.lsScrollDown:
        HandTool.IsChecked = new bool?(true);
        break;
      default:
        HandTool.IsChecked = new bool?(false);
        ZoomWin.IsChecked = new bool?(false);
        break;
    }
  }

  public void MapPanel1ZoomMap(object Sender, linecalc6.PointInfo pt, int scle)
  {
    // The highlight layer is rebuilt on every zoom, since its drawing follows the world-to-screen
    // mapping.
    PaintTimingClusterMap();
  }

  public void ZoomAllClick(object Sender, RoutedEventArgs e) => MapPanel1.ZoomAll();

  public void ZoomInBtnClick(object Sender, RoutedEventArgs e) => MapPanel1.ZoomInClick(Sender);

  public void ZoomOutBtnClick(object Sender, RoutedEventArgs e) => MapPanel1.ZoomOutClick(Sender);

  public void ZoomScaleClick(object Sender, RoutedEventArgs e)
  {
    string edit = string.Empty;
    if (net.mIsMetric)
    {
      // The panel scale and the value shown to the user differ by a factor of 25. A scale of 60
      // shows as 1500, and an entry of 1500 is sent back as 1500/25 = 60. Integer division drops
      // the remainder, so 1510 also gives 60.
      int plotScale = MapPanel1.GetScle() * 25;
      edit = GrapHelpUnit.GrapHelpUnitUnit.formatDecL(plotScale, 1);
      if (!DelphiFunctions.InputQuery((Window) this, SynNetworkSUnit.SynNetworkSUnitUnit.AppTitle(), "Scale Map.  Enter Number of Meters per Inch", ref edit, false))
        return;
      plotScale = GrapHelpUnit.GrapHelpUnitUnit.GetLong(edit, 1, 150, 36000, false);
      MapPanel1.DoZoomScale(plotScale / 25);
    }
    else
    {
      int plotScale = MapPanel1.GetScle() * 25;
      edit = GrapHelpUnit.GrapHelpUnitUnit.formatDecL(plotScale, 0);
      if (!DelphiFunctions.InputQuery((Window) this, SynNetworkSUnit.SynNetworkSUnitUnit.AppTitle(), "Scale Map.  Enter Number of Feet per Inch", ref edit, false))
        return;
      plotScale = GrapHelpUnit.GrapHelpUnitUnit.GetLong(edit, 0, 50, 12000, false);
      MapPanel1.DoZoomScale(plotScale / 25);
    }
  }

  public void ZoomWinClick(object Sender, RoutedEventArgs e)
  {
    // Window zoom uses the lsTxtPos mode, which MapPanel1SetStatus reports by checking ZoomWin.
    MapPanel1.SetLineStat(MapPanel6.eLineStat.lsTxtPos, SynTimeClusterFrmUnit.zeroPt);
  }

  /// <summary>
  /// If node i is already a member, it is removed only when bToggle is set; otherwise the method
  /// returns without repainting. A new node is appended. If its color equals another member's, it
  /// gets the first pastel that no other member uses. If all seven pastels are taken, its color
  /// stays as it was.
  /// </summary>
  private void AddToList(int i, bool bToggle)
  {
    bool[] flagArray = new bool[7];
    bool flag = false;
    if (this.nodes.IntegerValueListIndex(i) >= 0)
    {
      if (!bToggle)
        return;
      this.nodes.RemoveAt(this.nodes.IntegerValueListIndex(i));
    }
    else
    {
      this.nodes.AddIntegerValueToList(i);
      SynchroStudio.Models.V12.Core.TCNode tcNode1 = net.NetNode(i);
      flag = false;
      for (int index = 0; index < 7; ++index)
        flagArray[index] = false;
      // flag records a color clash with another member, and flagArray marks which pastels other
      // members already use. Example: members colored pastels[0] and pastels[2], and a new node
      // colored pastels[0], gives the new node pastels[1].
      for (int index1 = 0; index1 <= nodes.Len() - 1; ++index1)
      {
        if (this.nodes.GetListIntegerValue(index1) != i)
        {
          SynchroStudio.Models.V12.Core.TCNode tcNode2 = net.NetNode(this.nodes.GetListIntegerValue(index1));
          if (tcNode2.reprColor == tcNode1.reprColor)
            flag = true;
          for (int index2 = 0; index2 < 7; ++index2)
          {
            if (tcNode2.reprColor == SynTimeClusterFrmUnit.pastels[index2])
              flagArray[index2] = true;
          }
        }
      }
      if (flag)
      {
        for (int index = 0; index < 7; ++index)
        {
          if (!flagArray[index])
          {
            // The recolor runs in its own transaction. SaveForUndo comes before the change so the
            // change can be undone, and the dirTiming change is recorded on the node.
            net.BeginTrans(true);
            tcNode1.SaveForUndo();
            tcNode1.reprColor = SynTimeClusterFrmUnit.pastels[index];
            SynchroStudio.Models.V12.Core.TCNode tcNode3 = tcNode1;
            SetOf<GrapHelpUnit.ChangeEnumsSetEnum> chgEnums = new SetOf<GrapHelpUnit.ChangeEnumsSetEnum>();
            chgEnums.Add(GrapHelpUnit.ChangeEnumsSetEnum.dirTiming);
            tcNode3.AddToNodeCurrentChanges(chgEnums);
            net.EndTrans(new SetOf<SynchroStudio.Models.V12.Core.EFlagsEnum>());
            break;
          }
        }
      }
    }
    // The map and list are refreshed after both adding and removing.
    PaintTimingClusterMap();
    FillListBox();
  }

  private void FillListBox()
  {
    // Sorting here keeps list rows and `nodes` indexes aligned, which the list box handlers rely
    // on.
    nodes.Sort();
    ListBox1.Items.Clear();
    for (int index = 0; index <= nodes.Len() - 1; ++index)
    {
      SynchroStudio.Models.V12.Core.TCNode objectExt = net.NetNode(nodes.GetListIntegerValue(index));
      ListBox1.Items.Add((object) objectExt.GetIntNameEx(true));
    }
  }

  private void paintHighlights(linecalc6.WorldInfo wi)
  {
    // The highlight radius is 1.5 times the intersection radius, in integer math: 20 gives 30, and
    // 25 gives 37.
    int num = net.mInrtersectionRadius * 3 / 2;
    // With no pen, each ellipse is drawn filled with the node's color and has no outline.
    wi.mWorldOutputHandle.pen = (Pen) null;
    for (int index = 0; index <= nodes.Len() - 1; ++index)
    {
      SynchroStudio.Models.V12.Core.TCNode tcNode = net.NetNode(nodes.GetListIntegerValue(index));
      wi.mWorldOutputHandle.brush = (Brush) new SolidColorBrush(tcNode.reprColor);
      linecalc6.RectInfo r = new linecalc6.RectInfo();
      r.L = tcNode.mCNodePoint.x - num;
      r.t = tcNode.mCNodePoint.y + num;
      r.r = tcNode.mCNodePoint.x + num;
      r.b = tcNode.mCNodePoint.y - num;
      linecalc6.linecalc6Unit.DrawWorldEllipse(wi, r);
    }
  }

  /// <summary>
  /// Draws into the eSimple canvas's drawing group in this order: highlights, a background
  /// rectangle filled with terrain color [0,0], the cached network scene, and then the highlights
  /// again.
  /// </summary>
  private void PaintTimingClusterMap()
  {
    linecalc6.WorldInfo wi2 = new linecalc6.WorldInfo();
    MapPanel1.SetWorldToScreenMapping(ref wi2);
    var drawingGroup = MapPanel1.canvases[linecalc6.DrawingEffect.eSimple].Canvas;
    // Clears what the mapping's canvas holds, then sends all output to the eSimple drawing group.
    wi2.mWorldOutputHandle.canvas.Canvas.Children.Clear();
    wi2.mWorldOutputHandle.canvas.Canvas = drawingGroup;
    wi2.mWorldOutputHandle.canvas.Effect = (BackgroundEffect) null;
    paintHighlights(wi2);
    Rect rect = new Rect();
    rect.X = 0.0;
    rect.Y = 0.0;
    rect.Width = MapPanel1.mMapPanelImage.Width;
    rect.Height = MapPanel1.mMapPanelImage.Height;
    Brush brush = (Brush) new SolidColorBrush(DelphiFunctions.IntToColor(NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[0, 0]));
    drawingGroup.Children.Add((Drawing) new GeometryDrawing(brush, (Pen) null, (Geometry) new RectangleGeometry(rect)));
    // The scene is built once and cached on the network for later repaints.
    if (net.mNetworkScene == null)
    {
      net.mNetworkScene = new DXFUnit.SIM_Scene();
      NetManagerUnit.NetManagerUnitUnit.gNetManager.MakeNetworkScene(net.mNetworkScene, false);
    }
    wi2.mWorldOutputHandle.canvas.Canvas = drawingGroup;
    wi2.mWorldOutputHandle.canvas.Effect = (BackgroundEffect) null;
    if (net.mNetworkScene != null)
    {
      // The scene is painted from a copy of the mapping with the divisor and every bound
      // multiplied by 10. For example, mWorldLeft 1234 becomes 12340.
      linecalc6.WorldInfo wi3 = wi2 with
      {
        mWorldToOutputDiv = wi2.mWorldToOutputDiv * 10,
        mWorldLeft = (int) Math.Round(Convert.ToDouble(wi2.mWorldLeft * 10), MidpointRounding.ToEven),
        mWorldRight = (int) Math.Round(Convert.ToDouble(wi2.mWorldRight * 10), MidpointRounding.ToEven),
        mWorldTop = (int) Math.Round(Convert.ToDouble(wi2.mWorldTop * 10), MidpointRounding.ToEven),
        mWorldBottom = (int) Math.Round(Convert.ToDouble(wi2.mWorldBottom * 10), MidpointRounding.ToEven)
      };
      net.mNetworkScene.PaintScene(wi3, drawingGroup, 13, Colors.Transparent);
    }
    // Drawn after the scene so the member markers stay on top of it.
    paintHighlights(wi2);
    MapPanel1.FinishDraw();
    // Marks the panel as repainted.
    MapPanel1.Invalid = false;
  }

  private void SetColor(int i, Point pt)
  {
    // Opens a new selector at pt, starting from the node's current color. A cancel returns with no
    // change. An accepted color is stored in an undoable transaction flagged dirTiming, and then
    // the view is refreshed.
    Color to = Colors.Transparent;
    SynchroStudio.Models.V12.Core.TCNode tcNode = net.NetNode(i);
    to = tcNode.reprColor;
    colsel = new SynColorSelFrm.TColorSel();
    if (!colsel.Show2(ref to, SynColorSelFrm.TGridOrdering.go13x24, pt))
      return;
    net.BeginTrans(true);
    tcNode.SaveForUndo();
    tcNode.reprColor = to;
    SynchroStudio.Models.V12.Core.TCNode tcNode1 = tcNode;
    SetOf<GrapHelpUnit.ChangeEnumsSetEnum> chgEnums = new SetOf<GrapHelpUnit.ChangeEnumsSetEnum>();
    chgEnums.Add(GrapHelpUnit.ChangeEnumsSetEnum.dirTiming);
    tcNode1.AddToNodeCurrentChanges(chgEnums);
    net.EndTrans(new SetOf<SynchroStudio.Models.V12.Core.EFlagsEnum>());
    PaintTimingClusterMap();
    FillListBox();
  }

  public void Show(SynTimePlansUnit.TSTimePlan a_tp)
  {
    tp = a_tp;
    nodes.Clear();
    this.jumpNode = 0;
    // The cluster starts as the plan's current node set.
    for (int index = 0; index <= tp.FNodeCount - 1; ++index)
      nodes.AddIntegerValueToList(tp.FNodeIDs[index]);
    net = (SynNetworkSUnit.TSNetwork) tp.GetTimePlanNet();
    int num1 = 0;
    int num2 = 0;
    int num3 = 0;
    int num4 = 0;
    // num1/num2 track the minimum and maximum X of the members, and num3/num4 the minimum and
    // maximum Y.
    for (int index = 0; index <= nodes.Len() - 1; ++index)
    {
      SynchroStudio.Models.V12.Core.TCNode tcNode = net.NetNode(nodes.GetListIntegerValue(index));
      if (index == 0)
      {
        num1 = tcNode.mCNodePoint.x;
        num2 = tcNode.mCNodePoint.x;
        num3 = tcNode.mCNodePoint.y;
        num4 = tcNode.mCNodePoint.y;
      }
      else
      {
        num1 = Math.Min(num1, tcNode.mCNodePoint.x);
        num2 = Math.Max(num2, tcNode.mCNodePoint.x);
        num3 = Math.Min(num3, tcNode.mCNodePoint.y);
        num4 = Math.Max(num4, tcNode.mCNodePoint.y);
      }
    }
    int num5;
    if (net.mIsMetric)
      num5 = 3000;
    else
      num5 = 1000;
    linecalc6.PointInfo pointInfo = new linecalc6.PointInfo();
    // The view's top-left corner is one margin left of the leftmost member and one margin above
    // the topmost member.
    pointInfo.x = num1 - num5;
    pointInfo.y = num4 + num5;
    // The scale is the larger of the width and height ratios, so the box fits both ways. For
    // example, members spanning x 0..8000 and y 0..2000, a margin of 1000 and a 500×400 panel give
    // 10000*4/500 = 80 and 4000*4/400 = 40, so the scale is 80.
    int num6 = Math.Max(DelphiFunctions.MulDiv(num2 - num1 + num5 * 2, 4, (int) ((FrameworkElement) MapPanel1).Width), DelphiFunctions.MulDiv(num4 - num3 + num5 * 2, 4, (int) ((FrameworkElement) MapPanel1).Height));
    linecalc6.RectInfo r = new linecalc6.RectInfo();
    r.L = net.mNetMinX;
    r.r = net.mNetMaxX;
    r.t = net.mNetMaxY;
    r.b = net.mNetMinY;
    MapPanel1.SetPos(pointInfo, num6);
    // Panning is limited to the whole network's extents, not just the cluster.
    MapPanel1.SetRange(r);
    FillListBox();
    PaintTimingClusterMap();
    bool? nullable = ShowDialog();
    bool flag = true;
    // Changes are applied only when the dialog returns true and NotAllowedForVersionMessage
    // returns false.
    if (nullable.GetValueOrDefault() == flag & nullable.HasValue && !SynchroStudio.Models.V12.Core.NetworkUnitUnit.NotAllowedForVersionMessage(true))
    {
      for (int index = 0; index <= nodes.Len() - 1; ++index)
      {
        SynchroStudio.Models.V12.Core.TCNode tcNode = net.NetNode(nodes.GetListIntegerValue(index));
        // A locked plan on any member logs an error and aborts before any change is made.
        if (tcNode.GetTimePlan().timePlanScenario.mTimePlanIsLocked)
        {
          ErrorLogFrm.ErrorLogFrmUnit.AddError("Cluster", "One of the timings is locked, cant continue.");
          Close();
          return;
        }
      }
      if (nodes.Len() == 0)
      {
        Close();
        return;
      }
      net.BeginTrans(true);
      // A single selected node is split off from tp, but only when it belongs to tp and tp has
      // other nodes.
      if (nodes.Len() == 1)
      {
        if (tp.FNodeCount > 1 && tp.iSNodePart(nodes.GetListIntegerValue(0)))
          tp.MakeUnique(nodes.GetListIntegerValue(0));
      }
      else
      {
        bool flag1 = false;
        // flag1 is true only when the selection is a strict subset of tp. In that case tp keeps
        // the selected nodes and every other node is made unique. Walking from the end keeps the
        // remaining indexes valid if MakeUnique removes entries from FNodeIDs.
        if (nodes.Len() < tp.FNodeCount)
        {
          flag1 = true;
          for (int index = 0; index <= nodes.Len() - 1; ++index)
          {
            if (!tp.iSNodePart(nodes.GetListIntegerValue(index)))
              flag1 = false;
          }
        }
        if (flag1)
        {
          for (int index = tp.FNodeCount - 1; index >= 0; --index)
          {
            if (this.nodes.IntegerValueListIndex(tp.FNodeIDs[index]) < 0)
              tp.MakeUnique(tp.FNodeIDs[index]);
          }
        }
        else
        {
          // Picks the target plan, starting from tp with a count of tp.FNodeCount. Another
          // member's plan replaces it when that plan has more nodes and also holds more selected
          // nodes than the current count. For example, tp has 2 nodes and a plan of 5 holds 3
          // selected nodes: that plan wins, with a count of 3.
          SynchroStudio.Models.V12.Core.TCTimePlan tsTimePlan1 = tp;
          int fnodeCount = tp.FNodeCount;
          for (int index1 = 0; index1 <= nodes.Len() - 1; ++index1)
          {
            if (!tp.iSNodePart(nodes.GetListIntegerValue(index1)))
            {
              SynchroStudio.Models.V12.Core.TCNode tcNode = net.NetNode(nodes.GetListIntegerValue(index1));
              SynchroStudio.Models.V12.Core.TCTimePlan timePlan = tcNode.GetTimePlan();
              if (timePlan.FNodeCount > fnodeCount)
              {
                int num7 = 0;
                for (int index2 = 0; index2 <= timePlan.FNodeCount - 1; ++index2)
                {
                  if (this.nodes.IntegerValueListIndex(timePlan.FNodeIDs[index2]) >= 0)
                    ++num7;
                }
                if (num7 > fnodeCount)
                {
                  tsTimePlan1 = timePlan;
                  fnodeCount = num7;
                }
              }
            }
          }
          // The target adopts every selected node it lacks, then drops every node not selected,
          // again walking from the end.
          for (int index = 0; index <= nodes.Len() - 1; ++index)
          {
            if (!tsTimePlan1.iSNodePart(nodes.GetListIntegerValue(index)))
              ((SynTimePlansUnit.TSTimePlan) tsTimePlan1).Adopt(nodes.GetListIntegerValue(index));
          }
          for (int index = tsTimePlan1.FNodeCount - 1; index >= 0; --index)
          {
            if (this.nodes.IntegerValueListIndex(tsTimePlan1.FNodeIDs[index]) < 0)
              tsTimePlan1.MakeUnique(tsTimePlan1.FNodeIDs[index]);
          }
        }
      }
      // A single transaction covers every plan change made above.
      net.EndTrans(new SetOf<SynchroStudio.Models.V12.Core.EFlagsEnum>());
      // The jump is made only after the new grouping has been committed.
      if (this.jumpNode > 0)
        SynMainFrm.SynMainFrmUnit.frmSynchroMain.DoOpenPropertyForm(SynMainFrm.SynMainFrmUnit.frmSynchroMain.DoGetCurFormType(), jumpNode, 0, false, CommonConstants.TFormView.fvUseCurrent);
    }
    Close();
  }

  /// <summary>
  /// Paints the highlights as soon as the panel has its size.
  /// </summary>
  private void MapPanel1_Loaded(object sender, RoutedEventArgs e) => PaintTimingClusterMap();

  private void OK_Click(object sender, RoutedEventArgs e)
  {
    DialogResult = true;
    Close();
  }
}
