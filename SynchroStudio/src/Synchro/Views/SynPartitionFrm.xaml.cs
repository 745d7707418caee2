/*
 * Lets the user pick a partition level from a list in a modal dialog, remembers that choice under
 * the current user's registry key, and then partitions the network. Show loads the stored choice,
 * shows the dialog, and on OK stores the choice, maps the list index to a numeric option and calls
 * PartitionNet. PartitionNet runs the partitioning on a background worker inside a progress window
 * and undoes the work if it was cancelled. It then opens the map property form and switches grid
 * info to overlap phases.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;


using Microsoft.Win32;

using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudio.Synchro.ViewModels;
// using SynchroStudio.Utilities;

namespace SynchroStudio.Synchro.Views
{
    /// <summary>
    /// Interaction logic for SynPartitionFrm.xaml
    /// </summary>
    public partial class SynPartitionFrm : Window
    {

        /// <summary>
        /// Set by Show before the dialog opens and then passed to PartitionNet.
        /// </summary>
        internal SynNetwork net;

        public SynPartitionFrm()
        {
            InitializeComponent();
        }

        void PartitionNet(SynNetwork net, int cf_option)
        {
            // Nothing runs when the licensing check returns true.
            if (SynchroStudio.Common.SupportClasses.CommonLicensingUnit.NotAllowedForVersionMessage(true))
                return;

            new SynProgressWindow((sender, e) =>
            {
                var backgroundWorker = sender as BackgroundWorker;
                SynProject proj = net.project as SynProject;

                net.PartitionNet(backgroundWorker, cf_option);

                // If the user cancels partway, the partial partition is rolled back through the
                // project's undo stack, but only when an undo step exists.
                if (backgroundWorker.CancellationPending &&
                    (proj.UndoManager.CanUndo()))
                {
                    proj.UndoManager.PerformUndo();
                }
            })
            {
                Owner = System.Windows.Application.Current.MainWindow,
                Label1 = { Content = "Partitioning Network" },
                Label2 = { Content = "Calculating CFs" },
                Title = "Partitioning Network",
            }
            .RunInDialog();

            SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.cwMap, 0, 0, false, TFormView.fvUseCurrent);
            SynMainFrmModel.frmSynchroMain.GridInfoBtn(eGridInfo.gi_overlp_phases);
        }

        public void Show(SynNetwork a_net)
        {
            int option = 0;

            net = a_net;

            using (var regkey = Registry.CurrentUser.CreateSubKey(SynConstants.INISect)?.CreateSubKey(GrapHelpUnitUnit.REGKEY_OPTIMIZE60))
            {
                // When no value is stored, the list falls back to index 2, which maps to option
                // 50.
                ListBox1.SelectedIndex = (int)(regkey?.GetValue(GrapHelpUnitUnit.REGKEY_OPTIMIZE60_PARTITION, 2));
            }

            
            if (ShowDialog().GetValueOrDefault())
            {
                using (var regkey = Registry.CurrentUser.CreateSubKey(SynConstants.INISect)?.CreateSubKey(GrapHelpUnitUnit.REGKEY_OPTIMIZE60))
                {
                    regkey?.SetValue(GrapHelpUnitUnit.REGKEY_OPTIMIZE60_PARTITION, ListBox1.SelectedIndex);
                }

                // The list position becomes the option value: index 0 gives 0, 1 gives 30, 2 gives
                // 50, and any higher index gives 70.
                switch (ListBox1.SelectedIndex)
                {
                    case 0: option = 0; break;
                    case 1: option = 30; break;
                    case 2: option = 50; break;
                    default: option = 70; break;
                }
                PartitionNet(net, option);
            }
        }

        private delegate void PartitionNet_SetZone(CoreNode intx, int zx);

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult to true makes ShowDialog in Show return true, so the choice is
            // saved and partitioning runs.
            DialogResult = true;
            Close();
        }
    }
}
