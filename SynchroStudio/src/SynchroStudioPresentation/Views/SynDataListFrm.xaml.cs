/*
 * Lets the user read and write the active network's timing, phasing, lane, layout and volume data
 * as CSV files, or as folders of volume files. Each read or write handler first calls
 * SaveCtls(true) to copy the form's controls into curI, curZone and the network scenario. It then
 * builds a filter and passes it to a file object, runs the read inside BeginTrans/EndTrans, and
 * reports recsDone in Panel1. File names are kept in the network INI file, and refreshCtls loads
 * them back into the labels when a tab is shown. refreshCtls then calls StartScan, which opens the
 * chosen file and has ContinueScan scan it in time-limited slices. The scan fills the time, date
 * and comment lists behind the combo boxes. The bSettingUp flag stops event handlers from firing
 * while the code itself is changing controls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Dialogs;
using Microsoft.Win32;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models;

namespace SynchroStudio.Synchro.Views
{
    public partial class TDataAcc : Window, IDataAccView
    {
        /// <summary>
        /// Set whenever a scan list gains a value, and cleared by UpdateCombos once it has rebuilt
        /// the combo items from the lists.
        /// </summary>
        internal bool bCombosDirty;
        /// <summary>
        /// True while the scan walks a folder of files through searchHandle. False when it reads a
        /// single file.
        /// </summary>
        internal bool bScanMulti;
        /// <summary>
        /// True from startupScan until StopScan. ContinueScan and StopScan do nothing while it is
        /// false.
        /// </summary>
        internal bool bScanning;
        /// <summary>
        /// While true, refreshCtls and the tab and style handlers return at once. This stops
        /// changes the code makes to controls from triggering saves or rescans.
        /// </summary>
        internal bool bSettingUp;
        /// <summary>
        /// Returned by GetComment; nothing in this form writes it.
        /// </summary>
        public string comment = string.Empty;
        /// <summary>
        /// Sorted, duplicate-free set of strings gathered by AddComment during a timing scan. It
        /// fills TimePlanCombo.
        /// </summary>
        internal TStringList commentList;
        /// <summary>
        /// Selected intersection id that limits reads and writes. 0 means no single intersection is
        /// chosen.
        /// </summary>
        internal int curI;
        /// <summary>
        /// Zone name used as the filter scope. SaveCtls sets it to "%any%" when the zone radio
        /// button is not checked.
        /// </summary>
        internal string curZone = string.Empty;
        /// <summary>
        /// File being scanned for combo values. It is created by StartScan and disposed by StopScan
        /// or when opening fails.
        /// </summary>
        internal TSmartTextFile dataFile;
        /// <summary>
        /// Distinct dates found by the scan, held as DateTime ticks; upDateCombo turns them back
        /// into DateTime values.
        /// </summary>
        internal TIntegerValuesSortedList dateList = new TIntegerValuesSortedList();
        /// <summary>
        /// The four bounds hold the coordinate spread of nodes that LayoutReadClick checks before
        /// applying a layout.
        /// </summary>
        internal int maxX;
        internal int maxY;
        internal int minX;
        internal int minY;
        /// <summary>
        /// Project whose ActiveNetwork every handler uses through GetNet. It is assigned in CallUp,
        /// so CallUp must run before any handler.
        /// </summary>
        internal TSProject _project;
        /// <summary>
        /// Number of the layout pass now being run. LayoutReadClick sets it to 1 through 4 before
        /// each ReadData over the same file.
        /// </summary>
        internal int nPass;

        /// <summary>
        /// Tab that was selected when the current scan opened its file.
        /// </summary>
        internal TabItem scanPage;
        /// <summary>
        /// Enumerator over the files that match the volume pattern. ContinueScan advances it to
        /// move on to the next file.
        /// </summary>
        internal IEnumerator<string> searchHandle;
        /// <summary>
        /// Folder prefix, ending in a backslash, that is put before each enumerated file name when
        /// it is opened.
        /// </summary>
        internal string scanPath = string.Empty;
        /// <summary>
        /// Start times found by the scan, which fill TimeFrom and TimeWr.
        /// </summary>
        internal TIntegerValuesSortedList timeList = new TIntegerValuesSortedList();
        /// <summary>
        /// End times, each a start time plus its duration, which fill TimeTo.
        /// </summary>
        internal TIntegerValuesSortedList timeList2 = new TIntegerValuesSortedList();
        /// <summary>
        /// Volume file layout in use. It picks between one CSV file and a folder of per-date or
        /// per-node files.
        /// </summary>
        public TVolumeStyle volStyle;
        /// <summary>
        /// OverwritePrompt is off because the same chosen name serves both reading and writing of
        /// the data type.
        /// </summary>
        private readonly SaveFileDialog SaveDialog1 = new SaveFileDialog { DefaultExt = "dat", Filter = "Comma Separated (*.csv)|*.csv", Title = "Select Data File", OverwritePrompt = false };

        /// <summary>
        /// Designer constructor; CallUp supplies the project afterwards.
        /// </summary>
        public TDataAcc()
        {
            InitializeComponent();
        }

        /**********
        ' *  <summary>
        ' *  Close form
        ' *</summary>
        ' *<param name="Sender">Who called</param>
        ' *<param name="e">The parameters of the event</param>
        ' * *//** <summary>
        ' * Form submit
        ' * </summary>
        ' * <param name="sender"></param>
        ' * <param name="e"></param>
        */

        public void CloseButtonClick(object? Sender, RoutedEventArgs? e)
        {
            // Closes the window; FormClose may turn this into a hide.
            Close();
        }

        /// <summary>
        /// Cancels the close and hides the window instead, so this instance and its fields stay in
        /// place for the next CallUp.
        /// </summary>
        public void FormClose(object? Sender, System.ComponentModel.CancelEventArgs? e)
        {
            e.Cancel = true;
            Hide();
        }

        /**********
        ' *  <summary>
        ' *  Reset the scan state
        ' *</summary>
        ' *<param name="Sender">Who called</param>
        ' * *//** <summary>
        ' * Reset the scan stat
        ' * </summary>
        ' * <param name="Sender"></param>
        */
        public void FormCreate(object? Sender, RoutedEventArgs? e)
        {
            // Starts with no scan active and no file open, so StopScan and ContinueScan have
            // nothing to act on.
            bScanning = false;
            dataFile = null;
        }

        /**********
        ' *  <summary>
        ' *  Save all the control values to the current scenario
        ' *</summary>
        ' *<param name="Sender">Who called</param>
        ' * *//** <summary>
        ' * Save all the control values to the current sceenario
        ' * </summary>
        ' * <param name="Sender"></param>
        */
        public void FormHide(object Sender)
        {
            // Passes false so the scenario gets the control values without the read-time copies
            // into dataTime and DataDate.
            SaveCtls(false);
        }

        /**********
        ' *  <summary>
        ' *  Called when the form is shown.
        ' *</summary>
        ' *<param name="Sender">Who called</param>
        ' * *//** <summary>
        ' * Called when the form is shown.
        ' * </summary>
        ' * <param name="Sender"></param>
        */
        public void FormShow(object? Sender)
        {
            // not much to do
        }

        /**********
        ' *  <summary>
        ' *  Read data from a file
        ' *</summary>
        ' *<param name="Sender">Who called</param>
        ' * *//** <summary>
        ' * ead data fil
        ' * </summary>
        ' * <param name="Sender"></param>
        */
        public void LaneReadClick(object? Sender, RoutedEventArgs? e)
        {
            // Reads lane records from the file named in LaneFile into the network, limited to curI
            // and curZone.
            var laneFile = new TLaneFile(GetNet());

            // Refreshes curI and curZone from the radio buttons before they become the record
            // filter.
            SaveCtls(true);
            laneFile.SetRecordNames(curI, curZone);
            // Clears the per-node scratch slots (1 up to mMaxNodeId) so that data left from
            // earlier reads is not applied.
            for (var i = 1; i <= GetNet().mMaxNodeId; i++)
                laneFile.TempDat[i] = null;

            // Both the read and DoTempDat run inside one network transaction, which is closed
            // after the lane file is disposed.
            GetNet().BeginTrans(true);
            laneFile.ReadData(LaneFile.Content.ToString(), 0, 0);

            // recsDone is taken before Dispose, because the count is needed for the status text.
            var recsRead = laneFile.recsDone;
            // Applies the gathered scratch data to the network before the lane file object goes
            // away.
            laneFile.DoTempDat();
            laneFile.Dispose();

            GetNet().EndTrans(new SetOf<EFlagsEnum>());

            if (recsRead > 0)
                Panel1.Content = "Read Lanes, " + GrapHelpUnitUnit.dStr(recsRead) + " Records Read.";
            else Panel1.Content = "Read Lanes, No Records Read.";
        }

        /**********
        ' *  <summary>
        ' *  Write data to a file
        ' *</summary>
        ' *<param name="Sender">Who called</param>
        ' * *//** <summary>
        ' * rite data to fil
        ' * </summary>
        ' * <param name="Sender"></param>
        */
        public void LaneWriteClick(object? Sender, RoutedEventArgs? e)
        {
            // Stays 0 if the write records nothing, which selects the "No Records Written"
            // message.
            var recsWrote = 0;

            // The wait cursor is reset in finally, so an exception from WriteData does not leave
            // it stuck.
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                {
                    SaveCtls(true);
                    var laneFile = new TLaneFile(GetNet());
                    laneFile.SetRecordNames(curI, curZone);
                    // An empty group-by set is passed, so records are written without grouping.
                    laneFile.WriteData(LaneFile.Content.ToString(), 0, new SetOf<eGroupBy>());

                    recsWrote = laneFile.recsDone;
                    laneFile.Dispose();
                }
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }

            if (recsWrote > 0)
                Panel1.Content = "Write Lanes, " + GrapHelpUnitUnit.dStr(recsWrote) + " Lane Records Written.";
            else
                Panel1.Content = "Write Lanes, No Records Written.";

            // Reloads the current tab's file name and scan lists from what was just written.
            refreshCtls(null);
        }

        /**********
        ' *  <summary>
        ' *  Read layout from a file
        ' *</summary>
        ' *<param name="Sender">Who called</param>
        ' * *//** <summary>
        ' * ead layout fil
        ' * </summary>
        ' * <param name="Sender"></param>
        */
        public void LayoutReadClick(object? Sender, RoutedEventArgs? e)
        {
            // Reads a layout file in four passes. Pass 1 only gathers data for a coordinate-spread
            // check that can abort the read; passes 2 to 4 run inside one transaction. The
            // approaches are then repaired so that every link is known at both of its ends.
            var filter = new TTextFilter();

            var OldApp = new TLayoutFile(GetNet());

            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                SaveCtls(true);

                TextDataUnitUnit.clearFilter(ref filter);
                filter.curI = curI;
                filter.curZone = curZone;
                // bAddInts is set only for layout reads; the layout write filter leaves it
                // cleared.
                filter.bAddInts = true;
                OldApp.SetFilter(filter);

                // Scratch slots are cleared up to MAX_NODE_ID, the fixed maximum, rather than the
                // network's current mMaxNodeId.
                for (var i = 1; i <= GrapHelpUnitUnit.MAX_NODE_ID; i++)
                    OldApp.TempDat[i] = null;

                nPass = 1;
                // The bounds start at opposite extremes so that the first coordinate compared
                // replaces them. A maxX still at its start value means no coordinate was gathered.
                maxX = -2147483647;
                maxY = -2147483647;
                minX = int.MaxValue;
                minY = int.MaxValue;

                // Pass 1 runs before BeginTrans. If the check below aborts, no transaction has
                // been opened, so there is none to end.
                OldApp.ReadData(LayoutFile.Content.ToString(), 0, 0);

                // Adds to the bounds every existing node the file did not include, meaning its
                // scratch slot is empty or bIncluded is false.
                for (var i = 1; i <= GetNet().mMaxNodeId; i++)
                {
                    var CurNode = GetNet().NetNode(i);
                    if (CurNode != null)
                        if (OldApp.TempDat[i] == null || !OldApp.TempDat[i].bIncluded)
                        {
                            if (CurNode.mCNodePoint.x > maxX) maxX = CurNode.mCNodePoint.x;
                            if (CurNode.mCNodePoint.y > maxY) maxY = CurNode.mCNodePoint.y;
                            if (CurNode.mCNodePoint.x < minX) minX = CurNode.mCNodePoint.x;
                            if (CurNode.mCNodePoint.y < minY) minY = CurNode.mCNodePoint.y;
                        }
                }

                // Example: x values from 1000 to 250000 give a spread of 249000. That is more than
                // 200000, so errors are logged and the read stops before any pass changes the
                // network.
                if (maxX > -2147483647)
                    if (Math.Abs(maxX - minX) > 200000 || Math.Abs(maxY - minY) > 200000)
                    {
                        // The limit is the same number in both cases; only the wording of the
                        // message depends on mIsMetric.
                        if (GetNet().mIsMetric)
                            SynchroDesktopSession.ProjectModel.ErrorLog.AddError("Read Layout",
                                "Difference in coordinates exceeds 20 km");
                        else
                            SynchroDesktopSession.ProjectModel.ErrorLog.AddError("Read Layout",
                                "Difference in coordinates exceeds 200,000 ft");
                        SynchroDesktopSession.ProjectModel.ErrorLog.AddError("Read Layout", "Operation aborted.");
                        SynchroDesktopSession.ProjectModel.ErrorLog.AddError("Read Layout",
                            "To translate map, use translate map command");
                        SynchroDesktopSession.ProjectModel.ErrorLog.AddError("Read Layout",
                            "or provide new coordinates for ALL nodes.");
                        Mouse.OverrideCursor = null;
                        // The early return skips the Dispose at the end of the method, so the file
                        // object is disposed here.
                        OldApp.Dispose();
                        return;
                    }

                GetNet().BeginTrans(true);

                // The same file is read three more times, each time with nPass showing the current
                // stage, and all three passes stay inside one transaction.
                nPass = 2;
                OldApp.ReadData(LayoutFile.Content.ToString(), 0, 0);
                nPass = 3;
                OldApp.ReadData(LayoutFile.Content.ToString(), 0, 0);
                nPass = 4;
                OldApp.ReadData(LayoutFile.Content.ToString(), 0, 0);

                // recsDone after pass 4 is the count that is reported.
                var Recs = OldApp.recsDone;
                OldApp.Dispose();

                // Checks each existing node's adjacent slots 1 to 9. Where the neighbour does not
                // list this node back, the link is made consistent either by removing this node's
                // approach or by adding the missing one.
                for (var N = 1; N <= GetNet().mMaxNodeId; N++)
                    if (GetNet().NetNode(N) != null)
                        for (var J = 1; J <= 9; J++)
                        {
                            var AdjId = GetNet().NetNode(N).GetAdjacentNodeId(J);
                            if (AdjId != 0)
                            {
                                var Found = false;
                                // Searches all nine of the neighbour's slots for N; finding it
                                // anywhere means the link already runs both ways.
                                for (var K = 1; K <= 9; K++)
                                    if (GetNet().NetNode(AdjId).GetAdjacentNodeId(K) == N)
                                        Found = true;
                                if (!Found)
                                {
                                    var RevId = GetNet().NetNode(N).GetReverseApproachId(J);
                                    // The approach from AdjId is removed only when N is not an
                                    // intersection or bend, the slot has a reverse approach, and
                                    // the neighbour already has a node in that reverse slot. In
                                    // every other case the missing approach is added at the
                                    // neighbour.
                                    if (!GetNet().NetNode(N).IsIntersectionOrBend() && RevId != 0 &&
                                        GetNet().NetNode(AdjId).GetAdjacentNodeId(RevId) > 0)
                                        GetNet().NetNode(N).RemoveApproachFromNode(AdjId);
                                    else
                                        GetNet().NetNode(AdjId).AddApproachFromNode(N, 0, false);
                                }
                            }
                        }

                // Marks the layout as changed before EndTrans, so the change is part of the same
                // transaction.
                GetNet().AddToNetworkCurChanges(
                    new SetOf<NetworkChangeEnumsSetEnum>(NetworkChangeEnumsSetEnum.epNetLayoutChanged));

                GetNet().EndTrans(new SetOf<EFlagsEnum>());

                if (Recs > 0)
                    Panel1.Content = "Read Layout, " + GrapHelpUnitUnit.dStr(Recs) + " Records Read.";
                else
                    Panel1.Content = "Read Layout, No Records Read.";
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /**********
        ' *  <summary>
        ' *  Write layout to a file
        ' *</summary>
        ' *<param name="Sender">Who called</param>
        ' * *//** <summary>
        ' * write layout to fil
        ' * </summary>
        ' * <param name="Sender"></param>
        */
        public void LayoutWriteClick(object? Sender, RoutedEventArgs? e)
        {
            // Writes layout records for the current scope. Unlike the read, it sets neither
            // bAddInts nor the multi-pass state.
            var filter = new TTextFilter();

            Mouse.OverrideCursor = Cursors.Wait;

            int recsWrote;
            try
            {
                {
                    // Stores the control values first, so the filter below uses the current curI
                    // and curZone.
                    SaveCtls(true);
                    var layoutFile = new TLayoutFile(GetNet());
                    TextDataUnitUnit.clearFilter(ref filter);
                    filter.curI = curI;
                    filter.curZone = curZone;
                    layoutFile.SetFilter(filter);
                    layoutFile.WriteData(LayoutFile.Content.ToString(), 0, new SetOf<eGroupBy>());
                    recsWrote = layoutFile.recsDone;
                    layoutFile.Dispose();
                }
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }

            if (recsWrote > 0)
                Panel1.Content = "Write Layout, " + GrapHelpUnitUnit.dStr(recsWrote) + " Layout Records Written.";
            else
                Panel1.Content = "Write Layout, No Records Written.";

            // Reloads the tab's controls after the write.
            refreshCtls(null);
        }

        /**********
        ' *  <summary>
        ' *  Read data from a file
        ' *</summary>
        ' *<param name="Sender">Who called</param>
        ' * *//** <summary>
        ' * ead data fil
        ' * </summary>
        ' * <param name="Sender"></param>
        */
        public void PhaseReadClick(object? Sender, RoutedEventArgs? e)
        {
            // Reads phasing records. It keeps each signal's offset from before the read and
            // restores it after any cycle recalculation the file asks for.
            var phasingFile = new TPhasingFile(GetNet());

            SaveCtls(true);
            phasingFile.SetRecordNames(curI, curZone);
            for (var i = 1; i <= GetNet().mMaxNodeId; i++)
            {
                // Every slot is cleared. Only TCSignal nodes get a new scratch record, seeded with
                // their current time-plan offset.
                phasingFile.TempDat[i] = null;
                if (GetNet().NetNode(i) is TCSignal)
                {
                    phasingFile.TempDat[i] = new TTempDat();
                    phasingFile.TempDat[i].offset = GetNet().NetNode(i).GetTimePlan().GetTimePlanOffset();
                }
            }

            // The read and all of the time-plan updates below run inside a single transaction.
            GetNet().BeginTrans(true);
            phasingFile.ReadData(PhaseFile.Content.ToString(), 0, 0);

            var recsRead = phasingFile.recsDone;
            // Only nodes whose scratch record has bCalcCycle set are recomputed. Other nodes keep
            // the timing the file gave them.
            for (var i = 1; i <= GetNet().mMaxNodeId; i++)
                if (phasingFile.TempDat[i] != null && phasingFile.TempDat[i].bCalcCycle)
                {
                    var Node = GetNet().NetNode(i);
                    if (Node != null)
                    {
                        var tp = (TSTimePlan)Node.GetTimePlan();
                        // Phases are set up before the cycle is recalculated, and the saved offset
                        // is applied last so the new cycle does not override it.
                        tp.setDynPhases();
                        tp.SetCYcle();
                        tp.SetOffsetForInt(phasingFile.TempDat[i].offset);
                    }
                }
            // The scratch records are released before the file object is disposed.
            for (var i = 1; i <= GetNet().mMaxNodeId; i++)
                phasingFile.TempDat[i] = null;
            phasingFile.Dispose();
            GetNet().EndTrans(new SetOf<EFlagsEnum>());

            if (recsRead > 0)
                Panel1.Content = "Read Phasings, " + GrapHelpUnitUnit.dStr(recsRead) + " Records Read.";
            else
                Panel1.Content = "Read Phasings, No Records Read.";
        }

        /**********
        ' *  <summary>
        ' *  Write data to a file
        ' *</summary>
        ' *<param name="Sender">Who called</param>
        ' * *//** <summary>
        ' * rite data to fil
        ' * </summary>
        ' * <param name="Sender"></param>
        */
        public void PhaseWriteClick(object? Sender, RoutedEventArgs? e)
        {
            // Writes phasing records for the current scope. The reported count is recsDone taken
            // before Dispose.
            var recsWrote = 0;

            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                {
                    // Refreshes curI and curZone, which become the record names on the next line.
                    SaveCtls(true);
                    var phasingFile = new TPhasingFile(GetNet());
                    phasingFile.SetRecordNames(curI, curZone);
                    phasingFile.WriteData(PhaseFile.Content.ToString(), 0, new SetOf<eGroupBy>());

                    recsWrote = phasingFile.recsDone;
                    phasingFile.Dispose();
                }
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }

            if (recsWrote > 0)
                Panel1.Content = "Write Phasings, " + GrapHelpUnitUnit.dStr(recsWrote) + " Phasing Records Written.";
            else
                Panel1.Content = "Write Phasings, No Records Written.";

            // Reloads the current tab after the write.
            refreshCtls(null);
        }

        /**********
        ' *  <summary>
        ' *  Select File
        ' *</summary>
        ' *<param name="Sender">Who called</param>
        ' * *//** <summary>
        ' * Select Fil
        ' * </summary>
        ' * <param name="Sender"></param>
        */
        public void SelTimeFileClick(object? Sender, RoutedEventArgs? e)
        {
            // One handler serves all four "select file" buttons. Sender decides which label
            // supplies the starting name, the dialog title, and the INI key under which the choice
            // is stored.
            var myName = string.Empty;
            var fn = string.Empty;

            // Compared by reference with each button instance.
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
            // Cancelling the dialog leaves the label and the INI file as they were.
            if (!SaveDialog1.ShowDialog(this).GetValueOrDefault())
                return;

            // The key names stored here are the ones refreshCtls reads back for the Timing, Phase,
            // Lane and Layout tabs.
            if (Sender == SelTimeFile)
            {
                TimingFile.Content = SaveDialog1.FileName;
                myName = "TimeFile";
            }
            else if (Sender == SelPhaseFile)
            {
                PhaseFile.Content = SaveDialog1.FileName;
                myName = "PhaseFile";
            }
            else if (Sender == SelLaneFile)
            {
                LaneFile.Content = SaveDialog1.FileName;
                myName = "LaneFile";
            }
            else if (Sender == SelLayoutFile)
            {
                LayoutFile.Content = SaveDialog1.FileName;
                myName = "LayoutFile";
            }

            //With network form native INI file
            var ini = GetNet().project.CreateNetIniFileObject();
            ini.WriteString(SynDataListFrmUnit.DataSect, myName, SaveDialog1.FileName);
            ini.Dispose();

            // Saves the controls without the read-time copies, then refreshes so a new scan starts
            // on the chosen file.
            SaveCtls(false);
            refreshCtls(null);
        }

        /**********
        ' *  <summary>
        ' *  Change Read Volume Style
        ' *</summary>
        ' *<param name="Sender">Who called</param>
        ' * *//** <summary>
        ' * hange Read Volume Styl
        ' * </summary>
        ' * <param name="Sender"></param>
        */
        public void StyleRdClick(object? Sender, SelectionChangedEventArgs? e)
        {
            // Skipped while refreshCtls is setting StyleRd itself, which would otherwise cause a
            // save and refresh loop.
            if (bSettingUp) return;
            // The save stores the new style in the INI file, and the refresh then loads that
            // style's file name and rescans.
            SaveCtls(false);
            refreshCtls(null);
        }

        /**********
        ' *  <summary>
        ' *  Change subwindow
        ' *</summary>
        ' *<param name="Sender">Who called</param>
        ' * *//** <summary>
        ' * hange subwindo
        ' * </summary>
        ' * <param name="Sender"></param>
        */
        public void TabbedNotebook1Change(object? Sender, SelectionChangedEventArgs? e)
        {
            // SelectionChanged is a routed event that bubbles up from the combo boxes inside the
            // tabs. Only changes raised by the tab control itself are a page switch.
            if (e.OriginalSource is not TabControl)
                return;

            if (bSettingUp) return;
            // Loads the newly selected tab and then records its position in the network's
            // dataCurPage.
            refreshCtls((TabItem)TabbedNotebook1.SelectedItem);
            // Example: choosing the third tab stores 2, because Items is indexed from zero.
            for (var i = 0; i <= TabbedNotebook1.Items.Count - 1; i++)
                if (TabbedNotebook1.Items[i] == TabbedNotebook1.SelectedItem)
                    GetNet().dataCurPage = (short)i;
        }

        /**********
        ' *  <summary>
        ' *  Save the control values before the tab changes
        ' *</summary>
        ' *<param name="Sender">Who called</param>
        ' *<param name="AllowChange">Not used</param>
        ' * *//** <summary>
        ' * Save the control values before the tab change
        ' * </summary>
        ' * <param name="Sender"></param>
        ' * <param name="AllowChange"></param>
        */
        public void TabbedNotebook1Changing(object? Sender, ref bool AllowChange)
        {
            // Stores the leaving tab's values while it is still the selected item, because
            // SaveCtls decides what to save from TabbedNotebook1.SelectedItem.
            if (bSettingUp) return;
            SaveCtls(false);
        }

        /**********
        ' *  <summary>
        ' *  Read data from a file
        ' *</summary>
        ' *<param name="Sender">Who called</param>
        ' * *//** <summary>
        ' * ead data fil
        ' * </summary>
        ' * <param name="Sender"></param>
        */
        public void TimeReadClick(object? Sender, RoutedEventArgs? e)
        {
            // Reads timing records for the scope and the plan typed in TimePlanCombo. The plan id
            // is upper-cased, so "am" and "AM" select the same plan.
            var Filter = new TTextFilter();

            // The form is passed to the timing file as its view.
            var TFile = new TTimingFile(GetNet(), this);

            SaveCtls(true);
            TextDataUnitUnit.clearFilter(ref Filter);
            Filter.curI = curI;
            Filter.curZone = curZone;
            Filter.planID = TimePlanCombo.Text.ToUpper();
            TFile.SetFilter(Filter);

            // The read runs inside one transaction. The count is taken before the file object is
            // disposed.
            GetNet().BeginTrans(true);
            TFile.ReadData(TimingFile.Content.ToString(), 0, 0);
            var Recs = TFile.recsDone;

            TFile.Dispose();
            GetNet().EndTrans(new SetOf<EFlagsEnum>());

            if (Recs > 0)
                Panel1.Content = "Read Timings, " + GrapHelpUnitUnit.dStr(Recs) + " Intersections's Timing Read.";
            else
                Panel1.Content = "Read Timings, No Intersections Read.";
        }

        /**********
        ' *  <summary>
        ' *  Write data to a file
        ' *</summary>
        ' *<param name="Sender">Who called</param>
        ' * *//** <summary>
        ' * rite data to fil
        ' * </summary>
        ' * <param name="Sender"></param>
        */
        public void TimeWriteClick(object? Sender, RoutedEventArgs? e)
        {
            // A blank plan stops the write before anything is opened, and an error is logged.
            var Plan = TimePlanCombo.Text.ToUpper();

            var Filter = new TTextFilter();

            if (Plan == string.Empty)
            {
                SynchroDesktopSession.ProjectModel.ErrorLog.AddError("Write Timing",
                    "Must specify timing plan, try again.");
                return;
            }

            int Recs;
            Mouse.OverrideCursor = Cursors.Wait;

            try
            {
                {
                    // Saving the controls also stores the plan in dataTiming, since the Timing tab
                    // is the one selected.
                    SaveCtls(true);
                    var TFile = new TTimingFile(GetNet(), this);

                    TextDataUnitUnit.clearFilter(ref Filter);
                    Filter.curI = curI;
                    Filter.curZone = curZone;
                    // Uses the same upper-cased plan as the check above.
                    Filter.planID = TimePlanCombo.Text.ToUpper();
                    TFile.SetFilter(Filter);
                    TFile.WriteData(TimingFile.Content.ToString(), 0, new SetOf<eGroupBy>());

                    Recs = TFile.recsDone;

                    TFile.Dispose();
                }
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }

            if (Recs > 0)
                Panel1.Content = "Write Timings, " + GrapHelpUnitUnit.dStr(Recs) + " Intersections's Timing Written.";
            else
                Panel1.Content = "Write Timings, No Intersections Written.";

            // Reloads the tab, which rescans the timing file just written.
            refreshCtls(null);
        }

        /**********
        ' *  <summary>
        ' *  Change volume filename for reading
        ' *</summary>
        ' *<param name="Sender">Who called</param>
        ' * *//** <summary>
        ' * hange volume filename for readin
        ' * </summary>
        ' * <param name="Sender"></param>
        */
        public void VolRdFileClick(object? Sender, RoutedEventArgs? e)
        {
            // Lets the user choose the volume file or folder for the current style. A confirmed
            // choice is stored in the INI file along with the style, and the tab is reloaded.
            var fn = VolumeFileRd.Content.ToString();
            if (SelectVolumeFile(ref fn, volStyle))
            {
                //With project native INI file
                var ini = GetNet().project.CreateNetIniFileObject();
                // Setting the index here raises StyleRdClick while bSettingUp is false, so that
                // handler also saves and refreshes.
                StyleRd.SelectedIndex = (int)volStyle;
                ini.WriteString(SynDataListFrmUnit.DataSect, "VolStyle", ((int)volStyle).ToString());
                // File names are stored separately for each style, so switching style brings back
                // that style's last path.
                SynDataCoreModel.VolumeSaveDataFilename(ini, SynDataListFrmUnit.DataSect, volStyle, fn);
                ini.Dispose();
                refreshCtls(null);
            }
        }

        /**********
        ' *  <summary>
        ' *  Read data from a file
        ' *</summary>
        ' *<param name="Sender">Who called</param>
        ' * *//** <summary>
        ' * ead data fil
        ' * </summary>
        ' * <param name="Sender"></param>
        */
        public void VolReadClick(object? Sender, RoutedEventArgs? e)
        {
            // Reads volume data from one CSV file or from a folder of matching files. The read is
            // filtered by the scenario's time range, date range and days of week, and the
            // collected data is then applied to each intersection. Progress and any missing data
            // are logged to an error window.
            var AppError = SynErrorMemoWnd.InitErrorCheckWindow(this, "Synchro Volume: Errors and Warnings", "", true);

            var Recs = 0;
            var Filter = new TTextFilter();

            var VFile = new TVolumeFile(GetNet(), this);

            var TotalNodes = 0;
            var HaveData = 0;
            var NodesFound = false;
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                SaveCtls(true);

                TextDataUnitUnit.clearFilter(ref Filter);
                Filter.curI = curI;
                Filter.curZone = curZone;
                // A negative dataTimeFrom means no time filter. When only the start is set, time2
                // falls back to 9999.
                if (GetNet().networkScenario.dataTimeFrom >= 0)
                {
                    Filter.time1 = GetNet().networkScenario.dataTimeFrom;
                    Filter.time2 = 9999;
                    if (GetNet().networkScenario.dataTimeTo >= 0) Filter.time2 = GetNet().networkScenario.dataTimeTo;
                }

                // A date filter applies only when dataDateFrom is on or after the OLE Automation
                // zero date; SaveCtls uses FromOADate(-1) for "not set". With no end date, date2
                // equals date1, giving a one-day range.
                if (GetNet().networkScenario.dataDateFrom.ToOADate() >= 0)
                {
                    Filter.date1 = GetNet().networkScenario.dataDateFrom.Ticks;
                    Filter.date2 = Filter.date1;
                    if (GetNet().networkScenario.dataDateTo.ToOADate() >= 0)
                        Filter.date2 = GetNet().networkScenario.dataDateTo.Ticks;
                }

                // An empty day set means no day filter, which is how the file-level check below
                // treats it.
                Filter.dow = new SetOf<DayOfWeek>();
                // Each letter turns on one day: S Sunday, M Monday, T Tuesday, W Wednesday, H
                // Thursday, F Friday, A Saturday. For example, "MWF" gives Monday, Wednesday and
                // Friday.
                if (GetNet().networkScenario.dataDOW != string.Empty)
                {
                    if (GetNet().networkScenario.dataDOW.ToUpper().IndexOf("S") + 1 > 0)
                        Filter.dow |= new SetOf<DayOfWeek>(DayOfWeek.Sunday);
                    if (GetNet().networkScenario.dataDOW.ToUpper().IndexOf("M") + 1 > 0)
                        Filter.dow |= new SetOf<DayOfWeek>(DayOfWeek.Monday);
                    if (GetNet().networkScenario.dataDOW.ToUpper().IndexOf("T") + 1 > 0)
                        Filter.dow |= new SetOf<DayOfWeek>(DayOfWeek.Tuesday);
                    if (GetNet().networkScenario.dataDOW.ToUpper().IndexOf("W") + 1 > 0)
                        Filter.dow |= new SetOf<DayOfWeek>(DayOfWeek.Wednesday);
                    if (GetNet().networkScenario.dataDOW.ToUpper().IndexOf("H") + 1 > 0)
                        Filter.dow |= new SetOf<DayOfWeek>(DayOfWeek.Thursday);
                    if (GetNet().networkScenario.dataDOW.ToUpper().IndexOf("F") + 1 > 0)
                        Filter.dow |= new SetOf<DayOfWeek>(DayOfWeek.Friday);
                    if (GetNet().networkScenario.dataDOW.ToUpper().IndexOf("A") + 1 > 0)
                        Filter.dow |= new SetOf<DayOfWeek>(DayOfWeek.Saturday);
                    // All seven days selected is turned back into an empty set, so it is treated
                    // as no day filter.
                    if (Filter.dow == new SetOf<DayOfWeek>(DayOfWeek.Sunday, DayOfWeek.Monday, DayOfWeek.Tuesday,
                            DayOfWeek.Wednesday, DayOfWeek.Thursday, DayOfWeek.Friday, DayOfWeek.Saturday))
                        Filter.dow = new SetOf<DayOfWeek>();
                }

                VFile.SetFilter(Filter);
                // Clears all volume slots up to MAX_NODE_ID, so only data from this read is
                // applied below.
                for (var i = 1; i <= GrapHelpUnitUnit.MAX_NODE_ID; i++)
                    VFile.VolDat[i] = null;
                var FirstLine = VolumeFileRd.Content.ToString();

                GetNet().BeginTrans(true);
                // The Metric_Comma style reads the one named file directly. Every other style
                // treats the name as a folder with a wildcard pattern.
                if (volStyle == TVolumeStyle.tsMetric_Comma)
                {
                    NodesFound = true;
                    VFile.ReadData(FirstLine, 0, 0);
                    AppError.ErrorCheck.AddError(CommonConstants.SIM_INFO_LOG, 0,
                        "Read Volumes, file:" + FirstLine + "  " + GrapHelpUnitUnit.dStr(VFile.recsDone) +
                        " Records read.", 0);
                    Recs += VFile.recsDone;
                }
                else
                {
                    try
                    {
                        // SplitPath separates the folder from the wildcard. For example,
                        // "C:\vols\V*.CSV" lists the files in C:\vols that match V*.CSV.
                        var (folderFile, fileFilter) = FileOperationsUnit.SplitPath(FirstLine);
                        foreach (var fn in Directory.EnumerateFiles(folderFile, fileFilter))
                        {
                            var DoIt = true;
                            // Set for each file that matches the pattern, even one filtered out
                            // below, so the "file not found" message shows only when nothing
                            // matched.
                            NodesFound = true;
                            var Node = 0;
                            long ds = 0;
                            switch (volStyle)
                            {
                                // For 8-hour sheets the date comes from the file name. The file is
                                // skipped if no date is found, if the date lies outside date1 to
                                // date2, or if its weekday is not in a non-empty day set.
                                case TVolumeStyle.tsUSA_8HourSheet:
                                    ds = TextDataUnitUnit.GetDateTicksFromFileName(Path.GetFileName(fn));
                                    if (ds < 0) DoIt = false;
                                    if (VFile.filter.date1 >= 0 && ds < VFile.filter.date1) DoIt = false;
                                    if (VFile.filter.date2 >= 0 && ds > VFile.filter.date2) DoIt = false;
                                    if (VFile.filter.dow != new SetOf<DayOfWeek>())
                                        if (!VFile.filter.dow.Contains(new DateTime(ds).DayOfWeek))
                                            DoIt = false;
                                    break;
                                // For TMC files the node id comes from the file name, and the file
                                // is read only when that node is selected in the volume file.
                                case TVolumeStyle.tsTMC_FDOT:
                                    Node = TextDataUnitUnit.IntFromFileName(Path.GetFileName(fn));
                                    if (!VFile.mNodeIsSelected[Node]) DoIt = false;
                                    break;
                            }

                            if (DoIt)
                            {
                                // Passes the node id and the date taken from the file name, so the
                                // reader can credit records that lack them.
                                VFile.ReadData(fn, Node, ds);
                                AppError.ErrorCheck.AddError(CommonConstants.SIM_INFO_LOG, 0,
                                    "Read Volumes, file:" + fn + "  " + GrapHelpUnitUnit.dStr(VFile.recsDone) +
                                    " Records read.", 0);
                                Recs += VFile.recsDone;
                            }
                        }

                        if (!NodesFound)
                            AppError.ErrorCheck.AddError(CommonConstants.SIM_INFO_LOG, 0,
                                $"Read Volumes, file not found in {FirstLine}", 0);
                    }
                    catch
                    {
                        //Not valid file or folder, no file found, so ignore reading
                        AppError.ErrorCheck.AddError(CommonConstants.SIM_INFO_LOG, 0,
                            $"Invalid file or folder {FirstLine}", 0);
                    }
                }

                // Data is applied only when at least one file was matched or read. Each
                // intersection counts toward TotalNodes, and HaveData counts those that received
                // data.
                if (NodesFound)
                    for (var i = 1; i <= GetNet().mMaxNodeId; i++)
                    {
                        var temp_node = GetNet().NetNode(i);
                        if (temp_node != null && temp_node.IsIntersection())
                        {
                            TotalNodes++;
                            if (VFile.VolDat[i] == null)
                            {
                                // Missing data is logged only for intersections inside the chosen
                                // zone or intersection scope.
                                if (GetNet().IsIntInScope(i, curZone, curI))
                                    AppError.ErrorCheck.AddError(CommonConstants.SIM_READ_VOLUMES_LOG, 0,
                                        "Read Volumes, No data.", i);
                            }
                            else
                            {
                                HaveData++;
                                // The low four bits of dataPercentile give the read-method index
                                // and bit 16 gives the PHF flag. For example, 18 means method 2
                                // with PHF set.
                                VFile.VolDat[i].SetIntData(temp_node, GetNet().networkScenario.dataPercentile & 15,
                                    (GetNet().networkScenario.dataPercentile & 16) != 0, AppError.ErrorCheck);
                            }
                        }
                    }

                VFile.Dispose();
                GetNet().EndTrans(new SetOf<EFlagsEnum>());
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }

            // Example: 3 of 5 intersections receiving data from 120 records gives a message with
            // "3 of 5" and "120 Records".
            if (Recs > 0)
                Panel1.Content = "Read Volumes, " + GrapHelpUnitUnit.dStr(HaveData) + " of " +
                                 GrapHelpUnitUnit.dStr(TotalNodes) + " Intersections's Read. " +
                                 GrapHelpUnitUnit.dStr(Recs) + " Records.";
            else
                Panel1.Content = "Read Volumes, No Intersections Read.";
        }

        /**********
        ' *  <summary>
        ' *  Write data to a file
        ' *</summary>
        ' *<param name="Sender">Who called</param>
        ' * *//** <summary>
        ' * rite data to fil
        ' * </summary>
        ' * <param name="Sender"></param>
        */
        public void volWriteClick(object? Sender, RoutedEventArgs? e)
        {
            // Writes one hour of volume data for a single date and time, grouped by intersection,
            // to the file in VolWrFileLbl.
            var Recs = 0;
            var Filter = new TTextFilter();

            var ValidDate = true;
            // SaveCtls runs first so that DataDate and dataTime come from the Write tab's controls
            // before they are checked.
            SaveCtls(true);
            // SaveCtls sets DataDate to FromOADate(-1) when the date is blank or cannot be parsed,
            // which fails this check.
            if (GetNet().networkScenario.DataDate < DateTime.FromOADate(0))
            {
                SynchroDesktopSession.ProjectModel.ErrorLog.AddError("Write Volumes", "Must specify date, try again.");
                ValidDate = false;
            }

            if (GetNet().networkScenario.dataTime < 0)
            {
                SynchroDesktopSession.ProjectModel.ErrorLog.AddError("Write Volumes", "Must specify time, try again.");
                ValidDate = false;
            }

            // Both errors are logged before returning, so the user sees every missing field at
            // once.
            if (!ValidDate) return;
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                var VFile = new TVolumeFile(GetNet(), this);

                TextDataUnitUnit.clearFilter(ref Filter);
                Filter.curI = curI;
                Filter.curZone = curZone;
                // The date is truncated to a whole OLE Automation day number, and date1 and date2
                // are equal, giving a one-day range.
                Filter.date1 = (int)Math.Truncate(GetNet().networkScenario.DataDate.ToOADate());
                Filter.date2 = (int)Math.Truncate(GetNet().networkScenario.DataDate.ToOADate());
                Filter.time1 = GetNet().networkScenario.dataTime;
                Filter.time2 = GetNet().networkScenario.dataTime;
                // A duration of 60, with start and end at the same time, makes up the single
                // interval that is written.
                Filter.duration = 60;
                // Grouping by intersection is the only grouping requested.
                SetOf<eGroupBy> g = new()
                {
                    eGroupBy.Int
                };
                VFile.SetFilter(Filter);
                var f = VolWrFileLbl.Content.ToString();
                VFile.WriteData(f, 0, g);
                Recs = VFile.recsDone;
                VFile.Dispose();
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }

            // The refresh runs before the status is set, so the scan it starts cannot overwrite
            // the result message.
            refreshCtls(null);
            if (Recs > 0)
                Panel1.Content = "Write Volumes, " + GrapHelpUnitUnit.dStr(Recs) + " Intersections's Volume Written.";
            else
                Panel1.Content = "Write Volumes, No Intersections Written.";
        }

        /**********
        ' *  <summary>
        ' *  Retype volume filename for writing
        ' *</summary>
        ' *<param name="Sender">Who called</param>
        ' * *//** <summary>
        ' * Retype volume filename for writin
        ' * </summary>
        ' * <param name="Sender"></param>
        */
        public void wrVolClickClick(object? Sender, RoutedEventArgs? e)
        {
            // Chooses the file name for writing volumes. The write always uses the single CSV
            // style, so the name is stored under Metric_Comma.
            string fn;
            fn = VolWrFileLbl.Content.ToString();
            if (SelectVolumeFile(ref fn, TVolumeStyle.tsMetric_Comma))
            {
                //With project native INI file
                var ini = GetNet().project.CreateNetIniFileObject();
                // This is the same INI slot that refreshCtls reads for both volume tabs when the
                // style is Metric_Comma.
                SynDataCoreModel.VolumeSaveDataFilename(ini, SynDataListFrmUnit.DataSect,
                    TVolumeStyle.tsMetric_Comma, fn);
                ini.Dispose();
                refreshCtls(null);
            }
        }

        /// <summary>
        /// Copies the picked date into the date combo as a short date, and into DowWr as the short
        /// weekday name.
        /// </summary>
        private void DateWrDP_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (DateWrDP.SelectedDate.HasValue)
                {
                    DateWr.Text = DateWrDP.SelectedDate.Value.ToString("d");
                    DowWr.Content = DateWrDP.SelectedDate.Value.ToString("ddd");
                }
            }
            catch
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Copies a date chosen from the combo's list back into the picker, keeping the two
        /// controls in step.
        /// </summary>
        private void DateWr_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Parsing uses the current culture, the same culture the ToString("d") that filled
                // the list uses.
                if (DateWr.SelectedValue != null)
                    DateWrDP.SelectedDate = DateTime.Parse(DateWr.SelectedValue.ToString());
            }
            catch
            {
                e.Handled = true;
            }
        }

        /**********
        ' *  <summary>
        ' *  Get the pointer to the network system
        ' *</summary>
        ' * *//** <summary>
        ' * t the pointer to the network syste
        ' * </summary>
        */
        private TSNetwork GetNet()
        {
            // Every handler reaches the network through here, so _project must have been set by
            // CallUp.
            return _project.ActiveNetwork;
        }

        /**********
        ' *  <summary>
        ' *  Setup the controls.
        ' *</summary>
        ' *<param name="newTab">Tab to set up</param>
        ' * *//** <summary>
        ' * up the controls.
        ' * </summary>
        ' * <param name="newTab"></param>
        */
        private void refreshCtls(TabItem newTab)
        {
            // Loads one tab's controls from the INI file and the network scenario, and starts a
            // scan for tabs that have lists to fill. A null tab means the tab now selected.
            if (bSettingUp)
                return;

            if (newTab == null)
                newTab = (TabItem)TabbedNotebook1.SelectedItem;

            //With network form native INI file
            var ini = GetNet().project.CreateNetIniFileObject();
            // Both volume tabs share one block. The Write tab always uses Metric_Comma whatever
            // style is stored.
            if (newTab == ReadVolSht || newTab == WriteVolSht)
            {
                volStyle =
                    (TVolumeStyle)ini.ReadInteger(SynDataListFrmUnit.DataSect, "VolStyle", 0);
                if (newTab == WriteVolSht)
                    volStyle = TVolumeStyle.tsMetric_Comma;

                string s;
                // Guards the programmatic change of StyleRd, so StyleRdClick does not call back
                // into this method.
                bSettingUp = true;
                StyleRd.SelectedIndex = (int)volStyle;
                bSettingUp = false;
                // The same stored name is shown on both the read and the write labels.
                s = SynDataCoreModel.VolumeDataFilename(ini, SynDataListFrmUnit.DataSect, volStyle);

                VolumeFileRd.Content = s;
                VolWrFileLbl.Content = s;

                // Takes the method index from the low four bits. An index that matches no item
                // gives -1, which falls back to the first method.
                ReadVolMethod.SelectedIndex = GetNet().networkScenario.dataPercentile & 15;
                if (ReadVolMethod.SelectedIndex == -1) ReadVolMethod.SelectedIndex = 0;
                PHFSet.IsChecked = (GetNet().networkScenario.dataPercentile & 16) == 16;

                DayofWeekCmb.Text = GetNet().networkScenario.dataDOW;

                // Negative times and dates before the OLE Automation zero date stand for "not set"
                // and are shown as empty text.
                if (GetNet().networkScenario.dataTimeFrom >= 0)
                    TimeFrom.Text = GrapHelpUnitUnit.FormatTimeEx(GetNet().networkScenario.dataTimeFrom);
                else
                    TimeFrom.Text = string.Empty;

                if (GetNet().networkScenario.dataTimeTo >= 0)
                    TimeTo.Text = GrapHelpUnitUnit.FormatTimeEx(GetNet().networkScenario.dataTimeTo);
                else
                    TimeTo.Text = string.Empty;

                if (GetNet().networkScenario.dataDateFrom >= DateTime.FromOADate(0))
                    DateFrom.Text = GetNet().networkScenario.dataDateFrom.ToString("d");
                else
                    DateFrom.Text = string.Empty;

                if (GetNet().networkScenario.dataDateTo >= DateTime.FromOADate(0))
                    DateTo.Text = GetNet().networkScenario.dataDateTo.ToString("d");
                else
                    DateTo.Text = string.Empty;

                if (GetNet().networkScenario.dataTime >= 0)
                    TimeWr.Text = GrapHelpUnitUnit.FormatTimeEx(GetNet().networkScenario.dataTime);
                else
                    TimeWr.Text = string.Empty;

                // The picker, the date text and the weekday label are filled together, or all
                // cleared together.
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

                // Clears the status text, then rescans the selected volume file to fill the time
                // and date combos.
                SetStatus(string.Empty);
                StartScan();
            }
            else if (newTab == TimingSht == true)
            {
                // Default names such as "TIMING.CSV" are used until a file has been chosen and
                // stored.
                var s = ini.ReadString(SynDataListFrmUnit.DataSect, "TimeFile", "TIMING.CSV");
                TimingFile.Content = s;

                TimePlanCombo.Text = GetNet().networkScenario.dataTiming;
                // Scans the timing file so TimePlanCombo lists the plans it contains.
                StartScan();
            }
            else if (newTab == PhaseSht == true)
            {
                var s = ini.ReadString(SynDataListFrmUnit.DataSect, "PhaseFile", "PHASING.CSV");
                PhaseFile.Content = s;
            }
            else if (newTab == LaneSht == true)
            {
                var s = ini.ReadString(SynDataListFrmUnit.DataSect, "LaneFile", "LANES.CSV");
                LaneFile.Content = s;
            }
            else if (newTab == LayoutSht == true)
            {
                var s = ini.ReadString(SynDataListFrmUnit.DataSect, "LayoutFile", "LAYOUT.CSV");
                LayoutFile.Content = s;
            }

            // The Phase, Lane and Layout tabs start no scan; they only load the stored file name.
            ini.Dispose();
        }

        /**********
        ' *  <summary>
        ' *  Save all the control values to the current scenario
        ' *</summary>
        ' *<param name="bDoIt"></param>
        ' * *//** <summary>
        ' * Save all the control values to the current sceenario
        ' * </summary>
        ' * <param name="bDoIt"></param>
        */
        private void SaveCtls(bool bDoIt)
        {
            // Copies the scope radio buttons into curZone and curI, then copies the selected tab's
            // fields into the network scenario. bDoIt, which only the read and write handlers
            // pass, also copies the read range start into dataTime and DataDate.
            if (ZoneRad.IsChecked.Value)
                curZone = ZoneList.Text;
            else
                curZone = "%any%";

            // The network's current zone is kept for both the zone and the intersection choice,
            // and cleared only when the whole network is chosen.
            if (ZoneRad.IsChecked.GetValueOrDefault() || IntRad.IsChecked.GetValueOrDefault())
                GetNet().mNetworkCurZone = ZoneList.Text;
            else
                GetNet().mNetworkCurZone = string.Empty;

            // FindIntSel turns the IntList selection into an intersection id.
            if (IntRad.IsChecked.Value)
                curI = GetNet().FindIntSel(IntList);
            else
                curI = 0;

            //With network form native INI file
            var ini = GetNet().project.CreateNetIniFileObject();
            if (TabbedNotebook1.SelectedItem == ReadVolSht)
            {
                // An empty box is stored as -1, meaning no bound.
                if (TimeFrom.Text == string.Empty)
                    GetNet().networkScenario.dataTimeFrom = -1;
                else
                    GetNet().networkScenario.dataTimeFrom = (short)GrapHelpUnitUnit.StringToTimeAMPM(TimeFrom.Text);

                if (TimeTo.Text == string.Empty)
                    GetNet().networkScenario.dataTimeTo = -1;
                else
                    GetNet().networkScenario.dataTimeTo = (short)GrapHelpUnitUnit.StringToTimeAMPM(TimeTo.Text);

                // With bDoIt set, the start time becomes the write time only if it is set and is
                // not more than 120 past the end time.
                if (bDoIt && GetNet().networkScenario.dataTimeFrom <=
                    GetNet().networkScenario.dataTimeTo + 120 && GetNet().networkScenario.dataTimeFrom >= 0)
                {
                    GetNet().networkScenario.dataTime = GetNet().networkScenario.dataTimeFrom;
                    GetNet().networkScenario.dataTimeDisp = GetNet().networkScenario.dataTime;
                }

                // Blank or unparseable dates are stored as FromOADate(-1), which the rest of the
                // form treats as "not set".
                if (DateFrom.Text == string.Empty)
                {
                    GetNet().networkScenario.dataDateFrom = DateTime.FromOADate(-1);
                }
                else
                {
                    try
                    {
                        GetNet().networkScenario.dataDateFrom = DateTime.Parse(DateFrom.Text);
                    }
                    catch (Exception)
                    {
                        GetNet().networkScenario.dataDateFrom = DateTime.FromOADate(-1);
                    }
                }

                if (DateTo.Text == string.Empty)
                {
                    GetNet().networkScenario.dataDateTo = DateTime.FromOADate(-1);
                }
                else
                {
                    try
                    {
                        GetNet().networkScenario.dataDateTo = DateTime.Parse(DateTo.Text);
                    }
                    catch (Exception)
                    {
                        GetNet().networkScenario.dataDateTo = DateTime.FromOADate(-1);
                    }
                }

                // DataDate takes the read date only for a single-day range whose date is at or
                // after OLE Automation day 1000.
                if (bDoIt && DateFrom.Text == DateTo.Text &&
                    GetNet().networkScenario.dataDateFrom >= DateTime.FromOADate(1000))
                    GetNet().networkScenario.DataDate = GetNet().networkScenario.dataDateFrom;

                // Only the first 8 characters of the day letters are kept.
                GetNet().networkScenario.dataDOW = DayofWeekCmb.Text.SafeSubstring(0, 8);

                // Packs the method index into the low bits and the PHF checkbox into bit 16. For
                // example, index 3 with PHF checked stores 19.
                GetNet().networkScenario.dataPercentile = (short)ReadVolMethod.SelectedIndex;
                if (PHFSet.IsChecked.GetValueOrDefault())
                    GetNet().networkScenario.dataPercentile = (short)(GetNet().networkScenario.dataPercentile | 16);
                volStyle = (TVolumeStyle)StyleRd.SelectedIndex;
                // The style is written at once, so refreshCtls reads the same style back.
                ini.WriteString(SynDataListFrmUnit.DataSect, "VolStyle", ((int)volStyle).ToString());
            }
            else if (TabbedNotebook1.SelectedItem == WriteVolSht)
            {
                try
                {
                    // Falls back to parsing the typed text when the picker is empty. Any failure,
                    // including having neither, stores FromOADate(-1).
                    if (!DateWrDP.SelectedDate.HasValue && DateWr.Text != string.Empty)
                        DateWrDP.SelectedDate = DateTime.Parse(DateWr.Text);
                    GetNet().networkScenario.DataDate = DateWrDP.SelectedDate.Value;
                }
                catch (Exception)
                {
                    GetNet().networkScenario.DataDate = DateTime.FromOADate(-1);
                }

                // Blank text gives -1. Values of 1440 or more wrap to 0, and anything below -1 is
                // set to -1, so the result is -1 or 0 up to 1439.
                GetNet().networkScenario.dataTime = GrapHelpUnitUnit.StringToTimeAMPM(TimeWr.Text);
                if (TimeWr.Text == string.Empty) GetNet().networkScenario.dataTime = -1;

                if (GetNet().networkScenario.dataTime >= 1440) GetNet().networkScenario.dataTime = 0;
                if (GetNet().networkScenario.dataTime < -1) GetNet().networkScenario.dataTime = -1;

                // The display time follows the write time only when one is set.
                if (GetNet().networkScenario.dataTime >= 0)
                    GetNet().networkScenario.dataTimeDisp = GetNet().networkScenario.dataTime;
            }
            else
            {
                // Other tabs store only the timing plan; the Phase, Lane and Layout tabs save
                // nothing beyond the scope.
                if (TabbedNotebook1.SelectedItem == TimingSht)
                    GetNet().networkScenario.dataTiming = TimePlanCombo.Text.ToUpper();
            }

            ini.Dispose();
        }

        /**********
        ' *  <summary>
        ' *     Sets the status bar text to str
        ' *</summary>
        ' *<param name="str"></param>
        ' * *//** <summary>
        ' *    Sets the status bar text to st
        ' * </summary>
        ' * <param name="str"></param>
        */
        private void SetStatus(string str)
        {
            // Status text shown below the tabs; the read and write handlers also set it directly.
            Panel1.Content = str;
        }

        /**********
        ' *  <summary>
        ' *  Start scanning.
        ' *</summary>
        ' * *//** <summary>
        ' * tart scanning
        ' * </summary>
        */
        private void StartScan()
        {
            // Ends any scan in progress, then opens the file behind the selected tab and starts
            // scanning it. For the multi-file volume styles it opens the first matching file that
            // can be read and then returns. When nothing opens, dataFile is disposed and set to
            // null.
            StopScan();
            bScanMulti = false;
            if (TabbedNotebook1.SelectedItem == TimingSht)
            {
                // Clears the list but keeps the plan the user typed.
                clearCombo(TimePlanCombo);
                dataFile = new TTimingFile(GetNet(), this);
                if (dataFile.OpenRead(TimingFile.Content.ToString()))
                {
                    // The header state is reset and the lists are prepared before the first slice
                    // of scanning runs.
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
            else if (TabbedNotebook1.SelectedItem == ReadVolSht || TabbedNotebook1.SelectedItem == WriteVolSht)
            {
                string fn;
                if (TabbedNotebook1.SelectedItem == ReadVolSht)
                    fn = VolumeFileRd.Content.ToString();
                else
                    fn = VolWrFileLbl.Content.ToString();

                // All six time and date combos are cleared, because the scan refills the lists
                // behind them.
                clearCombo(TimeFrom);
                clearCombo(TimeTo);
                clearCombo(TimeWr);
                clearCombo(DateFrom);
                clearCombo(DateTo);
                clearCombo(DateWr);
                dataFile = new TVolumeFile(GetNet(), this);
                switch (volStyle)
                {
                    case TVolumeStyle.tsUSA_8HourSheet:
                    case TVolumeStyle.tsTMC_FDOT:
                        // These styles read a folder pattern, so the scan moves through the
                        // matching files one at a time.
                        bScanMulti = true;
                        bool Found;
                        try
                        {
                            var (folderFile, fileFilter) = FileOperationsUnit.SplitPath(fn);
                            // The enumerator is kept in searchHandle so that ContinueScan can move
                            // to the next file later.
                            searchHandle = Directory.EnumerateFiles(folderFile, fileFilter).GetEnumerator();
                            Found = searchHandle.MoveNext();
                        }
                        catch
                        {
                            Found = false;
                        }

                        while (Found)
                        {
                            // Example: fn "C:\data\V*.CSV" gives scanPath "C:\data\", which is put
                            // before each matched file name.
                            scanPath = string.IsNullOrEmpty(fn) ? "" : Path.GetDirectoryName(fn) + "\\";
                            if (dataFile.OpenRead(scanPath + Path.GetFileName(searchHandle.Current)))
                            {
                                startupScan();
                                scanPage = (TabItem)TabbedNotebook1.SelectedItem;
                                if (volStyle == TVolumeStyle.tsUSA_8HourSheet)
                                {
                                    var ds = TextDataUnitUnit.GetDateTicksFromFileName(
                                        Path.GetFileName(searchHandle.Current));
                                    // An 8-hour sheet whose name holds no date is closed and
                                    // skipped; a dated one adds its date to the list.
                                    if (ds >= 0)
                                    {
                                        AddDate(ds);
                                    }
                                    else
                                    {
                                        dataFile.Close();
                                        Found = searchHandle.MoveNext();
                                        continue;
                                    }
                                }

                                dataFile.clearHeaderVars();
                                ContinueScan();
                                // Returns after the first file that opens; ContinueScan carries on
                                // with the rest.
                                return;
                            }

                            dataFile.Close();

                            Found = searchHandle.MoveNext();
                        }

                        // Reached when no matching file could be opened, so the volume file object
                        // is released.
                        if (dataFile != null)
                        {
                            dataFile.Dispose();
                            dataFile = null;
                        }

                        StopScan();
                        searchHandle?.Dispose();
                        break;
                }

                // The single-file style reads the path directly.
                if (!bScanMulti)
                {
                    if (dataFile.OpenRead(fn))
                    {
                        dataFile.clearHeaderVars();
                        startupScan();
                        scanPage = (TabItem)TabbedNotebook1.SelectedItem;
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

        /**********
        ' *  <summary>
        ' *  Setup lists for time,date,comment
        ' *</summary>
        ' * *//** <summary>
        ' * tup lists for time,date,commen
        ' * </summary>
        */
        private void startupScan()
        {
            // Fresh lists replace any from an earlier scan, and the dirty flag forces the first
            // UpdateCombos to rebuild every combo.
            bScanning = true;

            timeList = new TIntegerValuesSortedList();
            timeList2 = new TIntegerValuesSortedList();
            dateList = new TIntegerValuesSortedList();
            commentList = new TStringList();
            // A sorted list that ignores duplicates keeps each plan name once and in order.
            commentList.Sorted = true;
            commentList.Duplicates = TStrings.Duplicate.dupIgnore;
            bCombosDirty = true;
        }

        /**********
        ' *  <summary>
        ' *  Abort scanning.
        ' *</summary>
        ' * *//** <summary>
        ' * bort scanning
        ' * </summary>
        */
        private void StopScan()
        {
            // Returns when no scan is running, so it is harmless to call repeatedly, as StartScan
            // does first.
            if (!bScanning)
                return;
            bScanning = false;

            if (dataFile != null)
            {
                dataFile.Dispose();
                dataFile = null;
            }

            // The folder enumerator is disposed only in multi-file mode, the only mode that
            // creates it.
            if (bScanMulti) {
                searchHandle?.Dispose();
            }

            // The lists are released. AddDate, AddTime and AddComment need a scan that startupScan
            // has set up.
            timeList = null;
            timeList2 = null;
            dateList = null;
            commentList = null;
        }

        /**********
        ' *  <summary>
        ' *   dialog to return a folder for reading Volumes
        ' *  </summary>
        ' * *//** <summary>
        ' *   dialog to return a folder for reading Volume
        ' * </summary>
        ' * <param name="Directory"></param>
        ' * <param name="dir"></param>
        ' * <param name="Options"></param>
        ' * <returns></returns>
        */
        private bool SelectDirectoryEx(ref string Directory, ref string dir, SetOf<TSelectDirOpt> Options)
        {
            // Shows a folder dialog that starts at the folder part of Directory. If that throws,
            // the dialog is shown again starting at dir, and the choice is copied to both dir and
            // Directory. Returns true only when the user confirms.
            var result = false;
            var dlg = new DXFolderBrowserDialog();
            try
            {
                // SplitPath drops any file pattern, so "C:\vols\TMC*.VOL" opens at C:\vols.
                var (directoryPath, _) = FileOperationsUnit.SplitPath(Directory);
                dlg.SelectedPath = directoryPath;
                // The new-folder button appears only when sdAllowCreate is among the options.
                if (Options.Contains(TSelectDirOpt.sdAllowCreate))
                {
                    dlg.ShowNewFolderButton = true;
                }
                else
                {
                    dlg.ShowNewFolderButton = false;
                }

                result = dlg.ShowDialog().GetValueOrDefault();
                // Directory is overwritten even when the dialog is cancelled; callers act on it
                // only when the result is true.
                Directory = dlg.SelectedPath;
            }
            catch (Exception)
            {
                // In case of crash, use this
                dlg.SelectedPath = dir;
                if (Options.Contains(TSelectDirOpt.sdAllowCreate))
                {
                    dlg.ShowNewFolderButton = true;
                }
                else
                {
                    dlg.ShowNewFolderButton = false;
                }

                result = dlg.ShowDialog().GetValueOrDefault();
                dir = dlg.SelectedPath;
                if (result)
                {
                    Directory = dir;
                }
            }

            return result;
        }

        /**********
        ' *  <summary>
        ' *   dialog to return a file for reading Volumes
        ' *  </summary>
        ' * *//** <summary>
        ' *   dialog to return a file for reading Volume
        ' * </summary>
        ' * <param name="fn"></param>
        ' * <param name="volStyle"></param>
        ' * <returns></returns>
        */
        private bool SelectVolumeFile(ref string fn, TVolumeStyle volStyle)
        {
            // Chooses the input for a volume style. The folder styles return a folder plus a fixed
            // wildcard, and Metric_Comma returns one CSV file. fn changes only as described per
            // style.
            var result = false;

            // The project's file name is the fallback start point if the first folder dialog
            // fails.
            var folder = SynchroDesktopSession.ProjectModel.CurrentProject.FileName;
            var dir = fn;

            switch (volStyle)
            {
                case TVolumeStyle.tsTMC_FDOT:
                    result = SelectDirectoryEx(ref dir, ref folder, new SetOf<TSelectDirOpt>(TSelectDirOpt.sdAllowCreate,
                        TSelectDirOpt.sdPerformCreate, TSelectDirOpt.sdPrompt));
                    // Example: "C:\vols" becomes "C:\vols\TMC*.VOL". An empty folder gives just
                    // "TMC*.VOL".
                    fn = dir;
                    if (fn != string.Empty && fn[fn.Length - 1] != '\\') fn += "\\";
                    fn += "TMC*.VOL";
                    break;
                case TVolumeStyle.tsUSA_8HourSheet:
                    result = SelectDirectoryEx(ref dir, ref folder, new SetOf<TSelectDirOpt>(TSelectDirOpt.sdAllowCreate,
                        TSelectDirOpt.sdPerformCreate, TSelectDirOpt.sdPrompt));
                    // Builds the pattern the same way, for example "C:\vols\V*.CSV".
                    fn = dir;
                    if (fn != string.Empty && fn[fn.Length - 1] != '\\') fn += "\\";
                    fn += "V*.CSV";
                    break;
                case TVolumeStyle.tsMetric_Comma:
                    // CheckFileExists is off, so a new name can be chosen for writing.
                    var Dialog1 = new OpenFileDialog
                    {
                        Title = "Select File for Volume Data",
                        FileName = fn,
                        Filter = "Comma Seperated (*.csv)|*.csv",
                        FilterIndex = 1,
                        DefaultExt = "csv",
                        CheckFileExists = false
                    };
                    if (Dialog1.ShowDialog().Value)
                    {
                        fn = Dialog1.FileName;
                        result = true;
                    }

                    break;
            }

            return result;
        }

        /**********
        ' *  <summary>
        ' *  Clear combo list, keeping its text
        ' *</summary>
        ' *<param name="cmb"></param>
        ' * *//** <summary>
        ' * lear combo lis
        ' * </summary>
        ' * <param name="cmb"></param>
        */
        private void clearCombo(ComboBox cmb)
        {
            // The text is saved and restored around the clear, so the value the user typed
            // survives the list being emptied.
            var Save = cmb.Text;
            cmb.Items.Clear();
            cmb.Text = Save;
        }

        /**********
        ' *  <summary>
        ' *  Update time list
        ' *</summary>
        ' *<param name="cmb"></param>
        ' *<param name="timeList"></param>
        ' * *//** <summary>
        ' * pdate time lis
        ' * </summary>
        ' * <param name="cmb"></param>
        ' * <param name="timeList"></param>
        */
        private void upTimeCombo(ComboBox cmb, in TIntegerValuesList timeList)
        {
            // Shows each scanned time formatted by FormatTimeEx, keeping the typed text.
            var Save = cmb.Text;
            cmb.Items.Clear();
            for (var i = 0; i <= timeList.Len() - 1; i++)
                cmb.Items.Add(GrapHelpUnitUnit.FormatTimeEx(timeList.GetListIntegerValue(i)));
            cmb.Text = Save;
        }

        /**********
        ' *  <summary>
        ' *  Update string list
        ' *</summary>
        ' *<param name="cmb"></param>
        ' *<param name="strList"></param>
        ' * *//** <summary>
        ' * pdate string lis
        ' * </summary>
        ' * <param name="cmb"></param>
        ' * <param name="strList"></param>
        */
        private void upStringCombo(ComboBox cmb, in TStringList strList)
        {
            // Copies the sorted comment list into the combo, keeping the typed text.
            var Save = cmb.Text;
            cmb.Items.Clear();
            for (var i = 0; i <= strList.Count - 1; i++)
                cmb.Items.Add(strList.Get(i));
            cmb.Text = Save;
        }

        /**********
        ' *  <summary>
        ' *  Update date list
        ' *</summary>
        ' *<param name="cmb"></param>
        ' *<param name="timeList"></param>
        ' * *//** <summary>
        ' * pdate date lis
        ' * </summary>
        ' * <param name="cmb"></param>
        ' * <param name="timeList"></param>
        */
        private void upDateCombo(ComboBox cmb, in TIntegerValuesList timeList)
        {
            // Each value is DateTime ticks and is shown as a short date in the current culture.
            var Save = cmb.Text;
            cmb.Items.Clear();
            for (var i = 0; i <= timeList.Len() - 1; i++)
            {
                var j = timeList.GetLongIntegerValue(i);
                var dt = new DateTime(j);
                var s = dt.ToString("d");
                cmb.Items.Add(s);
            }

            cmb.Text = Save;
        }

        /**********
        ' *  <summary>
        ' *  Update lists
        ' *</summary>
        ' * *//** <summary>
        ' * pdate lists
        ' * </summary>
        */
        private void UpdateCombos()
        {
            // Does nothing unless the lists changed since the last rebuild; the flag is cleared
            // before rebuilding.
            if (!bCombosDirty)
                return;
            bCombosDirty = false;

            if (TabbedNotebook1.SelectedItem == ReadVolSht || TabbedNotebook1.SelectedItem == WriteVolSht)
            {
                // Sorting is removed while the items are replaced and added back afterwards. A
                // SortDescription with an empty property name sorts the items by their own value.
                TimeFrom.Items.SortDescriptions.Clear();
                upTimeCombo(TimeFrom, timeList);
                TimeFrom.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("",
                    System.ComponentModel.ListSortDirection.Ascending));

                TimeTo.Items.SortDescriptions.Clear();
                // TimeTo lists end times from timeList2, while TimeFrom and TimeWr list start
                // times.
                upTimeCombo(TimeTo, timeList2);
                TimeTo.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("",
                    System.ComponentModel.ListSortDirection.Ascending));

                TimeWr.Items.SortDescriptions.Clear();
                upTimeCombo(TimeWr, timeList);
                TimeWr.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("",
                    System.ComponentModel.ListSortDirection.Ascending));

                // All three date combos share the one scanned date list.
                upDateCombo(DateFrom, dateList);
                upDateCombo(DateTo, dateList);
                upDateCombo(DateWr, dateList);
            }
            else if (TabbedNotebook1.SelectedItem == TimingSht)
            {
                // The timing tab's only list is the plan names gathered by AddComment.
                TimePlanCombo.Items.SortDescriptions.Clear();
                upStringCombo(TimePlanCombo, commentList);
                TimePlanCombo.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("",
                    System.ComponentModel.ListSortDirection.Ascending));
            }
        }

        public TDataAcc(TCNetwork a_net)
        {
        }


        /// <summary>
        /// Tells callers whether a scan is open.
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

        /// <summary>
        /// Adds a string only if it is not already listed, and then marks the combos for
        /// rebuilding.
        /// </summary>
        public void AddComment(string str)
        {
            if (commentList.IndexOf(str) < 0)
            {
                bCombosDirty = true;
                commentList.Add(str, null);
            }
        }

        /// <summary>
        /// The list sets bCombosDirty through the ref argument.
        /// </summary>
        public void AddDate(long dat)
        {
            dateList.AddIntegerValueToSortedList(dat, ref bCombosDirty);
        }

        /// <summary>
        /// Records the start time and an end time of t + dur. A duration of 0 counts as 15, so t =
        /// 420 with dur 0 adds 435 to timeList2.
        /// </summary>
        public void AddTime(long t, int dur)
        {
            timeList.AddIntegerValueToSortedList(t, ref bCombosDirty);
            if (dur == 0) dur = 15;
            timeList2.AddIntegerValueToSortedList(t + dur, ref bCombosDirty);
        }

        /// <summary>
        /// Opens the form for a project at the given tab. bSettingUp stays true while the tab is
        /// selected, the window is shown and the notice runs, so handlers do not act before the
        /// scope controls are filled.
        /// </summary>
        public void CallUp(TSProject project, int tabIndex)
        {
            _project = project;
            bSettingUp = true;
            TabbedNotebook1.SelectedIndex = tabIndex;
            Show();
            // Processes pending events so the window appears before the modal notice.
            Application.Current.DoEvents();
            SynCustMessage.MessageDlgAsk(
                "Combined data file type is also available.;" + "\nUse Save-As, Open, and Merge from File menu" +
                "\nto read and write CSV data files with all network data.", TMsgDlgType.mtInformation,
                new SetOf<TMsgDlgBtn>(TMsgDlgBtn.mbOK), 0, "Data 7");
            bSettingUp = false;
            curI = SynMainFrmModel.frmSynchroMain.GetCurrentI();
            // A non-zero result from GetCurrentD clears the intersection choice, so the scope
            // falls back to zone or network.
            if (SynMainFrmModel.frmSynchroMain.GetCurrentD() > 0) curI = 0;
            ZoneList.Items.SortDescriptions.Clear();
            GetNet().ListZones(ZoneList);
            ZoneList.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("",
                System.ComponentModel.ListSortDirection.Ascending));
            ZoneList.Text = GetNet().mNetworkCurZone;
            // The radio button follows the scope: an intersection if one is chosen, otherwise a
            // zone if one is set, otherwise the whole network.
            if (curI > 0) IntRad.IsChecked = true;
            else if (GetNet().mNetworkCurZone != string.Empty) ZoneRad.IsChecked = true;
            else NetRad.IsChecked = true;
            GetNet().FillNodeNamesList(IntList, curI, "%any%",
                new SetOf<SIM_StatTypeEnumSetEnum>(SIM_StatTypeEnumSetEnum.epSigned,
                    SIM_StatTypeEnumSetEnum.epUnsignedOnly), false);
            // Loads the selected tab last, after the scope controls are filled.
            refreshCtls(null);
        }

        public void ContinueScan()
        {
            // Scans the open file for up to about 100 ms per call, then rebuilds any combos that
            // changed. When ScanData reports true, multi-file mode opens the next matching file,
            // and single-file mode ends the scan. If the time runs out first, the file stays open
            // and bScanning stays true, so a later call resumes.
            if (!bScanning)
                return;

            var time = CommonSystemUnit.GetTickCount64();

            var result = false;

            do
            {
                // recsDone is reset before each ScanData call.
                dataFile.recsDone = 0;

                if (dataFile.ScanData())
                {
                    result = true;
                    break;
                }
            } while (TickTimeHelper.TickCountInterval(time, CommonSystemUnit.GetTickCount64()) <= 100);

            // Called whether or not the file finished, so values found in this slice appear at
            // once.
            UpdateCombos();
            if (result)
                if (bScanMulti)
                {
                    bool ok;
                    do
                    {
                        ok = searchHandle.MoveNext();
                        if (!ok)
                        {
                            break;
                        }

                        // Each following file is opened from scanPath plus the enumerated name,
                        // the same way StartScan opens the first.
                        if (dataFile.OpenRead(scanPath + Path.GetFileName(searchHandle.Current)))
                        {
                            if (volStyle == TVolumeStyle.tsUSA_8HourSheet)
                            {
                                var ds =
                                    TextDataUnitUnit.GetDateTicksFromFileName(
                                        Path.GetFileName(searchHandle.Current));
                                if (ds >= 0)
                                {
                                    AddDate(ds);
                                }
                                else
                                {
                                    dataFile.Close();
                                    continue; //continue while
                                }
                            }

                            dataFile.clearHeaderVars();
                            break;
                        }
                    } while (!ok);

                    // When the enumerator has no more files, the scan ends and dataFile is
                    // released.
                    if (!ok)
                    {
                        StopScan();
                        return;
                    }
                }
                else
                {
                    // In single-file mode, finishing the one file ends the scan.
                    StopScan();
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
