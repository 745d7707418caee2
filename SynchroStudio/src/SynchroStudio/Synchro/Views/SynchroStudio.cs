/*
 * Builds the main window's element tree in code, from the root canvas and ribbon to the status
 * bar, side panel and dock areas.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Ribbon;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;


namespace SynchroStudio.Synchro.Views
{
    /// <summary>The main window's elements, built in code (this build has no SynMainFrm.xaml); OnInitialized wires their events.</summary>
    public partial class SynMainFrm
    {

        /// <summary>
        /// Construction sits between BeginInit and EndInit, so NameElements runs before the window
        /// finishes initializing.
        /// </summary>
        public void InitializeComponent()
        {
            BeginInit();
            AddBlankResources();

            // Root canvas with the drawing source images
            RootPanel = new System.Windows.Controls.Canvas();
            LanePicSource = new System.Windows.Controls.Image();
            PicSource = new System.Windows.Controls.Image();
            RootPanel.Children.Add(LanePicSource);
            RootPanel.Children.Add(PicSource);
            Content = RootPanel;

            dxBarMgr = new BarManager();
            RootPanel.Children.Add(dxBarMgr);
            var mainDock = new System.Windows.Controls.DockPanel();
            dxBarMgr.Child = mainDock;

            // Ribbon
            dxRibbonMain = new RibbonControl();
            System.Windows.Controls.DockPanel.SetDock(dxRibbonMain, System.Windows.Controls.Dock.Top);
            mainDock.Children.Add(dxRibbonMain);

            // Backstage
            SynchroRibbonMainBackstageView = new BackstageViewControl();
            dxRibbonMain.ApplicationMenu = SynchroRibbonMainBackstageView;

            var flushNetworkItem = new BackstageButtonItem();
            flushNetworkItem.Click += actionFlushNetworkExecute;
            SynchroRibbonMainBackstageView.Items.Add(flushNetworkItem);

            LayoutRoot = new System.Windows.Controls.Grid();
            LayoutRoot.RowDefinitions.Add(new System.Windows.Controls.RowDefinition { Height = GridLength.Auto });
            LayoutRoot.RowDefinitions.Add(new System.Windows.Controls.RowDefinition());

            AgbOpenHeaderCaption = new System.Windows.Controls.Canvas();
            lblOpenHeaderCaption = new System.Windows.Controls.Label();
            AgbOpenHeaderCaption.Children.Add(lblOpenHeaderCaption);
            System.Windows.Controls.Grid.SetRow(AgbOpenHeaderCaption, 0);
            LayoutRoot.Children.Add(AgbOpenHeaderCaption);

            AgbOpenClient = new System.Windows.Controls.DockPanel();
            System.Windows.Controls.Grid.SetRow(AgbOpenClient, 1);
            LayoutRoot.Children.Add(AgbOpenClient);

            LayoutRoot1 = new System.Windows.Controls.DockPanel();
            AgbOpenClient.Children.Add(LayoutRoot1);

            AgbLocationPane = new System.Windows.Controls.Grid();
            bvgcLocations = new Gallery();
            bvgcLocationsRecentDocumentsItem = new GalleryItem();
            bvgcLocationsComputerItem = new GalleryItem();
            bvgcLocationsBrowse = new GalleryItem();
            bvgcLocationsSampleFiles = new GalleryItem();
            var locationsGroup = new GalleryItemGroup();
            locationsGroup.Items.Add(bvgcLocationsRecentDocumentsItem);
            locationsGroup.Items.Add(bvgcLocationsComputerItem);
            locationsGroup.Items.Add(bvgcLocationsBrowse);
            locationsGroup.Items.Add(bvgcLocationsSampleFiles);
            bvgcLocations.Groups.Add(locationsGroup);
            AgbLocationPane.Children.Add(new GalleryControl { Gallery = bvgcLocations });
            System.Windows.Controls.DockPanel.SetDock(AgbLocationPane, System.Windows.Controls.Dock.Left);
            LayoutRoot1.Children.Add(AgbLocationPane);

            // Sample files
            gbSampleFilesPane = new System.Windows.Controls.DockPanel();
            lbSampleFiles = new System.Windows.Controls.Label();
            System.Windows.Controls.DockPanel.SetDock(lbSampleFiles, System.Windows.Controls.Dock.Top);
            gbSampleFilesPane.Children.Add(lbSampleFiles);
            bvgcSampleFiles = new Gallery();
            gbSampleFilesPane.Children.Add(new GalleryControl { Gallery = bvgcSampleFiles });
            LayoutRoot1.Children.Add(gbSampleFilesPane);

            // Computer / recent folders
            gbRecentPathsPane = new System.Windows.Controls.DockPanel();
            lbComputer = new System.Windows.Controls.Label();
            System.Windows.Controls.DockPanel.SetDock(lbComputer, System.Windows.Controls.Dock.Top);
            gbRecentPathsPane.Children.Add(lbComputer);

            gbRecentPathsPaneCurrentFolder = new System.Windows.Controls.DockPanel();
            lbCurrentFolder = new System.Windows.Controls.Label();
            System.Windows.Controls.DockPanel.SetDock(lbCurrentFolder, System.Windows.Controls.Dock.Top);
            gbRecentPathsPaneCurrentFolder.Children.Add(lbCurrentFolder);
            bvgcCurrentFolder = new Gallery();
            gbRecentPathsPaneCurrentFolder.Children.Add(new GalleryControl { Gallery = bvgcCurrentFolder });
            System.Windows.Controls.DockPanel.SetDock(gbRecentPathsPaneCurrentFolder, System.Windows.Controls.Dock.Top);
            gbRecentPathsPane.Children.Add(gbRecentPathsPaneCurrentFolder);

            lbRecentFolders = new System.Windows.Controls.Label();
            System.Windows.Controls.DockPanel.SetDock(lbRecentFolders, System.Windows.Controls.Dock.Top);
            gbRecentPathsPane.Children.Add(lbRecentFolders);

            gbRecentPathsPaneBottom = new System.Windows.Controls.Canvas();
            btnBrowsePath = new SimpleButton();
            gbRecentPathsPaneBottom.Children.Add(btnBrowsePath);
            System.Windows.Controls.DockPanel.SetDock(gbRecentPathsPaneBottom, System.Windows.Controls.Dock.Bottom);
            gbRecentPathsPane.Children.Add(gbRecentPathsPaneBottom);

            bvgcRecentPaths = new Gallery();
            bvgcRecentPathsGroup = new GalleryItemGroup();
            bvgcRecentPaths.Groups.Add(bvgcRecentPathsGroup);
            gbRecentPathsPane.Children.Add(new GalleryControl { Gallery = bvgcRecentPaths });
            LayoutRoot1.Children.Add(gbRecentPathsPane);

            // Recent documents
            gbRecentDocumentsPane = new System.Windows.Controls.DockPanel();
            lbRecentDocument = new System.Windows.Controls.Label();
            System.Windows.Controls.DockPanel.SetDock(lbRecentDocument, System.Windows.Controls.Dock.Top);
            gbRecentDocumentsPane.Children.Add(lbRecentDocument);
            bvgcRecentDocuments = new Gallery();
            gbRecentDocumentsPane.Children.Add(new GalleryControl { Gallery = bvgcRecentDocuments });
            LayoutRoot1.Children.Add(gbRecentDocumentsPane);

            var openTab = new BackstageTabItem { Content = LayoutRoot };
            SynchroRibbonMainBackstageView.Items.Add(openTab);

            dxbSaveFile = new BackstageButtonItem();
            dxbSaveFileAs = new BackstageButtonItem();
            dxlbSaveScenario = new BackstageButtonItem();
            dxbSavePart = new BackstageButtonItem();
            dxbMergeFile = new BackstageButtonItem();
            dxbCreateReport = new BackstageButtonItem();
            dxbPrintWindow = new BackstageButtonItem();
            miExit = new BackstageButtonItem();
            SynchroRibbonMainBackstageView.Items.Add(dxbSaveFile);
            SynchroRibbonMainBackstageView.Items.Add(dxbSaveFileAs);
            SynchroRibbonMainBackstageView.Items.Add(dxlbSaveScenario);
            SynchroRibbonMainBackstageView.Items.Add(dxbSavePart);
            SynchroRibbonMainBackstageView.Items.Add(dxbMergeFile);
            SynchroRibbonMainBackstageView.Items.Add(dxbCreateReport);
            SynchroRibbonMainBackstageView.Items.Add(dxbPrintWindow);
            SynchroRibbonMainBackstageView.Items.Add(miExit);

            // Ribbon pages and groups
            dxRibbonMainHome = new RibbonPage();
            dxrLanesAndVolumes = new RibbonPageGroup();
            dxrSignalTiming = new RibbonPageGroup();
            dxrDetection = new RibbonPageGroup();
            dxrHCM = new RibbonPageGroup();
            dxrSimulation = new RibbonPageGroup();
            dxrDisplayResults = new RibbonPageGroup();
            var mapGroup = new RibbonPageGroup();
            dxRibbonMainHome.Groups.Add(dxrLanesAndVolumes);
            dxRibbonMainHome.Groups.Add(dxrSignalTiming);
            dxRibbonMainHome.Groups.Add(dxrDetection);
            dxRibbonMainHome.Groups.Add(dxrHCM);
            dxRibbonMainHome.Groups.Add(dxrSimulation);
            dxRibbonMainHome.Groups.Add(dxrDisplayResults);
            dxRibbonMainHome.Groups.Add(mapGroup);

            dxRibbonMainOptions = new RibbonPage();
            var optionsGroup = new RibbonPageGroup();
            dxRibbonMainOptions.Groups.Add(optionsGroup);
            dxRibbonMainTransfer = new RibbonPage();
            var transferGroup = new RibbonPageGroup();
            dxRibbonMainTransfer.Groups.Add(transferGroup);
            dxRibbonMainOptimize = new RibbonPage();
            var optimizeGroup = new RibbonPageGroup();
            dxRibbonMainOptimize.Groups.Add(optimizeGroup);
            dxRibbonMainReports = new RibbonPage();
            var reportsGroup = new RibbonPageGroup();
            dxRibbonMainReports.Groups.Add(reportsGroup);
            dxRibbonMainHelp = new RibbonPage();
            var helpGroup = new RibbonPageGroup();
            dxRibbonMainHelp.Groups.Add(helpGroup);

            var defaultCategory = new RibbonDefaultPageCategory();
            defaultCategory.Pages.Add(dxRibbonMainHome);
            defaultCategory.Pages.Add(dxRibbonMainOptions);
            defaultCategory.Pages.Add(dxRibbonMainTransfer);
            defaultCategory.Pages.Add(dxRibbonMainOptimize);
            defaultCategory.Pages.Add(dxRibbonMainReports);
            defaultCategory.Pages.Add(dxRibbonMainHelp);
            dxRibbonMain.Categories.Add(defaultCategory);

            MappingButtonGroup1 = new BarButtonGroup();
            MappingButtonGroup2 = new BarButtonGroup();
            ZoomButtonGroup1 = new BarButtonGroup();
            ZoomButtonGroup2 = new BarButtonGroup();

            // Bar items
            dxbLane = new BarButtonItem();
            miMergeTemplate = new BarButtonItem();
            dxbTemplates = new BarSubItem();
            dxbTemplate1 = new BarButtonItem();
            dxbTemplate2 = new BarButtonItem();
            dxbTemplate3 = new BarButtonItem();
            dxbTemplate4 = new BarButtonItem();
            dxbTemplate5 = new BarButtonItem();
            dxbVol = new BarButtonItem();
            dxbTime = new BarButtonItem();
            dxbPhiTemplate = new BarSubItem();
            miRingBarrierDesigner = new BarButtonItem();
            miClusterEditor = new BarButtonItem();
            dxbPhase = new BarButtonItem();
            dxbDetector = new BarButtonItem();
            miDetectorTemplates = new BarButtonItem();
            dxbTSD = new BarButtonItem();
            miIntEW = new BarButtonItem();
            miEditPhaseTemplate = new BarButtonItem();
            miIntNS = new BarButtonItem();
            dxbHCMList = new BarSplitCheckItem();
            dxbHCMPopup = new PopupMenu();
            dxbHCM7thEdition = new BarCheckItem();
            dxbHCMIntersectionResults = new BarSplitCheckItem();
            dxbHCMIntersectionResultsPopup = new PopupMenu();
            dxbHCMDelay = new BarButtonItem();
            dxbHCMIntDelay = new BarCheckItem();
            dxbHCM6thEdition = new BarCheckItem();
            dxbResumeTimeTracker = new BarCheckItem();
            dxbHCMDelayApp = new BarCheckItem();
            dxbHCMLosApp = new BarCheckItem();
            dxbHCMVC = new BarCheckItem();
            dxbHCMResetWarnings = new BarButtonItem();
            dxbHCMLOSNode = new BarCheckItem();
            dxbHCMMovementResults = new BarSplitCheckItem();
            dxbHCMMovementResultsPopup = new PopupMenu();
            dxbHCM2010 = new BarCheckItem();
            dxbSimulate = new BarButtonItem();
            dxbLaneMovement = new BarSplitCheckItem();
            dxbLaneMovementPopup = new PopupMenu();
            dxbSimTraffic = new BarButtonItem();
            dxbLink = new BarSplitCheckItem();
            dxbLinkPopup = new PopupMenu();
            dxbNode = new BarSplitCheckItem();
            dxbNodePopup = new PopupMenu();
            dxbPauseTimeTracker = new BarCheckItem();
            dxbTimeTrackerLabel = new BarStaticItem();
            miOpen = new BarButtonItem();
            dxbLinkSpeed = new BarCheckItem();
            dxbCF = new BarCheckItem();
            dxbNCF = new BarCheckItem();
            dxbLinkLength = new BarCheckItem();
            dxbLinkDistance = new BarCheckItem();
            dxbLocks = new BarCheckItem();
            dxbShowICU = new BarCheckItem();
            dxbNodeNumbers = new BarCheckItem();
            dxbZones = new BarCheckItem();
            dxbNCyclesGI = new BarCheckItem();
            dxbCyclesGI = new BarCheckItem();
            dxbVolBalance = new BarCheckItem();
            dxbDelaysGI = new BarCheckItem();
            dxbLOSInfo = new BarCheckItem();
            dxbMovementArrows = new BarCheckItem();
            dxbPhaseBtn = new BarCheckItem();
            dxbVolDiagBtn = new BarCheckItem();
            dxbAdjFlow = new BarCheckItem();
            dxbSOG = new BarCheckItem();
            dxbSOY = new BarCheckItem();
            dxbTextLOS = new BarCheckItem();
            dxbDelayLG = new BarCheckItem();
            dxbShowSplits = new BarCheckItem();
            dxbShowVC = new BarCheckItem();
            dxbHand = new BarCheckItem();
            dxbZoomScale = new BarButtonItem();
            dxbZoomIn = new BarButtonItem();
            dxButtonZoomWin = new BarCheckItem();
            dxbZoomWin = new BarButtonItem();
            dxbZoomOut = new BarButtonItem();
            dxbIntSel = new BarButtonItem();
            miNetworkSettings = new BarButtonItem();
            miMapSettings = new BarButtonItem();
            miScenarioMgr = new BarButtonItem();
            miResetAllToolbars = new BarButtonItem();
            miDisableTimeTracker = new BarEditItem();
            FeetMetricRadioGroup = new BarEditItem();
            miAutoSave = new BarEditItem();
            miCodingErrorChk = new BarButtonItem();
            dxbWarrants = new BarButtonItem();
            miSavePart = new BarButtonItem();
            miOpenCombined = new BarButtonItem();
            miMergeFile = new BarButtonItem();
            dxbAppendFiles = new BarButtonItem();
            dxbVolume = new BarSubItem();
            miData = new BarButtonItem();
            miUTDFWriteVolumes = new BarButtonItem();
            miUTDFTiming = new BarButtonItem();
            miUTDFPhasing = new BarButtonItem();
            miUTDFLane = new BarButtonItem();
            miUTDFLayout = new BarButtonItem();
            miOptIntSplits = new BarButtonItem();
            miOptIntOffset = new BarButtonItem();
            miOptIntCycleLength = new BarButtonItem();
            miOptPartitionNet = new BarButtonItem();
            miOptNetCycleLength = new BarButtonItem();
            miOptNetOffsets = new BarButtonItem();
            dxbIntersection = new BarButtonItem();
            dxbReportTIA = new BarButtonItem();
            dxbReportHCM2000 = new BarButtonItem();
            dxbReportHCM7th = new BarButtonItem();
            dxbReportHCM6th = new BarButtonItem();
            dxbReportHCM2010 = new BarButtonItem();
            dxbTIA = new BarButtonItem();
            dxbHelpUserGuide = new BarButtonItem();
            miAbout = new BarButtonItem();
            miLicenseKey = new BarButtonItem();
            miSupport = new BarButtonItem();
            dxbHelp = new BarButtonItem();
            miCheckUpdates = new BarButtonItem();
            miSaveCombined = new BarButtonItem();
            dxbRedo = new BarButtonItem();
            dxbUndo = new BarButtonItem();
            dxlbCreateReport = new BarButtonItem();
            dxlbSaveFileAs = new BarButtonItem();
            dxlbSaveFile = new BarButtonItem();
            dxbRecordTimeTracker = new BarCheckItem();
            dxbNoInfo = new BarCheckItem();
            dxbScoreBtn = new BarCheckItem();
            dxbNoText = new BarCheckItem();
            dxbTemplate6 = new BarButtonItem();
            dxbVirtualController = new BarButtonItem();
            dxbSign = new BarButtonItem();
            miTimeSpaceDiag = new BarButtonItem();
            miPrintSetup = new BarButtonItem();
            miPrintReport = new BarButtonItem();
            dxbDeleteNodeOrLink = new BarButtonItem();
            dxbLinkNone = new BarCheckItem();
            dxbNodeNone = new BarCheckItem();
            dxbLaneMovementNone = new BarCheckItem();
            dxbATMSDropDown = new BarSubItem();
            dxBarButtonATMSImport = new BarButtonItem();
            dxBarButtonATMSExport = new BarButtonItem();
            dxBarButtonATMSManage = new BarButtonItem();
            dxbMapView = new BarButtonItem();
            dxbSelectBackground = new BarButtonItem();
            dxbAddLink = new BarCheckItem();
            dxbMoveNode = new BarCheckItem();
            dxbAnchorMap = new BarCheckItem();
            dxbTransformMap = new BarCheckItem();
            dxbLinkName = new BarButtonItem();
            miViewport3 = new BarButtonItem();
            miViewport1 = new BarButtonItem();
            miViewport2 = new BarButtonItem();
            miViewport4 = new BarButtonItem();
            miViewportAll = new BarButtonItem();
            dxbViewPort = new BarCheckItem();
            dxbViewPortSplit = new BarSplitCheckItem();
            dxbRibbonViewPortPopup = new PopupMenu();

            // Quick access toolbar and page header
            dxRibbonMain.ToolbarItems.Add(miOpen);
            dxRibbonMain.ToolbarItems.Add(dxlbSaveFile);
            dxRibbonMain.ToolbarItems.Add(dxlbSaveFileAs);
            dxRibbonMain.ToolbarItems.Add(dxlbCreateReport);
            dxRibbonMain.ToolbarItems.Add(dxbUndo);
            dxRibbonMain.ToolbarItems.Add(dxbRedo);
            dxRibbonMain.PageHeaderItems.Add(dxbRecordTimeTracker);
            dxRibbonMain.PageHeaderItems.Add(dxbPauseTimeTracker);
            dxRibbonMain.PageHeaderItems.Add(dxbResumeTimeTracker);
            dxRibbonMain.PageHeaderItems.Add(dxbTimeTrackerLabel);

            // Lanes and volumes
            dxbTemplates.Items.Add(dxbTemplate1);
            dxbTemplates.Items.Add(dxbTemplate2);
            dxbTemplates.Items.Add(dxbTemplate3);
            dxbTemplates.Items.Add(dxbTemplate4);
            dxbTemplates.Items.Add(dxbTemplate5);
            dxbTemplates.Items.Add(dxbTemplate6);
            dxrLanesAndVolumes.Items.Add(dxbLane);
            dxrLanesAndVolumes.Items.Add(miMergeTemplate);
            dxrLanesAndVolumes.Items.Add(dxbTemplates);
            dxrLanesAndVolumes.Items.Add(dxbVol);

            // Signal timing
            dxbPhiTemplate.Items.Add(miIntEW);
            dxbPhiTemplate.Items.Add(miEditPhaseTemplate);
            dxbPhiTemplate.Items.Add(miIntNS);
            dxrSignalTiming.Items.Add(dxbTime);
            dxrSignalTiming.Items.Add(dxbPhiTemplate);
            dxrSignalTiming.Items.Add(miRingBarrierDesigner);
            dxrSignalTiming.Items.Add(miClusterEditor);
            dxrSignalTiming.Items.Add(dxbPhase);
            dxrSignalTiming.Items.Add(dxbSign);
            dxrSignalTiming.Items.Add(dxbVirtualController);

            // Detection
            dxrDetection.Items.Add(dxbDetector);
            dxrDetection.Items.Add(miDetectorTemplates);

            // HCM
            dxbHCMPopup.Items.Add(dxbHCM7thEdition);
            dxbHCMPopup.Items.Add(dxbHCM6thEdition);
            dxbHCMPopup.Items.Add(dxbHCM2010);
            dxbHCMList.PopupControl = dxbHCMPopup;
            dxbHCMIntersectionResultsPopup.Items.Add(dxbHCMIntDelay);
            dxbHCMIntersectionResultsPopup.Items.Add(dxbHCMLOSNode);
            dxbHCMIntNone = new BarCheckItem();
            dxbHCMIntersectionResultsPopup.Items.Add(dxbHCMIntNone);
            dxbHCMIntersectionResults.PopupControl = dxbHCMIntersectionResultsPopup;
            dxbHCMMovementResultsPopup.Items.Add(dxbHCMDelayApp);
            dxbHCMMovementResultsPopup.Items.Add(dxbHCMLosApp);
            dxbHCMMovementResultsPopup.Items.Add(dxbHCMVC);
            dxbHCMMvmtNone = new BarCheckItem();
            dxbHCMMovementResultsPopup.Items.Add(dxbHCMMvmtNone);
            dxbHCMMovementResults.PopupControl = dxbHCMMovementResultsPopup;
            dxrHCM.Items.Add(dxbHCMList);
            dxrHCM.Items.Add(dxbHCMIntersectionResults);
            dxrHCM.Items.Add(dxbHCMMovementResults);
            dxrHCM.Items.Add(dxbHCMDelay);
            dxrHCM.Items.Add(dxbHCMResetWarnings);

            // Simulation
            dxrSimulation.Items.Add(dxbSimulate);
            dxrSimulation.Items.Add(dxbSimTraffic);

            // Display results
            dxbLaneMovementPopup.Items.Add(dxbMovementArrows);
            dxbLaneMovementPopup.Items.Add(dxbPhaseBtn);
            dxbLaneMovementPopup.Items.Add(dxbVolDiagBtn);
            dxbDSTMovementBtn = new BarCheckItem();
            dxbDevVolBtn = new BarCheckItem();
            dxbLaneMovementPopup.Items.Add(dxbDSTMovementBtn);
            dxbLaneMovementPopup.Items.Add(dxbDevVolBtn);
            dxbLaneMovementPopup.Items.Add(dxbAdjFlow);
            dxbLaneMovementPopup.Items.Add(dxbSOG);
            dxbLaneMovementPopup.Items.Add(dxbSOY);
            dxbLaneMovementPopup.Items.Add(dxbTextLOS);
            dxbLaneMovementPopup.Items.Add(dxbDelayLG);
            dxbLaneMovementPopup.Items.Add(dxbShowSplits);
            dxbLaneMovementPopup.Items.Add(dxbShowVC);
            dxbLaneMovementPopup.Items.Add(dxbNoText);
            dxbLaneMovementPopup.Items.Add(dxbLaneMovementNone);
            dxbLaneMovement.PopupControl = dxbLaneMovementPopup;
            dxbLinkPopup.Items.Add(dxbLinkSpeed);
            dxbLinkPopup.Items.Add(dxbCF);
            dxbLinkPopup.Items.Add(dxbNCF);
            dxbLinkPopup.Items.Add(dxbLinkLength);
            dxbLinkPopup.Items.Add(dxbLinkDistance);
            dxbLinkPopup.Items.Add(dxbLocks);
            dxbLinkPopup.Items.Add(dxbLinkNone);
            dxbLink.PopupControl = dxbLinkPopup;
            dxbNodePopup.Items.Add(dxbShowICU);
            dxbNodePopup.Items.Add(dxbNodeNumbers);
            dxbNodePopup.Items.Add(dxbZones);
            dxbNodePopup.Items.Add(dxbNCyclesGI);
            dxbNodePopup.Items.Add(dxbCyclesGI);
            dxbNodePopup.Items.Add(dxbVolBalance);
            dxbVolBalanceByType = new BarCheckItem();
            dxbNodePopup.Items.Add(dxbVolBalanceByType);
            dxbNodePopup.Items.Add(dxbDelaysGI);
            dxbNodePopup.Items.Add(dxbLOSInfo);
            dxbNodePopup.Items.Add(dxbScoreBtn);
            dxbNodePopup.Items.Add(dxbNoInfo);
            dxbNodePopup.Items.Add(dxbNodeNone);
            dxbNode.PopupControl = dxbNodePopup;
            dxrDisplayResults.Items.Add(dxbLaneMovement);
            dxrDisplayResults.Items.Add(dxbLink);
            dxrDisplayResults.Items.Add(dxbNode);
            dxrDisplayResults.Items.Add(dxbTSD);

            // Mapping and zoom
            MappingButtonGroup1.Items.Add(dxbMapView);
            MappingButtonGroup1.Items.Add(dxbSelectBackground);
            MappingButtonGroup1.Items.Add(dxbAnchorMap);
            MappingButtonGroup1.Items.Add(dxbTransformMap);
            MappingButtonGroup2.Items.Add(dxbAddLink);
            MappingButtonGroup2.Items.Add(dxbMoveNode);
            MappingButtonGroup2.Items.Add(dxbLinkName);
            MappingButtonGroup2.Items.Add(dxbDeleteNodeOrLink);
            ZoomButtonGroup1.Items.Add(dxbHand);
            ZoomButtonGroup1.Items.Add(dxbZoomScale);
            ZoomButtonGroup1.Items.Add(dxbZoomIn);
            ZoomButtonGroup1.Items.Add(dxButtonZoomWin);
            dxbRibbonViewPortPopup.Items.Add(miViewport1);
            dxbRibbonViewPortPopup.Items.Add(miViewport2);
            dxbRibbonViewPortPopup.Items.Add(miViewport3);
            dxbRibbonViewPortPopup.Items.Add(miViewport4);
            dxbRibbonViewPortPopup.Items.Add(miViewportAll);
            dxbViewPortSplit.PopupControl = dxbRibbonViewPortPopup;
            ZoomButtonGroup2.Items.Add(dxbZoomWin);
            ZoomButtonGroup2.Items.Add(dxbZoomOut);
            ZoomButtonGroup2.Items.Add(dxbIntSel);
            ZoomButtonGroup2.Items.Add(dxbViewPort);
            ZoomButtonGroup2.Items.Add(dxbViewPortSplit);
            mapGroup.Items.Add(MappingButtonGroup1);
            mapGroup.Items.Add(MappingButtonGroup2);
            mapGroup.Items.Add(ZoomButtonGroup1);
            mapGroup.Items.Add(ZoomButtonGroup2);
            ScenarioCombo = new ComboBoxEditSettings();
            scenarioComboBox = new BarEditItem { EditSettings = ScenarioCombo };
            mapGroup.Items.Add(scenarioComboBox);

            // Options
            optionsGroup.Items.Add(miNetworkSettings);
            optionsGroup.Items.Add(miMapSettings);
            optionsGroup.Items.Add(miTimeSpaceDiag);
            optionsGroup.Items.Add(miScenarioMgr);
            optionsGroup.Items.Add(miResetAllToolbars);
            dxbActivityLog = new BarButtonItem();
            optionsGroup.Items.Add(dxbActivityLog);
            optionsGroup.Items.Add(miDisableTimeTracker);
            optionsGroup.Items.Add(FeetMetricRadioGroup);
            optionsGroup.Items.Add(miAutoSave);
            optionsGroup.Items.Add(miPrintSetup);

            // Transfer
            dxbVolume.Items.Add(miData);
            dxbVolume.Items.Add(miUTDFWriteVolumes);
            dxbVolume.Items.Add(miUTDFTiming);
            dxbVolume.Items.Add(miUTDFPhasing);
            dxbVolume.Items.Add(miUTDFLane);
            dxbVolume.Items.Add(miUTDFLayout);
            dxbATMSDropDown.Items.Add(dxBarButtonATMSImport);
            dxbATMSDropDown.Items.Add(dxBarButtonATMSExport);
            dxbATMSDropDown.Items.Add(dxBarButtonATMSManage);
            transferGroup.Items.Add(miCodingErrorChk);
            transferGroup.Items.Add(dxbWarrants);
            transferGroup.Items.Add(miSavePart);
            transferGroup.Items.Add(miOpenCombined);
            transferGroup.Items.Add(miSaveCombined);
            transferGroup.Items.Add(miMergeFile);
            transferGroup.Items.Add(dxbAppendFiles);
            transferGroup.Items.Add(dxbVolume);
            transferGroup.Items.Add(dxbATMSDropDown);

            // Optimize
            optimizeGroup.Items.Add(miOptIntSplits);
            optimizeGroup.Items.Add(miOptIntOffset);
            optimizeGroup.Items.Add(miOptIntCycleLength);
            optimizeGroup.Items.Add(miOptPartitionNet);
            optimizeGroup.Items.Add(miOptNetCycleLength);
            optimizeGroup.Items.Add(miOptNetOffsets);

            // Reports
            reportsGroup.Items.Add(dxbIntersection);
            reportsGroup.Items.Add(dxbReportTIA);
            reportsGroup.Items.Add(dxbReportHCM2000);
            reportsGroup.Items.Add(dxbReportHCM7th);
            reportsGroup.Items.Add(dxbReportHCM6th);
            reportsGroup.Items.Add(dxbReportHCM2010);
            reportsGroup.Items.Add(dxbTIA);
            reportsGroup.Items.Add(miPrintReport);

            // Help
            helpGroup.Items.Add(dxbHelpUserGuide);
            helpGroup.Items.Add(dxbHelp);
            helpGroup.Items.Add(miAbout);
            helpGroup.Items.Add(miLicenseKey);
            helpGroup.Items.Add(miSupport);
            helpGroup.Items.Add(miCheckUpdates);

            // Status bar
            BottomPanel = new System.Windows.Controls.DockPanel();
            Status = new System.Windows.Controls.Canvas();
            StatusLabel = new System.Windows.Controls.Label();
            cboSpeed = new System.Windows.Controls.ComboBox();
            YCoord = new System.Windows.Controls.Label();
            XCoord = new System.Windows.Controls.Label();
            Status.Children.Add(StatusLabel);
            Status.Children.Add(cboSpeed);
            Status.Children.Add(YCoord);
            Status.Children.Add(XCoord);
            SynchoSuiteVersion = new System.Windows.Controls.Label();
            Status.Children.Add(SynchoSuiteVersion);
            BottomPanel.Children.Add(Status);
            pnlWarning = new System.Windows.Controls.Border();
            labelWarning = new System.Windows.Controls.Label();
            pnlWarning.Child = labelWarning;
            BottomPanel.Children.Add(pnlWarning);
            System.Windows.Controls.DockPanel.SetDock(BottomPanel, System.Windows.Controls.Dock.Bottom);
            mainDock.Children.Add(BottomPanel);

            // Side panel
            SidePanel = new System.Windows.Controls.Canvas();
            pgcQuickAccess = new DXTabControl();
            tbsBing = new DXTabItem();
            tbsScenarioManager = new DXTabItem();
            pgcQuickAccess.Items.Add(tbsBing);
            pgcQuickAccess.Items.Add(tbsScenarioManager);
            SidePanel.Children.Add(pgcQuickAccess);
            System.Windows.Controls.DockPanel.SetDock(SidePanel, System.Windows.Controls.Dock.Left);
            mainDock.Children.Add(SidePanel);

            // Child form area
            ChildFormPanel = new System.Windows.Controls.Canvas();
            ChildCenterDock = new LayoutGroup();
            ChildFormPanel.Children.Add(new DockLayoutManager { LayoutRoot = ChildCenterDock });
            ChildLeftDockContainer = new System.Windows.Controls.Grid();
            ChildLeftDock = new LayoutGroup();
            ChildLeftDockContainer.Children.Add(new DockLayoutManager { LayoutRoot = ChildLeftDock });
            ChildFormPanel.Children.Add(ChildLeftDockContainer);
            ChildRightDockContainer = new System.Windows.Controls.Grid();
            ChildRightDock = new LayoutGroup();
            ChildRightDockContainer.Children.Add(new DockLayoutManager { LayoutRoot = ChildRightDock });
            ChildFormPanel.Children.Add(ChildRightDockContainer);
            mainDock.Children.Add(ChildFormPanel);

            // Helper images and node/intersection overlay
            mTimeTrackerEnabledImage = new System.Windows.Controls.Image();
            SplitPicRefImage = new System.Windows.Controls.Image();
            RootPanel.Children.Add(mTimeTrackerEnabledImage);
            RootPanel.Children.Add(SplitPicRefImage);

            pnlNodeIntersectionBorder = new System.Windows.Controls.Border();
            pnlNodeIntersection = new System.Windows.Controls.StackPanel();
            pnlNode = new System.Windows.Controls.TextBlock();
            pnlIntersection = new System.Windows.Controls.TextBlock();
            pnlNodeIntersection.Children.Add(pnlNode);
            pnlNodeIntersection.Children.Add(pnlIntersection);
            pnlNodeIntersectionBorder.Child = pnlNodeIntersection;
            RootPanel.Children.Add(pnlNodeIntersectionBorder);

            // The data access window's tab that each UTDF item opens (UTDFItemClickHelper reads it from the Tag).
            miData.Tag = 0;
            miUTDFWriteVolumes.Tag = 1;
            miUTDFTiming.Tag = 2;
            miUTDFPhasing.Tag = 3;
            miUTDFLane.Tag = 4;
            miUTDFLayout.Tag = 5;
            // Options > units: the meter and feet radio buttons of FeetMetricRadioGroup, which the window finds as they
            // initialize and whose check converts the network's units (MetricFeetChanged; SetFeetMetricRadio shows the unit).
            var meterRadio = new System.Windows.Controls.RadioButton { Content = "Meters", GroupName = "FeetMetric" };
            var feetRadio = new System.Windows.Controls.RadioButton { Content = "Feet", GroupName = "FeetMetric" };
            meterRadio.Initialized += MeterRadioInitialized;
            feetRadio.Initialized += FeetRadioInitialized;
            meterRadio.BeginInit();
            meterRadio.EndInit();
            feetRadio.BeginInit();
            feetRadio.EndInit();
            meterRadio.Checked += MetricFeetChanged;
            feetRadio.Checked += MetricFeetChanged;
            FeetMetricRadioGroup.Content = new System.Windows.Controls.StackPanel { Children = { meterRadio, feetRadio } };
            // The ATMS drop-down clears its notification icon (dxbATMSClick).
            dxbATMSDropDown.ItemClick += dxbATMSClick;
            NameElements();
            EndInit();
        }
    }
}
