/*
 * Window that builds its controls and then points the embedded CefSharp browser at the given URI
 * to show a plot.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CefSharp;

namespace SynchroStudio.views.TIA
{
    /// <summary>
    /// Interaction logic for SynTIAPlotDialog.xaml
    /// </summary>
    public partial class SynTIAPlotDialog : Window
    {
        public SynTIAPlotDialog(Uri uri)
        {
            InitializeComponent();
            // The controls must exist before the browser can load, and the URI is passed to the
            // browser as a string.
            browser.Load(uri.ToString());
        }


    }
}
