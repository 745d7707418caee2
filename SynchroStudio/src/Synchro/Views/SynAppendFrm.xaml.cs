/*
 * Drives a dialog that writes an MOE report file and a timing file from the active network and the
 * project's DatabaseSynOpt. FormShow fills the intersection and zone lists, connects
 * DatabaseSynOpt, and seeds the default MOE and timing paths and the plan name. The combo-box
 * handlers keep _appendModel holding either an intersection or a zone, and the radio buttons show
 * which one. The write buttons then read those choices. The text-exit and browse handlers copy
 * paths and the plan name into DatabaseSynOpt, which is where btnWriteTimingClick reads them from.
 */
#pragma warning disable CS1591
namespace SynchroStudio.Synchro.Views {
	using log4net;
	using SynchroStudioCore.Common.SupportClasses;
	using SynchroStudioCore.Synchro;
	using SynchroStudio.Common.SupportClasses;
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using System.IO;

	/// <summary>
	/// Interaction logic for SynAppendFrm.xaml
	/// </summary>
	public partial class SynAppendFrm : System.Windows.Window
	{
        /// <summary>
        /// Holds the scope chosen in the dialog: RadioBtnIntersection is 0 when no intersection is
        /// picked, and RadioBtnZone is empty when no zone is picked. The change handlers clear one
        /// whenever they set the other.
        /// </summary>
        private SynchroStudioCore.Synchro.Models.SynAppendModel _appendModel = new SynchroStudioCore.Synchro.Models.SynAppendModel();
		internal int mInt;
		internal SynNetwork mNet = null;
		internal string mZone = string.Empty;
		
		public SynAppendFrm()
		{
			this.InitializeComponent();
		}
		
		public int Int
		{
			get
			{
				return this.mInt;
			}
			set
			{
				this.mInt = value;
			}
		}
		
		/// <summary>
		/// Must be set before the window loads, because FormShow, cbxZoneChange and
		/// btnWriteTimingClick dereference it without a null check.
		/// </summary>
		public SynNetwork Net
		{
			get
			{
				return this.mNet;
			}
			set
			{
				this.mNet = value;
			}
		}
		
		public string Zone
		{
			get
			{
				return this.mZone;
			}
			set
			{
				this.mZone = value;
			}
		}
		
		/// <summary>
		/// btnBrowseMOE_Click - browse for the MOE report file
		/// </summary>
		public void btnBrowseMOEClick(object Sender, RoutedEventArgs e)
		{
			leMOE.Text = SynOptDialogs.GetMOEFile(leMOE.Text);
			return;
		}
		
		/// <summary>
		/// btnBrowseTiming_Click - browse for the Timing file
		/// </summary>
		public void btnBrowseTimingClick(object Sender, RoutedEventArgs e)
		{
			leTiming.Text = SynOptDialogs.GetTimingFile(leTiming.Text);
			// btnWriteTimingClick writes to DatabaseSynOpt.TimingFile rather than to the text box,
			// so a browsed path has to be copied there.
			SynchroDesktopSession.ProjectModel.DatabaseSynOpt.TimingFile = leTiming.Text;
			return;
		}
		
		/// <summary>
		/// btnWriteMOE_Click - write MOE report
		/// </summary>
		/// <param name="Sender">Sender</param>
		/// <param name="e">Event Args</param>
		public void btnWriteMOEClick(object Sender, RoutedEventArgs e)
		{
			Cursor mCursor = Cursors.Arrow;
			
			if (File.Exists(leMOE.Text)) {
				// Yes deletes the existing file and No keeps it; both go on to the write. Cancel
				// stops here and selects the path so the user can edit it.
				MessageBoxResult resultofbox = System.Windows.MessageBox.Show("Delete existing " + SynchroDesktopSession.ProjectModel.DatabaseSynOpt.GetFilePrefix() + " file?", "Warning", MessageBoxButton.YesNoCancel, MessageBoxImage.Exclamation);
				//Cancel
				if (resultofbox == MessageBoxResult.Cancel) {
					this.leMOE.SelectAll();
					this.leMOE.Focus();
					return;
				} else if (resultofbox == MessageBoxResult.Yes) {
					DelphiFunctions.DeleteFile(leMOE.Text);
				}
			}
			
			// Saves the current override cursor, which may be null, so that the finally block can
			// restore it after the wait cursor.
			mCursor = Mouse.OverrideCursor;
			Mouse.OverrideCursor = Cursors.Wait;
			try {
				SynchroDesktopSession.ProjectModel.DatabaseSynOpt.SetTimeStamp();
				SynchroDesktopSession.ProjectModel.DatabaseSynOpt.ResetRawSummary();
			
				// The raw MOE data is rebuilt from the active network, not from Net, before any of
				// the writers below run.
				SynchroDesktopSession.ProjectModel.DatabaseSynOpt.SetAppendMOERawData((SynNetwork)(SynchroDesktopSession.ProjectModel.CurrentProject.ActiveNetwork), SynchroDesktopSession.ProjectModel.DatabaseSynOpt.sqliteTblRawMOESummary);
				
				// The index matches the FilePrefixID that cbxOptionChange stores, so the file
				// prefix and the writer chosen here agree. Any other index, such as -1, writes
				// nothing and shows no message, although the raw data has already been set.
				switch(cbxOption.SelectedIndex)
				{
                    
                    case 0:
						SynchroDesktopSession.ProjectModel.DatabaseSynOpt.WriteRawSummaryDetail(leMOE.Text);
						MessageBox.Show("Write complete.");
						return;
					case 1:
						SynchroDesktopSession.ProjectModel.DatabaseSynOpt.WriteRawSummaryByCycle(leMOE.Text);
						MessageBox.Show("Write complete.");
						return;
					case 2:
						SynchroDesktopSession.ProjectModel.DatabaseSynOpt.WriteRawSummaryByCycleNode(leMOE.Text);
						MessageBox.Show("Write complete.");
						return;
					case 3:
						SynchroDesktopSession.ProjectModel.DatabaseSynOpt.WriteRawSummaryDelay(leMOE.Text);
						MessageBox.Show("Write complete.");
						return;
                }
			} finally {
				// Also runs on the early returns inside the switch, so the cursor is restored on
				// every path out of the try.
				Mouse.OverrideCursor = mCursor;
			}
			
			return;
		}
		
		/// <summary>
		/// btnWriteTiming_Click - write Timing file
		/// </summary>
		/// <param name="Sender">Sender</param>
		/// <param name="e">Event Args</param>
		public void btnWriteTimingClick(object Sender, RoutedEventArgs e)
		{
			Cursor mCursor = Cursors.Arrow;
			// Declared as the base TSmartTextFile, so the filter and the write below go through
			// its SetFilter and WriteData.
			TSmartTextFile f = new SynchroStudioCore.Synchro.TTimingFile(this.Net, SynDataListFrmUnit.DataAcc);
			TTextFilter filter = default(TTextFilter);
			
			mCursor = Mouse.OverrideCursor;
			try {
				
				// Raised only for the length of the write; the finally block lowers it again even
				// if WriteData throws.
				SynchroDesktopSession.ProjectModel.DatabaseSynOpt.WriteTiming = true;
				SynchroDesktopSession.ProjectModel.DatabaseSynOpt.SetTimeStamp();
				
				TextDataUnitUnit.clearFilter(ref filter);
				// A stored intersection or zone is used only while its radio button is checked.
				// With the network option checked, the filter gets intersection 0 and the zone
				// "%any%", the same value that FormShow passes to FillNodeNamesList.
				if (this.rbInt.IsChecked.Value) {
					filter.curI = this._appendModel.RadioBtnIntersection;
				} else {
					filter.curI = 0;
				}
				if (this.rbZone.IsChecked.Value) {
					filter.curZone = this.cbxZone.Text;
				} else {
					filter.curZone = "%any%";
				}
				// The plan name is upper-cased for the filter only; DatabaseSynOpt.Plan keeps the
				// text as typed.
				filter.planID = SynchroDesktopSession.ProjectModel.DatabaseSynOpt.Plan.ToUpper();
				
				f.SetFilter(filter);
				// The target path comes from DatabaseSynOpt.TimingFile, which FormShow,
				// btnBrowseTimingClick and leTimingExit fill from leTiming.
				f.WriteData(SynchroDesktopSession.ProjectModel.DatabaseSynOpt.TimingFile);
				MessageBox.Show("Write complete.");
			} finally {
				Mouse.OverrideCursor = mCursor;
				SynchroDesktopSession.ProjectModel.DatabaseSynOpt.WriteTiming = false;
			}
			
			return;
		}
		
		/// <summary>
		/// cbxInt_Change - Combobox Change Event
		/// </summary>
		/// <param name="Sender">Sender</param>
		/// <param name="e">Event Args</param>
		public void cbxIntChange(object Sender, RoutedEventArgs e)
		{
			// Choosing an intersection switches the scope to it and clears any zone, so
			// btnWriteTimingClick sees only one of the two.
			this.rbInt.IsChecked = true;
			this._appendModel.RadioBtnIntersection = NetworkUIExtensions.FindIntSel(Net, this.cbxInt);
			this._appendModel.RadioBtnZone = string.Empty;
			
			return;
		}
		
		/// <summary>
		/// cbxOption_Change - Combobox Change Event
		/// </summary>
		/// <param name="Sender">Sender</param>
		/// <param name="e">Event Args</param>
		public void cbxOptionChange(object Sender, RoutedEventArgs e)
		{
			string dir = string.Empty;
			string fname = string.Empty;
			
            // GetFilePrefix reads this index, so it has to be set before the file name is rebuilt
            // below.
            SynchroDesktopSession.ProjectModel.DatabaseSynOpt.FilePrefixID = this.cbxOption.SelectedIndex;
			string str = this.leMOE.Text;
			dir = Path.GetDirectoryName(str) + "\\";
			fname = Path.GetFileName(str);
			// The first four characters of the current name are dropped as the old prefix, and
			// GetFilename adds the new one. For example, a name of "ABCDreport.txt" passes dir +
			// "report.txt". A name of four characters or fewer passes the directory alone.
			SynOptDialogs.GetFilename(dir + (fname.Length > 4 ? fname.Substring(4) : string.Empty), SynchroDesktopSession.ProjectModel.DatabaseSynOpt.GetFilePrefix(), ref dir, ref fname);
			this.leMOE.Text = dir + fname;
			return;
		}
		
		/// <summary>
		/// cbxZone_Change - Combobox Change Event
		/// </summary>
		/// <param name="Sender">Sender</param>
		/// <param name="e">Event Args</param>
		public void cbxZoneChange(object Sender, RoutedEventArgs e)
		{
			// Mirror of cbxIntChange: the zone becomes the scope, is also written to
			// Net.mNetworkCurZone, and the intersection is reset to 0.
			this.rbZone.IsChecked = true;
			this._appendModel.RadioBtnZone = this.cbxZone.Text;
			this.Net.mNetworkCurZone = this._appendModel.RadioBtnZone;
			this._appendModel.RadioBtnIntersection = 0;
            return;
		}
		
		/// <summary>
		/// FormShow - Form onLoad event
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">Event Args</param>
		public void FormShow(object sender, RoutedEventArgs e)
		{
			string dir = string.Empty;
			string fname = string.Empty;
			SetOf<SIM_StatTypeEnumSetEnum> mSet = new SetOf<SIM_StatTypeEnumSetEnum>();
			
			mSet.Add(SIM_StatTypeEnumSetEnum.eAdd);
			mSet.Add(SIM_StatTypeEnumSetEnum.eOnlyWarmup);
			// Lists node names with the current intersection, the "%any%" value and a stat-type
			// set of eAdd and eOnlyWarmup.
			NetworkUIExtensions.FillNodeNamesList(this.Net, this.cbxInt, this._appendModel.RadioBtnIntersection, "%any%", mSet);
			this.Net.ListZones(this.cbxZone);
			
			// Chooses the radio button from the stored scope, with the intersection first, then
			// the zone, then the whole network.
			if (this._appendModel.RadioBtnIntersection != 0) {
				this.rbInt.IsChecked = true;
			} else if (this._appendModel.RadioBtnZone != string.Empty) {
				this.rbZone.IsChecked = true;
			} else {
				this.rbNet.IsChecked = true;
			}
			
			// Connect runs before FilePrefixID and GetFilePrefix are used, and the prefix is reset
			// to 0 to match the first report option.
			SynchroDesktopSession.ProjectModel.DatabaseSynOpt.Connect();
			SynchroDesktopSession.ProjectModel.DatabaseSynOpt.FilePrefixID = 0;
			SynOptDialogs.GetFilename(this.leMOE.Text, SynchroDesktopSession.ProjectModel.DatabaseSynOpt.GetFilePrefix(), ref dir, ref fname);
			this.leMOE.Text = dir + fname;
			
            // dir and fname are passed by ref again and overwritten, so the MOE values above must
            // already be consumed.
            SynOptDialogs.GetFilename(this.leTiming.Text, "Timing", ref dir, ref fname);
			this.leTiming.Text = dir + fname;
            SynchroDesktopSession.ProjectModel.DatabaseSynOpt.TimingFile = this.leTiming.Text;
			
            // Each time the form is shown, the plan name starts as "Timing" and is copied into
            // DatabaseSynOpt.Plan so that the timing filter has a value before any edit.
            this.lePlanName.Text = "Timing";
            SynchroDesktopSession.ProjectModel.DatabaseSynOpt.Plan = this.lePlanName.Text;
		}
		
		/// <summary>
		/// lePlanName_Exit - TextBox LossFocus
		/// </summary>
		/// <param name="Sender">Sender</param>
		/// <param name="e">Event Args</param>
		public void lePlanNameExit(object Sender, RoutedEventArgs e)
		{
            // Edits to the plan name reach DatabaseSynOpt only when the box loses focus.
            SynchroDesktopSession.ProjectModel.DatabaseSynOpt.Plan = this.lePlanName.Text;
			return;
		}
		
		/// <summary>
		/// leTiming_Exit - TextBox LossFocus
		/// </summary>
		/// <param name="Sender">Sender</param>
		/// <param name="e">Event Args</param>
		public void leTimingExit(object Sender, RoutedEventArgs e)
		{
            SynchroDesktopSession.ProjectModel.DatabaseSynOpt.TimingFile = this.leTiming.Text;
			return;
		}
    }
}
#pragma warning restore CS1591
