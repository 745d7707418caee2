/*
 * Overlay for copying one scenario into others. The host fills a multi-select combo box through
 * AvailableScenariosList and reads the picks back through SelectedScenariosList. Four check boxes
 * choose what gets copied. The Copy and Cancel buttons only raise ScenarioCopy or
 * CancelScenarioCopy, so the host does the actual copying. Each time the overlay loads, the check
 * boxes in grid row 3 are cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
// using SynchroStudio.Common.SupportClasses.Globalization;

namespace SynchroStudio.Synchro.Views.Scenario
{
  public partial class ScenarioManagerCopyOverlay : UserControl
  {
    public Guid SourceScenarioId { get; set; }
    /// <summary>
    /// Write-only: the editor is cleared before the new items source is assigned, so earlier
    /// choices do not carry over.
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
      get
      {
        // The editor's value is read as a list of ScenarioItem objects; when nothing is chosen the
        // value is null and an empty list is returned.
        if (ccbDestScenarios.EditValue != null)
          return ((IEnumerable<object>) (List<object>) ccbDestScenarios.EditValue).Cast<ScenarioItem>().ToList<ScenarioItem>();
        return new List<ScenarioItem>();
      }
    }

    public bool CopyTimings
    {
      // An unchecked or indeterminate (null) box reads as false; the same holds for the other copy
      // options.
      get => this.timingsCheckBox.IsChecked.GetValueOrDefault();
      set => this.timingsCheckBox.IsChecked = new bool?(value);
    }

    public bool CopyVolumes
    {
      get => this.volumesCheckBox.IsChecked.GetValueOrDefault();
      set => this.volumesCheckBox.IsChecked = new bool?(value);
    }

    public bool CopyNetworkSettings
    {
      get => this.networkSettingsCheckBox.IsChecked.GetValueOrDefault();
      set => this.networkSettingsCheckBox.IsChecked = new bool?(value);
    }

    public bool CopyGeometry
    {
      get => this.geometryCheckBox.IsChecked.GetValueOrDefault();
      set => this.geometryCheckBox.IsChecked = new bool?(value);
    }

    public event EventHandler ScenarioCopy;

    public event EventHandler CancelScenarioCopy;

    public ScenarioManagerCopyOverlay()
    {
      this.InitializeComponent();
      // Loaded can fire each time the overlay enters the visual tree, so the check boxes are reset
      // on every showing, not just once.
      this.Loaded += (RoutedEventHandler) ((s, e) => this.ResetCheckBoxes());
    }

    private void ResetCheckBoxes()
    {
      foreach (UIElement child in this.copyGrid.Children)
      {
        // Only check boxes placed in grid row 3 are cleared; any others keep their state.
        if (child is CheckBox checkBox && Grid.GetRow((UIElement) checkBox) == 3)
          checkBox.IsChecked = new bool?(false);
      }
    }

    private void CancelButton_Click(object sender, RoutedEventArgs e)
    {
      // The handler is copied to a local before the null check so an unsubscribe between the check
      // and the call cannot leave it null.
      EventHandler scenarioCopy = this.CancelScenarioCopy;
      if (scenarioCopy == null)
        return;
      scenarioCopy((object) this, (EventArgs) e);
    }

    private void CopyButton_Click(object sender, RoutedEventArgs e)
    {
      EventHandler scenarioCopy = this.ScenarioCopy;
      if (scenarioCopy == null)
        return;
      scenarioCopy((object) this, (EventArgs) e);
    }

    private void copyButton_IsVisibleChanged(
      object sender,
      DependencyPropertyChangedEventArgs e)
    {
      // Runs on both show and hide, moving keyboard focus to the Copy button whenever its
      // visibility changes.
      this.copyButton.Focus();
    }
  }
}
