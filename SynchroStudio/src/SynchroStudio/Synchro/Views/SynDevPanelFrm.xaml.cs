/*
 * A developer test window for the Synchro project, with tabs that each drive one part of the
 * program by hand. The node tab loads one network node through InitData and fills two in-memory
 * DataTables: percentile volumes, and saturation flow factors for each signal lane group. Other
 * tabs round-trip the network through JSON, run raw SQL against the session's SQLite connection,
 * and manage buckets through the static SynDevPanelFrmUnit.Integration object. The HCM 6th and 7th
 * tabs check a signal, export its input as text into a per-edition local folder, and open an Excel
 * workbook that points at that export. InitData must have set oProject and oNode before most
 * handlers work, and closing the window only hides it, so this state outlives each showing.
 */
namespace SynchroStudio.Synchro.Views {
    using Microsoft.Data.Sqlite;
    using Newtonsoft.Json;
    using SynchroStudio.Common.SupportClasses;
    using SynchroStudio.Models;
    using SynchroStudio.Synchro.Models;
    using SynchroStudioCore;
    using SynchroStudioCore.Common.SupportClasses;
    using SynchroStudioCore.Models.V12;
    using SynchroStudioCore.Models.V12.Core;
    using SynchroStudioCore.Synchro;
    // using SynchroStudioCore.Synchro.Enums;
    using SynchroStudioCore.Synchro.Models;
    using SynchroStudioCore.Synchro.Models.HCM;
    using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
    using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;
    using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
    using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Globalization;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    public partial class SynDevPanelFrm : Window {
        public Microsoft.Win32.OpenFileDialog odFile;
        private bool _suppressToggleEvents;
        private HCM6th_SignalSupportNodeCompliance SignalHCM6thSupportNodeCompliance = new HCM6th_SignalSupportNodeCompliance();
        private HCM7th_SignalSupportNodeCompliance SignalHCM7thSupportNodeCompliance = new HCM7th_SignalSupportNodeCompliance();
        internal CoreProject oProject;
        internal CoreNode oNode;
        internal Int32 iNodeID;
        public DataTable memTblVolumePercentile = new DataTable();
        /// <summary>
        /// The command is created with the session's SQLite connection when the form is
        /// constructed. btnRunClick only swaps CommandText, so every query runs on that same
        /// connection.
        /// </summary>
        public SqliteCommand qryGeneral = new Microsoft.Data.Sqlite.SqliteCommand("", SynchroDesktopSession.ProjectModel.DatabaseMain.conSqlite);
        /// <summary>
        /// Holds the result of the last read query run by btnRunClick. It is disposed and replaced
        /// on each read, and DBGrid3 is rebound to the new table.
        /// </summary>
        private DataTable qryGeneralTable = new DataTable();
        public DataTable memTblSatFlowBreakout = new DataTable();
        /// <summary>
        /// Column order matters. DoPopulatePercentileVolumes writes the five percentile values by
        /// column index 1 to 5, with LaneGroup at index 0, so index 1 is 10thPercentile and index 5
        /// is 90thPercentile.
        /// </summary>
        public SynDevPanelFrm() {
            this.InitializeComponent();
            this.memTblVolumePercentile.Columns.Add("LaneGroup");
            this.memTblVolumePercentile.Columns.Add("10thPercentile");
            this.memTblVolumePercentile.Columns.Add("30thPercentile");
            this.memTblVolumePercentile.Columns.Add("50thPercentile");
            this.memTblVolumePercentile.Columns.Add("70thPercentile");
            this.memTblVolumePercentile.Columns.Add("90thPercentile");
            this.memTblSatFlowBreakout.Columns.Add("LaneGroup");
            this.memTblSatFlowBreakout.Columns.Add("FinalSatFlow");
            this.memTblSatFlowBreakout.Columns.Add("BaseSatFLow");
            this.memTblSatFlowBreakout.Columns.Add("NumberOfLanes");
            this.memTblSatFlowBreakout.Columns.Add("AdjFactorForLaneWidth");
            this.memTblSatFlowBreakout.Columns.Add("AdjFactorForHeavyVeh");
            this.memTblSatFlowBreakout.Columns.Add("AdjFactorForApproachGrade");
            this.memTblSatFlowBreakout.Columns.Add("AdjFactorForParkingActivity");
            this.memTblSatFlowBreakout.Columns.Add("AdjFactorForBlockingEffectBuses");
            this.memTblSatFlowBreakout.Columns.Add("AdjFactorForAreaType");
            this.memTblSatFlowBreakout.Columns.Add("AdjFactorForLaneUtilization");
            this.memTblSatFlowBreakout.Columns.Add("AdjFactorForLeftTurnsPROT");
            this.memTblSatFlowBreakout.Columns.Add("AdjFactorForLeftTurnsPERM");
            this.memTblSatFlowBreakout.Columns.Add("AdjFactorForRightTurns");
            this.memTblSatFlowBreakout.Columns.Add("AdjFactorForPedForLeft");
            this.memTblSatFlowBreakout.Columns.Add("AdjFactorForPedBikeForRight");
        }

        /// <summary>
        /// Reads a fixed file name relative to the process working directory. That is the same name
        /// Button1Click writes, apart from letter case.
        /// </summary>
        public void btnDeserializeClick(object Sender, RoutedEventArgs e) {
            String p = "aJSONTest.json";
            if (File.Exists(p)) {
                TJSONConverter converter = new TJSONConverter(this.oProject);
                // The active network is cleared before the import, so the JSON replaces the
                // network instead of merging into it.
                this.oProject.ActiveNetwork.clear();
                converter.ImportFromJSON(p);
            } else {
                MessageBox.Show("aJSONTest.json doesn't exist.");
            }
        }

        public void btnExportJsonClick(object Sender, RoutedEventArgs e) {
            // Passes false to ExportToJSON, the same call btnSerializeClick uses, so the file and
            // the memo hold the same text.
            String str = new TJSONConverter(this.oProject).ExportToJSON(false);
            String path = this.oProject.FileName;
            // Keeps the project's folder and base name and swaps only the extension, so net.syn is
            // written as net.json beside it and overwrites any earlier export.
            path = Path.ChangeExtension(path, ".json");
            File.WriteAllText(path, str);
            MessageBox.Show("Network JSON written to " + path + ".");
            return;
        }

        /// <summary>
        /// Recomputes percentile volumes for every lane group of a signal node, then refreshes the
        /// grid. For other node types only the grid refresh runs, and that leaves it empty.
        /// </summary>
        public void btnRecalcPercVolumesClick(object Sender, RoutedEventArgs e) {
            SynchroStudioCore.Common.SupportClasses.DirectionEnum direction0 = default(DirectionEnum);
            int phase = 0;
            if (this.oNode is SynSignal) {
                SynSignal signal = (SynSignal)this.oNode;
                phase = 1;
                // Visits phases 1 to 9 and, for each phase, every direction from LN_NONE to
                // LN_RIGHT_TURN_2. DoPopulatePercentileVolumes and DoPopulateSatFlowBreakout walk
                // the same ranges, so the recomputed lane groups are the ones listed.
                while (phase <= 9) {
                    direction0 = DirectionEnum.LN_NONE;
                    while (direction0 <= DirectionEnum.LN_RIGHT_TURN_2) {
                        // The cycle length comes from the signal's current time plan and is read
                        // again on each pass, so every lane group uses the same value.
                        var cycle = signal.GetTimePlan().timePlanScenario.mTimePlanCycle;
                        SynLaneGroup lg = signal.GetSSignalLaneGroup(phase, direction0);
                        // Phase and direction pairs with no lane group return null and are
                        // skipped.
                        if (lg != null) {
                            lg.PercentileVolumes(cycle);
                        }

                        direction0 = direction0 + 1;
                    }

                    phase++;
                }
            }

            DoPopulatePercentileVolumes();
            return;
        }

        /// <summary>
        /// Releases the two tables that FormCreate bound to DBGrid1 and DBGrid2.
        /// </summary>
        public void FormDestroy(object Sender, EventArgs e) {
            this.memTblVolumePercentile.Dispose();
            this.memTblSatFlowBreakout.Dispose();
            return;
        }

        /// <summary>
        /// Reloads whichever node the main window has selected. A result of 0 leaves the panel
        /// showing "No Node Selected".
        /// </summary>
        public void FormClick(object Sender, RoutedEventArgs e) {
            int selNetworkNodeX = SynMainFrmModel.frmSynchroMain.GetCurrentI();
            this.InitData((SynProject)this.oProject, selNetworkNodeX);
            return;
        }

        /// <summary>
        /// Binds the grids to the tables' DefaultView, so later Rows.Clear and Rows.Add calls in
        /// the populate methods show up without rebinding.
        /// </summary>
        public void FormCreate(object Sender, RoutedEventArgs e) {
            this.iNodeID = 0;
            this.DBGrid1.ItemsSource = this.memTblVolumePercentile.DefaultView;
            this.DBGrid2.ItemsSource = this.memTblSatFlowBreakout.DefaultView;
            return;
        }

        public void btnRefreshClick(object Sender, RoutedEventArgs e) {
            this.InitData((SynProject)this.oProject, SynMainFrmModel.frmSynchroMain.GetCurrentI());
            return;
        }

        /// <summary>
        /// Steps to the nearest lower node id that exists, and wraps to the highest existing id
        /// below MAX_NODE_ID when none is lower. For example, from node 1 the downward search is
        /// empty, so the scan restarts at MAX_NODE_ID. Nothing happens until InitData has loaded a
        /// node.
        /// </summary>
        public void btnPreviousNodeClick(object Sender, RoutedEventArgs e) {
            int nodeId = 0;
            bool gotNode = false;
            if (this.oNode == null) {
                return;
            }

            gotNode = false;
            nodeId = this.oNode.mNodeId - 1;
            while (nodeId >= 1) {
                if (this.oProject.ActiveNetwork.nodes[nodeId] != null) {
                    this.iNodeID = nodeId;
                    this.InitData(this.oProject, this.iNodeID);
                    gotNode = true;
                    break;
                }

                nodeId--;
            }

            // The wrap-around scan can reach the current node itself, which reloads it when it is
            // the only node.
            if (!gotNode) {
                nodeId = GrapHelpUnitUnit.MAX_NODE_ID;
                while (nodeId >= 1) {
                    if (this.oProject.ActiveNetwork.nodes[nodeId] != null) {
                        this.iNodeID = nodeId;
                        this.InitData(this.oProject, this.iNodeID);
                        break;
                    }

                    nodeId--;
                }
            }

            return;
        }

        /// <summary>
        /// Mirror of btnPreviousNodeClick. It searches upward to MAX_NODE_ID and then wraps to the
        /// lowest existing id starting from 1.
        /// </summary>
        public void btnNextNodeClick(object Sender, RoutedEventArgs e) {
            int nodeId = 0;
            bool gotNode = false;
            if (this.oNode == null) {
                return;
            }

            gotNode = false;
            nodeId = this.oNode.mNodeId + 1;
            while (nodeId <= GrapHelpUnitUnit.MAX_NODE_ID) {
                if (this.oProject.ActiveNetwork.nodes[nodeId] != null) {
                    gotNode = true;
                    this.iNodeID = nodeId;
                    this.InitData(this.oProject, this.iNodeID);
                    break;
                }

                nodeId++;
            }

            if (!gotNode) {
                nodeId = 1;
                while (nodeId <= GrapHelpUnitUnit.MAX_NODE_ID) {
                    if (this.oProject.ActiveNetwork.nodes[nodeId] != null) {
                        this.iNodeID = nodeId;
                        this.InitData(this.oProject, this.iNodeID);
                        break;
                    }

                    nodeId++;
                }
            }

            return;
        }

        /// <summary>
        /// Shows the approach at index 2 of the current node as JSON in Memo1 and writes that text
        /// to a file in the working directory. It needs a loaded node, because oNode is not checked
        /// for null here.
        /// </summary>
        public void Button1Click(object Sender, RoutedEventArgs e) {
            this.Memo1.Clear();
            this.Memo1.AppendText(JsonConvert.SerializeObject(this.oNode.mApproachs[2]));
            // Passing false to StreamWriter overwrites the file. Encoding.UTF8 writes a byte order
            // mark before the text.
            using (StreamWriter outputFile = new StreamWriter("aJSOnTest.json", false, Encoding.UTF8)) {
                outputFile.Write(this.Memo1.Text);
            }

            return;
        }

        public void btnSetClick(object Sender, RoutedEventArgs e) {
            return;
        }

        /// <summary>
        /// Runs the SQL typed in memSQl. The checkbox chooses between ExecuteNonQuery, which
        /// reports a row count, and ExecuteReader, which loads the rows into a fresh table shown in
        /// DBGrid3. Any exception's message goes to lblQueryResult instead of propagating.
        /// </summary>
        public void btnRunClick(object Sender, RoutedEventArgs e) {
            String ErrMsg = String.Empty;
            this.qryGeneral.CommandText = this.memSQl.Text;
            if (this.cbExecSQL.IsChecked.GetValueOrDefault()) {
                int rowsAffected = 0;
                try {
                    rowsAffected = this.qryGeneral.ExecuteNonQuery();
                    ErrMsg = "Rows Affected: " + rowsAffected.ToString();
                } catch (Exception exc) {
                    ErrMsg = exc.Message;
                }
            } else {
                try {
                    // The previous result table is disposed before it is replaced, so an old
                    // DefaultView stays bound to DBGrid3 only until the reassignment below.
                    this.qryGeneralTable.Dispose();
                    this.qryGeneralTable = new DataTable();
                    var qryGeneralReader = this.qryGeneral.ExecuteReader();
                    this.qryGeneralTable.Load(qryGeneralReader);
                    // The reader is closed after Load has pulled all rows. If Load throws, the
                    // catch does not close it.
                    qryGeneralReader.Close();
                    this.DBGrid3.ItemsSource = this.qryGeneralTable.DefaultView;
                    ErrMsg = "Query Succeeded.";
                } catch (Exception exc) {
                    ErrMsg = exc.Message;
                }
            }

            this.lblQueryResult.Content = ErrMsg;
            return;
        }

        public void cbTablesChange(object Sender, RoutedEventArgs e) {
            return;
        }

        /// <summary>
        /// Replaces the shared static integration object with a new one and initializes it before
        /// the bucket list is read. Every other bucket handler dereferences
        /// SynDevPanelFrmUnit.Integration, so they depend on this having run first.
        /// </summary>
        public void btnInitializeClick(object Sender, RoutedEventArgs e) {
            int childItem = 0;
            SynDevPanelFrmUnit.Integration = new SynATMSIntegration();
            SynDevPanelFrmUnit.Integration.Init(true);
            this.UpdateBucketList();
            // After initializing, every direct visual child of tsATMSIntegration is made visible,
            // revealing the integration controls.
            var count = VisualTreeHelper.GetChildrenCount(this.tsATMSIntegration);
            childItem = 0;
            while (childItem <= count - 1) {
                ((UIElement)VisualTreeHelper.GetChild(this.tsATMSIntegration, childItem)).Visibility = Visibility.Visible;
                childItem++;
            }

            return;
        }

        public void Button4Click(object Sender, RoutedEventArgs e) {
            this.lbNotifications.Items.Clear();
            return;
        }

        /// <summary>
        /// Lists the files of the selected bucket. The integration returns them as one
        /// comma-separated string, and RemoveEmptyEntries drops blanks, so "a,,b" gives two items.
        /// </summary>
        public void btnViewFilesClick(object Sender, RoutedEventArgs e) {
            String[] s;
            ListBoxItem LBItem;
            if (this.lbBuckets.SelectedIndex < 0) return;
            s = SynDevPanelFrmUnit.Integration.GetFilesForBucket(Convert.ToString(this.lbBuckets.Items[this.lbBuckets.SelectedIndex])).Split(new Char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            this.lbFiles.Items.Clear();
            foreach (var sString in s) { // Loop through List with foreach.
                LBItem = new ListBoxItem();
                LBItem.Content = sString;
                this.lbFiles.Items.Add(LBItem);
            }

            return;
        }

        /// <summary>
        /// Unsubscribes from the selected bucket but does not call UpdateBucketList, so the list
        /// still shows it until bucketRefreshClick runs.
        /// </summary>
        public void btnUnsubscribeClick(object Sender, RoutedEventArgs e) {
            if (this.lbBuckets.SelectedIndex < 0) return;
            SynDevPanelFrmUnit.Integration.UnsubscribeFromBucket(Convert.ToString(this.lbBuckets.Items[this.lbBuckets.SelectedIndex]));
            return;
        }

        /// <summary>
        /// A rejected subscription key turns the key text red. edSubscriptionKeyKeyUp turns it
        /// black again on the next keystroke.
        /// </summary>
        public void btnSubscribeClick(object Sender, RoutedEventArgs e) {
            if (!SynDevPanelFrmUnit.Integration.SubscribeToBucket(this.edSubscriptionKey.Text)) {
                this.edSubscriptionKey.Foreground = Brushes.Red;
                return;
            }

            this.UpdateBucketList();
            return;
        }

        public void edSubscriptionKeyKeyUp(object Sender, global::System.Windows.Input.KeyEventArgs e) {
            this.edSubscriptionKey.Foreground = Brushes.Black;
            return;
        }

        public void btnUploadFileClick(object Sender, RoutedEventArgs e) {
            return;
        }

        public void bucketRefreshClick(object Sender, RoutedEventArgs e) {
            this.UpdateBucketList();
            return;
        }

        /// <summary>
        /// Same steps as btnViewFilesClick: it re-reads the selected bucket's files and rebuilds
        /// lbFiles.
        /// </summary>
        public void FileRefreshClick(object Sender, RoutedEventArgs e) {
            String[] s;
            ListBoxItem LBItem;
            if (this.lbBuckets.SelectedIndex < 0) return;
            s = SynDevPanelFrmUnit.Integration.GetFilesForBucket(Convert.ToString(this.lbBuckets.Items[this.lbBuckets.SelectedIndex])).Split(new Char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            this.lbFiles.Items.Clear();
            foreach (var sString in s) {
                LBItem = new ListBoxItem();
                LBItem.Content = sString;
                this.lbFiles.Items.Add(LBItem);
            }

            return;
        }

        /// <summary>
        /// Reuses btnViewFilesClick by raising a Click event on its button, but only when an item
        /// is selected and its text is not empty.
        /// </summary>
        public void lbBucketsClick(object Sender, RoutedEventArgs e) {
            if (this.lbBuckets.SelectedIndex >= 0 && Convert.ToString(this.lbBuckets.Items[this.lbBuckets.SelectedIndex]) != String.Empty) {
                this.btnViewFiles.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
            }

            return;
        }

        /// <summary>
        /// Throws on purpose so that unhandled-exception handling can be tested from the panel.
        /// </summary>
        public void btnThrowExceptionClick(object Sender, RoutedEventArgs e) {
            throw new Exception("This exception is for internal testing purposes");
        }

        public void btnDownloadFileClick(object Sender, RoutedEventArgs e) {
            return;
        }

        /// <summary>
        /// Each click appends another six lines without clearing, so repeated clicks list the
        /// folders again. Each line's label ends with ": ", which btnOpenCommonDirectoryClick
        /// relies on to split the path off.
        /// </summary>
        public void btnLoadCommonDirectoriesClick(object Sender, RoutedEventArgs e) {
            this.lbDirectories.Items.Add("Common Documents: " + CommonFolders.SynchroCommonDocumentsFolder());
            this.lbDirectories.Items.Add("Local AppData: " + CommonFolders.SynchroLocalAppDataFolder());
            this.lbDirectories.Items.Add("Default File Path: " + CommonFolders.DefaultFilePath());
            this.lbDirectories.Items.Add("Bing Cache: " + CommonFolders.BingCacheFolder());
            this.lbDirectories.Items.Add("Sample Files: " + CommonFolders.SampleFilesFolder());
            this.lbDirectories.Items.Add("Log Folder: " + CommonFolders.LogFolder());
            return;
        }

        /// <summary>
        /// With nothing selected, SelectedIndex is -1, indexing Items throws, and the catch returns
        /// without action.
        /// </summary>
        public void btnOpenCommonDirectoryClick(object Sender, RoutedEventArgs e) {
            String buffer = String.Empty;
            try {
                buffer = Convert.ToString(this.lbDirectories.Items[this.lbDirectories.SelectedIndex]);
            } catch (Exception) {
                return;
            }

            if (buffer.Trim().Length > 0) {
                // Cuts at the first colon, so the drive colon inside the path is kept. For "Log
                // Folder: C:\Logs", IndexOf gives 10, the substring starts at 11, and Trim leaves
                // "C:\Logs".
                buffer = buffer.SafeSubstring((buffer.IndexOf(":") + 1 + 1) - 1, buffer.Length).Trim();
                if (Directory.Exists(buffer)) {
                    System.Diagnostics.Process.Start("explorer", buffer);
                } else {
                    MessageBox.Show("Directory doesn't exist: " + buffer);
                }
            }

            return;
        }

        public void btnLoadMetricFilesClick(object Sender, RoutedEventArgs e) {
            return;
        }

        public void lbMetricFilesClick(object Sender, RoutedEventArgs e) {
            return;
        }

        /// <summary>
        /// Puts the exported network JSON into memJSON for viewing and writes no file.
        /// </summary>
        public void btnSerializeClick(object Sender, RoutedEventArgs e) {
            String aString;
            aString = new TJSONConverter(this.oProject).ExportToJSON(false);
            this.memJSON.Text = aString;
            return;
        }

        /// <summary>
        /// Reloads the current network from disk. The file name is read before clear so that the
        /// reload uses the file that was open.
        /// </summary>
        public void Button3Click(object Sender, RoutedEventArgs e) {
            String Buffer = String.Empty;
            Buffer = ((CoreProject)this.oProject.ActiveNetwork.project).FileName;
            this.oProject.clear();
            ((SynNetwork)this.oProject.ActiveNetwork).LoadFile(Buffer);
            return;
        }

        /// <summary>
        /// Switches the whole application into sample mode through a global and marks the project
        /// with the sample flag. Button8Click reports that flag.
        /// </summary>
        public void Button7Click(object Sender, RoutedEventArgs e) {
            LicensingUnit.gAppMode = eAppMode.Sample;
            this.oProject.mSampleFileFlag = NetworkUnitUnit.SIM_SAMPLE_FILE_FLAG;
            return;
        }

        public void Button8Click(object Sender, RoutedEventArgs e) {
            String buffer = String.Empty;
            // Any nonzero flag value is reported as True.
            if (this.oProject.mSampleFileFlag == 0) {
                buffer = "Sample flag = False";
            } else {
                buffer = "Sample flag = True";
            }

            MessageBox.Show(buffer);
            return;
        }

        /// <summary>
        /// The timestamp uses 12-hour hh with no AM/PM marker, and zzz is the UTC offset, not
        /// milliseconds.
        /// </summary>
        private void log(String msg) {
            memStatus.AppendText(DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss:zzz", CultureInfo.InvariantCulture) + " " + msg + Environment.NewLine);
        }

        /// <summary>
        /// Rebuilds the percentile grid from the current node's lane groups without recomputing
        /// them. Rows are cleared first, so repeated calls do not duplicate rows, and non-signal
        /// nodes leave the table empty.
        /// </summary>
        private void DoPopulatePercentileVolumes() {
            SynchroStudioCore.Common.SupportClasses.DirectionEnum direction0 = default(DirectionEnum);
            int phase = 0;
            this.memTblVolumePercentile.Rows.Clear();
            if (this.oNode is SynSignal) {
                SynSignal signal = (SynSignal)this.oNode;
                phase = 1;
                while (phase <= 9) {
                    direction0 = DirectionEnum.LN_NONE;
                    while (direction0 <= DirectionEnum.LN_RIGHT_TURN_2) {
                        // Existence is checked through the node's GetLG, but the values are read
                        // through the signal's GetSSignalLaneGroup for the same phase and
                        // direction.
                        if (this.oNode.GetLG(phase, direction0) != null) {
                            DataRow newRow = memTblVolumePercentile.NewRow();
                            newRow["LaneGroup"] = signal.GetSSignalLaneGroup(phase, direction0).GetMovementString(direction0);
                            Int32 Percentile = 1;
                            // Copies elements 1 to 5 of mPercentileVolumes into columns 1 to 5.
                            // For example, Percentile 1 fills column 1, "10thPercentile", and
                            // Percentile 5 fills "90thPercentile". Element 0 is not shown.
                            while (Percentile <= 5) {
                                newRow[Percentile] = signal.GetSSignalLaneGroup(phase, direction0).mPercentileVolumes[Percentile];
                                Percentile++;
                            }

                            memTblVolumePercentile.Rows.Add(newRow);
                            // Marks the new row as unchanged right away, since the table is only
                            // displayed and never saved back.
                            memTblVolumePercentile.AcceptChanges();
                        }

                        direction0 = direction0 + 1;
                    }

                    phase++;
                }
            }

            return;
        }

        /// <summary>
        /// Rebuilds the saturation flow breakdown grid with one row per lane group of a signal
        /// node, reading the lane group's stored factors. It walks the same phase and direction
        /// ranges as the percentile methods and clears the rows first.
        /// </summary>
        private void DoPopulateSatFlowBreakout() {
            SynchroStudioCore.Common.SupportClasses.DirectionEnum Direction = default(DirectionEnum);
            int phase = 0;
            this.memTblSatFlowBreakout.Rows.Clear();
            if (this.oNode is SynSignal) {
                SynSignal signal = (SynSignal)this.oNode;
                phase = 1;
                while (phase <= 9) {
                    Direction = DirectionEnum.LN_NONE;
                    while (Direction <= DirectionEnum.LN_RIGHT_TURN_2) {
                        if (this.oNode.GetLG(phase, Direction) != null) {
                            DataRow newRow = memTblSatFlowBreakout.NewRow();
                            SynLaneGroup aLaneGroup = signal.GetSSignalLaneGroup(phase, Direction);
                            newRow["LaneGroup"] = aLaneGroup.GetMovementString(Direction);
                            // The final saturation flow comes from an overridable value, turned
                            // into an integer by OverridableToInt.
                            newRow["FinalSatFlow"] = GrapHelpUnitUnit.OverridableToInt(aLaneGroup.laneGroupScenario.FSatFlowRatePerm);
                            newRow["BaseSatFlow"] = aLaneGroup.laneGroupScenario.mIdealSatFlow;
                            newRow["NumberOfLanes"] = aLaneGroup.mLaneGroupLanesNumber;
                            newRow["AdjFactorForLaneWidth"] = aLaneGroup.mLaneWidthFactor;
                            newRow["AdjFactorForHeavyVeh"] = aLaneGroup.mHeavyVehFactor;
                            newRow["AdjFactorForApproachGrade"] = aLaneGroup.mApproachGradeFactor;
                            newRow["AdjFactorForParkingActivity"] = aLaneGroup.mParkingFactor;
                            newRow["AdjFactorForBlockingEffectBuses"] = aLaneGroup.mBusBlockingFactor;
                            newRow["AdjFactorForAreaType"] = aLaneGroup.mAreaTypeFactor;
                            newRow["AdjFactorForLaneUtilization"] = aLaneGroup.GetLaneUtilFactor();
                            // Each turn factor is the product of two stored values scaled by
                            // 1e-06. For example, 900 and 850 give 0.765. The permitted left-turn
                            // column uses element 1 of mFfLT1000 in place of element 0.
                            newRow["AdjFactorForLeftTurnsPROT"] = 1e-06 * aLaneGroup.mFfLT1000[0] * aLaneGroup.mFfRT1000;
                            newRow["AdjFactorForLeftTurnsPERM"] = 1e-06 * aLaneGroup.mFfLT1000[1] * aLaneGroup.mFfRT1000;
                            // This column takes the same product as the protected left-turn
                            // column, multiplied again by FRPB, the value that is also shown by
                            // itself in the last column.
                            newRow["AdjFactorForRightTurns"] = 1e-06 * aLaneGroup.mFfLT1000[0] * aLaneGroup.mFfRT1000 * aLaneGroup.FRPB;
                            newRow["AdjFactorForPedForLeft"] = aLaneGroup.FLPB;
                            newRow["AdjFactorForPedBikeForRight"] = aLaneGroup.FRPB;
                            memTblSatFlowBreakout.Rows.Add(newRow);
                            memTblSatFlowBreakout.AcceptChanges();
                        }

                        Direction = Direction + 1;
                    }

                    phase++;
                }
            }

            return;
        }

        /// <summary>
        /// Bucket entries arrive as one string separated by backticks. Each entry keeps only the
        /// text before its first "|". For example, "Main|abc" gives IndexOf 4, a length of (4 + 1)
        /// - 1 = 4, and the name "Main".
        /// </summary>
        private void UpdateBucketList() {
            String[] sBuckets;
            Int32 bucketIter = 0;
            sBuckets = SynDevPanelFrmUnit.Integration.GetBuckets().Split(new Char[] { '`' }, StringSplitOptions.RemoveEmptyEntries);
            this.lbBuckets.Items.Clear();
            for (bucketIter = 0; bucketIter <= sBuckets.Length - 1; bucketIter++) {
                this.lbBuckets.Items.Add(sBuckets[bucketIter].SafeSubstring(0, (sBuckets[bucketIter].IndexOf("|") + 1) - 1));
            }

            return;
        }

        /// <summary>
        /// Stores the project and node id before any check, so the panel keeps the project even
        /// when no node is loaded. With id 0 the method returns before oNode is touched, so oNode
        /// still holds the node that was loaded last, and the buttons that check oNode keep acting
        /// on it.
        /// </summary>
        public void InitData(CoreProject aProject, int aNodeID) {
            this.oProject = aProject;
            this.iNodeID = aNodeID;
            if (aNodeID == 0) {
                this.Title = "Synchro Test Panel - No Node Selected";
                return;
            }

            // NetNode returns null for an id with no node, which shows the same "No Node Selected"
            // title as id 0.
            this.oNode = this.oProject.ActiveNetwork.NetNode(aNodeID);
            if (this.oNode == null) {
                this.Title = "Synchro Test Panel - No Node Selected";
                return;
            }

            this.Title = "Synchro Test Panel";
            // Both grids are refilled from the node's current data and are not recomputed.
            // btnRecalcPercVolumesClick is the path that recomputes percentiles first.
            this.DoPopulatePercentileVolumes();
            this.DoPopulateSatFlowBreakout();
            this.lblCurrentNode.Content = "Current Node: " + Convert.ToString(this.oNode.mNodeId);
            this.lblLastRefresh.Content = "Last Refresh: " + DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss", CultureInfo.InvariantCulture);
            return;
        }

        /// <summary>
        /// Cancelling the close and hiding instead keeps this instance, with its tables, query
        /// command and node, ready to show again.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            e.Cancel = true;
            this.Hide();
        }

        /// <summary>
        /// Runs the HCM 6th computation on the selected signal. The signal goes through a local
        /// because it is passed by ref, and a reassignment by the callee changes only that local,
        /// not oNode.
        /// </summary>
        public void btnJSONImportExportClick6(object sender, RoutedEventArgs e) {
            SynSignal s = oNode as SynSignal;
            if (s != null) {
                SynSignal signal = s;
                SynchroStudio.Synchro.Models.HCMSignalizedComputation.PerformHCM6thComputation(ref signal, true);
                return;
            }

            MessageBox.Show("Make sure a signalized node is selected.", "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
        }

        public void btnHCMTextExportClick6(object sender, RoutedEventArgs e) {

            this.ExportHCM6th();
        }

        /// <summary>
        /// Opens the HCM 6th calculation workbook in a visible Excel. It first tries a path
        /// relative to the running assembly, then a copy in the HCM6th output folder. If Excel
        /// cannot be started, or neither workbook opens, the method returns silently.
        /// </summary>
        public void btnCompEngineClick6(object sender, RoutedEventArgs e) {
            String fname = String.Empty;
            dynamic App = null;
            dynamic Wbs = null;
            dynamic aSheet = null;
            fname = Path.GetDirectoryName((System.Reflection.Assembly.GetExecutingAssembly()).Location) + "\\..\\..\\..\\..\\..\\..\\Synchro-HCM\\Synchro.HCM\\HCM6TH\\Synchro.Hcm6th.Misc\\Synchro.Hcm6th.CompEngine\\Version8_28.xlsm";
            App = null;
            Wbs = null;
            aSheet = null;
            try {
                // Creating the Excel COM object fails when Excel is not installed or registered,
                // which leaves App null.
                App = new Microsoft.Office.Interop.Excel.Application();
            } catch (Exception) {
                App = null;
            }

            if (App != null) {
                try {
                    App.Visible = true;
                    App.DisplayAlerts = false;
                    try {
                        Wbs = App.Workbooks.Open(fname);
                    } catch (Exception) {
                        Wbs = null;
                    }

                    if (Wbs == null) {
                        try {
                            fname = DoGetHCM6thOutDir() + "Version8_28.xlsm";
                            Wbs = App.Workbooks.Open(fname);
                        } catch (Exception) {
                            Wbs = null;
                        }
                    }

                    if (Wbs != null) {
                        try {
                            // WorkSheets indexes are 1-based in Excel interop, so 1 and 2 are the
                            // first two sheets. A missing sheet is skipped and the next step still
                            // runs.
                            aSheet = Wbs.WorkSheets[1];
                        } catch (Exception) {
                            aSheet = null;
                        }

                        if (aSheet != null) {
                            aSheet.Select();
                            aSheet.Cells[12, 30] = aSheet.Cells[13, 27];
                        }

                        try {
                            aSheet = Wbs.WorkSheets[2];
                        } catch (Exception) {
                            aSheet = null;
                        }

                        if (aSheet != null) {
                            aSheet.Select();
                            // Writes the export path prefix into the second sheet, without the
                            // .txt that ExportHCM6th adds, so the workbook looks for the file that
                            // export writes.
                            aSheet.Cells[9, 4] = DoGetHCM6thOutDir() + "HCMTextTo";
                            aSheet.Cells[9, 4].Select();
                        }
                    }
                } finally {
                    // Alerts are switched off only while the workbook is opened and edited. The
                    // finally turns them back on even if a sheet step throws.
                    App.DisplayAlerts = true;
                }
            }
        }

        /// <summary>
        /// Exports the selected signal as HCM 6th text input. It checks the node with
        /// CheckNodeCompliant, clears a fresh input struct, fills it with ReadSynchroInput, and
        /// saves ToHCMText to HCMTextTo.txt in the output folder. The first non-empty error string
        /// is shown and stops the export before anything is written.
        /// </summary>
        public void ExportHCM6th() {
            SynSignal s = oNode as SynSignal;
            if (s != null) {
                {
                    // The support object is used only to clear the input struct before
                    // ReadSynchroInput fills it.
                    var withBlock = new SignalHCM6thSupport(SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel);
                    var signal = s;
                    var inputStruct = new HCM6th_SIGNAL_IN();
                    var err = String.Empty;
                    // The compliance check takes the signal by ref, so the read and export that
                    // follow use whatever signal it leaves in the local.
                    err = HCM6th_SignalSupportNodeCompliance.CheckNodeCompliant(SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.HCM6thSignalNodeData, ref signal);
                    if (err != String.Empty) {
                        MessageBox.Show(err);
                        return;
                    }

                    withBlock.ClearContent(ref inputStruct);
                    err = SignalHCM6thSupportParseData.ReadSynchroInput(SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.HCM6thSignalNodeData, signal, inputStruct, true);
                    if (err != String.Empty) {
                        MessageBox.Show(err);
                        return;
                    }

                    var sList = new TStringList();
                    string buffer = inputStruct.ToHCMText(SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel);
                    sList.Text = buffer;
                    // Saving overwrites the file from the last export, so the folder always holds
                    // the most recent node's input.
                    sList.SaveToFile(DoGetHCM6thOutDir() + "HCMTextTo.txt");
                    return;
                }
            }

            MessageBox.Show("Make sure a signalized node is selected.", "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
        }

        /// <summary>
        /// Builds the HCM6th\SynchroValues\ folder under the local app data folder, creating each
        /// level only if it is missing. The trailing backslash lets callers append a file name
        /// directly.
        /// </summary>
        public static string DoGetHCM6thOutDir() {
            string buffer = string.Empty;
            buffer = CommonFolders.SynchroLocalAppDataFolder() + "HCM6th\\";
            if (!Directory.Exists(buffer)) {
                Directory.CreateDirectory(buffer);
            }

            buffer = buffer + "SynchroValues\\";
            if (!Directory.Exists(buffer)) {
                Directory.CreateDirectory(buffer);
            }

            return buffer;
        }

        /// <summary>
        /// HCM 7th version of btnJSONImportExportClick6. It has the same node check and by-ref
        /// local, and calls the 7th edition computation.
        /// </summary>
        public void btnJSONImportExportClick7(object sender, RoutedEventArgs e) {
            SynSignal s = oNode as SynSignal;
            if (s != null) {
                SynSignal signal = s;
                SynchroStudio.Synchro.Models.HCMSignalizedComputation.PerformHCM7thComputation(ref signal, true);
                return;
            }

            MessageBox.Show("Make sure a signalized node is selected.", "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
        }

        public void btnHCMTextExportClick7(object sender, RoutedEventArgs e) {

            this.ExportHCM7th();
        }

        /// <summary>
        /// HCM 7th version of btnCompEngineClick6, with a different workbook name and fallback
        /// folder. It uses the same sheet steps and the same Excel failure handling.
        /// </summary>
        public void btnCompEngineClick7(object sender, RoutedEventArgs e) {
            String fname = String.Empty;
            dynamic App = null;
            dynamic Wbs = null;
            dynamic aSheet = null;
            fname = Path.GetDirectoryName((System.Reflection.Assembly.GetExecutingAssembly()).Location) + "\\\\..\\..\\..\\..\\..\\..\\Synchro-HCM\\Synchro.HCM\\HCM7TH\\Synchro.HCM7th.Misc\\CompEngine\\C16_V08-30 Engine\\C16_V08-30_V6thED_USCE.xlsm";
            App = null;
            Wbs = null;
            aSheet = null;
            try {
                App = new Microsoft.Office.Interop.Excel.Application();
            } catch (Exception) {
                App = null;
            }

            if (App != null) {
                try {
                    App.Visible = true;
                    App.DisplayAlerts = false;
                    try {
                        Wbs = App.Workbooks.Open(fname);
                    } catch (Exception) {
                        Wbs = null;
                    }

                    if (Wbs == null) {
                        try {
                            fname = DoGetHCM7thOutDir() + "C16_V08-30_V6thED_USCE.xlsm";
                            Wbs = App.Workbooks.Open(fname);
                        } catch (Exception) {
                            Wbs = null;
                        }
                    }

                    if (Wbs != null) {
                        try {
                            aSheet = Wbs.WorkSheets[1];
                        } catch (Exception) {
                            aSheet = null;
                        }

                        if (aSheet != null) {
                            aSheet.Select();
                            aSheet.Cells[12, 30] = aSheet.Cells[13, 27];
                        }

                        try {
                            aSheet = Wbs.WorkSheets[2];
                        } catch (Exception) {
                            aSheet = null;
                        }

                        if (aSheet != null) {
                            aSheet.Select();
                            // Points the second sheet at the prefix of the file ExportHCM7th
                            // writes, so the 7th edition workbook reads the 7th edition export.
                            aSheet.Cells[9, 4] = DoGetHCM7thOutDir() + "HCMTextTo";
                            aSheet.Cells[9, 4].Select();
                        }
                    }
                } finally {
                    App.DisplayAlerts = true;
                }
            }
        }

        /// <summary>
        /// Same steps as ExportHCM6th, but with the 7th edition compliance check, parser, node data
        /// and output folder. Errors stop it before the file is written.
        /// </summary>
        public void ExportHCM7th() {
            SynSignal s = oNode as SynSignal;
            if (s != null) {
                {
                    var withBlock = new SignalHCM7thSupport(SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel);
                    var signal = s;
                    var inputStruct = new HCM7th_SIGNAL_IN();
                    var err = String.Empty;
                    err = HCM7th_SignalSupportNodeCompliance.CheckNodeCompliant(SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.HCM7thSignalNodeData, ref signal);
                    if (err != String.Empty) {
                        MessageBox.Show(err);
                        return;
                    }

                    withBlock.ClearContent(ref inputStruct);
                    err = HCM7th_SignalSupportParseData.ReadSynchroInput(SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.HCM7thSignalNodeData, signal, inputStruct, true);
                    if (err != String.Empty) {
                        MessageBox.Show(err);
                        return;
                    }

                    var sList = new TStringList();
                    string buffer = inputStruct.ToHCMText(SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel);
                    sList.Text = buffer;
                    sList.SaveToFile(DoGetHCM7thOutDir() + "HCMTextTo.txt");
                    return;
                }
            }

            MessageBox.Show("Make sure a signalized node is selected.", "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
        }

        /// <summary>
        /// Same pattern as DoGetHCM6thOutDir, but under an HCM7th folder, so the two editions'
        /// exports never overwrite each other.
        /// </summary>
        public static string DoGetHCM7thOutDir() {
            string buffer = string.Empty;
            buffer = CommonFolders.SynchroLocalAppDataFolder() + "HCM7th\\";
            if (!Directory.Exists(buffer)) {
                Directory.CreateDirectory(buffer);
            }

            buffer = buffer + "SynchroValues\\";
            if (!Directory.Exists(buffer)) {
                Directory.CreateDirectory(buffer);
            }

            return buffer;
        }

        /// <summary>
        /// Shows the network scenario's TIAXML text in memJSON, replacing what was there, and does
        /// not parse it.
        /// </summary>
        private void btnDeserializeTIA_Click(object sender, RoutedEventArgs e) {
            string TIAXMLstring = this.oProject.ActiveNetwork.networkScenario.TIAXML;
            memJSON.Clear();
            memJSON.AppendText(TIAXMLstring);
        }
    }
}
