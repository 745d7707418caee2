/*
 * A modal window that loads a run count and first run number from the current user's registry,
 * lets the user edit them, and after a confirmed close saves them back and asks the global
 * scheduler to record that many runs starting at the first run.
 */
using System.Windows;
using Microsoft.Win32;

namespace SimRecordMultiFrm
{
    /// <summary>
    /// Interaction logic for SimRecordMultiFrm.xaml
    /// </summary>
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
             RegistryKey key = null;
            Owner = frm;
            key = Registry.CurrentUser.CreateSubKey(SimNetworksUnit.SimNetworksUnitUnit.iniSect).CreateSubKey("Runs60");
            // Defaults of 5 runs and first run 1 apply when the values are absent.
            numRUns.Value = (int)key.GetValue("number", 5);
            FirstRun.Value = (int)key.GetValue("first", 1);
            key = null;
            ShowDialog();
            // OK_Click sets this true, so only a confirmed dialog saves settings and starts
            // recording.
            if (DialogResult==true)
            {
                key = Registry.CurrentUser.CreateSubKey(SimNetworksUnit.SimNetworksUnitUnit.iniSect).CreateSubKey("Runs60", true);
                key.SetValue("number", numRUns.Value);
                key.SetValue("first", FirstRun.Value);
                key = null;
                SimSchedulerUnit.SimSchedulerUnitUnit.gScheduler.RecordMultiple(numRUns.Value, FirstRun.Value);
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
