/*
 * Imports a TripGen XML export into the trip-generation tables of the project database and lets
 * the user browse the imported data before accepting it. When the window is shown, a fresh TdmTG
 * is attached to the session, ReadTGFile deletes the current development's earlier imports and
 * inserts alternatives, phases, UpTo groups, time frames, land uses and their volumes, and
 * LoadFile then fills three cascading combo boxes. Each selection change reruns the same chain:
 * alternative, then phase, then time frame, then the land-use grid, then the totals grid. The
 * chosen IDs are kept in AltID, PhsID and PerID, and the query helpers read the boxes' selected
 * items again. Most queries reuse DatabaseTG.qry1 by rewriting its CommandText, and most are
 * scoped by CurDev.ID and TiaProcessID.
 */
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.DependencyInjection;

using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Common.SupportClasses;
using Synchro.TripGenerationData;

using SynchroStudioCore.Synchro.DataModels.TIA;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.DataModels.TIA.Structs;

using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Xml;

namespace SynchroStudio.Synchro.Views.TIA
{
    /// <summary>
    /// Interaction logic for SynTripGenFrm.xaml
    /// </summary>
    public partial class SynTripGenFrm : Window
    {
        /// <summary>
        /// Rows for the totals grid. FormCreate binds dbgTotals to this table's DefaultView, so
        /// each LoadTblTotalGrid refresh shows up in the grid and PopulateTotals can set a
        /// RowFilter on that view.
        /// </summary>
        public DataTable TblTotalGrid = new DataTable();
        /// <summary>
        /// Rows for the land-use grid, bound through DefaultView in FormCreate.
        /// dbgLandUseDrawColumnCell reads the last row of this table to decide the grid's text
        /// colour.
        /// </summary>
        public DataTable TBLLUGrid = new DataTable();

        /// <summary>
        /// Path of the TripGen XML file. ReadTGFile loads it and SaveFilename stores it, so it must
        /// be set before the window is shown. A null value is saved as an empty string.
        /// </summary>
        public string TGFilename = string.Empty;

        public Microsoft.Win32.OpenFileDialog dlgOpen;

        /// <summary>
        /// The current selection, taken from the Tag of the chosen combo item. PhsID is 0 when "All
        /// Phases" is selected, and PopulateTime, PopulateLandUse and SelectQryExec all branch on
        /// that value.
        /// </summary>
        internal long AltID = 0;
        internal long PerID = 0;
        internal long PhsID = 0;
        /// <summary>
        /// Set in FormCreate from the session's TIA database and passed into nearly every query and
        /// parameter, so FormCreate must run before any load.
        /// </summary>
        internal long TiaProcessID = 0;

        /// <summary>
        /// The development whose ID scopes the deletion in DelTGImports, every insert in ReadTGFile
        /// and the WHERE clauses of the browsing queries.
        /// </summary>
        public TDevelopment CurDev = new TDevelopment();

        /// <summary>
        /// Second-to-last TotalGrid row, filled by LoadResults when Accept is pressed.
        /// </summary>
        public int PbIn = 0;
        public int PbOut = 0;
        public int PbTot = 0;
        /// <summary>
        /// Last TotalGrid row, filled by LoadResults.
        /// </summary>
        public int TotIn = 0;
        public int TotOut = 0;
        public int TotTot = 0;
        /// <summary>
        /// Sum of the Tot and Pb fields for each column, computed in LoadResults.
        /// </summary>
        public int TripsIn = 0;
        public int TripsOut = 0;
        public int TripsTot = 0;

        public SynTripGenFrm()
        {
            this.InitializeComponent();
        }

        #region Methods
        /// <summary>
        /// Refills TblTotalGrid from qryLoadTblTotalGrid. The rows are cleared first because
        /// DataTable.Load adds the reader's rows to the table, so without clearing, each refresh
        /// would stack a new set under the old one.
        /// </summary>
        public void LoadTblTotalGrid()
        {
            TblTotalGrid.Rows.Clear();

            // No parameters are bound here; whatever filtering this command applies comes from its
            // own text. PopulateTotals narrows the displayed rows afterwards with a RowFilter.
            SqliteDataReader rd = SynchroDesktopSession.ProjectModel.DatabaseTG.qryLoadTblTotalGrid.ExecuteReader();

            TblTotalGrid.Load(rd);

            // The reader is closed right away because the same TdmTG commands are executed again
            // by the next selection change.
            rd.Close();
        }

        /// <summary>
        /// Refills TBLLUGrid from qryLoadTBLLUGrid in the same clear-then-load way, after
        /// PopulateLandUse has written the grid rows for the current selection.
        /// </summary>
        public void LoadTBLLUGrid()
        {
            TBLLUGrid.Rows.Clear();

            SqliteDataReader rd = SynchroDesktopSession.ProjectModel.DatabaseTG.qryLoadTBLLUGrid.ExecuteReader();

            TBLLUGrid.Load(rd);

            rd.Close();
        }
        #endregion

        #region Events
        /// <summary>
        /// Accept handler. It persists the file name, captures the totals that are on screen, and
        /// closes the dialog with a true result.
        /// </summary>
        public void btnAcceptClick(object Sender, RoutedEventArgs e)
        {
            // SaveFilename runs first, and LoadResults then reads TotalGrid as PopulateTotals last
            // left it. The counters therefore reflect the alternative, phase and time frame
            // selected at the moment Accept is pressed.
            SaveFilename();
            LoadResults();
            
            // Setting DialogResult marks the dialog as accepted for a caller that opened it with
            // ShowDialog.
            this.DialogResult = true;

            this.Close();
        }

        /// <summary>
        /// Alternative change. It rebuilds the phase and time-frame lists for the new alternative,
        /// selects the first entry in each, and redraws both grids.
        /// </summary>
        public void cbAlternativeSelect(object Sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            // SelectedIndex is -1 when the list has just been cleared or nothing is chosen, and in
            // that case no reload happens.
            if (cbAlternative.SelectedIndex > -1)
            {
                // The Tag holds the AlternativeID that PopulateAlternative stored. Convert.ToInt64
                // unboxes it whatever numeric type the reader returned.
                AltID = Convert.ToInt64(((DevExpress.Xpf.Editors.ComboBoxEditItem)cbAlternative.Items[cbAlternative.SelectedIndex]).Tag);

                PopulatePhase(AltID);

                // Index 0 is always the "All Phases" item that PopulatePhase adds with Tag 0.
                // After an alternative change, PhsID is therefore 0 and PopulateTime lists the
                // alternative-level time frames.
                cbPhase.SelectedIndex = 0;
                PhsID = Convert.ToInt64(((DevExpress.Xpf.Editors.ComboBoxEditItem)cbPhase.Items[cbPhase.SelectedIndex]).Tag);

                PopulateTime(AltID, PhsID);

                // PopulateLandUse reads cbTimeFrame.SelectedItem, so this selection must come
                // before it. If the alternative has no time frames, Items[0] throws
                // ArgumentOutOfRangeException.
                cbTimeFrame.SelectedIndex = 0;
                PerID = Convert.ToInt64(((DevExpress.Xpf.Editors.ComboBoxEditItem)cbTimeFrame.Items[cbTimeFrame.SelectedIndex]).Tag);

                // PopulateTotals runs last because SelectQryExec reads the selected alternative,
                // time frame and phase items, and all three are set by this point.
                PopulateLandUse(AltID, PhsID, PerID);
                PopulateTotals();
            }
        }

        /// <summary>
        /// Phase change. It keeps the current AltID, rebuilds the time-frame list for the chosen
        /// phase, picks its first entry and redraws both grids.
        /// </summary>
        public void cbPhaseSelect(object Sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            if (cbPhase.SelectedIndex > -1)
            {
                // A Tag of 0 means "All Phases". Any other value is a PhaseID from PopulatePhase,
                // which may belong to an ordinary phase or to an UpTo group.
                PhsID = Convert.ToInt64(((DevExpress.Xpf.Editors.ComboBoxEditItem)cbPhase.Items[cbPhase.SelectedIndex]).Tag);

                PopulateTime(AltID, PhsID);

                // The list was just rebuilt, so the previous PerID no longer applies and the first
                // time frame is taken.
                cbTimeFrame.SelectedIndex = 0;
                PerID = Convert.ToInt64(((DevExpress.Xpf.Editors.ComboBoxEditItem)cbTimeFrame.Items[cbTimeFrame.SelectedIndex]).Tag);

                PopulateLandUse(
                    AltID,
                    PhsID,
                    PerID);

                PopulateTotals();
            }
        }

        /// <summary>
        /// Time-frame change. Only the grids depend on the time frame, so only they are rebuilt,
        /// using the AltID and PhsID already stored.
        /// </summary>
        public void cbTimeFrameSelect(object Sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            if (cbTimeFrame.SelectedIndex > -1)
            {
                // PopulateLandUse and SelectQryExec look volumes up by the time-frame name shown
                // in the box. PerID is stored here so the selection state stays consistent.
                PerID = Convert.ToInt64(((DevExpress.Xpf.Editors.ComboBoxEditItem)cbTimeFrame.Items[cbTimeFrame.SelectedIndex]).Tag);

                PopulateLandUse(AltID, PhsID, PerID);
                PopulateTotals();
            }
        }

        /// <summary>
        /// Cell-drawing callback that turns the whole land-use grid's text red when the last row of
        /// TBLLUGrid has a zero in Entering, Exiting or Total. Only that last row is examined, so
        /// zeros in other rows do not change the colour.
        /// </summary>
        public void dbgLandUseDrawColumnCell
            (
            object Sender,
            Rect Rect,
            int DataCol,
            System.Windows.Controls.DataGridColumn Column,
            SetOf<TGridDrawStateEnum> State
            )
        {
            // The casts to int require the column values to be boxed Int32. Each of the three
            // checks sets the same Foreground independently, so any one zero is enough.
            if ((int)TBLLUGrid.Rows[TBLLUGrid.Rows.Count - 1]["Entering"] == 0)
            {
                this.dbgLandUse.Foreground = System.Windows.Media.Brushes.Red;
            }

            if ((int)TBLLUGrid.Rows[TBLLUGrid.Rows.Count - 1]["Exiting"] == 0)
            {
                this.dbgLandUse.Foreground = System.Windows.Media.Brushes.Red;
            }

            if ((int)TBLLUGrid.Rows[TBLLUGrid.Rows.Count - 1]["Total"] == 0)
            {
                this.dbgLandUse.Foreground = System.Windows.Media.Brushes.Red;
            }
        }

        /// <summary>
        /// Initialisation handler. It records the active TIA process ID and binds both grids to
        /// their DataTable views before any data is loaded.
        /// </summary>
        public void FormCreate(object Sender, EventArgs e)
        {
            TiaProcessID = SynchroDesktopSession.ProjectModel.DatabaseTIA.TIAID;

            // Binding to DefaultView lets later Rows.Clear and Load calls show in the grids
            // without rebinding. PopulateTotals casts ItemsSource back to DataView and relies on
            // this assignment.
            this.dbgTotals.ItemsSource = TblTotalGrid.DefaultView;
            this.dbgLandUse.ItemsSource = TBLLUGrid.DefaultView;
        }

        /// <summary>
        /// Show handler. It sizes the grid columns, attaches a new TdmTG to the session, and then
        /// imports and displays the file.
        /// </summary>
        public void FormShow(object Sender, RoutedEventArgs e)
        {
            SizeGrid();
            // ReadTGFile and every Populate and Load method reach the database through
            // SynchroDesktopSession.ProjectModel.DatabaseTG. This assignment must therefore come
            // before LoadFile, and it replaces any TdmTG set earlier.
            SynchroDesktopSession.ProjectModel.DatabaseTG =
                new TdmTG(SynchroDesktopSession.ProjectModel);
            
            LoadFile();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Returns true when qryGetPhaseByAlternativeIDandPhaseID yields at least one row for this
        /// TIA, development, alternative and phase. PopulateTime uses the answer to pick TFPhs or
        /// TFUp, and PopulateLandUse uses it to choose between an exact PhaseID match and PhaseID
        /// &lt;= PhsID.
        /// </summary>
        private bool IsPhaseInPhaseTimes(long AltID, long PhsID)
        {
            bool IsPhaseInPhaseTimes = false;

            // The shared command keeps its parameters between calls. Clearing them stops
            // AddWithValue from adding a second set with the same names on later calls.
            SynchroDesktopSession.ProjectModel.DatabaseTG.qryGetPhaseByAlternativeIDandPhaseID.Parameters.Clear();
            SynchroDesktopSession.ProjectModel.DatabaseTG.qryGetPhaseByAlternativeIDandPhaseID.Parameters.AddWithValue("@TiaProcessID", TiaProcessID);
            SynchroDesktopSession.ProjectModel.DatabaseTG.qryGetPhaseByAlternativeIDandPhaseID.Parameters.AddWithValue("@CurDevID", CurDev.ID);
            SynchroDesktopSession.ProjectModel.DatabaseTG.qryGetPhaseByAlternativeIDandPhaseID.Parameters.AddWithValue("@AltID", AltID);
            SynchroDesktopSession.ProjectModel.DatabaseTG.qryGetPhaseByAlternativeIDandPhaseID.Parameters.AddWithValue("@PhsID", PhsID);

            // Only HasRows is checked and no rows are read, so how many rows match makes no
            // difference to the result.
            SqliteDataReader tmpqry1 = SynchroDesktopSession.ProjectModel.DatabaseTG.qryGetPhaseByAlternativeIDandPhaseID.ExecuteReader();
            if (tmpqry1.HasRows)
            {
                IsPhaseInPhaseTimes = true;
            }
            tmpqry1.Close();

            return IsPhaseInPhaseTimes;
        }

        /// <summary>
        /// Parses TGFilename and writes its contents into the TG tables in two passes. The Project
        /// section creates alternatives, phases, UpTo groups, time frames and land uses; the Volume
        /// section then finds those records by name and attaches trip counts to them. Returns true
        /// only when both passes finish; otherwise it shows a message and returns false.
        /// </summary>
        private bool ReadTGFile()
        {
            bool ReadTGFile = false;

            // x, w and ac are counters that every section below reuses; each loop reassigns them
            // before use.
            int x = 0;
            int w = 0;
            int ac = 0;
            int NumberPhaseTimes = 0;

            //attribute variables
            int AltEnter = 0;
            // Each Enter/Exit/Total triple is parsed from an XML node and handed straight to one
            // insert call.
            int AltExit = 0;
            int AltTotal = 0;

            int ICEnter = 0;
            int ICExit = 0;
            int ICTotal = 0;

            int PBEnter = 0;
            int PBExit = 0;
            int PBTotal = 0;

            int AddEnter = 0;
            int AddExit = 0;
            int AddTotal = 0;

            int VolEnter = 0;
            int VolExit = 0;
            int VolTotal = 0;

            // These locals hide the form's AltID, PhsID and PerID fields, so importing never
            // changes the selection state. LoadFile sets those fields after ReadTGFile returns.
            long AltID = 0;
            long PhsID = 0;
            long PerID = 0;
            long UpPerID = 0;
            long NewLUID = 0;
            long NewUpLUID = 0;
            long UnadjID = 0;
            long ICID = 0;
            long PBID = 0;
            long AddID = 0;
            long LUVolID = 0;
            
            string AltName = string.Empty;
            string PhsName = string.Empty;
            string TFName = string.Empty;
            string LandUseName = string.Empty;
            string LandUseUnits = string.Empty;

            // LUID is the ID attribute of a land-use volume node. It is passed to InsLUVolume
            // along with the time-frame name.
            int LUID = 0;

            int LUITE = 0;
            double LUSize = 0;

            // Parsed with CommonDateConversions.StandardStringToDate; an unparseable date string
            // fails the import through the catch below.
            DateTime AltDate;
            DateTime PhsDate;
            DateTime UpDate;

            string UpName = string.Empty;

            long i;
            XmlDocument objXmlDoc;
            XmlNode objXmlNode, objXmlTIANode, objXmlAltNode, objXmlPhsNode, objXmlUpNode, objXmlTmNode, objXmlLUNode;
            
            objXmlDoc = new XmlDocument();
            // With no resolver, XmlDocument resolves no external resources such as DTDs or
            // external entities while loading.
            objXmlDoc.XmlResolver = null;
            try
            {
                // Any I/O or XML syntax error lands in the catch below, which reports it and
                // returns false before anything is deleted.
                objXmlDoc.Load(TGFilename);

                // GetElementsByTagName finds TIA elements at any depth. The XmlNodeList indexer
                // returns null when none exist, so a file without a TIA element reaches the null
                // check instead of throwing.
                objXmlTIANode = objXmlDoc.DocumentElement.GetElementsByTagName("TIA")[0];
            }
            catch (Exception)
            {
                MessageBox.Show("An error has occurred reading the TripGen data file.");
                return false;
            }

            // A parseable file with no TIA element is treated as coming from an older TripGen
            // format. The message asks the user to resave the file, and nothing in the database
            // changes.
            if (objXmlTIANode == null)
            {
                ReadTGFile = false;
                MessageBox.Show
                    (
                    "The selected TripGen file was saved with a prior version" + "\n\r" +
                    "of TripGen. Open this file with your current version of" + "\n\r" +
                    "TripGen, save it and then exit. Once this is done, please" + "\n\r" +
                    "select to import the TripGen data into your TIA module."
                    );
            }
            else
            {
                // Earlier imports for the current development are removed before any insert. If
                // parsing fails later on, the rows inserted up to that point remain and nothing
                // here restores the deleted data.
                SynchroDesktopSession.ProjectModel.DatabaseTG.DelTGImports(CurDev.ID);
            
                try
                {
                    // The same lookup as above is repeated; both calls return the same first TIA
                    // element.
                    objXmlTIANode = objXmlDoc.DocumentElement.GetElementsByTagName("TIA")[0];
                    // The Project element holds the structure: alternatives, their phases, UpTo
                    // groups, time frames and land uses.
                    objXmlNode = objXmlTIANode.SelectSingleNode("Project");

                    _ = objXmlNode.Attributes["Name"].Value;
                    _ = objXmlNode.Attributes["Description"].Value;
                    // NumberAlternatives bounds this loop and the Volume loop below. Both sections
                    // expect child elements named Alternative1 through AlternativeN.
                    int NumberAltTimes = Convert.ToInt32(objXmlNode.Attributes["NumberAlternatives"].Value);

                    for (i = 1; i <= NumberAltTimes; i++)
                    {
                        // Child names carry a 1-based index, for example Alternative2 for i = 2.
                        // SelectSingleNode returns null for a missing child, and the next
                        // attribute access throws into the catch.
                        objXmlAltNode = objXmlNode.SelectSingleNode("Alternative" + Convert.ToString(i));
                        Convert.ToInt32(objXmlAltNode.Attributes["ID"].Value);
                        AltName = objXmlAltNode.Attributes["Name"].Value;
                        // The completion date is parsed and reformatted with
                        // StandardDateToString(..., false) before InsAlt stores it as a string.
                        // Phases and UpTo groups pass the DateTime directly.
                        AltDate = CommonDateConversions.StandardStringToDate(objXmlAltNode.Attributes["CompDate"].Value);
                        // InsAlt returns the new alternative's ID through the ref argument. That
                        // ID keys every time frame, phase and land use inserted for this
                        // alternative.
                        SynchroDesktopSession.ProjectModel.DatabaseTG.InsAlt(AltName, CommonDateConversions.StandardDateToString(AltDate, false), TGFilename, CurDev.ID, ref AltID);

                        x = Convert.ToInt32(objXmlAltNode.Attributes["NumberTimes"].Value);

                        for (long n = 1; n <= x; n++)
                        {
                            // Time frames are attributes Time1..TimeN on a single TimePeriods
                            // child, so the same node is selected on every pass of the loop. The
                            // Volume section stores them as child elements instead.
                            objXmlTmNode = objXmlAltNode.SelectSingleNode("TimePeriods");

                            TFName = objXmlTmNode.Attributes["Time" + Convert.ToString(n)].Value;

                            // The four daily-average names are skipped, so no alternative-level
                            // time frame row is created for them. The phase and UpTo loops apply
                            // the same filter.
                            if (TFName != "Weekday Average Daily Trips"
                                && TFName != "Friday Average Daily Trips"
                                && TFName != "Saturday Average Daily Trips"
                                && TFName != "Sunday Average Daily Trips")
                            {
                                // InsAltTF writes the new time frame's ID into PerID. After the
                                // loop, PerID holds the last ID inserted, or its earlier value if
                                // every name was filtered out.
                                SynchroDesktopSession.ProjectModel.DatabaseTG.InsAltTF(AltID, CurDev.ID, TFName, ref PerID);
                            }
                        }

                        // A running ID that continues from the last alternative time frame. Each
                        // phase and UpTo time frame increments it and passes it to InsPhsTF or
                        // InsUpTF. For example, if PerID is 4 here, the first phase time frame
                        // gets 5 and the next one 6, counting across all phases and UpTo groups of
                        // this alternative.
                        long NextinTFAll = PerID;

                        // NumberPhases controls both the phase loop and the UpTo count ac computed
                        // after it.
                        NumberPhaseTimes = Convert.ToInt32(objXmlAltNode.Attributes["NumberPhases"].Value);
                        for (long p = 1; p <= NumberPhaseTimes; p++)
                        {
                            // Phases are children Phase1..PhaseN of the alternative node.
                            objXmlPhsNode = objXmlAltNode.SelectSingleNode("Phase" + Convert.ToString(p));
                            Convert.ToInt32(objXmlPhsNode.Attributes["ID"].Value);
                            PhsName = objXmlPhsNode.Attributes["Name"].Value;
                            PhsDate = CommonDateConversions.StandardStringToDate(objXmlPhsNode.Attributes["CompDate"].Value);
                            // InsPhs returns the new PhaseID through PhsID, and the time frames
                            // and land uses below are tied to it.
                            SynchroDesktopSession.ProjectModel.DatabaseTG.InsPhs(AltID, CurDev.ID, PhsName, PhsDate, ref PhsID);

                            x = Convert.ToInt32(objXmlPhsNode.Attributes["NumberTimes"].Value);
                            for (long n = 1; n <= x; n++)
                            {
                                objXmlTmNode = objXmlPhsNode.SelectSingleNode("TimePeriods");

                                TFName = objXmlTmNode.Attributes["Time" + Convert.ToString(n)].Value;

                                if (TFName != "Weekday Average Daily Trips"
                                    && TFName != "Friday Average Daily Trips"
                                    && TFName != "Saturday Average Daily Trips"
                                    && TFName != "Sunday Average Daily Trips")
                                {
                                    NextinTFAll++;
                                    // Each phase time frame is inserted with the next NextinTFAll
                                    // value, and its ID is returned in PerID.
                                    SynchroDesktopSession.ProjectModel.DatabaseTG.InsPhsTF(AltID, PhsID, CurDev.ID, TFName, NextinTFAll, ref PerID);
                                }
                            }

                            // NumberLandUses on the phase node bounds the LandUse1..LandUseW
                            // children read below.
                            w = Convert.ToInt32(objXmlPhsNode.Attributes["NumberLandUses"].Value);

                            for (long s = 1; s <= w; s++)
                            {
                                objXmlLUNode = objXmlPhsNode.SelectSingleNode("LandUse" + Convert.ToString(s));
                                // Both the ID attribute (ITE_ID) and the ITE attribute (LUITE) are
                                // passed to InsLU. The UpTo land-use insert below passes only
                                // LUITE.
                                int ITE_ID = Convert.ToInt32(objXmlLUNode.Attributes["ID"].Value);
                                LUITE = Convert.ToInt32(objXmlLUNode.Attributes["ITE"].Value);
                                LandUseName = objXmlLUNode.Attributes["Name"].Value;
                                LUSize = Convert.ToDouble(objXmlLUNode.Attributes["Size"].Value);
                                LandUseUnits = objXmlLUNode.Attributes["Units"].Value;
                                // PerID is whatever the last InsPhsTF call of this phase returned.
                                // If this phase inserted no time frame, it is the value left from
                                // before.
                                SynchroDesktopSession.ProjectModel.DatabaseTG.InsLU(AltID, PhsID, PerID, CurDev.ID, LandUseName, LandUseUnits, LUITE, ITE_ID, LUSize, ref NewLUID);
                            }
                        }

                        // The number of UpTo groups is two fewer than the number of phases, with
                        // none below three phases. For example, 4 phases give ac = 2, and the loop
                        // reads UpTo2 and UpTo3.
                        if (NumberPhaseTimes < 3)
                        {
                            ac = 0;
                        }
                        else
                        {
                            ac = NumberPhaseTimes - 2;
                        }

                        for (long t = 1; t <= ac; t++)
                        {
                            // UpTo nodes are numbered from 2: t = 1 reads UpTo2.
                            objXmlUpNode = objXmlAltNode.SelectSingleNode("UpTo" + Convert.ToString(t + 1));

                            UpName = objXmlUpNode.Attributes["Name"].Value;
                            UpDate = CommonDateConversions.StandardStringToDate(objXmlUpNode.Attributes["CompDate"].Value);
                            // UpTo groups are inserted with InsPhs like ordinary phases. They
                            // therefore appear in the phase list, and GetPhsID can find them by
                            // name in the Volume pass.
                            SynchroDesktopSession.ProjectModel.DatabaseTG.InsPhs(AltID, CurDev.ID, UpName, UpDate, ref PhsID);

                            x = Convert.ToInt32(objXmlUpNode.Attributes["NumberTimes"].Value);

                            for (long n = 1; n <= x; n++)
                            {
                                objXmlTmNode = objXmlUpNode.SelectSingleNode("TimePeriods");

                                TFName = objXmlTmNode.Attributes["Time" + Convert.ToString(n)].Value;

                                if (TFName != "Weekday Average Daily Trips"
                                    && TFName != "Friday Average Daily Trips"
                                    && TFName != "Saturday Average Daily Trips"
                                    && TFName != "Sunday Average Daily Trips")
                                {
                                    NextinTFAll++;
                                    // UpTo time frames share the NextinTFAll sequence with phase
                                    // time frames. InsUpTF returns its ID in UpPerID, which
                                    // nothing later in this method reads.
                                    SynchroDesktopSession.ProjectModel.DatabaseTG.InsUpTF(AltID, PhsID, CurDev.ID, TFName, NextinTFAll, ref UpPerID);
                                }
                            }

                            w = Convert.ToInt32(objXmlUpNode.Attributes["NumberLandUses"].Value);

                            for (long s = 1; s <= w; s++)
                            {
                                objXmlLUNode = objXmlUpNode.SelectSingleNode("LandUse" + Convert.ToString(s));
                                LUITE = Convert.ToInt32(objXmlLUNode.Attributes["ITE"].Value);
                                LandUseName = objXmlLUNode.Attributes["Name"].Value;
                                LUSize = Convert.ToDouble(objXmlLUNode.Attributes["Size"].Value);
                                LandUseUnits = objXmlLUNode.Attributes["Units"].Value;
                                // Unlike InsLU, InsUpLU receives no ITE_ID and no time-frame ID,
                                // only the alternative, the UpTo group and the land-use
                                // attributes.
                                SynchroDesktopSession.ProjectModel.DatabaseTG.InsUpLU(AltID, PhsID, CurDev.ID, LandUseName, LandUseUnits, LUITE, LUSize, ref NewUpLUID);
                            }
                        }
                    }

                    // Second pass over the Volume element. IDs are not carried over from the first
                    // pass; each alternative, phase and time frame is looked up again by the name
                    // recorded there.
                    objXmlNode = objXmlTIANode.SelectSingleNode("Volume");
                    
                    // The loop uses the Project section's NumberAlternatives, so the Volume
                    // element must have at least that many Alternative children.
                    for (i = 1; i <= NumberAltTimes; i++)
                    {
                        objXmlAltNode = objXmlNode.SelectSingleNode("Alternative" + Convert.ToString(i));
                        AltName = Convert.ToString(objXmlAltNode.Attributes["Name"].Value);
                        // GetAltID resolves the name to the ID that InsAlt created above, scoped
                        // to the current development.
                        SynchroDesktopSession.ProjectModel.DatabaseTG.GetAltID(AltName, CurDev.ID, ref AltID);
                        x = Convert.ToInt32(objXmlAltNode.Attributes["NumberTimes"].Value);
                        NumberPhaseTimes = Convert.ToInt32(objXmlAltNode.Attributes["NumberPhases"].Value);
                        // w comes from the Volume alternative node and is used only by the
                        // land-use volume loop at the end of this iteration.
                        w = Convert.ToInt32(objXmlAltNode.Attributes["NumberLandUses"].Value);

                        for (long n = 1; n <= x; n++)
                        {
                            // In this section each time frame is a child element named
                            // Time1..TimeN with a Name attribute. The Project section used
                            // attributes on TimePeriods.
                            objXmlTmNode = objXmlAltNode.SelectSingleNode("Time" + Convert.ToString(n));
                            TFName = objXmlTmNode.Attributes["Name"].Value;
                            
                            // The time frame is found by name. Unlike the Project pass, no
                            // daily-average filter is applied here, so what is found for those
                            // names depends on GetAltTF.
                            SynchroDesktopSession.ProjectModel.DatabaseTG.GetAltTF(AltID, CurDev.ID, TFName, ref PerID);

                            // Each time node carries four children (Unadjusted, ICTrips, PassBy,
                            // Added), each with Enter, Exit and Total attributes.
                            System.Xml.XmlNode ot = objXmlTmNode.SelectSingleNode("Unadjusted");
                            AltEnter = Convert.ToInt32(ot.Attributes["Enter"].Value);
                            AltExit = Convert.ToInt32(ot.Attributes["Exit"].Value);
                            AltTotal = Convert.ToInt32(ot.Attributes["Total"].Value);

                            // A phase ID of 0 marks these unadjusted counts as alternative-level
                            // rows, matching the "All Phases" Tag of 0.
                            SynchroDesktopSession.ProjectModel.DatabaseTG.InsUnadj(AltID, 0, PerID, CurDev.ID, AltEnter, AltExit, AltTotal, ref UnadjID);

                            System.Xml.XmlNode pb = objXmlTmNode.SelectSingleNode("ICTrips");
                            ICEnter = Convert.ToInt32(pb.Attributes["Enter"].Value);
                            ICExit = Convert.ToInt32(pb.Attributes["Exit"].Value);
                            ICTotal = Convert.ToInt32(pb.Attributes["Total"].Value);

                            // Alternative-level ICTrips counts, again stored with phase ID 0.
                            SynchroDesktopSession.ProjectModel.DatabaseTG.InsIC(AltID, 0, PerID, CurDev.ID, ICEnter, ICExit, ICTotal, ref ICID);

                            System.Xml.XmlNode pc = objXmlTmNode.SelectSingleNode("PassBy");
                            PBEnter = Convert.ToInt32(pc.Attributes["Enter"].Value);
                            PBExit = Convert.ToInt32(pc.Attributes["Exit"].Value);
                            PBTotal = Convert.ToInt32(pc.Attributes["Total"].Value);

                            // Alternative-level PassBy counts.
                            SynchroDesktopSession.ProjectModel.DatabaseTG.InsPB(AltID, 0, PerID, CurDev.ID, PBEnter, PBExit, PBTotal, ref PBID);

                            System.Xml.XmlNode rf = objXmlTmNode.SelectSingleNode("Added");
                            AddEnter = Convert.ToInt32(rf.Attributes["Enter"].Value);
                            AddExit = Convert.ToInt32(rf.Attributes["Exit"].Value);
                            AddTotal = Convert.ToInt32(rf.Attributes["Total"].Value);

                            // Alternative-level Added counts.
                            SynchroDesktopSession.ProjectModel.DatabaseTG.InsAddTot(AltID, 0, PerID, CurDev.ID, AddEnter, AddExit, AddTotal, ref AddID);
                        }

                        // Phase volumes follow the same four-child layout under Phase1..PhaseN,
                        // keyed by the phase's recorded name.
                        for (long p = 1; p <= NumberPhaseTimes; p++)
                        {
                            objXmlPhsNode = objXmlAltNode.SelectSingleNode("Phase" + Convert.ToString(p));
                            PhsName = objXmlPhsNode.Attributes["Name"].Value;

                            // GetPhsID maps the phase name back to the PhaseID that InsPhs created
                            // in the Project pass.
                            SynchroDesktopSession.ProjectModel.DatabaseTG.GetPhsID(AltID, CurDev.ID, PhsName, ref PhsID);
                            x = Convert.ToInt32(objXmlPhsNode.Attributes["NumberTimes"].Value);

                            for (long n = 1; n <= x; n++)
                            {
                                objXmlTmNode = objXmlPhsNode.SelectSingleNode("Time" + Convert.ToString(n));
                                TFName = objXmlTmNode.Attributes["Name"].Value;
                                // GetPhsTF finds the phase time frame by alternative, phase and
                                // name.
                                SynchroDesktopSession.ProjectModel.DatabaseTG.GetPhsTF(AltID, PhsID, CurDev.ID, TFName, ref PerID);

                                System.Xml.XmlNode ot = objXmlTmNode.SelectSingleNode("Unadjusted");
                                
                                AltEnter = Convert.ToInt32(ot.Attributes["Enter"].Value);
                                AltExit = Convert.ToInt32(ot.Attributes["Exit"].Value);
                                AltTotal = Convert.ToInt32(ot.Attributes["Total"].Value);

                                // The same four inserts as at alternative level, now carrying the
                                // real PhsID instead of 0.
                                SynchroDesktopSession.ProjectModel.DatabaseTG.InsUnadj(AltID, PhsID, PerID, CurDev.ID, AltEnter, AltExit, AltTotal, ref UnadjID);

                                System.Xml.XmlNode pb2 = objXmlTmNode.SelectSingleNode("ICTrips");
                                ICEnter = Convert.ToInt32(pb2.Attributes["Enter"].Value);
                                ICExit = Convert.ToInt32(pb2.Attributes["Exit"].Value);
                                ICTotal = Convert.ToInt32(pb2.Attributes["Total"].Value);

                                SynchroDesktopSession.ProjectModel.DatabaseTG.InsIC(AltID, PhsID, PerID, CurDev.ID, ICEnter, ICExit, ICTotal, ref ICID);

                                System.Xml.XmlNode pc = objXmlTmNode.SelectSingleNode("PassBy");
                                PBEnter = Convert.ToInt32(pc.Attributes["Enter"].Value);
                                PBExit = Convert.ToInt32(pc.Attributes["Exit"].Value);
                                PBTotal = Convert.ToInt32(pc.Attributes["Total"].Value);

                                SynchroDesktopSession.ProjectModel.DatabaseTG.InsPB(AltID, PhsID, PerID, CurDev.ID, PBEnter, PBExit, PBTotal, ref PBID);

                                System.Xml.XmlNode rf = objXmlTmNode.SelectSingleNode("Added");
                                AddEnter = Convert.ToInt32(rf.Attributes["Enter"].Value);
                                AddExit = Convert.ToInt32(rf.Attributes["Exit"].Value);
                                AddTotal = Convert.ToInt32(rf.Attributes["Total"].Value);

                                SynchroDesktopSession.ProjectModel.DatabaseTG.InsAddTot(AltID, PhsID, PerID, CurDev.ID, AddEnter, AddExit, AddTotal, ref AddID);
                            }
                        }

                        // The same rule as in the Project pass, so both passes visit the same
                        // UpTo2..UpTo(ac+1) nodes.
                        if (NumberPhaseTimes < 3)
                        {
                            ac = 0;
                        }
                        else
                        {
                            ac = NumberPhaseTimes - 2;
                        }

                        for (long t = 1; t <= ac; t++)
                        {
                            // UpName here is the element name, such as UpTo3. The display name
                            // used for the lookup is read from its Name attribute into UpName2.
                            UpName = "UpTo" + Convert.ToString(t + 1);
                            objXmlUpNode = objXmlAltNode.SelectSingleNode(UpName);
                            string UpName2 = objXmlUpNode.Attributes["Name"].Value;
                            x = Convert.ToInt32(objXmlUpNode.Attributes["NumberTimes"].Value);

                            for (long n = 1; n <= x; n++)
                            {
                                objXmlTmNode = objXmlUpNode.SelectSingleNode("Time" + Convert.ToString(n));
                                TFName = objXmlTmNode.Attributes["Name"].Value;

                                // The UpTo group's PhaseID is looked up by display name. The
                                // lookup runs again for each time frame with the same name, so it
                                // returns the same ID each time.
                                SynchroDesktopSession.ProjectModel.DatabaseTG.GetPhsID(AltID, CurDev.ID, UpName2, ref PhsID);
                                // GetUpToTF takes no phase ID, so the UpTo time frame is found by
                                // alternative and name alone.
                                SynchroDesktopSession.ProjectModel.DatabaseTG.GetUpToTF(AltID, CurDev.ID, TFName, ref PerID);

                                System.Xml.XmlNode rg = objXmlTmNode.SelectSingleNode("Unadjusted");
                                AltEnter = Convert.ToInt32(rg.Attributes["Enter"].Value);
                                AltExit = Convert.ToInt32(rg.Attributes["Exit"].Value);
                                AltTotal = Convert.ToInt32(rg.Attributes["Total"].Value);

                                SynchroDesktopSession.ProjectModel.DatabaseTG.InsUnadj(AltID, PhsID, PerID, CurDev.ID, AltEnter, AltExit, AltTotal, ref UnadjID);

                                System.Xml.XmlNode ri = objXmlTmNode.SelectSingleNode("ICTrips");
                                ICEnter = Convert.ToInt32(ri.Attributes["Enter"].Value);
                                ICExit = Convert.ToInt32(ri.Attributes["Exit"].Value);
                                ICTotal = Convert.ToInt32(ri.Attributes["Total"].Value);

                                SynchroDesktopSession.ProjectModel.DatabaseTG.InsIC(AltID, PhsID, PerID, CurDev.ID, ICEnter, ICExit, ICTotal, ref ICID);

                                System.Xml.XmlNode rp = objXmlTmNode.SelectSingleNode("PassBy");
                                PBEnter = Convert.ToInt32(rp.Attributes["Enter"].Value);
                                PBExit = Convert.ToInt32(rp.Attributes["Exit"].Value);
                                PBTotal = Convert.ToInt32(rp.Attributes["Total"].Value);

                                SynchroDesktopSession.ProjectModel.DatabaseTG.InsPB(AltID, PhsID, PerID, CurDev.ID, PBEnter, PBExit, PBTotal, ref PBID);

                                System.Xml.XmlNode rt = objXmlTmNode.SelectSingleNode("Added");
                                AddEnter = Convert.ToInt32(rt.Attributes["Enter"].Value);
                                AddExit = Convert.ToInt32(rt.Attributes["Exit"].Value);
                                AddTotal = Convert.ToInt32(rt.Attributes["Total"].Value);

                                SynchroDesktopSession.ProjectModel.DatabaseTG.InsAddTot(AltID, PhsID, PerID, CurDev.ID, AddEnter, AddExit, AddTotal, ref AddID);
                            }
                        }

                        // Land-use volumes sit under one LandUse child of the alternative, grouped
                        // by time frame and then by land use.
                        objXmlLUNode = objXmlAltNode.SelectSingleNode("LandUse");
                        // x is reread because the phase and UpTo loops above overwrote it.
                        x = Convert.ToInt32(objXmlAltNode.Attributes["NumberTimes"].Value);
                        for (long n = 1; n <= x; n++)
                        {
                            objXmlTmNode = objXmlLUNode.SelectSingleNode("Time" + Convert.ToString(n));
                            TFName = objXmlTmNode.Attributes["Name"].Value;

                            // w, the alternative's NumberLandUses read at the start of this
                            // iteration, bounds the LandUse1..LandUseW children of each time node.
                            for (long s = 1; s <= w; s++)
                            {
                                System.Xml.XmlNode sa = objXmlTmNode.SelectSingleNode("LandUse" + Convert.ToString(s));
                                LUID = Convert.ToInt32(sa.Attributes["ID"].Value);
                                VolEnter = Convert.ToInt32(sa.Attributes["Enter"].Value);
                                VolExit = Convert.ToInt32(sa.Attributes["Exit"].Value);
                                VolTotal = Convert.ToInt32(sa.Attributes["Total"].Value);
                                // The volume is stored against the time-frame name and LUID rather
                                // than a looked-up time-frame ID.
                                SynchroDesktopSession.ProjectModel.DatabaseTG.InsLUVolume(AltID, CurDev.ID, TFName, VolEnter, VolExit, VolTotal, LUID, ref LUVolID);
                            }
                        }
                    }

                    // Reached only after both sections have been read without an exception.
                    ReadTGFile = true;
                }
                catch (Exception)
                {
                    MessageBox.Show("An error has occurred reading the TripGen data file.");
                    ReadTGFile = false;
                }
            }

            return ReadTGFile;
        }

        /// <summary>
        /// Imports the file and either prepares the browsing controls or disables them. When the
        /// import fails, only Cancel is left usable.
        /// </summary>
        private void LoadFile()
        {
            if (ReadTGFile())
            {
                // The controls are enabled only after a successful import, because every selection
                // handler queries the data just written.
                this.pnlTop.IsEnabled = true;
                this.pnlLandUse.IsEnabled = true;
                this.dbgTotals.IsEnabled = true;
                this.btnAccept.IsEnabled = true;

                // The first alternative, its "All Phases" entry and the first time frame are
                // chosen directly here, in the same order as cbAlternativeSelect. This code runs
                // outside ReadTGFile's try block, so an import with no alternatives or no time
                // frames throws at the Items[0] reads.
                PopulateAlternative();

                cbAlternative.SelectedIndex = 0;
                AltID = Convert.ToInt64(((DevExpress.Xpf.Editors.ComboBoxEditItem)cbAlternative.Items[0]).Tag);
                PopulatePhase(AltID);

                cbPhase.SelectedIndex = 0;
                PhsID = Convert.ToInt64(((DevExpress.Xpf.Editors.ComboBoxEditItem)cbPhase.Items[0]).Tag);
                PopulateTime(AltID, PhsID);

                cbTimeFrame.SelectedIndex = 0;
                PerID = Convert.ToInt64(((DevExpress.Xpf.Editors.ComboBoxEditItem)cbTimeFrame.Items[0]).Tag);
                // PopulateLandUse needs cbTimeFrame to have a selected item, and PopulateTotals
                // needs all three boxes selected. Both conditions are met by the assignments
                // above.
                PopulateLandUse(AltID, PhsID, PerID);
                PopulateTotals();
            }
            else
            {
                // With the import failed, the selection panels, the totals grid and Accept stay
                // disabled, so no handler can run against missing data.
                this.pnlTop.IsEnabled = false;
                this.pnlLandUse.IsEnabled = false;
                this.dbgTotals.IsEnabled = false;
                this.btnAccept.IsEnabled = false;

                // Focus goes to Cancel, the only meaningful action left.
                this.btnCancel.Focus();
            }
        }

        /// <summary>
        /// Copies the totals from the TotalGrid table for this development and TIA into the public
        /// counters. The last row fills TotIn, TotOut and TotTot, the row before it fills PbIn,
        /// PbOut and PbTot, and Trips* is their sum.
        /// </summary>
        private void LoadResults()
        {
            // Built by concatenating the two numeric IDs; no parameters are bound to qry1 for this
            // SELECT.
            SynchroDesktopSession.ProjectModel.DatabaseTG.qry1.CommandText =
                "SELECT * FROM TotalGrid WHERE" +
                "[DevID] = " + CurDev.ID.ToString() +
                " AND [TIA_ID] = " + TiaProcessID.ToString();

            SqliteDataReader qry = SynchroDesktopSession.ProjectModel.DatabaseTG.qry1.ExecuteReader();

            DataTable tb1 = new DataTable();
            tb1.Load(qry);

            qry.Close();

            DataRow rw1;

            // Row positions follow the order the reader returned. The table needs at least two
            // rows, or the indexing below throws.
            rw1 = tb1.Rows[tb1.Rows.Count - 1];
            
            TotIn = Convert.ToInt32(rw1["Entering"]);
            TotOut = Convert.ToInt32(rw1["Exiting"]);
            TotTot = Convert.ToInt32(rw1["Total"]);

            // The second-to-last row is copied into the Pb fields.
            rw1 = tb1.Rows[tb1.Rows.Count - 2];

            PbIn = Convert.ToInt32(rw1["Entering"]);
            PbOut = Convert.ToInt32(rw1["Exiting"]);
            PbTot = Convert.ToInt32(rw1["Total"]);

            // Each Trips value is a column-wise sum. For example, TotIn 120 and PbIn 30 give
            // TripsIn 150.
            TripsIn = TotIn + PbIn;
            TripsOut = TotOut + PbOut;
            TripsTot = TotTot + PbTot;
        }

        /// <summary>
        /// Fills cbAlternative with one item per imported alternative of this TIA and development.
        /// The item shows AlternativeName and carries AlternativeID in its Tag, which the selection
        /// handlers read back.
        /// </summary>
        private void PopulateAlternative()
        {
            string AltName = string.Empty;
            long AltID = 0;

            // Clearing the items drops the selection to -1, which the change handlers ignore.
            cbAlternative.Items.Clear();

            SynchroDesktopSession.ProjectModel.DatabaseTG.qry1.CommandText =
                "SELECT * FROM TIAData_Alternative WHERE" +
                " [TIA_ID] = " + TiaProcessID.ToString() +
                " AND [DevID] = " + CurDev.ID.ToString();

            SqliteDataReader qry = SynchroDesktopSession.ProjectModel.DatabaseTG.qry1.ExecuteReader();
            while (qry.Read())
            {
                AltName = Convert.ToString(qry["AlternativeName"]);
                AltID = Convert.ToInt64(qry["AlternativeID"]);
                // The Tag holds the database ID, so the handlers never have to map names back to
                // IDs.
                cbAlternative.Items.Add(
                    new DevExpress.Xpf.Editors.ComboBoxEditItem()
                    {
                        Content = AltName,
                        Tag = AltID
                    });
            }
            qry.Close();
        }

        /// <summary>
        /// Rebuilds the land-use grid for the given alternative and phase. Each land use's
        /// Entering, Exiting and Total come from qryGetLUvolume, keyed by the name of the selected
        /// time frame.
        /// </summary>
        private void PopulateLandUse(long AltID, long PhsID, long PerID)
        {
            long TripGenDBID = 0;
            int Enter = 0;
            int Exit = 0;
            int Total = 0;

            string TFName = string.Empty;

            // The time frame is identified by the combo item's text because InsLUVolume stored
            // volumes by name. cbTimeFrame must have a selected item, or this line throws.
            TFName = ((DevExpress.Xpf.Editors.ComboBoxEditItem)this.cbTimeFrame.SelectedItem).Content.ToString();

            // The grid rows for this TIA and development are cleared first so the inserts below
            // replace the previous selection instead of adding to it.
            SynchroDesktopSession.ProjectModel.DatabaseTG.qryClearLUGrid.Parameters.Clear();
            SynchroDesktopSession.ProjectModel.DatabaseTG.qryClearLUGrid.Parameters.AddWithValue("@pTID", TiaProcessID);
            SynchroDesktopSession.ProjectModel.DatabaseTG.qryClearLUGrid.Parameters.AddWithValue("@pDID", CurDev.ID);
            SynchroDesktopSession.ProjectModel.DatabaseTG.qryClearLUGrid.ExecuteNonQuery();

            // The base query returns every land use of the alternative; a phase filter is added
            // only when a specific phase is selected.
            SynchroDesktopSession.ProjectModel.DatabaseTG.qry1.CommandText =
                "SELECT * FROM TIAData_LandUse WHERE" +
                " [TIA_ID] = " + TiaProcessID.ToString() +
                " AND [DevID] = " + CurDev.ID.ToString() +
                " AND [AlternativeID] = " + AltID.ToString();

            // PhsID 0 ("All Phases") adds no phase condition, so all of the alternative's land
            // uses are listed.
            if (PhsID > 0)
            {
                // An ordinary phase shows only its own land uses.
                if (IsPhaseInPhaseTimes(AltID, PhsID) == true)
                {
                    SynchroDesktopSession.ProjectModel.DatabaseTG.qry1.CommandText +=
                        " AND [PhaseID] = " + PhsID.ToString();
                }
                else
                {
                    // An ID not found by IsPhaseInPhaseTimes, such as an UpTo group, is treated as
                    // cumulative: every land use with PhaseID up to this ID is included. For
                    // example, PhsID 3 includes phases 1, 2 and 3.
                    SynchroDesktopSession.ProjectModel.DatabaseTG.qry1.CommandText +=
                        " AND [PhaseID] <= " + PhsID.ToString();
                }
            }

            SqliteDataReader qry = SynchroDesktopSession.ProjectModel.DatabaseTG.qry1.ExecuteReader();
            while (qry.Read())
            {
                // TripGenDBID links the land-use row to its volume record in qryGetLUvolume.
                TripGenDBID = Convert.ToInt64(qry["TripGenDBID"]);

                SynchroDesktopSession.ProjectModel.DatabaseTG.qryGetLUvolume.Parameters.Clear();
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryGetLUvolume.Parameters.AddWithValue("@pTFN", TFName);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryGetLUvolume.Parameters.AddWithValue("@pID", TripGenDBID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryGetLUvolume.Parameters.AddWithValue("@pDID", CurDev.ID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryGetLUvolume.Parameters.AddWithValue("@pTID", TiaProcessID);
                SqliteDataReader qry1 = SynchroDesktopSession.ProjectModel.DatabaseTG.qryGetLUvolume.ExecuteReader();

                // The return value of Read is not checked; the first returned row supplies the
                // three counts.
                qry1.Read();
                Enter = Convert.ToInt32(qry1["Entering"]);
                Exit = Convert.ToInt32(qry1["Exiting"]);
                Total = Convert.ToInt32(qry1["Total"]);
                qry1.Close();

                // Each land use becomes one grid row combining the land-use details from the outer
                // query with the volumes just read.
                SynchroDesktopSession.ProjectModel.DatabaseTG.InsLUGrid(
                    Convert.ToInt64(qry["LandUseID"]),
                    CurDev.ID,
                    Convert.ToInt32(qry["ITECode"]),
                    Enter,
                    Exit,
                    Total,
                    Convert.ToString(qry["LandUseName"]),
                    Convert.ToString(qry["Units"]),
                    Convert.ToDouble(qry["Size"])
                    );
            }
            qry.Close();

            // The grid table is reloaded only after all rows are written, so the grid updates once
            // per selection.
            LoadTBLLUGrid();
        }

        /// <summary>
        /// Fills cbPhase for an alternative: first a fixed "All Phases" item, then each imported
        /// phase and UpTo group from TIAData_Phase.
        /// </summary>
        private void PopulatePhase(long AltID)
        {
            string PhsName = string.Empty;
            long PhsID = 0;

            cbPhase.Items.Clear();
            // Tag 0 is the "All Phases" marker. PopulateTime and PopulateLandUse test PhsID for 0,
            // and PopulateTotals tests this exact text, so the caption and the Tag have to stay in
            // step.
            cbPhase.Items.Add(
                new DevExpress.Xpf.Editors.ComboBoxEditItem()
                {
                    Content = "All Phases",
                    Tag = 0
                });

            // The rows include the UpTo groups as well, because ReadTGFile inserts them with
            // InsPhs.
            SynchroDesktopSession.ProjectModel.DatabaseTG.qry1.CommandText =
                "SELECT * FROM TIAData_Phase WHERE" +
                " [TIA_ID] = " + TiaProcessID.ToString() +
                " AND [DevID] = " + CurDev.ID.ToString() +
                " AND [AlternativeID] = " + AltID.ToString();

            SqliteDataReader qry = SynchroDesktopSession.ProjectModel.DatabaseTG.qry1.ExecuteReader();
            while (qry.Read())
            {
                PhsName = Convert.ToString(qry["PhaseName"]);
                PhsID = Convert.ToInt64(qry["PhaseID"]);
                // Each item shows PhaseName and carries PhaseID in its Tag.
                cbPhase.Items.Add(
                    new DevExpress.Xpf.Editors.ComboBoxEditItem()
                    {
                        Content = PhsName,
                        Tag = PhsID
                    });
            }
            qry.Close();
        }

        /// <summary>
        /// Fills cbTimeFrame from one of three tables, depending on the phase. PhsID 0 reads TFAlt
        /// for the alternative; an ID found by IsPhaseInPhaseTimes reads TFPhs for that phase; any
        /// other ID reads TFUp for the whole alternative.
        /// </summary>
        private void PopulateTime(long AltID, long PhsID)
        {
            string TFName = string.Empty;
            long TFID = 0;

            cbTimeFrame.Items.Clear();

            // "All Phases" shows the alternative-level time frames inserted by InsAltTF.
            if (PhsID == 0)
            {
                SynchroDesktopSession.ProjectModel.DatabaseTG.qry1.CommandText =
                "SELECT * FROM TFAlt WHERE" +
                " [TIA_ID] = " + TiaProcessID.ToString() +
                " AND [DevID] = " + CurDev.ID.ToString() +
                " AND [AlternativeID] = " + AltID.ToString();
                SqliteDataReader qry = SynchroDesktopSession.ProjectModel.DatabaseTG.qry1.ExecuteReader();

                while (qry.Read())
                {
                    TFName = Convert.ToString(qry["TimeFrameName"]);
                    TFID = Convert.ToInt64(qry["TimeFrameID"]);
                    cbTimeFrame.Items.Add(
                        new DevExpress.Xpf.Editors.ComboBoxEditItem()
                        {
                            Content = TFName,
                            Tag = TFID
                        });
                }
                qry.Close();
            }
            else
            {
                // IsPhaseInPhaseTimes runs a query on each call, and this method calls it twice
                // with the same arguments.
                if (IsPhaseInPhaseTimes(AltID, PhsID) == true)
                {
                    SynchroDesktopSession.ProjectModel.DatabaseTG.qry1.CommandText =
                        "SELECT * FROM TFPhs";
                }
                else
                {
                    SynchroDesktopSession.ProjectModel.DatabaseTG.qry1.CommandText =
                        "SELECT * FROM TFUp";
                }

                // The shared conditions are appended to whichever table was chosen above, so the
                // chosen SELECT text must end without a WHERE clause.
                SynchroDesktopSession.ProjectModel.DatabaseTG.qry1.CommandText +=
                    " WHERE [TIA_ID] = " + TiaProcessID.ToString() +
                    " AND [DevID] = " + CurDev.ID.ToString() +
                    " AND [AlternativeID] = " + AltID.ToString();

                // Only the TFPhs case is narrowed to one phase. For the TFUp case, every UpTo time
                // frame of the alternative is listed.
                if (IsPhaseInPhaseTimes(AltID, PhsID) == true)
                {
                    SynchroDesktopSession.ProjectModel.DatabaseTG.qry1.CommandText +=
                        " AND [PhaseID] = " + PhsID.ToString();
                }

                SqliteDataReader qry = SynchroDesktopSession.ProjectModel.DatabaseTG.qry1.ExecuteReader();
                while (qry.Read() == true)
                {
                    TFName = Convert.ToString(qry["TimeFrameName"]);
                    TFID = Convert.ToInt64(qry["TimeFrameID"]);
                    cbTimeFrame.Items.Add(
                        new DevExpress.Xpf.Editors.ComboBoxEditItem()
                        {
                            Content = TFName,
                            Tag = TFID
                        });
                }
                qry.Close();

            }
        }

        /// <summary>
        /// Rebuilds the totals grid for the current combo selections. Old rows for this TIA are
        /// deleted, one of the three query sets in SelectQryExec fills the table again, and the
        /// grid view is reloaded and filtered.
        /// </summary>
        private void PopulateTotals()
        {
            // The clearing is scoped by TIA ID alone, with no development ID bound.
            SynchroDesktopSession.ProjectModel.DatabaseTG.qryClearTotalGrid.Parameters.Clear();
            SynchroDesktopSession.ProjectModel.DatabaseTG.qryClearTotalGrid.Parameters.AddWithValue("@pTID", TiaProcessID);
            SynchroDesktopSession.ProjectModel.DatabaseTG.qryClearTotalGrid.ExecuteNonQuery();

            // The query set is chosen from the phase caption rather than its ID.
            string gg = ((DevExpress.Xpf.Editors.ComboBoxEditItem)this.cbPhase.SelectedItem).Content.ToString();
            string h;

            // The "All Phases" caption comes from PopulatePhase and selects the alternative-level
            // queries.
            if (gg == "All Phases")
            {
                h = "Alternative";
                SelectQryExec(h, PhsID);
            }
            else
            {
                // Captions beginning with "Through" are handled as UpTo groups and get the UpTo
                // queries. Any other caption is treated as an ordinary phase. This relies on the
                // UpTo Name values written by ReadTGFile starting with that word.
                if (gg.StartsWith("Through"))
                {
                    h = "UpTo";
                    SelectQryExec(h, PhsID);
                }
                else
                {
                    h = "Phase";
                    SelectQryExec(h, PhsID);
                }
            }

            // After the reload, the grid's DataView is filtered to rows whose TIA_ID equals the
            // current process ID. The ID is quoted as a string in the filter expression.
            LoadTblTotalGrid();
            ((DataView)dbgTotals.ItemsSource).RowFilter = "TIA_ID = '" + TiaProcessID.ToString() + "'";
        }

        /// <summary>
        /// Stores TGFilename in the TIADev row of this development and TIA. Only the file name is
        /// parameterised; the IDs are concatenated into the text.
        /// </summary>
        private void SaveFilename()
        {
            SynchroDesktopSession.ProjectModel.DatabaseTG.qry1.CommandText =
                "UPDATE [TIADev]" +
                " SET [TGFileName] = @pTGFileName" +
                " WHERE [DevID] = " + CurDev.ID.ToString() +
                " AND [TIA_ID] = " + TiaProcessID.ToString();
            // Parameters left over from an earlier use of qry1 are removed before the only one
            // this UPDATE needs is added.
            SynchroDesktopSession.ProjectModel.DatabaseTG.qry1.Parameters.Clear();
            SynchroDesktopSession.ProjectModel.DatabaseTG.qry1.Parameters.AddWithValue("@pTGFileName", TGFilename ?? string.Empty);
            SynchroDesktopSession.ProjectModel.DatabaseTG.qry1.ExecuteNonQuery();
            // The parameter is removed again so that later statements assigned to the shared qry1
            // do not carry it.
            SynchroDesktopSession.ProjectModel.DatabaseTG.qry1.Parameters.Clear();
        }

        /// <summary>
        /// Runs one set of four statements in a fixed order (Unadj, IC, PB, Tot grids), chosen by
        /// QryType: "Alternative", "Phase" or "UpTo". Any other value runs nothing. Each statement
        /// is bound to the selected alternative name, the selected time-frame name, the development
        /// and the TIA, and is executed as a non-query.
        /// </summary>
        private void SelectQryExec(string QryType, long PhsID)
        {
            if (QryType == "Alternative")
            {
                //UnadjGrid
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryAltUnadjGrid.Parameters.Clear();
                // The alternative-level statements bind the development and TIA twice, once with
                // the _Ins names and once with plain names, and take no phase ID.
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryAltUnadjGrid.Parameters.AddWithValue("@pDevID_Ins", CurDev.ID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryAltUnadjGrid.Parameters.AddWithValue("@pTIA_ID_Ins", TiaProcessID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryAltUnadjGrid.Parameters.AddWithValue("@pAltName", ((DevExpress.Xpf.Editors.ComboBoxEditItem)this.cbAlternative.SelectedItem).Content);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryAltUnadjGrid.Parameters.AddWithValue("@pTFName", ((DevExpress.Xpf.Editors.ComboBoxEditItem)this.cbTimeFrame.SelectedItem).Content);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryAltUnadjGrid.Parameters.AddWithValue("@pDevID", CurDev.ID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryAltUnadjGrid.Parameters.AddWithValue("@pTIA_ID", TiaProcessID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryAltUnadjGrid.ExecuteNonQuery();

                //ICGrid
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryAltICGrid.Parameters.Clear();
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryAltICGrid.Parameters.AddWithValue("@pDevID_Ins", CurDev.ID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryAltICGrid.Parameters.AddWithValue("@pTIA_ID_Ins", TiaProcessID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryAltICGrid.Parameters.AddWithValue("@pAltName", ((DevExpress.Xpf.Editors.ComboBoxEditItem)this.cbAlternative.SelectedItem).Content);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryAltICGrid.Parameters.AddWithValue("@pTFName", ((DevExpress.Xpf.Editors.ComboBoxEditItem)this.cbTimeFrame.SelectedItem).Content);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryAltICGrid.Parameters.AddWithValue("@pDevID", CurDev.ID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryAltICGrid.Parameters.AddWithValue("@pTIA_ID", TiaProcessID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryAltICGrid.ExecuteNonQuery();

                //PBGrid
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryAltPBGrid.Parameters.Clear();
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryAltPBGrid.Parameters.AddWithValue("@pDevID_Ins", CurDev.ID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryAltPBGrid.Parameters.AddWithValue("@pTIA_ID_Ins", TiaProcessID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryAltPBGrid.Parameters.AddWithValue("@pAltName", ((DevExpress.Xpf.Editors.ComboBoxEditItem)this.cbAlternative.SelectedItem).Content);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryAltPBGrid.Parameters.AddWithValue("@pTFName", ((DevExpress.Xpf.Editors.ComboBoxEditItem)this.cbTimeFrame.SelectedItem).Content);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryAltPBGrid.Parameters.AddWithValue("@pDevID", CurDev.ID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryAltPBGrid.Parameters.AddWithValue("@pTIA_ID", TiaProcessID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryAltPBGrid.ExecuteNonQuery();

                //TotGrid
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryAltTotGrid.Parameters.Clear();
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryAltTotGrid.Parameters.AddWithValue("@pDevID_Ins", CurDev.ID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryAltTotGrid.Parameters.AddWithValue("@pTIA_ID_Ins", TiaProcessID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryAltTotGrid.Parameters.AddWithValue("@pAltName", ((DevExpress.Xpf.Editors.ComboBoxEditItem)this.cbAlternative.SelectedItem).Content);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryAltTotGrid.Parameters.AddWithValue("@pTFName", ((DevExpress.Xpf.Editors.ComboBoxEditItem)this.cbTimeFrame.SelectedItem).Content);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryAltTotGrid.Parameters.AddWithValue("@pDevID", CurDev.ID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryAltTotGrid.Parameters.AddWithValue("@pTIA_ID", TiaProcessID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryAltTotGrid.ExecuteNonQuery();
            }
            else if (QryType == "Phase")
            {
                //UnadjGrid
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryPhsUnadjGrid.Parameters.Clear();
                // The phase statements add @pPhsID to the alternative parameter set.
                // PopulateTotals passes the PhsID field here.
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryPhsUnadjGrid.Parameters.AddWithValue("@pDevID_Ins", CurDev.ID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryPhsUnadjGrid.Parameters.AddWithValue("@pTIA_ID_Ins", TiaProcessID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryPhsUnadjGrid.Parameters.AddWithValue("@pAltName", ((DevExpress.Xpf.Editors.ComboBoxEditItem)this.cbAlternative.SelectedItem).Content);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryPhsUnadjGrid.Parameters.AddWithValue("@pTFName", ((DevExpress.Xpf.Editors.ComboBoxEditItem)this.cbTimeFrame.SelectedItem).Content);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryPhsUnadjGrid.Parameters.AddWithValue("@pPhsID", PhsID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryPhsUnadjGrid.Parameters.AddWithValue("@pDevID", CurDev.ID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryPhsUnadjGrid.Parameters.AddWithValue("@pTIA_ID", TiaProcessID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryPhsUnadjGrid.ExecuteNonQuery();

                //ICGrid
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryPhsICGrid.Parameters.Clear();
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryPhsICGrid.Parameters.AddWithValue("@pDevID_Ins", CurDev.ID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryPhsICGrid.Parameters.AddWithValue("@pTIA_ID_Ins", TiaProcessID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryPhsICGrid.Parameters.AddWithValue("@pAltName", ((DevExpress.Xpf.Editors.ComboBoxEditItem)this.cbAlternative.SelectedItem).Content);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryPhsICGrid.Parameters.AddWithValue("@pTFName", ((DevExpress.Xpf.Editors.ComboBoxEditItem)this.cbTimeFrame.SelectedItem).Content);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryPhsICGrid.Parameters.AddWithValue("@pPhsID", PhsID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryPhsICGrid.Parameters.AddWithValue("@pDevID", CurDev.ID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryPhsICGrid.Parameters.AddWithValue("@pTIA_ID", TiaProcessID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryPhsICGrid.ExecuteNonQuery();

                //PBGrid
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryPhsPBGrid.Parameters.Clear();
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryPhsPBGrid.Parameters.AddWithValue("@pDevID_Ins", CurDev.ID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryPhsPBGrid.Parameters.AddWithValue("@pTIA_ID_Ins", TiaProcessID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryPhsPBGrid.Parameters.AddWithValue("@pAltName", ((DevExpress.Xpf.Editors.ComboBoxEditItem)this.cbAlternative.SelectedItem).Content);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryPhsPBGrid.Parameters.AddWithValue("@pTFName", ((DevExpress.Xpf.Editors.ComboBoxEditItem)this.cbTimeFrame.SelectedItem).Content);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryPhsPBGrid.Parameters.AddWithValue("@pPhsID", PhsID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryPhsPBGrid.Parameters.AddWithValue("@pDevID", CurDev.ID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryPhsPBGrid.Parameters.AddWithValue("@pTIA_ID", TiaProcessID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryPhsPBGrid.ExecuteNonQuery();

                //TotGrid
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryPhsTotGrid.Parameters.Clear();
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryPhsTotGrid.Parameters.AddWithValue("@pDevID_Ins", CurDev.ID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryPhsTotGrid.Parameters.AddWithValue("@pTIA_ID_Ins", TiaProcessID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryPhsTotGrid.Parameters.AddWithValue("@pAltName", ((DevExpress.Xpf.Editors.ComboBoxEditItem)this.cbAlternative.SelectedItem).Content);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryPhsTotGrid.Parameters.AddWithValue("@pTFName", ((DevExpress.Xpf.Editors.ComboBoxEditItem)this.cbTimeFrame.SelectedItem).Content);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryPhsTotGrid.Parameters.AddWithValue("@pPhsID", PhsID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryPhsTotGrid.Parameters.AddWithValue("@pDevID", CurDev.ID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryPhsTotGrid.Parameters.AddWithValue("@pTIA_ID", TiaProcessID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryPhsTotGrid.ExecuteNonQuery();
            }
            else if (QryType == "UpTo")
            {
                //UnadjGrid
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryUpToUnadjGrid.Parameters.Clear();
                // The UpTo statements take the same parameters as the phase statements but run the
                // qryUpTo commands on TdmTG.
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryUpToUnadjGrid.Parameters.AddWithValue("@pDevID_Ins", CurDev.ID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryUpToUnadjGrid.Parameters.AddWithValue("@pTIA_ID_Ins", TiaProcessID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryUpToUnadjGrid.Parameters.AddWithValue("@pAltName", ((DevExpress.Xpf.Editors.ComboBoxEditItem)this.cbAlternative.SelectedItem).Content);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryUpToUnadjGrid.Parameters.AddWithValue("@pTFName", ((DevExpress.Xpf.Editors.ComboBoxEditItem)this.cbTimeFrame.SelectedItem).Content);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryUpToUnadjGrid.Parameters.AddWithValue("@pPhsID", PhsID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryUpToUnadjGrid.Parameters.AddWithValue("@pDevID", CurDev.ID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryUpToUnadjGrid.Parameters.AddWithValue("@pTIA_ID", TiaProcessID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryUpToUnadjGrid.ExecuteNonQuery();

                //ICGrid
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryUpToICGrid.Parameters.Clear();
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryUpToICGrid.Parameters.AddWithValue("@pDevID_Ins", CurDev.ID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryUpToICGrid.Parameters.AddWithValue("@pTIA_ID_Ins", TiaProcessID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryUpToICGrid.Parameters.AddWithValue("@pAltName", ((DevExpress.Xpf.Editors.ComboBoxEditItem)this.cbAlternative.SelectedItem).Content);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryUpToICGrid.Parameters.AddWithValue("@pTFName", ((DevExpress.Xpf.Editors.ComboBoxEditItem)this.cbTimeFrame.SelectedItem).Content);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryUpToICGrid.Parameters.AddWithValue("@pPhsID", PhsID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryUpToICGrid.Parameters.AddWithValue("@pDevID", CurDev.ID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryUpToICGrid.Parameters.AddWithValue("@pTIA_ID", TiaProcessID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryUpToICGrid.ExecuteNonQuery();

                //PBGrid
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryUpToPBGrid.Parameters.Clear();
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryUpToPBGrid.Parameters.AddWithValue("@pDevID_Ins", CurDev.ID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryUpToPBGrid.Parameters.AddWithValue("@pTIA_ID_Ins", TiaProcessID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryUpToPBGrid.Parameters.AddWithValue("@pAltName", ((DevExpress.Xpf.Editors.ComboBoxEditItem)this.cbAlternative.SelectedItem).Content);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryUpToPBGrid.Parameters.AddWithValue("@pTFName", ((DevExpress.Xpf.Editors.ComboBoxEditItem)this.cbTimeFrame.SelectedItem).Content);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryUpToPBGrid.Parameters.AddWithValue("@pPhsID", PhsID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryUpToPBGrid.Parameters.AddWithValue("@pDevID", CurDev.ID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryUpToPBGrid.Parameters.AddWithValue("@pTIA_ID", TiaProcessID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryUpToPBGrid.ExecuteNonQuery();

                //TotGrid
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryUpToTotGrid.Parameters.Clear();
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryUpToTotGrid.Parameters.AddWithValue("@pDevID_Ins", CurDev.ID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryUpToTotGrid.Parameters.AddWithValue("@pTIA_ID_Ins", TiaProcessID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryUpToTotGrid.Parameters.AddWithValue("@pAltName", ((DevExpress.Xpf.Editors.ComboBoxEditItem)this.cbAlternative.SelectedItem).Content);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryUpToTotGrid.Parameters.AddWithValue("@pTFName", ((DevExpress.Xpf.Editors.ComboBoxEditItem)this.cbTimeFrame.SelectedItem).Content);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryUpToTotGrid.Parameters.AddWithValue("@pPhsID", PhsID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryUpToTotGrid.Parameters.AddWithValue("@pDevID", CurDev.ID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryUpToTotGrid.Parameters.AddWithValue("@pTIA_ID", TiaProcessID);
                SynchroDesktopSession.ProjectModel.DatabaseTG.qryUpToTotGrid.ExecuteNonQuery();
            }

        }

        /// <summary>
        /// Sets the land-use and totals column widths as fixed shares of the land-use grid's width
        /// minus 36. For example, an ActualWidth of 1036 gives 1000, so Code gets 50, Name 270,
        /// Units 70, Size 400 and each count column 70. Column 0 of the land-use grid is left as it
        /// is.
        /// </summary>
        private void SizeGrid()
        {
            // The cast truncates, so an ActualWidth of 1036.7 still gives 1000. The width is read
            // when the method runs, so it reflects the layout at that moment.
            int TotalWidth = (int)(dbgLandUse.ActualWidth - 36);

            // The seven land-use shares add up to 1.00 (0.05 + 0.27 + 0.07 + 0.40 + 3 × 0.07).
            // MidpointRounding.ToEven rounds exact halves to the nearest even integer.
            dbgLandUse.Columns[1].Width = Math.Round(Convert.ToDouble(TotalWidth *  .05), MidpointRounding.ToEven);  //Code
            dbgLandUse.Columns[2].Width = Math.Round(Convert.ToDouble(TotalWidth * .27), MidpointRounding.ToEven);  //Name
            dbgLandUse.Columns[3].Width = Math.Round(Convert.ToDouble(TotalWidth * .07), MidpointRounding.ToEven);  //Units
            dbgLandUse.Columns[4].Width = Math.Round(Convert.ToDouble(TotalWidth * .4), MidpointRounding.ToEven);  //Size	
            dbgLandUse.Columns[5].Width = Math.Round(Convert.ToDouble(TotalWidth * .07), MidpointRounding.ToEven);  //Entering
            dbgLandUse.Columns[6].Width = Math.Round(Convert.ToDouble(TotalWidth * .07), MidpointRounding.ToEven);  //Exiting	
            dbgLandUse.Columns[7].Width = Math.Round(Convert.ToDouble(TotalWidth * .07), MidpointRounding.ToEven);  //Total

            // The totals grid uses the same base width with shares 0.44, 0.35 and three times
            // 0.07, which also add up to 1.00, so its columns line up in overall width with the
            // land-use grid.
            dbgTotals.Columns[0].Width = Math.Round(Convert.ToDouble(TotalWidth * .44), MidpointRounding.ToEven);
            dbgTotals.Columns[1].Width = Math.Round(Convert.ToDouble(TotalWidth * .35), MidpointRounding.ToEven);
            dbgTotals.Columns[2].Width = Math.Round(Convert.ToDouble(TotalWidth * .07), MidpointRounding.ToEven);
            dbgTotals.Columns[3].Width = Math.Round(Convert.ToDouble(TotalWidth * .07), MidpointRounding.ToEven);
            dbgTotals.Columns[4].Width = Math.Round(Convert.ToDouble(TotalWidth * .07), MidpointRounding.ToEven);
        }
        #endregion
    }
}
