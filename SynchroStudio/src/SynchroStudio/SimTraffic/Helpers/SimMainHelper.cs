/*
 * Static helpers for the simulation side: shared history record buffers, a title search over other
 * processes' top-level windows, file copy and folder delete, a normal-distribution volume
 * adjustment, a run-file picker dialog, logging of history load failures, and choosing a video
 * file path. The methods do not call one another; the only shared state is the static properties
 * and history buffers, which are created once when the class loads.
 */
using DevExpress.Xpf.Map.ServerMode;
using log4net;
using Microsoft.Win32;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.SimTraffic.Helpers;
using SynchroStudio.SimTraffic.Interfaces;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.Structs;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.SimTraffic;
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Ribbon;
using Synchro.BingMaps.Com;
using SynchroStudio.SimTraffic.Views;
using Clipboard = System.Windows.Clipboard;
using DataFormats = System.Windows.DataFormats;
using File = System.IO.File;
using Path = System.IO.Path;
using Registry = Microsoft.Win32.Registry;

namespace SynchroStudio.SimTraffic.Helpers
{
	public static class SimMainHelper
	{
		public static string sFileFromParameters { get; set; } = string.Empty;

		public static string sScenarioFromParameters { get; set; } = string.Empty;

		public static bool bInAllready { get; set; } = false; //'whether we are in allready purge state (forecelosed)

		public static TActuatedHist
				actuatedSigHist =
					new TActuatedHist { mActuatedHistTag = SIM_HistoryRecordType.SIM_ACTUATED_NODE_RECORD };

		/// <summary>
		/// The arrays are created once with fixed lengths (32, 32, 8, 32); gVirtHist below gets no
		/// arrays here.
		/// </summary>
		public static TActuatedCIHist
				sigHist = new TActuatedCIHist
				{
					mActuatedCIHistTag = SIM_HistoryRecordType.SIM_CI_CONTROLLER_RECORD,
					mPhasesState = new byte[32],
					clks = new short[32],
					PedCalls = new byte[8],
					PhaseCalls = new byte[32]
				};

		public static TActuatedCIHist gVirtHist = new TActuatedCIHist { mActuatedCIHistTag = SIM_HistoryRecordType.SIM_CI_CONTROLLER_RECORD };
		public static readonly PointInfo zeroPt;
		
		/// <summary>
		/// Walks the desktop's child windows, skips any owned by the current process, and returns
		/// the first whose title starts with rootName, or IntPtr.Zero if none does; an empty
		/// rootName matches the first foreign window.
		/// </summary>
		public static IntPtr FindWindowEx(string rootName)
		{
			var findWindowEx_result = IntPtr.Zero;
			StringBuilder strn = new StringBuilder(256);
			int synchroProcessId = Process.GetCurrentProcess().Id;
			DesktopExternal.EnumChildWindows(DesktopExternal.GetDesktopWindow(), (hwnd, lParam) =>
			{
				int processID;
				var unused = DesktopExternal.GetWindowThreadProcessId(hwnd, out processID);
				if (processID != synchroProcessId)
				{
					// Capacity is 256, so at most 255 title characters are read.
					DesktopExternal.GetWindowText(hwnd, strn, strn.Capacity - 1);
					if (strn.ToString().IndexOf(rootName) + 1 == 1)
					{
						findWindowEx_result = hwnd;
						// Returning false stops EnumChildWindows, so the first match wins.
						return false;
					}
				}
				return true;
			}, IntPtr.Zero);
			return findWindowEx_result;
		}

		/// <summary>
		/// Does nothing if the source is missing; the destination is created or truncated; any
		/// exception is swallowed, so a failed copy is silent and may leave a partial destination.
		/// </summary>
		public static void FileCopy(string aSrcFile, string aDestFile)
		{
			//'Copy the source file to the new file name.
			FileStream srcStream = null;
			FileStream destStream = null;
			if (File.Exists(aSrcFile))
			{
				try
				{
					srcStream = new FileStream(aSrcFile, FileMode.Open, FileAccess.Read, FileShare.None);
					try
					{
						destStream = new FileStream(aDestFile, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
						try
						{
							srcStream.CopyTo(destStream);
						}
						finally
						{
							destStream.Dispose();
						}
					}
					finally
					{
						srcStream.Dispose();
					}
				}
				catch (Exception)
				{
				}
			}

		}

		/// <summary>
		/// Deletes only the top-level files and then calls the non-recursive Directory.Delete, so a
		/// folder that still holds subfolders makes that call throw; an empty DirName fails on the
		/// index.
		/// </summary>
		public static void CustomDeleteFolder(string DirName)
		{
			//'No error checking or error trapping - this procedure should be used with caution.
			if (DirName[DirName.Length - 1].ToString() != "\\")
			{
				DirName += "\\";
			}

			foreach (var file in Directory.EnumerateFiles(DirName, "*.*"))
			{
				if (DirName + Path.GetFileName(file) != "." && DirName + Path.GetFileName(file) != "..")
				{
					DelphiFunctions.DeleteFile(DirName + Path.GetFileName(file));
				}
			}

			Directory.Delete(DirName);
		}

		/// <summary>
		/// Moves vol by a z-multiple of a deviation derived from vol and cyc10, with cyc10 floored
		/// at 400. Example: vol 900, cyc10 400 gives sqrt(900/36000*400)=3.162, times 36000/400 is
		/// about 284.6. Percentile 50 returns vol unchanged.
		/// </summary>
		public static int NormalAdjust(int vol, int percentile, int cyc10)
		{
			var result = 0;
			double Stdev = 0;

			if (cyc10 < 400)
			{
				cyc10 = 400;
			}

			result = vol;
			Stdev = Math.Sqrt(vol / 36000.0 * cyc10) * 36000 / cyc10;
			if (percentile >= 100)
			{
				percentile = 99;
			}

			if (percentile <= 0)
			{
				percentile = 1;
			}

			// Above 50 adds Stdev*ZTable[p-50]; below 50 subtracts Stdev*ZTable[50-p], so 30 and
			// 70 use the same entry. Percentile is first clamped to 1..99.
			if (percentile > 50)
			{
				result = (int)Math.Round(Convert.ToDouble(vol + Stdev * CommonConstants.ZTable[percentile - 50]), MidpointRounding.ToEven);
			}
			else if (percentile < 50)
			{
				result = (int)Math.Round(Convert.ToDouble(vol - Stdev * CommonConstants.ZTable[100 - percentile - 50]), MidpointRounding.ToEven);
			}

			// Rounding is banker's; a negative result is floored to 0.
			if (result < 0)
			{
				result = 0;
			}

			return result;
		}

		/// <summary>
		/// Parses a run id from each value, shows the ids sorted, and rebuilds aRunFiles as id/path
		/// pairs for checked runs. Returns false if no id parses or the dialog is cancelled;
		/// aRunFiles is cleared before the dialog, so a cancel leaves it empty. A repeated id makes
		/// Add throw.
		/// </summary>
		public static bool ShowSelectRunForm(ref TStrings aRunFiles)
		{
			var result = false;
			TfrmSelectRuns frmSelectRun;
			Dictionary<int, string> checkBoxes = null;
			int[] checkBoxesKeys;
			var splitString = string.Empty;
			var runFilePath = string.Empty;
			int hintIndex;
			int runId;
			int i;

			result = true;

			frmSelectRun = new TfrmSelectRuns();
			checkBoxes = new Dictionary<int, string>();
			frmSelectRun.bIsProcessingAll = false;
			for (i = 0; i <= aRunFiles.Count - 1; i++)
			{
				runFilePath = aRunFiles.ValueFromIndex[i];
				hintIndex = runFilePath.IndexOf(SimConstants.RUN_KEY) + 1;
				if (hintIndex > 0)
				{
					splitString = DelphiFunctions.ChangeFileExt(runFilePath, string.Empty);
					// hintIndex is 1-based, so hintIndex + key length - 1 is the 0-based index
					// just past the key: key at 0-based 10 with length 4 gives hintIndex 11 and
					// start 14.
					splitString = splitString.SafeSubstring(hintIndex + SimConstants.RUN_KEY.Length - 1, runFilePath.Length);
					try
					{
						runId = Convert.ToInt32(splitString);
					}
					catch (Exception)
					{
						// Files whose suffix is not a number are left out of the list.
						continue;
					}

					checkBoxes.Add(runId, runFilePath);
				}
			}

			checkBoxesKeys = checkBoxes.Keys.ToArray();
			Array.Sort(checkBoxesKeys);
			if (checkBoxes.Count() > 0)
			{
				aRunFiles.Clear();
				foreach (var checkBoxNumber in checkBoxesKeys)
				{
					runId = checkBoxNumber;
					frmSelectRun.AddRun(runId);
				}

				frmSelectRun.AddAll();
				if (frmSelectRun.ShowDialog() == true)
				{
					// Count - 2 leaves the last list item out; only items before it are read as
					// run ids.
					for (i = 0; i <= frmSelectRun.CheckListBox.Items.Count - 2; i++)
					{
						runId = Convert.ToInt32(((CheckBox)frmSelectRun.CheckListBox.Items[i]).Content);
						if ((bool)((CheckBox)frmSelectRun.CheckListBox.Items[i]).IsChecked)
						{
							aRunFiles.AddPair(Convert.ToString(runId), checkBoxes[runId]);
						}
					}
				}
				else
				{
					result = false;
				}
			}
			else
			{
				result = false;
			}

			frmSelectRun = null;
			return result;
		}
		
		public static void ProcessHistoryException(SimHistoryLoadException ex)
		{
			if (ex.InnerException != null)
			{
				// Only the inner exception is logged, at Info level with its stack trace; the
				// outer message goes to the user.
				LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType).Info("SimTraffic OpenHistory Exception: " + ex.InnerException.Message + Environment.NewLine + ex.InnerException.StackTrace);
			}
			//Exceptions are not recoverable, therefore we cannot proceed from here
			MessageBox.Show(ex.Message, "SimTraffic 12", MessageBoxButton.OK, MessageBoxImage.Error);
		}

		/// <summary>
		/// Validate a given path against the existing files within that path, then returns the new determined path.
		/// </summary>
		/// <param name="input">Input path</param>
		/// <returns>New validated path for the newly created video file.</returns>
		public static string GetAviFilePath(string input)
		{
			if (string.IsNullOrWhiteSpace(input))
			{
				input = CommonFolders.DefaultFilePath();
			}

			// Input with an extension is taken as the file path and returned without an overwrite
			// check, after its folder is made.
			if(Path.HasExtension(input))
			{
				var parent = Path.GetDirectoryName(input);
				if (!Directory.Exists(parent))
					Directory.CreateDirectory(parent);

				return input;
			}
			
			if (!Directory.Exists(input))
			{
				Directory.CreateDirectory(input);
			}

			var network = ((ISimMainView)CommonInterfacesInit.MainView).GetNetworkFileName();
			// With no network open, the folder switches to that of the file stored in the
			// registry, not the input folder just created.
			if (network == string.Empty)
			{
				using (var key = Registry.CurrentUser.CreateSubKey(SimConstants.iniSect)?.CreateSubKey(GrapHelpUnitUnit.REGKEY_FILES_ST6))
				{
					network = Convert.ToString(key?.GetValue(GrapHelpUnitUnit.REGKEY_FILES_CURRENT, string.Empty));
				}
				input = Path.GetDirectoryName(network);
			}
			
			// GetFiles returns paths built from input, so they match newPath's form in the
			// Contains check.
			var avis = Directory.GetFiles(input, "*.avi");
			var aviFile = Path.GetFileNameWithoutExtension(network) + ".avi";
			var newPath = Path.Combine(input, aviFile);
			if (avis.Contains(newPath))
			{
				// Yes returns the path to overwrite; No shows a message and returns an empty
				// string.
				if (MessageBox.Show("Video file - " + aviFile + " already exists, do you want to overwrite it?", "Confirmation", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
				{
					return Path.Combine(input, newPath);
				}

				MessageBox.Show(SimTrafficMessages.VideoRecorderMissingMessage);
				return string.Empty;
			}

			return newPath;
		}

		
	}
}
