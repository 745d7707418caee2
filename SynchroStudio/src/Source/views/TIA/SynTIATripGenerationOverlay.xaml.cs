/*
 * Overlay control for trip generation, which only builds the controls declared in its markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace SynchroStudio.views.TIA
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
