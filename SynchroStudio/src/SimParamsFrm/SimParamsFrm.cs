/*
 * Runs a modal dialog for editing simulation parameters on four pages: vehicle types, driver
 * types, scheduled intervals, and the volume and timing data source fields. Vehicle and driver
 * edits go to a private copy of the global vehicle types. Interval edits change the global
 * scheduler directly and are undone from a snapshot taken in FormCreate if the dialog is not
 * accepted. Grid cells bind to view-model collections whose PropertyChanged events go through
 * DataChanged, which sets the matching pageDirty flag and rebuilds that grid. The show method is
 * the entry point: it prepares the requested page, runs the dialog, and on acceptance writes back
 * only the dirty pages before calling the scheduler's save and run methods.
 */
namespace SimParamsFrm
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using System.ComponentModel;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Windows.Media;
	using AdditionalClasses;
	using CommonConstants;
	using CommonEnumerations;
	using CommonExceptionsUnit;
	using GrapHelpUnit;
	using SimDatacoreUnit;
	using SimDatalistUnit;
	using SimParamsUnit;
	using SimSchedulerUnit;
	using StatsUnit;
	using TextDataUnit;
	using VehicleUnit;
	using DevExpress.Xpf.Grid;
	using DevExpress.Xpf.Printing;
	using DevExpress.Xpf.Ribbon;
	using DevExpress.DataAccess;
	using Microsoft.Win32;
	using SynchroStudio.Models.V12.Core;
	using SynchroStudio.Common.UI.Controls;
	using DevExpress.Xpf.Editors;
	using SynchroStudio.Common.IntegrityCheck;
	
	public partial class TParamWnd : DevExpress.Xpf.Core.ThemedWindow
	{
		/// <summary>
		/// True once setupData has loaded the data-source fields from the scheduler; until then
		/// IsTimingData, IsVolData and SaveDataFields read or skip the scheduler values instead of
		/// the controls.
		/// </summary>
		internal bool bDataSetup;
		/// <summary>
		/// Set only while setupData assigns control values, so the checkbox click handlers return
		/// early instead of enabling groups or starting scans.
		/// </summary>
		internal bool bSettingUp;
		internal TCNetwork net;
		/// <summary>
		/// Interval count captured in FormCreate; show restores it when the dialog is cancelled.
		/// </summary>
		internal int nIntvlsOld;
		/// <summary>
		/// Plan identifiers filled by UpdateCombos and handed to every interval view model for its
		/// plan combo.
		/// </summary>
		internal TStringList planList;
		
		private readonly ObservableCollection<VehicleViewModel> _vehiclesViewModel = new ObservableCollection<VehicleViewModel>();
		
		private readonly ObservableCollection<DriverViewModel> _driversViewModel = new ObservableCollection<DriverViewModel>();
		
		private readonly ObservableCollection<IntervalViewModel> _intervalsViewModel = new ObservableCollection<IntervalViewModel>();
		
		/// <summary>
		/// Rows that SetupGrid inserted in code, remembered so they can be detached and removed
		/// before the same grid is set up again.
		/// </summary>
		private readonly List<SynchroGridRow> _codeCreatedRows = new List<SynchroGridRow>();
		
		public SaveFileDialog SaveDialog1 = new SaveFileDialog {
			DefaultExt = "dat",
			Filter = "Comma Separated (*.csv)|*.csv",
			Title = "Select Data File",
			OverwritePrompt = false
		};
		
		/// <summary>
		/// Snapshot of the scheduler's intervals taken in FormCreate, sized so any interval index
		/// up to MAX_INTERVAL_ID fits.
		/// </summary>
		internal TInterval[] intvlsOld = new TInterval[StatsUnit.StatsUnitUnit.MAX_INTERVAL_ID + 1];
		
		/// <summary>
		/// Dirty flag per page: 0 vehicles, 1 drivers, 2 intervals, 3 data-source fields; show
		/// consults these to decide what to write back.
		/// </summary>
		internal bool[] pageDirty = new bool[10];
		
		internal TIntegerValuesList timeList = new TIntegerValuesList();
		
		/// <summary>
		/// Working copy of the global vehicle types; grids edit this, and show assigns it back to
		/// gVehTypes only on acceptance.
		/// </summary>
		internal TVehicleTypes vehTypesCopy = new TVehicleTypes();
		
		public TParamWnd()
		{
			this.InitializeComponent();
			this.Style = this.Resources["SynchroDialogStyle"] as Style;
		}
		
		/// <summary>
		/// Inserts a cleared interval at the selected column, shifting that interval and every
		/// later one up by one slot. With 3 intervals and column 1 selected, slot 3 takes slot 2,
		/// slot 2 takes slot 1, slot 1 is cleared and the count becomes 4. Selecting the trailing
		/// blank column (index equal to the count) skips the shift and appends a cleared interval.
		/// </summary>
		public void AddCmdClick(object Sender, RoutedEventArgs e)
		{
			int i = 0;
			int k = 0;
			if (IntervalsTab.IsChecked != true)
			{
				return;
			}
			// Commits any pending cell edit so the shift below moves the edited value along with
			// its interval.
			this.SaveData();
			// The count must stay below MAX_INTERVAL_ID, so the highest slot written, index
			// mIntervalsNumber, stays within range.
			if (SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.mIntervalsNumber >= StatsUnit.StatsUnitUnit.MAX_INTERVAL_ID)
			{
				return;
			}
			if (IntervalsGrid.SelectedCell != null)
			{
				i = IntervalsGrid.SelectedCell.ColumnIndex;
			}
			else
			{
				return;
			}
			k = SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.mIntervalsNumber;
			while (k >= i + 1)
			{
				SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.mScheduledIntervals[k] = SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.mScheduledIntervals[k - 1];
				k = k - 1;
			}
			StatsUnit.StatsUnitUnit.ClearIntvl(ref SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.mScheduledIntervals[i]);
			SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.mIntervalsNumber++;
			this.SetupColumns(this.IntervalsGrid);
			// Start times are rebuilt because every interval after the insertion point has moved.
			this.RedoStarts();
			this.pageDirty[2] = true;
		}
		
		/// <summary>
		/// Commits the open cell edit, then returns false from ShowDialog, which makes show restore
		/// the interval snapshot.
		/// </summary>
		public void CancelClick(object Sender, RoutedEventArgs e)
		{
			this.SaveData();
			this.DialogResult = false;
			this.Close();
		}
		
		/// <summary>
		/// Restores defaults for the page in view. Vehicles and drivers share one vehicle-type
		/// object, so both grids are marked dirty and rebuilt together.
		/// </summary>
		public void DefaultClick(object Sender, RoutedEventArgs e)
		{
			SynchroGrid g = this.GetCurrentGrid();
			if (g == this.VehiclesGrid || g == this.DriversGrid)
			{
				if (CommonConstantsUnit.gIsSimTrafficLaunch)
				{
					this.vehTypesCopy.LoadDriverVehicles(true);
				}
				this.pageDirty[0] = true;
				this.pageDirty[1] = true;
				this.SetupColumns(this.VehiclesGrid);
				this.SetupColumns(this.DriversGrid);
				return;
			}
			if (g == this.IntervalsGrid)
			{
				SimSchedulerUnitUnit.gScheduler.LoadIntervals(true);
				this.pageDirty[2] = true;
				this.SetupColumns(this.IntervalsGrid);
			}
		}
		
		/// <summary>
		/// Removes the interval at the selected column by moving each later interval down one slot.
		/// With 4 intervals and column 1 selected, slot 1 takes slot 2, slot 2 takes slot 3 and the
		/// count becomes 3. The trailing blank column cannot be deleted.
		/// </summary>
		public void DelCmdClick(object Sender, RoutedEventArgs e)
		{
			int i = 0;
			int k = 0;
			if (IntervalsTab.IsChecked != true)
			{
				return;
			}
			this.SaveData();
			if (IntervalsGrid.SelectedCell != null)
			{
				i = IntervalsGrid.SelectedCell.ColumnIndex;
			}
			else
			{
				return;
			}
			if (i == SimSchedulerUnitUnit.gScheduler.mIntervalsNumber)
			{
				return;
			}
			for (k = i; k <= SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.mIntervalsNumber - 2; k++)
			{
				SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.mScheduledIntervals[k] = SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.mScheduledIntervals[k + 1];
			}
			SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.mIntervalsNumber = SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.mIntervalsNumber - 1;
			this.SetupColumns(this.IntervalsGrid);
			this.pageDirty[2] = true;
		}
		
		public void FormActivate(object Sender)
		{
		}
		
		/// <summary>
		/// Creates the shared data accessor once, clears all dirty flags, copies the global vehicle
		/// types into vehTypesCopy and records the interval count and entries for a later cancel.
		/// It also registers this window in SimParamsFrmUnit.ParamWnd, which show clears on exit.
		/// </summary>
		public void FormCreate(object Sender, EventArgs e)
		{
			int i = 0;
			if (SimDatalistUnit.SimDatalistUnitUnit.DataAcc == null)
			{
				SimDatalistUnit.SimDatalistUnitUnit.DataAcc = new SimDatalistUnit.TDataAcc(this.net);
			}
			this.pageDirty[0] = false;
			this.pageDirty[1] = false;
			this.pageDirty[2] = false;
			this.pageDirty[3] = false;
			this.pageDirty[4] = false;
			this.pageDirty[5] = false;
			this.pageDirty[6] = false;
			this.pageDirty[7] = false;
			this.pageDirty[8] = false;
			this.pageDirty[9] = false;
			this.vehTypesCopy = new TVehicleTypes();
			this.vehTypesCopy.Assign(VehicleUnitUnit.gVehTypes);
			this.nIntvlsOld = SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.mIntervalsNumber;
			for (i = 0; i <= SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.mIntervalsNumber - 1; i++)
			{
				this.intvlsOld[i] = SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.mScheduledIntervals[i];
			}
			this.bDataSetup = false;
			this.planList = new TStringList();
			this.timeList = new TIntegerValuesList();
			SimParamsFrmUnit.ParamWnd = this;
		}
		
		/// <summary>
		/// Releases the working lists and vehicle copy, stops any data scan in progress and stores
		/// the window position under its settings key.
		/// </summary>
		public void FormDestroy(object Sender, RoutedEventArgs e)
		{
			this.planList = null;
			this.timeList = null;
			DelphiFunctions.FreeAndNil(ref this.vehTypesCopy);
			SimDatalistUnit.SimDatalistUnitUnit.DataAcc.StopScan(false);
			GrapHelpUnitUnit.SaveWindowPosition(this, "Params70");
		}
		
		/// <summary>
		/// Shift+Insert and Shift+Delete act as the add and delete interval commands; both do
		/// nothing unless the intervals page is showing.
		/// </summary>
		public void FormKeyDown(object Sender, KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.Insert:
					// Shift key is down?
					if (Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
					{
						this.AddCmdClick(this, e);
					}
					break;
				case Key.Delete:
					// Shift key is down?
					if (Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
					{
						this.DelCmdClick(this, e);
					}
					break;
			}
		}
		
		public void OKClick(object Sender, RoutedEventArgs e)
		{
			this.SaveData();
			this.DialogResult = true;
			this.Close();
		}
		
		/// <summary>
		/// Selects a page by checking the checkbox at that index, if the index is in range and the
		/// child there is a checkbox.
		/// </summary>
		public void SetPageIndex(int index)
		{
			if (index > -1 && index < this.PageControl1.Children.Count)
			{
				if (this.PageControl1.Children[index] is CheckBox)
				{
					((CheckBox)this.PageControl1.Children[index]).IsChecked = true;
				}
			}
		}
		
		/// <summary>
		/// Makes the page checkboxes behave like one choice: the sender is checked and disabled so
		/// it cannot be unchecked, and every other checkbox is unchecked and re-enabled. The panel
		/// in GridsContainer at the same index is shown and the others are collapsed, so both
		/// containers must keep their children in the same order.
		/// </summary>
		public void PageControl1Change(object Sender, RoutedEventArgs e)
		{
			for (int i = 0, loopTo = this.PageControl1.Children.Count - 1; i <= loopTo; i++)
			{
				if (this.PageControl1.Children[i] is CheckBox)
				{
					if (Sender == this.PageControl1.Children[i])
					{
						((CheckBox)this.PageControl1.Children[i]).IsChecked = true;
						((CheckBox)this.PageControl1.Children[i]).IsEnabled = false;
						this.GridsContainer.Children[i].Visibility = System.Windows.Visibility.Visible;
					}
					else
					{
						((CheckBox)this.PageControl1.Children[i]).IsChecked = false;
						((CheckBox)this.PageControl1.Children[i]).IsEnabled = true;
						this.GridsContainer.Children[i].Visibility = System.Windows.Visibility.Collapsed;
					}
				}
			}
			
			// The data-source page has no grid, so SetupGrid runs only for the three grid pages.
			var selectedGrid = this.GetCurrentGrid();

			if (selectedGrid != null)
			{
				this.SetupGrid(selectedGrid);
			}

			this.updateDef();
		}
		
		/// <summary>
		/// Commits the pending cell edit before the page switches away from its grid.
		/// </summary>
		public void PageControl1Changing(object Sender, ref bool AllowChange)
		{
			this.SaveData();
		}
		
		public void RandomChange(object Sender, RoutedEventArgs e)
		{
			this.pageDirty[2] = true;
		}
		
		/// <summary>
		/// Lets the user pick the timing data file, prefilled with the current name. Cancelling
		/// leaves the field unchanged; accepting stores the name and rescans the data.
		/// </summary>
		public void SelTimeFileClick(object Sender, RoutedEventArgs e)
		{
			string s = string.Empty;
			s = TimingFile.Text;
			this.SaveDialog1.Title = "Select File for Timing Data";
			this.SaveDialog1.FileName = s;
			this.SaveDialog1.FilterIndex = 1;
			if (System.IO.Path.GetExtension(s).ToUpper() == ".CSV")
			{
				this.SaveDialog1.FilterIndex = 2;
			}
			if (this.SaveDialog1.ShowDialog(this) == false)
			{
				return;
			}
			TimingFile.Text = this.SaveDialog1.FileName;
			this.ScanData();
		}
		
		/// <summary>
		/// Enables the timing settings group to match the checkbox and rescans when timing data is
		/// switched on.
		/// </summary>
		public void TimeDataChkClick(object Sender, RoutedEventArgs e)
		{
			if (this.bSettingUp)
			{
				return;
			}
			if (TimeDataChk.IsChecked == true)
			{
				this.timeGroup.IsEnabled = true;
			}
			else
			{
				this.timeGroup.IsEnabled = false;
			}
			if (TimeDataChk.IsChecked == true)
			{
				this.ScanData();
			}
		}
		
		/// <summary>
		/// Enables the volume settings group to match the checkbox and rescans when volume data is
		/// switched on.
		/// </summary>
		public void VolDataChkClick(object Sender, RoutedEventArgs e)
		{
			if (this.bSettingUp)
			{
				return;
			}
			if (VolDataChk.IsChecked == true)
			{
				this.volGroup.IsEnabled = true;
			}
			else
			{
				this.volGroup.IsEnabled = false;
			}
			if (VolDataChk.IsChecked == true)
			{
				this.ScanData();
			}
		}
		
		/// <summary>
		/// Replaces the volume file name with the one the project INI settings give for the newly
		/// chosen volume style; the INI object is disposed afterwards.
		/// </summary>
		public void VolStyleChange(object Sender)
		{
			TVolumeStyle NewStyle = TVolumeStyle.vsCSV;
			IniFile f = null;
			f = this.net.project.CreateNetIniFileObject();
			NewStyle = (TVolumeStyle)this.VolStyle.SelectedIndex;
			this.volDataFile.Text = SimDatacoreUnitUnit.VolumeDataFilename(f, this.net.project.GetSimINISectionName("Intervals7_", f, true, false), NewStyle);
			f.Dispose();
		}
		
		/// <summary>
		/// Passes the current file name and style to SelectVolumeFile, which may replace the name
		/// through the ref argument; on success the field is updated and the data rescanned.
		/// </summary>
		public void wrVolClickClick(object Sender, RoutedEventArgs e)
		{
			TVolumeStyle NewStyle = TVolumeStyle.vsCSV;
			string s = string.Empty;
			s = this.volDataFile.Text;
			NewStyle = (TVolumeStyle)this.VolStyle.SelectedIndex;
			if (SimDatacoreUnitUnit.SelectVolumeFile(ref s, NewStyle))
			{
				this.VolStyle.SelectedIndex = (int)NewStyle;
				this.volDataFile.Text = s;
				this.ScanData();
			}
		}
		
		/// <summary>
		/// Finds the first checked page checkbox and maps its index to a grid. If none is checked,
		/// the index stays 0 and the vehicles grid is returned.
		/// </summary>
		private SynchroGrid GetCurrentGrid()
		{
			int i = 0;
			for (int j = 0; j < this.PageControl1.Children.Count; j++)
			{
				if (this.PageControl1.Children[j] is CheckBox)
				{
					if (((CheckBox)this.PageControl1.Children[j]).IsChecked == true)
					{
						i = j;
						break;
					}
				}
			}
			return this.GetGridByIndex(i);
		}
		
		/// <summary>
		/// Indices 0 to 2 are the vehicles, drivers and intervals grids; any other index, such as
		/// the data-source page, gives null.
		/// </summary>
		private SynchroGrid GetGridByIndex(int index)
		{
			switch (index)
			{
				case 0:
					return this.VehiclesGrid;
				case 1:
					return this.DriversGrid;
				case 2:
					return this.IntervalsGrid;
				default:
					return null;
			}
		}
		
		/// <summary>
		/// Uses the checkbox once setupData has filled it, otherwise the scheduler's stored flag,
		/// so the enable state of timing cells is right even before the data page is loaded.
		/// </summary>
		private bool IsTimingData()
		{
			bool isTimingData = false;
			if (this.bDataSetup)
			{
				isTimingData = this.TimeDataChk.IsChecked.Value;
			}
			else
			{
				isTimingData = SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.bTimeData;
			}

			return isTimingData;
		}
		
		/// <summary>
		/// Same rule as IsTimingData, for volume data.
		/// </summary>
		private bool IsVolData()
		{
			bool isVolData = false;
			if (this.bDataSetup)
			{
				isVolData = this.VolDataChk.IsChecked.Value;
			}
			else
			{
				isVolData = SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.bVolData;
			}
			return isVolData;
		}
		
		/// <summary>
		/// Every view-model edit passes through here: the model's type picks the page to mark dirty
		/// and the grid to rebuild.
		/// </summary>
		private void DataChanged(object Sender, PropertyChangedEventArgs e)
		{
			if (Sender is VehicleViewModel)
			{
				this.pageDirty[0] = true;
				this.UpdateData(this.VehiclesGrid);
			}
			else if (Sender is DriverViewModel)
			{
				this.pageDirty[1] = true;
				this.UpdateData(this.DriversGrid);
			}
			else if (Sender is IntervalViewModel)
			{
				this.pageDirty[2] = true;
				this.UpdateData(this.IntervalsGrid);
			}
		}
		
		/// <summary>
		/// DataChanged is detached while each model raises its change notice, so the refresh is not
		/// taken as a user edit; otherwise it would mark the page dirty and call UpdateData again
		/// from inside UpdateData.
		/// </summary>
		public void RefreshViewModel(IEnumerable<SimParamsViewModel> viewModel)
		{
			foreach (SimParamsViewModel model in viewModel)
			{
				model.PropertyChanged -= this.DataChanged;
				model.NotifyPropertyChanged();
				model.PropertyChanged += this.DataChanged;
			}
		}

		/// <summary>
		/// Binds the grid to its view models and refreshes all values and cell styles. For
		/// intervals it first shows interval 0's random seed, makes sure the data-source fields are
		/// loaded, gives each model the current plan and time lists, and recomputes start times.
		/// </summary>
		private void UpdateData(SynchroGrid grid)
		{
			if (grid == this.VehiclesGrid)
			{
				VehiclesGrid.ItemsSource = _vehiclesViewModel;
				RefreshViewModel(_vehiclesViewModel);

				// refresh cell styles because something we changed might have impact 
				VehiclesGrid.RefreshCellStyles();
			}
			else if (grid == this.DriversGrid)
			{
				DriversGrid.ItemsSource = _driversViewModel;
				RefreshViewModel(_driversViewModel);

				// refresh cell styles because something we changed might have impact 
				DriversGrid.RefreshCellStyles();
			}
			else if (grid == this.IntervalsGrid)
			{
				// Copy data to IntervalsGrid data
				this.Random.Text = GrapHelpUnit.GrapHelpUnitUnit.dStr(SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.mScheduledIntervals[0].randomSeed);
				this.setupData();

				foreach (IntervalViewModel model in _intervalsViewModel)
				{
					model.PlanList = planList;
					model.TimeList = timeList;
					model.UpdateTimePlanIDComboValues();
					model.UpdateDataStartTimeComboValues();
				}

				this.RedoStarts();
				IntervalsGrid.ItemsSource = _intervalsViewModel;
				RefreshViewModel(_intervalsViewModel);

				// refresh cell styles because something we changed might have impact 
				IntervalsGrid.RefreshCellStyles();
			}
		}
		
		/// <summary>
		/// Chains start times: each interval after the first starts when the one before it ends.
		/// With interval 0 starting at 0 for 900 and interval 1 lasting 600, interval 1 starts at
		/// 900 and interval 2 at 1500. Interval 0's start is never changed here.
		/// </summary>
		private void RedoStarts()
		{
			int i = 0;
			for (i = 1; i <= SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.mIntervalsNumber; i++)
			{
				if (i < SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.mIntervalsNumber)
				{
					SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.mScheduledIntervals[i].mIntervalStartTime = (SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.mScheduledIntervals[i - 1].mIntervalStartTime + SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.mScheduledIntervals[i - 1].mIntvlDuration);
				}
			}
		}
		
		/// <summary>
		/// Commits the edit in the selected cell of the current grid so its value reaches the view
		/// model before another action reads or moves the data.
		/// </summary>
		private void SaveData()
		{
			SynchroGrid sg = this.GetCurrentGrid();

			if (sg != null)
			{
				if (sg.SelectedCell != null)
				{
					sg.SelectedCell.CommitChanges();
				}
			}
		}
		
		/// <summary>
		/// Copies the data-source controls into the scheduler, first setting pageDirty[3] if any
		/// value differs from what the scheduler holds. File, style and date are compared and
		/// stored only for volume data that is switched on, and timing file and plan only for
		/// timing data that is switched on.
		/// </summary>
		private void SaveDataFields()
		{
			if (!this.bDataSetup)
			{
				return;
			}
			if (SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.bVolData != this.VolDataChk.IsChecked)
			{
				this.pageDirty[3] = true;
			}
			if (SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.bTimeData != this.TimeDataChk.IsChecked)
			{
				this.pageDirty[3] = true;
			}
			if (this.VolDataChk.IsChecked == true)
			{
				if (SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.dataFile != this.volDataFile.Text)
				{
					this.pageDirty[3] = true;
				}
				if ((int)SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.volStyle != this.VolStyle.SelectedIndex)
				{
					this.pageDirty[3] = true;
				}
				// The scheduler keeps the date as whole OLE Automation days; truncation drops the
				// time fraction, so 45000.75 compares as 45000.
				if (SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.dataDate != (int)(Math.Truncate(TextDataUnitUnit.StrToDateD(this.VolDate.Text).ToOADate())))
				{
					this.pageDirty[3] = true;
				}
			}
			if (this.TimeDataChk.IsChecked == true)
			{
				if (SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.dataTimeFile != this.TimingFile.Text)
				{
					this.pageDirty[3] = true;
				}
				if (SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.defPlanID != this.TimePlanCombo.Text)
				{
					this.pageDirty[3] = true;
				}
			}
			SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.bVolData = this.VolDataChk.IsChecked.Value;
			SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.bTimeData = this.TimeDataChk.IsChecked.Value;
			if (SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.bVolData)
			{
				SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.dataFile = this.volDataFile.Text;
				SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.volStyle = (TVolumeStyle)this.VolStyle.SelectedIndex;
				SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.dataDate = (int)Math.Truncate(TextDataUnitUnit.StrToDateD(this.VolDate.Text).ToOADate());
			}
			if (SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.bTimeData)
			{
				SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.dataTimeFile = this.TimingFile.Text;
				SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.defPlanID = this.TimePlanCombo.Text;
			}
		}
		
		/// <summary>
		/// Loads the data-source fields on first use, then restarts the scan by stopping it before
		/// starting it again. setupData sets bDataSetup before calling back here, so the two
		/// methods do not recurse.
		/// </summary>
		private void ScanData()
		{
			if (!bDataSetup)
			{
				setupData();
			}
			SimDatalistUnit.SimDatalistUnitUnit.DataAcc.StopScan(false);
			SimDatalistUnit.SimDatalistUnitUnit.DataAcc.StartScan(false);
		}
		
		/// <summary>
		/// Ensures one view model per grid column, then refreshes the grid through UpdateData.
		/// Vehicles and drivers always have ten columns, created once and labelled from 1.
		/// Intervals get one model per interval labelled from 0, plus one trailing blank column
		/// whose ColumnId equals the interval count.
		/// </summary>
		private void SetupColumns(SynchroGrid grid)
		{
			int i = 0;

			VehicleViewModel vehicleModel;
			DriverViewModel driverModel;
			IntervalViewModel intervalModel;
			if (grid == this.VehiclesGrid)
			{
				for (i = 0; i <= 9; i++)
				{
					if (_vehiclesViewModel.Count <= i)
					{
						vehicleModel = new VehicleViewModel();
						vehicleModel.Label = GrapHelpUnit.GrapHelpUnitUnit.dStr(i + 1);
						vehicleModel.ColumnId = i;
						vehicleModel.VehTypes = this.vehTypesCopy;
						vehicleModel.PropertyChanged += this.DataChanged;
						_vehiclesViewModel.Add(vehicleModel);
					}
				}
			}
			else if (grid == this.DriversGrid)
			{
				for (i = 0; i <= 9; i++)
				{
					if (_driversViewModel.Count <= i)
					{
						driverModel = new DriverViewModel();
						driverModel.Label = GrapHelpUnit.GrapHelpUnitUnit.dStr(i + 1);
						driverModel.ColumnId = i;
						driverModel.VehTypes = this.vehTypesCopy;
						driverModel.PropertyChanged += this.DataChanged;
						_driversViewModel.Add(driverModel);
					}
				}
			}
			else if (grid == this.IntervalsGrid)
			{
				// After this loop i equals mIntervalsNumber, so the trailing column handled below
				// is at index i.
				for (i = 0; i <= SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.mIntervalsNumber - 1; i++)
				{
					if (_intervalsViewModel.Count <= i)
					{
						intervalModel = new IntervalViewModel();
						intervalModel.Label = GrapHelpUnit.GrapHelpUnitUnit.dStr(i);
						intervalModel.ColumnId = i;
						intervalModel.PropertyChanged += this.DataChanged;
						_intervalsViewModel.Add(intervalModel);
					}
					else
					{
						_intervalsViewModel[i].Label = GrapHelpUnit.GrapHelpUnitUnit.dStr(i);
					}
				}

				// With 3 intervals and 6 existing models, models 0 to 2 are relabelled, model 3
				// becomes the blank column, and the loop below unsubscribes and removes models 5
				// and 4, leaving 4.
				if (_intervalsViewModel.Count <= SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.mIntervalsNumber)
				{
					intervalModel = new IntervalViewModel();
					intervalModel.Label = string.Empty;
					intervalModel.ColumnId = SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.mIntervalsNumber;
					intervalModel.PropertyChanged += this.DataChanged;
					_intervalsViewModel.Add(intervalModel);
				}
				else
				{
					_intervalsViewModel[i].Label = string.Empty;
				}

				// remove the extra
				while (_intervalsViewModel.Count > SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.mIntervalsNumber + 1)
				{
					_intervalsViewModel[_intervalsViewModel.Count - 1].PropertyChanged -= this.DataChanged;
					_intervalsViewModel.RemoveAt(_intervalsViewModel.Count - 1);
				}
			}

			UpdateData(grid);
		}
		
		/// <summary>
		/// Cell style handler: a cell is editable only for an interval column other than the
		/// trailing blank one.
		/// </summary>
		protected void DisableIfLastColumn(object sender, SynchroGridUpdateStyleEventArgs e)
		{
			var viewModel = e.ColumnData as IntervalViewModel;
			if (viewModel != null && viewModel.ColumnId != SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.mIntervalsNumber)
			{
				e.IsEnabled = true;
			}
			else
			{
				e.IsEnabled = false;
			}
		}
		
		/// <summary>
		/// Enables the cell only when that interval's volume adjustments include the percentile
		/// option and it is not the trailing blank column.
		/// </summary>
		protected void DisableIfNoPercentileOrLastColumn(object sender, SynchroGridUpdateStyleEventArgs e)
		{
			var viewModel = e.ColumnData as IntervalViewModel;
			if (viewModel != null && SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.mScheduledIntervals[viewModel.ColumnId].mIntervalVolAdjusts.Contains(StatsUnit.sVolAdjustsEnum.vaPercentile) && viewModel.ColumnId != SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.mIntervalsNumber)
			{
				e.IsEnabled = true;
			}
			else
			{
				e.IsEnabled = false;
			}
		}
		
		/// <summary>
		/// Enables the cell only when timing data is on and the column is a real interval.
		/// </summary>
		protected void DisableIfNoTimingDataOrLastColumn(object sender, SynchroGridUpdateStyleEventArgs e)
		{
			var viewModel = e.ColumnData as IntervalViewModel;
			if (viewModel != null && this.IsTimingData() && viewModel.ColumnId != SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.mIntervalsNumber)
			{
				e.IsEnabled = true;
			}
			else
			{
				e.IsEnabled = false;
			}
		}
		
		/// <summary>
		/// Enables the cell only when volume data is on and the column is a real interval.
		/// </summary>
		protected void DisableIfNoVolumeDataOrLastColumn(object sender, SynchroGridUpdateStyleEventArgs e)
		{
			var viewModel = e.ColumnData as IntervalViewModel;
			if (viewModel != null && this.IsVolData() && viewModel.ColumnId != SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.mIntervalsNumber)
			{
				e.IsEnabled = true;
			}
			else
			{
				e.IsEnabled = false;
			}
		}
		
		/// <summary>
		/// Loads the data-source controls from the scheduler once; later calls return at once until
		/// the window is created again.
		/// </summary>
		private void setupData()
		{
			if (this.bDataSetup)
			{
				return;
			}
			this.bSettingUp = true;
			VolDataChk.IsChecked = SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.bVolData;
			TimeDataChk.IsChecked = SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.bTimeData;
			volDataFile.Text = SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.dataFile;
			VolStyle.SelectedIndex = (int)SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.volStyle;
			// The date is shown in the current culture's short date format; SaveDataFields parses
			// it back with StrToDateD.
			VolDate.Text = DateTime.FromOADate(SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.dataDate).ToString("d");
			TimingFile.Text = SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.dataTimeFile;
			TimePlanCombo.Text = SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.defPlanID;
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
			this.bDataSetup = true;
			this.bSettingUp = false;
			this.ScanData();
		}
		
		/// <summary>
		/// Rebuilds the unit-dependent rows of a grid and then its columns. A null grid means the
		/// data-source page, which only needs its fields loaded.
		/// </summary>
		private void SetupGrid(SynchroGrid grid)
		{
			int i = 0;
			SynchroGridRow r;
			DecimalSynchroGridRow d;
			if (grid == null)
			{
				this.setupData();
				return;
			}
			// Removes this grid's code-created rows from a previous setup so rows are not added
			// twice; i is stepped back because RemoveAt shifts the next entry into the current
			// index.
			for (i = 0; i < this._codeCreatedRows.Count; i++)
			{
				if (this._codeCreatedRows[i].Grid == grid)
				{
					_codeCreatedRows[i].ClearEvents();
					grid.Rows.Remove(this._codeCreatedRows[i]);
					_codeCreatedRows.RemoveAt(i);
					i--;
				}
			}
			try
			{
				// Rows are inserted in ascending index order, so each index is the row's final
				// position among the rows declared for the grid. Imperial and metric sets differ
				// in labels, limits, decimal places and read-only state.
				if (grid == this.VehiclesGrid)
				{
					if (!this.net.mIsMetric)
					{
						r = new TextSynchroGridRow();
						r.FieldName = "Acceleration";
						r.IsReadOnly = true;
						r.RowLabel = "Acceleration";
						r.RowTooltip = "Vehicle Acceleration Rates, edit file accels.csv (ft/^2)";
						r.Foreground = this.Resources["SynchroDataBlueColor"] as Brush;
						r.CellGetDefaultValue += this.GetDefaultDontChangeValue;
						this.VehiclesGrid.Rows.Insert(2, r);
						this._codeCreatedRows.Add(r);
						d = new DecimalSynchroGridRow();
						d.FieldName = "VehicleLength";
						d.MinValue = 3;
						d.MaxValue = 1200;
						d.DecimalPlaces = 1;
						d.RowLabel = "Vehicle Length (ft)";
						d.RowTooltip = "Length of Vehicle (ft)";
						d.CellGetDefaultValue += this.GetDefaultDontChangeValue;
						this.VehiclesGrid.Rows.Insert(3, d);
						this._codeCreatedRows.Add(d);
						d = new DecimalSynchroGridRow();
						d.FieldName = "VehicleWidth";
						d.MinValue = 3;
						d.MaxValue = 160;
						d.DecimalPlaces = 1;
						d.RowLabel = "Vehicle Width (ft)";
						d.RowTooltip = "Width of Vehicle (ft)";
						d.CellGetDefaultValue += this.GetDefaultDontChangeValue;
						this.VehiclesGrid.Rows.Insert(4, d);
						this._codeCreatedRows.Add(d);
					}
					else
					{
						d = new DecimalSynchroGridRow();
						d.FieldName = "Acceleration";
						d.IsReadOnly = true;
						d.MinValue = 2;
						d.MaxValue = 45;
						d.DecimalPlaces = 0;
						d.RowLabel = "Acceleration";
						d.RowTooltip = "Vehicle Acceleration Rates, edit file accels.csv (m/^2)";
						d.Foreground = this.Resources["SynchroDataBlueColor"] as Brush;
						d.CellGetDefaultValue += this.GetDefaultDontChangeValue;
						this.VehiclesGrid.Rows.Insert(2, d);
						this._codeCreatedRows.Add(d);
						d = new DecimalSynchroGridRow();
						d.FieldName = "VehicleLength";
						d.MinValue = 100;
						d.MaxValue = 3600;
						d.DecimalPlaces = 2;
						d.RowLabel = "Vehicle Length (m)";
						d.RowTooltip = "Length of Vehicle (m)";
						d.CellGetDefaultValue += this.GetDefaultDontChangeValue;
						this.VehiclesGrid.Rows.Insert(3, d);
						this._codeCreatedRows.Add(d);
						d = new DecimalSynchroGridRow();
						d.FieldName = "VehicleWidth";
						d.MinValue = 100;
						d.MaxValue = 500;
						d.DecimalPlaces = 2;
						d.RowLabel = "Vehicle Width (m)";
						d.RowTooltip = "Width of Vehicle (m)";
						d.CellGetDefaultValue += this.GetDefaultDontChangeValue;
						this.VehiclesGrid.Rows.Insert(4, d);
						this._codeCreatedRows.Add(d);
					}
					this.SetupColumns(this.VehiclesGrid);
				}
				else if (grid == this.DriversGrid)
				{
					// Yellow and courtesy deceleration rows go at positions 0 and 2, with one
					// declared row kept between them.
					if (this.net.mIsMetric)
					{
						d = new DecimalSynchroGridRow();
						d.FieldName = "YellowDecel";
						d.MinValue = 60;
						d.MaxValue = 360;
						d.DecimalPlaces = 2;
						d.RowLabel = "Yellow Decel (m/s^2)";
						d.RowTooltip = "Maximum deceleration rate for yellow light (m/s^2).";
						d.CellGetDefaultValue += this.GetDefaultDontChangeValue;
						this.DriversGrid.Rows.Insert(0, d);
						this._codeCreatedRows.Add(d);
						d = new DecimalSynchroGridRow();
						d.FieldName = "CourtesyDecel";
						d.MinValue = 60;
						d.MaxValue = 360;
						d.DecimalPlaces = 2;
						d.RowLabel = "Courtesy Decel (m/s^2)";
						d.RowTooltip = "Deceleration rate to allow lane changer (m/s^2).";
						d.CellGetDefaultValue += this.GetDefaultDontChangeValue;
						this.DriversGrid.Rows.Insert(2, d);
						this._codeCreatedRows.Add(d);
					}
					else
					{
						d = new DecimalSynchroGridRow();
						d.FieldName = "YellowDecel";
						d.MinValue = 20;
						d.MaxValue = 120;
						d.DecimalPlaces = 1;
						d.RowLabel = "Yellow Decel (ft/s^2)";
						d.RowTooltip = "Maximum deceleration rate for yellow light (ft/s^2).";
						d.CellGetDefaultValue += this.GetDefaultDontChangeValue;
						this.DriversGrid.Rows.Insert(0, d);
						this._codeCreatedRows.Add(d);
						d = new DecimalSynchroGridRow();
						d.FieldName = "CourtesyDecel";
						d.MinValue = 20;
						d.MaxValue = 120;
						d.DecimalPlaces = 1;
						d.RowLabel = "Courtesy Decel (ft/s^2)";
						d.RowTooltip = "Deceleration rate to allow lane changer (ft/s^2).";
						d.CellGetDefaultValue += this.GetDefaultDontChangeValue;
						this.DriversGrid.Rows.Insert(2, d);
						this._codeCreatedRows.Add(d);
					}
					// The same four headway fields are bound in both unit systems; only the speeds
					// named in the labels and tooltips change.
					if (!this.net.mIsMetric)
					{
						d = new DecimalSynchroGridRow();
						d.FieldName = "Headway0";
						d.MinValue = 10;
						d.MaxValue = 300;
						d.DecimalPlaces = 2;
						d.RowLabel = "Headway @ 0 mph (s)";
						d.RowTooltip = "Headway between vehicles at 0 mph (s)";
						d.CellGetDefaultValue += this.GetDefaultDontChangeValue;
						this.DriversGrid.Rows.Insert(5, d);
						this._codeCreatedRows.Add(d);
						d = new DecimalSynchroGridRow();
						d.FieldName = "Headway20";
						d.MinValue = 10;
						d.MaxValue = 300;
						d.DecimalPlaces = 2;
						d.RowLabel = "Headway @ 20 mph (s)";
						d.RowTooltip = "Headway between vehicles at 20 mph (s)";
						d.CellGetDefaultValue += this.GetDefaultDontChangeValue;
						this.DriversGrid.Rows.Insert(6, d);
						this._codeCreatedRows.Add(d);
						d = new DecimalSynchroGridRow();
						d.FieldName = "Headway50";
						d.MinValue = 10;
						d.MaxValue = 300;
						d.DecimalPlaces = 2;
						d.RowLabel = "Headway @ 50 mph (s)";
						d.RowTooltip = "Headway between vehicles at 50 mph (s)";
						d.CellGetDefaultValue += this.GetDefaultDontChangeValue;
						this.DriversGrid.Rows.Insert(7, d);
						this._codeCreatedRows.Add(d);
						d = new DecimalSynchroGridRow();
						d.FieldName = "Headway80";
						d.MinValue = 10;
						d.MaxValue = 300;
						d.DecimalPlaces = 2;
						d.RowLabel = "Headway @ 80 mph (s)";
						d.RowTooltip = "Headway between vehicles at 80 mph (s)";
						d.CellGetDefaultValue += this.GetDefaultDontChangeValue;
						this.DriversGrid.Rows.Insert(8, d);
						this._codeCreatedRows.Add(d);
					}
					else
					{
						d = new DecimalSynchroGridRow();
						d.FieldName = "Headway0";
						d.MinValue = 10;
						d.MaxValue = 300;
						d.DecimalPlaces = 2;
						d.RowLabel = "Headway @ 0 km/h (s)";
						d.RowTooltip = "Headway between vehicles at 0 km/h (s)";
						d.CellGetDefaultValue += this.GetDefaultDontChangeValue;
						this.DriversGrid.Rows.Insert(5, d);
						this._codeCreatedRows.Add(d);
						d = new DecimalSynchroGridRow();
						d.FieldName = "Headway20";
						d.MinValue = 10;
						d.MaxValue = 300;
						d.DecimalPlaces = 2;
						d.RowLabel = "Headway @ 30 km/h (s)";
						d.RowTooltip = "Headway between vehicles at 30 km/h (s)";
						d.CellGetDefaultValue += this.GetDefaultDontChangeValue;
						this.DriversGrid.Rows.Insert(6, d);
						this._codeCreatedRows.Add(d);
						d = new DecimalSynchroGridRow();
						d.FieldName = "Headway50";
						d.MinValue = 10;
						d.MaxValue = 300;
						d.DecimalPlaces = 2;
						d.RowLabel = "Headway @ 80 km/h (s)";
						d.RowTooltip = "Headway between vehicles at 80 km/h (s)";
						d.CellGetDefaultValue += this.GetDefaultDontChangeValue;
						this.DriversGrid.Rows.Insert(7, d);
						this._codeCreatedRows.Add(d);
						d = new DecimalSynchroGridRow();
						d.FieldName = "Headway80";
						d.MinValue = 10;
						d.MaxValue = 300;
						d.DecimalPlaces = 2;
						d.RowLabel = "Headway @ 130 km/h (s)";
						d.RowTooltip = "Headway between vehicles at 130 km/h (s)";
						d.CellGetDefaultValue += this.GetDefaultDontChangeValue;
						this.DriversGrid.Rows.Insert(8, d);
						this._codeCreatedRows.Add(d);
					}
					this.SetupColumns(this.DriversGrid);
				}
				else if (grid == this.IntervalsGrid)
				{
					this.SetupColumns(this.IntervalsGrid);
				}
			}
			catch (Exception E)
			{
				CommonExceptionsUnitUnit.PrepareAndRaiseException(E.Message, "TParamWnd.SetupGrid", TExceptionLevel.elCritical, "Main");
			}
		}
		
		/// <summary>
		/// Shows the Default button only when the current page has a grid for it to reset.
		/// </summary>
		private void updateDef()
		{
			this.Default.Visibility = System.Windows.Visibility.Visible;
			if (this.GetCurrentGrid() == null)
			{
				this.Default.Visibility = System.Windows.Visibility.Collapsed;
			}
		}
		
		public TParamWnd(Control owner, TCNetwork a_net)
		{
			this.net = a_net;
			this.InitializeComponent();
		}
		
		/// <summary>
		/// Entry point: stops the scheduler, prepares and selects page ind, and runs the dialog. On
		/// acceptance, unless the demo check stops recording, the dirty pages are written back;
		/// otherwise the interval count and entries are restored from the snapshot and every slot
		/// above the old count up to MAX_INTERVAL_ID is cleared.
		/// </summary>
		public void show(int ind)
		{
			int i = 0;
			bool timingData = false;
			SimSchedulerUnitUnit.gScheduler.StopScheduler();
			this.SetupGrid(this.GetGridByIndex(ind));
			this.SetPageIndex(ind);
			this.updateDef();
			if (this.ShowDialog() == true && !NetworkUnitUnit.NoRecordingForDemoMessage())
			{
				timingData = false;
				if (this.pageDirty[1] || this.pageDirty[0])
				{
					VehicleUnitUnit.gVehTypes.Assign(this.vehTypesCopy);
				}
				if (this.pageDirty[0] || this.pageDirty[1])
				{
					VehicleUnitUnit.gVehTypes.SaveDriverVehicles();
				}
				if (this.pageDirty[2])
				{
					// The seed text is parsed with a default of 0 and limited to Int32.MinValue +
					// 1 through Int32.MaxValue, and the first interval is set to start clear.
					SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.mScheduledIntervals[0].randomSeed = GrapHelpUnit.GrapHelpUnitUnit.GetLong(this.Random.Text, 0, Int32.MinValue + 1, Int32.MaxValue, false);
					SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.mScheduledIntervals[0].mIntervalStartCondition = StatsUnit.eStartCond.stClear;
					if (SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.bTimeData)
					{
						timingData = true;
					}
				}
				// timingData is set if timing data is on either before or after SaveDataFields
				// stores the controls, so switching it on or off both count.
				if (this.bDataSetup)
				{
					if (SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.bTimeData)
					{
						timingData = true;
					}
					this.SaveDataFields();
					if (SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.bTimeData)
					{
						timingData = true;
					}
				}
				// Interval or data-source changes are saved and a scheduler interval is begun
				// before the final run call below.
				if (this.pageDirty[2] || this.pageDirty[3])
				{
					SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.SaveIntervals();
					SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.DirtySeedAndRun(false);
					SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.BeginSchedulerSimulationInterval(false, false);
				}
				SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.DirtySeedAndRun(timingData);
			}
			else
			{
				SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.mIntervalsNumber = this.nIntvlsOld;
				for (i = 0; i <= this.nIntvlsOld - 1; i++)
				{
					SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.mScheduledIntervals[i] = this.intvlsOld[i];
				}
				for (i = this.nIntvlsOld; i <= StatsUnit.StatsUnitUnit.MAX_INTERVAL_ID; i++)
				{
					StatsUnit.StatsUnitUnit.ClearIntvl(ref SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.mScheduledIntervals[i]);
				}
			}
			SimParamsFrmUnit.ParamWnd = null;
			this.Close();
		}
		
		/// <summary>
		/// Fills the plan combo and plan list when bTime is true, otherwise the date combo and time
		/// list, both from the shared data accessor, and passes the new list to every interval view
		/// model.
		/// </summary>
		public void UpdateCombos(bool bTime)
		{
			if (bTime)
			{
				SimDatacoreUnitUnit.upStringCombo(this.TimePlanCombo, SimDatalistUnit.SimDatalistUnitUnit.DataAcc.commentList);
				this.planList.Assign(SimDatalistUnit.SimDatalistUnitUnit.DataAcc.commentList);
				foreach (IntervalViewModel model in _intervalsViewModel)
				{
					model.PlanList = planList;
					model.UpdateTimePlanIDComboValues();
				}
			}
			else
			{
				SimDatacoreUnitUnit.upDateCombo(this.VolDate, SimDatalistUnit.SimDatalistUnitUnit.DataAcc.dateList);
				this.timeList.Assign(SimDatalistUnit.SimDatalistUnitUnit.DataAcc.timeList);
				foreach (IntervalViewModel model in _intervalsViewModel)
				{
					model.TimeList = timeList;
					model.UpdateDataStartTimeComboValues();
				}
			}
		}
		
		/// <summary>
		/// Attached to every code-created row so its default request is marked handled and does
		/// nothing.
		/// </summary>
		private void GetDefaultDontChangeValue(object sender, SynchroGridGetDefaultEventArgs e)
		{
			// We handle this because the underlying property generically looks at the
			// synchro network, which we don't want to touch in the Param Wnd.
			e.Handled = true;
		}
	}
}
