using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Markup;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors.Settings;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.SimTraffic.Interfaces;
using SynchroStudioCore.Common.Interfaces;

namespace SynchroStudio.SimTraffic.Views;

public partial class TST7FrameWnd : ThemedWindow, ISimMainSubView, ISimMainView, IMainView, IComponentConnector
{
	private sealed partial class FileOpenContext
	{
		public bool bQuickReplace;

		public TST7FrameWnd owner;

		public string fileName;
	}

	[DebuggerNonUserCode]
	[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
	[EditorBrowsable(EditorBrowsableState.Never)]
	void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
	{
		switch (connectionId)
		{
		case 1:
			((TST7FrameWnd)target).Closing += FormClose;
			((TST7FrameWnd)target).PreviewKeyDown += FormKeyDown;
			((TST7FrameWnd)target).KeyDown += FormKeyPress;
			((TST7FrameWnd)target).Loaded += FormCreate;
			((TST7FrameWnd)target).MouseWheel += FormMouseWheel;
			break;
		case 2:
			rootPanel = (Canvas)target;
			rootPanel.SizeChanged += FormSizeChanged;
			break;
		case 3:
			PicSource = (Image)target;
			break;
		case 4:
			mMapBackgroundImage = (Image)target;
			break;
		case 5:
			TransImage = (Image)target;
			break;
		case 6:
			mUnusedImage = (Image)target;
			break;
		case 7:
			Edit1 = (TextBox)target;
			break;
		case 8:
			dxBarMgr = (BarManager)target;
			break;
		case 9:
			dxRibbonMain = (DevExpress.Xpf.Ribbon.RibbonControl)target;
			break;
		case 10:
			SimTrafficRibbonBackstageView = (DevExpress.Xpf.Ribbon.BackstageViewControl)target;
			break;
		case 11:
			LayoutRoot = (Grid)target;
			break;
		case 12:
			AgbOpenHeaderCaption = (Canvas)target;
			break;
		case 13:
			lblOpenHeaderCaption = (Label)target;
			break;
		case 14:
			AgbOpenClient = (DockPanel)target;
			break;
		case 15:
			LayoutRoot1 = (DockPanel)target;
			break;
		case 16:
			AgbLocationPane = (Grid)target;
			break;
		case 17:
			bvgcLocations = (Gallery)target;
			bvgcLocations.ItemClick += bvgcLocationsItemClick;
			break;
		case 18:
			bvgcLocationsRecentDocumentsItem = (GalleryItem)target;
			break;
		case 19:
			bvgcLocationsComputerItem = (GalleryItem)target;
			break;
		case 20:
			bvgcLocationsBrowse = (GalleryItem)target;
			break;
		case 21:
			gbSampleFilesPane = (DockPanel)target;
			break;
		case 22:
			lbSampleFiles = (Label)target;
			break;
		case 23:
			bvgcSampleFiles = (Gallery)target;
			bvgcSampleFiles.ItemClick += bvgcRecentDocumentsItemClick;
			break;
		case 24:
			gbRecentPathsPane = (DockPanel)target;
			break;
		case 25:
			lbComputer = (Label)target;
			break;
		case 26:
			gbRecentPathsPaneCurrentFolder = (DockPanel)target;
			break;
		case 27:
			lbCurrentFolder = (Label)target;
			break;
		case 28:
			bvgcCurrentFolder = (Gallery)target;
			break;
		case 29:
			lbRecentFolders = (Label)target;
			break;
		case 30:
			bvgcRecentPaths = (Gallery)target;
			bvgcRecentPaths.ItemClick += bvgcRecentPathsItemClick;
			break;
		case 31:
			bvgcRecentPathsGroup = (GalleryItemGroup)target;
			break;
		case 32:
			gbRecentPathsPaneBottom = (Canvas)target;
			break;
		case 33:
			btnBrowsePath = (SimpleButton)target;
			btnBrowsePath.Click += btnBrowsePathClick;
			break;
		case 34:
			gbRecentDocumentsPane = (DockPanel)target;
			break;
		case 35:
			lbRecentDocument = (Label)target;
			break;
		case 36:
			bvgcRecentDocuments = (Gallery)target;
			bvgcRecentDocuments.ItemClick += bvgcRecentDocumentsItemClick;
			break;
		case 37:
			dxbCreateReport = (DevExpress.Xpf.Ribbon.BackstageButtonItem)target;
			dxbCreateReport.Click += CreateReport1Click;
			break;
		case 38:
			miPrintWindow = (DevExpress.Xpf.Ribbon.BackstageButtonItem)target;
			miPrintWindow.Click += PrintWindow1Click;
			break;
		case 39:
			miExit = (DevExpress.Xpf.Ribbon.BackstageButtonItem)target;
			miExit.Click += Exit1Click;
			break;
		case 40:
			dxRibbonHome = (DevExpress.Xpf.Ribbon.RibbonPage)target;
			break;
		case 41:
			dxRibbonHomeZoom = (DevExpress.Xpf.Ribbon.RibbonPageGroup)target;
			break;
		case 42:
			dxRibbonHomeRecord = (DevExpress.Xpf.Ribbon.RibbonPageGroup)target;
			break;
		case 43:
			dxRibbonHomePlayback = (DevExpress.Xpf.Ribbon.RibbonPageGroup)target;
			break;
		case 44:
			dxRibbonTransfer = (DevExpress.Xpf.Ribbon.RibbonPage)target;
			break;
		case 45:
			dxBarMgrBar1 = (DevExpress.Xpf.Ribbon.RibbonPageGroup)target;
			break;
		case 46:
			dxRibbon1Tab2 = (DevExpress.Xpf.Ribbon.RibbonPage)target;
			break;
		case 47:
			dxBarMgrBar2 = (DevExpress.Xpf.Ribbon.RibbonPageGroup)target;
			break;
		case 48:
			dxRibbon1Tab3 = (DevExpress.Xpf.Ribbon.RibbonPage)target;
			break;
		case 49:
			dxBarMgrBar3 = (DevExpress.Xpf.Ribbon.RibbonPageGroup)target;
			break;
		case 50:
			dxRibbon1Tab4 = (DevExpress.Xpf.Ribbon.RibbonPage)target;
			break;
		case 51:
			dxBarMgrBar4 = (DevExpress.Xpf.Ribbon.RibbonPageGroup)target;
			break;
		case 52:
			dxRibbon1Tab5 = (DevExpress.Xpf.Ribbon.RibbonPage)target;
			break;
		case 53:
			dxBarMgrBar5 = (DevExpress.Xpf.Ribbon.RibbonPageGroup)target;
			break;
		case 54:
			dxPlaybackContainer = (BarStaticItem)target;
			break;
		case 55:
			btnOpen = (BarButtonItem)target;
			btnOpen.ItemClick += OpenBtnClick;
			break;
		case 56:
			dxbHand = (BarCheckItem)target;
			dxbHand.ItemClick += HandToolClick;
			break;
		case 57:
			dxbZoomIn = (BarButtonItem)target;
			dxbZoomIn.ItemClick += ZoomInClick;
			break;
		case 58:
			dxbIntSel = (BarButtonItem)target;
			dxbIntSel.ItemClick += IntSelBtnClick;
			break;
		case 59:
			dxbZoomOut = (BarButtonItem)target;
			dxbZoomOut.ItemClick += ZoomOutClick;
			break;
		case 60:
			dxbZoomScale = (BarButtonItem)target;
			dxbZoomScale.ItemClick += ZoomScaleClick;
			break;
		case 61:
			dxbZoomWin = (BarCheckItem)target;
			dxbZoomWin.ItemClick += ZoomWinClick;
			break;
		case 62:
			dxbZoomAll = (BarButtonItem)target;
			dxbZoomAll.ItemClick += ZoomAllClick;
			break;
		case 63:
			dxbRecordHistory = (BarButtonItem)target;
			dxbRecordHistory.ItemClick += RecordBtnClick;
			break;
		case 64:
			dxbRecordMulti = (BarButtonItem)target;
			dxbRecordMulti.ItemClick += RecordMultiClick;
			break;
		case 65:
			dxbErase = (BarButtonItem)target;
			dxbErase.ItemClick += EraseBtnClick;
			break;
		case 66:
			dxbSyncPlay = (BarButtonItem)target;
			dxbSyncPlay.ItemClick += SyncPlayClick;
			break;
		case 67:
			dxbCreate3DFile = (BarEditItem)target;
			dxbCreate3DFile.EditValueChanged += mRecord3DSpeedButtonClick;
			break;
		case 68:
			dxBarStatic1 = (BarStaticItem)target;
			break;
		case 69:
			dxBarStatic2 = (BarStaticItem)target;
			break;
		case 70:
			miVideoRecParams = (BarButtonItem)target;
			miVideoRecParams.ItemClick += miVideoRecParamscClick;
			break;
		case 71:
			dxbStopVideo = (BarCheckItem)target;
			dxbStopVideo.ItemClick += dxbStopVideoClick;
			break;
		case 72:
			miCIOptions = (BarButtonItem)target;
			miCIOptions.ItemClick += CIOptions1Click;
			break;
		case 73:
			miContinuousPlay = (BarEditItem)target;
			miContinuousPlay.EditValueChanged += ContinuousPlay1Click;
			break;
		case 74:
			miCheckForErrors = (BarButtonItem)target;
			miCheckForErrors.ItemClick += CheckForErrors1Click;
			break;
		case 75:
			miShowGraphics = (BarButtonItem)target;
			miShowGraphics.ItemClick += ShowStaticGraphics1Click;
			break;
		case 76:
			miMapSettings = (BarButtonItem)target;
			miMapSettings.ItemClick += MapSettings1Click;
			break;
		case 77:
			miIntervalsandVolumes = (BarButtonItem)target;
			miIntervalsandVolumes.ItemClick += ParamWnd;
			break;
		case 78:
			miDriverParams = (BarButtonItem)target;
			miDriverParams.ItemClick += ParamWnd;
			break;
		case 79:
			miVehParams = (BarButtonItem)target;
			miVehParams.ItemClick += ParamWnd;
			break;
		case 80:
			miCreateReport = (BarButtonItem)target;
			miCreateReport.ItemClick += CreateReport1Click;
			break;
		case 81:
			miUserGuide = (BarButtonItem)target;
			miUserGuide.ItemClick += Contents1Click;
			break;
		case 82:
			miAbout = (BarButtonItem)target;
			miAbout.ItemClick += About1Click;
			break;
		case 83:
			miLicenseKey = (BarButtonItem)target;
			miLicenseKey.ItemClick += LicenseKey1Click;
			break;
		case 84:
			miSupport = (BarButtonItem)target;
			miSupport.ItemClick += Support1Click;
			break;
		case 85:
			dxbUTDF = (BarButtonItem)target;
			dxbUTDF.ItemClick += ParamWnd;
			break;
		case 86:
			dxbContinuous = (BarStaticItem)target;
			break;
		case 87:
			dxbRecordVideo = (BarCheckItem)target;
			dxbRecordVideo.ItemClick += dxbRecordVideoClick;
			break;
		case 88:
			dxbHelp = (BarButtonItem)target;
			dxbHelp.ItemClick += dxbHelpClick;
			break;
		case 89:
			dxbCheckUpdates = (BarButtonItem)target;
			dxbCheckUpdates.ItemClick += CheckforUpdates1Click;
			break;
		case 90:
			dxbExit = (BarButtonItem)target;
			dxbExit.ItemClick += dxbExitClick;
			break;
		case 91:
			dxbPrintWindow = (BarButtonItem)target;
			dxbPrintWindow.ItemClick += PrintWindow1Click;
			break;
		case 92:
			dxb3DViewer = (BarButtonItem)target;
			dxb3DViewer.ItemClick += SimViewClick;
			break;
		case 93:
			dxlbCreateReports = (BarButtonItem)target;
			dxlbCreateReports.ItemClick += CreateReport1Click;
			break;
		case 94:
			dxbComboUp = (BarEditItem)target;
			dxbComboUp.EditValueChanged += RunComboChange;
			break;
		case 95:
			dxbComboUpSettings = (ComboBoxEditSettings)target;
			break;
		case 96:
			miSSAMExport = (BarCheckItem)target;
			miSSAMExport.ItemClick += mCreateVehTrajectoryFileMenuClick;
			break;
		case 97:
			simscenarioComboBox = (BarEditItem)target;
			simscenarioComboBox.EditValueChanged += ScenarioComboBox_OnEditValueChanged;
			break;
		case 98:
			SimScenarioCombo = (ComboBoxEditSettings)target;
			break;
		case 99:
			pnlTime = (Grid)target;
			break;
		case 100:
			lblRecordingStatus = (Label)target;
			break;
		case 101:
			SynchoSuiteVersion = (Label)target;
			break;
		case 102:
			MapPanel1 = (TLiveBackgroundMapPanel)target;
			break;
		case 103:
			ListBox1 = (ListBox)target;
			ListBox1.KeyDown += ListBox1KeyDown;
			break;
		default:
			_contentLoaded = true;
			break;
		}
	}

	void SynchroStudioCore.Common.Interfaces.IMainView.Close()
	{
		base.Close();
	}
}
