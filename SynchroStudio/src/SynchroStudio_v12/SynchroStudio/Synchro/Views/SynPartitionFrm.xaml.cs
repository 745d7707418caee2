/*
 * Asks how finely to partition a network, remembers the choice in the current user's registry, and
 * runs the partition behind a progress window. Show preselects the list item from the registry
 * value "Partition", defaulting to index 2, and stores the new choice after OK. It then maps the
 * choice to a CF option for PartitionNet. PartitionNet runs the partition as background work,
 * undoes it when cancellation was requested, and then opens the flow properties view on its CF
 * crossing page.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Helpers;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudio.Synchro.Views
{
    public partial class TfrmPartitionNetwork : Window
    {
        internal TSNetwork net;

        public TfrmPartitionNetwork()
        {
            InitializeComponent();
        }

        private delegate void PartitionNet_SetZone(TCNode intx, int zx);

        void PartitionNet(TSNetwork net, int cf_option)
        {
            // A refused license returns before any work starts or any view is opened.
            if (CommonLicensingUnit.NotAllowedForVersionMessage(true))
                return;

            new SynProgressWindow(delegate(object sender, DoWorkEventArgs e)
                { 
                    var backgroundWorker = sender as BackgroundWorker;
                    var project = net.project as TSProject;                   
                    net.PartitionNet(backgroundWorker, cf_option);
                    // Undo runs only when cancellation was requested and the undo manager has
                    // something to undo.
                    if (backgroundWorker.CancellationPending && project.UndoManager.CanUndo())
                        project.UndoManager.PerformUndo();
                }) {Owner = Application.Current.MainWindow, Label1 = {Content = "Partitioning Network"}, Label2 = {Content = "Calculating CFs"}, Title = "Partitioning Network"}.RunInDialog();


            // The flow properties form and its grid info are opened after the progress window,
            // whether or not the run was cancelled.
            SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.flowProperties, 0, 0, false, TFormView.xfvCFCrossing);
            SynMainFrmModel.frmSynchroMain.GridInfoBtn(eGridInfo.FlowProp);
        }
       
        public void Show(TSNetwork a_net)
        {
            RegistryKey mOptimize60 = null;
            int iCf_option = 0;

            net = a_net;
            // CreateSubKey opens the key if it already exists or creates it, and the true argument
            // makes it writable so SetValue below can store the choice.
            mOptimize60 = Registry.CurrentUser.CreateSubKey(SynConstants.INISect).CreateSubKey("Optimize60", true);
            if (mOptimize60 == null)
                mOptimize60 = Registry.CurrentUser.CreateSubKey(SynConstants.INISect).CreateSubKey("Optimize60", true);

            try
            {
                //this section reads in the users last setting for the CF option used, then it determines what number to pass to the partition network procedure
                //Default to medium
                ListBox1.SelectedIndex = (int) mOptimize60.GetValue("Partition", 2);
                if (ShowDialog() == true)
                {
                    //save the selected list index
                    mOptimize60.SetValue("Partition", ListBox1.SelectedIndex);

                    // Index 0 gives 0, 1 gives 30 and 2 gives 50, and index 3 or any higher index
                    // gives 70.
                    switch (ListBox1.SelectedIndex)
                    {
                        case 0:
                            iCf_option = 0;
                            break;
                        case 1:
                            iCf_option = 30;
                            break;
                        case 2:
                            iCf_option = 50;
                            break;
                        default:
                            iCf_option = 70;
                            break;
                    }

                    PartitionNet(net, iCf_option);
                }
            }
            finally
            {
                mOptimize60 = null;
            }
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
    }
}
