/*
 * Draws the moving parts of a traffic simulation over still images of the network, with one layer
 * for each elevation. MakeNetworkElevations paints the static scene of each elevation once and
 * keeps it as a frozen bitmap in _networkElevations. For each elevation in turn, DrawSceneDynamic
 * then lays down that bitmap, the node dynamics, the vehicles and the signal displays.
 * PaintDynamic runs this on the main window's dispatcher and hands the finished frame to the
 * window. MakeNetworkElevations must run before painting, because elevation bitmaps that are
 * missing are skipped.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SharpDX;
using SharpDX.Direct2D1;
using SharpDX.DXGI;
using SharpDX.Mathematics.Interop;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;
using SynchroStudio.SimTraffic.Models;
using SynchroStudio.SimTraffic.DataModels;
using SynchroStudio.SimTraffic.Views;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.SimTraffic;

namespace SynchroStudio.SimTraffic.Helpers
{
    public class SimMapCanvas
    {
        public TScheduler Scheduler { get; private set; }

        /// <summary>
        /// Index p holds the static image for position p of the scheduler's elevation list, and
        /// index 0 is a null placeholder.
        /// </summary>
        private List<BitmapSource> _networkElevations = new List<BitmapSource>();

        public SimMapCanvas( TScheduler scheduler)
        {
            Scheduler = scheduler;
        }

        public void DrawSceneDynamic(SimCanvas canvas, int interplt, bool bPrint)
        {
            int n1 = 0;
            bool bflash = false;
            int p = 0;
            int p1 = 0;
            int temp2 = 0;
            SIM_PaintingPrinting paintingPrinting = SIM_PaintingPrinting.SIM_PAINTING;
            // At speeds other than 5, the flash phase flips every 5 units of network time, so
            // times 0–4 give true and 5–9 give false. At speed 5 it follows the wall clock and
            // flips every 700 ms.
            if (Scheduler.GetSpd() != 5)
                bflash = (Scheduler.NetworkTime() / 5 & 1) == 0;
            else
                bflash = (CommonSystemUnit.GetTickCount64() / 700UL & 1UL) == 0UL;

            try
            {
                ListNode dstyle = DTextStyle.Create2("Names", 40, "Arial", false, false);
                for (p = 0; p <= Scheduler.mElevationsList.Len() - 1; p++)
                {                    
                    temp2 = Scheduler.mElevationsList.GetListIntegerValue(p);

                    // Position 0 has no prebuilt image. Later positions are drawn only if
                    // MakeNetworkElevations filled them, so an unfilled list just leaves that
                    // background out.
                    if (p > 0 && _networkElevations.Count > p)
                    {
                        using (var bitmap = canvas.mCanvas.WPFToDirect2DBitmap(_networkElevations[p]))
                            canvas.mCanvas.D2dContext.DrawBitmap(bitmap,
                                new RawRectangleF(0, 0, (float)_networkElevations[p].Width, (float)_networkElevations[p].Height),
                                1f, BitmapInterpolationMode.Linear);
                    }

                    // Node ids start at 1, and null slots in mNodes are skipped.
                    for (p1 = 1; p1 <= Scheduler.GetNet().mMaxNodeId; p1++)                    
                        if (Scheduler.mNodes[p1] != null)
                            Scheduler.mNodes[p1].NodePaintDynamic(canvas, interplt, paintingPrinting, temp2);

                    // When vehColors is 4, no vehicles are drawn. Otherwise the vehicles of this
                    // elevation are collected into one cache and drawn by a single Draw call after
                    // the loop.
                    if (Scheduler.vehColors != 4)
                    {
                        VehicleGeometryCache vehLayerCache = new VehicleGeometryCache(canvas.mCanvasWorldInfo);    

                        for (n1 = 1; n1 <= Scheduler.MostVehs - 1; n1++)
                            if (Scheduler.mNetworkVehArray[n1] != null)
                                Scheduler.mNetworkVehArray[n1].drawDynamic(canvas, vehLayerCache, dstyle, interplt,
                                    paintingPrinting, temp2, bflash);

                        vehLayerCache.Draw();
                    }

                    // Signal boxes and bulbs are drawn after the vehicles, so they sit on top
                    // within this elevation.
                    for (p1 = 1; p1 <= Scheduler.GetNet().mMaxNodeId; p1++)
                        if (Scheduler.mNodes[p1] is TSignalized)
                            ((TSignalized)Scheduler.mNodes[p1]).DrawNodeSignalsBoxesBulbsDynamic(canvas);
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, and the frame keeps whatever was drawn before the
                // failure.
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message,
                    "TScheduler.DrawSceneDynamic", TExceptionLevel.elLogOnly, "Main");
            }

            // This runs even after a logged error, so the scheduler's layers are reset on every
            // frame.
            Scheduler.ClearLayers();
        }

        public void MakeNetworkElevations(WorldInfo wi, int width, int height)
        {
            _networkElevations.Clear();

            // The null placeholder keeps each list index equal to its position in the elevation
            // list.
            _networkElevations.Add(null);

            for (int p = 1; p <= Scheduler.mElevationsList.Len() - 1; p++)
            {                
                int temp2 = Scheduler.mElevationsList.GetListIntegerValue(p);

                Scene sceneElevation = new Scene();

                Scheduler.SetupLayers(sceneElevation, false);

                Scheduler.MakeNetworkSceneAtElevation(false, temp2, sceneElevation);

                // Every elevation reuses the same world output canvas. It is cleared to
                // transparent before painting and copied out with GetAsFrozen before the next pass
                // overwrites it, and a frozen bitmap can be read from other threads.
                var d2dimage = wi.mWorldOutputHandle.canvas;
                d2dimage.D2dContext.Clear(new RawColor4(0.0f, 0.0f, 0.0f, 0.0f));
                sceneElevation.PaintScene(wi, d2dimage, 13, System.Windows.Media.Colors.Transparent);                
                d2dimage.FinishDraw();

                var bmp = (BitmapSource)d2dimage.CanvasImage.GetAsFrozen();

                _networkElevations.Add(bmp);

                _networkElevations[p].Freeze();
            }
        }

        public void PaintDynamic(int intrp, bool clearDisplay = true)
        {
            if (!Scheduler.mFileIsReady)
                return;

            SimSchedulerModel.gLastPaintTicks = CommonSystemUnit.GetTickCount64();
            // The interpolation value is clamped to 0–100, so 130 becomes 100 and -5 becomes 0.
            if (intrp < 0)
                intrp = 0;
            if (intrp > 100)
                intrp = 100;
            SimCanvas scene;
            // All drawing and window updates run synchronously on the main window's dispatcher. A
            // new WorldInfo on each call picks up the current screen mapping.
            SimMainFrmUnit.ST7FrameWnd.Dispatcher.Invoke(() =>
            {
                WorldInfo wi = new WorldInfo();

                SimMainFrmUnit.ST7FrameWnd.MapPanel1.SetWorldInfoToScreen(ref wi);
                wi.mWorldOutputHandle.canvas.D2dContext.Clear(new RawColor4(0.0f, 0.0f, 0.0f, 0.0f));

               scene = new SimCanvas(ref wi, wi.mWorldOutputHandle.canvas);

               DrawSceneDynamic(scene, intrp, false);
                wi.mWorldOutputHandle.canvas.FinishDraw();

                SimMainFrmUnit.ST7FrameWnd.UpdatePaintMap((BitmapSource)wi.mWorldOutputHandle.canvas.CanvasImage.GetAsFrozen(), clearDisplay);

                uint temp = (uint)Scheduler.NetworkTime();
                SimMainFrmUnit.ST7FrameWnd.DisplayPlayTime((int)temp);
                SimMainFrmUnit.ST7FrameWnd.UpdateChildren();
            });
            
            // This is stored after the frame is drawn, so the scheduler keeps the clamped value it
            // last used.
            Scheduler.m_interplt = intrp;
        }
    }
}
