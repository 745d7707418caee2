/*
 * Runs a modal WPF dialog for editing simulation parameters on three grid pages (vehicle types,
 * driver types and scheduled intervals) and on a page of volume and timing data-file settings.
 * Vehicle and driver edits go into vehTypesCopy, a working copy of GraphicsConstants.gVehTypes,
 * while interval edits go straight into the shared SimSchedulerModel.gScheduler arrays. FormCreate
 * records the interval count and entries so that show() can write them back when the dialog is not
 * confirmed. Choosing a page runs PageControl1Change, then SetupGrid, SetupColumns and UpdateData;
 * property changes in the column view models come back through DataChanged, which flags the page
 * in pageDirty and refreshes its grid. show() stops the scheduler, opens the dialog and, on OK,
 * commits only the pages flagged dirty. ScanData restarts the shared data scanner, and the
 * scanner's lists reach the combos through UpdateCombos.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Win32;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudio.Graphics;
using SynchroStudio.SimTraffic.Helpers;
using SynchroStudio.SimTraffic.Models;
using SynchroStudio.SimTraffic.ViewModels;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.Interfaces;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Dialogs;
using DevExpress.Xpf.LayoutControl;
using DevExpress.Xpf.Core;
using SynchroStudioCore.Models.V12.Core;
using Tools = SynchroStudio.Common.SupportClasses.FileOperationsUnit;
using StatsUnit;
using SynchroStudio.Synchro.Views;

namespace SynchroStudio.SimTraffic.Views
{
    public partial class TParamWnd : ThemedWindow
    {
        /// <summary>
        /// One view model per vehicle-type column. SetupColumns only ever appends to ten entries,
        /// and every entry points at vehTypesCopy.
        /// </summary>
        private ObservableCollection<VehicleViewModel> _vehiclesViewModel = new ObservableCollection<VehicleViewModel>();
        private ObservableCollection<DriverViewModel> _driversViewModel = new ObservableCollection<DriverViewModel>();
        /// <summary>
        /// Holds one view model per scheduled interval plus one trailing placeholder column with an
        /// empty label. Its ColumnId equals mIntervalsNumber, which is the value the DisableIf...
        /// style handlers use to keep that column disabled.
        /// </summary>
        private ObservableCollection<IntervalViewModel> _intervalsViewModel = new ObservableCollection<IntervalViewModel>();
        /// <summary>
        /// Records the rows SetupGrid inserts from code. Re-entering a page removes that grid's
        /// rows and unhooks their events before it inserts new ones, so the rows never stack up.
        /// </summary>
        private List<SynchroGridRow> _codeCreatedRows = new List<SynchroGridRow>();

        /// <summary>
        /// Becomes true once setupData has loaded the data-file controls from the scheduler. Before
        /// that, IsTimingData and IsVolData read the scheduler instead of the controls, and
        /// SaveDataFields does nothing.
        /// </summary>
        internal bool bDataSetup;
        /// <summary>
        /// True only while setupData is writing the controls. The checkbox and volume-style
        /// handlers return early during that time, so programmatic changes do not start scans or
        /// rebuild the file name.
        /// </summary>
        internal bool bSettingUp;
        internal CoreNetwork net;
        /// <summary>
        /// The interval count captured in FormCreate. show() puts it back if the dialog is
        /// cancelled.
        /// </summary>
        internal int nIntvlsOld;
        /// <summary>
        /// The interval entries captured in FormCreate, indexed like mScheduledIntervals. show()
        /// writes the first nIntvlsOld of them back if the dialog is cancelled.
        /// </summary>
        internal TInterval[] intvlsOld = new TInterval[StatsInterval.MAX_INTERVAL_ID + 1];
        /// <summary>
        /// Per-page change flags read by show(). Index 0 is vehicles, 1 is drivers, 2 is intervals
        /// and 3 is the data-file settings. Only indices 0 to 3 are ever set to true in this class;
        /// FormCreate clears all ten.
        /// </summary>
        internal bool[] pageDirty = new bool[10];
        /// <summary>
        /// Start-time values copied from the data scanner in UpdateCombos. Every interval view
        /// model receives this same list instance.
        /// </summary>
        internal TIntegerValuesList timeList = new TIntegerValuesList();
        /// <summary>
        /// Working copy of the global vehicle types. show() assigns it back to gVehTypes only when
        /// page 0 or 1 is dirty, and sets it to null when the dialog ends.
        /// </summary>
        internal TVehicleTypes vehTypesCopy = new TVehicleTypes();
        internal TStringList planList; // plan IDs associated with each time
        /// <summary>
        /// Shared save dialog that SelTimeFileClick reuses for the timing file. OverwritePrompt is
        /// off, so choosing an existing file raises no overwrite warning.
        /// </summary>
        public SaveFileDialog SaveDialog1 = new SaveFileDialog()
        {
            DefaultExt = "dat",
            Filter = "Comma Separated (*.csv)|*.csv",
            Title = "Select Data File",
            OverwritePrompt = false
        };

        /// <summary>
        /// Applies the dialog style from the window resources. This constructor does not set net,
        /// and SetupGrid, VolStyleChange and FormCreate all read net.
        /// </summary>
        public TParamWnd()
        {
            this.InitializeComponent();
            this.Style = this.Resources["SynchroDialogStyle"] as Style;
        }

        /// <summary>
        /// Inserts a cleared interval at the selected column and shifts the later intervals right.
        /// It acts only on the Intervals page, only when a cell is selected, and only while the
        /// count is below MAX_INTERVAL_ID. For example, with 3 intervals and column 1 selected,
        /// entry 3 takes entry 2, entry 2 takes entry 1, entry 1 is cleared and the count becomes
        /// 4.
        /// </summary>
        public void AddCmdClick(Object Sender, RoutedEventArgs e)
        {
            int nNewInt = default, cInt = default;
            if (IntervalsTab.IsChecked != true)
                return;

            // Commits any pending cell edit before the array is reshuffled, so the edit lands on
            // the interval it was typed into.
            SaveData();
            if (SimSchedulerModel.gScheduler.mIntervalsNumber >= StatsInterval.MAX_INTERVAL_ID)
                return;

            if (IntervalsGrid.SelectedCell != null)
            {
                nNewInt = IntervalsGrid.SelectedCell.ColumnIndex;
            }
            else
            {
                return;
            }

            // Copies from the top index down, so each entry is moved before the copy below
            // overwrites it.
            for (cInt = SimSchedulerModel.gScheduler.mIntervalsNumber; cInt >= nNewInt + 1; cInt -= 1)
            {
                SimSchedulerModel.gScheduler.mScheduledIntervals[cInt] =
                    SimSchedulerModel.gScheduler.mScheduledIntervals[cInt - 1];
            }

            StatsInterval.ClearIntvl(ref SimSchedulerModel.gScheduler.mScheduledIntervals[nNewInt]);
            SimSchedulerModel.gScheduler.mIntervalsNumber += 1;
            // Rebuilds the column view models for the new count, then RedoStarts re-chains the
            // start times so the inserted interval begins where its predecessor ends.
            SetupColumns(IntervalsGrid);
            RedoStarts();
            pageDirty[2] = true;
        }

        /// <summary>
        /// Commits the pending cell edit and closes with DialogResult false. show() then takes its
        /// restore branch for the intervals and does not copy vehTypesCopy back.
        /// </summary>
        public void CancelClick(Object Sender, RoutedEventArgs e)
        {
            SaveData();
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// Reloads defaults for the current page. The vehicle and driver pages share vehTypesCopy,
        /// so both are flagged dirty and both grids are rebuilt, but the reload itself runs only
        /// when IsSimTrafficLaunch is set. On the Intervals page the scheduler's intervals are
        /// reloaded in place through LoadIntervals(true).
        /// </summary>
        public void DefaultClick(Object Sender, RoutedEventArgs e)
        {
            SynchroGrid grid = GetCurrentGrid();
            if (grid == VehiclesGrid || grid == DriversGrid)
            {
                if (SynchroDesktopSession.ProjectModel.IsSimTrafficLaunch)
                {
                    vehTypesCopy.LoadDriverVehicles(true);
                }

                pageDirty[0] = true;
                pageDirty[1] = true;
                SetupColumns(VehiclesGrid);
                SetupColumns(DriversGrid);
            }
            else if (grid == IntervalsGrid)
            {
                SimSchedulerModel.gScheduler.LoadIntervals(true);
                pageDirty[2] = true;
                SetupColumns(IntervalsGrid);
            }
        }

        /// <summary>
        /// Removes the interval in the selected column by shifting each later entry one place left,
        /// then lowers the count. For example, with 4 intervals and column 1 selected, entry 1
        /// takes entry 2 and entry 2 takes entry 3, and the count becomes 3. Selecting the trailing
        /// placeholder column, whose index equals the count, does nothing.
        /// </summary>
        public void DelCmdClick(Object Sender, RoutedEventArgs e)
        {
            int nDel = default, cInt = default;
            if (IntervalsTab.IsChecked != true)
                return;

            SaveData();

            if (IntervalsGrid.SelectedCell != null)
            {
                nDel = IntervalsGrid.SelectedCell.ColumnIndex;
            }
            else
            {
                return;
            }

            if (nDel == SimSchedulerModel.gScheduler.mIntervalsNumber)
                return;

            cInt = nDel;
            // The loop stops at count - 2 because the last live entry has no successor to copy
            // from. After the count drops, that entry lies outside the live range.
            while (cInt <= SimSchedulerModel.gScheduler.mIntervalsNumber - 2)
            {
                SimSchedulerModel.gScheduler.mScheduledIntervals[cInt] =
                                SimSchedulerModel.gScheduler.mScheduledIntervals[cInt + 1];
                cInt += 1;
            }

            SimSchedulerModel.gScheduler.mIntervalsNumber -= 1;
            SetupColumns(IntervalsGrid);
            pageDirty[2] = true;
        }

        public void FormActivate(Object Sender)
        {
        }

        /// <summary>
        /// Prepares the dialog's state. It creates the shared data scanner if there is none, clears
        /// every dirty flag, copies gVehTypes into vehTypesCopy, records the interval count and
        /// entries for show() to restore, and resets the data-setup flag and both combo lists. It
        /// also publishes this window in SimParamsFrmUnit.ParamWnd; show() clears that reference at
        /// the end.
        /// </summary>
        public void FormCreate(Object Sender, EventArgs e)
        {
            int cTab = default, cInt = default;

            if (SimDatalistUnitUnit.DataAcc == null)
            {
                SimDatalistUnitUnit.DataAcc = new SynDataListFrm(net);
            }

            for (cTab = 0; cTab <= 9; cTab += 1)
                pageDirty[cTab] = false;
            vehTypesCopy = new TVehicleTypes();
            vehTypesCopy.Assign(GraphicsConstants.gVehTypes);
            nIntvlsOld = SimSchedulerModel.gScheduler.mIntervalsNumber;
            for (cInt = 0; cInt <= SimSchedulerModel.gScheduler.mIntervalsNumber - 1; cInt += 1)
                intvlsOld[cInt] = SimSchedulerModel.gScheduler.mScheduledIntervals[cInt];
            bDataSetup = false;
            planList = new TStringList();
            timeList = new TIntegerValuesList();
            SimParamsFrmUnit.ParamWnd = this;
        }

        /// <summary>
        /// Shift+Insert and Shift+Delete mirror the add and delete buttons. Both handlers check for
        /// the Intervals page themselves, so the keys do nothing on the other pages.
        /// </summary>
        public void FormKeyDown(Object Sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Insert:
                    {
                        if (Keyboard.Modifiers.HasFlag(ModifierKeys.Shift) == true)
                        {
                            AddCmdClick(this, e);
                        }

                        break;
                    }
                case Key.Delete:
                    {
                        if (Keyboard.Modifiers.HasFlag(ModifierKeys.Shift) == true)
                        {
                            DelCmdClick(this, e);
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Commits the pending cell edit and closes with DialogResult true. show() then applies the
        /// dirty pages.
        /// </summary>
        public void OKClick(Object Sender, RoutedEventArgs e)
        {
            SaveData();
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// Selects a page by checking the CheckBox at that index in PageControl1. An index that is
        /// out of range, or a child that is not a CheckBox, is ignored.
        /// </summary>
        public void SetPageIndex(int index)
        {
            if (index > -1 && index < PageControl1.Children.Count)
            {
                CheckBox checkBox = PageControl1.Children[index] as CheckBox;
                if (checkBox != null)
                {
                    checkBox.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// Makes the CheckBoxes act as tabs. The one that raised the event stays checked and is
        /// disabled so it cannot be unchecked; every other one is cleared and enabled. The
        /// GridsContainer child at the same index is shown and the rest are collapsed, so both
        /// panels must keep the same child order.
        /// </summary>
        public void PageControl1Change(Object Sender, RoutedEventArgs e)
        {
            for (int index = 0; index < PageControl1.Children.Count; index++)
            {
                CheckBox checkBox = PageControl1.Children[index] as CheckBox;
                if (checkBox != null)
                {
                    if (Sender == checkBox)
                    {
                        checkBox.IsChecked = true;
                        checkBox.IsEnabled = false;
                        GridsContainer.Children[index].Visibility = Visibility.Visible;
                    }
                    else
                    {
                        checkBox.IsChecked = false;
                        checkBox.IsEnabled = true;
                        GridsContainer.Children[index].Visibility = Visibility.Collapsed;
                    }
                }
            }

            // GetCurrentGrid returns null for the data-file page (index 3 or above), so only the
            // grid pages are rebuilt here. The Default button's visibility is then matched to the
            // page.
            SynchroGrid grid = GetCurrentGrid();
            if (grid != null)
            {
                SetupGrid(grid);
            }

            updateDef();
        }

        /// <summary>
        /// Commits the pending cell edit of the page being left, so the edit is not lost when its
        /// grid is hidden.
        /// </summary>
        public void PageControl1Changing(Object Sender, ref bool AllowChange)
        {
            SaveData();
        }

        /// <summary>
        /// The random seed is stored in interval 0, and show() saves it only when page 2 is dirty,
        /// so a seed change flags the Intervals page.
        /// </summary>
        public void RandomChange(Object Sender, RoutedEventArgs e)
        {
            pageDirty[2] = true;
        }

        /// <summary>
        /// Offers the current timing file name as the starting choice. If the user cancels, the
        /// text is left as it was; on confirmation the new name is stored and the data is
        /// rescanned.
        /// </summary>
        public void SelTimeFileClick(Object Sender, RoutedEventArgs e)
        {
            String str = TimingFile.Text;

            SaveDialog1.Title = "Select File for Timing Data";
            SaveDialog1.FileName = str;
            SaveDialog1.FilterIndex = 1;
            if (Path.GetExtension(str).ToUpper() == ".CSV")
            {
                SaveDialog1.FilterIndex = 2;
            }

            if (SaveDialog1.ShowDialog(this) == false)
            {
                return;
            }

            TimingFile.Text = SaveDialog1.FileName;
            ScanData();
        }

        /// <summary>
        /// Enables the timing group to match the checkbox. A rescan runs only when the checkbox is
        /// turned on.
        /// </summary>
        public void TimeDataChkClick(Object Sender, RoutedEventArgs e)
        {
            if (bSettingUp == true)
                return;
            if (TimeDataChk.IsChecked == true)
            {
                timeGroup.IsEnabled = true;
            }
            else
            {
                timeGroup.IsEnabled = false;
            }

            if (TimeDataChk.IsChecked == true)
            {
                ScanData();
            }
        }

        /// <summary>
        /// Enables the volume group to match the checkbox. A rescan runs only when the checkbox is
        /// turned on.
        /// </summary>
        public void VolDataChkClick(Object Sender, RoutedEventArgs e)
        {
            if (bSettingUp == true)
                return;
            if (VolDataChk.IsChecked == true)
            {
                volGroup.IsEnabled = true;
            }
            else
            {
                volGroup.IsEnabled = false;
            }

            if (VolDataChk.IsChecked == true)
            {
                ScanData();
            }
        }

        /// <summary>
        /// Replaces the volume file name with the one VolumeDataFilename derives for the newly
        /// chosen style from the project's ini section. The ini object is disposed once the name is
        /// read.
        /// </summary>
        public void VolStyleChange(Object Sender, RoutedEventArgs e)
        {
            if (bSettingUp == true)
                return;
            TVolumeStyle vs = default;
            ISimSettings iniFile;

            iniFile = net.project.CreateNetIniFileObject();
            vs = (TVolumeStyle)VolStyle.SelectedIndex;
            volDataFile.Text = SynchroStudioCore.Synchro.Models.SynDataCoreModel.VolumeDataFilename(iniFile, ((CoreProject)net.project).GetSimINISectionName("Intervals7_", iniFile, true, false), vs);
            iniFile.Dispose();
        }

        /// <summary>
        /// Lets the user pick a file or folder for the current volume style. Only on success are
        /// the style, the file name and a rescan applied; on cancel the text box keeps its old
        /// value.
        /// </summary>
        public void wrVolClickClick(Object Sender, RoutedEventArgs e)
        {
            TVolumeStyle vs = default;
            String fn = volDataFile.Text;

            vs = (TVolumeStyle)VolStyle.SelectedIndex;
            if (SelectVolumeFile(ref fn, vs) == true)
            {
                VolStyle.SelectedIndex = (int)vs;
                volDataFile.Text = fn;
                ScanData();
            }
        }

        /// <summary>
        /// Opens a folder browser whose start folder is the first item SplitPath returns for
        /// Directory. A new-folder button is shown only when Options contains sdAllowCreate. If
        /// anything in the first attempt throws, the browser is shown again starting at dir, and
        /// Directory is overwritten only when that second dialog is confirmed. In the first path
        /// Directory receives SelectedPath whatever the dialog result, and the method returns true
        /// only on confirmation.
        /// </summary>
        private bool SelectDirectoryEx(ref String Directory, ref String dir, SetOf<TSelectDirOpt> Options)
        {
            bool result = false;
            DXFolderBrowserDialog FolderBrowser = new DXFolderBrowserDialog();

            try
            {
                String Path = Tools.SplitPath(Directory).Item1;
                FolderBrowser.SelectedPath = Path;

                if (Options.Contains(TSelectDirOpt.sdAllowCreate))
                {
                    FolderBrowser.ShowNewFolderButton = true;
                }
                else
                {
                    FolderBrowser.ShowNewFolderButton = false;
                }

                result = FolderBrowser.ShowDialog() == true;
                Directory = FolderBrowser.SelectedPath;
            }
            catch (Exception)
            {
                FolderBrowser.SelectedPath = dir;
                if (Options.Contains(TSelectDirOpt.sdAllowCreate))
                {
                    FolderBrowser.ShowNewFolderButton = true;
                }
                else
                {
                    FolderBrowser.ShowNewFolderButton = false;
                }

                result = FolderBrowser.ShowDialog() == true;
                dir = FolderBrowser.SelectedPath;
                if (result == true)
                {
                    Directory = dir;
                }
            }

            return result;
        }

        /// <summary>
        /// Produces a volume data source for the given style. The TMC and by-date CSV styles pick a
        /// folder and then append a wildcard file pattern, so a confirmed C:\Data becomes
        /// C:\Data\TMC*.VOL or C:\Data\V*.CSV. The single-CSV style picks one file. The pattern is
        /// appended even after a cancel, but the caller uses fn only when the result is true.
        /// </summary>
        private bool SelectVolumeFile(ref String fn, TVolumeStyle volStyle)
        {
            bool result = false;
            Microsoft.Win32.OpenFileDialog OpenFileDialog1;
            // The project file name is passed to SelectDirectoryEx as dir, the start path for its
            // fallback dialog.
            String dir = SynchroDesktopSession.ProjectModel.CurrentProject.FileName;

            String xx = fn;
            switch (volStyle)
            {
                case TVolumeStyle.vsTMC:
                    {
                        SetOf<TSelectDirOpt> Options = new SetOf<TSelectDirOpt>();
                        Options.Add(TSelectDirOpt.sdPerformCreate);
                        Options.Add(TSelectDirOpt.sdPrompt);
                        Options.Add(TSelectDirOpt.sdAllowCreate);

                        result = SelectDirectoryEx(ref xx, ref dir, Options);

                        fn = xx;

                        // A backslash is added only when one is missing, so the pattern never
                        // follows a doubled separator. An empty selection leaves just the bare
                        // pattern.
                        if (fn != String.Empty)
                        {
                            if (fn[fn.Length - 1] != '\\')
                            {
                                fn = fn + "\\";
                            }
                        }

                        fn = fn + "TMC*.VOL";
                        break;
                    }
                case TVolumeStyle.vsByDateCSV:
                    {
                        SetOf<TSelectDirOpt> Options = new SetOf<TSelectDirOpt>();
                        Options.Add(TSelectDirOpt.sdPerformCreate);
                        Options.Add(TSelectDirOpt.sdPrompt);
                        Options.Add(TSelectDirOpt.sdAllowCreate);

                        result = SelectDirectoryEx(ref xx, ref dir, Options);

                        fn = xx;

                        if (fn != String.Empty)
                        {
                            if (fn[fn.Length - 1] != '\\')
                            {
                                fn = fn + "\\";
                            }
                        }

                        fn = fn + "V*.CSV";
                        break;
                    }
                case TVolumeStyle.vsCSV:
                    {
                        OpenFileDialog1 = new Microsoft.Win32.OpenFileDialog();
                        OpenFileDialog1.Title = "Select File for Volume Data";
                        OpenFileDialog1.FileName = fn;
                        OpenFileDialog1.Filter = "Comma Seperated (*.csv)|*.csv";
                        OpenFileDialog1.FilterIndex = 1;
                        OpenFileDialog1.DefaultExt = "csv";
                        if (OpenFileDialog1.ShowDialog() == true)
                        {
                            fn = OpenFileDialog1.FileName;
                            result = true;
                        }

                        break;
                    }
            }

            return result;
        }

        /// <summary>
        /// Rebuilds the combo items from the string list. The typed text is saved first and written
        /// back afterwards, so rebuilding the list does not change the current entry.
        /// </summary>
        private void upStringCombo(ComboBoxEdit cmb, TStringList strList)
        {
            string textBefore = cmb.Text;

            int cnt = 0;
            cmb.Items.Clear();
            for (cnt = 0; cnt <= strList.Count - 1; cnt++)
            {
                cmb.Items.Add(strList.Get(cnt));
            }

            cmb.Text = textBefore;
        }

        /// <summary>
        /// Fills the combo with one short-date string per value, reading each value as DateTime
        /// ticks and formatting it with the current culture's "d" pattern. The current text is
        /// restored afterwards, as in upStringCombo.
        /// </summary>
        private void upDateCombo(ComboBoxEdit cmb, TIntegerValuesList timeList)
        {
            string texBefore = cmb.Text;

            Int32 cnt;
            Int64 itime;
            DateTime dtime;
            string stime;

            cmb.Items.Clear();
            for (cnt = 0; cnt <= timeList.Len() - 1; cnt++)
            {
                itime = timeList.GetLongIntegerValue(cnt);
                dtime = new DateTime(itime);
                stime = dtime.ToString("d");
                cmb.Items.Add(stime);
            }

            cmb.Text = texBefore;
        }

        /// <summary>
        /// Returns the grid of the first checked page CheckBox. If none is checked, the index stays
        /// 0 and the vehicles grid is returned; a checked page past index 2 gives null.
        /// </summary>
        private SynchroGrid GetCurrentGrid()
        {
            int index = 0;
            for (int i = 0; i < PageControl1.Children.Count; i++)
            {
                var checkbox = PageControl1.Children[i] as CheckBox;
                if (checkbox != null)
                {
                    if (checkbox.IsChecked == true)
                    {
                        index = i;
                        break;
                    }
                }
            }

            return GetGridByIndex(index);
        }

        private SynchroGrid GetGridByIndex(int index)
        {
            switch (index)
            {
                case 0:
                    return VehiclesGrid;
                case 1:
                    return DriversGrid;
                case 2:
                    return IntervalsGrid;
            }

            return null;
        }

        /// <summary>
        /// Before setupData has run, the checkbox has not been loaded, so the scheduler's stored
        /// flag is used instead.
        /// </summary>
        private bool IsTimingData()
        {
            bool result;

            if (bDataSetup)
                result = (bool)TimeDataChk.IsChecked;
            else
                result = SimSchedulerModel.gScheduler.bTimeData;

            return result;
        }

        /// <summary>
        /// Before setupData has run, the checkbox has not been loaded, so the scheduler's stored
        /// flag is used instead.
        /// </summary>
        private bool IsVolData()
        {
            bool result;

            if (bDataSetup)
                result = (bool)VolDataChk.IsChecked;
            else
                result = SimSchedulerModel.gScheduler.bVolData;

            return result;
        }

        /// <summary>
        /// Maps a view model's property change to its page. It flags that page dirty and rebinds
        /// and restyles the page's grid, so dependent cells pick up the new enabled state.
        /// </summary>
        private void DataChanged(object Sender, PropertyChangedEventArgs e)
        {
            if (Sender is VehicleViewModel)
            {
                pageDirty[0] = true;
                UpdateData(VehiclesGrid);
            }
            else if (Sender is DriverViewModel)
            {
                pageDirty[1] = true;
                UpdateData(DriversGrid);
            }
            else if (Sender is IntervalViewModel)
            {
                pageDirty[2] = true;
                UpdateData(IntervalsGrid);
            }
        }

        /// <summary>
        /// Raises a change notification on each view model. The handler is detached during the call
        /// because DataChanged calls UpdateData, which calls this method again, so leaving it
        /// attached would recurse without end. It is reattached afterwards.
        /// </summary>
        public void RefreshViewModel(IEnumerable<SimParamsViewModel> viewModel)
        {
            foreach (var vehicle in viewModel)
            {
                vehicle.PropertyChanged -= DataChanged;
                vehicle.NotifyPropertyChanged();
                vehicle.PropertyChanged += DataChanged;
            }
        }

        /// <summary>
        /// Rebinds the grid to its collection, renotifies every view model and reapplies the cell
        /// styles. The intervals branch first shows interval 0's seed, makes sure the data controls
        /// are loaded and hands the plan and time lists to each interval model. It then re-chains
        /// the start times before rebinding.
        /// </summary>
        private void UpdateData(SynchroGrid grid)
        {
            if (grid == VehiclesGrid)
            {
                VehiclesGrid.ItemsSource = _vehiclesViewModel;
                RefreshViewModel(_vehiclesViewModel);
                VehiclesGrid.RefreshCellStyles();
            }
            else if (grid == DriversGrid)
            {
                DriversGrid.ItemsSource = _driversViewModel;
                RefreshViewModel(_driversViewModel);
                DriversGrid.RefreshCellStyles();
            }
            else if (grid == IntervalsGrid)
            {
                Random.Text =
                    GrapHelpUnitUnit.dStr(SimSchedulerModel.gScheduler.mScheduledIntervals[0].randomSeed);
                setupData();
                foreach (var intvl in _intervalsViewModel)
                {
                    intvl.PlanList = planList;
                    intvl.TimeList = timeList;
                    intvl.UpdateTimePlanIDComboValues();
                    intvl.UpdateDataStartTimeComboValues();
                }
                RedoStarts();
                IntervalsGrid.ItemsSource = _intervalsViewModel;
                RefreshViewModel(_intervalsViewModel);
                IntervalsGrid.RefreshCellStyles();
            }
        }

        /// <summary>
        /// Sets each interval's start to the previous interval's start plus its duration. Interval
        /// 0's start is left as it is. For example, if interval 0 starts at 0 with duration 600 and
        /// interval 1 lasts 900, interval 1 starts at 600 and interval 2 at 1500. On the final pass
        /// cInt equals the count, and the inner check skips it.
        /// </summary>
        private void RedoStarts()
        {
            int cInt;

            for (cInt = 1; cInt <= SimSchedulerModel.gScheduler.mIntervalsNumber; cInt += 1)
            {
                if (cInt < SimSchedulerModel.gScheduler.mIntervalsNumber)
                {
                    SimSchedulerModel.gScheduler.mScheduledIntervals[cInt].mIntervalStartTime =
                    SimSchedulerModel.gScheduler.mScheduledIntervals[cInt - 1].mIntervalStartTime +
                        SimSchedulerModel.gScheduler.mScheduledIntervals[cInt - 1].mIntvlDuration;
                }
            }
        }

        /// <summary>
        /// Only commits the selected cell's pending edit on the current grid. Values reach the
        /// scheduler or vehTypesCopy through the view models, not through this method.
        /// </summary>
        private void SaveData()
        {
            var grid = GetCurrentGrid();
            if (grid != null && 
                grid.SelectedCell != null)
            {
                grid.SelectedCell.CommitChanges();
            }
        }

        /// <summary>
        /// Copies the data-page controls into the scheduler. Each value is compared with the stored
        /// one first, and any difference flags page 3 so show() saves and restarts the intervals.
        /// The file, style and date are compared and copied only while the volume checkbox is on;
        /// the timing file and plan are handled only while the timing checkbox is on. Nothing
        /// happens before setupData has loaded the controls.
        /// </summary>
        private void SaveDataFields()
        {
            if (bDataSetup == false)
                return;

            if (SimSchedulerModel.gScheduler.bVolData != VolDataChk.IsChecked) pageDirty[3] = true;
            if (SimSchedulerModel.gScheduler.bTimeData != TimeDataChk.IsChecked) pageDirty[3] = true;
            if (VolDataChk.IsChecked == true)
            {
                if (SimSchedulerModel.gScheduler.dataFile != volDataFile.Text) pageDirty[3] = true;
                if ((int)SimSchedulerModel.gScheduler.volStyle != VolStyle.SelectedIndex)
                    pageDirty[3] = true;
                if (SimSchedulerModel.gScheduler.dataDate != GetVolumeDate()) pageDirty[3] = true;
            }

            if (TimeDataChk.IsChecked == true)
            {
                if (SimSchedulerModel.gScheduler.dataTimeFile != TimingFile.Text) pageDirty[3] = true;
                if (SimSchedulerModel.gScheduler.defPlanID != TimePlanCombo.Text) pageDirty[3] = true;
            }

            SimSchedulerModel.gScheduler.bVolData = VolDataChk.IsChecked.Value;
            SimSchedulerModel.gScheduler.bTimeData = TimeDataChk.IsChecked.Value;

            if (SimSchedulerModel.gScheduler.bVolData)
            {
                SimSchedulerModel.gScheduler.dataFile = volDataFile.Text;
                SimSchedulerModel.gScheduler.volStyle = (TVolumeStyle)VolStyle.SelectedIndex;
                SimSchedulerModel.gScheduler.dataDate = GetVolumeDate();
            }

            if (SimSchedulerModel.gScheduler.bTimeData)
            {
                SimSchedulerModel.gScheduler.dataTimeFile = TimingFile.Text;
                SimSchedulerModel.gScheduler.defPlanID = TimePlanCombo.Text;
            }
        }

        /// <summary>
        /// Parses VolDate with the current culture and returns the whole-day OLE Automation date,
        /// so any time of day is dropped. For example, 1 January 1900 gives 2. Text that cannot be
        /// parsed gives -1. setupData does the reverse with DateTime.FromOADate.
        /// </summary>
        Int32 GetVolumeDate()
        {
            try
            {
                var date = DateTime.Parse(VolDate.Text);
                return (int)Math.Truncate(date.ToOADate());
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// Makes sure the controls hold the scheduler's settings, then stops and restarts the
        /// shared scanner so a scan already running is replaced. setupData calls back into this
        /// method only after setting bDataSetup, so the two do not loop.
        /// </summary>
        private void ScanData()
        {
            if (bDataSetup == false)
                setupData();

            SimDatalistUnitUnit.DataAcc.StopScan();
            SimDatalistUnitUnit.DataAcc.StartScan();
        }

        /// <summary>
        /// Brings the view-model collection in line with the grid's columns, then rebinds the grid.
        /// The vehicle and driver collections only grow, to ten columns labelled 1 to 10. The
        /// interval collection gets labels 0 to n-1 plus an empty placeholder at index n, and any
        /// extra entries are trimmed. The model at position i always carries ColumnId i, because
        /// entries are only appended or removed at the end.
        /// </summary>
        private void SetupColumns(SynchroGrid grid)
        {
            int index;
            if (grid == VehiclesGrid)
            {
                for (index = 0; index <= 9; index++)
                {
                    if (_vehiclesViewModel.Count <= index)
                    {
                        var vehicle = new VehicleViewModel
                        {
                            Label = GrapHelpUnitUnit.dStr(index + 1), ColumnId = index, VehTypes = vehTypesCopy
                        };
                        vehicle.PropertyChanged += DataChanged;
                        _vehiclesViewModel.Add(vehicle);
                    }
                }
            }
            else if (grid == DriversGrid)
            {
                for (index = 0; index <= 9; index++)
                {
                    if (_driversViewModel.Count <= index)
                    {
                        var driver = new DriverViewModel
                        {
                            Label = GrapHelpUnitUnit.dStr(index + 1), ColumnId = index, VehTypes = vehTypesCopy
                        };
                        driver.PropertyChanged += DataChanged;
                        _driversViewModel.Add(driver);
                    }
                }
            }
            else if (grid == IntervalsGrid)
            {
                for (index = 0; index <= SimSchedulerModel.gScheduler.mIntervalsNumber - 1; index++)
                {
                    if (_intervalsViewModel.Count <= index)
                    {
                        var intvl = new IntervalViewModel
                        {
                            Label = GrapHelpUnitUnit.dStr(index), ColumnId = index
                        };
                        intvl.PropertyChanged += DataChanged;
                        _intervalsViewModel.Add(intvl);
                    }
                    else
                    {
                        _intervalsViewModel[index].Label = GrapHelpUnitUnit.dStr(index);
                    }
                }

                // After the loop, index equals mIntervalsNumber. For example, with a count of 3
                // and 5 existing models, entry 3 is relabelled as the empty placeholder and the
                // while loop removes entry 4. With a count of 3 and only 3 models, a new
                // placeholder with ColumnId 3 is appended instead.
                if (_intervalsViewModel.Count <= SimSchedulerModel.gScheduler.mIntervalsNumber)
                {
                    var intvl = new IntervalViewModel() { Label = "", ColumnId = SimSchedulerModel.gScheduler.mIntervalsNumber};
                    intvl.PropertyChanged += DataChanged;
                    _intervalsViewModel.Add(intvl);
                }
                else
                {
                    _intervalsViewModel[index].Label = "";
                }
                // Detaches DataChanged before removing each surplus model, so removed models no
                // longer mark the page dirty.
                while (_intervalsViewModel.Count > SimSchedulerModel.gScheduler.mIntervalsNumber + 1)
                {
                    _intervalsViewModel[_intervalsViewModel.Count - 1].PropertyChanged -= DataChanged;
                    _intervalsViewModel.RemoveAt(_intervalsViewModel.Count - 1);
                }
            }

            UpdateData(grid);
        }

        /// <summary>
        /// Enables every interval column except the trailing placeholder. A column whose data is
        /// not an IntervalViewModel is disabled.
        /// </summary>
        protected void DisableIfLastColumn(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            if (e.ColumnData is IntervalViewModel intvl && intvl.ColumnId != SimSchedulerModel.gScheduler.mIntervalsNumber)
            {
                e.IsEnabled = true;
                return;
            }
            
            e.IsEnabled = false;
        }
        
        /// <summary>
        /// Enables an interval cell only when the interval's volume adjustments include
        /// vaPercentile and the column is not the placeholder.
        /// </summary>
        protected void DisableIfNoPercentileOrLastColumn(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            if (e.ColumnData is IntervalViewModel intvl &&
                SimSchedulerModel.gScheduler.mScheduledIntervals[intvl.ColumnId].mIntervalVolAdjusts.Contains(sVolAdjustsEnum.vaPercentile)
                && intvl.ColumnId != SimSchedulerModel.gScheduler.mIntervalsNumber)
            {
                e.IsEnabled = true;
                return;
            }

            e.IsEnabled = false;
        }

        /// <summary>
        /// Enables the cell only when timing data is on, judged from the checkbox once set up and
        /// otherwise from the scheduler, and only for real interval columns.
        /// </summary>
        protected void DisableIfNoTimingDataOrLastColumn(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            if (e.ColumnData is IntervalViewModel intvl && IsTimingData() && intvl.ColumnId != SimSchedulerModel.gScheduler.mIntervalsNumber)
            {
                e.IsEnabled = true;
                return;
            }

            e.IsEnabled = false;
        }

        /// <summary>
        /// Enables the cell only when volume data is on, judged from the checkbox once set up and
        /// otherwise from the scheduler, and only for real interval columns.
        /// </summary>
        protected void DisableIfNoVolumeDataOrLastColumn(object sender, SynchroGridUpdateStyleEventArgs e)
        {
            if (e.ColumnData is IntervalViewModel intvl && IsVolData() && intvl.ColumnId != SimSchedulerModel.gScheduler.mIntervalsNumber)
            {
                e.IsEnabled = true;
                return;
            }

            e.IsEnabled = false;
        }

        /// <summary>
        /// Loads the data-page controls from the scheduler once per dialog. bSettingUp holds the
        /// change handlers off while it works, and the stored date is shown as a short date
        /// converted from its OLE Automation value. It finishes by starting a scan.
        /// </summary>
        private void setupData()
        {
            if (bDataSetup == true)
                return;
            bSettingUp = true;
            VolDataChk.IsChecked = SimSchedulerModel.gScheduler.bVolData;
            TimeDataChk.IsChecked = SimSchedulerModel.gScheduler.bTimeData;
            volDataFile.Text = SimSchedulerModel.gScheduler.dataFile;
            VolStyle.SelectedIndex = (int)SimSchedulerModel.gScheduler.volStyle;
            VolDate.Text = DateTime.FromOADate(SimSchedulerModel.gScheduler.dataDate).ToString("d");

            TimingFile.Text = SimSchedulerModel.gScheduler.dataTimeFile;
            TimePlanCombo.Text = SimSchedulerModel.gScheduler.defPlanID;
            if (VolDataChk.IsChecked == true)
            {
                volGroup.IsEnabled = true;
            }
            else
            {
                volGroup.IsEnabled = false;
            }

            if (TimeDataChk.IsChecked == true)
            {
                timeGroup.IsEnabled = true;
            }
            else
            {
                timeGroup.IsEnabled = false;
            }

            bDataSetup = true;
            bSettingUp = false;
            ScanData();
            return;
        }

        /// <summary>
        /// A null grid stands for the data-file page, which only needs its controls loaded. For a
        /// grid page, any rows inserted earlier for that grid are removed and unhooked first. The
        /// unit-dependent rows for the current net.mIsMetric setting are then inserted at fixed
        /// positions among the grid's own rows, and the columns are rebuilt. Any exception is
        /// passed to CommonExceptions at level elLogOnly.
        /// </summary>
        private void SetupGrid(SynchroGrid grid)
        {
            if (grid == null)
            {
                setupData();
            }
            else
            {
                //Clear added events and remove rows that were created from code
                for (int i = 0; i < _codeCreatedRows.Count; i++)
                {
                    if (_codeCreatedRows[i].Grid == grid)
                    {
                        _codeCreatedRows[i].ClearEvents();
                        grid.Rows.Remove(_codeCreatedRows[i]);
                        _codeCreatedRows.RemoveAt(i);
                        // Steps back after RemoveAt so the item that moved into this slot is not
                        // skipped.
                        i--;
                    }
                }

                try
                {
                    if (grid == VehiclesGrid)
                    {
                        SynchroGridRow row;
                        // The vehicle rows go in at positions 2, 3 and 4 in ascending order, so
                        // each lands right after the one before. Each row's default-value request
                        // is marked handled by GetDefaultDontChangeValue.
                        if (!net.mIsMetric)
                        {
                            row = new TextSynchroGridRow
                            {
                                FieldName = "Acceleration",
                                IsReadOnly = true,
                                RowLabel = "Acceleration",
                                RowTooltip = "Read-only: Vehicle Acceleration Rates, edit file accels.csv (ft/^2)",
                                Foreground = this.Resources["SynchroDataBlueColor"] as Brush
                            };
                            row.CellGetDefaultValue += GetDefaultDontChangeValue;
                            grid.Rows.Insert(2, row);
                            _codeCreatedRows.Add(row);

                            row = new DecimalSynchroGridRow
                            {
                                FieldName = "VehicleLength",
                                MinValue = 3,
                                MaxValue = 1200,
                                DecimalPlaces = 1,
                                RowLabel = "Vehicle Length (ft)",
                                RowTooltip = "Editable: Length of Vehicle (ft)"
                            };
                            row.CellGetDefaultValue += GetDefaultDontChangeValue;
                            grid.Rows.Insert(3, row);
                            _codeCreatedRows.Add(row);

                            row = new DecimalSynchroGridRow
                            {
                                FieldName = "VehicleWidth",
                                MinValue = 3,
                                MaxValue = 160,
                                DecimalPlaces = 1,
                                RowLabel = "Vehicle Width (ft)",
                                RowTooltip = "Editable: Width of Vehicle (ft)"
                            };
                            row.CellGetDefaultValue += GetDefaultDontChangeValue;
                            grid.Rows.Insert(4, row);
                            _codeCreatedRows.Add(row);
                        }
                        else
                        {
                            row = new DecimalSynchroGridRow
                            {
                                FieldName = "Acceleration",
                                IsReadOnly = true,
                                MinValue = 2,
                                MaxValue = 45,
                                DecimalPlaces = 0,
                                RowLabel = "Acceleration",
                                RowTooltip = "Read-only: Vehicle Acceleration Rates, edit file accels.csv (m/^2)",
                                Foreground = this.Resources["SynchroDataBlueColor"] as Brush
                            };
                            row.CellGetDefaultValue += GetDefaultDontChangeValue;
                            grid.Rows.Insert(2, row);
                            _codeCreatedRows.Add(row);

                            row = new DecimalSynchroGridRow
                            {
                                FieldName = "VehicleLength",
                                MinValue = 100,
                                MaxValue = 3600,
                                DecimalPlaces = 2,
                                RowLabel = "Vehicle Length (m)",
                                RowTooltip = "Read-only: Length of Vehicle (m)"
                            };
                            row.CellGetDefaultValue += GetDefaultDontChangeValue;
                            grid.Rows.Insert(3, row);
                            _codeCreatedRows.Add(row);

                            row = new DecimalSynchroGridRow
                            {
                                FieldName = "VehicleWidth",
                                MinValue = 100,
                                MaxValue = 500,
                                DecimalPlaces = 2,
                                RowLabel = "Vehicle Width (m)",
                                RowTooltip = "Editable: Width of Vehicle (m)"
                            };
                            row.CellGetDefaultValue += GetDefaultDontChangeValue;
                            grid.Rows.Insert(4, row);
                            _codeCreatedRows.Add(row);
                        }

                        SetupColumns(grid);
                    }
                    else if (grid == DriversGrid)
                    {
                        SynchroGridRow row;
                        // YellowDecel goes in first at position 0, so CourtesyDecel at position 2
                        // sits after the grid's original first row. Only the bounds, decimal
                        // places and labels depend on the unit system.
                        if (net.mIsMetric)
                        {
                            row = new DecimalSynchroGridRow
                            {
                                FieldName = "YellowDecel",
                                MinValue = 60,
                                MaxValue = 360,
                                DecimalPlaces = 2,
                                RowLabel = "Yellow Decel (m/s^2)",
                                RowTooltip = "Editable: Maximum deceleration rate for yellow light (m/s^2)."
                            };
                            row.CellGetDefaultValue += GetDefaultDontChangeValue;
                            grid.Rows.Insert(0, row);
                            _codeCreatedRows.Add(row);

                            row = new DecimalSynchroGridRow
                            {
                                FieldName = "CourtesyDecel",
                                MinValue = 60,
                                MaxValue = 360,
                                DecimalPlaces = 2,
                                RowLabel = "Courtesy Decel (m/s^2)",
                                RowTooltip = "Editable: Deceleration rate to allow lane changer (m/s^2)."
                            };
                            row.CellGetDefaultValue += GetDefaultDontChangeValue;
                            grid.Rows.Insert(2, row);
                            _codeCreatedRows.Add(row);
                        }
                        else
                        {
                            row = new DecimalSynchroGridRow
                            {
                                FieldName = "YellowDecel",
                                MinValue = 20,
                                MaxValue = 120,
                                DecimalPlaces = 1,
                                RowLabel = "Yellow Decel (ft/s^2)",
                                RowTooltip = "Editable: Maximum deceleration rate for yellow light (ft/s^2)."
                            };
                            row.CellGetDefaultValue += GetDefaultDontChangeValue;
                            grid.Rows.Insert(0, row);
                            _codeCreatedRows.Add(row);

                            row = new DecimalSynchroGridRow
                            {
                                FieldName = "CourtesyDecel",
                                MinValue = 20,
                                MaxValue = 120,
                                DecimalPlaces = 1,
                                RowLabel = "Courtesy Decel (ft/s^2)",
                                RowTooltip = "Editable: Deceleration rate to allow lane changer (ft/s^2)."
                            };
                            row.CellGetDefaultValue += GetDefaultDontChangeValue;
                            grid.Rows.Insert(2, row);
                            _codeCreatedRows.Add(row);
                        }

                        // The four headway rows fill positions 5 to 8. The field names stay the
                        // same in both unit systems; only the speed given in the label and tooltip
                        // changes.
                        if (!net.mIsMetric)
                        {
                            row = new DecimalSynchroGridRow
                            {
                                FieldName = "Headway0",
                                MinValue = 10,
                                MaxValue = 300,
                                DecimalPlaces = 2,
                                RowLabel = "Headway @ 0 mph (s)",
                                RowTooltip = "Editable: Headway between vehicles at 0 mph (s)"
                            };
                            row.CellGetDefaultValue += GetDefaultDontChangeValue;
                            grid.Rows.Insert(5, row);
                            _codeCreatedRows.Add(row);

                            row = new DecimalSynchroGridRow
                            {
                                FieldName = "Headway20",
                                MinValue = 10,
                                MaxValue = 300,
                                DecimalPlaces = 2,
                                RowLabel = "Headway @ 20 mph (s)",
                                RowTooltip = "Editable: Headway between vehicles at 20 mph (s)"
                            };
                            row.CellGetDefaultValue += GetDefaultDontChangeValue;
                            grid.Rows.Insert(6, row);
                            _codeCreatedRows.Add(row);

                            row = new DecimalSynchroGridRow
                            {
                                FieldName = "Headway50",
                                MinValue = 10,
                                MaxValue = 300,
                                DecimalPlaces = 2,
                                RowLabel = "Headway @ 50 mph (s)",
                                RowTooltip = "Editable: Headway between vehicles at 50 mph (s)"
                            };
                            row.CellGetDefaultValue += GetDefaultDontChangeValue;
                            grid.Rows.Insert(7, row);
                            _codeCreatedRows.Add(row);

                            row = new DecimalSynchroGridRow
                            {
                                FieldName = "Headway80",
                                MinValue = 10,
                                MaxValue = 300,
                                DecimalPlaces = 2,
                                RowLabel = "Headway @ 80 mph (s)",
                                RowTooltip = "Editable: Headway between vehicles at 80 mph (s)"
                            };
                            row.CellGetDefaultValue += GetDefaultDontChangeValue;
                            grid.Rows.Insert(8, row);
                            _codeCreatedRows.Add(row);
                        }
                        else
                        {
                            row = new DecimalSynchroGridRow
                            {
                                FieldName = "Headway0",
                                MinValue = 10,
                                MaxValue = 300,
                                DecimalPlaces = 2,
                                RowLabel = "Headway @ 0 km/h (s)",
                                RowTooltip = "Editable: Headway between vehicles at 0 km/h (s)"
                            };
                            row.CellGetDefaultValue += GetDefaultDontChangeValue;
                            grid.Rows.Insert(5, row);
                            _codeCreatedRows.Add(row);

                            row = new DecimalSynchroGridRow
                            {
                                FieldName = "Headway20",
                                MinValue = 10,
                                MaxValue = 300,
                                DecimalPlaces = 2,
                                RowLabel = "Headway @ 30 km/h (s)",
                                RowTooltip = "Editable: Headway between vehicles at 30 km/h (s)"
                            };
                            row.CellGetDefaultValue += GetDefaultDontChangeValue;
                            grid.Rows.Insert(6, row);
                            _codeCreatedRows.Add(row);

                            row = new DecimalSynchroGridRow
                            {
                                FieldName = "Headway50",
                                MinValue = 10,
                                MaxValue = 300,
                                DecimalPlaces = 2,
                                RowLabel = "Headway @ 80 km/h (s)",
                                RowTooltip = "Editable: Headway between vehicles at 80 km/h (s)"
                            };
                            row.CellGetDefaultValue += GetDefaultDontChangeValue;
                            grid.Rows.Insert(7, row);
                            _codeCreatedRows.Add(row);

                            row = new DecimalSynchroGridRow
                            {
                                FieldName = "Headway80",
                                MinValue = 10,
                                MaxValue = 300,
                                DecimalPlaces = 2,
                                RowLabel = "Headway @ 130 km/h (s)",
                                RowTooltip = "Editable: Headway between vehicles at 130 km/h (s)"
                            };
                            row.CellGetDefaultValue += GetDefaultDontChangeValue;
                            grid.Rows.Insert(8, row);
                            _codeCreatedRows.Add(row);
                        }

                        SetupColumns(grid);
                    }
                    else if (grid == IntervalsGrid)
                    {
                        SetupColumns(grid);
                    }
                }
                catch (Exception e)
                {
                    CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, e.Message, "TParamWnd.SetupGrid",
                        TExceptionLevel.elLogOnly, "Main");
                }
            }
        }

        /// <summary>
        /// The Default button is shown only on pages that have a grid, which are the only pages
        /// DefaultClick acts on.
        /// </summary>
        private void updateDef()
        {
            Default.Visibility = Visibility.Visible;
            if (GetCurrentGrid() == null)
            {
                Default.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Stores the network that FormCreate, SetupGrid and VolStyleChange read, before
        /// InitializeComponent builds the controls.
        /// </summary>
        public TParamWnd(Control owner, CoreNetwork a_net)
        {
            net = a_net;
            InitializeComponent();
        }

        /// <summary>
        /// Stops the scheduler, prepares page ind and runs the dialog modally. On OK it copies
        /// vehTypesCopy back and saves it when either vehicle page is dirty. It stores the seed and
        /// start condition in interval 0 when the Intervals page is dirty, and saves the data-page
        /// fields if they were loaded. When page 2 or 3 is dirty it saves the intervals and begins
        /// a new interval, and then calls DirtySeedAndRun. Otherwise it writes the recorded
        /// intervals back. Both paths then clear ParamWnd, drop the working copy, stop the scanner
        /// and save the window position.
        /// </summary>
        public void show(int ind)
        {
            SimSchedulerModel.gScheduler.StopScheduler();
            SetupGrid(GetGridByIndex(ind));
            SetPageIndex(ind);
            updateDef();

            // NoRecordingForDemoMessage is called only after OK. If it returns true, control goes
            // to the restore branch, the same as for a cancel.
            if (this.ShowDialog() == true && CommonLicensingUnit.NoRecordingForDemoMessage() == false)
            {
                Boolean bReRun = false;

                if (pageDirty[1] || pageDirty[0])
                {
                    GraphicsConstants.gVehTypes.Assign(vehTypesCopy);
                }

                if (pageDirty[0] || pageDirty[1])
                {
                    GraphicsConstants.gVehTypes.SaveDriverVehicles();
                }

                if (pageDirty[2])
                {
                    bool valid;
                    // The seed is parsed from the Random text box through GetLong with the bounds
                    // shown. Interval 0's start condition is then set to stClear.
                    SimSchedulerModel.gScheduler.mScheduledIntervals[0].randomSeed =
                        GrapHelpUnitUnit.GetLong(Random.Text, 0, -2147483647, int.MaxValue, out valid);
                    SimSchedulerModel.gScheduler.mScheduledIntervals[0].mIntervalStartCondition =
                        eStartCond.stClear;
                    if (SimSchedulerModel.gScheduler.bTimeData)
                    {
                        bReRun = true;
                    }
                }

                // bDataSetup is true only if setupData ran during this session, so data-page
                // settings are saved only when they were actually loaded into the controls.
                if (bDataSetup)
                {
                    if (SimSchedulerModel.gScheduler.bTimeData)
                    {
                        bReRun = true;
                    }

                    SaveDataFields();
                    if (SimSchedulerModel.gScheduler.bTimeData)
                    {
                        bReRun = true;
                    }
                }

                // Interval or data-file changes are saved through SaveIntervals, and a new
                // simulation interval is started. The final DirtySeedAndRun call runs on every
                // confirmed close, with bReRun set whenever timing data is on after an interval or
                // data-page change.
                if (pageDirty[2] || pageDirty[3])
                {
                    SimSchedulerModel.gScheduler.SaveIntervals();
                    SimSchedulerModel.gScheduler.DirtySeedAndRun(false);
                    SimSchedulerModel.gScheduler.BeginSchedulerSimulationInterval(false, false);
                }

                SimSchedulerModel.gScheduler.DirtySeedAndRun(bReRun);
            }
            else
            {
                // Restores the count and the first nIntvlsOld entries recorded in FormCreate. This
                // undoes adds, deletes and in-place edits made while the dialog was open.
                SimSchedulerModel.gScheduler.mIntervalsNumber = nIntvlsOld;
                for (int cInt = 0; cInt <= nIntvlsOld - 1; cInt++)
                {
                    SimSchedulerModel.gScheduler.mScheduledIntervals[cInt] = intvlsOld[cInt];
                }

                // Clears every slot from the old count up to MAX_INTERVAL_ID inclusive, so
                // intervals added during the session do not remain beyond the restored count.
                for (int cInt = nIntvlsOld; cInt <= StatsInterval.MAX_INTERVAL_ID; cInt++)
                {
                    StatsInterval.ClearIntvl(ref SimSchedulerModel.gScheduler.mScheduledIntervals[cInt]);
                }
            }

            SimParamsFrmUnit.ParamWnd = null;
            vehTypesCopy = null;
            SimDatalistUnitUnit.DataAcc.StopScan();
            this.SaveWindowPosition(GrapHelpUnitUnit.REGKEY_PARAMS70);
        }

        /// <summary>
        /// Refreshes the combos from the shared scanner's lists. When bTime is true it refreshes
        /// the plan list; otherwise it refreshes the date and start-time lists. Each list is copied
        /// into this window's own planList or timeList, and that shared instance is handed to every
        /// interval view model before its combo values are rebuilt.
        /// </summary>
        public void UpdateCombos(bool bTime)
        {
            if (bTime)
            {
                upStringCombo(TimePlanCombo, SimDatalistUnitUnit.DataAcc.commentList);
                planList.Assign(SimDatalistUnitUnit.DataAcc.commentList);

                foreach (var intvl in _intervalsViewModel)
                {
                    intvl.PlanList = planList;
                    intvl.UpdateTimePlanIDComboValues();
                }
            }
            else
            {
                upDateCombo(VolDate, SimDatalistUnitUnit.DataAcc.dateList);
                timeList.Assign(SimDatalistUnitUnit.DataAcc.timeList);

                foreach (var intvl in _intervalsViewModel)
                {
                    intvl.TimeList = timeList;
                    intvl.UpdateDataStartTimeComboValues();
                }
            }
        }

        /// <summary>
        /// Attached to every row SetupGrid inserts from code.
        /// </summary>
        private void GetDefaultDontChangeValue(object sender, SynchroGridGetDefaultEventArgs e)
        {
            // ignore request for default input value
            e.Handled = true;
        }
    }
}
