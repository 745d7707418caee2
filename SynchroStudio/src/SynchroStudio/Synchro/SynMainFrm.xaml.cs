/*
 * Handles the main window's ribbon and menu commands. These toggle grid info overlays, set a
 * signal's main street orientation, and optimize one intersection's offsets in a progress dialog.
 * Others merge files and bundled templates, store the autosave choice in the registry, and open
 * viewports and setup forms. Several handlers call DoFrameSaveData before reading FFrameNodeId and
 * FFrameApproachId, so edits pending in the framed view are stored before the framed node is used.
 * Licensing checks run first in several handlers and end the command early when the edition does
 * not allow it.
 */
#define TRACE
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using Microsoft.Win32;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioCore.Synchro.Interfaces;
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using SynchroStudio.Common;
using SynchroStudio.Synchro.Helpers;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudio.Synchro.Models;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Synchro.Models;
using Synchro.TripGenerationData;
using DevExpress.Xpf.Grid;
using MessageBox = System.Windows.MessageBox;
using System.Runtime.InteropServices;
using System.Windows.Input;
using DevExpress.Xpf.Dialogs;
using System.Linq;
using System.Linq.Expressions;
using DevExpress.Mvvm;
using Synchro.ATMS.Integration;
using MapsUtil = System.Windows.Point;
using Message = System.Windows.Forms.Message;
using System.ComponentModel;
using System.Windows.Ink;

namespace SynchroStudio.Synchro.Views
{
    /// <summary>
    /// Interaction logic for SynMainFrm.xaml
    /// </summary>
    public partial class SynMainFrm : ThemedWindow, ISynMainView
    {
        /// <summary>
        /// Shared handler for the grid info check items; the sender decides which eGridInfo mode
        /// GridInfoBtn receives. The wait cursor is cleared in the finally block, so it is reset
        /// even when a mode change throws.
        /// </summary>
        public void InfoBtnClick(object Sender, ItemClickEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Wait;

            try
            {
                // A cleared check is treated as the item being turned off, and the handler returns
                // after restoring a fallback mode.
                if (((BarCheckItem)Sender).IsChecked == false)
                {
                    // Unchecking one of the link measure items (speed, current or natural cycle
                    // factor, length, volume balance, distance) falls back to the distance
                    // display, giDST; any other item falls back to giLinkNone.
                    if (Sender == dxbLinkSpeed || Sender == dxbCF || Sender == dxbNCF ||
                        Sender == dxbLinkLength || Sender == dxbVolBalance || Sender == dxbVolBalanceByType ||
                        Sender == dxbLinkDistance)
                    {
                        GridInfoBtn(eGridInfo.giDST);
                    }
                    else
                    {
                        GridInfoBtn(eGridInfo.giLinkNone);
                    }

                    // The split button is refreshed on this early-return path too, so it stays in
                    // step with the item the user just cleared.
                    DoUpdateSplitButton((BarCheckItem)Sender);

                    return;
                }

                // The three if-chains below compare against different items, so at most one
                // GridInfoBtn call runs for a click. An item found in none of them changes no mode
                // but still reaches DoUpdateSplitButton.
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
                else if (Sender == dxbVolBalanceByType)
                {
                    GridInfoBtn(eGridInfo.giVolBalByType);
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


                if (Sender == dxbLOSInfo)
                {
                    GridInfoBtn(eGridInfo.giLOS);
                }
                else if (Sender == dxbShowICU)
                {
                    GridInfoBtn(eGridInfo.giICU);
                }
                else if (Sender == dxbNodeNone || Sender == dxbHCMIntNone)
                {
                    GridInfoBtn(eGridInfo.giLinkNone);
                }
                else if (Sender == dxbScoreBtn)
                {
                    GridInfoBtn(eGridInfo.giScore);
                }
                else if (Sender == dxbNoInfo)
                {
                    GridInfoBtn(eGridInfo.giLinkNone);
                }

                if (Sender == dxbHCMIntDelay)
                {
                    // The delay mode depends on the selected HCM edition; for any _selectedHCMType
                    // other than the three listed, no mode is set.
                    switch (_selectedHCMType)
                    {
                        case HCMType.HCM2010:
                            GridInfoBtn(eGridInfo.giHCM2010IntDelay);
                            break;
                        case HCMType.HCM7th:
                            GridInfoBtn(eGridInfo.giHCM7thIntDelay);
                            break;
                        case HCMType.HCM6th:
                            GridInfoBtn(eGridInfo.giHCM6thIntDelay);
                            break;
                    }
                }
                else if (Sender == dxbHCMLOSNode)
                {
                    switch (_selectedHCMType)
                    {
                        case HCMType.HCM2010:
                            GridInfoBtn(eGridInfo.giHCM2010LOSNode);
                            break;
                        case HCMType.HCM7th:
                            GridInfoBtn(eGridInfo.giHCM7thLOSNode);
                            break;
                        case HCMType.HCM6th:
                            GridInfoBtn(eGridInfo.giHCM6thLOSNode);
                            break;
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
        /// Sets the main street orientation of the framed intersection. It uses north-south unless
        /// the sender is miIntEW, which gives east-west.
        /// </summary>
        public void IntersectiontoEastWest1Click(object Sender, ItemClickEventArgs e)
        {
            if (CommonLicensingUnit.NotAllowedForVersionMessage(true))
            {
                return;
            }

            // Pending frame edits are saved first, and the frame ids are read afterwards. The
            // command needs a framed node (non-zero id) with no approach framed.
            DoFrameSaveData();
            if (FFrameNodeId == 0 || FFrameApproachId != 0)
            {
                return;
            }

            CoreIntersection pnode = (CoreIntersection)(LoadedProject.ActiveNetwork).NetNode(FFrameNodeId);
            SIM_MainStreetOrientationEnum orientation = SIM_MainStreetOrientationEnum.MAIN_NORTH_SOUTH;

            if (Sender == miIntEW)
            {
                orientation = SIM_MainStreetOrientationEnum.MAIN_EAST_WEST;
            }

            // Only signals get the orientation switch; other intersection types are left
            // unchanged.
            if (pnode is CoreSignal)
            {
                PhaseOrientationValidationHelper.SwitchNodeMainStreetOrientation((SynSignal)pnode, orientation);
            }

        }

        /// <summary>
        /// Optimizes the offsets of the framed signal on a background worker shown in a progress
        /// dialog. It returns without action for non-signal nodes, for a framed approach, or when
        /// no node is framed.
        /// </summary>
        public void IntOpt1Click(object Sender, ItemClickEventArgs e)
        {
            const int dum = 0;

            if (CommonLicensingUnit.NotAllowedForLightMessage(true))
            {
                return;
            }

            _log.Info(string.Format("Optimize Offset - node: {0} scenario: {1}", FFrameNodeId,
                (LoadedProject.ActiveNetwork).networkScenario.ScenarioName));

            DoFrameSaveData();
            if (FFrameNodeId > 0 && FFrameApproachId == 0)
            {
                if (!(LoadedProject.ActiveNetwork.NetNode(FFrameNodeId) is SynSignal))
                {
                    return;
                }

                var time_plan =
                    (SynTimePlan)LoadedProject.ActiveNetwork.NetNode(FFrameNodeId).GetTimePlan();

                // A locked time plan is not optimized: an error goes into the timings log and the
                // status bar shows the message in red.
                if (time_plan.timePlanScenario.mTimePlanIsLocked)
                {
                    SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.TIMINGS_LOG_TYPE,
                        CommonConstants.TIMINGS_LOCKED_OPTIMIZATION_MESSAGE);
                    this.SetStatus(CommonConstants.TIMINGS_LOCKED_OPTIMIZATION_MESSAGE,
                        System.Windows.Media.Colors.Red.ColorToInt());

                    return;
                }

                this.SetStatus("Optimizing Intersection", 0);
                // Setting ioIncr before the worker starts matters because the worker loop repeats
                // passes until mNetOptimizationState reads ioOpt. The state is set back to ioOff
                // once the dialog returns.
                LoadedProject.ActiveNetwork.mNetOptimizationState = SIM_NetOptimizationState.ioIncr;
                SynProgressWindow progress =
                    new SynProgressWindow(RunOffsetOptimization);

                progress.Owner = this;
                progress.Label1.Content = "Optimize Intersection Offsets";
                progress.Label2.Content = string.Empty;
                progress.Title = "Optimize Intersection";
                
                // The dialog's MinDelay starts at the current total node delay of the network,
                // truncated by the int cast; for example 1234.7 becomes 1234.
                progress.MinDelay = (int)LoadedProject.ActiveNetwork.SumOfNetworkNodesDelay();
                // BeginTrans before the dialog and EndTrans with efRecalc after RecalcFlows group
                // every change the optimization makes into one transaction.
                LoadedProject.ActiveNetwork.BeginTrans(true);
                progress.RunInDialog();
                LoadedProject.ActiveNetwork.mNetOptimizationState = SIM_NetOptimizationState.ioOff;
                LoadedProject.ActiveNetwork.RecalcFlows();
                LoadedProject.ActiveNetwork.EndTrans(new SetOf<EFlagsEnum>(EFlagsEnum.efRecalc));

                this.SetStatus("Done", 0);

                // This local function runs on the BackgroundWorker passed in as S and captures
                // time_plan from the enclosing method. Each pass calls RunIntOffsetOpt2 with the
                // constant dum (0) and adds an offset-optimization entry to the timing log.
                void RunOffsetOptimization(object S, DoWorkEventArgs e)
                {
                    {
                        do
                        {
                            time_plan.RunIntOffsetOpt2((BackgroundWorker)S, dum);
                            SynTimePlan.AddLogMessage(TimingLogBuilder.Instance.
                                AddOffsetOptimization());
                        } while (LoadedProject.ActiveNetwork.mNetOptimizationState != SIM_NetOptimizationState.ioOpt);
                    }
                }
            }
        }

        /// <summary>
        /// Opens the intersection selector, giving it the active window, the framed node, and the
        /// current FCurrentArt and FCurrentZne values.
        /// </summary>
        public void IntSelBtnClick(object Sender, ItemClickEventArgs e)
        {
            int frame_node;

            DoFrameSaveData();
            SynIntersectionSelectFrm Frm = new SynIntersectionSelectFrm();
            frame_node = FFrameNodeId;
            // When an approach is framed, the selector receives 0 instead of the node id.
            if (FFrameApproachId > 0)
            {
                frame_node = 0;
            }

            Frm.Owner = this;
            Frm.Show(Application.Current.Windows.OfType<Window>().SingleOrDefault(x => x.IsActive), frame_node,
                FCurrentArt, FCurrentZne);
        }

        public void LaneBtnClick(object Sender, ItemClickEventArgs e)
        {
            _log.Info(string.Format("Lane Settings - node: {0} scenario: {1}", FFrameNodeId,
                (LoadedProject.ActiveNetwork).networkScenario.ScenarioName));
            // Logs the framed node and scenario, then opens the lane property form.
            this.DoShowPropForm(eChildWindow.cwLane);
        }

        public void LicenseKey1Click(object Sender, ItemClickEventArgs e)
        {
            AppRegAPI.ShowRegistrationInfoDialog();
            return;
        }

        public void MapBtnClick(object Sender, ItemClickEventArgs e)
        {
            // Opens the map child window through the shared property-form opener.
            DoOpenPropertyForm(eChildWindow.cwMap, -1, 0, true, TFormView.fvUseCurrent);
        }

        public void MapSettings1Click(object Sender, ItemClickEventArgs e)
        {
            _log.Info("Map Settings");
            DoFrameSaveData();
            // Pending frame edits are saved before the map settings dialog opens on the shared map
            // window.
            SynMapFrmModel.gMapWnd.MapSetting(this);
        }

        /// <summary>
        /// Backstage adapter; it passes null event args because Merge1Click never reads e.
        /// </summary>
        private void BackstageMerge1Click(object Sender, EventArgs e)
        {
            Merge1Click(Sender, null);
        }

        /// <summary>
        /// Starts a merge only after DoSynchroFileSave succeeds. If the save is declined or fails,
        /// the merge options form is not shown.
        /// </summary>
        public void Merge1Click(object Sender, ItemClickEventArgs e)
        {
            if (CommonLicensingUnit.NotAllowedForLightMessage(true))
            {
                return;
            }

            DoFrameSaveData();
            if (!DoSynchroFileSave(false, null))
            {
                return;
            }

            SynMergeOptionsFrm Frm = new SynMergeOptionsFrm();
            Frm.Owner = this;
            // The flag given to Show is true only when the miMergeFile item raised the click. From
            // the backstage the sender is the backstage item, so the flag is false.
            Frm.Show(Sender == miMergeFile);
        }

        /// <summary>
        /// Merges a template file from the Template folder next to the executing assembly. The
        /// sender's Name picks the file; for example, dxbTemplate3 gives
        /// "...\Template\template3.tf". A name outside dxbTemplate1 to dxbTemplate6 leaves only the
        /// folder path.
        /// </summary>
        public void MergeTemplateClick(object Sender, ItemClickEventArgs e)
        {
            if (CommonLicensingUnit.NotAllowedForLightMessage(true))
            {
                return;
            }

            SynchroStudioCore.Common.SupportClasses.TIntegerValuesList vSaveIntersection;
            string mVFileName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Template\\";
            if (((System.Windows.FrameworkContentElement)Sender).Name == "dxbTemplate1")
            {
                mVFileName += "template1.tf";
            }
            else if (((System.Windows.FrameworkContentElement)Sender).Name == "dxbTemplate2")
            {
                mVFileName += "template2.tf";
            }
            else if (((System.Windows.FrameworkContentElement)Sender).Name == "dxbTemplate3")
            {
                mVFileName += "template3.tf";
            }
            else if (((System.Windows.FrameworkContentElement)Sender).Name == "dxbTemplate4")
            {
                mVFileName += "template4.tf";
            }
            else if (((System.Windows.FrameworkContentElement)Sender).Name == "dxbTemplate5")
            {
                mVFileName += "template5.tf";
            }
            else if (((System.Windows.FrameworkContentElement)Sender).Name == "dxbTemplate6")
            {
                mVFileName += "template6.tf";
            }

            // Each template merge carries lanes, template data, timings and volumes, and matches
            // by id.
            SetOf<sMergeOptionsEnum> vMergeOptions = new SetOf<sMergeOptionsEnum>(sMergeOptionsEnum.moLane,
                sMergeOptionsEnum.moTemplate, sMergeOptionsEnum.moTiming, sMergeOptionsEnum.moVolume,
                sMergeOptionsEnum.moByID);
            vSaveIntersection = new TIntegerValuesList();
            vSaveIntersection.Assign(FSelectedNodeIdList);

            // With nodes selected, each one in turn becomes the framed node and receives the
            // template, so the last selected node stays framed afterwards. With no selection, the
            // template merges once into the node framed now.
            if (vSaveIntersection.Count > 0)
            {
                for (int vi = 0; vi <= vSaveIntersection.Count - 1; vi++)
                {
                    SynMainFrmModel.frmSynchroMain.FrameNodeId = vSaveIntersection.GetListIntegerValue(vi);
                    LoadedProject.ActiveNetwork.MergeFile(mVFileName, vMergeOptions, Guid.Empty,
                        SynMainFrmModel.frmSynchroMain.FrameNodeId,
                        CommonInterfacesInit.MainView.GetCurrentD());
                }
            }
            else
            {
                LoadedProject.ActiveNetwork.MergeFile(mVFileName, vMergeOptions, Guid.Empty,
                    SynMainFrmModel.frmSynchroMain.FrameNodeId,
                    CommonInterfacesInit.MainView.GetCurrentD());
            }

            // The TIA integrity check runs on the active network after all merges finish.
            SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(
                LoadedProject.ActiveNetwork);
        }

        /// <summary>
        /// The check item is inverted: checked means the time tracker is enabled globally. The
        /// buttons are then refreshed from both the network-level flag FTimeTrackerDisabled and the
        /// global flag.
        /// </summary>
        public void miDisableTimeTrackerPropertiesEditValueChanged(object Sender, RoutedEventArgs e)
        {
            SynTimeTrackerFrmModel.frmTimeTracker.IsGlobalDisabled =
                !Convert.ToBoolean(miDisableTimeTracker.EditValue);
            DoDisableTimeTrackerButtons(
                Convert.ToBoolean(SynchroDesktopSession.ProjectModel.CurrentNet.FTimeTrackerDisabled),
                SynTimeTrackerFrmModel.frmTimeTracker.IsGlobalDisabled);
        }

        public void miAutoSavePropertiesEditValueChanged(object Sender, RoutedEventArgs e)
        {
            // Turning autosave off needs confirmation. If the user declines, the item is set back
            // to true, which then matches FAutoSave, so nothing is written.
            if ((bool)miAutoSave.EditValue == false)
            {
                string message =
                    "Disabling autosave will prevent backup files from being created automatically, would you like to continue?";
                if (!CommonConfirmationUnit.ShowConfirmation(this, message))
                {
                    miAutoSave.EditValue = true;
                }
            }

            // The registry is written only when the item value differs from FAutoSave.
            // CreateSubKey opens or creates the keys under the current user, and using disposes
            // them when the method exits.
            if ((bool)miAutoSave.EditValue != FAutoSave)
            {
                FAutoSave = (bool)miAutoSave.EditValue;
                using var syn_key = Registry.CurrentUser.CreateSubKey(SynConstants.INISect);
                using var opts_key = syn_key.CreateSubKey(GrapHelpUnitUnit.REGKEY_OPTIONS6);
                if (opts_key == null)
                {
                    return;
                }

                opts_key.SetValue(GrapHelpUnitUnit.REGKEY_OPTIONS6_AUTOSAVE, FAutoSave);
            }
        }

        public void miResetAllToolbarscClick(object Sender, ItemClickEventArgs e)
        {
            
        }

        public void miUTDFLanecClick(object Sender, ItemClickEventArgs e)
        {
            // Each UTDF menu item sends its sender to one shared helper, which decides what to
            // export.
            UTDFItemClickHelper(Sender);
        }

        public void miUTDFLayoutcClick(object Sender, ItemClickEventArgs e)
        {
            UTDFItemClickHelper(Sender);
        }

        public void miUTDFPhasingvClick(object Sender, ItemClickEventArgs e)
        {
            UTDFItemClickHelper(Sender);
        }

        public void miUTDFTimingcClick(object Sender, ItemClickEventArgs e)
        {
            UTDFItemClickHelper(Sender);
        }

        public void miUTDFWriteVolumesvClick(object Sender, ItemClickEventArgs e)
        {
            UTDFItemClickHelper(Sender);
        }

        public void miViewport1cClick(object Sender, ItemClickEventArgs e)
        {
            DoBringViewportToFront(1);
        }

        public void miViewport2cClick(object Sender, ItemClickEventArgs e)
        {
            DoBringViewportToFront(2);
        }

        public void miViewport3cClick(object Sender, ItemClickEventArgs e)
        {
            DoBringViewportToFront(3);
        }

        public void miViewport4cClick(object Sender, ItemClickEventArgs e)
        {
            DoBringViewportToFront(4);
        }

        public void miViewportAllvClick(object Sender, ItemClickEventArgs e)
        {
            // Runs DoBringViewportToFront for viewports 1 to 4 in ascending order.
            for (int vi = 1; vi <= 4; vi++)
            {
                DoBringViewportToFront(vi);
            }
        }

        public void mnuMergeTemplateClick(object Sender, ItemClickEventArgs e)
        {
            // Opens the template options form owned by this window. SynMapHelper.MergeTemplate
            // receives the selected node ids and the loaded project; the framed node and scenario
            // are logged first.
            SynTemplateOptFrm Frm = new SynTemplateOptFrm();
            Frm.Owner = this;
            _log.Info(string.Format("Merge Template - node: {0} scenario: {1}", FFrameNodeId,
                (LoadedProject.ActiveNetwork).networkScenario.ScenarioName));
            SynMapHelper.MergeTemplate(Frm, FSelectedNodeIdList, LoadedProject);
        }
    }
}
