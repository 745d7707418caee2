/*
 * Moves network data between the active network and CSV text files, with a read and a write
 * handler for volumes, timings, phasings, lanes and layout, each on its own tab. Each handler
 * first calls SaveCtls to copy the scope and date/time controls into curI, curZone and the network
 * scenario. It then builds a file object, often with a TTextFilter, wraps reads in
 * BeginTrans/EndTrans, and reports recsDone in Panel1. refreshCtls works the other way, loading
 * file names from the network ini section and values from the scenario into the controls;
 * StartScan then opens the tab's file and fills the time, date and plan combos step by step
 * through ContinueScan. bSettingUp silences event handlers while code sets controls, and CallUp
 * must run first because it sets _project, which GetNet depends on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Versioning;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Dialogs;
using Microsoft.Win32;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.Interfaces;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models;
using StatsUnit;

namespace SynchroStudio.Synchro.Views
{
    public partial class SynDataListFrm :IDataAccView
    {
        /// <summary>
        /// Set when a scan adds a new time, date or plan name; UpdateCombos rebuilds the drop-down
        /// lists only while this is set, and clears it first.
        /// </summary>
        internal bool bCombosDirty;
        /// <summary>
        /// True when the volume scan walks many files through searchHandle (per-node or by-date
        /// styles); StopScan and ContinueScan only touch the enumerator when it is set.
        /// </summary>
        internal bool bScanMulti;
        /// <summary>
        /// True between startupScan and StopScan; ContinueScan does nothing and StopScan returns at
        /// once when it is false.
        /// </summary>
        internal bool bScanning;
        /// <summary>
        /// Guard raised while code itself sets controls (CallUp, refreshCtls), so the selection
        /// handlers and refreshCtls return instead of reacting to those programmatic changes.
        /// </summary>
        internal bool bSettingUp;
        /// <summary>
        /// Timing plan names found by a scan, kept sorted; filled through AddComment and shown in
        /// TimePlanCombo.
        /// </summary>
        internal TStringList commentList;
        /// <summary>
        /// Selected intersection id for the current scope, or 0 when the scope is a zone or the
        /// whole network; rebuilt by SaveCtls and copied into every filter.
        /// </summary>
        internal int curI;
        /// <summary>
        /// Zone name for the current scope; SaveCtls sets it to "%any%" unless the zone radio
        /// button is checked.
        /// </summary>
        internal string curZone = string.Empty;
        /// <summary>
        /// Distinct dates seen by the current scan, stored as DateTime ticks; feeds DateFrom,
        /// DateTo and DateWr.
        /// </summary>
        internal TIntegerValuesSortedList dateList = new();
        /// <summary>
        /// File object for the scan in progress, or null when none is open; StartScan creates it
        /// and StopScan disposes it.
        /// </summary>
        internal TSmartTextFile dataFile;
        /// <summary>
        /// Coordinate bounds used by LayoutReadClick to measure the spread of node positions; reset
        /// to the extreme int values before each layout read.
        /// </summary>
        internal int maxX;
        internal int maxY;
        internal int minX;
        internal int minY;
        internal SynProject _project;
        /// <summary>
        /// Layout read pass number, set to 1 through 4 before each ReadData of the same layout
        /// file.
        /// </summary>
        internal int nPass;
        /// <summary>
        /// Folder, with a trailing backslash, to which file names from searchHandle are joined
        /// during a multi-file scan.
        /// </summary>
        internal string scanPath = string.Empty;
        /// <summary>
        /// Tab whose file the running scan belongs to.
        /// </summary>
        internal TabItem scanPage;
        /// <summary>
        /// Enumerator over the files that match the volume file mask; StartScan opens the first
        /// match with it and ContinueScan moves on to later ones.
        /// </summary>
        internal IEnumerator<string> searchHandle;
        /// <summary>
        /// Start times found by the scan, feeding TimeFrom and TimeWr.
        /// </summary>
        internal TIntegerValuesSortedList timeList = new();
        /// <summary>
        /// End times (start plus duration) found by the scan, feeding TimeTo.
        /// </summary>
        internal TIntegerValuesSortedList timeList2 = new();
        /// <summary>
        /// Volume file layout now selected; it decides between a single file and a folder mask, and
        /// how file names are read.
        /// </summary>
        public TVolumeStyle volStyle;

        /// <summary>
        /// Shared by the four file pickers in SelTimeFileClick. OverwritePrompt is off, so picking
        /// an existing file raises no warning; the chosen file serves both the read and the write
        /// button of a tab.
        /// </summary>
        private SaveFileDialog SaveDialog1 = new()
        {
            DefaultExt = "dat",
            Filter = "Comma Separated (*.csv)|*.csv",
            Title = "Select Data File",
            OverwritePrompt = false
        };

        public string comment = string.Empty;
        

   
        //----------------------------------------------------------------------

        public SynDataListFrm()
        {
            InitializeComponent();
        }

        public SynDataListFrm(CoreNetwork a_net)
        {
        }

        //----------------------------------------------------------------------

        public void CloseButtonClick(object Sender, RoutedEventArgs e)
        {
            Close();
        }

        //----------------------------------------------------------------------

        public void FormClose(object Sender, CancelEventArgs e)
        {
            // Cancelling the close and hiding instead keeps this instance and its fields alive, so
            // CallUp can show the same window again.
            e.Cancel = true;
            Hide();
        }

      

        //----------------------------------------------------------------------

        public void FormCreate(object Sender, RoutedEventArgs e)
        {
            // Starts with no scan active and no data file open, so StopScan and StartScan begin
            // from a clean state.
            bScanning = false;
           dataFile = null;
           
        }


        //----------------------------------------------------------------------

        public void FormHide(object Sender)
        {
            // Passing false stores the controls into the scenario without deriving dataTime and
            // DataDate from the From fields.
            SaveCtls(false);
        }

        //----------------------------------------------------------------------     

        public void FormShow(object Sender)
        {
        }

        //----------------------------------------------------------------------


        public void LaneReadClick(object Sender, RoutedEventArgs e)
        {
            // Lane read: buffer per-node data in TempDat, read the file inside a transaction, then
            // apply the buffered data.
            TLaneFile TxFile = new TLaneFile(GetNet());

            // SaveCtls must run before SetRecordNames so that curI and curZone match the scope
            // radio buttons.
            SaveCtls(true);
            TxFile.SetRecordNames(curI, curZone);
            // Clears the per-node buffer for every node id so entries left from an earlier read
            // are not applied again.
            for (int n = 1; n <= GetNet().mMaxNodeId; n++) TxFile.TempDat[n] = null;
            GetNet().BeginTrans(true);
            TxFile.ReadData(LaneFile.Content.ToString(), 0);
            // recsDone is read before Dispose, since the count lives on the file object.
            int n1 = TxFile.recsDone;
            // DoTempDat runs after the whole file is read and before EndTrans, so the buffered
            // node data is applied inside the same transaction.
            TxFile.DoTempDat();
            TxFile.Dispose();
            GetNet().EndTrans();
            if (n1 > 0)
                Panel1.Content = ("Read Lanes, " + GrapHelpUnitUnit.dStr(n1) + " Records Read.");
            else Panel1.Content = ("Read Lanes, No Records Read.");
        }

        //----------------------------------------------------------------------

        public void LaneWriteClick(object Sender, RoutedEventArgs e)
        {
            // Lane write opens no transaction; the wait cursor is restored by the finally block
            // even when writing throws.
            int a = 0;
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                SaveCtls(true);
                TLaneFile TxFile = new TLaneFile(GetNet());
                TxFile.SetRecordNames(curI, curZone);
                // new() builds a default options object here; volWriteClick passes
                // eGroupBy.grpByInt instead.
                TxFile.WriteData(LaneFile.Content.ToString(), 0, new());
                a = TxFile.recsDone;
                TxFile.Dispose();
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }

            if (a > 0)
                Panel1.Content = ("Write Lanes, " + GrapHelpUnitUnit.dStr(a) + " Lane Records Written.");
            else Panel1.Content = ("Write Lanes, No Records Written.");
            // Reloads the tab's file name and scan from the ini and scenario after the write.
            refreshCtls(null);
        }

        //----------------------------------------------------------------------



        public void LayoutReadClick(object Sender, RoutedEventArgs e)
        {
            // Layout read runs four passes over the same file. Pass 1 fills TempDat with bAddInts
            // set and is followed by a coordinate-spread check. Passes 2 to 4 run inside a
            // transaction, and afterwards adjacency is made two-way.
            TTextFilter filt;
            filt = new TTextFilter();

            TLayoutFile TxFile = new TLayoutFile(GetNet());
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                SaveCtls(true);
                TextDataUnitUnit.clearFilter(ref filt);
                filt.curI = curI;
                filt.curZone = curZone;
                // bAddInts is set only for this read; the layout write leaves it at the
                // clearFilter value.
                filt.bAddInts = true;
                TxFile.SetFilter(filt);
                // TempDat is cleared up to MAX_NODE_ID here, not mMaxNodeId as in the other reads.
                for (int n = 1; n <= GrapHelpUnitUnit.MAX_NODE_ID; n++) TxFile.TempDat[n] = null;
                nPass = 1;
                // Bounds start inverted so the first node examined sets all four; maxX stays at
                // -int.MaxValue when nothing updates it.
                maxX = -int.MaxValue;
                maxY = -int.MaxValue;
                minX = int.MaxValue;
                minY = int.MaxValue;
                // Pass 1 runs before BeginTrans.
                TxFile.ReadData(LayoutFile.Content.ToString(), 0);
                for (int n = 1; n <= GetNet().mMaxNodeId; n++)
                {
                    CoreNode node = GetNet().NetNode(n);
                    if (node != null)
                    {
                        // Only nodes the file did not mark as included keep their current
                        // position, so only they add to the spread here.
                        if (TxFile.TempDat[n] == null || !TxFile.TempDat[n].bIncluded)
                        {
                            if (node.mCNodePoint.x > maxX) maxX = node.mCNodePoint.x;
                            if (node.mCNodePoint.y > maxY) maxY = node.mCNodePoint.y;
                            if (node.mCNodePoint.x < minX) minX = node.mCNodePoint.x;
                            if (node.mCNodePoint.y < minY) minY = node.mCNodePoint.y;
                        }
                    }
                }

                // The check runs only when some bounds were set. Example: minX 1000 and maxX
                // 250000 differ by 249000, above 200000, so the read stops; a spread of 150000
                // would pass.
                if (maxX > -int.MaxValue)
                    if (Math.Abs(maxX - minX) > 200000 || Math.Abs(maxY - minY) > 200000)
                    {
                        // The two messages differ only by unit system.
                        if (GetNet().mIsMetric)
                            SynchroDesktopSession.ProjectModel.ErrorLog.AddError("Read Layout", "Difference in coordinates exceeds 20 km");
                        else
                            SynchroDesktopSession.ProjectModel.ErrorLog.AddError("Read Layout", "Difference in coordinates exceeds 200,000 ft");

                        SynchroDesktopSession.ProjectModel.ErrorLog.AddError("Read Layout", "Operation aborted.");
                        SynchroDesktopSession.ProjectModel.ErrorLog.AddError("Read Layout", "To translate map, use translate map command");
                        SynchroDesktopSession.ProjectModel.ErrorLog.AddError("Read Layout", "or provide new coordinates for ALL nodes.");

                        Mouse.OverrideCursor = null;
                        TxFile.Dispose();
                        return;
                    }

                // Passes 2 to 4 change the network and are grouped in one transaction.
                GetNet().BeginTrans(true);
                nPass = 2;
                TxFile.ReadData(LayoutFile.Content.ToString(), 0);
                nPass = 3;
                TxFile.ReadData(LayoutFile.Content.ToString(), 0);
                nPass = 4;
                TxFile.ReadData(LayoutFile.Content.ToString(), 0);
                // recsDone after pass 4 is the count reported.
                int n1 = TxFile.recsDone;
                TxFile.Dispose();
                int maxApproach;
                // Adjacency repair: each node has approach slots 1 to 9. For every link from n to
                // n2 that n2 does not list back, either the link on n is dropped or n2 gains an
                // approach from n.
                for (int n = 1; n <= GetNet().mMaxNodeId; n++)
                {
                    if (GetNet().NetNode(n) != null)
                    {
                        for (int k = 1; k <= 9; k++)
                        {
                            int n2 = GetNet().NetNode(n).GetAdjacentNodeId(k);
                            if (n2 != 0)
                            {
                                bool isReverseFound = false;
                                for (int m = 1; m <= 9; m++)
                                    if (GetNet().NetNode(n2).GetAdjacentNodeId(m) == n)
                                        isReverseFound = true;
                                if (!isReverseFound)
                                {
                                    // maxApproach is the slot number from GetReverseApproachId(k).
                                    // When n is neither an intersection nor a bend and n2 already
                                    // holds a node in that slot, the link on n is removed;
                                    // otherwise n2 gets an approach from n.
                                    maxApproach = GetNet().NetNode(n).GetReverseApproachId(k);
                                    if (!GetNet().NetNode(n).IsIntersectionOrBend() &&
                                        maxApproach != 0 && GetNet().NetNode(n2).GetAdjacentNodeId(maxApproach) > 0)
                                        GetNet().NetNode(n).RemoveApproachFromNode(n2);
                                    else
                                        GetNet().NetNode(n2).AddApproachFromNode(n);
                                }
                            }
                        }
                    }
                }

                // Records NET_CHANGED_NEW_OR_OLD in the network's current changes before the
                // transaction closes.
                GetNet().AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum>(NetworkChangeEnumsSetEnum.NET_CHANGED_NEW_OR_OLD));
                GetNet().EndTrans();
                if (n1 > 0)
                    Panel1.Content = ("Read Layout, " + GrapHelpUnitUnit.dStr(n1) + " Records Read.");
                else
                    Panel1.Content = ("Read Layout, No Records Read.");
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        //----------------------------------------------------------------------     

        public void LayoutWriteClick(object Sender, RoutedEventArgs e)
        {
            // Layout write uses the same scope filter as the read, but without bAddInts.
            TTextFilter filt;
            filt = new TTextFilter();
            Mouse.OverrideCursor = Cursors.Wait;
            int a;
            try
            {
                SaveCtls(true);
                TLayoutFile TxFile = new TLayoutFile(GetNet());
                TextDataUnitUnit.clearFilter(ref filt);
                filt.curI = curI;
                filt.curZone = curZone;
                TxFile.SetFilter(filt);
                TxFile.WriteData(LayoutFile.Content.ToString(), 0, new());
                a = TxFile.recsDone;
                TxFile.Dispose();
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }

            if (a > 0)
                Panel1.Content = ("Write Layout, " + GrapHelpUnitUnit.dStr(a) + " Layout Records Written.");
            else Panel1.Content = ("Write Layout, No Records Written.");
            refreshCtls(null);
        }

        //----------------------------------------------------------------------

        public void PhaseReadClick(object Sender, RoutedEventArgs e)
        {
            // Phase read keeps each signal's offset across the rebuild. TempDat holds the offset
            // before reading, the file may mark nodes for cycle recalculation, and the offset is
            // applied again afterwards.
            TPhasingFile TxFile = new TPhasingFile(GetNet());
            SaveCtls(true);
            TxFile.SetRecordNames(curI, curZone);

            for (int n = 1; n <= GetNet().mMaxNodeId; n++)
            {
                TxFile.TempDat[n] = null;
                // Only CoreSignal nodes get a buffer entry; other nodes stay null.
                if (GetNet().NetNode(n) is CoreSignal)
                {
                    TxFile.TempDat[n] = new();
                    // The current time plan offset is saved so it can be restored after the cycle
                    // is recomputed.
                    TxFile.TempDat[n].offset = ((SynTimePlan)GetNet().NetNode(n).GetTimePlan()).GetTimePlanOffset();
                }
            }

            GetNet().BeginTrans(true);
            TxFile.ReadData(PhaseFile.Content.ToString(), 0);
            int n1 = TxFile.recsDone;
            for (int n = 1; n <= GetNet().mMaxNodeId; n++)
            {
                // Only nodes whose buffer was flagged bCalcCycle during the read are rebuilt.
                if (TxFile.TempDat[n] != null && TxFile.TempDat[n].bCalcCycle)
                {
                    CoreNode node = GetNet().NetNode(n);
                    if (node != null)
                    {
                        var timeplan = (SynTimePlan)node.GetTimePlan();
                        // Order matters: dynamic phases are set, then the cycle, then the saved
                        // offset is applied to the new cycle.
                        timeplan.setDynPhases();
                        timeplan.SetCYcle();
                        timeplan.SetOffsetForInt(TxFile.TempDat[n].offset);
                    }
                }

                // Each buffer entry is released once processed, whether or not it was rebuilt.
                TxFile.TempDat[n] = null;
            }

            TxFile.Dispose();
            GetNet().EndTrans();
            if (n1 > 0)
                Panel1.Content = ("Read Phasings, " + GrapHelpUnitUnit.dStr(n1) + " Records Read.");
            else Panel1.Content = ("Read Phasings, No Records Read.");
        }

        //----------------------------------------------------------------------

        public void PhaseWriteClick(object Sender, RoutedEventArgs e)
        {
            int a = 0;
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                SaveCtls(true);
                TPhasingFile TxFile = new TPhasingFile(GetNet());
                TxFile.SetRecordNames(curI, curZone);
                TxFile.WriteData(PhaseFile.Content.ToString(), 0, new());
                a = TxFile.recsDone;
                TxFile.Dispose();
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }

            if (a > 0)
                Panel1.Content = ("Write Phasings, " + GrapHelpUnitUnit.dStr(a) + " Phasing Records Written.");
            else Panel1.Content = ("Write Phasings, No Records Written.");
            refreshCtls(null);
        }


        /// <summary>
        /// One handler serves the four Select buttons: Sender picks the label to prefill and the
        /// ini key to store under. The keys TimeFile, PhaseFile, LaneFile and LayoutFile are the
        /// ones refreshCtls reads back with its defaults.
        /// </summary>
        public void SelTimeFileClick(object Sender, RoutedEventArgs e)
        {
            string fn = string.Empty;
            string s = string.Empty;
            if (Sender == SelTimeFile)
            {
                fn = TimingFile.Content.ToString();
                SaveDialog1.Title = "Select File for Timing Data";
            }
            else if (Sender == SelPhaseFile)
            {
                fn = PhaseFile.Content.ToString();
                SaveDialog1.Title = "Select File for Phasing Data";
            }
            else if (Sender == SelLaneFile)
            {
                fn = LaneFile.Content.ToString();
                SaveDialog1.Title = "Select File for Lane Data";
            }

            else if (Sender == SelLayoutFile)
            {
                fn = LayoutFile.Content.ToString();
                SaveDialog1.Title = "Select File for Layout Data";
            }


            SaveDialog1.FileName = fn;
            // Cancelling the dialog leaves the label and the ini unchanged.
            if (!SaveDialog1.ShowDialog(this).GetValueOrDefault(false)) return;

            if (Sender == SelTimeFile)
            {
                TimingFile.Content = SaveDialog1.FileName;
                s = "TimeFile";
            }
            else if (Sender == SelPhaseFile)
            {
                PhaseFile.Content = SaveDialog1.FileName;
                s = "PhaseFile";
            }
            else if (Sender == SelLaneFile)
            {
                LaneFile.Content = SaveDialog1.FileName;
                s = "LaneFile";
            }

            else if (Sender == SelLayoutFile)
            {
                LayoutFile.Content = SaveDialog1.FileName;
                s = "LayoutFile";
            }

            // The chosen name is saved in the network's ini section at once, so refreshCtls shows
            // it next time.
            ISimSettings Ini = GetNet().project.CreateNetIniFileObject();
            Ini.WriteString(SynDataListFrmUnit.DataSect, s, SaveDialog1.FileName.ToString());
            Ini.Dispose();
            // SaveCtls(false) and then refreshCtls reload the tab, which on the timing tab
            // restarts the scan on the new file.
            SaveCtls(false);
            refreshCtls(null);
        }

        //----------------------------------------------------------------------

        public void StyleRdClick(object Sender, SelectionChangedEventArgs e)
        {
            // refreshCtls sets StyleRd.SelectedIndex with bSettingUp raised, so this returns
            // instead of saving and refreshing again.
            if (bSettingUp) return;
            SaveCtls(false);
            refreshCtls(null);
        }

        //----------------------------------------------------------------------

        public void TabbedNotebook1Change(object Sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles up from ComboBoxes inside the tabs; only events raised by
            // the TabControl itself count as a tab change.
            if (e.OriginalSource is TabControl)
            {
                if (bSettingUp) return;
                refreshCtls(TabbedNotebook1.SelectedItem as TabItem);
                // Stores the zero-based index of the selected tab in dataCurPage.
                for (int n = 0; n <= TabbedNotebook1.Items.Count - 1; n++)
                {
                    if (TabbedNotebook1.Items[n] == TabbedNotebook1.SelectedItem) GetNet().dataCurPage = (short)n;
                }
            }
        }

        //----------------------------------------------------------------------


        public void TabbedNotebook1Changing(object Sender, ref bool AllowChange)
        {
            // Saves the page being left before the switch, unless setup is in progress.
            if (bSettingUp) return;
            SaveCtls(false);
        }

        //----------------------------------------------------------------------


        public void TimeReadClick(object Sender, RoutedEventArgs e)
        {
            // Timing read filters by scope and by the plan name from TimePlanCombo, in upper case.
            TTextFilter filt;
            filt = new TTextFilter();

            TTimingFile TxFile = new TTimingFile(GetNet(), this);
            SaveCtls(true);
            TextDataUnitUnit.clearFilter(ref filt);
            filt.curI = curI;
            filt.curZone = curZone;
            filt.planID = TimePlanCombo.Text.ToUpper();
            TxFile.SetFilter(filt);
            GetNet().BeginTrans(true);
            TxFile.ReadData(TimingFile.Content.ToString(), 0);
            int n = TxFile.recsDone;
            TxFile.Dispose();
            GetNet().EndTrans();
            if (n > 0)
                Panel1.Content = ("Read Timings, " + GrapHelpUnitUnit.dStr(n) + " Intersections's Timing Read.");
            else Panel1.Content = ("Read Timings, No Intersections Read.");
        }

        //----------------------------------------------------------------------

        public void TimeWriteClick(object Sender, RoutedEventArgs e)
        {
            // An empty plan name stops the write before any file is touched, logging an error
            // instead.
            string s = TimePlanCombo.Text.ToUpper();
            TTextFilter filt;
            filt = new TTextFilter();
            if (s == string.Empty)
            {
                SynchroDesktopSession.ProjectModel.ErrorLog.AddError("Write Timing", "Must specify timing plan, try again.");
                return;
            }

            Mouse.OverrideCursor = Cursors.Wait;
            int n;
            try
            {
                SaveCtls(true);
                TTimingFile TxFile = new TTimingFile(GetNet(), this);
                TextDataUnitUnit.clearFilter(ref filt);
                filt.curI = curI;
                filt.curZone = curZone;
                filt.planID = TimePlanCombo.Text.ToUpper();
                TxFile.SetFilter(filt);
                TxFile.WriteData(TimingFile.Content.ToString(), 0, new());
                n = TxFile.recsDone;
                TxFile.Dispose();
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }

            if (n > 0)
                Panel1.Content = ("Write Timings, " + GrapHelpUnitUnit.dStr(n) + " Intersections's Timing Written.");
            else Panel1.Content = ("Write Timings, No Intersections Written.");
            refreshCtls(null);
        }

        //----------------------------------------------------------------------

        public void VolRdFileClick(object Sender, RoutedEventArgs e)
        {
            // Picks a file or folder for the current volStyle; on success the style and its file
            // name are stored in the ini and the tab is refreshed.
            string folder = VolumeFileRd.Content.ToString();
            if (SelectVolumeFile(ref folder, volStyle))
            {
                ISimSettings Ini = GetNet().project.CreateNetIniFileObject();
                StyleRd.SelectedIndex = (int)volStyle;
                Ini.WriteString(SynDataListFrmUnit.DataSect, "VolStyle", ((int)volStyle).ToString());
                // The name is stored together with volStyle; refreshCtls reads it back through
                // VolumeDataFilename for the same style.
                SynDataCoreModel.VolumeSaveDataFilename(Ini, SynDataListFrmUnit.DataSect, volStyle, folder);
                Ini.Dispose();
                refreshCtls(null);
            }
        }

        /// <summary>
        /// Volume read: builds a filter from the scenario's time, date and day-of-week settings,
        /// then reads one file or every file matching a mask. It then applies the data to each
        /// intersection and reports per-file counts and missing nodes in an error window.
        /// </summary>
        public void VolReadClick(object Sender, RoutedEventArgs e)
        {
            SynErrorMemoFrm ErrorCheckFrm = SynErrorMemoFrm.InitErrorCheckWindow(this, "Synchro Volume: Errors and Warnings", "", true);
            int recordsRead = 0;
            TVolumeFile TxFile = null;
            int nodesInNetwork = 0, nodesWithVolumes = 0;
            TTextFilter filt;
            filt = new();
            bool somethingWasRead = false;
            string fn;
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                SaveCtls(true);
                TextDataUnitUnit.clearFilter(ref filt);
                filt.curI = curI;
                filt.curZone = curZone;
                // Time bounds apply only when dataTimeFrom is set (not negative); with no end,
                // time2 defaults to 9999, so everything from the start onward passes.
                if (GetNet().networkScenario.dataTimeFrom >= 0)
                {
                    filt.time1 = GetNet().networkScenario.dataTimeFrom;
                    filt.time2 = 9999;
                    if (GetNet().networkScenario.dataTimeTo >= 0) filt.time2 = GetNet().networkScenario.dataTimeTo;
                }

                // Dates are compared as ticks; a start date with no end makes date2 equal date1,
                // so only that date passes.
                if (GetNet().networkScenario.dataDateFrom.ToOADate() >= 0)
                {
                    filt.date1 = GetNet().networkScenario.dataDateFrom.Ticks;
                    filt.date2 = filt.date1;
                    if (GetNet().networkScenario.dataDateTo.ToOADate() >= 0)
                        filt.date2 = GetNet().networkScenario.dataDateTo.Ticks;
                }

                // Day letters are S Sunday, M Monday, T Tuesday, W Wednesday, H Thursday, F Friday
                // and A Saturday, matched in any case and anywhere in the text. Example: "MTWHF"
                // gives Monday to Friday.
                filt.dow = new();
                if (GetNet().networkScenario.dataDOW != string.Empty)
                {
                    if (GetNet().networkScenario.dataDOW.ToUpper().IndexOf("S") + 1 > 0)
                        filt.dow = filt.dow + new SetOf<DayOfWeek>(DayOfWeek.Sunday);
                    if (GetNet().networkScenario.dataDOW.ToUpper().IndexOf("M") + 1 > 0)
                        filt.dow = filt.dow + new SetOf<DayOfWeek>(DayOfWeek.Monday);
                    if (GetNet().networkScenario.dataDOW.ToUpper().IndexOf("T") + 1 > 0)
                        filt.dow = filt.dow + new SetOf<DayOfWeek>(DayOfWeek.Tuesday);
                    if (GetNet().networkScenario.dataDOW.ToUpper().IndexOf("W") + 1 > 0)
                        filt.dow = filt.dow + new SetOf<DayOfWeek>(DayOfWeek.Wednesday);
                    if (GetNet().networkScenario.dataDOW.ToUpper().IndexOf("H") + 1 > 0)
                        filt.dow = filt.dow + new SetOf<DayOfWeek>(DayOfWeek.Thursday);
                    if (GetNet().networkScenario.dataDOW.ToUpper().IndexOf("F") + 1 > 0)
                        filt.dow = filt.dow + new SetOf<DayOfWeek>(DayOfWeek.Friday);
                    if (GetNet().networkScenario.dataDOW.ToUpper().IndexOf("A") + 1 > 0)
                        filt.dow = filt.dow + new SetOf<DayOfWeek>(DayOfWeek.Saturday);
                    // A set holding all seven days is turned back into an empty set, which the
                    // by-date loop treats as no day filter.
                    if (filt.dow == new SetOf<DayOfWeek>(DayOfWeek.Sunday, DayOfWeek.Monday, DayOfWeek.Tuesday, DayOfWeek.Wednesday,
                            DayOfWeek.Thursday, DayOfWeek.Friday, DayOfWeek.Saturday))
                        filt.dow = new();
                }

                TxFile = new TVolumeFile(GetNet(), this);
                TxFile.SetFilter(filt);
                // Clears the per-node volume buffer; after reading, a null entry means the node
                // received no data.
                for (int n = 1; n <= GrapHelpUnitUnit.MAX_NODE_ID; n++) TxFile.VolDat[n] = null;
                fn = VolumeFileRd.Content.ToString();
                GetNet().BeginTrans(true);
                // A TMC-style source is one file; the other styles treat fn as a folder plus a
                // file mask and read each match.
                if (volStyle == TVolumeStyle.vsTMC)
                {
                    somethingWasRead = true;
                    TxFile.ReadData(fn, 0);
                    ErrorCheckFrm.ErrorCheck.AddError(CommonConstants.SIM_INFO_LOG, 0,
                        "Read Volumes, file:" + fn + "  " + GrapHelpUnitUnit.dStr(TxFile.recsDone) +
                        " Records read.");
                    recordsRead = recordsRead + TxFile.recsDone;
                }
                else
                {
                    try
                    {
                        // SplitPath separates the folder from the mask, such as V*.CSV, that
                        // EnumerateFiles matches within it.
                        var (dir, file) = FileOperationsUnit.SplitPath(fn);
                        var fileNames = Directory.EnumerateFiles(dir, file);
                        foreach (var folderFile in fileNames)
                        {
                            var include = true;
                            // Any match counts as found, even if the filters below skip it.
                            somethingWasRead = true;
                            int nodeNum = 0;
                            long dayDateAsTicks = 0;
                            // By-date files take their date from the file name. A negative value
                            // excludes the file, as does a date outside date1..date2 (each bound
                            // applied only when non-negative) or a weekday outside a non-empty dow
                            // set.
                            if (volStyle == TVolumeStyle.vsByDateCSV)
                            {
                                dayDateAsTicks = TextDataUnitUnit.GetDateTicksFromFileName(Path.GetFileName(folderFile));
                                if (dayDateAsTicks < 0) include = false;
                                if (TxFile.filter.date1 >= 0 && dayDateAsTicks < TxFile.filter.date1)
                                    include = false;
                                if (TxFile.filter.date2 >= 0 && dayDateAsTicks > TxFile.filter.date2)
                                    include = false;
                                if (TxFile.filter.dow != new SetOf<DayOfWeek>())
                                {
                                    if (!TxFile.filter.dow.Contains(new DateTime(dayDateAsTicks).DayOfWeek))
                                        include = false;
                                }
                            }
                            else if (volStyle == TVolumeStyle.vsCSV)
                            {
                                // Per-node files take the node number from the file name, and
                                // files for nodes not marked in mNodeIsSelected are skipped.
                                nodeNum = TextDataUnitUnit.IntFromFileName(Path.GetFileName(folderFile));
                                if (!TxFile.mNodeIsSelected[nodeNum]) include = false;
                            }

                            if (include)
                            {
                                // ReadData receives the node number and the date ticks, each 0
                                // when the style does not set it.
                                TxFile.ReadData(folderFile, nodeNum, dayDateAsTicks);
                                ErrorCheckFrm.ErrorCheck.AddError(CommonConstants.SIM_INFO_LOG, 0,
                                    "Read Volumes, file:" + folderFile + "  " +
                                    GrapHelpUnitUnit.dStr(TxFile.recsDone) + " Records read.");
                                // recordsRead adds up recsDone of each file, so the final figure
                                // is the total over all files.
                                recordsRead = recordsRead + TxFile.recsDone;
                            }
                        }

                        if (!somethingWasRead)
                        {
                            ErrorCheckFrm.ErrorCheck.AddError(CommonConstants.SIM_INFO_LOG, 0,
                                "Read Volumes, file not found in " + fn);
                        }
                    }
                    catch
                    {
                        // Any exception from splitting, enumerating or reading lands here;
                        // somethingWasRead keeps its value, so data already read is still applied
                        // below.
                        ErrorCheckFrm.ErrorCheck.AddError(CommonConstants.SIM_INFO_LOG, 0,
                            "Invalid file or folder " + fn);
                    }
                }

                // Skipped entirely when no file was found, leaving intersections untouched.
                if (somethingWasRead)
                {
                    for (int n = 1; n <= GetNet().mMaxNodeId; n++)
                    {
                        CoreNode nd = GetNet().NetNode(n);
                        // Only intersections are counted toward the "n of m" summary.
                        if (nd != null && nd.IsIntersection())
                        {
                            nodesInNetwork = nodesInNetwork + 1;
                            if (TxFile.VolDat[n] == null)
                            {
                                // Missing data is reported only for intersections inside the
                                // current zone or intersection scope.
                                if (GetNet().IsIntInScope(n, curZone, curI))
                                    ErrorCheckFrm.ErrorCheck.AddError(CommonConstants.SIM_READ_VOLUMES_LOG, 0,
                                        "Read Volumes, No data.", n);
                            }
                            else
                            {
                                nodesWithVolumes = nodesWithVolumes + 1;
                                // dataPercentile packs two settings: the low four bits hold the
                                // read method index and bit 16 the PHF option. Example: 19 gives
                                // method 3 with PHF on.
                                TxFile.VolDat[n].SetIntData(nd, GetNet().networkScenario.dataPercentile & 15,
                                    (GetNet().networkScenario.dataPercentile & 16) != 0, ErrorCheckFrm.ErrorCheck);
                            }
                        }
                    }
                }

                TxFile.Dispose();
                GetNet().EndTrans();
                if (recordsRead > 0)
                    Panel1.Content = ("Read Volumes, " + GrapHelpUnitUnit.dStr(nodesWithVolumes) + " of " +
                                      GrapHelpUnitUnit.dStr(nodesInNetwork) + " Intersections's Read. " +
                                      GrapHelpUnitUnit.dStr(recordsRead) + " Records.");
                else Panel1.Content = ("Read Volumes, No Intersections Read.");
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        //----------------------------------------------------------------------

        public void volWriteClick(object Sender, RoutedEventArgs e)
        {
            // Volume write exports one time slice, so the scenario must hold both a date and a
            // time.
            TTextFilter filt;
            filt = new TTextFilter();
            // anErrorOccured stays true while both checks pass; either missing value clears it,
            // and the method returns after both messages are logged.
            bool anErrorOccured = true;
            SaveCtls(true);
            // A date before the OLE Automation base means no date was chosen; SaveCtls stores
            // FromOADate(-1) for that case.
            if (GetNet().networkScenario.DataDate < DateTime.FromOADate(0))
            {
                SynchroDesktopSession.ProjectModel.ErrorLog.AddError("Write Volumes", "Must specify date, try again.");
                anErrorOccured = false;
            }

            if (GetNet().networkScenario.dataTime < 0)
            {
                SynchroDesktopSession.ProjectModel.ErrorLog.AddError("Write Volumes", "Must specify time, try again.");
                anErrorOccured = false;
            }

            if (!anErrorOccured)
            {
                return;
            }

            Mouse.OverrideCursor = Cursors.Wait;
            int n;
            try
            {
                TVolumeFile TxFile = new TVolumeFile(GetNet(), this);
                TextDataUnitUnit.clearFilter(ref filt);
                filt.curI = curI;
                filt.curZone = curZone;
                // Date bounds here are whole OLE Automation day numbers, truncated, with start and
                // end on the same day; time1 and time2 are both the single dataTime with a
                // duration of 60.
                filt.date1 = (int)Math.Truncate(GetNet().networkScenario.DataDate.ToOADate());
                filt.date2 = (int)Math.Truncate(GetNet().networkScenario.DataDate.ToOADate());
                filt.time1 = GetNet().networkScenario.dataTime;
                filt.time2 = GetNet().networkScenario.dataTime;
                filt.duration = 60;
                TxFile.SetFilter(filt);
                string fn = VolWrFileLbl.Content.ToString();
                // Grouping by intersection is requested for this write.
                TxFile.WriteData(fn, 0, new(eGroupBy.grpByInt));
                n = TxFile.recsDone;
                TxFile.Dispose();
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }

            refreshCtls(null);
            if (n > 0)
                Panel1.Content = ("Write Volumes, " + GrapHelpUnitUnit.dStr(n) + " Intersections's Volume Written.");
            else Panel1.Content = ("Write Volumes, No Intersections Written.");
        }

        //----------------------------------------------------------------------

        public void wrVolClickClick(object Sender, RoutedEventArgs e)
        {
            // The write target is always picked as a single file, since SelectVolumeFile is called
            // with vsTMC, and the name is saved under that style.
            string fn = VolWrFileLbl.Content.ToString();
            if (SelectVolumeFile(ref fn, TVolumeStyle.vsTMC))
            {
                ISimSettings Ini = GetNet().project.CreateNetIniFileObject();
                SynDataCoreModel.VolumeSaveDataFilename(Ini, SynDataListFrmUnit.DataSect, TVolumeStyle.vsTMC, fn);
                Ini.Dispose();
                refreshCtls(null);
            }
        }

        // ---------------------------------------------------------------------

        private void DateWrDP_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Copies the picked date into the DateWr text as a short date and into DowWr as an
                // abbreviated day name; exceptions are absorbed by marking the event handled.
                if (DateWrDP.SelectedDate.HasValue)
                {
                    DateWr.Text = DateWrDP.SelectedDate.Value.ToString("d");
                    DowWr.Content = DateWrDP.SelectedDate.Value.ToString("ddd");
                }
            }
            catch (Exception)
            {
                e.Handled = true;
            }
        }

        // ---------------------------------------------------------------------

        private void DateWr_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Setting DateWrDP.SelectedDate raises DateWrDP_SelectedDateChanged, which writes
                // the formatted text back and keeps both controls in step.
                if (DateWr.SelectedValue != null) DateWrDP.SelectedDate = DateTime.Parse(DateWr.SelectedValue.ToString());
            }
            catch (Exception)
            {
                e.Handled = true;
            }
        }


        private SynNetwork GetNet()
        {
            // All network access goes through the active network of _project, so CallUp must set
            // _project before any handler runs.
            return _project.ActiveNetwork;
        }

        /// <summary>
        /// Loads the given tab (or the selected one when null) from the ini section and the network
        /// scenario, and restarts the scan on tabs that show scanned values.
        /// </summary>
        private void refreshCtls(TabItem newTab)
        {
            if (bSettingUp) return;
            if (newTab == null) newTab = TabbedNotebook1.SelectedItem as TabItem;
            string s;
            ISimSettings Ini = GetNet().project.CreateNetIniFileObject();
            if (ReferenceEquals(newTab, ReadVolSht) || ReferenceEquals(newTab, WriteVolSht))
            {
                // The read tab takes its style from the ini key VolStyle; the write tab always
                // uses style 0.
                volStyle = (TVolumeStyle)Ini.ReadInteger(SynDataListFrmUnit.DataSect, "VolStyle", 0);
                if (ReferenceEquals(newTab, WriteVolSht)) volStyle = 0;
                // bSettingUp stops StyleRdClick from saving and refreshing while the index is set
                // here.
                bSettingUp = true;
                StyleRd.SelectedIndex = (int)volStyle;

                
                bSettingUp = false;
                // Both file labels get the name stored for the current style.
                s = SynDataCoreModel.VolumeDataFilename(Ini, SynDataListFrmUnit.DataSect, volStyle);
                VolumeFileRd.Content = s;
                VolWrFileLbl.Content = s;

                // The low four bits of dataPercentile give the method index; a value the combo
                // cannot show leaves -1, which is reset to the first item.
                ReadVolMethod.SelectedIndex = GetNet().networkScenario.dataPercentile & 15;
                if (ReadVolMethod.SelectedIndex == -1) ReadVolMethod.SelectedIndex = 0;
                // Bit 16 of dataPercentile drives the PHF check box; SaveCtls writes it back the
                // same way.
                PHFSet.IsChecked = (GetNet().networkScenario.dataPercentile & 16) == 16;
                DayofWeekCmb.Text = GetNet().networkScenario.dataDOW;
                // Negative times, and dates before the OLE Automation base, mean not set and show
                // as empty text.
                if (GetNet().networkScenario.dataTimeFrom >= 0)
                    TimeFrom.Text = GrapHelpUnitUnit.FormatTimeEx(GetNet().networkScenario.dataTimeFrom);
                else TimeFrom.Text = string.Empty;
                if (GetNet().networkScenario.dataTimeTo >= 0)
                    TimeTo.Text = GrapHelpUnitUnit.FormatTimeEx(GetNet().networkScenario.dataTimeTo);
                else TimeTo.Text = string.Empty;
                if (GetNet().networkScenario.dataDateFrom >= DateTime.FromOADate(0))
                    DateFrom.Text = GetNet().networkScenario.dataDateFrom.ToString("d");
                else DateFrom.Text = string.Empty;
                if (GetNet().networkScenario.dataDateTo >= DateTime.FromOADate(0))
                    DateTo.Text = GetNet().networkScenario.dataDateTo.ToString("d");
                else DateTo.Text = string.Empty;
                if (GetNet().networkScenario.dataTime >= 0)
                    TimeWr.Text = GrapHelpUnitUnit.FormatTimeEx(GetNet().networkScenario.dataTime);
                else TimeWr.Text = string.Empty;
                if (GetNet().networkScenario.DataDate.ToOADate() >= 0)
                {
                    DateWrDP.SelectedDate = GetNet().networkScenario.DataDate;
                    DateWr.Text = GetNet().networkScenario.DataDate.ToString("d");
                    DowWr.Content = GetNet().networkScenario.DataDate.ToString("ddd");
                }
                else
                {
                    DateWrDP.SelectedDate = null;
                    DateWr.Text = string.Empty;
                    DowWr.Content = string.Empty;
                }

                // Clears the status before StartScan fills the combo lists again from the file.
                SetStatus(string.Empty);
                StartScan();
            }
            else if (ReferenceEquals(newTab, TimingSht))
            {
                // Each of the other tabs reads its file name from the ini, using the default shown
                // when the key is missing.
                s = Ini.ReadString(SynDataListFrmUnit.DataSect, "TimeFile", "TIMING.CSV");
                TimingFile.Content = s;
                TimePlanCombo.Text = GetNet().networkScenario.dataTiming;
                StartScan();
            }
            else if (ReferenceEquals(newTab, PhaseSht))
            {
                s = Ini.ReadString(SynDataListFrmUnit.DataSect, "PhaseFile", "PHASING.CSV");
                PhaseFile.Content = s;
            }
            else if (ReferenceEquals(newTab, LaneSht))
            {
                s = Ini.ReadString(SynDataListFrmUnit.DataSect, "LaneFile", "LANES.CSV");
                LaneFile.Content = s;
            }
            else if (ReferenceEquals(newTab, LayoutSht))
            {
                s = Ini.ReadString(SynDataListFrmUnit.DataSect, "LayoutFile", "LAYOUT.CSV");
                LayoutFile.Content = s;
            }

            Ini.Dispose();
        }

        /// <summary>
        /// Copies the scope and tab controls into curI, curZone and the network scenario. With
        /// bDoIt true (before a read or write) it also derives dataTime and DataDate from the From
        /// fields; with false it only stores the fields.
        /// </summary>
        private void SaveCtls(bool bDoIt)
        {
            // Zone scope uses the zone list text; the other scopes match any zone with "%any%".
            if (ZoneRad.IsChecked.Value)
                curZone = ZoneList.Text;
            else curZone = "%any%";
            // The network's current zone is kept for both zone and intersection scope, and cleared
            // for whole-network scope.
            if (ZoneRad.IsChecked == true || IntRad.IsChecked == true)
                GetNet().mNetworkCurZone = ZoneList.Text;
            else GetNet().mNetworkCurZone = string.Empty;
            if (IntRad.IsChecked.Value)
                curI = SynchroStudio.Common.SupportClasses.NetworkUIExtensions.FindIntSel(GetNet(), IntList);
            else curI = 0;

            ISimSettings Ini = GetNet().project.CreateNetIniFileObject();
            if (ReferenceEquals(TabbedNotebook1.SelectedItem, ReadVolSht))
            {
                // Empty time text is stored as -1, meaning not set.
                if (TimeFrom.Text == string.Empty) GetNet().networkScenario.dataTimeFrom = -1;
                else GetNet().networkScenario.dataTimeFrom = (short)GrapHelpUnitUnit.StringToTimeAMPM(TimeFrom.Text);
                if (TimeTo.Text == string.Empty) GetNet().networkScenario.dataTimeTo = -1;
                else GetNet().networkScenario.dataTimeTo = (short)GrapHelpUnitUnit.StringToTimeAMPM(TimeTo.Text);
                // dataTime follows dataTimeFrom only when From is set and no more than 120 past
                // To. Example: From 480 and To 420 give 480 <= 540, so dataTime becomes 480; From
                // 600 with To 420 leaves it unchanged.
                if (bDoIt && GetNet().networkScenario.dataTimeFrom <= GetNet().networkScenario.dataTimeTo + 120 &&
                    GetNet().networkScenario.dataTimeFrom >= 0)
                {
                    GetNet().networkScenario.dataTime = GetNet().networkScenario.dataTimeFrom;
                    GetNet().networkScenario.dataTimeDisp = GetNet().networkScenario.dataTime;
                }

                // Empty or unparsable date text stores FromOADate(-1), the not-set marker that is
                // tested elsewhere with ToOADate() >= 0.
                if (DateFrom.Text == string.Empty)
                    GetNet().networkScenario.dataDateFrom = DateTime.FromOADate(-1);
                else
                    try
                    {
                        GetNet().networkScenario.dataDateFrom = DateTime.Parse(DateFrom.Text);
                    }
                    catch (Exception)
                    {
                        GetNet().networkScenario.dataDateFrom = DateTime.FromOADate(-1);
                    }

                if (DateTo.Text == string.Empty) GetNet().networkScenario.dataDateTo = DateTime.FromOADate(-1);
                else
                    try
                    {
                        GetNet().networkScenario.dataDateTo = DateTime.Parse(DateTo.Text);
                    }
                    catch (Exception)
                    {
                        GetNet().networkScenario.dataDateTo = DateTime.FromOADate(-1);
                    }

                // DataDate is taken from the range only when the From and To texts match and the
                // date is at least FromOADate(1000).
                if (bDoIt && DateFrom.Text == DateTo.Text &&
                    GetNet().networkScenario.dataDateFrom >= DateTime.FromOADate(1000))
                    GetNet().networkScenario.DataDate = GetNet().networkScenario.dataDateFrom;
                // dataDOW is capped at eight characters.
                GetNet().networkScenario.dataDOW = DayofWeekCmb.Text.SafeSubstring(0, 8);
                // Rebuilds the packed percentile value: the combo index goes in the low bits, then
                // bit 16 is added when PHF is checked. Example: index 3 with PHF checked stores
                // 19.
                GetNet().networkScenario.dataPercentile = (short)ReadVolMethod.SelectedIndex;
                if (PHFSet.IsChecked.GetValueOrDefault())
                    GetNet().networkScenario.dataPercentile =
                        (short)(GetNet().networkScenario.dataPercentile | 16);
                // The radio style is saved to the ini so refreshCtls restores it for the read tab.
                volStyle = (TVolumeStyle)StyleRd.SelectedIndex;
                Ini.WriteString(SynDataListFrmUnit.DataSect, "VolStyle", ((int)volStyle).ToString());
            }
            else if (ReferenceEquals(TabbedNotebook1.SelectedItem, WriteVolSht))
            {
                try
                {
                    // Text typed into DateWr with no picker selection is parsed into the picker
                    // first; if neither holds a date, .Value throws and the catch stores the
                    // not-set marker.
                    if (!DateWrDP.SelectedDate.HasValue && DateWr.Text != string.Empty)
                        DateWrDP.SelectedDate = DateTime.Parse(DateWr.Text);
                    GetNet().networkScenario.DataDate = DateWrDP.SelectedDate.Value;
                }
                catch (Exception)
                {
                    GetNet().networkScenario.DataDate = DateTime.FromOADate(-1);
                }

                // dataTime ends up as -1 (not set) or 0..1439: empty text gives -1, values of 1440
                // or more become 0, and anything below -1 becomes -1.
                GetNet().networkScenario.dataTime = GrapHelpUnitUnit.StringToTimeAMPM(TimeWr.Text);
                if (TimeWr.Text == string.Empty) GetNet().networkScenario.dataTime = -1;
                if (GetNet().networkScenario.dataTime >= 1440) GetNet().networkScenario.dataTime = 0;
                if (GetNet().networkScenario.dataTime < -1) GetNet().networkScenario.dataTime = -1;
                // dataTimeDisp only follows a time that is set.
                if (GetNet().networkScenario.dataTime >= 0)
                    GetNet().networkScenario.dataTimeDisp = GetNet().networkScenario.dataTime;
            }
            else if (ReferenceEquals(TabbedNotebook1.SelectedItem, TimingSht))
            {
                // The timing tab stores the plan name in upper case, the form TimeReadClick also
                // filters by.
                GetNet().networkScenario.dataTiming = TimePlanCombo.Text.ToUpper();
            }

            Ini.Dispose();
        }

        private void SetStatus(string str)
        {
            Panel1.Content = str;
        }

        /// <summary>
        /// Starts filling the combo lists from the file on the selected tab. Any earlier scan is
        /// stopped first so its file and enumerator are released. The timing tab scans TimingFile;
        /// the volume tabs scan one file or, for the per-node and by-date styles, the files
        /// matching a mask one after another.
        /// </summary>
        internal void StartScan()
        {
            StopScan();
            bScanMulti = false;
            if (ReferenceEquals(TabbedNotebook1.SelectedItem, TimingSht))
            {
                clearCombo(TimePlanCombo);
                dataFile = new TTimingFile(GetNet(), this);
                // When the file cannot be opened, the file object is dropped and no scan starts;
                // bScanning stays false.
                if (dataFile.OpenRead(TimingFile.Content.ToString()))
                {
                    dataFile.clearHeaderVars();
                    startupScan();
                    scanPage = TimingSht;
                    ContinueScan();
                }
                else
                {
                    dataFile.Dispose();
                    dataFile = null;
                }
            }
            else if (ReferenceEquals(TabbedNotebook1.SelectedItem, ReadVolSht) ||
                     ReferenceEquals(TabbedNotebook1.SelectedItem, WriteVolSht))
            {
                bool b;
                string s;
                // The read and write tabs each scan from their own file label.
                if (ReferenceEquals(TabbedNotebook1.SelectedItem, ReadVolSht))
                    s = VolumeFileRd.Content.ToString();
                else
                    s = VolWrFileLbl.Content.ToString();
                // Combo items are cleared but typed text is kept, so the new scan's values replace
                // the old ones.
                clearCombo(TimeFrom);
                clearCombo(TimeTo);
                clearCombo(TimeWr);
                clearCombo(DateFrom);
                clearCombo(DateTo);
                clearCombo(DateWr);
                dataFile = new TVolumeFile(GetNet(), this);
                long datatIcks;
                switch (volStyle)
                {
                    case TVolumeStyle.vsCSV:
                    case TVolumeStyle.vsByDateCSV:
                        // For multi-file styles the enumerator is kept in searchHandle so
                        // ContinueScan can move on to later files.
                        bScanMulti = true;
                        try
                        {
                            string dir, fileName;
                            (dir, fileName) = FileOperationsUnit.SplitPath(s);
                            searchHandle = Directory.EnumerateFiles(dir, fileName).GetEnumerator();
                            b = searchHandle.MoveNext();
                        }
                        catch
                        {
                            // A bad folder or mask is treated as having no matches.
                            b = false;
                        }

                        while (b)
                        {
                            // Matched names are joined back to the folder of s.
                            scanPath = string.IsNullOrEmpty(s) ? "" : Path.GetDirectoryName(s) + "\\";
                            if (dataFile.OpenRead(scanPath + Path.GetFileName(searchHandle.Current)))
                            {
                                startupScan();
                                scanPage = (TabbedNotebook1.SelectedItem as TabItem);
                                // By-date files add their date to dateList when opened; a name
                                // with no date is closed and the next match is tried.
                                if (volStyle == TVolumeStyle.vsByDateCSV)
                                {
                                    datatIcks = TextDataUnitUnit.GetDateTicksFromFileName(
                                        Path.GetFileName(searchHandle.Current));
                                    if (datatIcks >= 0)
                                    {
                                        AddDate(datatIcks);
                                    }
                                    else
                                    {
                                        dataFile.Close();
                                        b = searchHandle.MoveNext();
                                        continue;
                                    }
                                }

                                dataFile.clearHeaderVars();
                                // Scanning starts on the first file that opens and ContinueScan
                                // carries it forward, so this returns without trying the rest.
                                ContinueScan();
                                return;
                            }
                            else
                            {
                                dataFile.Close();
                            }

                            b = searchHandle.MoveNext();
                        }

                        // When no match opened, the file object and the enumerator are released.
                        if (dataFile != null)
                        {
                            dataFile.Dispose();
                            dataFile = null;
                        }

                        // StopScan releases resources only if startupScan ran for a file that was
                        // later skipped; otherwise bScanning is false and it returns at once.
                        StopScan();

                        searchHandle?.Dispose();

                        break;
                }

                // Single-file volume styles fall through to a plain open of s.
                if (!bScanMulti)
                {
                    if (dataFile.OpenRead(s))
                    {
                        dataFile.clearHeaderVars();
                        startupScan();
                        scanPage = TabbedNotebook1.SelectedItem as TabItem;
                        ContinueScan();
                    }
                    else
                    {
                        if (dataFile != null)
                        {
                            dataFile.Dispose();
                            dataFile = null;
                        }
                    }
                }
            }
        }

        private void startupScan()
        {
            // Marks a scan active and gives it fresh lists. commentList is sorted and set to
            // reject duplicates, and AddComment checks IndexOf before adding, so each plan name
            // appears once. bCombosDirty makes the first UpdateCombos run.
            bScanning = true;
            timeList = new();
            timeList2 = new();
            dateList = new();
            commentList = new();
            commentList.Sorted = true;
            commentList.Duplicates = TStrings.Duplicate.dupError;
            bCombosDirty = true;
        }

        internal void StopScan()
        {
            // Ends the scan: disposes the open file and, for multi-file scans, the enumerator,
            // then drops the lists. Calling it with no scan active does nothing.
            if (!bScanning) return;
            bScanning = false;
            if (dataFile != null)
            {
                dataFile.Dispose();
                dataFile = null;
            }

            if (bScanMulti)
            {
                searchHandle?.Dispose();
            }

            timeList = null;
            timeList2 = null;
            dateList = null;
            commentList = null;
        }

        private bool SelectDirectoryEx(ref string Directory, ref string dir, SetOf<TSelectDirOpt> Options)
        {
            // Folder picker that opens at the folder part of Directory. If that throws, it retries
            // starting at dir, stores the choice back in dir and updates Directory only when
            // accepted. On the first path Directory takes SelectedPath whatever the result, so
            // callers must check the return value.
            var result = false;
            var FolderBrowserDialog1 = new DXFolderBrowserDialog();
            try
            {
                var (directory, dir2) = FileOperationsUnit.SplitPath(Directory);
                FolderBrowserDialog1.SelectedPath = directory;
                if (Options.Contains(TSelectDirOpt.sdAllowCreate))
                    FolderBrowserDialog1.ShowNewFolderButton = true;
                else FolderBrowserDialog1.ShowNewFolderButton = false;
                result = FolderBrowserDialog1.ShowDialog().GetValueOrDefault();
                Directory = FolderBrowserDialog1.SelectedPath;
            }
            catch (Exception e)
            {
                FolderBrowserDialog1.SelectedPath = dir;
                if (Options.Contains(TSelectDirOpt.sdAllowCreate))
                    FolderBrowserDialog1.ShowNewFolderButton = true;
                else FolderBrowserDialog1.ShowNewFolderButton = false;
                result = FolderBrowserDialog1.ShowDialog().GetValueOrDefault();
                dir = FolderBrowserDialog1.SelectedPath;
                if (result) Directory = dir;
            }

            return result;
        }

        private bool SelectVolumeFile(ref string fn, TVolumeStyle volStyle)
        {
            // Lets the user choose the volume source for a style and returns it in fn as a path or
            // mask. The per-node and by-date styles pick a folder and append a mask; the TMC style
            // picks one file.
            var result = false;
            var project = SynchroDesktopSession.ProjectModel;
            // The project's file name is the fallback starting place when the folder picker cannot
            // open at fn.
            var initialFolder = project.CurrentProject.FileName;
            var dir = fn;
            SetOf<TSelectDirOpt> Options;
            switch (volStyle)
            {
                case TVolumeStyle.vsCSV:
                    Options = new SetOf<TSelectDirOpt>(TSelectDirOpt.sdAllowCreate,
                        TSelectDirOpt.ForWrite, TSelectDirOpt.ForRead);
                    result = SelectDirectoryEx(ref dir, ref initialFolder, Options);
                    fn = dir;
                    // A separator is added only when missing. Example: a chosen folder Counts
                    // becomes Counts\TMC*.VOL; for the by-date style it becomes Counts\V*.CSV.
                    if (fn != string.Empty && fn[fn.Length - 1] != '\\')
                        fn = fn + "\\";
                    fn = fn + "TMC*.VOL";
                    break;
                case TVolumeStyle.vsByDateCSV:
                    Options = new SetOf<TSelectDirOpt>(TSelectDirOpt.sdAllowCreate,
                        TSelectDirOpt.ForWrite, TSelectDirOpt.ForRead);
                    result = SelectDirectoryEx(ref dir, ref initialFolder, Options);
                    fn = dir;
                    if (fn != string.Empty && fn[fn.Length - 1] != '\\')
                        fn = fn + "\\";
                    fn = fn + "V*.CSV";
                    break;
                case TVolumeStyle.vsTMC:
                    var OpenDialog = new Microsoft.Win32.OpenFileDialog();
                    OpenDialog.Title = "Select File for Volume Data";
                    OpenDialog.FileName = fn;
                    OpenDialog.Filter = "Comma Seperated (*.csv)|*.csv";
                    OpenDialog.FilterIndex = 1;
                    OpenDialog.DefaultExt = "csv";
                    // CheckFileExists is off, so a file that does not exist yet can be named;
                    // wrVolClickClick uses this dialog to pick the write target.
                    OpenDialog.CheckFileExists = false;
                    if (OpenDialog.ShowDialog().Value)
                    {
                        fn = OpenDialog.FileName;
                        result = true;
                    }
                    break;
            }

            return result;
        }

        private void clearCombo(ComboBox cmb)
        {
            // Empties the drop-down list while keeping the text the user typed.
            var s = cmb.Text;
            cmb.Items.Clear();
            cmb.Text = s;
        }

        private void upTimeCombo(ComboBox cmb, TIntegerValuesList timeList)
        {
            // Refills a time combo from the list in order, formatting each value with
            // FormatTimeEx, and restores the typed text that Items.Clear would otherwise lose.
            var s = cmb.Text;
            cmb.Items.Clear();
            for (int n = 0; n <= timeList.Len() - 1; n++)
            {
                cmb.Items.Add(GrapHelpUnitUnit.FormatTimeEx(timeList.GetListIntegerValue(n)));
            }

            cmb.Text = s;
        }

        private void upStringCombo(ComboBox cmb, TStringList strList)
        {
            var s = cmb.Text;
            cmb.Items.Clear();
            for (int n = 0; n <= strList.Count - 1; n++)
            {
                cmb.Items.Add(strList.Get(n));
            }

            cmb.Text = s;
        }


        private void upDateCombo(ComboBox cmb, TIntegerValuesList timeList)
        {
            long iTicks;
            DateTime iDate;
            string sDate;
            var s = cmb.Text;
            cmb.Items.Clear();
            for (int n = 0; n <= timeList.Len() - 1; n++)
            {
                // List entries are DateTime ticks, shown in the current culture's short date
                // format.
                iTicks = timeList.GetLongIntegerValue(n);
                iDate = new DateTime(iTicks);
                sDate = iDate.ToString("d");
                cmb.Items.Add(sDate);
            }

            cmb.Text = s;
        }

        private void UpdateCombos()
        {
            // Combos are rebuilt only after the scan has added something new. Sort descriptions
            // are removed while the lists are refilled and added back afterwards; the empty
            // property name sorts items by their own value.
            if (!bCombosDirty) return;
            bCombosDirty = false;
            if (ReferenceEquals(TabbedNotebook1.SelectedItem, ReadVolSht) ||
                ReferenceEquals(TabbedNotebook1.SelectedItem, WriteVolSht))
            {
                TimeFrom.Items.SortDescriptions.Clear();
                // TimeFrom and TimeWr take the start times and TimeTo the end times from
                // timeList2; all three date combos share dateList.
                upTimeCombo(TimeFrom, timeList);
                TimeFrom.Items.SortDescriptions.Add(new SortDescription("", ListSortDirection.Ascending));
                TimeTo.Items.SortDescriptions.Clear();
                upTimeCombo(TimeTo, timeList2);
                TimeTo.Items.SortDescriptions.Add(new SortDescription("", ListSortDirection.Ascending));
                TimeWr.Items.SortDescriptions.Clear();
                upTimeCombo(TimeWr, timeList);
                TimeWr.Items.SortDescriptions.Add(new SortDescription("", ListSortDirection.Ascending));
                upDateCombo(DateFrom, dateList);
                upDateCombo(DateTo, dateList);
                upDateCombo(DateWr, dateList);
            }
            else if (ReferenceEquals(TabbedNotebook1.SelectedItem, TimingSht))
            {
                TimePlanCombo.Items.SortDescriptions.Clear();
                upStringCombo(TimePlanCombo, commentList);
                TimePlanCombo.Items.SortDescriptions.Add(new SortDescription("", ListSortDirection.Ascending));
            }
        }

        #region ISynDataListFrm

        /// <summary>
        /// These members are reachable by the file objects built with this form, since TTimingFile
        /// and TVolumeFile take it in their constructors.
        /// </summary>
        public bool InScan()
        {
            return bScanning;
        }

        public string GetComment()
        {
            return comment;
        }

        public TVolumeStyle GetVolumeStyle()
        {
            return volStyle;
        }

        public void AddComment(string str)
        {
            // Duplicates are ignored; a new name marks the combos dirty.
            if (commentList.IndexOf(str) < 0)
            {
                bCombosDirty = true;
                commentList.Add(str, null);
            }
        }

        public void AddDate(long dat)
        {
            // AddIntegerValueToSortedList gets bCombosDirty by reference, so it can mark the
            // combos for a rebuild.
            dateList.AddIntegerValueToSortedList(dat, ref bCombosDirty);
        }

        public void AddTime(long t, int dur)
        {
            timeList.AddIntegerValueToSortedList(t, ref bCombosDirty);
            // A zero duration counts as 15. Example: t 480 with dur 0 adds 480 to timeList and 495
            // to timeList2; dur 60 would add 540.
            if (dur == 0) dur = 15;
            timeList2.AddIntegerValueToSortedList(t + dur, ref bCombosDirty);
        }

        #endregion


        public void CallUp(SynProject project, int tabIndex)
        {
            // Entry point that binds the form to a project and opens it on a tab.
            _project = project;
            // bSettingUp keeps TabbedNotebook1Change from refreshing before the scope is restored
            // below.
            bSettingUp = true;
            TabbedNotebook1.SelectedIndex = tabIndex;
            this.Show();

            // Processes pending UI work so the window is drawn before the modal message appears.
            Application.Current.DoEvents();
          
            SynCustMessage.MessageDlgAsk(
                "Combined data file type is also available.;\nUse Save-As, Open, and Merge from File menu\nto read and write CSV data files with all network data.",
                TMsgDlgType.mtInformation, (TMsgDlgBtn.mbOK), 0, "Data 7");
            bSettingUp = false;
            // Starts from the main window's current intersection, using 0 when GetCurrentD() is
            // positive.
            curI = SynMainFrmModel.frmSynchroMain.GetCurrentI();
            if (SynMainFrmModel.frmSynchroMain.GetCurrentD() > 0) curI = 0;
            ZoneList.Items.SortDescriptions.Clear();
            GetNet().ListZones(ZoneList);
            ZoneList.Items.SortDescriptions.Add(new SortDescription("", ListSortDirection.Ascending));
            ZoneList.Text = GetNet().mNetworkCurZone;
            // Scope choice: intersection when one is current, else zone when the network has one,
            // else the whole network.
            if (curI > 0) IntRad.IsChecked = true;
            else if (GetNet().mNetworkCurZone != string.Empty) ZoneRad.IsChecked = true;
            else NetRad.IsChecked = true;
            // The intersection list holds signalized and unsignalized nodes, with curI
            // preselected.
            GetNet().FillNodeNamesList(IntList, curI, "%any%",  
                new SetOf<SIM_StatTypeEnumSetEnum>(SIM_StatTypeEnumSetEnum.SIG_STAT_TYPE,
                    SIM_StatTypeEnumSetEnum.UNSIG_STAT_TYPE));
            // Fills the selected tab now that bSettingUp is clear.
            refreshCtls(null);
        }

        public void ContinueScan()
        {
            // Advances the scan in time-boxed steps. ScanData is called over and over until it
            // returns true or about 100 tick-count units pass, with recsDone reset before each
            // call. The combos are then updated with whatever was found. When ScanData has not
            // finished, bScanning stays true and a later call resumes the scan.
            if (!bScanning) return;
            bool b;
            var t = CommonSystemUnit.GetTickCount64();
            bool result;
            do
            {
                dataFile.recsDone = 0;
                result = dataFile.ScanData();
            } while (!result && TickTimeHelper.TickCountInterval(t, CommonSystemUnit.GetTickCount64()) <= 100);

            UpdateCombos();
            long dt;
            if (result)
            {
                // In a multi-file scan, a finished file moves the enumerator to the next match;
                // when none is left the scan ends.
                if (bScanMulti)
                {
                    do
                    {
                        b = searchHandle.MoveNext();
                        if (!b)
                        {
                            break;
                        }

                        string fileName = Path.GetFileName(searchHandle.Current);
                        if (dataFile.OpenRead(scanPath + fileName))
                        {
                            // A by-date name without a date closes the file instead of scanning
                            // it.
                            if (volStyle == TVolumeStyle.vsByDateCSV)
                            {
                                dt = TextDataUnitUnit.GetDateTicksFromFileName(fileName);
                                if (dt >= 0)
                                {
                                    AddDate(dt);
                                }
                                else
                                {
                                    dataFile.Close();
                                    continue;
                                }
                            }

                            dataFile.clearHeaderVars();
                            break;
                        }
                    } while (!b);

                    if (!b)
                    {
                        StopScan();
                        return;
                    }
                }
                else
                {
                    // A single-file scan ends once its file is done.
                    StopScan();
                }
            }
        }

        public void TimeRead(TInterval itvl)
        {
        }

        public void VolRead(TInterval itvl)
        {
        }
    }
}
