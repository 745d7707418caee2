/*
 * Renders the network map view with Direct2D. PaintMap clears the canvas and, when a live Bing
 * background is on, works out the geographic center and zoom level from the panel's
 * world-to-screen mapping. It then paints background objects, builds or reuses the network scene
 * and volume diagram, draws the watermark, highlights and attribution, and redraws any viewports.
 * The world info filled by the map panel carries the world rectangle and the Div/Mul ratio that
 * every helper reads. The print helpers derive a page's world rectangle from the screen center and
 * a scale mode, then fold that scale into a pen scale. The selection helpers draw ellipses around
 * selected nodes and an outline of the selected approach, each between BeginDrawEffects and a
 * FinishDrawEffects in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using SharpDX.Direct2D1;
using SharpDX.DirectWrite;
using SharpDX.Mathematics.Interop;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudioCore;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Graphics;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;

using viewBase;
namespace SynchroStudio.Synchro.Views
{
    /// <summary>
    /// Displays a map and network in a child window
    /// </summary>
    public partial class SynMapFrm : SynParentChildForm, IViewFieldCallback
    {
        /// <summary>
        /// Full repaint of the map panel that returns at once when there is no network. Layering
        /// follows call order: the clear and back objects come first, then the scene and diagram,
        /// then highlights and the Bing label on top.
        /// </summary>
        private void PaintMap()
        {
            Scene scene;
            bool is_far = false;
            SynchroStudioCore.Synchro.SynNetwork net = GetNet();
            WorldInfo world_info = new WorldInfo();
            WorldInfo canvas_world_info = new WorldInfo();
            Direct2DImage output_handleImage;
            int text_x = 0;
            int text_y = 0;
            int text_width = 0;
            int text_height = 0;
            LatLon map_position;
            LatLon centerof_map_position;
            double raw_world_zoom = 0;
            double bing_zoom = 0;

            if (net == null)
                return;

            // With a live background, stops the asynchronous wait for the live map, sets
            // FIsNetworkPainted, and detaches the load and timeout callbacks before painting.
            if (MapPanel1.LiveBackgroundEnabled)
            {
                MapPanel1.LiveBackground.DisableAsyncWaitForLiveMapReady();
                FIsNetworkPainted = true;
                MapPanel1.LiveBackground.OnLoad = null;
                MapPanel1.LiveBackground.OnLoadTimedOut = null;
            }
            // Fills world_info with the panel's visible world rectangle and the Div/Mul ratio;
            // every later step reads these values.
            MapPanel1.SetWorldToScreenMapping(ref world_info);

            output_handleImage = MapPanel1.direct2DCanvas;
            world_info.mWorldOutputHandle.canvas = MapPanel1.direct2DCanvas;
            bool isBingMap = MapPanel1.LiveBackgroundEnabled;
            if (isBingMap)
            {
                TMeasureUnit meassure_unit = TMeasureUnit.muImperialFt;

                double geoCenterX = 0.0, geoCenterY = 0.0;
                // Center of the visible world rectangle, e.g. left 0 and right 2000 give 1000; it
                // is the point whose latitude and longitude the live map is placed on.
                geoCenterX = (world_info.mWorldRight + world_info.mWorldLeft) / 2.0;
                geoCenterY = (world_info.mWorldTop + world_info.mWorldBottom) / 2.0;
                // Metric networks pass decimeter units to the geo math; the zoom step below
                // matches this by dividing by ten for metric.
                if (net.mIsMetric)
                {
                    meassure_unit = TMeasureUnit.muMetricDm;
                }

                //Map position
                if (GetNet().project.IsLiveBingAnchorSet())
                {
                    raw_world_zoom = GetNet().project.LiveBingAnchorPoint.X;
                    bing_zoom = GetNet().project.LiveBingAnchorPoint.Y;
                    map_position = GetNet().project.LiveBingAnchorLatLon;

                    centerof_map_position = TGeoMath.DestLatLon(map_position, raw_world_zoom, bing_zoom,
                        geoCenterX, geoCenterY, meassure_unit);
                }
                else if (SynMainFrmModel.frmSynchroMain.TmpBingAnchorPoint.IsSet())
                {
                    //If we are using the anchor point created by the user
                    raw_world_zoom = SynMainFrmModel.frmSynchroMain.TmpBingAnchorPoint.X;
                    bing_zoom = SynMainFrmModel.frmSynchroMain.TmpBingAnchorPoint.Y;
                    map_position.Latitude = SynMainFrmModel.frmSynchroMain.TmpBingAnchorPoint.Latitude;
                    map_position.Longitude = SynMainFrmModel.frmSynchroMain.TmpBingAnchorPoint.Longitude;

                    //Also calculate the middle geo point of the map
                    centerof_map_position = TGeoMath.DestLatLon(map_position, raw_world_zoom, bing_zoom,
                        geoCenterX, geoCenterY, meassure_unit);
                }
                else
                {
                    // With no anchor, falls back to the default US coordinates when no geo
                    // location is found. It then stores a temporary anchor tying the rounded world
                    // center (1000.5 rounds to 1000) to that position, so later paints take the
                    // second branch.
                    if (!CommonNetUnit.TryGetGeoLocationLatLon(out centerof_map_position))
                    {
                        centerof_map_position.Latitude = SynchroStudioCore.Common.Constants.CommonConstants.DEFAULT_US_LATITUDE;
                        centerof_map_position.Longitude = SynchroStudioCore.Common.Constants.CommonConstants.DEFAULT_US_LONGITUDE;
                    }

                    //Also set the user created anchor point
                    SynMainFrmModel.frmSynchroMain.TmpBingAnchorPoint =
                        new TAnchorPoint((int)Math.Round(geoCenterX, MidpointRounding.ToEven), (int)Math.Round(geoCenterY, MidpointRounding.ToEven),
                            centerof_map_position.Latitude, centerof_map_position.Longitude);
                }

                //calculate the zoom level
                var networkFeetPerScreenPixel = world_info.mWorldToOutputDiv / (double)world_info.mWorldToOutputMul;
                // Div/Mul is world units per pixel, e.g. 40/4 = 10. Metric divides decimeters by
                // ten to get 1 m; imperial converts feet, giving about 3.05 m. ZoomLevel thus
                // receives meters per pixel at the center latitude.
                if (net.mIsMetric)
                {
                    networkFeetPerScreenPixel /= 10.0;
                }
                else
                {
                    networkFeetPerScreenPixel = TGeoMath.FeetToMeters(networkFeetPerScreenPixel);
                }

                var zoomLevel = TBingMapMath.ZoomLevel(networkFeetPerScreenPixel, centerof_map_position.Latitude);

                MapPanel1.LiveBackground.ZoomLevel = zoomLevel;

                // The live map is recentered only when a project anchor exists, the network has no
                // nodes (mMaxNodeId 0), or the panel's line state is not ready; otherwise only its
                // zoom level changes.
                if (GetNet().project.IsLiveBingAnchorSet() || (GetNet().mMaxNodeId == 0) ||
                    (MapPanel1.LineStat != eLineStat.lsReady))
                {
                    MapPanel1.LiveBackground.CenterPoint = new DevExpress.Xpf.Map.GeoPoint(centerof_map_position.Latitude,
                        centerof_map_position.Longitude);
                }
                
            }

            // The Bing path clears to fully transparent so the live map beneath shows through;
            // otherwise the canvas is filled with the first terrain color.
            if (isBingMap)
            {
                output_handleImage.D2dContext.Clear(new RawColor4(0f, 0f, 0f, 0f));
            }
            else
            {
                var c = SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(NetManagerHelper.gNetManager.mNetTerrainItemsColors[0,0]);
                output_handleImage.D2dContext.Clear(Direct2DImage.ColorToRawColor(c));
            }

            // Back objects resolve relative paths against the project folder with a trailing
            // backslash, or an empty prefix for an unsaved project. mIsUsingBing is passed by
            // reference and decides below whether the attribution is drawn.
            output_handleImage.PaintBackObjList(net.project.mNetBackObjList, world_info,
                net.mIsMetric, string.IsNullOrEmpty(net.project.FileName) ? ""
                : Path.GetDirectoryName(net.project.FileName) + "\\", net.project.BackgroundMapType
                == eBackgroundMapType.bmtOffline, NetManagerHelper.gNetManager.mNetTerrainBitmapVisible, ref this.mIsUsingBing,
                SynchroDesktopSession.ProjectModel.BackObjectsManager as WPFBackObjectsManager);
            // Regenerates link geometry when the scene or diagram is missing. The SetOf `*`
            // intersects the change flags with the new/old and deleted-node flags: any overlap
            // forces a full terrain rebuild, while an empty result allows a partial rebuild.
            if ((NetManagerHelper.gNetManager.NetworkScene == null) || !_volDiagram.IsDiagramCreated)
            {
                SynMainFrmModel.frmSynchroMain.SetStatus("Generating Links", SynchroStudioCore.Common.Constants.CommonConstants.TEMP_BLUE_COLOR.ToInt());
                if ((net.networkScenario.mNetworkChangedFlags * new SetOf<NetworkChangeEnumsSetEnum>
                        {
                            NetworkChangeEnumsSetEnum.NET_CHANGED_NEW_OR_OLD,
                            NetworkChangeEnumsSetEnum.NET_CHANGED_DELETED_NODE,
                            NetworkChangeEnumsSetEnum.NET_CHANGED_DELETED_NODE,
                            NetworkChangeEnumsSetEnum.NET_CHANGED_NEW_OR_OLD
                        }) !=
                        new SetOf<NetworkChangeEnumsSetEnum>())
                {
                    NetManagerHelper.gNetManager.MakeTerrainFromNetwork(false);
                }
                else
                {
                    NetManagerHelper.gNetManager.MakePartialNetwork();
                }
            }

            // Ensures both the scene and the volume diagram exist before painting; an existing
            // scene is kept and only a missing diagram is built.
            if (NetManagerHelper.gNetManager.NetworkScene == null)
            {
                NetManagerHelper.gNetManager.CreateScene(false);
                _volDiagram.MakeDiagramScene(net);
            }
            else
            {
                if (!_volDiagram.IsDiagramCreated)
                {
                    _volDiagram.MakeDiagramScene(net);
                }
            }


            scene = NetManagerHelper.gNetManager.NetworkScene;
            output_handleImage = MapPanel1.direct2DCanvas;
            world_info.mWorldOutputHandle.canvas = MapPanel1.direct2DCanvas;

            // canvas_world_info scales the world rectangle and Div by ten while keeping Mul.
            // Values ten times larger therefore map to the same pixels: with left 150 and Div 40,
            // the canvas gets 1500 and 400.
            canvas_world_info = world_info;

            canvas_world_info.mWorldToOutputDiv = canvas_world_info.mWorldToOutputDiv * 10;
            canvas_world_info.mWorldLeft = (int)Math.Round(Convert.ToDouble(world_info.mWorldLeft * 10), MidpointRounding.ToEven);
            canvas_world_info.mWorldRight = (int)Math.Round(Convert.ToDouble(world_info.mWorldRight * 10), MidpointRounding.ToEven);
            canvas_world_info.mWorldTop = (int)Math.Round(Convert.ToDouble(world_info.mWorldTop * 10), MidpointRounding.ToEven);
            canvas_world_info.mWorldBottom = (int)Math.Round(Convert.ToDouble(world_info.mWorldBottom * 10), MidpointRounding.ToEven);


            // The far test uses the unscaled world_info, so its thresholds are in world units per
            // pixel; the result switches the scene's far layers before painting.
            is_far = IsFar(net, world_info);
            NetManagerHelper.gNetManager.SetFarLayers(scene, is_far);
            
            scene.PaintScene(canvas_world_info, output_handleImage, 13, System.Windows.Media.Colors.Transparent);
            if (_volDiagram.IsDiagramCreated)
            {
                _volDiagram.Paint(canvas_world_info, output_handleImage, 13, System.Windows.Media.Colors.Transparent);
            }

            // Student and education modes draw a watermark at (100,100). A white rectangle sized
            // from the text layout metrics sits under the text so it stays readable over the map.
            if ((LicensingUnit.gAppMode == eAppMode.amStudent) ||
                (LicensingUnit.gAppMode == eAppMode.amEducation))
            {
                var str = "Educational Use Only";
                using (var t_layout =
                    new TextLayout(output_handleImage.DirectWriteFactory,
                        str,
                        output_handleImage.GetFont(new SynchroStudio.Common.SupportClasses.FontParameters("Arial", false, false, 30.0F)),
                        float.PositiveInfinity, float.PositiveInfinity))
                {
                    t_layout.TextAlignment = TextAlignment.Leading;

                    RawRectangleF ti_location = new RawRectangleF();
                    ti_location.Left = 100.0F;
                    ti_location.Top = 100.0F;
                    ti_location.Right = ti_location.Left + t_layout.Metrics.Width;
                    ti_location.Bottom = ti_location.Top + t_layout.Metrics.Height;
                    output_handleImage.D2dContext.FillRectangle(ti_location, output_handleImage.GetBrush(System.Windows.Media.Colors.White));
                    output_handleImage.D2dContext.DrawTextLayout(new RawVector2(ti_location.Left, ti_location.Top), t_layout,
                        output_handleImage.GetBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(8421504)));
                }
            }

            // Highlights are drawn after the scene and diagram so selection marks overlay the
            // network.
            PaintHighlights(world_info);

            if (mIsUsingBing)
            {
                text_x = 0;
                text_y = (int)(ActualHeight - mBingLabelPicture.Height);
                using (var tlayout = new TextLayout(output_handleImage.DirectWriteFactory, GrapHelpUnitUnit.BING_COPYRIGHT_STRING, output_handleImage.GetFont(new SynchroStudio.Common.SupportClasses.FontParameters("Arial", false, false, (float)GrapHelpUnitUnit.BING_TEXT_SIZE)),
                    float.PositiveInfinity, float.PositiveInfinity))
                {
                    tlayout.TextAlignment = TextAlignment.Leading;

                    text_width = (int)(mBingLabelPicture.Width);
                    text_height = (int)(ActualHeight - tlayout.Metrics.Height);


                    output_handleImage.D2dContext.DrawTextLayout(new RawVector2(text_width, text_height), tlayout,
                        output_handleImage.GetBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(GrapHelpUnitUnit.BING_TEXT_COLOR)));
                }

                using (var img = output_handleImage.WPFToDirect2DBitmap(mBingLabelPicture))
                {
                    output_handleImage.D2dContext.DrawBitmap(img,
                        new RawRectangleF((float)text_x, (float)text_y, text_x + (float)mBingLabelPicture.Width,
                            text_y + (float)mBingLabelPicture.Height), 1.0f,
                        BitmapInterpolationMode.Linear);
                }
            }
            // Finishes the frame and clears Invalid, then asks every open viewport form to redraw
            // so it follows the main view.
            MapPanel1.FinishDraw();
            MapPanel1.Invalid = false;

            if (SynMainFrmModel.frmSynchroMain.FViewPorts != null)
            {
                for (int i = 0; i <= SynMainFrmModel.frmSynchroMain.FViewPorts.Count - 1; i++)
                {
                    ((SynViewportFrm)SynMainFrmModel.frmSynchroMain.FViewPorts.Objects[i].Value).Redraw();
                }
            }
        }
        /// <summary>
        /// Builds the world rectangle for printing. The center is the network screen point shifted
        /// by half the screen image in world units, using width·mFeetPer4Points/8; e.g. width 800
        /// and 40 give 4000. The y term is subtracted, so world y grows upward.
        /// </summary>
        private void SetWorldInfoScreenToPrint(WorldInfoCanvas output_handle, System.Printing.PageResolution output_handleDPI, 
            System.Windows.Controls.Image screen_image, TPrinterObject printer_object, SynchroStudioCore.Synchro.SynNetwork net, ref WorldInfo wi)
        {
            PointInfo center;

            wi.mWorldOutputHandle = output_handle;
            center.x = net.mNetworkScreenPoint.x + DelphiFunctions.MulDiv(
              (int)screen_image.Width, GetNet().mFeetPer4Points, 8);
            center.y = net.mNetworkScreenPoint.y - DelphiFunctions.MulDiv(
              (int)screen_image.Height, GetNet().mFeetPer4Points, 8);
            // Fixed scale gives Div/Mul = f·96/384 = f/4 units per printed pixel. Fit vertically
            // spreads the f·H/4 units shown on screen over the print height, and fit horizontally
            // does the same with widths. Any other mode leaves Div and Mul unchanged.
            switch (printer_object.mPrintInfo.mMapScale)
            {
                case eMapScale.msFixed:
                    wi.mWorldToOutputDiv = net.mFeetPer4Points * 96;
                    wi.mWorldToOutputMul = 384;
                    break;
                case eMapScale.msFitVert:
                    wi.mWorldToOutputDiv = (int)(net.mFeetPer4Points * screen_image.Height);
                    wi.mWorldToOutputMul = (int)(printer_object.mImagePrintPixelSize.Y * 4.0);
                    break;
                case eMapScale.msFitHorz:
                    wi.mWorldToOutputDiv = (int)(net.mFeetPer4Points * screen_image.Width);
                    wi.mWorldToOutputMul = (int)(printer_object.mImagePrintPixelSize.X * 4.0);
                    break;
                default:
                    break;
            }
            // Each edge is the center plus or minus half the print pixel size converted to world
            // units (pixels·Div/(Mul·2)). Top adds and bottom subtracts because world y points up.
            wi.mWorldLeft = center.x - DelphiFunctions.MulDiv(
              (int)printer_object.mImagePrintPixelSize.X,
              wi.mWorldToOutputDiv, wi.mWorldToOutputMul * 2);
            wi.mWorldRight = center.x + DelphiFunctions.MulDiv(
              (int)printer_object.mImagePrintPixelSize.X,
              wi.mWorldToOutputDiv, wi.mWorldToOutputMul * 2);
            wi.mWorldTop = center.y +
              DelphiFunctions.MulDiv((int)printer_object.mImagePrintPixelSize.Y,
              wi.mWorldToOutputDiv, wi.mWorldToOutputMul * 2);
            wi.mWorldBottom = center.y -
              DelphiFunctions.MulDiv((int)printer_object.mImagePrintPixelSize.Y,
              wi.mWorldToOutputDiv, wi.mWorldToOutputMul * 2);
            // Minimum stroke width is one 96-DPI pixel expressed in printer pixels, e.g. 0.16 at
            // 600 DPI.
            wi.mWorldMinWidth = 96f / output_handleDPI.X.Value;

            int xdpi = output_handleDPI.X.Value;
            int ydpi = output_handleDPI.Y.Value;
        }

        //Print paint                                             
        internal static void PrintWorldInfoToCanvasWorlInfo(WorldInfo printInfo, ref WorldInfo canvasInfo)
        {
            canvasInfo = printInfo;
            canvasInfo.mWorldToOutputMul = 1;
            canvasInfo.mWorldToOutputDiv = 1;
            canvasInfo.mPenScale = printInfo.mWorldToOutputMul / (printInfo.mWorldToOutputDiv * 10.0F);
        }
        //End Print paint                                                                     

        private bool IsFar(SynchroStudioCore.Models.V12.Core.CoreNetwork network, WorldInfo wi)
        {
            if (network.mIsMetric)
            {
                if ((wi.mWorldToOutputDiv / (double)wi.mWorldToOutputMul) > 30.0)
                {
                    return true;
                }
            }
            else
            {
                if ((wi.mWorldToOutputDiv / (double)wi.mWorldToOutputMul) > 10.0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Draws an effect-layer ellipse around the selected node, returning when no such node
        /// exists. The bounding square spans the intersection radius on each side, with top at y
        /// plus radius because world y grows upward.
        /// </summary>
        private void ShowICur(WorldInfo wi)
        {
            PointInfo node_point;
            RectInfo r = default;
            int ic_width = 0;

            ic_width = GetNet().mInrtersectionRadius;
            if (GetNet().NetNode(this.SelectedNodeID) == null)
            {
                return;
            }
            node_point = GetNet().NetNode(SelectedNodeID).mCNodePoint;
            r.L = node_point.x - ic_width;
            r.t = node_point.y + ic_width;
            r.r = node_point.x + ic_width;
            r.b = node_point.y - ic_width;

            wi.mWorldOutputHandle.brush = SynchroStudio.Common.Constants.ColorConstants.EFFECT2_COLOR;
            if (MapPanel1.LiveBackgroundEnabled)
            {
                MapPanel1.mMapPanelImage.Opacity = 0.0;
            }
            wi.mWorldOutputHandle.canvas = MapPanel1.direct2DCanvas;
            try
            {
                wi.mWorldOutputHandle.canvas.BeginDrawEffects();
                if (MapPanel1.LiveBackgroundEnabled)
                {
                    MapPanel1.mMapPanelImage.Opacity = 1.0;
                }
                LineCalcGraphics.DrawWorldEllipse(wi, r);
            }
            finally
            {
                wi.mWorldOutputHandle.canvas.FinishDrawEffects();
            }
        }

        private void ShowIMulti(WorldInfo wi)
        {
            RectInfo r = default;
            int ic_width = 0;
            int i = 0;
            // Multi-selection rings are 1.5 times the intersection radius in integer math: radius
            // 10 gives 15, and radius 5 gives 7.
            ic_width = GetNet().mInrtersectionRadius * 3 / 2;
            wi.mWorldOutputHandle.brush = SynchroStudio.Common.Constants.ColorConstants.EFFECT2_COLOR;
            if (MapPanel1.LiveBackgroundEnabled)
            {
                MapPanel1.mMapPanelImage.Opacity = 0.0;
            }
            wi.mWorldOutputHandle.canvas = MapPanel1.direct2DCanvas;
            try
            {
                wi.mWorldOutputHandle.canvas.BeginDrawEffects();
                if (MapPanel1.LiveBackgroundEnabled)
                {
                    MapPanel1.mMapPanelImage.Opacity = 1.0;
                }
                // Walks the selection list from last to first and skips IDs whose node no longer
                // exists in the network.
                for (i = this.imultiSels.Count - 1; i >= 0; i--)
                {
                    CoreNode node = GetNet().NetNode(imultiSels.GetListIntegerValue(i));
                    if (node != null)
                    {
                        r.L = node.mCNodePoint.x - ic_width;
                        r.t = node.mCNodePoint.y + ic_width;
                        r.r = node.mCNodePoint.x + ic_width;
                        r.b = node.mCNodePoint.y - ic_width;
                        LineCalcGraphics.DrawWorldEllipse(wi, r);
                    }
                }
            }
            finally
            {
                wi.mWorldOutputHandle.canvas.FinishDrawEffects();
            }
        }

        /// <summary>
        /// Highlights the selected approach of the selected node, as a filled widened curve when
        /// GetCurvePoints reports an arc and otherwise as a plain line.
        /// </summary>
        private void ShowLCur(WorldInfo wi)
        {
            int i = 0;
            int j = 0;
            int arrow_extension = 0;
            int len = 0;
            bool arc_flag = false;
            CoreNode node;
            CoreApproach app;
            PointInfo[] boks = new PointInfo[4];
            PointInfo[] new_boks = new PointInfo[11];
            RawVector2[] p = new RawVector2[11];
            LineInfo li = new LineInfo();
            // Highlight thickness is 7/4 of the link width converted to pixels with integer math:
            // widLink 12, Mul 4 and Div 40 give 336/160 = 2.
            len = GetNet().widLink * 7 * wi.mWorldToOutputMul / (wi.mWorldToOutputDiv * 4);
            node = GetNet().NetNode(SelectedNodeID);

            if (node == null) return;

            app = node.GetApproach(this.mSelectedApproachId);

            // Drawing needs the node, the approach with the selected ID, and that approach's
            // source node; if any is missing, nothing is drawn.
            if ((app == null) || (GetNet().NetNode(app.mAppSourceNodeId) == null))
            {
                return;
            }

            wi.mWorldOutputHandle.brush = SynchroStudio.Common.Constants.ColorConstants.EFFECT1_COLOR;
            wi.mWorldOutputHandle.penColor = wi.mWorldOutputHandle.brush;
            wi.mWorldOutputHandle.penSize = len;
            wi.mWorldOutputHandle.penStyle.StartCap = CapStyle.Round;
            wi.mWorldOutputHandle.penStyle.EndCap = CapStyle.Round;
            if (MapPanel1.LiveBackgroundEnabled)
            {
                MapPanel1.mMapPanelImage.Opacity = 0.0;
            }
            wi.mWorldOutputHandle.canvas = MapPanel1.direct2DCanvas;
            wi.mWorldOutputHandle.canvas.BeginDrawEffects();
            try
            {
                if (MapPanel1.LiveBackgroundEnabled)
                {
                    MapPanel1.mMapPanelImage.Opacity = 1.0;
                }
                // GetCurvePoints fills the four points in boks and sets arc_flag, which picks one
                // of the two drawing branches below.
                GetCurvePoints(ref boks, ref arc_flag);

                // Arc branch: AddBezPoints expands boks into new_boks, and the first six points
                // become pixel coordinates. The polyline is widened by the pen size into an
                // outline, merged with two small squares around boks[1] and boks[2], and filled as
                // one shape.
                if (arc_flag)
                {
                    i = 0;
                    SynchroStudioCore.Common.SupportClasses.linecalc6Unit.AddBezPoints(ref new_boks, ref i, boks);
                    for (j = 0; j <= 5; j++)
                    {
                        p[j].X = LineCalcGraphics.WorldToOutputX(wi, new_boks[j].x);
                        p[j].Y = LineCalcGraphics.WorldToOutputY(wi, new_boks[j].y);
                    }

                    var line_path = new PathGeometry(wi.mWorldOutputHandle.canvas.D2dFactory);
                    using (var geometrySink = line_path.Open())
                    {
                        geometrySink.BeginFigure(p[0], FigureBegin.Filled);
                        geometrySink.AddLines(p.Take(6).ToArray());
                        geometrySink.EndFigure(FigureEnd.Open);
                        geometrySink.Close();
                    }

                    var path = new PathGeometry(wi.mWorldOutputHandle.canvas.D2dFactory);
                    using (var geometrySink = path.Open())
                    {
                        line_path.Widen(wi.mWorldOutputHandle.penSize, wi.mWorldOutputHandle.canvas.GetStrokeStyle(wi.mWorldOutputHandle.penStyle),
                            10.0f, geometrySink);
                        geometrySink.Close();
                    }
                    // Pen size is zeroed after widening, since the fill already carries the line's
                    // thickness.
                    wi.mWorldOutputHandle.penSize = 0.0f;

                    // Integer math, so small radii or zoomed-out views truncate to zero: radius 80
                    // with Mul 4 and Div 40 gives 10·4/40 = 1.
                    arrow_extension = GetNet().mInrtersectionRadius / 8 * wi.mWorldToOutputMul / (wi.mWorldToOutputDiv);

                    //Intersection approach width
                    var ix1 = LineCalcGraphics.WorldToOutputX(wi, boks[1].x - arrow_extension);
                    var ix2 = LineCalcGraphics.WorldToOutputX(wi, boks[1].x + arrow_extension);
                    var iy1 = LineCalcGraphics.WorldToOutputY(wi, boks[1].y - arrow_extension);
                    var iy2 = LineCalcGraphics.WorldToOutputY(wi, boks[1].y + arrow_extension);

                    var intApp = new RectangleGeometry(wi.mWorldOutputHandle.canvas.D2dFactory,
                        new RawRectangleF(ix1, iy1, ix2, iy2));

                    //Turn bay lane width
                    var tx1 = LineCalcGraphics.WorldToOutputX(wi, boks[2].x - arrow_extension);
                    var tx2 = LineCalcGraphics.WorldToOutputX(wi, boks[2].x + arrow_extension);
                    var ty1 = LineCalcGraphics.WorldToOutputY(wi, boks[2].y - arrow_extension);
                    var ty2 = LineCalcGraphics.WorldToOutputY(wi, boks[2].y + arrow_extension);

                    var turnApp = new RectangleGeometry(wi.mWorldOutputHandle.canvas.D2dFactory,
                        new RawRectangleF(tx1, ty1, tx2, ty2));

                    var intTurnApp = new PathGeometry(wi.mWorldOutputHandle.canvas.D2dFactory);
                    using (var geometrySink = intTurnApp.Open())
                    {
                        // Unions the two squares first, then unions the result with the widened
                        // outline, so overlapping areas are filled once.
                        intApp.Combine(turnApp, CombineMode.Union, geometrySink);
                        geometrySink.Close();
                    }

                    var finalPathGeometry = new PathGeometry(wi.mWorldOutputHandle.canvas.D2dFactory);
                    using (var geometrySink = finalPathGeometry.Open())
                    {
                        path.Combine(intTurnApp, CombineMode.Union, geometrySink);
                        geometrySink.Close();
                    }

                    wi.mWorldOutputHandle.canvas.D2dContext.FillGeometry(finalPathGeometry,
                        wi.mWorldOutputHandle.canvas.GetBrush(wi.mWorldOutputHandle.brush));

                    // Releases the six Direct2D geometries created in this branch. The return
                    // skips the straight-line branch, but the finally block still calls
                    // FinishDrawEffects.
                    line_path.Dispose();
                    path.Dispose();
                    intApp.Dispose();
                    turnApp.Dispose();
                    intTurnApp.Dispose();
                    finalPathGeometry.Dispose();

                    return;
                }
                // Straight branch: draws from boks[0] to the midpoint of boks[0] and boks[3] in
                // all three axes, e.g. (0,0) and (100,40) give (50,20). CalcLineInfo completes the
                // line data before it is drawn.
                li.x1 = boks[0].x;
                li.y1 = boks[0].y;
                li.z1 = boks[0].z;
                li.x2 = (boks[0].x + boks[3].x) / 2;
                li.y2 = (boks[0].y + boks[3].y) / 2;
                li.z2 = (boks[0].z + boks[3].z) / 2;

                SynchroStudioCore.Common.SupportClasses.linecalc6Unit.CalcLineInfo(ref li);
                LineCalcGraphics.DrawWorldLine(wi, li);
            }
            finally
            {
                wi.mWorldOutputHandle.canvas.FinishDrawEffects();
            }
        }
    }
}
