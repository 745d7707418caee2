/*
 * Code-behind for the main window, implementing IMainView so the rest of the application can drive
 * it. It toggles the wait cursor and fills the status-bar coordinate labels. It also opens and
 * hides property forms and tracks the framed node, framed approach and multi-node selection. Other
 * jobs are enabling commands from license and time-tracker state and rebuilding the UI after
 * network changes. Selection state is held in FFrameNodeId, FFrameApproachId and
 * FSelectedNodeIdList, and child forms live in FChildForms indexed by eChildWindow. UpdateUI
 * clears stale selection first, then lets ManageControllerTypes swap the current window, and only
 * then refreshes forms and panels.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Windows.Interop;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Linq;
using SynchroStudio.Common;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using SynchroStudio.Synchro.Models;
using SynchroStudio.Synchro.Views;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Common.Interfaces;
using CommonInterfacesInit = SynchroStudioCore.Common.Constants.CommonInterfacesInit;
using INetManager = SynchroStudioCore.Common.Interfaces.INetManager;
using Timer = System.Timers.Timer;

#pragma warning disable CS0251

namespace SynchroStudio.Synchro.Views
{
    public partial class SynMainFrm : IMainView
    {
        #region IMainView Dependencies

        /// <summary>
        /// Runs synchronously on the UI dispatcher at Send priority, so the wait cursor is set
        /// before the caller carries on with its work.
        /// </summary>
        public void EnterWaitState()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Only the first call captures the prior cursor; a nested call finds _savedCursor
                // set or the cursor already Wait, so Wait is never saved as the cursor to restore.
                if (_savedCursor == null && Mouse.OverrideCursor != Cursors.Wait)
                {
                    _savedCursor = Mouse.OverrideCursor;
                }

                Mouse.OverrideCursor = Cursors.Wait;
            }, DispatcherPriority.Send);
        }

        /// <summary>
        /// Restores the cursor captured by EnterWaitState, or null when none was captured, which in
        /// WPF removes the override. Calls are not counted, so one exit ends any number of nested
        /// enters. Clearing _savedCursor lets the next EnterWaitState capture afresh.
        /// </summary>
        public void ExitWaitState()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                Mouse.OverrideCursor = _savedCursor;
                _savedCursor = null;
            }, DispatcherPriority.Send);
        }

        /// <summary>
        /// Reuses the X and Y coordinate labels as warning lights. A conflict outranks the capacity
        /// flag: with bConflict and bCap both true, X shows "Conflict" in red and bCap is not
        /// looked at. Y reflects only bMin. The tooltips are replaced so the labels describe the
        /// warnings until DoShowCoords puts the coordinate tooltips back.
        /// </summary>
        public void DoShowcapMin(bool bCap, bool bMin, bool bConflict)
        {
            if (bConflict)
            {
                XCoord.Content = "Conflict";
                XCoord.Foreground = Brushes.Red;
            }
            else
            {
                if (bCap)
                {
                    XCoord.Content = "v/c > 1";
                    XCoord.Foreground = Brushes.Red;
                }
                else
                {
                    XCoord.Content = "v/c ok";
                    XCoord.Foreground = Brushes.Green;
                }
            }
            if (bMin)
            {
                YCoord.Content = "Min Err";
                YCoord.Foreground = Brushes.Red;
            }
            else
            {
                YCoord.Content = "Mins ok";
                YCoord.Foreground = Brushes.Green;
            }
            XCoord.ToolTip = "Volume Exceeds Capacity Warning";
            YCoord.ToolTip = "Splits Less than Minimum Warning";
        }
        /// <summary>
        /// Writes a point's coordinates into the same labels and resets the colours and tooltips
        /// left by DoShowcapMin. On metric networks each value is divided by 10 before comma
        /// formatting, so an x of 1230 is shown from 123. Requires LoadedProject and a CoreNetwork
        /// active network because of the cast.
        /// </summary>
        public void DoShowCoords(PointInfo pt)
        {
            if (((CoreNetwork)this.LoadedProject.ActiveNetwork).mIsMetric)
            {
                XCoord.Content = GrapHelpUnitUnit.dStrComma(pt.x / 10);
                YCoord.Content = GrapHelpUnitUnit.dStrComma(pt.y / 10);
            }
            else
            {
                XCoord.Content = GrapHelpUnitUnit.dStrComma(pt.x);
                YCoord.Content = GrapHelpUnitUnit.dStrComma(pt.y);
            }

            XCoord.Foreground = Brushes.Black;
            YCoord.Foreground = Brushes.Black;

            XCoord.ToolTip = "X Coordinate (East)";
            YCoord.ToolTip = "Y Coordinate (North)";
        }
        #endregion
        #region UI Properties

        /// <summary>
        /// Opens the property form for cw. If that form is already current, the call toggles
        /// between side panel and full screen. Otherwise it uses a side panel when the shared main
        /// form model has an approach framed, and full screen when it does not.
        /// </summary>
        public void DoShowPropForm(eChildWindow cw)
        {
            if (this.FCurrentFormType == cw)
            {
                if (this.FChildFormIsFullScreen == true)
                    DoOpenPropertyForm(cw, -1, 0, true, TFormView.fvSidePanel); // Bascs
                else
                    DoOpenPropertyForm(cw, -1, 0, true, TFormView.fvFullScreen);
            }
            else if (SynMainFrmModel.frmSynchroMain.FFrameApproachId > 0)
                DoOpenPropertyForm(cw, -1, 0, true, TFormView.fvSidePanel); // Extd
            else
                DoOpenPropertyForm(cw, -1, 0, true, TFormView.fvFullScreen);
        }

        /// <summary>
        /// Toggles node i in the multi-selection and then applies it through DoMultiDo. A framed
        /// node with no framed approach is first added, so the current node stays selected when
        /// multi-selecting starts. With node 5 framed and an empty list, toggling 7 gives {5, 7},
        /// and toggling 7 again gives {5}. Toggling 5 itself from an empty list adds then removes
        /// it, leaving the list empty.
        /// </summary>
        public void DoToggleInt(int i)
        {
            if (this.FFrameNodeId > 0 && this.FFrameApproachId == 0 && this.FSelectedNodeIdList.IntegerValueListIndex(this.FFrameNodeId) < 0) this.FSelectedNodeIdList.AddIntegerValueToList(this.FFrameNodeId);
            int j = this.FSelectedNodeIdList.IntegerValueListIndex(i);
            if (j >= 0) this.FSelectedNodeIdList.RemoveAt(j);
            else this.FSelectedNodeIdList.AddIntegerValueToList(i);
            DoMultiDo();
        }

        public void WriteRecentFiles(string OpenFileName)
        {

        }

        public int FrameNodeId
        {
            get => FFrameNodeId;
            set => FFrameNodeId = value;
        }

        public int FrameApproachId
        {
            get => FFrameApproachId;
            set => FFrameApproachId = value;
        }

        public SynProject LoadedProject
        {
            get => FLoadedProject;
            set => FLoadedProject = value;
        }

        public bool IsSupportValid => FIsSupportValid;

        public SynParentChildForm CurrentChildForm => GetCurrentForm();

        /// <summary>
        /// Both icon methods pick an image by position from the imgToolbarLarge resource list, so
        /// these positions must follow the order of images in that resource.
        /// </summary>
        public void SetATMSIconNormal()
        {
            dxbATMSDropDown.LargeGlyph = ((BitmapImage)((ItemsControl)Resources["imgToolbarLarge"]).Items[117]);
        }

        public void SetATMSIconNotification()
        {
            dxbATMSDropDown.LargeGlyph = ((BitmapImage)((ItemsControl)Resources["imgToolbarLarge"]).Items[118]);
        }
        /// <summary>
        /// Returns false without querying DoGetValueAddUTurns unless the framed node, the given
        /// approach and its lane group at index 1 all exist. The node is looked up in the session's
        /// current network, not through LoadedProject.
        /// </summary>
        public bool DoDisplayUTurn(int aApproachID)
        {
            bool result = false;
            var node = SynchroDesktopSession.ProjectModel.CurrentNet.nodes[FFrameNodeId];

            if (node != null && node.mApproachs[aApproachID] != null &&
                node.mApproachs[aApproachID].lngrps[1] != null) // is there a through lane group?
                result = DoGetValueAddUTurns(aApproachID);
            return result;
        }

        /// <summary>
        /// Suppresses redraw of this window while every form from the value after wIntersection
        /// through wReportCopy is hidden; wIntersection itself is left alone. The map form is then
        /// prepared, and it must exist. The finally block releases the redraw lock even if Hide or
        /// ChildFormPrepare throws.
        /// </summary>
        public void DoHideChildWindows()
        {
            DesktopExternal.LockWindowUpdate(new WindowInteropHelper(this).Handle);
            try
            {
                for (eChildWindow cw = eChildWindow.wIntersection + 1; cw <= eChildWindow.wReportCopy; ++cw)
                {
                    if (FChildForms[(int)cw] != null)
                    {
                        FChildForms[(int)cw].Hide();
                    }
                }

                FChildForms[(int)eChildWindow.cwMap].ChildFormPrepare();
            }
            finally { DesktopExternal.LockWindowUpdate((IntPtr)0); }
        }
        #endregion UI Properties
        #region Support/Updates
        /// <summary>
        /// Passes 1 to the update check for a user request and 0 otherwise. It then re-reads the
        /// support status from licensing and enables or disables the support, update and ATMS
        /// commands to match. The ATMS setups form, when created, is refreshed so it shows the new
        /// status.
        /// </summary>
        public void CheckForUpdates(bool aUserRequested)
        {
            if (aUserRequested)
                AppRegAPI.CheckForUpdates(1);
            else
                AppRegAPI.CheckForUpdates(0);

            FIsSupportValid = CommonLicensingUnit.GetIsSupportValid();

            miSupport.IsEnabled = IsSupportValid;
            miCheckUpdates.IsEnabled = IsSupportValid;
            dxBarButtonATMSImport.IsEnabled = IsSupportValid;
            dxBarButtonATMSExport.IsEnabled = IsSupportValid;
            dxBarButtonATMSManage.IsEnabled = IsSupportValid;

            if (FChildForms[(int)eChildWindow.wATMSSetups] != null)
                FChildForms[(int)eChildWindow.wATMSSetups].UpdateUI();
        }
        #endregion Support/Updates

        #region Anchor and Units
        public SynParentChildForm[] ChildForms => FChildForms;
        public TAnchorPoint TmpBingAnchorPoint
        {
            get => FTmpBingAnchorPoint;

            set => FTmpBingAnchorPoint = value;
        }

        public void SetLastFolder(string aLastFolder)
        {
            FLastFolder = aLastFolder;
        }
        #endregion
        #region Timetracker UI
        public void SetTIAEnabled(bool aEnabled)
        {
            dxbTIA.IsEnabled = aEnabled;
        }
        #endregion Timetracker UI

        #region IMainView Implementation
        public bool ShowConfirmationDialog(string aMessage)
        {
            return CommonConfirmationUnit.ShowConfirmation(this, aMessage);
        }

        public BaseClass GetNetwork()
        {
            return this.FLoadedProject.ActiveNetwork;
        }

        public Window GetForm()
        {
            return this;
        }

        /// <summary>
        /// Scans every child form; null slots fail the type test and are skipped. The manager comes
        /// from the last SynMapFrm whose NetManager is not null, and the result is null when no map
        /// form has one.
        /// </summary>
        public INetManager NetManager()
        {
            INetManager manager = null;
            foreach (SynParentChildForm form in ChildForms)
            {
                if (form is SynMapFrm && (form as SynMapFrm).NetManager() != null)
                {
                    manager = (form as SynMapFrm).NetManager();
                }
            }

            return manager;
        }

        /// <summary>
        /// Rebinds the shared Bing form to the current active network on every call, so callers
        /// always get it pointed at the network now loaded.
        /// </summary>
        public IBingInteraction BingInteraction()
        {
            BingInteractionFrmUnit.frmBing.net = this.LoadedProject.ActiveNetwork;
            return BingInteractionFrmUnit.frmBing;
        }

        #endregion IMainView Implementation

        #region General UI

        /// <summary>
        /// Clears the status text synchronously on the dispatcher at Send priority, so the label is
        /// empty when the call returns.
        /// </summary>
        public void ClearStatus()
        {
            Dispatcher.Invoke<object>(() =>
            {
                StatusLabel.Content = string.Empty;
                return null;
            }, DispatcherPriority.Send);
        }

        /// <summary>
        /// aFileOnOff true means the file is being tracked: pause, resume and the label are enabled
        /// and shown, record is disabled and hidden, and resume is checked. False gives the
        /// reverse. When tracking is disabled globally, all four buttons are hidden whatever
        /// aFileOnOff is, though their enabled and checked states are still set. The finally block
        /// releases the window update lock.
        /// </summary>
        public void DoDisableTimeTrackerButtons(bool aFileOnOff, bool aGlobalOnOff)
        {
            DesktopExternal.LockWindowUpdate(new IntPtr(1));
            try
            {
                dxbPauseTimeTracker.IsEnabled = aFileOnOff;
                dxbResumeTimeTracker.IsEnabled = aFileOnOff;
                dxbTimeTrackerLabel.IsEnabled = aFileOnOff;
                dxbRecordTimeTracker.IsEnabled = !aFileOnOff;

                dxbResumeTimeTracker.IsChecked = aFileOnOff;

                if (SynTimeTrackerFrmModel.frmTimeTracker.IsGlobalDisabled)
                {
                    dxbResumeTimeTracker.IsVisible = false;
                    dxbPauseTimeTracker.IsVisible = false;
                    dxbTimeTrackerLabel.IsVisible = false;
                    dxbRecordTimeTracker.IsVisible = false;
                }
                else
                {
                    if (aFileOnOff)
                    {
                        dxbResumeTimeTracker.IsVisible = true;
                        dxbPauseTimeTracker.IsVisible = true;
                        dxbTimeTrackerLabel.IsVisible = true;
                        dxbRecordTimeTracker.IsVisible = false;
                    }
                    else
                    {
                        dxbResumeTimeTracker.IsVisible = false;
                        dxbPauseTimeTracker.IsVisible = false;
                        dxbTimeTrackerLabel.IsVisible = false;
                        dxbRecordTimeTracker.IsVisible = true;
                    }
                }
            }
            finally { DesktopExternal.LockWindowUpdate((System.IntPtr)0); }
        }

        public short GetFileType()
        {
            return this.FFileType;
        }
        #endregion General UI

        #region Folder Management

        /// <summary>
        /// Zero for FFrameNodeId and FFrameApproachId means nothing is framed. ArtsAndZones also
        /// clears FCurrentArt and FCurrentZne. A false argument is used when only the approach has
        /// become invalid and those strings should survive.
        /// </summary>
        private void ClearLocalNodeApproachSelection(bool ArtsAndZones)
        {
            FFrameNodeId = 0;
            FFrameApproachId = 0;
            if (ArtsAndZones)
            {
                FCurrentArt = string.Empty;
                FCurrentZne = string.Empty;
            }

            FSelectedNodeIdList.Clear();
        }
        #endregion
        #region UpdateUI
        /// <summary>
        /// Runs the whole refresh synchronously on the dispatcher. It first drops selection that
        /// the latest network change made stale and lets ManageControllerTypes replace the current
        /// window. It then updates the child forms and the map, and last the panels, toolbar and
        /// scenario dropdown.
        /// </summary>
        public void UpdateUI()
        {
            Dispatcher.Invoke(() =>
            {
                eChildWindow _curWindow = DoGetCurFormType();

                if (this == null)
                    return;

                // Builds a set from the given flags and intersects it with the network's changed
                // flags; any overlap counts. With DELETED_NODE set, a call with SCENARIO_HEADER
                // and DELETED_NODE returns true. It casts the active network, so it is only
                // reached once LoadedProject is known to be non-null.
                bool HasNetworkChange(params NetworkChangeEnumsSetEnum[] changes)
                {
                    SetOf<NetworkChangeEnumsSetEnum> changeSet = default(SetOf<NetworkChangeEnumsSetEnum>);
                    foreach (NetworkChangeEnumsSetEnum change in changes)
                        changeSet.Add(change);
                    return ((CoreNetwork)this.LoadedProject.ActiveNetwork).networkScenario.mNetworkChangedFlags * changeSet !=
                           default(SetOf<NetworkChangeEnumsSetEnum>);
                }

                if (LoadedProject != null && ((CoreNetwork)LoadedProject.ActiveNetwork).NetNode(FrameNodeId) == null &&
                    HasNetworkChange(NetworkChangeEnumsSetEnum.NET_CHANGED_DELETED_NODE)) // the active node is gone (like when another user deletes a shared node)
                {
                    ClearLocalNodeApproachSelection(true);

                    eChildWindow _returnToWindow = _curWindow;
                    // The map is opened first so a form is always showing. The intersection and
                    // ATMS setups windows are then reopened on top; any other window gives way to
                    // the map as the current form type.
                    DoOpenPropertyForm(eChildWindow.cwMap, 0, 0, false, TFormView.fvSidePanel);
                    if (_curWindow == eChildWindow.wIntersection ||
                        _curWindow == eChildWindow.wATMSSetups)
                        DoOpenPropertyForm(_returnToWindow, 0, 0, false, TFormView.fvSidePanel);
                    else
                    {
                        DoSetCurFormType(eChildWindow.cwMap);
                        _curWindow = eChildWindow.cwMap;
                    }
                }

                // A new, reloaded or scenario-header change clears the whole selection, as does
                // the absence of a project. If only the framed approach has lost its adjacent node
                // (id 0), the node and approach are cleared but FCurrentArt and FCurrentZne are
                // kept.
                if (LoadedProject == null || HasNetworkChange(NetworkChangeEnumsSetEnum.NET_CHANGED_NEW_OR_OLD))
                    ClearLocalNodeApproachSelection(true);
                else if (HasNetworkChange(NetworkChangeEnumsSetEnum.NET_CHANGED_SCENARIO_HEADER))
                    ClearLocalNodeApproachSelection(true);
                else if (FFrameNodeId > 0 && FFrameApproachId > 0 &&
                         ((CoreNetwork)this.LoadedProject.ActiveNetwork).NetNode(FFrameNodeId).GetAdjacentNodeId(FFrameApproachId) ==
                         0) ClearLocalNodeApproachSelection(false);

                // May open the signing or timing form and return it, so the refreshes below act on
                // the window that is actually showing.
                _curWindow = ManageControllerTypes(_curWindow);

                if (_curWindow != eChildWindow.cwMap && FChildForms[(int)eChildWindow.cwMap] != null)
                {
                    if (LoadedProject != null && HasNetworkChange(NetworkChangeEnumsSetEnum.NET_CHANGED_SCENARIO_HEADER,
                            NetworkChangeEnumsSetEnum.NET_CHANGED_NEW_OR_OLD,
                            NetworkChangeEnumsSetEnum.NET_CHANGED_DELETED_NODE))
                        FChildForms[(int)eChildWindow.cwMap].UpdateUI();
                }

                if (_curWindow != eChildWindow.cwMap && FChildForms[(int)eChildWindow.cwMap] != null)
                    FChildForms[(int)eChildWindow.cwMap].UpdateUI();

                // The wFPicMap and ATMS setups forms are not refreshed here; any other current
                // form is refreshed if it has been created.
                switch (_curWindow)
                {
                    case eChildWindow.wFPicMap:
                        break;
                    case eChildWindow.wATMSSetups:
                        break;
                    default:
                        if (FChildForms[(int)_curWindow] != null)
                            FChildForms[(int)_curWindow].UpdateUI();
                        break;
                }

                // These run after the selection clean-up above, so the map, panels, toolbar and
                // dropdown reflect the cleared or kept selection.
                RefreshMapWnd();

                UpdateDrawerViews();
                UpdateNodeIntersectionNamePanel();
                UpdateToolbar();
                UpdateMapQuickAccessFrm();
                UpdateScenarioDropdown();
                return;
            }, DispatcherPriority.Send);

        }

        /// <summary>
        /// _controllerTypeRelatedWindows maps windows to the intersection type they edit, and
        /// windows missing from it are returned unchanged. For an unsignalized node, the timing
        /// form is hidden and the window is kept when its type fits the node. A window tied to AWSC
        /// on a u2WayNS node falls through, opens the signing panel and returns cwSigning. For a
        /// signal node, signing is hidden and any non-Signalized window is replaced by timing. No
        /// project, no node or another node type returns the window unchanged.
        /// </summary>
        private eChildWindow ManageControllerTypes(eChildWindow currentWindow)
        {
            var activeNode = this.LoadedProject?.ActiveNetwork.NetNode(this.FFrameNodeId);

            if (!_controllerTypeRelatedWindows.ContainsKey(currentWindow))
            {
                return currentWindow;
            }

            switch (activeNode)
            {
                case CoreUnsig unsig:
                    {
                        FChildForms[(int)eChildWindow.cwTiming]?.Hide();
                        switch (_controllerTypeRelatedWindows[currentWindow])
                        {
                            case IntersectionType.TWSC:
                                {
                                    if (unsig.UNS_IntType == eUnsigType.u2WayNS ||
                                        unsig.UNS_IntType == eUnsigType.u2WayEW)
                                    {
                                        return currentWindow;
                                    }

                                    break;
                                }
                            case IntersectionType.AWSC:
                                {
                                    if (unsig.UNS_IntType == eUnsigType.uAllWay)
                                    {
                                        return currentWindow;
                                    }

                                    break;
                                }
                            case IntersectionType.Roundabout:
                                {
                                    if (unsig.GetControlType() == ControlTypeEnum.CIRCLE_CONTROLLER_TYPE)
                                    {
                                        return currentWindow;
                                    }

                                    break;
                                }
                            case IntersectionType.Unsignalized:
                                {
                                    return currentWindow;
                                }
                        }

                        // Either no unsignalized controller is selected or the selected type is different from incoming window.
                        DoOpenPropertyForm(eChildWindow.cwSigning, activeNode.mNodeId, FrameApproachId, false, TFormView.fvSidePanel);
                        return eChildWindow.cwSigning;
                    }
                case CoreSignal _:
                    {
                        this.FChildForms[(int)eChildWindow.cwSigning]?.Hide();
                        if (_controllerTypeRelatedWindows[currentWindow] == IntersectionType.Signalized)
                        {
                            return currentWindow;
                        }

                        DoOpenPropertyForm(eChildWindow.cwTiming, activeNode.mNodeId, FrameApproachId, false, TFormView.fvSidePanel);
                        return eChildWindow.cwTiming;
                    }
                default:
                    return currentWindow;
            }
        }

        /// <summary>
        /// Acts only when the unit system differs from oldIsMetric, so callers must read the flag
        /// before changing it. The temporary anchor is converted, the radios are synced and the map
        /// is marked invalid, followed by a full UpdateUI.
        /// </summary>
        private void UpdateAnchorAndUnitsRadios(bool oldIsMetric)
        {
            if (((CoreNetwork)this.LoadedProject.ActiveNetwork).mIsMetric != oldIsMetric)
            {
                this.FTmpBingAnchorPoint.ConvertUnits(((CoreNetwork)this.LoadedProject.ActiveNetwork).mIsMetric);
                SetFeetMetricRadio();
                SynMapFrmModel.gMapWnd.MapPanel1.Invalid = true;
                UpdateUI();
            }
        }

        public void SetActiveNetwork(Guid aScenarioID)
        {
            ((CoreProject)this.LoadedProject).SetActiveNetwork(aScenarioID);
        }
        #endregion UpdateUI
        #region UpdateUI Events
        /// <summary>
        /// SizeChanged can fire during initial layout; the IsLoaded check defers panel layout until
        /// the window has finished loading.
        /// </summary>
        private void ChildFormPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (this.IsLoaded)
            {
                UpdateNodeIntersectionNamePanel();
                UpdateDrawerViews();
            }
        }

        /// <summary>
        /// Ribbon item placement depends on the new width, so it is recomputed on every resize.
        /// </summary>
        private void dxRibbonMain_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            AlignRibbonItems(e.NewSize.Width);
        }

        #endregion
        #region Help Me choose Anchor and Units
        /// <summary>
        /// Keeps a reference to the metres radio as it initializes; the as cast stores null if the
        /// sender is not a RadioButton.
        /// </summary>
        private void MeterRadioInitialized(object sender, EventArgs e)
        {
            _meterRadioButton = (sender as RadioButton);
        }

        /// <summary>
        /// Keeps a reference to the feet radio in the same way as the metres radio.
        /// </summary>
        private void FeetRadioInitialized(object sender, EventArgs e)
        {
            _feetRadioButton = (sender as RadioButton);
        }

        #endregion Help Me choose Anchor and Units

        /// <summary>
        /// Finds the first scenario of LoadedProject whose name equals the combo's edit text. It is
        /// activated through MainView only if it differs from the session's current active network,
        /// so reselecting the active scenario does nothing. When isScenarioActivated is false, the
        /// controller type check runs for the current form type and its returned window is not
        /// used.
        /// </summary>
        private void ScenarioComboBox_OnEditValueChanged(object sender, RoutedEventArgs e)
        {
            if (CommonInterfacesInit.MainView != null)
            {
                CoreProject currentProject = SynchroDesktopSession.ProjectModel.CurrentProject;
                CoreNetwork network = ((CoreProject)this.LoadedProject).NetworkScenarios.FirstOrDefault(x =>
                    x.networkScenario.ScenarioName == (string)((DevExpress.Xpf.Bars.BarEditItem)e.OriginalSource).EditValue);

                if (network != null && network != currentProject.ActiveNetwork)
                {
                    CommonInterfacesInit.MainView.SetActiveNetwork(network.NetworkID);
                }

                if (!isScenarioActivated)
                {
                    ManageControllerTypes(FCurrentFormType);
                }
            }
        }

        /// <summary>
        /// Returns false as soon as the user cancels a warning, and true otherwise. The checks run
        /// in order: the .sy7 warning, which only appears when MainView exists, then the live map
        /// check, then the CSV warning. Extensions are lowercased, so "Net.CSV" triggers the CSV
        /// prompt. For the message dialogs only a Cancel result aborts.
        /// </summary>
        private bool ShowSaveValidationMessages(CoreProject project, string fileName, int fileType,
            bool partialSave = false)
        {
            var extension = Path.GetExtension(fileName).ToLower();
            if (extension.ToLower() == ".sy7" && CommonInterfacesInit.MainView != null &&
                SynCustMessage.MessageDlgAsk(
                    "Saving file in Synchro 6 format will lose some new data items.\nItems include linked backgrounds, detector settings, simulation settings.\nDo you still wish to save in version 6 format?",
                    TMsgDlgType.mtConfirmation,
                    (SetOf<TMsgDlgBtn>)TMsgDlgBtn.mbYes
                    , 0, "Save6") == MessageBoxResult.Cancel)
            {
                return false;
            }

            // Prompts only for a full save, a fileType above 2, an extension other than .sav or
            // .tf, and a live background map. Saving type 3 to ".syn" with a live map asks, and
            // declining returns false.
            if (fileType > 2 && extension != ".sav" && extension != ".tf" && !partialSave &&
                project.BackgroundMapType == eBackgroundMapType.bmtLive)
            {
                const string message = "Live map cannot be saved in the v10, v9 or v8 format. Continue?";
                if (!CommonConfirmationUnit.ShowConfirmation(this, message))
                {
                    return false;
                }
            }

            if (extension == ".csv")
            {
                string message =
                    "Saving file in CSV format will lose some data items.\nCSV format is intended for sharing data with other software.\nDo you still wish to save in CSV format?";

                SetOf<TMsgDlgBtn> buttons = default(SetOf<TMsgDlgBtn>);
                buttons.Add(TMsgDlgBtn.mbYes);
                buttons.Add(TMsgDlgBtn.mbNo);

                if (SynCustMessage.MessageDlgAsk(message, TMsgDlgType.mtConfirmation,
                        buttons, 0, "SaveCSV") == MessageBoxResult.Cancel)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Consults the FileLock of LoadedProject. When it reports read-only access, the user is
        /// asked whether to open read-only, and a Cancel result returns false so the load stops.
        /// </summary>
        private bool ShowLoadValidationMessages(CoreProject project, string fileName)
        {
            if (this.LoadedProject.FileLock.GetMode(fileName) == FileAccessMode.famRead)
            {
                const string message =
                    "File can not be opened for exclusive use.\nIt may be in use by someone else or marked read-only.\nDo you want to open the file as read-only?";

                SetOf<TMsgDlgBtn> buttons = default(SetOf<TMsgDlgBtn>);
                buttons.Add(TMsgDlgBtn.mbYes);
                buttons.Add(TMsgDlgBtn.mbNo);

                if (SynCustMessage.MessageDlgAsk(message, TMsgDlgType.mtConfirmation,
                        buttons,
                        0, "OpenRead") == MessageBoxResult.Cancel)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
