/*
 * Shows per-approach bicycle-lane inputs for the current node in a grid, writes edits back into
 * the network model and reruns the bicycle calculation. FormCreate builds the grid view model,
 * inserts five width rows at fixed positions and creates a child node form whose HCM6thBicycle
 * object every column view model is later pointed at. SetNodeApproachProject makes one column for
 * each approach the node has, then, for a signal, reads its bike parameters and refreshes.
 * DataChanged writes an edited column into its approach inside a transaction and recalculates.
 * UpdateData rebuilds the rows when the unit system has changed, reruns DataChanged and rebinds
 * the grid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Docking;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudio.Graphics; // CoreSignal
using SynchroStudio.Synchro.Views;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudio.Synchro.ViewModels.HCM6TH;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM;

namespace SynchroStudio.Synchro.Views.HCM6TH
{
  /// <summary>
  /// Interaction logic for HCM6thBicycleForm.xaml
  /// </summary>
  public partial class HCM6thBicycleForm : PropertyForm
  {
    /// <summary>
    /// Grid row positions for the inserted rows: 3, 5, 6, 7 and 8. Slot 4 holds whichever existing
    /// row sits there after the first insert.
    /// </summary>
    public const int HCM6thRowCrossStreetWidthIndex = 3;
    public const int HCM6thRowThroughLaneWidthIndex = HCM6thRowCrossStreetWidthIndex + 2;
    public const int HCM6thRowBicycleLaneWidthIndex = HCM6thRowThroughLaneWidthIndex + 1;
    public const int HCM6thRowStripedParkingWidthIndex = HCM6thRowBicycleLaneWidthIndex + 1;
    public const int HCM6thRowPavedShoulderWidthIndex = HCM6thRowStripedParkingWidthIndex + 1;

    public HCM6thBicycleNodeForm mHCM6thBicycleNodeForm;
    /// <summary>
    /// Holds only the rows this code inserted, so they can be removed on a unit change without
    /// touching rows defined elsewhere.
    /// </summary>
    private List<SynchroGridRow> _codeCreatedRows = new List<SynchroGridRow>();

    /// <summary>
    /// Unit system the rows were built for; UpdateData compares it with the network's to decide
    /// whether to rebuild them.
    /// </summary>
    internal bool mIsMetric;

    public HCM6thBicycleForm()
    {
      InitializeComponent();
    }

    public void FormCreate(object Sender, EventArgs e)
    {
      base.FormCreate(Sender, e);

      // Property changes in the column view models are routed to DataChanged.
      PropertyFormViewModel = new SynchroGridPropViewModel<HCM6thBicycleViewModel, PropFormGroupViewModel>(this, new PropertyChangedEventHandler(DataChanged));
      PropFormProject = (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject; 
      // A node id of 0 makes SaveData return early and DataChanged find no node.
      PropFormNodeId = 0;
      PropFormApproachId = 0;

      SetupGrid(PropertyGrid, false);

      SetHCM6thBicycleRows();

      // The child form owns the shared HCM6thBicycle object that results are read into and
      // calculated on.
      mHCM6thBicycleNodeForm = new HCM6thBicycleNodeForm();
      mHCM6thBicycleNodeForm.SetOwnerForm(this, ChildFormContainer);
      mHCM6thBicycleNodeForm.HorizontalAlignment = HorizontalAlignment.Left;
      mHCM6thBicycleNodeForm.Focus();
      mHCM6thBicycleNodeForm.Visibility = System.Windows.Visibility.Visible;
    }

    /// <summary>
    /// Entering the grid commits any pending edits first.
    /// </summary>
    public void PropEnterGrid(object Sender) { SaveData(); } 
    
    public void SetHCM6thBicycleRows()
    {
      // add proper cell types to rows
      SynchroGridRow Row = null;

      mIsMetric = ((CoreNetwork)PropFormProject.ActiveNetwork).mIsMetric;
      string Units = (mIsMetric == true) ? " (meters)" : " (feet)";
      string UnitLabel = (mIsMetric == true) ? " (m)" : " (ft)";
      // Metric values show 2 decimals and feet show 1, for example 3.65 m against 12.0 ft.
      int DecPlaces = mIsMetric == true ? 2 : 1;

      // insert new rows for HCM6.0 Bicycle Capacity
      Row = new OverridableSynchroGridRow
      {
        FieldName = "CrossStreetWidth",
        MinValue = 0,
        MaxValue = 9000,
        DecimalPlaces = DecPlaces,
        RowLabel = "Cross Street Width" + UnitLabel,
        RowTooltip = "Editable: Curb to Curb Width of the Cross Street" + Units,
        Foreground = Resources["SynchroDataBlueColor"] as Brush
      };
      // Rows go in in ascending index order. Each later index already counts the rows inserted
      // before it, so the order must not change.
      PropertyGrid.Rows.Insert(HCM6thRowCrossStreetWidthIndex, Row);
      _codeCreatedRows.Add(Row);

      // Read-only, so the grid shows the through lane width but does not edit it.
      Row = new DecimalSynchroGridRow
      {
        FieldName = "ThroughLaneWidth",
        IsReadOnly = true,
        MinValue = 0,
        MaxValue = 1000,
        DecimalPlaces = DecPlaces,
        RowLabel = "Through Lane Width" + UnitLabel,
        RowTooltip = "Editable: Width of the Outside Through Lane" + Units,
        Foreground = Resources["SynchroDataBlueColor"] as Brush
      };

      PropertyGrid.Rows.Insert(HCM6thRowThroughLaneWidthIndex, Row);
      _codeCreatedRows.Add(Row);

      Row = new DecimalSynchroGridRow
      {
        FieldName = "BicycleLaneWidth",
        MinValue = 0,
        MaxValue = 255,
        DecimalPlaces = DecPlaces,
        RowLabel = "Bicycle Lane Width" + UnitLabel,
        RowTooltip = "Editable: Width of the Bicycle Lane, 0.0 If Bicycle Lane Not Provided" + Units
      };

      PropertyGrid.Rows.Insert(HCM6thRowBicycleLaneWidthIndex, Row);
      _codeCreatedRows.Add(Row);

      Row = new DecimalSynchroGridRow
      {
        FieldName = "StripedParkingWidth",
        MinValue = 0,
        MaxValue = 1000,
        DecimalPlaces = DecPlaces,
        RowLabel = "Striped Parking Lane Width" + UnitLabel,
        RowTooltip = "Editable: Striped Parking Lane Width" + Units
      };

      PropertyGrid.Rows.Insert(HCM6thRowStripedParkingWidthIndex, Row);
      _codeCreatedRows.Add(Row);

      Row = new DecimalSynchroGridRow
      {
        FieldName = "PavedShoulderWidth",
        MinValue = 0,
        MaxValue = 255,
        DecimalPlaces = DecPlaces,
        RowLabel = "Paved Shoulder Width" + UnitLabel,
        RowTooltip = "Editable: Width of Paved Outside Shoulder" + Units
      };
      
      PropertyGrid.Rows.Insert(HCM6thRowPavedShoulderWidthIndex, Row);
      _codeCreatedRows.Add(Row);
    }

    private void RemoveHCM6thBicycleRows()
    {
      foreach (SynchroGridRow row in _codeCreatedRows)
      {
        // Handlers are detached before the row leaves the grid.
        row.ClearEvents();
        PropertyGrid.Rows.Remove(row);
      }
      // Emptying the list stops a later rebuild from trying to remove rows that are already gone.
      _codeCreatedRows.Clear();
    }

    public void EditsMouseDown(object Sender, MouseButtonEventArgs e)
    {
      // Selects the whole text on mouse down, so typing replaces the value.
      TextBox FormXXX = (TextBox)Sender;
      FormXXX.SelectionStart = 0;
      FormXXX.SelectionLength = FormXXX.Text.Length;
    }

    /// <summary>
    /// Empty override: the base class key-up handling is not run.
    /// </summary>
    protected override void OnKeyUp(KeyEventArgs e)
    {
    }

    public void SB4Click(object Sender, RoutedEventArgs e)
    {
      // Takes the third character of the button name ("SB4" gives "4"), converts it with dVal and
      // navigates with it.
      GotoD(GrapHelpUnitUnit.dVal(((Control)Sender).Name[2].ToString()));
    }

    public void CloseBoxClick(object Sender, RoutedEventArgs e)
    {
      SynMainFrmModel.frmSynchroMain.OpenMapView();
    }

    public void HCM6thModeTabControlChange(object sender, RoutedEventArgs e)
    {
      // Switches to the vehicle or pedestrian form. Any other sender does nothing.
      if (sender == VehicleModeTab)
        SynMainFrmModel.frmSynchroMain.DoShowPropForm(eChildWindow.cwHCM6thVehicleForm);
      else if (sender == PedestrianModeTab)
        SynMainFrmModel.frmSynchroMain.DoShowPropForm(eChildWindow.cwHCM6thPedForm);
    }

    public void FormShow(object Sender, DependencyPropertyChangedEventArgs e)
    {
      // Both other mode tabs are unchecked whenever this form's visibility changes.
      VehicleModeTab.IsChecked = false;
      PedestrianModeTab.IsChecked = false;
    }

    //- Support Methods    

    public override string SetNodeApproachProject(int node_id, int approach_id, SynProject project)
    {
      string tRet = string.Empty;
      int approachId;
      int localIndex = 0;

      mHCM6thBicycleNodeForm.SetPropFormNodeId(node_id);

      // Column indices 1 to 9 are mapped to approach ids, and only approaches that exist get a
      // column. localIndex packs them: if only indices 2 and 5 exist, they take columns 0 and 1.
      for (int index = 1; index <= 9; index++)
      {
        approachId = GrapHelpUnitUnit.ReportColumnApproachId(index);
        // A missing node gives null through ?. here, so no column is set up.
        if (((CoreNetwork)PropFormProject.ActiveNetwork).NetNode(node_id)?.GetApproach(approachId) != null)
        {
          this.PropertyFormViewModel.SetupColumn(
            localIndex, 
            ((CoreNetwork)PropFormProject.ActiveNetwork).NetNode(node_id),
            approachId, 
            DirectionEnum.LN_NONE, 
            GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[approachId - 1], 
            -1);

            (PropertyFormViewModel.ItemsSource[localIndex] as HCM6thBicycleViewModel).HCM6thBicycle = mHCM6thBicycleNodeForm.HCM6thBicycle;
            localIndex++;
        }
      }

      // Drops columns beyond localIndex that are left over from a previously shown node.
      PropertyFormViewModel.RemoveUnusedColumns(localIndex, 0);

      base.SetNodeApproachProject(node_id, approach_id, project);
      DoDisableUneededButtons();
      // PropFormNodeId is checked after the base call. For node 0 or a non-signal node the method
      // returns an empty string without reading parameters or refreshing.
      if (PropFormNodeId > 0)
      {
        if (!(((CoreNetwork)PropFormProject.ActiveNetwork).NetNode(PropFormNodeId) is CoreSignal))
        {
          return tRet;
        }
      }
      else
      {
        return tRet;
      }
      CoreSignal newSignal = ((CoreSignal)((CoreNetwork)PropFormProject.ActiveNetwork).NetNode(PropFormNodeId));
      mHCM6thBicycleNodeForm.SetLocalI(PropFormNodeId);
      // Parameters are read into the shared object before the child form and this grid refresh
      // from it.
      mHCM6thBicycleNodeForm.HCM6thBicycle.ReadBikeParameters(newSignal);
      mHCM6thBicycleNodeForm.UpdateData();

      UpdateData();

      return tRet;
    }

    public override void SaveData()
    {
      // With no node selected there is nothing to save.
      if (PropFormNodeId == 0)
      {
        return;
      }

      base.SaveData();

      // The child form is saved only while it is shown.
      if (mHCM6thBicycleNodeForm.Visibility == Visibility.Visible)
      {
        mHCM6thBicycleNodeForm.SaveData();
      }
    }

    public override void FormKeyDown(object Sender, KeyEventArgs e)
    {
      Key checkedKey = e.Key;
      switch (e.Key)
      {
        // Ctrl+Enter saves and consumes the key. A plain Enter is passed on as Tab to move to the
        // next cell.
        case Key.Return:
          if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
          {
            SaveData();
            e.Handled = true;
            return;
          }
          checkedKey = Key.Tab;
          break;
        // F9 toggles focus between this grid and the child form's sheet. The child sheet gets
        // focus only when the child form is visible.
        case Key.F9:
          if (PropertyGrid.IsFocused)
          {
            if (mHCM6thBicycleNodeForm.Visibility == Visibility.Visible)
              mHCM6thBicycleNodeForm.GetPropSheet().Focus();
          }
          else
            PropertyGrid.Focus();
          break;
      }

      // A new event args object lets Return be replaced by Tab; all other keys are forwarded as
      // they came.
      base.FormKeyDown(Sender, new KeyEventArgs(e.KeyboardDevice, e.InputSource, e.Timestamp, checkedKey));
    }

    public override void DataChanged(object sender, PropertyChangedEventArgs e)
    {
      // Cell edits arrive with a column view model as sender. UpdateData passes the form itself,
      // so the cast yields null, the write is skipped and only the recalculation runs.
      HCM6thBicycleViewModel backupData = sender as HCM6thBicycleViewModel;
      // get bicycle list from node to update the changes from backupData

      CoreNode node = ((CoreNetwork)PropFormProject.ActiveNetwork).NetNode(PropFormNodeId);
      if (node == null)
        return;

      if (!(((CoreNetwork)PropFormProject.ActiveNetwork).NetNode(PropFormNodeId) is CoreSignal))
        return;

      CoreSignal newSignal = ((CoreSignal)((CoreNetwork)PropFormProject.ActiveNetwork).NetNode(PropFormNodeId));

      if (backupData != null)
      {
        CoreApproach tLink = newSignal.GetApproach(backupData.ApproachId);
        // An approach missing from the signal ends the method before any recalculation.
        if (tLink == null)
          return;

        ((CoreNetwork)PropFormProject.ActiveNetwork).BeginTrans(true);
        // The undo snapshot is taken inside the transaction, before the approach is changed.
        newSignal.SaveForUndo();

        backupData.HCM6thBicycle.WriteBikeLaneParameters(tLink);
        // Flags the node as having a bicycle change.
        newSignal.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.NODE_CHANGE_BICYCLE });

        ((CoreNetwork)PropFormProject.ActiveNetwork).EndTrans();
        // The integrity check runs after the transaction has closed.
        SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
      }

      // Recalculation runs only for an existing signal node; node 0 or a non-signal returns here.
      if (PropFormNodeId > 0)
        if (((CoreNetwork)PropFormProject.ActiveNetwork).NetNode(PropFormNodeId) is CoreSignal)
          newSignal = ((CoreSignal)((CoreNetwork)PropFormProject.ActiveNetwork).NetNode(PropFormNodeId));
        else
          return;
      else
        return;

      ((HCM_BicycleBase)mHCM6thBicycleNodeForm.HCM6thBicycle).CalculateHCMBicycle(newSignal);
    }

     public override void UpdateData()
    {
      // Rows are rebuilt only when the units have switched. Removing before adding keeps the five
      // rows from being inserted twice.
      if (mIsMetric != ((CoreNetwork)PropFormProject.ActiveNetwork).mIsMetric)
      {
        RemoveHCM6thBicycleRows();
        SetHCM6thBicycleRows();
      }

      try
      {
        // Any exception from the write or recalculation is reported, and the rest of the refresh
        // still runs.
        DataChanged(this, null);
      }
      catch (Exception exception)
      {
        CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, exception.Message, "HCM6thBicycleForm.UpdateData", TExceptionLevel.elError);
      }

      // For a non-signal node the as cast passes null to ReadBikeParameters.
      mHCM6thBicycleNodeForm.HCM6thBicycle.ReadBikeParameters(((CoreNetwork)PropFormProject.ActiveNetwork).NetNode(PropFormNodeId) as CoreSignal);

      // Rebinds the grid so that columns added or removed by SetNodeApproachProject appear.
      PropertyGrid.ItemsSource            = PropertyFormViewModel.ItemsSource;
      PropertyGrid.GroupItemsSource       = PropertyFormViewModel.GroupItemsSource;

      PropertyFormViewModel.Refresh();
      
      PropertyGrid.RefreshCellStyles();

      // The child form refreshes only while it is shown.
      if (mHCM6thBicycleNodeForm.Visibility == Visibility.Visible)
      {
        mHCM6thBicycleNodeForm.UpdateData();
      }
    }

    protected override eChildWindow PropFormType() 
    {
      // Identifies this form to the main window as the HCM 6th bicycle form.
      return eChildWindow.cwHCM6thBicycleForm;
    }

    void DoDisableUneededButtons()
    {
      ((Control)Panel1.FindName("SB0")).Visibility = System.Windows.Visibility.Hidden;
      Control Control = (Control)Panel1.FindName("SB4");

      // Hides SB0 and the button for every mapped approach except id 5, whose button stays
      // visible.
      for (int i = 1; i <= 9; i++)
      {
        int approachIndex = GrapHelpUnitUnit.ReportColumnApproachId(i);
        if (approachIndex != 5)
        {
          string approachName = GrapHelpUnitUnit.dStr(approachIndex);
          ((Control)Panel1.FindName("SB" + approachName)).Visibility = System.Windows.Visibility.Hidden;
        }
      }
    }
  }
}
