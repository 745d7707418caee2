/*
 * Drives a property-grid form for one intersection node, showing HCM 7th all-way-stop-control
 * results next to editable X/Y/Z coordinates. FormCreate must run first: it builds the single view
 * model, wraps it in a one-item collection that becomes the grid's source, subscribes DataChanged
 * to its property changes and inserts the code-built rows. FormPrepare, SetIMulti and
 * SetNodeApproachProject choose the node (or a multi-node selection) and then call UpdateData,
 * which rebuilds the unit-dependent rows when the network's metric setting has changed and
 * refreshes the grid. Each view-model property change runs DataChanged, which recomputes the AWSC
 * results through ComputeAWSCHCMData and then recalculates network values for the node.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudio.Synchro.ViewModels.HCM7TH;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.DllSupportClasses;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Pointers;
using RoundType = SynchroStudio.Common.UI.Controls.RoundType;

namespace SynchroStudio.Synchro.Views.HCM7TH
{
  public partial class HCM7thAWSCNodeForm : PropertyForm
  {
    /// <summary>
    /// Positions in PropertyGrid.Rows for the rows built in SetHCM7thAWSCNodeRows; they are
    /// inserted in ascending order, so each lands at its own index and shifts the rows already in
    /// the grid down.
    /// </summary>
    public const int HCM7thRowXCoordinateIndex = 2;
    public const int HCM7thRowYCoordinateIndex = 3;
    public const int HCM7thRowZCoordinateIndex = 4;
    public const int HCM7thRowHCMNodeCtrlTypeIndex = 8;
    public const int HCM7thRowHCMNodeDelayIndex = 9;
    public const int HCM7thRowHCMNodeLOSIndex = 10;
    public const int HCM7thRowAnalysisPeriodIndex = 11;
    /// <summary>
    /// Unit system the coordinate rows were last built for; UpdateData compares it with the network
    /// to decide whether the rows must be rebuilt.
    /// </summary>
    private bool _bMetric;
    /// <summary>
    /// Holds only viewModel and is assigned as the grid's ItemsSource, so the grid shows a single
    /// data column.
    /// </summary>
    protected ObservableCollection<HCM7thAWSCNodeViewModel> viewModelItems;
    protected HCM7thAWSCNodeViewModel viewModel;

    public override SynProject PropFormProject
    {
      get => this.viewModel.Project;
      set => this.viewModel.Project = value;
    }

    public override int PropFormNodeId
    {
      get => this.viewModel.NodeId;
      // Resolves the id through the project's active network, so Project must already be set
      // before this setter is used.
      set => this.viewModel.Node = ((CoreNetwork) this.viewModel.Project.ActiveNetwork).NetNode(value);
    }

    public override int PropFormApproachId
    {
      // This form is node-level only: the approach id always reads 0 and assignments are ignored.
      get => 0;
      set
      {
      }
    }

    /// <summary>
    /// Returned by reference so callers and the HCM routines can write straight into the view
    /// model's input structure.
    /// </summary>
    public ref HCM7th_InStructPtrAWSC HCMInPtrAWSC => ref this.viewModel.HCMInPtrAWSC;

    /// <summary>
    /// Every row inserted by SetHCM7thAWSCNodeRows is recorded here so that RemoveHCM7thRows can
    /// take exactly those rows out again.
    /// </summary>
    private List<SynchroGridRow> _codeCreatedRows = new List<SynchroGridRow>();

    public HCM7thAWSCNodeForm() => this.InitializeComponent();

    /// <summary>
    /// Also called from ComputeAWSCHCMData when the calculation reports compliance code 2, so a
    /// failed analysis leaves the form and returns to the map.
    /// </summary>
    public void CloseBoxClick(object Sender, RoutedEventArgs e) => SynMainFrmModel.frmSynchroMain.OpenMapView();

    protected override void FormPrepare()
    {
      // Starts from the main frame's current node, then replaces the selection list with the main
      // frame's list; a non-empty list switches to the multi-node path.
      this.viewModel.Node = ((CoreNetwork) this.viewModel.Project.ActiveNetwork).NetNode(SynMainFrmModel.frmSynchroMain.GetCurrentI());
      this.viewModel.MultipleNodes.Clear();
      SynMainFrmModel.frmSynchroMain.DoCopyIntList(this.viewModel.MultipleNodes);
      SynMainFrmModel.frmSynchroMain.DoClearCoords();
      if (this.viewModel.MultipleNodes.Count > 0)
        this.SetIMulti((SynNetwork) SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.CurrentNet);
      else
        this.SetNodeApproachProject(this.viewModel.NodeId, SynMainFrmModel.frmSynchroMain.GetCurrentD(), (SynProject) SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.CurrentProject);
      // When hosted inside HCM7thAWSCForm the owner manages the form type, so the main frame is
      // not told about this form.
      if (this.OwnerForm is HCM7thAWSCForm)
        return;
      SynMainFrmModel.frmSynchroMain.DoSetCurFormType(this.PropFormType());
    }

    protected override void OnOwnerChanged() => this.PropertyGrid.Title = "HCM 7th Intersection";

    public void FormCreate(object Sender, EventArgs e)
    {
      // Order matters: Project must be set before SetHCM7thAWSCNodeRows, which reads the active
      // network's metric flag, and SetupGrid must run before rows can be inserted.
      base.FormCreate(Sender, e);
      this.viewModelItems = new ObservableCollection<HCM7thAWSCNodeViewModel>();
      this.viewModel = new HCM7thAWSCNodeViewModel();
      this.viewModelItems.Add(this.viewModel);
      this.viewModel.MultipleNodes.Clear();
      // From here on every property change on the view model recomputes the AWSC results through
      // DataChanged.
      this.viewModel.PropertyChanged += new PropertyChangedEventHandler(this.DataChanged);
      this.viewModel.Project = (SynProject) SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.CurrentProject;
      this.SetupGrid(this.PropertyGrid, false);
      this.SetHCM7thAWSCNodeRows();
      this.Panel1.Visibility = Visibility.Collapsed;
      // No node is selected until FormPrepare or SetNodeApproachProject picks one.
      this.viewModel.Node = (CoreNode) null;
    }

    /// <summary>
    /// The third character of the sender's name gives the direction, so a control named, say, "SB2"
    /// yields 2. Direction 0 reopens the node form; other directions open the user's form type for
    /// that approach, but only when the node has a neighbour in that direction, and direction 5 is
    /// ignored.
    /// </summary>
    public void SB4Click(object Sender, RoutedEventArgs e)
    {
      if (this.viewModel.NodeId == 0)
        return;
      CoreNode coreNode;
      int direction = GrapHelpUnitUnit.dVal(((Control) Sender).Name[2].ToString());
      coreNode = ((CoreNetwork) this.viewModel.Project.ActiveNetwork).NetNode((int) this.viewModel.NodeId);
      if (direction > 0 && coreNode.GetAdjacentNodeId(direction) == 0)
        return;
      if (direction == 0)
      {
        SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetUserFormType(), this.viewModel.NodeId, direction, true, TFormView.fvUseCurrent);
      }
      else
      {
        if (direction == 5)
          return;
        SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetUserFormType(), this.viewModel.NodeId, direction, true, TFormView.fvUseCurrent);
      }
    }

    /// <summary>
    /// Returns 0 when the node id does not resolve; otherwise fills the input structure, sets the
    /// analysis period from the network scenario, runs the all-way-stop calculation and returns its
    /// result code.
    /// </summary>
    private int ComputeAWSCHCMData()
    {
      int num1 = 0;
      string str = string.Empty;
      CoreNode coreNode = ((CoreNetwork) this.viewModel.Project.ActiveNetwork).NetNode((int) this.viewModel.NodeId);
      if (coreNode == null)
        return num1;
      int num2 = this.InitHCMDataAWSC(coreNode);
      // Written after InitHCMDataAWSC so the scenario's analysis period wins over anything the
      // initializer put in this field.
      this.viewModel.HCMInPtrAWSC.Value.IntersectionInformation.lenghtOfAnalysisPeriod = ((CoreNetwork) this.viewModel.Project.ActiveNetwork).networkScenario.mAnalysisPeriodMins;
      int num3 = HCM7thAWSCSupportUnit.HCM_AllWayStopControl(ref this.viewModel.HCMInPtrAWSC.Value);
      // A zero from the initializer means no movement data; the error is logged and compliance is
      // forced to 4 after the calculation, overwriting whatever code it produced.
      if (num2 == 0)
      {
        SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.HCM7TH_TYP, CommonConstants.HCM7TH_AWSC_NO_MOVEMENT_INFO);
        this.viewModel.HCMInPtrAWSC.Value.isIntersectionCompliant = (byte) 4;
      }
      else if (this.viewModel.HCMInPtrAWSC.Value.isIntersectionCompliant > 0)
      {
        str = DelphiFunctions.SbyteArrayToString(this.viewModel.HCMInPtrAWSC.Value.errorMessage);
        // Code 2 logs the calculation's own error message and closes the form back to the map
        // view.
        if (this.viewModel.HCMInPtrAWSC.Value.isIntersectionCompliant == 2)
        {
          SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.HCM7TH_TYP, str);
          this.CloseBoxClick((object) this, (RoutedEventArgs) null);
        }
      }
      return num3;
    }

    /// <summary>
    /// The support object writes the intersection data straight into the view model's structure
    /// through the ref argument; its return value is what ComputeAWSCHCMData checks for zero.
    /// </summary>
    private int InitHCMDataAWSC(CoreNode @int)
    {
      int num = 0;
      HCM7th_AWSCSupport hcm7thAwscSupport = new HCM7th_AWSCSupport();
      try
      {
        num = hcm7thAwscSupport.InitializeIntersectionData((CoreIntersection) @int, ref this.viewModel.HCMInPtrAWSC);
      }
      finally
      {
        hcm7thAwscSupport = (HCM7th_AWSCSupport) null;
      }
      return num;
    }

    /// <summary>
    /// Multi-selection mode: the single node is cleared and the selection list is copied again from
    /// the main frame before the grid is refreshed.
    /// </summary>
    private void SetIMulti(SynNetwork a_net)
    {
      int a_y = 0;
      int a_x = 0;
      int a_col = 0;
      this.viewModel.Node = (CoreNode) null;
      this.viewModel.MultipleNodes.Clear();
      SynMainFrmModel.frmSynchroMain.DoCopyIntList(this.viewModel.MultipleNodes);
      SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;
      this.viewModel.Project = (SynProject) a_net.project;
      SynMainFrmModel.frmSynchroMain.DoGetCurrentCell(ref a_col, ref a_y, ref a_x);
      this.UpdateData();
      this.UpdateToolBar();
    }

    private void SetHCM7thAWSCNodeRows()
    {
      // Recorded here so UpdateData can detect a later unit change and rebuild these rows.
      this._bMetric = ((CoreNetwork) this.viewModel.Project.ActiveNetwork).mIsMetric;
      SynchroGridRow synchroGridRow;
      // Metric networks show coordinates in meters with one decimal, imperial ones in feet with no
      // decimals; the field name and coordinate limits are the same either way.
      if (this._bMetric)
        synchroGridRow = (SynchroGridRow) new DecimalSynchroGridRow()
        {
          FieldName = "XCoordinate",
          MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
          MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
          DecimalPlaces = 1,
          RowLabel = "X East (m):",
          RowTooltip = "Editable: X Coordinate or East, meters"
        };
      else
        synchroGridRow = (SynchroGridRow) new DecimalSynchroGridRow()
        {
          FieldName = "XCoordinate",
          MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
          MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
          DecimalPlaces = 0,
          RowLabel = "X East (ft):",
          RowTooltip = "Editable: X Coordinate or East, feet"
        };
      this.PropertyGrid.Rows.Insert(HCM7thRowXCoordinateIndex, synchroGridRow);
      this._codeCreatedRows.Add(synchroGridRow);
      if (this._bMetric)
        synchroGridRow = (SynchroGridRow) new DecimalSynchroGridRow()
        {
          FieldName = "YCoordinate",
          MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
          MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
          DecimalPlaces = 1,
          RowLabel = "Y North (m):",
          RowTooltip = "Editable: Y Coordinate or North, meters"
        };
      else
        synchroGridRow = (SynchroGridRow) new DecimalSynchroGridRow()
        {
          FieldName = "YCoordinate",
          MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
          MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
          DecimalPlaces = 0,
          RowLabel = "Y North (ft):",
          RowTooltip = "Editable: Y Coordinate or North, feet"
        };
      this.PropertyGrid.Rows.Insert(HCM7thRowYCoordinateIndex, synchroGridRow);
      this._codeCreatedRows.Add(synchroGridRow);
      if (this._bMetric)
        synchroGridRow = (SynchroGridRow) new DecimalSynchroGridRow()
        {
          FieldName = "ZCoordinate",
          MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
          MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
          DecimalPlaces = 1,
          RowLabel = "Z Elevation (m):",
          RowTooltip = "Editable: Z Coordinate or elevation, meters"
        };
      else
        synchroGridRow = (SynchroGridRow) new DecimalSynchroGridRow()
        {
          FieldName = "ZCoordinate",
          MinValue = GrapHelpUnitUnit.MIN_COORDINATE,
          MaxValue = GrapHelpUnitUnit.MAX_COORDINATE,
          DecimalPlaces = 0,
          RowLabel = "Z Elevation (ft):",
          RowTooltip = "Editable: Z Coordinate or elevation, feet"
        };
      this.PropertyGrid.Rows.Insert(HCM7thRowZCoordinateIndex, synchroGridRow);
      this._codeCreatedRows.Add(synchroGridRow);
      // The four result rows are read-only and drawn with the form's SynchroDataBlueColor resource
      // brush, which marks them as computed rather than editable.
      SynchroGridRow row1 = (SynchroGridRow) new TextSynchroGridRow()
      {
        FieldName = "HCMNodeCtrlType",
        IsReadOnly = true,
        MaxLength = 4095,
        RowLabel = "HCM Control Type",
        RowTooltip = "Read-only: HCM Control Type",
        Foreground = this.Resources[(object) "SynchroDataBlueColor"] as Brush
      };
      this.PropertyGrid.Rows.Insert(HCM7thRowHCMNodeCtrlTypeIndex, row1);
      this._codeCreatedRows.Add(row1);
      // Delay is limited to 0–1000 seconds per vehicle and rounded to one decimal.
      SynchroGridRow row2 = (SynchroGridRow) new DecimalSynchroGridRow()
      {
        FieldName = "HCMNodeDelay",
        IsReadOnly = true,
        MinValue = 0,
        MaxValue = 1000,
        DecimalPlaces = 1,
        RoundType = RoundType.Rounded,
        RowLabel = "HCM Intersection Delay (s/veh)",
        RowTooltip = "Read-only: HCM Intersection Delay in seconds per vehicle",
        Foreground = this.Resources[(object) "SynchroDataBlueColor"] as Brush
      };
      this.PropertyGrid.Rows.Insert(HCM7thRowHCMNodeDelayIndex, row2);
      this._codeCreatedRows.Add(row2);
      SynchroGridRow row3 = (SynchroGridRow) new TextSynchroGridRow()
      {
        FieldName = "HCMNodeLOS",
        IsReadOnly = true,
        MaxLength = 4095,
        RowLabel = "HCM Intersection LOS",
        RowTooltip = "Read-only: HCM Intersection LOS",
        Foreground = this.Resources[(object) "SynchroDataBlueColor"] as Brush
      };
      // Whether the LOS cell is enabled is decided on each style update by
      // DisableIfNoControlDelay.
      row3.CellUpdateStyle += new SynchroGridUpdateStyleEventHandler(this.DisableIfNoControlDelay);
      this.PropertyGrid.Rows.Insert(HCM7thRowHCMNodeLOSIndex, row3);
      this._codeCreatedRows.Add(row3);
      // Analysis period is shown in hours, from 0 to 100, rounded to two decimals.
      SynchroGridRow row4 = (SynchroGridRow) new DecimalSynchroGridRow()
      {
        FieldName = "AnalysisPeriod",
        IsReadOnly = true,
        MinValue = 0,
        MaxValue = 100,
        DecimalPlaces = 2,
        RoundType = RoundType.Rounded,
        RowLabel = "Analysis Period (h)",
        RowTooltip = "Read-only: Analysis Period (h)",
        Foreground = this.Resources[(object) "SynchroDataBlueColor"] as Brush
      };
      this.PropertyGrid.Rows.Insert(HCM7thRowAnalysisPeriodIndex, row4);
      this._codeCreatedRows.Add(row4);
    }

    private void RemoveHCM7thRows()
    {
      // ClearEvents runs before removal so handlers such as the LOS row's style callback are
      // detached along with the row.
      foreach (SynchroGridRow row in this._codeCreatedRows)
      {
        row.ClearEvents();
        this.PropertyGrid.Rows.Remove(row);
      }
      // Emptied so the next SetHCM7thAWSCNodeRows call starts a fresh list.
      this._codeCreatedRows.Clear();
    }

    protected void DisableIfNoControlDelay(
      object sender,
      SynchroGridUpdateStyleEventArgs e)
    {
      HCM7thAWSCNodeViewModel columnData = e.ColumnData as HCM7thAWSCNodeViewModel;
      // The enabled state comes from the view model's own check for control delay.
      e.IsEnabled = columnData.EventHandler.DisableIfNoControlDelay();
    }

    public SynchroGrid GetPropSheet() => this.PropertyGrid;

    protected override eChildWindow PropFormType() => eChildWindow.cwHCM7thAWSCForm;

    /// <summary>
    /// Runs UpdateData and always returns 1.
    /// </summary>
    public int UpdateDataAWSC()
    {
      this.UpdateData();
      return 1;
    }

    public override void UpdateData()
    {
      try
      {
        this.viewModel.Project = this.PropFormProject;
        // A unit change on the network swaps the coordinate rows between meters and feet.
        if (this._bMetric != ((CoreNetwork) this.viewModel.Project.ActiveNetwork).mIsMetric)
        {
          this.RemoveHCM7thRows();
          this.SetHCM7thAWSCNodeRows();
        }
        this.viewModel.NotifyPropertyChanged("");
        // The items source and cell styles are reset after the view model's notification so the
        // grid shows the current values and states.
        this.PropertyGrid.ItemsSource = (IEnumerable) this.viewModelItems;
        this.PropertyGrid.RefreshCellStyles();
        // The active cell is only moved to the current one when the grid has focus.
        if (!this.PropertyGrid.IsFocused)
          return;
        this.SetActiveCellToCurrent(false);
      }
      catch (Exception ex)
      {
        // Any failure is passed to the shared exception handler, tagged with this method's name,
        // instead of propagating to the caller.
        CommonExceptions.PrepareAndRaiseException(SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel, ex.Message, "HCM7thAWSCNodeForm.UpdateData", TExceptionLevel.elError, "Main");
      }
    }

    /// <summary>
    /// Recomputes the AWSC results on every change, ignoring the result code. For nodes that are
    /// intersections it also recalculates natural cycles, network MOEs and ICU; it then refreshes
    /// controller values and runs the integrity check on the active network.
    /// </summary>
    public override void DataChanged(object sender, PropertyChangedEventArgs e)
    {
      CoreNode a = (CoreNode) null;
      this.ComputeAWSCHCMData();
      // A zero node id leaves the node null, so the intersection recalculations are skipped.
      if (this.viewModel.NodeId > 0)
        a = this.viewModel.Node;
      if (a is CoreIntersection)
      {
        this.viewModel.Project.ActiveNetwork.CalcNatCycs((int) this.viewModel.NodeId);
        ((CoreNetwork) this.viewModel.Project.ActiveNetwork).CalcNetMOEs((int) this.viewModel.NodeId);
        SynNodeSModel.PerformICUCalc((CoreIntersection) a);
      }
      this.viewModel.UpdateControllerValues();
      SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(this.PropFormProject.ActiveNetwork);
    }

    public void SetLocalI(int i) => this.viewModel.Node = ((CoreNetwork) this.viewModel.Project.ActiveNetwork).NetNode(i);

    /// <summary>
    /// Always returns an empty string. A positive approach id only refreshes the selected cell and
    /// hides this node-level form; otherwise the project is set before the node, because the node
    /// lookup goes through that project's active network.
    /// </summary>
    public override string SetNodeApproachProject(
      int node_id,
      int approach_id,
      SynProject project)
    {
      string str = string.Empty;
      int a_y = 0;
      int a_x = 0;
      int a_col = 0;
      // When hosted in HCM7thAWSCForm the owner handles node selection, so this form makes no
      // change.
      if (this.OwnerForm is HCM7thAWSCForm)
        return str;
      SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;
      if (approach_id > 0)
      {
        this.PropertyGrid.SelectedCell.RefreshValue();
        this.Hide();
        return str;
      }
      this.viewModel.Project = project;
      this.viewModel.Node = ((CoreNetwork) this.viewModel.Project.ActiveNetwork).NetNode(node_id);
      SynMainFrmModel.frmSynchroMain.DoGetCurrentCell(ref a_col, ref a_y, ref a_x);
      this.UpdateData();
      this.UpdateToolBar();
      return str;
    }

    /// <summary>
    /// Nothing runs on load; setup happens in FormCreate and FormPrepare.
    /// </summary>
    protected override void Loaded()
    {
    }
  }
}
