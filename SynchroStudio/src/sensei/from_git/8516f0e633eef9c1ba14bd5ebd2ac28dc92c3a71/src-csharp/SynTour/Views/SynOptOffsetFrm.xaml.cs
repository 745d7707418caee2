/*
 * A WPF dialog that collects settings for a network offset optimization and runs it. Show loads
 * the zone list and the saved registry choices, then opens the window modally. The start handler
 * saves those choices and checks the license. It then runs SynNetwork.OptimizeOffsets on a
 * progress window's worker, using pass parameters taken from the CommonConstants offset tables at
 * the slider position. TrackBar1Change rewrites the pass labels from the same tables, so optSpd
 * ties the display to the run.
 */
using Microsoft.Win32;
using SynchroStudio.Common.SupportClasses;
// using SynchroStudio.Common.ViewModels; (no such namespace)
using SynchroStudio.Synchro.ViewModels;
using SynchroStudioCore;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
// using SynchroStudioCore.IO.Iterator.Excel; (no such namespace)
// using SynchroStudioCore.IO.Iterator.SimFile; (no such namespace)
// using SynchroStudioCore.IO.Iterator.Tmc; (no such namespace)
// using SynchroStudioCore.IO.SynFile; (no such namespace)
// using SynchroStudioCore.IO.UserSettings; (no such namespace)
using SynchroStudioCore.Models.V12.Core;
// using SynchroStudioCore.Models.V12.Methods; (no such namespace)
// using SynchroStudioCore.PCE.Converters; (no such namespace)
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Constants;
// using SynchroStudioCore.Synchro.Messages; (no such namespace)
// using SynchroStudioCore.TDF; (no such namespace)
using SynchroStudioPresentation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.Eventing.Reader;
using System.IO.Packaging;
// using System.Runtime.Remoting.Messaging; (no such namespace)
using System.Security.Permissions;
using System.Security.Policy;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
// using TimePeriodData; (no such namespace)

namespace SynchroStudio.Synchro.Views
{
  /// <summary>
  /// Interaction logic for SynOptOffsetFrm.xaml
  /// </summary>
  public partial class SynOptOffsetFrm : Window
  {
    public SynOptOffsetFrm()
    {
      this.InitializeComponent();
    }

    /// <summary>
    /// Saves the controls before the license check, so the choices are kept in the registry even
    /// when the run is refused.
    /// </summary>
    public void StartBtnClick(object Sender, RoutedEventArgs e)
    {      
      this.SaveCtls();
      if (CommonLicensingUnit.NotAllowedForVersionMessage(true))
      {
        return;
      }
      try
      {
        // Reads the checkbox before the worker starts, because WPF controls belong to the UI
        // thread.
        bool isLdLg = LdLgChk.IsChecked.GetValueOrDefault();
        SynErrorMemoFrm errorWindow = SynErrorMemoFrm.InitErrorCheckWindow(this, "Synchro Optimization: Errors and Warnings", "", true);
        bool bMemo = false;
        // The delegate gets its worker from the sender argument and sets the captured bMemo flag,
        // which is tested after RunInDialog returns.
        SynProgressWindow w = new SynProgressWindow((sender, args) =>
        {
          BackgroundWorker worker = sender as BackgroundWorker;
          SynProject prj = this.net.project as SynProject;

          // Every pass parameter comes from the same optSpd index, and bit 1 of optOptions turns
          // split optimization on. The zone is a zone name or "%any%" for the whole network, as
          // set in SaveCtls.
          bMemo = this.net.OptimizeOffsets(worker, errorWindow.ErrorCheck, new SynchroStudioCore.Synchro.Models.Optimization.OptimizeOffsetsSettings
          {
            IsLdLg = isLdLg,
            OptimizeSplits = (optOptions & 1) == 1,
            Pass1LdLg = CommonConstants.OffsetsPass1LdLg[optSpd],
            Pass1Step = CommonConstants.OffsetsPass1step[optSpd],
            Pass2CF = CommonConstants.OffsetsPass2CF[optSpd],
            Pass3LdLg = CommonConstants.OffsetsPass3LdLg[optSpd],
            Pass3Step = CommonConstants.OffsetsPass3step[optSpd],
            Pass4CF = CommonConstants.OffsetsPass4CF[optSpd],
            Pass5LdLg = CommonConstants.OffsetsPass5LdLg[optSpd],
            Pass5Step = CommonConstants.OffsetsPass5step[optSpd],
            Zone = this.curZone
          });
          // On cancel, one undo step is rolled back, when one exists, to revert the project
          // changes from the partial run.
          if (worker.CancellationPending && prj.UndoManager.CanUndo())
          {
            prj.UndoManager.PerformUndo();
          }
        });

        w.Owner = Application.Current.MainWindow;
        Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
        w.RunInDialog();
        // A true result from the optimizer brings the error and warning memo window to the front.
        if (bMemo)
          SynErrorMemoFrm.ErrorMemoWnd.Focus();
      }
      finally
      {
        // Clears the wait cursor in the finally block, so it is restored even if the run throws.
        Mouse.OverrideCursor = null;
      }
      this.DialogResult = true;
      this.Close();
    }

    public void TrackBar1Change(object Sender, RoutedPropertyChangedEventArgs<double> e)
    {
      // Also called from Show with a null event argument, so this handler must not use e.
      this.optSpd = (int)this.TrackBar1.Value;
      // A zero step or CF in the table hides that pass's label. Hidden, unlike Collapsed, keeps
      // the label's layout space.
      this.pass1.Visibility = CommonConstants.OffsetsPass1step[optSpd] > 0 ? Visibility.Visible : Visibility.Hidden;
      this.pass1.Content = ("Pass 1, offset");
      if (CommonConstants.OffsetsPass1LdLg[optSpd])
      {
        this.pass1.Content = this.pass1.Content.ToString() + " and l/l optimization";
      }
      this.pass1.Content = this.pass1.Content.ToString() + ", step " + GrapHelpUnitUnit.dStr(CommonConstants.OffsetsPass1step[optSpd] / 10);
      this.pass2.Visibility = CommonConstants.OffsetsPass2CF[optSpd] > 0 ? Visibility.Visible : Visibility.Hidden;
      // The pass 2 label shows the pass 1 step value, and its CF figure is fixed text.
      this.pass2.Content = "Pass 2, clustering offset optimization, step " + GrapHelpUnitUnit.dStr(CommonConstants.OffsetsPass1step[optSpd] / 10) + ", CF 90";
      this.pass3.Visibility = CommonConstants.OffsetsPass3step[optSpd] > 0 ? Visibility.Visible : Visibility.Hidden;
      this.pass3.Content = ("Pass 3, offset");
      if (CommonConstants.OffsetsPass3LdLg[optSpd])
      {
        this.pass3.Content = this.pass3.Content.ToString() + " and l/l optimization";
      }
      this.pass3.Content = this.pass3.Content.ToString() + ", step " + GrapHelpUnitUnit.dStr(CommonConstants.OffsetsPass3step[optSpd] / 10);
      this.pass4.Visibility = CommonConstants.OffsetsPass4CF[optSpd] > 0 ? Visibility.Visible : Visibility.Hidden;
      // The pass 4 label shows the pass 3 step value.
      this.pass4.Content = "Pass 4, clustering offset optimization, step " + GrapHelpUnitUnit.dStr(CommonConstants.OffsetsPass3step[optSpd] / 10) + ", CF 70";
      this.pass5.Visibility = CommonConstants.OffsetsPass5step[optSpd] > 0 ? Visibility.Visible : Visibility.Hidden;
      this.pass5.Content = ("Pass 5, offset");
      if (CommonConstants.OffsetsPass5LdLg[optSpd])
      {
        this.pass5.Content = this.pass5.Content.ToString() + " and l/l optimization";
      }
      this.pass5.Content = this.pass5.Content.ToString() + ", step " + GrapHelpUnitUnit.dStr(CommonConstants.OffsetsPass5step[optSpd] / 10);
    }

    private void SaveCtls()
    {
      // Packs the options as bit flags: 1 when the second or a later split option is chosen, 4
      // when l/l is checked. For example, index 1 with l/l checked gives 5.
      int optSplitIndex = 
        SplitOpt.GetRadioSelectedIndex();
      int choice = 0;
      if (optSplitIndex > 0)
      {
        choice = 1;
      }

      if (LdLgChk.IsChecked.GetValueOrDefault())
      {
        choice = choice + 4;
      }

      this.optOptions = choice;
      this.optSpd = (int)this.TrackBar1.Value;
      // The null-conditional calls skip the registry writes when a key cannot be created.
      using (RegistryKey MyKey = Registry.CurrentUser.CreateSubKey(SynConstants.INISect)?.CreateSubKey(GrapHelpUnitUnit.REGKEY_OPTIMIZE50))
      {
        MyKey?.SetValue(GrapHelpUnitUnit.REGKEY_OPTIMIZE50_OPTLVL, this.optSpd);
        MyKey?.SetValue(GrapHelpUnitUnit.REGKEY_OPTIMIZE50_OPTIONS, optOptions);
        MyKey?.SetValue(GrapHelpUnitUnit.REGKEY_OPTIMIZE50_USEWGT, rbWeight.IsChecked.Value);
      }

      // curZone feeds the optimizer's Zone setting. mNetworkCurZone is kept on the network, and
      // Show reads it on the next open to choose between the zone and network radio buttons.
      if (this.ZoneRad.IsChecked.GetValueOrDefault())
      {
        this.curZone = this.ZoneList.Text;
      }
      else
      {
        this.curZone = "%any%";
      }
      if (this.ZoneRad.IsChecked.GetValueOrDefault())
      {
        this.net.mNetworkCurZone = this.ZoneList.Text;
      }
      else
      {
        this.net.mNetworkCurZone = string.Empty;
      }

      SynchroDesktopSession.ProjectModel.DatabaseSynOpt.UseOffsetWeight = rbWeight.IsChecked.Value;
    }

    /// <summary>
    /// Needs to run before StartBtnClick, since it sets net. It resets the offset weight to
    /// unweighted before reading the registry value.
    /// </summary>
    public void Show(SynNetwork a_net)
    {
      this.net = a_net;
      SynchroDesktopSession.ProjectModel.DatabaseSynOpt.UseOffsetWeight = false;
      this.rbNoWeight.IsChecked = true;
      // The zone sort is cleared while ListZones fills the combo box, then an ascending sort on
      // the item itself is added.
      this.ZoneList.Items.SortDescriptions.Clear();
      net.ListZones(this.ZoneList);
      this.ZoneList.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("", System.ComponentModel.ListSortDirection.Ascending));
      this.ZoneList.Text = this.net.mNetworkCurZone;
      if (this.net.mNetworkCurZone != string.Empty)
      {
        this.ZoneRad.IsChecked = true;
      }
      else
      {
        this.NetRad.IsChecked = true;
      }
      using (RegistryKey MyKey = Registry.CurrentUser.CreateSubKey(SynConstants.INISect)?.CreateSubKey(GrapHelpUnitUnit.REGKEY_OPTIMIZE50))
      {
        // With no stored value the default is 12, which has bit 4 set and bit 1 clear: l/l is
        // checked and the split option is left unchanged.
        int options = (int)MyKey?.GetValue("OPTIONS", 12);

        if ((options & 1) == 1)
        {
          SplitOpt.SetRadioSelectedIndex(1);
        }
        if ((options & 4) == 4)
        {
          this.LdLgChk.IsChecked = true;
        }
        this.TrackBar1.Value = Convert.ToDouble(MyKey?.GetValue("OptLevel", 2));
        // Refreshes the pass labels for the loaded level, because setting Value from code may not
        // raise the change handler when the value stays the same.
        this.TrackBar1Change(this, null);
        this.rbWeight.IsChecked = DelphiFunctions.checkIfBool(MyKey?.GetValue("UseWeight", false).ToString());
      }

      SynchroDesktopSession.ProjectModel.DatabaseSynOpt.UseOffsetWeight = rbWeight.IsChecked.Value;

      // Blocks until the dialog closes, then saves the controls again, whether the run was started
      // or the window was cancelled.
      this.ShowDialog();
      this.SaveCtls();
      this.Close();
    }

    /// <summary>
    /// The zone passed to the optimizer. It holds the selected zone name or "%any%".
    /// </summary>
    internal string curZone = string.Empty;
    internal SynNetwork net;
    /// <summary>
    /// Bit flags built in SaveCtls: 1 means optimize splits, 4 means l/l.
    /// </summary>
    internal int optOptions;
    /// <summary>
    /// The slider position, used as the index into every CommonConstants offset pass table.
    /// </summary>
    internal int optSpd;
  }
}
