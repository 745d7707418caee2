/*
 * Handles the main window's save and export commands and keeps its ribbon display buttons in step
 * with the active network's display settings. SaveAs builds a suggested file name and picks one of
 * two shared save dialogs. It then calls SaveDialogAllFormatsTypeChange to turn the chosen filter
 * into FFileType, saves through LoadedProject, and handles the companion settings file, file lock
 * and time tracker. SavePart1Click and SavetoHCS1Click both read the selection state in
 * FFrameNodeId, FFrameApproachId and FSelectedNodeIdList. SetGridInfoBtns first clears every check
 * item and then re-checks the buttons that match the network's link, node and lane display types.
 */
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Map;
using log4net;
using Newtonsoft.Json;
using Synchro.ATMS.Integration;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro.Models;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioCore.Synchro.HCS;
using SynchroStudioCore.Synchro.Interfaces;
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using static SynchroStudio.Common.SupportClasses.DesktopExternal;
using static SynchroStudio.Common.SupportClasses.SynchroDesktopSession;
using static SynchroStudioCore.Synchro.Constants.SynConstants;

namespace SynchroStudio.Synchro.Views;

/// <summary>
/// Interaction logic for SynMainFrm.xaml
/// </summary>
public partial class SynMainFrm : ISynMainView
{
    /// <summary>
    /// aSaveDown picks the dialog that offers all formats rather than only the latest one. A
    /// non-empty aScenarioID or aScenarioName adds a scenario suffix to the suggested name.
    /// Example: project C:\Nets\Main.syn with aScenarioName "AM" suggests C:\Nets\Main-AM.syn.
    /// </summary>
    public void SaveAs(object Sender, Guid aScenarioID, bool aSaveDown, string aScenarioName)
    {
        // This local delegate runs only when renaming the time tracker fails after a successful
        // save. It turns the tracker off on the active network; its three parameters are not used.
        SaveAs_DoSetTimeTrackerNotAvalable doSetTimeTrackerNotAvalable = new SaveAs_DoSetTimeTrackerNotAvalable((DoSetTimeTrackerNotAvalable_Sender, DoSetTimeTrackerNotAvalable_aScenarioID, DoSetTimeTrackerNotAvalable_aSaveDown) =>
        {
            if (LoadedProject != null)
            {
                ((CoreNetwork)LoadedProject.ActiveNetwork).DisableTimeTracker(true);
                ((CoreNetwork)LoadedProject.ActiveNetwork).mTimeTrackerAvailable = false;
            }
        });
        Microsoft.Win32.SaveFileDialog SaveDialog;
        string tmpPath, fromTime, tmpFile, targTime, fileExt, FileName;
        string aHoteFile = string.Empty;
        if (aSaveDown)
        {
            SaveDialog = SaveDialogAllFormats;
        }
        else
        {
            SaveDialog = SaveDialogLatestFormat;
        }

        // This licensing check returns before LoadedProject is read, so a refused user never sees
        // a dialog.
        if (CommonLicensingUnit.NotAllowedForLightMessage(true)) return;

        // The directory is lower-cased so the sample-folder comparison ignores case. An unsaved
        // project starts in FLastFolder. A project in the sample folder is pointed at the default
        // file path instead.
        tmpPath = string.IsNullOrEmpty(LoadedProject.FileName) ? "" : Path.GetDirectoryName(LoadedProject.FileName).ToLower();
        if (tmpPath == string.Empty)
        {
            SaveDialog.InitialDirectory = FLastFolder;
        }
        else if (tmpPath == CommonFolders.SampleFilesFolder().ToLower())
        {
            SaveDialog.InitialDirectory = CommonFolders.DefaultFilePath();
        }
        else
        {
            SaveDialog.InitialDirectory = tmpPath;
        }
        // The extension is captured before the scenario suffix is added and is appended again
        // afterwards, so the suffix lands before the extension.
        fileExt = Path.GetExtension(LoadedProject.FileName);
        FileName = DelphiFunctions.ChangeFileExt(LoadedProject.FileName, "");

        // A scenario name passed in wins. With only an ID, the active network's current scenario
        // name is used instead.
        if ((aScenarioID != Guid.Empty) || (aScenarioName != string.Empty))
        {
            // An unsaved project has no base name, so "Untitled" is used, giving for example
            // "Untitled-AM".
            if (LoadedProject.FileName == string.Empty)
            {
                FileName += "Untitled";
            }

            if (aScenarioName != string.Empty)
            {
                FileName = FileName + "-" + aScenarioName;
            }
            else
            {
                FileName = FileName + "-" + ((CoreNetwork)LoadedProject.ActiveNetwork).networkScenario.ScenarioName;
            }
        }
        FileName += fileExt;
        // Runs before any dialog is shown; the part-save, HCS export and split optimization
        // handlers also call it first.
        DoFrameSaveData();

        // Any other extension is only a suggestion here. Example: Main.sy7 is offered as Main.syn.
        if (FileName != string.Empty && Path.GetExtension(FileName).ToLower() != ".syn")
        {
            FileName = Path.ChangeExtension(FileName, ".syn");
        }

        SaveDialog.FileName = FileName;

        // Ribbon and backstage items can arrive as either a Control or a FrameworkContentElement,
        // so both are checked for the miSaveCombined name. That item preselects filter 7 and
        // suggests a .csv name.
        if ((Sender is Control && (Sender as Control)!.Name == "miSaveCombined") ||
            (Sender is FrameworkContentElement && (Sender as FrameworkContentElement)!.Name == "miSaveCombined"))
        {
            _log.Info("UTDF - Save Combined");
            SaveDialog.FilterIndex = 7;
            SaveDialog.FileName = Path.ChangeExtension(FileName, ".csv");
        }
        else
        {
            SaveDialog.FilterIndex = 1;
        }
        // After a flagged exception, a "_Backup" marker goes in front of the extension. The flag
        // is cleared at the end of a successful non-CSV save.
        if (CommonExceptions.ExceptionThrown)
        {
            SaveDialog.FileName = Path.ChangeExtension(SaveDialog.FileName, "") + "_Backup" + Path.GetExtension(SaveDialog.FileName);
        }
        // Cancelling skips the save entirely; only the InitialDirectory reset at the end still
        // runs.
        if (((bool)SaveDialog.ShowDialog(this)))
        {
            // FFileType is derived from the filter the user actually picked, so a filter change in
            // the dialog decides the format that is written.
            SaveDialogAllFormatsTypeChange(SaveDialog);

            // Validation may still abort after the user has confirmed the dialog; in that case the
            // lock is left untouched.
            if (!ShowSaveValidationMessages(LoadedProject, SaveDialog.FileName, FFileType))
            {
                return;
            }

            // The lock is released before writing and is only taken again, on
            // LoadedProject.FileName, when the save succeeds. A failed save leaves the file
            // unlocked.
            LoadedProject.FileLock.Unlock();

            // SaveFileEx receives the chosen path, the name suggested earlier, the format from
            // FFileType and the scenario ID. A failure that carries an error text is shown as a
            // warning.
            Result saveResult = LoadedProject.SaveFileEx(SaveDialog.FileName, FileName, FFileType, aScenarioID);

            if (!saveResult.Success && saveResult.Error != null)
            {
                MessageBox.Show(saveResult.Error, "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
            }

            // CSV results skip the companion-file conversion, relocking and time-tracker steps,
            // although FLastFolder is still updated.
            if (Path.GetExtension(SaveDialog.FileName).ToLower() != ".csv")
            {
                if (saveResult.Success)
                {
                    // The companion settings file follows the project's extension: .sy6 maps to
                    // .st6, .sy7 to .st7, and anything else to .sim. Example: saving Main.sy7 as
                    // New.syn pairs Main.st7 with New.sim.
                    if (LoadedProject.FileName != string.Empty)
                    {
                        if (Path.GetExtension(LoadedProject.FileName).ToLower() == ".sy6")
                        {
                            fromTime = ".st6";
                        }
                        else if (Path.GetExtension(LoadedProject.FileName).ToLower() == ".sy7")
                        {
                            fromTime = ".st7";
                        }
                        else
                        {
                            fromTime = ".sim";
                        }

                        if (Path.GetExtension(SaveDialog.FileName).ToLower() == ".sy6")
                        {
                            targTime = ".st6";
                        }
                        else if (Path.GetExtension(SaveDialog.FileName).ToLower() == ".sy7")
                        {
                            targTime = ".st7";
                        }
                        else
                        {
                            targTime = ".sim";
                        }

                        tmpFile = DelphiFunctions.ChangeFileExt(LoadedProject.FileName, fromTime);
                        aHoteFile = DelphiFunctions.ChangeFileExt(SaveDialog.FileName, targTime);

                        // The source counts as Fye when iniFileVersion is at least 110. The target
                        // counts as Fye when FFileType is 1 or 2, which means filter 1, 2 or 9.
                        // Conversion is skipped only when both the path and that flag are
                        // unchanged.
                        var fromFileIsFye = LoadedProject.iniFileVersion >= 110;
                        var targFileIsFye = FFileType < 3;
                        if (tmpFile != aHoteFile || fromFileIsFye != targFileIsFye)
                        {
                            SimFileHelper.ConvertMapSettingsIniFile(SynchroDesktopSession.ProjectModel, tmpFile, aHoteFile, fromFileIsFye, targFileIsFye);
                        }

                    }
                    // These steps run only after a successful non-CSV save: mark for backup, lock
                    // the file, refresh the caption and network toolbar, and enable dxbTIA.
                    LoadedProject.bToBackup = true;
                    LoadedProject.FileLock.Lock(LoadedProject.FileName);
                    DoUpdateCaption();
                    DoUpdateNetworkToolbar();

                    dxbTIA.IsEnabled = true;

                    // If the tracker cannot be renamed to the new file, it is disabled.
                    // doInitTimeTracker still runs afterwards in either case.
                    if (!(SynTimeTrackerFrmModel.frmTimeTracker.DoRenameTimeTracker(LoadedProject.FileName))) doSetTimeTrackerNotAvalable(Sender, aScenarioID, aSaveDown);

                    LoadedProject.ActiveNetwork.doInitTimeTracker(LoadedProject.FileName);
                    // Clearing the flag stops later SaveAs calls from suggesting a _Backup name.
                    CommonExceptions.ExceptionThrown = false;
                }
            }

            // This folder becomes the starting folder for the next save of an unsaved project.
            FLastFolder = Path.GetDirectoryName(SaveDialog.FileName);
        }
        // Both save dialogs are shared fields, so the directory is cleared to keep it from
        // carrying over into other uses.
        SaveDialog.InitialDirectory = string.Empty;
    }
    /// <summary>
    /// Sender must be a FileDialog, because the cast throws otherwise. FilterIndex sets DefaultExt
    /// and FFileType as follows: 9 gives tf and 1, 8 gives csv and 7, 7 gives syn and 6, 6 gives
    /// syn and 5, 5 gives syn and 4, 4 and 3 both give syn and 3, 2 gives syn and 2, and 1 gives
    /// syn and 1. Any other index leaves FFileType unchanged.
    /// </summary>
    public void SaveDialogAllFormatsTypeChange(object Sender)
    {
        string txt = string.Empty;
        StringBuilder lpst = new StringBuilder(256);
        string FileName = string.Empty;
        bool b = false;
        Microsoft.Win32.FileDialog sd = (Microsoft.Win32.FileDialog)Sender;

        b = false;
        // Each branch sets b and builds a corrected name only when the current extension differs
        // from the filter's. sd.FileName itself is never changed here.
        if (sd.FilterIndex == 9)
        {
            sd.DefaultExt = "tf";
            if (Path.GetExtension(sd.FileName).ToLower() != ".tf")
            {
                FileName = Path.ChangeExtension(sd.FileName, ".tf");
                b = true;
            }
            FFileType = 1;
        }
        else if (sd.FilterIndex == 8)
        {
            sd.DefaultExt = "csv";
            if (Path.GetExtension(sd.FileName).ToLower() != ".csv")
            {
                FileName = Path.ChangeExtension(sd.FileName, ".csv");
                b = true;
            }
            FFileType = 7;
        }
        else if (sd.FilterIndex == 7)
        {
            sd.DefaultExt = "syn";
            if (Path.GetExtension(sd.FileName).ToLower() != ".syn")
            {
                FileName = Path.ChangeExtension(sd.FileName, ".syn");
                b = true;
            }
            FFileType = 6;
        }
        else if (sd.FilterIndex == 6)
        {
            sd.DefaultExt = "syn";
            if (Path.GetExtension(sd.FileName).ToLower() != ".syn")
            {
                FileName = Path.ChangeExtension(sd.FileName, ".syn");
                b = true;
            }
            FFileType = 5;
        }
        else if (sd.FilterIndex == 5)
        {
            sd.DefaultExt = "syn";
            if (Path.GetExtension(sd.FileName).ToLower() != ".syn")
            {
                FileName = Path.ChangeExtension(sd.FileName, ".syn");
                b = true;
            }
            FFileType = 4;
        }
        else if (sd.FilterIndex == 4)
        {
            sd.DefaultExt = "syn";
            if (Path.GetExtension(sd.FileName).ToLower() != ".syn")
            {
                FileName = Path.ChangeExtension(sd.FileName, ".syn");
                b = true;
            }
            FFileType = 3;
        }
        else if (sd.FilterIndex == 3)
        {
            sd.DefaultExt = "syn";
            if (Path.GetExtension(sd.FileName).ToLower() != ".syn")
            {
                FileName = Path.ChangeExtension(sd.FileName, ".syn");
                b = true;
            }
            FFileType = 3;
        }
        else if (sd.FilterIndex == 2)
        {
            sd.DefaultExt = "syn";
            if (Path.GetExtension(sd.FileName).ToLower() != ".syn")
            {
                FileName = Path.ChangeExtension(sd.FileName, ".syn");
                b = true;
            }
            FFileType = 2;
        }
        else if (sd.FilterIndex == 1)
        {
            sd.DefaultExt = "syn";
            if (Path.GetExtension(sd.FileName).ToLower() != ".syn")
            {
                FileName = Path.ChangeExtension(sd.FileName, ".syn");
                b = true;
            }
            FFileType = 1;
        }
        // To show the corrected name, the method finds the top-level window whose title equals the
        // dialog's title. It then walks that window's children through Win32 calls.
        if (b)
        {
            // The first child whose text equals the current file name (without folder) is renamed
            // to the corrected name. Returning false stops the walk. Window text is read into a
            // 256-capacity buffer, at most 255 characters.
            EnumChildWindows(FindWindow(null, sd.Title), (hwnd, lParam) =>
            {
                GetWindowText(hwnd, lpst, lpst.Capacity - 1);
                txt = lpst.ToString();
                if (txt == Path.GetFileName(sd.FileName))
                {
                    SetWindowText(hwnd, Path.GetFileName(FileName));
                    return false;
                }
                return true;
            }, IntPtr.Zero);
        }
    }
    /// <summary>
    /// The backstage button forwards to the ribbon handler with null event arguments.
    /// </summary>
    public void BackstageSavePart1Click(object Sender, EventArgs e)
    {
        SavePart1Click(Sender, null);
    }
    /// <summary>
    /// Writes the selected intersections to a separate numbered part file. Example:
    /// C:\Nets\Main-P03.syn suggests the first free name from Main-P01.syn to Main-P99.syn.
    /// </summary>
    public void SavePart1Click(object Sender, ItemClickEventArgs e)
    {
        string FileName = string.Empty;
        if (CommonLicensingUnit.NotAllowedForLightMessage(true)) return;
        // A framed node or a non-empty selection is required, and no approach may be framed.
        if (((FFrameNodeId == 0) && (FSelectedNodeIdList.Count == 0)) || (FFrameApproachId > 0))
        {
            SynchroDesktopSession.ProjectModel.ErrorLog.AddError("Info", "To Save Part of a file, select one or more intersections first.");
            return;
        }
        DoFrameSaveData();
        string tFile = LoadedProject.FileName;
        if (tFile != string.Empty)
        {
            // With an empty extension, ChangeExtension keeps the trailing period; the next line
            // removes it. An unsaved project leaves FileName empty.
            tFile = Path.ChangeExtension(LoadedProject.FileName, string.Empty);
            tFile = tFile.SafeSubstring(0, tFile.Length - 1);
            int l = tFile.Length;
            if (l > 4)
            {
                // This strips an existing "-P" suffix of four characters: a dash, a P in either
                // case, any character, and a final digit. The l > 4 guard keeps the indexes in
                // range.
                if ((tFile[l - 3 - 1] == '-') && (tFile[l - 2 - 1].ToString().ToUpper() == "P") && ((tFile[l - 1] >= '0') && (tFile[l - 1] <= '9')))
                {
                    tFile = tFile.SafeSubstring(0, l - 4);
                }
            }

            // The first number whose file does not exist is used. If all 99 exist, the -P99 name
            // is kept. The number is formatted by GrapHelpUnitUnit.dStr0 to width 2.
            for (int i = 1; i <= 99; i++)
            {
                FileName = tFile + "-P" + GrapHelpUnitUnit.dStr0(i, 2) + ".syn";
                if (!File.Exists(FileName))
                {
                    break;
                }
            }
        }
        string oldtitle = SaveDialogAllFormats.Title;
        SaveDialogAllFormats.Title = "Save Part of Network As";
        SaveDialogAllFormats.FileName = FileName;
        // The title is swapped for this call and restored at the end. The dialog's file name is
        // left as set.
        if (((bool)SaveDialogAllFormats.ShowDialog(this)))
        {
            // With no multi-selection, the framed node is added so SavePartFile gets a list. It is
            // removed again when the list holds exactly one entry after saving.
            if (FSelectedNodeIdList.Count == 0)
            {
                FSelectedNodeIdList.AddIntegerValueToList(FFrameNodeId);
            }

            // Here validation runs before SaveDialogAllFormatsTypeChange, the reverse of SaveAs.
            // The file type passed comes from GetFileType.
            if (!ShowSaveValidationMessages(LoadedProject, SaveDialogAllFormats.FileName, GetFileType(), true))
            {
                return;
            }

            SaveDialogAllFormatsTypeChange(SaveDialogAllFormats);

            var result = LoadedProject.ActiveNetwork.SavePartFile(SaveDialogAllFormats.FileName, FSelectedNodeIdList, (int)GetFileType());
            if (!result.Success)
            {
                if (!string.IsNullOrWhiteSpace(result.Error)) MessageBox.Show(result.Error);
                else MessageBox.Show("Unable to save part.", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
            }

            if (FSelectedNodeIdList.Count == 1)
            {
                FSelectedNodeIdList.RemoveAt(0);
            }
        }
        SaveDialogAllFormats.Title = oldtitle;
    }
    /// <summary>
    /// Exports to an HCS file when a framed intersection with no approach is selected, or when more
    /// than one node is selected. The last folder used is kept in the registry under INISect\HCS60,
    /// value HCSPATH.
    /// </summary>
    public void SavetoHCS1Click(object Sender, ItemClickEventArgs e)
    {
        if (CommonLicensingUnit.NotAllowedForVersionMessage(true)) return;
        DoFrameSaveData();
        if (((FFrameNodeId != 0) && (FFrameApproachId == 0) && (((CoreNetwork)LoadedProject.ActiveNetwork).NetNode(FFrameNodeId).IsIntersection())) || FSelectedNodeIdList.Count > 1)
        {
            THCS HCS = new THCS((CoreNetwork)LoadedProject.ActiveNetwork);
            SynErrorMemoFrm errw = SynErrorMemoFrm.InitErrorCheckWindow(this, "Synchro HCS: Errors and Warnings", "", true);
            Microsoft.Win32.SaveFileDialog l = new Microsoft.Win32.SaveFileDialog();
            string FileName, HCSPath;
            CoreNode FromNode = ((CoreNetwork)LoadedProject.ActiveNetwork).NetNode(FFrameNodeId);
            // With a multi-selection, the first listed node replaces the framed node as FromNode.
            if (FSelectedNodeIdList.Count > 1)
            {
                FromNode = ((CoreNetwork)LoadedProject.ActiveNetwork).NetNode(FSelectedNodeIdList.GetListIntegerValue(0));
            }

            l.Title = "Enter filename for HCS file";
            l.Filter = "HCS 3 Data Files (*.HCS or *.HCU)|*.HCS;*.HCU";
            l.DefaultExt = "HCS";
            l.OverwritePrompt = true;
            l.CheckPathExists = true;

            using Microsoft.Win32.RegistryKey INIKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(INISect);
            using var HCSKey = INIKey?.CreateSubKey("HCS60");
            l.InitialDirectory = Convert.ToString(HCSKey?.GetValue("HCSPATH", string.Empty));

            // The suggested name is the project name without extension, followed by " ####" for
            // several nodes or by the node number. Signal nodes get .HCS and others get .HCU.
            FileName = Path.GetFileName(LoadedProject.FileName);
            if (FSelectedNodeIdList.Count > 1)
            {
                FileName = Path.ChangeExtension(FileName, string.Empty) + " ####";
            }
            else
            {
                FileName = Path.ChangeExtension(FileName, string.Empty) + " " + GrapHelpUnitUnit.dStr(FromNode.mNodeId);
            }

            if (FromNode is CoreSignal)
            {
                FileName += ".HCS";
            }
            else
            {
                FileName += ".HCU";
            }
            HCSPath = l.InitialDirectory;
            // A trailing backslash is added before the file name is appended. An empty stored path
            // gives a bare file name.
            if ((HCSPath.Length > 0) && (HCSPath[HCSPath.Length - 1] != '\\'))
            {
                HCSPath += "\\";
            }

            l.FileName = HCSPath + FileName;
            if (((bool)l.ShowDialog(this)))
            {
                FileName = l.FileName;
                // The chosen folder is saved with a trailing backslash only after the user
                // confirms.
                using (Microsoft.Win32.RegistryKey _INIKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(INISect))
                using (var _HCSKey = _INIKey?.CreateSubKey("HCS60"))
                {
                    _HCSKey?.SetValue("HCSPATH", System.IO.Path.GetDirectoryName(FileName) + "\\");
                }
                HCS.FileName = FileName;
                // DoHCS gets the error window's checker, the framed node id, FromNode and the full
                // selection list.
                HCS.DoHCS(errw.ErrorCheck, FFrameNodeId, FromNode, FSelectedNodeIdList);
            }
        }
        else
        {
            SynchroDesktopSession.ProjectModel.ErrorLog.AddError("HCS", "To export to HCS, first select one or more intersection(s).");
        }
    }
    /// <summary>
    /// Rebuilds the checked state of the ribbon display buttons. It clears every check item and
    /// resets the four split buttons. It then reassigns each split button from _selectedHCMType and
    /// the active network's link, node and diagram display types, and finally re-aligns the ribbon.
    /// </summary>
    public void SetGridInfoBtns()
    {
        // Walks every item in dxBarMgr and unchecks each BarCheckItem, so only the buttons
        // assigned below end up checked.
        void DoSetAllButtonsDown()
        {
            for (int i = 0; i <= dxBarMgr.Items.Count - 1; i++)
            {
                if (dxBarMgr.Items[i] is BarCheckItem)
                {
                    ((BarCheckItem)dxBarMgr.Items[i]).IsChecked = false;
                }
            }
        }
        DoSetAllButtonsDown();

        var hcmButton = dxbHCMList;
        var linkButton = dxbLink;
        var nodeButton = dxbNode;
        var laneButton = dxbLaneMovement;

        // The split buttons are reset up front, so any display type not matched below leaves its
        // split button at its default.
        ResetSplitButton(hcmButton, ref FSplitButtonHCM);
        ResetSplitButton(linkButton, ref FSplitButtonLink);
        ResetSplitButton(nodeButton, ref FSplitButtonNode);
        ResetSplitButton(laneButton, ref FSplitButtonLaneMovement);

        // Intersection Results

        DoSetSplitButtonDefault(dxbHCMIntNone);
        DoSetSplitButtonDefault(dxbHCMMvmtNone);

        BarCheckItem? hcmActualButton;
        // An unknown HCM edition gives no button, which resets the HCM split button again before
        // AssignSplitButton is called with null.
        var hcmType = _selectedHCMType;
        switch (hcmType)
        {
            case HCMType.HCM7th:
                hcmActualButton = dxbHCM7thEdition;
                break;
            case HCMType.HCM6th:
                hcmActualButton = dxbHCM6thEdition;
                break;
            case HCMType.HCM2010:
                hcmActualButton = dxbHCM2010;
                break;
            default:
                hcmActualButton = null;
                ResetSplitButton(hcmButton, ref FSplitButtonHCM);
                break;
        }
        AssignSplitButton(hcmButton, hcmActualButton, ref FSplitButtonHCM, false);

        // Ribbon Buttons & Actual
        BarCheckItem? actual;
        // Only the seven named link types are assigned to the link split button. giLinkNone
        // selects dxbNoInfo but leaves the split button reset. Example: giCFCurrent selects dxbCF,
        // which becomes the link button's choice.
        switch (((CoreNetwork)LoadedProject.ActiveNetwork).mMapLinkInfoType)
        {
            case eGridInfo.giLinkSpeed:
                actual = dxbLinkSpeed;
                break;
            case eGridInfo.giCFCurrent:
                actual = dxbCF;
                break;
            case eGridInfo.giCFNatural:
                actual = dxbNCF;
                break;
            case eGridInfo.giLinkLength:
                actual = dxbLinkLength;
                break;
            case eGridInfo.giVolBal:
                actual = dxbVolBalance;
                break;
            case eGridInfo.giVolBalByType:
                actual = dxbVolBalanceByType;
                break;
            case eGridInfo.giDST:
                actual = dxbLinkDistance;
                break;
            case eGridInfo.giLinkNone:
                actual = dxbNoInfo;
                ResetSplitButton(linkButton, ref FSplitButtonLink);
                break;
            default:
                actual = null;
                ResetSplitButton(linkButton, ref FSplitButtonLink);
                break;
        }
        // This check excludes dxbNoInfo and null, so those cases never replace the link split
        // button.
        if ((actual == dxbLinkSpeed) || (actual == dxbCF) || (actual == dxbNCF) || (actual == dxbLinkLength) || (actual == dxbVolBalance) || (actual == dxbVolBalanceByType) || (actual == dxbLinkDistance))
        {
            AssignSplitButton(linkButton, actual, ref FSplitButtonLink, true);
        }

        // The three HCM editions of the same measure share one button. Example: giHCM6thLOSNode
        // selects dxbHCMLOSNode, which goes to the HCM intersection results split button rather
        // than the node button.
        switch (((CoreNetwork)LoadedProject.ActiveNetwork).mMapNodeInfoType)
        {
            case eGridInfo.giLocks:
                actual = dxbLocks;
                break;
            case eGridInfo.giNodeNumber:
                actual = dxbNodeNumbers;
                break;
            case eGridInfo.giZones:
                actual = dxbZones;
                break;
            case eGridInfo.giCycles:
                actual = dxbCyclesGI;
                break;
            case eGridInfo.giNatCycles:
                actual = dxbNCyclesGI;
                break;
            case eGridInfo.giIntDelay:
                actual = dxbDelaysGI;
                break;
            case eGridInfo.giLOS:
                actual = dxbLOSInfo;
                break;
            case eGridInfo.giICU:
                actual = dxbShowICU;
                break;
            case eGridInfo.giNone:
                actual = dxbNoInfo;
                ResetSplitButton(nodeButton, ref FSplitButtonNode);
                break;
            case eGridInfo.giHCM7thIntDelay:
            case eGridInfo.giHCM2010IntDelay:
            case eGridInfo.giHCM6thIntDelay:
                actual = dxbHCMIntDelay;
                break;
            case eGridInfo.giHCM7thLOSNode:
            case eGridInfo.giHCM2010LOSNode:
            case eGridInfo.giHCM6thLOSNode:
                actual = dxbHCMLOSNode;
                break;
            default:
                actual = null;
                ResetSplitButton(nodeButton, ref FSplitButtonNode);
                break;
        }

        // The two HCM node buttons go to dxbHCMIntersectionResults. The eight classic node buttons
        // go to the node split button, and dxbNoInfo goes to neither.
        if (actual == dxbHCMIntDelay || actual == dxbHCMLOSNode)
        {
            AssignSplitButton(dxbHCMIntersectionResults, actual, ref FSplitButtonHCMIntersectionResults, true);
        }
        else if (actual == dxbLocks || actual == dxbNodeNumbers || actual == dxbZones || actual == dxbCyclesGI || actual == dxbNCyclesGI || actual == dxbDelaysGI || actual == dxbLOSInfo || actual == dxbShowICU)
        {
            AssignSplitButton(nodeButton, actual, ref FSplitButtonNode, true);
        }

        // These buttons are read through SynMainFrmModel.frmSynchroMain, while the checks below
        // compare against this window's own fields. They are therefore assigned only when that
        // reference is this window.
        switch (((CoreNetwork)LoadedProject.ActiveNetwork).mMapDiagramType)
        {
            case eTextType.ttNone:
                actual = SynMainFrmModel.frmSynchroMain.dxbNoText;
                ResetSplitButton(laneButton, ref FSplitButtonLaneMovement);
                break;
            case eTextType.ttLanes:
                actual = SynMainFrmModel.frmSynchroMain.dxbMovementArrows;
                break;
            case eTextType.ttVolumes:
                actual = SynMainFrmModel.frmSynchroMain.dxbVolDiagBtn;
                break;
            case eTextType.ttDevVolumes:
                actual = SynMainFrmModel.frmSynchroMain.dxbDevVolBtn;
                break;
            case eTextType.ttFlow:
                actual = SynMainFrmModel.frmSynchroMain.dxbAdjFlow;
                break;
            case eTextType.ttGreen:
                actual = SynMainFrmModel.frmSynchroMain.dxbSOG;
                break;
            case eTextType.ttYellow:
                actual = SynMainFrmModel.frmSynchroMain.dxbSOY;
                break;
            case eTextType.ttSplit:
                actual = SynMainFrmModel.frmSynchroMain.dxbShowSplits;
                break;
            case eTextType.ttVC:
                actual = SynMainFrmModel.frmSynchroMain.dxbShowVC;
                break;
            case eTextType.ttDelay:
                actual = SynMainFrmModel.frmSynchroMain.dxbDelayLG;
                break;
            case eTextType.ttLOS:
                actual = SynMainFrmModel.frmSynchroMain.dxbTextLOS;
                break;
            case eTextType.ttPhase:
                actual = SynMainFrmModel.frmSynchroMain.dxbPhaseBtn;
                break;
            case eTextType.ttDST:
                actual = SynMainFrmModel.frmSynchroMain.dxbDSTMovementBtn;
                break;
            case eTextType.ttHCM7thDelay:
            case eTextType.ttHCM6thDelay:
            case eTextType.ttHCM2010Delay:
                actual = SynMainFrmModel.frmSynchroMain.dxbHCMDelayApp;
                break;
            case eTextType.ttHCM7thLOS:
            case eTextType.ttHCM6thLOS:
            case eTextType.ttHCM2010LOS:
                actual = SynMainFrmModel.frmSynchroMain.dxbHCMLosApp;
                break;
            case eTextType.ttHCM7thVC:
            case eTextType.ttHCM6thVC:
            case eTextType.ttHCM2010VC:
                actual = SynMainFrmModel.frmSynchroMain.dxbHCMVC;
                break;
            default:
                actual = null;
                ResetSplitButton(laneButton, ref FSplitButtonLaneMovement);
                break;
        }
        // The HCM movement buttons of all editions go to dxbHCMMovementResults. The twelve lane
        // buttons go to the lane split button, and dxbNoText goes to neither.
        if (actual == dxbHCMVC || actual == dxbHCMDelayApp || actual == dxbHCMLosApp)
        {
            AssignSplitButton(dxbHCMMovementResults, actual, ref FSplitButtonHCMMovementResults, true);
        }
        else if (actual == dxbMovementArrows || actual == dxbVolDiagBtn || actual == dxbDevVolBtn || actual == dxbAdjFlow || actual == dxbSOG || actual == dxbSOY || actual == dxbShowSplits || actual == dxbShowVC || actual == dxbDelayLG || actual == dxbTextLOS || actual == dxbPhaseBtn || actual == dxbDSTMovementBtn)
        {
            AssignSplitButton(laneButton, actual, ref FSplitButtonLaneMovement, true);
        }

        // Changing split buttons can change item widths, so the ribbon is re-aligned to its
        // current width.
        AlignRibbonItems(dxRibbonMain.ActualWidth);
    }
    /// <summary>
    /// Logs the framed node and the scenario, then opens the Simulate property form.
    /// </summary>
    public void SimulateBtnClick(object Sender, ItemClickEventArgs e)
    {
        _log.Info(string.Format("Simulation Settings - node: {0} scenario: {1}", FFrameNodeId, ((CoreNetwork)LoadedProject.ActiveNetwork).networkScenario.ScenarioName));
        DoShowPropForm(eChildWindow.cwSimulate);
    }
    /// <summary>
    /// Optimizes splits for the framed intersection at its current cycle length.
    /// </summary>
    public void SplitOptClick(object Sender, ItemClickEventArgs e)
    {
        if (CommonLicensingUnit.NotAllowedForLightMessage(true)) return;
        _log.Info(string.Format("Optimize Splits - node: {0} scenario: {1}", FFrameNodeId, ((CoreNetwork)LoadedProject.ActiveNetwork).networkScenario.ScenarioName));
        DoFrameSaveData();
        // Nothing is optimized unless a node is framed and no approach is selected. The status bar
        // is still cleared in that case.
        if (FFrameNodeId > 0 && FFrameApproachId == 0)
        {
            // A locked time plan is logged and shown in red. The early return skips the status
            // clearing at the end, so the message stays visible.
            if (((CoreNetwork)LoadedProject.ActiveNetwork).NetNode(FFrameNodeId).GetTimePlan().timePlanScenario.mTimePlanIsLocked)
            {
                SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.TIMINGS_LOG_TYPE, CommonConstants.TIMINGS_LOCKED_OPTIMIZATION_MESSAGE);
                SetStatus(CommonConstants.TIMINGS_LOCKED_OPTIMIZATION_MESSAGE, ColorExtensions.ColorToInt(Colors.Red));
                return;
            }
            else
            {
                (((CoreNetwork)LoadedProject.ActiveNetwork).NetNode(FFrameNodeId).GetTimePlan() as SynTimePlan)?.OptimizeSplits(((CoreNetwork)LoadedProject.ActiveNetwork).NetNode(FFrameNodeId).GetTimePlan().timePlanScenario.mTimePlanCycle);
            }
        }
        // Clears any earlier status message after an optimization or after a call with no usable
        // selection.
        SetStatus(string.Empty, 0);
    }

    /// <summary>
    /// Opens the support link through AppRegAPI.
    /// </summary>
    public void Support1Click(object Sender, ItemClickEventArgs e)
    {
        AppRegAPI.LaunchSupportURL();
    }
    /// <summary>
    /// Logs the framed node and the scenario, then opens the Timing property form.
    /// </summary>
    public void TimingBtnClick(object Sender, ItemClickEventArgs e)
    {
        _log.Info(string.Format("Timing Settings - node: {0} scenario: {1}", FFrameNodeId, ((CoreNetwork)LoadedProject.ActiveNetwork).networkScenario.ScenarioName));
        DoShowPropForm(eChildWindow.cwTiming);
    }
}
