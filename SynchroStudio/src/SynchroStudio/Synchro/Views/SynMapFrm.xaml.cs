/*
 * Backs the network map window. It hosts the MapPanel1 map control and turns toolbar clicks and
 * keyboard shortcuts into line-state modes for that panel: ready, add link, move node, translate
 * and copy. Most letter keys are routed to buttons on the main form, and digit keys jump from the
 * selected node to an adjacent one. Nodes and links can be deleted, each after a confirmation. The
 * form shares global state with the rest of the program. It stores itself in
 * SynMapFrmModel.gMapWnd, and FormCreate puts a network manager into NetManagerHelper.gNetManager.
 * MapUnloaded disposes that manager and clears both references, so nothing outside still points at
 * a closed map.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Map;
using DevExpress.Xpf.Ribbon;
using log4net;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Constants;

using viewBase;
namespace SynchroStudio.Synchro.Views;

/// <inheritdoc cref="SynParentChildForm"/>
/// <summary>
/// Interaction logic for SynMapFrm.xaml
/// </summary>
public partial class SynMapFrm : SynParentChildForm, IViewFieldCallback
{
    #region VARIABLES

    /// <summary>
    /// The logger is looked up by the App type rather than by this class, so its entries carry the
    /// App logger name.
    /// </summary>
    private readonly ILog log = LogManager.GetLogger(typeof(App));
    private Window _parent;
    /// <summary>
    /// Created fresh in FormCreate each time the form is set up.
    /// </summary>
    private NetworkVolDiagram _volDiagram;
    /// <summary>
    /// Serves as the DataContext of NodePopup, and its Delete command is also run by the Delete key
    /// in FormKeyDown.
    /// </summary>
    private MapContextMenuViewModel _nodeContextMenuViewModel;
    private MapContextMenuViewModel _linkContextMenuViewModel;

    #endregion

    #region CORE MODEL
    
    /// <summary>
    /// Records what kind of map object is selected. IntPropsClick and mDeleteLinkButtonClick both
    /// branch on it, and FormCreate resets it to msNone.
    /// </summary>
    internal eMapSel mapSel;
    internal int    FSelectedNodeId;
    internal int    mSelectedApproachId;
    internal DirectionEnum    fSel;
    internal int    lnSel;
    internal int    rowSel;
    internal int mMoveNodeId;
    internal LineInfo liAdd;
    /// <summary>
    /// Holds the ids of a multi-node selection, which mDeleteNodeButtonClick deletes together.
    /// FormCreate replaces it with a new list, and MapUnloaded sets it to null.
    /// </summary>
    internal TIntegerValuesList imultiSels = new();
    /// <summary>
    /// These fields hold drag state for the street-name label: whether a drag is running, where the
    /// mouse started on the link, which link direction the label belongs to, and the new relative
    /// station. The constructor clears the drag flag.
    /// </summary>
    internal bool mInDragStreetNameMode;
    internal int mInitialMouseLinkStation;
    internal bool mStreetNameOnReverceLink;
    internal bool mStreetNameIsReverse;
    internal double mNewNameRelStation;
    internal bool mInDragVolDiagramMode;            // In drag volume diagram mode
    internal double mNewVolDiagramRelStation; // In drag  volume diagram mode, here is stored new relative station as we drag volume diagram
    /// <summary>
    /// Maps a field id string to the callbacks registered for it. The constructor registers the
    /// node id field through AddCallbackField, and MapUnloaded sets the dictionary to null.
    /// </summary>
    internal Dictionary<string, List<TFieldCallback>> FCallbackFieldSet = new();
    /// <summary>
    /// Both bitmaps are loaded from application pack resources in FormCreate and released in
    /// MapUnloaded. FormCreate also resets mIsUsingBing to false.
    /// </summary>
    internal  BitmapImage mBingLabelPicture;
    internal BitmapImage mBingLogoPicture;
    internal bool mIsUsingBing;
    /// <summary>  Indicates if a network has been painted  </summary>
    internal bool FIsNetworkPainted;             
    public bool bAddToViewport;
    #endregion
    
    #region ENTRY POINT

    /// <summary>
    /// The setup steps are wrapped in a try/catch, so a failure there is only logged and
    /// construction goes on. The proxy setup and the panning hookup after the block run in either
    /// case.
    /// </summary>
    public SynMapFrm()
    {
        try
        {
            InitializeComponent();
            _nodeContextMenuViewModel = new NodeContextMenuViewModel(this);
            _linkContextMenuViewModel = new LinkContextMenuViewModel(this);
            NodePopup.DataContext = _nodeContextMenuViewModel;
            LinkPopup.DataContext = _linkContextMenuViewModel;
            // Registers this window globally before any other code runs. MapUnloaded clears the
            // same reference.
            SynMapFrmModel.gMapWnd = this;
            mInDragStreetNameMode = false;
            mInDragVolDiagramMode = false;
            FIsNetworkPainted = false;

            AddCallbackField(SynConstants.fieldIDNodeID);
        }
        catch (Exception e)
        {
            log.Error($"InitializeComponent crash exception = {e}");
        }
        
        
        // The standard proxy setting takes precedence, and a custom proxy is applied only when the
        // standard one is off. SetProxy returns null on success; any other string is treated as an
        // error message that is logged and shown to the user.
        if (SynchroDesktopSession.ProjectModel.UserSettings.IsProxyEnabled())
        {
            string resultProxy = MapPanel1.SetProxy(SynchroDesktopSession.ProjectModel.UserSettings.GetProxyServer(), SynchroDesktopSession.ProjectModel.UserSettings.GetProxyPort());
            if (resultProxy != null)
            {
                log.Error(CommonConstants.MSG_TYPE_PROXY_SETTINGS + resultProxy);
                MessageBox.Show(resultProxy);
            }
        }
        else if (SynchroDesktopSession.ProjectModel.UserSettings.IsCustomProxyEnabled())
        {
            string resultCustomProxy = MapPanel1.SetProxy(SynchroDesktopSession.ProjectModel.UserSettings.GetCustomProxyServer(), SynchroDesktopSession.ProjectModel.UserSettings.GetCustomProxyPort());
            if (resultCustomProxy != null)
            {
                log.Error(CommonConstants.MSG_TYPE_CUSTOM_PROXY_SETTINGS + resultCustomProxy);
                // Unlike the standard-proxy branch, the message shown here carries the
                // custom-proxy prefix.
                MessageBox.Show(CommonConstants.MSG_TYPE_CUSTOM_PROXY_SETTINGS + resultCustomProxy);
            }
        }

        // Panning callbacks from the panel are routed to MapPanel1NetworkPanning. MapUnloaded
        // detaches this delegate again.
        MapPanel1.OnNetworkPanning = MapPanel1NetworkPanning;
        ConnectMapPanel();
    }

    /// <summary>
    /// Tears down what the constructor and FormCreate set up. It detaches the panning callback,
    /// disposes and clears the global network manager, and nulls the selection list, callback set,
    /// bitmaps and global window reference. After this runs, any handler on this form that touches
    /// imultiSels or FCallbackFieldSet would see null.
    /// </summary>
    private void MapUnloaded(object sender, EventArgs e)
    {
        if(_parent != null)  
            _parent.Closed -= MapUnloaded;
        MapPanel1.OnNetworkPanning = null;
        imultiSels = null;
        if (NetManagerHelper.gNetManager != null)
        {
            NetManagerHelper.gNetManager.Dispose();
            NetManagerHelper.gNetManager = null;
        }

        FCallbackFieldSet = null;
        SynMapFrmModel.gMapWnd = null;
        mBingLogoPicture = null;
        mBingLabelPicture = null;
    }

    #endregion

    #region WPF CONTROLS EVENTS

    /// <summary>
    /// Scales each popup by the ratio of the new DPI to the popup's current DPI. For example, a
    /// popup measured at 1.0 on a monitor now at 1.5 gets a 1.5 scale transform.
    /// </summary>
    protected override void OnDpiChanged( DpiScale oldDpi , DpiScale newDpi )
    {
        base.OnDpiChanged(oldDpi , newDpi);
        var ddd = VisualTreeHelper.GetDpi(NodePopup);
        NodePopup.LayoutTransform = new ScaleTransform(newDpi.DpiScaleX / ddd.DpiScaleX, newDpi.DpiScaleY / ddd.DpiScaleY);
        var dds = VisualTreeHelper.GetDpi(LinkPopup);
        LinkPopup.LayoutTransform = new ScaleTransform(newDpi.DpiScaleX / dds.DpiScaleX, newDpi.DpiScaleY / dds.DpiScaleY);
    }

    /// <summary>
    /// Sets up the map for the current project. It creates a network manager for it, then fits the
    /// panel to the network's extent and stored view point inside a BeginTrans/EndTrans bracket.
    /// Finally it resets the selection state and loads the two map-service bitmaps.
    /// </summary>
    public void FormCreate(object Sender, EventArgs e)
    {
        var ptOrg = new PointInfo();
        var NetBoundsRect = new RectInfo();
        string sTitle = string.Empty;
        _volDiagram = new NetworkVolDiagram();

        SynMapFrmModel.gMapWnd = this;
        bAddToViewport = false;
        NetManagerHelper.gNetManager = new TNetworkManager(SynchroDesktopSession.ProjectModel.CurrentProject);

        // Top takes the maximum Y and bottom the minimum Y, so the rectangle is built with Y
        // growing upward.
        NetBoundsRect.L = GetNet().mNetMinX;
        NetBoundsRect.r = GetNet().mNetMaxX;
        NetBoundsRect.t = GetNet().mNetMaxY;
        NetBoundsRect.b = GetNet().mNetMinY;

        GetNet().BeginTrans(true);
        // Converts the network's stored screen point into ptOrg, which SetPos then uses together
        // with the feet-per-4-points scale.
        linecalc6Unit.pt2to3(ref ptOrg, GetNet().mNetworkScreenPoint);

        MapPanel1.SetPos(ptOrg, GetNet().mFeetPer4Points);
        MapPanel1.SetRange(NetBoundsRect);
        InvalidateBackground();
        GetNet().EndTrans();

        imultiSels = new TIntegerValuesList();
        mapSel = eMapSel.msNone;

        mBingLabelPicture = new BitmapImage(new Uri("pack://application:,,,/Images/bing.bmp"));
        mBingLogoPicture = new BitmapImage(new Uri("pack://application:,,,/Images/bing_logo.bmp"));
        mIsUsingBing = false;
    }
    
    /// <summary>
    /// Finds the property row that matches the map's current info type, then opens the screen
    /// detail form full screen. If no case matches, rowID stays 0.
    /// </summary>
    public void IntPropsClick(object Sender, RoutedEventArgs e)
    {
        int rowID = 0;
        eNodeRow[] rws = SynNodeEditFrm.GetRowSetByNodeType(SynMainFrmModel.frmSynchroMain.FFrameNodeId, SynMainFrmModel.frmSynchroMain.LoadedProject, false);

        switch (GetNet().mMapNodeInfoType)
        {
            case eGridInfo.niveh:
                SynNodeEditFrm.GetIndexOfRowSet(rws, eNodeRow.HighVolumeVeh, out rowID);
                break;
            case eGridInfo.nipedbike:
                SynNodeEditFrm.GetIndexOfRowSet(rws, eNodeRow.PedBikeVol, out rowID);
                break;
            case eGridInfo.nitiming:
                SynNodeEditFrm.GetIndexOfRowSet(rws, eNodeRow.Splits, out rowID);
                break;
            case eGridInfo.ninogeom:
                SynNodeEditFrm.GetIndexOfRowSet(rws, eNodeRow.VolBal, out rowID);
                break;
            case eGridInfo.nigeom:
                SynNodeEditFrm.GetIndexOfRowSet(rws, eNodeRow.ReferenceLines, out rowID);
                break;
            case eGridInfo.nilaneapp:
                SynNodeEditFrm.GetIndexOfRowSet(rws, eNodeRow.MinimumGreen, out rowID);
                break;
            case eGridInfo.nilaneleft:
                SynNodeEditFrm.GetIndexOfRowSet(rws, eNodeRow.LeftPermission, out rowID);
                break;
            case eGridInfo.nilaneother:
                SynNodeEditFrm.GetIndexOfRowSet(rws, eNodeRow.OtherPermission, out rowID);
                break;
        }

        // The found index is reduced by one and clamped at zero. An index of 3 selects row 2, and
        // the unmatched case (0 becomes -1) selects row 0.
        rowID--;
        if (rowID < 0) rowID = 0;
        SynMainFrmModel.frmSynchroMain.DoSetCurrentCell((int) eGridInfo.niScreen, (int) eScreenRow.Properties, rowID, false);

        // With a node selection, the detail form opens on the link viewport; any other selection
        // opens the approach viewport.
        if (mapSel == eMapSel.msNode)
        {
            SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.cwScreenDetail, (int) eViewportIndex.vpdLink, 0, true, TFormView.fvFullScreen);
        }
        else
        {
            SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.cwScreenDetail, (int) eViewportIndex.vpdApproach, 0, true, TFormView.fvFullScreen);
        }
    }

    protected override void FormPrepare()
    {
        int loc = 0, lanes = 0;

        loc   = SynMainFrmModel.frmSynchroMain.GetCurrentI();
        lanes = SynMainFrmModel.frmSynchroMain.GetCurrentD();

        if ( SynMainFrmModel.frmSynchroMain.FSelectedNodeIdList.Count > 0 )
        {
            SetIMulti(SynMainFrmModel.frmSynchroMain.FSelectedNodeIdList);
        }
        else
        {
            SetNodeApproachProject(loc, lanes, (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject);
        }
            
        SynMainFrmModel.frmSynchroMain.DoSetCurFormType(eChildWindow.cwMap);
        MapPanel1.SetLineStat(eLineStat.lsReady, SynMapFrmModel.ptZero);
        // The empty BeginTrans/EndTrans pair runs only when the panel reports itself invalid.
        if ( MapPanel1.Invalid )
        {
            GetNet().BeginTrans(true);
            GetNet().EndTrans();
        }

        Edit1.Focus();
    }

    /// <summary>
    /// The map panel gets the first chance at the key. Past that point the key is assumed handled,
    /// and every path that does not act sets Handled back to false so the key can travel on.
    /// </summary>
    public override void FormKeyDown(object Sender, KeyEventArgs e)
    {
        MapPanel1.CheckKeyDown(Sender, ref e);
        if (e.Handled) return;
        
        e.Handled = true;

        switch (e.Key)
        {
            // The link name is edited through Image1DblClick on the main form's link-name button.
            case Key.Enter:
                // If shift is also pressed, then properties is opened in new window
                // other wise Link name text box is activated for editing
                if (Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
                {
                    IntPropsClick(this, null);
                }
                else
                {
                    Image1DblClick(SynMainFrmModel.frmSynchroMain.dxbLinkName);
                }
                break;
            // Runs the node context menu's Delete command, the same one the node popup uses.
            case Key.Delete:
                _nodeContextMenuViewModel.Delete.Execute(null);
                break;
            case Key.Escape:
                MapPanel1.SetLineStat(eLineStat.lsReady, SynViewportFrmUnit.zeroPt);
                break;
            // The A and M keys check the matching main-form toggle and reset to ready first. The
            // click handler then sees ready and switches the panel into add-link or move-node mode
            // instead of toggling it off.
            case Key.A:
                SynMainFrmModel.frmSynchroMain.dxbAddLink.IsChecked = true;
                MapPanel1.SetLineStat(eLineStat.lsReady, SynViewportFrmUnit.zeroPt);
                AddLinkClick(SynMainFrmModel.frmSynchroMain.dxbAddLink, new RoutedEventArgs());
                break;
            case Key.M:
                SynMainFrmModel.frmSynchroMain.dxbMoveNode.IsChecked = true;
                MapPanel1.SetLineStat(eLineStat.lsReady, SynViewportFrmUnit.zeroPt);
                MoveNodeClick(SynMainFrmModel.frmSynchroMain.dxbMoveNode, new RoutedEventArgs());
                break;
            case Key.W:
                ZoomWinClick(this);
                break;
            case Key.S:
                if (Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
                    ZoomScaleClick(this);
                else
                    e.Handled = false;
                break;
            case Key.C:
                if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                {
                    MapPanel1.SetLineStat(eLineStat.lsCopyMode, SynViewportFrmUnit.zeroPt);
                }
                else
                {
                    e.Handled = false;
                }
                
                break;
            // Any modifier other than Shift does nothing here, yet the line state is still reset
            // and the key stays handled.
            case Key.Space:
                //*Removes node text and links text*//
                if (Keyboard.Modifiers == ModifierKeys.None)
                {
                    SynMainFrmModel.frmSynchroMain.dxbNoInfo.PerformClick();
                }
                //*Removes links text only*//
                else if (Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
                {
                    SynMainFrmModel.frmSynchroMain.dxbNoText.PerformClick();
                }
                MapPanel1.SetLineStat(eLineStat.lsReady, SynViewportFrmUnit.zeroPt);
                break;
            default:
                e.Handled = false;
                break;
        }
    }

    /// <summary>
    /// Handles letter and digit keys. Letter keys are dispatched in the switch. Shift+3 toggles
    /// node numbers. Any other digit opens the properties of the node adjacent to the selected one
    /// in that digit's direction.
    /// </summary>
    public override void FormKeyPress(object Sender, KeyEventArgs e)
    {
        e.Handled = true;
        Key keyPressed = e.Key;

        if (!((keyPressed==Key.NumPad1) || (keyPressed== Key.NumPad2) || 
            (keyPressed==Key.NumPad3) || (keyPressed== Key.NumPad4) || 
            (keyPressed==Key.NumPad5) || (keyPressed== Key.NumPad6) || 
            (keyPressed==Key.NumPad7) || (keyPressed== Key.NumPad8) || 
            (keyPressed==Key.NumPad9) || (keyPressed== Key.NumPad0) ||
            (keyPressed==Key.D1) || (keyPressed== Key.D2) || 
            (keyPressed==Key.D3) || (keyPressed== Key.D4) || 
            (keyPressed==Key.D5) || (keyPressed== Key.D6) || 
            (keyPressed==Key.D7) || (keyPressed== Key.D8) || 
            (keyPressed==Key.D9) || (keyPressed== Key.D0)))
        {
            switch (keyPressed)
            {
                case Key.C:
                    SynMainFrmModel.frmSynchroMain.dxbCyclesGI.PerformClick();
                    break;
                case Key.D:
                    // If shift is pressed, then extended delays are turned on or off
                    // other wise delays are turned on or off
                    if (Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
                    {
                        SynMainFrmModel.frmSynchroMain.dxbDelaysGI.PerformClick();
                    }
                    else
                    {
                        SynMainFrmModel.frmSynchroMain.dxbDelayLG.PerformClick();
                    }
                    break;
                case Key.O:
                    SynMainFrmModel.frmSynchroMain.dxbLOSInfo.PerformClick();
                    break;
                case Key.N:
                    SynMainFrmModel.frmSynchroMain.dxbNCyclesGI.PerformClick();
                    break;
                case Key.Z:
                    SynMainFrmModel.frmSynchroMain.dxbZones.PerformClick();
                    break;
                case Key.V:
                    if (SynMainFrmModel.frmSynchroMain.GetCurrentI()!= 0)
                    {
                        if (SynMainFrmModel.frmSynchroMain.GetCurrentD() != 0)
                        {
                            SynMainFrmModel.frmSynchroMain.dxbVolDiagBtn.PerformClick();
                        }
                        else
                        {
                            SynMainFrmModel.frmSynchroMain.DoShowPropForm( eChildWindow.cwVolumeDiagram );
                        }
                    } 
                    else
                    {
                        SynMainFrmModel.frmSynchroMain.dxbVolDiagBtn.PerformClick();
                    }
                    break;
                case Key.L:
                    SynMainFrmModel.frmSynchroMain.dxbMovementArrows.PerformClick();
                    break;
                case Key.G:
                    SynMainFrmModel.frmSynchroMain.dxbSOG.PerformClick();
                    break;
                case Key.Y:
                    SynMainFrmModel.frmSynchroMain.dxbSOY.PerformClick();
                    break;
                // Shift+S is left unhandled here, because FormKeyDown already maps Shift+S to the
                // zoom scale.
                case Key.S:
                    // If shift is pressed, then nothing is done here
                    if (!Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
                    {
                        SynMainFrmModel.frmSynchroMain.dxbShowSplits.PerformClick();
                    }
                    else
                    {
                        e.Handled = false;
                    }

                    break;            
                case Key.X:
                    SynMainFrmModel.frmSynchroMain.dxbShowVC.PerformClick();
                    break;
                case Key.P:
                    SynMainFrmModel.frmSynchroMain.dxbPhaseBtn.PerformClick();
                    break;
                case Key.T:
                    SynMainFrmModel.frmSynchroMain.dxbLinkDistance.PerformClick();
                    break;
                case Key.I:
                    //*Turns on/off the ICU timing graphics.*//
                    SynMainFrmModel.frmSynchroMain.dxbShowICU.PerformClick();
                    break;
                default:
                    e.Handled = false; 
                    break;
            }

            return;
        }

        
        // This check comes before the node lookup, so Shift+3 never navigates to an adjacent node.
        if ((keyPressed == Key.D3 || keyPressed == Key.NumPad3) && Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
        {
            //*Toggles intersection numbers*//
            SynMainFrmModel.frmSynchroMain.dxbNodeNumbers.PerformClick();
            return;
        }

        if (SelectedNodeID != 0)
        {
            string keyStr = keyPressed.ToString();
            // The last character of the key name is the digit, for both the "D" and "NumPad"
            // names. For example, "NumPad8" becomes "8" and "D8" becomes "8". That digit string
            // goes through dVal and is used as the direction for GetAdjacentNodeId.
            int dstNodeId = GetNet().NetNode(SelectedNodeID).GetAdjacentNodeId(GrapHelpUnitUnit.dVal(keyStr.Remove(0, keyStr.Length - 1)));  
            
            // Only a positive id counts as an adjacent node. The property form opens on it using
            // the main form's current form type.
            if (dstNodeId > 0)
            {
                SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetCurFormType(), dstNodeId, 0);
            }
            else
            {
                e.Handled = false; 
            }
        }
        else
        {
            e.Handled = false; 
        }
    }

    /// <summary>
    /// Acts as a toggle. If the panel is already in any add-link stage (first point, second point
    /// or curve setup), it returns to ready; otherwise it starts add-link mode.
    /// </summary>
    public void AddLinkClick(object Sender, RoutedEventArgs e)
    {
        
        eLineStat l = MapPanel1.LineStat;
        if ( (l==eLineStat.lsAddLink) || (l==eLineStat.lsAddLink2) || (l==eLineStat.lsSetCurve1) )
        {
            MapPanel1.SetLineStat(eLineStat.lsReady, SynViewportFrmUnit.zeroPt);
        }
        else
        {
            MapPanel1.SetLineStat(eLineStat.lsAddLink, SynViewportFrmUnit.zeroPt);
        }
    }

    /// <summary>
    /// Acts as a toggle in the same way. Any of the three move stages cancels back to ready, and
    /// any other state starts move mode at its first stage.
    /// </summary>
    public void MoveNodeClick(object Sender, RoutedEventArgs e)
    {
        switch ( MapPanel1.LineStat )
        {
            case eLineStat.lsMove1:
            case eLineStat.lsMove2:
            case eLineStat.lsMove1b:
                MapPanel1.SetLineStat(eLineStat.lsReady, SynViewportFrmUnit.zeroPt);
                break;
            default:
                MapPanel1.SetLineStat(eLineStat.lsMove1, SynViewportFrmUnit.zeroPt);
                break;
        }
    }

    /// <summary>
    /// The sender must be a BarCheckItem, or the cast throws. A null IsChecked counts as unchecked
    /// and returns the panel to ready.
    /// </summary>
    public void TranslateClick(object Sender, RoutedEventArgs e)
    {
        
        if ((((BarCheckItem)Sender).IsChecked) != true)
        {
            MapPanel1.SetLineStat(eLineStat.lsReady, SynViewportFrmUnit.zeroPt);
        }
        else
        {
            MapPanel1.SetLineStat(eLineStat.lsTrans1, SynViewportFrmUnit.zeroPt);
        }
    }

    /// <summary>
    /// A single selected node takes precedence over the multi-selection. Each path asks for
    /// confirmation, and answering No returns before any deletion.
    /// </summary>
    public void mDeleteNodeButtonClick(object Sender, RoutedEventArgs e)
    {
        if (CommonLicensingUnit.NotAllowedForDemoMessage()) return;
        if (SelectedNodeID != 0)
        {
            MessageBoxResult reply = MessageBox.Show("Delete Intersection.\nAre you sure?", "Confirmation",
                MessageBoxButton.YesNo, MessageBoxImage.Asterisk);
            if (reply == MessageBoxResult.No)
            {
                return;
            }
            GetNet().DeleteNode(SelectedNodeID, false);
        }
        else if (imultiSels.Count > 0)
        {
            MessageBoxResult reply =
                MessageBox.Show("Delete Multiple Intersections.\nAre you sure?", "Confirmation",
                    MessageBoxButton.YesNo, MessageBoxImage.Asterisk);
            if (reply == MessageBoxResult.No)
            {
                return;
            }
            GetNet().DeleteMany(imultiSels);
        }
        
        // The integrity check runs after either delete path, and also when there was no selection
        // to delete.
        SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(
            SynchroDesktopSession.ProjectModel.CurrentNet as SynNetwork);
    }

    /// <summary>
    /// Returns at once unless the current selection kind is a link. It then applies the
    /// demo-license check and asks for confirmation before deleting the link identified by the
    /// selected node and approach.
    /// </summary>
    public void mDeleteLinkButtonClick(object Sender, RoutedEventArgs e)
    {
        eMapSel ms = this.mapSel;
        if ( (ms!=eMapSel.msLink) && (ms!=eMapSel.msLink) && (ms!=eMapSel.msLink) && (ms!=eMapSel.msLink) )
        {
            return;
        }

        if (CommonLicensingUnit.NotAllowedForDemoMessage()) return;
        
        // The enum value 7 of MessageBoxResult is No, so answering No leaves the link in place.
        if (MessageBox.Show("Delete Link, are you sure?", "Confirmation",
                MessageBoxButton.YesNo, MessageBoxImage.Asterisk).GetHashCode() == 7)
        {
            return;
        }
        
        GetNet().DeleteLink(SelectedNodeID, mSelectedApproachId);
        
        SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(
            SynchroDesktopSession.ProjectModel.CurrentNet as SynNetwork);
    }

    #endregion
}
