/*
 * A window whose delete button closes it with a true DialogResult, so ShowDialog returns true to
 * its caller.
 */
using System.Windows;
using System.Windows.Controls;

namespace SynchroStudio.SimTraffic.Views
{
    /// <summary>
    /// Interaction logic for SimMultipleRunFileListUnit.xaml
    /// </summary>
    public partial class TMultiRunFileList : Window
    {
        public TMultiRunFileList()
        {
            InitializeComponent();
        }

        private void DeleteFilesButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult throws unless the window was opened through ShowDialog.
            DialogResult = true;
            Close();
        }
    }
}
