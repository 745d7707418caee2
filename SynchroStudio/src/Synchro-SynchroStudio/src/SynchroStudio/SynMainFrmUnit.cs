/*
 * Main-window event handlers for shutdown, keyboard routing and the map display toolbar.
 * FormDestroy drops global form references, stores the open file name and window position in the
 * registry, disposes the active network and closes the data module's SQLite connection. The key
 * handlers send keys to whichever overlay side form holds focus, or else to the map's side form
 * and the current child form. The toolbar handlers uncheck sibling items, pick an eGridInfo or
 * eTextType value, and write it to the active network between BeginTrans/SaveForUndo and EndTrans,
 * flagged NET_CHANGED_MAP_SETTINGS. _selectedHCMType, set by HCMChange, decides which HCM variant
 * the HCM buttons map to.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AdditionalClasses;
using Microsoft.Win32;
using SynchroStudio.Models.V12.Core;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using CommonConstants;
using GrapHelpUnit;
using MainViewInterface;
using SynBackgroundFrm;
using SynChildFormUnit;
using SynDevPanelFrm;
using SynMainViewInterface;
using SynMapFrm;
using SynNetworkSUnit;
using SynNodeSUnit;
using viewBase;
using ThemedWindow = DevExpress.Xpf.Core.ThemedWindow;

namespace SynMainFrm
{
    /// <summary>
    /// Interaction logic for TfrmSynchroMain
    /// </summary>
    public partial class TfrmSynchroMain : ThemedWindow, ISynMainView, IMainView
    {
        #region » Public Procedures «

        /// <summary>
        /// When IsSimTrafficLaunch is true, the whole first block is skipped, so the registry,
        /// window position, network disposal and global form references are left as they are.
        /// SendTimeSynchroOpenMetric, the data-module close and the clearing of the two controllers
        /// run in both modes.
        /// </summary>
        public void FormDestroy(object sender, EventArgs e)
        {
            if (!IsSimTrafficLaunch)
            {
                if (FATMSNotificationThread != null)
                {
                    FATMSNotificationThread = null;
                }

                if (SynDevPanelFrm.SynDevPanelFrmUnit.DevPanelFrm != null)
                {
                    SynDevPanelFrm.SynDevPanelFrmUnit.DevPanelFrm = null;
                }

                slProcessTimeList = null;

                if (FViewPorts != null)
                {
                    FViewPorts = null;
                }

                // Opens or creates HKCU\<INISect>\Files60. CreateSubKey returns the existing key
                // if it is already there, so repeated closes overwrite the same value.
                RegistryKey key = Registry.CurrentUser.CreateSubKey(SynNetworkSUnitUnit.INISect).CreateSubKey("Files60");

                if (key == null)
                {
                    key = Registry.CurrentUser.CreateSubKey(SynNetworkSUnitUnit.INISect).CreateSubKey("Files60");
                }

                // LoadedProject and its FileName must still be valid here. The network is disposed
                // only after the name is stored, and the global frmSynchroMain and MainView
                // references are cleared only after that.
                key.SetValue("Current", LoadedProject.FileName);

                // The window geometry is stored under the "Position60" name through
                // GrapHelpUnitUnit, in the same registry area family as the file name above.
                GrapHelpUnitUnit.SaveWindowPosition(this, "Position60");
                FSelectedNodeIdList = null;
                ChildFormPanel = null;

                // The active network is disposed while LoadedProject still refers to it, so any
                // later access through LoadedProject.ActiveNetwork during shutdown reaches a
                // disposed object.
                LoadedProject.ActiveNetwork.Dispose();

                // After these two assignments, code that reaches the main view through
                // SynMainFrmUnit.frmSynchroMain or CommonConstantsUnit.MainView gets null.
                SynMainFrmUnit.frmSynchroMain = null;
                CommonConstants.CommonConstantsUnit.MainView = null;
                // The list is emptied and then released, so any handler that runs after this point
                // and touches FBarVisibleList would throw a NullReferenceException.
                FBarVisibleList.Clear();
                FBarVisibleList = null;

                if (SynTimeTrackerFrm.SynTimeTrackerFrmUnit.frmTimeTracker != null)
                {
                    SynTimeTrackerFrm.SynTimeTrackerFrmUnit.frmTimeTracker = null;
                }

                if (HCM6thCompEngineForm.HCM6thCompEngineFormUnit.frmHCM6thCompEngine != null)
                {
                    HCM6thCompEngineForm.HCM6thCompEngineFormUnit.frmHCM6thCompEngine = null;
                }

                if (HCM7thCompEngineForm.HCM7thCompEngineFormUnit.frmHCM7thCompEngine != null)
                {
                    HCM7thCompEngineForm.HCM7thCompEngineFormUnit.frmHCM7thCompEngine = null;
                }
            }

            // Runs whether or not the simulation-launch mode skipped the cleanup above.
            SendTimeSynchroOpenMetric();

            if (SynMainDM.SynMainDMUnit.dmMain != null)
            {
                // The connection is closed before the module reference is dropped, so the module
                // is not left holding an open SQLite connection.
                SynMainDM.SynMainDMUnit.dmMain.conSqlite.Close();
                SynMainDM.SynMainDMUnit.dmMain = null;
            }

            if (FRecentDocumentsController != null)
            {
                FRecentDocumentsController = null;
            }
            if (FSampleFilesController != null)
            {
                FSampleFilesController = null;
            }
        }

        /// <summary>
        /// Nothing runs until _isFormInitialized is set. Modifiers pick the branch: none handles
        /// function keys, and Ctrl handles Insert, F2 and F4. For any other modifier combination, a
        /// key coming from a TextBox or DevExpress text editor returns early so typing is not taken
        /// over. All other cases fall through to the focus-based dispatch below.
        /// </summary>
        public void FormKeyDown(Object Sender, System.Windows.Input.KeyEventArgs e)
        {
            if (_isFormInitialized)
            {
                if (System.Windows.Input.Keyboard.Modifiers == 0) //No modifier keys
                {
                    switch (e.Key)
                    {
                        // F9 and F10 break without setting Handled, so they still reach the
                        // focused side form or child form below.
                        case Key.F9:
                            break;
                        case Key.F10:
                            break;
                        // Plain F2 opens the map property form as a side panel. Ctrl+F4 further
                        // down makes the same call.
                        case Key.F2:
                            DoOpenPropertyForm(eChildWindow.cwMap, -1, 0, true, TFormView.fvSidePanel);
                            e.Handled = true;
                            break;
                        // These keys are marked handled but are not stopped. Execution continues
                        // past the switch, so the side form or child form still receives them,
                        // with Handled already true.
                        case Key.F3:
                        case Key.F4:
                        case Key.F5:
                        case Key.F6:
                        case Key.F7:
                        case Key.F11:
                            e.Handled = true;
                            break;
                        // F8 runs the intersection-select button's click handler directly, passing
                        // null event args.
                        case Key.F8:
                            IntSelBtnClick(this, null);
                            e.Handled = true;
                            break;
                        // WPF reports F10 as Key.System and puts the real key in SystemKey. Only
                        // that case is marked handled here.
                        case Key.System:
                            if (e.SystemKey == Key.F10)
                            {
                                e.Handled = true;
                            }

                            break;
                        default:
                            break;
                    }
                }
                else if (System.Windows.Input.Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                {
                    // Ctrl+Insert asks for a password. Only a matching entry opens the developer
                    // panel; it is created once and then reused, and InitData refreshes it each
                    // time with the current project and framed node.
                    if (e.Key == Key.Insert)
                    {
                        string pin = "";

                        DelphiFunctions.InputQuery(this, "Enter Password", "\u001FEnter Password", ref pin, true);

                        if (pin == "<DEV_PANEL_PASSWORD>")
                        {
                            if (SynDevPanelFrm.SynDevPanelFrmUnit.DevPanelFrm == null)
                            {
                                SynDevPanelFrm.SynDevPanelFrmUnit.DevPanelFrm = new TDevPanelFrm();
                            }

                            SynDevPanelFrm.SynDevPanelFrmUnit.DevPanelFrm.InitData(FLoadedProject, FFrameNodeId);
                            SynDevPanelFrm.SynDevPanelFrmUnit.DevPanelFrm.Show();
                        }
                    }

                    // Ctrl+Insert also reaches this switch, but it only matches the default case.
                    switch (e.Key)
                    {
                        case Key.F2:
                            // Ctrl+F2 runs the active network's link check with true. Unlike plain
                            // F2, it does not set Handled.
                            LoadedProject.ActiveNetwork.CheckLinks(true);
                            break;
                        case Key.F4:
                            DoOpenPropertyForm(eChildWindow.cwMap, -1, 0, true, TFormView.fvSidePanel);
                            break;
                        default:
                            break;
                    }
                }
                else if (e.OriginalSource is Control)
                {
                    // Reached only when modifiers other than Ctrl are held, for example Shift
                    // alone. Without modifiers or with Ctrl, text editors do not get this early
                    // return.
                    if (((Control)e.OriginalSource) is TextBox || ((Control)e.OriginalSource) is DevExpress.Xpf.Editors.TextEditBase)
                    {
                        return;
                    }
                }

                // Collects each overlay position from vpLeft through vpRight whose form holds the
                // focused control. The loop relies on those enum values being contiguous.
                SetOf<eViewPosition> lOccupiedPositions = new SetOf<eViewPosition>();

                for (eViewPosition eViewPosition = eViewPosition.vpLeft; eViewPosition <= eViewPosition.vpRight; eViewPosition++)
                {
                    if (MVVMOverlayController.IsFormOccupyingPosition(eViewPosition))
                    {
                        if (CommonSystem.CommonSystemUnit.HasFocusedControl(MVVMOverlayController.GetFormAtPosition(eViewPosition)))
                        {
                            lOccupiedPositions.Include(eViewPosition);
                        }

                    }
                }

                // If the right position holds focus it gets the key, even when the left one does
                // too. For example, {vpLeft, vpRight} goes to vpRight. Any non-empty set without
                // vpRight goes to vpLeft.
                if (lOccupiedPositions != new SetOf<eViewPosition>())
                {
                    if (lOccupiedPositions.Contains(eViewPosition.vpRight))
                    {
                        MVVMOverlayController.DoFormKeyDownAtPosition(eViewPosition.vpRight, e);
                    }
                    else
                    {
                        MVVMOverlayController.DoFormKeyDownAtPosition(eViewPosition.vpLeft, e);
                    }
                }
                else if (FChildForms != null)
                {
                    if (!FChildFormIsFullScreen && FChildForms[(int)eChildWindow.cwMap] != null)
                    {
                        ((TMapWnd)FChildForms[(int)eChildWindow.cwMap]).SideFormKeyDown(Sender, e);
                    }

                    if (FChildForms[(int)FCurrentFormType] != null)
                    {
                        FChildForms[(int)FCurrentFormType].FormKeyDown(Sender, e);
                    }
                }
            }
        }

        /// <summary>
        /// Enter (virtual key 13) and line feed (10) are marked handled before anything else, then
        /// the key is passed on to the current child form.
        /// </summary>
        public void FormKeyPress(object Sender, System.Windows.Input.KeyEventArgs e)
        {
            const ushort EnterKeyCode = 13;
            const ushort LineFeedKeyCode = 10;

            if (_isFormInitialized)
            {
                SetOf<eViewPosition> lOccupiedPositions;

                lOccupiedPositions = new SetOf<eViewPosition>();
                // KeyInterop converts the WPF Key to a Win32 virtual-key code, so the numeric
                // constants can be compared against it.
                ushort key = (ushort)KeyInterop.VirtualKeyFromKey(e.Key);

                if (key == EnterKeyCode)
                {
                    e.Handled = true;
                }

                if (key == LineFeedKeyCode)
                {
                    e.Handled = true;
                }

                // This early return comes after Handled is set, so Enter is still marked handled
                // while a text editor has focus; it just is not forwarded.
                if (e.OriginalSource is Control)
                {
                    if (((Control)e.OriginalSource) is TextBox || ((Control)e.OriginalSource) is DevExpress.Xpf.Editors.TextEditBase)
                    {
                        return;
                    }
                }

                for (eViewPosition eViewPosition = eViewPosition.vpLeft; eViewPosition <= eViewPosition.vpRight; eViewPosition++)
                {
                    if (MVVMOverlayController.IsFormOccupyingPosition(eViewPosition))
                    {
                        if (CommonSystem.CommonSystemUnit.HasFocusedControl(MVVMOverlayController.GetFormAtPosition(eViewPosition)))
                        {
                            lOccupiedPositions.Include(eViewPosition);
                        }
                    }
                }

                // There is no null check here, so FChildForms and its slot for FCurrentFormType
                // must be set once _isFormInitialized is true. Otherwise this throws.
                FChildForms[(int)FCurrentFormType].FormKeyPress(Sender, e);
            }
        }

        public void FormKeyUp(object Sender, System.Windows.Input.KeyEventArgs e)
        {
            if (_isFormInitialized)
            {
                // Same precondition as FormKeyPress: the current child form slot must be filled
                // after initialization.
                FChildForms[(int)FCurrentFormType].FormKeyUp(Sender, e);
            }
        }

        public void FormShow(Object Sender)
        {
            // Both HCM edition items are made visible whenever this runs.
            dxbHCM6thEdition.IsVisible = true;
            dxbHCM7thEdition.IsVisible = true;
        }

        /// <summary>
        /// Unchecks every node and link info item first. For giCSFuture and giChDens, it returns
        /// without touching the network if the version check refuses; the items stay unchecked in
        /// that case. Every other value goes straight to the lambda.
        /// </summary>
        public void GridInfoBtn(eGridInfo tg)
        {
            // The lambda opens a transaction and saves an undo snapshot before changing any
            // setting, so a single undo restores the previous info type.
            GridInfoBtn_DoApplyGridInfoToNetwork lDoApplyGridInfoToNetwork = (TGtp) =>
            {
                LoadedProject.ActiveNetwork.BeginTrans(true);
                LoadedProject.SaveForUndo(LoadedProject.ActiveNetwork);

                // Only these seven link values are written to mMapLinkInfoType. Every other value
                // goes to mMapNodeInfoType, including giLinkNone and giLinkSpeed; for example,
                // GridInfoBtn(giLinkSpeed) sets mMapNodeInfoType = giLinkSpeed.
                switch (tg)
                {
                    case eGridInfo.giCs:
                    case eGridInfo.giCSFuture:
                    case eGridInfo.giChDens:
                    case eGridInfo.giChDensFuture:
                    case eGridInfo.giDensity:
                    case eGridInfo.giDensFuture:
                    case eGridInfo.giDSR:
                        LoadedProject.ActiveNetwork.mMapLinkInfoType = TGtp;
                        break;

                    default:
                        LoadedProject.ActiveNetwork.mMapNodeInfoType = TGtp;
                        break;
                }

                // Records a map-settings change before EndTrans closes the transaction opened at
                // the start of the lambda.
                LoadedProject.ActiveNetwork.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum>(
                    NetworkChangeEnumsSetEnum.NET_CHANGED_MAP_SETTINGS));
                LoadedProject.ActiveNetwork.EndTrans(default(SetOf<EFlagsEnum>));
            };

            dxbLinkSpeed.IsChecked = false;
            dxbCF.IsChecked = false;
            dxbNCF.IsChecked = false;
            dxbLinkLength.IsChecked = false;
            dxbVolBalance.IsChecked = false;
            dxbLinkDistance.IsChecked = false;
            dxbLocks.IsChecked = false;
            dxbNodeNumbers.IsChecked = false;
            dxbZones.IsChecked = false;
            dxbCyclesGI.IsChecked = false;
            dxbNCyclesGI.IsChecked = false;
            dxbDelaysGI.IsChecked = false;
            dxbLOSInfo.IsChecked = false;
            dxbShowICU.IsChecked = false;
            dxbScoreBtn.IsChecked = false;
            dxbNoInfo.IsChecked = false;
            dxbHCMIntDelay.IsChecked = false;
            dxbHCMLOSNode.IsChecked = false;

            // Only giCSFuture and giChDens are gated by the version check. giCs and giChDensFuture
            // pass through unchecked.
            switch(tg)
            {
                case eGridInfo.giCSFuture:
                case eGridInfo.giChDens:
                    {
                        if (NetworkUnitUnit.NotAllowedForVersionMessage(true))
                        {
                            return;
                        }

                        break;
                    }

                default:
                    break;
            }

            lDoApplyGridInfoToNetwork(tg);
        }

        /// <summary>
        /// Sender must be a BarCheckItem, because the cast below throws for anything else. A sender
        /// that is none of the three edition items leaves _selectedHCMType unchanged but still
        /// becomes the checked item.
        /// </summary>
        public void HCMChange(Object Sender, ItemClickEventArgs e)
        {
            dxbHCM7thEdition.IsChecked = false;
            dxbHCM6thEdition.IsChecked = false;
            dxbHCM2010.IsChecked = false;

            if (Sender == dxbHCM7thEdition)
            {
                _selectedHCMType = HCMType.HCM7th;
            }
            else if (Sender == dxbHCM6thEdition)
            {
                _selectedHCMType = HCMType.HCM6th;
            }
            else if (Sender == dxbHCM2010)
            {
                _selectedHCMType = HCMType.HCM2010;
            }

            BarCheckItem menuItem = (BarCheckItem)Sender;
            DoUpdateSplitButton(menuItem);
            menuItem.IsChecked = true;

            if (FSplitButtonHCMIntersectionResults != null)
            {
                // Each existing HCM results split button goes back through DiagramChange. If that
                // button is unchecked, the diagram is reset to ttNone; otherwise the diagram items
                // are cleared and that button is re-checked.
                DiagramChange(FSplitButtonHCMIntersectionResults, null);
            }

            if (FSplitButtonHCMMovementResults != null)
            {
                DiagramChange(FSplitButtonHCMMovementResults, null);
            }

            // Runs after the selection is stored, so it uses the edition just chosen.
            OpenSelectedHCMWindow();
        }

        /// <summary>
        /// The wait cursor is cleared in finally, even if the network update throws. Unchecking an
        /// item sets ttNone and points the lane-movement split button at dxbLaneMovementNone.
        /// Checking an item clears all the diagram items, re-checks the sender and maps it to an
        /// eTextType.
        /// </summary>
        public void DiagramChange(Object Sender, ItemClickEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Wait;

            try
            {
                LoadedProject.ActiveNetwork.BeginTrans(true);
                LoadedProject.SaveForUndo(LoadedProject.ActiveNetwork);

                if (((BarCheckItem)Sender).IsChecked == false)
                {
                    LoadedProject.ActiveNetwork.mMapDiagramType = eTextType.ttNone;
                    DoUpdateSplitButton(dxbLaneMovementNone);
                }
                else
                {
                    dxbMovementArrows.IsChecked = false;
                    dxbVolDiagBtn.IsChecked = false;
                    dxbAdjFlow.IsChecked = false;
                    dxbSOG.IsChecked = false;
                    dxbSOY.IsChecked = false;
                    dxbShowSplits.IsChecked = false;
                    dxbShowVC.IsChecked = false;
                    dxbDelayLG.IsChecked = false;
                    dxbTextLOS.IsChecked = false;
                    dxbPhaseBtn.IsChecked = false;
                    dxbLaneMovementNone.IsChecked = false;
                    dxbHCMDelayApp.IsChecked = false;
                    dxbHCMLosApp.IsChecked = false;
                    dxbHCMVC.IsChecked = false;
                    dxbNoText.IsChecked = false;
                    ((BarCheckItem)Sender).IsChecked = true;

                    if (Sender == dxbMovementArrows)
                    {
                        LoadedProject.ActiveNetwork.mMapDiagramType = eTextType.ttLanes;
                    }
                    else if (Sender == dxbVolDiagBtn)
                    {
                        LoadedProject.ActiveNetwork.mMapDiagramType = eTextType.ttVolumes;
                    }
                    else if (Sender == dxbAdjFlow)
                    {
                        LoadedProject.ActiveNetwork.mMapDiagramType = eTextType.ttFlow;
                    }
                    else if (Sender == dxbSOG)
                    {
                        LoadedProject.ActiveNetwork.mMapDiagramType = eTextType.ttGreen;
                    }
                    else if (Sender == dxbSOY)
                    {
                        LoadedProject.ActiveNetwork.mMapDiagramType = eTextType.ttYellow;
                    }
                    else if (Sender == dxbShowSplits)
                    {
                        LoadedProject.ActiveNetwork.mMapDiagramType = eTextType.ttSplit;
                    }
                    else if (Sender == dxbShowVC)
                    {
                        LoadedProject.ActiveNetwork.mMapDiagramType = eTextType.ttVC;
                    }
                    else if (Sender == dxbDelayLG)
                    {
                        LoadedProject.ActiveNetwork.mMapDiagramType = eTextType.ttDelay;
                    }
                    else if (Sender == dxbTextLOS)
                    {
                        LoadedProject.ActiveNetwork.mMapDiagramType = eTextType.ttLOS;
                    }
                    else if (Sender == dxbPhaseBtn)
                    {
                        LoadedProject.ActiveNetwork.mMapDiagramType = eTextType.ttPhase;
                    }
                    else if (Sender == dxbNoText)
                    {
                        LoadedProject.ActiveNetwork.mMapDiagramType = eTextType.ttNone;
                    }
                    else if (Sender == dxbHCMDelayApp)
                    {
                        // The three HCM items map by edition. For example, with _selectedHCMType =
                        // HCM6th, dxbHCMDelayApp gives ttHCM6thDelay. An edition outside these
                        // cases leaves the diagram type unchanged.
                        switch (_selectedHCMType)
                        {
                            case HCMType.HCM7th:
                                LoadedProject.ActiveNetwork.mMapDiagramType = eTextType.ttHCM7thDelay;
                                break;
                            case HCMType.HCM6th:
                                LoadedProject.ActiveNetwork.mMapDiagramType = eTextType.ttHCM6thDelay;
                                break;
                            case HCMType.HCM2010:
                                LoadedProject.ActiveNetwork.mMapDiagramType = eTextType.ttHCM2010Delay;
                                break;
                        }
                    }
                    else if (Sender == dxbHCMLosApp)
                    {
                        switch (_selectedHCMType)
                        {
                            case HCMType.HCM7th:
                                LoadedProject.ActiveNetwork.mMapDiagramType = eTextType.ttHCM7thLOS;
                                break;
                            case HCMType.HCM6th:
                                LoadedProject.ActiveNetwork.mMapDiagramType = eTextType.ttHCM6thLOS;
                                break;
                            case HCMType.HCM2010:
                                LoadedProject.ActiveNetwork.mMapDiagramType = eTextType.ttHCM2010LOS;
                                break;
                        }
                    }
                    else if (Sender == dxbHCMVC)
                    {
                        switch (_selectedHCMType)
                        {
                            case HCMType.HCM7th:
                                LoadedProject.ActiveNetwork.mMapDiagramType = eTextType.ttHCM7thVC;
                                break;
                            case HCMType.HCM6th:
                                LoadedProject.ActiveNetwork.mMapDiagramType = eTextType.ttHCM6thVC;
                                break;
                            case HCMType.HCM2010:
                                LoadedProject.ActiveNetwork.mMapDiagramType = eTextType.ttHCM2010VC;
                                break;
                        }
                    }

                    DoUpdateSplitButton((BarCheckItem)Sender);
                }

                // Some diagram types also set the node info type, and this is checked against
                // whatever value is current, not only the one set just above. ttDelay (from
                // dxbDelayLG) sets giIntDelay, and the three cycle types set giCycles. The info
                // check items are not touched here.
                switch (LoadedProject.ActiveNetwork.mMapDiagramType)
                {
                    case eTextType.ttCycles:
                    case eTextType.ttCyclesLimit:
                    case eTextType.ttVolDivCycle:
                        LoadedProject.ActiveNetwork.mMapNodeInfoType = eGridInfo.giCycles;
                        break;
                    case eTextType.ttDelay:
                        LoadedProject.ActiveNetwork.mMapNodeInfoType = eGridInfo.giIntDelay;
                        break;
                }

                LoadedProject.ActiveNetwork.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum>(
                    NetworkChangeEnumsSetEnum.NET_CHANGED_MAP_SETTINGS));
                LoadedProject.ActiveNetwork.EndTrans(default(SetOf<EFlagsEnum>));
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Refused in light mode. Frame data is saved first, so the background window is shown
        /// against the network with the pending frame edits applied.
        /// </summary>
        public void ImportBackground1Click(object Sender, ItemClickEventArgs e)
        {
            if (NetworkUnitUnit.NotAllowedForLightMessage(true))
            {
                return;
            }

            DoFrameSaveData();

            TBackgroundWnd lBackgroundWnd = new TBackgroundWnd();
            lBackgroundWnd.Owner = this;
            lBackgroundWnd.Show(LoadedProject.ActiveNetwork);

            // Afterwards, the child form in slot 2 refreshes its UI if it exists.
            if (FChildForms[2] != null)
            {
                FChildForms[2].UpdateUI();
            }
        }

        /// <summary>
        /// Maps each toolbar sender to its stored split button and clicks it, then resets the
        /// default. If the stored button is null, the sender is simply unchecked instead.
        /// </summary>
        public void SplitButtonClick(Object Sender, ItemClickEventArgs e)
        {
            SplitButtonClick_DoClickSplitButton lDoClickSplitButton = (TSplitButton) =>
            {
                if (TSplitButton != null)
                {
                    TSplitButton.PerformClick();
                    DoSetSplitButtonDefault(Sender);
                }
                else if (Sender is BarSplitCheckItem barSplitCheckItem)
                {
                    barSplitCheckItem.IsChecked = false;
                }
                else if (Sender is BarCheckItem barCheckItem)
                {
                    barCheckItem.IsChecked = false;
                }
            };

            if (Sender == dxbHCMIntersectionResults)
            {
                lDoClickSplitButton(FSplitButtonHCMIntersectionResults);
                return;
            }

            if (Sender == dxbHCMMovementResults)
            {
                lDoClickSplitButton(FSplitButtonHCMMovementResults);
                return;
            }

            if (Sender == dxbLink)
            {
                lDoClickSplitButton(FSplitButtonLink);
                return;
            }

            // The two "none" items skip the split buttons and clear the info type directly:
            // dxbLinkNone gives giLinkNone and dxbNodeNone gives giNone.
            if (Sender == dxbLinkNone)
            {
                GridInfoBtn(eGridInfo.giLinkNone);
                DoUpdateSplitButton((BarCheckItem)Sender);
                return;
            }

            if (Sender == dxbNode)
            {
                lDoClickSplitButton(FSplitButtonNode);
                return;
            }

            if (Sender == dxbNodeNone)
            {
                GridInfoBtn(eGridInfo.giNone);
                DoUpdateSplitButton((BarCheckItem)Sender);
                return;
            }

            // Both lane-movement items drive the same split button.
            if (Sender == dxbLaneMovement || Sender == dxbLaneMovementNone)
            {
                lDoClickSplitButton(FSplitButtonLaneMovement);
                return;
            }
        }

        /// <summary>
        /// Unchecking a link item (speed, CF, NCF, length, volume balance, distance) resets to
        /// giLinkNone; unchecking any other item resets to giNone. Checking maps the sender to a
        /// value through the two chains below. Since the senders are distinct objects, at most one
        /// GridInfoBtn call runs, and it unchecks every info item, the sender included.
        /// </summary>
        public void InfoBtnClick(Object Sender, ItemClickEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Wait;

            try
            {
                if (((BarCheckItem)Sender).IsChecked == false)
                {
                    if (Sender == dxbLinkSpeed || Sender == dxbCF || Sender == dxbNCF ||
                        Sender == dxbLinkLength || Sender == dxbVolBalance || Sender == dxbLinkDistance)
                    {
                        GridInfoBtn(eGridInfo.giLinkNone);
                    }
                    else
                    {
                        GridInfoBtn(eGridInfo.giNone);
                    }

                    DoUpdateSplitButton((BarCheckItem)Sender);
                    return;
                }

                if (Sender == dxbLinkSpeed)
                {
                    GridInfoBtn(eGridInfo.giLinkSpeed);
                }
                else if (Sender == dxbCF)
                {
                    GridInfoBtn(eGridInfo.giCFCurrent);
                }
                else if (Sender == dxbNCF)
                {
                    GridInfoBtn(eGridInfo.giCFNatural);
                }
                else if (Sender == dxbLinkLength)
                {
                    GridInfoBtn(eGridInfo.giLinkLength);
                }
                else if (Sender == dxbVolBalance)
                {
                    GridInfoBtn(eGridInfo.giVolBal);
                }
                else if (Sender == dxbLinkDistance)
                {
                    GridInfoBtn(eGridInfo.giDST);
                }
                else if (Sender == dxbLocks)
                {
                    GridInfoBtn(eGridInfo.giLocks);
                }
                else if (Sender == dxbNodeNumbers)
                {
                    GridInfoBtn(eGridInfo.giNodeNumber);
                }
                else if (Sender == dxbZones)
                {
                    GridInfoBtn(eGridInfo.giZones);
                }
                else if (Sender == dxbCyclesGI)
                {
                    GridInfoBtn(eGridInfo.giCycles);
                }
                else if (Sender == dxbNCyclesGI)
                {
                    GridInfoBtn(eGridInfo.giNatCycles);
                }
                else if (Sender == dxbDelaysGI)
                {
                    GridInfoBtn(eGridInfo.giIntDelay);
                }

                // dxbNodeNone and dxbNoInfo both map to giNone.
                if (Sender == dxbLOSInfo)
                {
                    GridInfoBtn(eGridInfo.giLOS);
                }
                else if (Sender == dxbShowICU)
                {
                    GridInfoBtn(eGridInfo.giICU);
                }
                else if (Sender == dxbNodeNone)
                {
                    GridInfoBtn(eGridInfo.giNone);
                }
                else if (Sender == dxbScoreBtn)
                {
                    GridInfoBtn(eGridInfo.giScore);
                }
                else if (Sender == dxbNoInfo)
                {
                    GridInfoBtn(eGridInfo.giNone);
                }
                else if (Sender == dxbHCMIntDelay)
                {
                    // HCM node items follow the selected edition. For example, with HCM7th,
                    // dxbHCMLOSNode gives giHCM7thLOSNode.
                    switch (_selectedHCMType)
                    {
                        case HCMType.HCM7th: GridInfoBtn(eGridInfo.giHCM7thIntDelay); break;
                        case HCMType.HCM6th: GridInfoBtn(eGridInfo.giHCM6thIntDelay); break;
                        case HCMType.HCM2010: GridInfoBtn(eGridInfo.giHCM2010IntDelay); break;
                    }
                }
                else if (Sender == dxbHCMLOSNode)
                {
                    switch (_selectedHCMType)
                    {
                        case HCMType.HCM7th: GridInfoBtn(eGridInfo.giHCM7thLOSNode); break;
                        case HCMType.HCM6th: GridInfoBtn(eGridInfo.giHCM6thLOSNode); break;
                        case HCMType.HCM2010: GridInfoBtn(eGridInfo.giHCM2010LOSNode); break;
                    }
                }

                DoUpdateSplitButton((BarCheckItem)Sender);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// This function should toggle the node between being main street east/west or main street north/south.
        /// Node should be an intersection and not an approach of the intersection.
        /// </summary>
        public void IntersectiontoEastWest1Click(object Sender, ItemClickEventArgs e)
        {
            // The version check comes first, then frame data is saved. The toggle applies only
            // when a node is framed and no approach is selected, so FFrameNodeId must be non-zero
            // and FFrameApproachId zero.
            if (NetworkUnitUnit.NotAllowedForVersionMessage(true))
            {
                return;
            }

            DoFrameSaveData();

            if (FFrameNodeId == 0 || FFrameApproachId != 0)
            {
                return;
            }

            // The framed node is cast to TCIntersection, which throws if the node is some other
            // type.
            TCIntersection lActiveNode = ((TCIntersection)LoadedProject.ActiveNetwork.NetNode(FFrameNodeId));
            // North-south is the default; only miIntEW selects east-west, so any other sender
            // produces north-south.
            SIM_MainStreetOrientationEnum lOrientation = SIM_MainStreetOrientationEnum.MAIN_NORTH_SOUTH;

            if (Sender == miIntEW)
            {
                lOrientation = SIM_MainStreetOrientationEnum.MAIN_EAST_WEST;
            }

            // Only signal nodes are switched. Both the HCM6th and HCM7th units get the same
            // orientation so that the two editions agree.
            if (lActiveNode is TCSignal)
            {
                HCM6thForm.HCM6thFormUnit.SwitchNodeMainStreetOrientation((TSSignal)lActiveNode, lOrientation);
                HCM7thForm.HCM7thFormUnit.SwitchNodeMainStreetOrientation((TSSignal)lActiveNode, lOrientation);
            }
        }
        #endregion
    }
}
