/*
 * Imports a trip generation XML file into the shared SQLite data module for the current
 * development and TIA process, then lets the user browse the imported trips by alternative, phase
 * and time period. FormShow creates a new SynTIATripGenDMUnit.dmTG, sizes the grids and calls
 * LoadFile. LoadFile runs ReadTGFile, then fills the three combo boxes in a cascade and rebuilds
 * both grids. Each combo handler re-reads AltID, PhsID or PerID from the selected item's Tag and
 * repopulates everything below it. The grids show DataTables bound once in FormCreate and reloaded
 * in place. Accept stores the filename and copies the last two TotalGrid rows into the public trip
 * fields; FormDestroy drops dmTG, so every data method works only between FormShow and
 * FormDestroy.
 */
namespace SynTIATripGenFrm
{
    using AdditionalClasses;
    using Microsoft.Data.Sqlite;
    using Microsoft.Win32;
    using System;
    using System.Data;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Xml;
    using SynTIATripGenDM;
    using SynTIADM;
    using SynTIADevelopmentDM;
    using CommonDate;
    using SynDelphiCustomGridUnit;
    using DevExpress.Xpf.Editors;
    using DevExpress.Xpf.Grid;

    /// <summary>
    /// HCM Trip Generation Form
    /// </summary>
    public partial class TfrmTripGen : Window
    {

        /// <summary>
        /// Synchro Open File Dialog
        /// </summary>
        public OpenFileDialog dlgOpen;

        /// <summary>
        /// A field used for calculating the ID generated when creating a new Alternative
        /// </summary>
        internal long AltID;

        /// <summary>
        /// A field used for calculating the ID generated when creating a new Period of Time
        /// </summary>
        internal long PerID;

        /// <summary>
        /// A field used for calculating the ID generated when creating a new Phase
        /// </summary>
        internal long PhsID;

        /// <summary>
        /// The process ID of the Traffic Impact Analysis project
        /// </summary>
        internal long TiaProcessID;

        /// <summary>
        /// The development in the system that the Trip Generation calculations are being created for
        /// </summary>
        public TDevelopment CurDev;

        /// <summary>
        /// Pass-by entering trips for the development
        /// </summary>
        public int PbIn;

        /// <summary>
        /// Pass-by exiting trips for the development
        /// </summary>
        public int PbOut;

        /// <summary>
        /// Pass-by total trips for the development
        /// </summary>
        public int PbTot;

        /// <summary>
        /// All entering trips for the development
        /// </summary>
        public int TotIn;

        /// <summary>
        /// All exiting trips for the development
        /// </summary>
        public int TotOut;

        /// <summary>
        /// All total trips for the development
        /// </summary>
        public int TotTot;

        /// <summary>
        /// All entering trips for the development on top of the development's background traffic
        /// </summary>
        public int TripsIn;

        /// <summary>
        /// All exiting trips for the development on top of the development's background traffic
        /// </summary>
        public int TripsOut;

        /// <summary>
        /// All total trips for the development on top of the development's background traffic
        /// </summary>
        public int TripsTot;

        /// <summary>
        /// Table for binding to the TotalGrid (lower data grid) in the dialog
        /// </summary>
        public DataTable TblTotalGrid = new DataTable();

        /// <summary>
        /// Table for binding to the LUGrid (land use data grid) in the dialog
        /// </summary>
        public DataTable TBLLUGrid = new DataTable();

        /// <summary>
        /// The filename of the TripGen file
        /// </summary>
        public string TGFilename = string.Empty;

        /// <summary>
        /// Form constructor
        /// </summary>
        public TfrmTripGen()
        {
            // Builds only the XAML-declared controls (cbAlternative, cbPhase, cbTimeFrame,
            // dbgLandUse, dbgTotals, the panels and buttons) that the rest of the class reads.
            // CurDev and TGFilename are not set here, so whoever creates the window must assign
            // them before it is shown, because LoadFile and every query read them.
            this.InitializeComponent();
        }

        /// <summary>
        /// Method for recalling the SQLite tables and all for the data grid to be aligned.
        /// </summary>
        public void LoadTblTotalGrid()
        {
            // Clears the existing rows but keeps the columns, so a reload replaces the previous
            // result instead of adding to it, and the DefaultView bound to dbgTotals in FormCreate
            // stays valid without rebinding.
            TblTotalGrid.Rows.Clear();
            // No parameters are set on this command, so it returns whatever its own command text
            // selects; PopulateTotals narrows what is shown afterwards with a RowFilter on the
            // bound view.
            SqliteDataReader qryTotalGrid = SynTIATripGenDMUnit.dmTG.qryLoadTblTotalGrid.ExecuteReader();
            this.TblTotalGrid.Load(qryTotalGrid);
            qryTotalGrid.Close();
        }

        /// <summary>
        /// Method for recalling the SQLite tables and all for the data grid to be aligned.
        /// </summary>
        public void LoadTBLLUGrid()
        {
            // Same in-place reload as LoadTblTotalGrid, for the table bound to dbgLandUse;
            // PopulateLandUse calls this after it has rewritten the land use grid rows through
            // InsLUGrid.
            TBLLUGrid.Rows.Clear();
            // The command takes no parameters here; the rows it returns are the ones
            // PopulateLandUse just inserted for the current alternative, phase and time frame.
            SqliteDataReader qryLUGrid = SynTIATripGenDMUnit.dmTG.qryLoadTBLLUGrid.ExecuteReader();
            this.TBLLUGrid.Load(qryLUGrid);
            qryLUGrid.Close();
        }

        /// <summary>
        /// Event handler that saves the TripGen filename, loads the trip results and closes the TripGen dialog box
        /// </summary>
        /// <param name="Sender"></param>
        /// <param name="e"></param>
        public void btnAcceptClick(object Sender, RoutedEventArgs e)
        {
            // SaveFilename runs first, so the chosen file path is stored on the TIADev row even if
            // LoadResults fails afterwards. LoadResults then reads the TotalGrid rows that the
            // most recent PopulateTotals call produced, so the reported trips belong to whichever
            // alternative, phase and time frame are selected when Accept is pressed.
            SaveFilename();
            LoadResults();
            // A true DialogResult lets a ShowDialog caller tell Accept from Cancel. After this the
            // public TotIn, PbIn, TripsIn fields and their Out and Tot partners hold the accepted
            // values.
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Event handler that selects the Alternative and creates a new list of Phases, Periods of Time, Trip Generation totals, and Trip Generation land use volumes
        /// </summary>
        /// <param name="Sender"></param>
        /// <param name="e"></param>
        public void cbAlternativeSelect(object Sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            // A SelectedIndex of -1 means no item is selected, for example while the list is being
            // rebuilt, and the handler then does nothing.
            if (cbAlternative.SelectedIndex > -1)
            {
                // The Tag holds the AlternativeID that PopulateAlternative stored as a long;
                // Convert.ToInt64 unboxes it whatever its boxed numeric type.
                AltID = System.Convert.ToInt64(((ComboBoxEditItem)cbAlternative.Items[cbAlternative.SelectedIndex]).Tag);
                // Choosing an alternative resets the whole cascade. Index 0 of cbPhase is always
                // the "All Phases" item with Tag 0 that PopulatePhase adds first, so PhsID becomes
                // 0 and PopulateTime lists the alternative-level TFAlt time frames.
                PopulatePhase(AltID);
                cbPhase.SelectedIndex = 0;
                PhsID = System.Convert.ToInt64(((ComboBoxEditItem)cbPhase.Items[cbPhase.SelectedIndex]).Tag);
                PopulateTime(AltID, PhsID);
                // Reading Items[SelectedIndex] here relies on PopulateTime having added at least
                // one time frame for this alternative; an empty list would make the index out of
                // range.
                cbTimeFrame.SelectedIndex = 0;
                PerID = System.Convert.ToInt64(((ComboBoxEditItem)cbTimeFrame.Items[cbTimeFrame.SelectedIndex]).Tag);
                // The time frame must already be selected at this point, because PopulateLandUse
                // matches volumes by cbTimeFrame.SelectedItem's text rather than by PerID.
                PopulateLandUse(AltID, PhsID, PerID);
                // PopulateTotals reads the selected items of all three combo boxes and the PhsID
                // field, so it has to run after all three selections and IDs are in place.
                PopulateTotals();
            }
        }

        /// <summary>
        /// Event handler that selects the phase and creates a new list of Periods of Time, Trip Generation totals, and Trip Generation land use volumes
        /// </summary>
        /// <param name="Sender"></param>
        /// <param name="e"></param>
        public void cbPhaseSelect(object Sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            // AltID keeps the value from the last alternative selection or from LoadFile; only the
            // phase and the parts below it are refreshed. Selecting "All Phases" gives PhsID 0.
            if (cbPhase.SelectedIndex > -1)
            {
                PhsID = System.Convert.ToInt64(((ComboBoxEditItem)cbPhase.Items[cbPhase.SelectedIndex]).Tag);
                // The time frames depend on the phase: TFAlt rows for PhsID 0, TFPhs rows for a
                // phase found by IsPhaseInPhaseTimes, and TFUp rows otherwise.
                PopulateTime(AltID, PhsID);
                cbTimeFrame.SelectedIndex = 0;
                PerID = System.Convert.ToInt64(((ComboBoxEditItem)cbTimeFrame.Items[cbTimeFrame.SelectedIndex]).Tag);
                PopulateLandUse(AltID, PhsID, PerID);
                PopulateTotals();
            }
        }

        /// <summary>
        /// Event handler that selects the time period and refreshes the Trip Generation totals and Trip Generation land use volumes
        /// </summary>
        /// <param name="Sender"></param>
        /// <param name="e"></param>
        public void cbTimeFrameSelect(object Sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            // Only the land use volumes and the totals depend on the time period, so AltID and
            // PhsID stay as they are and no combo box is rebuilt.
            if (cbTimeFrame.SelectedIndex > -1)
            {
                PerID = System.Convert.ToInt64(((ComboBoxEditItem)cbTimeFrame.Items[cbTimeFrame.SelectedIndex]).Tag);
                PopulateLandUse(AltID, PhsID, PerID);
                PopulateTotals();
            }
        }

        /// <summary>
        /// Event handler that shows the land use grid in red if the Entering, Exiting, or Total column of the last land use is 0
        /// </summary>
        /// <param name="Sender"></param>
        /// <param name="Rect"></param>
        /// <param name="DataCol"></param>
        /// <param name="Column"></param>
        /// <param name="State"></param>
        public void dbgLandUseDrawColumnCell(object Sender, Rect Rect, int DataCol, DataGridColumn Column, SetOf<TGridDrawStateEnum> State)
        {
            // Looks only at the last row of TBLLUGrid; a zero in any one of Entering, Exiting or
            // Total turns the foreground of the whole grid red, and the three checks have the same
            // effect. This needs at least one row in the table, since Rows[Count - 1] is Rows[-1]
            // when it is empty.
            if (System.Convert.ToInt32(TBLLUGrid.Rows[TBLLUGrid.Rows.Count - 1]["Entering"]) == 0)
            {
                dbgLandUse.Foreground = System.Windows.Media.Brushes.Red;
            }
            if (System.Convert.ToInt32(TBLLUGrid.Rows[TBLLUGrid.Rows.Count - 1]["Exiting"]) == 0)
            {
                dbgLandUse.Foreground = System.Windows.Media.Brushes.Red;
            }
            if (System.Convert.ToInt32(TBLLUGrid.Rows[TBLLUGrid.Rows.Count - 1]["Total"]) == 0)
            {
                dbgLandUse.Foreground = System.Windows.Media.Brushes.Red;
            }
        }

        /// <summary>
        /// Event handler that identifies the process ID of the TIA process and binds the data grids
        /// </summary>
        /// <param name="Sender"></param>
        /// <param name="e"></param>
        public void FormCreate(object Sender, EventArgs e)
        {
            // TiaProcessID is copied once from the TIA data module; every query in this class
            // filters by it, so it has to be set before FormShow runs LoadFile.
            this.TiaProcessID = SynTIADMUnit.dmTIA.TIAID;
            // Binds the DefaultView of each DataTable once; later Load calls fill the same tables,
            // so the grids update without rebinding. PopulateTotals sets a RowFilter on this same
            // view and casts ItemsSource back to DataView.
            this.dbgTotals.ItemsSource = this.TblTotalGrid.DefaultView;
            this.dbgLandUse.ItemsSource = this.TBLLUGrid.DefaultView;
        }

        /// <summary>
        /// Event handler that clears out the database object when the TripGen dialog box is closed
        /// </summary>
        /// <param name="Sender"></param>
        /// <param name="e"></param>
        public void FormDestroy(object Sender, RoutedEventArgs e)
        {
            // Releases the shared data module; FormShow creates a new one each time the dialog is
            // shown, and any method here that reaches dmTG after this point would meet a null.
            SynTIATripGenDMUnit.dmTG = null;
        }

        /// <summary>
        /// Event handler that recreates the database object when the TripGen dialog box is shown and calls the LoadFile method
        /// </summary>
        /// <param name="Sender"></param>
        /// <param name="e"></param>
        public void FormShow(object Sender, RoutedEventArgs e)
        {
            // SizeGrid works from dbgLandUse.ActualWidth, which has a value only once layout has
            // run, so sizing is done on show rather than in the constructor.
            SizeGrid();
            // The data module must exist before LoadFile, because ReadTGFile and all the Populate
            // methods run their commands through dmTG.
            SynTIATripGenDMUnit.dmTG = new TdmTG();
            LoadFile();
        }

        /// <summary>
        /// Method to determien whether a phase ID has time periods.  Phases can be included in 
        /// TripGen but not have time periods, in which case the phase ID is not in the
        /// PhaseTimes database table.
        /// </summary>
        /// <param name="AltID">TripGen Alternative ID</param>
        /// <param name="PhsID">TripGen Phase ID</param>
        /// <returns>True if the phase ID exists in the PhaseTimes database table</returns>
        private bool IsPhaseInPhaseTimes(long AltID, long PhsID)
        {
            // Returns whether the phase query finds any row; callers treat false as an entry with
            // no own time periods. PopulateTime then lists TFUp time frames, and PopulateLandUse
            // takes every phase whose ID is at or below PhsID.
            bool booReturn = false;
            // The command object is shared on the data module and reused, so its parameters are
            // cleared and added again on each call; otherwise values from an earlier call would
            // still be bound.
            SynTIATripGenDMUnit.dmTG.qryGetPhaseByAlternativeIDandPhaseID.Parameters.Clear();
            SynTIATripGenDMUnit.dmTG.qryGetPhaseByAlternativeIDandPhaseID.Parameters.AddWithValue("@TiaProcessID", this.TiaProcessID);
            SynTIATripGenDMUnit.dmTG.qryGetPhaseByAlternativeIDandPhaseID.Parameters.AddWithValue("@CurDevID", this.CurDev.ID);
            SynTIATripGenDMUnit.dmTG.qryGetPhaseByAlternativeIDandPhaseID.Parameters.AddWithValue("@AltID", AltID);
            SynTIATripGenDMUnit.dmTG.qryGetPhaseByAlternativeIDandPhaseID.Parameters.AddWithValue("@PhsID", PhsID);
            SqliteDataReader qryPhase = SynTIATripGenDMUnit.dmTG.qryGetPhaseByAlternativeIDandPhaseID.ExecuteReader();
            // Only the presence of a row matters; none of its columns are read.
            if (qryPhase.HasRows)
            { booReturn = true; }

            qryPhase.Close();
            return booReturn;
        }

        /// <summary>
        /// Method to read the Trip Gen .xml file and populate the data grids on the dialog.
        /// </summary>
        /// <returns></returns>
        private bool ReadTGFile()
        {
            // Returns true only when the whole file has been read and inserted. It returns false
            // when the file cannot be loaded, when it has no TIA element, or when any step of the
            // parse throws; each failure shows a message first.
            bool booReturn = false;
            XmlDocument xmlTGFile;
            XmlNode nodProject = null;
            XmlNode nodProjectData = null;
            XmlNode nodVolume = null;
            XmlNode nodAlternative = null;
            XmlNode nodPhase = null;
            XmlNode nodUpTo = null;
            XmlNode nodLandUse = null;
            XmlNode nodPhasesTimes = null;
            XmlNode nodTrips = null;
            int Cnt1 = 0;
            int Cnt2 = 0;
            int LCnt2 = 0;
            int Cnt3 = 0;
            int Cnt4 = 0;
            int LCnt4 = 0;
            int Cnt5a = 0;
            int Cnt6 = 0;
            int Cnt7 = 0;
            int Cnt8 = 0;
            int Cnt9 = 0;
            int Cnt10 = 0;
            int Cnt11 = 0;
            int Cnt12 = 0;
            int Cnt13 = 0;
            int NumAlts = 0;
            int NumPhases = 0;
            int NumUpTos = 0;
            int AltTime = 0;
            int AltLUs = 0;
            int PhaseLUs = 0;
            int PTotalCount = 0;
            int Enter = 0;
            int Exit = 0;
            int Total = 0;
            long AltID0 = 0L;
            long AltTFID = 0L;
            long PhsID0 = 0L;
            long UpTFID = 0L;
            long NextTFID = 0L;
            long LUID0 = 0L;
            long UnadjustedID0 = 0L;
            long ICID0 = 0L;
            long PBID0 = 0L;
            long AddTotID = 0L;
            long LUVolID = 0L;
            double Size = 0.0;
            string UpToName = string.Empty;
            string Span = string.Empty;
            string PhaseName = string.Empty;
            string AltName = string.Empty;
            string AltCompDate = string.Empty;
            string PhaseCompDate = string.Empty;
            string TimeFrameName = string.Empty;
            string LUName = string.Empty;
            string LUUnits = string.Empty;
            int ITECode = 0;
            int LUCode = 0;
            long ID = 0L;
            xmlTGFile = new XmlDocument();
            try
            {
                // XmlDocument.Load throws on a missing file or malformed XML; the catch turns
                // either case into a message and a false result before any database rows are
                // touched.
                xmlTGFile.Load(this.TGFilename);
            }
            catch (Exception)
            {
                MessageBox.Show("An error has occurred reading the TripGen data file.");
                return false;
            }
            // GetElementsByTagName searches every descendant of the root, and Item(0) returns null
            // when no TIA element exists, so such files are rejected with the prior-version
            // message.
            nodProject = xmlTGFile.DocumentElement.GetElementsByTagName("TIA").Item(0);
            if (nodProject == null)
            {
                booReturn = false;
                System.Windows.MessageBox.Show("The selected TripGen file was saved with a prior version\n\rof TripGen. Open this file with your current version of\n\rTripGen, save it and then exit. Once this is done, please\n\rselect to import the TripGen data into your TIA module.");
            }
            else
            {
                Cnt4 = 0;
                LCnt2 = 0;
                // Deletes the earlier import for this development before parsing, so importing
                // again does not add duplicate rows. Rows inserted before a later exception stay
                // in place, because nothing here removes them.
                SynTIATripGenDMUnit.dmTG.DelTGImports(this.CurDev.ID);
                try
                {
                    nodProject = xmlTGFile.DocumentElement.GetElementsByTagName("TIA").Item(0);
                    // The file is read in two passes. TIA/Project holds the definitions of
                    // alternatives, phases, UpTo entries and land uses, and inserting them returns
                    // new IDs through ref arguments. TIA/Volume holds the trip numbers, which are
                    // attached to those rows by looking them up by name, so names in both sections
                    // have to match.
                    nodProjectData = nodProject.SelectSingleNode("Project");
                    AltName = nodProjectData.Attributes["Name"].Value;
                    Span = nodProjectData.Attributes["Description"].Value;
                    // NumberAlternatives drives the loop, and children are found by name,
                    // Alternative1 to AlternativeN. For example, NumberAlternatives="2" reads
                    // Alternative1 and Alternative2; a missing child leaves a null node, which
                    // throws and is caught below.
                    NumAlts = System.Convert.ToInt32(nodProjectData.Attributes["NumberAlternatives"].Value);
                    for (Cnt1 = 1; Cnt1 <= NumAlts; Cnt1++)
                    {
                        nodAlternative = nodProjectData.SelectSingleNode("Alternative" + System.Convert.ToString(Cnt1));
                        ID = System.Convert.ToInt32(nodAlternative.Attributes["ID"].Value);
                        AltName = nodAlternative.Attributes["Name"].Value;
                        AltCompDate = nodAlternative.Attributes["CompDate"].Value;
                        // The completion date is parsed and formatted again through CommonDateUnit
                        // before it is stored. InsAlt hands back the new alternative's ID in
                        // AltID0, and every insert below uses that ID until the next alternative.
                        SynTIATripGenDMUnit.dmTG.InsAlt(AltName, CommonDateUnit.StandardDateToString(CommonDateUnit.StandardStringToDate(AltCompDate), false), this.TGFilename, this.CurDev.ID, ref AltID0);
                        AltTime = System.Convert.ToInt32(nodAlternative.Attributes["NumberTimes"].Value);
                        // In the Project section, time periods are attributes Time1 to TimeN on a
                        // TimePeriods child. The four daily-total names are skipped: continue
                        // inside a switch moves on to the next loop iteration, so only the
                        // remaining periods become alternative time frames.
                        for (Cnt2 = 1; Cnt2 <= AltTime; Cnt2++)
                        {
                            nodPhasesTimes = nodAlternative.SelectSingleNode("TimePeriods");
                            TimeFrameName = nodPhasesTimes.Attributes["Time" + System.Convert.ToString(Cnt2)].Value;
                            switch (TimeFrameName)
                            {
                                case "Weekday Average Daily Trips":
                                case "Friday Average Daily Trips":
                                case "Saturday Average Daily Trips":
                                case "Sunday Average Daily Trips":
                                    continue;
                                default:
                                    {
                                        ++LCnt2;
                                        // InsAltTF writes the new time frame's ID into AltTFID, so
                                        // after the loop AltTFID holds the ID of the last
                                        // alternative time frame inserted. If every period is a
                                        // daily total, it keeps its earlier value.
                                        SynTIATripGenDMUnit.dmTG.InsAltTF(AltID0, this.CurDev.ID, TimeFrameName, ref AltTFID);
                                    }
                                    break;
                            }
                        }
                        // Phase and UpTo time frames get explicit IDs that continue from the last
                        // alternative time frame. For example, if AltTFID ends at 12, the first
                        // inserted phase period gets 13 and the next gets 14. The count runs on
                        // across all phases and UpTo entries of this alternative, and is reset for
                        // each alternative.
                        NextTFID = AltTFID;
                        NumPhases = System.Convert.ToInt32(nodAlternative.Attributes["NumberPhases"].Value);
                        for (Cnt3 = 1; Cnt3 <= NumPhases; Cnt3++)
                        {
                            // Phase elements are named Phase1 to PhaseN, where N is the
                            // NumberPhases attribute of the alternative.
                            nodPhase = nodAlternative.SelectSingleNode("Phase" + System.Convert.ToString(Cnt3));
                            ID = System.Convert.ToInt32(nodPhase.Attributes["ID"].Value);
                            PhaseName = nodPhase.Attributes["Name"].Value;
                            PhaseCompDate = nodPhase.Attributes["CompDate"].Value;
                            // InsPhs returns the new phase ID in PhsID0, which ties this phase's
                            // time frames and land uses to it.
                            SynTIATripGenDMUnit.dmTG.InsPhs(AltID0, this.CurDev.ID, PhaseName, CommonDateUnit.StandardStringToDate(PhaseCompDate), ref PhsID0);
                            AltTime = System.Convert.ToInt32(nodPhase.Attributes["NumberTimes"].Value);
                            for (Cnt2 = 1; Cnt2 <= AltTime; Cnt2++)
                            {
                                nodPhasesTimes = nodPhase.SelectSingleNode("TimePeriods");
                                TimeFrameName = nodPhasesTimes.Attributes["Time" + System.Convert.ToString(Cnt2)].Value;
                                switch (TimeFrameName)
                                {
                                    case "Weekday Average Daily Trips":
                                    case "Friday Average Daily Trips":
                                    case "Saturday Average Daily Trips":
                                    case "Sunday Average Daily Trips":
                                        continue;
                                    default:
                                        {
                                            ++NextTFID;
                                            // InsPhsTF also writes into AltTFID, so by the time
                                            // the land uses below are inserted, AltTFID holds the
                                            // last time frame ID inserted for this phase.
                                            SynTIATripGenDMUnit.dmTG.InsPhsTF(AltID0, PhsID0, this.CurDev.ID, TimeFrameName, NextTFID, ref AltTFID);
                                        }
                                        break;
                                }
                            }
                            // Land uses are children LandUse1 to LandUseN of the phase. Their ID
                            // attribute is stored as LUCode, and the Volume section later refers
                            // to land uses by that same ID when volumes are inserted.
                            PhaseLUs = System.Convert.ToInt32(nodPhase.Attributes["NumberLandUses"].Value);
                            Cnt4 += PhaseLUs;
                            for (LCnt4 = 1; LCnt4 <= PhaseLUs; LCnt4++)
                            {
                                nodLandUse = nodPhase.SelectSingleNode("LandUse" + System.Convert.ToString(LCnt4));
                                LUCode = System.Convert.ToInt32(nodLandUse.Attributes["ID"].Value);
                                ITECode = System.Convert.ToInt32(nodLandUse.Attributes["ITE"].Value);
                                LUName = nodLandUse.Attributes["Name"].Value;
                                Size = System.Convert.ToDouble(nodLandUse.Attributes["Size"].Value);
                                LUUnits = nodLandUse.Attributes["Units"].Value;
                                SynTIATripGenDMUnit.dmTG.InsLU(AltID0, PhsID0, AltTFID, this.CurDev.ID, LUName, LUUnits, ITECode, LUCode, Size, ref LUID0);
                            }
                        }
                        // A development with N phases has N-2 cumulative UpTo elements, named
                        // UpTo2 to UpTo(N-1). For example, NumPhases 4 gives NumUpTos 2, which
                        // reads UpTo2 and UpTo3; with fewer than 3 phases there are none.
                        if (NumPhases < 3)
                        {
                            NumUpTos = 0;
                        }
                        else
                        {
                            NumUpTos = NumPhases - 2;
                        }
                        for (Cnt5a = 1; Cnt5a <= NumUpTos; Cnt5a++)
                        {
                            nodUpTo = nodAlternative.SelectSingleNode("UpTo" + System.Convert.ToString(Cnt5a + 1));
                            UpToName = nodUpTo.Attributes["Name"].Value;
                            PhaseCompDate = nodUpTo.Attributes["CompDate"].Value;
                            // UpTo entries are stored through InsPhs like real phases, so they
                            // appear in the phase combo and GetPhsID finds them by name. Their
                            // time frames, however, go through InsUpTF rather than InsPhsTF.
                            SynTIATripGenDMUnit.dmTG.InsPhs(AltID0, this.CurDev.ID, UpToName, CommonDateUnit.StandardStringToDate(PhaseCompDate), ref PhsID0);
                            AltTime = System.Convert.ToInt32(nodUpTo.Attributes["NumberTimes"].Value);
                            for (Cnt2 = 1; Cnt2 <= AltTime; Cnt2++)
                            {
                                nodPhasesTimes = nodUpTo.SelectSingleNode("TimePeriods");
                                TimeFrameName = nodPhasesTimes.Attributes["Time" + System.Convert.ToString(Cnt2)].Value;
                                switch (TimeFrameName)
                                {
                                    case "Weekday Average Daily Trips":
                                    case "Friday Average Daily Trips":
                                    case "Saturday Average Daily Trips":
                                    case "Sunday Average Daily Trips":
                                        continue;
                                    default:
                                        {
                                            ++NextTFID;
                                            SynTIATripGenDMUnit.dmTG.InsUpTF(AltID0, PhsID0, this.CurDev.ID, TimeFrameName, NextTFID, ref UpTFID);
                                        }
                                        break;
                                }
                            }
                            PhaseLUs = System.Convert.ToInt32(nodUpTo.Attributes["NumberLandUses"].Value);
                            for (LCnt4 = 1; LCnt4 <= PhaseLUs; LCnt4++)
                            {
                                nodLandUse = nodUpTo.SelectSingleNode("LandUse" + System.Convert.ToString(LCnt4));
                                // Unlike phase land uses, UpTo land uses read no ID attribute, and
                                // InsUpLU takes no time frame ID.
                                ITECode = System.Convert.ToInt32(nodLandUse.Attributes["ITE"].Value);
                                LUName = nodLandUse.Attributes["Name"].Value;
                                Size = System.Convert.ToDouble(nodLandUse.Attributes["Size"].Value);
                                LUUnits = nodLandUse.Attributes["Units"].Value;
                                SynTIATripGenDMUnit.dmTG.InsUpLU(AltID0, PhsID0, this.CurDev.ID, LUName, LUUnits, ITECode, Size, ref LUID0);
                            }
                        }
                    }
                    // Second pass. Volume/AlternativeN uses the same numbering as the Project
                    // section, but each alternative is found again by name through GetAltID, not
                    // by its position.
                    nodVolume = nodProject.SelectSingleNode("Volume");
                    for (Cnt1 = 1; Cnt1 <= NumAlts; Cnt1++)
                    {
                        nodAlternative = nodVolume.SelectSingleNode("Alternative" + System.Convert.ToString(Cnt1));
                        AltName = nodAlternative.Attributes["Name"].Value;
                        SynTIATripGenDMUnit.dmTG.GetAltID(AltName, this.CurDev.ID, ref AltID0);
                        AltTime = System.Convert.ToInt32(nodAlternative.Attributes["NumberTimes"].Value);
                        NumPhases = System.Convert.ToInt32(nodAlternative.Attributes["NumberPhases"].Value);
                        AltLUs = System.Convert.ToInt32(nodAlternative.Attributes["NumberLandUses"].Value);
                        // In the Volume section, each time period is a child element TimeN with a
                        // Name attribute. Each has four children, Unadjusted, ICTrips, PassBy and
                        // Added, and each of those carries Enter, Exit and Total attributes.
                        for (Cnt2 = 1; Cnt2 <= AltTime; Cnt2++)
                        {
                            nodPhasesTimes = nodAlternative.SelectSingleNode("Time" + System.Convert.ToString(Cnt2));
                            TimeFrameName = nodPhasesTimes.Attributes["Name"].Value;
                            // The time frame is looked up by alternative and name, so a period
                            // named here must match one inserted in the first pass.
                            SynTIATripGenDMUnit.dmTG.GetAltTF(AltID0, this.CurDev.ID, TimeFrameName, ref AltTFID);
                            nodTrips = nodPhasesTimes.SelectSingleNode("Unadjusted");
                            Enter = System.Convert.ToInt32(nodTrips.Attributes["Enter"].Value);
                            Exit = System.Convert.ToInt32(nodTrips.Attributes["Exit"].Value);
                            Total = System.Convert.ToInt32(nodTrips.Attributes["Total"].Value);
                            // A phase ID of 0L marks these four rows as alternative-level; the
                            // phase and UpTo loops below pass PhsID0 instead. Cnt6 to Cnt13 and
                            // PTotalCount are reused only as holders for Enter, Exit and Total.
                            SynTIATripGenDMUnit.dmTG.InsUnadj(AltID0, 0L, AltTFID, this.CurDev.ID, Enter, Exit, Total, ref UnadjustedID0);
                            nodTrips = nodPhasesTimes.SelectSingleNode("ICTrips");
                            Cnt6 = System.Convert.ToInt32(nodTrips.Attributes["Enter"].Value);
                            Cnt7 = System.Convert.ToInt32(nodTrips.Attributes["Exit"].Value);
                            Cnt8 = System.Convert.ToInt32(nodTrips.Attributes["Total"].Value);
                            SynTIATripGenDMUnit.dmTG.InsIC(AltID0, 0L, AltTFID, this.CurDev.ID, Cnt6, Cnt7, Cnt8, ref ICID0);
                            nodTrips = nodPhasesTimes.SelectSingleNode("PassBy");
                            Cnt9 = System.Convert.ToInt32(nodTrips.Attributes["Enter"].Value);
                            Cnt10 = System.Convert.ToInt32(nodTrips.Attributes["Exit"].Value);
                            Cnt11 = System.Convert.ToInt32(nodTrips.Attributes["Total"].Value);
                            SynTIATripGenDMUnit.dmTG.InsPB(AltID0, 0L, AltTFID, this.CurDev.ID, Cnt9, Cnt10, Cnt11, ref PBID0);
                            nodTrips = nodPhasesTimes.SelectSingleNode("Added");
                            Cnt12 = System.Convert.ToInt32(nodTrips.Attributes["Enter"].Value);
                            Cnt13 = System.Convert.ToInt32(nodTrips.Attributes["Exit"].Value);
                            PTotalCount = System.Convert.ToInt32(nodTrips.Attributes["Total"].Value);
                            SynTIATripGenDMUnit.dmTG.InsAddTot(AltID0, 0L, AltTFID, this.CurDev.ID, Cnt12, Cnt13, PTotalCount, ref AddTotID);
                        }
                        for (Cnt3 = 1; Cnt3 <= NumPhases; Cnt3++)
                        {
                            nodPhase = nodAlternative.SelectSingleNode("Phase" + System.Convert.ToString(Cnt3));
                            PhaseName = nodPhase.Attributes["Name"].Value;
                            // The phase row is found again by name within the alternative; the
                            // PhsID0 from the first pass is not carried over.
                            SynTIATripGenDMUnit.dmTG.GetPhsID(AltID0, this.CurDev.ID, PhaseName, ref PhsID0);
                            AltTime = System.Convert.ToInt32(nodPhase.Attributes["NumberTimes"].Value);
                            for (Cnt2 = 1; Cnt2 <= AltTime; Cnt2++)
                            {
                                nodPhasesTimes = nodPhase.SelectSingleNode("Time" + System.Convert.ToString(Cnt2));
                                TimeFrameName = nodPhasesTimes.Attributes["Name"].Value;
                                SynTIATripGenDMUnit.dmTG.GetPhsTF(AltID0, PhsID0, this.CurDev.ID, TimeFrameName, ref AltTFID);
                                nodTrips = nodPhasesTimes.SelectSingleNode("Unadjusted");
                                Enter = System.Convert.ToInt32(nodTrips.Attributes["Enter"].Value);
                                Exit = System.Convert.ToInt32(nodTrips.Attributes["Exit"].Value);
                                Total = System.Convert.ToInt32(nodTrips.Attributes["Total"].Value);
                                SynTIATripGenDMUnit.dmTG.InsUnadj(AltID0, PhsID0, AltTFID, this.CurDev.ID, Enter, Exit, Total, ref UnadjustedID0);
                                nodTrips = nodPhasesTimes.SelectSingleNode("ICTrips");
                                Cnt6 = System.Convert.ToInt32(nodTrips.Attributes["Enter"].Value);
                                Cnt7 = System.Convert.ToInt32(nodTrips.Attributes["Exit"].Value);
                                Cnt8 = System.Convert.ToInt32(nodTrips.Attributes["Total"].Value);
                                SynTIATripGenDMUnit.dmTG.InsIC(AltID0, PhsID0, AltTFID, this.CurDev.ID, Cnt6, Cnt7, Cnt8, ref ICID0);
                                nodTrips = nodPhasesTimes.SelectSingleNode("PassBy");
                                Cnt9 = System.Convert.ToInt32(nodTrips.Attributes["Enter"].Value);
                                Cnt10 = System.Convert.ToInt32(nodTrips.Attributes["Exit"].Value);
                                Cnt11 = System.Convert.ToInt32(nodTrips.Attributes["Total"].Value);
                                SynTIATripGenDMUnit.dmTG.InsPB(AltID0, PhsID0, AltTFID, this.CurDev.ID, Cnt9, Cnt10, Cnt11, ref PBID0);
                                nodTrips = nodPhasesTimes.SelectSingleNode("Added");
                                Cnt12 = System.Convert.ToInt32(nodTrips.Attributes["Enter"].Value);
                                Cnt13 = System.Convert.ToInt32(nodTrips.Attributes["Exit"].Value);
                                PTotalCount = System.Convert.ToInt32(nodTrips.Attributes["Total"].Value);
                                SynTIATripGenDMUnit.dmTG.InsAddTot(AltID0, PhsID0, AltTFID, this.CurDev.ID, Cnt12, Cnt13, PTotalCount, ref AddTotID);
                            }
                        }
                        // Same UpTo count rule as the first pass, so UpTo2 to UpTo(N-1) are read
                        // again.
                        if (NumPhases < 3)
                        {
                            NumUpTos = 0;
                        }
                        else
                        {
                            NumUpTos = NumPhases - 2;
                        }
                        for (Cnt5a = 1; Cnt5a <= NumUpTos; Cnt5a++)
                        {
                            string Tmp = "UpTo" + System.Convert.ToString(Cnt5a + 1);
                            nodUpTo = nodAlternative.SelectSingleNode(Tmp);
                            UpToName = nodUpTo.Attributes["Name"].Value;
                            AltTime = System.Convert.ToInt32(nodUpTo.Attributes["NumberTimes"].Value);
                            for (Cnt2 = 1; Cnt2 <= AltTime; Cnt2++)
                            {
                                nodPhasesTimes = nodUpTo.SelectSingleNode("Time" + System.Convert.ToString(Cnt2));
                                TimeFrameName = nodPhasesTimes.Attributes["Name"].Value;
                                // UpTo entries were inserted through InsPhs, so GetPhsID finds
                                // them by their UpTo name. The lookup repeats for each period and
                                // gives the same ID every time.
                                SynTIATripGenDMUnit.dmTG.GetPhsID(AltID0, this.CurDev.ID, UpToName, ref PhsID0);
                                // GetUpToTF takes no phase ID; the time frame is matched by
                                // alternative and time frame name only.
                                SynTIATripGenDMUnit.dmTG.GetUpToTF(AltID0, this.CurDev.ID, TimeFrameName, ref AltTFID);
                                nodTrips = nodPhasesTimes.SelectSingleNode("Unadjusted");
                                Enter = System.Convert.ToInt32(nodTrips.Attributes["Enter"].Value);
                                Exit = System.Convert.ToInt32(nodTrips.Attributes["Exit"].Value);
                                Total = System.Convert.ToInt32(nodTrips.Attributes["Total"].Value);
                                SynTIATripGenDMUnit.dmTG.InsUnadj(AltID0, PhsID0, AltTFID, this.CurDev.ID, Enter, Exit, Total, ref UnadjustedID0);
                                nodTrips = nodPhasesTimes.SelectSingleNode("ICTrips");
                                Cnt6 = System.Convert.ToInt32(nodTrips.Attributes["Enter"].Value);
                                Cnt7 = System.Convert.ToInt32(nodTrips.Attributes["Exit"].Value);
                                Cnt8 = System.Convert.ToInt32(nodTrips.Attributes["Total"].Value);
                                SynTIATripGenDMUnit.dmTG.InsIC(AltID0, PhsID0, AltTFID, this.CurDev.ID, Cnt6, Cnt7, Cnt8, ref ICID0);
                                nodTrips = nodPhasesTimes.SelectSingleNode("PassBy");
                                Cnt9 = System.Convert.ToInt32(nodTrips.Attributes["Enter"].Value);
                                Cnt10 = System.Convert.ToInt32(nodTrips.Attributes["Exit"].Value);
                                Cnt11 = System.Convert.ToInt32(nodTrips.Attributes["Total"].Value);
                                SynTIATripGenDMUnit.dmTG.InsPB(AltID0, PhsID0, AltTFID, this.CurDev.ID, Cnt9, Cnt10, Cnt11, ref PBID0);
                                nodTrips = nodPhasesTimes.SelectSingleNode("Added");
                                Cnt12 = System.Convert.ToInt32(nodTrips.Attributes["Enter"].Value);
                                Cnt13 = System.Convert.ToInt32(nodTrips.Attributes["Exit"].Value);
                                PTotalCount = System.Convert.ToInt32(nodTrips.Attributes["Total"].Value);
                                SynTIATripGenDMUnit.dmTG.InsAddTot(AltID0, PhsID0, AltTFID, this.CurDev.ID, Cnt12, Cnt13, PTotalCount, ref AddTotID);
                            }
                        }
                        // The alternative's LandUse child holds the per-land-use volumes: Time1 to
                        // TimeN, each with LandUse1 to LandUseM. Here M is the NumberLandUses
                        // attribute of the alternative, not of a phase.
                        nodLandUse = nodAlternative.SelectSingleNode("LandUse");
                        AltTime = System.Convert.ToInt32(nodAlternative.Attributes["NumberTimes"].Value);
                        for (Cnt2 = 1; Cnt2 <= AltTime; Cnt2++)
                        {
                            nodPhasesTimes = nodLandUse.SelectSingleNode("Time" + System.Convert.ToString(Cnt2));
                            TimeFrameName = nodPhasesTimes.Attributes["Name"].Value;
                            for (Cnt4 = 1; Cnt4 <= AltLUs; Cnt4++)
                            {
                                nodUpTo = nodPhasesTimes.SelectSingleNode("LandUse" + System.Convert.ToString(Cnt4));
                                LUCode = System.Convert.ToInt32(nodUpTo.Attributes["ID"].Value);
                                Cnt6 = System.Convert.ToInt32(nodUpTo.Attributes["Enter"].Value);
                                Cnt7 = System.Convert.ToInt32(nodUpTo.Attributes["Exit"].Value);
                                Cnt8 = System.Convert.ToInt32(nodUpTo.Attributes["Total"].Value);
                                // Volumes are stored by alternative, time frame name and land use
                                // ID (the ID attribute read as LUCode). PopulateLandUse later
                                // reads them back by time frame name.
                                SynTIATripGenDMUnit.dmTG.InsLUVolume(AltID0, this.CurDev.ID, TimeFrameName, Cnt6, Cnt7, Cnt8, LUCode, ref LUVolID);
                            }
                        }
                    }
                    // Reached only when every alternative in both passes has been read without an
                    // exception.
                    booReturn = true;
                }
                catch (Exception)
                {
                    // Any missing element or attribute (a null node or attribute dereference) or a
                    // non-numeric count or volume (a Convert failure) ends here. Rows already
                    // inserted stay in place.
                    MessageBox.Show("An error has occurred reading the TripGen data file.");
                    booReturn = false;
                }
            }
            return booReturn;
        }

        /// <summary>
        /// Method to load the Trip Gen .xml file and populate the dialog.
        /// </summary>
        private void LoadFile()
        {
            // On success, the controls are enabled and the same cascade the handlers use is run
            // once with the first item at each level. This needs at least one imported
            // alternative, one phase entry and one time frame.
            if (ReadTGFile())
            {
                this.pnlTop.IsEnabled = true;
                this.pnlLandUse.IsEnabled = true;
                this.dbgTotals.IsEnabled = true;
                this.btnAccept.IsEnabled = true;
                PopulateAlternative();
                // Each SelectedIndex is set before the next Populate call, because PopulateLandUse
                // and PopulateTotals read the selected items rather than only the ID fields.
                this.cbAlternative.SelectedIndex = 0;
                AltID = System.Convert.ToInt64(((ComboBoxEditItem)cbAlternative.Items[0]).Tag);
                PopulatePhase(AltID);
                this.cbPhase.SelectedIndex = 0;
                PhsID = System.Convert.ToInt64(((ComboBoxEditItem)cbPhase.Items[0]).Tag);
                PopulateTime(AltID, PhsID);
                this.cbTimeFrame.SelectedIndex = 0;
                PerID = System.Convert.ToInt64(((ComboBoxEditItem)cbTimeFrame.Items[0]).Tag);
                PopulateLandUse(AltID, PhsID, PerID);
                PopulateTotals();
            }
            else
            {
                // On failure, the panels and Accept are disabled, so the user can only cancel and
                // LoadResults never runs against a failed import.
                this.pnlTop.IsEnabled = false;
                this.pnlLandUse.IsEnabled = false;
                this.dbgTotals.IsEnabled = false;
                this.btnAccept.IsEnabled = false;
                this.btnCancel.Focus();
            }
        }

        /// <summary>
        /// Method to load the values of the Trip Generation System Total data table for 
        /// the current development and current TIA analysis.
        /// </summary>
        private void LoadResults()
        {
            // Reads the TotalGrid rows for this development and TIA process, which the last
            // PopulateTotals call produced. The IDs are formatted straight into the command text.
            SynTIATripGenDMUnit.dmTG.qry1.CommandText = "SELECT * FROM TotalGrid WHERE[DevID] = " + this.CurDev.ID.ToString() + " AND [TIA_ID] = " + this.TiaProcessID.ToString();
            SqliteDataReader qry1 = SynTIATripGenDMUnit.dmTG.qry1.ExecuteReader();
            DataTable tblTemp = new DataTable();
            tblTemp.Load(qry1);
            qry1.Close();
            // The result rests on row order: the last row holds the totals and the one before it
            // the pass-by values. At least two rows are needed, because Count - 2 would otherwise
            // be out of range.
            DataRow curRow1 = tblTemp.Rows[tblTemp.Rows.Count - 1];
            this.TotIn = System.Convert.ToInt32(curRow1["Entering"]);
            this.TotOut = System.Convert.ToInt32(curRow1["Exiting"]);
            this.TotTot = System.Convert.ToInt32(curRow1["Total"]);
            var curRow2 = tblTemp.Rows[tblTemp.Rows.Count - 2];
            this.PbIn = System.Convert.ToInt32(curRow2["Entering"]);
            this.PbOut = System.Convert.ToInt32(curRow2["Exiting"]);
            this.PbTot = System.Convert.ToInt32(curRow2["Total"]);
            // Each trips figure is the total plus the pass-by figure. For example, TotIn 120 and
            // PbIn 30 give TripsIn 150; exiting and total trips are added the same way.
            this.TripsIn = this.TotIn + this.PbIn;
            this.TripsOut = this.TotOut + this.PbOut;
            this.TripsTot = this.TotTot + this.PbTot;
        }

        /// <summary>
        /// Method to load the values of the Alternative dropdown list based on the project.
        /// </summary>
        private void PopulateAlternative()
        {
            string curAltName = string.Empty;
            long curAltID = 0;

            // The list is emptied first, so reading it again does not duplicate alternatives.
            cbAlternative.Items.Clear();
            // qry1 is a general command shared on the data module; each caller overwrites its
            // CommandText. The IDs here are numeric and formatted into the text.
            SynTIATripGenDMUnit.dmTG.qry1.CommandText = "SELECT * FROM TIAData_Alternative WHERE [TIA_ID] = " + this.TiaProcessID.ToString() + " AND [DevID] = " + this.CurDev.ID.ToString();
            var qryAlt = SynTIATripGenDMUnit.dmTG.qry1.ExecuteReader();
            while (qryAlt.Read())
            {
                curAltName = System.Convert.ToString(qryAlt["AlternativeName"]);
                curAltID = System.Convert.ToInt64(qryAlt["AlternativeID"]);
                // The Tag holds AlternativeID as a long; the handlers and LoadFile read it back
                // with Convert.ToInt64. Items appear in the order the reader returns them.
                cbAlternative.Items.Add(new ComboBoxEditItem { Content = curAltName, Tag = curAltID });
            }
            qryAlt.Close();
        }

        /// <summary>
        /// Method to load the values of the Land Use Grid in the land use panel based on the project.
        /// </summary>
        /// <param name="AltID">The selected Alternative ID</param>
        /// <param name="PhsID">The selected Phase ID</param>
        /// <param name="PerID">The selected Trip Generation period ID</param>
        private void PopulateLandUse(long AltID, long PhsID, long PerID)
        {
            long PTLUID = 0;
            int Enter = 0;
            int Exit = 0;
            int Total = 0;
            string TimeFrameName = string.Empty;

            // Volumes are matched by the time frame's display text, so a time frame must be
            // selected; a null SelectedItem would throw here. PerID is not used to choose rows.
            TimeFrameName = ((ComboBoxEditItem)this.cbTimeFrame.SelectedItem).Content.ToString();
            // Empties the land use grid rows for this TIA process and development before they are
            // rebuilt from the current selection.
            SynTIATripGenDMUnit.dmTG.qryClearLUGrid.Parameters.Clear();
            SynTIATripGenDMUnit.dmTG.qryClearLUGrid.Parameters.AddWithValue("@pTID", this.TiaProcessID);
            SynTIATripGenDMUnit.dmTG.qryClearLUGrid.Parameters.AddWithValue("@pDID", this.CurDev.ID);
            SynTIATripGenDMUnit.dmTG.qryClearLUGrid.ExecuteNonQuery();

            SynTIATripGenDMUnit.dmTG.qry1.CommandText = "SELECT * FROM TIAData_LandUse WHERE [TIA_ID] = " + this.TiaProcessID.ToString() + " AND [DevID] = " + this.CurDev.ID.ToString() + " AND [AlternativeID] = " + AltID.ToString();
            // With PhsID 0 ("All Phases") every land use of the alternative is taken. A phase that
            // has its own time periods takes only its own land uses. Any other entry takes all
            // phases with an ID at or below PhsID; for example, PhsID 5 takes land uses of phase
            // IDs up to 5.
            if (PhsID > 0)
            {
                if (IsPhaseInPhaseTimes(AltID, PhsID))
                {
                    SynTIATripGenDMUnit.dmTG.qry1.CommandText += " AND [PhaseID] = " + PhsID.ToString();
                }
                else
                {
                    SynTIATripGenDMUnit.dmTG.qry1.CommandText += " AND[PhaseID] <= " + PhsID.ToString();
                }
            }
            var qryAlt = SynTIATripGenDMUnit.dmTG.qry1.ExecuteReader();
            while (qryAlt.Read())
            {
                // TripGenDBID is the key the volume query uses to find this land use's volume for
                // the chosen time frame.
                PTLUID = System.Convert.ToInt64(qryAlt["TripGenDBID"]);
                SynTIATripGenDMUnit.dmTG.qryGetLUvolume.Parameters.Clear();
                SynTIATripGenDMUnit.dmTG.qryGetLUvolume.Parameters.AddWithValue("@pTFN", TimeFrameName);
                SynTIATripGenDMUnit.dmTG.qryGetLUvolume.Parameters.AddWithValue("@pID", PTLUID);
                SynTIATripGenDMUnit.dmTG.qryGetLUvolume.Parameters.AddWithValue("@pDID", this.CurDev.ID);
                SynTIATripGenDMUnit.dmTG.qryGetLUvolume.Parameters.AddWithValue("@pTID", this.TiaProcessID);
                SqliteDataReader qryAlt1 = SynTIATripGenDMUnit.dmTG.qryGetLUvolume.ExecuteReader();
                // The result of Read is not checked, so exactly one matching volume row is
                // expected per land use and time frame; with no current row, reading its columns
                // throws.
                qryAlt1.Read();
                Enter = System.Convert.ToInt32(qryAlt1["Entering"]);
                Exit = System.Convert.ToInt32(qryAlt1["Exiting"]);
                Total = System.Convert.ToInt32(qryAlt1["Total"]);
                qryAlt1.Close();

                // Each land use becomes one grid row with its volumes; LoadTBLLUGrid then reloads
                // those rows into the DataTable bound to dbgLandUse.
                SynTIATripGenDMUnit.dmTG.InsLUGrid(System.Convert.ToInt64(qryAlt["LandUseID"]), this.CurDev.ID, System.Convert.ToInt32(qryAlt["ITECode"]), Enter, Exit, Total, System.Convert.ToString(qryAlt["LandUseName"]), System.Convert.ToString(qryAlt["Units"]), System.Convert.ToDouble(qryAlt["Size"]));
            }
            qryAlt.Close();
            LoadTBLLUGrid();
        }

        /// <summary>
        /// Method to load the values of the Phase dropdown list based on the project.
        /// </summary>
        /// <param name="curAltID">The selected Alternative ID</param>
        private void PopulatePhase(long curAltID)
        {
            string curPhaseName = string.Empty;
            long curPhaseID = 0;

            cbPhase.Items.Clear();
            // The first item is always the "All Phases" entry with Tag 0. A PhsID of 0 makes
            // PopulateTime use TFAlt and makes PopulateLandUse skip the phase filter, and
            // PopulateTotals recognises the entry by its text.
            cbPhase.Items.Add(new ComboBoxEditItem { Content = "All Phases", Tag = 0 });
            SynTIATripGenDMUnit.dmTG.qry1.CommandText = "SELECT * FROM TIAData_Phase WHERE [TIA_ID] = " + this.TiaProcessID.ToString() + " AND [DevID] = " + this.CurDev.ID.ToString() + " AND [AlternativeID] = " + curAltID.ToString();
            var qryPhase = SynTIATripGenDMUnit.dmTG.qry1.ExecuteReader();
            while (qryPhase.Read())
            {
                curPhaseName = System.Convert.ToString(qryPhase["PhaseName"]);
                curPhaseID = System.Convert.ToInt64(qryPhase["PhaseID"]);
                // Real phases and UpTo entries both come from this table, because ReadTGFile
                // inserts both through InsPhs.
                cbPhase.Items.Add(new ComboBoxEditItem { Content = curPhaseName, Tag = curPhaseID });
            }
            qryPhase.Close();
        }

        /// <summary>
        /// Method to load the values of the Time frame dropdown list based on the project.
        /// </summary>
        /// <param name="curAltID">The selected Alternative ID</param>
        /// <param name="curPhaseID">The selected Phase ID</param>
        private void PopulateTime(long curAltID, long curPhaseID)
        {
            string curTimeFrameName = string.Empty;
            long curTimeFrameID = 0;

            cbTimeFrame.Items.Clear();
            // Time frames come from one of three tables: TFAlt for "All Phases", TFPhs filtered by
            // PhaseID for a phase with its own time periods, and TFUp otherwise. The TFUp branch
            // filters only by alternative, so every UpTo time frame of the alternative is listed.
            if (curPhaseID == 0)
            {
                SynTIATripGenDMUnit.dmTG.qry1.CommandText = "SELECT * FROM TFAlt WHERE [TIA_ID] = " + this.TiaProcessID.ToString() + " AND [DevID] = " + this.CurDev.ID.ToString() + " AND [AlternativeID] = " + curAltID.ToString();
                var qryTime0 = SynTIATripGenDMUnit.dmTG.qry1.ExecuteReader();
                while (qryTime0.Read())
                {
                    curTimeFrameName = System.Convert.ToString(qryTime0["TimeFrameName"]);
                    curTimeFrameID = System.Convert.ToInt64(qryTime0["TimeFrameID"]);
                    // The Tag holds TimeFrameID, which the handlers store in PerID.
                    cbTimeFrame.Items.Add(new ComboBoxEditItem { Content = curTimeFrameName, Tag = curTimeFrameID });
                }
                qryTime0.Close();
            }
            else
            {
                if (IsPhaseInPhaseTimes(curAltID, curPhaseID))
                {
                    SynTIATripGenDMUnit.dmTG.qry1.CommandText = "SELECT * FROM TFPhs";
                }
                else
                {
                    SynTIATripGenDMUnit.dmTG.qry1.CommandText = "SELECT * FROM TFUp";
                }
                SynTIATripGenDMUnit.dmTG.qry1.CommandText += " WHERE [TIA_ID] = " + this.TiaProcessID.ToString() + " AND [DevID] = " + this.CurDev.ID.ToString() + " AND [AlternativeID] = " + curAltID.ToString();
                if (IsPhaseInPhaseTimes(curAltID, curPhaseID))
                {
                    SynTIATripGenDMUnit.dmTG.qry1.CommandText += " AND [PhaseID] = " + curPhaseID.ToString();
                }
                var qryTime = SynTIATripGenDMUnit.dmTG.qry1.ExecuteReader();
                while (qryTime.Read())
                {
                    curTimeFrameName = System.Convert.ToString(qryTime["TimeFrameName"]);
                    curTimeFrameID = System.Convert.ToInt64(qryTime["TimeFrameID"]);
                    cbTimeFrame.Items.Add(new ComboBoxEditItem { Content = curTimeFrameName, Tag = curTimeFrameID });
                }
                qryTime.Close();
            }
        }

        /// <summary>
        /// Method that copies the trip gen subtotals for the selected phase to the totals grid table and reloads it
        /// </summary>
        private void PopulateTotals()
        {
            // Clears the total grid rows for this TIA process only; the command takes no
            // development parameter.
            SynTIATripGenDMUnit.dmTG.qryClearTotalGrid.Parameters.Clear();
            SynTIATripGenDMUnit.dmTG.qryClearTotalGrid.Parameters.AddWithValue("@pTID", this.TiaProcessID);
            SynTIATripGenDMUnit.dmTG.qryClearTotalGrid.ExecuteNonQuery();

            // The query family is chosen by the selected phase text. "All Phases" uses the
            // alternative queries, a name starting with "Through" (ordinal, so case-sensitive)
            // uses the UpTo queries, and every other name uses the phase queries.
            string PhaseName = ((ComboBoxEditItem)this.cbPhase.SelectedItem).Content.ToString();
            if (PhaseName == "All Phases")
            {
                SelectQryExec("Alternative", PhsID);
            }
            else if (PhaseName.StartsWith("Through", StringComparison.Ordinal))
            {
                SelectQryExec("UpTo", PhsID);
            }
            else
            {
                SelectQryExec("Phase", PhsID);
            }
            // After the reload, the RowFilter on the view bound in FormCreate limits dbgTotals to
            // rows whose TIA_ID equals the current process. The cast needs ItemsSource to still be
            // that DataView.
            this.LoadTblTotalGrid();
            ((DataView)this.dbgTotals.ItemsSource).RowFilter = "TIA_ID = '" + this.TiaProcessID.ToString() + "'";
        }

        /// <summary>
        /// Method to update the Filename column of the tia dev table so that the name and path of the selected TripGen
        /// file are saved to the database.
        /// </summary>
        private void SaveFilename()
        {
            // The filename is passed as a parameter, and a null TGFilename is stored as an empty
            // string. Only the TIADev row for this development and TIA process is updated.
            SynTIATripGenDMUnit.dmTG.qry1.CommandText = "UPDATE [TIADev] SET [TGFileName] = @pTGFileName WHERE [DevID] = " + this.CurDev.ID.ToString() + " AND [TIA_ID] = " + this.TiaProcessID.ToString();
            SynTIATripGenDMUnit.dmTG.qry1.Parameters.Clear();
            SynTIATripGenDMUnit.dmTG.qry1.Parameters.AddWithValue("@pTGFileName", this.TGFilename ?? string.Empty);
            SynTIATripGenDMUnit.dmTG.qry1.ExecuteNonQuery();
            // Clears the parameter again, because other users of qry1 set only CommandText and
            // would otherwise run with this leftover binding.
            SynTIATripGenDMUnit.dmTG.qry1.Parameters.Clear();
        }

        /// <summary>
        /// Method to execture the query to copy the subtotal data from the trip gen database file to SynTIA's database
        /// </summary>
        /// <param name="QryType">The category of totals to copy</param>
        /// <param name="PhsID">The selected Phase ID</param>
        private void SelectQryExec(string QryType, long PhsID)
        {
            // Each branch runs four commands in a fixed order: Unadj, IC, PB, then Tot.
            // LoadResults reads the last two TotalGrid rows as pass-by and totals, so this order
            // matters. An unknown QryType matches no branch and inserts nothing.
            switch (QryType)
            {
                case "Alternative":
                    {
                        // Each command is reused across selections, so its parameters are cleared
                        // before binding. The _Ins and plain development and TIA parameters
                        // receive the same values. The alternative and time frame are passed as
                        // the selected items' display content, not as IDs.
                        SynTIATripGenDMUnit.dmTG.qryAltUnadjGrid.Parameters.Clear();
                        SynTIATripGenDMUnit.dmTG.qryAltUnadjGrid.Parameters.AddWithValue("@pDevID_Ins", this.CurDev.ID);
                        SynTIATripGenDMUnit.dmTG.qryAltUnadjGrid.Parameters.AddWithValue("@pTIA_ID_Ins", this.TiaProcessID);
                        SynTIATripGenDMUnit.dmTG.qryAltUnadjGrid.Parameters.AddWithValue("@pAltName", ((ComboBoxEditItem)this.cbAlternative.SelectedItem).Content);
                        SynTIATripGenDMUnit.dmTG.qryAltUnadjGrid.Parameters.AddWithValue("@pTFName", ((ComboBoxEditItem)this.cbTimeFrame.SelectedItem).Content);
                        SynTIATripGenDMUnit.dmTG.qryAltUnadjGrid.Parameters.AddWithValue("@pDevID", this.CurDev.ID);
                        SynTIATripGenDMUnit.dmTG.qryAltUnadjGrid.Parameters.AddWithValue("@pTIA_ID", this.TiaProcessID);
                        SynTIATripGenDMUnit.dmTG.qryAltUnadjGrid.ExecuteNonQuery();

                        SynTIATripGenDMUnit.dmTG.qryAltICGrid.Parameters.Clear();
                        SynTIATripGenDMUnit.dmTG.qryAltICGrid.Parameters.AddWithValue("@pDevID_Ins", this.CurDev.ID);
                        SynTIATripGenDMUnit.dmTG.qryAltICGrid.Parameters.AddWithValue("@pTIA_ID_Ins", this.TiaProcessID);
                        SynTIATripGenDMUnit.dmTG.qryAltICGrid.Parameters.AddWithValue("@pAltName", ((ComboBoxEditItem)this.cbAlternative.SelectedItem).Content);
                        SynTIATripGenDMUnit.dmTG.qryAltICGrid.Parameters.AddWithValue("@pTFName", ((ComboBoxEditItem)this.cbTimeFrame.SelectedItem).Content);
                        SynTIATripGenDMUnit.dmTG.qryAltICGrid.Parameters.AddWithValue("@pDevID", this.CurDev.ID);
                        SynTIATripGenDMUnit.dmTG.qryAltICGrid.Parameters.AddWithValue("@pTIA_ID", this.TiaProcessID);
                        SynTIATripGenDMUnit.dmTG.qryAltICGrid.ExecuteNonQuery();

                        SynTIATripGenDMUnit.dmTG.qryAltPBGrid.Parameters.Clear();
                        SynTIATripGenDMUnit.dmTG.qryAltPBGrid.Parameters.AddWithValue("@pDevID_Ins", this.CurDev.ID);
                        SynTIATripGenDMUnit.dmTG.qryAltPBGrid.Parameters.AddWithValue("@pTIA_ID_Ins", this.TiaProcessID);
                        SynTIATripGenDMUnit.dmTG.qryAltPBGrid.Parameters.AddWithValue("@pAltName", ((ComboBoxEditItem)this.cbAlternative.SelectedItem).Content);
                        SynTIATripGenDMUnit.dmTG.qryAltPBGrid.Parameters.AddWithValue("@pTFName", ((ComboBoxEditItem)this.cbTimeFrame.SelectedItem).Content);
                        SynTIATripGenDMUnit.dmTG.qryAltPBGrid.Parameters.AddWithValue("@pDevID", this.CurDev.ID);
                        SynTIATripGenDMUnit.dmTG.qryAltPBGrid.Parameters.AddWithValue("@pTIA_ID", this.TiaProcessID);
                        SynTIATripGenDMUnit.dmTG.qryAltPBGrid.ExecuteNonQuery();

                        SynTIATripGenDMUnit.dmTG.qryAltTotGrid.Parameters.Clear();
                        SynTIATripGenDMUnit.dmTG.qryAltTotGrid.Parameters.AddWithValue("@pDevID_Ins", this.CurDev.ID);
                        SynTIATripGenDMUnit.dmTG.qryAltTotGrid.Parameters.AddWithValue("@pTIA_ID_Ins", this.TiaProcessID);
                        SynTIATripGenDMUnit.dmTG.qryAltTotGrid.Parameters.AddWithValue("@pAltName", ((ComboBoxEditItem)this.cbAlternative.SelectedItem).Content);
                        SynTIATripGenDMUnit.dmTG.qryAltTotGrid.Parameters.AddWithValue("@pTFName", ((ComboBoxEditItem)this.cbTimeFrame.SelectedItem).Content);
                        SynTIATripGenDMUnit.dmTG.qryAltTotGrid.Parameters.AddWithValue("@pDevID", this.CurDev.ID);
                        SynTIATripGenDMUnit.dmTG.qryAltTotGrid.Parameters.AddWithValue("@pTIA_ID", this.TiaProcessID);
                        SynTIATripGenDMUnit.dmTG.qryAltTotGrid.ExecuteNonQuery();
                    }
                    break;
                case "Phase":
                    {
                        // Same four commands as the alternative branch, with @pPhsID added so that
                        // only the selected phase's rows are copied.
                        SynTIATripGenDMUnit.dmTG.qryPhsUnadjGrid.Parameters.Clear();
                        SynTIATripGenDMUnit.dmTG.qryPhsUnadjGrid.Parameters.AddWithValue("@pDevID_Ins", this.CurDev.ID);
                        SynTIATripGenDMUnit.dmTG.qryPhsUnadjGrid.Parameters.AddWithValue("@pTIA_ID_Ins", this.TiaProcessID);
                        SynTIATripGenDMUnit.dmTG.qryPhsUnadjGrid.Parameters.AddWithValue("@pAltName", ((ComboBoxEditItem)this.cbAlternative.SelectedItem).Content);
                        SynTIATripGenDMUnit.dmTG.qryPhsUnadjGrid.Parameters.AddWithValue("@pTFName", ((ComboBoxEditItem)this.cbTimeFrame.SelectedItem).Content);
                        SynTIATripGenDMUnit.dmTG.qryPhsUnadjGrid.Parameters.AddWithValue("@pPhsID", PhsID);
                        SynTIATripGenDMUnit.dmTG.qryPhsUnadjGrid.Parameters.AddWithValue("@pDevID", this.CurDev.ID);
                        SynTIATripGenDMUnit.dmTG.qryPhsUnadjGrid.Parameters.AddWithValue("@pTIA_ID", this.TiaProcessID);
                        SynTIATripGenDMUnit.dmTG.qryPhsUnadjGrid.ExecuteNonQuery();

                        SynTIATripGenDMUnit.dmTG.qryPhsICGrid.Parameters.Clear();
                        SynTIATripGenDMUnit.dmTG.qryPhsICGrid.Parameters.AddWithValue("@pDevID_Ins", this.CurDev.ID);
                        SynTIATripGenDMUnit.dmTG.qryPhsICGrid.Parameters.AddWithValue("@pTIA_ID_Ins", this.TiaProcessID);
                        SynTIATripGenDMUnit.dmTG.qryPhsICGrid.Parameters.AddWithValue("@pAltName", ((ComboBoxEditItem)this.cbAlternative.SelectedItem).Content);
                        SynTIATripGenDMUnit.dmTG.qryPhsICGrid.Parameters.AddWithValue("@pTFName", ((ComboBoxEditItem)this.cbTimeFrame.SelectedItem).Content);
                        SynTIATripGenDMUnit.dmTG.qryPhsICGrid.Parameters.AddWithValue("@pPhsID", PhsID);
                        SynTIATripGenDMUnit.dmTG.qryPhsICGrid.Parameters.AddWithValue("@pDevID", this.CurDev.ID);
                        SynTIATripGenDMUnit.dmTG.qryPhsICGrid.Parameters.AddWithValue("@pTIA_ID", this.TiaProcessID);
                        SynTIATripGenDMUnit.dmTG.qryPhsICGrid.ExecuteNonQuery();

                        SynTIATripGenDMUnit.dmTG.qryPhsPBGrid.Parameters.Clear();
                        SynTIATripGenDMUnit.dmTG.qryPhsPBGrid.Parameters.AddWithValue("@pDevID_Ins", this.CurDev.ID);
                        SynTIATripGenDMUnit.dmTG.qryPhsPBGrid.Parameters.AddWithValue("@pTIA_ID_Ins", this.TiaProcessID);
                        SynTIATripGenDMUnit.dmTG.qryPhsPBGrid.Parameters.AddWithValue("@pAltName", ((ComboBoxEditItem)this.cbAlternative.SelectedItem).Content);
                        SynTIATripGenDMUnit.dmTG.qryPhsPBGrid.Parameters.AddWithValue("@pTFName", ((ComboBoxEditItem)this.cbTimeFrame.SelectedItem).Content);
                        SynTIATripGenDMUnit.dmTG.qryPhsPBGrid.Parameters.AddWithValue("@pPhsID", PhsID);
                        SynTIATripGenDMUnit.dmTG.qryPhsPBGrid.Parameters.AddWithValue("@pDevID", this.CurDev.ID);
                        SynTIATripGenDMUnit.dmTG.qryPhsPBGrid.Parameters.AddWithValue("@pTIA_ID", this.TiaProcessID);
                        SynTIATripGenDMUnit.dmTG.qryPhsPBGrid.ExecuteNonQuery();

                        SynTIATripGenDMUnit.dmTG.qryPhsTotGrid.Parameters.Clear();
                        SynTIATripGenDMUnit.dmTG.qryPhsTotGrid.Parameters.AddWithValue("@pDevID_Ins", this.CurDev.ID);
                        SynTIATripGenDMUnit.dmTG.qryPhsTotGrid.Parameters.AddWithValue("@pTIA_ID_Ins", this.TiaProcessID);
                        SynTIATripGenDMUnit.dmTG.qryPhsTotGrid.Parameters.AddWithValue("@pAltName", ((ComboBoxEditItem)this.cbAlternative.SelectedItem).Content);
                        SynTIATripGenDMUnit.dmTG.qryPhsTotGrid.Parameters.AddWithValue("@pTFName", ((ComboBoxEditItem)this.cbTimeFrame.SelectedItem).Content);
                        SynTIATripGenDMUnit.dmTG.qryPhsTotGrid.Parameters.AddWithValue("@pPhsID", PhsID);
                        SynTIATripGenDMUnit.dmTG.qryPhsTotGrid.Parameters.AddWithValue("@pDevID", this.CurDev.ID);
                        SynTIATripGenDMUnit.dmTG.qryPhsTotGrid.Parameters.AddWithValue("@pTIA_ID", this.TiaProcessID);
                        SynTIATripGenDMUnit.dmTG.qryPhsTotGrid.ExecuteNonQuery();
                    }
                    break;
                case "UpTo":
                    {
                        // Same as the phase branch, but the UpTo commands are used for the
                        // cumulative "Through" entries; PhsID is the UpTo entry's phase ID.
                        SynTIATripGenDMUnit.dmTG.qryUpToUnadjGrid.Parameters.Clear();
                        SynTIATripGenDMUnit.dmTG.qryUpToUnadjGrid.Parameters.AddWithValue("@pDevID_Ins", this.CurDev.ID);
                        SynTIATripGenDMUnit.dmTG.qryUpToUnadjGrid.Parameters.AddWithValue("@pTIA_ID_Ins", this.TiaProcessID);
                        SynTIATripGenDMUnit.dmTG.qryUpToUnadjGrid.Parameters.AddWithValue("@pAltName", ((ComboBoxEditItem)this.cbAlternative.SelectedItem).Content);
                        SynTIATripGenDMUnit.dmTG.qryUpToUnadjGrid.Parameters.AddWithValue("@pTFName", ((ComboBoxEditItem)this.cbTimeFrame.SelectedItem).Content);
                        SynTIATripGenDMUnit.dmTG.qryUpToUnadjGrid.Parameters.AddWithValue("@pPhsID", PhsID);
                        SynTIATripGenDMUnit.dmTG.qryUpToUnadjGrid.Parameters.AddWithValue("@pDevID", this.CurDev.ID);
                        SynTIATripGenDMUnit.dmTG.qryUpToUnadjGrid.Parameters.AddWithValue("@pTIA_ID", this.TiaProcessID);
                        SynTIATripGenDMUnit.dmTG.qryUpToUnadjGrid.ExecuteNonQuery();

                        SynTIATripGenDMUnit.dmTG.qryUpToICGrid.Parameters.Clear();
                        SynTIATripGenDMUnit.dmTG.qryUpToICGrid.Parameters.AddWithValue("@pDevID_Ins", this.CurDev.ID);
                        SynTIATripGenDMUnit.dmTG.qryUpToICGrid.Parameters.AddWithValue("@pTIA_ID_Ins", this.TiaProcessID);
                        SynTIATripGenDMUnit.dmTG.qryUpToICGrid.Parameters.AddWithValue("@pAltName", ((ComboBoxEditItem)this.cbAlternative.SelectedItem).Content);
                        SynTIATripGenDMUnit.dmTG.qryUpToICGrid.Parameters.AddWithValue("@pTFName", ((ComboBoxEditItem)this.cbTimeFrame.SelectedItem).Content);
                        SynTIATripGenDMUnit.dmTG.qryUpToICGrid.Parameters.AddWithValue("@pPhsID", PhsID);
                        SynTIATripGenDMUnit.dmTG.qryUpToICGrid.Parameters.AddWithValue("@pDevID", this.CurDev.ID);
                        SynTIATripGenDMUnit.dmTG.qryUpToICGrid.Parameters.AddWithValue("@pTIA_ID", this.TiaProcessID);
                        SynTIATripGenDMUnit.dmTG.qryUpToICGrid.ExecuteNonQuery();

                        SynTIATripGenDMUnit.dmTG.qryUpToPBGrid.Parameters.Clear();
                        SynTIATripGenDMUnit.dmTG.qryUpToPBGrid.Parameters.AddWithValue("@pDevID_Ins", this.CurDev.ID);
                        SynTIATripGenDMUnit.dmTG.qryUpToPBGrid.Parameters.AddWithValue("@pTIA_ID_Ins", this.TiaProcessID);
                        SynTIATripGenDMUnit.dmTG.qryUpToPBGrid.Parameters.AddWithValue("@pAltName", ((ComboBoxEditItem)this.cbAlternative.SelectedItem).Content);
                        SynTIATripGenDMUnit.dmTG.qryUpToPBGrid.Parameters.AddWithValue("@pTFName", ((ComboBoxEditItem)this.cbTimeFrame.SelectedItem).Content);
                        SynTIATripGenDMUnit.dmTG.qryUpToPBGrid.Parameters.AddWithValue("@pPhsID", PhsID);
                        SynTIATripGenDMUnit.dmTG.qryUpToPBGrid.Parameters.AddWithValue("@pDevID", this.CurDev.ID);
                        SynTIATripGenDMUnit.dmTG.qryUpToPBGrid.Parameters.AddWithValue("@pTIA_ID", this.TiaProcessID);
                        SynTIATripGenDMUnit.dmTG.qryUpToPBGrid.ExecuteNonQuery();

                        SynTIATripGenDMUnit.dmTG.qryUpToTotGrid.Parameters.Clear();
                        SynTIATripGenDMUnit.dmTG.qryUpToTotGrid.Parameters.AddWithValue("@pDevID_Ins", this.CurDev.ID);
                        SynTIATripGenDMUnit.dmTG.qryUpToTotGrid.Parameters.AddWithValue("@pTIA_ID_Ins", this.TiaProcessID);
                        SynTIATripGenDMUnit.dmTG.qryUpToTotGrid.Parameters.AddWithValue("@pAltName", ((ComboBoxEditItem)this.cbAlternative.SelectedItem).Content);
                        SynTIATripGenDMUnit.dmTG.qryUpToTotGrid.Parameters.AddWithValue("@pTFName", ((ComboBoxEditItem)this.cbTimeFrame.SelectedItem).Content);
                        SynTIATripGenDMUnit.dmTG.qryUpToTotGrid.Parameters.AddWithValue("@pPhsID", PhsID);
                        SynTIATripGenDMUnit.dmTG.qryUpToTotGrid.Parameters.AddWithValue("@pDevID", this.CurDev.ID);
                        SynTIATripGenDMUnit.dmTG.qryUpToTotGrid.Parameters.AddWithValue("@pTIA_ID", this.TiaProcessID);
                        SynTIATripGenDMUnit.dmTG.qryUpToTotGrid.ExecuteNonQuery();

                    }
                    break;
            }
        }


        /// <summary>
        /// Method that adjusts the width of the indicator columns in the various data grids
        /// </summary>
        private void SizeGrid()
        {
            // Both grids are sized from one width: the land use grid's ActualWidth less a fixed
            // 36, truncated to int. For example, ActualWidth 836 gives 800, so Name becomes 216,
            // Size 320 and each trip column 56. In the totals grid, Label becomes 352 and Value
            // 280.
            int GridWidth = (int)(this.dbgLandUse.ActualWidth - 36);
            // The land use fractions add up to 1.00 and the totals fractions also add up to 1.00.
            // Column 0 of dbgLandUse is left unchanged. ToEven rounding sends halves to the even
            // number, so 0.05 × 810 = 40.5 becomes 40.
            this.dbgLandUse.Columns[1].Width = System.Convert.ToDouble(Math.Round((GridWidth * 0.05), MidpointRounding.ToEven));   // ITE
            this.dbgLandUse.Columns[2].Width = System.Convert.ToDouble(Math.Round((GridWidth * 0.27), MidpointRounding.ToEven));   // Name
            this.dbgLandUse.Columns[3].Width = System.Convert.ToDouble(Math.Round((GridWidth * 0.07), MidpointRounding.ToEven));   // Unit
            this.dbgLandUse.Columns[4].Width = System.Convert.ToDouble(Math.Round((GridWidth * 0.40), MidpointRounding.ToEven));   // Size
            this.dbgLandUse.Columns[5].Width = System.Convert.ToDouble(Math.Round((GridWidth * 0.07), MidpointRounding.ToEven));   // Entering
            this.dbgLandUse.Columns[6].Width = System.Convert.ToDouble(Math.Round((GridWidth * 0.07), MidpointRounding.ToEven));   // Exiting
            this.dbgLandUse.Columns[7].Width = System.Convert.ToDouble(Math.Round((GridWidth * 0.07), MidpointRounding.ToEven));   // Total
            this.dbgTotals.Columns[0].Width = System.Convert.ToDouble(Math.Round((GridWidth * 0.44), MidpointRounding.ToEven));   // Label
            this.dbgTotals.Columns[1].Width = System.Convert.ToDouble(Math.Round((GridWidth * 0.35), MidpointRounding.ToEven));   // Value
            this.dbgTotals.Columns[2].Width = System.Convert.ToDouble(Math.Round((GridWidth * 0.07), MidpointRounding.ToEven));   // Entering
            this.dbgTotals.Columns[3].Width = System.Convert.ToDouble(Math.Round((GridWidth * 0.07), MidpointRounding.ToEven));   // Exiting
            this.dbgTotals.Columns[4].Width = System.Convert.ToDouble(Math.Round((GridWidth * 0.07), MidpointRounding.ToEven));   // Total
        }
    }
}
