/*
 * A WPF window whose button handler closes it and returns true to its ShowDialog caller.
 */
using System.Windows;
using System.Windows.Controls;

namespace SynTIAInfoFrm
{
    /// <summary>
    /// Interaction logic for SynTIAInfoFrm.xaml
    /// </summary>
    public partial class TfrmTIAInfo : Window
    {
        public TfrmTIAInfo()
        {
            InitializeComponent();
        }

        private void BitBtn1_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult throws InvalidOperationException unless the window was opened
            // with ShowDialog.
            this.DialogResult = true;
            this.Close();
        }
    }
}
