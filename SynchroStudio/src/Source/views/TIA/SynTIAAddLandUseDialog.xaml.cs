/*
 * Window for adding a land use, which only builds the controls declared in its markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace SynchroStudio.views.TIA
{
    /// <summary>
    /// Interaction logic for SynTIAAddLandUseDialog.xaml
    /// </summary>
    public partial class SynTIAAddLandUseDialog : Window
    {
        public SynTIAAddLandUseDialog()
        {
            InitializeComponent();
        }
    }
}
