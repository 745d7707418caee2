/*
 * A plain wait window with no logic of its own. FormCreate does nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudio.Common.SupportClasses;


namespace SynchroStudio.Synchro.Views
{
    /// <summary>
    /// Interaction logic for SynWaitLoaderTransleucentForm.xaml
    /// </summary>
    public partial class TfrmWait : Window
    {
        #region Methods

        public TfrmWait()
        {
            InitializeComponent();
        }

        public void FormCreate(Object Sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Only changes visibility and does not call Show, so the window must already exist as a
        /// shown window for this to display it.
        /// </summary>
        public void ShowWait()
        {
            this.Visibility = Visibility.Visible;
        }
        #endregion
    }
}
