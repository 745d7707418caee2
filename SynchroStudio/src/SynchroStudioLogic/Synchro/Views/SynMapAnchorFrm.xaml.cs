/*
 * A modal dialog that shows the loaded network on a map panel and lets the user set a
 * world-coordinate anchor point. Show stores the network, derives the starting view and scale,
 * fills the X/Y edits from the manager's current anchor and runs ShowDialog; once the panel loads,
 * ShowSynchro applies the view and paints. Clicking the map writes the point, snapped to a node
 * when one is hit, into the edits, and OK makes Show write them back. The edits hold coordinates
 * times 10; the stored anchor holds them divided by 10.
 */
#region Imports

using DevExpress.Xpf.Core;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;
using SynchroStudioCore;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.DataModels;
using static SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit;
using static SynchroStudioCore.Common.SupportClasses.linecalc6Unit;
using SynchroStudioCore.Models.V12.Core;
using static SynchroStudioCore.Synchro.Models.SynNetworkSModel;
using System;

#endregion

namespace SynchroStudio.Synchro.Views
{
    public partial class SynMapAnchorFrm : Window
    {
        /// <summary>
        /// Starting scale and view centre are set by Show and applied by ShowSynchro; net must be
        /// set by Show first, since the handlers that read it do so without a null check.
        /// </summary>
        internal int scleSynchro;
        internal PointInfo mSceneReferencePoint;
        internal SynNetwork net;

        /// <summary>
        /// Routes the panel's extent, zoom, status and mouse-down callbacks here, so every zoom
        /// repaints through PaintBitmapScale.
        /// </summary>
        public SynMapAnchorFrm()
        {
            InitializeComponent();
            MapPanel1.OnFindExts = MapPanel1FindExts;
            MapPanel1.OnZoomMap = MapPanel1ZoomMap;
            MapPanel1.OnSetStatus = MapPanel1SetStatus;
            MapPanel1.OnMapMouseDown = MapPanel1MouseDown;
        }

        /// <summary>
        /// Fills the panel's full-extent rectangle from the network bounds, taking top from the
        /// maximum Y and bottom from the minimum, and returns a view value that differs between
        /// metric and imperial networks.
        /// </summary>
        public void MapPanel1FindExts(object Sender, ref RectInfo r, ref int unView)
        {
            net.FindExts();
            r.L = net.mNetMinX;
            r.r = net.mNetMaxX;
            r.t = net.mNetMaxY;
            r.b = net.mNetMinY;

            if (net.mIsMetric)
            {
                unView = 20000;
            }
            else
            {
                unView = 8000;
            }
        }

        /// <summary>
        /// Redraws the whole map: takes the panel's world-to-screen mapping, clears the canvas to
        /// the first terrain colour, creates and paints the network scene, then finishes the draw
        /// and marks the panel valid.
        /// </summary>
        public void PaintBitmapScale()
        {
            var zero = default(WorldInfo);
            var objWorldInput = default(WorldInfo);
            var myRect = default(Rect);

            var canvas = MapPanel1.direct2DCanvas;
            MapPanel1.SetWorldToScreenMapping(ref objWorldInput);

            objWorldInput.mWorldOutputHandle.canvas = canvas;
            myRect.X = 0;
            myRect.Y = 0;
            myRect.Width = MapPanel1.mMapPanelImage.Width;
            myRect.Height = MapPanel1.mMapPanelImage.Height;

            canvas.D2dContext.Clear(Direct2DImage.ColorToRawColor(
                NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 0].IntToColor()));

            if (NetManagerHelper.gNetManager.NetworkScene == null)
                NetManagerHelper.gNetManager.CreateScene(false);

            // If CreateScene still leaves no scene, painting is skipped and only the cleared
            // background shows.
            if (NetManagerHelper.gNetManager.NetworkScene != null)
            {
                // The scene is painted with a copy of the mapping whose world bounds and divisor
                // are all multiplied by 10, e.g. a left edge of 123 becomes 1230, the same factor
                // the coordinate edits use.
                zero = objWorldInput;
                zero.mWorldToOutputDiv = zero.mWorldToOutputDiv * 10;
                zero.mWorldLeft = (int)Math.Round(Convert.ToDouble(objWorldInput.mWorldLeft * 10), MidpointRounding.ToEven);
                zero.mWorldRight = (int)Math.Round(Convert.ToDouble(objWorldInput.mWorldRight * 10), MidpointRounding.ToEven);
                zero.mWorldTop = (int)Math.Round(Convert.ToDouble(objWorldInput.mWorldTop * 10), MidpointRounding.ToEven);
                zero.mWorldBottom = (int)Math.Round(Convert.ToDouble(objWorldInput.mWorldBottom * 10), MidpointRounding.ToEven);

                NetManagerHelper.gNetManager.NetworkScene.PaintScene(zero, canvas, 13, Colors.Transparent);
            }

            MapPanel1.FinishDraw();
            MapPanel1.Invalid = false;
        }

        public void MapPanel1ZoomMap(object Sender, PointInfo pt, int scle)
        {
            PaintBitmapScale();
        }

        public void ZoomInBtnClick(object Sender, System.Windows.RoutedEventArgs e)
        {
            MapPanel1.ZoomInClick(Sender);
        }

        public void ZoomOutBtnClick(object Sender, System.Windows.RoutedEventArgs e)
        {
            MapPanel1.ZoomOutClick(Sender);
        }

        public void ZoomAllClick(object Sender, System.Windows.RoutedEventArgs e)
        {
            MapPanel1.ZoomAll();
        }

        public void ZoomWinClick(object Sender, System.Windows.RoutedEventArgs e)
        {
            MapPanel1.SetLineStat(eLineStat.lsZoomBox1, SynMapAnchorFrmUnit.zeroPt);
        }

        /// <summary>
        /// Shows the panel's scale times 25 as the default, e.g. a panel scale of 4 shows 100; the
        /// entry is parsed within unit-specific limits and divided by 25 before zooming, and
        /// integer division drops the remainder, so 110 also gives 4.
        /// </summary>
        public void ZoomScaleClick(object Sender, System.Windows.RoutedEventArgs e)
        {
            string S = string.Empty;
            int i = 0;

            bool ScleOK;

            if (net.mIsMetric)
            {
                i = MapPanel1.GetScle() * 25;

                S = formatDecL(i, 1);

                if (this.InputQuery(AppTitle(), "Scale Map.  Enter Number of Meters per Inch", ref S, false))
                {
                    i = GetLong(S, 1, 150, 20 * 1800, out ScleOK) / 25;
                    MapPanel1.DoZoomScale(i);
                }
            }
            else
            {
                i = MapPanel1.GetScle() * 25;

                S = formatDecL(i, 0);

                if (this.InputQuery(AppTitle(), "Scale Map.  Enter Number of Feet per Inch", ref S, false))
                {
                    i = GetLong(S, 0, 50, 20 * 600, out ScleOK) / 25;
                    MapPanel1.DoZoomScale(i);
                }
            }
        }

        public void ZoomPrevClick(object Sender, System.Windows.RoutedEventArgs e)
        {
            MapPanel1.ZoomPrevClick(Sender);
        }

        /// <summary>
        /// Zoom-box states check ZoomWin, pan states check HandTool, and any other state unchecks
        /// both.
        /// </summary>
        public void MapPanel1SetStatus(object Sender, eLineStat ls, string stat, Color clr, bool bSetStat)
        {
            switch (ls)
            {
                default:
                    ZoomWin.IsChecked = false;
                    HandTool.IsChecked = false;
                    break;
                case eLineStat.lsZoomBox1:
                case eLineStat.lsZoomBox2:
                    ZoomWin.IsChecked = true;
                    break;
                case eLineStat.lsPan:
                case eLineStat.lsPanDrag:
                    HandTool.IsChecked = true;
                    break;
            }
        }

        public void MapPanel1MouseDown(object Sender,
                                       eLineStat ls,
                                       System.Windows.Input.MouseButton Button,
                                       PointInfo pt,
                                       System.Windows.Point devPT)
        {
            // Snaps to a node's centre point when NodeInPoint returns a positive index, then shows
            // the point times 10, e.g. an x of 512 shows as 5120.
            int i = 0;
            i = net.NodeInPoint(pt);
            if (i > 0)
            {
                pt = net.NetNode(i).mCNodePoint;
            }

            mWorldXEdit.Value = pt.x * 10;
            mWorldYEdit.Value = pt.y * 10;
        }

        /// <summary>
        /// Ctrl+C enters copy mode, Ctrl+S opens the scale prompt and W starts a zoom box with or
        /// without modifiers; every key is then passed on to the panel.
        /// </summary>
        public void FormKeyDown(object Sender, System.Windows.Input.KeyEventArgs e)
        {
            var key = e.Key;

            if (key == Key.C)
            {
                if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                {
                    MapPanel1.SetLineStat(eLineStat.lsCopyMode, SynMapAnchorFrmUnit.zeroPt);
                }
            }
            else if (key == Key.S)
            {
                if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                {
                    ZoomScaleClick(this, new RoutedEventArgs());
                }
            }
            else if (key == Key.W)
            {
                ZoomWinClick(this, new RoutedEventArgs());
            }

            MapPanel1.CheckKeyDown(Sender, ref e);
        }

        /// <summary>
        /// Any state other than lsPan, including lsPanDrag, switches to pan.
        /// </summary>
        public void HandToolClick(object Sender, System.Windows.RoutedEventArgs e)
        {
            if (MapPanel1.LineStat == eLineStat.lsPan)
            {
                MapPanel1.SetLineStat(eLineStat.lsReady, SynMapAnchorFrmUnit.zeroPt);
            }
            else
            {
                MapPanel1.SetLineStat(eLineStat.lsPan, SynMapAnchorFrmUnit.zeroPt);
            }
        }

        /// <summary>
        /// Runs when the panel has loaded, after Show has set net, mSceneReferencePoint and
        /// scleSynchro; it centres the panel at that point and scale, limits it to the network
        /// bounds and paints.
        /// </summary>
        private void ShowSynchro()
        {
            var r = default(RectInfo);

            r.L = net.mNetMinX;
            r.r = net.mNetMaxX;
            r.t = net.mNetMaxY;
            r.b = net.mNetMinY;
            MapPanel1.SetPos(mSceneReferencePoint, scleSynchro);
            MapPanel1.SetRange(r);
            PaintBitmapScale();
        }

        public bool Show(SynNetwork a_net)
        {
            var Result = false;
            net = a_net;
            Result = false;
            pt2to3(ref mSceneReferencePoint, net.mNetworkScreenPoint);
            scleSynchro = net.mFeetPer4Points * 3;

            // Metric coordinates are edited with two decimals, others with one.
            var i = 1;

            if (net.mIsMetric)
            {
                i = 2;
            }

            mWorldXEdit.Decimal = i;
            mWorldYEdit.Decimal = i;

            // SIM_INVALID_INTEGER in either coordinate means no anchor is set, so both edits start
            // at 0; an OverflowException while filling them also resets both to 0.
            if (NetManagerHelper.gNetManager.mBingMapAnchorPoint.X != SIM_INVALID_INTEGER && NetManagerHelper.gNetManager.mBingMapAnchorPoint.Y != SIM_INVALID_INTEGER)
            {
                try
                {
                    mWorldXEdit.Value = NetManagerHelper.gNetManager.mBingMapAnchorPoint.X *10;
                    mWorldYEdit.Value = NetManagerHelper.gNetManager.mBingMapAnchorPoint.Y *10;
                }
                catch(OverflowException)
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

            if (net.mIsMetric)
            {
                Label3.Content = "World Coordinates (m)";
            }
            else
            {
                Label3.Content = "World Coordinates (ft)";
            }

            // A null dialog result counts as cancel and leaves the anchor unchanged; on OK each
            // edit is divided by 10 and rounded half to even, e.g. 12345 gives 1234.5 and stores
            // 1234, while 12355 stores 1236.
            if (ShowDialog().GetValueOrDefault())
            {
                NetManagerHelper.gNetManager.mBingMapAnchorPoint.X = (int)Math.Round(mWorldXEdit.Value / 10.0, MidpointRounding.ToEven);
                NetManagerHelper.gNetManager.mBingMapAnchorPoint.Y = (int)Math.Round(mWorldYEdit.Value / 10.0, MidpointRounding.ToEven);
                Result = true;
            }

            Close();
            return Result;
        }

        private void MapPanel1_Loaded(object sender, RoutedEventArgs e)
        {
            ShowSynchro();
        }

        /// <summary>
        /// Setting DialogResult to true makes ShowDialog in Show report OK, so the anchor is saved.
        /// </summary>
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
    }
}
