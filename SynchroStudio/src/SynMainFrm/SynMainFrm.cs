/*
 * Handles the main window's ribbon and menu commands. Most handlers first call DoFrameSaveData so
 * that pending edits in the open property frames reach the model before the command reads or
 * changes LoadedProject.ActiveNetwork. The heavier commands also stop when
 * NotAllowedForLightMessage(true) returns true, and some stop when DoSynchroFileSave fails, before
 * they open an optimization or merge window owned by this window. FFrameNodeId and
 * FFrameApproachId pick the node that a single-node command works on, and FSelectedNodeIdList
 * decides how many times a template merge runs. Other handlers switch viewports, save the autosave
 * choice to the registry and clear stored HCM user-approval flags across the network.
 */
using System;
using System.Linq;
using System.Printing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

using CommonConfirmation;

using DevExpress.XtraPrinting.BarCode;
using DevExpress.Xpf.Bars;

using AdditionalClasses;
using Microsoft.Win32;

namespace SynMainFrm {
    public partial class TfrmSynchroMain : DevExpress.Xpf.Core.ThemedWindow, SynMainViewInterface.ISynMainView, MainViewInterface.IMainView {

    #region ' Event handlers '
        /// <summary>
        /// Optimizes the offsets of the node shown in the frames. It acts only when a node is
        /// framed with no approach (FFrameNodeId &gt; 0 and FFrameApproachId == 0), and only when
        /// that node is a TSSignal whose time plan is not locked. In any other case it returns
        /// without a status message, apart from the locked-plan message.
        /// </summary>
        public void IntOpt1Click(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            // When this check returns true the handler stops before saving frames or touching the
            // network. The same first line guards the merge, optimization and partition commands
            // below.
            if (SynchroStudio.Models.V12.Core.NetworkUnitUnit.NotAllowedForLightMessage(true)) return;
            
            // save data in frames
            DoFrameSaveData();
            
            // only on nodes, not on phases
            if (FFrameNodeId > 0 && FFrameApproachId == 0)
            {
                // only on signal nodes
                if (!(LoadedProject.ActiveNetwork.NetNode(FFrameNodeId) is SynNodeSUnit.TSSignal))
                {
                    // A framed node that is not a signal is ignored without a message.
                    return;
                }
                
                // Passed by ref to OptOffsetsSeq, which may add to it. The handler does not read
                // it afterwards.
                int lMessageCount = 0;
                // GetTimePlan's result is cast to TSTimePlan, which is valid only because the node
                // was just checked to be a TSSignal.
                SynTimePlansUnit.TSTimePlan lTimePlan = ((SynTimePlansUnit.TSTimePlan)(LoadedProject.ActiveNetwork.NetNode(FFrameNodeId).GetTimePlan()));

                // A locked plan stops the command before the optimization state is changed, so the
                // network is left as it was.
                if (lTimePlan.timePlanScenario.mTimePlanIsLocked)
                {
                    // The red status line is the only feedback for the locked case.
                    SetStatus("Timings locked, value can't be changed", DelphiFunctions.ColorToInt(Colors.Red));
                    return;
                }

                // Status 0 is the colour argument used for normal messages, as it is for "Done"
                // below.
                SetStatus("Optimizing Intersection", 0);
                                
                // mNetOptimizationState is ioOpt only for the one OptOffsetsSeq call and is set
                // back to ioOff right after it, so code that reads the state during that call sees
                // ioOpt.
                LoadedProject.ActiveNetwork.mNetOptimizationState= SynNetworkSUnit.SIM_NetOptimizationState.ioOpt;

                // Optimize only this intersection
                LoadedProject.ActiveNetwork.OptOffsetsSeq(null, lTimePlan, 10, true, false, ref lMessageCount);
                
                // Put back before RecalcFlows so the flow recalculation runs with optimization
                // off.
                LoadedProject.ActiveNetwork.mNetOptimizationState = SynNetworkSUnit.SIM_NetOptimizationState.ioOff;

                // update so the timing lights work
                LoadedProject.ActiveNetwork.RecalcFlows();
                
                // Reached only on the full path: a framed signal node whose plan is unlocked.
                SetStatus("Done", 0);
            }
        }
        /// <summary>
        /// Opens the intersection selection window, which starts from the framed node or from no
        /// node at all.
        /// </summary>
        public void IntSelBtnClick(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            // refresh frame nodes
            int lNodeId = 0;
            // Frame edits are saved first so the selection window sees current data.
            DoFrameSaveData();
            
            // A new window instance is created on each click.
            SynIntersectionSelectFrm.TIntSel lIntSelWnd = new SynIntersectionSelectFrm.TIntSel();
            
            // When an approach is framed the start node is 0. For example, FFrameNodeId 5 with
            // FFrameApproachId 2 passes 0, and FFrameNodeId 5 with FFrameApproachId 0 passes 5.
            lNodeId = FFrameNodeId;
            if (FFrameApproachId > 0)
            {
                lNodeId = 0;
            }

            // Owner ties the window's lifetime and z-order to the main window.
            lIntSelWnd.Owner = this;
            // The first argument is the currently active window, or null when no window is active.
            // SingleOrDefault would throw if more than one window reported IsActive.
            lIntSelWnd.Show(Application.Current.Windows.OfType<Window>().SingleOrDefault(x => x.IsActive == true), lNodeId, FCurrentArt, FCurrentZne);
        }
        public void LaneBtnClick(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            // Opens the lane property form.
            DoShowPropForm(SynChildFormUnit.eChildWindow.cwLane);
        }
        public void LicenseKey1Click(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            // Shows the registration information dialog.
            AppRegAPI.AppRegAPI.ShowRegistrationInfoDialog();
        }
        public void MapBtnClick(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            // Opens the map form as a side panel.
            DoOpenPropertyForm(SynChildFormUnit.eChildWindow.cwMap, -1, 0, true, CommonConstants.TFormView.fvSidePanel);
        }
        public void MapSettings1Click(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            DoFrameSaveData();
            // Uses the shared map window gMapWnd, with this window passed in, after frame edits
            // are saved.
            SynMapFrm.SynMapFrmUnit.gMapWnd.MapSetting(this);
        }
        /// <summary>
        /// Backstage entry for merging. It forwards its own Sender with null event args, so the
        /// miMergeFile check in Merge1Click is true only if this sender is miMergeFile itself.
        /// </summary>
        private void BackstageMerge1Click(object Sender, EventArgs e)
        {
            // Merge1Click does not use its event args, so null is passed.
            Merge1Click(Sender, null);
        }

        /// <summary>
        /// Opens the merge options window after the project file has been saved.
        /// </summary>
        public void Merge1Click(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            if (SynchroStudio.Models.V12.Core.NetworkUnitUnit.NotAllowedForLightMessage(true)) return;
            // Saves frame edits before the file save so that they are included in it.
            DoFrameSaveData();
            // If DoSynchroFileSave returns false, the merge window is not shown.
            if(!DoSynchroFileSave(false, null))
            {
                return;
            }

            SynMergeOptionsFrm.TMergeWnd lMergeWnd = new SynMergeOptionsFrm.TMergeWnd();
            lMergeWnd.Owner = this;
            // Passes true only when the click came from the miMergeFile item; any other sender,
            // including the backstage item, passes false.
            lMergeWnd.Show(Sender == miMergeFile);
        }
        
        /// <summary>
        /// Merges one of six bundled template files into the network, with a fixed set of options.
        /// The sender must be a BarButtonItem, or the cast throws.
        /// </summary>
        public void MergeTemplateClick(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {

            // Template files are looked up in a Template folder next to the executing assembly.
            string lFile = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\Template\";
            // Item names dxbTemplate1 to dxbTemplate6 map to template1.tf to template6.tf. Any
            // other name leaves lFile as the folder path with no file name.
            if (((BarButtonItem)Sender).Name == "dxbTemplate1") {
                lFile += "template1.tf";
            } else if (((BarButtonItem)Sender).Name == "dxbTemplate2") {
                lFile += "template2.tf";
            } else if (((BarButtonItem)Sender).Name == "dxbTemplate3") {
                lFile += "template3.tf";
            } else if (((BarButtonItem)Sender).Name == "dxbTemplate4") {
                lFile += "template4.tf";
            } else if (((BarButtonItem)Sender).Name == "dxbTemplate5") {
                lFile += "template5.tf";
          } else if (((BarButtonItem)Sender).Name == "dxbTemplate6") {
                lFile += "template6.tf";
          }
            // Unlike mnuMergeTemplateClick, lanes, volumes and timings are always merged, together
            // with the template and by-ID options.
            SetOf<GrapHelpUnit.sMergeOptionsEnum> lMergeOptions = new SetOf<GrapHelpUnit.sMergeOptionsEnum>();
            lMergeOptions.Add(GrapHelpUnit.sMergeOptionsEnum.moTemplate);
            lMergeOptions.Add(GrapHelpUnit.sMergeOptionsEnum.moByID);
            lMergeOptions.Add(GrapHelpUnit.sMergeOptionsEnum.moLane);
            lMergeOptions.Add(GrapHelpUnit.sMergeOptionsEnum.moVolume);
            lMergeOptions.Add(GrapHelpUnit.sMergeOptionsEnum.moTiming);

            // Filled from the current node selection, which decides how many merges run.
            GrapHelpUnit.TIntegerValuesList lNodeIds = new GrapHelpUnit.TIntegerValuesList();
            lNodeIds.Assign(FSelectedNodeIdList);
            
            // With a selection, the file is merged once per selected node. For nodes 4, 7 and 9
            // MergeFile runs three times, with FrameNodeId set to 4, then 7, then 9.
            if (lNodeIds.Count > 0)
            {
                for(int i = 0; i <= lNodeIds.Count - 1; i++)
                {
                    // FrameNodeId is set on the global main form before each merge and stays at
                    // the last selected node when the loop ends.
                    SynMainFrmUnit.frmSynchroMain.FrameNodeId = lNodeIds.GetListIntegerValue(i);
                    LoadedProject.ActiveNetwork.MergeFile(lFile, lMergeOptions, Guid.Empty);
                }
            }
            else
            {
                // With no selection, one merge runs with whatever FrameNodeId is current.
                LoadedProject.ActiveNetwork.MergeFile(lFile, lMergeOptions, Guid.Empty);
            }

            // The integrity check runs once after all merges.
            SynTIAIntegrityThreadUnit.SynTIAIntegrityThreadUnitUnit.TIAIntegrityCheck();
        }

        /// <summary>
        /// Sets the global time-tracker flag to the inverse of the item's value, so a checked item
        /// (EditValue true) sets IsGlobalDisabled to false.
        /// </summary>
        public void miDisableTimeTrackerPropertiesEditValueChanged(object Sender, RoutedEventArgs e)
        {
            SynTimeTrackerFrm.SynTimeTrackerFrmUnit.frmTimeTracker.IsGlobalDisabled = !Convert.ToBoolean(miDisableTimeTracker.EditValue);
            // Buttons are refreshed from both the current network's FTimeTrackerDisabled and the
            // global flag just set.
            DoDisableTimeTrackerButtons(Convert.ToBoolean(((SynchroStudio.Models.V12.Core.TCNetwork)CommonConstants.CommonConstantsUnit.gCurrentNet).FTimeTrackerDisabled), SynTimeTrackerFrm.SynTimeTrackerFrmUnit.frmTimeTracker.IsGlobalDisabled);
        }
        /// <summary>
        /// Keeps FAutoSave and the registry value AutoSave in step with the menu check box, and
        /// asks for confirmation before autosave is turned off.
        /// </summary>
        public void miAutoSavePropertiesEditValueChanged(object Sender, RoutedEventArgs e)
        {
            // Only turning autosave off asks for confirmation. Turning it on goes straight to the
            // comparison below.
            if (!(bool)miAutoSave.EditValue)
            {
                string lm = "Disabling autosave will prevent backup files from being created automatically, would you like to continue?";
                if (!CommonConfirmationUnit.ShowConfirmation(this, lm))
                {
                    // If the user declines, the check box is set back to true, so the comparison
                    // below sees no change and nothing is written.
                    miAutoSave.EditValue = true;
                }
            }
            // The registry is written only when the value really differs from FAutoSave.
            if ((bool)miAutoSave.EditValue != FAutoSave)
            {
                FAutoSave = (bool)miAutoSave.EditValue;
                 // Options registry key
                RegistryKey regkey = Registry.CurrentUser.CreateSubKey(SynNetworkSUnit.SynNetworkSUnitUnit.INISect).CreateSubKey("Options6",true);
                // Repeats the same call if the first one returned null.
                if (regkey == null) regkey = Registry.CurrentUser.CreateSubKey(SynNetworkSUnit.SynNetworkSUnitUnit.INISect).CreateSubKey("Options6", true);
                // A bool passed to SetValue is stored as the string "True" or "False".
                regkey.SetValue("AutoSave", FAutoSave);

            }
        }
        public void miResetAllToolbarscClick(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
        }
        /// <summary>
        /// All five UTDF items share UTDFItemClickHelper, which tells them apart by the Sender
        /// passed on.
        /// </summary>
        public void miUTDFLanecClick(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            UTDFItemClickHelper(Sender);
        }
        public void miUTDFLayoutcClick(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            UTDFItemClickHelper(Sender);
        }
        public void miUTDFPhasingvClick(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            UTDFItemClickHelper(Sender);
        }
        public void miUTDFTimingcClick(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            UTDFItemClickHelper(Sender);
        }
        public void miUTDFWriteVolumesvClick(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            UTDFItemClickHelper(Sender);
        }
        public void miViewport1cClick(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            // Viewports are numbered 1 to 4.
            DoBringViewportToFront(1);
        }
        public void miViewport2cClick(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            DoBringViewportToFront(2);
        }
        public void miViewport3cClick(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            DoBringViewportToFront(3);
        }
        public void miViewport4cClick(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            DoBringViewportToFront(4);
        }
        public void miViewportAllvClick(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            // Calls DoBringViewportToFront for 1, 2, 3 and 4, in that order.
            for (int i = 1; i <= 4; i++)
            {
                DoBringViewportToFront(i);
            }
        }
        /// <summary>
        /// Merges a template file chosen in the template options dialog, with optional lanes,
        /// volumes and timings.
        /// </summary>
        public void mnuMergeTemplateClick(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            SynTemplateOptFrm.TTemplateOptions lWnd = new SynTemplateOptFrm.TTemplateOptions();
            lWnd.Owner = this;
            // ShowDialog returns false or null when the dialog is cancelled. Only true goes on to
            // merge.
            bool? ok = lWnd.ShowDialog();

            if (ok == true) {
                // Template and by-ID are always set, and the other options come from the dialog.
                // With only volumes ticked the set is moTemplate, moByID and moVolume.
                SetOf<GrapHelpUnit.sMergeOptionsEnum> lMergeOptions = new SetOf<GrapHelpUnit.sMergeOptionsEnum>();
                lMergeOptions.Add(GrapHelpUnit.sMergeOptionsEnum.moTemplate);
                lMergeOptions.Add(GrapHelpUnit.sMergeOptionsEnum.moByID);
                if (lWnd.IsLanes)
                {
                    lMergeOptions.Add(GrapHelpUnit.sMergeOptionsEnum.moLane);
                }
                if (lWnd.IsVolumes)
                {
                    lMergeOptions.Add(GrapHelpUnit.sMergeOptionsEnum.moVolume);
                }
                if (lWnd.IsTimings)
                {
                    lMergeOptions.Add(GrapHelpUnit.sMergeOptionsEnum.moTiming);
                }

                GrapHelpUnit.TIntegerValuesList lNodeIds = new GrapHelpUnit.TIntegerValuesList();
                lNodeIds.Assign(FSelectedNodeIdList);

                // Same per-node loop as MergeTemplateClick, but using the file named in the
                // dialog. No integrity check follows here.
                if (lNodeIds.Count > 0)
                {
                    for (int i = 0; i <= lNodeIds.Count - 1; i++)
                    {
                        // FrameNodeId is left at the last selected node after the loop.
                        SynMainFrmUnit.frmSynchroMain.FrameNodeId = lNodeIds.GetListIntegerValue(i);
                        LoadedProject.ActiveNetwork.MergeFile(lWnd.FileName, lMergeOptions, Guid.Empty);
                    }
                }
                else
                {
                    LoadedProject.ActiveNetwork.MergeFile(lWnd.FileName, lMergeOptions, Guid.Empty);
                }
            }

        }
        /// <summary>
        /// Clears every stored HCM user-approval and user-change flag, for the 2010, 6th and 7th
        /// editions, on every node, signal approach and lane group, so that the matching warnings
        /// can be raised again.
        /// </summary>
        public void mnuResetHCMWarningsClick(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            {
                int i;
                SynchroStudio.Models.V12.Core.TCNode lNode;
                SynchroStudio.Models.V12.Core.TCApproach lApp;
                GrapHelpUnit.DirectionEnum d;
                
                // Node ids run from 1 up to and including mMaxNodeId. Ids with no node return null
                // and are skipped.
                for (i = 1; i <= LoadedProject.ActiveNetwork.mMaxNodeId; i++)
                {
                    lNode = LoadedProject.ActiveNetwork.NetNode(i);

                    if (lNode != null)
                    {
                        if (lNode.nodeScenario.mHCM2010_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen)
                        {
                            lNode.nodeScenario.mHCM2010_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen = false;
                            // The network is marked changed only when a flag was actually true, so
                            // a network with no flags set stays unmodified.
                            LoadedProject.ActiveNetwork.mNetworkIsChanged = true;
                        }
                        
                        if (lNode.nodeScenario.mHCM6th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen)
                        {
                            lNode.nodeScenario.mHCM6th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen = false;
                            LoadedProject.ActiveNetwork.mNetworkIsChanged = true;
                        }
                        
                        if (lNode.nodeScenario.mHCM7th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen)
                        {
                            lNode.nodeScenario.mHCM7th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen = false;
                            LoadedProject.ActiveNetwork.mNetworkIsChanged = true;
                        }
                        
                        if (lNode.nodeScenario.mHCM2010UserApproavedIgnoreUTurns)
                        {
                            lNode.nodeScenario.mHCM2010UserApproavedIgnoreUTurns = false;
                            LoadedProject.ActiveNetwork.mNetworkIsChanged = true;
                        }

                        if (lNode.nodeScenario.mHCM6thUserApproavedIgnoreUTurns)
                        {
                            lNode.nodeScenario.mHCM6thUserApproavedIgnoreUTurns = false;
                            LoadedProject.ActiveNetwork.mNetworkIsChanged = true;
                        }

                        if (lNode.nodeScenario.mHCM7thUserApproavedIgnoreUTurns)
                        {
                            lNode.nodeScenario.mHCM7thUserApproavedIgnoreUTurns = false;
                            LoadedProject.ActiveNetwork.mNetworkIsChanged = true;
                        }
                        
                        if (lNode.nodeScenario.mHCM2010UserApprovedOverlapModification)
                        {
                            lNode.nodeScenario.mHCM2010UserApprovedOverlapModification = false;
                            LoadedProject.ActiveNetwork.mNetworkIsChanged = true;
                        }

                        if (lNode.nodeScenario.mHCM6thUserApprovedOverlapModification)
                        {
                            lNode.nodeScenario.mHCM6thUserApprovedOverlapModification = false;
                            LoadedProject.ActiveNetwork.mNetworkIsChanged = true;
                        }

                        if (lNode.nodeScenario.mHCM7thUserApprovedOverlapModification)
                        {
                            lNode.nodeScenario.mHCM7thUserApprovedOverlapModification = false;
                            LoadedProject.ActiveNetwork.mNetworkIsChanged = true;
                        }


                        // The turning-volume, shared-lane protected conversion and shared-LR flags
                        // exist only on signal nodes.
                        if (lNode is SynNodeSUnit.TSSignal)
                        {
                            if (((SynNodeSUnit.TSSignal)lNode).nodeScenario.mHCM2010TurningMovementVolumeAdjustmentsApprovedByUser)
                            {
                                ((SynNodeSUnit.TSSignal)lNode).nodeScenario.mHCM2010TurningMovementVolumeAdjustmentsApprovedByUser = false;
                                LoadedProject.ActiveNetwork.mNetworkIsChanged = true;
                            }

                            if (((SynNodeSUnit.TSSignal)lNode).nodeScenario.mHCM6thTurningMovementVolumeAdjustmentsApprovedByUser)
                            {
                                ((SynNodeSUnit.TSSignal)lNode).nodeScenario.mHCM6thTurningMovementVolumeAdjustmentsApprovedByUser = false;
                                LoadedProject.ActiveNetwork.mNetworkIsChanged = true;
                            }

                            if (((SynNodeSUnit.TSSignal)lNode).nodeScenario.mHCM7thTurningMovementVolumeAdjustmentsApprovedByUser)
                            {
                                ((SynNodeSUnit.TSSignal)lNode).nodeScenario.mHCM7thTurningMovementVolumeAdjustmentsApprovedByUser = false;
                                LoadedProject.ActiveNetwork.mNetworkIsChanged = true;
                            }
                            
                            if (((SynNodeSUnit.TSSignal)lNode).nodeScenario.mHCM2010PermittedProtectedFromSharedLaneConvertedToProtected)
                            {
                                ((SynNodeSUnit.TSSignal)lNode).nodeScenario.mHCM2010PermittedProtectedFromSharedLaneConvertedToProtected = false;
                                LoadedProject.ActiveNetwork.mNetworkIsChanged = true;
                            }

                            if (((SynNodeSUnit.TSSignal)lNode).nodeScenario.mHCM6thPermittedProtectedFromSharedLaneConvertedToProtected)
                            {
                                ((SynNodeSUnit.TSSignal)lNode).nodeScenario.mHCM6thPermittedProtectedFromSharedLaneConvertedToProtected = false;
                                LoadedProject.ActiveNetwork.mNetworkIsChanged = true;
                            }

                            if (((SynNodeSUnit.TSSignal)lNode).nodeScenario.mHCM7thPermittedProtectedFromSharedLaneConvertedToProtected)
                            {
                                ((SynNodeSUnit.TSSignal)lNode).nodeScenario.mHCM7thPermittedProtectedFromSharedLaneConvertedToProtected = false;
                                LoadedProject.ActiveNetwork.mNetworkIsChanged = true;
                            }
                            
                            // Approach slots 1 to 9 are visited, and empty slots are skipped.
                            for (int j = 1; j <= 9; j++)
                            {
                                lApp = ((SynNodeSUnit.TSSignal)lNode).mApproachs[j];
                                if (lApp != null)
                                {
                                    if (lApp.approachScenario.mHCM2010FlagUserApprovedThruOnSharedLR)
                                    {
                                        lApp.approachScenario.mHCM2010FlagUserApprovedThruOnSharedLR = false;
                                        LoadedProject.ActiveNetwork.mNetworkIsChanged = true;
                                    }
                                    
                                    if (lApp.approachScenario.mHCM6thFlagUserApprovedThruOnSharedLR)
                                    {
                                        lApp.approachScenario.mHCM6thFlagUserApprovedThruOnSharedLR = false;
                                        LoadedProject.ActiveNetwork.mNetworkIsChanged = true;
                                    }
                                    
                                    if (lApp.approachScenario.mHCM7thFlagUserApprovedThruOnSharedLR)
                                    {
                                        lApp.approachScenario.mHCM7thFlagUserApprovedThruOnSharedLR = false;
                                        LoadedProject.ActiveNetwork.mNetworkIsChanged = true;
                                    }
                                }
                            }
                        }

                        // Runs for every node type, not only signals, over each lane-group
                        // direction from LN_U_TURN to LN_EARLY_WEST in enum order.
                        for (int j = 1; j <= 9; j++)
                        {
                            if( lNode.mApproachs[j] != null)
                            {
                                for (d = GrapHelpUnit.DirectionEnum.LN_U_TURN; d <= GrapHelpUnit.DirectionEnum.LN_EARLY_WEST; d++)
                                {
                                    if( lNode.mApproachs[j].lngrps[(int)d] != null)
                                    {
                                        // Unlike the flags above, these headway flags are set to
                                        // false without a check and do not set mNetworkIsChanged.
                                        lNode.mApproachs[j].lngrps[(int)d].laneGroupScenario.mHCM2010TWSC_UserChangedCriticalHeadway = false;
                                        lNode.mApproachs[j].lngrps[(int)d].laneGroupScenario.mHCM2010TWSC_UserChangedCriticalHeadwayStage1 = false;
                                        lNode.mApproachs[j].lngrps[(int)d].laneGroupScenario.mHCM2010TWSC_UserChangedCriticalHeadwayStage2 = false;
                                        lNode.mApproachs[j].lngrps[(int)d].laneGroupScenario.mHCM2010TWSC_UserChangedFollowUpHeadway = false;

                                        lNode.mApproachs[j].lngrps[(int)d].laneGroupScenario.mHCM6thTWSC_UserChangedCriticalHeadway = false;
                                        lNode.mApproachs[j].lngrps[(int)d].laneGroupScenario.mHCM6thTWSC_UserChangedCriticalHeadwayStage1 = false;
                                        lNode.mApproachs[j].lngrps[(int)d].laneGroupScenario.mHCM6thTWSC_UserChangedCriticalHeadwayStage2 = false;
                                        lNode.mApproachs[j].lngrps[(int)d].laneGroupScenario.mHCM6thTWSC_UserChangedFollowUpHeadway = false;

                                        lNode.mApproachs[j].lngrps[(int)d].laneGroupScenario.mHCM7thTWSC_UserChangedCriticalHeadway = false;
                                        lNode.mApproachs[j].lngrps[(int)d].laneGroupScenario.mHCM7thTWSC_UserChangedCriticalHeadwayStage1 = false;
                                        lNode.mApproachs[j].lngrps[(int)d].laneGroupScenario.mHCM7thTWSC_UserChangedCriticalHeadwayStage2 = false;
                                        lNode.mApproachs[j].lngrps[(int)d].laneGroupScenario.mHCM7thTWSC_UserChangedFollowUpHeadway = false;
                                        
                                    }

                                }
                            }
                        }

                    }
                }
            }
        } 
        /// <summary>
        /// Opens the cycle optimization window for the active network, after the gate check and a
        /// successful file save.
        /// </summary>
        public void NetOpt1Click(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            if (SynchroStudio.Models.V12.Core.NetworkUnitUnit.NotAllowedForLightMessage(true)) return;
            DoFrameSaveData();
            // A failed or cancelled save stops the command before the window opens.
            if(!DoSynchroFileSave(false, null))
            {
                return;
            }

            SynOptCyclesFrm.TOptCycleWnd lOptCycleWnd = new SynOptCyclesFrm.TOptCycleWnd();
            lOptCycleWnd.Owner = this;
            // A new window is created on each click and is given the active network.
            lOptCycleWnd.Show(LoadedProject.ActiveNetwork);
        }
        /// <summary>
        /// Same pattern as NetOpt1Click, but opens the offset optimization window.
        /// </summary>
        public void NetworkOffsets1Click(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            if (SynchroStudio.Models.V12.Core.NetworkUnitUnit.NotAllowedForLightMessage(true)) return;
            DoFrameSaveData();
            if(!DoSynchroFileSave(false, null))
            {
                return;
            }

            SynOptOffsetFrm.TOptOffsetWnd lOptOffsetWnd = new SynOptOffsetFrm.TOptOffsetWnd();
            lOptOffsetWnd.Owner = this;
            lOptOffsetWnd.Show(LoadedProject.ActiveNetwork);
        }
        /// <summary>
        /// Opens network settings without the gate check or a file save.
        /// </summary>
        public void NetworkSettings1Click(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            DoFrameSaveData();
            SynNetsetFrm.TNetSettings lNetSetWnd = new SynNetsetFrm.TNetSettings();
            lNetSetWnd.Owner = this;
            // As in IntSelBtnClick, the active window (or null) is passed as the first argument.
            lNetSetWnd.Show(Application.Current.Windows.OfType<Window>().SingleOrDefault(x => x.IsActive == true), LoadedProject.ActiveNetwork);
        }
        /// <summary>
        /// Opens the partition window after the gate check. No file save is required first.
        /// </summary>
        public void PartitionNetwork1Click(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            if(SynchroStudio.Models.V12.Core.NetworkUnitUnit.NotAllowedForLightMessage(true)) return;
            DoFrameSaveData();
            SynPartitionFrm.TfrmPartitionNetwork lWnd = new SynPartitionFrm.TfrmPartitionNetwork();
            lWnd.Owner = this;
            lWnd.Show(LoadedProject.ActiveNetwork);
        }
        public void PhaseBtnClick(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            // Opens the phase property form.
            DoShowPropForm(SynChildFormUnit.eChildWindow.cwPhase);
        }
        /// <summary>
        /// Double-clicking the warning panel runs the TIA integrity check again.
        /// </summary>
        public void pnlWarningDblClick(object Sender, MouseButtonEventArgs e)
        {
            // show details of TIA integrity check errors
            SynTIAIntegrityThreadUnit.SynTIAIntegrityThreadUnitUnit.TIAIntegrityCheck();
        }
        public void PrinterSetup1Click(object Sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            DoFrameSaveData();
            try
            {

                // Print setup is run for the global main form.
                GrapHelpUnit.GrapHelpUnitUnit.PrintSetup(SynMainFrmUnit.frmSynchroMain); 
            }
            catch (Exception ex)
            {
                // Any exception is passed on with its message, this handler's name and level
                // elCritical to PrepareAndRaiseException.
                CommonExceptionsUnit.CommonExceptionsUnitUnit.PrepareAndRaiseException(ex.Message, "TfrmSynchroMain.PrinterSetup1Click", CommonExceptionsUnit.TExceptionLevel.elCritical, "Main");
            } 
        }
        #endregion
    }
}
