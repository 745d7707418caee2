/*
 * Holds the state of the main application window: public and internal fields, timers, action hooks
 * and a few properties that keep ribbon controls in step with stored values. Some properties hold
 * no state of their own: the time tracker flag reads and writes a static form instance, and the
 * map anchor setter updates the dxbAnchorMap toggle and its tooltip each time it is assigned. The
 * timers are created together with the window, but none of their intervals or handlers are set up
 * here.
 */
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
using SynATMSNotificationThread;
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
    /// <summary>
    /// Has no backing field, so every get or set goes straight to
    /// SynTimeTrackerFrmModel.frmTimeTracker, and that instance has to be assigned before this
    /// property is used.
    /// </summary>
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
        // Assign through this setter rather than the field so the check state and tooltip stay in
        // step. For example, true checks dxbAnchorMap and shows the placement-mode hint, while
        // false unchecks it and shows the anchor hint.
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

    /// <summary>
    /// Each timer is built once per window instance when fields are initialised.
    /// </summary>
    public DispatcherTimer Timer1 = new();
    public DispatcherTimer tmrTimeTracker = new();
    public DispatcherTimer tmWarn = new();
    /// <summary>
    /// These delegates stay null until something assigns them.
    /// </summary>
    public Action actionLoadHCM6th;
    public Action actionLoadHCM7th;
    public Action actionFlushNetwork;
    public DispatcherTimer tmrConcurrentUserCheck = new();
    public Action actionATMSImport;
    public Action actionATMSExport;
    public Action actionATMSManage;
    public Action actionLoadSimTraffic;
    /// <summary>
    /// Until they are set elsewhere, these fields hold their language defaults: 0, false or null.
    /// </summary>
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

    /// <summary>
    /// The ribbon check items stay null until they are assigned.
    /// </summary>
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

    /// <summary>
    /// The thread reference and its flag are separate fields, and nothing in this class links them.
    /// </summary>
    public TATMSNotificationThread FATMSNotificationThread;
    public bool fInATMSNotificationThread;

    public TStringList FViewPorts;

}
