using System;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Ribbon;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro.Models;
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Interfaces;
using Cursor = System.Windows.Input.Cursor;


namespace SynchroStudio.Synchro.Views;

/// <summary>
///     Interaction logic for SynchroMainFrm.xaml
/// </summary>
public partial class SynMainFrm : ThemedWindow, ISynMainView, IMainView
{
    private bool _isATMSUIUpdating;

    // Transparent button support
    private BitmapImage _smallTransparentIcon;
    private BitmapImage _largeTransparentIcon;

    private RadioButton _feetRadioButton;
    private RadioButton _meterRadioButton;

    private HCMType _selectedHCMType;
    public bool PreventUIUpdate { get; set; }
    public bool IsTimeTrackerGlobalDisabled
    {
        get
        {
            return SynTimeTrackerFrmModel.frmTimeTracker.IsGlobalDisabled;
        }
        set
        {
            SynTimeTrackerFrmModel.frmTimeTracker.IsGlobalDisabled = value;
        }
    }

    private bool _isMapAnchored ;
    public bool IsMapAnchored
    {
        get => _isMapAnchored;
        set
        {
            _isMapAnchored = value;
            dxbAnchorMap.IsChecked = _isMapAnchored;
            if ( _isMapAnchored )
                dxbAnchorMap.ToolTip = "Click for placement mode";
            else
                dxbAnchorMap.ToolTip = "Click to anchor";
        }
    }

    public string[] Scenarios { get ; set; }
    private bool _isFormInitialized;

    private Cursor _savedCursor;

    public bool isScenarioActivated = false;

    public DispatcherTimer Timer1 = new();
    public DispatcherTimer tmrTimeTracker = new();
    public DispatcherTimer tmWarn = new();
    public Action actionLoadHCM6th;
    public Action actionLoadHCM7th;
    public Action actionFlushNetwork;
    public DispatcherTimer tmrConcurrentUserCheck = new();
    public Action actionATMSImport;
    public Action actionATMSExport;
    public Action actionATMSManage;
    public Action actionLoadSimTraffic;
    internal TStringList FBarVisibleList;
    internal int FCurColApproachId;
    internal TFormView FCurrentFormView;
    internal eChildWindow FCurrentFormType;
    internal eChildWindow FPreviousFormType;
    internal int FCurrentRow;
    internal int FCurrentColLG;
    internal int FFrameApproachId;
    internal int FFrameNodeId;
    internal bool FIsSimTrafficLaunch;
    internal eChildWindow FUserFormType;
    internal DateTime dtDateTimeOpened;

    internal BarCheckItem FSplitButtonHCM;
    internal BarCheckItem FSplitButtonHCMIntersectionResults;
    internal BarCheckItem FSplitButtonHCMMovementResults;
    internal BarCheckItem FSplitButtonLink;
    internal BarCheckItem FSplitButtonNode;
    internal BarCheckItem FSplitButtonLaneMovement;
    internal TFileListController FRecentDocumentsController;
    internal TFileListController FSampleFilesController;
    internal eBackgroundMapType FBackgroundLiveMapOffType; //user choice to turn off background map temporarily


    internal bool FIsSupportValid;

    internal bool FAutoSave;

    public SynProject FLoadedProject;
    public bool FContinuousPlay;
    public int FCurVideoFrameTick;
    public short FFileType; //0=Project,1=Intersection,10=Monitored,11=Reportable;

    public bool FChildFormIsFullScreen;
    public bool FRecord3dMenuIsOn;

    public TATMSNotificationThread FATMSNotificationThread;
    public bool fInATMSNotificationThread;

    public TStringList FViewPorts;

    internal Canvas RootPanel;
    internal Image LanePicSource;
    internal Image PicSource;
    internal BarManager dxBarMgr;
    internal RibbonControl dxRibbonMain;
    internal BackstageViewControl SynchroRibbonMainBackstageView;
    internal Grid LayoutRoot;
    internal Canvas AgbOpenHeaderCaption;
    internal Label lblOpenHeaderCaption;
    internal DockPanel AgbOpenClient;
    internal DockPanel LayoutRoot1;
    internal Grid AgbLocationPane;
    internal Gallery bvgcLocations;
    internal GalleryItem bvgcLocationsRecentDocumentsItem;
    internal GalleryItem bvgcLocationsComputerItem;
    internal GalleryItem bvgcLocationsBrowse;
    internal GalleryItem bvgcLocationsSampleFiles;
    internal DockPanel gbSampleFilesPane;
    internal Label lbSampleFiles;
    internal Gallery bvgcSampleFiles;
    internal DockPanel gbRecentPathsPane;
    internal Label lbComputer;
    internal DockPanel gbRecentPathsPaneCurrentFolder;
    internal Label lbCurrentFolder;
    internal Gallery bvgcCurrentFolder;
    internal Label lbRecentFolders;
    internal Gallery bvgcRecentPaths;
    internal GalleryItemGroup bvgcRecentPathsGroup;
    internal Canvas gbRecentPathsPaneBottom;
    internal SimpleButton btnBrowsePath;
    internal DockPanel gbRecentDocumentsPane;
    internal Label lbRecentDocument;
    internal Gallery bvgcRecentDocuments;
    internal BackstageButtonItem dxbSaveFile;
    internal BackstageButtonItem dxbSaveFileAs;
    internal BackstageButtonItem dxlbSaveScenario;
    internal BackstageButtonItem dxbSavePart;
    internal BackstageButtonItem dxbMergeFile;
    internal BackstageButtonItem dxbCreateReport;
    internal BackstageButtonItem dxbPrintWindow;
    internal BackstageButtonItem miExit;
    internal RibbonPage dxRibbonMainHome;
    internal RibbonPageGroup dxrLanesAndVolumes;
    internal RibbonPageGroup dxrSignalTiming;
    internal RibbonPageGroup dxrDetection;
    internal RibbonPageGroup dxrHCM;
    internal RibbonPageGroup dxrSimulation;
    internal RibbonPageGroup dxrDisplayResults;
    internal RibbonPage dxRibbonMainOptions;
    internal RibbonPage dxRibbonMainTransfer;
    internal RibbonPage dxRibbonMainOptimize;
    internal RibbonPage dxRibbonMainReports;
    internal RibbonPage dxRibbonMainHelp;
    internal BarButtonGroup MappingButtonGroup1;
    internal BarButtonGroup MappingButtonGroup2;
    internal BarButtonGroup ZoomButtonGroup1;
    internal BarButtonGroup ZoomButtonGroup2;
    internal BarButtonItem dxbLane;
    internal BarButtonItem miMergeTemplate;
    internal BarSubItem dxbTemplates;
    internal BarButtonItem dxbTemplate1;
    internal BarButtonItem dxbTemplate2;
    internal BarButtonItem dxbTemplate3;
    internal BarButtonItem dxbTemplate4;
    internal BarButtonItem dxbTemplate5;
    internal BarButtonItem dxbVol;
    internal BarButtonItem dxbTime;
    internal BarSubItem dxbPhiTemplate;
    internal BarButtonItem miRingBarrierDesigner;
    internal BarButtonItem miClusterEditor;
    internal BarButtonItem dxbPhase;
    internal BarButtonItem dxbDetector;
    internal BarButtonItem miDetectorTemplates;
    internal BarButtonItem dxbTSD;
    internal BarButtonItem miIntEW;
    internal BarButtonItem miEditPhaseTemplate;
    internal BarButtonItem miIntNS;
    internal BarSplitCheckItem dxbHCMList;
    internal PopupMenu dxbHCMPopup;
    internal BarCheckItem dxbHCM7thEdition;
    internal BarSplitCheckItem dxbHCMIntersectionResults;
    internal PopupMenu dxbHCMIntersectionResultsPopup;
    internal BarButtonItem dxbHCMDelay;
    internal BarCheckItem dxbHCMIntDelay;
    internal BarCheckItem dxbHCMIntNone;
    internal BarCheckItem dxbHCM6thEdition;
    internal BarCheckItem dxbResumeTimeTracker;
    internal BarCheckItem dxbHCMDelayApp;
    internal BarCheckItem dxbHCMLosApp;
    internal BarCheckItem dxbHCMMvmtNone;
    internal BarCheckItem dxbHCMVC;
    internal BarButtonItem dxbHCMResetWarnings;
    internal BarCheckItem dxbHCMLOSNode;
    internal BarSplitCheckItem dxbHCMMovementResults;
    internal PopupMenu dxbHCMMovementResultsPopup;
    internal BarCheckItem dxbHCM2010;
    internal BarButtonItem dxbSimulate;
    internal BarSplitCheckItem dxbLaneMovement;
    internal PopupMenu dxbLaneMovementPopup;
    internal BarButtonItem dxbSimTraffic;
    internal BarSplitCheckItem dxbLink;
    internal PopupMenu dxbLinkPopup;
    internal BarSplitCheckItem dxbNode;
    internal PopupMenu dxbNodePopup;
    internal BarCheckItem dxbPauseTimeTracker;
    internal BarStaticItem dxbTimeTrackerLabel;
    internal BarButtonItem miOpen;
    internal BarCheckItem dxbLinkSpeed;
    internal BarCheckItem dxbCF;
    internal BarCheckItem dxbNCF;
    internal BarCheckItem dxbLinkLength;
    internal BarCheckItem dxbLinkDistance;
    internal BarCheckItem dxbLocks;
    internal BarCheckItem dxbShowICU;
    internal BarCheckItem dxbNodeNumbers;
    internal BarCheckItem dxbZones;
    internal BarCheckItem dxbNCyclesGI;
    internal BarCheckItem dxbCyclesGI;
    internal BarCheckItem dxbVolBalance;
    internal BarCheckItem dxbVolBalanceByType;
    internal BarCheckItem dxbDelaysGI;
    internal BarCheckItem dxbLOSInfo;
    internal BarCheckItem dxbMovementArrows;
    internal BarCheckItem dxbPhaseBtn;
    internal BarCheckItem dxbDSTMovementBtn;
    internal BarCheckItem dxbVolDiagBtn;
    internal BarCheckItem dxbDevVolBtn;
    internal BarCheckItem dxbAdjFlow;
    internal BarCheckItem dxbSOG;
    internal BarCheckItem dxbSOY;
    internal BarCheckItem dxbTextLOS;
    internal BarCheckItem dxbDelayLG;
    internal BarCheckItem dxbShowSplits;
    internal BarCheckItem dxbShowVC;
    internal BarCheckItem dxbHand;
    internal BarButtonItem dxbZoomScale;
    internal BarButtonItem dxbZoomIn;
    internal BarCheckItem dxButtonZoomWin;
    internal BarButtonItem dxbZoomWin;
    internal BarButtonItem dxbZoomOut;
    internal BarButtonItem dxbIntSel;
    internal BarButtonItem miNetworkSettings;
    internal BarButtonItem miMapSettings;
    internal BarButtonItem miScenarioMgr;
    internal BarButtonItem miResetAllToolbars;
    internal BarEditItem miDisableTimeTracker;
    internal BarEditItem FeetMetricRadioGroup;
    internal BarEditItem miAutoSave;
    internal BarButtonItem miCodingErrorChk;
    internal BarButtonItem dxbActivityLog;
    internal BarButtonItem dxbWarrants;
    internal BarButtonItem miSavePart;
    internal BarButtonItem miOpenCombined;
    internal BarButtonItem miMergeFile;
    internal BarButtonItem dxbAppendFiles;
    internal BarSubItem dxbVolume;
    internal BarButtonItem miData;
    internal BarButtonItem miUTDFWriteVolumes;
    internal BarButtonItem miUTDFTiming;
    internal BarButtonItem miUTDFPhasing;
    internal BarButtonItem miUTDFLane;
    internal BarButtonItem miUTDFLayout;
    internal BarButtonItem miOptIntSplits;
    internal BarButtonItem miOptIntOffset;
    internal BarButtonItem miOptIntCycleLength;
    internal BarButtonItem miOptPartitionNet;
    internal BarButtonItem miOptNetCycleLength;
    internal BarButtonItem miOptNetOffsets;
    internal BarButtonItem dxbIntersection;
    internal BarButtonItem dxbReportTIA;
    internal BarButtonItem dxbReportHCM2000;
    internal BarButtonItem dxbReportHCM7th;
    internal BarButtonItem dxbReportHCM6th;
    internal BarButtonItem dxbReportHCM2010;
    internal BarButtonItem dxbTIA;
    internal BarButtonItem dxbHelpUserGuide;
    internal BarButtonItem miAbout;
    internal BarButtonItem miLicenseKey;
    internal BarButtonItem miSupport;
    internal BarButtonItem dxbHelp;
    internal BarButtonItem miCheckUpdates;
    internal BarButtonItem miSaveCombined;
    internal BarButtonItem dxbRedo;
    internal BarButtonItem dxbUndo;
    internal BarButtonItem dxlbCreateReport;
    internal BarButtonItem dxlbSaveFileAs;
    internal BarButtonItem dxlbSaveFile;
    internal BarCheckItem dxbRecordTimeTracker;
    internal BarCheckItem dxbNoInfo;
    internal BarCheckItem dxbScoreBtn;
    internal BarCheckItem dxbNoText;
    internal BarButtonItem dxbTemplate6;
    internal BarButtonItem dxbVirtualController;
    internal BarButtonItem dxbSign;
    internal BarButtonItem miTimeSpaceDiag;
    internal BarButtonItem miPrintSetup;
    internal BarButtonItem miPrintReport;
    internal BarButtonItem dxbDeleteNodeOrLink;
    internal BarCheckItem dxbLinkNone;
    internal BarCheckItem dxbNodeNone;
    internal BarCheckItem dxbLaneMovementNone;
    internal BarSubItem dxbATMSDropDown;
    internal BarButtonItem dxBarButtonATMSImport;
    internal BarButtonItem dxBarButtonATMSExport;
    internal BarButtonItem dxBarButtonATMSManage;
    internal BarButtonItem dxbMapView;
    internal BarButtonItem dxbSelectBackground;
    internal BarCheckItem dxbAddLink;
    internal BarCheckItem dxbMoveNode;
    internal BarCheckItem dxbAnchorMap;
    internal BarCheckItem dxbTransformMap;
    internal BarButtonItem dxbLinkName;
    internal BarButtonItem miViewport3;
    internal BarButtonItem miViewport1;
    internal BarButtonItem miViewport2;
    internal BarButtonItem miViewport4;
    internal BarButtonItem miViewportAll;
    internal BarCheckItem dxbViewPort;
    internal BarSplitCheckItem dxbViewPortSplit;
    internal PopupMenu dxbRibbonViewPortPopup;
    internal BarEditItem scenarioComboBox;
    internal ComboBoxEditSettings ScenarioCombo;
    internal DockPanel BottomPanel;
    internal Canvas Status;
    internal Label StatusLabel;
    internal ComboBox cboSpeed;
    internal Label SynchoSuiteVersion;
    internal Label YCoord;
    internal Label XCoord;
    internal Border pnlWarning;
    internal Label labelWarning;
    internal Canvas SidePanel;
    internal DXTabControl pgcQuickAccess;
    internal DXTabItem tbsBing;
    internal DXTabItem tbsScenarioManager;
    internal Canvas ChildFormPanel;
    internal LayoutGroup ChildCenterDock;
    internal Grid ChildLeftDockContainer;
    internal LayoutGroup ChildLeftDock;
    internal Grid ChildRightDockContainer;
    internal LayoutGroup ChildRightDock;
    internal Image mTimeTrackerEnabledImage;
    internal Image SplitPicRefImage;
    internal Border pnlNodeIntersectionBorder;
    internal StackPanel pnlNodeIntersection;
    internal TextBlock pnlNode;
    internal TextBlock pnlIntersection;
}
