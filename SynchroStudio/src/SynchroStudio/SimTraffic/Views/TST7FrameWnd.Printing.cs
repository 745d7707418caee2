// The members of SimTraffic's window that its map printing (TST7FrameWnd.PrintMapWindow) calls: the page's title and
// description, the page's world mapping from the screen's view, the live background, the map (background pictures, the
// network and the static MOE graphics, the vehicles at the play time) and the Bing copyright line. The map window
// prints the same way (SynMapFrm); the copyright line and the 1:1 drawing mapping are its own (shared).
using System;
using System.IO;
using System.Printing;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SharpDX.Direct2D1;
using SharpDX.Mathematics.Interop;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;
using SynchroStudio.SimTraffic.Models;
using SynchroStudio.Synchro.Views;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.SimTraffic;

namespace SynchroStudio.SimTraffic.Views
{
    public partial class TST7FrameWnd
    {
        // The printed page's title: the program and the file simulated.
        private string GetMapFormCaption()
        {
            return "SimTraffic - " + GetNetworkFileName();
        }

        // The printed page's description: the scenario simulated and the day printed.
        private string GetMapFormDescription()
        {
            string scenario = FrameSNet()?.networkScenario.ScenarioName ?? string.Empty;
            // Trim drops the leading spaces when there is no scenario; "d" is the current
            // culture's short date.
            return (scenario + "  " + DateTime.Now.ToString("d")).Trim();
        }

        // The page's mapping: the centre of the screen's view, at the screen's scale (fixed) or with the screen's width
        // or height filling the picture's; one world unit is a tenth of a foot (metre) as on the screen.
        private void SetWorldInfoScreenToPrint(WorldInfoCanvas output_handle, PageResolution output_handleDPI,
            System.Windows.Controls.Image screen_image, TPrinterObject printer_object, ref WorldInfo wi)
        {
            var screen = new WorldInfo();
            MapPanel1.SetWorldInfoToScreen(ref screen);
            int feetPer4Points = MapPanel1.GetScle();
            var center = new PointInfo
            {
                x = (screen.mWorldLeft + screen.mWorldRight) / 2,
                y = (screen.mWorldTop + screen.mWorldBottom) / 2
            };

            wi.mWorldOutputHandle = output_handle;
            switch (printer_object.mPrintInfo.mMapScale)
            {
                case eMapScale.msFitVert:
                    // The screen's height fills the picture's height, so halfHeight =
                    // feetPer4Points × screen height / 8, whatever the printed height. For
                    // example, 40 × 600 / 8 = 3000.
                    wi.mWorldToOutputDiv = (int)(feetPer4Points * screen_image.Height);
                    wi.mWorldToOutputMul = (int)(printer_object.mImagePrintPixelSize.Y * 4.0);
                    break;
                case eMapScale.msFitHorz:
                    wi.mWorldToOutputDiv = (int)(feetPer4Points * screen_image.Width);
                    wi.mWorldToOutputMul = (int)(printer_object.mImagePrintPixelSize.X * 4.0);
                    break;
                default:
                    // The scale is world units per printed pixel, Div / Mul = feetPer4Points / 4.
                    // For example, with feetPer4Points 40 and a picture 2000 pixels wide,
                    // halfWidth = 2000 × 3840 / 768 = 10000.
                    wi.mWorldToOutputDiv = feetPer4Points * 96;
                    wi.mWorldToOutputMul = 384;
                    break;
            }

            // halfWidth = picture pixels × Div / (Mul × 2), which is half the printed width in
            // world units about the view's centre.
            int halfWidth = DelphiFunctions.MulDiv((int)printer_object.mImagePrintPixelSize.X, wi.mWorldToOutputDiv,
                wi.mWorldToOutputMul * 2);
            int halfHeight = DelphiFunctions.MulDiv((int)printer_object.mImagePrintPixelSize.Y, wi.mWorldToOutputDiv,
                wi.mWorldToOutputMul * 2);
            wi.mWorldLeft = center.x - halfWidth;
            wi.mWorldRight = center.x + halfWidth;
            // World y grows upward, so the top is above the centre and the bottom below it.
            wi.mWorldTop = center.y + halfHeight;
            wi.mWorldBottom = center.y - halfHeight;
            // This is 1 at 96 dpi and 0.16 at 600 dpi, so a minimal line keeps the screen's width
            // in device-independent units.
            wi.mWorldMinWidth = 96f / output_handleDPI.X.Value;
        }

        private static void PrintWorldInfoToCanvasWorlInfo(WorldInfo printInfo, ref WorldInfo canvasInfo)
        {
            SynMapFrm.PrintWorldInfoToCanvasWorlInfo(printInfo, ref canvasInfo);
        }

        private static void PrintBingCopyrights(Direct2DImage output_canvas, TPrinterObject printer_object)
        {
            SynMapFrm.PrintBingCopyrights(output_canvas, printer_object);
        }

        // The live map under the printed picture: rendered anew at the picture's size, else (no map service) the
        // screen's live map stretched over it.
        private void PrintLiveBackground(Direct2DImage output_canvas, WorldInfo wi, TPrinterObject printer_object)
        {
            if (!MapPanel1.LiveBackgroundEnabled)
            {
                return;
            }

            var rect = new RawRectangleF(0f, 0f, (float)printer_object.mImagePrintPixelSize.X,
                (float)printer_object.mImagePrintPixelSize.Y);
            // It is rendered at the picture's screen size and stretched to its pixel size by rect
            // below.
            BitmapSource bitmapSource = MapPanel1.RenderLiveMapAsBitmap((int)printer_object.mImagePrintScreenSize.X,
                (int)printer_object.mImagePrintScreenSize.Y, !FrameSNet().project.LiveBingLabelInvisible);
            if (bitmapSource == null)
            {
                // The fallback keeps the screen image's size; the draw below stretches it just the
                // same.
                bitmapSource = MapPanel1.CreateBitmapFromLiveBackground((int)MapPanel1.mMapPanelImage.Width,
                    (int)MapPanel1.mMapPanelImage.Height);
            }

            if (bitmapSource == null)
            {
                return;
            }

            using (Bitmap1 bitmap = output_canvas.WPFToDirect2DBitmap(bitmapSource))
            {
                output_canvas.D2dContext.DrawBitmap(bitmap, rect, 1f, BitmapInterpolationMode.Linear);
            }
        }

        // The map on the page: the terrain colour (no live map), the project's background pictures, then, in world
        // units scaled by transform, the network, the static MOE graphics and the vehicles at the play time.
        private void PrintMap(Direct2DImage output_canvas, WorldInfo wi, TPrinterObject printer_object,
            RawMatrix3x2 transform)
        {
            SimNetwork net = FrameSNet();
            RenderTarget d2dContext = output_canvas.D2dContext;
            // The terrain colour is filled only without a live map, which it would cover. The fill
            // comes before the world transform, so it is in page pixels.
            if (!MapPanel1.LiveBackgroundEnabled)
            {
                var rect = new RawRectangleF(0f, 0f,
                    (float)(printer_object.mImagePrintRect.Right - printer_object.mImagePrintRect.Left),
                    (float)(printer_object.mImagePrintRect.Bottom - printer_object.mImagePrintRect.Top));
                d2dContext.FillRectangle(rect,
                    output_canvas.GetBrush(NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 0].IntToColor()));
            }

            // The transform is restored in finally, so later drawing on this context is back in
            // page pixels even if painting throws.
            RawMatrix3x2 oldTransform = d2dContext.Transform;
            d2dContext.Transform = transform;
            try
            {
                string fileName = net.project.FileName;
                // The folder of the network file with a trailing backslash, or empty when the
                // project has no file name.
                output_canvas.PaintBackObjList(net.project.mNetBackObjList, wi, net.mIsMetric,
                    string.IsNullOrEmpty(fileName) ? string.Empty : Path.GetDirectoryName(fileName) + "\\",
                    net.project.BackgroundMapType == eBackgroundMapType.bmtLive,
                    NetManagerHelper.gNetManager.mNetTerrainBitmapVisible, ref mIsUsingBing,
                    SynchroDesktopSession.ProjectModel.BackObjectsManager as WPFBackObjectsManager);
                // The network scene is drawn first, so the static MOE graphics lie over it.
                mSchedulerScene?.PaintScene(wi, output_canvas, 13, Colors.Transparent);
                mTerrainScene?.PaintScene(wi, output_canvas, 13, Colors.Transparent);
                // Vehicles are drawn only once the scheduler's history file is ready.
                if (_canvas != null && SimSchedulerModel.gScheduler.mFileIsReady)
                {
                    _canvas.DrawSceneDynamic(new SimCanvas(ref wi, output_canvas), SimSchedulerModel.gScheduler.m_interplt,
                        true);
                }
            }
            finally
            {
                d2dContext.Transform = oldTransform;
            }
        }
    }
}
