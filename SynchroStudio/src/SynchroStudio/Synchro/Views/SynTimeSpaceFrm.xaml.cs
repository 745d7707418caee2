/*
 * Prints, previews and refreshes a time-space diagram window, and handles its scrolling, resizing
 * and name-box tooltips. Printing has two paths through one method: with a drawing context it
 * renders a single preview page, and without one it shows the setup dialog and then prints page
 * after page. The preview window calls back into that same method for each page it shows. UpdateUI
 * first swaps in the current network, then reads network and node change flags to either hide the
 * diagram or rebuild it through SetAll. Scroll handlers keep _verticalScroll and referenceoffset
 * moving together so that drawn content follows the scrollbar.
 */
using SynchroStudio.Synchro;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Controls;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using System;
using System.Windows;

namespace SynchroStudio.Synchro.Views
{
    public partial class SynTimeSpaceFrm : SynParentChildForm
    {
        /// <summary>
        /// A non-null preview_image draws only the page numbered preview_print_info.mPageToShow
        /// into that context. A null preview_image prints, either through the setup dialog when
        /// preview_print_info is null or directly with the given settings.
        /// </summary>
        public void PrintTimeSpaceWindow(System.Windows.Media.DrawingContext preview_image, TPrintInfo preview_print_info)
        {
            var frmPrinting = default(SynPrintingFrm);
            var graph = new TPrinterObject();
            var projectNameFormat = string.Empty;
            var screenOffset = new System.Windows.Point();
            var canvasOffset = new System.Windows.Point();
            var do_print = false;
            bool done;
            int printerPageOffset;
            int pageNumber;
            int localVertScale;
            // The licensing check runs before any printer object or dialog is used, and a refusal
            // leaves the method with nothing done.
            if (Common.SupportClasses.CommonLicensingUnit.NotAllowedForVersionMessage(true))
            {
                return;
            }

            graph = new TPrinterObject();
            try
            {
                {
                    projectNameFormat = GetTimeSpaceFormDescription();
                }
                // Saves the diagram's vertical scale so it can be put back after printing with a
                // fit-vertical map scale.
                localVertScale = net.mTimeSpaceVertScale;
                if (preview_image != null)
                {
                    // Design the printing page
                    {
                        graph.SetPrintLayout(SynMainFrmModel.frmSynchroMain);
                        graph.mPrintInfo.Assign(preview_print_info);
                    }

                    {
                        // The last argument converts the printer resolution to a factor over 96
                        // units per inch, for example 600 / 96.0 = 6.25.
                        graph.PrintPageDecoration(preview_image, Caption.ToString(), projectNameFormat, PrintHelper.Printer.PrinterPageResolution.X.Value / 96.0);

                        // Mapping at screen resolution keeps the map drawing in screen units, the
                        // same units used for the page offsets below.
                        graph.mMappedPixelsPerLogInch = graph.mScreenPixelsPerLogInch;

                        // Convert to printer physical coordinates
                        {
                            screenOffset.X = graph.mImagePrintRect.X + graph.mPrinterPhysicalOffset.X;
                            screenOffset.Y = graph.mImagePrintRect.Y + graph.mPrinterPhysicalOffset.Y;

                            // Convert to screen coordinates
                            canvasOffset.X = DelphiFunctions.MulDiv((int)screenOffset.X, (int)graph.mScreenPixelsPerLogInch.X,
                                            (int)graph.mPrinterPixelsPerLogInch.X);
                            canvasOffset.Y = DelphiFunctions.MulDiv((int)screenOffset.Y, (int)graph.mScreenPixelsPerLogInch.Y,
                                                (int)graph.mPrinterPixelsPerLogInch.Y);
                        }

                        // determine the printer offset
                        printerPageOffset = 0;
                        pageNumber = 0;
                        // Each earlier page moves the offset down by the printable height minus
                        // twice the header height, so consecutive pages overlap. For example, with
                        // a height of 1000 and a header of 40 the step is 920, and page 3 starts
                        // at 1840.
                        while (pageNumber + 1 < preview_print_info.mPageToShow)
                        {
                            printerPageOffset = (int)(printerPageOffset + graph.mImagePrintScreenSize.Y - TimeSpaceHeaderBox.ActualHeight * 2);
                            pageNumber = pageNumber + 1;
                            // The loop stops after 51 steps even if a larger page number is
                            // requested.
                            if (pageNumber > 50)
                            {
                                break;
                            }
                        }

                        // The map is drawn shifted up by printerPageOffset, so only that page's
                        // slice lands in the preview image.
                        PrintTimeSpaceMap(preview_image, graph, printerPageOffset);
                    }
                }
                else
                {
                    do_print = false;
                    if (preview_print_info == null)
                    {
                        bool bShowPrintDialog = true;
                        // The setup dialog appears again only when ShowPrintWindowPreview returns
                        // true. Cancelling setup or failing printer validation leaves do_print
                        // false.
                        while (bShowPrintDialog)
                        {
                            bShowPrintDialog = false;
                            frmPrinting = new SynPrintingFrm();
                            if (frmPrinting.ShowPrintingSetup(true, GetNet(), ref graph.mPrintInfo))
                            {
                                if (PrintHelper.Printer.ValidatePrinter())
                                {
                                    if (frmPrinting.mIsPrintPreview)
                                    {
                                        // The preview window re-enters this method through
                                        // mShowPageCallback, passing a drawing context for each
                                        // page it displays.
                                        var previewDialog = new SynPrintWindowPreview(SynMainFrmModel.frmSynchroMain)
                                        {
                                            mShowPageCallback = this.PrintTimeSpaceWindow
                                        };
                                        bShowPrintDialog = previewDialog.ShowPrintWindowPreview(frmPrinting.mPrintingSetupPrintInfo, GetNet());
                                    }
                                    else
                                    {
                                        do_print = true;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // With settings supplied and no preview image, printing goes ahead without
                        // showing any dialog.
                        graph.mPrintInfo.Assign(preview_print_info);
                        do_print = true;
                    }

                    if (do_print)
                    {
                        // The main window stays disabled until the end of the method. The finally
                        // block below only restores the cursor.
                        SynMainFrmModel.frmSynchroMain.IsEnabled = false;
                        SynMainFrmModel.frmSynchroMain.SetStatus("Printing Time-Space ", 0);
                        System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                        try
                        {
                            {
                                PrintHelper.Printer.Title = SynMainFrmModel.frmSynchroMain.DoGetProjectFileName() + " - Time Space";

                                printerPageOffset = 0;
                                pageNumber = 0;

                                done = false;

                                // Page offsets are recomputed from zero here, separately from the
                                // preview path, using the same step size.
                                PrintHelper.Printer.BeginDoc();
                                {
                                    while (!done)
                                    {
                                        {
                                            graph.SetPrintLayout(SynMainFrmModel.frmSynchroMain);
                                            graph.PrintPageDecoration(PrintHelper.Printer.Canvas, Caption.ToString(), projectNameFormat, PrintHelper.Printer.PrinterPageResolution.X.Value / 96.0);
                                        
                                            graph.mMappedPixelsPerLogInch = graph.mScreenPixelsPerLogInch;

                                            // Move the printing area down
                                            {
                                                {
                                                    // The translation places the map's origin at the
                                                    // top-left of the page's image rectangle. The
                                                    // matching Pop after drawing keeps it from affecting
                                                    // the next page's decoration.
                                                    System.Windows.Media.TranslateTransform translateTransform = new System.Windows.Media.TranslateTransform();
                                                    translateTransform.X = graph.mImagePrintRect.X - 1.0;
                                                    translateTransform.Y = graph.mImagePrintRect.Y - 1.0;
                                                    PrintHelper.Printer.Canvas.PushTransform(translateTransform);
                                                }
                                                PrintTimeSpaceMap(PrintHelper.Printer.Canvas, graph, printerPageOffset);
                                                PrintHelper.Printer.Canvas.Pop();

                                                graph.Reset();
                                            }
                                            // Printing stops once this page's bottom edge, which
                                            // is its offset plus the printable height minus one
                                            // header height, passes MaxVert(). Otherwise the
                                            // offset advances by the same overlapping step used
                                            // for preview.
                                            if (printerPageOffset + graph.mImagePrintScreenSize.Y - TimeSpaceHeaderBox.ActualHeight > MaxVert())
                                            {
                                                done = true;
                                            }
                                            else
                                            {
                                                printerPageOffset = (int)(printerPageOffset + graph.mImagePrintScreenSize.Y - TimeSpaceHeaderBox.ActualHeight * 2);
                                            }

                                            pageNumber = pageNumber + 1;
                                            // At the 51st page the loop exits without setting
                                            // done. EndDoc below still runs because it sits after
                                            // the loop.
                                            if (pageNumber > 50)
                                            {
                                                break;
                                            }

                                            // NewPage is only requested when another page follows,
                                            // so the document never ends on a blank page.
                                            if (!done)
                                            {
                                                PrintHelper.Printer.NewPage();
                                            }
                                        }
                                    }

                                    PrintHelper.Printer.EndDoc();
                                }
                            }
                        }

                        finally
                        {
                            System.Windows.Input.Mouse.OverrideCursor = null;
                        }
                    }
                }
                // Fit-vertical printing may change mTimeSpaceVertScale. The saved value is
                // restored and the rows are recalculated so the on-screen diagram keeps its scale.
                if ((graph.mPrintInfo.mTimeSpaceMapScale == eMapScale.msFitVert) && (net.mTimeSpaceVertScale != localVertScale))
                {
                    net.mTimeSpaceVertScale = (short)localVertScale;
                    CalcRows();
                }
            }
            catch (Exception E)
            {
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, E.Message, "SynTimeSpaceFrm.PrintTimeSpaceWindow", SynchroStudioCore.Common.SupportClasses.TExceptionLevel.elError, "Main");
            }

            // These resets run after both the preview and the print paths, and after an exception
            // that has been handled.
            SynMainFrmModel.frmSynchroMain.IsEnabled = true;
            SynMainFrmModel.frmSynchroMain.SetStatus(string.Empty, 0);
            System.Windows.Input.Mouse.OverrideCursor = null;
            graph = null;
        }

        /// <summary>
        /// A node_id of 0 changes nothing. Any other node becomes the diagram's subject with the
        /// given approach, no art value and the "%any%" zone, and SetAll rebuilds it. The result is
        /// always an empty string.
        /// </summary>
        public override string SetNodeApproachProject(int node_id, int approach_id, SynProject project)
        {
            string result;
            result = string.Empty;
            if (node_id == 0)
            {
                return result;
            }

            LocalI = node_id;
            LocalD = approach_id;
            LocalArt = string.Empty;
            LocalZne = "%any%";
            SetAll();

            return result;
        }

        public override void UpdateUI()
        {
            CoreNode node;
            var redraw = false;
            short n;
            // The network is checked first so that a newly selected network forces a rebuild even
            // if none of the flags below are set.
            if (UpdateNetwork())
            {
                redraw = true;
            }

            // The * operator intersects the flag sets, and comparing the result with an empty set
            // tests whether any of the listed flags is present. A new or old network, or a deleted
            // node, hides the diagram instead of redrawing it.
            if ((GetNet().networkScenario.mNetworkChangedFlags * new SetOf<NetworkChangeEnumsSetEnum>(NetworkChangeEnumsSetEnum.NET_CHANGED_NEW_OR_OLD, NetworkChangeEnumsSetEnum.NET_CHANGED_DELETED_NODE)) != new SetOf<NetworkChangeEnumsSetEnum>())
            {
                HideDiagram();
                return;
            }

            if ((GetNet().networkScenario.mNetworkChangedFlags * new SetOf<NetworkChangeEnumsSetEnum>(NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS,

                    NetworkChangeEnumsSetEnum.NET_CHANGED_UNITS,
                    NetworkChangeEnumsSetEnum.NET_CHANGED_TS_SCALE,

                    NetworkChangeEnumsSetEnum.NET_CHANGED_ACTIVE_SCENARIO)) != new SetOf<NetworkChangeEnumsSetEnum>())
            {
                // Settings, units, scale or scenario changes affect the header, so the header is
                // repainted as well as the diagram being redrawn.
                TimeSpaceHeaderPaint.InvalidateVisual();
                redraw = true;
            }

            for (n = 0; n <= mTSRowInfoNumber - 1; n++)
            {
                // A row whose node no longer exists forces a redraw. A node flagged as a new
                // intersection hides the whole diagram, and any other flag on a row node only
                // triggers a redraw.
                node = GetNet().NetNode(mTSRowInfoArray[n].I);
                if (node == null)
                {
                    redraw = true;
                }
                else
                {
                    if ((node.nodeScenario.mNodeChangedFlags * new SetOf<ChangeEnumsSetEnum>(ChangeEnumsSetEnum.dirNewInt)) != new SetOf<ChangeEnumsSetEnum>())
                    {
                        HideDiagram();
                        return;
                    }

                    if (node.nodeScenario.mNodeChangedFlags != new SetOf<ChangeEnumsSetEnum>())
                    {
                        redraw = true;
                    }
                }
            }

            if (redraw)
            {
                SetAll();
            }
        }

        public void CloseClick(object Sender, System.Windows.RoutedEventArgs e)
        {
            // Closing the time-space window switches the main window back to its map view.
            SynMainFrmModel.frmSynchroMain.OpenMapView();
        }

        private void HideDiagram()
        {
            // Clearing LocalI drops the diagram's subject node before the main form is asked to
            // show no property child window.
            LocalI = 0;
            SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynchroStudioCore.Common.SupportClasses.eChildWindow.cwNone, 0, 0);
        }

        private void TimeSpaceScrollEvent(object sender, System.Windows.Controls.Primitives.ScrollEventArgs e)
        {
            // delta is old minus new, so vertScroll works out to e.NewValue. For example, old 100
            // and new 130 give a delta of -30 and vertScroll 130, then referenceoffset drops by
            // 30.
            int deltaVertScroll;
            deltaVertScroll = (int)(_verticalScroll - e.NewValue);

            if (deltaVertScroll != 0)
            {
                int vertScroll;
                vertScroll = _verticalScroll - deltaVertScroll;

                if (vertScroll > MaxVScroll())
                {
                    vertScroll = MaxVScroll();
                }

                InvalBoxes();

                // The lower clamp comes after the upper one, so a negative MaxVScroll() still ends
                // at 0.
                if (vertScroll < 0)
                {
                    vertScroll = 0;
                }

                InvalBoxes();

                if (vertScroll != _verticalScroll)
                {
                    referenceoffset = referenceoffset + _verticalScroll - vertScroll;
                    _verticalScroll = vertScroll;
                    InvalBoxes();
                }
            }
        }

        private void TimeSpaceBoxSizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            // Size changes only invalidate the boxes while the diagram is visible.
            if (TimeSpaceBox.IsVisible)
            {
                InvalBoxes();
            }
        }

        private bool UpdateNetwork()
        {
            // The comparison is by reference. A different network object rebuilds the path and art
            // lists for it and reports true so the caller redraws.
            var network = (SynNetwork)Common.SupportClasses.SynchroDesktopSession.ProjectModel.CurrentNet;
            if (net != network)
            {
                net = network;
                pathlist = new TPathList(network);
                artlist = new TArtList(network);
                return true;
            }
            return false;
        }

        #region Name Box Support

        private void NameBoxMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Positions are taken relative to NameBox. The first tooltip rectangle containing the
            // pointer wins, and when none contains it the tooltip is cleared.
            foreach (var tooltip in _nameBoxTooltips)
            {
                if (tooltip.LocationRect.Contains(e.GetPosition(NameBox)))
                {
                    NameBox.ToolTip = tooltip.Tooltip;
                    return;
                }
            }

            NameBox.ToolTip = null;
        }

        #endregion Name Box Support
    }
}
