/*
 * Hosts a WPF window whose bar buttons switch between workflow steps for the development held in
 * FCurDev: managing developments, origins and driveways, routing, trip generation and trip
 * assignment. Each step handler first passes its own button to IsStepButtonPressAllowed and
 * returns if that refuses. It then configures and refreshes its grids and makes its own panel
 * visible; the OD, routing, trip generation and trip assignment steps also close the other panels
 * through DoClosePanels. Every handler ends in a finally block that calls DoHandleScreenGUI, so
 * the screen state is refreshed even when a step throws. The routing and trip assignment steps
 * raise FFocusedViewChanging while they rebuild their views and lower it before their follow-up
 * view-change calls.
 */
#region Dependencies

using System;
using System.Data;
using System.Data.Common;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using log4net;
using Microsoft.Win32;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Controls;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.DataModels.TIA;
using SynchroStudio.viewModels.TIA;
using DataTable = System.Data.DataTable;
using MessageBox = System.Windows.MessageBox;

using SynchroStudioCore.Synchro.DataModels.TIA.Structs;
using Synchro.TripGenerationData.Models;
using System.Windows.Media.TextFormatting;
using System.Windows.Media.Effects;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using Application = System.Windows.Application;
using System.Printing;
using DevExpress.Printing;
using System.Threading.Tasks;
using System.Windows.Interop;
using Color = System.Windows.Media.Color;
using static System.Net.Mime.MediaTypeNames;
using System.Windows.Forms;
using Task = System.Threading.Tasks.Task;
using SynchroStudioCore.Synchro.Models;
using DevExpress.Xpf.Bars;
using Point = System.Windows.Point;
using FontFamily = System.Windows.Media.FontFamily;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxResult = System.Windows.MessageBoxResult;
using CheckBox = System.Windows.Controls.CheckBox;
using ComboBox = System.Windows.Controls.ComboBox;
using Control = System.Windows.Controls.Control;
using ContextMenuStrip = System.Windows.Forms.ContextMenuStrip;
using Cursor = System.Windows.Input.Cursor;
using Cursors = System.Windows.Input.Cursors;
using Image = System.Windows.Controls.Image;
using Mouse = System.Windows.Input.Mouse;
using SaveFileDialog = Microsoft.Win32.SaveFileDialog;
using TabControl = System.Windows.Controls.TabControl;
using TextBlock = System.Windows.Controls.TextBlock;
using WpfColorPixel = System.Windows.Media.Color;
using WpfRectangle = System.Windows.Shapes.Rectangle;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.DataModels;
using Synchro.TripGenerationData;
using System.Windows.Markup;
using System.Windows.Threading;
using DevExpress.Xpf.Reporting.Internal;
#endregion

namespace SynchroStudio.Synchro.Views.TIA
{
	public partial class TfrmTIA : Window
	{
        #region Members

        /// <summary>
        /// Stored through GetValue/SetValue on IsAllOriginsDrivewaysSelectedProperty, so the value
        /// lives in the WPF dependency property system and can be bound from XAML; the cast
        /// requires the property to hold a bool.
        /// </summary>
        public bool IsAllOriginsDrivewaysSelected
        {
            get => (bool)GetValue(IsAllOriginsDrivewaysSelectedProperty);
            set => SetValue(IsAllOriginsDrivewaysSelectedProperty, value);
        }

        /// <summary>
        /// Backed the same way by IsNoOriginDrivewaySelectedProperty.
        /// </summary>
        public bool IsNoOriginDrivewaySelected
        {
            get => (bool)GetValue(IsNoOriginDrivewaySelectedProperty);
            set => SetValue(IsNoOriginDrivewaySelectedProperty, value);
        }

        /// <summary>
        /// One output instance is kept for the window's life and handed to every
        /// TripGenerationViewModel created in dxTGBarBtnClick, so all of them share the same output
        /// object.
        /// </summary>
        private TripGenerationOutputViewModel _tripGenerationOutput = new TripGenerationOutputViewModel();
        /// <summary>
        /// Field initializers run before the constructor body, so
        /// SynchroDesktopSession.ProjectModel must already be set when this window is created.
        /// </summary>
        private SynRoutingModel _routingModel = new SynRoutingModel(SynchroDesktopSession.ProjectModel);

        #endregion
        #region Fields

        private bool _drivewaysOriginsUncheckedFromCode;
        private bool _drivewaysOriginsComboSettingUp;
        private FrameworkElement _dragElement;
        private Point _dragStart;
        private bool _isMapPainting;
        private bool _isPaintingAllowed;
        public SaveFileDialog dlgSave;
        public System.Windows.Controls.Panel pnlBottomDrop;
        public System.Windows.Controls.Panel pnlLeftDrop;
        /// <summary>
        /// Created disabled in the constructor with a 3000 ms interval; it ticks only after
        /// something enables it, and each tick calls TimerWarningMessageTimer.
        /// </summary>
        public DispatcherTimer TimerWarningMessage;
        internal bool bOmitOrManual;
        internal bool bRoutingChanged;
        internal Color FActiveColor;
        /// <summary>
        /// Read by the step handlers for its ID, RouteTime and PassBy, so it must be assigned
        /// before any step button is pressed.
        /// </summary>
        internal TDevelopment FCurDev;
        internal double FCurrentRate;
        internal int FCurrentYear;
        internal Color FDrivewayColor;
        internal long FDrivewayNodeID;
        internal int FDrivewaySelect;
        internal ExternalNodeData[] FExtNodes;
        /// <summary>
        /// Set to true while the routing and trip assignment steps rebuild their views, and cleared
        /// in their finally blocks.
        /// </summary>
        internal bool FFocusedViewChanging;
        internal Color FHighlightColor;
        internal Color FInactiveColor;
        internal bool FInboundRoute;
        internal InternalNodeData[] FIntNodes;
        internal bool FIsBoxLoading;
        internal bool FIsDevelopmentLoading;
        internal bool FManualRouting;
        internal int FMultiplier;
        internal SynchroStudioCore.Synchro.SynNetwork FNet;
        internal int FNetIn;
        internal int FNetOut;
        internal double FNewRate;
        internal int FNewYear;
        internal int FNumberMoves;
        internal int FOne;
        internal Color FOriginColor;
        internal long FOriginNodeID;
        internal int FOriginSelect;
        internal int FPBNet;
        internal int[] FPBVol;
        internal Color FRouteColor;
        internal bool FRouteSaved;
        internal long FRtID;
        internal long[] FRtNodes;
        internal int FRtOrder;
        internal bool FSave;
        internal long FScenarioRecID;
        internal bool FShowNode;
        internal bool FTIAIsLoading;
        internal int FTotalIn;
        internal int FTotalOut;
        internal int FTotNetVol;
        internal int FVolInE;
        internal int FVolInN;
        internal int FVolInNE;
        internal int FVolInNW;
        internal int FVolInS;
        internal int FVolInSE;
        internal int FVolInSW;
        internal int FVolInW;
        internal int FVolOutE;
        internal int FVolOutN;
        internal int FVolOutNE;
        internal int FVolOutNW;
        internal int FVolOutS;
        internal int FVolOutSE;
        internal int FVolOutSW;
        internal int FVolOutW;

        /// <summary>
        /// These lists are created with the window, so they are non-null from construction onward
        /// unless other code replaces them.
        /// </summary>
        internal TIntegerValuesList FDriveways = new TIntegerValuesList();
        internal TIntegerValuesList FNodes = new TIntegerValuesList();
        internal TIntegerValuesList FOrigins = new TIntegerValuesList();
        internal TIntegerValuesList FPNodes = new TIntegerValuesList();
        internal TIntegerValuesList FPossibleDriveways = new TIntegerValuesList();
        internal TIntegerValuesList FPossibleOrigins = new TIntegerValuesList();
        internal TIntegerValuesList FTmpDriveways = new TIntegerValuesList();
        internal TIntegerValuesList FTmpOrigins = new TIntegerValuesList();

        #endregion
        #region Initialization

        /// <summary>
        /// Builds the XAML tree, then prepares the warning timer but leaves it stopped.
        /// </summary>
        public TfrmTIA()
        {
            InitializeComponent();
            TimerWarningMessage = new DispatcherTimer();
            TimerWarningMessage.IsEnabled = false;
            TimerWarningMessage.Interval = TimeSpan.FromMilliseconds(3000);
            TimerWarningMessage.Tick += TimerWarningMessageTimer;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Opens the development management panel for the database's TIAID and the current
        /// development, whose ID is narrowed to int for InitializeTIAData.
        /// </summary>
        public void dxDevelopmentsClick(Object Sender, RoutedEventArgs e)
        {
            if (!IsStepButtonPressAllowed(dxDevelopments)) return;
            try
            {
                ManageDevelopmentsControl.InitializeTIAData(SynchroDesktopSession.ProjectModel.DatabaseTIA.TIAID, (int)FCurDev.ID);
                pnlManageDevelopments.Visibility = Visibility.Visible;
            }
            finally
            {
                DoHandleScreenGUI();
            }
        }

        public void dxODBarButtonClick(Object Sender, RoutedEventArgs e)
        {
            if (!IsStepButtonPressAllowed(dxODBarButton)) return;
            try
            {
                // DoSetTableFilters receives the current development's ID before the origin and
                // driveway grids are configured.
                DoSetTableFilters(FCurDev.ID);
                DoClosePanels("OD");
                DoConfDevGrid(dbgOrigins);
                DoConfDevGrid(dbgDriveways);
                // Setting IsChecked to true raises no Checked event when the button is already
                // checked, so rdoOriginsClick is called directly to make its setup run either way.
                rdoOrigins.IsChecked = true;
                rdoOriginsClick(this, new RoutedEventArgs());
                pnlOrigin.Visibility = Visibility.Visible;
                DoMakeTempDandOList();
                DoPaintTIAMap();
                SetupOriginsDrivewaysCombo();
            }
            finally
            {
                DoHandleScreenGUI();
            }
        }

        public void dxRoutingBarButtonClick(Object Sender, RoutedEventArgs e)
        {
            if (!IsStepButtonPressAllowed(dxRoutingBarButton)) return;
            FFocusedViewChanging = true;
            try
            {
                bRoutingChanged = false;
                bOmitOrManual = false;
                // RoutingViewChanged is invoked as if the inbound routing tab raised it, with no
                // event args.
                RoutingViewChanged(InboundRoutingTab, default(RoutedEventArgs));
                DoClosePanels("Routing");
                // The Checked handlers are detached while the radio buttons are set from
                // FCurDev.RouteTime, because setting IsChecked to true raises Checked and would
                // otherwise run rdoQuickestClick or rdoShortestClick during setup; they are
                // reattached afterwards.
                rdoQuickest.Checked -= rdoQuickestClick;
                rdoShortest.Checked -= rdoShortestClick;
                rdoQuickest.IsChecked = FCurDev.RouteTime;
                rdoShortest.IsChecked = !FCurDev.RouteTime;
                rdoQuickest.IsEnabled = true;
                rdoShortest.IsEnabled = true;
                // In TIATripGenAssignOnly mode the option that is not selected is disabled, so the
                // user cannot switch routing type; for example, with RouteTime true rdoQuickest is
                // checked and rdoShortest is disabled.
                if (LicensingUnit.gAppMode == eAppMode.TIATripGenAssignOnly)
                {
                    if (rdoQuickest.IsChecked.Value)
                    {
                        rdoShortest.IsEnabled = false;
                    }
                    else
                    {
                        rdoQuickest.IsEnabled = false;
                    }
                }
                rdoQuickest.Checked += rdoQuickestClick;
                rdoShortest.Checked += rdoShortestClick;
                DoRefreshGrid(dbgRoutingDBTableView1);
                DoConfDevGrid(dbgRouting);
                pnlRouting.Visibility = Visibility.Visible;
            }
            finally
            {
                // The flag is cleared first, then vwSharedFocusedRecordChanged is called once by
                // hand for dbgRouting with empty old and new items, so that logic runs with the
                // flag down after the grid is set up.
                FFocusedViewChanging = false;
                vwSharedFocusedRecordChanged(dbgRouting,
                    new CurrentItemChangedEventArgs(dbgRouting, default(object), default(object)));
                DoHandleScreenGUI();
            }
        }

        public void dxTGBarBtnClick(Object Sender, RoutedEventArgs e)
        {
            if (!IsStepButtonPressAllowed(dxTGBarBtn)) { return; }

            try
            {
                DoClosePanels("TG");
                pnlTripGen.Visibility = Visibility.Visible;
                // A new view model is built on each press, and both its close and apply actions
                // write the volume adjustments through SaveVolumeAjustmentsToSynchroMap.
                var tripGenViewModel = new TripGenerationViewModel(FCurDev, _tripGenerationOutput);
                tripGenViewModel.OnCloseExecute += SaveVolumeAjustmentsToSynchroMap;
                tripGenViewModel.OnApplyExecute += SaveVolumeAjustmentsToSynchroMap;

                TripGenerationControl.DataContext = tripGenViewModel;
            }
            catch (System.Exception ex)
            {
                var loggger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
                loggger.Fatal("TripGen Unhandled Exception");
                var synchroApp = (App)Application.Current;
                synchroApp.Application_DumpException(ex);
                MessageBox.Show(SynchroStudioCore.Common.Constants.CommonConstants.SynchroTripGenerationSupportMessage);
            }
            finally
            {
                DoHandleScreenGUI();
            }
        }

        public void dxTripAssignBarButtonClick(Object Sender, RoutedEventArgs e)
        {
            if (!IsStepButtonPressAllowed(dxTripAssignBarButton)) { return; }

            Cursor oldCursor = Cursors.Arrow;

            // The delegate is declared first and assigned next; when invoked it shows the scenario
            // text and mirrors FNet.bScenarioInclude into chkInclude.
            dxTripAssignBarButtonClick_PopulateScenarioData PopulateScenarioData = null;
            PopulateScenarioData = PopulateScenarioData_Sender =>
            {
                DoDisplayScenarioText();
                chkInclude.IsChecked = FNet.bScenarioInclude;
            };

            // Outside TIATripGenAssignOnly mode the scenario controls are explicitly re-enabled,
            // since their enabled state persists between presses of this button.
            if (LicensingUnit.gAppMode == eAppMode.TIATripGenAssignOnly)
            {
                chkInclude.IsEnabled = false;
                pnlScenarioBase.IsEnabled = false;
            }
            else
            {
                chkInclude.IsEnabled = true;
                pnlScenarioBase.IsEnabled = true;
            }

            FFocusedViewChanging = true;

            // The previous override cursor, possibly null, replaces the initial Arrow value and is
            // restored in finally, so the wait cursor is removed even if a step throws; restoring
            // null returns to normal cursor handling.
            oldCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                // DoDistributeRouteVolume runs before any grid in this step is configured or
                // refreshed.
                DoDistributeRouteVolume();
                // The pass-by panel is shown only when the current development has PassBy set;
                // otherwise it is collapsed and takes no layout space.
                pnlPassByVolume.Visibility = FCurDev.PassBy ? Visibility.Visible : Visibility.Collapsed;
                DoSetTableFilters(FCurDev.ID);
                DoClosePanels("TripAssn");
                DoConfDevGrid(grdTripAssnInbound);
                DoConfDevGrid(grdTripAssnOutbound);
                DoConfDevGrid(dbgPassByAssn);

                // Sender is passed through but the delegate body does not use it.
                PopulateScenarioData(Sender);
                DoRefreshGrid(vwTripAssnInbound);
                DoRefreshGrid(vwTripAssnOutbound);
                pnlTripAssn.Visibility = Visibility.Visible;
                DoScenarioControls();
            }
            finally
            {
                FFocusedViewChanging = false;
                // The pass-by assignment table is reloaded and the inbound trip assignment view is
                // selected even when setup threw, and only after that is the cursor restored.
                SynchroDesktopSession.ProjectModel.DatabaseTIA.LoadTblPBAssn();
                TripAssignmentViewChanged(InboundTripAssignTab, default);
                DoHandleScreenGUI();
                Mouse.OverrideCursor = oldCursor;
            }
        }

        #endregion
    }
}
