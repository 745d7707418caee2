/*
 * Prints the network map, keeps a per-field callback registry, reacts to live-background load
 * events, and handles address search and anchoring of the live map background. Printing has two
 * routes: with a drawing context it renders one preview page, and without one it prints the map to
 * an off-screen Direct2D image that is sent to the printer queue. The preview window is given
 * PrintMapWindow as its page callback, so previewing re-enters the same method. The callback
 * methods all share FCallbackFieldSet, where a field must be added before callbacks can be
 * registered for it. Search and anchor-mode changes move anchor data between the main form's
 * temporary anchor point and the project's stored anchor.
 */
using log4net;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;
using SynchroStudioCore;
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Map;
using DevExpress.Xpf.Map;
using Task = System.Threading.Tasks.Task;
using SynchroStudio.Synchro.Interfaces;

using viewBase;
namespace SynchroStudio.Synchro.Views
{
    public partial class SynMapFrm : SynParentChildForm, IViewFieldCallback
    {
        public void PrintMapWindow(System.Windows.Media.DrawingContext preview_image, TPrintInfo preview_print_info)
        {
            SynPrintingFrm someForm;
            TPrinterObject my_print_info = new TPrinterObject();
            WorldInfo map_world_info = default, snap_wi = default;
            string map_description = string.Empty;
            SynPrintWindowPreview preview_form;
            Point page_position = default;
            SynchroStudioCore.Common.SupportClasses.PointInfo2D[] snap_shot_pair_XY = new SynchroStudioCore.Common.SupportClasses.PointInfo2D[2] { default, default };
            bool somePrintReady = false;
            bool previewExecuted = false;
            // Returns before any window state, cursor or canvas is touched, so nothing needs
            // restoring on this path.
            if (CommonLicensingUnit.NotAllowedForVersionMessage(true)) return;

            my_print_info = new TPrinterObject();
            // Declared outside the try so the finally can dispose whichever canvas either route
            // created.
            Direct2DImage inMemoryCanvas = null;
            try
            {
                Caption = GetMapFormCaption();
                map_description = GetMapFormDescription();
                if (preview_image is not null)
                {
                    my_print_info.SetPrintLayout(SynMainFrmModel.frmSynchroMain);
                    my_print_info.mPrintInfo.Assign(preview_print_info);

                    // The scale is printer resolution over the 96-units-per-inch WPF baseline; a
                    // 600 dpi printer gives 6.25, so the page size in DIPs maps to full printer
                    // pixels.
                    inMemoryCanvas = new Direct2DImage(new DpiScale(PrintHelper.Printer.PrinterPageResolution.X.Value / 96d, PrintHelper.Printer.PrinterPageResolution.Y.Value / 96d), my_print_info.PageDIPSize.X, my_print_info.PageDIPSize.Y, false);
                    // Fills map_world_info with the mapping from world coordinates onto the
                    // in-memory canvas for this page layout.
                    SetWorldInfoScreenToPrint(new WorldInfoCanvas { canvas = inMemoryCanvas }, PrintHelper.Printer.PrinterPageResolution, MapPanel1.mMapPanelImage, my_print_info, GetNet(), ref map_world_info);
                    page_position.X = -my_print_info.mImagePrintRect.X - my_print_info.mPrinterPhysicalOffset.X;
                    page_position.Y = -my_print_info.mImagePrintRect.Y - my_print_info.mPrinterPhysicalOffset.Y;

                    // Clips the preview to the map's world extent converted into output
                    // coordinates, so map drawing cannot spill over the page decoration.
                    preview_image.PushClip(new System.Windows.Media.RectangleGeometry(new Rect(LineCalcGraphics.WorldToOutputX(map_world_info, map_world_info.mWorldLeft), LineCalcGraphics.WorldToOutputY(map_world_info, map_world_info.mWorldTop), LineCalcGraphics.WorldToOutputX(map_world_info, map_world_info.mWorldRight), LineCalcGraphics.WorldToOutputY(map_world_info, map_world_info.mWorldBottom))));
                    if (MapPanel1.LiveBackgroundEnabled)
                    {
                        PrintLiveBackground(map_world_info.mWorldOutputHandle.canvas, map_world_info, my_print_info);
                    }
                    PrintMap(map_world_info.mWorldOutputHandle.canvas, map_world_info, my_print_info);
                    if (mIsUsingBing)
                    {
                        PrintBingCopyrights(map_world_info.mWorldOutputHandle.canvas, my_print_info);
                    }
                    // The canvas must be finished before its image is taken and drawn.
                    map_world_info.mWorldOutputHandle.canvas.FinishDraw();
                    PrintHelper.Printer.Canvas.DrawImage(map_world_info.mWorldOutputHandle.canvas.CanvasImage, new Rect(my_print_info.mImagePrintRect.X, my_print_info.mImagePrintRect.Y, my_print_info.mImagePrintRect.Width, my_print_info.mImagePrintRect.Height));
                    
                    PrintHelper.Printer.Canvas.Pop();
                    
                    // Print the titles and page numbers
                    my_print_info.PrintPageDecoration(preview_image, SynMainFrmModel.frmSynchroMain.Title, map_description, PrintHelper.Printer.PrinterPageResolution.X.Value / 96d);
                    // Closing the context completes the preview page handed in by the preview
                    // window.
                    preview_image.Close();
                }
                else
                {
                    somePrintReady = false;
                    if (preview_print_info is null) //if print info doesn't exist yet...
                    {
                        // The setup dialog is shown again each time the preview window returns
                        // true. The loop ends when setup is cancelled, the printer fails
                        // validation, the preview returns false, or the user chooses to print.
                        previewExecuted = true;
                        while (previewExecuted)
                        {
                            previewExecuted = false;
                            someForm = new SynPrintingFrm(this, MapPanel1);
                            if (someForm.ShowPrintingSetup(false, GetNet(), ref my_print_info.mPrintInfo) && PrintHelper.Printer.ValidatePrinter()) //get the print setting -- if print didnt fail...
                            {
                                if (someForm.mIsPrintPreview)
                                {
                                    preview_form = new SynPrintWindowPreview
                                    {
                                        mShowPageCallback = PrintMapWindow
                                    };
                                    previewExecuted = preview_form.ShowPrintWindowPreview(someForm.mPrintingSetupPrintInfo, GetNet());
                                }
                                else
                                {
                                    // previewExecuted stays false here, so the loop exits and the
                                    // job is printed below.
                                    somePrintReady = true; //send the print job!
                                }
                            }
                        }
                    }
                    else
                    {
                        // A supplied print info skips the dialog, for example when printing is
                        // started from the preview window.
                        my_print_info.mPrintInfo.Assign(preview_print_info);
                        somePrintReady = true;
                    }
                    if (somePrintReady)
                    {
                        // Disables the main window, shows a status message and sets a wait cursor
                        // while the job is rendered. The statements after the outer try restore
                        // all three; the inner finally only resets the cursor.
                        SynMainFrmModel.frmSynchroMain.IsEnabled = false;
                        SynMainFrmModel.frmSynchroMain.SetStatus("Printing Map", SIM.None);
                        Mouse.OverrideCursor = Cursors.Wait;
                        try
                        {
                            my_print_info.SetPrintLayout(SynMainFrmModel.frmSynchroMain);
                            inMemoryCanvas = new Direct2DImage(new DpiScale(PrintHelper.Printer.PrinterPageResolution.X.Value / 96d, PrintHelper.Printer.PrinterPageResolution.Y.Value / 96d), my_print_info.PageDIPSize.X, my_print_info.PageDIPSize.Y, true);
                            SetWorldInfoScreenToPrint(new WorldInfoCanvas { canvas = inMemoryCanvas }, PrintHelper.Printer.PrinterPageResolution, MapPanel1.mMapPanelImage, my_print_info, GetNet(), ref map_world_info);
                            // snap_wi is a canvas-side copy of the world mapping, used for the map
                            // pass that runs under the scaling transform below.
                            PrintWorldInfoToCanvasWorlInfo(map_world_info, ref snap_wi);
                            // Saved so the original transform can be put back before the page
                            // decoration is drawn.
                            var transform = map_world_info.mWorldOutputHandle.canvas.D2dContext.Transform;
                            // Restricts drawing to the image print rectangle in page DIPs so map
                            // content cannot overlap margins or titles.
                            map_world_info.mWorldOutputHandle.canvas.D2dContext.PushAxisAlignedClip(new SharpDX.Mathematics.Interop.RawRectangleF((float)my_print_info.mImagePrintRect.X, (float)my_print_info.mImagePrintRect.Y, (float)my_print_info.mImagePrintRect.Right, (float)my_print_info.mImagePrintRect.Bottom), SharpDX.Direct2D1.AntialiasMode.PerPrimitive);
                            // A pure translation moves the origin to the top-left of the print
                            // rectangle for the live background.
                            map_world_info.mWorldOutputHandle.canvas.D2dContext.Transform = new SharpDX.Mathematics.Interop.RawMatrix3x2(1, 0, 0, 1, (float)my_print_info.mImagePrintRect.X, (float)my_print_info.mImagePrintRect.Y);
                            if (MapPanel1.LiveBackgroundEnabled)
                            {
                                PrintLiveBackground(map_world_info.mWorldOutputHandle.canvas, map_world_info, my_print_info);
                            }

                            // Scales by mWorldToOutputMul / mWorldToOutputDiv and keeps the same
                            // offset, so PrintMap draws in snap_wi units and Direct2D does the
                            // scaling; for example mul 1 and div 10 gives a scale of 0.1.
                            map_world_info.mWorldOutputHandle.canvas.D2dContext.Transform = new SharpDX.Mathematics.Interop.RawMatrix3x2((float)map_world_info.mWorldToOutputMul / (float)map_world_info.mWorldToOutputDiv, 0, 0, (float)map_world_info.mWorldToOutputMul / (float)map_world_info.mWorldToOutputDiv, (float)my_print_info.mImagePrintRect.X, (float)my_print_info.mImagePrintRect.Y);
                            PrintMap(map_world_info.mWorldOutputHandle.canvas, snap_wi, my_print_info);
                            map_world_info.mWorldOutputHandle.canvas.D2dContext.Transform = new SharpDX.Mathematics.Interop.RawMatrix3x2(1, 0, 0, 1, (float)my_print_info.mImagePrintRect.X, -(float)my_print_info.mImagePrintRect.Y);
                            if (mIsUsingBing)
                            {
                                PrintBingCopyrights(map_world_info.mWorldOutputHandle.canvas, my_print_info);
                            }
                            // Transform and clip are restored before the decoration, so titles and
                            // page numbers draw in plain page coordinates outside the map clip.
                            map_world_info.mWorldOutputHandle.canvas.D2dContext.Transform = transform;
                            map_world_info.mWorldOutputHandle.canvas.D2dContext.PopAxisAlignedClip();
                            // Print the titles and page numbers
                            map_world_info.mWorldOutputHandle.canvas.PrintPageDecorationD2D(SynMapFrmModel.gMapWnd.Caption.ToString(), map_description, PrintHelper.Printer.PrinterPageResolution.X.Value / 96d, my_print_info);
                            map_world_info.mWorldOutputHandle.canvas.FinishDraw();
                            try
                            {
                                // Sends the finished image to the selected queue by full name,
                                // with a job name built from the project file name, the print
                                // ticket as XML bytes, and the page size in DIPs.
                                map_world_info.mWorldOutputHandle.canvas.Print(PrintHelper.Printer.PrinterQueue.FullName,
                                    $"{SynMainFrmModel.frmSynchroMain.DoGetProjectFileName()} - Map",
                                    PrintHelper.Printer.PrinterTicket.GetXmlStream().ToArray(),
                                                (float)my_print_info.PageDIPSize.X, (float)my_print_info.PageDIPSize.Y);
                            }
                            catch (System.IO.IOException)
                            {
                                // Only I/O failures while spooling get this message box; any other
                                // exception reaches the outer catch.
                                _ = MessageBox.Show(PrintHelper.Printer.PrintErrorMessage, PrintHelper.Printer.PrintErrorCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                            }
                        }
                        finally
                        {
                            Mouse.OverrideCursor = null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any other failure is passed to the common exception handler at error level,
                // tagged with this method's name.
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "SynMapFrm.PrintMapWindow", TExceptionLevel.elError);
            }
            finally
            {
                inMemoryCanvas?.Dispose();
            }
            SynMainFrmModel.frmSynchroMain.IsEnabled = true;
            SynMainFrmModel.frmSynchroMain.SetStatus(string.Empty, SIM.None);
            Mouse.OverrideCursor = null;
            my_print_info = null;
        }

        private void SynMapFrm_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the map panel the same size as the form; the panel's own size change then
            // triggers a repaint.
            MapPanel1.Width = e.NewSize.Width;
            MapPanel1.Height = e.NewSize.Height;
        }

        private void MapPanel1_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Repaints on every panel resize so the map fills the new area.
            PaintMap();
        }

        private void MapWndLoaded(object sender, RoutedEventArgs e)
        {
            // Unhooks the previous host window first, so repeated Loaded events never leave
            // MapUnloaded attached twice or attached to a stale window.
            if (_parent != null)
            {
                _parent.Closed -= MapUnloaded;
            }
            _parent = Window.GetWindow(this);
            if (_parent != null)
            {
                _parent.Closed += MapUnloaded;
            }
        }

        #region implement the interface IViewFieldCallback

        /// <summary>
        /// Returns the registry dictionary itself, so callers that change it change this view's
        /// callbacks.
        /// </summary>
        public Dictionary<string, List<TFieldCallback>> GetCallbackFields()
        {
            return FCallbackFieldSet;
        }


        public void AddCallbackField(string aFieldName)
        {
            var L = new List<TFieldCallback>();
            // Dictionary.Add throws ArgumentException if the field name was already added.
            FCallbackFieldSet.Add(aFieldName, L);
        }


        public void FreeCallbacks()
        {
            foreach (List<TFieldCallback> l in FCallbackFieldSet.Values)
            {
            }
        }

        public void RegisterCallbackForField(string aFieldName, TFieldCallback aFieldCallback)
        {
            // Registration is ignored for a field that was never added, and the same callback is
            // never stored twice for one field.
            if (FCallbackFieldSet.ContainsKey(aFieldName) && !FCallbackFieldSet[aFieldName].Contains(aFieldCallback))
            {
                FCallbackFieldSet[aFieldName].Add(aFieldCallback);
            }
        }

        public void UnRegisterCallbackForField(string aFieldName, TFieldCallback aFieldCallback)
        {
            // Removing a callback that is not registered, or from an unknown field, does nothing.
            if (FCallbackFieldSet.ContainsKey(aFieldName) && FCallbackFieldSet[aFieldName].Contains(aFieldCallback))
            {
                FCallbackFieldSet[aFieldName].Remove(aFieldCallback);
            }
        }

        /// <summary>
        /// Callbacks run in registration order with the value passed through unchanged; null
        /// entries are skipped and an unknown field does nothing. A callback that registers or
        /// unregisters on the same field during this loop makes List enumeration throw
        /// InvalidOperationException.
        /// </summary>
        public void ExecuteCallbacksForField(string aFieldName, dynamic value)
        {
            if (FCallbackFieldSet.ContainsKey(aFieldName))
            {
                foreach (var callback in FCallbackFieldSet[aFieldName])
                {
                    if (callback != null)
                    {
                        callback(value);
                    }
                }
            }
        }

        #endregion


        /// <summary>
        /// FIsNetworkPainted makes sure only the first of the loaded or timed-out events paints the
        /// map; only a successful load also runs the TIA integrity check on the current network.
        /// </summary>
        public void LiveBackgroundLoaded(object aSender)
        {
            if (!FIsNetworkPainted)
            {
                FIsNetworkPainted = true;
                PaintMap();
                SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(SynchroDesktopSession.ProjectModel.CurrentNet as SynchroStudioCore.Synchro.SynNetwork);
            }
        }
        /// <summary>
        /// Paints without the live background once loading has timed out, unless the loaded event
        /// already painted.
        /// </summary>
        public void LiveBackgroundLoadTimedOut(object aSender)
        {
            if (!FIsNetworkPainted)
            {
                FIsNetworkPainted = true;
                PaintMap();
            }
        }

        /// <summary>
        /// Setting goes through SetSelectedNodeID rather than writing FSelectedNodeId directly.
        /// </summary>
        public int SelectedNodeID
        {
            get
            {
                return FSelectedNodeId;
            }
            set
            {
                SetSelectedNodeID(value);
            }
        }

        public INetManager NetManager()
        {
            // Returns the shared global net manager, which can be null.
            return (NetManagerHelper.gNetManager != null ? NetManagerHelper.gNetManager : null);
        }

        public void MapQuickAccessFrmSeach(string aSearchStr)
        {
                MapControlBingMapGeoCodingDataProvider1.Search(aSearchStr);
        }
        public void OnSearchCompleted(object Sender, DevExpress.Xpf.Map.BingSearchCompletedEventArgs e)
        {
            WorldInfo wi = default;
            // Acts only on a successful request with at least one non-null result, and uses just
            // the first result.
            if (((SearchCompletedEventArgs)e).RequestResult.SearchResults.Count > 0
                && ((SearchCompletedEventArgs)e).RequestResult.SearchResults[0] != null
                && ((SearchCompletedEventArgs)e).RequestResult.ResultCode == RequestResultCode.Success)
            {
                var searchlocation = ((SearchCompletedEventArgs)e).RequestResult.SearchResults[0].Location;
                // A previous anchor no longer matches the recentred background, so it is cleared
                // and the main form is marked as not anchored.
                if (GetNet().project.IsLiveBingAnchorSet())
                {
                    SynMainFrmModel.frmSynchroMain.IsMapAnchored = false;
                    GetNet().project.ClearLiveBingAnchor();
                }
                // With mMaxNodeId at zero the temporary anchor goes at the centre of the visible
                // world area. Otherwise it uses the scene centre divided by 10, so a centre of
                // (5000, 3000) gives an anchor of (500, 300).
                if (GetNet().mMaxNodeId == 0)
                {
                    MapPanel1.SetWorldToScreenMapping(ref wi);
                    SynMainFrmModel.frmSynchroMain.TmpBingAnchorPoint.SetPoint((wi.mWorldLeft + wi.mWorldRight) / 2, (wi.mWorldTop + wi.mWorldBottom) / 2);
                }
                else
                {
                    SynMainFrmModel.frmSynchroMain.TmpBingAnchorPoint.SetPoint(GetNet().mSceneCenter.x / 10, GetNet().mSceneCenter.y / 10);
                }
                // The anchor's map position is paired with the found location's latitude and
                // longitude; it becomes permanent only when MapQuickAccessFrmModeChange anchors
                // the map.
                SynMainFrmModel.frmSynchroMain.TmpBingAnchorPoint.SetLatLon(searchlocation.Latitude, searchlocation.Longitude);

                MapPanel1.LiveBackground.CenterPoint = searchlocation;
                // Each search result is shown at a fixed zoom level of 18.
                MapPanel1.LiveBackground.ZoomLevel = 18;
                PaintMap();
            }
        }
        /// <summary>
        /// Anchoring copies the temporary point and coordinates into the project. Unanchoring first
        /// copies the project's anchor back into the temporary point and then clears it, so
        /// re-anchoring can restore it. Either way the network is flagged as changed.
        /// </summary>
        public void MapQuickAccessFrmModeChange(bool aIsMapAnchored)
        {
            if (aIsMapAnchored)
            {
                GetNet().project.LiveBingAnchorPoint.X = SynMainFrmModel.frmSynchroMain.TmpBingAnchorPoint.X;
                GetNet().project.LiveBingAnchorPoint.Y = SynMainFrmModel.frmSynchroMain.TmpBingAnchorPoint.Y;
                GetNet().project.LiveBingAnchorLatLon.Latitude = SynMainFrmModel.frmSynchroMain.TmpBingAnchorPoint.Latitude;
                GetNet().project.LiveBingAnchorLatLon.Longitude = SynMainFrmModel.frmSynchroMain.TmpBingAnchorPoint.Longitude;
            }
            else
            {
                SynMainFrmModel.frmSynchroMain.TmpBingAnchorPoint.SetPoint(GetNet().project.LiveBingAnchorPoint.X, GetNet().project.LiveBingAnchorPoint.Y);
                SynMainFrmModel.frmSynchroMain.TmpBingAnchorPoint.SetLatLon(GetNet().project.LiveBingAnchorLatLon);
                GetNet().project.ClearLiveBingAnchor();
            }
            GetNet().mNetworkIsChanged = true;
        }
    }
}
