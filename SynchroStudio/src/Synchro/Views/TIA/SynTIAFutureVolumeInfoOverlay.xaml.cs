/*
 * Forwards the close button's click out of the overlay as an event that the hosting view can
 * handle.
 */
using System.Windows;
using System.Windows.Controls;

namespace SynchroStudio.Synchro.Views.TIA
{
    /// <summary>
    /// Interaction logic for SynTIAFutureVolumeInfoOverlay.xaml
    /// </summary>
    public partial class SynTIAFutureVolumeInfoOverlay : UserControl
    {
        public event RoutedEventHandler CloseOverlayClick;
        public SynTIAFutureVolumeInfoOverlay()
        {
            InitializeComponent();
        }

        private void CloseClick(object sender, RoutedEventArgs e)
        {
            // Raised with the overlay as sender and the original event args; with no subscribers
            // the click does nothing.
            CloseOverlayClick?.Invoke(this, e);
        }
    }
}
