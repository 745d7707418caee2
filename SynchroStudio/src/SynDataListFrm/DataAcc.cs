/*
 * Window that moves network data between the in-memory network and CSV text files; each tab reads
 * or writes one kind of record (volumes, timings, phasings, lanes, layout) through a file object
 * created for that click and filtered by the zone or intersection chosen with the radio buttons.
 * The read and write handlers first call SaveCtls to copy the controls into curZone, curI and the
 * network scenario, wrap reads in BeginTrans/EndTrans on the network, and report the record count
 * in Panel1. refreshCtls works the other way, loading file names from the network's INI file and
 * scenario values into the controls, and then starts a scan of the chosen file whose times, dates
 * and plan names fill the combo boxes. That scan keeps an open file, an optional file-search
 * handle and sorted value lists in fields; ContinueScan advances it and StopScan releases it.
 * CallUp has to run first, because it sets the network that every handler reaches through GetNet.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AdditionalClasses;
using Microsoft.Win32;
using SynchroStudio.Models.V12.Core;
using CommonConstants;
using GrapHelpUnit;
using StatsUnit;
using SynCombinedFileUnit;
using SynDataCoreUnit;
using SynNetworkSUnit;
using SynTimePlansUnit;
using TextDataUnit;
using static CommonConstants.CommonConstantsUnit;
using static ErrorLogFrm.ErrorLogFrmUnit;
using static GrapHelpUnit.GrapHelpUnitUnit;
using static StatsUnit.StatsUnitUnit;
using static SynCombinedFileUnit.SynCombinedFileUnitUnit;
using static SynCustMessageUnit.SynCustMessageUnitUnit;
using static SynDataCoreUnit.SynDataCoreUnitUnit;
using static SynDataListFrmUnit;
using static SynMainFrm.SynMainFrmUnit;
using static SynNetworkSUnit.SynNetworkSUnitUnit;
using static SynTimePlansUnit.SynTimePlansUnitUnit;
using static TextDataUnit.TextDataUnitUnit;
using static SynErrorCheckUnit.SynErrorCheckUnitUnit;
using TSynchroErrorCheck = SynErrorCheckUnit.TSynchroErrorCheck;
namespace SynDataListFrm
{
    // TDataAcc
    public partial class TDataAcc : Window
    {

        /// <summary>
        /// True while the scan walks a set of files matched by a wildcard path (by-date CSV or TMC
        /// volume styles) instead of one file; StopScan then also closes searchHandle.
        /// </summary>
        internal bool bScanMulti;
        internal bool bScanning; // if true, we did NOT get to the end of the data while scanning
        /// <summary>
        /// Set while controls are filled from code, so StyleRdClick, TabbedNotebook1Change,
        /// TabbedNotebook1Changing and refreshCtls return early instead of reacting to those
        /// programmatic changes.
        /// </summary>
        internal bool bSettingUp;
        /// <summary>
        /// Intersection filter taken from IntList by SaveCtls; 0 means no single intersection is
        /// chosen. It is copied into every file filter or record-name setup.
        /// </summary>
        internal int curI;
        /// <summary>
        /// Bounding box of node coordinates for LayoutReadClick's extent check; LayoutReadClick
        /// resets it to the extreme int values before pass 1, so the first coordinate seen replaces
        /// each bound.
        /// </summary>
        internal int maxX;
        internal int maxY;
        internal int minX;
        internal int minY;
        /// <summary>
        /// Pass number, 1 to 4, of LayoutReadClick's repeated reads of the same layout file.
        /// </summary>
        internal int nPass;
        /// <summary>
        /// Record filled by the latest FindFirstFile/FindNextFile call of a multi-file scan; its
        /// cFileName is appended to scanPath to open each file.
        /// </summary>
        internal External.WIN32_FIND_DATA scanSearchRec;
        /// <summary>
        /// Volume file layout chosen in StyleRd and stored under "VolStyle" in the INI file; it
        /// decides between single-file and per-file (by-date CSV, TMC) reading and scanning.
        /// </summary>
        public SynDataCoreUnit.TVolumeStyle volStyle;
        /// <summary>
        /// File held open by the combo-box scan. StartScan creates it and StopScan disposes it; it
        /// is separate from the local file objects that the read and write handlers create.
        /// </summary>
        internal TSmartTextFile dataFile;
        internal TSNetwork net;
        /// <summary>
        /// Raised when the scan adds a new time, date or plan name; UpdateCombos refills the combo
        /// boxes only while this is set, then clears it.
        /// </summary>
        internal bool bCombosDirty;
        /// <summary>
        /// Tab that was selected when the current scan opened its file.
        /// </summary>
        internal TabItem scanPage;
        /// <summary>
        /// Sorted, duplicate-free plan names gathered while scanning a timing file and shown in
        /// TimePlanCombo.
        /// </summary>
        internal TStringList commentList;
        /// <summary>
        /// One dialog serves all four file picker buttons; SelTimeFileClick sets its title and
        /// start name per button. Overwrite prompting is off because the same path is picked both
        /// for reading and for writing.
        /// </summary>
        private SaveFileDialog SaveDialog1 = new SaveFileDialog { DefaultExt = ("dat"), Filter = "Comma Separated (*.csv)|*.csv", Title = "Select Data File", OverwritePrompt = false, };
        /// <summary>
        /// Zone filter set by SaveCtls; it holds "%any%" whenever the zone radio button is not
        /// checked.
        /// </summary>
        internal string curZone = String.Empty;
        /// <summary>
        /// Dates found by the scan; startupScan replaces the list and StopScan sets it to null.
        /// </summary>
        internal TIntegerValuesSortedList dateList = new TIntegerValuesSortedList();
        internal string scanPath = String.Empty;
        /// <summary>
        /// Find handle of a multi-file scan, opened by FindFirstFile in StartScan and closed by
        /// StopScan when bScanMulti is set.
        /// </summary>
        internal IntPtr searchHandle = System.IntPtr.Zero;
        /// <summary>
        /// timeList keeps scanned start times and timeList2 the matching end times, both added by
        /// AddTime.
        /// </summary>
        internal TIntegerValuesSortedList timeList = new TIntegerValuesSortedList();
        internal TIntegerValuesSortedList timeList2 = new TIntegerValuesSortedList();

        public string comment = String.Empty;
        public TDataAcc() : base()
        {
            InitializeComponent();
        }

        public void CloseButtonClick(System.Object Sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Shows the weekday abbreviation of the date typed in DateWr; any exception from parsing
        /// the text leaves "Err" in DowWr instead.
        /// </summary>
        public void DateWrChange(System.Object Sender)
        {
            DateTime t;
            t = new DateTime();
            try
            {
                t = StrToDateD(DateWr.Text);
                DowWr.Content = t.ToString("ddd");
            }
            catch (System.Exception e)
            {
                DowWr.Content = "Err"; // conversion error
            }
        }
        /// <summary>
        /// Cancels the close and hides the window instead, so the same instance, with its network
        /// and scan state, stays available for the next CallUp.
        /// </summary>
        public void FormClose(System.Object Sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }

        public void FormCreate(System.Object Sender, RoutedEventArgs e)
        {
            bScanning = false;
            dataFile = null;
        }

        /// <summary>
        /// Stores the control values on hide; false keeps SaveCtls from copying the read range into
        /// the scenario's current date and time.
        /// </summary>
        public void FormHide(System.Object Sender)
        {
            SaveCtls(false);
        }

        public void FormShow(System.Object Sender)
        {

        }


        /// <summary>
        /// Reads lane records for the current zone or intersection inside one network transaction.
        /// gTempDat is cleared before and after, so per-node scratch data neither leaks into this
        /// read nor outlives it.
        /// </summary>
        public void LaneReadClick(System.Object Sender, RoutedEventArgs e)
        {
            TLaneFile dataFile;
            int i;
            int recsDone;
            dataFile = new TLaneFile((TCNetwork)net);
            SaveCtls(true);
            dataFile.SetRecordNames(curI, curZone);
            for (i = 1; i <= GetNet().mMaxNodeId; i++)
                gTempDat[i] = null;
            GetNet().BeginTrans(true);
            dataFile.ReadData(LaneFile.Content.ToString(), 0, 0);
            recsDone = dataFile.recsDone;
            // DoTempDat applies what ReadData collected in gTempDat, so it has to run before the
            // loop below clears those entries.
            dataFile.DoTempDat();
            dataFile.Dispose();
            for (i = 1; i <= GetNet().mMaxNodeId; i++)
                gTempDat[i] = null;
            GetNet().EndTrans(new SetOf<EFlagsEnum>());
            if (recsDone > 0)
                Panel1.Content = $"Read Lanes, {dStr(recsDone)} Records Read.";
            else
                Panel1.Content = "Read Lanes, No Records Read.";
        }

        /// <summary>
        /// Writes lane records for the current zone or intersection; the wait cursor is reset in
        /// finally even if writing throws, and refreshCtls then reloads the tab's file name and
        /// scan.
        /// </summary>
        public void LaneWriteClick(System.Object Sender, RoutedEventArgs e)
        {
            int i;
            i = 0;
            Mouse.OverrideCursor = Cursors.Wait;
            TLaneFile dataFile = null;
            try
            {
                SaveCtls(true);
                dataFile = new TLaneFile((TCNetwork)net);
                dataFile.SetRecordNames(curI, curZone);
                dataFile.WriteData(LaneFile.Content.ToString(), 0, new SetOf<eGroupBy>());
                i = dataFile.recsDone;
                dataFile.Dispose();
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
            if (i > 0)
                Panel1.Content = $"Write Lanes, {dStr(i)} Lane Records Written.";
            else
                Panel1.Content = "Write Lanes, No Records Written.";
            refreshCtls(null);
        }

        /// <summary>
        /// Reads the layout file four times: pass 1 outside any transaction, then an extent check
        /// that can abort, then passes 2 to 4 inside one transaction, followed by a repair of
        /// one-way node links.
        /// </summary>
        public void LayoutReadClick(System.Object Sender, RoutedEventArgs e)
        {
            int i;
            bool bNotRef;
            int j;
            TTextFilter tmpFilter;
            tmpFilter = new TTextFilter();
            TLayoutFile dataFile = new TLayoutFile((TCNetwork)net);
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                SaveCtls(true);
                clearFilter(ref tmpFilter);
                tmpFilter.curI = curI;
                tmpFilter.curZone = curZone;
                // bAddInts is set on this filter and on no other filter in this window.
                tmpFilter.bAddInts = true;
                dataFile.SetFilter(tmpFilter);
                int p, k;
                TCNode node;
                // Every gTempDat slot up to MAX_NODE_ID is cleared before pass 1, so entries left
                // by other operations are not taken as part of this file.
                for (p = 1; p <= MAX_NODE_ID; p++)
                    gTempDat[p] = null;
                nPass = 1;
                maxX = -Int32.MaxValue;
                maxY = -Int32.MaxValue;
                minX = Int32.MaxValue;
                minY = Int32.MaxValue;

                dataFile.ReadData(LayoutFile.Content.ToString(), 0, 0);

                // Only nodes whose gTempDat entry is missing or not marked bIncluded add their
                // current coordinates; values already held in the bounds after pass 1 are kept and
                // widened.
                for (p = 1; p <= net.mMaxNodeId; p++)
                {
                    node = GetNet().NetNode(p);
                    if (!ReferenceEquals(node, null))
                    {
                        if (ReferenceEquals(gTempDat[p], null) || !gTempDat[p].bIncluded)
                        {
                            if (node.mCNodePoint.x > maxX)
                                maxX = node.mCNodePoint.x;
                            if (node.mCNodePoint.y > maxY)
                                maxY = node.mCNodePoint.y;
                            if (node.mCNodePoint.x < minX)
                                minX = node.mCNodePoint.x;
                            if (node.mCNodePoint.y < minY)
                                minY = node.mCNodePoint.y;
                        }
                    }
                }


                // maxX still equal to -Int32.MaxValue means no coordinate was recorded, so the
                // extent check is skipped.
                if (maxX > -Int32.MaxValue)
                {
                    // Example: minX = -50000 and maxX = 160000 give a spread of 210000, which is
                    // over 200000, so the read stops before any change is made; the message
                    // wording only depends on mIsMetric.
                    if (Math.Abs(maxX - minX) > 200000 || Math.Abs(maxY - minY) > 200000)
                    {
                        if (GetNet().mIsMetric)
                            AddError("Read Layout", "Difference in coordinates exceeds 20 km");
                        else
                            AddError("Read Layout", "Difference in coordinates exceeds 200,000 ft");
                        AddError("Read Layout", "Operation aborted.");
                        AddError("Read Layout", "To translate map, use translate map command");
                        AddError("Read Layout", "or provide new coordinates for ALL nodes.");
                        // BeginTrans has not been called yet on this path, so the return needs no
                        // EndTrans; the file and gTempDat are released here by hand.
                        Mouse.OverrideCursor = null; // Back to normal
                        dataFile.Dispose();
                        for (k = 1; k <= MAX_NODE_ID; k++)
                            gTempDat[k] = null;
                        return;
                    }
                }


                // Passes 2, 3 and 4 all run inside one transaction, so their changes are closed
                // together by EndTrans below.
                GetNet().BeginTrans(true);
                nPass = 2;
                dataFile.ReadData(LayoutFile.Content.ToString(), 0, 0);

                nPass = 3;
                dataFile.ReadData(LayoutFile.Content.ToString(), 0, 0);

                nPass = 4;
                dataFile.ReadData(LayoutFile.Content.ToString(), 0, 0);

                int recsDone;
                recsDone = dataFile.recsDone;

                dataFile.Dispose();

                // clean up layout connections
                for (k = 1; k <= MAX_NODE_ID; k++)
                    gTempDat[k] = null;
                // For each node i and each of its 9 approach slots, an adjacent node k that does
                // not list i back among its own 9 slots leaves a one-way link. That link is either
                // removed or made two-way.
                for (i = 1; i <= GetNet().mMaxNodeId; i++)
                {
                    if (!ReferenceEquals(net.NetNode(i), null))
                    {
                        for (j = 1; j <= 9; j++)
                        {
                            k = net.NetNode(i).GetAdjacentNodeId(j);
                            if (k != 0)
                            {
                                // Becomes true as soon as k lists i in any of its 9 slots.
                                bNotRef = false;
                                for (p = 1; p <= 9; p++)
                                {
                                    if (net.NetNode(k).GetAdjacentNodeId(p) == i)
                                        bNotRef = true;
                                }
                                if (!bNotRef)
                                {
                                    // non reference exists
                                    int m;
                                    // m is the approach slot that points back toward i from k. The
                                    // link is dropped only when i is neither an intersection nor a
                                    // bend, m is nonzero and k already has a node at slot m;
                                    // otherwise k gets an approach from i.
                                    m = net.NetNode(i).GetReverseApproachId(j);
                                    if (!net.NetNode(i).IsIntersectionOrBend() && m != 0 && net.NetNode(k).GetAdjacentNodeId(m) > 0)
                                    {
                                        // this node is not an intersection, and both ends are connected
                                        // just delete the connection
                                        net.NetNode(i).RemoveApproachFromNode(k);
                                    }
                                    else
                                        net.NetNode(k).AddApproachFromNode(i, 0, false);
                                }
                            }
                        }
                    }
                }

                // Records a units change on the network before EndTrans closes the transaction
                // opened for passes 2 to 4.
                GetNet().AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_UNITS });
                GetNet().EndTrans(new SetOf<EFlagsEnum>());
                if (recsDone > 0)
                    Panel1.Content = $"Read Layout, {dStr(recsDone)} Records Read.";
                else
                    Panel1.Content = "Read Layout, No Records Read.";
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Writes layout records for the current zone or intersection through a filter; the wait
        /// cursor is restored in finally and refreshCtls then refreshes the tab.
        /// </summary>
        public void LayoutWriteClick(System.Object Sender, RoutedEventArgs e)
        {
            int i = default;
            TTextFilter tmpFilter = default(TTextFilter);
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                SaveCtls(true);
                TLayoutFile dataFile = new TLayoutFile((TCNetwork)net);
                clearFilter(ref tmpFilter);
                tmpFilter.curI = curI;
                tmpFilter.curZone = curZone;
                dataFile.SetFilter(tmpFilter);
                dataFile.WriteData(LayoutFile.Content.ToString(), 0, new SetOf<eGroupBy>());
                i = dataFile.recsDone;
                dataFile.Dispose();
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
            if (i > 0)
                Panel1.Content = $"Write Layout, {dStr(i)} Layout Records Written.";
            else
                Panel1.Content = "Write Layout, No Records Written.";
            refreshCtls(null);
        }

        /// <summary>
        /// Reads phasing records inside one transaction. Each signal's current offset is saved in
        /// gTempDat first, so signals whose cycle must be recalculated can get that offset back
        /// afterwards.
        /// </summary>
        public void PhaseReadClick(System.Object Sender, RoutedEventArgs e)
        {
            TPhasingFile dataFile1;
            int i;
            int recsDone = 0;

            dataFile1 = new TPhasingFile((TCNetwork)net);
            SaveCtls(true);
            dataFile1.SetRecordNames(curI, curZone);
            // Every slot up to mMaxNodeId is cleared, and only TCSignal nodes receive a fresh
            // entry holding their present time-plan offset.
            for (i = 1; i <= GetNet().mMaxNodeId; i++)
            {
                gTempDat[i] = null;
                if (GetNet().NetNode(i) is TCSignal)
                {
                    gTempDat[i] = new TTempDat();
                    gTempDat[i].offset = ((TSTimePlan)GetNet().NetNode(i).GetTimePlan()).GetTimePlanOffset();
                }
            }
            GetNet().BeginTrans(true);
            dataFile1.ReadData(PhaseFile.Content.ToString(), 0, 0);
            recsDone = dataFile1.recsDone;
            dataFile1.Dispose();

            // process all the ones with a gdOffset
            for (i = 1; i <= GetNet().mMaxNodeId; i++)
            {
                if (!ReferenceEquals(gTempDat[i], null))
                {
                    if (gTempDat[i].bCalcCycle)
                    {
                        var node = GetNet().NetNode(i);
                        if (ReferenceEquals(node, null))
                        {
                            continue;
                        }
                        {
                            // Order matters: phases are set before the cycle, and the offset is
                            // applied last against the new cycle.
                            var withr = (TSTimePlan)node.GetTimePlan();
                            withr.setDynPhases();
                            withr.SetCYcle();
                            withr.SetOffsetForInt(gTempDat[i].offset);
                        }
                    }
                }
                gTempDat[i] = null;
            }
            GetNet().EndTrans(new SetOf<EFlagsEnum>());
            if (recsDone > 0)
                Panel1.Content = $"Read Phasings, {dStr(recsDone)} Records Read.";
            else
                Panel1.Content = "Read Phasings, No Records Read.";
        }

        /// <summary>
        /// Writes phasing records for the current zone or intersection and reports how many were
        /// written.
        /// </summary>
        public void PhaseWriteClick(System.Object Sender, RoutedEventArgs e)
        {
            int i;
            i = 0;
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                SaveCtls(true);
                TPhasingFile dataFile = new TPhasingFile((TCNetwork)net);
                dataFile.SetRecordNames(curI, curZone);
                dataFile.WriteData(PhaseFile.Content.ToString(), 0, new SetOf<eGroupBy>());
                i = dataFile.recsDone;
                dataFile.Dispose();
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
            if (i > 0)
                Panel1.Content = $"Write Phasings, {dStr(i)} Phasing Records Written.";
            else
                Panel1.Content = "Write Phasings, No Records Written.";
            refreshCtls(null);
        }

        /// <summary>
        /// Lets the user pick the file for the timing, phasing, lane or layout tab; the Sender
        /// decides which label is filled and which INI key stores the path.
        /// </summary>
        public void SelTimeFileClick(System.Object Sender, RoutedEventArgs e)
        {
            string curPath;
            string sectionName;
            curPath = string.Empty;
            sectionName = string.Empty;
            if (ReferenceEquals(Sender, SelTimeFile))
            {
                curPath = TimingFile.Content.ToString();
                SaveDialog1.Title = "Select File for Timing Data";
            }
            else if (ReferenceEquals(Sender, SelPhaseFile))
            {
                curPath = PhaseFile.Content.ToString();
                SaveDialog1.Title = "Select File for Phasing Data";
            }
            else if (ReferenceEquals(Sender, SelLaneFile))
            {
                curPath = LaneFile.Content.ToString();
                SaveDialog1.Title = "Select File for Lane Data";
            }
            else if (ReferenceEquals(Sender, SelLayoutFile))
            {
                curPath = LayoutFile.Content.ToString();
                SaveDialog1.Title = "Select File for Layout Data";
            }

            // The dialog opens on the path already shown for that tab.
            SaveDialog1.FileName = curPath;

            // Anything but a confirmed choice (Cancel or closing the dialog) returns with the
            // label and the INI file unchanged.
            if (SaveDialog1.ShowDialog((Window)this) != true)
                return;

            if (ReferenceEquals(Sender, SelTimeFile))
            {
                TimingFile.Content = SaveDialog1.FileName;
                sectionName = "TimeFile";
            }
            else if (ReferenceEquals(Sender, SelPhaseFile))
            {
                PhaseFile.Content = SaveDialog1.FileName;
                sectionName = "PhaseFile";
            }
            else if (ReferenceEquals(Sender, SelLaneFile))
            {
                LaneFile.Content = SaveDialog1.FileName;
                sectionName = "LaneFile";
            }

            else if (ReferenceEquals(Sender, SelLayoutFile))
            {
                LayoutFile.Content = SaveDialog1.FileName;
                sectionName = "LayoutFile";
            }
            // The chosen path is saved in the network's INI file under DataSect, keyed "TimeFile",
            // "PhaseFile", "LaneFile" or "LayoutFile", the same keys refreshCtls reads back.
            IniFile ir = (IniFile)GetNet().project.CreateNetIniFileObject();
            ir.WriteString(DataSect, sectionName, SaveDialog1.FileName.ToString());
            ir.Dispose();

            // Saves the other controls, then refreshCtls reloads the label from the INI file and
            // restarts the scan on the new file.
            SaveCtls(false);
            refreshCtls(null);
        }

        /// <summary>
        /// A style change the user makes is saved to the INI file by SaveCtls, and refreshCtls then
        /// loads the file name stored for that style and rescans it.
        /// </summary>
        public void StyleRdClick(System.Object Sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (bSettingUp)
                return;
            SaveCtls(false);
            refreshCtls(null);
        }

        /// <summary>
        /// Refreshes the newly selected tab and remembers its index in the network's dataCurPage.
        /// </summary>
        public void TabbedNotebook1Change(System.Object Sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles up from combo boxes inside the tabs, so only events raised
            // by the TabControl itself are treated as a tab switch.
            if (e.OriginalSource is TabControl)
            {
                if (bSettingUp)
                    return;
                refreshCtls((TabItem)TabbedNotebook1.SelectedItem);
                for (var i = 0, loopTo = TabbedNotebook1.Items.Count - 1; i <= loopTo; i++)
                {
                    if (ReferenceEquals(TabbedNotebook1.Items[i], TabbedNotebook1.SelectedItem))
                        GetNet().dataCurPage = (short)i;
                }
            }
        }

        /// <summary>
        /// Stores the values of the tab being left before the selection moves away from it.
        /// </summary>
        public void TabbedNotebook1Changing(System.Object Sender, ref bool AllowChange)
        {
            if (bSettingUp)
                return;
            SaveCtls(false);
        }

        /// <summary>
        /// Reads timing records for the plan named in TimePlanCombo, upper-cased, limited to the
        /// current zone or intersection, inside one transaction.
        /// </summary>
        public void TimeReadClick(System.Object Sender, RoutedEventArgs e)
        {
            TTextFilter tmpFilter;
            tmpFilter = new TTextFilter();
            int recsDone = 0;
            TTimingFile dataFile = new TTimingFile((TCNetwork)net);
            SaveCtls(true);
            clearFilter(ref tmpFilter);
            tmpFilter.curI = curI;
            tmpFilter.curZone = curZone;
            tmpFilter.planID = TimePlanCombo.Text.ToUpper();
            dataFile.SetFilter(tmpFilter);
            GetNet().BeginTrans(true);
            dataFile.ReadData(TimingFile.Content.ToString(), 0, 0);
            recsDone = dataFile.recsDone;
            dataFile.Dispose();
            GetNet().EndTrans(new SetOf<EFlagsEnum>());
            if (recsDone > 0)
                Panel1.Content = $"Read Timings, {dStr(recsDone)} Intersections's Timing Read.";
            else
                Panel1.Content = "Read Timings, No Intersections Read.";
        }

        /// <summary>
        /// Writes timing records for one plan; an empty plan name is reported as an error and
        /// nothing is written.
        /// </summary>
        public void TimeWriteClick(System.Object Sender, RoutedEventArgs e)
        {
            string plan;
            TTextFilter tmpFilter = default(TTextFilter);
            plan = TimePlanCombo.Text.ToUpper();
            if (plan == String.Empty)
            {
                AddError("Write Timing", "Must specify timing plan, try again.");
                return;
            }
            Mouse.OverrideCursor = Cursors.Wait;
            int recsDone;
            try
            {
                SaveCtls(true);
                TTimingFile dataFile = new TTimingFile((TCNetwork)net);
                clearFilter(ref tmpFilter);
                tmpFilter.curI = curI;
                tmpFilter.curZone = curZone;
                tmpFilter.planID = TimePlanCombo.Text.ToUpper();
                dataFile.SetFilter(tmpFilter);
                dataFile.WriteData(TimingFile.Content.ToString(), 0, new SetOf<eGroupBy>());
                recsDone = dataFile.recsDone;
                dataFile.Dispose();
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
            if (recsDone > 0)
                Panel1.Content = $"Write Timings, {dStr(recsDone)} Intersections's Timing Written.";
            else
                Panel1.Content = "Write Timings, No Intersections Written.";
            refreshCtls(null);
        }



        /// <summary>
        /// Picks the volume file for the current volStyle; on success the style and the file name
        /// for that style are saved to the INI file and the tab is refreshed.
        /// </summary>
        public void VolRdFileClick(System.Object Sender, RoutedEventArgs e)
        {
            string curPath;
            curPath = VolumeFileRd.Content.ToString();
            if (SelectVolumeFile(ref curPath, volStyle))
            {
                IniFile ir = (IniFile)GetNet().project.CreateNetIniFileObject();
                StyleRd.SelectedIndex = (int)volStyle;
                ir.WriteString(DataSect, "VolStyle", ((int)volStyle).ToString());
                VolumeSaveDataFilename(ir, DataSect, volStyle, curPath);
                ir.Dispose();
                refreshCtls(null);
            }
        }

        /// <summary>
        /// Reads volume data filtered by the scenario's time range, date range and days of the
        /// week, from one file or from every file matching a wildcard path. It then applies the
        /// collected per-node data to each intersection and logs intersections in scope that got
        /// none.
        /// </summary>
        public void VolReadClick(System.Object Sender, RoutedEventArgs e)
        {
            TSynchroErrorCheck errorCheckLogFile = new TSynchroErrorCheck();

            int recsDone;
            recsDone = 0;
            TCNode node;
            TVolumeFile dataFile2;
            int i;
            int i2;
            bool bSingleFile;
            External.WIN32_FIND_DATA f;
            f = default(External.WIN32_FIND_DATA);
            TTextFilter tmpFilter = default(TTextFilter);
            string curPath = string.Empty;
            bool bFindNext;
            IntPtr findH;
            findH = System.IntPtr.Zero;
            bool bOkToAdd;
            int i3;
            int j;

            errorCheckLogFile = new TSynchroErrorCheck("Synchro Volume: Errors and Warnings", "", true);

            dataFile2 = new TVolumeFile((TCNetwork)net);
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                SaveCtls(true);
                clearFilter(ref tmpFilter);
                tmpFilter.curI = curI;
                tmpFilter.curZone = curZone;
                // A negative dataTimeFrom means no time filter; with a start but no end, the end
                // defaults to 9999.
                if (GetNet().networkScenario.dataTimeFrom >= 0)
                {
                    tmpFilter.time1 = GetNet().networkScenario.dataTimeFrom;
                    tmpFilter.time2 = 9999;
                    if (GetNet().networkScenario.dataTimeTo >= 0)
                        tmpFilter.time2 = GetNet().networkScenario.dataTimeTo;
                }
                // Dates are compared as whole OLE Automation day numbers; with a start date but no
                // end date, the range is that single day.
                if (GetNet().networkScenario.dataDateFrom.ToOADate() >= 0)
                {
                    tmpFilter.date1 = (int)Math.Truncate(GetNet().networkScenario.dataDateFrom.ToOADate());
                    tmpFilter.date2 = tmpFilter.date1;
                    if (GetNet().networkScenario.dataDateTo.ToOADate() >= 0)
                        tmpFilter.date2 = (int)Math.Truncate(GetNet().networkScenario.dataDateTo.ToOADate());
                }
                // Each letter in dataDOW adds a day: S Sunday, M Monday, T Tuesday, W Wednesday, H
                // Thursday, F Friday, A Saturday. Example: "MTWHF" gives Monday to Friday, and
                // "SA" gives Sunday and Saturday.
                tmpFilter.dow = new SetOf<DayOfWeek>();
                if ((GetNet().networkScenario.dataDOW != string.Empty))
                {
                    if ((GetNet().networkScenario.dataDOW.ToUpper().IndexOf("S") + 1) > 0)
                        tmpFilter.dow += new SetOf<DayOfWeek> { DayOfWeek.Sunday };
                    if ((GetNet().networkScenario.dataDOW.ToUpper().IndexOf("M") + 1) > 0)
                        tmpFilter.dow += new SetOf<DayOfWeek> { DayOfWeek.Monday };
                    if ((GetNet().networkScenario.dataDOW.ToUpper().IndexOf("T") + 1) > 0)
                        tmpFilter.dow += new SetOf<DayOfWeek> { DayOfWeek.Tuesday };
                    if ((GetNet().networkScenario.dataDOW.ToUpper().IndexOf("W") + 1) > 0)
                        tmpFilter.dow += new SetOf<DayOfWeek> { DayOfWeek.Wednesday };
                    if ((GetNet().networkScenario.dataDOW.ToUpper().IndexOf("H") + 1) > 0)
                        tmpFilter.dow += new SetOf<DayOfWeek> { DayOfWeek.Thursday };
                    if ((GetNet().networkScenario.dataDOW.ToUpper().IndexOf("F") + 1) > 0)
                        tmpFilter.dow += new SetOf<DayOfWeek> { DayOfWeek.Friday };
                    if ((GetNet().networkScenario.dataDOW.ToUpper().IndexOf("A") + 1) > 0)
                        tmpFilter.dow += new SetOf<DayOfWeek> { DayOfWeek.Saturday };
                    // A set holding all seven days is replaced by the empty set, which the file
                    // loop below treats as no day filter.
                    if (tmpFilter.dow == new SetOf<DayOfWeek> { DayOfWeek.Sunday, DayOfWeek.Monday, DayOfWeek.Tuesday, DayOfWeek.Wednesday, DayOfWeek.Thursday, DayOfWeek.Friday, DayOfWeek.Saturday })
                        tmpFilter.dow = new SetOf<DayOfWeek>();
                }
                dataFile2.SetFilter(tmpFilter);
                int p;
                // volDat gathers per-node volumes during the reads; it is cleared first so only
                // this read's data is applied.
                for (p = 1; p <= MAX_NODE_ID; p++)
                    volDat[p] = null;

                bSingleFile = true;
                curPath = VolumeFileRd.Content.ToString();
                bFindNext = false;
                // By-date CSV and TMC styles treat the path as a search pattern for several files;
                // every other style reads the single named file.
                switch (volStyle)
                {
                    case SynDataCoreUnit.TVolumeStyle.vsByDateCSV:
                    case SynDataCoreUnit.TVolumeStyle.vsTMC: // try it out
                        {
                            bSingleFile = false;
                            findH = External.FindFirstFile(curPath, out f);
                            bFindNext = (findH != External.INVALID_HANDLE_VALUE);
                            break;
                        }

                }
                GetNet().BeginTrans(true);
                recsDone = 0;
                if (bSingleFile)
                {
                    dataFile2.ReadData(curPath, 0, 0);
                    errorCheckLogFile.AddLog(SIM_INFO_LOG, 0, String.Concat(new string[] { "Read Volumes, file:", curPath, "  ", dStr(dataFile2.recsDone), " Records read." }));
                    recsDone += dataFile2.recsDone;
                }
                else
                {
                    // Each matching file is checked against the filter from its name before it is
                    // read, and the search handle is closed after the last match.
                    while (bFindNext)
                    {
                        bOkToAdd = true;
                        i3 = 0;
                        j = 0;
                        switch (volStyle)
                        {
                            case SynDataCoreUnit.TVolumeStyle.vsByDateCSV:
                                {
                                    // For by-date CSV the date comes from the file name; a
                                    // negative result, a date outside date1..date2, or a weekday
                                    // missing from a non-empty dow set skips the file.
                                    j = DateFromFileName((String.IsNullOrEmpty(curPath) ? "" : Path.GetDirectoryName(curPath) + "\\") + f.cFileName);
                                    if (j < 0) bOkToAdd = false;
                                    if (dataFile2.filter.date1 >= 0)
                                        if (j < dataFile2.filter.date1) bOkToAdd = false;
                                    if (dataFile2.filter.date2 >= 0)
                                        if (j > dataFile2.filter.date2) bOkToAdd = false;
                                    if (dataFile2.filter.dow != new SetOf<DayOfWeek>())
                                    {
                                        if (!dataFile2.filter.dow.Contains(DateTime.FromOADate(j).DayOfWeek)) bOkToAdd = false;
                                    }
                                    break;
                                }
                            case SynDataCoreUnit.TVolumeStyle.vsTMC:
                                {
                                    // For TMC the node id comes from the file name, and the file
                                    // is read only if that node is selected in the volume file
                                    // object.
                                    i3 = IntFromFileName(f.cFileName);
                                    if (!dataFile2.mNodeIsSelected[i3]) bOkToAdd = false;
                                    break;
                                }
                        }
                        if (bOkToAdd)
                        {
                            // read the data
                            string dirPath = string.IsNullOrEmpty(curPath) ? "" : Path.GetDirectoryName(curPath) + "\\";
                            // The node id and date found from the name are passed with the path;
                            // recsDone adds up the record counts across files.
                            dataFile2.ReadData(dirPath + f.cFileName, i3, j);
                            errorCheckLogFile.AddLog(SIM_INFO_LOG, 0, String.Concat(new string[] { "Read Volumes, file:", dirPath, f.cFileName, "  ", dStr(dataFile2.recsDone), " Records read." }));
                            recsDone += dataFile2.recsDone;
                        }

                        bFindNext = External.FindNextFile(findH, out f);
                    }
                    External.FindClose(findH);
                }


                dataFile2.Dispose();
                // i counts every intersection and i2 those with data, for the status text.
                i = 0;
                i2 = 0;
                for (p = 1; p <= net.mMaxNodeId; p++)
                {
                    node = GetNet().NetNode(p);
                    if (!ReferenceEquals(node, null))
                    {
                        if (node.IsIntersection())
                        {
                            i += 1;
                            if (ReferenceEquals(volDat[p], null))
                            {
                                if (GetNet().IsIntInScope(p, curZone, curI))
                                {
                                    errorCheckLogFile.AddLogI(SIM_READ_VOLUMES_LOG, 0, "Read Volumes, No data.", p);

                                }
                            }
                            else
                            {
                                i2 += 1;
                                // The low 4 bits of dataPercentile pick the method and bit 16 the
                                // PHF flag; example: 19 gives method 3 with the flag set.
                                volDat[p].SetIntData(node, GetNet().networkScenario.dataPercentile & 15, (GetNet().networkScenario.dataPercentile & 16) != 0, errorCheckLogFile);

                            }
                        }
                    }
                }




                GetNet().EndTrans(new SetOf<EFlagsEnum>());


                // volDat is cleared after EndTrans so no per-node data outlives this read.
                for (p = 1; p <= MAX_NODE_ID; p++)
                    volDat[p] = null;

                if (recsDone > 0)
                    Panel1.Content = $"Read Volumes, {dStr(i2)} of {dStr(i)} Intersections's Read. {dStr(recsDone)} Records.";
                else
                    Panel1.Content = "Read Volumes, No Intersections Read.";

                errorCheckLogFile = null;
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Writes volumes for one date and time taken from the scenario, grouped by duration with a
        /// 60-unit duration; a missing date or time is reported and nothing is written.
        /// </summary>
        public void volWriteClick(System.Object Sender, RoutedEventArgs e)
        {
            int recsDone;
            recsDone = 0;
            TTextFilter tmpFilter = default(TTextFilter);
            bool bCanWrite;
            string fName = string.Empty;
            SetOf<eGroupBy> byThis;
            SaveCtls(true);
            bCanWrite = true;
            // SaveCtls stores -1 as the date or time when the write tab's text is blank or
            // unreadable, so these checks catch empty input.
            if (GetNet().networkScenario.DataDate < DateTime.FromOADate(0))
            {
                AddError("Write Volumes", "Must specify date, try again.");
                bCanWrite = false;
            }
            if (GetNet().networkScenario.dataTime < 0)
            {
                AddError("Write Volumes", "Must specify time, try again.");
                bCanWrite = false;
            }
            if (!bCanWrite)
                return;
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                TVolumeFile dataFile = new TVolumeFile((TCNetwork)net);
                clearFilter(ref tmpFilter);
                tmpFilter.curI = curI;
                tmpFilter.curZone = curZone;
                // Both ends of the date and time ranges are the same value, so exactly one date
                // and one time are selected.
                tmpFilter.date1 = (int)Math.Truncate(GetNet().networkScenario.DataDate.ToOADate());
                tmpFilter.date2 = (int)Math.Truncate(GetNet().networkScenario.DataDate.ToOADate());
                tmpFilter.time1 = GetNet().networkScenario.dataTime;
                tmpFilter.time2 = GetNet().networkScenario.dataTime;
                tmpFilter.duration = 60;
                byThis = new SetOf<eGroupBy> { eGroupBy.grpByDuration };
                dataFile.SetFilter(tmpFilter);
                fName = VolWrFileLbl.Content.ToString();
                dataFile.WriteData(fName, 0, byThis);
                recsDone = dataFile.recsDone;
                dataFile.Dispose();
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
            refreshCtls(null);
            if (recsDone > 0)
                Panel1.Content = $"Write Volumes, {dStr(recsDone)} Intersections's Volume Written.";
            else
                Panel1.Content = "Write Volumes, No Intersections Written.";

        }

        /// <summary>
        /// Picks the file for writing volumes; writing always uses the plain CSV style, so the name
        /// is stored for vsCSV.
        /// </summary>
        public void wrVolClickClick(System.Object Sender, RoutedEventArgs e)
        {
            string curPath;
            curPath = VolWrFileLbl.Content.ToString();
            if (SelectVolumeFile(ref curPath, TVolumeStyle.vsCSV))
            {
                IniFile ir = (IniFile)GetNet().project.CreateNetIniFileObject();
                VolumeSaveDataFilename(ir, DataSect, TVolumeStyle.vsCSV, curPath);
                ir.Dispose();
                refreshCtls(null);
            }
        }


        public TDataAcc(TCNetwork a_net)
        {
        }

        /// <summary>
        /// Returns the network that CallUp set; every handler depends on CallUp having run first.
        /// </summary>
        private TSNetwork GetNet()
        {
            return net;
        }

        /// <summary>
        /// Loads the selected tab (or newTab) from the INI file and the network scenario and
        /// restarts the scan for timing and volume tabs; it does nothing while bSettingUp is set.
        /// </summary>
        private void refreshCtls(TabItem newTab)
        {
            string fileName = string.Empty;
            IniFile ir = null;
            if (bSettingUp)
                return;
            if (ReferenceEquals(newTab, null))
                newTab = (TabItem)TabbedNotebook1.SelectedItem;
            ir = (IniFile)GetNet().project.CreateNetIniFileObject();
            if (ReferenceEquals(newTab, ReadVolSht) || ReferenceEquals(newTab, WriteVolSht))
            {
                // The read tab uses the stored style, defaulting to 0; the write tab always uses
                // vsCSV.
                volStyle = (SynDataCoreUnit.TVolumeStyle)ir.ReadInteger(DataSect, "VolStyle", 0);
                if (ReferenceEquals(newTab, WriteVolSht))
                    volStyle = SynDataCoreUnit.TVolumeStyle.vsCSV;
                // bSettingUp keeps StyleRdClick from saving and refreshing again when the index is
                // set from code.
                bSettingUp = true;
                StyleRd.SelectedIndex = (int)volStyle;
                bSettingUp = false;
                // Both volume labels receive the same file name, stored per style in the INI file.
                fileName = VolumeDataFilename(ir, DataSect, volStyle);
                VolumeFileRd.Content = fileName;
                VolWrFileLbl.Content = fileName;
                // The method index is the low 4 bits of dataPercentile; if the combo reports -1
                // afterwards, the first item is selected.
                ReadVolMethod.SelectedIndex = GetNet().networkScenario.dataPercentile & 15;
                if (ReadVolMethod.SelectedIndex == -1)
                    ReadVolMethod.SelectedIndex = 0;
                PHFSet.IsChecked = (GetNet().networkScenario.dataPercentile & 16) == 16;
                DayofWeekCmb.Text = GetNet().networkScenario.dataDOW;
                if (GetNet().networkScenario.dataTimeFrom >= 0)
                    TimeFrom.Text = FormatTimeEx(GetNet().networkScenario.dataTimeFrom);
                else
                    TimeFrom.Text = string.Empty;
                if (GetNet().networkScenario.dataTimeTo >= 0)
                    TimeTo.Text = FormatTimeEx(GetNet().networkScenario.dataTimeTo);
                else
                    TimeTo.Text = string.Empty;
                if (GetNet().networkScenario.dataTimeFrom >= 0)
                    DateFrom.Text = GetNet().networkScenario.dataDateFrom.ToString("d");
                else
                    DateFrom.Text = string.Empty;
                if (GetNet().networkScenario.dataTimeTo >= 0)
                    DateTo.Text = GetNet().networkScenario.dataDateTo.ToString("d");
                else
                    DateTo.Text = string.Empty;
                if (GetNet().networkScenario.dataTime >= 0)
                    TimeWr.Text = FormatTimeEx(GetNet().networkScenario.dataTime);
                else
                    TimeWr.Text = string.Empty;
                if (GetNet().networkScenario.DataDate.ToOADate() >= 0)
                    DateWr.Text = GetNet().networkScenario.DataDate.ToString("d");
                else
                    DateWr.Text = string.Empty;
                DowWr.Content = GetNet().networkScenario.DataDate.ToString("ddd");
                SetStatus(string.Empty);
                // Starts scanning the file so the time and date combo boxes list the values it
                // holds.
                StartScan();
            }
            else if (ReferenceEquals(newTab, TimingSht))
            {
                // Defaults used when the INI file has no entry for the tab yet.
                fileName = ir.ReadString(DataSect, "TimeFile", "TIMING.CSV");
                TimingFile.Content = fileName;
                TimePlanCombo.Text = GetNet().networkScenario.dataTiming;
                StartScan();
            }
            else if (ReferenceEquals(newTab, PhaseSht))
            {
                fileName = ir.ReadString(DataSect, "PhaseFile", "PHASING.CSV");
                PhaseFile.Content = fileName;
            }
            else if (ReferenceEquals(newTab, LaneSht))
            {
                fileName = ir.ReadString(DataSect, "LaneFile", "LANES.CSV");
                LaneFile.Content = fileName;
            }
            else if (ReferenceEquals(newTab, LayoutSht))
            {
                fileName = ir.ReadString(DataSect, "LayoutFile", "LAYOUT.CSV");
                LayoutFile.Content = fileName;
            }
            ir.Dispose();
        }

        /// <summary>
        /// Copies the controls into curZone, curI, the network scenario and the INI file for the
        /// tab now selected. bDoIt is true only from the read and write buttons and allows the read
        /// range to update the scenario's current date and time.
        /// </summary>
        private void SaveCtls(bool bDoIt)
        {
            IniFile ir = null;
            // "%any%" serves as the zone wildcard when a whole-network or single-intersection
            // choice is made.
            if (ZoneRad.IsChecked.Value)
                curZone = ZoneList.Text;
            else
                curZone = "%any%";
            // The network's current zone is kept for both zone and intersection choices and
            // cleared only for the whole network.
            if (ZoneRad.IsChecked == true || IntRad.IsChecked == true)
                GetNet().mNetworkCurZone = ZoneList.Text;
            else
                GetNet().mNetworkCurZone = string.Empty;
            if (IntRad.IsChecked.Value)
                curI = GetNet().FindIntSel(IntList);
            else
                curI = 0;
            ir = (IniFile)GetNet().project.CreateNetIniFileObject();
            if (ReferenceEquals(TabbedNotebook1.SelectedItem, ReadVolSht))
            {
                // A blank time box is stored as -1, meaning unset.
                if (TimeFrom.Text == string.Empty)
                    GetNet().networkScenario.dataTimeFrom = -1;
                else
                    GetNet().networkScenario.dataTimeFrom = (short)StringToTimeAMPM(TimeFrom.Text);
                if (TimeTo.Text == string.Empty)
                    GetNet().networkScenario.dataTimeTo = -1;
                else
                    GetNet().networkScenario.dataTimeTo = (short)StringToTimeAMPM(TimeTo.Text);
                // Example: From 480 and To 400 give 480 <= 520, so dataTime becomes 480; From 700
                // and To 400 leave dataTime unchanged.
                if (bDoIt && GetNet().networkScenario.dataTimeFrom <= GetNet().networkScenario.dataTimeTo + 120 && GetNet().networkScenario.dataTimeFrom >= 0)
                {
                    GetNet().networkScenario.dataTime = GetNet().networkScenario.dataTimeFrom;
                    GetNet().networkScenario.dataTimeDisp = GetNet().networkScenario.dataTime;
                }
                // A blank or unparsable date is stored as OLE Automation day -1, which the other
                // methods test as unset.
                if (DateFrom.Text == string.Empty)
                    GetNet().networkScenario.dataDateFrom = DateTime.FromOADate(-1);
                else
                {
                    try
                    {
                        GetNet().networkScenario.dataDateFrom = StrToDateD(DateFrom.Text);
                    }
                    catch (System.Exception)
                    {
                        GetNet().networkScenario.dataDateFrom = DateTime.FromOADate(-1);
                    }
                }
                if (DateTo.Text == string.Empty)
                    GetNet().networkScenario.dataDateTo = DateTime.FromOADate(-1);
                else
                {
                    try
                    {
                        GetNet().networkScenario.dataDateTo = StrToDateD(DateTo.Text);
                    }
                    catch (System.Exception)
                    {
                        GetNet().networkScenario.dataDateTo = DateTime.FromOADate(-1);
                    }
                }
                // The current date follows the read range only when both date boxes hold the same
                // text and dataTimeFrom is at least 1000.
                if (bDoIt && DateFrom.Text == DateTo.Text && GetNet().networkScenario.dataTimeFrom >= 1000)
                    GetNet().networkScenario.DataDate = GetNet().networkScenario.dataDateFrom;
                // At most 8 characters of the day-of-week text are kept.
                GetNet().networkScenario.dataDOW = DayofWeekCmb.Text.SafeSubstring(0, 8);
                // The method index goes into the low bits; checking PHFSet adds 16, so index 2
                // with the box checked stores 18.
                GetNet().networkScenario.dataPercentile = (short)ReadVolMethod.SelectedIndex;
                if (PHFSet.IsChecked == true)
                    GetNet().networkScenario.dataPercentile = (short)(GetNet().networkScenario.dataPercentile | 16);
                volStyle = (SynDataCoreUnit.TVolumeStyle)StyleRd.SelectedIndex;
                ir.WriteString(DataSect, "VolStyle", ((int)volStyle).ToString());
            }
            else if (ReferenceEquals(TabbedNotebook1.SelectedItem, WriteVolSht))
            {
                try
                {
                    GetNet().networkScenario.DataDate = StrToDateD(DateWr.Text);
                }
                catch (System.Exception)
                {
                    GetNet().networkScenario.DataDate = DateTime.FromOADate(-1);
                }
                // The time is parsed first, then a blank box forces -1, values of 1440 or more
                // become 0, and anything below -1 becomes -1.
                GetNet().networkScenario.dataTime = StringToTimeAMPM(TimeWr.Text);
                if (TimeWr.Text == string.Empty)
                    GetNet().networkScenario.dataTime = -1;
                if (GetNet().networkScenario.dataTime >= 1440)
                    GetNet().networkScenario.dataTime = 0;
                if (GetNet().networkScenario.dataTime < -1)
                    GetNet().networkScenario.dataTime = -1;
                // The display time follows only a set, non-negative time.
                if (GetNet().networkScenario.dataTime >= 0)
                    GetNet().networkScenario.dataTimeDisp = GetNet().networkScenario.dataTime;
            }
            else if (ReferenceEquals(TabbedNotebook1.SelectedItem, TimingSht))
            {
                GetNet().networkScenario.dataTiming = TimePlanCombo.Text.ToUpper();
            }
            ir.Dispose();
        }

        private void SetStatus(string str)
        {
            Panel1.Content = str;
        }

        /// <summary>
        /// Stops any running scan, then opens the file named on the timing or volume tab and begins
        /// scanning it for combo values. Other tabs start no scan.
        /// </summary>
        private void StartScan()
        {
            int j;
            bool bFound;
            string curPath;
            StopScan();
            bScanMulti = false;
            if (ReferenceEquals(TabbedNotebook1.SelectedItem, TimingSht))
            {
                // The plan list is cleared before the scan fills it again.
                clearCombo(TimePlanCombo);
                dataFile = new TTimingFile((TCNetwork)net);
                // If the timing file cannot be opened, the file object is released and no scan
                // runs.
                if (dataFile.OpenRead(TimingFile.Content.ToString()))
                {
                    dataFile.clearHeaderVars();
                    startupScan();
                    scanPage = TimingSht;
                    ContinueScan();
                    return;
                }
                dataFile.Dispose();
                dataFile = null;
                return;
            }
            if (ReferenceEquals(TabbedNotebook1.SelectedItem, ReadVolSht) || ReferenceEquals(TabbedNotebook1.SelectedItem, WriteVolSht))
            {
                if (ReferenceEquals(TabbedNotebook1.SelectedItem, ReadVolSht))
                    curPath = VolumeFileRd.Content.ToString();
                else
                    curPath = VolWrFileLbl.Content.ToString();
                clearCombo(TimeFrom);
                clearCombo(TimeTo);
                clearCombo(TimeWr);
                clearCombo(DateFrom);
                clearCombo(DateTo);
                clearCombo(DateWr);
                dataFile = new TVolumeFile((TCNetwork)net);
                // Multi-file styles take the first matching file that opens (and, for by-date CSV,
                // whose name gives a date); the search handle stays open so ContinueScan can move
                // to the next file.
                if (volStyle == SynDataCoreUnit.TVolumeStyle.vsByDateCSV || volStyle == SynDataCoreUnit.TVolumeStyle.vsTMC)
                {
                    bScanMulti = true;
                    searchHandle = External.FindFirstFile(curPath, out scanSearchRec);
                    bFound = (searchHandle != External.INVALID_HANDLE_VALUE);
                    while (bFound)
                    {
                        // Files are found by pattern, so the directory of the pattern is added
                        // back in front of each found name.
                        scanPath = string.IsNullOrEmpty(curPath) ? "" : Path.GetDirectoryName(curPath) + "\\";
                        if (dataFile.OpenRead(scanPath + scanSearchRec.cFileName))
                        {
                            startupScan();
                            scanPage = (TabItem)TabbedNotebook1.SelectedItem;
                            j = 0;
                            if (volStyle == SynDataCoreUnit.TVolumeStyle.vsByDateCSV)
                            {
                                // A file whose name gives no date is closed and the search moves
                                // on.
                                j = DateFromFileName(scanSearchRec.cFileName);
                                if (j >= 0)
                                    AddDate(j);
                                else
                                    dataFile.Close();
                            }
                            if (j >= 0)
                            {
                                dataFile.clearHeaderVars();
                                ContinueScan();
                                return;
                            }
                        }
                        else
                            dataFile.Close();
                        bFound = External.FindNextFile(searchHandle, out scanSearchRec);
                    }
                    // No usable file matched, so the file object is released and the handle
                    // closed.
                    dataFile.Dispose();
                    dataFile = null;
                    StopScan();
                    External.FindClose(searchHandle);
                }
                // Single-file styles, or a multi-file search that found nothing, fall through
                // here; only a single file is opened on this path.
                if (!bScanMulti)
                {
                    if (dataFile.OpenRead(curPath))
                    {
                        dataFile.clearHeaderVars();
                        startupScan();
                        scanPage = (TabItem)TabbedNotebook1.SelectedItem;
                        ContinueScan();
                        return;
                    }
                    dataFile.Dispose();
                    dataFile = null;
                }
            }
        }

        /// <summary>
        /// Marks a scan as running and gives it empty value lists; bCombosDirty makes the first
        /// UpdateCombos clear out the old combo contents.
        /// </summary>
        private void startupScan()
        {
            bScanning = true;
            timeList = new TIntegerValuesSortedList();
            timeList2 = new TIntegerValuesSortedList();
            dateList = new TIntegerValuesSortedList();
            commentList = new TStringList();
            commentList.Sorted = true;
            // The plan list is sorted with duplicates rejected; AddComment checks IndexOf first,
            // so duplicates are never added through it.
            commentList.Duplicates = TStrings.Duplicate.dupError;
            bCombosDirty = true;
        }

        /// <summary>
        /// Ends a running scan: disposes the open file, closes the search handle for multi-file
        /// scans and drops the value lists; it does nothing when no scan is running.
        /// </summary>
        private void StopScan()
        {
            if (!bScanning)
                return;
            bScanning = false;
            if (!ReferenceEquals(dataFile, null))
                dataFile.Dispose();
            dataFile = null;
            if (bScanMulti)
                External.FindClose(searchHandle);
            timeList = null;
            timeList2 = null;
            dateList = null;
            commentList = null;
        }

        /// <summary>
        /// Refills the combo boxes of the current tab from the scanned lists, only after new values
        /// have arrived.
        /// </summary>
        private void UpdateCombos()
        {
            if (!bCombosDirty)
                return;
            bCombosDirty = false;
            if (ReferenceEquals(TabbedNotebook1.SelectedItem, ReadVolSht) || ReferenceEquals(TabbedNotebook1.SelectedItem, WriteVolSht))
            {
                // The sort is removed while a box is refilled and added again afterwards, so the
                // items end up in ascending order.
                TimeFrom.Items.SortDescriptions.Clear();
                upTimeCombo(TimeFrom, timeList);
                TimeFrom.Items.SortDescriptions.Add(new SortDescription("", ListSortDirection.Ascending));
                TimeTo.Items.SortDescriptions.Clear();
                upTimeCombo(TimeTo, timeList2);
                TimeTo.Items.SortDescriptions.Add(new SortDescription("", ListSortDirection.Ascending));
                TimeWr.Items.SortDescriptions.Clear();
                upTimeCombo(TimeWr, timeList);
                TimeWr.Items.SortDescriptions.Add(new SortDescription("", ListSortDirection.Ascending));
                // Date boxes are filled straight from dateList, which is kept sorted as it grows.
                upDateCombo(DateFrom, dateList);
                upDateCombo(DateTo, dateList);
                upDateCombo(DateWr, dateList);
                return;
            }
            if (ReferenceEquals(TabbedNotebook1.SelectedItem, TimingSht))
            {
                TimePlanCombo.Items.SortDescriptions.Clear();
                upStringCombo(TimePlanCombo, commentList);
                TimePlanCombo.Items.SortDescriptions.Add(new SortDescription("", ListSortDirection.Ascending));
            }
        }

        /// <summary>
        /// True while a scan has not reached the end of its data.
        /// </summary>
        public bool InScan()
        {
            bool result;
            result = bScanning;
            return result;
        }

        /// <summary>
        /// Adds a plan name once and marks the combos for refresh.
        /// </summary>
        public void AddComment(String str)
        {
            if (commentList.IndexOf(str) < 0)
            {
                bCombosDirty = true;
                commentList.Add(str);
            }
        }

        /// <summary>
        /// Adds a scanned date to the sorted date list; bCombosDirty is raised when the date is
        /// new.
        /// </summary>
        public void AddDate(int dat)
        {
            dateList.AddIntegerValueToSortedList(dat, ref bCombosDirty);
        }

        /// <summary>
        /// Records a start time and an end time; a zero duration counts as 15, so t = 480 with dur
        /// = 0 adds 480 to timeList and 495 to timeList2.
        /// </summary>
        public void AddTime(int t, int dur)
        {
            timeList.AddIntegerValueToSortedList(t, ref bCombosDirty);
            if (dur == 0)
                dur = 15;
            timeList2.AddIntegerValueToSortedList(t + dur, ref bCombosDirty);
        }
        /// <summary>
        /// Shows the window for a network on the given tab, then fills the zone and intersection
        /// lists and the radio choice from the main form's current selection before refreshing the
        /// tab.
        /// </summary>
        public void CallUp(TSNetwork a_net, int tabIndex)
        {
            net = a_net;
            // bSettingUp is held while the tab is chosen and the window shown, so the tab events
            // and refreshCtls do nothing until the zone and intersection controls are set.
            bSettingUp = true;
            TabbedNotebook1.SelectedIndex = tabIndex;
            Show();

            // Pending UI work is processed so the window is drawn before the message box appears.
            Application.Current.DoEvents();

            MessageDlgAsk("Combined data file type is also available.;\nUse Save-As, Open, and Merge from File menu\nto read and write CSV data files with all network data.", TMsgDlgType.mtInformation, (SetOf<TMsgDlgBtn>)TMsgDlgBtn.mbOk, 0, "Data 7");
            bSettingUp = false;
            // The main form's current intersection is used unless GetCurrentD is positive, which
            // resets curI to 0.
            curI = frmSynchroMain.GetCurrentI();
            if (frmSynchroMain.GetCurrentD() > 0)
                curI = 0;

            
            ZoneList.Items.SortDescriptions.Clear();
            GetNet().ListZones(ZoneList);

            ZoneList.Items.SortDescriptions.Add(new SortDescription("", ListSortDirection.Ascending));

            ZoneList.Text = GetNet().mNetworkCurZone;
            // The radio choice follows the data: a chosen intersection first, then a non-empty
            // current zone, otherwise the whole network.
            if (curI > 0)
                IntRad.IsChecked = true;
            else if (GetNet().mNetworkCurZone != string.Empty)
                ZoneRad.IsChecked = true;
            else
                NetRad.IsChecked = true;
            // IntList lists signalized and unsignalized nodes from every zone, with curI selected.
            GetNet().FillNodeNamesList(IntList, curI, "%any%", new SetOf<SIM_StatTypeEnumSetEnum> { SIM_StatTypeEnumSetEnum.SIG_STAT_TYPE, SIM_StatTypeEnumSetEnum.UNSIG_STAT_TYPE }, false);
            refreshCtls(null);

        }

        /// <summary>
        /// Runs one ScanData step on the open file and refreshes the combos. When the file is
        /// finished, a multi-file scan moves to the next matching file, and the scan stops once no
        /// file remains.
        /// </summary>
        public void ContinueScan()
        {
            bool bLookAgain;
            bool bDone;
            int j;
            if (!bScanning)
            {
                return;
            }

            // ScanData returns true once the current file has been fully scanned.
            bDone = dataFile.ScanData();
            UpdateCombos();
            if (bDone)
            {
                if (bScanMulti)
                {
                    do
                    {
                        // For by-date CSV the next file's date is taken from its name; header
                        // variables are cleared so the new file's header is read fresh.
                        bLookAgain = External.FindNextFile(searchHandle, out scanSearchRec);
                        if (!bLookAgain)
                            break;
                        if (dataFile.OpenRead(scanPath + scanSearchRec.cFileName))
                        {
                            if (volStyle == SynDataCoreUnit.TVolumeStyle.vsByDateCSV)
                            {
                                j = DateFromFileName(scanSearchRec.cFileName);
                                if (j >= 0)
                                    AddDate(j);
                                else
                                {
                                    dataFile.Close();
                                    continue;
                                }
                            }
                            dataFile.clearHeaderVars();
                            break;
                        }
                    }
                    while (!bLookAgain);
                    // StopScan runs only when FindNextFile finds no further file.
                    if (!bLookAgain)
                        StopScan();
                }
                else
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
