/*
 * Code-behind for the main window: the constructor applies a registered theme and starts
 * dispatcher timers for time tracking and periodic autosave, and the ribbon and backstage handlers
 * route user commands to the loaded project. Most node commands first call DoFrameSaveData to
 * commit pending edits, then act only when FFrameNodeId names a node and FFrameApproachId is zero,
 * meaning a whole intersection is selected. Several commands are gated by CommonLicensingUnit
 * checks that return early. State is shared through LoadedProject.ActiveNetwork,
 * SynchroDesktopSession.ProjectModel and the FChildForms array indexed by eChildWindow. Unhandled
 * dispatcher exceptions are reported and the open network transaction is ended without
 * recalculation.
 */
using System.Linq;
using System.Xml.Serialization;
using DevExpress.Xpf.Grid;
using DevExpress.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Synchro.ATMS;
using Synchro.ATMS.Integration;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using log4net;
using SynchroStudio.Synchro.Models;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudio.Synchro.ViewModels;
using System.Windows.Automation;
using SynchroStudio.Synchro.Views;
using DevExpress.Xpf.Core;
using CodeView = DevExpress.Xpf.CodeView;
using SynchroStudio.Common;
using SynchroStudioCore.Synchro.Interfaces;
using DevExpress.Xpf.Docking;
using SynchroStudioCore.Common.Interfaces;
using System.Windows.Media.Imaging;

namespace SynchroStudio.Synchro.Views
{
   /// <summary>
   /// Interaction logic for SynMainFrm.xaml
   /// </summary>
   public partial class SynMainFrm : ThemedWindow, ISynMainView, IMainView
   {
      /// <summary>
      /// Ties each listed child window to the single intersection type whose data it shows. Windows
      /// absent from the map are not tied to any type. Note that Ped_Loc is grouped with TWSC here,
      /// not with the signalized windows.
      /// </summary>
      private readonly IReadOnlyDictionary<eChildWindow, SynchroStudio.Common.SupportClasses.IntersectionType> _controllerTypeRelatedWindows =
         new Dictionary<eChildWindow, SynchroStudio.Common.SupportClasses.IntersectionType>
         {
                { eChildWindow.AWSC_Timings1, SynchroStudio.Common.SupportClasses.IntersectionType.AWSC },
                { eChildWindow.AWSC_Timings2, SynchroStudio.Common.SupportClasses.IntersectionType.AWSC },
                { eChildWindow.AWSC_IntersectionData, SynchroStudio.Common.SupportClasses.IntersectionType.AWSC },
                { eChildWindow.AWSC_Phasing, SynchroStudio.Common.SupportClasses.IntersectionType.AWSC },
                { eChildWindow.AWSC_Parking, SynchroStudio.Common.SupportClasses.IntersectionType.AWSC },
                { eChildWindow.AWSC_Capacity, SynchroStudio.Common.SupportClasses.IntersectionType.AWSC },
                { eChildWindow.AWSC_Analysis, SynchroStudio.Common.SupportClasses.IntersectionType.AWSC },
                { eChildWindow.AWSC_HCM2000, SynchroStudio.Common.SupportClasses.IntersectionType.AWSC },
                { eChildWindow.AWSC_HCM2010, SynchroStudio.Common.SupportClasses.IntersectionType.AWSC },
                { eChildWindow.Ped_Loc, SynchroStudio.Common.SupportClasses.IntersectionType.TWSC},
                { eChildWindow.TWSC_IntersectionData, SynchroStudio.Common.SupportClasses.IntersectionType.TWSC },
                { eChildWindow.TWSC_Timings, SynchroStudio.Common.SupportClasses.IntersectionType.TWSC },
                { eChildWindow.TWSC_Eastbound, SynchroStudio.Common.SupportClasses.IntersectionType.TWSC },
                { eChildWindow.TWSC_Westbound, SynchroStudio.Common.SupportClasses.IntersectionType.TWSC },
                { eChildWindow.TWSC_Northbound, SynchroStudio.Common.SupportClasses.IntersectionType.TWSC },
                { eChildWindow.TWSC_Southbound, SynchroStudio.Common.SupportClasses.IntersectionType.TWSC },
                { eChildWindow.TWSC_Parking, SynchroStudio.Common.SupportClasses.IntersectionType.TWSC },
                { eChildWindow.TWSC_Spreadsheet, SynchroStudio.Common.SupportClasses.IntersectionType.TWSC },
                { eChildWindow.TWSC_Capacity, SynchroStudio.Common.SupportClasses.IntersectionType.TWSC },
                { eChildWindow.TWSC_Analysis, SynchroStudio.Common.SupportClasses.IntersectionType.TWSC },
                { eChildWindow.TWSC_HCM2000, SynchroStudio.Common.SupportClasses.IntersectionType.TWSC },
                { eChildWindow.TWSC_HCM2010, SynchroStudio.Common.SupportClasses.IntersectionType.TWSC },
                { eChildWindow.Roundabout_IntersectionData, SynchroStudio.Common.SupportClasses.IntersectionType.Roundabout },
                { eChildWindow.Roundabout_Movements, SynchroStudio.Common.SupportClasses.IntersectionType.Roundabout },
                { eChildWindow.Roundabout_Parking, SynchroStudio.Common.SupportClasses.IntersectionType.Roundabout },
                { eChildWindow.Roundabout_Capacity, SynchroStudio.Common.SupportClasses.IntersectionType.Roundabout },
                { eChildWindow.Roundabout_Analysis, SynchroStudio.Common.SupportClasses.IntersectionType.Roundabout },
                { eChildWindow.Roundabout_HCM2000, SynchroStudio.Common.SupportClasses.IntersectionType.Roundabout },
                { eChildWindow.HCM2010, SynchroStudio.Common.SupportClasses.IntersectionType.Signalized },
                { eChildWindow.QEM_AtmsIP, SynchroStudio.Common.SupportClasses.IntersectionType.Signalized },
                { eChildWindow.SIG_SignalData, SynchroStudio.Common.SupportClasses.IntersectionType.Signalized },
                { eChildWindow.SIG_IntGeom, SynchroStudio.Common.SupportClasses.IntersectionType.Signalized },
                { eChildWindow.SIG_Phasing, SynchroStudio.Common.SupportClasses.IntersectionType.Signalized },
                { eChildWindow.SIG_Ped, SynchroStudio.Common.SupportClasses.IntersectionType.Signalized },
                { eChildWindow.SIG_DetectQ, SynchroStudio.Common.SupportClasses.IntersectionType.Signalized },
                { eChildWindow.SIG_Checks, SynchroStudio.Common.SupportClasses.IntersectionType.Signalized },
                { eChildWindow.cwDetector, SynchroStudio.Common.SupportClasses.IntersectionType.Signalized },
                { eChildWindow.SIG_VehActs, SynchroStudio.Common.SupportClasses.IntersectionType.Signalized },
                { eChildWindow.SIG_Timings, SynchroStudio.Common.SupportClasses.IntersectionType.Signalized },
                { eChildWindow.SIG_Sequence, SynchroStudio.Common.SupportClasses.IntersectionType.Signalized },
                { eChildWindow.SIG_TransOver, SynchroStudio.Common.SupportClasses.IntersectionType.Signalized },
                { eChildWindow.SIG_IntData, SynchroStudio.Common.SupportClasses.IntersectionType.Signalized },
                { eChildWindow.SIG_Spreadsheet, SynchroStudio.Common.SupportClasses.IntersectionType.Signalized },
                { eChildWindow.SIG_Capacity, SynchroStudio.Common.SupportClasses.IntersectionType.Signalized },
                { eChildWindow.SIG_Analysis, SynchroStudio.Common.SupportClasses.IntersectionType.Signalized },
                { eChildWindow.SIG_HCM2000, SynchroStudio.Common.SupportClasses.IntersectionType.Signalized },
                { eChildWindow.SIG_HCM2010, SynchroStudio.Common.SupportClasses.IntersectionType.Signalized },
                { eChildWindow.SIG_HCM2016, SynchroStudio.Common.SupportClasses.IntersectionType.Signalized },
                { eChildWindow.SIG_HCM6, SynchroStudio.Common.SupportClasses.IntersectionType.Signalized },
                { eChildWindow.SIG_HCM7, SynchroStudio.Common.SupportClasses.IntersectionType.Signalized },
                { eChildWindow.Unsig_Main, SynchroStudio.Common.SupportClasses.IntersectionType.Unsignalized }
         };

      /// <summary>
      /// The logger is named after the declaring type, SynMainFrm. The null-conditional guards
      /// against GetCurrentMethod returning null.
      /// </summary>
      public readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

      /// <summary>
      /// Dialog for opening project files. The first filter entry accepts three extensions at once.
      /// CheckFileExists rejects names that do not exist.
      /// </summary>
      public Microsoft.Win32.OpenFileDialog OpenDialog1 = new Microsoft.Win32.OpenFileDialog
      {
         DefaultExt = "syn",
         Filter =
            "Synchro (*.syn, *.sy7, *.sy6)|*.syn;*.sy7;*.sy6|Comma Delimited (*.csv)|*.csv|Template (*.tf)|*.tf",
         CheckFileExists = true,
         CheckPathExists = true,
         Title = "Open File"
      };

      /// <summary>
      /// Dialog for picking a background graphic. A single filter entry covers the DXF, shapefile,
      /// bitmap and JPEG extensions together.
      /// </summary>
      public Microsoft.Win32.OpenFileDialog OpenDialog2 = new Microsoft.Win32.OpenFileDialog
      {
         DefaultExt = "dxf",
         Filter = "DXF, GIS, Bitmap, or JPEG File|*.dxf;*.bmp;*.jpg;*.jpeg;*.shp",
         CheckFileExists = true,
         CheckPathExists = true,
         Title = "Select Graphics File For Background"
      };

      /// <summary>
      /// Save-as dialog that offers several Synchro formats. Seven entries share the *.syn pattern,
      /// so the extension cannot tell them apart; only the dialog's FilterIndex identifies the
      /// chosen format.
      /// </summary>
      public Microsoft.Win32.SaveFileDialog SaveDialogAllFormats = new Microsoft.Win32.SaveFileDialog
      {
         DefaultExt = "syn",
         Filter = "Synchro (*.syn)|*.syn|Synchro 11.0 (*.syn)|*.syn|Synchro 10.1 (*.syn)|*.syn|Synchro 9.2 (*.syn)|*.syn|Synchro 10.0-9.1 (*.syn)|*.syn|Synchro 9.0 (*.syn)|*.syn|Synchro 8 (*.syn)|*.syn|Comma Delimited (*.csv)|*.csv|Template (*.tf)|*.tf",
         OverwritePrompt = true,
         CheckPathExists = true,
         Title = "Save File As"
      };

      /// <summary>
      /// Save-as dialog limited to the current format plus CSV and template output.
      /// </summary>
      public Microsoft.Win32.SaveFileDialog SaveDialogLatestFormat = new Microsoft.Win32.SaveFileDialog
      {
         DefaultExt = "syn",
         Filter = "Synchro (*.syn)|*.syn|Comma Delimited (*.csv)|*.csv|Template (*.tf)|*.tf",
         OverwritePrompt = true,
         CheckPathExists = true,
         Title = "Save File As"
      };
      /// <summary>
      /// Holds process-time entries; it starts empty.
      /// </summary>
      internal TStrings slProcessTimeList = new TStrings();
      /// <summary>
      /// Defaults to the standard 96 DPI until something internal sets it.
      /// </summary>
      public int PixelsPerInch { get; internal set; } = 96;
      /// <summary>
      /// Sized wReportCopy + 1 so that every eChildWindow value up to wReportCopy is a valid index.
      /// A null slot means that window has no form; AppIdle checks for null before using an entry.
      /// </summary>
      internal SynParentChildForm[] FChildForms = new SynParentChildForm[(int)eChildWindow.wReportCopy + 1];
      internal string FCurrentArt = string.Empty;
      internal string FCurrentZne = string.Empty;
      /// <summary>
      /// MetricFeetChanged converts this anchor point alongside the project, so its units stay in
      /// step with the network.
      /// </summary>
      internal TAnchorPoint FTmpBingAnchorPoint = new TAnchorPoint();
      public string FLastFolder = string.Empty;
      public MapPanel6Unit FMapPanel = new MapPanel6Unit();
      public TMVVMController MVVMOverlayController = new TMVVMController();
      public TIntegerValuesList FSelectedNodeIdList = new TIntegerValuesList();

      #region Constructor
      public SynMainFrm()
      {
         // Must run first, because the lines below use XAML-named elements (dxRibbonMain) and
         // window Resources.
         this.InitializeComponent();
         this.UpdateScenarioDropdown();
         var theme = new Theme("SynchroTheme");
         theme.AssemblyName = CommonConstants.THEME_ASSEMBLY_NAME;
         // The theme is registered before it is applied; it is then set on the ribbon and on the
         // window itself.
         Theme.RegisterTheme(theme);
         ThemeManager.SetTheme(dxRibbonMain, theme);
         ThemeManager.SetTheme(this, theme);
         // A direct cast: a resource of another type throws InvalidCastException, while a missing
         // key gives null.
         _smallTransparentIcon = (BitmapImage)Resources["SmallTransparentIcon"];
         _largeTransparentIcon = (BitmapImage)Resources["LargeTransparentIcon"];

         // Timer1: Auto-save on every 10 minutes
         tmrTimeTracker = new DispatcherTimer();
         // Ticks once per second and starts immediately.
         tmrTimeTracker.Interval = TimeSpan.FromSeconds(1);
         tmrTimeTracker.Tick += tmrTimeTrackerTimer;
         tmrTimeTracker.Start();

         Timer1 = new DispatcherTimer();
         // 1 * 60 * 10 = 600 seconds, so AutoSave fires every ten minutes while the timer runs.
         Timer1.Interval = TimeSpan.FromSeconds(1 * 60 * 10);
         Timer1.Tick += AutoSave;
         Timer1.Start();

         // Created disabled, so tmWarnTimer does not fire until IsEnabled is set to true.
         tmWarn = new DispatcherTimer();
         tmWarn.Interval = TimeSpan.FromSeconds(1);
         tmWarn.Tick += tmWarnTimer;
         tmWarn.IsEnabled = false;

         // Also created disabled; its one-second tick runs only after it is enabled.
         tmrConcurrentUserCheck = new DispatcherTimer();
         tmrConcurrentUserCheck.Interval = TimeSpan.FromSeconds(1);
         tmrConcurrentUserCheck.Tick += tmrConcurrentUserCheckTimer;
         tmrConcurrentUserCheck.IsEnabled = false;


      }
      #endregion

      #region Interface
      public void About1Click(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
      {
         AppRegAPI.ShowAboutDialog();
      }

      /// <summary>
      /// Handler for unhandled UI-thread exceptions. It reports the error, tries to close the
      /// active transaction, and marks the exception handled so the application keeps running.
      /// </summary>
      public void AppException(object Sender, DispatcherUnhandledExceptionEventArgs e)
      {
         // Clears any overridden cursor first, so a busy cursor set before the failure does not
         // stay on screen.
         Mouse.OverrideCursor = null;

         CommonExceptions.MainAppExceptionHandler(SynchroDesktopSession.ProjectModel, Sender, e.Exception);

         try
         {
            // efNoRecalc ends the transaction without triggering a recalculation on data the
            // failed operation may have left half-updated.
            var endTransFlags = new SetOf<EFlagsEnum>();
            endTransFlags.Add(EFlagsEnum.efNoRecalc);
            LoadedProject.ActiveNetwork.EndTrans(endTransFlags);
         }
         catch (Exception)
         {
            // A failure to end the transaction is only logged; it must not escape this handler and
            // raise another unhandled exception.
            App.log.Error("Failed to cancel transaction after unhandled exception.");
         }

         e.Handled = true;
      }

      /// <summary>
      /// Idle-time work: advances an in-progress data-list scan by one step, then stops early when
      /// an exception has already been flagged.
      /// </summary>
      public void AppIdle(object Sender, EventArgs e)
      {
         try
         {
            if (SynDataListFrmUnit.DataAcc != null && SynDataListFrmUnit.DataAcc.InScan())
            {
               SynDataListFrmUnit.DataAcc.ContinueScan();
            }

            if (CommonExceptions.ExceptionThrown)
            {
               return;
            }

            for (var windowId = eChildWindow.cwMap; windowId <= eChildWindow.cwVolBalance; ++windowId)
            {
               if (FChildForms[(int)windowId] != null)
               {
                  var _ = FChildForms[(int)windowId] as PropertyForm;
               }
            }
         }
         catch (Exception error)
         {
            // An error during idle processing is raised as critical, and the open transaction is
            // cancelled so partial edits are not kept.
            CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, error.Message, "SynMainFrm.AppIdle", TExceptionLevel.elCritical, "Main");
            LoadedProject.ActiveNetwork.CancelTrans();
         }
      }

      /// <summary>
      /// Timer-driven autosave. It does nothing after a flagged exception, when FAutoSave is off,
      /// or when the light-licence check refuses.
      /// </summary>
      public void AutoSave(object Sender, EventArgs e)
      {
         if (!CommonExceptions.ExceptionThrown && FAutoSave)
         {
            if (CommonLicensingUnit.NotAllowedForLightMessage(false))
            {
               return;
            }

            // Builds the autosave name from the project name. An unsaved project with an empty
            // name becomes noname.sav. Otherwise the extension changes to .sav, or to .sa2 when
            // the project is itself a .sav file, so the autosave never shares its name. For
            // example, plan.syn gives plan.sav and plan.sav gives plan.sa2.
            string autosaveNewFileName = LoadedProject.FileName;
            if (autosaveNewFileName == String.Empty)
            {
               autosaveNewFileName = "noname.sav";
            }
            else
            {
               string originalExtension = Path.GetExtension(autosaveNewFileName);
               string newFileExtention = ".sav";
               if (originalExtension == ".sav")
               {
                  newFileExtention = ".sa2";
               }

               autosaveNewFileName = Path.ChangeExtension(autosaveNewFileName, newFileExtention);
            }

            // The derived name is used for validation and for the log message;
            // LoadedProject.Autosave below takes no name argument.
            if (!this.ShowSaveValidationMessages(this.LoadedProject, autosaveNewFileName, ValidationJobEnum.AutoSave ))
            {
               return;
            }

            var autosaveResult = LoadedProject.Autosave();
            // A warning appears only when the failure carries an error text; a failure with a null
            // Error passes silently.
            if (!autosaveResult.Success && autosaveResult.Error != null)
            {
               this._log.Error("AutoSave of " + autosaveNewFileName + " error: " + autosaveResult.Error);

               MessageBox.Show(autosaveResult.Error, "Warning", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
         }
      }
      public void CheckForUpdates1Click(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
      {
        // Passes true to CheckForUpdates for this user-initiated check.
        CheckForUpdates(true);
      }
     

      /// <summary>
      /// Opens the cluster editor for the selected intersection. Nothing happens when no node is
      /// selected, when an approach is selected, or when the node is not a signal.
      /// </summary>
      public void ClusterEditor1Click(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
      {
         this.DoFrameSaveData();

         if (this.FFrameNodeId == 0 || this.FFrameApproachId != 0)
         {
            return;
         }

         this._log.Info($"Cluster Editor - node: {FFrameNodeId} scenario: {LoadedProject.ActiveNetwork.networkScenario.ScenarioName}");

         // The direct cast to CoreIntersection assumes the selected node is an intersection.
         var node = (CoreIntersection)LoadedProject.ActiveNetwork.NetNode(FFrameNodeId);
         if (node is CoreSignal)
         {
            // A locked time plan is reported to the error log instead of opening the editor.
            if (node.GetTimePlan().timePlanScenario.mTimePlanIsLocked)
            {
               SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.TIMINGS_LOG_TYPE, CommonConstants.TIMINGS_LOCKED_CLUSTERS_MESSAGE);
               return;
            }

            // Opened modeless, with this window as owner, on the node's time plan.
            new SynTimeClusterFrm() { Owner = this }.Show((SynTimePlan)node.GetTimePlan());
         }
      }

      /// <summary>
      /// Forwards the module name and error text to the project's shared error log.
      /// </summary>
      public void ShowError(string module, string error)
      {
         SynchroDesktopSession.ProjectModel.ErrorLog.AddError(module, error);
      }

      public void SetTIAWarningMessage(string message)
      {
         // InvokeAsync queues the label update on this window's dispatcher, so callers on other
         // threads can use this method. It writes through SynMainFrmModel.frmSynchroMain rather
         // than this instance.
         Dispatcher.InvokeAsync(() =>
         {
            SynMainFrmModel.frmSynchroMain.labelWarning.Content = message;
         });
      }

      /// <summary>
      /// Radio-button handler that switches the project between metric and imperial units after
      /// confirmation. Any refusal puts the radio buttons back to match the network's current
      /// units.
      /// </summary>
      public void MetricFeetChanged(object sender, RoutedEventArgs e)
      {
         // user clicks on current displayed value
         if (sender == _meterRadioButton && LoadedProject.ActiveNetwork.mIsMetric)
         {
            return;
         }
         if (sender == _feetRadioButton && !LoadedProject.ActiveNetwork.mIsMetric)
         {
            return;
         }

         // When the licence refuses, SetFeetMetricRadio undoes the click that already toggled the
         // radios.
         if (CommonLicensingUnit.NotAllowedForLightMessage(true))
         {
            this.SetFeetMetricRadio();
            return;
         }

            this.DoFrameSaveData();

            // GetHashCode on a MessageBoxResult returns its underlying integer, so the comparison
            // below is a plain enum value check. The prompt names the opposite of the current
            // units.
            var result = LoadedProject.ActiveNetwork.mIsMetric
                ? MessageBox.Show("Convert units of existing file to feet and mph, are you sure?", "Confirmation",
                    MessageBoxButton.YesNo, MessageBoxImage.Asterisk).GetHashCode()
                : MessageBox.Show("Convert units of existing file to meters and kph, are you sure?", "Confirmation",
                    MessageBoxButton.YesNo, MessageBoxImage.Asterisk).GetHashCode();

            if (result != (int)MessageBoxResult.Yes)
            {
                this.SetFeetMetricRadio();
                return;
            }

         // The log names the target unit: a network that is currently metric is being converted to
         // feet.
         if (LoadedProject.ActiveNetwork.mIsMetric)
         {
            _log.Info($"Options - Feet Selected");
         }
         else
         {
            _log.Info($"Options - Meter Selected");
         }

         // The anchor point is converted first, then the project, both to the opposite of the
         // current mIsMetric value.
         this.FTmpBingAnchorPoint.ConvertUnits(!LoadedProject.ActiveNetwork.mIsMetric);
         LoadedProject.ConvertUnits(!LoadedProject.ActiveNetwork.mIsMetric);
      }

        /// <summary>
        /// Sets the radio buttons to match the network's mIsMetric flag. It does nothing if either
        /// button is not yet created.
        /// </summary>
        private void SetFeetMetricRadio()
        {
           if (this._meterRadioButton != null && this._feetRadioButton != null)
            {
                this._meterRadioButton.IsChecked = LoadedProject.ActiveNetwork.mIsMetric;
                this._feetRadioButton.IsChecked = !LoadedProject.ActiveNetwork.mIsMetric;
            }
        }
      #region Reporting
      /// <summary>
      /// Backstage entry point; it passes null event args because CreateReport1Click reads only the
      /// sender.
      /// </summary>
      private void BackstageCreateReport1Click(object Sender, EventArgs e)
      {
         _log.Info("Create Report");
         CreateReport1Click(Sender, null);

      }

      /// <summary>
      /// Opens report setup. The clicked button's Name selects a preset report description through
      /// GetParamSelection; any other sender, such as the backstage caller, leaves the selection
      /// empty.
      /// </summary>
      public void CreateReport1Click(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
      {
         int frameNodeId;
         string paramSelection = string.Empty;

         if (CommonLicensingUnit.NotAllowedForVersionMessage(true))
         {
            return;
         }

         this.DoFrameSaveData();

         var reportSetupFrm = new SynReportSetupFrm();

         // The node id is passed on only when a whole intersection is selected; otherwise 0 is
         // used.
         if (this.FFrameNodeId != 0 && this.FFrameApproachId == 0)
         {
            frameNodeId = this.FFrameNodeId;
         }
         else
         {
            frameNodeId = 0;
         }

         if (Sender is DevExpress.Xpf.Bars.BarButtonItem)
         {
            if (((DevExpress.Xpf.Bars.BarButtonItem)Sender).Name == "dxbIntersection")
            {
               _log.Info("Report - Intersection");
               paramSelection = this.GetParamSelection(frameNodeId, "Intersection");
            }
            else if (((DevExpress.Xpf.Bars.BarButtonItem)Sender).Name == "dxbReportHCM2000")
            {
               _log.Info("Report - HCM 2000");
               paramSelection = this.GetParamSelection(frameNodeId, "HCM 2000");
            }
            else if (((DevExpress.Xpf.Bars.BarButtonItem)Sender).Name == "dxbReportHCM2010")
            {
               _log.Info("Report - HCM 2010");
               paramSelection = this.GetParamSelection(frameNodeId, "HCM 2010 Signalized");
            }
            else if (((DevExpress.Xpf.Bars.BarButtonItem)Sender).Name == "dxbReportHCM6th")
            {
               _log.Info("Report - HCM 6th");
               paramSelection = this.GetParamSelection(frameNodeId, "HCM 6th Signalized");
            }
            else if (((DevExpress.Xpf.Bars.BarButtonItem)Sender).Name == "dxbReportHCM7th")
            {
               _log.Info("Report - HCM 7th");
               paramSelection = this.GetParamSelection(frameNodeId, "HCM 7th Signalized");
            }
            else if (((DevExpress.Xpf.Bars.BarButtonItem)Sender).Name == "dxbReportTIA")
            {
               _log.Info("Report - TIA");
               paramSelection = this.GetParamSelection(frameNodeId, "Traffic Impact Analysis");
            }

         }

         reportSetupFrm.ReportSelectionParameters = paramSelection;
         reportSetupFrm.Owner = this;
         reportSetupFrm.Show(frameNodeId, LoadedProject.ActiveNetwork);
         reportSetupFrm.Close();
      }

      /// <summary>
      /// Returns the report name for a button, adapted to the node type. The name changes only for
      /// HCM reports on a SynUnsig node that is not a Bend, External or N/A node. There,
      /// "Signalized" is replaced by the node's HCM type, with roundabouts spelled out. For
      /// example, "HCM 6th Signalized" on a roundabout gives "HCM 6th Roundabout". "HCM 2000" has
      /// no "Signalized" in it, so it never changes.
      /// </summary>
      public string GetParamSelection(int frameNodeId, string buttonName)
      {
         const string V = "Bend";
         const string V1 = "External";
         const string V2 = "N/A";
         var paramSelection = buttonName;
         // Looks the type up in the session's current network, keyed by frameNodeId, which can be
         // 0.
         string intersectionType = SynchroStudioCore.Models.V12.Core.CoreNode.GetIntersectionType(SynchroDesktopSession.ProjectModel.CurrentNet.nodes[frameNodeId]);
         if (intersectionType != V && intersectionType != V1 && intersectionType != V2 && buttonName.Contains("HCM"))
         {
            var node = (CoreIntersection) LoadedProject.ActiveNetwork.NetNode(frameNodeId);

            if (node is SynUnsig)
            {
               var networkVolDiagram = new NetworkVolDiagram();
               var hcmTypeCode = networkVolDiagram.GetHCMType(node);

               if (hcmTypeCode == HcmTypeCode.ROUND_ABOUT)
               {
                  paramSelection = buttonName.Replace("Signalized", "Roundabout");
               }
               else
               {
                  paramSelection = buttonName.Replace("Signalized", hcmTypeCode.ToString());
               }
            }
         }

         return paramSelection;
      }

      /// <summary>
      /// Optimizes the cycle for the selected signal: it computes the natural cycle, then optimizes
      /// splits for that cycle. Non-signals and approach selections are skipped.
      /// </summary>
      public void cycleOptClick(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
      {
         if (CommonLicensingUnit.NotAllowedForLightMessage(true))
         {
            return;
         }

         this._log.Info($"Optimize Cycle Length - node: {FFrameNodeId} scenario: {LoadedProject.ActiveNetwork.networkScenario.ScenarioName}");

         this.DoFrameSaveData();

         if (this.FFrameNodeId > 0 && this.FFrameApproachId == 0)
         {
            CoreNode node = LoadedProject.ActiveNetwork.NetNode(this.FFrameNodeId);
            if (!(node is CoreSignal))
            {
               return;
            }

            // A locked time plan is reported both in the error log and as a red status message,
            // and optimization stops.
            if (node.GetTimePlan().timePlanScenario.mTimePlanIsLocked)
            {
               SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.TIMINGS_LOG_TYPE, CommonConstants.TIMINGS_LOCKED_OPTIMIZATION_MESSAGE);
               this.SetStatus(CommonConstants.TIMINGS_LOCKED_OPTIMIZATION_MESSAGE, System.Windows.Media.Colors.Red.ColorToInt());
               return;
            }

            // CalcNatCycs must run first, because OptimizeSplits reads the mNaturalCycle it
            // stores. The cast to int truncates any fraction, for example 87.6 becomes 87.
            LoadedProject.ActiveNetwork.CalcNatCycs(FFrameNodeId);   // the natural cycle of the signal as it is now
            ((SynTimePlan)node.GetTimePlan()).OptimizeSplits((int)node.GetTimePlan().timePlanScenario.mNaturalCycle);
         }

         // Clears the status on every path that gets this far, including when no signal was
         // selected.
         this.SetStatus(string.Empty, 0);
      }
      #endregion
      #region Data Sharing Actions
      public void DataBtnClick(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
      {
         // Every data-sharing button goes through UTDFItemClickHelper, which acts on the sender.
         this.UTDFItemClickHelper(Sender);
      }
      #endregion


      public void DetectorBtnClick(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
      {
         this._log.Info($"Detector Settings - node: {FFrameNodeId} scenario: {LoadedProject.ActiveNetwork.networkScenario.ScenarioName}");

         // Opens the detector settings in the shared property-form slot cwDetector.
         this.DoShowPropForm(eChildWindow.cwDetector);
      }

      public void DetectorTemplates1Click(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
      {
         this._log.Info($"Detector Template - scenario: {LoadedProject.ActiveNetwork.networkScenario.ScenarioName}");
         this.DoFrameSaveData();

         // Saves pending frame edits first, so the template editor sees current data.
         new SynDetectTempFrm() { Owner = this }.Show();
      }

      public void dxbAddLinkcClick(object Sender, RoutedEventArgs e)
      {
         this._log.Info($"Add Link - scenario: {LoadedProject.ActiveNetwork.networkScenario.ScenarioName}");

         // Delegates to the global map window, which handles the add-link action itself.
         SynMapFrmModel.gMapWnd.AddLinkClick(Sender, e);
      }

      public void dxbAppendFilescClick(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
      {
         if (CommonLicensingUnit.NotAllowedForLightMessage(true))
         {
            return;
         }

         this._log.Info($"Append - scenario: {LoadedProject.ActiveNetwork.networkScenario.ScenarioName}");

         // Opened modally with the active network, the current intersection and the current zone
         // string.
         new SynAppendFrm() { Net = LoadedProject.ActiveNetwork, Int = this.GetCurrentI(), Zone = this.FCurrentZne, Owner = this }.ShowDialog();
      }

      public void dxbHandcClick(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
      {
         // Passes the sender to the global map window to switch to its hand tool.
         SynMapFrmModel.gMapWnd.HandToolClick(Sender);
      }

        #endregion
    }
}
