/*
 * Handles main-window menu commands for printing, redo, the ring-and-barrier designer, saving the
 * whole or part of a network, and exporting to HCS. Most handlers first call DoFrameSaveData and
 * then act on the shared selection state: FFrameNodeId, FFrameApproachId and FSelectedNodeIdList.
 * Save either saves in place or falls through to SaveAs. SaveAs suggests a file name and shows a
 * dialog, then calls SaveDialogAllFormatsTypeChange to turn the chosen filter into FFileType
 * before LoadedProject.SaveFileEx runs. After a successful save, SaveAs moves the map settings
 * file, re-locks the file, refreshes the caption and toolbar, and re-links the time tracker.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using AdditionalClasses;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using SynMainViewInterface;
using SynchroStudio.Models.V12.Core;
using CommonConstants;
using CommonExceptionsUnit;
using ErrorLogFrm;
using GrapHelpUnit;
using NetManagerUnit;
using SynHCSUnit;
using SynMapFrm;
using SynRingBarrFrm;
using SynTimePlansUnit;
using SynTimeSpaceDiagramFrm;
using SynTIAIntegrityThreadUnit;
using SynTimeTrackerFrm;

namespace SynMainFrm
{
    public partial class TfrmSynchroMain : ThemedWindow, ISynMainView
    {
        public void PrintWindow1Click(Object Sender, ItemClickEventArgs e)
        {
            // The version check runs before anything is committed, so a refused print leaves the
            // frame data untouched.
            if (NetworkUnitUnit.NotAllowedForVersionMessage(true)) return;

            DoFrameSaveData();

            // The map and time-space views print themselves. The time-space window is found in
            // FChildForms at the index equal to its enum value.
            switch (FCurrentFormType)
            {
                case SynChildFormUnit.eChildWindow.cwMap:
                    SynMapFrmUnit.gMapWnd.PrintMapWindow(null, null);
                    break;
                case SynChildFormUnit.eChildWindow.cwTimeSpace:
                    ((TTimeSpaceWnd)FChildForms[((int)(SynChildFormUnit.eChildWindow.cwTimeSpace))]).PrintTimeSpaceWindow(null, null);
                    break;
                case SynChildFormUnit.eChildWindow.cwLane:
                case SynChildFormUnit.eChildWindow.cwVolume:
                case SynChildFormUnit.eChildWindow.cwTiming:
                case SynChildFormUnit.eChildWindow.cwPhase:
                case SynChildFormUnit.eChildWindow.cwHCM2010AutoForm:
                case SynChildFormUnit.eChildWindow.cwHCM2010PedForm:
                case SynChildFormUnit.eChildWindow.cwHCM2010RoundaboutPropertyForm:
                case SynChildFormUnit.eChildWindow.cwHCM6thAutoForm:
                case SynChildFormUnit.eChildWindow.cwHCM6thPedForm:
                case SynChildFormUnit.eChildWindow.cwHCM6thRoundaboutPropertyForm:
                case SynChildFormUnit.eChildWindow.cwHCM7thAutoForm:
                case SynChildFormUnit.eChildWindow.cwHCM7thPedForm:
                case SynChildFormUnit.eChildWindow.cwHCM7thRoundaboutPropertyForm:
                case SynChildFormUnit.eChildWindow.cwVirtualController:
                case SynChildFormUnit.eChildWindow.cwSimulate:
                case SynChildFormUnit.eChildWindow.cwDetector:

                    // When the child form shares the screen with the map, the map is printed. Only
                    // a full-screen child form produces a report instead.
                    if (!FChildFormIsFullScreen)
                        SynMapFrmUnit.gMapWnd.PrintMapWindow(null, null);
                    else
                    {
                        // Settings are read from the "report70" ini entry first. The node and
                        // approach from the current frame then override whatever was read, so the
                        // report covers the selected item.
                        SynReportUnit.TReportInfo ri = new SynReportUnit.TReportInfo(LoadedProject, "report70");
                        ri.ReadFromIni(false);
                        ri.FReportNodeId = FFrameNodeId;
                        ri.FReportApproachId = FFrameApproachId;
                        // Each branch replaces the report type set with a single type matching the
                        // current form. cwVirtualController has no branch here, so it keeps the
                        // type set read from the ini.
                        switch (FCurrentFormType)
                        {
                            case SynChildFormUnit.eChildWindow.cwVolume:
                                ri.FReportTypeSet = new AdditionalClasses.SetOf<SynReportUnit.TReportType> { SynReportUnit.TReportType.rptInt3 };
                                break;
                            case SynChildFormUnit.eChildWindow.cwLane:
                                ri.FReportTypeSet = new AdditionalClasses.SetOf<SynReportUnit.TReportType> { SynReportUnit.TReportType.rptInt2 };
                                break;
                            case SynChildFormUnit.eChildWindow.cwTiming:
                                // A timing form reports signal timing (rptInt4) only when the node
                                // is a TCSignal. Any other node gets the unsignalized HCM report.
                                if (LoadedProject.ActiveNetwork.NetNode(FFrameNodeId) is TCSignal)
                                {
                                    ri.FReportTypeSet = new AdditionalClasses.SetOf<SynReportUnit.TReportType> { SynReportUnit.TReportType.rptInt4 };
                                }
                                else
                                {
                                    ri.FReportTypeSet = new AdditionalClasses.SetOf<SynReportUnit.TReportType> { SynReportUnit.TReportType.rptHCMUnsig };
                                }
                                break;
                            case SynChildFormUnit.eChildWindow.cwPhase:
                                ri.FReportTypeSet = new AdditionalClasses.SetOf<SynReportUnit.TReportType> { SynReportUnit.TReportType.rptInt5 };
                                break;
                            case SynChildFormUnit.eChildWindow.cwHCM2010AutoForm:
                                ri.FReportTypeSet = new AdditionalClasses.SetOf<SynReportUnit.TReportType> { SynReportUnit.TReportType.rptHCM2010SignalizedDetail };
                                break;
                            case SynChildFormUnit.eChildWindow.cwHCM2010RoundaboutPropertyForm:
                                ri.FReportTypeSet = new AdditionalClasses.SetOf<SynReportUnit.TReportType> { SynReportUnit.TReportType.rptHCM2010RoundaboutDetail };
                                break;
                            case SynChildFormUnit.eChildWindow.cwHCM2010PedForm:
                                ri.FReportTypeSet = new AdditionalClasses.SetOf<SynReportUnit.TReportType> { SynReportUnit.TReportType.rptHCM2010SignalizedPedestrians };
                                break;
                            case SynChildFormUnit.eChildWindow.cwHCM2010BicycleForm:
                                ri.FReportTypeSet = new AdditionalClasses.SetOf<SynReportUnit.TReportType> { SynReportUnit.TReportType.rptHCM2010SignalizedBicycles };
                                break;
                            case SynChildFormUnit.eChildWindow.cwHCM6thAutoForm:
                                ri.FReportTypeSet = new AdditionalClasses.SetOf<SynReportUnit.TReportType> { SynReportUnit.TReportType.rptHCM6thSignalizedDetail };
                                break;
                            case SynChildFormUnit.eChildWindow.cwHCM6thRoundaboutPropertyForm:
                                ri.FReportTypeSet = new AdditionalClasses.SetOf<SynReportUnit.TReportType> { SynReportUnit.TReportType.rptHCM6thRoundaboutDetail };
                                break;
                            case SynChildFormUnit.eChildWindow.cwHCM6thPedForm:
                                ri.FReportTypeSet = new AdditionalClasses.SetOf<SynReportUnit.TReportType> { SynReportUnit.TReportType.rptHCM6thSignalizedPedestrians };
                                break;
                            case SynChildFormUnit.eChildWindow.cwHCM6thBicycleForm:
                                ri.FReportTypeSet = new AdditionalClasses.SetOf<SynReportUnit.TReportType> { SynReportUnit.TReportType.rptHCM6thSignalizedBicycles };
                                break;
                            case SynChildFormUnit.eChildWindow.cwHCM7thAutoForm:
                                ri.FReportTypeSet = new AdditionalClasses.SetOf<SynReportUnit.TReportType> { SynReportUnit.TReportType.rptHCM7thSignalizedDetail };
                                break;
                            case SynChildFormUnit.eChildWindow.cwHCM7thRoundaboutPropertyForm:
                                ri.FReportTypeSet = new AdditionalClasses.SetOf<SynReportUnit.TReportType> { SynReportUnit.TReportType.rptHCM7thRoundaboutDetail };
                                break;
                            case SynChildFormUnit.eChildWindow.cwHCM7thPedForm:
                                ri.FReportTypeSet = new AdditionalClasses.SetOf<SynReportUnit.TReportType> { SynReportUnit.TReportType.rptHCM7thSignalizedPedestrians };
                                break;
                            case SynChildFormUnit.eChildWindow.cwHCM7thBicycleForm:
                                ri.FReportTypeSet = new AdditionalClasses.SetOf<SynReportUnit.TReportType> { SynReportUnit.TReportType.rptHCM7thSignalizedBicycles };
                                break;
                            case SynChildFormUnit.eChildWindow.cwSimulate:
                            case SynChildFormUnit.eChildWindow.cwDetector:
                                ri.FReportTypeSet = new AdditionalClasses.SetOf<SynReportUnit.TReportType> { SynReportUnit.TReportType.rptInt7 };
                                break;
                        }

                        // The writer takes the report info by reference and is disposed as soon as
                        // the report has run.
                        SynReportUnit.TReportWriter rw = new SynReportUnit.TReportWriter(ref ri,
                            LoadedProject.ActiveNetwork);
                        rw.DoRunReport(string.Empty, null);
                        rw.Dispose();
                    }

                    break;
            }
        }

        public void Redo1Click(Object Sender, ItemClickEventArgs e)
        {
            LoadedProject.UndoManager.PerformRedo();
            // The TIA integrity check runs after the redo, so it sees the restored state.
            SynTIAIntegrityThreadUnit.SynTIAIntegrityThreadUnitUnit.TIAIntegrityCheck();
        }

        //Ring and Barrier Desiger
        public void RingandBarrierDesigner1Click(object Sender, ItemClickEventArgs e)
        {
            DoFrameSaveData();
            // The designer opens only for an intersection-level frame: a node id of 0 means no
            // node, and a non-zero approach id means an approach is shown.
            if (FFrameNodeId == 0)
                return;
            if (FFrameApproachId != 0)
                return;

            var tempNetNode = (TCIntersection)LoadedProject.ActiveNetwork.NetNode(FFrameNodeId);

            // Only signalized intersections get the designer. Other intersection types fall
            // through the switch and nothing happens.
            switch (tempNetNode)
            {
                case TCSignal _:
                    // A locked time plan is reported to the error log and the designer is not
                    // opened.
                    if (tempNetNode.GetTimePlan().timePlanScenario.mTimePlanIsLocked)
                    {
                        ErrorLogFrmUnit.AddError("Timing", $"Timings locked, rings and barriers can't be set.");
                        return;
                    }

                    // The window is owned by the main window and shown modelessly on the node's
                    // time plan, cast to TSTimePlan.
                    var wnd = new SynRingBarrFrm.TRingBarrWnd();
                    wnd.Owner = this;
                    wnd.Show((TSTimePlan)tempNetNode.GetTimePlan());

                    break;
            }
        }
        public void BackstageSave1Click(object Sender, EventArgs e)
        {
            // Save1Click does not use its event argument, so null is passed from the backstage
            // handler.
            Save1Click(Sender, null);
        }
        //Save
        public void Save1Click(Object Sender, ItemClickEventArgs e)
        {
            string SampleFilesFolder;
            string defOpenFilePath;

            if (NetworkUnitUnit.NotAllowedForLightMessage(true)) return;

            // The folder is lowercased so the comparison with the sample folder below ignores
            // case.
            if (string.IsNullOrEmpty(LoadedProject.FileName))
                defOpenFilePath = string.Empty;
            else
                defOpenFilePath = Path.GetDirectoryName(LoadedProject.FileName).ToLower();

            // A backslash is appended so the folder has the same form as the sample folder value.
            // For example, "C:\Proj\net.syn" gives "c:\proj" and then "c:\proj\".
            if (!defOpenFilePath.EndsWith("\\"))
            {
                defOpenFilePath = defOpenFilePath + "\\";
            }

            SampleFilesFolder = CommonConstantsUnit.SampleFilesFolder();
            SampleFilesFolder = SampleFilesFolder.ToLower();
            // A project stored in the sample files folder is always routed to Save As instead of
            // being written in place.
            if (defOpenFilePath == SampleFilesFolder)
                SaveAs1Click(Sender, null);
            else
            {
                // After an exception has been flagged, the user is told and sent to Save As, where
                // a _Backup name is suggested.
                if (CommonExceptionsUnitUnit.ExceptionThrown)
                {
                    MessageBox.Show(CommonConstantsUnit.ExceptionSaveMessage, "Information", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    SaveAs1Click(Sender, null);
                }
                else
                {
                    // The in-place save sets bToBackup only on this path; SaveAs sets it itself
                    // after a successful save.
                    DoSynchroFileSave(true, null);
                    LoadedProject.bToBackup = true;
                }
            }
        }
        public void BackstageSaveAs1Click(object Sender, EventArgs e)
        {
            SaveAs1Click(Sender, null);
        }
        //Save As
        public void SaveAs1Click(Object Sender, ItemClickEventArgs e)
        {
            SaveAs(Sender, Guid.Empty,false);
        }
        /// <summary>
        /// A non-empty aScenarioID adds the scenario name to the suggested file name. aSaveDown
        /// picks the dialog that lists all formats instead of only the latest one.
        /// </summary>
        public void SaveAs(Object Sender, Guid aScenarioID,bool aSaveDown)
        {
            string FileNameOld;
            string FileNameNew;
            string defOpenFilePath;
            string Ext;
            // Local helper used when the time tracker cannot be renamed to the new file. Its three
            // parameters are ignored.
            SaveAs_DoSetTimeTrackerNotAvalable SaveAs_DoSetTimeTrackerNotAvalable = (SaveAs_DoSetTimeTrackerNotAvalable_Sender, SaveAs_DoSetTimeTrackerNotAvalable_aScenarioID, SaveAs_DoSetTimeTrackerNotAvalable_aSaveDown) =>
            {
                if (LoadedProject != null)
                {
                    LoadedProject.ActiveNetwork.DisableTimeTracker(true);
                    LoadedProject.ActiveNetwork.mTimeTrackerAvailable = false;
                }
            };
            SaveFileDialog SD;
            if (aSaveDown == false)
            {
                SD = SaveDialogLatestFormat;
            }
            else
                SD = SaveDialogAllFormats;
            if (NetworkUnitUnit.NotAllowedForLightMessage(true)) return;

            if (string.IsNullOrEmpty(LoadedProject.FileName))
                defOpenFilePath = string.Empty;
            else
                defOpenFilePath = Path.GetDirectoryName(LoadedProject.FileName).ToLower();

            // The start folder is FLastFolder for an unsaved project and the default file path for
            // a sample project. Otherwise it is the project's own folder.
            if (defOpenFilePath == string.Empty)
                SD.InitialDirectory = FLastFolder;
            else if (defOpenFilePath == CommonConstantsUnit.SampleFilesFolder().ToLower())
                SD.InitialDirectory = CommonConstantsUnit.DefaultFilePath();
            else
                SD.InitialDirectory = defOpenFilePath;

            // The extension is kept aside so it can be put back after the scenario suffix is
            // added.
            Ext = Path.GetExtension(LoadedProject.FileName);

            FileNameOld = DelphiFunctions.ChangeFileExt(LoadedProject.FileName, string.Empty);

            // For a scenario save, "C:\net.syn" with scenario "AM" becomes "C:\net-AM.syn". An
            // unsaved project becomes "Untitled-AM".
            if (aScenarioID != Guid.Empty)
            {
                if (LoadedProject.FileName == string.Empty)
                    FileNameOld += "Untitled";
                FileNameOld += "-" + LoadedProject.ActiveNetwork.networkScenario.ScenarioName;
            }

            FileNameOld += Ext;
            DoFrameSaveData();

            if (FileNameOld != String.Empty)
            {
                // Any other extension is replaced, so the suggested name always ends in .syn. For
                // example, "net.sy7" is suggested as "net.syn".
                if (Path.GetExtension(FileNameOld).ToLower() != ".syn")
                    FileNameOld = Path.ChangeExtension(FileNameOld, ".syn");
            }

            SD.FileName = FileNameOld;

            // The combined-save menu item can be a Control or a FrameworkContentElement, so both
            // are checked by name. Filter 8 maps to CSV and file type 7 in
            // SaveDialogAllFormatsTypeChange.
            if ((Sender is Control) && (((Control) Sender).Name == "miSaveCombined")
                || (Sender is FrameworkContentElement) && (((FrameworkContentElement) Sender).Name == "miSaveCombined"))
            {
                SD.FilterIndex = 8;
                SD.FileName = Path.ChangeExtension(FileNameOld, ".csv"); // already set above so need to change again
            }
            else
            {
                SD.FilterIndex = 1;
            }

            // While an exception is flagged, "_Backup" is inserted ahead of the extension so the
            // existing file is not overwritten by default.
            if (CommonExceptionsUnitUnit.ExceptionThrown)
            {
                SD.FileName = Path.ChangeExtension(SD.FileName, string.Empty) + "_Backup" +
                              Path.GetExtension(SD.FileName);
            }

            if (SD.ShowDialog(this) == true)
            {
                // This must run before SaveFileEx, which reads FFileType as set from the chosen
                // filter.
                SaveDialogAllFormatsTypeChange(SD);
                // The lock on the current file is released before saving. It is taken again below
                // on the project's file name after a successful save.
                LoadedProject.FileLock.Unlock();
                
                // If the save fails, none of the follow-up steps run, but FLastFolder is still
                // updated below.
                if (LoadedProject.SaveFileEx(SD.FileName, FileNameOld, false, FFileType, aScenarioID))
                {
                    if (LoadedProject.FileName != String.Empty)
                    {
                        // The settings file extension follows the project extension: .sy6 maps to
                        // .st6, .sy7 to .st7, and anything else to .sim. For example, "b.syn"
                        // gives "b.sim".
                        if (Path.GetExtension(LoadedProject.FileName).ToLower() == ".sy6")
                            FileNameOld = ".st6";
                        else if (Path.GetExtension(LoadedProject.FileName).ToLower() == ".sy7")
                            FileNameOld = ".st7";
                        else
                            FileNameOld = ".sim";
                        if (Path.GetExtension(SD.FileName).ToLower() == ".sy6")
                            FileNameNew = ".st6";
                        else if (Path.GetExtension(SD.FileName).ToLower() == ".sy7")
                            FileNameNew = ".st7";
                        else
                            FileNameNew = ".sim";
                        string OldSettingsFilename =
                            DelphiFunctions.ChangeFileExt(LoadedProject.FileName, FileNameOld);

                        string NewSettingsFilename =
                            DelphiFunctions.ChangeFileExt(SD.FileName, FileNameNew);

                        // Old settings count as stored in the ini from ini version 110 on. For the
                        // new file, any FFileType below 3 stores them in the ini.
                        bool oldSettingsInIni = LoadedProject.iniFileVersion >= 110;
                        bool newSettingsInIni = FFileType < 3;

                        // The settings are converted only when the file name or the storage form
                        // changes; otherwise they are left as they are.
                        if (OldSettingsFilename != NewSettingsFilename || oldSettingsInIni != newSettingsInIni)
                            NetManagerUnitUnit.ConvertMapSettingsIniFile(OldSettingsFilename, NewSettingsFilename,
                                oldSettingsInIni, newSettingsInIni);
                    }

                    LoadedProject.bToBackup = true;

                    LoadedProject.FileLock.Lock((LoadedProject.FileName));
                    DoUpdateCaption();
                    DoUpdateNetworkToolbar();
                    dxbTIA.IsEnabled = true;

                    // If the time tracker cannot be renamed to the saved file, it is disabled and
                    // marked unavailable. It is still re-initialised for the saved file on the
                    // next step.
                    if (!SynTimeTrackerFrmUnit.frmTimeTracker.DoRenameTimeTracker(LoadedProject.FileName))
                        SaveAs_DoSetTimeTrackerNotAvalable(Sender, aScenarioID,aSaveDown);

                    LoadedProject.ActiveNetwork.doInitTimeTracker(LoadedProject.FileName,false);

                    // Clearing the flag lets the next plain Save write in place instead of going
                    // to Save As.
                    CommonExceptionsUnitUnit.ExceptionThrown = false;

                }

                // The folder is remembered whenever the dialog is confirmed, even if the save
                // failed.
                FLastFolder = Path.GetDirectoryName(SD.FileName);
            }

            // InitialDirectory is cleared, so the next use of the shared dialog sets its own start
            // folder.
            SD.InitialDirectory = string.Empty;
        }

        /// <summary>
        /// Maps the dialog's 1-based FilterIndex to a default extension and FFileType. 9 gives .tf
        /// and type 1, and 8 gives .csv and type 7. Indexes 7 down to 1 all give .syn, with types
        /// 6, 5, 4, 3, 3, 2 and 1. Any other index leaves FFileType unchanged.
        /// </summary>
        public void SaveDialogAllFormatsTypeChange(object Sender)
        {
            string txt = string.Empty;
            StringBuilder lpst = new StringBuilder(256);
            string FileName = string.Empty;
            bool b = false;
            FileDialog sd = (FileDialog)Sender;

            b = false;
            // b records whether the typed name's extension differs from the filter's, so that only
            // then the dialog text is rewritten below.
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

            if (b)
            {
                // Finds the window titled like the dialog and walks its child windows. The first
                // child whose text equals the old file name gets the new name; returning false
                // stops the walk. GetWindowText reads at most 255 characters into the 256-capacity
                // buffer.
                External.EnumChildWindows(External.FindWindow((string)null, sd.Title), (IntPtr hwnd, IntPtr lParam) =>
                {
                    External.GetWindowText(hwnd, lpst, lpst.Capacity - 1);
                    txt = lpst.ToString();
                    if (txt == Path.GetFileName(sd.FileName))
                    {
                        External.SetWindowText(hwnd, Path.GetFileName(FileName).ToString());
                        return false;
                    }
                    else
                        return true;
                }, IntPtr.Zero);
            }
        }

        public void BackstageSavePart1Click(object Sender, EventArgs e)
        {
            SavePart1Click(Sender, null);
        }

        //Save Part of File
        public void SavePart1Click(Object Sender, ItemClickEventArgs e)
        {
            // The part file name stays empty for an unsaved project, so the dialog then opens with
            // no suggested name.
            var title = string.Empty;
            string PartFileName = string.Empty;
            if (NetworkUnitUnit.NotAllowedForLightMessage(true)) return;

            // A part save needs a frame intersection or at least one selected node. A frame
            // showing an approach is refused even when nodes are selected.
            if ((FFrameNodeId == 0 && FSelectedNodeIdList.Count == 0) || (FFrameApproachId > 0))
            {
                ErrorLogFrmUnit.AddError("Info", "To Save Part of a file, select one or more intersections first.");
                return;
            }

            DoFrameSaveData();

            string FileName = LoadedProject.FileName;
            if (FileName != string.Empty)
            {
                // ChangeExtension with an empty string keeps the trailing period, and the next
                // line removes it. For example, "C:\net.syn" becomes "C:\net." and then "C:\net".
                FileName = Path.ChangeExtension(LoadedProject.FileName, string.Empty);
                FileName = FileName.SafeSubstring(0, FileName.Length - 1);
                int Len = FileName.Length;
                // A name already ending in a "-P" part suffix has those four characters stripped,
                // so "C:\net-P03" becomes "C:\net". Only the dash, the P and the last digit are
                // checked.
                if (Len > 4)
                {
                    if (FileName[Len - 3 - 1] == '-')
                    {
                        if ((FileName[Len - 2 - 1]).ToString().ToUpper() == "P")
                        {
                            if ((FileName[Len - 1] >= '0') && (FileName[Len - 1] <= '9'))
                                FileName = FileName.SafeSubstring(0, Len - 4);
                        }
                    }
                }

                // The first candidate from -P01 to -P99 that does not yet exist is kept. If all 99
                // exist, the loop ends with the -P99 name.
                for (int i = 1; i <= 99; i++)
                {
                    PartFileName = FileName + "-P" + GrapHelpUnitUnit.dStr0(i, 2) + ".syn";
                    if (!File.Exists(PartFileName))
                        break;
                }
            }

            // The shared dialog's title is changed for this save and restored at the end, whether
            // or not the dialog was confirmed.
            title = SaveDialogAllFormats.Title;
            SaveDialogAllFormats.Title = "Save Part of Network As";

            SaveDialogAllFormats.FileName = PartFileName;

            if (SaveDialogAllFormats.ShowDialog(this) == true)
            {
                // The frame node is added to the selection only after the user confirms, so
                // cancelling leaves the selection list unchanged.
                if (FSelectedNodeIdList.Count == 0)
                    FSelectedNodeIdList.AddIntegerValueToList(FFrameNodeId); // only current intersection to save

                // The file type comes from GetFileType. The filter-to-type mapping in
                // SaveDialogAllFormatsTypeChange is not applied here.
                LoadedProject.ActiveNetwork.SavePartFile(SaveDialogAllFormats.FileName, FSelectedNodeIdList, GetFileType());

                // if only current frame intersection selected then remove from list since no more selected
                // need to add to list when button pressed so we know what intersections to save
                if (FSelectedNodeIdList.Count == 1)
                {
                    FSelectedNodeIdList.RemoveAt(0); // added intersection to be saved is only item in list, unless more were selected
                }
            }

            SaveDialogAllFormats.Title = title;
        }

        //Save to HCS
        public void SavetoHCS1Click(Object Sender, ItemClickEventArgs e)
        {
            // The version check runs before the frame data is committed.
            if (NetworkUnitUnit.NotAllowedForVersionMessage(true)) return;

            DoFrameSaveData();

            // Export needs either a frame intersection with no approach shown, or more than one
            // selected node.
            if ((FFrameNodeId != 0 && FFrameApproachId == 0 &&
                 LoadedProject.ActiveNetwork.NetNode(FFrameNodeId).IsIntersection()) ||
                FSelectedNodeIdList.Count > 1)
            {
                // The HCS object is created once, bound to the network active at that moment, and
                // reused by every later export.
                if (SynHCSUnit.SynHCSUnitUnit.hcsObj == null)
                    SynHCSUnit.SynHCSUnitUnit.hcsObj = new THCS(
                        (TCNetwork)LoadedProject.ActiveNetwork);

                SynHCSUnit.SynHCSUnitUnit.hcsObj.DoHCS(FFrameNodeId, LoadedProject.ActiveNetwork.NetNode(FFrameNodeId),
                    FSelectedNodeIdList);
            }
            else
            {
                // A lone selected node that is not the frame intersection does not qualify and is
                // reported here.
                ErrorLogFrmUnit.AddError("HCS", "To export to HCS, first select one or more intersection(s).");
            }
        }
    }
}
