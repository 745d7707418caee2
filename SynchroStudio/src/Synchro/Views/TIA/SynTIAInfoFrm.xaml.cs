/*
 * Modal info window whose BitBtn1 button reports true to a ShowDialog caller.
 */
using System.Windows;

namespace SynchroStudio.Synchro.Views.TIA
{
    /// <summary>
    /// Interaction logic for SynTIAInfoFrm.xaml
    /// </summary>
    public partial class SynTIAInfoFrm : Window
    {
        public SynTIAInfoFrm()
        {
            InitializeComponent();
        }

        private void BitBtn1_Click(object sender, RoutedEventArgs e)
        {
            // Throws InvalidOperationException if the window was opened with Show rather than
            // ShowDialog.
            DialogResult = true;
            Close();
        }

    }
}
