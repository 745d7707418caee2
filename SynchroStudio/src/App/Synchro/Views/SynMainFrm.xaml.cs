/*
 * Routes keyboard input and handles ribbon commands for the main network window. The key-down,
 * key-press and key-up handlers do nothing until _isFormInitialized is set. Key-down first acts on
 * plain function keys and Control shortcuts, then passes the event to the overlay form that holds
 * keyboard focus, or else to the map side form and the current child form in FChildForms. The
 * grid-info and diagram handlers change map settings on the active network inside
 * BeginTrans/SaveForUndo … EndTrans and flag NET_CHANGED_MAP_SETTINGS, so each choice is one
 * undoable step. HCMChange stores the chosen edition in _selectedHCMType, which DiagramChange
 * reads to pick the delay, LOS or VC text type, and SplitButtonClick replays the item each split
 * button remembers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Ribbon;
using log4net;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Interfaces;



namespace SynchroStudio.Synchro.Views
{
    public partial class SynMainFrm : ThemedWindow, ISynMainView
    {
        public void FormKeyDown(object Sender, KeyEventArgs e)
        {
            // Before initialization every key is ignored, so the overlay controller and child
            // forms are never touched before they are ready.
            if (_isFormInitialized)
            {
                // Setting e.Handled in this switch does not stop the method: after the switch, the
                // same event is still passed on to the focused overlay form or to the child forms
                // below.
                if (Keyboard.Modifiers == ModifierKeys.None)
                    switch (e.Key)
                    {
                        case Key.F2:
                            // Plain F2 opens the map property form. Control+F4 makes the same
                            // call.
                            this.DoOpenPropertyForm(eChildWindow.cwMap, -1, 0, true, TFormView.fvUseCurrent);
                            e.Handled = true;
                            break;
                        case Key.F5:

                            // F5 only acts when a node is selected (FFrameNodeId not 0). The
                            // node's runtime type decides the action: a SynSignal node opens
                            // timing and a SynUnsig node opens signing.
                            if (FFrameNodeId != 0)
                            {
                                // The cast to CoreNetwork is needed to reach NetNode. If the
                                // active network is of another type, this throws
                                // InvalidCastException.
                                var intersection = ((CoreNetwork)LoadedProject.ActiveNetwork).NetNode(FFrameNodeId);
                                if (intersection is SynchroStudioCore.Synchro.SynSignal)
                                {
                                    TimingBtnClick(this, null);
                                }

                                else if (intersection is SynchroStudioCore.Synchro.SynUnsig)
                                {
                                    SigningBtnClick(this, null);
                                }
                            }

                            // F5 is marked handled even when no node is selected or the node is of
                            // neither type.
                            e.Handled = true;
                            break;
                        case Key.F8:
                            IntSelBtnClick(this, null);
                            e.Handled = true;
                            break;
                        // F9 and F10 are left unhandled, so other handlers and the default
                        // processing still see them.
                        case Key.F9: break;
                        case Key.F10: break;
                        case Key.F7: 
                        case Key.F11: 
                        case Key.F4: 
                        case Key.F6: 
                        // These keys are swallowed with no action of their own, which keeps them
                        // out of default WPF key handling.
                        case Key.F3:

                            e.Handled = true;
                            break;
                        case Key.System:
                            // WPF reports F10 as Key.System, with the real key in SystemKey.
                            // Marking it handled stops the default system-key behaviour for F10.
                            if (e.SystemKey == Key.F10) e.Handled = true;
                            break;
                    }

                else if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                {
                    // Control+Insert asks for a password and opens the developer panel only on an
                    // exact match. The switch below still runs for the same key.
                    if (e.Key == Key.Insert)
                    {
                        // Starts empty and is filled through the ref parameter by InputQuery.
                        string Password = "";

                        this.InputQuery("Enter Password", "\u001FEnter Password", ref Password, true);

                        if (Password == "<DEV_PANEL_PASSWORD>")
                        {
                            // The panel is created on first use and kept in a static field, so
                            // later matches reuse the same window.
                            if (SynDevPanelFrmUnit.DevPanelFrm == null)
                                SynDevPanelFrmUnit.DevPanelFrm = new SynDevPanelFrm();
                            // InitData runs on every open, so the reused panel shows the current
                            // project and frame node.
                            SynDevPanelFrmUnit.DevPanelFrm.InitData(FLoadedProject, FFrameNodeId);
                            SynDevPanelFrmUnit.DevPanelFrm.Show();
                        }
                    }

                    // HasFlag means Control combined with other modifiers, such as
                    // Control+Shift+F2, also lands here.
                    switch (e.Key)
                    {
                        case Key.F2:
                            LoadedProject.ActiveNetwork.CheckLinks(true);
                            break;
                        case Key.F4:
                            DoOpenPropertyForm(eChildWindow.cwMap, -1, 0, true, TFormView.fvUseCurrent);
                            break;
                    }
                }
                else if (e.OriginalSource is TextBox || e.OriginalSource is DevExpress.Xpf.Editors.TextEditBase)
                {
                    //stop!
                    return;
                }


                // check to see which position the focused Form is in
                SetOf<eViewPosition> positionsFilled = new SetOf<eViewPosition>();

                // Walks every eViewPosition value from Center up to vpLeft in numeric order. A
                // position counts only when a form occupies it and keyboard focus is inside that
                // form.
                for (eViewPosition ePosition = eViewPosition.Center; ePosition <= eViewPosition.vpLeft; ePosition++)
                {
                    if (MVVMOverlayController.IsFormOccupyingPosition(ePosition) && MVVMOverlayController.GetFormAtPosition(ePosition).IsKeyboardFocusWithin)
                    {
                        positionsFilled.Include(ePosition);
                    }
                }

                if (positionsFilled != default(SetOf<eViewPosition>))
                {
                    // The left form takes priority. If it has focus the key goes only to it.
                    // Otherwise the key goes to the Center form, even if the focused position was
                    // another one.
                    if (positionsFilled.Contains(eViewPosition.vpLeft))
                    {
                        this.MVVMOverlayController.DoFormKeyDownAtPosition(eViewPosition.vpLeft, e);
                    }
                    else
                    {
                        this.MVVMOverlayController.DoFormKeyDownAtPosition(eViewPosition.Center, e);
                    }
                }
                else if ((FChildForms != null))
                {
                    // With no focused overlay, the map side form receives the key first, unless a
                    // child form is full screen. The current child form then receives the same
                    // event, so both can act on one key.
                    if (!this.FChildFormIsFullScreen && FChildForms[(int)eChildWindow.cwMap] != null)
                    {
                        ((SynMapFrm)FChildForms[(int)eChildWindow.cwMap]).SideFormKeyDown(Sender, e);
                    };

                    // FChildForms is indexed by the eChildWindow value cast to int.
                    if (FChildForms[(int)FCurrentFormType] != null)
                    {
                        FChildForms[(int)FCurrentFormType].FormKeyDown(Sender, e);
                    };
                }
            }
        }

        public void FormKeyPress(object Sender, KeyEventArgs e)
        {
            if (_isFormInitialized)
            {
                SetOf<eViewPosition> positionsFilled = new SetOf<eViewPosition>();
                // Converts the WPF Key to its Win32 virtual-key code so it can be compared with
                // numeric codes.
                UInt16 nwKey = (UInt16)KeyInterop.VirtualKeyFromKey(e.Key);

                // These codes are marked handled before the text-editor check, so they stay
                // handled even when the method returns early below.
                if (nwKey == 13)
                {
                    e.Handled = true;
                }

                if (nwKey == 10)
                {
                    e.Handled = true;
                }

                // Text boxes and editors keep their keys, with one exception: a ComboBoxEdit whose
                // IsTextEditable is false. For such a combo, aVal is not null and the condition is
                // false, so the key goes on to the child form.
                if (e.OriginalSource is TextBox || e.OriginalSource is DevExpress.Xpf.Editors.TextEditBase)
                {
                    var aVal = e.OriginalSource as DevExpress.Xpf.Editors.ComboBoxEdit;

                    if (aVal == null || (aVal != null && aVal.IsTextEditable == true))
                    {
                        //stop!
                        return;
                    }
                }

                // Same focus scan over the overlay positions as in FormKeyDown.
                for (eViewPosition ePosition = eViewPosition.Center; ePosition <= eViewPosition.vpLeft; ePosition++)
                {
                    if (MVVMOverlayController.IsFormOccupyingPosition(ePosition) && MVVMOverlayController.GetFormAtPosition(ePosition).IsKeyboardFocusWithin)
                    {
                        positionsFilled.Include(ePosition);
                    }
                }


                // The key press goes only to the current child form. Once initialized, FChildForms
                // and its FCurrentFormType entry must be set, because no null check is made here.
                FChildForms[(int)FCurrentFormType].FormKeyPress(Sender, e);
            }
        }

        public void FormKeyUp(object Sender, KeyEventArgs e)
        {
            if (_isFormInitialized)
            {
                // Key-up needs the same precondition as key-press and goes only to the current
                // child form.
                FChildForms[(int)FCurrentFormType].FormKeyUp(Sender, e);
            }
        }

        /// <summary>
        /// Makes both edition items on the ribbon visible when the window is shown.
        /// </summary>
        public void FormShow(object Sender)
        {
            dxbHCM6thEdition.IsVisible = true;
            dxbHCM7thEdition.IsVisible = true;
        }

        public void GridInfoBtn(eGridInfo tg)
        {
            // The local delegate holds the network change. It is defined first and called only at
            // the end, after the licence check has passed.
            GridInfoBtn_DoApplyGridInfoToNetwork DoApplyGridInfoToNetwork = delegate(eGridInfo aTG)
            {
                // BeginTrans comes before SaveForUndo, so the undo snapshot is taken inside the
                // transaction and before the info type changes. EndTrans closes the transaction.
                LoadedProject.ActiveNetwork.BeginTrans(true);
                LoadedProject.SaveForUndo(LoadedProject.ActiveNetwork);

                // Link-related values set the link info type and every other value sets the node
                // info type. For example, giLinkSpeed changes mMapLinkInfoType, while giLOS
                // changes mMapNodeInfoType.
                switch (tg)
                {

                    case eGridInfo.giLinkNone:
                    case eGridInfo.giLinkSpeed:
                    case eGridInfo.giCFCurrent:
                    case eGridInfo.giCFNatural:
                    case eGridInfo.giLinkLength:
                    case eGridInfo.giVolBal:
                    case eGridInfo.giVolBalByType:
                    case eGridInfo.giDST:
                        LoadedProject.ActiveNetwork.mMapLinkInfoType = aTG;
                        break;
                    default:
                        LoadedProject.ActiveNetwork.mMapNodeInfoType = aTG;
                        break;
                }

                // Records the kind of change in the network's current changes before the
                // transaction ends.
                this.LoadedProject.ActiveNetwork.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum>(NetworkChangeEnumsSetEnum.NET_CHANGED_MAP_SETTINGS));


                LoadedProject.ActiveNetwork.EndTrans();
            };

            // Every grid-info check item is cleared, including the one that was clicked. Nothing
            // in this method checks one again.
            dxbLinkSpeed.IsChecked = false;
            dxbCF.IsChecked = false;
            dxbNCF.IsChecked = false;
            dxbLinkLength.IsChecked = false;
            dxbVolBalance.IsChecked = false;
            dxbVolBalanceByType.IsChecked = false;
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
            switch (tg)
            {


                // Only giCFNatural and giLinkLength need a licence check. When
                // NotAllowedForVersionMessage returns true, the method returns without changing
                // the network, and the items stay cleared.
                case eGridInfo.giCFNatural:
                case eGridInfo.giLinkLength:
                    if (CommonLicensingUnit.NotAllowedForVersionMessage(true))
                    {
                        return;
                    }

                    break;
            }

            DoApplyGridInfoToNetwork(tg);
        }

        public void HCMChange(object Sender, ItemClickEventArgs e)
        {
            // All three edition items are cleared and only the sender is checked again, so they
            // behave like radio buttons.
            dxbHCM7thEdition.IsChecked = false;
            dxbHCM6thEdition.IsChecked = false;
            dxbHCM2010.IsChecked = false;

            if (Sender == dxbHCM7thEdition)
            {
                _selectedHCMType = HCMType.HCM7th;
            }
            else if (Sender == this.dxbHCM6thEdition)
            {
                _selectedHCMType = HCMType.HCM6th;
            }
            else if (Sender == this.dxbHCM2010)
            {
                _selectedHCMType = HCMType.HCM2010;
            }

            // The sender must be a BarCheckItem, otherwise this cast throws.
            var sender = (BarCheckItem)Sender;

            this.DoUpdateSplitButton(sender);

            sender.IsChecked = true;

            // Re-runs DiagramChange for each remembered HCM split item, so map text already chosen
            // switches to the variant of the new edition.
            if (this.FSplitButtonHCMIntersectionResults != null)
            {
                this.DiagramChange(this.FSplitButtonHCMIntersectionResults, null);
            }

            if (this.FSplitButtonHCMMovementResults != null)
            {
                this.DiagramChange(this.FSplitButtonHCMMovementResults, null);
            }

            // Runs last, after _selectedHCMType and the diagram text have been updated.
            this.OpenSelectedHCMWindow();
        }

        public void DiagramChange(object Sender, ItemClickEventArgs e)
        {
            // The wait cursor is shown for the whole change, and the finally block restores it
            // even if an exception is thrown.
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            try
            {
                this.LoadedProject.ActiveNetwork.BeginTrans(true);
                this.LoadedProject.SaveForUndo(this.LoadedProject.ActiveNetwork);

                // Unchecking the active item turns map text off and shows dxbLaneMovementNone as
                // the split button's current item.
                if (((BarCheckItem)Sender).IsChecked == !true)
                {
                    this.LoadedProject.ActiveNetwork.mMapDiagramType = eTextType.ttNone;
                    this.DoUpdateSplitButton(this.dxbLaneMovementNone);
                }
                else
                {
                    // Every diagram item is cleared and then the sender is checked again, so only
                    // one diagram item is checked at a time.
                    this.dxbMovementArrows.IsChecked = false;
                    this.dxbVolDiagBtn.IsChecked = false;
                    this.dxbDevVolBtn.IsChecked = false;
                    this.dxbAdjFlow.IsChecked = false;
                    this.dxbSOG.IsChecked = false;
                    this.dxbSOY.IsChecked = false;
                    this.dxbShowSplits.IsChecked = false;
                    this.dxbShowVC.IsChecked = false;
                    this.dxbDelayLG.IsChecked = false;
                    this.dxbTextLOS.IsChecked = false;
                    this.dxbPhaseBtn.IsChecked = false;
                    this.dxbLaneMovementNone.IsChecked = false;
                    this.dxbDSTMovementBtn.IsChecked = false;
                    this.dxbHCMDelayApp.IsChecked = false;
                    this.dxbHCMLosApp.IsChecked = false;
                    this.dxbHCMVC.IsChecked = false;
                    this.dxbNoText.IsChecked = false;

                    ((BarCheckItem)Sender).IsChecked = true;

                    if (Sender == dxbMovementArrows)
                    {
                        this.LoadedProject.ActiveNetwork.mMapDiagramType = eTextType.ttLanes;
                    }
                    else if (Sender == dxbVolDiagBtn)
                    {
                        this.LoadedProject.ActiveNetwork.mMapDiagramType = eTextType.ttVolumes;
                    }
                    else if (Sender == dxbDevVolBtn)
                    {
                        this.LoadedProject.ActiveNetwork.mMapDiagramType = eTextType.ttDevVolumes;
                    }
                    else if (Sender == dxbAdjFlow)
                    {
                        this.LoadedProject.ActiveNetwork.mMapDiagramType = eTextType.ttFlow;
                    }
                    else if (Sender == dxbSOG)
                    {
                        this.LoadedProject.ActiveNetwork.mMapDiagramType = eTextType.ttGreen;
                    }
                    else if (Sender == dxbSOY)
                    {
                        this.LoadedProject.ActiveNetwork.mMapDiagramType = eTextType.ttYellow;
                    }
                    else if (Sender == dxbShowSplits)
                    {
                        this.LoadedProject.ActiveNetwork.mMapDiagramType = eTextType.ttSplit;
                    }
                    else if (Sender == dxbShowVC)
                    {
                        this.LoadedProject.ActiveNetwork.mMapDiagramType = eTextType.ttVC;
                    }
                    else if (Sender == dxbDelayLG)
                    {
                        this.LoadedProject.ActiveNetwork.mMapDiagramType = eTextType.ttDelay;
                    }
                    else if (Sender == dxbTextLOS)
                    {
                        this.LoadedProject.ActiveNetwork.mMapDiagramType = eTextType.ttLOS;
                    }
                    else if (Sender == dxbPhaseBtn)
                    {
                        this.LoadedProject.ActiveNetwork.mMapDiagramType = eTextType.ttPhase;
                    }
                    else if (Sender == dxbDSTMovementBtn)
                    {
                        this.LoadedProject.ActiveNetwork.mMapDiagramType = eTextType.ttDST;
                    }
                    else if (Sender == dxbHCMDelayApp)
                    {
                        // The text type follows the edition stored by HCMChange. If
                        // _selectedHCMType holds none of the three cases, mMapDiagramType keeps
                        // its previous value.
                        switch (_selectedHCMType)
                        {

                            case HCMType.HCM7th:
                                {
                                    this.LoadedProject.ActiveNetwork.mMapDiagramType = eTextType.ttHCM7thDelay;
                                    break;
                                }

                            case HCMType.HCM6th:
                                {
                                    this.LoadedProject.ActiveNetwork.mMapDiagramType = eTextType.ttHCM6thDelay;
                                    break;
                                }

                            case HCMType.HCM2010:
                                {
                                    this.LoadedProject.ActiveNetwork.mMapDiagramType = eTextType.ttHCM2010Delay;
                                    break;
                                }

                        }
                    }
                    else if (Sender == dxbHCMLosApp)
                    {
                        switch (_selectedHCMType)
                        {

                            case HCMType.HCM7th:
                                {
                                    this.LoadedProject.ActiveNetwork.mMapDiagramType = eTextType.ttHCM7thLOS;
                                    break;
                                }

                            case HCMType.HCM6th:
                                {
                                    this.LoadedProject.ActiveNetwork.mMapDiagramType = eTextType.ttHCM6thLOS;
                                    break;
                                }

                            case HCMType.HCM2010:
                                {
                                    this.LoadedProject.ActiveNetwork.mMapDiagramType = eTextType.ttHCM2010LOS;
                                    break;
                                }

                        }
                    }
                    else if (Sender == dxbHCMVC)
                    {
                        switch (_selectedHCMType)
                        {

                            case HCMType.HCM7th:
                                {
                                    this.LoadedProject.ActiveNetwork.mMapDiagramType = eTextType.ttHCM7thVC;
                                    break;
                                }

                            case HCMType.HCM6th:
                                {
                                    this.LoadedProject.ActiveNetwork.mMapDiagramType = eTextType.ttHCM6thVC;
                                    break;
                                }

                            case HCMType.HCM2010:
                                {
                                    this.LoadedProject.ActiveNetwork.mMapDiagramType = eTextType.ttHCM2010VC;
                                    break;
                                }

                        }
                    }
                    else if (Sender == dxbNoText)
                    {
                        this.LoadedProject.ActiveNetwork.mMapDiagramType = eTextType.ttNone;
                    }

                    this.DoUpdateSplitButton((BarCheckItem)Sender);
                }

                // Some diagram types also force the node info. Split, green and yellow text select
                // giIntDelay, and delay text selects giLOS. This runs after either branch, so it
                // uses the final diagram type.
                switch (this.LoadedProject.ActiveNetwork.mMapDiagramType)
                {
                    case eTextType.ttSplit:
                    case eTextType.ttGreen:
                    case eTextType.ttYellow:
                        {
                            this.LoadedProject.ActiveNetwork.mMapNodeInfoType = eGridInfo.giIntDelay;
                            break;
                        }

                    case eTextType.ttDelay:
                        {
                            this.LoadedProject.ActiveNetwork.mMapNodeInfoType = eGridInfo.giLOS;
                            break;
                        }

                }



                // Flags the map settings change, as GridInfoBtn does, before EndTrans closes the
                // undo step.
                this.LoadedProject.ActiveNetwork.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum>(NetworkChangeEnumsSetEnum.NET_CHANGED_MAP_SETTINGS));

                this.LoadedProject.ActiveNetwork.EndTrans();
            }
            finally
            {
                System.Windows.Input.Mouse.OverrideCursor = null;
            }
        }

        public void ImportBackground1Click(object Sender, ItemClickEventArgs e)
        {
            // Light-licence users get the message and nothing else happens.
            if (CommonLicensingUnit.NotAllowedForLightMessage(true))
            {
                return;
            }

            // Logs the scenario name. The cast to CoreNetwork is needed to reach networkScenario.
            _log.Info("Select Background - scenario: " + ((CoreNetwork)LoadedProject.ActiveNetwork).networkScenario.ScenarioName);

            // Frame data is saved before the background window opens.
            this.DoFrameSaveData();

            var frm = new TBackgroundWnd();
            frm.Owner = this;
            frm.Show(this.LoadedProject.ActiveNetwork);
            // The quick-access form, if it exists, is refreshed right after the background
            // window's Show call returns.
            if (this.FChildForms[(int)eChildWindow.cwMapAccess] != null)
            {
                ((SynMapQuickAccessFrm)this.FChildForms[(int)eChildWindow.cwMapAccess]).UpdateUI();
            }
        }

        public void SplitButtonClick(object Sender, ItemClickEventArgs e)
        {
            // The delegate replays the item a split button remembers and makes Sender its default.
            // If no item is remembered, it unchecks the clicked split or check item instead.
            SplitButtonClick_DoClickSplitButton DoInvokeSplitButtonClick = delegate (BarButtonItem aFSplitButton)
            {
                if (aFSplitButton != null)
                {
                    aFSplitButton.PerformClick();
                    // Sender is captured from the outer method, so the clicked ribbon item becomes
                    // the default whatever item is replayed.
                    DoSetSplitButtonDefault(Sender);
                }
                else if (Sender is BarSplitCheckItem)
                {
                    ((BarSplitCheckItem)Sender).IsChecked = false;
                }
                else if (Sender is BarCheckItem)
                {
                    ((BarCheckItem)Sender).IsChecked = false;
                }
            };

            if (Sender == dxbHCMIntersectionResults)
            {
                DoInvokeSplitButtonClick(FSplitButtonHCMIntersectionResults);

            }
            else if (Sender ==  dxbHCMMovementResults)
            {
                DoInvokeSplitButtonClick(FSplitButtonHCMMovementResults);
            }
            else if (Sender ==  dxbLink)
            {
                DoInvokeSplitButtonClick(FSplitButtonLink);
            }
            else if (Sender ==  dxbLinkNone)
            {
                // The link-none item clears link info directly through GridInfoBtn and becomes the
                // split button's current item.
                GridInfoBtn(eGridInfo.giLinkNone);
                DoUpdateSplitButton((BarCheckItem)Sender);
            }
            else if (Sender ==  dxbNode)
            {
                DoInvokeSplitButtonClick(FSplitButtonNode);
            }
            else if (Sender ==  dxbNodeNone || Sender ==  dxbHCMIntNone)
            {
                // The remembered intersection-results item is replayed first and giNone is applied
                // after it, so giNone is the final node info value.
                DoInvokeSplitButtonClick(FSplitButtonHCMIntersectionResults);
                GridInfoBtn(eGridInfo.giNone);
                DoUpdateSplitButton((BarCheckItem)Sender);
            }
            else if (Sender ==  dxbLaneMovement ||  Sender ==  dxbLaneMovementNone ||  Sender ==  dxbHCMMvmtNone)
            {
                // The movement-results item is replayed first, then the lane-movement item, so the
                // lane-movement choice is applied last.
                DoInvokeSplitButtonClick(FSplitButtonHCMMovementResults);
                DoInvokeSplitButtonClick(FSplitButtonLaneMovement);
            }
        }
    }
}
