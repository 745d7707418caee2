/*
 * Window for pass-by trips, which only builds the controls declared in its markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace SynchroStudio.views.TIA
{
    /// <summary>
    /// Interaction logic for SynTIAPassByTripsDialog.xaml
    /// </summary>
    public partial class SynTIAPassByTripsDialog : Window
    {
        public SynTIAPassByTripsDialog()
        {
            InitializeComponent();
        }
    }
}
