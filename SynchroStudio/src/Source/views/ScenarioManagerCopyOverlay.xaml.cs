/*
 * Shows the options for copying scenarios. The caller supplies the destination scenarios, and the
 * user picks some of them and ticks which kinds of data to copy. The Copy and Cancel buttons only
 * raise events, so listeners must then read the choices. The four copy flags and the selected
 * scenarios are read straight from the controls, so the control holds no state of its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DevExpress.Data;
using DevExpress.Mvvm;
using DevExpress.Mvvm.UI;
using DevExpress.Xpf.Ribbon;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Dialogs;
using System.Resources;
using static SynchroStudio.Common.Core.Logger;
using static SynchroStudio.Common.Core.Constants;
using SynchroStudio.Core;
using Syrolio.SynchroStudio.Common.Core;
using System.Data;
using DevExpress.Xpf.Printing;
using DevExpress.XtraReports.UI;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using SynchroStudio.Common.Core;
using SynchroStudio.Common.Network;

namespace SynchroStudio.views
{
    /// <summary>
    /// Interaction logic for ScenarioManagerCopyOverlay.xaml
    /// </summary>
    public partial class ScenarioManagerCopyOverlay : UserControl
    {
        /// <summary>
        /// This property can only be set. Each assignment resets the destination combo box and then
        /// binds it to the given list.
        /// </summary>
        public List<ScenarioItem> AvailableScenariosList
        {
            set
            {
                ccbDestScenarios.Clear();
                ccbDestScenarios.ItemsSource = value;
            }
        }

        public List<ScenarioItem> SelectedScenariosList
        {
            // Each read builds a new list. When nothing is selected the edit value is null and the
            // result is empty. Otherwise every selected object is cast to ScenarioItem.
            get
            {
                // a list of any selected scenarios
                return ccbDestScenarios.EditValue == null ? new List<ScenarioItem>() : ((List<object>)ccbDestScenarios.EditValue).Cast<ScenarioItem>().ToList();
            }
        }

        public bool CopyTimings
        {
            // IsChecked is nullable, so only true counts as checked. An unchecked box and an
            // indeterminate box both read as false, and the same holds for the three flags below.
            get => timingsCheckBox.IsChecked == true;
            set => timingsCheckBox.IsChecked = value;
        }

        public bool CopyVolumes
        {
            get => volumesCheckBox.IsChecked == true;
            set => volumesCheckBox.IsChecked = value;
        }

        public bool CopyNetworkSettings
        {
            get => networkSettingsCheckBox.IsChecked == true;
            set => networkSettingsCheckBox.IsChecked = value;
        }

        public bool CopyGeometry
        {
            get => geometryCheckBox.IsChecked == true;
            set => geometryCheckBox.IsChecked = value;
        }

        /// <summary>
        /// Raised by the Copy button with this overlay as the sender, so a listener can read the
        /// selections from it.
        /// </summary>
        public event EventHandler ScenarioCopy;
        /// <summary>
        /// Raised by the Cancel button with this overlay as the sender.
        /// </summary>
        public event EventHandler CancelScenarioCopy;

        public ScenarioManagerCopyOverlay()
        {
            InitializeComponent();
        }


        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // propogate this event to any listeners (like our detailed view model)
            CancelScenarioCopy?.Invoke(this, e);
        }

        private void CopyButton_Click(object sender, RoutedEventArgs e)
        {
            // propogate this event to any listeners (like our detailed view model)
            ScenarioCopy?.Invoke(this, e);
        }

        /// <summary>
        /// This runs on every visibility change of the copy button.
        /// </summary>
        private void copyButton_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // this should give our screen reader something to talk about when our dialog becomes visible
            copyButton.Focus();
        }
    }
}
