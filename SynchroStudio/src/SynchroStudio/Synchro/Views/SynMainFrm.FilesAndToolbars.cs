/*
 * Opens, saves and reloads project files for the main window, and keeps the caption, ribbon
 * buttons, scenario list and the recent-file and sample-file lists in step with the loaded project
 * and the current selection. Both open paths first flush frame data and run DoSynchroFileSave, so
 * the user is offered a save and can cancel the open. After a successful load they reset the
 * current node ids, remember a folder in FLastFolder, and refresh the window through
 * DoUpdateCaption and DoUpdateNetworkToolbar. DoMultiDo widens a multi-node selection and then
 * calls UpdateToolbar. UpdateToolbar derives the enabled and visible state of many buttons from
 * FFrameNodeId, FFrameApproachId and FSelectedNodeIdList. Registry reads supply the recent-file
 * entries and the auto-save option.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Map;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioCore.Synchro.Interfaces;
using SynchroStudioCore.Synchro.Models;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro.Models;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudio.Synchro.Views.ATMS;
using SynchroStudioPresentation;
using SynATMSNotificationThread;
namespace SynchroStudio.Synchro.Views
{
    /// <summary>
    /// Interaction logic for SynMainFrm.xaml
    /// </summary>
    public partial class SynMainFrm : DevExpress.Xpf.Core.ThemedWindow, ISynMainView
    {
        /// <summary>
        /// The quick-access tabs act as buttons: index 0 runs the network settings handler and
        /// index 1 opens the scenario manager. The selection is then reset to -1, so no tab stays
        /// selected and picking the same tab again is a new selection change.
        /// </summary>
        public void pgcQuickAccessChange(object Sender, DevExpress.Xpf.Core.TabControlSelectionChangedEventArgs e)
        {
            // Before the window has loaded, nothing is opened, but the reset to -1 at the end
            // still runs. Once loaded, isScenarioActivated is set for any index, not only 0 or 1.
            if (IsLoaded)
            {                
                switch (pgcQuickAccess.SelectedIndex)
                {
                    //Network
                    case 0:
                        NetworkSettings1Click(Sender, null);
                        break;
                    //Scenario
                    case 1:
                        DoOpenPropertyForm(eChildWindow.cwScenarioManager, -1, 0, false, TFormView.fvUseCurrent);
                        break;
                }
                isScenarioActivated = true;
            }
            pgcQuickAccess.SelectedIndex = -1;
        }

        /// <summary>
        /// Picks the dialog's start folder in this order: the given path (the folder itself, or a
        /// file's containing folder), the current project's folder, FLastFolder, and finally the
        /// personal documents folder with a trailing backslash.
        /// </summary>
        private void OpenProjectFile(object Sender, string aFilePath)
        {
            DoFrameSaveData(); //Done to solve problem where the a new update to the timed tracker wasn't saved before the project was opened.
            // A false result means the user cancelled the save prompt or changes are still
            // unsaved, so the open stops before the dialog is shown.
            if (DoSynchroFileSave(false) == false)
            {
                return;
            }

            if (aFilePath != String.Empty)
            {
                if (System.IO.Directory.Exists(aFilePath))
                {
                    OpenDialog1.InitialDirectory = aFilePath;
                }
                else
                {
                    OpenDialog1.InitialDirectory = System.IO.Path.GetDirectoryName(aFilePath);
                }
            }
            else if (LoadedProject.FileName != String.Empty)
            {
                OpenDialog1.InitialDirectory = System.IO.Path.GetDirectoryName(LoadedProject.FileName);
            }
            else if (FLastFolder != String.Empty)
            {
                OpenDialog1.InitialDirectory = FLastFolder;
            }
            else
            {
                OpenDialog1.InitialDirectory = FileOperationsUnit.DoGetSpecialFolder(Environment.SpecialFolder.Personal);
                OpenDialog1.InitialDirectory = OpenDialog1.InitialDirectory + @"\";
            }

            // FilterIndex is 1-based, so the combined-open menu item preselects the dialog's
            // second filter and every other sender preselects the first.
            if (Sender == miOpenCombined)
            {
                OpenDialog1.FilterIndex = 2;
            }
            else
            {
                OpenDialog1.FilterIndex = 1;
            }

            Boolean result = OpenDialog1.ShowDialog(this).GetValueOrDefault();
            if (result)
            {
                // Resets the current ids to 0, and the loop below sets node id 0 on every property
                // or child-base form, so no form keeps pointing at a node of the project being
                // replaced.
                DoSetCurrentI(0);
                DoSetCurrentD(0);

                // Walks the enum range cwMap..cwVolBalance inclusive and uses each value as an
                // index into FChildForms, so those enum values must map directly to slots in that
                // array.
                for (eChildWindow i = eChildWindow.cwMap; i <= eChildWindow.cwVolBalance; i++)
                {
                    if (SynMainFrmModel.frmSynchroMain.FChildForms[(int)i] != null)  //had some problems where field was null when exiting during startup
                    {
                        if ((SynMainFrmModel.frmSynchroMain.FChildForms[(int)i] is PropertyForm || SynMainFrmModel.frmSynchroMain.FChildForms[(int)i] is SynChildBaseFrm))
                        {
                            if (SynMainFrmModel.frmSynchroMain.FChildForms[(int)i] is PropertyForm)
                            {
                                ((PropertyForm)SynMainFrmModel.frmSynchroMain.FChildForms[(int)i]).SetPropFormNodeId(0);
                            }
                            else if (SynMainFrmModel.frmSynchroMain.FChildForms[(int)i] is SynChildBaseFrm)
                            {
                                ((SynChildBaseFrm)SynMainFrmModel.frmSynchroMain.FChildForms[(int)i]).SetPropFormNodeId(0);
                            }
                        }
                    }
                }
                FTmpBingAnchorPoint.Clear();
                FBackgroundLiveMapOffType = eBackgroundMapType.bmtOffline;

                // Starts as a failure, so if ShowLoadValidationMessages returns false the success
                // block below is skipped and nothing about the project is updated.
                var result1 = Result.Fail();
                if (ShowLoadValidationMessages(LoadedProject, OpenDialog1.FileName))
                {
                    // FileName is assigned before LoadFile, so it already holds the chosen path
                    // even when the load then fails.
                    LoadedProject.FileName = OpenDialog1.FileName;
                    result1 = LoadedProject.LoadFile(OpenDialog1.FileName, false, true);
                    if (!result1.Success && result1.Error != null)
                    {
                        System.Windows.MessageBox.Show(result1.Error, "File Load Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                    }
                }
                if (result1.Success)
                {
                    LoadedProject.ActiveNetwork.doInitTimeTracker(OpenDialog1.FileName);
                    FRecentDocumentsController.Add(OpenDialog1.FileName);
                    DoUpdateCaption();
                    DoUpdateNetworkToolbar();

                    var dirname = System.IO.Path.GetDirectoryName(OpenDialog1.FileName);
                    // Files opened from the sample folder, or an empty project file name, make
                    // FLastFolder the default file path; any other file makes its own folder the
                    // remembered one.
                    if (string.IsNullOrEmpty(LoadedProject.FileName) || Equals(dirname, CommonFolders.SampleFilesFolder()))
                    {
                        FLastFolder = CommonFolders.DefaultFilePath();
                    }
                    else
                    {
                        FLastFolder = dirname;
                    }

                    SynchroRibbonMainBackstageView.IsOpen = false;
                }
            }
            // Clearing the start folder makes the next call work out the folder again using the
            // same precedence.
            OpenDialog1.InitialDirectory = String.Empty;
        }

        /// <summary>
        /// Opens a file picked from the recent-file list. Unlike OpenProjectFile, it closes the
        /// ATMS views, resets the current ids before checking that the file exists, and sets
        /// FileName only after a successful load.
        /// </summary>
        private void MRU1Click(string aFileName)
        {
            DoFrameSaveData();
            if (DoSynchroFileSave(false) == false)
            {
                return;
            }
            SynchroStudio.Synchro.Helpers.MVVMDefinitionsHelper.CloseATMSViews("LoadingFile", MVVMOverlayController);

            DoSetCurrentI(0);
            DoSetCurrentD(0);

            FTmpBingAnchorPoint.Clear();
            FBackgroundLiveMapOffType = eBackgroundMapType.bmtOffline;
            Result result = Result.Fail();

            // A blank name returns silently. A missing file is logged and reported, but the ids
            // reset above stay reset.
            if (!System.IO.File.Exists(aFileName))
            {
                if (string.IsNullOrWhiteSpace(aFileName))
                {
                    return;
                }

                result = Result.Fail($"File '{aFileName}' does not exist.");
                _log.Info(result.Error ?? "");
                System.Windows.MessageBox.Show(result.Error);
                return;
            }
            if (ShowLoadValidationMessages(LoadedProject, aFileName))
            {
                result = LoadedProject.LoadFile(aFileName, false, true);
                if (!result.Success && result.Error != null)
                {
                    System.Windows.MessageBox.Show(result.Error, "File Load Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                }
            }
            
            if (result.Success)
            {
                LoadedProject.FileName = aFileName;
                LoadedProject.ActiveNetwork.doInitTimeTracker(LoadedProject.FileName);

                var dirname = System.IO.Path.GetDirectoryName(LoadedProject.FileName);
                // As in OpenProjectFile, files in the sample folder are not remembered as the last
                // folder.
                if (Equals(dirname, CommonFolders.SampleFilesFolder()))
                {
                    FLastFolder = CommonFolders.DefaultFilePath();
                }
                else
                {
                    FLastFolder = dirname;
                }

                DoUpdateCaption();
                DoUpdateNetworkToolbar();
            }
        }

        //Returns false if user cancelled save file prompt
        //bool ForceSave
        //  True - save file
        //  False - prompts that file has been changes and ask if you want to save file
        //    True - save the file
        //    False - don't save file and return false
        private bool DoSynchroFileSave(bool aForceSave, object aSender = null)
        {
            // Returns at once with true when there are no unsaved changes and no forced save. With
            // the prompt, Yes falls through to the save, No discards the auto-save and returns
            // true, and Cancel returns false; both No and Cancel close the ATMS views.
            DoFrameSaveData();

            if ((!LoadedProject.UnsavedChanges && !aForceSave)) { return true; }

            if (!aForceSave)
            {
                var result = System.Windows.MessageBox.Show("The file has changed.  Save Changes?", "Confirmation", System.Windows.MessageBoxButton.YesNoCancel, System.Windows.MessageBoxImage.Information);

                if (result == MessageBoxResult.No)
                {
                    LoadedProject.ClearAutoSave();
                    SynchroStudio.Synchro.Helpers.MVVMDefinitionsHelper.CloseATMSViews("LoadingFile", MVVMOverlayController);
                    return true;
                }
                if (result == MessageBoxResult.Cancel)
                {
                    SynchroStudio.Synchro.Helpers.MVVMDefinitionsHelper.CloseATMSViews("LoadingFile", MVVMOverlayController);
                    return false;
                }
            }

            // Unnamed projects and files whose extension is not ".syn" (compared in lower case) go
            // through Save As. For example, "net.SYN" is saved in place, while "net.csv" opens
            // Save As.
            if (LoadedProject.FileName == String.Empty)
            {
                SaveAs1Click(this, null);
            }
            else if (Path.GetExtension(LoadedProject.FileName).ToLower() != ".syn")
            {
                SaveAs1Click(this, null);
            }
            else
            {
                // When the licensing check shows its message, the save is refused and false is
                // returned.
                if (CommonLicensingUnit.NotAllowedForLightMessage()) { return false; }

                // A held file lock saves straight away. Without it, the user must confirm with OK
                // before the file is overwritten.
                if (LoadedProject.FileLock.Locked ||
                    SynCustMessage.MessageDlgAsk("This file was not opened with write privileges.\nIt may have been modified by another user.\nDo you want to save anyway?", TMsgDlgType.mtWarning, new SetOf<TMsgDlgBtn> { TMsgDlgBtn.mbOK, TMsgDlgBtn.mbCancel }, 0, "SaveRead") == MessageBoxResult.OK)
                {
                    var result = LoadedProject.SaveFileEx(LoadedProject.FileName, LoadedProject.FileName, 1, Guid.Empty);
                    if (!result.Success && result.Error != null)
                    {
                        _log.Error("File save error " + LoadedProject.FileName + " " + result.Error);
                        System.Windows.MessageBox.Show(result.Error, "Warning", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                    }
                }
            }
            // The result comes from UnsavedChanges rather than from the save call, so a failed
            // save, a declined overwrite or a cancelled Save As all return false.
            return !LoadedProject.UnsavedChanges;
        }

        /// <summary>
        /// FViewPorts is keyed by the viewport number as a string; if a matching form is found it
        /// is activated and focused, otherwise nothing happens.
        /// </summary>
        private void DoBringViewportToFront(int i)
        {
            var viewPort = new SynViewportFrm();
            int idx = 0;
            if (FViewPorts != null && FViewPorts.Find(Convert.ToString(i), ref idx))
            {
                var frm = (SynViewportFrm)FViewPorts.Objects[idx].Value;
                frm.Activate();
                frm.Focus();
            }
        }

        /// <summary>
        /// With more than one node selected, non-intersections are dropped. Bend nodes next to any
        /// selected node are then added repeatedly until a full pass adds nothing, so whole chains
        /// of bends are pulled in. Example: bend 7 touches selected intersection 5 and bend 6
        /// touches 7. Pass 1 checks 6 before 7 is added and adds only 7, pass 2 adds 6, and pass 3
        /// adds nothing and stops.
        /// </summary>
        private void DoMultiDo()
        {
            if (FSelectedNodeIdList.Count > 1)
            {
                // Iterates backwards so that RemoveAt does not shift entries that have not been
                // checked yet.
                for (int i = FSelectedNodeIdList.Count - 1; i >= 0; i--)
                {
                    var node = ((CoreNetwork)LoadedProject.ActiveNetwork).NetNode(FSelectedNodeIdList.GetListIntegerValue(i));
                    if (!node.IsIntersection())
                    {
                        FSelectedNodeIdList.RemoveAt(i);
                    }
                }

                bool foundStuff;
                do
                {
                    foundStuff = false;
                    // Scans every id from 1 to mMaxNodeId; NetNode can return null for unused ids,
                    // which the null check skips.
                    for (int i = 1; i <= ((CoreNetwork)LoadedProject.ActiveNetwork).mMaxNodeId; i++)
                    {
                        var node = ((CoreNetwork)LoadedProject.ActiveNetwork).NetNode(i);
                        if (node != null && node.IsBend() && FSelectedNodeIdList.IntegerValueListIndex(i) < 0)
                        {
                            // Adjacent node ids are read from slots 1 to 9, and a value of 0 or
                            // less means the slot is empty.
                            for (int j = 1; j <= 9; j++)
                            {
                                if (node.GetAdjacentNodeId(j) > 0 && FSelectedNodeIdList.IntegerValueListIndex(node.GetAdjacentNodeId(j)) >= 0)
                                {
                                    FSelectedNodeIdList.AddIntegerValueToList(i);
                                    foundStuff = true;
                                    break;
                                }
                            }
                        }
                    }
                } while (foundStuff);
            }

            // The map receives the final widened list before any property form is opened.
            SynMapFrmModel.gMapWnd.SetIMulti(FSelectedNodeIdList);

            // Outside the net edit, network settings and scenario manager forms, one node opens
            // NodeEdit for that node. More than one clears the current art, zone and frame node
            // and opens NodeEdit with node 0. Inside those forms, only a single selection opens
            // NodeEdit.
            if (!(FCurrentFormType == eChildWindow.frmNetEdit || FCurrentFormType == eChildWindow.frmNetworkSettings || FCurrentFormType == eChildWindow.cwScenarioManager))
            {
                if (FSelectedNodeIdList.Count == 1)
                {
                    DoOpenPropertyForm(eChildWindow.cwNodeEdit, FSelectedNodeIdList.GetListIntegerValue(0), 0, false, TFormView.fvUseCurrent);  //must open NodeEdit form before calling setimulti
                }
                else
                {
                    // When NodeEdit is already the current form, it is first switched to multi
                    // mode with the active network before being reopened.
                    if (FCurrentFormType == eChildWindow.cwNodeEdit)
                    {
                        ((SynNodeEditFrm)FChildForms[(int)eChildWindow.cwNodeEdit]).SetIMulti(LoadedProject.ActiveNetwork);
                    }

                    FCurrentArt = string.Empty;
                    FCurrentZne = string.Empty;
                    FFrameNodeId = 0;

                    DoOpenPropertyForm(eChildWindow.cwNodeEdit, 0, 0, false, TFormView.fvUseCurrent);  //must open NodeEdit form before calling setimulti
                }
            }
            else
            {
                if (FSelectedNodeIdList.Count == 1)
                {
                    DoOpenPropertyForm(eChildWindow.cwNodeEdit, FSelectedNodeIdList.GetListIntegerValue(0), 0, false, TFormView.fvUseCurrent);  //must open NetEdit form before calling setimulti
                }
            }

            UpdateToolbar();
        }

        /// <summary>
        /// Updates many of the UI options
        /// </summary>
        private void UpdateToolbar()
        {
            try
            {
                // Looked up once so that the later checks can test this flag before calling
                // IsIntersection or testing the node's type.
                bool intersectionNull = ((CoreNetwork)LoadedProject.ActiveNetwork).NetNode(FFrameNodeId) == null;
                dxbViewPort.IsEnabled = FCurrentFormType == eChildWindow.cwMap;
                dxbViewPortSplit.IsEnabled = dxbViewPort.IsEnabled;
                IsMapAnchored = LoadedProject.IsLiveBingAnchorValid();

                if (FFrameNodeId == 0 || intersectionNull || !((CoreNetwork)LoadedProject.ActiveNetwork).NetNode(FFrameNodeId).IsIntersection())
                {
                    dxbSign.IsVisible = false;
                    dxbTime.IsVisible = true;
                }
                else if (((CoreNetwork)LoadedProject.ActiveNetwork).NetNode(FFrameNodeId) is CoreSignal)
                {
                    dxbSign.IsVisible = false;
                    dxbTime.IsVisible = true;
                }
                else
                {
                    dxbSign.IsVisible = true;
                    dxbTime.IsVisible = false;
                }

                // Example: node 12 with approach 3 gives approachSelected only. Node 12 with
                // approach 0 gives nodeSelected, and also intersectionSelected when node 12 exists
                // and is an intersection.
                bool approachSelected = (FFrameNodeId != 0 && FFrameApproachId != 0);
                bool intersectionSelected = (FFrameNodeId != 0 && FFrameApproachId == 0 && !intersectionNull && ((CoreNetwork)LoadedProject.ActiveNetwork).NetNode(FFrameNodeId).IsIntersection());
                bool nodeSelected = (FFrameNodeId != 0 && FFrameApproachId == 0);
                bool multipleSelected = FSelectedNodeIdList.Count > 1;
                dxbVol.IsEnabled = (intersectionSelected || approachSelected);
                dxbLane.IsEnabled = (nodeSelected || approachSelected);
                dxbTemplates.IsEnabled = nodeSelected || approachSelected || multipleSelected;
                // The timing tools below all copy this flag, so they are enabled only when an
                // intersection or approach is selected on a CoreSignal node.
                dxbTime.IsEnabled = (intersectionSelected || approachSelected) && !intersectionNull && (((CoreNetwork)LoadedProject.ActiveNetwork).NetNode(FFrameNodeId) is CoreSignal);
                dxbPhase.IsEnabled = dxbTime.IsEnabled;
                dxbTSD.IsEnabled = dxbTime.IsEnabled;
                dxbDetector.IsEnabled = dxbTime.IsEnabled;
                miDetectorTemplates.IsEnabled = dxbTime.IsEnabled;
                dxbPhiTemplate.IsEnabled = dxbTime.IsEnabled;
                miEditPhaseTemplate.IsEnabled = dxbTime.IsEnabled;
                miIntEW.IsEnabled  = dxbTime.IsEnabled;
                miIntNS.IsEnabled = dxbTime.IsEnabled;
                miRingBarrierDesigner.IsEnabled = dxbTime.IsEnabled;
                miClusterEditor.IsEnabled = dxbTime.IsEnabled;
                // The Sign button replaces the Time button only when an intersection or approach
                // is selected on a CoreUnsig node; in every other case Time is shown.
                if ((intersectionSelected || approachSelected) && !intersectionNull && (((CoreNetwork)LoadedProject.ActiveNetwork).NetNode(FFrameNodeId) is CoreUnsig))
                {
                    dxbSign.IsVisible = true;
                    dxbTime.IsVisible = false;
                }
                else
                {
                    dxbSign.IsVisible = false;
                    dxbTime.IsVisible = true;
                }

                // The HCM list is enabled for signal nodes, and for unsignalized nodes whose
                // mUnsigNodeType is the unsignalled or circle controller type.
                dxbHCMList.IsEnabled = (((intersectionSelected || approachSelected) && !intersectionNull &&
                    (
                    (((CoreNetwork)LoadedProject.ActiveNetwork).NetNode(FFrameNodeId) is CoreSignal)
                    || (((CoreNetwork)LoadedProject.ActiveNetwork).NetNode(FFrameNodeId) is CoreUnsig && ((CoreNetwork)LoadedProject.ActiveNetwork).NetNode(FFrameNodeId).nodeScenario.mUnsigNodeType == ControlTypeEnum.UNSIGNALLED_CONTROLLER_TYPE)
                    || ((((CoreNetwork)LoadedProject.ActiveNetwork).NetNode(FFrameNodeId) is CoreUnsig && ((CoreNetwork)LoadedProject.ActiveNetwork).NetNode(FFrameNodeId).nodeScenario.mUnsigNodeType == ControlTypeEnum.CIRCLE_CONTROLLER_TYPE)))));

                // The HCM reports are also enabled whenever nodeSelected is false, such as when an
                // approach is selected or nothing is selected.
                dxbReportHCM2000.IsEnabled = dxbHCMList.IsEnabled || !nodeSelected;
                dxbReportHCM2010.IsEnabled = dxbHCMList.IsEnabled || !nodeSelected;
                dxbReportHCM6th.IsEnabled = dxbHCMList.IsEnabled || !nodeSelected;
                dxbReportHCM7th.IsEnabled = dxbHCMList.IsEnabled || !nodeSelected;
                dxbSimulate.IsEnabled = (nodeSelected || approachSelected);
                // && binds tighter than ||, so delete is enabled for a single node without an
                // approach, for several selected nodes, or for a selected approach.
                dxbDeleteNodeOrLink.IsEnabled = (FFrameNodeId != 0 && FFrameApproachId == 0 || FSelectedNodeIdList.Count > 1 || approachSelected);
                dxbLinkName.IsEnabled = approachSelected;

                miOptIntSplits.IsEnabled = (intersectionSelected || approachSelected) &&
                         !intersectionNull && (((CoreNetwork)LoadedProject.ActiveNetwork).NetNode(FFrameNodeId) is CoreSignal);
                miOptIntCycleLength.IsEnabled = (intersectionSelected || approachSelected) &&
                    !intersectionNull && (((CoreNetwork)LoadedProject.ActiveNetwork).NetNode(FFrameNodeId) is CoreSignal);
                miOptIntOffset.IsEnabled = (intersectionSelected || approachSelected) &&
                    !intersectionNull && (((CoreNetwork)LoadedProject.ActiveNetwork).NetNode(FFrameNodeId) is CoreSignal);

                miTimeSpaceDiag.IsEnabled = FCurrentFormType == eChildWindow.cwTimeSpace;


                // An ATMS integration change starts the notification thread only while
                // fInATMSNotificationThread is false. The change flag is then removed, so the same
                // change is not handled again.
                if (MVVMOverlayController.UIChangeSet.Contains(eModelID.mdlATMSIntegration))
                {
                    if (!fInATMSNotificationThread)
                    {
                        fInATMSNotificationThread = true;
                        FATMSNotificationThread = new TATMSNotificationThread();
                        FATMSNotificationThread.OnTerminate = ATMSNotificationThreadFinished;
                        FATMSNotificationThread.Start();
                    }
                    MVVMOverlayController.RemoveFromUpdateUIChanges(eModelID.mdlATMSIntegration);
                }

                // Update Scenario Dropdown List, Feet/Meter buttons, CAV toggle
                UpdateScenarioDropdown();
            }
            catch(Exception e)
            {
            }
        }

        /// <summary>
        /// Updates Caption on Mainwindow
        /// </summary>
        private void DoUpdateCaption()
        {
            // Long paths are shortened to captionlength characters plus "...": 100 when the file
            // lock is held, 50 when read-only. Example: a 120-character path with limit 100 loses
            // 20 characters starting at index 9, then "..." is inserted there, giving 103
            // characters.
            if (LoadedProject.FileName != String.Empty)
            {
                int captionlength = 100;

                if (!LoadedProject.FileLock.Locked)
                    captionlength = 50;

                string captionFileName = LoadedProject.FileName;
                if (captionFileName.Length > captionlength)
                {
                    captionFileName = captionFileName.Remove(9, captionFileName.Length - captionlength);
                    captionFileName = captionFileName.Insert(9, "...");
                }

                // " Sample" is added to the title only in demo mode for files carrying the sample
                // flag.
                if (LicensingUnit.gAppMode == eAppMode.amDemo && LoadedProject.mSampleFileFlag == NetworkUnitUnit.SIM_SAMPLE_FILE_FLAG)
                    Title = SynNetworkSModel.AppTitle() + " Sample - " + captionFileName;
                else
                    Title = SynNetworkSModel.AppTitle() + " - " + captionFileName;

                if (!LoadedProject.FileLock.Locked)
                    Title += " (read-only)";

                // The recent-files store is rewritten on every caption refresh for a named
                // project.
                DoWriteRecentFiles(LoadedProject.FileName);
            }
            else
            {
                Title = SynNetworkSModel.AppTitle();
            }
        }

        private void DoUpdateNetworkToolbar()
        {
            SetFeetMetricRadio();

            // The handler is detached while the check box is synced to FAutoSave, so the sync does
            // not run miAutoSavePropertiesEditValueChanged as if the user had clicked.
            if (miAutoSave.EditValue == null || (bool)miAutoSave.EditValue != FAutoSave)
            {
                miAutoSave.EditValueChanged -= miAutoSavePropertiesEditValueChanged;
                miAutoSave.EditValue = FAutoSave;
                miAutoSave.EditValueChanged += miAutoSavePropertiesEditValueChanged;

            }

            if (FChildForms[(int)eChildWindow.frmNetworkSettings] != null)
            {
                FChildForms[(int)eChildWindow.frmNetworkSettings].UpdateUI();
            }

            // A live background map without a valid anchor opens network settings so the live data
            // can be set up, but only when IsSupportValid is true.
            if (LoadedProject.BackgroundMapType == eBackgroundMapType.bmtLive && !LoadedProject.IsLiveBingAnchorValid() && IsSupportValid == true)
            {
                DoOpenPropertyForm(eChildWindow.frmNetworkSettings, 0, 0, false, TFormView.fvUseCurrent);  //prompt to setup live data
            }
        }
        #region Scenario
        /// <summary>
        /// The combo is refilled only when the sorted scenario list is non-empty; the selected
        /// value is then set to the active network's scenario name.
        /// </summary>
        private void UpdateScenarioDropdown()
        {
            if (FLoadedProject != null)
            {
                Scenarios = ScenarioDropDownHelper.UpdateScenarioDropdown(FLoadedProject).ToArray();
                Array.Sort(Scenarios);
                if (Scenarios != null && Scenarios.Any())
                {
                    if (ScenarioCombo.Items.Count > 0)
                    {
                        ScenarioCombo.Items.Clear();
                    }
                    ScenarioCombo.Items.AddRange(Scenarios);
                    scenarioComboBox.EditValue = ((CoreNetwork)FLoadedProject.ActiveNetwork).networkScenario.ScenarioName;
                }
            }
        }
        #endregion Scenario

        /// <summary>
        /// Reads recent-file entries numbered 6 down to 1 from the user's registry files key and
        /// adds each non-empty value. When the key cannot be opened, sval stays empty and nothing
        /// is added.
        /// </summary>
        private void DoUpdateRecentFileList(TFileListController aFRecentDocumentsController)
        {
            string key;
            string sval = String.Empty;

            using (var syniniKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(SynConstants.INISect))
            using (var filesKey = syniniKey?.CreateSubKey(GrapHelpUnitUnit.REGKEY_FILES_60))
            {
                for (int i = 6; i >= 1; i--)
                {
                    key = GrapHelpUnitUnit.REGKEY_FILES_RECENT + GrapHelpUnitUnit.dStr(i);
                    if (filesKey != null) sval = Convert.ToString(filesKey?.GetValue(key, string.Empty));
                    if (sval != string.Empty)
                        aFRecentDocumentsController.Add(sval);
                }
            }
        }
        /// <summary>
        /// A missing value defaults to false. checkIfBool accepts "1", "0" and "true"/"false" in
        /// any case, so both registry and .NET boolean text are read.
        /// </summary>
        private void DoUpdateUserOptions()
        {
            using(var synIniKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(SynConstants.INISect))
            using (var optionsKey = synIniKey?.CreateSubKey(GrapHelpUnitUnit.REGKEY_OPTIONS6))
            {
                if (optionsKey != null)
                {
                    FAutoSave = DelphiFunctions.checkIfBool(optionsKey?.GetValue(GrapHelpUnitUnit.REGKEY_OPTIONS6_AUTOSAVE, false).ToString());
                }
            }
        }
        /// <summary>
        /// A missing or unset sample folder is logged and reported, and the list is left unchanged.
        /// Otherwise every *.syn file in it is added, from the last index to the first.
        /// </summary>
        private void DoUpdateSampleFilesList(TFileListController aSampleFilesController)
        {
            var sPath = CommonFolders.SampleFilesFolder();
            if (string.IsNullOrEmpty(sPath) || !Directory.Exists(sPath))
            {
                _log.Error("Missing Sample Files Folder!");
                System.Windows.MessageBox.Show("Missing Sample Files Folder!");
                return;
            }
            var loFiles = FileOperationsUnit.GetFilesInFolder(sPath, "*.syn");
            for (int i = loFiles.Count - 1; i >= 0; i--)
                aSampleFilesController.Add(loFiles.Names[i]);
        }
    }
}
