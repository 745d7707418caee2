/*
 * Runs a modal map dialog for editing which signal nodes share one timing plan, here called a
 * cluster. Show loads the plan's node IDs into nodes, frames the map around them and opens the
 * dialog. Map clicks, rubber-band drags, list double-clicks and the popup menu add or remove IDs
 * through AddToList, which can also give a new member a free pastel colour. Changes made through
 * AddToList or SetColor repaint the map through PaintTimingClusterMap and refill the list. When
 * the dialog closes with a true result, Show rewrites plan membership inside one network
 * transaction, and the Jump menu item then also opens that node's property form.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;
using SynchroStudio.Presentation.PresentationUtilities;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.SupportClasses;
// using SynchroStudioCore.Helper;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models;
namespace SynchroStudio.Synchro.Views
{
    public partial class SynTimeClusterFrm : Window
    {
        /// <summary>
        /// Paints once the map panel exists, since PaintTimingClusterMap draws into the panel's
        /// canvas and image.
        /// </summary>
        private void MapPanel1_Loaded(object sender, RoutedEventArgs e)
        {
            PaintTimingClusterMap();
        }

        /// <summary>
        /// A true DialogResult is what makes Show apply the cluster changes after ShowDialog
        /// returns.
        /// </summary>
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true; this.Close();
        }

        #region "  Form stuff  "

        /// <summary>
        /// Node IDs of the cluster being edited. FillListBox sorts this list and lists entries in
        /// the same order, so a ListBox1 index is also an index into this list.
        /// </summary>
        internal TIntegerValuesList nodes = new TIntegerValuesList();
        internal SynColorSelFrm colsel;
        /// <summary>
        /// Node the popup menu acts on, set by the right-click handlers before the menu opens.
        /// </summary>
        internal int menuNode;
        /// <summary>
        /// Node whose property form Show opens after applying changes; zero means none.
        /// </summary>
        internal int jumpNode;
        /// <summary>
        /// Screen point where the popup opened, reused to place the colour selector.
        /// </summary>
        internal Point menuPnt;
        internal SynNetwork net;
        /// <summary>
        /// Timing plan whose family Show edits.
        /// </summary>
        internal CoreTimePlan tp;

        public SynTimeClusterFrm()
        {
            InitializeComponent();
        }

        #region "  Control Events and functions  "


        /// <summary>
        /// Toggles menuNode, so the same menu item adds or removes, matching the header set when
        /// the menu opened.
        /// </summary>
        public void Add1Click(object Sender, RoutedEventArgs e)
        {
            AddToList(this.menuNode, true);
        }

        public void Color1Click(object Sender, RoutedEventArgs e)
        {
            SetColor(this.menuNode, this.menuPnt);
        }

        /// <summary>
        /// Ctrl+S opens the scale prompt, Ctrl+C cancels the current map tool, and W starts a
        /// window zoom without needing a modifier. Every key, handled here or not, is then passed
        /// on to the map panel.
        /// </summary>
        public void FormKeyDown(object Sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.S: if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)) { this.ZoomScaleClick(this, null); } break;
                case Key.C:
                    if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                    {
                        this.MapPanel1.SetLineStat(eLineStat.lsReady, SynTimeClusterFrmUnit.zeroPt);
                    }
                    else
                    {
                        break;
                    }
                    break;        //ctrl-C
                case Key.W: this.ZoomWinClick(this, null); break;
            }
            this.MapPanel1.CheckKeyDown(Sender, ref e);
        }

        /// <summary>
        /// Toggles pan mode. MapPanel1SetStatus then updates the toolbar buttons to match.
        /// </summary>
        public void HandToolClick(object Sender, RoutedEventArgs e)
        {
            if (this.MapPanel1.LineStat == SynchroStudioCore.Common.SupportClasses.eLineStat.lsPan)
            {
                this.MapPanel1.SetLineStat(eLineStat.lsReady, SynTimeClusterFrmUnit.zeroPt);
            }
            else
            {
                this.MapPanel1.SetLineStat(eLineStat.lsPan, SynTimeClusterFrmUnit.zeroPt);
            }
        }

        /// <summary>
        /// Sets DialogResult true as OK does, so Show still applies the membership changes before
        /// opening the jump node's form.
        /// </summary>
        public void Jump1Click(object Sender, RoutedEventArgs e)
        {
            this.DialogResult = true; this.jumpNode = this.menuNode; Close();
        }

        /// <summary>
        /// Toggles the selected entry. Since the list only shows members, this removes it from the
        /// cluster.
        /// </summary>
        public void ListBox1DblClick(object Sender, RoutedEventArgs e)
        {
            int n;
            if (this.ListBox1.SelectedIndex >= 0)
            {
                n = this.nodes.GetListIntegerValue(this.ListBox1.SelectedIndex);
                this.AddToList(n, true);
            }
        }

        /// <summary>
        /// Only right clicks open the menu. The position is taken relative to the window and
        /// converted to screen coordinates for the popup's DPI. The header is fixed to removal
        /// because every list entry is already a member.
        /// </summary>
        public void ListBox1MouseDown(object Sender, MouseButtonEventArgs e)
        {
            Point pt;
            int n = 0;
            pt = new Point();

            if (e.ChangedButton != MouseButton.Right) return;

            Point p = e.GetPosition(this);
            pt.X = p.X;
            pt.Y = p.Y;
            if (this.ListBox1.SelectedIndex < 0) return;
            n = this.nodes.GetListIntegerValue(this.ListBox1.SelectedIndex);

            pt = this.ListBox1.DPIPointToScreen(pt, VisualTreeHelper.GetDpi(this.PopupMenu1));

            this.menuNode = n;
            this.menuPnt = pt;
            this.Add1.Header = "Remove From Cluster";
            this.PopupMenu1.HorizontalOffset = pt.X;
            this.PopupMenu1.VerticalOffset = pt.Y;
            this.PopupMenu1.IsOpen = true;
        }

        /// <summary>
        /// Reports the full network extents to the panel. World Y grows upward, so top takes the
        /// maximum Y and bottom the minimum.
        /// </summary>
        public void MapPanel1FindExts(object Sender, ref RectInfo r, ref int unView)
        {
            this.net.FindExts();
            r.L = this.net.mNetMinX;
            r.r = this.net.mNetMaxX;
            r.t = this.net.mNetMaxY;
            r.b = this.net.mNetMinY;
            if (this.net.mIsMetric) { unView = 20000; } else { unView = 8000; }
        }

        /// <summary>
        /// A click on a signal node edits the cluster: the left button toggles membership, and any
        /// other button opens the popup with a header matching current membership. A click on empty
        /// space or on a non-signal node starts a rubber-band selection at that world point, which
        /// ends in MapPanel1Rubber.
        /// </summary>
        public void MapPanel1MouseDown(object Sender, eLineStat ls, MouseButton Button, PointInfo pt, Point devPt)
        {
            Point menuPnt;
            menuPnt = new Point();

            int nd = 0;
            nd = this.net.NodeInPoint(pt);
            if (nd > 0 && this.net.NetNode(nd) is CoreSignal)
            {
                if (Button == MouseButton.Left)
                {
                    this.AddToList(nd, true);
                }
                else
                {
                    menuPnt = MapPanel1.DPIPointToScreen(devPt, VisualTreeHelper.GetDpi(this.PopupMenu1));
                    this.menuNode = nd;
                    this.menuPnt = menuPnt;
                    if (this.nodes.IntegerValueListIndex(nd) >= 0)
                    {
                        this.Add1.Header = "Remove From Cluster";
                    }
                    else
                    {
                        this.Add1.Header = "Add To Cluster";
                    }
                    this.PopupMenu1.HorizontalOffset = menuPnt.X;
                    this.PopupMenu1.VerticalOffset = menuPnt.Y;
                    this.PopupMenu1.IsOpen = true;
                }
            }
            else
            {
                this.MapPanel1.SetLineStat(eLineStat.lsRubberBand, pt);
            }
        }

        /// <summary>
        /// Returns the panel to its ready state and normalises the dragged rectangle so x1&lt;=x2
        /// and y1&lt;=y2, whichever corner the drag began from. It then adds every signal node
        /// inside the rectangle, edges included. IDs are scanned from 1 to mMaxNodeId, and gaps are
        /// skipped by the null check. Adding without toggling keeps existing members in the
        /// cluster.
        /// </summary>
        public void MapPanel1Rubber(object Sender, LineInfo li)
        {
            CoreNode nd;
            int i = 0;
            this.MapPanel1.SetLineStat(eLineStat.lsReady, SynTimeClusterFrmUnit.zeroPt);
            if (li.x1 > li.x2)
            {
                GrapHelpUnitUnit.SwapI(ref li.x1, ref li.x2);
            }
            if (li.y1 > li.y2)
            {
                GrapHelpUnitUnit.SwapI(ref li.y1, ref li.y2);
            }
            for (i = 1; i <= this.net.mMaxNodeId; i++)
            {
                nd = this.net.NetNode(i);
                if (nd != null && nd is CoreSignal && nd.mCNodePoint.x >= li.x1 && nd.mCNodePoint.x <= li.x2 && nd.mCNodePoint.y >= li.y1 && nd.mCNodePoint.y <= li.y2)
                {
                    this.AddToList(i, false);
                }
            }
        }

        /// <summary>
        /// Keeps the zoom-window and hand-tool buttons checked only while the panel is in a
        /// matching mode.
        /// </summary>
        public void MapPanel1SetStatus(object Sender, eLineStat ls, string stat, Color clr, bool bSetStat)
        {
            switch (ls)
            {
                case eLineStat.lsZoomBox2:
                case eLineStat.lsZoomBox1:
                    this.ZoomWin.IsChecked = true;
                    break;
                case eLineStat.lsPan:
                case eLineStat.lsPanDrag:
                    this.HandTool.IsChecked = true;
                    break;
                default:
                    this.HandTool.IsChecked = false;
                    this.ZoomWin.IsChecked = false;
                    break;
            }
        }

        /// <summary>
        /// Repaints after every zoom because the scene and highlights are drawn for the current
        /// mapping.
        /// </summary>
        public void MapPanel1ZoomMap(System.Object Sender, PointInfo pt, int scle)
        {
            this.PaintTimingClusterMap();
        }

        public void ZoomAllClick(object Sender, RoutedEventArgs e)
        {
            this.MapPanel1.ZoomAll();
        }

        public void ZoomInBtnClick(object Sender, RoutedEventArgs e)
        {
            this.MapPanel1.ZoomInClick(Sender);
        }

        public void ZoomOutBtnClick(object Sender, RoutedEventArgs e)
        {
            this.MapPanel1.ZoomOutClick(Sender);
        }

        /// <summary>
        /// Offers the current scale multiplied by 25 for editing. If the prompt is accepted, the
        /// entry is parsed within the unit's limits and divided by 25 again for DoZoomScale. The
        /// division is integer, so parsed values of 1000 and 1024 both give a scale of 40.
        /// </summary>
        public void ZoomScaleClick(object Sender, RoutedEventArgs e)
        {
            string s1 = string.Empty; int n = 0; bool res1;

            if (this.net.mIsMetric)
            {
                n = this.MapPanel1.GetScle() * 25;
                s1 = GrapHelpUnitUnit.formatDecL(n, 1);
                if (this.InputQuery(SynNetworkSModel.AppTitle(), "Scale Map.  Enter Number of Meters per Inch", ref s1))
                {
                    n = GrapHelpUnitUnit.GetLong(s1, 1, 150, 36000, out res1);
                    this.MapPanel1.DoZoomScale(n / 25);
                }
            }
            else
            {
                n = this.MapPanel1.GetScle() * 25;
                s1 = GrapHelpUnitUnit.formatDecL(n, 0);
                if (this.InputQuery(SynNetworkSModel.AppTitle(), "Scale Map.  Enter Number of Feet per Inch", ref s1))
                {
                    n = GrapHelpUnitUnit.GetLong(s1, 0, 50, 12000, out res1);
                    this.MapPanel1.DoZoomScale(n / 25);
                }
            }
        }

        /// <summary>
        /// Arms the two-step zoom box; the panel reports progress through MapPanel1SetStatus.
        /// </summary>
        public void ZoomWinClick(object Sender, RoutedEventArgs e)
        {
            this.MapPanel1.SetLineStat(eLineStat.lsZoomBox1, SynTimeClusterFrmUnit.zeroPt);
        }

        #endregion  //control events

        #region "  Control's functions  "

        /// <summary>
        /// If i is already a member, it is removed only when bToggle is set, and its colour is
        /// reset to opaque white. A new member keeps its colour unless another member already has
        /// that same colour. In that case it takes the first of the seven pastels that no other
        /// member uses, inside an undoable transaction flagged as a map-view change. If all seven
        /// pastels are taken, the duplicate colour stays.
        /// </summary>
        private void AddToList(int i, bool bToggle)
        {
            // One flag per pastel, set when another member already shows it.
            bool[] u = new bool[7];
            bool match = false;
            int j, id, cl;
            CoreNode nd;

            if (nodes.IntegerValueListIndex(i) >= 0)
            {
                if (bToggle)
                {
                    this.nodes.RemoveAt(this.nodes.IntegerValueListIndex(i));
                    this.PaintTimingClusterMap();
                    nd = this.net.NetNode(i);
                    nd.reprColor = new SynchroColor(255, 255, 255, 255);
                    this.FillListBox();
                }
            }
            else
            {
                this.nodes.AddIntegerValueToList(i);
                nd = this.net.NetNode(i);
                match = false;
                for (j = (0); j < (7); j++)
                {
                    u[j] = false;
                }//for
                // Skips i itself, which was just appended, so only the other members are compared.
                for (j = (0); j <= nodes.Len() - 1; j++)
                {
                    id = this.nodes.GetListIntegerValue(j);
                    if (id != i)
                    {
                        if (this.net.NetNode(id).reprColor == nd.reprColor)
                        {
                            match = true;
                        }
                        for (cl = 0; cl < 7; cl++)
                        {
                            if (this.net.NetNode(id).reprColor == SynTimeClusterFrmUnit.pastels[cl])
                            {
                                u[cl] = true;
                            }
                        } //for
                    }
                }//for
                if (match) //find unused color
                {
                    for (j = 0; j < 7; j++)
                    {
                        if (!u[j])
                        {

                            this.net.BeginTrans(true);
                            nd.SaveForUndo();
                            nd.reprColor = SynTimeClusterFrmUnit.pastels[j];
                            SetOf<ChangeEnumsSetEnum> changes = default(SetOf<ChangeEnumsSetEnum>);
                            changes.Add(ChangeEnumsSetEnum.dirMapView);
                            nd.AddToNodeCurrentChanges(changes);
                            this.net.EndTrans();
                            break;
                        }
                    }
                }
                // Repaint and list refresh follow the add and any colour change, so the map and
                // list stay in step with nodes.
                this.PaintTimingClusterMap();
                this.FillListBox();
            }
        }


        /// <summary>
        /// Sorts nodes before listing so that list positions and node indices stay aligned for the
        /// list handlers.
        /// </summary>
        private void FillListBox()
        {
            CoreNode nd;
            int i = 0;
            this.nodes.Sort();
            this.ListBox1.Items.Clear();
            for (i = (0); i <= this.nodes.Len() - 1; i++)
            {
                nd = this.net.NetNode(this.nodes.GetListIntegerValue(i));
                this.ListBox1.Items.Add(nd.GetIntNameEx(true));
            }
        }

        /// <summary>
        /// Draws a filled circle in each member's colour, centred on the node, with a half-width of
        /// 1.5 times the intersection radius. A radius of 20 gives delt 30 and a 60-by-60 world
        /// box. Top is y+delt because world Y grows upward.
        /// </summary>
        private void paintHighlights(WorldInfo wi)
        {
            RectInfo ri;
            int delt = 0;
            int i = 0;
            ri = new RectInfo();
            i = 0;
            delt = this.net.mInrtersectionRadius * 3 / 2;
            wi.mWorldOutputHandle.penSize = 0f;
            for (i = 0; i <= this.nodes.Len() - 1; i++)
            {
                CoreNode nd = this.net.NetNode(this.nodes.GetListIntegerValue(i));
                wi.mWorldOutputHandle.brush = nd.reprColor.ToWindowsMediaColor();
                ri.L = nd.mCNodePoint.x - delt;
                ri.t = nd.mCNodePoint.y + delt;
                ri.r = nd.mCNodePoint.x + delt;
                ri.b = nd.mCNodePoint.y - delt;
                LineCalcGraphics.DrawWorldEllipse(wi, ri);
            } //for
        }

        /// <summary>
        /// Clears the panel canvas to the first terrain colour and creates the network scene if
        /// none exists. It then paints the scene, draws member highlights over it and finishes the
        /// panel draw, marking the panel valid.
        /// </summary>
        private void PaintTimingClusterMap()
        {
            WorldInfo wi;
            WorldInfo mapwi;
            Direct2DImage ds = MapPanel1.direct2DCanvas;

            wi = new WorldInfo();
            mapwi = new WorldInfo();
            Rect repaintRect = new Rect();

            MapPanel1.SetWorldToScreenMapping(ref mapwi);
            mapwi.mWorldOutputHandle.canvas = ds;

            paintHighlights(mapwi);

            repaintRect.X = 0;
            repaintRect.Y = 0;
            repaintRect.Width = MapPanel1.mMapPanelImage.Width;
            repaintRect.Height = MapPanel1.mMapPanelImage.Height;

            ds.D2dContext.Clear(Direct2DImage.ColorToRawColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 0].IntToColor()));
            //Check for not initialized scene and create it
            if (SynchroStudio.Graphics.NetManagerHelper.gNetManager.NetworkScene == null)
            {
                SynchroStudio.Graphics.NetManagerHelper.gNetManager.CreateScene();
            }//if
            if (SynchroStudio.Graphics.NetManagerHelper.gNetManager.NetworkScene != null)
            {
                // Bounds and divisor are multiplied by the same factor of ten, so the scene
                // receives a mapping whose coordinates are ten times those of the map.
                wi = mapwi;
                wi.mWorldToOutputDiv = wi.mWorldToOutputDiv * 10;
                wi.mWorldLeft = (int)Math.Round((Convert.ToDouble(mapwi.mWorldLeft * 10)), MidpointRounding.ToEven);
                wi.mWorldRight = (int)Math.Round((Convert.ToDouble(mapwi.mWorldRight * 10)), MidpointRounding.ToEven);
                wi.mWorldTop = (int)Math.Round((Convert.ToDouble(mapwi.mWorldTop * 10)), MidpointRounding.ToEven);
                wi.mWorldBottom = (int)Math.Round((Convert.ToDouble(mapwi.mWorldBottom * 10)), MidpointRounding.ToEven);
                SynchroStudio.Graphics.NetManagerHelper.gNetManager.NetworkScene.PaintScene(wi, ds, 13, Colors.Transparent);
            }

            // Highlights are drawn after the scene so they sit on top of it.
            paintHighlights(mapwi);


            MapPanel1.FinishDraw();
            MapPanel1.Invalid = false;
        }

        /// <summary>
        /// Opens the colour grid at the given screen point, starting from the node's current
        /// colour. Only an accepted choice is written, inside an undoable transaction flagged as a
        /// map-view change, and then the map and list are refreshed.
        /// </summary>
        private void SetColor(int i, Point pt)
        {
            Color newColor = Colors.Transparent;
            CoreNode nd = this.net.NetNode(i);

            newColor = nd.reprColor.ToWindowsMediaColor();
            this.colsel = new SynColorSelFrm();
            if (this.colsel.Show2(ref newColor, TGridOrdering.go13x24, pt))
            {
                this.net.BeginTrans(true);
                nd.SaveForUndo();
                nd.reprColor = new SynchroColor(newColor.A, newColor.R, newColor.G, newColor.B);
                SetOf<ChangeEnumsSetEnum> changes = default(SetOf<ChangeEnumsSetEnum>);
                changes.Add(ChangeEnumsSetEnum.dirMapView);
                nd.AddToNodeCurrentChanges(changes);
                this.net.EndTrans();
                this.PaintTimingClusterMap();
                this.FillListBox();
            }
        }

        /// <summary>
        /// Loads a_tp's nodes, frames the map on them and runs the dialog modally. On a true result
        /// that passes the licence check, it rewrites plan membership to match the final selection.
        /// </summary>
        public void Show(SynTimePlan a_tp)
        {
            int i, j;
            int c;
            CoreTimePlan ntp, xtp;
            bool badSelect = false;
            int dim;
            int x1, x2, y1, y2, dX;
            PointInfo ptWorld;
            RectInfo netrect;
            CoreNode nd;

            ptWorld = new PointInfo();
            netrect = new RectInfo();
            this.tp = a_tp;
            // Starts from the plan's current family, so accepting an unchanged selection adopts
            // nothing and splits nothing off.
            this.nodes.Clear();
            this.jumpNode = 0;
            for (i = 0; i < this.tp.FNodeCount; i++)
            {
                this.nodes.AddIntegerValueToList(this.tp.FNodeIDs[i]);
            }
            this.net = (SynNetwork)this.tp.GetTimePlanNet();
            x1 = 0;
            x2 = 0;
            y1 = 0;
            y2 = 0;


            // Builds the bounding box of the members; with no members the box stays at the origin.
            for (i = 0; i <= nodes.Len() - 1; i++)
            {
                nd = this.net.NetNode(this.nodes.GetListIntegerValue(i));
                if (i == 0)
                {
                    x1 = nd.mCNodePoint.x;
                    x2 = nd.mCNodePoint.x;
                    y1 = nd.mCNodePoint.y;
                    y2 = nd.mCNodePoint.y;
                }
                else
                {
                    x1 = Math.Min(x1, nd.mCNodePoint.x);
                    x2 = Math.Max(x2, nd.mCNodePoint.x);
                    y1 = Math.Min(y1, nd.mCNodePoint.y);
                    y2 = Math.Max(y2, nd.mCNodePoint.y);
                }
            }

            // Padding around the box, in world units.
            if (this.net.mIsMetric)
            {
                dX = 3000;
            }
            else
            {
                dX = 1000;
            }

            // The map origin is the padded top-left corner, with high Y being the top.
            ptWorld.x = x1 - dX;
            ptWorld.y = y2 + dX;


            // The scale is the larger of the padded width and height, each times 4 and divided by
            // the panel size, so both spans fit. For example, a padded width of 10000 on a
            // 500-wide panel gives 10000*4/500 = 80.
            dim = Math.Max(DelphiFunctions.MulDiv(x2 - x1 + dX * 2, 4, (int)(this.MapPanel1.Width)), DelphiFunctions.MulDiv(y2 - y1 + dX * 2, 4, (int)(this.MapPanel1.Height)));
            netrect.L = net.mNetMinX;
            netrect.r = net.mNetMaxX;
            netrect.t = net.mNetMaxY;
            netrect.b = net.mNetMinY;
            this.MapPanel1.SetPos(ptWorld, dim);
            this.MapPanel1.SetRange(netrect);
            this.FillListBox();
            this.PaintTimingClusterMap();

            // Changes apply only when the dialog returns true, from OK or Jump, and
            // NotAllowedForVersionMessage returns false.
            if (this.ShowDialog() == true && !SynchroStudio.Common.SupportClasses.CommonLicensingUnit.NotAllowedForVersionMessage(true))
            {
                // An empty selection changes nothing.
                if (this.nodes.Len() == 0) { return; }
                // If any member's plan is locked, the method stops before the transaction begins,
                // so no membership is changed.
                for (i = 0; i <= nodes.Len() - 1; i++)
                {
                    nd = this.net.NetNode(this.nodes.GetListIntegerValue(i));
                    xtp = nd.GetTimePlan();
                    if (xtp.timePlanScenario.mTimePlanIsLocked)
                    {
                        SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.ErrorLog.AddError("Cluster", "One of the timings is locked, cant continue.");
                        Close();
                        return;
                    }
                }
                this.net.BeginTrans(true);
                // With one selected node, the node is split into its own plan only when it belongs
                // to tp and tp has other nodes. A node from another plan is left as it is.
                if (this.nodes.Len() == 1) //Special case just leave one in famiily
                {
                    if (this.tp.FNodeCount > 1 && this.tp.iSNodePart(this.nodes.GetListIntegerValue(0)))
                    {
                        this.tp.MakeUnique(this.nodes.GetListIntegerValue(0));
                    }
                }
                else //GENERAL CASE where at least 2 are selected
                {
                    // badSelect marks a selection that is a strict subset of tp, with fewer nodes
                    // than tp and all of them in it. Then tp keeps the selection, and its other
                    // nodes are made unique.
                    badSelect = false;
                    if (this.nodes.Len() < this.tp.FNodeCount)
                    {
                        badSelect = true;
                        for (j = 0; j <= nodes.Len() - 1; j++)
                        {
                            if (!this.tp.iSNodePart(this.nodes.GetListIntegerValue(j)))
                            {
                                badSelect = false;
                            }
                        }
                    }
                    if (badSelect)
                    {
                        // Runs from the last index down, so any shrinking of FNodeIDs by
                        // MakeUnique cannot skip entries still to be visited.
                        for (j = this.tp.FNodeCount - 1; j >= 0; j--)
                        {
                            if (this.nodes.IntegerValueListIndex(this.tp.FNodeIDs[j]) < 0)
                            {
                                this.tp.MakeUnique(this.tp.FNodeIDs[j]);
                            }
                        }
                    }
                    else
                    {
                        // Otherwise the base plan is chosen as the one already holding most of the
                        // selection. It starts from tp with its full node count, and another
                        // member's plan replaces it only if that plan is larger and more of its
                        // nodes are selected. Example: tp has 2 nodes and another plan has 4, of
                        // which 3 are selected; since 4 > 2 and 3 > 2, that plan becomes ntp and c
                        // becomes 3.
                        ntp = this.tp;
                        c = this.tp.FNodeCount;
                        for (j = 0; j <= nodes.Len() - 1; j++)
                        {
                            if (!tp.iSNodePart(this.nodes.GetListIntegerValue(j)))
                            {
                                nd = this.net.NetNode(this.nodes.GetListIntegerValue(j));
                                xtp = nd.GetTimePlan();
                                if (xtp.FNodeCount > c) //New one  has more in the family
                                {
                                    dim = 0;
                                    for (i = 0; i <= xtp.FNodeCount - 1; i++)
                                    {
                                        if (this.nodes.IntegerValueListIndex(xtp.FNodeIDs[i]) >= 0)
                                        {
                                            dim++;
                                        }
                                    }
                                    if (dim > c)
                                    {
                                        ntp = xtp;
                                        c = dim;
                                    }
                                }
                            }
                        }
                        // Selected nodes outside the base plan are adopted into it.
                        for (j = 0; j <= nodes.Len() - 1; j++)
                        {
                            if (!ntp.iSNodePart(this.nodes.GetListIntegerValue(j)))
                            {
                                ((SynTimePlan)ntp).Adopt(this.nodes.GetListIntegerValue(j));
                            }
                        }
                        // Base-plan nodes missing from the selection are then made unique, again
                        // walking from the last index.
                        for (j = ntp.FNodeCount - 1; j >= 0; j--)
                        {
                            if (this.nodes.IntegerValueListIndex(ntp.FNodeIDs[j]) < 0)
                            {
                                ntp.MakeUnique(ntp.FNodeIDs[j]);
                            }
                        }
                    }
                }
                // The jump form opens only after the transaction has ended.
                this.net.EndTrans();
                if (this.jumpNode > 0)
                {
                    SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetCurFormType(), this.jumpNode, 0, false, TFormView.fvUseCurrent);
                }
            }
            // Reached on every path that does not return early, including a cancelled dialog.
            Close();
        }

        #endregion //control's functions

        #endregion

    }
}
