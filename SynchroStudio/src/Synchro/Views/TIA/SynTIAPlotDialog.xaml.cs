/*
 * Shows the page at a given URI in a browser control and disposes that control when the window
 * closes.
 */
using System;
using System.Windows;

namespace SynchroStudio.Synchro.Views.TIA
{
    public partial class SynTIAPlotDialog : Window
    {
        public SynTIAPlotDialog(Uri uri)
        {
            InitializeComponent();
            browser.Source = uri;
        }

        void WindowClosed(object sender, EventArgs e)
        {
            // Runs the disposal on the window's UI thread; ?. skips it when browser is null.
            Dispatcher.Invoke(() =>
            {
                browser?.Dispose();
            });

        }
    }
}
