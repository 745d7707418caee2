/*
 * User control whose content comes entirely from its XAML; the constructor only loads it.
 */
using System.Windows.Controls;

namespace SynchroStudio.Synchro.Views.TIA
{
    /// <summary>
    /// Interaction logic for SynTIATripGenerationOverlay.xaml
    /// </summary>
    public partial class SynTIATripGenerationOverlay : UserControl
    {
        public SynTIATripGenerationOverlay()
        {
            InitializeComponent();
        }
    }
}
