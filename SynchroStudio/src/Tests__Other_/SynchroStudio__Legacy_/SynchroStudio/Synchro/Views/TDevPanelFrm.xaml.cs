/*
 * A WPF window of developer test tools for the project and node currently shown. InitData stores
 * the project, node id and node that nearly every handler reads, so it must run (from outside,
 * FormClick, refresh or node navigation) before those handlers are used; id 0 leaves the node as
 * it was and only changes the title. For a signal node it refills two in-memory tables, bound to
 * DBGrid1 and DBGrid2 in FormCreate, with per-lane-group percentile volumes and saturation-flow
 * factors. Other handlers import or export the network as JSON, run SQL typed into memSQl, manage
 * buckets through a shared integration object that btnInitializeClick creates, and write
 * HCM6th/HCM7th text input files and open matching Excel workbooks. Closing only hides the window,
 * so all of this state lasts between showings.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Microsoft.Win32;
using Newtonsoft.Json;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Models;
using SynchroStudio.Synchro.Models;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;
using Microsoft.Data.Sqlite;
using Misc = SynchroStudioCore.Common.SupportClasses.Misc;
using DataTable = System.Data.DataTable;

namespace SynchroStudio.Synchro.Views
{
	/// <summary>
	/// Interaction logic for SynDevPanelFrm.xaml
	/// </summary>
	public partial class TDevPanelFrm : Window
	{
		public OpenFileDialog odFile;
		/// <summary>
		/// Set only by InitData; until then handlers that touch the project have nothing to work
		/// on.
		/// </summary>
		TCProject oProject;
		TCNode oNode;
		/// <summary>
		/// Id of the node last requested through InitData or the navigation buttons; 0 means no
		/// node.
		/// </summary>
		int iNodeID;
		
		HCM6th_SignalSupportNodeCompliance SignalHCM6thSupportNodeCompliance = new HCM6th_SignalSupportNodeCompliance();
		HCM7th_SignalSupportNodeCompliance SignalHCM7thSupportNodeCompliance = new HCM7th_SignalSupportNodeCompliance();
		/// <summary>
		/// Columns added with a name only are string-typed, so every value written into this table
		/// and memTblSatFlowBreakout is stored as its string form.
		/// </summary>
		public DataTable memTblVolumePercentile = new DataTable();
		/// <summary>
		/// The connection is read from the session once, when the window is constructed; the
		/// command keeps that connection object and only its CommandText changes per run.
		/// </summary>
		public SqliteCommand qryGeneral = new SqliteCommand("", SynchroDesktopSession.ProjectModel.DatabaseMain.conSqlite);
		/// <summary>
		/// Replaced with a fresh table on every successful reader query in btnRunClick, and DBGrid3
		/// is re-pointed at it.
		/// </summary>
		DataTable qryGeneralTable = new DataTable();
		public DataTable memTblSatFlowBreakout = new DataTable();
		public TDevPanelFrm()
		{
			//OnCreate
			InitializeComponent();
			// Column order matters: DoPopulatePercentileVolumes writes the percentile values by
			// column position, so these five must stay right after LaneGroup and in this order.
			memTblVolumePercentile.Columns.Add("LaneGroup");
			memTblVolumePercentile.Columns.Add("10thPercentile");
			memTblVolumePercentile.Columns.Add("30thPercentile");
			memTblVolumePercentile.Columns.Add("50thPercentile");
			memTblVolumePercentile.Columns.Add("70thPercentile");
			memTblVolumePercentile.Columns.Add("90thPercentile");
			//init memTblSatFlowBreakout
			memTblSatFlowBreakout.Columns.Add("LaneGroup");
			// These names must match the keys used in DoPopulateSatFlowBreakout; DataTable lookups
			// by name ignore case, so "BaseSatFlow" there finds "BaseSatFLow" here.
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

		/// <summary>
		/// Clears the active network first, so the import rebuilds it from the file instead of
		/// merging into existing objects. The relative name resolves against the process working
		/// directory.
		/// </summary>
		public void btnDeserializeClick(Object Sender, RoutedEventArgs e) //Sender: TObject
		{
			if (File.Exists("aJSONTest.json"))
			{
				// The converter is bound to the project held from InitData.
				TJSONConverter c = new TJSONConverter(oProject);
				((TBaseClass)(oProject.ActiveNetwork)).clear();
				c.ImportFromJSON("aJSONTest.json");
			}
			else
			{
				MessageBox.Show("aJSONTest.json doesn\'t exist.");
			}
		}


		/// <summary>
		/// Writes the same JSON btnSerializeClick shows, but to disk beside the project file.
		/// </summary>
		public void btnExportJsonClick(Object Sender, RoutedEventArgs e) //Sender: TObject
		{
			String s = string.Empty;
			String f = string.Empty;
			TJSONConverter c = new TJSONConverter(oProject);
			s = c.ExportToJSON(false);
			// Only the extension changes, e.g. "C:\a\net.xyz" becomes "C:\a\net.json"; an existing
			// file there is overwritten.
			f = Path.ChangeExtension(oProject.FileName, ".json");
			File.WriteAllText(f, s);
			MessageBox.Show("Network JSON written to " + f + ".");
		}
		/// <summary>
		/// Recomputes percentile volumes for every lane group of the current signal node, then
		/// refreshes DBGrid1 from the new values.
		/// </summary>
		public void btnRecalcPercVolumesClick(Object Sender, RoutedEventArgs e) //Sender: TObject
		{
			DirectionEnum d = new DirectionEnum();
			int i = 0;
			TSSignal s = null;
			Int16 cycleLength = 0;
			if ((object)oNode is TSSignal)
			{
				s = ((TSSignal)(TSSignal)oNode);
				// Lane groups are addressed by an index 1 to 9 and a direction from deEast through
				// deNorthTh; the same pair of loops is used by both populate methods.
				for (i = 1; i <= 9; i++)
				{
					for (d = DirectionEnum.deEast; d <= DirectionEnum.deNorthTh; d++)
					{
						// The cycle length comes from the node's current time plan and is narrowed
						// to a 16-bit value before being handed to each lane group.
						cycleLength = (short)((TCNode)s).GetTimePlan().timePlanScenario.mTimePlanCycle;
						TSLaneGroup sLG = s.GetSSignalLaneGroup(i, d);
						if ((object)sLG != null)
						{
							sLG.PercentileVolumes(cycleLength);
						}
					}
				}
			}
			// Runs even when the node is not a signal; in that case the grid is simply emptied.
			DoPopulatePercentileVolumes();
		}

		/// <summary>
		/// Releases both tables that back DBGrid1 and DBGrid2.
		/// </summary>
		public void FormDestroy(Object Sender, EventArgs e) //Sender: TObject
		{
			//OnDestroy
			memTblVolumePercentile.Dispose();
			memTblSatFlowBreakout.Dispose();
		}

		/// <summary>
		/// Reloads using the project already held and the node id the main form reports as current.
		/// </summary>
		public void FormClick(Object Sender, RoutedEventArgs e) //Sender: TObject
		{
			InitData((TSProject)oProject, SynMainFrmModel.frmSynchroMain.GetCurrentI());
		}

		/// <summary>
		/// Binds the grids to the tables' default views once; later refreshes clear and refill the
		/// same tables, so the bindings stay valid.
		/// </summary>
		public void FormCreate(Object Sender, RoutedEventArgs e) //Sender: TObject
		{
			iNodeID = 0;
			// Reset here so no node is considered current until InitData is called.
			DBGrid1.ItemsSource = memTblVolumePercentile.DefaultView;
			DBGrid2.ItemsSource = memTblSatFlowBreakout.DefaultView;
		}

		public void btnRefreshClick(Object Sender, RoutedEventArgs e) //Sender: TObject
		{
			InitData((TSProject)oProject, SynMainFrmModel.frmSynchroMain.GetCurrentI());
		}

		/// <summary>
		/// Moves to the nearest existing node with a lower id, wrapping round to the highest one.
		/// Example: nodes 3 and 7 exist; from 7 it goes to 3, and from 3 nothing is found below, so
		/// the search restarts at MAX_NODE_ID and lands on 7.
		/// </summary>
		public void btnPreviousNodeClick(Object Sender, RoutedEventArgs e) //Sender: TObject
		{
			int n = 0;
			bool bFoundNextNode = false;
			if ((object)oNode == null)
			{
				return;
			}

			bFoundNextNode = false;
			// The search starts from the loaded node's own id, not from iNodeID.
			n = oNode.mNodeId - 1;
			while (n >= 1)
			{
				if ((object)oProject.ActiveNetwork.nodes[n] != null)
				{
					iNodeID = n;
					InitData(oProject, iNodeID);
					bFoundNextNode = true;
					break;
					
				}
				n--;
			}
			if (!bFoundNextNode)
			{
				// Wrap-around pass from the top of the id range; if no node exists at all, nothing
				// changes.
				n = GrapHelpUnitUnit.MAX_NODE_ID;
				while (n >= 1)
				{
					if ((object)oProject.ActiveNetwork.nodes[n] != null)
					{
						iNodeID = n;
						InitData(oProject, iNodeID);
						break;
					}
					n--;
				}
			}
		}

		/// <summary>
		/// Mirror of btnPreviousNodeClick: the nearest existing higher id, wrapping to the lowest
		/// id from 1 upwards.
		/// </summary>
		public void btnNextNodeClick(Object Sender, RoutedEventArgs e) //Sender: TObject
		{
			int n = 0;
			bool bFoundNextNode = false;
			if ((object)oNode == null)
			{
				return;
			}

			bFoundNextNode = false;
			n = oNode.mNodeId + 1;
			while (n <= GrapHelpUnitUnit.MAX_NODE_ID)
			{
				if ((object)oProject.ActiveNetwork.nodes[n] != null)
				{
					bFoundNextNode = true;
					iNodeID = n;

					InitData(oProject, iNodeID);
					break;
					
				}
				n++;
			}
			// With nodes 3 and 7, moving on from 7 finds nothing above it, so this pass starts at
			// 1 and returns to 3.
			if (!bFoundNextNode)
			{
				n = 1;
				while (n <= GrapHelpUnitUnit.MAX_NODE_ID)
				{
					if ((object)oProject.ActiveNetwork.nodes[n] != null)
					{
						iNodeID = n;
						InitData(oProject, iNodeID);
						break;
					}
					n++;
				}
			}
		}

		/// <summary>
		/// Shows the JSON of one approach of the current node in Memo1 and saves the same text to a
		/// file.
		/// </summary>
		public void Button1Click(Object Sender, RoutedEventArgs e) //Sender: TObject
		{
			Memo1.Clear();
			// Index 2 of mApproachs is fixed; other approaches are not written.
			Memo1.AppendText(JsonConvert.SerializeObject(oNode.mApproachs[2]));
			// On Windows' case-insensitive file system this is the same file btnDeserializeClick
			// reads; it is overwritten, not appended.
			using (StreamWriter outputFile = new StreamWriter("aJSOnTest.json", false, Encoding.UTF8))
			{
				outputFile.Write(Memo1.Text);
			}

		}

		public void btnSetClick(Object Sender, RoutedEventArgs e) //Sender: TObject 
		{
		}

		/// <summary>
		/// Appends a timestamped line to memStatus.
		/// </summary>
		void log(string msg)
		{
		// hh is a 12-hour clock without an AM/PM marker, and zzz appends the UTC offset (e.g.
		// -05:00) rather than fractions of a second.
		memStatus.AppendText(DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss:zzz", CultureInfo.InvariantCulture) + " " + msg + Environment.NewLine);
		}

		/// <summary>
		/// Runs the SQL typed in memSQl against the project database; the check box picks between a
		/// statement run for its row count and a query shown in DBGrid3. Errors from the reader
		/// path are caught and shown in lblQueryResult.
		/// </summary>
		public void btnRunClick(Object Sender, RoutedEventArgs e) //Sender: TObject
		{
			string msg = string.Empty;
			// The same command object is reused, so only the text changes between runs.
			qryGeneral.CommandText = memSQl.Text;
			// IsChecked is a nullable bool; comparing with true treats the indeterminate state as
			// unchecked.
			if (cbExecSQL.IsChecked == true)
			{
				int rows = 0;
				try
				{
					rows = qryGeneral.ExecuteNonQuery();
				}
				catch (Exception g)
				{
					msg = g.Message;
				}

				msg = "Rows Affected: " + Convert.ToString(rows);

			}
			else
			{
				try
				{
					// The previous result table is disposed before the new one is created and
					// bound.
					qryGeneralTable.Dispose();
					qryGeneralTable = new DataTable();
					SqliteDataReader qGeneralTableReader = qryGeneral.ExecuteReader();
					qryGeneralTable.Load(qGeneralTableReader);
					qGeneralTableReader.Close();
					DBGrid3.ItemsSource = qryGeneralTable.DefaultView;
					msg = "Query Succeeded.";
				}
				catch (Exception g)
				{
					msg = g.Message;
				}

			}

			lblQueryResult.Content = msg;
		}

		public void cbTablesChange(Object Sender, RoutedEventArgs e) //Sender: TObject 
		{
		}

		/// <summary>
		/// Creates the shared integration object that every bucket and file handler reads from
		/// SynDevPanelFrmUnit, so this must be clicked before them.
		/// </summary>
		public void btnInitializeClick(Object Sender, RoutedEventArgs e) //Sender: TObject
		{
			int i = 0;
			// Stored in a static member, so a second click replaces the instance for all users of
			// SynDevPanelFrmUnit.Integration.
			SynDevPanelFrmUnit.Integration = new SynATMSIntegration();
			SynDevPanelFrmUnit.Integration.Init(true);
			UpdateBucketList();
			// Only direct visual children of tsATMSIntegration are made visible; deeper elements
			// keep their own visibility.
			int NumItems = VisualTreeHelper.GetChildrenCount(tsATMSIntegration);
			for (i = 0; i <= NumItems - 1; i++)
			{
				((UIElement)VisualTreeHelper.GetChild(tsATMSIntegration, i)).Visibility = Visibility.Visible;
			}
		}

		public void Button4Click(Object Sender, RoutedEventArgs e) //Sender: TObject
		{
			lbNotifications.Items.Clear();
		}

		/// <summary>
		/// Lists the files of the selected bucket; the integration returns them as one
		/// comma-separated string, and empty pieces are dropped.
		/// </summary>
		public void btnViewFilesClick(Object Sender, RoutedEventArgs e) //Sender: TObject 
		{
			if (lbBuckets.SelectedIndex < 0) return;
			// Example: "a.txt,,b.txt" gives two list entries, "a.txt" and "b.txt".
			string[] fileList = SynDevPanelFrmUnit.Integration.GetFilesForBucket(Convert.ToString(lbBuckets.Items[lbBuckets.SelectedIndex])).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			lbFiles.Items.Clear();
			foreach (string f in fileList)
			{
				lbFiles.Items.Add(new ListBoxItem() { Content = f });
			}
		}

		public void btnUnsubscribeClick(Object Sender, RoutedEventArgs e) //Sender: TObject
		{
			if (lbBuckets.SelectedIndex < 0) return;
			SynDevPanelFrmUnit.Integration.UnsubscribeFromBucket(Convert.ToString(lbBuckets.Items[lbBuckets.SelectedIndex]));
		}

		/// <summary>
		/// A failed subscription turns the key text red; the KeyUp handler below restores black as
		/// soon as the key is edited.
		/// </summary>
		public void btnSubscribeClick(Object Sender, RoutedEventArgs e) //Sender: TObject
		{
			if (!SynDevPanelFrmUnit.Integration.SubscribeToBucket(edSubscriptionKey.Text))
			{
				edSubscriptionKey.Foreground = Brushes.Red;
			}
			else
			{
				UpdateBucketList();
			}
		}

		/// <summary>
		/// Resets the error colour set by btnSubscribeClick.
		/// </summary>
		public void edSubscriptionKeyKeyUp(Object Sender, System.Windows.Input.KeyEventArgs e) //Sender: TObject 
		{
			edSubscriptionKey.Foreground = Brushes.Black;
		}

		public void btnUploadFileClick(Object Sender, RoutedEventArgs e) //Sender: TObject 
		{
		}

		public void bucketRefreshClick(Object Sender, RoutedEventArgs e) //Sender: TObject
		{
			UpdateBucketList();
		}

		public void FileRefreshClick(Object Sender, RoutedEventArgs e) //Sender: TObject 
		{
			if (lbBuckets.SelectedIndex < 0) return;
			string[] fileList = SynDevPanelFrmUnit.Integration.GetFilesForBucket(Convert.ToString(lbBuckets.Items[lbBuckets.SelectedIndex])).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			lbFiles.Items.Clear();
			foreach (string f in fileList)
			{
				lbFiles.Items.Add(new ListBoxItem() { Content = f });
			}
		}

		/// <summary>
		/// Clicking a bucket reuses btnViewFilesClick by raising the button's Click event instead
		/// of calling its handler directly.
		/// </summary>
		public void lbBucketsClick(Object Sender, RoutedEventArgs e) //Sender: TObject
		{
			if (Convert.ToString(lbBuckets.Items[lbBuckets.SelectedIndex]) != string.Empty)
			{
				btnViewFiles.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
			}
		}

		public void btnThrowExceptionClick(Object Sender, RoutedEventArgs e) //Sender: TObject 
		{
			throw new Exception("This exception is for internal testing purposes");
		}

		public void btnDownloadFileClick(Object Sender, RoutedEventArgs e) //Sender: TObject 
		{
		}

		/// <summary>
		/// Each entry is "label: path"; btnOpenCommonDirectoryClick depends on the label coming
		/// first and containing the first colon.
		/// </summary>
		public void btnLoadCommonDirectoriesClick(Object Sender, RoutedEventArgs e) //Sender: TObject 
		{
			lbDirectories.Items.Add("Common Documents: " + CommonFolders.SynchroCommonDocumentsFolder());
			lbDirectories.Items.Add("Local AppData: " + CommonFolders.SynchroLocalAppDataFolder());
			lbDirectories.Items.Add("Default File Path: " + CommonFolders.DefaultFilePath());
			lbDirectories.Items.Add("Bing Cache: " + CommonFolders.BingCacheFolder());
			lbDirectories.Items.Add("Sample Files: " + CommonFolders.SampleFilesFolder());
			lbDirectories.Items.Add("Log Folder: " + CommonFolders.LogFolder());
		}

		/// <summary>
		/// Opens the selected directory in Explorer after removing the label that
		/// btnLoadCommonDirectoriesClick put in front of it.
		/// </summary>
		public void btnOpenCommonDirectoryClick(Object Sender, RoutedEventArgs e) //Sender: TObject 
		{
			string dir = string.Empty;
			// With nothing selected SelectedIndex is -1 and the indexer throws; the catch turns
			// that into a silent return.
			try
			{
				dir = Convert.ToString(lbDirectories.Items[lbDirectories.SelectedIndex]);
			}
			catch (Exception)
			{
				return;
			}

			if (dir.Trim().Length > 0)
			{
				// Cuts from just past the first colon, which is the label's, so a drive colon
				// later in the path survives. Example: "Log Folder: C:\X" gives " C:\X", trimmed
				// to "C:\X".
				dir = (dir.SafeSubstring(dir.IndexOf(":") + 1 + 1 - 1, dir.Length)).Trim();
				if (Directory.Exists(dir))
				{
					System.Diagnostics.Process.Start("explorer", dir);
				}
				else
				{
					MessageBox.Show("Directory doesn\'t exist: " + dir);
				}
			}
		}

		public void btnLoadMetricFilesClick(Object Sender, RoutedEventArgs e) //Sender: TObject
		{
		}

		public void lbMetricFilesClick(Object Sender, RoutedEventArgs e) //Sender: TObject 
		{
		}

		/// <summary>
		/// Shows the project's network JSON in memJSON instead of writing it to a file.
		/// </summary>
		public void btnSerializeClick(Object Sender, RoutedEventArgs e) //Sender: TObject
		{
			TJSONConverter J = new TJSONConverter(oProject);
			string s = J.ExportToJSON(false);
			memJSON.Text = s;
		}

		/// <summary>
		/// Reloads the network from its file on disk, discarding unsaved changes in memory.
		/// </summary>
		public void Button3Click(Object Sender, RoutedEventArgs e) //Sender: TObject 
		{
			string sFile = string.Empty;
			// The file name is captured before clear runs, so the reload does not depend on what
			// clear leaves in the project.
			sFile = oProject.ActiveNetwork.project.FileName;
			((TBaseClass)(oProject)).clear();
			((TCNetwork)(TSNetwork)(oProject.ActiveNetwork)).LoadFile(sFile);
		}

		/// <summary>
		/// Puts the application in edit mode and marks the project with the sample-file flag;
		/// Button8Click reports that flag.
		/// </summary>
		public void Button7Click(Object Sender, RoutedEventArgs e) //Sender: TObject 
		{
			LicensingUnit.gAppMode = eAppMode.emEdit;
			oProject.mSampleFileFlag = (byte)NetworkUnitUnit.SIM_SAMPLE_FILE_FLAG;
		}

		/// <summary>
		/// Any non-zero flag value is reported as True.
		/// </summary>
		public void Button8Click(Object Sender, RoutedEventArgs e) //Sender: TObject 
		{
			string s = string.Empty;
			if (oProject.mSampleFileFlag == 0)
			{
				s = "Sample flag = False";
			}
			else
			{
				s = "Sample flag = True";
			}
			MessageBox.Show(s);
		}

		/// <summary>
		/// Rebuilds the percentile table for the current signal node, one row per existing lane
		/// group, using the lane groups' stored adjusted volumes.
		/// </summary>
		void DoPopulatePercentileVolumes()
		{
			DirectionEnum d = new DirectionEnum();
			int i = 0;
			TSSignal s = null;
			SIM_ActuatedPercentile p = new SIM_ActuatedPercentile();
			// Cleared first, so a non-signal node leaves the grid empty instead of showing the
			// previous node's rows.
			memTblVolumePercentile.Rows.Clear();
			if ((object)oNode is TSSignal)
			{
				s = ((TSSignal)(TSSignal)oNode);
				for (i = 1; i <= 9; i++)
				{
					for (d = DirectionEnum.deEast; d <= DirectionEnum.deNorthTh; d++)
					{
						if ((object)oNode.GetLG(i, d) != null)
						{
							DataRow row = memTblVolumePercentile.NewRow();
							row["LaneGroup"] = s.GetSSignalLaneGroup(i, d).GetMovementString(d);
							// The enum is stepped through its integer values from Ten to Ninety.
							for (p = SIM_ActuatedPercentile.Ten; p <= SIM_ActuatedPercentile.Ninety; p = (SIM_ActuatedPercentile)((int)(p) + 1))
							{
								// The percentile's integer value is used both as the column
								// position in the row and as the index into adjVols, so the enum
								// values must line up with the columns after LaneGroup.
								row[(int)p] = s.GetSSignalLaneGroup(i, d).adjVols[(int)p];
							}
							memTblVolumePercentile.Rows.Add(row);
							// Accepting changes after each add keeps every row unchanged-state, so
							// the grid shows no pending edits.
							memTblVolumePercentile.AcceptChanges();
						}
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds the saturation-flow table for the current signal node, one row per existing
		/// lane group, copying the final and base flow, lane count and each adjustment factor.
		/// </summary>
		void DoPopulateSatFlowBreakout()
		{
			DirectionEnum d = new DirectionEnum();
			int i = 0;
			TSLaneGroup s = null;
			memTblSatFlowBreakout.Rows.Clear();
			if ((object)oNode is TSSignal)
			{
				TSSignal n = ((TSSignal)(TSSignal)oNode);

				for (i = 1; i <= 9; i++)
				{
					for (d = DirectionEnum.deEast; d <= DirectionEnum.deNorthTh; d++)
					{
						if ((object)oNode.GetLG(i, d) != null)
						{
							s = n.GetSSignalLaneGroup(i, d);
							DataRow row = memTblSatFlowBreakout.NewRow();
							row["LaneGroup"] = s.GetMovementString(d);
							// Overridable values are converted to plain integers before display.
							row["FinalSatFlow"] = GrapHelpUnitUnit.OverridableToInt(s.laneGroupScenario.FSatFlowRatePerm);
							row["BaseSatFlow"] = s.laneGroupScenario.mIdealSatFlow;
							row["NumberOfLanes"] = s.mLaneGroupLanesNumber;
							row["AdjFactorForLaneWidth"] = s.mLaneWidthFactor;
							row["AdjFactorForHeavyVeh"] = s.mHeavyVehFactor;
							row["AdjFactorForApproachGrade"] = s.mApproachGradeFactor;
							row["AdjFactorForParkingActivity"] = s.mParkingFactor;
							row["AdjFactorForBlockingEffectBuses"] = s.mBusBlockingFactor;
							row["AdjFactorForAreaType"] = s.mAreaTypeFactor;
							// The lane utilisation factor comes from a method call, not a stored
							// field.
							row["AdjFactorForLaneUtilization"] = s.GetLaneUtilFactor();
							// Both overridable values are integers scaled by 1000, so the product
							// is scaled by a million; e.g. 950 and 1000 give 950000 * 0.000001 =
							// 0.95.
							row["AdjFactorForLeftTurnsPROT"] = (double)0.000001D * GrapHelpUnitUnit.OverridableToInt(s.mFfLT1000[0]) * GrapHelpUnitUnit.OverridableToInt(s.mFfRT1000);
							row["AdjFactorForLeftTurnsPERM"] = (double)0.000001D * GrapHelpUnitUnit.OverridableToInt(s.mFfLT1000[1]) * GrapHelpUnitUnit.OverridableToInt(s.mFfRT1000);
							// Same scaled product as the protected left-turn factor, further
							// multiplied by FRPB.
							row["AdjFactorForRightTurns"] = (double)0.000001D * GrapHelpUnitUnit.OverridableToInt(s.mFfLT1000[0]) * GrapHelpUnitUnit.OverridableToInt(s.mFfRT1000) * s.FRPB;
							row["AdjFactorForPedForLeft"] = s.FLPB;
							row["AdjFactorForPedBikeForRight"] = s.FRPB;
							memTblSatFlowBreakout.Rows.Add(row);
							memTblSatFlowBreakout.AcceptChanges();
						}
					}
				}
			}
		}

		/// <summary>
		/// The integration returns all buckets as one backtick-separated string; each entry keeps
		/// only the text before its first "|" as the list item.
		/// </summary>
		void UpdateBucketList()
		{
			string[] buckets = SynDevPanelFrmUnit.Integration.GetBuckets().Split(new char[] { '`' }, StringSplitOptions.RemoveEmptyEntries);
			lbBuckets.Items.Clear();
			for (int i = 0; i <= buckets.Length - 1; i++)
			{
				// Example: "alpha|extra" has "|" at index 5, so SafeSubstring(0, 5) gives "alpha".
				lbBuckets.Items.Add(buckets[i].SafeSubstring(0, buckets[i].IndexOf("|") + 1 - 1));
			}
		}

		/// <summary>
		/// Entry point that loads a node into the panel; every handler that uses oProject, oNode or
		/// iNodeID depends on it having run.
		/// </summary>
		public void InitData(TCProject aProject, int aNodeID)
		{
			oProject = aProject;
			iNodeID = aNodeID;
			// Node id 0 means no node; oNode keeps whatever it held before.
			if (aNodeID != 0)
			{
				oNode = oProject.ActiveNetwork.NetNode(aNodeID);
				if ((object)oNode != null)
				{
					Title = "Synchro Test Panel";
					DoPopulatePercentileVolumes();
					DoPopulateSatFlowBreakout();
					lblCurrentNode.Content = "Current Node: " + Convert.ToString(oNode.mNodeId);
					lblLastRefresh.Content = "Last Refresh: " + DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss", CultureInfo.InvariantCulture);
				}
				else
				{
					Title = "Synchro Test Panel - No Node Selected";
				}
			}
			else
			{
				Title = "Synchro Test Panel - No Node Selected";
			}
		}

		/// <summary>
		/// Cancels the close and hides instead, so the same window instance, with its tables, query
		/// and current node, is reused when shown again.
		/// </summary>
		void Window_Closing(object sender, CancelEventArgs e)
		{
			e.Cancel = true;
			Hide();
		}

		//HCM6th
		public void btnJSONImportExportClick6(object sender, RoutedEventArgs e)
		{
			// Runs the HCM6th computation on the selected signal node, passing the node by
			// reference with the flag set to true; any other node type gets an error message.
			TSSignal s = null;
			if (oNode is TSSignal)
			{
				//set variables
				s = (TSSignal)oNode;

				//call function for importing out of and into json
				HCMSignalizedComputation.PerformHCM6thComputation(ref s, true);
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
		/// <summary>
		/// Opens the HCM6th Excel workbook and points its input cell at the text file ExportHCM6th
		/// writes; Excel is left open and visible.
		/// </summary>
		public void btnCompEngineClick6(object sender, RoutedEventArgs e)
		{
			string fileLoc = string.Empty;
			dynamic excelApp = null;
			dynamic excelWB = null;
			dynamic excelWBSheet = null;

			// The workbook path is relative to the running assembly's folder, climbing six levels;
			// if that file cannot be opened, the copy in the HCM6th output folder is tried next.
			fileLoc = (Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\..\\..\\..\\..\\..\\..\\Synchro-HCM\\Synchro.HCM\\HCM6TH\\Synchro.Hcm6th.Misc\\Synchro.Hcm6th.CompEngine\\Version8_28.xlsm");
			excelApp = null;
			excelWB = null;
			excelWBSheet = null;
			try
			{
				excelApp = new Microsoft.Office.Interop.Excel.ApplicationClass();
			}
			catch (Exception )
			{
				excelApp = null;
			}

			// Nothing happens when Excel cannot be started, for example when it is not installed.
			if (!(excelApp == null))
			{
				try
				{
					excelApp.Visible = true;
					excelApp.DisplayAlerts = false;
					try
					{
						excelWB = excelApp.Workbooks.Open(fileLoc);
					}
					catch (Exception)
					{
						excelWB = null;
					}

					// Fallback: the same workbook name under DoGetHCM6thOutDir.
					if (excelWB == null)
					{
						try
						{
							fileLoc = DoGetHCM6thOutDir() + @"Version8_28.xlsm";
							excelWB = excelApp.Workbooks.Open(fileLoc);
						}
						catch (Exception)
						{
							excelWB = null;
						}
					}

					if (!(excelWB == null))
					{
						try
						{
							excelWBSheet = excelWB.WorkSheets[1];
						}
						catch (Exception)
						{
							excelWBSheet = null;
						}

						if (!(excelWBSheet == null))
						{
							excelWBSheet.Select();
							// On the first sheet, the cell at row 12, column 30 is assigned from
							// the cell at row 13, column 27.
							excelWBSheet.Cells[12, 30] = excelWBSheet.Cells[13, 27];
						}
						try
						{
							excelWBSheet = excelWB.WorkSheets[2];
						}
						catch (Exception)
						{
							excelWBSheet = null;
						}

						if (!(excelWBSheet == null))
						{
							excelWBSheet.Select();
							// The second sheet's cell at row 9, column 4 receives the output
							// folder plus "HCMTextTo", the base name of the file ExportHCM6th
							// saves.
							excelWBSheet.Cells[9, 4] = DoGetHCM6thOutDir() + @"HCMTextTo";
							excelWBSheet.Cells[9, 4].Select();
						}
					}
				}
				finally
				{
					// Alerts are switched back on even when a step above throws.
					excelApp.DisplayAlerts = true;
				}

			}
		}

		/// <summary>
		/// Checks the signal node against the HCM6th rules, fills an input structure from it and
		/// writes that structure as text to HCMTextTo.txt in the HCM6th output folder.
		/// </summary>
		public void ExportHCM6th()
		{
			TSSignal s = null;
			if (oNode is TSSignal)
			{
				//set variables
				SignalHCM6thSupport sig6thSup = new SignalHCM6thSupport(SynchroDesktopSession.ProjectModel);
				s = (TSSignal)oNode;
				HCM6th_SIGNAL_IN aStruc = new HCM6th_SIGNAL_IN();
				string checker = string.Empty;
				string compSummary = string.Empty;
				string reason = string.Empty;

				//Check node data for errors

				checker = HCM6th_SignalSupportNodeCompliance.CheckNodeCompliant(SynchroDesktopSession.ProjectModel.HCM6thSignalNodeData, ref s);
				// Each check returns an empty string on success; any other text is shown to the
				// user and stops the export before anything is written.
				if (checker != string.Empty)
				{
					MessageBox.Show(checker);
					return;
				}

				//clear data
				sig6thSup.ClearContent(ref aStruc);

				//read in data
				checker = HCM6th_SignalSupportParseData.ReadSynchroInput(SynchroDesktopSession.ProjectModel.HCM6thSignalNodeData, s, ref aStruc);
				if (checker != string.Empty)
				{
					MessageBox.Show(checker);
					return;
				}

				//export data to text
				var textExport = aStruc.ToHCMText(SynchroDesktopSession.ProjectModel);
				// Saving goes through a string list built from the generated text; an existing
				// file of the same name is replaced.
				TStringList exportData = new TStringList() { Text = textExport };
				exportData.SaveToFile(DoGetHCM6thOutDir() + "HCMTextTo.txt");
			}
			else
			{
				MessageBox.Show("Make sure a signalized node is selected.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
			}
		}
		/// <summary>
		/// Returns the HCM6th output folder under local app data, with a trailing backslash so
		/// callers append file names directly; both levels are created if missing.
		/// </summary>
		public static string DoGetHCM6thOutDir()
		{
			string rtnv = string.Empty;
			rtnv = CommonFolders.SynchroLocalAppDataFolder() + "HCM6th\\";
			if (!Directory.Exists(rtnv))
			{
				Directory.CreateDirectory(rtnv);
			}

			// Second folder level, e.g. "...HCM6th\" becomes "...HCM6th\SynchroValues\".
			rtnv += @"SynchroValues\";
			if (!Directory.Exists(rtnv))
			{
				Directory.CreateDirectory(rtnv);
			}

			return rtnv;
		}

		//HCM7th
		public void btnJSONImportExportClick7(object sender, RoutedEventArgs e)
		{
			TSSignal s = null;
			if (oNode is TSSignal)
			{
				//set variables
				s = (TSSignal)oNode;

				//call function for importing out of and into json
				HCMSignalizedComputation.PerformHCM7thComputation(ref s, true);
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
		/// <summary>
		/// Same steps as btnCompEngineClick6, with the HCM7th workbook name and output folder.
		/// </summary>
		public void btnCompEngineClick7(object sender, RoutedEventArgs e)
		{
			string fileLoc = string.Empty;
			dynamic excelApp = null;
			dynamic excelWB = null;
			dynamic excelWBSheet = null;

			// The relative path is again measured from the running assembly's folder; the fallback
			// below looks for the same workbook name under DoGetHCM7thOutDir.
			fileLoc = (Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\\\..\\..\\..\\..\\..\\..\\Synchro-HCM\\Synchro.HCM\\HCM7TH\\Synchro.HCM7th.Misc\\CompEngine\\C16_V08-30 Engine\\C16_V08-30_V6thED_USCE.xlsm");
			excelApp = null;
			excelWB = null;
			excelWBSheet = null;
			try
			{
				excelApp = new Microsoft.Office.Interop.Excel.ApplicationClass();
			}
			catch (Exception)
			{
				excelApp = null;
			}

			if (!(excelApp == null))
			{
				try
				{
					excelApp.Visible = true;
					excelApp.DisplayAlerts = false;
					try
					{
						excelWB = excelApp.Workbooks.Open(fileLoc);
					}
					catch (Exception)
					{
						excelWB = null;
					}

					if (excelWB == null)
					{
						try
						{
							fileLoc = DoGetHCM7thOutDir() + @"C16_V08-30_V6thED_USCE.xlsm";
							excelWB = excelApp.Workbooks.Open(fileLoc);
						}
						catch (Exception)
						{
							excelWB = null;
						}
					}

					if (!(excelWB == null))
					{
						try
						{
							excelWBSheet = excelWB.WorkSheets[1];
						}
						catch (Exception)
						{
							excelWBSheet = null;
						}

						if (!(excelWBSheet == null))
						{
							excelWBSheet.Select();
							excelWBSheet.Cells[12, 30] = excelWBSheet.Cells[13, 27];
						}
						try
						{
							excelWBSheet = excelWB.WorkSheets[2];
						}
						catch (Exception)
						{
							excelWBSheet = null;
						}

						if (!(excelWBSheet == null))
						{
							excelWBSheet.Select();
							excelWBSheet.Cells[9, 4] = DoGetHCM7thOutDir() + @"HCMTextTo";
							excelWBSheet.Cells[9, 4].Select();
						}
					}
				}
				finally
				{
					excelApp.DisplayAlerts = true;
				}

			}
		}

		/// <summary>
		/// Same sequence as ExportHCM6th, using the HCM7th compliance check, parser and output
		/// folder.
		/// </summary>
		public void ExportHCM7th()
		{
			TSSignal s = null;
			if (oNode is TSSignal)
			{
				//set variables
				SignalHCM7thSupport sig7thSup = new SignalHCM7thSupport(SynchroDesktopSession.ProjectModel);
				s = (TSSignal)oNode;
				HCM7th_SIGNAL_IN aStruc = new HCM7th_SIGNAL_IN();
				string checker = string.Empty;
				string compSummary = string.Empty;
				string reason = string.Empty;

				//Check node data for errors

				checker = HCM7th_SignalSupportNodeCompliance.CheckNodeCompliant(SynchroDesktopSession.ProjectModel.HCM7thSignalNodeData, ref s);
				if (checker != string.Empty)
				{
					MessageBox.Show(checker);
					return;
				}

				//clear data
				sig7thSup.ClearContent(ref aStruc);

				//read in data
				checker = HCM7th_SignalSupportParseData.ReadSynchroInput(SynchroDesktopSession.ProjectModel.HCM7thSignalNodeData, s, ref aStruc);
				if (checker != string.Empty)
				{
					MessageBox.Show(checker);
					return;
				}

				//export data to text
				var textExport = aStruc.ToHCMText(SynchroDesktopSession.ProjectModel);
				TStringList exportData = new TStringList() { Text = textExport };
				exportData.SaveToFile(DoGetHCM7thOutDir() + "HCMTextTo.txt");
			}
			else
			{
				MessageBox.Show("Make sure a signalized node is selected.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
			}
		}
		/// <summary>
		/// Returns the HCM7th output folder, creating its "HCM7th\" and "SynchroValues\" levels if
		/// they are missing, with a trailing backslash.
		/// </summary>
		public static string DoGetHCM7thOutDir()
		{
			string rtnv = string.Empty;
			rtnv = CommonFolders.SynchroLocalAppDataFolder() + "HCM7th\\";
			if (!Directory.Exists(rtnv))
			{
				Directory.CreateDirectory(rtnv);
			}

			rtnv += @"SynchroValues\";
			if (!Directory.Exists(rtnv))
			{
				Directory.CreateDirectory(rtnv);
			}

			return rtnv;
		}

		/// <summary>
		/// Shows the network scenario's TIAXML text in memJSON as-is; nothing is parsed.
		/// </summary>
		private void btnDeserializeTIA_Click(object sender, RoutedEventArgs e)
		{
			string retVal = oProject.ActiveNetwork.networkScenario.TIAXML;
			memJSON.Clear();
			memJSON.AppendText(retVal);
		}
	}
}
