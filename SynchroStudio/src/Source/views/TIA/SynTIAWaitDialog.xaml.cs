using System.Windows;
using System.Windows.Controls;

namespace SynchroStudio.views.TIA
{
    /// <summary>
    /// Interaction logic for SynTIAWaitDialog.xaml
    /// </summary>
    public partial class SynTIAWaitDialog : Window
    {
        public SynTIAWaitDialog()
        {
            // All layout and behaviour come from the XAML loaded here.
            InitializeComponent();
        }
    }
}
