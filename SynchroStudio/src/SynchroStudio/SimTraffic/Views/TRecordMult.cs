/*
 * Modal dialog for recording several simulation runs. It loads the run count and first run number
 * from the current user's registry, defaulting to 5 and 1. It lets the user edit them, and on OK
 * saves them back and passes them to the shared scheduler.
 */
using System.Windows;
using Microsoft.Win32;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudio.SimTraffic.Models;
using SynchroStudioCore.Common.Constants;

namespace SynchroStudio.SimTraffic.Views
{
	public partial class TRecordMult : Window
	{
		public TRecordMult()
		{
			InitializeComponent();
		}

		public void Form_Deactivate(object Sender)
		{
			Hide();
		}

		public void Show(Window frm)
		{
			Owner = frm;
			using (RegistryKey sUBKEY_RUNS = Registry.CurrentUser.CreateSubKey(SimConstants.iniSect)?.CreateSubKey(GrapHelpUnitUnit.REGKEY_RUNS60))
			{
				numRUns.Value = (int)(sUBKEY_RUNS?.GetValue(GrapHelpUnitUnit.REGKEY_RUNS60_NUMBER, 5));
				FirstRun.Value = (int)(sUBKEY_RUNS?.GetValue(GrapHelpUnitUnit.REGKEY_RUNS60_FIRST, 1));
			}
			ShowDialog();
			if (DialogResult == true)
			{
				using (RegistryKey sUBKEY_RUNS = Registry.CurrentUser.CreateSubKey(SimConstants.iniSect)?.CreateSubKey(GrapHelpUnitUnit.REGKEY_RUNS60))
				{
					sUBKEY_RUNS?.SetValue(GrapHelpUnitUnit.REGKEY_RUNS60_NUMBER, numRUns.Value);
					sUBKEY_RUNS?.SetValue(GrapHelpUnitUnit.REGKEY_RUNS60_FIRST, FirstRun.Value);
				}
				// The values are saved before this call, so the next opening shows the numbers
				// last accepted.
				SimSchedulerModel.gScheduler.RecordMultiple(numRUns.Value, FirstRun.Value);
			}
			Close();
		}

		private void OK_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = true;
			Close();
		}
	}
}
