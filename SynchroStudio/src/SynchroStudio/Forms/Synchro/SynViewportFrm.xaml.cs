/*
 * A WPF window that shows a map of the current network, drawn into the MapPanel control.
 * FormCreate takes the network from the global current net. PaintViewport redraws the map when
 * MapPanel reports a zoom, when the window is resized or when Redraw is called. It builds and
 * caches the network scene on first use and paints it with a world mapping ten times that of the
 * panel. Toolbar handlers drive zoom, pan and scale through MapPanel, and AddToViewport frames a
 * given line with a margin. FormClose takes this window out of the main form's viewport list and
 * refreshes that form's menu state.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace SynViewportFrm
{
    public partial class TfrmViewport : Window
    {
        /// <summary>
        /// Pin state toggled by sbPinClick; Topmost itself is only raised in
        /// Window_PreviewLostKeyboardFocus, while unpinning clears it at once.
        /// </summary>
        public bool _isTopMost;
        /// <summary>
        /// Set in FormCreate; the paint, extent and scale handlers all dereference it, so they rely
        /// on FormCreate having run first.
        /// </summary>
        internal SynNetworkSUnit.TSNetwork _net;

        public TfrmViewport()
        {
            InitializeComponent();
        }

        public void FormClose(object Sender, EventArgs e)
        {
            int I;
            if (SynMainFrm.SynMainFrmUnit.frmSynchroMain != null)
            {
                // Walks backwards so Delete(I) cannot shift entries not yet checked, and removes
                // every entry pointing at this window rather than just the first.
                for (I = SynMainFrm.SynMainFrmUnit.frmSynchroMain.FViewPorts.Count - 1; I >= 0; I--)
                {
                    if ((SynMainFrm.SynMainFrmUnit.frmSynchroMain.FViewPorts.Objects[I].Value as TfrmViewport) == this)
                        SynMainFrm.SynMainFrmUnit.frmSynchroMain.FViewPorts.Delete(I);
                }
                SynMainFrm.SynMainFrmUnit.frmSynchroMain.DoCheckViewportMenuStatus();
            }
        }

        public void FormCreate(object Sender, RoutedEventArgs e)
        {
            _net = (SynNetworkSUnit.TSNetwork)CommonConstants.CommonConstantsUnit.gCurrentNet;
        }

        public void FormMouseWheel(object Sender, MouseWheelEventArgs e)
        {
            if (e.Delta < 0)
                MapPanel.ZoomOutClick(Sender);
            else
                MapPanel.ZoomInClick(Sender);

            e.Handled = true;
        }

        /// <summary>
        /// Reports the network's bounds after recomputing them with FindExts; top takes the maximum
        /// Y and bottom the minimum, so world Y grows upward.
        /// </summary>
        public void MapPanelFindExts(object Sender, ref linecalc6.RectInfo r, ref int unView)
        {
            _net.FindExts();
            r.L = _net.mNetMinX;
            r.r = _net.mNetMaxX;
            r.t = _net.mNetMaxY;
            r.b = _net.mNetMinY;

            if (_net.mIsMetric)
                unView = 20000;
            else
                unView = 8000;
        }

        /// <summary>
        /// Used by AddToViewport to choose the larger of the two axis ratios.
        /// </summary>
        private int Max(int I, int J)
        {
            int A = 0;
            if (I > J)
                A = I;
            else
                A = J;

            return A;
        }

        private int Min(int I, int J)
        {
            int A = 0;
            if (I < J)
                A = I;
            else
                A = J;

            return A;
        }

        public void PaintViewport()
        {
            linecalc6.WorldInfo wInfo = default(linecalc6.WorldInfo);
            linecalc6.WorldInfo wInfoBase = default(linecalc6.WorldInfo);
            // The same None-effect canvas entry is also handed to wInfoBase below, so the scene
            // and the background land in one drawing group.
            DrawingGroup oCanvas = MapPanel.canvases[linecalc6.DrawingEffect.None].Canvas;

            MapPanel.SetWorldToScreenMapping(ref wInfoBase);
            wInfoBase.mWorldOutputHandle.canvas = MapPanel.canvases[linecalc6.DrawingEffect.None];

            Brush BackgroundColor = new SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[0, 0]));

            // Clearing first stops drawings from piling up across repaints; the background
            // rectangle goes in before the scene so the scene is drawn over it.
            oCanvas.Children.Clear();
            oCanvas.Children.Add(new GeometryDrawing(BackgroundColor, null, MapPanel.sizeRect));

            // The scene is built lazily once and cached on _net; later repaints reuse it until
            // something resets mNetworkScene.
            if (_net.mNetworkScene == null)
            {
                _net.mNetworkScene = new DXFUnit.SIM_Scene();
                NetManagerUnit.NetManagerUnitUnit.gNetManager.MakeNetworkScene(_net.mNetworkScene, false);
            }

            if (_net.mNetworkScene != null)
            {
                wInfo = wInfoBase;

                // Divisor and all four bounds are scaled by ten together, so the ratio stays
                // consistent; for example a left bound of 1500 becomes 15000.
                wInfo.mWorldToOutputDiv = wInfo.mWorldToOutputDiv * 10;
                wInfo.mWorldLeft = (int)Math.Round(Convert.ToDouble(wInfoBase.mWorldLeft * 10));
                wInfo.mWorldRight = (int)Math.Round(Convert.ToDouble(wInfoBase.mWorldRight * 10));
                wInfo.mWorldTop = (int)Math.Round(Convert.ToDouble(wInfoBase.mWorldTop * 10));
                wInfo.mWorldBottom = (int)Math.Round(Convert.ToDouble(wInfoBase.mWorldBottom * 10));

                _net.mNetworkScene.PaintScene(wInfo, oCanvas, 13, Colors.Transparent);
            }

            MapPanel.FinishDraw();

            // Marks the panel as up to date once FinishDraw has applied the drawing.
            MapPanel.Invalid = false;
        }

        public void sbPinClick(object Sender, RoutedEventArgs e)
        {
            // Pinning only sets the flag; the window becomes topmost the next time it loses
            // keyboard focus.
            if (!_isTopMost)
            {
                _isTopMost = true;
            }
            else
            {
                _isTopMost = false;
                Topmost = false;
            }
        }

        public void MapPanelZoomMap(object Sender, linecalc6.PointInfo pt, int scle)
        {
            PaintViewport();
        }

        public void sbZoomAllClick(object Sender, RoutedEventArgs e)
        {
            MapPanel.ZoomAll();
        }

        public void sbZoomInClick(object Sender, RoutedEventArgs e)
        {
            MapPanel.ZoomInClick(Sender);
        }

        public void sbZoomOutClick(object Sender, RoutedEventArgs e)
        {
            MapPanel.ZoomOutClick(Sender);
        }

        public void sbHandClick(object Sender, RoutedEventArgs e)
        {
            // Acts as a toggle: pressing the hand again while dragging returns to no line mode.
            if (MapPanel.LineStat == MapPanel6.eLineStat.elsDrag)
                MapPanel.SetLineStat(MapPanel6.eLineStat.elsNone, SynViewportFrmUnit.zeroPt);
            else
                MapPanel.SetLineStat(MapPanel6.eLineStat.elsDrag, SynViewportFrmUnit.zeroPt);
        }

        public void sbZoomWinClick(object Sender, RoutedEventArgs e)
        {
            MapPanel.SetLineStat(MapPanel6.eLineStat.elsZoomIn, SynViewportFrmUnit.zeroPt);
        }

        public void sbZoomScaleClick(object Sender, RoutedEventArgs e)
        {
            string Sz;
            int s;

            Sz = string.Empty;
            if (_net.mIsMetric)
            {
                // GetScle times 25 gives the distance per inch shown to the user; a scale of 40
                // shows 1000.
                s = MapPanel.GetScle() * 25; // Meters per inch
                Sz = Convert.ToString(GrapHelpUnit.GrapHelpUnitUnit.formatDecL(s, 1));
                if (AdditionalClasses.DelphiFunctions.InputQuery(this, Convert.ToString(SynNetworkSUnit.SynNetworkSUnitUnit.AppTitle()), "Scale Map.  Enter Number of Meters per Inch", ref Sz, false))
                {
                    s = GrapHelpUnit.GrapHelpUnitUnit.GetLong(Sz, 1, 150, 36000, false); // Meters per inch
                    // Integer division truncates, so an entry of 1010 gives a scale of 40.
                    MapPanel.DoZoomScale(s / 25);
                }
            }
            else
            {
                s = MapPanel.GetScle() * 25; // Feet per inch
                Sz = Convert.ToString(GrapHelpUnit.GrapHelpUnitUnit.formatDecL(s, 0));
                if (AdditionalClasses.DelphiFunctions.InputQuery(this, Convert.ToString(SynNetworkSUnit.SynNetworkSUnitUnit.AppTitle()), "Scale Map.  Enter Number of Feet per Inch", ref Sz, false))
                {
                    s = GrapHelpUnit.GrapHelpUnitUnit.GetLong(Sz, 0, 50, 12000, false); // Feet per inch
                    MapPanel.DoZoomScale(s / 25);
                }
            }
        }

        public void AddToViewport(linecalc6.LineInfo li)
        {
            linecalc6.PointInfo pt1L = default(linecalc6.PointInfo);
            linecalc6.PointInfo pt2L = default(linecalc6.PointInfo);
            int x, y;
            int unViewTmp, lMarginXY;
            linecalc6.RectInfo rr = default(linecalc6.RectInfo);

            // Normalises the line into a top-left corner (min X, max Y) and a bottom-right corner
            // (max X, min Y), whatever direction it was drawn in.
            pt1L.x = Math.Min(li.x1, li.x2);
            pt1L.y = Math.Max(li.y1, li.y2);
            pt2L.x = Math.Max(li.x1, li.x2);
            pt2L.y = Math.Min(li.y1, li.y2);
            // Find min/max for x and y
            x = pt1L.x;
            y = pt1L.y;
            int rw = pt2L.x;
            int rh = pt2L.y;
            // Add a margin to the screen so background segments are out of view
            if (_net.mIsMetric)
                lMarginXY = 300;
            else
                lMarginXY = 100;

            // Computes the span plus a margin on both sides, times four, divided by the panel's
            // pixel size on each axis, and keeps the larger value so that both axes fit. For
            // example, a width of 1000 with a 300 margin on an 800-pixel panel gives 1600*4/800 =
            // 8.
            unViewTmp = Max(AdditionalClasses.DelphiFunctions.MulDiv(rw - x + lMarginXY * 2, 4, (int)MapPanel.ActualWidth), AdditionalClasses.DelphiFunctions.MulDiv(y - rh + lMarginXY * 2, 4, (int)MapPanel.ActualHeight));

            rr.L = _net.mNetMinX;
            rr.r = _net.mNetMaxX;
            rr.t = _net.mNetMaxY;
            rr.b = _net.mNetMinY;
            // Moves the top-left anchor left and up by one margin, so the line sits inset from the
            // edges.
            pt1L.x = x - lMarginXY;
            pt1L.y = y + lMarginXY;
            MapPanel.SetPos(pt1L, unViewTmp);
            // The scroll range stays the whole network, not just the framed line.
            MapPanel.SetRange(rr);

            // Do final transform of drawing
            MapPanel.FinishDraw();
        }

        public void Redraw()
        {
            PaintViewport();
        }

        private void Window_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Re-applies the pin state whenever focus leaves, which is when pinning takes effect.
            if (_isTopMost)
                Topmost = true;
            else
                Topmost = false;
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The panel is resized first so the repaint uses the new size; before the window has
            // loaded, the repaint is skipped.
            MapPanel.Resize(sender, e);
            if (IsLoaded)
                Redraw();
        }
    }
}
