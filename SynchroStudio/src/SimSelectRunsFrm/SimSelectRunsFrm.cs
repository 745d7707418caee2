/*
 * Pulls a run number out of each file name in aRunFiles that contains RUN_KEY, lists those runs in
 * ascending order in a dialog, and rewrites aRunFiles as run-number=file-name pairs for the
 * checked runs. It returns false when no run number could be parsed or the dialog is not
 * confirmed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AdditionalClasses;

namespace SimSelectRunsFrm
{
	public class SimSelectRunsFrmUnit
	{
		public static bool ShowSelectRunForm(ref TStrings aRunFiles)
		{
			bool result = false;
			TfrmSelectRuns frmSelectRuns = null;
			Dictionary<int, string> strRunList = null;
			int[] runKeys;
			string strRunNumber = string.Empty;
			string strFileName = string.Empty;
			int pos = 0;
			int runNumber = 0;
			int i = 0;

			result = true;
			frmSelectRuns = new TfrmSelectRuns();
			strRunList = new Dictionary<int, string>();
			frmSelectRuns.bIsProcessingAll = false;
			
			for (i = 0; i <= aRunFiles.Count - 1; i++)
			{
				strFileName = aRunFiles.ValueFromIndex[i];
				// The 1-based position of RUN_KEY, so 0 means the key is absent.
				pos = strFileName.IndexOf(SimCommonConstants.SimCommonConstantsUnit.RUN_KEY) + 1;
				if (pos > 0)
				{
					strRunNumber = DelphiFunctions.ChangeFileExt(strFileName, string.Empty);
					// The start index is 0-based and lands just past the key: with the key at
					// index 4 and 3 characters long, pos is 5 and the start is 7.
					strRunNumber = StringExtentions.SafeSubstring(strRunNumber, pos + SimCommonConstants.SimCommonConstantsUnit.RUN_KEY.Length - 1, strFileName.Length);
					try
					{
						// Names whose text after the key is not an integer are skipped.
						runNumber = System.Convert.ToInt32(strRunNumber);
					}
					catch (Exception)
					{
						// Continue so the exception is ignored.
						continue;
					}
					// A second file with the same run number makes Add throw ArgumentException.
					strRunList.Add(runNumber, strFileName);
				}
			}

			// Sort the keys in ascending order
			runKeys = strRunList.Keys.ToArray();
			Array.Sort(runKeys);

			if (strRunList.Count() > 0)
			{
				// The list is cleared before the dialog, so a cancelled dialog leaves it empty.
				aRunFiles.Clear();

				//Add run items to the form's run list
				foreach (var item in runKeys)
				{
					runNumber = item;
					frmSelectRuns.AddRun(runNumber);
				}

				//The default is to process all the runs
				frmSelectRuns.AddAll();

				if (frmSelectRuns.ShowDialog() == true)
				{
				    //Add all checked items to the string list
				    for (i = 0; i <= frmSelectRuns.CheckListBox.Items.Count - 2; i++)
				    {
				        // Each item's Content is read back as the run number that keys strRunList.
				        runNumber = System.Convert.ToInt32(((System.Windows.Controls.CheckBox)frmSelectRuns.CheckListBox.Items[i]).Content);
				        if (((System.Windows.Controls.CheckBox)frmSelectRuns.CheckListBox.Items[i]).IsChecked == true)
				        {
				            aRunFiles.AddPair(Convert.ToString(runNumber), strRunList[runNumber]);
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

			frmSelectRuns = null;

			return result;
		}
	}
}
