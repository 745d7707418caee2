/*
 * Lets the user pick a world-coordinate anchor point on a map of the network and stores it in
 * gNetManager.mBingMapAnchorPoint. Show receives the network, sets the reference point, scale and
 * coordinate edits, then runs the window modally. When the map panel loads, ShowSynchro positions
 * the panel and PaintBitmapScale draws the scene. Toolbar buttons and keys drive the panel's zoom
 * and hand modes, and MapPanel1SetStatus keeps the toggle buttons in step with the panel's line
 * state. A map click writes the clicked point, snapped to a node when one is hit, into the edits,
 * which hold ten times the stored coordinate; OK converts back and saves.
 */
using System;
using AdditionalClasses;
using NetManagerUnit;
using GrapHelpUnit;
using SynNetworkSUnit;
using DXFUnit;
using linecalc6;
using MapPanel6;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static NetManagerUnit.NetManagerUnitUnit;
using static GrapHelpUnit.GrapHelpUnitUnit;
using static linecalc6.linecalc6Unit;

namespace SynMapAnchorFrm
{
    public partial class TSIM_SetMapAnchorWnd : System.Windows.Window
    {
        /// <summary>
        /// Scale handed to MapPanel1.SetPos when the panel loads; Show sets it to three times the
        /// network's mFeetPer4Points, so 100 gives 300.
        /// </summary>
        internal int scleSynchro;
        /// <summary>
        /// Scene position the panel is placed at on load, converted by pt2to3 from the network's
        /// screen point in Show.
        /// </summary>
        internal PointInfo mSceneReferencePoint;
        /// <summary>
        /// Network being anchored; it is null until Show runs, and the handlers below dereference
        /// it, so the window is opened through Show.
        /// </summary>
        internal TSNetwork net = null;

        public TSIM_SetMapAnchorWnd()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reports the network's extents through the ref rectangle after FindExts refreshes the min
        /// and max fields read here; the y maximum becomes the top edge and the y minimum the
        /// bottom. unView is also chosen by the network's unit system.
        /// </summary>
        public void MapPanel1FindExts(object Sender, ref RectInfo r, ref int unView)
        {
            this.net.FindExts();
            r.L = this.net.mNetMinX;
            r.r = this.net.mNetMaxX;
            r.t = this.net.mNetMaxY;
            r.b = this.net.mNetMinY;
            if (this.net.mIsMetric)
            {
                unView = 20000;
            }
            else
            {
                unView = 8000;
            }
        }

        /// <summary>
        /// Redraws the map: fills the whole panel image with the first terrain colour, makes sure
        /// the network has a scene, paints the scene over that background, then ends the drawing
        /// and clears the panel's Invalid flag.
        /// </summary>
        public void PaintBitmapScale()
        {
            WorldInfo wi = new WorldInfo();
            WorldInfo oldWI = new WorldInfo();
            Rect gr = new Rect();

            // Reads the panel's current world-to-screen mapping into oldWI, then points its output
            // at the panel's NoEffect canvas so the background and scene are drawn there.
            this.MapPanel1.SetWorldToScreenMapping(ref oldWI);
            System.Windows.Media.DrawingGroup c = this.MapPanel1.canvases[DrawingEffect.NoEffect].Canvas;
            oldWI.mWorldOutputHandle.canvas.Canvas = c; 

            gr.X = 0; gr.Y = 0; gr.Width = this.MapPanel1.mMapPanelImage.Width; gr.Height = this.MapPanel1.mMapPanelImage.Height;
            System.Windows.Media.Brush b = new System.Windows.Media.SolidColorBrush(DelphiFunctions.IntToColor(gNetManager.mNetTerrainItemsColors[0,0]));
            c.Children.Add(new System.Windows.Media.GeometryDrawing(b, null, new System.Windows.Media.RectangleGeometry(gr)));
            // The scene is built on the first paint when the network has none yet; later paints
            // reuse it.
            if (net.mNetworkScene == null)
            {
                net.mNetworkScene = new SIM_Scene();
                gNetManager.MakeNetworkScene(this.net.mNetworkScene, false);
            }

            if (this.net.mNetworkScene != null)
            {
                wi = oldWI;
                // wi is set from oldWI and then the divisor and all four world edges are
                // multiplied by 10; for example a left edge of 500 becomes 5000 and a divisor of 4
                // becomes 40.
                wi.mWorldToOutputDiv = wi.mWorldToOutputDiv * 10;
                wi.mWorldLeft = (int)Math.Round(Convert.ToDouble(oldWI.mWorldLeft * 10), MidpointRounding.ToEven);
                wi.mWorldRight = (int)Math.Round(Convert.ToDouble(oldWI.mWorldRight * 10), MidpointRounding.ToEven);
                wi.mWorldTop = (int)Math.Round(Convert.ToDouble(oldWI.mWorldTop * 10), MidpointRounding.ToEven);
                wi.mWorldBottom = (int)Math.Round(Convert.ToDouble(oldWI.mWorldBottom * 10), MidpointRounding.ToEven);

                this.net.mNetworkScene.PaintScene(wi, c, 13, System.Windows.Media.Colors.Transparent);
            }
            // Drawing is finished here whether or not a scene was painted.
            this.MapPanel1.FinishDraw();
            this.MapPanel1.Invalid = false;
        }

        /// <summary>
        /// Any zoom change repaints the whole scene; the point and scale arguments are not used.
        /// </summary>
        public void MapPanel1ZoomMap(object Sender, PointInfo pt, int scle)
        {
            this.PaintBitmapScale();
        }

        public void ZoomInBtnClick(object Sender, RoutedEventArgs e)
        {
            MapPanel1.ZoomInClick(Sender);
        }

        public void ZoomOutBtnClick(object Sender, RoutedEventArgs e)
        {
            MapPanel1.ZoomOutClick(Sender);
        }

        public void ZoomAllClick(object Sender, RoutedEventArgs e)
        {
            MapPanel1.ZoomAll();
        }

        /// <summary>
        /// Puts the panel in zoom-window mode; the panel's status callback then checks the ZoomWin
        /// button.
        /// </summary>
        public void ZoomWinClick(object Sender, RoutedEventArgs e)
        {
            this.MapPanel1.SetLineStat(eLineStat.lsZoomW, SynMapAnchorFrmUnit.zeroPt);
        }

        /// <summary>
        /// Shows the current scale as panel scale times 25 and applies what the user enters divided
        /// by 25. Example: a panel scale of 6 is shown as 150; entering 110 parses through GetLong
        /// and zooms to 110 / 25 = 4, because integer division drops the remainder. The metric and
        /// non-metric branches differ only in prompt text and the arguments passed to formatDecL
        /// and GetLong; cancelling leaves the scale unchanged.
        /// </summary>
        public void ZoomScaleClick(object Sender, RoutedEventArgs e)
        {
            string s = string.Empty;
            int scl = 0;
            if (this.net.mIsMetric)
            {
                scl = MapPanel1.GetScle() * 25;
                s = GrapHelpUnitUnit.formatDecL(scl, 1);
                if (DelphiFunctions.InputQuery(this, SynNetworkSUnitUnit.AppTitle(), "Scale Map.  Enter Number of Meters per Inch", ref s, false))
                {
                    scl = GrapHelpUnitUnit.GetLong(s, 1, 150, 36000, false);
                    MapPanel1.DoZoomScale(scl / 25);
                }
            }
            else
            {
                scl = MapPanel1.GetScle() * 25;
                s = GrapHelpUnitUnit.formatDecL(scl, 0);
                if (DelphiFunctions.InputQuery(this, SynNetworkSUnitUnit.AppTitle(), "Scale Map.  Enter Number of Feet per Inch", ref s, false))
                {
                    scl = GrapHelpUnitUnit.GetLong(s, 0, 50, 12000, false);
                    MapPanel1.DoZoomScale(scl / 25);
                }
            }
        }

        public void ZoomPrevClick(object Sender, RoutedEventArgs e)
        {
            MapPanel1.ZoomPrevClick(Sender);
        }

        /// <summary>
        /// Mirrors the panel's line state on the two toggle buttons: zoom-window states check
        /// ZoomWin and hand-tool states check HandTool, each returning at once without touching the
        /// other button; any other state unchecks both.
        /// </summary>
        public void MapPanel1SetStatus(object Sender, eLineStat ls, string stat, System.Windows.Media.Color clr, bool bSetStat)
        {
            switch (ls)
            {
                case eLineStat.lsZoomW:
                case eLineStat.lsZoomWOut:
                    this.ZoomWin.IsChecked = true;
                    return;
                case eLineStat.lsHandTool:
                case eLineStat.lsHandToolDrag:
                    this.HandTool.IsChecked = true;
                    return;
            }
            this.ZoomWin.IsChecked = false;
            this.HandTool.IsChecked = false;
        }

        /// <summary>
        /// NodeInPoint looks for a node at the clicked point; a result above zero replaces the
        /// point with that node's point, snapping the anchor to it. The edits receive ten times the
        /// coordinates, so x 1234 shows as 12340, which Show divides back on OK.
        /// </summary>
        public void MapPanel1MouseDown(object Sender, eLineStat ls, System.Windows.Input.MouseButton Button, PointInfo pt, System.Windows.Point devPT)
        {
            int num = 0;
            num = this.net.NodeInPoint(pt);
            if (num > 0)
            {
                pt = this.net.NetNode(num).mCNodePoint;
            }
            mWorldXEdit.Value = (pt.x * 10);
            mWorldYEdit.Value = (pt.y * 10);
        }

        /// <summary>
        /// Ctrl+C enters centre mode, Ctrl+S opens the scale prompt, and W with or without
        /// modifiers enters zoom-window mode; C or S without Ctrl match no case. Every key, handled
        /// here or not, is then passed to the panel's CheckKeyDown.
        /// </summary>
        public void FormKeyDown(object Sender, System.Windows.Input.KeyEventArgs e)
        {
            Key key = e.Key;
            switch (key)
            {
                case Key.C when Keyboard.Modifiers.HasFlag(ModifierKeys.Control):
                    this.MapPanel1.SetLineStat(eLineStat.lsCenter, SynMapAnchorFrmUnit.zeroPt);
                    break;
                case Key.S when Keyboard.Modifiers.HasFlag(ModifierKeys.Control):                    
                    ZoomScaleClick(this, new RoutedEventArgs());
                    break;
                case Key.W:                  
                    ZoomWinClick(this, new RoutedEventArgs());
                    break;
            }
            MapPanel1.CheckKeyDown(Sender, ref e);
        }

        /// <summary>
        /// Toggles the hand tool: a click while it is active returns the panel to lsNone.
        /// </summary>
        public void HandToolClick(object Sender, RoutedEventArgs e)
        {
            if (MapPanel1.LineStat == eLineStat.lsHandTool)
            {
                MapPanel1.SetLineStat(eLineStat.lsNone, SynMapAnchorFrmUnit.zeroPt);
                return;
            }
            MapPanel1.SetLineStat(eLineStat.lsHandTool, SynMapAnchorFrmUnit.zeroPt);
        }

        /// <summary>
        /// Runs from MapPanel1_Loaded, after Show has set net, mSceneReferencePoint and
        /// scleSynchro: the panel is placed at the reference point and scale, bounded by the
        /// network extents, then painted.
        /// </summary>
        private void ShowSynchro()
        {
            RectInfo r = new RectInfo();
            r.L = net.mNetMinX;
            r.r = net.mNetMaxX;
            r.t = net.mNetMaxY;
            r.b = net.mNetMinY;

            this.MapPanel1.SetPos(mSceneReferencePoint, scleSynchro);
            this.MapPanel1.SetRange(r);
            this.PaintBitmapScale();
        }

        /// <summary>
        /// Modal entry point that returns true only when the dialog closes with a true result; in
        /// that case the edits are divided by 10 and rounded half to even into mBingMapAnchorPoint,
        /// so 12345 becomes 1234.5 and then 1234. Any other outcome returns false and leaves the
        /// anchor as it was.
        /// </summary>
        public bool Show(TSNetwork a_net)
        {
            bool Show = false;
            int unView = 0;

            this.net = a_net;
            Show = false;
            pt2to3(ref this.mSceneReferencePoint, this.net.mNetworkScreenPoint);
            this.scleSynchro = this.net.mFeetPer4Points * 3;

            // unView is reused here as the Decimal setting for both edits: 1 for non-metric
            // networks, 2 for metric ones.
            unView = 1;
            if (this.net.mIsMetric)
                unView = 2;

            mWorldXEdit.Decimal = unView;
            mWorldYEdit.Decimal = unView;

            // An anchor with either coordinate equal to SIM_INVALID_INTEGER counts as unset, and
            // both edits start at 0.
            if (gNetManager.mBingMapAnchorPoint.X != SIM_INVALID_INTEGER 
                && gNetManager.mBingMapAnchorPoint.Y != SIM_INVALID_INTEGER)
            {
                // If setting the scaled anchor values raises OverflowException, both edits fall
                // back to 0 instead of the dialog failing.
                try
                {
                    mWorldXEdit.Value = ((int)gNetManager.mBingMapAnchorPoint.X * 10);
                    mWorldYEdit.Value = ((int)gNetManager.mBingMapAnchorPoint.Y * 10);
                }
                catch (OverflowException)
                {
                    
                    mWorldXEdit.Value = 0;
                    mWorldYEdit.Value = 0;
                }
                
            }

            else
            {
                mWorldXEdit.Value = 0;
                mWorldYEdit.Value = 0;
            }

            if (this.net.mIsMetric)
            {
                Label3.Content = "World Coordinates (m)";
            }
            else
            { 
                Label3.Content = "World Coordinates (ft)";
            }

            // Blocks until the window closes; MapPanel1_Loaded fires during this call, which is
            // why every field above is set first.
            bool? result = this.ShowDialog();
            if (result == true)
            {
                gNetManager.mBingMapAnchorPoint.X = (int)Math.Round(mWorldXEdit.Value / 10.0, MidpointRounding.ToEven);
                gNetManager.mBingMapAnchorPoint.Y = (int)Math.Round(mWorldYEdit.Value / 10.0, MidpointRounding.ToEven);
                Show = true;
            }
            this.Close();
            return Show;
        }

        private void MapPanel1_Loaded(object sender, RoutedEventArgs e)
        {
            ShowSynchro();
        }

        /// <summary>
        /// Setting DialogResult to true makes ShowDialog in Show return true, so the anchor gets
        /// saved.
        /// </summary>
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
    }
}
