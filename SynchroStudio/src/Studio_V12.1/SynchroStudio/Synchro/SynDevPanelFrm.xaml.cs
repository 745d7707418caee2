/*
 * A developer test window over the loaded traffic network. It shows the selected node's lane
 * groups in two grids and recalculates percentile volumes. It also runs raw SQL on the shared
 * SQLite connection, imports and exports network JSON, drives an ATMS integration bucket list,
 * lists common folders, and feeds signal data to the HCM 6th and 7th edition text export and
 * workbook tools. InitData is the hub: it sets oProject, iNodeID and oNode and refills the two
 * in-memory tables that FormCreate binds to DBGrid1 and DBGrid2, and refresh and node navigation
 * all go back through it. Closing only hides the window, so this state persists between showings.
 * Bucket handlers share the static Integration object, and the workbook launchers point each
 * workbook at the file the matching export method writes.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Data;
using System.ComponentModel;
using Microsoft.Data.Sqlite;
using Microsoft.Win32;
using Excel = Microsoft.Office.Interop.Excel;
using AdditionalClasses;
using V12JSONConverter;
using Newtonsoft.Json;
using SynchroStudio.Models.V12.Core;
using SynchroStudio.Synchro;
using SynApproachsUnit;
using SynNodeSUnit;
using SynNetworkSUnit;
using GrapHelpUnit;
using Licensing;
using modelATMSIntegration;
using CommonConstants;

namespace SynDevPanelFrm
{
    public partial class TDevPanelFrm : Window
    {
        public OpenFileDialog odFile;

        /// <summary>
        /// Project the panel reads from; InitData sets it, and the JSON, reload, sample-flag and
        /// node-navigation handlers all use it.
        /// </summary>
        internal TCProject oProject;

        /// <summary>
        /// Node shown in the grids and used by the navigation, approach-serialize and HCM handlers;
        /// InitData sets it from the requested ID and leaves it unchanged when that ID is 0.
        /// </summary>
        internal TCNode oNode;

        /// <summary>
        /// Node ID last passed to InitData or chosen by the navigation buttons; zero means no node.
        /// </summary>
        internal int iNodeID;

        /// <summary>
        /// The close is cancelled and the window hidden, so the same instance, its tables and its
        /// node selection survive to the next Show.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            this.Hide();
        }



        /// <summary>
        /// One row per lane group with volumes at five percentiles. Its columns are added without a
        /// type, so they are string columns and each assigned value is stored as its string form.
        /// </summary>
        public DataTable memTblVolumePercentile = new DataTable();

        /// <summary>
        /// Reused for every SQL run from memSQl; it takes the connection from the main data module
        /// when this window is constructed, so that module must already be set up by then.
        /// </summary>
        public SqliteCommand qryGeneral = new SqliteCommand("", SynMainDM.SynMainDMUnit.dmMain.conSqlite);

        /// <summary>
        /// Result of the last query-mode run; a new table replaces it on every run and it is bound
        /// to DBGrid3.
        /// </summary>
        private DataTable qryGeneralTable = new DataTable();

        /// <summary>
        /// One row per lane group, splitting the final saturation flow into its base value, lane
        /// count and adjustment factors; string columns like the percentile table.
        /// </summary>
        public DataTable memTblSatFlowBreakout = new DataTable();

        // Function to perform when form is created.
        public TDevPanelFrm()
        {
            InitializeComponent();

            // Column order matters here: DoPopulatePercentileVolumes writes percentile values by
            // column index, with LaneGroup at index 0 and the 10th to 90th percentiles at 1 to 5.
            memTblVolumePercentile.Columns.Add("LaneGroup");
            memTblVolumePercentile.Columns.Add("10thPercentile");
            memTblVolumePercentile.Columns.Add("30thPercentile");
            memTblVolumePercentile.Columns.Add("50thPercentile");
            memTblVolumePercentile.Columns.Add("70thPercentile");
            memTblVolumePercentile.Columns.Add("90thPercentile");

            // These names are the keys DoPopulateSatFlowBreakout writes by name, one row per lane
            // group.
            memTblSatFlowBreakout.Columns.Add("LaneGroup");
            memTblSatFlowBreakout.Columns.Add("FinalSatFlow");
            memTblSatFlowBreakout.Columns.Add("BaseSatFLow");
            memTblSatFlowBreakout.Columns.Add("NumberOfLanes");
            memTblSatFlowBreakout.Columns.Add("AdjFactorForLaneWidth");
            memTblSatFlowBreakout.Columns.Add("AdjFactorForHeavyVeh");
            memTblSatFlowBreakout.Columns.Add("AdjFactorForApproachGrade");
            memTblSatFlowBreakout.Columns.Add("AdjFactorForParkingActivity");
            memTblSatFlowBreakout.Columns.Add("AdjFactorForBlockingEffectBuses");
            memTblSatFlowBreakout.Columns.Add("AdjFactorForAreaType");
            memTblSatFlowBreakout.Columns.Add("AdjFactorForLaneUtilization");
            memTblSatFlowBreakout.Columns.Add("AdjFactorForLeftTurnsPROT");
            memTblSatFlowBreakout.Columns.Add("AdjFactorForLeftTurnsPERM");
            memTblSatFlowBreakout.Columns.Add("AdjFactorForRightTurns");
            memTblSatFlowBreakout.Columns.Add("AdjFactorForPedForLeft");
            memTblSatFlowBreakout.Columns.Add("AdjFactorForPedBikeForRight");
        }

        // Function to perform when btnDeserialize is clicked.
        public void btnDeserializeClick(object Sender, RoutedEventArgs e)
        {
        // The converter is bound to the current project, and the imported data goes into that
        // project's active network.
        TJSONConverter oJSONConverter = new TJSONConverter(oProject);

        // The active network is emptied first, so the import fills a blank network instead of
        // adding to the existing nodes.
        oProject.ActiveNetwork.clear();

        // A relative file name, so it resolves against the process working directory.
        oJSONConverter.ImportFromJSON("aJSONTest.json");
    }

    // Function to perform when btnSaveJson is clicked.
    public void btnExportJsonClick(object Sender, RoutedEventArgs e)
        {
        TJSONConverter oJSONConverter = new TJSONConverter(oProject);

        string jsonString = oJSONConverter.ExportToJSON(false);

        // The JSON file sits beside the project file with only the extension changed, for example
        // Main.dat becomes Main.json; WriteAllText replaces any existing file of that name.
        string fileName = System.IO.Path.ChangeExtension(oProject.FileName, ".json");

        System.IO.File.WriteAllText(fileName, jsonString);

        MessageBox.Show("Network JSON written to " + fileName + ".");
    }

    // Function to perform when btnRecalcPercVolumes is clicked.
    public void btnRecalcPercVolumesClick(object Sender, RoutedEventArgs e)
        {
        DirectionEnum nthDirection = DirectionEnum.LN_NONE;
        int nPhaseID;
        TSSignal oSignal;
        Int16 nNofCyc = 0;

        // Only signal nodes are handled here. For any other node type nothing is recalculated, but
        // the grid is still refilled below.
        if (oNode is TSSignal)
        {
            oSignal = (TSSignal)oNode;

            // Every phase from 1 to 9 is paired with every direction from LN_U_TURN through
            // LN_RIGHT. Pairs with no lane group return null and are skipped.
            for (nPhaseID = 1; nPhaseID <= 9; nPhaseID++)
            {
                for (nthDirection = DirectionEnum.LN_U_TURN; nthDirection <= DirectionEnum.LN_RIGHT; nthDirection++)
                {
                    // Get the lane group.

                    nNofCyc = oSignal.GetTimePlan().timePlanScenario.mTimePlanCycle;

                    TSLaneGroup oLaneGroup = oSignal.GetSSignalLaneGroup(nPhaseID, nthDirection);

                    if (oLaneGroup != null)
                    {
                        // Recomputes this lane group's percentile volumes from the time plan's
                        // cycle value. The grid refresh after the loops reads adjVols, so it shows
                        // whatever this call leaves there.
                        oLaneGroup.PercentileVolumes(nNofCyc);
                    }
                }
            }
        }

        // Runs even for non-signal nodes; that refill clears the rows and adds none, so the
        // percentile grid ends up empty.
        this.DoPopulatePercentileVolumes();
    }

    // Function to perform when Window is closed.
    public void FormDestroy(object Sender, RoutedEventArgs e)
        {
        // Releases the two in-memory tables that back DBGrid1 and DBGrid2.
        this.memTblVolumePercentile.Dispose();
        this.memTblSatFlowBreakout.Dispose();
    }

    public void FormClick(object Sender, RoutedEventArgs e)
        {
        // Reloads the panel for the node the main form reports as current, the same path
        // btnRefreshClick takes.
        this.InitData(oProject, SynMainFrm.SynMainFrmUnit.frmSynchroMain.GetCurrentI());
    }

    // Function to perform when Window is created.
    public void FormCreate(object Sender, RoutedEventArgs e)
        {
        // Starts with no node. The grids are bound to the live default views, so later row changes
        // from the populate methods appear without rebinding.
        this.iNodeID = 0;

        this.DBGrid1.ItemsSource = this.memTblVolumePercentile.DefaultView;
        this.DBGrid2.ItemsSource = this.memTblSatFlowBreakout.DefaultView;
    }

    // Function to perform when btnRefresh is clicked.
    public void btnRefreshClick(object Sender, RoutedEventArgs e)
        {
        // Uses the main form's current node, not iNodeID, so a refresh follows the selection in
        // the main window rather than the node reached with the navigation buttons.
        this.InitData(this.oProject, SynMainFrm.SynMainFrmUnit.frmSynchroMain.GetCurrentI());
    }

    // Function to perform when btnPreviousNode is clicked.
    public void btnPreviousNodeClick(object Sender, RoutedEventArgs e)
        {
        int nNodeID = 0;
        bool bNodeFound = false;

        // Navigation is relative to the node on show, so nothing happens until InitData has set
        // one.
        if (this.oNode == null)
        {
            return;
        }

        bNodeFound = false;

        // Searches downward from the ID just below the current node. The node table is indexed
        // directly by node ID, and a null slot means no node has that ID.
        nNodeID = this.oNode.mNodeId - 1;
        while (nNodeID >= 1)
        {
            if (this.oProject.ActiveNetwork.nodes[nNodeID] != null)
            {
                this.iNodeID = nNodeID;

                this.InitData(this.oProject, this.iNodeID);

                bNodeFound = true;

                break;
            }

            nNodeID = nNodeID - 1;

        }

        // No lower node was found, so the search wraps and scans down from MAX_NODE_ID. Example:
        // nodes 2 and 7 exist and the current node is 2; the first loop checks only ID 1 and
        // fails, and this loop stops at 7. With a single node the wrap lands back on it.
        if (!bNodeFound)
        {
            nNodeID = GrapHelpUnit.GrapHelpUnitUnit.MAX_NODE_ID;
            while (nNodeID >= 1)
            {
                if (this.oProject.ActiveNetwork.nodes[nNodeID] != null)
                {
                    this.iNodeID = nNodeID;

                    this.InitData(this.oProject, this.iNodeID);

                    break;
                }

                nNodeID = nNodeID - 1;

            }
        }
    }

    // Function to perform when btnNextNode is clicked.
    public void btnNextNodeClick(object Sender, RoutedEventArgs e)
        {
        int nNodeID = 0;
        bool bNodeFound = false;

        if (this.oNode == null)
        {
            return;
        }

        bNodeFound = false;

        // Mirror of the previous-node search: it scans upward from the next ID to MAX_NODE_ID and,
        // if nothing is found, wraps to scan up from 1.
        nNodeID = this.oNode.mNodeId + 1;
        while (nNodeID <= GrapHelpUnit.GrapHelpUnitUnit.MAX_NODE_ID)
        {
            if (this.oProject.ActiveNetwork.nodes[nNodeID] != null)
            {
                bNodeFound = true;

                this.iNodeID = nNodeID;

                this.InitData(this.oProject, this.iNodeID);

                break;
            }

            nNodeID = nNodeID + 1;

        }

        if (!bNodeFound)
        {
            // Example: nodes 2 and 7 exist and the current node is 7; IDs 8 to MAX_NODE_ID are
            // empty, so this scan from 1 stops at 2.
            nNodeID = 1;
            while (nNodeID <= GrapHelpUnit.GrapHelpUnitUnit.MAX_NODE_ID)
            {
                if (this.oProject.ActiveNetwork.nodes[nNodeID] != null)
                {
                    this.iNodeID = nNodeID;

                    this.InitData(this.oProject, this.iNodeID);

                    break;
                }

                nNodeID = nNodeID + 1;

            }
        }
    }

    // Function to perform when Button1 is clicked.
    public void Button1Click(object Sender, RoutedEventArgs e)
        {
            // Shows the node's approach at index 2 as JSON, using Newtonsoft's default
            // serialization of its public members.
            this.Memo1.Clear();

            this.Memo1.AppendText(JsonConvert.SerializeObject(this.oNode.mApproachs[2]));

            // Writes the memo's text as UTF-8 to a relative file in the working directory,
            // replacing it on each click.
            using (var sw = new System.IO.StreamWriter("aJSOnTest.json", false, Encoding.UTF8)) { sw.Write(Memo1.Text); }
        }

    // Function to perform when btnSet is clicked.
    public void btnSetClick(object Sender, RoutedEventArgs e)
        {
    }

    // Function to perform when btnRun is clicked.
    public void btnRunClick(object Sender, RoutedEventArgs e)
        {
        string strErrString = string.Empty;

        // The memo text runs verbatim as SQL on the shared SQLite connection.
        qryGeneral.CommandText = this.memSQl.Text;

        // When checked, the text runs as a statement and the label reports the affected row count.
        // Otherwise it runs as a query and the result set appears in DBGrid3. In both modes an
        // exception only sets the message label.
        if (this.cbExecSQL.IsChecked == true)
        {
            int nRowsAffected = 0;

            try
            {
                nRowsAffected = this.qryGeneral.ExecuteNonQuery();

                strErrString = "Rows Affected: " + nRowsAffected.ToString();
            }
            catch (Exception Exception)
            {
                strErrString = Exception.Message;
            }
        }
        else
        {
            try
            {
                // Free memory usage.

                this.qryGeneralTable.Dispose();

                // A fresh table each run, because DataTable.Load merges into existing columns;
                // reusing the table would keep columns from an earlier query of a different shape.
                this.qryGeneralTable = new DataTable();

                SqliteDataReader objReader = this.qryGeneral.ExecuteReader();

                this.qryGeneralTable.Load(objReader);

                // The reader is closed before the command can be run again on the next click.
                objReader.Close();

                // Rebinds the grid to the new table's view, since the old table was replaced.
                this.DBGrid3.ItemsSource = this.qryGeneralTable.DefaultView;

                strErrString = "Query Succeeded.";
            }
            catch (Exception Exception)
            {
                strErrString = Exception.Message;
            }
        }

        this.lblQueryResult.Content = strErrString;
    }

    // Function to perform when cbTables is changed.
    public void cbTablesChange(object Sender, RoutedEventArgs e)
        {

    }

    // Function to perform when btnInitialize is clicked.
    public void btnInitializeClick(object Sender, RoutedEventArgs e)
        {

        int nthTabItem = 0;

        // Each click replaces the static Integration object that all the bucket and file handlers
        // below use; this handler is where this window creates and initializes it.
        SynDevPanelFrmUnit.Integration = new TATMSIntegration();

        SynDevPanelFrmUnit.Integration.Init(true);

        // The bucket list is filled right after Init, so it shows the freshly initialized
        // integration.
        this.UpdateBucketList();

        // Only the direct visual children of tsATMSIntegration are made visible; elements nested
        // deeper keep their current visibility.
        int NumberOfTabs = VisualTreeHelper.GetChildrenCount(this.tsATMSIntegration);

        nthTabItem = 0;
        while (nthTabItem <= NumberOfTabs - 1)
        {
            ((UIElement)VisualTreeHelper.GetChild(this.tsATMSIntegration, nthTabItem)).Visibility = Visibility.Visible;
            nthTabItem = nthTabItem + 1;
        }
    }

    // Function to perform when Button4 is clicked.
    public void Button4Click(object Sender, RoutedEventArgs e)
        {
        // Clears only the notification list on screen.
        this.lbNotifications.Items.Clear();
    }

    // Function to perform when btnViewFiles is clicked.
    public void btnViewFilesClick(object Sender, RoutedEventArgs e)
        {
        // With no bucket selected there is nothing to list.
        if (this.lbBuckets.SelectedIndex < 0)
        {
            return;
        }

        // The integration returns the bucket's files as one comma-separated string.
        // RemoveEmptyEntries drops empty pieces, so "a.csv,,b.csv," gives two files.
        string[] lstFiles = SynDevPanelFrmUnit.Integration.GetFilesForBucket(Convert.ToString(this.lbBuckets.Items[ this.lbBuckets.SelectedIndex])).Split(new char[]{',' }, System.StringSplitOptions.RemoveEmptyEntries);

        // The list is cleared even when the bucket has no files, leaving it empty.
        this.lbFiles.Items.Clear();

        foreach (var strFile in lstFiles)
        {
            ListBoxItem lbiFile = new ListBoxItem();

            lbiFile.Content = strFile;

            this.lbFiles.Items.Add(lbiFile);
        }
    }

    // Function to perform when btnUnsubscribe is clicked.
    public void btnUnsubscribeClick(object Sender, RoutedEventArgs e)
        {
        if (this.lbBuckets.SelectedIndex < 0)
        {
            return;
        }

        // The bucket list is not rebuilt after unsubscribing, so the bucket stays listed until
        // bucketRefresh or another update rebuilds it.
        SynDevPanelFrmUnit.Integration.UnsubscribeFromBucket(Convert.ToString(this.lbBuckets.Items[this.lbBuckets.SelectedIndex]));
    }

    // Function to perform when btnSubscribe is clicked.
    public void btnSubscribeClick(object Sender, RoutedEventArgs e)
        {
        // The key text is passed as typed. On failure it turns red, and edSubscriptionKeyKeyUp
        // turns it black again at the next key release.
        bool bResult = SynDevPanelFrmUnit.Integration.SubscribeToBucket(this.edSubscriptionKey.Text);

        if (bResult == false)
        {
            this.edSubscriptionKey.Foreground = System.Windows.Media.Brushes.Red;

            return;
        }

        // On success the list is rebuilt so the new bucket appears.
        this.UpdateBucketList();
    }

    // Function to perform when edSubscriptionKey is changed.
    public void edSubscriptionKeyKeyUp(object Sender, System.Windows.Input.KeyEventArgs e)
        {
        this.edSubscriptionKey.Foreground = System.Windows.Media.Brushes.Black;
    }

    // Function to perform when btnUploadFile is clicked.
    public void btnUploadFileClick(object Sender, RoutedEventArgs e)
        {

    }

    // Function to perform when bucketRefresh is clicked.
    public void bucketRefreshClick(object Sender, RoutedEventArgs e)
        {
        this.UpdateBucketList();
    }

    // Function to perform when FileRefresh is clicked.
    public void FileRefreshClick(object Sender, RoutedEventArgs e)
        {
        if (this.lbBuckets.SelectedIndex < 0)
        {
            return;
        }

        // Same listing as btnViewFilesClick for the selected bucket, with the same comma split and
        // empty-entry handling.
        string[] lstFiles = SynDevPanelFrmUnit.Integration.GetFilesForBucket(Convert.ToString(this.lbBuckets.Items[this.lbBuckets.SelectedIndex])).Split(new char[]{',' }, System.StringSplitOptions.RemoveEmptyEntries);

        this.lbFiles.Items.Clear();

        foreach (var strFile in lstFiles)
        {
            ListBoxItem lbiFile = new ListBoxItem();

            lbiFile.Content = strFile;

            this.lbFiles.Items.Add(lbiFile);
        }
    }

    // Function to perform when lbBuckets is clicked.
    public void lbBucketsClick(object Sender, RoutedEventArgs e)
        {
        // A non-empty bucket name raises btnViewFiles's Click routed event, so its handlers run
        // and the file list follows the clicked bucket.
        if (Convert.ToString(this.lbBuckets.Items[this.lbBuckets.SelectedIndex]) != string.Empty)
        {
            this.btnViewFiles.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
    }

    // Function to perform when btnThrowException is clicked.
    public void btnThrowExceptionClick(object Sender, RoutedEventArgs e)
        {
        // Throws straight out of the click handler, so the exception reaches whatever
        // unhandled-exception handling the application has.
        throw new Exception("This exception is for internal testing purposes");
    }

    // Function to perform when btnDownloadFile is clicked.
    public void btnDownloadFileClick(object Sender, RoutedEventArgs e)
        {

    }

    // Function to perform when btnLoadCOmmonDirectories is clicked.
    public void btnLoadCOmmonDirectoriesClick(object Sender, RoutedEventArgs e)
        {

        // Each entry is a label, a colon and a space, then the path; btnOpenCommonDirectoryClick
        // relies on this shape. The list is not cleared first, so repeated clicks add the entries
        // again.
        this.lbDirectories.Items.Add("Common Documents: " + CommonConstantsUnit.SynchroCommonDocumentsFolder());
        this.lbDirectories.Items.Add("Common AppData: " + CommonConstantsUnit.SynchroCommonAppDataFolder());
        this.lbDirectories.Items.Add("Local AppData: " + CommonConstantsUnit.SynchroLocalAppDataFolder());
        this.lbDirectories.Items.Add("Default File Path: " + CommonConstantsUnit.DefaultFilePath());
        this.lbDirectories.Items.Add("Bing Cache: " + CommonConstantsUnit.BingCacheFolder());
        this.lbDirectories.Items.Add("Sample Files: " + CommonConstantsUnit.SampleFilesFolder());
        this.lbDirectories.Items.Add("Log Folder: " + CommonConstantsUnit.LogFolder());
    }

    // Function to perform when btnOpenCommonDirectory is clicked.
    public void btnOpenCommonDirectoryClick(object Sender, RoutedEventArgs e)
        {
        string strDirectory = string.Empty;

        try
        {
            // With no selection the index is -1 and the indexer throws; the catch then ends the
            // handler quietly.
            strDirectory = Convert.ToString(this.lbDirectories.Items[this.lbDirectories.SelectedIndex]);
        }
        catch (Exception)
        {
            return;
        }

        if (strDirectory.Trim().Length > 0)
        {
            // The path starts just past the first colon, which closes the label because no label
            // contains one. Example: "Log Folder: C:\Logs" has its first colon at index 10, so the
            // text starts at 11, and Trim leaves C:\Logs with the drive colon intact.
            strDirectory = strDirectory.SafeSubstring(strDirectory.IndexOf(":") + 1 + 1 - 1, strDirectory.Length).Trim();

            if (System.IO.Directory.Exists(strDirectory))
            {
                // Opens the folder in Explorer through the shell in a normal window.
                External.ShellExecute(IntPtr.Zero, "open", "explorer", strDirectory, null, External.ShowCommands.SW_SHOWNORMAL);
            }
            else
            {
                MessageBox.Show("Directory doesn't exist: " + strDirectory);
            }
        }
    }

    // Function to perform when btnLoadMetricFiles is clicked.
    public void btnLoadMetricFilesClick(object Sender, RoutedEventArgs e)
        {

    }

    // Function to perform when lbMetricFiles is clicked.
    public void lbMetricFilesClick(object Sender, RoutedEventArgs e)
        {

    }

    // Function to perform when btnSerialize is clicked.
    public void btnSerializeClick(object Sender, RoutedEventArgs e)
        {
    }

    // Function to perform when Button3 is clicked.
    public void Button3Click(object Sender, RoutedEventArgs e)
        {
        string strFileName = string.Empty;

        // The file name is taken before the project is cleared so the same file can be reloaded
        // afterward.
        strFileName = this.oProject.ActiveNetwork.project.FileName;

        this.oProject.clear();

        ((TSNetwork)this.oProject.ActiveNetwork).LoadFile(strFileName);

    }

    // Function to perform when Button7 is clicked.
    public void Button7Click(object Sender, RoutedEventArgs e)
        {
        // Sets the global application mode and marks the project with the sample-file flag;
        // Button8Click reports that flag.
        LicensingUnit.gAppMode = eAppMode.ALT_EXPERT_MODE;

        this.oProject.mSampleFileFlag = NetworkUnitUnit.SIM_SAMPLE_FILE_FLAG;

    }

    // Function to perform when Button8 is clicked.
    public void Button8Click(object Sender, RoutedEventArgs e)
        {
        string strMsg = string.Empty;

        // Any non-zero flag value counts as set.
        if (this.oProject.mSampleFileFlag == 0)
        {
            strMsg = "Sample flag = False";
        }
        else
        {
            strMsg = "Sample flag = True";
        }

        MessageBox.Show(strMsg);

    }

    void log(string msg)
    {
        // Appends one timestamped line to memStatus; the format string goes through GetDateFormat
        // before DateTime formats the time.
        this.memStatus.AppendText(DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss:zzz".GetDateFormat()) + " " + msg + Environment.NewLine);
    }

    private void DoPopulatePercentileVolumes()
    {
        DirectionEnum nthDirection = DirectionEnum.LN_NONE;
        int nPhaseID = 0;
        TSSignal oSignal;
        var uPercentile = SIM_ActuatedPercentile.SIM_0_TH_PERCENTILE;

        // Rows are cleared first, so a non-signal node leaves the grid empty.
        this.memTblVolumePercentile.Rows.Clear();

        if (oNode is TSSignal)
        {
            oSignal = (TSSignal)oNode;

            for (nPhaseID = 1; nPhaseID <= 9; nPhaseID++)
            {
                for (nthDirection = DirectionEnum.LN_U_TURN; nthDirection <= DirectionEnum.LN_RIGHT; nthDirection++)
                {
                    // The existence test uses GetLG, while the row's values come from
                    // GetSSignalLaneGroup for the same phase and direction.
                    if (oNode.GetLG(nPhaseID, nthDirection) != null)
                    {
                        // Get the volume.

                        DataRow objRow = this.memTblVolumePercentile.NewRow();

                        // The direction is passed in so the lane group can label this particular
                        // movement.
                        objRow["LaneGroup"] = oSignal.GetSSignalLaneGroup((Int16)nPhaseID, nthDirection).GetMovementString(nthDirection);

                        // The enum's integer value indexes both the DataRow column and adjVols, so
                        // the values from the 10th to the 90th percentile must match column
                        // positions 1 to 5.
                        for (uPercentile = SIM_ActuatedPercentile.SIM_10_TH_PERCENTILE; uPercentile <= SIM_ActuatedPercentile.SIM_90_TH_PERCENTILE; uPercentile++)
                        {
                            objRow[(int)uPercentile] = oSignal.GetSSignalLaneGroup((Int16)nPhaseID, nthDirection).adjVols[(int)uPercentile];
                        }

                        this.memTblVolumePercentile.Rows.Add(objRow);

                        // Commits each added row, so the table holds no pending changes.
                        this.memTblVolumePercentile.AcceptChanges();
                    }
                }
            }
        }
    }

    private void DoPopulateSatFlowBreakout()
    {
        DirectionEnum nthDirection = DirectionEnum.LN_NONE;
        int nPhaseID = 0;

        // Cleared first, as in the percentile table, so non-signal nodes show no rows.
        this.memTblSatFlowBreakout.Rows.Clear();

        if (oNode is TSSignal)
        {
            TSSignal oSignal = (TSSignal)oNode;

            for (nPhaseID = 1; nPhaseID <= 9; nPhaseID++)
            {
                for (nthDirection = DirectionEnum.LN_U_TURN; nthDirection <= DirectionEnum.LN_RIGHT; nthDirection++)
                {
                    if (oNode.GetLG(nPhaseID, nthDirection) != null)
                    {
                        DataRow objRow = this.memTblSatFlowBreakout.NewRow();

                        TSLaneGroup oLaneGroup = oSignal.GetSSignalLaneGroup((Int16)nPhaseID, nthDirection);

                        objRow["LaneGroup"] = oLaneGroup.GetMovementString(nthDirection);
                        // Overridable values are reduced to ints by OverridableToInt before
                        // display.
                        objRow["FinalSatFlow"] = GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(oLaneGroup.laneGroupScenario.FSatFlowRatePerm);
                        objRow["BaseSatFlow"] = oLaneGroup.laneGroupScenario.mIdealSatFlow;
                        objRow["NumberOfLanes"] = oLaneGroup.mLaneGroupLanesNumber;
                        objRow["AdjFactorForLaneWidth"] = oLaneGroup.mLaneWidthFactor;
                        objRow["AdjFactorForHeavyVeh"] = oLaneGroup.mHeavyVehFactor;
                        objRow["AdjFactorForApproachGrade"] = oLaneGroup.mApproachGradeFactor;
                        objRow["AdjFactorForParkingActivity"] = oLaneGroup.mParkingFactor;
                        objRow["AdjFactorForBlockingEffectBuses"] = oLaneGroup.mBusBlockingFactor;
                        objRow["AdjFactorForAreaType"] = oLaneGroup.mAreaTypeFactor;
                        objRow["AdjFactorForLaneUtilization"] = oLaneGroup.GetLaneUtilFactor();
                        // The left-turn and right-turn values are read as ints and their product
                        // is multiplied by 0.000001, so each value is divided by 1000. Example:
                        // 950 and 900 give 0.855. Index 0 of mFfLT1000 feeds the protected column,
                        // and index 1 the permitted one below.
                        objRow["AdjFactorForLeftTurnsPROT"] = 0.000001 * GrapHelpUnitUnit.OverridableToInt(oLaneGroup.mFfLT1000[0]) * GrapHelpUnitUnit.OverridableToInt(oLaneGroup.mFfRT1000);
                        objRow["AdjFactorForLeftTurnsPERM"] = 0.000001 * GrapHelpUnitUnit.OverridableToInt(oLaneGroup.mFfLT1000[1]) * GrapHelpUnitUnit.OverridableToInt(oLaneGroup.mFfRT1000);
                        objRow["AdjFactorForRightTurns"] = 0.000001 * GrapHelpUnitUnit.OverridableToInt(oLaneGroup.mFfLT1000[0]) * GrapHelpUnitUnit.OverridableToInt(oLaneGroup.mFfRT1000) * oLaneGroup.FRPB;
                        objRow["AdjFactorForPedForLeft"] = oLaneGroup.FLPB;
                        objRow["AdjFactorForPedBikeForRight"] = oLaneGroup.FRPB;

                        this.memTblSatFlowBreakout.Rows.Add(objRow);

                        this.memTblSatFlowBreakout.AcceptChanges();
                    }
                }
            }
        }
    }

    private void UpdateBucketList()
    {
        // Buckets arrive as one string separated by backticks. Each entry is cut before its first
        // '|', so "Traffic|abc" is listed as Traffic.
        string[] lstBuckets = SynDevPanelFrmUnit.Integration.GetBuckets().Split(new char[]{'`' }, System.StringSplitOptions.RemoveEmptyEntries);


        this.lbBuckets.Items.Clear();

        for (int nthItem = 0; nthItem <= lstBuckets.Length - 1; nthItem++)
        {
            this.lbBuckets.Items.Add(lstBuckets[nthItem].SafeSubstring(0, lstBuckets[nthItem].IndexOf("|") + 1 - 1));
        }
    }

    public void InitData(TCProject aProject, int aNodeID)
    {
        // Project and ID are stored before the lookup, so iNodeID holds the requested ID even when
        // no node has it.
        this.oProject = aProject;

        this.iNodeID = aNodeID;

        // 0 means no node. oNode is then left unchanged, so the navigation buttons still step from
        // the node shown before.
        if (aNodeID != 0)
        {
            // NetNode returns null for an ID with no node. That case sets the no-node title and
            // leaves the grids holding their previous rows.
            this.oNode = this.oProject.ActiveNetwork.NetNode(aNodeID);

            if (this.oNode != null)
            {
                this.Title = "Synchro Test Panel";

                // Both grids are refilled from the node before the labels change.
                this.DoPopulatePercentileVolumes();

                this.DoPopulateSatFlowBreakout();

                this.lblCurrentNode.Content = "Current Node: " + Convert.ToString(this.oNode.mNodeId);

                this.lblLastRefresh.Content = "Last Refresh: " + DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss".GetDateFormat());
            }
            else
            {
                this.Title = "Synchro Test Panel - No Node Selected";
            }
        }
        else
        {
            this.Title = "Synchro Test Panel - No Node Selected";
        }
    }
    public void btnJSONImportExportClick6(object sender, RoutedEventArgs e)
    {
        // Only signal nodes go to the HCM engine; any other node, or no node at all, shows an
        // error.
        var HCMsignal = oNode as TSSignal;

        if (HCMsignal != null)
        {
            HCM6thSignalSupport.SignalHCM6thSupport hcm = new HCM6thSignalSupport.SignalHCM6thSupport();

            var synNode = HCMsignal;

            // synNode is a local reference, so anything PerformComputation assigns through ref
            // changes only that local and not oNode.
            hcm.PerformComputation(ref synNode, true);
        }
        else
        {
            MessageBox.Show("Make sure a signalized node is selected.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }

    public void btnHCMTextExportClick6(object sender, RoutedEventArgs e)
    {
        ExportHCM6th();
    }

    public void btnCompEngineClick6(object sender, RoutedEventArgs e)
    {
        string filename = string.Empty;
        dynamic ExcelApp = null;
        dynamic xlWorkbook = null;
        dynamic xlWorksheet = null;

        // The workbook path is three folders above the running assembly's folder. If that open
        // fails, the copy in DoGetHCM6thOutDir is tried next.
        filename = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\..\..\..\Common\Libraries\HCM6thEdition\CompEngine\Version8_28.xlsm";

        ExcelApp = null;
        xlWorkbook = null;
        xlWorksheet = null;

        try
        {
            // Starting Excel through COM throws when it cannot be created; ExcelApp then stays
            // null and the handler does nothing more.
            ExcelApp = new Excel.ApplicationClass();
        }
        catch (Exception)
        {
            ExcelApp = null;
        }

        if (ExcelApp != null)
        {
            try
            {
                ExcelApp.Visible = true;

                // Alerts stay off while the workbook opens and its sheets are edited; the finally
                // block turns them back on even if a step throws.
                ExcelApp.DisplayAlerts = false;

                try
                {
                    xlWorkbook = ExcelApp.Workbooks.Open(filename);
                }
                catch (Exception)
                {
                    xlWorkbook = null;
                }

                if (xlWorkbook == null)
                {
                    try
                    {
                        filename = DoGetHCM6thOutDir() + @"Version8_28.xlsm";

                        xlWorkbook = ExcelApp.Workbooks.Open(filename);
                    }
                    catch (Exception)
                    {
                        xlWorkbook = null;
                    }
                }

                if (xlWorkbook != null)
                {
                    try
                    {
                        // Worksheets are indexed from 1 in the Excel object model.
                        xlWorksheet = xlWorkbook.WorkSheets[1];
                    }
                    catch (Exception)
                    {
                        xlWorksheet = null;
                    }

                    if (xlWorksheet != null)
                    {
                        xlWorksheet.Select();

                        // Assigns one cell of the first sheet from another cell of the same sheet
                        // through late-bound COM.
                        xlWorksheet.Cells[12, 30] = xlWorksheet.Cells[13, 27];
                    }

                    try
                    {
                        xlWorksheet = xlWorkbook.WorkSheets[2];
                    }
                    catch (Exception)
                    {
                        xlWorksheet = null;
                    }

                    if (xlWorksheet != null)
                    {
                        xlWorksheet.Select();

                        // The second sheet receives the output folder plus HCMTextTo, the base
                        // name of the .txt file that ExportHCM6th writes there, and that cell is
                        // left selected.
                        xlWorksheet.Cells[9, 4] = DoGetHCM6thOutDir() + @"HCMTextTo";

                        xlWorksheet.Cells[9, 4].Select();
                    }
                }
            }
            finally
            {
                // Excel and the workbook stay open and visible after the handler returns; only the
                // alert setting is restored.
                ExcelApp.DisplayAlerts = true;
            }
        }
    }

    public void ExportHCM6th()
    {
        var HCMsignal = oNode as TSSignal;

        if (HCMsignal != null)
        {
            HCM6thSignalSupport.SignalHCM6thSupport hcm = new HCM6thSignalSupport.SignalHCM6thSupport();

            var synNode = HCMsignal;

            var hcmData = new HCM6th.T_HCM6th_SIGNAL_IN();

            var sResult = string.Empty;

            // A non-empty result from the compliance check or the parser is an error message: it
            // is shown, and the export stops before any file is written.
            sResult = HCM6thSignalSupport_NodeCompliance.SignalHCM6thSupportNodeCompliance.CheckNodeCompliant(ref synNode, true);

            if (sResult != string.Empty)
            {
                MessageBox.Show(sResult);

                return;
            }

            // The input record is cleared before ReadSynchroInput fills it from the node.
            hcm.ClearContent(ref hcmData);

            sResult = HCM6thSignalSupport_ParseData.SignalHCM6thSupportParseData.ReadSynchroInput(synNode, hcmData, true);

            if (sResult != string.Empty)
            {
                MessageBox.Show(sResult);
                return;
            }

            // The filled record becomes HCM text, which is saved as HCMTextTo.txt in the 6th
            // edition folder.
            var sHCMData = hcmData.ToHCMText();

            TStrings Text = new TStringList();

            Text.Text = sHCMData;

            Text.SaveToFile(DoGetHCM6thOutDir() + @"HCMTextTo.txt");
        }
        else
        {
            MessageBox.Show("Make sure a signalized node is selected.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }

    public static string DoGetHCM6thOutDir()
    {
        string path = string.Empty;

        // The local app-data folder is joined by plain concatenation, so it must end with a path
        // separator. The returned path also ends with one, so callers can append file names.
        path = CommonConstantsUnit.SynchroLocalAppDataFolder() + @"HCM6th\";

        // Both folder levels are created on demand, so even asking for the path creates them on
        // disk.
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        path += @"SynchroValues\";

        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        return path;
    }
    /// <summary>
    /// Same flow as btnJSONImportExportClick6, using the 7th edition support class.
    /// </summary>
    public void btnJSONImportExportClick7(object sender, RoutedEventArgs e)
    {
        var HCMsignal = oNode as TSSignal;

        if (HCMsignal != null)
        {
            HCM7thSignalSupport.SignalHCM7thSupport hcm = new HCM7thSignalSupport.SignalHCM7thSupport();

            var synNode = HCMsignal;

            hcm.PerformComputation(ref synNode, true);
        }
        else
        {
            MessageBox.Show("Make sure a signalized node is selected.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }

    public void btnHCMTextExportClick7(object sender, RoutedEventArgs e)
    {
        ExportHCM7th();
    }

    public void btnCompEngineClick7(object sender, RoutedEventArgs e)
    {
        string filename = string.Empty;
        dynamic ExcelApp = null;
        dynamic xlWorkbook = null;
        dynamic xlWorksheet = null;

        // Same launch sequence as btnCompEngineClick6, using the 7th edition workbook, its copy in
        // DoGetHCM7thOutDir as fallback, and the same two cell writes.
        filename = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\..\..\..\Common\Libraries\HCM7thEdition\CompEngine\C16_V08-30 Engine\C16_V08-30_V6thED_USCE.xlsm";

        ExcelApp = null;
        xlWorkbook = null;
        xlWorksheet = null;

        try
        {
            ExcelApp = new Excel.ApplicationClass();
        }
        catch (Exception)
        {
            ExcelApp = null;
        }

        if (ExcelApp != null)
        {
            try
            {
                ExcelApp.Visible = true;

                ExcelApp.DisplayAlerts = false;

                try
                {
                    xlWorkbook = ExcelApp.Workbooks.Open(filename);
                }
                catch (Exception)
                {
                    xlWorkbook = null;
                }

                if (xlWorkbook == null)
                {
                    try
                    {
                        filename = DoGetHCM7thOutDir() + @"C16_V08-30_V6thED_USCE.xlsm";

                        xlWorkbook = ExcelApp.Workbooks.Open(filename);
                    }
                    catch (Exception)
                    {
                        xlWorkbook = null;
                    }
                }

                if (xlWorkbook != null)
                {
                    try
                    {
                        xlWorksheet = xlWorkbook.WorkSheets[1];
                    }
                    catch (Exception)
                    {
                        xlWorksheet = null;
                    }

                    if (xlWorksheet != null)
                    {
                        xlWorksheet.Select();

                        xlWorksheet.Cells[12, 30] = xlWorksheet.Cells[13, 27];
                    }

                    try
                    {
                        xlWorksheet = xlWorkbook.WorkSheets[2];
                    }
                    catch (Exception)
                    {
                        xlWorksheet = null;
                    }

                    if (xlWorksheet != null)
                    {
                        xlWorksheet.Select();

                        // Points the workbook at the 7th edition export's base name in its own
                        // folder.
                        xlWorksheet.Cells[9, 4] = DoGetHCM7thOutDir() + @"HCMTextTo";

                        xlWorksheet.Cells[9, 4].Select();
                    }
                }
            }
            finally
            {
                ExcelApp.DisplayAlerts = true;
            }
        }
    }

    public void ExportHCM7th()
    {
        var HCMsignal = oNode as TSSignal;

        if (HCMsignal != null)
        {
            HCM7thSignalSupport.SignalHCM7thSupport hcm = new HCM7thSignalSupport.SignalHCM7thSupport();

            var synNode = HCMsignal;

            var hcmData = new HCM7th.T_HCM7th_SIGNAL_IN();

            var sResult = string.Empty;

            // Mirrors ExportHCM6th step for step, using the 7th edition compliance check, parser
            // and input record.
            sResult = HCM7thSignalSupport_NodeCompliance.SignalHCM7thSupportNodeCompliance.CheckNodeCompliant(ref synNode, true);

            if (sResult != string.Empty)
            {
                MessageBox.Show(sResult);

                return;
            }

            hcm.ClearContent(ref hcmData);

            sResult = HCM7thSignalSupport_ParseData.SignalHCM7thSupportParseData.ReadSynchroInput(synNode, hcmData, true);

            if (sResult != string.Empty)
            {
                MessageBox.Show(sResult);
                return;
            }

            var sHCMData = hcmData.ToHCMText();

            TStrings Text = new TStringList();

            Text.Text = sHCMData;

            // Saved in the HCM7th folder, separate from the 6th edition output.
            Text.SaveToFile(DoGetHCM7thOutDir() + @"HCMTextTo.txt");
        }
        else
        {
            MessageBox.Show("Make sure a signalized node is selected.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }

    public static string DoGetHCM7thOutDir()
    {
        string path = string.Empty;

        // Same two-level folder layout as DoGetHCM6thOutDir, under an HCM7th folder.
        path = CommonConstantsUnit.SynchroLocalAppDataFolder() + @"HCM7th\";

        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        path += @"SynchroValues\";

        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        return path;
    }

    }
}
