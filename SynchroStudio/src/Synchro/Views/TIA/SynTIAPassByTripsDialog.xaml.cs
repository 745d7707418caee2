using System.Windows;

namespace SynchroStudio.Synchro.Views.TIA
{
    /// <summary>
    /// Interaction logic for SynTIAPassByTripsDialog.xaml
    /// </summary>
    public partial class SynTIAPassByTripsDialog : Window
    {
        /// <summary>
        /// All content is defined in the XAML; this class only loads it.
        /// </summary>
        public SynTIAPassByTripsDialog()
        {
            InitializeComponent();
        }
    }
}
