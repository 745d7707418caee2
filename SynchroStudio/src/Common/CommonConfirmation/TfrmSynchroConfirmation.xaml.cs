/*
 * A confirmation dialog whose OK handler sets DialogResult to true, so a caller of ShowDialog
 * receives true, and then closes the window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Syrolio.ThemeManager;


namespace CommonConfirmation
{
    /// <summary>
    /// Interaction logic for TfrmSynchroConfirmation.xaml
    /// </summary>
    public partial class TfrmSynchroConfirmation : Window
    {
        public TfrmSynchroConfirmation()
        {
            InitializeComponent();
        }


        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

    }
}
